/*
 * Swaps a UISprite's colour between changeColor and its original colour, which is captured once
 * into realColor by Awake or the first SetUIActive.
 */
using UnityEngine;

public class UISpriteStyle : MonoBehaviour
{
	public Color changeColor;

	public Color realColor;

	private UISprite sp;

	private bool m_lock = true;

	public int m_heigh;

	private void Awake()
	{
		this.sp = base.GetComponent<UISprite>();
		if (this.sp == null)
		{
			return;
		}
		if (this.m_lock)
		{
			this.realColor = this.sp.color;
		}
		this.m_lock = false;
	}

	public void SetUIActive(bool active)
	{
		if (this.sp == null)
		{
			this.sp = base.GetComponent<UISprite>();
		}
		if (this.sp == null)
		{
			return;
		}
		if (this.m_lock)
		{
			this.realColor = this.sp.color;
		}
		this.m_lock = false;
		// false applies changeColor; true restores the captured realColor.
		if (!active)
		{
			this.sp.color = this.changeColor;
		}
		else
		{
			this.sp.color = this.realColor;
		}
	}
}
