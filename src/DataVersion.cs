/*
 * Keeps a data version (major, minor and a version number) in data_version.xml under the local
 * Version folder, held in memory as FuzzedInt values behind a lazily created singleton. Init
 * either creates the file from the build's major and minor with version 0, or reads the three
 * attributes back from an existing file. Only the Version setter writes to disk. It does so by
 * calling Save, which reloads the file if present and rewrites all three attributes from the
 * current values.
 */
using System.Linq;
using System.Xml.XPath;
using UnityEngine;
using System;
using System.Xml;
using System.IO;

public class DataVersion
{
	private const int FAKE_RANDOM = 123456789;// <0  or  >50,000,000
	private const uint XOR1 = 883935735u;
	private const uint XOR2 = 4224036817u;
	public static FuzzingCoefficients dvCoefficients = new FuzzingCoefficients() {random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2};

	private DataVersion()
	{
	}

	public static DataVersion GetInstance()
	{
		if(m_instance == null)
		{
			m_instance = new DataVersion();
		}

		return m_instance;
	}

	/// <summary>
	/// The data version is kept in a local file that will always be accessible.
	/// </summary>
	public void Init()
	{
        XmlDocument doc = new XmlDocument();
        string filename = IOUtil.GetLocalFilePath("data_version.xml", "Version");
		DBG.Log("Trying to load data version file from " + filename);

        // Created at 0 before either branch assigns. On the first-run path the Version field keeps
        // this 0, and that 0 is written to the file.
        m_versionMajor = FuzzedInt.Create(ref dvCoefficients, 0);
        m_versionMinor = FuzzedInt.Create(ref dvCoefficients, 0);
        m_version = FuzzedInt.Create(ref dvCoefficients, 0);
        
        XmlElement docEle = null;
		if(!File.Exists(filename))
		{
			// Create the data version file for this new version
            BuildVersion bv = Main.GetInstance().buildVersion;

            docEle = doc.CreateElement("ROOT");
            doc.AppendChild(docEle);

            // On first run the data numbers copy whatever buildVersion holds at this moment; with
            // BuildVersion's defaults that is 350 and 1.
            VersionMajor = bv.VersionMajor;
            VersionMinor = bv.VersionMinor;

            docEle.SetAttribute("DataMajor", VersionMajor.ToString());
            docEle.SetAttribute("DataMinor", VersionMinor.ToString());
            docEle.SetAttribute("DataVersion", Version.ToString());

            doc.Save(filename);
		}
		else
		{
            doc.Load(filename);
            docEle = doc.DocumentElement as XmlElement;

            string strKV = docEle.GetAttribute("DataMajor");
            int temp;
            // GetAttribute returns an empty string for an absent attribute, which TryParse turns
            // into 0.
            int.TryParse(strKV, out temp);
			VersionMajor = temp;

            string strVT = docEle.GetAttribute("DataMinor");
            int.TryParse(strVT, out temp);
			VersionMinor = temp;

            string strDV = docEle.GetAttribute("DataVersion");
            int.TryParse(strDV, out temp);
			// Major and minor are assigned first because the Save this setter triggers writes the
			// current values of all three properties back.
			Version = temp; // use setter to save file
		}
	}


    private void Save()
    {
        XmlDocument doc = new XmlDocument();
        string filename = IOUtil.GetLocalFilePath("data_version.xml", "Version");

        XmlElement docEle = null;
        if (File.Exists(filename))
        {
            doc.Load(filename);
            docEle = doc.DocumentElement as XmlElement;
        }
        else
        {
            docEle = doc.CreateElement("ROOT");

            doc.AppendChild(docEle);
        }

        docEle.SetAttribute("DataMajor", VersionMajor.ToString());
        docEle.SetAttribute("DataMinor", VersionMinor.ToString());
        docEle.SetAttribute("DataVersion", Version.ToString());

        doc.Save(filename);
    }

	/// <summary>
	/// Loc file to load at start; null loads the build's own localization.
	/// </summary>
	public string LanguageKey;

	private static DataVersion m_instance;

    private FuzzedInt m_versionMajor;
    public int VersionMajor
    {
        get
        {
            return m_versionMajor.Get(ref DataVersion.dvCoefficients);
        }
        set
        {
            m_versionMajor.Set(ref DataVersion.dvCoefficients, value);
        }
    }

    private FuzzedInt m_versionMinor;
    public int VersionMinor
    {
        get
        {
            return m_versionMinor.Get(ref DataVersion.dvCoefficients);
        }
        set
        {
            m_versionMinor.Set(ref DataVersion.dvCoefficients, value);
        }
    }

    private FuzzedInt m_version;
    public int Version
    {
        get
        {
            return m_version.Get(ref DataVersion.dvCoefficients);
        }
        set
        {
            // Each assignment rewrites the file, while the major and minor setters only change
            // memory. Their values reach disk only with a later Version assignment or Init's
            // first-run save.
            m_version.Set(ref DataVersion.dvCoefficients, value);
            Save();
        }
    }
}
