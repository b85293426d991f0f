/*
 * Gives an entity a slow effect. The slow percentage and range come from the entity's stats, and
 * ShouldSlow reports a flag that OnAddedToSimulation turns on. While the entity is selected, a
 * range circle scaled to the range is shown. InitRangeRadiusGraphic has to run before
 * OnAddedToSimulation, Select or Unselect, and InitOnceOnCreateNew before UpdateDisplay, because
 * those methods read fields that are null until then. Every method first checks its static XLua
 * hotfix delegate; when one is set, the delegate runs in place of the C# body, except in the
 * constructor, where it runs after the fields are assigned.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using XLua;

public class SlowHelper : IHelper
{
	/// <summary>
	/// Owning entity; it supplies the stats, config, display and level used here.
	/// </summary>
	private EntityController ec;

	/// <summary>
	/// Null until InitRangeRadiusGraphic creates it, and hidden right after creation.
	/// </summary>
	private GameObject m_rangeRadiusGraphic;

	/// <summary>
	/// Set from ec.display in InitOnceOnCreateNew and read only by UpdateDisplay;
	/// OnAddedToSimulation uses ec.display directly instead.
	/// </summary>
	private Display m_display;

	private StatsHelper2 m_stats;

	/// <summary>
	/// Starts false; OnAddedToSimulation and DoSlow set it true, and no method in this class clears
	/// it.
	/// </summary>
	private bool m_shouldSlow;

	public SlowHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_stats = ec.m_stats;
		// Unlike the other methods, the constructor's delegate runs in addition to the body, after
		// ec and m_stats are stored.
		if (SlowHelper._c__Hitfix0_ctor != null)
		{
			SlowHelper._c__Hitfix0_ctor(this, ec);
		}
	}

	private SlowHelperConfig Config()
	{
		if (SlowHelper.__Hitfix0_Config != null)
		{
			return SlowHelper.__Hitfix0_Config(this);
		}
		return this.ec.c.slowHelperConfig;
	}

	private void DoSlow()
	{
		if (SlowHelper.__Hitfix0_DoSlow != null)
		{
			SlowHelper.__Hitfix0_DoSlow(this);
			return;
		}
		this.m_shouldSlow = true;
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (SlowHelper.__Hitfix0_FillInfoBarDataList != null)
		{
			SlowHelper.__Hitfix0_FillInfoBarDataList(this, infoBarDataList);
			return;
		}
		// Adds no rows when the slow stat is 0 or below; otherwise it adds a slow row and then a
		// range row, in that order.
		if (this.GetSlow() > 0)
		{
			// current and max are both 1, so the bar reads full; a slow of 25 gives the title
			// "25%".
			InfoBarData slowRow = new InfoBarData
			{
				current = 1f,
				max = 1f,
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_slows"),
				title = NumericFormatter.ToDelimitedString(this.GetSlow()) + "%",
				spriteId = "icon_action_slows"
			};
			infoBarDataList.Add(slowRow);
			InfoBarData rangeRow = new InfoBarData
			{
				current = 1f,
				max = 1f,
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_slow_range"),
				title = this.GetRange().ToString(),
				spriteId = "icon_action_range"
			};
			infoBarDataList.Add(rangeRow);
		}
	}

	public void FixedUpdate()
	{
		if (SlowHelper.__Hitfix0_FixedUpdate != null)
		{
			SlowHelper.__Hitfix0_FixedUpdate(this);
			return;
		}
	}

	public int GetRange()
	{
		if (SlowHelper.__Hitfix0_GetRange != null)
		{
			return SlowHelper.__Hitfix0_GetRange(this);
		}
		return this.m_stats.Get(TagEnum.RANGE);
	}

	public int GetSlow()
	{
		if (SlowHelper.__Hitfix0_GetSlow != null)
		{
			return SlowHelper.__Hitfix0_GetSlow(this);
		}
		return this.m_stats.Get(TagEnum.SLOW);
	}

	public void InitOnceOnCreateNew()
	{
		if (SlowHelper.__Hitfix0_InitOnceOnCreateNew != null)
		{
			SlowHelper.__Hitfix0_InitOnceOnCreateNew(this);
			return;
		}
		this.m_display = this.ec.display;
	}

	public void InitRangeRadiusGraphic()
	{
		if (SlowHelper.__Hitfix0_InitRangeRadiusGraphic != null)
		{
			SlowHelper.__Hitfix0_InitRangeRadiusGraphic(this);
			return;
		}
		this.m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(this.ec);
		this.m_rangeRadiusGraphic.SetActive(false);
	}

	public void OnAddedToSimulation()
	{
		if (SlowHelper.__Hitfix0_OnAddedToSimulation != null)
		{
			SlowHelper.__Hitfix0_OnAddedToSimulation(this);
			return;
		}
		this.m_shouldSlow = true;
		// Scale is range divided by 3.5 on x and y, with z left at 1; a range of 7 gives (2, 2,
		// 1).
		this.m_rangeRadiusGraphic.transform.localScale = new Vector3((float)this.GetRange() / 3.5f, (float)this.GetRange() / 3.5f, 1f);
		this.ec.display.Show();
	}

	public void Select()
	{
		if (SlowHelper.__Hitfix0_Select != null)
		{
			SlowHelper.__Hitfix0_Select(this);
			return;
		}
		// Restarting from 0.1 makes the circle grow over 0.25 seconds to the same range-based
		// scale set in OnAddedToSimulation.
		this.m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		HOTween.To(this.m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3((float)this.GetRange() / 3.5f, (float)this.GetRange() / 3.5f, 1f)));
		this.m_rangeRadiusGraphic.SetActive(true);
	}

	public void Unselect()
	{
		if (SlowHelper.__Hitfix0_Unselect != null)
		{
			SlowHelper.__Hitfix0_Unselect(this);
			return;
		}
		// Only hides the circle; the next Select resets the scale before tweening it again.
		this.m_rangeRadiusGraphic.SetActive(false);
	}

	public void OnRemovedFromSimulation()
	{
		if (SlowHelper.__Hitfix0_OnRemovedFromSimulation != null)
		{
			SlowHelper.__Hitfix0_OnRemovedFromSimulation(this);
			return;
		}
	}

	public bool ShouldSlow()
	{
		if (SlowHelper.__Hitfix0_ShouldSlow != null)
		{
			return SlowHelper.__Hitfix0_ShouldSlow(this);
		}
		return this.m_shouldSlow;
	}

	public void UpdateDisplay()
	{
		if (SlowHelper.__Hitfix0_UpdateDisplay != null)
		{
			SlowHelper.__Hitfix0_UpdateDisplay(this);
			return;
		}
		int level = this.ec.GetLevel();
		// A level of 3 looks up the state "level_3"; if the display has no such state, it is left
		// unchanged.
		string stateName = "level_" + level;
		if (this.m_display.HasState(stateName))
		{
			this.m_display.changeState(stateName, false, true);
		}
	}

	static SlowHelper()
	{
	}

	// Hotfix delegates

	private static __Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;

	/// <summary>
	/// Each delegate, when assigned, replaces the body of the method it is named after.
	/// </summary>
	private static __Gen_Hotfix_Delegate321 __Hitfix0_Config;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_DoSlow;

	private static __Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetRange;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetSlow;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_InitRangeRadiusGraphic;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_Select;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_Unselect;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_OnRemovedFromSimulation;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldSlow;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateDisplay;
}
