/*
 * Manages a town hall entity's road network, its donated alliance troops and its UI entries.
 * CheckTownHallConnections compares the buildings now reached by road with the stored set. It
 * grants or removes each changed building's road buff, adjusts the owner's toll and road health
 * bonuses, and then replaces the set, which the wonder bonus methods read. Donated troops are kept
 * as TroopModel entries that are saved, loaded and removed on death, and each new donation also
 * spawns a walking troop through a coroutine. FixedUpdate shows a repeating donation reminder,
 * whose timing InitOnceOnCreateNew starts. Each public method defers to its XLua hotfix delegate
 * when one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
public class TownHallHelper : IHelper
{
	EntityController ec;
	/// <summary>
	/// Buildings found connected to ec by road at the last check. The comparison in
	/// CheckTownHallConnections depends on this set matching the buffs and bonuses already applied.
	/// </summary>
	HashSet<EntityController> m_entitiesConnectedToTownHall;
	List<TroopModel> m_donatedTroops;
	/// <summary>
	/// Reminder timing for FixedUpdate: m_reminderStartTime is the reference time,
	/// m_reminderInterval is the wait, which grows after each attempt, and m_force makes the next
	/// attempt show after one was skipped.
	/// </summary>
	double m_reminderStartTime;
	double m_reminderInterval;
	bool m_force;

	static private System.Action apr;

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor = null;
	public TownHallHelper(EntityController ec)
	{
		// The collections are created before the hotfix check, so a Lua replacement of the
		// constructor receives an instance whose collections are not null.
		this.ec = ec;
		m_entitiesConnectedToTownHall = new HashSet<EntityController>();
		m_donatedTroops = new List<TroopModel>();

		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this, ec);
			return;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_AddDonatedTroop = null;
	public void AddDonatedTroop(TroopModel model)
	{
		if (__Hitfix0_AddDonatedTroop != null)
		{
			__Hitfix0_AddDonatedTroop(this, model);
			return;
		}

        // The model is recorded before the spawn coroutine starts. The walking troop leaves the
        // simulation when it reaches its target, but the model stays in the list.
        AudioMgr.Play(TagEnum.received_troop_donation);
        m_donatedTroops.Add(model);
		ec.StartCoroutine(SpawnDonatedTroop(model));
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanDonate = null;
	public bool CanDonate()
	{
		if (__Hitfix0_CanDonate != null)
		{
			return __Hitfix0_CanDonate(this);
		}

		{
			bool result = false;
			// True only when the player is in an alliance and a paid troop request is allowed; the
			// donate action uses this as its canDo check.
			if (ec.pm.IsInAlliance() && ec.pm.CanTroopRequestWithCrowns())
			{
				result = true;
			}
			return result;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_CheckAndApplyWonderRoadBonus = null;
	public void CheckAndApplyWonderRoadBonus(EntityController wonder)
	{
		if (__Hitfix0_CheckAndApplyWonderRoadBonus != null)
		{
			__Hitfix0_CheckAndApplyWonderRoadBonus(this, wonder);
			return;
		}

		// Only a wonder already in the stored set gets the buff here, and it is given without
		// messages.
		if (m_entitiesConnectedToTownHall.Contains(wonder))
		{
			wonder.OnRoadConnectionBuffAdd(false);
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_CheckTownHallConnections = null;
	public void CheckTownHallConnections(bool showMessages)
	{
		if (__Hitfix0_CheckTownHallConnections != null)
		{
			__Hitfix0_CheckTownHallConnections(this, showMessages);
			return;
		}

		HashSet<EntityController> buildingsConnectedByRoad = Util.GetBuildingsConnectedByRoad(ec);
		bool connectionsChanged = false;
		// Messages show only when the caller asks for them and the game is at peaceful home.
		showMessages = (showMessages && Main.GetInstance().IsAtPeacefulHome());
		if (m_entitiesConnectedToTownHall != null)
		{
			// First pass: each building that was connected but no longer is loses its buff, and
			// one toll bonus and one road health bonus are subtracted per building. If the query
			// returned null, every stored building counts as disconnected.
			foreach (EntityController building in m_entitiesConnectedToTownHall)
			{
				if (buildingsConnectedByRoad == null || !buildingsConnectedByRoad.Contains(building))
				{
					if (building != ec)
					{
						building.OnRoadConnectionBuffRemove(showMessages);
						ec.pm.SubtractNonPersistent(TagEnum.TOLL_BONUS, GlobalVars.RoadNetworkBonus);
						ec.pm.SubtractNonPersistent(TagEnum.ROAD_HEALTH_BONUS, GetRoadHealthBonus());
						connectionsChanged = true;
					}
				}
			}
		}
		if (buildingsConnectedByRoad != null)
		{
			// Second pass: each newly connected building gains its buff, and the same two amounts
			// are added per building. With three connected buildings, for example, the toll bonus
			// stands at three times GlobalVars.RoadNetworkBonus. Both passes skip ec itself.
			foreach (EntityController building in buildingsConnectedByRoad)
			{
				if (m_entitiesConnectedToTownHall == null || !m_entitiesConnectedToTownHall.Contains(building))
				{
					if (building != ec)
					{
						building.OnRoadConnectionBuffAdd(showMessages);
						ec.pm.AddNonPersistent(TagEnum.TOLL_BONUS, GlobalVars.RoadNetworkBonus);
						ec.pm.AddNonPersistent(TagEnum.ROAD_HEALTH_BONUS, GetRoadHealthBonus());
						connectionsChanged = true;
					}
				}
			}
		}
		// A null query result is stored as an empty set.
		m_entitiesConnectedToTownHall = buildingsConnectedByRoad ?? new HashSet<EntityController>();
		if (Main.GetInstance().IsAtPeacefulHome() && connectionsChanged)
		{
			// The stat records the set size less one; for example, six entries record five.
			QuestMgr.SetLifetimeStat(TagEnum.max_builds_connected_by_road, m_entitiesConnectedToTownHall.Count - 1);
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearDonatedTroops = null;
	public void ClearDonatedTroops()
	{
		if (__Hitfix0_ClearDonatedTroops != null)
		{
			__Hitfix0_ClearDonatedTroops(this);
			return;
		}

		m_donatedTroops.Clear();
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 aps;
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate18 apt;
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillActionIconDataList = null;
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (__Hitfix0_FillActionIconDataList != null)
		{
			__Hitfix0_FillActionIconDataList(this, actionIconDataList);
			return;
		}

		// Alliance members get the donate action. Other players get the alliance button, and only
		// once an alliance gate exists and is constructed.
		if (ec.pm.IsInAlliance())
		{
			ActionIconData donateAction = new ActionIconData
			{
				id = "action_donate",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_donate"),
				icon = ec.pm.GetAllianceCrestSprite(),
				canDo = new CanDoDelegate(this.CanDonate),
				action = delegate
				{
					if (aps != null)
					{
						aps(this);
						return;
					}
					// The checks run in order. An alliance gate below level 1 blocks the request.
					// A clan id of -1 asks the player to join. Otherwise a free request is sent if
					// allowed, a paid request opens a gem popup if allowed, and if neither is
					// allowed the requests-full message is shown.
					IList<EntityController> gates = Main.GetInstance().tagQuery.Get(TagEnum.alliance_gate);
					if (gates.Count > 0 && gates[0].GetLevel() < 1)
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_donate_repair_gate_error"));
					}
					else
					{
						if (ec.pm.GetClanId2() == -1)
						{
							GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_error"));
						}
						else
						{
							if (Main.GetInstance().pm.CanTroopRequest())
							{
								GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_requested_troops"));
								ec.pm.SendOutTroopRequest();
							}
							else
							{
								if (Main.GetInstance().pm.CanTroopRequestWithCrowns())
								{
									double timeLeft = ec.pm.GetTroopRequestTimeRemaining();
									int cost = BuyoutCalculator.ConvertTimeToGems(timeLeft, false);
									string popupTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");
									string popupText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(cost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
									WinMgr.GetInstance().ShowYesNoPopup(popupTitle, popupText, true, (float)(timeLeft - 1.0), delegate
									{
										// Time and cost are computed again on confirm, since time
										// has passed while the popup was open. Gems are deducted
										// and logged only if the balance covers the new cost.
										timeLeft = ec.pm.GetTroopRequestTimeRemaining();
										cost = BuyoutCalculator.ConvertTimeToGems(timeLeft, false);
										if (cost <= ec.pm.GetTotalStat(TagEnum.GEMS))
										{
											Analytics.Platform.SpendEvent("finish", "troop_request", string.Empty, TagEnum.GEMS, cost, string.Empty, 0, 0, ec.pm.GetTotalStat(TagEnum.GEMS), 0, null);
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
						}
					}
				}
			};
			// While a request cooldown is running, the icon shows its gem buyout cost; when no
			// time is left, no cost is set.
			double troopRequestTimeRemaining = Main.GetInstance().pm.GetTroopRequestTimeRemaining();
			if (troopRequestTimeRemaining > 0.0)
			{
				donateAction.cost = BuyoutCalculator.ConvertTimeToGems(troopRequestTimeRemaining, false);
				donateAction.costType = TagEnum.GEMS;
			}
			actionIconDataList.Add(donateAction);
		}
		else
		{
			EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
			if (gate != null && gate.IsConstructed())
			{
				actionIconDataList.Add(new ActionIconData
				{
					id = "action_alliance",
					title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_alliance"),
					icon = "alliance_action_icon",
					action = delegate
					{
						if (apt != null)
						{
							apt();
							return;
						}
						WinMgr.GetInstance().ShowAllianceManagerWin();
					}
				});
			}
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList = null;
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (__Hitfix0_FillInfoBarDataList != null)
		{
			__Hitfix0_FillInfoBarDataList(this, infoBarDataList);
			return;
		}

		// Adds at most one nation bonus line, chosen by ec's nation; any other nation gets none.
		if (ec.GetNation() == TagEnum.CHINA)
		{
			int nationBonus = ec.pm.GetTotalStat(TagEnum.TOWN_HALL_CITIZEN_BONUS);
			InfoBarData nationBonusBar = new InfoBarData
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
				title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_china"), nationBonus),
				spriteId = "icon_action_chest"
			};
			infoBarDataList.Add(nationBonusBar);
		}
		else
		{
			if (ec.GetNation() == TagEnum.GREECE)
			{
				// For example, boost_freeunderfifteen 5, freeunderfiveperage 2 and age 3 give 5 +
				// 2 × 2 = 9.
				int nationBonus = Main.GetInstance().pm.GetTotalStat(TagEnum.boost_freeunderfifteen) + Main.GetInstance().pm.GetTotalStat(TagEnum.freeunderfiveperage) * (Main.GetInstance().pm.GetAge() - 1);
				InfoBarData nationBonusBar = new InfoBarData
				{
					subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
					title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_greece"), nationBonus),
					spriteId = "icon_action_chest"
				};
				infoBarDataList.Add(nationBonusBar);
			}
			else
			{
				if (ec.GetNation() == TagEnum.JAPAN)
				{
					int nationBonus = ec.pm.GetTotalStat(TagEnum.TECH_PEACETREATY_BONUS);
					InfoBarData nationBonusBar = new InfoBarData
					{
						subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
						title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_japan"), nationBonus),
						spriteId = "icon_action_chest"
					};
					infoBarDataList.Add(nationBonusBar);
				}
				else
				{
					if (ec.GetNation() == TagEnum.KOREA)
					{
						int nationBonus = ec.pm.GetTotalStat(TagEnum.KOREAN_LOOT_REFUND);
						InfoBarData nationBonusBar = new InfoBarData
						{
							subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
							title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_korea"), nationBonus),
							spriteId = "icon_action_chest"
						};
						infoBarDataList.Add(nationBonusBar);
					}
					else
					{
						if (ec.GetNation() == TagEnum.ARABIC)
						{
							int nationBonus = Main.GetInstance().pm.GetTotalStat(TagEnum.boost_freeunderfifteen) + Main.GetInstance().pm.GetTotalStat(TagEnum.freeunderfiveperage) * (Main.GetInstance().pm.GetAge() - 1);
							InfoBarData nationBonusBar = new InfoBarData
							{
								subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
								title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_greece"), nationBonus),
								spriteId = "icon_action_chest"
							};
							infoBarDataList.Add(nationBonusBar);
						}
					}
				}
			}
		}
		// The tech percentage raises the bonus using integer maths: 30 with 20 percent becomes 30
		// + 600 / 100 = 36. No line is added when the result is zero or less.
		int roadHealthBonus = ec.pm.GetTotalStat(TagEnum.ROAD_HEALTH_BONUS);
		int techBonusPercent = 0;
		techBonusPercent += ec.pm.GetTotalStat(TagEnum.TECH_ROAD_HEALTH_BONUS);
		if (techBonusPercent > 0)
		{
			roadHealthBonus += roadHealthBonus * techBonusPercent / 100;
		}
		if (roadHealthBonus > 0)
		{
			InfoBarData roadBonusBar = new InfoBarData
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_road_health_bonus_title"),
				title = UIMarkup.bonusColor + "+" + roadHealthBonus + UIMarkup.endMarkup,
				spriteId = "statHealth"
			};
			infoBarDataList.Add(roadBonusBar);
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate = null;
	public void FixedUpdate()
	{
		if (__Hitfix0_FixedUpdate != null)
		{
			__Hitfix0_FixedUpdate(this);
			return;
		}

		// An attempt happens only when the time since m_reminderStartTime exceeds
		// m_reminderInterval, at peaceful home, in an alliance, and while a free troop request is
		// possible.
		if (Main.GetInstance().IsAtPeacefulHome() && ec.pm.IsInAlliance() && ec.pm.CanTroopRequest() && Main.getTime() - m_reminderStartTime > m_reminderInterval)
		{
			int roll = Util.RandomRange(0, 100);
			// The bubble shows on a roll below 60 out of 100. A miss sets m_force, so the next
			// attempt always shows and two attempts in a row are never both skipped.
			if (m_force || roll < 60)
			{
				BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_donate"), ec, Color.cyan);
				m_force = false;
			}
			else
			{
				m_force = true;
			}
			// Each attempt lengthens the wait by GlobalVars.ReminderTime and restarts the clock up
			// to 15 seconds in the future, so reminders grow further apart over time.
			m_reminderInterval += GlobalVars.ReminderTime;
			m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate114 __Hitfix0_GetDonatedTroops = null;
	public List<TroopModel> GetDonatedTroops()
	{
		if (__Hitfix0_GetDonatedTroops != null)
		{
			return __Hitfix0_GetDonatedTroops(this);
		}

		// Returns the live list, so callers that change it change this helper's state.
		return m_donatedTroops;
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetRoadHealthBonus = null;
	public int GetRoadHealthBonus()
	{
		if (__Hitfix0_GetRoadHealthBonus != null)
		{
			return __Hitfix0_GetRoadHealthBonus(this);
		}

		// This amount is added per connected building and subtracted per disconnected one, so it
		// needs to be the same at both times to keep the total balanced.
		return GlobalVars.RoadNetworkHealthBonus;
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject = null;
	public object GetSaveObject()
	{
		if (__Hitfix0_GetSaveObject != null)
		{
			return __Hitfix0_GetSaveObject(this);
		}

		{
			Dictionary<string, object> state = new Dictionary<string, object>();
			// Each donated troop is saved as its own dictionary, in list order; the connected set
			// is not saved.
			Dictionary<string, object>[] troopStates = new Dictionary<string, object>[m_donatedTroops.Count];
			int index = 0;
			using (List<TroopModel>.Enumerator troopIter = m_donatedTroops.GetEnumerator())
			{
				while (troopIter.MoveNext())
				{
					TroopModel troop = troopIter.Current;
					troopStates[index] = troop.GetSaveObject();
					index++;
				}
			}
			state["m_donatedTroops"] = troopStates;
			return state;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetWonderRoadBonus = null;
	public int GetWonderRoadBonus()
	{
		if (__Hitfix0_GetWonderRoadBonus != null)
		{
			return __Hitfix0_GetWonderRoadBonus(this);
		}

		{
			int bonus = 0;
			if (m_entitiesConnectedToTownHall != null)
			{
				// Sums the bonus over connected buildings tagged wonder; the result is zero when
				// the set is empty or null.
				foreach (EntityController building in m_entitiesConnectedToTownHall)
				{
					if (building.HasTag(TagEnum.wonder))
					{
						bonus += building.GetWonderRoadBonus();
					}
				}
			}
			return bonus;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_HasDonatedTroops = null;
	public bool HasDonatedTroops()
	{
		if (__Hitfix0_HasDonatedTroops != null)
		{
			return __Hitfix0_HasDonatedTroops(this);
		}

		{
			bool result = false;
			// True when any donated model still has troops; an empty list gives false.
			using (List<TroopModel>.Enumerator troopIter = m_donatedTroops.GetEnumerator())
			{
				while (troopIter.MoveNext())
				{
					TroopModel troop = troopIter.Current;
					if (troop.numTroops > 0)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew = null;
	public void InitOnceOnCreateNew()
	{
		if (__Hitfix0_InitOnceOnCreateNew != null)
		{
			__Hitfix0_InitOnceOnCreateNew(this);
			return;
		}

		// The first reminder can come no sooner than one ReminderTime after creation, and up to 15
		// seconds later than that.
		m_reminderInterval = GlobalVars.ReminderTime;
		m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject = null;
	public void LoadObject(object saveObject)
	{
		if (__Hitfix0_LoadObject != null)
		{
			__Hitfix0_LoadObject(this, saveObject);
			return;
		}

		Dictionary<string, object> state = saveObject as Dictionary<string, object>;
		// A missing key or a value of another type leaves the list unchanged. Loaded models are
		// appended to what the list already holds, and any model whose troopType is TagEnum.n
		// after loading is dropped.
		if (state.ContainsKey("m_donatedTroops") && state["m_donatedTroops"] is Dictionary<string, object>[])
		{
			Dictionary<string, object>[] troopStates = state["m_donatedTroops"] as Dictionary<string, object>[];
			for (int i = 0; i < troopStates.Length; i++)
			{
				Dictionary<string, object> troopData = troopStates[i];
				TroopModel troopModel = new TroopModel();
				troopModel.LoadObject(troopData);
				if (troopModel.troopType != TagEnum.n)
				{
					m_donatedTroops.Add(troopModel);
				}
			}
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnDonatedTroopDeath = null;
	public void OnDonatedTroopDeath(EntityController troop)
	{
		if (__Hitfix0_OnDonatedTroopDeath != null)
		{
			__Hitfix0_OnDonatedTroopDeath(this, troop);
			return;
		}

		// Only the first model whose nation, level and type match the dead troop is removed, so
		// one death removes one entry even when several entries are alike.
		List<TroopModel> toRemove = new List<TroopModel>();
		using (List<TroopModel>.Enumerator donatedIter = m_donatedTroops.GetEnumerator())
		{
			while (donatedIter.MoveNext())
			{
				TroopModel donated = donatedIter.Current;
				if (donated.nation == troop.GetNation() && donated.level == troop.GetLevel() && donated.troopType == troop.entityId)
				{
					toRemove.Add(donated);
					break;
				}
			}
		}
		using (List<TroopModel>.Enumerator removeIter = toRemove.GetEnumerator())
		{
			while (removeIter.MoveNext())
			{
				TroopModel removed = removeIter.Current;
				m_donatedTroops.Remove(removed);
			}
		}
		if (Main.GetInstance().IsAttackingRealPerson())
		{
			Main.GetInstance().UpdateEntity(ec);
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnNewWorldWakeup = null;
	public void OnNewWorldWakeup()
	{
		if (__Hitfix0_OnNewWorldWakeup != null)
		{
			__Hitfix0_OnNewWorldWakeup(this);
			return;
		}

		UpdateConnections();
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset = null;
	public void Reset()
	{
		if (__Hitfix0_Reset != null)
		{
			__Hitfix0_Reset(this);
			return;
		}

		// Only the two collections are cleared; the toll and road health bonuses added for
		// connected buildings are not changed here.
		if (m_entitiesConnectedToTownHall != null)
		{
			m_entitiesConnectedToTownHall.Clear();
		}
		m_donatedTroops.Clear();
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate218 __Hitfix0_SpawnDonatedTroop = null;
	private IEnumerator SpawnDonatedTroop(TroopModel model)
	{
		// The hotfix check is in this plain method because an iterator runs none of its body until
		// it is first advanced. This lets a Lua replacement return its own enumerator.
		if (__Hitfix0_SpawnDonatedTroop != null)
		{
			return __Hitfix0_SpawnDonatedTroop(this, model);
		}

		return SpawnDonatedTroopRoutine(model);
	}

	private IEnumerator SpawnDonatedTroopRoutine(TroopModel model)
	{
		EntityController spawnPoint = null;
		// Polls once per fixed update until an emissary spawn point exists.
		while (spawnPoint == null)
		{
			spawnPoint = Main.GetInstance().tagQuery.GetOne(TagEnum.emissary_spawn_point);
			yield return new WaitForFixedUpdate();
		}
		// The troop is created for ec's owner and set to the donated level and nation. It is
		// positioned only after it has joined the simulation.
		EntityController troop = GameObjectFactory.CreateEntityByConfig(model.troopType, ec.pm);
		troop.SetLevel(model.level);
		troop.OverrideNation(model.nation);
		Main.GetInstance().AddToSimulation(troop);
		while (!troop.InSimulation)
		{
			yield return new WaitForFixedUpdate();
		}
		troop.isobody.direction = Vector3.down;
		troop.ChangeDisplayState(TagEnum.idle, TagEnum.n);
		Vector3 spawnLocation = spawnPoint.isobody.position;
		troop.ForcePosition(spawnLocation + new Vector3(0f, 1f, 0f));
		// Unity's Bounds.Expand(-1) shrinks each size by one, which is half a unit per side. The
		// troop walks to a random point on that edge and leaves the simulation when it arrives.
		Bounds bounds = ec.isobody.GetBounds();
		bounds.Expand(-1f);
		Vector3 moveLocation = Util.GetRandomOnBoundsEdgeForBattle(bounds, false);
		troop.PathTo(moveLocation, delegate
		{
			Main.GetInstance().RemoveFromSimulation(troop);
		});
		yield break;
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateConnections = null;
	private void UpdateConnections()
	{
		if (__Hitfix0_UpdateConnections != null)
		{
			__Hitfix0_UpdateConnections(this);
			return;
		}

		// Compares connections without messages, then stores a fresh query result, which may be
		// null; the other readers of the set check for null.
		CheckTownHallConnections(false);
		m_entitiesConnectedToTownHall = Util.GetBuildingsConnectedByRoad(ec);
	}
}
