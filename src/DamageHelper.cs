/*
 * Deals periodic percentage damage to every live defender and troop within range, unless the home
 * is peaceful or the owner is dead. The timer advances by the fixed step each call. A hit happens
 * once at least battle_pulse seconds have passed since the last one, so the first hit lands after
 * one full pulse. InitOnceOnCreateNew must run before OnAddedToSimulation or Select, since it
 * creates the range graphic they scale.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DamageHelper : IHelper
{
	private EntityController ec;

	private double m_lastBattleTick;

	private double m_battleTimer;

	private GameObject m_rangeRadiusGraphic;

	public DamageHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome() || ec.IsDead())
		{
			return;
		}
		// A pulse of zero or less disables attacks entirely.
		if (GetBattlePulse() > 0 && m_battleTimer - m_lastBattleTick >= (double)GetBattlePulse())
		{
			if (GetDamageAmount() > 0)
			{
				Vector3 worldCoordinatesOfEntity = Util.GetWorldCoordinatesOfEntity(ec);
				World world = Main.GetInstance().GetWorld();
				List<EntityController> defendersInRange = world.GetAllInAreaOfType((int)worldCoordinatesOfEntity.x, (int)worldCoordinatesOfEntity.y, (int)GetRange(), TagEnum.defender);
				List<EntityController> troopsInRange = world.GetAllInAreaOfType((int)worldCoordinatesOfEntity.x, (int)worldCoordinatesOfEntity.y, (int)GetRange(), TagEnum.troop);
				if (defendersInRange.Count > 0)
				{
					foreach (EntityController defender in defendersInRange)
					{
						if (defender.GetHealth() > 0f)
						{
							// The cast applies to max health alone, and then integer division
							// truncates. A max health of 150 at 15 percent gives 2250 / 100 = 22.
							int delta = (int)defender.GetMaxHealth() * GetDamageAmount() / 100;
							defender.UpdateHealth(-delta);
							ParticleEffectsMgr.instance.Play(TagEnum.death_small, defender);
						}
					}
				}
				if (troopsInRange.Count > 0)
				{
					foreach (EntityController troop in troopsInRange)
					{
						if (troop.GetHealth() > 0f)
						{
							int delta2 = (int)troop.GetMaxHealth() * GetDamageAmount() / 100;
							troop.UpdateHealth(-delta2);
							ParticleEffectsMgr.instance.Play(TagEnum.death_small, troop);
						}
					}
				}
				// Called only after both area queries have been used.
				world.ReleaseLastList();
			}
			// The tick is recorded even when damage is zero, so the pulse rhythm keeps going.
			m_lastBattleTick = m_battleTimer;
		}
		m_battleTimer += Time.fixedDeltaTime;
	}

	private int GetBattlePulse()
	{
		return ec.m_stats.Get(TagEnum.battle_pulse);
	}

	private int GetDamageAmount()
	{
		return ec.m_stats.Get(TagEnum.damage_amount);
	}

	public float GetRange()
	{
		return ec.m_stats.Get(TagEnum.RANGE);
	}

	public void InitOnceOnCreateNew()
	{
		m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
		m_rangeRadiusGraphic.SetActive(false);
	}

	public void OnAddedToSimulation()
	{
		if (GetRange() > 0f)
		{
			// Graphic scale is range divided by 3.5, so a range of 7 gives a scale of 2.
			m_rangeRadiusGraphic.transform.localScale = new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1f);
		}
	}

	public void Reset()
	{
		m_battleTimer = 0.0;
		m_lastBattleTick = 0.0;
	}

	public void Select()
	{
		if (GetRange() > 0f)
		{
			m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			// Grows the circle from 0.1 to full scale over a quarter second.
			HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1f)));
			m_rangeRadiusGraphic.SetActive(true);
		}
	}

	public void Unselect()
	{
		if (GetRange() > 0f)
		{
			m_rangeRadiusGraphic.SetActive(false);
		}
	}
}
