/*
 * Spawns defender troops from a building during battle and fills its info panels. FixedUpdate
 * advances the lockdown, suppression and spawn-cooldown timers and ticks a three-state machine
 * whose handlers live in SpawnStateCallbacks. In search_for_enemy it polls the AoE range for a
 * living non-defender receiver while a player ground troop exists. In spawn_defender it waits out
 * the initial delay or spawn interval, then creates one defender per tick up to the wave size and
 * living cap. In inactive it stops spawning when the building dies, upgrades or finishes a single
 * wave. InitOnceOnCreateNew must run before Reset or FixedUpdate because it builds the state
 * machine, and InitRangeRadiusGraphic must run before OnAddedToSimulation, Select or Unselect.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DefenderFactoryHelper : IHelper
{
	/// <summary>
	/// Handlers passed to the StateMachine as Action delegates; they reach into the parent's
	/// private fields, and overlay is the component fetched once in InitOnceOnCreateNew, whereas
	/// SpawnTick and Reset fetch the overlay fresh each time.
	/// </summary>
	private class SpawnStateCallbacks
	{
		internal DefenderFactoryHelper parent;

		internal Overlay overlay;

		/// <summary>
		/// A dead or upgrading building is sent to inactive, and within this class only Reset moves
		/// the machine back out of inactive. Lockdown pauses the search entirely, and
		/// m_lookingForEnemy stops a scan from starting while one is running.
		/// </summary>
		internal void OnSearchForEnemyTick()
		{
			if (this.parent.ec.IsDead() || this.parent.ec.IsUpgrading())
			{
				this.parent.m_stateMachine.nextState = DefenderFactoryHelper.STATE_INACTIVE;
			}
			else if (!this.parent.m_lockdown && !this.parent.m_lookingForEnemy)
			{
				this.parent.LookForEnemy();
			}
		}

		/// <summary>
		/// Zeroing the per-wave count and the cooldown makes SpawnTick wait the full delay or
		/// interval before the first defender of this wave. The ping and sound are skipped on the
		/// first entry after Reset because m_overlayInitialized is still false then; every later
		/// entry plays them.
		/// </summary>
		internal void OnSpawnDefenderEnter()
		{
			this.parent.m_defendersCreated = 0;
			this.parent.m_spawnCooldownTimeElapsed = 0.0;
			if (this.overlay != null)
			{
				this.overlay.SetProgressBarActive(true, TagEnum.progress_bar_defender);
			}
			if (this.parent.m_overlayInitialized)
			{
				ParticleEffectsMgr.instance.Play(TagEnum.garrison_ping, this.parent.ec);
				AudioMgr.Play(TagEnum.defender_troop_deployed);
			}
			this.parent.m_overlayInitialized = true;
		}

		internal void OnSpawnDefenderTick()
		{
			this.parent.SpawnTick();
		}

		/// <summary>
		/// Hides the defender progress bar only when it is currently shown.
		/// </summary>
		internal void OnInactiveEnter()
		{
			if (this.overlay != null && this.overlay.progressBar != null && this.overlay.progressBar.activeSelf)
			{
				this.overlay.SetProgressBarActive(false, TagEnum.progress_bar_defender);
			}
		}
	}

	public const bool MAKE_DEFENDERS = true;

	/// <summary>
	/// Cavalry towers at or above this level get the tank wording on the wave size and max
	/// defenders rows.
	/// </summary>
	private const int STABLE_LEVEL_FOR_TANK_DEFENDERS = 7;

	/// <summary>
	/// State keys used both for registering handlers and for setting nextState.
	/// </summary>
	private static string STATE_SEARCH_FOR_ENEMY = "search_for_enemy";

	private static string STATE_SPAWN_DEFENDER = "spawn_defender";

	private static string STATE_INACTIVE = "inactive";

	private EntityController ec;

	private StateMachine m_stateMachine;

	public bool init;

	private GameObject m_rangeRadiusGraphic;

	/// <summary>
	/// Seconds accumulated toward the current delay or interval; FixedUpdate slows it under
	/// suppression and freezes it under lockdown, and it is zeroed when a wave starts. It is not
	/// reset between defenders, so once it passes the wait, one defender appears per tick.
	/// </summary>
	private double m_spawnCooldownTimeElapsed;

	/// <summary>
	/// Defenders made in the current wave; compared with DefenderWaveSize both to allow spawning
	/// and to end the wave.
	/// </summary>
	private int m_defendersCreated;

	/// <summary>
	/// Continuous waves completed since Reset; while it is zero, SpawnTick waits the initial delay
	/// instead of the spawn interval.
	/// </summary>
	private int m_wavesCreated;

	/// <summary>
	/// Defenders this factory created that have not yet been reported through OnDefenderDeath;
	/// feeds the living cap and the damage total.
	/// </summary>
	private List<EntityController> m_myDefenders;

	/// <summary>
	/// Replaced by the AoE manager's result on every search.
	/// </summary>
	private List<EntityController> m_tempList;

	private bool m_lookingForEnemy;

	/// <summary>
	/// Progress bar icon name, built on the first spawn tick that finds it empty and cleared by
	/// Reset.
	/// </summary>
	private string m_spriteName = string.Empty;

	private StatsHelper2 m_stats;

	/// <summary>
	/// Lockdown blocks searching and spawning and freezes the cooldown until m_lockdownTimeElapsed
	/// reaches m_durationLockdown.
	/// </summary>
	private bool m_lockdown;

	private double m_durationLockdown;

	private double m_lockdownTimeElapsed;

	/// <summary>
	/// While suppressed, the cooldown advances at 1 / m_suppressedAmount of real time; the effect
	/// ends after m_durationSuppressed seconds or as soon as the building is dead.
	/// </summary>
	private bool m_suppressed;

	private double m_durationSuppressed;

	private float m_suppressedAmount;

	private double m_suppressedTimeElapsed;

	/// <summary>
	/// Set by Reset so the first FixedUpdate that passes the activation check recomputes
	/// m_boostAmount once.
	/// </summary>
	private bool m_initBoost;

	/// <summary>
	/// Percentage cut from nearby boosters, applied to both the initial delay and the spawn
	/// interval.
	/// </summary>
	private int m_boostAmount;

	/// <summary>
	/// False until the first spawn state entry after Reset; gates the ping effects and the progress
	/// bar updates in SpawnTick.
	/// </summary>
	private bool m_overlayInitialized;

	/// <summary>
	/// Limits the missing unique unit log in GetDefenderType to one message per helper.
	/// </summary>
	private bool m_errorSent;

	/// <summary>
	/// Caches the stats object that Reset later resets; the state machine is built in
	/// InitOnceOnCreateNew, not here.
	/// </summary>
	public DefenderFactoryHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_stats = ec.GetStats();
		this.m_myDefenders = new List<EntityController>();
		this.m_tempList = new List<EntityController>();
	}

	/// <summary>
	/// Scans the receivers the AoE manager reports in this building's range and stops at the first
	/// one that is alive and not tagged defender, but only while some player ground troop exists
	/// anywhere. Only then is spawn_defender queued, otherwise the state stays unchanged. The flag
	/// brackets the scan so LookForEnemy will not start another one inside it.
	/// </summary>
	private void _LookForEnemy()
	{
		bool enemyFound = false;
		this.m_lookingForEnemy = true;
		this.m_tempList = Main.GetInstance().aoeManager.GetReceiversInRange(this.ec);
		foreach (EntityController receiver in this.m_tempList)
		{
			if (receiver != this.ec.gameObject && !receiver.GetTagComponent().HasTag(TagEnum.defender) && this.IsGroundUnitDeployed() && !Util.IsDead(receiver))
			{
				enemyFound = true;
				break;
			}
		}
		if (enemyFound)
		{
			this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_SPAWN_DEFENDER;
		}
		this.m_lookingForEnemy = false;
	}

	/// <summary>
	/// Adds the defender spawn time boost of every boost-tagged entity whose own range reaches this
	/// building; for example, two boosters giving 10 and 15 yield 25, which cuts delays by 25
	/// percent.
	/// </summary>
	private void CalculateBoostAmount()
	{
		this.m_boostAmount = 0;
		using (IEnumerator<EntityController> boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator())
		{
			while (boosters.MoveNext())
			{
				EntityController booster = boosters.Current;
				if (Util.AttackerRangeCheck(this.ec, booster, (int)booster.GetRange()))
				{
					this.m_boostAmount += booster.GetBoostAmount(TagEnum.boost_defender_spawn_time, TagEnum.NULL);
				}
			}
		}
	}

	/// <summary>
	/// A defender may be made only when not locked down, the wave is unfinished and the living
	/// count is under the cap. If the cap blocks the wave, m_defendersCreated stays short of the
	/// wave size, so SpawnTick stays in the spawn state and retries each tick until a defender
	/// dies.
	/// </summary>
	private bool CanCreateDefenders()
	{
		return !this.m_lockdown && this.m_defendersCreated < this.DefenderWaveSize() && this.NumLivingDefenders() < this.MaxDefenders();
	}

	public DefenderFactoryHelperConfig Config()
	{
		return this.ec.c.defenderFactoryHelperConfig;
	}

	/// <summary>
	/// Starts from this building's stat; a town hall adds the flat bonus plus the per-age bonus
	/// times the age, for example 3 + 2 + 1 × 4 = 9. A result below 1 makes FixedUpdate skip the
	/// state machine entirely.
	/// </summary>
	private int DefenderWaveSize()
	{
		int waveSize = this.ec.GetStats().Get(this.GetNumDefendersTag());
		if (this.ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			waveSize += this.ec.pm.GetTotalStat(TagEnum.BONUS_DEFENDERS);
			waveSize += this.ec.pm.GetTotalStat(TagEnum.BONUS_DEFENDERS_PER_AGE) * this.ec.pm.GetAge();
		}
		return waveSize;
	}

	/// <summary>
	/// Builds the current-level rows, only for constructed buildings; a town hall shows them only
	/// when it has some bonus defenders. Rows are added in this order: type, wave size, max
	/// defenders for continuous factories, initial delay, then creation interval for continuous
	/// factories.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (!this.ec.GetTagComponent().HasTag(TagEnum.town_hall) || this.ec.pm.GetTotalStat(TagEnum.BONUS_DEFENDERS) >= 1 || this.ec.pm.GetTotalStat(TagEnum.BONUS_DEFENDERS_PER_AGE) >= 1)
		{
			if (this.ec.IsConstructed())
			{
				InfoBarData typeRow = new InfoBarData
				{
					current = 1f,
					max = 1f,
					subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_defender_type"),
					title = TroopConfig.GetDisplayName(this.GetDefenderType(), this.ec.GetNation(), this.GetDefenderLevel()),
					spriteId = "icon_action_defender_type"
				};
				infoBarDataList.Add(typeRow);
				InfoBarData waveSizeRow = new InfoBarData();
				waveSizeRow.current = 1f;
				waveSizeRow.max = 1f;
				if (!this.Config().continous)
				{
					waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_single_wave");
				}
				else if (this.ec.HasTag(TagEnum.defender_tower_cavalry) && this.ec.GetLevel() >= STABLE_LEVEL_FOR_TANK_DEFENDERS)
				{
					waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_tank_wave_size");
				}
				else
				{
					waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_wave_size");
				}
				waveSizeRow.title = NumericFormatter.ToDelimitedString(this.DefenderWaveSize());
				waveSizeRow.spriteId = "icon_action_wave_size";
				infoBarDataList.Add(waveSizeRow);
				if (this.Config().continous)
				{
					InfoBarData maxDefendersRow = new InfoBarData();
					maxDefendersRow.current = 1f;
					maxDefendersRow.max = 1f;
					if (this.ec.HasTag(TagEnum.defender_tower_cavalry) && this.ec.GetLevel() >= STABLE_LEVEL_FOR_TANK_DEFENDERS)
					{
						maxDefendersRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_max_tank_defenders");
					}
					else
					{
						maxDefendersRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_max_defenders");
					}
					maxDefendersRow.title = NumericFormatter.ToDelimitedString(this.MaxDefenders());
					maxDefendersRow.spriteId = "icon_action_max_defenders";
					infoBarDataList.Add(maxDefendersRow);
				}
				// Recomputing the booster total here makes the delay and interval rows match the
				// boosters in range now.
				this.CalculateBoostAmount();
				if (this.GetInitialDelay() > 0.0)
				{
					InfoBarData initialDelayRow = new InfoBarData();
					initialDelayRow.current = 1f;
					initialDelayRow.max = 1f;
					if (this.Config().continous)
					{
						initialDelayRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_initial_delay");
					}
					else
					{
						initialDelayRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_delay");
					}
					initialDelayRow.title = UIMarkup.GetTimeString(this.GetInitialDelay());
					initialDelayRow.spriteId = "icon_action_initial_delay";
					infoBarDataList.Add(initialDelayRow);
				}
				if (this.Config().continous)
				{
					InfoBarData intervalRow = new InfoBarData();
					intervalRow.current = 1f;
					intervalRow.max = 1f;
					intervalRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_creation_interval");
					intervalRow.title = UIMarkup.GetTimeString(this.GetSpawnInterval());
					intervalRow.spriteId = "icon_action_creation_interval";
					infoBarDataList.Add(intervalRow);
				}
			}
		}
	}

	/// <summary>
	/// Builds the upgrade preview rows; unlike FillInfoBarDataList, the town hall check here looks
	/// only at the flat bonus. For each stat, a positive next-level delta goes into changedAmount,
	/// while a negative one replaces the title with the resulting value in upgrade color, for
	/// example wave size 4 with delta -1 shows 3.
	/// </summary>
	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		if (!this.ec.GetTagComponent().HasTag(TagEnum.town_hall) || this.ec.pm.GetTotalStat(TagEnum.BONUS_DEFENDERS) >= 1)
		{
			int defenderLevel = this.GetDefenderLevel();
			TagEnum defenderLevelName = this.GetDefenderLevelName();
			int nextLevelAmount = this.ec.GetNextLevelAmount(defenderLevelName);
			int maxLevelAmount = this.ec.GetMaxLevelAmount(defenderLevelName);
			InfoBarData typeRow = new InfoBarData();
			typeRow.current = (float)defenderLevel;
			typeRow.max = (float)maxLevelAmount;
			typeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_defender_type");
			typeRow.title = TroopConfig.GetDisplayName(this.GetDefenderType(), this.ec.GetNation(), defenderLevel);
			// When the defender level will rise, the title shows the unit name at the next level
			// instead.
			if (nextLevelAmount > 0)
			{
				typeRow.title = UIMarkup.upgradeColor + TroopConfig.GetDisplayName(this.GetDefenderType(), this.ec.GetNation(), defenderLevel + nextLevelAmount) + UIMarkup.endMarkup;
			}
			typeRow.spriteId = "icon_action_defender_type";
			infoBarDataList.Add(typeRow);
			int waveSize = this.DefenderWaveSize();
			int waveSizeNextLevelAmount = this.ec.GetNextLevelAmount(this.GetNumDefendersTag());
			int waveSizeMaxLevelAmount = this.ec.GetMaxLevelAmount(this.GetNumDefendersTag());
			InfoBarData waveSizeRow = new InfoBarData();
			waveSizeRow.current = (float)waveSize;
			waveSizeRow.max = (float)waveSizeMaxLevelAmount;
			// Here the tank wording depends on the next level, so a cavalry tower at level 6
			// already shows it.
			int nextLevel = this.ec.GetLevel() + 1;
			if (this.ec.HasTag(TagEnum.defender_tower_cavalry) && nextLevel >= STABLE_LEVEL_FOR_TANK_DEFENDERS)
			{
				waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_tank_wave_size");
			}
			else if (!this.Config().continous)
			{
				waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_single_wave");
			}
			else
			{
				waveSizeRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_wave_size");
			}
			waveSizeRow.title = this.DefenderWaveSize().ToString();
			if (waveSizeNextLevelAmount > 0)
			{
				waveSizeRow.changedAmount = waveSizeNextLevelAmount.ToString();
			}
			else if (waveSizeNextLevelAmount < 0)
			{
				waveSizeRow.title = UIMarkup.upgradeColor + (this.DefenderWaveSize() + waveSizeNextLevelAmount).ToString() + UIMarkup.endMarkup;
			}
			waveSizeRow.spriteId = "icon_action_wave_size";
			infoBarDataList.Add(waveSizeRow);
			int maxDefenders = this.MaxDefenders();
			int maxDefendersNextLevelAmount = this.ec.GetNextLevelAmount(this.GetMaxDefendersTag());
			int maxDefendersMaxLevelAmount = this.ec.GetMaxLevelAmount(this.GetMaxDefendersTag());
			if (this.Config().continous)
			{
				InfoBarData maxDefendersRow = new InfoBarData();
				maxDefendersRow.current = (float)maxDefenders;
				maxDefendersRow.max = (float)maxDefendersMaxLevelAmount;
				if (this.ec.HasTag(TagEnum.defender_tower_cavalry) && nextLevel >= STABLE_LEVEL_FOR_TANK_DEFENDERS)
				{
					maxDefendersRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_max_tank_defenders");
				}
				else
				{
					maxDefendersRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_max_defenders");
				}
				maxDefendersRow.title = this.MaxDefenders().ToString();
				if (maxDefendersNextLevelAmount > 0)
				{
					maxDefendersRow.changedAmount = maxDefendersNextLevelAmount.ToString();
				}
				else if (maxDefendersNextLevelAmount < 0)
				{
					int newMaxDefenders = this.MaxDefenders() + maxDefendersNextLevelAmount;
					maxDefendersRow.title = UIMarkup.upgradeColor + newMaxDefenders + UIMarkup.endMarkup;
				}
				maxDefendersRow.spriteId = "icon_action_max_defenders";
				infoBarDataList.Add(maxDefendersRow);
			}
			InfoBarData initialDelayRow = new InfoBarData();
			initialDelayRow.current = 1f;
			initialDelayRow.max = 1f;
			if (this.Config().continous)
			{
				initialDelayRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_initial_delay");
			}
			else
			{
				initialDelayRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_delay");
			}
			initialDelayRow.title = UIMarkup.GetTimeString(this.GetInitialDelay());
			initialDelayRow.spriteId = "icon_action_initial_delay";
			infoBarDataList.Add(initialDelayRow);
			// Town halls get no interval row. A positive next-level amount of the reduction stat
			// is flagged with negativeChange because GetSpawnInterval subtracts that stat from the
			// interval.
			if (!this.ec.HasTag(TagEnum.town_hall) && this.Config().continous)
			{
				this.CalculateBoostAmount();
				double spawnInterval = this.GetSpawnInterval();
				int intervalNextLevelAmount = this.ec.GetNextLevelAmount(this.GetSpawnIntervalTag());
				// The bar maximum is the configured interval plus the reduction stat's max level
				// amount.
				double maxInterval = this.Config().spawnInterval + (double)this.ec.GetMaxLevelAmount(this.GetSpawnIntervalTag());
				InfoBarData intervalRow = new InfoBarData();
				intervalRow.current = (float)spawnInterval;
				intervalRow.max = (float)maxInterval;
				intervalRow.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_creation_interval");
				intervalRow.title = UIMarkup.GetTimeString(this.GetSpawnInterval());
				if (intervalNextLevelAmount > 0)
				{
					intervalRow.negativeChange = 1;
					intervalRow.changedAmount = UIMarkup.GetTimeString((double)intervalNextLevelAmount);
				}
				intervalRow.spriteId = "icon_action_creation_interval";
				infoBarDataList.Add(intervalRow);
			}
		}
	}

	/// <summary>
	/// Does nothing at peaceful home. A dead building loses suppression before any other check. The
	/// machine ticks only when the wave size is at least 1 and the building either has no
	/// activation or its battle fill has reached 1.
	/// </summary>
	public void FixedUpdate()
	{
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			if (this.ec.IsDead() && this.m_suppressed)
			{
				this.m_suppressed = false;
				this.ec.StopParticle(TagEnum.building_suppressed);
			}
			if (this.DefenderWaveSize() >= 1)
			{
				if (!this.ec.HasActivation() || this.ec.GetBattleFill() >= 1.0)
				{
					if (this.m_initBoost)
					{
						this.m_initBoost = false;
						this.CalculateBoostAmount();
					}
					// Queues inactive only when it is neither the current state nor already the
					// next one.
					if (this.ec.IsDead() || this.ec.IsUpgrading())
					{
						if (!this.IsInactive())
						{
							this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_INACTIVE;
						}
					}
					// Suppression time keeps running during lockdown.
					if (this.m_suppressed)
					{
						this.m_suppressedTimeElapsed += (double)Time.fixedDeltaTime;
						if (this.m_suppressedTimeElapsed >= this.m_durationSuppressed)
						{
							this.m_suppressed = false;
							this.ec.StopParticle(TagEnum.building_suppressed);
						}
					}
					// Lockdown freezes the cooldown; otherwise suppression slows it, for example
					// amount 2 with a 0.02 s step adds 0.01 s.
					if (this.m_lockdown)
					{
						this.m_lockdownTimeElapsed += (double)Time.fixedDeltaTime;
						if (this.m_lockdownTimeElapsed >= this.m_durationLockdown)
						{
							this.m_lockdown = false;
						}
					}
					else if (this.m_suppressed)
					{
						this.m_spawnCooldownTimeElapsed += (double)Time.fixedDeltaTime / (double)this.m_suppressedAmount;
					}
					else
					{
						this.m_spawnCooldownTimeElapsed += (double)Time.fixedDeltaTime;
					}
					this.m_stateMachine.Tick();
				}
			}
		}
	}

	/// <summary>
	/// Ordinary buildings use their own level stat; town halls and wonders take the highest
	/// garrison defender level, from Util at home and from the battle manager in battle.
	/// </summary>
	private int GetDefenderLevel()
	{
		TagEnum defenderLevelName = this.GetDefenderLevelName();
		if (!this.ec.GetTagComponent().HasTag(TagEnum.town_hall) && !this.ec.GetTagComponent().HasTag(TagEnum.wonder))
		{
			return this.ec.GetStats().Get(defenderLevelName);
		}
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			return Util.GetHighestGarrisonDefenderLevel();
		}
		return Main.GetInstance().battleMgr.GetHighestGarrisonDefenderLevel();
	}

	/// <summary>
	/// Appending to the enum value uses its name, so defender_soldier gives defender_soldier_level;
	/// unique units use defender_unique_ plus the nation's unit name plus _level, with soldier as
	/// the fallback.
	/// </summary>
	private TagEnum GetDefenderLevelName()
	{
		if (this.Config().defenderType != TagEnum.defender_unique_unit)
		{
			return Tag.GetTagFromString(this.GetDefenderType() + "_level");
		}
		TagEnum uniqueUnit = NationConfig.Get(this.ec.pm.GetNation()).uniqueUnit;
		if (uniqueUnit == TagEnum.NULL)
		{
			uniqueUnit = TagEnum.soldier;
		}
		return Tag.GetTagFromString("defender_unique_" + Tag.GetStringFromTag(uniqueUnit) + "_level");
	}

	/// <summary>
	/// When the nation has no unique unit, logs once per helper and falls back to the soldier
	/// variant.
	/// </summary>
	private TagEnum GetDefenderType()
	{
		if (this.Config().defenderType != TagEnum.defender_unique_unit)
		{
			return this.Config().defenderType;
		}
		TagEnum nation = this.ec.pm.GetNation();
		TagEnum uniqueUnit = NationConfig.Get(nation).uniqueUnit;
		if (uniqueUnit == TagEnum.NULL)
		{
			uniqueUnit = TagEnum.soldier;
			if (!this.m_errorSent)
			{
				this.m_errorSent = true;
				DBG.Log("NULL DEFENDER TYPE FOUND REPLACING WITH SOLDIER: Nation is " + Tag.GetStringFromTag(nation), DBG.LogSeverity.SEVERE);
			}
		}
		return Tag.GetTagFromString("defender_unique_" + Tag.GetStringFromTag(uniqueUnit));
	}

	/// <summary>
	/// Scales the configured delay by the booster percentage with a 4 second floor; for example, 30
	/// s with boost 20 gives 24 s, and boost 100 gives 4 s.
	/// </summary>
	private double GetInitialDelay()
	{
		double delay = this.Config().initialDelay;
		float remainingPercent = 100f - (float)this.m_boostAmount;
		delay *= (double)(remainingPercent / 100f);
		return (double)Mathf.Max(4f, (float)delay);
	}

	/// <summary>
	/// For a unique soldier this yields UNIQUE_SOLDIER_DEFENDERS; other types share the DEFENDERS
	/// tag.
	/// </summary>
	private TagEnum GetMaxDefendersTag()
	{
		if (this.Config().defenderType != TagEnum.defender_unique_unit)
		{
			return TagEnum.DEFENDERS;
		}
		TagEnum uniqueUnit = NationConfig.Get(this.ec.pm.GetNation()).uniqueUnit;
		if (uniqueUnit == TagEnum.NULL)
		{
			uniqueUnit = TagEnum.soldier;
		}
		return Tag.GetTagFromString("UNIQUE_" + Tag.GetStringFromTag(uniqueUnit).ToUpper() + "_DEFENDERS");
	}

	/// <summary>
	/// For a unique soldier this yields NUM_UNIQUE_SOLDIER_DEFENDERS; other types share
	/// NUM_DEFENDERS.
	/// </summary>
	private TagEnum GetNumDefendersTag()
	{
		if (this.Config().defenderType != TagEnum.defender_unique_unit)
		{
			return TagEnum.NUM_DEFENDERS;
		}
		TagEnum uniqueUnit = NationConfig.Get(this.ec.pm.GetNation()).uniqueUnit;
		if (uniqueUnit == TagEnum.NULL)
		{
			uniqueUnit = TagEnum.soldier;
		}
		return Tag.GetTagFromString("NUM_UNIQUE_" + Tag.GetStringFromTag(uniqueUnit).ToUpper() + "_DEFENDERS");
	}

	/// <summary>
	/// Aggro range plus the attack bounds' half-width rounded up; for example, 10 + ceil(2.3) = 13.
	/// </summary>
	public int GetRange()
	{
		Bounds attackBounds = this.ec.GetAttackBounds();
		return this.Config().aggroRange + (int)Math.Ceiling((double)attackBounds.extents.x);
	}

	/// <summary>
	/// Creates and levels a defender only; unlike SpawnDefender, it does not place, equip, register
	/// or count it.
	/// </summary>
	public EntityController GetSpawnedDefender()
	{
		EntityController entityController = GameObjectFactory.CreateEntityByConfig(this.GetDefenderType(), this.ec.pm);
		entityController.SetLevel(this.GetDefenderLevel());
		return entityController;
	}

	/// <summary>
	/// Subtracts the reduction stat, applies the booster percentage and a 10 second floor, then
	/// removes the tech bonus at 0.01 s per point. For example, (60 - 10) × 0.8 = 40, and tech 150
	/// gives 38.5. The floor is applied before the tech reduction.
	/// </summary>
	private double GetSpawnInterval()
	{
		double interval = (double)this.Config().spawnInterval - (double)this.ec.GetStats().Get(this.GetSpawnIntervalTag());
		float remainingPercent = 100f - (float)this.m_boostAmount;
		interval *= (double)(remainingPercent / 100f);
		float techReduction = 0f;
		if (this.ec.entityId == TagEnum.defender_tower_soldier)
		{
			techReduction += (float)this.ec.pm.GetTotalStat(TagEnum.TECH_GARRISON_SPAWN_TIME_BONUS_VALUE) * 0.01f;
		}
		if (this.ec.entityId == TagEnum.defender_tower_cavalry)
		{
			techReduction += (float)this.ec.pm.GetTotalStat(TagEnum.TECH_STABLE_SPAWN_TIME_BONUS_VALUE) * 0.01f;
		}
		return (double)Mathf.Max(10f, (float)interval) - (double)techReduction;
	}

	/// <summary>
	/// For a unique soldier this yields UNIQUE_SOLDIER_SPAWN_INTERVAL_REDUCTION; other types share
	/// SPAWN_INTERVAL_REDUCTION.
	/// </summary>
	private TagEnum GetSpawnIntervalTag()
	{
		if (this.Config().defenderType != TagEnum.defender_unique_unit)
		{
			return TagEnum.SPAWN_INTERVAL_REDUCTION;
		}
		TagEnum uniqueUnit = NationConfig.Get(this.ec.pm.GetNation()).uniqueUnit;
		if (uniqueUnit == TagEnum.NULL)
		{
			uniqueUnit = TagEnum.soldier;
		}
		return Tag.GetTagFromString("UNIQUE_" + Tag.GetStringFromTag(uniqueUnit).ToUpper() + "_SPAWN_INTERVAL_REDUCTION");
	}

	/// <summary>
	/// Counts only defenders still in m_myDefenders, so those reported through OnDefenderDeath drop
	/// out of the total.
	/// </summary>
	public float GetTotalDamageDealt()
	{
		float totalDamage = 0f;
		foreach (EntityController defender in this.m_myDefenders)
		{
			totalDamage += defender.GetTroopHelper().GetTotalDamageDealt();
		}
		return totalDamage;
	}

	/// <summary>
	/// Builds the state machine and its handlers and hides the bar with its slider at zero. Search
	/// has only a tick handler, spawn has enter and tick, and inactive has only enter, so nothing
	/// runs per tick while inactive.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		DefenderFactoryHelper.SpawnStateCallbacks callbacks = new DefenderFactoryHelper.SpawnStateCallbacks();
		callbacks.parent = this;
		callbacks.overlay = this.ec.GetOverlayComponent();
		if (callbacks.overlay != null)
		{
			callbacks.overlay.SetProgressBarActive(false, TagEnum.progress_bar_defender);
			if (callbacks.overlay.progressBar != null)
			{
				UISlider slider = callbacks.overlay.progressBar.GetComponent<UISlider>();
				if (slider != null)
				{
					slider.value = 0f;
				}
			}
		}
		this.m_stateMachine = new StateMachine();
		this.m_stateMachine.register(DefenderFactoryHelper.STATE_SEARCH_FOR_ENEMY, StateMachine.ON_TICK, new Action(callbacks.OnSearchForEnemyTick));
		this.m_stateMachine.register(DefenderFactoryHelper.STATE_SPAWN_DEFENDER, StateMachine.ON_ENTER, new Action(callbacks.OnSpawnDefenderEnter));
		this.m_stateMachine.register(DefenderFactoryHelper.STATE_SPAWN_DEFENDER, StateMachine.ON_TICK, new Action(callbacks.OnSpawnDefenderTick));
		this.m_stateMachine.register(DefenderFactoryHelper.STATE_INACTIVE, StateMachine.ON_ENTER, new Action(callbacks.OnInactiveEnter));
	}

	/// <summary>
	/// The graphic starts hidden; Select and Unselect toggle it.
	/// </summary>
	public void InitRangeRadiusGraphic()
	{
		this.m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(this.ec);
		this.m_rangeRadiusGraphic.SetActive(false);
	}

	/// <summary>
	/// True if any player troop anywhere is a ground unit; its distance is not checked.
	/// </summary>
	private bool IsGroundUnitDeployed()
	{
		foreach (EntityController troop in Main.GetInstance().tagQuery.Get(TagEnum.player_troop))
		{
			if (troop.HasTag(TagEnum.ground_unit))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A transition already queued to inactive also counts as inactive.
	/// </summary>
	private bool IsInactive()
	{
		return this.m_stateMachine.currentState == DefenderFactoryHelper.STATE_INACTIVE || this.m_stateMachine.nextState == DefenderFactoryHelper.STATE_INACTIVE;
	}

	public bool IsLockdown()
	{
		return this.m_lockdown;
	}

	public bool IsUpgradable()
	{
		return true;
	}

	private void LookForEnemy()
	{
		if (!this.m_lookingForEnemy)
		{
			this._LookForEnemy();
		}
	}

	/// <summary>
	/// Single-wave factories cap at their wave size. Continuous ones start from the max-stat value,
	/// add the tech bonus matching the tower's tag, and add each in-range power plant's boosted or
	/// base effect, for example 8 + 2 + 1 = 11.
	/// </summary>
	public int MaxDefenders()
	{
		if (!this.Config().continous)
		{
			return this.DefenderWaveSize();
		}
		int maxDefenders = this.ec.GetMaxStats().Get(this.GetMaxDefendersTag());
		if (this.ec.GetTagComponent().HasTag(TagEnum.defender_tower_soldier))
		{
			maxDefenders += this.ec.pm.GetTotalStat(TagEnum.TECH_GARRISON_DEFENDER_BONUS);
		}
		if (this.ec.GetTagComponent().HasTag(TagEnum.defender_tower_cavalry))
		{
			maxDefenders += this.ec.pm.GetTotalStat(TagEnum.TECH_STABLE_DEFENDER_BONUS);
		}
		if (this.ec.GetTagComponent().HasTag(TagEnum.defender_tower_elite))
		{
			maxDefenders += this.ec.pm.GetTotalStat(TagEnum.TECH_BUNKER_DEFENDER_BONUS);
		}
		using (IEnumerator<EntityController> powerPlants = Main.GetInstance().tagQuery.Get(TagEnum.power_plant).GetEnumerator())
		{
			while (powerPlants.MoveNext())
			{
				EntityController powerPlant = powerPlants.Current;
				if (Util.AttackerRangeCheck(this.ec, powerPlant, (int)powerPlant.GetRange()))
				{
					if (powerPlant.IsBoosted())
					{
						maxDefenders += powerPlant.GetPowerPlantBoostedEffect(this.ec.entityId, TagEnum.power_plant_max_defenders_boosted);
					}
					else
					{
						maxDefenders += powerPlant.GetPowerPlantBaseEffect(this.ec.entityId, TagEnum.power_plant_max_defenders);
					}
				}
			}
		}
		return maxDefenders;
	}

	/// <summary>
	/// Counts only entries that are alive and still tagged defender.
	/// </summary>
	private int NumLivingDefenders()
	{
		int living = 0;
		foreach (EntityController defender in this.m_myDefenders)
		{
			if (!defender.IsDead() && defender.GetTagComponent().HasTag(TagEnum.defender))
			{
				living++;
			}
		}
		return living;
	}

	/// <summary>
	/// Registers the AoE source out to GetRange, the range _LookForEnemy later queries, and scales
	/// the radius graphic to range / 3.5, for example 13 gives about 3.71.
	/// </summary>
	public void OnAddedToSimulation()
	{
		AoeManager.PossibleTargets targetFlags = AoeManager.GetPossibleTargetFlags(this.Config().targetType);
		Main.GetInstance().aoeManager.RegisterAoeSource(this.ec, targetFlags, 0f, (float)this.GetRange());
		this.m_rangeRadiusGraphic.transform.localScale = new Vector3((float)this.GetRange() / 3.5f, (float)this.GetRange() / 3.5f, 1f);
		if (!Main.GetInstance().IsAtPeacefulHome() && this.ec.IsConstructed())
		{
			GameObjectFactory.HintOnUseSprite(this.GetDefenderType(), this.ec.pm, this.GetDefenderLevel());
		}
	}

	/// <summary>
	/// Drops the defender so it stops counting toward the living cap, and charges a use when the
	/// building has an activation.
	/// </summary>
	public void OnDefenderDeath(EntityController defender)
	{
		if (this.m_myDefenders.Contains(defender))
		{
			this.m_myDefenders.Remove(defender);
		}
		if (this.ec.HasActivation())
		{
			this.ec.ChargeUse();
		}
	}

	public void OnRemovedFromSimulation()
	{
	}

	/// <summary>
	/// Returns the factory to a fresh search: per-battle counters, defenders, lockdown and cached
	/// sprite are cleared, both current and next state are set to search, and m_initBoost is armed.
	/// </summary>
	public void Reset()
	{
		this.m_stats.Reset();
		this.m_spawnCooldownTimeElapsed = 0.0;
		this.m_defendersCreated = 0;
		this.m_lookingForEnemy = false;
		this.m_myDefenders.Clear();
		this.m_lockdown = false;
		this.m_overlayInitialized = false;
		this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_SEARCH_FOR_ENEMY;
		this.m_stateMachine.currentState = DefenderFactoryHelper.STATE_SEARCH_FOR_ENEMY;
		this.m_wavesCreated = 0;
		this.m_initBoost = true;
		this.m_boostAmount = 0;
		Overlay overlayComponent = this.ec.GetOverlayComponent();
		this.m_spriteName = string.Empty;
		if (overlayComponent != null)
		{
			overlayComponent.SetProgressBarActive(false, TagEnum.progress_bar_defender);
		}
	}

	/// <summary>
	/// Grows the radius graphic from a small scale to the full range scale over 0.25 seconds.
	/// </summary>
	public void Select()
	{
		this.m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		HOTween.To(this.m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3((float)this.GetRange() / 3.5f, (float)this.GetRange() / 3.5f, 1f)));
		this.m_rangeRadiusGraphic.SetActive(true);
	}

	/// <summary>
	/// Turning lockdown on restarts its timer; turning it off keeps the old duration and elapsed
	/// time.
	/// </summary>
	public void SetLockdown(bool onoff, double duration)
	{
		if (onoff)
		{
			this.m_durationLockdown = duration;
			this.m_lockdownTimeElapsed = 0.0;
		}
		this.m_lockdown = onoff;
	}

	/// <summary>
	/// Each call restarts the suppression timer and replaces its rate and duration.
	/// </summary>
	public void SetSuppressed(double duration, float amount)
	{
		this.m_durationSuppressed = duration;
		this.m_suppressedAmount = amount;
		this.m_suppressedTimeElapsed = 0.0;
		this.m_suppressed = true;
		this.ec.PlayParticle(TagEnum.building_suppressed);
	}

	/// <summary>
	/// Places the new defender, applies the hero's stage and equipment for this type, then counts
	/// it toward the wave and the living list before recording the creation.
	/// </summary>
	private void SpawnDefender()
	{
		EntityController entityController = GameObjectFactory.CreateEntityByConfig(this.GetDefenderType(), this.ec.pm);
		Bounds bounds = this.ec.isobody.GetBounds();
		// A negative Expand shrinks the size by 1.25 on each axis, so the random edge point lies
		// inside the building's footprint.
		bounds.Expand(-1.25f);
		entityController.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(bounds, false));
		List<Equipment> equip = null;
		int stage = 0;
		this.ec.pm.GetHero().GetStageAndEquipment(this.GetDefenderType(), ref stage, ref equip);
		entityController.SetStage(stage);
		entityController.SetEquipMent(equip);
		entityController.SetLevel(this.GetDefenderLevel());
		entityController.SetAttackMode(true);
		entityController.SetCreatingFactory(this.ec);
		Main.GetInstance().AddToSimulation(entityController);
		this.m_defendersCreated++;
		this.m_myDefenders.Add(entityController);
		Main.GetInstance().battleMgr.RecordDefenderCreation();
		if (this.ec.HasActivation())
		{
			this.ec.ChargeBattleUse();
		}
	}

	/// <summary>
	/// Same placement and bookkeeping as SpawnDefender, but for a fixed entity type and without the
	/// hero's stage or equipment.
	/// </summary>
	private void AddMore()
	{
		EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.general_alexander, this.ec.pm);
		Bounds bounds = this.ec.isobody.GetBounds();
		bounds.Expand(-1.25f);
		entityController.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(bounds, false));
		entityController.SetLevel(this.GetDefenderLevel());
		entityController.SetAttackMode(true);
		entityController.SetCreatingFactory(this.ec);
		Main.GetInstance().AddToSimulation(entityController);
		this.m_defendersCreated++;
		this.m_myDefenders.Add(entityController);
		Main.GetInstance().battleMgr.RecordDefenderCreation();
		if (this.ec.HasActivation())
		{
			this.ec.ChargeBattleUse();
		}
	}

	/// <summary>
	/// Called every tick in the spawn state; a dead or upgrading building goes inactive instead.
	/// </summary>
	private void SpawnTick()
	{
		if (this.ec.IsDead() || this.ec.IsUpgrading())
		{
			this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_INACTIVE;
		}
		else
		{
			if (string.IsNullOrEmpty(this.m_spriteName))
			{
				int spriteLevel = this.GetDefenderLevel();
				// The sprite level is one higher for the defender_soldier type and for a real
				// soldier unique unit. A missing unique unit falls back to soldier without that
				// step.
				if (this.GetDefenderType() == TagEnum.defender_soldier)
				{
					spriteLevel++;
				}
				if (this.Config().defenderType == TagEnum.defender_unique_unit)
				{
					TagEnum uniqueUnit = NationConfig.Get(this.ec.pm.GetNation()).uniqueUnit;
					switch (uniqueUnit)
					{
					case TagEnum.NULL:
						uniqueUnit = TagEnum.soldier;
						break;
					case TagEnum.soldier:
						spriteLevel++;
						break;
					}
					this.m_spriteName = Util.GetUnitSpriteName(uniqueUnit, spriteLevel, Tag.GetStringFromTag(this.ec.GetNation()));
				}
				else
				{
					this.m_spriteName = Util.GetUnitSpriteName(this.GetDefenderType(), spriteLevel, Tag.GetStringFromTag(this.ec.GetNation()));
				}
			}
			// The first wave after Reset waits the initial delay; later continuous waves wait the
			// spawn interval.
			double wait = 0.0;
			if (this.m_wavesCreated < 1 && this.GetInitialDelay() > 0.0)
			{
				wait = this.GetInitialDelay();
			}
			else
			{
				wait = this.GetSpawnInterval();
			}
			if (this.m_spawnCooldownTimeElapsed < wait)
			{
				double remaining = wait - this.m_spawnCooldownTimeElapsed;
				if (this.m_overlayInitialized)
				{
					Overlay overlayComponent = this.ec.GetOverlayComponent();
					if (overlayComponent != null)
					{
						overlayComponent.SetProgressBarIcon(this.m_spriteName, "isSpriteMedium");
						if (overlayComponent.progressBar != null)
						{
							UISlider slider = overlayComponent.progressBar.GetComponent<UISlider>();
							if (slider != null)
							{
								// Fill is the elapsed share of the wait; for example, wait 20 with
								// 15 remaining gives 0.25.
								slider.value = Mathf.Max(0f, (float)(1.0 - remaining / wait));
							}
						}
					}
				}
			}
			else if (this.CanCreateDefenders())
			{
				this.SpawnDefender();
			}
			// Ends the wave only after the wait has passed and the full wave was made. Continuous
			// factories hide the bar, return to searching and count the wave, while single-wave
			// ones go inactive until Reset.
			if (this.m_spawnCooldownTimeElapsed > wait && this.m_defendersCreated >= this.DefenderWaveSize())
			{
				if (this.Config().continous)
				{
					this.m_lookingForEnemy = false;
					Overlay overlayComponent = this.ec.GetOverlayComponent();
					if (overlayComponent != null)
					{
						overlayComponent.SetProgressBarActive(false, TagEnum.progress_bar_defender);
					}
					this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_SEARCH_FOR_ENEMY;
					this.m_wavesCreated++;
				}
				else
				{
					this.m_stateMachine.nextState = DefenderFactoryHelper.STATE_INACTIVE;
				}
			}
		}
	}

	/// <summary>
	/// Hides the radius graphic shown by Select.
	/// </summary>
	public void Unselect()
	{
		this.m_rangeRadiusGraphic.SetActive(false);
	}
}
