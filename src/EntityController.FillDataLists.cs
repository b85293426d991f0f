/*
 * Builds this entity's UI data and forwards gameplay events by calling whichever optional
 * component fields are set, so an entity's abilities depend on which components it holds. The Fill
 * methods append to a list the caller passes in, and the order of the calls sets the order of the
 * action icons and info bar rows. SetDeployGeneral swaps the hero assigned to a general component:
 * it unapplies and applies hero spells and equipment skills, then updates troop bookkeeping. The
 * remaining methods pass on events (collect, hunt, fire, force display or position), and GetArtset
 * works out the art set for the entity's nation and caches it.
 */
using System;
using System.Collections.Generic;
using EquipmentSystem;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{	
	
    /// <summary>
    /// Appends this entity's action icons to the caller's list and never clears it. In map editor
    /// mode the editor variant does all the work. Otherwise the order is description, world war
    /// plan, an early exit in purchase mode, the expanded-selection path, then the full component
    /// list, delete, and finally stamping each entry with this entity.
    /// </summary>
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
		if (GlobalVars.inMapEditorMode)
		{
			FillMapEditorActionIconDataList(actionIconDataList);
		}
		else
		{
	        // These two run before the purchase-mode check, so their icons are present even when
	        // the method returns early below.
	        if (m_description != null)
	        {
	            m_description.FillActionIconDataList(actionIconDataList);
	        }
	
	        if (m_worldWarPlan != null)
	        {
	            m_worldWarPlan.FillActionIconDataList(actionIconDataList);
	        }
			
			// When a multidrop component is present and the entity is in purchase mode, the method
			// stops here. Only the description and world war plan icons have been added, and this
			// path does not set their ent field.
			if(m_multidrop != null && IsPurchaseMode())
			{
				return;
			}

            if (m_expandSelection != null)
            {
                // An expanded selection on anything not tagged road takes a short path: primary
                // expand icons, stashable, secondary expand icons, and delete only while the
                // global delete toggle is on. It then returns before any other component adds
                // icons. Road entities always continue to the full list, even when expanded.
                if (m_expandSelection.IsSelectionExpanded() && !m_tag.HasTag(TagEnum.road))
                {
                    m_expandSelection.FillActionIconDataList(actionIconDataList);

                    if (m_stashable != null)
                    {
                        m_stashable.FillActionIconDataList(actionIconDataList);
                    }

                    m_expandSelection.FillSecondaryActionIconDataList(actionIconDataList);

                    // Add manual deletion of things
                    if (GlobalVars.isToggleDeleteOn && GetComponent<Delete>() != null)
                    {
                        GetComponent<Delete>().FillActionIconDataList(actionIconDataList);
                    }

                    // The loop sets ent on every entry in the list, including any entries the
                    // caller put there before this call.
                    foreach (ActionIconData pair in actionIconDataList)
                    {
                        pair.ent = this;
                    }
                    return;
                }

                else
                {
                    // When not expanded, the expand-selection icons come first and the normal
                    // component icons follow.
                    m_expandSelection.FillActionIconDataList(actionIconDataList);
                }
            }

            // From here on, each component that is present appends its own icons, and the order of
            // these blocks is the display order.
            if (m_toll != null)
            {
    	        m_toll.FillActionIconDataList(actionIconDataList);
            }

            if (m_stashable != null)
            {
                m_stashable.FillActionIconDataList(actionIconDataList);
            }

            // if town hall, only show upgrade
            if (m_tag.HasTag(TagEnum.town_hall))
            {
                if (m_upgrade != null)
                {
                    m_upgrade.FillActionIconDataListTownHall(actionIconDataList);
                }
            }
            // second, roads
            else if (m_roadUpgrade != null)
            {
                m_roadUpgrade.FillActionIconDataList(actionIconDataList);
            }
            else if (m_upgrade != null && m_eventBuilding == null)
            {
                m_upgrade.FillActionIconDataList(actionIconDataList);
            }	

            // These blocks are independent of each other. An entity with several of these
            // components gets icons from each one, in the order written.
            if (m_debris != null)
            {
                m_debris.FillActionIconDataList(actionIconDataList);
            }

            if (m_expansion != null)
            {
                m_expansion.FillActionIconDataList(actionIconDataList);
            }

            if (m_summon != null)
            {
                m_summon.FillActionIconDataList(actionIconDataList);
            }

            if (m_goldMine != null)
            {
                m_goldMine.FillActionIconDataList(actionIconDataList);
            }

            if (m_heroContainHelper != null)
            {
                m_heroContainHelper.FillActionIconDataList(actionIconDataList);
            }

            if (m_goodyHut != null)
            {
                m_goodyHut.FillActionIconDataList(actionIconDataList);
            }

            if (m_goodyCamp != null)
            {
                m_goodyCamp.FillActionIconDataList(actionIconDataList);
            }

            if (m_huntable != null)
            {
                m_huntable.FillActionIconDataList(actionIconDataList);
            }

            if (m_wonder != null)
            {
                m_wonder.FillActionIconDataList(actionIconDataList);
            }

            if (m_armory != null)
            {
                m_armory.FillActionIconDataList(actionIconDataList);
            }

            if (m_harvest != null)
            {
                m_harvest.FillActionIconDataList(actionIconDataList);
            }

            if (m_library != null)
            {
                m_library.FillActionIconDataList(actionIconDataList);
            }

            if (m_troopFactory != null)
            {
                m_troopFactory.FillActionIconDataList(actionIconDataList);
            }

            if (m_spellFactory != null)
            {
                m_spellFactory.FillActionIconDataList(actionIconDataList);
            }

            if (m_gatherable != null)
            {
                m_gatherable.FillActionIconDataList(actionIconDataList);
            }

            // The remaining components up to technology follow the same pattern. Moving a block
            // changes where its icons appear.
            if (m_replaceOnBuilt != null)
            {
                m_replaceOnBuilt.FillActionIconDataList(actionIconDataList);
            }

            if (m_tollCollector != null)
            {
                m_tollCollector.FillActionIconDataList(actionIconDataList);
            }

            if (m_trade != null)
            {
                m_trade.FillActionIconDataList(actionIconDataList);
            }

            if (m_next != null)
            {
                m_next.FillActionIconDataList(actionIconDataList);
            }

            if (m_trap != null)
            {
                m_trap.FillActionIconDataList(actionIconDataList);
            }

            if (m_boost != null)
            {
                m_boost.FillActionIconDataList(actionIconDataList);
            }

            if (m_vault != null)
            {
                m_vault.FillActionIconDataList(actionIconDataList);
            }

            if (m_shipment != null)
            {
                m_shipment.FillActionIconDataList(actionIconDataList);
            }

            if (m_allianceGate != null)
            {
                m_allianceGate.FillActionIconDataList(actionIconDataList);
            }

            if (m_townHall != null)
            {
                m_townHall.FillActionIconDataList(actionIconDataList);
            }

            if (m_nationSelecter != null)
            {
                m_nationSelecter.FillActionIconDataList(actionIconDataList);
            }

            if (m_treaty != null)
            {
                m_treaty.FillActionIconDataList(actionIconDataList);
            }

            if (m_leagueDock != null)
            {
                m_leagueDock.FillActionIconDataList(actionIconDataList);
            }

            if (m_powerPlant != null)
            {
                m_powerPlant.FillActionIconDataList(actionIconDataList);
            }

            if (m_activation != null)
            {
                m_activation.FillActionIconDataList(actionIconDataList);
            }

            if (m_worldWarLoot != null)
            {
                m_worldWarLoot.FillActionIconDataList(actionIconDataList);
            }

            if (m_donatedDefenders != null)
            {
                m_donatedDefenders.FillActionIconDataList(actionIconDataList);
            }

            if (m_eventPresentWorkshop != null)
            {
                m_eventPresentWorkshop.FillActionIconDataList(actionIconDataList);
            }

            if (m_eventSpellFactory != null)
            {
                m_eventSpellFactory.FillActionIconDataList(actionIconDataList);
            }

            if (m_technology != null)
            {
                m_technology.FillActionIconDataList(actionIconDataList);
            }

            // Add manual deletion of things
            if (GetComponent<Delete>() != null)
            {
                GetComponent<Delete>().FillActionIconDataList(actionIconDataList);
            }

            // Every entry, including those added earlier in this call and any that were already in
            // the list, is tied to this entity so the UI knows which entity to act on.
            foreach (ActionIconData pair in actionIconDataList)
            {
                pair.ent = this;
            }
		}
    }

    /// <summary>
    /// Only entities with a building component take part. For any other entity this does nothing.
    /// </summary>
    public void FillHealth()
    {
        if (m_building != null)
        {
            m_building.FillHealth();
        }
    }

    /// <summary>
    /// Appends info bar rows to the caller's list in a fixed order, starting with building. Each
    /// component that is present adds its own rows.
    /// </summary>
    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        if (m_building != null)
        {
            m_building.FillInfoBarDataList(infoBarDataList);
        }

        if (m_townHall != null)
        {
            m_townHall.FillInfoBarDataList(infoBarDataList);
        }

        if (m_activation != null)
        {
            m_activation.FillInfoBarDataList(infoBarDataList);
        }

        if (m_cannon != null)
        {
            m_cannon.FillInfoBarDataList(infoBarDataList);
        }

        if (m_doDamageAoE != null)
        {
            m_doDamageAoE.FillInfoBarDataList(infoBarDataList);
        }

        if (m_goldMine != null)
        {
            m_goldMine.FillInfoBarDataList(infoBarDataList);
        }

        if (m_goodyHut != null)
        {
            m_goodyHut.FillInfoBarDataList(infoBarDataList);
        }

        // Harvest and resource container exclude each other here. An entity with both shows only
        // the harvest rows.
        if (m_harvest != null)
        {
            m_harvest.FillInfoBarDataList(infoBarDataList);
        }
        else if (m_resourceContainer != null)
        {
            m_resourceContainer.FillInfoBarDataList(infoBarDataList);
        }

        if (m_toll != null)
        {
            m_toll.FillInfoBarDataList(infoBarDataList);
        }

        if (m_troopContainer != null)
        {
            m_troopContainer.FillInfoBarDataList(infoBarDataList);
        }

        if (m_trade != null)
        {
            m_trade.FillInfoBarDataList(infoBarDataList);
        }

        if (m_boost != null)
        {
            m_boost.FillInfoBarDataList(infoBarDataList);
        }

        if (m_defenderFactory != null)
        {
            m_defenderFactory.FillInfoBarDataList(infoBarDataList);
        }

        if (m_trap != null)
        {
            m_trap.FillInfoBarDataList(infoBarDataList);
        }

        if (m_slow != null)
        {
            m_slow.FillInfoBarDataList(infoBarDataList);
        }

        if (m_freeMercenaries != null)
        {
            m_freeMercenaries.FillInfoBarDataList(infoBarDataList);
        }

        if (m_goodyCamp != null)
        {
            m_goodyCamp.FillInfoBarDataList(infoBarDataList);
        }

        if (m_wonder != null)
        {
            m_wonder.FillInfoBarDataList(infoBarDataList);
        }

        if (m_general != null)
        {
            m_general.FillInfoBarDataList(infoBarDataList);
        }

        if (m_allianceGate != null)
        {
            m_allianceGate.FillInfoBarDataList(infoBarDataList);
        }

        if (m_spellFactory != null)
        {
            m_spellFactory.FillInfoBarDataList(infoBarDataList);
        }

        if (m_tradeGoodContainer != null)
        {
            m_tradeGoodContainer.FillInfoBarDataList(infoBarDataList);
        }

        if (m_huntable != null)
        {
            m_huntable.FillInfoBarDataList(infoBarDataList);
        }

        if (m_gatherable != null)
        {
            m_gatherable.FillInfoBarDataList(infoBarDataList);
        }

        if (m_vault != null)
        {
            m_vault.FillInfoBarDataList(infoBarDataList);
        }

        if (m_treaty != null)
        {
            m_treaty.FillInfoBarDataList(infoBarDataList);
        }

        if (m_powerPlant != null)
        {
            m_powerPlant.FillInfoBarDataList(infoBarDataList);
        }

        if (m_partisan != null)
        {
            m_partisan.FillInfoBarDataList(infoBarDataList);
        }

        if (m_worldWarLoot != null)
        {
            m_worldWarLoot.FillInfoBarDataList(infoBarDataList);
        }

        if (m_donatedDefenders != null)
        {
            m_donatedDefenders.FillInfoBarDataList(infoBarDataList);
        }

        if (m_eventBuilding != null)
        {
            m_eventBuilding.FillInfoBarDataList(infoBarDataList);
        }

        if (m_ninjaCamp != null)
        {
            m_ninjaCamp.FillInfoBarDataList(infoBarDataList);
        }

        if (m_eventGeneralBuilding != null)
        {
            m_eventGeneralBuilding.FillInfoBarDataList(infoBarDataList);
        }

        if (m_eventSpellFactory != null)
        {
            m_eventSpellFactory.FillInfoBarDataList(infoBarDataList);
        }

        if (m_eventDonateBuilding != null)
        {
            m_eventDonateBuilding.FillInfoBarDataList(infoBarDataList);
        }
    }

	/// <summary>
	/// Editor-only action list. It is skipped entirely while a SimpleConfirmationOverlay component
	/// is attached to this object, so the list is left unchanged.
	/// </summary>
	private void FillMapEditorActionIconDataList(List<ActionIconData> actionIconDataList) 
	{
		
		if(GetComponent<SimpleConfirmationOverlay>() == null)
		{
			if (m_expandSelection != null)
	        {
				m_expandSelection.FillActionIconDataList(actionIconDataList);
	
	            // This stamps only the expand-selection entries added so far. The remove entry
	            // below sets ent itself.
	            foreach (ActionIconData pair in actionIconDataList)
	            {
	                pair.ent = this;
	            }
				
	        }
			
			// Only objects tagged moveable can be removed in the editor. The remove action puts
			// this object back into the editor's tray, and canDo always allows it.
			if(HasTag(TagEnum.moveable))
			{
				ActionIconData data = new ActionIconData();
				data.id = "remove";
				// The title is a localized message looked up by key. The icon and id are the fixed
				// string remove.
				data.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_remove");
				data.icon = "remove";
				data.showOnMove = true;
				data.ent = this;
				// The action runs when the icon is used. It hands this entity to the map editor
				// window's list with a true flag.
				data.action = (System.Action)delegate 
				{
					WinMgr.GetInstance().mapEditorWin.AddObjectToMapEditorList(this, true);
				};
				data.canDo = () =>
				{
					return true;
				};
				
				actionIconDataList.Add(data);
			}
		}
	}
    /// <summary>
    /// Appends next-level rows in a fixed order, starting with building. A wonder returns right
    /// after its own rows, so a wonder entity shows only building and wonder rows and none of the
    /// components below.
    /// </summary>
    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
    {
        if (m_building != null)
        {
            m_building.FillNextLevelDataList(infoBarDataList);
        }

        if (m_wonder != null)
        {
            m_wonder.FillNextLevelDataList(infoBarDataList);
            return;
        }

        if (m_cannon != null)
        {
            m_cannon.FillNextLevelDataList(infoBarDataList);
        }

        if (m_doDamageAoE != null)
        {
            m_doDamageAoE.FillNextLevelDataList(infoBarDataList);
        }

        // As in the info bar, harvest takes priority over resource container, and only one of them
        // adds rows.
        if (m_harvest != null)
        {
            m_harvest.FillNextLevelDataList(infoBarDataList);
        }
        else if (m_resourceContainer != null)
        {
            m_resourceContainer.FillNextLevelDataList(infoBarDataList);
        }

        if (m_toll != null)
        {
            m_toll.FillNextLevelDataList(infoBarDataList);
        }

        if (m_trade != null)
        {
            m_trade.FillNextLevelDataList(infoBarDataList);
        }

        if (m_troopContainer != null)
        {
            m_troopContainer.FillNextLevelDataList(infoBarDataList);
        }

        if (m_defenderFactory != null)
        {
            m_defenderFactory.FillNextLevelDataList(infoBarDataList);
        }

        if (m_trap != null)
        {
            m_trap.FillNextLevelDataList(infoBarDataList);
        }

        if (m_allianceGate != null)
        {
            m_allianceGate.FillNextLevelDataList(infoBarDataList);
        }

        if (m_vault != null)
        {
            m_vault.FillNextLevelDataList(infoBarDataList);
        }

        if (m_spellFactory != null)
        {
            m_spellFactory.FillNextLevelDataList(infoBarDataList);
        }

        if (m_tradeGoodContainer != null)
        {
            m_tradeGoodContainer.FillNextLevelDataList(infoBarDataList);
        }

        if (m_ninjaCamp != null)
        {
            m_ninjaCamp.FillNextLevelDataList(infoBarDataList);
        }
    }

    /// <summary>
    /// This reuses the wonder's info bar rows as the power list. Entities without a wonder leave
    /// the list unchanged.
    /// </summary>
    public void FillWonderPowerList(List<InfoBarData> infoBarDataList)
    {
        if (m_wonder != null)
        {
            m_wonder.FillInfoBarDataList(infoBarDataList);
        }
    }

    /// <summary>
    /// An id is assigned only while uniqueId is still -1, so calling this again keeps the existing
    /// id. At the peaceful home base the id comes from pm. Elsewhere it comes from m_awayUniqueId,
    /// which is incremented after it is read: if the counter is 5, this entity gets 5 and the
    /// counter becomes 6. The upgrade's final step runs on every call.
    /// </summary>
    public void FinalFactoryCall()
    {
        if (Main.GetInstance().IsAtPeacefulHome() && uniqueId == -1)
        {
            uniqueId = pm.GetNewUniqueId();
        }
        else if (uniqueId == -1)
        {
            uniqueId = m_awayUniqueId++;
        }

        if (m_upgrade != null)
        {
            m_upgrade.FinalFactory();
        }
    }

    /// <summary>
    /// Each collectible component that is present finishes its own collection. An entity with none
    /// of them does nothing.
    /// </summary>
    public void FinishCollect()
    {
        if (m_goldMine != null)
        {
            m_goldMine.FinishCollect();
        }

        if (m_goodyHut != null)
        {
            m_goodyHut.FinishCollect();
        }

        if (m_goodyCamp != null)
        {
            m_goodyCamp.FinishCollect();
        }
    }

    /// <summary>
    /// Returns TagEnum.NULL both when there is no general component and when no general is
    /// assigned.
    /// </summary>
    public TagEnum GetDeployGeneral()
    {
        if (m_general != null)
        {
            return m_general.GetGeneral();
        }

        return TagEnum.NULL;
    }

    /// <summary>
    /// Sets the hero assigned to this general component. The case depends on whether the new value
    /// and the current value are NULL: no change, remove, assign, or replace. Hero spells are
    /// loaded or unloaded for two strategy tags: strategy_7 always, plus strategy_1 for an attack
    /// build or strategy_2 otherwise.
    /// </summary>
    public void SetDeployGeneral(TagEnum _general)
    {
        if (m_general != null)
        {
            TagEnum oldGeneral = TagEnum.NULL;
            TagEnum newGeneral = TagEnum.NULL;

            var attackEquipment = m_general.IsAttackBuild() ? TagEnum.passiveSpell_enable_strategy_1 : TagEnum.passiveSpell_enable_strategy_2;

            // When both values are NULL nothing changes here. UpdateEntity at the end still runs.
            if (_general == TagEnum.NULL && m_general.GetGeneral() == TagEnum.NULL)
            {
                // Ignore if redundant
            }
            else if (_general == TagEnum.NULL && m_general.GetGeneral() != TagEnum.NULL)
            {
                // Remove case. The old hero's spells are unloaded while GetGeneral still reports
                // the old hero, and only then is the general cleared. Spells at level 0 are not
                // unloaded, but they are still removed from SpellMgr along with their levels.
                oldGeneral = m_general.GetGeneral();

                // Unapply all special abilities
                HeroData hero = pm.GetHero().GetHerosDic()[oldGeneral];

                foreach (KeyValuePair<TagEnum, HeroSpellData> pair in hero.Spells)
                {
                    if (pair.Value.Level > 0)
                    {  
                        pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, oldGeneral, TagEnum.passiveSpell_enable_strategy_7);
                        pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, oldGeneral, attackEquipment);
                    }

                    SpellMgr.instance.RemoveSpell(pair.Key);
                    SpellMgr.instance.RemoveSpellLevel(pair.Key);
                }

                // The equipment skills of the outgoing hero are checked for both strategy tags
                // with true. The assign paths below pass false.
                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, TagEnum.passiveSpell_enable_strategy_7, true, pm);
                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, attackEquipment, true, pm);

                m_general.SetGeneral(_general);
            }
            else if (_general != TagEnum.NULL && m_general.GetGeneral() == TagEnum.NULL)
            {
                // Assign case. The general is set before the spells are applied, which is the
                // reverse of the remove order. Every spell of the hero enters the spell inventory
                // with its current level, including level 0. Only spells above 0 are applied to
                // the strategies.
                m_general.SetGeneral(_general);

                // Lets apply all passive spells from the new general
                HeroData hero = pm.GetHero().GetHerosDic()[_general];

                foreach (KeyValuePair<TagEnum, HeroSpellData> pair in hero.Spells)
                {
                    if (pair.Value.Level > 0)
                    {
                        pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, _general, TagEnum.passiveSpell_enable_strategy_7);
                        pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, _general, attackEquipment);
                    }

                    SpellMgr.instance.AddToSpellInventory(pair.Key);
                    SpellMgr.instance.SetSpellLevel(pair.Key, pair.Value.Level);
                }

                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, TagEnum.passiveSpell_enable_strategy_7, false, pm);
                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, attackEquipment, false, pm);

                newGeneral = _general;
            }
            else if (_general != TagEnum.NULL && m_general.GetGeneral() != TagEnum.NULL)
            {
                // Replace case. The old hero is fully unapplied, the general is set, then the new
                // hero is applied. Assigning the same hero again also goes through here: if A is
                // replaced by A, its spells are unloaded and reloaded, and below the troop A is
                // removed and added back with production queued again.
                oldGeneral = m_general.GetGeneral();

                // Replacing a general with another general

                // Unapply all special abilities from old general
                HeroData hero = pm.GetHero().GetHerosDic()[oldGeneral];

                foreach (KeyValuePair<TagEnum, HeroSpellData> pair in hero.Spells)
                {
                    if (pair.Value.Level > 0)
                    {  
                        pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, oldGeneral, TagEnum.passiveSpell_enable_strategy_7);
                        pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, oldGeneral, attackEquipment);
                    }

                    SpellMgr.instance.RemoveSpell(pair.Key);
                    SpellMgr.instance.RemoveSpellLevel(pair.Key);
                }

                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, TagEnum.passiveSpell_enable_strategy_7, true, pm);
                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero.equipsID, attackEquipment, true, pm);

                m_general.SetGeneral(_general);

                HeroData hero2 = pm.GetHero().GetHerosDic()[_general];

                foreach (KeyValuePair<TagEnum, HeroSpellData> pair in hero2.Spells)
                {
                    if (pair.Value.Level > 0)
                    {
                        pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, _general, TagEnum.passiveSpell_enable_strategy_7);
                        pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, _general, attackEquipment);
                    }

                    SpellMgr.instance.AddToSpellInventory(pair.Key);
                    SpellMgr.instance.SetSpellLevel(pair.Key, pair.Value.Level);
                }

                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero2.equipsID, TagEnum.passiveSpell_enable_strategy_7, false, pm);
                EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(hero2.equipsID, attackEquipment, false, pm);

                newGeneral = _general;
            }

            // Troop bookkeeping runs after the spell changes, removal first. Removing a general
            // marks the troop manager dirty. Adding one queues its production and invalidates the
            // retrain list of generals.
            if (oldGeneral != TagEnum.NULL)
            {
                RemoveTroop(oldGeneral);
                Main.GetInstance().troopMgr.SetDirty();
            }
            if (newGeneral != TagEnum.NULL)
            {
                AddTroop(newGeneral);
                EnqueueTroopProduction(newGeneral);
                Main.GetInstance().troopMgr.InvalidateRetrainGenerals();
            }

            // Runs for every call that has a general component, including the case where nothing
            // changed.
            Main.GetInstance().UpdateEntity(this);
        }
    }

    /// <summary>
    /// Ends the cooldown of the given general through the general component. It does nothing when
    /// the entity has no general component.
    /// </summary>
    public void FinishGeneralCooldown(TagEnum general)
    {
        if (m_general != null)
        {
            m_general.FinishGeneralCooldown(general);
        }
    }

    public void FinishHunt()
    {
        if (m_huntable != null)
        {
            m_huntable.FinishHunt();
        }
    }

    /// <summary>
    /// Plays a particle that faces the entity's heading on screen. The container is created once,
    /// parented to the display, and then reused. Rotating it by atan2 in degrees minus 90 makes the
    /// local up axis point along the heading. For a screen direction of (1,0), atan2 gives 0°, the
    /// rotation is -90°, and up turns to the right. For (0,1), the rotation is 0°.
    /// </summary>
    public void FireParticleInForward(TagEnum particleName, float heightOffset)
    {
        if (m_targetedParticleContainer == null)
        {
            m_targetedParticleContainer = new GameObject("TargetedParticleContainer");
            Util.Parent(m_targetedParticleContainer, display.display);
        }

        // Calculate spin angle
        Vector3 direction = IsoTransform.iso2Screen(Util.V2D(isobody.direction));
        m_targetedParticleContainer.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI - 90f);
        m_targetedParticleContainer.transform.localPosition = new Vector3(0f, heightOffset, 0f);

        // Stops any previous particle before Play replaces the reference through its out
        // parameter. If Play returns null, the old particle has still been stopped and nothing new
        // is attached.
        if (m_targetedParticle != null)
        {
            m_targetedParticle.GetComponent<ParticleSystem>().Stop();
        }

        ParticleEffectsMgr.instance.Play(out m_targetedParticle, particleName, this, true);

        if (m_targetedParticle != null)
        {
            // Parenting the particle and zeroing its local transform makes it take on the
            // container's rotation and height offset.
            Util.Parent(m_targetedParticle, m_targetedParticleContainer);
            m_targetedParticle.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_targetedParticle.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// A garrisoned defender supplies a display offset that the cannon uses. Without one the cannon
    /// gets Vector3.zero. The attack sound plays on every call, even if no shooter component is
    /// present.
    /// </summary>
    public void FireProjectile()
    {
        Vector3 displayOffset = Vector3.zero;
        if (m_garrisonedDefender != null)
        {
            displayOffset = m_garrisonedDefender.FireProjectile();
        }

        if (m_cannon != null)
        {
            m_cannon.FireProjectile(displayOffset);
        }

        if (m_rotatingShooter != null)
        {
            m_rotatingShooter.FireProjectile();
        }

        AudioMgr.Play(this, AudioClipAction.Attack);
    }

    /// <summary>
    /// Only fauna react. For any other entity this does nothing.
    /// </summary>
    public void Flee()
    {
        if (m_fauna != null)
        {
            m_fauna.Flee();
        }
    }

    /// <summary>
    /// A public entry point that calls _DoBuyThrough directly.
    /// </summary>
    public void ForceBuyThrough()
    {
        _DoBuyThrough();
    }

    /// <summary>
    /// Current, last and interpolated direction are all set together, so none of them keeps the old
    /// heading.
    /// </summary>
    public void ForceDirection(Vector3 direction)
    {
        isobody.direction = direction;
        isobody.lastDirection = direction;
        display.interpolatedDirection = direction;
    }

    /// <summary>
    /// Redraws wall, gate and road visuals only while the display is visible. Wall and road get
    /// false here, while ForceUpdateAdjacentTiles passes true.
    /// </summary>
    public void ForcedUpdateDisplay()
    {
        if (!display.IsHidden())
        {
            if (m_wall != null)
            {
                m_wall.ForcedUpdateDisplay(false);
            }

            if (m_gate != null)
            {
                m_gate.ForcedUpdateDisplay();
            }

            if (m_road != null)
            {
                m_road.ForcedUpdateDisplay(false);
            }
        }
    }

    /// <summary>
    /// Only a troop factory has anything to persist here.
    /// </summary>
    public void ForcePersistIfDirty()
    {
        if (m_troopFactory != null)
        {
            m_troopFactory.ForcePersistIfDirty();
        }
    }

    /// <summary>
    /// Calls PositionChanged and then ForcePosition2 on the isobody, in that order.
    /// </summary>
    public void ForcePosition(Vector3 position)
    {
        isobody.PositionChanged(position);
        isobody.ForcePosition2(position);
    }

    /// <summary>
    /// Makes a gatherable and an event spell factory ready, if present. Each one is handled on its
    /// own.
    /// </summary>
    public void ForceToBeReady()
    {
        if (m_gatherable != null)
        {
            m_gatherable.ForceToBeReady();
        }

        if (m_eventSpellFactory != null)
        {
            m_eventSpellFactory.ForceToBeReady();
        }
    }

    /// <summary>
    /// Like ForcedUpdateDisplay, but passes true to road and wall, and does not touch gates. Hidden
    /// entities are skipped.
    /// </summary>
    public void ForceUpdateAdjacentTiles()
    {
        if (!display.IsHidden())
        {
            if (m_road != null)
            {
                bool forceReset = true;
                m_road.ForcedUpdateDisplay(forceReset);
            }

            if (m_wall != null)
            {
                bool forceEdgeUpdate = true;
                m_wall.ForcedUpdateDisplay(forceEdgeUpdate);
            }
        }
    }

    /// <summary>
    /// Free fill is forwarded only to an activation component.
    /// </summary>
    public void FreeFillBunker()
    {
        if (m_activation != null)
        {
            m_activation.FreeFill();
        }
    }

    /// <summary>
    /// Decides whether the entity qualifies for the free-under-five rule. It is false when rails
    /// are enabled and disallow it, false for any event building, and false for a spell factory
    /// that is not upgrading. Otherwise it is true only when an upgrade, expansion or wonder
    /// component is present. For example, an upgrading spell factory with m_upgrade returns true,
    /// and the same entity without any of those three components returns false.
    /// </summary>
    public bool FreeUnderFive()
    {
        if (RailsMgr.Instance.IsEnabled() && !RailsMgr.Instance.AllowFreeUnderFive())
        {
            return false;
        }

        // check allowed buildings
        if (m_eventBuilding != null)
        {
            return false;
        }

        if (m_spellFactory != null && !IsUpgrading())
        {
            return false;
        }

        return m_upgrade != null || m_expansion != null || m_wonder != null;
    }

    public void GenerateLeagueRewards()
    {
        if (m_leagueBoat != null)
        {
            m_leagueBoat.GenerateLeagueRewards();
        }
    }

    /// <summary>
    /// A new list is used so the ent stamping inside FillActionIconDataList touches only this
    /// entity's icons.
    /// </summary>
    public List<ActionIconData> GetActionIconDataList()
    {
        List<ActionIconData> actionIconDataList = new List<ActionIconData>();
        FillActionIconDataList(actionIconDataList);
        return actionIconDataList;
    }

    /// <summary>
    /// Returns a new UIStyleData filled by FillUIStyleData.
    /// </summary>
    public UIStyleData GetStyleData()
    {
        UIStyleData styleData = new UIStyleData();
        FillUIStyleData(styleData);
        return styleData;
    }

    /// <summary>
    /// Without a general component, each call returns a new empty list, never null.
    /// </summary>
    public List<TagEnum> GetActiveGenerals()
    {
        if (m_general != null)
        {
            return m_general.GetActiveGenerals();
        }

        return new List<TagEnum>();
    }

    /// <summary>
    /// Returns TagEnum.NULL when the entity has no m_mongolGeneral component.
    /// </summary>
    public TagEnum GetActiveMongolGeneral()
    {
        if (m_mongolGeneral != null)
        {
            return m_mongolGeneral.GetActiveMongolGeneral();
        }

        return TagEnum.NULL;
    }

    /// <summary>
    /// When the override flag is set, the override wins over the player's age.
    /// </summary>
    public int GetAge()
    {
        if (m_isAgeOverriden)
        {
            return m_ageOverride;
        }

        return pm.GetAge();
    }

    /// <summary>
    /// Returns 0 when there is no expansion component.
    /// </summary>
    public int GetAgeLimit(int age)
    {
        if (m_expansion != null)
        {
            return m_expansion.GetAgeLimit(age);
        }

        return 0;
    }

    /// <summary>
    /// Without an armory component this returns null rather than an empty list, so callers must
    /// check before iterating.
    /// </summary>
    public List<TagEnum> GetAircraftTypes()
    {
        if (m_armory != null)
        {
            return m_armory.GetAircraftTypes();
        }

        return null;
    }

    /// <summary>
    /// Only troops report damage. Everything else reports 0.
    /// </summary>
    public float GetApproximateDamageDoneToTarget_FAST(EntityController target)
    {
        if (m_troop != null)
        {
            return m_troop.GetApproximateDamageDoneToTarget_FAST(target);
        }

        return 0f;
    }

    /// <summary>
    /// Returns the cached art set once it has been set. Because NULL means not computed, a result
    /// of NULL is worked out again on every call.
    /// </summary>
    public TagEnum GetArtset()
    {
        if (m_cachedArtset != TagEnum.NULL)
        {
            return m_cachedArtset;
        }

        TagEnum artSet = TagEnum.NULL;

        // Mercenaries and generals always use DEFAULT, whatever the nation.
        if (IsMercenary() || IsGeneral())
        {
            // mercenaries should stay the same regardless of what lang we're in
            artSet = TagEnum.DEFAULT;
        }
        else
        {
            artSet = TagEnum.DEFAULT;
            TagEnum nation = TagEnum.DEFAULT;

            nation = GetNation();

            // A troop with nation-specific config for its id, nation and current level takes its
            // art set from TroopConfig. Every other entity uses the nation prefix.
            if (IsTroop() && TroopConfig.HasNation(entityId, nation, GetLevel()))
            {
                artSet = TroopConfig.GetNationConfigLookup(entityId, nation, GetLevel());
            }
            else
            {
                string artsetPrefix = NationConfig.GetArtSetPrefix(this);

                // Each known prefix maps to one art set tag. A null prefix or one not listed keeps
                // DEFAULT.
                if (artsetPrefix != null)
                {
                    switch (artsetPrefix)
                    {
                    case "":
                        artSet = TagEnum.DEFAULT;
                        break;
                    case "m":
                        artSet = TagEnum.MED;
                        break;
                    case "ne":
                        artSet = TagEnum.NEURO;
                        break;
                    case "a":
                        artSet = TagEnum.ASIA;
                        break;
                    case "j":
                        artSet = TagEnum.JAPAN;
                        break;
                    case "c":
                        artSet = TagEnum.CHINA;
                        break;
                    case "e":
                        artSet = TagEnum.ENGLAND;
                        break;
                    case "d":
                        artSet = TagEnum.GERMANY;
                        break;
                    case "r":
                        artSet = TagEnum.ROME;
                        break;
                    case "f":
                        artSet = TagEnum.FRANCE;
                        break;
                    case "g":
                        artSet = TagEnum.GREECE;
                        break;
                    case "k":
                        artSet = TagEnum.KOREA;
                        break;
                    case "ar":
                        artSet = TagEnum.ARABIC;
                        break;
                    }
                }
            }
        }

        // The first computed value is stored. The cache is not keyed by level or nation, so a
        // later change to either still returns the stored value.
        if (m_cachedArtset == TagEnum.NULL)
        {
            m_cachedArtset = artSet;
        }
        
        return artSet;
    }
}
