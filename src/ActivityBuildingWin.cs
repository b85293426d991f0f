/*
 * Shows a purchasable activity package with its contents, price, discount badge and, for timed
 * activities, a countdown. The countdown refreshes once per second and asks ActivityWinController
 * to remove the activity when it runs out. The buy button asks the server for a pay type, and
 * PayTypeCallBack then starts a store purchase or opens a web page. A purchase ends in either
 * OnPurchaseSuccess or OnPurchaseFail. Success removes the activity, records revenue and updates
 * server stats; failure shows a popup unless the user cancelled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ActivityBuildingWin : ActivityBase
{
    private double m_ts;
    public GameObject m_buyBtn;
    public UILabel m_buyLab;
    private ActivityConfig m_activity;
    private ItemPurchaser m_itemPurchaser;
    private StoreItem m_itemData;
    public GameObject m_discount;
    public UISprite m_dicImage;
    public UILabel m_disLab;
    /// <summary>
    /// One ItemPurchaser is made per window and reused for every purchase started from it.
    /// </summary>
    void Awake()
    {
        m_itemPurchaser = new ItemPurchaser();
        var listener = UIEventListener.Get(m_buyBtn);
        listener.onClick += delegate(GameObject go)
        {
            Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "click_package");
            Main main = Main.GetInstance();
            // The purchase is blocked only when the purchase manager refuses and iphoneIAPSwitch
            // is off. The popup then tells a purchase already underway apart from an unavailable
            // purchase system.
            if (!main.m_purchaseMgr.CanCurrentlyPurchase()
                && !PackageConfig.instance.iphoneIAPSwitch)
            {
                Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "package_unavailable");
                string title;
                string str;
                if (main.m_purchaseMgr.IsInPurchase())
                {
                    title = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
                    str = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
                }
                else
                {
                    title = main.miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");
                    str = main.miscMessagesMgr.GetWithLoc("purchase_system_not_available");
                }
                var button = main.miscMessagesMgr.GetWithLoc("popup_ok");
                WinMgr.GetInstance().ShowOkClosePopup(title, str, null, button);
            }
            else
            {
                Main.GetInstance().GetServer().GetPayType(m_activity.packageKey.ToString(), "act", 0, new Action<Dictionary<string, object>>(PayTypeCallBack));
            }
        };
    }
    /// <summary>
    /// A null reply means the request failed and shows a message. A type of "SDK" starts the store
    /// purchase. A type of "HTML" opens the url only if the url is present and not null. Any other
    /// reply does nothing.
    /// </summary>
    void PayTypeCallBack(Dictionary<string, object> json)
    {
        if (json == null)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
            return;
        }
        if (json.ContainsKey("type"))
        {
            if (json["type"].ToString() == "SDK")
            {
                DBG.Log("点击活动礼包, SDK计费", DBG.LogSeverity.WARN);
                BeginCashPurchase();
            }
            else if (json["type"].ToString() == "HTML")
            {
                if (json.ContainsKey("url") && json["url"] != null)
                {
                    DBG.Log("点击活动礼包, HTML计费", DBG.LogSeverity.WARN);
                    Application.OpenURL(json["url"].ToString());
                }
            }
        }
    }
    public void Init(ActivityConfig activity)
    {
        m_activity = activity;
        SetMsg(activity.content);
        SetActivityBG(activity);

        // The store cost is in hundredths: 499 becomes "4.99" before GetChargeFormat. A non-empty
        // price description from the activity replaces it.
        string Price = string.Empty;
        EntityConfig config = EntityConfig.Get(m_activity.packageKey);
        Price = Util.GetChargeFormat((config.GetStoreCostAmount() / 100.0).ToString());
        this.m_buyLab.text = activity.GetpriceDes() == string.Empty ? Price : activity.GetpriceDes();

        Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "view_special_deal");
        // The discount badge shows only when the discount text is not empty.
        m_discount.SetActive(activity.GetDiscount() != string.Empty);
        m_dicImage.SetUISpriteNameUsingXmlId(activity.discountIcon);
        m_dicImage.SetOriginalSize();
        m_disLab.text = activity.GetDiscount();
        if (!activity.isTimeAct)
        {
            return;
        }
        // Remaining seconds from the end time minus server time, as in ActivityBufferWin.
        m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
        m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts));

    }
    float m_delataTime = 0;
    /// <summary>
    /// The same one-second countdown and end-of-time removal as ActivityBufferWin.FixedUpdate.
    /// </summary>
    void FixedUpdate()
    {
        if (!m_activity.isTimeAct)
            return;
        if (m_ts <= 0)
        {
            ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
            return;
        }
        m_delataTime += Time.deltaTime;
        if (m_delataTime >= 1f)
        {
            m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
            m_delataTime = 0;
            m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts));
        }
    }

    /// <summary>
    /// Unlike the buff window, every content entry is shown, unsorted and unfiltered. Each item's
    /// name is its index in m_activity.content, which Clicked reads back.
    /// </summary>
    void SetMsg(List<Content> list)
    {
        UIPoolMgr.DestroyChildren(m_grid.gameObject, m_prefab);
        var enumer = list.GetEnumerator();
        int index = 0;
        while (enumer.MoveNext())
        {

            var item = enumer.Current;
            GameObject box = UIPoolMgr.InstantiateObject(this.m_grid.transform, m_prefab);

            box.transform.localScale = Vector3.one;
            box.name = index.ToString();
            var sprite = box.transform.FindChild("Sprite").GetComponent<UISprite>();
            sprite.SetUISpriteNameUsingXmlId(item.icon, true);
            Transform label = box.transform.FindChild("Label");
            label.GetComponent<UILabel>().text = item.GetName();
            UIEventListener.Get(box).onClick += Clicked;
            index++;
        }
        m_grid.Reposition();
        m_grid.repositionNow = true;

    }
    /// <summary>
    /// Troop ids open the troop info window. Any other id gets a new entity set to its maximum
    /// level, so the info window shows that level.
    /// </summary>
    void Clicked(GameObject go)
    {
        EntityActivityBag entityContent = m_activity.content[int.Parse(go.name)].entitysBag;
        var template = entityContent.entityId;
        var _entity = GameObjectFactory.CreateEntityByConfig(template, Main.GetInstance().pm);
        if (TroopConfig.Get(template) == null)
        {
            _entity.SetLevel(_entity.GetMaxLevel());
            WinMgr.GetInstance().ShowInfoWin(_entity);
        }
        else
        {
            WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(template));
        }

    }

    /// <summary>
    /// Sends the package key to BuyCashGifts with fixed "editor" values, and the reply goes to
    /// BuyCallBack.
    /// </summary>
    void SendBuyDataToServer()
    {
        Main.GetInstance().GetServer().BuyCashGifts(m_activity.packageKey.ToString(), "editor", "editor", Main.PostCustom.ActivityMarket, BuyCallBack);
    }
    static Dictionary<string, MarketSlotController.CashGift> f__gift_map;
    MarketSlotController.CashGift purchseCardType;
    /// <summary>
    /// Gives the reply to ResetBuyGoodState with BeginCashPurchase as its callback, then resets
    /// purchseCardType to NONE.
    /// </summary>
    void BuyCallBack(Dictionary<string, object> callBackData)
    {
        Main.GetInstance().ResetBuyGoodState(callBackData, BeginCashPurchase);
        purchseCardType = MarketSlotController.CashGift.NONE;
    }

    /// <summary>
    /// When the package has no EntityConfig, the cost type stays TagEnum.NULL.
    /// </summary>
    void BeginCashPurchase()
    {
        EntityConfig tempConfig = EntityConfig.Get(m_activity.packageKey);
        TagEnum costType = TagEnum.NULL;
        if (tempConfig != null)
            costType = tempConfig.GetCostType();
        Main.GetInstance().m_purchaseMgr.BeginCashPurchase(
                m_activity.packageKey, OnPurchaseSuccess, OnPurchaseFail, m_itemPurchaser, costType);
    }

    private void OnPurchaseFail(bool canceled)
    {
        Debug.LogError("OnPurchaseFail=" + canceled);
        HandlePurchaseFail(canceled);
    }

    /// <summary>
    /// The activity is removed before the success handling, which still reads
    /// m_activity.packageKey.
    /// </summary>
    private void OnPurchaseSuccess(string transactionId)
    {
        ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
        DBG.Log("Buy SpecialDeal success callback 商品Id: " + transactionId.ToString() + "  玩家Id: "
            + Main.GetInstance().player.id.id.ToString(), DBG.LogSeverity.WARN);
        HandlePurchaseSuccess(transactionId);
    }

    /// <summary>
    /// A user cancel shows nothing; any other failure shows the generic purchase-failed popup.
    /// </summary>
    private void HandlePurchaseFail(bool cancelled)
    {
        if (!cancelled)
        {
            var message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail");

            Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title"),
                                                    message,
                                                    null, null);
        }
    }

    void OnDisable()
    {
        this.CancelInvoke("InitActivityTime");
    }

    /// <summary>
    /// Converts the cost from hundredths, as in Init, for the revenue event. The gem total is read
    /// before SetServerStats is called, and the transaction id is passed to both calls.
    /// </summary>
    private void HandlePurchaseSuccess(string transactionId)
    {
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_success_by_charge"));
        DBG.Log("执行购买礼包成功的处理逻辑,礼包ID: " + transactionId, DBG.LogSeverity.WARN);
        var pm = Main.GetInstance().pm;
        var item = EntityConfig.Get(m_activity.packageKey);
        double favorablePrice = item.GetStoreCostAmount() / 100.0;
        int oldGemCount = pm.GetTotalStat(TagEnum.GEMS);
        int placementNum = 0;
        Analytics.Platform.RevenueEvent(oldGemCount, "usd", "store", 0, m_activity.packageKey, favorablePrice, placementNum, transactionId);
        DBG.Log("Buy SpecialDeal success and send goods to player" , DBG.LogSeverity.WARN);
        pm.SetServerStats(0, new int[] { 1 }, transactionId);

    }
}
