/*
 * Wraps one health-bar GameObject. Its UISlider shows a 0 to 1 fill, and its Foreground child
 * sprite carries the colour. InstantiateHealthBar clones the UI prefab, and the constructor resets
 * the slider to full. The other methods toggle, recolour, scale and fill that same object. Every
 * member first defers to its hotfix delegate when one is assigned; for the constructor the
 * delegate runs after the normal setup.
 */
using UnityEngine;

public class HealthBar
{
    private UISlider m_slider;
    private GameObject m_gameObject;


    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;



	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Disable;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Enable;

	private static XLua.__Gen_Hotfix_Delegate241 __Hitfix0_InstantiateHealthBar;

	private static XLua.__Gen_Hotfix_Delegate44 __Hitfix0_SetColor;

	private static XLua.__Gen_Hotfix_Delegate43 __Hitfix0_SetHealthPercentage;

	private static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_SetScale;

	private static XLua.__Gen_Hotfix_Delegate38 __Hitfix0_get_gameObject;

	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_gameObject;

	/// <summary>
	/// The object must carry a UISlider; value 1 means a full bar.
	/// </summary>
	public HealthBar(GameObject gameObject)
    {
        this.gameObject = gameObject;
        this.m_slider = gameObject.GetComponent<UISlider>();
        this.m_slider.value = 1.0f;

		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this, gameObject);
        }
    }

	public void Disable()
    {
		if (__Hitfix0_Disable != null) 
        {
            __Hitfix0_Disable(this);
            return;
        }

        this.gameObject.SetActive(false);
    }

	public void Enable()
    {
		if (__Hitfix0_Enable != null) 
        {
            __Hitfix0_Enable(this);
            return;
        }

        this.gameObject.SetActive(true);
    }

	public static HealthBar InstantiateHealthBar()
    {
		if (__Hitfix0_InstantiateHealthBar != null) 
        {
            return __Hitfix0_InstantiateHealthBar();
        }

        // Object.Instantiate returns Object, so the cast yields the new GameObject clone.
        return new HealthBar(Object.Instantiate(WinMgr.GetInstance().uiPrefabs.healthBar) as GameObject);
    }

	public void SetColor(Color color)
    {
		if (__Hitfix0_SetColor != null) 
        {
            __Hitfix0_SetColor(this, color);
            return;
        }

        // Looks up the child named Foreground on each call and colours its UISprite.
        this.gameObject.transform.FindChild("Foreground").gameObject.GetComponent<UISprite>().color = color;
    }

	public void SetHealthPercentage(float percentage)
    {
		if (__Hitfix0_SetHealthPercentage != null) 
        {
            __Hitfix0_SetHealthPercentage(this, percentage);
            return;
        }

        // Out-of-range input is clamped: -0.2 shows an empty bar and 1.3 a full one.
        this.m_slider.value = Mathf.Clamp(percentage, 0, 1);
    }

	public void SetScale(Vector3 scale)
    {
		if (__Hitfix0_SetScale != null) 
        {
            __Hitfix0_SetScale(this, scale);
            return;
        }

        this.gameObject.transform.localScale = scale;
    }

    /// <summary>
    /// The private setter means only this class assigns the wrapped object.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            if (__Hitfix0_get_gameObject != null)
            {
                return __Hitfix0_get_gameObject(this);
            }

            return this.m_gameObject;
        }
        private set
        {
            if (__Hitfix0_set_gameObject != null)
            {
                __Hitfix0_set_gameObject(this, value);
                return;
            }

            this.m_gameObject = value;
        }
    }
}
