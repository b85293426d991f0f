/*
 * Static helpers for storage in the persistent data folder: an XML profile, log and history text,
 * and plain files. CreateOrLoadLocalProfile must run first, because every profile read and write
 * goes through the shared m_LocalProfile document and its root. Most writes save the file at once,
 * while reads that fill in a default change only the in-memory copy. Integers can be stored beside
 * keys, so a value that no longer matches its keys reads back as the default. CreateLogFile
 * reloads cached history and server-log text, which later calls append to and write back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

public class IOUtil
{
	/// <summary>
	/// Shared by every profile method; both stay null until CreateOrLoadLocalProfile runs, and
	/// CloseLocalProfile clears the root.
	/// </summary>
	private static XmlDocument m_LocalProfile;
	private static XmlElement m_LocalProfileRoot;
	/// <summary>
	/// CreateOrLoadLocalProfile compares this to decide whether to reload; it is null at start and
	/// empty after CloseLocalProfile.
	/// </summary>
	private static string m_LocalProfilePath;
	private static TextWriter m_LogWriter;
	private static TextWriter m_LogLoc;
	/// <summary>
	/// Holds the history text itself: CreateLogFile fills it from the cache file, WriteHistroy
	/// appends to it, and GetHistroy hands it out and empties it.
	/// </summary>
	private static string m_historyWriter;
	private static TextWriter m_logDelayWriter;
	private static string m_LogWriterName;
	private static bool m_IsLogOpen = false;
	/// <summary>
	/// Only CreateLogFile sets this, and nothing here clears it; it gates the history append, read
	/// and save.
	/// </summary>
	private static bool m_IsHistoryLogOpen = false;
	private static string m_logStringWriter = string.Empty;
	private static string s_persistentDataPath;
	private static string s_projectOutPath;

	public static string PersistentDataPath
	{
		get
		{
			// Rebuilt on every read: slashes become the platform separator and a trailing
			// separator is added, so callers can append a bare file name.
			return s_persistentDataPath = string.Concat(Application.persistentDataPath.Replace('/', Path.DirectorySeparatorChar), Path.DirectorySeparatorChar);
		}
	}

	public static string ProjectOutPath
	{
		get
		{
			if (s_projectOutPath == null)
			{
				// Lazily matches the shortest prefix before the first "Assets", e.g.
				// "C:/Game/Assets" gives "C:/Game/". With no "Assets" in the path, Groups[0].Value
				// is empty, and that empty string is cached.
				Regex reg = new Regex(@"^.*?(?=Assets)");
				Match match = reg.Match(Application.dataPath);
				string outputpath = match.Groups[0].Value;
				s_projectOutPath = outputpath;
			}
			return s_projectOutPath;
		}
	}

	/// <summary>
	/// Both are set by CreateLogFile under the HistoryLogsCache folder; logCachePath is set only
	/// when GlobalVars.sendLogInstantly is false.
	/// </summary>
	private static string historyCachePath;
	private static string logCachePath;

	/// <summary>
	/// Version and md5 of one file listed in the auto-login detect table.
	/// </summary>
	public class AutoLoginDetectItem
	{
		public int version;
		public string md5;
	}

	public const string FILE_NAME_AUTO_LOGIN_DETECT = "auto_login_detect.xml";
	public static Dictionary<string, AutoLoginDetectItem> dicAutoLoginDetect = new Dictionary<string, AutoLoginDetectItem>();

	/// <summary>
	/// Reads the root of an XML file kept in PersistentDataPath.
	/// </summary>
	public static XElement ReadXMLFile(string fileName)
	{
		return XElement.Load(PersistentDataPath + fileName);
	}

	/// <summary>
	/// Writes dicAutoLoginDetect back as the "item" elements (name, version, md5 text) it is read from.
	/// </summary>
	public static void SaveLocalAutoLoginDetect()
	{
		XElement root = new XElement("root");
		foreach (KeyValuePair<string, AutoLoginDetectItem> item in dicAutoLoginDetect)
		{
			// The md5 becomes the element's text. The whole file is replaced on each save, so
			// entries removed from the dictionary disappear from disk.
			root.Add(new XElement("item", new XAttribute("name", item.Key), new XAttribute("version", item.Value.version), item.Value.md5));
		}
		root.Save(PersistentDataPath + FILE_NAME_AUTO_LOGIN_DETECT);
	}

	/// <summary>
	/// Keeps the hardware address of the first network adapter that is not a loopback in the
	/// local profile under "mac".
	/// </summary>
	public static void SaveLocalMacAddress()
	{
		// The first non-loopback adapter in the order the OS reports them wins; if there is none,
		// nothing is written.
		foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
			{
				WriteValueToLocalProfile("mac", adapter.GetPhysicalAddress().ToString());
				return;
			}
		}
	}

	/// <summary>
	/// Encodes with a fresh rand and intv1 = rand ^ constant: the text becomes value ^ rand ^ v1,
	/// k1 = intv1 ^ value, k2 = intv1 ^ v1, and k3 = intv1 ^ a second constant. GetValueRange gets
	/// intv1 back from k3, then rand, v1 and value from the other keys, and the text must equal
	/// value ^ rand ^ v1 again. Only the low 32 bits are compared, so negative values and longs
	/// cast to int still round-trip.
	/// </summary>
	private static void CheckValueRange(int value, int v1, out int newval, out int key1, out int key2, out int key3)
	{
		int rand = 0;
		rand = UnityEngine.Random.Range(123456, 123456789);
		long intv1 = rand ^ 2741743028L;
		long l32value = value ^ rand ^ v1;
		key1 = (int)intv1 ^ value;
		key2 = (int)intv1 ^ v1;
		key3 = (int)(intv1 ^ 269488144L);
		newval = (int)l32value;
	}

	public static void CloseLocalProfile()
	{
		// The document is saved before the root and path are dropped, so switching profiles keeps
		// defaults that were only added in memory.
		if (m_LocalProfile != null)
		{
			m_LocalProfile.Save(m_LocalProfilePath);
		}
		m_LocalProfileRoot = null;
		m_LocalProfilePath = string.Empty;
	}

	public static void CloseLogFile()
	{
		// Both writers are closed together. The history text is emptied, but its open flag stays
		// set.
		if (m_IsLogOpen)
		{
			m_LogWriter.Flush();
			m_LogWriter.Close();
			m_LogLoc.Flush();
			m_LogLoc.Close();
		}
		m_IsLogOpen = false;
		if (m_IsHistoryLogOpen)
			m_historyWriter = string.Empty;
	}

	public static void CreateLogFile(string filename)
	{
		// The history cache is read with byte-order-mark detection; if the file is absent, the
		// current history text is kept.
		historyCachePath = GetLocalFilePath("cache", "HistoryLogsCache");
		if (File.Exists(historyCachePath))
		{
			StreamReader sr = new StreamReader(historyCachePath, true);
			m_historyWriter = sr.ReadToEnd();
			sr.Close();
		}
		m_IsHistoryLogOpen = true;
		// Only in delayed-send mode is the server-log cache path set and its saved text reloaded.
		if (!GlobalVars.sendLogInstantly)
		{
			logCachePath = GetLocalFilePath("serverLogCache", "HistoryLogsCache");
			if (File.Exists(logCachePath))
			{
				StreamReader sr2 = new StreamReader(logCachePath);
				m_logStringWriter = sr2.ReadToEnd();
				sr2.Close();
			}
		}
	}

	/// <summary>
	/// Hands over the whole history and empties it, so each piece of text is returned once; it
	/// returns an empty string before CreateLogFile has run.
	/// </summary>
	public static string GetHistroy()
	{
		using (new PrintProfileScope("GetHistroyLog"))
		{
			string htrReturn = string.Empty;
			if (m_IsHistoryLogOpen)
			{
				htrReturn = m_historyWriter;
				m_historyWriter = string.Empty;
			}
			return htrReturn;
		}
	}

	/// <summary>
	/// Returns the cached server-log text without clearing it; OpenLogCache is what empties it.
	/// </summary>
	public static string GetCacheLogAndClose()
	{
		using (new PrintProfileScope("GetCacheLog"))
		{
			return m_logStringWriter;
		}
	}

	public static void OpenLogCache(bool isOverWrite)
	{
		m_logStringWriter = string.Empty;
	}

	/// <summary>
	/// The length is counted in UTF-16 chars, not in bytes on disk.
	/// </summary>
	public static long GetCacheLogLength()
	{
		return m_logStringWriter.Length;
	}

	public static void CreateOrLoadLocalProfile(string profile_name)
	{
		// An existing profile is Profiles/Profile_<name>.xml. Asking again for the loaded profile
		// does nothing, so in-memory changes are kept rather than reloaded.
		string fn = IOUtil.GetLocalFilePath("Profile_" + profile_name + ".xml", "Profiles");
		if (m_LocalProfilePath == null || !m_LocalProfilePath.Equals(fn))
		{
			if (m_LocalProfileRoot != null)
			{
				CloseLocalProfile();
			}
			m_LocalProfilePath = fn;
			m_LocalProfile = new XmlDocument();
			bool profile_is_valid = false;
			if (File.Exists(m_LocalProfilePath))
			{
				// Only XmlException marks the file as corrupt; other load errors reach the caller.
				try
				{
					m_LocalProfile.Load(m_LocalProfilePath);
					m_LocalProfileRoot = m_LocalProfile.DocumentElement;
					profile_is_valid = true;
				}
				catch (System.Xml.XmlException e)
				{
					DBG.Log("Exception: " + profile_name + " : " + e.Message + ":" + e.StackTrace, DBG.LogSeverity.SEVERE);
				}
				// A corrupt file is logged in full, then deleted so that a fresh profile can take
				// its place; a failure in either step is only logged.
				if (!profile_is_valid)
				{
					// Try to print out the contents of the profile so that it may be inspected.
					try
					{
						DBG.Log("Corrupt profile text: " + File.ReadAllText(m_LocalProfilePath), DBG.LogSeverity.SEVERE);
					}
					catch (Exception e)
					{
						DBG.Log("Exception: " + e.Message + ":" + e.StackTrace, DBG.LogSeverity.SEVERE);
					}
					// Try to remove the file so we can create a new one.
					try
					{
						File.Delete(m_LocalProfilePath);
					}
					catch (Exception e)
					{
						DBG.Log("Exception: " + e.Message + ":" + e.StackTrace, DBG.LogSeverity.SEVERE);
					}
				}
			}
			if (!profile_is_valid)
			{
				// A fresh profile is a ROOT element with a profilename attribute, and it is saved
				// at once.
				m_LocalProfileRoot = m_LocalProfile.CreateElement("ROOT");
				m_LocalProfileRoot.SetAttribute("profilename", profile_name);
				m_LocalProfile.AppendChild(m_LocalProfileRoot);
				m_LocalProfile.Save(m_LocalProfilePath);
			}
		}
	}

	public static string GetLocalFilePath(string filename, string subdir)
	{
		// Parts are joined with '/'. The subfolder is created if absent, so writing to the
		// returned path won't fail for a missing folder.
		string path = Application.persistentDataPath + "/" + subdir + "/" + filename;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		return path;
	}

	public static string GetLocalFilePathString(string filename, string subdir)
	{
		return Application.persistentDataPath + "/" + subdir + "/" + filename;
	}

	/// <summary>
	/// key1 takes the high 16 bits of intv1 (rand ^ constant) and the low 16 bits of val ^ rand;
	/// key2 takes the other halves. For example, if val ^ rand is 0x00120034, key1's low half is
	/// 0x0034 and key2's high half is 0x0012.
	/// </summary>
	private static void GetSecurityKeysForValue(int val, out int key1, out int key2)
	{
		int rand = 0;
		rand = UnityEngine.Random.Range(123456, 123456789);
		long intv1 = rand ^ 3026929332L;
		long l32value = val ^ rand;
		key1 = (int)(intv1 & ((long)UInt16.MaxValue << 16)) | (int)(l32value & UInt16.MaxValue);
		key2 = (int)(l32value & ((long)UInt16.MaxValue << 16)) | (int)(intv1 & UInt16.MaxValue);
	}

	private static int GetValueFromSecurityKeys(int key1, int key2)
	{
		// Rebuilds intv1 from the swapped halves. The long mask drops key1's sign extension, and
		// XOR with the constant then yields rand.
		long intv1 = key1 & ((long)UInt16.MaxValue << 16) | (key2 & UInt16.MaxValue);
		long lkey1 = intv1 ^ 3026929332L;
		// The other halves give back val ^ rand, and XOR with rand leaves val.
		long lkey2 = (key2 & ((long)UInt16.MaxValue << 16) | (key1 & UInt16.MaxValue));
		int lval = (int)(lkey2 ^ lkey1);
		return lval;
	}

	/// <summary>
	/// calcVal is filled even when the check fails, so the bool must be checked first.
	/// </summary>
	private static bool GetValueRange(int retval, int foundK1, int foundK2, int foundK3, out int calcVal)
	{
		//获取该值的实际值
		long int32val = foundK3 ^ 269488144L;
		long randkey = int32val ^ 2741743028L;
		long int32key2 = foundK2 ^ int32val;
		calcVal = foundK1 ^ (int)int32val;
		//如果中间被修改了则作废
		int assumingVal = (int)(calcVal ^ randkey ^ int32key2);
		if (retval != assumingVal)
		{
			return false;
		}
		return true;
	}

	public static bool HasIntValueInLocalProfile(string key)
	{
		// Returns true only for the two-key form; an element that also has k3 counts as absent.
		XmlElement v = m_LocalProfileRoot[key];
		if (v == null || !v.HasAttribute("k1") || !v.HasAttribute("k2"))
		{
			return false;
		}
		if (v.HasAttribute("k3"))
		{
			return false;
		}
		return true;
	}

	public static bool ReadBoolFromLocalProfileRoot(string key, bool defVal)
	{
		bool bInLocalProfile;
		// A missing attribute comes back empty, which fails TryParse, so missing or unparsable
		// text returns defVal. The parse ignores case and reads the "True"/"False" written by
		// WriteBoolToLocalProfileRoot.
		string str = m_LocalProfileRoot.GetAttribute(key);
		bool isMute = defVal;
		if (bool.TryParse(str, out bInLocalProfile))
		{
			isMute = bInLocalProfile;
		}
		return isMute;
	}

	public static byte[] ReadFileBytes(string fullFilename)
	{
		return File.ReadAllBytes(fullFilename);
	}

	public static int ReadIntValueFromLocalProfile(string key, int default_value)
	{
		int val;
		int k1;
		int k2;
		XmlElement v = m_LocalProfileRoot[key];
		// A missing or incomplete element is replaced by the default, encoded but not saved; an
		// incomplete element is overwritten in place.
		if (v == null || !v.HasAttribute("k1") || !v.HasAttribute("k2"))
		{
			if (v == null)
			{
				v = m_LocalProfile.CreateElement(key);
				m_LocalProfileRoot.AppendChild(v);
			}
			int newk1;
			int newk2;
			GetSecurityKeysForValue(default_value, out newk1, out newk2);
			v.InnerText = default_value.ToString();
			v.SetAttribute("k1", newk1.ToString());
			v.SetAttribute("k2", newk2.ToString());
		}
		// Text that fails to parse leaves 0. The value is returned only if k1 and k2 rebuild
		// exactly that number.
		int.TryParse(v.InnerText, out val);
		int.TryParse(v.Attributes["k1"].Value, out k1);
		int.TryParse(v.Attributes["k2"].Value, out k2);
		if (GetValueFromSecurityKeys(k1, k2) != val)
		{
			return default_value;
		}
		return val;
	}

	public static int ReadIntValueFromLocalProfile2(string key, int v1, int default_value)
	{
		int val;
		int k1;
		int k2;
		int k3;
		XmlElement v = m_LocalProfileRoot[key];
		// All three keys are needed; otherwise default_value, encoded under v1, replaces the
		// element in memory without a save.
		if (v == null || !v.HasAttribute("k1") || !v.HasAttribute("k2") || !v.HasAttribute("k3"))
		{
			if (v == null)
			{
				v = m_LocalProfile.CreateElement(key);
				m_LocalProfileRoot.AppendChild(v);
			}
			int newk1;
			int newk2;
			int newk3;
			int newVal;
			CheckValueRange(default_value, v1, out newVal, out newk1, out newk2, out newk3);
			v.InnerText = newVal.ToString();
			v.SetAttribute("k1", newk1.ToString());
			v.SetAttribute("k2", newk2.ToString());
			v.SetAttribute("k3", newk3.ToString());
		}
		// The check takes v1 from k2 and the value from k1, so the caller's v1 only affects how a
		// default is encoded.
		int.TryParse(v.InnerText, out val);
		int.TryParse(v.Attributes["k1"].Value, out k1);
		int.TryParse(v.Attributes["k2"].Value, out k2);
		int.TryParse(v.Attributes["k3"].Value, out k3);
		int newval;
		if (!GetValueRange(val, k1, k2, k3, out newval))
		{
			return default_value;
		}
		return newval;
	}

	public static string ReadTextFile(string fullFilename)
	{
		TextReader tr = new StreamReader(fullFilename);
		string data = tr.ReadToEnd();//lgtm [cs/input-resource-leak]
		tr.Close();
		return data;
	}

	public static string ReadValueFromLocalProfile(string key, string default_value)
	{
		// A missing element gets default_value in memory only; it reaches disk on the next save or
		// CloseLocalProfile.
		XmlElement v = m_LocalProfileRoot[key];
		if (v == null)
		{
			v = m_LocalProfile.CreateElement(key);
			m_LocalProfileRoot.AppendChild(v);
			v.InnerText = default_value;
		}
		return v.InnerText;
	}

	public static string ReadValueFromLocalProfileRoot(string key, string default_value)
	{
		// An attribute on the root; a missing one is set to default_value without saving.
		if (m_LocalProfileRoot.HasAttribute(key))
		{
			return m_LocalProfileRoot.GetAttribute(key);
		}
		else
		{
			m_LocalProfileRoot.SetAttribute(key, default_value);
			return default_value;
		}
	}

	public static void WriteBoolToLocalProfileRoot(string key, bool val)
	{
		m_LocalProfileRoot.SetAttribute(key, val.ToString());
		m_LocalProfile.Save(m_LocalProfilePath);
	}

	public static void WriteIntValueToLocalProfile(string key, int val)
	{
		int k1;
		int k2;
		// New random keys are made on every write, while the text stays the plain value.
		GetSecurityKeysForValue(val, out k1, out k2);
		XmlElement v = m_LocalProfileRoot[key];
		if (v == null)
		{
			v = m_LocalProfile.CreateElement(key);
			m_LocalProfileRoot.AppendChild(v);
		}
		v.InnerText = val.ToString();
		v.SetAttribute("k1", k1.ToString());
		v.SetAttribute("k2", k2.ToString());
		m_LocalProfile.Save(m_LocalProfilePath);
	}

	public static void WriteIntValueToLocalProfile2(string key, int v1, int val)
	{
		int k1;
		int k2;
		int k3;
		int newval;
		// The text holds the encoded number, so read it back only through
		// ReadIntValueFromLocalProfile2.
		CheckValueRange(val, v1, out newval, out k1, out k2, out k3);
		XmlElement v = m_LocalProfileRoot[key];
		if (v == null)
		{
			v = m_LocalProfile.CreateElement(key);
			m_LocalProfileRoot.AppendChild(v);
		}
		v.InnerText = newval.ToString();
		v.SetAttribute("k1", k1.ToString());
		v.SetAttribute("k2", k2.ToString());
		v.SetAttribute("k3", k3.ToString());
		m_LocalProfile.Save(m_LocalProfilePath);
	}

	public static void WriteTextFile(string fullFilename, string contents)
	{
		// Overwrites the file; WriteLine appends a line break, which ReadTextFile then returns.
		TextWriter tw = new StreamWriter(fullFilename);
		tw.WriteLine(contents);
		tw.Close();//lgtm [cs/input-resource-leak]
	}

	public static void WriteToLogFile(string output)
	{
		// Output is dropped while no log file is open.
		if (m_IsLogOpen)
		{
			m_LogWriter.WriteLine(output);
		}
	}

	public static void WriteDBGLogToFile(string output)
	{
		if (m_IsLogOpen)
		{
			m_LogLoc.WriteLine(output);
		}
	}

	public static void WriteHistroy(string output)
	{
		if (m_IsHistoryLogOpen)
		{
			// Appended with no separator, so callers add their own line breaks.
			m_historyWriter += output;
		}
	}

	public static void SaveHistroyString()
	{
		if (m_IsHistoryLogOpen)
		{
			// historyCachePath is set here, because CreateLogFile sets it before setting the open
			// flag.
			StreamWriter wt = new StreamWriter(historyCachePath, false);
			wt.Write(m_historyWriter);
			wt.Flush();
			wt.Close();
		}
	}

	public static void writeServerLogToFile(string output)
	{
		// Appends in memory with no open check; SavelogString persists it.
		m_logStringWriter += output;
	}

	public static void SavelogString()
	{
		// logCachePath is assigned only by CreateLogFile in delayed-send mode, so this must come
		// after such a call.
		m_logDelayWriter = new StreamWriter(logCachePath, false);
		m_logDelayWriter.Write(m_logStringWriter);
		m_logDelayWriter.Flush();
		m_logDelayWriter.Close();
	}

	public static void WriteValueToDefaultProfile(string key, string val)
	{
		XmlDocument defaultProfile;
		string fnD = IOUtil.GetLocalFilePath("Profile_default.xml", "Profiles");
		// If the default profile is the loaded one, the shared document is edited so the two
		// copies stay in step. Otherwise the file is loaded separately, and load errors are not
		// caught.
		if (m_LocalProfilePath != null && m_LocalProfilePath.Equals(fnD))
		{
			defaultProfile = m_LocalProfile;
			Debug.Log("Already on default profile");
		}
		else
		{
			defaultProfile = new XmlDocument();
			if (File.Exists(fnD))
			{
				defaultProfile.Load(fnD);
				Debug.Log("Loading default profile");
			}
			else
			{
				DBG.Log("Profile_default does not exist.", DBG.LogSeverity.ERROR, DBG.Category.Player);
				Debug.Log("Default profile does not exist");
			}
		}
		// If the file is missing, the new document has no root, so a ROOT element is created first.
		if (defaultProfile.DocumentElement == null)
		{
			XmlElement root = defaultProfile.CreateElement("ROOT");
			root.SetAttribute("profilename", "default");
			defaultProfile.AppendChild(root);
		}
		XmlElement v = defaultProfile.DocumentElement[key];
		if (v == null)
		{
			v = defaultProfile.CreateElement(key);
			defaultProfile.DocumentElement.AppendChild(v);
		}
		v.InnerText = val;
		Debug.Log("Saving default profile");
		try
		{
			// Save errors are only logged, so the caller gets no sign of failure.
			defaultProfile.Save(fnD);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public static void WriteValueToLocalProfile(string key, string val)
	{
		// The whole file is saved on every call.
		XmlElement v = m_LocalProfileRoot[key];
		if (v == null)
		{
			v = m_LocalProfile.CreateElement(key);
			m_LocalProfileRoot.AppendChild(v);
		}
		v.InnerText = val;
		m_LocalProfile.Save(m_LocalProfilePath);
	}

	/// <summary>
	/// The setter changes only the flag; it opens or closes no writer.
	/// </summary>
	public static bool IsLogOpen
	{
		get { return m_IsLogOpen; }
		set { m_IsLogOpen = value; }
	}
}
