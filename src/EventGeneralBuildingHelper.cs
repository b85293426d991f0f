/*
 * Runs an event general building in two modes. At the peaceful home it shows a stationed general
 * model and a tappable pick that grants event spells, with a cooldown bar between collections. In
 * battle a small state machine searches for an enemy, then spawns the garrisoned generals one at a
 * time, each after an initial delay, plus any bonus defenders. FixedUpdate drives the state
 * machine, and lockdown pauses the spawn timer. InitOnceOnCreateNew must run before FixedUpdate,
 * Reset, Select or Update, because it creates the state machine and stores the overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class EventGeneralBuildingHelper : IHelper
{
	EntityController ec;
	StateMachine m_stateMachine;
	
	/// <summary>
	/// Public constant; nothing in this class reads it.
	/// </summary>
	public const bool MAKE_DEFENDERS = true;

	public bool init;
	
	/// <summary>
	/// Counts up in FixedUpdate while not in lockdown. It is reset when the spawn state is entered
	/// and after each spawn that leaves more generals queued.
	/// </summary>
	double m_spawnCooldownTimeElapsed;

	static string STATE_SEARCH_FOR_ENEMY = "search_for_enemy";
	static string STATE_SPAWN_DEFENDER = "spawn_defender";
	static string STATE_INACTIVE = "inactive";
	
	/// <summary>
	/// Number of generals spawned in the current wave; SpawnTick compares it against
	/// DefenderWaveSize.
	/// </summary>
	int m_defendersCreated;
	List<EntityController> m_tempList;
	/// <summary>
	/// Guard so a search already under way is not started again.
	/// </summary>
	bool m_lookingForEnemy;
	
	List<EntityController> m_spawnedDefenders;
	StatsHelper2 m_stats;
	bool m_lockdown;
	double m_durationLockdown;
	double m_lockdownTimeElapsed;

	bool m_overlayInitialized;
	
	/// <summary>
	/// Generals garrisoned for defense. Its count is the wave size, and entering the spawn state
	/// copies it into m_generalsToSpawn.
	/// </summary>
	List<TagEnum> m_activeGeneral;
	List<TagEnum> m_startCooldown;
	bool m_shouldDefend;
	List<TagEnum> m_generalsToSpawn;
	bool m_force;
	/// <summary>
	/// Queue of bonus defenders filled by PopulateDefenders and drained by the CreateDefenders
	/// coroutine, with their levels in m_defenderLevels.
	/// </summary>
	List<TagEnum> m_defenders;
	Dictionary<TagEnum, int> m_defenderLevels;
	EntityController m_stationedGeneral;
	GuitarPickController m_guitarPick;
	/// <summary>
	/// Set after a collection that added nothing, so ProcessGeneralPowerSpell keeps the pick hidden
	/// until a bonus becomes collectable again.
	/// </summary>
	bool m_hideDisabledPick;
	/// <summary>
	/// Game time of the last successful collection. The cooldown runs until this value plus
	/// EVENT_GENERAL_COLLECT_PROCESS_TIME.
	/// </summary>
	private double m_bonusStartTime;
	private Overlay m_overlay;

	public EventGeneralBuildingHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_stats = ec.GetStats();
		this.m_spawnedDefenders = new List<EntityController>();
		this.m_activeGeneral = new List<TagEnum>();
		this.m_startCooldown = new List<TagEnum>();
		this.m_bonusStartTime = 0.0;
	}

	/// <summary>
	/// Static coefficient set built from the three private constants declared below it.
	/// </summary>
	public static FuzzingCoefficients eventGeneralBuildingCoefficients = new FuzzingCoefficients()
	{
		random = FAKE_RANDOM,
		xor1 = EBH_XOR1,
		xor2 = EBH_XOR2
	}; 

	private const int FAKE_RANDOM = 123456789;
	private const uint EBH_XOR1 = 0xD46004F5;
	private const uint EBH_XOR2 = 0xBB8DCF8F;
	
	/// <summary>
	/// Scans the receivers in aggro range. The first one that is not this building, has no defender
	/// tag and is not dead moves the state machine to spawning; if none match, the state is left
	/// unchanged.
	/// </summary>
	void _LookForEnemy()
	{
		bool foundEnemy = false;
		m_lookingForEnemy = true;
		m_tempList = Main.GetInstance().aoeManager.GetReceiversInRange(ec);
		foreach (EntityController currentEnemy in m_tempList)
		{
			if (currentEnemy != ec.gameObject && 
			    ! currentEnemy.GetTagComponent().HasTag(TagEnum.defender) &&
			    ! Util.IsDead(currentEnemy))
			{
				foundEnemy = true;
				break;
			}
		}

		if (foundEnemy)
		{
			m_stateMachine.nextState = STATE_SPAWN_DEFENDER;
		}

		m_lookingForEnemy = false;
	}

	/// <summary>
	/// Spawning stops while in lockdown or once every active general has been spawned this wave.
	/// </summary>
	bool CanCreateDefenders()
	{
		return !m_lockdown && m_defendersCreated < DefenderWaveSize();
	}

	public bool CanHarvest()
	{
		return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
	}

	/// <summary>
	/// Handles only the first bonus entry of the summon-general-spell list and then returns. It
	/// tops that spell up to the configured amount: with amount 3 and 1 already owned, it adds 2.
	/// If nothing was added (the amount is zero or negative), it hides the pick, sets the hide flag
	/// and posts a cap message. On success it starts the cooldown, hides the pick and saves the
	/// player model.
	/// </summary>
	public void CollectGeneralPowerSpell()
	{
		bool updatedSpell = false;

		foreach (EventGeneralBonus raceAmount in Config().eventGeneralBonuses[TagEnum.event_summon_general_spell])
		{
			TagEnum spellType = GetSpellTagWithLevel(raceAmount.key);

			int amountToAdd = raceAmount.amount - SpellMgr.instance.GetSpellCount(spellType);
			for (int i = 0; i < amountToAdd; ++i)
			{
				SpellMgr.instance.AddToSpellInventory(spellType);
				updatedSpell = true;
			}

			if (updatedSpell)
			{
				string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_received_bonus"), amountToAdd, SpellConfig.Get(spellType).GetDisplayName());
				ec.AddBubbleText(message);

				m_bonusStartTime = Main.getTime();
				if (m_guitarPick != null)
				{
					Util.DisableGameObject(m_guitarPick.gameObject);
				}
				Main.GetInstance().UpdateEntity(ec);
				Main.GetInstance().SavePlayerModel();
			}
			else
			{
				m_hideDisabledPick = true;
				if (m_guitarPick != null)
				{
					Util.DisableGameObject(m_guitarPick.gameObject);

					GlobalMessage.Add(string.Format(
						Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_spell_cap_error"),
						SpellConfig.Get(spellType).GetDisplayName()));
				}
			}

			return;
		}

		if (m_guitarPick != null)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
		}

		// Update before quitting to disable exhibit.
		Main.GetInstance().UpdateEntity(ec);
	}

	public EventGeneralBuildingHelperConfig Config()
	{
		return ec.c.eventGeneralBuildingHelperConfig;
	}

	/// <summary>
	/// Coroutine that creates the queued bonus defenders in order. It waits at least one fixed step
	/// per defender, until the defender reports InSimulation, before dequeuing it and creating the
	/// next.
	/// </summary>
	System.Collections.IEnumerator CreateDefenders()
	{
		// Spawn until there are no more defenders left.
		while (m_defenders.Count > 0)
		{
			TagEnum defenderType = m_defenders [0];
			
			EntityController defender = GameObjectFactory.CreateEntityByConfig(defenderType, ec.pm);
			// Looks up the level recorded for this type by PopulateDefenders.
			defender.SetLevel(m_defenderLevels[defenderType]);
			defender.SetAttackMode(true);
			defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds(),false));
			
			Main.GetInstance().AddToSimulation(defender);
			Main.GetInstance().battleMgr.RecordDefenderCreation();

			while (defender.InSimulation == false)
				yield return new WaitForFixedUpdate();
			
			m_defenders.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Creates the general model once, parented to the building display, and does nothing while one
	/// already exists. It takes its offset from the first placement of the level-matched list, so
	/// GetListForLevel is expected to find an entry.
	/// </summary>
	public void CreateStationedDefender()
	{
		if (m_stationedGeneral == null)
		{
			EntityPlacementConfig placement = GetListForLevel()[0];
			TagEnum generalType = Config().generalType;
			EntityController createdEntity = null;
			createdEntity = GameObjectFactory.CreateEntityByConfig(generalType, ec.pm);
			
			createdEntity.SetLevel(ec.pm.GetTroopLevel(generalType));
			createdEntity.ChangeDisplayState(TagEnum.idle, TagEnum.se);
			Util.Parent(createdEntity.gameObject, ec.display.display);
			createdEntity.transform.localPosition = Vector3.zero;
			
			if (Main.GetInstance().IsAtPeacefulHome())
			{
				createdEntity.SetEntityColor(GlobalVars.GoodGuyColor);
			} 
			else
			{
				createdEntity.SetEntityColor(GlobalVars.BadGuyColor);
			}
			// Because entities will be deactivated when entering center mode, ensure active 
			// when we created the object
			createdEntity.gameObject.SetActive(true);
			// Runs both simulation hooks directly instead of registering through Main. The object
			// is then set active again so it stays visible after the removal hook.
			createdEntity.OnAddedToSimulation();
			createdEntity.OnRemovedFromSimulation();
			createdEntity.gameObject.SetActive(true);
			// Re-center the defender after entity removal
			createdEntity.transform.localPosition = Vector3.zero;
			createdEntity.ForcePosition(new Vector3 (placement.xOffset, placement.yOffset, placement.zOffset));
			createdEntity.display.UpdateShadowPosition();
			
			m_stationedGeneral = createdEntity;
			m_stationedGeneral.display.HideGeneralGlow();
			m_stationedGeneral.display.HideGeneralLevel();
		}
	}
	
	public void DeactivateGeneral(TagEnum general)
	{
		m_activeGeneral.Remove(general);
	}
	
	public void DeactivateGenerals()
	{
		m_activeGeneral.Clear();
	}
	
	/// <summary>
	/// Equals the number of active generals, so one spawn per garrisoned general.
	/// </summary>
	int DefenderWaveSize()
	{
		return m_activeGeneral.Count;
	}

	public void EnsureGuitarPick()
	{
		if (m_guitarPick == null)
		{
			if (this.Config().generalType == TagEnum.event_genghiskhan)
			{
				m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Event_Genghiskhan_Building);
			} 
			else if (this.Config().generalType == TagEnum.event_joan_of_arc)
			{
				m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Event_Genghiskhan_Building);
			}
		}
	}

	/// <summary>
	/// Adds one full bar (1 of 1) per active general, titled with that general's display name at
	/// the player's troop level.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		foreach (TagEnum general in m_activeGeneral)
		{
			InfoBarData barData = new InfoBarData();
			barData.current = 1;
			barData.max = 1;
			barData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_event_deploy_general");
			barData.title = TroopConfig.GetDisplayName(general, ec.GetNation(), ec.pm.GetTroopLevel(general));
			barData.spriteId = "icon_action_defender_type";
			
			infoBarDataList.Add(barData);
		}
	}
	
	/// <summary>
	/// At the peaceful home it only checks whether a hidden pick's cooldown has passed, and that
	/// check repeats every step while the pick stays hidden. In battle it advances either the
	/// lockdown timer or the spawn timer, never both, and ticks the state machine. This happens
	/// only when at least one general is active and defending is enabled.
	/// </summary>
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			if (m_guitarPick != null && ! m_guitarPick.gameObject.activeSelf && Main.getTime() > m_bonusStartTime + GlobalVars.EVENT_GENERAL_COLLECT_PROCESS_TIME)
			{
				this.ProcessGeneralPowerSpell();
			}
			
			return;
		}
		
		if (m_activeGeneral.Count >= 1 && m_shouldDefend) {
			if (ec.IsDead () || ec.IsUpgrading ()) {
				// The nextState check keeps the switch to inactive from being requested again on
				// every step.
				if (!IsInactive()) {
					m_stateMachine.nextState = STATE_INACTIVE;
				}
			}
			
			if (m_lockdown) {
				m_lockdownTimeElapsed += Time.fixedDeltaTime;
				if (m_lockdownTimeElapsed >= m_durationLockdown) {
					m_lockdown = false;
				}
			} else {
				m_spawnCooldownTimeElapsed += Time.fixedDeltaTime;
			}
			
			m_stateMachine.Tick();
		}
	}
	
	public List<TagEnum> GetActiveGenerals()
	{
		return m_activeGeneral;
	}
	
	/// <summary>
	/// Level of the general at the head of the spawn queue, so the queue must not be empty.
	/// </summary>
	int GetDefenderLevel()
	{
		return ec.pm.GetTroopLevel(m_generalsToSpawn [0]);
	}
	
	/// <summary>
	/// Walks down from the building level to the nearest level that has placements. With building
	/// level 5 and entries for 1 and 3, it returns the level 3 list; it returns null if no level at
	/// or below matches.
	/// </summary>
	List<EntityPlacementConfig> GetListForLevel()
	{
		for (int level = ec.GetLevel(); level > 0; level--) {
			if (Config().placements.ContainsKey(level))
				return Config().placements [level];
		}
		
		return null;
	}
	
	/// <summary>
	/// Aggro range plus the attack bounds' half-width rounded up: aggroRange 10 with extents.x 2.3
	/// gives 13.
	/// </summary>
	public int GetRange()
	{
		Bounds bounds = ec.GetAttackBounds();
		return Config().aggroRange + (int)System.Math.Ceiling(bounds.extents.x);
	}
	
	/// <summary>
	/// Both values are stored as strings, and LoadObject parses them back with bool.Parse and
	/// Double.Parse.
	/// </summary>
	public object GetSaveObject()
	{
		Dictionary<string, object> obj = new Dictionary<string, object> ();
		obj ["m_shouldDefend"] = m_shouldDefend.ToString();
		
		obj ["m_bonusStartTime"] = this.m_bonusStartTime.ToString();
		return obj;
	}

	/// <summary>
	/// Appends the player's troop level of the configured general to the tag name, for example
	/// level 2 gives the tag named by the original plus "_level_2".
	/// </summary>
	private TagEnum GetSpellTagWithLevel(TagEnum tag)
	{
		int educatedPeopleLevel = ec.pm.GetTroopLevel(Config().generalType);
		return Tag.GetTagFromString(Tag.GetStringFromTag(tag) + "_level_" + educatedPeopleLevel);
	}

	public float GetTotalDamageDealt()
	{
		float totalDamageDealt = 0.0f;

		foreach (EntityController defender in m_spawnedDefenders)
		{
			totalDamageDealt += defender.GetTotalDamageDealt();
		}

		return totalDamageDealt;
	}

	public void HideDefenders()
	{
		if (m_stationedGeneral != null)
		{
			m_stationedGeneral.display.Hide();
		}
	}
	
	/// <summary>
	/// Builds the three states. Search looks for enemies unless in lockdown. Entering spawn
	/// snapshots the active generals and zeroes the counters and timer. Spawn ticks run SpawnTick.
	/// Entering inactive hides the defender progress bar if it is showing.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
		ec.GetOverlayComponent().progressBar.GetComponent<UISlider>().value = 0.0f;
		m_overlay = ec.GetOverlayComponent();

		m_stateMachine = new StateMachine();
		
		m_stateMachine.register(STATE_SEARCH_FOR_ENEMY, StateMachine.ON_TICK, delegate
		{
			if (ec.IsDead () || ec.IsUpgrading ()) {
				m_stateMachine.nextState = STATE_INACTIVE;
			} else if (!m_lockdown) {
				if (!m_lookingForEnemy) {
					LookForEnemy();
				}
			}
		});
		
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_ENTER, delegate
		{
			m_generalsToSpawn = new List<TagEnum>(m_activeGeneral);
			m_defendersCreated = 0;
			
			m_spawnCooldownTimeElapsed = 0;
			
			ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_defender);
			
			m_overlayInitialized = true;
		});
		
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_TICK, delegate
		{
			SpawnTick();
		});
		
		m_stateMachine.register(STATE_INACTIVE, StateMachine.ON_ENTER, delegate
		{
			if (ec.GetOverlayComponent().progressBar != null && ec.GetOverlayComponent().progressBar.activeSelf)
			{
				ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
			}
		});
		
	}
	
	bool IsInactive()
	{
		return m_stateMachine.currentState == STATE_INACTIVE || m_stateMachine.nextState == STATE_INACTIVE;
	}

	public bool IsLockdown()
	{
		return m_lockdown;
	}

	/// <summary>
	/// Missing keys leave the current values untouched.
	/// </summary>
	public void LoadObject (object obj)
	{
		Dictionary<string, object> entityInfo = obj as Dictionary<string, object>;
		
		if (entityInfo.ContainsKey("m_bonusStartTime"))
		{
			m_bonusStartTime = System.Double.Parse((string)entityInfo["m_bonusStartTime"]);
		}
		
		if (entityInfo.ContainsKey("m_shouldDefend"))
		{
			m_shouldDefend = bool.Parse ((string)entityInfo["m_shouldDefend"]);
		}
	}

	void LookForEnemy()
	{
		if (!m_lookingForEnemy)
		{
			this._LookForEnemy();
		}
	}

	/// <summary>
	/// Registers this building as an area source using the configured target type and GetRange. It
	/// then resets the active generals to just the configured general type. At home it ensures the
	/// pick and the stationed model exist; elsewhere it hides the pick.
	/// </summary>
	public void OnAddedToSimulation()
	{
		AoeManager.PossibleTargets possibleTargets = AoeManager.GetPossibleTargetFlags(Config().targetType);
		
		Main.GetInstance().aoeManager.RegisterAoeSource(ec, possibleTargets, 0.0f, this.GetRange());
		
		this.DeactivateGenerals();
		this.SetActiveGeneral(Config().generalType);
		
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			this.EnsureGuitarPick();
			
			this.CreateStationedDefender();
		} 
		else
		{
			if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf)
	        {
	            Util.DisableGameObject(m_guitarPick.gameObject);
	        }
		}
	}

	/// <summary>
	/// True until EVENT_GENERAL_COLLECT_PROCESS_TIME has passed since the last collection; with
	/// m_bonusStartTime at 0 it is normally false.
	/// </summary>
	private bool OnCooldown()
	{
		return Main.getTime() < m_bonusStartTime + GlobalVars.EVENT_GENERAL_COLLECT_PROCESS_TIME;
	}

	public void OnMoveComplete()
	{
		ShowDefenders();
	}
	
	public void OnMoveStart()
	{
		HideDefenders();
	}
	
	public void OnRemovedFromSimulation()
	{
		RemoveStationedDefender();
	}

	/// <summary>
	/// Rebuilds the bonus-defender queue for the general at the head of m_generalsToSpawn. It is
	/// filled only when the player has the general defender bonus stat; otherwise the queue stays
	/// empty and CreateDefenders ends at once. An entry of amount 2, level 3 adds the type twice
	/// and records level 3; a later entry of the same type overwrites the level.
	/// </summary>
	void PopulateDefenders()
    {
        if(m_defenders == null)
        {
            m_defenders = new List<TagEnum>();
        }
        else
        {
            m_defenders.Clear();
        }

        if(m_defenderLevels == null)
        {
            m_defenderLevels = new Dictionary<TagEnum, int>();
        }
        else
        {
            m_defenderLevels.Clear();
        }
		if (ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_DEFENDER_BONUS) > 0 )
		{
			List<GeneralDefenderData> defenderInfo = TroopConfig.GetGeneralDefenders(m_generalsToSpawn[0], ec.GetNation(), GetDefenderLevel());
			foreach (GeneralDefenderData data in defenderInfo)
			{
				int numDefenders = data.amount;
				TagEnum defenderTagEnum = data.type;

				for (int i = 0; i < numDefenders; i++)
				{
					m_defenders.Add(defenderTagEnum);
				}

				m_defenderLevels[defenderTagEnum] = data.level;
			}
		}
    }

	/// <summary>
	/// Called once the cooldown has passed and the pick is hidden, and checks only the first bonus
	/// entry. Normally it shows the pick, with an enabled background if spells can still be added
	/// and a disabled one if not. While the hide flag is set, a collectable bonus clears the flag
	/// so the next step shows the pick; otherwise the pick stays hidden.
	/// </summary>
	private void ProcessGeneralPowerSpell()
	{
		foreach (EventGeneralBonus raceAmount in Config().eventGeneralBonuses[TagEnum.event_summon_general_spell])
		{
			TagEnum spellType = GetSpellTagWithLevel(raceAmount.key);
			
			int amountToAdd = raceAmount.amount - SpellMgr.instance.GetSpellCount(spellType);
			bool haveCollectableBonus = false;
			
			if (amountToAdd > 0)
			{
				haveCollectableBonus = true;
			}
			
			if (! m_hideDisabledPick) {
				EnsureGuitarPick();
				Util.EnableGameObject(m_guitarPick.gameObject);
				if (haveCollectableBonus) {
					m_guitarPick.ShowEnabledBackground();
					m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
				} else {
					m_guitarPick.ShowDisabledBackground();
					m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
				}
			} else {
				if (haveCollectableBonus) {
					m_hideDisabledPick = false;
				} else if (m_guitarPick != null) {
					Util.DisableGameObject(m_guitarPick.gameObject);
				}
			}

			return;
		}
	}
	
	public void RemoveStationedDefender()
	{
		if (m_stationedGeneral != null)
		{
			m_stationedGeneral.transform.parent = null;
			Main.GetInstance().RemoveFromSimulation(m_stationedGeneral);
			m_stationedGeneral = null;
		}
	}
	
	/// <summary>
	/// Returns the helper to searching with no active generals and defending enabled. It
	/// dereferences the state machine, so it needs InitOnceOnCreateNew first.
	/// </summary>
	public void Reset()
	{
		m_stats.Reset();
		m_spawnedDefenders.Clear();
		m_overlayInitialized = false;
		m_lookingForEnemy = false;
		m_lockdown = false;
		
		m_stateMachine.nextState = STATE_SEARCH_FOR_ENEMY;
		// Both fields are set so the state machine resumes in search without running any enter
		// handler.
		m_stateMachine.currentState = STATE_SEARCH_FOR_ENEMY;
		m_activeGeneral.Clear();
		m_startCooldown.Clear();
		m_shouldDefend = true;
		
		m_hideDisabledPick = false;
		m_stationedGeneral = null;
		m_bonusStartTime = 0.0;

		ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
	}
	
	public void Select()
	{
		if (OnCooldown())
		{
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
			m_overlay.SetProgressBarIcon("Time_194", "isSpriteSmall");
		}
	}
	
	public void SetActiveGeneral(TagEnum general)
	{
		m_activeGeneral.Add(general);
	}
	
	public void SetGeneralDefend(bool shouldDefend)
	{
		m_shouldDefend = shouldDefend;
		Main.GetInstance().UpdateEntity(ec);
	}

	/// <summary>
	/// Turning lockdown on restarts its timer with the new duration. FixedUpdate clears it once the
	/// elapsed time reaches the duration.
	/// </summary>
	public void SetLockdown(bool onoff, double duration)
	{
		if (onoff)
		{
			m_durationLockdown = duration;
			m_lockdownTimeElapsed = 0.0;
		}

		m_lockdown = onoff;
	}
	
	public bool ShouldGeneralDefend()
	{
		return m_shouldDefend;
	}

	public bool ShouldHarvestOnTap()
	{
		return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
	}
	
	public void ShowDefenders()
	{
		if (m_stationedGeneral != null)
		{
			m_stationedGeneral.display.Show();
			m_stationedGeneral.display.HideGeneralGlow();
			m_stationedGeneral.display.HideGeneralLevel();
		}
	}

	/// <summary>
	/// Spawns the general at the head of the queue with the hero's stage and equipment, in defense
	/// mode, and strips the retarget, charge and empower tags. PopulateDefenders and the garrison
	/// removal both read m_generalsToSpawn[0], so they must run before RemoveAt dequeues it.
	/// </summary>
	void SpawnDefender()
	{
		EntityController defender = GameObjectFactory.CreateEntityByConfig(m_generalsToSpawn[0], ec.pm);
		defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds(), false));
		
		List<Equipment> equipment = null;
		int stage = 0;
		
		ec.pm.GetHero().GetStageAndEquipment(m_generalsToSpawn[0], ref stage, ref equipment);
		
		defender.SetStage(stage);
		defender.SetEquipMent(equipment);
		defender.SetLevel(GetDefenderLevel());
		defender.SetAttackMode(true);
		
		defender.SwitchToDefense();
		
		// Check if this defender needs to remove bonus
		if (defender.GetTagComponent().HasTag(TagEnum.retarget_to_attacking_defender))
		{
			defender.GetTagComponent().RemoveTag(TagEnum.retarget_to_attacking_defender);
		}
		if (defender.GetTagComponent().HasTag(TagEnum.can_charge))
		{
			defender.GetTagComponent().RemoveTag(TagEnum.can_charge);
		}
		if (defender.GetTagComponent().HasTag(TagEnum.can_empower))
		{
			defender.GetTagComponent().RemoveTag(TagEnum.can_empower);
		}
		
		m_spawnedDefenders.Add(defender);

		Main.GetInstance().AddToSimulation(defender);
		++ m_defendersCreated;
		
		Main.GetInstance().battleMgr.RecordDefenderCreation();
		
		// create additional defenders from guardian bonus.
        PopulateDefenders();
        Main.GetInstance().StartCoroutine(CreateDefenders());
		
		// Track this activation.
		Main.GetInstance().battleMgr.RecordGeneralDefenseActivation(defender);
		
		// remove from garrison
		ec.RemoveGarrisonedGeneral(m_generalsToSpawn [0]);
		m_generalsToSpawn.RemoveAt(0);
		
		// spawn next defender after cooldown
		if (m_generalsToSpawn.Count > 0)
		{
			// Restarting the timer makes the next general wait the full initial delay again. After
			// the last one the timer is left running so SpawnTick can end the wave.
			m_spawnCooldownTimeElapsed = 0.0;
		}
	}
	
	/// <summary>
	/// Before the initial delay elapses it fills the bar: with a delay of 4 and 1 elapsed, timeLeft
	/// is 3 and the value is 0.25. Afterwards it spawns one general per tick while allowed. The
	/// state becomes inactive only once the timer is strictly past the delay and the whole wave has
	/// been created.
	/// </summary>
	void SpawnTick()
	{
		if (ec.IsDead () || ec.IsUpgrading ()) 
		{
			m_stateMachine.nextState = STATE_INACTIVE;
		} else {
			double initialDelay = Config().initialDelay;
			if (m_spawnCooldownTimeElapsed < initialDelay)
			{
				double timeLeft = initialDelay - m_spawnCooldownTimeElapsed;
				
				if (m_overlayInitialized)
				{
					Overlay overlay = ec.GetOverlayComponent();
					
					string spriteName = Util.GetUnitSpriteName(m_generalsToSpawn[0], GetDefenderLevel(), string.Empty);
					overlay.SetProgressBarIcon(spriteName, "isSpriteLarge");
					overlay.progressBar.GetComponent<UISlider>().value = Mathf.Max(0.0f, (float)(1.0 - timeLeft / initialDelay));
				}
			}
			else if (CanCreateDefenders())
			{
				SpawnDefender();
			}
			
			if (m_spawnCooldownTimeElapsed > initialDelay && m_defendersCreated >= DefenderWaveSize())
			{
				m_stateMachine.nextState = STATE_INACTIVE;
			}
		}
	}

	public void Unselect()
	{
		if (OnCooldown())
		{
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
	}
	
	public void Update()
	{
		if (OnCooldown() && ec.IsSelected())
		{
			this.UpdateCooldownBar();
		}
	}

	/// <summary>
	/// With a total of 60 and 15 elapsed, the slider shows 0.25 and the text shows 45 seconds; the
	/// elapsed time is capped at the total for the slider.
	/// </summary>
	void UpdateCooldownBar()
	{
		double cooldownCountUp = (Main.getTime() - m_bonusStartTime);
		double totalCooldown = GlobalVars.EVENT_GENERAL_COLLECT_PROCESS_TIME;
		m_overlay.UpdateProgressBarSlider((float)(Mathf.Min((float)cooldownCountUp, (float)totalCooldown) / totalCooldown));
		m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Mathf.Round((float)(totalCooldown - cooldownCountUp))));
	}
}
