/*
 * Limits how many health bars are on screen at once and recycles bar objects through a pool.
 * Helpers raise changed events. The manager keeps up to 40 of them in an active priority queue
 * keyed by last-change time, each holding a pooled bar, and parks the rest in an inactive queue
 * without a bar. Each FixedUpdate hides and drops entries whose last change is 3.75 seconds old or
 * more, then promotes inactive helpers into free slots. Init must run first, because it creates
 * the queues and subscribes to the helper events.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HealthBarMgr
{
    #region Constants

    /// <summary>
    /// Cap on helpers in the active queue, and also the pool's initial capacity.
    /// </summary>
    private const int MaximumDisplayedHealthBars = 40;

    /// <summary>
    /// Seconds after its last change before a helper is hidden and dropped from either queue.
    /// </summary>
    private const float DisplayTime = 3.75f;

    private const bool PREPOPULATE_HEALTHBARS = false;

    #endregion

    #region Members

    /// <summary>
    /// Initialized gates FixedUpdate; initializing is set only by Init and cleared by
    /// CancelInitializing.
    /// </summary>
    private bool m_isInitialized, m_isInitializing;

    /// <summary>
    /// Priorities are last-change times; DateTime.MinValue marks a helper that asked to hide, so it
    /// expires on the next update.
    /// </summary>
    private PriorityQueue<HealthBarHelper, DateTime> m_activeQueue;
    private PriorityQueue<HealthBarHelper, DateTime> m_inactiveQueue;
    /// <summary>
    /// Disabled bars ready for reuse, refilled by Hide through EnqueuePool and by on-demand
    /// creation.
    /// </summary>
    private Queue<HealthBar> m_pool;

    private PriorityQueue<HealthBarHelper, DateTime> ActiveQueue
    {
        get
        {
            if (__Hitfix0_get_ActiveQueue != null)
            {
                return __Hitfix0_get_ActiveQueue(this);
            }

            return this.m_activeQueue;
        }
        set
        {
            if (__Hitfix0_set_ActiveQueue != null)
            {
                __Hitfix0_set_ActiveQueue(this, value);
                return;
            }

            this.m_activeQueue = value;
        }
    }

    private PriorityQueue<HealthBarHelper, DateTime> InactiveQueue
    {
        get
        {
            if (__Hitfix0_get_InactiveQueue != null)
            {
                return __Hitfix0_get_InactiveQueue(this);
            }

            return this.m_inactiveQueue;
        }
        set
        {
            if (__Hitfix0_set_InactiveQueue != null)
            {
                __Hitfix0_set_InactiveQueue(this, value);
                return;
            }

            this.m_inactiveQueue = value;
        }
    }

    private Queue<HealthBar> Pool
    {
        get
        {
            if (__Hitfix0_get_Pool != null)
            {
                return __Hitfix0_get_Pool(this);
            }

            return this.m_pool;
        }
        set
        {
            if (__Hitfix0_set_Pool != null)
            {
                __Hitfix0_set_Pool(this, value);
                return;
            }

            this.m_pool = value;
        }
    }

#endregion

    #region Init
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0__Init;

    private static XLua.__Gen_Hotfix_Delegate243 __Hitfix0_AddHealthBarToActiveQueue;

    private static XLua.__Gen_Hotfix_Delegate243 __Hitfix0_AddHealthBarToInactiveQueue;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelInitializing;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_DequeueExpiredHealthBars;

    private static XLua.__Gen_Hotfix_Delegate242 __Hitfix0_DequeuePool;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_EnqueuePool;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;

    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_HealthBarHelperChangedEventHandler;

    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_HealthBarHelperHiddenEventHandler;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;

    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitialized;

    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitializing;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateActiveHealthBars;

    private static XLua.__Gen_Hotfix_Delegate244 __Hitfix0_get_ActiveQueue;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_ActiveQueue;

    private static XLua.__Gen_Hotfix_Delegate244 __Hitfix0_get_InactiveQueue;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_InactiveQueue;

    private static XLua.__Gen_Hotfix_Delegate245 __Hitfix0_get_Pool;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_Pool;

	public HealthBarMgr()
    {
		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this);
        }
    }

    private void _Init()
    {
		if (__Hitfix0__Init != null) 
        {
            __Hitfix0__Init(this);
            return;
        }

        this.ActiveQueue = new PriorityQueue<HealthBarHelper, DateTime>();
        this.InactiveQueue = new PriorityQueue<HealthBarHelper, DateTime>();
        this.Pool = new Queue<HealthBar>(MaximumDisplayedHealthBars);
        // Instance handlers on static events keep this manager referenced by HealthBarHelper for
        // as long as they stay subscribed.
        HealthBarHelper.HealthBarHelperChanged += HealthBarHelperChangedEventHandler;
        HealthBarHelper.HealthBarHelperHidden += HealthBarHelperHiddenEventHandler;

        this.m_isInitialized = true;
    }

    #endregion

    #region Queue management

    private void AddHealthBarToActiveQueue(HealthBarHelper healthBarHelper, DateTime time)
    {
		if (__Hitfix0_AddHealthBarToActiveQueue != null) 
        {
            __Hitfix0_AddHealthBarToActiveQueue(this, healthBarHelper, time);
            return;
        }

        // Creates a bar only when the pool is empty, so DequeuePool below always has one to give.
        if (this.Pool.Count == 0) 
        {
            var _healthBar = HealthBar.InstantiateHealthBar();
            _healthBar.Disable();
            this.Pool.Enqueue(_healthBar);
        }
        // The bar is assigned before Show, which uses it.
        this.ActiveQueue.Enqueue(healthBarHelper, time);
        healthBarHelper.HealthBar = this.DequeuePool();
        healthBarHelper.Show();
    }

    private void AddHealthBarToInactiveQueue(HealthBarHelper healthBarHelper, DateTime time)
    {
		if (__Hitfix0_AddHealthBarToInactiveQueue != null) 
        {
            __Hitfix0_AddHealthBarToInactiveQueue(this, healthBarHelper, time);
            return;
        }

        this.InactiveQueue.Enqueue(healthBarHelper, time);
        // Inactive helpers hold no bar; Hide returns any bar they had.
        healthBarHelper.Hide();
    }

	public void CancelInitializing()
    {
		if (__Hitfix0_CancelInitializing != null) 
        {
            __Hitfix0_CancelInitializing(this);
            return;
        }

        this.m_isInitializing = false;
    }

    private void DequeueExpiredHealthBars(PriorityQueue<HealthBarHelper, DateTime> queue)
    {
		if (__Hitfix0_DequeueExpiredHealthBars != null) 
        {
            __Hitfix0_DequeueExpiredHealthBars(this, queue);
            return;
        }

        foreach (var healthBarHelper in queue)
        {
            // A helper changed at t seconds is dropped on the first update at or after t + 3.75;
            // MinValue priorities expire at once.
            if ((DateTime.Now - queue.PriorityOf(healthBarHelper)).TotalSeconds >= DisplayTime)
            {
                healthBarHelper.Hide();
                queue.Remove(healthBarHelper);
            }
        }
    }

    private HealthBar DequeuePool()
    {
		if (__Hitfix0_DequeuePool != null) 
        {
            return __Hitfix0_DequeuePool(this);
        }

        // Queue.Dequeue throws on an empty queue, so callers put a bar in first.
        return this.Pool.Dequeue();
    }

	public void EnqueuePool(HealthBar healthBar)
    {
		if (__Hitfix0_EnqueuePool != null) 
        {
            __Hitfix0_EnqueuePool(this, healthBar);
            return;
        }

        // Called from HealthBarHelper.Hide; there is no duplicate check, so the same bar must not
        // be returned twice.
        this.Pool.Enqueue(healthBar);
    }

	public void FixedUpdate()
    {
		if (__Hitfix0_FixedUpdate != null) 
        {
            __Hitfix0_FixedUpdate(this);
            return;
        }

        if (this.m_isInitialized)
        {
            // Expiry runs before promotion, so slots freed in this update are refilled at once.
            this.DequeueExpiredHealthBars(this.ActiveQueue);
            this.DequeueExpiredHealthBars(this.InactiveQueue);
            this.UpdateActiveHealthBars();
        }
    }

    private void HealthBarHelperChangedEventHandler(object sender, EventArgs args)
    {
		if (__Hitfix0_HealthBarHelperChangedEventHandler != null) 
        {
            __Hitfix0_HealthBarHelperChangedEventHandler(this, sender, args);
            return;
        }

        // A known helper only gets a fresh timestamp; a new one takes an active slot while fewer
        // than 40 are active, and otherwise waits in the inactive queue.
        var healthBarHelper = sender as HealthBarHelper;
        var time = DateTime.Now;
        if (this.ActiveQueue.Contains(healthBarHelper))
        {
            this.ActiveQueue.ChangePriority(healthBarHelper, time);
        }
        else if (this.InactiveQueue.Contains(healthBarHelper))
        {
            this.InactiveQueue.ChangePriority(healthBarHelper, time);
        }
        else if (this.ActiveQueue.Count < MaximumDisplayedHealthBars)
        {
            this.AddHealthBarToActiveQueue(healthBarHelper, time);
        }
        else
        {
            this.AddHealthBarToInactiveQueue(healthBarHelper, time);
        }
    }

    private void HealthBarHelperHiddenEventHandler(object sender, EventArgs args)
    {
		if (__Hitfix0_HealthBarHelperHiddenEventHandler != null) 
        {
            __Hitfix0_HealthBarHelperHiddenEventHandler(this, sender, args);
            return;
        }

        var healthBarHelper = sender as HealthBarHelper;
        if (this.ActiveQueue.Contains(healthBarHelper))
        {
            // MinValue makes the entry expire on the next FixedUpdate, which hides it there.
            this.ActiveQueue.ChangePriority(healthBarHelper, DateTime.MinValue);
        }
        else if (this.InactiveQueue.Contains(healthBarHelper))
        {
            this.InactiveQueue.ChangePriority(healthBarHelper, DateTime.MinValue);
        }
        else
        {
            // Helpers in neither queue are hidden right away.
            healthBarHelper.Hide();
        }
    }

    #endregion

    public void Init()
    {
		if (__Hitfix0_Init != null) 
        {
            __Hitfix0_Init(this);
            return;
        }

        // Setup runs synchronously, so m_isInitialized is already true when Init returns.
        this.m_isInitializing = true;
        this._Init();
    }

	public bool IsInitialized()
    {
		if (__Hitfix0_IsInitialized != null) 
        {
            return __Hitfix0_IsInitialized(this);
        }

        return this.m_isInitialized;
    }

	public bool IsInitializing()
    {
		if (__Hitfix0_IsInitializing != null) 
        {
            return __Hitfix0_IsInitializing(this);
        }

        return this.m_isInitializing;
    }

	private void UpdateActiveHealthBars()
    {
		if (__Hitfix0_UpdateActiveHealthBars != null) 
        {
            __Hitfix0_UpdateActiveHealthBars(this);
            return;
        }

        // Fills free slots from the inactive queue: with 36 active, up to 4 are promoted, stopping
        // early if the queue runs out.
        for (var i = MaximumDisplayedHealthBars - this.ActiveQueue.Count; i > 0; i--)
        {
            if (this.InactiveQueue.Empty)
            {
                break;
            }
            // Promoted helpers get the current time, so their 3.75-second window starts over.
            this.AddHealthBarToActiveQueue(this.InactiveQueue.Dequeue(), DateTime.Now);
        }
    }
}
