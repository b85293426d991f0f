// Stands in for NGUI's UISlider and UIScrollBar: a value from 0 to 1 (and a bar size for scroll bars); nothing is drawn.
using UnityEngine;

public class UISlider : UIWidgetContainer
{
    private float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIScrollBar : UISlider
{
    private float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
