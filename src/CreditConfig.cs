/*
 * Turns XML credit nodes into a list of entries, each holding a name, a title ID and an order
 * number that follows node sequence starting at 1, so the third node gets order 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditConfig{
    public string name;
    public int titleID;
    public int order;

    public CreditConfig(string name, int titleID, int order){
        this.name = name;
        this.titleID = titleID;
        this.order = order;
    }

    public static List<CreditConfig> GetManyByXml(BXmlNodeIterator nodes){
        var list = new List<CreditConfig>();
        var order = 1;
        foreach(BXmlNode node in nodes){
            var name = Util.XmlString(node,"name");
            var titleID = Util.XmlInt(node, "titleID");

            list.Add(new CreditConfig(name,titleID,order));
            ++order;
        }
        return list;
    }
}
