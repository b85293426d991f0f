using UnityEngine;

/// <summary>
/// A UI sprite that can also show a 2D Toolkit sprite converted into an atlas by
/// SpriteConversionMgr; UsesTK says which of the two it is showing.
/// </summary>
public class tkUISprite : UISprite
{
    public bool UsesTK;

    /// <summary>
    /// Takes the sprite's native size and scales it by the factor.
    /// </summary>
    public void ScaleVertsToTransform(float scale)
    {
        MakePixelPerfect();
        transform.localScale = new Vector3(scale, scale, 1f);
    }

    public void SetUIZPosition(float z)
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, pos.y, z);
    }
}
