/*
 * Builds analytics events from game state and queues or sends them as URL strings to the game
 * server. Each public event method creates an OmniataCall named after one event, copies values
 * from the game's managers (battle, troops, player, world war) into its string fields, adds player
 * age and level, and calls Send on it. EnqueueCall and SendCallImmediately turn a call into a URL:
 * the first adds it to a FIFO queue that DispatchAnalyticsEvents later drains, and the second
 * posts it at once. Flush and LoadAnalyticsEventsFromDisk save that queue to a local JSON file and
 * restore it. UserCode lazily builds and saves a per-install identifier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using JsonFx.Json;

public class Omniata: IAnalyticsPlatform {
	
	/// <summary>
	/// Per-platform API key strings; in the shown code Key returns only the Android one, on every
	/// platform.
	/// </summary>
	const string IOS_API_KEY = "ios";
	const string ANDROID_API_KEY = "android";
	const string WINDOWS_EDITOR_API_KEY = "win_editor";
	const string OSX_EDITOR_API_KEY = "osx_editor";
	const string UNSUPPORTED_DEVICE_API_KEY = "NOT_YET_SUPPORTED";
	/// <summary>
	/// Both local files are resolved with NAMESPACE through IOUtil.GetLocalFilePath, so the saved
	/// queue and the user code share one location.
	/// </summary>
	const string SAVED_ANALYTICS_FILE_NAME = "saved_analytics.txt";
	const string USER_CODE_FILE_NAME = "user_code.txt";
	const string NAMESPACE = "Analytics";

	/// <summary>
	/// FIFO of event URLs waiting to be posted. EnqueueCall and LoadAnalyticsEventsFromDisk add to
	/// it, DispatchAnalyticsEvents removes from it, and Flush copies it to disk without emptying
	/// it.
	/// </summary>
	private Queue<string> m_eventURLs = new Queue<string> ();

	/// <summary>
	/// Cache for UserCode; null means it has not been read or generated yet.
	/// </summary>
	private string _userCode;

	/// <summary>
	/// One shared hasher, used only by UserCode to derive the user code.
	/// </summary>
	static readonly MD5 MD5 = MD5.Create();
	
	/// <summary>
	/// Backing field for the lazily created Instance.
	/// </summary>
	static Omniata instance;
	
	/// <summary>
	/// A deal's position in this list is the index SpecialDealGiftEvent takes, so reordering
	/// entries changes which currency a given index reports.
	/// </summary>
	List<TagEnum> m_specialDealEnums = new List<TagEnum>() 
	{TagEnum.starter_house,
		TagEnum.special_deal_horsemen,
		TagEnum.special_deal_tech_machinery,
		TagEnum.special_deal_castle,
		TagEnum.special_deal_tech_commerce,
		TagEnum.special_deal_arquebusier,
		TagEnum.special_deal_tech_engineering,
		TagEnum.special_deal_cannon,
		TagEnum.special_deal_tech_standing_army};

	/// <summary>
	/// The constructor takes no access modifier, so it is private and Instance is the only way to
	/// get an object.
	/// </summary>
	Omniata () {
	}

	/// <summary>
	/// Adds the age and level fields; with a null model the event is sent without them.
	/// </summary>
	private void AddStandardPlayerInfo(IAnalyticsCall analyticsEvent, PlayerModel pm)
	{
		if (pm != null)
		{
			analyticsEvent["age"] = pm.GetAge().ToString();
			analyticsEvent["level"] = pm.GetLevel().ToString();
		}
	}

    /// <summary>
    /// Reports an alliance's settings as one event. Every argument becomes a string field, and no
    /// player info is added.
    /// </summary>
    public void AllianceEvent(int alliance_id, bool clean_language, string description, string invite_rules, string language, string min_trophies, string name, int rank, int member_count)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_alliance");
        analyticsEvent["alliance_id"] = alliance_id.ToString();
        analyticsEvent["clean_language_only"] = clean_language.ToString();
		analyticsEvent["description"] = description;
        analyticsEvent["invite_rules"] = invite_rules;
        analyticsEvent["language_spoken"] = language;
        analyticsEvent["minimum_trophies"] = min_trophies.ToString();
        analyticsEvent["name"] = name;
        analyticsEvent["rank"] = rank.ToString();
        analyticsEvent["member_count"] = member_count.ToString();
        analyticsEvent.Send();
    }
	
	/// <summary>
	/// Sends a PvE battle funnel step only when the battle manager, player status and defender
	/// model all exist; otherwise nothing is sent and no error is raised.
	/// </summary>
	public void BattleFunnelPveEvent(string step, string name = "")
	{
		BattleMgr battleMgr = Main.GetInstance().battleMgr;
		if (battleMgr != null)
		{
			PlayerStatusModel psm = Main.GetInstance().psm;
			if (psm != null)
			{
				if (battleMgr.GetDefenderModel () != null)
				{
					// The rating is truncated to an int before it is reported as trophies.
					int attacker_rating = (int)psm.rating;
					int defender_gold = battleMgr.GetResource (TagEnum.GOLD);
					int defender_food = battleMgr.GetResource (TagEnum.FOOD);
					int defender_oil = battleMgr.GetResource (TagEnum.OIL);
					
					IAnalyticsCall analyticsEvent = new OmniataCall ("om_battle_funnel_pve");
					analyticsEvent ["step"] = step;
					analyticsEvent ["attacker_trophies"] = attacker_rating.ToString ();
					analyticsEvent ["defender_gold"] = defender_gold.ToString ();
					analyticsEvent ["defender_food"] = defender_food.ToString ();
					analyticsEvent ["defender_oil"] = defender_oil.ToString ();
					analyticsEvent ["dot_name"] = battleMgr.GetMapId ();
					analyticsEvent ["name"] = name;
					AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
					analyticsEvent.Send();
				}
			}
		}
	}
	
	/// <summary>
	/// Sends a PvP battle funnel step. It needs the attacker status, the defender status and the
	/// defender model; if any of them is null the event is dropped without notice.
	/// </summary>
	public void BattleFunnelPvpEvent(string step, int defenderId, bool isWorldWar = false)
	{
		BattleMgr battleMgr = Main.GetInstance().battleMgr;
		if (battleMgr != null)
		{
			PlayerStatusModel psm = Main.GetInstance().psm;
			PlayerStatusModel psm_enemy = battleMgr.GetPlayerBeingAttackedStatusModel();
			PlayerModel pm_enemy = battleMgr.GetDefenderModel();
			if (psm != null && psm_enemy != null && pm_enemy != null)
			{
				int attacker_rating = (int)psm.rating;
				int defender_rating = (int)psm_enemy.rating;
				int defender_gold = battleMgr.GetResource(TagEnum.GOLD);
				int defender_food = battleMgr.GetResource(TagEnum.FOOD);
				int defender_oil = battleMgr.GetResource(TagEnum.OIL);
				int defender_age = pm_enemy.GetAge();
				
				IAnalyticsCall analyticsEvent = new OmniataCall("om_battle_funnel_pvp");
				// World war steps share this event name, so a prefix tells them apart: a step of X
				// is recorded as war_X.
				if (isWorldWar) {
					analyticsEvent ["step"] = "war_" + step;
				}
				else
				{
					analyticsEvent ["step"] = step;
				}
				analyticsEvent["attacker_trophies"] = attacker_rating.ToString();
				analyticsEvent["defender_trophies"] = defender_rating.ToString();
				analyticsEvent["defender_gold"] = defender_gold.ToString();
				analyticsEvent["defender_food"] = defender_food.ToString();
				analyticsEvent["defender_oil"] = defender_oil.ToString();
				analyticsEvent["defender_age"] = defender_age.ToString();
				analyticsEvent["defender_id"] = defenderId.ToString();
				AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
				analyticsEvent.Send();
			}
		}
	}

    /// <summary>
    /// A sequence of -1, the default, means no sequence, and the field is left out of the event.
    /// </summary>
    public void BattleLoadEvent(string step, string elapsed_time, string defender_uid, int sequence = -1)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_battle_load");
        analyticsEvent["step"] = step;
        analyticsEvent["elapsed_time"] = elapsed_time;
        analyticsEvent["defender_uid"] = defender_uid;
        if (sequence != -1)
        {
            analyticsEvent["sequence"] = sequence.ToString();
        }
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        analyticsEvent.Send();
    }

    /// <summary>
    /// Sends one stats event per troop type, per spell type and per donated troop type used in the
    /// attack, so one battle yields many events that share battle_id and ts. The world war flag
    /// switches the event name and adds war and alliance ids to each row.
    /// </summary>
    public void BattleStatsEvent(double ts, bool worldWar = false)
    {
        BattleMgr battleMgr = Main.GetInstance().battleMgr;
		PlayerModel pm = Main.GetInstance().pm;
		TroopMgr troopMgr = Main.GetInstance().troopMgr;

        string eventName = (worldWar ? "om_war_battle_stats" : "om_battle_stats");

        // Any state other than the single-player attack counts as pvp.
        string battleType = (battleMgr.GetBattleState() == Main.GamePlayState.Attack_Single_Player) ? "pve" : "pvp";
		// Goes over every current troop type but skips types none of which were brought, so types
		// with zero brought troops produce no row.
		foreach( TagEnum troop_type in troopMgr.GetCurrentTroops().Keys ) {
			int attackBroughtTroopNum = troopMgr.GetBroughtTroops()[troop_type];
			if (attackBroughtTroopNum == 0) {
				continue;
			}
			
            IAnalyticsCall analyticsEvent = new OmniataCall(eventName);

            analyticsEvent["battle_id"] = battleMgr.GetBattleID();
            analyticsEvent["battle_type"] = battleType;

            if (worldWar)
            {
                analyticsEvent["war_id"] = Main.GetInstance().worldWarMgr.GetWarID().ToString();
                analyticsEvent["attacker_alliance_id"] = Main.GetInstance().worldWarMgr.GetGoodAlliance().info.clanId.ToString();
            }
			
			// The troop config's type picks the row type: general, mercenary, or troop for all
			// other kinds.
			if (TroopConfig.Get(troop_type).type == TagEnum.general) {
			    analyticsEvent["type"] = "general";
            }
            else if (TroopConfig.Get(troop_type).type == TagEnum.mercenary) {
			    analyticsEvent["type"] = "mercenary";
            }
			else {
				analyticsEvent["type"]  = "troop";
			}
			
			analyticsEvent["name"]  = Tag.GetStringFromTag(troop_type);
			analyticsEvent["level"]  = pm.GetTroopLevel(troop_type).ToString();
			analyticsEvent["brought"]  = attackBroughtTroopNum.ToString();
			analyticsEvent["used"]  = troopMgr.GetSpentTroop(troop_type).ToString();
			analyticsEvent["returned"]  = battleMgr.GetSurvivorCount(troop_type).ToString();
			analyticsEvent["damage_dealt"]  = battleMgr.GetTroopTotalDamage(troop_type).ToString();
			// The caller's timestamp replaces the default ts, so every row from this battle
			// carries the same time.
			analyticsEvent.SetOverride("ts", ts.ToString());
			
			analyticsEvent.Send();
		}

		// Send battle information for each spell that was brought to the attack.
		foreach( TagEnum spell_type in battleMgr.GetSpellsBrought().Keys ) {
			// Spells have no survivors, so returned is always 0 for these rows, and damage is not
			// reported.
			int spellsBrought = battleMgr.GetSpellsBrought()[spell_type];

            IAnalyticsCall analyticsEvent = new OmniataCall(eventName);

            analyticsEvent["battle_id"] = battleMgr.GetBattleID();
            analyticsEvent["battle_type"] = battleType;
			
            if (worldWar)
            {
                analyticsEvent["war_id"] = Main.GetInstance().worldWarMgr.GetWarID().ToString();
                analyticsEvent["attacker_alliance_id"] = Main.GetInstance().worldWarMgr.GetGoodAlliance().info.clanId.ToString();
            }

			analyticsEvent["type"]  = "war_tactic";
			analyticsEvent["name"]  = Tag.GetStringFromTag(spell_type);
			analyticsEvent["level"]  = SpellMgr.instance.GetSpellLevel(spell_type).ToString();
			analyticsEvent["brought"]  = spellsBrought.ToString();
			analyticsEvent["used"]  = battleMgr.GetSpellUsed(spell_type).ToString();
			analyticsEvent["returned"]  = (0).ToString();
			analyticsEvent.SetOverride("ts", ts.ToString());
			
			analyticsEvent.Send();
		}

		// Collect donated troops for the battle (if any)
		Dictionary<TagEnum, int> donatedTroops = new Dictionary<TagEnum, int>();
		// Counts donated units by troop type; for example three units of one type and one of
		// another give counts of 3 and 1.
		List<TroopModel> donatedUnits = Main.GetInstance().pm.GetDonatedTroops2();
		if( donatedUnits != null ) {
			foreach( TroopModel curr in donatedUnits ) {
				if( !donatedTroops.ContainsKey(curr.troopType) ) {
					donatedTroops.Add(curr.troopType, 1);
				}
				else {
					donatedTroops[curr.troopType] += 1;
				}
			}
		}
		
		// Check if any of these donated troops were deployed to battle
		bool wereDonatedTroopsDeployed = (Main.GetInstance().tagQuery.GetOne(TagEnum.donated_troops_marker) != null);
		
		// Send battle data about these donated troops
		foreach( TagEnum curr in donatedTroops.Keys ) {
            IAnalyticsCall analyticsEvent = new OmniataCall(eventName);

			int num = donatedTroops[curr];
			
            analyticsEvent["battle_id"] = battleMgr.GetBattleID();
            analyticsEvent["battle_type"] = battleType;
			
            if (worldWar)
            {
                analyticsEvent["war_id"] = Main.GetInstance().worldWarMgr.GetWarID().ToString();
                analyticsEvent["attacker_alliance_id"] = Main.GetInstance().worldWarMgr.GetGoodAlliance().info.clanId.ToString();
            }
			
			analyticsEvent["type"]  = "donated_troop";
			analyticsEvent["name"]  = Tag.GetStringFromTag(curr);
			analyticsEvent["brought"]  = num.ToString();
			analyticsEvent["used"]  = (wereDonatedTroopsDeployed ? num : 0).ToString();
			analyticsEvent["returned"]  = (0).ToString();
			analyticsEvent.SetOverride("ts", ts.ToString());
            
			analyticsEvent.Send();
		}
	}
	
	/// <summary>
	/// Reports defense performance for the defender. Buildings and traps are grouped by entity id,
	/// and only those that dealt damage count. For example two entities of one id dealing 40 and 60
	/// give damage_dealt 100 and quantity 2, while a third that dealt no damage is not counted.
	/// </summary>
	public void DefenderBattleStatsEvent(double ts)
	{
		// Defense damage information
		Dictionary<TagEnum, float> defenseDamageDealt= new Dictionary<TagEnum, float>();
		Dictionary<TagEnum, int> defenceDamagedQuantity = new Dictionary<TagEnum, int>();
		// Buildings and traps use the same summing steps, so both dictionaries always hold the
		// same keys.
		foreach( EntityController curr in Main.GetInstance().tagQuery.Get(TagEnum.building) )
		{
			float totalDmg = curr.GetTotalDamageDealt();
			if( totalDmg > 0 )
			{
				if( defenseDamageDealt.ContainsKey(curr.entityId) )
				{
					defenseDamageDealt[curr.entityId] += totalDmg;
				}
				else
				{
					defenseDamageDealt.Add(curr.entityId, totalDmg);
				}
				if( defenceDamagedQuantity.ContainsKey(curr.entityId) )
				{
					defenceDamagedQuantity[curr.entityId] += 1;
				}
				else
				{
					defenceDamagedQuantity.Add(curr.entityId, 1);
				}
			}
		}
		foreach( EntityController curr in Main.GetInstance().tagQuery.Get(TagEnum.trap) )
		{
			float totalDmg = curr.GetTotalDamageDealt();
			if( totalDmg > 0 )
			{
				if( defenseDamageDealt.ContainsKey(curr.entityId) )
				{
					defenseDamageDealt[curr.entityId] += totalDmg;
				}
				else
				{
					defenseDamageDealt.Add(curr.entityId, totalDmg);
				}
				if( defenceDamagedQuantity.ContainsKey(curr.entityId) )
				{
					defenceDamagedQuantity[curr.entityId] += 1;
				}
				else
				{
					defenceDamagedQuantity.Add(curr.entityId, 1);
				}
			}
		}

        BattleMgr battleMgr = Main.GetInstance().battleMgr;

		foreach( TagEnum defense_type in defenseDamageDealt.Keys )
		{
            IAnalyticsCall analyticsEvent = new OmniataCall("om_battle_defense_stats");

            analyticsEvent["battle_id"] = battleMgr.GetBattleID();
			
			analyticsEvent["name"]  = Tag.GetStringFromTag(defense_type);
			analyticsEvent["damage_dealt"]  = defenseDamageDealt[defense_type].ToString();
			analyticsEvent["quantity"]  = defenceDamagedQuantity[defense_type].ToString();
			analyticsEvent["attacker_uid"]  = battleMgr.GetAttackerModel().id.id.ToString();
			// The uid is set to the defender, not the local player, so each event is credited to
			// the defender; the attacker goes in a separate field.
			analyticsEvent.SetOverride("uid", battleMgr.GetDefenderModel().id.id.ToString());
			analyticsEvent.SetOverride("ts", ts.ToString());
			
			analyticsEvent.Send();
		}
	}

	/// <summary>
	/// Posts queued URLs in FIFO order. A max of -1, the default, posts the whole queue; any other
	/// max is first clamped to the queue size, so asking for 10 with 4 queued posts 4.
	/// </summary>
	public void DispatchAnalyticsEvents(int max = -1)
	{
		if (m_eventURLs != null)
		{
			int numSent = 0;
			if (max == -1)
			{
				max = m_eventURLs.Count;
			}
			else
			{
				max = Mathf.Clamp(max, 0, m_eventURLs.Count);
			}

			while(m_eventURLs.Count > 0)
			{
				// Each URL leaves the queue before its request is made, so a failed request is
				// only logged and that URL is not queued again.
				string url = m_eventURLs.Dequeue();

				Main.GetInstance ().GetServer ().SendAnalyticsRequest (url, OnEventDispatchSuccess, OnEventDispatchFailure);

				if (++numSent >= max)
				{
					break;
				}
			}
		}
	}

    /// <summary>
    /// The total sent is free plus paid only; base, tech and boost amounts are reported as fields
    /// but are not added to it.
    /// </summary>
    public void EarnEvent(string action, string category, string classification, TagEnum currency, int free_amount, int base_amount, int tech_amount, int boost_amount, string objectName, int objectLevel, int paid_amount, int quantity, int wallet_size, int cap)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_econ_earn");
        analyticsEvent["action"] = action;
        analyticsEvent["category"] = category;
        analyticsEvent["classification"] = classification;
        analyticsEvent["currency"] = Tag.GetStringFromTag(currency);
        analyticsEvent["free_amount"] = free_amount.ToString();
        analyticsEvent["base_amount"] = base_amount.ToString();
        analyticsEvent["tech_amount"] = tech_amount.ToString();
        analyticsEvent["boost_amount"] = boost_amount.ToString();
        analyticsEvent["object"] = objectName;
        analyticsEvent["object_level"] = objectLevel.ToString();
        analyticsEvent["paid_amount"] = paid_amount.ToString();
        analyticsEvent["quantity"] = quantity.ToString();
        analyticsEvent["total_amount"] = (free_amount + paid_amount).ToString();
        analyticsEvent["wallet_size"] = wallet_size.ToString();
        analyticsEvent["resource_cap"] = cap.ToString();
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        analyticsEvent.Send();
    }
		
	/// <summary>
	/// Events raised while a replay is playing are dropped, so replaying a battle does not report
	/// it again.
	/// </summary>
	public void EnqueueCall(IAnalyticsCall analyticsEvent)
	{
		if (Main.GetInstance().State != Main.GamePlayState.Replay)
		{
			// The call is turned into its final URL at this point, so later changes to the call
			// object do not reach the queue.
			string evtURL = analyticsEvent.ToURLString(AnalyticsEventType.Device);
			m_eventURLs.Enqueue(evtURL);
            PrintEvent(analyticsEvent);
		}
	}
	
	/// <summary>
	/// Writes the current queue to disk as a JSON array of URL strings, so events not yet posted
	/// can be restored by LoadAnalyticsEventsFromDisk. The queue is left as it is, and an empty
	/// queue writes "[]".
	/// </summary>
	public void Flush()
	{
		//save event urls for later
		string filePath = IOUtil.GetLocalFilePath(SAVED_ANALYTICS_FILE_NAME, NAMESPACE);
		List<string> urls = new List<string>();
		foreach(string url in m_eventURLs)
		{
			urls.Add(url);
		}
		
		string serializedURLs = JsonWriter.Serialize(urls);
		IOUtil.WriteTextFile(filePath, serializedURLs);
	}

    public void FTUEEvent(string ftue_step)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_funnel_ftue");
        analyticsEvent["ftue_step"] = ftue_step;

        analyticsEvent.Send();
    }
	
	public string GetAPIKey()
	{
		return Key;
	}

    /// <summary>
    /// A gift is an earn event with action grant and category admin. Only free_amount is set, so
    /// the total equals the gifted amount.
    /// </summary>
    public void GiftEvent(TagEnum currency, int free_amount, int wallet_size)
    {
        this.EarnEvent("grant", "admin", string.Empty, currency, free_amount, 0, 0, 0, string.Empty, 0, 0, 0, wallet_size, 0);
    }
	
	/// <summary>
	/// Puts saved URLs back on the end of the queue, after any already there.
	/// </summary>
	public void LoadAnalyticsEventsFromDisk()
	{
		string filePath = IOUtil.GetLocalFilePath(SAVED_ANALYTICS_FILE_NAME, NAMESPACE);
		if(File.Exists(filePath))
		{
			string json = IOUtil.ReadTextFile(filePath);
			// The file is deleted as soon as it is read, before parsing, so a parse failure only
			// logs a warning and those saved events are not kept.
			File.Delete(filePath);
			// An empty file or an empty JSON array is not parsed at all.
			if(!string.IsNullOrEmpty(json) && json.Trim() != "[]")
			{
				// The cast gives null if the JSON is not an array of strings, which leads to the
				// warning below.
				string[] saved_urls = JsonReader.Deserialize(json) as string[];
				if(saved_urls != null)
				{
					foreach (string url in saved_urls)
					{
						m_eventURLs.Enqueue(url);
					}
				}
				else
				{
					DBG.Log("Failed to read saved analytics events from disk!", DBG.LogSeverity.WARN, DBG.Category.Omniata);
				}
			}
		}
	}

    /// <summary>
    /// Passes true to Send, unlike most events here, which call Send with no argument.
    /// </summary>
    public void MemoryEvent(string device, int total_pages, int free_pages)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_memory_error");
        analyticsEvent["device"] = device;
        analyticsEvent["total_pages"] = total_pages.ToString();
        analyticsEvent["free_pages"] = free_pages.ToString();
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        analyticsEvent.Send(true);
    }

    public void NetworkEvent(string network, string network_uid, string name, string email, string gender)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_user_network");
        analyticsEvent["network"] = network;
        analyticsEvent["network_uid"] = network_uid;
        analyticsEvent["name"] = name;
        analyticsEvent["email"] = email;
        analyticsEvent["gender"] = gender;
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        analyticsEvent.Send();
    }

	/// <summary>
	/// Used as the failure callback for every request made by this class; the error is only logged.
	/// </summary>
	private static void OnEventDispatchFailure(string error)
	{
		DBG.Log (error, DBG.LogSeverity.ERROR, DBG.Category.Server);
	}
	
	/// <summary>
	/// The server response to a posted event is ignored.
	/// </summary>
	private static void OnEventDispatchSuccess(string response) 
	{	
	}
	
    private void PrintEvent(IAnalyticsCall analyticsEvent)
    {

    }
	
	/// <summary>
	/// Sends one summary event for a finished PvE battle: the map and campaign, resources available
	/// and looted, stars, damage, ages, combat values and play count.
	/// </summary>
	public void PVEBattleEvent(double ts)
	{
		IAnalyticsCall analyticsEvent = new OmniataCall ("om_battle_pve");

		BattleMgr battleMgr = Main.GetInstance().battleMgr;
		CampaignMgr campaignMgr = Main.GetInstance().campaignMgr;
		PlayerModel  pm = Main.GetInstance().pm;

		// This and many later lines call the managers without null checks, so all of them must
		// exist when this method is called.
		analyticsEvent["campaign_name"] = campaignMgr.GetCurrentCampaign().ToString();
		analyticsEvent["dot_name"] = battleMgr.GetMapId();
		analyticsEvent["duration"] = battleMgr.GetBattleTimer().ToString();
		analyticsEvent["food_available"] = battleMgr.GetStartingFood().ToString();
		analyticsEvent["gold_available"] = battleMgr.GetStartingGold().ToString();
		analyticsEvent["oil_available"] = battleMgr.GetStartingOil().ToString();
		analyticsEvent["food"] = pm.GetResourceLooted(TagEnum.FOOD).ToString();
		analyticsEvent["gold"] = pm.GetResourceLooted(TagEnum.GOLD).ToString();
		analyticsEvent["oil"] = pm.GetResourceLooted (TagEnum.OIL).ToString ();
		analyticsEvent["stars"] = battleMgr.GetVictoryCount().ToString();
		analyticsEvent["damage"] = battleMgr.GetDamagePercent().ToString();
		analyticsEvent["attacker_age"] = battleMgr.GetAttackerModel().GetAge().ToString();
		analyticsEvent["defender_age"] = battleMgr.GetDefenderModel().GetAge().ToString();
		analyticsEvent["victory_time"] = battleMgr.GetVictoryTime().ToString();
		analyticsEvent["attacker_cv"] = battleMgr.GetAttackerCombatValue().ToString();
		analyticsEvent["defense_cv"] = battleMgr.GetDefenderCombatValue().ToString();
		analyticsEvent["play_count"] = Main.GetInstance().campaignMgr.GetPlayCount(battleMgr.GetMapId()).ToString();

		List<TagEnum> victoryMessages = battleMgr.GetVictoryMessages();
		// Each victory message becomes its own field named by its tag, with the value "1".
		foreach ( TagEnum msg in victoryMessages )
		{
			analyticsEvent[Tag.GetStringFromTag(msg)] = "1";			
		}

		// Victory bonus amounts come from the defender's age, not the attacker's.
		int ageToEarnIn = battleMgr.GetDefenderModel().GetAge();
		if (battleMgr.GetFoodBonus())
		{
			analyticsEvent["bonus_food"] = GlobalVars.victoryFoodBonus(ageToEarnIn).ToString();
		}
				
		if (battleMgr.GetGoldBonus())
		{
			analyticsEvent["bonus_gold"] = GlobalVars.victoryGoldBonus(ageToEarnIn).ToString();
		}
		
		if (battleMgr.GetOilBonus())
		{
			analyticsEvent["bonus_oil"] = GlobalVars.victoryOilBonus(ageToEarnIn).ToString();
		}
		
		// Survivors are reported only when the defensive bonus flag is set.
		if (battleMgr.GetDefensiveBonus())
		{
			
			analyticsEvent["troops_returned"] = battleMgr.GetTotalNumSurvivors().ToString();
		}
		analyticsEvent["battle_id"] = battleMgr.GetBattleID();
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
		// The caller's timestamp replaces the default ts for this event.
		analyticsEvent.SetOverride("ts", ts.ToString ());

		analyticsEvent.Send();
	}

	/// <summary>
	/// Sends one summary event for a finished PvP or world war battle. The world war variant uses
	/// another event name and adds both alliance ids and scores.
	/// </summary>
	public void PVPBattleEvent(double ts, bool worldWar = false)
	{
		IAnalyticsCall analyticsEvent;
        BattleMgr battleMgr = Main.GetInstance().battleMgr;
		PlayerModel pm = Main.GetInstance().pm;
		if ( worldWar  ) {
			analyticsEvent = new OmniataCall ("om_war_battle");
			analyticsEvent["war_id"] = Main.GetInstance().worldWarMgr.GetWarID().ToString();
			analyticsEvent["attacker_alliance_id"] = Main.GetInstance().worldWarMgr.GetGoodAlliance().info.clanId.ToString();
			analyticsEvent["attacker_score"] = Main.GetInstance().worldWarMgr.GetGoodStars().ToString();
			analyticsEvent["defender_alliance_id"] = Main.GetInstance().worldWarMgr.GetBadAlliance().info.clanId.ToString();
			analyticsEvent["defender_score"] = Main.GetInstance().worldWarMgr.GetBadStars().ToString();
		}
		else {
            analyticsEvent = new OmniataCall("om_battle_pvp");
		}

        // An id of -1 marks a player with no uid, and the name is used in its place below.
        int defenderUid = battleMgr.GetDefenderModel().id.id;
        string defenderId = defenderUid.ToString();

        //For NPC attacks, ex dummy players, we should base the play_id on name, not uid
        //since uids are (or should be) shared across environments.
        if (defenderUid == -1)  
        {
            defenderId = battleMgr.GetDefenderModel().id.name;
        }

        analyticsEvent["defender_id"] = defenderId;
		analyticsEvent["duration"] = battleMgr.GetBattleTimer().ToString();
		analyticsEvent["food_available"] = battleMgr.GetStartingFood().ToString();
		analyticsEvent["gold_available"] = battleMgr.GetStartingGold().ToString();
		analyticsEvent["oil_available"] = battleMgr.GetStartingOil().ToString();
		analyticsEvent["food"] = pm.GetResourceLooted(TagEnum.FOOD).ToString();
		analyticsEvent["gold"] = pm.GetResourceLooted(TagEnum.GOLD).ToString();
		analyticsEvent["oil"] = pm.GetResourceLooted(TagEnum.OIL).ToString();
		analyticsEvent["stars"] = battleMgr.GetVictoryCount().ToString();
		analyticsEvent["damage"] = battleMgr.GetDamagePercent().ToString();
		analyticsEvent["attacker_age"] = battleMgr.GetAttackerModel().GetAge().ToString();
		analyticsEvent["defender_age"] = battleMgr.GetDefenderModel().GetAge().ToString();
		analyticsEvent["victory_time"] = battleMgr.GetVictoryTime().ToString();
		analyticsEvent["attacker_cv"] = battleMgr.GetAttackerCombatValue().ToString();
		analyticsEvent["defense_cv"] = battleMgr.GetDefenderCombatValue().ToString();
		// Reports the defense reward computed from the number of troops killed.
		analyticsEvent["crowns_awarded"] =  GlobalVars.GetDefenseReward(battleMgr.GetTroopsKilled()).ToString();
		analyticsEvent["attacker_league_id"] = Main.GetInstance().pm.GetLeague().id.ToString();
		analyticsEvent["attacker_league_division"] = Main.GetInstance().pm.GetLeague().division.ToString();

		List<TagEnum> victoryMessages = battleMgr.GetVictoryMessages();
		foreach ( TagEnum msg in victoryMessages )
		{
			analyticsEvent[Tag.GetStringFromTag(msg)] = "1";			
		}
		
		int ageToEarnIn = battleMgr.GetDefenderModel().GetAge();
		if (battleMgr.GetFoodBonus())
		{
			analyticsEvent["bonus_food"] = GlobalVars.victoryFoodBonus(ageToEarnIn).ToString();
		}
		
		if (battleMgr.GetGoldBonus())
		{
			analyticsEvent["bonus_gold"] = GlobalVars.victoryGoldBonus(ageToEarnIn).ToString();
		}
		
		if (battleMgr.GetOilBonus())
		{
			analyticsEvent["bonus_oil"] = GlobalVars.victoryOilBonus(ageToEarnIn).ToString();
		}
		
		if (battleMgr.GetDefensiveBonus())
		{
			
			analyticsEvent["troops_returned"] = battleMgr.GetTotalNumSurvivors().ToString();
		}

		// Works out trophies after the battle, as the rating change is not applied yet. At least
		// one star counts as a win and adds the win points; otherwise the lose points are taken
		// away. The result never goes below 0: 100 minus 15 gives 85, but 10 minus 15 gives 0.
		int attackerOldRating = (int)Main.GetInstance().psm.rating;
		int attackerDelta = -battleMgr.GetRatingPointsLose();
		if (battleMgr.GetVictoryCount() > 0)
		{
			attackerDelta = battleMgr.GetRatingPointsWin();
		}
		int attackerNewRating = Math.Max(0, attackerOldRating + attackerDelta);
		analyticsEvent["attacker_trophies_before"] = attackerOldRating.ToString();
		analyticsEvent["attacker_trophies_after"] = attackerNewRating.ToString();
		
		// Defender trophies use the opposite signs and are sent only when the defender's status
		// model exists.
		if(battleMgr.GetPlayerBeingAttackedStatusModel() != null)
		{
			int defenderOldRating = (int)battleMgr.GetPlayerBeingAttackedStatusModel().rating;
			int defenderDelta = battleMgr.GetRatingPointsLose();
			if (battleMgr.GetVictoryCount() > 0)
			{
				defenderDelta = -battleMgr.GetRatingPointsWin();
			}
			int defenderNewRating = Math.Max(0, defenderOldRating + defenderDelta);
			analyticsEvent["defender_trophies_before"] = defenderOldRating.ToString();
			analyticsEvent["defender_trophies_after"] = defenderNewRating.ToString();
		}
		analyticsEvent["battle_id"] = battleMgr.GetBattleID();
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
		analyticsEvent.SetOverride("ts", ts.ToString());

		analyticsEvent.Send();
		
	}

    /// <summary>
    /// Reports a real-money purchase. The SKU tag is sent as its string, and total is written with
    /// the default double formatting.
    /// </summary>
    public void RevenueEvent(int crown_wallet_size, string currency_code, string name, int sale_id, TagEnum sku, double total, int crowns_purchased, string transaction_id)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_revenue");
        analyticsEvent["crown_wallet_size"] = crown_wallet_size.ToString();
        analyticsEvent["currency_code"] = currency_code;
        analyticsEvent["name"] = name;
        analyticsEvent["sale_id"] = sale_id.ToString();
        analyticsEvent["sku"] = Tag.GetStringFromTag(sku);
        analyticsEvent["total"] = total.ToString();
        analyticsEvent["crowns_purchased"] = crowns_purchased.ToString();
        analyticsEvent["transaction_id"] = transaction_id;
		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        analyticsEvent.Send();
    }

	/// <summary>
	/// Posts the call at once instead of queuing it, so the replay check in EnqueueCall does not
	/// apply here.
	/// </summary>
	public void SendCallImmediately(IAnalyticsCall analyticsEvent)
	{
		string evtURL = analyticsEvent.ToURLString(AnalyticsEventType.Device);
		Main.GetInstance ().GetServer ().SendAnalyticsRequest (evtURL, OnEventDispatchSuccess, OnEventDispatchFailure);
        PrintEvent(analyticsEvent);
	}

    /// <summary>
    /// With an alternate player, uid and user_code are replaced and that player's age and level are
    /// used, so the event is credited to that player rather than to the local one.
    /// </summary>
    public void ShieldEvent(string state, string action, double duration, PlayerModel alternatePlayer = null)
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_shield");
        analyticsEvent["state"] = state;
        analyticsEvent["action"] = action;
        analyticsEvent["duration"] = duration.ToString();
        if (alternatePlayer != null)
        {
            analyticsEvent.SetOverride("uid", alternatePlayer.id.id.ToString());
            analyticsEvent.SetOverride("user_code", "alternate_player");
            AddStandardPlayerInfo(analyticsEvent, alternatePlayer);
        }
        else
        {
            AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        }
        analyticsEvent.Send();
    }

	/// <summary>
	/// Records one unit of a special deal's item as an admin grant. The index must be between 0 and
	/// 8, the positions in m_specialDealEnums, or the list indexer throws.
	/// </summary>
	public void SpecialDealGiftEvent( int index )
	{
		this.EarnEvent("grant", "admin", string.Empty, m_specialDealEnums[index], 1, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0);
	}

    /// <summary>
    /// Splits a gem cost between paid and free gems, using paid gems first. For example a cost of
    /// 50 with 30 paid gems gives paid 30 and free 20; for any other currency the whole cost is
    /// free.
    /// </summary>
    public void SpendEvent(string action, string category, string classification, TagEnum currency, int cost, string objectName, int objectLevel, int quantity, int wallet_size, int cap, PlayerModel alternatePlayer = null)
    {
		int free_cost = cost;
		int paid_cost = 0;

		if (currency == TagEnum.GEMS) {
			// The paid gem count always comes from the local player, even when an alternate player
			// is given.
			int paidGems = Main.GetInstance().pm.GetTotalStat(TagEnum.PAID_GEMS);
			paid_cost = Math.Min(cost, paidGems);
			free_cost = cost - paid_cost;
		}

        IAnalyticsCall analyticsEvent = new OmniataCall("om_econ_spend");
        analyticsEvent["action"] = action;
        analyticsEvent["available_citizens"] = Main.GetInstance().citizenManager.GetNumCitizensAvailable().ToString();
        analyticsEvent["category"] = category;
        analyticsEvent["classification"] = classification;
        analyticsEvent["currency"] = Tag.GetStringFromTag(currency);
        analyticsEvent["free_amount"] = free_cost.ToString();
        analyticsEvent["object"] = objectName;
        analyticsEvent["object_level"] = objectLevel.ToString();
        analyticsEvent["om_event_type"] = "om_econ_spend";
        analyticsEvent["paid_amount"] = paid_cost.ToString();
        analyticsEvent["quantity"] = quantity.ToString();
        analyticsEvent["total_amount"] = (free_cost+paid_cost).ToString();
        analyticsEvent["wallet_size"] = wallet_size.ToString();
        analyticsEvent["resource_cap"] = cap.ToString();
        if (alternatePlayer != null)
        {
            analyticsEvent.SetOverride("uid", alternatePlayer.id.id.ToString());
            analyticsEvent.SetOverride("user_code", "alternate_player");
            AddStandardPlayerInfo(analyticsEvent, alternatePlayer);
        }
        else
        {
            AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
        }
        analyticsEvent.Send();
    }

    /// <summary>
    /// Sends a bare event with no fields, passing true to Send.
    /// </summary>
    public void UidAssignedEvent()
    {
        IAnalyticsCall analyticsEvent = new OmniataCall("om_uid");
        analyticsEvent.Send(true);
    }

	/// <summary>
	/// The event type decides which fields are added. Types not handled below still send an event,
	/// with only player age and level.
	/// </summary>
	public void UserEvent(TagEnum eventType)
	{
		PlayerModel pm = Main.GetInstance().pm;

		IAnalyticsCall analyticsEvent = new OmniataCall("om_user");
		if (eventType == TagEnum.event_capchange)
		{
			analyticsEvent["food_cap"] = pm.GetTotalMaxStat(TagEnum.FOOD).ToString();
			analyticsEvent["gold_cap"] = pm.GetTotalMaxStat (TagEnum.GOLD).ToString();
			analyticsEvent["oil_cap"] = pm.GetTotalMaxStat(TagEnum.OIL).ToString();
		}
		
		else if (eventType == TagEnum.event_nation)
		{
			analyticsEvent["nation"] = pm.GetDesiredNation().ToString();
		}

		else if (eventType == TagEnum.change_language)
		{
			analyticsEvent["app_store"] = Main.APP_STORE;
			analyticsEvent["language"] = LocMgr.instance.Language;
		}

		 else if (eventType == TagEnum.event_nameplayer)
		 {
		 	analyticsEvent["name"] = pm.id.name;
		 }

		AddStandardPlayerInfo(analyticsEvent, Main.GetInstance().pm);
		analyticsEvent.Send();
	}

	
	/// <summary>
	/// Lazily creates the single object on first access and returns the same one after that.
	/// </summary>
	public static Omniata Instance {
		get {
			if(instance == null)
			{
				instance = new Omniata();
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Returns the Android key on every platform.
	/// </summary>
	public string Key {
		get {
			return ANDROID_API_KEY;
		}
	}

	/// <summary>
	/// Returns a per-install code. It is read from the local file when that holds non-blank text,
	/// trimmed; otherwise a new one is made and saved, then kept in memory for later calls.
	/// </summary>
	public string UserCode {
		get {
			if(_userCode == null)
			{
				string userCodeFile = IOUtil.GetLocalFilePath(USER_CODE_FILE_NAME, NAMESPACE);
				if(System.IO.File.Exists(userCodeFile)) {
					string userCode = IOUtil.ReadTextFile(userCodeFile);
					if(!string.IsNullOrEmpty(userCode) && userCode.Trim() != string.Empty) 
					{
						_userCode = userCode.Trim();
						DBG.Log("Using analytics user code "+_userCode, DBG.LogSeverity.INFO, DBG.Category.Omniata);
					}
				}

				if(_userCode == null)
				{
                    // The current time, tick count, user name and machine name bytes are joined in
                    // this order and hashed with MD5.
                    byte[] currentDateTimeMD5 = System.BitConverter.GetBytes(System.DateTime.Now.ToBinary());
                    byte[] randomRangeMD5 = System.BitConverter.GetBytes(Environment.TickCount);
                    byte[] userNameMD5 = Environment.UserName.ToBytes();
                    byte[] machineNameMD5 = Environment.MachineName.ToBytes();

                    var hashParams = new byte[][] { currentDateTimeMD5, randomRangeMD5, userNameMD5, machineNameMD5 };
                    byte[] hash = hashParams.SelectMany(b => b).ToArray();
				
					byte[] hashMD5 = MD5.ComputeHash(hash);
	        		// Each of the 16 hash bytes becomes two lowercase hex digits, giving a
	        		// 32-character code.
	        		_userCode = String.Concat(Array.ConvertAll(hashMD5, bit => bit.ToString("x2")));
					// Saving the code makes the same install report the same code in later
					// sessions.
					IOUtil.WriteTextFile(userCodeFile, _userCode);
					DBG.Log("New analytics user code is "+_userCode, DBG.LogSeverity.INFO, DBG.Category.Omniata);
				}
			}

			return _userCode;
		}
	}
}
