/*
 * Holds one spell effect parsed from XML. Most numeric values are kept in FuzzedInt fields, which
 * are read and written through properties using one static set of coefficients shared by every
 * instance. GetByXml fills an instance through those properties, and GetManyByXml applies GetByXml
 * to each node in turn. The three summoned-troop lists are parsed from comma-separated attributes.
 */
using System;
using System.Collections.Generic;

public class SpellEffectConfig
{
private const int FAKE_RANDOM = 123456789;
private const uint TIER_XOR1 = 893592339;
private const uint TIER_XOR2 = 0xAFDEABAA;
/// <summary>
/// Every FuzzedInt below is created, read and set with this one static value, passed by ref.
/// </summary>
public static FuzzingCoefficients spellEffectConfigCoefficients = new FuzzingCoefficients()
{
	random = FAKE_RANDOM,
	xor1 = TIER_XOR1,
	xor2 = TIER_XOR2
};	

public string type;
public TagEnum troopType;
public TagEnum targetType;
public TagEnum markerType;
private FuzzedInt fuzzedAmount = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
public float attackSpeedBonus;
public float damageBonus;
public float speedBonus;
private FuzzedInt fuzzedDuration = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
private FuzzedInt fuzzedPulse = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
private FuzzedInt fuzzedRadius = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
public float stunRadius;
private FuzzedInt fuzzedTownhallDamageMultiplierNumber = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
/// <summary>
/// Together with the field above, this holds townhallDamageMultiplier as a whole part and a
/// hundredths part.
/// </summary>
private FuzzedInt fuzzedTownhallDamageMultiplierMantissa = FuzzedInt.Create(ref spellEffectConfigCoefficients, 0);
      


public bool active;
public List<TagEnum> summonedTroopKeys;
public List<FuzzedInt> summonedTroopAmounts;
public List<FuzzedInt> summonedTroopLevels;

public bool follow;
//*********************************************************
//CONFIG METHODS
//********************************************************

