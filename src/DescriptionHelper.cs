/*
 * Provides an entity's info action for the action bar and for double tap, and its display name
 * from the entity's description config. Both actions apply only from age 2 onward. Merc camps open
 * merc info instead of the general info window.
 */
using System.Collections.Generic;
using UnityEngine;

public class DescriptionHelper : IHelper
{
	private EntityController ec;

	public DescriptionHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public DescriptionHelperConfig Config()
	{
		return ec.c.descriptionHelperConfig;
	}

	public void Reset()
	{
	}

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // The icon is also left out while RailsMgr hides action icons.
        if (ec.GetAge() >= 2 && !RailsMgr.Instance.HideActionIcons())
        {
            ActionIconData actionIconData = new ActionIconData
            {
                id = "action_info",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_info"),
                icon = "info",
                action = delegate
                {
                    if (ec.GetTagComponent().HasTag(TagEnum.merc_camp))
                    {
                        ec.ShowMercInfo();
                    }
                    else if (!ec.IsSelectionExpanded() || Tag.HasTag(ec, TagEnum.road))
                    {
                        WinMgr.GetInstance().ShowInfoWin(ec);
                    }
                },
                canDo = delegate
                {
                    if (ec.IsSelectionExpanded() && !Tag.HasTag(ec, TagEnum.road))
                    {
                        return false;
                    }
                    return true;
                }
            };
            // For event buildings, the entity's duration is shown on the icon.
            if (ec.IsEventBuilding())
            {
                actionIconData.time = ec.GetDuration();
            }
            actionIconDataList.Add(actionIconData);
        }
    }

	/// <summary>
	/// Unlike the icon's action, double tap doesn't check selection expansion or RailsMgr.
	/// </summary>
	public void DoDoubleTapAction()
	{
		if (ec.GetAge() >= 2)
		{
			if (ec.GetTagComponent().HasTag(TagEnum.merc_camp))
			{
				ec.ShowMercInfo();
			}
			else
			{
				WinMgr.GetInstance().ShowInfoWin(ec);
			}
		}
	}

	public string GetDisplayName()
	{
		return Config().GetDisplayName(ec);
	}
}
