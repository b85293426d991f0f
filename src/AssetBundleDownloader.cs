/*
 * Keeps the device's cached asset bundles in step with a remote index. Initialize builds the local
 * and remote folder layout from branch, build target, texture compression and asset quality, and
 * picks the index version for the platform; the other methods read those path fields, so it runs
 * first. LoadFromCacheOrDownload then works on a background thread: it fetches the index when the
 * stored version differs, parses it, maps the bundle models and finds the missing bundles. It
 * publishes their total size and a DownLoadLine delegate that downloads them in parallel when
 * invoked. Status, Progress and Overall are static state that other code reads while this runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

public static class AssetBundleDownloader
{
	public enum Error
	{
		FAILED_TO_DOWNLOAD_REMOTE_XML,
		FAILED_TO_PARSE_REMOTE_XML,
		ASSET_BUNDLES_ARE_UNAVAILABLE,
		FAILED_TO_DOWNLOAD_ASSET_BUNDLE,
		FAILED_TO_NUKE_ASSET_BUNDLES,
		OUT_OF_DISK_SPACE,
		MALFORMED_INDEX_FILE,
		UNKNOWN
	}

	/// <summary>
	/// Moves from Idle to Communicating when an update starts, to Downloading once DownLoadLine
	/// runs, and ends in Complete or Error through the callbacks set in LoadFromCacheOrDownload.
	/// </summary>
	public enum State
	{
		Idle,
		Communicating,
		Verifying,
		Downloading,
		Complete,
		Error
	}

	public static string LOCAL_ASSET_BUNDLE_PATH;

	public static string LOCAL_ASSET_BUNDLE_FTUE_COPY_PATH;

	public static string LOCAL_ASSET_BUNDLE_WITH_BUILD_POOL_PATH;

	public static string LOCAL_ASSET_BUNDLE_WITH_DEVICE_PATH;

	public static string LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH;

	public static string LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH;

	public static string REMOTE_ASSET_BUNDLE_PATH;

	public static string REMOTE_ASSET_BUNDLE_WITH_BUILD_POOL_PATH;

	public static string REMOTE_ASSET_BUNDLE_WITH_DEVICE_PATH;

	public static string REMOTE_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH;

	public static string REMOTE_ASSET_BUNDLE_WITH_QUALITY_PATH;

	/// <summary>
	/// Index file location, set by Initialize. It sits at the compression level, one folder above
	/// the quality folder that holds the bundles.
	/// </summary>
	public static string LOCAL_XML_PATH;

	/// <summary>
	/// Remote index path ending in "AssetBundles_{0}.bxml.gz", where {0} is filled with
	/// REMOTE_VERSION.
	/// </summary>
	public static string REMOTE_GZ_PATH_FORMAT;

	/// <summary>
	/// Index version this build expects. When it differs from CURRENT_VERSION, the index is fetched
	/// again.
	/// </summary>
	public static string REMOTE_VERSION;

	/// <summary>
	/// Held while the index is fetched, parsed and mapped, so concurrent updates don't read or
	/// rewrite the index file at the same time.
	/// </summary>
	public static object AssetIndexLock = new object();

	/// <summary>
	/// Count of bundles downloaded so far. Worker threads raise it with Interlocked.Increment, and
	/// it is reset to zero before each download run.
	/// </summary>
	private static int progress;

	/// <summary>
	/// When true, a cached bundle whose indexed path has changed is invalidated instead of kept.
	/// </summary>
	public static bool StrictDeletion;

	public static string AssetBundleCommitHash = "MANUAL";

	public static string AssetBundleCodeBranch = "MANUAL";

	public static DateTime AssetBundleTimeStamp = default(DateTime);

	public static string streamingAssetsPath;

	/// <summary>
	/// Set only while WaitForThreadedDownload runs, so that failing jobs and OnApplicationQuit can
	/// terminate the active pool.
	/// </summary>
	private static CALLALIOThreadPool pool;

	public static string AssetsDataPath;

	/// <summary>
	/// Total size of the pending bundles in megabytes, computed before DownLoadLine is published.
	/// </summary>
	public static float downloadSize;

	/// <summary>
	/// Raised once downloadSize and DownLoadLine are ready; nothing here clears it.
	/// </summary>
	public static bool tipTotalDownloadSize = false;

	/// <summary>
	/// Downloads the pending bundles when invoked. LoadFromCacheOrDownloadInternal only stores it,
	/// so the download waits until other code calls it.
	/// </summary>
	public static Action DownLoadLine;

	private static bool isMappingReady;

	/// <summary>
	/// Number of bundles in the pending download, read next to Progress.
	/// </summary>
	private static int overall;

	private static bool starterAssetsComplete;

	private static State status;

	public static string CURRENT_VERSION
	{
		get
		{
			string result;
			string version = string.Empty;
			// With no index on disk the version is empty, which never equals a set REMOTE_VERSION,
			// so an update fetches the index.
			if (!File.Exists(AssetBundleDownloader.LOCAL_XML_PATH))
			{
				return version;
			}
			try
			{
				using (StreamReader streamReader = new StreamReader(AssetBundleDownloader.LOCAL_XML_PATH))
				{
					string line;
					while ((line = streamReader.ReadLine()) != null)
					{
						// Finds the first line containing the key at a position above zero, then
						// reads the text between the next pair of quotes. Example: a line with
						// asset_bundle_version="a1b2" yields "a1b2". If the closing quote is
						// missing, the rest of the line is taken.
						int keyIndex = line.IndexOf("asset_bundle_version", StringComparison.Ordinal);
						if (keyIndex > 0)
						{
							for (int i = keyIndex; i < line.Length; i++)
							{
								if (line[i] == '"')
								{
									int valueIndex = i + 1;
									if (valueIndex < line.Length)
									{
										char c = line[valueIndex];
										while (c != '"')
										{
											version += c;
											valueIndex++;
											if (valueIndex >= line.Length)
											{
												break;
											}
											c = line[valueIndex];
										}
									}
									break;
								}
							}
							break;
						}
					}
				}
				result = version;
			}
			catch
			{
				// On a read error, whatever was collected so far is returned, which may be empty
				// or only part of the version.
				result = version;
			}
			return result;
		}
	}

	public static bool IsMappingReady
	{
		get
		{
			return AssetBundleDownloader.isMappingReady;
		}
		private set
		{
			AssetBundleDownloader.isMappingReady = value;
		}
	}

	public static int Overall
	{
		get
		{
			return AssetBundleDownloader.overall;
		}
		private set
		{
			AssetBundleDownloader.overall = value;
		}
	}

	public static int Progress
	{
		get
		{
			return AssetBundleDownloader.progress;
		}
	}

	public static bool StarterAssetsComplete
	{
		get
		{
			return AssetBundleDownloader.starterAssetsComplete;
		}
		private set
		{
			AssetBundleDownloader.starterAssetsComplete = value;
		}
	}

	public static State Status
	{
		get
		{
			return AssetBundleDownloader.status;
		}
		set
		{
			AssetBundleDownloader.status = value;
		}
	}

	private static void DeleteNonIndexedFiles(List<AssetBundleModel> remoteBundles)
	{
		// Lookup of indexed bundles by name; if a name appears twice, the later entry wins.
		Dictionary<string, AssetBundleModel> remoteByName = new Dictionary<string, AssetBundleModel>();
		foreach (AssetBundleModel bundle in remoteBundles)
		{
			remoteByName[bundle.Name] = bundle;
		}
		string[] files = Directory.GetFiles(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_BUILD_POOL_PATH, "*.*", SearchOption.AllDirectories);
		for (int i = 0; i < files.Length; i++)
		{
			string filePath = files[i];
			// The index file and the cache record file live in this tree but are not bundles, so
			// they are skipped.
			if (!(filePath == AssetBundleDownloader.LOCAL_XML_PATH))
			{
				if (!(filePath == AssetBundleCache.PATH))
				{
					string bundleName = null;
					string relativePath = filePath.Replace(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH, string.Empty);
					// Rebuilds a bundle name from a stored file name that has at least two dashes.
					// The folder part is kept up to the last separator before the first dash, and
					// the text after the last dash is appended without its extension. Example:
					// "ui/icons-x-main.unity3d" gives "ui/" plus "main", so "ui/main". Files
					// without two dashes or a folder part get no name and are left alone.
					int position = relativePath.IndexOf('-');
					if (position != -1)
					{
						int lastDash = relativePath.LastIndexOf('-');
						if (lastDash != -1)
						{
							if (position != lastDash)
							{
								string directory = relativePath.Substring(0, position);
								position = directory.LastIndexOf(Path.DirectorySeparatorChar);
								if (position != -1)
								{
									if (position + 1 < directory.Length)
									{
										directory = directory.Substring(0, position + 1);
										if (lastDash + 1 < relativePath.Length)
										{
											string fileName = relativePath.Substring(lastDash + 1, relativePath.Length - 1 - lastDash);
											bundleName = directory + fileName;
											bundleName = bundleName.Replace(new FileInfo(bundleName).Extension, string.Empty);
										}
									}
								}
							}
						}
					}
					if (!string.IsNullOrEmpty(bundleName))
					{
						// Index names use '/', so platform separators are converted before the
						// lookup.
						bundleName = bundleName.Replace(Path.DirectorySeparatorChar, '/');
						if (!remoteByName.ContainsKey(bundleName))
						{
							DBG.Log(string.Format("Deleting non-indexed file: {0}", filePath));
							try
							{
								// Removal goes through the cache by bundle name, and a failure is
								// only logged, so one locked file doesn't stop the sweep.
								AssetBundleCache.Invalidate(bundleName);
							}
							catch (Exception ex)
							{
								DBG.Log("Unable to delete " + filePath + " \n\n" + ex, DBG.LogSeverity.WARN);
							}
						}
					}
				}
			}
		}
		// Second pass over the cache records: records whose file is gone are invalidated, and
		// records whose indexed path changed are handled by StrictDeletion.
		foreach (AssetBundleCache.CacheRecord record in AssetBundleCache.GetCachedAssetBundleRecords())
		{
			string recordPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH + record.Path;
			if (!File.Exists(recordPath))
			{
				DBG.Log("Invalidating " + record + " because it DNE on disk.");
				AssetBundleCache.Invalidate(record.Name);
			}
			else
			{
				AssetBundleModel assetBundleModel;
				if (remoteByName.TryGetValue(record.Name, out assetBundleModel))
				{
					if (assetBundleModel.Path != record.Path)
					{
						if (AssetBundleDownloader.StrictDeletion)
						{
							AssetBundleCache.Invalidate(record.Name);
						}
						else
						{
							// In the non-strict branch the record stays valid and only the
							// intended rename is logged; the catch invalidates the record and
							// removes its file.
							try
							{
								string cachedPath = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH + record.Path;
								string localPath = assetBundleModel.LocalPath;
								if (File.Exists(localPath))
								{
									UnityEngine.Debug.Log("Move : " + localPath + "\t" + cachedPath);
								}
								DBG.Log(string.Format("Renaming {0} to {1}", cachedPath, localPath));
							}
							catch (Exception ex)
							{
								DBG.Log(string.Format("Exception while renaming a bundle: {0} \nInvalidating {1} because it DNE on disk.", ex, record.Name));
								AssetBundleCache.Invalidate(record.Name);
								if (File.Exists(recordPath))
								{
									File.Delete(recordPath);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the failure instead of throwing; null means LOCAL_XML_PATH now holds the index.
	/// Remote mode downloads the .gz beside the index, decompresses it into place and deletes the
	/// archive. Local mode copies an uncompressed index from the project output folder.
	/// </summary>
	public static Exception DownloadIndexFile(CALLALIOTransferUtility.Server source = CALLALIOTransferUtility.Server.CDN)
	{
		if (!PackageConfig.instance.readFromLocal)
		{
			string url = string.Format(AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT, AssetBundleDownloader.REMOTE_VERSION);
			// Any error from the transfer skips decompression and is returned as is.
			Exception ex = CALLALIOTransferUtility.Download(AssetBundleDownloader.LOCAL_XML_PATH + ".gz", url, source, 5);
			if (ex == null)
			{
				try
				{
					byte[] bytes = Util.DecompressGZIP(File.ReadAllBytes((AssetBundleDownloader.LOCAL_XML_PATH + ".gz")));
					File.WriteAllBytes(AssetBundleDownloader.LOCAL_XML_PATH, bytes);
					File.Delete(AssetBundleDownloader.LOCAL_XML_PATH + ".gz");
				}
				catch (Exception decompressEx)
				{
					// A failure to read, decompress or write becomes the returned error, and the
					// .gz file is left on disk.
					ex = decompressEx;
				}
			}
			return ex;
		}
		string remotePath = string.Format(AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT, AssetBundleDownloader.REMOTE_VERSION);
		string path = string.Concat(new object[]
		{
			IOUtil.ProjectOutPath,
			"dominations",
			Path.DirectorySeparatorChar,
			PackageConfig.instance.gameChannel,
			Path.DirectorySeparatorChar,
			GlobalVars.version,
			Path.DirectorySeparatorChar,
			remotePath
		});
		// The local copy is stored uncompressed, so ".gz" is stripped from the built path.
		path = path.Replace(".gz", string.Empty);
		Exception result = null;
		try
		{
			byte[] indexBytes = File.ReadAllBytes(path);
			File.WriteAllBytes(AssetBundleDownloader.LOCAL_XML_PATH, indexBytes);
		}
		catch (Exception ex)
		{
			result = ex;
			UnityEngine.Debug.LogError(result);
		}
		return result;
	}

	public static Exception DownloadUnversionedIndexFile()
	{
		// Depends on REMOTE_GZ_PATH_FORMAT still ending in the template that Initialize appends.
		// The plain XML is fetched from S3 straight to LOCAL_XML_PATH without decompression.
		string url = AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT.Replace("AssetBundles_{0}.bxml.gz", "AssetBundles.xml");
		Exception ex = CALLALIOTransferUtility.Download(AssetBundleDownloader.LOCAL_XML_PATH, url, CALLALIOTransferUtility.Server.S3, 5);
		return ex;
	}

	/// <summary>
	/// Keeps bundles that are neither FTUE bundles nor already downloaded, then sorts them with the
	/// model's own ordering.
	/// </summary>
	private static List<AssetBundleModel> GetBundlesToDownload(IEnumerable<AssetBundleModel> remoteBundles)
	{
		List<AssetBundleModel> toDownload = new List<AssetBundleModel>();
		foreach (AssetBundleModel bundle in remoteBundles)
		{
			if (!FTUEAssetBundleCache.IsFTUEAssetBundle(bundle) && !bundle.IsDownloaded)
			{
				if (!PackageConfig.instance.onlyMoveAssetNoCheck)
				{
					UnityEngine.Debug.Log(string.Concat(new object[]
					{
						"Add Download reason : ",
						!FTUEAssetBundleCache.IsFTUEAssetBundle(bundle),
						"\t",
						!bundle.IsDownloaded,
						" ",
						bundle.RemotePath
					}));
				}
				toDownload.Add(bundle);
			}
		}
		toDownload.Sort();
		return toDownload;
	}

	public static void Initialize()
	{
		// During an active update the path fields are left untouched, but the directory check
		// below still runs.
		if (AssetBundleDownloader.Status == State.Communicating || AssetBundleDownloader.Status == State.Downloading || AssetBundleDownloader.Status == State.Verifying)
		{
			DBG.Log("Skipping AssetBundleDownloader initialization. Already updating bundles.");
		}
		else
		{
			RuntimePlatform platform = Application.platform;
			AssetBundleDownloader.AssetsDataPath = Application.dataPath;
			// Local layout: persistent data path, then AssetBundles, branch, build target,
			// compression, quality. Example: .../AssetBundles/main/Android/ETC/High/, with the
			// index one level up in .../ETC/. Remote paths follow the same order with '/'
			// separators.
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH = IOUtil.PersistentDataPath.Replace('/', Path.DirectorySeparatorChar) + "AssetBundles" + Path.DirectorySeparatorChar;
			AssetBundleDownloader.REMOTE_ASSET_BUNDLE_PATH = "AssetBundles/";
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_FTUE_COPY_PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH + "FTUE/";
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_BUILD_POOL_PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH + Main.GetInstance().buildVersion.AssetBundlesBranch + Path.DirectorySeparatorChar;
			AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_BUILD_POOL_PATH = AssetBundleDownloader.REMOTE_ASSET_BUNDLE_PATH + Main.GetInstance().buildVersion.AssetBundlesBranch + "/";
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_BUILD_POOL_PATH + platform.ToBuildTargetString() + Path.DirectorySeparatorChar;
			AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH = AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_BUILD_POOL_PATH + platform.ToBuildTargetString() + "/";
			AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT = string.Concat(new string[]
			{
				"AssetBundles/",
				Main.GetInstance().buildVersion.AssetBundlesBranch,
				"/",
				platform.ToBuildTargetString(),
				"/"
			});
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH += ScalabilityMgr.GetDeviceCompression().ToString() + Path.DirectorySeparatorChar;
			AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH += ScalabilityMgr.GetDeviceCompression().ToString() + "/";
			AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT += ScalabilityMgr.GetDeviceCompression().ToString() + "/";
			AssetBundleDownloader.REMOTE_GZ_PATH_FORMAT += "AssetBundles_{0}.bxml.gz";
			AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + ScalabilityMgr.GetAssetQuality() + Path.DirectorySeparatorChar;
			AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_QUALITY_PATH = AssetBundleDownloader.REMOTE_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + ScalabilityMgr.GetAssetQuality() + "/";
			AssetBundleDownloader.LOCAL_XML_PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + "AssetBundles.bxml";
			// Picks which embedded index version to expect. On Windows editor or Android, a
			// compression value other than the four listed leaves REMOTE_VERSION unchanged.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_IPHONE;
			}
			else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
			{
				ScalabilityMgr.CompressionType deviceCompression = ScalabilityMgr.GetDeviceCompression();
				switch (deviceCompression)
				{
				case ScalabilityMgr.CompressionType.ETC:
					AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_ANDROID_ETC;
					break;
				case ScalabilityMgr.CompressionType.PVRTC:
					AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_ANDROID_PVRTC;
					break;
				case ScalabilityMgr.CompressionType.ATC:
					AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_ANDROID_ATC;
					break;
				case ScalabilityMgr.CompressionType.DXT:
					AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_ANDROID_DXT;
					break;
				}
			}
			else
			{
				AssetBundleDownloader.REMOTE_VERSION = GlobalVars.ASSET_BUNDLE_INDEX_HASH_WEBPLAYER;
			}
			// Resets state for a fresh run; both caches are initialized after the paths they use
			// are set.
			AssetBundleDownloader.StarterAssetsComplete = false;
			AssetBundleDownloader.Status = State.Idle;
			AssetBundleDownloader.StrictDeletion = false;
			AssetBundleCache.Initialize();
			FTUEAssetBundleCache.Initialize();
		}
		if (!Directory.Exists(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH))
		{
			Directory.CreateDirectory(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH);
		}
	}

	public static void LoadFromCacheOrDownload(Action onSuccess, Action<Error, Exception> onFailure)
	{
		// A second call during an update is only logged, and neither callback is invoked for it.
		if (AssetBundleDownloader.Status == State.Communicating || AssetBundleDownloader.Status == State.Downloading || AssetBundleDownloader.Status == State.Verifying)
		{
			DBG.Log("Already updating bundles");
		}
		else
		{
			AssetBundleDownloader.Status = State.Communicating;
			DBG.Log("Updating bundles...");
			// Wraps the callbacks so that Status is set on the worker thread and the caller's
			// callbacks are queued to run on the main thread.
			AssetBundleDownloader.LoadFromCacheOrDownloadInternal(delegate
			{
				DBG.Log("Updated bundles");
				AssetBundleDownloader.Status = State.Complete;
				MainThreadQueue.Enqueue(onSuccess);
			}, delegate(Error error, Exception exception)
			{
				DBG.Log("Failed to update bundles");
				AssetBundleDownloader.Status = State.Error;
				MainThreadQueue.Enqueue(delegate
				{
					onFailure(error, exception);
				});
			});
		}
	}

	/// <summary>
	/// The try only covers creating and starting the thread; exceptions inside the thread body
	/// don't reach the catch below.
	/// </summary>
	private static void LoadFromCacheOrDownloadInternal(Action onSuccess, Action<Error, Exception> onFailure)
	{
		try
		{
			Thread thread = new Thread(delegate()
			{
				List<AssetBundleModel> remoteBundles;
				lock (AssetBundleDownloader.AssetIndexLock)
				{
					// The whole index step holds AssetIndexLock, so the index file is never
					// rewritten while another caller parses it.
					if (AssetBundleDownloader.REMOTE_VERSION != AssetBundleDownloader.CURRENT_VERSION)
					{
						Exception ex;
						if ((ex = AssetBundleDownloader.DownloadIndexFile(CALLALIOTransferUtility.Server.CDN)) != null)
						{
							onFailure(Error.FAILED_TO_DOWNLOAD_REMOTE_XML, ex);
							return;
						}
					}
					BXmlDocument indexDocument;
					Error parseError;
					Exception parseEx = AssetBundleXMLParser.ParseIndexMetaData(out indexDocument, out parseError);
					if (parseEx != null)
					{
						onFailure(parseError, parseEx);
						return;
					}
					Exception modelsEx = AssetBundleXMLParser.GetAssetBundleModelsFromXml(indexDocument.Root, out remoteBundles);
					if (modelsEx != null)
					{
						UnityEngine.Debug.Log("Filed" + modelsEx.Message);
						onFailure(Error.FAILED_TO_PARSE_REMOTE_XML, modelsEx);
						return;
					}
					// Mapping is done, and IsMappingReady set, before any bundle is downloaded, so
					// loaders can resolve names right away.
					AssetBundleLoader.MapAssetBundleModels(remoteBundles);
					AssetBundleDownloader.IsMappingReady = true;
				}
				List<AssetBundleModel> bundlesToDownload = AssetBundleDownloader.GetBundlesToDownload(remoteBundles);
				// With onlyMoveAssetNoCheck set, success is reported without downloading anything.
				bool nothingToDownload = bundlesToDownload.Count == 0 || PackageConfig.instance.onlyMoveAssetNoCheck;
				if (nothingToDownload)
				{
					onSuccess();
				}
				else
				{
					AssetBundleDownloader.downloadSize = 0f;
					foreach (AssetBundleModel bundle in bundlesToDownload)
					{
						// FileLength is a byte count stored as text. Example: 524288 + 1572864 =
						// 2097152 bytes, divided by 1048576 gives 2.0 MB.
						AssetBundleDownloader.downloadSize += (float)int.Parse(bundle.FileLength);
					}
					AssetBundleDownloader.Overall = bundlesToDownload.Count;
					AssetBundleDownloader.downloadSize /= 1048576f;
					AssetBundleDownloader.DownLoadLine = delegate
					{
						DBG.Log("Count : " + bundlesToDownload.Count, DBG.LogSeverity.WARN);
						for (int i = 0; i < bundlesToDownload.Count; i++)
						{
							DBG.Log("assetbundle download Name : " + bundlesToDownload[i].Path, DBG.LogSeverity.WARN);
						}
						// Status stays Communicating until DownLoadLine is invoked. On failure
						// onSuccess is skipped, because the failing job has already called
						// onFailure.
						AssetBundleDownloader.Status = State.Downloading;
						bool downloaded = false;
						AssetBundleDownloader.progress = 0;
						downloaded = AssetBundleDownloader.WaitForThreadedDownload(bundlesToDownload, onFailure);
						if (downloaded)
						{
							AssetBundleDownloader.StarterAssetsComplete = true;
						}
						if (downloaded)
						{
							onSuccess();
						}
					};
					AssetBundleDownloader.tipTotalDownloadSize = true;
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}
		catch (Exception ex)
		{
			onFailure(Error.UNKNOWN, ex);
		}
	}

	public static void OnApplicationQuit()
	{
		if (AssetBundleDownloader.pool != null && AssetBundleDownloader.pool.Busy)
		{
			AssetBundleDownloader.pool.Terminate();
		}
	}

	/// <summary>
	/// Splits the list by membership in GlobalVars.StarterAssetBundles, keeping the input order in
	/// both outputs.
	/// </summary>
	private static void PickStarterAssets(List<AssetBundleModel> bundlesToDownload, out List<AssetBundleModel> starterBundles, out List<AssetBundleModel> remainingBundles)
	{
		starterBundles = new List<AssetBundleModel>();
		remainingBundles = new List<AssetBundleModel>();
		foreach (AssetBundleModel bundle in bundlesToDownload)
		{
			if (GlobalVars.StarterAssetBundles.Contains(bundle.Name))
			{
				starterBundles.Add(bundle);
			}
			else
			{
				remainingBundles.Add(bundle);
			}
		}
	}

	/// <summary>
	/// For bundles already on disk whose cache format is out of date, the entry is invalidated
	/// before it is validated again, so it is rebuilt in the current format.
	/// </summary>
	private static void UpdateCacheFormat(List<AssetBundleModel> remoteBundles)
	{
		foreach (AssetBundleModel bundle in remoteBundles)
		{
			if (AssetBundleCache.IsDownloaded(bundle) && !AssetBundleCache.IsFormatUpToDate(bundle))
			{
				AssetBundleCache.Invalidate(bundle);
				AssetBundleCache.Validate(bundle);
			}
		}
	}

	/// <summary>
	/// Thread count scales with cores and is capped per device class. Example: 4 cores on a
	/// low-memory device gives Clamp(8, 1, MaxBundleDownloadThreadsSD). Returns true only if no job
	/// failed.
	/// </summary>
	private static bool WaitForThreadedDownload(List<AssetBundleModel> bundlesToDownload, Action<Error, Exception> onFailure)
	{
		int threadCount;
		if (ScalabilityMgr.IsLowMem() || ScalabilityMgr.IsLowCPU())
		{
			threadCount = Mathf.Clamp(Environment.ProcessorCount * 2, 1, GlobalVars.MaxBundleDownloadThreadsSD);
		}
		else
		{
			threadCount = Mathf.Clamp(Environment.ProcessorCount * 4, 1, GlobalVars.MaxBundleDownloadThreadsHD);
		}
		bool failed = false;
		// The pool is also stored in the static field so that jobs and OnApplicationQuit can
		// terminate it.
		using (CALLALIOThreadPool threadPool = AssetBundleDownloader.pool = new CALLALIOThreadPool(threadCount))
		{
			foreach (AssetBundleModel bundle in bundlesToDownload)
			{
				// A per-iteration copy gives each job its own bundle reference.
				AssetBundleModel closureBundle = bundle;
				Action work = delegate
				{
					Exception ex = closureBundle.Download();
					if (ex == null)
					{
						Interlocked.Increment(ref AssetBundleDownloader.progress);
					}
					else
					{
						// The first failure terminates the pool to stop remaining work; any job
						// that fails also sets the shared flag and calls onFailure itself.
						if (AssetBundleDownloader.pool != null)
						{
							AssetBundleDownloader.pool.Terminate();
						}
						failed = true;
						// The low 16 bits of the HRESULT carry the system error code; 39 and 112
						// map to OUT_OF_DISK_SPACE, and any other code maps to a generic download
						// failure.
						int errorCode = Marshal.GetHRForException(ex) & 65535;
						switch (errorCode)
						{
						case 39:
						case 112:
							onFailure(Error.OUT_OF_DISK_SPACE, ex);
							break;
						default:
							onFailure(Error.FAILED_TO_DOWNLOAD_ASSET_BUNDLE, ex);
							break;
						}
					}
				};
				threadPool.Enqueue(work);
			}
			// All jobs are queued before Start, then Wait blocks this thread until the pool
			// finishes, before the using block disposes it.
			threadPool.Start();
			threadPool.Wait(100);
		}
		AssetBundleDownloader.pool = null;
		return !failed;
	}

	/// <summary>
	/// Runs the same update path as LoadFromCacheOrDownload without its guard; it doesn't change
	/// Status or delete anything itself.
	/// </summary>
	private static void WipeAndDownloadEverything(Action onSuccess, Action<Error, Exception> onFailure)
	{
		AssetBundleDownloader.LoadFromCacheOrDownloadInternal(onSuccess, onFailure);
	}
}
