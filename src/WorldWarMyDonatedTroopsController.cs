/*
 * Shows a popup listing the troops donated to a world war dot, grouped into one bar per unit
 * sprite with a count, plus a capacity label and the alliance crest. Init must run once before
 * Open: it moves the troopSlot template under this object, hides it, sets the title and hooks the
 * close button. Open rebuilds the grid from scratch each time. OnEnable and OnDisable register and
 * unregister the window with WinMgr, so WinMgr can trigger Close.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class WorldWarMyDonatedTroopsController : MonoBehaviour
{
    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject troopSlot;
    public GameObject closeButton;
    public UILabel titleLabel;
    public UILabel capacityLabel;
    public UISprite allianceSprite;

    public void Init()
    {
        Util.Parent(troopSlot, gameObject);
        troopSlot.SetActive(false);

        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donate_my_troops_title");

        UIEventListener.Get(closeButton).onClick += OnCloseButtonClick;
    }

    private void OnCloseButtonClick(GameObject go)
    {
        Close();
    }

    public void Open(WorldWarDotData dot)
    {
        // build slots
        Dictionary<string, int> num_of_units = new Dictionary<string, int>();
        Dictionary<string, TroopModel> troopInfo = new Dictionary<string, TroopModel>();
        foreach (TroopModel troop in dot.currentDonatedTroops)
        {
            string spriteName = Util.GetUnitSpriteName(troop.troopType, troop.level, troop.nation.ToString().ToLower());
            if (num_of_units.ContainsKey(spriteName))
                num_of_units[spriteName]++;
            else
                num_of_units[spriteName] = 1;
            // The last troop seen for each sprite becomes the model shown on its bar.
            troopInfo[spriteName] = troop;
        }
        // Clears bars left by an earlier Open, so reopening does not stack duplicates.
        ResetTroopBar();
        foreach (string current_spriteName in num_of_units.Keys)
        {
            int amount = num_of_units[current_spriteName];
            InfoWinTroopController infowintroopResult = BuildTroopBar(current_spriteName, amount.ToString());

            infowintroopResult.InitTroopModel(troopInfo[current_spriteName], TagEnum.NULL, null);
        }

        // update capacity label
        int supportCapacity = 0;
        foreach (TroopModel troop in dot.currentDonatedTroops)
        {
            // Capacity is the sum of each troop's popValue at its level. It is shown against
            // dot.totalDonatedTroops in the localized format.
            supportCapacity += TroopConfig.GetLevelConfig(troop.troopType, troop.level).popValue;
        }
        capacityLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_cap"), supportCapacity.ToString(), dot.totalDonatedTroops.ToString());

        // update crest icon
        allianceSprite.SetUISpriteNameUsingXmlId(Main.GetInstance().pm.GetAllianceCrestSprite());
    }

    public InfoWinTroopController BuildTroopBar(string spriteName, string amount)
    {
        // instantiate troop bar
        GameObject troopBar = NGUITools.AddChild(grid.gameObject, troopSlot);
        NGUITools.SetActive(troopBar, true);
        troopBar.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteName);
        WinMgr.MakePixelPerfectTimesPercent(troopBar.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
        troopBar.transform.Find("CountLabel").GetComponent<UILabel>().text = amount;
        
        grid.Reposition();
        scrollView.ResetPosition();

        return troopBar.GetComponent<InfoWinTroopController>();
    }

    public void Close()
    {
        ResetTroopBar();
        gameObject.SetActive(false);
    }

    public void ResetTroopBar()
    {
        Util.DestroyChildren(grid.gameObject, true);
    }

    void OnEnable()
    {
        // Close is passed as the window's action, so WinMgr can shut it the same way the close
        // button does.
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, Close);
    }

    void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }
}
