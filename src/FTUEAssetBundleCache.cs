/*
 * Builds lookup tables for the asset bundles listed in the FTUEAssetBundles text asset under
 * Resources, keyed by asset path and by a shortened folder/name path. Initialize must run before
 * AssetBundleLoader.MapAssetBundleModels, because IsFTUEAssetBundle returns false until IsEnabled
 * is set. After that, the loader skips downloaded bundles that match an FTUE bundle and falls back
 * to these tables when a load or path lookup misses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using XLua;

[Hotfix]
public static class FTUEAssetBundleCache
{
    /// <summary>
    /// Maps each asset path, exactly as written in the XML, to the FTUE bundle that contains it; a
    /// later bundle listing the same asset replaces the earlier one.
    /// </summary>
    static readonly Dictionary<string, AssetBundleModel> s_assetBundles = new Dictionary<string, AssetBundleModel>();
    static readonly Dictionary<string, string> s_fullPaths = new Dictionary<string, string>();

    public static AssetBundleModel GetFTUEAssetBundle(string resource)
    {
        AssetBundleModel assetBundle;
        // Returns null when the resource is not listed.
        s_assetBundles.TryGetValue(resource, out assetBundle);
        return assetBundle;
    }

    public static string InferAssetPath(string bundleFolder, string resourceName)
    {
        // First try a match based on full asset path
        var truncatedPath = bundleFolder.ToLower() + "/" + resourceName.ToLower();
        if (s_fullPaths.ContainsKey(truncatedPath))
        {
            return s_fullPaths[truncatedPath];
        }

        return null;
    }

    public static void Initialize()
    {
        using (new PrintProfileScope("FTUEAssetBundleCache.Initialize"))
        {
            // Without the text asset nothing is mapped and IsEnabled stays false.
            var bundlesXml = Resources.Load<TextAsset>("FTUEAssetBundles");
            if (bundlesXml != null)
            {
                var xmlDocument = new BXmlDocument();
                var nativeDoc = new XmlDocument();
                // The text is first parsed by System.Xml and then loaded into a BXmlDocument; the
                // native document is dropped afterwards.
                nativeDoc.LoadXml(bundlesXml.text);
                xmlDocument.Load(nativeDoc);
                nativeDoc = null;

                BXmlNode root = xmlDocument.Root;
                if (root.IsValid)
                {
                    // The "//AssetBundle" query finds bundle nodes at any depth, with no platform
                    // or quality levels between them.
                    BXmlNodeIterator assetBundleNodes = root.FindChildren("//AssetBundle");
                    if (assetBundleNodes.IsValid && assetBundleNodes.Count() > 0)
                    {
                        BXmlNodeIterator i = assetBundleNodes;
                        while (i.MoveNext())
                        {
                            BXmlNode bundleNode = i.Current;
                            var assetBundleModel = new FTUEAssetBundleModel(bundleNode);

                            foreach (string asset in assetBundleModel.Assets)
                            {
                                s_assetBundles[asset] = assetBundleModel;

                                var assetPieces = asset.ToLower().Split('/');
                                // Only three-part paths are shortened; for example
                                // "level2_armory/0432/dwarf_female_gatherer.prefab" is stored
                                // under "level2_armory/dwarf_female_gatherer.prefab", and that key
                                // maps back to the asset path with its original casing.
                                if (assetPieces.Length == 3)
                                {
                                    string truncatedAsset = assetPieces[0] + "/" + assetPieces[2];  //  trim the 4-number number so it's usable by gatherer, etc.
                                    s_fullPaths[truncatedAsset] = asset;
                                }
                            }
                        }

                        // This is set only when at least one bundle node exists, even if those
                        // bundles list no assets.
                        IsEnabled = true;
                    }
                }
            }
        }
    }

    public static bool IsFTUEAssetBundle(AssetBundleModel assetBundleModel)
    {
        if (!IsEnabled)
        {
            return false;
        }

        // Identify the bundle by the first asset path
        if (assetBundleModel.Assets.Count <= 0)
        {
            return false;
        }
        
        string firstAsset = assetBundleModel.Assets[0];
        var ftueBundle = GetFTUEAssetBundle(firstAsset);
        if (ftueBundle == null)
        {
            return false;
        }

        // Checking that the first asset is listed is not enough; the compressed checksum must
        // match too, so a changed bundle with the same asset is not treated as an FTUE bundle.
        return (ftueBundle.CompressedChecksum == assetBundleModel.CompressedChecksum);
    }

    private static bool bis;

    /// <summary>
    /// Whether the FTUE asset bundles were found and mapped
    /// </summary>
    public static bool IsEnabled
    {
        get { return bis; }
        private set { bis = value; }
    }

}
