/*
 * Backs an alliance-gate entity through its EntityController: it keeps the troops donated to it,
 * saves and loads them, and removes them as they die. It also builds the action icons and info
 * bars shown for the entity. FillActionIconDataList adds an icon that opens the alliance manager,
 * plus, for alliance members, a donate icon. That icon sends a free troop request or offers a gem
 * buyout of the remaining cooldown. Select runs the gate's first-time tutorial once, and
 * UpdateDisplay switches the display to the level's state.
 */
using System.Collections.Generic;

public class AllianceGateHelper : IHelper
{
	private EntityController ec;
	/// <summary>
	/// Each entry carries a numTroops count and is dropped in OnDonatedTroopDeath when it reaches
	/// zero; GetDonatedTroops returns this same list, not a copy.
	/// </summary>
	private List<TroopModel> m_donatedTroops;

	public AllianceGateHelper (EntityController ec)
	{
		this.ec = ec;
		m_donatedTroops = new List<TroopModel>();
	}

	public void AddDonatedTroop(TroopModel model)
	{
		m_donatedTroops.Add(model);
	}

	/// <summary>
	/// True only for alliance members whose request can be bought with crowns; it feeds the donate
	/// icon's canDo.
	/// </summary>
	public bool CanDonate()
	{
		bool canDonate = false;
		if (ec.pm.IsInAlliance())
		{
			if (ec.pm.CanTroopRequestWithCrowns())
			{
				canDonate = true;
			}
		}
		return canDonate;
	}

	public void ClearDonatedTroops()
	{
		m_donatedTroops.Clear();
	}

