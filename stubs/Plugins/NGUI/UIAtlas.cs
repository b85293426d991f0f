// Stands in for NGUI's UIAtlas and UISpriteData: a material and a list of named sprite sizes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    /// <summary>Sprites using this atlas, counted by the game to unload unused atlases.</summary>
    public int refCount;

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return spriteList.Find(s => s.name == name);
    }
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}
