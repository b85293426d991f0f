/*
 * Answers yes/no questions about an entity, mostly by forwarding to whichever optional component
 * field it has (troop, gate, upgrade, armory and others) and returning false when that field is
 * absent. Each check first tests a matching __Hitfix0_ or __Hitfix1_ delegate field and, when that
 * is set, returns its result instead of running the body. Some checks look only at tags or at
 * isobody. IsFull adds up queued work across every factory with the same tag, using Main's
 * tagQuery and the troop or spell managers. Checks that consult several components return from the
 * first non-null one, so the order of the if-chain decides which component answers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class EntityController
{
    /* Functions supplying data relevant to the entity.
     * Grouped functions and alphabetized so that it is easier to find functions within the set.
    */
    public bool IsFleeing(){
        // When the __Hitfix0_IsFleeing delegate is set, its result fully replaces the check below.
        // Every method in this class opens with the same pattern.
        if (__Hitfix0_IsFleeing != null) return __Hitfix0_IsFleeing (this);
        // Only entities with a fauna component can report fleeing.
        if (m_fauna != null)
            return m_fauna.IsFleeing();
        return false;
    }

    public bool IsFreeUnderFive() {
        if (__Hitfix0_IsFreeUnderFive != null) return __Hitfix0_IsFreeUnderFive (this);
        // Both conditions must hold: FreeUnderFive() must be true and GetJobTimeLeft() must be
        // strictly below 300, so a job with exactly 300 left does not qualify.
        return (FreeUnderFive() && GetJobTimeLeft() < 300);
    }

    public bool IsFull() {
        if (__Hitfix0_IsFull != null) return __Hitfix0_IsFull (this);
        // Stays false unless a branch below sets it, so an upgrading entity, or one matching none
        // of the components or tags, is never reported full.
        bool isFull = false;

        // The whole capacity test is skipped while IsUpgrading() is true, which also covers
        // upgrading wonders and expansions being cleared.
        if (!IsUpgrading()) {	// Upgrade drawer will be capping troops only during idle
            // Forts and air barracks are excluded here even if they carry a troop factory, so they
            // fall through to their own branches further down.
            if (m_troopFactory != null && !HasTag(TagEnum.fort) && !HasTag(TagEnum.air_barracks)) {	// Idle troop factory
                int icount = 0;
                // Queued population is summed over every ground_factory entity, not just this one,
                // and compared with the capacity troopMgr returns for CapStat().
                foreach (EntityController troopFactory in Main.GetInstance().tagQuery.Get(TagEnum.ground_factory)) {
                    icount += troopFactory.GetEnqueuedTroopPopulation();
                }

                int totalPopCount = icount + Main.GetInstance().troopMgr.GetTotalTroopPopulation(CapStat());
                // Example: 12 queued plus 48 trained against a capacity of 60 gives 60 >= 60, so
                // the factory counts as full.
                isFull = totalPopCount >= Main.GetInstance().troopMgr.GetTroopCapacity(CapStat());
            }
            else if(m_spellFactory != null){
                int icount = 0;
                foreach (EntityController spellFactory in Main.GetInstance().tagQuery.Get(TagEnum.spell_factory)) {
                    icount += spellFactory.GetEnqueuedSpellCount();
                }

                // Capacity comes from this factory's own queue capacity. The count includes spells
                // enqueued in every spell_factory plus those SpellMgr already holds.
                int globalCapacity = m_spellFactory.GetQueueCapacity();
                int spellTotal = icount + SpellMgr.instance.GetTotalSpellCount();
                isFull = spellTotal >= globalCapacity;
            }
            else if (HasTag(TagEnum.mercenary_camp)) {
                // Both counts are divided by GlobalVars.MercArmyBlockSize using integer division,
                // so fullness is measured in whole blocks. With a block size of 5, a population of
                // 14 is 2 blocks and a cap of 15 is 3 blocks, so the camp is not full.
                int blockedCount = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
                int blockedCap = GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
                isFull = blockedCount >= blockedCap;
            }
            else if (HasTag(TagEnum.fort)) {
                // The fort is full once the number of active generals reaches the player's total
                // max GENERALS stat from pm.
                List<TagEnum> activeGenerals = GetActiveGenerals();
                int fortGeneralCap = pm.GetTotalMaxStat(TagEnum.GENERALS);
                isFull = activeGenerals.Count >= fortGeneralCap;
            }
            else if (HasTag(TagEnum.air_barracks)) {
                int icount = 0;
                // Same calculation as the ground branch, but queued population is summed over
                // air_barracks entities only.
                foreach (EntityController troopFactory in Main.GetInstance().tagQuery.Get(TagEnum.air_barracks)) {
                    icount += troopFactory.GetEnqueuedTroopPopulation();
                }

                int totalPopCount = icount + Main.GetInstance().troopMgr.GetTotalTroopPopulation(CapStat());
                isFull = totalPopCount >= Main.GetInstance().troopMgr.GetTroopCapacity(CapStat());
            }
        }

        return isFull;
    }

    public bool IsGate() {
        if (__Hitfix0_IsGate != null) return __Hitfix0_IsGate (this);
        // ReferenceEquals compares the raw reference and bypasses any overloaded equality operator
        // on the field's type, unlike the != null tests used elsewhere.
        return !ReferenceEquals(m_gate,null);
    }

    public bool IsGateOpen() {
        if (__Hitfix0_IsGateOpen != null) return __Hitfix0_IsGateOpen (this);
        if (m_gate != null)
            return m_gate.IsGateOpen();
        return false;
    }

    public bool IsGatePlacementAllowed() {
        if (__Hitfix0_IsGatePlacementAllowed != null) return __Hitfix0_IsGatePlacementAllowed (this);
        if (m_gate != null)
            return m_gate.PlacementAllowed();
        return false;
    }

    public bool IsGeneral() {
        if (__Hitfix0_IsGeneral != null) return __Hitfix0_IsGeneral (this);
        return (m_troop != null && m_troop.IsGeneral());
    }

    /// <summary>
    /// This overload asks the armory whether a tag type is a general; the parameterless overload
    /// asks whether this entity's troop is one. Each overload has its own delegate field,
    /// __Hitfix0_ or __Hitfix1_.
    /// </summary>
    public bool IsGeneral(TagEnum type) {
        if (__Hitfix1_IsGeneral != null) return __Hitfix1_IsGeneral (this, type);
        return (m_armory != null && m_armory.IsGeneral(type));
    }

    public bool IsGeneralOnCooldown(TagEnum general) {
        if (__Hitfix0_IsGeneralOnCooldown != null) return __Hitfix0_IsGeneralOnCooldown (this, general);
        return (m_general != null && m_general.IsGeneralOnCooldown(general));
    }

    public bool IsGeneralQueued() {
        if (__Hitfix0_IsGeneralQueued != null) return __Hitfix0_IsGeneralQueued (this);
        return (m_troopFactory != null && m_troopFactory.IsGeneralQueued());
    }

    public bool IsHealer() {
        if (__Hitfix0_IsHealer != null) return __Hitfix0_IsHealer (this);
        return (m_troop != null && m_troop.isHealer);
    }

    public bool IsHuntable() {
        if (__Hitfix0_IsHuntable != null) return __Hitfix0_IsHuntable (this);
        return (!ReferenceEquals(m_huntable,null));
    }

    public bool IsHuntableSpawner() {
        if (__Hitfix0_IsHuntableSpawner != null) return __Hitfix0_IsHuntableSpawner (this);
        return (!ReferenceEquals(m_huntableSpawner, null));
    }

    public bool IsInAttackMode() {
        if (__Hitfix0_IsInAttackMode != null) return __Hitfix0_IsInAttackMode (this);
        return attackMode;
    }

    //tutorial citizen conversation
    public bool IsInConversation()
    {
        if (__Hitfix0_IsInConversation != null) return __Hitfix0_IsInConversation (this);
        return (m_citizen != null && m_citizen.isInConversation);
    }

    public bool IsInExpandedSelection(EntityController entity) {
        if (__Hitfix0_IsInExpandedSelection != null) return __Hitfix0_IsInExpandedSelection (this, entity);
        return (m_expandSelection != null && m_expandSelection.IsInExpandedSelection(entity));
    }

    public bool IsInLowestEntitiesSelection()
    {
        if (__Hitfix0_IsInLowestEntitiesSelection != null) return __Hitfix0_IsInLowestEntitiesSelection (this);
        // True when there is no expand-selection helper or its lowest-entities list is empty, so
        // an entity with nothing to filter counts as lowest. Otherwise this entity must be in that
        // list. GetLowestEntitiesInSelection is called twice, once for the count and once for the
        // lookup.
        return (m_expandSelection == null || m_expandSelection.GetLowestEntitiesInSelection().Count == 0) ||
               m_expandSelection.GetLowestEntitiesInSelection().Contains(this);
    }

    public bool IsJobComplete() {
        if (__Hitfix0_IsJobComplete != null) return __Hitfix0_IsJobComplete (this);
        // Only the first non-null component in this chain answers. For example, an entity with
        // both an upgrade and a wonder component reports the upgrade's job state.
        if (m_upgrade != null) {
            return m_upgrade.IsJobComplete();
        } else if (m_debris != null) {
            return m_debris.IsJobComplete();
        } else if (m_expansion != null) {
            return m_expansion.IsJobComplete();
        } else if (m_goldMine != null) {
            return m_goldMine.IsJobComplete();
        } else if (m_goodyHut != null) {
            return m_goodyHut.IsJobComplete();
        } else if (m_goodyCamp != null) {
            return m_goodyCamp.IsJobComplete();
        } else if (m_huntable != null) {
            return m_huntable.IsJobComplete();
        } else if (m_wonder != null) {
            return m_wonder.IsJobComplete();
        } else if (m_gatherable != null) {
            return m_gatherable.IsJobComplete();
        } else {
            return false;
        }
    }

    public bool IsLayoutValid(int layout) {
        if (__Hitfix0_IsLayoutValid != null) return __Hitfix0_IsLayoutValid (this, layout);
        // isobody is used without a null check, so it must be set before any layout or position
        // check is made.
        return isobody.IsLayoutValid(layout);
    }

    //Check if the unit is in lockdown (non controllable)
    public bool IsLockdown() {
        if (__Hitfix0_IsLockdown != null) return __Hitfix0_IsLockdown (this);
        // Order sets priority: an entity with both a general and a troop component reports the
        // general's lockdown, since m_general is checked before m_troop.
        if (m_cannon != null) {
            return m_cannon.IsLockdown();
        } else if (m_doDamageAoE != null) {
            return m_doDamageAoE.IsLockdown();
        } else if (m_defenderFactory != null) {
            return m_defenderFactory.IsLockdown();
        } else if (m_general != null) {
            return m_general.IsLockdown();
        } else if (m_donatedDefenders != null) {
            return m_donatedDefenders.IsLockdown();
        } else if (m_troop != null) {
            return m_troop.IsLockdown();
        } else if (m_mongolGeneral != null) {
            return m_mongolGeneral.IsLockdown();
        }

        return false;
    }

    public bool IsMercenary() {
        if (__Hitfix0_IsMercenary != null) return __Hitfix0_IsMercenary (this);
        return (m_troop != null && m_troop.IsMercenary());
    }

    public bool IsMilitaryBuilding() {
        if (__Hitfix0_IsMilitaryBuilding != null) return __Hitfix0_IsMilitaryBuilding (this);
        // Any one of the troop_factory, troop_camp or armory tags makes the entity a military
        // building.
        return (GetTagComponent().HasTag(TagEnum.troop_factory) || GetTagComponent().HasTag(TagEnum.troop_camp)
            || GetTagComponent().HasTag(TagEnum.armory));
    }

    public bool IsMovable() {
        if (__Hitfix0_IsMovable != null) return __Hitfix0_IsMovable (this);
        return Tag.HasTag(this,TagEnum.moveable);
    }

    // Check if the entity is one of the index or road multi drop
    public bool IsMultiDrop() {
        if (__Hitfix0_IsMultiDrop != null) return __Hitfix0_IsMultiDrop (this);
        // Decided only by whether c.multidropHelperConfig is set, not by any component field on
        // the entity.
        return (!ReferenceEquals(c.multidropHelperConfig, null));
    }

    public bool IsNationSpecific() {
        if (__Hitfix0_IsNationSpecific != null) return __Hitfix0_IsNationSpecific (this);
        bool isNationSpecific = false;

        // The flags are ORed, so either the upgrade component or the age display config marking
        // nation-specific is enough. With neither component the result is false.
        if(m_upgrade != null){
            isNationSpecific |= m_upgrade.IsNationSpecific();
        }
        if(m_ageDisplay != null){
            isNationSpecific |= m_ageDisplay.Config().nationSpecific;
        }

        return isNationSpecific;
    }

    //Check if the entity is "critical" (used to value the health bar red during a war)
    public bool IsNonCritical() {
        if (__Hitfix0_IsNonCritical != null) return __Hitfix0_IsNonCritical (this);
        // Any one of these tags makes the entity non-critical; every other entity counts as
        // critical.
        return (HasTag(TagEnum.exclude_war_base) || HasTag(TagEnum.shipment) || HasTag(TagEnum.fruit_tree) ||
        HasTag(TagEnum.mine) || HasTag(TagEnum.blessing) || HasTag(TagEnum.debris));
    }

    //Check if a road is occupied
    public bool IsOccupied() {
        if (__Hitfix0_IsOccupied != null) return __Hitfix0_IsOccupied (this);
        if(m_road != null)
            return m_road.IsOccupied();
        return false;
    }

    public bool IsParentInExpandSelection() {
        if (__Hitfix0_IsParentInExpandSelection != null) return __Hitfix0_IsParentInExpandSelection (this);
        // True when at least one entity is currently selected through this entity's
        // expand-selection helper.
        return (m_expandSelection != null && m_expandSelection.GetAllSelected().Count > 0);
    }

    public bool IsPlayerStatContainer(TagEnum statName)	{
        if (__Hitfix0_IsPlayerStatContainer != null) return __Hitfix0_IsPlayerStatContainer (this, statName);
        bool containsStat = false;

        // Only entities tagged storage can hold a player stat; for any other entity the result is
        // false without consulting the resource container.
        if (m_tag.HasTag(TagEnum.storage)) {
            containsStat = m_resourceContainer.GetResourceTypes().Contains(statName);
        }
        
        return containsStat;
    }

    public bool IsPositionValid() {
        if (__Hitfix0_IsPositionValid != null) return __Hitfix0_IsPositionValid (this);
         return isobody.IsPositionValid();
    }

    // Check if entity is a multi drop prepurchase
    public bool IsPrepurchase() {
        if (__Hitfix0_IsPrepurchase != null) return __Hitfix0_IsPrepurchase (this);
        // A multidrop component takes precedence over a draggable purchase, and IsPurchaseMode
        // follows the same order.
        if (m_multidrop != null) {
            return m_multidrop.IsPrepurchase();
        }
        if (m_draggablePurchase != null) {
            return m_draggablePurchase.IsPrepurchase();
        }
        return false;
    }

    // Check if entity is in purchase mode
    public bool IsPurchaseMode() {
        if (__Hitfix0_IsPurchaseMode != null) return __Hitfix0_IsPurchaseMode (this);
        if (m_multidrop != null) {
            return m_multidrop.IsPurchaseMode();
        }
        if (m_draggablePurchase != null) {
            return m_draggablePurchase.IsPurchaseMode();
        }

        return false;
    }

    // Check if troop is queued for a quickmarch
    public bool IsQuickMarch() {
        if (__Hitfix0_IsQuickMarch != null) return __Hitfix0_IsQuickMarch (this);
        return (m_troop != null && m_troop.IsQuickMarch());
    }

    // Check if rallying point
    public bool IsRallying() {
        if (__Hitfix0_IsRallying != null) return __Hitfix0_IsRallying (this);
        return (m_troop != null && m_troop.IsRallying());
    }

    // Check if a troop is ranged
    public bool IsRangedUnit() {
        if (__Hitfix0_IsRangedUnit != null) return __Hitfix0_IsRangedUnit (this);
        return (m_troop != null && m_troop.IsRangedUnit());
    }

    public bool IsRebateAvailable() {
        if (__Hitfix0_IsRebateAvailable != null) return __Hitfix0_IsRebateAvailable (this);
        // Sub-selected entities in expand-selection do not get rebates
        if(m_expandSelection != null && m_expandSelection.IsChild)
            return false;
        
        // If current cost is in gems, no rebates
        if(m_upgrade != null){
            // Only the Key of GetRebate(true, 0) is read, and a GEMS key ends the check with
            // false.
            if(m_upgrade.GetRebate(true, 0).Key == TagEnum.GEMS){
                return false;
            }
        }

        // Can't get rebates from deployed event structures
        if(IsEventBuilding())
            return false;

        // Once the exclusions are passed, availability depends only on the player's total
        // BUILDING_REBATE_AMOUNT stat being positive; zero or less means no rebate.
        return (pm.GetTotalStat(TagEnum.BUILDING_REBATE_AMOUNT) > 0);
    }

    public bool IsRegenerating() {
        if (__Hitfix0_IsRegenerating != null) return __Hitfix0_IsRegenerating (this);
        return m_buildingRegenerating;
    }

    // A research or coin research is in progress
    public bool IsResearching() {
        if (__Hitfix0_IsResearching != null) return __Hitfix0_IsResearching (this);
        // Armory is checked first, then technology, library and spell research, and the first
        // component present answers.
        if (m_armory != null) {
            return m_armory.IsResearching();
        }
        if (m_technology != null) {
            return m_technology.IsResearching();
        }
        if (m_library != null) {
            return m_library.IsResearching();
        }
        if (m_spellResearch != null) {
            return m_spellResearch.IsResearching();
        }
        return false;
    }

    public bool IsResourceContainer() {
        if (__Hitfix0_IsResourceContainer != null) return __Hitfix0_IsResourceContainer (this);
        return (!ReferenceEquals(m_resourceContainer,null));
    }

    public bool IsResourceGenerator() {
        if (__Hitfix0_IsResourceGenerator != null) return __Hitfix0_IsResourceGenerator (this);
        return (!ReferenceEquals(m_harvest,null));
    }

    public bool IsRoadNetworkUpgrading() {
        if (__Hitfix0_IsRoadNetworkUpgrading != null) return __Hitfix0_IsRoadNetworkUpgrading (this);
        if(m_roadUpgrade != null){
            // Asks the road upgrade component about the network, unlike IsRoadUpgrading, which
            // asks the entity's own upgrade component.
            return m_roadUpgrade.IsUpgrading();
        }
        return false;
    }

    // Check if this is a road upgrade
    public bool IsRoadUpgrading() {
        if (__Hitfix0_IsRoadUpgrading != null) return __Hitfix0_IsRoadUpgrading (this);
        return (m_upgrade != null && m_upgrade.IsRoadUpgrading());
    }

    public bool IsSelected() {
        if (__Hitfix0_IsSelected != null) return __Hitfix0_IsSelected (this);
        // m_selectedInfo is dereferenced without a null check, so it must be set before selection
        // is queried.
        return m_selectedInfo.IsSelected();
    }

    public bool IsSelectingNation() {
        if (__Hitfix0_IsSelectingNation != null) return __Hitfix0_IsSelectingNation (this);
        return (m_nationSelecter != null && m_nationSelecter.IsSelectingNation());
    }

    public bool IsSelectionExpanded() {
        if (__Hitfix0_IsSelectionExpanded != null) return __Hitfix0_IsSelectionExpanded (this);
        return (m_expandSelection != null && m_expandSelection.IsSelectionExpanded());
    }

    public bool IsSpell(TagEnum type) {
        if (__Hitfix0_IsSpell != null) return __Hitfix0_IsSpell (this, type);
        return (m_armory != null && m_armory.IsSpell(type));
    }

    public bool IsSpellUnlocked(TagEnum type) {
        if (__Hitfix0_IsSpellUnlocked != null) return __Hitfix0_IsSpellUnlocked (this, type);
        return (m_spellFactory != null && m_spellFactory.IsSpellUnlocked(type));
    }

    public bool IsStashable() {
        if (__Hitfix0_IsStashable != null) return __Hitfix0_IsStashable (this);
        return (!ReferenceEquals(m_stashable, null));
    }

    // Check if a troop is active stealth
    public bool IsStealth() {
        if (__Hitfix0_IsStealth != null) return __Hitfix0_IsStealth (this);
        return (m_troop != null && m_troop.IsStealth());
    }

    // Check if a troop is suppressed
    public bool IsSuppressed() {
        if (__Hitfix0_IsSuppressed != null) return __Hitfix0_IsSuppressed (this);
        return (m_troop != null && m_troop.IsSuppressed());
    }

    // Check if library techs are already processed
    public bool IsTechProcessed() {
        if (__Hitfix0_IsTechProcessed != null) return __Hitfix0_IsTechProcessed (this);
        // Reads the library's techsProcessed flag directly; entities without a library report
        // false.
        return (m_library != null && m_library.techsProcessed);
    }

    public bool IsTowerTroop() {
        if (__Hitfix0_IsTowerTroop != null) return __Hitfix0_IsTowerTroop (this);
        return Tag.HasTag(this,TagEnum.tower_troop);
    }

    //Check if an explosive trap is fired
    public bool IsTrapFired() {
        if (__Hitfix0_IsTrapFired != null) return __Hitfix0_IsTrapFired (this);
        if(m_trap != null)
            return m_trap.IsTrapFired();
        return false;
    }

    //Check if a trap is spent
    public bool IsTrapSpent() {
        if (__Hitfix0_IsTrapSpent != null) return __Hitfix0_IsTrapSpent (this);
        if(m_trap != null)
            return m_trap.IsTrapSpent();
        return false;
    }

    public bool IsTroop() {
        if (__Hitfix0_IsTroop != null) return __Hitfix0_IsTroop (this);
        // This overload tests for a troop component on the entity, while the TagEnum overload asks
        // the armory about a troop type.
        return (!ReferenceEquals(m_troop,null));
    }

    public bool IsTroop(TagEnum type) {
        if (__Hitfix1_IsTroop != null) return __Hitfix1_IsTroop (this, type);
        return (m_armory != null && m_armory.IsTroop(type));
    }

    public bool IsTroopUnlocked(TagEnum type) {
        if (__Hitfix0_IsTroopUnlocked != null) return __Hitfix0_IsTroopUnlocked (this, type);
        return (m_troopFactory != null && m_troopFactory.IsTroopUnlocked(type));
    }

    //Check if entity can be upgraded
    public bool IsUpgradable() {
        if (__Hitfix0_IsUpgradable != null) return __Hitfix0_IsUpgradable (this);
        bool canBeUpgraded = false;

        if (m_upgrade != null) {
            // An entity with an upgrade component is still not upgradable when it also has an
            // event building component.
            if (m_eventBuilding == null) {
                canBeUpgraded |= true;
            }
        }

        return canBeUpgraded;
    }

    // Check if an entity is upgrading
    // Upgrading buildings will be shown with timer and slider in window.
    public bool IsUpgrading() {
        if (__Hitfix0_IsUpgrading != null) return __Hitfix0_IsUpgrading (this);
        if(m_upgrade != null){
            // Upgrade takes precedence over wonder and expansion. An expansion being cleared
            // counts as upgrading, which also makes IsFull skip its capacity check.
            return m_upgrade.IsUpgrading();
        }
        if(m_wonder != null){
            return m_wonder.IsUpgrading();
        }
        if(m_expansion != null)
        {
            return m_expansion.IsBeingCleared();
        }

        return false;
    }

    public bool IsValidMultiLayout() {
        if (__Hitfix0_IsValidMultiLayout != null) return __Hitfix0_IsValidMultiLayout (this);
        return isobody.IsValidMultiLayout();
    }

    public bool IsVulnerable(){
        if (__Hitfix0_IsVulnerable != null) return __Hitfix0_IsVulnerable (this);
        // Vulnerable means the iso body's z position is at or above -3.0; for example, z = -2.5 is
        // vulnerable and z = -4 is not.
        return isobody.position.z >= -3.0f;
    }

    // Check if the entity is part off the wall category
    public bool IsWall() {
        if (__Hitfix0_IsWall != null) return __Hitfix0_IsWall (this);
        // Gates count as walls here, but IsWallPlacementAllowed consults only m_wall, so a
        // gate-only entity reports false there.
        return (m_wall != null || m_gate != null);
    }

    public bool IsWallPlacementAllowed() {
        if (__Hitfix0_IsWallPlacementAllowed != null) return __Hitfix0_IsWallPlacementAllowed (this);
        if (m_wall != null) {
            return m_wall.PlacementAllowed();
        }
        return false;
    }

    public bool IsWarLayoutValid(int layout) {
        if (__Hitfix0_IsWarLayoutValid != null) return __Hitfix0_IsWarLayoutValid (this, layout);
        return isobody.IsWarLayoutValid(layout);
    }

    public bool IsWonder() {
        if (__Hitfix0_IsWonder != null) return __Hitfix0_IsWonder (this);
        return (!ReferenceEquals(m_wonder,null));
    }

    public bool IsWonderWorking() {
        if (__Hitfix0_IsWonderWorking != null) return __Hitfix0_IsWonderWorking (this);
        // A wonder counts as working while it is not yet constructed; entities without a wonder
        // report false.
        return (m_wonder != null && !m_wonder.IsConstructed());
    }
}