		// METHOD GetManyByXml
		/// <summary>
		/// Gets all the spell configs in the nodeList
		/// </summary>
		/// <returns>List of the spell configs</returns>
		/// <param name="nodes">Node iterator list.</param>
public static List<SpellEffectConfig> GetManyByXml (BXmlNodeIterator nodes)
		{
// The output order follows the iterator order, one effect per node.
List<SpellEffectConfig> ret = new List<SpellEffectConfig> ();
			foreach (BXmlNode node in nodes) {
				ret.Add (GetByXml (node));
			}
			return ret;
  
}//END METHOD

/// <summary>
/// Reads and writes go through fuzzedAmount, so the property is the only plain-int view of the
/// value.
/// </summary>
public int amount
  {
    get {
return fuzzedAmount.Get(ref spellEffectConfigCoefficients);
    }
    set {
fuzzedAmount.Set(ref spellEffectConfigCoefficients, value);
    }
  }

public int duration
  {
    get {
return fuzzedDuration.Get(ref spellEffectConfigCoefficients);
    }
    set {
fuzzedDuration.Set(ref spellEffectConfigCoefficients, value);
    }
  }

public int pulse
  {
    get {
return fuzzedPulse.Get(ref spellEffectConfigCoefficients);
    }
    set {
fuzzedPulse.Set(ref spellEffectConfigCoefficients, value);
    }
  }

public int radius
  {
    get {
return fuzzedRadius.Get(ref spellEffectConfigCoefficients);
    }
    set {
fuzzedRadius.Set(ref spellEffectConfigCoefficients, value);
    }
  }

public float townhallDamageMultiplier
  {
    get {
      // For example, a whole part of 1 and hundredths of 25 give 1 + 25/100.0f = 1.25. Dividing by
      // 100.0f keeps the fraction instead of truncating it.
      return fuzzedTownhallDamageMultiplierNumber.Get(ref spellEffectConfigCoefficients) + (float)(fuzzedTownhallDamageMultiplierMantissa.Get(ref spellEffectConfigCoefficients) / 100.0f);
    }
    set {
      fuzzedTownhallDamageMultiplierNumber.Set(ref spellEffectConfigCoefficients, (int)value);
      // Only two decimals survive. 1.256 stores 1 and 26, and 1.999 stores 1 and 100, which reads
      // back as 2.0. For -1.5, the int cast truncates toward zero to -1, and the hundredths part
      // is -50.
      fuzzedTownhallDamageMultiplierMantissa.Set(ref spellEffectConfigCoefficients, (int)Math.Round((value - (int)value ) * 100));	
    }
  }


/// <summary>
/// Parses the xml into a new SpellEffectConfig object
/// </summary>
/// <returns>The new object</returns>
/// <param name="node">Node to parse the config from</param>
public static SpellEffectConfig GetByXml (BXmlNode node)
		{
SpellEffectConfig effect = new SpellEffectConfig ();
			effect.type = Util.XmlString (node, "type", string.Empty);
			effect.troopType = Util.XmlTagEnumNoEdit (node, "troop");
			effect.targetType = Util.XmlTagEnumNoEdit (node, "targetType");
			effect.markerType = Util.XmlTagEnumNoEdit (node, "markerType");
			// Each of these assignments goes through a property setter, so the value is stored in
			// its fuzzed field.
			effect.amount = Util.XmlInt (node, "amount", 0);
			effect.attackSpeedBonus = Util.XmlFloat (node, "attackSpeedBonus", 0);
			effect.damageBonus = Util.XmlFloat (node, "damageBonus", 0);
			effect.speedBonus = Util.XmlFloat (node, "speedBonus", 0);
			effect.radius = Util.XmlInt (node, "radius", 0);
			effect.duration = Util.XmlInt (node, "duration", 0);
			effect.pulse = Util.XmlInt (node, "pulse", 0);
			effect.stunRadius = Util.XmlFloat (node, "stunRadius", 0);
			effect.follow = Util.XmlBool (node, "follow", false);
			// Unlike the other booleans, active defaults to true when the attribute is absent.
			effect.active = Util.XmlBool (node, "active", true);
			// A missing attribute gives a multiplier of 1.0, stored as 1 and 0.
			effect.townhallDamageMultiplier = Util.XmlFloat (node, "townhallDamageMultiplier", 1.0f);


			effect.summonedTroopKeys = new List<TagEnum> ();
			effect.summonedTroopAmounts = new List<FuzzedInt> ();
			effect.summonedTroopLevels = new List<FuzzedInt> ();

			// Each of the three lists is parsed on its own. Any pairing of keys with amounts and
			// levels by index depends on the XML giving the same number of entries in each.
			string [] summonedTroopKeys = Util.XmlString (node, "summonedTroopKeys", string.Empty).Split (',');
			string [] summonedTroopAmounts = Util.XmlString (node, "summonedTroopAmounts", string.Empty).Split (',');
			string [] summonedTroopLevels = Util.XmlString (node, "summonedTroopLevels", string.Empty).Split (',');
      
			//build the lists for each one

			foreach (string keyString in summonedTroopKeys) {
				// Empty pieces are skipped, so an absent attribute gives an empty list, and "a,,b"
				// gives two keys.
				if (!string.IsNullOrEmpty (keyString)) {
					TagEnum key = Tag.GetTagFromString (keyString);
					effect.summonedTroopKeys.Add (key);
				}
			}

			foreach (string amountString in summonedTroopAmounts) {
				if (!string.IsNullOrEmpty (amountString)) {
					// Convert.ToInt32 throws a FormatException on non-numeric text, so one bad
					// entry stops the whole parse.
					effect.summonedTroopAmounts.Add (FuzzedInt.Create(ref spellEffectConfigCoefficients, Convert.ToInt32 (amountString)));
				}
			}

			foreach (string levelString in summonedTroopLevels) {
				if (!string.IsNullOrEmpty (levelString)) {
					effect.summonedTroopLevels.Add (FuzzedInt.Create(ref spellEffectConfigCoefficients, Convert.ToInt32 (levelString)));
				}
			}
			return effect;

}//END METHOD

}//END CLS SPELL EFFECT CONFIG
