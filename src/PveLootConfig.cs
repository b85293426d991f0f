/*
 * Reads the PvE loot tables from XML into a list of per-chapter configs, which is later searched
 * by chapter name. Each chapter node yields one config whose dictionary holds that chapter's list
 * of LootData. Each LootData holds an id and the LootItems read from its child nodes.
 */
using System.Collections.Generic;

public class PveLootConfig
{
    public string                                     chapter;  
    public Dictionary<string,List<LootData>> m_LootItem;  

    public PveLootConfig()   
    {
        m_LootItem = new Dictionary<string, List<LootData>>();
    }

    /// <summary>
    /// Returns one config per node in input order. Duplicate chapter names give separate configs
    /// rather than a merged one.
    /// </summary>
    public static List<PveLootConfig> 	GetManyByXml(BXmlNodeIterator xmlNodeList)
    {  
        List<PveLootConfig> lootConfigList=  new List<PveLootConfig>();
        foreach (BXmlNode xmlNode in xmlNodeList)
        {           
            PveLootConfig lootConfig = new PveLootConfig();  
            string chapter   = Util.XmlString(xmlNode,"chapter",string.Empty);
            lootConfig.chapter = chapter;   

            BXmlNodeIterator lootDataxmlNodeList = xmlNode.FindChildren ("pveLootData");  
            // The dictionary is new for each node, so it ends with exactly one entry, keyed by the
            // chapter string (empty when the attribute is absent).
            if (!lootConfig.m_LootItem.ContainsKey(chapter))
            {
                lootConfig.m_LootItem.Add(chapter,  GetByXml(lootDataxmlNodeList)); 
            }              
            lootConfigList.Add(lootConfig);
        }
        return lootConfigList;
    } 

    /// <summary>
    /// Each pveLootData node becomes one LootData whose items come from its LootItem children.
    /// </summary>
    static List<LootData> GetByXml(BXmlNodeIterator xmlNodeList)
    {    
        List<LootData> lootDataList =  new List<LootData>();
        foreach ( BXmlNode node in xmlNodeList )
        {
            LootData lootData= new LootData();
            lootData.id = Util.XmlString(node, "id", string.Empty);           
            lootData.lootDataList = _GetByXml(node.FindChildren("LootItem"));
            lootDataList.Add(lootData);
        }        
        return lootDataList;
    }

    static List<LootItem> _GetByXml(BXmlNodeIterator xmlNodeList)
    {
        List<LootItem> ilList  = new List<LootItem>();      
        foreach (BXmlNode itemNode in xmlNodeList)
        {         
            LootItem il = new LootItem(itemNode);
            ilList.Add(il);            
        }
        return ilList;
    }

    /// <summary>
    /// Linear search of the loaded configs. The first config with an equal chapter wins, and null
    /// is returned when none match.
    /// </summary>
    public static PveLootConfig GetPveLootConfig(string chapter) 
    {
        for (int i = 0; i < Main.gameConfig.pveLootConfig.Count; i++)
        {
            if (chapter == Main.gameConfig.pveLootConfig[i].chapter) 
            {
                return Main.gameConfig.pveLootConfig[i];
            }    
        }
        return null;
    }

    public class LootItem
    {
        public TagEnum key;
        public int     amount;

        public LootItem(BXmlNode node)
        {
            // A missing key reads as TagEnum.NULL, and a missing amount reads as 0.
            key    = Util.XmlTagEnum(node, "key", TagEnum.NULL);
            amount = Util.XmlInt(node, "amount", 0);
        }
    }


    public class LootData
    {
        public string id;
        public List<LootItem> lootDataList;  
    }

}
