using Cyletix.Chat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

/// <summary>
/// More than one instance can exist at a time: several methods compare this with
/// Main.GetInstance().pm and behave differently for the local player (saving equipment, network
/// preferences, level-up tracking) than for another loaded player such as a defender.
/// </summary>
public class PlayerModel
{
    /// <summary>
    /// String key/value attributes saved as a block; numeric entries such as AGE and the alliance
    /// id are stored as text and parsed on every read, so a non-numeric value makes int.Parse in
    /// GetAge throw.
    /// </summary>
    public SimpleAttribs attribs;
    /// <summary>
    /// Main stat store, read by GetTotalStat and written by SimAdd, SimSubtract and the Set
    /// helpers; it also carries non-persistent deltas added by AddNonPersistent and removed by
    /// SubtractNonPersistent.
    /// </summary>
    private StatsHelper m_stats = null;
    /// <summary>
    /// Quest counters kept apart from m_stats; ResetLifetimeQuestStat sets an entry back to its
    /// reset point in m_lifetimeQuestStatResetPoints.
    /// </summary>
    private StatsHelper m_lifetimeQuestStats = null;
    /// <summary>
    /// Static and mutable: each constructor call overwrites it with the size of the XP table plus
    /// one, so it is shared by all instances and GetLevel, PlayerIsMaxLevel and GetXPForNextLevel
    /// all read this one value.
    /// </summary>
    public static int MAX_LEVEL = 199;
	public static int XP_DELTA_PER_LEVEL = 100;
	public static int STACKING_XP_DELTA_PER_LEVEL = 5;
    public const int MAX_TOWN_HALL = 1;
    /// <summary>
    /// Minimum gap, in the units Main.getTime returns, between two speed-up fulfilments sent by
    /// FulfillEntitySpeedupRequest.
    /// </summary>
    private const int MESSAGE_COOLDOWN = 3;
    /// <summary>
    /// Handle of the running UpdateChatLoop coroutine, set in the InitChat callback of
    /// StartChatUpdates and passed to StopCoroutine by EndChatUpdates and StopChatUpdates.
    /// </summary>
    private IEnumerator m_chatLoop;

    public const string ATTRIB_NATION = "nation";
    public const string ATTRIB_DESIRED_NATION = "desired_nation";
    public const string ATTRIB_ALLIANCE_ID = "clanId";
    public const string ATTRIB_ALLIANCE_NAME = "allianceCrest";
    public const string ATTRIB_ALLIANCE_CREST = "allianceName";
    public const string ATTRIB_RAIL = "rail";
	public const string ATTRIB_RAIL_POSITION = "rail_child";
    /// <summary>
    /// GetSaveData copies m_lastMessageSeenTime into attribs under this key right before saving,
    /// and LoadData parses it back with double.Parse; the two mail and troop-request keys below
    /// follow the same round trip.
    /// </summary>
    public const string ATTRIB_LAST_MESSAGE_SEEN_TIME = "ATTRIB_LAST_MESSAGE_SEEN_TIME";
    public const string ATTRIB_LAST_MAIL_SEEN_TIME = "ATTRIB_LAST_MAIL_SEEN_TIME";
    public const string ATTRIB_CURRENT_STORE_TAB = "current_store_tab";
    public const string ATTRIB_LAST_TROOP_REQUEST_TIME = "lastTroopRequestTime";

    /// <summary>
    /// Event name dispatched on eventMgr whenever SimAdd, SimSubtract, CheckForLuckyMarble or
    /// SaveTreatyTimes change state that listeners display.
    /// </summary>
    public const string EVENT_DIRTY = "dirty";
    public const string ROAD_LEVEL = "road_level";

    // 玩家的等级
    public int m_playerLevel = 0;

    /// <summary>
    /// Cumulative XP needed to reach each level, keyed by level; GetLevel reads keys 1 up to
    /// MAX_LEVEL - 1, so the table must hold every level in that range.
    /// </summary>
    private Dictionary<int, int> m_totalXPForLevel;

    // Multiplayer Battle variables
    private Clan2 m_alliance;
    /// <summary>
    /// Stash counts keyed by item type, then by level, then the number held; counts may fall to
    /// zero without the entry being removed.
    /// </summary>
    private Dictionary<string, Dictionary<int, int>> m_stash;

    // Defense data
    public int m_defenseCount = 0;

    /// <summary>
    /// One marble bag per trade-good drop key, created lazily by CheckForLuckyMarble and saved with
    /// the player.
    /// </summary>
    private Dictionary<TagEnum, MarbleBag> m_marbleBags;
    /// <summary>
    /// Record of what was spent and gained in the current attack; it is filled while attacking
    /// (outside replays) and applied and reset by ProcessBattleConsumptionHistory.
    /// </summary>
    public BattleConsumptionHistory battleConsumptionHistory = null;
    /// <summary>
    /// Raw amounts looted in the current battle; the stealing bonus is applied only when
    /// GetGoldLooted, GetFoodLooted or GetOilLooted read them.
    /// </summary>
    private int m_goldLooted;
    private int m_foodLooted;
    private int m_oilLooted;
    /// <summary>
    /// Trade goods looted in the current battle by tag; cleared by GatherHomeResourcesForBattle
    /// along with the three resource counters.
    /// </summary>
    private Dictionary<TagEnum, int> m_tradeGoodsLooted;

	/// <summary>
	/// Entities registered through RegisterObject, keyed by their uniqueId; used to find the target
	/// of an alliance speed-up fulfilment.
	/// </summary>
	private Dictionary<int, EntityController> m_objectsByUniqueId;
    /// <summary>
    /// Time of the last speed-up fulfilment this player sent; compared against MESSAGE_COOLDOWN.
    /// </summary>
    private double m_lastSpeedupRequestFulfilledTime;

    /// <summary>
    /// Boost counts stored as FuzzedInt and read with BoostHelper.boostInventoryCoefficients;
    /// RemoveBoost deletes an entry once its count falls below 1, so a present key means at least
    /// one boost.
    /// </summary>
    private Dictionary<TagEnum, FuzzedInt> m_boostInventory = new Dictionary<TagEnum, FuzzedInt>();

    /// <summary>
    /// Unread counters shown to the player, persisted in the save and zeroed by the matching Clear
    /// methods.
    /// </summary>
    private int m_unseenDefenseHistories;
    private int m_unseenAttackHistories;
    private int m_unseenBattleNotifs;

    /// <summary>
    /// Chat batches that arrived while the chat window was closed; UpdateChat clears it before each
    /// enqueue, so it holds at most the latest batch.
    /// </summary>
    private Queue<AllNewMessages> m_allMessagesQueue = new Queue<AllNewMessages>();

    /// <summary>
    /// Compared by its integer value in AllianceRankAtLeast, so the declared order of AllianceRank
    /// members decides which rank counts as higher.
    /// </summary>
    private AllianceRank m_allianceRank;
    private bool m_leaveAllianceState;
    private bool m_warPreference;

    /// <summary>
    /// Toll collection times held as FuzzedLong with TollMgr.roadTimeCoefficients.
    /// </summary>
    private List<FuzzedLong> m_tollCollectTimes;
    public EventMgr eventMgr = null;

    /// <summary>
    /// Spell counts read with SpellMgr.spellCountCoefficients; spell levels below use
    /// SpellMgr.spellLevelCoefficients.
    /// </summary>
    private Dictionary<TagEnum, FuzzedInt> m_spellInventory;
    private Dictionary<TagEnum, FuzzedInt> m_spellLevels;

    private double m_leagueBoatLastSpawnTime = 0;
    private LeagueObj m_league = null;
    private PlayerInfoData m_pid;
    private HeroMgr m_heros = null;
    /// <summary>
    /// Snapshot of active blessing ids filled by StoreAttackBlessings; null until first stored,
    /// which GetAttackBlessings turns into an empty list.
    /// </summary>
    private List<TagEnum> m_attackBlessings;

    /// <summary>
    /// Coefficient sets built in the static constructor; every fuzzed value in this class is read
    /// back with the same set it was created with.
    /// </summary>
    private static FuzzingCoefficients serverCrownCoefficients;
    private static FuzzingCoefficients serverStarterCoefficients;
    public static FuzzingCoefficients amountCoefficients;

    /// <summary>
    /// Crown amount granted by the server; GetTotalStat adds it to the GEMS total.
    /// </summary>
    private FuzzedInt m_serverCrowns;
    /// <summary>
    /// Server deal amounts keyed by a deal's killStat; GetTotalStat counts one only while the
    /// stat's own total is below 1.
    /// </summary>
    private Dictionary<TagEnum, FuzzedInt> m_serverDeals;

    /// <summary>
    /// Social network settings kept only for a player other than the local one; LoadData fills it
    /// and GetSaveData writes it back.
    /// </summary>
    private Dictionary<string, object> networkPreferences = null;

    /// <summary>
    /// Selected layout indexes for the home base and the world-war base, checked against GlobalVars
    /// layout counts in SetActiveBaseLayout.
    /// </summary>
    private int m_currentBaseLayout;
    private int m_currentWorldWarLayout;

    /// <summary>
    /// Four groups of four fields (cloud for GEMS, bird for GOLD, sky for FOOD, sun for OIL),
    /// written by SimSubtract with each value XORed against a fixed constant, saved by GetSaveData
    /// and zeroed by ClearCloudChunk.
    /// </summary>
    private bool cloudActive = false;
    private int currentCloudChunk = 0;
    private int cloudChunk;
    private int newCloudChunk;

    private bool birdActive = false;
    private int currentBirdChunk = 0;
    private int birdChunk;
    private int newBirdChunk;

    private bool skyActive = false;
    private int currentSkyChunk = 0;
    private int skyChunk;
    private int newSkyChunk;

    private bool sunActive = false;
    private int currentSunChunk = 0;
    private int sunChunk;
    private int newSunChunk;

    /// <summary>
    /// Values that feed the three FuzzingCoefficients sets in the static constructor.
    /// </summary>
    const int FAKE_RANDOM = 123456789;
    const uint SERVER_XOR1 = 2884943789u;
    const uint SERVER_XOR2 = 2299969189u;
    const uint AMOUNT_XOR1 = 1202471900u;
    const uint AMOUNT_XOR2 = 2542449135u;

    /// <summary>
    /// Special-deal state: the active deal index, its expiry in unwarped time, the last pick-name
    /// time and per-deal cooldowns, all saved and reloaded.
    /// </summary>
    private int m_currentSpecialDealIndex = 0;
    private double m_currentSpecialDealExpireTime = 0;
    private double m_lastPickNameSecond = 0;
    private Dictionary<int, double> m_specialDealCooldownTimes;

    private PlayerID m_id;
    /// <summary>
    /// Snapshot of home storage taken by GatherHomeResourcesForBattle; GetTotalStat and
    /// GetTotalMaxStat use these while not at peaceful home.
    /// </summary>
    private int m_maxGoldStorageAtHome;
    private int m_maxFoodStorageAtHome;
    private int m_maxOilStorageAtHome;
    private int m_goldInStoragesAtHome;
    private int m_foodInStoragesAtHome;
    private int m_oilInStoragesAtHome;
    /// <summary>
    /// Chat messages for this session; assigned by the InitChat callback in StartChatUpdates and
    /// appended to by ProcessAllMessages.
    /// </summary>
    public List<IMessage> chatMessages;
    /// <summary>
    /// Persisted time of the last chat message seen, saved through attribs.
    /// </summary>
    private double m_lastMessageSeenTime;
    private double m_lastMailSeenTime;
    /// <summary>
    /// Copy of donated troops taken when leaving home; GetDonatedTroops2 and HasDonatedTroops2
    /// return it while away.
    /// </summary>
    private List<TroopModel> m_donatedTroopsAtHome;
    /// <summary>
    /// Donated world-war defenders set by WorldWarSetDonatedDefenders; GetSaveData with isWorldWar
    /// reads its Count, so it must be set before such a save.
    /// </summary>
    private List<TroopModel> m_donatedWorldWarDefenders;
    /// <summary>
    /// Poll cursor for chat fetching, separate from m_lastMessageSeenTime and not saved; a value of
    /// 0 makes UpdateChat start from the oldest allowed window.
    /// </summary>
    private double lastMessageSeenTime;
    /// <summary>
    /// Set by LoadData and cleared by PlayerModelReset; GetSaveData refuses to run while it is
    /// false.
    /// </summary>
    private bool m_loadComplete;
    private Dictionary<string, List<EntityController>> m_sortedStores;
    /// <summary>
    /// Per-stat values that ResetLifetimeQuestStat restores; UpdateLifetimeQuestResetPoint
    /// accumulates deltas into them.
    /// </summary>
    private Dictionary<TagEnum, int> m_lifetimeQuestStatResetPoints;
    private TagEnum m_nation;
    private TagEnum m_desiredNation;
    private double m_lastTroopRequestTime;
    /// <summary>
    /// Stops LoadSpellData from reloading once the spell inventory has been read, unless a combat
    /// test is running.
    /// </summary>
    private bool m_spellDataLoaded;
    /// <summary>
    /// Per-troop caches of the level and stage read from the "&lt;troop&gt;_level" stat; cleared on
    /// load and dropped per troop when its level changes.
    /// </summary>
    private Dictionary<TagEnum, int> m_cachedTroopLevels;
    private Dictionary<TagEnum, int> m_cachedTroopStages;

    /// <summary>
    /// The crown and starter sets share identical values; the amount set uses its own XOR pair.
    /// </summary>
    static PlayerModel()
    {
        serverCrownCoefficients = new FuzzingCoefficients
        {
            random = FAKE_RANDOM,
            xor1 = SERVER_XOR1,
            xor2 = SERVER_XOR2
        };

        serverStarterCoefficients = new FuzzingCoefficients
        {
            random = FAKE_RANDOM,
            xor1 = SERVER_XOR1,
            xor2 = SERVER_XOR2
        };

        amountCoefficients = new FuzzingCoefficients
        {
            random = FAKE_RANDOM,
            xor1 = AMOUNT_XOR1,
            xor2 = AMOUNT_XOR2
        };
    }

    /// <summary>
    /// The order of steps matters: every collection that PlayerModelReset clears or resets (spell
    /// maps, toll list, server deals, league, summon) is created before it is called at the end.
    /// </summary>
    public PlayerModel()
    {
        m_nation = TagEnum.DEFAULT;
        m_desiredNation = TagEnum.DEFAULT;

        m_nation = TagEnum.DEFAULT;

        m_goldLooted = 0;
        m_foodLooted = 0;
        m_oilLooted = 0;
        m_tradeGoodsLooted = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        battleConsumptionHistory = new BattleConsumptionHistory();
        battleConsumptionHistory.Reset();

        m_cachedTroopLevels = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        m_cachedTroopStages = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);

        m_objectsByUniqueId = new Dictionary<int, EntityController>();

        m_stats = new StatsHelper();
        m_lifetimeQuestStats = new StatsHelper();
        m_lifetimeQuestStatResetPoints = new Dictionary<TagEnum, int>();

        m_stash = new Dictionary<string, Dictionary<int, int>>();

        m_marbleBags = new Dictionary<TagEnum, MarbleBag>(TagEnumComparer.Instance);

        m_specialDealCooldownTimes = new Dictionary<int, double>();

        this.eventMgr = new EventMgr();

        this.attribs = new SimpleAttribs();

        m_spellInventory = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
        m_spellLevels = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
        m_tollCollectTimes = new List<FuzzedLong>();
        m_leagueBoatLastSpawnTime = 0;
        m_league = new LeagueObj();
        m_pid = new PlayerInfoData();
        m_heros = new HeroMgr();
        // Hero manager receives this model at creation, before any save is loaded.
        m_heros.Init(this);


        this.m_totalXPForLevel = new Dictionary<int, int>();
        this.m_totalXPForLevel[1] = 0;

        knapsack = new Dictionary<string, object>();

        m_summon = new SummonObj();

        // Replaces the one-entry table built above with the configured XP requirements.
        m_totalXPForLevel = GlobalVars.GetLevelXpReqs();
        
        // For example, a table of 60 entries gives MAX_LEVEL 61, so GetLevel checks levels 1 to 60
        // and PlayerIsMaxLevel is true from level 60.
        MAX_LEVEL = m_totalXPForLevel.Count + 1;

        m_serverCrowns = FuzzedInt.Create(ref serverCrownCoefficients, 0);
        m_serverDeals = new Dictionary<TagEnum, FuzzedInt>();

