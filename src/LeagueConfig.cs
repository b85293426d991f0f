/*
 * Holds one league's settings loaded from XML and looks up leagues and their divisions by id.
 * GetManyByXml builds each entry through GetByXml, which also parses the division children. Get
 * then searches the loaded league list linearly and returns null when no id matches.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;

[Hotfix]
public class LeagueConfig {

    public int id;
    int displayNameID;
    public List<LeagueDivisionConfig> divisions;

    public static LeagueConfig Get(int id)
    {
        foreach (LeagueConfig leagueConfig in Main.gameConfig.leagues)
        {
            if (leagueConfig.id == id)
            {
                return leagueConfig;
            }
        }
        return null;
    }

    /// <summary>
    /// Joins the two localized names with no separator; it throws if the league or division id is
    /// unknown, since Get and GetDivision then return null.
    /// </summary>
    public static string GetLeagueNameAndDivisionk(int id, int division)
    {
        string leagueName = LeagueConfig.Get(id).GetDisplayName();      // 从配置表读取联赛名字
        string divisionName = LeagueConfig.Get(id).GetDivision(division).GetDisplayName();  // 从配置表读取联赛Division
        return ((leagueName + divisionName));
    }

    # region XML METHODS

	public static LeagueConfig GetByXml(BXmlNode node) {
        return new LeagueConfig {
        	id = Util.XmlInt (node, "id", 0),
            displayNameID = Util.XmlInt (node, "displayNameID", 0),
            divisions = LeagueDivisionConfig.GetManyByXml(node.FindChildren ("division"))
		};
	}
	
	public string GetDisplayName() {
		return LocMgr.instance.Get(this.displayNameID);
	}

	public LeagueDivisionConfig GetDivision(int divisionId){
        foreach (LeagueDivisionConfig divison in this.divisions)
        {
            if (divison.id == divisionId)
            {
                return divison;
            }
        }
        return null;
	}

	public static List<LeagueConfig> GetManyByXml(BXmlNodeIterator configs){
		List<LeagueConfig> leagueConfigs = new List<LeagueConfig> ();
		foreach (BXmlNode node in configs) {
			leagueConfigs.Add(GetByXml (node));
		}
		return leagueConfigs;
	}

	/// <summary>
	/// Reads by list position, not by division id: index 2 is the third division parsed, while
	/// GetMinRating uses the first.
	/// </summary>
	public int GetMaxRating(){
		return divisions [2].maxRating;
	}

	public int GetMinRating(){
		return divisions[0].minRating;
	}
	#endregion
}
