using UnityEngine;
using System.Collections.Generic;
using System;

public partial class EntityController : MonoBehaviour {
	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1       = 1422555557u;
	private const uint XOR2       = 3159782059u;

	/// <summary>
	/// Static, so one coefficient set and one per-type count table serve every EntityController.
	/// The dictionary has no initializer here, so it stays null until some code assigns it.
	/// </summary>
	public static FuzzingCoefficients countCoefficients;
	public static Dictionary<TagEnum, FuzzedInt> countByType;

	/// <summary>
	/// Static, so this one value is shared by all entities rather than kept per object.
	/// </summary>
	static private int m_awayUniqueId;

	/// <summary>
	/// Public and static: every instance reads the same counter, and any code can overwrite it.
	/// </summary>
	public static int count;
	public int initialOwnerId;
	public TagEnum entityId;
	int m_uniqueId;
	public PlayerModel pm;
	public EventMgr eventMgr;

	public bool isInAnimationInterrupt = false;
	public bool attackMode = false;
	string m_bubbleTextMessage;
	public ParticleSystem m_currentTargetSystem;

	// This bool indicates whether this object is the lightweight parent of a flying entity
	private bool m_isAirUnit;

	private EntityController m_creatingFactory;

	// Handle when killing the projectile to play KILL for each (cannonball)
	private bool m_killedAudioFlag = false;

