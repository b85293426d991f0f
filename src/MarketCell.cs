/*
 * Shows one shop offer as a Unity card and runs its purchase flow. Init copies a Market entry and
 * the item's EntityConfig into labels, sprites, buy buttons, a purchase-limit counter and an
 * optional countdown. A buy-button click records the chosen payment kind and price, then OnClick
 * checks the IAP switch, resource caps, daily limits, running purchases and
 * CheckPurchaseRequirements before it confirms and asks the server for a pay type. The reply leads
 * to a platform cash purchase, a server buy request or a payment URL; successful buys end in
 * BeginResourcePackagePurchase, while treaties go through BeginTreatyPurchase. The steps share
 * m_current_type, m_current_cost, m_costAmount and the m_costType that OnClick derives from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;

public class MarketCell : MonoBehaviour
{
    /// <summary>
    /// Shared by every card. Every Create, Get and Set on m_costAmount, m_startTime and m_endTime
    /// passes this same static field by reference.
    /// </summary>
    private static FuzzingCoefficients costAmountCoefficients;

    /// <summary>
    /// Used only for the instance count built in GetNumberOnWorld and read back in
    /// CheckPurchaseRequirements.
    /// </summary>
    private static FuzzingCoefficients countCoefficients;

    public MarketItemConfig marketItemConfig;

    /// <summary>
    /// Set from the market entry's showName in Init. It is parsed into m_type, used as the
    /// analytics product name and forms the base of the treaty cooldown tag.
    /// </summary>
    private string m_name;

    /// <summary>
    /// Text from EntityConfig.GetMarketDisplayName. It fills the title label and is inserted into
    /// confirmation and max-built messages.
    /// </summary>
    private string m_displayName;

    [HideInInspector]
    public TagEnum m_type;

    /// <summary>
    /// Passed to BuyoutCalculator.ConvertResourcesToGems when the item's tag string contains
    /// "_variable_amount".
    /// </summary>
    private TagEnum m_fillResourceKey;

    private float m_fillResourcePercent;

    /// <summary>
    /// Derived from m_current_type by SwitchCostType at the start of OnClick. CASH sends the buy
    /// through the platform payment flow; any other value is subtracted from the player's
    /// resources.
    /// </summary>
    private TagEnum m_costType;

    /// <summary>
    /// Price of the buy button clicked last, taken from charge_one or charge_two. It stays 0 from
    /// Init until a button is clicked.
    /// </summary>
    private FuzzedInt m_costAmount;

    /// <summary>
    /// True when the item's purchasedResourceHelperConfig.state equals 1.
    /// </summary>
    private bool m_isDisCount;

    private FuzzedLong m_startTime;

    private FuzzedLong m_endTime;

    /// <summary>
    /// Config DisCount scaled by 0.01, so a value of 80 is stored as 0.8.
    /// </summary>
    private float m_discount;

    /// <summary>
    /// Market category. IsTreasure compares it with "treasure" and "crowns".
    /// </summary>
    private string m_category;

    private int m_ageReq;

    /// <summary>
    /// Citizens the item needs. CheckPurchaseRequirements compares this with the number of
    /// available citizens.
    /// </summary>
    private int m_numCitizensRequired;

    /// <summary>
    /// Grants the package in BeginResourcePackagePurchase and is handed to the purchase manager for
    /// cash buys.
    /// </summary>
    private ItemPurchaser m_itemPurchaser;

    [HideInInspector]
    public EntityConfig m_marketItem;

    public UILabel titleLabel;

    public UILabel centerLabel;

    public UILabel limitLabel;

    public UILabel limitType;

    public UILabel timeLabel;

    /// <summary>
    /// Kept in step with limitLabel: the last lines of RefreshLimits copy that label's active
    /// state.
    /// </summary>
    public GameObject m_limitTip;

    /// <summary>
    /// Shown whenever the market's saleTag is not the empty string.
    /// </summary>
    public GameObject m_promotionTip;

    public UILabel m_promotion;

    public UILabel descriptionLabel;

    public UISprite descriptionSprite;

    public UISprite descriptionCarat;

    /// <summary>
    /// Toggled by FlipCard and reset to false by OnDisable.
    /// </summary>
    private bool m_isFlipped;

    public tkUISprite frontSprite;

    public UISprite backSprite;

    public UISprite buttonSpriteOne;

    public UISprite buttonSpriteTwo;

    public GameObject buttonOne;

    public GameObject buttonTwo;

    public UILabel costLabelOne;

    public UILabel costLabelTwo;

    public GameObject infoButton;

    /// <summary>
    /// Copied from Market.maxAge in Init.
    /// </summary>
    public int maxShowAge;

    /// <summary>
    /// RefreshLimits shows this tip only when both buy buttons end up inactive.
    /// </summary>
    public UILabel m_LabTip;

    /// <summary>
    /// Anchor pixel offsets for the buy buttons: top and bottom when two buttons are visible,
    /// center when only one is.
    /// </summary>
    public Vector2 m_button_posTop;

    public Vector2 m_button_posBottom;

    public Vector2 m_button_posCenter;

    /// <summary>
    /// Source of cost types, prices, the sale tag and the timer flags. Init must set it before
    /// InitBuyButton runs or any button is clicked.
    /// </summary>
    private Market m_Market;

    /// <summary>
    /// Payment kind of the button clicked last. OnClick maps it to m_costType, and
    /// SendBuyDataToServer sends its name.
    /// </summary>
    private BUY_TYPE m_current_type;

    /// <summary>
    /// Price text shown in the confirmation for resource payments. RMB prices go through
    /// Util.GetChargeFormat first.
    /// </summary>
    private string m_current_cost;

    /// <summary>
    /// Set to true when a resource-paid check passes because the item is in the player's stash, and
    /// cleared when the stash is empty.
    /// </summary>
    private bool m_fromStash;

    /// <summary>
    /// Seconds left on a timed offer. InitActivityTime lowers it by one on each tick.
    /// </summary>
    private double m_ts;

    /// <summary>
    /// RefreshBGs greys out and deactivates these sprites; ReCoverBGs restores only their status.
    /// </summary>
    public List<UISprite> m_listSprite;

    /// <summary>
    /// RefreshBGs only greys these sprites out and never deactivates them.
    /// </summary>
    public List<UISprite> m_listSpecialSprite;

    public List<UILabel> m_listLab;

    /// <summary>
    /// Set by the yes handler of the over-cap popup, so the re-entered OnClick skips
    /// CheckIsReachMaxResource once. OnClick clears it after that check passes.
    /// </summary>
    private bool m_isStep;


    /// <summary>
    /// Adds an InputHandler to the info button and to both buy buttons, and routes their clicks to
    /// the matching handlers.
    /// </summary>
    private void Awake()
    {
        InputHandler infoHandler = (this.infoButton.gameObject.AddComponent("InputHandler") as InputHandler);
        infoHandler.OnClickEventCallback += new InputHandler.OnClickEvent(this.OnInfoButtonClick);
        InputHandler buttonOneHandler = (this.buttonOne.gameObject.AddComponent("InputHandler") as InputHandler);
        buttonOneHandler.OnClickEventCallback += new InputHandler.OnClickEvent(this.OnButtonOneClick);
        InputHandler buttonTwoHandler = (this.buttonTwo.gameObject.AddComponent("InputHandler") as InputHandler);
        buttonTwoHandler.OnClickEventCallback += new InputHandler.OnClickEvent(this.OnButtonTwoClick);
    }

    /// <summary>
    /// Order matters here. m_Market is assigned first because InitBuyButton reads it. The fuzzed
    /// fields are created before InitResourcePackageSlot because that method calls Set on
    /// m_startTime and m_endTime.
    /// </summary>
    public void Init(ItemPurchaser itemPurchaser, Market _market)
    {
        this.m_Market = _market;
        this.InitBuyButton();
        this.m_itemPurchaser = itemPurchaser;
        this.maxShowAge = _market.maxAge;
        this.m_name = _market.showName;
        int saleTextId = 0;
        // saleTag holds a localization id. If it does not parse as an int, the label stays empty,
        // yet the tip is still shown when saleTag is non-empty; for example "abc" gives a visible
        // tip with no text.
        bool hasSaleText = int.TryParse(this.m_Market.saleTag, out saleTextId);
        this.m_promotion.text = (hasSaleText ? LocMgr.instance.Get(saleTextId) : string.Empty);
        this.m_promotionTip.SetActive(this.m_Market.saleTag != string.Empty);
        this.m_type = Tag.GetTagFromString(this.m_name);
        this.m_category = _market.category;
        // The price starts at 0 and only gets a real value in OnButtonOneClick or
        // OnButtonTwoClick.
        this.m_costAmount = FuzzedInt.Create(ref MarketCell.costAmountCoefficients, 0);
        this.m_startTime = FuzzedLong.Create(ref MarketCell.costAmountCoefficients, 0L);
        this.m_endTime = FuzzedLong.Create(ref MarketCell.costAmountCoefficients, 0L);
        this.InitResourcePackageSlot(this.m_name);
        this.backSprite.color = new Color(0.49f, 0.57f, 0.81f);
        this.SetTime();
    }

    /// <summary>
    /// Shows the timer label for timed offers. If the item can still be bought, it also starts the
    /// once-per-second countdown.
    /// </summary>
    private void SetTime()
    {
        this.timeLabel.gameObject.SetActive(this.m_Market.isTimeAct);
        bool flag = !Main.GetInstance().PurchaseCanBuy(this.m_type);
        if (!flag)
        {
            bool flag2 = !this.m_Market.isTimeAct;
            if (!flag2)
            {
                // m_ts is endDateTime minus epochStart advanced by Main.getTime() plus 28800
                // seconds. A result of zero or less leaves the timer label untouched.
                this.m_ts = (this.m_Market.endDateTime - Main.epochStart.AddSeconds(Main.getTime() + 28800.0)).TotalSeconds;
                // Runs InitActivityTime at once and then every second. No code in this class
                // cancels the repeat.
                base.InvokeRepeating("InitActivityTime", 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Each tick writes the remaining time and then subtracts one second. Starting from m_ts = 2,
    /// the label shows 2, then 1, and afterwards keeps that last text.
    /// </summary>
    private void InitActivityTime()
    {
        bool timeUp = this.m_ts <= 0.0;
        if (!timeUp)
        {
            this.timeLabel.text = Util.FormatTime(this.m_ts, false);
            this.m_ts -= 1.0;
        }
    }

    /// <summary>
    /// Shows one button for each cost type that is not NONE. The buttons are dimmed while a
    /// purchase runs, unless the offer is resource-only. The method then writes the price labels
    /// and repositions the visible buttons.
    /// </summary>
    private void InitBuyButton()
    {
        List<GameObject> shownButtons = new List<GameObject>();
        this.buttonOne.SetActive(this.m_Market.costType_one != BUY_TYPE.NONE);
        this.buttonTwo.SetActive(this.m_Market.costType_two != BUY_TYPE.NONE);
        // GetCurrentPurchaseState returns a string, so the check compares it with the enum
        // member's name.
        bool flag = Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString() && !this.m_Market.isOnlyRes;
        if (flag)
        {
            this.buttonOne.GetComponent<UISprite>().SetUISpriteStatus(false);
            this.buttonTwo.GetComponent<UISprite>().SetUISpriteStatus(false);
            this.costLabelOne.SetUILableStatus(false);
            this.costLabelTwo.SetUILableStatus(false);
        }
        else
        {
            this.buttonOne.GetComponent<UISprite>().SetUISpriteStatus(true);
            this.buttonTwo.GetComponent<UISprite>().SetUISpriteStatus(true);
            this.costLabelOne.SetUILableStatus(true);
            this.costLabelTwo.SetUILableStatus(true);
        }
        // activeSelf reflects the SetActive calls above, so the list holds the visible buttons in
        // the order one, two.
        bool buttonOneShown = this.buttonOne.activeSelf;
        if (buttonOneShown)
        {
            shownButtons.Add(this.buttonOne);
        }
        bool buttonTwoShown = this.buttonTwo.activeSelf;
        if (buttonTwoShown)
        {
            shownButtons.Add(this.buttonTwo);
        }
        // Only RMB prices go through Util.GetChargeFormat; other payment kinds show the raw charge
        // string.
        string costTextOne = (this.m_Market.costType_one == BUY_TYPE.RMB) ? Util.GetChargeFormat(this.m_Market.chargeOne_str) : this.m_Market.chargeOne_str;
        string costTextTwo = (this.m_Market.costType_two == BUY_TYPE.RMB) ? Util.GetChargeFormat(this.m_Market.chargeTwo_str) : this.m_Market.chargeTwo_str;
        this.costLabelOne.text = costTextOne;
        this.costLabelTwo.text = costTextTwo;
        // shownButtons[0] and shownButtons[Count - 1] need at least one cost type other than
        // NONE. With both buttons hidden the list is empty and indexing throws.
        UIAnchor firstAnchor = shownButtons[0].transform.GetComponent<UIAnchor>();
        UIAnchor lastAnchor = shownButtons[shownButtons.Count - 1].transform.GetComponent<UIAnchor>();
        // Each anchor is re-enabled with runOnlyOnce off while it gets its new offset, and
        // runOnlyOnce is then set back on.
        firstAnchor.runOnlyOnce = false;
        firstAnchor.enabled = true;
        lastAnchor.runOnlyOnce = false;
        lastAnchor.enabled = true;
        // With two visible buttons, the first takes the top offset and the second the bottom one.
        // With one button, first and last are the same anchor, and both assignments give it the
        // center offset.
        firstAnchor.pixelOffset = ((shownButtons.Count == 2) ? this.m_button_posTop : this.m_button_posCenter);
        lastAnchor.pixelOffset = (( shownButtons.Count == 2 ) ? this.m_button_posBottom : firstAnchor.pixelOffset);
        firstAnchor.runOnlyOnce = true;
        lastAnchor.runOnlyOnce = true;
    }

    /// <summary>
    /// Loads the EntityConfig for the tag of name and fills the title, discount data, center text,
    /// front sprite and description. RefreshLimits then decides the limit counter and which buttons
    /// are live.
    /// </summary>
    private void InitResourcePackageSlot(string name)
    {
        EntityConfig entityConfig = EntityConfig.Get(Tag.GetTagFromString(name));
        this.m_marketItem = entityConfig;
        this.m_displayName = entityConfig.GetMarketDisplayName();
        this.titleLabel.text = this.m_displayName;
        this.m_numCitizensRequired = entityConfig.GetNumRequiredCitizens();
        this.m_isDisCount = (entityConfig.purchasedResourceHelperConfig.state == 1);
        this.m_startTime.Set(ref MarketCell.costAmountCoefficients, entityConfig.purchasedResourceHelperConfig.StartTime);
        this.m_endTime.Set(ref MarketCell.costAmountCoefficients, entityConfig.purchasedResourceHelperConfig.EndTime);
        this.m_discount = (float)entityConfig.purchasedResourceHelperConfig.DisCount * 0.01f;
        bool usesTkSprite = false;
        // This price text is written first; SetAndShowExtraResourcesAmount rewrites the label
        // right after.
        this.centerLabel.text = this.m_marketItem.descriptionHelperConfig.GetPriceText();
        int resourceAmount = this.m_marketItem.GetResourceAmount();
        this.SetAndShowExtraResourcesAmount(this.m_marketItem.GetExtraResourceAmount(resourceAmount));
        UIImageConfig imageConfig = UIImageConfig.Get(name);
        // A UIImageConfig with a non-empty tkSpriteName selects the tk sprite path. Otherwise the
        // sprite is looked up by xml id under the same name.
        bool hasTkSprite = imageConfig != null && !string.IsNullOrEmpty(imageConfig.tkSpriteName);
        if (hasTkSprite)
        {
            usesTkSprite = true;
            string frameName = imageConfig.tkSpriteName;
            this.frontSprite.UsesTK = true;
            SpriteConversionMgr.GetUISprite(frameName, this.frontSprite);
            float scale = 1f;
            this.frontSprite.ScaleVertsToTransform(scale);
            this.frontSprite.SetUIZPosition(0f);
        }
        bool usesXmlSprite = !usesTkSprite;
        if (usesXmlSprite)
        {
            this.frontSprite.UsesTK = false;
            this.frontSprite.SetUISpriteNameUsingXmlId(name, false);
            WinMgr.MakePixelPerfectTimesPercent(this.frontSprite, 1f);
        }
        this.frontSprite.SetBasedHeightSize();
        this.descriptionLabel.text = entityConfig.GetDescription(null);
        this.RefreshLimits();
    }

    /// <summary>
    /// A configured price text takes precedence. Otherwise every positive extra amount is listed as
    /// "+amount icon ", and a line break comes before the third entry.
    /// </summary>
    private void SetAndShowExtraResourcesAmount(Dictionary<TagEnum, int> tag_amount)
    {
        bool hasPriceText = !string.IsNullOrEmpty(this.m_marketItem.descriptionHelperConfig.GetPriceText());
        if (hasPriceText)
        {
            this.centerLabel.text = this.m_marketItem.descriptionHelperConfig.GetPriceText();
            this.centerLabel.gameObject.SetActive(true);
        }
        else
        {
            string centerText = string.Empty;
            int shownCount = 0;
            foreach (KeyValuePair<TagEnum, int> extra in tag_amount)
            {
                bool isEmpty = extra.Value <= 0;
                if (!isEmpty)
                {
                    this.timeLabel.gameObject.SetActive(true);
                    string separator = string.Empty;
                    // Only the third entry starts a new line, because shownCount is exactly 2
                    // there. The fourth and later entries continue on the second line.
                    bool startsNewRow = shownCount == 2;
                    if (startsNewRow)
                    {
                        separator = "\n";
                    }
                    // Amounts below 10000 print as plain integers. Larger ones are divided by
                    // 10000, shown with up to two decimals and given the localized ten_thousand
                    // suffix: 5000 prints as "5000", 25000 as "2.5" plus the suffix.
                    string amountText = (extra.Value / 10000 == 0) ? extra.Value.ToString() : ((float)extra.Value * 0.0001f).ToString("#.##") + Main.GetInstance().miscMessagesMgr.GetWithLoc("ten_thousand");
                    centerText = string.Concat(new string[]
                {
                    centerText,
                    separator,
                    "+",
                    amountText,
                    UIMarkup.GetResourceTextIcon(extra.Key),
                    " "
                });
                    // The label is rewritten after each entry. If no amount is positive, it keeps
                    // the text it already had.
                    this.centerLabel.text = centerText;
                    shownCount++;
                }
            }
        }
    }

    /// <summary>
    /// Each call toggles the description panel. OnDisable closes it again and resets the flag.
    /// </summary>
    private void FlipCard()
    {
        this.m_isFlipped = !this.m_isFlipped;
        this.descriptionLabel.gameObject.SetActive(this.m_isFlipped);
        this.descriptionSprite.gameObject.SetActive(this.m_isFlipped);
        this.descriptionCarat.gameObject.SetActive(this.m_isFlipped);
    }

    /// <summary>
    /// Hides the panel without touching m_isFlipped, so a caller that needs the flag in step resets
    /// it, as OnDisable does.
    /// </summary>
    private void CloseInfo()
    {
        this.descriptionLabel.gameObject.SetActive(false);
        this.descriptionSprite.gameObject.SetActive(false);
        this.descriptionCarat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling the card always closes the info side, so the next info click opens it again.
    /// </summary>
    private void OnDisable()
    {
        this.CloseInfo();
        this.m_isFlipped = false;
    }

    /// <summary>
    /// Maps a button's payment kind to a resource tag. RMB becomes CASH, and any kind not listed,
    /// including NONE, becomes NULL.
    /// </summary>
    private TagEnum SwitchCostType(BUY_TYPE type)
    {
        switch ( type )
        {
            case BUY_TYPE.FOOD:
                return TagEnum.FOOD;
            case BUY_TYPE.OIL:
                return TagEnum.OIL;
            case BUY_TYPE.GOLD:
                return TagEnum.GOLD;
            case BUY_TYPE.RMB:
                return TagEnum.CASH;
            case BUY_TYPE.GEM:
                return TagEnum.GEMS;
        }
        return TagEnum.NULL;
    }

    /// <summary>
    /// Chooses the daily or total limit caption, fills the bought/limit counter and decides whether
    /// the card is greyed out and which buttons are active. InitResourcePackageSlot calls it at the
    /// end of setup.
    /// </summary>
    public void RefreshLimits()
    {
        bool flag = MarketRefreshConfig.IsDailyRefreh(this.m_type);
        if (flag)
        {
            this.limitType.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_daily_limit");
        }
        else
        {
            this.limitType.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_limit");
        }
        // Without a helper config, the limit label is hidden and the buttons keep the state
        // InitBuyButton gave them in Init.
        bool flag2 = this.m_marketItem != null && this.m_marketItem.purchasedResourceHelperConfig != null;
        if (flag2)
        {
            // This config is only used to check whether the item costs CASH.
            EntityConfig entityConfig = EntityConfig.Get(this.m_type);
            // A Limit of 0 means the item has no cap, and the counter label is hidden.
            bool flag3 = this.m_marketItem.purchasedResourceHelperConfig.Limit != 0;
            if (flag3)
            {
                int num = 0;
                // buyState is keyed by the tag's string name; a missing key counts as zero
                // purchases.
                bool flag4 = GlobalVars.buyState.ContainsKey(this.m_type.ToString());
                if (flag4)
                {
                    num = GlobalVars.buyState[this.m_type.ToString()];
                }
                // The shown count is clamped to the range 0 to Limit. For example, 7 buys with
                // Limit 5 shows "5/5", and because 7 >= 5 the card is greyed out with both buttons
                // hidden.
                int num2 = Mathf.Clamp(num, 0, this.m_marketItem.purchasedResourceHelperConfig.Limit);
                this.limitLabel.text = string.Format("{0}/{1}", num2, this.m_marketItem.purchasedResourceHelperConfig.Limit);
                this.limitLabel.gameObject.SetActive(true);
                bool flag5 = num >= this.m_marketItem.purchasedResourceHelperConfig.Limit;
                if (flag5)
                {
                    this.RefreshBGs();
                }
                else
                {
                    // If a purchase is running and the item costs CASH, the card is greyed out
                    // first and InitBuyButton then re-activates the buttons. This order matters
                    // because RefreshBGs deactivates both buttons. Otherwise the buttons are
                    // rebuilt and the visuals restored.
                    bool flag6 = Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString() && entityConfig != null && entityConfig.GetCostType() == TagEnum.CASH;
                    if (flag6)
                    {
                        this.RefreshBGs();
                        this.InitBuyButton();
                    }
                    else
                    {
                        this.InitBuyButton();
                        this.ReCoverBGs();
                    }
                }
            }
            else
            {
                this.limitLabel.gameObject.SetActive(false);
                // This makes the same choice as the limited branch, for items without a cap.
                bool flag7 = Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString() && entityConfig != null && entityConfig.GetCostType() == TagEnum.CASH;
                if (flag7)
                {
                    this.RefreshBGs();
                    this.InitBuyButton();
                }
                else
                {
                    this.InitBuyButton();
                    this.ReCoverBGs();
                }
            }
        }
        else
        {
            this.limitLabel.gameObject.SetActive(false);
        }
        this.m_limitTip.gameObject.SetActive(this.limitLabel.gameObject.activeSelf);
        // The tip appears only when neither button is active, for example after the limit is
        // reached.
        this.m_LabTip.gameObject.SetActive(!this.buttonOne.activeSelf && !this.buttonTwo.activeSelf);
    }

    /// <summary>
    /// Greys out every listed sprite and label. It also deactivates the m_listSprite sprites, both
    /// buttons and the front sprite.
    /// </summary>
    private void RefreshBGs()
    {
        foreach (UISprite sprite in this.m_listSpecialSprite)
        {
            sprite.SetUISpriteStatus(false);
        }
        foreach (UISprite sprite in this.m_listSprite)
        {
            sprite.SetUISpriteStatus(false);
            sprite.SetUIActive(false);
        }
        foreach (UILabel label in this.m_listLab)
        {
            label.SetUILableStatus(false);
        }
        this.buttonOne.SetActive(false);
        this.buttonTwo.SetActive(false);
        this.frontSprite.SetUIActive(false);
    }

    /// <summary>
    /// Restores the status of all three lists and reactivates the front sprite. It does not
    /// reactivate the m_listSprite sprites or the buttons; InitBuyButton reactivates the buttons.
    /// </summary>
    private void ReCoverBGs()
    {
        foreach (UISprite sprite in this.m_listSpecialSprite)
        {
            sprite.SetUISpriteStatus(true);
        }
        foreach (UISprite sprite in this.m_listSprite)
        {
            sprite.SetUISpriteStatus(true);
        }
        foreach (UILabel label in this.m_listLab)
        {
            label.SetUILableStatus(true);
        }
        this.frontSprite.SetUIActive(true);
    }

    /// <summary>
    /// Runs the buy gates in a fixed order: the IAP switch, the resource cap, the daily limit, a
    /// running purchase and CheckPurchaseRequirements. Only then does it pick a confirmation or
    /// pay-type path from m_costType and purchaseType.
    /// </summary>
    private void OnClick()
    {
        this.m_costType = this.SwitchCostType(this.m_current_type);
        // With iphoneIAPSwitch off, no purchase of any kind starts. The popup wording depends on
        // whether another purchase is already running.
        bool flag = !PackageConfig.instance.iphoneIAPSwitch;
        if (flag)
        {
            Analytics.GetEvent<PaymentEvent>(null).ProductStep(Tag.GetStringFromTag(this.m_type), "package_unavailable");
            string title;
            string body;
            if (Main.GetInstance().m_purchaseMgr.IsInPurchase())
            {
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
                body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
            }
            else
            {
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");
                body = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_system_not_available");
            }
            string okText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
            WinMgr.GetInstance().ShowOkClosePopup(title, body, null, okText, null);
        }
        else
        {
            // For resource-only offers, a yes on the over-cap popup sets m_isStep and calls
            // OnClick again, which then passes this check. Otherwise this click ends here.
            bool flag2 = this.m_Market.isOnlyRes && this.CheckIsReachMaxResource(this.m_isStep);
            if (!flag2)
            {
                this.m_isStep = false;
                // The daily-limit message applies only to capped items that PurchaseCanBuy
                // rejects; uncapped items go on.
                bool flag3 = !Main.GetInstance().PurchaseCanBuy(this.m_type) && this.m_marketItem.purchasedResourceHelperConfig.Limit != 0;
                if (flag3)
                {
                    Debug.Log("已达到当日最大购买次数");
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("daily_limit_reach"));
                }
                else
                {
                    // While another purchase is running, only resource-only offers may continue.
                    bool flag4 = Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString() && !this.m_Market.isOnlyRes;
                    if (flag4)
                    {
                        BubbleText.UIFire(Main.GetInstance().miscMessagesMgr.GetWithLoc("wait_market_buying"), new Vector3(0f, 500f, 0f), "HUD");
                    }
                    else
                    {
                        // CheckPurchaseRequirements shows its own popups, so a false result simply
                        // ends the click here.
                        bool flag5 = !this.CheckPurchaseRequirements(true, 0, false);
                        if (!flag5)
                        {
                            DBG.Log("Click shop good , send protocol get pay type", DBG.LogSeverity.WARN);
                            // purchaseType supplies the localization key prefix for the popups
                            // and, for resource-only offers, chooses between package and treaty
                            // delivery.
                            string purchaseType = MarketItemConfig.GetByName(this.m_type).purchaseType;
                            bool flag6 = this.m_costType != TagEnum.CASH;
                            if (flag6)
                            {
                                // Uncapped resource-only packages and treaties paid with resources
                                // get a confirmation that names the exact amount and the resource
                                // icon.
                                bool flag7 = purchaseType == "resource_package" || purchaseType == "treaty";
                                if (flag7)
                                {
                                    bool flag8 = this.m_marketItem.purchasedResourceHelperConfig.Limit == 0 && this.m_Market.isOnlyRes;
                                    if (flag8)
                                    {
                                        int num = this.m_costAmount.Get(ref MarketCell.costAmountCoefficients);
                                        // For tag names containing "_variable_amount", the amount
                                        // is converted to gems before it is shown.
                                        bool flag9 = Tag.GetStringFromTag(this.m_type).Contains("_variable_amount");
                                        if (flag9)
                                        {
                                            num = BuyoutCalculator.ConvertResourcesToGems(num, this.m_fillResourceKey);
                                        }
                                        string confirmTitle = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_title"), this.m_displayName);
                                        string confirmBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_body"), new object[]
                                    {
                                        this.m_displayName,
                                         num.ToDelimitedString(),
                                        UIMarkup.GetResourceTextIcon(this.m_costType)
                                    });
                                        // Yes delivers the purchase: resource_package calls
                                        // BeginResourcePackagePurchase(null) and treaty calls
                                        // BeginTreatyPurchase. No shows the failure message.
                                        WinMgr.GetInstance().ShowYesNoPopup(confirmTitle, confirmBody, delegate()
                                            {
                                                bool flag10 = purchaseType == "resource_package";
                                                if (flag10)
                                                {
                                                    this.BeginResourcePackagePurchase(null);
                                                }
                                                else
                                                {
                                                    bool flag11 = purchaseType == "treaty";
                                                    if (flag11)
                                                    {
                                                        this.BeginTreatyPurchase();
                                                    }
                                                }
                                            }, delegate
                                            {
                                                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("bug_fail"));
                                            });
                                        // The pay-type request is sent right when the popup
                                        // appears, not from its yes handler, and its callback
                                        // handles the reply the way PayTypeCallBack does.
                                        // typeIndex is always 1 here because m_costType is not
                                        // CASH.
                                        int typeIndex = (this.m_costType != TagEnum.CASH) ? 1 : 0;
                                        Main.GetInstance().GetServer().GetPayType(this.m_type.ToString(), "bm", typeIndex, delegate ( Dictionary<string, object> json)
                                        {
                                            bool flag10 = json == null;
                                            if (flag10)
                                            {
                                                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
                                            }
                                            else
                                            {
                                                bool flag11 = json.ContainsKey("type");
                                                if (flag11)
                                                {
                                                    bool flag12 = json["type"].ToString() == "SDK";
                                                    if (flag12)
                                                    {
                                                        DBG.Log("点击活动礼包, SDK计费", DBG.LogSeverity.WARN);
                                                        bool flag13 = this.m_costType == TagEnum.CASH;
                                                        if (flag13)
                                                        {
                                                            Main.GetInstance().AddBuyGoodState(this.m_name);
                                                            this.BeginCashPurchase();
                                                            BlackMarketWinController.GetInstance().RefreshAllItems();
                                                        }
                                                        else
                                                        {
                                                            this.SendBuyDataToServer();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        bool flag14 = json["type"].ToString() == "HTML" && json.ContainsKey("url") && json["url"] != null;
                                                        if (flag14)
                                                        {
                                                            DBG.Log("点击活动礼包, HTML计费", DBG.LogSeverity.WARN);
                                                            Application.OpenURL(json["url"].ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        });
                                        // Returning here keeps the general flow below from running
                                        // for these offers as well.
                                        return;
                                    }
                                }
                            }
                            // 1 for resource payments and 0 for cash. The same value goes to
                            // GetPayType as its third argument.
                            int num2 = (this.m_costType != TagEnum.CASH) ? 1 : 0;
                            bool flag15 = num2 == 1;
                            if (flag15)
                            {
                                // For resource payments, the pay type is requested without a
                                // callback, and a yes on the confirmation sends the buy with
                                // SendBuyDataToServer. The popup shows m_current_cost as the
                                // price.
                                Main.GetInstance().GetServer().GetPayType(this.m_type.ToString(), "bm", num2, null);
                                string buyTitle = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_title"), this.m_displayName);
                                string buyBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_body"), new object[]
                            {
                                this.m_displayName,
                                this.m_current_cost,
                                string.Empty
                            });
                                WinMgr.GetInstance().ShowYesNoPopup(buyTitle, buyBody, delegate()
                                    {
                                        this.SendBuyDataToServer();
                                    }, delegate
                                    {
                                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("bug_fail"));
                                    });
                            }
                            else
                            {
                                // Cash payments get no confirmation; the server reply decides. An
                                // SDK reply records the buy state, starts the platform purchase
                                // and refreshes all market items. An HTML reply with a url opens
                                // that url.
                                Main.GetInstance().GetServer().GetPayType(this.m_type.ToString(), "bm", num2, delegate ( Dictionary<string, object> json)
                                {
                                    bool flag10 = json == null;
                                    if (flag10)
                                    {
                                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
                                    }
                                    else
                                    {
                                        bool flag11 = json.ContainsKey("type");
                                        if (flag11)
                                        {
                                            bool flag12 = json["type"].ToString() == "SDK";
                                            if (flag12)
                                            {
                                                DBG.Log("点击活动礼包, SDK计费", DBG.LogSeverity.WARN);
                                                bool flag13 = this.m_costType == TagEnum.CASH;
                                                if (flag13)
                                                {
                                                    Main.GetInstance().AddBuyGoodState(this.m_name);
                                                    this.BeginCashPurchase();
                                                    BlackMarketWinController.GetInstance().RefreshAllItems();
                                                }
                                                else
                                                {
                                                    this.SendBuyDataToServer();
                                                }
                                            }
                                            else
                                            {
                                                bool flag14 = json["type"].ToString() == "HTML" && json.ContainsKey("url") && json["url"] != null;
                                                if (flag14)
                                                {
                                                    DBG.Log("点击活动礼包, HTML计费", DBG.LogSeverity.WARN);
                                                    Application.OpenURL(json["url"].ToString());
                                                }
                                            }
                                        }
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when it has shown the over-cap popup. A missing helper config, a step
    /// re-entry and a NULL award all return false.
    /// </summary>
    private bool CheckIsReachMaxResource(bool isStep)
    {
        bool flag = this.m_marketItem.purchasedResourceHelperConfig == null;
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            bool flag2 = isStep;
            if (flag2)
            {
                result = false;
            }
            else
            {
                // SwitchAward returns a name and an amount. The name is parsed into TagEnum, so it
                // must match a member name such as GOLD.
                int num = int.Parse(this.SwitchAward(this.m_marketItem.purchasedResourceHelperConfig)[1].ToString());
                TagEnum tagEnum = (TagEnum)((int)Enum.Parse(typeof(TagEnum), this.SwitchAward(this.m_marketItem.purchasedResourceHelperConfig)[0].ToString()));
                bool flag3 = tagEnum == TagEnum.NULL;
                if (flag3)
                {
                    result = false;
                }
                else
                {
                    int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(tagEnum);
                    int totalStat = Main.GetInstance().pm.GetTotalStat(tagEnum);
                    string limitTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("above_limit_title");
                    string limitBody = Main.GetInstance().miscMessagesMgr.GetWithLoc("above_limit");
                    // For example, with 9000 gold stored, a cap of 12000 and an award of 5000,
                    // 14000 exceeds 12000, so the popup appears and OnClick stops.
                    bool flag4 = totalStat + num > totalMaxStat;
                    if (flag4)
                    {
                        WinMgr.GetInstance().ShowYesNoPopup(limitTitle, limitBody, delegate()
                            {
                                this.m_isStep = true;
                                this.OnClick();
                            }, delegate
                            {
                                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("bug_fail"));
                            });
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Handles a pay-type reply. A null reply shows a failure message. An SDK reply starts a cash
    /// purchase or sends a server buy, depending on m_costType. An HTML reply with a url opens it.
    /// Any other reply does nothing.
    /// </summary>
    private void PayTypeCallBack(Dictionary<string, object> json)
    {
        bool flag = json == null;
        if (flag)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
        }
        else
        {
            bool flag2 = json.ContainsKey("type");
            if (flag2)
            {
                bool flag3 = json["type"].ToString() == "SDK";
                if (flag3)
                {
                    DBG.Log("点击活动礼包, SDK计费", DBG.LogSeverity.WARN);
                     bool flag4 = this.m_costType == TagEnum.CASH;
                    if (flag4)
                    {
                        Main.GetInstance().AddBuyGoodState(this.m_name);
                        this.BeginCashPurchase();
                        BlackMarketWinController.GetInstance().RefreshAllItems();
                    }
                    else
                    {
                        this.SendBuyDataToServer();
                    }
                }
                else
                {
                    bool flag5 = json["type"].ToString() == "HTML" && json.ContainsKey("url") && json["url"] != null;
                    if (flag5)
                    {
                        DBG.Log("点击活动礼包, HTML计费", DBG.LogSeverity.WARN);
                        Application.OpenURL(json["url"].ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offers that are not resource-only send "cash" as the second argument. Resource-only offers
    /// send the payment kind's name as both the second and third arguments. The reply goes to
    /// BuyCallBack.
    /// </summary>
    private void SendBuyDataToServer()
    {
        Debug.Log("isOnlyRes=" + this.m_current_type);
        bool flag = !this.m_Market.isOnlyRes;
        if (flag)
        {
            Main.GetInstance().GetServer().BuyCashGifts(this.m_type.ToString(), "cash", this.m_current_type.ToString(), Main.PostCustom.BlackMarket, new System.Action<Dictionary<string, object>>(this.BuyCallBack));
        }
        else
        {
            Main.GetInstance().GetServer().BuyCashGifts(this.m_type.ToString(), this.m_current_type.ToString(), this.m_current_type.ToString(), Main.PostCustom.BlackMarket, new System.Action<Dictionary<string, object>>(this.BuyCallBack));
        }
    }

    /// <summary>
    /// Passes the server reply to ResetBuyGoodState, with BeginCashPurchase as the follow-up
    /// action.
    /// </summary>
    private void BuyCallBack(Dictionary<string, object> callBackData)
    {
        Main.GetInstance().ResetBuyGoodState(callBackData, new System.Action(this.BeginCashPurchase));
    }

    /// <summary>
    /// Hands the item, the purchaser and the cost type to the purchase manager. Success calls
    /// OnPurchaseSuccess, and failure calls OnPurchaseFail.
    /// </summary>
    private void BeginCashPurchase()
    {
        Main.GetInstance().m_purchaseMgr.BeginCashPurchase(this.m_type, new System.Action<string>(this.OnPurchaseSuccess), new System.Action<bool>(this.OnPurchaseFail), this.m_itemPurchaser, this.m_costType);
    }

    /// <summary>
    /// Forwards the product id to the grant, then refreshes every card in the market window.
    /// </summary>
    public void OnPurchaseSuccess(string productId)
    {
        DBG.Log("执行购买成功下发物品的回调 OnPurchaseSuccess 商品ID: " + productId, DBG.LogSeverity.WARN);
        this.BeginResourcePackagePurchase(productId);
        BlackMarketWinController.GetInstance().RefreshAllItems();
    }

    /// <summary>
    /// For payments other than CASH, the price is subtracted locally and recorded before anything
    /// is granted.
    /// </summary>
    private void BeginResourcePackagePurchase(string productId = null)
    {
        bool flag = this.m_costType != TagEnum.CASH;
        if (flag)
        {
            // The price is the charge of the button clicked last, stored in m_costAmount.
            int num = this.m_costAmount.Get(ref MarketCell.costAmountCoefficients);
            Main.GetInstance().pm.SimSubtract(this.m_costType, num);
            BackgroundAnalysis.StatisticsResourcesSub(this.m_costType, num, ChangeReason.Mall);
            Debug.Log("扣除资源" + this.m_costType + num);
        }
        bool flag2 = !this.m_Market.isOnlyRes;
        if (flag2)
        {
            // Offers that are not resource-only are always granted with CASH as the cost type and
            // no callback. When they were paid with resources, success is also reported to the
            // server.
            this.m_itemPurchaser.PurchaseResourcePackage(this.m_type, productId, TagEnum.CASH, null);
            bool flag3 = this.m_costType != TagEnum.CASH;
            if (flag3)
            {
                Main.GetInstance().GetServer().SendItemBuySuccess(this.m_type.ToString());
            }
        }
        else
        {
            // For resource-only offers, the grant callback gives exactly one reward: the building
            // if set, else the spells if any, else the resource amount from SwitchAward.
            this.m_itemPurchaser.PurchaseResourcePackage(this.m_type, productId, this.m_costType, delegate
                {
                    PurchasedResourceHelperConfig purchasedResourceHelperConfig = this.m_marketItem.purchasedResourceHelperConfig;
                    bool flag4 = purchasedResourceHelperConfig == null;
                    if (!flag4)
                    {
                        bool flag5 = purchasedResourceHelperConfig.building != TagEnum.NULL;
                        if (flag5)
                        {
                            Debug.Log("建筑物");
                            // The building path also receives the charged amount and the cost
                            // type.
                            Main.GetInstance().BuildBuildingByEntityId(purchasedResourceHelperConfig.building, this.m_costAmount.Get(ref MarketCell.costAmountCoefficients), this.m_costType);
                        }
                        else
                        {
                            bool flag6 = purchasedResourceHelperConfig.spells.Count != 0;
                            if (flag6)
                            {
                                Debug.Log("雇佣兵=" + purchasedResourceHelperConfig.spells.Count);
                                Main.GetInstance().AddToSpellInventory(purchasedResourceHelperConfig.spells, this.m_marketItem);
                            }
                            else
                            {
                                Debug.Log("加资源");
                                // For example, with amount and amountF both 0 and amountG 5000,
                                // this adds 5000 GOLD.
                                int amount = int.Parse(this.SwitchAward(purchasedResourceHelperConfig)[1].ToString());
                                TagEnum resourceType = (TagEnum)((int)Enum.Parse(typeof(TagEnum), this.SwitchAward(purchasedResourceHelperConfig)[0].ToString()));
                                Main.GetInstance().pm.SimAdd(resourceType, amount);
                                BackgroundAnalysis.StatisticsResourcesAdd(resourceType, amount, GETRESON.SY_BLACKMARKET);
                                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getMonthCard_success"));
                            }
                        }
                        // Player state is saved only once the world has finished populating.
                        bool isWorldFinishedPopulating = GlobalVars.isWorldFinishedPopulating;
                        if (isWorldFinishedPopulating)
                        {
                            Main.GetInstance().SavePlayerState();
                        }
                    }
                });
        }
        this.UpdateData();
    }

    /// <summary>
    /// Picks the first non-zero field among amount, amountF, amountG and amountO, in that order,
    /// and returns ["NULL", 0] when all are zero. With amount 0 and amountF 300, the result is
    /// ["FOOD", 300] even if amountG is also set.
    /// </summary>
    private object[] SwitchAward(PurchasedResourceHelperConfig purchased)
    {
        object[] array = new object[2];
        bool flag = purchased.amount != 0;
        if (flag)
        {
            array[0] = "GEMS";
            array[1] = purchased.amount;
        }
        else
        {
            bool flag2 = purchased.amountF != 0;
            if (flag2)
            {
                array[0] = "FOOD";
                array[1] = purchased.amountF;
            }
            else
            {
                bool flag3 = purchased.amountG != 0;
                if (flag3)
                {
                    array[0] = "GOLD";
                    array[1] = purchased.amountG;
                }
                else
                {
                    bool flag4 = purchased.amountO != 0;
                    if (flag4)
                    {
                        array[0] = "OIL";
                        array[1] = purchased.amountO;
                    }
                    else
                    {
                        array[0] = "NULL";
                        array[1] = 0;
                    }
                }
            }
        }
        return array;
    }

    /// <summary>
    /// A cancelled purchase shows nothing; any other failure shows the generic failure popup.
    /// </summary>
    public void OnPurchaseFail(bool cancelled)
    {
        bool flag = !cancelled;
        if (flag)
        {
            string withLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail");
            Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title"), withLoc, null, null);
        }
    }

    /// <summary>
    /// True for the "treasure" and "crowns" categories only.
    /// </summary>
    private bool IsTreasure()
    {
        return this.m_category == "treasure" || this.m_category == "crowns";
    }

    /// <summary>
    /// Counts the entities tagged with type, adds modifier and removes gateModifier. For houses,
    /// starter houses are added on top. For example, 3 wall entities, modifier 0 and 2 gate bases
    /// give 1.
    /// </summary>
    private FuzzedInt GetNumberOnWorld(TagEnum type, int modifier, int gateModifier)
    {
        FuzzedInt fuzzedInt = FuzzedInt.Create(ref MarketCell.countCoefficients, 0);
        for (int i = 0; i < Main.GetInstance().tagQuery.Get(type).Count; i++)
        {
            fuzzedInt.Add(ref MarketCell.countCoefficients, 1);
        }
        fuzzedInt.Add(ref MarketCell.countCoefficients, modifier);
        fuzzedInt.Remove(ref MarketCell.countCoefficients, gateModifier);
        bool flag = type == TagEnum.house;
        if (flag)
        {
            for (int j = 0; j < Main.GetInstance().tagQuery.Get(TagEnum.starter_house).Count; j++)
            {
                fuzzedInt.Add(ref MarketCell.countCoefficients, 1);
            }
        }
        return fuzzedInt;
    }

    public void UpdateData()
    {
    }

    /// <summary>
    /// Returns whether the buy may go on, showing any blocking popup itself. Cash buys only check
    /// purchase availability. Resource-paid buys pass right away for stash items; otherwise they
    /// check the built count (for non-interactive calls) and then cost and citizens.
    /// </summary>
    private bool CheckPurchaseRequirements(bool interactive = true, int modifier = 0, bool ignoreCostChecks = false)
    {
        bool result;
        if (GlobalVars.isPurchasingBuilding)
        {
            result = false;
        }
        else
        {
            Main main = Main.GetInstance();
            bool flag = false;
            // Items whose tagConfig contains tag 20 cannot be bought while another purchase is in
            // progress.
            bool flag2 = this.m_marketItem != null && this.m_marketItem.tagConfig != null && this.m_marketItem.tagConfig.tags.Contains(20);
            if (flag2)
            {
                flag = true;
            }
            bool flag3 = flag && main.m_purchaseMgr.IsInPurchase();
            if (flag3)
            {
                DBG.Log("SpecialDeal---  cant buy chengbao or airplane: zh-cn id == 106556", DBG.LogSeverity.WARN);
                string withLoc = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
                string withLoc2 = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
                string withLoc3 = main.miscMessagesMgr.GetWithLoc("popup_ok");
                WinMgr.GetInstance().ShowOkClosePopup(withLoc, withLoc2, null, withLoc3, null);
                result = false;
            }
            else
            {
                bool flag4 = this.m_costType == TagEnum.CASH;
                if (flag4)
                {
                    // A cash buy passes if the purchase manager can purchase now or if the IAP
                    // switch is on.
                    bool flag5 = main.m_purchaseMgr.CanCurrentlyPurchase() || PackageConfig.instance.iphoneIAPSwitch;
                    if (flag5)
                    {
                        result = true;
                    }
                    else
                    {
                        Analytics.GetEvent<PaymentEvent>(null).ProductStep(this.m_name, "package_unavailable");
                        string title;
                        string body;
                        if (main.m_purchaseMgr.IsInPurchase())
                        {
                            DBG.Log("SpecialDeal---  cant buy chengbao or airplane: zh-cn id == 106556", DBG.LogSeverity.WARN);
                            title = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
                            body = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
                        }
                        else
                        {
                            title = main.miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");
                            body = main.miscMessagesMgr.GetWithLoc("purchase_system_not_available");
                        }
                        string okText = main.miscMessagesMgr.GetWithLoc("popup_ok");
                        WinMgr.GetInstance().ShowOkClosePopup(title, body, null, okText, null);
                        result = false;
                    }
                }
                else
                {
                    int stashCount = main.pm.GetStashCount(Tag.GetStringFromTag(this.m_type));
                    // If the item is in the stash, or godMode is on, all count and cost checks are
                    // skipped and m_fromStash is set.
                    bool flag6 = !Main.godMode && stashCount <= 0;
                    if (flag6)
                    {
                        bool fromStash = this.m_fromStash;
                        if (fromStash)
                        {
                            this.m_fromStash = false;
                        }
                        int gateModifier = 0;
                        // For walls, gate bases are subtracted from the wall count.
                        bool flag7 = this.m_type == TagEnum.wall;
                        if (flag7)
                        {
                            gateModifier = main.tagQuery.Get(TagEnum.gate_base).Count;
                        }
                        FuzzedInt numberOnWorld = this.GetNumberOnWorld(this.m_type, modifier, gateModifier);
                        // The built-count cap is checked only for non-interactive calls. OnClick
                        // passes interactive = true, so its clicks skip this check.
                        bool flag8 = !interactive;
                        if (flag8)
                        {
                            int totalMaxStat = main.pm.GetTotalMaxStat(this.m_type);
                            bool flag9 = this.m_type == TagEnum.town_hall;
                            if (flag9)
                            {
                                // The town hall is capped at one, whatever the max stat says.
                                totalMaxStat = 1;
                            }
                            bool flag10 = numberOnWorld.Get(ref MarketCell.countCoefficients) >= totalMaxStat;
                            if (flag10)
                            {
                                int ageRequirement = Util.GetAgeRequirement(this.m_type, modifier, false);
                                string techRequirement = Util.GetTechRequirement(this.m_type, modifier);
                                string text = UIMarkup.errorColor;
                                // With no age or tech requirement, the max-built message is used.
                                // An age requirement takes precedence over a tech requirement. The
                                // "add" wordings are used when at least one instance already
                                // exists.
                                bool flag11 = ageRequirement == -1 && techRequirement == string.Empty;
                                if (flag11)
                                {
                                    text += string.Format(main.miscMessagesMgr.GetWithLoc("market_max_built"), this.m_displayName);
                                }
                                else
                                {
                                    bool flag12 = ageRequirement > -1;
                                    if (flag12)
                                    {
                                        bool flag13 = numberOnWorld.Get(ref MarketCell.countCoefficients) > 0;
                                        if (flag13)
                                        {
                                            text += string.Format(main.miscMessagesMgr.GetWithLoc("market_add_age_requires"), this.m_displayName, Age.GetAgeName(ageRequirement));
                                        }
                                        else
                                        {
                                            text += string.Format(main.miscMessagesMgr.GetWithLoc("market_age_requires"), Age.GetAgeName(ageRequirement));
                                        }
                                    }
                                    else
                                    {
                                        bool flag14 = techRequirement != string.Empty;
                                        if (flag14)
                                        {
                                            bool flag15 = numberOnWorld.Get(ref MarketCell.countCoefficients) > 0;
                                            if (flag15)
                                            {
                                                text += string.Format(main.miscMessagesMgr.GetWithLoc("market_add_more_tech_requires"), this.m_displayName, techRequirement);
                                            }
                                            else
                                            {
                                                text += string.Format(main.miscMessagesMgr.GetWithLoc("market_add_tech_requires"), techRequirement);
                                            }
                                        }
                                    }
                                }
                                GlobalMessage.Add(text + UIMarkup.endMarkup);
                                result = false;
                                return result;
                            }
                        }
                        int totalStat = main.pm.GetTotalStat(this.m_costType);
                        int num = this.m_costAmount.Get(ref MarketCell.costAmountCoefficients);
                        // A ramping cost is the price of the next instance, so its index is the
                        // current count plus 1. Houses leave out starter houses: 4 counted houses,
                        // 1 of them a starter, give index 4.
                        bool flag16 = MarketItemConfig.HasRampingCosts(this.m_type);
                        if (flag16)
                        {
                            bool flag17 = this.m_type == TagEnum.house;
                            if (flag17)
                            {
                                int num2 = 0;
                                List<EntityController> byEntityId = Main.GetInstance().tagQuery.GetByEntityId(TagEnum.starter_house);
                                bool flag18 = byEntityId != null;
                                if (flag18)
                                {
                                    num2 = byEntityId.Count;
                                }
                                num = MarketItemConfig.GetRampingCost(this.m_type, numberOnWorld.Get(ref MarketCell.countCoefficients) - num2 + 1).GetAmount();
                            }
                            else
                            {
                                num = MarketItemConfig.GetRampingCost(this.m_type, numberOnWorld.Get(ref MarketCell.countCoefficients) + 1).GetAmount();
                            }
                        }
                        bool flag19 = !ignoreCostChecks;
                        if (flag19)
                        {
                            // If both resources and citizens are short, a combined popup appears
                            // with the resource shortfall; for example, a cost of 1500 against
                            // 1000 held is a shortfall of 500.
                            bool flag20 = totalStat < num && main.citizenManager.GetNumCitizensAvailable() < this.m_numCitizensRequired;
                            if (flag20)
                            {
                                bool flag21 = interactive;
                                if (flag21)
                                {
                                    WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(this.m_numCitizensRequired, num - totalStat, this.m_costType, "building", this.m_name, 0, new System.Action(this.UpdateData));
                                }
                                result = false;
                                return result;
                            }
                            else
                            {
                                // If only resources are short, the buy popup calls OnClick again
                                // once the player tops up.
                                bool flag22 = totalStat < num;
                                if (flag22)
                                {
                                    bool flag23 = interactive;
                                    if (flag23)
                                    {
                                        WinMgr.GetInstance().ShowResourceBuyPopup(num - totalStat, this.m_costType, "building", this.m_name, 1, new System.Action(this.OnClick));
                                    }
                                    result = false;
                                    return result;
                                }
                                else
                                {
                                    // If only citizens are short, the worker popup appears and the
                                    // result follows RailsMgr.Instance.IsEnabled().
                                    bool flag24 = main.citizenManager.GetNumCitizensAvailable() < this.m_numCitizensRequired;
                                    if (flag24)
                                    {
                                        bool flag25 = interactive;
                                        if (flag25)
                                        {
                                            Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", Tag.GetStringFromTag(this.m_type), 0);
                                            WinMgr.GetInstance().ShowWorkerFinishPopup(main.citizenManager.GetNumCitizensAvailable(), this.m_numCitizensRequired, null);
                                        }
                                        result = RailsMgr.Instance.IsEnabled();
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.m_fromStash = true;
                    }
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Records the spend, subtracts the cost and stores the cooldown start under the tag m_name +
    /// "_cooldown_start". It then saves the player model and sets the shield end time for the
    /// status model and the HUD.
    /// </summary>
    private void BeginTreatyPurchase()
    {
        PlayerModel pm = Main.GetInstance().pm;
        int totalStat = pm.GetTotalStat(this.m_costType);
        int totalMaxStat = pm.GetTotalMaxStat(this.m_costType);
        Analytics.Platform.SpendEvent("buy", "treaty", string.Empty, this.m_costType, this.m_costAmount.Get(ref MarketCell.costAmountCoefficients), this.m_name, 0, 1, totalStat, totalMaxStat, null);
        Debug.Log("this.m_costType = " + this.m_costType + "  m_costAmount = " + this.m_costAmount.Get(ref MarketCell.costAmountCoefficients));
        pm.SimSubtract(this.m_costType, this.m_costAmount.Get(ref MarketCell.costAmountCoefficients));
        BackgroundAnalysis.StatisticsResourcesSub(this.m_costType, this.m_costAmount.Get(ref MarketCell.costAmountCoefficients), ChangeReason.BUY_PEACE);
        TagEnum tagFromString = Tag.GetTagFromString(this.m_name + "_cooldown_start");
        Debug.Log(string.Concat(new object[]
    {
        "this.m_name = ",
        this.m_name,
        "  tagFromString = ",
        tagFromString,
        "  getTime = ",
        Main.getTime()
    }));
        pm.SetTreatyStartTime(tagFromString, (int)Main.getTime());
        Main.GetInstance().SavePlayerModel();
        PlayerStatusModel playerStatusModel = Main.GetInstance().player.GetPlayerStatusModel();
        TagEnum tagFromString2 = Tag.GetTagFromString(this.m_name);
        // The shield end is the unwarped current time plus the treaty length from
        // PeaceTreatyConfig for this item's tag. The cooldown start above uses getTime instead.
        double num = Main.getUnwarpedTime() + (double)PeaceTreatyConfig.Get(tagFromString2).GetTreatyLength(pm, true);
        playerStatusModel.shieldEndTime = num;
        playerStatusModel.shieldHidden = false;
        PlayerStatusQuery.Update(playerStatusModel, false, false);
        Analytics.Platform.ShieldEvent("on", "purchase", PeaceTreatyConfig.Get(tagFromString2).GetTreatyLength(pm, true), null);
        WinMgr.GetInstance().hudWin.SetShieldEndTime(playerStatusModel.shieldEndTime);
    }


    /// <summary>
    /// Logs the flip to the debug event history before toggling the card.
    /// </summary>
    private void OnInfoButtonClick()
    {
        DBG.AddEventHistory("flip_card_click:" + this.titleLabel.text);
        this.FlipCard();
    }

    /// <summary>
    /// These fields must be set before OnClick runs, because OnClick derives m_costType from
    /// m_current_type and reads m_costAmount. charge_one is cast to int for the price.
    /// </summary>
    private void OnButtonOneClick()
    {
        this.m_current_type = this.m_Market.costType_one;
        this.m_current_cost = this.m_Market.chargeOne_str;
        bool flag = this.m_current_type == BUY_TYPE.RMB;
        if (flag)
        {
            this.m_current_cost = Util.GetChargeFormat(this.m_current_cost);
        }
        this.m_costAmount.Set(ref MarketCell.costAmountCoefficients, (int)this.m_Market.charge_one);
        this.OnClick();
    }

    /// <summary>
    /// Same as OnButtonOneClick, but takes the second button's cost type, price string and charge.
    /// </summary>
    private void OnButtonTwoClick()
    {
        this.m_current_type = this.m_Market.costType_two;
        this.m_current_cost = this.m_Market.chargeTwo_str;
        bool flag = this.m_current_type == BUY_TYPE.RMB;
        if (flag)
        {
            this.m_current_cost = Util.GetChargeFormat(this.m_current_cost);
        }
        this.m_costAmount.Set(ref MarketCell.costAmountCoefficients, (int)this.m_Market.charge_two);
        this.OnClick();
    }
}
