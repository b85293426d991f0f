// Stands in for NGUI's UIButton: swaps its target sprite while pressed and runs its onClick delegates when clicked and enabled.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
    public string hoverSprite;
    public string pressedSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private string mNormalSprite;

    /// <summary>The sprite shown when not pressed; setting it shows it at once.</summary>
    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            mNormalSprite = value;
            if (!UICamera.IsPressed(gameObject))
            {
                SetSprite(value);
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        if (mNormalSprite == null)
        {
            UISprite sprite = targetWidget as UISprite;
            mNormalSprite = sprite != null ? sprite.spriteName : null;
        }
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (enabled)
        {
            SetSprite(isPressed ? pressedSprite : mNormalSprite);
        }
    }

    private void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }

    private void SetSprite(string sp)
    {
        UISprite sprite = targetWidget as UISprite;
        if (sprite != null && !string.IsNullOrEmpty(sp))
        {
            sprite.spriteName = sp;
        }
    }
}
