/*
 * Keeps a table of downloaded asset bundle records, keyed by bundle name, and loads it from and
 * saves it to an XML file beside the local bundles. Initialize must run first: it reads the file,
 * or starts an empty document when the file is missing or unreadable, and then fills the table.
 * Validate and Invalidate edit the table and mark it dirty, and Save rewrites the file only while
 * it is dirty. Most members share one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public static class AssetBundleCache {
	private const string BASE_XML = "<AssetBundles></AssetBundles>";
	
	/// <summary>
	/// One cached bundle entry; every field, FileLength included, is kept as a string, just as it
	/// is read from or written to the XML.
	/// </summary>
	public struct CacheRecord {
		public string Name;
		public string Path;
		public string DecompressedChecksum;
		public string ContentChecksum;
		public string FileLength;
	}

	private const string ROOT_NODE = "AssetBundles";
	private const string ASSET_NODE = "AssetBundle";
	public const string NAME_NODE = "Name";
	public const string PATH_NODE = "Path";
	private const string DECOMPRESSED_CHECKSUM_NODE = "DecompressedChecksum";
	private const string CONTENT_CHECKSUM_NODE = "ContentChecksum";

	public static string PATH;
	public static BXmlDocument cache;
	/// <summary>
	/// Set when the table differs from the file on disk; Save only writes while it is set.
	/// </summary>
	private static bool dirty;
	private static readonly object LOCK = new object();
	private static Dictionary<string, CacheRecord> m_cachedRecords;

	/// <summary>
	/// Returns a copied array so callers can enumerate it outside the lock; before Initialize it
	/// returns an empty list.
	/// </summary>
	public static IEnumerable<CacheRecord> GetCachedAssetBundleRecords() {
		lock(LOCK) {
			if( m_cachedRecords == null ) {
				return new List<CacheRecord>();
			}
			CacheRecord[] returned = new CacheRecord[m_cachedRecords.Count];
			m_cachedRecords.Values.CopyTo( returned, 0 );
			return returned;
		}
	}
	
	
	/// <summary>
	/// Queries for the Name element whose text equals the given name and returns that match's last
	/// child, or the null node when nothing matches.
	/// </summary>
	private static BXmlNode GetXmlNode( string assetBundleModelName ) {
		lock(LOCK) {
			BXmlNode node = cache.Root.FindChild( string.Format( "/{0}/{1}/{2}[text()='{3}']", ROOT_NODE, ASSET_NODE, NAME_NODE, assetBundleModelName ) );
			if( node.IsNull ) {
				return BXmlNode.NullNode;
			}
			return node.LastChild;
		}
	}
	
	public static void Initialize() {
		lock(LOCK) {
			m_cachedRecords = new Dictionary<string, CacheRecord>();
			PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + "AssetBundleCache.xml";
			cache = new BXmlDocument();
			
			if( File.Exists( PATH ) ) {
				try {
					XmlDocument document = new XmlDocument();
					document.Load( PATH );
					cache.Load( document );
				}
				catch {
					XmlDocument blankDocument = new XmlDocument();
					blankDocument.LoadXml( BASE_XML );
					cache.Load( blankDocument );
					dirty = true;
				}
			}
			else {
				XmlDocument blankDocument = new XmlDocument();
				blankDocument.LoadXml( BASE_XML );
				cache.Load( blankDocument );
				dirty = true;
			}
			LoadCacheRecords();
		}
	}

	public static void Invalidate( AssetBundleModel assetBundleModel ) {
		Invalidate( assetBundleModel.Name );
	}
	
	public static void Invalidate( string assetBundleModelName ) {
		lock(LOCK) {
			// Removing an unknown name does nothing and leaves dirty unchanged.
			if( m_cachedRecords.ContainsKey( assetBundleModelName ) ) {
				m_cachedRecords.Remove( assetBundleModelName );
				dirty = true;
			}
		}
	}
	
	public static bool IsDownloaded( AssetBundleModel assetBundleModel ) {
		lock(LOCK) {
			CacheRecord record;
			if( !m_cachedRecords.TryGetValue( assetBundleModel.Name, out record ) ) {
				return false;
			}
			// A known record counts as downloaded when its stored length string equals the
			// model's, or whenever GlobalVars.depressUserGlobal is false.
			return record.FileLength == assetBundleModel.FileLength || !GlobalVars.depressUserGlobal;
		}
	}
	
	public static bool IsFormatUpToDate( AssetBundleModel assetBundleModel ) {
		lock(LOCK) {
			CacheRecord record;
			if( !m_cachedRecords.TryGetValue( assetBundleModel.Name, out record ) ) {
				return false;
			}
			// Records read from disk get checksums of "0", so for them only Name, Path and
			// FileLength can fail these checks.
			if( string.IsNullOrEmpty( record.Name ) ) {
				return false;
			}
			if( string.IsNullOrEmpty( record.Path ) ) {
				return false;
			}
			if( string.IsNullOrEmpty( record.DecompressedChecksum ) ) {
				return false;
			}
			if( string.IsNullOrEmpty( record.ContentChecksum ) ) {
				return false;
			}
			if( string.IsNullOrEmpty( record.FileLength ) ) {
				return false;
			}
			return true;
		}
	}

	private static void LoadCacheRecords() {
		lock(LOCK) {
			m_cachedRecords = new Dictionary<string, CacheRecord>();
			
			BXmlNode assetsNode = cache.Root;
			if( assetsNode.IsValid && assetsNode.HasChildren ) {
				foreach( BXmlNode node in assetsNode.Children ) {
					BXmlNode pathNode = node.FindChild( PATH_NODE );
					BXmlNode nameNode = node.FindChild( NAME_NODE );
					BXmlNode decompressedChecksNode = node.FindChild( DECOMPRESSED_CHECKSUM_NODE );
					BXmlNode contentChecksumNode = node.FindChild( CONTENT_CHECKSUM_NODE );
					BXmlNode fileLength = node.FindChild( "FileLength" );
					

					// Entries that lack Path, FileLength or Name are skipped, and a repeated name
					// overwrites the earlier record.
					if( pathNode.IsValid && fileLength.IsValid && nameNode.IsValid ) {
						string checkSumstring = string.Empty;		// no use of the checksum
						checkSumstring = "0";
						// Each value is read as the name of the element's first child, which
						// matches how Save appends values with AppendChild(value, true).
						CacheRecord record = new CacheRecord {
							Name = nameNode.FirstChild.Name,
							Path = pathNode.FirstChild.Name,
							DecompressedChecksum = checkSumstring,
							ContentChecksum = checkSumstring,
							FileLength = fileLength.FirstChild.Name
						};

						m_cachedRecords[record.Name] = record;
					}
				}
			}
		}
	}
	
	public static void Save() {
		lock(LOCK) {
			if( dirty ) {
				try {
					BXmlDocument document = new BXmlDocument();
					document.Reset( ROOT_NODE );
					// Capacity grows with the record count, e.g. 4 records request 46.
					document.EnsureCapacity( 9 * m_cachedRecords.Count + 10 , 10 );
					
					foreach( CacheRecord record in m_cachedRecords.Values ) {
						BXmlNode assetNode = document.Root.AppendChild( ASSET_NODE, false );
						assetNode.AppendChild( PATH_NODE, false ).AppendChild( record.Path, true );
						assetNode.AppendChild( NAME_NODE, false ).AppendChild( record.Name, true );
						assetNode.AppendChild( DECOMPRESSED_CHECKSUM_NODE, false ).AppendChild( record.DecompressedChecksum, true );
						assetNode.AppendChild( CONTENT_CHECKSUM_NODE, false ).AppendChild( record.ContentChecksum, true );
						assetNode.AppendChild( "FileLength", false ).AppendChild( record.FileLength, true);
					}
					// FileMode.Create truncates any existing file, so the saved XML holds only the
					// current table.
					using( FileStream stream = new FileStream( PATH, FileMode.Create, FileAccess.ReadWrite ) ) {
						XmlDocument xml = new XmlDocument();
						document.Save( xml );
						xml.Save( stream );
					}
				}
				catch( Exception exception ) {
					DBG.Log( "Couldn't save asset bundle cache!\n" + exception.ToString(), DBG.LogSeverity.ERROR, DBG.Category.System );
				}
			}
			// This is cleared even when the write failed, so a failed save is not retried until
			// another change sets it again.
			dirty = false;
		}
	}

	/// <summary>
	/// check whether the assetbundle cache file exists
	/// </summary>
	static public bool ExistsAssetbundleCache()
	{
		// Recomputes PATH the same way Initialize does, without taking the lock.
		PATH = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_DEVICE_COMPRESSION_PATH + "AssetBundleCache.xml";
		return File.Exists( PATH );
	}
	
	public static void Validate( AssetBundleModel assetBundleModel ) {
		lock(LOCK) {
			CacheRecord cachedRecord = new CacheRecord {
				Name = assetBundleModel.Name, 
				Path = assetBundleModel.Path, 
				DecompressedChecksum = assetBundleModel.DecompressedChecksum, 
				ContentChecksum = assetBundleModel.ContentChecksum
			};
			// The stored length comes from the file on disk when it exists and from the model
			// otherwise, so IsDownloaded later compares against the real size.
			FileInfo fileInfo = new FileInfo( assetBundleModel.LocalPath );
			if (fileInfo.Exists) {
				cachedRecord.FileLength = fileInfo.Length.ToString();
			}else
			{
				cachedRecord.FileLength = assetBundleModel.FileLength;
			}

			m_cachedRecords[cachedRecord.Name] = cachedRecord;
			dirty = true;
		}
	}
}
