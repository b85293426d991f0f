/*
 * Connects the game to the Helpshift support SDK, on Android and iOS only. Install sets the SDK up
 * with fixed credentials. ShowConversation and ShowFAQs open support screens and attach player
 * metadata that GetGameMetaData builds fresh on each call. SetUserIdentifier passes an identifier
 * straight to the SDK. On other platforms every public static method except GetGameMetaData does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Helpshift;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class HelpShiftManager : MonoBehaviour
{
    /// <summary>
    /// These three constants are used only by install, in this order: API key, domain, app ID.
    /// </summary>
    const string apiKey = "YOUR_HELPSHIFT_API_KEY";
    const string domainName = "gamestudio.helpshift.example";
    const string appId = "YOUR_HELPSHIFT_APP_ID";

    public void userRepliedToConversation(string newMessage)
    {
        if (newMessage.Equals("User accepted the solution"))
        {
        }

        return;
    }

    public static void Install()
    {
        // Editor and desktop builds skip the SDK entirely, so Install does nothing there.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HelpshiftSdk _a = HelpshiftSdk.getInstance();
            _a.install(apiKey, domainName, appId);
            // Delegates are registered right after install, on the same instance.
            _a.registerDelegates();
        }
    }

    public static void ShowConversation()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HelpshiftSdk _a = HelpshiftSdk.getInstance();
            // The metadata is rebuilt on every call, so it reflects the player's state when the
            // screen opens.
            var ms = GetGameMetaData();
            _a.showConversationWithMeta(ms);
        }
    }

    public static void ShowFAQs()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HelpshiftSdk _a = HelpshiftSdk.getInstance();
            var ms = GetGameMetaData();
            _a.showFAQsWithMeta(ms);
        }
    }

    /// <summary>
    /// Gathers account, SDK and player fields into one map. Each key is added once, since
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public static Dictionary<string, object> GetGameMetaData()
    {
        var tags = new List<string>();
        var ms = new Dictionary<string, object>();
        ms.Add("AldeniaID", AccountManager.Instance.PritetroID);
        ms.Add("AppID", SDK.Instance.getAppID());
        ms.Add("RoleName", Util.TotallyUnEscape(Main.GetInstance().pm.id.name));
        ms.Add("RoleId", Main.GetInstance().pm.id.id.ToString());
        ms.Add("RolePartyName", Main.GetInstance().pm.GetAllianceName());
        ms.Add("RolePartyId", Main.GetInstance().pm.GetClanId2().ToString());
        ms.Add("LtInstantAlias", PackageConfig.instance.serverType.ToString());
        ms.Add("AdjustId", SDK.Instance.getUuid());
        ms.Add("Nation", Tag.GetStringFromTag(Main.GetInstance().pm.GetNation()));
        ms.Add("Age", Main.GetInstance().pm.GetAge().ToString());
        ms.Add("CrownNum", Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS).ToString());

        // For example, VipLevel "3" gives "VIP Level" = "3", the charge count, and hs-tags
        // ["paid", "3"]. A null or empty level gives "VIP Level" = "No" and an empty hs-tags
        // array.
        string _s = AccountManager.Instance.VipLevel;
        if (!string.IsNullOrEmpty(_s))
        {
            ms.Add("VIP Level", _s);
            ms.Add("Charge Num", AccountManager.Instance.ChargeNum);

            // 标记为付费玩家
            tags.Add("paid");
            tags.Add(_s);
        }
        else
        {
            ms.Add("VIP Level", "No");
        }
        // The tags are stored as a string array under hs-tags, even when empty.
        ms.Add("hs-tags", tags.ToArray());

        // Writes the serialized map to the Unity log at error level before returning it.
        Debug.LogError(MiniJSON.Json.Serialize(ms));
        return ms;
    }

    public static void SetUserIdentifier(string identifier)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HelpshiftSdk _a = HelpshiftSdk.getInstance();
            // The identifier goes to the SDK unchanged, with no null check here.
            _a.setUserIdentifier(identifier);
        }
    }
}
