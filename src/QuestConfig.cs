//------------------------------------------------------------------------------
// QuestConfig.cs
//------------------------------------------------------------------------------

#region USINGS
using UnityEngine;
using System.Collections.Generic;
using System;
#endregion

// QuestConfig contains configuration data for a given quest when reading a
// configuration file and helper functions that perform utility tasks for
// quests.
public class QuestConfig {

	// FuzzingCoefficients for fuzzing attributes of the quest
	public static FuzzingCoefficients questCoefficients;

	/// <summary>
	/// These three constants are copied into the shared questCoefficients once, in the static
	/// constructor, and every fuzzed value in every QuestConfig is encoded and decoded with that
	/// one set.
	/// </summary>
	const int FAKE_RANDOM = 123456789;
	const uint TIER_XOR1 = 0x23EFC315;
	const uint TIER_XOR2 = 0x41FFC314;

	/// <summary>
	/// Stays null until the first QuestConfig is constructed, when the instance constructor fills
	/// it; keys match the enum names exactly and None has no key.
	/// </summary>
	public static Dictionary<string,EventRewardType> eventRewardTypeStrings;
	public enum EventRewardType
	{
		Troops,Mercs,General,Resource,Building,Blessing,Spells,Shipments,None
	}

	public string nameString;
	public TagEnum name;
	public TagEnum category;
	/// <summary>
	/// Level, amount, age and time are held only in these fuzzed fields and reached through the int
	/// properties at the end of the class.
	/// </summary>
	private FuzzedInt fuzzedLevel;
	private string displayName;
	/// <summary>
	/// XML quests resolve their texts through these IDs; event quests leave them at zero and use
	/// the plain string fields instead.
	/// </summary>
	private int displayNameID;
	private string description;
	private int descriptionID;
	private string summary;
	private int summaryID;
	private string failed;
	private int failedID;
	public string quest_type;
	private FuzzedInt fuzzedAmount;
	public TagEnum lifetimeStatId;
	private FuzzedInt fuzzedAge;
	public TagEnum difficulty;
	private FuzzedInt fuzzedTime;
	public bool requiresTroopSpace;
	public TagEnum tag;
	public List<QuestPrereqConfig> prereqs;
	public List<QuestObjectiveConfig> objectives;
	public List<DeltaConfig> rewards;
	/// <summary>
	/// Defaults to Troops, the enum's zero value, when no reward type is read.
	/// </summary>
	public EventRewardType eventRewardType;
	private bool showShareBtn;

	static QuestConfig(){
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = TIER_XOR1;
		coefficients.xor2 = TIER_XOR2;
		questCoefficients = coefficients;
		// Leaving the map null here lets the first instance constructor build it, so
		// GetRewardTypeFromString returns None until some QuestConfig exists.
		eventRewardTypeStrings = null;
	}

	public QuestConfig(){
		// The fuzzed fields must exist before any property setter runs, which is why object
		// initializers in the factory methods can assign age, level, amount and availableTime.
		fuzzedLevel = FuzzedInt.Create( ref questCoefficients, 0 );
		fuzzedAmount = FuzzedInt.Create( ref questCoefficients, 0 );
		fuzzedAge = FuzzedInt.Create( ref questCoefficients, 0 );
		fuzzedTime = FuzzedInt.Create( ref questCoefficients, 0 );

		// Only the first constructed instance builds the map; later instances reuse it.
		if (eventRewardTypeStrings == null)
		{
			eventRewardTypeStrings = new Dictionary<string,EventRewardType>();
			eventRewardTypeStrings["Troops"] = EventRewardType.Troops;
			eventRewardTypeStrings["Mercs"] = EventRewardType.Mercs;
			eventRewardTypeStrings["General"] = EventRewardType.General;
			eventRewardTypeStrings["Resource"] = EventRewardType.Resource;
			eventRewardTypeStrings["Building"] = EventRewardType.Building;
			eventRewardTypeStrings["Blessing"] = EventRewardType.Blessing;
			eventRewardTypeStrings["Spells"] = EventRewardType.Spells;
			eventRewardTypeStrings["Shipments"] = EventRewardType.Shipments;
		}
	}

