/*
 * Wraps one TroopAI, chosen from the troop entity's tags and id, and forwards each
 * ITroopHelperHelper call to it. The troop and attack helper are kept so the AI can be replaced
 * later. Reset, SetDefendMode and SwitchToDefense build a fresh AI when the defender tag changes,
 * and the two convert methods adopt the AI's own conversion result. Any replacement drops the old
 * AI's state.
 */
using UnityEngine;
using System;

public class TroopHelper_AwayHelper : ITroopHelperHelper
{
	public TroopHelper_AwayHelper(TroopHelper troop, TroopAttackHelper attackHelper)
	{
		m_troop = troop;		
		m_attackHelper = attackHelper;

		// Checks run in order and the first match wins, so a defender that is also an air unit
		// gets the defensive AI, and battering rams share the plain soldier AI.
		if (troop.ec.HasTag(TagEnum.defender))
		{
			m_AI = new DefensiveSoldierTroopAI (troop, attackHelper);
		}
		else if (troop.ec.entityId == TagEnum.supplywagon) 
		{
			m_AI = new SupplyWagonTroopAI(troop, attackHelper);
		}
		else if (troop.ec.entityId == TagEnum.batteringram) 
		{
			m_AI = new SoldierTroopAI(troop, attackHelper);
		}
		else if (troop.ec.HasTag(TagEnum.air_unit))
		{
			m_AI = new AirTroopAI(troop, attackHelper);
		}
		else if (troop.ec.HasTag(TagEnum.uses_commando_AI))
		{
			m_AI = new CommandoTroopAI(troop, attackHelper);
		}
		else 
		{
			m_AI = new SoldierTroopAI(troop, attackHelper);
		}
	}

	/// <summary>
	/// Every forwarding method below reads this field, so a swap takes effect on the next call.
	/// </summary>
	private TroopAI m_AI;
	private TroopHelper m_troop;
	private TroopAttackHelper m_attackHelper;
	
	public void ApproachTarget(EntityController go, System.Action OnComplete)
	{
		m_AI.ApproachTarget(go, OnComplete);
	}
	public void AttackType(TagEnum pref)
	{
		m_AI.AttackType(pref);
	}
	public void CancelPathing()
	{
		m_AI.CancelPathing();
	}
	public void DoConvert()
	{
		// Expects the current AI to be a DefensiveSoldierTroopAI and adopts whatever its
		// GetConvertAI returns; the entity's tags are not changed here.
		m_AI = (m_AI as DefensiveSoldierTroopAI).GetConvertAI();
	}
	public void DoConver_Defender()
	{
		// Counterpart for a current SoldierTroopAI, used the same way.
		m_AI = (m_AI as SoldierTroopAI).GetConvertAI();
	}
	public void FixedUpdate()
	{
		m_AI.FixedUpdate();
	}
	public EntityController GetCurrentTarget()
	{
		return m_AI.GetCurrentTarget();
	}
	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		return m_AI.GetFloodSearchGridCost(node, isDiagonal);
	}
	public bool IsAttacking(TagEnum tag)
	{
		return m_AI.IsAttacking(tag);
	}
	public bool IsDead()
	{
		return m_AI.IsDead();
	}
	public bool IsRallying()
	{
		return m_AI.IsRallying();
	}

	public void OnAddedToSimulation()
	{
		m_AI.OnAddedToSimulation();
	}

	public void OnDeath()
	{
		m_AI.OnDeath();
	}

	public void OnKnockbackWakeup()
	{
		m_AI.OnKnockbackWakeup();
	}
	public void PathTo(Vector3 location, System.Action OnComplete = null)
	{
		m_AI.PathTo(location, OnComplete);
	}
	public void Rally(Vector3 target)
	{
		m_AI.Rally(target);
	}

	public void Rally(EntityController target, System.Action OnComplete)
	{
		m_AI.Rally(target, OnComplete);
	}
	
	public void Reset()
	{
		// Rebuilds the AI only when the defender tag and the AI type disagree, and only between
		// these two types; any other AI is just reset. When this first branch builds a defensive
		// AI, the else below still calls Reset on the new one.
		if (m_troop.ec.HasTag(TagEnum.defender) && !(m_AI is DefensiveSoldierTroopAI))
		{
			m_AI = new DefensiveSoldierTroopAI(m_troop, m_attackHelper);
		}
		if (!m_troop.ec.HasTag(TagEnum.defender) && m_AI is DefensiveSoldierTroopAI)
		{
			m_AI = new SoldierTroopAI(m_troop, m_attackHelper);
		}
		else
		{
			m_AI.Reset();
		}
	}
	public void SetAttackTarget(EntityController target)
	{
		m_AI.SetAttackTarget(target);
	}
	public void SetDefendMode()
	{
		// Does nothing for a troop already tagged defender, so its current AI and state survive.
		if (!m_troop.ec.HasTag(TagEnum.defender))
		{
			m_troop.ec.GetTagComponent().AddTag(TagEnum.defender);
			m_AI = new DefensiveSoldierTroopAI(m_troop, m_attackHelper);
		}		
	}
	
	public void SetTargetLocation(Vector3 target)
	{
		m_AI.SetTargetLocation(target);
	}
	
	public void ShootAtTarget(EntityController target)
	{
		m_AI.ShootAtTarget(target);
	}

	public void ShowBlessingBuffEffects()
	{
		m_AI.ShowBlessingBuffEffects();
	}
	
	public void SwitchToDefense()
	{
		// Unlike SetDefendMode, this runs even for existing defenders, strips the charge, empower
		// and rally tags, and always installs a new defensive AI.
		m_troop.ec.GetTagComponent().AddTag(TagEnum.defender);
		m_troop.ec.GetTagComponent().AddTag(TagEnum.attackable);
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.retarget_to_attacking_defender))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.retarget_to_attacking_defender);
		}
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.can_charge))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.can_charge);
		}
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.can_empower))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.can_empower);
		}
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.rally_speed_high))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_high);
		}
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.rally_speed_low))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_low);
		}
		if (m_troop.ec.GetTagComponent().HasTag(TagEnum.can_rally))
		{
			m_troop.ec.GetTagComponent().RemoveTag(TagEnum.can_rally);
		}
		m_AI = new DefensiveSoldierTroopAI(m_troop, m_attackHelper);
	}

}
