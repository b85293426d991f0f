/*
 * Implements a clickable slot that stores display values from Init and applies them to its icon,
 * labels, background, corner sprite and level background only when UpdateUI runs. A click forwards
 * the stored data object and the slot's own GameObject to the callback given to Init. Reset and
 * the Set methods change only the stored values, so UpdateUI must be called afterwards for the
 * widgets to change.
 */
using UnityEngine;
using System;

[Serializable]
public class EquipIconSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	public UILabel labelCorner;
    public UISprite spBg;
	public UISprite iconCorner;
    public UISprite levelSmallBg;
    public GameObject plusSp;

	/// <summary>
	/// Called by OnClickMe with the stored data and this GameObject; after Reset it is null, so
	/// clicks do nothing.
	/// </summary>
	Action<object, GameObject> ClickAction;

	string spriteName;
	string labelTxt;
	string cornerTxt;
	string spBgString;
	string iconConerSpName;
    Color bgColor;
	object data;
	float scale;

    /// <summary>
    /// Only stores the values and hooks the click; nothing is drawn until UpdateUI. The scale later
    /// goes to MakePixelPerfectTimesPercent.
    /// </summary>
    public void Init(Action<object, GameObject> ClickCall, string _spriteName, string _labelTxt, string _bgName, Color _smallBgColor,  object _data, string levelCornerTxt = "", string _cornerSpName = "", float _scale = 0.8f)
    {
        ClickAction = ClickCall;
        var Listenler = UIEventListener.Get(this.gameObject);
        // Assigning onClick replaces any earlier handler, so repeated Init calls still leave a
        // single click handler on this object.
        Listenler.onClick = OnClickMe;
        this.spriteName = _spriteName;
        this.labelTxt = _labelTxt;
        this.spBgString = _bgName;
        this.cornerTxt = levelCornerTxt;
        this.iconConerSpName = _cornerSpName;
        this.data = _data;
		this.scale = _scale;
        this.bgColor = _smallBgColor;

    }
    public void UpdateUI()
    {
        if(plusSp != null)
            plusSp.gameObject.SetActive(data == null && gameObject.name == "bagSlot(Clone)");

        if (icon != null)
        {
			// Names found in uiImages are resolved through the XML id lookup; any other name is
			// used directly as the atlas sprite name.
			if(Main.gameConfig.uiImages.ContainsKey(this.spriteName))
			{
				icon.SetUISpriteNameUsingXmlId( this.spriteName );
			}
			else
			{
				icon.spriteName = this.spriteName;
			}

			WinMgr.MakePixelPerfectTimesPercent(icon, this.scale);
        }

        if (label != null)
        {
            label.text = labelTxt;

            label.gameObject.SetActive(!string.IsNullOrEmpty(labelTxt));
        }

        if (spBg != null)
        {
			if(Main.gameConfig.uiImages.ContainsKey(this.spBgString))
			{
				spBg.SetUISpriteNameUsingXmlId( this.spBgString );
			}
			else
			{
				// An unknown background name is not used as given; the sprite falls back to "0".
				spBg.spriteName = "0";
			}
        }
        if(labelCorner != null)
        {
            labelCorner.gameObject.SetActive(!string.IsNullOrEmpty(cornerTxt));
            labelCorner.text = cornerTxt;
        }

        if (iconCorner != null)
        {
            if (!string.IsNullOrEmpty(this.iconConerSpName))
            {
                iconCorner.gameObject.SetActive(true);
				iconCorner.SetUISpriteNameUsingXmlId( this.iconConerSpName );
            }
            else
                iconCorner.gameObject.SetActive(false);
        }

        if (levelSmallBg != null)
        {
            // Black means no level background: the widget is hidden, though its color is still
            // set.
            levelSmallBg.gameObject.SetActive(this.bgColor != Color.black);

            levelSmallBg.color = this.bgColor;
        }
    }

    /// <summary>
    /// Clears the stored values but leaves bgColor and scale unchanged and does not redraw.
    /// </summary>
    public void Reset()
    {
        this.ClickAction = null;
        this.data = null;
        this.spriteName = "1";
        this.labelTxt = string.Empty;
        this.spBgString = string.Empty;
        this.cornerTxt = string.Empty;
        this.iconConerSpName = string.Empty;
    }

	public void OnClickMe(GameObject obj)
	{
        if(ClickAction != null)
		    ClickAction(this.data,this.gameObject);
	}



	public bool IsDataNull()
	{
		return data == null;
	}
	public object GetData()
	{
		return data;
	}


	/// <summary>
	/// Like SetLab, this only changes the stored value; it shows after the next UpdateUI.
	/// </summary>
	public void SetSprite(string _spriteName)
	{
		this.spriteName = _spriteName;
	}

	public void SetSpriteAlpha(float _alpha)
	{
		// Acts at once on the icon widget and needs icon to be assigned.
		this.icon.alpha = _alpha;
	}

	public void SetLab(string _Lab)
	{
		this.labelTxt = _Lab;
	}

	/// <summary>
	/// Acts at once, but the next UpdateUI sets visibility again from the stored corner sprite
	/// name.
	/// </summary>
	public void SetCornerSpActive(bool show)
	{
		if(this.iconCorner != null)
			this.iconCorner.gameObject.SetActive(show);
	}
}
