/*
 * Holds a small key-to-text table read from a two-column CSV resource, which lets strings resolve
 * before the main localization is loaded. Load parses the resource "Loc/pre-" plus the language,
 * line by line, into m_locs, and TryGetValue reads from that table. The instance is created lazily
 * on the first read of instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class PreConfigLocMgr
{
    private static PreConfigLocMgr m_instance;

    /// <summary>
    /// Never cleared, so loading a second language overlays the first, and later lines replace
    /// earlier keys.
    /// </summary>
    private Dictionary<string, string> m_locs;

    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_Load;
    static XLua.__Gen_Hotfix_Delegate1457 __Hitfix0_TryGetValue;
    private PreConfigLocMgr()
    {
        m_locs = new Dictionary<string, string>();
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    public void Load(string language)
    {
        if (__Hitfix0_Load != null) { __Hitfix0_Load(this, language); return; }
        TextAsset textAsset = (TextAsset)Resources.Load("Loc/pre-" + language);
        // A missing resource leaves the table unchanged, with nothing logged.
        if (!(textAsset != null) || !(textAsset.text != null))
        {
            return;
        }
        DBG.Log("Language pre config csv found!");
        string line;
        StringReader stringReader = new StringReader(textAsset.text);
        // Counts only non-empty lines, since blank lines skip the increment.
        int lineNumber = 1;
        while ((line = stringReader.ReadLine()) != null)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            // Splits on commas followed by an even number of quotes, meaning commas outside
            // quotes. For example, key,"a, b" gives key and "a, b".
            string[] parts = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
            if (parts.Length != 2)
            {
                DBG.Log("Line " + lineNumber + " is an invalid format!.", DBG.LogSeverity.ERROR, DBG.Category.Localization);
                // A malformed line stops the load, and the lines read before it stay in the table.
                return;
            }
            string key = parts[0];
            string value = parts[1];
            // Values shorter than three characters, such as "", count as empty. Longer values lose
            // their first and last characters, which are the quotes, so "Hi" becomes Hi.
            if (value.Length < 3)
            {
                value = string.Empty;
                DBG.Log("Line " + lineNumber + " is empty!.", DBG.LogSeverity.INFO, DBG.Category.Localization);
            }
            else
            {
                value = value.Substring(1, value.Length - 2);
            }
            value = value.Replace("\\n", "\n").Replace("\\u00A0", "\u00A0");
            // With an empty char array, TrimStart and TrimEnd strip whitespace.
            key = key.TrimStart(new char[0]).TrimEnd(new char[0]);
            value = value.TrimStart(new char[0]).TrimEnd(new char[0]);
            m_locs[key] = value;
            lineNumber++;
        }
        stringReader.Close();
    }

    public bool TryGetValue(string key, out string value)
    {
        if (__Hitfix0_TryGetValue != null) { return __Hitfix0_TryGetValue(this, key, out value); }
        return m_locs.TryGetValue(key, out value);
    }

    static XLua.__Gen_Hotfix_Delegate1458 __Hitfix0_get_instance;
    public static PreConfigLocMgr instance
    {
        get
        {
            if (__Hitfix0_get_instance != null) { return __Hitfix0_get_instance(); }
            if (m_instance == null)
            {
                m_instance = new PreConfigLocMgr();
            }
            return m_instance;
        }
    }
}
