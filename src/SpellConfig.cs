using System.Collections.Generic;
using UnityEngine;

public class SpellConfig
{
private const int FAKE_RANDOM = 123456789;
private const uint TIER_XOR1 = 900449059;
private const uint TIER_XOR2 = 0xA251F3AF;
/// <summary>
/// Shared by every SpellConfig; the fuzzed fields below must always be read and written with these
/// same coefficients.
/// </summary>
public static FuzzingCoefficients spellConfigCoefficients = new FuzzingCoefficients()
{
	random = FAKE_RANDOM,
	xor1 = TIER_XOR1,
	xor2 = TIER_XOR2
};	

public TagEnum name;
private int descriptionID;
private int preferredTargetDescID;
private int damageBonusDescID;
private int weaknessDescID;
private int displayNameID;
/// <summary>
/// Field initialisers run before GetByXml assigns through the cooldown and radius properties, so
/// the stored values start at zero.
/// </summary>
private FuzzedLong fuzzedCooldown = FuzzedLong.Create (ref spellConfigCoefficients, 0);
public TagEnum troopGate;
public bool capExempt;
public bool combatTactic;
public TagEnum targetType;
public TagEnum particleName;

private FuzzedInt fuzzedRadius = FuzzedInt.Create (ref spellConfigCoefficients, 0);
public double effectDelay;
public bool screenShake;
public bool canTargetLocation;
public int altSpriteLevel;
public bool isHeroSpell;

public SpellAIConfig defenderSpellAI;
private List<SpellLevelConfig> spellLevels;
public SpellPassiveConfig passiveConfig;
public static SpellConfig Get (TagEnum name)
		{
    foreach (SpellConfig sc in Main.gameConfig.spells) {
        if (sc.name == name) {
          return sc;
        }//END IF
    }//END FOR
    return null;
}//END METHOD

		// parses the xml into a new SpellConfig
public static SpellConfig GetByXml (BXmlNode node)
		{
SpellConfig spell = new SpellConfig ();
			//set the values for the spell
			spell.name = Util.XmlTagEnumNoEdit (node, "name");
			spell.descriptionID = Util.XmlInt (node, "descriptionID", 0);
			spell.preferredTargetDescID = Util.XmlInt (node, "preferredTargetDescID", 0);
			spell.damageBonusDescID = Util.XmlInt (node, "damageBonusDescID", 0);
			spell.weaknessDescID = Util.XmlInt (node, "weaknessDescID", 0);
			spell.capExempt = Util.XmlBool (node, "capExempt", false);
			spell.displayNameID = Util.XmlInt (node, "displayNameID", 0);
			// The cooldown setter casts to long, so a fractional XML value loses its fraction,
			// e.g. 2.7 is stored as 2.
			spell.cooldown = Util.XmlDouble (node, "cooldown", 0);
			spell.combatTactic = Util.XmlBool (node, "combatTactic", false);
			spell.targetType = Util.XmlTagEnumNoEdit (node, "targetType");
      		spell.isHeroSpell = Util.XmlBool(node, "heroSpell", false);

			BXmlNode displayNode = node.FindChild ("display");
			// Without a "display" child, the display fields keep their defaults and radius stays
			// zero.
			if (displayNode.IsValid) {
				spell.particleName = Util.XmlTagEnumNoEdit (displayNode, "particle");
				spell.radius = Util.XmlInt (displayNode, "radius", 0);
				spell.effectDelay = Util.XmlDouble (displayNode, "effectDelay", 0);
				spell.screenShake = Util.XmlBool (displayNode, "screenShake", false);
				spell.canTargetLocation = Util.XmlBool (displayNode, "canTargetLocation", false);
				spell.altSpriteLevel = Util.XmlInt (displayNode, "altSpriteLevel", 0);
			}
			// Each level list is indexed from zero, so index i holds level i+1; the cumulative
			// getters rely on this order.
			spell.spellLevels = SpellLevelConfig.GetManyByXml (node.FindChildren ("config"));

			BXmlNode spellAINode = node.FindChild ("defender_ai_config");
			if (spellAINode.IsValid) {
				spell.defenderSpellAI = new SpellAIConfig (spellAINode);
      }
			//add the passive configuration
			BXmlNode passiveNode = node.FindChild ("passiveConfig");
			if (passiveNode.IsValid) {
				spell.passiveConfig = SpellPassiveConfig.GetByXml (passiveNode);
			}
			return spell;
  
}//END METHOD

public bool IsPassiveConfig(){
  return passiveConfig != null;
}//END METHOD

public TagEnum GetPassiveType(){
// Throws when no passive config was parsed; check IsPassiveConfig first.
return passiveConfig.type;
}//END METHOD

