/*
 * Declares the part of EntityController that holds one per-entity bool and a long list of private
 * static fields. Each field is typed by a numbered __Gen_Hotfix_Delegate class, and nearly all are
 * named after an EntityController member. Because every one of those fields is static, it belongs
 * to the type rather than to one entity, so whatever is stored in a slot such as __Hitfix0_Die is
 * seen from every EntityController at once. No line here assigns a slot; each keeps its type's
 * default value until code elsewhere stores one. Many slots share one numbered type, and a slot
 * accepts only a value of its own declared type, so the number, not the member name, decides what
 * fits. Slots match members only by spelling, so renaming a member leaves its slot's name
 * unchanged.
 */
using XLua;
public partial class EntityController : UnityEngine.MonoBehaviour {
    
    /// <summary>
    /// Unlike every field below it, this one is per instance: each entity gets its own copy,
    /// starting at false, the default for a bool field. Nothing in these lines reads or writes it.
    /// </summary>
    private bool m_flag;
    /// <summary>
    /// Its name starts with a single underscore and a "c" rather than the double underscore the
    /// others use, so a match on the start of the name against "__Hitfix" fails for it, while a
    /// substring match on "__Hitfix0_" still finds it. It shares __Gen_Hotfix_Delegate0 with slots
    /// such as Die, LevelUp and SimTick.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    /// <summary>
    /// Declared with no #if guard, so this slot exists whether or not KEPT_OUT is defined, while
    /// TestEntity in the other part of the class is compiled only when KEPT_OUT is defined.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_TestEntity;
    /// <summary>
    /// This slot and the two below put a second underscore before the member name. That makes them
    /// separate fields from __Hitfix0_DoBuyThrough, __Hitfix0_DoResearchBuyThrough and
    /// __Hitfix0_DoTrainingBuyThrough further down, and storing a value in one leaves its near-twin
    /// unchanged.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0__DoBuyThrough;
    private static __Gen_Hotfix_Delegate0 __Hitfix0__DoResearchBuyThrough;
    /// <summary>
    /// Its single-underscore counterpart __Hitfix0_DoTrainingBuyThrough is typed
    /// __Gen_Hotfix_Delegate27, but this one is __Gen_Hotfix_Delegate0, so a value that fits one of
    /// the pair does not fit the other.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0__DoTrainingBuyThrough;
    /// <summary>
    /// No other slot in the list uses __Gen_Hotfix_Delegate42. The member part of the name also
    /// begins with an underscore, the same pattern as the three slots above.
    /// </summary>
    private static __Gen_Hotfix_Delegate42 __Hitfix0__RegenerateBuilding;
    /// <summary>
    /// __Gen_Hotfix_Delegate17 is one of the most widely shared types here: AddBubbleText,
    /// AddCitizen, SetTarget, OnObjectTap, LoadObject and many more use it, so a value written for
    /// any of them has the type the others need.
    /// </summary>
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AcceptCitizenTransfer;
    private static __Gen_Hotfix_Delegate85 __Hitfix0_AddBlips;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AddBubbleText;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AddCitizen;
    /// <summary>
    /// AddCountByType and RemoveCountByType share __Gen_Hotfix_Delegate86, while ResetCountByType
    /// uses __Gen_Hotfix_Delegate18 and GetCountByType uses 112. All four names match the static
    /// countByType table in the other part, which stays null until some code assigns it.
    /// </summary>
    private static __Gen_Hotfix_Delegate86 __Hitfix0_AddCountByType;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AddDonatedTroop;
    private static __Gen_Hotfix_Delegate87 __Hitfix0_AddEventStats;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AddGatesForPath;
    /// <summary>
    /// AddLoot and AddResource share __Gen_Hotfix_Delegate88 with Deposit, RemoveResource,
    /// SetResource, RequeueGeneral, StartGeneralCooldown and DeactivateAndRecooldownGeneral. The
    /// type groups slots by declared field type, not by topic.
    /// </summary>
    private static __Gen_Hotfix_Delegate88 __Hitfix0_AddLoot;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_AddResource;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_AddTend;
    /// <summary>
    /// AddTerraCottaArmy uses __Gen_Hotfix_Delegate41, the type shared by many Is and Can slots,
    /// while RemoveTerraCottaArmy uses __Gen_Hotfix_Delegate0. The two halves of a name pair need
    /// not share a type.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_AddTerraCottaArmy;
    /// <summary>
    /// __Gen_Hotfix_Delegate89 recurs on AttackType, DequeueSpell, EnqueueSpell, AddTag, RemoveTag,
    /// PlayParticle, StopParticle and ReplaceWith, among others.
    /// </summary>
    private static __Gen_Hotfix_Delegate89 __Hitfix0_AddTroop;
    /// <summary>
    /// Two slots carry this member name, and the digit after "__Hitfix" tells them apart: 0 here
    /// and 1 on the next line, with types 17 and 90. Every member name that appears twice in this
    /// list uses the same 0 and 1 scheme.
    /// </summary>
    private static __Gen_Hotfix_Delegate17 __Hitfix0_AddTroopToCamp;
    /// <summary>
    /// __Gen_Hotfix_Delegate90 is used here and by StartRecipeDelivery, and by no other slot.
    /// </summary>
    private static __Gen_Hotfix_Delegate90 __Hitfix1_AddTroopToCamp;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ApplyAllianceHelpSpeedup;
    /// <summary>
    /// __Gen_Hotfix_Delegate43 also types DoConvert_Defender, DoConvert, DoDamageEffect,
    /// StartRoadBuffMode, UpdateAmmo and the 0 slot of UpdateHealth.
    /// </summary>
    private static __Gen_Hotfix_Delegate43 __Hitfix0_ApplyAttack_Defender;
    private static __Gen_Hotfix_Delegate91 __Hitfix0_ApplyAttackDamage;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ApplyLibraryDependentStats;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ApplyPlayerBoost;
    private static __Gen_Hotfix_Delegate92 __Hitfix0_ApproximateCostToTarget;
    /// <summary>
    /// From here __Gen_Hotfix_Delegate41 recurs on many Is and Can slots, but not on all of them.
    /// CanBeAttacked uses 26 and CanHoldTroop uses 93, so check a slot's declared type before
    /// reusing a value across slots.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_AtMaxUpgrades;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_AttackType;
    /// <summary>
    /// BerserkAttackSpeedBonus and BerserkDamageBonus share __Gen_Hotfix_Delegate46 with GetHealth,
    /// GetMaxHealth, GetRange, GetBuildTime and GetUpgradeTime.
    /// </summary>
    private static __Gen_Hotfix_Delegate46 __Hitfix0_BerserkAttackSpeedBonus;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_BerserkDamageBonus;
    /// <summary>
    /// __Gen_Hotfix_Delegate26 forms a third group of Check, Can and Has names beside 41 and 93.
    /// BoostCountCheck, CanBeAttacked, CanCreateRecipe, HasGroupId, HasTags, MaxLevelCheck,
    /// MinLevelCheck and RecipeHasCrownCost all use it.
    /// </summary>
    private static __Gen_Hotfix_Delegate26 __Hitfix0_BoostCountCheck;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_CanBeAttacked;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanBeLockDowned;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanBeSelected;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanBeTaunted;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanBuyThrough;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelConversation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelCurrentSpeedUpRequest;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelExplore;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelInterruptingAnimation_EndWithCurrentAction;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelPathing;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelPurchase;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelResearch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelShipment;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CancelUpgrade;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanClear;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanCollect;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanContribute;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_CanCreateRecipe;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanDepositFoodGold;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanDepositOil;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanHarvest;
    /// <summary>
    /// CanHoldTroop joins __Gen_Hotfix_Delegate93 with CanStartResearch, HasTag, HasTroop,
    /// IsAircraft, IsFactory, IsSpell and the 1 slots of IsGeneral and IsTroop.
    /// </summary>
    private static __Gen_Hotfix_Delegate93 __Hitfix0_CanHoldTroop;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanHunt;
    /// <summary>
    /// __Gen_Hotfix_Delegate80 is shared only with GetRecipeDisplayName.
    /// </summary>
    private static __Gen_Hotfix_Delegate80 __Hitfix0_CanMakeDraggablePurchase;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanPlaceSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanResearchBuyThrough;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanSalute;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_CanStartLibraryResearch;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_CanStartResearch;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanSurvive;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanUpgrade;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_CanUpgradeSelection;
    /// <summary>
    /// __Gen_Hotfix_Delegate79 types CapStat together with getters such as GetArtset, GetNation,
    /// GetGender, GetBuildingType and GetDeployGeneral.
    /// </summary>
    private static __Gen_Hotfix_Delegate79 __Hitfix0_CapStat;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate94.
    /// </summary>
    private static __Gen_Hotfix_Delegate94 __Hitfix0_ChangeDisplayState;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ChangeGateDisplaysToClose;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ChangeGateDisplaysToOpen;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ChargeBattleUse;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ChargeUse;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_CheckAndApplyWonderRoadBonus;
    /// <summary>
    /// __Gen_Hotfix_Delegate95 spans very different names: CheckTownHallConnections,
    /// CompleteResearch, Pause, Select, Unselect, SetAttackMode, StartUpgrade and set_InSimulation.
    /// The type number says nothing about what a member does.
    /// </summary>
    private static __Gen_Hotfix_Delegate95 __Hitfix0_CheckTownHallConnections;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ClearDonatedTroops;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ClearTarget;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_CompleteResearch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CompletePurchaseTest;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_ContinueCitizenJob;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ContributeResources;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_ConvertReduction;
    /// <summary>
    /// CopyLayout is the only slot typed __Gen_Hotfix_Delegate96.
    /// </summary>
    private static __Gen_Hotfix_Delegate96 __Hitfix0_CopyLayout;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_CreateGarrisonedDefender;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_DeactivateAndRecooldownGeneral;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DeactivateGeneral;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_DeliverFreeMercenary;
    /// <summary>
    /// __Gen_Hotfix_Delegate27 is shared by DeltaCitizensReadyToAttack, SetLevel, SetStage,
    /// SetMaxHealth, OverrideAge, set_uniqueId, set_wallAttackerCount and the six InitLootable
    /// slots for food, gold and oil.
    /// </summary>
    private static __Gen_Hotfix_Delegate27 __Hitfix0_DeltaCitizensReadyToAttack;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_Deposit;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_DequeueSpell;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_DequeueTroopProduction;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DestroySimpleConfirmationOverlay;
    /// <summary>
    /// Die and OnDeath are separate slots of the same __Gen_Hotfix_Delegate0 type; a value stored
    /// in one is not seen through the other.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Die;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DisableFTUE;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForceDisableFTUE;
    /// <summary>
    /// This single-underscore slot is a different field from __Hitfix0__DoBuyThrough near the top
    /// of the list, although both have type __Gen_Hotfix_Delegate0.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoBuyThrough;
    private static __Gen_Hotfix_Delegate43 __Hitfix0_DoConvert_Defender;
    private static __Gen_Hotfix_Delegate43 __Hitfix0_DoConvert;
    private static __Gen_Hotfix_Delegate43 __Hitfix0_DoDamageEffect;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoDebug;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoDoubleTapAction;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoFreeBuyThrough;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoHarvest;
    /// <summary>
    /// DoInteruptingAnimation and DoInteruptingAnimation_FreezeAtEnd share __Gen_Hotfix_Delegate97
    /// with FireParticleInForward and UpdateLoot. The spelling "Interupting" must be kept exactly
    /// for a name to match its member.
    /// </summary>
    private static __Gen_Hotfix_Delegate97 __Hitfix0_DoInteruptingAnimation;
    private static __Gen_Hotfix_Delegate97 __Hitfix0_DoInteruptingAnimation_FreezeAtEnd;
    /// <summary>
    /// DoRebate and DoRebateMessage sit side by side yet use two types, 98 and 99, and neither type
    /// appears anywhere else in the list.
    /// </summary>
    private static __Gen_Hotfix_Delegate98 __Hitfix0_DoRebate;
    private static __Gen_Hotfix_Delegate99 __Hitfix0_DoRebateMessage;
    /// <summary>
    /// The 0 and 1 slots of DoResearchBuyThrough are types 0 and 100. Both differ from
    /// __Hitfix0__DoResearchBuyThrough at the top, so three separate slots carry this member name
    /// in some spelling.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoResearchBuyThrough;
    private static __Gen_Hotfix_Delegate100 __Hitfix1_DoResearchBuyThrough;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoTownHallLevelUp;
    /// <summary>
    /// Typed __Gen_Hotfix_Delegate27, whereas __Hitfix0__DoTrainingBuyThrough near the top is type
    /// 0, so the two names cannot hold the same value.
    /// </summary>
    private static __Gen_Hotfix_Delegate27 __Hitfix0_DoTrainingBuyThrough;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_DoTroopDonation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_DoWave;
    /// <summary>
    /// __Gen_Hotfix_Delegate101 is shared by DropLoot, GetCitizenHome, GetCreatingFactory,
    /// GetCurrentTarget and GetUpgradingRoad. GetCreatingFactory matches by name the
    /// m_creatingFactory field in the other part, which is typed EntityController.
    /// </summary>
    private static __Gen_Hotfix_Delegate101 __Hitfix0_DropLoot;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_EndPurchaseMode;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_EndRoadBuffMode;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_EnqueueSpell;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_EnqueueTroopProduction;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_EveryoneReadyToAttack;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ExitDraggablePlacementMode;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillUIStyleData;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillActionIconDataList;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FillHealth;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillMapEditorActionIconDataList;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillNextLevelDataList;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_FillWonderPowerList;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FinalFactoryCall;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FinishCollect;
    /// <summary>
    /// GetDeployGeneral and SetDeployGeneral break the alphabetical run, sitting between
    /// FinishCollect and FinishGeneralCooldown. AddTag, RemoveTag, SelectGeneral, UnSelectGeneral
    /// and ShowHero are also out of order, so find a slot by searching its name rather than by its
    /// position.
    /// </summary>
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetDeployGeneral;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_SetDeployGeneral;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_FinishGeneralCooldown;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FinishHunt;
    private static __Gen_Hotfix_Delegate97 __Hitfix0_FireParticleInForward;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FireProjectile;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Flee;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForceBuyThrough;
    /// <summary>
    /// __Gen_Hotfix_Delegate102 groups position and direction names: ForceDirection, ForcePosition,
    /// SetPosition, Knockback, OnMoving, OnTerrainTap, RallyToLocation, SetTargetLocation,
    /// SetDragger, SetEmissaryGuardWaypointDestination, ReportAttackerDeath and
    /// UpdateSelectedWorldLocations.
    /// </summary>
    private static __Gen_Hotfix_Delegate102 __Hitfix0_ForceDirection;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForcedUpdateDisplay;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForcePersistIfDirty;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_ForcePosition;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForceToBeReady;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ForceUpdateAdjacentTiles;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_FreeFillBunker;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_FreeUnderFive;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_GenerateLeagueRewards;
    /// <summary>
    /// GetActionIconDataList and GetStyleData each have a type of their own, 103 and 104, unlike
    /// FillActionIconDataList and FillUIStyleData above, which both use 17.
    /// </summary>
    private static __Gen_Hotfix_Delegate103 __Hitfix0_GetActionIconDataList;
    private static __Gen_Hotfix_Delegate104 __Hitfix0_GetStyleData;
    /// <summary>
    /// __Gen_Hotfix_Delegate105 is shared by GetActiveGenerals, GetAircraftTypes, GetFactoryTypes,
    /// GetGeneralTypes, GetResourceTypes, GetSpellTypes, GetTroopTypes and GetWorldWarGenerals.
    /// </summary>
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetActiveGenerals;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetActiveMongolGeneral;
    /// <summary>
    /// GetAge uses 25, the type also used by GetLevel, GetStage, get_uniqueId, NumCitizens and many
    /// other count names. GetAgeLimit on the next line is the only slot with type 106.
    /// </summary>
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetAge;
    private static __Gen_Hotfix_Delegate106 __Hitfix0_GetAgeLimit;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetAircraftTypes;
    /// <summary>
    /// __Gen_Hotfix_Delegate107 covers this slot, GetAttackRadius, GetCommandoAttackRadius,
    /// GetDamageDoneToTarget and GetSpreadRadius. The _FAST suffix is part of the name and must
    /// match exactly.
    /// </summary>
    private static __Gen_Hotfix_Delegate107 __Hitfix0_GetApproximateDamageDoneToTarget_FAST;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetArtset;
    /// <summary>
    /// __Gen_Hotfix_Delegate108 types GetAttackBounds, GetBounds, GetJobSite and GetWorkSite.
    /// </summary>
    private static __Gen_Hotfix_Delegate108 __Hitfix0_GetAttackBounds;
    private static __Gen_Hotfix_Delegate107 __Hitfix0_GetAttackRadius;
    /// <summary>
    /// __Gen_Hotfix_Delegate109 is shared by many resource and amount getters, including
    /// GetResourceAvailable, GetStoredAmount, GetMaxResource, PSCGet, NumParticlesTracked and the 1
    /// slot of GetTroopCount.
    /// </summary>
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetAvailableBattleResources;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetAvailableBattleRoadResources;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetBaseResearchTime;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetBattleFill;
    /// <summary>
    /// __Gen_Hotfix_Delegate110 types GetBoostAmount and the two GetPowerPlant effect slots, and
    /// nothing else.
    /// </summary>
    private static __Gen_Hotfix_Delegate110 __Hitfix0_GetBoostAmount;
    /// <summary>
    /// __Gen_Hotfix_Delegate73 covers time names such as GetBoostTimeRemaining,
    /// GetCooldownTimeLeft, GetJobTimeLeft, GetQueueTime and the 0 slot of GetTimeUntilCap.
    /// GetJobTimeTotal uses 123 instead.
    /// </summary>
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetBoostTimeRemaining;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetBoostType;
    private static __Gen_Hotfix_Delegate108 __Hitfix0_GetBounds;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetBuildingType;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetBuildTime;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetBuyThroughCost;
    private static __Gen_Hotfix_Delegate101 __Hitfix0_GetCitizenHome;
    /// <summary>
    /// Every slot in this list whose name ends in Notification uses __Gen_Hotfix_Delegate111, from
    /// the citizen and clearing slots through the cap, library, armory, troop factory, general and
    /// upgrade ones.
    /// </summary>
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetCitizenLocalNotification;
    /// <summary>
    /// __Gen_Hotfix_Delegate21 types GetCitizens, GetEntitiesInSelection, GetGroupObjects,
    /// GetLowestEntitiesInSelection and GetTroops.
    /// </summary>
    private static __Gen_Hotfix_Delegate21 __Hitfix0_GetCitizens;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetClampedHealth;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetClearingLocalNotification;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetCollectTime;
    private static __Gen_Hotfix_Delegate107 __Hitfix0_GetCommandoAttackRadius;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetContributionAmount;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetContributionType;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetCooldownTime;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetCooldownTimeLeft;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetCostAmount;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetCostType;
    /// <summary>
    /// GetCountByType has a type of its own, 112, unlike AddCountByType and RemoveCountByType,
    /// which use 86, and ResetCountByType, which uses 18.
    /// </summary>
    private static __Gen_Hotfix_Delegate112 __Hitfix0_GetCountByType;
    private static __Gen_Hotfix_Delegate101 __Hitfix0_GetCreatingFactory;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetCurrentLevelAmount;
    /// <summary>
    /// __Gen_Hotfix_Delegate71 is shared by name and description getters such as GetDescription,
    /// GetDisplayName, GetDisplayNamePlural, GetDisplayPrefix, GetDebugTooltip and GetShipmentName,
    /// and also by GetCurrentSpeedUpRequest.
    /// </summary>
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetCurrentSpeedUpRequest;
    private static __Gen_Hotfix_Delegate101 __Hitfix0_GetCurrentTarget;
    private static __Gen_Hotfix_Delegate107 __Hitfix0_GetDamageDoneToTarget;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetDamageReduction;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetDebugTooltip;
    /// <summary>
    /// GetDefenderFactoryHelper, GetSpellFactoryHelper, GetTroopFactoryHelper and GetTroopHelper
    /// each have a type used nowhere else in the list: 113, 141, 148 and 149. They are separate
    /// from the GetHelper lookup in the other part, which has no slot here.
    /// </summary>
    private static __Gen_Hotfix_Delegate113 __Hitfix0_GetDefenderFactoryHelper;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetDepositTime;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetDescription;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetDisplayName;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetDisplayNamePlural;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetDisplayPrefix;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate114.
    /// </summary>
    private static __Gen_Hotfix_Delegate114 __Hitfix0_GetDonatedTroops;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetDuration;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetEnqueuedSpellCount;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetEnqueuedTroopPopulation;
    private static __Gen_Hotfix_Delegate21 __Hitfix0_GetEntitiesInSelection;
    private static __Gen_Hotfix_Delegate47 __Hitfix0_GetEntityColor;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetEventExtraDonationCap;
    /// <summary>
    /// GetExpandedSelection, GetExpansionAssetConfigs and GetExpansionDisplayLayers take the
    /// consecutive types 115, 116 and 117, and each is used once.
    /// </summary>
    private static __Gen_Hotfix_Delegate115 __Hitfix0_GetExpandedSelection;
    private static __Gen_Hotfix_Delegate116 __Hitfix0_GetExpansionAssetConfigs;
    private static __Gen_Hotfix_Delegate117 __Hitfix0_GetExpansionDisplayLayers;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetExplorations;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetFactoryTypes;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetFarmCapNotification;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetLibraryNotification;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetArmoryNotification;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFillLevel;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFillPercent;
    /// <summary>
    /// GetFloodSearchGridCost is the only slot typed __Gen_Hotfix_Delegate118.
    /// </summary>
    private static __Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFoodAvailable;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFoodAvailableInContainer;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFoodAvailableInGenerator;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFoodGoldCapacity;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetFootprintSize;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetGender;
    /// <summary>
    /// GetGeneralCooldown and GetGeneralMaxCooldown share 119, which nothing else uses, while
    /// GetCooldownTime and GetCooldownTimeLeft use 46 and 73.
    /// </summary>
    private static __Gen_Hotfix_Delegate119 __Hitfix0_GetGeneralCooldown;
    private static __Gen_Hotfix_Delegate119 __Hitfix0_GetGeneralMaxCooldown;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetGeneralTypes;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetGeneratorFoodCap;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetGeneratorGoldCap;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetGeneratorOilCap;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetGoldAvailable;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetGoldAvailableInContainer;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetGoldAvailableInGenerator;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetGoldCapNotification;
    /// <summary>
    /// GetGroupChild and GetGroupPositions take 120 and 121, each used once, while GetGroupObjects
    /// between them uses 21.
    /// </summary>
    private static __Gen_Hotfix_Delegate120 __Hitfix0_GetGroupChild;
    private static __Gen_Hotfix_Delegate21 __Hitfix0_GetGroupObjects;
    private static __Gen_Hotfix_Delegate121 __Hitfix0_GetGroupPositions;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetHarvestResourceType;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetHarvestTimeLeft;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetHealth;
    /// <summary>
    /// GetInfoBarDataList and GetNextLevelDataList share 122, while their Fill counterparts both
    /// use 17.
    /// </summary>
    private static __Gen_Hotfix_Delegate122 __Hitfix0_GetInfoBarDataList;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetInitialBattleResourcesAvailable;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetInitialBattleRoadResourcesAvailable;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetItemBeingResearchedDisplayName;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetJobBuyThroughCost;
    private static __Gen_Hotfix_Delegate108 __Hitfix0_GetJobSite;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetJobStartTime;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetJobTimeLeft;
    /// <summary>
    /// GetJobTimeTotal is the only slot with type 123, although its neighbours GetJobStartTime and
    /// GetJobTimeLeft share 73.
    /// </summary>
    private static __Gen_Hotfix_Delegate123 __Hitfix0_GetJobTimeTotal;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetJobType;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetLastDisplayStateAction;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetLastSpeedupRequestTime;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetLevel;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetStage;
    /// <summary>
    /// GetEquipMents uses 124 and SetEquipMent uses 17. The unusual capitalisation must be kept for
    /// these names to match their members.
    /// </summary>
    private static __Gen_Hotfix_Delegate124 __Hitfix0_GetEquipMents;
    /// <summary>
    /// __Gen_Hotfix_Delegate125 is shared by GetLevelCapIncreases, GetNewTroops and
    /// GetQuantityIncreases.
    /// </summary>
    private static __Gen_Hotfix_Delegate125 __Hitfix0_GetLevelCapIncreases;
    private static __Gen_Hotfix_Delegate21 __Hitfix0_GetLowestEntitiesInSelection;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetLowestLevelInSelection;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetMaxHealth;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetMaxLevel;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetMaxLevelAmount;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetMaxResource;
    /// <summary>
    /// GetMaxStats and GetStats share 126. In the other part m_stats and m_maxStats have the same
    /// StatsHelper2 type, and GetHelper reaches only m_stats by name.
    /// </summary>
    private static __Gen_Hotfix_Delegate126 __Hitfix0_GetMaxStats;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetMaxUpgradeLevel;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetMercenaryCap;
    /// <summary>
    /// GetMercenaryName shares 127 with GetRecipeOutput, while GetMercenaryRecipe is the only slot
    /// with 128.
    /// </summary>
    private static __Gen_Hotfix_Delegate127 __Hitfix0_GetMercenaryName;
    private static __Gen_Hotfix_Delegate128 __Hitfix0_GetMercenaryRecipe;
    private static __Gen_Hotfix_Delegate129 __Hitfix0_GetMissingComponents;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetNation;
    private static __Gen_Hotfix_Delegate125 __Hitfix0_GetNewTroops;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate130.
    /// </summary>
    private static __Gen_Hotfix_Delegate130 __Hitfix0_GetNextAnchorPositionForDraggable;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetNextClearTime;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetNextLevelAmount;
    /// <summary>
    /// GetAllLevelAmount shares 131 with PSCAdd and PSCRemove, while GetNextLevelAmount and PSCGet
    /// use 109.
    /// </summary>
    private static __Gen_Hotfix_Delegate131 __Hitfix0_GetAllLevelAmount;
    private static __Gen_Hotfix_Delegate122 __Hitfix0_GetNextLevelDataList;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetNumExpansionsBeingCleared;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetNumRequiredCitizens;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetNumTends;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetOilAvailable;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetOilAvailableInContainer;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetOilAvailableInGenerator;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetOilCapacity;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetOilWellCapNotification;
    /// <summary>
    /// Types 132 to 139 run mostly one per slot: GetOverlayComponent 132, GetOwnerPlayerId 133,
    /// GetPreviouslyPurchasedThisUpdate 134, GetRecipe 135, GetRecipes 136, GetSaveObject 138 and
    /// GetSaveObjectList 139. Type 137 is the exception, shared by two Unlocks slots.
    /// </summary>
    private static __Gen_Hotfix_Delegate132 __Hitfix0_GetOverlayComponent;
    private static __Gen_Hotfix_Delegate133 __Hitfix0_GetOwnerPlayerId;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetPercentFull;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetPotentialOilCapacity;
    private static __Gen_Hotfix_Delegate110 __Hitfix0_GetPowerPlantBaseEffect;
    private static __Gen_Hotfix_Delegate110 __Hitfix0_GetPowerPlantBoostedEffect;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetPreferredTarget;
    private static __Gen_Hotfix_Delegate134 __Hitfix0_GetPreviouslyPurchasedThisUpdate;
    private static __Gen_Hotfix_Delegate125 __Hitfix0_GetQuantityIncreases;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetQueueCapacity;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetQueuedMercenaryCount;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetQueueTime;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetQuickMarchBonus;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetRampingCostAmount;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetRampingCostType;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetRange;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetRearmCost;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetRearmKey;
    private static __Gen_Hotfix_Delegate135 __Hitfix0_GetRecipe;
    /// <summary>
    /// GetRecipeCrownCost shares __Gen_Hotfix_Delegate50 only with GetTradeLevelRequirement.
    /// </summary>
    private static __Gen_Hotfix_Delegate50 __Hitfix0_GetRecipeCrownCost;
    private static __Gen_Hotfix_Delegate80 __Hitfix0_GetRecipeDisplayName;
    private static __Gen_Hotfix_Delegate127 __Hitfix0_GetRecipeOutput;
    private static __Gen_Hotfix_Delegate136 __Hitfix0_GetRecipes;
    /// <summary>
    /// GetRecipeUnlocks and GetTechUnlocks share 137, while GetUnlocks uses 150 alone.
    /// </summary>
    private static __Gen_Hotfix_Delegate137 __Hitfix0_GetRecipeUnlocks;
    /// <summary>
    /// GetRefund is the only slot typed __Gen_Hotfix_Delegate70.
    /// </summary>
    private static __Gen_Hotfix_Delegate70 __Hitfix0_GetRefund;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingTimeInQueue;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingTimeInQueues;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingTimeInQueuesTilCapacity;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetResearchBuyThroughCost;
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetResearchTime;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetResearchTimeLeft;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetResourceAmount;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetResourceAvailable;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetResourceTypes;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetRewardAmount;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetRewardType;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetRoadBuffModePlaybackPosition;
    private static __Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
    private static __Gen_Hotfix_Delegate139 __Hitfix0_GetSaveObjectList;
    private static __Gen_Hotfix_Delegate71 __Hitfix0_GetShipmentName;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetSlow;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetSpellBeingResearched;
    /// <summary>
    /// GetSpellBuckets uses 140 and GetTroopBuckets uses 146, so the two bucket getters do not
    /// share a type.
    /// </summary>
    private static __Gen_Hotfix_Delegate140 __Hitfix0_GetSpellBuckets;
    private static __Gen_Hotfix_Delegate141 __Hitfix0_GetSpellFactoryHelper;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetSpellTypes;
    private static __Gen_Hotfix_Delegate107 __Hitfix0_GetSpreadRadius;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetStageXp;
    private static __Gen_Hotfix_Delegate126 __Hitfix0_GetStats;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetStoredAmount;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetStoredKey;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetStoreId;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetSuppressionDamage;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetSuppressionSpeed;
    /// <summary>
    /// GetTagComponent has 142 to itself. AddTag and RemoveTag follow it out of alphabetical order
    /// and share 89, while HasTag uses 93 and HasTags uses 26.
    /// </summary>
    private static __Gen_Hotfix_Delegate142 __Hitfix0_GetTagComponent;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_AddTag;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_RemoveTag;
    /// <summary>
    /// GetTech and GetTechBeingResearched take 143 and 144, each used once. GetSpellBeingResearched
    /// and GetTroopBeingResearched use 79, and GetItemBeingResearchedDisplayName uses 71.
    /// </summary>
    private static __Gen_Hotfix_Delegate143 __Hitfix0_GetTech;
    private static __Gen_Hotfix_Delegate144 __Hitfix0_GetTechBeingResearched;
    private static __Gen_Hotfix_Delegate137 __Hitfix0_GetTechUnlocks;
    /// <summary>
    /// The 0 and 1 slots of GetTimeUntilCap are types 73 and 145, and 145 appears nowhere else.
    /// </summary>
    private static __Gen_Hotfix_Delegate73 __Hitfix0_GetTimeUntilCap;
    private static __Gen_Hotfix_Delegate145 __Hitfix1_GetTimeUntilCap;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetTotalDamageDealt;
    private static __Gen_Hotfix_Delegate50 __Hitfix0_GetTradeLevelRequirement;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetTroopBeingResearched;
    private static __Gen_Hotfix_Delegate146 __Hitfix0_GetTroopBuckets;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetTroopCapacity;
    /// <summary>
    /// The 0 slot of GetTroopCount is type 25 and the 1 slot is type 109.
    /// </summary>
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetTroopCount;
    private static __Gen_Hotfix_Delegate109 __Hitfix1_GetTroopCount;
    /// <summary>
    /// GetAttackGeneralCount, IsGeneralAtttackBuild and IsHeroInDeployed sit out of order between
    /// GetTroopCount and GetTroopFactoryHelper. "Atttack" has three t's and must be kept, and
    /// IsHeroInDeployed is the only slot with 147.
    /// </summary>
    private static __Gen_Hotfix_Delegate109 __Hitfix0_GetAttackGeneralCount;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGeneralAtttackBuild;
    private static __Gen_Hotfix_Delegate147 __Hitfix0_IsHeroInDeployed;
    private static __Gen_Hotfix_Delegate148 __Hitfix0_GetTroopFactoryHelper;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetTroopFactoryLocalNotification;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetGeneralLocalNotification;
    private static __Gen_Hotfix_Delegate149 __Hitfix0_GetTroopHelper;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetTroopPopulation;
    private static __Gen_Hotfix_Delegate21 __Hitfix0_GetTroops;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetTroopTypes;
    private static __Gen_Hotfix_Delegate150 __Hitfix0_GetUnlocks;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetUpgradeAmount;
    private static __Gen_Hotfix_Delegate111 __Hitfix0_GetUpgradeLocalNotification;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetUpgradeSelectionAmount;
    private static __Gen_Hotfix_Delegate46 __Hitfix0_GetUpgradeTime;
    private static __Gen_Hotfix_Delegate79 __Hitfix0_GetUpgradeType;
    private static __Gen_Hotfix_Delegate101 __Hitfix0_GetUpgradingRoad;
    /// <summary>
    /// GetWallType is the only slot typed 151, while IsWall uses 41.
    /// </summary>
    private static __Gen_Hotfix_Delegate151 __Hitfix0_GetWallType;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetWonderHarvestBonus;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_GetWonderRoadBonus;
    private static __Gen_Hotfix_Delegate108 __Hitfix0_GetWorkSite;
    private static __Gen_Hotfix_Delegate105 __Hitfix0_GetWorldWarGenerals;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate152.
    /// </summary>
    private static __Gen_Hotfix_Delegate152 __Hitfix0_GiveRebate_Upgrade_SingleAndExpandedSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_HasActivation;
    /// <summary>
    /// __Gen_Hotfix_Delegate20 types HasCitizenAttackFinishedHunt, IsLayoutValid and
    /// IsWarLayoutValid, and nothing else.
    /// </summary>
    private static __Gen_Hotfix_Delegate20 __Hitfix0_HasCitizenAttackFinishedHunt;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_HasDonatedTroops;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_HasGroupId;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_HasNextUpgradeLevel;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_HasResearchedTech;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_HasResourceType;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_HasTag;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_HasTags;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_HasTroop;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_HasUsedBatteringRamSkill;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_HasWorldWarLoot;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_HideDefenders;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_HideGroupObjects;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_HideOuterLayer;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_InConversation;
    /// <summary>
    /// InitDraggablePlacementMode is the only slot typed 153, while ExitDraggablePlacementMode uses
    /// 0.
    /// </summary>
    private static __Gen_Hotfix_Delegate153 __Hitfix0_InitDraggablePlacementMode;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_InitLoot;
    /// <summary>
    /// The six InitLootableContainer and InitLootableGenerator slots for food, gold and oil all use
    /// 27, while InitLootableTradeGoodContainer below uses 89.
    /// </summary>
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableContainerFood;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableContainerGold;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableContainerOil;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableGeneratorFood;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableGeneratorGold;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_InitLootableGeneratorOil;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_InitLootableTradeGoodContainer;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate154.
    /// </summary>
    private static __Gen_Hotfix_Delegate154 __Hitfix0_InitMarker;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_InitOnceOnCreateNew;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InitRangeRadiusGraphic;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InstantContributeResources;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_InstantResearch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InstantUpgrade;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InstantWonderReplace;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InvalidateCachedArtset;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_InvalidateCaches;
    /// <summary>
    /// InvalidateLayout is the only slot with 155, while InvalidateCaches and
    /// InvalidateCachedArtset use 0.
    /// </summary>
    private static __Gen_Hotfix_Delegate155 __Hitfix0_InvalidateLayout;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsAircraft;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsAirUnit;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsAoeSource;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsAtSpellCapacity;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsAttacking;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsAtTroopCapacity;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBeingAttackedByTheirTarget;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBeingCleared;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBerserk;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBlocked;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBoosted;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBuilderJobComplete;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsBusy;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsChildInExpandSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsCitizenHome;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsCollecting;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_IsCommandoRangedUnit;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsConstructed;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsWonderConstruted;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsDamaged;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsDead;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsDefensiveBuilding;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsDraggablePurchase;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsDragging;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsEventBuilding;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsFactory;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsFleeing;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsFreeUnderFive;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsFull;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGate;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGateOpen;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGatePlacementAllowed;
    /// <summary>
    /// The 0 slot of IsGeneral is type 41 and the 1 slot is type 93, the same pairing as IsTroop's
    /// two slots further down. IsGeneralOnCooldown also uses 93.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGeneral;
    private static __Gen_Hotfix_Delegate93 __Hitfix1_IsGeneral;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsGeneralOnCooldown;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGeneralQueued;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsHealer;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsHuntable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsHuntableSpawner;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsInAttackMode;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsInConversation;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_IsInExpandedSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsInLowestEntitiesSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsJobComplete;
    private static __Gen_Hotfix_Delegate20 __Hitfix0_IsLayoutValid;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsLockdown;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsMercenary;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsMilitaryBuilding;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsMovable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsMultiDrop;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsNationSpecific;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsNonCritical;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsOccupied;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsParentInExpandSelection;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsPlayerStatContainer;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsPositionValid;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsPrepurchase;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsPurchaseMode;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsQuickMarch;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRallying;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRangedUnit;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRebateAvailable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRegenerating;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsResearching;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsResourceContainer;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsResourceGenerator;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRoadNetworkUpgrading;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsRoadUpgrading;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsSelected;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsSelectingNation;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsSelectionExpanded;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsSpell;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsSpellUnlocked;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsStashable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsStealth;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsSuppressed;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsTechProcessed;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsTowerTroop;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsTrapFired;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsTrapSpent;
    /// <summary>
    /// As with IsGeneral, the 0 slot is type 41 and the 1 slot is type 93.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsTroop;
    private static __Gen_Hotfix_Delegate93 __Hitfix1_IsTroop;
    private static __Gen_Hotfix_Delegate93 __Hitfix0_IsTroopUnlocked;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsUpgradable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsUpgrading;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsValidMultiLayout;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsVulnerable;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsWall;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsWallPlacementAllowed;
    private static __Gen_Hotfix_Delegate20 __Hitfix0_IsWarLayoutValid;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsWonder;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_IsWonderWorking;
    /// <summary>
    /// KillTroop uses 41, the same type as most of the Is slots around it.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_KillTroop;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_Knockback;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_LevelUp;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_LoadPersistenceData;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_LoadStatsHelper;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_LoadUpgradeHelper;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_MaxLevelCheck;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_MercenaryCapCheck;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_MinLevelCheck;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_MovePurchase;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_Moves;
    /// <summary>
    /// MoveSelection and MoveTroopToFormation take 156 and 157, each used once, while
    /// MoveSelectionBack uses 0 and MovePurchase uses 17.
    /// </summary>
    private static __Gen_Hotfix_Delegate156 __Hitfix0_MoveSelection;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_MoveSelectionBack;
    private static __Gen_Hotfix_Delegate157 __Hitfix0_MoveTroopToFormation;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_NumCitizens;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_NumCitizensConsumed;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_NumParticlesTracked;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_NumStages;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_NumStagesComplete;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnAttackModeInit;
    /// <summary>
    /// OnCompletePurchase and OnMoveComplete take 158 and 159 alone. OnMoveStart uses 95 and
    /// OnMoving uses 102, so the three move slots have three different types.
    /// </summary>
    private static __Gen_Hotfix_Delegate158 __Hitfix0_OnCompletePurchase;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnDeath;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_OnDefenderDeath;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_OnDonatedTroopDeath;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnEnterJobState;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnInstantUpgrade;
    private static __Gen_Hotfix_Delegate159 __Hitfix0_OnMoveComplete;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_OnMoveStart;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_OnMoving;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_OnNewWorldWakeup;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_OnObjectTap;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnPreAddedToSimulation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnRemovedFromSimulation;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_OnRoadConnectionBuffAdd;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_OnRoadConnectionBuffRemove;
    /// <summary>
    /// BubbleFireDelay sits among the On slots, between OnRoadConnectionBuffRemove and OnSoftReset,
    /// and is the only slot with 160.
    /// </summary>
    private static __Gen_Hotfix_Delegate160 __Hitfix0_BubbleFireDelay;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnSoftReset;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_OnTerrainTap;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_OnWallDeath;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_OpenGate;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_OverrideAge;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_OverrideNation;
    /// <summary>
    /// PathTo, ProcessWonderPower and RallyToTarget take 161, 162 and 163, each used once, while
    /// RallyToLocation uses 102.
    /// </summary>
    private static __Gen_Hotfix_Delegate161 __Hitfix0_PathTo;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_Pause;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_PlayParticle;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ProcessLootTaken;
    private static __Gen_Hotfix_Delegate162 __Hitfix0_ProcessWonderPower;
    /// <summary>
    /// PSCAdd and PSCRemove share 131, but PSCGet between them uses 109.
    /// </summary>
    private static __Gen_Hotfix_Delegate131 __Hitfix0_PSCAdd;
    private static __Gen_Hotfix_Delegate109 __Hitfix0_PSCGet;
    private static __Gen_Hotfix_Delegate131 __Hitfix0_PSCRemove;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_RallyToLocation;
    private static __Gen_Hotfix_Delegate163 __Hitfix0_RallyToTarget;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ReadyFTUE;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RearmTrap;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RebuildTroopFormation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RecalculateRearmCost;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_RecipeComponentCheck;
    private static __Gen_Hotfix_Delegate26 __Hitfix0_RecipeHasCrownCost;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RegenerateHealth;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ReleaseGroupChildren;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_RemoveActiveWorldWarGeneral;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemoveAllTroopFromSimulation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemoveAllTroops;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_RemoveCitizen;
    /// <summary>
    /// Uses 86, matching AddCountByType.
    /// </summary>
    private static __Gen_Hotfix_Delegate86 __Hitfix0_RemoveCountByType;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemoveFromSimulation;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_RemoveGarrisonedGeneral;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemoveNonPersistentStats;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemovePlayerBoost;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemovePurchaser;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_RemoveResource;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_RemoveTech;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RemoveTerraCottaArmy;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_RemoveTroop;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_RemoveTroopType;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RenderTick;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_ReplaceWith;
    /// <summary>
    /// ReplaceWonder is the only slot with 164. ReplaceWith uses 89 and InstantWonderReplace uses
    /// 0.
    /// </summary>
    private static __Gen_Hotfix_Delegate164 __Hitfix0_ReplaceWonder;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_ReportAttackerDeath;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate165.
    /// </summary>
    private static __Gen_Hotfix_Delegate165 __Hitfix0_RequestConversation;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_RequeueGeneral;
    /// <summary>
    /// The 0 slot of Reset is type 0, and the 1 slot shares 95 with Pause, Select and Unselect.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static __Gen_Hotfix_Delegate95 __Hitfix1_Reset;
    /// <summary>
    /// Uses __Gen_Hotfix_Delegate18, the type also given to s_hotfixDelegateA and s_hotfixDelegateD
    /// at the end of the list.
    /// </summary>
    private static __Gen_Hotfix_Delegate18 __Hitfix0_ResetCountByType;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ResetLibraryResearch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ResetPosition;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ResetRearmCost;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ResetTends;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RetargetAttackers;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RoadUpgradeStarted;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Rotate;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_RushToMovedJobTarget;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_Salute;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ScaleTrainingTime;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_Select;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_SetActiveGeneral;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_SetActiveWorldWarGeneral;
    /// <summary>
    /// The 0 and 1 slots of SetArmyInfo take the consecutive types 166 and 167, neither used
    /// elsewhere.
    /// </summary>
    private static __Gen_Hotfix_Delegate166 __Hitfix0_SetArmyInfo;
    private static __Gen_Hotfix_Delegate167 __Hitfix1_SetArmyInfo;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetAttackMode;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetAttackTarget;
    /// <summary>
    /// SetBerserk is the only slot with 168, while IsBerserk uses 41.
    /// </summary>
    private static __Gen_Hotfix_Delegate168 __Hitfix0_SetBerserk;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetBuyRemaining;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetCancelAction;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetCanSurvive;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetCitizenHome;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetConfirmationAction;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetContributedResources;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetCreatingFactory;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetCurrentSpeedUpRequest;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SetDefendMode;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetDonatedDefendersActive;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_SetDragger;
    /// <summary>
    /// __Gen_Hotfix_Delegate169 is shared by SetDuration, SetLastSpeedupRequestTime and
    /// UpdateJobTime, while GetDuration and GetLastSpeedupRequestTime use 73.
    /// </summary>
    private static __Gen_Hotfix_Delegate169 __Hitfix0_SetDuration;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_SetEmissaryGuardWaypointDestination;
    /// <summary>
    /// SetEntityColor uses 44 and GetEntityColor uses 47, and neither type appears anywhere else.
    /// </summary>
    private static __Gen_Hotfix_Delegate44 __Hitfix0_SetEntityColor;
    private static __Gen_Hotfix_Delegate87 __Hitfix0_SetEventStats;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetGeneralDefend;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetHideDisabledPick;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetHideGuitarPick;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetHomeMode;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SetInvalidLayouts;
    /// <summary>
    /// SetInvulnerable shares 170 with the 1 slot of SetLockdown.
    /// </summary>
    private static __Gen_Hotfix_Delegate170 __Hitfix0_SetInvulnerable;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetIsExpandSelectionChild;
    private static __Gen_Hotfix_Delegate169 __Hitfix0_SetLastSpeedupRequestTime;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetLevel;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetStage;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetEquipMent;
    /// <summary>
    /// The 0 slot of SetLockdown is type 171, used nowhere else, and the 1 slot is type 170.
    /// </summary>
    private static __Gen_Hotfix_Delegate171 __Hitfix0_SetLockdown;
    private static __Gen_Hotfix_Delegate170 __Hitfix1_SetLockdown;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetMaxHealth;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_SetNonPersistentItemStats;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_SetOccupied;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_SetPosition;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetPurchaser;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_SetResource;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetSelectedInfoWin;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetShipmentName;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SetStagTime;
    /// <summary>
    /// __Gen_Hotfix_Delegate172 is shared by SetSuppressed, StartProtection and StartQuickMarch.
    /// StartSuppression uses 173 and StopSuppression uses 0.
    /// </summary>
    private static __Gen_Hotfix_Delegate172 __Hitfix0_SetSuppressed;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetTarget;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_SetTargetLocation;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetTileset;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetTroopHome;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SetUpgradingRoad;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SetUsedBatteringRamSkill;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_ShootAtTarget;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldDamageReduction;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldGeneralDefend;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldHarvestOnTap;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldSlow;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_ShouldWarpIn;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ShowDefenders;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_ShowGroupObjects;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_ShowMercInfo;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SimTick;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartChange;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_StartCitizenJob;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartClear;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartCollect;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartConstruction;
    private static __Gen_Hotfix_Delegate88 __Hitfix0_StartGeneralCooldown;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartHunt;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartInstantClear;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_StartInstantResearch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartInstantUpgrade;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_StartLibraryResearch;
    private static __Gen_Hotfix_Delegate172 __Hitfix0_StartProtection;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartPurchaseMode;
    private static __Gen_Hotfix_Delegate172 __Hitfix0_StartQuickMarch;
    private static __Gen_Hotfix_Delegate90 __Hitfix0_StartRecipeDelivery;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartReplace;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_StartResearch;
    private static __Gen_Hotfix_Delegate43 __Hitfix0_StartRoadBuffMode;
    private static __Gen_Hotfix_Delegate173 __Hitfix0_StartSuppression;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StartTalking;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_StartUpgrade;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_StartUpgrade_WithoutPay;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_StartUpgrade_WithPay;
    /// <summary>
    /// No other slot uses __Gen_Hotfix_Delegate174.
    /// </summary>
    private static __Gen_Hotfix_Delegate174 __Hitfix0_Stash;
    /// <summary>
    /// StealResource and StealRoadResource share 175, while StealTradeGood and StealTradeGoodOnce
    /// take 176 and 177, each used once.
    /// </summary>
    private static __Gen_Hotfix_Delegate175 __Hitfix0_StealResource;
    private static __Gen_Hotfix_Delegate175 __Hitfix0_StealRoadResource;
    private static __Gen_Hotfix_Delegate176 __Hitfix0_StealTradeGood;
    private static __Gen_Hotfix_Delegate177 __Hitfix0_StealTradeGoodOnce;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_StopCitizenJob;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_StopParticle;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StopQuickMarch;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StopSuppression;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_StopTargetedParticle;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_SwitchTarget;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SwitchToDefense;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SyncLayouts;
    /// <summary>
    /// TargetWithParticle is the only slot with 178, while StopTargetedParticle uses 0.
    /// </summary>
    private static __Gen_Hotfix_Delegate178 __Hitfix0_TargetWithParticle;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_Taunt;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_TotalParticlesTracked;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_TrackParticleEffect;
    private static __Gen_Hotfix_Delegate17 __Hitfix0_TransferCitizens;
    /// <summary>
    /// SelectGeneral and UnSelectGeneral sit after TransferCitizens, out of order, and use type 0,
    /// while Select and Unselect use 95. UnSelectGeneral has a capital S that Unselect lacks.
    /// </summary>
    private static __Gen_Hotfix_Delegate0 __Hitfix0_SelectGeneral;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UnSelectGeneral;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_Unselect;
    private static __Gen_Hotfix_Delegate89 __Hitfix0_UntrackParticleEffect;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_UpdateActiveLayout;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateAllAdjacentTiles;
    private static __Gen_Hotfix_Delegate43 __Hitfix0_UpdateAmmo;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateAttackUses;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateDefenseUses;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateDisplay;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateDisplayState;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateGeneralLevels;
    /// <summary>
    /// ShowHero sits between UpdateGeneralLevels and UpdateGroupPositions, out of order, and is the
    /// only slot with 179.
    /// </summary>
    private static __Gen_Hotfix_Delegate179 __Hitfix0_ShowHero;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateGroupPositions;
    /// <summary>
    /// The 0 slot of UpdateHealth is type 43, and the 1 slot is type 180, which no other slot uses.
    /// </summary>
    private static __Gen_Hotfix_Delegate43 __Hitfix0_UpdateHealth;
    private static __Gen_Hotfix_Delegate180 __Hitfix1_UpdateHealth;
    private static __Gen_Hotfix_Delegate169 __Hitfix0_UpdateJobTime;
    private static __Gen_Hotfix_Delegate97 __Hitfix0_UpdateLoot;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_UpdateNonPersistentStats;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateSecondaryDisplay;
    private static __Gen_Hotfix_Delegate102 __Hitfix0_UpdateSelectedWorldLocations;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateTroopFormation;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Upgrade_ExpandedSelection;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_UsesBlessingBonus;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_UseSixteenDirections;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_UsesPlaneAI;
    private static __Gen_Hotfix_Delegate41 __Hitfix0_UsesWonderBonus;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_WaitWhileJobTargetMoving;
    private static __Gen_Hotfix_Delegate0 __Hitfix0_Withdraw;
    /// <summary>
    /// These six slots use the get_ and set_ prefixes that C# gives property accessors.
    /// InSimulation's pair uses 41 and 95, and both uniqueId and wallAttackerCount use 25 and 27,
    /// the same types as many Is, Get and Set slots above.
    /// </summary>
    private static __Gen_Hotfix_Delegate41 __Hitfix0_get_InSimulation;
    private static __Gen_Hotfix_Delegate95 __Hitfix0_set_InSimulation;
    /// <summary>
    /// The uniqueId and wallAttackerCount slots match by spelling the m_uniqueId and
    /// m_wallAttackerCount fields in the other part, with the m_ prefix dropped.
    /// </summary>
    private static __Gen_Hotfix_Delegate25 __Hitfix0_get_uniqueId;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_set_uniqueId;
    private static __Gen_Hotfix_Delegate25 __Hitfix0_get_wallAttackerCount;
    private static __Gen_Hotfix_Delegate27 __Hitfix0_set_wallAttackerCount;
    /// <summary>
    /// The four s_hotfixDelegate slots carry letters instead of member names, so nothing in their
    /// names ties them to a member. A and D share type 18 with ResetCountByType, B uses 0, and C
    /// uses 55, which no other slot in the list uses.
    /// </summary>
    private static __Gen_Hotfix_Delegate18 s_hotfixDelegateA;
    private static __Gen_Hotfix_Delegate0 s_hotfixDelegateB;
    private static __Gen_Hotfix_Delegate55 s_hotfixDelegateC;
    private static __Gen_Hotfix_Delegate18 s_hotfixDelegateD;
}
