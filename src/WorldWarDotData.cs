/*
 * Holds one territory dot of the world war map: its owning clan member, territory, offensive and
 * defensive levels, best attack, attack list, defense tallies, donated troops and three loot
 * amounts. LoadObject fills these fields from a string-keyed dictionary. As it goes, it pushes
 * histories and totals into Main's worldWarMgr, so every call adds to that manager's counts again.
 * The loot values sit in FuzzedInt fields that read and write through one static coefficient set
 * built in the static constructor. CanAttack, IsGoodGuy and IsPlayer compare the loaded clan and
 * member ids with those from Main's pm.
 */
using System;
using System.Collections.Generic;

public class WorldWarDotData
{
	public ClanMember clanMember;

	public string position;

	public string donateMessage;

	public int offensiveLevel;

	public int defensiveLevel;

	public PlayerID bestAttackPlayer;

	public AttackHistoryData bestAttackHistory;

	public int bestAttackDamage;

	public List<AttackHistoryData> attacksDone;

	public int totalDefenses;

	public int successfulDefenses;

	public List<TroopModel> currentDonatedTroops;

	public int totalDonatedTroops;

	/// <summary>
	/// Shared by every instance and passed by ref to each FuzzedInt Create, Get and Set call in
	/// this class.
	/// </summary>
	public static FuzzingCoefficients lootCoefficients;

	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 2985424553u;

	private const uint XOR2 = 3807564452u;

	private FuzzedInt m_fuzzedGoldAvailable;

	private FuzzedInt m_fuzzedFoodAvailable;

	private FuzzedInt m_fuzzedOilAvailable;

	public int stars;

	/// <summary>
	/// Each loot property reads and writes through its matching fuzzed field rather than a plain
	/// int, using the shared lootCoefficients.
	/// </summary>
	public int foodAvailable
	{
		get
		{
			return m_fuzzedFoodAvailable.Get(ref lootCoefficients);
		}
		set
		{
			m_fuzzedFoodAvailable.Set(ref lootCoefficients, value);
		}
	}

	public int goldAvailable
	{
		get
		{
			return m_fuzzedGoldAvailable.Get(ref lootCoefficients);
		}
		set
		{
			m_fuzzedGoldAvailable.Set(ref lootCoefficients, value);
		}
	}

	public int oilAvailable
	{
		get
		{
			return m_fuzzedOilAvailable.Get(ref lootCoefficients);
		}
		set
		{
			m_fuzzedOilAvailable.Set(ref lootCoefficients, value);
		}
	}

