/*
 * Sets a pick's icon sprite and switches between its enabled and disabled backgrounds, which are
 * assigned in the inspector.
 */
using UnityEngine;

public class GuitarPickController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_enabledBackground;
	[SerializeField]
	private GameObject m_disabledBackground;
	
	public void SetIcon(string icon)
	{
		// Needs a child named IconSprite that carries a UISprite.
		UISprite component = gameObject.transform.FindChild("IconSprite").GetComponent<UISprite>();
		component.SetUISpriteNameUsingXmlId(icon, false);
	}

	public void SetLeagueIcon(string icon)
	{
		UISprite component = gameObject.transform.FindChild("IconSprite").GetComponent<UISprite>();
		component.SetUISpriteNameUsingXmlId(icon, false);
		// Scales the sprite to 60% of its pixel-perfect size, so a 100-pixel sprite ends at 60.
		WinMgr.MakePixelPerfectTimesPercent(component, 0.6f);
	}
	
	public void ShowDisabledBackground()
	{
		// Acts only when the objects are not already in the disabled state, which avoids redundant
		// SetActive calls. Either mismatch flips both objects.
		if (this.m_enabledBackground.activeSelf || !this.m_disabledBackground.activeSelf)
		{
			this.m_enabledBackground.SetActive(false);
			this.m_disabledBackground.SetActive(true);
		}
	}
	
	public void ShowEnabledBackground()
	{
		if (!this.m_enabledBackground.activeSelf || this.m_disabledBackground.activeSelf)
		{
			this.m_enabledBackground.SetActive(true);
			this.m_disabledBackground.SetActive(false);
		}
	}

	public GameObject DisabledBackground
	{
		get
		{
			return this.m_disabledBackground;
		}
	}

	public GameObject EnabledBackground
	{
		get
		{
			return this.m_enabledBackground;
		}
	}
}