	#region CODE
	// GetByXml creates an instance of a QuestConfig using the provided XML
	// node and returns it.
	public static QuestConfig GetByXml(BXmlNode node ) {
		// The constructor runs before this initializer, so the fuzzed fields are ready when age,
		// level, amount and availableTime are assigned; displayName, description, summary and
		// failed stay null here, which suits the ID-based getters used for non-event categories.
		return new QuestConfig() {

			//Main Info
			name = Util.XmlTagEnumNoEdit(node, "name"),
			category = Util.XmlTagEnumNoEdit(node, "category"),
			displayNameID = Util.XmlInt(node, "displayNameID" ),
			descriptionID = Util.XmlInt(node, "descriptionID" ),
			summaryID = Util.XmlInt(node, "summaryID" ),
			failedID = Util.XmlInt(node, "failedID" ),

			//Quest Conditions
			quest_type = Util.XmlString(node, "quest_type"),
			lifetimeStatId = Util.XmlTagEnumNoEdit(node, "lifetimeStatId"),
			age = Util.XmlInt(node, "age" ),
			level = Util.XmlInt(node, "level" ),
			tag = Util.XmlTagEnumNoEdit(node, "tag" ),
			amount = Util.XmlInt(node, "amount" ),

			//Difficulty
			difficulty = Util.XmlTagEnumNoEdit(node, "difficulty" ),
			availableTime = Util.XmlInt(node, "availableTime" ),
			requiresTroopSpace = Util.XmlBool(node, "requiresTroopSpace" ),

			prereqs = QuestPrereqConfig.GetManyByXml(node.FindChild("prereqs")
			                                              .FindChildren("prereq")),
			objectives = QuestObjectiveConfig.GetManyByXml(node
			     .FindChild("objectives").FindChildren("objective")),
			rewards = DeltaConfig.GetManyByXml(node
			     .FindChild("persistentPlayerDeltas").FindChildren("delta")),

			showShareBtn = Util.XmlBool(node, "showShareBtn" ),
		};
	}//GetByXml

	/// <summary>
	/// Event quests built from server data carry their texts as strings, not IDs.
	/// </summary>
	public string GetDescription(){
		// Server strings are read with "as string", so a missing or non-string value makes this
		// return null.
		if(category == TagEnum.event_main || category == TagEnum.event_quest){
			return description;
		}
		return LocMgr.instance.Get( descriptionID );
	}//GetDescription

	/// <summary>
	/// Same split as GetDescription: event categories return the server title, others look up
	/// displayNameID.
	/// </summary>
	public string GetDisplayName(){
		if(category == TagEnum.event_main || category == TagEnum.event_quest){
			return displayName;
		}
		return LocMgr.instance.Get( displayNameID );
	}//GetDisplayName

	/// <summary>
	/// The server factories never set failed, so event quests return null here.
	/// </summary>
	public string GetFailed(){
		if(category == TagEnum.event_main || category == TagEnum.event_quest){
			return failed;
		}
		return LocMgr.instance.Get( failedID );
	}//GetFailed
	
	public bool GetShareBtnState(){
		return showShareBtn;
	}//GetShareBtnState

	public static QuestConfig GetMainByServer(Dictionary<string,object> data, int numTiers){

		QuestConfig questConfig = new QuestConfig() {
			name = TagEnum.event_main,
		};

		object val;
		// A missing title leaves displayName null rather than failing.
		if (data.TryGetValue("title", out val)){
			questConfig.displayName = val as string;
		}
		questConfig.category = TagEnum.event_main;
		// numTiers arrives as the tier count already built, so the main quest's amount is the
		// number of tiers to finish.
		questConfig.amount = numTiers;
		questConfig.lifetimeStatId = TagEnum.event_main;
		questConfig.quest_type = "lifetime_stat_zeroed";
		if (data.TryGetValue("description", out val)){
			questConfig.description = val as string;
		}
		if (data.TryGetValue("summary", out val)){
			questConfig.summary = val as string;
		}

		return questConfig;
	}//GetMainByServer

	public static Dictionary<TagEnum,QuestConfig> GetManyByServer(Dictionary<string,object> data) {

		object val;
		Dictionary<TagEnum,QuestConfig> ret = 
			new Dictionary<TagEnum,QuestConfig>(TagEnumComparer.Instance);

		string friendDisplayNameTemplate = null;
		// Kept as a format template; each tier later fills its placeholder with its own goal
		// amount.
		if (data.TryGetValue("tierGoal", out val))
		{
			friendDisplayNameTemplate = val as string;
		}

		string friendDescription = null;
		if (data.TryGetValue("tierGoalDescription", out val))
		{
			friendDescription = val as string;
		}
		

		if (data.TryGetValue("eventAgeData", out val))
		{
			object tiersObject;
			var ageData = val as Dictionary<string,object>;
			// Without eventAgeData or tiers, no tier quests are added and only the main quest is
			// returned, with amount zero.
			if (ageData.TryGetValue("tiers", out tiersObject))
			{
				var tiers = tiersObject as Dictionary<string,object>[];
				for (int ix=0;ix<tiers.Length;++ix)
				{
					QuestConfig qc = GetTierByServer(tiers[ix]);
					// Tiers are named by one-based position, so three tiers become event_quest1,
					// event_quest2 and event_quest3.
					qc.name = Tag.GetTagFromString("event_quest" + (ix+1).ToString());

					if (friendDisplayNameTemplate != null)
					{
						// Runs after GetTierByServer, so qc.amount already holds the tier's goal
						// amount when it is put into the template.
						qc.displayName = string.Format(friendDisplayNameTemplate,NumericFormatter.ToDelimitedString(qc.amount));
					}

					if( friendDescription != null ){
						qc.description = friendDescription;
					}

					// Indexer assignment overwrites, so two tiers resolving to the same tag keep
					// only the later one.
					ret[qc.name] = qc;
				}
			}
		}

		// Built after the loop so ret.Count counts only the tiers: with three tiers the main quest
		// gets amount 3, then is added as a fourth entry.
		QuestConfig mainQuest = QuestConfig.GetMainByServer(data, ret.Count);
		ret[mainQuest.name] = mainQuest;

		return ret;
	}//GetManyByServer

