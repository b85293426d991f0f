using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public static class AssetBundleLoader
{
    /// <summary>
    /// Keyed by the exact asset path listed in the index. Each asset maps to the last bundle mapped
    /// that lists it, so a duplicate asset silently moves to the later bundle.
    /// </summary>
    static Dictionary<string, AssetBundleModel> s_assetBundles = new Dictionary<string, AssetBundleModel>();
    /// <summary>
    /// Keyed by the lower-cased "folder/name" with the middle folder removed, and mapped back to
    /// the full asset path. Guarded by a lock because it is written while mapping.
    /// </summary>
    static Dictionary<string, string> s_fullPaths = new Dictionary<string, string>();

    public static IEnumerable<AssetBundleModel> GetMappedBundles()
    {
        return s_assetBundles.Values;
    }

    public static Dictionary<string, AssetBundleModel> GetMappedBundlesDic()
    {
        return s_assetBundles;
    }

    /// <summary>
    /// Examines the map for an asset with the right folder and (case insensitive) name and returns the full path of 
    /// the resource if it exists. If it isn't found, tries to guess what it should be from the bundleFolder and resourceName.
    /// </summary>
    public static string InferAssetPath(string bundleFolder, string resourceName)
    {
        // Only this map is read under the lock. The FTUE lookup below runs outside it, and so does
        // the s_assetBundles write in MapAssetBundleModel.
        lock (s_fullPaths)
        {
            //  1st try a full path match
            string justTheFolderAndName = bundleFolder.ToLower() + "/" + resourceName.ToLower();
            // The key uses the same lower-cased form that MapAssetBundleModel stores, so the match
            // ignores case. A null bundleFolder or resourceName throws here.
            if (s_fullPaths.ContainsKey(justTheFolderAndName))
            {
                return s_fullPaths[justTheFolderAndName];
            }
        }
        //  2nd guess! try a match from the FTUE Bundles
        return FTUEAssetBundleCache.InferAssetPath(bundleFolder, resourceName);
    }

    /// <summary>
    /// Holds the bundle of the load in progress so that Unload() can release it. It is shared
    /// state, so overlapping loads would overwrite each other.
    /// </summary>
    static AssetBundle s_assetBundle;

    private static AssetBundle Load(AssetBundleModel assetBundleModel, bool cacheBundle)
    {
        try
        {
            // A cached bundle is reused. Opening the same bundle file a second time while it is
            // still loaded would fail in Unity.
            if (loadedBundles.ContainsKey(assetBundleModel.Name))
            {
                s_assetBundle = loadedBundles[assetBundleModel.Name];
            }
            else
            {
                s_assetBundle = assetBundleModel.LoadAssetBundleFromFile();

                // An uncached bundle stays out of loadedBundles and lives only in s_assetBundle
                // until LoadResource unloads it.
                if (cacheBundle)
                {
                    loadedBundles[assetBundleModel.Name] = s_assetBundle;
                }
            }

            return s_assetBundle;
        }
        catch (Exception e)
        {
            // Any load failure is treated as corrupt local content, so the recovery below discards
            // every downloaded bundle.
            DBG.Log(string.Format("asset bundles : Unable to load {0} \n\n{1}", assetBundleModel.LocalPath, e.Message), DBG.LogSeverity.SEVERE);

            //  Don't forget to flush!!!
            DBG.ProcessSplunkBatch(false);
            
            //  Delete the asset bundles directory wholesale
            System.IO.Directory.Delete(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH, true);
            
            //  reset Main, forcing a reload of all resources (which will then refetch all asset bundles)
            Main.GetInstance().SoftReset();

            // Callers get null and must handle it. By this point a soft reset has already been
            // requested.
            return null;
        }
    }

    /// <summary>
    /// Same as Load(string, cacheBundle), except format is bundlefolder/resourcename (eg. "1/Duchy_mDragon") instead of just resourcename.
    /// </summary>
    public static T Load<T>(string resource, bool cacheBundle = false) where T : UnityEngine.Object
    {
        AssetBundleModel assetBundleModel;
        // An exact match on the mapped downloaded bundles wins over the bundles shipped with the
        // app.
        if (s_assetBundles.TryGetValue(resource, out assetBundleModel))
        {
            return LoadResource<T>(assetBundleModel, resource, cacheBundle);
        }

        // Try FTUE Bundles
        AssetBundleModel ftueBundle = FTUEAssetBundleCache.GetFTUEAssetBundle(resource);
        // A resource missing from both maps returns null without any log.
        if (ftueBundle == null)
        {
            return null;
        }
        
        var foundResource = LoadResource<T>(ftueBundle, resource, cacheBundle);
        if (foundResource != null)
        {
            DBG.Log(string.Format("Loaded {0} from FTUEAssetBundles.xml", resource));
        }
        
        return foundResource;
    }

    /// <summary>
    /// Load a resource of type T from the asset bundle model. The resource format should be bundlefolder/resource (eg. "1/Duchy_mDragon").
    /// Set bool to keep target asset bundle in memory and in loadedBundles.
    /// </summary>
    private static T LoadResource<T>(AssetBundleModel assetBundleModel, string resource, bool cacheBundle) where T : UnityEngine.Object
    {
        var assetBundle = Load(assetBundleModel, cacheBundle);
        if (assetBundle == null)
        {
            return null;
        }
        Debug.Log(string.Format("Load From AssetBundle{0}", assetBundleModel.LocalPath));
        var prefab = assetBundle.Load(resource, typeof(T)) as T;
        if (prefab == null)
        {
            Debug.LogWarning(string.Format("{0} (of type {1}) is not in {2}", resource, typeof(T), assetBundleModel.Name));
        }

        // Unload(false) frees the bundle's data but keeps the assets already loaded from it, so
        // the returned prefab stays usable.
        if (!cacheBundle && !loadedBundles.ContainsKey(assetBundleModel.Name))
        {
            Unload();
        }

        // Clearing this after a cached load keeps a later Unload() from releasing a bundle that is
        // still in loadedBundles.
        s_assetBundle = null;
        return prefab;
    }

    /// <summary>
    /// Map an asset bundle model by asset to the asset bundle for runtime usage.
    /// </summary>
    private static void MapAssetBundleModel(AssetBundleModel assetBundle)
    {
        lock (s_fullPaths)
        {
            foreach (string asset in assetBundle.Assets)
            {
                s_assetBundles[asset] = assetBundle;
                
                // now use this opportunity to load this asset asset into the full-path-including-bundle name dictionary s_fullPaths
                // Despite the side effects, it's nice to do this while we're already going through the bundle assets.
                var assetPieces = asset.ToLower().Split('/');
                //  e.g. including a 4-number id folder: "level2_armory/0432/dwarf_female_gatherer.prefab"
                if (assetPieces.Length == 3)
                {
                    string truncatedAsset = assetPieces[0] + "/" + assetPieces[2];    //  e.g. "level2_armory/dwarf_female_gatherer.prefab"
                    s_fullPaths[truncatedAsset] = asset;
                }
            }
        }
    }

    public static void MapAssetBundleModels(List<AssetBundleModel> assetBundleModels)
    {
        foreach (AssetBundleModel assetBundleModel in assetBundleModels)
        {
            // Bundles that match a shipped FTUE bundle are not mapped, so Load<T> falls through to
            // the copy inside the app. FTUEAssetBundleCache.Initialize must run first, or nothing
            // is skipped.
            if (!FTUEAssetBundleCache.IsFTUEAssetBundle(assetBundleModel))
            {
                MapAssetBundleModel(assetBundleModel);
            }
        }
    }

    /// <summary>
    /// A cached bundle stays in memory for the rest of the session. Nothing in this class ever
    /// removes an entry.
    /// </summary>
    static readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

    public static void Unload()
    {
        if (s_assetBundle != null)
        {
            s_assetBundle.Unload(false);
            s_assetBundle = null;
        }
    }
}
