/*
 * Reads a spell's AI settings from an XML node. Missing timing attributes default to 0. It builds
 * a normal and a fortified state config, and the fortified state reuses the normal one when no
 * "fortified" child is present. Each state's targetTags string becomes groups of tags.
 */
using System;
using System.Collections.Generic;

public class SpellAIConfig
{
public float startCoolDown;
public float coolDown;
public int maxTimeUse;
public float checkInterval;
public SpellAIStateConfig normal;
public SpellAIStateConfig fortified; // fortified state of ai
public SpellAIConfig (BXmlNode node)
{
  startCoolDown = Util.XmlFloat (node, "start_cooldown", 0);
  coolDown = Util.XmlFloat (node, "cooldown", 0);
  maxTimeUse = Util.XmlInt (node, "maxTime", 0);
  checkInterval = Util.XmlFloat (node, "checkInterval", 0);
  normal = new SpellAIStateConfig (node.FindChild ("normal"));
  BXmlNode fortifiedNode = node.FindChild ("fortified");
  if (!fortifiedNode.IsValid) {
    // This assigns the same object rather than a copy, so any change to fortified also changes
    // normal.
    fortified = normal;
  } else {
    fortified = new SpellAIStateConfig (fortifiedNode);
  }
}

}//END CLS SPELL AI CONFIG

public class SpellAIStateConfig
{

public List<List<TagEnum>> targetTags;
public bool canTargetSelf;
public List<SpellStrategyConfig> strategies;
public SpellAIStateConfig(BXmlNode node)
{
	targetTags = new List<List<TagEnum>>();
	string s = Util.XmlString(node, "targetTags", string.Empty);
	// Groups split on '|' and tags within a group on ','. For example "a,b|c" gives [[a,b],[c]].
	// When the attribute is absent, the empty string still splits into one group holding the tag
	// for "".
	string [] a = s.Split('|');
	for (int i = 0; i < a.Length; i++) {
		List<TagEnum> l = new List<TagEnum>();
		string [] p = a[i].Split(',');
		for (int j = 0; j < p.Length; j++) {
			l.Add(Tag.GetTagFromString(p[j]));
		}
		targetTags.Add(l);
	}
	canTargetSelf = Util.XmlBool(node, "canTargetSelf", false);
	strategies = SpellStrategyConfig.GetManyByXml(node.FindChildren("strategy"));
}

}//END CLS SPELL AI STATE CONFIG
