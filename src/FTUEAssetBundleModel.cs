/*
 * Serves asset bundles that ship inside the app's Resources as text assets instead of coming from
 * the CDN. LocalPath is the Resources path, so the bundle is read from memory, or, for Audio and
 * Other content, from a copy written to disk on first use.
 */
using System;
using System.IO;
using UnityEngine;
using XLua;

[Hotfix]
public sealed class FTUEAssetBundleModel : AssetBundleModel
{
    public FTUEAssetBundleModel(BXmlNode xml)
        : base(xml)
    {
        // The remote path is cleared, and Download throws, because these bundles are never
        // fetched.
        RemotePath = null;

        // Do not expect LocalPath to include the quality-folder in the path
        // but we must still persist it for CacheData validation 
        LocalPath = Path;
    }

    public override bool IsDownloaded
    {
        get { return true; /* FTUE bundles are always downloaded */ }
    }

    public override Exception Download()
    {
        // Every call throws, since these bundles are never downloaded.
        throw new InvalidOperationException();
    }

    private void CreateOnDiskCopy()
    {
        var localFileCopyFullPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_FTUE_COPY_PATH + LocalPath;
        string localFolderFullPath = System.IO.Path.GetDirectoryName(localFileCopyFullPath);
        if (!Directory.Exists(localFolderFullPath))
        {
            Directory.CreateDirectory(localFolderFullPath);
        }
        
        var bundleTextAsset = Resources.Load<TextAsset>(LocalPath);
        if (bundleTextAsset != null)
        {
            File.WriteAllBytes(localFileCopyFullPath, bundleTextAsset.bytes);
            Resources.UnloadAsset(bundleTextAsset);
        }
    }

    public override AssetBundle LoadAssetBundleFromFile()
    {
        // UI, Building and Unit bundles always load from memory; only Audio and Other bundles use
        // the on-disk copy.
        if (type != ContentType.Audio && type != ContentType.Other)
        {
            return LoadFromResources();
        }
        
        AssetBundle bundle = null;
        try
        {
            // An exception from the disk copy is only logged, and a null or failed result falls
            // back to loading from Resources.
            bundle = LoadFromCopy();
        }
        catch (Exception ex)
        {
            DBG.Log("Error loading on-disk copy of FTUE bundle : " + ex.Message, DBG.LogSeverity.ERROR);
        }

        if (bundle == null)
        {
            bundle = LoadFromResources();
        }
        
        return bundle;
    }

    private AssetBundle LoadFromCopy()
    {
        var localFileCopyFullPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_FTUE_COPY_PATH + LocalPath;
        // The copy is written the first time it is needed and is reused on later calls.
        if (!File.Exists(localFileCopyFullPath))
        {
            CreateOnDiskCopy();
        }

        return AssetBundle.CreateFromFile(localFileCopyFullPath);
    }

    private AssetBundle LoadFromResources()
    {
        // Returns null when no text asset exists at LocalPath.
        var bundleTextAsset = Resources.Load<TextAsset>(LocalPath);
        AssetBundle bundle = null;
        if (bundleTextAsset != null)
        {
            bundle = AssetBundle.CreateFromMemoryImmediate(bundleTextAsset.bytes);
        }

        return bundle;
    }
}
