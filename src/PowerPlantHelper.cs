/*
 * Manages a power plant's paid boost, the panels that show it, and its range display. DoBoost
 * spends the configured resource when enough is held; otherwise it opens a buy popup that calls
 * DoBoost again. A boost sets m_isBoosted and clears m_defenseUses. UpdateDefenseUses counts live
 * defenses against real players and drops the boost once the configured maximum is reached. The
 * boost flag decides which damage and defender stats are shown and used, and which secondary
 * display state is picked; both fields are kept across saves through GetSaveObject and LoadObject.
 */
using System;
using System.Collections.Generic;
using BgAnalysis;
using Holoville.HOTween;
using UnityEngine;

public class PowerPlantHelper : IHelper
{
	private EntityController ec;
	private GameObject m_rangeRadiusGraphic;
	private bool m_isBoosted;
	private int m_defenseUses;

	public PowerPlantHelper(EntityController ec)
	{
		this.ec = ec;
	}

	private PowerPlantHelperConfig Config()
	{
		return ec.c.powerPlantHelperConfig;
	}

	private void DoBoost()
	{
		// Available and capacity are read before the subtraction, so the spend event reports the
		// amounts held before paying.
		int boostCost = ec.GetStats().Get(TagEnum.oil_boost_cost);
		int available = ec.pm.GetTotalStat(Config().resourceCostKey);
		int capacity = ec.pm.GetTotalMaxStat(Config().resourceCostKey);
		if (available >= boostCost)
		{
			m_isBoosted = true;
			// A new boost starts with none of its defense uses consumed.
			m_defenseUses = 0;
			ec.pm.SimSubtract(Config().resourceCostKey, boostCost);
			BackgroundAnalysis.StatisticsResourcesSub(Config().resourceCostKey, boostCost, TagEnum.none);
			ec.UpdateSecondaryDisplay();
			Analytics.Platform.SpendEvent("buy", "building", string.Empty, Config().resourceCostKey, boostCost, Convert.ToString(ec.entityId), ec.GetLevel(), 1, available, capacity, null);
			Main.GetInstance().SavePlayerState();
		}
		else
		{
			// Example: cost 500 with 320 held asks the popup for 180; DoBoost is passed as the
			// callback so the boost is tried again after buying.
			WinMgr.GetInstance().ShowResourceBuyPopup(boostCost - available, Config().resourceCostKey, "building", ec.entityId.ToString(), ec.GetLevel(), DoBoost);
		}
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// The boost is offered only for a built, non-upgrading plant that is not already boosted,
		// so a running boost cannot be bought again on top.
		if (!ec.IsUpgrading() && ec.GetLevel() != 0 && !m_isBoosted)
		{
			ActionIconData boostAction = new ActionIconData
			{
				id = "action_boost",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_boost"),
				icon = "boost",
				costType = Config().resourceCostKey,
				cost = ec.GetStats().Get(TagEnum.oil_boost_cost),
				action = delegate
				{
					DoBoost();
				}
			};
			actionIconDataList.Add(boostAction);
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (IsBoosted())
		{
			InfoBarData infoBarData = new InfoBarData();
			infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_defense_uses");
			// Shown as used over maximum, for example "2 / 5".
			infoBarData.title = $"{m_defenseUses} / {GetMaxDefenseUses()}";
			infoBarData.max = GetMaxDefenseUses();
			infoBarData.current = m_defenseUses;
			infoBarData.spriteId = "icon_action_defense_uses";
			infoBarDataList.Add(infoBarData);
		}
		// The damage bar is always added; its value comes from the boosted stat or from base plus
		// tech bonus.
		int powerPlantDamageBoost = GetPowerPlantDamageBoost();
		InfoBarData damageBar = new InfoBarData
		{
			subtitle = Tag.GetTagDescription(TagEnum.defensive) + " " + Tag.GetTagDescription(TagEnum.power_plant_damage),
			title = "+" + NumericFormatter.ToDelimitedString(powerPlantDamageBoost) + "%",
			max = 1f,
			current = 0f,
			spriteId = "icon_action_boost_amount"
		};
		infoBarDataList.Add(damageBar);
		if (!IsBoosted())
		{
			// Unboosted, only power_plant_max_defenders entries get a bar; the boosted branch
			// reads the boosted stat but labels it with the plain tag so both read alike.
			foreach (KeyValuePair<TagEnum, List<TagEnum>> buildingEffect in Config().buildingEffects)
			{
				foreach (TagEnum effect in buildingEffect.Value)
				{
					if (effect == TagEnum.power_plant_max_defenders)
					{
						InfoBarData defendersBar = new InfoBarData
						{
							subtitle = Util.GetDisplayName(buildingEffect.Key) + " " + Tag.GetTagDescription(effect),
							title = "+" + NumericFormatter.ToDelimitedString(ec.m_stats.Get(effect)),
							max = 1f,
							spriteId = "icon_action_max_defenders"
						};
						infoBarDataList.Add(defendersBar);
					}
				}
			}
		}
		else
		{
			foreach (KeyValuePair<TagEnum, List<TagEnum>> buildingBoostedEffect in Config().buildingBoostedEffects)
			{
				foreach (TagEnum effect in buildingBoostedEffect.Value)
				{
					if (effect == TagEnum.power_plant_max_defenders_boosted)
					{
						InfoBarData defendersBar = new InfoBarData
						{
							subtitle = Util.GetDisplayName(buildingBoostedEffect.Key) + " " + Tag.GetTagDescription(TagEnum.power_plant_max_defenders),
							title = "+" + NumericFormatter.ToDelimitedString(ec.m_stats.Get(effect)),
							max = 1f,
							spriteId = "icon_action_max_defenders"
						};
						infoBarDataList.Add(defendersBar);
					}
				}
			}
		}
	}

	public int GetBaseAmount(TagEnum building, TagEnum effect)
	{
		// A building or effect not listed in buildingEffects gives 0; power_plant_damage is
		// replaced by the combined value from GetPowerPlantDamageBoost.
		if (!Config().buildingEffects.ContainsKey(building) || !Config().buildingEffects[building].Contains(effect))
		{
			return 0;
		}
		int result = ec.m_stats.Get(effect);
		if (effect == TagEnum.power_plant_damage)
		{
			result = GetPowerPlantDamageBoost();
		}
		return result;
	}

	public int GetBoostedAmount(TagEnum building, TagEnum effect)
	{
		// Only pairs listed in buildingBoostedEffects give a value; any other pair gives 0.
		if (Config().buildingBoostedEffects.ContainsKey(building) && Config().buildingBoostedEffects[building].Contains(effect))
		{
			return ec.m_stats.Get(effect);
		}
		return 0;
	}

	public int GetMaxDefenseUses()
	{
		return Config().maxDefenseUses;
	}

	private int GetPowerPlantDamageBoost()
	{
		int damage = 0;
		// Boosted damage replaces the base value instead of adding to it; unboosted, base 10 plus
		// tech bonus 5 gives 15.
		if (IsBoosted())
		{
			return damage + ec.m_stats.Get(TagEnum.power_plant_damage_boosted);
		}
		damage += ec.m_stats.Get(TagEnum.power_plant_damage);
		return damage + ec.pm.GetTotalStat(TagEnum.TECH_POWERPLANT_BASE_ATTACK_BONUS);
	}

	public float GetRange()
	{
		return ec.m_stats.Get(TagEnum.RANGE);
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> state = new Dictionary<string, object>();
		state["m_isBoosted"] = m_isBoosted;
		state["m_defenseUses"] = m_defenseUses;
		return state;
	}

	private void HideBuffEffect()
	{
		// Gathers every building of each configured type, in range or not, so buff mode is ended
		// on every building that ShowBuffEffect could have started.
		List<EntityController> buildings = new List<EntityController>();
		foreach (TagEnum key in Config().buildingEffects.Keys)
		{
			buildings.AddRange(Main.GetInstance().tagQuery.Get(key));
		}
		foreach (EntityController building in buildings)
		{
			building.EndRoadBuffMode();
		}
	}

	public void InitOnceOnCreateNew()
	{
		m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
		m_rangeRadiusGraphic.SetActive(value: false);
	}

	public bool IsBoosted()
	{
		return m_isBoosted;
	}

	public void LoadObject(object saveObject)
	{
		// Keys missing from the save leave the current values untouched.
		Dictionary<string, object> state = saveObject as Dictionary<string, object>;
		if (state.ContainsKey("m_isBoosted"))
		{
			m_isBoosted = Convert.ToBoolean(state["m_isBoosted"]);
		}
		if (state.ContainsKey("m_defenseUses"))
		{
			m_defenseUses = Convert.ToInt32(state["m_defenseUses"]);
		}
	}

	public void OnKilled()
	{
		List<EntityController> entitiesInIsoAreaOfType = Util.GetEntitiesInIsoAreaOfType(ec.isobody.position, GetRange(), TagEnum.building);
		// The percent becomes a fraction, so 25 gives 0.25; zero or below ends the method with no
		// damage dealt.
		float damageFraction = ec.c.powerPlantHelperConfig.aoeDamagePercent / 100f;
		if (damageFraction <= 0f)
		{
			return;
		}
		foreach (EntityController building in entitiesInIsoAreaOfType)
		{
			// Damage is based on this plant's own max health: 2000 at 0.25 deals 500 to each
			// building in range.
			float damage = ec.GetMaxHealth() * damageFraction;
			building.ApplyAttackDamage(damage, Main.GetInstance().battleMgr.GetAttackerModel());
			// Entity updates are skipped during replays; damage is still applied.
			if (!Main.GetInstance().IsInReplay())
			{
				Main.GetInstance().UpdateEntity(building);
			}
		}
	}

	private void RemovePowerPlantBoost()
	{
		// Both fields are cleared so the next boost starts with no uses counted.
		m_isBoosted = false;
		m_defenseUses = 0;
		ec.UpdateSecondaryDisplay();
	}

	public void Select()
	{
		// The ring grows from 0.1 to range / 3.5 over 0.25 seconds; range 7 gives scale 2.
		m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3((float)GetRange() / 3.5f, (float)GetRange() / 3.5f, 1f)));
		m_rangeRadiusGraphic.SetActive(value: true);
		ShowBuffEffect();
	}

	private void ShowBuffEffect()
	{
		List<EntityController> buildings = new List<EntityController>();
		foreach (TagEnum key in Config().buildingEffects.Keys)
		{
			buildings.AddRange(Main.GetInstance().tagQuery.Get(key));
		}
		foreach (EntityController building in buildings)
		{
			if (Util.AttackerRangeCheck(ec, building, GetRange()))
			{
				// Buff mode restarts from the building's current playback position.
				float roadBuffModePlaybackPosition = building.GetRoadBuffModePlaybackPosition();
				building.StartRoadBuffMode(roadBuffModePlaybackPosition);
			}
		}
	}

	public void Unselect()
	{
		m_rangeRadiusGraphic.SetActive(value: false);
		HideBuffEffect();
	}

	public void UpdateDefenseUses()
	{
		// Uses are counted only in live attacks on real players, never in replays.
		if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().IsInReplay())
		{
			m_defenseUses++;
			// A maximum of 0 means the boost never runs out; with 3, the third use removes it.
			if (GetMaxDefenseUses() > 0 && m_defenseUses >= GetMaxDefenseUses())
			{
				RemovePowerPlantBoost();
			}
			Main.GetInstance().UpdateEntity(ec);
		}
	}

	public void UpdateSecondaryDisplay()
	{
		// The display is left as it is while the building upgrades.
		if (ec.IsUpgrading())
		{
			return;
		}
		string stateName = string.Empty;
		if (ec.IsBoosted())
		{
			int level = ec.GetLevel();
			string buildingArtSetPrefix = NationConfig.GetBuildingArtSetPrefix(ec);
			if (!string.IsNullOrEmpty(buildingArtSetPrefix))
			{
				stateName = buildingArtSetPrefix + "_";
			}
			// Gives a name such as prefix_level_3_boosted, or level_3_boosted when there is no
			// art-set prefix; if the display lacks that state, the secondary state is removed.
			stateName = stateName + "level_" + level + "_boosted";
		}
		if (ec.display.HasSecondaryState(stateName))
		{
			ec.display.ChangeSecondaryState(stateName);
		}
		else
		{
			ec.display.RemoveCurrentState("secondary");
		}
	}
}
