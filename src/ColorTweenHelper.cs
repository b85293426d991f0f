/*
 * Drives the color of a UILabel or tk2dSprite from 0–100 properties that a tween can animate.
 * setObject records the target's current color as a baseline. Each setter that applies a color
 * builds it from that baseline alone, never from the color now shown, so the latest property set
 * replaces earlier effects instead of stacking. reset writes the baseline back. Targets of any
 * other type are left untouched.
 */
using UnityEngine;

public class ColorTweenHelper
{
    private object m_obj;
    /// <summary>
    /// Baseline captured by setObject; every applied color and reset start from it.
    /// </summary>
    private Color m_originalColor;

    //0 <= all values <= 100
    private float m_red = 33;
    private float m_green = 33;
    private float m_blue = 33;
    private float m_bright = 100;
    private float m_alpha = 100;

    public float red
    {
        get
        {
            return m_red;
        }
        set
        {
            // If the target is neither type, nothing happens and m_red keeps its old value.
            if (m_obj is UILabel)
            {
                UILabel lable = m_obj as UILabel;

                m_red = value;
                // The remainder is split evenly between the other two channels, so the three still
                // add up to 100.
                m_green = m_blue = (100 - m_red) / 2;
                // The largest share becomes the divisor, so the dominant channel keeps its full
                // baseline value. Example: value 60 gives green = blue = 20 and max 60, so r is
                // scaled by 1 and g and b by one third. Value 20 gives green = blue = 40 and max
                // 40, so r is halved and g and b are kept.
                float max = Mathf.Max(m_red, m_green);

                Color newColor = m_originalColor;

                // Scaling only darkens the baseline channels, since every ratio is at most 1.
                // Alpha is copied from the baseline unchanged.
                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                lable.color = newColor;
            }
            else if (m_obj is tk2dSprite)
            {
                tk2dSprite sprite = m_obj as tk2dSprite;

                m_red = value;
                m_green = m_blue = (100 - m_red) / 2;
                float max = Mathf.Max(m_red, m_green);

                Color newColor = m_originalColor;

                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                sprite.color = newColor;
            }
        }
    }

    public float green
    {
        get
        {
            return m_green;
        }
        set
        {
            if (m_obj is UILabel)
            {
                UILabel lable = m_obj as UILabel;

                m_green = value;
                // This mirrors red with green as the chosen channel. Red and blue each get half of
                // 100 minus green.
                m_red = m_blue = (100 - m_green) / 2;
                float max = Mathf.Max(m_green, m_red);

                Color newColor = m_originalColor;

                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                lable.color = newColor;
            }
            else if (m_obj is tk2dSprite)
            {
                tk2dSprite sprite = m_obj as tk2dSprite;

                m_green = value;
                m_red = m_blue = (100 - m_green) / 2;
                float max = Mathf.Max(m_green, m_red);

                Color newColor = m_originalColor;

                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                sprite.color = newColor;
            }
        }
    }

    public float blue
    {
        get
        {
            return m_blue;
        }
        set
        {
            if (m_obj is UILabel)
            {
                UILabel lable = m_obj as UILabel;

                m_blue = value;
                // This mirrors red with blue as the chosen channel.
                m_green = m_red = (100 - m_blue) / 2;
                float max = Mathf.Max(m_blue, m_red);

                Color newColor = m_originalColor;

                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                lable.color = newColor;
            }
            else if (m_obj is tk2dSprite)
            {
                tk2dSprite sprite = m_obj as tk2dSprite;

                m_blue = value;
                m_green = m_red = (100 - m_blue) / 2;
                float max = Mathf.Max(m_blue, m_red);

                Color newColor = m_originalColor;

                newColor.r = newColor.r * (m_red / max);
                newColor.g = newColor.g * (m_green / max);
                newColor.b = newColor.b * (m_blue / max);

                sprite.color = newColor;
            }
        }
    }
    public float brightness
    {
        get
        {
            return m_bright;
        }
        set
        {
            if (m_obj is UILabel)
            {
                UILabel lable = m_obj as UILabel;

                m_bright = value;

                // Hue and saturation come from the baseline, and only brightness is replaced. For
                // example, 50 sets HSB brightness to 0.5.
                HSBColor hsb = HSBColor.FromColor(m_originalColor);
                hsb.b = m_bright / 100;

                lable.color = HSBColor.ToColor(hsb);
            }
            else if (m_obj is tk2dSprite)
            {
                tk2dSprite sprite = m_obj as tk2dSprite;

                m_bright = value;

                HSBColor hsb = HSBColor.FromColor(m_originalColor);
                hsb.b = m_bright / 100;

                sprite.color = HSBColor.ToColor(hsb);
            }
        }
    }

    public float alpha
    {
        get
        {
            return m_alpha;
        }
        set
        {
            // This value is stored for any target, but it is applied only to a UILabel. A
            // tk2dSprite's color is not changed here.
            m_alpha = value;

            if (m_obj is UILabel)
            {
                UILabel lable = m_obj as UILabel;

                // Starting from the baseline drops any tint from the red, green, blue or
                // brightness setters.
                Color newColor = m_originalColor;
                newColor.a = m_alpha / 100;

                lable.color = newColor;
            }
        }
    }

    public ColorTweenHelper(object obj)
    {
        // With null, m_obj stays null, and every setter and reset does nothing until setObject is
        // called.
        if (obj != null)
        {
            setObject(obj);
        }
    }

    public void reset()
    {
        if (m_obj is UILabel)
        {
            (m_obj as UILabel).color = m_originalColor;
        }
        else if (m_obj is tk2dSprite)
        {
            (m_obj as tk2dSprite).color = m_originalColor;
        }
    }

    /// <summary>
    /// Calling this again takes the color shown at that moment as the new baseline, including any
    /// tint already applied. For a target of another type, the previous baseline is kept.
    /// </summary>
    public void setObject(object obj)
    {
        m_obj = obj;
        if (m_obj is UILabel)
        {
            UILabel lable = m_obj as UILabel;
            m_originalColor = lable.color;
        }
        else if (m_obj is tk2dSprite)
        {
            tk2dSprite sprite = m_obj as tk2dSprite;
            m_originalColor = sprite.color;
        }
    }
}
