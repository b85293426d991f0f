using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's account on the publisher's account server (used when PackageConfig.openSDK is
/// on): the saved credentials, the account id and token the game login sends, and the VIP level.
/// </summary>
public class AccountManager : Singleton<AccountManager>
{
    const string KEY_UNAME = "account_uname";
    const string KEY_PASSWORD = "account_password";

    public string PritetroID = string.Empty;
    public string Token = string.Empty;
    public string VipLevel;
    public string ChargeNum;

    public void SaveAccountInfo(string uname, string password)
    {
        PlayerPrefs.SetString(KEY_UNAME, uname);
        PlayerPrefs.SetString(KEY_PASSWORD, password);
        PlayerPrefs.Save();
    }

    public void ClearAccountInfo()
    {
        PlayerPrefs.DeleteKey(KEY_UNAME);
        PlayerPrefs.DeleteKey(KEY_PASSWORD);
        PlayerPrefs.Save();
        PritetroID = string.Empty;
        Token = string.Empty;
    }

    /// <summary>
    /// Signs in to the account server (registering a quick account the first time) so the game
    /// login can carry the account id and token, then runs onReady whatever the outcome. Without
    /// openSDK it runs onReady at once.
    /// </summary>
    public void SingleLogin(Action onReady)
    {
        if (!PackageConfig.instance.openSDK)
        {
            onReady();
            return;
        }
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(KEY_UNAME, string.Empty)))
        {
            SignIn(onReady);
            return;
        }
        Main.GetInstance().GetServer().AccountServerQuickReg(delegate(bool success, Dictionary<string, object> content)
        {
            if (success)
            {
                SaveAccountInfo(content["uname"].ToString(), content["password"].ToString());
            }
            SignIn(onReady);
        });
    }

    void SignIn(Action onReady)
    {
        string uname = PlayerPrefs.GetString(KEY_UNAME, string.Empty);
        string password = PlayerPrefs.GetString(KEY_PASSWORD, string.Empty);
        if (string.IsNullOrEmpty(uname))
        {
            onReady();
            return;
        }
        Main.GetInstance().GetServer().AccountServerAldeniaLogin(uname, password, delegate(bool success, Dictionary<string, object> content)
        {
            if (success)
            {
                PritetroID = content["userid"].ToString();
                Token = content["token"].ToString();
            }
            onReady();
        });
    }

    public void RefreshVipLevelInfo()
    {
        Main.GetInstance().GetServer().doGetUserVipLevel(delegate(Dictionary<string, object> data)
        {
            object value;
            VipLevel = data.TryGetValue("vipLevel", out value) && value != null ? value.ToString() : null;
            ChargeNum = data.TryGetValue("chargeNum", out value) && value != null ? value.ToString() : null;
        });
    }
}