		/// <summary>
		/// Geta all the tags available at this given level
		/// </summary>
		/// <returns>List of tag enums</returns>
		/// <param name="_level"> ending level of the spell</param>
public List<TagEnum> GetTagAdd (int _level)
		{
List<TagEnum> tagAdds = new List<TagEnum> ();
			// Sums levels 1 through _level; a _level above GetMaxLevel() throws, and 0 or less
			// gives an empty list.
			for (int i = 0; i < _level; i++) {
				tagAdds.AddRange (spellLevels [i].tagAdd);
			}
			return tagAdds;
  
}//END METHOD

public List<SpellAdditon> GetSpellAddition (int _level)
		{
List<SpellAdditon> additions = new List<SpellAdditon> ();
			for (int i = 0; i < _level; i++) {
				additions.AddRange (spellLevels [i].specialTarget);
			}
			return additions;
  
}//END METHOD

public List<SimpleKeyPair> GetTeachAdd (int _level)
		{
List<SimpleKeyPair> techAdds = new List<SimpleKeyPair> ();
			for (int i = 0; i < _level; i++) {
				techAdds.AddRange (spellLevels [i].tech);
			}
			return techAdds;
  
}//END METHOD

public int GetTechAmountByLevel(TagEnum tech, int level){
// given the name of the tech and the level, return the number it would be at this level.
//Very much an additive thing
int amount = 0;
	// This list is never filled or returned.
	List<SimpleKeyPair> techAdds = new List<SimpleKeyPair>();
	// Cumulative: with tech values 5 at level 1 and 3 at level 2, level 2 gives 8.
	for(int n = 0; n < level; n++){
		for(int x = 0; x < spellLevels[n].tech.Count; x++){
			if(tech == spellLevels[n].tech[x].Key){
				amount = amount + spellLevels[n].tech[x].Value;
			}//END IF
		}//END FOR, techs
	}//END FOR, levels
	return amount;
  
}//END METHOD

public int GetValueByLevel(TagEnum tech, int level)
{
  // given the name of the tech and the level, return the number it would
  // be at this level. Unlike GetTechAmountByLevel, this ignores previous
  // levels and skips the construction of an unnecessary temporary array.
  
  int amount = 0;
  
  // Only the one level counts, so level 2 in the example above gives 3; level must be from 1 to
  // GetMaxLevel().
  var spellLevel = spellLevels[level - 1];
  for (int x = 0; x < spellLevel.tech.Count; x++)
  {
    if (tech == spellLevel.tech[x].Key)
    {
      amount += spellLevel.tech[x].Value;
    }
  }
  
  return amount;
}

		/// <summary>
		/// Gets the special target given our level
		/// </summary>
		/// <returns>The special targets</returns>
		/// <param name="_level">The max level</param>
public List<SpellAdditon> GetSpecialTarget (int _level)
		{
List<SpellAdditon> ret = new List<SpellAdditon> ();
			for (int i = 0; i < _level; i++) {
				ret.AddRange (spellLevels [i].specialTarget);
			}
			return ret;
  
}//END METHOD

public string GetDamageBonusDesc ()
		{
  //load the damagebonus desc
return LocMgr.instance.Get (damageBonusDescID);
}//END METHOD

public string GetDescription ()
		{
  //load the description desc
return LocMgr.instance.Get (descriptionID);
  
}//END METHOD

public string GetDisplayName ()
		{
  //load the displayname
return LocMgr.instance.Get (displayNameID);
  
}//END METHOD

public static List<SpellConfig> GetManyByXml (BXmlNodeIterator nodes)
		{
List<SpellConfig> ret = new List<SpellConfig> ();
			foreach (BXmlNode node in nodes) {
				SpellConfig spell = GetByXml (node);
				ret.Add (spell);
			}
			return ret;
  
}//END METHOD 

public static int GetMaxUnlockSpellLevelByStage(TagEnum tag, int stage){
// Throws when no spell has this tag. Levels must be sorted by needStage; the scan stops at the
// first one not yet unlocked.
List<SpellLevelConfig> configs = Get (tag).spellLevels;
		int level = 0;
		for (int i = 0; i < configs.Count; i++) {
			if (configs [i].needStage <= stage) {
				level = configs [i].level;
			} else {
				break;
			}
		}
		// Returns 0 when even the first level needs a higher stage.
		return level;
  
}//END METHOD

public int GetMaxLevel()
{
return spellLevels.Count;
}//END METHOD

public string GetPreferredTargetDesc ()
		{
  //load the preferred target desc
return LocMgr.instance.Get (preferredTargetDescID);
  
}//END METHOD

		// METHOD GetSpellLevel
	public SpellLevelConfig GetSpellLevel (int level)
		{
// Matches on the level field, not on list position; returns null when no level matches.
foreach (SpellLevelConfig slc in spellLevels) {
				if (slc.level == level) {
					return slc;
				}
			}
			return null;
  
}//END METHOD

public string GetWeaknessDesc ()
		{
  //load the weakness desc
return LocMgr.instance.Get (weaknessDescID);
  
}//END METHOD

public double cooldown
		{
			get {
return fuzzedCooldown.Get (ref spellConfigCoefficients);
} 
			set {
fuzzedCooldown.Set (ref spellConfigCoefficients, (long)value);
} }

public int radius
		{
			get {
return fuzzedRadius.Get (ref spellConfigCoefficients);
} 
			set {
fuzzedRadius.Set (ref spellConfigCoefficients, value);
} }

}//END CLS SPELL CONFIG
