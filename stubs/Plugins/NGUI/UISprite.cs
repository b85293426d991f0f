// Stands in for NGUI's UISprite: keeps its atlas, sprite name and fill; takes its native size from the atlas's sprite data.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public bool usesMemoryManagedAtlas;

    private string mSpriteName;
    private float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>The atlas's data for this sprite name, or null.</summary>
    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(mSpriteName) : null;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null)
        {
            SetDimensions(sp.width, sp.height);
        }
    }

    /// <summary>Nothing to reload: the atlas is kept as a reference.</summary>
    public void RefreshDependencies()
    {
    }
}
