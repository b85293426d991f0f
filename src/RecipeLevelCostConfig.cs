/*
 * Holds one level's cost entry for RecipeConfig: id, resource, amount, time.
 */
using System.Runtime.CompilerServices;

public class RecipeLevelCostConfig
{
	public int id;

	public TagEnum resourceKey;

	public int amount;

	public double time;

	public RecipeLevelCostConfig()
	{
	}
}
