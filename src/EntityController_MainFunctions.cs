/*
 * Covers killing a troop, applying knockback, levelling up, and restoring an entity from a saved
 * dictionary. Each method first checks its __Hitfix0_ delegate field and, when that is set, runs
 * only the delegate. LevelUp notifies each component present and refreshes the selection window.
 * At a peaceful home it then updates first-time-user prompts and quests, regenerates player info
 * and saves the player model. LoadObject reads uniqueId, registers the entity with pm, then hands
 * each saved helper sub-dictionary to the component that owns it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class EntityController : MonoBehaviour
{
    public bool KillTroop() {
        if (__Hitfix0_KillTroop != null) return __Hitfix0_KillTroop (this);
        // An inactive game object returns true at once. Otherwise any troop component is told to
        // die and false is returned, so true means nothing was done.
        if (!gameObject.activeSelf) {
            return true;
        }
        if (m_troop != null) {
            m_troop.KillTroop();
        }
        return false;
    }

    public void Knockback(Vector3 sourceLocation) {
        if (__Hitfix0_Knockback != null) {
            __Hitfix0_Knockback (this, sourceLocation);
        } else if (m_troop != null) {
            m_troop.Knockback(sourceLocation);
        }
    }

    public void LevelUp() {
        if (__Hitfix0_LevelUp != null) {
            __Hitfix0_LevelUp (this);
        } else {
            if (m_upgrade != null) {
                m_upgrade.LevelUp();
            }
            if (m_wonder != null) {
                m_wonder.LevelUp();
            }
            if (m_gate != null) {
                m_gate.LevelUp();
            }
            // Health is refilled on every level up, after the upgrade, wonder and gate components
            // have applied their new level.
            if (m_building != null) {
                m_building.FillHealth();
            }
            if (m_garrisonedDefender != null) {
                m_garrisonedDefender.OnLevelUp();
            }
            if (m_road != null) {
                m_road.OnLevelUp();
            }
            if (m_harvest != null) {
                m_harvest.ResetHarvestTime();
            }

            // Refresh the lite selection window since entity has changed
            if (m_selectedInfo.IsSelected()){
                m_selectedInfo.Select();
            }

            if (m_tag.HasTag(TagEnum.town_hall)) {
                // Town hall level-up logic runs only above level 1, so reaching level 1 does not
                // trigger it.
                if (GetLevel() > 1) {
                    DoTownHallLevelUp();
                }
            }

            if (m_trap != null) {
                m_trap.RecalculateAllRearmCost();
            }

            if (Main.GetInstance().IsAtPeacefulHome()) {
                // Special deals are only flagged for refresh here; nothing is recomputed in this
                // method.
                SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
                
                // All FTUE and quest updates below are skipped while RailsMgr is enabled.
                if (!RailsMgr.Instance.IsEnabled()) {
                    bool updateQuests = false;
                    
                    // This logic is for buildings that are NOT placed in a single play session
                    if (GetLevel() == 1 && Main.GetInstance().tagQuery.Get(entityId).Count == 1) {
                        // Reached when this entity is at level 1 and is the only entity with its
                        // entityId in tagQuery.
                        ReadyFTUE();
                    }
                    if (m_ftue != null) {
                        if (m_ftue.Config().levelFtues.ContainsKey(GetLevel())) {
                            // The level FTUE fires only if no other entity with the same entityId
                            // is already at this level or higher. For example, raising one of two
                            // buildings to level 3 while the other is already at 3 sets
                            // hasHigherLevel and skips the FTUE.
                            bool hasHigherLevel = false;
                            foreach (EntityController enti in Main.GetInstance().tagQuery.Get(entityId)) {
                                if (enti != this) {
                                    int level = enti.GetLevel();
                                    if (level >= GetLevel()) {
                                        hasHigherLevel = true;
                                    }
                                }
                            }
                            if (!hasHigherLevel) {
                                ReadyFTUE();
                            }
                        }
                    }
                    // The road rail starts only for a level 1 road when the lifetime purchase_road
                    // quest stat is exactly 10, so it fires on that purchase and not on later
                    // ones.
                    if (m_tag.HasTag(TagEnum.road) && GetLevel() == 1 && Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.purchase_road) == 10) {
                        RailsMgr.Instance.Go("road", true);
                        updateQuests = true;
                    }
                    // The quest window is toggled only when the road rail was started and the
                    // window's game object is currently active.
                    if (updateQuests && WinMgr.GetInstance().questWin.gameObject.activeSelf) {
                        WinMgr.GetInstance().ToggleQuestWin();
                    }
                }

                // Runs after all the level-up work above, so the regenerated info and the saved
                // model include it.
                Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
                Main.GetInstance().SavePlayerModel();
            }
        }
    }

    public void LoadObject(object obj) {
        if (__Hitfix0_LoadObject != null) {
            __Hitfix0_LoadObject (this, obj);
            return;
        }

        // The as-cast yields null for anything other than a Dictionary<string, object>, and dict
        // is used unchecked, so callers must pass that type.
        Dictionary<string, object> dict = obj as Dictionary<string, object>;

        if (dict.ContainsKey("uniqueId")) {
            if (!(dict["uniqueId"] is string)) {
                // A non-string uniqueId is cast straight to int, so it must be stored as a boxed
                // int.
                uniqueId = (int) dict["uniqueId"];
            } else {    // Backwards compatibility for unique id parsing
                string id = dict ["uniqueId"] as string;
                DBG.Log ("This map needs to be resaved, has legacy unique id references");
                // Legacy string ids have the counter and unique_id_ markers removed before
                // parsing; for example, unique_id_42 becomes 42. If parsing fails, the error is
                // logged and uniqueId keeps its previous value.
                id = id.Replace ("counter", string.Empty).Replace ("unique_id_", string.Empty);
                try {
                    uniqueId = Int32.Parse (id);
                } catch (Exception e) {
                    DBG.Log ("Error parsing legacy unique id: " + e.ToString());
                }
            }
        }

        // Registration happens after uniqueId is read and before any helper data is loaded. It
        // runs even when there is no uniqueId key.
        pm.RegisterObject(this);

        if (dict.ContainsKey("statsHelper")) {
            Dictionary<string, object> d = dict["statsHelper"] as Dictionary<string, object>;
            // An empty statsHelper dictionary is skipped. A non-empty one feeds both the current
            // stats and the max stats from the same data.
            if (d.Count > 0) {
                m_stats.LoadObject(dict["statsHelper"]);
                m_maxStats.LoadObject_MaxStats(dict["statsHelper"]);
            }
        }
        if (dict.ContainsKey("upgradeHelper")) {
            if (m_upgrade != null) {
                m_upgrade.LoadObject(dict["upgradeHelper"]);
            }
        }
        if (dict.ContainsKey("nationSelecterHelper")) {
            // Helpers loaded without a null check, like this one, need the matching component on
            // this entity whenever their key is saved. The guarded helpers simply ignore data for
            // an absent component.
            m_nationSelecter.LoadObject(dict["nationSelecterHelper"]);
        }
        if (dict.ContainsKey("debrisHelper")) {
            m_debris.LoadObject(dict["debrisHelper"]);
        }
        if (dict.ContainsKey("expansionHelper")) {
            m_expansion.LoadObject(dict["expansionHelper"]);
        }
        if (dict.ContainsKey("goldMineHelper")) {
            if (m_goldMine != null) {
                m_goldMine.LoadObject(dict["goldMineHelper"]);
            }
        }
        if (dict.ContainsKey("goodyHutHelper")) {
            m_goodyHut.LoadObject(dict["goodyHutHelper"]);
        }
        if (dict.ContainsKey("summonBoxHelper")) {
            m_summonBox.LoadObject(dict["summonBoxHelper"]);
        }
        if (dict.ContainsKey("goodyCampHelper")) {
            m_goodyCamp.LoadObject(dict["goodyCampHelper"]);
        }
        if (dict.ContainsKey("huntableHelper")) {
            m_huntable.LoadObject(dict["huntableHelper"]);
        }
        if (dict.ContainsKey("armoryHelper")) {
            if (m_armory != null) {
                m_armory.LoadObject(dict["armoryHelper"]);
            }
        }
        if (dict.ContainsKey("harvestHelper")) {
            if (m_harvest != null) {
                m_harvest.LoadObject(dict["harvestHelper"]);
            }
        }
        if (dict.ContainsKey("libraryHelper")) {
            m_library.LoadObject(dict["libraryHelper"]);
        }
        if (dict.ContainsKey("troopContainerHelper")) {
            if (m_troopContainer != null) {
                m_troopContainer.LoadObject(dict["troopContainerHelper"]);
            }
        }
        if (dict.ContainsKey("troopFactoryHelper")) {
            m_troopFactory.LoadObject(dict["troopFactoryHelper"]);
        }
        if (dict.ContainsKey("gatherableHelper")) {
            m_gatherable.LoadObject(dict["gatherableHelper"]);
        }
        if (dict.ContainsKey("replaceOnBuiltHelper")) {
            m_replaceOnBuilt.LoadObject(dict["replaceOnBuiltHelper"]);
        }
        if (dict.ContainsKey("huntableSpawnerHelper")) {
            m_huntableSpawner.LoadObject(dict["huntableSpawnerHelper"]);
        }
        if (dict.ContainsKey("debrisSpawnerHelper")) {
            m_debrisSpawner.LoadObject(dict["debrisSpawnerHelper"]);
        }
        if (dict.ContainsKey("goodySpawnerHelper")) {
            m_goodySpawner.LoadObject(dict["goodySpawnerHelper"]);
        }
        if (dict.ContainsKey("wonderHelper")) {
            m_wonder.LoadObject(dict["wonderHelper"]);
        }
        if (dict.ContainsKey("tilesetHelper")) {
            m_tileset.LoadObject(dict["tilesetHelper"]);
        }
        if (dict.ContainsKey("tradeHelper")) {
            if (m_trade != null) {
                m_trade.LoadObject(dict["tradeHelper"]);
            }
        }
        if (dict.ContainsKey("emissaryHelper")) {
            m_emissary.LoadObject(dict["emissaryHelper"]);
        }
        if (dict.ContainsKey("spellResearchHelper")) {
            if(m_spellResearch != null) {
                m_spellResearch.LoadObject (dict ["spellResearchHelper"]);
            }
        }
        if (dict.ContainsKey("trapHelper")) {
            m_trap.LoadObject(dict["trapHelper"]);
        }
        if (dict.ContainsKey("freeMercenariesHelper")) {
            m_freeMercenaries.LoadObject(dict["freeMercenariesHelper"]);
        }
        if (dict.ContainsKey("tendHelper")) {
            m_tend.LoadObject(dict["tendHelper"]);
        }
        if (dict.ContainsKey("boostHelper")) {
            m_boost.LoadObject(dict["boostHelper"]);
        }
        if (dict.ContainsKey("spellFactoryHelper")) {
            if(m_spellFactory != null) {
                m_spellFactory.LoadObject (dict ["spellFactoryHelper"]);
            }
        }
        if (dict.ContainsKey("ftueHelper")) {
            if(m_ftue != null) {
                m_ftue.LoadObject (dict ["ftueHelper"]);
            }
        }
        if (dict.ContainsKey("vaultHelper")) {
            m_vault.LoadObject(dict["vaultHelper"]);
        }
        if (dict.ContainsKey("generalHelper")) {
            if(m_general != null) {
                m_general.LoadObject (dict ["generalHelper"]);
            }
        }
        if (dict.ContainsKey("townhallHelper")) {
            m_townHall.LoadObject(dict["townhallHelper"]);
        }
        if (dict.ContainsKey("leagueBoatHelper")) {
            if(m_leagueBoat != null) {
                m_leagueBoat.LoadObject (dict["leagueBoatHelper"]);
            }
        }
        if (dict.ContainsKey("mongolGeneralHelper")) {
            m_mongolGeneral.LoadObject(dict["mongolGeneralHelper"]);
        }
        if (dict.ContainsKey("treatyHelper")) {
            if (m_treaty != null) {
                m_treaty.LoadObject(dict["treatyHelper"]);
            }
        }
        if (dict.ContainsKey("powerPlantHelper")) {
            m_powerPlant.LoadObject(dict["powerPlantHelper"]);
        }
        if (dict.ContainsKey("activationHelper")) {
            m_activation.LoadObject(dict["activationHelper"]);
        }
        // The donated defenders component is handled even without saved data. In that case it is
        // activated and, at a peaceful home, the entity is passed to Main.UpdateEntity.
        if (m_donatedDefenders != null) {
            if (dict.ContainsKey("donatedDefendersHelper")) {
                m_donatedDefenders.LoadObject(dict["donatedDefendersHelper"]);
            } else {
                SetDonatedDefendersActive(true);
                if (Main.GetInstance().IsAtPeacefulHome()) {
                    Main.GetInstance().UpdateEntity(this);
                }
            }
        }
        if (dict.ContainsKey("eventBuildingHelper")) {
            m_eventBuilding.LoadObject(dict["eventBuildingHelper"]);
        }
        if (dict.ContainsKey("eventGeneralHelper")) {
            m_eventGeneralBuilding.LoadObject(dict["eventGeneralHelper"]);
        }
        if (dict.ContainsKey("eventPresentWorkshopHelper")) {
            m_eventPresentWorkshop.LoadObject(dict["eventPresentWorkshopHelper"]);
        }
        if (dict.ContainsKey("eventSpellFactoryHelper")) {
            m_eventSpellFactory.LoadObject(dict["eventSpellFactoryHelper"]);
        }
        // Each helper block runs only when its key is present, so a save lacking a key leaves that
        // component as it was.
        if (dict.ContainsKey("technologyHelper")) {
            m_technology.LoadObject(dict["technologyHelper"]);
        }
    }
}
