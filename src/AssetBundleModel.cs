using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds an individual asset bundle's data, including raw texts for checksums and cdn/local paths.
/// </summary>
public class AssetBundleModel : IComparable<AssetBundleModel>, IComparer<AssetBundleModel>
{
    /// <summary>
    /// Content type reporesents where the model will be used influencing how it is sorted. This is most important with for
    /// UI, downloading them first.
    /// Unit or Building types are further seared by level to so their downloads are in the order that they are values.
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// The order of the values is the download priority, since Compare falls back to comparing
        /// them: UI &lt; Audio &lt; Building &lt; Unit &lt; Other.
        /// </summary>
        UI,
        Audio,
        Building,
        Unit,
        Other
    }

    public readonly ContentType type;
    /// <summary>
    /// This is a single digit read from the name, so it ranges from 0 to 9. It stays 0 when no
    /// digit follows the first '/'.
    /// </summary>
    private readonly int level;

    /// <summary>
    /// Return the current position of this object in relation to another object.
    /// Positive value means we are greater, negative means they are greater, and zero means we are the same.
    /// Sort in terms of content type to give us priority.
    /// </summary>
    /// <param name="left">The first object.</param>
    /// <param name="right">The second object.</param>
    /// <returns>Negative if right is greater, positive if left is greater, and zero if they are the same.</returns>
    public int Compare(AssetBundleModel left, AssetBundleModel right)
    {
        // if Building or Unit we will sort by level
        if ((left.type == ContentType.Unit || left.type == ContentType.Building)
            && (right.type == ContentType.Unit || right.type == ContentType.Building))
        {
            // Different levels decide the order; with equal levels the type decides it below.
            if (left.level != right.level)
            {
                return left.level.CompareTo(right.level);
            }
        }

        return left.type.CompareTo(right.type);
    }

    /// <summary>
    /// Get all of the assets contained in this asset bundle.
    /// </summary>
    public List<string> Assets { get; private set; }

    /// <summary>
    /// Get the checksum of the client copy of the asset bundle.
    /// </summary>
    public string CompressedChecksum { get; protected set; }

    /// <summary>
    /// The checksum of the content of the asset bundle.
    /// </summary>
    public string ContentChecksum { get; set; }

    /// <summary>
    /// Get the checksum of the DECOMPRESSED asset bundle.  Used for local AB access
    /// This is used to check the integrity of the uncompressed bundle
    /// </summary>
    public string DecompressedChecksum { get; set; }

    /// <summary>
    /// Get the length of the client copy of the asset bundle.
    /// </summary>
    public string FileLength { get; set; }

    /// <summary>
    /// Indicates whether the Asset Bundle has been fully downloaded.
    /// </summary>
    public virtual bool IsDownloaded
    {
        get
        {
            return AssetBundleCache.IsDownloaded(this);
        }
    }

    /// <summary>
    /// Get the relative path of the asset bundle on disk.
    /// </summary>
    public string LocalPath { get; set; }

    /// <summary>
    /// Get the name of the asset bundle.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Get the relative path of the asset bundle on the CDN.
    /// </summary>
    public string Path { get; set; }

    public string RemotePath { get; protected set; }

    public AssetBundleModel() { }

    /// <summary>
    /// Initialize the AssetBundleModel.
    /// </summary>
    /// <param name="xml">The xml node of the asset bundle.</param>
    public AssetBundleModel(BXmlNode xml)
    {
        //  headers
        BXmlNode compressedChecksumNode = xml.FindChild("CompressedChecksum");
        BXmlNode decompressedChecksumNode = xml.FindChild("DecompressedChecksum");
        BXmlNode contentChecksumNode = xml.FindChild("ContentChecksum");
        BXmlNode nameNode = xml.FindChild("Name");
        BXmlNode pathNode = xml.FindChild("Path");
        BXmlNode assetsNode = xml.FindChild("Assets");
        BXmlNode FileLengthNode = xml.FindChild("FileLength");

        // FileLength and ContentChecksum may be absent.
        if (compressedChecksumNode.IsNull || nameNode.IsNull || pathNode.IsNull || assetsNode.IsNull || decompressedChecksumNode.IsNull)
        {
            throw new Exception(string.Format("{0}\n is incorrectly formatted", xml.Name));
        }

        CompressedChecksum = compressedChecksumNode.FirstChild.Name;
        DecompressedChecksum = decompressedChecksumNode.FirstChild.Name;
        // An index without FileLength gives a length of 0, so the download size still adds up.
        FileLength = "0";
        if (FileLengthNode.IsValid)
        {
            FileLength = FileLengthNode.FirstChild.Name;
        }

        // An index without ContentChecksum leaves this empty rather than null.
        ContentChecksum = string.Empty;
        if (contentChecksumNode.IsValid)
        {
            ContentChecksum = contentChecksumNode.FirstChild.Name;
        }

        Name = nameNode.FirstChild.Name;
        Path = pathNode.FirstChild.Name;

        Assets = new List<string>();
        {
            BXmlNodeIterator i = assetsNode.FindChildren("Asset");
            while (i.MoveNext())
            {
                BXmlNode assetNode = i.Current;

                Assets.Add(assetNode.FirstChild.Name);
            }
        }
        

        // The remote path always uses '/' separators, and the local path uses the platform's
        // separator.
        RemotePath = (AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_QUALITY_PATH + Path).Replace(System.IO.Path.DirectorySeparatorChar, '/');
        LocalPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH + Path.Replace('/', System.IO.Path.DirectorySeparatorChar);

        // We want to prioritize downloads by UI, then unit/building by level, then other.
        // This is possible because of the formatting of the assetbundle names.
        // For example, the following is partial list of asset names we are getting:
        //   UI/MarketPlace/sld_Icon_nursery
        //   UI/Homeland/Result/Sprite_UIResource/icon_res_watermill
        //   Units/Duchys/1/Stone_Troll_Warrior
        //   Buildings/Castles/Ogrekin/1/Vethya_Castle_Keep/vethyan_castle_HQ_lod0
        //   Audio/Voiceover/Hero/hennir/hennir.unit_select
        //   Audio/Music/Tunes/Combat/Combat_1_Post_Battle


        // what kind of content type is this?
        if (Name.Contains("UI/"))
        {
            type = ContentType.UI;
        }
        else if (Name.Contains("Buildings/"))
        {
            type = ContentType.Building;
        }
        else if (Name.Contains("Units/"))
        {
            type = ContentType.Unit;
        }
        else if (Name.Contains("Audio/"))
        {
            type = ContentType.Audio;
        }
        else
        {
            type = ContentType.Other;
        }

        // What is the level of this asset bundle? If no level, the default is zero.
        level = 0;

        if (type == ContentType.Building || type == ContentType.Unit)
        {
            // The level is the single character right after the first '/'. For
            // "Units/1/Stone_Troll_Warrior" that gives 1, and for "Units/Duchys/1/..." the
            // character is 'D', so the level stays 0. Names of levels 10 and up yield only their
            // first digit.
            int idx = Name.IndexOf('/');

            if (idx != -1 && (idx + 1) < Name.Length)
            {
                // If the parse fails, TryParse leaves level at 0.
                int.TryParse(Name[idx + 1].ToString(CultureInfo.InvariantCulture), out level);
            }
        }
    }

    /// <summary>
    /// Return the current position of this object in relation to another object.
    /// Positive value means we are greater, negative means they are greater, and zero means we are the same.
    /// Sort in terms of content type to give us priority.
    /// </summary>
    /// <param name="other">The other object.</param>
    /// <returns>Negative if other is greater, positive if this is greater, and zero if they are the same.</returns>
    public int CompareTo(AssetBundleModel other)
    {
        // This delegates to Compare, so a sort through either IComparable or IComparer gives the
        // same order.
        return Compare(this, other);
    }

    // Clean up the asset bundle before attempting to download from CDN.
    private void Delete()
    {
        if (File.Exists(LocalPath))
        {
            File.Delete(LocalPath);
            DBG.Log(string.Format("Deleting {0}", (this.LocalPath)));
        }
        // The cache entry is invalidated even when no file existed, so a failed download is never
        // reported as downloaded.
        AssetBundleCache.Invalidate(this);
    }

    /// <summary>
    /// Download the asset bundle from the cdn with each platform saving to a different directory.
    /// </summary>
    public virtual Exception Download()
    {
        // The old copy is removed before fetching. If the fetch fails, the bundle is left absent
        // rather than stale.
        Delete();

        // The final argument, 5, is passed through to CALLALIOTransferUtility.Download as given.
        Response response = CALLALIOTransferUtility.Download(RemotePath, CALLALIOTransferUtility.Server.CDN, 5);

        if (response.Exception == null)
        {
            DBG.Log("DownloadSuccess" + Path);
            Debug.Log("DownloadSuccess" + Path);
            try
            {
                byte[] data = response.Data;
                
                string localFolder = System.IO.Path.GetDirectoryName(LocalPath);
                
                // An empty directory name means the path has no folder part, so there is nothing
                // to create.
                if (!string.IsNullOrEmpty(localFolder) && !Directory.Exists(localFolder))
                {
                    Directory.CreateDirectory(localFolder);
                }

                File.WriteAllBytes(LocalPath, data);

                // The cache is marked valid only after the bytes are written, and then saved so
                // the state survives a restart.
                AssetBundleCache.Validate(this);
                AssetBundleCache.Save();

                return null;
            }
            catch (Exception e)
            {
                Debug.LogError("line:138 Error L : " + RemotePath + "\t" + e.Message);
                AssetBundleCache.Invalidate(this);
                return e;
            }
        }

        // A non-null return is the failure result. This method reports errors by returning them
        // and does not throw them.
        return response.Exception;
    }

    /// <summary>
    /// Load the asset bundle from file.
    /// If the file doesnt exist at the current path, it is a localList asset bundle...it must be downloaded still.
    /// </summary>
    public virtual AssetBundle LoadAssetBundleFromFile()
    {
        LtDebugObject.Instance.addRecord(LocalPath);
        if (File.Exists(LocalPath))
        {
            // The bundle is loaded from the file path without copying it into memory first.
            return AssetBundle.CreateFromFile(LocalPath);
        }
        return null;
    }

    public override string ToString()
    {
        return string.Format("AssetName is : {0}, type is : {1}, Local path is {2}, paht is {3}", new object[]
        {
            this.Name,
            this.type,
            this.LocalPath,
            this.Path
        });
    }
}
