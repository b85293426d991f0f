using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches NGUI-style sprites and atlases built from 2D Toolkit collections, keyed by sprite name
/// and collection name; StaticInit must run before any lookup.
/// </summary>
public class SpriteConversionMgr
{
	private static Dictionary<string, GameObject> m_ConvertedSprites;

	private static Dictionary<string, GameObject> m_ConvertedAtlases;

	private static Dictionary<string, Material> m_materials;

	private static void CopySprite(tkUISprite source, tkUISprite dest)
	{
		dest.atlas = source.atlas;
		dest.spriteName = source.spriteName;
	}

	public static UIAtlas GetUIAtlas(tk2dSpriteCollectionData collection)
	{
		string spriteCollectionName = collection.spriteCollectionName;
		// One atlas per collection name, so two collections sharing a name share the first atlas
		// built.
		if (SpriteConversionMgr.m_ConvertedAtlases.ContainsKey(spriteCollectionName))
		{
			return SpriteConversionMgr.m_ConvertedAtlases[spriteCollectionName].GetComponent<UIAtlas>();
		}
		GameObject gameObject = new GameObject("UIAtlas_" + spriteCollectionName);
		UIAtlas uIAtlas = gameObject.AddComponent<UIAtlas>();
		if (SpriteConversionMgr.m_materials.ContainsKey(spriteCollectionName))
		{
			uIAtlas.spriteMaterial = SpriteConversionMgr.m_materials[spriteCollectionName];
		}
		else
		{
			// The collection's first material is cloned and its shader swapped, so the collection
			// needs at least one material.
			Material material = new Material(collection.materials[0]);
			TextureUnloadManager.getInstance().OnCloneMaterial(collection.materials[0], material);
			material.shader = Shader.Find("Unlit/Transparent Colored");
			SpriteConversionMgr.m_materials.Add(spriteCollectionName, material);
			uIAtlas.spriteMaterial = material;
			// Marked permanent because the cached material keeps using the collection's textures
			// for the rest of the session.
			TextureUnloadManager.getInstance().MarkAsPermanent(collection);
		}
		List<UISpriteData> list = new List<UISpriteData>();
		// The sprite list starts empty; no sprite data is copied from the collection.
		uIAtlas.spriteList = list;
		SpriteConversionMgr.m_ConvertedAtlases.Add(spriteCollectionName, gameObject);
		return uIAtlas;
	}

	public static void GetUISprite(string name, tkUISprite destSprite)
	{
		if (SpriteConversionMgr.m_ConvertedSprites.ContainsKey(name))
		{
			SpriteConversionMgr.CopySprite(SpriteConversionMgr.m_ConvertedSprites[name].GetComponent<tkUISprite>(), destSprite);
		}
		else
		{
			// A temporary 2D Toolkit sprite is created only to find its collection, then
			// deactivated and destroyed.
			GameObject gameObject = GameObjectFactory.createSpriteByConfig(name);
			tk2dSprite component = gameObject.GetComponent<tk2dSprite>();
			gameObject.SetActive(false);
			GameObject gameObject2 = new GameObject("tkUISprite_" + name);
			tkUISprite tkUISprite = gameObject2.AddComponent<tkUISprite>();
			tkUISprite.atlas = SpriteConversionMgr.GetUIAtlas(component.Collection);
			tkUISprite.spriteName = name;
			// The cached template object stays alive so later requests for the same name copy
			// atlas and name without rebuilding.
			SpriteConversionMgr.m_ConvertedSprites.Add(name, gameObject2);
			UnityEngine.Object.Destroy(gameObject);
			SpriteConversionMgr.CopySprite(tkUISprite, destSprite);
		}
	}

	public static void StaticInit()
	{
		SpriteConversionMgr.m_ConvertedSprites = new Dictionary<string, GameObject>();
		SpriteConversionMgr.m_ConvertedAtlases = new Dictionary<string, GameObject>();
		SpriteConversionMgr.m_materials = new Dictionary<string, Material>();
	}
}
