// Stands in for 2D Toolkit's tk2dSpriteCollectionData: a named collection of sprite names and its materials; nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string spriteCollectionName;
    public Material[] materials = new Material[0];
    /// <summary>Sprite names; a sprite's id is its index here.</summary>
    public string[] spriteNames = new string[0];
}