	//Tech helpers
	protected UpgradeHelper m_upgrade;
	protected HeroContainHelper m_heroContainHelper;
	protected RoadUpgradeHelper m_roadUpgrade;
	protected BuildingHelper m_building;
	protected TownHallHelper m_townHall;
	/// <summary>
	/// m_stats and m_maxStats have the same type. GetHelper maps "StatsHelper2" to m_stats only, so
	/// m_maxStats can be reached only through this field.
	/// </summary>
	public StatsHelper2 m_stats;
	public StatsHelper2 m_maxStats;
	ResourceContainerHelper m_resourceContainer;
	TradeGoodContainerHelper m_tradeGoodContainer;
	protected CannonHelper m_cannon;
	protected DoDamageAoEHelper m_doDamageAoE;
	protected RotatingShooterHelper m_rotatingShooter;
	protected AgeDisplayHelper m_ageDisplay;
	protected CaravanHelper m_caravan;
	protected NextHelper m_next;
	protected CaravanLootHelper m_caravanLoot;
	protected CitizenHelper m_citizen;
	protected DebrisHelper m_debris;
	protected DecorationHelper m_decoration;
	protected ExpansionHelper m_expansion;
	protected SummonAnimalsHelper m_summon;
	protected SummonBoxHelper m_summonBox;
	protected GoodyHutHelper m_goodyHut;
	protected GoodyCampHelper m_goodyCamp;
	protected GoldMineHelper m_goldMine;
	protected HuntableHelper m_huntable;
	protected WonderHelper m_wonder;
	protected TrapHelper m_trap;
	protected SlowHelper m_slow;
	protected FreeMercenariesHelper m_freeMercenaries;
	protected GravestoneHelper m_gravestone;
	protected TroopHelper m_troop;
	protected ArmoryHelper m_armory;
	protected CitizenHomeHelper m_citizenHome;
	protected HarvestHelper m_harvest;
	protected LibraryHelper m_library;
	protected RoadHelper m_road;
	protected TollHelper m_toll;
	protected WallHelper m_wall;
	protected GateHelper m_gate;
	protected DescriptionHelper m_description;
	protected UIStyleHelper m_uiStyleHelper;
	protected GatherableHelper m_gatherable;
	protected PurchasedResourceHelper m_purchasedResource;
	protected PurchasedCollectibleHelper m_purchasedCollectible;
	protected SpecialDealHelper m_specialDeal;
	protected FaunaHelper m_fauna;
	protected TroopContainerHelper m_troopContainer;
	/// <summary>
	/// This slot holds a TerraCottaCampModel, not a helper, and GetHelper returns it under the
	/// model's own type name. It is separate from the "TerraCottaCampHelper" lookup.
	/// </summary>
	protected TerraCottaCampModel m_terraCottaCamp;
	protected TroopFactoryHelper m_troopFactory;
	protected SpellFactoryHelper m_spellFactory;
	protected TroopCampHelper m_troopCamp;
	protected SpellResearchHelper m_spellResearch;
	protected TradeHelper m_trade;
	protected GroupHelper m_group;
	protected DefenderFactoryHelper m_defenderFactory;
	protected TestHelper m_testHelper;
	protected GarrisonedDefenderHelper m_garrisonedDefender;
	protected NationSelecterHelper m_nationSelecter;
	protected SelectedInfoHelper m_selectedInfo;
	protected HealthBarHelper m_healthBar;
	protected AmmoBarHelper m_ammoBar;
	protected EntityColorHelper m_entityColor;
	protected ReplaceOnBuiltHelper m_replaceOnBuilt;
	protected HuntableSpawnerHelper m_huntableSpawner;
	protected DebrisSpawnerHelper m_debrisSpawner;
	protected GoodySpawnerHelper m_goodySpawner;
	protected TollCollectorHelper m_tollCollector;
	protected MultidropHelper m_multidrop;
	protected DraggablePurchaseHelper m_draggablePurchase;
	protected DraggablePlacementHelper m_draggablePlacement;
	protected StashableHelper m_stashable;
	protected ExpandSelectionHelper m_expandSelection;
	protected EmissaryHelper m_emissary;
	protected LeagueBoatHelper m_leagueBoat;
	protected LeagueDockHelper m_leagueDock;
	protected EmissaryGuardHelper m_emissaryGuard;
	protected DonatedTroopsMarkerHelper m_donatedTroopsMarker;
	protected MercenaryArmyMarkerHelper m_mercenaryArmyMarker;
	protected TerraCottaArmyMarkerHelper m_terraCottaArmyMarker;
	protected SummonArmyMarkerHelper m_summonArmyMarker;
	protected ReinforcementHelper m_reinforcements;
	protected TendHelper m_tend;
	protected BoostHelper m_boost;
	protected PowerPlantHelper m_powerPlant;
	protected ActivationHelper m_activation;
	protected TilesetHelper m_tileset;
	protected FTUEHelper m_ftue;
	protected RoadLootHelper m_roadLoot;
	protected VaultHelper m_vault;
	protected ShipmentHelper m_shipment;
	protected AllianceGateHelper m_allianceGate;
	protected GeneralHelper m_general;
	protected SpellMarkerHelper m_spellMarker;
	protected DonatedDefendersHelper m_donatedDefenders;
	protected HealHelper m_heal;
	protected DamageHelper m_damage;
	protected ExpansionDisplayHelper m_expansionDisplay;
	protected HiddenObjectHelper m_hiddenObject;
	protected MongolGeneralHelper m_mongolGeneral;
	protected TroopZoneHelper m_troopZone;
	protected TreatyHelper m_treaty;
	protected PartisanHelper m_partisan;
	protected WorldWarLootHelper m_worldWarLoot;
	protected WorldWarPlanHelper m_worldWarPlan;
	protected NinjaCampHelper m_ninjaCamp;
	protected EventBuildingHelper m_eventBuilding;
	protected EventGeneralBuildingHelper m_eventGeneralBuilding;
	protected EventPresentWorkshopHelper m_eventPresentWorkshop;
	protected EventSpellFactoryHelper m_eventSpellFactory;
	protected EventDonateBuildingHelper m_eventDonateBuilding;
	protected TechnologyHelper m_technology;

	public IsoBody isobody;
	public Display display;
	Tag m_tag;
	Overlay m_overlay;
	GroupChild m_groupChild;
	/// <summary>
	/// Static flags are shared by every entity. Setting one from any object schedules the work for
	/// all of them.
	/// </summary>
	public static bool m_scheduleMapEditorFTUE;
	public static bool m_scheduleRevolutionFTUE;

	//Shared Resource References, e.g. used for optimization.
	public EntityConfig c;

	//State Tracking Vars
	public TagEnum currentDisplayAction;

	//Particle Stuff
	List<TagEnum> m_particleEffectsTracking;

	/// This tracks the number of citizens attached to a wall.
	int m_wallAttackerCount;

	int m_towerTroopLevel;
	GateControlHelper m_gateControlHelper;

	//Nation/Age Overrides
	bool m_isNationOverriden;
	TagEnum m_nationOverride;
	bool m_isAgeOverriden;
	int m_ageOverride;
	TagEnum m_cachedArtset;
	bool m_fireBubbleText;
	bool m_buildingRegenerating;

	//Tagging
	GameObject m_targetedParticle;
	GameObject m_targetedParticleContainer;
	GameObject m_particle;

	public int debugC = 0;

