/*
 * Loads expansion settings from an XML node and answers lookups on them. GetByXml builds the
 * instance: a citizen cost, a per-age table of limits stored as FuzzedInt values, a list of
 * ramping costs and a list of clear tiers. GetExpansionClear searches the instance it is called
 * on. The ramping-cost helpers are static and always read Main.gameConfig.expansions, so they need
 * that config to be loaded first.
 */
using System.Collections.Generic;

[XLua.Hotfix]
public class ExpansionsConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 2224275370u;

	private const uint XOR2 = 3169841762u;

	/// <summary>
	/// Shared by every age limit. FuzzedInt.Create takes it by ref, so the same coefficients must
	/// be used to read the values back.
	/// </summary>
	public static FuzzingCoefficients ageLimitCoefficients = new FuzzingCoefficients
	{
		random = 123456789,
		xor1 = 2224275370u,
		xor2 = 3169841762u
	};

	public int citizenCost;

	public FuzzedInt[] ageLimits;

	private List<ExpansionCost> rampingCosts;

	private List<ExpansionClearConfig> expansionClears;

	public static ExpansionsConfig GetByXml(BXmlNode node)
	{
		ExpansionsConfig expansionsConfig = new ExpansionsConfig();
		expansionsConfig.citizenCost = Util.XmlInt(node, "citizenCost", 0);
		expansionsConfig.ageLimits = new FuzzedInt[GlobalVars.NUM_AGES];
		// XML ages are 1-based, so age 1 fills slot 0. A missing age attribute defaults to 0 and
		// gives index -1, which throws, as does any age above NUM_AGES. Ages that are not listed
		// leave their slot null.
		foreach (BXmlNode item in node.FindChild("ageLimits").FindChildren("limit"))
		{
			expansionsConfig.ageLimits[Util.XmlInt(item, "age", 0) - 1] = FuzzedInt.Create(ref ageLimitCoefficients, Util.XmlInt(item, "amount", 0));
		}
		expansionsConfig.rampingCosts = ExpansionCost.GetManyByXml(node.FindChild("rampingCosts").FindChildren("cost"));
		expansionsConfig.expansionClears = ExpansionClearConfig.GetManyByXml(node.FindChild("spawnGroups").FindChildren("tier"));
		return expansionsConfig;
	}

	/// <summary>
	/// Linear search on the tier's number field. It returns the first match, or null when no tier
	/// has that number.
	/// </summary>
	public ExpansionClearConfig GetExpansionClear(int tier)
	{
		foreach (ExpansionClearConfig expansionClear in expansionClears)
		{
			if (expansionClear.number == tier)
			{
				return expansionClear;
			}
		}
		return null;
	}

	public static ExpansionCost GetMaxRampingCost()
	{
		return GetRampingCost(GetNumRampingCosts() - 1);
	}

	public static int GetNumRampingCosts()
	{
		return Main.gameConfig.expansions.rampingCosts.Count;
	}

	/// <summary>
	/// Expansion numbers are 0-based but the stored numbers are 1-based, so expansionNum 0 matches
	/// the cost numbered 1. When nothing matches, it falls back to the cost at the last index.
	/// </summary>
	public static ExpansionCost GetRampingCost(int expansionNum)
	{
		foreach (ExpansionCost rampingCost in Main.gameConfig.expansions.rampingCosts)
		{
			if (rampingCost.number.Get(ref ExpansionCost.numberCoefficients) == expansionNum + 1)
			{
				return rampingCost;
			}
		}
		return GetMaxRampingCost();
	}
}
