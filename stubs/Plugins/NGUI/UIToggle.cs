// Stands in for NGUI's UIToggle: an on/off value that a click flips; turning one on turns off the others of its group.
using System.Collections.Generic;

public class UIToggle : UIWidgetContainer
{
    public int group;

    private static List<UIToggle> s_Active = new List<UIToggle>();
    private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in s_Active.ToArray())
                {
                    if (other != this && other.group == group)
                    {
                        other.mValue = false;
                    }
                }
            }
        }
    }

    private void OnEnable()
    {
        s_Active.Add(this);
    }

    private void OnDisable()
    {
        s_Active.Remove(this);
    }

    private void OnClick()
    {
        if (enabled)
        {
            value = group != 0 || !mValue;
        }
    }
}