	public void DoDoubleTapAction()
	{
		WinMgr.GetInstance().ShowAllianceManagerWin();
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		ActionIconData data = new ActionIconData();
		data.id = "action_alliance";
		data.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_alliance");
		data.icon = "alliance_action_icon";
		data.action = () => 
		{
			WinMgr.GetInstance().ShowAllianceManagerWin();
		};
		actionIconDataList.Add(data);

		if (ec.pm.IsInAlliance())
		{
			data = new ActionIconData();
			data.id = "action_donate";
			data.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_donate");
			data.icon = ec.pm.GetAllianceCrestSprite();
			data.canDo = () => { return CanDonate(); };
			data.action = () => 
			{
				// A clan id of -1 gets the join error, checked when the icon is tapped rather than
				// when it was built.
				if (ec.pm.GetClanId2() == -1)
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_error"));
				}
				else
				{
					// A free request is tried first, then the paid buyout, and otherwise the
					// requests-full message.
					if (ec.pm.CanTroopRequest())
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_requested_troops"));
						ec.pm.SendOutTroopRequest();
					}
					else if (ec.pm.CanTroopRequestWithCrowns())
					{
						double timeLeft = ec.pm.GetTroopRequestTimeRemaining();
						int cost = BuyoutCalculator.ConvertTimeToGems(timeLeft, false);
						string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");
						string finishNowMsg = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"),
						                                    NumericFormatter.ToDelimitedString(cost),
						                                    UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
						WinMgr.GetInstance().ShowYesNoPopup(title, finishNowMsg, true, (float)(timeLeft - 1), () =>
						{
							// Time and cost are re-read on confirm because the cooldown kept
							// running while the popup was open, so the charge can be lower than
							// the price shown.
							timeLeft = ec.pm.GetTroopRequestTimeRemaining();
							cost = BuyoutCalculator.ConvertTimeToGems(timeLeft, false);

							if (cost <= ec.pm.GetTotalStat(TagEnum.GEMS))
							{
								// Analytics
								Analytics.Platform.SpendEvent("finish", "troop_request", string.Empty, TagEnum.GEMS, cost, 
								                              string.Empty, 0, 0, ec.pm.GetTotalStat(TagEnum.GEMS), 0, null);
								ec.pm.SimSubtract(TagEnum.GEMS, cost);
								BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, cost, TagEnum.time);
								GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_requested_troops"));
								ec.pm.SendOutTroopRequest();
							}
							else
							{
								WinMgr.GetInstance().NotEnoughCrowns();
							}
						});
					}
					else
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_request_troops_full"));
					}
				}
			};
			// The cost shown on the icon is fixed when the list is filled and is not refreshed.
			double requestTimeLeft = ec.pm.GetTroopRequestTimeRemaining();
			if (requestTimeLeft > 0)
			{
				data.cost = BuyoutCalculator.ConvertTimeToGems(requestTimeLeft, false);
				data.costType = TagEnum.GEMS;
			}
			actionIconDataList.Add(data);
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// Example: level amount 20 plus extra cap 5 gives 25, and the max gets the same extra; the
		// bar is left out when the sum is 0.
		int amount = ec.GetCurrentLevelAmount(TagEnum.DONATE) + ec.pm.GetExtraDonationCap();
		if (amount > 0)
		{
			InfoBarData data = new InfoBarData();
			data.current = amount;
			data.max = ec.GetMaxLevelAmount(TagEnum.DONATE) + ec.pm.GetExtraDonationCap();
			data.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_donate_capacity");
			data.title = amount.ToString();
			data.spriteId = "icon_action_donate_capacity";
			infoBarDataList.Add(data);
		}
	}

	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		int unitAmount = ec.GetNextLevelAmount(TagEnum.DONATE);
		if (unitAmount > 0)
		{
			int currentAmount = ec.GetCurrentLevelAmount(TagEnum.DONATE) + ec.pm.GetExtraDonationCap();
			InfoBarData data = new InfoBarData();
			data.current = currentAmount;
			data.max = ec.GetMaxLevelAmount(TagEnum.DONATE) + ec.pm.GetExtraDonationCap();
			data.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_donate_capacity");
			data.title = currentAmount.ToString();
			// changedAmount is the raw next-level amount, without the extra donation cap.
			data.changedAmount = unitAmount.ToString();
			data.spriteId = "icon_action_donate_capacity";
			infoBarDataList.Add(data);
		}
	}

	public List<TroopModel> GetDonatedTroops()
	{
		return m_donatedTroops;
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> obj = new Dictionary<string, object>();

		Dictionary<string, object>[] list = new Dictionary<string, object>[m_donatedTroops.Count];
		int i = 0;
		foreach (TroopModel model in m_donatedTroops)
		{
			list[i] = model.GetSaveObject();
			i++;
		}
		obj["m_donatedTroops"] = list;

		return obj;
	}

	public bool HasDonatedTroops()
	{
		foreach (TroopModel model in m_donatedTroops)
		{
			if (model.numTroops > 0)
			{
				return true;
			}
		}
		return false;
	}

	public void LoadObject(object obj)
	{
		// obj must be a Dictionary<string, object>. A missing key or a value that is not a
		// dictionary array loads nothing, and loaded troops are appended to any already in the
		// list.
		Dictionary<string, object> data = obj as Dictionary<string, object>;
		if (data.ContainsKey("m_donatedTroops") && data["m_donatedTroops"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> entry in (data["m_donatedTroops"] as Dictionary<string, object>[]))
			{
				TroopModel model = new TroopModel();
				model.LoadObject(entry);
				// Entries whose troopType loads as NONE are dropped.
				if (model.troopType != TagEnum.NONE)
				{
					m_donatedTroops.Add(model);
				}
			}
		}
	}

	public void OnAddedToSimulation()
	{
		ec.SetEntityColor(Util.GetDefenderColor());
	}

	public void OnDonatedTroopDeath(EntityController ec)
	{
		// Dead entries are removed after the loop because removing inside foreach would throw; the
		// break means only the first matching entry loses a troop.
		List<TroopModel> deadTroops = new List<TroopModel>();
		foreach (TroopModel model in m_donatedTroops)
		{
			if (model.nation == ec.GetNation() && model.level == ec.GetLevel() && model.troopType == ec.entityId && model.numTroops > 0)
			{
				model.numTroops--;
				if (model.numTroops <= 0)
				{
					deadTroops.Add(model);
				}
				break;
			}
		}

		foreach (TroopModel model in deadTroops)
		{
			m_donatedTroops.Remove(model);
		}
	}

	public void Reset()
	{
		m_donatedTroops.Clear();
	}

	public void Select()
	{
		// Raising the alliance-gate stat to 1 and saving means the tutorial rail starts only once,
		// and only after the initial tutorial is finished and outside the map editor.
		if (ec.pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0
		    && ec.pm.GetTotalStat(TagEnum.STAT_FTUE_ALLIANCE_GATE) < 1
		    && !GlobalVars.inMapEditorMode)
		{
			WinMgr.GetInstance().CloseUIs();
			RailsMgr.Instance.Go("alliance_gate", true);
			ec.pm.SimAdd(TagEnum.STAT_FTUE_ALLIANCE_GATE, 1);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_ALLIANCE_GATE, 1, BgAnalysis.GETRESON.NONE);
			
			Main.GetInstance().SavePlayerModel();
		}
	}

	public void UpdateDisplay()
	{
		Display d = ec.display;
		// Example: level 3 gives the state "level_3", applied only if the display defines it.
		string state = "level_" + ec.GetLevel();
		if (d.HasState(state))
		{
			d.changeState(state, false, true);
		}
	}
}
