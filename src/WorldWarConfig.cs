/*
 * Builds a world war settings object from an XML node. GetByXml indexes the node's children by
 * their "attrib" attribute, then reads each setting from the matching child's "value" attribute,
 * and fills three nested lists. Six integer settings are stored through FuzzedInt wrappers, which
 * all share the static worldWarConfigCoefficients and receive it by ref on every create, get and
 * set. The remaining settings are plain public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class WorldWarConfig
{
	const int FAKE_RANDOM = 123456789;
	const uint XOR1 = 3014174375;
	const uint XOR2 = 2747525090;
	/// <summary>
	/// This one object is shared by every instance and every wrapped field below. Each Create, Get
	/// and Set receives it by ref, so any state FuzzedInt keeps in it is common to all of them.
	/// </summary>
	public static FuzzingCoefficients worldWarConfigCoefficients = new FuzzingCoefficients()
	{
		random = FAKE_RANDOM,
		
		xor1 = XOR1,
		
		xor2 = XOR2,
	};
	
	public double WorldWarLength;                       
	public double PlanningDayLength;

	/// <summary>
	/// PlayerAttackCount and the five properties after it never store a plain int. The value lives
	/// in the paired FuzzedInt field and always passes through Set and Get with the shared
	/// coefficients.
	/// </summary>
	public int PlayerAttackCount { 
		set { fuzzedPlayerAttackCount.Set(ref worldWarConfigCoefficients, value); }
		get { return fuzzedPlayerAttackCount.Get(ref worldWarConfigCoefficients); }
	}
	/// <summary>
	/// Field initializers run at construction, so a new instance creates each wrapper before
	/// GetByXml assigns the matching property.
	/// </summary>
	private FuzzedInt fuzzedPlayerAttackCount = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int WinnerCoefficient { 
		set { fuzzedWinnerCoefficient.Set(ref worldWarConfigCoefficients, value); } 
		get { return fuzzedWinnerCoefficient.Get(ref worldWarConfigCoefficients); } 
	}
	private FuzzedInt fuzzedWinnerCoefficient = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int LoserCoefficient { 
		set { fuzzedLoserCoefficient.Set(ref worldWarConfigCoefficients, value); } 
		get { return fuzzedLoserCoefficient.Get(ref worldWarConfigCoefficients); } 
	}
	private FuzzedInt fuzzedLoserCoefficient = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int TieCoefficient { 
		set { fuzzedTieCoefficient.Set(ref worldWarConfigCoefficients, value); } 
		get { return fuzzedTieCoefficient.Get(ref worldWarConfigCoefficients); } 
	}
	private FuzzedInt fuzzedTieCoefficient = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int ContentionStarReq { 
		set { fuzzedContentionStarReq.Set(ref worldWarConfigCoefficients, value); } 
		get { return fuzzedContentionStarReq.Get(ref worldWarConfigCoefficients); }
	}
	private FuzzedInt fuzzedContentionStarReq = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int ConquerStarReq { 
		set { fuzzedConquerStarReq.Set(ref worldWarConfigCoefficients, value); }
		get { return fuzzedConquerStarReq.Get(ref worldWarConfigCoefficients); }
	}
	private FuzzedInt fuzzedConquerStarReq = FuzzedInt.Create (ref worldWarConfigCoefficients);

	public int RecommendedThresholdSmall_Down;
	public int RecommendedThresholdSmall_Up;
	public int RecommendedThresholdMedium_Down;
	public int RecommendedThresholdMedium_Up;
	
	public int bestBattleThreshold;
	
	public List<WorldWarStatConfig> statConfigs;
	
	public bool debugMode;
	public bool debugWorldWarUseDebugPlayers;
	public int debugWorldWarGoodGuys;
	public int debugWorldWarBadGuys;
	public int debugWorldWarGoodPlayer;
	public int debugWorldWarBadPlayer;
	public bool debugUseCurrentPlayer;
	public int debugNumberOfGoodPlayers;
	public int debugNumberOfBadPlayers;
	public WorldWarState debugStartingState;
	
	public List<int> worldWarCombatants;    //player requirement for army combatants
	
	/// <summary>
	/// Filled by GetByXml as a fixed array of six slots indexed by the XML "key". A slot with no
	/// entry stays null.
	/// </summary>
	public string[] continentMap;
	
	public static WorldWarConfig GetByXml(BXmlNode node)
	{
		WorldWarConfig config = new WorldWarConfig();
		Dictionary<string, BXmlNode> nodeDict =
			new Dictionary<string, BXmlNode>();
		
		// Children without an "attrib" attribute are skipped. If two children share a name, the
		// later one wins because the indexer assignment overwrites the earlier one.
		foreach (BXmlNode child in node.Children) {
			var attrib = child.FindAttribute("attrib");
			if (attrib.IsValid) {
				nodeDict[attrib.Value] = child;
			}
		}
		
		// Every lookup from here on uses the dictionary indexer. A missing setting therefore
		// throws KeyNotFoundException instead of leaving a default value.
		config.WorldWarLength = Util.XmlDouble (nodeDict ["WorldWarLength"], "value");
		config.PlanningDayLength = Util.XmlDouble (nodeDict ["PlanningDayLength"], "value");
		
		config.PlayerAttackCount = Util.XmlInt (nodeDict ["PlayerAttackCount"], "value");
		config.WinnerCoefficient = Util.XmlInt (nodeDict ["WinnerCoefficient"], "value");
		config.LoserCoefficient = Util.XmlInt (nodeDict ["LoserCoefficient"], "value");
		config.TieCoefficient = Util.XmlInt (nodeDict ["TieCoefficient"], "value");
		config.ContentionStarReq = Util.XmlInt (nodeDict ["ContentionStarReq"], "value");
		config.ConquerStarReq = Util.XmlInt (nodeDict ["ConquerStarReq"], "value");
			
		config.RecommendedThresholdSmall_Down = Util.XmlInt (nodeDict ["RecommendedThresholdSmall_Down"], "value");
		config.RecommendedThresholdSmall_Up = Util.XmlInt (nodeDict ["RecommendedThresholdSmall_Up"], "value");
		config.RecommendedThresholdMedium_Down = Util.XmlInt (nodeDict ["RecommendedThresholdMedium_Down"], "value");
		config.RecommendedThresholdMedium_Up = Util.XmlInt (nodeDict ["RecommendedThresholdMedium_Up"], "value");
		
		config.bestBattleThreshold = Util.XmlInt (nodeDict ["bestBattleThreshold"], "value");
			
		config.debugMode = Util.XmlBool (nodeDict ["debugMode"], "value");
		config.debugWorldWarUseDebugPlayers = Util.XmlBool (nodeDict ["debugWorldWarUseDebugPlayers"], "value");
		config.debugWorldWarGoodGuys = Util.XmlInt (nodeDict ["debugWorldWarGoodGuys"], "value");
		config.debugWorldWarBadGuys = Util.XmlInt (nodeDict ["debugWorldWarBadGuys"], "value");
		config.debugWorldWarGoodPlayer = Util.XmlInt (nodeDict ["debugWorldWarGoodPlayer"], "value");
		config.debugWorldWarBadPlayer = Util.XmlInt (nodeDict ["debugWorldWarBadPlayer"], "value");
		config.debugUseCurrentPlayer = Util.XmlBool (nodeDict ["debugUseCurrentPlayer"], "value");
		// Enum.Parse with ignoreCase set to true accepts any casing of a WorldWarState name. A
		// name that matches no member throws ArgumentException.
		config.debugStartingState = (WorldWarState)Enum.Parse (typeof(WorldWarState), Util.XmlString (nodeDict ["debugStartingState"], "value"), true);
		config.debugNumberOfGoodPlayers = Util.XmlInt (nodeDict ["debugNumberOfGoodPlayers"], "value");
		config.debugNumberOfBadPlayers = Util.XmlInt (nodeDict ["debugNumberOfBadPlayers"], "value");
		
		config.continentMap = new string[6];
		var mapConfig = nodeDict ["continentMap"];
		// A key outside 0 to 5 throws IndexOutOfRangeException, and a repeated key overwrites the
		// earlier value.
		foreach (BXmlNode n in mapConfig.FindChildren("config")) {
			var index = Util.XmlInt (n, "key");
			config.continentMap[index] = Util.XmlString (n, "value");
		}
		
		config.statConfigs = new List<WorldWarStatConfig>();
		var statConfig = nodeDict ["statsConfig"];
		// Each "stat" child becomes one WorldWarStatConfig, kept in document order.
		foreach (BXmlNode n in statConfig.FindChildren("stat")) {
			config.statConfigs.Add(WorldWarStatConfig.GetByXml(n));
		}
		
		config.worldWarCombatants = new List<int>();
		var srvReqConfig = nodeDict ["worldWarCombatants"];
		foreach (BXmlNode n in srvReqConfig.FindChildren ("config")) {
			int i = Util.XmlInt (n, "amount");
			config.worldWarCombatants.Add(i);
		}
		// The amounts are sorted ascending, so the list order does not depend on the XML order;
		// for example, amounts 30, 10, 20 become 10, 20, 30.
		config.worldWarCombatants.Sort ();
		
		return config;
	}
	
}
