/*
 * Keeps the client-side view of an alliance-versus-alliance war: the state machine from
 * not-in-alliance through searching, planning, battle and results, both sides' player dots and
 * member lists, attack history, counters and loot. Data comes from the server through
 * ServerLoadData, which passes the payload to LoadWorldWarData; that merges the rows into the dot
 * lists, requests both alliances' member lists, and runs the caller's callback from the
 * DoOnComplete coroutine once both member lists have arrived. A heartbeat coroutine and
 * ButtonLoadData trigger those loads and share one cooldown timestamp. Local actions such as
 * StartAttack and ReportAttack update the same lists and counters between loads. Reset, ResetData
 * and Init clear this shared state to different depths.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text.RegularExpressions;

using UnityEngine;

public class WorldWarMgr
{
	/// <summary>
	/// Feed the static constructor, which copies them into worldWarCoefficients.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 3014174375u;

	private const uint XOR2 = 2747525090u;

	/// <summary>
	/// Same 30-second window that ButtonLoadData checks with a literal.
	/// </summary>
	private const double cooldownTime = 30.0;

	/// <summary>
	/// Shared by every FuzzedInt in this class and passed by ref to each Create, Get and Set call,
	/// so all counters and loot values must use these same coefficients.
	/// </summary>
	public static FuzzingCoefficients worldWarCoefficients;

	/// <summary>
	/// Filled only by the GetAllianceMembers callback in LoadWorldWarData; null until that answer
	/// arrives and after ResetData.
	/// </summary>
	private Alliance badAlliance;

	/// <summary>
	/// Set true by the opponent's member-fetch callback; DoOnComplete waits on this flag and
	/// goodAllianceReady.
	/// </summary>
	private bool badAllianceReady;

	private float badAverageDamage;

	private int badBattlesLost;

	private int badBattlesWon;

	/// <summary>
	/// Dots of the opposing alliance. A dot's stars are the stars earned against that player, so
	/// these stars count toward the good side's total.
	/// </summary>
	private List<WorldWarDotData> badGuys;

	private List<ClanMember> badMembers;

	private int badNodeCount;

	/// <summary>
	/// Game time of the last load trigger, written by ButtonLoadData and WorldWarHeartbeat; Reset
	/// sets it to 0 so the next button press is not throttled.
	/// </summary>
	private double cooldown;

	private FuzzedInt fuzzedBadAttackCount;

	private FuzzedInt fuzzedGoodAttackCount;

	private FuzzedInt fuzzedMyAttackCount;

	private Alliance goodAlliance;

	private bool goodAllianceReady;

	private float goodAverageDamage;

	private int goodBattlesLost;

	private int goodBattlesWon;

	/// <summary>
	/// Dots of the local player's alliance, after LoadWorldWarData has oriented the payload; stars
	/// here count for the bad side.
	/// </summary>
	private List<WorldWarDotData> goodGuys;

	private List<ClanMember> goodMembers;

	private int goodNodeCount;

	private bool m_awayAtWar;

	private WorldWarPlanMgr m_badPlanMgr;

	private bool m_cancelInFlight;

	/// <summary>
	/// Last server data frame seen; -1 after Init, Reset or SetDirty.
	/// </summary>
	private int m_dataFrame;

	private WorldWarPlanMgr m_goodPlanMgr;

	private bool m_inGracePeriod;

	private bool m_inMaintenance;

	private bool m_isLoadingData;

	private WorldWarMap m_map;

	private WorldWarDotData m_myDotData;

	private bool m_searchInFlight;

	private WorldWarState m_state;

	private int m_warID;

	/// <summary>
	/// Holds GOLD, FOOD and OIL entries only, all created in the constructor; SetLoot indexes this
	/// directly, so any other key throws KeyNotFoundException.
	/// </summary>
	private Dictionary<TagEnum, FuzzedInt> myLoot;

	private double startTime;

	private double warEndTime;

	private List<AttackHistoryData> warHistory;

	private List<int> warParticipants;

	/// <summary>
	/// Alliance id of the winner as sent by the server; DistributeLoot and GetResultWarLoot treat
	/// -1 as a tie.
	/// </summary>
	private int winner;

	private List<string> worldMap50;

	private List<string> worldMap24;

	private List<string> worldMap100;

	private List<string> worldNodes;

	private List<int> worldNodeIndices;

	/// <summary>
	/// Maps server war-state strings to WorldWarState; both WAR_STATE_AT_WAR and
	/// WAR_STATE_GRACE_PERIOD become BATTLE_DAY, and the grace period is tracked separately in
	/// m_inGracePeriod.
	/// </summary>
	private readonly Dictionary<string, WorldWarState> worldWarStateLookup;

	public WorldWarMgr()
	{
		// ButtonLoadData and WorldWarHeartbeat index this with [], so an unlisted server string
		// throws KeyNotFoundException there; LoadWorldWarData uses TryGetValue instead.
		Dictionary<string, WorldWarState> stateLookup = new Dictionary<string, WorldWarState>();
		stateLookup.Add("NOT_IN_ALLIANCE", WorldWarState.NOT_IN_ALLIANCE);
		stateLookup.Add("WAR_STATE_NONE", WorldWarState.IDLE);
		stateLookup.Add("WAR_STATE_LOOKING_FOR_OPPONENT", WorldWarState.SEARCHING);
		stateLookup.Add("WAR_STATE_PLANNING", WorldWarState.PLANNING_DAY);
		stateLookup.Add("WAR_STATE_AT_WAR", WorldWarState.BATTLE_DAY);
		stateLookup.Add("WAR_STATE_GRACE_PERIOD", WorldWarState.BATTLE_DAY);
		stateLookup.Add("WAR_STATE_COMPLETE", WorldWarState.RESULTS);
		worldWarStateLookup = stateLookup;
		this.worldMap24 = new List<string>
		{
			"Africa00", "Africa01", "Africa02", "Africa03", "Africa04", "Africa05",
			"Asia00", "Asia01", "Asia02", "Asia03", "Asia04", "Asia05", "Asia06", "Asia07", "Asia08", "Asia09",
			"Australia00", "Australia01",
			"Europe00", "Europe01",
			"NorthAmerica00", "NorthAmerica01", "NorthAmerica02", "NorthAmerica03", "NorthAmerica04", "NorthAmerica05",
			"SouthAmerica00", "SouthAmerica01", "SouthAmerica02", "SouthAmerica03"
		};
		this.worldMap50 = new List<string>
		{
			"Africa00", "Africa01", "Africa02", "Africa03", "Africa04", "Africa05", "Africa06", "Africa07", "Africa08", "Africa09",
			"Asia00", "Asia01", "Asia02", "Asia03", "Asia04", "Asia05", "Asia06", "Asia07", "Asia08", "Asia09",
			"Asia10", "Asia11", "Asia12", "Asia13", "Asia14", "Asia15", "Asia16", "Asia17",
			"Australia00", "Australia01", "Australia02", "Australia03",
			"Europe00", "Europe01", "Europe02", "Europe03", "Europe04", "Europe05", "Europe06", "Europe07",
			"NorthAmerica00", "NorthAmerica01", "NorthAmerica02", "NorthAmerica03", "NorthAmerica04", "NorthAmerica05", "NorthAmerica06",
			"NorthAmerica07", "NorthAmerica08", "NorthAmerica09", "NorthAmerica10", "NorthAmerica11", "NorthAmerica12", "NorthAmerica13",
			"SouthAmerica00", "SouthAmerica01", "SouthAmerica02", "SouthAmerica03", "SouthAmerica04", "SouthAmerica05"
		};
		this.worldMap100 = new List<string>
		{
			"Africa00", "Africa01", "Africa02", "Africa03", "Africa04", "Africa05", "Africa06", "Africa07",
			"Africa08", "Africa09", "Africa10", "Africa11", "Africa12", "Africa13", "Africa14", "Africa15",
			"Asia00", "Asia01", "Asia02", "Asia03", "Asia04", "Asia05", "Asia06", "Asia07", "Asia08", "Asia09",
			"Asia10", "Asia11", "Asia12", "Asia13", "Asia14", "Asia15", "Asia16", "Asia17", "Asia18", "Asia19",
			"Asia20", "Asia21", "Asia22", "Asia23", "Asia24", "Asia25", "Asia26", "Asia27", "Asia28", "Asia29",
			"Australia00", "Australia01", "Australia02", "Australia03", "Australia04", "Australia05", "Australia06", "Australia07",
			"Europe00", "Europe01", "Europe02", "Europe03", "Europe04", "Europe05", "Europe06", "Europe07", "Europe08", "Europe09",
			"NorthAmerica00", "NorthAmerica01", "NorthAmerica02", "NorthAmerica03", "NorthAmerica04", "NorthAmerica05", "NorthAmerica06",
			"NorthAmerica07", "NorthAmerica08", "NorthAmerica09", "NorthAmerica10", "NorthAmerica11", "NorthAmerica12", "NorthAmerica13",
			"NorthAmerica14", "NorthAmerica15", "NorthAmerica16", "NorthAmerica17", "NorthAmerica18", "NorthAmerica19", "NorthAmerica20",
			"NorthAmerica21", "NorthAmerica22", "NorthAmerica23", "NorthAmerica24", "NorthAmerica25",
			"SouthAmerica00", "SouthAmerica01", "SouthAmerica02", "SouthAmerica03", "SouthAmerica04",
			"SouthAmerica05", "SouthAmerica06", "SouthAmerica07", "SouthAmerica08", "SouthAmerica09"
		};
		this.goodGuys = new List<WorldWarDotData>();
		this.badGuys = new List<WorldWarDotData>();
		this.goodMembers = new List<ClanMember>();
		this.badMembers = new List<ClanMember>();
		this.warHistory = new List<AttackHistoryData>();
		this.worldNodes = new List<string>();
		this.worldNodeIndices = new List<int>();
		// Every counter and loot value is created through FuzzedInt with the shared coefficients,
		// so later Get and Set calls must pass the same static struct.
		this.fuzzedMyAttackCount = FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedGoodAttackCount = FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedBadAttackCount = FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0);
		// Built with TagEnumComparer.Instance rather than the default equality comparer for enum
		// keys.
		this.myLoot = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
		this.myLoot.Add(TagEnum.GOLD, FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0));
		this.myLoot.Add(TagEnum.FOOD, FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0));
		this.myLoot.Add(TagEnum.OIL, FuzzedInt.Create(ref WorldWarMgr.worldWarCoefficients, 0));
		// The two plan managers are created once here and reused; Init, Reset, ResetData and
		// LoadWarPlanData only call Reset on them.
		this.m_goodPlanMgr = new WorldWarPlanMgr();
		this.m_badPlanMgr = new WorldWarPlanMgr();
	}

	/// <summary>
	/// Runs before the first instance is constructed, so the coefficients are set before the
	/// instance constructor creates its FuzzedInt values.
	/// </summary>
	static WorldWarMgr()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 3014174375u;
		fuzzingCoefficients.xor2 = 2747525090u;
		WorldWarMgr.worldWarCoefficients = fuzzingCoefficients;
	}

	public void AddBadAttackCount(int count)
	{
		// Goes through the badAttackCount property, so += is a fuzzed Get followed by a fuzzed
		// Set.
		this.badAttackCount += count;
	}

	public void AddBadBattleLost(int amount)
	{
		this.badBattlesLost += amount;
	}

	public void AddBadBattleWon(int amount)
	{
		this.badBattlesWon += amount;
	}

	public void AddGoodAttackCount(int count)
	{
		this.goodAttackCount += count;
	}

	public void AddGoodBattleLost(int amount)
	{
		this.goodBattlesLost += amount;
	}

	public void AddGoodBattleWon(int amount)
	{
		this.goodBattlesWon += amount;
	}

	/// <summary>
	/// Appends, then re-sorts the whole history by attackTime on every call. List.Sort is not
	/// stable, so entries with equal times may swap order.
	/// </summary>
	public void AddWarHistory(AttackHistoryData ahd)
	{
		this.warHistory.Add(ahd);
		this.warHistory.Sort((AttackHistoryData a, AttackHistoryData b) => a.attackTime.CompareTo(b.attackTime));
	}

	/// <summary>
	/// When the player has a clan id and the state is NOT_IN_ALLIANCE, moves to IDLE and starts a
	/// load that will run OnComplete. In every other case OnComplete is not invoked; losing the
	/// clan id only sets the state back to NOT_IN_ALLIANCE.
	/// </summary>
	public void AllianceCheck(Action OnComplete = null)
	{
		if (Main.GetInstance().pm.GetClanId2() != -1)
		{
			if (this.m_state == WorldWarState.NOT_IN_ALLIANCE)
			{
				this.m_state = WorldWarState.IDLE;
				this.ServerLoadData(OnComplete);
				return;
			}
		}
		else if (this.m_state != WorldWarState.NOT_IN_ALLIANCE)
		{
			this.m_state = WorldWarState.NOT_IN_ALLIANCE;
		}
	}

	/// <summary>
	/// Copies the set into a list so the callback closes over a stable ordered snapshot.
	/// m_searchInFlight is true until the server answers, whatever the outcome.
	/// </summary>
	public void BeginSearchForOpponent(HashSet<int> participants)
	{
		List<int> participantList = new List<int>();
		foreach (int participant in participants)
		{
			participantList.Add(participant);
		}
		this.m_searchInFlight = true;
		Main.GetInstance().GetServer().StartWorldWarSearch(participantList, delegate(bool success)
		{
			if (success)
			{
				// Reset runs before the state and participant list are set, because Reset clears
				// war data and sets m_state itself.
				this.Reset();
				this.m_state = WorldWarState.SEARCHING;
				this.warParticipants = new List<int>();
				foreach (int participant in participantList)
				{
					this.warParticipants.Add(participant);
				}
				WinMgr.GetInstance().worldWarWin.UpdateUI();
			}
			this.m_searchInFlight = false;
			WinMgr.GetInstance().worldWarHud.UpdateUI();
		});
	}

	/// <summary>
	/// Throttles loads to one per 30 seconds of game time, counted from the last button press or
	/// heartbeat. Inside the window OnComplete runs at once with no request. Example: a heartbeat
	/// at t=100 and a press at t=120 give 20 &lt; 30, so nothing is fetched.
	/// </summary>
	public void ButtonLoadData(Action OnComplete)
	{
		if (Main.getTime() - this.cooldown < 30.0)
		{
			OnComplete();
			return;
		}
		if (Main.GetInstance().pm.GetClanId2() != -1)
		{
			this.cooldown = Main.getTime();
			// While searching, only the lightweight status is polled; a full load follows only
			// once the server reports planning or battle. For any other status OnComplete is not
			// invoked.
			if (this.m_state == WorldWarState.SEARCHING)
			{
				Main.GetInstance().GetServer().GetWorldWarStatus(Main.GetInstance().pm.GetClanId2(), delegate(Dictionary<string, object> status)
				{
					string key = (string)status["war_state"];
					WorldWarState worldWarState = this.worldWarStateLookup[key];
					switch (worldWarState)
					{
					case WorldWarState.PLANNING_DAY:
					case WorldWarState.BATTLE_DAY:
						this.ServerLoadData(OnComplete);
						break;
					}
				});
			}
			else
			{
				this.ServerLoadData(OnComplete);
			}
		}
		else
		{
			// Without a clan, AllianceCheck only sets the state to NOT_IN_ALLIANCE and does not
			// run OnComplete.
			this.cooldown = Main.getTime();
			this.AllianceCheck(OnComplete);
		}
	}

	public bool CanAttack()
	{
		// Needs both a personal attack count below the configured PlayerAttackCount and no grace
		// period. Example: PlayerAttackCount 2 with myAttackCount 2 gives false.
		return this.myAttackCount < this.GetConfig().PlayerAttackCount && !this.InGracePeriod();
	}

	public void CancelSearchForOpponent()
	{
		// The flag stays set until the server answers; on failure the state is left unchanged.
		this.m_cancelInFlight = true;
		Main.GetInstance().GetServer().CancelWorldWarSearch(delegate(bool success)
		{
			if (success)
			{
				this.m_state = WorldWarState.IDLE;
			}
			WinMgr.GetInstance().worldWarHud.UpdateUI();
			this.m_cancelInFlight = false;
		});
	}

	/// <summary>
	/// Matches on player id across both sides through GetPlayers, so any dot with that id gets the
	/// maximum stars.
	/// </summary>
	public void Conquer(int playerID)
	{
		foreach (WorldWarDotData dot in this.GetPlayers())
		{
			if (dot.clanMember.id.id == playerID)
			{
				dot.stars = GlobalVars.MAX_VICTORY_STARS;
			}
		}
		WinMgr.GetInstance().worldWarWin.UpdateUI();
	}

	/// <summary>
	/// Loops with no exit, sleeping WORLD_WAR_HEARTBEAT_TIME real seconds between beats. Each
	/// StartWorldWarHeartbeat call starts another independent loop.
	/// </summary>
	public IEnumerator coroutineHeartbeat()
	{
		while (true)
		{
			this.WorldWarHeartbeat();
			yield return Main.GetInstance().StartCoroutine(Util.WaitForRealSeconds((float)Main.WORLD_WAR_HEARTBEAT_TIME));
		}
	}

	public void CreateAlliance()
	{
		this.m_state = WorldWarState.IDLE;
		if (WinMgr.GetInstance().IsWorldWarActive())
		{
			WinMgr.GetInstance().worldWarWin.UpdateUI();
		}
	}

	/// <summary>
	/// Picks one coefficient from the result: TieCoefficient when winner is -1, WinnerCoefficient
	/// when the winner is the player's clan, otherwise LoserCoefficient. Each stored loot value is
	/// multiplied by it. Example: gold 200 with a WinnerCoefficient of 3 adds 600. Without a loot
	/// container nothing is added.
	/// </summary>
	public void DistributeLoot()
	{
		EntityController lootContainer = Main.GetInstance().tagQuery.GetOne(TagEnum.world_war_loot_container);
		int coefficient = 0;
		if (this.GetWinner() == -1)
		{
			coefficient = this.GetConfig().TieCoefficient;
		}
		else if (this.GetWinner() == Main.GetInstance().pm.GetClanId2())
		{
			coefficient = this.GetConfig().WinnerCoefficient;
		}
		else
		{
			coefficient = this.GetConfig().LoserCoefficient;
		}
		if (lootContainer != null)
		{
			foreach (KeyValuePair<TagEnum, FuzzedInt> lootEntry in this.GetLoot())
			{
				lootContainer.AddLoot(lootEntry.Key, lootEntry.Value.Get(ref WorldWarMgr.worldWarCoefficients) * coefficient);
			}
		}
	}

	/// <summary>
	/// The ready flags are only set by the member-fetch callbacks in LoadWorldWarData. States other
	/// than planning, battle and results do not touch the flags there, so OnComplete then depends
	/// on flags left by an earlier load.
	/// </summary>
	private IEnumerator DoOnComplete(Action OnComplete)
	{
		// Waits until both alliances' member lists are in, so OnComplete sees both alliances.
		while (!this.goodAllianceReady || !this.badAllianceReady)
		{
			// Polls once per physics step instead of blocking, so other frames keep running while
			// the member requests are pending.
			yield return new WaitForFixedUpdate();
		}
		if (!GlobalVars.inPersistenceError)
		{
			OnComplete();
		}
		else
		{
			Debug.LogError("Skipping on complete due to persistence error in world war mgr");
		}
	}

	/// <summary>
	/// Only in debugMode, at home, and with a known start time: advances planning to battle and
	/// battle to results from the local clock, in place of a server state change.
	/// </summary>
	public void FixedUpdate()
	{
		if (this.GetConfig().debugMode && Main.GetInstance().IsAtPeacefulHome() && this.GetStartTime() > 0.0)
		{
			if (this.m_state == WorldWarState.PLANNING_DAY)
			{
				if (Main.getTime() >= this.GetStartTime())
				{
					this.m_state = WorldWarState.BATTLE_DAY;
					if (WinMgr.GetInstance().IsWorldWarActive())
					{
						WinMgr.GetInstance().worldWarWin.UpdateUI();
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_battle_title"));
					}
				}
			}
			else if (this.m_state == WorldWarState.BATTLE_DAY && Main.getTime() >= this.GetWarEndTime())
			{
				this.m_state = WorldWarState.RESULTS;
				if (WinMgr.GetInstance().IsWorldWarActive())
				{
					WinMgr.GetInstance().worldWarWin.UpdateUI();
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_results_title"));
				}
			}
		}
	}

	/// <summary>
	/// Always two entries in good, bad order; either may be null before the member fetches
	/// complete.
	/// </summary>
	public List<Alliance> GetAlliances()
	{
		List<Alliance> alliances = new List<Alliance>();
		alliances.Add(this.goodAlliance);
		alliances.Add(this.badAlliance);
		return alliances;
	}

	public int GetAttackCount()
	{
		return this.myAttackCount;
	}

	/// <summary>
	/// Every used attack that was not a win counts as lost. Example: 7 used and 4 won gives 3.
	/// </summary>
	public int GetAttacksLost(bool good)
	{
		return this.GetAttacksUsed(good) - this.GetAttacksWon(good);
	}

	public int GetAttacksRemaining(bool good)
	{
		// Each member is allowed two attacks. Example: 10 good members with 7 attacks used leaves
		// 13.
		int totalAttacks = (!good) ? (this.GetBadAllianceMembers().Count * 2) : (this.GetGoodAllianceMembers().Count * 2);
		return totalAttacks - this.GetAttacksUsed(good);
	}

	public int GetAttacksUsed(bool good)
	{
		return (!good) ? this.badAttackCount : this.goodAttackCount;
	}

	public int GetAttacksWon(bool good)
	{
		return (!good) ? this.badBattlesWon : this.goodBattlesWon;
	}

	/// <summary>
	/// Averages attackLength over history entries whose attacker is on the requested side, decided
	/// by IsGoodGuy. Returns 0 when no entry matches, which avoids dividing by zero.
	/// </summary>
	public double GetAverageAttackTime(bool good)
	{
		int attackCount = 0;
		double totalTime = 0.0;
		foreach (AttackHistoryData attack in this.warHistory)
		{
			if (this.IsGoodGuy(attack.attacker.id) == good)
			{
				totalTime += attack.attackLength;
				attackCount++;
			}
		}
		if (attackCount < 1)
		{
			return 0.0;
		}
		return totalTime / (double)attackCount;
	}

	public float GetAverageDestruction(bool good)
	{
		// 1.401298E-45f is float.Epsilon, so this accepts any positive server average. In RESULTS
		// with a server value the stored average is returned; otherwise it is recomputed from
		// local history.
		if (this.m_state == WorldWarState.RESULTS && (this.goodAverageDamage > 1.401298E-45f || this.badAverageDamage > 1.401298E-45f))
		{
			if (!good)
			{
				return this.badAverageDamage;
			}
			return this.goodAverageDamage;
		}
		else
		{
			int totalDamage = 0;
			foreach (AttackHistoryData attack in this.warHistory)
			{
				if (this.IsGoodGuy(attack.attacker.id) == good)
				{
					totalDamage += attack.damage;
				}
			}
			if (this.GetAttacksUsed(good) < 1)
			{
				return 0f;
			}
			// Divides by attacks used, not by history entries. Example: damages 60 and 90 with
			// goodAttackCount 3 gives 150 / 3 = 50.
			return (float)totalDamage / (float)this.GetAttacksUsed(good);
		}
	}

	public Alliance GetBadAlliance()
	{
		return this.badAlliance;
	}

	public List<ClanMember> GetBadAllianceMembers()
	{
		return this.badMembers;
	}

	/// <summary>
	/// Counts good-side dots because a dot's stars are earned against that defender; this gives how
	/// many of the bad side's results reached the given star count.
	/// </summary>
	public int GetBadBattleResultCount(int stars)
	{
		int count = 0;
		foreach (WorldWarDotData dot in this.goodGuys)
		{
			if (dot.stars == stars)
			{
				count++;
			}
		}
		return count;
	}

	public WorldWarDotData GetBadGuyDot(int playerID)
	{
		foreach (WorldWarDotData dot in this.badGuys)
		{
			if (dot.clanMember.id.id == playerID)
			{
				return dot;
			}
		}
		return null;
	}

	public List<WorldWarDotData> GetBadGuys()
	{
		return this.badGuys;
	}

	public int GetBadNodeCount()
	{
		return this.badNodeCount;
	}

	public WorldWarPlanMgr GetBadPlanManager()
	{
		return this.m_badPlanMgr;
	}

	/// <summary>
	/// Sums the stars held on good-side dots, which are the stars the opposing alliance has earned.
	/// </summary>
	public int GetBadStars()
	{
		int totalStars = 0;
		foreach (WorldWarDotData dot in this.goodGuys)
		{
			totalStars += dot.stars;
		}
		return totalStars;
	}

	/// <summary>
	/// Best offensive win by the side named in goodGuyCheck, found among the dots it attacked. Only
	/// attacks with at least one star count. The first pick must beat bestBattleThreshold by level
	/// gap (attackee minus attacker). Later dots replace it with a larger gap, or an equal gap and
	/// higher damage, so they also clear the threshold. Example: threshold 2 and gaps 3 then 5 pick
	/// the 5.
	/// </summary>
	public void GetBestAttack(bool goodGuyCheck, out string playerName, out AttackHistoryData ahd)
	{
		List<WorldWarDotData> dots = (!goodGuyCheck) ? this.goodGuys : this.badGuys;
		playerName = string.Empty;
		ahd = null;
		foreach (WorldWarDotData dot in dots)
		{
			if (dot.bestAttackHistory != null && dot.bestAttackHistory.starsWon > 0)
			{
				if (ahd == null)
				{
					if (dot.bestAttackHistory.attackeeLevel - dot.bestAttackHistory.attackerLevel > this.GetConfig().bestBattleThreshold)
					{
						ahd = dot.bestAttackHistory;
						// The name comes from bestAttackPlayer, meaning the attacker, while
						// GetBestDefense reports the defender's own name.
						playerName = dot.bestAttackPlayer.name;
					}
				}
				else
				{
					int levelGap = dot.bestAttackHistory.attackeeLevel - dot.bestAttackHistory.attackerLevel;
					int bestLevelGap = ahd.attackeeLevel - ahd.attackerLevel;
					if (levelGap > bestLevelGap)
					{
						ahd = dot.bestAttackHistory;
						playerName = dot.bestAttackPlayer.name;
					}
					else if (levelGap == bestLevelGap && ahd.damage < dot.bestAttackDamage)
					{
						ahd = dot.bestAttackHistory;
						playerName = dot.bestAttackPlayer.name;
					}
				}
			}
		}
	}

	/// <summary>
	/// Mirror of GetBestAttack over the side's own dots: only zero-star attacks count, and the gap
	/// is attacker level minus defender level, so the defender who held off the strongest attacker
	/// is chosen.
	/// </summary>
	public void GetBestDefense(bool good, out string playerName, out AttackHistoryData ahd)
	{
		List<WorldWarDotData> dots = (!good) ? this.badGuys : this.goodGuys;
		playerName = string.Empty;
		ahd = null;
		foreach (WorldWarDotData dot in dots)
		{
			if (dot.bestAttackHistory != null && dot.bestAttackHistory.starsWon < 1)
			{
				if (ahd == null)
				{
					if (dot.bestAttackHistory.attackerLevel - dot.bestAttackHistory.attackeeLevel > this.GetConfig().bestBattleThreshold)
					{
						ahd = dot.bestAttackHistory;
						playerName = dot.clanMember.id.name;
					}
				}
				else
				{
					int levelGap = dot.bestAttackHistory.attackerLevel - dot.bestAttackHistory.attackeeLevel;
					int bestLevelGap = ahd.attackerLevel - ahd.attackeeLevel;
					if (levelGap > bestLevelGap)
					{
						ahd = dot.bestAttackHistory;
						playerName = dot.clanMember.id.name;
					}
					else if (levelGap == bestLevelGap && ahd.damage < dot.bestAttackDamage)
					{
						ahd = dot.bestAttackHistory;
						playerName = dot.clanMember.id.name;
					}
				}
			}
		}
	}

	public WorldWarConfig GetConfig()
	{
		return Main.gameConfig.worldWarConfig;
	}

	public int GetDataFrame()
	{
		return this.m_dataFrame;
	}

	/// <summary>
	/// Searches good dots before bad dots and returns the first id match, or null.
	/// </summary>
	public WorldWarDotData GetDot(int playerID)
	{
		foreach (WorldWarDotData dot in this.goodGuys)
		{
			if (dot.clanMember.id.id == playerID)
			{
				return dot;
			}
		}
		foreach (WorldWarDotData dot in this.badGuys)
		{
			if (dot.clanMember.id.id == playerID)
			{
				return dot;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on the dot's position string; good dots are searched first.
	/// </summary>
	public WorldWarDotData GetDot(string territoryName)
	{
		foreach (WorldWarDotData dot in this.goodGuys)
		{
			if (dot.position == territoryName)
			{
				return dot;
			}
		}
		foreach (WorldWarDotData dot in this.badGuys)
		{
			if (dot.position == territoryName)
			{
				return dot;
			}
		}
		return null;
	}

	/// <summary>
	/// Scales by six and the town-hall factor, then rounds to the nearest hundred by adding 50,
	/// dividing by 100 and truncating. Example: 1000 gives 6050 / 100 = 60.5, truncated to 60, so
	/// 6000; 1234 gives 7454 / 100 → 74, so 7400.
	/// </summary>
	public static int GetFullWarLootValue(int amount, float townhallDeltaCoefficient = 1f)
	{
		return (int)(((float)amount * townhallDeltaCoefficient * 6f + 50f) / 100f) * 100;
	}

	public Alliance GetGoodAlliance()
	{
		return this.goodAlliance;
	}

	public List<ClanMember> GetGoodAllianceMembers()
	{
		return this.goodMembers;
	}

	/// <summary>
	/// Counts bad-side dots, where the good side's stars are recorded.
	/// </summary>
	public int GetGoodBattleResultCount(int stars)
	{
		int count = 0;
		foreach (WorldWarDotData dot in this.badGuys)
		{
			if (dot.stars == stars)
			{
				count++;
			}
		}
		return count;
	}

	public WorldWarDotData GetGoodGuyDot(int playerID)
	{
		foreach (WorldWarDotData dot in this.goodGuys)
		{
			if (dot.clanMember.id.id == playerID)
			{
				return dot;
			}
		}
		return null;
	}

	public List<WorldWarDotData> GetGoodGuys()
	{
		return this.goodGuys;
	}

	public int GetGoodNodeCount()
	{
		return this.goodNodeCount;
	}

	public WorldWarPlanMgr GetGoodPlanManager()
	{
		return this.m_goodPlanMgr;
	}

	public int GetGoodStars()
	{
		int totalStars = 0;
		foreach (WorldWarDotData dot in this.badGuys)
		{
			totalStars += dot.stars;
		}
		return totalStars;
	}

	/// <summary>
	/// Returns the index through IndexOf on the matched member, or -1 when the id is absent.
	/// </summary>
	public int GetIndexOfBadAllianceMember(int memberID)
	{
		foreach (ClanMember member in this.badMembers)
		{
			if (member.id.id == memberID)
			{
				return this.badMembers.IndexOf(member);
			}
		}
		return -1;
	}

	public int GetIndexOfGoodAllianceMember(int memberID)
	{
		foreach (ClanMember member in this.goodMembers)
		{
			if (member.id.id == memberID)
			{
				return this.goodMembers.IndexOf(member);
			}
		}
		return -1;
	}

	public Dictionary<TagEnum, FuzzedInt> GetLoot()
	{
		return this.myLoot;
	}

	public WorldWarMap GetMap()
	{
		return this.m_map;
	}

	/// <summary>
	/// Chooses map size from participant count: under 15 gives TWENTY, 15 to 29 gives FIFTY, 30 or
	/// more gives HUNDRED. Example: 14 gives TWENTY and 15 gives FIFTY.
	/// </summary>
	public WorldWarMap GetMap(int participants)
	{
		if (participants < 15)
		{
			return WorldWarMap.TWENTY;
		}
		if (participants < 30)
		{
			return WorldWarMap.FIFTY;
		}
		return WorldWarMap.HUNDRED;
	}

	public WorldWarDotData GetMyDotData()
	{
		return this.m_myDotData;
	}

	/// <summary>
	/// Stars earned per attack used; 0 when no attacks are used. Example: 9 stars over 6 attacks
	/// gives 1.5.
	/// </summary>
	public float GetNewStarsPerAttack(bool good)
	{
		int totalStars = (!good) ? this.GetBadStars() : this.GetGoodStars();
		if (this.GetAttacksUsed(good) == 0)
		{
			return 0f;
		}
		return (float)totalStars / (float)this.GetAttacksUsed(good);
	}

	/// <summary>
	/// Cycles forward through the bad members, wrapping from the last to the first. The loop does
	/// not break, so the last match wins. An unknown id leaves the index at 0 and returns the
	/// second member. An empty list throws on the final index.
	/// </summary>
	public PlayerID GetNextBadMember(int memberID)
	{
		int index = 0;
		foreach (ClanMember member in this.badMembers)
		{
			if (member.id.id == memberID)
			{
				index = this.badMembers.IndexOf(member);
			}
		}
		if (index < this.badMembers.Count - 1)
		{
			return this.badMembers[index + 1].id;
		}
		return this.badMembers[0].id;
	}

	/// <summary>
	/// Same wrap-around as GetNextBadMember over the good members. Example: with 5 members, the
	/// member at index 4 yields member 0.
	/// </summary>
	public PlayerID GetNextGoodMember(int memberID)
	{
		int index = 0;
		foreach (ClanMember member in this.goodMembers)
		{
			if (member.id.id == memberID)
			{
				index = this.goodMembers.IndexOf(member);
			}
		}
		if (index < this.goodMembers.Count - 1)
		{
			return this.goodMembers[index + 1].id;
		}
		return this.goodMembers[0].id;
	}

	/// <summary>
	/// Returns a new list, so callers may change it without touching goodGuys or badGuys, though
	/// the dot objects themselves are shared.
	/// </summary>
	public List<WorldWarDotData> GetPlayers()
	{
		List<WorldWarDotData> players = new List<WorldWarDotData>();
		players.AddRange(this.goodGuys);
		players.AddRange(this.badGuys);
		return players;
	}

	/// <summary>
	/// Steps backward with wrap-around. An unknown id leaves the index at 0 and therefore returns
	/// the last member.
	/// </summary>
	public PlayerID GetPreviousBadMember(int memberID)
	{
		int index = 0;
		foreach (ClanMember member in this.badMembers)
		{
			if (member.id.id == memberID)
			{
				index = this.badMembers.IndexOf(member);
			}
		}
		if (index > 0)
		{
			return this.badMembers[index - 1].id;
		}
		return this.badMembers[this.badMembers.Count - 1].id;
	}

	public PlayerID GetPreviousGoodMember(int memberID)
	{
		int index = 0;
		foreach (ClanMember member in this.goodMembers)
		{
			if (member.id.id == memberID)
			{
				index = this.goodMembers.IndexOf(member);
			}
		}
		if (index > 0)
		{
			return this.goodMembers[index - 1].id;
		}
		return this.goodMembers[this.goodMembers.Count - 1].id;
	}

	/// <summary>
	/// Multiplier is 2.4 for a tie, 6 for a win by the player's clan, otherwise 1.8. The result is
	/// rounded to the nearest hundred. Example: 500 on a win gives 3050 / 100 → 30, so 3000.
	/// </summary>
	public static int GetResultWarLoot(int amount)
	{
		float multiplier = 1.8f;
		if (Main.GetInstance().worldWarMgr.GetWinner() == -1)
		{
			multiplier = 2.4f;
		}
		else if (Main.GetInstance().worldWarMgr.GetWinner() == Main.GetInstance().pm.GetClanId2())
		{
			multiplier = 6f;
		}
		return (int)(((float)amount * multiplier + 50f) / 100f) * 100;
	}

	public double GetStartTime()
	{
		return this.startTime;
	}

	public WorldWarState GetState()
	{
		return this.m_state;
	}

	/// <summary>
	/// Turns a "continentIndex_number" key into the continent name from config plus the number
	/// padded to two digits. Example: "2_7" becomes continentMap[2] + "07". Input without an
	/// underscore throws on parts[1].
	/// </summary>
	public string GetTerritory(string territoryMap)
	{
		if (!string.IsNullOrEmpty(territoryMap))
		{
			char[] separator = new char[]
			{
				'_'
			};
			string[] parts = territoryMap.Split(separator);
			int index = Convert.ToInt32(parts[0]);
			int number = Convert.ToInt32(parts[1]);
			return this.GetConfig().continentMap[index] + number.ToString("00");
		}
		return string.Empty;
	}

	/// <summary>
	/// Reverse of GetTerritory: removes digits to get the continent name and non-digits to get the
	/// number. Example: "Asia05" becomes the index of "Asia" plus "_5", without padding. An unknown
	/// continent yields "-1_n". A key with no digits makes Convert.ToInt32 throw.
	/// </summary>
	public string GetTerritoryID(string territoryKey)
	{
		string continentName = Regex.Replace(territoryKey, "\\d", string.Empty);
		int number = Convert.ToInt32(Regex.Replace(territoryKey, "\\D", string.Empty));
		int continentIndex = -1;
		for (int i = 0; i < this.GetConfig().continentMap.Length; i++)
		{
			if (continentName == this.GetConfig().continentMap[i])
			{
				continentIndex = i;
				break;
			}
		}
		return continentIndex.ToString() + "_" + number.ToString();
	}

	public int GetTotalAttacks()
	{
		// Total for the player's own alliance only, at two attacks per member.
		return this.GetGoodAllianceMembers().Count * 2;
	}

	public double GetWarEndTime()
	{
		return this.warEndTime;
	}

	public double GetWarRealEndTime()
	{
		// Times are in seconds (the loader divides milliseconds by 1000), so this is 300 seconds
		// before warEndTime.
		return this.warEndTime - 300.0;
	}

	public List<AttackHistoryData> GetWarHistory()
	{
		return this.warHistory;
	}

	public int GetWarID()
	{
		return this.m_warID;
	}

	public List<int> GetWarParticipants()
	{
		return this.warParticipants;
	}

	public int GetWinner()
	{
		return this.winner;
	}

	public void GoHomeFromWar()
	{
		this.m_awayAtWar = false;
	}

	public bool InGracePeriod()
	{
		return this.m_inGracePeriod;
	}

	/// <summary>
	/// Full setup for a fresh session: clears lists, counters and flags, and sets the map to
	/// HUNDRED. Unlike Reset it leaves m_warID and cooldown unchanged. In debugMode the configured
	/// starting state overrides the alliance-based state.
	/// </summary>
	public void Init()
	{
		if (Main.GetInstance().pm.GetClanId2() != -1)
		{
			this.m_state = WorldWarState.IDLE;
		}
		else
		{
			this.m_state = WorldWarState.NOT_IN_ALLIANCE;
		}
		this.m_isLoadingData = false;
		this.m_inMaintenance = false;
		this.goodGuys.Clear();
		this.badGuys.Clear();
		this.goodMembers.Clear();
		this.badMembers.Clear();
		this.startTime = -1.0;
		this.warEndTime = -1.0;
		this.m_dataFrame = -1;
		this.goodAlliance = null;
		this.badAlliance = null;
		this.goodBattlesWon = 0;
		this.goodBattlesLost = 0;
		this.badBattlesWon = 0;
		this.badBattlesLost = 0;
		this.goodAverageDamage = 0f;
		this.badAverageDamage = 0f;
		this.m_searchInFlight = false;
		this.m_cancelInFlight = false;
		this.m_awayAtWar = false;
		this.fuzzedMyAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedGoodAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedBadAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.goodAllianceReady = false;
		this.badAllianceReady = false;
		this.warHistory.Clear();
		this.m_map = WorldWarMap.HUNDRED;
		this.worldNodes.Clear();
		this.worldNodeIndices.Clear();
		this.m_myDotData = null;
		this.goodNodeCount = 0;
		this.badNodeCount = 0;
		this.m_inGracePeriod = false;
		this.m_goodPlanMgr.Reset();
		this.m_badPlanMgr.Reset();
		if (Main.gameConfig.worldWarConfig.debugMode)
		{
			this.m_state = this.GetConfig().debugStartingState;
		}
	}

	public bool InMaintenance()
	{
		return this.m_inMaintenance;
	}

	/// <summary>
	/// True once the local clock has passed the next phase boundary while m_state still shows the
	/// earlier phase, before a load or FixedUpdate moves it on.
	/// </summary>
	public bool InTransition()
	{
		return (this.m_state == WorldWarState.PLANNING_DAY && Main.getTime() >= this.GetStartTime()) || (this.m_state == WorldWarState.BATTLE_DAY && Main.getTime() >= this.GetWarEndTime());
	}

	public bool IsAwayAtWar()
	{
		return this.m_awayAtWar;
	}

	public bool IsCancelInFlight()
	{
		return this.m_cancelInFlight;
	}

	/// <summary>
	/// Linear scan of good members; any id not found, including bad-side ids, returns false.
	/// </summary>
	public bool IsGoodGuy(int playerID)
	{
		foreach (ClanMember member in this.GetGoodAllianceMembers())
		{
			if (playerID == member.id.id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The local player is an observer when absent from the good member list, for example when they
	/// were not entered in this war.
	/// </summary>
	public bool IsObserver()
	{
		return this.GetIndexOfGoodAllianceMember(Main.GetInstance().pm.GetPlayerID().id) < 0;
	}

	public bool IsSearchInFlight()
	{
		return this.m_searchInFlight;
	}

	public void LeaveAlliance()
	{
		this.Reset();
		if (WinMgr.GetInstance().IsWorldWarActive())
		{
			WinMgr.GetInstance().worldWarWin.UpdateUI();
		}
		WinMgr.GetInstance().hudWin.UpdateWorldWarNotifPanel();
	}

	/// <summary>
	/// Each plan manager is reset before loading and receives its own current alliance id, which
	/// LoadWorldWarData sets just before calling this.
	/// </summary>
	public void LoadWarPlanData(Dictionary<string, object> data)
	{
		if (data.ContainsKey("m_goodPlanMgr"))
		{
			this.m_goodPlanMgr.Reset();
			this.m_goodPlanMgr.LoadData(data["m_goodPlanMgr"] as Dictionary<string, object>, this.m_goodPlanMgr.GetAllianceID());
		}
		if (data.ContainsKey("m_badPlanMgr"))
		{
			this.m_badPlanMgr.Reset();
			this.m_badPlanMgr.LoadData(data["m_badPlanMgr"] as Dictionary<string, object>, this.m_badPlanMgr.GetAllianceID());
		}
	}

	/// <summary>
	/// Does nothing, and never runs OnComplete, when data is null. Otherwise reads "war_data", sets
	/// the state and grace flag, and zeroes the aggregate counters and averages. For planning,
	/// battle or results it also merges both sides' rows into the dots, reads times, winner and
	/// averages, and requests both member lists. OnComplete runs later from DoOnComplete.
	/// </summary>
	public void LoadWorldWarData(Dictionary<string, object> data, Action OnComplete)
	{
		if (data != null)
		{
			Dictionary<string, object> warData = (Dictionary<string, object>)data["war_data"];
			string key = (string)warData["warState"];
			this.m_inGracePeriod = (key == "WAR_STATE_GRACE_PERIOD");
			// On an unknown key TryGetValue writes default(WorldWarState) into m_state.
			this.worldWarStateLookup.TryGetValue(key, out this.m_state);
			if (this.m_state == WorldWarState.SEARCHING)
			{
				this.warParticipants = new List<int>();
				int[] goodGuyIds = warData["good_guys"] as int[];
				foreach (int participantId in goodGuyIds)
				{
					this.warParticipants.Add(participantId);
				}
			}
			this.warHistory.Clear();
			// Side counters are zeroed on each load, so they only hold what is added after it;
			// myAttackCount is not reset here.
			this.goodAttackCount = 0;
			this.badAttackCount = 0;
			this.goodBattlesWon = 0;
			this.goodBattlesLost = 0;
			this.badBattlesWon = 0;
			this.badBattlesLost = 0;
			this.goodAverageDamage = 0f;
			this.badAverageDamage = 0f;
			if (this.m_state == WorldWarState.PLANNING_DAY || this.m_state == WorldWarState.BATTLE_DAY || this.m_state == WorldWarState.RESULTS)
			{
				int warId = -1;
				if (warData.ContainsKey("warId"))
				{
					warId = Convert.ToInt32(warData["warId"]);
				}
				// A different war id clears dots, members and counters so rows from two wars are
				// not merged into the same lists.
				if (this.m_warID != warId)
				{
					this.ResetData();
				}
				// warId stays -1 when the payload has no warId.
				this.m_warID = warId;
				if (warData.ContainsKey("currentDataFrame"))
				{
					this.m_dataFrame = Convert.ToInt32(warData["currentDataFrame"]);
				}
				int mapId = Convert.ToInt32(warData["mapId"]);
				switch (mapId)
				{
				case 0:
					this.m_map = WorldWarMap.TWENTY;
					break;
				case 1:
					this.m_map = WorldWarMap.FIFTY;
					break;
				case 2:
					this.m_map = WorldWarMap.HUNDRED;
					break;
				}
				int goodAllianceId = -1;
				int badAllianceId = -1;
				string goodDataKey = "alliance_1_war_data";
				string badDataKey = "alliance_2_war_data";
				string goodAvgDmgKey = "alliance1AvgDmg";
				string badAvgDmgKey = "alliance2AvgDmg";
				// Rows for a key are taken from the top-level data first and from war_data
				// otherwise; the same lookup order is used for all three row reads below.
				Dictionary<string, object>[] firstAllianceRows;
				if (data.ContainsKey(goodDataKey))
				{
					firstAllianceRows = (data[goodDataKey] as Dictionary<string, object>[]);
				}
				else
				{
					firstAllianceRows = (warData[goodDataKey] as Dictionary<string, object>[]);
				}
				Dictionary<string, object> firstRow = firstAllianceRows[0];
				int firstRowAllianceId = Convert.ToInt32(firstRow["clan_member_alliance_id"]);
				// The server's alliance order is arbitrary. If the first row of alliance 1 is not
				// the player's clan, every key is swapped so that "good" always means the player's
				// alliance.
				if (Main.GetInstance().pm.GetClanId2() != firstRowAllianceId)
				{
					goodDataKey = "alliance_2_war_data";
					badDataKey = "alliance_1_war_data";
					goodAvgDmgKey = "alliance2AvgDmg";
					badAvgDmgKey = "alliance1AvgDmg";
				}
				Dictionary<string, object>[] goodRows;
				if (data.ContainsKey(goodDataKey))
				{
					goodRows = (data[goodDataKey] as Dictionary<string, object>[]);
				}
				else
				{
					goodRows = (warData[goodDataKey] as Dictionary<string, object>[]);
				}
				bool firstGoodLoad = this.goodGuys.Count < 1;
				// The map is rebuilt only before the first good rows are added, while goodGuys is
				// still empty.
				if (this.goodGuys.Count < 1 && WinMgr.GetInstance().IsWorldWarLoaded())
				{
					WinMgr.GetInstance().worldWarWin.RebuildMap();
				}
				for (int i = 0; i < goodRows.Length; i++)
				{
					Dictionary<string, object> row = goodRows[i];
					int memberId = Convert.ToInt32(row["clan_member_user_id"]);
					// GetDot searches both sides, so an existing dot is updated in place by
					// LoadObject instead of being duplicated. The alliance id is taken from
					// whichever row is processed last.
					WorldWarDotData dot = this.GetDot(memberId);
					if (dot != null)
					{
						dot.LoadObject(row);
						goodAllianceId = dot.clanMember.clan.clanId;
					}
					else
					{
						WorldWarDotData newDot = new WorldWarDotData();
						newDot.LoadObject(row);
						this.goodGuys.Add(newDot);
						// Copies defensiveLevel onto the member so the goodMembers sort below
						// produces the same order as goodGuys.
						newDot.clanMember.defensiveRating = newDot.defensiveLevel;
						this.goodMembers.Add(newDot.clanMember);
						goodAllianceId = newDot.clanMember.clan.clanId;
						if (newDot.clanMember.id.id == Main.GetInstance().pm.id.id)
						{
							this.m_myDotData = newDot;
						}
					}
				}
				// Sorting happens only on the first load, so later loads keep positions stable.
				// Order is by defensive level, highest first, with ties broken by higher user id.
				// Example: (level 8, id 3), (10, 5), (10, 9) sort to (10, 9), (10, 5), (8, 3).
				if (firstGoodLoad)
				{
					this.goodGuys.Sort(delegate(WorldWarDotData a, WorldWarDotData b)
					{
						int result = b.defensiveLevel.CompareTo(a.defensiveLevel);
						if (result == 0)
						{
							result = b.clanMember.id.id.CompareTo(a.clanMember.id.id);
						}
						return result;
					});
					this.goodMembers.Sort(delegate(ClanMember a, ClanMember b)
					{
						int result = b.defensiveRating.CompareTo(a.defensiveRating);
						if (result == 0)
						{
							result = b.id.id.CompareTo(a.id.id);
						}
						return result;
					});
				}
				Dictionary<string, object>[] badRows;
				if (data.ContainsKey(badDataKey))
				{
					badRows = (data[badDataKey] as Dictionary<string, object>[]);
				}
				else
				{
					badRows = (warData[badDataKey] as Dictionary<string, object>[]);
				}
				bool firstBadLoad = this.badGuys.Count < 1;
				for (int j = 0; j < badRows.Length; j++)
				{
					Dictionary<string, object> row = badRows[j];
					int memberId = Convert.ToInt32(row["clan_member_user_id"]);
					WorldWarDotData dot = this.GetDot(memberId);
					if (dot != null)
					{
						dot.LoadObject(row);
						badAllianceId = dot.clanMember.clan.clanId;
					}
					else
					{
						WorldWarDotData newDot = new WorldWarDotData();
						newDot.LoadObject(row);
						this.badGuys.Add(newDot);
						newDot.clanMember.defensiveRating = newDot.defensiveLevel;
						this.badMembers.Add(newDot.clanMember);
						badAllianceId = newDot.clanMember.clan.clanId;
					}
				}
				// Same one-time descending sort as the good side, applied to the opponent's dots
				// and members.
				if (firstBadLoad)
				{
					this.badGuys.Sort(delegate(WorldWarDotData a, WorldWarDotData b)
					{
						int result = b.defensiveLevel.CompareTo(a.defensiveLevel);
						if (result == 0)
						{
							result = b.clanMember.id.id.CompareTo(a.clanMember.id.id);
						}
						return result;
					});
					this.badMembers.Sort(delegate(ClanMember a, ClanMember b)
					{
						int result = b.defensiveRating.CompareTo(a.defensiveRating);
						if (result == 0)
						{
							result = b.id.id.CompareTo(a.id.id);
						}
						return result;
					});
				}
				if (warData.ContainsKey("warStartTimeMS"))
				{
					// The server sends milliseconds; dividing by 1000 gives seconds to match
					// Main.getTime comparisons. Example: 90000 ms becomes 90.0.
					this.startTime = Convert.ToDouble(warData["warStartTimeMS"]) / 1000.0;
				}
				if (warData.ContainsKey("warEndTimeMS"))
				{
					this.warEndTime = Convert.ToDouble(warData["warEndTimeMS"]) / 1000.0;
				}
				if (warData.ContainsKey("winnerAllianceId"))
				{
					this.winner = Convert.ToInt32(warData["winnerAllianceId"]);
				}
				if (warData.ContainsKey(goodAvgDmgKey))
				{
					this.goodAverageDamage = Convert.ToSingle(warData[goodAvgDmgKey]);
				}
				if (warData.ContainsKey(badAvgDmgKey))
				{
					this.badAverageDamage = Convert.ToSingle(warData[badAvgDmgKey]);
				}
				// Each ready flag is cleared before its request goes out, so DoOnComplete waits
				// for answers belonging to this load.
				this.goodAllianceReady = false;
				Main.GetInstance().GetServer().GetAllianceMembers(goodAllianceId, delegate(Alliance alliance)
				{
					this.goodAlliance = alliance;
					this.goodAllianceReady = true;
					// Copies each member's rank onto the matching dot's clanMember; members
					// without a dot are skipped.
					foreach (ClanMember member in this.goodAlliance.members)
					{
						WorldWarDotData memberDot = this.GetDot(member.id.id);
						if (memberDot != null)
						{
							memberDot.clanMember.rank = member.rank;
						}
					}
				});
				this.badAllianceReady = false;
				Main.GetInstance().GetServer().GetAllianceMembers(badAllianceId, delegate(Alliance alliance)
				{
					this.badAlliance = alliance;
					this.badAllianceReady = true;
					foreach (ClanMember member in this.badAlliance.members)
					{
						WorldWarDotData memberDot = this.GetDot(member.id.id);
						if (memberDot != null)
						{
							memberDot.clanMember.rank = member.rank;
						}
					}
				});
				// Plan data is only loaded when plans are enabled, and only after the alliance ids
				// from this load have been set on both managers.
				if (GlobalVars.worldWarPlansEnabled)
				{
					this.m_goodPlanMgr.SetAllianceID(goodAllianceId);
					this.m_badPlanMgr.SetAllianceID(badAllianceId);
					this.LoadWarPlanData(warData);
				}
			}
			// Starts the wait for both member lists; it runs in every non-null load, including
			// states that skipped the member fetch.
			Main.GetInstance().StartCoroutine(this.DoOnComplete(OnComplete));
		}
	}

	/// <summary>
	/// Runs before an attack starts, removing the boost from every entity tagged attack_blessing.
	/// </summary>
	public void RemoveAttackBlessings()
	{
		foreach (EntityController blessing in Main.GetInstance().tagQuery.Get(TagEnum.attack_blessing))
		{
			blessing.RemovePlayerBoost();
		}
	}

	/// <summary>
	/// Records a finished attack on the defender's bad-side dot. The best attack is replaced when
	/// none exists yet (bestAttackPlayer.id below 0), when more stars are won, or on equal stars
	/// with a higher damage percent. The dot's stars change only on replacement, so they reflect
	/// the best attack. Defense totals, history and the player's own attacksDone list are updated
	/// in every case.
	/// </summary>
	public void ReportAttack(int victoryStars, PlayerModel defender)
	{
		WorldWarDotData badGuyDot = this.GetBadGuyDot(defender.GetPlayerID().id);
		AttackHistoryData attackHistoryData = Main.GetInstance().battleMgr.GetAttackHistoryData();
		if (badGuyDot.bestAttackPlayer.id < 0 || Main.GetInstance().battleMgr.GetVictoryCount() > badGuyDot.bestAttackHistory.starsWon || (Main.GetInstance().battleMgr.GetVictoryCount() == badGuyDot.bestAttackHistory.starsWon && Main.GetInstance().battleMgr.GetDamagePercent() > badGuyDot.bestAttackDamage))
		{
			badGuyDot.bestAttackPlayer.id = Main.GetInstance().pm.GetPlayerID().id;
			badGuyDot.bestAttackPlayer.name = Main.GetInstance().pm.GetPlayerID().name;
			badGuyDot.bestAttackDamage = Main.GetInstance().battleMgr.GetDamagePercent();
			badGuyDot.bestAttackHistory.attacker.name = attackHistoryData.attacker.name;
			badGuyDot.bestAttackHistory.attackerAllianceCrest = attackHistoryData.attackerAllianceCrest;
			badGuyDot.bestAttackHistory.starsWon = attackHistoryData.starsWon;
			badGuyDot.bestAttackHistory.damage = attackHistoryData.damage;
			// The locally built best attack has no replay address, so it is cleared instead of
			// keeping the previous one.
			badGuyDot.bestAttackHistory.replayUrl = null;
			badGuyDot.bestAttackHistory.attackee.id = attackHistoryData.attackee.id;
			badGuyDot.bestAttackHistory.attackee.name = attackHistoryData.attackee.name;
			badGuyDot.bestAttackHistory.attackeeAllianceCrest = attackHistoryData.attackeeAllianceCrest;
			badGuyDot.bestAttackHistory.attackTime = attackHistoryData.attackTime;
			badGuyDot.stars = victoryStars;
		}
		badGuyDot.totalDefenses++;
		if (victoryStars < 1)
		{
			// Only a zero-star attack counts as a successful defense.
			badGuyDot.successfulDefenses++;
		}
		this.warHistory.Add(attackHistoryData);
		this.warHistory.Sort((AttackHistoryData a, AttackHistoryData b) => a.attackTime.CompareTo(b.attackTime));
		this.m_myDotData.attacksDone.Add(attackHistoryData);
		WinMgr.GetInstance().worldWarReport.ReportAttack();
	}

	/// <summary>
	/// Drops the war identity, cooldown, in-flight flags, history and map (set to NONE), recomputes
	/// the state from clan membership, then calls ResetData for the per-war lists and counters.
	/// </summary>
	public void Reset()
	{
		this.m_warID = -1;
		this.m_dataFrame = -1;
		this.cooldown = 0.0;
		this.m_isLoadingData = false;
		this.m_inMaintenance = false;
		if (Main.GetInstance().pm.GetClanId2() != -1)
		{
			this.m_state = WorldWarState.IDLE;
		}
		else
		{
			this.m_state = WorldWarState.NOT_IN_ALLIANCE;
		}
		this.m_searchInFlight = false;
		this.m_cancelInFlight = false;
		this.m_awayAtWar = false;
		this.warHistory.Clear();
		this.m_map = WorldWarMap.NONE;
		this.worldNodes.Clear();
		this.worldNodeIndices.Clear();
		this.goodNodeCount = 0;
		this.badNodeCount = 0;
		this.m_inGracePeriod = false;
		this.ResetData();
	}

	/// <summary>
	/// Clears only per-war data; it keeps m_warID, m_state, warHistory and the map.
	/// LoadWorldWarData calls it on a war id change.
	/// </summary>
	public void ResetData()
	{
		this.goodGuys.Clear();
		this.badGuys.Clear();
		this.goodMembers.Clear();
		this.badMembers.Clear();
		this.startTime = -1.0;
		this.warEndTime = -1.0;
		this.goodAlliance = null;
		this.badAlliance = null;
		this.fuzzedMyAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedGoodAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.fuzzedBadAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, 0);
		this.goodBattlesWon = 0;
		this.goodBattlesLost = 0;
		this.badBattlesWon = 0;
		this.badBattlesLost = 0;
		this.goodAverageDamage = 0f;
		this.badAverageDamage = 0f;
		this.goodAllianceReady = false;
		this.badAllianceReady = false;
		this.m_myDotData = null;
		this.m_goodPlanMgr.Reset();
		this.m_badPlanMgr.Reset();
	}

	/// <summary>
	/// Marks the player as away before starting the visit, so IsAwayAtWar already reads true while
	/// the visit begins; GoHomeFromWar clears it.
	/// </summary>
	public void ScoutPlayer(PlayerID id)
	{
		this.m_awayAtWar = true;
		Main.GetInstance().StartPlayerVisit(id, true);
	}

	public void ScoutPlayer(WorldWarDotController targetDotController)
	{
		this.m_awayAtWar = true;
		// Only the numeric id is filled in; the name in this PlayerID stays at its default.
		PlayerID id = new PlayerID
		{
			id = targetDotController.GetDot().clanMember.id.id
		};
		Main.GetInstance().StartPlayerVisit(id, true);
	}

	/// <summary>
	/// Drops the call, and its OnComplete, when a load is already in flight or a persistence error
	/// is set. m_isLoadingData is cleared when the server answers, before the member fetches
	/// finish, so another load may start while DoOnComplete is still waiting.
	/// </summary>
	public void ServerLoadData(Action OnComplete = null)
	{
		if (!this.m_isLoadingData && !GlobalVars.inPersistenceError)
		{
			this.m_isLoadingData = true;
			Main.GetInstance().GetServer().GetWorldWar(Main.GetInstance().pm.GetClanId2(), delegate(bool success, bool maintenance, Dictionary<string, object> worldWarData)
			{
				if (!GlobalVars.inPersistenceError)
				{
					if (success)
					{
						this.LoadWorldWarData(worldWarData, delegate
						{
							// A caller-supplied OnComplete replaces the default refresh; without
							// one, the open window or the HUD notification panel is updated.
							if (OnComplete != null)
							{
								OnComplete();
								return;
							}
							if (WinMgr.GetInstance().IsWorldWarActive())
							{
								WinMgr.GetInstance().worldWarWin.UpdateUI();
							}
							else
							{
								WinMgr.GetInstance().hudWin.UpdateWorldWarNotifPanel();
							}
						});
					}
					else if (maintenance && WinMgr.GetInstance().IsWorldWarActive())
					{
						WinMgr.GetInstance().HideWorldWar();
						WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_down_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_down_body"), delegate
						{
						}, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
					}
					this.m_inMaintenance = maintenance;
				}
				this.m_isLoadingData = false;
			});
		}
	}

	public void SetAttackCount(int count)
	{
		this.myAttackCount = count;
	}

	public void SetDirty()
	{
		this.m_dataFrame = -1;
	}

	/// <summary>
	/// Stores through the shared coefficients; only GOLD, FOOD and OIL exist in myLoot.
	/// </summary>
	public void SetLoot(TagEnum key, int amount)
	{
		this.myLoot[key].Set(ref WorldWarMgr.worldWarCoefficients, amount);
	}

	/// <summary>
	/// Counts the attack as soon as it starts: both the personal and the good-side counters rise
	/// before any result is known, and blessings are removed first.
	/// </summary>
	public void StartAttack(WorldWarDotController targetDotController)
	{
		this.m_awayAtWar = true;
		PlayerID target = new PlayerID
		{
			id = targetDotController.GetDot().clanMember.id.id
		};
		this.RemoveAttackBlessings();
		Main.GetInstance().StartWorldWarPlayerAttack(target, null);
		this.myAttackCount++;
		this.goodAttackCount++;
	}

	public void StartWorldWarHeartbeat()
	{
		Main.GetInstance().StartCoroutine(this.coroutineHeartbeat());
	}

	/// <summary>
	/// Polls only while at home with the world war window open. It stamps cooldown, which also
	/// throttles ButtonLoadData for 30 seconds. Searching polls status and loads fully once
	/// planning or battle begins. Other states except RESULTS reload every beat, and RESULTS is not
	/// polled.
	/// </summary>
	public void WorldWarHeartbeat()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && WinMgr.GetInstance().IsWorldWarActive())
		{
			this.cooldown = Main.getTime();
			if (Main.GetInstance().pm.GetClanId2() != -1)
			{
				if (this.m_state == WorldWarState.SEARCHING)
				{
					Main.GetInstance().GetServer().GetWorldWarStatus(Main.GetInstance().pm.GetClanId2(), delegate(Dictionary<string, object> status)
					{
						string key = (string)status["war_state"];
						WorldWarState worldWarState = this.worldWarStateLookup[key];
						switch (worldWarState)
						{
						case WorldWarState.PLANNING_DAY:
						case WorldWarState.BATTLE_DAY:
							this.ServerLoadData(null);
							// The planning banner is shown only for the exact planning key, not
							// for battle or grace-period states.
							if (WinMgr.GetInstance().IsWorldWarActive() && key == "WAR_STATE_PLANNING")
							{
								GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_planning_title"));
							}
							break;
						}
					});
				}
				else if (this.m_state != WorldWarState.RESULTS)
				{
					this.ServerLoadData(null);
				}
			}
			else
			{
				this.AllianceCheck(null);
			}
		}
	}

	/// <summary>
	/// Attack counters are kept as FuzzedInt values and exposed as plain ints; each read or write
	/// goes through the shared coefficients by ref.
	/// </summary>
	private int badAttackCount
	{
		get
		{
			return this.fuzzedBadAttackCount.Get(ref WorldWarMgr.worldWarCoefficients);
		}
		set
		{
			this.fuzzedBadAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, value);
		}
	}

	private int goodAttackCount
	{
		get
		{
			return this.fuzzedGoodAttackCount.Get(ref WorldWarMgr.worldWarCoefficients);
		}
		set
		{
			this.fuzzedGoodAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, value);
		}
	}

	private int myAttackCount
	{
		get
		{
			return this.fuzzedMyAttackCount.Get(ref WorldWarMgr.worldWarCoefficients);
		}
		set
		{
			this.fuzzedMyAttackCount.Set(ref WorldWarMgr.worldWarCoefficients, value);
		}
	}
}
