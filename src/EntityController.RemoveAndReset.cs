/*
 * Part of the entity controller that mostly hands each call on to whichever optional helper fields
 * the entity holds, such as troop, wonder, trap or camp, and skips any helper that is null. The
 * road-buff handlers apply the wonder bonus at once. The buff message is delayed by a coroutine
 * that runs on Main's initCoroutines object, and it waits one second for each bubble text already
 * showing. Reset clears the entity's own flags, caches, coroutines and overlay, then resets every
 * helper it holds, so the entity can be set up again. The static countByType table keeps a
 * FuzzedInt count per type, and ResetCountByType must run before counts are used. ReplaceWith
 * swaps this entity for a new one built from config, in a fixed order across simulation, saving
 * and the iso world.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public partial class EntityController : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////
    /// Misc entity messages
    /// ////////////////////////////////////////////////////////////
    public void OnRoadConnectionBuffAdd(bool showMessage)
    {
        // The message is shown only when the caller asks for it, the map editor is off and the
        // world has finished populating; the wonder bonus below is applied either way.
        if (showMessage && !GlobalVars.inMapEditorMode && GlobalVars.isWorldFinishedPopulating)
        {
            // The delay is one second for each active bubble text controller, so three showing
            // bubbles give a 3.0 second wait and none gives 0.
            float time = BubbleText.controllers.Count > 0 ? BubbleText.controllers.Count * 1.0f : 0.0f;
            System.Collections.IEnumerator tmr = BubbleFireDelay(time, true);
            // The coroutine runs on Main's initCoroutines object, not on this entity, so the
            // StopAllCoroutines in Reset does not cancel a message that is already pending.
            Main.GetInstance().initCoroutines.StartCoroutine(tmr);
        }

        // The wonder road bonus is applied right away, even when the message is suppressed or
        // still waiting.
        if (m_wonder != null)
        {
            m_wonder.AddWonderRoadBonus();
        }
    }

    public void OnRoadConnectionBuffRemove(bool showMessage)
    {
        // This mirrors the add path: the lost-buff message is delayed by the same bubble count,
        // and the wonder bonus is removed at once.
        if (showMessage && !GlobalVars.inMapEditorMode && GlobalVars.isWorldFinishedPopulating)
        {
            float time = BubbleText.controllers.Count > 0 ? BubbleText.controllers.Count * 1.0f : 0.0f;
            System.Collections.IEnumerator tmr = BubbleFireDelay(time, false);
            Main.GetInstance().initCoroutines.StartCoroutine(tmr);
        }

        if (m_wonder != null)
        {
            m_wonder.RemoveWonderRoadBonus();
        }
    }

    /// <summary>
    /// Waits the given seconds, then raises the road buff gained or lost message.
    /// The wonder bonus is applied at once by the caller; only the message is delayed.
    /// </summary>
    System.Collections.IEnumerator BubbleFireDelay(float _time, bool isAdd)
    {
        Util.Log(" BubbleFireDelay.... time: " + _time);
        // Even a zero wait yields, so the message never fires in the same frame that scheduled it.
        yield return new WaitForSeconds(_time);
        Util.Log(" BubbleFireDelay.... complete isAdd: " + isAdd);

        // isAdd picks between the gained and lost message; there is no third case.
        if (isAdd)
        {
            OnRoadConnectionBuff();
        }
        else
        {
            OnRoadConnectionBuffLost();
        }
    }
    
    public void OnSoftReset()
    {
        // A soft reset reaches only the replace-on-built helper; the full Reset below is what
        // clears the rest of the entity.
        if (m_replaceOnBuilt != null)
        {
            m_replaceOnBuilt.OnSoftReset();
        }
    }

    /// <summary>
    /// Notify this TapListener that a tap event has occured.
    /// </summary>
    public void OnTerrainTap(Vector3 isoPoint)
    {
        if (m_fauna != null)
        {
            m_fauna.OnTerrainTap(isoPoint);
        }
    }

    public void OnWallDeath()
    {
        // The entity leaves the simulation first, and then the building's fire is stopped.
        // m_building is used without a null check, so this expects an entity that has a building
        // helper.
        InSimulation = false;
        m_building.StopFire();
    }

    public void OpenGate(bool onOff)
    {
        if (m_gate != null)
        {
            m_gate.OpenGate(onOff);
        }
    }

    public void OverrideAge(int age)
    {
        // The override flag stays set until Reset clears m_isAgeOverriden; calling this again just
        // replaces the stored age.
        m_isAgeOverriden = true;
        m_ageOverride = age;
    }

    public void OverrideNation(TagEnum nation)
    {
        // As with age, the nation override lasts until Reset clears m_isNationOverriden.
        m_isNationOverriden = true;
        m_nationOverride = nation;
    }

    public void PathTo(Vector3 location, System.Action onComplete = null)
    {
        if (m_troop != null)
        {
            m_troop.PathTo(location, onComplete);
        }
    }

    public void Pause(bool onOff)
    {
        // Pause(true) takes the entity out of simulation and Pause(false) puts it back; both only
        // set the InSimulation flag.
        InSimulation = !onOff;
    }

    public void PlayParticle(TagEnum particleName)
    {
        // StopParticle is called with the same name before Play writes a new effect into
        // m_particle.
        StopParticle(particleName);

        // Play returns the effect through the out field m_particle, which can be null, so
        // parenting is done only when an effect came back.
        ParticleEffectsMgr.instance.Play(out m_particle, particleName, this);
        if (m_particle != null)
        {
            // After the effect is parented to the display, its local x and y are zeroed so it sits
            // at the display's centre, while its local z stays as it was.
            Util.Parent(m_particle.gameObject, display.display);

            //send particle to the center of the display object
            Vector3 localPos = m_particle.gameObject.transform.localPosition;
            localPos.x = 0;
            localPos.y = 0;
            m_particle.gameObject.transform.localPosition = localPos;
        }
    }

    public void ProcessLootTaken()
    {
        if (m_roadLoot != null)
        {
            m_roadLoot.ProcessLootTaken();
        }
    }

    public void ProcessWonderPower(WonderHelper.IncomingData id)
    {
        if (m_wonder != null)
        {
            m_wonder.ProcessWonderPower(id);
        }
    }

    public int PSCAdd(TagEnum statName, int amount)
    {

        // The three PSC methods act only on entities with an upgrade or wonder helper; any other
        // entity logs and gets 0, so nothing is added and no excess or shortfall is reported.
        if ((m_upgrade == null) && (m_wonder == null))
        {
            Debug.Log("Trying to resource edit non upgrade/wonder");
            return 0;
        }

        int currentAmount = GetResourceAvailable(statName);
        int max = GetMaxResource(statName);
        // Only the room left under the cap is added: with 80 available, a max of 100 and an amount
        // of 30, addAmount is 20 and the 10 that does not fit is returned as excess.
        int addAmount = Mathf.Min(amount, max - currentAmount);
        int excess = amount - addAmount;
        // The value to add is read through GetResourceAvailable and GetMaxResource, but the write
        // goes straight into m_stats.
        m_stats.Add(statName, addAmount);

        return excess;
    }

    public int PSCGet(TagEnum statName)
    {
        if ((m_upgrade == null) && (m_wonder == null))
        {
            Debug.Log("Trying to resource edit non upgrade/wonder");
            return 0;
        }

        return m_stats.Get(statName);
    }


    public int PSCRemove(TagEnum statName, int amount)
    {

        if ((m_upgrade == null) && (m_wonder == null))
        {
            Debug.Log("Trying to resource edit non upgrade/wonder");
            return 0;
        }
        
        int currentAmount = m_stats.Get(statName);
        // The removal is clamped to current stock, and the return value is amount minus stock:
        // with 5 held and 8 asked, 5 is removed and 3 is returned as the shortfall.
        int removeAmount = Mathf.Min(currentAmount, amount);
        // This value can be negative: with 10 held and 4 asked, 4 is removed and -6 is returned.
        // Callers should treat a result of 0 or less as fully covered.
        int lackAmount = amount - currentAmount;
        m_stats.Remove(statName, removeAmount);
        
        return lackAmount;
    }

    public void RallyToLocation(Vector3 target)
    {
        if (m_troop != null)
        {
            m_troop.RallyToLocation(target);
        }
    }

    public void RallyToTarget(EntityController target, System.Action OnComplete)
    {
        if (m_troop != null)
        {
            m_troop.RallyToTarget(target, OnComplete);
        }
    }

    public void ReadyFTUE()
    {
        if (m_ftue != null)
        {
            m_ftue.ReadyFTUE();
        }
    }

    /// <summary>
    /// Rearm so this trap can fire again.
    /// </summary>
    public void RearmTrap()
    {
        if (m_trap != null)
        {
            m_trap.RearmTrap();
        }
    }

    public void RebuildTroopFormation()
    {
        if (m_troopCamp != null)
        {
            m_troopCamp.RebuildTroopFormation(TroopCampHelper.MethodToFormation.MOVE);
        }
    }

    public void RecalculateRearmCost()
    {
        if (m_trap != null)
        {
            m_trap.RecalculateRearmCost();
        }
    }

    public bool RecipeComponentCheck(string recipeName)
    {
        // A trade helper takes priority over a shipment helper; an entity with neither reports
        // false.
        if (m_trade != null)
        {
            return m_trade.RecipeComponentCheck(recipeName);
        }
        else if (m_shipment != null)
        {
            return m_shipment.RecipeComponentCheck(recipeName);
        }

        return false;
    }

    public bool RecipeHasCrownCost(string recipeName) {

        // Only the trade helper is asked here, so shipment-only entities always report no crown
        // cost.
        if (m_trade != null) {
            return m_trade.RecipeHasCrownCost(recipeName);
        }

        return false;
    }

    /////////////////////////////////////////////////////////////////
    /// Regeneration methods
    /// ////////////////////////////////////////////////////////////
    public void RegenerateHealth()
    {
        if (m_building != null)
        {
            // Only buildings tagged attackable, wall or caravan regenerate; other buildings are
            // left as they are.
            if (m_tag.HasTag(TagEnum.attackable) || m_tag.HasTag(TagEnum.wall) || m_tag.HasTag(TagEnum.caravan))
            {
                // At a peaceful home, a damaged building heals over time through a coroutine on
                // this entity, and a later Reset will stop that coroutine.
                if (Main.GetInstance().IsAtPeacefulHome())
                {
                    if (!m_building.IsAtFullHealth())
                    {
                        StartCoroutine(_RegenerateBuilding());
                    }
                }
                else if (!Main.GetInstance().IsVisiting())
                {
                    // When the player is neither at a peaceful home nor visiting, health is filled
                    // at once and the trade-good threshold is set to full health. While visiting,
                    // nothing changes.
                    m_building.FillHealth();
                    m_tradeGoodThreshold = m_building.GetMaxHealth();
                }
            }
        }
    }

    public void ReleaseGroupChildren()
    {
        if (m_group != null)
        {
            m_group.ReleaseChildren();
        }
    }

    /////////////////////////////////////////////////////////////////
    /// Registrar methods
    /// ////////////////////////////////////////////////////////////
    public void RemoveActiveWorldWarGeneral(TagEnum general)
    {
        if (m_general != null)
        {
            m_general.RemoveActiveWorldWarGeneral(general);
        }
    }


    public void RemoveAllTroopFromSimulation()
    {
        if (m_troopCamp != null)
        {
            // Only the camp's troops are removed here; RemoveAllTroops below also clears the troop
            // container and the garrisoned generals.
            m_troopCamp.RemoveAllTroops();
        }
    }

    public void RemoveAllTroops()
    {
        if (m_troopContainer != null)
        {
            m_troopContainer.RemoveAllTroops();
        }

        if (m_troopCamp != null)
        {
            m_troopCamp.RemoveAllTroops();
        }

        if (m_garrisonedDefender != null)
        {
            m_garrisonedDefender.RemoveAllGenerals();
        }
    }

    public void RemoveCitizen(EntityController citizen)
    {
        if (m_citizenHome != null)
        {
            m_citizenHome.RemoveCitizen(citizen);
        }
    }

    public static void RemoveCountByType(TagEnum type)
    {
        // A type that is missing, or a table that does not exist yet, is ignored, so removing a
        // type that was never counted does nothing.
        if (countByType != null && countByType.ContainsKey(type))
        {
            // The count is a FuzzedInt that reads and writes through the shared countCoefficients,
            // which is passed by ref on every access.
            countByType[type].Remove(ref countCoefficients, 1);
            // When the count drops below 1 the key is removed: a count of 2 becomes 1 and stays,
            // while 1 becomes 0 and the entry is dropped.
            if (countByType[type].Get(ref countCoefficients) < 1)
            {
                countByType.Remove(type);
            }
        }
    }

    public void RemoveFromSimulation()
    {
        InSimulation = false;
    }

    public void RemoveGarrisonedGeneral(TagEnum key)
    {
        if (m_garrisonedDefender != null)
        {
            m_garrisonedDefender.RemoveGeneral(key);
        }
    }

    public void RemoveNonPersistentStats()
    {
        if (m_upgrade != null)
        {
            m_upgrade.RemoveNonPersistentStats();
        }
    }

    public void RemovePlayerBoost()
    {
        if (m_boost != null)
        {
            m_boost.RemovePlayerBoost();
        }
    }

    public void RemovePurchaser()
    {
        // Both purchase helpers are cleared when present, since an entity may hold either or both.
        if (m_multidrop != null)
        {
            m_multidrop.RemovePurchaser();
        }
        if (m_draggablePurchase != null)
        {
            m_draggablePurchase.RemovePurchaser();
        }
    }

    public void RemoveResource(TagEnum type, int amount)
    {
        // Unlike PSCRemove, this removes the amount as given: there is no clamp to stock and no
        // upgrade or wonder check.
        m_stats.Remove(type, amount);
    }

    public void RemoveTech(string techName)
    {
        if (m_library != null)
        {
            m_library.RemoveTech(techName);
        }
    }

    /// <summary>
    /// Destroy the terra cotta statue armies at a camp.
    /// </summary>
    public void RemoveTerraCottaArmy()
    {
        if (m_terraCottaCamp != null)
        {
            m_terraCottaCamp.RemoveTerraCottaArmy();
        }
    }

    /// <summary>
    /// Remove any instances of troops of type 'type' from this entities troop
    /// container, camp, factory, known generals.
    /// </summary>
    public void RemoveTroop(TagEnum type)
    {
        if (m_troopContainer != null)
        {
            m_troopContainer.RemoveTroop(type);
        }

        // When the entity also has a general helper, the camp removal is skipped and the general
        // is deactivated below instead. The troop factory is not touched by this method.
        if ((m_troopCamp != null) && (m_general == null))
        {
            m_troopCamp.RemoveTroop(type);
        }

        if (m_general != null)
        {
            m_general.DeactivateGeneral(type);
        }

        if (m_garrisonedDefender != null)
        {
            m_garrisonedDefender.RemoveGeneral(type);
        }
    }

    public void RemoveTroopType(TagEnum type)
    {
        // Unlike RemoveTroop, this goes only through the troop container and the camp, and leaves
        // generals and garrisons as they are.
        if (m_troopContainer != null)
        {
            m_troopContainer.RemoveTroopType(type);
        }
        if (m_troopCamp != null)
        {
            m_troopCamp.RemoveTroopType(type);
        }
    }

    /////////////////////////////////////////////////////////////////
    /// RenderTick methods
    /// ////////////////////////////////////////////////////////////
    public void RenderTick()
    {
        // The display's update runs only while a display action is set; Reset puts
        // currentDisplayAction back to NULL, which stops these updates.
        if (currentDisplayAction != TagEnum.NULL)
        {
            display.DoUpdate2();
        }

        // Each helper that is present is updated once per render tick, in this fixed order.
        if (m_huntable != null) m_huntable.Update();
        if (m_debris != null) m_debris.Update();
        if (m_expansion != null) m_expansion.Update();
        if (m_gatherable != null) m_gatherable.Update();
        if (m_goldMine != null) m_goldMine.Update();
        if (m_goodyHut != null) m_goodyHut.Update();
        if (m_goodyCamp != null) m_goodyCamp.Update();
        if (m_library != null) m_library.Update();
        if (m_upgrade != null) m_upgrade.Update();
        if (m_wonder != null) m_wonder.Update();
        if (m_freeMercenaries != null) m_freeMercenaries.Update();
        if (m_leagueDock != null) m_leagueDock.Update();
        if (m_treaty != null) m_treaty.Update();
        if (m_eventGeneralBuilding != null) m_eventGeneralBuilding.Update();
        if (m_eventPresentWorkshop != null) m_eventPresentWorkshop.Update();
        if (m_eventSpellFactory != null) m_eventSpellFactory.Update();
    }

    /////////////////////////////////////////////////////////////////
    /// Replacement methods
    /// ////////////////////////////////////////////////////////////
    public void ReplaceWith(TagEnum replacementName)
    {
        // The replacement is built from config with Main's pm before anything happens to this
        // entity.
        EntityController replacement = GameObjectFactory.CreateEntityByConfig(replacementName, Main.GetInstance().pm);
        if (m_citizenHome != null)
        {
            // Citizens are moved to the replacement while this home still exists; this must come
            // before the delete below.
            TransferCitizens(replacement);
        }

        // The swap runs in this order: the replacement joins the simulation, this entity is
        // deleted and then removed from the simulation, the player state is saved, and finally the
        // replacement is marked persistable and inserted into the iso world.
        Main.GetInstance().AddToSimulation(replacement);

        Main.GetInstance().DeleteGameObject(this);

        Main.GetInstance().RemoveFromSimulation(this);

        Main.GetInstance().SavePlayerState();

        replacement.isobody.MarkPositionSafeForPersistence();

        Main.GetInstance().InsertEntity(replacement);  //insert into ISO world
    }

    /// <summary>
    /// Replaces this wonder space with the wonder that was passed in
    /// </summary>
    public void ReplaceWonder(TagEnum type, bool take_resources = false, bool instant = false)
    {
        if (m_wonder != null)
        {
            m_wonder.ReplaceWonder(type, take_resources, instant);
        }
    }

    public void ReportAttackerDeath(Vector3 position)
    {
    }

    /////////////////////////////////////////////////////////////////
    /// Request methods
    /// ////////////////////////////////////////////////////////////
    public void RequestConversation(EntityController source, float talkTime)
    {
        if (m_citizen != null)
        {
            m_citizen.RequestConversation(source, talkTime);
        }
    }

    /// <summary>
    /// Add this general to the queue for creation at the front of the queue. Only works for generals.
    /// </summary>
    public void RequeueGeneral(TagEnum troopType, int healthPercent)
    {
        if (m_troopFactory != null)
        {
            m_troopFactory.RequeueGeneral(troopType, healthPercent);
        }
    }

    public void Reset()
    {
        // Without an argument, Reset also resets the display.
        Reset(true);
    }

    public void Reset(bool resetDisplay)
    {
        initialOwnerId = 0;
        wallAttackerCount = 0;
        m_fireBubbleText = false;

        // Caches are invalidated before any helper resets, so nothing read during the resets below
        // uses stale cached values.
        InvalidateCaches();

        // This stops coroutines on this entity only, such as building regeneration; delayed bubble
        // messages started on Main's initCoroutines keep running.
        StopAllCoroutines();
        m_killedAudioFlag = false;
        m_isNationOverriden = false;
        m_isAgeOverriden = false;
        m_buildingRegenerating = false;

        m_creatingFactory = null;

        // m_overlay and m_particleEffectsTracking are used without null checks, so they must exist
        // before Reset is called.
        m_overlay.Reset();

        m_particleEffectsTracking.Clear();

        currentDisplayAction = TagEnum.NULL;

        attackMode = false;

        if (m_tag != null)
        {
            m_tag.Reset();
        }

        // Passing false keeps the display's current state while the rest of the entity is cleared.
        if (resetDisplay && display != null)
        {
            display.Reset();
        }

        if (isobody != null)
        {
            isobody.Reset();
        }

        InSimulation = false;
        // -1 leaves the entity without a unique id until one is assigned again.
        m_uniqueId = -1;

        // The m_stats check also guards m_maxStats and m_selectedInfo, which are reset together
        // with it.
        if (m_stats != null)
        {
            m_stats.Reset();
            m_maxStats.Reset();
            m_selectedInfo.Reset();
        }

        StopParticle(TagEnum.NULL);
        m_bubbleTextMessage = string.Empty;

        // From here on, each helper that is present resets its own state; helpers that are null
        // are skipped.
        if (m_resourceContainer != null)
        {
            m_resourceContainer.Reset();
        }
        if (m_trade != null)
        {
            m_trade.Reset();
        }
        if (m_rotatingShooter != null)
        {
            m_rotatingShooter.Reset();
        }
        if (m_building != null)
        {
            m_building.Reset();
        }
        if (m_harvest != null)
        {
            m_harvest.Reset();
        }

        
        if (m_emissary != null) {
            m_emissary.Reset();
        }

        if (m_emissaryGuard != null) {
            m_emissaryGuard.Reset();
        }

        if (m_huntableSpawner != null)
        {
            m_huntableSpawner.Reset();
        }
        if (m_nationSelecter != null)
        {
            m_nationSelecter.Reset();
        }
        if (m_fauna != null)
        {
            m_fauna.Reset();
        }
        if (m_caravan != null)
        {
            m_caravan.Reset();
        }
        if (m_upgrade != null)
        {
            m_upgrade.Reset();
        }
        if (m_roadUpgrade != null)
        {
            m_roadUpgrade.Reset();
        }
        if (m_townHall != null)
        {
            m_townHall.Reset();
        }
        if (m_donatedTroopsMarker != null)
        {
            m_donatedTroopsMarker.Reset();
        }
        if (m_mercenaryArmyMarker != null)
        {
            m_mercenaryArmyMarker.Reset();
        }
        if (m_terraCottaArmyMarker != null)
        {
            m_terraCottaArmyMarker.Reset();
        }
        if (m_summonArmyMarker != null)
        {
            m_summonArmyMarker.Reset();
        }
        if (m_troopCamp != null)
        {
            m_troopCamp.Reset();
        }
        if (m_troopContainer != null)
        {
            m_troopContainer.Reset();
        }
        if (m_troopFactory != null)
        {
            m_troopFactory.Reset();
        }
        if (m_spellFactory != null)
        {
            m_spellFactory.Reset();
        }
        if (m_expansion != null)
        {
            m_expansion.Reset();
        }
        if (m_summon != null)
        {
            m_summon.Reset();
        }
        if (m_summonBox != null)
        {
            m_summonBox.Reset();
        }
        if (m_goldMine != null)
        {
            m_goldMine.Reset();
        }
        if (m_gatherable != null)
        {
            m_gatherable.Reset();
        }
        if (m_goodyHut != null)
        {
            m_goodyHut.Reset();
        }
        if (m_goodyCamp != null)
        {
            m_goodyCamp.Reset();
        }
        if (m_citizen != null)
        {
            m_citizen.Reset();
        }
        if (m_debris != null)
        {
            m_debris.Reset();
        }
        if (m_cannon != null)
        {
            m_cannon.Reset();
        }
        if (m_doDamageAoE != null)
        {
            m_doDamageAoE.Reset();
        }
        if (m_troop != null)
        {
            m_troop.Reset();
        }
        if (m_citizenHome != null)
        {
            m_citizenHome.Reset();
        }
        if (m_huntable != null)
        {
            m_huntable.Reset();
        }
        if (m_defenderFactory != null)
        {
            m_defenderFactory.Reset();
        }
        if (m_spellResearch != null)
        {
            m_spellResearch.Reset();
        }
        if (m_boost != null)
        {
            m_boost.Reset();
        }
        if (m_debrisSpawner != null)
        {
            m_debrisSpawner.Reset();
        }
        if (m_goodySpawner != null)
        {
            m_goodySpawner.Reset();
        }
        if (m_reinforcements != null)
        {
            m_reinforcements.Reset();
        }
        if (m_caravanLoot != null)
        {
            m_caravanLoot.Reset();
        }
        if (m_library != null)
        {
            m_library.Reset();
        }
        if (m_armory != null)
        {
            m_armory.Reset();
        }
        if (m_technology != null)
        {
            m_technology.Reset();
        }
        if (m_trap != null)
        {
            m_trap.Reset();
        }
        if (m_freeMercenaries != null)
        {
            m_freeMercenaries.Reset();
        }

        if (m_wonder != null)
        {
             m_wonder.Reset();
        }

        if (m_ftue != null) 
        {
            m_ftue.Reset();
        }
        
        if (m_roadLoot != null) 
        {
            m_roadLoot.Reset();
        }

        if (m_vault != null) {
            m_vault.Reset();
        }
        if (m_terraCottaCamp != null) {
            m_terraCottaCamp.Reset();
        }
        if (m_general != null) {
            m_general.Reset();
        }
        if (m_spellMarker != null) {
            m_spellMarker.Reset();
        }
        if (m_donatedDefenders != null) {
            m_donatedDefenders.Reset();
        }
        if (m_ftue != null) {
            m_ftue.Reset();
        }
        if (m_heal != null) {
            m_heal.Reset();
        }
        if (m_damage != null) {
            m_damage.Reset();
        }
        if (m_tradeGoodContainer != null) {
            m_tradeGoodContainer.Reset();
        }
        if (m_leagueBoat != null) {
            m_leagueBoat.Reset();
        }
        if (m_mongolGeneral != null) {
            m_mongolGeneral.Reset();
        }
        if (m_treaty != null) {
            m_treaty.Reset();
        }
        if (m_healthBar != null) {
            m_healthBar.Reset();
        }
        if (m_activation != null) {
            m_activation.Reset();
        }
        if (m_eventBuilding != null) {
            m_eventBuilding.Reset();
        }
        if (m_eventGeneralBuilding != null) {
            m_eventGeneralBuilding.Reset();
        }
        if (m_eventPresentWorkshop != null) {
            m_eventPresentWorkshop.Reset();
        }
        if (m_eventSpellFactory != null) {
            m_eventSpellFactory.Reset();
        }
    }

    public static void ResetCountByType()
    {
        if (countByType == null)
        {
            // The table is created on first use with TagEnumComparer for key matching, and is
            // cleared on every call after that.
            countByType = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
        }
        // Once this has run, countByType is never null, so the null check in RemoveCountByType
        // matters only before the first reset.
        countByType.Clear();
    }


    public void ResetLibraryResearch()
    {
        if (m_library != null)
        {
            // This is the same full library reset that Reset performs, applied to the library
            // alone.
            m_library.Reset();
        }
    }

    /// <summary>
    /// Resets the display object's position to where its host body is.
    /// </summary>
    public void ResetPosition()
    {
        // isobody is used without a null check, unlike in Reset, so the entity must have an iso
        // body.
        isobody.ResetPosition();
    }

    /// <summary>
    /// Modify the rearm cost of this trap.
    /// </summary>
    public void ResetRearmCost()
    {
        if (m_trap != null)
        {
            // The trap's rearm cost is reset; entities without a trap helper are unaffected.
            m_trap.ResetRearmCost();
        }
    }

    public void ResetTends()
    {
        if (m_tend != null)
        {
            m_tend.ResetTends();
        }
    }

    public void RetargetAttackers()
    {
        if (m_troop != null)
        {
            m_troop.RetargetAttackers();
        }
    }

    public void RoadUpgradeStarted()
    {
        // m_upgrade is used without a null check, so only entities with an upgrade helper may call
        // this.
        m_upgrade.isRoadUpgrading = true;
    }

    public void Rotate()
    {
        if (m_gate != null)
        {
            m_gate.RotateGate();
        }
    }

    public void RushToMovedJobTarget()
    {
        if (m_citizen != null)
        {
            m_citizen.RushToMovedJobTarget();
        }
    }

    /////////////////////////////////////////////////////////////////
    /// Salute methods
    /// ////////////////////////////////////////////////////////////
    public void Salute(bool freeze = false)
    {
        if (m_troop != null)
        {
            m_troop.Salute(freeze);
        }
    }

    public void ScaleTrainingTime()
    {
        if (m_troopFactory != null)
        {
            m_troopFactory.ScaleTrainingTime();
        }
    }

    /////////////////////////////////////////////////////////////////
    /// Selection methods
    /// ////////////////////////////////////////////////////////////
    public void Select(bool reselect = false)
    {
        // A reselect skips the selected-info panel and the league dock; the helper selections
        // below run every time.
        if (!reselect)
        {
            if (m_leagueDock != null)
            {
                if (LeagueMgr.instance.IsInLeague())
                {
                    // Elapsed spawn time is the full spawn time minus the time remaining: with a
                    // spawn time of 3600 and 1000 remaining it is 2600, so the info panel shows;
                    // with 3600 remaining it is 0 and the panel stays hidden.
                    double boatTime = (double)GlobalVars.LeagueBoatSpawnTime;
                    double remainingBoatTime = LeagueMgr.instance.RemainingBoatSpawnTime();
                    double selectTime = boatTime - remainingBoatTime;
                    if (selectTime > 0)
                    {
                        m_selectedInfo.Select();
                    }
                }
                // The dock's own selection runs whether or not the player is in a league; outside
                // a league, the info panel is not selected.
                m_leagueDock.Select();
            }
            else
            {
                m_selectedInfo.Select();
            }
        }
        if (m_citizen != null)
        {
            m_citizen.Select();
        }
        if (m_cannon != null)
        {
            m_cannon.Select();
        }
        // A defender factory is selected only when there is no cannon, so an entity with both
        // selects through the cannon alone.
        if ((m_defenderFactory != null) && (m_cannon == null))
        {
            m_defenderFactory.Select();
        }
        if (m_doDamageAoE != null)
        {
            m_doDamageAoE.Select();
        }
        if (m_goldMine != null)
        {
            m_goldMine.Select();
        }
        if (m_goodyHut != null)
        {
            m_goodyHut.Select();
        }
        if (m_trap != null)
        {
            m_trap.Select();
        }
        if (m_slow != null)
        {
            m_slow.Select();
        }
        if (m_freeMercenaries != null)
        {
            m_freeMercenaries.Select();
        }
        if (m_troop != null)
        {
            m_troop.Select();
        }
        if (m_troopCamp != null)
        {
            m_troopCamp.Select();
        }
        if (m_gatherable != null)
        {
            m_gatherable.Select();
        }
        if (m_fauna != null)
        {
            m_fauna.Select();
        }
        if (m_road != null)
        {
            m_road.Select();
        }
        if (m_multidrop != null)
        {
            m_multidrop.Select();
        }
        if (m_expansionDisplay != null)
        {
            m_expansionDisplay.Select();
        }
        if (m_boost != null)
        {
            m_boost.Select();
        }
        if (m_wonder != null)
        {
            m_wonder.Select();
        }
        if (m_gravestone != null)
        {
            m_gravestone.Select();
        }
        if (m_heal != null) {
            m_heal.Select();
        }
        if (m_allianceGate != null) {
            m_allianceGate.Select();
        }
        if (m_treaty != null) {
            m_treaty.Select();
        }
        if (m_powerPlant != null) {
            m_powerPlant.Select();
        }
        if (m_caravan != null) {
            m_caravan.Select();
        }
        if (m_eventGeneralBuilding != null) {
            m_eventGeneralBuilding.Select();
        }
        if (m_eventPresentWorkshop != null) {
            m_eventPresentWorkshop.Select();
        }
        if (m_eventSpellFactory != null) {
            m_eventSpellFactory.Select();
        }
        // The overlay's worker display is turned on only when its progress bar has workers;
        // otherwise it is left untouched.
        if (m_overlay.ProgressBarHasWorkers()) {
            m_overlay.ToggleWorkers(true);
        }
    }

    /// <summary>
    /// Make a known general actively simulated.
    /// </summary>
    public void SetActiveGeneral(TagEnum general)
    {
        // Both the general and the Mongol general helpers receive the call when present, so one
        // entity may activate the general twice.
        if (m_general != null)
        {
            m_general.SetActiveGeneral(general);
        }

        if (m_mongolGeneral != null)
        {
            m_mongolGeneral.SetActiveGeneral(general);
        }
    }

    /////////////////////////////////////////////////////////////////
    /// Active general methods
    /// ////////////////////////////////////////////////////////////
    public void SetActiveWorldWarGeneral(TagEnum general)
    {
        // Only the general helper handles world war generals; the Mongol general helper is not
        // called here.
        if (m_general != null)
        {
            m_general.SetActiveWorldWarGeneral(general);
        }
    }
}
