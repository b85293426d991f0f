/*
 * Converts tk2d sprites into tkUISprite/UIAtlas form, caching one template object per sprite name,
 * one atlas object per sprite collection and one material per collection. GetUISprite copies from
 * a cached template, or builds one through GetUIAtlas from a temporary tk2d sprite. StaticInit
 * must run before either method, because the caches are null until it does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteConversionMgr
{
	/// <summary>
	/// Template objects keyed by sprite name; each holds a tkUISprite whose atlas and name are
	/// copied into callers' sprites.
	/// </summary>
	private static Dictionary<string, GameObject> m_ConvertedSprites;

	/// <summary>
	/// One UIAtlas object per collection name, shared by every sprite from that collection.
	/// </summary>
	private static Dictionary<string, GameObject> m_ConvertedAtlases;

	private static Dictionary<string, Material> m_materials;

	/// <summary>
	/// Copies only the atlas and sprite name; other settings on dest are left as they are.
	/// </summary>
	private static void CopySprite(tkUISprite source, tkUISprite dest)
	{
		dest.atlas = source.atlas;
		dest.spriteName = source.spriteName;
	}

	public static UIAtlas GetUIAtlas(tk2dSpriteCollectionData collection)
	{
		string spriteCollectionName = collection.spriteCollectionName;
		if (SpriteConversionMgr.m_ConvertedAtlases.ContainsKey(spriteCollectionName))
		{
			return SpriteConversionMgr.m_ConvertedAtlases[spriteCollectionName].GetComponent<UIAtlas>();
		}
		GameObject atlasObject = new GameObject("UIAtlas_" + spriteCollectionName);
		UIAtlas atlas = atlasObject.AddComponent<UIAtlas>();
		if (SpriteConversionMgr.m_materials.ContainsKey(spriteCollectionName))
		{
			atlas.spriteMaterial = SpriteConversionMgr.m_materials[spriteCollectionName];
		}
		else
		{
			// On the first visit to a collection, its first material is cloned so that the shader
			// swap leaves the collection's own material unchanged. TextureUnloadManager is told
			// about the clone, and the collection is marked permanent.
			Material material = new Material(collection.materials[0]);
			TextureUnloadManager.getInstance().OnCloneMaterial(collection.materials[0], material);
			material.shader = Shader.Find("Unlit/Transparent Colored");
			SpriteConversionMgr.m_materials.Add(spriteCollectionName, material);
			atlas.spriteMaterial = material;
			TextureUnloadManager.getInstance().MarkAsPermanent(collection);
		}
		// The atlas gets an empty sprite list; no sprite data is filled in here.
		List<UISpriteData> sprites = new List<UISpriteData>();
		atlas.spriteList = sprites;
		SpriteConversionMgr.m_ConvertedAtlases.Add(spriteCollectionName, atlasObject);
		return atlas;
	}

	public static void GetUISprite(string name, tkUISprite destSprite)
	{
		if (SpriteConversionMgr.m_ConvertedSprites.ContainsKey(name))
		{
			SpriteConversionMgr.CopySprite(SpriteConversionMgr.m_ConvertedSprites[name].GetComponent<tkUISprite>(), destSprite);
		}
		else
		{
			// A temporary tk2d sprite is built from the name only to learn its collection. It is
			// deactivated at once and destroyed after the template is cached, since Object.Destroy
			// takes effect at the end of the frame.
			GameObject tempObject = GameObjectFactory.createSpriteByConfig(name);
			tk2dSprite tempSprite = tempObject.GetComponent<tk2dSprite>();
			tempObject.SetActive(false);
			GameObject templateObject = new GameObject("tkUISprite_" + name);
			tkUISprite templateSprite = templateObject.AddComponent<tkUISprite>();
			templateSprite.atlas = SpriteConversionMgr.GetUIAtlas(tempSprite.Collection);
			templateSprite.spriteName = name;
			SpriteConversionMgr.m_ConvertedSprites.Add(name, templateObject);
			UnityEngine.Object.Destroy(tempObject);
			SpriteConversionMgr.CopySprite(templateSprite, destSprite);
		}
	}

	/// <summary>
	/// Calling this again discards all cache entries without destroying the objects they reference.
	/// </summary>
	public static void StaticInit()
	{
		SpriteConversionMgr.m_ConvertedSprites = new Dictionary<string, GameObject>();
		SpriteConversionMgr.m_ConvertedAtlases = new Dictionary<string, GameObject>();
		SpriteConversionMgr.m_materials = new Dictionary<string, Material>();
	}
}
