/*
 * Tracks whether one entity's health bar is shown and reports to the manager through two static
 * events. UpdateHealth divides health by maximum health and pushes the result to any attached bar.
 * Unless forced, it raises the changed event at most every half second. The manager answers by
 * lending a pooled bar and calling Show, or by queuing the helper. When health hits zero or the
 * entity is killed or removed, RequestToHide raises the hidden event once; the manager later calls
 * Hide, which returns the bar to the pool.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HealthBarHelper : IHelper
{
    #region Constants

    /// <summary>
    /// Minimum wall-clock seconds between unforced changed events.
    /// </summary>
    private const float Delay = 0.5f;

    /// <summary>
    /// Vector2 values widen to Vector3 with z = 0; buildings get a bar twice as wide.
    /// </summary>
    private static Vector3 BuildingScale = new Vector2(2.0f, 1.0f);
    private static Vector3 OtherScale = new Vector2(1.0f, 1.0f);

    #endregion
    
    #region Variables

    private readonly EntityController _entityController;

	/// <summary>
	/// Latches once health reaches zero so that later updates are ignored until Reset clears it.
	/// </summary>
	private bool _valueReachedZero;

    /// <summary>
    /// Seconds since midnight at the last raised changed event; set to 0 by Hide, so the next
    /// update raises again.
    /// </summary>
    private double _lastUpdateTime;

    /// <summary>
    /// RequestToHide acts only when the state is Showing; Hiding and RequestedToHide both block a
    /// second hidden event.
    /// </summary>
    private enum HealthBarHelperState
    {
        Showing,
        Hiding,
        RequestedToHide
    }

    private HealthBarHelperState _state;

    private HealthBar _healthBar;

    /// <summary>
    /// Seeded with no-op handlers so raising never meets a null delegate, even with no subscribers.
    /// </summary>
    private static EventHandler s_healthBarHelperChanged = new EventHandler(NoOpHealthBarHelperChanged);
    private static EventHandler s_healthBarHelperHidden = new EventHandler(NoOpHealthBarHelperHidden);

    #endregion

    #region Hotfix

	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_add_HealthBarHelperChanged;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_remove_HealthBarHelperChanged;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_add_HealthBarHelperHidden;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_remove_HealthBarHelperHidden;

	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_NoOpHealthBarHelperChanged;

	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_NoOpHealthBarHelperHidden;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Hide;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnKilled;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRemovedFromSimulation;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RequestToHide;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;

	private static XLua.__Gen_Hotfix_Delegate44 __Hitfix0_SetColor;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Show;

	private static XLua.__Gen_Hotfix_Delegate191 __Hitfix0_UpdateHealth;

	private static XLua.__Gen_Hotfix_Delegate242 __Hitfix0_get_HealthBar;

	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_HealthBar;

    #endregion

    #region Fields

    public HealthBar HealthBar
    {
        get
        {
            if (__Hitfix0_get_HealthBar != null)
            {
                return __Hitfix0_get_HealthBar(this);
            }

            return _healthBar;
        }
        set
        {
            if (__Hitfix0_set_HealthBar != null)
            {
                __Hitfix0_set_HealthBar(this, value);
                return;
            }

            _healthBar = value;
        }
    }

    #endregion

    #region Events

	/// <summary>
	/// Static, so one subscription hears every helper; the manager subscribes in its Init.
	/// </summary>
	public static event EventHandler HealthBarHelperChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            if (__Hitfix0_add_HealthBarHelperChanged != null)
            {
                __Hitfix0_add_HealthBarHelperChanged(value);
                return;
            }

            s_healthBarHelperChanged += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            if (__Hitfix0_remove_HealthBarHelperChanged != null)
            {
                __Hitfix0_remove_HealthBarHelperChanged(value);
                return;
            }

            s_healthBarHelperChanged -= value;
        }
    }

	public static event EventHandler HealthBarHelperHidden
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            if (__Hitfix0_add_HealthBarHelperHidden != null)
            {
                __Hitfix0_add_HealthBarHelperHidden(value);
                return;
            }

            s_healthBarHelperHidden += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            if (__Hitfix0_remove_HealthBarHelperHidden != null)
            {
                __Hitfix0_remove_HealthBarHelperHidden(value);
                return;
            }

            s_healthBarHelperHidden -= value;
        }
    }

    private static void NoOpHealthBarHelperChanged(object sender, EventArgs args)
    {
        if (__Hitfix0_NoOpHealthBarHelperChanged != null)
        {
            __Hitfix0_NoOpHealthBarHelperChanged(sender, args);
            return;
        }
    }

    private static void NoOpHealthBarHelperHidden(object sender, EventArgs args)
    {
        if (__Hitfix0_NoOpHealthBarHelperHidden != null)
        {
            __Hitfix0_NoOpHealthBarHelperHidden(sender, args);
            return;
        }
    }

    #endregion
    
    #region Initialization

	public HealthBarHelper(EntityController entityController)
    {
        _entityController = entityController;
        // Starting as Hiding also means RequestToHide does nothing before the first Show.
        _state = HealthBarHelperState.Hiding;

		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this, entityController);
        }
    }

    #endregion

    #region Traits Callbacks

	public void Hide()
    {
		if (__Hitfix0_Hide != null) 
        {
            __Hitfix0_Hide(this);
            return;
        }

        _state = HealthBarHelperState.Hiding;
        // The bar goes back to the manager's pool before it is detached and disabled.
        if (HealthBar != null)
        {
            Main.GetInstance().healthBarMgr.EnqueuePool(HealthBar);
            HealthBar.gameObject.transform.parent = null;
            HealthBar.Disable();
            HealthBar = null;
            _lastUpdateTime = 0;
        }
    }

	public void OnAddedToSimulation()
    {
		if (__Hitfix0_OnAddedToSimulation != null) 
        {
            __Hitfix0_OnAddedToSimulation(this);
            return;
        }

        // Hides unless the entity is an air unit and the game is not at the peaceful home.
        if (!_entityController.HasTag(TagEnum.air_unit)
            || Main.GetInstance().IsAtPeacefulHome())
        {
            Hide();
        }
    }

	public void OnKilled()
    {
		if (__Hitfix0_OnKilled != null) 
        {
            __Hitfix0_OnKilled(this);
            return;
        }

        RequestToHide();
    }

	public void OnRemovedFromSimulation()
    {
		if (__Hitfix0_OnRemovedFromSimulation != null) 
        {
            __Hitfix0_OnRemovedFromSimulation(this);
            return;
        }

        RequestToHide();
    }

	private void RequestToHide()
    {
		if (__Hitfix0_RequestToHide != null) 
        {
            __Hitfix0_RequestToHide(this);
            return;
        }

        // Ensures the hidden event goes out only once per showing.
        if (this._state != HealthBarHelperState.RequestedToHide && this._state != HealthBarHelperState.Hiding)
        {
            this._state = HealthBarHelperState.RequestedToHide;
            // Args are null; the manager reads only the sender.
            s_healthBarHelperHidden(this, null);
        }
    }

	public void Reset()
    {
		if (__Hitfix0_Reset != null) 
        {
            __Hitfix0_Reset(this);
            return;
        }

        // Touches neither state nor bar; it only re-enables updates after a zero.
        _valueReachedZero = false;
    }

	public void SetColor(Color color)
    {
		if (__Hitfix0_SetColor != null) 
        {
            __Hitfix0_SetColor(this, color);
            return;
        }

        if (this.HealthBar != null)
        {
            this.HealthBar.SetColor(color);
        }
    }

	public void Show()
    {
		if (__Hitfix0_Show != null) 
        {
            __Hitfix0_Show(this);
            return;
        }

        // don't ADD HEALTH BAR AS DEFENDER IN HOME ZONE
        if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Home_Defense
            && Tag.HasTag(_entityController, TagEnum.building)) return;

        // Requires HealthBar to be set, as AddHealthBarToActiveQueue does just before calling
        // Show.
        this.HealthBar.Enable();
        this._state = HealthBarHelperState.Showing;
        this._entityController.GetOverlayComponent().addOverlayTopAnchor(this.HealthBar.gameObject);

        Color customColor = this._entityController.GetEntityColor();

        // Transparent black means no custom colour; in home defense that becomes the friendly
        // colour, otherwise the bar falls back to red.
        if (customColor.IsColorEqual(new Color(0,0,0,0))
            && Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Home_Defense)
        {
            customColor = GlobalVars.GoodGuyColor;
        }

        this.HealthBar.SetColor(!customColor.IsColorEqual(new Color(0, 0, 0, 0)) ? customColor : Color.red);

        if (Tag.HasTag(_entityController, TagEnum.building))
        {
            this.HealthBar.SetScale(BuildingScale);
        }
        else
        {
            this.HealthBar.SetScale(OtherScale);
        }

        // A forced update sets the fill at once and gives this helper a fresh timestamp in the
        // manager.
        UpdateHealth(0, true);
    }

	public void UpdateHealth(float delta, bool forceUpdate = false)
    {
		if (__Hitfix0_UpdateHealth != null) 
        {
            __Hitfix0_UpdateHealth(this, delta, forceUpdate);
            return;
        }

        // No further updates once hiding is requested or zero has been reached.
        if (_state == HealthBarHelperState.RequestedToHide || this._valueReachedZero)
        {
            return;
        }

        // Runs even with no bar attached, so helpers waiting in the inactive queue still raise
        // events.
        float healthComparisonValue = this._entityController.GetHealth() / this._entityController.GetMaxHealth();

        if (this.HealthBar != null)
        {
            this.HealthBar.SetHealthPercentage(healthComparisonValue);
        }

        if (healthComparisonValue <= 0)
        {
            this._valueReachedZero = true;
            RequestToHide();
        }
        else if (forceUpdate || DateTime.Now.TimeOfDay.TotalSeconds - this._lastUpdateTime > Delay)
        {
            // Throttled by wall clock: an update 0.3 s after the last raise is skipped, while one
            // 0.6 s after it raises again.
            s_healthBarHelperChanged(this, null);
            this._lastUpdateTime = DateTime.Now.TimeOfDay.TotalSeconds;
        }
    }

    #endregion
}
