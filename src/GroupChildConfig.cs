/*
 * Reads group child entries from XML: each node gives an entity id, a 2D position offset and a
 * group id.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupChildConfig {
	public TagEnum entityId;
	public Vector3 position;
	public string groupId;

    public GroupChildConfig() {}
    
    public static GroupChildConfig GetByXml(BXmlNode node) {
    	GroupChildConfig toReturn = new GroupChildConfig();
        toReturn.entityId = Util.XmlTagEnumNoEdit(node, "id");
        // Z is always 0, and a missing X or Y defaults to 0.
        toReturn.position = new Vector3(Util.XmlFloat(node, "positionX", 0f), Util.XmlFloat(node, "positionY", 0f), 0f);
        toReturn.groupId = Util.XmlString(node, "groupId", string.Empty);
        return toReturn;
    }
    
    public static List<GroupChildConfig> GetManyByXml(BXmlNodeIterator nodes) {
        List<GroupChildConfig> toReturn = new List<GroupChildConfig>();
        
        // Nodes become configs in iteration order, one per node; no nodes gives an empty list.
        BXmlNodeIterator e = nodes.GetEnumerator();
        while (e.MoveNext()) {
            BXmlNode node = e.Current;
            toReturn.Add(GetByXml(node));
        }
        
        return toReturn;
    }
}
