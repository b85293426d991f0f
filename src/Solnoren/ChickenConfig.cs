/*
 * Builds a table of player entries from an XML document, one entry per "n1" element under a
 * "conf_informations_list" root. Each entry is keyed by its "id" attribute, and every other value
 * is read from a named attribute. The entries' counts are added up in FileCount. GetRawData hands
 * out the table the constructor filled.
 */
using System.Collections.Generic;
using System.Xml;

namespace Solnoren
{
    public class ChickenConfig
    {
        /// <summary>
        /// Maps each entry's id to its parsed data, and is filled once by the constructor.
        /// </summary>
        Dictionary<string, ChickenPlayerData> rawData;

        int fileCount;
        /// <summary>
        /// Holds the sum of every entry's count after construction. For example, two entries with
        /// counts 3 and 5 give 8. The setter can overwrite that sum.
        /// </summary>
        public int FileCount
        {
            get { return this.fileCount; }
            set { this.fileCount = value; }
        }

        /// <summary>
        /// Each attribute read here must exist on every "n1" node. A missing attribute gives a null
        /// reference, and text that the int, bool or float Parse calls cannot read throws a format
        /// error. Float values are parsed with the current culture's number format.
        /// </summary>
        public ChickenConfig(XmlDocument xmlDoc)
        {
            this.rawData = new Dictionary<string, ChickenPlayerData>();
            this.rawData.Clear();
            XmlNode xn = xmlDoc.SelectSingleNode("conf_informations_list");

            XmlNodeList xnl = xn.SelectNodes("n1");
            foreach (XmlNode node in xnl)
            {
                ChickenPlayerData data = new ChickenPlayerData();
                data.id = node.Attributes["id"].InnerText;
                data.level = int.Parse(node.Attributes["level"].InnerText);
                data.count = int.Parse(node.Attributes["count"].InnerText);
                data.randomName = bool.Parse(node.Attributes["randomName"].InnerText);
                data.medalMin = int.Parse(node.Attributes["medalMin"].InnerText);
                data.medalMax = int.Parse(node.Attributes["medalMax"].InnerText);
                data.levelMin = int.Parse(node.Attributes["levelMin"].InnerText);
                data.levelMax = int.Parse(node.Attributes["levelMax"].InnerText);
                data.foodMin = float.Parse(node.Attributes["foodresourceMin"].InnerText);
                data.foodMax = float.Parse(node.Attributes["foodresourceMax"].InnerText);
                data.goldMin = float.Parse(node.Attributes["goldresourceMin"].InnerText);
                data.goldMax = float.Parse(node.Attributes["goldresourceMax"].InnerText);
                data.oilMin = float.Parse(node.Attributes["oilresourceMin"].InnerText);
                data.oilMax = float.Parse(node.Attributes["oilresourceMax"].InnerText);
                data.Japan = int.Parse(node.Attributes["Japan"].InnerText);
                data.Korea = int.Parse(node.Attributes["Korea"].InnerText);
                // The totals come from the "foodmax", "goldmax" and "oilmax" attributes. These are
                // read as ints and are separate from the float "...resourceMax" bounds above.
                data.foodTotal = int.Parse(node.Attributes["foodmax"].InnerText);
                data.goldTotal = int.Parse(node.Attributes["goldmax"].InnerText);
                data.oilTotal = int.Parse(node.Attributes["oilmax"].InnerText);

                // Dictionary.Add throws if two nodes share an id, so ids must be unique within the
                // document.
                this.rawData.Add(data.id, data);
                fileCount += data.count;
            }
        }

        /// <summary>
        /// Returns the dictionary itself, not a copy, so a caller that changes it changes this
        /// object's table.
        /// </summary>
        public Dictionary<string, ChickenPlayerData> GetRawData()
        {
            return this.rawData;
        }
    }

    public class ChickenRange
    {
        public int min;
        public int max;
    }

    public class ChickenPlayerData
    {
        // item
        public string id;
        public int level;
        public int count;
        public bool randomName;

        public int medalMin;
        public int medalMax;
        public int levelMin;
        public int levelMax;
        public float resourceMin;
        public float resourceMax;

        // resource
        public float goldMin;
        public float goldMax;
        public int goldTotal;
        public float foodMin;
        public float foodMax;
        public int foodTotal;
        public float oilMin;
        public float oilMax;
        public int oilTotal;

        // faction
        public int Japan;
        public int Korea;
    }
}