	public static Dictionary<TagEnum,QuestConfig> GetManyByXml( BXmlNodeIterator nodes ) {
		Dictionary<TagEnum,QuestConfig> ret =
			new Dictionary<TagEnum,QuestConfig>(TagEnumComparer.Instance);
		
		foreach( BXmlNode node in nodes ) {
			QuestConfig data = GetByXml( node );
			// A quest is kept when it has no share button, or when it has one and openFaceBook is
			// true; otherwise it is dropped.
			if( (data.showShareBtn && PackageConfig.instance.openFaceBook) ||
			   (!data.showShareBtn)){
				// Later nodes with the same name replace earlier ones.
				ret[data.name] = data;
			}
		}
		
		return ret;
	}//GetManyByXml

	public static EventRewardType GetRewardTypeFromString(string str)
	{
		if (eventRewardTypeStrings != null)
		{
			// The dictionary indexer throws KeyNotFoundException for a string not in the map, such
			// as "None" or a wrong case.
			return (EventRewardType)eventRewardTypeStrings[str];
		}
		return EventRewardType.None;
	}//GetRewardTypeFromString

	// GetStandard returns the standard QuestConfig with the given name that
	// has been loaded into the game.
	public static QuestConfig GetStandard( TagEnum name ) {
		return Main.gameConfig.quests[name];
	}//GetStandard

	public static QuestConfig GetTimed( TagEnum name ) {
		return Main.gameConfig.timedQuests[name];
	}//GetTimed
	
	public string GetSummary(){
		if(category == TagEnum.event_main || category == TagEnum.event_quest){
			return summary;
		}
		return LocMgr.instance.Get( summaryID );
	}//GetSummary
	
	public static QuestConfig GetTierByServer( Dictionary<string,object> data ) {
		object val;
		// Category is set to event_quest, so all text getters on tiers return the plain strings
		// filled in by GetManyByServer.
		QuestConfig questConfig = new QuestConfig() {
			category = TagEnum.event_quest,
			quest_type = "lifetime_stat_zeroed"
		};

		if (data.TryGetValue("tierGoalTarget", out val))
		{
			var ena = val as string;
			questConfig.lifetimeStatId = Tag.GetTagFromString(ena);
		}
		if (data.TryGetValue("tierGoalAmount", out val))
		{
			// The value must be a boxed int for this unboxing cast to succeed.
			questConfig.amount = (int)val;
		}
		if (data.TryGetValue("tierRewardType", out val))
		{
			questConfig.eventRewardType = GetRewardTypeFromString(val as string);
		}

		// Rewards come from the whole tier dictionary, not from one key.
		questConfig.rewards = DeltaConfig.GetByServer(data);

		return questConfig;
	}//GetTierByServer

	//Used to calculate the amount that should be displayed
	//when the player needs to complete a quest quickly. Which means
	//increasing the amount required to complete the quest.
	public int GetTimedQuestObjectiveAmount(){

		//get the player's current age
		int age = Main.GetInstance().pm.GetAge();

		//find the pair that matches the age, then return the associated amount
		foreach( QuestObjectiveConfig objective in this.objectives ){
			// The first objective whose age equals the player's age wins; with objectives for ages
			// 2 and 3 and a player of age 3, the age-3 amount is returned.
			if( objective.age == age ){

				return objective.amount;
			}
		}

		//If no objective matches the age, just return amount
		return this.amount;
	}//GetTimedQuestObjectiveAmount

	//Note:
	// age, amount, availableTime and level are stored as FuzzedInts.
	// See their code for details on how they work.
	public int age{
		get{
			// Every getter and setter passes the same static coefficients by reference, so all
			// four properties decode with one shared set.
			return fuzzedAge.Get( ref questCoefficients );
		}
		set{
			fuzzedAge.Set( ref questCoefficients, value );
		}
	}

	public int amount{
		// Server tiers read this value to format their display name, so it must be set before that
		// formatting.
		get{
			return fuzzedAmount.Get( ref questCoefficients );
		}
		set{
			fuzzedAmount.Set( ref questCoefficients, value );
		}
	}

	public int availableTime{
		// Only GetByXml sets this, from availableTime; server-built quests keep the constructor's
		// zero.
		get{
			return fuzzedTime.Get( ref questCoefficients );
		}
		set{
			fuzzedTime.Set( ref questCoefficients, value );
		}
	}

	public int level{
		get{
			// Only GetByXml sets this, from the level element.
			return fuzzedLevel.Get( ref questCoefficients );
		}
		set{
			fuzzedLevel.Set( ref questCoefficients, value );
		}
	}


	#endregion
}
