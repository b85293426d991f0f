/*
 * Parses analytics filter rules from XML. Each node gives an event type from its "event" attribute
 * and a map built from its "rule" children, where each rule's "parameter" is the key and its
 * "value" the value. Missing attributes read as empty strings.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class AnalyticsFilterConfig {
	
	public string eventType;
	
	public Dictionary<string, string> rules;
	
	public static AnalyticsFilterConfig GetByXml(BXmlNode node) {
        AnalyticsFilterConfig config=new AnalyticsFilterConfig(); 
    	config.eventType=Util.XmlString(node, "event", string.Empty); 
        config.rules=new Dictionary<string, string>(); 
        foreach(BXmlNode childNode in node.FindChildren("rule")) {
            string ruleKey=Util.XmlString(childNode, "parameter", string.Empty); 
            string ruleValue=Util.XmlString(childNode, "value", string.Empty);
            // A repeated parameter overwrites the earlier entry, so the last rule with that key
            // wins.
            config.rules[ruleKey]=ruleValue;
        }
        return config; 
    } 
    
    public static List<AnalyticsFilterConfig> GetManyByXml(BXmlNodeIterator nodes) {
    	List<AnalyticsFilterConfig> configs=new List<AnalyticsFilterConfig>(); 
    	foreach(BXmlNode node in nodes) {
    		AnalyticsFilterConfig config=AnalyticsFilterConfig.GetByXml(node); 
    		configs.Add(config); 
    	}
        return configs;
    }
}
