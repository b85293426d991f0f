/*
 * Holds display values for one clickable icon cell and applies them to its NGUI widgets on demand.
 * Init and the setters only store values; nothing changes on screen until UpdateUI runs. UpdateUI
 * resolves each sprite name through the configured image table when the name is a key there. A
 * click on the slot's own GameObject passes the stored data object and that GameObject to the
 * stored callback. Reset clears the values and callback so the slot can be filled again.
 */
using System;
using UnityEngine;
using XLua;

[Serializable]
public class IconSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;
    public UILabel labelCorner;
    public UISprite spBg;

    public UISprite iconCorner;
    Action<object, GameObject> ClickAction;
    string spriteName;
    string labelTxt;
    string cornerTxt;
    string spBgString;
    string iconConerSpName;
    object data;
    float scale;

    /// <summary>
    /// This overload leaves iconConerSpName untouched, so a corner sprite from an earlier Init
    /// stays until Reset clears it.
    /// </summary>
    public void Init(Action<object, GameObject> ClickCall, string _spriteName, string _labelTxt, string _bg, object _data, string cornerTxt = "", float _scale = 0.8f)
    {
        ClickAction = ClickCall;
        // Assigning onClick replaces any earlier handler, so calling Init again does not stack
        // click callbacks.
        UIEventListener.Get(this.gameObject).onClick = this.OnClickMe;

        spriteName = _spriteName;
        labelTxt = _labelTxt;
        spBgString = _bg;
        this.cornerTxt = cornerTxt;
        data = _data;
        scale = _scale;
    }

    public void Init(Action<object, GameObject> ClickCall, string _spriteName, string _labelTxt, string _bg, object _data, string cornerTxt,string _iconConerSpName, float _scale)
    {
        ClickAction = ClickCall;
        UIEventListener.Get(this.gameObject).onClick = this.OnClickMe;
        spriteName = _spriteName;
        labelTxt = _labelTxt;
        spBgString = _bg;
        this.cornerTxt = cornerTxt;
        iconConerSpName = _iconConerSpName;
        data = _data;
        scale = _scale;
    }

    public void UpdateUI()
    {
        if (icon != null)
        {
            if (Main.gameConfig.uiImages.ContainsKey(spriteName))
            {
                icon.SetUISpriteNameUsingXmlId(spriteName);
            }
            else
            {
                icon.spriteName = spriteName;
            }

            // scale comes from Init, 0.8 when the first overload is called without it.
            WinMgr.MakePixelPerfectTimesPercent(icon, scale);
        }

        if (label != null)
        {
            label.text = labelTxt;
        }

        if (spBg != null)
        {
            if (Main.gameConfig.uiImages.ContainsKey(spBgString))
            {
                spBg.SetUISpriteNameUsingXmlId(spBgString);
            }
            else
            {
                // Unlike the icon, an unknown background name is not used directly; the sprite
                // falls back to the name "0".
                spBg.spriteName = "0";
            }

            
        }

        if(labelCorner!=null)
        {
            labelCorner.text = cornerTxt;
        }

        // An empty corner name leaves whatever sprite the corner widget already shows.
        if (iconCorner!=null&&!string.IsNullOrEmpty(iconConerSpName))
        {
            iconCorner.spriteName = iconConerSpName;
        }
    }
    
    public void Reset()
    {
        ClickAction = null;
        data = null;
        // spriteName becomes "1", not empty, so an UpdateUI before new values arrive looks that
        // name up; scale is kept.
        spriteName = "1";
        labelTxt = String.Empty;
        spBgString = String.Empty;
        cornerTxt = String.Empty;
        iconConerSpName = String.Empty;
    }

    public void OnClickMe(GameObject obj)
    {
        if (ClickAction!=null)
        {
            ClickAction(data,this.gameObject);
        }
    }
    public bool IsDataNull()
    {
        return data == null;
    }
    public object GetData()
    {
        return data;
    }

    public void SetSprite(string _spriteName)
    {
        spriteName = _spriteName;
    }

    public void SetSpriteAlpha(float _alpha)
    {
        // Writes straight to the widget, unlike SetSprite and SetLab which wait for UpdateUI; icon
        // must be assigned.
        icon.alpha = _alpha;
    }
    public void SetLab(string _Lab)
    {
        labelTxt = _Lab;
    }
    public void SetCornerSpActive(bool show)
    {
        if (iconCorner != null)
        {
            iconCorner.gameObject.SetActive(show);
        }
    }
}
