/*
 * Collects the recipe configs parsed from each "recipe" child of the given XML node.
 */
using System.Collections.Generic;
using UnityEngine;


public class TradeHelperConfig
{
	public List<RecipeConfig> recipes;
	
	public TradeHelperConfig(BXmlNode config) {
		recipes = RecipeConfig.GetManyByXml (config.FindChildren ("recipe"));
	}
}
