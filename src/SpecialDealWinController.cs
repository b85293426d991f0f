/*
 * Runs a special-deal popup: ShowSpecialDeal loads a deal config by id, fills the title, body and
 * buy-button labels, and lays out either two item slots joined by a plus sign or one centre slot.
 * The buy button checks whether a purchase can start, then asks the server for a pay type: "SDK"
 * starts a cash purchase through the purchase manager, and "HTML" opens a URL. Purchase results
 * arrive through static callbacks that forward to the instance held in WinMgr.specialDealWin,
 * which uses its current m_deal. Init must run once before use to hook up the buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialDealWinController : MonoBehaviour {

    public GameObject buyButton;
    public GameObject closeButton;

    public UILabel buyButtonLabel;
    public UILabel titleLabel;
    public UILabel bodyLabel;

    public GameObject slotOne;
    public GameObject slotTwo;
    public GameObject slotCenter;

    public UILabel slotOneTitle;
    public UILabel slotOnePrice;
    public UISprite slotOneSprite;

    public GameObject slotOneInfoButton;

    public UILabel slotOneDescriptionLabel;
    public UISprite slotOneDescriptionSprite;
    public UISprite slotOneDescriptionCarat;

    public UILabel slotTwoTitle;
    public UILabel slotTwoPrice;
    public UISprite slotTwoSprite;

    public GameObject slotTwoInfoButton;

    public UILabel slotTwoDescriptionLabel;
    public UISprite slotTwoDescriptionSprite;
    public UISprite slotTwoDescriptionCarat;

    public UILabel slotCenterTitle;
    public UILabel slotCenterPrice;
    public UISprite slotCenterSprite;

    public GameObject slotCenterInfoButton;

    public UILabel slotCenterDescriptionLabel;
    public UISprite slotCenterDescriptionSprite;
    public UISprite slotCenterDescriptionCarat;

    public GameObject plusSprite;

    public GameObject jpPurchasingPanel;
    public GameObject jpCommercialTransaction;
    public GameObject jpSettlementFunds;
    public UILabel jpCommercialLabel;
    public UILabel jpSettlementLabel;

    public GameObject krRefundPanel;
    public GameObject krRefundButton;
    public UILabel krFinePrintLabel;
    public UILabel krRefundLabel;

    /// <summary>
    /// The deal last loaded by ShowSpecialDeal; it is null until then. BeginCashPurchase and
    /// HandlePurchaseSuccess read its packageKey, so a deal must be shown before any purchase runs.
    /// </summary>
    SpecialDealConfig m_deal;
    /// <summary>
    /// Created in Init and passed to the purchase manager on every cash purchase.
    /// </summary>
    private ItemPurchaser m_itemPurchaser;
    private StoreItem m_itemData;

    /// <summary>
    /// Looks up the package's entity config only to get its cost type; when no config exists, the
    /// purchase still starts with TagEnum.NULL. The static OnPurchaseSuccess and OnPurchaseFail are
    /// the result callbacks.
    /// </summary>
    private void BeginCashPurchase()
    {
        EntityConfig entityConfig = EntityConfig.Get(m_deal.packageKey);
        var tagType = TagEnum.NULL;
        if(entityConfig != null)
        {
            tagType = entityConfig.GetCostType();
        }
        Main.GetInstance().m_purchaseMgr.BeginCashPurchase(m_deal.packageKey, OnPurchaseSuccess, OnPurchaseFail, m_itemPurchaser, tagType);
    }

    /// <summary>
    /// Toggles the label, background sprite and carat together, using the label's current state.
    /// The three stay in step only because OnDisable hides all of them and nothing else changes
    /// them.
    /// </summary>
    private void FlipCenterCard()
    {
        var isActive = !slotCenterDescriptionLabel.gameObject.activeSelf;
        slotCenterDescriptionLabel.gameObject.SetActive(isActive);
        slotCenterDescriptionSprite.gameObject.SetActive(isActive);
        slotCenterDescriptionCarat.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Same toggle as FlipCenterCard, for slot one's description.
    /// </summary>
    private void FlipOneCard()
    {
        var isActive = !slotOneDescriptionLabel.gameObject.activeSelf;
        slotOneDescriptionLabel.gameObject.SetActive(isActive);
        slotOneDescriptionSprite.gameObject.SetActive(isActive);
        slotOneDescriptionCarat.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Same toggle as FlipCenterCard, for slot two's description.
    /// </summary>
    private void FlipTwoCard()
    {
        var isActive = !slotTwoDescriptionLabel.gameObject.activeSelf;
        slotTwoDescriptionLabel.gameObject.SetActive(isActive);
        slotTwoDescriptionSprite.gameObject.SetActive(isActive);
        slotTwoDescriptionCarat.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// A user cancel shows nothing; any other failure shows the localized purchase-failed popup.
    /// </summary>
    private void HandlePurchaseFail(bool cancelled)
    {
        // Send error message if error or not cancelled
        if(!cancelled)
        {
            var message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail");
            Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title"), message);
        }
    }

    /// <summary>
    /// Spawns an entity from the package key only to read its store id, then records a purchase of
    /// one unit with no callbacks; it returns true on every path.
    /// </summary>
    private bool BuySuccessLogic()
    {
        EntityController packageEc = GameObjectFactory.CreateEntityByConfig(m_deal.packageKey, Main.GetInstance().pm);
        int storeId = packageEc.GetStoreId();
        Main.GetInstance().m_purchaseMgr.PurchaseItem(m_deal.packageKey, storeId, 1, null, null);
        return true;
    }

    /// <summary>
    /// Flags the special-deal list for refresh and marks the manager as waiting for sync before
    /// reporting revenue and updating server stats; the wait flag is cleared at the end.
    /// </summary>
    private void HandlePurchaseSuccess(string transactionId)
    {
        DBG.Log("" + transactionId, DBG.LogSeverity.WARN);
        // Refresh whether special deals are available now that this deal has been purchased
        SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
        SpecialDealMgr.instance.SetWaitingForSync();
        EntityConfig packageConfig = EntityConfig.Get(m_deal.packageKey);
        // The 100.0 literal forces floating division, so a stored cost of 499 is reported as 4.99
        // rather than 4.
        double currencyAmount = packageConfig.GetStoreCostAmount() / 100.0;
        int gemsBefore = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
        int numSlots = 0;
        Analytics.Platform.RevenueEvent(
            gemsBefore,
            "usd",
            "store",
            numSlots,
            m_deal.packageKey,
            currencyAmount,
            numSlots,
            transactionId);
        
        DBG.Log("Buy SpecialDeal success and send goods to player", DBG.LogSeverity.WARN);
        Main.GetInstance().pm.SetServerStats(0, new int[]{ 1 }, transactionId);
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_success_by_charge"));
        SpecialDealMgr.instance.ResetWaitingForSync();        
    }

    /// <summary>
    /// A null reply shows a pay-type failure message. If "type" is "SDK", a cash purchase starts
    /// and the window hides. If it is "HTML" with a non-null "url", the URL opens and the window
    /// stays open. Any other type, or a missing key, does nothing.
    /// </summary>
    private void PayTypeCallBack(Dictionary<string, object> json)
    {
        if (null == json)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
            return;
        }
        if (json.ContainsKey("type"))
        {
            if (json["type"].ToString() == "SDK")
            {
                DBG.Log("！！！sdk支付！", DBG.LogSeverity.WARN);
                BeginCashPurchase();
                WinMgr.GetInstance().HideSpecialDeal();
            }
            else if(json["type"].ToString() == "HTML" && json.ContainsKey("url") && json["url"]!=null)
            {
                DBG.Log("！！！html支付！", DBG.LogSeverity.WARN);
                Application.OpenURL(json["url"].ToString());
            }
        }
    }

    /// <summary>
    /// Logs the click to event history and analytics before any availability check, so clicks are
    /// recorded even when the purchase cannot proceed.
    /// </summary>
    private void BuyButtonEvent()
    {
        DBG.AddEventHistory("special_deal_" + titleLabel.text + "_do_click");
        Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_deal.packageKey), "click_package");
        var main = Main.GetInstance();
        // check payment type allowed and disabled
        

        if (!main.m_purchaseMgr.CanCurrentlyPurchase() && !PackageConfig.instance.iphoneIAPSwitch)
        {
            // Reached only when the purchase manager cannot buy right now and the iPhone IAP
            // switch is off. If either allows it, the flow goes to the pay-type query instead.
            Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_deal.packageKey), "package_unavailable");
            // Purchase unavailable, do not continue
            string title;
            string message;
            // The popup separates a purchase that is already underway from a purchase system that
            // is unavailable.
            if (main.m_purchaseMgr.IsInPurchase())
            {
                title = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
                message = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
            }
            else
            {
                title = main.miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");
                message = main.miscMessagesMgr.GetWithLoc("purchase_system_not_available");
            }
            var buttonText = main.miscMessagesMgr.GetWithLoc("popup_ok");
            WinMgr.GetInstance().ShowOkClosePopup(title, message, null, buttonText);
        }
        else
        {
            // The purchase continues asynchronously in PayTypeCallBack once the server replies.
            Main.GetInstance().GetServer().GetPayType(m_deal.packageKey.ToString(), string.Empty, 0, PayTypeCallBack);
        }
    }

    /// <summary>
    /// Listeners are added with +=, so calling Init twice doubles every handler. A doubled flip
    /// handler toggles twice per click and leaves the card unchanged.
    /// </summary>
    public void Init() {
        m_itemPurchaser = new ItemPurchaser();

        UIEventListener.Get(buyButton).onClick += go => BuyButtonEvent();
        UIEventListener.Get(slotOneInfoButton).onClick += go => FlipOneCard();
        UIEventListener.Get(slotTwoInfoButton).onClick += go => FlipTwoCard();
        UIEventListener.Get(slotCenterInfoButton).onClick += go => FlipCenterCard();

        jpPurchasingPanel.SetActive(false);
        krRefundPanel.SetActive(false);
        WinMgr.ModalInitHelper(gameObject, closeButton);
    }

    /// <summary>
    /// Non-null data starts the cash purchase and records each key as a bought-good state. Null
    /// data shows the transaction-not-found message and starts no purchase.
    /// </summary>
    private void BuyCallBack(Dictionary<string, object> callBackData)
    {
        if (null != callBackData)
        {
            BeginCashPurchase();

            foreach (var item in callBackData)
            {
                Main.GetInstance().AddBuyGoodState(item.Key);
            }
        }
        else
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("cant_find_transaction"));
    }

    /// <summary>
    /// Unlike BuyCallBack, this starts the cash purchase even when the data is null; it only skips
    /// recording keys.
    /// </summary>
    private void BuyMonthCallBack(Dictionary<string, object> callBackData)
    {
        if (null != callBackData)
        {
            foreach (var item in callBackData)
            {
                Main.GetInstance().AddBuyGoodState(item.Key);
            }
        }

        BeginCashPurchase();
    }

    private void SendBuyDataToServer()
    {
        Main.GetInstance().GetServer().BuyCashGifts(m_deal.packageKey.ToString(), "editor", "editor", 
            Main.PostCustom.ActivityMarket,
            BuyCallBack
        );
    }

    /// <summary>
    /// Shows slots one and two with the plus sign and hides the centre slot. Slot one's sprite and
    /// title are chosen by comparing the player's nation to altNationOne, Two and Three in that
    /// order; the first match wins, otherwise the default is used. Slot two has no nation variant.
    /// </summary>
    private void InitDoubleItemSlots() {
        slotOne.SetActive(true);
        slotTwo.SetActive(true);
        slotCenter.SetActive(false);
        plusSprite.SetActive(true);
        if(Main.GetInstance().pm.GetNation() == m_deal.altNationOne) {
            slotOneSprite.SetUISpriteNameUsingXmlId(m_deal.slotOneSpriteAltOne);
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationTwo)
        {
            slotOneSprite.SetUISpriteNameUsingXmlId(m_deal.slotOneSpriteAltTwo);
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationThree)
        {
            slotOneSprite.SetUISpriteNameUsingXmlId(m_deal.slotOneSpriteAltThree);
        }
        else
        {
            slotOneSprite.SetUISpriteNameUsingXmlId(m_deal.slotOneSprite);
        }
        // Slot one is drawn at 1.5 times pixel-perfect size, while slot two and the centre slot
        // use 1.25.
        WinMgr.MakePixelPerfectTimesPercent(slotOneSprite, 1.5f);
        if (Main.GetInstance().pm.GetNation() == m_deal.altNationOne)
        {
            slotOneTitle.text = m_deal.GetSlotOneTitleAltOne();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationTwo)
        {
            slotOneTitle.text = m_deal.GetSlotOneTitleAltTwo();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationThree)
        {
            slotOneTitle.text = m_deal.GetSlotOneTitleAltThree();
        }
        else
        {
            slotOneTitle.text = m_deal.GetSlotOneTitle();
        }

        slotTwoSprite.SetUISpriteNameUsingXmlId(m_deal.slotTwoSprite);
        WinMgr.MakePixelPerfectTimesPercent(slotTwoSprite, 1.25f);
        slotTwoTitle.text = m_deal.GetSlotTwoTitle();

        // Price text is the amount followed by one resource icon per key, in key order. For
        // example, amount "500" with two keys gives "500" plus two icons; with no keys it is the
        // bare amount.
        slotOnePrice.text = m_deal.GetSlotOneAmount();
        foreach (var slotOnePriceResourceKey in m_deal.slotOneResourceKey) {
            slotOnePrice.text = slotOnePrice.text + UIMarkup.GetResourceTextIcon(slotOnePriceResourceKey);
        }
        slotTwoPrice.text = m_deal.slotTwoAmount;
        foreach (var slotTwoResourceKey in m_deal.slotTwoResourceKey)
        {
            slotTwoPrice.text = slotTwoPrice.text + UIMarkup.GetResourceTextIcon(slotTwoResourceKey);
        }

        slotOneDescriptionLabel.text = m_deal.GetSlotOneDesc();
        slotTwoDescriptionLabel.text = m_deal.GetSlotTwoDesc();
    }

    /// <summary>
    /// The single layout reuses slot one's data in the centre slot. Only the title picks a nation
    /// variant; the sprite is always the default slotOneSprite.
    /// </summary>
    private void InitSingleItemSlot() {
        slotOne.SetActive(false);
        slotTwo.SetActive(false);
        slotCenter.SetActive(true);
        plusSprite.SetActive(false);
        slotCenterSprite.SetUISpriteNameUsingXmlId(m_deal.slotOneSprite);
        WinMgr.MakePixelPerfectTimesPercent(slotCenterSprite, 1.25f);
        if (Main.GetInstance().pm.GetNation() == m_deal.altNationOne)
        {
            slotCenterTitle.text = m_deal.GetSlotOneTitleAltOne();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationTwo)
        {
            slotCenterTitle.text = m_deal.GetSlotOneTitleAltTwo();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationThree)
        {
            slotCenterTitle.text = m_deal.GetSlotOneTitleAltThree();
        }
        else
        {
            slotCenterTitle.text = m_deal.GetSlotOneTitle();
        }

        slotCenterPrice.text = m_deal.GetSlotOneAmount();
        foreach (var slotCenterPriceResourceKey in m_deal.slotOneResourceKey)
        {
            slotCenterPrice.text = slotCenterPrice.text + UIMarkup.GetResourceTextIcon(slotCenterPriceResourceKey);
        }

        slotCenterDescriptionLabel.text = m_deal.GetSlotOneDesc();
    }

    /// <summary>
    /// Unregisters the window and collapses every description, so the next opening shows the item
    /// fronts and the flip toggles start in step.
    /// </summary>
    void OnDisable() {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
        slotOneDescriptionLabel.gameObject.SetActive(false);
        slotOneDescriptionSprite.gameObject.SetActive(false);
        slotOneDescriptionCarat.gameObject.SetActive(false);
        slotTwoDescriptionLabel.gameObject.SetActive(false);
        slotTwoDescriptionSprite.gameObject.SetActive(false);
        slotTwoDescriptionCarat.gameObject.SetActive(false);
        slotCenterDescriptionLabel.gameObject.SetActive(false);
        slotCenterDescriptionSprite.gameObject.SetActive(false);
        slotCenterDescriptionCarat.gameObject.SetActive(false);
    }

    void OnEnable() {
        WinMgr.GetInstance().AddOpenedWindow(gameObject);
    }

    /// <summary>
    /// Static so they can be registered with the purchase manager without an instance. Results
    /// always go to WinMgr's specialDealWin and use whatever deal it last showed.
    /// </summary>
    static void OnPurchaseFail(bool canceled)
    {
        WinMgr.GetInstance().specialDealWin.HandlePurchaseFail(canceled);
    }

    static void OnPurchaseSuccess(string transactionId)
    {
        DBG.Log("Buy SpecialDeal success callback 物品Id: " + transactionId.ToString()
            + "  玩家Id: " + Main.GetInstance().player.id.id.ToString(),
            DBG.LogSeverity.WARN);
        WinMgr.GetInstance().specialDealWin.HandlePurchaseSuccess(transactionId);
    }

    // Call this when myself callback is already set and it will fire when purchased
    public static void RegisterSpecialDealCallbacks()
    {
        foreach (var deal in Main.gameConfig.specialDeals) {
            Main.GetInstance().m_purchaseMgr.RegisterPurchaseCallback(deal.productId.ToString(), OnPurchaseSuccess, OnPurchaseFail);
        }
    }

    /// <summary>
    /// Replays the scale tweens, loads the deal, and picks the body text by nation in the same
    /// order as the slots. The button shows the deal's configured label passed through
    /// Util.GetChargeFormat. numSlots above 1 uses the two-slot layout; 1 or 0 uses the centre
    /// slot.
    /// </summary>
    public void ShowSpecialDeal(int id) {
        // includeInactive is true, so tweens on hidden children are also reset and played.
        var altTweens = GetComponentsInChildren<TweenScale>(true); // 设置激活和未激活都播放动画
        foreach (var altTween in altTweens)
        {
            altTween.ResetToBeginning();
            altTween.Play(true);
        }
        m_deal = SpecialDealConfig.Get(id);
        titleLabel.text = m_deal.GetTitleLabel();
        if(Main.GetInstance().pm.GetNation() == m_deal.altNationOne) {
            bodyLabel.text = m_deal.GetBodyLabelAltOne();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationTwo)
        {
            bodyLabel.text = m_deal.GetBodyLabelAltTwo();
        }
        else if (Main.GetInstance().pm.GetNation() == m_deal.altNationThree)
        {
            bodyLabel.text = m_deal.GetBodyLabelAltThree();
        }
        else
        {
            bodyLabel.text = m_deal.GetBodyLabel();
        }

        bool jpSubscribePrice = false;
        string formattedPrice = string.Empty;

        m_itemData = null;

        int storeId = EntityConfig.Get(m_deal.packageKey).GetStoreId();
        if (storeId != -1)
        {
        }

        if (!jpSubscribePrice) //subscribe product price
        {
            formattedPrice = Util.GetChargeFormat(m_deal.GetBuyButtonLabel());
        }

        buyButtonLabel.text = formattedPrice;

        if(m_deal.numSlots > 1) {
            InitDoubleItemSlots();
        }
        else {
            InitSingleItemSlot();
        }
        Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_deal.packageKey), "view_special_deal");
    }
}
