// Stands in for NGUI's UIButtonColor: colours its target widget with the pressed colour while pressed, with the default colour otherwise.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);

    private Color mDefaultColor = Color.white;
    private bool mInitDone;

    /// <summary>The colour shown when not pressed; taken from the target widget at first use.</summary>
    public Color defaultColor
    {
        get
        {
            Init();
            return mDefaultColor;
        }
        set
        {
            Init();
            mDefaultColor = value;
            if (!UICamera.IsPressed(gameObject))
            {
                SetColor(value);
            }
        }
    }

    protected UIWidget targetWidget
    {
        get
        {
            GameObject go = tweenTarget != null ? tweenTarget : gameObject;
            return go.GetComponent<UIWidget>();
        }
    }

    protected virtual void Init()
    {
        if (mInitDone)
        {
            return;
        }
        mInitDone = true;
        UIWidget w = targetWidget;
        if (w != null)
        {
            mDefaultColor = w.color;
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (enabled)
        {
            Init();
            SetColor(isPressed ? pressed : mDefaultColor);
        }
    }

    private void SetColor(Color c)
    {
        UIWidget w = targetWidget;
        if (w != null)
        {
            w.color = c;
        }
    }
}
