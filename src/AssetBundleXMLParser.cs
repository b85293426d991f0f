/*
 * Reads the downloaded or locally built asset bundle index into a BXmlDocument, copies its root
 * attributes into static settings on AssetBundleDownloader, and turns the bundle nodes for the
 * current platform, compression and quality into AssetBundleModel objects. ParseIndexMetaData
 * loads the document and must run first; its document is then passed to
 * GetAssetBundleModelsFromXml. Each method reports failure by returning an Exception instead of
 * throwing, and returns null on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using XLua;

/// <summary>
/// Utility class to handle parsing of the AssetBundles.xml and initializing the data structure containing the asset bundle meta-data.
/// </summary>
[Hotfix]
public static class AssetBundleXMLParser
{
    /// <summary>
    /// Gets a list of AssetBundleModels from an AssetBundles.xml document
    /// </summary>
    /// <param name="xml">The AssetBundles node (should be the document element)</param>
    /// <param name="assetBundleModels">Each asset bundle model from the document</param>
    /// <returns>null if successful; error o/w</returns>
    public static Exception GetAssetBundleModelsFromXml(BXmlNode xml, out List<AssetBundleModel> assetBundleModels)
    {
        // The list is created before any return, so a caller always gets a list, and it stays
        // empty when the platform path is missing.
        assetBundleModels = new List<AssetBundleModel>();

		// This string is used only in the error message below and names the same four levels that
		// the lookup on the next line walks.
		string path = string.Format("{0}/{1}/{2}/{3}", Application.platform.ToBuildTargetString(), ScalabilityMgr.GetDeviceCompression(), ScalabilityMgr.GetAssetQuality(), "AssetBundle");
        // The lookup walks platform, then compression, then quality, and finally takes every
        // AssetBundle child of the quality node.
        BXmlNodeIterator assetBundleNodes = xml.FindChild(Application.platform.ToBuildTargetString()).FindChild(ScalabilityMgr.GetDeviceCompression().ToString()).FindChild(ScalabilityMgr.GetAssetQuality().ToString()).FindChildren("AssetBundle");
        
        // A missing node chain and a node with no AssetBundle children are both reported as the
        // same missing-xpath error.
        if (assetBundleNodes.IsNull || assetBundleNodes.Count() < 1)
        {
            return new Exception(string.Format("{0} doesn't have the xpath: {1}", "AssetBundles", path));
        }

        try
        {
            BXmlNodeIterator i = assetBundleNodes;
            while (i.MoveNext())
            {
                BXmlNode assetBundleNode = i.Current;

                // The constructor throws when CompressedChecksum, DecompressedChecksum, Name, Path
                // or Assets is missing, and the catch below turns that into the returned error.
                AssetBundleModel assetBundleModel = new AssetBundleModel(assetBundleNode);

                assetBundleModels.Add(assetBundleModel);
            }
        }
        catch (Exception ee)
        {
            // A malformed bundle node stops the loop. The models parsed before it are kept, and
            // the exception is returned as the error.
            Debug.LogError(ee.ToString());
            return ee;
        }

        return null;
    }

    /// <summary>
    /// Reads AssetBundles.xml in from a local drive
    /// Returns an error with the passed AssetBundleDownloader.Error enum as the reason
    /// </summary>
    /// <returns>Null if Asset Bundle Meta data was read properly. Error o/w.</returns>
    public static Exception ParseIndexMetaData(out BXmlDocument xml, out AssetBundleDownloader.Error error)
    {
        #region Load Xml

        // The status is set to Verifying before loading and is left that way whatever the outcome.
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Verifying;
        xml = new BXmlDocument();
        try
        {
            Debug.Log( "Parse " +AssetBundleDownloader.LOCAL_XML_PATH);
            // When readFromLocal is false the index comes from LOCAL_XML_PATH; otherwise it is
            // read from the build output folder.
            if (!PackageConfig.instance.readFromLocal)
            {
                using (FileStream sr = new FileStream(AssetBundleDownloader.LOCAL_XML_PATH, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    xml.Load(sr);
                }
            }
            else
            {
                string filepath = string.Empty;
                // The folder is built from the project output path, game channel and version,
                // followed by a fixed Android/ETC subfolder.
                var localDir = string.Format("{0}dominations/{1}/{2}/AssetBundles/LiveADK/Android/ETC/", IOUtil.ProjectOutPath,
                    PackageConfig.instance.gameChannel, GlobalVars.version);
                System.IO.DirectoryInfo TheFolder = new DirectoryInfo(localDir);


                // Only the first .bxml file that GetFiles returns is used; if there is none,
                // filepath stays empty, the FileStream constructor throws, and the catch below
                // handles it.
                foreach (FileInfo NextFile in TheFolder.GetFiles("*.bxml"))
                {
                    filepath = localDir + NextFile.Name;
                    break;
                }

                using (FileStream sr = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    xml.Load(sr);
                }
            }
        }
        catch (Exception e)
        {
            // Any load failure is reported as a malformed index, and an existing local index file
            // is deleted so that a later call does not find it again.
            error = AssetBundleDownloader.Error.MALFORMED_INDEX_FILE;

            DBG.Log(e.ToString(), DBG.LogSeverity.SEVERE);

            if (File.Exists(AssetBundleDownloader.LOCAL_XML_PATH))
            {
                try
                {
                    File.Delete(AssetBundleDownloader.LOCAL_XML_PATH);
                }
                catch (Exception ee)
                {
                    DBG.Log(ee.ToString(), DBG.LogSeverity.SEVERE);
                    return ee;
                }
            }

            return e;
        }

        BXmlNode root = xml.Root;
        
        // A document without a root is treated as a malformed index.
        if (root.IsNull)
        {
            error = AssetBundleDownloader.Error.MALFORMED_INDEX_FILE;

            return new Exception("Asset bundles are unavailable.");
        }
        else if (root.IsValid)
        {

            // A missing branch falls back to "Dev"; a missing commitHash falls back to an empty
            // string.
            BXmlAttribute branchNode = root.FindAttribute("branch");
            if (branchNode.IsNull)
            {
                DBG.Log("AssetBundles.xml is missing the attribute \"branch\". Defaulting to Dev", DBG.LogSeverity.WARN);
                AssetBundleDownloader.AssetBundleCodeBranch = "Dev";
            }
            else
            {
                AssetBundleDownloader.AssetBundleCodeBranch = branchNode.Value;
            }

            BXmlAttribute commitHashNode = root.FindAttribute("commitHash");
            if (commitHashNode.IsNull)
            {
                DBG.Log("AssetBundles.xml is missing the attribute \"commitHash\". Defaulting to the empty string.", DBG.LogSeverity.WARN);
                AssetBundleDownloader.AssetBundleCommitHash = string.Empty;
            }
            else
            {
                AssetBundleDownloader.AssetBundleCommitHash = commitHashNode.Value;
            }

            // A missing buildTime and one that DateTime.TryParse rejects both leave the timestamp
            // at DateTime.MinValue.
            BXmlAttribute buildTimeNode = root.FindAttribute("buildTime");
            if (buildTimeNode.IsNull)
            {
                DBG.Log("AssetBundles.xml is missing the attribute \"buildTime\". Defaulting to DateTime.MinValue.", DBG.LogSeverity.WARN);
                AssetBundleDownloader.AssetBundleTimeStamp = DateTime.MinValue;
            }
            else if (!DateTime.TryParse(buildTimeNode.Value, out AssetBundleDownloader.AssetBundleTimeStamp))
            {
                DBG.Log("AssetBundles.xml contains an improperly formatted \"buildTime\". Defaulting to DateTime.MinValue", DBG.LogSeverity.WARN);
                AssetBundleDownloader.AssetBundleTimeStamp = DateTime.MinValue;
            }

            BXmlAttribute strictNode;
            bool result;
            // StrictDeletion is true only when the attribute exists and bool.TryParse reads it as
            // true; a missing attribute and an unparsable one both give false.
            if ((strictNode = root.FindAttribute("strict")).IsValid && bool.TryParse(strictNode.Value, out result))
            {
                AssetBundleDownloader.StrictDeletion = result;
            }
            else
            {
                DBG.Log("AssetBundles.xml contains an improperly formatted \"strict\". Defaulting to false.", DBG.LogSeverity.WARN);
                AssetBundleDownloader.StrictDeletion = false;
            }

            BXmlAttribute updating;
            // The match is case-insensitive, so "TRUE" also stops the parse; by this point the
            // header values above have already been stored.
            if ((updating = root.FindAttribute("updatingBundles")).IsValid &&
                updating.Value.ToLower() == "true")
            {
                error = AssetBundleDownloader.Error.ASSET_BUNDLES_ARE_UNAVAILABLE;

                return new Exception("Asset bundles are unavailable.");
            }
        }
        else
        {
            DBG.Log("AssetBundles.xml contains no DocumentElement attributes", DBG.LogSeverity.WARN);
        }

        #endregion

        // The out parameter must be assigned on every path, including the successful one, which
        // returns null.
        error = AssetBundleDownloader.Error.FAILED_TO_DOWNLOAD_REMOTE_XML;

        return null;
    }
}
