/*
 * Reads the army_configer text resource as XML and turns each n element into an ArmyData holding
 * an age range, a troop mix, and strategy and hero flags. Entries are grouped in a dictionary
 * keyed by attack mode. GetConfig returns null until Init has run. After that it hands out the
 * live dictionary itself, so changes made by callers are seen by every other caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class ArmyDetail {
    public int percent;
    public TagEnum troop;
}

public class ArmyData {
    public int minAge;
    public int maxAge;
    public List<ArmyDetail> army;
    public bool strategy = true;
    public bool hero = true;
}

public class AutoAttackConfiger {

    /// <summary>
    /// Null until Init runs. Several entries may share one mode, so each mode maps to a list kept
    /// in file order.
    /// </summary>
    private Dictionary<AutoMaticAttack.AttackMode, List<ArmyData>> configer = null;

    public void Init() {
        XmlDocument testXML = new XmlDocument();
        string text = Resources.Load<TextAsset>("army_configer").text;
        testXML.LoadXml(text);

        XmlNode root = testXML.SelectSingleNode("army_configer");
        XmlNodeList childNodeList = root.SelectNodes("n");    //得到XmlNode节点的子节点
        IEnumerator childenerator = childNodeList.GetEnumerator();
        configer = new Dictionary<AutoMaticAttack.AttackMode, List<ArmyData>>();
        while (childenerator.MoveNext()) {
            ArmyData data = new ArmyData();
            XmlNode type = (XmlNode)childenerator.Current;
            // The type attribute must name an AttackMode member, or be its number, since
            // Enum.Parse accepts numeric text. Any other value throws and ends the whole load.
            string attackMode = type.Attributes["type"].InnerText;
            AutoMaticAttack.AttackMode mode = (AutoMaticAttack.AttackMode)System.Enum.Parse(typeof(AutoMaticAttack.AttackMode), attackMode);

            string version = type.Attributes["available_age"].InnerText;
            // available_age is written min~max, so 3~7 gives minAge 3 and maxAge 7. A value
            // without the tilde leaves age[1] out of range and throws.
            string[] age = version.Split('~');
            int minAge = int.Parse(age[0]);
            int maxAge = int.Parse(age[1]);
            data.minAge = minAge;
            data.maxAge = maxAge;

            string combine = type.Attributes["combine"].InnerText;
            // combine lists troop shares separated by |, each written percent_tag. A value of the
            // form 60_A|40_B yields two ArmyDetail items with percents 60 and 40. The percents are
            // not checked against any total.
            string[] combineInfo = combine.Split('|');

            List<ArmyDetail> ArmyInfo = new List<ArmyDetail>();
            foreach (var item in combineInfo) {
                ArmyDetail armyDetail = new ArmyDetail();
                string[] v = item.Split('_');
                int percent = int.Parse(v[0]);
                TagEnum tag = (TagEnum)System.Enum.Parse(typeof(TagEnum), v[1]);
                armyDetail.percent = percent;
                armyDetail.troop = tag;
                ArmyInfo.Add(armyDetail);
            }
            data.army = ArmyInfo;

            bool strategy = bool.Parse(type.Attributes["strategy"].InnerText);
            bool Hero = bool.Parse(type.Attributes["hero"].InnerText);
             
            data.strategy = strategy;
            data.hero = Hero;

            // The list is created the first time a mode appears, so later entries of that mode
            // append to it.
            if (!configer.ContainsKey(mode))
            {
                configer.Add(mode, new List<ArmyData>());
            }
            configer[mode].Add(data);
        }

    }

    public Dictionary<AutoMaticAttack.AttackMode, List<ArmyData>> GetConfig() {
        return configer;
    }
}
