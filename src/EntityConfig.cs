/*
 * Defines one kind of game entity as parsed from XML and answers questions about its names, costs
 * and store data. GetManyByXml passes each entity node to GetByXml. GetByXml reads the id and name
 * IDs, builds the Tag, IsoBody and Display configs from the matching components, and hands the
 * EntityController component to InitHelpers. InitHelpers creates one helper config per recognised
 * child element and, when an upgrade level 1 exists, a market data helper. The getters then choose
 * an answer by testing which helper configs are non-null in a fixed priority order, so the set of
 * helpers an entity has decides its cost, build time and names.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityConfig
{
	/// <summary>
	/// Entity id read from the "id" attribute; GetManyByXml also uses it as the dictionary key.
	/// </summary>
	public TagEnum tag;

	/// <summary>
	/// Localisation ID used by GetDisplayName when no description helper is present. It defaults to
	/// 0 when the attribute is missing.
	/// </summary>
	private int displayNameID;

	/// <summary>
	/// Localisation ID for the plural name. It falls back to displayNameID when the attribute is
	/// absent, so singular and plural then resolve to the same text.
	/// </summary>
	private int displayNamePluralID;

	public IsoBodyConfig isoBodyConfig;

	public DisplayConfig displayConfig;

	/// <summary>
	/// Set from a "Tag" component. GetByXml replaces a missing one with an empty TagConfig, so
	/// after parsing it is non-null.
	/// </summary>
	public TagConfig tagConfig;

	public TestHelperConfig testHelperConfig;

	/// <summary>
	/// Each helper config from here on stays null unless InitHelpers met the matching child element
	/// under the EntityController component. The getters below rely on these null checks to pick a
	/// branch.
	/// </summary>
	public TroopHelperConfig troopHelperConfig;

	public TradeHelperConfig tradeHelperConfig;

	public GraveStoneHelperConfig graveStoneHelperConfig;

	public TollCollectorHelperConfig tollCollectorHelperConfig;

	public DonatedTroopsMarkerHelperConfig donatedTroopsMarkerHelperConfig;

	public MercenaryArmyMarkerHelperConfig mercenaryArmyMarkerHelperConfig;

	public TerraCottaArmyMarkerHelperConfig terraCottaArmyMarkerHelperConfig;

	public SummonArmyMarkerHelperConfig summonArmyMarkerHelperConfig;

	public ReinforcementHelperConfig reinforcementHelperConfig;

	public HuntableSpawnerHelperConfig huntableSpawnerHelperConfig;

	public DebrisSpawnerHelperConfig debrisSpawnerHelperConfig;

	public GoodySpawnerHelperConfig goodySpawnerHelperConfig;

	public NationSelecterHelperConfig nationSelecterHelperConfig;

	public CoolGuyHelperConfig coolGuyHelperConfig;

	public MeleeFollowerHelperConfig meleeFollowerHelperConfig;

	public DefenderFactoryHelperConfig defenderFactoryHelperConfig;

	public GroupHelperConfig groupHelperConfig;

	public FaunaHelperConfig faunaHelperConfig;

	public PurchasedResourceHelperConfig purchasedResourceHelperConfig;

	public PurchasedCollectibleHelperConfig purchasedCollectibleHelperConfig;

	public TilesetHelperConfig tilesetHelperConfig;

	public GatherableHelperConfig gatherableHelperConfig;

	public DescriptionHelperConfig descriptionHelperConfig;

	public BagGiftHelperConfig bagGiftHelperConfig;

	public UIStyleHelperConfig uiStyleHelperConfig;

	public TroopFactoryHelperConfig troopFactoryHelperConfig;

	public SpellFactoryHelperConfig spellFactoryHelperConfig;

	public SpellResearchHelperConfig spellResearchHelperConfig;

	public RoadHelperConfig roadHelperConfig;

	public TollHelperConfig tollHelperConfig;

	public LibraryHelperConfig libraryHelperConfig;

	public HarvestHelperConfig harvestHelperConfig;

	public CitizenHomeHelperConfig citizenHomeHelperConfig;

	public CaravanHelperConfig caravanHelperConfig;

	public CaravanLootHelperConfig caravanLootHelperConfig;

	public UpgradeHelperConfig upgradeHelperConfig;

	/// <summary>
	/// Filled from a "heroContainHelper" element; the element name differs from the field name.
	/// </summary>
	public HeroContainConfig heroContainConfig;

	public RoadUpgradeHelperConfig roadUpgradeHelperConfig;

	public BuildingHelperConfig buildingHelperConfig;

	public TownHallHelperConfig townHallHelperConfig;

	public ResourceContainerHelperConfig resourceContainerHelperConfig;

	public TradeGoodContainerHelperConfig tradeGoodContainerHelperConfig;

	public CannonHelperConfig cannonHelperConfig;

	public DoDamageAoEHelperConfig doDamageAoEHelperConfig;

	public RotatingShooterHelperConfig rotatingShooterHelperConfig;

	public AgeDisplayHelperConfig ageDisplayHelperConfig;

	public CitizenHelperConfig citizenHelperConfig;

	public DebrisHelperConfig debrisHelperConfig;

	public DecorationHelperConfig decorationHelperConfig;

	/// <summary>
	/// Filled from a "garrisonedHelper" element.
	/// </summary>
	public GarrisonedDefenderHelperConfig garrisonedDefenderHelperConfig;

	public ExpansionHelperConfig expansionHelperConfig;

	/// <summary>
	/// Filled from a "summonHelper" element with a SummonAnimalsHelperConfig.
	/// </summary>
	public SummonAnimalsHelperConfig summonHelperConfig;

	public SummonBoxHelperConfig summonBoxHelperConfig;

	public GoldMineHelperConfig goldMineHelperConfig;

	public GoodyHutHelperConfig goodyHutHelperConfig;

	public GoodyCampHelperConfig goodyCampHelperConfig;

	public HuntableHelperConfig huntableHelperConfig;

	public WonderHelperConfig wonderHelperConfig;

	public FreeMercenariesHelperConfig freeMercenariesHelperConfig;

	public TrapHelperConfig trapHelperConfig;

	public SlowHelperConfig slowHelperConfig;

	public ArmoryHelperConfig armoryHelperConfig;

	public WallHelperConfig wallHelperConfig;

	public GateHelperConfig gateHelperConfig;

	public TroopContainerHelperConfig troopContainerHelperConfig;

	public TerraCottaCampHelperConfig terraCottaCampHelperConfig;

	public TroopCampHelperConfig troopCampHelperConfig;

	public HealthBarHelperConfig healthBarHelperConfig;

	public AmmoBarHelperConfig ammoBarHelperConfig;

	public EntityColorHelperConfig entityColorHelperConfig;

	public ReplaceOnBuiltHelperConfig replaceOnBuiltHelperConfig;

	public MultidropHelperConfig multidropHelperConfig;

	public DraggablePurchaseHelperConfig draggablePurchaseHelperConfig;

	public DraggablePlacementHelperConfig draggablePlacementHelperConfig;

	public StashableHelperConfig stashableHelperConfig;

	public ExpandSelectionHelperConfig expandSelectionHelperConfig;

	public EmissaryHelperConfig emissaryHelperConfig;

	public EmissaryGuardHelperConfig emissaryGuardHelperConfig;

	public DisplayCollectionHelperConfig displayCollectionHelperConfig;

	public ExpansionDisplayHelperConfig expansionDisplayHelperConfig;

	public TendHelperConfig tendHelperConfig;

	public BoostHelperConfig boostHelperConfig;

	public PowerPlantHelperConfig powerPlantHelperConfig;

	public ActivationHelperConfig activationHelperConfig;

	public FtueHelperConfig ftueHelperConfig;

	public RoadLootHelperConfig roadLootHelperConfig;

	public ShipmentHelperConfig shipmentHelperConfig;

	public AllianceGateHelperConfig allianceGateHelperConfig;

	public WorldWarLootHelperConfig worldWarLootHelperConfig;

	public GeneralHelperConfig generalHelperConfig;

	public MongolGeneralHelperConfig mongolGeneralHelperConfig;

	public SpellMarkerHelperConfig spellMarkerHelperConfig;

	public DonatedDefendersHelperConfig donatedDefendersHelperConfig;

	public GeneralDeployConfig generalDeployConfig;

	public NextHelperConfig nextHelperConfig;

	public HealHelperConfig healHelperConfig;

	public DamageHelperConfig damageHelperConfig;

	public VaultHelperConfig vaultHelperConfig;

	public LeagueBoatHelperConfig leagueBoatHelperConfig;

	public LeagueDockHelperConfig leagueDockHelperConfig;

	public HiddenObjectHelperConfig hiddenObjectHelperConfig;

	public TroopZoneHelperConfig troopZoneHelperConfig;

	public TreatyHelperConfig treatyHelperConfig;

	public SpecialDealHelperConfig specialDealHelperConfig;

	public PartisanHelperConfig partisanHelperConfig;

	/// <summary>
	/// Not read from its own element. InitHelpers builds it from the upgrade helper's level 1
	/// config, so it exists only for entities that have one.
	/// </summary>
	public MarketDataHelperConfig marketDataHelperConfig;

	public WorldWarPlanHelperConfig worldWarPlanHelperConfig;

	public NinjaCampHelperConfig ninjaCampHelperConfig;

	public EventBuildingHelperConfig eventBuildingHelperConfig;

	public EventGeneralBuildingHelperConfig eventGeneralBuildingHelperConfig;

	public EventPresentWorkshopHelperConfig eventPresentWorkshopHelperConfig;

	public EventSpellFactoryHelperConfig eventSpellFactoryHelperConfig;

	public EventDonateBuildingHelperConfig eventDonateBuildingHelperConfig;

	public TechnologyHelperConfig technologyHelperConfig;

	/// <summary>
	/// Replaced by a new empty dictionary on every GetManyByXml call; GetManyByXml itself does not
	/// add entries.
	/// </summary>
	public static Dictionary<TagEnum, string> entityCache;

	/// <summary>
	/// Scratch dictionary reused by GetExtraResourceAmount. Each call clears it and returns this
	/// same instance.
	/// </summary>
	public Dictionary<TagEnum, int> tempDic;

	private static Dictionary<string, int> acq;

	private static Dictionary<string, int> acr;

	public EntityConfig()
	{
		tempDic = new Dictionary<TagEnum, int>();
	}

	public static EntityConfig Get(TagEnum id)
	{
		// Returns null for an unknown id rather than throwing, so callers must check the result.
		if (!Main.gameConfig.entities.ContainsKey(id))
		{
			return null;
		}
		return Main.gameConfig.entities[id];
	}

	/// <summary>
	/// Only an entity with a market data helper and no expansion helper can get a non-zero time.
	/// Every other path, including any entity with an expansion helper, returns 0.
	/// </summary>
	public float GetBuildTime()
	{
		if (expansionHelperConfig == null)
		{
			// A citizen home counts here only when it is not also a town hall. A town hall with a
			// citizen home helper falls through to the market data check.
			if (citizenHomeHelperConfig != null && townHallHelperConfig == null)
			{
				return 0f;
			}
			if (marketDataHelperConfig != null)
			{
				return marketDataHelperConfig.GetBuildTime();
			}
			if (gatherableHelperConfig != null)
			{
				return 0f;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Builds one entity from its XML node. The id and name IDs are read before the component loop,
	/// so InitHelpers, and the purchased resource helper given this object, can already see them.
	/// </summary>
	public static EntityConfig GetByXml(BXmlNode node)
	{
		EntityConfig entityConfig = new EntityConfig();
		entityConfig.tag = Util.XmlTagEnumNoEdit(node, "id");
		entityConfig.displayNameID = Util.XmlInt(node, "displayNameID", 0);
		// Passing displayNameID as the default makes a missing plural ID reuse the singular one.
		entityConfig.displayNamePluralID = Util.XmlInt(node, "displayNamePluralID", entityConfig.displayNameID);
		// Components are handled in document order, and a later component of the same type
		// overwrites an earlier one. Unknown type strings are skipped.
		foreach (BXmlNode item in node.FindChild("components").FindChildren("component"))
		{
			string a = Util.XmlString(item, "type", string.Empty);
			if (a != null)
			{
				if (a == "Tag")
				{
					entityConfig.tagConfig = new TagConfig(item.FindChild("tags").FindChildren("tag"));
				}
				else if (a == "IsoBody")
				{
					entityConfig.isoBodyConfig = new IsoBodyConfig(item);
				}
				else if (a == "Display")
				{
					entityConfig.displayConfig = new DisplayConfig(item);
				}
				else if (a == "EntityController")
				{
					// All gameplay helpers come from the EntityController component. Without one,
					// the entity has only tag, body and display data, and most getters return
					// their defaults.
					InitHelpers(entityConfig, item);
				}
			}
		}
		// Guarantees a non-null tagConfig: an entity with no Tag component gets an empty one built
		// from the null iterator, plus a warning naming its tag.
		if (entityConfig.tagConfig == null)
		{
			entityConfig.tagConfig = new TagConfig(BXmlNodeIterator.NullIterator);
			DBG.Log("EntityConfigError (Missing Tags):" + entityConfig.tag, DBG.LogSeverity.WARN);
		}
		return entityConfig;
	}

	/// <summary>
	/// Priority order: expansion, debris, non-town-hall citizen home and gatherable first, then
	/// market data, purchased resource and purchased collectible, else NULL. This order differs
	/// from GetMarketCostAmount, where purchased resource and collectible are checked before market
	/// data, so an entity with both may take its cost type and its amount from different helpers.
	/// </summary>
	public TagEnum GetCostType()
	{
		if (expansionHelperConfig != null)
		{
			return TagEnum.GEMS;
		}
		if (debrisHelperConfig != null)
		{
			return debrisHelperConfig.costType;
		}
		if (citizenHomeHelperConfig != null && townHallHelperConfig == null)
		{
			return TagEnum.GEMS;
		}
		if (gatherableHelperConfig != null)
		{
			return TagEnum.GEMS;
		}
		if (marketDataHelperConfig != null)
		{
			return marketDataHelperConfig.GetCostType();
		}
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.costType;
		}
		if (purchasedCollectibleHelperConfig != null)
		{
			return purchasedCollectibleHelperConfig.costType;
		}
		return TagEnum.NULL;
	}

	/// <summary>
	/// Returns an empty string when there is no description helper. The controller, which may be
	/// null, is passed straight through.
	/// </summary>
	public string GetDescription(EntityController ec = null)
	{
		if (descriptionHelperConfig != null)
		{
			return descriptionHelperConfig.GetDescription(ec);
		}
		return string.Empty;
	}

	/// <summary>
	/// A description helper overrides the localised displayNameID text.
	/// </summary>
	public string GetDisplayName(EntityController ec = null)
	{
		if (descriptionHelperConfig != null)
		{
			return descriptionHelperConfig.GetDisplayName(ec);
		}
		return LocMgr.instance.Get(displayNameID);
	}

	/// <summary>
	/// Always uses displayNamePluralID, even when a description helper supplies the singular name.
	/// </summary>
	public string GetDisplayNamePlural()
	{
		return LocMgr.instance.Get(displayNamePluralID);
	}

	/// <summary>
	/// Returns 0 for entities without a purchased resource helper.
	/// </summary>
	public float GetFillResourcePercent()
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.fillPercent;
		}
		return 0f;
	}

	/// <summary>
	/// Parses every entity node into a dictionary keyed by tag through TagEnumComparer. If two
	/// nodes share an id, the later one replaces the earlier.
	/// </summary>
	public static Dictionary<TagEnum, EntityConfig> GetManyByXml(BXmlNodeIterator configs)
	{
		Dictionary<TagEnum, EntityConfig> dictionary = new Dictionary<TagEnum, EntityConfig>(TagEnumComparer.Instance);
		entityCache = new Dictionary<TagEnum, string>();
		BXmlNodeIterator enumerator = configs.GetEnumerator();
		while (enumerator.MoveNext())
		{
			BXmlNode current = enumerator.Current;
			EntityConfig byXml = GetByXml(current);
			dictionary[byXml.tag] = byXml;
		}
		return dictionary;
	}

	/// <summary>
	/// Returns the market price. Expansion, debris, non-town-hall citizen home and gatherable
	/// entities cost 0, and the remaining helpers are checked in the order shown.
	/// </summary>
	public int GetMarketCostAmount()
	{
		if (expansionHelperConfig != null)
		{
			return 0;
		}
		if (debrisHelperConfig != null)
		{
			return 0;
		}
		if (citizenHomeHelperConfig != null && townHallHelperConfig == null)
		{
			return 0;
		}
		if (gatherableHelperConfig != null)
		{
			return 0;
		}
		if (roadHelperConfig != null)
		{
			// Roads ramp in price with the number already placed. With 4 roads the cost for count
			// 5 is looked up, and that amount is then passed through GetBufferValue with this
			// entity's tag and BufferType.resource.
			int count = Main.GetInstance().tagQuery.Get(TagEnum.road).Count;
			int amount = MarketItemConfig.GetRampingCost(TagEnum.road, count + 1).GetAmount();
			return Singleton<BufferHelpManger>.Instance.GetBufferValue(amount, tag, BufferType.resource);
		}
		if (purchasedResourceHelperConfig != null)
		{
			// The discount applies only when state equals 1 and the current time is strictly after
			// StartTime and strictly before EndTime. Otherwise the full costAmount is returned.
			if (purchasedResourceHelperConfig.state == 1 && purchasedResourceHelperConfig.StartTime < Main.getTime() && purchasedResourceHelperConfig.EndTime - Main.getTime() > 0.0)
			{
				// DisCount is treated as a percentage, and integer division then rounds down to a
				// multiple of 100. For example, costAmount 1250 with DisCount 70 gives 875, which
				// becomes 800.
				return (int)((float)purchasedResourceHelperConfig.costAmount * purchasedResourceHelperConfig.DisCount * 0.01f) / 100 * 100;
			}
			return purchasedResourceHelperConfig.costAmount;
		}
		if (purchasedCollectibleHelperConfig != null)
		{
			return purchasedCollectibleHelperConfig.costAmount;
		}
		if (marketDataHelperConfig != null)
		{
			// The market data cost goes through the same GetBufferValue step as roads; purchased
			// resource and collectible costs do not.
			return Singleton<BufferHelpManger>.Instance.GetBufferValue(marketDataHelperConfig.GetCostAmount(), tag, BufferType.resource);
		}
		return 0;
	}

	/// <summary>
	/// Prefers a MarketItemConfig registered under this tag, then the description helper called
	/// without a controller, then the localised displayNameID.
	/// </summary>
	public string GetMarketDisplayName()
	{
		MarketItemConfig byName = MarketItemConfig.GetByName(tag);
		if (byName != null)
		{
			return byName.GetDisplayName();
		}
		if (descriptionHelperConfig != null)
		{
			return descriptionHelperConfig.GetDisplayName();
		}
		return GetDisplayName();
	}

	/// <summary>
	/// Returns 0 unless a market data helper exists and none of the earlier zero-cost cases
	/// (expansion, non-town-hall citizen home, gatherable) apply.
	/// </summary>
	public int GetNumRequiredCitizens()
	{
		if (expansionHelperConfig != null)
		{
			return 0;
		}
		if (citizenHomeHelperConfig != null && townHallHelperConfig == null)
		{
			return 0;
		}
		if (gatherableHelperConfig != null)
		{
			return 0;
		}
		if (marketDataHelperConfig != null)
		{
			return marketDataHelperConfig.GetNumRequiredCitizens();
		}
		return 0;
	}

	/// <summary>
	/// Returns 0 for entities without a purchased resource helper.
	/// </summary>
	public int GetResourceAmount()
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.amount;
		}
		return 0;
	}

	/// <summary>
	/// Builds the reward map for a purchase. GEMS always maps to gemsCount, and food, gold and oil
	/// are added only when positive. For example, gemsCount 50, amountF 100 and amountG 0 give
	/// {GEMS:50, FOOD:100}. The returned dictionary is the shared tempDic, so a caller must copy it
	/// before calling this method again on the same config.
	/// </summary>
	public Dictionary<TagEnum, int> GetExtraResourceAmount(int gemsCount)
	{
		tempDic.Clear();
		tempDic.Add(TagEnum.GEMS, gemsCount);
		if (purchasedResourceHelperConfig != null)
		{
			if (purchasedResourceHelperConfig.amountF > 0)
			{
				tempDic.Add(TagEnum.FOOD, purchasedResourceHelperConfig.amountF);
			}
			if (purchasedResourceHelperConfig.amountG > 0)
			{
				tempDic.Add(TagEnum.GOLD, purchasedResourceHelperConfig.amountG);
			}
			if (purchasedResourceHelperConfig.amountO > 0)
			{
				tempDic.Add(TagEnum.OIL, purchasedResourceHelperConfig.amountO);
			}
			// For the four experience book tags the whole map is replaced by a single entry that
			// gives gemsCount of the matching book, dropping GEMS and any resources added above.
			if (tag == TagEnum.test_market_purchased_expbook_xsmall)
			{
				tempDic.Clear();
				tempDic.Add(TagEnum.experience_book_xsmall, gemsCount);
			}
			if (tag == TagEnum.test_market_purchased_expbook_small)
			{
				tempDic.Clear();
				tempDic.Add(TagEnum.experience_book_small, gemsCount);
			}
			if (tag == TagEnum.test_market_purchased_expbook_medium)
			{
				tempDic.Clear();
				tempDic.Add(TagEnum.experience_book_medium, gemsCount);
			}
			if (tag == TagEnum.test_market_purchased_expbook_large)
			{
				tempDic.Clear();
				tempDic.Add(TagEnum.experience_book_large, gemsCount);
			}
		}
		return tempDic;
	}

	/// <summary>
	/// Returns NULL for entities without a purchased resource helper.
	/// </summary>
	public TagEnum GetResourceKey()
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.resourceKey;
		}
		return TagEnum.NULL;
	}

	/// <summary>
	/// The purchased resource helper takes priority over a special deal. Entities with neither cost
	/// 0.0.
	/// </summary>
	public double GetStoreCostAmount()
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.costAmount;
		}
		if (specialDealHelperConfig != null)
		{
			return specialDealHelperConfig.costAmount;
		}
		return 0.0;
	}

	/// <summary>
	/// Returns -1 when the entity has neither a purchased resource helper nor a special deal
	/// helper, so -1 means "not a store product".
	/// </summary>
	public int GetStoreId()
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.GetStoreId();
		}
		if (specialDealHelperConfig != null)
		{
			return specialDealHelperConfig.GetStoreId();
		}
		return -1;
	}

	/// <summary>
	/// Returns -1 when neither store helper exists; otherwise the channel and product ID go to the
	/// first helper present.
	/// </summary>
	public int GetProductPrice(string channel, string productID)
	{
		if (purchasedResourceHelperConfig != null)
		{
			return purchasedResourceHelperConfig.GetPrice(channel, productID);
		}
		if (specialDealHelperConfig != null)
		{
			return specialDealHelperConfig.GetPrice(channel, productID);
		}
		return -1;
	}

	/// <summary>
	/// Walks the EntityController's children through NextSibling until a node is no longer valid.
	/// Each recognised element name creates its config, unrecognised names are ignored, and a
	/// repeated name replaces the earlier config.
	/// </summary>
	private static void InitHelpers(EntityConfig c, BXmlNode helperNode)
	{
		for (BXmlNode bXmlNode = helperNode.FirstChild; bXmlNode.IsValid; bXmlNode = bXmlNode.NextSibling)
		{
			string name;
			switch (name = bXmlNode.Name)
			{
			case "gravestoneHelper":
				c.graveStoneHelperConfig = new GraveStoneHelperConfig();
				break;
			case "tollCollectorHelper":
				c.tollCollectorHelperConfig = new TollCollectorHelperConfig();
				break;
			case "donatedTroopsMarkerHelper":
				c.donatedTroopsMarkerHelperConfig = new DonatedTroopsMarkerHelperConfig();
				break;
			case "mercenaryArmyMarkerHelper":
				c.mercenaryArmyMarkerHelperConfig = new MercenaryArmyMarkerHelperConfig();
				break;
			case "terraCottaArmyMarkerHelper":
				c.terraCottaArmyMarkerHelperConfig = new TerraCottaArmyMarkerHelperConfig();
				break;
			case "summonArmyMarkerHelper":
				c.summonArmyMarkerHelperConfig = new SummonArmyMarkerHelperConfig();
				break;
			case "reinforcementHelper":
				c.reinforcementHelperConfig = new ReinforcementHelperConfig();
				break;
			case "huntableSpawnerHelper":
				c.huntableSpawnerHelperConfig = new HuntableSpawnerHelperConfig(bXmlNode);
				break;
			case "debrisSpawnerHelper":
				c.debrisSpawnerHelperConfig = new DebrisSpawnerHelperConfig(bXmlNode);
				break;
			case "goodySpawnerHelper":
				c.goodySpawnerHelperConfig = new GoodySpawnerHelperConfig(bXmlNode);
				break;
			case "nationSelecterHelper":
				c.nationSelecterHelperConfig = new NationSelecterHelperConfig();
				break;
			case "defenderFactoryHelper":
				c.defenderFactoryHelperConfig = new DefenderFactoryHelperConfig(bXmlNode);
				break;
			case "groupHelper":
				c.groupHelperConfig = new GroupHelperConfig(bXmlNode);
				break;
			case "tradeHelper":
				c.tradeHelperConfig = new TradeHelperConfig(bXmlNode);
				break;
			case "faunaHelper":
				c.faunaHelperConfig = new FaunaHelperConfig();
				break;
			case "purchasedResourceHelper":
				// This helper receives the entity while it is still being filled. At that point
				// only the id, the name IDs and helpers from earlier sibling elements are set.
				c.purchasedResourceHelperConfig = new PurchasedResourceHelperConfig(bXmlNode,c);
				break;
			case "specialDealHelper":
				c.specialDealHelperConfig = new SpecialDealHelperConfig(bXmlNode);
				break;
			case "purchasedCollectibleHelper":
				c.purchasedCollectibleHelperConfig = new PurchasedCollectibleHelperConfig(bXmlNode);
				break;
			case "tilesetHelper":
				c.tilesetHelperConfig = new TilesetHelperConfig();
				break;
			case "gatherableHelper":
				c.gatherableHelperConfig = new GatherableHelperConfig(bXmlNode);
				break;
			case "descriptionHelper":
				c.descriptionHelperConfig = new DescriptionHelperConfig(bXmlNode);
				break;
			case "bagGiftHelper":
				c.bagGiftHelperConfig = new BagGiftHelperConfig(bXmlNode);
				break;
			case "uiStyleHelper":
				c.uiStyleHelperConfig = new UIStyleHelperConfig(bXmlNode);
				break;
			case "troopFactoryHelper":
				c.troopFactoryHelperConfig = new TroopFactoryHelperConfig(bXmlNode);
				break;
			case "spellFactoryHelper":
				c.spellFactoryHelperConfig = new SpellFactoryHelperConfig(bXmlNode);
				break;
			case "spellResearchHelper":
				c.spellResearchHelperConfig = new SpellResearchHelperConfig();
				break;
			case "roadHelper":
				c.roadHelperConfig = new RoadHelperConfig();
				break;
			case "tollHelper":
				c.tollHelperConfig = new TollHelperConfig();
				break;
			case "libraryHelper":
				c.libraryHelperConfig = new LibraryHelperConfig();
				break;
			case "harvestHelper":
				c.harvestHelperConfig = new HarvestHelperConfig(bXmlNode);
				break;
			case "citizenHomeHelper":
				c.citizenHomeHelperConfig = new CitizenHomeHelperConfig();
				break;
			case "caravanHelper":
				c.caravanHelperConfig = new CaravanHelperConfig();
				break;
			case "caravanLootHelper":
				c.caravanLootHelperConfig = new CaravanLootHelperConfig();
				break;
			case "upgradeHelper":
				c.upgradeHelperConfig = new UpgradeHelperConfig(bXmlNode);
				break;
			case "heroContainHelper":
				c.heroContainConfig = new HeroContainConfig(bXmlNode);
				break;
			case "roadUpgradeHelper":
				c.roadUpgradeHelperConfig = new RoadUpgradeHelperConfig();
				break;
			case "buildingHelper":
				c.buildingHelperConfig = new BuildingHelperConfig(bXmlNode);
				break;
			case "townHallHelper":
				c.townHallHelperConfig = new TownHallHelperConfig();
				break;
			case "resourceContainerHelper":
				c.resourceContainerHelperConfig = new ResourceContainerHelperConfig(bXmlNode);
				break;
			case "tradeGoodContainerHelper":
				c.tradeGoodContainerHelperConfig = new TradeGoodContainerHelperConfig();
				break;
			case "cannonHelper":
				c.cannonHelperConfig = new CannonHelperConfig(bXmlNode);
				break;
			case "doDamageAoEHelper":
				c.doDamageAoEHelperConfig = new DoDamageAoEHelperConfig(bXmlNode);
				break;
			case "rotatingShooterHelper":
				c.rotatingShooterHelperConfig = new RotatingShooterHelperConfig();
				break;
			case "ageDisplayHelper":
				c.ageDisplayHelperConfig = new AgeDisplayHelperConfig(bXmlNode);
				break;
			case "citizenHelper":
				c.citizenHelperConfig = new CitizenHelperConfig(bXmlNode);
				break;
			case "debrisHelper":
				c.debrisHelperConfig = new DebrisHelperConfig(bXmlNode);
				break;
			case "decorationHelper":
				c.decorationHelperConfig = new DecorationHelperConfig();
				break;
			case "garrisonedHelper":
				c.garrisonedDefenderHelperConfig = new GarrisonedDefenderHelperConfig(bXmlNode);
				break;
			case "expansionHelper":
				c.expansionHelperConfig = new ExpansionHelperConfig();
				break;
			case "summonHelper":
				c.summonHelperConfig = new SummonAnimalsHelperConfig();
				break;
			case "summonBoxHelper":
				c.summonBoxHelperConfig = new SummonBoxHelperConfig();
				break;
			case "goldMineHelper":
				c.goldMineHelperConfig = new GoldMineHelperConfig(bXmlNode);
				break;
			case "goodyHutHelper":
				c.goodyHutHelperConfig = new GoodyHutHelperConfig(bXmlNode);
				break;
			case "goodyCampHelper":
				c.goodyCampHelperConfig = new GoodyCampHelperConfig(bXmlNode);
				break;
			case "huntableHelper":
				c.huntableHelperConfig = new HuntableHelperConfig(bXmlNode);
				break;
			case "wonderHelper":
				c.wonderHelperConfig = new WonderHelperConfig(bXmlNode);
				break;
			case "trapHelper":
				c.trapHelperConfig = new TrapHelperConfig(bXmlNode);
				break;
			case "freeMercenariesHelper":
				c.freeMercenariesHelperConfig = new FreeMercenariesHelperConfig(bXmlNode);
				break;
			case "slowHelper":
				c.slowHelperConfig = new SlowHelperConfig(bXmlNode);
				break;
			case "troopHelper":
				c.troopHelperConfig = new TroopHelperConfig(bXmlNode);
				break;
			case "testHelper":
				c.testHelperConfig = new TestHelperConfig(bXmlNode);
				break;
			case "armoryHelper":
				c.armoryHelperConfig = new ArmoryHelperConfig(bXmlNode);
				break;
			case "wallHelper":
				c.wallHelperConfig = new WallHelperConfig();
				break;
			case "gateHelper":
				c.gateHelperConfig = new GateHelperConfig();
				break;
			case "troopContainerHelper":
				c.troopContainerHelperConfig = new TroopContainerHelperConfig();
				break;
			case "terraCottaCampHelper":
				c.terraCottaCampHelperConfig = new TerraCottaCampHelperConfig();
				break;
			case "troopCampHelper":
				c.troopCampHelperConfig = new TroopCampHelperConfig();
				break;
			case "healthBarHelper":
				c.healthBarHelperConfig = new HealthBarHelperConfig();
				break;
			case "ammoBarHelper":
				c.ammoBarHelperConfig = new AmmoBarHelperConfig();
				break;
			case "entityColorHelper":
				c.entityColorHelperConfig = new EntityColorHelperConfig();
				break;
			case "replaceOnBuiltHelper":
				c.replaceOnBuiltHelperConfig = new ReplaceOnBuiltHelperConfig(bXmlNode);
				break;
			case "multidropHelper":
				c.multidropHelperConfig = new MultidropHelperConfig();
				break;
			case "draggablePurchaseHelper":
				c.draggablePurchaseHelperConfig = new DraggablePurchaseHelperConfig();
				break;
			case "draggablePlacementHelper":
				c.draggablePlacementHelperConfig = new DraggablePlacementHelperConfig();
				break;
			case "stashableHelper":
				c.stashableHelperConfig = new StashableHelperConfig();
				break;
			case "expandSelectionHelper":
				c.expandSelectionHelperConfig = new ExpandSelectionHelperConfig();
				break;
			case "emissaryHelper":
				c.emissaryHelperConfig = new EmissaryHelperConfig(bXmlNode);
				break;
			case "emissaryGuardHelper":
				c.emissaryGuardHelperConfig = new EmissaryGuardHelperConfig();
				break;
			case "displayCollectionHelper":
				c.displayCollectionHelperConfig = new DisplayCollectionHelperConfig(bXmlNode);
				break;
			case "expansionDisplayHelper":
				c.expansionDisplayHelperConfig = new ExpansionDisplayHelperConfig();
				break;
			case "tendHelper":
				c.tendHelperConfig = new TendHelperConfig();
				break;
			case "boostHelper":
				c.boostHelperConfig = new BoostHelperConfig(bXmlNode);
				break;
			case "powerPlantHelper":
				c.powerPlantHelperConfig = new PowerPlantHelperConfig(bXmlNode);
				break;
			case "activationHelper":
				c.activationHelperConfig = new ActivationHelperConfig(bXmlNode);
				break;
			case "ftueHelper":
				c.ftueHelperConfig = new FtueHelperConfig(bXmlNode);
				break;
			case "roadLootHelper":
				c.roadLootHelperConfig = new RoadLootHelperConfig();
				break;
			case "vaultHelper":
				c.vaultHelperConfig = new VaultHelperConfig();
				break;
			case "shipmentHelper":
				c.shipmentHelperConfig = new ShipmentHelperConfig(bXmlNode);
				break;
			case "allianceGateHelper":
				c.allianceGateHelperConfig = new AllianceGateHelperConfig();
				break;
			case "worldWarLootHelper":
				c.worldWarLootHelperConfig = new WorldWarLootHelperConfig();
				break;
			case "worldWarPlanHelper":
				c.worldWarPlanHelperConfig = new WorldWarPlanHelperConfig();
				break;
			case "generalHelper":
				c.generalHelperConfig = new GeneralHelperConfig(bXmlNode);
				break;
			case "spellMarkerHelper":
				c.spellMarkerHelperConfig = new SpellMarkerHelperConfig();
				break;
			case "donatedDefendersHelper":
				c.donatedDefendersHelperConfig = new DonatedDefendersHelperConfig(bXmlNode);
				break;
			case "nextHelper":
				c.nextHelperConfig = new NextHelperConfig(bXmlNode);
				break;
			case "healHelper":
				c.healHelperConfig = new HealHelperConfig();
				break;
			case "damageHelper":
				c.damageHelperConfig = new DamageHelperConfig();
				break;
			case "hiddenObjectHelper":
				c.hiddenObjectHelperConfig = new HiddenObjectHelperConfig();
				break;
			case "mongolGeneralHelper":
				c.mongolGeneralHelperConfig = new MongolGeneralHelperConfig(bXmlNode);
				break;
			case "troopZoneHelper":
				c.troopZoneHelperConfig = new TroopZoneHelperConfig(bXmlNode);
				break;
			case "treatyHelper":
				c.treatyHelperConfig = new TreatyHelperConfig(bXmlNode);
				break;
			case "partisanHelper":
				c.partisanHelperConfig = new PartisanHelperConfig(bXmlNode);
				break;
			case "ninjaCampHelper":
				c.ninjaCampHelperConfig = new NinjaCampHelperConfig(bXmlNode);
				break;
			case "eventBuildingHelper":
				c.eventBuildingHelperConfig = new EventBuildingHelperConfig();
				break;
			case "eventGeneralBuildingHelper":
				c.eventGeneralBuildingHelperConfig = new EventGeneralBuildingHelperConfig(bXmlNode);
				break;
			case "eventPresentWorkshopHelper":
				c.eventPresentWorkshopHelperConfig = new EventPresentWorkshopHelperConfig(bXmlNode);
				break;
			case "eventSpellFactoryHelper":
				c.eventSpellFactoryHelperConfig = new EventSpellFactoryHelperConfig(bXmlNode);
				break;
			case "eventDonateBuildingHelper":
				c.eventDonateBuildingHelperConfig = new EventDonateBuildingHelperConfig(bXmlNode);
				break;
			case "leagueBoatHelper":
				c.leagueBoatHelperConfig = new LeagueBoatHelperConfig();
				break;
			case "leagueDockHelper":
				c.leagueDockHelperConfig = new LeagueDockHelperConfig();
				break;
			case "technologyHelper":
				c.technologyHelperConfig = new TechnologyHelperConfig();
				break;
			}
		}
		// Runs after the loop so that the upgrade helper is found wherever its element appears.
		// Without a level 1 upgrade config, marketDataHelperConfig stays null, and the
		// market-based build time, cost and citizen count fall back to their defaults.
		if (c.upgradeHelperConfig != null && c.upgradeHelperConfig.TryGetUpgradeConfigLevel(1, out var uc))
		{
			c.InitMarketDataHelper(uc);
		}
	}

	/// <summary>
	/// Replaces any existing market data helper with a new one configured from the given upgrade
	/// level.
	/// </summary>
	public void InitMarketDataHelper(UpgradeConfig uc)
	{
		marketDataHelperConfig = new MarketDataHelperConfig();
		marketDataHelperConfig.SetConfig(uc);
	}

	/// <summary>
	/// True only when a purchased resource helper exists and has its fillResource flag set.
	/// </summary>
	public bool IsFillResource()
	{
		return purchasedResourceHelperConfig != null && purchasedResourceHelperConfig.fillResource;
	}
}
