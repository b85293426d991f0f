/*
 * Keeps a list of charge ids whose indices act as item ids, and runs purchases of those items.
 * Init must run first, because it creates the item list and the callback dictionary. PurchaseItem
 * checks the id and the guards, then stores the handlers. Non-cash purchases finish at once; cash
 * purchases go to the SDK, or succeed directly when the SDK is off. GiveBuyItemToPlayer later
 * reports the outcome and clears the in-flight flags. OnApplicationResume turns an interrupted
 * purchase into m_likelyPurchasing, which makes CanCurrentlyPurchase return false until
 * GiveBuyItemToPlayer clears it.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using BgAnalysis;

public class PurchaseMgr
{
    /// <summary>
    /// A charge id's position in this list is the item id that AddPurchasableItem returns; the list
    /// is null until Init runs.
    /// </summary>
    private List<string> m_ItemsAvailable;
    /// <summary>
    /// Set by OnApplicationResume when a purchase was in flight, and cleared by
    /// GiveBuyItemToPlayer.
    /// </summary>
    private bool m_likelyPurchasing;

    //附议此次支付是否结束
    private bool m_isInPurchase = false;
    //是否在特卖流程
    private bool m_isPurchasingSpecial = false;

    /// <summary>
    /// Stored by PurchaseItem and called by GiveBuyItemToPlayer when a purchase succeeds.
    /// </summary>
    private System.Action<string> m_purchaseSuccessFunc = null;
    private System.Action<bool> m_purchaseFailFunc = null;

    /// <summary>
    /// Keyed by store name and created in Init, so RegisterPurchaseCallback needs Init to have run.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, PurchaseCallback> m_defaultCompletionCallbacks = null;

    /// <summary>
    /// 重置支付状态
    /// </summary>
    public void ResetPurchaseState(bool state)
    {
        m_isInPurchase = false;
        Main.GetInstance().ReSetChargeData();
    }





    public int AddPurchasableItem(PurchaseItemInit item)
    {
        // check if we already have this item, and if we do, return the index already assigned.
        if (m_ItemsAvailable.Contains(item.chargeId))
        {
            // Duplicate charge ids reuse their first index, so ids stay stable: adding "a", "b",
            // "a" returns 0, 1, 0.
            return m_ItemsAvailable.IndexOf(item.chargeId);
        }

        m_ItemsAvailable.Add(item.chargeId);
        return (m_ItemsAvailable.Count - 1); // returns the id of this new item
    }

    public bool CanCurrentlyPurchase()
    {
        return !(m_likelyPurchasing);
    }

    public string GetItemStoreStringId(int id)
    {
        // An id of -1, or one at or past the list count, gives an empty string.
        if (id != -1 && id < m_ItemsAvailable.Count)
        {
            return m_ItemsAvailable[id];
        }

        return "";
    }

    public void GiveBuyItemToPlayer(string productId, bool sucess, string failReason = "")
    {
        // Both flags are cleared before the result is handled, so a new purchase can start whether
        // this one succeeded or failed.
        m_isInPurchase = false;
        m_likelyPurchasing = false;


        // A success with no stored handler or a null productId only clears the flags; a failure
        // shows the localized "pay_fail" message.
        if (sucess && m_purchaseSuccessFunc != null && productId != null)
        {
            m_purchaseSuccessFunc(productId);
            DBG.Log("支付成功,Give Buy Item To Player productId: " + productId, DBG.LogSeverity.WARN);
        }
        else if (!sucess)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("pay_fail"));
            DBG.Log("支付失败, productId: " + productId, DBG.LogSeverity.WARN);
        }
    }

    public void Init(System.Action onSuccess, System.Action onFail)
    {
        m_ItemsAvailable = new List<string>();
        m_isInPurchase = false;
        m_isPurchasingSpecial = false;
        Main.GetInstance().initPurchasingComplete = true;

        m_defaultCompletionCallbacks = new System.Collections.Generic.Dictionary<string, PurchaseCallback>();
    }

    public bool IsInPurchase()
    {
        bool result = false;
        return result;
    }

    public void OnApplicationResume()
    {
        if (Main.GetInstance().initPurchasingComplete)
        {
            bool wasInPurchase = m_isInPurchase;
            m_isInPurchase = false;
            m_isPurchasingSpecial = false;

            if (wasInPurchase)
                m_likelyPurchasing = true;
        }
    }

    public void PurchaseItem(TagEnum itemName, int id, int quantity, System.Action<string> success, System.Action<bool> failure,TagEnum costType = TagEnum.NULL)
    {
        // An id at or past the list count fails with false.
        if (id >= m_ItemsAvailable.Count)
        {
            DBG.Log("PURCH: Invalid id passed to PurchaseItem " + id, DBG.LogSeverity.ERROR, DBG.Category.IAP);
            failure(false);
            return;
        }
        // A purchase is refused while one is running, going by either the local flag or the
        // player's saved "Purchasing" state.
        if (m_isInPurchase || Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString())
        {
            failure(false);
            return;
        }
        string id2 = m_ItemsAvailable[id];
        SpecialDealConfig specialDealConfig = SpecialDealConfig.Get(id2);
        // The special-deal checks run only when the iPhone IAP switch is off.
        if (specialDealConfig != null && !PackageConfig.instance.iphoneIAPSwitch)
        {
            // A positive total for the deal's kill stat means the deal no longer applies, so the
            // purchase fails with true.
            if (specialDealConfig.killStat != TagEnum.NULL && Main.GetInstance().pm.GetTotalStat(specialDealConfig.killStat) > 0)
            {
                failure(true);
                return;
            }
            // Only one special deal may be in progress; in this class the flag is cleared only by
            // Init and OnApplicationResume.
            if (m_isPurchasingSpecial)
            {
                failure(true);
                return;
            }
            m_isPurchasingSpecial = true;
        }
        m_isInPurchase = true;
        m_purchaseSuccessFunc = success;
        m_purchaseFailFunc = failure;

        Debug.Log("good id: " + m_ItemsAvailable[id].ToString() + "  pay time: " + DateTime.Now.ToString() + "  pay playerId: " + Main.GetInstance().player.id.id.ToString());

        // A NULL cost type counts as cash.
        bool isCashPurchase = costType == TagEnum.CASH || costType == TagEnum.NULL;
        if (isCashPurchase==false)
        {
            // A non-cash purchase succeeds at once with the charge id, without calling the SDK.
            if (success != null)
                success.Invoke(m_ItemsAvailable[id]);
            m_isInPurchase = false;
        }
        else
        {
            DBG.Log("Send buy message to SDK  good id: " + m_ItemsAvailable[id].ToString() + "  pay time: " + DateTime.Now.ToString() + "  pay playerId: " + Main.GetInstance().player.id.id.ToString(), DBG.LogSeverity.WARN);
            DBG.ProcessSplunkBatch(false);
            if (PackageConfig.instance.openSDK)
            {
                // Start time, item, store tab and the "Purchasing" state are written to the player
                // before the SDK call. m_isInPurchase is cleared right after, so from then on the
                // saved state is what blocks repeat purchases at the guard above.
                Main.GetInstance().pm.SetSdkStartTime(Main.getTime().ToString());
                Main.GetInstance().pm.SetSendSdkQuest("true");
                Main.GetInstance().pm.SetCurrentPurchaseItem(itemName.ToString());
                Main.GetInstance().pm.SetSdkStoreTab(Main.GetInstance().pm.GetCurrentStoreTab());
                Main.GetInstance().pm.SetCurrentPurchaseState(PurchaseState.Purchasing.ToString());
                // Open market and crown windows are refreshed so they show the pending state.
                if (WinMgr.GetInstance().IsMarketOpen())
                {
                    WinMgr.GetInstance().marketWin.RefreshSlots();
                }
                if (WinMgr.GetInstance().purchaseCrownWin.gameObject.activeSelf)
                {
                    WinMgr.GetInstance().purchaseCrownWin.UpdateUI();
                }
                SingletonMono<SDK>.Instance.pay(m_ItemsAvailable[id]);
                m_isInPurchase = false;
            }
            else
            {
                // With the SDK turned off, the cash purchase succeeds directly.
                success(m_ItemsAvailable[id]);
                m_isInPurchase = false;
            }
        }
    }

    public void RegisterPurchaseCallback(string realStoreName, System.Action<string> OnPurchaseSuccess, System.Action<bool> OnPurchaseFail)
    {
        PurchaseCallback value = new PurchaseCallback
        {
            onSuccess = OnPurchaseSuccess,
            onFail = OnPurchaseFail
        };
        // A second registration for the same store name replaces the first.
        if (!m_defaultCompletionCallbacks.ContainsKey(realStoreName))
        {
            m_defaultCompletionCallbacks.Add(realStoreName, value);
        }
        else
        {
            m_defaultCompletionCallbacks[realStoreName] = value;
        }
    }


    public void BeginCashPurchase(TagEnum m_type, System.Action<string> onSuccess, System.Action<bool> onFail,ItemPurchaser m_itemPurchase, TagEnum m_costType = TagEnum.NULL)
    {
        // The work is passed to the given ItemPurchaser, which must be non-null.
        m_itemPurchase.BeginCashPurchase(m_type, onSuccess, onFail, m_costType);
    }
}
