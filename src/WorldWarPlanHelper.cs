/*
 * Adds a world war plans action icon for an entity and opens the plans window on double tap. Both
 * paths pass the plan manager from worldWarMgr.GetGoodPlanManager.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class WorldWarPlanHelper : IHelper
{

    EntityController ec;
    public WorldWarPlanHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // The icon is offered only while the global plans switch is on and the entity is not
        // upgrading. The double-tap path checks neither condition.
        if (GlobalVars.worldWarPlansEnabled && !ec.IsUpgrading())
        {
            ActionIconData dataWorldWarPlans = new ActionIconData
            {
                id = "action_war_plan",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_world_war_plan"),
                icon = "action_war_plan",
                action = () =>
                {
                    WinMgr.GetInstance().ShowWorldWarPlans(Main.GetInstance().worldWarMgr.GetGoodPlanManager());
                }
            };

            actionIconDataList.Add(dataWorldWarPlans);
        }
    }

    public void DoDoubleTapAction()
    {
        WinMgr.GetInstance().ShowWorldWarPlans(Main.GetInstance().worldWarMgr.GetGoodPlanManager());
    }
}