	/// <summary>
	/// Fills lootCoefficients from the three private constants. The runtime runs this before any
	/// instance constructor, and the instance constructor needs the coefficients for
	/// FuzzedInt.Create.
	/// </summary>
	static WorldWarDotData()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		FuzzingCoefficients fuzzingCoefficients2 = fuzzingCoefficients;
		fuzzingCoefficients2.random = 123456789;
		fuzzingCoefficients2.xor1 = 2985424553u;
		fuzzingCoefficients2.xor2 = 3807564452u;
		fuzzingCoefficients = fuzzingCoefficients2;
		lootCoefficients = fuzzingCoefficients;
	}

	public WorldWarDotData()
	{
		bestAttackPlayer = new PlayerID();
		attacksDone = new List<AttackHistoryData>();
		currentDonatedTroops = new List<TroopModel>();
		// Created from 0 so the loot properties can be read before LoadObject ever sets them.
		m_fuzzedGoldAvailable = FuzzedInt.Create(ref lootCoefficients, 0);
		m_fuzzedFoodAvailable = FuzzedInt.Create(ref lootCoefficients, 0);
		m_fuzzedOilAvailable = FuzzedInt.Create(ref lootCoefficients, 0);
	}

	/// <summary>
	/// Exact negation of IsGoodGuy: a dot whose clan id differs from the player's clan id is
	/// attackable.
	/// </summary>
	public bool CanAttack()
	{
		return Main.GetInstance().pm.GetClanId2() != clanMember.clan.clanId;
	}

	public bool HasMaxStars()
	{
		return stars >= GlobalVars.MAX_VICTORY_STARS;
	}

	public bool IsGoodGuy()
	{
		return Main.GetInstance().pm.GetClanId2() == clanMember.clan.clanId;
	}

	public bool IsPlayer()
	{
		return clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id;
	}

	/// <summary>
	/// dotData must be a Dictionary&lt;string, object&gt;. Keys read without a ContainsKey check
	/// are required, while an absent optional key leaves that field's previous value in place.
	/// </summary>
	public void LoadObject(object dotData)
	{
		Dictionary<string, object> data = dotData as Dictionary<string, object>;
		// The member object is reused across reloads, but its clan is replaced on every call.
		if (clanMember == null)
		{
			clanMember = new ClanMember();
			clanMember.id = new PlayerID();
		}
		clanMember.id.id = Convert.ToInt32(data["clan_member_user_id"]);
		clanMember.clan = new Clan2();
		clanMember.clan.clanId = Convert.ToInt32(data["clan_member_alliance_id"]);
		clanMember.worldWarStatus = true;
		clanMember.worldWarPreference = true;
		clanMember.id.name = (string)data["clan_member_name"];
		clanMember.xp = Convert.ToInt32(data["level"]);
		clanMember.nation = Tag.GetTagFromString((string)data["nation"]);
		// An unrecognised nation string falls back to DEFAULT.
		if (clanMember.nation == TagEnum.INVALID)
		{
			clanMember.nation = TagEnum.DEFAULT;
		}
		clanMember.age = Convert.ToInt32(data["age"]);
		position = Main.GetInstance().worldWarMgr.GetTerritory((string)data["position"]);
		offensiveLevel = Convert.ToInt32(data["offensive_level"]);
		defensiveLevel = Convert.ToInt32(data["defensive_level"]);
		bestAttackHistory = new AttackHistoryData();
		Dictionary<string, object> bestAttack = data["best_attack_history"] as Dictionary<string, object>;
		// Without an ahd entry the best attack stays a fresh AttackHistoryData, so damage,
		// attacker and stars come from its defaults.
		if (bestAttack.ContainsKey("ahd"))
		{
			Dictionary<string, object> attackData = bestAttack["ahd"] as Dictionary<string, object>;
			string replay_url = (string)bestAttack["replay_url"];
			// replay_version is optional, and -1 marks it as absent.
			int replay_version = (bestAttack.ContainsKey("replay_version") ? Convert.ToInt32(bestAttack["replay_version"]) : (-1));
			bestAttackHistory.LoadObjectWorldWar(attackData, replay_url, replay_version);
		}
		bestAttackDamage = bestAttackHistory.damage;
		bestAttackPlayer.id = bestAttackHistory.attacker.id;
		bestAttackPlayer.name = bestAttackHistory.attacker.name;
		stars = bestAttackHistory.starsWon;
		// Clamps stars at zero, so for example -1 becomes 0.
		if (stars < 0)
		{
			stars = 0;
		}
		if (data.ContainsKey("attack_histories"))
		{
			// The attack list is cleared and rebuilt only when the value is an array of
			// dictionaries; otherwise the old attacks remain.
			Dictionary<string, object>[] histories = data["attack_histories"] as Dictionary<string, object>[];
			if (histories != null)
			{
				attacksDone.Clear();
				List<Dictionary<string, object>> historyList = new List<Dictionary<string, object>>();
				for (int i = 0; i < histories.Length; i++)
				{
					historyList.Add(histories[i]);
				}
				foreach (Dictionary<string, object> history in historyList)
				{
					// A malformed entry is logged and skipped without stopping the rest. It is
					// neither added to attacksDone nor sent to worldWarMgr.
					try
					{
						Dictionary<string, object> attackData = history["ahd"] as Dictionary<string, object>;
						string replay_url = (string)history["replay_url"];
						int replay_version = (history.ContainsKey("replay_version") ? Convert.ToInt32(history["replay_version"]) : (-1));
						AttackHistoryData attackHistoryData = new AttackHistoryData();
						attackHistoryData.LoadObjectWorldWar(attackData, replay_url, replay_version);
						attacksDone.Add(attackHistoryData);
						Main.GetInstance().worldWarMgr.AddWarHistory(attackHistoryData);
					}
					catch (Exception ex)
					{
						DBG.Log("attack_history_data_error: " + ex.Message, DBG.LogSeverity.ERROR);
					}
				}
				// Orders the attacks oldest first by attackTime.
				if (attacksDone.Count > 1)
				{
					attacksDone.Sort((AttackHistoryData a, AttackHistoryData b) => a.attackTime.CompareTo(b.attackTime));
				}
			}
		}
		totalDefenses = Convert.ToInt32(data["total_defenses"]);
		successfulDefenses = Convert.ToInt32(data["successful_defenses"]);
		// Donated troops are rebuilt only from an array of dictionaries, and entries whose
		// troopType loads as NULL are dropped.
		if (data.ContainsKey("territory_donated_defensive_troops") && data["territory_donated_defensive_troops"] is Dictionary<string, object>[])
		{
			currentDonatedTroops.Clear();
			Dictionary<string, object>[] donatedTroops = data["territory_donated_defensive_troops"] as Dictionary<string, object>[];
			foreach (Dictionary<string, object> troopData in donatedTroops)
			{
				TroopModel troopModel = new TroopModel();
				troopModel.LoadObject(troopData);
				if (troopModel.troopType != TagEnum.NULL)
				{
					currentDonatedTroops.Add(troopModel);
				}
			}
		}
		if (data.ContainsKey("territory_donated_defensive_troop_capacity"))
		{
			totalDonatedTroops = Convert.ToInt32(data["territory_donated_defensive_troop_capacity"]);
		}
		if (data.ContainsKey("donation_message"))
		{
			donateMessage = (string)data["donation_message"];
			// A null or empty message is replaced by the localized troop request text; any other
			// text is unescaped.
			if (string.IsNullOrEmpty(donateMessage))
			{
				donateMessage = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_troop_request_message");
			}
			else
			{
				donateMessage = Util.TotallyUnEscape(donateMessage);
			}
		}
		// Attack count and earned loot are pushed to worldWarMgr only for the local player's own
		// dot.
		if (clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id)
		{
			Main.GetInstance().worldWarMgr.SetAttackCount(Convert.ToInt32(data["total_attack_count"]));
			if (data.ContainsKey("totalFoodEarned"))
			{
				Main.GetInstance().worldWarMgr.SetLoot(TagEnum.FOOD, Convert.ToInt32(data["totalFoodEarned"]));
			}
			if (data.ContainsKey("totalGoldEarned"))
			{
				Main.GetInstance().worldWarMgr.SetLoot(TagEnum.GOLD, Convert.ToInt32(data["totalGoldEarned"]));
			}
			if (data.ContainsKey("totalOilEarned"))
			{
				Main.GetInstance().worldWarMgr.SetLoot(TagEnum.OIL, Convert.ToInt32(data["totalOilEarned"]));
			}
		}
		if (data.ContainsKey("goldAvailable"))
		{
			goldAvailable = Convert.ToInt32(data["goldAvailable"]);
		}
		if (data.ContainsKey("foodAvailable"))
		{
			foodAvailable = Convert.ToInt32(data["foodAvailable"]);
		}
		if (data.ContainsKey("oilAvailable"))
		{
			oilAvailable = Convert.ToInt32(data["oilAvailable"]);
		}
		// Defenses count for the opposing side. For a friendly dot with totalDefenses 5 and
		// successfulDefenses 3, the bad side is credited with 2 battles won and 3 lost. These Add
		// calls accumulate on every load.
		if (IsGoodGuy())
		{
			Main.GetInstance().worldWarMgr.AddGoodAttackCount(Convert.ToInt32(data["total_attack_count"]));
			Main.GetInstance().worldWarMgr.AddBadBattleWon(totalDefenses - successfulDefenses);
			Main.GetInstance().worldWarMgr.AddBadBattleLost(successfulDefenses);
		}
		else
		{
			Main.GetInstance().worldWarMgr.AddBadAttackCount(Convert.ToInt32(data["total_attack_count"]));
			Main.GetInstance().worldWarMgr.AddGoodBattleWon(totalDefenses - successfulDefenses);
			Main.GetInstance().worldWarMgr.AddGoodBattleLost(successfulDefenses);
		}
	}
}