        m_currentBaseLayout = 0;
        m_currentWorldWarLayout = 0;
        // With nation and desired nation still DEFAULT, the nation clearing inside the reset has
        // nothing to subtract.
        this.PlayerModelReset();
        this.id = new PlayerID();
    }

    /// <summary>
    /// Accepts one donated troop into this player's town hall, or its alliance gate when there is
    /// no owned town hall; nothing is added away from peaceful home.
    /// </summary>
    public void AddDonatedTroop2(TroopModel troopModel)
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            // The expected size matches how DonateTroop builds the model: config pop minus the
            // tech bonus it stored in numOffset for heavytank and rangedsiege. For example,
            // popValue 10 with numOffset 2 expects numTroops 8.
            var expectedPop = TroopConfig.GetLevelConfig(troopModel.troopType, troopModel.level).popValue;

            if (troopModel.troopType == TagEnum.heavytank || troopModel.troopType == TagEnum.rangedsiege)
            {
                expectedPop -= troopModel.numOffset;
            }

            if (troopModel.numTroops == expectedPop)
            {
                int donatedSoFar = 0;
                List<TroopModel> troops = GetDonatedTroops2();
                if (troops != null)
                {
                    foreach (var troop in troops)
                    {
                        donatedSoFar += troop.numTroops;
                    }
                    // Each held troop counts as at least one slot: three entries totalling 0
                    // troops still give 3.
                    donatedSoFar = System.Math.Max(troops.Count, donatedSoFar);
                }
                
                // Capacity is the DONATE stat plus GetExtraDonationCap; with 18 held, 4 arriving
                // and a cap of 20, the troop is refused.
                if (donatedSoFar + troopModel.numTroops <= GetTotalStat(TagEnum.DONATE) + GetExtraDonationCap())
                {
                    var townHall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);

                    var allianceGate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);

                    // The building must belong to this model; otherwise the troop is only logged
                    // as unplaced.
                    if (townHall != null && townHall.pm == this)
                    {
                        townHall.AddDonatedTroop(troopModel);
                        Main.GetInstance().UpdateEntity(townHall);

                        QuestMgr.AddLifetimeStat(TagEnum.receive_troop, 1);
                    }
                    else if (allianceGate != null && allianceGate.pm == this)
                    {
                        allianceGate.AddDonatedTroop(troopModel);
                        Main.GetInstance().UpdateEntity(allianceGate);

                        QuestMgr.AddLifetimeStat(TagEnum.receive_troop, 1);
                    }
                    else
                    {
                        DBG.Log("Unable to find townhall for donated troops", DBG.LogSeverity.ERROR);
                    }
                }
                else
                {
                    DBG.Log("There was a problem accepting this donated troop 2", DBG.LogSeverity.ERROR);

                    Analytics.GetEvent<ErrorEvent>().Error("donation_error", "AddDonatedTroops", "Over donate limit");
                }
            }
            else
            {
                DBG.Log("There was a problem accepting this donated troop 1", DBG.LogSeverity.ERROR);

                Analytics.GetEvent<ErrorEvent>().Error("donation_error", "AddDonatedTroops", "Troop pop mismatch");
            }
        }
        else
        {
            DBG.Log("Can not add troops while away", DBG.LogSeverity.ERROR);
        }
    }

    /// <summary>
    /// Adds a non-persistent delta; an XP change also runs the level-up check.
    /// </summary>
    public void AddNonPersistent(TagEnum statName, int amount)
    {
        m_stats.AddNonPersistent(statName, amount);

        if (statName == TagEnum.XP)
        {
            UpdatePlayerLevel();
        }
    }

    /// <summary>
    /// Stores the time fuzzed with the same TollMgr coefficients GetSaveData uses to read it back.
    /// </summary>
    public void AddTollCollectTime(long amount)
    {
        m_tollCollectTimes.Add(FuzzedLong.Create(ref TollMgr.roadTimeCoefficients, amount));
    }

	/// <summary>
	/// Increments the count for one type and level, so adding ("x", 2) twice to an empty stash
	/// gives {"x": {2: 2}}; saveState controls whether the model is saved right away.
	/// </summary>
	public void AddToStash(string type, int level, bool saveState)
	{
		if (!m_stash.ContainsKey(type))
		{
			m_stash.Add(type, new Dictionary<int, int>());
		}
		Dictionary<int, int> stashOfThisType = m_stash[type];
		if (!stashOfThisType.ContainsKey(level))
		{
			stashOfThisType[level] = 1;
		}
		else
		{
			stashOfThisType[level] = stashOfThisType[level] + 1;
		}

		if (saveState)
		{
			Main.GetInstance().SavePlayerModel();
		}
	}

    /// <summary>
    /// Compares the ranks as integers, so it is true for the given rank and any rank declared after
    /// it in AllianceRank.
    /// </summary>
    public bool AllianceRankAtLeast(AllianceRank rank)
    {
        return (int)m_allianceRank >= (int)rank;
    }

    public bool AnyDefenseNotificationActive()
    {
        return this.m_defenseCount > 0;
    }

    /// <summary>
    /// True when any of the five store-tab flags is above zero; Enable and
    /// DisableAllStoreNotifications set them to 1 and 0.
    /// </summary>
    public bool AnyTabNotificationActive()
    {
        return m_stats.Get(TagEnum.STAT_UI_TAB_ARMY) > 0 || m_stats.Get(TagEnum.STAT_UI_TAB_DEFENSES) > 0 ||
            m_stats.Get(TagEnum.STAT_UI_TAB_ECONOMY) > 0 || m_stats.Get(TagEnum.STAT_UI_TAB_WONDERS) > 0 ||
            m_stats.Get(TagEnum.STAT_UI_TAB_TREASURE) > 0;
    }

    [LuaCallCSharp]
    public void BumpMessage(EntityController ec, SpeedUpRequestMessage message)
    {
        double oldltime = ec.GetLastSpeedupRequestTime();
        double newltime = Main.getTime();

        CoreMessage ocmsg = new CoreMessage
        {
            id = message.GetMessage().id,
            language = message.GetMessage().language,
            messangerId = message.GetMessage().messangerId,
            roomId = message.GetMessage().roomId,
            type = message.GetMessage().type,
            time = newltime
        };

        SpeedUpRequestMessage newMessage = new SpeedUpRequestMessage
        {
            capacity = message.capacity,
            messageString = message.messageString,
            messangerName = message.messangerName,
            message = ocmsg,
            userID = message.userID
        };

        WinMgr.GetInstance().chatWin.DeleteMessage(message);
        WinMgr.GetInstance().chatWin.AddMessage(newMessage);

        Main.GetInstance().GetServer().BumpMessage(GetClanId2().ToString(), CoreMessage.Type.SPEED_UP_REQUEST.ToString(), oldltime, newltime, message.capacity, delegate (bool success)
        {
            if (!success)
            {
                WinMgr.GetInstance().chatWin.DeleteMessage(newMessage);
                WinMgr.GetInstance().chatWin.AddMessage(message);
            }
        });

        // The entity's last request time is updated right away, before the server answers, so a
        // failed bump still leaves the new time on the entity.
        ec.SetLastSpeedupRequestTime(newltime);
        Main.GetInstance().UpdateEntity(ec);
    }

    [LuaCallCSharp]
    public void BumpTroopRequestMessage(TroopRequestMessage message, int donatedAlready, int capacity)
    {
        double timenow = Main.getTime();
        // A new message id is needed when the request shows donations but none are held any more;
        // then the old message is deleted on the server and the new one saved, instead of bumped.
        bool generateNewMessage = donatedAlready == 0 && message.GetNumTroopsDonated() != 0;

        CoreMessage ocmsg = new CoreMessage();
        if (generateNewMessage)
        {
			ocmsg.id = CoreMessage.GenerateNewMessageId(this, Main.getTime());
        }
        else
        {
            ocmsg.id = message.GetMessage().id;
        }
        ocmsg.language = message.GetMessage().language;
        ocmsg.messangerId = message.GetMessage().messangerId;
        ocmsg.roomId = message.GetMessage().roomId;
        ocmsg.type = message.GetMessage().type;
        ocmsg.time = timenow;

        TroopRequestMessage newMessage = new TroopRequestMessage
        {
            capacity = capacity,
            messageString = message.messageString,
            messangerName = message.messangerName,
            message = ocmsg,
            userID = message.userID
        };

        newMessage.SetTroopsDonated(donatedAlready);

        WinMgr.GetInstance().chatWin.DeleteMessage(message);
        WinMgr.GetInstance().chatWin.AddMessage(newMessage);

        if (generateNewMessage)
        {
            Main.GetInstance().GetServer().DeleteMessage(message, delegate()
            {
            });

            Main.GetInstance().GetServer().SaveMessage(newMessage, delegate(bool success)
            {
                if (!success)
                {
                    WinMgr.GetInstance().chatWin.DeleteMessage(newMessage);
                }
            });
        }
        else
        {
            // The bump passes m_lastTroopRequestTime as the old time, which is why that field is
            // only overwritten after this call.
            Main.GetInstance().GetServer().BumpMessage(GetClanId2().ToString(), CoreMessage.Type.TROOP_REQUEST.ToString(), m_lastTroopRequestTime, timenow, capacity, delegate(bool success)
            {
                if (!success)
                {
                    WinMgr.GetInstance().chatWin.DeleteMessage(newMessage);
                    WinMgr.GetInstance().chatWin.AddMessage(message);
                }
            });
        }

        m_lastTroopRequestTime = timenow;
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Compares against GetTotalMaxStat, which at home also counts the charge reserve, while
    /// CanHoldResource uses GetBuildMaxStat without it; both are false once the total reaches the
    /// limit.
    /// </summary>
    public bool CanHoldMoreResource(TagEnum key)
    {
        int value = GetTotalStat(key);
        int capacity = GetMaxResourceQuantity(key);
        return value < capacity;
    }

    public bool CanHoldResource(TagEnum key)
    {
        int value = GetTotalStat(key);
        int capacity = GetBuildMaxStat(key);
        return value < capacity;
    }

    /// <summary>
    /// A request needs the cooldown to have run out and free donation space; an empty camp is
    /// always allowed, so a cap of 0 with nothing held still returns true. With cap 20 and 20 held
    /// it returns false.
    /// </summary>
    public bool CanTroopRequest()
    {
        if (GetTroopRequestTimeRemaining() > 0)
        {
            return false;
        }
        else
        {
            int donatedSoFar = 0;
            List<TroopModel> troops = GetDonatedTroops2();
            if (troops != null)
            {
                foreach (var troop in troops)
                {
                    donatedSoFar += troop.numTroops;
                }
            }
            else
            {
                DBG.Log("Null donated troops on can troop request call", DBG.LogSeverity.INFO);
            }

            return donatedSoFar < GetTotalStat(TagEnum.DONATE) + GetExtraDonationCap() || donatedSoFar <= 0;
        }
    }

    /// <summary>
    /// Same space test as CanTroopRequest without the cooldown check.
    /// </summary>
    public bool CanTroopRequestWithCrowns()
    {
        int donatedSoFar = 0;
        List<TroopModel> troops = GetDonatedTroops2();
        if (troops != null)
        {
            foreach (var troop in troops)
            {
                donatedSoFar += troop.numTroops;
            }
        }
        else
        {
            DBG.Log("Null donated troops on can troop request call", DBG.LogSeverity.INFO);
        }

        return donatedSoFar < GetTotalStat(TagEnum.DONATE) + GetExtraDonationCap() || donatedSoFar <= 0;
    }

    /// <summary>
    /// Draws one marble from the bag for this key, creating the bag on first use or validating a
    /// saved one, refills an emptied bag, then marks the model dirty and saves. Returns false
    /// without saving when no bag config exists.
    /// </summary>
    public bool CheckForLuckyMarble(TagEnum bagKey)
    {
        bool retVal = false;

        if (!m_marbleBags.ContainsKey(bagKey))
        {
            MarbleBag bag = Collectible.CreateTradeGoodDropBag(bagKey);

            if (bag == null)
            {
                DBG.Log(string.Format("Unable to find collectible bag {0}.", Tag.GetStringFromTag(bagKey)), DBG.LogSeverity.WARN);
                return false;
            }

            m_marbleBags[bagKey] = bag;
        }
        else
        {
            Collectible.ValidateMarbleBag(bagKey, m_marbleBags[bagKey]);
        }

        retVal = m_marbleBags[bagKey].CheckForLuckymarble();

        if (m_marbleBags[bagKey].IsBagEmpty())
        {
            m_marbleBags[bagKey].RefillBag();
        }

        eventMgr.Dispatch(PlayerModel.EVENT_DIRTY);

        Main.GetInstance().SavePlayerModel();

        return retVal;
    }

    /// <summary>
    /// Zeroes the sixteen values SimSubtract records for GEMS, GOLD, FOOD and OIL spending.
    /// </summary>
    public void ClearCloudChunk()
    {
        this.cloudActive = false;
        this.currentCloudChunk = 0;
        this.cloudChunk = 0;
        this.newCloudChunk = 0;

        this.birdActive = false;
        this.currentBirdChunk = 0;
        this.birdChunk = 0;
        this.newBirdChunk = 0;

        this.skyActive = false;
        this.currentSkyChunk = 0;
        this.skyChunk = 0;
        this.newSkyChunk = 0;

        this.sunActive = false;
        this.currentSunChunk = 0;
        this.sunChunk = 0;
        this.newSunChunk = 0;
    }

    /// <summary>
    /// At home this empties the owned town hall's donated troops; during an attack it only marks
    /// them consumed in the battle history, which ProcessBattleConsumptionHistory turns into the
    /// real clear later. Replays change nothing.
    /// </summary>
    public void ClearDonatedTroops2()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            var townHall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);

            if (townHall != null && townHall.pm == this)
            {
                townHall.ClearDonatedTroops();
                Main.GetInstance().UpdateEntity(townHall);
            }
            else
            {
                DBG.Log("Unable to find townhall for donated troops", DBG.LogSeverity.ERROR);
            }
        }
        else
        {
            if (!Main.GetInstance().IsInReplay())
            {
                // Donated troops should be consumed and not given when an attack is over.
                // We blindly clear the donated troops in case the player doesn't get a chance to.
                battleConsumptionHistory.donatedTroopsConsumed = true;
            }
        }
    }

    // Clear all lifetime stats
    public void ClearLifetimeStats()
    {
        m_lifetimeQuestStats.Reset();
        m_lifetimeQuestStatResetPoints.Clear();
    }

    /// <summary>
    /// TryClearNationBonus also drops the desired nation, so passing true for the first flag alone
    /// clears both values.
    /// </summary>
    public void ClearNationBonuses(bool clearNationBonus = true, bool clearDesiredNationBonus = true)
    {
        if (clearNationBonus)
        {
            TryClearNationBonus();
        }

        if (clearDesiredNationBonus)
        {
            TryClearDesiredNationBonus();
        }
    }

    public void ClearUnseenAttackHistories()
    {
        m_unseenAttackHistories = 0;
    }

    public void ClearUnseenBattleNotifs()
    {
        m_unseenBattleNotifs = 0;
    }

    public void ClearUnseenDefenseHistories()
    {
        m_unseenDefenseHistories = 0;
    }

    /// <summary>
    /// GOLD, FOOD and OIL live in store entities, so they are spread over the stores through
    /// Util.RedistributeResources; any other tag is set directly in m_stats.
    /// </summary>
    public void DebugSetResource(TagEnum stat, int amount)
    {
        if (stat == TagEnum.GOLD || stat == TagEnum.FOOD || stat == TagEnum.OIL)
        {
            Util.RedistributeResources(stat, amount);
        }
        else
        {
            m_stats.Set(stat, amount);
        }
    }

    public void DisableAllStoreNotifications()
    {
        m_stats.Set(TagEnum.STAT_UI_TAB_ARMY, 0);
        m_stats.Set(TagEnum.STAT_UI_TAB_DEFENSES, 0);
        m_stats.Set(TagEnum.STAT_UI_TAB_ECONOMY, 0);
        m_stats.Set(TagEnum.STAT_UI_TAB_WONDERS, 0);
        m_stats.Set(TagEnum.STAT_UI_TAB_TREASURE, 0);
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Unlike EnableStoreNotification this does not call SavePlayerModel, so the change persists
    /// only with a later save.
    /// </summary>
    public void DisableStoreNotification(TagEnum key)
    {
        m_stats.Set(key, 0);
    }

    [LuaCallCSharp]
    public void DonateTroop(TroopRequestMessage trm, TagEnum troopType)
    {
        var psm = Main.GetInstance().psm;
        var troopLevel = GetTroopLevel(troopType);
        // The heavytank and rangedsiege pop bonuses from tech are taken off the troop's pop and
        // kept in numOffset, which AddDonatedTroop2 on the receiving side uses to check the count.
        var troopPop = TroopConfig.GetLevelConfig(troopType, troopLevel).popValue;

        var totalPop = 0;
        if (troopType == TagEnum.heavytank)
        {
            totalPop = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_POP_BONUS);
            troopPop -= totalPop;
        }
        else if (troopType == TagEnum.rangedsiege)
        {
            totalPop = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_POP_BONUS);
            troopPop -= totalPop;
        }

        TroopModel model = new TroopModel();
        model.level = troopLevel;
        model.nation = GetNation();
        model.numTroops = troopPop;
        model.troopType = troopType;
        model.numOffset = totalPop;

        TroopRequestFulfillmentModel trfm = new TroopRequestFulfillmentModel();
        trfm.troopModel = model;
        trfm.donaterId = id.id;
        trfm.donaterName = id.name;
        trfm.time = Main.getTime();
        trfm.troopRequestId = trm.GetMessage().id;
        trfm.requesterId = trm.GetMessage().messangerId;
        trfm.requesterTime = trm.GetMessage().time;

        int pendingCount;

        // The callback lowers the three pending counters that the lines after this call raise, so
        // they hold donations still waiting for a server answer; the pop counter moves by
        // troopPop.
        Main.GetInstance().GetServer().TroopRequestFulfillmentSave2(trfm, this, delegate(Dictionary<string, object> requestStatus)
        {
            if (psm.pendingTroopDonationsByType.TryGetValue(troopType, out pendingCount))
            {
                psm.pendingTroopDonationsByType[troopType] = pendingCount - 1;
            }
            if (psm.pendingTroopDonationsByUser.TryGetValue(trfm.requesterId, out pendingCount))
            {
                psm.pendingTroopDonationsByUser[trfm.requesterId] = pendingCount - 1;
            }
            if (psm.pendingTroopDonationsByUserAsPop.TryGetValue(trfm.requesterId, out pendingCount))
            {
                psm.pendingTroopDonationsByUserAsPop[trfm.requesterId] = pendingCount - troopPop;
            }

            if(requestStatus != null)
            {
                // On success, exactly one troop of this type is taken from the first camp that
                // holds any; quest stats and alliance analytics are recorded only if such a camp
                // was found.
                if (int.Parse(requestStatus["success"].ToString()) > 0)
                {
                    int troopsDonated = int.Parse(requestStatus["troops_donated"].ToString());
                    int troopsDonatedByMe = int.Parse(requestStatus["troops_donated_by_me"].ToString());
                    trm.ProcessFulfillments(troopsDonated, troopsDonatedByMe);

                    bool successfulDonation = false;
                    foreach (var tc in Main.GetInstance().tagQuery.Get(TagEnum.troop_camp))
                    {
                        if (tc.GetTroopCount(troopType) > 0)
                        {
                            tc.DoTroopDonation(troopType);
                            Main.GetInstance().UpdateEntity(tc);

                            successfulDonation = true;
                            break;
                        }
                    }

                    if (successfulDonation)
                    {
                        QuestMgr.AddLifetimeStat(TagEnum.donate_troop, troopPop);
                        QuestMgr.AddLifetimeStat(TagEnum.event_donate_troop, troopPop);
                        if (Main.GetInstance().pm.Alliance != null)
                        {
                            var clan = Main.GetInstance().pm.Alliance;
                            Analytics.GetEvent<AllianceUserEvent>().DonateTroops(clan.clanId);
                        }
                    }
                }
                else
                {
                    // A denial is shown only while at peaceful home.
                    if (Main.GetInstance().IsAtPeacefulHome())
                    {
                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trooprequest_denied"), TroopConfig.GetDisplayName(model.troopType, model.nation, model.level)));
                    }
                }
            }
        });

        if (psm.pendingTroopDonationsByType.TryGetValue(troopType, out pendingCount))
        {
            psm.pendingTroopDonationsByType[troopType] = pendingCount + 1;
        }
        else
        {
            psm.pendingTroopDonationsByType[troopType] = 1;
        }
        if (psm.pendingTroopDonationsByUser.TryGetValue(trfm.requesterId, out pendingCount))
        {
            psm.pendingTroopDonationsByUser[trfm.requesterId] = pendingCount + 1;
        }
        else
        {
            psm.pendingTroopDonationsByUser[trfm.requesterId] = 1;
        }
        if (psm.pendingTroopDonationsByUserAsPop.TryGetValue(trfm.requesterId, out pendingCount))
        {
            psm.pendingTroopDonationsByUserAsPop[trfm.requesterId] = pendingCount + troopPop;
        }
        else
        {
            psm.pendingTroopDonationsByUserAsPop[trfm.requesterId] = troopPop;
        }

        trm.UpdateUI();
    }

    /// <summary>
    /// Brings m_playerLevel up to the level the XP total gives; refused with a log when the
    /// simulation is not running, because the state save that follows must happen while it runs.
    /// </summary>
    public void DoPlayerLevelUpRewards()
    {
        var nextLevel = GetLevel(GetTotalStat(TagEnum.XP));

        if (!Main.GetInstance().IsSimulationRunning())
        {
            DBG.Log("Trying to process player level up rewards while simulation is not running", DBG.LogSeverity.SEVERE);
            return;
        }
        // MODIFIES STATE (Save when sim is running)
        m_playerLevel = nextLevel;

        Main.GetInstance().SavePlayerState();

        Analytics.Platform.UserEvent(TagEnum.event_levelup);
    }

    /// <summary>
    /// Clears or marks consumed the donated troops, saves, and places a marker entity at pos;
    /// outside a replay the drop is recorded as a replay command so the replay can repeat it.
    /// </summary>
    public void DropDonatedTroops(Vector3 pos)
    {
        ClearDonatedTroops2();

        Main.GetInstance().SavePlayerModel();

        EntityController troops = GameObjectFactory.CreateEntityByConfig(TagEnum.donated_troops_marker, this);
        troops.SetPosition(pos);
        Main.GetInstance().AddToSimulation(troops);

        if (!Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().AddReplayCommand(new DropDonatedTroopsReplayCommand(pos));
        }
    }

    /// <summary>
    /// Same drop pattern as DropDonatedTroops for the mercenary army, marking the mercenaries
    /// consumed in the battle history outside a replay.
    /// </summary>
    public void DropMercenaryArmy(Vector3 pos)
    {
        AudioMgr.Play(TagEnum.mercenary_army_marker, AudioClipAction.Place);

        if (!Main.GetInstance().IsInReplay())
        {
            battleConsumptionHistory.mercsConsumed = true;
        }

        Main.GetInstance().SavePlayerModel();

        EntityController troops = GameObjectFactory.CreateEntityByConfig(TagEnum.mercenary_army_marker, this);
        troops.SetPosition(pos);
        Main.GetInstance().AddToSimulation(troops);

        if (!Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().AddReplayCommand(new DropMercenariesReplayCommand(pos));
        }
    }

    public void EnableAllStoreNotifications()
    {
        m_stats.Set(TagEnum.STAT_UI_TAB_ARMY, 1);
        m_stats.Set(TagEnum.STAT_UI_TAB_DEFENSES, 1);
        m_stats.Set(TagEnum.STAT_UI_TAB_ECONOMY, 1);
        m_stats.Set(TagEnum.STAT_UI_TAB_WONDERS, 1);
        m_stats.Set(TagEnum.STAT_UI_TAB_TREASURE, 1);
        Main.GetInstance().SavePlayerModel();
    }

    public void EnableStoreNotification(TagEnum key)
    {
        m_stats.Set(key, 1);
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Stops the chat polling coroutine, closes the server chat and resets the chat window only if
    /// it has been opened.
    /// </summary>
    public void EndChatUpdates()
    {
        DBG.Log("Ending current chat updates if exists", DBG.LogSeverity.INFO, DBG.Category.Player);
        Main.GetInstance().StopCoroutine(m_chatLoop);

        Main.GetInstance().GetServer().CloseChat();

        if (WinMgr.GetInstance().HasChatWinBeenOpened())
        {
            WinMgr.GetInstance().chatWin.Reset();
        }
    }

    [LuaCallCSharp]
    public bool FulfillEntitySpeedupRequest(SpeedUpRequestMessage message, System.Action<Dictionary<string, object>> OnComplete)
    {
        if (Main.getTime() - m_lastSpeedupRequestFulfilledTime < MESSAGE_COOLDOWN)
        {
            return false;
        }

        var fulfillment = new EntitySpeedUpFulfillmentModel
        {
            fulfillerId = id.id,
            fulfillerName = id.name,
            requestModelId = message.GetMessage().id,
            requesterId = message.GetMessage().messangerId,
            requesterTime = message.GetMessage().time,
            entity = message.uniqueEntityId,
            time = Main.getTime()
        };

        fulfillment.Save(this, OnComplete);

        m_lastSpeedupRequestFulfilledTime = fulfillment.time;
        return true;
    }

    /// <summary>
    /// Takes the home snapshot used while away. GetTotalStat and GetTotalMaxStat read store
    /// entities only while IsAtPeacefulHome is true, so the values copied here come from the stores
    /// only when called at home.
    /// </summary>
    public void GatherHomeResourcesForBattle()
    {
        m_goldLooted = 0;
        m_foodLooted = 0;
        m_oilLooted = 0;
        m_tradeGoodsLooted.Clear();

        m_goldInStoragesAtHome = GetTotalStat(TagEnum.GOLD);
        m_foodInStoragesAtHome = GetTotalStat(TagEnum.FOOD);
        m_oilInStoragesAtHome = GetTotalStat(TagEnum.OIL);
        m_maxGoldStorageAtHome = GetTotalMaxStat(TagEnum.GOLD);
        m_maxFoodStorageAtHome = GetTotalMaxStat(TagEnum.FOOD);
        m_maxOilStorageAtHome = GetTotalMaxStat(TagEnum.OIL);

        // A fresh list is built so the snapshot does not share the town hall's list.
        m_donatedTroopsAtHome = new List<TroopModel>();
        m_donatedTroopsAtHome.AddRange(GetDonatedTroops2());
    }

    /// <summary>
    /// Builds the leaderboard entry for this player; the alliance name is left empty and trophies
    /// come from the local state's rating.
    /// </summary>
    public object GenerateLeaderboardData()
    {
        var d = new LeaderboardWinController.LeaderboardData();
        d.id = new PlayerID();
        d.id.name = id.name;
        d.id.id = id.id;
        d.nation = GetNation();
        d.purchased_crowns = GetTotalStat(TagEnum.GEMS_purchased);
        d.xp = GetTotalStat(TagEnum.XP);

        d.age = GetAge();
        d.trophies = (int)Main.GetInstance().psm.rating;
        d.allianceName = string.Empty;
        d.playerDataVersion = Main.GetInstance().buildVersion.VersionMinor;

        return d.GetSaveObject();
    }

    /// <summary>
    /// In map editor mode the layout being edited in GlobalVars wins over the player's own choice.
    /// </summary>
    public int GetActiveBaseLayout()
    {
        if (GlobalVars.useWorldWarLayout)
        {
            if (GlobalVars.inMapEditorMode)
            {
                return GlobalVars.currentWorldWarLayout;
            }
            return m_currentWorldWarLayout;
        }
        else
        {
            if (GlobalVars.inMapEditorMode)
            {
                return GlobalVars.currentLayout;
            }
            return m_currentBaseLayout;
        }
    }

    /// <summary>
    /// Collects the blessing buffs whose stat is above zero; the German victory bonus counts only
    /// when the nation is GERMANY.
    /// </summary>
    public List<TagEnum> GetActiveTroopAttackBlessingBuffs()
    {
        var retVal = new List<TagEnum>();

        foreach (var buff in GlobalVars.troopAttackBlessingBuffs)
        {
            if (buff == TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED && GetNation() == TagEnum.GERMANY && GetTotalStat(buff) > 0)
            {
                retVal.Add(buff);
            }
            else if (buff == TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS && GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0)
            {
                retVal.Add(buff);
            }
            else if (GetTotalStat(buff) > 0 && buff != TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED)
            {
                retVal.Add(buff);
            }
        }

        return retVal;
    }

    public int GetActiveWarBaseLayout()
    {
        return m_currentWorldWarLayout;
    }

    /// <summary>
    /// Reads AGE from attribs, which PlayerModelReset sets to "1".
    /// </summary>
    public int GetAge()
    {
        return int.Parse(attribs.attribs["AGE"]);
    }

    /// <summary>
    /// Returns 0 when no crest is stored, whether or not the player is in an alliance.
    /// </summary>
    public int GetAllianceCrest()
    {
		string allianceCrest;
		if (attribs.attribs.TryGetValue(ATTRIB_ALLIANCE_CREST, out allianceCrest))
        {
            return int.Parse(allianceCrest);
        }

        return 0;
    }

    /// <summary>
    /// Builds an inline icon tag such as "[alliance_crest_3]" only while in an alliance; otherwise
    /// an empty string.
    /// </summary>
    public string GetAllianceCrestIcon()
    {
        string allianceCrest;
        if (IsInAlliance() && attribs.attribs.TryGetValue(ATTRIB_ALLIANCE_CREST, out allianceCrest))
        {
            return "[alliance_crest_" + int.Parse(allianceCrest).ToString() + "]";
        }

        return string.Empty;
    }

    /// <summary>
    /// Falls back to "alliance_crest_0" when no crest is stored.
    /// </summary>
    public string GetAllianceCrestSprite()
    {
        string allianceCrest;
        if (attribs.attribs.TryGetValue(ATTRIB_ALLIANCE_CREST, out allianceCrest))
        {
            return "alliance_crest_" + int.Parse(allianceCrest).ToString();
        }

        return "alliance_crest_0";
    }

    /// <summary>
    /// When in an alliance, TryGetValue on a missing key sets allianceName to null, replacing the
    /// empty default.
    /// </summary>
    public string GetAllianceName()
    {
		string allianceName = string.Empty;
		if (IsInAlliance())
		{
			attribs.attribs.TryGetValue(ATTRIB_ALLIANCE_NAME, out allianceName);
		}

        return Util.TotallyUnEscape(allianceName);
    }

    public AllianceRank GetAllianceRank()
    {
        return this.m_allianceRank;
    }

    /// <summary>
    /// Returns the stored list itself, so changes by the caller change the model; before
    /// StoreAttackBlessings it returns a new empty list.
    /// </summary>
    public List<TagEnum> GetAttackBlessings()
    {
        if (m_attackBlessings != null)
        {
            return m_attackBlessings;
        }
        else
        {
            return new List<TagEnum>();
        }
    }
    
    public Dictionary<TagEnum, FuzzedInt> GetBoostInventory()
    {
        return m_boostInventory;
    }

    /// <summary>
    /// "-1" (the reset value) or an empty string means no alliance; text that int.TryParse cannot
    /// read sets the result to 0, not -1.
    /// </summary>
    public int GetClanId2()
    {
		string allianceIdText = attribs.attribs[PlayerModel.ATTRIB_ALLIANCE_ID];
		if (!string.IsNullOrEmpty(allianceIdText))
		{
			int alliance = -1;
			int.TryParse(allianceIdText, out alliance);
			return alliance;
		}
		else
		{
			return -1;
		}
    }

    /// <summary>
    /// Uses the loaded Alliance object, unlike GetAllianceCrestSprite which reads attribs.
    /// </summary>
    public string GetClanSpriteID()
    {
		if (this.Alliance != null)
		{
            return "alliance_crest_" + this.Alliance.crest;
		}
		else
		{
			return string.Empty;
		}
    }

    /// <summary>
    /// Returns null when the key is missing; the SDK getters below read their attrib keys the same
    /// way.
    /// </summary>
    public string GetCurrentStoreTab()
    {
        string storeTab;
        attribs.attribs.TryGetValue(ATTRIB_CURRENT_STORE_TAB, out storeTab);
        return storeTab;
    }

    public string GetSendSdkQuest()
    {
        string retVal;
        attribs.attribs.TryGetValue("sendSdkQuest", out retVal);
        return retVal;
    }
    public string GetSdkStartTime()
    {
        string retVal;
        attribs.attribs.TryGetValue("sdkStartTime", out retVal);
        return retVal;
    }
    public string GetCurrentPurchaseItem()
    {
        string retVal;
        attribs.attribs.TryGetValue("currentPurchaseItem", out retVal);
        return retVal;
    }
    public string GetCurrentPurchaseState()
    {
        string retVal;
        attribs.attribs.TryGetValue("CurrentPurchaseState", out retVal);
        return retVal;
    }
    public string GetSdkStoreTab()
    {
        string retVal;
        attribs.attribs.TryGetValue("currentStoreTab", out retVal);
        return retVal;
    }

    public TagEnum GetDesiredNation()
    {
        return m_desiredNation;
    }

    /// <summary>
    /// Picks the donated troops for the current situation: the away snapshot when the current
    /// world's town hall is missing or belongs to another player, the town hall's own list at home
    /// or in a non-world-war battle, and otherwise the world-war defenders or a new empty list.
    /// </summary>
    public List<TroopModel> GetDonatedTroops2()
    {
        EntityController cur = Util.GetCurrentWorldTownHall();

        if (cur == null || cur.pm != this)
        {
            return m_donatedTroopsAtHome;
        }

		if (Main.GetInstance().IsAtPeacefulHome() || !Main.GetInstance().battleMgr.IsWorldWar())
		{
            return cur.GetDonatedTroops();
		}

        if (m_donatedWorldWarDefenders != null)
        {
            return m_donatedWorldWarDefenders;
        }
        else
        {
            return new List<TroopModel>();
        }
    }

    /// <summary>
    /// Extra capacity grows every three ages: EXTRA_DONATE times (age - 1) / 3 in integer division,
    /// plus the event building's offset. With EXTRA_DONATE 5 at age 7 this is 5 * 2 = 10 plus the
    /// offset.
    /// </summary>
    public int GetExtraDonationCap()
    {
        var freeAgeOffset = 0;

        var frenchWonder = Main.GetInstance().tagQuery.GetOne(TagEnum.event_french_consulate);
        if (frenchWonder != null)
        {
            freeAgeOffset = frenchWonder.GetEventExtraDonationCap();
        }

        return GetTotalStat(TagEnum.EXTRA_DONATE) * ((GetAge() - 1) / 3) + freeAgeOffset;
    }

    /// <summary>
    /// Applies STEALING_BONUS as a percentage on top of the raw count: 1000 food with a bonus of 20
    /// gives 1000 * 120 / 100 = 1200.
    /// </summary>
    private int GetFoodLooted()
    {
        int stealingBonus = 100 + GetTotalStat(TagEnum.STEALING_BONUS);
        return (int)(m_foodLooted * stealingBonus / 100f);
    }

    private int GetGoldLooted()
    {
        int stealingBonus = 100 + GetTotalStat(TagEnum.STEALING_BONUS);
        return (int)(m_goldLooted * stealingBonus / 100f);
    }

    /// <summary>
    /// Held in m_stats as an int, so SetInitialStartTime drops any fraction.
    /// </summary>
    public double GetInitialStartTime()
    {
        return m_stats.Get(TagEnum.initial_start_time);
    }

    public double GetLastMailSeenTime()
    {
        return m_lastMailSeenTime;
    }

    public double GetLastMessageSeenTime()
    {
        return m_lastMessageSeenTime;
    }

    public LeagueObj GetLeague()
    {
        return m_league;
    }

    public SummonObj GetSummon()
    {
        return m_summon;
    }

    public double GetLeagueBoatLastSpawnTime()
    {
        return m_leagueBoatLastSpawnTime;
    }

    /// <summary>
    /// Builds "[L&lt;id&gt;_&lt;division&gt;]", for example "[L2_1]", or "[LE_E]" when either value
    /// is still -1 or lower.
    /// </summary>
    public string GetLeagueIcon()
    {
        if (GetLeague().id > -1 && GetLeague().division > -1)
        {
            int id = GetLeague().id;
            int div = GetLeague().division;
            return "[L" + id + "_" + div + "]";
        }
        else
        {
            return "[LE_E]";
        }
    }

    public string GetLeagueString()
    {
        return m_league.id + "_" + m_league.division;
    }

    public int GetLevel()
    {
        return GetLevel(GetTotalStat(TagEnum.XP));
    }
    /// <summary>
    /// Returns the highest level whose cumulative threshold is at most xp. With thresholds {1: 0,
    /// 2: 100, 3: 250} and MAX_LEVEL 4, xp 180 passes levels 1 and 2 and stops at 250, giving 2; xp
    /// at or above every threshold gives MAX_LEVEL - 1.
    /// </summary>
    public int GetLevel(double xp)
    {
        var prevLevel = 1;
        for (var i = 1; i < MAX_LEVEL; i++)
        {
            if (m_totalXPForLevel[i] > xp)
            {
                return prevLevel;
            }
            prevLevel = i;
        }
        return prevLevel;
    }

    public int GetLifetimeQuestStat(TagEnum statName)
    {
        return m_lifetimeQuestStats.Get(statName);
    }

    public int GetMaxResourceQuantity(TagEnum key)
    {
        return GetTotalMaxStat(key);
    }

    public TagEnum GetNation()
    {
        return m_nation;
    }

    /// <summary>
    /// Returns the current counter and then advances it: a counter of 41 returns 41 and leaves 42.
    /// PlayerModelReset sets the counter back to 0.
    /// </summary>
    public int GetNewUniqueId()
    {
        var counter = GetTotalStat(TagEnum.unique_id_counter);
        SimAdd(TagEnum.unique_id_counter, 1);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.unique_id_counter, 1, BgAnalysis.GETRESON.NONE);
        return counter;
    }

    public int GetNextMatchCost()
    {
        return GlobalVars.nextMatchCostAmount(GetAge());
    }

    /// <summary>
    /// Returns null when no entity with this id was registered.
    /// </summary>
    public EntityController GetObjectByUniqueId(int uniqueId)
    {
        if (m_objectsByUniqueId.ContainsKey(uniqueId))
        {
            return m_objectsByUniqueId[uniqueId];
        }
        return null;
    }

    private int GetOilLooted()
    {
        int stealingBonus = 100 + GetTotalStat(TagEnum.STEALING_BONUS);
        return (int)(m_oilLooted * stealingBonus / 100f);
    }

    public PlayerInfoData GetPID()
    {
        return m_pid;
    }

    public HeroMgr GetHero()
    {
        return m_heros;
    }

    public PlayerID GetPlayerID()
    {
        return m_id;
    }

    public int GetPlayerLevel()
    {
        return m_playerLevel;
    }

    /// <summary>
    /// Replay variant of GetSaveData: it uses the full stats object, skips the load check and the
    /// id, and keys marble bags by ToString instead of Tag.GetStringFromTag.
    /// </summary>
    public object GetReplaySaveData()
    {
        Dictionary<string, object> retVal = new Dictionary<string, object>();
        retVal["name"] = Util.TotallyEscape(this.id.name);
        retVal["stats"] = m_stats.GetFullSaveObject();
        retVal["lifetimeQuestStats"] = m_lifetimeQuestStats.GetSaveObject();
        retVal["attribs"] = attribs.GetSaveData();
        retVal["stash"] = m_stash;
        retVal["battleConsumptionHistory"] = battleConsumptionHistory.GetSaveObject();
        retVal["m_league"] = m_league.GetSaveObject();
        retVal["m_attackBlessings"] = Util.Convert2FastSerializableList(m_attackBlessings);

        retVal["m_currentBaseLayout"] = m_currentBaseLayout;
        retVal["m_currentWorldWarLayout"] = m_currentWorldWarLayout;

        Dictionary<string, object> bagSaveData = new Dictionary<string, object>();
        foreach (TagEnum bagKey in m_marbleBags.Keys)
        {
            bagSaveData[bagKey.ToString()] = m_marbleBags[bagKey].GetSaveData();
        }
        retVal["m_marbleBags"] = bagSaveData;
        retVal["m_playerLevel"] = this.m_playerLevel;
        Dictionary<string, int> freemiumInventory = new Dictionary<string, int>();
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in m_boostInventory)
        {
            string ikey = kv.Key.ToString();
            freemiumInventory.Add(ikey, kv.Value.Get(ref BoostHelper.boostInventoryCoefficients));
        }
        retVal["m_boostInventory"] = freemiumInventory;

        Dictionary<string, int> spellLevels = new Dictionary<string, int>();
        foreach(KeyValuePair<TagEnum, FuzzedInt> kv in m_spellLevels)
        {
            string ikey = kv.Key.ToString();
            spellLevels.Add(ikey, kv.Value.Get(ref SpellMgr.spellLevelCoefficients));
        }
        retVal["m_spellLevels"] = spellLevels;

        return retVal;
    }

    /// <summary>
    /// GOLD, FOOD and OIL return the bonus-adjusted loot; any other tag returns 0.
    /// </summary>
    public int GetResourceLooted(TagEnum statName)
    {
        var retVal = 0;
		if (statName == TagEnum.GOLD)
		{
			return GetGoldLooted();
		}
		else if (statName == TagEnum.FOOD)
		{
			return GetFoodLooted();
		}
        else if (statName == TagEnum.OIL)
        {
            retVal = GetOilLooted();
        }

        return retVal;
    }

    /// <summary>
    /// Builds the save dictionary read by LoadData; savePlayerId leaves out the id and isWorldWar
    /// adds the donated world-war defenders.
    /// </summary>
    public object GetSaveData(bool savePlayerId = true, bool isWorldWar = false)
    {
        // If this method is called this player model should be loaded
        if (!m_loadComplete)
        {
            DBG.Log("Tryign to save an uninitialized player", DBG.LogSeverity.SEVERE);
            throw new Exception("Tryign to save an uninitialized player");
        }

        Dictionary<string, object> saved = new Dictionary<string, object>();

        // The seen and request times are copied into attribs first so that attribs.GetSaveData
        // below includes them.
        attribs.attribs[ATTRIB_LAST_MESSAGE_SEEN_TIME] = m_lastMessageSeenTime.ToString();
        attribs.attribs[ATTRIB_LAST_MAIL_SEEN_TIME] = m_lastMailSeenTime.ToString();
        attribs.attribs[ATTRIB_LAST_TROOP_REQUEST_TIME] = m_lastTroopRequestTime.ToString();

        saved["name"] = Util.TotallyEscape(this.id.name);

        if (savePlayerId)
        {
            saved["id"] = this.id.id;
        }
        saved["stats"] = m_stats.GetSaveObject();
        saved["lifetimeQuestStats"] = m_lifetimeQuestStats.GetSaveObject();
        saved["attribs"] = attribs.GetSaveData();
        saved["stash"] = m_stash;
        saved["battleConsumptionHistory"] = battleConsumptionHistory.GetSaveObject();

        // For the local player the networks entry is left out; it is written only for another
        // player whose preferences were loaded.
        if (Main.GetInstance().pm.id.id == id.id)
        {

        }
        else
        {
            if (networkPreferences != null)
            {
                saved["networks"] = networkPreferences;
            }
        }

        Dictionary<string, int> spellInventory = new Dictionary<string,int>();
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in m_spellInventory)
        {
            string key = kv.Key.ToString();
            spellInventory.Add(key, kv.Value.Get(ref SpellMgr.spellCountCoefficients));
        }
        saved["m_spellInventory"] = spellInventory;

        Dictionary<string, int> spellLevels = new Dictionary<string, int>();
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in m_spellLevels)
        {
            string key = kv.Key.ToString();
            spellLevels.Add(key, kv.Value.Get(ref SpellMgr.spellLevelCoefficients));
        }
        saved["m_spellLevels"] = spellLevels;

        List<double> tollTimes = new List<double>();
        foreach (FuzzedLong time in m_tollCollectTimes)
        {
            // LoadData reads this list back only when it arrives as double[], and its cast to
            // Int64 drops the added fraction.
            tollTimes.Add(time.Get(ref TollMgr.roadTimeCoefficients) + 0.0001);
        }
        saved["m_tollCollectTimes"] = tollTimes;

        saved["m_leagueBoatLastSpawnTime"] = m_leagueBoatLastSpawnTime;
        saved["m_league"] = m_league.GetSaveObject();
        saved["m_pid"] = m_pid.GetSaveObject();
        saved["m_heros"] = m_heros.GetSaveObject();
        Dictionary<string, int> lqsElapsedPoints = new Dictionary<string, int>();
        foreach (TagEnum statName in m_lifetimeQuestStatResetPoints.Keys)
        {
            lqsElapsedPoints[Tag.GetStringFromTag(statName)] = m_lifetimeQuestStatResetPoints[statName];
        }
        saved["m_lifetimeQuestStatResetPoints"] = lqsElapsedPoints;

        Dictionary<string, object> bagSaveData = new Dictionary<string, object>();
        foreach (TagEnum bagKey in m_marbleBags.Keys)
        {
            bagSaveData[Tag.GetStringFromTag(bagKey)] = m_marbleBags[bagKey].GetSaveData();
        }
        saved["m_marbleBags"] = bagSaveData;
        saved["m_playerLevel"] = this.m_playerLevel;
        Dictionary<string, int> freemiumInventory = new Dictionary<string, int>();
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in m_boostInventory)
        {
            string ikey= kv.Key.ToString();
            freemiumInventory.Add(ikey, kv.Value.Get(ref BoostHelper.boostInventoryCoefficients));
        }
        saved["m_boostInventory"] = freemiumInventory;

        saved["m_unseenDefenseHistories"] = m_unseenDefenseHistories;
        saved["m_unseenAttackHistories"] = m_unseenAttackHistories;
        saved["m_unseenBattleNotifs"] = m_unseenBattleNotifs;

        // Current totals as GetTotalStat computes them, so at home they include store contents and
        // the charge reserve.
        saved["g"] = GetTotalStat(TagEnum.GOLD);
        saved["f"] = GetTotalStat(TagEnum.FOOD);
        saved["o"] = GetTotalStat(TagEnum.OIL);

        saved["m_currentBaseLayout"] = m_currentBaseLayout;
        saved["m_currentWorldWarLayout"] = m_currentWorldWarLayout;

        saved["cloudActive"] = this.cloudActive;
        saved["currentCloudChunk"] = this.currentCloudChunk;
        saved["cloudChunk"] = this.cloudChunk;
        saved["newCloudChunk"] = this.newCloudChunk;

        saved["birdActive"] = this.birdActive;
        saved["currentBirdChunk"] = this.currentBirdChunk;
        saved["birdChunk"] = this.birdChunk;
        saved["newBirdChunk"] = this.newBirdChunk;

        saved["skyActive"] = this.skyActive;
        saved["currentSkyChunk"] = this.currentSkyChunk;
        saved["skyChunk"] = this.skyChunk;
        saved["newSkyChunk"] = this.newSkyChunk;

        saved["sunActive"] = this.sunActive;
        saved["currentSunChunk"] = this.currentSunChunk;
        saved["sunChunk"] = this.sunChunk;
        saved["newSunChunk"] = this.newSunChunk;

        saved["specialDealIndex"] = m_currentSpecialDealIndex;
        saved["specialDealExpireTime"] = m_currentSpecialDealExpireTime;
        saved["lastPickNameTime"] = m_lastPickNameSecond;
        saved["specialDealCooldownTimes"] = m_specialDealCooldownTimes;

        if (isWorldWar)
        {
            Dictionary<string, object>[] donatedDefenders = new Dictionary<string, object>[m_donatedWorldWarDefenders.Count];
            int donatedCounter = 0;
            foreach (TroopModel troop in m_donatedWorldWarDefenders)
            {
                donatedDefenders[donatedCounter] = troop.GetSaveObject();
                donatedCounter++;
            }
            saved["m_donatedWorldWarDefenders"] = donatedDefenders;
        }

        // The local player's equipment comes from the equipment manager; another player's is the
        // raw object stored by LoadData.
        if (Main.GetInstance().pm.id.id == id.id)
        {
            saved["equipments"] = EquipmentSystem.EquipmentManger.GetInstance.SaveModelObject();
        }
        else
        {
            if (EquipmentSystem.EquipmentManger.GetInstance.OtherEquipments != null)
            {
                saved["equipments"] = EquipmentSystem.EquipmentManger.GetInstance.OtherEquipments;
            }
        }
        saved["m_summon"] = m_summon.GetSaveObject();

        return saved;
    }

    /// <summary>
    /// 0 when no cooldown was recorded for this deal.
    /// </summary>
    public double GetSpecialDealCooldownTime(int id)
    {
        double result = 0;
        m_specialDealCooldownTimes.TryGetValue(id, out result);
        return result;
    }

    public double GetSpecialDealExpireTime()
    {
        return m_currentSpecialDealExpireTime;
    }

    public double GetLastPickNameTime()
    {
        return m_lastPickNameSecond;
    }

    public int GetSpecialDealIndex()
    {
        return m_currentSpecialDealIndex;
    }

    /// <summary>
    /// Reads the stat "LEVEL_" plus the spell tag's name in upper case, so a spell tagged abc reads
    /// LEVEL_ABC.
    /// </summary>
    public int GetSpellLevelAllowed(TagEnum spellType)
    {
        TagEnum allowedSpellLevelTag = Tag.GetTagFromString("LEVEL_" + Tag.GetStringFromTag(spellType).ToUpper());
        return GetTotalStat(allowedSpellLevelTag);
    }

    /// <summary>
    /// Sums the counts over all levels of one type; an unknown type gives 0.
    /// </summary>
    public int GetStashCount(string type)
    {
		if (!m_stash.ContainsKey(type))
		{
			return 0;
		}

		int count = 0;
		Dictionary<int, int> typeStash = m_stash[type];
		foreach (int level in typeStash.Keys)
		{
			count += typeStash[level];
		}
		return count;
    }

    public string GetStatsDebugString()
    {
        return string.Empty;
    }

    public double GetTimeWarpTime()
    {
        return m_stats.Get(TagEnum.time_warp_time);
    }

    public List<FuzzedLong> GetTollCollectTimes()
    {
        return m_tollCollectTimes;
    }

    /// <summary>
    /// Adds house, storage and town hall capacity for one tag. Each branch assigns rather than
    /// adds, so with several entities of the same id the last one visited sets that part; for
    /// oil_storage the loop stops at the first match.
    /// </summary>
    public int GetTotalMaxStatInAge(TagEnum statName, TagEnum tagName)
    {
        int houseMaxPoints = 0;
        int curWarehousesMaxPoints = 0;
        int townHallMaxPoints = 0;

        if (tagName == TagEnum.oil_storage)
        {
            foreach (EntityController entity in Main.GetInstance().tagQuery.Get(tagName))
            {
                if (entity.entityId == TagEnum.oil_storage)
                {
                    curWarehousesMaxPoints = entity.GetAllLevelAmount(statName, entity.pm.GetTotalMaxStat(Tag.GetTagFromString("LEVEL_" + entity.entityId.ToString().ToUpper())))*entity.pm.GetTotalMaxStat(entity.entityId);
                    break;
                }
            }
        }
        else
        {
            foreach (EntityController entity in Main.GetInstance().tagQuery.Get(tagName))
            {
                if (entity.entityId == TagEnum.house)
                {
                    houseMaxPoints = entity.GetMaxLevelAmount(statName)*entity.pm.GetTotalMaxStat(entity.entityId);
                }
                else if (entity.entityId == TagEnum.gold_mine || entity.entityId == TagEnum.food_storage)
                {
                    curWarehousesMaxPoints = entity.GetAllLevelAmount(statName, entity.pm.GetTotalMaxStat(Tag.GetTagFromString("LEVEL_" + entity.entityId.ToString().ToUpper()))) * entity.pm.GetTotalMaxStat(entity.entityId);
                }
                else if (entity.entityId == TagEnum.town_hall)
                {
                    townHallMaxPoints = entity.GetMaxLevelAmount(statName);
                }
            }
        }
        return houseMaxPoints + curWarehousesMaxPoints + townHallMaxPoints;
    }

    /// <summary>
    /// Capacity for a stat: the plain stat value, plus at home the summed GetMaxResource of every
    /// store of that resource and the charge reserve, or away the matching snapshot.
    /// </summary>
    public int GetTotalMaxStat(TagEnum statName)
    {
        int accumulation = 0;
        TagEnum chargeTag = TagEnum.none;

        accumulation += this.m_stats.Get(statName);

        if (Main.GetInstance().IsAtPeacefulHome())
        {

            if (statName == TagEnum.GOLD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.gold_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
                // Builds the reserve tag by name, so GOLD becomes charge_gold.
                chargeTag = (TagEnum)Enum.Parse(typeof(TagEnum), "charge_" + statName.ToString().ToLower());
                accumulation += this.m_stats.GetChargeRes(chargeTag);
                return accumulation;
            }
            else if (statName == TagEnum.FOOD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.food_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
                chargeTag = (TagEnum)Enum.Parse(typeof(TagEnum), "charge_" + statName.ToString().ToLower());
                accumulation += this.m_stats.GetChargeRes(chargeTag);
                return accumulation;
            }
            else if (statName == TagEnum.OIL)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.oil_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
                chargeTag = (TagEnum)Enum.Parse(typeof(TagEnum), "charge_" + statName.ToString().ToLower());
                accumulation += this.m_stats.GetChargeRes(chargeTag);
            }
            return accumulation;
        }
        else
        {
            if (statName == TagEnum.GOLD)
            {
                return accumulation + m_maxGoldStorageAtHome;
            }
            else if (statName == TagEnum.FOOD)
            {
                return accumulation + m_maxFoodStorageAtHome;
            }
            else if (statName == TagEnum.OIL)
            {
                accumulation += m_maxOilStorageAtHome;
            }
            return accumulation;
        }

    }

    /// <summary>
    /// Same as GetTotalMaxStat but without the charge reserve, giving store capacity alone.
    /// </summary>
    public int GetBuildMaxStat(TagEnum statName)
    {
        int accumulation = 0;

        accumulation += this.m_stats.Get(statName);

        if (Main.GetInstance().IsAtPeacefulHome())
        {

            if (statName == TagEnum.GOLD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.gold_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
                return accumulation;
            }
            else if (statName == TagEnum.FOOD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.food_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
                return accumulation;
            }
            else if (statName == TagEnum.OIL)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.oil_store))
                {
                    accumulation += entity.GetMaxResource(statName);
                }
            }
            return accumulation;
        }
        else
        {
            if (statName == TagEnum.GOLD)
            {
                return accumulation + m_maxGoldStorageAtHome;
            }
            else if (statName == TagEnum.FOOD)
            {
                return accumulation + m_maxFoodStorageAtHome;
            }
            else if (statName == TagEnum.OIL)
            {
                accumulation += m_maxOilStorageAtHome;
            }
            return accumulation;
        }
    }

    /// <summary>
    /// Central reader for any stat. At home, resource totals sum the stores plus the charge stat
    /// and collectibles read the knapsack count; away, resources are the snapshot plus
    /// bonus-adjusted loot, less the next-match cost already spent.
    /// </summary>
    public int GetTotalStat(TagEnum statName)
    {
        int accumulation = 0;
        TagEnum chargeTag = TagEnum.none;

        accumulation += this.m_stats.Get(statName);

        if (Main.GetInstance().IsAtPeacefulHome())
        {
            if (statName == TagEnum.GOLD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.gold_store))
                {
                    accumulation += entity.GetResourceAvailable(statName);
                }
            }
            else if (statName == TagEnum.FOOD)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.food_store))
                {
                    accumulation += entity.GetResourceAvailable(statName);
                }
            }
            else if (statName == TagEnum.OIL)
            {
                foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.oil_store))
                {
                    accumulation += entity.GetResourceAvailable(statName);
                }
            }
            else if(CollectibleConfig.Get(statName) != null && KnapsackAPI.Instance.GetOneBagGoods(statName, false) != null)
            {
                accumulation += KnapsackAPI.Instance.GetOneBagGoods(statName, false).num;
            }

            if (statName == TagEnum.GOLD || statName == TagEnum.FOOD || statName == TagEnum.OIL)
            {
                chargeTag = (TagEnum)Enum.Parse(typeof(TagEnum), "charge_" + statName.ToString().ToLower());
                accumulation += this.m_stats.Get(chargeTag);
            }
        }
        else
        {
            if (statName == TagEnum.GOLD)
            {
                accumulation += m_goldInStoragesAtHome + GetGoldLooted();
            }
            else if (statName == TagEnum.FOOD)
            {
                accumulation += m_foodInStoragesAtHome + GetFoodLooted();
            }
            else if (statName == TagEnum.OIL)
            {
                accumulation += m_oilInStoragesAtHome + GetOilLooted();
            }

            if (statName == GlobalVars.nextMatchCostKey)
            {
                accumulation -= battleConsumptionHistory.findNextMatchCost;
            }
        }


        // A server deal fills in only while the total is below 1: with a stat of 0 and a deal of 1
        // this returns 1, and once the stat itself is 1 the deal is ignored.
        if (m_serverDeals.ContainsKey(statName))
        {
            if (accumulation < 1)
            {
                accumulation += m_serverDeals[statName].Get(ref serverStarterCoefficients);
            }
        }

        // Server crowns are added only to the GEMS total.
        if (statName == TagEnum.GEMS)
        {
            accumulation += m_serverCrowns.Get(ref serverCrownCoefficients);
        }

        return accumulation;
    }

    /// <summary>
    /// Sets the start time to now on first call, so the first result is 0.
    /// </summary>
    public double GetTotalTimePlayed()
    {
        if (GetInitialStartTime() == 0)
        {
            SetInitialStartTime(Main.getTime());
        }

        return Main.getTime() - GetInitialStartTime();
    }

    private int GetTradeGoodLooted(TagEnum key)
    {
        if (m_tradeGoodsLooted.ContainsKey(key))
        {
            return m_tradeGoodsLooted[key];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Level of a troop type, cached per type. A general with a hero above level 0 takes the hero's
    /// level.
    /// </summary>
    public int GetTroopLevel(TagEnum troopType)
    {
        var levelTag = troopType;

        // If the troop type is general and the hero config exists, get it's level from the hero
        if (TroopConfig.GetType(troopType) == TagEnum.general && m_heros.GetHerosDic().ContainsKey(troopType) && m_heros.GetHerosDic()[troopType].Level > 0)
        {
            return m_heros.GetHerosDic()[troopType].Level;
        }

        if (!m_cachedTroopLevels.ContainsKey(levelTag))
        {
            var troopTypeString = Tag.GetStringFromTag(levelTag);
            // A troop with no level stat yet is given one: 1 for normal troops and event
            // mercenaries, or the local player's age minus 4 (at least 1) for other event troops,
            // so age 7 gives 3.
            if (GetTotalStat(Tag.GetTagFromString(troopTypeString + "_level")) == 0)
            {
                // this is for the event troops
                if (!troopTypeString.Contains("event") || (troopTypeString.Contains("event") && troopTypeString.Contains("merc")))
                {
                    m_stats.Set(Tag.GetTagFromString(troopTypeString + "_level"), 1);
                }
                else
                {
                    m_stats.Set(Tag.GetTagFromString(troopTypeString + "_level"), Mathf.Max(1, Main.GetInstance().pm.GetAge() - 4));
                }
            }
            m_cachedTroopLevels[levelTag] = GetTotalStat(Tag.GetTagFromString(troopTypeString + "_level"));
        }
        // A level above the config maximum is lowered only in the cache; the stat keeps the stored
        // value.
        if (m_cachedTroopLevels[levelTag] > TroopConfig.GetMaxLevel(levelTag))
        {
            DBG.Log("Tried to load level " + m_cachedTroopLevels[levelTag] + " " + Tag.GetStringFromTag(levelTag) + ", but max level is " + TroopConfig.GetMaxLevel(levelTag), DBG.LogSeverity.ERROR);
            m_cachedTroopLevels[levelTag] = TroopConfig.GetMaxLevel(levelTag);
        }
        // A negative level is set back to 1 in both the stat and the cache.
        if (m_cachedTroopLevels[levelTag] < 0)
        {
            m_stats.Set(Tag.GetTagFromString(Tag.GetStringFromTag(levelTag) + "_level"), 1);
            m_cachedTroopLevels[levelTag] = 1;
        }
        return m_cachedTroopLevels[levelTag];
    }

    /// <summary>
    /// Reads the same "_level" stat as GetTroopLevel, cached separately and clamped to the maximum
    /// stage instead.
    /// </summary>
    public int GetTroopStage(TagEnum troopType)
    {
        var levelTag = troopType;

        if (!m_cachedTroopStages.ContainsKey(levelTag))
        {
            var troopTypeString = Tag.GetStringFromTag(levelTag);
            m_cachedTroopStages[levelTag] = GetTotalStat(Tag.GetTagFromString(troopTypeString + "_level"));
        }
        if (m_cachedTroopStages[levelTag] > TroopConfig.GetMaxStage(levelTag))
        {
            DBG.Log("Tried to load stage " + m_cachedTroopStages[levelTag] + " " + Tag.GetStringFromTag(levelTag) + ", but max stage is " + TroopConfig.GetMaxStage(levelTag), DBG.LogSeverity.ERROR);
            m_cachedTroopStages[levelTag] = TroopConfig.GetMaxStage(levelTag);
        }
        if (m_cachedTroopStages[levelTag] < 0)
        {
            m_stats.Set(Tag.GetTagFromString(Tag.GetStringFromTag(levelTag) + "_level"), 1);
            m_cachedTroopStages[levelTag] = 1;
        }
        return m_cachedTroopStages[levelTag];
    }

    public double GetTroopRequestTimeRemaining()
    {
        // The cooldown is in minutes: with troopRequestCooldown 10 and 450 elapsed this gives 600
        // - 450 = 150; it goes negative once the cooldown has run out.
        return 60 * GlobalVars.troopRequestCooldown - (Main.getTime() - m_lastTroopRequestTime);
    }

    public int GetUnseenAttackHistories()
    {
        return m_unseenAttackHistories;
    }

    public int GetUnseenBattleNotifs()
    {
        return m_unseenBattleNotifs;
    }

    public int GetUnseenDefenseHistories()
    {
        return m_unseenDefenseHistories;
    }

    public bool GetWorldWarPreference()
    {
        return m_warPreference;
    }

    /// <summary>
    /// Width of the current level's XP band: thresholds 100 and 250 give 150. Returns 0 at max
    /// level.
    /// </summary>
    public int GetXPForNextLevel()
    {
        var curLevel = GetLevel();
        if (PlayerIsMaxLevel())
        {
            return 0;
        }
        return m_totalXPForLevel[curLevel + 1] - m_totalXPForLevel[curLevel];
    }

    /// <summary>
    /// XP earned past the current level's threshold: 180 XP with a threshold of 100 gives 80.
    /// </summary>
    public int GetXPTowardsNextLevel()
    {
        return GetTotalStat(TagEnum.XP) - m_totalXPForLevel[GetLevel()];
    }

    /// <summary>
    /// Adds one boost, creating the fuzzed entry on first use.
    /// </summary>
    public void GiveBoost(TagEnum type)
    {
        if (m_boostInventory.ContainsKey(type))
        {
            m_boostInventory[type].Add(ref BoostHelper.boostInventoryCoefficients, 1);
        }
        else
        {
            m_boostInventory[type] = FuzzedInt.Create(ref BoostHelper.boostInventoryCoefficients, 1);
        }
    }

    public bool HasBeenLoaded()
    {
        return m_loadComplete;
    }

    public bool HasBoost(TagEnum type)
    {
        return m_boostInventory.ContainsKey(type) && m_boostInventory[type].Get(ref BoostHelper.boostInventoryCoefficients) > 0;
    }

    /// <summary>
    /// Away from home the answer comes from the snapshot; at home from the owned town hall, then
    /// the owned alliance gate, and false with a log if neither belongs to this model.
    /// </summary>
    public bool HasDonatedTroops2()
    {
        if (!Main.GetInstance().IsAtPeacefulHome())
        {
            return m_donatedTroopsAtHome != null ? m_donatedTroopsAtHome.Count > 0 : false;
        }

        EntityController townHall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
        var allianceGate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);

        if (townHall != null && townHall.pm == this)
        {
            return townHall.HasDonatedTroops();
        }
        else if (allianceGate != null && allianceGate.pm == this)
        {
            return allianceGate.HasDonatedTroops();
        }
        else
        {
            DBG.Log("Unable to find townhall for donated troops", DBG.LogSeverity.ERROR);
            return false;
        }
    }

    /// <summary>
    /// Based only on the attrib key, which TryClearNationBonus and TryClearDesiredNationBonus
    /// remove.
    /// </summary>
    public bool HasSelectedDesiredNation()
    {
        return attribs.attribs.ContainsKey(ATTRIB_DESIRED_NATION);
    }

    public bool HasSelectedNation()
    {
        if (GetNation() == TagEnum.DEFAULT)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Highest level with a count above zero, or -1 when none is held.
    /// </summary>
    public int HighestLevelFromStash(string type)
    {
		int level = -1;
		if (m_stash.ContainsKey(type))
		{
			Dictionary<int, int> typeStash = m_stash[type];
			foreach (int l in typeStash.Keys)
			{
				if (typeStash[l] > 0)
				{
					if (l > level)
					{
						level = l;
					}
				}
			}
		}
		return level;
    }

    public void IncrementUnseenAttackHistories()
    {
        m_unseenAttackHistories++;
    }

    public void IncrementUnseenBattleNotifs()
    {
        m_unseenBattleNotifs++;
    }

    public void IncrementUnseenDefenseHistories()
    {
        m_unseenDefenseHistories++;
    }

    /// <summary>
    /// Also zeroes the time warp total.
    /// </summary>
    public void InitStartTime()
    {
        SetInitialStartTime(Main.getTime());
        m_stats.Set(TagEnum.time_warp_time, 0);
    }

    /// <summary>
    /// Only -1 counts as outside; GetClanId2 returns 0 for unreadable text.
    /// </summary>
    public bool IsInAlliance()
    {
        return GetClanId2() != -1;
    }

    /// <summary>
    /// Reads the local player's stat, not this model's.
    /// </summary>
    public bool IsInFTUE()
    {
        return Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) == 0;
    }

    public bool IsTroopUnlocked(TagEnum troopType)
    {
        string troopTypeString = Tag.GetStringFromTag(troopType);
        return GetTotalStat(Tag.GetTagFromString(troopTypeString + "_unlocked")) > 0;
    }

    [LuaCallCSharp]
    public void JoinAlliance(int allianceId, string message, System.Action<bool> OnComplete)
    {
		Main.GetInstance().GetServer().AddAllianceMember(allianceId, message, delegate(bool success)
        {
            if (success)
            {
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        });
    }

    [LuaCallCSharp]
    public void LeaveAlliance(System.Action<bool> OnComplete)
    {
        int clanId = GetClanId2();

        int actorId = GetPlayerID().id;
        PlayerID playerId = new PlayerID
        {
            id = actorId,
            name = String.Empty
        };

        if (Alliance != null)
        {
            Analytics.GetEvent<AllianceUserEvent>().Leave(Alliance.clanId);
        }
        else
        {
            Analytics.GetEvent<AllianceUserEvent>().Leave(clanId);
        }

        Main.GetInstance().GetServer().LeaveAlliance(clanId, playerId, delegate(bool success)
        {
            if (success)
            {
                // Chat is stopped and restarted before the alliance id is cleared; SetClanId2 then
                // saves the model with id -1.
                EndChatUpdates();
                WinMgr.GetInstance().HideAndResetUnseenClanChatNotifcation();
                Main.GetInstance().RestartChat();

                SetClanId2(-1);
                SetAllianceNameAndCrest(string.Empty, 0);
                GlobalVars.createdAlliance = 0;
                this.Alliance = null;
                m_allianceRank = AllianceRank.ALLY;

                OnComplete(success);
            }
            else
            {
                OnComplete(false);
            }
        });
    }

    /// <summary>
    /// Fills the Alliance object from server data, and writes its name and crest into attribs only
    /// when either attrib is missing, saving right away in that case.
    /// </summary>
    public void LoadAlliance(System.Object obj)
    {
        var allianceData = obj as Dictionary<string, object>;

        if (this.Alliance == null)
        {
            this.Alliance = new Clan2();
        }
        this.Alliance.LoadData(allianceData);

        if (!attribs.attribs.ContainsKey(ATTRIB_ALLIANCE_NAME) || !attribs.attribs.ContainsKey(ATTRIB_ALLIANCE_CREST))
        {
            attribs.attribs[ATTRIB_ALLIANCE_NAME] = Util.TotallyEscape(this.Alliance.clanName);
            attribs.attribs[ATTRIB_ALLIANCE_CREST] = this.Alliance.crest.ToString();

            Main.GetInstance().SavePlayerModel();
        }
    }

    /// <summary>
    /// Rebuilds the model from a save dictionary; it starts from PlayerModelReset, so any field
    /// missing from the data keeps its reset value.
    /// </summary>
    public void LoadData(System.Object objData)
    {
        this.PlayerModelReset();

        var data = objData as Dictionary<string, object>;

        // Set before reading, so a save triggered while loading (for example by SimAdd or
        // LoadAlliance) does not throw.
        m_loadComplete = true;

        m_stats.LoadObject(data["stats"]);
        if (m_stats.Get(TagEnum.force_splunk_log) > 0)
        {
            GlobalVars.WriteToSplunk = true;
        }
        if (m_stats.Get(TagEnum.force_disable_idle) > 0)
        {
            GlobalVars.ForceDisableIdle = true;
        }
        // Port old state
        int oldGoldStat = m_stats.Get(TagEnum.GOLD);
        // Older saves kept GOLD, FOOD and OIL as plain stats; each value is moved into the stores
        // through SimAdd and the stat is then zeroed.
        if (oldGoldStat > 0)
        {
            SimAdd(TagEnum.GOLD, oldGoldStat);
            m_stats.Set(TagEnum.GOLD, 0);
        }

        int oldFoodStat = m_stats.Get(TagEnum.FOOD);
        if (oldFoodStat > 0)
        {
            SimAdd(TagEnum.FOOD, oldFoodStat);
            m_stats.Set(TagEnum.FOOD, 0);
        }

        int oldOilStat = m_stats.Get(TagEnum.OIL);
        if (oldOilStat > 0)
        {
            SimAdd(TagEnum.OIL, oldOilStat);
            m_stats.Set(TagEnum.OIL, 0);
        }

        // Done porting

        attribs.LoadData(data["attribs"]);

        string nationString;

        // Legacy support. Converted nation, desired nation strings to tags.
        attribs.attribs.TryGetValue(ATTRIB_NATION, out nationString);
        // The nation name is looked up in upper case, and a tag value of 0 falls back to DEFAULT.
        m_nation = Tag.GetTagFromString(nationString.ToUpper());

        if ((int)m_nation == 0)
        {
            m_nation = TagEnum.DEFAULT;
        }

        string desiredNationString;
        attribs.attribs.TryGetValue(ATTRIB_DESIRED_NATION, out desiredNationString);
        // A missing desired nation becomes NULL, not DEFAULT; LoadNonPersistentNationBonuses
        // treats both as unset.
        m_desiredNation = desiredNationString != null ? Tag.GetTagFromString(desiredNationString) : TagEnum.NULL;


        // PlayerModelReset cleared m_spellDataLoaded above, so spell data is read here unless
        // already loaded earlier in this call.
        LoadSpellData(data);

        if (data.ContainsKey("m_tollCollectTimes") && data["m_tollCollectTimes"] != null)
        {
            // Toll times are read only when they arrive as double[]; any other shape leaves the
            // list empty.
            if (data["m_tollCollectTimes"] is double[])
            {
                foreach (double time in (data["m_tollCollectTimes"] as double[]))
                {
                    m_tollCollectTimes.Add(FuzzedLong.Create(ref TollMgr.roadTimeCoefficients, (Int64)time));
                }
            }
        }

        if (data.ContainsKey("m_leagueBoatLastSpawnTime"))
        {
            m_leagueBoatLastSpawnTime = Convert.ToDouble(data["m_leagueBoatLastSpawnTime"]);
        }

        if (data.ContainsKey("m_league"))
        {
            m_league.LoadObject(data["m_league"]);
        }

        if (data.ContainsKey("m_pid"))
        {
            m_pid.LoadObject(data["m_pid"]);
        }

        if (data.ContainsKey("m_heros"))
        {
            m_heros.LoadObject(data["m_heros"]);
        }
        // Runs even when no hero data was saved.
        m_heros.CheckHeroUpgrade();

        if (data.ContainsKey("m_attackBlessings"))
        {
            if (m_attackBlessings == null)
            {
                m_attackBlessings = new List<TagEnum>();
            }

            // Blessings are appended to the existing list and only read when stored as a string
            // array.
            if (data["m_attackBlessings"] is string[])
            {
                var strArr = data["m_attackBlessings"] as string[];
                foreach (var str in strArr)
                {
                    m_attackBlessings.Add(Tag.GetTagFromString(str));
                }
            }
        }

        // Network preferences are kept only when this model is not the local player.
        if (data.ContainsKey("networks") && Main.GetInstance().pm.id.id == id.id)
        {

        }
        else
        {
            if (data.ContainsKey("networks"))
            {
                networkPreferences = new Dictionary<string, object>();
                var networks = data["networks"] as Dictionary<string, object>;
                foreach (var social in networks)
                {
                    networkPreferences.Add(social.Key, social.Value);
                }
            }
        }

        if (data.ContainsKey("stash"))
        {
            var loadStash = data["stash"] as Dictionary<string, object>;
            foreach (var type in loadStash.Keys)
            {
                var typeStash = loadStash[type] as Dictionary<string, object>;
                m_stash[type] = new Dictionary<int, int>();
                foreach (var lv in typeStash.Keys)
                {
                    // Level keys are stored as strings and parsed to int; counts must be boxed
                    // ints for the cast.
                    m_stash[type][int.Parse(lv)] = (int)typeStash[lv];
                }
            }
        }

        if (data.ContainsKey("m_lifetimeQuestStatResetPoints"))
        {
            var lqsElapsedPoints = data["m_lifetimeQuestStatResetPoints"] as Dictionary<string, object>;
            foreach (var statName in lqsElapsedPoints)
            {
                var name = Tag.GetTagFromString(statName.Key);
                m_lifetimeQuestStatResetPoints[name] = (int)statName.Value;
            }
        }

        if (data.ContainsKey("name"))
        {
            id.name = Util.TotallyUnEscape(data["name"] as string);
        }

        if (data.ContainsKey("id"))
        {
            id.id = (int)data["id"];
        }
        if (data.ContainsKey("m_marbleBags"))
        {
            var bagsSave = data["m_marbleBags"] as Dictionary<string, object>;

            foreach (string bagKey in bagsSave.Keys)
            {
                // Each saved bag replaces any bag already held under the same key.
                m_marbleBags[Tag.GetTagFromString(bagKey)] = new MarbleBag();

                m_marbleBags[Tag.GetTagFromString(bagKey)].LoadData(bagsSave[bagKey]);
            }
        }

        if (data.ContainsKey("lifetimeQuestStats"))
        {
            m_lifetimeQuestStats.LoadObject(data["lifetimeQuestStats"]);
        }
        if (data.ContainsKey("m_playerLevel"))
        {
            this.m_playerLevel = (int)data["m_playerLevel"];
        }
        if (data.ContainsKey("m_boostInventory") && data["m_boostInventory"] != null)
        {
            Dictionary<string, object> freemiumInventory = data["m_boostInventory"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kv in freemiumInventory)
            {
                m_boostInventory[Tag.GetTagFromString(kv.Key)] = FuzzedInt.Create(ref BoostHelper.boostInventoryCoefficients, (int)kv.Value);
            }
        }
        if (data.ContainsKey("m_unseenDefenseHistories"))
        {
            m_unseenDefenseHistories = (int)data["m_unseenDefenseHistories"];
        }
        if (data.ContainsKey("m_unseenAttackHistories"))
        {
            m_unseenAttackHistories = (int)data["m_unseenAttackHistories"];
        }
        if (data.ContainsKey("m_unseenBattleNotifs"))
        {
            m_unseenBattleNotifs = Convert.ToInt32(data["m_unseenBattleNotifs"]);
        }

        if (attribs.attribs.ContainsKey(ATTRIB_CURRENT_STORE_TAB))
        {
            SetStoreTab(attribs.attribs[ATTRIB_CURRENT_STORE_TAB]);
        }

        if (attribs.attribs.ContainsKey(ATTRIB_LAST_TROOP_REQUEST_TIME))
        {
            m_lastTroopRequestTime = double.Parse(attribs.attribs[ATTRIB_LAST_TROOP_REQUEST_TIME]);
        }

        if (data.ContainsKey("battleConsumptionHistory"))
        {
            battleConsumptionHistory.LoadObject(data["battleConsumptionHistory"]);
        }

        if (attribs.attribs.ContainsKey(ATTRIB_LAST_MESSAGE_SEEN_TIME))
        {
            m_lastMessageSeenTime = double.Parse(attribs.attribs[ATTRIB_LAST_MESSAGE_SEEN_TIME]);
        }

        if (attribs.attribs.ContainsKey(ATTRIB_LAST_MAIL_SEEN_TIME))
        {
            m_lastMailSeenTime = double.Parse(attribs.attribs[ATTRIB_LAST_MAIL_SEEN_TIME]);
        }

        if (data.ContainsKey("m_currentBaseLayout"))
        {
            m_currentBaseLayout = Convert.ToInt32(data["m_currentBaseLayout"]);
        }

        if (data.ContainsKey("m_currentWorldWarLayout"))
        {
            m_currentWorldWarLayout = Convert.ToInt32(data["m_currentWorldWarLayout"]);
        }

        if (data.ContainsKey("specialDealIndex"))
        {
            m_currentSpecialDealIndex = (int)data["specialDealIndex"];
        }

        if (data.ContainsKey("specialDealExpireTime"))
        {
            m_currentSpecialDealExpireTime = Convert.ToDouble(data["specialDealExpireTime"]);
        }

        if (data.ContainsKey("lastPickNameTime"))
        {
            m_lastPickNameSecond = Convert.ToDouble(data["lastPickNameTime"]);
        }

        if (data.ContainsKey("specialDealCooldownTimes") && data["specialDealCooldownTimes"] != null)
        {
            var infoData = data["specialDealCooldownTimes"] as Dictionary<string, object>;
            foreach (var info in infoData)
            {
                var dealId = System.Convert.ToInt32(info.Key);
                m_specialDealCooldownTimes[dealId] = Convert.ToDouble(info.Value);
            }
        }

        // Only the local player loads equipment into the manager; for anyone else the raw data is
        // parked in OtherEquipments, or cleared when missing.
        if (this == Main.GetInstance().pm)
        {
            if (data.ContainsKey("equipments") && data["equipments"] != null)
            {
                EquipmentSystem.EquipmentManger.GetInstance.LoadModeObject(data["equipments"]);
                DBG.Log("has equipments >>> Load", DBG.LogSeverity.SEVERE);
            }
            else
            {
                EquipmentSystem.EquipmentManger.GetInstance.Reset();
                DBG.Log("not equipments >>> Load", DBG.LogSeverity.SEVERE);

            }
        }
        else
        {
            DBG.Log("not current player >>> Load", DBG.LogSeverity.SEVERE);
            if (data.ContainsKey("equipments") && data["equipments"] != null)
            {
                EquipmentSystem.EquipmentManger.GetInstance.OtherEquipments = data["equipments"];
                DBG.Log("other has equipments >>> Load", DBG.LogSeverity.SEVERE);
            }
            else
            {
                EquipmentSystem.EquipmentManger.GetInstance.OtherEquipments = null;
                DBG.Log("other not equipments >>> Load", DBG.LogSeverity.SEVERE);
            }
        }

        if (data.ContainsKey("m_summon"))
        {
            m_summon.LoadObject(data["m_summon"]);
        }

        // World-war defenders are loaded only in a replay, and entries whose troop type is NULL
        // are dropped.
        if (Main.GetInstance().IsInReplay() && data.ContainsKey("m_donatedWorldWarDefenders") && data["m_donatedWorldWarDefenders"] is Dictionary<string, object>[])
        {
            List<TroopModel> donatedDefs = new List<TroopModel>();
            foreach (Dictionary<string, object> troop in (data["m_donatedWorldWarDefenders"] as Dictionary<string, object>[]))
            {
                TroopModel model = new TroopModel();
                model.LoadObject(troop);

                if (model.troopType != TagEnum.NULL)
                {
                    donatedDefs.Add(model);
                }
            }
            WorldWarSetDonatedDefenders(donatedDefs);
        }

        // Saves without a start time get the current time and a zero warp time.
        if (GetInitialStartTime() == 0)
        {
            InitStartTime();
        }

        // The level and stage caches are cleared after the stats load, or levels and stages read
        // before the load would stay in use.
        m_cachedTroopLevels.Clear();
        m_cachedTroopStages.Clear();

        if (this == Main.GetInstance().pm)
        {
            // Music for the local player depends on whether the first tutorial is finished.
            AudioMgr.Stream((Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED)>0) ? TagEnum.baiyunyouyun : TagEnum.ani);
        }
		// We were loaded so the player is not reconnected.
		GlobalVars.isReconnected = false;
    }

    /// <summary>
    /// Only GEMS entries are taken from the legacy inventory, each quantity parsed from its string
    /// and added through SimAdd.
    /// </summary>
    public void LoadLegacyInventory(System.Object obj)
    {
        var inventory = obj as Dictionary<string, object>[];

        foreach (var inventoryEntry in inventory)
        {
            var tag = Tag.GetTagFromString(inventoryEntry["type"] as string);
            if (tag == TagEnum.GEMS)
            {
                this.SimAdd(tag, int.Parse((string)inventoryEntry["quantity"]));
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(tag, int.Parse((string)inventoryEntry["quantity"]), BgAnalysis.GETRESON.NONE);
            }
        }
    }

    /// <summary>
    /// The desired nation's bonuses are applied when one is set (neither NULL nor DEFAULT);
    /// otherwise those of the current nation.
    /// </summary>
    public void LoadNonPersistentNationBonuses()
    {
        TagEnum desiredNation = GetDesiredNation();
        TagEnum currentNation = GetNation();
        if (desiredNation != TagEnum.NULL && desiredNation != TagEnum.DEFAULT)
        {
            ProcessNonPersistentNationDelta(desiredNation);
        }
        else
        {
            ProcessNonPersistentNationDelta(currentNation);
        }
    }
    
    /// <summary>
    /// Overwrites only GEMS and STAT_STARTER_PACK_PURCHASED, and only when they arrive as boxed
    /// ints; other purchase data is ignored.
    /// </summary>
    public void LoadPurchaseData(System.Object objData)
    {
		object tempObj;
        (objData as Dictionary<string, object>).TryGetValue("stats", out tempObj);

        if (tempObj != null)
        {
            object valTemp, valTemp1;
            var data = tempObj as Dictionary<string, object>;
            data.TryGetValue("GEMS", out valTemp);
            if (valTemp != null && valTemp is int)
            {
                int val = (int)valTemp;
                m_stats.Set(TagEnum.GEMS, val);
            }

            data.TryGetValue("STAT_STARTER_PACK_PURCHASED", out valTemp1);
            if (valTemp1 != null && valTemp1 is int)
            {
                int val1 = (int)valTemp1;
                m_stats.Set(TagEnum.STAT_STARTER_PACK_PURCHASED, val1);
            }
        }
    }

    public void LoadSpellData(System.Object data)
    {
        // Don't reload data if the state has already loaded;
        // when running a combat test we want to use the persistent data rather than
        // loading from the asset.
        if (m_spellDataLoaded && !GlobalVars.isDoingCombatTest)
        {
            return;
        }

        var priData = data as Dictionary<string, object>;
        if (priData != null)
        {
            // Spell inventory
            if (priData.ContainsKey("m_spellInventory") && priData["m_spellInventory"] != null)
            {
                var spellStuff = priData["m_spellInventory"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> kv in spellStuff)
                {
                    m_spellInventory[Tag.GetTagFromString(kv.Key)] = FuzzedInt.Create(ref SpellMgr.spellCountCoefficients, (int)kv.Value);
                }
                // The loaded flag is set only when an inventory was present, so data with levels
                // alone can be read again.
                m_spellDataLoaded = true;
            }
            
            // Spell levels
            if (priData.ContainsKey("m_spellLevels") && priData["m_spellLevels"] != null)
            {
                var spellTypes = priData["m_spellLevels"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> kv in spellTypes)
                {
                    var tag = Tag.GetTagFromString(kv.Key);
                    var config = SpellConfig.Get(tag);
                    if (config != null)
                    {
                        var spellLevel = (int)kv.Value;
                        var maxLevel = config.GetMaxLevel();
                        // Saved levels are clamped to the spell's maximum: 12 with a maximum of 10
                        // is stored as 10. Spells without a config are skipped.
                        spellLevel = Math.Min(spellLevel, maxLevel);
                        m_spellLevels[tag] = FuzzedInt.Create(ref SpellMgr.spellLevelCoefficients, spellLevel);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The accumulated cost is taken off the total by GetTotalStat while away and subtracted for
    /// real in ProcessBattleConsumptionHistory.
    /// </summary>
    public void OnFindNextMatch(int amount)
    {
        if (!Main.GetInstance().IsInReplay())
        {
            battleConsumptionHistory.findNextMatchCost += amount;
        }

        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Counts loot for the running battle. The raw amount goes into the session counter that
    /// GetTotalStat reads; outside a replay it is also written to the battle history and, for
    /// storage loot, to the stored-loot totals.
    /// </summary>
    public void OnResourceLooted(TagEnum statName, int amount, bool isStorage = false)
    {
        if (statName == TagEnum.GOLD)
        {
            m_goldLooted += amount;
            if (!Main.GetInstance().IsInReplay())
            {
                battleConsumptionHistory.goldLooted += amount;
                if (isStorage)
                {
                    battleConsumptionHistory.storedGoldLooted += amount;
                }
            }
        }
        else if (statName == TagEnum.FOOD)
        {
            m_foodLooted += amount;
            if (!Main.GetInstance().IsInReplay())
            {
                battleConsumptionHistory.foodLooted += amount;
                if (isStorage)
                {
                    battleConsumptionHistory.storedFoodLooted += amount;
                }
            }
        }
        else if (statName == TagEnum.OIL)
        {
            m_oilLooted += amount;
            if (!Main.GetInstance().IsInReplay())
            {
                battleConsumptionHistory.oilLooted += amount;
                if (isStorage)
                {
                    battleConsumptionHistory.storedOilLooted += amount;
                }
            }
        }
        else // Trade Goods
        {
            if (m_tradeGoodsLooted.ContainsKey(statName))
            {
                m_tradeGoodsLooted[statName] += amount;
            }
            else
            {
                m_tradeGoodsLooted[statName] = amount;
            }
            if (!Main.GetInstance().IsInReplay())
            {
                battleConsumptionHistory.UpdateTradeGoodsLooted(statName, amount);
            }
        }

        // A single-player attack also saves campaign progress after each loot event.
        if (Main.GetInstance().IsInSinglePlayerAttack())
        {
            Main.GetInstance().battleMgr.SaveCampaignData();
        }

        if (!Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().SavePlayerModel();
        }
    }

    public void OnSpellCast(TagEnum spell)
    {
        if (!Main.GetInstance().IsInReplay())
        {
            battleConsumptionHistory.UpdateSpellConsumption(spell);
            Main.GetInstance().SavePlayerModel();
        }
    }

    public void OnTroopDeployed(TagEnum troop)
    {
        if (!Main.GetInstance().IsInReplay())
        {
            battleConsumptionHistory.UpdateTroopConsumption(troop);
        }

        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// True from level MAX_LEVEL - 1, the highest level GetLevel can return: with MAX_LEVEL 61,
    /// level 60 gives 61 &gt;= 61.
    /// </summary>
    public bool PlayerIsMaxLevel()
    {
        return GetLevel() + 1 >= PlayerModel.MAX_LEVEL;
    }

    /// <summary>
    /// Returns the model to an empty new-player state. Nation bonuses are cleared before
    /// m_stats.Reset so their subtractions apply to the old stats, and the soldier unlock comes
    /// after the reset so it survives.
    /// </summary>
    public void PlayerModelReset()
    {
        m_spellDataLoaded = false;
        m_spellLevels.Clear();
        m_spellInventory.Clear();
        ResetUniqueIdCounter();
        m_tollCollectTimes.Clear();
        m_serverDeals.Clear();

        // Master stats
        ClearNationBonuses(true, true);
        m_stats.Reset();
        m_stats.Set(TagEnum.time_warp_time, 0);
        m_lifetimeQuestStats.Reset();
        m_lifetimeQuestStatResetPoints.Clear();

        // Attribs
        attribs.attribs[ATTRIB_ALLIANCE_ID] = "-1";
        attribs.attribs["AGE"] = "1";
        attribs.attribs["STARTED_AGE"] = "1";
        attribs.attribs[ATTRIB_NATION] = "default";
        attribs.attribs[ATTRIB_CURRENT_STORE_TAB] = "treasure";
        attribs.attribs["sdkStartTime"] = "0";
        attribs.attribs["sendSdkQuest"] = "false";
        attribs.attribs["currentPurchaseItem"] = "null";
        attribs.attribs["currentStoreTab"] = "null";
        attribs.attribs["CurrentPurchaseState"] = "None";
        // Stash
        m_stash.Clear();

        // Marble bags
        m_marbleBags.Clear();

        // Player Level
        m_playerLevel = 0;

        // Unlocked Troops
        UnlockTroop(TagEnum.soldier);

        m_boostInventory.Clear();

        // After a reset GetSaveData throws until LoadData runs again.
        m_loadComplete = false;
        m_allianceRank = AllianceRank.ALLY;
        m_leaveAllianceState = false;
        m_warPreference = false;
        m_unseenDefenseHistories = 0;
        m_unseenAttackHistories = 0;
        m_unseenBattleNotifs = 0;

        m_leagueBoatLastSpawnTime = 0;
        m_league.Reset();

        m_currentBaseLayout = 0;
        m_currentWorldWarLayout = 0;

        m_summon.Reset();

        ClearCloudChunk();
    }

	/// <summary>
	/// Shows one fetched chat batch: advances the poll cursor to the last message's time, adds the
	/// messages to the window and chatMessages, applies troop and speed-up fulfilments, then
	/// updates fulfilment counters and deletions.
	/// </summary>
	private void ProcessAllMessages(AllNewMessages allmessages)
	{
        if (allmessages.messages.Count > 0)
        {
            lastMessageSeenTime = allmessages.messages[allmessages.messages.Count - 1].GetMessage().time;
        }

        ChatWinController chat = null;
        chat = WinMgr.GetInstance().chatWin;

		chat.AddMessages(allmessages.messages);
        // chatMessages must already exist; StartChatUpdates sets it in its InitChat callback.
        chatMessages.AddRange(allmessages.messages);

		ProcessTroops(allmessages);

		Dictionary<string, ChatWinController.FulfillmentUpdate> fulfillmentMap = new Dictionary<string, ChatWinController.FulfillmentUpdate>();
		foreach (var f in allmessages.fulfillmentUpdates)
		{
			Dictionary<string, object> fulfillmentUpdate = (Dictionary<string, object>)f;
			string messageKey = (string)fulfillmentUpdate["messageKey"];
			int amount = int.Parse(fulfillmentUpdate["amount"].ToString());
			object userFulfilledObj;
			fulfillmentUpdate.TryGetValue("userFulfilled", out userFulfilledObj);
			Dictionary<string, object> userFulfilled = userFulfilledObj as Dictionary<string, object>;
			string playerIdString = id.id.ToString();
			// This player's own contribution is looked up by its id as a string key in
			// userFulfilled.
			int fulfilledSoFar = userFulfilled.ContainsKey(playerIdString) ? int.Parse(userFulfilled[playerIdString] as string) : 0;
			ChatWinController.FulfillmentUpdate chatFulfillmentUpdate = new ChatWinController.FulfillmentUpdate(amount, fulfilledSoFar);
			// Only the first update per message key is kept.
			if (!fulfillmentMap.ContainsKey(messageKey))
			{
				fulfillmentMap.Add(messageKey, chatFulfillmentUpdate);
			}
		}
		chat.UpdateFulfillmentMessages(fulfillmentMap);

		List<string> fulfillmentDeletions = new List<string>();
		foreach (object deletion in allmessages.fulfillmentDeletions)
		{
			fulfillmentDeletions.Add((string)deletion);
		}
		chat.DeleteFufillmentMessages(fulfillmentDeletions);
	}

    public bool IsSpellUnLock(TagEnum _hero, TagEnum _spell)
    {
        return m_heros.IsSpellUnLock(_hero, _spell);
    }

    public int GetHeroSpellLevel(TagEnum _hero, TagEnum _spell)
    {
        return m_heros.GetHeroSpellLevel(_hero, _spell);
    }

    /// <summary>
    /// Applies the tech pairs of one spell level as non-persistent stats.
    /// </summary>
    public void AddLevelTeach(TagEnum _spellId, int _level)
    {
        SpellLevelConfig spellLevel = SpellConfig.Get(_spellId).GetSpellLevel(_level);
        List<SimpleKeyPair> techs = spellLevel.tech;
        for (int i = 0; i < techs.Count; ++i)
        {
            AddNonPersistent(techs[i].Key, techs[i].Value);
        }
    }

    /// <summary>
    /// Applies the tech pairs GetTeachAdd gives for a spell up to a level; DownSpellAllTeach with
    /// the same level removes the same amounts.
    /// </summary>
    public void AddAllLevelTeach(TagEnum _spellId, int _level)
    {
        SpellConfig SpellCon = SpellConfig.Get(_spellId);
		List<SimpleKeyPair> techs = SpellCon.GetTeachAdd(_level);
        LtDebugObject.Instance.LogSpell(string.Format("ActiveSpell-spellId:{0}", _spellId));
        for (int i = 0; i < techs.Count; ++i)
        {
			AddNonPersistent(techs[i].Key, techs[i].Value);
        }
    }

    public void DownSpellAllTeach(TagEnum _spellId, int _level)
    {
        SpellConfig SpellCon = SpellConfig.Get(_spellId);
        List<SimpleKeyPair> techs = SpellCon.GetTeachAdd(_level);
        LtDebugObject.Instance.LogSpell(string.Format("DownSpell-spellId:{0}", _spellId));
        for (int i = 0; i < techs.Count; ++i)
        {
            SubtractNonPersistent(techs[i].Key, techs[i].Value);
        }
    }

	/// <summary>
	/// Applies a tech's non-persistent deltas; DeleteNonPersistentLevelDelta with the same id
	/// subtracts them again. An unknown id does nothing.
	/// </summary>
	public void ProcessNonPersistentLevelDelta(string techId)
	{
		if (Main.gameConfig.techs.ContainsKey(techId) && Main.gameConfig.techs[techId].nonPersistentDeltas != null)
		{
			foreach (var delta in Main.gameConfig.techs[techId].nonPersistentDeltas)
			{
                UnityEngine.Debug.Log("设置科技:" + delta.tag + " " +delta.GetAmount());
				AddNonPersistent(delta.tag, delta.GetAmount());
			}
		}
	}

	public void DeleteNonPersistentLevelDelta(string techId)
	{
		if (Main.gameConfig.techs.ContainsKey(techId) && Main.gameConfig.techs[techId].nonPersistentDeltas != null)
		{
			foreach (var delta in Main.gameConfig.techs[techId].nonPersistentDeltas)
			{
                UnityEngine.Debug.Log("删除科技:" + delta.tag + " " + delta.GetAmount());
				SubtractNonPersistent(delta.tag, delta.GetAmount());
			}
		}
	}

	/// <summary>
	/// Turns this player's fulfilment records from the server into local effects: troops donated to
	/// this player and speed-ups applied to its entities.
	/// </summary>
	public void ProcessTroops(AllNewMessages allmessages)
	{
		FulfillmentLists fulfillment = new FulfillmentLists
		{
			troopFulfillments = new List<TroopRequestFulfillmentModel>(),
			speedFulfillments = new List<EntitySpeedUpFulfillmentModel>()
		};

		foreach (string fulfillmentJson in allmessages.myFulfillments)
		{
			Dictionary<string, object> data = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(fulfillmentJson);

			// A record with an "entity" key is a speed-up; any other record is read as a troop
			// donation.
			if (data.ContainsKey("entity"))
			{
				EntitySpeedUpFulfillmentModel model = new EntitySpeedUpFulfillmentModel
				{
					fulfillerName = (string)data["name"],
					entity = int.Parse((string)data["entity"])
				};
				fulfillment.speedFulfillments.Add(model);
			}
			else
			{
				TroopRequestFulfillmentModel model = new TroopRequestFulfillmentModel
				{
					donaterName = (string)data["name"]
				};

				var nation = Tag.GetTagFromString((string)data[ATTRIB_NATION]);

				var level = int.Parse((string)data["level"]);
				var numTroops = int.Parse((string)data["numTroops"]);
				var type = Tag.GetTagFromString((string)data["troopType"]);

				var numDiff = 0;
				// numDiff is honoured only for heavytank and rangedsiege, the two types whose
				// donated count has a tech pop bonus removed.
				if (data.ContainsKey("numDiff"))
				{
					if (type == TagEnum.heavytank || type == TagEnum.rangedsiege)
					{
						numDiff = int.Parse((string)data["numDiff"]);
					}
				}

				List<Equipment> herosEquipmentList = null;
				var stage = 0;
				// Stage and equipment come from this player's own hero manager.
				GetHero().GetStageAndEquipment(type, ref stage, ref herosEquipmentList);

				model.troopModel = new TroopModel(type, level, nation, numTroops, stage, herosEquipmentList, numDiff);

				fulfillment.troopFulfillments.Add(model);
			}
		}

		foreach (TroopRequestFulfillmentModel model3 in fulfillment.troopFulfillments)
		{
			if (model3.troopModel.troopType != TagEnum.NULL)
			{
				// AddDonatedTroop2 still checks the pop and capacity and may refuse the troop, but
				// the donation message is shown either way.
				AddDonatedTroop2(model3.troopModel);
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trooprequest_donate"), Util.TotallyUnEscape(model3.donaterName), TroopConfig.GetDisplayName(model3.troopModel.troopType, model3.troopModel.nation, model3.troopModel.level)));
			}
			else
			{
                Debug.LogError("Get data form server -- troopType == TagEnum.NULL");
				DBG.Log("model3.troopModel.troopType == TagEnum.NULL", DBG.LogSeverity.WARN);
			}
		}

		foreach (EntitySpeedUpFulfillmentModel model4 in fulfillment.speedFulfillments)
		{
			// Entities not registered through RegisterObject are ignored.
			EntityController controller = GetObjectByUniqueId(model4.entity);

			if (controller != null)
			{
				controller.ApplyAllianceHelpSpeedup();
				controller.AddTend();
				Main.GetInstance().UpdateEntity(controller);
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("speedup_helped"), Util.TotallyUnEscape(model4.fulfillerName), controller.GetDisplayName()));
			}
		}
	}

	/// <summary>
	/// Processes the batch queued while chat was closed; the flag stops UpdateChat's callback from
	/// processing a new batch directly while the queue is being drained.
	/// </summary>
	public void ProcessAllMessagesQueue()
	{	
        isRefershProcessAllMessages = true;
		foreach (var message in m_allMessagesQueue)
		{
			ProcessAllMessages(message);
		}
        isRefershProcessAllMessages = false;

        m_allMessagesQueue.Clear();
    }

    /// <summary>
    /// Applies the recorded battle to the local player: loot with victory bonuses, the next-match
    /// cost, trade goods within capacity, league rewards and blessing uses, then resets the
    /// history.
    /// </summary>
    public void ProcessBattleConsumptionHistory()
    {
        // Called for another model it only logs and carries on.
        if (Main.GetInstance().pm != this)
        {
            DBG.Log("Trying to process battle consumption history of another player", DBG.LogSeverity.SEVERE);
        }

        if (battleConsumptionHistory.donatedTroopsConsumed)
        {
            ClearDonatedTroops2();
        }

        // Despite its name, searchCost holds the food looted.
        FuzzedInt searchCost = FuzzedInt.Create(ref PlayerModel.amountCoefficients, battleConsumptionHistory.foodLooted);
        FuzzedInt goldLooted = FuzzedInt.Create(ref PlayerModel.amountCoefficients, battleConsumptionHistory.goldLooted);
        FuzzedInt oilLooted = FuzzedInt.Create(ref PlayerModel.amountCoefficients, battleConsumptionHistory.oilLooted);
        Dictionary<string, object> tradeGoodsLooted = battleConsumptionHistory.tradeGoodsLooted;

        int defenderAge = battleConsumptionHistory.defenderAge;

        if (battleConsumptionHistory.foodBonus)
        {
            searchCost.Add(ref PlayerModel.amountCoefficients, GlobalVars.victoryFoodBonus(defenderAge));
        }

        if (battleConsumptionHistory.goldBonus)
        {
            goldLooted.Add(ref PlayerModel.amountCoefficients, GlobalVars.victoryGoldBonus(defenderAge));
        }

        if (battleConsumptionHistory.oilBonus)
        {
            oilLooted.Add(ref PlayerModel.amountCoefficients, GlobalVars.victoryOilBonus(defenderAge));
        }

        BattleMgr battleManager = Main.GetInstance().battleMgr;

        string battleResult = "disconnect";
        string opponentUid = "disconnect";
        string battleType = "disconnect";

        // Analytics events are sent only for valid battle data; the resource changes below are
        // applied in any case.
        if (battleManager.ValidBattleData())
        {
            battleResult = battleManager.GetVictoryCount() > 0 ? "won" : "lost";
            battleType = (battleManager.GetBattleState() == Main.GamePlayState.Attack_Multi_Player) ? "pvp" : "pve";
            opponentUid = (battleManager.GetBattleState() == Main.GamePlayState.Attack_Multi_Player) ?
                battleManager.GetDefenderModel().GetPlayerID().id.ToString() : battleManager.GetName();

            if (searchCost.Get(ref amountCoefficients) > 0)
            {
                var counter = GetTotalStat(TagEnum.FOOD);
                var cap = GetTotalMaxStat(TagEnum.FOOD);
                Analytics.Platform.EarnEvent(battleResult, "battle", opponentUid, TagEnum.FOOD, searchCost.Get(ref amountCoefficients), searchCost.Get(ref amountCoefficients), 0, 0, battleType, 0, 0, 1, counter, cap);

                int startCount = battleManager.GetStartingFood();
                int endCap = battleManager.GetFoodCap();
                Analytics.Platform.SpendEvent("lost", "battle", id.id.ToString(), TagEnum.FOOD, battleConsumptionHistory.storedFoodLooted, "pvp", 0, 1, startCount, endCap, battleManager.GetDefenderModel()); 
            }

            if (goldLooted.Get(ref amountCoefficients) > 0)
            {
                var counter = GetTotalStat(TagEnum.GOLD);
                var cap = GetTotalMaxStat(TagEnum.GOLD);
                Analytics.Platform.EarnEvent(battleResult, "battle", opponentUid, TagEnum.GOLD, goldLooted.Get(ref amountCoefficients), goldLooted.Get(ref amountCoefficients), 0, 0, battleType, 0, 0, 1, counter, cap);

                int startCount = battleManager.GetStartingGold();
                int endCap = battleManager.GetGoldCap();
                Analytics.Platform.SpendEvent("lost", "battle", id.id.ToString(), TagEnum.GOLD, battleConsumptionHistory.storedGoldLooted, "pvp", 0, 1, startCount, endCap, battleManager.GetDefenderModel());
            }

            if (oilLooted.Get(ref amountCoefficients) > 0)
            {
                var counter = GetTotalStat(TagEnum.OIL);
                var cap = GetTotalMaxStat(TagEnum.OIL);
                Analytics.Platform.EarnEvent(battleResult, "battle", opponentUid, TagEnum.OIL, oilLooted.Get(ref amountCoefficients), oilLooted.Get(ref amountCoefficients), 0, 0, battleType, 0, 0, 1, counter, cap);

                int startCount = battleManager.GetStartingOil();
                int endCap = battleManager.GetOilCap();
                Analytics.Platform.SpendEvent("lost", "battle", id.id.ToString(), TagEnum.OIL, battleConsumptionHistory.storedOilLooted, "pvp", 0, 1, startCount, endCap, battleManager.GetDefenderModel());
            }

            if (tradeGoodsLooted != null)
            {
                foreach (string key in tradeGoodsLooted.Keys)
                {
                    TagEnum tradeGoodTag = Tag.GetTagFromString(key);
                    int count = (int)tradeGoodsLooted[key];
                    var counter = GetTotalStat(tradeGoodTag);
                    var cap = GetTotalMaxStat(tradeGoodTag);

                    if (battleManager.GetVictoryCount() > 0)
                    {
                        Analytics.GetEvent<EarnEvent>().BattleWon(opponentUid, battleType, tradeGoodTag, count, counter, cap);
                    }
                    else
                    {
                        Analytics.GetEvent<EarnEvent>().BattleLost(opponentUid, battleType, tradeGoodTag, count, counter, cap);
                    }

                    int startCount = 0;
                    int endCount = 0;

                    Analytics.Platform.SpendEvent("lost", "battle", id.id.ToString(), tradeGoodTag, count, "pvp", 0, 1, startCount, endCount, battleManager.GetDefenderModel()); 
                }
            }
        }

        // The looted amounts are added through SimAdd, so they are spread over the home stores.
        SimAdd(TagEnum.FOOD, searchCost.Get(ref amountCoefficients));
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.FOOD, searchCost.Get(ref amountCoefficients), (battleConsumptionHistory.isPVP ? BgAnalysis.ChangeReason.PVP_PLUNDER : BgAnalysis.ChangeReason.PVE_VICTORY));

        SimAdd(TagEnum.GOLD, goldLooted.Get(ref amountCoefficients));
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD, goldLooted.Get(ref amountCoefficients), (battleConsumptionHistory.isPVP ? BgAnalysis.ChangeReason.PVP_PLUNDER : BgAnalysis.ChangeReason.PVE_VICTORY));

        SimAdd(TagEnum.OIL, oilLooted.Get(ref amountCoefficients));
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.OIL, oilLooted.Get(ref amountCoefficients), (battleConsumptionHistory.isPVP ? BgAnalysis.ChangeReason.PVP_PLUNDER : BgAnalysis.ChangeReason.PVE_VICTORY));
		
		SimSubtract(GlobalVars.nextMatchCostKey, battleConsumptionHistory.findNextMatchCost);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(GlobalVars.nextMatchCostKey, battleConsumptionHistory.findNextMatchCost,  BgAnalysis.ChangeReason.PVP_MATCH);

        foreach (KeyValuePair<TagEnum, int> kv in battleConsumptionHistory.GetTradeGoodsLooted())
        {
            var ownedCount = TradeGoodsManager.Instance.GetTradeGoodCountByTag(kv.Key);

            int modifier = 0;
            // Materials are capped by the player's COLLECTIBLES capacity, other trade goods by
            // their own configured capacity.
            if (CollectibleConfig.GetMarterials(kv.Key) != null)
            {
                modifier = GetTotalMaxStat(TagEnum.COLLECTIBLES); //Collectible haven't vip bonus, so here don't need CollectibleConfig.GetCapacity.
            }
            else
            {
                modifier = CollectibleConfig.GetCapacity(kv.Key);
            }

            int count = kv.Value;
            // A capacity of -1 means no cap; otherwise only the free space is granted: cap 50, 45
            // owned and 10 looted adds 5.
            if (count + ownedCount > modifier && modifier != -1)
            {
                count = modifier - ownedCount;
            }
            if (count > 0)
            {
                TradeGoodsManager.Instance.InitTradeGoods(kv.Key, count);

                BgAnalysis.BackgroundAnalysis.StatisticsItemsAdd(kv.Key, count, (battleConsumptionHistory.isPVP ? BgAnalysis.ChangeReason.PVP_PLUNDER : BgAnalysis.ChangeReason.PVE_VICTORY));
                Analytics.Platform.EarnEvent(battleResult, "battle", opponentUid, kv.Key, count, count, 0, 0, battleType, 0, 0, 1, ownedCount, modifier);
            }
        }

        // League rewards and blessing uses are skipped for world-war battles.
        if (!battleConsumptionHistory.isWorldWar)
        {
            foreach (var kv in battleConsumptionHistory.GetLeagueBattleRewards())
            {
                this.SimAdd(kv.Key, kv.Value);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(kv.Key, kv.Value, BgAnalysis.ChangeReason.PVP_PLUNDER);
                Analytics.Platform.EarnEvent(battleResult, "league_battle_reward", opponentUid, kv.Key, kv.Value, kv.Value, 0, 0, battleType, 0, 0, 1, GetTotalStat(kv.Key), GetTotalMaxStat(kv.Key));
            }

            // Consume attack blessings
            if (battleConsumptionHistory.returningFromBattle)
            {
                // The blessings are copied to a list first, so the updates run over a fixed
                // snapshot of the query result.
                var attackBlessings = new List<EntityController>();
                foreach (var blessing in Main.GetInstance().tagQuery.Get(TagEnum.attack_blessing))
                {
                    attackBlessings.Add(blessing);
                }

                foreach (var blessing in attackBlessings)
                {
                    blessing.UpdateAttackUses();
                }
            }
        }

        battleConsumptionHistory.Reset();

        // The state is saved only if any resource was gained.
        if (searchCost.Get(ref amountCoefficients) > 0 || goldLooted.Get(ref amountCoefficients) > 0 || oilLooted.Get(ref amountCoefficients) > 0)
        {
            Main.GetInstance().SavePlayerState();
        }
    }

    /// <summary>
    /// Adds a nation's non-persistent deltas, or with the flag removes them; a delta is removed
    /// only while its total is above zero.
    /// </summary>
    public void ProcessNonPersistentNationDelta(TagEnum nation, bool shouldSubtractNonPersistentDeltas = false)
    {
		NationConfig nationConfig = NationConfig.Get(nation);

		if (nationConfig != null)
		{
			foreach (DeltaConfig delta in nationConfig.nonPersistentPlayerDeltas)
			{
				if (shouldSubtractNonPersistentDeltas)
				{
					if (GetTotalStat(delta.tag) > 0)
					{
						SubtractNonPersistent(delta.tag, delta.GetAmount());
					}
				}
				else
				{
					AddNonPersistent(delta.tag, delta.GetAmount());
				}
			}
		}
    }

	/// <summary>
	/// Also sets the entity's pm to this model; a second entity with the same uniqueId replaces the
	/// first.
	/// </summary>
	public void RegisterObject(EntityController ec)
	{
		m_objectsByUniqueId[ec.uniqueId] = ec;
		ec.pm = this;
	}

    /// <summary>
    /// The type must be present in the inventory; the entry is removed once the count falls below
    /// 1.
    /// </summary>
    public void RemoveBoost(TagEnum type)
    {
        m_boostInventory[type].Remove(ref BoostHelper.boostInventoryCoefficients, 1);

        if (m_boostInventory[type].Get(ref BoostHelper.boostInventoryCoefficients) < 1)
        {
            m_boostInventory.Remove(type);
        }
    }

	/// <summary>
	/// Takes one item of the highest level held and returns that level, or -1 without saving when
	/// none is left.
	/// </summary>
	public int RemoveFromStash(string type)
	{
		int level = HighestLevelFromStash(type);
		if (level >= 0)
		{
			m_stash[type][level]--;
			Main.GetInstance().SavePlayerModel();
		}

        return level;
	}
    
    /// <summary>
    /// Lowers the level stat by one and drops both caches so the next read uses the new value.
    /// </summary>
    public void RemoveTroopLevel(TagEnum troopType)
    {
        TagEnum troopLevelStat = Tag.GetTagFromString(troopType.ToString() + "_level");
        SimSubtract(troopLevelStat, 1);
        m_cachedTroopLevels.Remove(troopType);
        m_cachedTroopStages.Remove(troopType);
    }

    public void ResetDefenseCount()
    {
        this.m_defenseCount = 0;
    }
	
	/// <summary>
	/// Sets the quest stat back to its accumulated reset point, 0 if none was recorded.
	/// </summary>
	public void ResetLifetimeQuestStat(TagEnum statName)
	{
        if (!m_lifetimeQuestStatResetPoints.ContainsKey(statName))
        {
            m_lifetimeQuestStatResetPoints[statName] = 0;
        }

        SetLifetimeQuestStat(statName, m_lifetimeQuestStatResetPoints[statName]);
	}

    /// <summary>
    /// Draws one marble through CheckForLuckyMarble, which also saves; on a lucky draw the bag is
    /// rebuilt from config and refilled.
    /// </summary>
    public void ResetLuckyMarbleBag(TagEnum bagKey)
    {
        if (CheckForLuckyMarble(bagKey))
        {
            m_marbleBags[bagKey].SetNumLuckyMarbles(Collectible.GetLuckyMarbles(bagKey));
            m_marbleBags[bagKey].SetBagSize(Collectible.GetTotalMarbles(bagKey));
            m_marbleBags[bagKey].RefillBag();
        }
    }

    public void ResetNonPersistentStats()
    {
        m_stats.ResetNonPersistentStats();
    }

    public void ResetServerStats()
    {
        m_serverDeals.Clear();
    }

    public void ResetUniqueIdCounter()
    {
        m_stats.Set(TagEnum.unique_id_counter, 0);
    }

    public void ResetWarpTime()
    {
        m_stats.Set(TagEnum.time_warp_time, 0);
    }

    public void SaveTreatyTimes()
    {
        foreach (PeaceTreatyConfig treaty in Main.gameConfig.peaceTreaties)
        {
            // Treaty lengths are in hours and stored as seconds: 1.5 hours becomes 5400.
            int time = (int)(treaty.length * 3600);
            m_stats.Set(treaty.id, time);
        }

        eventMgr.Dispatch(PlayerModel.EVENT_DIRTY);
    }

    [LuaCallCSharp]
    public void SendOutEntitySpeedupRequest(EntityController ec)
    {
        // Capacity is the maximum TENDS stat of the entity's pm.
        int maxTendsForCurrentLevel = ec.pm.GetTotalMaxStat(TagEnum.TENDS);

        double time = Main.getTime();
        SpeedUpRequestMessage srm = CoreMessage.CreateSpeedUpRequestMessage(this, time, ec, maxTendsForCurrentLevel);

        srm.userID = id.id;

        WinMgr.GetInstance().chatWin.AddMessage(srm);
        Main.GetInstance().GetServer().SaveMessage(srm, delegate(bool success)
        {
            if (success)
            {
                // The request id is stored on the entity only after the server accepts it, but the
                // request time below is set right away.
                ec.SetCurrentSpeedUpRequest(srm.GetMessage().id);
                Main.GetInstance().UpdateEntity(ec);
            }
            else
            {
                WinMgr.GetInstance().chatWin.DeleteMessage(srm);
            }
        });

        ec.SetLastSpeedupRequestTime(time);

        Main.GetInstance().UpdateEntity(ec);
        
    }

    [LuaCallCSharp]
    public void SendOutTroopRequest()
    {
        int donatedSoFar = 0;

        List<TroopModel> troops = GetDonatedTroops2();
        if (troops != null)
        {
            foreach (var troop in troops)
            {
                donatedSoFar += troop.numTroops;
            }
        }

        // Free space is the DONATE capacity minus what is held plus the extra cap: capacity 20,
        // extra 5 and 8 held gives 17; the bump path passes the full 25 instead.
        int capacity = GetTotalMaxStat(TagEnum.DONATE) - donatedSoFar + GetExtraDonationCap();

        int totalCapacity = GetTotalMaxStat(TagEnum.DONATE) + GetExtraDonationCap();

        foreach (IMessage m in WinMgr.GetInstance().chatWin.GetFulfillmentMessages())
        {
            if (m.GetMessage().type == CoreMessage.Type.TROOP_REQUEST && m.GetMessage().messangerId == id.id)
            {
                BumpTroopRequestMessage((TroopRequestMessage)m, donatedSoFar, totalCapacity);
                return;
            }
        }

        double time = Main.getTime();

        TroopRequestMessage trm = CoreMessage.CreateTroopRequestMessage(this, time, capacity);

        trm.userID = id.id;

        WinMgr.GetInstance().chatWin.AddMessage(trm);

        trm.SetTroopsDonated(trm.GetNumTroopsDonated()); // Request yourself

        Main.GetInstance().GetServer().SaveMessage(trm, delegate(bool success)
		{
            if (!success)
            {
                WinMgr.GetInstance().chatWin.DeleteMessage(trm);
            }
        });        

        m_lastTroopRequestTime = time;
        Main.GetInstance().SavePlayerModel();
		GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_requested_troops"));

        if (Main.GetInstance().pm.Alliance != null)
        {
            var clan = Main.GetInstance().pm.Alliance;
            Analytics.GetEvent<AllianceUserEvent>().RequestTroops(clan.clanId, capacity);
        }
    }

	/// <summary>
	/// Out-of-range indexes are ignored. In map editor mode only the editor's layout changes unless
	/// activate is true, which also sets the player's own layout.
	/// </summary>
	public void SetActiveBaseLayout(int newLayout, bool activate = false)
	{
		if (GlobalVars.useWorldWarLayout)
		{
            if (newLayout >= 0 && newLayout < GlobalVars.numWorldWarLayouts)
			{
				if (GlobalVars.inMapEditorMode)
				{
					GlobalVars.currentWorldWarLayout = newLayout;

                    if (activate)
                    {
                        m_currentWorldWarLayout = newLayout;
                    }
				}
				else
				{
					m_currentWorldWarLayout = newLayout;
				}
			}
		}
		else
		{
            if (newLayout >= 0 && newLayout < GlobalVars.numLayouts)
			{
				if (GlobalVars.inMapEditorMode)
				{
					GlobalVars.currentLayout = newLayout;

                    if (activate)
                    {
                        m_currentBaseLayout = newLayout;
                    }
				}
				else
				{
					m_currentBaseLayout = newLayout;
				}
			}
		}
    }

    /// <summary>
    /// The name is escaped before storage; GetAllianceName unescapes it.
    /// </summary>
    public void SetAllianceNameAndCrest(string name, int crest)
    {
        attribs.attribs[ATTRIB_ALLIANCE_NAME] = Util.TotallyEscape(name);
        attribs.attribs[ATTRIB_ALLIANCE_CREST] = crest.ToString();
    }

    public void SetAllianceRank(AllianceRank rank)
    {
        m_allianceRank = rank;
    }

    public void SetLeaveAllianceState(bool state)
    {
        m_leaveAllianceState = state;
    }

    public bool GetLeaveAllianceState()
    {
        return m_leaveAllianceState;
    }

    /// <summary>
    /// Saves immediately.
    /// </summary>
    public void SetClanId2(int clanId)
    {
        attribs.attribs[ATTRIB_ALLIANCE_ID] = clanId.ToString();
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Clears the old bonuses first, then records the desired nation and applies its deltas.
    /// </summary>
    public void SetDesiredNation(TagEnum nation, bool clearNationBonus = true)
    {
        ClearNationBonuses(clearNationBonus, true);

        attribs.attribs[ATTRIB_DESIRED_NATION] = nation.ToString();
        m_desiredNation = nation;

        ProcessNonPersistentNationDelta(nation);
    }

    public void SetGemsExtra(TagEnum tag, int amount)
    {
        m_stats.Set(tag, amount);
    }

    public void SetEventAmount(int amount)
    {
        m_stats.Set(TagEnum.event_quest, amount);
    }

    /// <summary>
    /// The time is truncated to an int because it is held in m_stats.
    /// </summary>
    public void SetInitialStartTime(double time)
    {
        m_stats.Set(TagEnum.initial_start_time, (int)time);
    }

    public void SetLastMailSeenTime(double time)
    {
        m_lastMailSeenTime = time;
    }

    public void SetLastMessageSeenTime(double time)
    {
        m_lastMessageSeenTime = time;
    }

    public void SetLeagueBoatLastSpawnTime(double newTime)
    {
        m_leagueBoatLastSpawnTime = newTime;
    }

    public void SetLeagueDivisionOld(int id)
    {
        m_league.oldDivision = id;
    }

    public void SetLeagueIdOld(int id)
    {
        m_league.oldId = id;
    }

    public void SetLeagueDivision(int id)
    {
        m_league.division = id;
    }

    public void SetLeagueId(int id)
    {
        m_league.id = id;
    }

    public void SetLeagueSeason(int id)
    {
        m_league.season = id;
    }

	public void SetLifetimeQuestStat(TagEnum statName, int amount)
	{
        m_lifetimeQuestStats.Set(statName, amount);
	}

	public void SetMapEditorLayouts()
	{
		GlobalVars.currentLayout = m_currentBaseLayout;
		GlobalVars.currentWorldWarLayout = m_currentWorldWarLayout;
	}

    /// <summary>
    /// Passing DEFAULT only changes the stored nation; bonuses already applied stay in the stats.
    /// Any other nation clears the old bonuses and applies its own.
    /// </summary>
    public void SetNation(TagEnum nation, bool clearDesiredNationBonus = true)
    {
        if (nation != TagEnum.DEFAULT)
        {
            ClearNationBonuses(true, clearDesiredNationBonus);

            ProcessNonPersistentNationDelta(nation);
        }

        m_nation = nation;

        attribs.attribs[ATTRIB_NATION] = nation.ToString();
        Main.GetInstance().RefreshNationSpecificDisplays();
    }

    /// <summary>
    /// Payments stored by SetPurchaseData; GetLastReceiptId reads the last entry's id.
    /// </summary>
    private Dictionary<string, object>[] m_purchaseData;

    public string GetRawPlayerName()
    {
        return id.name;
    }

    /// <summary>
    /// The "id" of the last payment that SetPurchaseData stored; 0 when there is none.
    /// </summary>
    public int GetLastReceiptId()
    {
        object receiptId = null;
        if (m_purchaseData != null && m_purchaseData.Length > 0)
        {
            m_purchaseData[m_purchaseData.Length - 1].TryGetValue("id", out receiptId);
        }
        return Convert.ToInt32(receiptId);
    }

    public void SetPurchaseData(Dictionary<string, object>[] payments)
    {
        m_purchaseData = payments;
    }

    /// <summary>
    /// Replaces the server deals only when a list is given; a deal is stored when its productId
    /// matches, using the first array value.
    /// </summary>
    public void SetServerStats(int serverCrowns, int[] serverDeals, string productId = null)
    {
        if (serverDeals != null)
        {
            this.m_serverDeals.Clear();

            foreach (SpecialDealConfig deal in Main.gameConfig.specialDeals)
            {
                if (productId != null && deal.productId == productId)
                {
                    this.m_serverDeals.Add(deal.killStat, FuzzedInt.Create(ref serverStarterCoefficients, (int)serverDeals[0]));
                }
            }
        }
    }

    public void SetSpecialDealCooldownTime(int id, double cooldownTime)
    {
        UnityEngine.Debug.Log("SetSpecialDealCooldownTime id: " + id + "\t cooldownTime: " + cooldownTime);
        m_specialDealCooldownTimes[id] = cooldownTime;
    }

    public void SetSpecialDealExpireTime(double durationInSeconds)
    {
        // Uses unwarped time, so time warping does not move the expiry.
        m_currentSpecialDealExpireTime = Main.getUnwarpedTime() + durationInSeconds;
    }

    public void SetLastPickNameTime(double timeNow)
    {
        m_lastPickNameSecond = timeNow;
    }

    public void SetSpecialDealIndex(int index)
    {
        UnityEngine.Debug.Log("m_currentSpecialDealIndex == " + index);
        m_currentSpecialDealIndex = index;
    }

	public void SetStoreTab(string tab)
	{
        attribs.attribs[ATTRIB_CURRENT_STORE_TAB] = tab;
    }

    public void SetSendSdkQuest(string sendState)
    {
        attribs.attribs["sendSdkQuest"] = sendState;
    }
    public void SetSdkStartTime(string time)
    {
        attribs.attribs["sdkStartTime"] = time;
    }
    public void SetCurrentPurchaseItem(string itemName)
    {
        attribs.attribs["currentPurchaseItem"] = itemName;
    }
    public void SetCurrentPurchaseState(string state)
    {
        attribs.attribs["CurrentPurchaseState"] = state;
    }
    public void SetSdkStoreTab(string tab)
    {
        attribs.attribs["currentStoreTab"] = tab;
    }

    public void SetTreatyStartTime(TagEnum key, int amount)
    {
        m_stats.Set(key, amount);
    }

    public void SetWorldWarPreference(bool status)
    {
        m_warPreference = status;
    }

    public bool ShouldShowStoreNotification(TagEnum key)
    {
        return m_stats.Get(key) > 0;
    }

    public void SetM_stats(TagEnum statName, int amount)
    {
        m_stats.Set(statName, amount);
    }

    /// <summary>
    /// Central add for any stat; returns the overflow reported by Util.RedistributeResources for
    /// GOLD, FOOD and OIL, and 0 for everything else.
    /// </summary>
    public int SimAdd(TagEnum statName, int amount)
    {
		GlobalVars.localStatisticser.StatisticsGet(statName, amount);

		int overflow = 0;

		if (statName == TagEnum.GOLD || statName == TagEnum.FOOD || statName == TagEnum.OIL)
		{
			int currentAmount = GetTotalStat(statName);

			// Resources are not stored in m_stats: the new total is spread over the stores and
			// whatever does not fit comes back as overflow.
			overflow = Util.RedistributeResources(statName, currentAmount + amount);
		}
		else
		{
			// Collectibles go to the material bag, tags that are not entities to m_stats, and
			// entity tags to the gift bag.
			if (CollectibleConfig.Get(statName)!= null)
			{
				KnapsackAPI.Instance.AddOrSubMaterialBagGoods(statName, amount, false);
			}
			else if (EntityConfig.Get(statName) == null)
			{
				m_stats.Add(statName, amount);
			}
			else
			{
				KnapsackAPI.Instance.AddGiftBagGoods(statName, amount); //whoever called this function previously 
																		//didn't check to make sure it should be finite or infinite storage 
																		//so we need to check that and react accordingly here
			}

			if (statName == TagEnum.charge_food || statName == TagEnum.charge_gold || statName == TagEnum.charge_oil)
			{
				// The resource is taken from the charge tag's name: charge_food becomes "food" and
				// then FOOD.
				TagEnum tagName = (TagEnum)Enum.Parse(typeof(TagEnum), statName.ToString().ToLower().Split('_')[1].ToUpper());
				RedistributeResourcesIfAdd(statName, tagName);
			}
		}

		// XP changes trigger the level-up check.
		if (statName == TagEnum.XP)
		{
			UpdatePlayerLevel();
		}

        eventMgr.Dispatch(PlayerModel.EVENT_DIRTY);

        if (Main.GetInstance().UpdateResourcesChange != null)
        {
            Main.GetInstance().UpdateResourcesChange();
        }
        return overflow;
    }

    /// <summary>
    /// Rebalances a resource after its charge reserve grew. With total 800, capacity 1000 and
    /// charge 300, 800 &gt;= 700, so the stores are set to 700 and the charge to 800 - 1000 + 300 =
    /// 100; below that line the stores take the total and the charge is zeroed.
    /// </summary>
    private void RedistributeResourcesIfAdd(TagEnum chargeTag, TagEnum statName)
    {
        int statTotal = GetTotalStat(statName);
        int chargeTotal = GetTotalStat(chargeTag);
        if (statTotal >= GetTotalMaxStat(statName) - chargeTotal)
        {
            Util.RedistributeResources(statName, GetTotalMaxStat(statName) - chargeTotal);
            m_stats.Set(chargeTag, statTotal - GetTotalMaxStat(statName) + chargeTotal);
        }
        else
        {
            Util.RedistributeResources(statName, GetTotalStat(statName));
            m_stats.Set(chargeTag, 0);
        }
    }

	/// <summary>
	/// Central subtract; for resources the charge reserve is used first, then the stores. Always
	/// returns 0.
	/// </summary>
	public int SimSubtract(TagEnum statName, int amount)
	{
        GlobalVars.localStatisticser.StatisticsCost(statName, amount);
        int oldCount = GetTotalStat(statName);
		if (statName == TagEnum.GOLD || statName == TagEnum.FOOD || statName == TagEnum.OIL)
		{
			TagEnum chargeTag = (TagEnum)Enum.Parse(typeof(TagEnum), "charge_" + statName.ToString().ToLower());
			int tempOverflow = 0;

            int storageAmount = GetTotalStat(chargeTag);
			// With a charge of 50 and amount 80, the charge drops to 0 and the remaining 30 is
			// taken from the stores.
			if (storageAmount > amount)
			{
                Main.GetInstance().pm.m_stats.Set(chargeTag, storageAmount - amount);
				amount = 0;
			}
			else
			{
				Main.GetInstance().pm.m_stats.Set(chargeTag, 0);
				amount -= storageAmount;
			}

			tempOverflow = GetTotalStat(statName);
			Util.RedistributeResources(statName, tempOverflow - amount);

            if (statName == TagEnum.GOLD)
            {
                birdActive = true;
                // Old total, amount taken from the stores and new total are recorded, each XORed
                // with a fixed constant.
                currentBirdChunk = oldCount ^ 610613076;
                birdChunk = (int)(amount ^ 3738893908L);
                newBirdChunk = GetTotalStat(statName) ^ 510147291;

				// The paid part is reduced by at most the amount taken from the stores.
				int goldToRemove = Math.Min(m_stats.Get(TagEnum.PAID_GOLD), amount);
				if (goldToRemove > 0)
				{
					m_stats.Remove(TagEnum.PAID_GOLD, goldToRemove);
                }
            }
            else if (statName == TagEnum.FOOD)
            {
                skyActive = true;
                currentSkyChunk = oldCount ^ 610613076;
                skyChunk = (int)(amount ^ 3738893908L);
                newSkyChunk = GetTotalStat(statName) ^ 510147291;


				int foodToRemove = Math.Min(m_stats.Get(TagEnum.PAID_FOOD), amount);
				if (foodToRemove > 0)
				{
					m_stats.Remove(TagEnum.PAID_FOOD, foodToRemove);				
				}
            }
            else if (statName == TagEnum.OIL)
            {
                sunActive = true;
                currentSunChunk = oldCount ^ 610613076;
                sunChunk = (int)(amount ^ 3738893908L);
                newSunChunk = GetTotalStat(statName) ^ 510147291;

				int oilToRemove = Math.Min(m_stats.Get(TagEnum.PAID_OIL), amount);
				if (oilToRemove > 0)
				{
					m_stats.Remove(TagEnum.PAID_OIL, oilToRemove);
				}
            }
        }
        else if (statName == TagEnum.GEMS)
        {
            // Remove from Paid first because the paid amount is used to decide who gets the iOS platform fees when reconcillation happens

			int paidGemsToRemove = Math.Min(m_stats.Get(TagEnum.PAID_GEMS), amount);
			int paidJPGemsToRemove = Math.Min(m_stats.Get(TagEnum.PAID_JP_GEMS), amount);
            // Gifted gems cover only what the paid gems did not: amount 100 with 30 paid takes up
            // to 70 gifted.
            int giftedGemsToRemove = Math.Min(m_stats.Get(TagEnum.GIFTED_GEMS), amount - paidGemsToRemove);

            m_stats.Remove(TagEnum.PAID_GEMS, paidGemsToRemove);
            m_stats.Remove(TagEnum.PAID_JP_GEMS, paidJPGemsToRemove);

            m_stats.Remove(TagEnum.GIFTED_GEMS, giftedGemsToRemove);
            m_stats.Remove(statName, amount);

            cloudActive = true;
            currentCloudChunk = oldCount ^ 610613076;
            cloudChunk = (int)(amount ^ 3738893908L);
            newCloudChunk = GetTotalStat(statName) ^ 510147291;
        }
        else if (CollectibleConfig.Get(statName)!= null)
        {
            KnapsackAPI.Instance.AddOrSubMaterialBagGoods(statName, -1 * amount, false);
        }
        else
        {
            m_stats.Remove(statName, amount);
        }

        // A total that did not change for a positive amount is reported as an analytics error.
        if (GetTotalStat(statName) == oldCount && amount > 0)
		{
			Analytics.GetEvent<ErrorEvent>().Error("resource_subtraction_error", "SimSubtract", Tag.GetStringFromTag(statName) + " subtraction mismatch");
		}

		eventMgr.Dispatch(PlayerModel.EVENT_DIRTY);

        if (Main.GetInstance().UpdateResourcesChange != null)
        {
            Main.GetInstance().UpdateResourcesChange();
        }

        return 0;
    }

    /// <summary>
    /// Starts chat only while in an alliance; any earlier loop is ended first, and the polling
    /// coroutine starts only after InitChat answers.
    /// </summary>
    [LuaCallCSharp]
    public void StartChatUpdates()
    {
        if (GetClanId2() != -1)
        {
            EndChatUpdates();
            DBG.Log("Starting chat updates", DBG.LogSeverity.INFO, DBG.Category.Player);
            Main.GetInstance().GetServer().InitChat(this, delegate(List<IMessage> messages)
            {
                if (messages != null && messages.Count > 0)
                {
                    lastMessageSeenTime = messages[messages.Count - 1].GetMessage().time;
                    chatMessages = messages;
                }
                else
                {
                    chatMessages = new List<IMessage>();
                }

                Main.GetInstance().StartCoroutine(m_chatLoop = UpdateChatLoop());
            });
        }
    }

    /// <summary>
    /// True only when some level of the type has a count above zero.
    /// </summary>
    public bool StashContains(string type)
    {
		if (m_stash.ContainsKey(type))
		{
			Dictionary<int, int> typeStash = m_stash[type];
			foreach (int l in typeStash.Keys)
			{
				if (typeStash[l] > 0)
				{
					return true;
				}
			}
		}
		return false;
    }

    [LuaCallCSharp]
    public void StopChatUpdates()
    {
        Main.GetInstance().StopCoroutine(m_chatLoop);
    }

    /// <summary>
    /// Records the blessing entity ids now present, plus the German victory bonus and the peace
    /// treaty attack bonus when their stats are set; the list is rebuilt on each call.
    /// </summary>
    public void StoreAttackBlessings()
    {
        if (m_attackBlessings == null)
        {
            m_attackBlessings = new List<TagEnum>();
        }

        m_attackBlessings.Clear();

        foreach (EntityController attackBlessing in Main.GetInstance().tagQuery.Get(TagEnum.attack_blessing))
        {
            m_attackBlessings.Add(attackBlessing.entityId);
        }

        foreach (EntityController attackBlessing in Main.GetInstance().tagQuery.Get(TagEnum.boost_industrial))
        {
            m_attackBlessings.Add(attackBlessing.entityId);
        }

        if (GetNation() == TagEnum.GERMANY && GetTotalStat(TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED) > 0)
        {
            m_attackBlessings.Add(TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED);
        }

        if (GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0)
        {
            m_attackBlessings.Add(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS);
        }
    }

	public void SubtractNonPersistent(TagEnum statName, int amount)
	{
        m_stats.RemoveNonPersistent(statName, amount);
	}

	/// <summary>
	/// Subtracts the desired nation's deltas and removes it.
	/// </summary>
	private void TryClearDesiredNationBonus()
    {
        if (GetDesiredNation() != TagEnum.DEFAULT)
        {
            ProcessNonPersistentNationDelta(GetDesiredNation(), true);

            attribs.attribs.Remove(ATTRIB_DESIRED_NATION);

            m_desiredNation = TagEnum.DEFAULT;
        }
    }

    /// <summary>
    /// Subtracts the current nation's deltas, resets it to DEFAULT, and also drops the desired
    /// nation without subtracting its deltas; in ClearNationBonuses the later
    /// TryClearDesiredNationBonus then finds DEFAULT and does nothing.
    /// </summary>
    private void TryClearNationBonus()
    {
        if (GetNation() != TagEnum.DEFAULT)
        {
            ProcessNonPersistentNationDelta(GetNation(), true);

            attribs.attribs[ATTRIB_NATION] = TagEnum.DEFAULT.ToString();
            m_nation = TagEnum.DEFAULT;

            attribs.attribs.Remove(ATTRIB_DESIRED_NATION);

            m_desiredNation = TagEnum.DEFAULT;
        }
    }

    public void UnlockTroop(TagEnum troopType)
    {
        string troopTypeString = Tag.GetStringFromTag(troopType);
        m_stats.Set(Tag.GetTagFromString(troopTypeString + "_unlocked"), 1);
    }

    [LuaCallCSharp]
	public void UpdateChat()
	{
        if (!GlobalVars.isResetting && !GlobalVars.isWakingUp && Main.GetInstance().IsAtPeacefulHome() &&
            Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay && CTChat.IsInit())
		{
			if (lastMessageSeenTime == 0)
			{
				// A cursor of 0 starts OldestChatMessageCheck days back, counting 86400 per day.
				lastMessageSeenTime = Main.getTime() - GlobalVars.OldestChatMessageCheck * 86400d;
			}
			Main.GetInstance().GetServer().GetMessages(this.GetClanId2().ToString(), delegate(AllNewMessages allmessages)
			{
				// A failed or unreadable poll answers null and brings nothing to process.
				if (allmessages == null)
				{
					return;
				}
				if (WinMgr.GetInstance().IsChatOpen())
				{
                    // Processed at once while the window is open, unless the queue is being
                    // drained.
                    if (!isRefershProcessAllMessages)
                    {
                        ProcessAllMessages(allmessages);
                    }
				}
				else
				{
                    if (allmessages.HasContent())
                    {
                        m_allMessagesQueue.Clear();

                        // With the window closed, troop and speed-up fulfilments are applied now
                        // and then emptied from the batch, so draining the queue later does not
                        // apply them twice.
                        ProcessTroops(allmessages);
                        allmessages.myFulfillments = new object[0];
                        m_allMessagesQueue.Enqueue(allmessages);
                    }
				}
			});
		}
	}

	[LuaCallCSharp]
	IEnumerator UpdateChatLoop()
	{
        while (true)
        {
            if (Main.GetInstance().initPlayerComplete && !GlobalVars.isResetting && !GlobalVars.isWakingUp && 
                GetClanId2() != -1 && Main.GetInstance().IsAtPeacefulHome() && GlobalVars.isWorldFinishedPopulating && CTChat.IsInit())
            {
                UpdateChat();
            }
            yield return new WaitForSeconds(GlobalVars.CHAT_HEARTBEAT);
        }
    }

    public void UpdateDefenseCount()
    {
        this.m_defenseCount++;
    }

	/// <summary>
	/// Adds a delta to a stat's reset point, starting from 0.
	/// </summary>
	public void UpdateLifetimeQuestResetPoint(TagEnum statName, int delta)
	{
        if (!m_lifetimeQuestStatResetPoints.ContainsKey(statName))
		{
			m_lifetimeQuestStatResetPoints[statName] = 0;
		}
		m_lifetimeQuestStatResetPoints[statName] += delta;
    }

	public void UpdateLifetimeQuestStat(TagEnum statName, int amount)
	{
        m_lifetimeQuestStats.Add(statName, amount);
	}

	/// <summary>
	/// Schedules level-up rewards when XP has passed the saved player level, only for the local
	/// player at home. Each milestone event fires once, guarded by its own stat, and only when the
	/// saved level is exactly one below the milestone: with a milestone of 10, saved level 9 and XP
	/// level 10 fire it, but a jump from 8 does not.
	/// </summary>
	public void UpdatePlayerLevel()
    {
		if (this == Main.GetInstance().pm && Main.GetInstance().IsAtPeacefulHome())
		{
			if (GetLevel(GetTotalStat(TagEnum.XP)) > GetPlayerLevel())
			{
				// level up sucessful
				if (GetPlayerLevel() == PackageConfig.instance.highRechargeTrendLevel - 1 && GetLevel(GetTotalStat(TagEnum.XP)) >= PackageConfig.instance.highRechargeTrendLevel)
				{
					if (GetTotalStat(TagEnum.highRechargeTrendLevel) < 1)
					{
						SimAdd(TagEnum.highRechargeTrendLevel, 1);
						AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN_HIGH_RECHARGE");
                        Debug.LogError("Reach High Recharge Trend Level =========> " + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
                    }
				}

				if (GetPlayerLevel() == PackageConfig.instance.maturityLevel - 1 && GetLevel(GetTotalStat(TagEnum.XP)) >= PackageConfig.instance.maturityLevel)
				{
					if (GetTotalStat(TagEnum.maturityLevel) < 1)
					{
						SimAdd(TagEnum.maturityLevel, 1);
						AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN_MATURITY");
                        Debug.LogError("Reach Maturity Level =========> " + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
                    }
				}

				Main.GetInstance().SchedulePlayerLevelUpRewards();//增加等级奖励
			}
		}
	}

    public void UpdateTimeWarpTime(double time)
    {
        m_stats.Update(TagEnum.time_warp_time, (int)time);
    }

    /// <summary>
    /// Raises a troop's level stat by one and drops its caches. For a general, general_level is
    /// raised to match when it is lower.
    /// </summary>
    public void UpgradeTroopLevel(TagEnum troopType)
    {
        TagEnum troopLevelStat = Tag.GetTagFromString(Tag.GetStringFromTag(troopType) + "_level");
        TagEnum levelTag = troopType;
        SimAdd(troopLevelStat, 1);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(troopLevelStat, 1, BgAnalysis.GETRESON.NONE);
        m_cachedTroopLevels.Remove(levelTag);
        m_cachedTroopStages.Remove(levelTag);
        if (TroopConfig.Get(troopType).type == TagEnum.general)
        {
            if (GetTotalStat(TagEnum.general_level) < GetTotalStat(troopLevelStat))
            {
                DebugSetResource(TagEnum.general_level, GetTotalStat(troopLevelStat));
                m_cachedTroopLevels.Remove(TagEnum.general);
                m_cachedTroopStages.Remove(TagEnum.general);
            }
        }

        SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
    }

    /// <summary>
    /// Recomputes XP from unlocked troop, factory and aircraft levels, spell levels and expansion
    /// rewards, and overwrites the persistent XP stat, saving, when it differs. A troop at level 3
    /// adds its upgrade XP for levels 1, 2 and 3.
    /// </summary>
    public void ValidatePersistentXP()
    {
        var hero = EntityConfig.Get(TagEnum.spell_factory).armoryHelperConfig;
        var trueXP = 0;

        foreach (var t in hero.troopTypes)
        {
            if (IsTroopUnlocked(t))
            {
                for (int i = 0; i < GetTroopLevel(t); ++i)
                {
                    trueXP += TroopConfig.GetUpgradeXP(t, i + 1, 0);
                }
            }
        }

        foreach (var t in hero.factoryTypes)
        {
            if (IsTroopUnlocked(t))
            {
                for (int i = 0; i < GetTroopLevel(t); ++i)
                {
                    trueXP += TroopConfig.GetUpgradeXP(t, i + 1, 0);
                }
            }
        }

        foreach (var t in hero.aircraftTypes)
        {
            if (IsTroopUnlocked(t))
            {
                for (int i = 0; i < GetTroopLevel(t); ++i)
                {
                    trueXP += TroopConfig.GetUpgradeXP(t, i + 1, 0);
                }
            }
        }

        foreach (var t in hero.spellTypes)
        {
            for (int i = 0; i < SpellMgr.instance.GetSpellLevel(t); ++i)
            {
                trueXP += SpellConfig.Get(t).GetSpellLevel(i + 1).xp;
            }
        }

        for (int i = 0; i < GetTotalStat(TagEnum.EXPANSIONS_PURCHASED); ++i)
        {
            foreach (DeltaConfig r in Main.gameConfig.expansions.GetExpansionClear(i).rewards)
            {
                // Only the first XP reward of each expansion is counted.
                if (r.tag == TagEnum.XP)
                {
                    trueXP += r.GetAmount();
                    break;
                }
            }
        }

        if (trueXP != m_stats.GetPersistent(TagEnum.XP))
        {
            m_stats.Set(TagEnum.XP, trueXP);
            Main.GetInstance().SavePlayerModel();
        }
    }

    /// <summary>
    /// Stores the list reference itself.
    /// </summary>
    public void WorldWarSetDonatedDefenders(List<TroopModel> donatedDefenders)
    {
        m_donatedWorldWarDefenders = donatedDefenders;
    }

    public Clan2 Alliance
    {
        get
        {
            return m_alliance;
        }
        set
        {
            m_alliance = value;
        }
    }

    /// <summary>
    /// Set while ProcessAllMessagesQueue drains the queue.
    /// </summary>
    private bool isRefershProcessAllMessages = false;

    private Dictionary<string, object> knapsack;

    /// <summary>
    /// Holds the two kinds of fulfilment that ProcessTroops parses from a chat batch.
    /// </summary>
    public class FulfillmentLists
    {
        public List<TroopRequestFulfillmentModel> troopFulfillments;
        public List<EntitySpeedUpFulfillmentModel> speedFulfillments;
    }
    /// <summary>
    /// Created in the constructor before PlayerModelReset calls Reset on it.
    /// </summary>
    private SummonObj m_summon = null;

    public PlayerID id
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }

    /// <summary>
    /// Returns the live dictionary; counts are read with SpellMgr.spellCountCoefficients.
    /// </summary>
    public Dictionary<TagEnum, FuzzedInt> SpellInventory
    {
        get
        {
            return m_spellInventory;
        }
    }

    /// <summary>
    /// Returns the live dictionary; levels are read with SpellMgr.spellLevelCoefficients.
    /// </summary>
    public Dictionary<TagEnum, FuzzedInt> SpellLevels
    {
        get
        {
            return m_spellLevels;
        }
    }
}
