/*
 * Builds the bonus lookup from config, grouping each "bonus" child of the "bonuses" node under its
 * bonus type.
 */
using System.Collections.Generic;

public class FreeMercenariesHelperConfig
{
    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 598072233;
    const uint XOR2 = 2885280801;

	#region wonders
    public static FuzzingCoefficients wonderCoefficients = new FuzzingCoefficients
                             {
                             random = FAKE_RANDOM, 
                             xor1 = XOR1, 
                             xor2 = XOR2
                             };
	/// <summary>
	/// Keyed by bonus type, and each list keeps the bonuses in document order.
	/// </summary>
	public Dictionary<TagEnum, List<WonderBonus>> wonderBonuses;
	
	#endregion wonders

    public FreeMercenariesHelperConfig(BXmlNode config)
    {
        wonderBonuses = new Dictionary<TagEnum, List<WonderBonus>>();
        foreach (BXmlNode node in config.FindChild("bonuses").FindChildren("bonus"))
        {
            WonderBonus bonus = new WonderBonus(node);
            // A type's list is created on its first bonus, so repeated types append to the same
            // list and no type maps to an empty list.
            if (!wonderBonuses.ContainsKey(bonus.bonusType))
            {
                wonderBonuses[bonus.bonusType] = new List<WonderBonus>();
            }
            wonderBonuses[bonus.bonusType].Add(bonus);
        }
    }
}
