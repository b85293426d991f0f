/*
 * Keeps static, name-keyed caches of UI atlases, textures, fonts and prefabs. Each Load method
 * checks its dictionary, builds a path with GetAssetPath, loads through Util.LoadResource and
 * stores only non-null results, so a failed load is tried again on the next call. A uiBundles
 * entry in Main.gameConfig overrides the per-type folder for any asset name. Reset empties all
 * four caches, and TryToFreeUpMemory drops atlases whose refCount is zero.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UIAssetMgr
{
	private static Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();
	private static Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
	private static Dictionary<string, Font> fonts = new Dictionary<string, Font>();
	private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	
	public static void CacheAtlas(UIAtlas atlas)
	{
		// Keyed by the atlas object's own name, overwriting any entry already cached under it.
		atlases[atlas.name] = atlas;
	}
	
	static string GetAssetPath(string assetName, UIAssetConfig.AssetType type)
	{
		// A configured bundle entry wins regardless of type; for example bundle "Main" with name
		// "HUD" yields "UI/Main/HUD".
		if (Main.gameConfig != null && Main.gameConfig.uiBundles.ContainsKey(assetName))
		{
			UIAssetConfig assetConfig = Main.gameConfig.uiBundles[assetName];
			return "UI/" + assetConfig.bundle + "/" + assetConfig.name;
		}
		// Without config, the type picks the folder, e.g. atlas "Icons" becomes
		// "UI/Source/UI_atlases/Icons"; types not listed yield null.
		switch(type)
		{
		case UIAssetConfig.AssetType.atlas:
			return "UI/Source/UI_atlases/" + assetName;
		case UIAssetConfig.AssetType.image:
			return "UI/Source/Textures/" + assetName;
		case UIAssetConfig.AssetType.font:
			return "UI/Source/fonts/Dynamic/" + assetName;
		case UIAssetConfig.AssetType.prefab:
			return "UI/Prefabs/" + assetName;
		case UIAssetConfig.AssetType.loadingScreen:
			return "UI/Source/" + assetName;
		default:
			return null;
		}			
	}
	
	static string GetReplacementFont()
	{
		// Returns the font name mapped to the current LocMgr language, or null when there is no
		// map or the language has no entry.
		if( GlobalVars.FontReplacements != null &&
			GlobalVars.FontReplacements.ContainsKey(LocMgr.instance.Language))
		{
			return GlobalVars.FontReplacements[LocMgr.instance.Language];
		}
		return null;
	}

	static bool IsAssetBundled(string assetName, UIAssetConfig.AssetType type)
	{
		return (Main.gameConfig != null && Main.gameConfig.uiBundles.ContainsKey(assetName));
	}

	public static UIAtlas LoadAtlas(string atlasName)
	{			
		UIAtlas atlas = null;
		if (atlases.ContainsKey(atlasName))
		{
			return atlases[atlasName];
		}
		string assetPath = GetAssetPath(atlasName, UIAssetConfig.AssetType.atlas);
		atlas = Util.LoadResource<UIAtlas>(assetPath, ".prefab", true);
		if (atlas == null)
		{
			return null;
		}
		atlases[atlasName] = atlas;
		return atlas;
	}

	public static Font LoadFont(string fontName)
	{		
		// The replacement is applied before the cache lookup, so while the language maps to a font
		// "X", every request is cached and returned as "X".
		string replacement = GetReplacementFont();
		if( replacement != null)
		{
			fontName = replacement;
		}

		if (fonts.ContainsKey(fontName))
		{
			return fonts[fontName];
		}				
		Font font;
        
		// Arial is taken from Unity's built-in resources instead of a UI folder and is cached
		// without a null check.
		if (fontName == "Arial")
		{
			font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		}
		else
		{
			font = Util.LoadResource<Font>(GetAssetPath(fontName, UIAssetConfig.AssetType.font), ".ttf", true);
			if (font == null)
			{
				return null;
			}
		}
		fonts[fontName] = font;
		return font;
	}
	
	public static Texture LoadImage(string imageName)
	{		
		if (textures.ContainsKey(imageName))
		{
			return textures[imageName];
		}	
		// The cache was checked under the name as passed, while the loaded texture is stored below
		// under the substituted name.
		if (imageName == "Default-Particle")
		{
			imageName = "default_particle";
		}
		string imageAssetPath = GetAssetPath(imageName, UIAssetConfig.AssetType.image);
		Texture texture = Util.LoadResource<Texture>(imageAssetPath, ".png", true);
		// In SD quality a missing texture falls back to the same path with "_SD" appended, e.g.
		// "UI/Source/Textures/bg_SD".
		if (texture == null && ScalabilityMgr.GetAssetQuality() == AssetQuality.SD)
		{
			texture = Util.LoadResource<Texture>(imageAssetPath + "_SD", ".png", true);
		}
		if (texture == null)
		{
			return null;
		}	
		textures[imageName] = texture;
		return texture;
	}
	
	public static Texture LoadLoadingScreen(string imageName)
	{		
		// Shares the textures cache with LoadImage, so a name already loaded by either method is
		// returned from there.
		if (textures.ContainsKey(imageName))
		{
			return textures[imageName];
		}	
		
		string imageAssetPath = GetAssetPath(imageName, UIAssetConfig.AssetType.loadingScreen);
		Texture texture = Util.LoadResource<Texture>(imageAssetPath, ".png", true);
		if (texture == null && ScalabilityMgr.GetAssetQuality() == AssetQuality.SD)
		{
			texture = Util.LoadResource<Texture>(imageAssetPath + "_SD", ".png", true);
		}
		if (texture == null)
		{
			return null;
		}	
		textures[imageName] = texture;
		return texture;
	}
	
	public static GameObject LoadPrefab(string prefabName, bool cache = true)
	{
		if (prefabs.ContainsKey(prefabName))
		{
			return prefabs[prefabName];
		}
		string prefabAssetPath = GetAssetPath(prefabName, UIAssetConfig.AssetType.prefab);
		DBG.Log( "assetPath" +prefabAssetPath);
		GameObject result = Util.LoadResource<GameObject>(prefabAssetPath, ".prefab", true);
		if (result == null)
		{
			return null;
		}
		// With cache false a fresh load is not stored, but an entry cached earlier is still
		// returned above.
		if(cache)
		{
			prefabs[prefabName] = result;
		}
		return result;
	}
	
	/// <summary>
	/// Refreshes sprite, texture and label components on obj itself, then recurses depth-first into
	/// each child.
	/// </summary>
	public static void RefreshDependencies(GameObject obj)
	{
		UISprite uiSprite = obj.GetComponent<UISprite>();
		if (uiSprite != null)
		{
			uiSprite.RefreshDependencies();
		}
		UITexture uiTexture = obj.GetComponent<UITexture>();
		if (uiTexture != null)
		{
			uiTexture.RefreshDependencies();
		}
		UILabel uiLabel = obj.GetComponent<UILabel>();
		if (uiLabel != null)
		{
			uiLabel.RefreshDependencies();
		}
		
		for(int i=0; i<obj.transform.childCount; i++)
		{
			RefreshDependencies(obj.transform.GetChild(i).gameObject);
		}
	}
	
	public static void Reset()
	{
		// Only forgets references; the next Load call reloads from its path.
		atlases.Clear();
		textures.Clear();
		fonts.Clear();
		prefabs.Clear();
	}
	
	// Debugging utils

	public static void ShowAtlasRefCount()
	{
		string report = string.Empty;
		foreach(KeyValuePair<string, UIAtlas> kvp in atlases)
		{
			report += kvp.Key + ": " + kvp.Value.refCount.ToString() + "\n";
		}
		Debug.Log(report);
	}

	public static void TryToFreeUpMemory()
	{
		// Keys are gathered first because removing from a Dictionary while enumerating it throws.
		List<string> removeTheseAtlases = new List<string>();

		foreach(KeyValuePair<string, UIAtlas> kvp in atlases)
		{
			if(kvp.Value.refCount == 0)
			{
				removeTheseAtlases.Add(kvp.Key);
			}
		}
		foreach(string atlasName in removeTheseAtlases)
		{
			atlases.Remove(atlasName);
		}
	}

	private static bool SquelchErrors
	{
		get
		{
			return AssetBundleDownloader.Status != AssetBundleDownloader.State.Complete;
		}
	}
}
