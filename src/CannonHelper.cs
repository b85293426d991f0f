/*
 * Drives a defensive building that shoots at enemies on each physics tick. FixedUpdate picks the
 * nearest visible enemy in range, honouring a minimum range where the building has one. It then
 * banks elapsed time and asks the owning entity to fire once for every whole fire interval.
 * FireProjectile applies single-target or falling-off splash damage when the projectile's callback
 * runs. GetDamage, GetRange and GetMinRange add tech, general, field-boost and power-plant bonuses
 * to the base stats, and the info bars and range rings use the same figures. Suppression slows
 * firing and lockdown stops it, both timed on a clock that advances only on active ticks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CannonHelper : IHelper
{	
	/// <summary>
	/// When true, FixedUpdate returns before any timing or targeting, so the building neither fires
	/// nor advances its clocks.
	/// </summary>
	public bool m_DEBUG_DISABLE_CANNONS = false;

	/// <summary>
	/// Predicted health of the current target; FixedUpdate fires only while this stays above zero,
	/// and SetTarget and Reset refill it.
	/// </summary>
	float m_expectedHealth;
	EntityController m_currentTarget;
	/// <summary>
	/// Seconds banked toward the next shot; FixedUpdate spends whole fire intervals from it and
	/// carries the remainder over.
	/// </summary>
	float m_sigmaDelta = 0;
		
	GameObject m_rangeRadiusGraphic;
	GameObject m_minRangeRadiusGraphic;
	
	EntityController ec;
	IsoBody m_isoBody;
	
	StatsHelper2 m_stats;
	
	
	// lockdown is a special case suppression that cannot be shot through
	bool m_lockdown = false;
	/// <summary>
	/// Lockdown and suppression durations are measured against m_attackTime, not wall-clock time.
	/// </summary>
	double m_durationLockdown = 0;
	double m_startLockdownTime = 0;
	
	bool m_suppressed = false;
	double m_durationSuppressed = 0;
	double m_startSuppressedTime = 0;
	float m_suppressedAmount = 0;
	
	/// <summary>
	/// This clock advances only on ticks that get past the early returns in FixedUpdate, so time
	/// spent dead, upgrading or lacking the required tech does not count toward suppression or
	/// lockdown.
	/// </summary>
	double m_attackTime = 0; // measured in seconds
	
	float m_damageDealt = 0; // used to classify troops for infobar

	/// <summary>
	/// Set as a side effect of GetDamage whenever any field or power-plant boost applies; the info
	/// bar reads it to colour the DPS value.
	/// </summary>
	bool m_IsBoosted;
	private double m_lastFireTime = 0.0;
	
	
	public CannonHelper(EntityController ec)
	{
		this.ec = ec;
		m_stats = ec.m_stats;
	}
	
	
	/// <summary>
	/// Each tick the order is: gates, clock, suppression expiry, lockdown, targeting, then shots,
	/// so an expired suppression no longer slows this tick's shots.
	/// </summary>
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome()) return;
		if(m_DEBUG_DISABLE_CANNONS) return;  // lab test
		// A dead building drops its suppression and the matching particle so the effect does not
		// linger.
		if (ec.IsDead()) 
		{
			if (m_suppressed)
			{
				m_suppressed = false;
				ec.StopParticle(TagEnum.building_suppressed);
			}
			return;
		}
		// Buildings gated behind a tech stay idle until the owner's total for that tech is at
		// least 1.
		if ((TagEnum.NULL != Config().requiresTech) && (ec.pm.GetTotalStat(Config().requiresTech) < 1))
		{
			return;	
		}
		if (ec.IsUpgrading()) 
		{
			return;
		}
		
		m_attackTime += Time.fixedDeltaTime;
		
		if (m_suppressed)
		{
			if (m_attackTime - m_startSuppressedTime >= m_durationSuppressed)
			{
				m_suppressed = false;
				ec.StopParticle(TagEnum.building_suppressed);
			}
		}
		
		
		if (m_lockdown)
		{
			// Returning here also skips the shot accumulator below, so no shots are banked while
			// locked down.
			if (m_attackTime - m_startLockdownTime < m_durationLockdown)
			{
				return;
			} 
			else 
			{
				m_lockdown = false;
			}
		}

		
		EntityController closestToTower = null;
		// Keeps the nearest non-stealth receiver that lies strictly beyond the minimum range;
		// enemies inside the dead zone are ignored even when they are closest.
		if (ec.HasTag(TagEnum.has_min_range))
		{
			float distance = Single.MaxValue;
			foreach (EntityController attacker in Main.GetInstance().aoeManager.GetReceiversInRange(ec))
			{
				if (attacker.IsStealth()) continue;
				
				float currDistance = Vector3.Distance(attacker.isobody.position, ec.isobody.position);
				if ((currDistance < distance) && (currDistance > GetMinRange()))
				{
					closestToTower = attacker;
					distance = currDistance;
				}
				
			}
		}
		else
		{
			closestToTower = Main.GetInstance().aoeManager.GetClosestReceiver(ec, true);
		}
		
		if ((closestToTower != null) && !closestToTower.IsDead())
		{
			// A target found but out of range clears the current target instead of keeping the old
			// one.
			if (Vector3.Distance(ec.isobody.position, closestToTower.isobody.position) <= GetRange())
			{
				ec.SetTarget(closestToTower);
			}
			else
			{
				m_currentTarget = null;
			}
		}
		else
		{
			m_currentTarget = null;
		}
		
		m_sigmaDelta += Time.fixedDeltaTime;
		// ATTACK_SPEED is stored in tenths of a second per shot, e.g. 15 gives 1.5 seconds between
		// shots.
		float fireRateSeconds = m_stats.Get(TagEnum.ATTACK_SPEED) / 10f;
		
		if (m_suppressed)
		{
			// Suppression scales the interval, so an amount of 2 halves the rate of fire.
			fireRateSeconds *= m_suppressedAmount;
		}
		
		if (fireRateSeconds <= 0)
		{
			Debug.LogError ("****fire rate zero will cause infinite loop, something's very wrong****");
			fireRateSeconds = 1;
		}
		
		// Strictly greater, so the interval must be exceeded; e.g. 3.1 banked at 1.5 per shot
		// gives floor(2.07) = 2 shots and leaves 0.1.
		if (m_sigmaDelta > fireRateSeconds)
		{
			float doShotsHowMany = Mathf.Floor(m_sigmaDelta / fireRateSeconds);
			
			for (int i = 0; i < doShotsHowMany; i++)
			{
				if (m_currentTarget != null)
				{
					if (m_expectedHealth > 0)
					{
						ec.FireProjectile();
						
						// Recomputed from the target's live health minus one shot, not subtracted
						// cumulatively across the loop.
						m_expectedHealth = m_currentTarget.GetHealth() - GetDamage();					
					}
				}
				else
				{
					// With no target, air towers stop their targeting beam on each interval that
					// passes.
					if (ec.HasTag(TagEnum.tower_air))
					{
						ec.StopTargetedParticle();
					}
				}
				
				m_sigmaDelta -= fireRateSeconds;
			}
			
		}
	}
	
	/// <summary>
	/// Percentage bonuses add to 100 and scale the base damage; e.g. base 40 with a 10 tech bonus
	/// and 15 from boosts gives 40 * 125 / 100 = 50.
	/// </summary>
	private float GetDamage()
	{
		float entityDamage = m_stats.Get(TagEnum.DAMAGE);

		// Castles add a flat bonus while any general is active, applied before the percentage
		// multiplier.
		if(ec.GetTagComponent().HasTag(TagEnum.castle) && Main.GetInstance().troopMgr.GetActiveGenerals().Count > 0)
			entityDamage += m_stats.Get(TagEnum.GENERAL_DAMAGE_BONUS);

		int castleBonus = (ec.GetTagComponent().HasTag(TagEnum.castle) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_CASTLE_ATTACK_BONUS) : 0);
		
		int towerBonus = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_archer) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_TOWER_ATTACK_BONUS) : 0);
		
		int cannonBonus = (ec.GetTagComponent().HasTag(TagEnum.cannon) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_CANNON_ATTACK_BONUS) : 0);
		
		int towerAirBonus = (ec.GetTagComponent().HasTag(TagEnum.tower_air) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_TOWER_AIR_ATTACK_BONUS) : 0);

		int fieldBoosts = 0;
		foreach (EntityController fieldBoost in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			// Air towers take the air-defense amount from every boost entity with no range check;
			// other buildings take the defensive amount only from boosts whose range covers them.
			if (ec.HasTag(TagEnum.tower_air) == true)
			{
				fieldBoosts += fieldBoost.GetBoostAmount(TagEnum.boost_air_defense_damage, TagEnum.NULL);
			}
			else
			{
				if (Util.AttackerRangeCheck(ec, fieldBoost, fieldBoost.GetRange()) == true)
				{
					fieldBoosts += fieldBoost.GetBoostAmount(TagEnum.boost_defensive, TagEnum.NULL);
				}
			}
		}

		// Power plants count only when in range, using the boosted effect instead of the base one
		// when boosted.
		foreach (EntityController powerPlant in Main.GetInstance().tagQuery.Get(TagEnum.power_plant))
		{
			if (Util.AttackerRangeCheck(ec, powerPlant, powerPlant.GetRange()) == true)
			{
				if (powerPlant.IsBoosted() == true)
				{
					fieldBoosts += powerPlant.GetPowerPlantBoostedEffect(ec.entityId, TagEnum.power_plant_damage_boosted);
				}
				else
				{
					fieldBoosts += powerPlant.GetPowerPlantBaseEffect(ec.entityId, TagEnum.power_plant_damage);
				}
			}
		}

		m_IsBoosted = fieldBoosts > 0;
			
		int totalMultiplier = 100 + castleBonus + towerBonus + cannonBonus + towerAirBonus + fieldBoosts;
		
		return (entityDamage * totalMultiplier)/100;		
	}
	
	/// <summary>
	/// The range tech bonus is added here too, so it pushes the dead zone out as well as the outer
	/// edge.
	/// </summary>
	public float GetMinRange()
	{
		int castleBonus = (ec.GetTagComponent().HasTag(TagEnum.castle) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_CASTLE_RANGE_BONUS) : 0);
		
		int towerBonus = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_archer) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_TOWER_RANGE_BONUS) : 0);
		
		int totalBonus = castleBonus + towerBonus;
		
		return (m_stats.Get(TagEnum.MIN_RANGE) + totalBonus);
	}
	
	public float GetRange()
	{
		int castleBonus = (ec.GetTagComponent().HasTag(TagEnum.castle) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_CASTLE_RANGE_BONUS) : 0);
		
		int towerBonus = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_archer) ? 
			ec.pm.GetTotalStat(TagEnum.TECH_TOWER_RANGE_BONUS) : 0);
		
		int totalBonus = castleBonus + towerBonus;
		
		return (m_stats.Get(TagEnum.RANGE) + totalBonus);
	}
	
	/// <summary>
	/// Chooses the entry with the highest level key not above the building's level; e.g. keys {1,
	/// 5} at level 4 give key 1's projectile, and at level 7 key 5's. Keys of 0 or below are never
	/// chosen, since a key must exceed the starting value of 0.
	/// </summary>
	TagEnum GetProjectile()
	{
		int level = ec.GetLevel();
		TagEnum projectile = TagEnum.NULL;
		int highestLevelFound = 0;

		foreach (KeyValuePair<int,TagEnum> kvp in Config().projectilesByLevel)
		{
			if ((kvp.Key <= level) && (kvp.Key > highestLevelFound))
			{
				projectile = kvp.Value;
				highestLevelFound = kvp.Key;
			}
		}
		
		if (TagEnum.NULL == projectile)
		{
			DBG.Log("No valid projectile found for: Level " + level + ec.name, DBG.LogSeverity.ERROR, DBG.Category.System);
		}
			
		return projectile;
				
	}
	
	public void FireProjectile(Vector3 source)
	{
		// The aim point and target are captured now, so the impact uses them even if
		// m_currentTarget changes in flight; m_currentTarget must be non-null when this is called.
		var shotPosition = m_currentTarget.isobody.position;
		EntityController shotTarget = m_currentTarget;
		var projectilePosition = m_isoBody.position;
		
		// Vector3.zero means no source was given, and the shot leaves from the building's own
		// body.
		if(source != Vector3.zero)
			projectilePosition = source;
		
		if(ec.GetLevel() >= 5 && ec.HasTag(TagEnum.cannon))
		{
			ParticleEffectsMgr.instance.Play(TagEnum.on_cannon_fire, ec);
		}
		if (ec.HasTag(TagEnum.tower_air))
		{
			ec.TargetWithParticle(TagEnum.attack_antiair, m_currentTarget);
		}

		// The lambda passed to Projectile.Fire computes damage when it runs, so bonuses are read
		// at that moment rather than at launch.
		Projectile.Fire(GetProjectile(), projectilePosition, m_currentTarget,
			() => {
				if (shotTarget != null)
				{
					float damage = GetDamage();

					// A damageBonusAmount of 0 disables the bonus; otherwise it multiplies damage
					// against targets carrying damageBonusTarget.
					if (Config().damageBonusAmount > 0.0f &&
							   shotTarget.HasTag(Config().damageBonusTarget) == true)
					{
						damage *= Config().damageBonusAmount;
					}

					float aoeRadius = m_stats.Get(TagEnum.SPLASH_RADIUS);

					if(aoeRadius > 0.0f)
					{
						Vector3 impactLocation = Util.GetWorldCoordinatesOfPosition(shotPosition);
						// Impact coordinates and radius are truncated to ints for the area query,
						// and only player_troop units are returned, so the captured target is hurt
						// only if it appears in this list.
						List<EntityController> attackersWithinSplashRange = Main.GetInstance().GetWorld().GetUnitsInAreaOfType((int)impactLocation.x, (int)impactLocation.y, (int)aoeRadius, TagEnum.player_troop);
						foreach( EntityController attacker in attackersWithinSplashRange  )
						{
							float attackerDistanceFromShotPosition = Vector3.Distance( attacker.isobody.position, shotPosition );

							// Every returned unit is knocked back unless immune, including units
							// at or beyond the radius that take no damage.
							if( !attacker.HasTag(TagEnum.knockback_immune) )
								attacker.Knockback( shotPosition );

							float damageTaken;
							if(attackerDistanceFromShotPosition < aoeRadius)
							{
								// Linear falloff: e.g. damage 100, radius 4, distance 1 gives 100
								// * (1 - 0.25) = 75.
								damageTaken = (float)(damage * ( 1.0f - System.Math.Pow( attackerDistanceFromShotPosition / aoeRadius, 1 ) )); // smaller or larger power here to change linearity (power of 1 is completely linear)
							}
							else
							{
								damageTaken = 0.0f;
							}

							// Health is read before and after the hit so m_damageDealt counts only
							// health actually removed.
							float clampedHealth = attacker.GetClampedHealth();
							attacker.UpdateHealth( -damageTaken );
							
							//  ugly way of getting a number that accurately describes the damage the tower dealt
							//  trying to avoid overkill numbers
							m_damageDealt += clampedHealth - attacker.GetClampedHealth(); 
						}
						// Called only after the loop has finished with the list from
						// GetUnitsInAreaOfType.
						Main.GetInstance().GetWorld().ReleaseLastList();
					}
					else
					{
						// Scoring, find out how much more of the troop's health is remaining so we know how much damage was actually done
						float clampedHealth = shotTarget.GetClampedHealth();
						shotTarget.UpdateHealth( -damage );
						//  ugly way of getting a number that accurately describes the damage the tower dealt
						//  trying to avoid overkill numbers
						m_damageDealt += clampedHealth - shotTarget.GetClampedHealth(); 
						
						Util.ShowDamageAnimation(ec, shotTarget);
					}						
				}
				
				// Weapon effects		
				if(ec.GetTagComponent().HasTag(TagEnum.cannon))
				{
					// Cannon impact effects play on every impact, even when the captured target
					// was null.
					AudioMgr.Play(TagEnum.cannon_impact);
					Util.CameraShake(12f, 24f);
					Vector3 cannonImpactLocation = IsoTransform.iso2Screen(shotPosition);
					ParticleEffectsMgr.instance.Play(TagEnum.cannonExplosion, cannonImpactLocation, 3);			
				}
			});
	}
		
	/// <summary>
	/// Null is ignored; a real target refills m_expectedHealth from its current health, which
	/// reopens the firing gate in FixedUpdate.
	/// </summary>
	public void SetTarget(EntityController target)
	{
		if (target)
		{
			m_currentTarget = target;
			m_expectedHealth = m_currentTarget.GetHealth();	
		}
	}
	
	/// <summary>
	/// Taunting goes through the entity's SetTarget, the same route FixedUpdate uses for targets in
	/// range.
	/// </summary>
	public void Taunt(EntityController taunter)
	{
		ec.SetTarget(taunter);	
	}
	
	public bool CanBeTaunted()
	{
		return true;
	}
	
	public bool CanBeSelected()
	{
		return true;	
	}
	
	/// <summary>
	/// Adds DPS, range and damage-type entries only when the tech requirement is met and the DPS is
	/// positive; e.g. damage 50 at ATTACK_SPEED 10 gives 50 / 1.0 = 50.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if ((TagEnum.NULL == Config().requiresTech) || (ec.pm.GetTotalStat(Config().requiresTech) >= 1))
		{	
			// DPS
			float damage = GetDamage();
			float fireRateSeconds = m_stats.Get(TagEnum.ATTACK_SPEED) / 10f;
			
			int dps = 0;
			if (fireRateSeconds > 0)
			{
				dps = (int)(damage / fireRateSeconds);	
			}
			
			if (dps > 0)
			{
				InfoBarData dpsInfoBarData = new InfoBarData();
				dpsInfoBarData.current = dps;
				dpsInfoBarData.max = dps;
				dpsInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps");
				// m_IsBoosted was just refreshed by the GetDamage call above, so the colour
				// matches this DPS value.
				if(m_IsBoosted == true)
				{
					dpsInfoBarData.title = string.Concat(UIMarkup.bonusColor, NumericFormatter.ToDelimitedString(dpsInfoBarData.current), UIMarkup.endMarkup);
				}
				else
				{
					dpsInfoBarData.title = NumericFormatter.ToDelimitedString(dpsInfoBarData.current);
				}
				dpsInfoBarData.spriteId = "icon_action_dps";
				infoBarDataList.Add(dpsInfoBarData);
				
				// Range
				InfoBarData rangeInfoBarData = new InfoBarData();
				rangeInfoBarData.current = GetRange();
				rangeInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_range");
				rangeInfoBarData.spriteId = "icon_action_radius";
				rangeInfoBarData.title = rangeInfoBarData.current.ToString();
				infoBarDataList.Add(rangeInfoBarData);
				
				// Can AoE?
				InfoBarData aoeInfoBarData = new InfoBarData();
				bool isAoETower = (m_stats.Get(TagEnum.SPLASH_RADIUS) > 0);
				string aoeStr = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_single");
				string notAoEStr = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_area");
				aoeInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type");
				// Buildings with a splash radius show the area damage-type text, and others show
				// the single-target text.
				aoeInfoBarData.title = isAoETower ? notAoEStr : aoeStr;
				aoeInfoBarData.spriteId = "icon_action_favorite_target";
				infoBarDataList.Add(aoeInfoBarData);
			}
		}
	}
	
	/// <summary>
	/// Builds the same three entries with the upgrade change, shown only when the next level raises
	/// DPS.
	/// </summary>
	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		if ((TagEnum.NULL == Config().requiresTech) || (ec.pm.GetTotalStat(Config().requiresTech) >= 1))
		{	
			// DPS
			float damage = GetDamage();
			float fireRateSeconds = m_stats.Get(TagEnum.ATTACK_SPEED) / 10f;
			
			int dps = 0;
			if (fireRateSeconds > 0)
			{
				dps = (int)(damage / fireRateSeconds);	
			}
			
			float nextLevelDamage = ec.GetNextLevelAmount(TagEnum.DAMAGE);
			int nextLevelDps = 0;
			if (fireRateSeconds > 0)
			{
				// The next-level amount is added to current damage; e.g. damage 50 plus 10 at a 1
				// second interval gives 60, and a delta of 10.
				nextLevelDps = (int)((nextLevelDamage + damage) / fireRateSeconds);	
			}
			
			float maxLevelDamage = ec.GetMaxLevelAmount(TagEnum.DAMAGE);
			int maxLevelDps = 0;
			if (fireRateSeconds > 0)
			{
				// Max-level DPS uses the raw max damage, without the tech or boost multiplier
				// applied to the current value.
				maxLevelDps = (int)(maxLevelDamage / fireRateSeconds);	
			}
			
			int deltaDps = nextLevelDps - dps;
			
			if (deltaDps > 0)
			{
				InfoBarData dpsInfoBarData = new InfoBarData();
				dpsInfoBarData.current = dps;
				dpsInfoBarData.max = maxLevelDps;
				dpsInfoBarData.changedAmount = deltaDps.ToString();
				dpsInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps");
				dpsInfoBarData.title = dpsInfoBarData.current.ToString();
				dpsInfoBarData.spriteId = "icon_action_dps";
				infoBarDataList.Add(dpsInfoBarData);
				
				// Range
				InfoBarData rangeInfoBarData = new InfoBarData();
				rangeInfoBarData.current = GetRange();
				// The range change is shown only when the next level adds range.
				int nextLevelRange = ec.GetNextLevelAmount(TagEnum.RANGE);
				if (nextLevelRange > 0)
				{
					rangeInfoBarData.changedAmount = nextLevelRange.ToString();	
				}
				rangeInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_range");
				rangeInfoBarData.title = rangeInfoBarData.current.ToString();
				rangeInfoBarData.spriteId = "icon_action_radius";
				infoBarDataList.Add(rangeInfoBarData);
				
				// Can AoE?
				InfoBarData aoeInfoBarData = new InfoBarData();
				bool isAoETower = (m_stats.Get(TagEnum.SPLASH_RADIUS) > 0);
				string aoeStr = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_single");
				string notAoEStr = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_area");
				aoeInfoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type");
				aoeInfoBarData.title = isAoETower ? notAoEStr : aoeStr;
				aoeInfoBarData.spriteId = "icon_action_favorite_target";
				infoBarDataList.Add(aoeInfoBarData);
			}
		}
	}
	
	/// <summary>
	/// Air towers ignore suppression; a new call restarts the timer and replaces the earlier
	/// amount.
	/// </summary>
	public void SetSuppressed(double duration, float amount)
	{
		if (!ec.HasTag(TagEnum.tower_air))
		{
			m_durationSuppressed = duration;
			m_startSuppressedTime = m_attackTime;
			m_suppressedAmount = amount;
			m_suppressed = true;
			ec.PlayParticle(TagEnum.building_suppressed);
		}
	}
		
	// lockdown can't be shot through
	public void SetLockdown(bool onoff, double duration)
	{			
		// Turning lockdown off keeps the old duration, which is harmless because FixedUpdate
		// checks it only while m_lockdown is set.
		if (onoff)
		{
			m_durationLockdown = duration;
			m_startLockdownTime = m_attackTime;
		}
		
		m_lockdown = onoff;
	}
		
	public bool IsLockdown()
	{
		return m_lockdown;	
	}
	
	/// <summary>
	/// Must run before FireProjectile or OnPreAddedToSimulation, which read m_isoBody.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_isoBody = ec.isobody;	
	}
	
	/// <summary>
	/// Must run before Select and Unselect, which use these objects without null checks; the
	/// min-range ring is tinted red.
	/// </summary>
	public void InitRangeRadiusGraphic()
	{
		m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
		m_rangeRadiusGraphic.SetActive(false);
		
		if (ec.HasTag(TagEnum.has_min_range))
		{
			m_minRangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
			m_minRangeRadiusGraphic.SetActive(false);
			m_minRangeRadiusGraphic.GetComponent<tk2dSprite>().color = Color.red;
		}
	}
	
	public void OnPreAddedToSimulation()
	{
		if (m_rangeRadiusGraphic != null)
		{
			// need to subtract half the tower radius since actual tower radius is in the middle of tower, not at perimiter
			
			int size = (int)System.Math.Floor(GetRange() - m_isoBody.GetBounds().extents.x); 			
			// Range in world units maps to ring scale at 3.5 units per scale step; e.g. range 10
			// with extents 1.5 gives floor(8.5) = 8 and a scale of about 2.29.
			m_rangeRadiusGraphic.transform.localScale = new Vector3(size/3.5f, size/3.5f, 1);
			
			if (ec.HasTag(TagEnum.has_min_range))
			{
				m_minRangeRadiusGraphic.transform.localScale = new Vector3(GetMinRange()/3.5f, GetMinRange()/3.5f, 1);
			}
		}
	}
	
	public void OnAddedToSimulation()
	{			
		AoeManager.PossibleTargets ourType = AoeManager.GetPossibleTargetFlags(Config().targetType);
		// The AoE manager gets the min and max range at this moment, so later range changes are
		// not passed to it here.
		Main.GetInstance().aoeManager.RegisterAoeSource(ec, ourType,
			GetMinRange(), GetRange());
		
		ec.SetEntityColor(Util.GetDefenderColor());

		if (Main.GetInstance().IsAtPeacefulHome() == false)
		{
			if(ec.IsUpgrading() == false) 
			{
				// Skipped at peaceful home and while upgrading, matching the states in which
				// FixedUpdate does not fire.
				Projectile.HintOnUseSprite(GetProjectile());
			}
		}


		// Location-specific
		m_suppressed = false;
		// Suppression and the clocks restart for each placement, but m_lockdown and the banked
		// shot time are left as they were.
		m_durationSuppressed = 0;
		m_attackTime = 0;
		m_startSuppressedTime = 0;
		m_startLockdownTime = 0;
		m_durationLockdown = 0;
	}
	
	public float GetTotalDamageDealt()
	{
		return m_damageDealt; 	
	}
	
	
	public CannonHelperConfig Config()
	{
		return ec.c.cannonHelperConfig;	
	}
	
	
	/// <summary>
	/// m_expectedHealth is set to 1 so the firing gate is open again once a target is set.
	/// </summary>
	public void Reset()
	{
		m_sigmaDelta = 0;
		m_expectedHealth = 1;
		ec.SetTarget(null);
		m_lockdown = false;
		m_attackTime = 0;
	}
	
	public void Select()
	{
		if ((TagEnum.NULL == Config().requiresTech) || (ec.pm.GetTotalStat(Config().requiresTech) >= 1))
		{		
			m_rangeRadiusGraphic.transform.localScale = new Vector3(.1f, .1f, 1);
			// The ring grows from 0.1 to the full range scale over a quarter second; unlike
			// OnPreAddedToSimulation, the body's extents are not subtracted here.
			Holoville.HOTween.HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(GetRange()/3.5f, GetRange()/3.5f, 1)));
			m_rangeRadiusGraphic.SetActive(true);
			
			if (ec.HasTag(TagEnum.has_min_range))
			{
				m_minRangeRadiusGraphic.transform.localScale = new Vector3(.1f, .1f, 1);
				Holoville.HOTween.HOTween.To(m_minRangeRadiusGraphic.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(GetMinRange()/3.5f, GetMinRange()/3.5f, 1)));
				m_minRangeRadiusGraphic.SetActive(true);
			}
		}
	}
	
	public void Unselect()
	{
		// The min-range ring is touched only for tagged buildings, the same condition under which
		// it was created.
		m_rangeRadiusGraphic.SetActive(false);
		if (ec.HasTag(TagEnum.has_min_range))
		{
			m_minRangeRadiusGraphic.SetActive(false);
		}
	}
}
