/*
 * Routes updates, selection and display changes on an entity to whichever optional components it
 * holds. Most methods null-check one or more component fields and forward the call, so an entity
 * without a component skips that step. Every method and accessor first checks a static delegate
 * field and, when it is set, forwards its arguments there and skips the rest of its body. Some
 * dispatch is exclusive, with else-if chains in UpdateDisplay and UpdateDisplayState picking one
 * component; other methods fan out to every present component. State kept here includes the
 * targeted-particle container, a tracked particle collection and a wall-attacker count clamped at
 * zero.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
    /// <summary>
    /// These delegate fields back the private helpers at the end of the class; while a field is
    /// null, its helper runs its own body.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_FadeInMusic;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_AddSelectionToMapEditor;
    private static XLua.__Gen_Hotfix_Delegate55 __Hitfix0_AlwaysAllow;
    private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_FixRoadLevels;
    /// <summary>
    /// Aims a particle effect from this entity toward target. A container under the display is
    /// rotated toward the target and the new particle is parented to it, so the particle inherits
    /// that aim. Any earlier targeted particle is stopped before the next one plays.
    /// </summary>
    public void TargetWithParticle(TagEnum particleName, EntityController target, float heightOffset = 0f)
    {
		if (__Hitfix0_TargetWithParticle != null)
		{
			__Hitfix0_TargetWithParticle.Invoke(this, particleName, target, heightOffset);
			return;
		}
		// The container is created on first use and reused afterwards.
		if (m_targetedParticleContainer == null)
		{
			m_targetedParticleContainer = new GameObject();
			Util.Parent(m_targetedParticleContainer, display.display);
		}
		Vector3 vector = target.isobody.position - this.isobody.position;
		// The direction to the target in the isobody's x/y plane is converted from radians to
		// degrees and shifted by -45. Example: an offset of (1, 1) gives 45°, so the rotation is
		// 0; an offset of (1, 0) gives -45°.
		m_targetedParticleContainer.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(vector.y, vector.x) * 180f / 3.14159274f - 45f);
		m_targetedParticleContainer.transform.localPosition = new Vector3(0f, heightOffset, 0f);
		// The position set above is read back and its x and y are overwritten below. For entities
		// without tower_redoubt, heightOffset is replaced by the fixed y of 50, and z stays 0.
		Vector3 localPosition = m_targetedParticleContainer.transform.localPosition;
		if (this.HasTag(TagEnum.tower_redoubt))
		{
			localPosition.x = 0f;
			localPosition.y = 100f + heightOffset;
		}
		else
		{
			localPosition.x = -50f;
			localPosition.y = 50f;
		}
		m_targetedParticleContainer.transform.localPosition = localPosition;
		// Only the previous particle's ParticleSystem is stopped. The reference is then replaced
		// through Play's out parameter.
		if (m_targetedParticle != null)
		{
			m_targetedParticle.GetComponent<ParticleSystem>().Stop();
		}
		if (this.HasTag(TagEnum.tower_redoubt))
		{
			ParticleEffectsMgr.instance.Play(out m_targetedParticle, particleName, this, true);
		}
		else
		{
			ParticleEffectsMgr.instance.Play(out m_targetedParticle, particleName, this);
		}
		// If Play leaves the out reference null, the container stays empty.
		if (m_targetedParticle != null)
		{
			Util.Parent(m_targetedParticle, m_targetedParticleContainer);
			// A zero local rotation makes the particle follow the container's aim exactly.
			m_targetedParticle.transform.localRotation = Quaternion.Euler(Vector3.zero);
			localPosition = m_targetedParticle.transform.localPosition;
			if (this.HasTag(TagEnum.tower_redoubt))
			{
				localPosition.x = 0f;
				localPosition.y = 100f + heightOffset;
			}
			else
			{
				localPosition.x = 0f;
				localPosition.y = 0f;
			}
			m_targetedParticle.transform.localPosition = localPosition;
		}
    }

    public void Taunt(EntityController taunter)
    {
		if (__Hitfix0_Taunt != null)
		{
			__Hitfix0_Taunt.Invoke(this, taunter);
			return;
		}
		// If both a cannon and a troop component are present, both receive the taunt.
		if (m_cannon != null)
		{
			m_cannon.Taunt(taunter);
		}
		if (m_troop != null)
		{
			m_troop.Taunt(taunter);
		}
    }

    public bool InSimulation
    {
		get
		{
			if (__Hitfix0_get_InSimulation != null)
			{
				return __Hitfix0_get_InSimulation.Invoke(this);
			}
			return m_inSimulation;
		}
		private set
		{
			if (__Hitfix0_set_InSimulation != null)
			{
				__Hitfix0_set_InSimulation.Invoke(this, value);
				return;
			}
			m_inSimulation = value;
		}
    }

    public int uniqueId
    {
		get
		{
			if (__Hitfix0_get_uniqueId != null)
			{
				return __Hitfix0_get_uniqueId.Invoke(this);
			}
			return m_uniqueId;
		}
		set
		{
			if (__Hitfix0_set_uniqueId != null)
			{
				__Hitfix0_set_uniqueId.Invoke(this, value);
				return;
			}
			m_uniqueId = value;
		}
    }

    public int TotalParticlesTracked()
    {
		if (__Hitfix0_TotalParticlesTracked != null)
		{
			return __Hitfix0_TotalParticlesTracked.Invoke(this);
		}
		return m_particleEffectsTracking.Count;
    }

    public void TrackParticleEffect(TagEnum particleName)
    {
		if (__Hitfix0_TrackParticleEffect != null)
		{
			__Hitfix0_TrackParticleEffect.Invoke(this, particleName);
			return;
		}
		// Entries are added with no duplicate check. TotalParticlesTracked reports the size of
		// this same collection, and UntrackParticleEffect removes from it.
		m_particleEffectsTracking.Add(particleName);
    }

    public void TransferCitizens(EntityController newHome)
    {
		if (__Hitfix0_TransferCitizens != null)
		{
			__Hitfix0_TransferCitizens.Invoke(this, newHome);
			return;
		}
		// Without a citizen home there is nothing to move and newHome is not touched. With one,
		// newHome must be non-null.
		if (this.m_citizenHome != null)
		{
			newHome.AcceptCitizenTransfer(this.m_citizenHome.GetCitizensForTransfer());
		}
    }

    public void SelectGeneral()
    {
		if (__Hitfix0_SelectGeneral != null)
		{
			__Hitfix0_SelectGeneral.Invoke(this);
			return;
		}
		if (m_troop != null)
		{
			m_troop.GeneraOnSelect();
		}
    }

    public void UnSelectGeneral()
    {
		if (__Hitfix0_UnSelectGeneral != null)
		{
			__Hitfix0_UnSelectGeneral.Invoke(this);
			return;
		}
		if (m_troop != null)
		{
			m_troop.GeneralUnselect();
		}
    }

    public void Unselect(bool reselect = false)
    {
		if (__Hitfix0_Unselect != null)
		{
			__Hitfix0_Unselect.Invoke(this, reselect);
			return;
		}
		// Passing reselect as true keeps the shared selection info intact; each component still
		// clears its own selection state.
		if (!reselect)
		{
			m_selectedInfo.Unselect();
		}
		if (m_cannon != null)
		{
			m_cannon.Unselect();
		}
		// The defender factory is skipped when a cannon is present, so such an entity gets only
		// the cannon's Unselect.
		if (m_defenderFactory != null && m_cannon == null)
		{
			m_defenderFactory.Unselect();
		}
		if (m_doDamageAoE != null)
		{
			m_doDamageAoE.Unselect();
		}
		if (m_goldMine != null)
		{
			m_goldMine.Unselect();
		}
		if (m_goodyHut != null)
		{
			m_goodyHut.Unselect();
		}
		if (m_trap != null)
		{
			m_trap.Unselect();
		}
		if (m_freeMercenaries != null)
		{
			m_freeMercenaries.Unselect();
		}
		if (m_slow != null)
		{
			m_slow.Unselect();
		}
		if (m_troop != null)
		{
			m_troop.Unselect();
		}
		if (m_gatherable != null)
		{
			m_gatherable.Unselect();
		}
		if (m_fauna != null)
		{
			m_fauna.Unselect();
		}
		if (m_road != null)
		{
			m_road.Unselect();
		}
		if (m_expandSelection != null)
		{
			m_expandSelection.Unselect();
		}
		if (m_expansionDisplay != null)
		{
			m_expansionDisplay.Unselect();
		}
		if (m_boost != null)
		{
			m_boost.Unselect();
		}
		if (m_wonder != null)
		{
			m_wonder.Unselect();
		}
		if (m_heal != null)
		{
			m_heal.Unselect();
		}
		if (m_leagueDock != null)
		{
			m_leagueDock.Unselect();
		}
		if (m_treaty != null)
		{
			m_treaty.Unselect();
		}
		if (m_powerPlant != null)
		{
			m_powerPlant.Unselect();
		}
		if (m_caravan != null)
		{
			m_caravan.Unselect();
		}
		if (m_eventGeneralBuilding != null)
		{
			m_eventGeneralBuilding.Unselect();
		}
		if (m_eventPresentWorkshop != null)
		{
			m_eventPresentWorkshop.Unselect();
		}
		if (m_eventSpellFactory != null)
		{
			m_eventSpellFactory.Unselect();
		}
		// m_overlay is dereferenced without a null check, unlike the component fields above, so it
		// must be set before Unselect is called.
		if (m_overlay.ProgressBarHasWorkers())
		{
			m_overlay.ToggleWorkers(false);
		}
    }

    public void UntrackParticleEffect(TagEnum particleName)
    {
		if (__Hitfix0_UntrackParticleEffect != null)
		{
			__Hitfix0_UntrackParticleEffect.Invoke(this, particleName);
			return;
		}
		m_particleEffectsTracking.Remove(particleName);
    }

    public bool UpdateActiveLayout()
    {
		if (__Hitfix0_UpdateActiveLayout != null)
		{
			return __Hitfix0_UpdateActiveLayout.Invoke(this);
		}
		return this.isobody.UpdateActiveLayout();
    }

    public void UpdateAllAdjacentTiles()
    {
		if (__Hitfix0_UpdateAllAdjacentTiles != null)
		{
			__Hitfix0_UpdateAllAdjacentTiles.Invoke(this);
			return;
		}
		if (m_road != null)
		{
			m_road.UpdateAllAdjacentTiles(false);
		}
		if (m_wall != null)
		{
			m_wall.UpdateAllAdjacentTiles(false);
		}
		if (m_gate != null)
		{
			m_gate.UpdateAllAdjacentTiles();
		}
    }

    public void UpdateAmmo(float percentage)
    {
		if (__Hitfix0_UpdateAmmo != null)
		{
			__Hitfix0_UpdateAmmo.Invoke(this, percentage);
			return;
		}
		if (m_ammoBar != null)
		{
			m_ammoBar.UpdateAmmo(percentage);
		}
    }

    public void UpdateAttackUses()
    {
		if (__Hitfix0_UpdateAttackUses != null)
		{
			__Hitfix0_UpdateAttackUses.Invoke(this);
			return;
		}
		if (m_boost != null)
		{
			m_boost.UpdateAttackUses();
		}
    }

    public void UpdateDefenseUses()
    {
		if (__Hitfix0_UpdateDefenseUses != null)
		{
			__Hitfix0_UpdateDefenseUses.Invoke(this);
			return;
		}
		if (m_boost != null)
		{
			m_boost.UpdateDefenseUses();
		}
		if (m_powerPlant != null)
		{
			m_powerPlant.UpdateDefenseUses();
		}
    }

    public void UpdateDisplay()
    {
		if (__Hitfix0_UpdateDisplay != null)
		{
			__Hitfix0_UpdateDisplay.Invoke(this);
			return;
		}
		if (m_expansionDisplay != null)
		{
			m_expansionDisplay.UpdateForestDisplay(Main.GetInstance().pm.GetNation());
		}
		// Walls, roads and gates are handled apart from all other components. An entity holding
		// any of them never reaches the else branch.
		if (m_wall != null || m_road != null || m_gate != null)
		{
			// While a building is being purchased, road and wall redraws use their delayed
			// variants. Gates always update at once.
			if (GlobalVars.isPurchasingBuilding)
			{
				if (m_road != null)
				{
					m_road.DelayedUpdateDisplay();
				}
				if (m_wall != null)
				{
					m_wall.DelayedUpdateDisplay();
				}
			}
			else
			{
				if (m_road != null)
				{
					m_road.UpdateDisplay();
				}
				if (m_wall != null)
				{
					m_wall.UpdateDisplay();
				}
			}
			if (m_gate != null)
			{
				m_gate.UpdateDisplay();
			}
		}
		else
		{
			// Only the first present component in this else-if chain redraws. For example, an
			// entity with both a trap and an upgrade updates only the trap. The checks after the
			// chain run independently.
			if (m_rotatingShooter != null)
			{
				m_rotatingShooter.UpdateDisplay();
			}
			else if (m_allianceGate != null)
			{
				m_allianceGate.UpdateDisplay();
			}
			else if (m_trap != null)
			{
				m_trap.UpdateDisplay();
			}
			else if (m_freeMercenaries != null)
			{
				m_freeMercenaries.UpdateDisplay();
			}
			else if (m_slow != null)
			{
				m_slow.UpdateDisplay();
			}
			else if (m_upgrade != null)
			{
				m_upgrade.UpdateDisplay();
			}
			if (m_ageDisplay != null)
			{
				m_ageDisplay.UpdateAgeDisplay();
			}
			if (m_wonder != null)
			{
				m_wonder.UpdateDisplay();
			}
			if (m_gatherable != null)
			{
				m_gatherable.UpdateDisplay();
			}
			if (m_replaceOnBuilt != null)
			{
				m_replaceOnBuilt.UpdateDisplay();
			}
			if (m_goldMine != null)
			{
				m_goldMine.UpdateDisplay();
			}
			if (m_group != null)
			{
				m_group.UpdateGroupPositions();
			}
			if (m_caravan != null)
			{
				m_caravan.UpdateDisplay();
			}
			if (m_leagueDock != null)
			{
				m_leagueDock.UpdateDisplay();
			}
		}
    }

    public void UpdateDisplayState()
    {
		if (__Hitfix0_UpdateDisplayState != null)
		{
			__Hitfix0_UpdateDisplayState.Invoke(this);
			return;
		}
		// The current display action is applied by the first matching component, in this order:
		// fauna, troop, caravan, citizen, emissary, league boat, emissary guard, then tower troop.
		// An entity matching none leaves its display unchanged.
		TagEnum tag = this.currentDisplayAction;
		if (m_fauna != null)
		{
			this.display.ChangeFaunaDisplayState(tag);
		}
		else if (m_troop != null)
		{
			// A troop component without the troop tag is drawn with the defender display states.
			if (HasTag(TagEnum.troop))
			{
				this.display.ChangeTroopDisplayState(tag);
			}
			else
			{
				this.display.ChangeDefenderDisplayState(tag);
			}
		}
		else if (m_caravan != null)
		{
			this.display.ChangeCaravanDisplayState(tag);
		}
		else if (m_citizen != null)
		{
			this.display.ChangeCitizenDisplayState(tag);
		}
		else if (m_emissary != null)
		{
			this.display.ChangeEmissaryDisplayState(tag);
		}
		else if (m_leagueBoat != null)
		{
			this.display.ChangeLeagueBoatDisplayState(tag);
		}
		else if (m_emissaryGuard != null)
		{
			this.display.ChangeEmissaryGuardDisplayState(tag);
		}
		else if (this.IsTowerTroop())
		{
			this.display.ChangeTowerTroopDisplayState(tag);
		}
    }

    public void UpdateGeneralLevels()
    {
		if (__Hitfix0_UpdateGeneralLevels != null)
		{
			__Hitfix0_UpdateGeneralLevels.Invoke(this);
			return;
		}
		if (m_garrisonedDefender != null)
		{
			m_garrisonedDefender.UpdateGeneralLevels();
		}
    }

    public void ShowHero(TagEnum hero, Action CloseCall, HerosWinController.HeroTab table)
    {
		if (__Hitfix0_ShowHero != null)
		{
			__Hitfix0_ShowHero.Invoke(this, hero, CloseCall, table);
			return;
		}
		// The hero window opens only on entities with a troop factory. Otherwise the call does
		// nothing and CloseCall is not passed on.
		if (m_troopFactory != null)
		{
			GetTroopFactoryHelper().ShowHerosWinWithSpecialHero(hero, CloseCall, table);
		}
    }

    public void UpdateGroupPositions()
    {
		if (__Hitfix0_UpdateGroupPositions != null)
		{
			__Hitfix0_UpdateGroupPositions.Invoke(this);
			return;
		}
		if (m_group != null)
		{
			m_group.UpdateGroupPositions();
		}
		if (m_expansionDisplay != null)
		{
			m_expansionDisplay.UpdatePosition();
		}
    }

    public void UpdateHealth(float delta)
    {
		if (__Hitfix0_UpdateHealth != null)
		{
			__Hitfix0_UpdateHealth.Invoke(this, delta);
			return;
		}
		// The registered health-change callback sees the raw delta before any component applies
		// it.
		if (this.m_healthChangeFunc != null)
		{
			this.m_healthChangeFunc(delta);
		}
		// This applies the defaults: effects fire and the health bar is shown. This overload and
		// the three-argument one check separate delegate fields.
		UpdateHealth(delta, true, false);
    }

    public void UpdateHealth(float delta, bool fireEffects, bool hideHealthBar = false)
    {
		if (__Hitfix1_UpdateHealth != null)
		{
			__Hitfix1_UpdateHealth.Invoke(this, delta, fireEffects, hideHealthBar);
			return;
		}
		// Every present component among building, troop, goody hut and caravan loot receives the
		// delta. Only the building is given fireEffects.
		if (m_building != null)
		{
			this.m_building.UpdateHealth(delta, fireEffects);
		}
		if (m_troop != null)
		{
			this.m_troop.UpdateHealth(delta);
		}
		if (m_goodyHut != null)
		{
			this.m_goodyHut.UpdateHealth(delta);
		}
		if (m_caravanLoot != null)
		{
			this.m_caravanLoot.UpdateHealth(delta);
		}
		if (this.m_healthBar != null && !hideHealthBar)
		{
			// An air unit whose bar object is missing first gets a zero-delta call with true, then
			// the real delta with false.
			if (this.HasTag(TagEnum.air_unit) && this.m_healthBar.HealthBar == null)
			{
				this.m_healthBar.UpdateHealth(0f, true);
			}
			this.m_healthBar.UpdateHealth(delta, false);
		}
    }

    public void UpdateJobTime(double delta)
    {
		if (__Hitfix0_UpdateJobTime != null)
		{
			__Hitfix0_UpdateJobTime.Invoke(this, delta);
			return;
		}
		if (this.m_upgrade != null)
		{
			this.m_upgrade.UpdateJobTime(delta);
		}
		if (m_wonder != null)
		{
			this.m_wonder.UpdateJobTime(delta);
		}
		if (this.m_expansion != null)
		{
			this.m_expansion.UpdateJobTime(delta);
		}
    }

    public void UpdateLoot(TagEnum type, float delta)
    {
		if (__Hitfix0_UpdateLoot != null)
		{
			__Hitfix0_UpdateLoot.Invoke(this, type, delta);
			return;
		}
		if (this.m_harvest != null)
		{
			// The int cast truncates toward zero, so fractional loot is dropped: 12.9 becomes 12
			// and -3.7 becomes -3.
			m_harvest.StealResource(type, (int)delta);
		}
    }

    public void UpdateNonPersistentStats(bool showMessage = false)
    {
		if (__Hitfix0_UpdateNonPersistentStats != null)
		{
			__Hitfix0_UpdateNonPersistentStats.Invoke(this, showMessage);
			return;
		}
		if (this.m_upgrade != null)
		{
			this.m_upgrade.UpdateNonPersistentStats(showMessage);
		}
    }

    public void UpdateSecondaryDisplay()
    {
		if (__Hitfix0_UpdateSecondaryDisplay != null)
		{
			__Hitfix0_UpdateSecondaryDisplay.Invoke(this);
			return;
		}
		if (m_upgrade != null)
		{
			m_upgrade.UpdateSecondaryDisplay();
		}
		if (m_rotatingShooter != null)
		{
			m_rotatingShooter.UpdateSecondaryDisplay();
		}
		if (m_resourceContainer != null)
		{
			m_resourceContainer.UpdateSecondaryDisplay();
		}
		if (m_tradeGoodContainer != null)
		{
			m_tradeGoodContainer.UpdateSecondaryDisplay();
		}
		if (m_powerPlant != null)
		{
			m_powerPlant.UpdateSecondaryDisplay();
		}
		if (m_activation != null)
		{
			m_activation.UpdateSecondaryDisplay();
		}
    }

    public void UpdateSelectedWorldLocations(Vector3 size)
    {
		if (__Hitfix0_UpdateSelectedWorldLocations != null)
		{
			__Hitfix0_UpdateSelectedWorldLocations.Invoke(this, size);
			return;
		}
		if (m_expandSelection != null)
		{
			m_expandSelection.UpdateSelectedWorldLocations(size);
		}
    }

    public void UpdateTroopFormation()
    {
		if (__Hitfix0_UpdateTroopFormation != null)
		{
			__Hitfix0_UpdateTroopFormation.Invoke(this);
			return;
		}
		// Formation moves apply only to entities with a troop camp, using the MOVE method.
		if (m_troopCamp != null)
		{
			m_troopCamp.MoveTroopsIntoFormation(TroopCampHelper.MethodToFormation.MOVE);
		}
    }

    public void Upgrade_ExpandedSelection()
    {
		if (__Hitfix0_Upgrade_ExpandedSelection != null)
		{
			__Hitfix0_Upgrade_ExpandedSelection.Invoke(this);
			return;
		}
		if (m_upgrade != null && m_expandSelection != null)
		{
			// Only the lowest entities of the expanded selection are considered, and only those
			// with an upgrade component start upgrading.
			List<EntityController> lowestEntitiesInSelection = m_expandSelection.GetLowestEntitiesInSelection();
			if (lowestEntitiesInSelection.Count > 0)
			{
				using (List<EntityController>.Enumerator enumerator = lowestEntitiesInSelection.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						EntityController current = enumerator.Current;
						if (current.m_upgrade != null)
						{
							// Only this entity takes the StartUpgrade_WithPay path; the other
							// selected entities use StartUpgrade.
							if (current != this)
							{
								current.StartUpgrade(false);
							}
							else
							{
								current.StartUpgrade_WithPay(false);
							}
						}
					}
				}
			}
		}
    }

    public bool UsesBlessingBonus()
    {
		if (__Hitfix0_UsesBlessingBonus != null)
		{
			return __Hitfix0_UsesBlessingBonus.Invoke(this);
		}
		// The bonus applies unless the entity carries the opt-out tag; UsesWonderBonus below
		// follows the same pattern.
		return !HasTag(TagEnum.ignore_blessing_bonus);
    }

    public bool UseSixteenDirections()
    {
		if (__Hitfix0_UseSixteenDirections != null)
		{
			return __Hitfix0_UseSixteenDirections.Invoke(this);
		}
		// Both conditions must hold. With sixteenDirections on and sixteenDirectionsLevel set to
		// 5, a level-4 entity returns false and a level-5 entity returns true.
		return this.display.config.sixteenDirections && this.GetLevel() >= this.display.config.sixteenDirectionsLevel;
    }

    public bool UsesPlaneAI()
    {
		if (__Hitfix0_UsesPlaneAI != null)
		{
			return __Hitfix0_UsesPlaneAI.Invoke(this);
		}
		return HasTag(TagEnum.plane_ai);
    }

    public bool UsesWonderBonus()
    {
		if (__Hitfix0_UsesWonderBonus != null)
		{
			return __Hitfix0_UsesWonderBonus.Invoke(this);
		}
		return !HasTag(TagEnum.ignore_wonder_bonus);
    }

    public void WaitWhileJobTargetMoving()
    {
		if (__Hitfix0_WaitWhileJobTargetMoving != null)
		{
			__Hitfix0_WaitWhileJobTargetMoving.Invoke(this);
			return;
		}
		if (m_citizen != null)
		{
			m_citizen.WaitWhileJobTargetMoving();
		}
    }

    public int wallAttackerCount
    {
		get
		{
			if (__Hitfix0_get_wallAttackerCount != null)
			{
				return __Hitfix0_get_wallAttackerCount.Invoke(this);
			}
			return m_wallAttackerCount; 
		}
		set
		{
			if (__Hitfix0_set_wallAttackerCount != null)
			{
				__Hitfix0_set_wallAttackerCount.Invoke(this, value);
				return;
			}
			m_wallAttackerCount = value; 
			// Negative values are clamped, so setting -2 stores 0. The delegate path skips this
			// clamp.
			if (m_wallAttackerCount < 0)
			{
				m_wallAttackerCount = 0;
			}
		}
    }

    public void Withdraw()
    {
		if (__Hitfix0_Withdraw != null)
		{
			__Hitfix0_Withdraw.Invoke(this);
			return;
		}
		if (m_vault != null)
		{
			m_vault.Withdraw();
		}
    }

    private static void FadeInMusic()
    {
		if (__Hitfix0_FadeInMusic != null)
		{
			__Hitfix0_FadeInMusic.Invoke();
			return;
		}
		AudioMgr.FadeInMusic();
    }

    private void AddSelectionToMapEditor()
    {
		if (__Hitfix0_AddSelectionToMapEditor != null)
		{
			__Hitfix0_AddSelectionToMapEditor.Invoke(this);
			return;
		}
		if (IsSelectionExpanded())
		{
			// The selection is copied into a new list before the loop, so enumeration does not run
			// over the live collection while entries go to the map editor list.
			List<EntityController> selection = new List<EntityController>(GetExpandedSelection());
			foreach (EntityController entity in selection)
			{
				WinMgr.GetInstance().mapEditorWin.AddObjectToMapEditorList(entity, true, true);
			}
		}
		else
		{
			WinMgr.GetInstance().mapEditorWin.AddObjectToMapEditorList(this, true, true);
		}
    }

    private static bool AlwaysAllow()
    {
		if (__Hitfix0_AlwaysAllow != null)
		{
			return __Hitfix0_AlwaysAllow.Invoke();
		}
		// Returns true unless the delegate supplies a different answer.
		return true;
    }

    private static void FixRoadLevels()
    {
		if (__Hitfix0_FixRoadLevels != null)
		{
			__Hitfix0_FixRoadLevels.Invoke();
			return;
		}
		Util.FixRoadLevels();
    }
}
