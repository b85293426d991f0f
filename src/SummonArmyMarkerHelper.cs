/*
 * Deploys a summoned army from a marker entity, one troop at a time. SetArmyInfo must run before
 * the first OnFixedUpdate. That first update expands the parallel key, amount and level lists into
 * a queue of TroopModels. After that, each fixed step counts down a cooldown and deploys the head
 * of the queue every DEPLOY_RATE seconds. Attackers are queued on Main as TroopRequests, while
 * defenders are built, configured and added to the simulation directly.
 */
using XLua;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class SummonArmyMarkerHelper : IHelper { 
	private const float	DEPLOY_RATE	= 0.375f;
	
	private	EntityController		ec;
	private bool 		m_hasDeployedTroops = false;
	/// <summary>
	/// Starts at 0, so the first troop leaves on the first fixed step. With a 0.02 s step, the
	/// reset to 0.375 then takes 19 steps to run out (0.375 − 19 × 0.02 = −0.005).
	/// </summary>
	private float		m_deployCooldown	= 0f;
	private List< TroopModel > 		m_troops = new List< TroopModel >(); 
	
	/// <summary>
	/// Index-aligned with m_troopAmounts and m_troopLevels: entry i of each list describes one
	/// troop type.
	/// </summary>
	private List< TagEnum >			m_troopKeys;
	private List< FuzzedInt >		m_troopAmounts;
	private List< FuzzedInt >		m_troopLevels;
	private bool 					m_attacker;
	private EntityController		m_target;
	private Vector3					m_targetLocation;

	private bool moveLocation;
	
	[XLua.BlackList]
	public SummonArmyMarkerHelper(EntityController ec) {
		this.ec = ec;
	}

	[XLua.BlackList]
	public void OnAddedToSimulation() {
		ec.SetEntityColor(Util.GetAttackerColor());
	}
	
	
	[XLua.BlackList]
	public void OnFixedUpdate() {
		if (m_hasDeployedTroops == false) {
			m_hasDeployedTroops = true;
			
			int troopIndex = 0;
			foreach ( TagEnum troopKey in m_troopKeys ) {
				
				// The amount is read through the coefficients again on each loop test; an amount
				// of 3 adds three TroopModels of that key.
				for ( int i = 0 ; i < m_troopAmounts[troopIndex].Get(ref SpellEffectConfig.spellEffectConfigCoefficients); i++) {
					List< Equipment > equipment = null;
					int stage = 0;
					// Stage and equipment are looked up from the player's hero by troop key, once
					// for every troop created.
					ec.pm.GetHero().GetStageAndEquipment( troopKey, ref stage, ref equipment );
					TroopModel troop = new TroopModel( troopKey, m_troopLevels[troopIndex].Get(ref SpellEffectConfig.spellEffectConfigCoefficients), Main.GetInstance().pm.GetNation(), 1, stage, equipment, (int)TroopKillSource.NULL );
					m_troops.Add(troop);
				}				
				++troopIndex;
			}						
		}
		m_deployCooldown -= Time.fixedDeltaTime;
		if (m_deployCooldown <= 0f) {
			m_deployCooldown = DEPLOY_RATE;
			
			if (m_troops.Count > 0) {
				// we only want to offset at the time of deployment and not during the easing process
				Vector3 deployPosition = ec.isobody.position;
					
				TroopModel troop = m_troops[0];
				
				
				float error = 1;
				float errorOffset = error;
				
				// Each axis is picked within ±1 of the marker, so a marker at x 10 gives an x
				// between 9 and 11; z is kept.
				float x = Util.RandomFloatBetween(deployPosition.x - errorOffset, deployPosition.x + errorOffset);
				float y = Util.RandomFloatBetween(deployPosition.y - errorOffset, deployPosition.y + errorOffset);
				
				Vector3 displacedPosition = new Vector3(x, y, deployPosition.z);
				
				if (m_attacker) {
					TroopRequest request = new TroopRequest(troop, displacedPosition, false, TagEnum.summon_army_marker);
					if (m_target != null) {
						request.target = m_target;
					}
					
					if (moveLocation) {
						request.moveLocation = true;
						request.targetLocation = m_targetLocation;
					}
					
					Main.GetInstance().QueueTroopRequest(request);
				} else {
					EntityController defenderTroop = GameObjectFactory.CreateEntityByConfig(troop.troopType, Main.GetInstance().battleMgr.GetDefenderModel());
					// Defenders use the marker's exact position; only attacker requests get the
					// displaced point.
					defenderTroop.ForcePosition(deployPosition);
					
					defenderTroop.SetLevel(troop.level);
					defenderTroop.SetAttackMode(true);
					defenderTroop.OverrideNation(Main.GetInstance().battleMgr.GetDefenderModel().GetNation());
					defenderTroop.SwitchToDefense();
					
					Main.GetInstance().AddToSimulation(defenderTroop);		
					Main.GetInstance().battleMgr.RecordDefenderCreation();
					
					
					// For defenders, a target entity wins over a target location; an attacker
					// request can carry both.
					if (m_target != null) {
						defenderTroop.SetAttackTarget(m_target);
					} else if (moveLocation) {
						defenderTroop.SetTargetLocation(m_targetLocation);
					}
				}
				// remove after deploy 
				m_troops.RemoveAt(0);
			}
		}
	}
	
	[XLua.BlackList]
	public void Reset() {
		// Only the flag is cleared, so the next fixed step expands the lists again and appends to
		// whatever is still in m_troops.
		m_hasDeployedTroops = false;
	}
	[XLua.BlackList]
	public void SetArmyInfo(List<TagEnum> keys, List<FuzzedInt> amounts, List<FuzzedInt> levels, bool attacker, EntityController target) {
		m_troopKeys = keys;
		m_troopAmounts = amounts;
		m_troopLevels = levels;
		m_attacker = attacker;
		m_target = target;
		// This overload leaves m_targetLocation as it was; clearing moveLocation is what keeps the
		// old location from being used.
		moveLocation = false;
	}
	
	[XLua.BlackList]
	public void SetArmyInfo(List<TagEnum> keys, List<FuzzedInt> amounts, List<FuzzedInt> levels, bool attacker, Vector3 targetLocation) {
		m_troopKeys = keys;
		m_troopAmounts = amounts;
		m_troopLevels = levels;
		m_attacker = attacker;
		m_targetLocation = targetLocation;
		// This overload leaves m_target as it was, so a target from an earlier call still takes
		// precedence for defenders.
		moveLocation = true;
	}
}
