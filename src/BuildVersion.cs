/*
 * Reads build settings from the XML text asset named version in Resources and holds them for the
 * game: branch, asset bundle branch, language, localization ID flag, bundle identifier, commit
 * string and four version numbers. Init first creates the four FuzzedInt fields with defaults,
 * then overwrites them from the attributes it finds, always through the shared bvCoefficients.
 * DisplayVersionString and MasterVersionString combine this file's build number and revision with
 * the major and minor of DataVersion, which keeps its own copy in a local data file. Init also
 * raises the ship, automated and build info flags in GlobalVars.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Runtime.InteropServices;

public class BuildVersion : MonoBehaviour 
{
	/// <summary>
	/// Init matches the branch attribute against these member names with Enum.Parse. Renaming a
	/// member stops a version file that uses the old name from loading its branch. Inserting a
	/// member shifts the numeric values in the trailing comments of every member after it.
	/// </summary>
	public enum BuildBranch
	{
		None,
		Dev,        //1
		QA,         //2
		QAADK,      //3
		QAPROD,     //4
		Automation, //5
		Art,        //6
		Art2,       //7
		Live,       //8
		LiveADK,    //9
		Stage,      //10
		ThirtyThirty,//11
		FFBETA,     //12
		VTrinh,     //13
		Internal,   //14
        FFHOTFIX,    //15
        TagDev,   //16
        TagNewDev,   //17
        AndyDev, //18
        ScottDev, //19
        VinhDev, // 20
        Alex,    //21
        TELRILIO,     //22
        		
		//QA1
		QA1,        //23
		QA1ADK,     //24

		//QA2
		QA2,        //25
		QA2ADK,     //26

		One0One,   //27
		OneOne,    //28
		OneTwo,    //29
		OneThree,  //30
		OneFour,   //31
		OneFive,   //32
		TwoZero,   //33
		
		TwoTwo,    //34
		TwoFive,   //35
		TwoEight,  //36
		ThreeZero, //37
        SteveDev,   //38
        DamonDev,   //39
        ZackDev,    //40
        WallaceDev, //41
        JudahDev,   //42

        KorBuild,    //43
        KoreaNation,  //44

        OneFiveAsia, //45

        TwoTwoAsia, //46
        TwoTwoAsiaADK, //47

        TwoFiveAsia, //48
        TwoFiveAsiaADK, //49
        
        LiveAsia, //50
        LiveADKAsia, //51

        MultibaseLayout, //52

        WorldWar, //53
        WorldWarAsia, //54
        WorldWarAsiaADK, //55

        EventSys, //56

        ThreeOne,  //57
        ThreeOneAsia, //58
        ThreeOneAsiaADK, //59

        ThreeFive, //60
        ThreeFiveAsia, //61
        ThreeFiveAsiaADK, //62

        Event_MakingFriends, //63
        Event_BigLoot, //64

        ThreeFiveUnityFive,  //65
	}

	private const int FAKE_RANDOM = 123456789;// <0  or  >50,000,000
	private const uint XOR1 = 1130015575u;
	private const uint XOR2 = 1925902934u;
	/// <summary>
	/// Shared by the four FuzzedInt fields of every instance and handed by ref to each Create, Get
	/// and Set call.
	/// </summary>
	public static FuzzingCoefficients bvCoefficients = new FuzzingCoefficients() {random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2};

	private FuzzedInt m_buildVersion;
	private FuzzedInt m_buildRev;
	private FuzzedInt m_versionMajor;
	private FuzzedInt m_versionMinor;
	private string m_bucket;
	private string m_bundleId;
    private string m_language;
    private string m_commitVer;
    private bool m_locWithID;
	
    /// <summary>
    /// Starts the string fields as empty so their getters return empty strings, not null, when Init
    /// has not reached them. m_assetBundlesBranch gets no such default.
    /// </summary>
    public BuildVersion()
    {
        m_bucket = string.Empty;
        m_bundleId = string.Empty;
        m_language = string.Empty;
        m_commitVer = string.Empty;
    }

    string m_assetBundlesBranch;
    public string AssetBundlesBranch
    {
        get
        {
            return m_assetBundlesBranch;
        }
        set
        {
            m_assetBundlesBranch = value;
        }
    }

    BuildBranch m_branch;
    public BuildBranch Branch
    {
        get
        {
            return m_branch;
        }
        set
        {
            m_branch = value;
        }
    }

    public string Bucket
	{
		get
		{
			return m_bucket;
		}
	}

	public int BuildRev 
	{
		get
		{
			return m_buildRev.Get(ref bvCoefficients);
		}
		set
		{
			m_buildRev.Set(ref bvCoefficients, value);
		}
	}
	
	public int BuildVersionNum
	{
		get
		{
			return m_buildVersion.Get(ref bvCoefficients);
		}
		set
		{
			m_buildVersion.Set(ref bvCoefficients, value);
		}
	}

	public string BundleId
	{
		get
		{
            if (m_bundleId == null)
            {
                return string.Empty;
            }

			return m_bundleId;
		}
	}

    public string DisplayVersionString
    {
        get
        {
            // Major and minor come from the DataVersion singleton, which GetInstance creates on
            // demand, so they are the local data file's numbers once DataVersion.Init has run. The
            // build number and revision come from this object in both branches. Example: build 5,
            // rev 3, data major 350 and data minor 1 give 5.3.350.1.
            DataVersion dv = DataVersion.GetInstance();
            if (dv != null)
            {
                return string.Format("{0}.{1}.{2}.{3}", BuildVersionNum, BuildRev, dv.VersionMajor, dv.VersionMinor);
            }
            else
            {
                return string.Format("{0}.{1}.{2}.{3}", BuildVersionNum, BuildRev, VersionMajor, VersionMinor);
            }
        }
    }

    /// <summary>
    /// Language read from the version data, used to determine localization files during loading.
    /// </summary>
    public string Language
    {
        get
        {
            return m_language;
        }
    }

    /// <summary>
    /// If true, localization data will include the ID numbers at the front of each line
    /// </summary>
    public bool LocWithID
    {
        get
        {
            return m_locWithID;
        }
    }

	public string MasterVersionString
	{
		get
		{
            DataVersion dv = DataVersion.GetInstance();
            if (dv != null)
            {
                object[] parameters;
                parameters = new object[] {BuildVersionNum, BuildRev,dv.VersionMajor, dv.VersionMinor , m_commitVer};
                // D2 and D3 pad with zeros to at least two and three digits. For example, build 5,
                // rev 3, major 350, minor 1 and commit abc give 05-03-350-001_abc. An unset commit
                // leaves the string ending in an underscore.
                return string.Format("{0:D2}-{1:D2}-{2:D3}-{3:D3}_{4}", parameters);
            }
            else
            {
                object[] parameters;
                parameters = new object[] {
                    BuildVersionNum,
                    BuildRev,
                    VersionMajor,
                    VersionMinor,
                    m_commitVer};
                return string.Format("{0:D2}-{1:D2}-{2:D3}-{3:D3}_{4}", parameters);
            }
		}
	}
	
	/// <summary>
	/// Splits an int into three groups of decimal digits: millions, thousands and the last three
	/// digits. Example: 1002003 gives 1, 2 and 3, so 1.2.3. The default major of 350 gives 0.0.350.
	/// </summary>
	private string GetVersionString(int version)
	{
		int subMinor = version / 1000000;
		int subMajor = (version - subMinor * 1000000)/1000;
		int revision = version - subMinor * 1000000 - subMajor * 1000;
		
		return string.Format("{0}.{1}.{2}",subMinor,subMajor,revision);
	}
	
	/// <summary>
	/// Uses this object's VersionMajor only, not the DataVersion value, so the default yields
	/// v0.0.350.
	/// </summary>
	public string GetVersion()
	{
		return "v" + GetVersionString(VersionMajor);
	}

	public int VersionMajor
	{
		get
		{
			return m_versionMajor.Get(ref bvCoefficients);
		}
		set
		{
			m_versionMajor.Set(ref bvCoefficients, value);
		}
	}

	public int VersionMinor
	{
		get
		{
			return m_versionMinor.Get(ref bvCoefficients);
		}
		set
		{
			m_versionMinor.Set(ref bvCoefficients, value);
		}
	}
	
	public void Init()
	{
		// Any exception ends Init early. Examples are a branch name Enum.Parse does not know, bad
		// XML, or a locWithID that is not true or false. The message is logged, and every later
		// setting keeps the value it had, so an unknown branch leaves Branch at None.
		try
        {
            // The fuzzed fields must exist before the setters below run, and before any step that
            // can throw. These are the defaults used when an attribute is absent: build 0, rev 0,
            // major 350, minor 1.
            m_buildVersion = FuzzedInt.Create(ref bvCoefficients, 0);
            m_buildRev = FuzzedInt.Create(ref bvCoefficients, 0);
            m_versionMajor = FuzzedInt.Create(ref bvCoefficients, 350);
            m_versionMinor = FuzzedInt.Create(ref bvCoefficients, 1);

			XmlDocument doc = new XmlDocument();

            string localPath = "version";
            TextAsset localTextAsset = (TextAsset)Resources.Load(localPath);
            if (localTextAsset != null)
            {
                doc.LoadXml(localTextAsset.text);
            }
            XmlElement docEle = null;
            docEle = doc.DocumentElement;
            // When the asset is missing, the document stays empty and a ROOT element is created.
            // Every attribute check below then fails, and each setting takes its default: branch
            // Dev, asset bundle branch Dev, language en-us, locWithID false.
            if(docEle == null)
            {
                docEle = doc.CreateElement("ROOT");
                doc.AppendChild(docEle);
            }

            if (docEle.HasAttribute("branch"))
            {
                string strBranch = docEle.GetAttribute("branch");
                Branch = (BuildBranch)Enum.Parse(typeof(BuildBranch), strBranch);
            }
            else
            {
                Branch = BuildBranch.Dev;
            }

            if (docEle.HasAttribute("assetBundlesBranch"))
            {
                AssetBundlesBranch = docEle.GetAttribute("assetBundlesBranch");
            }
            else
            {
                AssetBundlesBranch = BuildBranch.Dev.ToString();
            }

            if (docEle.HasAttribute("language"))
            {
                m_language = docEle.GetAttribute("language");
            }
            else
            {
                m_language = "en-us";
            }

            if (docEle.HasAttribute("locWithID"))
            {
                m_locWithID = bool.Parse(docEle.GetAttribute("locWithID"));
            }
            else
            {
                m_locWithID = false;
            }


            string strMonth = docEle.GetAttribute("BuildMonth"); //MM
            string strDay = docEle.GetAttribute("BuildDay"); //dd
            string strYear = docEle.GetAttribute("BuildYear"); //yyyy
            string strHour = docEle.GetAttribute("BuildHour");
            string strMinute = docEle.GetAttribute("BuildMinute");
            string strSecond = docEle.GetAttribute("BuildSecond");

            int month = 0;
            int day = 0;
            int year = 0;
            int hour = 0;
            int minute = 0;
            int second = 0;

            int.TryParse(strMonth, out month);
            int.TryParse(strDay, out day);
            int.TryParse(strYear, out year);
            int.TryParse(strHour, out hour);
            int.TryParse(strMinute, out minute);
            int.TryParse(strSecond, out second);

            if (docEle.HasAttribute("CommitVersion"))
            {
                m_commitVer = docEle.GetAttribute("CommitVersion");
            }
            
            // Only the exact text True sets these flags, and nothing here clears them, so a
            // missing or different value leaves whatever GlobalVars already held.
            if(docEle.HasAttribute("ShipBuild") && docEle.GetAttribute("ShipBuild") == "True")
            {
                GlobalVars.isShipBuild = true;
            }
            if(docEle.HasAttribute("automatedBuild") && docEle.GetAttribute("automatedBuild") == "True")
            {
                GlobalVars.isAutomatedBuild = true;
            }

            if (docEle.HasAttribute("showBuildInfo") && docEle.GetAttribute("showBuildInfo") == "True")
            {
                GlobalVars.showBuildInfo = true;
            }

            // A present but non-numeric attribute makes TryParse output 0, which then replaces the
            // default. An absent attribute keeps the default set at the top of Init.
            if (docEle.HasAttribute("BuildVersion"))
            {
                int temp;
                int.TryParse(docEle.GetAttribute("BuildVersion"), out temp);
                BuildVersionNum = temp;
            }
            if (docEle.HasAttribute("BuildRev"))
            {
                int temp;
                int.TryParse(docEle.GetAttribute("BuildRev"), out temp);
                BuildRev = temp;
            }
            if (docEle.HasAttribute("BuildMinor"))
            {
                int temp;
                int.TryParse(docEle.GetAttribute("BuildMinor"), out temp);
                VersionMinor = temp;
            }
            if(docEle.HasAttribute("BuildMajor"))
            {
                int temp;
                int.TryParse(docEle.GetAttribute("BuildMajor"), out temp);
                VersionMajor = temp;
            }
            if(docEle.HasAttribute("BundleIdentifier"))
            {
                m_bundleId = docEle.GetAttribute("BundleIdentifier");
            }
        }
        catch (Exception e)
        {
            Debug.Log("Exception caught in version init: " + e.Message);
        }
	}
}
