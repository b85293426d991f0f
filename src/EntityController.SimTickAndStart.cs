/*
 * Runs one simulation tick for an entity built from optional behaviour components, and forwards
 * Start, Stop and steal requests to whichever components are present. SimTick does nothing while
 * isInAnimationInterrupt is true. Otherwise it calls the FixedUpdate (or OnFixedUpdate) of each
 * non-null component in a fixed order, each inside a PrintProfileScope named after its field. The
 * Start and Stop methods check for a null component before each forwarded call, and several fan
 * out to more than one component. The steal helpers play particle feedback, report the loot to the
 * stealing player's model, take it from the holding component and add lifetime quest stats.
 */
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
	/// <summary>
	/// Components run one after another within the tick. A component that reads state another one
	/// writes sees this tick's value only if the writer is listed earlier, so reordering these
	/// blocks can change behaviour. Each using block disposes its profiling scope when the call
	/// returns or throws.
	/// </summary>
	public void SimTick()
	{
		// While an animation interrupt is active, the whole tick is skipped. No component
		// advances, and no queued bubble text is fired until a later tick.
		if ( isInAnimationInterrupt == false ) {
			if ( m_upgrade != null ) {
				using (new PrintProfileScope("m_upgrade")) {
					m_upgrade.FixedUpdate();
				}
			}
			if ( m_building != null ) {
				using (new PrintProfileScope("m_building")) {
					m_building.FixedUpdate();
				}
			}
			if ( m_caravan != null ) {
				using (new PrintProfileScope("m_caravan")) {
					m_caravan.FixedUpdate();
				}
			}
			if ( m_caravanLoot != null ) {
				using (new PrintProfileScope("m_caravanLoot")) {
					m_caravanLoot.FixedUpdate();
				}
			}
			if ( m_citizen != null ) {
				using (new PrintProfileScope("m_citizen")) {
					m_citizen.FixedUpdate();
				}
			}
			if ( m_citizenHome != null ) {
				using (new PrintProfileScope("m_citizenHome")) {
					m_citizenHome.FixedUpdate();
				}
			}
			if ( m_debris != null ) {
				using (new PrintProfileScope("m_debris")) {
					m_debris.FixedUpdate();
				}
			}
			if ( m_cannon != null ) {
				using (new PrintProfileScope("m_cannon")) {
					m_cannon.FixedUpdate();
				}
			}
			// The AoE damage component is ticked only in attack mode. Outside attack mode it is
			// present but frozen.
			if ( m_doDamageAoE != null && attackMode == true ) {
				using (new PrintProfileScope("m_doDamageAoE")) {
					m_doDamageAoE.FixedUpdate();
				}
			}
			if ( m_rotatingShooter != null ) {
				using (new PrintProfileScope("m_rotatingShooter")) {
					m_rotatingShooter.FixedUpdate();
				}
			}
			if ( m_expansion != null ) {
				using (new PrintProfileScope("m_expansion")) {
					m_expansion.FixedUpdate();
				}
			}
			if ( m_summon != null ) {
				using (new PrintProfileScope("m_summon")) {
					m_summon.FixedUpdate();
				}
			}
			if ( m_summonBox != null ) {
				using (new PrintProfileScope("m_summonBox")) {
					m_summonBox.FixedUpdate();
				}
			}
			if ( m_goldMine != null ) {
				using (new PrintProfileScope("m_goldMine")) {
					m_goldMine.FixedUpdate();
				}
			}
			if ( m_goodyHut != null ) {
				using (new PrintProfileScope("m_goodyHut")) {
					m_goodyHut.FixedUpdate();
				}
			}
			if ( m_goodyCamp != null ) {
				using (new PrintProfileScope("m_goodyCamp")) {
					m_goodyCamp.FixedUpdate();
				}
			}
			if ( m_huntable != null ) {
				using (new PrintProfileScope("m_huntable")) {
					m_huntable.FixedUpdate();
				}
			}
			if ( m_wonder != null ) {
				using (new PrintProfileScope("m_wonder")) {
					m_wonder.FixedUpdate();
				}
			}
			if ( m_trap != null ) {
				using (new PrintProfileScope("m_trap")) {
					m_trap.FixedUpdate();
				}
			}
			if ( m_freeMercenaries != null ) {
				using (new PrintProfileScope("m_freeMercenaries")) {
					m_freeMercenaries.FixedUpdate();
				}
			}
			if ( m_troop != null ) {
				using (new PrintProfileScope("m_troop")) {
					m_troop.FixedUpdate();
				}
			}
			if ( m_armory != null ) {
				using (new PrintProfileScope("m_armory")) {
					m_armory.FixedUpdate();
				}
			}
			if ( m_harvest != null ) {
				using (new PrintProfileScope("m_harvest")) {
					m_harvest.FixedUpdate();
				}
			}
			if ( m_library != null ) {
				using (new PrintProfileScope("m_library")) {
					m_library.FixedUpdate();
				}
			}
			if ( m_road != null ) {
				using (new PrintProfileScope("m_road")) {
					m_road.FixedUpdate();
				}
			}
			if ( m_wall != null ) {
				using (new PrintProfileScope("m_wall")) {
					m_wall.FixedUpdate();
				}
			}
			if ( m_gate != null ) {
				using (new PrintProfileScope("m_gate")) {
					m_gate.FixedUpdate();
				}
			}
			if ( m_gatherable != null ) {
				using (new PrintProfileScope("m_gatherable")) {
					m_gatherable.FixedUpdate();
				}
			}
			if ( m_fauna != null ) {
				using (new PrintProfileScope("m_fauna")) {
					m_fauna.FixedUpdate();
				}
			}
			if ( m_troopFactory != null ) {
				using (new PrintProfileScope("m_troopFactory")) {
					m_troopFactory.FixedUpdate();
				}
			}
			if ( m_troopCamp != null ) {
				using (new PrintProfileScope("m_troopCamp")) {
					m_troopCamp.FixedUpdate();
				}
			}
			if ( m_spellFactory != null ) {
				using (new PrintProfileScope("m_spellFactory")) {
					m_spellFactory.FixedUpdate();
				}
			}
			// Like the AoE damage component, the defender factory is ticked only when attackMode
			// is true.
			if ( m_defenderFactory != null && attackMode == true ) {
				using (new PrintProfileScope("m_defenderFactory")) {
					m_defenderFactory.FixedUpdate();
				}
			}
			if ( m_garrisonedDefender != null ) {
				using (new PrintProfileScope("m_garrisonedDefender")) {
					m_garrisonedDefender.FixedUpdate();
				}
			}
			if ( m_nationSelecter != null ) {
				using (new PrintProfileScope("m_nationSelecter")) {
					m_nationSelecter.FixedUpdate();
				}
			}
			if ( m_replaceOnBuilt != null ) {
				using (new PrintProfileScope("m_replaceOnBuilt")) {
					m_replaceOnBuilt.FixedUpdate();
				}
			}
			if ( m_huntableSpawner != null ) {
				using (new PrintProfileScope("m_huntableSpawner")) {
					m_huntableSpawner.FixedUpdate();
				}
			}
			if ( m_debrisSpawner != null ) {
				using (new PrintProfileScope("m_debrisSpawner")) {
					m_debrisSpawner.FixedUpdate();
				}
			}
			if ( m_goodySpawner != null ) {
				using (new PrintProfileScope("m_goodySpawner")) {
					m_goodySpawner.FixedUpdate();
				}
			}
			if ( m_tollCollector != null ) {
				using (new PrintProfileScope("m_tollCollector")) {
					m_tollCollector.FixedUpdate();
				}
			}
			if ( m_trade != null ) {
				using (new PrintProfileScope("m_trade")) {
					m_trade.FixedUpdate();
				}
			}
			if ( m_emissary != null ) {
				using (new PrintProfileScope("m_emissary")) {
					m_emissary.FixedUpdate();
				}
			}
			if ( m_emissaryGuard != null ) {
				using (new PrintProfileScope("m_emissaryGuard")) {
					m_emissaryGuard.FixedUpdate();
				}
			}
			// The four army marker components expose OnFixedUpdate rather than FixedUpdate. They
			// are still driven from here, at this point in the order.
			if ( m_donatedTroopsMarker != null ) {
				using (new PrintProfileScope("m_donatedTroopsMarker")) {
					m_donatedTroopsMarker.OnFixedUpdate();
				}
			}
			if ( m_mercenaryArmyMarker != null ) {
				using (new PrintProfileScope("m_mercenaryArmyMarker")) {
					m_mercenaryArmyMarker.OnFixedUpdate();
				}
			}
			if ( m_terraCottaArmyMarker != null ) {
				using (new PrintProfileScope("m_terraCottaArmyMarker")) {
					m_terraCottaArmyMarker.OnFixedUpdate();
				}
			}
			if ( m_summonArmyMarker != null ) {
				using (new PrintProfileScope("m_summonArmyMarker")) {
					m_summonArmyMarker.OnFixedUpdate();
				}
			}
			if ( m_spellResearch != null ) {
				using (new PrintProfileScope("m_spellResearch")) {
					m_spellResearch.FixedUpdate();
				}
			}
			if ( m_boost != null ) {
				using (new PrintProfileScope("m_boost")) {
					m_boost.FixedUpdate();
				}
			}
			if ( m_reinforcements != null ) {
				using (new PrintProfileScope("m_reinforcements")) {
					m_reinforcements.FixedUpdate();
				}
			}
			if ( m_ftue != null ) {
				using (new PrintProfileScope("m_ftue")) {
					m_ftue.FixedUpdate();
				}
			}
			if ( m_roadUpgrade != null ) {
				using (new PrintProfileScope("m_roadUpgrade")) {
					m_roadUpgrade.FixedUpdate();
				}
			}
			if ( m_shipment != null ) {
				using (new PrintProfileScope("m_shipment")) {
					m_shipment.FixedUpdate();
				}
			}
			if ( m_general != null ) {
				using (new PrintProfileScope("m_general")) {
					m_general.FixedUpdate();
				}
			}
			if ( m_spellMarker != null ) {
				using (new PrintProfileScope("m_spellMarker")) {
					m_spellMarker.FixedUpdate();
				}
			}
			if ( m_donatedDefenders != null ) {
				using (new PrintProfileScope("m_donatedDefenders")) {
					m_donatedDefenders.FixedUpdate();
				}
			}
			if ( m_townHall != null ) {
				using (new PrintProfileScope("m_townHall")) {
					m_townHall.FixedUpdate();
				}
			}
			if ( m_heal != null ) {
				using (new PrintProfileScope("m_heal")) {
					m_heal.FixedUpdate();
				}
			}
			if ( m_damage != null ) {
				using (new PrintProfileScope("m_damage")) {
					m_damage.FixedUpdate();
				}
			}
			if ( m_leagueBoat != null ) {
				using (new PrintProfileScope("m_leagueBoat")) {
					m_leagueBoat.FixedUpdate();
				}
			}
			if ( m_mongolGeneral != null ) {
				using (new PrintProfileScope("m_mongolGeneral")) {
					m_mongolGeneral.FixedUpdate();
				}
			}
			if ( m_vault != null ) {
				using (new PrintProfileScope("m_vault")) {
					m_vault.FixedUpdate();
				}
			}
			if ( m_gateControlHelper != null ) {
				using (new PrintProfileScope("m_gateControlHelper")) {
					m_gateControlHelper.FixedUpdate();
				}
			}
			if ( m_eventBuilding != null ) {
				using (new PrintProfileScope("m_eventBuilding")) {
					m_eventBuilding.FixedUpdate();
				}
			}
			if ( m_eventGeneralBuilding != null ) {
				using (new PrintProfileScope("m_eventGeneralBuilding")) {
					m_eventGeneralBuilding.FixedUpdate();
				}
			}
			if ( m_eventPresentWorkshop != null ) {
				using (new PrintProfileScope("m_eventPresentWorkshop")) {
					m_eventPresentWorkshop.FixedUpdate();
				}
			}
			if ( m_eventSpellFactory != null ) {
				using (new PrintProfileScope("m_eventSpellFactory")) {
					m_eventSpellFactory.FixedUpdate();
				}
			}
			// The profiling scope is opened on every tick, even with nothing queued.
			// m_fireBubbleText and m_bubbleTextMessage form a one-shot request. The flag is
			// cleared and the message reset to empty, so one request produces at most one
			// BubbleText.Fire.
			using (new PrintProfileScope("BubbleText")) {
				if ( m_fireBubbleText == true ) {
					m_fireBubbleText = false;
					BubbleText.Fire(m_bubbleTextMessage, this);
					m_bubbleTextMessage = string.Empty;
				}
			}
			// Technology is ticked last, after the bubble text step, so it sees every other
			// component's updates from this tick.
			if ( m_technology != null ) {
				using (new PrintProfileScope("m_technology")) {
					m_technology.FixedUpdate();
				}
			}
		}
	}
	
	public void StartChange()
	{
		if ( m_wonder != null ) {
			m_wonder.StartChange();
		}
	}
	
	public void StartCitizenJob( EntityController target )
	{
		if ( m_citizen != null ) {
			m_citizen.StartCitizenJob(target);
		}
	}
	
	public void StartClear()
	{
		if ( m_expansion != null ) {
			m_expansion.StartClear(false);
		}
	}
	
	/// <summary>
	/// One collect request reaches each collectable component the entity has: gold mine, goody hut
	/// and goody camp. It is not limited to the first one found.
	/// </summary>
	public void StartCollect()
	{
		if ( m_goldMine != null ) {
			m_goldMine.StartCollect();
		}
		if ( m_goodyHut != null ) {
			m_goodyHut.StartCollect();
		}
		if ( m_goodyCamp != null ) {
			m_goodyCamp.StartCollect();
		}
	}
	
	public void StartConstruction()
	{
		if ( m_wonder != null ) {
			m_wonder.StartConstruction();
		}
	}
	
	/// <summary>
	/// The presence of a general component only gates the call. The cooldown itself is applied to
	/// the hero returned by pm.GetHero(), with the general tag and percentage passed through
	/// unchanged.
	/// </summary>
	public void StartGeneralCooldown( TagEnum general, int percent )
	{
		if ( m_general != null ) {
			pm.GetHero().StartGeneralCooldown(general, percent);
		}
	}
	
	public void StartHunt()
	{
		if ( m_huntable != null ) {
			m_huntable.StartHunt();
		}
		if ( m_fauna != null ) {
			m_fauna.StartHunt();
		}
	}
	
	public void StartInstantClear()
	{
		if ( m_expansion != null ) {
			m_expansion.StartInstantClear();
		}
	}
	
	public void StartInstantResearch( TagEnum troopType )
	{
		if ( m_armory != null ) {
			m_armory.StartInstantResearch(troopType);
		}
	}
	
	/// <summary>
	/// Harvest and toll components use the same StartUpgrade as the normal path. Only the upgrade
	/// component and ninja camp get instant variants here, and the garrisoned defender is not
	/// included.
	/// </summary>
	public void StartInstantUpgrade()
	{
		if ( m_harvest != null ) {
			m_harvest.StartUpgrade();
		}
		if ( m_toll != null ) {
			m_toll.StartUpgrade();
		}
		if ( m_upgrade != null ) {
			m_upgrade.StartInstantUpgrade();
		}
		if ( m_ninjaCamp != null ) {
			m_ninjaCamp.StartInstantLevelUp();
		}
	}
	
	public void StartLibraryResearch( TechConfig tech )
	{
		if ( m_library != null ) {
			m_library.StartLibraryResearch(tech);
		}
	}
	
	public void StartProtection( double duration, float protection )
	{
		if ( m_troop != null ) {
			m_troop.StartProtection(duration, protection);
		}
	}
	
	public void StartPurchaseMode()
	{
		if ( m_multidrop != null ) {
			m_multidrop.StartPurchaseMode();
		}
		if ( m_draggablePurchase != null ) {
			m_draggablePurchase.StartPurchaseMode();
		}
		if ( m_wall != null ) {
			m_wall.StartPurchaseMode();
		}
		if ( m_gate != null ) {
			m_gate.StartPurchaseMode();
		}
		if ( m_road != null ) {
			m_road.StartPurchaseMode();
		}
	}
	
	public void StartQuickMarch( double duration, float speedBonus )
	{
		if ( m_troop != null ) {
			m_troop.StartQuickMarch(duration, speedBonus);
		}
	}
	
	/// <summary>
	/// The trade component receives the recipe name and the event-reward flag. The shipment
	/// component receives neither, and only starts its own delivery.
	/// </summary>
	public void StartRecipeDelivery( string recipeName, bool isEventReward = false )
	{
		if ( m_trade != null ) {
			m_trade.StartRecipeDelivery(recipeName, isEventReward);
		}
		if ( m_shipment != null ) {
			m_shipment.StartRecipeDelivery();
		}
	}
	
	public void StartReplace()
	{
		if ( m_wonder != null ) {
			m_wonder.StartReplace();
		}
	}
	
	/// <summary>
	/// Troop research goes to the armory with false as the second argument, unlike
	/// StartInstantResearch. The same tag is also sent to spell research if present.
	/// </summary>
	public void StartResearch( TagEnum troopType )
	{
		if ( m_armory != null ) {
			m_armory.StartResearch(troopType, false);
		}
		if ( m_spellResearch != null ) {
			m_spellResearch.StartResearch(troopType);
		}
	}
	
	/// <summary>
	/// For an entity whose id is road, the road component is buffed without the time value. The
	/// building component is then skipped even if present. The gatherable component always receives
	/// the time, whichever branch ran.
	/// </summary>
	public void StartRoadBuffMode( float time )
	{
		if ( entityId == TagEnum.road ) {
			m_road.StartRoadBuffMode(); 
		} else if ( m_building != null ) {
			m_building.StartRoadBuffMode(time);
		}
		if ( m_gatherable != null ) {
			m_gatherable.StartRoadBuffMode(time);
		}
	}
	
	public void StartSuppression( double duration, float damage, float speed )
	{
		if ( m_troop != null ) {
			m_troop.StartSuppression(duration, damage, speed);
		}
	}
	
	public void StartTalking()
	{
		if ( m_citizen != null ) {
			m_citizen.StartTalking();
		}
	}
	
	/// <summary>
	/// Of the forwarded calls, only the upgrade component receives savePlayerState, as its sixth
	/// argument. The other arguments are fixed, and the garrisoned defender starts its own upgrade
	/// as well.
	/// </summary>
	public void StartUpgrade( bool savePlayerState = true )
	{
		if ( m_harvest != null ) {
			m_harvest.StartUpgrade();
		}
		if ( m_toll != null ) {
			m_toll.StartUpgrade();
		}
		if ( m_upgrade != null ) {
			m_upgrade.StartUpgrade(false, true, 0, false, false, savePlayerState, true, 0, false);
		}
		if ( m_garrisonedDefender != null ) {
			m_garrisonedDefender.StartUpgrade();
		}
	}
	
	public void StartUpgrade_WithoutPay( bool savePlayerState = true )
	{
		if ( m_upgrade != null ) {
			m_upgrade.StartrUpgrade_WithoutPay(false, true, 0, false, false, savePlayerState, true, 0);
		}
	}
	
	public void StartUpgrade_WithPay( bool savePlayerState = true )
	{
		if ( m_upgrade != null ) {
			m_upgrade.StartUpgrade_WithPay(false, true, 0, false, false, savePlayerState, true, 0);
		}
	}
	
	/// <summary>
	/// The gate and expand-selection components stash without arguments. Only the stashable
	/// component is told whether to save state and whether to unselect.
	/// </summary>
	public void Stash( bool saveState = true, bool unselect = true )
	{
		if ( m_gate != null ) {
			m_gate.Stash();
		}
		if ( m_expandSelection != null ) {
			m_expandSelection.Stash();
		}
		if ( m_stashable != null ) {
			m_stashable.Stash(saveState, unselect);
		}
	}
	
	/// <summary>
	/// Oil is ignored entirely, including the particle, loot report, container update and stats,
	/// unless Util.ShouldShowOil() returns true. All other resource types always go through.
	/// </summary>
	private void StealResource( TagEnum type, float delta, PlayerModel playerStealingResources )
	{
		if ( type != TagEnum.OIL || Util.ShouldShowOil() )
		{
			// The particle counter keeps the full fractional delta. The integer calls below
			// truncate it, so a delta of 2.7 adds 2.7 here but reports and removes only 2.
			m_amountStolenParticleCounter += delta;
			
			// The visual effect is throttled to one burst per 0.5 s of real time per type. For
			// example, with steals of 10 at 0.0, 0.2, 0.4 and 0.6 s after a quiet spell, a burst
			// of 10 plays at 0.0. Nothing plays at 0.2 or 0.4, then a burst of 30 plays at 0.6.
			// The counter is shared across types, so an amount gathered for one type is included
			// in the burst played when the type changes.
			if ( ((Time.realtimeSinceStartup - m_lastResourceStolenParticleTime) >= 0.5f) || m_lastResourceStolenParticleType != type )
			{
				ParticleEffectsMgr.instance.PlayResourceStolen(type, m_amountStolenParticleCounter, this);
				
				m_lastResourceStolenParticleTime = Time.realtimeSinceStartup;
				
				m_lastResourceStolenParticleType = type;
				
				m_amountStolenParticleCounter = 0f;
			}

			// The loot is reported as coming from a building whenever a resource container exists.
			// This holds even when the harvest or caravan-loot component is the one debited below.
			bool isBuilding = m_resourceContainer != null;
			playerStealingResources.OnResourceLooted(type, (int)delta, isBuilding);

			// Only the first present holder loses the resource, checked in the order harvest, then
			// caravan loot, then resource container. If none exists, the loot is still reported to
			// the stealing player above.
			if ( m_harvest != null ) {
				m_harvest.StealResource(type, (int)delta);
			} else if ( m_caravanLoot != null ) {
				m_caravanLoot.StealResource(type, (int)delta);
			} else if ( m_resourceContainer != null ) {
				m_resourceContainer.StealResource(type, (int)delta);
			}
			
			// Update life time stats if we're attacking
			if ( Main.GetInstance().IsAttackingRealPerson() && playerStealingResources == Main.GetInstance().pm && ! Main.GetInstance().IsInReplay() )
			{
				// Gold and food each add to their own stat and to the shared event_foodGold_stolen
				// stat. Oil adds only to oil_stolen, and other types add no stats.
				if ( type == TagEnum.GOLD ) {
					QuestMgr.AddLifetimeStat(TagEnum.gold_stolen, (int)delta);
					QuestMgr.AddLifetimeStat(TagEnum.event_foodGold_stolen, (int)delta);
				}
				if ( type == TagEnum.FOOD ) {
					QuestMgr.AddLifetimeStat(TagEnum.food_stolen, (int)delta);
					QuestMgr.AddLifetimeStat(TagEnum.event_foodGold_stolen, (int)delta);
				}
				if ( type == TagEnum.OIL ) {
					QuestMgr.AddLifetimeStat(TagEnum.oil_stolen, (int)delta);
				}
			}
		}
	}
	
	/// <summary>
	/// Road loot has no particle throttling or oil filter, so every call plays a burst. It is
	/// reported with isBuilding false and adds no lifetime stats.
	/// </summary>
	private void StealRoadResource( TagEnum type, float delta, PlayerModel playerDoingStealing )
	{
		ParticleEffectsMgr.instance.PlayResourceStolen(type, delta, this);
			
		playerDoingStealing.OnResourceLooted(type, (int)delta, false);

		if ( m_roadLoot != null ) {
			m_roadLoot.StealResource(type, (int)delta);
		}
	}
	
	/// <summary>
	/// Steals exactly one unit of a trade good. The three lifetime stats are added on every call,
	/// without the real-opponent and replay checks used for resources.
	/// </summary>
	private void StealTradeGood( TagEnum type, PlayerModel playerStealingResources )
	{
		m_tradeGoodContainer.StealTradeGood(type);
	
		playerStealingResources.OnResourceLooted(type, 1, false);	
		
		QuestMgr.AddLifetimeStat(TagEnum.trade_good_stolen, 1);
		QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, 1);
		QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, 1);
	}
	
	/// <summary>
	/// Bulk form of StealTradeGood. The same amount is taken, reported and added to all three
	/// stats, so an amount of 5 adds 5 to each.
	/// </summary>
	private void StealTradeGoodOnce( TagEnum type, PlayerModel playerStealingResources, int amount )
	{
		m_tradeGoodContainer.StealTradeGoodOnce(type, amount);
	
		playerStealingResources.OnResourceLooted(type, amount, false);
		
		QuestMgr.AddLifetimeStat(TagEnum.trade_good_stolen, amount);
		QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, amount);
		QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, amount);
	}
	
	public void StopCitizenJob( EntityController target )
	{
		if( m_citizen != null ) {
			m_citizen.StopCitizenJob(target);
		}
	}
	
	/// <summary>
	/// Passing no type stops the entity's own m_particle system. Passing a type asks the effects
	/// manager to stop that looped particle, but only when NumParticlesTracked reports at least one
	/// for it.
	/// </summary>
	public void StopParticle( TagEnum particleType = default(TagEnum) )
	{
		if ( particleType == default(TagEnum) )
		{
			if ( m_particle != null ) {
				m_particle.GetComponent<ParticleSystem>().Stop();
			}
		}
		else
		{
			if ( NumParticlesTracked(particleType) > 0 )
			{
				ParticleEffectsMgr.instance.StopLoopedParticle(particleType, this);
			}
		}
	}
	
	public void StopQuickMarch()
	{
		if ( m_troop != null ) {
			m_troop.StopQuickMarch();
		}
	}
	
	public void StopSuppression()
	{
		if ( m_troop != null ) {
			m_troop.StopSuppression();
		}
	}
	
	public void StopTargetedParticle()
	{
		if ( m_targetedParticle != null ) {
			m_targetedParticle.GetComponent<ParticleSystem>().Stop();
		}
	}
	
	public void SwitchTarget( EntityController newTarget )
	{
		if ( m_troop != null ) {
			m_troop.SetTarget(newTarget);
		}
	}
	
	public void SwitchToDefense()
	{
		m_troop.SwitchToDefense();
	}
	
	public void SyncLayouts()
	{
		isobody.SyncLayouts();
	}
}
