/*
 * Tracks a player's troop counts per type for one battle and builds the lists of units to retrain
 * afterwards. Init fills m_troops, m_broughtTroops and m_spentTroops with a zero entry for each
 * configured troop, so it must run before the other methods, which index these dictionaries
 * directly. GatherTroops reads camp and general-building counts into those dictionaries and into
 * one TroopModel per type. During battle, RequestActiveTroop and RequestMercenary move units from
 * current to spent counts, and ReturnUnitToActiveStatus moves them back. After battle,
 * SetRetrainArmy and SetRetrainSpells compare spent counts with the battle consumption history and
 * cap the results by capacity. Every FuzzedInt here is created, read and changed through the
 * shared troopCountCoefficients.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TroopMgr
{
	/// <summary>
	/// Set by SetDirty whenever a unit is requested or returned. Cleared only at the end of a
	/// GatherTroops call that passes its home-or-visiting check.
	/// </summary>
	public bool isDirty;
	/// <summary>
	/// The type that RequestActiveTroop spends and GetActiveTroopCount reads. It is chosen through
	/// SetActiveTroopType and is not reset by Init.
	/// </summary>
	private TagEnum m_activeTroopType;
	/// <summary>
	/// Units of each type sent into battle. RequestActiveTroop and RequestMercenary raise it,
	/// ReturnUnitToActiveStatus lowers it, GatherTroops zeroes it, and SetRetrainArmy reads it to
	/// decide what to retrain.
	/// </summary>
	private Dictionary<TagEnum, int> m_spentTroops;
	/// <summary>
	/// One model per type, built by GatherTroops or GatherTroopsPredefined. Its numTroops is
	/// adjusted by request and return alongside m_troops.
	/// </summary>
	private List<TroopModel> m_troopModels;
	private Dictionary<TagEnum, FuzzedInt> m_troops;
	/// <summary>
	/// Holds the count each type had when troops were gathered. Requests do not lower it, so
	/// GetMaxNumTroopsInTray keeps reporting the gathered amount.
	/// </summary>
	private Dictionary<TagEnum, FuzzedInt> m_broughtTroops;
	private Dictionary<TagEnum, FuzzedInt> m_retrainArmy;
	private Dictionary<TagEnum, FuzzedInt> m_retrainSpells;
	private Dictionary<TagEnum, FuzzedInt> m_retrainMercenaries;
	private List<TagEnum> m_retrainGenerals;
	private List<TagEnum> m_generals;
	/// <summary>
	/// Rebuilt from GetGatherHeros at the end of each successful GatherTroops and returned as-is by
	/// GetHerosIntoGame.
	/// </summary>
	private List<TagEnum> gatherGeneral;
	// Cached list of preloaded troops.
	private static Dictionary<TagEnum, Dictionary<int, List<EntityController>>> m_preloadedTroops;

    private const int FAKE_RANDOM = 123456789;
    private const uint COUNT_XOR1 = 597889963;
    private const uint COUNT_XOR2 = 2809217514;

	/// <summary>
	/// Every FuzzedInt in this class is created, read and updated with this same value, so counts
	/// written in one method read back correctly in another.
	/// </summary>
	public static FuzzingCoefficients troopCountCoefficients;

	/// <summary>
	/// Runs once per type before first use. It builds the shared coefficients from the constants
	/// and the empty preload cache.
	/// </summary>
	static TroopMgr()
	{
		troopCountCoefficients = new FuzzingCoefficients {
			random = FAKE_RANDOM,
			xor1 = COUNT_XOR1,
			xor2 = COUNT_XOR2,
		};
		m_preloadedTroops = new Dictionary<TagEnum, Dictionary<int, List<EntityController>>>( TagEnumComparer.Instance );
	}
	
	/// <summary>
	/// Only creates empty collections. No troop type has a key until Init runs.
	/// </summary>
	public TroopMgr()
	{
		m_spentTroops = new Dictionary<TagEnum, int>( TagEnumComparer.Instance );
		m_troopModels = new List<TroopModel>();
		m_troops = new Dictionary<TagEnum, FuzzedInt>( TagEnumComparer.Instance );
		m_broughtTroops = new Dictionary<TagEnum, FuzzedInt>( TagEnumComparer.Instance );
		m_retrainArmy = new Dictionary<TagEnum, FuzzedInt>( TagEnumComparer.Instance );
		m_retrainSpells = new Dictionary<TagEnum, FuzzedInt>( TagEnumComparer.Instance );
		m_retrainMercenaries = new Dictionary<TagEnum, FuzzedInt>( TagEnumComparer.Instance );
		m_retrainGenerals = new List<TagEnum>();
		m_generals = new List<TagEnum>();
		gatherGeneral = new List<TagEnum>();
	}
	
	/// <summary>
	/// Creates the per-type and per-level lists on first use, then appends one new entity. Repeated
	/// calls for the same type and level keep adding entities; nothing is deduplicated.
	/// </summary>
	public void AddPreloadedTroopEntity( TagEnum troopType, int level, PlayerModel pm )
	{
		if ( !m_preloadedTroops.ContainsKey( troopType ) )
		{
			m_preloadedTroops[troopType] = new Dictionary<int, List<EntityController>>();
		}
		if ( !m_preloadedTroops[troopType].ContainsKey( level ) )
		{
			m_preloadedTroops[troopType][level] = new List<EntityController>();
		}
		m_preloadedTroops[troopType][level].Add( CreateNewTroopEntity( troopType, level, pm ) );
	}
	
	/// <summary>
	/// Adds up the population already in ground troop camps plus the retrain army (count times
	/// popValue at the current upgrade level). If that sum plus tm.numTroops fits the ground
	/// capacity and the type's tag string has no "eventn", one unit of tm.troopType is added.
	/// Example: camps hold 40, retrain holds 2 units of popValue 5, so the sum is 50. With
	/// tm.numTroops 3 and capacity 60, 53 fits and the retrain count rises by 1.
	/// </summary>
	public void AddToRetrainArmy( TroopModel tm )
	{
		bool troopAdded = false;
		int troopsPopulation = 0;
		
		// get existing pop of all troops to be re-trained
		troopsPopulation += GetTotalTroopPopulation( TagEnum.TROOPS );
		Dictionary<TagEnum, FuzzedInt> retrainArmy = GetRetrainArmy();
		if ( retrainArmy != null )
		{
			foreach ( KeyValuePair<TagEnum, FuzzedInt> kvp in retrainArmy )
			{
				int count = kvp.Value.Get(ref troopCountCoefficients);
				troopsPopulation += count * TroopConfig.GetLevelConfig(kvp.Key, TroopConfig.GetUpgradeLevel(kvp.Key)).popValue;
			}
		}
		
		// if total re-trained troops population is within the limits, add troops to re-train
		if ( ( troopsPopulation + tm.numTroops <= GetTroopCapacity( TagEnum.TROOPS ) ) && ( !Tag.GetStringFromTag( tm.troopType ).Contains( "eventn" ) ) )
		{
			troopAdded = true;
		}
		
		if ( troopAdded )
		{
			if ( m_retrainArmy.ContainsKey( tm.troopType ) )
			{
				m_retrainArmy[tm.troopType].Add( ref troopCountCoefficients, 1 );
			}
			else
			{
				m_retrainArmy.Add( tm.troopType, FuzzedInt.Create( ref troopCountCoefficients, 1 ) );
			}
		}
	}
	
	/// <summary>
	/// Builds the entity from config for the given player and sets its level before handing it
	/// back.
	/// </summary>
	private EntityController CreateNewTroopEntity( TagEnum troopType, int level, PlayerModel pm )
	{
		EntityController entity = GameObjectFactory.CreateEntityByConfig( troopType, pm );
		entity.SetLevel( level );
		return entity;
	}
	
	/// <summary>
	/// Does nothing outside the peaceful home base or a visit. In that case counts, models and
	/// isDirty are left as they were.
	/// </summary>
	public void GatherTroops()
	{
		if ( ( Main.GetInstance().IsAtPeacefulHome() ) || ( Main.GetInstance().IsVisiting() ) )
		{
			m_troopModels.Clear();
			IList<EntityController> troopCamps = Main.GetInstance().tagQuery.Get( TagEnum.troop_camp );
			IList<EntityController> deployGeneralBuilds = Main.GetInstance().tagQuery.Get( TagEnum.generalDeployBuilding );
			
			List<TagEnum> troops = new List<TagEnum>( m_troops.Keys );
			int rawQueueCost = 0;
			int airRawQueueCost = 0;
			
			foreach ( TagEnum tagEnum in troops )
			{
				// Spent counts restart at zero for every type on each gather.
				m_spentTroops[tagEnum] = 0;
				int count = 0;
				foreach ( EntityController ctrl in troopCamps )
				{
					// Camps tagged fort are skipped, so their troops are not counted here.
					// GetUpdatedTroopCount does count them.
					if ( !Tag.HasTag( ctrl, TagEnum.fort ) )
					{
						count += ctrl.GetTroopCount( tagEnum );
					}
				}
				// Only hero types also collect counts from general deploy buildings. The cooldown
				// check is per type, so a cooling hero adds nothing from any building.
				if ( Main.GetInstance().pm.GetHero().GetHerosDic().ContainsKey( tagEnum ) )
				{
					foreach ( EntityController ctrl in deployGeneralBuilds )
					{
						if ( !isGeneralCoolDown( tagEnum ) )
						{
							count += ctrl.GetAttackGeneralCount( tagEnum );
						}
					}
				}

				// Current and brought counts are both set to the gathered count, so the tray
				// maximum starts equal to what is available.
				m_troops[tagEnum].Set(ref troopCountCoefficients, count);
				m_broughtTroops[tagEnum].Set(ref troopCountCoefficients, count);
				
				int level = Main.GetInstance().pm.GetTroopLevel( tagEnum );
				List<Equipment> equipList = null;
				int heroStage = 0;
				Main.GetInstance().pm.GetHero().GetStageAndEquipment(tagEnum, ref heroStage, ref equipList );
				m_troopModels.Add( new TroopModel(tagEnum, level, Main.GetInstance().pm.GetNation(), 
					m_troops[tagEnum].Get(ref troopCountCoefficients), heroStage, equipList, 0) );
				
				// Ground and air queue costs are totalled separately, each times 3. Cavalry always
				// uses its level-1 cost. Example: 10 ground units with queue cost 2 add 60 to
				// rawQueueCost.
				if ( !TroopConfig.IsAir( tagEnum ) )
				{
					if ( tagEnum == TagEnum.cavalry )
					{
						rawQueueCost += count * TroopConfig.GetQueueCost( tagEnum, 1 ) * 3;
					}
					else
					{
						rawQueueCost += count * TroopConfig.GetQueueCost( tagEnum, level ) * 3;
					}
				}
				else
				{
					airRawQueueCost += count * TroopConfig.GetQueueCost( tagEnum, level ) * 3;
				}
			}

			// When generals need no training and the fort has no active general, one general is
			// granted for free. It is the unlocked, non-cooling type with the highest player
			// level; because the comparison is strict, the first type found wins a tie. If no type
			// qualifies, or every level is 0, bestType stays NULL and nothing is granted.
			if ( !GlobalVars.GeneralsRequireTraining )
			{
				// hasn't got a general
				EntityController fort = Main.GetInstance().tagQuery.GetOne( TagEnum.fort );
				if ( fort != null )
				{
					if( fort.GetActiveGenerals().Count < 1 )
					{
						TagEnum bestType = TagEnum.NULL;
						int bestLevel = 0;
						foreach ( TagEnum tagEnum in fort.GetTroopTypes() )
						{
							if ( ( Main.GetInstance().pm.IsTroopUnlocked( tagEnum ) ) && ( ! fort.IsGeneralOnCooldown( tagEnum ) ) )
							{
								int level = Main.GetInstance().pm.GetTroopLevel( tagEnum );
								if ( level > bestLevel )
								{
									bestType = tagEnum;
									bestLevel = level;
								}
							}
						}
						if ( bestType != TagEnum.NULL )
						{
							// Overwrites whatever the main loop set for this type with exactly one
							// unit.
							m_spentTroops[bestType] = 0;
							m_troops[bestType].Set(ref troopCountCoefficients, 1);
							m_broughtTroops[bestType].Set(ref troopCountCoefficients, 1);
							
							List<Equipment> equipList = null;
							int heroStage = 0;
							Main.GetInstance().pm.GetHero().GetStageAndEquipment(bestType, ref heroStage, ref equipList );
							m_troopModels.Add( new TroopModel(bestType, bestLevel, Main.GetInstance().pm.GetNation(), 
								1, heroStage, equipList, 0) );
						}
					}
				}
			}

			// Limit example: a TROOPS stat of 100 and an overflow of 20 give (120 × 1.2) truncated
			// to 144, times 3 = 432. A raw cost of 450 then empties every troop camp, shows a
			// connection-error popup with the player id whose action is SoftReset, and logs an
			// analytics error. This happens only when TroopPersistenceError is on and the player
			// is not visiting.
			if ( ( ( rawQueueCost > (int) ( ( (float)Main.GetInstance().pm.GetTotalStat(TagEnum.TROOPS)
										+ ( GlobalVars.GetTroopQueueOverflowAmount () ) ) * 1.2f ) * 3 )
					    && ( GlobalVars.TroopPersistenceError )
					    && ( ! Main.GetInstance().IsVisiting() ) ) )
			{
				foreach ( EntityController ctrl in troopCamps )
				{
					ctrl.RemoveAllTroops();
					Main.GetInstance().UpdateEntity( ctrl );
				}
				WinMgr.GetInstance().ShowConfirmPopup( Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_title" ),
					Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_body" ) + "\n"
					+ Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_win_player_id" ) + Main.GetInstance().pid,
					Main.GetInstance().SoftReset,
					Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_try_again" ), null );
				Analytics.GetEvent<ErrorEvent>().Error( "troop_cap_error", "GatherTroops", "ground troop cap error" );
			}

			// The air limit has no overflow amount and no 1.2 margin. For example, an AIR_TROOPS
			// stat of 20 allows a raw cost of up to 60.
			if ( ( airRawQueueCost > Main.GetInstance().pm.GetTotalStat( TagEnum.AIR_TROOPS ) * 3 )
					&& ( GlobalVars.TroopPersistenceError )
					&& ( ! Main.GetInstance().IsVisiting() ) )
			{
				foreach ( EntityController ctrl in troopCamps )
				{
					ctrl.RemoveAllTroops();
					Main.GetInstance().UpdateEntity( ctrl );
				}
				WinMgr.GetInstance().ShowConfirmPopup( Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_title" ),
					Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_body" ) + "\n"
					+ Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_win_player_id" ) + Main.GetInstance().pid,
					Main.GetInstance().SoftReset,
					Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_try_again" ), null );
				Analytics.GetEvent<ErrorEvent>().Error( "troop_cap_error", "GatherTroops", "air troop cap error" );
			}
			
			isDirty = false;
			// Taken from the models built above, so GetHerosIntoGame reflects this gather.
			gatherGeneral = GetGatherHeros();
		}
	}

	/// <summary>
	/// Goes through the player's heroes that are cooling down. With allHero set, all of them are
	/// returned. Otherwise only heroes deployed at a building whose attack flag equals isAttack are
	/// returned, so cooling heroes with no deployed building are left out.
	/// </summary>
	public List<TagEnum> GetCoolDownHero( bool allHero, bool isAttack = false ) {
		List<TagEnum> coolDownHeroList = new List<TagEnum>();
		Dictionary<TagEnum, HeroData> heroList = Main.GetInstance().pm.GetHero().GetHerosDic();
		foreach ( KeyValuePair< TagEnum, HeroData > kvp in heroList ) {
			if ( isGeneralCoolDown( kvp.Key ) ) {
				if (allHero) {
					coolDownHeroList.Add( kvp.Key );
				} else {
					EntityController deployBuild = Util.GetDeployedBuild( kvp.Key );
					if ( deployBuild != null ) {
						if (deployBuild.IsGeneralAtttackBuild () == isAttack) {
							coolDownHeroList.Add( kvp.Key );
						}
					}
				}
			}
		}
		return coolDownHeroList;
	}

	public bool isGeneralCoolDown( TagEnum hero ) {
		return Main.GetInstance().pm.GetHero().IsGeneralCoolDown( hero );
	}

	/// <summary>
	/// Only buildings that hold a general are considered. The cooldown length is the general's
	/// maximum cooldown cut by the respawn-bonus percent, and the stored cooldown value is treated
	/// as its start time. Example: a maximum of 600 with a 25 bonus gives 450, so a cooldown value
	/// of 1000 keeps the building listed while unwarped time is below 1450.
	/// </summary>
	public List<EntityController> GetGeneralCoolDownBuilds( bool allBuild, bool isAttackBuild = false ) {
		IList<EntityController> deployGeneralBuilds = Main.GetInstance().tagQuery.Get( TagEnum.generalDeployBuilding );
		List<EntityController> cooldownBuild = new List<EntityController>();
		
		for ( int i=0 ; i<deployGeneralBuilds.Count; i++) {
			if (deployGeneralBuilds[i].GetDeployGeneral() != TagEnum.NULL) {
				double techCutBuffer = deployGeneralBuilds[i].GetGeneralMaxCooldown(deployGeneralBuilds[i].GetDeployGeneral()) 
					* (100 -deployGeneralBuilds[i].pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS))/100;
				if (Main.getUnwarpedTime() < deployGeneralBuilds[i].GetGeneralCooldown(deployGeneralBuilds[i].GetDeployGeneral()) + (techCutBuffer)) {
					if ( allBuild ) {
						cooldownBuild.Add (deployGeneralBuilds[i]);
					} else {
						if (deployGeneralBuilds[i].IsGeneralAtttackBuild() == isAttackBuild) {
							cooldownBuild.Add (deployGeneralBuilds[i]);
						} 
					}
				}
			}
		}
		return cooldownBuild;
	}
	
	/// <summary>
	/// Zeroes every current, brought and spent count, then applies the grants. Each granted key
	/// must already be in m_troops, or the dictionary indexer throws. A model is built for every
	/// type, including zero-count ones, at the level from troopLevel or 1 if none is given, and
	/// each type gets an entity pool of 1. Neither isDirty nor gatherGeneral is changed.
	/// </summary>
	public void GatherTroopsPredefined( Dictionary<TagEnum, int> troopsToGrant, Dictionary<TagEnum, int> troopLevel, bool isCombatTest )
	{
		// The flag is only ever set here, never cleared.
		if ( isCombatTest )
		{
			Main.GetInstance().InCombatTest = true;
		}
		
		m_troopModels.Clear();
		m_spentTroops.Clear();
		
		var troops = new List<TagEnum>( m_troops.Keys );
		foreach ( TagEnum tagEnum in troops )
		{
			m_troops[tagEnum].Set(ref troopCountCoefficients, 0);
			m_spentTroops[tagEnum] = 0;
			m_broughtTroops[tagEnum].Set(ref troopCountCoefficients, 0);
		}
		
		foreach ( TagEnum tagEnum in troopsToGrant.Keys )
		{
			m_troops[tagEnum].Set(ref troopCountCoefficients, troopsToGrant[tagEnum]);
			m_broughtTroops[tagEnum].Set(ref troopCountCoefficients, troopsToGrant[tagEnum]);
		}
		
		foreach ( TagEnum tagEnum in troops )
		{
			int level = !troopLevel.ContainsKey( tagEnum ) ? 1 : troopLevel[ tagEnum ];
			List<Equipment> equipList = null;
			int heroStage = 0;
			Main.GetInstance().pm.GetHero().GetStageAndEquipment( tagEnum, ref heroStage, ref equipList );
			TroopModel model = new TroopModel(tagEnum, level, Main.GetInstance().pm.GetNation(),
				m_troops[tagEnum].Get(ref troopCountCoefficients), heroStage, equipList, 0);
			m_troopModels.Add( model );
			
			GameObjectFactory.AllocateEntityPool( model.troopType, 1 );
		}
	}
	
	/// <summary>
	/// Refreshes the counts through GatherTroops, then returns the general types that have a
	/// positive count.
	/// </summary>
	public List<TagEnum> GetActiveGenerals()
	{
		List<TagEnum> activeGenerals = new List<TagEnum>();
		GatherTroops();
		List<TagEnum> keys = new List<TagEnum>( m_troops.Keys );
		
		foreach ( TagEnum key in keys )
		{
			if ( ( m_troops[key].Get(ref troopCountCoefficients) > 0 ) && ( TroopConfig.GetType( key ) == TagEnum.general ) )
			{
				activeGenerals.Add( key );
			}
		}
		return activeGenerals;
	}
	
	/// <summary>
	/// Refreshes the counts first, so the values returned come from the current camps rather than
	/// stale state.
	/// </summary>
	public Dictionary<TagEnum, int> GetActiveMercenaries()
	{
		GatherTroops();
		Dictionary<TagEnum, int> results = new Dictionary<TagEnum, int>();
		var keys = new List<TagEnum>( m_troops.Keys );
		
		foreach ( TagEnum key in keys )
		{
			if ( ( TroopConfig.GetType( key ) == TagEnum.mercenary ) && ( m_troops[key].Get(ref troopCountCoefficients) > 0 ) )
			{
				results[key] = m_troops[key].Get(ref troopCountCoefficients);
			}
		}
		
		return results;
	}
	
	/// <summary>
	/// Logs an error and returns 0 when the active type has no key, for example before Init.
	/// </summary>
	public int GetActiveTroopCount()
	{
		if ( !m_troops.ContainsKey( m_activeTroopType ) )
		{
			DBG.Log( "Troops array does not contain active troop type of " + m_activeTroopType, DBG.LogSeverity.ERROR );
			return 0;
		}
		return m_troops[m_activeTroopType].Get(ref troopCountCoefficients);
	}
	
	public TagEnum GetActiveTroopType()
	{
		return m_activeTroopType;
	}
	
	/// <summary>
	/// Returns a new dictionary of plain ints, so changing it does not affect the stored counts.
	/// </summary>
	public Dictionary<TagEnum, int> GetBroughtTroops()
	{
		Dictionary<TagEnum, int> broughtTroops = new Dictionary<TagEnum, int>();
		foreach ( KeyValuePair<TagEnum, FuzzedInt> kvp in m_broughtTroops )
		{
			broughtTroops.Add( kvp.Key, kvp.Value.Get(ref troopCountCoefficients) );
		}
		return broughtTroops;
	}
	
	/// <summary>
	/// Returns the live dictionary, so a caller's changes alter this manager's counts.
	/// </summary>
	public Dictionary<TagEnum, FuzzedInt> GetCurrentTroops()
	{
		return m_troops;
	}
	
	public IEnumerable<TagEnum> GetGenerals()
	{
		return m_generals;
	}
	
	/// <summary>
	/// The indexer throws if the tag has no entry, unlike GetTroopCount, which returns 0.
	/// </summary>
	public int GetMaxNumTroopsInTray( TagEnum tag )
	{
		return m_broughtTroops[tag].Get(ref troopCountCoefficients);
	}
	
	public void SetMaxNumTroopsInTray( TagEnum tag, int amount )
	{
		m_broughtTroops[tag].Set(ref troopCountCoefficients, amount);
	}
	
	public List<TroopModel> GetMercenaries()
	{
		List<TroopModel> mercList = new List<TroopModel>();
		foreach ( TroopModel tm in m_troopModels )
		{
			if ( TroopConfig.GetType( tm.troopType ) == TagEnum.mercenary )
			{
				mercList.Add( tm );
			}
		}
		return mercList;
	}
	
	public int GetNumberOfSpentTroops()
	{
		Dictionary<TagEnum, int> spentTroops = GetSpentTroops();
		int count = 0;
		
		foreach ( KeyValuePair<TagEnum, int> kvp in spentTroops )
		{
			count += kvp.Value;
		}
		
		return count;
	}
	
	/// <summary>
	/// Returns the current count, not the brought maximum.
	/// </summary>
	public int GetNumTroopsInTray( TagEnum tag )
	{
		return GetTroopCount( tag );
	}
	
	public Dictionary<TagEnum, FuzzedInt> GetRetrainArmy()
	{
		return m_retrainArmy;
	}
	
	public List<TagEnum> GetRetrainGenerals()
	{
		return m_retrainGenerals;
	}
	
	public Dictionary<TagEnum, FuzzedInt> GetRetrainMercenaries()
	{
		return m_retrainMercenaries;
	}
	
	public Dictionary<TagEnum, FuzzedInt> GetRetrainSpells()
	{
		return m_retrainSpells;
	}
	
	public int GetSpentTroop( TagEnum key )
	{
		if ( m_spentTroops.ContainsKey( key ) )
		{
			return m_spentTroops[key];
		}
		return 0;
	}
	
	public Dictionary<TagEnum, int> GetSpentTroops()
	{
		return m_spentTroops;
	}
	
	/// <summary>
	/// After refreshing, multiplies each type's mercenary cost at its upgrade level by its count,
	/// then adds the mercenaries still queued in every mercenary camp.
	/// </summary>
	public int GetTotalMercenaryPopulation()
	{
		GatherTroops();
		var tagEnums = new List<TagEnum>( m_troops.Keys );
		int mercCount = 0;

		foreach ( TagEnum tagEnum in tagEnums )
		{
			mercCount += TroopConfig.GetMercenaryCost( tagEnum, TroopConfig.GetUpgradeLevel( tagEnum ) ) * m_troops[tagEnum].Get(ref troopCountCoefficients);
		}

		foreach ( EntityController ctrl in Main.GetInstance().tagQuery.Get( TagEnum.mercenary_camp ) )
		{
			mercCount += ctrl.GetQueuedMercenaryCount();
		}
		return mercCount;
	}

	public int GetTotalTroopPopulation( TagEnum capStat )
	{
		// Any stat other than TROOPS is read from the air troop camps.
		TagEnum troopCampTag = ( capStat == TagEnum.TROOPS )? TagEnum.troop_camp : TagEnum.troop_camp_air;
		int count = 0;
		foreach ( EntityController ctrl in Main.GetInstance().tagQuery.Get( troopCampTag ) )
		{
			count += ctrl.GetTroopPopulation();
		}
		return count;
	}

	/// <summary>
	/// Logs at severe level when capacity is zero or less, and still returns that value.
	/// </summary>
	public int GetTroopCapacity( TagEnum capStat )
	{
	    var capacity = GetTroopCapacityNoWarning(capStat);
	    if( capacity <= 0 )
		   DBG.Log( "TROOP CAPACITY IS " + capacity, DBG.LogSeverity.SEVERE );
	    return capacity;
	}

    public int GetTroopCapacityNoWarning( TagEnum capStat ) 
    {
		// TP and Donation bonuses are included in the total stat.  Do not add again
		int troopCap = Main.GetInstance().pm.GetTotalMaxStat( capStat );

		// The bonus percent is applied to every stat except AIR_TROOPS, and the result is
		// truncated. Example: a cap of 201 with a 15 bonus becomes 231.
		int bonusTroopCap = Main.GetInstance().pm.GetTotalStat( TagEnum.BONUS_TROOP_PERCENT );
		if ( ( bonusTroopCap > 0 ) && ( capStat != TagEnum.AIR_TROOPS ) )
		{
			troopCap = (int)( troopCap * ( ( 100f + bonusTroopCap ) / 100f ) );
		}

		return troopCap;
	}
	
	public int GetTroopCount( TagEnum type )
	{
		if ( m_troops.ContainsKey( type ) )
		{
			return m_troops[type].Get(ref troopCountCoefficients);
		}
		return 0;
	}
	
	public IEnumerable<TroopModel> GetTroops()
	{
		return m_troopModels;
	}
	
	public List<TroopModel> GetTroopsList()
	{
		return m_troopModels;
	}
	
	/// <summary>
	/// Reads the camps directly without updating m_troops, and, unlike GatherTroops, includes camps
	/// tagged fort.
	/// </summary>
	public int GetUpdatedTroopCount( TagEnum troopType )
	{
		IList<EntityController> troopCamps = Main.GetInstance().tagQuery.Get( TagEnum.troop_camp );
		int count = 0;
		foreach ( EntityController ctrl in troopCamps )
		{
			count += ctrl.GetTroopCount( troopType );
		}
		return count;
	}
	
	public bool HasActiveTroop()
	{
		return ( ( m_activeTroopType != TagEnum.NULL ) && ( ( GetActiveTroopCount() > 0 ) ) );
	}

	/// <summary>
	/// A general always fits, whatever its population. Any other bucket fits only if it keeps the
	/// population at or below capacity.
	/// </summary>
	public bool HasRoomFor( TroopBucket troopBucket, TagEnum capStat )
	{
		return ( GetTroopCapacity( capStat ) >= GetTotalTroopPopulation( capStat ) + troopBucket.Population 
					|| TroopConfig.GetType( troopBucket.Type ) == TagEnum.general );
	}
	
	/// <summary>
	/// Refreshes the counts first, then reports whether any type has a positive count.
	/// </summary>
	public bool HasTroops()
	{
		GatherTroops();
		var counts = new List<FuzzedInt>( m_troops.Values );
		foreach ( var count in counts )
		{
			if ( count.Get(ref troopCountCoefficients) > 0 )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only the first active general of each deploy building is considered, and one unit is added
	/// when that general's count is positive. The m_troops lookup throws if that general has no
	/// key.
	/// </summary>
	public void AddGeneralTroop()
	{
		IList<EntityController> deployGeneralBuilds = Main.GetInstance().tagQuery.Get( TagEnum.generalDeployBuilding );
		for ( int i = 0; i < deployGeneralBuilds.Count; i++ )
		{
			List<TagEnum> attackGenerals = deployGeneralBuilds [i].GetActiveGenerals();
			if ( attackGenerals.Count > 0 && m_troops[ attackGenerals [0] ].Get(ref troopCountCoefficients) > 0 )
			{
				deployGeneralBuilds [i].AddTroop ( attackGenerals [0] );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the keys from the game config, with zero counts and an entry in m_generals for each
	/// general. It leaves gatherGeneral, the preload cache and the active troop type unchanged.
	/// </summary>
	public void Init()
	{
		m_troopModels.Clear();
		m_troops.Clear();
		m_spentTroops.Clear();
		m_broughtTroops.Clear();
		m_retrainArmy.Clear();
		m_retrainSpells.Clear();
		m_retrainGenerals.Clear();
		m_retrainMercenaries.Clear();
		m_generals.Clear();
		
		// setup troops and generals
		foreach ( TroopConfig config in Main.gameConfig.troops.Values )
		{
			m_troops.Add( config.entityId, FuzzedInt.Create(ref troopCountCoefficients, 0) );
			m_spentTroops.Add( config.entityId, 0 );
			m_broughtTroops.Add( config.entityId, FuzzedInt.Create(ref troopCountCoefficients, 0) );
			if ( config.type == TagEnum.general )
			{
				m_generals.Add( config.entityId );
			}
		}
	}
	
	public void InvalidateRetrainArmy()
	{
		m_retrainArmy.Clear();
	}
	
	public void InvalidateRetrainGenerals()
	{
		m_retrainGenerals.Clear();
	}
	
	public void InvalidateRetrainMercenaries()
	{
		m_retrainMercenaries.Clear();
	}
	
	public void InvalidateRetrainSpells()
	{
		m_retrainSpells.Clear();
	}
	
	public bool IsAtTroopCapacity( TagEnum capStat )
	{
		return ( GetTotalTroopPopulation( capStat ) >= GetTroopCapacity( capStat ) );
	}

	public bool IsAtTroopCapacityNoWarning( TagEnum capStat )
	{
		return ( GetTotalTroopPopulation( capStat ) >= GetTroopCapacityNoWarning( capStat ) );
	}
	
	public void ReorderTrainGenerals( List<TagEnum> generals )
	{
		if ( m_retrainGenerals.Count > 1 )
		{
			List<TagEnum> oldRetrainGenerals = new List<TagEnum>();
			oldRetrainGenerals.AddRange( m_retrainGenerals );
			
			m_retrainGenerals.Clear();
			foreach ( TagEnum g in generals )
			{
			}
		}
	}
	
	/// <summary>
	/// Lowers numTroops on the first model of the active type, moves one unit from current to spent
	/// and marks the manager dirty. If no model matches, it returns null, but the counters are
	/// changed anyway.
	/// </summary>
	public TroopModel RequestActiveTroop()
	{
		TroopModel troopToBattle = null;
		
		foreach ( TroopModel tm in m_troopModels )
		{
			if ( tm.troopType == m_activeTroopType )
			{
				tm.numTroops--;
				troopToBattle = tm;
				break;
			}
		}
		
		m_troops[m_activeTroopType].Remove( ref troopCountCoefficients, 1 );
		m_spentTroops[m_activeTroopType]++;

		SetDirty();
		return troopToBattle;
	}
	
	/// <summary>
	/// Works the same way as RequestActiveTroop, but for the given mercenary type instead of the
	/// active type.
	/// </summary>
	public TroopModel RequestMercenary( TagEnum merc )
	{
		TroopModel troopToBattle = null;
		
		foreach ( TroopModel tm in m_troopModels )
		{
			if ( tm.troopType == merc )
			{
				tm.numTroops--;
				troopToBattle = tm;
				break;
			}
		}
		
		m_troops[merc].Remove( ref troopCountCoefficients, 1 );
		m_spentTroops[merc]++;
		
		SetDirty();
		return troopToBattle;
	}
	
	/// <summary>
	/// Keeps general types whose model still has units and whose EntityConfig exists.
	/// </summary>
	public List<TagEnum> GetGatherHeros()
	{
		List<TagEnum> genaralList = new List<TagEnum> ();
		// Collect all the generals present
		foreach ( TroopModel tm in m_troopModels )
		{
			EntityConfig entityConfig = EntityConfig.Get(tm.troopType);
			if ( ( entityConfig != null ) && ( TroopConfig.GetType( tm.troopType ) == TagEnum.general ) && ( tm.numTroops > 0 ) )
			{
				genaralList.Add ( tm.troopType );
			}
		}
		return genaralList;
	}

	/// <summary>
	/// Returns the list cached by the last successful GatherTroops; it is not recomputed here.
	/// </summary>
	public List<TagEnum> GetHerosIntoGame( ) 
	{
		return gatherGeneral;
	}
	
	public void Reset()
	{
		Init();
	}
	
	/// <summary>
	/// Raises numTroops on the first model of the type. If there is none, it adds a one-unit model
	/// using the battle attacker model's level, nation and hero data. Either way, one unit moves
	/// from spent back to current.
	/// </summary>
	public void ReturnUnitToActiveStatus( TagEnum troopType )
	{
		bool troopFound = false;
		
		foreach ( TroopModel tm in m_troopModels )
		{
			if ( tm.troopType == troopType )
			{
				tm.numTroops++;
				troopFound = true;
				break;
			}
		}
		
		if ( !troopFound )
		{
			List<Equipment> equipList = null;
			int heroStage = 0;
			Main.GetInstance().battleMgr.GetAttackerModel().GetHero().GetStageAndEquipment( troopType, ref heroStage, ref equipList );
			m_troopModels.Add( new TroopModel( troopType, Main.GetInstance().battleMgr.GetAttackerModel().GetTroopLevel( troopType ), 
				Main.GetInstance().battleMgr.GetAttackerModel().GetNation(), 1, heroStage, equipList, 0 ) );
		}
		
		m_troops[troopType].Add( ref troopCountCoefficients, 1 );
		m_spentTroops[troopType]--;

		SetDirty();
	}
	
	public void SetActiveTroopType( TagEnum activeTroopType )
	{
		m_activeTroopType = activeTroopType;
	}
	
	public void SetDirty()
	{
		isDirty = true;
	}
	
	/// <summary>
	/// First adds up the queue cost of the non-event ground units still in m_troops. Then, for each
	/// spent type: non-event generals are skipped, non-event mercenaries with spent units are
	/// retrained in full, and all other types retrain spent minus surviving units. Event types are
	/// excluded in every branch. For ground types, units are dropped one at a time until the
	/// running total fits capacity. Example: capacity 100, running total 80, 10 spent and 2
	/// survivors at cost 3 gives 8 units and 104; dropping two brings it to 98, so 6 are retrained.
	/// </summary>
	public void SetRetrainArmy()
	{
		m_retrainArmy.Clear();
		m_retrainGenerals.Clear();
		m_retrainMercenaries.Clear();
		
		Dictionary<TagEnum, int> survivorsDictionary = Main.GetInstance().pm.battleConsumptionHistory.GetSurvivors();
		FuzzedInt combinedPop = FuzzedInt.Create(ref troopCountCoefficients, 0);
		
		foreach ( KeyValuePair<TagEnum, FuzzedInt> kvp in m_troops )
		{
			// sets all the army to be retrained. excluding events
			if ( ( ! Tag.GetStringFromTag( kvp.Key ).Contains( "eventn" ) ) && ( ! TroopConfig.IsAir( kvp.Key ) ) )
			{
				FuzzedInt tipTroopPop = FuzzedInt.Create(ref troopCountCoefficients, TroopConfig.GetQueueCost( kvp.Key, 
					Main.GetInstance().pm.GetNation(), Main.GetInstance().pm.GetTroopLevel( kvp.Key ) ) );
				combinedPop.Add(ref troopCountCoefficients, tipTroopPop.Get(ref troopCountCoefficients) * kvp.Value.Get(ref troopCountCoefficients));
			}
		}
		
		foreach ( KeyValuePair<TagEnum, int> kvp in m_spentTroops )
		{
			// sets all the mercenaries to be retrained. excluding events
			if ( ( TroopConfig.Get( kvp.Key ).type == TagEnum.general ) && 
			     ( ( !Tag.GetStringFromTag( kvp.Key ).Contains( "eventn" ) ) ) )
			{
				// skip general generation
			}
			else if ( ( TroopConfig.Get( kvp.Key ).type == TagEnum.mercenary ) && 
			          ( !Tag.GetStringFromTag( kvp.Key ).Contains( "eventn" ) ) )
			{
				// add the mercenaries to retrain
				if ( kvp.Value > 0 )
				{
					m_retrainMercenaries.Add( kvp.Key, FuzzedInt.Create( ref troopCountCoefficients, kvp.Value ) );
				}
			}
			else
			{
				FuzzedInt consumedTroops = FuzzedInt.Create(ref troopCountCoefficients, 0);
				if ( survivorsDictionary.ContainsKey(kvp.Key) )
				{
					consumedTroops.Set(ref troopCountCoefficients, survivorsDictionary[kvp.Key]);
				}
				
				FuzzedInt numTroopsRemaining = FuzzedInt.Create(ref troopCountCoefficients, kvp.Value - consumedTroops.Get(ref troopCountCoefficients));
				if ( ( numTroopsRemaining.Get(ref troopCountCoefficients) > 0 ) && 
				     ( ! Tag.GetStringFromTag( kvp.Key ).Contains( "eventn" ) ) )
				{
					// Air types are not counted in combinedPop, so they are kept without trimming.
					if ( !TroopConfig.IsAir( kvp.Key ) )
					{
						FuzzedInt populationValue = FuzzedInt.Create(ref troopCountCoefficients, TroopConfig.GetQueueCost( kvp.Key, 
							Main.GetInstance().pm.GetNation(), Main.GetInstance().pm.GetTroopLevel( kvp.Key ) ) );
						combinedPop.Add(ref troopCountCoefficients, populationValue.Get(ref troopCountCoefficients) * numTroopsRemaining.Get(ref troopCountCoefficients));
						while ( combinedPop.Get(ref troopCountCoefficients) > GetTroopCapacityNoWarning( TagEnum.TROOPS )  )
						{
							numTroopsRemaining.Remove(ref troopCountCoefficients, 1);
							combinedPop.Remove(ref troopCountCoefficients, populationValue.Get(ref troopCountCoefficients));
						}
					}

					if ( numTroopsRemaining.Get(ref troopCountCoefficients) > 0 )
					{
						m_retrainArmy.Add( kvp.Key, FuzzedInt.Create( ref troopCountCoefficients, numTroopsRemaining.Get(ref troopCountCoefficients) ) );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Capacity is SPELLS plus BONUS_SPELLS. perpetual_rally, cap-exempt, zero-count, event and
	/// hero spells are skipped. Each remaining spell is clipped to the capacity left, in dictionary
	/// order. Example: capacity 5, then 3 of one spell (all kept), then 4 of another (only 2 kept);
	/// any later spell is dropped.
	/// </summary>
	public void SetRetrainSpells()
	{
		m_retrainSpells.Clear();
		PlayerModel pm = Main.GetInstance().pm;
		
		Dictionary<TagEnum, int> consumedSpells = pm.battleConsumptionHistory.GetSpellsConsumed();
		int spellsPopulation = 0;
		int spellCapacity = pm.GetTotalStat( TagEnum.SPELLS ) + pm.GetTotalStat( TagEnum.BONUS_SPELLS );
		
		foreach( KeyValuePair<TagEnum, int> kvp in consumedSpells )
		{
			// sets all the spells to be re-trained
			if ( ( kvp.Key != TagEnum.perpetual_rally ) && ( ! SpellConfig.Get( kvp.Key ).capExempt ) && 
			    ( kvp.Value > 0 ) && ( !Tag.GetStringFromTag( kvp.Key ).Contains( "eventn" ) ) && ( !SpellMgr.instance.isHeroSpell( kvp.Key ) ) )
			{
				int population = 0;
				if ( spellsPopulation + kvp.Value > spellCapacity )
				{
					// accumulate extra troop
					population = ( spellsPopulation + kvp.Value ) - spellCapacity;
				}
				
				if ( ( kvp.Value - population ) > 0 )
				{
					m_retrainSpells.Add( kvp.Key, FuzzedInt.Create( ref troopCountCoefficients, kvp.Value - population ) );
					spellsPopulation += ( kvp.Value - population );
				}
			}
		}
	}
	
	/// <summary>
	/// Overwrites the spent count, adding the key if it is missing.
	/// </summary>
	public void SetSpentTroop( TagEnum key, int amount )
	{
		m_spentTroops[key] = amount;
	}
	
	/// <summary>
	/// Iterates a copy of the model list and sends a hint for each type that still has units, using
	/// that model's level.
	/// </summary>
	public void TroopsHintOnUseSprite( PlayerModel pm )
	{
		List< TroopModel > tms = new List< TroopModel >();
		tms.AddRange( m_troopModels );

		foreach(TroopModel tm in tms )
		{
			if ( tm.numTroops > 0 )
			{
				GameObjectFactory.HintOnUseSprite(tm.troopType, pm, tm.level);
			}
		}
	}
}
