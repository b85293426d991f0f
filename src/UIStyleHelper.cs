/*
 * Copies an entity's configured UI colours and visibility flags into a UIStyleData object for
 * display.
 */
using UnityEngine;

public class UIStyleHelper : IHelper
{
	private EntityController ec;

	public UIStyleHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public UIStyleHelperConfig Config()
	{
		return ec.c.uiStyleHelperConfig;
	}

	/// <summary>
	/// Five fields are copied; cornerMode, cornerTextColor and position are not.
	/// </summary>
	public void FillUIStyleData(UIStyleData uiStyleData)
	{
		uiStyleData.tittleTextColor = ec.c.uiStyleHelperConfig.tittleTextColor;
		uiStyleData.contentTextColor = ec.c.uiStyleHelperConfig.contentTextColor;
		uiStyleData.bgColor = ec.c.uiStyleHelperConfig.bgColor;
		uiStyleData.hideSelf = ec.c.uiStyleHelperConfig.hideSelf;
		uiStyleData.hideCorner = ec.c.uiStyleHelperConfig.hideCorner;
	}
}
