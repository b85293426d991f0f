/*
 * Keeps the active language and an in-memory table that maps integer IDs to localized strings,
 * filled from that language's CSV file. SetLanguage must run before Load, because Load builds the
 * file path from the stored language; SetLanguage also picks the culture used for formatting and
 * resets the forbidden-keys control. Both language-change paths save the choice to the local
 * profile, call SetLanguage, reload the pre-config localization, run Load and then soft-reset the
 * game. Get reads only from the table, so lookups made before any Load return empty strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class LocMgr
{
    /// <summary>
    /// Folder name passed to IOUtil.GetLocalFilePath, and also used as a path segment when reading
    /// from the project output tree.
    /// </summary>
    public const string LOCALIZATION_GAME_LOCATION = "Loc";
    public const string ID_SUFFIX = "ID";

    private const int MIN_COLUMNS = 2;
    private const int MAX_COLUMNS = 4;
    /// <summary>
    /// Static, so the ID-prefix setting applies to every Get call; Load reads it again from the
    /// profile each time it runs.
    /// </summary>
    private static bool WITH_ID = false;

    private static LocMgr m_instance;

    /// <summary>
    /// Localized text keyed by numeric ID. Each Load clears and refills it, and entries from
    /// earlier CSV lines are the targets of reference lines further down.
    /// </summary>
    private Dictionary<int, string> m_locs;
    /// <summary>
    /// Language key such as "en-us". It is null until SetLanguage runs, and the key "default" makes
    /// Load skip reading any file.
    /// </summary>
    private string m_language;
    /// <summary>
    /// Maps each language key to its display name; built once in the constructor.
    /// </summary>
    private Dictionary<string, string> m_languages;
    /// <summary>
    /// Fixed order of selectable languages; its indices are the IDs taken by GetLanguageById and
    /// LoadNewLanguage.
    /// </summary>
    private List<string> m_languageKeys;
    /// <summary>
    /// Set to true only after a CSV has been read to the end. It is cleared before each language
    /// change reloads.
    /// </summary>
    private bool loaded;

    private CultureInfo cultureInfoV;
    
    public string Get(int locID)
    {
        return Get(string.Empty, locID);
    }
    
    private string Get(string text, int locID)
    {
        string localization;
        
        // With WITH_ID on, ID 12 mapped to "Play" returns "(12)Play". An ID missing from the table
        // returns an empty string in either mode.
        if (m_locs.TryGetValue(locID, out localization))
        {
            return (WITH_ID) ? "(" + locID + ")" + localization : localization;
        }

        return string.Empty;
    }
    
    public void ResetToDefault()
    {
        // Falls back to the build's configured language and saves it to the profile under the same
        // "language" key that LoadNewLanguage writes.
        string language = Main.GetInstance().buildVersion.Language;
        IOUtil.WriteValueToLocalProfile("language", language);

        SetLanguage(language);
        // Cleared after SetLanguage, so IsLoaded stays false unless the Load below reads a CSV
        // through to the end.
        loaded = false;
        PreConfigLocMgr.instance.Load(language);

        Analytics.Platform.UserEvent(TagEnum.change_language);
        Load(Main.GetInstance().buildVersion.LocWithID);
        // Runs after Load, so the table has already been refilled when the soft reset starts.
        Main.GetInstance().SoftReset(true);
    }
    
    //----------------------------------------------
    // Singleton
    //----------------------------------------------
	
    public static LocMgr instance
    {
        get
        {
            // Created lazily on first access; the private constructor leaves no language set.
            if (m_instance == null)
            {
                m_instance = new LocMgr();
            }
            
            return m_instance;
        }
    }

    /// <summary>
    /// Assigned only by SetLanguage; it stays null until that method first runs.
    /// </summary>
    public CultureInfo cultureInfo
    {
        get
        {
            return cultureInfoV;
        }
        private set
        {
            cultureInfoV = value;
        }
    }
    
    public CultureInfo GetCultureInfo()
    {
        // Resolves the culture from Language on every call, without the es-latm to es-MX mapping
        // that SetLanguage applies. A rejected name, or a null Language (ArgumentNullException
        // derives from ArgumentException), falls back to en-US.
        try
        {
            return CultureInfo.GetCultureInfo(Language);
        }
        catch(ArgumentException)
        {
            return CultureInfo.GetCultureInfo ("en-US");
        }
    }
    
    public string Language
    {
        get
        {
            return m_language;
        }
    }
    
    public string GetDeviceLanguage()
    {
        var language = Main.GetInstance().buildVersion.Language;

        // Starts from the build language and switches to "en-us" only when languages are unlocked
        // and the device reports English. Any other device language keeps the build language.
        if (GlobalVars.UnlockLanguages)
        {
            SystemLanguage deviceLanguage = Application.systemLanguage;

            if (deviceLanguage == SystemLanguage.English)
            {
                language = "en-us";
            }
        }

        return language;
    }

    public string GetLanguageDisplayName(string languageId)
    {
        // The dictionary indexer throws KeyNotFoundException for a key outside the constructor's
        // fixed list.
        return m_languages[languageId];
    }

    public string GetLanguageById(int id)
    {
        // Indexes the constructor's list, so 0 gives "en-us" and 4 gives "zh-cn"; an index out of
        // range throws.
        return m_languageKeys[id];
    }

    public ICollection Languages
    {
        get
        {
            // Returns the internal list itself, not a copy, typed as a non-generic collection.
            return m_languageKeys;
        }
    }

    public int GetLocVersion()
    {
        // Reads only the first line of the same CSV whose first line Load skips as a header, and
        // treats that line as an integer version.
        string locXMLLanguagePath = IOUtil.GetLocalFilePath(m_language + ".csv", LOCALIZATION_GAME_LOCATION);

        if (File.Exists(locXMLLanguagePath))
        {
            DBG.Log("Language csv found!");

            using (var reader = new System.IO.StreamReader(locXMLLanguagePath))
            {
                int version;
                var first = reader.ReadLine();
                // A missing file, an empty file, or a first line such as "v12" all end in a return
                // value of 0.
                if (first != null && int.TryParse(first, out version))
                {
                    return version;
                }
                else
                {
                    DBG.Log("Invalid loc version", DBG.LogSeverity.WARN, DBG.Category.Localization);
                }
            }
        }
        else
        {
            DBG.Log("Could not find localization file " + locXMLLanguagePath + ". Passing up 0 as loc version", DBG.LogSeverity.INFO, DBG.Category.Localization);
        }
        return 0;
    }
    
    //----------------------------------------------
    // Public Methods
    //----------------------------------------------
    
    private LocMgr()
    {
        m_locs = new Dictionary<int, string>();
        m_languages = new Dictionary<string, string>();
        // Display names come from each culture's NativeName. A key the lookup rejects with
        // ArgumentException uses the key itself as its display name.
        m_languageKeys = new List<string>(new string[] { "en-us", "ja-jp", "ko-kr", "zh-tw", "zh-cn", "ru-ru", "1337" });
        foreach (string language in m_languageKeys)
        {
            try
            {
                m_languages[language] = CultureInfo.GetCultureInfo(language).NativeName;
            }
            catch(ArgumentException)
            {
                m_languages[language] = language;
            }
        }
    }

    public static bool Is1337(string language)
    {
        return (language == "1337");
    }

    public static bool IsAsianLanguage(string language)
    {
        return (language == "ja-jp" || language == "ko-kr" || language == "zh-tw" || language == "zh-cn");
    }

    public static bool IsArabLanguage(string language)
    {
        // Matches "ar-" anywhere in the key, not only at the start.
        return (language.Contains("ar-"));
    }
    
    public bool IsLatinLanguage()
    {
        // Returns true for every key except these five, so "en-us", "1337" and Arabic keys all
        // count as Latin.
        return (m_language != "ko-kr" && m_language != "zh-tw" && m_language != "zh-cn" && m_language != "ja-jp" && m_language != "ru-ru");
    }
    
    public bool IsLoaded()
    {
        return loaded;
    }

    /// <summary>
    /// Returns false when the CSV is missing or a line has no comma. Returns true otherwise,
    /// including when the language is "default" and nothing is read. Entries parsed before a bad
    /// line stay in the table, while loaded stays false.
    /// </summary>
    public bool Load(bool defaultWithID)
    {
        using (new PrintProfileScope("LocMgr.Load"))
        {
            // bool.Parse accepts only "true" or "false" in any letter case, so the stored profile
            // value must be one of those; the caller's flag supplies the default.
            WITH_ID = bool.Parse(IOUtil.ReadValueFromLocalProfile("locWithID", defaultWithID.ToString()));

            // The table is cleared before the language check, so a "default" language or a missing
            // file leaves it empty.
            m_locs.Clear();

            if (m_language != "default")
            {
                string locCSVLanguagePath;
                // When readFromLocal is set, the CSV comes from the project output tree, grouped
                // by game channel and version. Otherwise it comes from IOUtil's local file path
                // under the Loc folder.
                if (!PackageConfig.instance.readFromLocal)
                {
                    locCSVLanguagePath = IOUtil.GetLocalFilePath(m_language + ".csv", LOCALIZATION_GAME_LOCATION);
                }
                else
                {
                    locCSVLanguagePath = IOUtil.ProjectOutPath + "dominations/" + PackageConfig.instance.gameChannel + "/" + GlobalVars.version + "/" + LOCALIZATION_GAME_LOCATION + "/" + instance.Language + ".csv";
                }

                if (!File.Exists(locCSVLanguagePath))
                {
                    DBG.Log("Could not find localization file " + locCSVLanguagePath + ". Will use in xml values.", DBG.LogSeverity.INFO, DBG.Category.Localization);
                    return false;
                }
                
                DBG.Log("Language csv found!");

                using (var streamReader = new StreamReader(locCSVLanguagePath, Encoding.UTF8))
                {
                    string line;
                    // We can now read the CSV line by line to get all our key value pairs
                    var index = 1;
                    
                    // read header
                    streamReader.ReadLine();
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        // Each data line has the form ID,text. A line with no comma stops the
                        // whole load and returns false.
                        if (line.IndexOf(',') < 0)
                        {
                            DBG.Log("Line " + index.ToString() + " is an invalid format!.", DBG.LogSeverity.ERROR, DBG.Category.Localization);
                            return false;
                        }

                        // Do it in 2 steps, 
                        string[] res = new string[]{string.Empty,string.Empty};
                        // Only the first comma splits the line, so 12,"Hi, there" gives the ID 12
                        // and the text "Hi, there" with its comma kept.
                        res[0] = line.Substring(0,line.IndexOf(','));
                        res[1] = line.Substring(line.IndexOf(',')+1,line.Length - line.IndexOf(',') - 1);
                        
                        if (res.Length > MAX_COLUMNS || res.Length < MIN_COLUMNS)
                        {
                            DBG.Log("Line " + index.ToString() + " is an invalid format!.", DBG.LogSeverity.ERROR, DBG.Category.Localization);
                            return false;
                        }
                        try
                        {
                            // A non-numeric ID throws FormatException, which the catch below
                            // handles: the line is skipped with a warning and loading continues.
                            int locID = int.Parse(res[0]);
                                    
                            string locText = res[1];
                            // A quoted empty text such as "" is shorter than 3 characters and is
                            // stored as empty; a short bare integer is still a reference.
                            int shortRefID;
                            if (locText.Length < 3 && !int.TryParse(locText, out shortRefID))
                            {
                                locText = string.Empty;
                                DBG.Log("Line " + index.ToString() + " is empty!.", DBG.LogSeverity.INFO, DBG.Category.Localization);
                            }
                            else
                            {
                                int refID = 0;
                                if (int.TryParse(locText, out refID))
                                {
                                    if (m_locs.ContainsKey(refID))
                                    {
                                        locText = m_locs[refID];
                                    }
                                    else
                                    {
                                        Debug.LogError(string.Format("引用ID{0}的语言ID{1}的引用值还没有在以前的文本中出现，请修正", locID, refID));
                                    }

                                }
                                else
                                {
                                    // Any other text is treated as quoted and loses its first and
                                    // last characters, so "Hello" becomes Hello. Those two
                                    // characters are removed whether or not they are quotes.
                                    locText = locText.Substring(1, locText.Length - 2);
                                }
                            }
                                
                            // Escape out our new line characters since they dont play nice with Numerical SN format
                            locText = locText.Replace("\\n", "\n");
                            locText = locText.Replace("\\\"", "\"");
                            locText = locText.Replace("\\u00A0", "\u00A0");
                            locText = locText.TrimStart();
                            locText = locText.TrimEnd();
                                
                            // Within the text, # marks off reference IDs. For example, #5# and #7#
                            // splits into "", "5", " and ", "7", "" and becomes text 5 + " and " +
                            // text 7. Empty pieces are skipped, any piece that parses as an
                            // integer is replaced, and a missing ID logs an error and adds
                            // nothing.
                            if (locText.Contains("#"))
                            {
                                var texts = locText.Split('#');
                                var multipleTexts = new StringBuilder();
                                for (int _i = 0; _i < texts.Length; _i++)
                                {
                                    if (!string.IsNullOrEmpty(texts[_i]))
                                    {
                                        var refID = 0;
                                        if (int.TryParse(texts[_i], out refID))
                                        {
                                            if (m_locs.ContainsKey(refID))
                                            {
                                                multipleTexts.Append(m_locs[refID]);
                                            }
                                            else
                                            {
                                                Debug.LogError(string.Format("{0} has the ID:{1} not definited before, please check.", locText, refID));
                                            }

                                        }
                                        else
                                        {
                                            multipleTexts.Append(texts[_i]);
                                        }

                                    }

                                }

                                // The indexer overwrites, so a repeated ID keeps the text from its
                                // last line.
                                m_locs[locID] = multipleTexts.ToString();
                            }
                            else
                            {
                                m_locs[locID] = locText;
                            }
                        }
                        catch(FormatException)
                        {
                            DBG.Log("Error on line " + index + " for language " + m_language,DBG.LogSeverity.WARN, DBG.Category.Localization);
                            continue;
                        }
                        index++;
                    }
                }

                // Reached only when the reader hits end of file; any early return leaves loaded
                // false.
                loaded = true;
            }
                
            return true;
        }
    }

    public void LoadNewLanguage(int languageId)
    {
        // Nothing changes until the player confirms the popup; the cancel branch has no callback.
        WinMgr.GetInstance().ShowOkCancelPopup(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("language_change_title"),
            Main.GetInstance().miscMessagesMgr.GetWithLoc("language_change_body"),
            delegate
            {
                // languageId indexes the fixed key list, the same way GetLanguageById does.
                string language = m_languageKeys[languageId];

                IOUtil.WriteValueToLocalProfile("language", language);

                SetLanguage(language);
                // Unlike ResetToDefault, this path also clears the map editor's layout name before
                // reloading.
                WinMgr.GetInstance().mapEditorWin.DeleteLayoutName();
                loaded = false;
                PreConfigLocMgr.instance.Load(language);

                Analytics.Platform.UserEvent(TagEnum.change_language);
                Load(Main.GetInstance().buildVersion.LocWithID);
                Main.GetInstance().SoftReset(true);
            }, null);
    }
    
    public void SetLanguage(string language)
    {
        // The Arabic-character flag follows the "ar-" substring test on the new key.
        PackageConfig.instance.useArabiaCharacters = IsArabLanguage(language);
        
        m_language = language;

        if (ForbiddenKey.KeysControl.IsInit())
        {
            ForbiddenKey.KeysControl.instance.Reset();
        }
        
        try
        {
            var lang = Language;
            // Only the culture lookup uses es-MX; m_language keeps "es-latm".
            if (lang.Equals("es-latm"))
            {
                lang = "es-MX";
            }
            
            cultureInfo = CultureInfo.GetCultureInfo(lang);
        }
        catch(ArgumentException)
        {
            // Any rejected name falls back to the en-US culture, and Language itself is left
            // unchanged.
            DBG.Log(String.Format("Culture info {0} not found, defaulting to english", Language),DBG.LogSeverity.WARN);
            cultureInfo = CultureInfo.GetCultureInfo ("en-US");
        }
    }
}
