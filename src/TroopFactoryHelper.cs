/*
 * Runs one building's troop training queue. The queue is an ordered list of TroopBucket entries,
 * each a type and a count, and a two-state machine ticked from FixedUpdate drains it one unit at a
 * time from the front bucket once enough game time has passed since m_lastProcessedTimestamp.
 * Build times come from TroopConfig scaled by stat percentages, with a blessing path used while a
 * training-time boost is active or m_scaleTrainingTime is set; ScaleTrainingTime and
 * UnscaleTrainingTime shift the timestamp so the front unit's progress carries across the switch.
 * Gem buy-through spawns everything at once, and queue edits set m_dirty so FixedUpdate saves
 * about one second after the last change. InitOnceOnCreateNew must run before FixedUpdate, since
 * it creates the bucket list and state machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class TroopFactoryHelper : IHelper
{
	/// <summary>
	/// The static constructor writes the same literal values into troopFactoryCoefficients, so
	/// changing one of these without the other makes them disagree.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 498348746u;

	private const uint XOR2 = 3165575785u;

	private const string STATE_IDLE = "idle";

	private const string STATE_BUSY = "busy";

	/// <summary>
	/// Shared by every instance: all helpers encode their timestamp with these coefficients, which
	/// the static constructor sets before any instance is built.
	/// </summary>
	public static FuzzingCoefficients troopFactoryCoefficients;

	[SerializeField]
	private StateMachine m_stateMachine;

	private EntityController ec;

	/// <summary>
	/// Game time at which ScaleTrainingTime started the blessing; the blessing expires at this
	/// value plus GetTrainingTimeBlessingDuration.
	/// </summary>
	private double m_trainingTimeBlessingTimeStamp;

	/// <summary>
	/// While true, GetBuildTime takes the blessing path for barracks and oil barracks troops. It is
	/// cleared by the idle tick, by SpawnUnitTick or by UnscaleTrainingTime.
	/// </summary>
	private bool m_scaleTrainingTime;

	/// <summary>
	/// Backing store for m_lastProcessedTimestamp, the start time of the front unit's training.
	/// </summary>
	private FuzzedLong fuzzedLastProcessedTimestamp;

	[SerializeField]
	private List<TroopBucket> m_troopBuckets;

	/// <summary>
	/// Percentage taken off build time. RequeueGeneral sets it from a health percent, and
	/// EnqueueTroopProduction and Reset set it back to 0.
	/// </summary>
	private int m_generalRequeueBonus;

	/// <summary>
	/// Once RequeueGeneral has set this, LoadObject no longer overwrites m_generalRequeueBonus from
	/// saved data.
	/// </summary>
	private bool m_requeue;

	/// <summary>
	/// Latched by SpawnUnitTick when troop capacity is reached, so the next spawn restarts the
	/// timer at now instead of crediting time spent at the cap.
	/// </summary>
	private bool m_isAtCap;

	/// <summary>
	/// FixedUpdate turns this into m_needsPersist and restarts m_persistCooldown, so a burst of
	/// queue edits produces a single save.
	/// </summary>
	private bool m_dirty;

	private float m_persistCooldown;

	private bool m_needsPersist;

	/// <summary>
	/// The setter casts to long, so fractional seconds are dropped: 100.7 is stored and read back
	/// as 100.
	/// </summary>
	private double m_lastProcessedTimestamp
	{
		get
		{
			return (double)fuzzedLastProcessedTimestamp.Get(ref troopFactoryCoefficients);
		}
		set
		{
			fuzzedLastProcessedTimestamp.Set(ref troopFactoryCoefficients, (long)value);
		}
	}

	/// <summary>
	/// Build time of one unit of the front bucket, or 0 when the queue is empty.
	/// </summary>
	public double QueueTime
	{
		get
		{
			if (m_troopBuckets.Count <= 0)
			{
				return 0.0;
			}
			return GetBuildTime(m_troopBuckets[0].Type);
		}
	}

	/// <summary>
	/// Time left on the front unit: with QueueTime 30 and 12 seconds elapsed, 18. It goes negative
	/// when elapsed time passes the build time but the unit has not spawned yet, for example for
	/// lack of room.
	/// </summary>
	public double RemainingTimeInQueue
	{
		get
		{
			if (m_troopBuckets.Count <= 0)
			{
				return 0.0;
			}
			return QueueTime - (Main.getTime() - m_lastProcessedTimestamp);
		}
	}

	public TroopFactoryHelper(EntityController containerController)
	{
		// The timestamp stays 0 until an enqueue, a load or a Reset sets it.
		fuzzedLastProcessedTimestamp = FuzzedLong.Create(ref troopFactoryCoefficients, 0L);
		ec = containerController;
	}

	/// <summary>
	/// Builds the shared coefficients before any instance exists; the instance constructor's
	/// FuzzedLong.Create depends on them.
	/// </summary>
	static TroopFactoryHelper()
	{
		FuzzingCoefficients fuzzingCoefficients = new FuzzingCoefficients();
		FuzzingCoefficients fuzzingCoefficients2 = fuzzingCoefficients;
		fuzzingCoefficients2.random = 123456789;
		fuzzingCoefficients2.xor1 = 498348746u;
		fuzzingCoefficients2.xor2 = 3165575785u;
		fuzzingCoefficients = fuzzingCoefficients2;
		troopFactoryCoefficients = fuzzingCoefficients;
	}

	/// <summary>
	/// Adds the current population to each bucket's count times its queue cost at the player's
	/// troop level, then needs that total within capacity and the gem cost within the balance.
	/// Example: 40 held plus buckets 3×2 and 1×5 gives 51, which fails against a capacity of 50.
	/// </summary>
	public bool CanBuyThrough()
	{
		int heldAndQueued = Main.GetInstance().troopMgr.GetTotalTroopPopulation(ec.CapStat());
		for (int i = 0; i < m_troopBuckets.Count; i++)
		{
			TroopBucket troopBucket = m_troopBuckets[i];
			heldAndQueued += troopBucket.Count * TroopConfig.GetQueueCost(troopBucket.Type, ec.GetNation(), ec.pm.GetTroopLevel(troopBucket.Type));
		}
		int troopCapacity = Main.GetInstance().troopMgr.GetTroopCapacity(ec.CapStat());
		return GetBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS) && (troopCapacity >= heldAndQueued);
	}

	/// <summary>
	/// The queue progresses only at a peaceful home with something queued, and either below troop
	/// capacity or with a general queued, so generals ignore the cap.
	/// </summary>
	private bool CanCreateTroops()
	{
		return Main.GetInstance().IsAtPeacefulHome() && m_troopBuckets.Count > 0 && (!Main.GetInstance().troopMgr.IsAtTroopCapacity(ec.CapStat()) || IsGeneralQueued());
	}

	/// <summary>
	/// True when any troop factory that is not upgrading has a positive buy-through cost; this
	/// decides whether the finish icon appears.
	/// </summary>
	private bool CanFinish()
	{
		IList<EntityController> troopFactories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
		int finishCost = 0;
		foreach (EntityController troopFactory in troopFactories)
		{
			if (!troopFactory.IsUpgrading())
			{
				finishCost += troopFactory.GetJobBuyThroughCost();
			}
		}
		return finishCost > 0;
	}

	/// <summary>
	/// Checks that one more unit, priced at its level-1 queue cost, fits on top of the current
	/// population.
	/// </summary>
	public bool CanHoldTroop(TagEnum type)
	{
		int neededPopulation = TroopConfig.GetQueueCost(type, ec.GetNation(), 1) + Main.GetInstance().troopMgr.GetTotalTroopPopulation(ec.CapStat());
		return Main.GetInstance().troopMgr.GetTroopCapacity(ec.CapStat()) >= neededPopulation;
	}

	/// <summary>
	/// Retraining is refused below age 4, when the army, mercenary, general and spell retrain
	/// collections are all empty, or when event_ninja is up for retraining but no event_ninja_camp
	/// exists.
	/// </summary>
	private bool CanRetrain()
	{
		if ((ec.pm.GetAge() < 4 || (Main.GetInstance().troopMgr.GetRetrainArmy().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainMercenaries().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainGenerals().Count <= 0 && Main.GetInstance().troopMgr.GetRetrainSpells().Count <= 0)) || (Main.GetInstance().troopMgr.GetRetrainArmy().ContainsKey(TagEnum.event_ninja) && Main.GetInstance().tagQuery.Get(TagEnum.event_ninja_camp).Count < 1))
		{
			return false;
		}
		// Retraining is also refused when this entity's config tags include 3219.
		if (EntityConfig.Get(ec.entityId).tagConfig.tags.Contains(3219))
		{
			return false;
		}
		return true;
	}

	public TroopFactoryHelperConfig Config()
	{
		return ec.c.troopFactoryHelperConfig;
	}

	/// <summary>
	/// Removes one unit from the first bucket of that type. Only when the emptied bucket was the
	/// front one does the timer restart, so the next bucket starts fresh; emptying a later bucket
	/// leaves the front unit's progress untouched.
	/// </summary>
	public void DequeueTroopProduction(TagEnum troopType)
	{
		m_dirty = true;
		for (int i = 0; i < m_troopBuckets.Count; i++)
		{
			TroopBucket troopBucket = m_troopBuckets[i];
			if (troopBucket.Type == troopType)
			{
				troopBucket.Count--;
				if (troopBucket.Count <= 0)
				{
					m_troopBuckets.RemoveAt(i);
					if (i == 0)
					{
						m_lastProcessedTimestamp = Main.getTime();
						Main.GetInstance().UpdateEntity(ec);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// In time-warp mode, when rails are not enabled, game time is advanced by the whole queue's
	/// duration and no gems are charged. Otherwise the gem cost is charged and every queued unit
	/// that fits is spawned at once.
	/// </summary>
	public void DoBuyThrough(string classification = "")
	{
		if (GlobalVars.timeWarpMode && !RailsMgr.Instance.IsEnabled())
		{
			Main.GetInstance().TimeWarp(GetRemainingTimeInQueues());
		}
		else
		{
			// Builds an underscore-joined list of the queued types for the analytics event, for
			// example "soldier_archer_".
			string troopNames = string.Empty;
			foreach (TroopBucket troopBucket in m_troopBuckets)
			{
				if (troopBucket.Count > 0)
				{
					troopNames = troopNames + troopBucket.Type + "_";
				}
			}
			int totalStat = ec.pm.GetTotalStat(TagEnum.GEMS);
			Analytics.Platform.SpendEvent("finish", "troops", classification, TagEnum.GEMS, GetBuyThroughCost(), troopNames, 0, 1, totalStat);
			// Every read of GetBuyThroughCost happens before SpawnAllQueuedUnits changes the
			// queue.
			ec.pm.SimSubtract(TagEnum.GEMS, GetBuyThroughCost());
			GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(GetBuyThroughCost());
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, GetBuyThroughCost(), BgAnalysis.ChangeReason.SOILDER_CD);
			SpawnAllQueuedUnits();
		}
		if (ec.GetTagComponent().HasTag(TagEnum.castle))
		{
			WinMgr.GetInstance().trainGeneralWin.UpdateUI();
		}
	}

	/// <summary>
	/// Adds 5 each of five troop types straight into the simulation, 25 units in all, bypassing the
	/// queue, its cost and capacity checks.
	/// </summary>
	public void DoDebug()
	{
		for (int i = 0; i < 5; i++)
		{
			Util.AddTroopToSimulation(ec, TagEnum.soldier, TroopCampHelper.MethodToFormation.SNAP);
			Util.AddTroopToSimulation(ec, TagEnum.archer, TroopCampHelper.MethodToFormation.SNAP);
			Util.AddTroopToSimulation(ec, TagEnum.rangedcav, TroopCampHelper.MethodToFormation.SNAP);
			Util.AddTroopToSimulation(ec, TagEnum.supplywagon, TroopCampHelper.MethodToFormation.SNAP);
			Util.AddTroopToSimulation(ec, TagEnum.batteringram, TroopCampHelper.MethodToFormation.SNAP);
		}
	}

	/// <summary>
	/// Acts only when the building is not upgrading or researching and is at least level 1; a
	/// castle opens the general window instead of troop training.
	/// </summary>
	public void DoDoubleTapAction()
	{
		if (!ec.IsUpgrading() && !ec.IsResearching() && ec.GetLevel() >= 1)
		{
			if (ec.GetTagComponent().HasTag(TagEnum.castle))
			{
				WinMgr.GetInstance().ShowTrainGeneral(ec, false);
			}
			else
			{
				WinMgr.GetInstance().ShowTrainTroops(ec, false);
			}
		}
	}

	/// <summary>
	/// Restarts the timer only when nothing was queued, so adding to a running queue keeps the
	/// front unit's progress. A type already queued gets its count raised; otherwise a bucket is
	/// appended. This keeps one bucket per type, ordered by first enqueue.
	/// </summary>
	public void EnqueueTroopProduction(TagEnum troopType)
	{
		m_dirty = true;
		m_generalRequeueBonus = 0;
		if (GetEnqueuedTroopPopulation() == 0)
		{
			m_lastProcessedTimestamp = Main.getTime();
		}
		foreach (TroopBucket troopBucket in m_troopBuckets)
		{
			if (troopBucket.Type == troopType)
			{
				troopBucket.Count++;
				return;
			}
		}
		TroopBucket newBucket = new TroopBucket
		{
			Type = troopType,
			Count = 1
		};
		m_troopBuckets.Add(newBucket);
	}

	/// <summary>
	/// Nothing is added while the building is upgrading, is below level 1, or rails hide action
	/// icons. Otherwise the list may receive a train or generals icon, a finish icon and a retrain
	/// icon, in that order.
	/// </summary>
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (ec.IsUpgrading() || ec.GetLevel() < 1 || RailsMgr.Instance.HideActionIcons())
		{
			return;
		}
		ActionIconData actionIconData = new ActionIconData
		{
			id = (ec.GetTagComponent().HasTag(TagEnum.generalDeployBuilding) ? "action_generals" : "action_train"),
			icon = (ec.GetTagComponent().HasTag(TagEnum.generalDeployBuilding) ? "helmet" : "train"),
			action = delegate
			{
				if (ec.GetTagComponent().HasTag(TagEnum.generalDeployBuilding))
				{
					ShowHerosWinWithSpecialHero(TagEnum.NULL, null, HerosWinController.HeroTab.LEVELUP);
				}
				else
				{
					WinMgr.GetInstance().ShowTrainTroops(ec, false);
				}
			}
		};
		actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc(actionIconData.id);
		// The main icon is left out when rails hide the hero icon, and for town_hall until the
		// player's age is above 1.
		if (!RailsMgr.Instance.HideHeroActionIcon() && ((ec.entityId != TagEnum.town_hall) ? true : (Main.GetInstance().pm.GetAge() > 1)))
		{
			actionIconDataList.Add(actionIconData);
		}
		// The finish cost is summed over non-upgrading troop factories when the icon is built,
		// again when it is tapped and again on confirmation. This way the popup and the gem check
		// use the current queues. Only factories with a positive cost get DoBuyThrough.
		if (CanFinish())
		{
			IList<EntityController> troopFactories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
			IList<EntityController> spellFactories = Main.GetInstance().tagQuery.Get(TagEnum.spell_factory);
			ActionIconData finishIcon = new ActionIconData();
			finishIcon.id = "action_finish_train";
			finishIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
			finishIcon.icon = "finish_train";
			int iconCost = 0;
			foreach (EntityController troopFactory in troopFactories)
			{
				if (!troopFactory.IsUpgrading())
				{
					iconCost += troopFactory.GetJobBuyThroughCost();
				}
			}
			finishIcon.cost = iconCost;
			finishIcon.costType = TagEnum.GEMS;
			finishIcon.action = delegate
			{
				int totalCost = 0;
				foreach (EntityController troopFactory in troopFactories)
				{
					if (!troopFactory.IsUpgrading())
					{
						totalCost += troopFactory.GetJobBuyThroughCost();
					}
				}
				string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_title");
				string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_body"), NumericFormatter.ToDelimitedString(totalCost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
				WinMgr.GetInstance().ShowYesNoPopup(title, body, false, 0f, delegate
				{
					int confirmedCost = 0;
					foreach (EntityController troopFactory in troopFactories)
					{
						if (!troopFactory.IsUpgrading())
						{
							confirmedCost += troopFactory.GetJobBuyThroughCost();
						}
					}
					if (confirmedCost > ec.pm.GetTotalStat(TagEnum.GEMS))
					{
						WinMgr.GetInstance().NotEnoughCrowns();
					}
					else
					{
						string classification = (!ec.GetTagComponent().HasTag(TagEnum.castle)) ? "troops_finish_army" : "generals_finish_army";
						foreach (EntityController troopFactory in troopFactories)
						{
							if (!troopFactory.IsUpgrading() && troopFactory.GetJobBuyThroughCost() > 0)
							{
								troopFactory.GetTroopFactoryHelper().DoBuyThrough(classification);
							}
						}
					}
				});
			};
			actionIconDataList.Add(finishIcon);
		}
		if (GlobalVars.EnableRetrainWin && CanRetrain())
		{
			ActionIconData retrainIcon = new ActionIconData();
			retrainIcon.id = "action_retrain";
			retrainIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain");
			retrainIcon.icon = "retrain";
			retrainIcon.action = delegate
			{
				WinMgr.GetInstance().ShowRetrainArmyWin();
			};
			actionIconDataList.Add(retrainIcon);
			// The first time the retrain icon appears outside any rail, the stat is set to 1 and
			// the retrain_army_button rail starts, so this happens once.
			if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_RETRAIN_ARMY) == 0 && RailsMgr.Instance.RailId == null)
			{
				Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_RETRAIN_ARMY, 1);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RETRAIN_ARMY, 1);
				RailsMgr.Instance.Go("retrain_army_button");
			}
		}
	}

	/// <summary>
	/// Every bagEquip item is cast to Equipment; any other item type would throw
	/// InvalidCastException.
	/// </summary>
	public void ShowHerosWinWithSpecialHero(TagEnum hero, Action CloseCall, HerosWinController.HeroTab table = HerosWinController.HeroTab.LEVELUP)
	{
		List<ItemBase> bagGoods = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, false);
		List<Equipment> equipments = new List<Equipment>();
		for (int i = 0; i < bagGoods.Count; i++)
		{
			equipments.Add((Equipment)bagGoods[i]);
		}
		List<HeroData> heroDataLst = GetHeroDataLst();
		WinMgr.GetInstance().ShowHerosWin(ec, equipments, heroDataLst, table, hero, CloseCall);
	}

	/// <summary>
	/// Copies each available hero's stage, equipment, XP, lock flag and spells into new objects, so
	/// the window gets copies rather than the live dictionary entries. Each name in availableHeros
	/// must be a key of the heroes dictionary, or a KeyNotFoundException is thrown. A repeated
	/// SpellID within one hero makes Dictionary.Add throw.
	/// </summary>
	private List<HeroData> GetHeroDataLst()
	{
		List<TagEnum> availableHeros = GlobalVars.availableHeros;
		Dictionary<TagEnum, HeroData> herosDic = Main.GetInstance().pm.GetHero().GetHerosDic();
		List<HeroData> heroes = new List<HeroData>();
		int index = 0;
		while (index < availableHeros.Count)
		{
			HeroData heroData = new HeroData();
			heroData.HeroName = availableHeros[index];
			heroData.Stage = herosDic[availableHeros[index]].Stage;
			heroData.equipsID = herosDic[availableHeros[index]].equipsID;
			heroData.Xp = herosDic[availableHeros[index]].Xp;
			heroData.IsHeroLock = herosDic[availableHeros[index]].IsHeroLock;
			Dictionary<TagEnum, HeroSpellData> spells = new Dictionary<TagEnum, HeroSpellData>();
			using (Dictionary<TagEnum, HeroSpellData>.Enumerator enumerator = herosDic[availableHeros[index]].Spells.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<TagEnum, HeroSpellData> spellEntry = enumerator.Current;
					HeroSpellData heroSpellData = new HeroSpellData();
					heroSpellData.SpellID = spellEntry.Value.SpellID;
					heroSpellData.Level = spellEntry.Value.Level;
					heroSpellData.IsSpellLock = spellEntry.Value.IsSpellLock;
					spells.Add(heroSpellData.SpellID, heroSpellData);
				}
			}
			heroData.Spells = spells;
			heroes.Add(heroData);
			index++;
		}
		return heroes;
	}

	/// <summary>
	/// Picks a random simulation entity carrying the given tag, or returns null when there is none.
	/// </summary>
	public static EntityController FindTroopFactoryEntity(TagEnum troopFactoryType)
	{
		ICollection<EntityController> simulationObjectsUsingTag = Main.GetInstance().GetSimulationObjectsUsingTag(troopFactoryType);
		List<EntityController> factories = new List<EntityController>();
		foreach (EntityController factory in simulationObjectsUsingTag)
		{
			factories.Add(factory);
		}
		if (factories.Count > 0)
		{
			return factories[Util.RandomRange(0, factories.Count)];
		}
		return null;
	}

	/// <summary>
	/// The state machine ticks every fixed step while the cooldown counts down. Each dirty mark
	/// resets the cooldown to 1 second, so a change at t=0 saves near t=1, and a further change at
	/// t=0.5 pushes the save to about t=1.5.
	/// </summary>
	public void FixedUpdate()
	{
		m_stateMachine.Tick();
		m_persistCooldown -= Time.fixedDeltaTime;
		if (m_dirty)
		{
			m_persistCooldown = 1f;
			m_dirty = false;
			m_needsPersist = true;
		}
		if (m_needsPersist && m_persistCooldown <= 0f)
		{
			m_needsPersist = false;
			Main.GetInstance().UpdateEntity(ec);
			Main.GetInstance().SavePlayerState();
			Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
		}
	}

	/// <summary>
	/// Saves at once if a persist is pending, ignoring the cooldown, and always flushes the server
	/// batch. Only m_needsPersist is checked, so an m_dirty mark that FixedUpdate has not converted
	/// yet is not saved here.
	/// </summary>
	public void ForcePersistIfDirty()
	{
		if (m_needsPersist)
		{
			m_needsPersist = false;
			Main.GetInstance().UpdateEntity(ec);
			Main.GetInstance().SavePlayerState();
		}
		Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
	}

	/// <summary>
	/// The blessing path is used only when modify is true, the troop is a barracks or oil barracks
	/// troop, and a boost is active or scaling is on. Otherwise the result is base time × percent /
	/// 100, where percent is 100 minus the reduction stat, the requeue bonus and any building or
	/// soldier discounts. Example: base 60, reduction 10, bonus 20 gives 70%, so 42 seconds. The
	/// percent is not clamped, so it can reach zero or below.
	/// </summary>
	private double GetBuildTime(TagEnum troopType, bool modify = true)
	{
		bool isBarracksTroop = TroopConfig.HasTag(troopType, TagEnum.barracks_troop);
		bool isOilBarracksTroop = TroopConfig.HasTag(troopType, TagEnum.oil_barracks_troop);
		if ((IsBoostInSimulation() || m_scaleTrainingTime) && (isBarracksTroop || isOilBarracksTroop) && modify)
		{
			return GetModifiedBuildTime(troopType);
		}
		double baseTime = TroopConfig.GetBuildTime(troopType, ec.GetNation(), ec.pm.GetTroopLevel(troopType));
		int timePercent = 100 - ec.pm.GetTotalStat(TagEnum.TRAINING_TIME_REDUCTION) - m_generalRequeueBonus;
		if (ec.HasTag(TagEnum.air_barracks))
		{
			timePercent -= ec.pm.GetTotalStat(TagEnum.TECH_AIR_TRAINING_TIME_DISCOUNT);
		}
		if (ec.HasTag(TagEnum.oil_barracks))
		{
			timePercent -= ec.pm.GetTotalStat(TagEnum.TECH_OIL_BARRACKS_TRAINING_TIME_DISCOUNT);
		}
		if (TroopConfig.HasTag(troopType, TagEnum.soldier))
		{
			timePercent -= ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_TRAINING_TIME_BONUS);
		}
		return baseTime * (double)timePercent / 100.0;
	}

	/// <summary>
	/// Gem price of the remaining time, converted by BuyoutCalculator.
	/// </summary>
	public int GetBuyThroughCost()
	{
		return BuyoutCalculator.ConvertTimeToGems(GetRemainingTimeInQueuesTilCapacity(), false);
	}

	public int GetEnqueuedTroopPopulation()
	{
		int population = 0;
		foreach (TroopBucket troopBucket in m_troopBuckets)
		{
			population += troopBucket.Count * troopBucket.Population;
		}
		return population;
	}

	public LocalNotification GetLocalNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_troops_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_troops_body"), GetRemainingTimeInQueues() - (Main.getTime() - m_lastProcessedTimestamp));
	}

	/// <summary>
	/// Same formula as GetBuildTime, but it also subtracts the blessing amount and the by-month
	/// amount, and has no soldier term.
	/// </summary>
	private double GetModifiedBuildTime(TagEnum troopType)
	{
		double baseTime = TroopConfig.GetBuildTime(troopType, ec.GetNation(), ec.pm.GetTroopLevel(troopType));
		int timePercent = 100 - GetTrainingTimeBlessingAmount() - ec.pm.GetTotalStat(TagEnum.TRAINING_TIME_REDUCTION) - m_generalRequeueBonus - GetTrainingTimeBlessingByMonthAmount();
		if (ec.HasTag(TagEnum.air_barracks))
		{
			timePercent -= ec.pm.GetTotalStat(TagEnum.TECH_AIR_TRAINING_TIME_DISCOUNT);
		}
		if (ec.HasTag(TagEnum.oil_barracks))
		{
			timePercent -= ec.pm.GetTotalStat(TagEnum.TECH_OIL_BARRACKS_TRAINING_TIME_DISCOUNT);
		}
		return baseTime * (double)timePercent / 100.0;
	}

	public int GetQueueCapacity()
	{
		return ec.GetMaxStats().Get(TagEnum.QUEUE);
	}

	public double GetRemainingTimeInQueues()
	{
		double totalTime = 0.0;
		foreach (TroopBucket troopBucket in m_troopBuckets)
		{
			totalTime += (double)troopBucket.Count * GetBuildTime(troopBucket.Type);
		}
		return totalTime;
	}

	/// <summary>
	/// Uses the entity's queue figures: total remaining time minus the part of the front unit
	/// already elapsed (queue time less its remaining time). With 100 total, 30 per unit and 18
	/// left, the result is 88.
	/// </summary>
	public double GetRemainingTimeInQueuesTilCapacity()
	{
		return ec.GetRemainingTimeInQueues() - (ec.GetQueueTime() - ec.GetRemainingTimeInQueue());
	}

	/// <summary>
	/// When at home with a queue that cannot progress, the timestamp is moved to now before saving,
	/// so a stalled queue does not build up elapsed time across a reload. Doubles are written with
	/// the invariant culture.
	/// </summary>
	public object GetSaveObject()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && !CanCreateTroops())
		{
			m_lastProcessedTimestamp = Main.getTime();
		}
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["m_troopBuckets"] = TroopBucket.GetSaveObject(m_troopBuckets);
		saveData["m_lastProcessedTimestamp"] = m_lastProcessedTimestamp.ToString(CultureInfo.InvariantCulture);
		saveData["m_generalRequeueBonus"] = m_generalRequeueBonus.ToString();
		saveData["m_trainingTimeBlessingTimeStamp"] = m_trainingTimeBlessingTimeStamp.ToString(CultureInfo.InvariantCulture);
		saveData["m_scaleTrainingTime"] = m_scaleTrainingTime.ToString();
		return saveData;
	}

	/// <summary>
	/// The boost effect amount is scaled by (100 + tech bonus) / 100 in integer arithmetic: an
	/// amount of 20 with a bonus of 50 gives 30.
	/// </summary>
	private int GetTrainingTimeBlessingAmount()
	{
		int totalStat = ec.pm.GetTotalStat(TagEnum.TECH_BLESSING_AMOUNT);
		return Main.gameConfig.entities[TagEnum.boost_unit_training_time].boostHelperConfig.GetEffect(TagEnum.boost_unit_training_time).amount * (100 + totalStat) / 100;
	}

	private int GetTrainingTimeBlessingByMonthAmount()
	{
		return 0;
	}

	/// <summary>
	/// The configured duration is multiplied by 60, then scaled by the tech bonus: 60 with a bonus
	/// of 50 gives 3600 × 1.5 = 5400.
	/// </summary>
	private double GetTrainingTimeBlessingDuration()
	{
		int totalStat = ec.pm.GetTotalStat(TagEnum.TECH_BLESSING_AMOUNT);
		double baseDuration = (double)Main.gameConfig.entities[TagEnum.boost_unit_training_time].boostHelperConfig.duration * 60.0;
		return baseDuration * (double)(100 + totalStat) / 100.0;
	}

	/// <summary>
	/// Returns the live list, so a caller that edits it changes the queue without setting m_dirty.
	/// </summary>
	public List<TroopBucket> GetTroopBuckets()
	{
		return m_troopBuckets;
	}

	public List<TagEnum> GetTroopTypes()
	{
		return Config().troopTypes;
	}

	/// <summary>
	/// Offered only after the initial tutorial stat reaches 1, while the front unit has time left
	/// and the queue can progress.
	/// </summary>
	public bool HasLocalNotification()
	{
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1)
		{
			return false;
		}
		return RemainingTimeInQueue > 0.0 && CanCreateTroops();
	}

	/// <summary>
	/// Creates an empty queue and a state machine that starts in idle and registers its handlers;
	/// it must run before FixedUpdate ticks the machine.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_troopBuckets = new List<TroopBucket>();
		m_stateMachine = new StateMachine();
		m_stateMachine.nextState = "idle";
		m_stateMachine.register("idle", StateMachine.ON_TICK, delegate
		{
			// Idle switches to busy when units or a general are queued and creation is currently
			// allowed.
			if (GetEnqueuedTroopPopulation() > 0 || IsGeneralQueued())
			{
				if (CanCreateTroops())
				{
					m_stateMachine.nextState = "busy";
				}
			}
			// With an empty queue, scaling is dropped once the blessing has expired.
			if (m_troopBuckets.Count <= 0 && m_scaleTrainingTime && IsBlessingTimeExpired())
			{
				m_scaleTrainingTime = false;
			}
		});
		m_stateMachine.register("busy", StateMachine.ON_ENTER, delegate
		{
			if (!ec.GetTagComponent().HasTag(TagEnum.castle) && !ec.IsUpgrading())
			{
				ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_troop);
			}
		});
		m_stateMachine.register("busy", StateMachine.ON_TICK, delegate
		{
			if (CanCreateTroops())
			{
				// A zero or negative build time returns here, before the idle check at the end of
				// this handler is reached.
				if (QueueTime <= 0.0)
				{
					return;
				}
				if (!ec.IsUpgrading())
				{
					Overlay overlayComponent = ec.GetOverlayComponent();
					// One second is added so the countdown rounds up; a value below 1 means the
					// front unit is overdue, and the bar is hidden. The label is capped at
					// QueueTime, so a fresh 30-second unit shows 30, not 31. With 17 seconds left
					// the display value is 18 and the slider is 1 − 18/30 = 0.4.
					double displayTime = RemainingTimeInQueue + 1.0;
					if (displayTime < 1.0)
					{
						overlayComponent.SetProgressBarActive(false, TagEnum.progress_bar_troop);
					}
					else
					{
						string timeString = UIMarkup.GetTimeString(Math.Round(Math.Min(displayTime, QueueTime)));
						string unitSpriteName = Util.GetUnitSpriteName(m_troopBuckets[0].Type, TroopConfig.GetUpgradeLevel(m_troopBuckets[0].Type), string.Empty);
						if (!ec.GetTagComponent().HasTag(TagEnum.castle))
						{
							if (overlayComponent.progressBar == null)
							{
								overlayComponent.SetProgressBarActive(true, TagEnum.progress_bar_troop);
							}
							if (overlayComponent.progressBar.GetComponent<UISlider>() != null)
							{
								overlayComponent.SetProgressBarIcon(unitSpriteName, "isSpriteLarge");
								overlayComponent.progressBar.GetComponent<UISlider>().value = (float)(1.0 - displayTime / QueueTime);
								overlayComponent.progressBar.transform.FindChild("Label").GetComponent<UILabel>().text = timeString;
							}
						}
					}
				}
				// Spawning continues while the building upgrades; only the progress bar update is
				// skipped.
				SpawnUnitTick();
			}
			// Returns to idle when creation is blocked or the front unit takes under 1 second.
			if (!CanCreateTroops() || QueueTime < 1.0)
			{
				m_stateMachine.nextState = "idle";
			}
		});
		m_stateMachine.register("busy", StateMachine.ON_EXIT, delegate
		{
			ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_troop);
		});
	}

	/// <summary>
	/// The blessing has expired once game time passes its start plus its scaled duration.
	/// </summary>
	private bool IsBlessingTimeExpired()
	{
		return Main.getTime() > m_trainingTimeBlessingTimeStamp + GetTrainingTimeBlessingDuration();
	}

	/// <summary>
	/// True when any boost entity grants a positive unit-training-time amount.
	/// </summary>
	private bool IsBoostInSimulation()
	{
		foreach (EntityController boost in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			if (boost.GetBoostAmount(TagEnum.boost_unit_training_time, TagEnum.NULL) > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when any bucket holds at least one unit whose config type is general.
	/// </summary>
	public bool IsGeneralQueued()
	{
		foreach (TroopBucket troopBucket in m_troopBuckets)
		{
			if (TroopConfig.Get(troopBucket.Type).type == TagEnum.general && troopBucket.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the stat tag "UNLOCK_" plus the upper-cased tag name (archer gives UNLOCK_ARCHER) and
	/// needs that stat to be at least 1.
	/// </summary>
	public bool IsTroopUnlocked(TagEnum type)
	{
		return ec.GetStats().Get(Tag.GetTagFromString("UNLOCK_" + Tag.GetStringFromTag(type).ToUpper())) >= 1;
	}

	/// <summary>
	/// Input that is not a string-keyed dictionary is ignored. The buckets and timestamp keys are
	/// required; the other keys are optional and keep their current values when absent.
	/// </summary>
	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		if (saveData != null)
		{
			TroopBucket.LoadObject(m_troopBuckets, saveData["m_troopBuckets"] as object[]);
			m_lastProcessedTimestamp = double.Parse((string)saveData["m_lastProcessedTimestamp"]);
			if (saveData.ContainsKey("m_trainingTimeBlessingTimeStamp"))
			{
				m_trainingTimeBlessingTimeStamp = double.Parse((string)saveData["m_trainingTimeBlessingTimeStamp"], CultureInfo.InvariantCulture);
			}
			if (saveData.ContainsKey("m_scaleTrainingTime"))
			{
				m_scaleTrainingTime = Boolean.Parse((string)saveData["m_scaleTrainingTime"]);
			}
			if (!m_requeue && saveData.ContainsKey("m_generalRequeueBonus"))
			{
				m_generalRequeueBonus = int.Parse((string)saveData["m_generalRequeueBonus"]);
			}
		}
	}

	/// <summary>
	/// Closes the train window if it shows this factory. It then refunds each queued unit's build
	/// cost, looked up at this building's level, walking buckets from back to front. That way
	/// removing an emptied bucket does not shift any unvisited bucket. The count is read before the
	/// inner loop because DequeueTroopProduction lowers it.
	/// </summary>
	public void RefundEventTroops()
	{
		if (m_troopBuckets.Count > 0)
		{
			if (WinMgr.GetInstance().trainTroopsWin.GetTroopFactory() == ec)
			{
				WinMgr.GetInstance().HideTrainTroops();
				WinMgr.GetInstance().HideTrainNavWin();
			}
			int bucketCount = 0;
			for (int i = m_troopBuckets.Count - 1; i >= 0; i--)
			{
				bucketCount = m_troopBuckets[i].Count;
				for (int j = 0; j < bucketCount; j++)
				{
					TroopLevelConfig levelConfig = TroopConfig.GetLevelConfig(m_troopBuckets[i].Type, ec.GetLevel());
					Main.GetInstance().pm.SimAdd(levelConfig.buildCostType, levelConfig.buildCostAmount);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(levelConfig.buildCostType, levelConfig.buildCostAmount, BgAnalysis.ChangeReason.CANCEL);
					DequeueTroopProduction(m_troopBuckets[i].Type);
				}
			}
		}
		m_troopBuckets.Clear();
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Like EnqueueTroopProduction, but the bonus becomes the health percent: 40 makes each build
	/// 40 percentage points shorter. It also sets m_requeue so a later load keeps this bonus.
	/// </summary>
	public void RequeueGeneral(TagEnum troopType, int healthPercent)
	{
		m_generalRequeueBonus = healthPercent;
		m_requeue = true;
		if (GetEnqueuedTroopPopulation() == 0)
		{
			m_lastProcessedTimestamp = Main.getTime();
		}
		foreach (TroopBucket troopBucket in m_troopBuckets)
		{
			if (troopBucket.Type == troopType)
			{
				troopBucket.Count++;
				return;
			}
		}
		TroopBucket newBucket = new TroopBucket
		{
			Type = troopType,
			Count = 1
		};
		m_troopBuckets.Add(newBucket);
	}

	/// <summary>
	/// Forces both the current and next state to idle and restarts the timer at now. A pending
	/// m_needsPersist is left as it is.
	/// </summary>
	public void Reset()
	{
		if (m_troopBuckets != null)
		{
			m_troopBuckets.Clear();
		}
		if (ec.GetOverlayComponent() != null)
		{
			ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_troop);
		}
		m_stateMachine.currentState = (m_stateMachine.nextState = "idle");
		m_lastProcessedTimestamp = Main.getTime();
		m_generalRequeueBonus = 0;
		m_requeue = false;
		m_dirty = false;
		m_persistCooldown = 1f;
		m_isAtCap = false;
	}

	/// <summary>
	/// Shrinks the front unit's elapsed time by the remaining percent, keeping its completed
	/// fraction about the same under the shorter blessed build time. Example: an amount of 20 with
	/// 10 seconds elapsed leaves 8 seconds credited.
	/// </summary>
	public void ScaleTrainingTime()
	{
		m_scaleTrainingTime = true;
		m_trainingTimeBlessingTimeStamp = Main.getTime();
		int remainingPercent = 100 - GetTrainingTimeBlessingAmount();
		m_lastProcessedTimestamp = Main.getTime() - (Main.getTime() - m_lastProcessedTimestamp) * ((float)remainingPercent / 100f);
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// For each bucket, spawns the units that fit, generals always, and subtracts only those, so
	/// any that do not fit stay queued. The index is decremented after RemoveAt so the next bucket
	/// is not skipped. The timer then restarts and the machine returns to idle.
	/// </summary>
	private void SpawnAllQueuedUnits()
	{
		for (int i = 0; i < m_troopBuckets.Count; i++)
		{
			TroopBucket troopBucket = m_troopBuckets[i];
			int spawned = 0;
			for (int j = 0; j < troopBucket.Count; j++)
			{
				if (ec.CanHoldTroop(troopBucket.Type) || TroopConfig.Get(troopBucket.Type).type == TagEnum.general)
				{
					spawned++;
					SpawnTroopUsingSpread(troopBucket.Type);
				}
			}
			troopBucket.Count -= spawned;
			if (troopBucket.Count <= 0)
			{
				m_troopBuckets.RemoveAt(i);
				i--;
			}
		}
		m_lastProcessedTimestamp = Main.getTime();
		m_stateMachine.nextState = "idle";
		Main.GetInstance().troopMgr.SetDirty();
		Main.GetInstance().UpdateEntity(ec);
		if (WinMgr.GetInstance().IsBattlePrepWinActive())
		{
			WinMgr.GetInstance().battlePrep.isDirty = true;
		}
		if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
		{
			Util.WaitForNextFrame(delegate
			{
				WinMgr.GetInstance().worldWarDonateTroopsWin.UpdateSlots();
			});
		}
	}

	/// <summary>
	/// The listed generals play their own train sound; all other types use the generic troop sound.
	/// Lifetime quest stats count only after the initial tutorial, and a general adds one
	/// garrisoned defender per active general.
	/// </summary>
	private void SpawnTroopAtBarracks(TagEnum type, EntityController barracks, EntityController spawnPoint = null)
	{
		if (type == TagEnum.general_alexander || type == TagEnum.general_guanyu || type == TagEnum.general_cleopatra || type == TagEnum.general_joanofarc || type == TagEnum.general_napoleon || type == TagEnum.general_nobunaga || type == TagEnum.general_macarthur)
		{
			AudioMgr.Play(type, AudioClipAction.Train);
		}
		else
		{
			AudioMgr.Play(TagEnum.troop, AudioClipAction.Train);
		}
		Util.AddTroopToSimulation(barracks, type, TroopCampHelper.MethodToFormation.MOVE, true, spawnPoint);
		if (ec.pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0)
		{
			int queueCost = TroopConfig.GetQueueCost(type, TroopConfig.GetUpgradeLevel(type));
			QuestMgr.AddLifetimeStat(TagEnum.train_troops, queueCost);
			QuestMgr.AddLifetimeStat(Tag.GetTagFromString("train_" + Tag.GetStringFromTag(type)), 1);
		}
		if (Util.IsGeneral(type))
		{
			for (int i = 0; i < ec.GetActiveGenerals().Count; i++)
			{
				ec.CreateGarrisonedDefender();
			}
			QuestMgr.AddLifetimeStat(TagEnum.train_general, 1);
		}
		Main.GetInstance().UpdateEntity(barracks);
	}

	/// <summary>
	/// Spawns here when there is room or the building is a fort. Otherwise it picks the same-type
	/// building with the fewest troops, or a regular barracks for event buildings, counting only
	/// constructed, non-event, non-ninja-camp candidates. A candidate replaces the current pick
	/// only with strictly fewer troops. Event buildings pass themselves as the spawn point.
	/// </summary>
	public void SpawnTroopUsingSpread(TagEnum type)
	{
		if (TroopConfig.IsAir(type))
		{
			QuestMgr.AddLifetimeStat(TagEnum.planes_trained, 1);
		}
		if (ec.GetTroopCapacity() >= ec.GetTroopCount() + 1 || ec.HasTag(TagEnum.fort))
		{
			SpawnTroopAtBarracks(type, ec);
			return;
		}
		EntityController barracks = ec;
		TagEnum barracksType = ec.entityId;
		if (ec.IsEventBuilding() || Tag.HasTag(ec, TagEnum.forever_event_building))
		{
			barracksType = TagEnum.barracks;
			barracks = Main.GetInstance().tagQuery.GetOne(barracksType);
		}
		foreach (EntityController candidate in Main.GetInstance().tagQuery.Get(barracksType))
		{
			if (barracks.GetTroopCount() > candidate.GetTroopCount() && candidate.IsConstructed() && !candidate.IsEventBuilding() && candidate.entityId != TagEnum.event_ninja_camp)
			{
				barracks = candidate;
			}
		}
		if (ec.IsEventBuilding() || Tag.HasTag(ec, TagEnum.forever_event_building))
		{
			SpawnTroopAtBarracks(type, barracks, ec);
		}
		else
		{
			SpawnTroopAtBarracks(type, barracks);
		}
	}

	/// <summary>
	/// At most one unit spawns per tick. The timestamp advances by the build time rather than
	/// jumping to now, so surplus elapsed time carries over. Example: a build time of 10 with 25
	/// elapsed spawns one unit and leaves 15 elapsed, so the next tick spawns again, letting the
	/// queue catch up after an absence.
	/// </summary>
	private void SpawnUnitTick()
	{
		if (!m_isAtCap && !ec.GetTagComponent().HasTag(TagEnum.castle) && Main.GetInstance().troopMgr.IsAtTroopCapacity(ec.CapStat()))
		{
			m_isAtCap = true;
		}
		if (!CanCreateTroops())
		{
			return;
		}
		TroopBucket troopBucket = m_troopBuckets[0];
		if (troopBucket.Count <= 0)
		{
			m_troopBuckets.RemoveAt(0);
			Main.GetInstance().UpdateEntity(ec);
			if (m_scaleTrainingTime && !IsBoostInSimulation())
			{
				m_scaleTrainingTime = false;
			}
			return;
		}
		double buildTime = GetBuildTime(troopBucket.Type);
		double elapsed = Main.getTime() - m_lastProcessedTimestamp;
		// If the blessing ran out before the front unit would finish at its blessed rate, the
		// timer is rescaled and the unblessed build time used.
		if (m_scaleTrainingTime && IsBlessingTimeExpired() && m_lastProcessedTimestamp + GetBuildTime(troopBucket.Type) > m_trainingTimeBlessingTimeStamp + GetTrainingTimeBlessingDuration())
		{
			UnscaleTrainingTime();
			buildTime = GetBuildTime(troopBucket.Type, false);
			elapsed = Main.getTime() - m_lastProcessedTimestamp;
		}
		if (!(elapsed >= buildTime) || !CanCreateTroops() || !Main.GetInstance().troopMgr.HasRoomFor(troopBucket, ec.CapStat()))
		{
			return;
		}
		elapsed -= buildTime;
		m_lastProcessedTimestamp += buildTime;
		SpawnTroopUsingSpread(troopBucket.Type);
		troopBucket.Count--;
		// After a stall at capacity, the timer restarts at now for the next unit.
		if (m_isAtCap)
		{
			m_lastProcessedTimestamp = Main.getTime();
			m_isAtCap = false;
		}
		Main.GetInstance().troopMgr.SetDirty();
		Main.GetInstance().UpdateEntity(ec);
		if (WinMgr.GetInstance().IsBattlePrepWinActive())
		{
			WinMgr.GetInstance().battlePrep.isDirty = true;
		}
		if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
		{
			Util.WaitForNextFrame(delegate
			{
				WinMgr.GetInstance().worldWarDonateTroopsWin.UpdateSlots();
			});
		}
	}

	/// <summary>
	/// Takes the share of the blessed build time that fell before expiry, converts it to unblessed
	/// seconds, then adds the time since expiry. Example: a modified time of 80 with expiry 40
	/// seconds after the timestamp gives 0.5; times a base of 100 that is 50, plus 10 seconds since
	/// expiry, so the timestamp becomes now − 60.
	/// </summary>
	private void UnscaleTrainingTime()
	{
		m_scaleTrainingTime = false;
		double modifiedTime = GetModifiedBuildTime(m_troopBuckets[0].Type);
		double blessedFraction = (m_trainingTimeBlessingTimeStamp + GetTrainingTimeBlessingDuration() - m_lastProcessedTimestamp) / modifiedTime;
		double creditedTime = GetBuildTime(m_troopBuckets[0].Type, false) * blessedFraction;
		double sinceExpiry = Main.getTime() - (m_trainingTimeBlessingTimeStamp + GetTrainingTimeBlessingDuration());
		double totalCredit = creditedTime + sinceExpiry;
		m_lastProcessedTimestamp = Main.getTime() - totalCredit;
		Main.GetInstance().SavePlayerState();
	}
}
