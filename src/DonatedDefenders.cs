/*
 * Spawns an entity owner's donated troops as extra defenders during a battle when an enemy comes
 * near. FixedUpdate runs only outside peaceful home, when the owner has donated troops and the
 * helper is active. It advances the lockdown timer and spawn cooldown and ticks a state machine
 * that goes from searching to spawning to inactive. Spawning copies the donated troop list and
 * starts a coroutine that creates the defenders one at a time. InitOnceOnCreateNew must run before
 * FixedUpdate or Reset, because it creates the state machine. The config class reads range, delay
 * and target type from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Used by some entities to furnish a battle with additional defenders
public class DonatedDefendersHelper : IHelper {
	private EntityController ec;
	private StateMachine m_stateMachine;
	public bool init;
	private double m_spawnCooldownTimeElapsed;
	private List<EntityController> m_tempList;
	private bool m_lookingForEnemy;
	private static string STATE_SEARCH_FOR_ENEMY = "search_for_enemy";
	private static string STATE_SPAWN_DEFENDER = "spawn_defender";
	private static string STATE_INACTIVE = "inactive";
	private StatsHelper2 m_stats;
	private bool m_lockdown;
	private double m_durationLockdown;
	private double m_lockdownTimeElapsed;
	private List<TroopModel> m_defenders;
	private List<EntityController> m_spawnedDefenders;
	private bool m_active = false;

	public DonatedDefendersHelper(EntityController ec) {
		m_spawnedDefenders = new List<EntityController>();
		this.ec = ec;
		m_stats = ec.GetStats();
	}

	/// <summary>
	/// Registers the state handlers. Searching turns inactive if the entity is dead or upgrading,
	/// and otherwise looks for enemies unless locked down. Entering the spawn state zeroes the
	/// cooldown, so initialDelay is counted from that moment.
	/// </summary>
	public void InitOnceOnCreateNew() {
		m_stateMachine = new StateMachine();
		m_stateMachine.register(STATE_SEARCH_FOR_ENEMY, StateMachine.ON_TICK, () => {
			if (ec.IsDead() || ec.IsUpgrading()) {
				m_stateMachine.nextState = STATE_INACTIVE;
			}
			else if (!m_lockdown && !m_lookingForEnemy) {
				LookForEnemy();
			}
		});
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_ENTER, () => {
			m_spawnCooldownTimeElapsed = 0;
		});
		m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_TICK, () => {
			SpawnTick();
		});
		// Inactive has no tick handler, so the helper stays idle until Reset puts it back into
		// searching.
		m_stateMachine.register(STATE_INACTIVE, StateMachine.ON_ENTER, () => {
			// Nothing to do
		});
	}

	/// <summary>
	/// Takes the receivers the aoe manager reports for this entity and stops at the first one that
	/// is not tagged defender, is alive and lies within GetRange. Finding one queues the spawn
	/// state.
	/// </summary>
	private void _LookForEnemy() {
		bool foundEnemy = false;
		m_lookingForEnemy = true;
		m_tempList = Main.GetInstance().aoeManager.GetReceiversInRange(ec);
		foreach (EntityController ec2 in m_tempList) {
			if (ec2 != this.ec.gameObject && !ec2.GetTagComponent().HasTag(TagEnum.defender) && !Util.IsDead(ec2) && Vector3.Distance(this.ec.isobody.position, ec2.isobody.position) <= GetRange()) {
				// Found an enemy
				foundEnemy = true;
				break;
			}
		}
		if (foundEnemy) {
			m_stateMachine.nextState = STATE_SPAWN_DEFENDER;
		}
		m_lookingForEnemy = false;
	}

	private bool IsInactive() {
		// Counts a queued transition too, so FixedUpdate does not set inactive again while it is
		// still pending.
		return m_stateMachine.currentState == STATE_INACTIVE || m_stateMachine.nextState == STATE_INACTIVE;
	}

	private void LookForEnemy() {
		// Only allow one of these at a time
		if (!m_lookingForEnemy) {
			_LookForEnemy();
		}
	}

    private bool CanCreateDefenders()
    {
        return !m_lockdown;
    }

	public void OnAddedToSimulation() {
		AoeManager.PossibleTargets possibleTargets = AoeManager.GetPossibleTargetFlags(Config().targetType);
		// Registers the aoe source with the same GetRange value that _LookForEnemy uses as its
		// distance filter.
		Main.GetInstance().aoeManager.RegisterAoeSource(ec, possibleTargets, 0, GetRange());
	}

    public DonatedDefendersHelperConfig Config()
    {
        return ec.c.donatedDefendersHelperConfig;
    }

	/// <summary>
	/// Works from the head of m_defenders. It builds and configures one defender, places it and
	/// adds it to the simulation. It removes the head only after the defender reports InSimulation,
	/// checking once per fixed update.
	/// </summary>
	private IEnumerator CreateDefenders() {
		while (m_defenders.Count > 0) {
			TroopModel model = m_defenders[0];
			EntityController defender = GameObjectFactory.CreateEntityByConfig(model.troopType, ec.pm);
			defender.OverrideNation(model.nation);
			defender.SetLevel(model.level);
			defender.SetStage(model.stage);
			defender.SetEquipMent(model.Eqs);
			defender.SetAttackMode(true);

			// Place the defender on the edge of the parent's bounds
			Bounds bnds = ec.isobody.GetBounds();
			// Shrinks the bounds by 0.5 in total size on each axis, so the spawn point lies
			// slightly inside the parent's edge.
			bnds.Expand(-0.5f);
			defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(bnds, false));
			defender.display.DoWarpInTween();
			defender.GetTagComponent().AddTag(TagEnum.donated_troop);
			defender.SwitchToDefense();
			Main.GetInstance().AddToSimulation(defender);
			m_spawnedDefenders.Add(defender);
			Main.GetInstance().battleMgr.RecordDefenderCreation();

			// Wait until the defender is in the simulation before creating more
			while (!defender.InSimulation) {
				yield return new WaitForFixedUpdate();
			}

			// Pop out top one
			if (m_defenders.Count > 0) {
				m_defenders.RemoveAt(0);
			}
			else {
				DBG.Log("Donated Defender Helper tried to remove an element from an empty list.", DBG.LogSeverity.ERROR);
				yield break;
			}
		}
	}

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // The toggle appears only on donated_defender_chooser entities that are constructed and
        // not upgrading. logicEvent hands the active role to the town hall, and actionEvent takes
        // it back. Both push the two entities through UpdateEntity.
        bool addActionIconToggleDefenders = ec.HasTag(TagEnum.donated_defender_chooser) && ec.IsConstructed() && !ec.IsUpgrading();

        if (addActionIconToggleDefenders)
        {
            ActionIconData toggleDonatedDefenders = new ActionIconData();
            {
                var townhall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
     
                toggleDonatedDefenders.promptText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("donor_toggle_prompt"), ec.GetDisplayName(), townhall.GetDisplayName());
                toggleDonatedDefenders.spriteId = "icon_donate_defender_in_town_hall";
                toggleDonatedDefenders.logicEvent = () =>
                {
                    townhall.SetDonatedDefendersActive(true);
                    ec.SetDonatedDefendersActive(false);

                    Main.GetInstance().UpdateEntity(townhall);
                    Main.GetInstance().UpdateEntity(ec);
                };
                toggleDonatedDefenders.actionEvent = () =>
                {
                    townhall.SetDonatedDefendersActive(false);
                    ec.SetDonatedDefendersActive(true);

                    Main.GetInstance().UpdateEntity(townhall);
                    Main.GetInstance().UpdateEntity(ec);
                };

                actionIconDataList.Add(toggleDonatedDefenders);
            }
        }
    }
	
    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        // Shows a full bar, with current and max both 1, titled with whichever entity holds the
        // active role: the town hall when this helper is inactive.
        bool addInfoBarData = ec.GetTagComponent().HasTag(TagEnum.donated_defender_chooser) && ec.IsConstructed();

        if (addInfoBarData)
        {
            InfoBarData data = new InfoBarData()
            {
                current = 1.0f,
                max = 1.0f
            };

            data.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("donated_info_subtitle");

            var townhall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
            string ownerName = !m_active ? townhall.GetDisplayName() : ec.GetDisplayName();

            data.title = ownerName;
            data.spriteId = "icon_action_defender_type";

            infoBarDataList.Add(data);
        }
    }

	/// <summary>
	/// While locked down, only the lockdown timer advances. With a duration of 3 and a fixed step
	/// of 0.02, lockdown ends after 150 ticks. The spawn cooldown grows only outside lockdown.
	/// </summary>
	public void FixedUpdate() {
		if (!Main.GetInstance().IsAtPeacefulHome() && ec.pm.GetDonatedTroops2().Count >= 1 && m_active) {
			if (ec.IsDead() || ec.IsUpgrading()) {
				if (!IsInactive()) {
					m_stateMachine.nextState = STATE_INACTIVE;
				}
			}
			if (m_lockdown) {
				m_lockdownTimeElapsed += Time.fixedDeltaTime;
				if (m_lockdownTimeElapsed >= m_durationLockdown) {
					m_lockdown = false;
				}
			}
			else {
				m_spawnCooldownTimeElapsed += Time.fixedDeltaTime;
			}
			m_stateMachine.Tick();
		}
	}

	public int GetRange() {
		Bounds bounds = ec.GetAttackBounds();
		// The half-width is rounded up and added, so aggroRange 5 with an x extent of 1.2 gives 7.
		return (Config().aggroRange + (int) Math.Ceiling(bounds.extents.x));
	}

	public object GetSaveObject() {
		Dictionary<string, object> saveObj = new Dictionary<string, object>();
		// m_active is stored as the text of a bool, which Convert.ToBoolean in LoadObject parses
		// back.
		saveObj["m_active"] = m_active.ToString();
		return saveObj;
	}

	public float GetTotalDamageDealt() {
		float total = 0;
		foreach (EntityController e in m_spawnedDefenders) {
			total += e.GetTotalDamageDealt();
		}
		return total;
	}

	public void LoadObject(object obj) {
		// Expects the dictionary written by GetSaveObject, which contains the "m_active" key.
		Dictionary<string, object> saveObj = obj as Dictionary<string, object>;
		m_active = Convert.ToBoolean(saveObj["m_active"]);
	}

	/// <summary>
	/// Copies the donated troops into a separate list, so removing entries in CreateDefenders
	/// leaves the owner's own list unchanged.
	/// </summary>
	private void PopulateDefenders() {
		if (m_defenders == null) {
			m_defenders = new List<TroopModel>();
		}
		else {
			m_defenders.Clear();
		}
		foreach (TroopModel tm in ec.pm.GetDonatedTroops2()) {
			m_defenders.Add(tm);
		}
	}

	/// <summary>
	/// Sets both the current and the next state to searching, and clears m_active. The helper stays
	/// idle until SetDonatedDefendersActive or LoadObject enables it.
	/// </summary>
	public void Reset () {
		m_stats.Reset();
		m_lookingForEnemy = false;
		m_lockdown = false;
		m_stateMachine.nextState = STATE_SEARCH_FOR_ENEMY;
		m_stateMachine.currentState = STATE_SEARCH_FOR_ENEMY;
		m_spawnedDefenders.Clear();
		m_active = false;
	}

	public bool IsLockdown() {
		return m_lockdown;
	}

	public void SetDonatedDefendersActive(bool active) {
		m_active = active;
	}

	/// <summary>
	/// Turning lockdown on restarts its timer with the new duration. Turning it off leaves the old
	/// duration in place.
	/// </summary>
	public void SetLockdown(bool onoff, double duration) {
		if (onoff) {
			m_durationLockdown = duration;
			m_lockdownTimeElapsed = 0;
		}
		m_lockdown = onoff;
	}

	private void SpawnDefenders() {
		PopulateDefenders();
		Main.GetInstance().StartCoroutine(CreateDefenders());
	}

	/// <summary>
	/// With initialDelay 2, defenders spawn on the first tick after 2 seconds of cooldown outside
	/// lockdown. The state then becomes inactive, so spawning happens once until Reset.
	/// </summary>
	private void SpawnTick() {
		if (ec.IsDead() || ec.IsUpgrading()) {
			m_stateMachine.nextState = STATE_INACTIVE;
		}
		else {
			double delay = Config().initialDelay;
			if (m_spawnCooldownTimeElapsed >= delay && CanCreateDefenders()) {
				SpawnDefenders();
				m_stateMachine.nextState = STATE_INACTIVE;
			}
		}
	}
}

/// <summary>
/// Reads initialDelay, aggroRange and targetType from the XML node, defaulting to 0, 0 and
/// ground_unit. The two numbers are kept in FuzzedInt and FuzzedLong values that share one static
/// coefficient set.
/// </summary>
public class DonatedDefendersHelperConfig
{
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 0xBAF356A3;
    private const uint XOR2 = 0xB4A742FF;

    public static FuzzingCoefficients donatedDefenderCoefficients = (new FuzzingCoefficients()
    {
        random = FAKE_RANDOM,
        xor1 = XOR1,
        xor2 = XOR2
    });

    private FuzzedInt fuzzedAggroRange = FuzzedInt.Create(ref donatedDefenderCoefficients, 0);
    private FuzzedLong fuzzedInitialDelay = FuzzedLong.Create(ref donatedDefenderCoefficients, 0L);

    public DonatedDefendersHelperConfig(BXmlNode config)
    {
        // Fill in blanks with default values
        initialDelay = Util.XmlDouble(config, "initialDelay", 0d);
        aggroRange = Util.XmlInt(config, "aggroRange", 0);
        targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
    }

    public int aggroRange
    {
        get
        {
            return fuzzedAggroRange.Get(ref donatedDefenderCoefficients);
        }

        set
        {
            fuzzedAggroRange.Set(ref donatedDefenderCoefficients, value);
        }
    }

    public double initialDelay
    {
        get
        {
            return fuzzedInitialDelay.Get(ref donatedDefenderCoefficients);
        }

        set
        {
            // The (long) cast drops any fraction, so an initialDelay of 2.7 reads back as 2.
            fuzzedInitialDelay.Set(ref donatedDefenderCoefficients, (long)value);
        }
    }

    public TagEnum targetType;
}
