/*
 * Drives one troop's attacks in the battle simulation: picking the attack animation, timing when
 * damage lands, working out how much each target takes, spreading it by splash, cone or strafe,
 * and making hit units fight back or call for help. OnAddedToSimulation must run before attacks so
 * the projectile choice, tech bonuses and bonus-target tag are set. Attack, CommandoBuilding and
 * PlaneAttack start an attack and, right away or after a projectile or deterministic wait, hand
 * off to ApplyDamage or PlaneAttackHelper. Those call GetDamageDoneToTarget for each hit and sum
 * the mitigated results into totalDamageDealt. The bonus percentages live in FuzzedInt fields that
 * all read and write through the one shared coefficient struct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TroopAttackHelper
{
	/// <summary>
	/// Shared by both FuzzedInt fields and passed by ref on every Get and Set, so it must be filled
	/// in before the fields are created, as both constructors do.
	/// </summary>
	private FuzzingCoefficients troopAttackCoefficients;

	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 =              3201657266u;
	private const uint XOR2 =              2737170141u;

	private TroopHelper troop;
	private EntityController ec;
	public TagEnum damageBonusTarget;
	public List<SpellAdditon> damageBonusTargetBySpell;
	public TagEnum projectileAnimation;
	public double timeOfDeath;
	public EntityController attackTarget;
	/// <summary>
	/// Sum of the values returned by ApplyAttackDamage, not of the damage asked for; Reset sets it
	/// back to zero.
	/// </summary>
	public float totalDamageDealt;
	/// <summary>
	/// Simulation time of the last damage landing; CanAttack measures the cooldown from here.
	/// Starting at 0 lets the first attack through once attackSpeed has passed.
	/// </summary>
	private double m_lastAttack;
	private FuzzedInt fuzzedBonusDamage;
	private FuzzedInt fuzzedValueDamage;
	/// <summary>
	/// Percentage added to the attack bonus only when a soldier hits a building; InitBonusDamage
	/// assigns it rather than adding to it.
	/// </summary>
	private float m_siegeBonusDamage;

	/// <summary>
	/// Leaves troop and ec null, so methods that read them need an instance built with the other
	/// constructor.
	/// </summary>
	public TroopAttackHelper()
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = XOR1;
		coefficients.xor2 = XOR2;
		troopAttackCoefficients = coefficients;
		fuzzedBonusDamage = FuzzedInt.Create(ref troopAttackCoefficients);
		fuzzedValueDamage = FuzzedInt.Create(ref troopAttackCoefficients);
	}

	public TroopAttackHelper(TroopHelper troop)
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = XOR1;
		coefficients.xor2 = XOR2;
		troopAttackCoefficients = coefficients;
		this.troop = troop;
		this.ec = troop.ec;
		fuzzedBonusDamage = FuzzedInt.Create(ref troopAttackCoefficients);
		fuzzedValueDamage = FuzzedInt.Create(ref troopAttackCoefficients);
	}

	/// <summary>
	/// Resolves one landed hit on attackTarget, then handles retaliation, the melee damage effect,
	/// the battering ram's one-time wall skill and the cooldown stamp.
	/// </summary>
	private void ApplyDamage()
	{
		float damages = GetDamageDoneToTarget(attackTarget);
		// A battering ram splashes only on its first wall hit; after the skill is marked used, or
		// against a non-wall, it hits one target.
		if (ec.entityId == TagEnum.batteringram)
		{
			//simulate battering ram area damage
			if (troop.splashRadius > 0f && !ec.HasUsedBatteringRamSkill() && attackTarget.HasTag(TagEnum.wall))
			{
				DoSplashDamage(damages);
			}
			else
			{
				float mitigated = attackTarget.ApplyAttackDamage(damages, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, damages, mitigated);
			}
		}
		else
		{
			if (troop.splashRadius > 0f)
			{
				DoSplashDamage(damages);
			}
			else if (troop.isConeAttack)
			{
				DoConeDamage(damages);
			}
			else
			{
				float mitigated = attackTarget.ApplyAttackDamage(damages, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, damages, mitigated);
			}
		}

		// Retaliation needs an attacker that is not a healer, on the other team, and in the same
		// ground or air class as the target.
		bool retarget = attackTarget.HasTag(TagEnum.retarget_to_attacking_defender) && attackTarget.HasTag(TagEnum.player_troop);
		bool sameTeam = ec.HasTag(TagEnum.player_troop) && attackTarget.HasTag(TagEnum.player_troop) ||
						ec.HasTag(TagEnum.defender) && attackTarget.HasTag(TagEnum.defender);
		bool sameType = ec.HasTag(TagEnum.ground_unit) && attackTarget.HasTag(TagEnum.ground_unit) ||
						ec.HasTag(TagEnum.air_unit) && attackTarget.HasTag(TagEnum.air_unit);
		// if not healer and not with the same team and same type
		if (!ec.HasTag(TagEnum.healer) && !sameTeam && sameType)
		{
			// if the second or retarget to attack
			if (retarget || attackTarget.HasTag(TagEnum.defender))
			{
				// if not ignore attacker
				if (!attackTarget.IsBeingAttackedByTheirTarget() && !attackTarget.IsRallying() &&
					Util.HasLineOfSight(attackTarget.isobody.position, ec.isobody.position))
				{
					// Even a target tagged ignores_attackers, which keeps its own target, still
					// calls nearby allies.
					if (!attackTarget.HasTag(TagEnum.ignores_attackers))
					{
						attackTarget.SetAttackTarget(ec);
					}
					TargetAsksForHelp(attackTarget);
				}
			}
		}

		//show damage
		bool ranged = false;
		if (ec.entityId == TagEnum.commando)
		{
			ranged = ec.IsCommandoRangedUnit(attackTarget);
		}
		else
		{
			ranged = ec.IsRangedUnit();
		}
		if (!ranged)
		{
			Util.ShowDamageAnimation(ec, attackTarget);
		}

		// Marked only after damage is applied, so this hit still counts as the first wall hit for
		// the splash check and the damage bonus.
		if (ec.entityId == TagEnum.batteringram)
		{
			if (!ec.HasUsedBatteringRamSkill() && attackTarget.HasTag(TagEnum.wall))
			{
				ec.SetUsedBatteringRamSkill();
			}
		}

		if (GlobalVars.combatDebug)
		{
			ec.AddBubbleText(damages.ToString());
		}
		// Stamping the time here, after damage, makes the cooldown run from impact rather than
		// from when Attack began.
		m_lastAttack = Main.getTime();
	}

	/// <summary>
	/// Single-target hit with no splash, retaliation or effects; it still stamps the cooldown.
	/// </summary>
	private void ApplyPlaneDamage()
	{
		float damages = GetDamageDoneToTarget(attackTarget);
		float mitigated = attackTarget.ApplyAttackDamage(damages, ec.pm);
		totalDamageDealt += mitigated;
		DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, damages, mitigated);
		if (GlobalVars.combatDebug)
		{
			ec.AddBubbleText(damages.ToString());
		}
		m_lastAttack = Main.getTime();
	}

	public void Attack()
	{
		Attack(delegate()
		{
		});
	}

	/// <summary>
	/// With a projectile, the damage closure runs on impact. Without one, damage lands after a
	/// fixed 0.5 s deterministic wait. OnComplete runs after ApplyDamage in both cases.
	/// </summary>
	public void Attack(Action OnComplete)
	{
		Action func = delegate()
		{
			if (troop.splashRadius == 0)
			{
				Util.ShowDamageAnimation(ec, attackTarget);
			}
			ApplyDamage();
			OnComplete();
		};

		AudioMgr.Play(ec, AudioClipAction.Attack);
		ec.isobody.LookAt(attackTarget);

		Vector3 direction = attackTarget.isobody.GetBaseBounds().center - ec.isobody.GetBaseBounds().center;
		ec.isobody.direction = direction;
		// A battering ram plays attack for its first wall hit and attack2 for every later hit.
		if (ec.entityId == TagEnum.batteringram)
		{
			if (ec.HasUsedBatteringRamSkill() || (!attackTarget.HasTag(TagEnum.wall)))
			{
				ec.ChangeDisplayState(TagEnum.attack2);
			}
			else
			{
				ec.ChangeDisplayState(TagEnum.attack);
			}
		}
		else
		{
			ec.ChangeDisplayState(TagEnum.attack);
		}

		TagEnum forwardAttackParticle = this.troop.forwardAttackParticle;
		if (forwardAttackParticle != TagEnum.NULL)
		{
			ec.FireParticleInForward(forwardAttackParticle, this.troop.forwardAttackParticleOffset);
		}

		if (projectileAnimation != TagEnum.NULL)
		{
			Projectile.Fire(projectileAnimation, ec.isobody.GetBaseBounds().center, attackTarget, func);
		}
		else
		{
			Util.WaitSecondsDeterministic(0.5f, () =>
			{
				ApplyDamage();
				OnComplete();
			});
		}
	}

	/// <summary>
	/// For example, with attackSpeed 1.5 and the last hit at 10.0, this becomes true after time
	/// 11.5. The range test is IsInFiringRangeOfTarget, which returns true.
	/// </summary>
	public bool CanAttack()
	{
		return Main.getTime() - m_lastAttack > troop.attackSpeed && !ec.IsDead() && IsInFiringRangeOfTarget();
	}

	private bool CanGridAttack()
	{
		return Main.getTime() - m_lastAttack > troop.attackSpeed && !ec.IsDead() && IsInGridFiringRangeOfTarget();
	}

	/// <summary>
	/// Non-ninja units play the plant sound and particle, then deal damage 2 s later and go idle if
	/// still alive; event_ninja deals damage at once.
	/// </summary>
	public void CommandoBuilding()
	{
		if (ec.entityId != TagEnum.event_ninja)
		{
			AudioMgr.Play(ec, AudioClipAction.Plant);
		}
		ec.isobody.LookAt(attackTarget);

		Vector3 direction = attackTarget.isobody.GetBaseBounds().center - ec.isobody.GetBaseBounds().center;
		ec.isobody.direction = direction;
		ec.ChangeDisplayState(TagEnum.attack2);
		if (ec.entityId != TagEnum.event_ninja)
		{
			ParticleEffectsMgr.instance.Play(TagEnum.attack_commando, attackTarget);

			Util.WaitSecondsDeterministic(2.0f, () =>
			{
				ApplyDamage();
				if (!ec.IsDead())
				{
					ec.ChangeDisplayState(TagEnum.idle);
				}
			});
		}
		else
		{
			ApplyDamage();
			ParticleEffectsMgr.instance.Play(TagEnum.ninja_hit, attackTarget);
		}
	}

	private void DebugBridgeBattleLogDamage(string attackingUnit, int attackingUnitId, string defendingUnit, int defendingUnityId, float appliedDamage, float actualDamage)
	{
	}

	/// <summary>
	/// Gathers attackable and wall entities around the plane's ground position. Each in-radius
	/// entity takes falloff damage from the FAST estimate, halved if it is not the current target.
	/// With splashRadius 4 and distance 1, a non-target takes d × 0.75 / 2.
	/// </summary>
	private void DoAirSplashDamage(float appliedDamage, Vector3 attackLocation)
	{
		Vector3 wherePosition = Util.GetWorldCoordinatesOfPosition(attackLocation);
		List<EntityController> unique = new List<EntityController>();
		// Each area query is paired with ReleaseLastList; the results are copied into unique first
		// because a second query follows.
		List<EntityController> allEffectedEntities = Main.GetInstance().GetWorld().GetAllInAreaOfType((int)wherePosition.x, (int)wherePosition.y, (int)troop.splashRadius, TagEnum.attackable);
		unique.AddRange(allEffectedEntities);
		Main.GetInstance().GetWorld().ReleaseLastList();
		allEffectedEntities = Main.GetInstance().GetWorld().GetAllInAreaOfType((int)wherePosition.x, (int)wherePosition.y, (int)troop.splashRadius, TagEnum.wall);
		unique.AddRange(allEffectedEntities);
		Main.GetInstance().GetWorld().ReleaseLastList();
		foreach (var others in unique)
		{
			float dist = Vector3.Distance(others.isobody.position, attackLocation);
			float damages;
			float d = GetApproximateDamageDoneToTarget_FAST(others);
			if (dist < troop.splashRadius)
			{
				damages = d * (1f - (float)Math.Pow(dist / troop.splashRadius, 1.0));
				if (others != ec.GetCurrentTarget())
				{
					damages /= 2f;
				}
			}
			else
			{
				damages = 0;
			}

			if (damages > 0)
			{
				float mitigated = others.ApplyAttackDamage(damages, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, damages, mitigated);
			}
		}
	}

	/// <summary>
	/// Uses the same side selection as DoSplashDamage, but searches around the attacker, within the
	/// padded attack radius rounded up, and hits only entities inside the angle test.
	/// </summary>
	private void DoConeDamage(float appliedDamage)
	{
		TagEnum tag = TagEnum.NULL;
		if (ec.HasTag(TagEnum.healer))
		{
			if (ec.HasTag(TagEnum.defender))
			{
				tag = TagEnum.defender;
			}
			else
			{
				tag = TagEnum.player_troop;
			}
		}
		else if (ec.HasTag(TagEnum.defender))
		{
			tag = TagEnum.player_troop;
		}
		else
		{
			// A player troop's area search looks only for defender-tagged entities, so a building,
			// shipment or wall target is damaged directly here first.
			if (attackTarget != null)
			{
				if (attackTarget.HasTag(TagEnum.building) || attackTarget.HasTag(TagEnum.shipment) || attackTarget.HasTag(TagEnum.wall))
				{
					float mitigated = attackTarget.ApplyAttackDamage(appliedDamage, ec.pm);
					totalDamageDealt += mitigated;
					DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, appliedDamage, mitigated);
				}
			}
			tag = TagEnum.defender;
		}
		Vector3 wherePosition = Util.GetWorldCoordinatesOfPosition(ec.isobody.position);
		List<EntityController> localListSplash = Main.GetInstance().GetWorld().GetAllInAreaOfType((int)wherePosition.x, (int)wherePosition.y, Mathf.CeilToInt(troop.attackRadius * (float)GlobalVars.ATTACK_RANGE_PADDING), tag);
		foreach (var others in localListSplash)
		{
			float v = Util.AngleBetweenPoints(attackTarget.isobody.position, ec.isobody.position, others.isobody.position);
			// Util.AngleBetweenPoints returns radians, so the result is converted to degrees
			// before the 45-degree cutoff.
			if (Mathf.Rad2Deg * v < 45)
			{
				float mitigated = others.ApplyAttackDamage(appliedDamage, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, appliedDamage, mitigated);
				//suppression
				if (troop.suppressionDamage > 0)
				{
					others.StartSuppression(1, troop.suppressionDamage, troop.suppressionSpeed);
				}
			}
		}
		// Released only after the loop because localListSplash is read throughout it.
		Main.GetInstance().GetWorld().ReleaseLastList();
	}

	/// <summary>
	/// this will make any attacking soldier change target when attacking a defender that's attacking another soldier
	/// this is to prioritize soldier to be protectors for the base
	/// </summary>
	private void DoSoldierCavalryEdgeCase()
	{
		// Fires only when the defender's current target is neither soldier nor cavalry. The
		// defender is then switched onto this soldier or cavalry attacker.
		if (Tag.HasTag(ec, TagEnum.soldier) ||
			Tag.HasTag(ec, TagEnum.cavalry))
		{
			//if we are attacking a defender that is attacking another soldier
			if (Tag.HasTag(attackTarget, TagEnum.defender) &&
				attackTarget.GetCurrentTarget() != null &&
				!Tag.HasTag(attackTarget.GetCurrentTarget(), TagEnum.soldier) &&
				!Tag.HasTag(attackTarget.GetCurrentTarget(), TagEnum.cavalry) &&
				!ec.IsDead())
			{
				//switch target
				attackTarget.SwitchTarget(ec);
			}
		}
	}

	/// <summary>
	/// Picks the side to search: healers search their own side, defenders search player troops, and
	/// player troops search defenders. A player troop's structure target is damaged directly
	/// because it is not in that search.
	/// </summary>
	private void DoSplashDamage(float appliedDamage)
	{
		TagEnum tag = TagEnum.NULL;
		if (ec.HasTag(TagEnum.healer))
		{
			if (ec.HasTag(TagEnum.defender))
			{
				tag = TagEnum.defender;
			}
			else
			{

				tag = TagEnum.player_troop;
			}
		}
		else if (ec.HasTag(TagEnum.defender))
		{
			tag = TagEnum.player_troop;
		}
		else
		{
			if (attackTarget != null)
			{
				if (attackTarget.HasTag(TagEnum.building) || attackTarget.HasTag(TagEnum.shipment) || attackTarget.HasTag(TagEnum.wall))
				{
					float mitigated = attackTarget.ApplyAttackDamage(appliedDamage, ec.pm);
					totalDamageDealt += mitigated;
					DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, appliedDamage, mitigated);
				}
			}
			tag = TagEnum.defender;
		}
		Vector3 wherePosition = Util.GetWorldCoordinatesOfPosition(attackTarget.isobody.position);
		// The cast truncates the radius, so a splashRadius of 2.9 searches 2 cells, while the
		// falloff below still divides by 2.9.
		List<EntityController> localListSplash = Main.GetInstance().GetWorld().GetAllInAreaOfType((int)wherePosition.x, (int)wherePosition.y, (int)troop.splashRadius, tag);
		foreach (EntityController others in localListSplash)
		{
			// A supply wagon skips air units and shows a heal effect on the others; other units
			// show a damage effect.
			if (!(ec.entityId == TagEnum.supplywagon && others.IsAirUnit()))
			{
				if (ec.entityId == TagEnum.supplywagon)
				{
					Util.ShowHealAnimation(others);
				}
				else
				{
					Util.ShowDamageAnimation(ec, others);
				}
				float damages;
				float dist = Vector3.Distance(others.isobody.position, attackTarget.isobody.position);

				if (troop.doesKnockback && !others.HasTag(TagEnum.knockback_immune))
				{
					others.Knockback(attackTarget.isobody.position);
				}

				// Computed per entity, so each splashed entity gets its own bonus-tag, spell and
				// trap checks.
				float d = GetDamageDoneToTarget(others);
				// A battering ram's splash has no falloff. For others, damage drops linearly with
				// distance: with splashRadius 4, distance 1 gives 75% and distance 4 or more gives
				// 0.
				if (ec.entityId == TagEnum.batteringram)
				{
					damages = d;
				}
				else if (dist < troop.splashRadius)
				{
					damages = d * (1f - (float)Math.Pow(dist / troop.splashRadius, 1.0));
				}
				else
				{
					damages = 0;
				}
				float mitigated = others.ApplyAttackDamage(damages, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, damages, mitigated);
			}
		}
		Main.GetInstance().GetWorld().ReleaseLastList();
	}

	/// <summary>
	/// Cheaper estimate that skips the tech percentages, berserk, suppression, healer and trap
	/// handling. The bonus modifier and spell additions are summed, not multiplied: damage 100,
	/// modifier 2 and additions 0.5 give 250.
	/// </summary>
	public float GetApproximateDamageDoneToTarget_FAST(EntityController target)
	{
		float damage = troop.damage;
		if (!target.HasTag(damageBonusTarget) ||
			(ec.entityId == TagEnum.batteringram && ec.HasUsedBatteringRamSkill()))
		{
			return damage;
		}

		float bonusDamageBySpell = 0;
		// Adds every spell addition whose target tag the target has, across all spells of this
		// unit's hero entry at their current level.
		if (ec.pm.GetHero().GetHerosDic().ContainsKey(ec.entityId))
		{
			HeroData mHero = ec.pm.GetHero().GetHerosDic()[ec.entityId];
			foreach (var spell in mHero.Spells)
			{
				SpellConfig it = SpellConfig.Get(spell.Key);
				List<SpellAdditon> listSpellAdditon = it.GetSpecialTarget(spell.Value.Level);
				for (int i = 0; i < listSpellAdditon.Count; i++)
				{
					if (Tag.HasTag(target, listSpellAdditon[i].target))
					{
						bonusDamageBySpell += listSpellAdditon[i].damage;           // AdditionalDamage 
					}
				}
			}
		}
		return damage * (troop.damageBonusModifer + bonusDamageBySpell);
	}

	/// <summary>
	/// Applies the steps in order: base × bonus modifier × item bonus, zero for an invulnerable air
	/// target, berserk, suppression, the tech percentage, healer sign, then trap reduction or flat
	/// bonus. Example: 100 × 1.5 × 1.2 = 180, then ×1.2 for a 20% bonus gives 216, plus a flat 5
	/// gives 221.
	/// </summary>
	public float GetDamageDoneToTarget(EntityController target)
	{
		float damage = troop.damage;

		float bonusDamage = this.m_bonusDamage;
		float valueDamage = this.m_valueDamage;
		float spellBonus = 0f;

		spellBonus = GetSpellAddBonus(target);

		float bonusModifier = 1f;
		if (target.HasTag(this.damageBonusTarget))
		{
			// A battering ram loses its bonus-target modifier once its wall skill is used.
			if (ec.entityId != TagEnum.batteringram || !ec.HasUsedBatteringRamSkill())
			{
				bonusModifier = this.troop.damageBonusModifer;
			}
		}
		damage *= (bonusModifier * spellBonus);
		if (target.IsAirUnit() && !target.IsVulnerable())
		{
			damage = 0f;
		}
		if (ec.IsBerserk())
		{
			damage *= ec.BerserkDamageBonus();
		}
		if (ec.IsSuppressed())
		{
			damage *= ec.GetSuppressionDamage();
		}
		if (ec.entityId == TagEnum.soldier && target.HasTag(TagEnum.building))
		{
			bonusDamage += this.m_siegeBonusDamage;
		}
		// bonusDamage is a percentage: 20 makes the factor 1.2, and −100 makes it 0.
		damage *= (bonusDamage + (float)100) / (float)100;
		if (ec.HasTag(TagEnum.healer))
		{
			// Negative damage makes a healer's hit restore health through the same
			// ApplyAttackDamage path.
			damage *= -1;
		}
		if (ec.GetTagComponent().HasTag(TagEnum.player_troop))
		{
			// For a player troop, the first trap_slow in range that reports reduction scales the
			// damage and returns at once, so the flat valueDamage is not added. For example, 216
			// with a 30% reduction gives 151.2.
			List<EntityController> ecs = Main.GetInstance().tagQuery.Get(TagEnum.trap_slow);
			for (int i = 0; i < ecs.Count; i++)
			{
				// Get damage reduction from trap
				EntityController trap_slow = ecs[i];
				if (Util.AttackerRangeCheck(ec, trap_slow, trap_slow.GetRange()) && trap_slow.ShouldDamageReduction())
				{
					return damage * ((float)(100 - trap_slow.GetDamageReduction()) / (float)100);
				}
			}
		}
		return damage + valueDamage;
	}

	/// <summary>
	/// Scans GlobalVars.extraBonus in order and stops at the first stat with a positive total, so
	/// at most one item bonus applies. It applies only if that stat's attacker and target tags
	/// match. A total of 25 gives 1.25; otherwise the result is 1.
	/// </summary>
	private float GetSpellAddBonus(EntityController target)
	{
		float itemBouns = 1;
		for (int i = 0; i < GlobalVars.extraBonus.Count; i++)
		{
			if (ec.pm.GetTotalStat(GlobalVars.extraBonus[i]) > 0)
			{
				if (IsApplyBonus(GlobalVars.extraBonus[i], target))
				{
					itemBouns = ec.pm.GetTotalStat(GlobalVars.extraBonus[i]) * 0.01f + 1;
				}
				break;
			}
		}

		return itemBouns;
	}

	/// <summary>
	/// The tag name must contain "_2_". The part before it names the attacker tag and the part
	/// after names the target tag, both lowercased; without the separator, parts[1] is out of
	/// range.
	/// </summary>
	private bool IsApplyBonus(TagEnum spell, EntityController target)
	{
		string[] parts = spell.ToString().Split(new string[1]
		{
			"_2_"
		}, StringSplitOptions.None);
		TagEnum attackerTag = Tag.GetTagFromString(parts[0].ToLower());
		TagEnum targetTag = Tag.GetTagFromString(parts[1].ToLower());
		if (ec.GetTagComponent().HasTag(attackerTag) && target.HasTag(targetTag))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the bonuses from zero each call, adding the player's tech stats for every matching
	/// unit tag. A unit with several tags, such as soldier and barracks_troop, gets the sum.
	/// </summary>
	public void InitBonusDamage()
	{
		this.m_bonusDamage = 0f;
		this.m_siegeBonusDamage = 0f;
		this.m_valueDamage = 0f;
		if (ec.HasTag(TagEnum.supplywagon))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_SUPPLYWAGON_HEAL_BONUS);
		}
		if (ec.HasTag(TagEnum.soldier))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS);
			this.m_siegeBonusDamage = (float)ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_SIEGE_BONUS);
			this.m_valueDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_DAMAGE_BONUS_VALUE);
		}
		if (ec.HasTag(TagEnum.archer))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_ARCHER_ATTACK_BONUS);
			this.m_valueDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_ARCHER_DAMAGE_BONUS_VALUE);
		}
		if (ec.HasTag(TagEnum.cavalry))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_CAVALRY_ATTACK_BONUS);
			this.m_valueDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_CAVALRY_DAMAGE_BONUS_VALUE);
		}
		if (ec.HasTag(TagEnum.rangedcav))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_RANGEDCAV_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.rangedsiege))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_ATTACK_BONUS);
			this.m_valueDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_DAMAGE_BONUS_VALUE);
		}
		if (ec.HasTag(TagEnum.general))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.mercenary))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_MERCENARY_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.defender))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.DEFENDER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.defender_infantry))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_DEFENDER_INFANTRY_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.defender_heavytank))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_BUNKER_DEFENDER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.batteringram))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_WALLBREAKER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.machinegun))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_MACHINE_GUNNER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.fighter))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_FIGHTER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.bomber))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_BOMBER_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.oil_barracks_troop))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.FACTORY_TROOP_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.air_barracks_troop))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS);
		}
		if (ec.HasTag(TagEnum.barracks_troop))
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.boost_attack_damage);
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.TECH_BARRACKS_TROOP_ATTACK_BONUS);
		}
		// The victory bonus applies only when it has been earned and the player's nation is
		// GERMANY.
		if (ec.pm.GetTotalStat(TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED) > 0 &&
			ec.pm.GetNation() == TagEnum.GERMANY)
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.STAT_GERMAN_VICTORY_ATTACK_BONUS);
		}
		if (ec.pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0)
		{
			this.m_bonusDamage += (float)ec.pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS);
		}
	}

	/// <summary>
	/// Returns true whatever the target, so CanAttack's range part always passes.
	/// </summary>
	public bool IsInFiringRangeOfTarget()
	{
		return true;
	}

	/// <summary>
	/// False when there is no target; otherwise Util.AttackerGridRangeCheck decides.
	/// </summary>
	public bool IsInGridFiringRangeOfTarget()
	{
		bool result = false;
		if (attackTarget != null)
		{
			result = Util.AttackerGridRangeCheck(attackTarget, ec);
		}
		return result;
	}

	/// <summary>
	/// The projectile tag set here decides whether Attack fires a projectile or uses the fixed
	/// delay, so this must run before the first Attack.
	/// </summary>
	public void OnAddedToSimulation()
	{
		this.projectileAnimation = TroopConfig.GetProjectileAnimation(ec.entityId, ec.GetNation(), ec.GetLevel());
		InitBonusDamage();
		this.damageBonusTarget = TroopConfig.GetDamageBonusTarget(ec.entityId, ec.GetNation(), ec.GetLevel());
	}

	public void PlaneAttack(Action<EntityController> OnComplete)
	{
		AudioMgr.Play(ec, AudioClipAction.Attack);
		ec.FireParticleInForward(this.troop.forwardAttackParticle, this.troop.forwardAttackParticleOffset);
		// The ground position is captured now, so delayed damage lands where the plane was when it
		// fired, not where it is later.
		Vector3 attackLocation = Util.V2D(ec.isobody.position);

		Action func = delegate()
		{
			PlaneAttackHelper(attackLocation);
			OnComplete(this.attackTarget);
		};

		// With a positive damageDelay, the hit and OnComplete run later through the deterministic
		// wait; otherwise both run at once.
		if (troop.damageDelay > 0f)
		{
			Util.WaitSecondsDeterministic(this.troop.damageDelay, func);
			return;
		}
		PlaneAttackHelper(attackLocation);
		OnComplete(this.attackTarget);
	}

	public void PlaneAttackHelper(Vector3 attackLocation)
	{
		// With no strafing distance the plane hits its target, or splashes around the captured
		// location. Building suppression is applied to the target either way.
		if (troop.strafingDistance <= 0)
		{
			float dam = GetDamageDoneToTarget(this.attackTarget);
			if (troop.splashRadius > 0)
			{
				DoAirSplashDamage(dam, attackLocation);
			}
			else
			{
				float mitigated = attackTarget.ApplyAttackDamage(dam, ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, dam, mitigated);
			}
			m_lastAttack = Main.getTime();
			if (troop.buildingSuppression > 0)
			{
				attackTarget.SetSuppressed(troop.buildingSuppressionDuration, troop.buildingSuppression);
			}
		}
		else
		{
			Vector3 normalized = Util.V2D(ec.isobody.direction).normalized;
			// The strafe line starts 2 units ahead of the plane along its flat heading and runs
			// strafingDistance further.
			Vector3 stratStratafeLine = ec.isobody.position + normalized * 2;
			Vector3 endStratafeLine = stratStratafeLine + normalized * (float)(ec.GetTroopHelper().strafingDistance);
			LineHelper lineHelper = LineHelper.GetOne(stratStratafeLine, endStratafeLine, 0.5f);
			HashSet<EntityController> attackTargets = new HashSet<EntityController>();
			// The first point is read before the loop, so the loop samples from the second point
			// on.
			Vector3 next = lineHelper.Next();
			while (!lineHelper.Done())
			{
				Vector3 where = Util.GetWorldCoordinatesOfPosition(lineHelper.Next());
				List<EntityController> localListSplash = new List<EntityController>();
				// Attackables are taken only at the sampled cell, radius 0, and defenders within
				// 2; the HashSet makes each entity take at most one hit per strafe.
				localListSplash.AddRange(Main.GetInstance().GetWorld().GetAllInAreaOfType((int)where.x, (int)where.y, 0, TagEnum.attackable));
				Main.GetInstance().GetWorld().ReleaseLastList();
				localListSplash.AddRange(Main.GetInstance().GetWorld().GetAllInAreaOfType((int)where.x, (int)where.y, 2, TagEnum.defender));
				Main.GetInstance().GetWorld().ReleaseLastList();
				foreach (var item in localListSplash)
				{
					attackTargets.Add(item);
				}
			}
			// Hands the helper back after sampling, pairing with GetOne above.
			LineHelper.PutOneBack(lineHelper);
			foreach (var item in attackTargets)
			{
				float dam = GetDamageDoneToTarget(item);

				float mitigated = item.ApplyAttackDamage(dam, this.ec.pm);
				totalDamageDealt += mitigated;
				DebugBridgeBattleLogDamage(ec.name, ec.uniqueId, attackTarget.name, attackTarget.uniqueId, dam, mitigated);

				if (troop.buildingSuppression > 0)
				{
					item.SetSuppressed(troop.buildingSuppressionDuration, troop.buildingSuppression);
				}
			}
		}
	}

	public void Reset()
	{
		totalDamageDealt = 0;
	}

	/// <summary>
	/// Looks for allies of the hit unit within 2 around it. Archers answer first. In a second pass,
	/// other defenders, or retarget-tagged player troops that are not ranged cavalry or unused
	/// battering rams, answer too. A helper answers only if it is not already attacking the
	/// attacker's side and AttackLimiter allows it.
	/// </summary>
	private void TargetAsksForHelp(EntityController attackTarget)
	{
		TagEnum attacker, asker;
		if (attackTarget.HasTag(TagEnum.defender))
		{
			attacker = TagEnum.player_troop;
			asker = TagEnum.defender;
		}
		else
		{
			attacker = TagEnum.defender;
			asker = TagEnum.player_troop;
		}
		List<EntityController> localList = Util.GetEntitiesInIsoAreaOfType(attackTarget.isobody.position, 2, asker);

		foreach (EntityController helper in localList)
		{
			if (!helper.IsDead() && helper.HasTag(TagEnum.archer))
			{
				if (helper != attackTarget && !helper.IsAttacking(attacker) && AttackLimiter.ShouldAttack(helper, ec))
				{
					helper.SetAttackTarget(ec);
				}
			}
		}

		foreach (EntityController helper in localList)
		{
			if (!helper.IsDead())
			{
				bool retarget = helper.HasTag(TagEnum.retarget_to_attacking_defender) && helper.HasTag(TagEnum.player_troop);
				bool rangedcav = !helper.HasTag(TagEnum.rangedcav);
				bool batteringram = !helper.HasTag(TagEnum.batteringram) || helper.HasUsedBatteringRamSkill();
				if (helper.HasTag(TagEnum.defender) || (retarget && rangedcav && batteringram))
				{
					if (!helper.HasTag(TagEnum.archer))
					{
						if (helper != attackTarget && !helper.IsAttacking(attacker) && AttackLimiter.ShouldAttack(helper, ec))
						{
							helper.SetAttackTarget(ec);
						}
					}
				}
			}
		}
		// Released after both passes have finished reading localList.
		Main.GetInstance().GetWorld().ReleaseLastList();
	}

	/// <summary>
	/// Only replaces attackTarget; animation and cooldown are untouched until the next attack.
	/// </summary>
	public void Taunt(EntityController taunter)
	{
		attackTarget = taunter;
	}

	/// <summary>
	/// Stored as an int through the shared coefficients, so fractional values are truncated: a
	/// value of 12.7 reads back as 12.
	/// </summary>
	private float m_bonusDamage
	{
		get
		{
			return fuzzedBonusDamage.Get(ref troopAttackCoefficients);
		}
		set
		{
			fuzzedBonusDamage.Set(ref troopAttackCoefficients, (int)value);
		}
	}

	/// <summary>
	/// Flat damage added at the end of GetDamageDoneToTarget, stored the same truncating way as
	/// m_bonusDamage.
	/// </summary>
	private float m_valueDamage
	{
		get
		{
			return fuzzedValueDamage.Get(ref troopAttackCoefficients);
		}
		set
		{
			fuzzedValueDamage.Set(ref troopAttackCoefficients, (int)value);
		}
	}
}
