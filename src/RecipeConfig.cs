/*
 * Builds recipe settings from an XML node. GetByXml reads the scalar fields, each with a default
 * when the element is absent, then builds one RecipeLevelCostConfig per "level" child of
 * "levelCosts". It hands the "input" and "output" children to DeltaConfig.GetManyByXml.
 * GetManyByXml calls GetByXml once per node and keeps the nodes' order, so callers get one
 * RecipeConfig per matching element.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class RecipeConfig
{
	public string name;

	public string description;

	public int displayNameID;

	public int minLevel;

	public int maxLevel;

	public double deliveryTime;

	public TagEnum prereq;

	public List<RecipeLevelCostConfig> levelCosts;

	public List<DeltaConfig> inputs;

	public List<DeltaConfig> outputs;

	public string leagueIconID;

	public bool ignoreLeagueRank;

	public RecipeConfig()
	{
	}

	/// <summary>
	/// Fills a fresh instance each call, so the returned object shares no lists with earlier
	/// results.
	/// </summary>
	public static RecipeConfig GetByXml(BXmlNode node)
	{
		RecipeConfig recipeConfig = new RecipeConfig();
		recipeConfig.name = Util.XmlString(node, "name", string.Empty);
		recipeConfig.description = Util.XmlString(node, "description", string.Empty);
		recipeConfig.displayNameID = Util.XmlInt(node, "displayNameID", 0);
		recipeConfig.minLevel = Util.XmlInt(node, "minLevel", 0);
		recipeConfig.maxLevel = Util.XmlInt(node, "maxLevel", 0);
		recipeConfig.deliveryTime = Util.XmlDouble(node, "deliveryTime", 0);
		// Uses Util.XmlTagEnumNoEdit, which takes no default argument, unlike the numeric and
		// string reads above.
		recipeConfig.prereq = Util.XmlTagEnumNoEdit(node, "prereq");
		recipeConfig.leagueIconID = Util.XmlString(node, "leagueIconID", string.Empty);
		recipeConfig.ignoreLeagueRank = Util.XmlBool(node, "ignoreLeagueRank", false);
		recipeConfig.levelCosts = new List<RecipeLevelCostConfig>();
		// Each "level" child becomes one cost entry in document order, so levelCosts[0] matches
		// the first "level" element, not necessarily its id.
		BXmlNodeIterator bxmlNodeIterators = node.FindChild("levelCosts").FindChildren("level");
		IEnumerator<BXmlNode> enumerator = bxmlNodeIterators.GetEnumerator();
		while (enumerator.MoveNext())
		{
			BXmlNode current = enumerator.Current;
			RecipeLevelCostConfig id = new RecipeLevelCostConfig()
			{
				id = Util.XmlInt(current, "id", 0),
				resourceKey = Util.XmlTagEnumNoEdit(current, "resourceKey"),
				amount = Util.XmlInt(current, "amount", 0),
				time = Util.XmlDouble(current, "time", 0)
			};
			recipeConfig.levelCosts.Add(id);
		}
		// Both directions go through DeltaConfig.GetManyByXml, so inputs and outputs share one
		// element shape and differ only by parent and child names.
		recipeConfig.inputs = DeltaConfig.GetManyByXml(node.FindChild("inputs").FindChildren("input"));
		recipeConfig.outputs = DeltaConfig.GetManyByXml(node.FindChild("outputs").FindChildren("output"));
		return recipeConfig;
	}

	public static List<RecipeConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<RecipeConfig> recipeConfigs = new List<RecipeConfig>();
		IEnumerator<BXmlNode> enumerator = nodes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			BXmlNode current = enumerator.Current;
			RecipeConfig byXml = RecipeConfig.GetByXml(current);
			recipeConfigs.Add(byXml);
		}
		return recipeConfigs;
	}
}
