// Stands in for NGUI's UILabel: keeps its text and style and sizes itself from plain text metrics (NGUIText); nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        ShadowAndOutline,
    }

    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
        ResizeHeight,
    }

    public Font trueTypeFont;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 outlineEffectDistance = Vector2.one;
    public Vector2 shadowEffectDistance = Vector2.one;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    /// <summary>Colour to restore when the label is made active again; cyan until one is recorded.</summary>
    public Color originColor = Color.cyan;
    public bool forceArbicShow;
    public bool forceNormalShow;

    private string mText = string.Empty;
    private int mFontSize = 16;
    private int mSpacingX;
    private int mSpacingY;
    private Overflow mOverflow = Overflow.ShrinkContent;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            ProcessText();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; ProcessText(); }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; ProcessText(); }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { mSpacingY = value; ProcessText(); }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; ProcessText(); }
    }

    /// <summary>Size of the text as printed within the label's width.</summary>
    public Vector2 printedSize
    {
        get
        {
            UpdateNGUIText();
            return NGUIText.CalculatePrintedSize(mText);
        }
    }

    /// <summary>Printed size in units of the font size.</summary>
    public Vector2 relativeSize
    {
        get { return mFontSize > 0 ? printedSize / mFontSize : Vector2.zero; }
    }

    /// <summary>Loads this label's settings into NGUIText for measuring.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 0 : mWidth;
    }

    /// <summary>Nothing to reload: the label has no font asset of its own here.</summary>
    public void RefreshDependencies()
    {
    }

    protected override void OnDimensionsChanged()
    {
        ProcessText();
        base.OnDimensionsChanged();
    }

    /// <summary>Resize Freely takes the printed size, Resize Height the printed height.</summary>
    private void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
        {
            return;
        }
        Vector2 size = printedSize;
        int w = mOverflow == Overflow.ResizeFreely ? Mathf.CeilToInt(size.x) : mWidth;
        int h = Mathf.CeilToInt(size.y);
        if (w != mWidth || h != mHeight)
        {
            mWidth = w;
            mHeight = h;
            base.OnDimensionsChanged();
        }
    }
}
