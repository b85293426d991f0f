/*
 * Looks up miscellaneous messages and switches languages by wrapping LocMgr and PreConfigLocMgr.
 * GetWithLoc reads Main.gameConfig.miscMessages once LocMgr is loaded. Before that, it falls back
 * to PreConfigLocMgr, which SetLanguage fills for the chosen language, so SetLanguage has to run
 * first for the fallback to find anything.
 */
using UnityEngine;

public class MiscMessageMgr
{
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate80 __Hitfix0_GetWithLoc;
    static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_ContainID;
    static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsLoadedLocMgr;
    static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_LoadLocMgr;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetLanguage;
    static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_LoadNewLanguage;
    public MiscMessageMgr()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
    public string GetWithLoc(string id)
    {
        if (__Hitfix0_GetWithLoc != null) { return __Hitfix0_GetWithLoc(this, id); }
        // Before LocMgr loads, only ids in the pre-config file resolve; any other id logs a
        // warning and returns null.
        if (!LocMgr.instance.IsLoaded())
        {
            string value;
            if (PreConfigLocMgr.instance.TryGetValue(id, out value))
            {
                return value;
            }
            DBG.Log("Trying to get misc message: " + id + " before it has been loaded. May need to add case to preConfigLocMgr.", DBG.LogSeverity.WARN, DBG.Category.Localization);
            return null;
        }
        if (Main.gameConfig == null)
        {
            return null;
        }
        // A missing id logs an error and returns the id itself, so callers get the key rather than
        // null.
        if (!Main.gameConfig.miscMessages.ContainsKey(id))
        {
            Debug.LogError("Not found id = " + id);
            return id;
        }
        string text = Main.gameConfig.miscMessages[id].GetText();
        // This one message always ends with a space, which is appended when the text lacks it.
        if (id.Equals("settings_win_player_id") && !text.EndsWith(" "))
        {
            return text + " ";
        }
        return text;
    }

    public bool ContainID(string id)
    {
        if (__Hitfix0_ContainID != null) { return __Hitfix0_ContainID(this, id); }
        // Reads Main.gameConfig without a null check, so it must already be set.
        return Main.gameConfig.miscMessages.ContainsKey(id);
    }

    public bool IsLoadedLocMgr()
    {
        if (__Hitfix0_IsLoadedLocMgr != null) { return __Hitfix0_IsLoadedLocMgr(this); }
        return LocMgr.instance.IsLoaded();
    }

    public void LoadLocMgr(bool defaultWithID)
    {
        if (__Hitfix0_LoadLocMgr != null) { __Hitfix0_LoadLocMgr(this, defaultWithID); return; }
        LocMgr.instance.Load(defaultWithID);
    }

    public void SetLanguage()
    {
        if (__Hitfix0_SetLanguage != null) { __Hitfix0_SetLanguage(this); return; }
        string deviceLanguage = LocMgr.instance.GetDeviceLanguage();
        // A language saved in the local profile wins, and the device language is the default.
        string language = IOUtil.ReadValueFromLocalProfile("language", deviceLanguage);
        LocMgr.instance.SetLanguage(language);
        PreConfigLocMgr.instance.Load(language);
    }

    public void LoadNewLanguage(int languageId)
    {
        if (__Hitfix0_LoadNewLanguage != null) { __Hitfix0_LoadNewLanguage(this, languageId); return; }
        string languageById = LocMgr.instance.GetLanguageById(languageId);
        // Reloads only when the id maps to a language other than the current one.
        if (LocMgr.instance.Language != languageById)
        {
            LocMgr.instance.LoadNewLanguage(languageId);
        }
    }
}
