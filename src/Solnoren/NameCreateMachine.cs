/*
 * Builds random names from the per-nation lists in a NameCreateConfig. Init loads one nation's
 * list from XML and starts a fresh random generator. GetName picks a first name and a last name
 * independently and joins them last name first, with no separator.
 */
using System;
using System.Xml;



namespace Solnoren
{
    public class NameCreateMachine
    {
        public NameCreateConfig nameCreateConfiger;

        public Random randomClass;
        public NameCreateMachine()
        {
            this.nameCreateConfiger = new NameCreateConfig();
            this.randomClass = new Random();
        }

        public void Init(NameNation nation, XmlDocument xmlDoc)
        {
            this.nameCreateConfiger.Init(nation, xmlDoc);
            this.randomClass = new Random();
        }

        public string GetName(NameNation nation)
        {
            // This empty list is kept only for a nation outside the three cases.
            NameList nameList = new NameList();
            switch (nation)
            {
                case NameNation.CHINA:
                    nameList = this.nameCreateConfiger.ChinaName;
                    break;
                case NameNation.JAPAN:
                    nameList = this.nameCreateConfiger.JapanName;
                    break;
                case NameNation.KOREA:
                    nameList = this.nameCreateConfiger.KoreaName;
                    break;
            }
            // Random.Next(0) returns 0, so an empty list, such as a nation never loaded through
            // Init, fails at the index.
            string firstName = nameList.firstame[this.randomClass.Next(nameList.firstame.Count)];
            string lastName = nameList.lastName[this.randomClass.Next(nameList.lastName.Count)];
            return lastName + firstName;
        }
    }
}
