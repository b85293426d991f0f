/*
 * Keeps the player's spell counts and spell levels and runs spell casting during battle. Init or
 * Reset binds the manager to a PlayerModel, storing the dictionaries returned by its
 * SpellInventory and SpellLevels properties. Every count and level read or write goes through
 * FuzzedInt with one of the two static coefficient sets. The public CastSpell checks spell points,
 * cooldown, placement and hero range, and plays particles. It then either schedules a delayed
 * second pass with castInstantly true or applies every effect of the spell's current level at
 * once. Cooldowns are held per spell as a start time and a wait length, both measured against the
 * battle timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpellMgr
{
	/// <summary>
	/// Used as the random field of both coefficient sets built in the static constructor.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;
	/// <summary>
	/// The count and level coefficient sets differ only in their two xor values.
	/// </summary>
	private const uint SPELLCOUNT_XOR1 = 2721051410u;
	private const uint SPELLCOUNT_XOR2 = 1372578474u;
	private const uint SPELLLEVEL_XOR1 = 4256383697u;
	private const uint SPELLLEVEL_XOR2 = 2854576948u;

	/// <summary>
	/// When true, CastSpell skips the attacker's spell point, cooldown, placement and hero-range
	/// checks and never starts a cooldown.
	/// </summary>
	public bool testing;
	/// <summary>
	/// Static; checkSpellHeroPosition reads spell levels through this rather than through the
	/// receiving object.
	/// </summary>
	public static SpellMgr instance;

	/// <summary>
	/// Battle-timer value at which each spell's cooldown began. OnCooldown and AnyCooldownActive
	/// only consider spells that have a key here.
	/// </summary>
	private Dictionary<TagEnum, double> m_cooldownTimers;
	/// <summary>
	/// Cooldown length recorded by StartCooldown. It is written together with m_cooldownTimers, so
	/// both hold the same keys. CooldownMaxTime and CooldownRemaining index this without a check,
	/// so StartCooldown must have run for that spell first.
	/// </summary>
	private Dictionary<TagEnum, double> m_cooldownWaitTimers;
	private PlayerModel m_pm;
	[ModelProperty]
	private Dictionary<TagEnum, FuzzedInt> m_spellInventory;
	/// <summary>
	/// Level per spell. GetSpellLevel reads a missing key or a stored 0 as level 1.
	/// </summary>
	[ModelProperty]
	private Dictionary<TagEnum, FuzzedInt> m_spellLevels;
	/// <summary>
	/// Every count read and write in this class passes this set, while levels pass
	/// spellLevelCoefficients.
	/// </summary>
	public static FuzzingCoefficients spellCountCoefficients;
	public static FuzzingCoefficients spellLevelCoefficients;

	/// <summary>
	/// Builds both coefficient sets once, before the class is first used.
	/// </summary>
	static SpellMgr()
	{
		FuzzingCoefficients countCoefficients = new FuzzingCoefficients();
		countCoefficients.random = FAKE_RANDOM;
		countCoefficients.xor1 = SPELLCOUNT_XOR1;
		countCoefficients.xor2 = SPELLCOUNT_XOR2;
		spellCountCoefficients = countCoefficients;
		FuzzingCoefficients levelCoefficients = new FuzzingCoefficients();
		levelCoefficients.random = FAKE_RANDOM;
		levelCoefficients.xor1 = SPELLLEVEL_XOR1;
		levelCoefficients.xor2 = SPELLLEVEL_XOR2;
		spellLevelCoefficients = levelCoefficients;
	}

	public TagEnum ActiveSpell
	{
		get;
		set;
	}

	public TagEnum ActiveSpellGeneral
	{
		get;
		set;
	}

	/// <summary>
	/// True only when some non-hero spell has a positive count. An inventory holding only hero
	/// spells reports false. Each key costs one SpellConfig lookup.
	/// </summary>
	public bool HasSpells
	{
		get
		{
			foreach (TagEnum key in m_spellInventory.Keys)
			{
				if (!isHeroSpell(key) && m_spellInventory[key].Get(ref spellCountCoefficients) > 0)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Set by RemoveSpell. AddToSpellInventory and SetSpell leave it unchanged.
	/// </summary>
	public bool IsDirty
	{
		get;
		set;
	}

	/// <summary>
	/// Returns the field itself, so edits by the caller change what this manager reads.
	/// </summary>
	public Dictionary<TagEnum, FuzzedInt> SpellInventory
	{
		get
		{
			return m_spellInventory;
		}
	}

	public Dictionary<TagEnum, FuzzedInt> SpellLevels
	{
		get
		{
			return m_spellLevels;
		}
	}

	/// <summary>
	/// Adds one to the count, creating the entry at 1 for a new key. It then records a
	/// spells_purchased lifetime stat, marks the troop manager dirty and flags the battle-prep
	/// window for refresh if it is open. Every call counts as one purchase.
	/// </summary>
	public void AddToSpellInventory(TagEnum name)
	{
		if (m_spellInventory.ContainsKey(name))
		{
			m_spellInventory[name].Add(ref spellCountCoefficients, 1);
		}
		else
		{
			m_spellInventory[name] = FuzzedInt.Create(ref spellCountCoefficients, 1);
		}
		QuestMgr.AddLifetimeStat(TagEnum.spells_purchased, 1);
		Main.GetInstance().troopMgr.SetDirty();
		if (WinMgr.GetInstance().IsBattlePrepWinActive())
		{
			WinMgr.GetInstance().battlePrep.isDirty = true;
		}
	}

	/// <summary>
	/// Overwrites the count. Unlike AddToSpellInventory, it records no stat and marks nothing
	/// dirty. A count of 0 leaves the key in place.
	/// </summary>
	public void SetSpell(TagEnum name, int count)
	{
		if (!m_spellInventory.ContainsKey(name))
		{
			m_spellInventory[name] = FuzzedInt.Create(ref spellCountCoefficients, count);
		}
		else
		{
			m_spellInventory[name].Set(ref spellCountCoefficients, count);
		}
	}

	/// <summary>
	/// Tests key presence only. A spell set to 0 through SetSpell still reports true, while
	/// RemoveSpell deletes keys that reach zero.
	/// </summary>
	public bool ContainSpell(TagEnum name)
	{
		return m_spellInventory.ContainsKey(name);
	}

	/// <summary>
	/// Checks only spells whose cooldown was started at least once, and stops at the first one
	/// still active.
	/// </summary>
	public bool AnyCooldownActive()
	{
		foreach (TagEnum key in m_cooldownTimers.Keys)
		{
			if (OnCooldown(key))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Entry point for a cast at a location. It passes no preselected target and castInstantly
	/// false, so all attacker checks and the delay scheduling of the private overload apply.
	/// </summary>
	public bool CastSpell(TagEnum spellGeneral, bool attack, TagEnum spellName, Vector3 targetLocation, bool ignoreCooldown, bool ignoreSpellPoint, bool passive)
	{
		bool succeeded = CastSpell(spellGeneral, attack, spellName, targetLocation, (EntityController)null, false, ignoreCooldown, ignoreSpellPoint, passive);
		return succeeded;
	}

	/// <summary>
	/// Non-hero spells always pass. Hero spells ask battleSpellMgr whether the point cost at the
	/// player's current level can be paid.
	/// </summary>
	public bool SpellPointEnough(TagEnum spellName)
	{
		if (isHeroSpell(spellName))
		{
			return Main.GetInstance().battleMgr.battleSpellMgr.canUseSpellPoint(GetSpellPoint(spellName));
		}
		return true;
	}

	/// <summary>
	/// The point cost comes from the level config at the player's level; for example, level 3 reads
	/// GetSpellLevel(3).spellPoint.
	/// </summary>
	public int GetSpellPoint(TagEnum spellName)
	{
		SpellConfig spell = SpellConfig.Get(spellName);
		int spellLevel = GetSpellLevel(spellName);
		SpellLevelConfig levelConfig = spell.GetSpellLevel(spellLevel);
		return levelConfig.spellPoint;
	}

	private bool checkSpellPointEnough(TagEnum spell, bool ignoreSpellPoint)
	{
		return ignoreSpellPoint || SpellPointEnough(spell);
	}

	/// <summary>
	/// Passes when no general is given. Otherwise the general's active troop must exist and the
	/// target must lie within the inclusive ring from minRadius to maxRadius around it. With min 2
	/// and max 6, a distance of 6 passes, 6.1 fails, and a missing troop fails.
	/// </summary>
	public bool checkSpellHeroPosition(TagEnum general, Vector3 targetLocation, TagEnum spellName)
	{
		if (general == TagEnum.NULL)
		{
			return true;
		}
		SpellConfig spell = SpellConfig.Get(spellName);
		int spellLevel = instance.GetSpellLevel(spellName);
		SpellLevelConfig levelConfig = spell.GetSpellLevel(spellLevel);
		int maxRadius = levelConfig.maxRadius;
		int minRadius = levelConfig.minRadius;
		EntityController activeTroopType = Main.GetInstance().battleMgr.GetActiveTroopType(general, true);
        if (activeTroopType != (EntityController)null)
		{
			float distance = Vector3.Distance(activeTroopType.isobody.position, targetLocation);

			if (distance >= (float)minRadius && distance <= (float)maxRadius)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs as two passes when the spell has an effectDelay. The first pass, with castInstantly
	/// false, validates, plays particles, schedules a second call with castInstantly true and
	/// returns true. The second pass skips validation and particles and applies the effects. With
	/// no delay, a single pass does both. Apart from the scheduling pass, the result is true only
	/// when at least one effect reports applied.
	/// </summary>
	private bool CastSpell(TagEnum spellGeneral, bool attacker, TagEnum spellName, Vector3 targetLocation, EntityController target, bool castInstantly, bool ignoreCooldown, bool ignoreSpellPoint, bool passive)
	{
		SpellConfig spell = SpellConfig.Get(spellName);
		// Defender casts read the level from the defender model; attacker casts read this
		// manager's own levels.
		int spellLevel = attacker ? GetSpellLevel(spellName) : GetDefenderSpellLevel(spellName);
		// Only active attacker casts on a first pass are validated. Defenders, passives, testing
		// mode and delayed second passes skip every check here.
		if (!testing && attacker && !passive && !castInstantly)
		{
			if (!checkSpellPointEnough(spellName, ignoreSpellPoint))
			{
				return false;
			}
			if (OnCooldown(spellName) && !ignoreCooldown)
			{
				return false;
			}
			// An invalid location fails the cast. The on-screen message is suppressed during
			// replay, but the cast still returns false.
			if (Util.CanCastSpell(targetLocation) != Util.TroopDropResult.CanPlace)
			{
				if (!Main.GetInstance().IsInReplay())
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_cast_location"));
				}
				return false;
			}
			if (!checkSpellHeroPosition(spellGeneral, targetLocation, spellName))
			{
				return false;
			}
		}
		if (!passive)
		{
			// Single-target spells (radius 1 or less) with no target pick the nearest valid entity
			// through GetValidTarget.
			if (spell.radius <= 1 && target == (EntityController)null)
			{
				target = GetValidTarget(targetLocation, spell);
				// When no entity is found, the cast fails unless the spell may target bare ground.
				// In that case target stays null and the effects work from targetLocation.
				if (target == (EntityController)null && !spell.canTargetLocation)
				{
					return false;
				}
			}
			else if (attacker && spell.radius > 1 && !castInstantly && !HasValidTargets(targetLocation, spell, attacker))
			{
				// Area spells cast by the attacker on a first pass fail when HasValidTargets finds
				// nothing the effects could reach. Defender casts and second passes skip this.
				return false;
			}
		}
		// Particles play only on the first pass, so a delayed spell shows its visual at cast time.
		// A level's particleNameOverride takes precedence over the spell's particleName.
		if (!castInstantly)
		{
			SpellLevelConfig levelConfig = spell.GetSpellLevel(spellLevel);
			if (levelConfig != null && levelConfig.particleNameOverride != TagEnum.NULL)
			{
				ParticleEffectsMgr.instance.Play(levelConfig.particleNameOverride, IsoTransform.iso2Screen(targetLocation), spell.radius, -1, null);
			}
			else if (spell.particleName != TagEnum.NULL)
			{
				ParticleEffectsMgr.instance.Play(spell.particleName, IsoTransform.iso2Screen(targetLocation), spell.radius, -1, null);
			}
		}
		if (spell.effectDelay > 0.0 && !castInstantly)
		{
			// The scheduled call carries the target chosen on this pass, which may have come from
			// GetValidTarget. Its ignore flags are false, but they are never read when
			// castInstantly is true.
			Util.WaitSecondsDeterministic((float)spell.effectDelay, delegate
			{
				CastSpell(spellGeneral, attacker, spellName, targetLocation, target, true, false, false, passive);
			});
			// The cooldown starts when the delayed cast is scheduled, because the later pass with
			// castInstantly true never starts one.
			if (!testing && attacker && getSpellCoolDownTime(spellName) > 0.0 && !OnCooldown(spellName) && !ignoreCooldown && !passive)
			{
				StartCooldown(spellName);
			}
			return true;
		}
		bool anyApplied = false;
		foreach (SpellEffectConfig effect in spell.GetSpellLevel(spellLevel).effects)
		{
			bool applied = false;
			float scaledAmount;
			if (attacker)
			{
				// Tech damage scales by percent. An amount of 100 with a stat of 25 gives 100 ×
				// 125 / 100 = 125, and a stat of -100 gives 0.
				scaledAmount = effect.amount * ((100f + (float)Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE)) / 100f);
			}
			else
			{
				scaledAmount = effect.amount * ((100f + (float)Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE)) / 100f);
			}
			// When the persistence-error flag is on and the attacker's tech damage exceeds the
			// threshold in magnitude, a retry popup that soft-resets is shown. The error state is
			// set and an analytics error is logged, and the effect is still applied afterwards.
			if (GlobalVars.TechDamagePersistenceError && Math.Abs(Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE)) > GlobalVars.TechDamagePersistenceErrorThreshold)
			{
				WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
				GlobalVars.inPersistenceError = true;
				Analytics.GetEvent<ErrorEvent>().Error("tech_tactic_damage_error", "CastSpell", "tech tactic damage was too high");
			}
			// Percent bonus applied to effect durations; perpetual_rally adds the rally duration
			// stat on top.
			int durationBonus;
			if (attacker)
			{
				durationBonus = Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_TACTIC_DURATION);
			}
			else
			{
				durationBonus = Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.TECH_TACTIC_DURATION);
			}
			if (spellName == TagEnum.perpetual_rally)
			{
				if (attacker)
				{
					durationBonus += Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_RALLY_DURATION);
				}
				else
				{
					durationBonus += Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.TECH_RALLY_DURATION);
				}
			}
			// Durations scale effect.amount by the bonus; an amount of 10 with a bonus of 20 gives
			// 12.
			float duration = effect.amount * ((100f + (float)durationBonus) / 100f);
			float num3 = spell.radius;
			string type = effect.type;
			switch (type)
			{
			// With a target, only that entity is hit, and town halls take the effect's multiplier.
			// Without a target, area damage is dealt around targetLocation.
			case "damage":
				if (target != (EntityController)null)
				{
					if (target.HasTag(TagEnum.town_hall))
					{
						scaledAmount *= effect.townhallDamageMultiplier;
					}
					if (attacker)
					{
						target.ApplyAttackDamage(scaledAmount, Main.GetInstance().battleMgr.GetAttackerModel());
					}
					else
					{
						target.ApplyAttack_Defender(scaledAmount);
					}
				}
				else if (attacker)
				{
					Util.DoAoeDamage(spell.name, scaledAmount, spell.radius, targetLocation, Main.GetInstance().battleMgr.GetAttackerModel());
				}
				else
				{
					Util.DoAoeDamage_Defender(scaledAmount, spell.radius, targetLocation);
				}
				applied = true;
				break;
			case "heal":
				if (attacker)
				{
					Util.DoAoeHeal(spell.name, scaledAmount, spell.radius, targetLocation);
				}
				else
				{
					Util.DoAoeHeal_Defender(scaledAmount, spell.radius, targetLocation);
				}
				applied = true;
				break;
			// Loops while i is below effect.amount as a float, so an amount of 2.5 summons 3
			// units. Marker-type troops are built and added to the simulation directly. Otherwise
			// attackers queue a TroopRequest and defenders spawn a defender troop.
			case "summon":
				for (int i = 0; i < effect.amount; i++)
				{
					if (effect.targetType == TagEnum.spell_marker)
					{
						EntityController entityController;
						if (attacker)
						{
							entityController = GameObjectFactory.CreateEntityByConfig(effect.troopType, Main.GetInstance().pm);
						}
						else
						{
							entityController = GameObjectFactory.CreateEntityByConfig(effect.troopType, Main.GetInstance().battleMgr.GetDefenderModel());
						}
						// With a target and a general, the marker starts at the general and
						// carries the target. For a ground-targeted single-target spell with a
						// general, it carries the location instead. Otherwise it sits at
						// targetLocation with no target.
						if (target != (EntityController)null && spellGeneral != TagEnum.NULL)
						{
							entityController.SetArmyInfo(effect.summonedTroopKeys, effect.summonedTroopAmounts, effect.summonedTroopLevels, attacker, target);
							entityController.SetPosition(Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker).isobody.position);
						}
						else if (target == (EntityController)null && spell.radius <= 1 && spell.canTargetLocation && spellGeneral != TagEnum.NULL)
						{
							entityController.SetArmyInfo(effect.summonedTroopKeys, effect.summonedTroopAmounts, effect.summonedTroopLevels, attacker, targetLocation);
							entityController.SetPosition(Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker).isobody.position);
						}
						else
						{
							entityController.SetArmyInfo(effect.summonedTroopKeys, effect.summonedTroopAmounts, effect.summonedTroopLevels, attacker, null);
							entityController.SetPosition(targetLocation);
						}
						Main.GetInstance().AddToSimulation(entityController);
						continue;
					}
					List<Equipment> equipmentList = null;
					int upgradeLevel = 0;
					// The troop model takes its stage and equipment from the player's hero for
					// effect.troopType, plus the troop's configured upgrade level.
					Main.GetInstance().pm.GetHero().GetStageAndEquipment(effect.troopType, ref upgradeLevel, ref equipmentList);
					TroopModel model = new TroopModel(effect.troopType, TroopConfig.GetUpgradeLevel(effect.troopType), Main.GetInstance().pm.GetNation(), 1, upgradeLevel, equipmentList);
					Vector3 anchor = targetLocation;
					// The spawn anchor becomes the general's position when a general is given and
					// there is either a target or the spell can target ground; otherwise it stays
					// at targetLocation.
					if (target != (EntityController)null || (target == (EntityController)null && spell.canTargetLocation))
					{
						if (spellGeneral != TagEnum.NULL)
						{
							anchor = Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker).isobody.position;
						}
					}
					// Spawns jitter up to one unit on x and y while keeping z; an anchor at (10,
					// 5) spawns between 9 and 11 on x and 4 and 6 on y.
					float x = Util.RandomFloatBetween(anchor.x - 1f, anchor.x + 1f);
					float y = Util.RandomFloatBetween(anchor.y - 1f, anchor.y + 1f);
					Vector3 spawnPosition = new Vector3(x, y, anchor.z);
					if (attacker)
					{
						// Attacker summons go through the troop request queue. They chase the
						// target when both a target and a general exist, or move to the location
						// for ground-targeted single-target spells cast from a general.
						TroopRequest troopRequest = new TroopRequest(model, spawnPosition, false, spellName);
						if (target != (EntityController)null && spellGeneral != TagEnum.NULL)
						{
							troopRequest.target = target;
						}
						if (target == (EntityController)null && spell.radius <= 1 && spell.canTargetLocation && spellGeneral != TagEnum.NULL)
						{
							troopRequest.moveLocation = true;
							troopRequest.targetLocation = targetLocation;
						}
						Main.GetInstance().QueueTroopRequest(troopRequest);
					}
					else
					{
						// Defender summons take their level and nation from the defender model and
						// are switched to attack and defense mode. They are placed at the jittered
						// spawn when they have a target or location to pursue, otherwise at
						// targetLocation. RecordDefenderCreation counts each one.
						EntityController defenderTroop = GameObjectFactory.CreateEntityByConfig(effect.troopType, Main.GetInstance().battleMgr.GetDefenderModel());
						defenderTroop.SetLevel(Main.GetInstance().battleMgr.GetDefenderModel().GetTroopLevel(effect.troopType));
						defenderTroop.OverrideNation(Main.GetInstance().battleMgr.GetDefenderModel().GetNation());
						defenderTroop.SetAttackMode(true);
						defenderTroop.SwitchToDefense();
						if (target != (EntityController)null && spellGeneral != TagEnum.NULL)
						{
							defenderTroop.ForcePosition(spawnPosition);
							defenderTroop.SetAttackTarget(target);
						}
						else if (target == (EntityController)null && spell.radius <= 1 && spell.canTargetLocation)
						{
							defenderTroop.ForcePosition(spawnPosition);
							defenderTroop.SetTargetLocation(targetLocation);
						}
						else
						{
							defenderTroop.ForcePosition(targetLocation);
						}
						Main.GetInstance().AddToSimulation(defenderTroop);
						Main.GetInstance().battleMgr.RecordDefenderCreation();
					}
				}
				applied = true;
				break;
			case "spell_marker":
			{
				// The marker is always created with the player's model. Its duration scales
				// effect.duration by TECH_TACTIC_DURATION, read from the player model for
				// attackers and from the defender model otherwise. The scaled amount is truncated
				// when passed, so 37.5 becomes 37. With follow set and the general present, the
				// marker is attached to the general.
				EntityController marker = GameObjectFactory.CreateEntityByConfig(TagEnum.spell_marker, Main.GetInstance().pm);
				float markerDuration;
				if (attacker)
				{
					markerDuration = effect.duration * ((100f + (float)Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
				}
				else
				{
					markerDuration = effect.duration * ((100f + (float)Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
				}
				if (effect.follow && Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker) != null)
				{
					marker.InitMarker(effect.markerType, (int)scaledAmount, markerDuration, effect.pulse, spell.radius, attacker, Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker));
				}
				else
				{
					marker.InitMarker(effect.markerType, (int)scaledAmount, markerDuration, effect.pulse, spell.radius, attacker, null);
				}
				// The first SetPosition is overwritten by the next line; it is skipped when the
				// general is not present.
				EntityController general = Main.GetInstance().battleMgr.GetActiveTroopType(spellGeneral, attacker);
				if (general != null)
				{
					marker.SetPosition(general.isobody.position);
				}
				marker.SetPosition(targetLocation);
				Main.GetInstance().AddToSimulation(marker);
				applied = true;
				num3 = markerDuration;
				break;
			}
			// For this and the following area effects, applied is whatever the utility call
			// returns, so the cast only counts as successful when something was affected.
			case "invulnerable":
				if (attacker)
				{
					applied = Util.DoAoeInvulnerable(spell.radius, targetLocation, effect.targetType, duration);
				}
				else
				{
					applied = Util.DoAoeInvulnerable_Defender(spell.radius, targetLocation, effect.targetType, duration);
				}
				break;
			case "protection":
				if (attacker)
				{
					applied = Util.DoAoeProtection(spell.radius, targetLocation, effect.targetType, duration, effect.damageBonus);
				}
				else
				{
					applied = Util.DoAoeProtection_Defender(spell.radius, targetLocation, effect.targetType, duration, effect.damageBonus);
				}
				break;
			case "empower":
				if (attacker)
				{
					applied = Util.DoAoeEmpower(spell.radius, targetLocation, effect.targetType, duration, effect.attackSpeedBonus, effect.damageBonus);
				}
				else
				{
					applied = Util.DoAoeEmpower_Defender(spell.radius, targetLocation, effect.targetType, duration, effect.attackSpeedBonus, effect.damageBonus);
				}
				break;
			case "convert":
			{
				// The effect amount is raised by CONVERT_BONUS; an amount of 3 with a bonus of 2
				// converts with 5. The attacker's bonus comes from m_pm. The defender always aims
				// at player_troop rather than effect.targetType.
				int convertBonus = 0;
				if (attacker)
				{
					convertBonus += m_pm.GetTotalStat(TagEnum.CONVERT_BONUS);
				}
				else
				{
					convertBonus += Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.CONVERT_BONUS);
				}
				if (attacker)
				{
					applied = Util.DoAoeConvert(spell.radius, targetLocation, effect.targetType, effect.amount + convertBonus, effect.attackSpeedBonus, effect.damageBonus);
				}
				else
				{
					applied = Util.DoAoeConvert_Defender(spell.radius, targetLocation, TagEnum.player_troop, effect.amount + convertBonus, effect.attackSpeedBonus, effect.damageBonus);
				}
				break;
			}
			case "speed_boost":
				// Uses effect.radius rather than spell.radius for the area.
				if (attacker)
				{
					applied = Util.DoAoeQuickMarch(effect.radius, targetLocation, effect.targetType, duration, effect.speedBonus);
				}
				else
				{
					applied = Util.DoAoeQuickMarch_Defender(effect.radius, targetLocation, effect.targetType, duration, effect.speedBonus);
				}
				num3 = (float)effect.radius;
				break;
			case "lockdown":
				if (attacker)
				{
					// Uses the spell's targetType rather than the effect's.
					applied = Util.DoAoeLockdown(spell.radius, targetLocation, spell.targetType, duration);
				}
				else
				{
					applied = Util.DoAoeLockdown_Defender(spell.radius, targetLocation, spell.targetType, duration);
				}
				break;
			case "halt_defender_production":
				// The same call is made for attackers and defenders.
				applied = Util.DoAoeHaltDefenderProduction(spell.radius, targetLocation, spell.targetType, duration);
				break;
			case "target":
				// Redirects troops within effect.radius toward the chosen entity when there is
				// one, otherwise toward targetLocation.
				if (target != (EntityController)null)
				{
					if (attacker)
					{
						applied = Util.DoSetTroopsTarget(target, (float)effect.radius, effect.targetType);
					}
					else
					{
						applied = Util.DoSetTroopsTarget_Defender(target, (float)effect.radius, effect.targetType);
					}
				}
				else if (attacker)
				{
					applied = Util.DoSetTroopsTarget(targetLocation, (float)effect.radius, effect.targetType);
				}
				else
				{
					applied = Util.DoSetTroopsTarget_Defender(targetLocation, (float)effect.radius, effect.targetType);
				}
				num3 = (float)effect.radius;
				break;
			case "volley":
				applied = Util.DoVolleyTarget(target, effect.radius, effect.targetType);
				num3 = (float)effect.radius;
				break;
			case "combat_tactic":
				if (attacker)
				{
					applied = Util.DoSetTroopsPeference(targetLocation, effect.targetType, effect.radius);
				}
				else
				{
					applied = Util.DoSetTroopsPeference_Defender(targetLocation, effect.targetType, effect.radius);
				}
				num3 = (float)effect.radius;
				break;
			}
			// anyApplied latches true once any effect succeeds; later effects failing do not clear it.
			if (!anyApplied)
			{
				anyApplied = applied;
			}
		}
		// After any success: the screen shakes if configured, the battle and player model are told
		// about the cast, and spells_cast is counted for non-combat-tactic spells outside replay.
		// The cooldown starts for undelayed active attacker casts, and the spell-point display is
		// refreshed.
		if (anyApplied)
		{
			if (spell.screenShake)
			{
				Camera.main.gameObject.GetComponent<CameraShake>().Shake();
			}
			Main.GetInstance().battleMgr.OnSpellDeployed(spellName, spellLevel);
			Main.GetInstance().pm.OnSpellCast(spellName);
			if (!SpellConfig.Get(spellName).combatTactic && !Main.GetInstance().IsInReplay())
			{
				QuestMgr.AddLifetimeStat(TagEnum.spells_cast, 1);
			}
			// Cannot fire on the second pass of a delayed cast, since castInstantly is true there;
			// the scheduling pass already started the cooldown.
			if (!testing && !castInstantly && getSpellCoolDownTime(spellName) > 0.0 && !OnCooldown(spellName) && !ignoreCooldown && !passive)
			{
				StartCooldown(spellName);
			}
			int spellPoint = Main.GetInstance().battleMgr.battleSpellMgr.SpellPoint;
			WinMgr.GetInstance().battleWin.battleSpellPointWin.UpdateSpellPoint(spellPoint);
		}
		return anyApplied;
	}

	public void ClearSpellInventory()
	{
		m_spellInventory.Clear();
	}

	public void ClearSpellLevels()
	{
		m_spellLevels.Clear();
	}

	/// <summary>
	/// The recorded wait, less the TECH_RALLY_COOLDOWN stat for perpetual_rally only; a wait of 30
	/// with a stat of 5 gives 25. Throws KeyNotFoundException if StartCooldown never ran for this
	/// spell.
	/// </summary>
	public double CooldownMaxTime(TagEnum spellName)
	{
		double rallyReduction = 0.0;
		if (spellName == TagEnum.perpetual_rally)
		{
			rallyReduction = Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_RALLY_COOLDOWN);
		}
		return m_cooldownWaitTimers[spellName] - rallyReduction;
	}

	/// <summary>
	/// Start plus adjusted wait, minus the current battle time. A start of 40, a wait of 25 and a
	/// timer of 50 leave 15. The value goes negative once the cooldown expires and is not clamped.
	/// </summary>
	public double CooldownRemaining(TagEnum spellName)
	{
		double rallyReduction = 0.0;
		if (spellName == TagEnum.perpetual_rally)
		{
			rallyReduction = Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_RALLY_COOLDOWN);
		}
		double cooldownWait = m_cooldownWaitTimers[spellName] - rallyReduction;
		return GetCooldownStart(spellName) + cooldownWait - Main.GetInstance().battleMgr.GetBattleTimer();
	}

	/// <summary>
	/// Saving is skipped during replay.
	/// </summary>
	public void ForceSave()
	{
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().SavePlayerModel();
		}
	}

	public int GetBuildCostAmount(TagEnum spellName)
	{
		return SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName)).buildCostAmount;
	}

	public TagEnum GetBuildCostKey(TagEnum spellName)
	{
		return SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName)).buildCostKey;
	}

	/// <summary>
	/// The first event_boost_tactics entity, if any, cuts build time by its boost clamped to 0–100
	/// percent. 600 seconds with a 25 boost gives 450, and a boost of 150 clamps to 100, giving 0.
	/// </summary>
	public double GetBuildTime(TagEnum spellName)
	{
		double buildTime = SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName)).buildTime;
		EntityController entityController = Main.GetInstance().tagQuery.GetOne(TagEnum.event_boost_tactics);
		if (entityController != (EntityController)null)
		{
			int boostPercent = Mathf.Clamp(entityController.GetBoostAmount(TagEnum.event_boost_tactics, TagEnum.NULL), 0, 100);
			return buildTime * ((100.0 - boostPercent) / 100.0);
		}
		return buildTime;
	}

	/// <summary>
	/// Returns 0 for a spell whose cooldown never started.
	/// </summary>
	private double GetCooldownStart(TagEnum spellName)
	{
		if (m_cooldownTimers.ContainsKey(spellName))
		{
			return m_cooldownTimers[spellName];
		}
		return 0.0;
	}

	/// <summary>
	/// Localized level prefix followed by the level; missing levels show as 1.
	/// </summary>
	public string GetDisplayLevel(TagEnum name)
	{
		return Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + GetSpellLevel(name);
	}

	public string GetDisplayName(TagEnum name)
	{
		return SpellConfig.Get(name).GetDisplayName();
	}

	public bool isHeroSpell(TagEnum name)
	{
		return SpellConfig.Get(name).isHeroSpell;
	}

	/// <summary>
	/// Returns an empty dictionary and logs an error on every call.
	/// </summary>
	public object GetSaveData()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		DBG.Log("Shouldn't be calling this anymore", DBG.LogSeverity.ERROR);
		return saveData;
	}

	/// <summary>
	/// Returns 0 for spells not in the inventory.
	/// </summary>
	public int GetSpellCount(TagEnum key)
	{
		if (m_spellInventory.ContainsKey(key))
		{
			return m_spellInventory[key].Get(ref spellCountCoefficients);
		}
		return 0;
	}

	/// <summary>
	/// Both a missing key and a stored 0 yield level 1.
	/// </summary>
	public int GetSpellLevel(TagEnum spell)
	{
		if (m_spellLevels.ContainsKey(spell))
		{
			int storedLevel = m_spellLevels[spell].Get(ref spellLevelCoefficients);
			return (storedLevel == 0) ? 1 : storedLevel;
		}
		return 1;
	}

	/// <summary>
	/// Missing keys yield 1, but unlike GetSpellLevel, a stored 0 is returned as 0.
	/// </summary>
	public int GetDefenderSpellLevel(TagEnum spell)
	{
		if (Main.GetInstance().battleMgr.GetDefenderModel().SpellLevels.ContainsKey(spell))
		{
			return Main.GetInstance().battleMgr.GetDefenderModel().SpellLevels[spell].Get(ref spellLevelCoefficients);
		}
		return 1;
	}

	/// <summary>
	/// Skips capExempt spells. Hero spells are included here, unlike in HasSpells.
	/// </summary>
	public int GetTotalSpellCount()
	{
		int total = 0;
		foreach (TagEnum key in m_spellInventory.Keys)
		{
			if (!SpellConfig.Get(key).capExempt)
			{
				total += m_spellInventory[key].Get(ref spellCountCoefficients);
			}
		}
		return total;
	}

	/// <summary>
	/// Cost of the next level; a spell at level 2 of 5 reads level 3's upgradeCostAmount. Returns 0
	/// at max level.
	/// </summary>
	public int GetUpgradeCostAmount(TagEnum spellName)
	{
		if (GetSpellLevel(spellName) < SpellConfig.Get(spellName).GetMaxLevel())
		{
			return SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName) + 1).upgradeCostAmount;
		}
		return 0;
	}

	public TagEnum GetUpgradeCostKey(TagEnum spellName)
	{
		if (GetSpellLevel(spellName) < SpellConfig.Get(spellName).GetMaxLevel())
		{
			return SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName) + 1).upgradeCostKey;
		}
		return TagEnum.NULL;
	}

	public double GetUpgradeTime(TagEnum spellName)
	{
		if (GetSpellLevel(spellName) < SpellConfig.Get(spellName).GetMaxLevel())
		{
			return SpellConfig.Get(spellName).GetSpellLevel(GetSpellLevel(spellName) + 1).upgradeTime;
		}
		return 0.0;
	}

	/// <summary>
	/// Returns the entity nearest to targetLocation among those within spell.radius of its world
	/// position that are attackable and not tagged no_target or player_troop, or that are walls.
	/// When the spell has a targetType, candidates must also carry that tag. Returns null when
	/// nothing qualifies.
	/// </summary>
	private EntityController GetValidTarget(Vector3 targetLocation, SpellConfig spell)
	{
		Vector3 worldCoordinatesOfPosition = Util.GetWorldCoordinatesOfPosition(targetLocation);
		IList<EntityController> allInAreaOfType = Main.GetInstance().GetWorld().GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.NULL);
		Main.GetInstance().GetWorld().ReleaseLastList();
		EntityController result = null;
		float nearestDistance = float.MaxValue;
		foreach (EntityController candidate in allInAreaOfType)
		{
			bool attackable = candidate.CanBeAttacked(null) && candidate.GetTagComponent().HasTag(TagEnum.attackable);
			bool excluded = candidate.GetTagComponent().HasTag(TagEnum.no_target) || candidate.GetTagComponent().HasTag(TagEnum.player_troop);
			bool isWall = candidate.GetTagComponent().HasTag(TagEnum.wall);
			if ((attackable && !excluded) || isWall)
			{
				float distance = 0f;
				distance = Vector3.Distance(candidate.isobody.position, targetLocation);
				if (spell.targetType != TagEnum.NULL)
				{
					if (candidate.GetTagComponent().HasTag(spell.targetType) && distance < nearestDistance)
					{
						result = candidate;
						nearestDistance = distance;
					}
				}
				else if (distance < nearestDistance)
				{
					result = candidate;
					nearestDistance = distance;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// True when any event_boost_tactics entity exists, whereas GetBuildTime uses only the first
	/// one found.
	/// </summary>
	public bool HasBuildTimeBoost()
	{
        return Main.GetInstance().tagQuery.Get(TagEnum.event_boost_tactics).Count > 0;
   
    }

	/// <summary>
	/// Walks the effects of the spell at the player's level in order and returns true at the first
	/// effect that finds something to act on. Effects that find nothing fall through to the next
	/// one, and unlisted types are ignored. Returns false when the level is missing or no effect
	/// succeeds. A summon effect returns its placement result at once, ending the walk.
	/// </summary>
	public bool HasValidTargets(Vector3 targetLocation, SpellConfig spell, bool attacker)
	{
		int spellLevel = GetSpellLevel(spell.name);
		Vector3 worldCoordinatesOfPosition = Util.GetWorldCoordinatesOfPosition(targetLocation);
		World world = Main.GetInstance().GetWorld();
		if (spell.GetSpellLevel(spellLevel) == null)
		{
			DBG.Log("Spell level " + spellLevel + " not present in spell " + spell.name, DBG.LogSeverity.ERROR);
			return false;
		}
		foreach (SpellEffectConfig effect in spell.GetSpellLevel(spellLevel).effects)
		{
			string type = effect.type;
			switch (type)
			{
			case "damage":
			{
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.NULL);
				foreach (EntityController unit in allInAreaOfType)
				{
					// The attacker needs a living unit that is not a player troop and can be
					// attacked; the defender needs a living player troop.
					if ((attacker && !unit.GetTagComponent().HasTag(TagEnum.player_troop) && unit.CanBeAttacked(null)) || (!attacker && unit.GetTagComponent().HasTag(TagEnum.player_troop)))
					{
						if (!unit.IsDead())
						{
							world.ReleaseLastList();
							return true;
						}
					}
				}
				world.ReleaseLastList();
				break;
			}
			case "heal":
			case "invulnerable":
			case "empower":
			case "speed_boost":
			case "protection":
			{
				// Friendly units are checked: player troops for the attacker, defenders for the
				// defender. Air units do not count.
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, (!attacker) ? TagEnum.defender : TagEnum.player_troop);
				if (allInAreaOfType.Count > 0)
				{
					foreach (EntityController unit in allInAreaOfType)
					{
						if (!unit.IsAirUnit())
						{
							world.ReleaseLastList();
							return true;
						}
					}
				}
				world.ReleaseLastList();
				break;
			}
			case "convert":
			{
				// Any enemy unit in the area is enough: defenders for the attacker, player troops
				// for the defender.
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, (!attacker) ? TagEnum.player_troop : TagEnum.defender);
				if (allInAreaOfType.Count <= 0)
				{
					world.ReleaseLastList();
				}
				else
				{
					world.ReleaseLastList();
					return true;
				}
				break;
			}
			case "lockdown":
			{
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.NULL);
				foreach (EntityController unit in allInAreaOfType)
				{
					if (!unit.IsDead() && unit.CanBeLockDowned())
					{
						if (attacker && (unit.HasTag(TagEnum.building) || unit.HasTag(TagEnum.defender)))
						{
							world.ReleaseLastList();
							return true;
						}
						if (!attacker && unit.HasTag(TagEnum.player_troop))
						{
							world.ReleaseLastList();
							return true;
						}
					}
				}
				// Any defender in the area also counts, even one that failed the lockdown filter
				// above.
				IList<EntityController> defendersInArea = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.defender);
				if (defendersInArea.Count > 0)
				{
					return true;
				}
				world.ReleaseLastList();
				break;
			}
			case "halt_defender_production":
			{
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.building);
				foreach (EntityController unit in allInAreaOfType)
				{
					if (!unit.IsDead() && unit.CanBeLockDowned() && unit.HasTag(TagEnum.disabled_by_blitzkrieg))
					{
						return true;
					}
				}
				break;
			}
			case "volley":
			{
				IList<EntityController> allInAreaOfType = world.GetAllInAreaOfType((int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, spell.radius, TagEnum.building);
				foreach (EntityController unit in allInAreaOfType)
				{
					if (!unit.IsDead() && unit.HasTag(TagEnum.attackable))
					{
						world.ReleaseLastList();
						return true;
					}
				}
				world.ReleaseLastList();
				break;
			}
			case "summon":
			{
				// A no-troop-zone result pulses the zone display before the check fails.
				Util.TroopDropResult troopDropResult = Util.CanPlaceTroops(targetLocation, false);
				if (troopDropResult == Util.TroopDropResult.NoTroopZone)
				{
					Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
				}
				return troopDropResult == Util.TroopDropResult.CanPlace;
			}
			case "target":
			case "charge":
			case "spell_marker":
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Must run before any other use, since the cooldown dictionaries are only created here. Reset
	/// clears them and so relies on this having run.
	/// </summary>
	public void Init(PlayerModel pm)
	{
		m_pm = pm;
		m_spellInventory = pm.SpellInventory;
		m_spellLevels = pm.SpellLevels;
		m_cooldownTimers = new Dictionary<TagEnum, double>(TagEnumComparer.Instance);
		m_cooldownWaitTimers = new Dictionary<TagEnum, double>(TagEnumComparer.Instance);
	}

	public bool IsMaxLevel(TagEnum spellName)
	{
		return GetSpellLevel(spellName) >= SpellConfig.Get(spellName).GetMaxLevel();
	}

	/// <summary>
	/// Loading is delegated to the bound player model.
	/// </summary>
	public void LoadObject(object data)
	{
		m_pm.LoadSpellData(data);
	}

	/// <summary>
	/// Active while start plus adjusted wait exceeds the battle timer. A start of 40 with a wait of
	/// 25 stays on cooldown until the timer reaches 65, and 65 itself is off cooldown.
	/// </summary>
	public bool OnCooldown(TagEnum spellName)
	{
		if (m_cooldownTimers.ContainsKey(spellName))
		{
			double rallyReduction = 0.0;
			if (spellName == TagEnum.perpetual_rally)
			{
				rallyReduction = Main.GetInstance().battleMgr.GetAttackerModel().GetTotalStat(TagEnum.TECH_RALLY_COOLDOWN);
			}
			double cooldownWait = m_cooldownWaitTimers[spellName] - rallyReduction;
			return GetCooldownStart(spellName) + cooldownWait > Main.GetInstance().battleMgr.GetBattleTimer();
		}
		return false;
	}

	/// <summary>
	/// Removes one from the count and deletes the key once it reaches zero. A missing key or a zero
	/// count changes nothing and leaves IsDirty alone.
	/// </summary>
	public void RemoveSpell(TagEnum name)
	{
		if (m_spellInventory.ContainsKey(name) && m_spellInventory[name].Get(ref spellCountCoefficients) != 0)
		{
			m_spellInventory[name].Remove(ref spellCountCoefficients, 1);
			if (m_spellInventory[name].Get(ref spellCountCoefficients) == 0)
			{
				m_spellInventory.Remove(name);
			}
			IsDirty = true;
		}
	}

	/// <summary>
	/// Rebinds to a new model and drops every cooldown. Spell counts and levels are taken fresh
	/// from the model.
	/// </summary>
	public void Reset(PlayerModel pm)
	{
		m_pm = pm;
		m_spellInventory = pm.SpellInventory;
		m_spellLevels = pm.SpellLevels;
		m_cooldownTimers.Clear();
		m_cooldownWaitTimers.Clear();
	}

	public void ResetCooldownTimers()
	{
		m_cooldownTimers.Clear();
		m_cooldownWaitTimers.Clear();
	}

	public void ResetSpells()
	{
		ClearSpellInventory();
		ClearSpellLevels();
	}

	/// <summary>
	/// Stores the level as given, with no bounds check against the spell's maximum.
	/// </summary>
	public void SetSpellLevel(TagEnum spell, int level)
	{
		if (m_spellLevels.ContainsKey(spell))
		{
			m_spellLevels[spell].Set(ref spellLevelCoefficients, level);
		}
		else
		{
			m_spellLevels[spell] = FuzzedInt.Create(ref spellLevelCoefficients, level);
		}
	}

	public void RemoveSpellLevel(TagEnum spell)
	{
		if (m_spellLevels.ContainsKey(spell))
		{
			m_spellLevels.Remove(spell);
		}
	}

	/// <summary>
	/// Records the current battle time as the start. startTime true uses the level's
	/// coolDownStartTime instead of its coolDownTime as the wait.
	/// </summary>
	public void StartCooldown(TagEnum spellName, bool startTime = false)
	{
		m_cooldownTimers[spellName] = Main.GetInstance().battleMgr.GetBattleTimer();
		m_cooldownWaitTimers[spellName] = getSpellCoolDownTime(spellName, startTime);
	}

	/// <summary>
	/// Subtracts the player's TECH_GENERAL_COLDDOWN_REDUCE from the configured time at the player's
	/// level; 30 with a reduction of 4 gives 26.
	/// </summary>
	public double getSpellCoolDownTime(TagEnum spellName, bool startTime = false)
	{
		float cooldownReduction = 0f;
		cooldownReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_GENERAL_COLDDOWN_REDUCE);
		SpellConfig spell = SpellConfig.Get(spellName);
		int spellLevel = GetSpellLevel(spellName);
		SpellLevelConfig levelConfig = spell.GetSpellLevel(spellLevel);
		return ((!startTime) ? levelConfig.coolDownTime : levelConfig.coolDownStartTime) - (double)cooldownReduction;
	}

	/// <summary>
	/// A missing entry reads as level 1, so it is created at 2. Existing entries go up by one only
	/// while the result stays at or below the max; a spell stored at 3 of max 3 is unchanged.
	/// </summary>
	public void UpgradeSpell(TagEnum spell)
	{
		if (m_spellLevels.ContainsKey(spell))
		{
			if (m_spellLevels[spell].Get(ref spellLevelCoefficients) + 1 <= SpellConfig.Get(spell).GetMaxLevel())
			{
				m_spellLevels[spell].Add(ref spellLevelCoefficients, 1);
			}
		}
		else
		{
			m_spellLevels[spell] = FuzzedInt.Create(ref spellLevelCoefficients, 2);
		}
	}

	/// <summary>
	/// Cast parameters with the position split into two floats. ToString lists side, general,
	/// spell, position, active or passive, and the current battle time.
	/// </summary>
	public class CastSpellConfig
	{
		public float posX;
		public float posY;
		public TagEnum spellToCast;
		public bool attacker;
		public TagEnum spellFromGeneral;
		public bool ignoreCooldown;
		public bool ignoreSpellPoint;
		public bool passive;

		public override string ToString()
		{
			return string.Format("{0} {1} Cast spell {2} at {3} is a {4} spell [{5}]", attacker ? "Attack" : "Defender", (spellFromGeneral == TagEnum.NULL) ? string.Empty : Tag.GetStringFromTag(spellFromGeneral), spellToCast, "(" + posX + "," + posY + ")", passive ? "passive" : "active", Main.GetInstance().battleMgr.GetBattleTimer());
		}
	}
}
