/*
 * Gives EntityController its creation-time setup, its loot and marker initializers, a few
 * instant-completion actions, cache resets and a set of yes/no state queries. InitOnceOnCreateNew
 * loads the entity's config by id and creates one helper object for each config section that is
 * present. It then runs the one-time setup of selected helpers in a fixed order and finishes by
 * preparing range graphics. Nearly every other method forwards to one helper field, and does
 * nothing or returns false when that helper was never created. Every public method first checks
 * its matching __Hitfix0_ delegate; if that delegate is set, the call goes to it and the body is
 * skipped.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class EntityController : MonoBehaviour
{
    /// <summary>
    /// Either loot helper, both or neither may exist. The caravan argument goes only to the caravan
    /// loot helper, because the road loot helper's InitLoot takes no argument.
    /// </summary>
    public void InitLoot(EntityController caravan) {
		// Casting to object compares the delegate reference directly and ignores any overloaded ==
		// operator. A non-null delegate receives this instance plus the original arguments and
		// replaces the whole method body.
		if ((object)__Hitfix0_InitLoot != null) {
			__Hitfix0_InitLoot(this, caravan);
			return;
		};
		if (m_caravanLoot != null)
		{
			m_caravanLoot.InitLoot(caravan);
		}
		if (m_roadLoot != null)
		{
			m_roadLoot.InitLoot();
		}
	}

    /// <summary>
    /// Each of the three container methods routes the amount to the resource container helper for
    /// one resource kind. If the entity has no such helper, the amount is dropped without any
    /// error.
    /// </summary>
    public void InitLootableContainerFood(int amount)
    {
		if ((object)__Hitfix0_InitLootableContainerFood != null) {
			__Hitfix0_InitLootableContainerFood(this, amount);
			return;
		};
		if (m_resourceContainer != null)
		{
			m_resourceContainer.InitLootableFood(amount);
		}
	}

    /// <summary>
    /// Same routing as the food variant, but for gold.
    /// </summary>
    public void InitLootableContainerGold(int amount)
    {
		if ((object)__Hitfix0_InitLootableContainerGold != null) {
			__Hitfix0_InitLootableContainerGold(this, amount);
			return;
		};
		if (m_resourceContainer != null)
		{
			m_resourceContainer.InitLootableGold(amount);
		}
	}

    /// <summary>
    /// Same routing as the food variant, but for oil.
    /// </summary>
    public void InitLootableContainerOil(int amount)
    {
		if ((object)__Hitfix0_InitLootableContainerOil != null) {
			__Hitfix0_InitLootableContainerOil(this, amount);
			return;
		};
		if (m_resourceContainer != null)
		{
			m_resourceContainer.InitLootableOil(amount);
		}
	}

    /// <summary>
    /// The generator variants mirror the container ones but feed the harvest helper. An entity that
    /// has both helpers is only affected by whichever family of method the caller chooses.
    /// </summary>
    public void InitLootableGeneratorFood(int amount)
    {
		if ((object)__Hitfix0_InitLootableGeneratorFood != null) {
			__Hitfix0_InitLootableGeneratorFood(this, amount);
			return;
		};
		if (m_harvest != null)
		{
			m_harvest.InitLootableFood(amount);
		}
	}

    /// <summary>
    /// Harvest-helper counterpart of InitLootableContainerGold; it is a no-op without a harvest
    /// helper.
    /// </summary>
    public void InitLootableGeneratorGold(int amount)
    {
		if ((object)__Hitfix0_InitLootableGeneratorGold != null) {
			__Hitfix0_InitLootableGeneratorGold(this, amount);
			return;
		};
		if (m_harvest != null)
		{
			m_harvest.InitLootableGold(amount);
		}
	}

    /// <summary>
    /// Harvest-helper counterpart of InitLootableContainerOil; it is a no-op without a harvest
    /// helper.
    /// </summary>
    public void InitLootableGeneratorOil(int amount)
    {
		if ((object)__Hitfix0_InitLootableGeneratorOil != null) {
			__Hitfix0_InitLootableGeneratorOil(this, amount);
			return;
		};
		if (m_harvest != null)
		{
			m_harvest.InitLootableOil(amount);
		}
	}

    /// <summary>
    /// The trade-good key is handed unchanged to the trade-good container helper, which only exists
    /// when its config section was present at creation.
    /// </summary>
    public void InitLootableTradeGoodContainer(TagEnum key)
    {
		if ((object)__Hitfix0_InitLootableTradeGoodContainer != null) {
			__Hitfix0_InitLootableTradeGoodContainer(this, key);
			return;
		};
		if (m_tradeGoodContainer != null)
		{
			m_tradeGoodContainer.InitLootableTradeGoodContainer(key);
		}
	}

    /// <summary>
    /// All marker settings pass through unchanged to the spell marker helper. parent stays null
    /// unless the caller supplies one.
    /// </summary>
    public void InitMarker(TagEnum type, int amount, double duration, double pulse, float range, bool attacker, EntityController parent = null)
    {
		if ((object)__Hitfix0_InitMarker != null) {
			__Hitfix0_InitMarker(this, type, amount, duration, pulse, range, attacker, parent);
			return;
		};
		if (m_spellMarker != null)
		{
			m_spellMarker.InitMarker(type, amount, duration, pulse, range, attacker, parent);
		}
	}

    /// <summary>
    /// Every helper is built with new on each call. A repeated call would therefore replace each
    /// helper whose config section exists, while fields whose section is missing keep whatever they
    /// already held.
    /// </summary>
    public void InitOnceOnCreateNew(TagEnum entityId)
    {
		if ((object)__Hitfix0_InitOnceOnCreateNew != null) {
			__Hitfix0_InitOnceOnCreateNew(this, entityId);
			return;
		};
		// c has to be assigned before anything else, because every helper-creation step below
		// tests one of its config sections.
		this.entityId = entityId;
        c = EntityConfig.Get(entityId);
		// The GameObject is renamed to the enum member name of the id, so scene objects are
		// labelled by entity type.
		name = entityId.ToString();

        // The Overlay setup has no config check, so the GameObject is expected to carry an Overlay
        // component. The same component is cached in m_overlay a few lines below.
        GetComponent<Overlay>().InitOnceOnCreateNew(this);

        // display and isobody stay null when their config sections are missing. The final
        // SetSelectMode call checks display for null for this reason.
        if(c.displayConfig != null)
        {
            display = GetComponent<Display>();
            display.InitOnceOnCreateNew(this);
        }

		if (c.isoBodyConfig != null) {
			isobody = GetComponent<IsoBody>();
			isobody.InitOnceOnCreateNew(this);

			// A gate control helper is created only for entities that have an iso body and for
			// which Moves() returns true. Moves() is evaluated after the iso body has been
			// initialized.
			if (Moves()) {
				m_gateControlHelper = new GateControlHelper(this);
			}
		}

		// m_tag stays null for entities whose config has no tag section.
		if (c.tagConfig != null) m_tag = new Tag(this);

		m_selectedInfo = new SelectedInfoHelper(this); // should not be null since most,if not all, entities become selectable sometime during the game
		m_groupChild = new GroupChild(); // should not be null since although no entities have this from JSON, we need it to set favorites for our custom expandSelections
        m_overlay = GetComponent<Overlay>();
        // Current stats and maximum stats live in separate holders, both created fresh here.
        m_stats = new StatsHelper2();
        m_maxStats = new StatsHelper2();
		// Starts with an empty list of tracked particle effect tags.
		m_particleEffectsTracking = new List<TagEnum>();
		m_isAirUnit = HasTag(TagEnum.air_unit); // this should be invalidated when armory adds an armored transport, and whenever armory removes one

		// From here on, each helper field is filled only when its config section exists. A null
		// helper field therefore means the entity lacks that feature, and the rest of this class
		// relies on those null checks.
		if (c.graveStoneHelperConfig != null) m_gravestone = new GravestoneHelper(this); // attached to burial spells
		if (c.tollCollectorHelperConfig != null) m_tollCollector = new TollCollectorHelper(this); // attached to tolls
		if (c.donatedTroopsMarkerHelperConfig != null) m_donatedTroopsMarker = new DonatedTroopsMarkerHelper(this); // attached to donated armies
		if (c.mercenaryArmyMarkerHelperConfig != null) m_mercenaryArmyMarker = new MercenaryArmyMarkerHelper(this); // attached to TKE mercenaries
		if (c.terraCottaArmyMarkerHelperConfig != null) m_terraCottaArmyMarker = new TerraCottaArmyMarkerHelper(this); // attached to TKE terracotta armies

		if (c.summonArmyMarkerHelperConfig != null) m_summonArmyMarker = new SummonArmyMarkerHelper(this);
		if (c.reinforcementHelperConfig != null) m_reinforcements = new ReinforcementHelper(this); // attached to daily spell, troop containers and Flood_waves
		if (c.huntableSpawnerHelperConfig != null) m_huntableSpawner = new HuntableSpawnerHelper(this); // attached to boar_spawner and goody_hut
		if (c.debrisSpawnerHelperConfig != null) m_debrisSpawner = new DebrisSpawnerHelper(this);
		if (c.goodySpawnerHelperConfig != null) m_goodySpawner = new GoodySpawnerHelper(this);
		if (c.nationSelecterHelperConfig != null) m_nationSelecter = new NationSelecterHelper(this); // attached to equinox and goody_hut
		if (c.defenderFactoryHelperConfig != null) m_defenderFactory = new DefenderFactoryHelper(this);
		if (c.testHelperConfig != null) m_testHelper = new TestHelper(this); // isn't attached to anything
		if (c.groupHelperConfig != null) m_group = new GroupHelper(this);
		if (c.tradeHelperConfig != null) m_trade = new TradeHelper(this);
		if (c.faunaHelperConfig != null) m_fauna = new FaunaHelper(this);
		if (c.purchasedResourceHelperConfig != null) m_purchasedResource = new PurchasedResourceHelper(this); // attached to buy_resource
		if (c.purchasedCollectibleHelperConfig != null) m_purchasedCollectible = new PurchasedCollectibleHelper(this);
		if (c.specialDealHelperConfig != null) m_specialDeal = new SpecialDealHelper(this);
		if (c.tilesetHelperConfig != null) m_tileset = new TilesetHelper(this);
		if (c.gatherableHelperConfig != null) m_gatherable = new GatherableHelper(this);
		if (c.descriptionHelperConfig != null) m_description = new DescriptionHelper(this);
		if (c.uiStyleHelperConfig != null) m_uiStyleHelper = new UIStyleHelper(this);

		if (c.troopFactoryHelperConfig != null) m_troopFactory = new TroopFactoryHelper(this);
		if (c.spellFactoryHelperConfig != null) m_spellFactory = new SpellFactoryHelper(this);
		if (c.spellResearchHelperConfig != null) m_spellResearch = new SpellResearchHelper(this);

		if (c.roadHelperConfig != null) m_road = new RoadHelper(this);
		if (c.tollHelperConfig != null) m_toll = new TollHelper(this);
		if (c.libraryHelperConfig != null) m_library = new LibraryHelper(this);
		if (c.harvestHelperConfig != null) m_harvest = new HarvestHelper(this);
		if (c.citizenHomeHelperConfig != null) m_citizenHome = new CitizenHomeHelper(this);
		if (c.caravanHelperConfig != null) m_caravan = new CaravanHelper(this);
		if (c.caravanLootHelperConfig != null) m_caravanLoot = new CaravanLootHelper(this);
		if (c.upgradeHelperConfig != null) m_upgrade = new UpgradeHelper(this);
		if (c.heroContainConfig != null) m_heroContainHelper = new HeroContainHelper(this);
		if (c.roadUpgradeHelperConfig != null) m_roadUpgrade = new RoadUpgradeHelper(this);
		if (c.buildingHelperConfig != null) m_building = new BuildingHelper(this);
		if (c.townHallHelperConfig != null) m_townHall = new TownHallHelper(this);
		if (c.resourceContainerHelperConfig != null) m_resourceContainer = new ResourceContainerHelper(this);
        if (c.tradeGoodContainerHelperConfig != null) m_tradeGoodContainer = new TradeGoodContainerHelper(this);
		if (c.cannonHelperConfig != null) m_cannon = new CannonHelper(this);
		if (c.doDamageAoEHelperConfig != null) m_doDamageAoE = new DoDamageAoEHelper(this);
		if (c.rotatingShooterHelperConfig != null) m_rotatingShooter = new RotatingShooterHelper(this); //this works together with cannon and doDamageAoe it is not alone, order is important!!(call order in entity ctlr too!!)
		if (c.ageDisplayHelperConfig != null) m_ageDisplay = new AgeDisplayHelper(this);
		if (c.citizenHelperConfig != null) m_citizen = new CitizenHelper(this);
		if (c.debrisHelperConfig != null) m_debris = new DebrisHelper(this);
		if (c.decorationHelperConfig != null) m_decoration = new DecorationHelper(this);
		if (c.garrisonedDefenderHelperConfig != null) m_garrisonedDefender = new GarrisonedDefenderHelper(this);
		if (c.expansionHelperConfig != null) m_expansion = new ExpansionHelper(this);
		if (c.summonHelperConfig != null) m_summon = new SummonAnimalsHelper(this);
		if (c.summonBoxHelperConfig != null) m_summonBox = new SummonBoxHelper(this);
		if (c.goldMineHelperConfig != null) m_goldMine = new GoldMineHelper(this);
		if (c.goodyHutHelperConfig != null) m_goodyHut = new GoodyHutHelper(this);
		if (c.goodyCampHelperConfig != null) m_goodyCamp = new GoodyCampHelper(this);
		if (c.huntableHelperConfig != null) m_huntable = new HuntableHelper(this);
		if (c.wonderHelperConfig != null) m_wonder = new WonderHelper(this);
		if (c.trapHelperConfig != null) m_trap = new TrapHelper(this);
		if (c.freeMercenariesHelperConfig != null) m_freeMercenaries = new FreeMercenariesHelper(this);
		if (c.slowHelperConfig != null) m_slow = new SlowHelper(this);
		if (c.troopHelperConfig != null) m_troop = new TroopHelper(this);
		if (c.armoryHelperConfig != null) m_armory = new ArmoryHelper(this);
		if (c.wallHelperConfig != null) m_wall = new WallHelper(this);
		if (c.gateHelperConfig != null) m_gate = new GateHelper(this);
		if (c.troopContainerHelperConfig != null) m_troopContainer = new TroopContainerHelper(this);
		if (c.terraCottaCampHelperConfig != null) m_terraCottaCamp = new TerraCottaCampModel(this);
		if (c.troopCampHelperConfig != null) m_troopCamp = new TroopCampHelper(this);

		if (c.healthBarHelperConfig != null) m_healthBar = new HealthBarHelper(this);
		if (c.ammoBarHelperConfig != null) m_ammoBar = new AmmoBarHelper(this);
		if (c.entityColorHelperConfig != null) m_entityColor = new EntityColorHelper(this);
		if (c.replaceOnBuiltHelperConfig != null) m_replaceOnBuilt = new ReplaceOnBuiltHelper(this);
		if (c.multidropHelperConfig != null) m_multidrop = new MultidropHelper(this);
		if (c.draggablePurchaseHelperConfig != null) m_draggablePurchase = new DraggablePurchaseHelper(this);
		if (c.draggablePlacementHelperConfig != null) m_draggablePlacement = new DraggablePlacementHelper(this);
		if (c.stashableHelperConfig != null) m_stashable = new StashableHelper(this);
		if (c.expandSelectionHelperConfig != null) m_expandSelection = new ExpandSelectionHelper(this);
		if (c.emissaryHelperConfig != null) m_emissary = new EmissaryHelper(this);
		if (c.emissaryGuardHelperConfig != null) m_emissaryGuard = new EmissaryGuardHelper(this);
		if (c.tendHelperConfig != null) m_tend = new TendHelper(this);
		if (c.boostHelperConfig != null) m_boost = new BoostHelper(this);
		if (c.powerPlantHelperConfig != null) m_powerPlant = new PowerPlantHelper(this);
		if (c.activationHelperConfig != null) m_activation = new ActivationHelper(this);
		if (c.ftueHelperConfig != null) m_ftue = new FTUEHelper(this);
		// This is the only helper in the config-driven block that is built without a reference to
		// this entity.
		if (c.roadLootHelperConfig != null) m_roadLoot = new RoadLootHelper();
		if (c.vaultHelperConfig != null) m_vault = new VaultHelper(this); // used by Vault and Bank
		if (c.shipmentHelperConfig != null) m_shipment = new ShipmentHelper(this);
		if (c.allianceGateHelperConfig != null) m_allianceGate = new AllianceGateHelper(this);
		if (c.worldWarLootHelperConfig != null) m_worldWarLoot = new WorldWarLootHelper(this);

        if ( c.generalHelperConfig != null ) m_general = new GeneralHelper( this );
        if ( c.spellMarkerHelperConfig != null ) m_spellMarker = new SpellMarkerHelper( this );
		if ( c.donatedDefendersHelperConfig != null) m_donatedDefenders = new DonatedDefendersHelper( this );
        if ( c.nextHelperConfig != null ) m_next = new NextHelper( this );

        if( c.healHelperConfig != null ) m_heal = new HealHelper( this );
        if( c.damageHelperConfig != null ) m_damage = new DamageHelper( this );
	    if( c.expansionDisplayHelperConfig != null ) m_expansionDisplay = new ExpansionDisplayHelper( this );
	    if( c.leagueBoatHelperConfig != null ) m_leagueBoat = new LeagueBoatHelper( this );
	    if( c.leagueDockHelperConfig != null ) m_leagueDock = new LeagueDockHelper( this );
		if (c.hiddenObjectHelperConfig != null) m_hiddenObject = new HiddenObjectHelper(this);
		if (c.mongolGeneralHelperConfig != null) m_mongolGeneral = new MongolGeneralHelper(this);

		if (c.troopZoneHelperConfig != null) m_troopZone = new TroopZoneHelper(this);
		if(c.treatyHelperConfig != null) m_treaty = new TreatyHelper( this );
	    if(c.partisanHelperConfig != null) m_partisan = new PartisanHelper( this );
	    if(c.worldWarPlanHelperConfig != null) m_worldWarPlan = new WorldWarPlanHelper( this );
	    if( c.ninjaCampHelperConfig != null ) m_ninjaCamp = new NinjaCampHelper( this );
		if (c.eventBuildingHelperConfig != null) m_eventBuilding = new EventBuildingHelper(this);
		if (c.eventGeneralBuildingHelperConfig != null) m_eventGeneralBuilding = new EventGeneralBuildingHelper(this);
		if (c.eventPresentWorkshopHelperConfig != null) m_eventPresentWorkshop = new EventPresentWorkshopHelper(this);
		if (c.eventSpellFactoryHelperConfig != null) m_eventSpellFactory = new EventSpellFactoryHelper(this);
		if (c.eventDonateBuildingHelperConfig != null) m_eventDonateBuilding = new EventDonateBuildingHelper(this);

		// Construction and setup happen in two phases: every helper object above already exists
		// before any helper's InitOnceOnCreateNew runs. Those setup calls then run in the order
		// written here, starting with technology. Helpers not listed, such as the tag or road
		// helpers, get no setup call from this method.
		if ( c.technologyHelperConfig != null ) m_technology = new TechnologyHelper( this );
		if ( m_technology != null ) m_technology.InitOnceOnCreateNew();
		if ( m_armory != null ) m_armory.InitOnceOnCreateNew();
		if ( m_troop != null ) m_troop.InitOnceOnCreateNew();
		if ( m_cannon != null ) m_cannon.InitOnceOnCreateNew();
		if ( m_upgrade != null ) m_upgrade.InitOnceOnCreateNew();
		if ( m_building != null ) m_building.InitOnceOnCreateNew();
		if ( m_caravan != null ) m_caravan.InitOnceOnCreateNew();
		if ( m_citizen != null ) m_citizen.InitOnceOnCreateNew();
		if ( m_debris != null ) m_debris.InitOnceOnCreateNew();
		if ( m_goldMine != null ) m_goldMine.InitOnceOnCreateNew();
		if ( m_goodyHut != null ) m_goodyHut.InitOnceOnCreateNew();
		if ( m_goodyCamp != null ) m_goodyCamp.InitOnceOnCreateNew();
		if ( m_trap != null ) m_trap.InitOnceOnCreateNew();
		if ( m_slow != null ) m_slow.InitOnceOnCreateNew();
		if ( m_freeMercenaries != null ) m_freeMercenaries.InitOnceOnCreateNew();
		if ( m_library != null ) m_library.InitOnceOnCreateNew();
		if ( m_troopFactory != null ) m_troopFactory.InitOnceOnCreateNew();
		if ( m_spellFactory != null ) m_spellFactory.InitOnceOnCreateNew();
		if ( m_gatherable != null ) m_gatherable.InitOnceOnCreateNew();
		if ( m_fauna != null ) m_fauna.InitOnceOnCreateNew();
		if ( m_defenderFactory != null ) m_defenderFactory.InitOnceOnCreateNew();
		if ( m_nationSelecter != null ) m_nationSelecter.InitOnceOnCreateNew();
		if ( m_replaceOnBuilt != null ) m_replaceOnBuilt.InitOnceOnCreateNew();

		if ( m_huntable != null ) m_huntable.InitOnceOnCreateNew();
		if ( m_expansion != null ) m_expansion.InitOnceOnCreateNew();
		if ( m_summon != null ) m_summon.InitOnceOnCreateNew();
		if ( m_summonBox != null ) m_summonBox.InitOnceOnCreateNew();
		if ( m_wonder != null ) m_wonder.InitOnceOnCreateNew();
        if ( m_rotatingShooter != null ) m_rotatingShooter.InitOnceOnCreateNew();
        if ( m_trade != null ) m_trade.InitOnceOnCreateNew();
		if ( m_resourceContainer != null ) m_resourceContainer.InitOnceOnCreateNew();
		if ( m_emissary != null ) m_emissary.InitOnceOnCreateNew();
		if ( m_emissaryGuard != null ) m_emissaryGuard.InitOnceOnCreateNew();
        if ( m_spellResearch != null ) m_spellResearch.InitOnceOnCreateNew();
        if ( m_boost != null ) m_boost.InitOnceOnCreateNew();
        if ( m_harvest != null ) m_harvest.InitOnceOnCreateNew();
		if ( m_tollCollector != null ) m_tollCollector.InitOnceOnCreateNew();
		if ( m_caravanLoot != null ) m_caravanLoot.InitOnceOnCreateNew();

		if ( m_ftue != null ) m_ftue.InitOnceOnCreateNew();
		if ( m_shipment != null ) m_shipment.InitOnceOnCreateNew();

        if ( m_general != null ) m_general.InitOnceOnCreateNew();
        if ( m_spellMarker != null ) m_spellMarker.InitOnceOnCreateNew();
		if ( m_donatedDefenders != null ) m_donatedDefenders.InitOnceOnCreateNew();
        if ( m_townHall != null ) m_townHall.InitOnceOnCreateNew();
        if ( m_heal != null ) m_heal.InitOnceOnCreateNew();
        if(m_tradeGoodContainer != null) m_tradeGoodContainer.InitOnceOnCreateNew();
		if(m_mongolGeneral != null) m_mongolGeneral.InitOnceOnCreateNew();
		if(m_powerPlant != null) m_powerPlant.InitOnceOnCreateNew();
		if(m_leagueBoat != null) m_leagueBoat.InitOnceOnCreateNew();
		if(m_leagueDock != null) m_leagueDock.InitOnceOnCreateNew();
		if(m_eventGeneralBuilding != null) m_eventGeneralBuilding.InitOnceOnCreateNew();
		if(m_eventPresentWorkshop != null) m_eventPresentWorkshop.InitOnceOnCreateNew();
		if(m_eventSpellFactory != null) m_eventSpellFactory.InitOnceOnCreateNew();

		// Range radius graphics come after all helper setup, because they are prepared by the
		// cannon, defender factory, AoE, trap, slow, wonder and troop helpers.
		InitRangeRadiusGraphic();

		// Ends with the display out of select mode, so a new entity starts unselected.
		if (display != null)
			display.SetSelectMode(false);
	}

    /// <summary>
    /// m_hasInitRangeRadius makes the full graphic setup happen at most once per instance. Later
    /// calls only ask the troop helper to reset its range radius info; the other helpers are not
    /// called again.
    /// </summary>
    public void InitRangeRadiusGraphic()
    {
		if ((object)__Hitfix0_InitRangeRadiusGraphic != null) {
			__Hitfix0_InitRangeRadiusGraphic(this);
			return;
		};
		if (!m_hasInitRangeRadius) {
			m_hasInitRangeRadius = true;
			if ( m_cannon != null ) m_cannon.InitRangeRadiusGraphic();
			if ( m_defenderFactory != null ) m_defenderFactory.InitRangeRadiusGraphic();
            if ( m_doDamageAoE != null ) m_doDamageAoE.InitRangeRadiusGraphic();
            if ( m_trap != null ) m_trap.InitRangeRadiusGraphic();
            if ( m_slow != null ) m_slow.InitRangeRadiusGraphic();
            if ( m_wonder != null ) m_wonder.InitRangeRadiusGraphic();
			if ( m_troop != null ) m_troop.InitRangeRadiusGraphic();
		}
		else {
            if ( m_troop != null ) m_troop.ResetRangeRadiusInfo();
		}
	}

    /// <summary>
    /// Only wonders support instant contribution; for any other entity this does nothing.
    /// </summary>
    public void InstantContributeResources()
    {
		if ((object)__Hitfix0_InstantContributeResources != null) {
			__Hitfix0_InstantContributeResources(this);
			return;
		};
		if ( m_wonder != null )
			m_wonder.InstantContributeResources();
	}

    /// <summary>
    /// The tech config goes to the library helper; entities without a library ignore the request.
    /// </summary>
    public void InstantResearch(TechConfig tech)
    {
		if ((object)__Hitfix0_InstantResearch != null) {
			__Hitfix0_InstantResearch(this, tech);
			return;
		};
		if (m_library != null)
		{
			m_library.InstantResearch(tech);
		}
	}

    /// <summary>
    /// Without an upgrade helper there is nothing to finish, so the call is a no-op.
    /// </summary>
    public void InstantUpgrade()
    {
		if ((object)__Hitfix0_InstantUpgrade != null) {
			__Hitfix0_InstantUpgrade(this);
			return;
		};
		if (m_upgrade != null)
		{
			m_upgrade.InstantUpgrade();
		}
	}

    /// <summary>
    /// When both helpers exist, both receive the replace call, the wonder first and the upgrade
    /// helper second.
    /// </summary>
    public void InstantWonderReplace()
    {
		if ((object)__Hitfix0_InstantWonderReplace != null) {
			__Hitfix0_InstantWonderReplace(this);
			return;
		};
		if ( m_wonder != null )
			m_wonder.InstantWonderReplace();
		if (m_upgrade != null)
		{
			m_upgrade.InstantWonderReplace();
		}
	}

    /// <summary>
    /// Clears the cached artset by setting it back to TagEnum.NULL.
    /// </summary>
    public void InvalidateCachedArtset()
    {
		if ((object)__Hitfix0_InvalidateCachedArtset != null) {
			__Hitfix0_InvalidateCachedArtset(this);
			return;
		};
		m_cachedArtset = TagEnum.NULL;
	}

    /// <summary>
    /// Resets this entity's artset cache first, then the upgrade helper's caches if that helper
    /// exists.
    /// </summary>
    public void InvalidateCaches()
    {
		if ((object)__Hitfix0_InvalidateCaches != null) {
			__Hitfix0_InvalidateCaches(this);
			return;
		};
		InvalidateCachedArtset();
        if (m_upgrade != null) m_upgrade.InvalidateCaches();
    }

    /// <summary>
    /// The layout number and world-war flag are passed unchanged to the iso body.
    /// </summary>
    public void InvalidateLayout(int layout, bool isToWorldWar = false)
    {
		if ((object)__Hitfix0_InvalidateLayout != null) {
			__Hitfix0_InvalidateLayout(this, layout, isToWorldWar);
			return;
		};
		isobody.InvalidateLayout( layout, isToWorldWar );
	}

    /// <summary>
    /// Only an armory can classify a type as an aircraft, so entities without one report false for
    /// every type.
    /// </summary>
    public bool IsAircraft(TagEnum type)
    {
		if ((object)__Hitfix0_IsAircraft != null) {
			return __Hitfix0_IsAircraft(this, type);
		};
		return m_armory != null && m_armory.IsAircraft(type);
	}

    /// <summary>
    /// Returns the flag that InitOnceOnCreateNew cached from the air_unit tag, rather than looking
    /// the tag up again.
    /// </summary>
    public bool IsAirUnit()
    {
		if ((object)__Hitfix0_IsAirUnit != null) {
			return __Hitfix0_IsAirUnit(this);
		};
		return m_isAirUnit;
	}

    /// <summary>
    /// Owning either a defender factory or a cannon is enough; no state inside those helpers is
    /// consulted.
    /// </summary>
    public bool IsAoeSource()
    {
		if ((object)__Hitfix0_IsAoeSource != null) {
			return __Hitfix0_IsAoeSource(this);
		};
		return ( m_defenderFactory != null || m_cannon != null );
	}

    /// <summary>
    /// False for entities without a spell factory; otherwise the factory decides.
    /// </summary>
    public bool IsAtSpellCapacity()
    {
		if ((object)__Hitfix0_IsAtSpellCapacity != null) {
			return __Hitfix0_IsAtSpellCapacity(this);
		};
		return m_spellFactory != null && m_spellFactory.IsAtSpellCapacity();
	}

	/// <summary>
	/// Non-troop entities are never reported as attacking any tag.
	/// </summary>
	public bool IsAttacking(TagEnum tag)
	{
		if ((object)__Hitfix0_IsAttacking != null) {
			return __Hitfix0_IsAttacking(this, tag);
		};
		if(m_troop != null)
		{
			return m_troop.IsAttacking(tag);
		}
		return false;
	}

    /// <summary>
    /// False for entities without a troop container; otherwise the container decides.
    /// </summary>
    public bool IsAtTroopCapacity()
    {
		if ((object)__Hitfix0_IsAtTroopCapacity != null) {
			return __Hitfix0_IsAtTroopCapacity(this);
		};
		return m_troopContainer != null && m_troopContainer.IsAtTroopCapacity();
	}

    /// <summary>
    /// True only for a troop whose current target has this entity as its own current target,
    /// meaning the two are targeting each other. GetCurrentTarget is called twice on this entity,
    /// and the second result is the one that gets dereferenced.
    /// </summary>
    public bool IsBeingAttackedByTheirTarget()
    {
		if ((object)__Hitfix0_IsBeingAttackedByTheirTarget != null) {
			return __Hitfix0_IsBeingAttackedByTheirTarget(this);
		};
		return ( m_troop != null
            && GetCurrentTarget() != null
            && GetCurrentTarget().GetCurrentTarget() == this );
	}

    /// <summary>
    /// The expansion helper takes precedence over the debris helper. If both exist, only the
    /// expansion state is reported.
    /// </summary>
    public bool IsBeingCleared()
    {
		if ((object)__Hitfix0_IsBeingCleared != null) {
			return __Hitfix0_IsBeingCleared(this);
		};
		return ( m_expansion != null ? m_expansion.IsBeingCleared() : ( m_debris != null ? m_debris.IsBeingCleared() : false ) );
	}

    /// <summary>
    /// Only troops can be berserk; all other entities return false.
    /// </summary>
    public bool IsBerserk()
    {
		if ((object)__Hitfix0_IsBerserk != null) {
			return __Hitfix0_IsBerserk(this);
		};
		return m_troop != null ? m_troop.IsBerserk() : false;
	}

    /// <summary>
    /// Only entities with an expansion display can be blocked.
    /// </summary>
    public bool IsBlocked()
    {
		if ((object)__Hitfix0_IsBlocked != null) {
			return __Hitfix0_IsBlocked(this);
		};
		return m_expansionDisplay != null ? m_expansionDisplay.IsBlocked() : false;
	}

    /// <summary>
    /// The power plant takes priority: when one is present its answer is returned even if a vault
    /// also exists.
    /// </summary>
    public bool IsBoosted()
    {
		if ((object)__Hitfix0_IsBoosted != null) {
			return __Hitfix0_IsBoosted(this);
		};
		if (m_powerPlant != null) return m_powerPlant.IsBoosted();
		return m_vault != null ? m_vault.IsBoosted() : false;
    }

    /// <summary>
    /// Asks the upgrade helper directly, with no null check before the call.
    /// </summary>
    public bool IsBuilderJobComplete()
    {
		if ((object)__Hitfix0_IsBuilderJobComplete != null) {
			return __Hitfix0_IsBuilderJobComplete(this);
		};
		return m_upgrade.IsBuilderJobComplete();
	}

    /// <summary>
    /// A troop factory decides on its own. With one present, busy means its enqueued troop
    /// population is above zero, and the spell factory is never consulted. For example, 0 queued
    /// troops gives false even if the same entity has spells queued.
    /// </summary>
    public bool IsBusy()
	{
		if ((object)__Hitfix0_IsBusy != null) {
			return __Hitfix0_IsBusy(this);
		};
		if (m_troopFactory != null) {
			return m_troopFactory.GetEnqueuedTroopPopulation() > 0;
		} 

		return m_spellFactory != null && m_spellFactory.GetEnqueuedSpellCount() > 0;
	}
    
    /// <summary>
    /// True only when an expand-selection helper exists and marks this entity as a child.
    /// </summary>
    public bool IsChildInExpandSelection()
    {
		if ((object)__Hitfix0_IsChildInExpandSelection != null) {
			return __Hitfix0_IsChildInExpandSelection(this);
		};
		return m_expandSelection != null && m_expandSelection.IsChild;
	}

    /// <summary>
    /// The mere presence of the citizen-home helper counts; no state inside it is checked.
    /// </summary>
    public bool IsCitizenHome()
    {
		if ((object)__Hitfix0_IsCitizenHome != null) {
			return __Hitfix0_IsCitizenHome(this);
		};
		return m_citizenHome != null;
	}

    /// <summary>
    /// Only goody camps can be collecting.
    /// </summary>
    public bool IsCollecting()
	{
		if ((object)__Hitfix0_IsCollecting != null) {
			return __Hitfix0_IsCollecting(this);
		};
		return m_goodyCamp != null && m_goodyCamp.IsCollecting();
    }

    /// <summary>
    /// target defaults to null and is passed through unchanged to the troop helper.
    /// </summary>
    public bool IsCommandoRangedUnit(EntityController target = null)
    {
		if ((object)__Hitfix0_IsCommandoRangedUnit != null) {
			return __Hitfix0_IsCommandoRangedUnit(this, target);
		};
		return m_troop != null && m_troop.IsCommandoRangedUnit( target );
    }

    /// <summary>
    /// The upgrade helper takes precedence, and the wonder's flag is consulted only for entities
    /// without one. IsWonderConstruted below skips the upgrade helper and asks the wonder alone.
    /// </summary>
    public bool IsConstructed()
	{
		if ((object)__Hitfix0_IsConstructed != null) {
			return __Hitfix0_IsConstructed(this);
		};
		if ( m_upgrade != null )
			return m_upgrade.IsConstructed();
		
		return m_wonder != null && m_wonder.IsConstructed();
    }
	// specific only for wonder construct flag
	public bool IsWonderConstruted(){
		if((object)__Hitfix0_IsWonderConstruted != null) {
			return __Hitfix0_IsWonderConstruted(this);
		};
		return m_wonder != null && m_wonder.IsConstructed();
	}

    public bool IsDamaged()
    {
		if ((object)__Hitfix0_IsDamaged != null) {
			return __Hitfix0_IsDamaged(this);
		};
		// Both values are rounded to whole numbers before comparing, so small fractional losses do
		// not count. Health 99.6 against a maximum of 100 becomes 100 vs 100 and gives false,
		// while 99.4 becomes 99 vs 100 and gives true.
		int health = Mathf.RoundToInt( GetHealth() );
		int maxHealth = Mathf.RoundToInt( GetMaxHealth() );

		return health < maxHealth;
	}

    public bool IsDead()
	{
		if ((object)__Hitfix0_IsDead != null) {
			return __Hitfix0_IsDead(this);
		};
		// An inactive GameObject counts as dead no matter what its helpers report.
		if ( !gameObject.activeSelf )
			return true;

		// Only the first helper found in this order decides: building, troop, fauna, goody hut,
		// then caravan loot. An entity with none of them is treated as alive.
		if (m_building != null)
			return m_building.IsDead();

		if (m_troop != null)
			return m_troop.IsDead();

		if (m_fauna != null)
			return m_fauna.IsDead();

        if (m_goodyHut != null)
            return m_goodyHut.IsDead();

        if (m_caravanLoot != null)
			return m_caravanLoot.IsDead();

		return false;
	}

    public bool IsDefensiveBuilding()
    {
		if ((object)__Hitfix0_IsDefensiveBuilding != null) {
			return __Hitfix0_IsDefensiveBuilding(this);
		};
		// Decided solely by the defensive tag on the tag component.
		return GetTagComponent().HasTag(TagEnum.defensive);
	}

    public bool IsDraggablePurchase()
    {
		if ((object)__Hitfix0_IsDraggablePurchase != null) {
			return __Hitfix0_IsDraggablePurchase(this);
		};
		// Reads the config section rather than m_draggablePurchase. After InitOnceOnCreateNew both
		// reflect the same section.
		return c.draggablePurchaseHelperConfig != null;
	}

    public bool IsDragging()
    {
		if ((object)__Hitfix0_IsDragging != null) {
			return __Hitfix0_IsDragging(this);
		};
		// Only entities with a draggable-purchase helper can be dragging.
		return m_draggablePurchase != null && m_draggablePurchase.IsDragging();
	}

	public bool IsEventBuilding() {
		if ((object) __Hitfix0_IsEventBuilding != null) {
			return __Hitfix0_IsEventBuilding(this);
		};
		// Presence of the event building helper is the only test.
		return m_eventBuilding != null;
	}

    public bool IsFactory(TagEnum type) {
		if ((object)__Hitfix0_IsFactory != null) {
			return __Hitfix0_IsFactory(this, type);
		};
		// Like IsAircraft, this answer comes only from an armory; any other entity returns false
		// for every type.
		return m_armory != null && m_armory.IsFactory(type);
	}
}
