using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class UpgradeHelper : IHelper
{
	private EntityController ec;
	private TagEnum type;
	private string name;

	private StateMachine2 m_stateMachine;
	public static string STATE_IDLE = "state_idle";
	public static string STATE_UPGRADING = "state_upgrading";
	public static string STATE_AGE_READY = "state_age_ready";
	public static string STATE_WAKING_UP = "state_waking_up";
	public static int STATE_IDLE2 = 1;
	public static int STATE_UPGRADING2 = 2;
	public static int STATE_AGE_READY2 = 3;
	public static int STATE_WAKING_UP2 = 4;
	private FuzzedLong fuzzedStartTime;
	// we compute this once for each upgrading (apply at level up)
	// from fuctors out of our control
	public int nationLevel;
	public bool nationSpecific;
	public static FuzzingCoefficients upgradeCoefficients;
    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 3986896570;
    const uint XOR2 = 3008619108;
	// cache m_stats, we do this all the time and Get() is slightly expensive
	private StatsHelper2 m_stats;

	private int m_updatedLevelStats = 0;

	private Overlay m_overlay;
	private Display m_display;
	private GuitarPickController m_guitarPick;

	private int m_maxUpgradeLevel = -1; // cached, set to -1 when invalid

	private bool m_isTransitionState = false;

	private bool m_fullRefund = false;

	private bool m_needsAgeUpConfirmation = false;

	public bool isRoadUpgrading = false;
	// m_disCount = 0 ==> no buff
	private float m_disCount = 0; 

	/// <summary>
	/// The coefficients must be set before any instance is built, because every fuzzed value reads
	/// them.
	/// </summary>
	static UpgradeHelper()
	{
        FuzzingCoefficients temp = new FuzzingCoefficients();
        temp.random = FAKE_RANDOM;
        temp.xor1 = XOR1;
        temp.xor2 = XOR2;
        upgradeCoefficients = temp;
	}

	public UpgradeHelper(EntityController ec) : base()
	{
		// The start time begins at 0 until a job starts or a save is loaded.
		fuzzedStartTime = FuzzedLong.Create(ref upgradeCoefficients, 0);

		this.ec = ec;
		this.type = ec.entityId;
		this.name = System.Enum.GetName(typeof(TagEnum), type);
		m_stats = ec.m_stats;

	}
    [LuaCallCSharp]
    [Hotfix]
    [DoNotGen]
#line 60
	private void _FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
        if (ec.IsUpgrading())
		{
            ActionIconData finishData = new ActionIconData();
            {
                finishData.id = "action_finish";
                finishData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
                finishData.cost = ec.GetJobBuyThroughCost();
                finishData.costType = TagEnum.GEMS;
                finishData.icon = "finish";
                finishData.action = delegate
                {
                    if (ec.CanBuyThrough())
                    {
                        ec.DoBuyThrough();
                    }
                    else
                    {
                        WinMgr.GetInstance().NotEnoughCrowns();
                    }
                };
            }
            actionIconDataList.Add(finishData);

            // Cancel is hidden while rails are enabled, unless they allow the free under-five
            // option.
            if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.AllowFreeUnderFive())
            {
                ActionIconData cancelData = new ActionIconData();
                {
                    cancelData.id = "action_cancel";
                    cancelData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel");
                    cancelData.icon = "cancel";
                    cancelData.action = delegate
                    {
                        // Level 0 means the building is still under construction, so the
                        // construction wording is used instead of the upgrade wording.
                        string refundMessage = ec.GetLevel() <= 0 ? "popup_construction_refund_half" : "popup_upgrade_refund_half";
                        m_fullRefund = false;

                        double timeBuilt = GetUpgradeTime() - GetJobTimeLeft();
                        if (timeBuilt < GlobalVars.FREE_CANCEL_BUFFER)
                        {
                            refundMessage = ec.GetLevel() <= 0 ? "popup_construction_refund_full" : "popup_upgrade_refund_full";
                            m_fullRefund = true;
                        }

                        string popupTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
                        string popupBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(refundMessage),
                            NumericFormatter.ToDelimitedString(GetRefund().Value),
                            UIMarkup.GetResourceTextIcon(GetRefund().Key));


                        WinMgr.GetInstance().ShowYesNoPopup(popupTitle, popupBody, 
                            (popupWinController) =>
                            {
                                // This callback runs while the popup is open. If the free-cancel
                                // window expires during that time, the text is switched to the
                                // half refund so the promised amount matches what CancelUpgrade
                                // will pay.
                                if (m_fullRefund)
                                {
                                    double currTimeBuilt = GetUpgradeTime() - GetJobTimeLeft();
                                    if (currTimeBuilt > GlobalVars.FREE_CANCEL_BUFFER)
                                    {
                                        m_fullRefund = false;
                                        popupWinController.SetPopupBodyLabel(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_upgrade_refund_half"),
                                            NumericFormatter.ToDelimitedString(GetRefund().Value),
                                            UIMarkup.GetResourceTextIcon(GetRefund().Key)));
                                    }
                                }
                            },
                            () =>
                            {
                                // The upgrade may have finished while the popup was showing, so
                                // the cancel is skipped in that case to avoid refunding a
                                // completed job.
                                if (IsUpgrading())
                                {
                                    ec.CancelUpgrade();
                                    UpdateRoadConnections();
                                }
                            });
                    };
                }
                actionIconDataList.Add(cancelData);
            }
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 128
	private ActionIconData _GetActionIconData()
	{
		ActionIconData data = new ActionIconData();

		data.id = "action_upgrade";
		string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade");
		if (ec.HasTag(TagEnum.alliance_gate))
		{
			if (ec.GetLevel() < 1)
			{
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_repair");
			}
		}
		data.title = title;
		data.icon = "upgrade";
		data.costType = GetUpgradeType();
		data.cost = GetUpgradeAmount();
		data.citizensConsumed = NumCitizensConsumed();
		data.action = delegate
		{
			WinMgr.GetInstance().ShowUpgradeWin(ec);
		};

		return data;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 157
	private void _LevelUp()
	{
		if (!ec.HasTag(TagEnum.road))
		{
			// This is not a road, so it could be multiple things,
			// do level ups for those if we need to
			bool isHandlingClickedEntity = ec.IsInLowestEntitiesSelection();

			// We should give a rebate for upgrades only
			if (ec.IsRebateAvailable())
			{
				// Walls get no rebate during first construction at level 0.
				if (!ec.HasTag(TagEnum.wall) || ec.HasTag(TagEnum.wall) && level > 0)
				{
					ec.GiveRebate_Upgrade_SingleAndExpandedSelection();
                }
			}
			else
			{
				// Start any upgrades that weren't given rebates because of the limit
				ec.Upgrade_ExpandedSelection();
			}

			// For batch selections, only the clicked entity goes on to level up here. The others
			// are handled by the selection calls above.
			if (!isHandlingClickedEntity)
			{
				// Only level up this entity if this was the clicked entity
				return;
			}
		}
		else
		{
			// This is a road (assuming this is only true for dirt paths), give the entity
			// whose Selection this road was part of a rebate
			if (ec == ec.GetUpgradingRoad())
			{
				if (ec.IsRebateAvailable())
				{
					ec.GiveRebate_Upgrade_SingleAndExpandedSelection();
				}
			}
		}

		// The level is raised after the rebate because GetRebate prices it from the current level.
		++level;

		// don't save here, the Update function will save so we
		// only save once in the event of multiple entities get
		// leveled up

		//give new entities access
		RailsMgr.Instance.OnFinishUpgrade(type, level);
		UpdateNonPersistentStats(true);
		ProcessPersistentLevelDelta(level);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 199
	public void InstantWonderReplace()
	{
		UpdateNonPersistentStats(true);
		ProcessPersistentLevelDelta(level);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 204
	public void AgeUp()
	{
		m_needsAgeUpConfirmation = false;
		ec.LevelUp();
		// The transition flag keeps IsUpgrading false until idle is entered.
		m_stateMachine.nextState = STATE_IDLE2;
		m_isTransitionState = true;

		// stop the worker if available and set their position back to the idle position
		Main.GetInstance().citizenManager.StopCitizenJob(ec);
		m_overlay.SetProgressBarActive(false);

		// make changes persistent
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 221
	public bool AtMaxUpgrades()
	{
		return m_stats.Get(TagEnum.level) >= GetMaxUpgradeLevel();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 225
	public bool CanBuyThrough()
	{
		return
			m_stateMachine.currentState == STATE_UPGRADING2 &&
					ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 230
	public void CancelUpgrade()
	{
		Main.GetInstance().citizenManager.StopCitizenJob(ec);

		// hide the progress bar(s)
		m_overlay.SetProgressBarActive(false);
        
		// reset state to idle
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE2;
        m_disCount = 0;

		// revert index
		ec.UpdateDisplay();

		// refund the player
		int current = ec.pm.GetTotalStat(GetRefund().Key);
		int max = ec.pm.GetTotalMaxStat(GetRefund().Key);
		Analytics.GetEvent<SpendEvent>().CancelBuilding(ec, GetRefund().Key, GetRefund().Value, current, max);
		ec.pm.SimAdd(GetRefund().Key, GetRefund().Value);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(
			GetRefund().Key,
			GetRefund().Value,
			BgAnalysis.ChangeReason.CANCEL
		);

		// cancel speed-ups
		ec.CancelCurrentSpeedUpRequest();

		// reset citizens that have been tending
		ec.ResetTends();

		if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			// GetAge() == 3 here means the town hall was moving into age 3. The nation bonuses and
			// bonus troop granted on that path are undone.
			if (ec.GetAge() == 3)
			{
				// If we were upgrading to age 3, clear nation bonuses just in case
				ec.pm.ClearNationBonuses(true, true);

				// If we have a bonus troop, remove it from any existing barracks
				List<EntityController> possibleBarracks = Main.GetInstance().tagQuery.Get(TagEnum.bonus_troop);
				if (possibleBarracks.Count > 0)
				{
					TagEnum troopType = possibleBarracks[0].entityId;
					List<EntityController> barracks = Main.GetInstance().tagQuery.Get(TagEnum.barracks);
					for (int i = 0; i < barracks.Count; i++)
					{
						barracks[i].RemoveTroopType(troopType);
					}
				}
			}
		}

		// if the building was newly placed/constructed, remove it
		if (level == 0 && !ec.GetTagComponent().HasTag(TagEnum.alliance_gate))
		{
			// hide notification sound if needed
			ActionWinController.GetInstance().HideActionWin();

			Main.GetInstance().RemoveFromSimulation(ec);
			Main.GetInstance().DeleteGameObject(ec);

			// decrement wonder count if wonder
			if (ec.GetTagComponent().HasTag(TagEnum.wonder))
			{
				int age = Util.GetAgeRequirement(ec.entityId);
				// Wonders count per age, and the count must drop when a wonder under construction
				// is removed so another one can be started.
				TagEnum wonderAgeTag = Tag.GetTagFromString("AGE_" + age + "_WONDER_BUILT");
				Main.GetInstance().pm.SimSubtract(wonderAgeTag, 1);
			}
		}
		else
		{
			Main.GetInstance().UpdateEntity(ec);
		}

		// make changes persistent
		Main.GetInstance().SavePlayerState();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 307
	public bool CanHarvest()
	{
		return m_stateMachine.currentState == STATE_AGE_READY2;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 310
	public bool CanUpgrade()
	{
		return
			Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed() &&
			ec.pm.GetTotalStat(GetUpgradeType()) >= GetUpgradeAmount() &&
			!AtMaxUpgrades() &&
			!ec.IsResearching();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 316
	public UpgradeHelperConfig Config()
	{
		return ec.c.upgradeHelperConfig;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 320
	private void DoEmissaryLogic(bool instant = false)
	{
		if (ec.GetTagComponent().HasTag(TagEnum.town_hall) && level > 0)
		{
			int age = ec.GetAge() + 1;
			// STARTED_AGE must already exist and parse as an integer, or this throws. The age
			// being entered is the current one plus 1.
			int previousAge = int.Parse(ec.pm.attribs.attribs["STARTED_AGE"]);

			// Each emissary runs only the first time an age is reached, because STARTED_AGE is
			// raised before it fires.
			if (age > previousAge)
			{
				ec.pm.attribs.attribs["STARTED_AGE"] = age.ToString();
				if (age == 3)
				{
					if (instant)
					{
						RailsMgr.Instance.Go("emissary_bronze_and_peace_treaty", true);
					}
					else
					{
						RailsMgr.Instance.Go("emissary_bronze", true);
					}
				}
                // Age 3 is handled above; the switch has no case for it, so control reaches the
                // end without a second call.
                switch (age)
				{
					case 5:		RailsMgr.Instance.Go("emissary_classical", true);		return;
					case 6:		RailsMgr.Instance.Go("emissary_medieval", true);		return;
					case 7:		RailsMgr.Instance.Go("emissary_gunpowder", true);		return;
					case 8:		RailsMgr.Instance.Go("emissary_enlightenment", true);	return;
					case 9:		RailsMgr.Instance.Go("emissary_industrial", true);		return;
				}
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 358
	public void DoFreeBuyThrough()
	{
		// do ageup fx
		ParticleEffectsMgr.instance.Play(TagEnum.ageUp, ec);

		FinishUpgrade(true);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 363
	public void DoJobBuyThrough()
	{
		// do ageup fx
		ParticleEffectsMgr.instance.Play(TagEnum.ageUp, ec);

		Analytics.GetEvent<SpendEvent>().FinishBuilding(ec);
		
		// subtract resources from character
		ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());
		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());

		// statistics
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
			TagEnum.GEMS,
			ec.GetJobBuyThroughCost(),
			TagEnum.time);

		FinishUpgrade(true);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 382
	private void EnsureGuitarPick()
	{
		if (m_guitarPick == null)
		{
			m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Age);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 389
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (HasNextUpgradeLevel())
		{
			if (!ec.IsUpgrading())
			{
				if (!ec.GetTagComponent().HasTag(TagEnum.citizen_home))
				{
					if (!ec.IsWonderWorking())
					{
						if (!RailsMgr.Instance.HideActionIcons())
						{
							ActionIconData data = _GetActionIconData();
							actionIconDataList.Add(data);
						}
					}
				}
			}
		}

		_FillActionIconDataList(actionIconDataList);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 415
	public void FillActionIconDataListTownHall(List<ActionIconData> actionIconDataList)
	{
		// don't show action icons until the FTUE is over
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) <= 0)
		{
			if (RailsMgr.Instance.IsEnabled())
			{
				if (!RailsMgr.Instance.AllowAgeUp())
				{
					return;
				}
			}
		}

		if (!ec.IsUpgrading())
		{
			ActionIconData data = _GetActionIconData();

			if (HasNextUpgradeLevel() && !IsPlayerAtMaxAllowedAge())
			{
				data.id = "action_ageup";
				data.title = Age.GetShortAgeName(level + 1);
				// The icon shows the next age, so level 1 maps to "age2". Anything outside 1 to 9
				// falls back to "age2".
				switch (level)
				{
					case 1:		data.icon = "age2";	break;
					case 2:		data.icon = "age3";	break;
					case 3:		data.icon = "age4";	break;
					case 4:		data.icon = "age5";	break;
					case 5:		data.icon = "age6";	break;
					case 6:		data.icon = "age7";	break;
					case 7:		data.icon = "age8";	break;
					case 8:		data.icon = "age9";	break;
					case 9:		data.icon = "age10";break;
					default:	data.icon = "age2";	break;
				}
			}
			else
			{
				data.id = "action_ageup";
				int nextAge = level + 1;
				data.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("age_" + nextAge);
				data.icon = "age" + nextAge;
				data.citizensConsumed = 0;
				data.cost = 0f;
				data.costType = TagEnum.NULL;
				data.action = delegate
				{
					WinMgr.GetInstance().ShowComingSoonAgeWin(nextAge);
				};
			}

			actionIconDataList.Add(data);
		}

		_FillActionIconDataList(actionIconDataList);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 470
	public void FinalFactory()
	{
		// The marker is reset so the item deltas for every level from 0 up are applied again.
		m_updatedLevelStats = 0;
		UpdateNonPersistentItemStats();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 480
	private void FinishUpgrade(bool force = false)
	{
		m_disCount = 0;
		AudioMgr.Play(TagEnum.building, AudioClipAction.Finish);

		// A town hall at level 2 or higher does not level up when its timer ends. It becomes age
		// ready and waits for AgeUp. A forced finish sets the confirmation flag, which is saved
		// and triggers the popup again on load.
		if (ec.GetTagComponent().HasTag(TagEnum.town_hall) && ec.GetLevel() >= 2)
		{
			// When the town hall reaches level 2, it becomes Age Ready
			m_stateMachine.nextState = STATE_AGE_READY2;
			if (force)
			{
				m_needsAgeUpConfirmation = true;
				WinMgr.GetInstance().ShowResearchCompleteAge(ec);
			}
		}
		else
		{
			ec.LevelUp();
			m_stateMachine.nextState = STATE_IDLE2;
			m_isTransitionState = true;
		}

		// level market and mill
		// OPTIMIZE: we don't need to do any of this if we aren't at our Township City
		if (ec.GetTagComponent().HasTag(TagEnum.gold_mine))
		{
			// OPTIMIZE: we could do this in OnAddedToSimulation instead of every upgrade
			int building_level = ec.GetLevel();
			int current_level = Main.GetInstance().pm.GetTotalStat(TagEnum.market_level);
			// The player-wide building level only ever rises here. The level setter resets it to
			// zero each time a level is set, so this step rebuilds it from the building's level.
			if (building_level > current_level)
			{
				// Update the resource speeds to match the building's
				Main.GetInstance().pm.AddNonPersistent(TagEnum.market_level, building_level - current_level);
			}
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.food_storage))
		{
			// OPTIMIZE: we could do this in OnAddedToSimulation instead of every upgrade
			int building_level = ec.GetLevel();
			int current_level = Main.GetInstance().pm.GetTotalStat(TagEnum.mill_level);
			if (building_level > current_level)
			{
				Main.GetInstance().pm.AddNonPersistent(TagEnum.mill_level, building_level - current_level);
			}
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.oil_storage))
		{
			// OPTIMIZE: we could do this in OnAddedToSimulation instead of every upgrade
			int building_level = ec.GetLevel();
			int current_level = Main.GetInstance().pm.GetTotalStat(TagEnum.oilrefinery_level);
			if (building_level > current_level)
			{
				Main.GetInstance().pm.AddNonPersistent(TagEnum.oilrefinery_level, building_level - current_level);
			}
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.trade_good_storage))
		{
			// OPTIMIZE: we could do this in OnAddedToSimulation instead of every upgrade
			int building_level = ec.GetLevel();
			int current_level = Main.GetInstance().pm.GetTotalStat(TagEnum.storehouse_level);
			if (building_level > current_level)
			{
				Main.GetInstance().pm.AddNonPersistent(TagEnum.storehouse_level, building_level - current_level);
			}
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.defender_tower_elite))
        {
			// When an elite defender tower upgrades, refill bunker
			ec.FreeFillBunker();
		}

		// hide the progress bar(s)
		m_overlay.SetProgressBarActive(false);

		// stop the worker if available and set their position back to the idle position
		Main.GetInstance().citizenManager.StopCitizenJob(ec);

		// cancel speed-ups
		ec.CancelCurrentSpeedUpRequest();

		// reset citizens that have been tending
		ec.ResetTends();

		// make changes persistent
		Main.GetInstance().UpdateEntity(ec);

		// Resources are only redistributed at the home city, where the building belongs to the
		// player.
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			// Make sure we're on peaceful home so we don't run this when the building isn't actually ours
			Main instance = Main.GetInstance();
			if (instance != null)
			{
				// Update the citadel charge-ups
				instance.RefreshRedistributeResources(TagEnum.charge_gold, TagEnum.GOLD);
				instance.RefreshRedistributeResources(TagEnum.charge_food, TagEnum.FOOD);
				instance.RefreshRedistributeResources(TagEnum.charge_oil, TagEnum.OIL);
			}
		}

		Main.GetInstance().SavePlayerState();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 630
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			// The state machine only advances at the home city. Elsewhere, jobs stay frozen until
			// the player returns.
			m_stateMachine.Tick();
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 637
	public int GetCurrentLevelAmount(TagEnum attribName)
	{
		return GetLevelAmount(ec.GetLevel(), attribName);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 639
	public string GetDisplayPrefix()
	{
		string prefix = string.Empty;

		// upgradeLevel is 1 indexed
		int upgradeLevel = level;

		// if our config was set for nationLevel that
		// supercedes any other consideration except Wonderness
		if (upgradeLevel > 0)
		{
			prefix = "level_" + upgradeLevel.ToString();

			// If the entity is nation special and nation special is applicable and
			// an appropriate art set exists for the nation, prepend the prefix of said art set
			if (nationSpecific && upgradeLevel >= nationLevel && NationConfig.GetBuildingArtSetPrefix(ec) != string.Empty)
			{
				prefix = NationConfig.GetBuildingArtSetPrefix(ec) + "_" + prefix;
			}
		}
		else if (GlobalVars.inMapEditorMode && GlobalVars.useWorldWarLayout)
		{
			prefix = "level_1";

			// If the entity is nation special and nation special is applicable and
			// an appropriate art set exists for the nation, prepend the prefix of said art set
			if (nationSpecific && 1 >= nationLevel && NationConfig.GetBuildingArtSetPrefix(ec) != string.Empty)
			{
				prefix = NationConfig.GetBuildingArtSetPrefix(ec) + "_" + prefix;
			}
		}

		return prefix;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 675
	public int GetInitialCost()
	{
		// Index 1 is the cost of first construction, and only the first cost entry is read.
		return Config().upgradeConfigs[1].persistentCostDeltas[0].GetAmount();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 677
	public Bounds GetJobSite()
	{
		return ec.isobody.GetBounds();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 679
	public double GetJobTimeLeft()
	{
		// This goes negative once the finish time has passed and the state machine has not yet
		// ticked, for example when away from the home city.
		return GetUpgradeTime() - (Main.getTime() - m_startTime);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 683
	public string GetJobType()
	{
		if (ec.HasTag(TagEnum.caravan))
		{
			return "GATHERING";
		}

		if (level == 0)
		{
			return "BUILDING";
		}
		else
		{
			return "UPGRADING";
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 699
	public int GetLevelAmount(int level, TagEnum attribName)
	{
		int amount = 0;

		// The loop includes the given level, so this returns the total from level 0 through it.
		for (int i = 0; i <= level; ++i)
		{
			foreach (DeltaConfig delta in Config().upgradeConfigs[i].nonPersistentItemDeltas)
			{
				if (delta.tag == attribName)
				{
					// these are level dependent;
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[i].nonPersistentMaxtItemDeltas)
			{
				if (delta.tag == attribName)
				{
					// these are level dependent;
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[i].nonPersistentPlayerDeltas)
			{
				if (delta.tag == attribName)
				{
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[i].nonPersistentMaxPlayerDeltas)
			{
				if (delta.tag == attribName)
				{
					amount += delta.GetAmount();
				}
			}
		}

		return amount;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 739
	public List<KeyValuePair<TagEnum, int>> GetLevelCapIncreases(int level)
	{
		List<KeyValuePair<TagEnum, int>> levelIncreases = new List<KeyValuePair<TagEnum, int>>();

		if (Config().upgradeConfigs.Count > level)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
			{
				string tagString = delta.tag.ToString();

				// Tags such as LEVEL_X are turned into the lowercase tag x. Other max deltas are
				// treated as quantity increases instead.
				if (tagString.Contains("LEVEL"))
				{
					TagEnum tag = Tag.GetTagFromString(tagString.Replace("LEVEL_", string.Empty).ToLower());
					levelIncreases.Add(new KeyValuePair<TagEnum, int>(tag, delta.GetAmount()));
				}
			}
		}

		return levelIncreases;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 765
	public LocalNotification GetLocalNotification()
	{
		string notificationBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_upgrade_body"), ec.GetDisplayName(), ec.GetLevel() + 1);

		if (level < 1)
		{
			notificationBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_construction_body"), ec.GetDisplayName());
		}

		if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			notificationBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_age_up"), Age.GetAgeName(ec.GetLevel() + 1));
		}

		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_upgrade_title"), notificationBody, GetJobTimeLeft());
	}
	[LuaCallCSharp]
	[Hotfix]
#line 786
	public int GetMaxLevel()
	{
		return Config().upgradeConfigs.Count - 1;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 788
	public int GetMaxLevelAmount(TagEnum attribName)
	{
		return GetLevelAmount(GetMaxLevel(), attribName);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 791
	public int GetMaxUpgradeLevel()
	{
		// -1 marks the cache as empty. Call InvalidateCaches whenever the LEVEL_ max stat may have
		// changed.
		if (m_maxUpgradeLevel == -1)
		{
			// The max level comes from a player stat named "LEVEL_" followed by the upper-cased
			// entity name, not from the config list.
			m_maxUpgradeLevel = ec.pm.GetTotalMaxStat(Tag.GetTagFromString("LEVEL_" + name.ToUpper()));
		}
		return m_maxUpgradeLevel;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 800
	public List<KeyValuePair<TagEnum, int>> GetNewTroops(int level)
	{
		List<KeyValuePair<TagEnum, int>> troopLevels = new List<KeyValuePair<TagEnum, int>>();

		if (Config().upgradeConfigs.Count > level)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
			{
				string tagString = delta.tag.ToString();

				if (tagString.Contains("LEVEL"))
				{
					TagEnum tag = Tag.GetTagFromString(tagString.Replace("LEVEL_", string.Empty).ToLower());
					troopLevels.Add(new KeyValuePair<TagEnum, int>(tag, Util.GetBlacksmithTroopLevel(tag, level)));
				}
			}
		}

		return troopLevels;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 826
	public int GetNextLevelAmount(TagEnum attribName)
	{
		int next_level = ec.GetLevel() + 1;
		int amount = 0;

		if (next_level < Config().upgradeConfigs.Count)
		{
			foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentItemDeltas)
			{
				if (delta.tag == attribName)
				{
					// these are level dependent;
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentMaxtItemDeltas)
			{
				if (delta.tag == attribName)
				{
					// these are level dependent;
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentPlayerDeltas)
			{
				if (delta.tag == attribName)
				{
					amount += delta.GetAmount();
				}
			}

			foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentMaxPlayerDeltas)
			{
				if (delta.tag == attribName)
				{
					amount += delta.GetAmount();
				}
			}
		}

		return amount;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 867
	public int GetAllLevelAmount(TagEnum attribName, int level)
	{
		int amount = 0;
		// This sums config entries 1 through level and skips index 0. Indices past the end of the
		// config add nothing.
		for (int j = 0; j < level; j++)
		{
			int next_level = j + 1;
			if (next_level < Config().upgradeConfigs.Count)
			{
				foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentItemDeltas)
				{
					if (delta.tag == attribName)
					{
						// these are level dependent;
						amount += delta.GetAmount();
					}
				}

				foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentMaxtItemDeltas)
				{
					if (delta.tag == attribName)
					{
						// these are level dependent;
						amount += delta.GetAmount();
					}
				}

				foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentPlayerDeltas)
				{
					if (delta.tag == attribName)
					{
						amount += delta.GetAmount();
					}
				}

				foreach (DeltaConfig delta in Config().upgradeConfigs[next_level].nonPersistentMaxPlayerDeltas)
				{
					if (delta.tag == attribName)
					{
						amount += delta.GetAmount();
					}
				}
			}
		}
		return amount;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 912
	public List<KeyValuePair<TagEnum, int>> GetQuantityIncreases(int level)
	{
		List<KeyValuePair<TagEnum, int>> levelIncreases = new List<KeyValuePair<TagEnum, int>>();

		if (Config().upgradeConfigs.Count > level)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
			{
				string tagString = delta.tag.ToString();

				// This is the complement of the LEVEL filter used by GetLevelCapIncreases, so each
				// max delta ends up in exactly one of the two lists.
				if (!tagString.Contains("LEVEL"))
				{
					levelIncreases.Add(new KeyValuePair<TagEnum, int>(delta.tag, delta.GetAmount()));
				}
			}
		}

		return levelIncreases;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 935
	public KeyValuePair<TagEnum, int> GetRebate(bool isUpgrade = true, int numPreviousAdded = 0)
	{
		int level = this.level;
		// Refund-style queries price the rebate at level 0, whatever the current level is.
		if (!isUpgrade)
		{
			// Refund logic only examines the level 0 buff percent
			level = 0;
		}

		if (level == 0 && MarketItemConfig.HasRampingCosts(ec.entityId))
		{
			// We assume every other unit rebate has already been added for this function
			int previousEntityCount = Main.GetInstance().tagQuery.Get(type).Count + numPreviousAdded;
			TagEnum resourceGiven = MarketItemConfig.GetRampingCost(ec.entityId, previousEntityCount + 1).tag;

			// Do the extra round of casting here, just in case
			int amount = MarketItemConfig.GetRampingCost(ec.entityId, previousEntityCount + 1).GetAmount();
			float bonusModifier = (float)(ec.pm.GetTotalStat(TagEnum.BUILDING_REBATE_AMOUNT)) / 100.0f;
			// BUILDING_REBATE_AMOUNT is a percentage. A ramp cost of 400 at 25% gives back 100,
			// and the cast truncates any fraction.
			return new KeyValuePair<TagEnum, int>(resourceGiven, (int)(amount * bonusModifier));
		}
		else
		{
			return new KeyValuePair<TagEnum, int>(
				GetUpgradeType(),
				(int) (GetUpgradeAmount() * (ec.pm.GetTotalStat(TagEnum.BUILDING_REBATE_AMOUNT) / 100.0f)));
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 956
	public KeyValuePair<TagEnum, int> GetRefund()
	{
		// Refunds are half the cost once the free-cancel buffer has passed, and full before that.
		// Integer division rounds down, so a cost of 1001 refunds 500.
		int divider = 2;

		double timeBuilt = GetUpgradeTime() - GetJobTimeLeft();
		if (timeBuilt < GlobalVars.FREE_CANCEL_BUFFER)
		{
			divider = 1;
		}

		if (level == 0 && MarketItemConfig.HasRampingCosts(ec.entityId))
		{
			// The building is on the map now, so Count is the index StartUpgrade charged (Count + 1
			// before it was added). This only gives the paid amount back if the count has not
			// changed since the building was bought.
			int currentCount = Main.GetInstance().tagQuery.Get(type).Count;
			return new KeyValuePair<TagEnum, int>(MarketItemConfig.GetRampingCost(ec.entityId, currentCount).tag,
				                                  MarketItemConfig.GetRampingCost(ec.entityId, currentCount).GetAmount() / divider);
		}
		else
		{
			return new KeyValuePair<TagEnum, int>(
			GetUpgradeType(),
			GetUpgradeAmount() / divider);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 983
	public object GetSaveObject()
	{
		Dictionary<string, object> objData = new Dictionary<string, object>();

		if (Main.forceLevelZeroToOneOnSave && level == 0)
		{
			level = 1;
			UnityEngine.Debug.Log("Level 0 detected Forcing to 1");
		}

		objData["m_needsAgeUpConfirmation"] = m_needsAgeUpConfirmation;

		// The state machine uses ints, but saves store the string names. Unknown values leave the
		// key out.
		if (m_stateMachine.nextState == STATE_IDLE2)
		{
			objData["nextState"] = STATE_IDLE;
		}
		else if (m_stateMachine.nextState == STATE_UPGRADING2)
		{
			objData["nextState"] = STATE_UPGRADING;
		}
		else if (m_stateMachine.nextState == STATE_WAKING_UP2)
		{
			objData["nextState"] = STATE_WAKING_UP;
		}
		else if (m_stateMachine.nextState == STATE_AGE_READY2)
		{
			objData["nextState"] = STATE_AGE_READY;
		}

		objData["m_startTime"] = m_startTime.ToString();
        objData["m_disCount"] = m_disCount.ToString();

		return objData;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1027
	public List<TagEnum> GetUnlocks(int level)
	{
		List<TagEnum> unlocks = new List<TagEnum>();

		if (Config().upgradeConfigs.Count > level)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentItemDeltas)
			{
				string tagString = delta.tag.ToString();
				
				// UNLOCK_X tags become the lowercase tag x.
				if (tagString.Contains("UNLOCK"))
				{
					TagEnum tag = Tag.GetTagFromString(tagString.Replace("UNLOCK_", string.Empty).ToLower());
					unlocks.Add(tag);
				}
			}
		}
		
		return unlocks;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1049
	public int GetUpgradeAmount()
	{
		// A building already at its last config level has no upgrade, so this returns 0.
		if (Config().upgradeConfigs.Count <= level + 1)
		{
			return 0;
        }
		else
		{
            List<DeltaConfig> deltaConfigList = Config().upgradeConfigs[level + 1].persistentCostDeltas;
            if (deltaConfigList.Count == 0)
			{
				return 0;
            }

            int oldCost = deltaConfigList[0].GetAmount();
			// Discounts add up as percentage points. A farm also gets the general upgrade
			// reduction, because the town hall check is separate from the farm check.
			int discountInPercentage = 0;
			if (ec.GetTagComponent().HasTag(TagEnum.food_mine))
			{
				discountInPercentage += ec.pm.GetTotalStat(TagEnum.FARM_COST_DISCOUNT);
			}

			if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
			{
				discountInPercentage += ec.pm.GetTotalStat(TagEnum.TECH_AGE_COST_REDUCTION);
			}
			else 
			{
				discountInPercentage += ec.pm.GetTotalStat(TagEnum.TECH_UPGRADE_COST_REDUCTION);
			}

			// The multiply comes before the integer divide so that small discounts still register.
			// With a cost of 1000 and 15% off, 1000 * 85 / 100 = 850. A cost above roughly 21
			// million overflows int in the multiply.
			int newCost = Singleton<BufferHelpManger>.Instance.GetBufferValue(oldCost * (100 - discountInPercentage) / 100, ec.entityId, BufferType.resource);
			return newCost;
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1065
	public float GetUpgradeTime()
	{
		if (!HasNextUpgradeLevel())
		{
			return 0;
		}

		// Config times are in minutes; this converts them to seconds.
		float time = Config().upgradeConfigs[level + 1].time * 60;

		// First construction of buildings with ramping times is priced by how many of the type
		// exist.
		if (level == 0 && MarketItemConfig.HasRampingBuildTimes(type))
		{
			// We don't want FuzzedInt to ruin our ideas about fake data
			FuzzedInt fuzzi = FuzzedInt.Create(ref upgradeCoefficients, Main.GetInstance().tagQuery.Get(type).Count);
			if (ec.InSimulation)
			{
				// Due the fuzzing system, we'll typically have one less entity
				// than we need in InSimulation, but not for sure
				// We do need one more entity available than we currently have,
				// to get the build time cost, we will need one less if already in sim
				fuzzi.Remove(ref upgradeCoefficients, 1);
			}

			time = MarketItemConfig.GetRampingBuildTime(type, fuzzi.Get(ref upgradeCoefficients) + 1);
		}

		// UPGRADE_BONUS is a percentage taken off the build time. A config time of 10 minutes
		// gives 600 s; with a bonus of 20, upgradeBonus is 80 and the result is 600 * 80 / 100 =
		// 480 s. A bonus of 100 or more gives zero or negative time.
		int upgradeBonus = 100 - ec.pm.GetTotalStat(TagEnum.UPGRADE_BONUS);
		// When no time buff was captured at start, the shared buffer manager adjusts the time on
		// every call. This means the result can change while the job is running.
		if (m_disCount == 0)
		{
			float baseValue = (float)(time * upgradeBonus / 100);
			return Singleton<BufferHelpManger>.Instance.GetBufferValue(baseValue, ec.entityId, BufferType.time);
		}

		// A buff percent captured in StartUpgrade scales the time directly and bypasses the buffer
		// manager. With 480 s and m_disCount 0.5, the job takes 240 s.
		return (float)(time * upgradeBonus / 100) * m_disCount;
	}

	/// <summary>
	/// What resource type will this upgrade cost
	/// </summary>
	[LuaCallCSharp]
	[Hotfix]
#line 1107
	public TagEnum GetUpgradeType()
	{
		// Roads index cost configs at their own level, while other buildings look at the next
		// level, because config index 0 is the unbuilt state.
		int extraLevel = Tag.HasTag(ec, TagEnum.road) ? 0 : 1; // Zero indexed thus +1

		int level = this.level + extraLevel;

		// sanity catch
		if (Config().upgradeConfigs.Count <= level)
		{
			return TagEnum.NULL;
		}

		List<DeltaConfig> deltaConfigList = Config().upgradeConfigs[level].persistentCostDeltas;
		if (deltaConfigList.Count == 0)
		{
			return TagEnum.NULL;
		}

		// should only ever be one of these
		return deltaConfigList[0].tag;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1131
	public Bounds GetWorkSite()
	{
		return ec.isobody.GetBounds();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1133
	private void GiveRebate()
	{
		// grab what the rebate should be
		KeyValuePair<TagEnum, int> rebate = GetRebate();

		// Arguments for OnAddResources, and the reason for the rebate
		int current = ec.pm.GetTotalStat(rebate.Key);
		int max = ec.pm.GetTotalMaxStat(rebate.Key);

		// Perform the analytics event and the resource add
		Analytics.GetEvent<EarnEvent>().Rebate(ec, rebate.Key, rebate.Value, current, max);
		ec.pm.SimAdd(rebate.Key, rebate.Value);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(
			rebate.Key,
			rebate.Value,
			BgAnalysis.ChangeReason.BUILD_BONUS);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1151
	public bool HasLocalNotification()
	{
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1)
		{
			return false;
		}

		return IsUpgrading();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1160
	public bool HasNextUpgradeLevel()
	{
		// Config index 0 is the unbuilt state, so the highest level is Count - 1.
		return GetMaxLevel() >= level + 1;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1163
	public void InitOnceOnCreateNew()
	{
		// static data, only needs to be configured once
		this.nationSpecific = Config().nationSpecific;

		// only needs to happen on a new building, will be
		// saved if it gets upgraded
		this.nationLevel = Config().nationLevel;

		m_overlay = ec.GetOverlayComponent();

		m_display = ec.display;

		// we do not need to do this everytime we create, since the state stays
		// the same through copy constructor and copies of the upgradehelper
		InitStateMachine();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1180
	private void InitStateMachine()
	{
		// The state machine is sized for the four state ids declared above.
		m_stateMachine = new StateMachine2(4);

		m_stateMachine.register(STATE_IDLE2, StateMachine2.ON_ENTER, State_idle_OnEnter);
		m_stateMachine.register(STATE_UPGRADING2, StateMachine2.ON_ENTER, State_upgrading_OnEnter);
		m_stateMachine.register(STATE_UPGRADING2, StateMachine2.ON_TICK, State_upgrading_OnUpdate);
		m_stateMachine.register(STATE_AGE_READY2, StateMachine2.ON_ENTER, State_age_ready_OnEnter);
		m_stateMachine.register(STATE_AGE_READY2, StateMachine2.ON_EXIT, State_age_ready_OnExit);
	}

	[LuaCallCSharp]
	[Hotfix]
	private void State_idle_OnEnter()
	{
		ec.UpdateDisplay();
		// Clearing the flag here closes the window that FinishUpgrade and AgeUp open when they
		// queue idle.
		m_isTransitionState = false;
	}

	[LuaCallCSharp]
	[Hotfix]
	private void State_upgrading_OnEnter()
	{
		ec.UpdateDisplay();

		// show the progress bar with the workers on it
		m_overlay.SetProgressBarActive(true);
		m_overlay.SetProgressBarWorkers(ec);
		m_overlay.SetProgressBarIcon("upgrade", "isSpriteSmall");

		// Every road is pointed at the upgrading one, so the rebate check in _LevelUp can find the
		// road that started the batch.
		if (ec.GetTagComponent().HasTag(TagEnum.road))
		{
			isRoadUpgrading = true;
			List<EntityController> roads = Main.GetInstance().tagQuery.Get(TagEnum.road);
			for (int i = 0; i < roads.Count; i++)
			{
				roads[i].SetUpgradingRoad(ec);
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
	private void State_upgrading_OnUpdate()
	{
		// The job finishes on the first tick at or after the upgrade time. Because GetUpgradeTime
		// is evaluated on every tick, a bonus that changes mid-job moves the finish time.
		if (Main.getTime() - m_startTime >= GetUpgradeTime())
		{
			FinishUpgrade(false);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
	private void State_age_ready_OnEnter()
	{
		EnsureGuitarPick();

		Util.EnableGameObject(m_guitarPick.gameObject);

		// The icon names the age reached next, one above the current level.
		string iconName = "age" + (level + 1);

		m_guitarPick.SetIcon(iconName);
	}

	[LuaCallCSharp]
	[Hotfix]
	private void State_age_ready_OnExit()
	{
		if (m_guitarPick != null)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1189
	public void InstantUpgrade()
	{
		ec.LevelUp();
		ec.UpdateDisplay();

		// make changes persistent
		Main.GetInstance().UpdateEntity(ec);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1200
	public void InvalidateCaches()
	{
		m_maxUpgradeLevel = -1;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1204
	public bool IsBuilderJobComplete()
	{
		return !(m_stateMachine.currentState == STATE_UPGRADING2);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1207
	public bool IsConstructed()
	{
		return level > 0;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1209
	public bool IsJobComplete()
	{
		return !(m_stateMachine.currentState == STATE_UPGRADING2);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1212
	public bool IsNationSpecific()
	{
		return nationSpecific;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1215
	private bool IsPlayerAtMaxAllowedAge()
	{
		return ec.pm.GetAge() >= GlobalVars.GetMaximumAllowedAge();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1217
	private bool IsRebateAvailable()
	{
		// We can never refund gems
		if (GetRebate().Key == TagEnum.GEMS)
		{
			return false;
		}

		// Never give a rebate for roads
		if (ec.GetTagComponent().HasTag(TagEnum.road))
		{
			return false;
		}

		// Otherwise, give a rebate is a positive rebate is positive
		return ec.pm.GetTotalStat(TagEnum.BUILDING_REBATE_AMOUNT) > 0;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1248
	public bool IsRoadUpgrading()
	{
		return IsUpgrading() && isRoadUpgrading;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1254
	public bool IsUpgrading()
	{
		// The transition flag makes a job that has just finished stop counting as upgrading before
		// the state machine ticks into idle. A queued move into upgrading already counts, even
		// though the current state has not changed yet.
		return (m_stateMachine.currentState == STATE_UPGRADING2 && !m_isTransitionState) || m_stateMachine.nextState == STATE_UPGRADING2;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1284
	public void LevelUp()
	{
		_LevelUp();

		// update the popular display, if a player is here
		SelectedInfoWinController s = m_overlay.selectedInfoWin;
		if (s != null)
		{
			s.SetLevelLabel(ec);
		}

		if (ec.GetTagComponent().HasTag(TagEnum.storage_building))
		{
			// This is public analytics and should be a player count, not event count
			Analytics.Platform.UserEvent(TagEnum.event_ageup);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1305
	public void LoadObject(object objData)
	{
		Dictionary<string, object> data = objData as Dictionary<string, object>;

		if (data.ContainsKey("level"))
		{
			level = int.Parse((string)data["level"]);
		}

		// inside the city, buildings that want to start at 0 should start at level 1
		// the scenarios themselves *would* be better off starting at 1 but this is
		// safer because there already scenarios configured at 0
		if (!Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
		{
			if (level < 1)
			{
				level = 1;
			}
		}

		// nextState must exist in the save, or this throws. An unrecognized name leaves the
		// previous next state in place.
		string nextState = Convert.ToString(data["nextState"]);

		if (nextState == STATE_IDLE)
		{
			m_stateMachine.nextState = STATE_IDLE2;
		}
		else if (nextState == STATE_UPGRADING)
		{
			m_stateMachine.nextState = STATE_UPGRADING2;

			// inside the city, re-enter the upgrading state (usually from bftp)
			// inside other worlds, cancel the upgrade (this happens on return)
			if (!Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
			{
				// A saved upgrade is dropped to idle in a world war, so no timer runs there.
				m_stateMachine.nextState = STATE_IDLE2;
			}
		}
        else if (nextState == STATE_WAKING_UP)
		{
			m_stateMachine.nextState = STATE_WAKING_UP2;
		}
		else if (nextState == STATE_AGE_READY)
		{
			m_stateMachine.nextState = STATE_AGE_READY2;

			if (!Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
			{
				m_stateMachine.nextState = STATE_IDLE2;
			}
		}

		m_startTime = double.Parse((string)data["m_startTime"]);

		if (data.ContainsKey("m_needsAgeUpConfirmation"))
		{
			m_needsAgeUpConfirmation = (bool)data["m_needsAgeUpConfirmation"];
		}

		// The age-up popup only shows for the local player's own buildings.
		if (m_needsAgeUpConfirmation && ec.pm == Main.GetInstance().pm)
		{
			WinMgr.GetInstance().ShowResearchCompleteAge(ec);
		}

        // Saves without a buff percent load with no buff.
        m_disCount = data.ContainsKey("m_disCount") ? Convert.ToSingle(data["m_disCount"].ToString()) : 0;

		// reenter current state in case we want to handle special cases
		m_stateMachine.ReenterCurrentState();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1371
	public int NumCitizensConsumed()
	{
		if (Config().upgradeConfigs.Count > level + 1)
		{
			return Config().upgradeConfigs[level + 1].numCitizens;
		}

		return 0;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1379
	public void OnAddedToSimulation()
	{
		// forcibly update our model
		ec.UpdateDisplay();

		// Check if this is the first town hall and connect it to pre-existing entities
		UpdateRoadConnections(false);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1387
	public void OnNewWorldWakeup()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			// check if our job has completed while we were away from this world
			if (m_stateMachine.nextState == STATE_UPGRADING2 &&
			    Main.getTime() - m_startTime < GetUpgradeTime())
			{
				// start the job like normal, inside the city
				Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1401
	public void OnPreAddedToSimulation()
	{
		// The marker starts at 0 here, so the player-wide deltas for all levels up to the current
		// one are applied before the entity joins the simulation.
		m_updatedLevelStats = 0;
		UpdateNonPersistentPlayerStats(false);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1408
	private void ProcessNonPersistentItemLevelDelta(int level, bool showMsg)
	{
		TagEnum tag = TagEnum.NULL;
		int amount = 0;

		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxtItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				ec.m_maxStats.AddNonPersistent(tag, amount);
			}

			foreach (DeltaConfig delta in config.nonPersistentItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				m_stats.AddNonPersistent(tag, amount);
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1433
	private void ProcessNonPersistentPlayerLevelDelta(int level, bool showMsg)
	{
		TagEnum tag = TagEnum.NULL;
        int amount = 0;

		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentPlayerDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				ec.pm.AddNonPersistent(tag, amount);

				if (showMsg && tag == TagEnum.XP)
				{
					string xpStr = NumericFormatter.ToDelimitedString(amount) + UIMarkup.xpIcon;
					ec.AddBubbleText(xpStr);
				}

				if (Main.GetInstance().IsAtPeacefulHome())
				{
					// This delta may require us to update the HUD!
					if (tag == TagEnum.STAT_SHOULD_SHOW_OIL)
					{
						// Ensure the oil HUD goes active now that we're raiding and have som oil
						WinMgr.GetInstance().hudWin.ActivateOilHUD();
					}
				}
			}

			foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				ec.pm.AddNonPersistent(tag, amount);
				if(showMsg && tag == TagEnum.XP)
				{
                    string xpStr = NumericFormatter.ToDelimitedString(amount) + UIMarkup.xpIcon;
                    ec.AddBubbleText(xpStr);
				}
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1500
	private int ProcessNonPersistentPlayerLevelDelta(int level, int previous_amount, bool showMsg)
	{
		TagEnum tag = TagEnum.NULL;
		int amount = 0;
		int cost = 0;

		if (level >= Config().upgradeConfigs.Count)
		{
			return previous_amount;
		}

		UpgradeConfig config = Config().upgradeConfigs[level];

		cost = previous_amount;
		foreach (DeltaConfig delta in config.nonPersistentPlayerDeltas)
		{
			tag = delta.tag;
			amount = delta.GetAmount();
			// cost carries the XP sum across calls, so the bubble shows the accumulated amount
			// rather than this level's delta alone.
			cost += amount;
			ec.pm.AddNonPersistent(tag, amount);

			if (showMsg && tag == TagEnum.XP)
			{
				string xpStr = NumericFormatter.ToDelimitedString(cost) + UIMarkup.xpIcon;
				ec.AddBubbleText(xpStr);
			}

			if (Main.GetInstance().IsAtPeacefulHome())
			{
				// This delta may require us to update the HUD!
				if (tag == TagEnum.STAT_SHOULD_SHOW_OIL)
				{
					// Ensure the oil HUD goes active now that we're raiding and have som oil
					WinMgr.GetInstance().hudWin.ActivateOilHUD();
				}
			}
		}

		foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
		{
			tag = delta.tag;
			amount = delta.GetAmount();
			ec.pm.AddNonPersistent(tag, amount);
			if (showMsg && tag == TagEnum.XP)
			{
				string xpStr = NumericFormatter.ToDelimitedString(amount) + UIMarkup.xpIcon;
				ec.AddBubbleText(xpStr);
			}
		}

		return cost;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1539
	private void ProcessPersistentLevelDelta(int level)
	{
		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.persistentPlayerDeltas)
			{
				ec.pm.SimAdd(delta.tag, delta.GetAmount());

				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(
					delta.tag,
					delta.GetAmount(),
					BgAnalysis.GETRESON.NONE);
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1566
	private void RemoveNonPersistentItemLevelDelta(int level)
	{
		TagEnum tag = TagEnum.NULL;
		int amount = 0;

		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxtItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				ec.m_maxStats.RemoveNonPersistent(tag, amount);
			}

			foreach (DeltaConfig delta in config.nonPersistentItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				m_stats.RemoveNonPersistent(tag, amount);
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1591
	private void RemoveNonPersistentPlayerLevelDeltas(int level)
	{
		TagEnum tag = TagEnum.NULL;
		int amount = 0;

		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentPlayerDeltas)
			{
				// XP is never taken back when deltas are removed, so experience already earned
				// stays with the player.
				if (delta.tag != TagEnum.XP)
				{
					tag = delta.tag;
					amount = delta.GetAmount();
					ec.pm.SubtractNonPersistent(tag, amount);
				}
			}

			foreach (DeltaConfig delta in config.nonPersistentMaxPlayerDeltas)
			{
				if (delta.tag != TagEnum.XP)
				{
					tag = delta.tag;
					amount = delta.GetAmount();
					ec.pm.SubtractNonPersistent(tag, amount);
				}
			}
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1622
	public void RemoveNonPersistentStats()
	{
		// we need to remove our deltas as if this building needed
		// to be removed from the player state. this is used in
		// cases where things get persisted as UpgradeHelper expects
		for (int lvl = 0; lvl <= level; ++lvl)
		{
			RemoveNonPersistentPlayerLevelDeltas(lvl);
			RemoveNonPersistentItemLevelDelta(lvl);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1634
	public void Reset()
	{
		m_updatedLevelStats = 0;
		level = 0;
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE2;
		// Re-entering idle refreshes the display for the reset level.
		m_stateMachine.ReenterCurrentState();

		m_fullRefund = false;

		if (m_guitarPick != null)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
			m_guitarPick = null;
		}

		if (ec.GetTagComponent().HasTag(TagEnum.gold_mine))
		{
			Main.GetInstance().pm.SubtractNonPersistent(TagEnum.market_level, Main.GetInstance().pm.GetTotalStat(TagEnum.market_level));
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.food_storage))
		{
			Main.GetInstance().pm.SubtractNonPersistent(TagEnum.mill_level, Main.GetInstance().pm.GetTotalStat(TagEnum.mill_level));
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.oil_storage))
		{
			Main.GetInstance().pm.SubtractNonPersistent(TagEnum.oilrefinery_level, Main.GetInstance().pm.GetTotalStat(TagEnum.oilrefinery_level));
		}
		else if (ec.GetTagComponent().HasTag(TagEnum.trade_good_storage))
		{
			Main.GetInstance().pm.SubtractNonPersistent(TagEnum.storehouse_level, Main.GetInstance().pm.GetTotalStat(TagEnum.storehouse_level));
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1661
	public void SetNonPersistentItemStats(int level)
	{
		TagEnum tag = TagEnum.NULL;
		int amount = 0;

		if (level < Config().upgradeConfigs.Count)
		{
			UpgradeConfig config = Config().upgradeConfigs[level];
			foreach (DeltaConfig delta in config.nonPersistentMaxtItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				ec.m_maxStats.AddNonPersistent(tag, amount);
			}

			foreach (DeltaConfig delta in config.nonPersistentItemDeltas)
			{
				tag = delta.tag;
				amount = delta.GetAmount();
				m_stats.AddNonPersistent(tag, amount);
			}
		}
	}


	[LuaCallCSharp]
	[Hotfix]
#line 1688
	public bool ShouldHarvestOnTap()
	{
		// This function is used for the "strong" harvesting, where are
		// clicking the building on top of where it would be harvest it
		// You can only strong tap the town hall for harvesting, as all
		// buildings stack on top of each other at a certain build angle
		return m_stateMachine.currentState == STATE_AGE_READY2;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1697
	public void StartInstantUpgrade()
	{
		StartUpgrade(false, true, 0, false, true);
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1699
	public void StartrUpgrade_WithoutPay(bool fromStash = false, bool shouldLevel = true, int previouslyAddedThisUpdate = 0, bool roadPurchase = false, bool instantOverride = false, bool savePlayerState = true, bool saveEntity = true, int numCoalesced = 0)
	{

		bool fullyFree = false;

		//if the upgrade time is 0, or if we're shopping for roads, don't bother upgrading, just level up
		if (GetUpgradeTime() <= .1f)
		{
			fullyFree = true;
		}

		if (roadPurchase)
		{
			fullyFree = true;
		}

		if (instantOverride)
		{
			fullyFree = true;
		}

		if (fullyFree)
		{
			//do level up fx
			ParticleEffectsMgr.instance.Play(TagEnum.buildingFinish, ec);
			
			//play some sounds
			AudioMgr.Play(TagEnum.building, AudioClipAction.Finish);
			// OPTIMIZE we used to add 100 here, haven't found out why...
			AudioMgr.Play(TagEnum.buy_through);
			
			// only do this if we have to level it up in this update call
			if (shouldLevel)
			{
				// DoEmissaryLogic reads the level, so it must run before LevelUp raises it.
				ec.OnInstantUpgrade();

				DoEmissaryLogic(true);

				ec.LevelUp();
				ec.UpdateDisplay();
				if (saveEntity)
				{
					Main.GetInstance().UpdateEntity(ec);
				}
			}
		}
		else
		{
			// start the job
			m_startTime = Main.getTime();
			m_stateMachine.nextState = STATE_UPGRADING2;
			
			// make changes persistent
			if (saveEntity)
			{
				Main.GetInstance().UpdateEntity(ec);
			}

			DoEmissaryLogic(false);
		}

		if (savePlayerState)
		{
			// save the citizen state and player state
			Main.GetInstance().SavePlayerState();
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1762
	public void StartUpgrade(bool fromStash = false, bool shouldLevel = true, int previouslyAddedThisUpdate = 0, bool roadPurchase = false, bool instantOverride = false, bool savePlayerState = true, bool saveEntity = true, int numCoalesced = 0, bool specialDeal = false)
	{
		bool fullyFree = false;

		//if the upgrade time is 0, or if we're shopping for roads, don't bother upgrading, just level up
		if (GetUpgradeTime() <= .1f)
		{
			fullyFree = true;
		}

		if (roadPurchase)
		{
			fullyFree = true;
		}

		if (instantOverride)
		{
			fullyFree = true;
		}
		
		// only reserve the citizen and play the sound if we don't have to do an instant upgrade
		if (!fullyFree && !specialDeal)
		{
			// reserve the citizen
			Main.GetInstance().citizenManager.StartCitizenJob(ec);
			AudioMgr.Play(TagEnum.building, AudioClipAction.Upgrade);
		}

		if (!Main.godMode && !fromStash)
		{
			if (level == 0 && MarketItemConfig.HasRampingCosts(type))
			{
				// previouslyAddedThisUpdate covers buildings bought earlier in the same batch that
				// tagQuery does not yet list, so each one pays its own ramp price.
				int currentCount = Main.GetInstance().tagQuery.Get(type).Count + previouslyAddedThisUpdate;
				TagEnum assetGiven = MarketItemConfig.GetRampingCost(type, currentCount + 1).tag;

				// Do the extra round of casting here, just in case
				int amount = MarketItemConfig.GetRampingCost(type, currentCount + 1).GetAmount();

				int current = ec.pm.GetTotalStat(assetGiven);
				int max = ec.pm.GetTotalMaxStat(assetGiven);

				// In a coalesced batch, analytics fire only once, with the batch size, instead of
				// once per building.
				if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
				{
					int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
					Analytics.GetEvent<SpendEvent>().StartBuilding(ec, assetGiven, amount, current, max, numBuildings, 1);
				}

				// remove asset cost, to scale with constructing more of this building
				ec.pm.SimSubtract(assetGiven, amount);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
					assetGiven,
					amount,
					BgAnalysis.ChangeReason.BUY_BUILD);
			}
			else
			{
				TagEnum spendResource = GetUpgradeType();

				// Handle the simple case of major upgrades
				if (shouldLevel)
				{
					// Use stat, calling GetUpgradeAmount(), would give us
					// accidental discounts for our statistic
					int current = ec.pm.GetTotalStat(spendResource);
					int max = ec.pm.GetTotalMaxStat(spendResource);

					if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
					{
						int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
						Analytics.GetEvent<SpendEvent>().StartBuilding(ec, spendResource, GetUpgradeAmount(), current, max, numBuildings, 1);
					}

					ec.pm.SimSubtract(spendResource, GetUpgradeAmount());
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
						spendResource,
						GetUpgradeAmount(),
						level == 0 ? BgAnalysis.ChangeReason.IMMSITU_BUILD : BgAnalysis.ChangeReason.IMMSITU_UPGRADE);
				}
				else // Handle the case of initialy non-level-up things like building a wall, where our entity is technically still level 0
				{
					// We never ageup vial this code path, only start building things
					int overrideInitialCost = GetInitialCost();
					if (MarketItemConfig.HasRampingCosts(type))
					{
						int currentCount = Main.GetInstance().tagQuery.Get(type).Count + previouslyAddedThisUpdate;
						overrideInitialCost = MarketItemConfig.GetRampingCost(type, currentCount + 1).GetAmount();
					}

					int isNotRoad = Tag.HasTag(ec, TagEnum.road) ? 0 : 1;

					// Use stat, calling GetUpgradeAmount(), would give us
					// accidental discounts for our statistic
					int current = ec.pm.GetTotalStat(spendResource);
					if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
					{
						int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
						Analytics.GetEvent<SpendEvent>().StartBuilding(ec, spendResource, overrideInitialCost, current, numBuildings, isNotRoad, 1);
					}

					ec.pm.SimSubtract(spendResource, overrideInitialCost);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
						spendResource,
						overrideInitialCost,
						BgAnalysis.ChangeReason.BUY_BUILD);
				}
			}
		}

		//if the upgrade time is 0, or if we're shopping for roads, don't bother upgrading, just level up
		if (fullyFree)
		{
			//do level up fx
			ParticleEffectsMgr.instance.Play(TagEnum.buildingFinish, ec);

			//play some sounds
			AudioMgr.Play(TagEnum.building, AudioClipAction.Finish);
			// OPTIMIZE we used to add 100 here, haven't found out why...
			AudioMgr.Play(TagEnum.buy_through);

			// only do this if we have to level it up in this update call
			if (shouldLevel)
			{
				ec.OnInstantUpgrade();

				DoEmissaryLogic(true);

				ec.LevelUp();
				ec.UpdateDisplay();
				if (saveEntity)
				{
					Main.GetInstance().UpdateEntity(ec);
				}

				if (Main.GetInstance().IsAtPeacefulHome())
				{
					// Make sure we're on peaceful home so we don't run this when the building isn't actually ours
					Main instance = Main.GetInstance();
					if (instance != null)
					{
						// Update the citadel charge-ups
						instance.RefreshRedistributeResources(TagEnum.charge_gold, TagEnum.GOLD);
						instance.RefreshRedistributeResources(TagEnum.charge_food, TagEnum.FOOD);
						instance.RefreshRedistributeResources(TagEnum.charge_oil, TagEnum.OIL);
					}
				}
			}
		}
		else
		{
			// start the job
			double time = GetUpgradeTime();
			m_startTime = Main.getTime();
			m_stateMachine.nextState = STATE_UPGRADING2;

			// The time buff percent is captured when the job starts and saved with it, so the job
			// length does not drift if the buff ends.
			if (Singleton<BufferHelpManger>.Instance.isNeed(ec.entityId, BufferType.time))
			{
				m_disCount = Singleton<BufferHelpManger>.Instance.GetBufferPercent(ec.entityId, BufferType.time);
				string percentStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(ec.entityId, BufferType.time);
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_time_success") + percentStr);
			}
			else
			{
				m_disCount = 0;
			}

			// make changes persistent
			if (saveEntity)
			{
				Main.GetInstance().UpdateEntity(ec);
			}

			int curlevel = 0;
			// Caravans report their current level, while everything else reports the level being
			// built.
			if (ec.entityId == TagEnum.caravan)
			{
				curlevel = ec.GetLevel();
			}
			else
			{
				curlevel = ec.GetLevel() + 1;
			}
			DBG.Log(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_success"), curlevel, ec.GetDisplayName())
				+ "  endTime: " + System.DateTime.Now.AddSeconds(System.Math.Round(time))
				+ " LocalTime = " + System.DateTime.Now, DBG.LogSeverity.WARN);

			DoEmissaryLogic(false);
		}

		if (savePlayerState)
		{
			// save the citizen state and player state
			Main.GetInstance().SavePlayerState();
		}
	}

	/// <summary>
	/// This charges the cost and reserves the worker but does not start the timer or level
	/// anything; starting the job is left to the caller.
	/// </summary>
	[LuaCallCSharp]
	[Hotfix]
#line 1885
	public void StartUpgrade_WithPay(bool fromStash = false, bool shouldLevel = true, int previouslyAddedThisUpdate = 0, bool roadPurchase = false, bool instantOverride = false, bool savePlayerState = true, bool saveEntity = true, int numCoalesced = 0)
	{
		bool fullyFree = false;

		//if the upgrade time is 0, or if we're shopping for roads, don't bother upgrading, just level up
		if (GetUpgradeTime() <= .1f)
		{
			fullyFree = true;
		}

		if (roadPurchase)
		{
			fullyFree = true;
		}

		if (instantOverride)
		{
			fullyFree = true;
		}
		
		// only reserve the citizen and play the sound if we don't have to do an instant upgrade
		if (!fullyFree)
		{
			// reserve the citizen
			Main.GetInstance().citizenManager.StartCitizenJob(ec);
			AudioMgr.Play(TagEnum.building, AudioClipAction.Upgrade);
		}

		if (!Main.godMode && !fromStash)
		{
			if (level == 0 && MarketItemConfig.HasRampingCosts(type))
			{
				int currentCount = Main.GetInstance().tagQuery.Get(type).Count + previouslyAddedThisUpdate;
				TagEnum assetGiven = MarketItemConfig.GetRampingCost(type, currentCount + 1).tag;

				// Do the extra round of casting here, just in case
				int amount = MarketItemConfig.GetRampingCost(type, currentCount + 1).GetAmount();

				int current = ec.pm.GetTotalStat(assetGiven);
				int max = ec.pm.GetTotalMaxStat(assetGiven);

				if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
				{
					int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
					Analytics.GetEvent<SpendEvent>().StartBuilding(ec, assetGiven, amount, current, max, numBuildings, 1);
				}

				// remove asset cost, to scale with constructing more of this building
				ec.pm.SimSubtract(assetGiven, amount);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
					assetGiven,
					amount,
					BgAnalysis.ChangeReason.BUY_BUILD);
			}
			else
			{
				TagEnum spendResource = GetUpgradeType();

				// Handle the simple case of major upgrades
				if (shouldLevel)
				{
					// Use stat, calling GetUpgradeAmount(), would give us
					// accidental discounts for our statistic
					int current = ec.pm.GetTotalStat(spendResource);
					int max = ec.pm.GetTotalMaxStat(spendResource);

					if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
					{
						int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
						Analytics.GetEvent<SpendEvent>().StartBuilding(ec, spendResource, GetUpgradeAmount(), current, max, numBuildings, 1);
					}

					ec.pm.SimSubtract(spendResource, GetUpgradeAmount());
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
						spendResource,
						GetUpgradeAmount(),
						BgAnalysis.ChangeReason.UPGRADE_BUILD);
				}
				else // Handle the case of initialy non-level-up things like building a wall, where our entity is technically still level 0
				{
					// We never ageup vial this code path, only start building things
					int overrideInitialCost = GetInitialCost();
					if (MarketItemConfig.HasRampingCosts(type))
					{
						int currentCount = Main.GetInstance().tagQuery.Get(type).Count + previouslyAddedThisUpdate;
						overrideInitialCost = MarketItemConfig.GetRampingCost(type, currentCount + 1).GetAmount();
					}

					int isNotRoad = Tag.HasTag(ec, TagEnum.road) ? 0 : 1;

					// Use stat, calling GetUpgradeAmount(), would give us
					// accidental discounts for our statistic
					int current = ec.pm.GetTotalStat(spendResource);
					if (numCoalesced == 0 || previouslyAddedThisUpdate == 0)
					{
						int numBuildings = numCoalesced == 0 ? 1 : numCoalesced; 
						Analytics.GetEvent<SpendEvent>().StartBuilding(ec, spendResource, overrideInitialCost, current, numBuildings, isNotRoad, 1);
					}

					ec.pm.SimSubtract(spendResource, overrideInitialCost);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
						spendResource,
						overrideInitialCost,
						BgAnalysis.ChangeReason.BUY_BUILD);
				}
			}
		}

		if (savePlayerState)
		{
			// save the citizen state and player state
			Main.GetInstance().SavePlayerState();
		}
	}
	[LuaCallCSharp]
	[Hotfix]
#line 1712
	public void Update()
	{
		if (m_stateMachine != null && m_stateMachine.currentState == STATE_UPGRADING2)
		{
			UpdateProgressBar();
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1719
	public void UpdateDisplay()
	{
		if (level == 0)
		{
			m_display.RemoveCurrentState();
		}

		string prefix = ec.GetDisplayPrefix();

		if (m_display.HasState(prefix))
		{
			m_display.changeState(prefix, false, true);
		}

		ec.UpdateSecondaryDisplay();
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1739
	public void UpdateJobTime(double delta)
	{
		// Moving the start time forward by delta adds delta seconds to the remaining time; a
		// negative delta speeds the job up.
		m_startTime += delta;
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1741
	private void UpdateNonPersistentItemStats(bool showMsg = false)
	{
		for (int i = m_updatedLevelStats; i <= level; ++i)
		{
			ProcessNonPersistentItemLevelDelta(i, showMsg);

			// The item and player loops share one marker. If one runs first, the other finds no
			// levels left unless the marker is reset to 0 first, as FinalFactory and
			// OnPreAddedToSimulation do.
			m_updatedLevelStats = i + 1;
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1750
	private void UpdateNonPersistentPlayerStats(bool showMsg = false)
	{
		for (int i = m_updatedLevelStats; i <= level; ++i)
		{
			ProcessNonPersistentPlayerLevelDelta(i, showMsg);

			m_updatedLevelStats = i + 1;
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1759
	public void UpdateNonPersistentStats(bool showMsg = false)
	{
		int new_cost = 0;

		// m_updatedLevelStats marks the first level whose deltas have not been applied yet. This
		// keeps a level's bonuses from being added twice. At level 3 with the marker at 0, levels
		// 0 to 3 are applied and the marker ends at 4. A second call then does nothing until the
		// level rises.
		for (int i = m_updatedLevelStats; i <= level; ++i)
		{
			// Earlier levels only add to the running XP total silently. The last level shows the
			// bubble, so the player sees one combined figure instead of one bubble per level.
			if (i < level)
			{
				new_cost = ProcessNonPersistentPlayerLevelDelta(i, new_cost , false);
			}
			else
			{
				ProcessNonPersistentPlayerLevelDelta(i, new_cost, showMsg);
			}

			ProcessNonPersistentItemLevelDelta(i, showMsg);

			m_updatedLevelStats = i + 1;
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1779
	private void UpdateProgressBar()
	{
		m_overlay.RefreshUnderFive(Main.getTime() - m_startTime, GetUpgradeTime());
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1781
	public void UpdateRoadConnections(bool showMessages = true)
	{
		// Only newly placed buildings ask the town hall to recheck road links.
		if (level == 0 && Util.GetCurrentWorldTownHall() != null)
		{
			Util.GetCurrentWorldTownHall().CheckTownHallConnections(showMessages);
		}
	}

	[LuaCallCSharp]
	[Hotfix]
#line 1790
	public void UpdateSecondaryDisplay()
	{
		string state = string.Empty;

		if (m_stateMachine.currentState == STATE_UPGRADING2 || m_stateMachine.nextState == STATE_UPGRADING2)
		{
			if (level == 0)
			{
				state = "construction";
			}
			else
			{
				state = "upgrade";
			}
		}
		else
		{
			state = "built";
		}

		// This is for montage pictures of scenarios, everything is drawn as finished buildings while editing
		if (GlobalVars.inMapEditorMode && GlobalVars.useWorldWarLayout)
		{
			state = "built";
		}

		if (m_display.HasSecondaryState(state))
		{
			m_display.ChangeSecondaryState(state);
		}
		else
		{
			m_display.RemoveCurrentState("secondary");
		}
	}
	public int level
	{
		[LuaCallCSharp]
		[Hotfix]
#line 75
		get
		{
			return m_stats.Get(TagEnum.level);
		}

		[LuaCallCSharp]
		[Hotfix]
#line 79
		set
		{
			// Subtracting the current total resets the shared market, mill, refinery or storehouse
			// level to zero. Any building of that kind that sets its level clears the value for
			// all of them.
			m_stats.Set(TagEnum.level, value);

			// level market and mill
			// OPTIMIZE: we don't need to do any of this if we aren't at
			// our Township City
			if (ec.GetTagComponent().HasTag(TagEnum.gold_mine))
			{
				// OPTIMIZE: we could do this in OnAddedToSimulation instead of everytime it gets set
				Main.GetInstance().pm.SubtractNonPersistent(TagEnum.market_level, Main.GetInstance().pm.GetTotalStat(TagEnum.market_level));
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.food_storage))
			{
				// OPTIMIZE: we could do this in OnAddedToSimulation instead of everytime it gets set
				Main.GetInstance().pm.SubtractNonPersistent(TagEnum.mill_level, Main.GetInstance().pm.GetTotalStat(TagEnum.mill_level));
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.oil_storage))
			{
				// OPTIMIZE: we could do this in OnAddedToSimulation instead of everytime it gets set
				Main.GetInstance().pm.SubtractNonPersistent(TagEnum.oilrefinery_level, Main.GetInstance().pm.GetTotalStat(TagEnum.oilrefinery_level));
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.trade_good_storage))
			{
				// OPTIMIZE: we could do this in OnAddedToSimulation instead of everytime it gets set
				Main.GetInstance().pm.SubtractNonPersistent(TagEnum.storehouse_level, Main.GetInstance().pm.GetTotalStat(TagEnum.storehouse_level));
			}
		}
	}

	private double m_startTime
	{
		[LuaCallCSharp]
		[Hotfix]
#line 86
		get
		{
			return fuzzedStartTime.Get(ref upgradeCoefficients);
		}

		[LuaCallCSharp]
		[Hotfix]
#line 91
		set
		{
			// The start time is stored as a long, so any fractional seconds from Main.getTime()
			// are dropped. A start of 1000.7 reads back as 1000, which makes the job look 0.7 s
			// further along.
			fuzzedStartTime.Set(ref upgradeCoefficients, (long)value);
		}
	}
}
