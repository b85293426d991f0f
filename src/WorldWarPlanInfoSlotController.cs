/*
 * Drives one tier row of a plan window. Init stores the plan id, tier config and manager and fills
 * the title and description. UpdateUI, which must come after Init, then sets the lock and active
 * visuals from the current state.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class WorldWarPlanInfoSlotController : MonoBehaviour
{
    public GameObject infoLock;
    public UISprite infoActive;
    public UILabel infoTitle;
    public UILabel infoDesc;

    private WorldWarPlanMgr m_worldWarPlanMgr;
    private WorldWarPlanTierConfig m_config;
    private TagEnum m_planID;

    public void Init(TagEnum planID, WorldWarPlanTierConfig config, WorldWarPlanMgr planMgr)
    {
        m_worldWarPlanMgr = planMgr;
        m_config = config;
        m_planID = planID;
        // Tier ids start at 0, so tier 0 is shown as number 1.
        infoTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_tier"), m_config.id+1);
        infoDesc.text = m_config.GetFormattedDescriptionText();
    }

    public int GetTier()
    {
        return m_config.id;
    }

    public void UpdateUI()
    {
        int currentVip = Main.GetInstance().pm.GetTotalStat(m_planID);
        int highestCompletedTier = m_worldWarPlanMgr.GetHighestCompletedTier(m_planID);
        // Tier n stays locked while the player's total stat for the plan is below n+1. With a stat
        // of 2, tiers 0 and 1 are unlocked and tier 2 is locked.
        if (m_config.id + 1 > currentVip)
        {
            infoLock.SetActive(true);
        }
        else
        {
            infoLock.SetActive(false);
        }

        // With no tier completed the manager returns -1, so every row shows as inactive.
        if (m_config.id > highestCompletedTier)
        {
            infoActive.SetUISpriteNameUsingXmlId("world_war_plan_tier_inactive");
        }
        else
        {
            infoActive.SetUISpriteNameUsingXmlId("world_war_plan_tier_active");
        }
    }
}
