/*
 * Holds one league division's settings read from XML: its id, display name, reward entries and the
 * lists of battle and unlock rewards. Battle reward amounts are kept as FuzzedInt values built
 * with the static coefficients set up by the static constructor, so every read of an amount must
 * pass those same coefficients. GetManyByXml maps each division node through GetByXml in document
 * order.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;


[Hotfix]
public class LeagueDivisionConfig {

    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 2864274625u;
    const uint XOR2 = 1152381687u;

    public int id;
    int displayNameID;
    public List<LeagueRewardConfig> rewards;
    /// <summary>
    /// GetByXml never sets minRating or maxRating, so both stay 0 unless assigned elsewhere.
    /// </summary>
    public int minRating;
    public int maxRating;
	/// <summary>
	/// Shared by every division; the static constructor fills it before any instance or static
	/// member is used, and FuzzedInt.Create takes it by reference.
	/// </summary>
	public static FuzzingCoefficients rewardCoefficients;
	public List<KeyValuePair<TagEnum, FuzzedInt>> battleRewards;//新加的battle奖励
	public List<KeyValuePair<TagEnum, TagEnum>> unlockRewards;//新加的unlock奖励

	static LeagueDivisionConfig() {
		rewardCoefficients = new FuzzingCoefficients {
			random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2
		};
	}

    # region XML METHODS

	public static LeagueDivisionConfig GetByXml(BXmlNode node) {
		LeagueDivisionConfig divisionConfig = new LeagueDivisionConfig{
            id = Util.XmlInt(node, "id", 0),
            displayNameID = Util.XmlInt (node, "displayNameID", 0),
            rewards = LeagueRewardConfig.GetManyByXml(node.FindChildren("reward")),
            battleRewards = new List<KeyValuePair<TagEnum, FuzzedInt>>(),
			unlockRewards = new List<KeyValuePair<TagEnum, TagEnum>>()
		};
        //解析 battleReward
        foreach (BXmlNode battleRewardNode in node.FindChildren("battleReward"))
        {
            // Missing attributes fall back to TagEnum.NULL and 0, so a bare battleReward node
            // still adds an entry.
            TagEnum resourceType = Util.XmlTagEnum(battleRewardNode, "resourceKey", TagEnum.NULL);
            int amount = Util.XmlInt(battleRewardNode, "amount", 0);
            divisionConfig.battleRewards.Add(new KeyValuePair<TagEnum, FuzzedInt>(resourceType, FuzzedInt.Create(ref LeagueDivisionConfig.rewardCoefficients, amount)));
        }

        //解析 leagueUnlock
        foreach (BXmlNode unlockNode in node.FindChildren("leagueUnlock"))
        {
            TagEnum resourceType = Util.XmlTagEnum(unlockNode, "key", TagEnum.NULL);
            TagEnum type = Util.XmlTagEnum(unlockNode, "type", TagEnum.NULL);
            // Stores the key and the type as a pair; with no leagueUnlock children the list stays
            // empty, never null.
            divisionConfig.unlockRewards.Add(new KeyValuePair<TagEnum, TagEnum>(resourceType, type));
        }
        return divisionConfig;
	}

	public string GetDisplayName() {
		return LocMgr.instance.Get(this.displayNameID);
	}

	public static List<LeagueDivisionConfig> GetManyByXml(BXmlNodeIterator nodes){
		List<LeagueDivisionConfig> divsionConfigs = new List<LeagueDivisionConfig> ();
		foreach (BXmlNode node in nodes) {
			divsionConfigs.Add(GetByXml (node));
		}
		return divsionConfigs;
	}

    #endregion
}
