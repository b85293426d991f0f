/*
 * Covers resource storage buildings. It builds info-bar rows for current and next-level capacity
 * per configured resource. It also tracks per-battle lootable amounts that StealResource lowers,
 * and picks a fill-level art state. Lootable amounts come in through the InitLootable methods,
 * which set the current and initial values together. GetAvailable… and GetInitial… read them, and
 * Reset zeroes them. UpdateSecondaryDisplay relies on m_display, which InitOnceOnCreateNew sets,
 * and on the entity's available and maximum amounts for each resource in the config list.
 */
using System;
using System.Collections.Generic;

public class ResourceContainerHelper : IHelper
{
	private EntityController ec;

	private Display m_display;

	private int m_lootableGold;

	private int m_lootableFood;

	private int m_lootableOil;

	/// <summary>
	/// Kept apart from the current lootable values so callers can compare what is left with what
	/// the battle started with.
	/// </summary>
	private int m_initialLootableGold;

	private int m_initialLootableFood;

	private int m_initialLootableOil;

	public ResourceContainerHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public ResourceContainerHelperConfig Config()
	{
		return this.ec.c.resourceContainerHelperConfig;
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (this.ec.IsConstructed())
		{
			foreach (TagEnum tagEnum in this.Config().resources)
			{
				// Oil is left out only on command posts, and only when Util.ShouldShowOil is
				// false; every other building shows all its configured resources.
				if (!this.ec.HasTag(TagEnum.command_post) || tagEnum != TagEnum.OIL || Util.ShouldShowOil())
				{
					float resourceAvailable = this.ec.GetResourceAvailable(tagEnum);
					float maxResource = this.ec.GetMaxResource(tagEnum);
					// Resources with zero capacity get no row.
					if (maxResource > 0f)
					{
						InfoBarData infoBarData = new InfoBarData();
						if (this.ec.HasTag(TagEnum.command_post))
						{
							infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_war_loot_capacity");
						}
						else
						{
							infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_storage_capacity");
						}
						// Compares the formatted strings, so amounts that print the same count as
						// full and get the yellow markup.
						if (NumericFormatter.ToDelimitedString(resourceAvailable) == NumericFormatter.ToDelimitedString(maxResource))
						{
							infoBarData.title = string.Concat(new string[]
							{
								UIMarkup.yellowColor,
								NumericFormatter.ToDelimitedString(resourceAvailable),
								" / ",
								NumericFormatter.ToDelimitedString(maxResource)
							});
						}
						else
						{
							infoBarData.title = NumericFormatter.ToDelimitedString(resourceAvailable) + " / " + NumericFormatter.ToDelimitedString(maxResource);
						}
						infoBarData.max = maxResource;
						infoBarData.current = resourceAvailable;
						infoBarData.spriteId = "icon_action_" + tagEnum;
						infoBarDataList.Add(infoBarData);
					}
				}
			}
		}
	}

	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		foreach (TagEnum tagEnum in this.Config().resources)
		{
			// Uses the same oil rule as FillInfoBarDataList.
			if (!this.ec.HasTag(TagEnum.command_post) || tagEnum != TagEnum.OIL || Util.ShouldShowOil())
			{
				int maxResource = this.ec.GetMaxResource(tagEnum);
				int maxLevelAmount = this.ec.GetMaxLevelAmount(tagEnum);
				int nextLevelAmount = this.ec.GetNextLevelAmount(tagEnum);
				// A resource gets a row if it has capacity now or gains some at the next level.
				// The bar shows current capacity against the max-level amount, for example 2,000
				// of 10,000 with a "+500" change.
				if (maxResource > 0 || nextLevelAmount > 0)
				{
					InfoBarData infoBarData = new InfoBarData();
					if (this.ec.HasTag(TagEnum.command_post))
					{
						infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_war_loot_capacity");
					}
					else
					{
						infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_storage_capacity");
					}
					infoBarData.title = NumericFormatter.ToDelimitedString(maxResource);
					if (nextLevelAmount > 0)
					{
						infoBarData.changedAmount = NumericFormatter.ToDelimitedString(nextLevelAmount);
					}
					infoBarData.max = maxLevelAmount;
					infoBarData.current = maxResource;
					infoBarData.spriteId = "icon_action_" + tagEnum;
					infoBarDataList.Add(infoBarData);
				}
			}
		}
	}

	/// <summary>
	/// Types other than FOOD, GOLD and OIL return 0.
	/// </summary>
	public int GetAvailableBattleResources(TagEnum type)
	{
		if (type == TagEnum.FOOD)
		{
			return this.m_lootableFood;
		}
		if (type == TagEnum.GOLD)
		{
			return this.m_lootableGold;
		}
		if (type == TagEnum.OIL)
		{
			return this.m_lootableOil;
		}
		return 0;
	}

	public int GetInitialBattleResourcesAvailable(TagEnum type)
	{
		if (type == TagEnum.FOOD)
		{
			return this.m_initialLootableFood;
		}
		if (type == TagEnum.GOLD)
		{
			return this.m_initialLootableGold;
		}
		if (type == TagEnum.OIL)
		{
			return this.m_initialLootableOil;
		}
		return 0;
	}

	public List<TagEnum> GetResourceTypes()
	{
		return this.Config().resources;
	}

	public bool HasResourceType(TagEnum type)
	{
		return this.Config().resources.Contains(type);
	}

	public void InitLootableFood(int amount)
	{
		this.m_initialLootableFood = (this.m_lootableFood = amount);
	}

	public void InitLootableGold(int amount)
	{
		this.m_initialLootableGold = (this.m_lootableGold = amount);
	}

	public void InitLootableOil(int amount)
	{
		this.m_initialLootableOil = (this.m_lootableOil = amount);
	}

	public void InitOnceOnCreateNew()
	{
		this.m_display = this.ec.display;
	}

	public void Reset()
	{
		this.m_lootableGold = 0;
		this.m_lootableFood = 0;
		this.m_lootableOil = 0;
		this.m_initialLootableGold = 0;
		this.m_initialLootableFood = 0;
		this.m_initialLootableOil = 0;
	}

	/// <summary>
	/// Only FOOD, GOLD and OIL change the lootable counters; any other type still updates the
	/// entity stats and the analysis record. The amount is not clamped, so the counter can drop
	/// below zero.
	/// </summary>
	public void StealResource(TagEnum type, int amount)
	{
		if (type == TagEnum.FOOD)
		{
			this.m_lootableFood -= amount;
		}
		else if (type == TagEnum.GOLD)
		{
			this.m_lootableGold -= amount;
		}
		else if (type == TagEnum.OIL)
		{
			this.m_lootableOil -= amount;
		}
		this.ec.GetStats().Update(type, -amount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSubOnSteal(type, amount, TagEnum.none);
	}

	/// <summary>
	/// Skipped while upgrading. The state name is an optional art-set prefix plus "level_N" plus a
	/// fill suffix from all resources' summed available/capacity. For example, level 3 with 300 of
	/// 1,000 gives ratio 0.3 and "level_3_low". Ratios of 0.1 or less give an empty name.
	/// </summary>
	public void UpdateSecondaryDisplay()
	{
		if (!this.ec.IsUpgrading())
		{
			string stateName = string.Empty;
			int level = this.ec.GetLevel();
			string buildingArtSetPrefix = NationConfig.GetBuildingArtSetPrefix(this.ec);
			if (!string.IsNullOrEmpty(buildingArtSetPrefix))
			{
				stateName = buildingArtSetPrefix + "_";
			}
			stateName = stateName + "level_" + level;
			float totalAvailable = 0f;
			float totalCapacity = 0f;
			foreach (TagEnum type in this.Config().resources)
			{
				totalAvailable += this.ec.GetResourceAvailable(type);
				totalCapacity += this.ec.GetMaxResource(type);
			}
			float fillRatio = totalAvailable / totalCapacity;
			// These two storages use only "_full", shown whenever any resource remains, and never
			// use the ratio bands.
			if (this.ec.entityId == TagEnum.mongol_food_storage || this.ec.entityId == TagEnum.mongol_gold_storage)
			{
				if (totalAvailable > 0f)
				{
					stateName += "_full";
				}
			}
			else if (fillRatio > 0.1f && fillRatio < 0.4f)
			{
				stateName += "_low";
			}
			else if (fillRatio >= 0.4f && fillRatio < 0.8f)
			{
				stateName += "_half";
			}
			else if (fillRatio >= 0.8f)
			{
				stateName += "_full";
			}
			else
			{
				stateName = string.Empty;
			}
			// Any name the display does not have, including the empty one, removes the secondary
			// state.
			if (this.m_display.HasSecondaryState(stateName))
			{
				this.m_display.ChangeSecondaryState(stateName);
			}
			else
			{
				this.m_display.RemoveCurrentState("secondary");
			}
		}
	}
}
