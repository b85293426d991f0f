// Stands in for 2D Toolkit's tk2dBaseSprite: a sprite of a collection, chosen by id or name, with its colour and scale; no mesh is built.
using System;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    /// <summary>A built sprite mesh, shared through the game's mesh cache.</summary>
    public class CachedMesh
    {
        public Mesh mesh;
    }

    public tk2dSpriteCollectionData Collection;

    private int mSpriteId;
    private Color mColor = Color.white;
    private Vector3 mScale = Vector3.one;

    public int spriteId
    {
        get { return mSpriteId; }
        set { mSpriteId = value; }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public Vector3 scale
    {
        get { return mScale; }
        set { mScale = value; }
    }

    /// <summary>Index of the name in the collection, or -1.</summary>
    public int GetSpriteIdByName(string name)
    {
        return Collection != null ? Array.IndexOf(Collection.spriteNames, name) : -1;
    }

    public void SetSprite(int newSpriteId)
    {
        mSpriteId = newSpriteId;
    }

    public void SetSprite(string spriteName)
    {
        SetSprite(GetSpriteIdByName(spriteName));
    }

    /// <summary>Whether the mesh may be taken from and given to the shared mesh cache.</summary>
    public void SetCanCacheMesh(bool canCache)
    {
    }

    /// <summary>Nothing to build: there is no mesh here.</summary>
    public void Build()
    {
    }
}
