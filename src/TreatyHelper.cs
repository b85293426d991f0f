/*
 * Adds a peace treaty action to a constructed wonder entity and tracks its cooldown.
 * FillActionIconDataList offers the action when it is off cooldown, and confirming the popup runs
 * StartTreaty. StartTreaty sets the player's shield end time from the PeaceTreatyConfig named by
 * the entity's TreatyHelperConfig and records the start time. OnCooldown compares the time since
 * that start with the level's cooldown, given in days. Select, Unselect, Update and
 * FillInfoBarDataList use OnCooldown to drive the overlay bar, and the start time is kept through
 * GetSaveObject and LoadObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreatyHelper : IHelper
{
	private const int FAKE_RANDOM = 0x75BCD15;

	private const uint TREATY_XOR1 = 4104889943u;

	private const uint TREATY_XOR2 = 332390984u;

	public static FuzzingCoefficients treatyCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = TREATY_XOR1,
		xor2 = TREATY_XOR2
	};

	private EntityController ec;

	/// <summary>
	/// Start time of the last treaty, held as a FuzzedLong and always accessed with
	/// treatyCoefficients; it is 0 after construction and after Reset.
	/// </summary>
	private FuzzedLong m_startTime;

	public TreatyHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_startTime = FuzzedLong.Create(ref treatyCoefficients, 0);
	}

	private TreatyHelperConfig Config()
	{
		return ec.c.treatyHelperConfig;
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// The icon is offered only while the wonder is built and no cooldown is running.
		if(ec.IsWonderConstruted() && !OnCooldown())
		{
			ActionIconData newTreatyActionIcon = new ActionIconData()
			{
				id = "action_treaty",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_treaty"),
				icon = "treaty_store_large",
				action = delegate()
				{
					TreatyHelper helperSelf = this;
					double length = PeaceTreatyConfig.Get(helperSelf.Config().treaty).GetTreatyLength(helperSelf.ec.pm);
					string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_title");
					string description = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_body"),
					                                   UIMarkup.GetTimeString(length));
					// StartTreaty runs only when the player confirms the popup, which shows the
					// bonus-adjusted length.
					WinMgr.GetInstance().ShowYesNoPopup(title, description, delegate()
					{ 
						helperSelf.StartTreaty();
					});
				}
			};
			
			actionIconDataList.Add(newTreatyActionIcon);
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		double lengthSeconds = PeaceTreatyConfig.Get(Config().treaty).GetTreatyLength(ec.pm);
		// Level cooldowns are in days and are converted with ×86400 for display; e.g. 2 days shows
		// as 172800 seconds.
		double cooldownSeconds = ((TreatyHelperConfig)Config()).GetCooldownOfLevel(ec.GetLevel());
		InfoBarData nextSpawnInfoBarData = new InfoBarData
		{
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_treaty_length"),
			title = UIMarkup.GetTimeString(lengthSeconds),
			spriteId = "icon_action_time_bonus"
		};
		infoBarDataList.Add(nextSpawnInfoBarData);

		InfoBarData fillPercentInfoBarData = new InfoBarData
		{
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_treaty_cooldown"),
			title = UIMarkup.GetTimeString(cooldownSeconds*86400d),
			spriteId = "icon_action_time_bonus"
		};
		infoBarDataList.Add(fillPercentInfoBarData);
	}

	public object GetSaveObject()
	{
		var ret = new Dictionary<string, object>();
		// Saves the decoded value, so LoadObject re-encodes it with the same coefficients.
		ret["m_startTime"] = m_startTime.Get(ref treatyCoefficients);

		return ret;
	}

	public void LoadObject(object obj)
	{
		var o = obj as Dictionary<string, object>;
		// Expects the dictionary written by GetSaveObject; Convert.ToInt64 accepts whatever
		// numeric type the stored value was read back as.
		m_startTime.Set(ref treatyCoefficients, Convert.ToInt64(o["m_startTime"]));
	}

	/// <summary>
	/// True while fewer seconds than the level's cooldown (days × 86400) have passed since
	/// m_startTime.
	/// </summary>
	private bool OnCooldown()
	{
		double elapsedTime = Main.getTime() - m_startTime.Get(ref treatyCoefficients);
		double cooldown = ((TreatyHelperConfig)this.Config()).GetCooldownOfLevel(this.ec.GetLevel())*86400d;
		return elapsedTime < cooldown;
	}

	public void Reset()
	{
		this.m_startTime.Set(ref treatyCoefficients, 0);
	}

	public void Select()
	{
		if(OnCooldown())
		{
			ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
		}
	}

	private void StartTreaty()
	{
		PlayerStatusModel pcm = Main.GetInstance().player.GetPlayerStatusModel();
		// A visible shield that has not yet expired blocks a new treaty; a hidden shield is simply
		// replaced.
		if((pcm.shieldEndTime - Main.getTime() > 0) && (!pcm.shieldHidden))
		{
			GlobalMessage.Add(UIMarkup.errorColor+Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_active")+UIMarkup.endMarkup);
			return;
		}

		double length = PeaceTreatyConfig.Get((this.Config()).treaty).GetTreatyLength(ec.pm);

		// The new shield ends the treaty length after now, replacing any earlier end time.
		double shieldEndTime = Main.getUnwarpedTime() + length;
		pcm.shieldEndTime = shieldEndTime;
		pcm.shieldHidden = false;

		PlayerStatusQuery.Update(pcm, false, false);
		
		// update hud
		WinMgr.GetInstance().hudWin.SetShieldEndTime(pcm.shieldEndTime);

		ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
		// Recording the start after the shield is set is what starts the cooldown checked by
		// OnCooldown.
		m_startTime.Set(ref treatyCoefficients, (long) Main.getUnwarpedTime());

		Main.GetInstance().UpdateEntity(ec);
	}

	public void Unselect()
	{
		if(OnCooldown())
		{
			ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
	}

	public void Update()
	{
		if(OnCooldown() && ec.IsSelected())
		{
			UpdateCooldownBar();
		}
	}
	
	/// <summary>
	/// Slider fraction is elapsed / cooldown, capped at 1; e.g. a cooldown of 86400 with 21600
	/// elapsed gives 0.25, and the text shows 64800 seconds left.
	/// </summary>
	private void UpdateCooldownBar()
	{
		double elapsedTime = Main.getTime() - m_startTime.Get(ref treatyCoefficients);
		double cooldown = ((TreatyHelperConfig)Config()).GetCooldownOfLevel(ec.GetLevel())*86400d;
		ec.GetOverlayComponent().UpdateProgressBarSlider((float)(System.Math.Min(elapsedTime, cooldown)/cooldown));
		ec.GetOverlayComponent().UpdateProgressBarText(UIMarkup.GetTimeString(System.Math.Round(cooldown-elapsedTime)));
	}
}
