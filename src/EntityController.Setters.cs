/*
 * Routes setter, targeting and query calls on an entity to whichever optional component fields it
 * has, so callers can use one controller without knowing which components are attached. Nearly
 * every method checks each relevant field for null and forwards only to the components present, so
 * a call on an entity that lacks them does nothing. A few setters reach several components at
 * once, such as lockdown, targeting, colour and the dialog actions. The boolean queries ask
 * components in a fixed priority order and return the first one's answer. The timed three-argument
 * lockdown also plays a debuff particle and schedules its own release after the given duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
	/// <summary>
	/// Forwards the army description to the summon-army marker, with an optional target entity;
	/// entities without a marker ignore the call.
	/// </summary>
	public void SetArmyInfo(List<TagEnum> keys, List<FuzzedInt> amounts, List<FuzzedInt> levels, bool attacker, EntityController target = null)
	{
		if (m_summonArmyMarker != null)
		{
			m_summonArmyMarker.SetArmyInfo(keys, amounts, levels, attacker, target);
		}
	}

	/// <summary>
	/// Overload that aims the army at a world position instead of an entity; otherwise it behaves
	/// like the entity-target version.
	/// </summary>
	public void SetArmyInfo(List<TagEnum> keys, List<FuzzedInt> amounts, List<FuzzedInt> levels, bool attacker, Vector3 targetLocation)
	{
		if (m_summonArmyMarker != null)
		{
			m_summonArmyMarker.SetArmyInfo(keys, amounts, levels, attacker, targetLocation);
		}
	}

	/// <summary>
	/// Sets attackMode to true whatever onOff is; only the troop component receives onOff itself.
	/// </summary>
	public void SetAttackMode(bool onOff)
	{
		attackMode = true;
		if (m_troop != null)
		{
			m_troop.SetAttackMode(onOff);
		}
	}

	public void SetAttackTarget(EntityController target)
	{
		if (m_troop != null)
		{
			m_troop.SetAttackTarget(target);
		}
	}

	public void SetBerserk(bool onoff, double duration, float damageBonus, float attackSpeedBonus)
	{
		if (m_troop != null)
		{
			m_troop.SetBerserk(onoff, duration, damageBonus, attackSpeedBonus);
		}
	}

	public void SetBuyRemaining(int amount)
	{
		if (m_purchasedResource != null)
		{
			m_purchasedResource.SetBuyRemaining(amount);
		}
	}

	/// <summary>
	/// Gives the same cancel callback to both the multidrop and the draggable purchase components
	/// when both exist, so either UI path can trigger it.
	/// </summary>
	public void SetCancelAction(Action action)
	{
		if (m_multidrop != null)
		{
			m_multidrop.SetCancelAction(action);
		}
		if (m_draggablePurchase != null)
		{
			m_draggablePurchase.SetCancelAction(action);
		}
	}

	public void SetCanSurvive(bool canSurvive)
	{
		if (m_troop != null)
		{
			m_troop.SetCanSurvive(canSurvive);
		}
	}

	/// <summary>
	/// Stores the home directly on the citizen component's field rather than calling a method on
	/// it.
	/// </summary>
	public void SetCitizenHome(EntityController home)
	{
		if (m_citizen != null)
		{
			m_citizen.home = home;
		}
	}

	/// <summary>
	/// Gives the confirmation callback to both purchase-style components, matching SetCancelAction.
	/// </summary>
	public void SetConfirmationAction(Action action)
	{
		if (m_multidrop != null)
		{
			m_multidrop.SetConfirmationAction(action);
		}
		if (m_draggablePurchase != null)
		{
			m_draggablePurchase.SetConfirmationAction(action);
		}
	}

	public void SetContributedResources(int amount)
	{
		if (m_wonder != null)
		{
			m_wonder.SetContributedResources(amount);
		}
	}

	/// <summary>
	/// The only setter here that writes a field of this controller itself, with no component check;
	/// null is accepted as is.
	/// </summary>
	public void SetCreatingFactory(EntityController creatingFactory)
	{
		m_creatingFactory = creatingFactory;
	}

	public void SetCurrentSpeedUpRequest(string messageId)
	{
		if (m_tend != null)
		{
			m_tend.SetCurrentSpeedUpRequest(messageId);
		}
	}

	public void SetDefendMode()
	{
		if (m_troop != null)
		{
			m_troop.SetDefendMode();
		}
	}

	public void SetDonatedDefendersActive(bool active)
	{
		if (m_donatedDefenders != null)
		{
			m_donatedDefenders.SetDonatedDefendersActive(active);
		}
	}

	public void SetDragger(Vector3 anchor)
	{
		if (m_draggablePurchase != null)
		{
			m_draggablePurchase.SetDragger(anchor);
		}
	}

	public void SetDuration(double duration)
	{
		if (m_eventBuilding != null)
		{
			m_eventBuilding.SetDuration(duration);
		}
	}

	public void SetEmissaryGuardWaypointDestination(Vector3 destination)
	{
		if (m_emissaryGuard != null)
		{
			m_emissaryGuard.SetWaypointDestination(destination);
		}
	}

	/// <summary>
	/// Tints the entity and its health bar with the same colour so the two stay matched.
	/// </summary>
	public void SetEntityColor(Color color)
	{
		if (m_entityColor != null)
		{
			m_entityColor.SetEntityColor(color);
		}
		if (m_healthBar != null)
		{
			m_healthBar.SetColor(color);
		}
	}

	public void SetEventStats(int uses, double duration)
	{
		if (m_boost != null)
		{
			m_boost.SetEventStats(uses, duration);
		}
	}

	public void SetGeneralDefend(bool shouldDefend)
	{
		if (m_general != null)
		{
			m_general.SetGeneralDefend(shouldDefend);
		}
	}

	/// <summary>
	/// Sends the same flag to the harvest, toll collector and vault components, each independently
	/// of the others.
	/// </summary>
	public void SetHideDisabledPick(bool active)
	{
		if (m_harvest != null)
		{
			m_harvest.SetHideDisabledPick(active);
		}
		if (m_tollCollector != null)
		{
			m_tollCollector.SetHideDisabledPick(active);
		}
		if (m_vault != null)
		{
			m_vault.SetHideDisabledPick(active);
		}
	}

	public void SetHideGuitarPick(bool yesno)
	{
		if (m_tollCollector != null)
		{
			m_tollCollector.SetHideGuitarPick(yesno);
		}
		if (m_harvest != null)
		{
			m_harvest.SetHideGuitarPick(yesno);
		}
		if (m_vault != null)
		{
			m_vault.SetHideGuitarPick(yesno);
		}
	}

	public void SetHomeMode(bool onOff)
	{
		if (m_troop != null)
		{
			m_troop.SetHomeMode(onOff);
		}
	}

	/// <summary>
	/// Calls isobody with no null check, so isobody must be assigned before this is used.
	/// </summary>
	public void SetInvalidLayouts()
	{
		isobody.SetInvalidLayouts();
	}

	public void SetInvulnerable(bool onoff, double duration)
	{
		if (m_troop != null)
		{
			m_troop.SetInvulnerable(onoff, duration);
		}
	}

	public void SetIsExpandSelectionChild(bool value)
	{
		if (m_expandSelection != null)
		{
			m_expandSelection.IsChild = value;
		}
	}

	public void SetLastSpeedupRequestTime(double time)
	{
		if (m_tend != null)
		{
			m_tend.SetLastSpeedupRequestTime(time);
		}
	}

	/// <summary>
	/// A tower troop keeps its own level field, and the same value is also copied to the upgrade
	/// and troop components when they exist, so every level holder sees one number.
	/// </summary>
	public void SetLevel(int level)
	{
		if (IsTowerTroop())
		{
			m_towerTroopLevel = level;
		}
		if (m_upgrade != null)
		{
			m_upgrade.level = level;
		}
		if (m_troop != null)
		{
			m_troop.level = level;
		}
	}

	public void SetStage(int stage)
	{
		if (m_troop != null)
		{
			m_troop.stage = stage;
		}
	}

	public void SetEquipMent(List<Equipment> eqs)
	{
		if (m_troop != null)
		{
			m_troop.Equipments = eqs;
		}
	}

	/// <summary>
	/// Timed lockdown that reaches every lockdown-capable component. flag records whether any of
	/// them exists; with none, no particle plays and no release is scheduled.
	/// </summary>
	public void SetLockdown(bool onoff, bool bIsBlitzkrieg, double duration)
	{
		bool flag = false;
		if (m_cannon != null)
		{
			m_cannon.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_doDamageAoE != null)
		{
			m_doDamageAoE.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_defenderFactory != null)
		{
			m_defenderFactory.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_general != null)
		{
			m_general.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_mongolGeneral != null)
		{
			m_mongolGeneral.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_donatedDefenders != null)
		{
			m_donatedDefenders.SetLockdown(onoff, duration);
			flag = true;
		}
		if (m_troop != null)
		{
			m_troop.SetLockdown(onoff, duration);
			flag = true;
		}
		if (!flag)
		{
			return;
		}
		// Only switching on changes particles, and the other particle is stopped first, so at most
		// one of the two debuff effects shows from here. For example, a blitzkrieg lockdown stops
		// lockdown_debuff and plays onslaught_debuff.
		if (onoff)
		{
			if (bIsBlitzkrieg)
			{
				StopParticle(TagEnum.lockdown_debuff);
				PlayParticle(TagEnum.onslaught_debuff);
			}
			else
			{
				StopParticle(TagEnum.onslaught_debuff);
				PlayParticle(TagEnum.lockdown_debuff);
			}
		}
		// The release is scheduled whenever any component exists, even when onoff is false. Once
		// the wait set by duration, cast to float, is over, the delegate turns lockdown off on
		// each component still present and stops the particle picked by bIsBlitzkrieg.
		Util.WaitSeconds(this, (float)duration, delegate
		{
			if (m_cannon != null)
			{
				m_cannon.SetLockdown(false, 0.0);
			}
			if (m_doDamageAoE != null)
			{
				m_doDamageAoE.SetLockdown(false, 0.0);
			}
			if (m_defenderFactory != null)
			{
				m_defenderFactory.SetLockdown(false, 0.0);
			}
			if (m_general != null)
			{
				m_general.SetLockdown(false, 0.0);
			}
			if (m_mongolGeneral != null)
			{
				m_mongolGeneral.SetLockdown(false, 0.0);
			}
			if (m_donatedDefenders != null)
			{
				m_donatedDefenders.SetLockdown(false, 0.0);
			}
			if (m_troop != null)
			{
				m_troop.SetLockdown(false, 0.0);
			}
			if (bIsBlitzkrieg)
			{
				StopParticle(TagEnum.onslaught_debuff);
			}
			else
			{
				StopParticle(TagEnum.lockdown_debuff);
			}
		});
	}

	/// <summary>
	/// Untimed overload: it forwards onoff and duration to the same seven components, with no
	/// particles and no release of its own.
	/// </summary>
	public void SetLockdown(bool onoff, double duration)
	{
		if (m_cannon != null)
		{
			m_cannon.SetLockdown(onoff, duration);
		}
		if (m_doDamageAoE != null)
		{
			m_doDamageAoE.SetLockdown(onoff, duration);
		}
		if (m_defenderFactory != null)
		{
			m_defenderFactory.SetLockdown(onoff, duration);
		}
		if (m_general != null)
		{
			m_general.SetLockdown(onoff, duration);
		}
		if (m_mongolGeneral != null)
		{
			m_mongolGeneral.SetLockdown(onoff, duration);
		}
		if (m_donatedDefenders != null)
		{
			m_donatedDefenders.SetLockdown(onoff, duration);
		}
		if (m_troop != null)
		{
			m_troop.SetLockdown(onoff, duration);
		}
	}

	/// <summary>
	/// Both caravan loot and troop components receive the same maximum, so an entity with both gets
	/// a single value.
	/// </summary>
	public void SetMaxHealth(int amount)
	{
		if (m_caravanLoot != null)
		{
			m_caravanLoot.SetMaxHealth(amount);
		}
		if (m_troop != null)
		{
			m_troop.SetMaxHealth(amount);
		}
	}

	public void SetNonPersistentItemStats(int level)
	{
		if (m_upgrade != null)
		{
			m_upgrade.SetNonPersistentItemStats(level);
		}
	}

	public void SetOccupied(bool occupied)
	{
		if (m_road != null)
		{
			m_road.SetOccupied(occupied);
		}
	}

	/// <summary>
	/// The false second argument is always passed to isobody.SetPosition here, and isobody is not
	/// null-checked.
	/// </summary>
	public void SetPosition(Vector3 position)
	{
		isobody.SetPosition(position, false);
	}

	public void SetPurchaser(ItemPurchaser purchaser)
	{
		if (m_multidrop != null)
		{
			m_multidrop.SetPurchaser(purchaser);
		}
		if (m_draggablePurchase != null)
		{
			m_draggablePurchase.SetPurchaser(purchaser);
		}
	}

	/// <summary>
	/// Writes the amount for the given resource tag straight into m_stats, with no component check.
	/// </summary>
	public void SetResource(TagEnum type, int amount)
	{
		m_stats.Set(type, amount);
	}

	public void SetSelectedInfoWin(SelectedInfoWinController controller)
	{
		if (m_draggablePurchase != null)
		{
			m_draggablePurchase.SetSelectedInfoWin(controller);
		}
	}

	public void SetShipmentName(string shipmentName)
	{
		if (m_emissary != null)
		{
			m_emissary.SetShipmentName(shipmentName);
		}
	}

	public void SetStagTime()
	{
		if (m_huntableSpawner != null)
		{
			m_huntableSpawner.SetStagTime();
		}
	}

	/// <summary>
	/// Suppression reaches cannons, defender factories and area-damage components only, a smaller
	/// set than lockdown.
	/// </summary>
	public void SetSuppressed(double duration, float amount)
	{
		if (m_cannon != null)
		{
			m_cannon.SetSuppressed(duration, amount);
		}
		if (m_defenderFactory != null)
		{
			m_defenderFactory.SetSuppressed(duration, amount);
		}
		if (m_doDamageAoE != null)
		{
			m_doDamageAoE.SetSuppressed(duration, amount);
		}
	}

	/// <summary>
	/// One target is sent to every attacking component present (troop, cannon, rotating shooter,
	/// garrisoned defender), so a building with several of them aims them all at the same entity.
	/// </summary>
	public void SetTarget(EntityController target)
	{
		if (m_troop != null)
		{
			m_troop.SetTarget(target);
		}
		if (m_cannon != null)
		{
			m_cannon.SetTarget(target);
		}
		if (m_rotatingShooter != null)
		{
			m_rotatingShooter.SetTarget(target);
		}
		if (m_garrisonedDefender != null)
		{
			m_garrisonedDefender.SetTarget(target);
		}
	}

	public void SetTargetLocation(Vector3 target)
	{
		if (m_troop != null)
		{
			m_troop.SetTargetLocation(target);
		}
	}

	public void SetTileset(string tileset)
	{
		if (m_tileset != null)
		{
			m_tileset.SetTileset(tileset);
		}
	}

	public void SetTroopHome(EntityController home)
	{
		if (m_troop != null)
		{
			m_troop.SetTroopHome(home);
		}
	}

	public void SetUpgradingRoad(EntityController road)
	{
		if (m_roadUpgrade != null)
		{
			m_roadUpgrade.SetUpgradingRoad(road);
		}
	}

	public void SetUsedBatteringRamSkill()
	{
		if (m_troop != null)
		{
			m_troop.SetUsedBatteringRamSkill();
		}
	}

	public void ShootAtTarget(EntityController target)
	{
		if (m_troop != null)
		{
			m_troop.ShootAtTarget(target);
		}
	}

	public bool ShouldDamageReduction()
	{
		// False when there is no trap; otherwise the trap decides.
		return m_trap != null && m_trap.ShouldDamageReduction();
	}

	/// <summary>
	/// A general component's answer wins. Without one, the result is true only when a mongol
	/// general component exists, which is not consulted further.
	/// </summary>
	public bool ShouldGeneralDefend()
	{
		if (m_general != null)
		{
			return m_general.ShouldGeneralDefend();
		}
		return m_mongolGeneral != null;
	}

	/// <summary>
	/// The first component in this priority list decides. An FTUE true ends the search at once, but
	/// an FTUE false falls through to the other checks. Example: an entity with both harvest and
	/// vault components returns the harvest answer, and the vault is never asked.
	/// </summary>
	public bool ShouldHarvestOnTap()
	{
		if (m_ftue != null && m_ftue.ShouldHarvestOnTap())
		{
			return true;
		}
		if (m_emissary != null)
		{
			return m_emissary.ShouldHarvestOnTap();
		}
		if (m_harvest != null)
		{
			return m_harvest.ShouldHarvestOnTap();
		}
		if (m_tollCollector != null)
		{
			return m_tollCollector.ShouldHarvestOnTap();
		}
		if (m_wonder != null)
		{
			return m_wonder.ShouldHarvestOnTap();
		}
		if (m_freeMercenaries != null)
		{
			return m_freeMercenaries.ShouldHarvestOnTap();
		}
		// Town halls are picked by tag rather than by a component field, and then ask m_upgrade
		// without checking it for null.
		if (GetTagComponent().HasTag(TagEnum.town_hall))
		{
			return m_upgrade.ShouldHarvestOnTap();
		}
		if (m_library != null)
		{
			return m_library.ShouldHarvestOnTap();
		}
		if (m_expansion != null)
		{
			return m_expansion.ShouldHarvestOnTap();
		}
		if (m_armory != null)
		{
			return m_armory.ShouldHarvestOnTap();
		}
		if (m_technology != null)
		{
			return m_technology.ShouldHarvestOnTap();
		}
		if (m_leagueBoat != null)
		{
			return m_leagueBoat.ShouldHarvestOnTap();
		}
		if (m_vault != null)
		{
			return m_vault.ShouldHarvestOnTap();
		}
		if (m_trap != null)
		{
			return m_trap.ShouldHarvestOnTap();
		}
		if (m_eventGeneralBuilding != null)
		{
			return m_eventGeneralBuilding.ShouldHarvestOnTap();
		}
		if (m_eventPresentWorkshop != null)
		{
			return m_eventPresentWorkshop.ShouldHarvestOnTap();
		}
		if (m_eventSpellFactory != null)
		{
			return m_eventSpellFactory.ShouldHarvestOnTap();
		}
		return false;
	}

	/// <summary>
	/// The trap's answer is final even when false, so slow and wonder components are asked only on
	/// entities without a trap.
	/// </summary>
	public bool ShouldSlow()
	{
		if (m_trap != null)
		{
			return m_trap.ShouldSlow();
		}
		if (m_slow != null)
		{
			return m_slow.ShouldSlow();
		}
		if (m_wonder != null)
		{
			return m_wonder.ShouldSlow();
		}
		return false;
	}

	/// <summary>
	/// Excludes air units and both heavy tank tags outright, and the other cases by level. Cavalry
	/// warps in up to level 5 (level 6 returns false), and generals warp in up to level 79 (level
	/// 80 returns false). Any other entity returns true.
	/// </summary>
	public bool ShouldWarpIn()
	{
		if (HasTag(TagEnum.air_unit))
		{
			return false;
		}
		if (HasTag(TagEnum.heavytank))
		{
			return false;
		}
		if (HasTag(TagEnum.merc_industrial_heavytank))
		{
			return false;
		}
		if (HasTag(TagEnum.cavalry) && GetLevel() > 5)
		{
			return false;
		}
		if (HasTag(TagEnum.general) && GetLevel() > 79)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Both garrisoned and event-general buildings can show defenders; each one present is told to.
	/// </summary>
	public void ShowDefenders()
	{
		if (m_garrisonedDefender != null)
		{
			m_garrisonedDefender.ShowDefenders();
		}
		if (m_eventGeneralBuilding != null)
		{
			m_eventGeneralBuilding.ShowDefenders();
		}
	}

	public void ShowGroupObjects(string groupId)
	{
		if (m_group != null)
		{
			m_group.ShowGroupObjects(groupId);
		}
	}

	public void ShowMercInfo()
	{
		if (m_goodyCamp != null)
		{
			m_goodyCamp.ShowMercInfo();
		}
	}
}