	bool m_hasInitRangeRadius = false;

	//Trade good thresholds & stolen particle spam prevention
	float m_tradeGoodThreshold = 0.0f;
	float m_lastResourceStolenParticleTime;
	TagEnum m_lastResourceStolenParticleType;
	float m_amountStolenParticleCounter;

	bool m_reenableOverlay;

	/// <summary>
	/// A multicast delegate that may hold several handlers or none. It is null while empty, so
	/// check it before invoking.
	/// </summary>
	public Action<float> m_healthChangeFunc;

	/// <summary>
	/// Looks up the helper by the simple name of T. A null result means the helper is not attached;
	/// check for it rather than assume it is there.
	/// </summary>
	public T GetHelper<T>() where T : IHelper
    {
	    return (T)GetHelper(typeof(T));
	}

	/// <summary>
	/// Matches on Type.Name alone, without the namespace. A subclass or a renamed helper type finds
	/// no case and returns null, so every helper class rename must also change its string here.
	/// </summary>
	public IHelper GetHelper(System.Type t) {
		switch (t.Name) {
#if KEPT_OUT
		// Asking for the interface type itself returns m_helper, not any particular feature
		// module.
		case "IHelper":
			return m_helper;
#endif
		case "UpgradeHelper":
			return m_upgrade;
		case "RoadUpgradeHelper":
			return m_roadUpgrade;
		case "BuildingHelper":
			return m_building;
		case "TownHallHelper":
			return m_townHall;
		// Only m_stats answers this name, even though m_maxStats has the same type.
		case "StatsHelper2":
			return m_stats;
		case "ResourceContainerHelper":
			return m_resourceContainer;
		case "TradeGoodContainerHelper":
			return m_tradeGoodContainer;
		case "CannonHelper":
			return m_cannon;
		// "TankHelper" and "DoDamageAoEHelper" return the same m_doDamageAoE field. A request for
		// either name gets that one object.
		case "TankHelper":
		case "DoDamageAoEHelper":
			return m_doDamageAoE;
		case "RotatingShooterHelper":
			return m_rotatingShooter;
		case "AgeDisplayHelper":
			return m_ageDisplay;
		case "CaravanHelper":
			return m_caravan;
		case "NextHelper":
			return m_next;
		case "CaravanLootHelper":
			return m_caravanLoot;
		case "CitizenHelper":
			return m_citizen;
		case "DebrisHelper":
			return m_debris;
		case "DecorationHelper":
			return m_decoration;
		case "ExpansionHelper":
			return m_expansion;
		case "SummonAnimalsHelper":
			return m_summon;
		case "SummonBoxHelper":
			return m_summonBox;
		case "GoodyHutHelper":
			return m_goodyHut;
		case "GoodyCampHelper":
			return m_goodyCamp;
		case "GoldMineHelper":
			return m_goldMine;
		case "HuntableHelper":
			return m_huntable;
		case "WonderHelper":
			return m_wonder;
		case "TrapHelper":
			return m_trap;
		case "SlowHelper":
			return m_slow;
		case "FreeMercenariesHelper":
			return m_freeMercenaries;
		case "GravestoneHelper":
			return m_gravestone;
		case "TroopHelper":
			return m_troop;
		case "ArmoryHelper":
			return m_armory;
		case "CitizenHomeHelper":
			return m_citizenHome;
		case "HarvestHelper":
			return m_harvest;
		case "LibraryHelper":
			return m_library;
		case "RoadHelper":
			return m_road;
		case "TollHelper":
			return m_toll;
		case "WallHelper":
			return m_wall;
		case "GateHelper":
			return m_gate;
		case "DescriptionHelper":
			return m_description;
		case "UIStyleHelper":
			return m_uiStyleHelper;
		case "GatherableHelper":
			return m_gatherable;
		case "PurchasedResourceHelper":
			return m_purchasedResource;
		case "PurchasedCollectibleHelper":
			return m_purchasedCollectible;
		case "SpecialDealHelper":
			return m_specialDeal;
		case "FaunaHelper":
			return m_fauna;
		case "TroopContainerHelper":
			return m_troopContainer;
		// Keyed by the model type name, not a helper name. "TerraCottaCampHelper" further down
		// returns a different field.
		case "TerraCottaCampModel":
			return m_terraCottaCamp;
		case "TroopFactoryHelper":
			return m_troopFactory;
		case "SpellFactoryHelper":
			return m_spellFactory;
		case "TroopCampHelper":
			return m_troopCamp;
		case "SpellResearchHelper":
			return m_spellResearch;
		case "TradeHelper":
			return m_trade;
		case "GroupHelper":
			return m_group;
		case "DefenderFactoryHelper":
			return m_defenderFactory;
		case "TestHelper":
			return m_testHelper;
		case "GarrisonedDefenderHelper":
			return m_garrisonedDefender;
		case "NationSelecterHelper":
			return m_nationSelecter;
		case "SelectedInfoHelper":
			return m_selectedInfo;
		case "HealthBarHelper":
			return m_healthBar;
		case "AmmoBarHelper":
			return m_ammoBar;
		case "EntityColorHelper":
			return m_entityColor;
		case "ReplaceOnBuiltHelper":
			return m_replaceOnBuilt;
		case "HuntableSpawnerHelper":
			return m_huntableSpawner;
		case "DebrisSpawnerHelper":
			return m_debrisSpawner;
		case "GoodySpawnerHelper":
			return m_goodySpawner;
		case "TollCollectorHelper":
			return m_tollCollector;
		case "MultidropHelper":
			return m_multidrop;
		case "DraggablePurchaseHelper":
			return m_draggablePurchase;
		case "DraggablePlacementHelper":
			return m_draggablePlacement;
		case "StashableHelper":
			return m_stashable;
		case "ExpandSelectionHelper":
			return m_expandSelection;
		case "EmissaryHelper":
			return m_emissary;
		case "LeagueBoatHelper":
			return m_leagueBoat;
		case "LeagueDockHelper":
			return m_leagueDock;
		case "EmissaryGuardHelper":
			return m_emissaryGuard;
		case "DonatedTroopsMarkerHelper":
			return m_donatedTroopsMarker;
		case "MercenaryArmyMarkerHelper":
			return m_mercenaryArmyMarker;
		case "TerraCottaArmyMarkerHelper":
			return m_terraCottaArmyMarker;
		case "SummonArmyMarkerHelper":
			return m_summonArmyMarker;
		case "ReinforcementHelper":
			return m_reinforcements;
		case "TendHelper":
			return m_tend;
		case "BoostHelper":
			return m_boost;
		case "PowerPlantHelper":
			return m_powerPlant;
		case "ActivationHelper":
			return m_activation;
		case "TilesetHelper":
			return m_tileset;
		case "FTUEHelper":
			return m_ftue;
		case "RoadLootHelper":
			return m_roadLoot;
		case "VaultHelper":
			return m_vault;
		case "ShipmentHelper":
			return m_shipment;
		case "AllianceGateHelper":
			return m_allianceGate;
		case "GeneralHelper":
			return m_general;
		case "SpellMarkerHelper":
			return m_spellMarker;
		case "DonatedDefendersHelper":
			return m_donatedDefenders;
		case "HealHelper":
			return m_heal;
		case "DamageHelper":
			return m_damage;
		case "ExpansionDisplayHelper":
			return m_expansionDisplay;
		case "HiddenObjectHelper":
			return m_hiddenObject;
		case "MongolGeneralHelper":
			return m_mongolGeneral;
		case "TroopZoneHelper":
			return m_troopZone;
		case "TreatyHelper":
			return m_treaty;
		case "PartisanHelper":
			return m_partisan;
		case "WorldWarLootHelper":
			return m_worldWarLoot;
		case "WorldWarPlanHelper":
			return m_worldWarPlan;
		case "NinjaCampHelper":
			return m_ninjaCamp;
		case "EventBuildingHelper":
			return m_eventBuilding;
		case "EventGeneralBuildingHelper":
			return m_eventGeneralBuilding;
		case "EventPresentWorkshopHelper":
			return m_eventPresentWorkshop;
		case "EventSpellFactoryHelper":
			return m_eventSpellFactory;
		case "EventDonateBuildingHelper":
			return m_eventDonateBuilding;
		case "TechnologyHelper":
			return m_technology;
#if KEPT_OUT
		case "VanguardHelper":
			return m_vanguard;
		case "LineBreakerHelper":
			return m_lineBreaker;
		case "SuppressorHelper":
			return m_suppressor;
		case "DecoyHelper":
			return m_decoy;
		case "RobberyHelper":
			return m_robbery;
		case "ObserverHelper":
			return m_observer;
		case "StaticAirDefenseHelper":
			return m_staticAirDefense;
		case "RoamingAirDefenserHelper":
			return m_roamingAirDefenser;
		case "BeamSplitterHelper":
			return m_beamSplitter;
		case "SummonMercenariesHelper":
			return m_summonMercenaries;
		case "SummonAirElementalsHelper":
			return m_summonAirElementals;
#endif
		case "HeroContainHelper":
			return m_heroContainHelper;
#if KEPT_OUT
		case "DebrisBossHelper":
			return m_debrisBoss;
		case "ReinforcementDisplayHelper":
			return m_reinforcementDisplay;
		case "EffectHelper":
			return m_effect;
		case "EffectScaleHelper":
			return m_effectScale;
		case "SilhuetteHelper":
			return m_silhuette;
		case "InteractableHelper":
			return m_interactableHelper;
		case "ToggleChildHelper":
			return m_toggleChildHelper;
		case "MotionHelper":
			return m_motionHelper;
		case "DebrisPieceHelper":
			return m_debrisPiece;
		case "GrowableHelper":
			return m_growable;
		case "NewGoodySpawnerHelper":
			return m_newGoodySpawner;
		case "NewGoodyHutHelper":
			return m_newGoodyHut;
		case "GoodyPopoutHelper":
			return m_goodyPopOut;
		case "AttackAnimationHelper":
			return m_attackAnimation;
		case "GoodyCHUDSpawnerHelper":
			return m_goodyChudSpawner;
		case "GoodyCHUDRewardHelper":
			return m_goodyChudReward;
		case "ShakeableHelper":
			return m_shakeableHelper;
		case "ObstacleHelper":
			return m_obstacleHelper;
		case "NinjaJumpAttackHelper":
			return m_ninjaJumpAttackHelper;
		case "TroopCapacityDisplayHelper":
			return m_troopCapacityDisplayHelper;
		case "TowerCollapseHelper":
			return m_towerCollapseHelper;
		case "RoadLootResourceHelper":
			return m_roadLootResourceHelper;
		case "MercenaryHelper":
			return m_mercHelper;
		case "AttachmentLinkSpawnerHelper":
			return m_attachmentSpawner;
		case "TileIntegrityHelper":
			return m_tileIntegrityHelper;
		case "GatherableTimeGrowableHelper":
			return m_gatherableTimeGrowable;
		case "SpawnerTimeGrowableHelper":
			return m_spawnerTimeGrowable;
		case "TributePerksHelper":
			return m_tributePerksHelper;
		case "PinVisualHelper":
			return m_pinVisualHelper;
		case "PinOverlayHelper":
			return m_pinOverlayHelper;
		case "TerraCottaCampHelper":
			return m_terraCottaCampHelper;
		case "LLamaCampHelper":
			return m_llamaCampHelper;
		case "NinjaCampSpawnerHelper":
			return m_ninjaCampSpawnerHelper;
		case "TerraCottaCampSpawnerHelper":
			return m_terraCottaCampSpawnerHelper;
		case "LLCampSpawnerHelper":
			return m_lLamaCampSpawnerHelper;
		case "InversePeopleCapHelper":
			return m_inversePeopleCapHelper;
		case "InverseGoldCapHelper":
			return m_inverseGoldCapHelper;
		case "InverseFoodCapHelper":
			return m_inverseFoodCapHelper;
		case "InverseOilCapHelper":
			return m_inverseOilCapHelper;
		case "InverseTradeGoodCapHelper":
			return m_inverseTradeGoodCapHelper;
		case "CollectibleSpawnerHelper":
			return m_collectibleSpawner;
		case "CollectibleHelper":
			return m_collectibleHelper;
		case "ClickableFuzzShowerHelper":
			return m_clickableFuzzShower;
		case "LevelUpColliderHelper":
			return m_levelUpCollider;
		case "DropshipHelper":
			return m_dropship;
		case "RecoveryHelper":
			return m_recovery;
		case "WallLeaderHelper":
			return m_wallLeader;
		case "SelectableIndividsHelper":
			return m_selectableIndividsHelper;
#endif
		}
		// Reached for any type name with no case above. Unattached helpers also come back as null
		// through their own case, so the two outcomes look the same to the caller.
		return null;
	}

#if KEPT_OUT
	/// <summary>
	/// True only while a TestHelper is attached. GetHelper&lt;TestHelper&gt;() returns the same
	/// object.
	/// </summary>
	public bool TestEntity() {
		return m_testHelper != null;
	}
#endif
}
