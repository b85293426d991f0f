/*
 * Runs one wonder building through its life: paying for it in stages, each followed by timed
 * citizen work, a finishing tap, upgrades, being swapped for another wonder, and the bonuses it
 * grants once built. Progress is tracked by a StateMachine2 with seven int state ids. Methods
 * request a change by writing nextState, and the handlers registered in InitStateMachine compare
 * elapsed time against m_startTime, then call FinishWork or FinishReplace. The amount paid in is
 * held in a FuzzedInt that is only accessed through the shared contributedCoefficients;
 * NumStagesComplete, FinishWork and the progress bar all derive from it. Once built,
 * ProcessWonderPower applies stat, storage and player bonuses and shows a pick icon, and the
 * Collect methods pay out and restart a cooldown measured from m_bonusStartTime. GetSaveObject and
 * LoadObject persist the counters and the state name, and nearly every method first hands off to a
 * matching static XLua delegate when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using BgAnalysis;

/// <summary>
/// Helper attached to one EntityController; every wonder-specific setting it uses comes from the
/// entity's wonderHelperConfig through Config().
/// </summary>
public class WonderHelper : IHelper
{
	/// <summary>
	/// Keeps the owning entity and shares its m_stats, so non-max wonder_stat bonuses land on the
	/// entity's own stat set. The constructor delegate runs after these two assignments and in
	/// addition to them. The method delegates further down differ: each of those replaces its
	/// method's body.
	/// </summary>
	public WonderHelper (EntityController ec)
	{
		this.ec = ec;
		m_stats = ec.m_stats;
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor (this, ec);
		}
	}

    /// <summary>
    /// Request passed to ProcessWonderPower. bonusType selects the handler; key and amount are read
    /// only on the wonder_harvest path, where amount is the harvested quantity the percentage bonus
    /// applies to. Callers of every other path here pass TagEnum.NULL and 0.
    /// </summary>
    public struct IncomingData
    {
        public TagEnum bonusType;
        public TagEnum key;
        public int amount;
        public IncomingData(TagEnum bonusType, TagEnum key, int amount)
        {
            this.bonusType = bonusType;
            this.key = key;
            this.amount = amount;
        }
    }
	
	/// <summary>
	/// Owning entity. Level, player model (pm), display, overlay, tags and config are all reached
	/// through it.
	/// </summary>
	private EntityController ec;
	
	/// <summary>
	/// Fixed inputs that the static constructor copies into contributedCoefficients.
	/// </summary>
	private const int FAKE_RANDOM = 0x75BCD15;
	private const uint CONTRIBUTED_XOR1 = 2855638699u;
	private const uint CONTRIBUTED_XOR2 = 332391089u;
	
	/// <summary>
	/// Public and static, so there is one coefficient set for every WonderHelper. It is passed by
	/// ref to each Create, Add, Remove, Get and Set call on m_resourcesContributed in this class.
	/// </summary>
	public static FuzzingCoefficients contributedCoefficients;
	
	/// <summary>
	/// Runs once before the type is first used, so contributedCoefficients is filled before any
	/// instance calls Reset, LoadObject or a contribution method.
	/// </summary>
	static WonderHelper()
	{
		contributedCoefficients = new FuzzingCoefficients { 
			random = FAKE_RANDOM,
			xor1 = CONTRIBUTED_XOR1,
			xor2 = CONTRIBUTED_XOR2,
		};
	}
	
	//Available states
	private static string STATE_IDLE = "state_idle";
	private static string STATE_CONSTRUCTION = "state_construction";
	private static string STATE_WORKING = "state_working";
	private static string STATE_FINISHED = "state_finished";
	private static string STATE_TAP_TO_FINISH = "state_tap_to_finish";
	private static string STATE_REPLACING = "state_replacing";
	private static string STATE_UPGRADING = "state_upgrading";

	/// <summary>
	/// Int ids used by the state machine, each paired with a string name above. The strings appear
	/// only in the save data written by GetSaveObject and matched in LoadObject. Renaming a string
	/// therefore changes which saved states load, while the ints are never written to the save
	/// data.
	/// </summary>
	private static int STATE_IDLE2 = 0;
	private static int STATE_CONSTRUCTION2 = 1;
	private static int STATE_WORKING2 = 2;
	private static int STATE_FINISHED2 = 3;
	private static int STATE_TAP_TO_FINISH2 = 4;
	private static int STATE_REPLACING2 = 5;
	private static int STATE_UPGRADING2 = 6;
	/// <summary>
	/// Created in InitStateMachine. IsConstructed, IsJobComplete, GetJobTimeLeft and GetSaveObject
	/// read nextState, while CanBuyThrough, CanHarvest, IsUpgrading and Update read currentState.
	/// The two groups can give different answers whenever nextState and currentState differ.
	/// </summary>
	private StateMachine2 m_stateMachine;
	
	/// <summary>
	/// Same object as ec.m_stats, taken in the constructor. Non-max wonder_stat bonuses are added
	/// to it, and GetRange, GetSlow, GetBattlePulse and GetBoostAmount read from it.
	/// </summary>
	private StatsHelper2 m_stats;

	//Contributed resources
	private FuzzedInt m_resourcesContributed;
	
	//Working timer
	private double m_startTime;

	/// <summary>
	/// Raised by DoJobBuyThrough. The WORKING and REPLACING handlers treat it as time having run
	/// out: they clear it and finish the job the next time they run.
	/// </summary>
	private bool m_buyThroughFlag = false;

	//Battle timer
	private double m_lastBattleTick;
	/// <summary>
	/// m_battleTimer grows by Time.fixedDeltaTime on each FixedUpdate away from home;
	/// m_lastBattleTick holds the timer value at the last heal pulse. Reset zeroes both.
	/// </summary>
	private double m_battleTimer;
	
	//Cooldown for the bonus buttons
	private double m_bonusStartTime;
	
	/// <summary>
	/// Fetched in InitOnceOnCreateNew. Every progress bar call here goes through it, so it has to
	/// exist before any state handler or Select runs.
	/// </summary>
	private Overlay m_overlay;

	//Area graphic
	GameObject m_rangeRadiusGraphic;

	//Pick icon
	GuitarPickController m_guitarPick;
	
	//Finish pick icon
	GuitarPickController m_finishPick;

    /// <summary>
    /// When true, OnAddedToSimulation skips per-stage XP and instead regenerates player info and
    /// saves. StartChange, StartReplace and InstantWonderReplace set it; Reset clears it.
    /// </summary>
    bool m_noxp;
	
	//Flag for hiding false power picks
	bool m_hideDisabledPick = false;
	/// <summary>
	/// Heal given to each damaged defender per battle pulse in FixedUpdate. It is cached from
	/// GetWonderHeal in OnAddedToSimulation when away from home, and Reset zeroes it.
	/// </summary>
	float m_WonderHeal = 0;
	
	//For the buff effect
	private List<EntityController> m_buffedTargets;

	/// <summary>
	/// Each static delegate below belongs to the method with the matching name. When it is
	/// non-null, that method passes this and its arguments to it, returns what it returns, and
	/// skips the C# body; when it is null, the body runs. The delegate types are generated by XLua.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_AddWonderRoadBonus;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_BuyThroughReplace;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanBeHarvested;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanBuyThrough;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelWork;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanContribute;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanHarvest;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CollectWonderHireTroop;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CollectWonderPowerResourceGeneration;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CollectWonderPowerSpell;
	private static XLua.__Gen_Hotfix_Delegate1450 __Hitfix0_Config;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_ContributeResources;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DestroyMe;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoJobBuyThrough;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_EnsureFinishPick;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_EnsureGuitarPick;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillActionIconDataList;
	private static XLua.__Gen_Hotfix_Delegate50 __Hitfix0_GetNextLevelBonusGeneral;
	private static XLua.__Gen_Hotfix_Delegate50 __Hitfix0_GetNextLevelBonusByAge;
	private static XLua.__Gen_Hotfix_Delegate50 __Hitfix0_GetCurrentLevelBonusGeneral;
	private static XLua.__Gen_Hotfix_Delegate50 __Hitfix0_GetCurrentLevelBonusByAge;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillNextLevelDataList;
	private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_IsBonusInBarInfo;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_LevelUp;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishConstruction;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ReadyToFinishConstruction;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ReadyToFinishUpgrading;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishReplace;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_FinishWork;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetBattlePulse;
	private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetBoostAmount;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetConstructionCost;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetContributionAmount;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetContributionType;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetHarvestResourceType;
	private static XLua.__Gen_Hotfix_Delegate108 __Hitfix0_GetJobSite;
	private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetJobTimeLeft;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetJobType;
	private static XLua.__Gen_Hotfix_Delegate111 __Hitfix0_GetLocalNotification;
	private static XLua.__Gen_Hotfix_Delegate46 __Hitfix0_GetRange;
	private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_GetRebate;
	private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_GetRefund;
	private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetSlow;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetStageXp;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetTotalXp;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetTroopCapacity;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetWonderHarvestBonus;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetWonderHeal;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetWonderRoadBonus;
	private static XLua.__Gen_Hotfix_Delegate108 __Hitfix0_GetWorkSite;
	private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetWorkTime;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_GiveRebate;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_HasLocalNotification;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideBuffEffect;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitRangeRadiusGraphic;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitStateMachine;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InstantContributeResources;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InstantWonderReplace;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsConstructed;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsUpgradeCompleted;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsJobComplete;
	private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_IsPlayerStatContainer;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsRebateAvailable;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsUpgrading;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_NumCitizensConsumed;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_NumStages;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_NumStagesComplete;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FillWonderBonusAdd;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FillWonderBonusNow;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_OnCooldown;
	private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_OnMoveComplete;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnNewWorldWakeup;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRemovedFromSimulation;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderHireTroop;
	private static XLua.__Gen_Hotfix_Delegate162 __Hitfix0_ProcessWonderPower;
	private static XLua.__Gen_Hotfix_Delegate162 __Hitfix0_ProcessWonderPowerHarvest;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderPowerPlayerStat;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderPowerResourceGeneration;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderPowerSpell;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderPowerStat;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessWonderPowerStorage;
	private static XLua.__Gen_Hotfix_Delegate155 __Hitfix0_ProcessXP;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RemoveWonderPowerPlayerStat;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RemoveWonderRoadBonus;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RemoveWonderSpell;
	private static XLua.__Gen_Hotfix_Delegate164 __Hitfix0_ReplaceWonder;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Select;
	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetContributedResources;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetProgressBarIcon;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_ShouldHarvestOnTap;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_ShouldSlow;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowBuffEffect;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartChange;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartConstruction;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartReplace;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartWork;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Unselect;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateCooldownBar;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateDisplay;
	private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_UpdateJobTime;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateProgressBar;

	/// <summary>
	/// Adds each road bonus to the player model as a non-persistent stat, only once the wonder is
	/// built. RemoveWonderRoadBonus subtracts the same amounts under the same condition, so the two
	/// calls need to be paired while the wonder stays constructed.
	/// </summary>
	public void AddWonderRoadBonus ()
	{
		if (__Hitfix0_AddWonderRoadBonus != null) {
			__Hitfix0_AddWonderRoadBonus (this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_road_bonus) && IsConstructed()) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_road_bonus]) {
				ec.pm.AddNonPersistent (wonderBonus.key, wonderBonus.amount);
			}
		}
	}

	/// <summary>
	/// Charges gems to finish a running replace at once. The price is the replace time for this
	/// wonder's age requirement, converted to gems. With too few gems it shows the shortage window
	/// and changes nothing. On success it hides both progress bars, releases the citizens and
	/// refreshes the display.
	/// </summary>
	private void BuyThroughReplace ()
	{
		if (__Hitfix0_BuyThroughReplace != null) {
			__Hitfix0_BuyThroughReplace (this);
			return;
		}
		// The price is recomputed here rather than taken from the button, so it is read again at
		// the moment of confirmation.
		int replaceCost = BuyoutCalculator.ConvertTimeToGems (GlobalVars.GetWonderReplaceTime (Util.GetAgeRequirement (ec.entityId)), true);
		int gems = ec.pm.GetTotalStat (TagEnum.GEMS);
		if (replaceCost > gems) {
			WinMgr.GetInstance ().NotEnoughCrowns ();
			return;
		}
		Analytics.Platform.SpendEvent ("finish_replace", "wonder", string.Empty, TagEnum.GEMS, replaceCost, Tag.GetStringFromTag (ec.entityId), 1, 1, gems, 0);

		ec.pm.SimSubtract (TagEnum.GEMS, replaceCost);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub (TagEnum.GEMS, replaceCost, TagEnum.time);
		m_overlay.SetProgressBarActive (false);
		m_overlay.SetProgressBarActive (false, TagEnum.progress_bar_wonder);
		Main.GetInstance ().citizenManager.StopCitizenJob (ec);
		ec.CompleteResearch (false);
		UpdateDisplay ();
	}

	/// <summary>
	/// True when the config holds any bonus paid out by tapping a pick: resource generation, spell
	/// or hired troop. Select, Unselect and Update use it to decide whether a cooldown bar applies.
	/// </summary>
	private bool CanBeHarvested ()
	{
		if (__Hitfix0_CanBeHarvested != null) {
			return __Hitfix0_CanBeHarvested (this);
		}
		return Config ().wonderBonuses.ContainsKey (TagEnum.wonder_resource_generation) || Config ().wonderBonuses.ContainsKey (TagEnum.wonder_spell) || Config ().wonderBonuses.ContainsKey (TagEnum.wonder_hire_troop);
	}

	/// <summary>
	/// Both job states are priced the same way, by comparing ec.GetJobBuyThroughCost with the
	/// player's gems; every other state returns false. It reads currentState, so a job that has
	/// only been requested in nextState is not yet buyable.
	/// </summary>
	public bool CanBuyThrough ()
	{
		if (__Hitfix0_CanBuyThrough != null) {
			return __Hitfix0_CanBuyThrough (this);
		}
		if (m_stateMachine.currentState == STATE_WORKING2) {
			return ec.GetJobBuyThroughCost () <= ec.pm.GetTotalStat (TagEnum.GEMS);
		} else if (m_stateMachine.currentState == STATE_REPLACING2) {
			return ec.GetJobBuyThroughCost () <= ec.pm.GetTotalStat (TagEnum.GEMS);
		}
		return false;
	}

	/// <summary>
	/// Cancels a running stage. It releases the citizens, takes one stage's worth back out of the
	/// contributed total, returns GetRefund's share of the resource to the player, and sends the
	/// wonder back to CONSTRUCTION so the stage can be paid again.
	/// </summary>
	private void CancelWork ()
	{
		if (__Hitfix0_CancelWork != null) {
			__Hitfix0_CancelWork (this);
			return;
		}
		Main.GetInstance ().citizenManager.StopCitizenJob (ec);
		m_resourcesContributed.Remove (ref contributedCoefficients, GetContributionAmount ());
		ec.CancelCurrentSpeedUpRequest ();
		ec.ResetTends ();
		// GetRefund is evaluated here while nextState is still WORKING, so GetJobTimeLeft returns
		// the real remaining time. If nextState were changed to CONSTRUCTION first, time left
		// would read 0 and working time would equal the full work time. The full refund would then
		// apply only if FREE_CANCEL_BUFFER exceeded the work time.
		int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (GetRefund ().Key);
		int maxPlayersTotalContributedResources = ec.pm.GetTotalMaxStat (GetRefund ().Key);

        Analytics.Platform.SpendEvent("start", "building", "wonder", GetRefund().Key, -GetRefund().Value, Tag.GetStringFromTag(ec.entityId), NumStagesComplete(), -1, currentPlayersTotalContributedResources, maxPlayersTotalContributedResources);
		ec.pm.SimAdd (GetRefund ().Key, GetRefund ().Value);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd (GetRefund ().Key, GetRefund ().Value, ChangeReason.CANCEL);
		m_stateMachine.nextState = STATE_CONSTRUCTION2;
		Main.GetInstance ().UpdateEntity (ec);
	}

	/// <summary>
	/// Needs both a full stage of the contribution resource and enough idle citizens. With a stage
	/// cost of 1,600 and numCitizens 2, a player holding 1,500, or with only one free citizen,
	/// cannot contribute.
	/// </summary>
	public bool CanContribute ()
	{

		if (__Hitfix0_CanContribute != null) {
			return __Hitfix0_CanContribute (this);
		}
		return ec.pm.GetTotalStat (GetContributionType()) >= GetContributionAmount() && Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed();

	}

	/// <summary>
	/// Tap-to-finish and upgrading always allow a tap. Otherwise the config must hold a tap-paid
	/// bonus and the pick must exist and be active. Spells, then hired troops, then qualify
	/// outright, while resource generation qualifies as soon as any bonus is a collectible or a
	/// resource the player can still hold.
	/// </summary>
	public bool CanHarvest ()
	{

		if (__Hitfix0_CanHarvest != null) {
			return __Hitfix0_CanHarvest (this);
		}
		if (m_stateMachine.currentState == STATE_TAP_TO_FINISH2 || m_stateMachine.currentState == STATE_UPGRADING2) {
			return true;
		}
		if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_resource_generation) || Config ().wonderBonuses.ContainsKey (TagEnum.wonder_spell) || Config ().wonderBonuses.ContainsKey (TagEnum.wonder_hire_troop)) {
			if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf) {
				if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_spell)) {
					return true;
				} else if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_hire_troop)) {
					return true;
				} else {
					foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_resource_generation]) {
						if (wonderBonus.key == TagEnum.COLLECTIBLE) {
							return true;
						} else if (ec.pm.CanHoldResource (wonderBonus.key)) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Pays out the hire-troop bonus. For each unit in the bonus amount, a random recipe is drawn
	/// from the mercenary camp's unlocks at the camp's level. It is delivered only if the camp is
	/// constructed and under its cap for that recipe.
	/// </summary>
	public void CollectWonderHireTroop ()
	{

		if (__Hitfix0_CollectWonderHireTroop != null) {
			__Hitfix0_CollectWonderHireTroop (this);
			return;
		}
		if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_hire_troop)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_hire_troop]) {
				int i_quantity = wonderBonus.amount;
				bool workShopHasCapacity = false;

				// Only the mercenary key is paid out. Any other key logs an error and then falls
				// through to the pick hiding, cooldown restart and entity update below.
				if (wonderBonus.key == TagEnum.mercenary) {
					EntityController mercenaryCamp = Main.GetInstance ().tagQuery.GetOne (TagEnum.mercenary_camp);
					if (mercenaryCamp == null) {
						workShopHasCapacity = false;
					} else if (i_quantity > 0) {
						{
							List<string> recipeUnLocl = mercenaryCamp.GetRecipeUnlocks (mercenaryCamp.GetLevel ());
							{
								for (int i = 0; i < i_quantity; i++) {
									// A fresh draw is made for each unit, so a payout of amount 3
									// can deliver three different recipes, or fewer than three if
									// some draws hit their cap.
									int k = Util.RandomRange (0, recipeUnLocl.Count);
									if (mercenaryCamp.IsConstructed () && mercenaryCamp.MercenaryCapCheck (recipeUnLocl [k])) {
										mercenaryCamp.DeliverFreeMercenary (recipeUnLocl [k]);
										string message = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("wonder_received_bonus"), 1, mercenaryCamp.GetRecipeDisplayName (recipeUnLocl [k]));
										ec.AddBubbleText (message);
										workShopHasCapacity = true;
									}
								}
							}
						}
					}
					// At least one delivery succeeded. When none did (no camp, a non-positive
					// amount, or every draw capped), the pick is hidden and flagged through
					// m_hideDisabledPick, and a message either names the camp or asks for one. The
					// break then leaves the loop before m_bonusStartTime is reset, so the old
					// cooldown start stands.
					if (workShopHasCapacity) {
						Main.GetInstance ().troopMgr.InvalidateRetrainMercenaries ();
						UpdateDisplay ();
					} else {
						m_hideDisabledPick = true;
						if (m_guitarPick != null) {
							Util.DisableGameObject (m_guitarPick.gameObject);
							if (mercenaryCamp != null) {
								GlobalMessage.Add (string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("wonder_troop_hire_error"), mercenaryCamp.GetDisplayName ()));
							} else {
								GlobalMessage.Add (string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("goody_mercs_build")));
							}
						}
						break;
					}
				} else {
					DBG.Log ("Only mercenaries can be hired at this time.", DBG.LogSeverity.ERROR);
				}
				// After a payout the pick hides and the cooldown restarts from now; FixedUpdate
				// shows the pick again once the cooldown has passed. The player model is saved
				// only when a mercenary was actually delivered.
				if (m_guitarPick != null) {
					Util.DisableGameObject (m_guitarPick.gameObject);
				}
				{
					m_bonusStartTime = Main.getTime ();

					Main.GetInstance ().UpdateEntity (ec);
					if (workShopHasCapacity) {
						Main.GetInstance ().SavePlayerModel ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pays out resource-generation bonuses at the player's current age. Collectibles are granted
	/// as one random item per unit of the amount, and every other resource is added to the player's
	/// stock. Afterwards the pick hides, the cooldown restarts, and the player state is saved if
	/// anything was granted.
	/// </summary>
	public void CollectWonderPowerResourceGeneration ()
	{
		if (__Hitfix0_CollectWonderPowerResourceGeneration != null) {
			__Hitfix0_CollectWonderPowerResourceGeneration(this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_resource_generation)) {
			bool shouldSave = false;
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_resource_generation]) {
				// The statistics source is set to WONDER_OUTPUT before each grant, so every random
				// collectible in the loop is recorded as wonder output.
				if (wonderBonus.key == TagEnum.COLLECTIBLE) {
					for (int i = 0; i < wonderBonus.GetAmount(ec.pm.GetAge()); i++) {
						BgAnalysis.BackgroundAnalysis.recordItemSource = ChangeReason.WONDER_OUTPUT;
						Collectible.GiveRandomCollectible (false, ec);
					}
					shouldSave = true;
				} else {
					bool markethasCapacity = false;
					// Oil needs a constructed oil_storage. Without one, the pick is hidden and
					// flagged, a message names the required building, and the method returns
					// before the cooldown restarts. No later bonus in the list is paid on that
					// tap.
					if (wonderBonus.key == TagEnum.OIL) {
						EntityController market = Main.GetInstance ().tagQuery.GetOne (TagEnum.oil_storage);
						if (market != null && market.IsConstructed ()) {
							markethasCapacity = true;
						}
						if (!markethasCapacity) {
							string marketErrorMessage = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("global_market_requirement");
							string marketDisplayName = EntityConfig.Get (TagEnum.oil_storage).GetDisplayName ();
							GlobalMessage.Add (string.Format (marketErrorMessage, marketDisplayName));
							m_hideDisabledPick = true;
							if (m_guitarPick != null) {
								Util.DisableGameObject (m_guitarPick.gameObject);
							}
							return;
						}
					}
					// The value SimAdd returns is subtracted from the full amount. With an amount
					// of 500 and a return of 200, amountToGive is 300, and that 300 is what
					// analytics and the bubble text report.
					int amountToGive = wonderBonus.GetAmount (ec.pm.GetAge ()) - ec.pm.SimAdd (wonderBonus.key, wonderBonus.GetAmount (ec.pm.GetAge ()));
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd (wonderBonus.key, wonderBonus.GetAmount (ec.pm.GetAge ()), ChangeReason.WONDER_OUTPUT);
					{
						int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (wonderBonus.key);
						int maxPlayersTotalContributedResources = ec.pm.GetTotalMaxStat (wonderBonus.key);

                        Analytics.Platform.EarnEvent("harvest", "wonder", string.Empty, wonderBonus.key, amountToGive, amountToGive, 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, currentPlayersTotalContributedResources, maxPlayersTotalContributedResources);
						string message = NumericFormatter.ToDelimitedString (amountToGive) + UIMarkup.GetResourceTextIcon (wonderBonus.key);
						ec.AddBubbleText (message);
						shouldSave = true;
					}
				}
			}
			// Reached only when no early return happened: the pick hides, the cooldown clock
			// restarts from now, and the entity record is updated.
			if (m_guitarPick != null) {
				Util.DisableGameObject (m_guitarPick.gameObject);
			}
			{
				m_bonusStartTime = Main.getTime ();
				Main.GetInstance ().UpdateEntity (ec);
				if (shouldSave) {
					Main.GetInstance ().SavePlayerState ();
				}

			}
		}
	}

	/// <summary>
	/// Tops each spell up to its bonus amount instead of adding a fixed count. With amount 3 and
	/// one copy already owned, i_quantity is 2 and two copies are added.
	/// </summary>
	public void CollectWonderPowerSpell ()
	{
		if (__Hitfix0_CollectWonderPowerSpell != null) {
			__Hitfix0_CollectWonderPowerSpell(this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell)) {
			bool shouldSave = false;
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_spell]) {
				int i_quantity = wonderBonus.amount - SpellMgr.instance.GetSpellCount(wonderBonus.key);
				for (int i = 0; i < i_quantity; i++) {
					SpellMgr.instance.AddToSpellInventory(wonderBonus.key);
					shouldSave = true;
				}
				// When nothing has been added so far, the pick is hidden and flagged, a cap
				// message names the spell, and the method returns without restarting the cooldown.
				if (shouldSave) {
					string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_received_bonus"), i_quantity, SpellConfig.Get(wonderBonus.key).GetDisplayName());
					ec.AddBubbleText(message);
					UpdateDisplay();
				}
				else {
					m_hideDisabledPick = true;
					if (m_guitarPick != null) {
						Util.DisableGameObject(m_guitarPick.gameObject);
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_spell_cap_error"), SpellConfig.Get(wonderBonus.key).GetDisplayName()));
					}
					return;
				}
			}
			if (m_guitarPick != null) {
				Util.DisableGameObject(m_guitarPick.gameObject);
			}
			{
				m_bonusStartTime = Main.getTime();
				Main.GetInstance().UpdateEntity(ec);
				if (shouldSave) {
					Main.GetInstance().SavePlayerModel();
				}
			}
		}
	}

	/// <summary>
	/// Every cost, stage count, work time, XP total and bonus list in this class is read through
	/// this call on the entity's own config.
	/// </summary>
	public WonderHelperConfig Config ()
	{
		if (__Hitfix0_Config != null) {
			return __Hitfix0_Config (this);
		}
		return ec.c.wonderHelperConfig;
	}

	//override = true when instant contribute resources
	public void ContributeResources (bool instantOverride = false)
	{
		if (__Hitfix0_ContributeResources != null) {
			__Hitfix0_ContributeResources( this, instantOverride);
			return;
		}
		// Pays one stage. The resource is taken from the player before the contributed total
		// grows, and the total grows before FinishWork or StartWork runs, so FinishWork's
		// completion test already counts this stage. With instantOverride the stage completes at
		// once, no citizen job is started, and no timer runs.
		int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (GetContributionType ());
		int maxPlayersTotalContributedResources = ec.pm.GetTotalMaxStat (GetContributionType ());

		Analytics.Platform.SpendEvent ("start", "building", "wonder", GetContributionType (), GetContributionAmount (), Tag.GetStringFromTag (ec.entityId), NumStagesComplete (), 1, currentPlayersTotalContributedResources, maxPlayersTotalContributedResources);

		ec.pm.SimSubtract (GetContributionType (), GetContributionAmount ());
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub (GetContributionType (), GetContributionAmount (), TagEnum.none);

		m_resourcesContributed.Add (ref contributedCoefficients, GetContributionAmount ());

		if (instantOverride) {
			FinishWork (true);
		} else {
			StartWork ();
		}
		Main.GetInstance ().SavePlayerState ();
	}


	/// <summary>
	/// Tears this wonder down. It dismisses an active terracotta army, withdraws player-stat and
	/// spell bonuses if the wonder was built, removes the entity from the world and simulation, and
	/// then credits every resource the entity still held back to the player.
	/// </summary>
	private void DestroyMe ()
	{
		if (__Hitfix0_DestroyMe != null) {
			__Hitfix0_DestroyMe( this);
			return;
		}
		if (ec.GetTagComponent ().HasTag (TagEnum.wonder_terra_cotta_army) && ec.display.GetState () == "activated") {
			ec.RemoveTerraCottaArmy ();
		}
		if (ec.IsConstructed ()) {
			RemoveWonderPowerPlayerStat ();
			RemoveWonderSpell ();
		}
		Main.GetInstance ().DeleteGameObject (ec);
		Main.GetInstance ().RemoveFromSimulation (ec);
		for (int i = 0; i < ec.GetResourceTypes().Count; i++) {
			if (ec.entityId != TagEnum.wonder_forbidden_city) {
				ec.pm.SimAdd (ec.GetResourceTypes () [i], ec.GetResourceAvailable (ec.GetResourceTypes () [i]));
			} else {
				// The forbidden city credits a charge_ stat instead of the resource itself:
				// resource type GOLD gives the name charge_gold, which is parsed into a TagEnum.
				// Enum.Parse throws ArgumentException when no member has that name.
				ec.pm.SimAdd ((TagEnum)System.Enum.Parse (typeof(TagEnum), "charge_" + ec.GetResourceTypes () [i].ToString ().ToLower ()), ec.GetResourceAvailable (ec.GetResourceTypes () [i]));
			}
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd (ec.GetResourceTypes () [i], ec.GetResourceAvailable (ec.GetResourceTypes () [i]), GETRESON.NONE);
		}
	}

	/// <summary>
	/// Charges the buy-through price and raises m_buyThroughFlag. The job itself does not finish in
	/// this call; it finishes when the WORKING or REPLACING handler next runs and sees the flag.
	/// The analytics stage number is NumStagesComplete()+1, meaning the stage being bought.
	/// </summary>
	public void DoJobBuyThrough ()
	{
		if (__Hitfix0_DoJobBuyThrough != null) {
			__Hitfix0_DoJobBuyThrough( this);
			return;
		}
		int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (TagEnum.GEMS);
		Analytics.Platform.SpendEvent ("finish", "building", "wonder", TagEnum.GEMS, ec.GetJobBuyThroughCost (), Tag.GetStringFromTag (ec.entityId), NumStagesComplete () + 1, 1, currentPlayersTotalContributedResources, 0);

		ec.pm.SimSubtract (TagEnum.GEMS, ec.GetJobBuyThroughCost ());
		m_buyThroughFlag = true;

		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime (ec.GetJobBuyThroughCost ());
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub (TagEnum.GEMS, ec.GetJobBuyThroughCost (), TagEnum.time);
	}

	/// <summary>
	/// Creates the treasure-icon finish pick on first need. The TAP_TO_FINISH and UPGRADING
	/// handlers call this before enabling the pick, so m_finishPick is set before they touch it.
	/// </summary>
	private void EnsureFinishPick ()
	{
		if (__Hitfix0_EnsureFinishPick != null) {
			__Hitfix0_EnsureFinishPick( this);
			return;
		}
		if (m_finishPick == null) {
			m_finishPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Treasure);
		}
	}

	/// <summary>
	/// Creates the collect pick once, choosing the icon in a fixed order of bonus kinds. Resource
	/// generation comes first and uses the first bonus's key: gold, treasure for collectibles, oil,
	/// otherwise food. Spells come next and use the wonder tag, then hired troops. With none of
	/// these the pick stays null.
	/// </summary>
	private void EnsureGuitarPick ()
	{
		if (__Hitfix0_EnsureGuitarPick != null) {
			__Hitfix0_EnsureGuitarPick( this);
			return;
		}
		if (m_guitarPick == null) {
			if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_resource_generation)) {
				WonderBonus wonderBonus = Config().wonderBonuses[TagEnum.wonder_resource_generation][0];
				if (m_guitarPick == null) {
					GuitarPick.Icon icon;
					if (wonderBonus.key == TagEnum.GOLD) {
						icon = GuitarPick.Icon.Gold;
					} else if (wonderBonus.key == TagEnum.COLLECTIBLE) {
						icon = GuitarPick.Icon.Treasure;
					} else if (wonderBonus.key == TagEnum.OIL) {
						icon = GuitarPick.Icon.Oil;
					} else {
						icon = GuitarPick.Icon.Food;
					}
					m_guitarPick = Util.AttachGuitarpickToGameObject (ec, icon);
				}
			} else if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_spell)) {
				if (ec.GetTagComponent ().HasTag (TagEnum.wonder_colosseum)) {
					m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Colosseum);
				} else if (ec.GetTagComponent ().HasTag (TagEnum.wonder_terra_cotta_army)) {
					m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Terracotta);
				} else if (ec.GetTagComponent ().HasTag (TagEnum.wonder_brandenberg_gate)) {
					m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Brandenburg);
				} else {
					m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Treasure);
				}
			} else if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_hire_troop)) {
				m_guitarPick = Util.AttachGuitarpickToGameObject (ec, GuitarPick.Icon.Mercenary);
			}
		}
	}

	/// <summary>
	/// Builds context buttons from nextState. WORKING adds finish and cancel. FINISHED adds
	/// replace, unless an upgrade is running. REPLACING adds a gem finish.
	/// </summary>
	public void FillActionIconDataList (List<ActionIconData> actionIconDataList)
	{
		if (__Hitfix0_FillActionIconDataList != null) {
			__Hitfix0_FillActionIconDataList( this, actionIconDataList);
			return;
		}
		if (m_stateMachine.nextState == STATE_WORKING2) {
			ActionIconData actionIcon = new ActionIconData
			{
				id = "action_finish",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
				cost = ec.GetJobBuyThroughCost(),
				costType = TagEnum.GEMS,
				icon = "finish",
				action = () =>
				{
					if (ec.CanBuyThrough()) {
						ec.DoBuyThrough();
					}
					else {
						WinMgr.GetInstance().NotEnoughCrowns();
					}
				},
			};
			actionIconDataList.Add(actionIcon);
			actionIcon = new ActionIconData
			{
				id = "action_cancel",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
				icon = "cancel",
				action = () =>
				{
					string popupMessage = "popup_wonder_refund_half";
					// Elapsed working time chooses the refund wording by the same test GetRefund
					// uses for the amount, so the popup states what CancelWork will pay.
					double workingTime = GetWorkTime() - GetJobTimeLeft();
					if (workingTime < GlobalVars.FREE_CANCEL_BUFFER) {
						popupMessage = "popup_wonder_refund_full";
					}
					string popupTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
					string popupText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(popupMessage), NumericFormatter.ToDelimitedString(GetRefund().Value), UIMarkup.GetResourceTextIcon(GetRefund().Key));
					WinMgr.GetInstance().ShowYesNoPopup(popupTitle, popupText, () =>
					{
						// The popup can be confirmed after the work has already ended on its own;
						// this check stops a late confirmation from cancelling anything when the
						// wonder is no longer working.
						if (m_stateMachine.currentState == STATE_WORKING2)
						{
							CancelWork();
						}
					});
				},
			};
			actionIconDataList.Add(actionIcon);
		}
		if (m_stateMachine.nextState == STATE_FINISHED2 && !ec.IsUpgrading()) {
			ActionIconData actionIcon = new ActionIconData
			{
				icon = "wonderswap",
			};
			// Under this rails condition the replace button stays visible but its action does
			// nothing.
			if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoWonderChange())
			{
				actionIcon.action = () => { };
			}
			else
			{
				actionIcon.action = () =>
				{
					WinMgr.GetInstance().ShowWonderReplaceWin(ec);
				};
			}
			actionIcon.id = "wonder_replace_action";
			actionIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_action");
			actionIconDataList.Add(actionIcon);
		}
		if (m_stateMachine.nextState == STATE_REPLACING2) {
			int replaceTime = Util.GetAgeRequirement (ec.entityId);
			// The true argument here matches the argument BuyThroughReplace passes to the same
			// conversion, so the price shown and the price charged agree.
			int timeCost = BuyoutCalculator.ConvertTimeToGems (GlobalVars.GetWonderReplaceTime (replaceTime), true);
			ActionIconData actionIcon = new ActionIconData
			{
				id = "action_finish",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
				cost = timeCost,
				costType = TagEnum.GEMS,
				icon = "finish",
				action = () =>
				{

					// A price of zero or less skips the confirmation and finishes straight away.
					// Otherwise the player must hold enough gems and then confirm.
					if (timeCost > 0) {
						if (timeCost <= ec.pm.GetTotalStat (TagEnum.GEMS)) {
							string title = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_finish_now");
							string body = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_finish_task"), NumericFormatter.ToDelimitedString (timeCost), UIMarkup.GetResourceTextIcon (TagEnum.GEMS));
							WinMgr.GetInstance ().ShowYesNoPopup (title, body, true, timeCost - 1, BuyThroughReplace);
						} else {
							WinMgr.GetInstance ().NotEnoughCrowns ();
						}
					} else {
						BuyThroughReplace();
					}
				},
			};
			actionIconDataList.Add(actionIcon);
		}
	}

	/// <summary>
	/// Change from this level to the next, truncated to int. At max level the next side reuses the
	/// current value, so the result is 0. For levels giving 10.0 and 12.5 it returns 2.
	/// </summary>
	private int GetNextLevelBonusGeneral (WonderBonus bonus)
	{
		if (__Hitfix0_GetNextLevelBonusGeneral != null) {
			return __Hitfix0_GetNextLevelBonusGeneral( this, bonus);
		}
		float currentLevelEffect = bonus.GetAmountByLevel (ec.GetLevel ());
		float nextLevelEffect = 0;
		if (ec.GetMaxLevel () > ec.GetLevel ()) {
			nextLevelEffect = bonus.GetAmountByLevel (ec.GetLevel () + 1);
		} else {
			nextLevelEffect = currentLevelEffect;
		}
		return (int)(nextLevelEffect - currentLevelEffect);
	}

	/// <summary>
	/// Scales the per-level step by the ratio of the age amount to the current level amount,
	/// rounded to the nearest whole number. An age amount of 300, current level 100 and next level
	/// 120 give 300/100*20 = 60.
	/// </summary>
	private int GetNextLevelBonusByAge (WonderBonus bonus)
	{
		if (__Hitfix0_GetNextLevelBonusByAge != null) {
			return __Hitfix0_GetNextLevelBonusByAge( this, bonus);
		}
		float currentLevelEffect = bonus.GetAmountByLevel (ec.GetLevel ());
		float nextLevelEffect = 0;
		if (ec.GetLevel () < ec.GetMaxLevel ()) {
			nextLevelEffect = bonus.GetAmountByLevel (ec.GetLevel () + 1);
		} else {
			nextLevelEffect = currentLevelEffect;
		}
		float result = (bonus.GetAmount (ec.GetAge ()) / currentLevelEffect) * (nextLevelEffect - currentLevelEffect);
		return Mathf.RoundToInt (result);
	}

	/// <summary>
	/// Change gained by reaching the current level, truncated to int. FillNextLevelDataList shows
	/// it while UPGRADING.
	/// </summary>
	private int GetCurrentLevelBonusGeneral (WonderBonus bonus)
	{
		if (__Hitfix0_GetCurrentLevelBonusGeneral != null) {
			return __Hitfix0_GetCurrentLevelBonusGeneral( this, bonus);
		}
		float previousLevelEffect = bonus.GetAmountByLevel (ec.GetLevel () - 1);
		float currentLevelEffect = bonus.GetAmountByLevel (ec.GetLevel ());
		return (int)(currentLevelEffect - previousLevelEffect);
	}

	/// <summary>
	/// Same scaling as GetNextLevelBonusByAge, shifted one level back. An age amount of 300,
	/// previous level 100 and current level 120 give 300/100*20 = 60.
	/// </summary>
	private int GetCurrentLevelBonusByAge (WonderBonus bonus)
	{
		if (__Hitfix0_GetCurrentLevelBonusByAge != null) {
			return __Hitfix0_GetCurrentLevelBonusByAge( this, bonus);
		}
		float previousLevelEffect = bonus.GetAmountByLevel (ec.GetLevel () - 1);
		float currentLevelEffect = bonus.GetAmountByLevel (ec.GetLevel ());
		float result = (bonus.GetAmount (ec.GetAge ()) / previousLevelEffect) * (currentLevelEffect - previousLevelEffect);
		return Mathf.RoundToInt (result);
	}

	/// <summary>
	/// Turns each bonus into an info row. Skipped are colosseum bonuses whose key name mentions
	/// defender, storage and spell bonuses, the mercenary hire bonus, and any bonus without a
	/// description id.
	/// </summary>
	public void FillInfoBarDataList (List<InfoBarData> infoBarDataList)
	{
		if (__Hitfix0_FillInfoBarDataList != null) {
			__Hitfix0_FillInfoBarDataList( this, infoBarDataList);
			return;
		}
		foreach (List<WonderBonus> bonusList in Config().wonderBonuses.Values) {
			foreach (WonderBonus bonus in bonusList) {
				string keyName = Tag.GetStringFromTag (bonus.key);
				if (ec.HasTag (TagEnum.wonder_colosseum) && keyName.ToLower ().Contains ("defender")) {
					continue;
				}
				if (bonus.bonusType == TagEnum.wonder_storage || bonus.bonusType == TagEnum.wonder_spell || !IsBonusInBarInfo (bonus) || bonus.descriptionID == 0) {
					continue;
				}
				// The default text is the raw amount; the branches below add a sign, a percent
				// sign or time formatting depending on the bonus type.
				string bonusValue = bonus.amount.ToString ();
				if (bonus.bonusType == TagEnum.wonder_harvest) {
					bonusValue = "+" + bonus.amount + "%";
				} else if (bonus.bonusType == TagEnum.wonder_road_bonus) {
					bonusValue = "+" + bonus.amount + "%";
				} else if (bonus.bonusType == TagEnum.wonder_stat) {
					// Percent boosts and slow: a key name containing time but not harvest gets a
					// minus, any other gets a plus, so an amount of 10 reads -10% or +10%.
					// Contains is case-sensitive here.
					if (keyName.Contains ("boost") || bonus.key == TagEnum.SLOW) {
						if (keyName.Contains ("time") && !keyName.Contains ("harvest")) {
							bonusValue = "-" + bonus.amount + "%";
						} else {
							bonusValue = "+" + bonus.amount + "%";
						}
					} else if (bonus.key == TagEnum.wonder_heal) {
						bonusValue = bonus.GetAmount (ec.pm.GetAge ()).ToString ();
					} else if (bonus.key == TagEnum.wonder_battle_pulse) {
						bonusValue = UIMarkup.GetTimeString (bonus.amount);
					}
				} else if (bonus.bonusType == TagEnum.wonder_player_stat) {
					// Player stats whose key name contains DISCOUNT get a minus, others a plus,
					// and percent stats gain a trailing %. Collectibles always read +amount
					// without a percent sign.
					if (bonus.key != TagEnum.COLLECTIBLES) {
						if (keyName.Contains ("DISCOUNT")) {
							bonusValue = "-";
						} else {
							bonusValue = "+";
						}
						bonusValue += NumericFormatter.ToDelimitedString (bonus.amount);
						if (bonus.isPercent) {
							bonusValue += "%";
						}
					} else {
						bonusValue = "+" + NumericFormatter.ToDelimitedString (bonus.amount);
					}
				} else if (bonus.bonusType == TagEnum.wonder_hire_troop) {
					bonusValue = "+" + bonus.amount;
				} else if (bonus.bonusType == TagEnum.wonder_resource_generation) {
					bonusValue = "+" + NumericFormatter.ToDelimitedString (bonus.GetAmount (ec.pm.GetAge ()));
				} else if (bonus.bonusType == TagEnum.wonder_processtime) {

					bonusValue = UIMarkup.GetTimeString (bonus.amount);
				}
				InfoBarData infoBarData = new InfoBarData
				{
					subtitle = LocMgr.instance.Get(bonus.descriptionID),
					title = bonusValue,
					spriteId = "icon_action_time_bonus",
				};
				// Icon chosen by key. Keys not listed keep the time-bonus icon set in the
				// initializer.
				if (bonus.key == TagEnum.GOLD || bonus.key == TagEnum.TOLL_BONUS) {
					infoBarData.spriteId = "icon_action_gold";
				} else if (bonus.key == TagEnum.OIL) {
					infoBarData.spriteId = "icon_action_OIL";
				} else if (bonus.key == TagEnum.DEFENDER_HEALTH_BONUS
						   || bonus.key == TagEnum.boost_barracks_hitpoints
						   || bonus.key == TagEnum.boost_castle_hitpoints
						   || bonus.key == TagEnum.TECH_TROOP_HITPOINT_BONUS
						   || bonus.key == TagEnum.FARM_HEALTH_BONUS
						   || bonus.key == TagEnum.CARAVAN_HEALTH_BONUS
						   || bonus.key == TagEnum.boost_wall_hitpoints
						   || bonus.key == TagEnum.TECH_DEFENDER_INFANTRY_HITPOINT_BONUS) {
					infoBarData.spriteId = "icon_action_hitpoints";
				} else if (bonus.key == TagEnum.boost_gather_amount
						   || bonus.key == TagEnum.TECH_COST_DISCOUNT
						   || bonus.key == TagEnum.UNIT_UPGRADE_DISCOUNT
						   || bonus.key == TagEnum.LOOT_REFUND
						   || bonus.key == TagEnum.STEALING_BONUS
						   || bonus.key == TagEnum.COLLECTIBLES) {
					infoBarData.spriteId = "icon_action_chest";
				} else if (bonus.key == TagEnum.wonder_heal) {
					infoBarData.spriteId = "icon_action_healing";
				} else if (bonus.key == TagEnum.SLOW) {
					infoBarData.spriteId = "icon_action_slows";
				} else if (bonus.key == TagEnum.boost_harvest_time) {
					infoBarData.spriteId = "icon_action_food";
				} else if (bonus.key == TagEnum.mercenary) {
					infoBarData.spriteId = "icon_action_troop_type_b";
				} else if (bonus.key == TagEnum.FACTORY_TROOP_ATTACK_BONUS
						   || bonus.key == TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS) {
					infoBarData.spriteId = "icon_action_dps";
				} else if (bonus.key == TagEnum.WONDER_VAULT_CAP_BONUS) {
					infoBarData.spriteId = "icon_action_vault";
				} else if (bonus.key == TagEnum.PARTISAN_DEFENDERS) {
					infoBarData.spriteId = "icon_action_wave_size";
				} else if (bonus.key == TagEnum.RANGE) {
					infoBarData.spriteId = "icon_action_radius";
				}
				infoBarDataList.Add(infoBarData);
			}
		}
	}


	/// <summary>
	/// Same rows as FillInfoBarDataList plus the change the next level brings; while UPGRADING, the
	/// change shown is the one the current level just added. Unlike FillInfoBarDataList, it does
	/// not skip storage bonuses or colosseum defender keys.
	/// </summary>
	public void FillNextLevelDataList (List<InfoBarData> infoBarDataList)
	{
		if (__Hitfix0_FillNextLevelDataList != null) {
			__Hitfix0_FillNextLevelDataList( this, infoBarDataList);
			return;
		}
		foreach (List<WonderBonus> bonusList in Config().wonderBonuses.Values) {
			foreach (WonderBonus bonus in bonusList) {
				string keyName = Tag.GetStringFromTag (bonus.key);
				if (IsBonusInBarInfo (bonus) && bonus.bonusType != TagEnum.wonder_spell && bonus.descriptionID != 0) {
					string bonusValue = bonus.amount.ToString ();
					int nextLevelvalue = GetNextLevelBonusGeneral (bonus);
					int levelByAgeValue = GetNextLevelBonusByAge (bonus);
					if (m_stateMachine.currentState == STATE_UPGRADING2) {
						nextLevelvalue = GetCurrentLevelBonusGeneral (bonus);
						levelByAgeValue = GetCurrentLevelBonusByAge (bonus);
					}
					// The change is shown as a magnitude, and its direction travels separately in
					// isNegativeNextLevel, which becomes negativeChange.
					string nextLevelBonusValue = Mathf.Abs (nextLevelvalue).ToString ();
					bool isZeroNextLevel = nextLevelvalue == 0;
					bool isNegativeNextLevel = nextLevelvalue < 0;
					if (bonus.bonusType == TagEnum.wonder_harvest) {
						bonusValue = "+" + bonus.amount + "%";
						nextLevelBonusValue = Mathf.Abs (nextLevelvalue) + "%";
					} else if (bonus.bonusType == TagEnum.wonder_road_bonus) {
						bonusValue = "+" + bonus.amount + "%";
						nextLevelBonusValue = Mathf.Abs (nextLevelvalue) + "%";
					} else if (bonus.bonusType == TagEnum.wonder_stat) {
						if (keyName.Contains ("boost") || bonus.key == TagEnum.SLOW) {
							if (keyName.Contains ("time") && !keyName.Contains ("harvest")) {
								bonusValue = "-" + bonus.amount + "%";
								nextLevelBonusValue = Mathf.Abs (nextLevelvalue) + "%";
								// For keys displayed with a minus, the direction flag is inverted,
								// so a growing reduction is marked the same way as the minus in
								// the value.
								isNegativeNextLevel = !isNegativeNextLevel;
							} else {
								bonusValue = "+" + bonus.amount + "%";
								nextLevelBonusValue = Mathf.Abs (nextLevelvalue) + "%";
							}
						} else if (bonus.key == TagEnum.wonder_heal) {
							// Heal and resource-generation values are shown at the player's age,
							// so their change comes from levelByAgeValue rather than from the
							// plain level difference.
							bonusValue = bonus.GetAmount (ec.pm.GetAge ()).ToString ();
							nextLevelBonusValue = Mathf.Abs (levelByAgeValue).ToString ();
							isZeroNextLevel = levelByAgeValue == 0;
							isNegativeNextLevel = levelByAgeValue < 0;
						} else if (bonus.key == TagEnum.wonder_battle_pulse) {
							bonusValue = UIMarkup.GetTimeString (bonus.amount);
							nextLevelBonusValue = UIMarkup.GetTimeString (Mathf.Abs (nextLevelvalue));
						}
					} else if (bonus.bonusType == TagEnum.wonder_player_stat) {
						if (bonus.key != TagEnum.COLLECTIBLES) {
							if (keyName.Contains ("DISCOUNT")) {
								bonusValue = "-";
								isNegativeNextLevel = !isNegativeNextLevel;
							} else {
								bonusValue = "+";
							}
							bonusValue += NumericFormatter.ToDelimitedString (bonus.amount);
							nextLevelBonusValue = NumericFormatter.ToDelimitedString (Mathf.Abs (nextLevelvalue));

							if (bonus.isPercent) {
								bonusValue += "%";
								nextLevelBonusValue += "%";
							}
						} else {
							bonusValue = "+" + NumericFormatter.ToDelimitedString (bonus.amount);
							nextLevelBonusValue = NumericFormatter.ToDelimitedString (Mathf.Abs (nextLevelvalue));
						}
					} else if (bonus.bonusType == TagEnum.wonder_hire_troop) {
						bonusValue = "+" + bonus.amount;
						nextLevelBonusValue = Mathf.Abs (nextLevelvalue).ToString ();
					} else if (bonus.bonusType == TagEnum.wonder_resource_generation) {
						bonusValue = "+" + NumericFormatter.ToDelimitedString (bonus.GetAmount (ec.pm.GetAge ()));
						nextLevelBonusValue = NumericFormatter.ToDelimitedString (Mathf.Abs (levelByAgeValue));
						isZeroNextLevel = levelByAgeValue == 0;
						isNegativeNextLevel = levelByAgeValue < 0;
					} else if (bonus.bonusType == TagEnum.wonder_processtime) {
						bonusValue = UIMarkup.GetTimeString (bonus.amount);
						nextLevelBonusValue = UIMarkup.GetTimeString (Mathf.Abs (nextLevelvalue));
					}
					InfoBarData infoBarData = new InfoBarData
					{
						subtitle = LocMgr.instance.Get(bonus.descriptionID),
						title = bonusValue,
						spriteId = "icon_action_time_bonus",
					};
					// The change is attached only when another level exists or an upgrade is
					// pending, and only when it is non-zero; at max level the row shows the value
					// alone.
					if (ec.GetLevel () < ec.GetMaxLevel () || m_stateMachine.currentState == STATE_UPGRADING2) {
						if (!isZeroNextLevel) {
							infoBarData.changedAmount = nextLevelBonusValue;
							infoBarData.negativeChange = (byte)(isNegativeNextLevel ? 1 : 0);
						}
					}
					if (bonus.key == TagEnum.GOLD || bonus.key == TagEnum.TOLL_BONUS) {
						infoBarData.spriteId = "icon_action_gold";
					} else if (bonus.key == TagEnum.OIL) {
						infoBarData.spriteId = "icon_action_OIL";
					} else if (bonus.key == TagEnum.DEFENDER_HEALTH_BONUS
							   || bonus.key == TagEnum.boost_barracks_hitpoints
							   || bonus.key == TagEnum.boost_castle_hitpoints
							   || bonus.key == TagEnum.TECH_TROOP_HITPOINT_BONUS
							   || bonus.key == TagEnum.FARM_HEALTH_BONUS
							   || bonus.key == TagEnum.CARAVAN_HEALTH_BONUS
							   || bonus.key == TagEnum.boost_wall_hitpoints
							   || bonus.key == TagEnum.TECH_DEFENDER_INFANTRY_HITPOINT_BONUS) {
						infoBarData.spriteId = "icon_action_hitpoints";
					} else if (bonus.key == TagEnum.boost_gather_amount
							   || bonus.key == TagEnum.TECH_COST_DISCOUNT
							   || bonus.key == TagEnum.UNIT_UPGRADE_DISCOUNT
							   || bonus.key == TagEnum.LOOT_REFUND
							   || bonus.key == TagEnum.STEALING_BONUS
							   || bonus.key == TagEnum.COLLECTIBLES
							   ) {
						infoBarData.spriteId = "icon_action_chest";
					} else if (bonus.key == TagEnum.wonder_heal) {
						infoBarData.spriteId = "icon_action_healing";
					} else if (bonus.key == TagEnum.SLOW) {
						infoBarData.spriteId = "icon_action_slows";
					} else if (bonus.key == TagEnum.boost_harvest_time) {
						infoBarData.spriteId = "icon_action_food";
					} else if (bonus.key == TagEnum.mercenary) {
						infoBarData.spriteId = "icon_action_troop_type_b";
					} else if (bonus.key == TagEnum.FACTORY_TROOP_ATTACK_BONUS
							   || bonus.key == TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS) {
						infoBarData.spriteId = "icon_action_dps";
					} else if (bonus.key == TagEnum.WONDER_VAULT_CAP_BONUS) {
						infoBarData.spriteId = "icon_action_vault";
					} else if (bonus.key == TagEnum.PARTISAN_DEFENDERS) {
						infoBarData.spriteId = "icon_action_wave_size";
					} else if (bonus.key == TagEnum.RANGE) {
						infoBarData.spriteId = "icon_action_radius";
					}
					infoBarDataList.Add(infoBarData);
				}
			}
		}
	}

	/// <summary>
	/// The mercenary hire bonus is the one bonus kept off both info lists.
	/// </summary>
	private bool IsBonusInBarInfo (WonderBonus bonus)
	{
		if (__Hitfix0_IsBonusInBarInfo != null) {
			return __Hitfix0_IsBonusInBarInfo( this, bonus);
		}
		if (bonus.bonusType == TagEnum.wonder_hire_troop && bonus.key == TagEnum.mercenary) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Routes a level-up by progress. Combat tests and god mode jump straight to FINISHED. An
	/// unbuilt wonder goes to TAP_TO_FINISH, and a built one goes to UPGRADING, where the finish
	/// pick waits for the player's tap.
	/// </summary>
	public void LevelUp ()
	{
		if (__Hitfix0_LevelUp != null) {
			__Hitfix0_LevelUp( this);
			return;
		}
		if (GlobalVars.isDoingCombatTest || Main.godMode) {
			m_stateMachine.nextState = STATE_FINISHED2;
		} else if (!IsConstructed ()) {
			ReadyToFinishConstruction ();
		} else {
			ReadyToFinishUpgrading ();
		}
	}

	/// <summary>
	/// Completes construction or an upgrade on the finishing tap, with fireworks. From
	/// TAP_TO_FINISH, every bonus kind is applied at full current-level amounts, the town hall
	/// rechecks the road bonus, and health is filled. From any other state, only this level's
	/// increment is added for storage, stat and player-stat bonuses.
	/// </summary>
	public void FinishConstruction ()
	{
		if (__Hitfix0_FinishConstruction != null) {
			__Hitfix0_FinishConstruction( this);
			return;
		}
		ParticleEffectsMgr.instance.Play (TagEnum.fireworks, ec);
		AudioMgr.Play (TagEnum.fireworks);
		if (m_stateMachine.currentState == STATE_TAP_TO_FINISH2)
		{
			// nextState becomes FINISHED before ProcessWonderPower is called, because
			// ProcessWonderPower acts only when IsConstructed reads FINISHED.
			m_stateMachine.nextState = STATE_FINISHED2;
			FillWonderBonusNow();
			ProcessWonderPower(new IncomingData(TagEnum.wonder_storage, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_stat, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_player_stat, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_spell, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_resource_generation, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_hire_troop, TagEnum.NULL, 0));

			if (Util.GetCurrentWorldTownHall() != null)
			{
				Util.GetCurrentWorldTownHall().CheckAndApplyWonderRoadBonus(ec);
			}
			ec.FillHealth();
		}
		else
		{
			m_stateMachine.nextState = STATE_FINISHED2;
			// Bonuses from earlier levels are already applied, so only the step is added: level 1
			// at 10 and level 2 at 15 adds 5, for 15 in total. FillWonderBonusNow then resets
			// amount to 15 for display and later removal.
			FillWonderBonusAdd ();
			ProcessWonderPower(new IncomingData(TagEnum.wonder_storage, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_stat, TagEnum.NULL, 0));
			ProcessWonderPower(new IncomingData(TagEnum.wonder_player_stat, TagEnum.NULL, 0));
			Main.GetInstance().UpdateEntity(ec);
			FillWonderBonusNow();
		}
		Main.GetInstance ().UpdateEntity (ec);
	}

	/// <summary>
	/// Plays the stage-5 sound as the wonder waits for its finishing tap.
	/// </summary>
	public void ReadyToFinishConstruction ()
	{
		if (__Hitfix0_ReadyToFinishConstruction != null) {
			__Hitfix0_ReadyToFinishConstruction( this);
			return;
		}
		m_stateMachine.nextState = STATE_TAP_TO_FINISH2;
		AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage5);
	}

	/// <summary>
	/// The upgrade then waits in UPGRADING, with the finish pick shown, until FinishConstruction
	/// runs.
	/// </summary>
	public void ReadyToFinishUpgrading ()
	{
		if (__Hitfix0_ReadyToFinishUpgrading != null) {
			__Hitfix0_ReadyToFinishUpgrading( this);
			return;
		}
		m_stateMachine.nextState = STATE_UPGRADING2;
	}

	/// <summary>
	/// End of a timed replace: the citizens are released and the wonder waits for a finishing tap,
	/// as a newly completed one does.
	/// </summary>
	private void FinishReplace ()
	{
		if (__Hitfix0_FinishReplace != null) {
			__Hitfix0_FinishReplace( this);
			return;
		}
		Main.GetInstance ().citizenManager.StopCitizenJob (ec);
		m_stateMachine.nextState = STATE_TAP_TO_FINISH2;
		Main.GetInstance ().UpdateEntity (ec);
	}

	//override = instant finish
	private void FinishWork (bool instantOverride = false)
	{
		if (__Hitfix0_FinishWork != null) {
			__Hitfix0_FinishWork( this, instantOverride);
			return;
		}
		// Sound chosen by the number of stages done after this contribution; counts outside 1 to 5
		// play nothing.
		switch (NumStagesComplete ()) {
		case 1:
			AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage1);
			break;
		case 2:
			AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage2);
			break;
		case 3:
			AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage3);
			break;
		case 4:
			AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage4);
			break;
		case 5:
			AudioMgr.Play (TagEnum.wonder, AudioClipAction.WonderStage5);
			break;
		}
		// An instant contribution never started a citizen job, so there is none to stop.
		if (!instantOverride) {
			Main.GetInstance ().citizenManager.StopCitizenJob (ec);
		}

		// Half a stage of slack absorbs the rounding in GetContributionAmount. A cost of 1,000
		// over 3 stages gives stages of 333, three of which total 999; 999 + 166 reaches 1,000, so
		// the wonder moves to TAP_TO_FINISH. With 666 paid, 666 + 166 = 832 falls short and it
		// returns to CONSTRUCTION.
		if (m_resourcesContributed.Get (ref contributedCoefficients) + (GetContributionAmount () / 2) >= GetConstructionCost ()) {
			m_stateMachine.nextState = STATE_TAP_TO_FINISH2;

		}
		else {
			m_stateMachine.nextState = STATE_CONSTRUCTION2;
		}

		// Lifetime quest counters, chosen by age tag; a wonder with none of these four tags adds
		// to neither counter.
		if (ec.GetTagComponent ().HasTag (TagEnum.wonder_bronze)) {
			QuestMgr.AddLifetimeStat (TagEnum.wonder_work_stages, 1);
			QuestMgr.AddLifetimeStat (TagEnum.wonder_stages_bronze, 1);
		} else if (ec.GetTagComponent ().HasTag (TagEnum.wonder_classical)) {
			QuestMgr.AddLifetimeStat (TagEnum.wonder_work_stages, 1);
			QuestMgr.AddLifetimeStat (TagEnum.wonder_stages_classical, 1);
		} else if (ec.GetTagComponent ().HasTag (TagEnum.wonder_gunpowder)) {
			QuestMgr.AddLifetimeStat (TagEnum.wonder_work_stages, 1);
			QuestMgr.AddLifetimeStat (TagEnum.wonder_stages_gunpowder, 1);
		} else if (ec.GetTagComponent ().HasTag (TagEnum.wonder_industrial)) {
			QuestMgr.AddLifetimeStat (TagEnum.wonder_work_stages, 1);
			QuestMgr.AddLifetimeStat (TagEnum.wonder_stages_industrial, 1);
		}

		ec.CancelCurrentSpeedUpRequest();

		ec.ResetTends ();
		Main.GetInstance ().UpdateEntity (ec);
		if (instantOverride) {
			UpdateDisplay ();
		}
		// The rebate, stage XP with bubble text, player info regeneration and save follow every
		// stage, whether or not it completes the wonder.
		if (IsRebateAvailable ()) {
			GiveRebate ();
		}
		ProcessXP (GetStageXp (), true);
		Main.GetInstance ().pm.GetPID ().GeneratePlayerInfo ();
		Main.GetInstance ().SavePlayerModel ();
	}

	/// <summary>
	/// Away from home (in battle), heals damaged defenders in range once per battle pulse. At home,
	/// it ticks the state machine and manages the collect pick's cooldown.
	/// </summary>
	public void FixedUpdate ()
	{
		if (__Hitfix0_FixedUpdate != null) {
			__Hitfix0_FixedUpdate( this);
			return;
		}
		if (!Main.GetInstance ().IsAtPeacefulHome ()) {
			if (IsConstructed() && !ec.IsDead()) {
				if (GetBattlePulse() > 0) {
					// With a pulse of 5 and a fixedDeltaTime of 0.02, the heal fires once
					// m_battleTimer has advanced 5 past the last mark; the mark then moves to the
					// current timer value. A pulse of 0 or less never fires.
					if (m_battleTimer - m_lastBattleTick >= GetBattlePulse()) {
						if (m_WonderHeal > 0) {
							Vector3 worldLocation = Util.GetWorldCoordinatesOfEntity(ec);
							World currentWorld = Main.GetInstance().GetWorld();
							List<EntityController> defendersInArea = currentWorld.GetAllInAreaOfType((int)worldLocation.x, (int)worldLocation.y, (int)GetRange(), TagEnum.defender);
							if (defendersInArea.Count > 0) {
								foreach (EntityController defender in defendersInArea) {
									float currentHealth = defender.GetHealth() / defender.GetMaxHealth();
									// Only defenders below full health are healed and shown the
									// heal animation.
									if(currentHealth < 1) {
										defender.UpdateHealth(m_WonderHeal);
										Util.ShowHealAnimation(defender);
									}
								}
							}
							// The area list is handed back once iteration is done, inside the heal
							// branch.
							currentWorld.ReleaseLastList();
						}
						m_lastBattleTick = m_battleTimer;
					}
				}
				m_battleTimer += Time.fixedDeltaTime;
			}
		} else {
			m_stateMachine.Tick ();
			// The cooldown is the processtime bonus at the current level when one is configured,
			// and the global default otherwise. OnCooldown and UpdateCooldownBar compute it the
			// same way.
			double cooldownTime = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime) ? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel()) : GlobalVars.WONDER_BONUS_PROCESS_TIME;
			// Once the cooldown has passed and the pick is hidden, the three payout kinds are
			// re-evaluated, which shows the pick again or keeps it hidden. A pick that is active
			// during the cooldown is hidden.
			if (m_guitarPick != null && IsConstructed() && !m_guitarPick.gameObject.activeSelf && Main.getTime() > (m_bonusStartTime + cooldownTime))
			{
				ProcessWonderPower(new IncomingData(TagEnum.wonder_spell, TagEnum.NULL, 0));
                ProcessWonderPower(new IncomingData(TagEnum.wonder_resource_generation, TagEnum.NULL, 0));
                ProcessWonderPower(new IncomingData(TagEnum.wonder_hire_troop, TagEnum.NULL, 0));
            }
            else if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf && Main.getTime() < (m_bonusStartTime + cooldownTime))
			{
				Util.DisableGameObject(m_guitarPick.gameObject);
			}
		}
	}

	/// <summary>
	/// Stat values are truncated to int here and in the other stat readers below, so 4.9 becomes 4.
	/// </summary>
	private int GetBattlePulse ()
	{
		if (__Hitfix0_GetBattlePulse != null) {
			return __Hitfix0_GetBattlePulse( this);
		}
		return (int)m_stats.Get(TagEnum.wonder_battle_pulse);
	}

	/// <summary>
	/// Reads any key from this wonder's own stats, truncated to int.
	/// </summary>
	public int GetBoostAmount (TagEnum key)
	{
		if (__Hitfix0_GetBoostAmount != null) {
			return __Hitfix0_GetBoostAmount( this, key);
		}
		return (int)m_stats.Get (key);
	}

	/// <summary>
	/// Applies the player's discount as a percentage of the configured amount and truncates the
	/// result: 10,000 with a discount of 20 gives 10,000 * 0.8 = 8,000. The discount is read live,
	/// so the cost changes whenever the player's stat does.
	/// </summary>
	private int GetConstructionCost ()
	{
		if (__Hitfix0_GetConstructionCost != null) {
			return __Hitfix0_GetConstructionCost( this);
		}
		return (int)(Config ().contributionAmount * ((100f - ec.pm.GetTotalStat (TagEnum.WONDER_COST_DISCOUNT))  / 100f));
	}

	/// <summary>
	/// One stage's price, by integer division: 8,000 over 5 stages gives 1,600, and 1,000 over 3
	/// gives 333. The remainder is covered by the half-stage slack in FinishWork and
	/// NumStagesComplete.
	/// </summary>
	public int GetContributionAmount ()
	{
		if (__Hitfix0_GetContributionAmount != null) {
			return __Hitfix0_GetContributionAmount( this);
		}
		return GetConstructionCost() / Config().stages;
	}

	public TagEnum GetContributionType ()
	{
		if (__Hitfix0_GetContributionType != null) {
			return __Hitfix0_GetContributionType( this);
		}
		return Config ().contributionType;
	}

	/// <summary>
	/// Key of the first resource-generation bonus, or NULL when that list is missing or empty.
	/// </summary>
	public TagEnum GetHarvestResourceType ()
	{
		if (__Hitfix0_GetHarvestResourceType != null) {
			return __Hitfix0_GetHarvestResourceType( this);
		}
		if (Config ().wonderBonuses.ContainsKey (TagEnum.wonder_resource_generation) && Config ().wonderBonuses [TagEnum.wonder_resource_generation].Count > 0) {
			return Config ().wonderBonuses [TagEnum.wonder_resource_generation] [0].key;
		} else {
			return TagEnum.NULL;
		}
	}

	/// <summary>
	/// The job site and the work site are both the entity's isobody bounds.
	/// </summary>
	public Bounds GetJobSite ()
	{
		if (__Hitfix0_GetJobSite != null) {
			return __Hitfix0_GetJobSite( this);
		}
		return ec.isobody.GetBounds ();
	}

	/// <summary>
	/// Remaining time measured from the start stamp; it goes negative once elapsed time passes the
	/// total. A work time of 3,600 started 1,000 ago leaves 2,600. States other than WORKING and
	/// REPLACING return 0.
	/// </summary>
	public double GetJobTimeLeft ()
	{
		if (__Hitfix0_GetJobTimeLeft != null) {
			return __Hitfix0_GetJobTimeLeft( this);
		}
		if (m_stateMachine.nextState == STATE_WORKING2) {
			return GetWorkTime () - (Main.getTime () - m_startTime);
		} else if (m_stateMachine.nextState == STATE_REPLACING2) {
			return GlobalVars.GetWonderReplaceTime (Util.GetAgeRequirement (ec.entityId)) - (Main.getTime () - m_startTime);
		}
		return 0;
	}

	public string GetJobType ()
	{
		if (__Hitfix0_GetJobType != null) {
			return __Hitfix0_GetJobType( this);
		}
		return "BUILDING";
	}

	/// <summary>
	/// Built from localized title and body text, with the current remaining job time as its delay
	/// value.
	/// </summary>
	public LocalNotification GetLocalNotification ()
	{
		if (__Hitfix0_GetLocalNotification != null) {
			return __Hitfix0_GetLocalNotification( this);
		}
		return LocalNotificationFactory.Instance.CreateNotification (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("notification_wonder_title"), string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("notification_wonder_body"), ec.GetDisplayName ()), GetJobTimeLeft ());
	}

	public float GetRange ()
	{
		if (__Hitfix0_GetRange != null) {
			return __Hitfix0_GetRange( this);
		}
		return m_stats.Get (TagEnum.RANGE);
	}

	//Rebates includes any bonus the player receives upon construction / upgrade completion
	private KeyValuePair<TagEnum, int> GetRebate ()
	{
		if (__Hitfix0_GetRebate != null) {
			return __Hitfix0_GetRebate( this);
		}
		// The rebate is a percentage of one stage: a stage of 1,600 with BUILDING_REBATE_AMOUNT 10
		// gives 160 of the contribution resource.
		return new KeyValuePair<TagEnum, int> (GetContributionType (), (int)(GetContributionAmount () * (ec.pm.GetTotalStat (TagEnum.BUILDING_REBATE_AMOUNT) / 100f)));
	}

	//Half of a stage back, or all of it when cancelled within the free cancel buffer
	public KeyValuePair<TagEnum, int> GetRefund ()
	{
		if (__Hitfix0_GetRefund != null) {
			return __Hitfix0_GetRefund( this);
		}
		// Half a stage by default, or the whole stage when less than FREE_CANCEL_BUFFER of work
		// has elapsed: a 1,600 stage refunds 800, or 1,600 early on.
		int refundDivider = 2;
		double workingTime = GetWorkTime () - GetJobTimeLeft ();
		if (workingTime < GlobalVars.FREE_CANCEL_BUFFER) {
			refundDivider = 1;
		}
		
		return new KeyValuePair<TagEnum, int> (GetContributionType (), (int)(GetContributionAmount () / refundDivider));
	}

	/// <summary>
	/// Saves the contributed total, both timestamps and the nextState name, all as strings, for
	/// LoadObject to parse back. A nextState outside the seven ids writes no state key, and
	/// LoadObject then leaves the state as it is.
	/// </summary>
	public object GetSaveObject ()
	{
		if (__Hitfix0_GetSaveObject != null) {
			return __Hitfix0_GetSaveObject( this);
		}
		Dictionary<string, object> output = new Dictionary<string, object> ();
		output ["m_resourcesContributed"] = m_resourcesContributed.Get (ref contributedCoefficients).ToString ();
		output ["m_startTime"] = m_startTime.ToString ();
		output ["m_bonusStartTime"] = m_bonusStartTime.ToString ();

		// The guards compare against the static fields, because the state ids are not constants
		// and cannot be used as case labels.
		switch(m_stateMachine.nextState)
        {
			case int _ when m_stateMachine.nextState == STATE_IDLE2:
                output["nextState"] = STATE_IDLE;
				break;
			case int _ when m_stateMachine.nextState == STATE_CONSTRUCTION2:
				output["nextState"] = STATE_CONSTRUCTION;
				break;
			case int _ when m_stateMachine.nextState == STATE_WORKING2:
				output["nextState"] = STATE_WORKING;
				break;
			case int _ when m_stateMachine.nextState == STATE_FINISHED2:
				output["nextState"] = STATE_FINISHED;
				break;
			case int _ when m_stateMachine.nextState == STATE_TAP_TO_FINISH2:
				output["nextState"] = STATE_TAP_TO_FINISH;
				break;
			case int _ when m_stateMachine.nextState == STATE_REPLACING2:
				output["nextState"] = STATE_REPLACING;
				break;
			case int _ when m_stateMachine.nextState == STATE_UPGRADING2:
                output["nextState"] = STATE_UPGRADING;
                break;
		}
		return output;
	}

	public int GetSlow ()
	{
		if (__Hitfix0_GetSlow != null) {
			return __Hitfix0_GetSlow( this);
		}
		return (int)m_stats.Get (TagEnum.SLOW);
	}

	/// <summary>
	/// Truncated: a total XP of 1,000 over 3 stages grants 333 per stage.
	/// </summary>
	public int GetStageXp ()
	{
		if (__Hitfix0_GetStageXp != null) {
			return __Hitfix0_GetStageXp( this);
		}
		return (int)(Config ().totalXp / Config ().stages);
	}

	private int GetTotalXp ()
	{
		if (__Hitfix0_GetTotalXp != null) {
			return __Hitfix0_GetTotalXp( this);
		}
		return (int)Config ().totalXp;
	}

	/// <summary>
	/// Capacity comes from the entity's max stats, not from m_stats.
	/// </summary>
	public int GetTroopCapacity ()
	{
		if (__Hitfix0_GetTroopCapacity != null) {
			return __Hitfix0_GetTroopCapacity( this);
		}
		return (int)ec.GetMaxStats().Get(TagEnum.CONTAINED_TROOPS);
	}

	/// <summary>
	/// Sum of every harvest bonus percent, or 0 when there are no such bonuses or the entity is not
	/// yet constructed.
	/// </summary>
	public int GetWonderHarvestBonus ()
	{
		if (__Hitfix0_GetWonderHarvestBonus != null) {
			return __Hitfix0_GetWonderHarvestBonus( this);
		}
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_harvest)) {
			return 0;
		}
		if (!ec.IsConstructed()) {
			return 0;
		}
		int total = 0;
		foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_harvest]) {
			total += wonderBonus.amount;
		}
		return total;
	}

	/// <summary>
	/// First heal bonus among the stat bonuses, at the player's age and truncated; 0 when there is
	/// none.
	/// </summary>
	private int GetWonderHeal ()
	{
		if (__Hitfix0_GetWonderHeal != null) {
			return __Hitfix0_GetWonderHeal( this);
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_stat)) {
            foreach (WonderBonus bonus in Config().wonderBonuses[TagEnum.wonder_stat])
            {
                if (bonus.key == TagEnum.wonder_heal)
                {
                    return (int)bonus.GetAmount(ec.pm.GetAge());
                }
            }
        }
        return 0;
	}

	/// <summary>
	/// Sum of the road bonus amounts, or 0 when there are none or the wonder is not yet built.
	/// </summary>
	public int GetWonderRoadBonus ()
	{
		if (__Hitfix0_GetWonderRoadBonus != null) {
			return __Hitfix0_GetWonderRoadBonus( this);
		}
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_road_bonus)) {
			return 0;
		}
		if (!IsConstructed()) {
			return 0;
		}
		int total = 0;
		foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_road_bonus]) {
			total += wonderBonus.amount;
		}
		return total;
	}

	public Bounds GetWorkSite ()
	{
		if (__Hitfix0_GetWorkSite != null) {
			return __Hitfix0_GetWorkSite( this);
		}
		return ec.isobody.GetBounds ();
	}

	public double GetWorkTime ()
	{
		if (__Hitfix0_GetWorkTime != null) {
			return __Hitfix0_GetWorkTime( this);
		}
		return Config().workTime;
	}

	/// <summary>
	/// Pays the rebate and announces it. The wording is chosen with FinishWork's completion test,
	/// so the stage that completes the wonder gets the construction wording and any earlier stage
	/// gets the upgrade wording.
	/// </summary>
	private void GiveRebate ()
	{
		if (__Hitfix0_GiveRebate != null) {
			__Hitfix0_GiveRebate( this);
			return;
		}
		KeyValuePair<TagEnum, int> rebateInfo = GetRebate ();
		{
			int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (rebateInfo.Key);
			int maxPlayersTotalContributedResources = ec.pm.GetTotalMaxStat (rebateInfo.Key);

            Analytics.GetEvent<EarnEvent>(null).Rebate(ec, rebateInfo.Key, rebateInfo.Value, currentPlayersTotalContributedResources, maxPlayersTotalContributedResources);
			ec.pm.SimAdd (rebateInfo.Key, rebateInfo.Value);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd (rebateInfo.Key, rebateInfo.Value, ChangeReason.BUILD_BONUS);
			string popupText = string.Empty;
			if (m_resourcesContributed.Get (ref contributedCoefficients) + (GetContributionAmount () / 2) >= GetConstructionCost ()) {
				popupText = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("construction_complete_rebate");
			} else {
				popupText = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("upgrade_complete_rebate");
			}
			string amount = NumericFormatter.ToDelimitedString (rebateInfo.Value);
			GlobalMessage.Add (string.Format (popupText, amount, UIMarkup.GetResourceTextIcon (rebateInfo.Key), ec.GetDisplayName ()));
		}
	}

	/// <summary>
	/// No notification before the initial tutorial stat is set; after that, only while a job is
	/// actually running.
	/// </summary>
	public bool HasLocalNotification ()
	{
		if (__Hitfix0_HasLocalNotification != null) {
			return __Hitfix0_HasLocalNotification( this);
		}
		if (Main.GetInstance ().pm.GetTotalStat (TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1) {
			return false;
		}
		return IsUpgrading ();
	}

	/// <summary>
	/// Stops the looped buff particles ShowBuffEffect started and empties the target list, so the
	/// next Select builds a fresh one.
	/// </summary>
	private void HideBuffEffect ()
	{
		if (__Hitfix0_HideBuffEffect != null) {
			__Hitfix0_HideBuffEffect( this);
			return;
		}
		foreach (EntityController e in m_buffedTargets) {
			ParticleEffectsMgr.instance.StopLoopedParticle (TagEnum.wonderBuff, e);
		}
		
		m_buffedTargets.Clear ();

	}

	/// <summary>
	/// Has to run before anything touches the state machine, the overlay or the buff list.
	/// InitStateMachine leaves nextState at CONSTRUCTION.
	/// </summary>
	public void InitOnceOnCreateNew ()
	{
		if (__Hitfix0_InitOnceOnCreateNew != null) {
			__Hitfix0_InitOnceOnCreateNew( this);
			return;
		}
		m_buffedTargets = new List<EntityController> ();
		m_overlay = ec.GetOverlayComponent ();
		InitStateMachine ();
	}

	/// <summary>
	/// The radius graphic starts hidden; Select shows it and animates its scale, and
	/// OnAddedToSimulation sets its size. It must exist whenever GetRange is positive.
	/// </summary>
	public void InitRangeRadiusGraphic ()
	{
		if (__Hitfix0_InitRangeRadiusGraphic != null) {
			__Hitfix0_InitRangeRadiusGraphic( this);
			return;
		}
		m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject (ec);
		m_rangeRadiusGraphic.SetActive (false);
	}

	/// <summary>
	/// Registers handlers for each state, passing the slot numbers straight to StateMachine2. The
	/// slot 0 handlers refresh the display, bars and picks, the slot 1 handlers hide the finish
	/// pick, and the slot 2 handlers check whether the running job is done.
	/// </summary>
	private void InitStateMachine ()
	{
		if (__Hitfix0_InitStateMachine != null) {
			__Hitfix0_InitStateMachine( this);
			return;
		}
		m_stateMachine = new StateMachine2(7);
		m_stateMachine.register (STATE_IDLE2, 0, delegate {
			UpdateDisplay ();
		});
		m_stateMachine.register (STATE_CONSTRUCTION2, 0, delegate {
			UpdateDisplay ();
		});
		m_stateMachine.register (STATE_WORKING2, 0, delegate {
			UpdateDisplay ();
			// The work progress bar is set up only at home.
			if (Main.GetInstance ().IsAtPeacefulHome ()) {
				m_overlay.SetProgressBarActive (false, TagEnum.progress_bar_wonder);
				m_overlay.SetProgressBarActive (true);
				m_overlay.SetProgressBarWorkers (ec);
				m_overlay.SetProgressBarIcon ("upgrade", "isSpriteSmall");
			}
		});
		m_stateMachine.register (STATE_WORKING2, 2, delegate {
			// Finishes once the work time has elapsed or a buy-through was paid. The flag is
			// cleared first so that the next stage does not finish instantly.
			if (Main.getTime() - m_startTime >= GetWorkTime() || m_buyThroughFlag) {
				if (m_buyThroughFlag) {
					m_buyThroughFlag = false;
				}
				FinishWork(false);
			}
		});
		m_stateMachine.register (STATE_FINISHED2, 0, delegate {
			UpdateDisplay ();
		});
		m_stateMachine.register (STATE_TAP_TO_FINISH2, 0, delegate {
			m_overlay.SetProgressBarActive (false);
			m_overlay.SetProgressBarActive (false, TagEnum.progress_bar_wonder);
			EnsureFinishPick ();
			Util.EnableGameObject (m_finishPick.gameObject);
		});
		m_stateMachine.register (STATE_TAP_TO_FINISH2, 1, delegate {
			// The TAP_TO_FINISH entry handler creates the pick, so it is expected to exist here.
			DBG.Assert (m_finishPick != null);
			Util.DisableGameObject (m_finishPick.gameObject);
		});
		m_stateMachine.register (STATE_REPLACING2, 0, delegate {
			UpdateDisplay ();
			m_overlay.SetProgressBarActive (true);
			m_overlay.SetProgressBarWorkers(ec);
			m_overlay.SetProgressBarIcon ("wonderswap", "isSpriteSmall");
		});
		m_stateMachine.register (STATE_REPLACING2, 2, delegate {
			// Replace duration depends on this wonder's age requirement, the same value
			// GetJobTimeLeft and UpdateProgressBar use.
			double buildTime = GlobalVars.GetWonderReplaceTime(Util.GetAgeRequirement(ec.entityId) );
			if (Main.getTime() - m_startTime >= buildTime || m_buyThroughFlag)
			{
				if (m_buyThroughFlag)
				{
					m_buyThroughFlag = false;
				}
				FinishReplace();
			}
		});
		m_stateMachine.register (STATE_UPGRADING2, 0, delegate {
			EnsureFinishPick();
			Util.EnableGameObject(m_finishPick.gameObject);
		});
		m_stateMachine.register (STATE_UPGRADING2, 1, delegate {
			Util.DisableGameObject(m_finishPick.gameObject);
		});
		// A new helper starts in CONSTRUCTION; LoadObject and Reset change this.
		m_stateMachine.nextState = STATE_CONSTRUCTION2;
	}

	/// <summary>
	/// Pays one stage and completes it immediately, with no timer or citizen job.
	/// </summary>
	public void InstantContributeResources ()
	{
		if (__Hitfix0_InstantContributeResources != null) {
			__Hitfix0_InstantContributeResources( this);
			return;
		}
		ContributeResources (true);
	}

	/// <summary>
	/// Completes a swap immediately. FINISHED is set before the payout kinds are processed so that
	/// their IsConstructed check passes. m_noxp makes OnAddedToSimulation regenerate player info
	/// and save instead of granting stage XP.
	/// </summary>
	public void InstantWonderReplace ()
	{
		if (__Hitfix0_InstantWonderReplace != null) {
			__Hitfix0_InstantWonderReplace( this);
			return;
		}
		m_stateMachine.nextState = STATE_FINISHED2;
		ParticleEffectsMgr.instance.Play (TagEnum.fireworks, ec);
		AudioMgr.Play (TagEnum.fireworks);
		ProcessWonderPower(new IncomingData(TagEnum.wonder_spell, TagEnum.NULL, 0));
		ProcessWonderPower(new IncomingData(TagEnum.wonder_resource_generation, TagEnum.NULL, 0));
		ProcessWonderPower(new IncomingData(TagEnum.wonder_hire_troop, TagEnum.NULL, 0));
		m_noxp = true;
	}

	public bool IsConstructed ()
	{
		if (__Hitfix0_IsConstructed != null) {
			return __Hitfix0_IsConstructed( this);
		}
		return m_stateMachine.nextState == STATE_FINISHED2;
	}

	/// <summary>
	/// True while an upgrade waits for its finishing tap.
	/// </summary>
	public bool IsUpgradeCompleted ()
	{
		if (__Hitfix0_IsUpgradeCompleted != null) {
			return __Hitfix0_IsUpgradeCompleted( this);
		}
		return m_stateMachine.nextState == STATE_UPGRADING2;
	}

	/// <summary>
	/// Any state other than WORKING or REPLACING counts as a finished job.
	/// </summary>
	public bool IsJobComplete ()
	{
		if (__Hitfix0_IsJobComplete != null) {
			return __Hitfix0_IsJobComplete( this);
		}
		return m_stateMachine.nextState != STATE_WORKING2 && m_stateMachine.nextState!=STATE_REPLACING2;
	}

	public bool IsPlayerStatContainer (string statName)
	{
		if (__Hitfix0_IsPlayerStatContainer != null) {
			return __Hitfix0_IsPlayerStatContainer( this, statName);
		}
		return false;
	}

	/// <summary>
	/// Gem contributions never earn a rebate; any other contribution earns one when the player's
	/// rebate stat is positive.
	/// </summary>
	private bool IsRebateAvailable ()
	{
		if (__Hitfix0_IsRebateAvailable != null) {
			return __Hitfix0_IsRebateAvailable( this);
		}
		if (GetRebate().Key == TagEnum.GEMS) {
			return false;
		}
		return ec.pm.GetTotalStat (TagEnum.BUILDING_REBATE_AMOUNT) > 0;
	}

	/// <summary>
	/// Requires currentState and nextState to agree, so a job that has only been requested is not
	/// yet reported as running.
	/// </summary>
	public bool IsUpgrading ()
	{
		if (__Hitfix0_IsUpgrading != null) {
			return __Hitfix0_IsUpgrading( this);
		}
		return (m_stateMachine.currentState == STATE_WORKING2 && m_stateMachine.nextState == STATE_WORKING2) ||
		(m_stateMachine.currentState == STATE_REPLACING2 && m_stateMachine.nextState == STATE_REPLACING2);
	}

	/// <summary>
	/// m_resourcesContributed is optional in the saved data, but m_startTime and m_bonusStartTime
	/// have to be present as strings, or the dictionary lookup or the cast throws. The saved state
	/// name maps back to its id, and an unknown name leaves the state unchanged.
	/// ReenterCurrentState is called afterwards in every case.
	/// </summary>
	public void LoadObject (object obj)
	{
		if (__Hitfix0_LoadObject != null) {
			__Hitfix0_LoadObject( this, obj);
			return;
		}
		Dictionary<string, object> input = obj as Dictionary<string, object>;
		if (input.ContainsKey ("m_resourcesContributed")) {
			m_resourcesContributed.Set (ref contributedCoefficients, Convert.ToInt32 (input ["m_resourcesContributed"]));
		}

		m_startTime = double.Parse ((string)input ["m_startTime"]);
		m_bonusStartTime = double.Parse ((string)input ["m_bonusStartTime"]);

		if (input.ContainsKey ("nextState")) {
			string nextState = Convert.ToString (input ["nextState"]);
			if (nextState == STATE_IDLE) {
				m_stateMachine.nextState = STATE_IDLE2;
			} else if (nextState == STATE_CONSTRUCTION) {
				m_stateMachine.nextState = STATE_CONSTRUCTION2;
			} else if (nextState == STATE_WORKING) {
				m_stateMachine.nextState = STATE_WORKING2;
			} else if (nextState == STATE_FINISHED) {
				m_stateMachine.nextState = STATE_FINISHED2;
			} else if (nextState == STATE_TAP_TO_FINISH) {
				m_stateMachine.nextState = STATE_TAP_TO_FINISH2;
			} else if (nextState == STATE_REPLACING) {
				m_stateMachine.nextState = STATE_REPLACING2;
			} else if (nextState == STATE_UPGRADING) {
				m_stateMachine.nextState = STATE_UPGRADING2;
			}
		}
		m_stateMachine.ReenterCurrentState ();
	}

	public int NumCitizensConsumed ()
	{
		if (__Hitfix0_NumCitizensConsumed != null) {
			return __Hitfix0_NumCitizensConsumed( this);
		}
		return (int)Config().numCitizens;
	}

	public int NumStages ()
	{
		if (__Hitfix0_NumStages != null) {
			return __Hitfix0_NumStages( this);
		}
		return (int)Config().stages;
	}

	/// <summary>
	/// A built wonder reports every stage. Otherwise contributions are rounded to the nearest whole
	/// stage: 3,200 paid at 1,600 per stage gives (3,200+800)/1,600 = 2, and 4,000 gives
	/// 4,800/1,600 = 3.
	/// </summary>
	public int NumStagesComplete ()
	{
		if (__Hitfix0_NumStagesComplete != null) {
			return __Hitfix0_NumStagesComplete( this);
		}
		if (IsConstructed ()) {
			return NumStages ();
		}
		return  (m_resourcesContributed.Get (ref contributedCoefficients) + (GetContributionAmount () / 2)) / GetContributionAmount ();
	}

    /// <summary>
    /// Rewrites each bonus's amount and age amounts in place as the step from the previous level,
    /// so the next apply adds only the increase. They stay that way until FillWonderBonusNow runs.
    /// </summary>
    private void FillWonderBonusAdd()
    {
        if (__Hitfix0_FillWonderBonusAdd != null)
        {
            __Hitfix0_FillWonderBonusAdd(this);
            return;
        }
        foreach (List<WonderBonus> bonusList in Config().wonderBonuses.Values)
        {
            foreach (WonderBonus bonus in bonusList)
            {
                float currentLevelEffect = bonus.GetAmountByLevel(ec.GetLevel());
                float previousLevelEffect = bonus.GetAmountByLevel(ec.GetLevel() - 1);
                bonus.amount = (int)(currentLevelEffect - previousLevelEffect);
                bonus.SetAmountsAge(currentLevelEffect - previousLevelEffect);
            }
        }
    }

    /// <summary>
    /// Rewrites each bonus in place to its full current-level value. The full-apply paths call this
    /// before ProcessWonderPower so that the whole amount is added.
    /// </summary>
    private void FillWonderBonusNow()
    {
        if (__Hitfix0_FillWonderBonusNow != null)
        {
            __Hitfix0_FillWonderBonusNow(this);
            return;
        }
        foreach (List<WonderBonus> bonusList in Config().wonderBonuses.Values)
        {
            foreach (WonderBonus bonus in bonusList)
            {
                float currentLevelEffect = bonus.GetAmountByLevel(ec.GetLevel());
                bonus.amount = (int)currentLevelEffect;
                bonus.SetAmountsAge(currentLevelEffect);
            }
        }
    }
	/// <summary>
	/// Reapplies a built wonder's passive bonuses at full level values, makes sure a collect pick
	/// exists, and has the town hall recheck connections. It then sizes the radius graphic and,
	/// away from home, hides both picks and caches the heal value.
	/// </summary>
	public void OnAddedToSimulation ()
	{
		if (__Hitfix0_OnAddedToSimulation != null) {
			__Hitfix0_OnAddedToSimulation( this);
			return;
		}
		if (IsConstructed ()) {
			FillWonderBonusNow ();
			ProcessWonderPower (new IncomingData (TagEnum.wonder_storage, TagEnum.NULL, 0));
			ProcessWonderPower (new IncomingData (TagEnum.wonder_stat, TagEnum.NULL, 0));
			ProcessWonderPower (new IncomingData (TagEnum.wonder_player_stat, TagEnum.NULL, 0));
			if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell) || Config().wonderBonuses.ContainsKey(TagEnum.wonder_resource_generation) || Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop)) {
				EnsureGuitarPick();
			}
			if (Util.GetCurrentWorldTownHall() != null) {
				Util.GetCurrentWorldTownHall().CheckTownHallConnections();
			}
		}
		if (GetRange() > 0) {
			m_rangeRadiusGraphic.transform.localScale = new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1);
		}
		if (!Main.GetInstance ().IsAtPeacefulHome ()) {
			//ALWAYS start off disabled. UI will enable these picks as appropriate.
			if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf) {
				Util.DisableGameObject (m_guitarPick.gameObject);
			}
			if (m_finishPick != null && m_finishPick.gameObject.activeSelf) {
				Util.DisableGameObject (m_finishPick.gameObject);
			}
			m_WonderHeal = GetWonderHeal ();
		}
		// Grants stage XP without bubble text, once per completed stage: 5 stages give 5 grants of
		// GetStageXp.
		if (!m_noxp) {
			for (int i = 0; i < NumStagesComplete (); i++) {
				ProcessXP (GetStageXp (), false);
			}
		} else {
			Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
			Main.GetInstance().SavePlayerModel();
		}
	}

	/// <summary>
	/// True until the cooldown, computed as in FixedUpdate, has passed since m_bonusStartTime.
	/// </summary>
	private bool OnCooldown ()
	{
		if (__Hitfix0_OnCooldown != null) {
			return __Hitfix0_OnCooldown( this);
		}
		double cooldownTime = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime) ? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel()) : GlobalVars.WONDER_BONUS_PROCESS_TIME;
		return Main.getTime() < (m_bonusStartTime + cooldownTime);
	}

	/// <summary>
	/// Moving can change road connections, so the town hall rechecks them. The entity is saved
	/// unless a building purchase placement is in progress.
	/// </summary>
	public void OnMoveComplete (bool saveEntity)
	{
		if (__Hitfix0_OnMoveComplete != null) {
			__Hitfix0_OnMoveComplete( this, saveEntity);
			return;
		}
		if (Util.GetCurrentWorldTownHall() != null) {
			Util.GetCurrentWorldTownHall().CheckTownHallConnections();
		}
		if (saveEntity && !GlobalVars.isPurchasingBuilding) {
			Main.GetInstance ().UpdateEntity (ec);
		}
	}

	/// <summary>
	/// A job saved as running resumes its citizens when the world wakes at home.
	/// </summary>
	public void OnNewWorldWakeup ()
	{
		if (__Hitfix0_OnNewWorldWakeup != null) {
			__Hitfix0_OnNewWorldWakeup( this);
			return;
		}
		UpdateDisplay ();
		if (Main.GetInstance ().IsAtPeacefulHome ()) {
			if (m_stateMachine.nextState == STATE_WORKING2 || m_stateMachine.nextState == STATE_REPLACING2) {
				Main.GetInstance ().citizenManager.ContinueCitizenJob (ec);
			}
		}
	}

	public void OnRemovedFromSimulation ()
	{
		if (__Hitfix0_OnRemovedFromSimulation != null) {
			__Hitfix0_OnRemovedFromSimulation( this);
			return;
		}
		if (Util.GetCurrentWorldTownHall() != null) {
			Util.GetCurrentWorldTownHall().CheckTownHallConnections();
		}
	}

	/// <summary>
	/// Capacity is judged from the first recipe unlocked at the camp's level only. Unless a failed
	/// collect has set m_hideDisabledPick, the pick is shown with an enabled or disabled
	/// background. While the flag is set the pick stays hidden; once capacity returns the flag
	/// clears, and the next evaluation shows the pick.
	/// </summary>
	private void ProcessWonderHireTroop ()
	{
		if (__Hitfix0_ProcessWonderHireTroop != null) {
			__Hitfix0_ProcessWonderHireTroop( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_hire_troop]) {
				int i_quantity = wonderBonus.amount;
				bool workShopHasCapacity = false;
				EntityController mercenaryCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
				if (mercenaryCamp != null && mercenaryCamp.IsConstructed()) {
					if (i_quantity > 0 && mercenaryCamp.MercenaryCapCheck(mercenaryCamp.GetRecipeUnlocks(mercenaryCamp.GetLevel())[0])) {
						workShopHasCapacity = true;
					}
				} else {
					workShopHasCapacity = false;
				}
				if (!m_hideDisabledPick) {
					EnsureGuitarPick();
					Util.EnableGameObject(m_guitarPick.gameObject);
					if (workShopHasCapacity) {
						m_guitarPick.ShowEnabledBackground();
					} else {
						m_guitarPick.ShowDisabledBackground();
					}
				} else {
					if (workShopHasCapacity) {
						m_hideDisabledPick = false;
					} else {
						if (m_guitarPick != null) {
							Util.DisableGameObject(m_guitarPick.gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatch by bonus type; nothing happens unless the wonder is built. Unknown types are
	/// ignored.
	/// </summary>
	public void ProcessWonderPower (IncomingData id)
	{
		if (__Hitfix0_ProcessWonderPower != null) {
			__Hitfix0_ProcessWonderPower( this, id);
			return;
		}
		if (IsConstructed ()) {
			if (id.bonusType == TagEnum.wonder_harvest) {
				ProcessWonderPowerHarvest (id);
			} else if (id.bonusType == TagEnum.wonder_storage) {
				ProcessWonderPowerStorage ();
			} else if (id.bonusType == TagEnum.wonder_spell) {
				ProcessWonderPowerSpell ();
			} else if (id.bonusType == TagEnum.wonder_stat) {
				ProcessWonderPowerStat ();
			} else if (id.bonusType == TagEnum.wonder_player_stat) {
				ProcessWonderPowerPlayerStat ();
			} else if (id.bonusType == TagEnum.wonder_resource_generation) {
				ProcessWonderPowerResourceGeneration ();
			} else if (id.bonusType == TagEnum.wonder_hire_troop) {
				ProcessWonderHireTroop ();
			}
		}
	}

	/// <summary>
	/// Adds a percentage of a harvest for a matching key. Harvesting 200 with a bonus of 15 gives
	/// 200*15/100 = 30. The math is integer, multiplied first, so 10 at 15 gives 1.
	/// </summary>
	private void ProcessWonderPowerHarvest (IncomingData id)
	{
		if (__Hitfix0_ProcessWonderPowerHarvest != null) {
			__Hitfix0_ProcessWonderPowerHarvest( this, id);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_harvest)) {
			bool shouldSave = false;
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_harvest]) {
				if (id.key == wonderBonus.key) {
					int amountToGive = id.amount * wonderBonus.amount / 100;
					int currentPlayersTotalContributedResources = ec.pm.GetTotalStat (id.key);
					int maxPlayersTotalContributedResources = ec.pm.GetTotalMaxStat (id.key);
                    Analytics.Platform.EarnEvent("bonus", "wonder", string.Empty, id.key, amountToGive, amountToGive, 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, currentPlayersTotalContributedResources, maxPlayersTotalContributedResources);
					ec.pm.SimAdd (id.key, amountToGive);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd (id.key, amountToGive, GETRESON.NONE);
					string message = NumericFormatter.ToDelimitedString (amountToGive) + UIMarkup.GetResourceTextIcon (id.key);
					ec.AddBubbleText (message);
					shouldSave = true;
				}
			}
			if (shouldSave) {
				Main.GetInstance ().SavePlayerState ();
			}
		}
	}

	/// <summary>
	/// Added as non-persistent player stats. RemoveWonderPowerPlayerStat subtracts the current
	/// amounts, so the two cancel only when bonus.amount has not changed in between.
	/// </summary>
	private void ProcessWonderPowerPlayerStat ()
	{
		if (__Hitfix0_ProcessWonderPowerPlayerStat != null) {
			__Hitfix0_ProcessWonderPowerPlayerStat( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_player_stat)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_player_stat]) {
				ec.pm.AddNonPersistent (wonderBonus.key, wonderBonus.amount);
			}
		}
	}

	/// <summary>
	/// Oil shows its pick with an enabled or disabled background depending on whether an
	/// oil_storage is built, with the same flag handling as the spell and troop paths. Every other
	/// resource just enables the pick.
	/// </summary>
	private void ProcessWonderPowerResourceGeneration ()
	{
		if (__Hitfix0_ProcessWonderPowerResourceGeneration != null) {
			__Hitfix0_ProcessWonderPowerResourceGeneration(this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_resource_generation)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_resource_generation]) {
				if (wonderBonus.key == TagEnum.OIL) {
					bool harvestBuildingHasCapacity = false;
					harvestBuildingHasCapacity = Util.PlayerHasConstructedBuilding (TagEnum.oil_storage);
					if (!m_hideDisabledPick) {
						EnsureGuitarPick ();
						Util.EnableGameObject (m_guitarPick.gameObject);
						if (harvestBuildingHasCapacity) {
							m_guitarPick.ShowEnabledBackground ();
						} else {
							m_guitarPick.ShowDisabledBackground ();
						}
					} else {
						if (harvestBuildingHasCapacity) {
							m_hideDisabledPick = false;
						} else {
							if (m_guitarPick != null) {
								Util.DisableGameObject (m_guitarPick.gameObject);
							}
						}
					}
				} else {
					EnsureGuitarPick ();
					Util.EnableGameObject (m_guitarPick.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Capacity means owning fewer copies than the bonus amount. The flag handling matches the
	/// hire-troop path.
	/// </summary>
	private void ProcessWonderPowerSpell ()
	{
		if (__Hitfix0_ProcessWonderPowerSpell != null) {
			__Hitfix0_ProcessWonderPowerSpell(this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_spell]) {
				int i_quantity = wonderBonus.amount - SpellMgr.instance.GetSpellCount(wonderBonus.key);
				bool capacityCheck = false;
				if (i_quantity > 0) {
					capacityCheck = true;
				}
				if (!m_hideDisabledPick) {
					EnsureGuitarPick();
					Util.EnableGameObject(m_guitarPick.gameObject);
					if (capacityCheck) {
						m_guitarPick.ShowEnabledBackground();
					} else {
						m_guitarPick.ShowDisabledBackground();
					}
				} else {
					if (capacityCheck) {
						m_hideDisabledPick = false;
					} else {
						if (m_guitarPick != null) {
							Util.DisableGameObject(m_guitarPick.gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// isMax bonuses raise the entity's max stats; all others go to m_stats.
	/// </summary>
	private void ProcessWonderPowerStat ()
	{
		if (__Hitfix0_ProcessWonderPowerStat != null) {
			__Hitfix0_ProcessWonderPowerStat( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_stat)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_stat]) {
				if (wonderBonus.isMax) {
					ec.GetMaxStats ().AddNonPersistent (wonderBonus.key, wonderBonus.amount);
				} else {
					m_stats.AddNonPersistent (wonderBonus.key, wonderBonus.amount);
				}
			}
		}
	}

	/// <summary>
	/// Raises storage caps, then dispatches dirty on the player's event manager.
	/// </summary>
	private void ProcessWonderPowerStorage ()
	{
		if (__Hitfix0_ProcessWonderPowerStorage != null) {
			__Hitfix0_ProcessWonderPowerStorage( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_storage)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_storage]) {
				ec.GetMaxStats ().AddNonPersistent (wonderBonus.key, wonderBonus.amount);
			}
			ec.pm.eventMgr.Dispatch ("dirty");
		}
	}

	/// <summary>
	/// XP goes into the player model as a non-persistent stat; the bubble text is shown only when
	/// showMsg is set.
	/// </summary>
	private void ProcessXP (int amount, bool showMsg = false)
	{
		if (__Hitfix0_ProcessXP != null) {
			__Hitfix0_ProcessXP( this, amount, showMsg);
			return;
		}
		ec.pm.AddNonPersistent (TagEnum.XP, amount);
		if (showMsg) {
			string message = NumericFormatter.ToDelimitedString (amount) + UIMarkup.xpIcon;
			ec.AddBubbleText (message);
		}
	}

	private void RemoveWonderPowerPlayerStat ()
	{
		if (__Hitfix0_RemoveWonderPowerPlayerStat != null) {
			__Hitfix0_RemoveWonderPowerPlayerStat( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_player_stat)) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_player_stat]) {
				ec.pm.SubtractNonPersistent (wonderBonus.key, wonderBonus.amount);
			}
		}
	}

	/// <summary>
	/// Undoes AddWonderRoadBonus, under the same built-wonder condition.
	/// </summary>
	public void RemoveWonderRoadBonus ()
	{
		if (__Hitfix0_RemoveWonderRoadBonus != null) {
			__Hitfix0_RemoveWonderRoadBonus (this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_road_bonus) && IsConstructed()) {
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_road_bonus]) {
				ec.pm.SubtractNonPersistent (wonderBonus.key, wonderBonus.amount);
			}
		}
	}

	/// <summary>
	/// Removes every copy of each bonus spell the player holds, regardless of how the copies were
	/// gained, and saves if any were removed.
	/// </summary>
	private void RemoveWonderSpell ()
	{
		if (__Hitfix0_RemoveWonderSpell != null) {
			__Hitfix0_RemoveWonderSpell( this);
			return;
		}
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell)) {
			bool shouldSave = false;
			foreach (WonderBonus wonderBonus in Config().wonderBonuses[TagEnum.wonder_spell]) {
				int numToRemove = SpellMgr.instance.GetSpellCount(wonderBonus.key);
				for (int i = 0; i < numToRemove; i++) {
					SpellMgr.instance.RemoveSpell(wonderBonus.key);
					shouldSave = true;
				}
			}
			if (shouldSave) {
				Main.GetInstance ().SavePlayerModel ();
			}
		}
	}

	/// <summary>
	/// Swaps this wonder for a new entity of the given type at the same position and layout. The
	/// replace cost is charged only when take_resources is set.
	/// </summary>
	public void ReplaceWonder (TagEnum type, bool take_resources = false, bool instant = false)
	{
		if (__Hitfix0_ReplaceWonder != null) {
			__Hitfix0_ReplaceWonder (this, type, take_resources, instant);
			return;
		}
		if (take_resources) {
			int replaceTime = Util.GetAgeRequirement(ec.entityId);
			TagEnum costType = GlobalVars.WONDER_REPLACE_COST_TYPE;
			int amount = GlobalVars.GetWonderReplaceCostAmount (replaceTime);
			int payment = ec.pm.GetTotalStat (costType);

			Analytics.Platform.SpendEvent ("replace", "building", Tag.GetStringFromTag (ec.entityId), costType, amount, Tag.GetStringFromTag (type), 0, 1, payment, ec.pm.GetTotalMaxStat (GetContributionType ()));
			ec.pm.SimSubtract (costType, amount);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub (costType, amount, TagEnum.WONDER_REPLACE_COST_TYPE);
		}
		EntityController wonder = GameObjectFactory.CreateEntityByConfig (type, ec.pm);
		List<Vector3> layoutPositions = ec.isobody.GetLayoutPositions ();
		wonder.ForcePosition (ec.isobody.position);
		if (ec.IsConstructed ()) {
			if (instant) {
				wonder.SetLevel (ec.GetLevel ());
				wonder.InstantWonderReplace ();
			} else {
				wonder.SetLevel (ec.GetLevel ());
				wonder.StartReplace ();
			}
		} else {
			wonder.StartChange ();
			// Carries over the old wonder's completed stages times its own stage price: 3 stages
			// at 1,600 carry 4,800.
			wonder.SetContributedResources (ec.NumStagesComplete () * ec.GetContributionAmount ()); // Carry over contributions
		}
		Main.GetInstance ().AddToSimulation (wonder);
		Main.GetInstance ().InsertEntity (wonder);
		wonder.isobody.SetLayoutPositions (layoutPositions);
		Main.GetInstance ().UpdateEntity (wonder);
		// DestroyMe runs last, after the new wonder is already in the simulation, and withdraws
		// this one's bonuses and stored resources.
		DestroyMe ();
	}

	/// <summary>
	/// Returns to IDLE with both states forced, re-enters it, and sets the contributed total to 0
	/// while clearing timers and flags.
	/// </summary>
	public void Reset ()
	{
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset( this);
			return;
		}
		m_buffedTargets.Clear ();
		m_battleTimer = 0;
		m_lastBattleTick = 0;
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE2;
		m_stateMachine.ReenterCurrentState ();
		m_hideDisabledPick = false;
		m_resourcesContributed = FuzzedInt.Create (ref contributedCoefficients, 0);
		m_noxp = false;
		m_bonusStartTime = 0;
		m_WonderHeal = 0;
	}

	/// <summary>
	/// The radius grows from 0.1 to range/3.5 over 0.25 seconds using HOTween; a range of 7 gives a
	/// final scale of 2.
	/// </summary>
	public void Select ()
	{
		if (__Hitfix0_Select != null) {
			__Hitfix0_Select( this);
			return;
		}
		if (GetRange() > 0) {
			m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1);
			HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1)));
            
            m_rangeRadiusGraphic.SetActive(true);
		}
		if (ec.GetTagComponent().HasTag(TagEnum.boost)) {
			ShowBuffEffect();
		}
		// The cooldown bar is shown only for a built, collectable wonder that is on cooldown and
		// not upgrading.
		if (IsConstructed() && CanBeHarvested() && OnCooldown() && !ec.IsUpgrading()) {
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
		}
	}

	/// <summary>
	/// Overwrites the contributed total, which ReplaceWonder uses to carry stages over.
	/// </summary>
	public void SetContributedResources (int amount)
	{
		if (__Hitfix0_SetContributedResources != null) {
			__Hitfix0_SetContributedResources( this, amount);
			return;
		}
		m_resourcesContributed.Set(ref contributedCoefficients,amount);
	}

	/// <summary>
	/// Picks the overlay icon in a different order from EnsureGuitarPick: spells first, then
	/// resource generation, then troops. Nothing is set when none apply.
	/// </summary>
	private void SetProgressBarIcon ()
	{
		if (__Hitfix0_SetProgressBarIcon != null) {
			__Hitfix0_SetProgressBarIcon( this);
			return;
		}
		string progressBarIconKey = string.Empty;
		if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell)) {
			if (ec.GetTagComponent().HasTag(TagEnum.wonder_colosseum)) {
				progressBarIconKey = "wonder_colosseum_empower";
			} else if (ec.GetTagComponent().HasTag(TagEnum.wonder_terra_cotta_army)) {
				progressBarIconKey = "wonder_summon_terracottaarmy";
			} else if (ec.GetTagComponent().HasTag(TagEnum.wonder_brandenberg_gate)) {
				progressBarIconKey = "wonder_colosseum_empower";
			} else {
				progressBarIconKey = "items";
			}
		} else if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_resource_generation)) {
			WonderBonus wonderBonus = Config().wonderBonuses[TagEnum.wonder_resource_generation][0];
			if (wonderBonus.key == TagEnum.GOLD) {
				progressBarIconKey = "gold";
			} else if (wonderBonus.key == TagEnum.COLLECTIBLE) {
				progressBarIconKey = "items";
			} else if (wonderBonus.key == TagEnum.OIL) {
				progressBarIconKey = "oil";
			} else {
				progressBarIconKey = "food";
			}
		} else if (Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop)) {
			progressBarIconKey = "icon_action_troop_type_b";
		}
		if (progressBarIconKey != string.Empty) {
			m_overlay.SetProgressBarIcon (progressBarIconKey, "isSpriteSmall");
		}
	}

	/// <summary>
	/// Same as CanHarvest, except that resource capacity is not checked: an active pick is enough.
	/// </summary>
	public bool ShouldHarvestOnTap ()
	{
		if (__Hitfix0_ShouldHarvestOnTap != null) {
			return __Hitfix0_ShouldHarvestOnTap( this);
		}
		if (m_stateMachine.currentState == STATE_TAP_TO_FINISH2 || m_stateMachine.currentState == STATE_UPGRADING2) {
			return true;
		}
		if (!Config().wonderBonuses.ContainsKey(TagEnum.wonder_resource_generation) && !Config().wonderBonuses.ContainsKey(TagEnum.wonder_spell) && !Config().wonderBonuses.ContainsKey(TagEnum.wonder_hire_troop)) {
			return false;
		}
		return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
	}

	/// <summary>
	/// Slowing applies exactly when the wonder is built.
	/// </summary>
	public bool ShouldSlow ()
	{
		if (__Hitfix0_ShouldSlow != null) {
			return __Hitfix0_ShouldSlow( this);
		}
		return IsConstructed ();
	}

	/// <summary>
	/// Gathers entities for every boost tag, then buffs the ones that are visible and in range,
	/// remembering each for HideBuffEffect.
	/// </summary>
	private void ShowBuffEffect ()
	{
		if (__Hitfix0_ShowBuffEffect != null) {
			__Hitfix0_ShowBuffEffect( this);
			return;
		}
		List<EntityController> targets = new List<EntityController>();
		foreach (TagEnum boostTags in Config().boostTags) {
			targets.AddRange (Main.GetInstance ().tagQuery.Get (boostTags));
		}
		
		foreach(EntityController target in targets) {
			if (!target.display.IsHidden () && Util.AttackerRangeCheck (target, ec, GetRange())) {
				ParticleEffectsMgr.instance.PlayBuffParticle (TagEnum.wonderBuff, target);
				m_buffedTargets.Add(target);
			}
		}
	}

	/// <summary>
	/// Forces both states to CONSTRUCTION at once, for a wonder created mid-build by ReplaceWonder.
	/// At home the wonder progress bar takes the place of the normal one.
	/// </summary>
	public void StartChange ()
	{
		if (__Hitfix0_StartChange != null) {
			__Hitfix0_StartChange( this);
			return;
		}
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_CONSTRUCTION2;
		UpdateDisplay ();
		if (Main.GetInstance ().IsAtPeacefulHome ()) {
			m_overlay.SetProgressBarActive (false);
			m_overlay.SetProgressBarActive (true, TagEnum.progress_bar_wonder);
			m_overlay.SetProgressBarIcon ("wonderswap", "isSpriteSmall");
		}
		m_noxp = true;
	}

	/// <summary>
	/// Reports the purchase to RailsMgr with the wonder tag.
	/// </summary>
	public void StartConstruction ()
	{
		if (__Hitfix0_StartConstruction != null) {
			__Hitfix0_StartConstruction( this);
			return;
		}
		m_stateMachine.nextState = STATE_CONSTRUCTION2;
		RailsMgr.Instance.OnPurchase(TagEnum.wonder, 1);
	}

	/// <summary>
	/// Forces both states to REPLACING and starts the timer and citizen job immediately, so the
	/// REPLACING handler measures from this moment.
	/// </summary>
	public void StartReplace ()
	{
		if (__Hitfix0_StartReplace != null) {
			__Hitfix0_StartReplace( this);
			return;
		}
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_REPLACING2;
		UpdateDisplay ();
		m_overlay.SetProgressBarActive (true);
		m_overlay.SetProgressBarWorkers(ec);
		m_overlay.SetProgressBarIcon ("wonderswap", "isSpriteSmall");
		m_startTime = Main.getTime ();
		Main.GetInstance ().citizenManager.StartCitizenJob (ec);
		m_noxp = true;
	}

	/// <summary>
	/// Unlike StartReplace, only nextState changes; the start stamp is taken now.
	/// </summary>
	private void StartWork ()
	{
		if (__Hitfix0_StartWork != null) {
			__Hitfix0_StartWork( this);
			return;
		}
		m_stateMachine.nextState = STATE_WORKING2;
		m_startTime = Main.getTime ();
		Main.GetInstance ().citizenManager.StartCitizenJob (ec);
		Main.GetInstance ().UpdateEntity (ec);
	}

	public void Unselect ()
	{
		if (__Hitfix0_Unselect != null) {
			__Hitfix0_Unselect( this);
			return;
		}
		if (GetRange() > 0) {
			m_rangeRadiusGraphic.SetActive(false);
		}
		if (ec.GetTagComponent().HasTag(TagEnum.boost)) {
			HideBuffEffect();
		}
		if (IsConstructed() && CanBeHarvested() && OnCooldown()) {
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
	}

	/// <summary>
	/// Does nothing while the entity reports upgrading. The job states drive the progress bar;
	/// otherwise the cooldown bar updates only while the entity is selected.
	/// </summary>
	public void Update ()
	{
		if (__Hitfix0_Update != null) {
			__Hitfix0_Update( this);
			return;
		}
		if (m_stateMachine != null) {
			if (ec.IsUpgrading ()) {
				return;
			}
			if (m_stateMachine.currentState == STATE_WORKING2 || m_stateMachine.currentState == STATE_REPLACING2) {
				UpdateProgressBar ();
			} else if (IsConstructed () && CanBeHarvested () && OnCooldown () && ec.IsSelected()) {
				UpdateCooldownBar ();
			}
		}
	}

	/// <summary>
	/// Shows the share of the cooldown elapsed, capped at 1, and the rounded seconds left: a
	/// cooldown of 600 with 150 elapsed shows 0.25 and 450.
	/// </summary>
	private void UpdateCooldownBar ()
	{
		if (__Hitfix0_UpdateCooldownBar != null) {
			__Hitfix0_UpdateCooldownBar( this);
			return;
		}
		double workTime = Main.getTime () - m_bonusStartTime;
		double cooldownTime = Config().wonderBonuses.ContainsKey(TagEnum.wonder_processtime) ? Config().wonderBonuses[TagEnum.wonder_processtime][0].GetAmountByLevel(ec.GetLevel()) : GlobalVars.WONDER_BONUS_PROCESS_TIME;
		double roundedCooldownTime = cooldownTime;
		m_overlay.UpdateProgressBarSlider ((float)((Math.Min (workTime, roundedCooldownTime)) / roundedCooldownTime));
		m_overlay.UpdateProgressBarText (UIMarkup.GetTimeString (Math.Round (roundedCooldownTime - workTime)));
	}

	/// <summary>
	/// Sets the secondary display (construction or built) and the main state. During construction
	/// the stage art follows the completed share: 1 of 5 (0.2) shows stage_1, 2 of 5 (0.4) shows
	/// stage_2, and 4 of 5 (0.8) shows stage_3. Exactly one third (0.333) already passes 0.33.
	/// </summary>
	public void UpdateDisplay ()
	{
		if (__Hitfix0_UpdateDisplay != null) {
			__Hitfix0_UpdateDisplay( this);
			return;
		}
        string displayState = string.Empty;
        if (m_stateMachine.nextState == STATE_CONSTRUCTION2 || m_stateMachine.nextState == STATE_WORKING2 || m_stateMachine.nextState == STATE_TAP_TO_FINISH2 || m_stateMachine.nextState == STATE_REPLACING2)
        {
            displayState = "construction";
		} else {
			displayState = "built";
		}
		if (ec.display.HasSecondaryState (displayState)) {
			ec.display.ChangeSecondaryState (displayState);
		} else {
			ec.display.RemoveCurrentState ("secondary");
		}
        if (m_stateMachine.nextState == STATE_CONSTRUCTION2 || m_stateMachine.nextState == STATE_WORKING2 || m_stateMachine.nextState == STATE_TAP_TO_FINISH2)
        {
            float constructionProgress = (float)(NumStagesComplete()) / (float)NumStages();
            string updatedState = "stage_1";
            if (constructionProgress > 0.33f)
            {
                updatedState = "stage_2";
            }
            if (constructionProgress > 0.66f)
            {
                updatedState = "stage_3";
            }
            ec.display.changeState(updatedState, false, true);
        }
        else if (m_stateMachine.nextState == STATE_REPLACING2)
        {
            ec.display.changeState("stage_3", false, true);
        }
		else if (Main.GetInstance().IsAtPeacefulHome()) {
			// At home, a built terracotta wonder switches to activated when the summon spell is
			// held and AddTerraCottaArmy succeeds; every other built wonder shows default.
			if (ec.GetTagComponent ().HasTag (TagEnum.wonder_terra_cotta_army) && SpellMgr.instance.GetSpellCount (TagEnum.wonder_summon_terracottaarmy) > 0) {
				if (ec.display.GetState () != "activated") {
					if (ec.AddTerraCottaArmy ()) {
						ec.display.changeState ("activated", false, true);
					}
				}
			} else {
				ec.display.changeState ("default", false, true);
			}
		}
	}

	/// <summary>
	/// Moving the start stamp moves the end by the same amount: +60 adds a minute to the time left
	/// and -60 removes one.
	/// </summary>
	public void UpdateJobTime (double delta)
	{
		if (__Hitfix0_UpdateJobTime != null) {
			__Hitfix0_UpdateJobTime( this, delta);
			return;
		}
		m_startTime += delta;
		Main.GetInstance ().UpdateEntity (ec);
	}

	/// <summary>
	/// The construction branch shows contributions against cost, with the bar capped at full.
	/// Otherwise it shows elapsed time over the work or replace time, and skips the update when
	/// that total is not positive.
	/// </summary>
	private void UpdateProgressBar ()
	{
		if (__Hitfix0_UpdateProgressBar != null) {
			__Hitfix0_UpdateProgressBar( this);
			return;
		}
		if (m_stateMachine.currentState == STATE_CONSTRUCTION2 && m_stateMachine.nextState == STATE_CONSTRUCTION2) {
			float progressBarPercentage = (float)((Math.Min (m_resourcesContributed.Get (ref contributedCoefficients), GetConstructionCost ())) / (double)GetConstructionCost ());
			m_overlay.progressBar.GetComponent<UISlider> ().value = progressBarPercentage;
			m_overlay.UpdateProgressBarText (NumericFormatter.ToDelimitedString (m_resourcesContributed.Get (ref contributedCoefficients)) + " / " + NumericFormatter.ToDelimitedString (GetConstructionCost ()) + UIMarkup.GetResourceTextIcon (GetContributionType ()));
		} else {
			double workTime = Main.getTime() - m_startTime;
			double replaceTime = GlobalVars.GetWonderReplaceTime (Util.GetAgeRequirement (ec.entityId));
			double roundedCompletionTime = m_stateMachine.nextState != STATE_REPLACING2 ? GetWorkTime () : replaceTime;
			if (roundedCompletionTime > 0) {
				m_overlay.UpdateProgressBarSlider ((float)((Math.Min (workTime, roundedCompletionTime)) / roundedCompletionTime));
				m_overlay.UpdateProgressBarText (UIMarkup.GetTimeString (Math.Round (roundedCompletionTime - workTime)));
			}
		}
	}

}
