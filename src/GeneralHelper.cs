/*
 * Runs one entity's general-defense behaviour. At home it can show reminder bubbles on a timer. In
 * battle, FixedUpdate ticks a three-state machine that InitOnceOnCreateNew builds: search for
 * hostile receivers in range, spawn the assigned general (or the world-war generals) and its
 * escort of defenders after an initial delay, then go inactive. Cooldowns are kept as start times
 * in unwarped time and compared with a per-general maximum reduced by the respawn bonus.
 * GetSaveObject and LoadObject exchange string-keyed dictionaries. InitOnceOnCreateNew must run
 * before FixedUpdate or Reset, because both use the state machine it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

[Hotfix(null, false, false)]
public class GeneralHelper : IHelper
{
	public const bool MAKE_DEFENDERS = true;

	private EntityController ec;

	private StateMachine m_stateMachine;

	public bool init;

	/// <summary>
	/// Seconds since the spawn state was entered. FixedUpdate advances it only when there is no
	/// lockdown, and it is set back to 0 on entering the spawn state and after each spawn that
	/// leaves generals still queued.
	/// </summary>
	private double m_spawnCooldownTimeElapsed;

	/// <summary>
	/// Generals spawned in the current wave, compared with DefenderWaveSize.
	/// </summary>
	private int m_defendersCreated;

	private List<EntityController> m_tempList;

	/// <summary>
	/// Re-entry guard: it is true only while _LookForEnemy is scanning, and both the search tick
	/// and LookForEnemy skip the scan while it is set.
	/// </summary>
	private bool m_lookingForEnemy;

	/// <summary>
	/// Generals spawned in battle, whose damage GetTotalDamageDealt adds up. Escorts made by
	/// CreateDefenders are not added here.
	/// </summary>
	private List<EntityController> m_spawnedDefenders;

	private StatsHelper2 m_stats;

	/// <summary>
	/// While true, FixedUpdate counts m_lockdownTimeElapsed up to m_durationLockdown and then
	/// clears this flag. During that time the spawn timer is frozen and neither searching nor
	/// spawning goes ahead.
	/// </summary>
	private bool m_lockdown;

	private double m_durationLockdown;

	private double m_lockdownTimeElapsed;

	/// <summary>
	/// Set on entering the spawn state and cleared by Reset; SpawnTick updates the progress bar
	/// only when it is set.
	/// </summary>
	private bool m_overlayInitialized;

	/// <summary>
	/// Per general, the unwarped time its cooldown started, possibly moved earlier by
	/// StartGeneralCooldown's percent. FinishGeneralCooldown sets it to 0.
	/// </summary>
	private Dictionary<TagEnum, double> m_generalCooldowns;

	/// <summary>
	/// Per general, the cooldown length before the respawn bonus. A missing key falls back to
	/// GlobalVars.generalCooldownDefense.
	/// </summary>
	private Dictionary<TagEnum, double> m_generalMaxCooldowns;

	/// <summary>
	/// Generals added by SetActiveGeneral and by LoadObject. GetActiveGenerals builds its list from
	/// m_general instead.
	/// </summary>
	private List<TagEnum> m_activeGeneral;

	/// <summary>
	/// Used in place of the normal general list whenever world war is enabled, the player is not at
	/// home and the battle is a world war.
	/// </summary>
	private List<TagEnum> m_worldWarGenerals;

	/// <summary>
	/// Generals put on cooldown since the last Reset. LoadObject skips saved data for these, so
	/// older saved values cannot overwrite a cooldown started in this session.
	/// </summary>
	private List<TagEnum> m_startCooldown;

	/// <summary>
	/// FixedUpdate ticks the state machine only while this is true. Reset sets it back to true.
	/// </summary>
	private bool m_shouldDefend;

	/// <summary>
	/// The three state names are the keys used to register callbacks and to set currentState and
	/// nextState.
	/// </summary>
	private static string STATE_SEARCH_FOR_ENEMY = "search_for_enemy";

	private static string STATE_SPAWN_DEFENDER = "spawn_defender";

	private static string STATE_INACTIVE = "inactive";

	/// <summary>
	/// Snapshot taken when the spawn state is entered. Index 0 is the next general, read by
	/// GetDefenderLevel, PopulateDefenders and SpawnDefender.
	/// </summary>
	private List<TagEnum> m_generalsToSpawn;

	/// <summary>
	/// m_reminderStartTime, m_reminderInterval and m_force together pace the reminder bubble in
	/// FixedUpdate.
	/// </summary>
	private double m_reminderStartTime;

	private double m_reminderInterval;

	private bool m_force;

	/// <summary>
	/// Queue of escort types that CreateDefenders consumes from index 0. m_defenderLevels gives the
	/// level for each type, and PopulateDefenders refills both on every general spawn.
	/// </summary>
	private List<TagEnum> m_defenders;

	private Dictionary<TagEnum, int> m_defenderLevels;

	/// <summary>
	/// The assigned general. NULL means none: GetActiveGenerals is then empty and _LookForEnemy
	/// will not allow a spawn.
	/// </summary>
	private TagEnum m_general = TagEnum.NULL;

	private bool positionCollDown;

	/// <summary>
	/// The state machine, the escort collections and m_generalsToSpawn are not created here. They
	/// come from InitOnceOnCreateNew, PopulateDefenders and the spawn state's enter callback.
	/// </summary>
	public GeneralHelper(EntityController ec)
	{
		this.ec = ec;
		m_stats = ec.GetStats();
		m_generalCooldowns = new Dictionary<TagEnum, double>();
		m_generalMaxCooldowns = new Dictionary<TagEnum, double>();
		m_spawnedDefenders = new List<EntityController>();
		m_activeGeneral = new List<TagEnum>();
		m_startCooldown = new List<TagEnum>();
		m_worldWarGenerals = new List<TagEnum>();
	}

	/// <summary>
	/// Asks aoeManager for receivers in the range registered in OnAddedToSimulation. It switches to
	/// the spawn state as soon as one receiver qualifies. If none does, the state stays on search
	/// and the next tick scans again.
	/// </summary>
	private void _LookForEnemy()
	{
		bool enemyFound = false;
		m_lookingForEnemy = true;
		m_tempList = Main.GetInstance().aoeManager.GetReceiversInRange(ec);
		bool canSpawn = true;
		// No assigned general, or one still on the hero's cooldown, blocks spawning for this whole
		// scan.
		if (m_general == TagEnum.NULL || ec.pm.GetHero().IsGeneralCoolDown(m_general))
		{
			canSpawn = false;
		}
		foreach (EntityController receiver in m_tempList)
		{
			// IsAttackBuild and canSpawn do not depend on the target, so either one alone stops the
			// spawn. The break stops at the first hostile, alive, non-defender receiver.
			if (receiver != ec.gameObject && !receiver.GetTagComponent().HasTag(TagEnum.defender) && !Util.IsDead(receiver) && !IsAttackBuild() && canSpawn)
			{
				enemyFound = true;
				break;
			}
		}
		if (enemyFound)
		{
			m_stateMachine.nextState = STATE_SPAWN_DEFENDER;
		}
		m_lookingForEnemy = false;
	}

	/// <summary>
	/// Read from config. When it is true, _LookForEnemy never finds an enemy, so this entity never
	/// spawns generals.
	/// </summary>
	[Hotfix]
	public bool IsAttackBuild()
	{
		return ec.c.generalHelperConfig.isAttackbuild;
	}

	[Hotfix]
	public void ApplyLibraryDependentStats()
	{
	}

	/// <summary>
	/// Example: with one general assigned the wave size is 1, so after the first spawn
	/// m_defendersCreated = 1 blocks any further spawn.
	/// </summary>
	[Hotfix]
	private bool CanCreateDefenders()
	{
		return !m_lockdown && m_defendersCreated < DefenderWaveSize();
	}

	[Hotfix]
	private bool CanTrainGeneral()
	{
		return false;
	}

	[Hotfix]
	public void ClearActiveWarGenerals()
	{
		m_worldWarGenerals.Clear();
	}

	[Hotfix]
	public GeneralHelperConfig Config()
	{
		return ec.c.generalHelperConfig;
	}

	/// <summary>
	/// Coroutine started by SpawnDefender. It places the queued escorts one at a time, waiting
	/// fixed updates until each reports InSimulation before dropping it from the front and moving
	/// on. Each type's level comes from m_defenderLevels, which PopulateDefenders fills alongside
	/// the queue.
	/// </summary>
	[Hotfix]
	private IEnumerator CreateDefenders()
	{
		while (m_defenders.Count > 0)
		{
			TagEnum defenderType = m_defenders[0];
			EntityController defender = GameObjectFactory.CreateEntityByConfig(defenderType, ec.pm);
			defender.SetLevel(m_defenderLevels[defenderType]);
			defender.SetAttackMode(true);
			defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds(), false));
			Main.GetInstance().AddToSimulation(defender);
			Main.GetInstance().battleMgr.RecordDefenderCreation();
			while (!defender.InSimulation)
			{
				yield return new WaitForFixedUpdate();
			}
			m_defenders.RemoveAt(0);
		}
	}

	[Hotfix]
	public void DeactivateAndRecooldownGeneral(TagEnum general, int percent)
	{
	}

	[Hotfix]
	public void DeactivateGeneral(TagEnum general)
	{
		m_activeGeneral.Remove(general);
	}

	[Hotfix]
	public void DeactivateGenerals()
	{
		m_activeGeneral.Clear();
	}

	/// <summary>
	/// Returns the number of generals in one wave. In a world war (the same three-part test used
	/// elsewhere in this class) it counts the world-war list. Otherwise it returns 0 or 1,
	/// depending on m_general.
	/// </summary>
	[Hotfix]
	private int DefenderWaveSize()
	{
		List<TagEnum> activeGenerals = GetActiveGenerals();
		if (GlobalVars.worldWarEnabled && !Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
		{
			activeGenerals = GetWorldWarGenerals();
		}
		return activeGenerals.Count;
	}

	[Hotfix]
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// The assigned general is listed here when it is off cooldown and no world-war list applies,
		// and the loop over GetActiveGenerals below skips it.
		bool worldWar = GlobalVars.worldWarEnabled && !Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar();
		if (!worldWar && m_general != TagEnum.NULL && !ec.pm.GetHero().IsGeneralCoolDown(m_general))
		{
			InfoBarData infoBarData = new InfoBarData();
			infoBarData.type = TagEnum.info_bar_general_defense;
			infoBarData.entityType = m_general;
			infoBarData.entityLevel = ec.pm.GetTroopLevel(m_general);
			infoBarData.entityStage = ec.pm.GetHero().GetStage(m_general);
			infoBarDataList.Add(infoBarData);
		}
		foreach (TagEnum general in GetActiveGenerals())
		{
			if (general == m_general)
			{
				continue;
			}
			InfoBarData infoBarData = new InfoBarData();
			infoBarData.type = TagEnum.info_bar_general_defense;
			infoBarData.entityType = general;
			infoBarData.entityLevel = ec.pm.GetTroopLevel(general);
			infoBarData.entityStage = ec.pm.GetHero().GetStage(general);
			infoBarDataList.Add(infoBarData);
		}
		// Each world-war general gets its own entry, with its level taken from the player's troop
		// level and its stage from the hero.
		if (GlobalVars.worldWarEnabled && !Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
		{
			foreach (TagEnum worldWarGeneral in GetWorldWarGenerals())
			{
				InfoBarData infoBarData = new InfoBarData();
				infoBarData.type = TagEnum.info_bar_general_defense;
				infoBarData.entityType = worldWarGeneral;
				infoBarData.entityLevel = ec.pm.GetTroopLevel(worldWarGeneral);
				infoBarData.entityStage = ec.pm.GetHero().GetStage(worldWarGeneral);
				infoBarDataList.Add(infoBarData);
			}
			// In a world-war battle the world-war generals replace the normal ones.
			return;
		}
	}

	/// <summary>
	/// A start time of 0 makes IsGeneralOnCooldown false once unwarped time passes the scaled
	/// cooldown length. UpdateEntity tells Main about the change.
	/// </summary>
	[Hotfix]
	public void FinishGeneralCooldown(TagEnum general)
	{
		m_generalCooldowns[general] = 0.0;
		Main.GetInstance().UpdateEntity(ec);
	}

	[Hotfix]
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			// A reminder is due once more than m_reminderInterval has passed since
			// m_reminderStartTime.
			if (CanTrainGeneral() && Main.getTime() - m_reminderStartTime > m_reminderInterval)
			{
				int roll = Util.RandomRange(0, 100);
				// A failed roll sets m_force, so the next due reminder is shown whatever the roll.
				// Two due reminders in a row are therefore never both skipped.
				if (m_force || roll < 60)
				{
					BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_general"), ec, Color.green);
					m_force = false;
				}
				else
				{
					m_force = true;
				}
				// The interval grows by ReminderTime each time, and the start moves to now plus
				// 0–15 of jitter. With ReminderTime R, the gaps are R, 2R, 3R and so on, each plus
				// jitter.
				m_reminderInterval += GlobalVars.ReminderTime;
				m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
			}
		}
		else
		{
			List<TagEnum> activeGenerals = GetActiveGenerals();
			if (GlobalVars.worldWarEnabled && !Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
			{
				activeGenerals = GetWorldWarGenerals();
			}
			if (activeGenerals.Count >= 1 && m_shouldDefend)
			{
				// Dead or upgrading forces the inactive state. IsInactive stops the request from
				// being repeated once it is already pending.
				if ((ec.IsDead() || ec.IsUpgrading()) && !IsInactive())
				{
					m_stateMachine.nextState = STATE_INACTIVE;
				}
				if (m_lockdown)
				{
					m_lockdownTimeElapsed += (double)Time.fixedDeltaTime;
					if (m_lockdownTimeElapsed >= m_durationLockdown)
					{
						m_lockdown = false;
					}
				}
				else
				{
					m_spawnCooldownTimeElapsed += (double)Time.fixedDeltaTime;
				}
				// Ticks after the timers so that this step's state callbacks see the updated
				// elapsed time.
				m_stateMachine.Tick();
			}
		}
	}

	/// <summary>
	/// Builds a new list on each call, so callers can change it without touching this helper's
	/// state.
	/// </summary>
	[Hotfix]
	public List<TagEnum> GetActiveGenerals()
	{
		List<TagEnum> generals = new List<TagEnum>();
		if (m_general != TagEnum.NULL)
		{
			generals.Add(m_general);
		}
		return generals;
	}

	/// <summary>
	/// Requires m_generalsToSpawn to be non-empty.
	/// </summary>
	[Hotfix]
	private int GetDefenderLevel()
	{
		return ec.pm.GetTroopLevel(m_generalsToSpawn[0]);
	}

	/// <summary>
	/// A general with no recorded start returns 0, which IsGeneralOnCooldown treats as a cooldown
	/// started long ago.
	/// </summary>
	[Hotfix]
	public double GetGeneralCooldown(TagEnum general)
	{
		if (m_generalCooldowns.ContainsKey(general))
		{
			return m_generalCooldowns[general];
		}
		return 0.0;
	}

	[Hotfix]
	public double GetGeneralMaxCooldown(TagEnum general)
	{
		if (m_generalMaxCooldowns.ContainsKey(general))
		{
			return m_generalMaxCooldowns[general];
		}
		return GlobalVars.generalCooldownDefense;
	}

	/// <summary>
	/// Example: aggroRange 5 and attack-bounds extents.x 1.2 give 5 + 2 = 7.
	/// </summary>
	[Hotfix]
	public int GetRange()
	{
		Bounds attackBounds = ec.GetAttackBounds();
		return Config().aggroRange + (int)Math.Ceiling(attackBounds.extents.x);
	}

	/// <summary>
	/// The live cooldown dictionaries are stored, not copies. The bool and tag are stored as
	/// strings to match bool.Parse and Tag.GetTagFromString in LoadObject, which also expects the
	/// cooldown maps back with string keys.
	/// </summary>
	[Hotfix]
	public object GetSaveObject()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["m_generalCooldowns"] = m_generalCooldowns;
		saveData["m_generalMaxCooldowns"] = m_generalMaxCooldowns;
		saveData["m_activeGeneral"] = Util.Convert2FastSerializableList(m_activeGeneral);
		saveData["m_shouldDefend"] = m_shouldDefend.ToString();
		saveData["m_general"] = m_general.ToString();
		return saveData;
	}

	/// <summary>
	/// Only generals from SpawnDefender count; escorts are not included.
	/// </summary>
	[Hotfix]
	public float GetTotalDamageDealt()
	{
		float totalDamage = 0f;
		foreach (EntityController defender in m_spawnedDefenders)
		{
			totalDamage += defender.GetTotalDamageDealt();
		}
		return totalDamage;
	}

	[Hotfix]
	public List<TagEnum> GetWorldWarGenerals()
	{
		return m_worldWarGenerals;
	}

	/// <summary>
	/// Builds the state machine's callbacks and schedules the first reminder. Reset sets both the
	/// current and next state to search.
	/// </summary>
	[Hotfix]
	public void InitOnceOnCreateNew()
	{
		ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
		ec.GetOverlayComponent().progressBar.GetComponent<UISlider>().value = 0f;
		m_stateMachine = new StateMachine();
		// On each search tick the entity scans for an enemy if it is alive, not upgrading, not
		// locked down and not already scanning.
		m_stateMachine.register(STATE_SEARCH_FOR_ENEMY, StateMachine.ON_TICK, delegate
		{
			if (ec.IsDead() || ec.IsUpgrading())
			{
				m_stateMachine.nextState = STATE_INACTIVE;
			}
			else if (!m_lockdown && !m_lookingForEnemy)
			{
				LookForEnemy();
			}
		});
		// Entering the spawn state snapshots the generals for this wave, zeroes the spawn count
		// and the timer, and shows the progress bar.
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_ENTER, delegate
		{
			List<TagEnum> activeGenerals = GetActiveGenerals();
			if (GlobalVars.worldWarEnabled && !Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
			{
				activeGenerals = GetWorldWarGenerals();
			}
			m_generalsToSpawn = new List<TagEnum>(activeGenerals);
			m_defendersCreated = 0;
			m_spawnCooldownTimeElapsed = 0.0;
			ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_defender);
			m_overlayInitialized = true;
		});
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_TICK, delegate
		{
			SpawnTick();
		});
		// Hides the bar if it is showing. In this class, only Reset moves the machine back to
		// search after this state.
		m_stateMachine.register(STATE_INACTIVE, StateMachine.ON_ENTER, delegate
		{
			if (ec.GetOverlayComponent().progressBar != null && ec.GetOverlayComponent().progressBar.activeSelf)
			{
				ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
			}
		});
		// The first reminder is due after ReminderTime plus up to 15 of jitter.
		m_reminderInterval = GlobalVars.ReminderTime;
		m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
	}

	/// <summary>
	/// The effective length is max × (100 − bonus) / 100. Example: a max of 3600 with a bonus of 25
	/// gives 2700, so the general stays on cooldown while now &lt; start + 2700.
	/// </summary>
	[Hotfix]
	public bool IsGeneralOnCooldown(TagEnum general)
	{
		double cooldown = GetGeneralMaxCooldown(general) * (double)(100 - ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
		return Main.getUnwarpedTime() < GetGeneralCooldown(general) + cooldown;
	}

	/// <summary>
	/// Also counts a transition already requested this tick but not yet applied.
	/// </summary>
	[Hotfix]
	private bool IsInactive()
	{
		return m_stateMachine.currentState == STATE_INACTIVE || m_stateMachine.nextState == STATE_INACTIVE;
	}

	[Hotfix]
	public bool IsLockdown()
	{
		return m_lockdown;
	}

	/// <summary>
	/// If obj is not a Dictionary&lt;string, object&gt;, the as cast yields null and the first
	/// ContainsKey throws. Saved tag strings are parsed back to TagEnum, and generals in
	/// m_startCooldown are skipped.
	/// </summary>
	[Hotfix]
	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		if (saveData.ContainsKey("m_generalCooldowns"))
		{
			Dictionary<string, object> cooldowns = saveData["m_generalCooldowns"] as Dictionary<string, object>;
			if (cooldowns != null)
			{
				foreach (string key in cooldowns.Keys)
				{
					TagEnum general = Tag.GetTagFromString(key);
					if (!m_startCooldown.Contains(general))
					{
						m_generalCooldowns[general] = Convert.ToDouble(cooldowns[key]);
					}
				}
			}
		}
		if (saveData.ContainsKey("m_generalMaxCooldowns"))
		{
			Dictionary<string, object> maxCooldowns = saveData["m_generalMaxCooldowns"] as Dictionary<string, object>;
			if (maxCooldowns != null)
			{
				foreach (string key in maxCooldowns.Keys)
				{
					TagEnum general = Tag.GetTagFromString(key);
					if (!m_startCooldown.Contains(general))
					{
						m_generalMaxCooldowns[general] = Convert.ToDouble(maxCooldowns[key]);
					}
				}
			}
		}
		// Accepts a single string or a string array. NULL tags are dropped, and the rest are
		// appended to m_activeGeneral without clearing it first.
		if (saveData.ContainsKey("m_activeGeneral"))
		{
			List<TagEnum> loadedGenerals = new List<TagEnum>();
			if (saveData["m_activeGeneral"] is string)
			{
				TagEnum general = Tag.GetTagFromString((string)saveData["m_activeGeneral"]);
				if (general != TagEnum.NULL)
				{
					loadedGenerals.Add(general);
				}
			}
			else if (saveData["m_activeGeneral"] is string[])
			{
				string[] tagStrings = saveData["m_activeGeneral"] as string[];
				foreach (string tagString in tagStrings)
				{
					TagEnum general = Tag.GetTagFromString(tagString);
					if (general != TagEnum.NULL)
					{
						loadedGenerals.Add(general);
					}
				}
			}
			foreach (TagEnum general in loadedGenerals)
			{
				if (!m_startCooldown.Contains(general))
				{
					m_activeGeneral.Add(general);
				}
			}
			// Receives every loaded general, including any skipped above because of
			// m_startCooldown.
			Main.GetInstance().troopMgr.ReorderTrainGenerals(loadedGenerals);
		}
		if (saveData.ContainsKey("m_shouldDefend"))
		{
			// bool.Parse accepts only "True" or "False", ignoring case, and throws on anything
			// else.
			m_shouldDefend = bool.Parse((string)saveData["m_shouldDefend"]);
		}
		if (saveData.ContainsKey("m_general"))
		{
			m_general = Tag.GetTagFromString(saveData["m_general"] as string);
		}
	}

	[Hotfix]
	public TagEnum GetGeneral()
	{
		return m_general;
	}

	[Hotfix]
	public void SetGeneral(TagEnum _general)
	{
		m_general = _general;
	}

	[Hotfix]
	private void LookForEnemy()
	{
		if (!m_lookingForEnemy)
		{
			_LookForEnemy();
		}
	}

	/// <summary>
	/// Registers this entity as an AoE source with GetRange() as its range. _LookForEnemy later
	/// queries receivers against that range.
	/// </summary>
	[Hotfix]
	public void OnAddedToSimulation()
	{
		AoeManager.PossibleTargets possibleTargetFlags = AoeManager.GetPossibleTargetFlags(Config().targetType);
		Main.GetInstance().aoeManager.RegisterAoeSource(ec, possibleTargetFlags, 0f, GetRange());
	}

	/// <summary>
	/// Refills the escort queue for the general at index 0 of m_generalsToSpawn. Without the
	/// defender bonus stat the queue stays empty, and CreateDefenders ends at once.
	/// </summary>
	[Hotfix]
	private void PopulateDefenders()
	{
		if (m_defenders == null)
		{
			m_defenders = new List<TagEnum>();
		}
		else
		{
			m_defenders.Clear();
		}
		if (m_defenderLevels == null)
		{
			m_defenderLevels = new Dictionary<TagEnum, int>();
		}
		else
		{
			m_defenderLevels.Clear();
		}
		// Example: an entry with amount 3 of type X queues X three times. If a type appears in
		// several entries, the level recorded for it is the one from its last entry.
		if (ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_DEFENDER_BONUS) > 0)
		{
			List<GeneralDefenderData> generalDefenders = TroopConfig.GetGeneralDefenders(m_generalsToSpawn[0], ec.GetNation(), GetDefenderLevel());
			foreach (GeneralDefenderData defender in generalDefenders)
			{
				int amount = defender.amount;
				for (int i = 0; i < amount; i++)
				{
					m_defenders.Add(defender.type);
				}
				m_defenderLevels[defender.type] = defender.level;
			}
		}
	}

	[Hotfix]
	public void RemoveActiveWorldWarGeneral(TagEnum general)
	{
		m_worldWarGenerals.Remove(general);
	}

	[Hotfix]
	public void Reset()
	{
		m_stats.Reset();
		m_generalCooldowns.Clear();
		m_generalMaxCooldowns.Clear();
		m_spawnedDefenders.Clear();
		m_overlayInitialized = false;
		m_lookingForEnemy = false;
		m_lockdown = false;
		m_stateMachine.nextState = STATE_SEARCH_FOR_ENEMY;
		m_stateMachine.currentState = STATE_SEARCH_FOR_ENEMY;
		m_activeGeneral.Clear();
		m_startCooldown.Clear();
		m_worldWarGenerals.Clear();
		m_shouldDefend = true;
		m_general = TagEnum.NULL;
		ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
	}

	[Hotfix]
	public void SetActiveGeneral(TagEnum general)
	{
		m_activeGeneral.Add(general);
		Main.GetInstance().UpdateEntity(ec);
	}

	[Hotfix]
	public void SetActiveWorldWarGeneral(TagEnum general)
	{
		m_worldWarGenerals.Add(general);
	}

	[Hotfix]
	public void SetGeneralDefend(bool shouldDefend)
	{
		m_shouldDefend = shouldDefend;
		Main.GetInstance().UpdateEntity(ec);
	}

	/// <summary>
	/// Turning lockdown on restarts the elapsed count with the new duration. Turning it off clears
	/// the flag at once.
	/// </summary>
	[Hotfix]
	public void SetLockdown(bool onoff, double duration)
	{
		if (onoff)
		{
			m_durationLockdown = duration;
			m_lockdownTimeElapsed = 0.0;
		}
		m_lockdown = onoff;
	}

	[Hotfix]
	public bool ShouldGeneralDefend()
	{
		return m_shouldDefend;
	}

	/// <summary>
	/// Spawns the general at index 0 on the edge of this entity's bounds, with its level, stage and
	/// equipment, in defense mode. Escorts are queued before the general is removed from
	/// m_generalsToSpawn, because PopulateDefenders and GetDefenderLevel read index 0.
	/// </summary>
	[Hotfix]
	private void SpawnDefender()
	{
		EntityController entityController = GameObjectFactory.CreateEntityByConfig(m_generalsToSpawn[0], ec.pm);
		entityController.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds(), false));
		entityController.SetLevel(GetDefenderLevel());
		List<Equipment> equipment = null;
		int stage = 0;
		ec.pm.GetHero().GetStageAndEquipment(m_generalsToSpawn[0], ref stage, ref equipment);
		entityController.SetStage(stage);
		entityController.SetEquipMent(equipment);
		entityController.SetAttackMode(true);
		entityController.SwitchToDefense();
		m_spawnedDefenders.Add(entityController);
		Main.GetInstance().AddToSimulation(entityController);
		m_defendersCreated++;
		Main.GetInstance().battleMgr.RecordDefenderCreation();
		PopulateDefenders();
		Main.GetInstance().StartCoroutine(CreateDefenders());
		Main.GetInstance().battleMgr.RecordGeneralDefenseActivation(entityController);
		ec.RemoveGarrisonedGeneral(m_generalsToSpawn[0]);
		m_generalsToSpawn.RemoveAt(0);
		// When generals remain, the timer restarts so that each one waits the full initialDelay.
		// After the last spawn it keeps running, which lets SpawnTick end the wave.
		if (m_generalsToSpawn.Count > 0)
		{
			m_spawnCooldownTimeElapsed = 0.0;
		}
		Main.GetInstance().battleMgr.castPassiveSpell(entityController.entityId, true, false, entityController.isobody.position);
	}

	/// <summary>
	/// Until initialDelay passes it only updates the progress bar; after that it spawns at most one
	/// general per tick. Example: two world-war generals spawn the first, wait the delay again,
	/// spawn the second, and then, with elapsed &gt; delay and 2 ≥ 2, go inactive.
	/// </summary>
	[Hotfix]
	private void SpawnTick()
	{
		if (ec.IsDead() || ec.IsUpgrading())
		{
			m_stateMachine.nextState = STATE_INACTIVE;
		}
		else
		{
			double initialDelay = Config().initialDelay;
			if (m_spawnCooldownTimeElapsed < initialDelay)
			{
				double remaining = initialDelay - m_spawnCooldownTimeElapsed;
				if (m_overlayInitialized)
				{
					Overlay overlayComponent = ec.GetOverlayComponent();
					string unitSpriteName = Util.GetUnitSpriteName(m_generalsToSpawn[0], GetDefenderLevel(), string.Empty);
					overlayComponent.SetProgressBarIcon(unitSpriteName, "isSpriteLarge");
					// Progress runs from 0 to 1 as the elapsed time nears initialDelay. Example: a
					// delay of 10 s with 4 s elapsed leaves remaining = 6 and shows 0.4. The clamp
					// keeps the bar from going below 0.
					overlayComponent.progressBar.GetComponent<UISlider>().value = Mathf.Max(0f, (float)(1.0 - remaining / initialDelay));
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

	/// <summary>
	/// The cooldown length depends on location: offense cooldown at home, defense cooldown
	/// elsewhere. The start is now minus percent of that length. Example: a length of 1000 with
	/// percent 30 gives start = now − 300, leaving 700 before the respawn bonus.
	/// </summary>
	[Hotfix]
	public void StartGeneralCooldown(TagEnum general, int basePercent)
	{
		int percent = basePercent;
		m_startCooldown.Add(general);
		m_activeGeneral.Remove(general);
		double unwarpedTime = Main.getUnwarpedTime();
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			m_generalMaxCooldowns[general] = GlobalVars.generalCooldownOffense;
		}
		else
		{
			m_generalMaxCooldowns[general] = GlobalVars.generalCooldownDefense;
		}
		if (percent > 0)
		{
			unwarpedTime -= m_generalMaxCooldowns[general] * (double)percent / 100.0;
		}
		m_generalCooldowns[general] = unwarpedTime;
		positionCollDown = true;
		Main.GetInstance().UpdateEntity(ec);
	}

	/// <summary>
	/// True once any cooldown length has been recorded, whether or not that cooldown is still
	/// running.
	/// </summary>
	[Hotfix]
	public bool HasLocalNotification()
	{
		if (m_generalMaxCooldowns != null && m_generalMaxCooldowns.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the longest remaining cooldown, with the bonus taken from Main's pm rather than ec.pm.
	/// Finished cooldowns come out negative, so the result never drops below 0. That value is
	/// passed to CreateNotification.
	/// </summary>
	[Hotfix]
	public LocalNotification GetLocalNotification()
	{
		double longestRemaining = 0.0;
		foreach (KeyValuePair<TagEnum, double> generalCooldown in m_generalCooldowns)
		{
			double cooldown = GetGeneralMaxCooldown(generalCooldown.Key) * (double)(100 - Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
			double remaining = GetGeneralCooldown(generalCooldown.Key) + cooldown - Main.getUnwarpedTime();
			if (remaining > longestRemaining)
			{
				longestRemaining = remaining;
			}
		}
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_general_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_general_body"), longestRemaining);
	}
}
