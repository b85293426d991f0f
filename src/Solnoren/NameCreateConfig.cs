/*
 * Holds first-name and last-name lists for three nations, each filled from an XML document. Init
 * reads every n1 element under the root node, adds its First and Last attributes to parallel
 * lists, then swaps the finished list in for the given nation. A nation outside the three cases
 * leaves all three lists unchanged.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

namespace Solnoren
{
    public class NameCreateConfig
    {
        public NameList ChinaName = new NameList();

        public NameList JapanName = new NameList();

        public NameList KoreaName = new NameList();

        public void Init(NameNation nation, XmlDocument xmlDoc)
        {
            NameList nameList = new NameList();
            XmlNode xmlNode = xmlDoc.SelectSingleNode("node");
            XmlNodeList xmlNodeList = xmlNode.SelectNodes("n1");
            foreach (XmlNode xmlNode2 in xmlNodeList)
            {
                // An n1 element without First or Last throws here, before any nation's list is
                // replaced.
                string innerText = xmlNode2.Attributes["First"].InnerText;
                string innerText2 = xmlNode2.Attributes["Last"].InnerText;
                nameList.firstame.Add(innerText);
                nameList.lastName.Add(innerText2);
            }
            switch (nation)
            {
                case NameNation.CHINA:
                    this.ChinaName = nameList;
                    break;
                case NameNation.JAPAN:
                    this.JapanName = nameList;
                    break;
                case NameNation.KOREA:
                    this.KoreaName = nameList;
                    break;
            }
        }
    }

    /// <summary>
    /// Both lists grow together, one entry per n1 element, so they keep the same count.
    /// </summary>
    public class NameList
    {
        public List<string> lastName = new List<string>();

        public List<string> firstame = new List<string>();
    }
}
