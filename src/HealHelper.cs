/*
 * Periodically heals wounded defenders around an entity during battle, and shows its healing range
 * as a radius graphic when the entity is selected. FixedUpdate adds fixed time steps to a battle
 * timer. Each time a full battle_pulse interval has passed since the last tick, it heals each
 * defender within RANGE that is below full health by heal_amount percent of that defender's
 * maximum health. All three values come from the entity's stats. InitOnceOnCreateNew must run
 * before OnAddedToSimulation, Select or Unselect, because those use the graphic it creates.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class HealHelper : IHelper
{
    private EntityController ec;
    private StatsHelper2 m_stats;

    /// <summary>
    /// Fixed-time seconds accumulated while fighting, and the timer value at the last pulse; their
    /// difference decides when the next pulse fires.
    /// </summary>
    private double m_lastBattleTick;
    private double m_battleTimer;
    private GameObject m_rangeRadiusGraphic;


	
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;



	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;

	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetBattlePulse;

	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetHealAmount;

	private static XLua.__Gen_Hotfix_Delegate46 __Hitfix0_GetRange;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Select;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Unselect;

	/// <summary>
	/// The hotfix delegate here runs after the body instead of replacing it, as the method
	/// delegates do.
	/// </summary>
	public HealHelper(EntityController ec)
    {
        this.ec = ec;
        this.m_stats = ec.m_stats;

		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this, ec);
        }
    }

	public void FixedUpdate()
    {
		if (__Hitfix0_FixedUpdate != null) 
        {
            __Hitfix0_FixedUpdate(this);
            return;
        }

        // No healing at the peaceful home or while this entity is dead, and the timer does not
        // advance then either.
        if (!Main.GetInstance().IsAtPeacefulHome() && !this.ec.IsDead())
        {
            // A pulse of 0 or less disables healing; with a pulse of 2 and a fixedDeltaTime of
            // 0.02, roughly 100 updates pass between heals.
            if (this.GetBattlePulse() > 0 && (this.m_battleTimer - this.m_lastBattleTick) >= this.GetBattlePulse())
            {
                if (GetHealAmount() > 0)
                {
                    var worldCoordinatesOfEntity = Util.GetWorldCoordinatesOfEntity(this.ec);
                    var world = Main.GetInstance().GetWorld();
                    // Coordinates are truncated to ints and only entities tagged defender are
                    // returned.
                    List<EntityController> targets = world.GetAllInAreaOfType((int)worldCoordinatesOfEntity.x, (int)worldCoordinatesOfEntity.y, (int)this.GetRange(), TagEnum.defender);
                    foreach (var target in targets)
                    {
                        // We don't want to heal untouched defenders
                        var healthRatio = target.GetHealth() / target.GetMaxHealth();
                        if (healthRatio < 1)
                        {
                            // The heal is a percentage of the target's max health, cast to int
                            // first: a max of 250 with heal_amount 10 gives 250 * 10 / 100 = 25.
                            var healAmount = (int)target.GetMaxHealth() * GetHealAmount() / 100;
                            target.UpdateHealth(healAmount);
                            Util.ShowHealAnimation(target);
                        }
                    }

                    // Called once the list returned by GetAllInAreaOfType is no longer used.
                    world.ReleaseLastList();
                }

                // The tick is recorded even when the heal amount is zero, so the pulse is spent
                // either way.
                this.m_lastBattleTick = this.m_battleTimer;
            }
            
            // Advances only while in battle; Reset sets both counters back to zero.
            this.m_battleTimer += Time.fixedDeltaTime;
        }
    }

    private int GetBattlePulse()
    {
		if (__Hitfix0_GetBattlePulse != null) 
        {
            return __Hitfix0_GetBattlePulse(this);
        }

        return m_stats.Get(TagEnum.battle_pulse);
    }

    private int GetHealAmount()
    {
		if (__Hitfix0_GetHealAmount != null) 
        {
            return __Hitfix0_GetHealAmount(this);
        }

        return this.m_stats.Get(TagEnum.heal_amount);
    }

	public float GetRange()
    {
		if (__Hitfix0_GetRange != null) 
        {
            return __Hitfix0_GetRange(this);
        }

        return this.m_stats.Get(TagEnum.RANGE);
    }

	public void InitOnceOnCreateNew()
    {
		if (__Hitfix0_InitOnceOnCreateNew != null) 
        {
            __Hitfix0_InitOnceOnCreateNew(this);
            return;
        }

        this.m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(this.ec);
        this.m_rangeRadiusGraphic.SetActive(false);
    }

	public void OnAddedToSimulation()
    {
		if (__Hitfix0_OnAddedToSimulation != null) 
        {
            __Hitfix0_OnAddedToSimulation(this);
            return;
        }

        if (this.GetRange() > 0)
        {
            // The graphic is scaled by range / 3.5, so a range of 7 gives a scale of 2 on x and y.
            this.m_rangeRadiusGraphic.transform.localScale = new Vector3(this.GetRange() / 3.5f, this.GetRange() / 3.5f, 1.0f);
        }
    }

	public void Reset()
    {
		if (__Hitfix0_Reset != null) 
        {
            __Hitfix0_Reset(this);
            return;
        }

        this.m_battleTimer = 0;
        this.m_lastBattleTick = 0;
    }

	public void Select()
    {
		if (__Hitfix0_Select != null) 
        {
            __Hitfix0_Select(this);
            return;
        }

        if (GetRange() > 0)
        {
			// Starts tiny and tweens to range / 3.5 over 0.25 seconds, so the radius grows into
			// view.
			this.m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);

			TweenParms tweenParms = new TweenParms()
				.Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1.0f));
			HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, tweenParms);
			
            this.m_rangeRadiusGraphic.SetActive(true);
        }
    }

	public void Unselect()
    {
		if (__Hitfix0_Unselect != null) 
        {
            __Hitfix0_Unselect(this);
            return;
        }

        // Only touched when range is positive, matching Select, which only shows it then.
        if (GetRange() > 0)
        {
            this.m_rangeRadiusGraphic.SetActive(false);
        }
    }
}
