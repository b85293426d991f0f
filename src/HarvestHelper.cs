/*
 * Tracks how much of one resource (gold, food or oil, chosen by the entity's config) a building
 * has produced since its last harvest, and turns that into harvests, UI rows, icons and
 * notifications. The amount ready is the time since m_lastTimeHarvested multiplied by an hourly
 * rate, plus m_storedResources, floored and capped at the building's storage stat. The rate is the
 * base rate stat raised by a tech bonus percent and by boost percents from other entities.
 * DoHarvest credits the player, splits the result into base, tech and boost shares for analytics,
 * keeps what did not fit as stored, and restarts the clock. FixedUpdate shows or hides the collect
 * icon from the same figures, and only the clock and stored amount are saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarvestHelper : IHelper
{
	private float m_resourceRate;

	/// <summary>
	/// Game-clock time in seconds from Main.getTime; every amount and time-to-cap figure measures
	/// elapsed time from here, so any write to it restarts accrual.
	/// </summary>
	private double m_lastTimeHarvested;

	/// <summary>
	/// Created on first need by EnsureGuitarPick and reused afterwards; null until then.
	/// </summary>
	private GuitarPickController m_guitarPick;

	/// <summary>
	/// Amount carried over from before m_lastTimeHarvested and added to new accrual. It holds the
	/// part of a harvest that did not fit, a snapshot taken by the InitLootable methods, and is
	/// lowered by StealResource; the getters clamp the total at zero.
	/// </summary>
	private int m_storedResources;

	/// <summary>
	/// Owning entity; source of the config, stats, level, upgrade state and the player manager pm.
	/// </summary>
	private EntityController ec;

	/// <summary>
	/// While set, FixedUpdate keeps the icon hidden; FixedUpdate clears it once the player can hold
	/// more of the resource.
	/// </summary>
	private bool m_hideDisabledPick;

	/// <summary>
	/// While set, FixedUpdate disables the icon even when the threshold is met.
	/// </summary>
	private bool m_hideGuitarPick;

	/// <summary>
	/// Amount open to looting in battle for this resource; set by the InitLootable methods and
	/// lowered by StealResource.
	/// </summary>
	private int m_lootableResources;

	/// <summary>
	/// Amount set by the InitLootable methods; unlike m_lootableResources, stealing does not lower
	/// it.
	/// </summary>
	private int m_initialResourcesAvailable;

	public HarvestHelper(EntityController ec)
	{
		this.ec = ec;
		// With the clock at 0, accrual counts the whole game time until LoadObject, Reset,
		// ResetHarvestTime or a harvest sets it.
		m_lastTimeHarvested = 0.0;
		m_storedResources = 0;
	}

	/// <summary>
	/// True when enough is ready to show the collect icon: either the amount reaches a fraction of
	/// the cap, or enough minutes have passed and the amount is above a minimum. If the storage
	/// threshold were 0.5 with a cap of 1000, 500 ready would be enough on its own.
	/// </summary>
	private bool AtHarvestIconThreshold()
	{
		int harvestResourceAvailable = GetHarvestResourceAvailable();
		float maxResourceAmount = GetMaxResourceAmount();
		// A cap of zero returns false before any time check, so a building with no storage never
		// reaches the threshold.
		if ((int)maxResourceAmount == 0)
		{
			return false;
		}
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		double elapsedMinutes = elapsedSeconds / 60.0;
		// The time rule still needs some resource above the minimum, so an empty building that has
		// sat for a long time does not qualify.
		return (float)harvestResourceAvailable >= GlobalVars.harvest_icon_storage_threshold * maxResourceAmount || (elapsedMinutes >= (double)GlobalVars.harvest_icon_time_threshold && (float)harvestResourceAvailable > GlobalVars.harvest_icon_min_cap_threshold);
	}

	/// <summary>
	/// Harvesting needs a positive amount, room in the player's storage for this resource, and no
	/// upgrade in progress.
	/// </summary>
	public bool CanHarvest()
	{
		if (ec.IsUpgrading())
		{
			return false;
		}
		return GetHarvestResourceAvailable() > 0 && ec.pm.CanHoldMoreResource(Config().resourceKey);
	}

	/// <summary>
	/// Per-entity harvest settings: which resource, which stat holds the rate and which holds the
	/// cap.
	/// </summary>
	public HarvestHelperConfig Config()
	{
		return ec.c.harvestHelperConfig;
	}

	/// <summary>
	/// Plays the damage particle that matches the resource; a resource outside the three gets no
	/// effect.
	/// </summary>
	public void DoDamageEffect(float damageAmount)
	{
		if (Config().resourceKey == TagEnum.GOLD)
		{
			ParticleEffectsMgr.instance.Play(TagEnum.gold_damage, ec);
		}
		if (Config().resourceKey == TagEnum.FOOD)
		{
			ParticleEffectsMgr.instance.Play(TagEnum.food_damage, ec);
		}
		if (Config().resourceKey == TagEnum.OIL)
		{
			ParticleEffectsMgr.instance.Play(TagEnum.oil_damage, ec);
		}
	}

	/// <summary>
	/// Collects everything ready, credits what fits to the player, reports it, and restarts
	/// accrual. The clock is reset only at the end because the share getters and the icon threshold
	/// all read elapsed time since the previous harvest.
	/// </summary>
	public void DoHarvest()
	{
		int harvestResourceAvailable = GetHarvestResourceAvailable();
		// A negative amount is only logged; the harvest still runs with it.
		if (harvestResourceAvailable < 0)
		{
			DBG.Log("Trying to harvest negative resources", DBG.LogSeverity.SEVERE);
		}
		// Totals are read before the add, so the analytics events report the player's stock and
		// cap from before this harvest.
		int totalStat = ec.pm.GetTotalStat(Config().resourceKey);
		int totalMaxStat = ec.pm.GetTotalMaxStat(Config().resourceKey);
		// Cleared first so a harvest that fits completely leaves nothing carried over.
		m_storedResources = 0;
		// When a production buff applies to this entity, its percent is shown as a success
		// message.
		if (Singleton<BufferHelpManger>.Instance.isNeed(ec.entityId, BufferType.production))
		{
			string bufferPercentStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(ec.entityId, BufferType.production);
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_production_success") + bufferPercentStr);
		}
		// SimAdd's result is taken as the part that did not fit into player storage, so credited is
		// the amount actually credited.
		int credited = harvestResourceAvailable - ec.pm.SimAdd(Config().resourceKey, harvestResourceAvailable);
		// Records the full amount ready, not just the credited part; the reason code depends on
		// whether the entity is tagged caravan or food_mine.
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(Config().resourceKey, harvestResourceAvailable, (BgAnalysis.ChangeReason)((!ec.HasTag(TagEnum.caravan)) ? ((!ec.HasTag(TagEnum.food_mine)) ? 49 : 43) : 25));
		// The credited amount is split into base, tech and boost shares for analytics, with base
		// filled first. With base 100, tech 20 and credited 130, the base share is 100 and the tech
		// share is 20; with credited 105 they are 100 and 5.
		int baseShare = (!((int)GetBaseHarvestResourceAvailable() <= credited)) ? credited : ((int)GetBaseHarvestResourceAvailable());
		int techShare = (!((int)GetBaseHarvestResourceAvailable() + (int)GetTechHarvestResourceAvailable() <= credited)) ? Mathf.Max(0, credited - (int)GetBaseHarvestResourceAvailable()) : ((int)GetTechHarvestResourceAvailable());
		int boostShare = (!((int)GetBaseHarvestResourceAvailable() + (int)GetTechHarvestResourceAvailable() + (int)GetBoostHarvestResourceAvailable() <= credited)) ? Mathf.Max(0, credited - (int)GetBaseHarvestResourceAvailable() - (int)GetTechHarvestResourceAvailable()) : ((int)GetBoostHarvestResourceAvailable());
		// The building event reports base plus tech; the boost share gets its own event, and only
		// for food.
		Analytics.Platform.EarnEvent("harvest", "building", "economy", Config().resourceKey, baseShare + techShare, baseShare, techShare, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, totalStat, totalMaxStat);
		if (Config().resourceKey == TagEnum.FOOD && boostShare > 0)
		{
			Analytics.Platform.EarnEvent("bonus", "wonder", string.Empty, Config().resourceKey, boostShare, boostShare, 0, 0, Tag.GetStringFromTag(TagEnum.wonder_pyramid), 1, 0, 1, totalStat, totalMaxStat);
		}
		// Whatever did not fit is carried over as stored, so it is ready again after the clock
		// restarts. With 500 ready and 300 credited, 200 is stored.
		if (credited != harvestResourceAvailable)
		{
			int resourceAmount = harvestResourceAvailable - credited;
			m_storedResources = resourceAmount;
		}
		// Particle count follows the credited amount; any resource other than gold or oil uses the
		// fruit particles.
		if (Config().resourceKey == TagEnum.GOLD)
		{
			Util.fireGoldParticles(ec, credited);
		}
		else if (Config().resourceKey == TagEnum.OIL)
		{
			Util.fireOilParticles(ec, credited);
		}
		else
		{
			Util.fireFruitParticles(ec, credited);
		}
		string bubbleText = string.Empty;
		// The bubble opens with the bonus color only when a bonus applies; the end markup is added
		// either way.
		if (HasBonus())
		{
			bubbleText += UIMarkup.bonusColor;
		}
		bubbleText = bubbleText + NumericFormatter.ToDelimitedString(credited) + UIMarkup.endMarkup + UIMarkup.GetResourceTextIcon(Config().resourceKey);
		ec.AddBubbleText(bubbleText);
		// Checked before the clock reset, so elapsed time still counts. The collectible roll
		// chance is the credited fraction: 300 credited of 500 ready gives 0.6.
		if (AtHarvestIconThreshold())
		{
			float creditedFraction = (float)credited / (float)harvestResourceAvailable;
			if (Util.RandomFloatBetween(0f, 1f) <= creditedFraction)
			{
				KeyValuePair<TagEnum, int> collectible = Collectible.CollectibleRoll(ec, false, false);
				if (collectible.Value > 0)
				{
					int collectibleTotal = ec.pm.GetTotalStat(collectible.Key);
					int collectibleCap = ec.pm.GetTotalMaxStat(TagEnum.COLLECTIBLE);
					Analytics.Platform.EarnEvent("harvest", "building", "economy", collectible.Key, collectible.Value, collectible.Value, 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, collectibleTotal, collectibleCap);
				}
			}
		}
		// Every wonder is told the credited amount and the resource type.
		using (IEnumerator<EntityController> wonders = Main.GetInstance().tagQuery.Get(TagEnum.wonder).GetEnumerator())
		{
			while (wonders.MoveNext())
			{
				EntityController wonder = wonders.Current;
				wonder.ProcessWonderPower(new WonderHelper.IncomingData(TagEnum.wonder_harvest, Config().resourceKey, credited));
			}
		}
		// Clock restart comes after all reads of elapsed time, and the save comes after the
		// restart so the saved state has the new time.
		m_lastTimeHarvested = Main.getTime();
		Main.GetInstance().OnHarvestSave(ec);
	}

	/// <summary>
	/// Attaches the icon once per helper; the picture follows the resource, and anything other than
	/// gold or oil gets the food icon.
	/// </summary>
	private void EnsureGuitarPick()
	{
		if (m_guitarPick == null)
		{
			GuitarPick.Icon iconToSet;
			if (Config().resourceKey == TagEnum.GOLD)
			{
				iconToSet = GuitarPick.Icon.Gold;
			}
			else if (Config().resourceKey == TagEnum.OIL)
			{
				iconToSet = GuitarPick.Icon.Oil;
			}
			else
			{
				iconToSet = GuitarPick.Icon.Food;
			}
			m_guitarPick = Util.AttachGuitarpickToGameObject(ec, iconToSet);
		}
	}

	/// <summary>
	/// Adds the collect action only when the building is not upgrading and its level is not 0; the
	/// icon name follows the resource, with a general one for others.
	/// </summary>
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (!ec.IsUpgrading() && ec.GetLevel() != 0)
		{
			ActionIconData actionIconData = new ActionIconData {
				id = "action_collect",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_collect")
			};
			if (Config().resourceKey == TagEnum.GOLD)
			{
				actionIconData.icon = "collectcoin";
			}
			else if (Config().resourceKey == TagEnum.FOOD)
			{
				actionIconData.icon = "collectfood";
			}
			else if (Config().resourceKey == TagEnum.OIL)
			{
				actionIconData.icon = "collectoil";
			}
			else
			{
				actionIconData.icon = "collect";
			}
			// Runs at tap time, so the checks use the amounts at that moment rather than when the
			// list was built. A message explains an empty building or a full player storage, and
			// the harvest runs only when both checks pass.
			actionIconData.action = delegate
			{
				if (GetHarvestResourceAvailable() < 1)
				{
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("harvest_nothing_collect"), UIMarkup.GetResourceTextIcon(Config().resourceKey)));
				}
				else if (!CanHarvest())
				{
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon(Config().resourceKey)));
				}
				if (CanHarvest() && GetHarvestResourceAvailable() > 0)
				{
					DoHarvest();
				}
			};
			actionIconDataList.Add(actionIconData);
		}
	}

	/// <summary>
	/// Adds, in order, a storage row, a production rate row, then a tech bonus row, a blessing row
	/// and a wonder row, each of the last three only when its percent is above zero.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		InfoBarData storageRow = new InfoBarData
		{
			max = GetMaxResourceAmount(),
			current = GetHarvestResourceAvailable(),
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_storage_capacity")
		};
		string currentText = NumericFormatter.ToDelimitedString(storageRow.current);
		// Formatted text is compared, so the row turns yellow when the shown amount equals the
		// shown cap.
		if (currentText == NumericFormatter.ToDelimitedString(storageRow.max))
		{
			storageRow.title = UIMarkup.yellowColor + NumericFormatter.ToDelimitedString(storageRow.current) + " / " + NumericFormatter.ToDelimitedString(storageRow.max);
		}
		else
		{
			storageRow.title = NumericFormatter.ToDelimitedString(storageRow.current) + " / " + NumericFormatter.ToDelimitedString(storageRow.max);
		}
		storageRow.spriteId = "icon_action_storage_capacity";
		infoBarDataList.Add(storageRow);
		InfoBarData row = new InfoBarData
		{
			max = 1f,
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_production_rate")
		};
		// The rate row shows the base rate stat, not the rate raised by bonuses; the bonus rows
		// below show those percents.
		string title = NumericFormatter.ToDelimitedString(ec.GetMaxStats().Get(Config().resourceRate)) + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_per_hour");
		row.title = title;
		row.spriteId = "icon_action_" + Config().resourceKey;
		infoBarDataList.Add(row);
		// Oil's bonus stat is the default, so a resource other than food or gold reads the oil
		// bonus.
		TagEnum key = TagEnum.HARVEST_OIL_BONUS;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			key = TagEnum.HARVEST_FOOD_BONUS;
		}
		else if (Config().resourceKey == TagEnum.GOLD)
		{
			key = TagEnum.HARVEST_GOLD_BONUS;
		}
		int techBonus = ec.pm.GetTotalStat(key);
		if (techBonus > 0)
		{
			string[] titleParts = new string[5]
			{
				UIMarkup.bonusColor,
				"+",
				NumericFormatter.ToDelimitedString(techBonus),
				"%",
				UIMarkup.endMarkup
			};
			title = string.Concat(titleParts);
			row = new InfoBarData
			{
				max = 1f,
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_bonus"),
				title = title,
				spriteId = "icon_action_" + Config().resourceKey
			};
			infoBarDataList.Add(row);
		}
		// blessingBonus collects boosts from non-wonder sources and wonderBonus collects boosts from
		// wonders, so each gets its own info bar.
		int blessingBonus = 0;
		int wonderBonus = 0;
		// For food, each booster in range adds its harvest-time boost to the wonder or blessing
		// total by its wonder tag; the industrial boost always counts as blessing.
		if (Config().resourceKey == TagEnum.FOOD)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						if (booster.GetTagComponent().HasTag(TagEnum.wonder))
						{
							wonderBonus += booster.GetBoostAmount(TagEnum.boost_harvest_time, TagEnum.NULL);
						}
						else
						{
							blessingBonus += booster.GetBoostAmount(TagEnum.boost_harvest_time, TagEnum.NULL);
						}
					}
				}
			}
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				blessingBonus += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_food, TagEnum.NULL);
			}
		}
		// Oil uses the same range and wonder split, with the oil boost type and no industrial
		// boost.
		if (Config().resourceKey == TagEnum.OIL)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						if (booster.GetTagComponent().HasTag(TagEnum.wonder))
						{
							wonderBonus += booster.GetBoostAmount(TagEnum.boost_oil_harvest_time, TagEnum.NULL);
						}
						else
						{
							blessingBonus += booster.GetBoostAmount(TagEnum.boost_oil_harvest_time, TagEnum.NULL);
						}
					}
				}
			}
		}
		// Gold counts every wonder_harvest entity with no range check, plus the industrial gold
		// boost as blessing.
		if (Config().resourceKey == TagEnum.GOLD)
		{
			using (IEnumerator<EntityController> wonderHarvesters = Main.GetInstance().tagQuery.Get(TagEnum.wonder_harvest).GetEnumerator())
			{
				while (wonderHarvesters.MoveNext())
				{
					EntityController wonderHarvester = wonderHarvesters.Current;
					wonderBonus += wonderHarvester.GetWonderHarvestBonus();
				}
			}
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				blessingBonus += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_gold, TagEnum.NULL);
			}
		}
		if (blessingBonus > 0)
		{
			string[] titleParts = new string[5]
			{
				UIMarkup.bonusColor,
				"+",
				NumericFormatter.ToDelimitedString(blessingBonus),
				"%",
				UIMarkup.endMarkup
			};
			title = string.Concat(titleParts);
			row = new InfoBarData
			{
				max = 1f,
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_bonus"),
				title = title,
				spriteId = "icon_action_" + Config().resourceKey
			};
			infoBarDataList.Add(row);
		}
		if (wonderBonus > 0)
		{
			string[] titleParts = new string[5]
			{
				UIMarkup.bonusColor,
				"+",
				NumericFormatter.ToDelimitedString(wonderBonus),
				"%",
				UIMarkup.endMarkup
			};
			title = string.Concat(titleParts);
			row = new InfoBarData
			{
				max = 1f,
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_bonus"),
				title = title,
				spriteId = "icon_action_" + Config().resourceKey
			};
			infoBarDataList.Add(row);
		}
	}

	/// <summary>
	/// Shows storage and rate for the next-level view, each bar scaled by the value at max level,
	/// with the next-level increase shown only when it is positive.
	/// </summary>
	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		InfoBarData capacityRow = new InfoBarData
		{
			max = ec.GetMaxLevelAmount(Config().maxResourceKey),
			current = GetMaxResourceAmount(),
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_storage_capacity")
		};
		capacityRow.title = NumericFormatter.ToDelimitedString(capacityRow.current);
		int nextLevelAmount = ec.GetNextLevelAmount(Config().maxResourceKey);
		if (nextLevelAmount > 0)
		{
			capacityRow.changedAmount = NumericFormatter.ToDelimitedString(nextLevelAmount);
		}
		capacityRow.spriteId = "icon_action_" + Config().resourceKey;
		infoBarDataList.Add(capacityRow);
		// The current value here is the full rate with tech and boosts, while the bar's max is the
		// max-level rate stat.
		InfoBarData rateRow = new InfoBarData
		{
			max = ec.GetMaxLevelAmount(Config().resourceRate),
			current = GetMaxResourceRate(),
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_production_rate")
		};
		rateRow.title = NumericFormatter.ToDelimitedString(rateRow.current);
		nextLevelAmount = ec.GetNextLevelAmount(Config().resourceRate);
		if (nextLevelAmount > 0)
		{
			rateRow.changedAmount = NumericFormatter.ToDelimitedString(nextLevelAmount) + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_per_hour");
		}
		rateRow.spriteId = "icon_action_" + Config().resourceKey;
		infoBarDataList.Add(rateRow);
	}

	/// <summary>
	/// Runs every physics step to show the icon only at the peaceful home, at the threshold,
	/// outside an upgrade and when not hidden; otherwise it hides any icon already made.
	/// </summary>
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && AtHarvestIconThreshold() && !ec.IsUpgrading() && !m_hideDisabledPick)
		{
			EnsureGuitarPick();
			// The hide flag wins over everything after it, so the icon stays off even when the
			// player could harvest.
			if (m_hideGuitarPick)
			{
				Util.DisableGameObject(m_guitarPick.gameObject);
				return;
			}
			Util.EnableGameObject(m_guitarPick.gameObject);
			// A shown icon gets the disabled background when harvesting is blocked, for example
			// when the player's storage is full.
			if (!CanHarvest())
			{
				m_guitarPick.ShowDisabledBackground();
			}
			else
			{
				m_guitarPick.ShowEnabledBackground();
			}
		}
		else
		{
			// The hide-when-disabled flag clears itself as soon as the player can hold more of the
			// resource.
			if (m_hideDisabledPick && ec.pm.CanHoldMoreResource(Config().resourceKey))
			{
				m_hideDisabledPick = false;
			}
			// Only an icon that already exists is disabled, so this branch never creates one.
			if (m_guitarPick != null)
			{
				EnsureGuitarPick();
				Util.DisableGameObject(m_guitarPick.gameObject);
			}
		}
	}

	/// <summary>
	/// Reports the lootable amount only for this building's resource; any other type gets 0.
	/// </summary>
	public int GetAvailableBattleResources(TagEnum type)
	{
		return (type == Config().resourceKey) ? m_lootableResources : 0;
	}

	/// <summary>
	/// The base share of what is ready: stored amount plus hours times the base rate, floored and
	/// held between 0 and the cap. Stored leftovers count here. Two hours at 150 per hour with
	/// nothing stored gives 300, cut to 250 if the cap is 250.
	/// </summary>
	private float GetBaseHarvestResourceAvailable()
	{
		if (ec.IsUpgrading())
		{
			return 0f;
		}
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		float elapsedHours = (float)elapsedSeconds / 3600f;
		float accrued = elapsedHours * GetBaseMaxResourceRate();
		return Mathf.Min(Mathf.Floor(Mathf.Max(0f, (float)((double)m_storedResources + accrued))), GetMaxResourceAmount());
	}

	private float GetBaseMaxResourceRate()
	{
		return ec.GetMaxStats().Get(Config().resourceRate);
	}

	/// <summary>
	/// The boost share, cut so base, tech and boost together never pass the cap. With cap 400, base
	/// 300 and tech 60, a boost accrual of 80 becomes 40. This share is not floored.
	/// </summary>
	private float GetBoostHarvestResourceAvailable()
	{
		if (ec.IsUpgrading())
		{
			return 0f;
		}
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		float elapsedHours = (float)elapsedSeconds / 3600f;
		float accrued = elapsedHours * GetBoostMaxResourceRate();
		if (GetBaseHarvestResourceAvailable() + GetTechHarvestResourceAvailable() + accrued > GetMaxResourceAmount())
		{
			return GetMaxResourceAmount() - (GetBaseHarvestResourceAvailable() + GetTechHarvestResourceAvailable());
		}
		return accrued;
	}

	/// <summary>
	/// Base rate times the sum of boost percents, in integer math: 150 per hour with 15 percent
	/// gives 2250 / 100 = 22. Food counts boosters in range and the industrial food boost, gold
	/// only the industrial gold boost, oil only boosters in range.
	/// </summary>
	private float GetBoostMaxResourceRate()
	{
		int baseRate = ec.GetMaxStats().Get(Config().resourceRate);
		int boostPercent = 0;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						boostPercent += booster.GetBoostAmount(TagEnum.boost_harvest_time, TagEnum.NULL);
					}
				}
			}
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_food, TagEnum.NULL);
			}
		}
		if (Config().resourceKey == TagEnum.GOLD)
		{
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_gold, TagEnum.NULL);
			}
		}
		if (Config().resourceKey == TagEnum.OIL)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						boostPercent += booster.GetBoostAmount(TagEnum.boost_oil_harvest_time, TagEnum.NULL);
					}
				}
			}
		}
		return baseRate * boostPercent / 100;
	}

	/// <summary>
	/// Notification timed for when the building reaches 75 percent of its cap.
	/// </summary>
	public LocalNotification GetFarmCapNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_farm_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_farm_body"), ec.GetDisplayName()), GetTimeUntilCap(0.75f));
	}

	/// <summary>
	/// Integer percent of the cap that is ready: 250 of 400 gives 62.
	/// </summary>
	public int GetFillPercent()
	{
		float available = GetHarvestResourceAvailable();
		float capacity = GetMaxResourceAmount();
		return (int)(100f * available / capacity);
	}

	public LocalNotification GetGoldCapNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_gold_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_gold_body"), ec.GetDisplayName()), GetTimeUntilCap(0.75f));
	}

	/// <summary>
	/// Total ready amount using the full rate, floored and capped, then passed through the
	/// production buffer for this entity; the cap is applied before the buffer adjustment.
	/// Upgrading buildings report 0.
	/// </summary>
	public int GetHarvestResourceAvailable()
	{
		if (ec.IsUpgrading())
		{
			return 0;
		}
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		float elapsedHours = (float)elapsedSeconds / 3600f;
		float accrued = elapsedHours * GetMaxResourceRate();
		// Max with 0 keeps a negative stored amount from making the result negative.
		int resourceAmount = (int)Mathf.Min(Mathf.Floor(Mathf.Max(0f, (float)((double)m_storedResources + accrued))), GetMaxResourceAmount());
		return Singleton<BufferHelpManger>.Instance.GetBufferValue(resourceAmount, ec.entityId, BufferType.production);
	}

	public TagEnum GetHarvestResourceType()
	{
		return Config().resourceKey;
	}

	public int GetInitialBattleResourcesAvailable(TagEnum type)
	{
		return (type == Config().resourceKey) ? m_initialResourcesAvailable : 0;
	}

	/// <summary>
	/// Cap comes from the stat named in the config, so it changes with level.
	/// </summary>
	public int GetMaxResourceAmount()
	{
		return ec.GetMaxStats().Get(Config().maxResourceKey);
	}

	/// <summary>
	/// Base rate scaled by 100 plus the tech bonus plus the boost percents. Base 200 with tech 10
	/// and boosts 25 gives 200 * 135 / 100 = 270; integer division drops any fraction before the
	/// float return.
	/// </summary>
	private float GetMaxResourceRate()
	{
		int baseRate = ec.GetMaxStats().Get(Config().resourceRate);
		TagEnum key = TagEnum.HARVEST_OIL_BONUS;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			key = TagEnum.HARVEST_FOOD_BONUS;
		}
		else if (Config().resourceKey == TagEnum.GOLD)
		{
			key = TagEnum.HARVEST_GOLD_BONUS;
		}
		int techBonus = ec.pm.GetTotalStat(key);
		int boostPercent = 0;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						boostPercent += booster.GetBoostAmount(TagEnum.boost_harvest_time, TagEnum.NULL);
					}
				}
			}
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_food, TagEnum.NULL);
			}
		}
		if (Config().resourceKey == TagEnum.GOLD)
		{
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_gold, TagEnum.NULL);
			}
		}
		if (Config().resourceKey == TagEnum.OIL)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						boostPercent += booster.GetBoostAmount(TagEnum.boost_oil_harvest_time, TagEnum.NULL);
					}
				}
			}
		}
		int totalPercent = 100 + techBonus + boostPercent;
		return baseRate * totalPercent / 100;
	}

	public LocalNotification GetOilWellCapNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_oilwell_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_max_oilwell_body"), ec.GetDisplayName()), GetTimeUntilCap(0.75f));
	}

	public object GetSaveObject()
	{
		// The time is saved as text and parsed back by LoadObject; loot amounts and hide flags are
		// not saved.
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["m_lastTimeHarvested"] = m_lastTimeHarvested.ToString();
		saveData["m_storedResources"] = m_storedResources;
		return saveData;
	}

	/// <summary>
	/// The tech share, cut so base plus tech never passes the cap; it is not floored.
	/// </summary>
	private float GetTechHarvestResourceAvailable()
	{
		if (ec.IsUpgrading())
		{
			return 0f;
		}
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		float elapsedHours = (float)elapsedSeconds / 3600f;
		float accrued = elapsedHours * GetTechMaxResourceRate();
		if (GetBaseHarvestResourceAvailable() + accrued > GetMaxResourceAmount())
		{
			return GetMaxResourceAmount() - GetBaseHarvestResourceAvailable();
		}
		return accrued;
	}

	/// <summary>
	/// Base rate times the tech bonus percent alone: 200 with 10 percent gives 20.
	/// </summary>
	private float GetTechMaxResourceRate()
	{
		int baseRate = ec.GetMaxStats().Get(Config().resourceRate);
		TagEnum key = TagEnum.HARVEST_OIL_BONUS;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			key = TagEnum.HARVEST_FOOD_BONUS;
		}
		else if (Config().resourceKey == TagEnum.GOLD)
		{
			key = TagEnum.HARVEST_GOLD_BONUS;
		}
		int techBonus = ec.pm.GetTotalStat(key);
		return baseRate * techBonus / 100;
	}

	/// <summary>
	/// Seconds from the last harvest to fill the cap at the current rate, minus the time already
	/// passed, without using the stored amount. Cap 400 at 100 per hour is 14400 seconds, so after
	/// 3600 seconds 10800 remain; the result goes negative once the time has passed.
	/// </summary>
	public double GetTimeUntilCap()
	{
		double time = Main.getTime();
		double elapsedSeconds = time - m_lastTimeHarvested;
		float capacity = GetMaxResourceAmount();
		float maxResourceRate = GetMaxResourceRate();
		double secondsToFill = capacity / maxResourceRate * 3600f;
		return secondsToFill - elapsedSeconds;
	}

	public double GetTimeUntilCap(float percent)
	{
		// The target is scaled from the cap. 0.75 of 400 is 300. What is ready now already holds
		// the time since the last harvest, so only the rest is left to make.
		float target = GetMaxResourceAmount() * ((!(percent >= 0f) || !(percent <= 1f)) ? 1f : percent);
		float remaining = target - (float)GetHarvestResourceAvailable();
		float maxResourceRate = GetMaxResourceRate();
		double secondsLeft = remaining / maxResourceRate * 3600f;
		return secondsLeft;
	}

	/// <summary>
	/// True when the tech bonus or any boost percent is above zero. Food and gold add their boosts
	/// here; for oil only the tech bonus is checked.
	/// </summary>
	private bool HasBonus()
	{
		TagEnum key = TagEnum.HARVEST_OIL_BONUS;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			key = TagEnum.HARVEST_FOOD_BONUS;
		}
		else if (Config().resourceKey == TagEnum.GOLD)
		{
			key = TagEnum.HARVEST_GOLD_BONUS;
		}
		int techBonus = ec.pm.GetTotalStat(key);
		int boostPercent = 0;
		if (Config().resourceKey == TagEnum.FOOD)
		{
			using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
			{
				while (boosters.MoveNext())
				{
					EntityController booster = boosters.Current;
					if (Util.AttackerRangeCheck(ec, booster, booster.GetRange()))
					{
						boostPercent += booster.GetBoostAmount(TagEnum.boost_harvest_time, TagEnum.NULL);
					}
				}
			}
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_food, TagEnum.NULL);
			}
		}
		if (Config().resourceKey == TagEnum.GOLD)
		{
			EntityController industrialBoost = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
			if (industrialBoost != null)
			{
				boostPercent += industrialBoost.GetBoostAmount(TagEnum.boost_harvest_gold, TagEnum.NULL);
			}
		}
		return techBonus + boostPercent > 0;
	}

	public bool HasLocalNotification()
	{
		// Notifications are offered only after the player's initial tutorial stat reaches 1.
		return Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) >= 1;
	}

	/// <summary>
	/// Sets the loot amounts for a food building. The ready amount is read into stored before the
	/// clock restarts, so what was ready is kept rather than lost. A resource mismatch is only
	/// logged.
	/// </summary>
	public void InitLootableFood(int amount)
	{
		if (Config().resourceKey != TagEnum.FOOD)
		{
			DBG.Log("Resource mismatch", DBG.LogSeverity.ERROR);
		}
		m_initialResourcesAvailable = (m_lootableResources = amount);
		m_storedResources = GetHarvestResourceAvailable();
		m_lastTimeHarvested = Main.getTime();
	}

	/// <summary>
	/// Same as the food version for gold, with the same read-then-restart order.
	/// </summary>
	public void InitLootableGold(int amount)
	{
		if (Config().resourceKey != TagEnum.GOLD)
		{
			DBG.Log("Resource mismatch", DBG.LogSeverity.ERROR);
		}
		m_initialResourcesAvailable = (m_lootableResources = amount);
		m_storedResources = GetHarvestResourceAvailable();
		m_lastTimeHarvested = Main.getTime();
	}

	/// <summary>
	/// Same as the food version for oil, with the same read-then-restart order.
	/// </summary>
	public void InitLootableOil(int amount)
	{
		if (Config().resourceKey != TagEnum.OIL)
		{
			DBG.Log("Resource mismatch", DBG.LogSeverity.ERROR);
		}
		m_initialResourcesAvailable = (m_lootableResources = amount);
		m_storedResources = GetHarvestResourceAvailable();
		m_lastTimeHarvested = Main.getTime();
	}

	public void InitOnceOnCreateNew()
	{
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		// The time must be present as a string; stored resources are optional, and when missing
		// the current value is kept.
		m_lastTimeHarvested = double.Parse(saveData["m_lastTimeHarvested"] as string);
		if (saveData.ContainsKey("m_storedResources"))
		{
			// The direct cast needs the value to be a boxed int.
			m_storedResources = (int)saveData["m_storedResources"];
		}
	}

	/// <summary>
	/// Restarts the clock at the current time and clears all stored, loot and hide state.
	/// </summary>
	public void Reset()
	{
		m_lastTimeHarvested = Main.getTime();
		m_hideDisabledPick = false;
		m_hideGuitarPick = false;
		m_initialResourcesAvailable = 0;
		m_lootableResources = 0;
		m_storedResources = 0;
	}

	/// <summary>
	/// Restarts accrual without touching the stored amount.
	/// </summary>
	public void ResetHarvestTime()
	{
		m_lastTimeHarvested = Main.getTime();
	}

	public void SetHideDisabledPick(bool active)
	{
		m_hideDisabledPick = active;
	}

	public void SetHideGuitarPick(bool yesno)
	{
		m_hideGuitarPick = yesno;
	}

	/// <summary>
	/// Tapping harvests only when the icon threshold is met and no upgrade is running.
	/// </summary>
	public bool ShouldHarvestOnTap()
	{
		if (ec.IsUpgrading())
		{
			return false;
		}
		return AtHarvestIconThreshold();
	}

	/// <summary>
	/// Harvests before an upgrade starts, since every amount getter returns 0 while upgrading.
	/// </summary>
	public void StartUpgrade()
	{
		if (CanHarvest())
		{
			DoHarvest();
		}
	}

	/// <summary>
	/// Theft lowers both the stored and the lootable amount for this resource only. Stored can go
	/// below zero, which offsets later accrual because the getters clamp only the total.
	/// </summary>
	public void StealResource(TagEnum type, int amount)
	{
		if (type == Config().resourceKey)
		{
			m_storedResources -= amount;
			m_lootableResources -= amount;
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSubOnSteal(type, amount, TagEnum.none);
		}
	}
}
