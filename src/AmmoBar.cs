/*
 * Wraps an instantiated ammo bar prefab's UISlider, starting full, with show and hide, tint, scale
 * and a fill fraction.
 */
using UnityEngine;

public class AmmoBar
{
    private UISlider m_slider;

    public UnityEngine.GameObject gameObject { get; private set; }

    public AmmoBar(UnityEngine.GameObject gameObject)
    {
        this.gameObject = gameObject;
        m_slider = gameObject.GetComponent<UISlider>();
        m_slider.value = 1f;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public static AmmoBar InstantiateAmmoBar()
    {
        // Object here is UnityEngine.Object, so this clones the configured prefab.
        return new AmmoBar(Object.Instantiate(WinMgr.GetInstance().uiPrefabs.ammoBar) as UnityEngine.GameObject);
    }

    public void SetColor(UnityEngine.Color color)
    {
        // The tint goes on the UISprite of the child named "Foreground", not on the bar root.
        gameObject.transform.FindChild("Foreground").gameObject.GetComponent<UISprite>().color = color;
    }

    public void SetPercentage(float percentage)
    {
        // Out-of-range input is clamped, for example 1.3 shows as 1 and -0.2 as 0.
        m_slider.value = Mathf.Clamp(percentage, 0.0f, 1.0f);
    }

    public void SetScale(UnityEngine.Vector3 scale)
    {
        gameObject.transform.localScale = scale;
    }
}
