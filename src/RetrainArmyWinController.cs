/*
 * OnShow rebuilds the slot grid from the troop manager's retrain lists. It also sums into m_cost,
 * per resource type, what the army troops cost at the player's current levels; mercenaries,
 * generals and spells are shown but add nothing to the cost. Retrain checks that same m_cost
 * against the player's totals, so OnShow has to run before the button is used. After queuing,
 * Retrain tells the troop manager to invalidate its retrain army and hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers to train again the army spent in the last battle. It lists what the troop manager kept
/// for retraining (troops, mercenaries, generals and spells) and the cost of the troops; the
/// button pays for the troops and queues them in the troop factories that train them.
/// </summary>
public class RetrainArmyWinController : MonoBehaviour
{
    public GameObject closeButton;
    public GameObject retrainButton;
    public UILabel retrainButtonLabel;
    public UILabel titleLabel;
    public UILabel costLabel;
    public UIGrid grid;
    public GameObject retrainSlot;

    /// <summary>
    /// Total cost per resource type, keyed by each troop level's buildCostType; OnShow fills it and
    /// Retrain reads it.
    /// </summary>
    private Dictionary<TagEnum, int> m_cost = new Dictionary<TagEnum, int>();

    public void Init()
    {
        Util.Parent(retrainSlot, gameObject);
        NGUITools.SetActive(retrainSlot, false);
        WinMgr.ModalInitHelper(gameObject, closeButton);
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain");
        retrainButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain");
        UIEventListener.Get(retrainButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("retrain_army_click");
            Retrain();
        };
    }

    public void OnShow()
    {
        Util.DestroyChildren(grid.gameObject);
        m_cost.Clear();
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        PlayerModel pm = Main.GetInstance().pm;
        foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in troopMgr.GetRetrainArmy())
        {
            // Counts are stored as FuzzedInt and read back through the shared troop count
            // coefficients.
            int count = kvp.Value.Get(ref TroopMgr.troopCountCoefficients);
            TroopLevelConfig config = TroopConfig.GetLevelConfig(kvp.Key, pm.GetTroopLevel(kvp.Key));
            int cost;
            // TryGetValue leaves cost at 0 for a resource type not seen yet, so troops sharing a
            // cost type add up: 10 troops at 25 and 5 troops at 50 of the same type give 250 + 250
            // = 500.
            m_cost.TryGetValue(config.buildCostType, out cost);
            m_cost[config.buildCostType] = cost + config.buildCostAmount * count;
            AddSlot(kvp.Key, count);
        }
        foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in troopMgr.GetRetrainMercenaries())
        {
            AddSlot(kvp.Key, kvp.Value.Get(ref TroopMgr.troopCountCoefficients));
        }
        foreach (TagEnum general in troopMgr.GetRetrainGenerals())
        {
            // The retrain list holds no count for generals, so each one is shown as x1.
            AddSlot(general, 1);
        }
        foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in troopMgr.GetRetrainSpells())
        {
            AddSlot(kvp.Key, kvp.Value.Get(ref TroopMgr.troopCountCoefficients));
        }
        grid.repositionNow = true;

        string text = string.Empty;
        foreach (KeyValuePair<TagEnum, int> kvp in m_cost)
        {
            // An amount the player cannot cover gets the error colour markup in front; affordable
            // amounts get no prefix, and every entry ends with a space.
            bool affordable = pm.GetTotalStat(kvp.Key) >= kvp.Value;
            text += (affordable ? string.Empty : UIMarkup.errorColor) + NumericFormatter.ToDelimitedString(kvp.Value) + UIMarkup.GetResourceTextIcon(kvp.Key) + " ";
        }
        costLabel.text = text;
    }

    private void AddSlot(TagEnum type, int count)
    {
        GameObject slot = NGUITools.AddChild(grid.gameObject, retrainSlot);
        slot.name = type.ToString();
        UISprite sprite = slot.transform.Find("Sprite").GetComponent<UISprite>();
        sprite.SetUISpriteNameUsingXmlId(Util.GetUnitSpriteName(type, Main.GetInstance().pm.GetTroopLevel(type)), false);
        slot.transform.Find("Label").GetComponent<UILabel>().text = "x" + count;
        NGUITools.SetActive(slot, true);
    }

    private void Retrain()
    {
        PlayerModel pm = Main.GetInstance().pm;
        foreach (KeyValuePair<TagEnum, int> kvp in m_cost)
        {
            // The first resource that falls short stops the whole retrain with a message, before
            // anything has been spent.
            if (pm.GetTotalStat(kvp.Key) < kvp.Value)
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_not_enough"), UIMarkup.errorColor, UIMarkup.endMarkup, UIMarkup.GetResourceTextIcon(kvp.Key), UIMarkup.errorColor, UIMarkup.endMarkup));
                return;
            }
        }
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        IList<EntityController> factories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
        foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in troopMgr.GetRetrainArmy())
        {
            EntityController factory = null;
            // A troop type goes to the first factory whose troop types include it, and all units
            // of that type are queued there.
            foreach (EntityController f in factories)
            {
                if (f.GetTroopTypes().Contains(kvp.Key))
                {
                    factory = f;
                    break;
                }
            }
            // A type that no factory trains is skipped, so nothing is charged or queued for it.
            if (factory == null)
            {
                continue;
            }
            TroopLevelConfig config = TroopConfig.GetLevelConfig(kvp.Key, pm.GetTroopLevel(kvp.Key));
            int count = kvp.Value.Get(ref TroopMgr.troopCountCoefficients);
            // Cost is subtracted once per queued unit, so a type is charged count times its
            // level's buildCostAmount.
            for (int i = 0; i < count; i++)
            {
                pm.SimSubtract(config.buildCostType, config.buildCostAmount);
                factory.EnqueueTroopProduction(kvp.Key);
            }
        }
        troopMgr.InvalidateRetrainArmy();
        WinMgr.GetInstance().HideRetrainArmyWin();
    }
}
