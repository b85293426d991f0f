/*
 * Loot entity spawned by a caravan's DropLoot, holding the caravan's health and gold. Gold lives
 * in the entity's stats; StealResource removes from it and credits the caravan. Health is tracked
 * locally, and the first drop to zero or below triggers the destroyed display, a battle death
 * record and removal from the world. The display size is chosen from the caravan's fill percent.
 */
using XLua;

[Hotfix]
public class CaravanLootHelper : IHelper
{
    public const string STATE_IDLE = "state_idle";
    public const string STATE_DESTROYED = "destroyed";

    private StateMachine m_stateMachine;
    private double m_startTime;

    private int m_maxHealth;
    private int m_health;
    private EntityController m_caravan;
    private int m_initialLoot;
    private int m_fillPercent;
    private bool m_dead;
    private EntityController ec;

    private StatsHelper2 m_stats;

    public CaravanLootHelper(EntityController ec)
    {
        this.ec = ec;
        m_stats = ec.m_stats;

        m_stateMachine = new StateMachine();
        // The state is set here, but its enter handler is registered only in InitOnceOnCreateNew.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
    }

    public void InitOnceOnCreateNew()
    {
        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, OnIdleEnter);
    }

    public void FixedUpdate()
    {
        m_stateMachine.Tick();
    }

    /// <summary>
    /// Takes health, maximum health, initial gold, current gold stat and fill percent from the
    /// caravan.
    /// </summary>
    public void InitLoot(EntityController caravan)
    {
        m_caravan = caravan;
        m_maxHealth = m_health = (int)m_caravan.GetMaxHealth();
        m_initialLoot = m_caravan.GetInitialBattleResourcesAvailable(TagEnum.GOLD);
        m_stats.Set(TagEnum.GOLD, m_caravan.GetInitialBattleResourcesAvailable(TagEnum.GOLD));
        m_fillPercent = m_caravan.GetFillPercent();
    }

    public void OnAddedToSimulation()
    {
        // Example: a fill of 35 shows default, 50 shows medium and 70 shows large.
        if (m_fillPercent > 35 && m_fillPercent < 70)
        {
            ec.display.changeState("medium");
        }
        else if (m_fillPercent >= 70)
        {
            ec.display.changeState("large");
        }
        else
        {
            ec.display.changeState("default");
        }
    }

    public void OnDeath()
    {
        ec.display.changeState(STATE_DESTROYED);
        Main.GetInstance().battleMgr.RecordDeath(ec);
        Main.GetInstance().m_world.RemoveObjectBuilding(ec);
    }

    public int GetHealth()
    {
        return m_health;
    }

    public int GetInitialBattleResourcesAvailable(TagEnum type)
    {
        if (type == TagEnum.GOLD)
        {
            return m_initialLoot;
        }

        return 0;
    }

    public int GetAvailableBattleResources(TagEnum type)
    {
        return m_stats.Get(type);
    }

    /// <summary>
    /// Removes the amount from the loot's gold and credits the caravan. The caravan entity is
    /// pushed for update only outside replays.
    /// </summary>
    public void StealResource(TagEnum type, int amount)
    {
        m_stats.Update(type, -amount);
        m_caravan.UpdateLoot(type, amount);

        if (!Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().UpdateEntity(m_caravan);
        }
    }

    public bool IsDead()
    {
        return m_dead;
    }

    public void SetMaxHealth(int amount)
    {
        m_maxHealth = amount;
    }

    public int GetMaxHealth()
    {
        return m_maxHealth;
    }

    public void UpdateHealth(float delta)
    {
        // The delta is truncated toward zero, so -3.7 applies -3. m_dead makes OnDeath run only
        // once.
        m_health += (int)delta;
        DebugTextDisplay.FireBubbleText(delta.ToString(), ec);
        if (m_health <= 0 && !m_dead)
        {
            m_dead = true;
            OnDeath();
        }
    }

    public void Reset()
    {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        // Health takes the maximum from before the reset, and the maximum then stays 1 until
        // InitLoot sets both.
        m_health = m_maxHealth;
        m_dead = false;
        m_maxHealth = 1;
        m_caravan = null;
        m_initialLoot = 0;
        m_fillPercent = 0;
    }

    private void OnIdleEnter()
    {
        ec.display.changeState("default");
    }
}
