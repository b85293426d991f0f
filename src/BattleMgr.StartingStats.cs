/*
 * Prepares the battle manager's state when a battle starts, and exposes read-only queries and a
 * history record built from that state as the battle runs or ends. GatherStartingStats goes
 * through fixed steps: it collects goal buildings, applies campaign or event overrides to defender
 * resources, sums the starting HP, spreads lootable food, gold, oil and trade goods over the map's
 * entities, then snapshots resources, caps, trade goods and spells. Later steps depend on earlier
 * ones, because the snapshots read resources only after the overrides and loot set-up have run.
 * The smaller getters read the troop lists, the battle config and the members filled here.
 * GetAttackHistoryData combines these into one AttackHistoryData, with trophy deltas clamped at
 * the starting-trophy floor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class BattleMgr
{
	/// <summary>
	/// Called once per battle start. The rating, goal-building lists, starting HP, loot on each
	/// lootable entity, trade-good containers, starting resource snapshots, spell counts and battle
	/// id are all set here, in an order where each step reads what the step before it wrote.
	/// </summary>
	public void GatherStartingStats()
	{
		m_startingRating = (int)Main.GetInstance().psm.rating;
		// The civic and food lists are kept as the query returns them, while gold, oil and
		// defensive entries are copied into new lists.
		m_civicBuildings = Main.GetInstance().tagQuery.Get(TagEnum.attack_goal_civic);
		m_foodBuildings = Main.GetInstance().tagQuery.Get(TagEnum.attack_goal_food);
		m_goldBuildings = new List<EntityController>();
		m_goldBuildings.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.attack_goal_gold));
		
		m_oilBuildings = new List<EntityController>();
		m_oilBuildings.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.attack_goal_oil));

		m_defensiveBuildings = new List<EntityController>();
		foreach (EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.attack_goal_defensive))
		{
			// Every non-wonder defensive building is counted, but a wonder is counted only once it
			// is constructed.
			if (!entityController.GetTagComponent().HasTag(TagEnum.wonder) || entityController.IsConstructed())
			{
				m_defensiveBuildings.Add(entityController);
			}
		}

		SetupForestDefendersLevel();
		SetupTownHallDefendersLevel();

		//S.P attack overrides. Ideally we wouldn't care if it's SP or MP
		if(Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Single_Player)
		{
			if(Main.GetInstance().campaignMgr.activeDot != null) {
				m_victoryLifetimeStat = Main.GetInstance().campaignMgr.activeDot.lifetimeStat;
				m_name = LocMgr.instance.Get(Main.GetInstance().campaignMgr.activeDot.displayNameID);
				// The map id is the current campaign plus "_" plus the dot id. It is the key for
				// saved campaign resources here and in the trade-good star check further down.
				m_mapId = Main.GetInstance().campaignMgr.GetCurrentCampaign() + "_" + Main.GetInstance().campaignMgr.activeDot.id;
				bool hasFood = false;
				bool hasGold = false;
				bool hasOil = false;
				foreach(DeltaConfig delta in Main.GetInstance().campaignMgr.activeDot.rewards)
				{
					// If the map has saved resources, each reward tag takes its saved amount;
					// otherwise it takes the amount from the reward config. Either value is passed
					// with a null model.
					if (Main.GetInstance().campaignMgr.HasSavedCampaignResources(m_mapId))
					{
						Util.SetResource(delta.tag, Main.GetInstance().campaignMgr.GetResourceForCampaign(m_mapId, delta.tag), null);
					}
					else
					{
						Util.SetResource(delta.tag, delta.GetAmount(), null);
					}
	
					if (delta.tag == TagEnum.FOOD) hasFood = true;
					if (delta.tag == TagEnum.GOLD) hasGold = true;
					if (delta.tag == TagEnum.OIL) hasOil = true;
				}
				//overrides CampaignManager setting defender resources
				if (Main.GetInstance().campaignMgr.HasSavedCampaignResources(m_mapId))
				{
					// When 5 or more stars are saved for this map, the defender's collectibles are
					// not set from the save, and the reward values above stay as they are.
					if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Single_Player && Main.GetInstance().campaignMgr.GetResourceForCampaign(m_mapId, TagEnum.STARS) >= 5)
					{
						//do not set defender stuff
					}
					else
					{
						foreach(CollectibleConfig config in Main.gameConfig.collectibles)
						{
							// Every collectible in the game config is set on the defender model
							// from the values saved for this map.
							Util.SetResource(config.tag, Main.GetInstance().campaignMgr.GetResourceForCampaign(m_mapId, config.tag), GetDefenderModel());
						}
					}
				}
				// Food, gold or oil that is missing from the dot's rewards is set to zero, so no
				// value left from an earlier battle carries over.
				if (!hasFood) Util.SetResource(TagEnum.FOOD, 0, null);
				if (!hasGold) Util.SetResource(TagEnum.GOLD, 0, null);
				if (!hasOil) Util.SetResource(TagEnum.OIL, 0, null);
			}
			else
			{
				//for debug
				m_name = "Barbarians";
				m_mapId = "Barbarians";
				m_nation = TagEnum.DEFAULT;
			}

			// A CTW event replaces the name, map id and nation set above, and it writes reward
			// resources to the defender model, not with a null model.
			if(m_battleConfig.isCTWEvent)
			{
				CampaignDotConfig currentActiveDot = Main.GetInstance().campaignMgr.GetCTWEventMgr().GetActiveDot();
				foreach(DeltaConfig delta in currentActiveDot.rewards)
				{
					int value = 0;
					// The value saved for the current event map comes first, and the reward config
					// amount is used only if there is no saved value.
					if (Main.GetInstance().campaignMgr.GetCTWEventMgr().HasResourceForCurrentMap(delta.tag))
					{
						value = Main.GetInstance().campaignMgr.GetCTWEventMgr().GetResourceForCurrentMap(delta.tag);
					}
					else
					{
						value = delta.GetAmount();
					}
					
					Util.SetResource(delta.tag, value, GetDefenderModel());
				}
				m_name = LocMgr.instance.Get(currentActiveDot.displayNameID);
				m_mapId = Main.GetInstance().campaignMgr.GetCTWEventMgr().GetCurrentCTWEvent().id + "_" + currentActiveDot.id;
				m_nation = GetDefenderModel().GetNation();
			}
		}
		
		//Get the starting hp value for resource seeking enemies
		foreach(EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.building))
		{
			// Starting HP adds the health of attackable buildings, caravans that are not
			// upgrading, and attackable shipments. Each health value is cut to an int before it is
			// added, so fractions are dropped for every entity.
			if(entityController.GetTagComponent().HasTag(TagEnum.attackable))
			{
				m_startingHP += (int)entityController.GetHealth();
			}
		}
		
		foreach(EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.caravan))
		{
			if(!entityController.IsUpgrading())
			{
				m_startingHP += (int)entityController.GetHealth();
			}
		}
		
		DBG.Log("NUMBER SHIPMENTS: " + Main.GetInstance().tagQuery.Get(TagEnum.shipment).Count.ToString());
		foreach(EntityController entityController in Main.GetInstance().tagQuery.Get(TagEnum.shipment))
		{
			if(entityController.GetTagComponent().HasTag(TagEnum.attackable))
			{
				m_startingHP += (int)entityController.GetHealth();
			}
		}
		
		// Zero HP is only logged. Setup goes on anyway.
		if(m_startingHP == 0) { DBG.Log("Starting HP for battle is 0!", DBG.LogSeverity.ERROR); }
		
		// have to initialize loot after the attacker model has been set
		List<EntityController> foodGenerators = new List<EntityController>();
		// For each resource, a generator list and a container list are paired with a running total
		// of their contents. The per-entity shares further down are worked out against these
		// totals.
		int totalFoodGeneratorContents = 0;
		
		List<EntityController> goldGenerators = new List<EntityController>();
		int totalGoldGeneratorContents = 0;
		
		List<EntityController> oilGenerators = new List<EntityController>();
		int totalOilGeneratorContents = 0;
		
		List<EntityController> foodContainers = new List<EntityController>();
		int totalFoodContainerContents = 0;
		
		List<EntityController> goldContainers = new List<EntityController>();
		int totalGoldContainerContents = 0;
		
		List<EntityController> oilContainers = new List<EntityController>();
		int totalOilContainerContents = 0;
		
		List<EntityController> lootableStorages = new List<EntityController>();
		
		foreach (EntityController lootableEntity in Main.GetInstance().tagQuery.Get(TagEnum.attack_lootable))
		{
			// Outside world war, an entity joins a list only if it holds more than zero of that
			// resource, and its amount is added to the total. An entity can join up to six lists.
			if (!IsWorldWar())
			{
				int amount = lootableEntity.GetFoodAvailableInGenerator();
				if (amount > 0)
				{
					totalFoodGeneratorContents += amount;
					foodGenerators.Add(lootableEntity);
				}
				amount = lootableEntity.GetGoldAvailableInGenerator();
				if (amount > 0)
				{
					totalGoldGeneratorContents += amount;
					goldGenerators.Add(lootableEntity);
				}
				amount = lootableEntity.GetOilAvailableInGenerator();
				if (amount > 0)
				{
					totalOilGeneratorContents += amount;
					oilGenerators.Add(lootableEntity);
				}
				amount = lootableEntity.GetFoodAvailableInContainer();
				if (amount > 0)
				{
					totalFoodContainerContents += amount;
					foodContainers.Add(lootableEntity);
				}
				amount = lootableEntity.GetGoldAvailableInContainer();
				if (amount > 0)
				{
					totalGoldContainerContents += amount;
					goldContainers.Add(lootableEntity);
				}
				amount = lootableEntity.GetOilAvailableInContainer();
				if (amount > 0)
				{
					totalOilContainerContents += amount;
					oilContainers.Add(lootableEntity);
				}
			}
			else
			{
				// In world war, entities are grouped by the resource type they store or harvest,
				// whatever they currently hold, and the totals stay at zero until they are set
				// from the world-war dot.
				if (lootableEntity.GetResourceTypes().Contains(TagEnum.FOOD))
				{
					foodContainers.Add(lootableEntity);
				}
				if (lootableEntity.GetHarvestResourceType() == TagEnum.FOOD)
				{
					foodGenerators.Add(lootableEntity);
				}
				if (lootableEntity.GetResourceTypes().Contains(TagEnum.GOLD))
				{
					goldContainers.Add(lootableEntity);
				}
				if (lootableEntity.GetHarvestResourceType() == TagEnum.GOLD)
				{
					goldGenerators.Add(lootableEntity);
				}
				if (lootableEntity.GetResourceTypes().Contains(TagEnum.OIL))
				{
					oilContainers.Add(lootableEntity);
				}
				if (lootableEntity.GetHarvestResourceType() == TagEnum.OIL)
				{
					oilGenerators.Add(lootableEntity);
				}
			}
			
			// Trade-good storages are collected only outside world war.
			if (!IsWorldWar() && lootableEntity.GetTagComponent().HasTag(TagEnum.trade_good_container))
			{
				lootableStorages.Add(lootableEntity);
			}
		}
		
		// The protection and cap lookups are keyed by the defender model's age, held in
		// attackerAge. winnerAge is the attacker model's age.
		int attackerAge = GetDefenderModel().GetAge();
		int winnerAge = GetAttackerModel().GetAge();
		int lootmax = GlobalVars.resourceCapThatCanBeStolen(attackerAge);
		float townhallprotection = GlobalVars.townhallProtectionByLevel(attackerAge);
		
		int oillootmax = GlobalVars.GetOilCapThatCanBeStolen(attackerAge);
		float oiltownhallprotection = GlobalVars.GetOilTownhallProtectionByLevel(attackerAge);

		int townhallDelta = winnerAge - attackerAge;

		// A negative age gap is clamped to 0 before the coefficient lookup, so a lower-age
		// attacker gets the coefficient for a gap of 0.
		float deltacoefficient = GlobalVars.townhallDeltaCoefficient(System.Math.Max(0, townhallDelta));
		
		float oildeltacoefficient = GlobalVars.GetOilTownhallDeltaCoefficient(System.Math.Max(0, townhallDelta));
		
		float tradeGoodLootFactor = 1f - GlobalVars.trade_good_loot_protection;
		// Single-player attacks take away the age-gap and trade-good reductions. These factors
		// still feed the trade-good and world-war chest sums below.
		if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Single_Player)
		{
			deltacoefficient = 1.0f;
			tradeGoodLootFactor = 1.0f;
			oildeltacoefficient = 1.0f;
		}
		
		int boost_storage_guard_total_mult = 0;
		foreach (EntityController boostItem in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			boost_storage_guard_total_mult += boostItem.GetBoostAmount(TagEnum.boost_storage_guard);
		}
		// Storage-guard boosts on all boost entities are summed as percentages. For example,
		// boosts of 15 and 5 give 20, so container loot is scaled by (100 - 20) / 100 = 0.8.
		float boost_storage_reduce_stat_factor = (100f - (float)boost_storage_guard_total_mult) / 100f;
		
		int mainTotalFood, mainTotalGenFood, mainTotalGold, mainTotalGenGold, mainTotalOil, mainTotalGenOil;
		// Single-player loot is the raw total the entities hold, with no protection, coefficient
		// or cap.
		if (Main.GetInstance().IsInSinglePlayerAttack())
		{
			mainTotalFood = totalFoodContainerContents;
			mainTotalGenFood = totalFoodGeneratorContents;
			mainTotalGold = totalGoldContainerContents;
			mainTotalGenGold = totalGoldGeneratorContents;
			mainTotalOil = totalOilContainerContents;
			mainTotalGenOil = totalOilGeneratorContents;
		}
		else if (IsWorldWar())
		{
			// World-war loot comes from the defender's dot and not from the entities. Each
			// resource is split 75% to containers and 25% to generators. For example, 1000 food
			// available gives 750 and 250.
			WorldWarDotData dot = Main.GetInstance().worldWarMgr.GetDot(GetDefenderModel().GetPlayerID().id);
			float maxGenLoot = 0.25f;
			float maxContainerLoot = 1.0f - maxGenLoot;
			
			totalFoodContainerContents = (int)((float)dot.foodAvailable * maxContainerLoot);
			totalFoodGeneratorContents = (int)((float)dot.foodAvailable * maxGenLoot);
			
			totalGoldContainerContents = (int)((float)dot.goldAvailable * maxContainerLoot);
			totalGoldGeneratorContents = (int)((float)dot.goldAvailable * maxGenLoot);
			
			totalOilContainerContents = (int)((float)dot.oilAvailable * maxContainerLoot);
			totalOilGeneratorContents = (int)((float)dot.oilAvailable * maxGenLoot);
			
			// Each world-war pool is scaled only by the age-gap coefficient and capped at the
			// age-based maximum. Oil uses its own coefficient and cap.
			mainTotalFood = (int)Mathf.Min((float)totalFoodContainerContents * deltacoefficient, lootmax);
			mainTotalGenFood = (int)Mathf.Min((float)totalFoodGeneratorContents * deltacoefficient, lootmax);
			
			mainTotalGold = (int)Mathf.Min((float)totalGoldContainerContents * deltacoefficient, lootmax);
			mainTotalGenGold = (int)Mathf.Min((float)totalGoldGeneratorContents * deltacoefficient, lootmax);
			
			mainTotalOil = (int)Mathf.Min((float)totalOilContainerContents * oildeltacoefficient, oillootmax);
			mainTotalGenOil = (int)Mathf.Min((float)totalOilGeneratorContents * oildeltacoefficient, oillootmax);
		}
		else
		{
			// In multiplayer, container loot is scaled by townhall protection, the age-gap
			// coefficient and the storage-guard factor, then capped. Generator loot below is
			// always half the contents times the coefficient, with no protection or boost.
			mainTotalFood = (int)Mathf.Min((float)totalFoodContainerContents * townhallprotection * deltacoefficient * boost_storage_reduce_stat_factor, lootmax);
			mainTotalGenFood = (int)Mathf.Min((float)totalFoodGeneratorContents * 0.5f * deltacoefficient, lootmax);
			
			mainTotalGold = (int)Mathf.Min((float)totalGoldContainerContents * townhallprotection * deltacoefficient * boost_storage_reduce_stat_factor, lootmax);
			mainTotalGenGold = (int)Mathf.Min((float)totalGoldGeneratorContents * 0.5f * deltacoefficient, lootmax);
			
			mainTotalOil = (int)Mathf.Min((float)totalOilContainerContents * oiltownhallprotection * oildeltacoefficient * boost_storage_reduce_stat_factor, oillootmax);
			mainTotalGenOil = (int)Mathf.Min((float)totalOilGeneratorContents * 0.5f * oildeltacoefficient, oillootmax);
		}
		
		int remainingLoot;
		// Each pool is shared out in proportion to what an entity holds, rounded up, and never
		// more than what is left. For example, a pool of 10 over three equal generators gives 4, 4
		// and then 2, so the whole pool is used and no more.
		remainingLoot = mainTotalGenFood;
		foreach (EntityController lootableEntity in foodGenerators)
		{
			float pct = (float)lootableEntity.GetFoodAvailableInGenerator() / (float)totalFoodGeneratorContents;
			// In world war, the share is equal per entity, because these entities were grouped
			// without per-entity amounts.
			if (IsWorldWar()) { pct = 1.0f / (float)foodGenerators.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalGenFood));
			lootableEntity.InitLootableGeneratorFood(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		remainingLoot = mainTotalGenGold;
		foreach (EntityController lootableEntity in goldGenerators)
		{
			float pct = (float)lootableEntity.GetGoldAvailableInGenerator() / (float)totalGoldGeneratorContents;
			if (IsWorldWar()) { pct = 1.0f / (float)goldGenerators.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalGenGold));
			lootableEntity.InitLootableGeneratorGold(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		remainingLoot = mainTotalGenOil;
		foreach (EntityController lootableEntity in oilGenerators)
		{
			float pct = (float)lootableEntity.GetOilAvailableInGenerator() / (float)totalOilGeneratorContents;
			if (IsWorldWar()) { pct = 1.0f / (float)oilGenerators.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalGenOil));
			lootableEntity.InitLootableGeneratorOil(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		remainingLoot = mainTotalFood;
		foreach (EntityController lootableEntity in foodContainers)
		{
			float pct = (float)lootableEntity.GetFoodAvailableInContainer() / (float)totalFoodContainerContents;
			if (IsWorldWar()) { pct = 1.0f / (float)foodContainers.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalFood));
			lootableEntity.InitLootableContainerFood(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		remainingLoot = mainTotalGold;
		foreach (EntityController lootableEntity in goldContainers)
		{
			float pct = (float)lootableEntity.GetGoldAvailableInContainer() / (float)totalGoldContainerContents;
			if (IsWorldWar()) { pct = 1.0f / (float)goldContainers.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalGold));
			lootableEntity.InitLootableContainerGold(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		remainingLoot = mainTotalOil;
		foreach (EntityController lootableEntity in oilContainers)
		{
			float pct = (float)lootableEntity.GetOilAvailableInContainer() / (float)totalOilContainerContents;
			if (IsWorldWar()) { pct = 1.0f / (float)oilContainers.Count; }
			int lootToAdd = Mathf.Min(remainingLoot, Mathf.CeilToInt(pct * mainTotalOil));
			lootableEntity.InitLootableContainerOil(lootToAdd);
			remainingLoot -= lootToAdd;
		}
		
		// Trade goods are placed only when storehouses are enabled and at least one storage
		// container was collected.
		if (GlobalVars.STOREHOUSE_ENABLED && lootableStorages.Count > 0)
		{
			Dictionary<TagEnum, int> totalCoutersToAdd = new Dictionary<TagEnum, int>();
			List<TagEnum> activeTradeGoods = new List<TagEnum>();
			int totalAcrossAllGoods = 0;
			// Which collectibles count depends on the mode. Multiplayer skips configs that filter
			// as random, single player counts only below 5 stars, and any other mode counts unless
			// it is a replay. Each counted good with a positive count is added to both the active
			// list and m_availableTradeGoods.
			foreach (CollectibleConfig collectibleConfig in Main.gameConfig.collectibles)
			{
				if (Main.GetInstance().IsInMultiplayerPlayerAttack())
				{
					if (!collectibleConfig.GetFilterRandom())
					{
						int amount = TradeGoodsManager.Instance.GetDefenderTradeGoodCountByTag(collectibleConfig.tag);
						totalAcrossAllGoods += amount;
						totalCoutersToAdd[collectibleConfig.tag] = amount;
						if (amount > 0)
						{
							activeTradeGoods.Add(collectibleConfig.tag);
							m_availableTradeGoods.Add(collectibleConfig.tag);
						}
					}
				}
				else if (Main.GetInstance().IsInSinglePlayerAttack() && Main.GetInstance().campaignMgr.GetResourceForCampaign(m_mapId, TagEnum.STARS) < 5)
				{
					int amount = TradeGoodsManager.Instance.GetDefenderTradeGoodCountByTag(collectibleConfig.tag);
					totalAcrossAllGoods += amount;
					totalCoutersToAdd[collectibleConfig.tag] = amount;
					if (amount > 0)
					{
						activeTradeGoods.Add(collectibleConfig.tag);
						m_availableTradeGoods.Add(collectibleConfig.tag);
					}
				}
				else if (!Main.GetInstance().IsInMultiplayerPlayerAttack() && !Main.GetInstance().IsInSinglePlayerAttack() && !Main.GetInstance().IsInReplay())
				{
					int amount = TradeGoodsManager.Instance.GetDefenderTradeGoodCountByTag(collectibleConfig.tag);
					totalAcrossAllGoods += amount;
					totalCoutersToAdd[collectibleConfig.tag] = amount;
					if (amount > 0)
					{
						activeTradeGoods.Add(collectibleConfig.tag);
						m_availableTradeGoods.Add(collectibleConfig.tag);
					}
				}
			}
			// The number of goods to place is the defender's total reduced by the trade-good
			// protection and the age-gap coefficient. Single-player config attacks use the full
			// total.
			remainingLoot = (int)((float)totalAcrossAllGoods * tradeGoodLootFactor * deltacoefficient);
			if (m_battleConfig.isSinglePlayerAttack)
			{
				remainingLoot = totalAcrossAllGoods;
			}
			
			// Rounding down is not allowed to remove every good. If the defender has any goods at
			// all, at least one is placed.
			if (totalAcrossAllGoods > 0 && remainingLoot < 1)
			{
				remainingLoot = 1;
			}
			
			// The goods are dealt in turn over the storages, wrapping idx back to the first
			// storage. Each step picks a random active good, and a good leaves the active list
			// once its counter drops below 1.
			int idx = 0;
			while (remainingLoot > 0)
			{
				if (activeTradeGoods.Count < 0)
				{
					DBG.Log("Failed to add collectibles for combat", DBG.LogSeverity.SEVERE);
					break;
				}
				
				EntityController lootableEntity = lootableStorages[idx];
				// RandomRangeForBattle is called with activeTradeGoods.Count as its upper bound.
				TagEnum randomResourceTag = activeTradeGoods[Util.RandomRangeForBattle(0, activeTradeGoods.Count)];
				bool shouldSkip = false;
				if (Main.GetInstance().IsInSinglePlayerAttack())
				{
					string map_id = Main.GetInstance().campaignMgr.GetCurrentCampaign() + "_" + Main.GetInstance().campaignMgr.activeDot.id;
					shouldSkip = Main.GetInstance().campaignMgr.GetResourceForCampaign(map_id, TagEnum.STARS) >= 5;
				}
				else if (Main.GetInstance().IsInMultiplayerPlayerAttack())
				{
					// In multiplayer, a good whose config filters as random is consumed from the
					// counters but not placed in a container. In single player, at 5 or more
					// stars, every pick is consumed the same way.
					shouldSkip = CollectibleConfig.Get(randomResourceTag).GetFilterRandom();
				}
				if (!shouldSkip)
				{
					lootableEntity.InitLootableTradeGoodContainer(randomResourceTag);
				}
				// The counter goes down even when placement is skipped, so skipped picks still use
				// up the defender's stock and the loop count.
				totalCoutersToAdd[randomResourceTag]--;
				
				remainingLoot--;
				if (totalCoutersToAdd[randomResourceTag] < 1)
				{
					activeTradeGoods.Remove(randomResourceTag);
				}
				
				idx++;
				if (idx >= lootableStorages.Count)
				{
					idx = 0;
				}
			}
			
		}

		// Daily Event global and world army stored pieces
		if (GlobalVars.worldWarEnabled)
		{
			// World-war chests are scaled by their own protection value and the age-gap
			// coefficients, with no cap. Each result is cut to an int.
			float worldWarTownhallProtection = GlobalVars.townhallProtectionByLevelWarLootContainer(attackerAge);
			foreach (EntityController worldwar_chest_container in Main.GetInstance().tagQuery.Get(TagEnum.world_war_loot_container))
			{
				int loot_food = (int)((float)worldwar_chest_container.GetResourceAvailable(TagEnum.FOOD) * worldWarTownhallProtection * deltacoefficient);
				int loot_gold = (int)((float)worldwar_chest_container.GetResourceAvailable(TagEnum.GOLD) * worldWarTownhallProtection * deltacoefficient);
				int loot_oil = (int)((float)worldwar_chest_container.GetResourceAvailable(TagEnum.OIL) * worldWarTownhallProtection * oildeltacoefficient);
				
				worldwar_chest_container.InitLootableContainerFood(loot_food);
				worldwar_chest_container.InitLootableContainerGold(loot_gold);
				worldwar_chest_container.InitLootableContainerOil(loot_oil);
			}
		}

		// Daily Event chests
		foreach(EntityController roadLootContainer in Main.GetInstance().tagQuery.Get(TagEnum.road_loot_container))
		{
			// Each road loot container is passed itself as the argument to its own loot set-up.
			roadLootContainer.InitLoot(roadLootContainer);
		}
		
		// These snapshots come after all the overrides and loot set-up above, so they show the
		// resources as they stand when combat begins.
		m_startingGold = GetResource(TagEnum.GOLD);
		m_startingFood = GetResource(TagEnum.FOOD);
		m_startingOil = GetResource(TagEnum.OIL);
		
		m_goldCap = GetMaxResource(TagEnum.GOLD);
		m_foodCap = GetMaxResource(TagEnum.FOOD);
		m_oilCap = GetMaxResource(TagEnum.OIL);
		m_tradeGoodCap = GetDefenderModel().GetTotalMaxStat(TagEnum.COLLECTIBLES);
		
		foreach (CollectibleConfig collectibleConfig in Main.gameConfig.collectibles)
		{
			// The defender's starting count of every collectible is stored through FuzzedInt with
			// battleCoefficients. Any reader has to use the same coefficients when it reads the
			// values back.
			m_startingTradeGoods[collectibleConfig.tag] = FuzzedInt.Create(ref battleCoefficients, TradeGoodsManager.Instance.GetDefenderTradeGoodCountByTag(collectibleConfig.tag));
		}
		
		m_damagePercent = 0;
		
		foreach (TagEnum name in SpellMgr.instance.SpellInventory.Keys)
		{
			// Only spells with a positive count in the inventory are recorded as brought.
			if (SpellMgr.instance.SpellInventory[name].Get(ref SpellMgr.spellCountCoefficients) > 0)
			{
				m_spellsBrought[name] = FuzzedInt.Create(ref battleCoefficients, SpellMgr.instance.SpellInventory[name].Get(ref SpellMgr.spellCountCoefficients));
			}
		}
		
		foreach (SpellConfig spellConfig in Main.gameConfig.combatTactics)
		{
			// Every combat tactic is then set to zero. This runs after the loop above, so a tactic
			// of the same name that was recorded there ends up at zero.
			m_spellsBrought[spellConfig.name] = FuzzedInt.Create(ref battleCoefficients, 0);
		}
		
		// turn off any selections that are on
		if (IsWorldWar())
		{
			EntityController donatedSelector = Main.GetInstance().tagQuery.GetOne(TagEnum.donated_defender_chooser);
			// In world war, the single entity tagged as the donated-defender chooser has its
			// donated defenders turned on.
			donatedSelector.SetDonatedDefendersActive(true);
		}
		
		WinMgr.GetInstance().battleWin.GatherStartingInfo();

		Main.GetInstance ().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Show();
		
		
		// The tray maximums for fighters and bombers are fixed here, at battle start.
		m_min_tray_count_fighters = GetMaxNumTroopsInTray(TagEnum.fighter);
		m_min_tray_count_bombers = GetMaxNumTroopsInTray(TagEnum.bomber);
		
		// The battle id is the local player id plus "_" plus the unwarped time cut to whole units.
		m_battle_id =  Main.GetInstance().pm.GetPlayerID().id.ToString() + "_" + ((int)Main.getUnwarpedTime()).ToString();
	}

	public int GetActiveDonatedCount()
	{
		return m_donatedTroopList.Count;
	}
	
	public int GetActiveSummonedCount(TagEnum summoner)
	{
		// Returns 0 when the summoner has no entry or its entry is null.
		if (m_summonedTroopLists.ContainsKey(summoner) && m_summonedTroopLists[summoner] != null)
			return m_summonedTroopLists[summoner].Count;
		return 0;
	}

	/// <summary>
	/// Linear scan that counts active troops whose entity id equals the type. It returns 0 when the
	/// list is empty.
	/// </summary>
	public int GetActiveTroopCount(TagEnum troopType)
	{
		int i = 0;
		foreach (EntityController entityController in m_activeTroopList)
		{
			if (entityController.entityId == troopType)
			{
				i++;
			}
		}
		return i;
	}

	public bool HasActiveGeneral()
	{
		// Goes through the distinct active troop types and returns true on the first one whose
		// config type is general.
		foreach (TagEnum troopTagEnum in GetActiveTroopTypes()) {	
			if (TroopConfig.GetType(troopTagEnum) == TagEnum.general) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a new list each call that holds every active troop whose config type is general, or
	/// an empty list if there are none.
	/// </summary>
	List<EntityController> GetActiveGeneral()
	{
		List<EntityController> entityControllerList = new List<EntityController>();
		foreach (EntityController entityController in m_activeTroopList) {	
			if (TroopConfig.GetType(entityController.entityId) == TagEnum.general) {
				entityControllerList.Add(entityController);
			}
		}
		return entityControllerList;
	}

	/// <summary>
	/// The attacker side looks in m_activeTroopList, and the other side looks in
	/// m_generalActivation. The first entity whose id matches is returned, or null if none match.
	/// </summary>
	public EntityController GetActiveTroopType(TagEnum type, bool attacker)
	{
		if(attacker) {
			foreach (EntityController entityController in m_activeTroopList)
			{
				if (entityController.entityId == type)
				{
					return entityController;
				}
			}
		} else {
			foreach (EntityController entityController in m_generalActivation)
			{
				if (entityController.entityId == type)
				{
					return entityController;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Builds a list of distinct entity ids in the order they first appear. Contains makes this
	/// quadratic in the number of active troops.
	/// </summary>
	public IEnumerable<TagEnum> GetActiveTroopTypes()
	{
		List<TagEnum> types = new List<TagEnum>();
		foreach (EntityController entityController in m_activeTroopList)
		{
			if (!types.Contains(entityController.entityId))
			{
				types.Add(entityController.entityId);
			}
		}
		return types;
	}
	
	public int GetAge()
	{
		return m_age;
	}
	
	
	// Determines the winner of the battle as in the battlewinanimations
	public int GetAttackerCombatValue()
	{
		//n * (DAM/ATK Speed) + HP
		int combatValue = 0;
		
		foreach (EntityController troop in GetDeployedTroops())
		{
			TroopHelper troopHelper = troop.GetTroopHelper();
			// Each unit adds 22 times damage over attack speed, plus max health, cut to an int.
			// For example, damage 10, attack speed 2 and health 100 add 110 + 100 = 210.
			float DPS = 22.0f  * troopHelper.damage / troopHelper.attackSpeed;
			
			float combatValueForUnit = DPS + troopHelper.maxHealth;
			combatValue += (int)combatValueForUnit;
		}
		return combatValue;
	}

	public PlayerModel GetAttackerModel()
	{
		return m_battleConfig.attackerModel;
	}
	
	public AttackHistoryData GetAttackHistoryData()
	{
		// uniqueId is the unwarped time cut to an int, so two records made in the same whole time
		// unit share an id.
		int uniqueId = (int)Main.getUnwarpedTime();
		AttackHistoryData data = new AttackHistoryData()
		{
			uniqueId = uniqueId
			,
			attackee = m_playerBeingAttackedModel.GetPlayerID()
		};
		
		// A player who is not in an alliance is recorded with an empty name and crest 0, on both
		// the attackee and attacker side.
		if(m_playerBeingAttackedModel.IsInAlliance())
		{
			data.attackeeAllianceName = m_playerBeingAttackedModel.GetAllianceName();
			data.attackeeAllianceCrest = m_playerBeingAttackedModel.GetAllianceCrest();
		}
		else
		{
			data.attackeeAllianceName = string.Empty;
			data.attackeeAllianceCrest = 0;
		}
		
		data.attacker = Main.GetInstance().player.id;
		
		if (Main.GetInstance().pm.IsInAlliance())
		{
			data.attackerAllianceName = Main.GetInstance().pm.GetAllianceName();
			data.attackerAllianceCrest = Main.GetInstance().pm.GetAllianceCrest();
		}
		else
		{
			data.attackerAllianceName = string.Empty;
			data.attackerAllianceCrest = 0;
		
		}
		
		data.attackTime = m_attackTime;
		
		//Defenders will never gain loot, so don't worry about trying to get the looter amounts
		
		
		data.foodStolen = Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD);
		data.goldStolen = Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD);
		data.oilStolen = Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL);
		
		data.defenseReward = GlobalVars.GetDefenseReward(GetTroopsKilled());
		
		data.troopsDestroyed = GetTroopsKilled();
		
		data.starsWon = m_victoryCount;
		data.attackerLevel = Main.GetInstance().pm.GetPlayerLevel();
		data.attackeeLevel = m_playerBeingAttackedModel.GetPlayerLevel();
		
		data.blessingsUsed = Main.GetInstance().pm.GetAttackBlessings();
		
		data.boost_storage_refund = m_boostStorageRefund;
		
		// ratingDelta is positive when any victory was counted and negative otherwise.
		if(GetVictoryCount() > 0)
		{
			data.ratingDelta = GetRatingPointsWin();
		}
		else
		{
			data.ratingDelta = -GetRatingPointsLose();
		}
		
		// World-war records leave the separate attacker and defender rating deltas unset.
		if (!IsWorldWar())
		{
			if(GetVictoryCount() > 0)
			{
				data.attackerRatingDelta = GetRatingPointsWin();
				
				// Make sure that the defender doesn't end up with less that GlobalVars.PLAYER_STARTING_TROPHIES after the attack scoring
				int trophiesToSteal = GetRatingPointsWin();
				if (m_battleConfig.defenderStatusModel.rating - GetRatingPointsWin() < GlobalVars.PLAYER_STARTING_TROPHIES)
				{
					// Loss is clamped so the rating does not fall below the starting-trophy floor.
					// For example, a defender 10 above the floor who would lose 30 loses only 10,
					// and one already at or below the floor loses 0.
					trophiesToSteal = Mathf.Max(0, (int)m_battleConfig.defenderStatusModel.rating - GlobalVars.PLAYER_STARTING_TROPHIES);
				}
				
				data.defenderRatingDelta = -trophiesToSteal;
			}
			else
			{
				data.defenderRatingDelta = GetRatingPointsLose();
				
				// Make sure the attacker doesn't end up with less than GlobalVars.PLAYER_STARTING_TROPHIES after the attack scoring
				int attackerTrophyLoss = GetRatingPointsLose();
				if (m_startingRating - GetRatingPointsLose() < GlobalVars.PLAYER_STARTING_TROPHIES)
				{
					// The same clamp applies to the attacker's loss, measured from the rating
					// captured at battle start.
					attackerTrophyLoss = Mathf.Max(0, m_startingRating - GlobalVars.PLAYER_STARTING_TROPHIES);
				}
				
				data.attackerRatingDelta = -attackerTrophyLoss;
			}
		}
		
		
		// Every deployed ground unit is recorded. Fighters and bombers are recorded only up to the
		// current tray maximum for their type, and any other air unit is left out.
		int maxTrayCountFighter = GetMaxNumTroopsInTray(TagEnum.fighter);
		int countTrayFighter = 0;
		
		int maxTrayCountBomber = GetMaxNumTroopsInTray(TagEnum.bomber);
		int countTrayBomber = 0;
		
		foreach (EntityController troop in m_deployedTroops)
		{
			if(!troop.HasTag(TagEnum.air_unit))
			{
				List<Equipment> equipment = null;
				
				int stage = 0;
				
				// The stage and equipment come from the hero data on the troop's own pm. Each
				// record is built with count 1.
				troop.pm.GetHero().GetStageAndEquipment(troop.entityId, ref stage, ref equipment);
				
				TroopModel troopModel = new TroopModel(troop.entityId, troop.GetLevel(), troop.GetNation(), 1, stage, equipment);
				
				data.troopsUsed.Add(troopModel);
			}
			
			else if (troop.HasTag(TagEnum.fighter) && countTrayFighter < maxTrayCountFighter)
			{
				countTrayFighter ++;
				
				List<Equipment> equipment = null;
				int stage = 0;
				
				troop.pm.GetHero().GetStageAndEquipment(troop.entityId, ref stage, ref equipment);
				TroopModel troopModel = new TroopModel(troop.entityId, troop.GetLevel(), troop.GetNation(), 1, stage, equipment);
				
				data.troopsUsed.Add(troopModel);
			}
			
			else if (troop.HasTag(TagEnum.bomber) && countTrayBomber < maxTrayCountBomber)
			{
				countTrayBomber ++;
				
				List<Equipment> equipment = null;
				int stage = 0;
				
				troop.pm.GetHero().GetStageAndEquipment(troop.entityId, ref stage, ref equipment);
				TroopModel troopModel = new TroopModel(troop.entityId, troop.GetLevel(), troop.GetNation(), 1, stage, equipment);
				
				data.troopsUsed.Add(troopModel);
			}
		}
		
		foreach (TagEnum name in GetSpellsUsed().Keys)
		{
			// Each spell name is added once for every time it was used. For example, a count of 3
			// adds the name three times.
			for (int i = 0; i < GetSpellsUsed()[name]; i++)
			{
				data.tacticsUsed.Add(name);
			}
		}

		foreach (KeyValuePair<TagEnum, int> pair in GetSpellsUsedLevels())
		{
			data.tacticsUsedLevels.Add(pair.Key, pair.Value);
		}
		
		foreach (TagEnum tag in GetVictoryMessages())
		{
			
			data.starTypesEarned.Add(tag);
			
			
		}
		
		
		foreach (KeyValuePair<TagEnum, int> pair in GetLootedCollectibles())
		{
			// The looted trade-good counts are copied by key into the record.
			data.tradeGoodsStolen[pair.Key] = pair.Value;
		}
		
		
		data.isRevengeAttack = m_battleConfig.isRevenge;
		
		data.damage = GetDamagePercent();
		
		data.attackLength = GetBattleTimer();
		
		data.isWorldWar = m_battleConfig.isWorldWar;
		
		return data;
	}
	
	public List<TagEnum> GetAvailableTradeGoods()
	{
		return m_availableTradeGoods;
	}
	
	public double GetBattleDuration()
	{
		if (GlobalVars.artVideoMode)
		{
			// In art video mode, the duration with its attacker bonus is multiplied by 100.
			return ((GlobalVars.BATTLE_DURATION + GetAttackerModel().GetTotalStat(TagEnum.BATTLE_DURATION_BONUS)) * 100.0d);
		}
		else
		{
			return GlobalVars.BATTLE_DURATION + GetAttackerModel().GetTotalStat(TagEnum.BATTLE_DURATION_BONUS);
		}
	}
	
	public string GetBattleID()
	{
		return m_battle_id;
	}
	
	public TagEnum GetBattleLifetimeStat()
	{
		return m_victoryLifetimeStat;
	}
	
	public Main.GamePlayState GetBattleState()
	{
		return m_battleState;
	}
	
	public double GetBattleTimer()
	{
		return m_battleTimer;
	}
	
	public KeyValuePair<TagEnum, int> GetBonusCollectible()
	{
		// The amount is -1 when no bonus collectible value is set. Otherwise it is read back with
		// battleCoefficients.
		int amount = -1;
		if (m_bonusCollectible.Value != null)
		{
			amount = m_bonusCollectible.Value.Get(ref battleCoefficients);
		}
		return new KeyValuePair<TagEnum, int>(m_bonusCollectible.Key, amount);
	}
}
