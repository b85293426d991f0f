// Stands in for NGUI's UITexture: keeps its texture and takes its native size from it.
using UnityEngine;

public class UITexture : UIWidget
{
    private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null)
        {
            SetDimensions(mTexture.width, mTexture.height);
        }
    }

    /// <summary>Nothing to reload: the texture is kept as a reference.</summary>
    public void RefreshDependencies()
    {
    }
}
