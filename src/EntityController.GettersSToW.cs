/*
 * Gives an entity one front door to the many optional helper components it may carry, and turns
 * those helpers into save data. Nearly every query checks whether the matching m_ helper is
 * present and forwards to it. When the helper is absent, the query returns a neutral default
 * instead: 0, null, TagEnum.NULL, WallType.NONE, an empty list, an empty Bounds, or -1 for the cap
 * timers. GetSaveObject gathers each present helper's save data, the stats, and the ids into one
 * dictionary, and GetSaveObjectList runs a whole collection of entities through
 * Util.GameObjectToDictionary. The rebate method works across an expanded selection: it pays
 * refunds, starts upgrades, and posts one refund message. Every method first checks a matching
 * __Hitfix0_ or __Hitfix1_ member; when that member is set, the method hands it the arguments,
 * returns its result and skips the body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
    /// <summary>
    /// Builds a string-keyed dictionary with one entry per helper that is present, so every
    /// "...Helper" key is optional in the result. The key strings are the only link between a
    /// helper and its saved entry, so renaming one changes the saved format. If
    /// __Hitfix0_GetSaveObject is set, its result is returned instead and none of the steps below
    /// run, including the health write and the owner assignment.
    /// </summary>
    public object GetSaveObject() { if (__Hitfix0_GetSaveObject != null) { return (System.Object)__Hitfix0_GetSaveObject(this); }  Dictionary<string, object> saveObject = new Dictionary<string, object>();
        if (m_townHall != null)
        {
            saveObject["townhallHelper"] = m_townHall.GetSaveObject();
        }
        if (m_tileset != null)
        {
            saveObject["tilesetHelper"] = m_tileset.GetSaveObject();
        }
        if (m_upgrade != null)
        {
            saveObject["upgradeHelper"] = m_upgrade.GetSaveObject();
        }
        if (m_nationSelecter != null)
        {
            saveObject["nationSelecterHelper"] = m_nationSelecter.GetSaveObject();
        }
        if (m_debris != null)
        {
            saveObject["debrisHelper"] = m_debris.GetSaveObject();
        }
        if (m_expansion != null)
        {
            saveObject["expansionHelper"] = m_expansion.GetSaveObject();
        }
        if (m_goldMine != null)
        {
            saveObject["goldMineHelper"] = m_goldMine.GetSaveObject();
        }
        if (m_goodyHut != null)
        {
            saveObject["goodyHutHelper"] = m_goodyHut.GetSaveObject();
        }
        if (m_summonBox != null)
        {
            saveObject["summonBoxHelper"] = m_summonBox.GetSaveObject();
        }
        if (m_goodyCamp != null)
        {
            saveObject["goodyCampHelper"] = m_goodyCamp.GetSaveObject();
        }

        if (m_huntable != null)
        {
            saveObject["huntableHelper"] = m_huntable.GetSaveObject();
        }

        if (m_armory != null)
        {
            saveObject["armoryHelper"] = m_armory.GetSaveObject();
        }
        if (m_harvest != null)
        {
            saveObject["harvestHelper"] = m_harvest.GetSaveObject();
        }
        if (m_library != null)
        {
            saveObject["libraryHelper"] = m_library.GetSaveObject();
        }
        if (m_troopFactory != null)
        {
            saveObject["troopFactoryHelper"] = m_troopFactory.GetSaveObject();
        }
        if (m_spellFactory != null)
        {
            saveObject["spellFactoryHelper"] = m_spellFactory.GetSaveObject();
        }
        if (m_gatherable != null)
        {
            saveObject["gatherableHelper"] = m_gatherable.GetSaveObject();
        }
        if (m_troopContainer != null)
        {
            saveObject["troopContainerHelper"] = m_troopContainer.GetSaveObject();
        }
        if (m_replaceOnBuilt != null)
        {
            saveObject["replaceOnBuiltHelper"] = m_replaceOnBuilt.GetSaveObject();
        }
        if (m_huntableSpawner != null)
        {
            saveObject["huntableSpawnerHelper"] = m_huntableSpawner.GetSaveObject();
        }
        if (m_debrisSpawner != null)
        {
            saveObject["debrisSpawnerHelper"] = m_debrisSpawner.GetSaveObject();
        }
        if (m_goodySpawner != null)
        {
            saveObject["goodySpawnerHelper"] = m_goodySpawner.GetSaveObject();
        }
        if (m_wonder != null)
        {
            saveObject["wonderHelper"] = m_wonder.GetSaveObject();
        }
        if (m_trade != null)
        {
            saveObject["tradeHelper"] = m_trade.GetSaveObject();
        }
        if (m_emissary != null)
        {
            saveObject["emissaryHelper"] = m_emissary.GetSaveObject();
        }
        if (m_spellResearch != null)
        {
            saveObject["spellResearchHelper"] = m_spellResearch.GetSaveObject();
        }
        if (m_trap != null)
        {
            saveObject["trapHelper"] = m_trap.GetSaveObject();
        }
        if (m_freeMercenaries != null)
        {
            saveObject["freeMercenariesHelper"] = m_freeMercenaries.GetSaveObject();
        }
        if (m_tend != null)
        {
            saveObject["tendHelper"] = m_tend.GetSaveObject();
        }        
        if (m_boost != null)
        {
            saveObject["boostHelper"] = m_boost.GetSaveObject();
        }
        if (m_ftue != null)
        {
            saveObject["ftueHelper"] = m_ftue.GetSaveObject();
        }
        if (m_vault != null)
        {
            saveObject["vaultHelper"] = m_vault.GetSaveObject();
        }
        if (m_general != null)
        {
            saveObject["generalHelper"] = m_general.GetSaveObject();
        }
        if (m_leagueBoat != null)
        {
            saveObject["leagueBoatHelper"] = m_leagueBoat.GetSaveObject();
        }
        if (m_mongolGeneral != null)
        {
            saveObject["mongolGeneralHelper"] = m_mongolGeneral.GetSaveObject();
        }
		if(m_treaty != null)
		{
			saveObject["treatyHelper"] = m_treaty.GetSaveObject();
		}
        if (m_powerPlant != null)
        {
            saveObject["powerPlantHelper"] = m_powerPlant.GetSaveObject();
        }
        if (m_activation != null)
        {
            saveObject["activationHelper"] = m_activation.GetSaveObject();
        }
        if (m_donatedDefenders != null)
        {
            saveObject["donatedDefendersHelper"] = m_donatedDefenders.GetSaveObject();
        }
        if (m_ninjaCamp != null)
        {
            saveObject["ninjaCampHelper"] = m_ninjaCamp.GetSaveObject();
        }
        if( m_eventBuilding != null )
        {
            saveObject[ "eventBuildingHelper" ] = m_eventBuilding.GetSaveObject();
        }

        // The key here is "eventGeneralHelper", not "eventGeneralBuildingHelper", so it does not
        // follow the field name the way most other keys do.
        if( m_eventGeneralBuilding != null )
        {
            saveObject[ "eventGeneralHelper" ] = m_eventGeneralBuilding.GetSaveObject();
        }
        if( m_eventPresentWorkshop != null )
        {
            saveObject[ "eventPresentWorkshopHelper" ] = m_eventPresentWorkshop.GetSaveObject();
        }
        if( m_eventSpellFactory != null )
        {
            saveObject[ "eventSpellFactoryHelper" ] = m_eventSpellFactory.GetSaveObject();
        }
        if (m_technology != null)
        {
            saveObject["technologyHelper"] = m_technology.GetSaveObject();
        }

        // Saving changes state: current health is copied into m_stats first, so the stats entry
        // written next carries it. If GetHealth returns a fractional value, the int cast drops the
        // fraction toward zero, for example 57.9 becomes 57. Unlike the helpers, m_stats is not
        // null-checked, so it must exist before any save.
        m_stats.Set(TagEnum.HEALTH, (int)GetHealth());
        
        saveObject["statsHelper"] = m_stats.GetSaveObject();
        // uniqueId and initialOwnerId are always written, whichever helpers exist.
        saveObject["uniqueId"] = uniqueId;

        // always initial with the player ID if we don't have one.
        if( initialOwnerId == 0 )
            initialOwnerId = pm.id.id;

        // initialOwnerId is filled from pm.id.id only while it is 0, and only at save time. The
        // first save fixes the owner, and later saves keep that value even if pm.id.id changes.
        saveObject["initialOwnerId"] = initialOwnerId;
        
        return saveObject;
    }

    /// <summary>
    /// Returns one entry per element, in the order the collection enumerates. An empty collection
    /// gives an empty list. Each entry comes from Util.GameObjectToDictionary rather than from
    /// calling GetSaveObject directly.
    /// </summary>
    public static List<object> GetSaveObjectList(ICollection<EntityController> gameObjects)
    {
        if (__Hitfix0_GetSaveObjectList != null) { return (System.Collections.Generic.List<System.Object>)__Hitfix0_GetSaveObjectList.Invoke(gameObjects); }  List<object> saveObjectList = new List<object>();
        foreach (EntityController controller in gameObjects)
        {
            saveObjectList.Add(Util.GameObjectToDictionary(controller));
        }
        return saveObjectList;
    }
    
    public string GetShipmentName()
    {
        // Returns an empty string, not null, when there is no emissary helper, so callers can use
        // the result without a null check.
        if (__Hitfix0_GetShipmentName != null) { return (System.String)__Hitfix0_GetShipmentName(this); }  if (m_emissary != null)
        {
            return m_emissary.GetShipmentName();
        }
        return string.Empty;
    }

    public int GetSlow()
    {
        // Uses a fixed priority of trap, then the slow helper, then wonder. The first helper
        // present wins even if it reports 0. For example, an entity with both a trap and a wonder
        // returns only the trap's value.
        if (__Hitfix0_GetSlow != null) { return (System.Int32)__Hitfix0_GetSlow(this); }  if (m_trap != null)
        {
            return m_trap.GetSlow();
        }
        if (m_slow != null)
        {
            return m_slow.GetSlow();
        }

        if (m_wonder != null)
        {
            return m_wonder.GetSlow();
        }

        return 0;
    }

    public TagEnum GetSpellBeingResearched()
    {
        if (__Hitfix0_GetSpellBeingResearched != null) { return (TagEnum)__Hitfix0_GetSpellBeingResearched(this); }  if (m_spellResearch != null)
        {
            return m_spellResearch.GetSpellBeingResearched();
        }
        return TagEnum.NULL;
    }

    public List<SpellBucket> GetSpellBuckets()
    {
        // Returns null when there is no spell factory, so callers must check the result before
        // iterating it.
        if (__Hitfix0_GetSpellBuckets != null) { return (System.Collections.Generic.List<SpellBucket>)__Hitfix0_GetSpellBuckets(this); }  if (m_spellFactory != null)
        {
            return m_spellFactory.GetSpellBuckets();
        }
        return null;
    }

    public SpellFactoryHelper GetSpellFactoryHelper()
    {
        if (__Hitfix0_GetSpellFactoryHelper != null) { return (SpellFactoryHelper)__Hitfix0_GetSpellFactoryHelper(this); }  return m_spellFactory;
    }

    public List<TagEnum> GetSpellTypes()
    {
        // The spell factory takes precedence over the armory. The armory is asked only when no
        // spell factory exists.
        if (__Hitfix0_GetSpellTypes != null) { return (System.Collections.Generic.List<TagEnum>)__Hitfix0_GetSpellTypes(this); }  if (m_spellFactory != null)
        {
            List<TagEnum> results = m_spellFactory.GetSpellTypes();

            // remove hero spells if we have them, these are buildable elsewhere
            for( int i = results.Count - 1; i >= 0; i-- )
            {
                if(SpellMgr.instance.isHeroSpell(results[i]))
                {
                    results.RemoveAt(i);
                }
            }

            return results;
        }
        if (m_armory != null)
        {
            // The armory path returns its list unfiltered, so hero spells are not stripped here as
            // they are in the factory path.
            return m_armory.GetSpellTypes();
        }
        return null;
    }

    public float GetSpreadRadius(EntityController target = null)
    {
        // Only troops have a spread radius; every other entity gets 0.
        if (__Hitfix0_GetSpreadRadius != null) { return (System.Single)__Hitfix0_GetSpreadRadius(this,target); }  if (m_troop != null)
        {
            return m_troop.GetSpreadRadius();
        }
        return 0.0f;
    }

    public int GetStageXp()
    {
        // Stage XP exists only on wonders; everything else reports 0.
        if (__Hitfix0_GetStageXp != null) { return (System.Int32)__Hitfix0_GetStageXp(this); }  if (m_wonder != null)
        {
            return m_wonder.GetStageXp();
        }
        return 0;
    }

    public StatsHelper2 GetStats()
    {
        if (__Hitfix0_GetStats != null) { return (StatsHelper2)__Hitfix0_GetStats(this); }  return m_stats;
    }

    public int GetStoredAmount(TagEnum resourceKey)
    {
        // Returns 0 for non-vaults, so "no vault" and "empty vault" look the same to the caller.
        if (__Hitfix0_GetStoredAmount != null) { return (System.Int32)__Hitfix0_GetStoredAmount(this,resourceKey); }  if (m_vault != null)
        {
            return m_vault.GetStoredAmount(resourceKey);
        }
        return 0;
    }

    public TagEnum GetStoredKey()
    {
        // TagEnum.NULL marks entities without a vault.
        if (__Hitfix0_GetStoredKey != null) { return (TagEnum)__Hitfix0_GetStoredKey(this); }  if (m_vault != null)
        {
            return m_vault.GetStoredKey();
        }
        return TagEnum.NULL;
    }

    public int GetStoreId()
    {
        // Forwards straight to c with no null check, so c must be set before this is called.
        if (__Hitfix0_GetStoreId != null) { return (System.Int32)__Hitfix0_GetStoreId(this); }  return c.GetStoreId();
    }

    public float GetSuppressionDamage()
    {
        // Both suppression values come only from the troop helper and fall back to 0.
        if (__Hitfix0_GetSuppressionDamage != null) { return (System.Single)__Hitfix0_GetSuppressionDamage(this); }  if (m_troop != null)
        {
            return m_troop.GetSuppressionDamage();
        }
        return 0;
    }

    public float GetSuppressionSpeed()
    {
        if (__Hitfix0_GetSuppressionSpeed != null) { return (System.Single)__Hitfix0_GetSuppressionSpeed(this); }  if (m_troop != null)
        {
            return m_troop.GetSuppressionSpeed();
        }
        return 0;
    }

    public Tag GetTagComponent()
    {
        if (__Hitfix0_GetTagComponent != null) { return (Tag)__Hitfix0_GetTagComponent(this); }  return m_tag;
    }

    public void AddTag(TagEnum tag)
    {
        // The tag is cast to ushort because m_tag.tags is searched by that value. AddTag is called
        // only when the value is absent, so a tag is never added twice.
        if (__Hitfix0_AddTag != null) { __Hitfix0_AddTag(this,tag); return;  }  ushort s_tag = (ushort)tag;
        if (!m_tag.tags.Contains(s_tag))
        {
            m_tag.AddTag(tag);
        }
    }

    public void RemoveTag(TagEnum tag)
    {
        // Removal happens only when the value is present, so removing a missing tag does nothing.
        if (__Hitfix0_RemoveTag != null) { __Hitfix0_RemoveTag(this,tag); return;  }  ushort s_tag = (ushort)tag;
        if (m_tag.tags.Contains(s_tag))
        {
            m_tag.RemoveTag(tag);
        }
    }

    public TechConfig GetTech(string techName)
    {
        // Without a library, this returns a newly created TechConfig rather than null. Callers can
        // read it safely, but they get default field values, not a real tech.
        if (__Hitfix0_GetTech != null) { return (TechConfig)__Hitfix0_GetTech(this,techName); }  if (m_library != null)
        {
            return m_library.GetTech(techName);
        }
        return new TechConfig();
    }

    public LibraryTech GetTechBeingResearched()
    {
        // Returns null when there is no library, unlike GetTech, which returns a default object.
        if (__Hitfix0_GetTechBeingResearched != null) { return (LibraryTech)__Hitfix0_GetTechBeingResearched(this); }  if (m_library != null)
        {
            return m_library.GetTechBeingResearched();
        }
        return null;
    }

    public List<string> GetTechUnlocks(int level)
    {
        // Returns a new empty list for non-libraries, so a caller can always iterate the result.
        if (__Hitfix0_GetTechUnlocks != null) { return (System.Collections.Generic.List<System.String>)__Hitfix0_GetTechUnlocks(this,level); }  if (m_library != null)
        {
            return m_library.GetTechUnlocks(level);
        }
        return new List<string>();
    }

    public double GetTimeUntilCap()
    {
        // Returns -1 when there is no harvest helper or when its resource type is none of
        // food_mine, caravan, oil_mine, GOLD, FOOD or OIL. -1 cannot be a real remaining time, so
        // callers can test for it. For example, a harvest of OIL falls through to the helper, and
        // any other type returns -1.
        if (__Hitfix0_GetTimeUntilCap != null) { return (System.Double)__Hitfix0_GetTimeUntilCap(this); }  if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.food_mine && m_harvest.GetHarvestResourceType() != TagEnum.caravan && m_harvest.GetHarvestResourceType() != TagEnum.oil_mine 
                && m_harvest.GetHarvestResourceType() != TagEnum.GOLD && m_harvest.GetHarvestResourceType() != TagEnum.FOOD && m_harvest.GetHarvestResourceType() != TagEnum.OIL ))
        {
            return -1;
        }

        return m_harvest.GetTimeUntilCap();
    }

    public double GetTimeUntilCap(float percent)
    {
        // Applies the same six-type filter as the overload without a percent before forwarding
        // percent. The two lists must be kept in step when the set of types changes.
        if (__Hitfix1_GetTimeUntilCap != null) { return (System.Double)__Hitfix1_GetTimeUntilCap(this,percent); }  if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.food_mine && m_harvest.GetHarvestResourceType() != TagEnum.caravan && m_harvest.GetHarvestResourceType() != TagEnum.oil_mine 
                && m_harvest.GetHarvestResourceType() != TagEnum.GOLD && m_harvest.GetHarvestResourceType() != TagEnum.FOOD && m_harvest.GetHarvestResourceType() != TagEnum.OIL ))
        {
            return -1;
        }

        return m_harvest.GetTimeUntilCap(percent);
    }

	public float GetTotalDamageDealt()
	{
        // Adds up every combat helper present instead of choosing one. For example, an entity with
        // a troop helper reporting 120 and a trap reporting 30 returns 150. With none present, the
        // result is 0.
        if (__Hitfix0_GetTotalDamageDealt != null) { return (System.Single)__Hitfix0_GetTotalDamageDealt(this); }  float result = 0;

        if (m_troop != null)
        {
            result += m_troop.GetTotalDamageDealt();
        }

        if (m_cannon != null)
        {
            result += m_cannon.GetTotalDamageDealt();
        }

        if (m_doDamageAoE != null)
        {
            result += m_doDamageAoE.GetTotalDamageDealt();
        }

        if (m_defenderFactory != null)
        {
            result += m_defenderFactory.GetTotalDamageDealt();
        }

        if (m_general != null)
        {
            result += m_general.GetTotalDamageDealt();
        }

        if (m_donatedDefenders != null)
        {
            result += m_donatedDefenders.GetTotalDamageDealt();
        }
        
        if (m_trap != null)
        {
            result += m_trap.GetTotalDamageDealt();
        }

        if (m_mongolGeneral != null)
        {
            result += m_mongolGeneral.GetTotalDamageDealt();
        }

        return result;
	}

    public int GetTradeLevelRequirement( string recipeName )
    {
        // Returns 0 for entities without a trade helper; the recipe name is then ignored.
        if (__Hitfix0_GetTradeLevelRequirement != null) { return (System.Int32)__Hitfix0_GetTradeLevelRequirement(this,recipeName); }  if ( m_trade != null )
        {
            return m_trade.GetTradeLevelRequirement( recipeName );
        }
        return 0;
    }

    public TagEnum GetTroopBeingResearched()
    {
        // TagEnum.NULL means either no armory or nothing being researched.
        if (__Hitfix0_GetTroopBeingResearched != null) { return (TagEnum)__Hitfix0_GetTroopBeingResearched(this); }  if (m_armory != null)
        {
            return m_armory.GetTroopBeingResearched();
        }
        return TagEnum.NULL;
    }

    public List<TroopBucket> GetTroopBuckets()
    {
        // Returns null, not an empty list, when there is no troop factory.
        if (__Hitfix0_GetTroopBuckets != null) { return (System.Collections.Generic.List<TroopBucket>)__Hitfix0_GetTroopBuckets(this); }  if (m_troopFactory != null)
        {
            return m_troopFactory.GetTroopBuckets();
        }
        return null;
    }

    public int GetTroopCapacity()
    {
        // The troop container wins over the wonder. A wonder's capacity is used only when there is
        // no container.
        if (__Hitfix0_GetTroopCapacity != null) { return (System.Int32)__Hitfix0_GetTroopCapacity(this); }  if (m_troopContainer != null)
        {
            return m_troopContainer.GetTroopCapacity();
        }
        else if( m_wonder != null )
        {
            return m_wonder.GetTroopCapacity();
        }
        return 0;
    }

    public int GetTroopCount()
    {
        // Counts come only from the troop container, even though GetTroopCapacity can also come
        // from a wonder.
        if (__Hitfix0_GetTroopCount != null) { return (System.Int32)__Hitfix0_GetTroopCount(this); }  if (m_troopContainer != null)
        {
            return m_troopContainer.GetTroopCount();
        }
        return 0;
    }

    public int GetTroopCount(TagEnum type)
    {
        // This per-type count uses the same container-only source as the overload without a type.
        if (__Hitfix1_GetTroopCount != null) { return (System.Int32)__Hitfix1_GetTroopCount(this,type); }  if (m_troopContainer != null)
        {
            return m_troopContainer.GetTroopCount(type);
        }
        return 0;
    }

    public int GetAttackGeneralCount(TagEnum type)
    {
        // Yields 1 only when all of these hold: a general helper is present, its general is not
        // NULL, that general equals type, and the attack-build flag is set. Otherwise it yields 0.
        // Because of the NULL check, asking for TagEnum.NULL never counts.
        if (__Hitfix0_GetAttackGeneralCount != null) { return (System.Int32)__Hitfix0_GetAttackGeneralCount(this,type); }  if (m_general != null && m_general.GetGeneral() != TagEnum.NULL && m_general.GetGeneral() == type && IsGeneralAtttackBuild() )
            return 1;
        return 0;
    }

    public bool IsGeneralAtttackBuild()
    {
        // The flag is read from c.generalHelperConfig, not from m_general. m_general only decides
        // whether the flag is read at all.
        if (__Hitfix0_IsGeneralAtttackBuild != null) { return (System.Boolean)__Hitfix0_IsGeneralAtttackBuild(this); }  if( m_general != null )
            return c.generalHelperConfig.isAttackbuild;
        return false;
    }

    public bool IsHeroInDeployed( TagEnum name, ref bool isAttack)
    {
        // isAttack is written only when this returns true. On false, it keeps whatever the caller
        // passed in, so callers should set it beforehand.
        if (__Hitfix0_IsHeroInDeployed != null) { return (System.Boolean)__Hitfix0_IsHeroInDeployed(this,name, ref isAttack); }  if (m_general != null && m_general.GetGeneral() == name)
        {
            isAttack = c.generalHelperConfig.isAttackbuild;
            return true;
        }
        return false;
    }

    public TroopFactoryHelper GetTroopFactoryHelper()
    {
        // Returns the field as is, which can be null.
        if (__Hitfix0_GetTroopFactoryHelper != null) { return (TroopFactoryHelper)__Hitfix0_GetTroopFactoryHelper(this); }  return m_troopFactory;
    }

    //#notification
    public LocalNotification GetTroopFactoryLocalNotification()
    {
        // Returns null unless the factory exists and reports that it has a notification, so
        // GetLocalNotification is never reached without that check.
        if (__Hitfix0_GetTroopFactoryLocalNotification != null) { return (LocalNotification)__Hitfix0_GetTroopFactoryLocalNotification(this); }  if (m_troopFactory != null && m_troopFactory.HasLocalNotification())
        {
            return m_troopFactory.GetLocalNotification();
        }
        return null;
    }

    //#notification
    public LocalNotification GetGeneralLocalNotification()
    {
        // Follows the same guard pattern as the troop factory, applied to the general helper.
        if (__Hitfix0_GetGeneralLocalNotification != null) { return (LocalNotification)__Hitfix0_GetGeneralLocalNotification(this); }  if (m_general != null && m_general.HasLocalNotification())
        {
            return m_general.GetLocalNotification();
        }
        return null;
    }

    public TroopHelper GetTroopHelper()
    {
        if (__Hitfix0_GetTroopHelper != null) { return (TroopHelper)__Hitfix0_GetTroopHelper(this); }  return m_troop;
    }

    public int GetTroopPopulation()
    {
        // Population comes from the troop container, separately from the count and capacity
        // queries.
        if (__Hitfix0_GetTroopPopulation != null) { return (System.Int32)__Hitfix0_GetTroopPopulation(this); }  if (m_troopContainer != null)
        {
            return m_troopContainer.GetTroopPopulation();
        }
        return 0;
    }

    public List<EntityController> GetTroops()
    {
        // The troop list comes from m_troopCamp, not the troop container. It is null for any
        // entity without a camp.
        if (__Hitfix0_GetTroops != null) { return (System.Collections.Generic.List<EntityController>)__Hitfix0_GetTroops(this); }  if (m_troopCamp != null)
        {
            return m_troopCamp.GetTroops();
        }
        return null;
    }

    public List<TagEnum> GetTroopTypes()
    {
        // A castle that has an armory skips the armory and falls through to its troop factory. For
        // example, a castle with both returns the factory's types, and a castle with only an
        // armory returns null. The tag component is used here without a null check.
        if (__Hitfix0_GetTroopTypes != null) { return (System.Collections.Generic.List<TagEnum>)__Hitfix0_GetTroopTypes(this); }  var castleTag = GetTagComponent();
        if( m_armory != null && castleTag.HasTag( TagEnum.castle ) == false )
        {
            return m_armory.GetTroopTypes();
        }
        if( m_troopFactory != null )
        {
            return m_troopFactory.GetTroopTypes();
        }
        return null;
    }

    public List<TagEnum> GetUnlocks(int level)
    {
        // Returns an empty list when there is no upgrade helper.
        if (__Hitfix0_GetUnlocks != null) { return (System.Collections.Generic.List<TagEnum>)__Hitfix0_GetUnlocks(this,level); }  if (m_upgrade != null)
        {
            return m_upgrade.GetUnlocks(level);
        }
        return new List<TagEnum>();
    }

    public int GetUpgradeAmount()
    {
        // The upgrade amount, upgrade time and upgrade type all fall back to their zero or NULL
        // values when m_upgrade is absent.
        if (__Hitfix0_GetUpgradeAmount != null) { return (System.Int32)__Hitfix0_GetUpgradeAmount(this); }  if (m_upgrade != null)
        {
            return m_upgrade.GetUpgradeAmount();
        }
        return 0;
    }

    //#notification
    public LocalNotification GetUpgradeLocalNotification()
    {
        // Returns null unless an upgrade helper exists and reports a pending notification.
        if (__Hitfix0_GetUpgradeLocalNotification != null) { return (LocalNotification)__Hitfix0_GetUpgradeLocalNotification(this); }  if (m_upgrade != null && m_upgrade.HasLocalNotification())
        {
            return m_upgrade.GetLocalNotification();
        }
        return null;
    }

    public int GetUpgradeSelectionAmount()
    {
        // The amount comes from the expand-selection helper, not from m_upgrade.
        if (__Hitfix0_GetUpgradeSelectionAmount != null) { return (System.Int32)__Hitfix0_GetUpgradeSelectionAmount(this); }  if (m_expandSelection != null)
        {
            return m_expandSelection.GetUpgradeSelectionAmount();
        }
        return 0;
    }

    public float GetUpgradeTime()
    {
        if (__Hitfix0_GetUpgradeTime != null) { return (System.Single)__Hitfix0_GetUpgradeTime(this); }  if (m_upgrade != null)
        {
            return m_upgrade.GetUpgradeTime();
        }
        return 0;
    }

    public TagEnum GetUpgradeType()
    {
        if (__Hitfix0_GetUpgradeType != null) { return (TagEnum)__Hitfix0_GetUpgradeType(this); }  if (m_upgrade != null)
        {
            return m_upgrade.GetUpgradeType();
        }
        return TagEnum.NULL;
    }

    public EntityController GetUpgradingRoad()
    {
        // Returns null for entities without a road-upgrade helper.
        if (__Hitfix0_GetUpgradingRoad != null) { return (EntityController)__Hitfix0_GetUpgradingRoad(this); }  if (m_roadUpgrade != null)
        {
            return m_roadUpgrade.GetUpgradingRoad();
        }
        return null;
    }

    public WallType GetWallType()
    {
        // A wall helper takes priority over a gate helper. WallType.NONE is returned only when
        // neither exists.
        if (__Hitfix0_GetWallType != null) { return (WallType)__Hitfix0_GetWallType(this); }  if (m_wall != null)
        {
            return m_wall.GetWallType();
        }
        if (m_gate != null)
        {
            return m_gate.GetWallType();
        }
        return WallType.NONE;
    }

    public int GetWonderHarvestBonus()
    {
        // Only wonders report a harvest bonus.
        if (__Hitfix0_GetWonderHarvestBonus != null) { return (System.Int32)__Hitfix0_GetWonderHarvestBonus(this); }  if (m_wonder != null)
        {
            return m_wonder.GetWonderHarvestBonus();
        }
        return 0;
    }

    public int GetWonderRoadBonus()
    {
        // A town hall answers before a wonder when an entity has both.
        if (__Hitfix0_GetWonderRoadBonus != null) { return (System.Int32)__Hitfix0_GetWonderRoadBonus(this); }  if (m_townHall != null)
        {
            return m_townHall.GetWonderRoadBonus();
        }
        if (m_wonder != null)
        {
            return m_wonder.GetWonderRoadBonus();
        }
        return 0;
    }

    public Bounds GetWorkSite()
    {
        // The upgrade helper's site is preferred over the wonder's. The fallback is a default
        // Bounds, with zero centre and zero size.
        if (__Hitfix0_GetWorkSite != null) { return (Bounds)__Hitfix0_GetWorkSite(this); }  if (m_upgrade != null)
        {
            return m_upgrade.GetWorkSite();
        }
        if (m_wonder != null)
        {
            return m_wonder.GetWorkSite();
        }
        return new Bounds();
    }

    public List<TagEnum> GetWorldWarGenerals()
    {
        // Returns an empty list rather than null when there is no general helper.
        if (__Hitfix0_GetWorldWarGenerals != null) { return (System.Collections.Generic.List<TagEnum>)__Hitfix0_GetWorldWarGenerals(this); }  if (m_general != null)
        {
            return m_general.GetWorldWarGenerals();
        }
        return new List<TagEnum>();
    }

    public void GiveRebate_Upgrade_SingleAndExpandedSelection(bool isUpgrade = true, int numPreviousAdded = 0, bool isLastRoad = false)
    {
        // An expanded (multi-entity) upgrade applies only when an expand-selection helper exists
        // and the entity is not a road. Roads always go through the single-upgrade path.
        if (__Hitfix0_GiveRebate_Upgrade_SingleAndExpandedSelection != null) { __Hitfix0_GiveRebate_Upgrade_SingleAndExpandedSelection(this,isUpgrade,numPreviousAdded,isLastRoad); return;  }  bool isIndividualUpgrade = m_expandSelection != null ? true : false;
        bool isUpgradable = m_upgrade != null ? true : false;
        if (HasTag(TagEnum.road))
        {
            isIndividualUpgrade = false;
        }
        // Reaching the road branch further down requires isUpgradable, because roads clear
        // isIndividualUpgrade. That is why m_upgrade can be used there without a null check.
        if (isUpgradable || isIndividualUpgrade)
        {
            // resourceType and amount start at DEFAULT and 0, and DoRebate fills them through ref.
            // If no rebate runs, the message below reports those starting values.
            TagEnum resourceType = TagEnum.DEFAULT;
            int amount = 0;

            // The lowest-level entities are fetched only when an expanded upgrade applies.
            // Otherwise an empty list keeps the Count check below safe.
            List<EntityController> expandedSelection = isIndividualUpgrade ? m_expandSelection.GetLowestEntitiesInSelection() : new List<EntityController>();
            if (isIndividualUpgrade && expandedSelection.Count > 0)
            {
                foreach (EntityController c in expandedSelection)
                {
                    // Selected entities without an upgrade helper are skipped; they get no refund
                    // and no upgrade start.
                    if (c.m_upgrade != null)
                    {
                        // Give them refund
                        DoRebate(c, ref resourceType, ref amount, isUpgrade, numPreviousAdded);

                        // Start the upgrade
                        if (c != this)
                        {
                            // Other selected entities start with StartUpgrade(false). The entity
                            // that called this uses StartUpgrade_WithPay(false) instead, so only
                            // the caller goes through the paying variant.
                            c.StartUpgrade(false);
                        }
                        else
                        {
                            c.StartUpgrade_WithPay(false);
                        }
                    }
                }
            }
            else if (isUpgradable)
            {
                // Give them refund
                DoRebate(this, ref resourceType, ref amount, isUpgrade, numPreviousAdded);
            }

            // Post notif
            if (!HasTag(TagEnum.road) && !HasTag(TagEnum.wall))
            {
                // For anything that is neither road nor wall, one message is posted with whatever
                // DoRebate left in resourceType and amount.
                DoRebateMessage(resourceType, amount, true);
            }
            else
            {
                // Wall pieces report once per batch. An upgrade reports amount directly. A removal
                // reports only on the last piece, multiplying by the piece count: for example,
                // amount 50 with numPreviousAdded 3 reports 200. Earlier pieces post nothing.
                if (HasTag(TagEnum.wall))
                {
                    // Wall upgrade, give full rebate
                    if (isUpgrade)
                        DoRebateMessage(resourceType, amount, true);
                    else if (isLastRoad)
                        DoRebateMessage(resourceType, amount * (numPreviousAdded + 1), true);
                }
                else
                {
                    // The road upgrade flag is cleared before any message, so it is reset even
                    // when no message is posted.
                    m_upgrade.isRoadUpgrading = false;

                    if (isUpgrade)
                    {
                        DoRebateMessage(resourceType, amount, true);
                    }
                    else
                    {
                        if( isLastRoad )
                        {
                            int totalRefund = 0;
                            // Sums GetRebate(false, i) for i from 0 through numPreviousAdded
                            // inclusive, which is one value per road piece. For example,
                            // numPreviousAdded 2 sums indices 0, 1 and 2. Unlike the wall case,
                            // each piece's own rebate is used rather than a multiple of one
                            // amount.
                            for( int i = 0; i <= numPreviousAdded; i++ )
                            {
                                KeyValuePair<TagEnum, int> pair = m_upgrade.GetRebate(isUpgrade, i);
                                totalRefund += pair.Value;
                            }

                            // Passes isUpgrade, which is false on this path, as the last argument,
                            // while every other branch passes true.
                            DoRebateMessage(resourceType, totalRefund, isUpgrade);
                        }
                    }
                }
            }
        }
    }

    public bool HasActivation()
    {
        // True only when the activation helper exists.
        if (__Hitfix0_HasActivation != null) { return (System.Boolean)__Hitfix0_HasActivation(this); }  return m_activation != null;
    }

    public bool HasCitizenAttackFinishedHunt(int damage)
    {
        // Entities that cannot be hunted report true, so a hunt against them counts as already
        // finished.
        if (__Hitfix0_HasCitizenAttackFinishedHunt != null) { return (System.Boolean)__Hitfix0_HasCitizenAttackFinishedHunt(this,damage); }  if (m_huntable != null)
        {
            return m_huntable.HasCitizenAttackFinishedHunt(damage);
        }
        return true;
    }

    public bool HasDonatedTroops()
    {
        // The town hall answers first, then the alliance gate. Only when neither exists is the
        // marker consulted, and a missing marker gives false.
        if (__Hitfix0_HasDonatedTroops != null) { return (System.Boolean)__Hitfix0_HasDonatedTroops(this); }  if( m_townHall != null )
        {
            return m_townHall.HasDonatedTroops();
        }
        else if( m_allianceGate != null )
        {
            return m_allianceGate.HasDonatedTroops();
        }

        return m_donatedTroopsMarker != null && m_donatedTroopsMarker.HasDonatedTroops();
    }

    public bool HasGroupId(string groupId)
    {
        // The check short-circuits, so a missing group helper gives false for any groupId.
        if (__Hitfix0_HasGroupId != null) { return (System.Boolean)__Hitfix0_HasGroupId(this,groupId); }  return m_group != null && m_group.HasGroupId(groupId);
    }

    public bool HasNextUpgradeLevel()
    {
        if (__Hitfix0_HasNextUpgradeLevel != null) { return (System.Boolean)__Hitfix0_HasNextUpgradeLevel(this); }  return m_upgrade != null && m_upgrade.HasNextUpgradeLevel();
    }

    public bool HasResearchedTech(TechConfig tech)
    {
        if (__Hitfix0_HasResearchedTech != null) { return (System.Boolean)__Hitfix0_HasResearchedTech(this,tech); }  return m_library != null && m_library.HasResearchedTech(tech);
    }

    public bool HasResourceType(TagEnum type)
    {
        // m_resourceContainer is used without a null check, so it must exist on any entity queried
        // here.
        if (__Hitfix0_HasResourceType != null) { return (System.Boolean)__Hitfix0_HasResourceType(this,type); }  return m_resourceContainer.HasResourceType(type);
    }

    public bool HasTag(TagEnum tag)
    {
        if (__Hitfix0_HasTag != null) { return (System.Boolean)__Hitfix0_HasTag(this,tag); }  try
        { 
            // The exception is logged with the tag, the tag component and entityId, then rethrown
            // with a bare throw. The original stack is kept, and the failure still reaches the
            // caller.
            return GetTagComponent().HasTag(tag);

        }
        catch (Exception)
        {
            Debug.LogError("HasTag --- " + tag + "\t" + m_tag + "\t" + entityId);
            throw;
        }
    }

    public bool HasTags(List<TagEnum> tags)
    {
        // Every tag must be present. The loop stops at the first missing one, and an empty list
        // returns true. It calls the tag component directly, so a set __Hitfix0_HasTag does not
        // affect this check.
        if (__Hitfix0_HasTags != null) { return (System.Boolean)__Hitfix0_HasTags(this,tags); }  for (int i = 0; i < tags.Count; i++)
        {
			if (!GetTagComponent().HasTag(tags[i]))
            {
                return false;
            }
        }
        return true;
    }

    public bool HasTroop(TagEnum type)
    {
        // False when there is no troop container, whatever the type asked for.
        if (__Hitfix0_HasTroop != null) { return (System.Boolean)__Hitfix0_HasTroop(this,type); }  return m_troopContainer != null && m_troopContainer.HasTroop(type);
    }

    public bool HasUsedBatteringRamSkill()
    {
        // False for anything that is not a troop.
        if (__Hitfix0_HasUsedBatteringRamSkill != null) { return (System.Boolean)__Hitfix0_HasUsedBatteringRamSkill(this); }  return m_troop != null && m_troop.HasUsedBatteringRamSkill();
    }

    public bool HasWorldWarLoot()
    {
        // True only for a loot helper that still holds resources.
        if (__Hitfix0_HasWorldWarLoot != null) { return (System.Boolean)__Hitfix0_HasWorldWarLoot(this); }  return m_worldWarLoot != null && m_worldWarLoot.HasResources();
    }

    public void HideDefenders()
    {
        // The two checks are independent, so an entity with both a garrison and an event general
        // building hides both sets of defenders.
        if (__Hitfix0_HideDefenders != null) { __Hitfix0_HideDefenders(this); return;  }  if (m_garrisonedDefender != null)
        {
            m_garrisonedDefender.HideDefenders();
        }
        if( m_eventGeneralBuilding != null )
        {
            m_eventGeneralBuilding.HideDefenders();
        }
    }

    public void HideGroupObjects( string groupId )
    {
        // Does nothing for entities without a group helper.
        if (__Hitfix0_HideGroupObjects != null) { __Hitfix0_HideGroupObjects(this,groupId); return;  }  if( m_group != null )
        {
            m_group.HideGroupObjects( groupId );
        }
    }

    public void HideOuterLayer()
    {
        // Only expansions with a display helper have an outer layer to hide.
        if (__Hitfix0_HideOuterLayer != null) { __Hitfix0_HideOuterLayer(this); return;  }  if (m_expansionDisplay != null)
        {
            m_expansionDisplay.HideOuterLayer();
        }
    }

    public void InConversation( bool yesNo )
    {
        // Only citizens record the flag; for any other entity the call has no effect.
        if (__Hitfix0_InConversation != null) { __Hitfix0_InConversation(this,yesNo); return;  }  if( m_citizen != null )
        {
            m_citizen.isInConversation = yesNo;
        }
    }

    public void InitDraggablePlacementMode(int numDraggables, Action<DraggablePlacementHelper> OnOkClick, Action<DraggablePlacementHelper> OnCancelClick)
    {
        // Without a draggable-placement helper nothing is set up, and neither callback will ever
        // be called.
        if (__Hitfix0_InitDraggablePlacementMode != null) { __Hitfix0_InitDraggablePlacementMode(this,numDraggables,OnOkClick,OnCancelClick); return;  }  if (m_draggablePlacement != null)
            m_draggablePlacement.Init(numDraggables, OnOkClick, OnCancelClick);
    }
}
