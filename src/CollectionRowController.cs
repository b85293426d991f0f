using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recipe of a trade building (the league trades of the collections window, the mercenaries
/// of the mercenary camp): its inputs, what it gives, and the button that trades. The info box
/// tells what the output is.
/// </summary>
public class CollectionRowController : MonoBehaviour
{
    public UILabel titleLabel;
    public UIGrid inputGrid;
    public GameObject inputSlot;
    public UISprite outputSprite;
    public UILabel outputLabel;
    public GameObject tradeButton;
    public UILabel tradeButtonLabel;
    public GameObject infoButton;
    public GameObject infoBox;
    public UILabel infoLabel;
    public UISprite leagueIcon;
    public GameObject lockedWin;

    private EntityController m_tradeBuilding;
    private RecipeConfig m_recipe;
    private BaseDragMove<RecipeConfig> m_window;
    private bool m_locked;

    public void Init(EntityController tradeBuilding, RecipeConfig recipe, BaseDragMove<RecipeConfig> window)
    {
        m_tradeBuilding = tradeBuilding;
        m_recipe = recipe;
        m_window = window;
        m_locked = false;
        titleLabel.text = tradeBuilding.GetRecipeDisplayName(recipe.name);
        tradeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("collections_receive");
        Util.Parent(inputSlot, gameObject);
        inputSlot.SetActive(false);
        Util.DestroyChildren(inputGrid.gameObject);
        foreach (DeltaConfig input in recipe.inputs)
        {
            NGUITools.AddChild(inputGrid.gameObject, inputSlot).GetComponent<CollectionSlotController>().Init(input);
        }
        inputGrid.repositionNow = true;
        if (recipe.outputs.Count > 0)
        {
            DeltaConfig output = recipe.outputs[0];
            string spriteName = output.type == TagEnum.MERCENARY ? Util.GetUnitSpriteName(output.tag, 1) : Tag.GetStringFromTag(output.tag);
            outputSprite.SetUISpriteNameUsingXmlId(spriteName, false);
            outputLabel.text = "x" + NumericFormatter.ToDelimitedString(output.GetAmount());
            infoLabel.text = Tag.GetTagDescription(output.tag);
        }
        ResetFlipCard();
    }

    /// <summary>
    /// Wires the row for its list. A row that trades on click (the mercenary camp) trades when
    /// tapped; otherwise a tap opens its info box and closes the others.
    /// </summary>
    public void ClickEvent(bool tradeOnClick)
    {
        // Assigned, not added, because the list calls this each time it reuses the row.
        UIEventListener.Get(tradeButton).onClick = delegate(GameObject go)
        {
            Trade();
        };
        UIEventListener.Get(infoButton).onClick = delegate(GameObject go)
        {
            ToggleInfoBox();
        };
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (tradeOnClick)
            {
                Trade();
            }
            else
            {
                ToggleInfoBox();
            }
        };
    }

    public void Reset()
    {
        m_recipe = null;
        ResetFlipCard();
    }

    public string UpdateName()
    {
        return m_recipe == null ? name : m_recipe.name;
    }

    /// <summary>
    /// checkLeagueRank locks recipes that ask for a higher league than the player's (league
    /// trades); the icon shows the league asked for.
    /// </summary>
    public void UpdateUI(bool checkLeagueRank)
    {
        if (m_recipe == null)
        {
            return;
        }
        m_locked = false;
        bool showLeague = checkLeagueRank && !string.IsNullOrEmpty(m_recipe.leagueIconID);
        leagueIcon.gameObject.SetActive(showLeague);
        if (showLeague)
        {
            leagueIcon.SetUISpriteNameUsingXmlId(m_recipe.leagueIconID, false);
            m_locked = !m_recipe.ignoreLeagueRank && !HasLeague(m_recipe.leagueIconID);
        }
        lockedWin.SetActive(m_locked);
        foreach (CollectionSlotController slot in inputGrid.GetComponentsInChildren<CollectionSlotController>())
        {
            slot.UpdateUI();
        }
        tradeButton.SetActive(!m_locked);
    }

    public void ResetFlipCard()
    {
        infoBox.SetActive(false);
    }

    /// <summary>
    /// A league icon id is "League_&lt;league&gt;_&lt;division&gt;"; the player has it when in that league at
    /// that division or above, or in a higher league.
    /// </summary>
    private static bool HasLeague(string leagueIconID)
    {
        string[] parts = leagueIconID.Split('_');
        int league;
        int division;
        if (parts.Length < 3 || !int.TryParse(parts[1], out league) || !int.TryParse(parts[2], out division))
        {
            return true;
        }
        LeagueObj current = Main.GetInstance().pm.GetLeague();
        return current.id > league || (current.id == league && current.division >= division);
    }

    private void ToggleInfoBox()
    {
        bool show = !infoBox.activeSelf;
        CollectionsWinController collections = m_window as CollectionsWinController;
        if (collections != null)
        {
            collections.ResetInfoBoxes();
        }
        infoBox.SetActive(show);
    }

    private void Trade()
    {
        if (m_recipe == null || m_locked)
        {
            return;
        }
        DBG.AddEventHistory("collection_row_trade_click: " + m_recipe.name);
        if (!m_tradeBuilding.CanCreateRecipe(m_recipe.name))
        {
            List<KeyValuePair<TagEnum, int>> missing = m_tradeBuilding.GetMissingComponents(m_recipe.name);
            if (missing != null && missing.Count > 0)
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_not_enough"), UIMarkup.errorColor, UIMarkup.endMarkup, UIMarkup.GetResourceTextIcon(missing[0].Key), UIMarkup.errorColor, UIMarkup.endMarkup));
            }
            else if (!m_tradeBuilding.MercenaryCapCheck(m_recipe.name))
            {
                GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_no_room"));
            }
            return;
        }
        m_tradeBuilding.StartRecipeDelivery(m_recipe.name);
        CollectionsWinController collections = m_window as CollectionsWinController;
        if (collections != null)
        {
            collections.UpdateUI();
        }
        MercWinController mercs = m_window as MercWinController;
        if (mercs != null)
        {
            mercs.UpdateUI();
        }
    }
}
