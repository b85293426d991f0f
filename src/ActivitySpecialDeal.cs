/*
 * Shows one special-deal package from an ActivityConfig and runs its purchase and countdown.
 * ShowSpecialDeal fills the one- or two-slot layout, price label, discount badge and buy button
 * position. A buy click asks the server for a pay type, then either starts an SDK cash purchase
 * through the purchase manager or opens an HTML payment URL. A successful purchase removes the
 * activity entry, reports revenue and updates server stats. Timed activities count down each
 * second in FixedUpdate against server time and remove their entry once time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivitySpecialDeal : ActivityBase {
#region Exposed to editor
	public GameObject buyButton;
	public UILabel buyButtonLabel;

	public UILabel titleLabel;
	public UILabel bodyLabel;

	public GameObject slotOne;
	public GameObject slotTwo;
	public GameObject slotCenter;

	public UILabel slotOneTitle;
	public UILabel slotOnePrice;
	public UISprite slotOneSprite;
	public UISprite slotOneCardSprite;

	public GameObject slotOneInfoButton;
	public UILabel slotOneDescriptionLabel;
	public UISprite slotOneDescriptionSprite;
	public UISprite slotOneDescriptionCarat;

	public UILabel slotTwoTitle;
	public UILabel slotTwoPrice;
	public UISprite slotTwoSprite;
	public UISprite slotTwoCardSprite;

	public GameObject slotTwoInfoButton;
	public UILabel slotTwoDescriptionLabel;
	public UISprite slotTwoDescriptionSprite;
	public UISprite slotTwoDescriptionCarat;

	public UILabel slotCenterTitle;
	public UILabel slotCenterPrice;
	public UISprite slotCenterSprite;
	public UISprite slotCenterCardSprite;

	public GameObject slotCenterInfoButton;
	public UILabel slotCenterDescriptionLabel;
	public UISprite slotCenterDescriptionSprite;
	public UISprite slotCenterDescriptionCarat;

	public GameObject plusSprite;
	public GameObject m_discount;
	public UISprite m_dicImage;
	public UILabel m_disLab;
	public UISprite m_persion;
	public GameObject m_centerObj;
	public Vector3 m_hasPersion;
	/// <summary>
	/// Two local positions for m_centerObj: m_hasPersion is used when the activity has a perImage,
	/// m_notPersion when it has none.
	/// </summary>
	public Vector3 m_notPersion;
#endregion



	private ItemPurchaser m_itemPurchaser;
	private static Dictionary<string, MarketSlotController.CashGift> giftMap;
	private MarketSlotController.CashGift purchseCardType;

	/// <summary>
	/// One buy-button position per layout, picked in ShowSpecialDeal: 0 for two items without
	/// perImage, 1 for two with, 2 for one without, 3 for one with.
	/// </summary>
	public Vector3[] m_button_pos = new Vector3[4] ;

	/// <summary>
	/// Seconds left on a timed activity, worked out from endDateTime minus the current server time.
	/// </summary>
	private double m_ts;

	private ActivityConfig m_activity = null;
	private float m_delataTime;
	/// <summary>
	/// Static, so all instances share it; it holds the activityId from the latest ShowSpecialDeal
	/// call, and OnPurchaseSuccess removes the entry with that id.
	/// </summary>
	private static string m_currentName = string.Empty;

	private void Awake()
	{
		Init();
	}

	private void BeginCashPurchase()
	{
		// If the package has no EntityConfig, the currency type stays TagEnum.NULL.
		EntityConfig config = EntityConfig.Get(m_activity.packageKey);
		TagEnum currencyType = TagEnum.NULL;

		if (config != null)
		{
			currencyType = config.GetCostType();
		}

		Main.GetInstance().m_purchaseMgr.BeginCashPurchase(
			m_activity.packageKey,
			OnPurchaseSuccess,
			OnPurchaseFail,
			m_itemPurchaser,
			currencyType);
	}

	private void FlipCenterCard()
	{
		// The sprite and carat follow the label's state, so all three show or hide together.
		bool enabled = !slotCenterDescriptionLabel.gameObject.activeSelf;
		slotCenterDescriptionLabel.gameObject.SetActive(enabled);
		slotCenterDescriptionSprite.gameObject.SetActive(enabled);
		slotCenterDescriptionCarat.gameObject.SetActive(enabled);
	}

	private void FlipOneCard()
	{
		bool enabled = !slotOneDescriptionLabel.gameObject.activeSelf;
		slotOneDescriptionLabel.gameObject.SetActive(enabled);
		slotOneDescriptionSprite.gameObject.SetActive(enabled);
		slotOneDescriptionCarat.gameObject.SetActive(enabled);
	}

	private void FlipTwoCard()
	{
		bool enabled = !slotTwoDescriptionLabel.gameObject.activeSelf;
		slotTwoDescriptionLabel.gameObject.SetActive(enabled);
		slotTwoDescriptionSprite.gameObject.SetActive(enabled);
		slotTwoDescriptionCarat.gameObject.SetActive(enabled);
	}

	private void HandlePurchaseFail(bool cancelled)
	{
		// A cancelled purchase shows nothing; only a real failure shows the popup.
		if (!cancelled)
		{
			string errMsg = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail") ;
			Util.GenericPopup(
				Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title"), 
				errMsg, 
				null, null);
			return;
		}
		
	}

	private bool BuySuccessLogic()
	{
		// Builds an entity from the package config only to read its store id, then buys a quantity
		// of 1.
		EntityController config = GameObjectFactory.CreateEntityByConfig(m_activity.packageKey, Main.GetInstance().pm);
		int storeId = config.GetStoreId();
		Main.GetInstance().m_purchaseMgr.PurchaseItem(
			m_activity.packageKey, 
			storeId, 
			1, 
			null, 
			null);

		return true;
	}

	private void HandlePurchaseSuccess(string transactionId)
	{
		GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_success_by_charge"));
		DBG.Log("执行购买礼包成功的处理逻辑,礼包ID: " + transactionId, DBG.LogSeverity.WARN);
		EntityConfig config = EntityConfig.Get(m_activity.packageKey);
		// Store cost is divided by 100, so a cost of 499 is reported as 4.99.
		var cashAmount = ((double)config.GetStoreCostAmount()) / 100.0;

		//Report the revenue to analytics
		int playerGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
		// Revenue is sent with 0 crowns purchased and the currency code "usd".
		int gemsBought = 0;
		Analytics.Platform.RevenueEvent(
			crown_wallet_size: playerGems,
			currency_code: @"usd",
			name: @"store",
			sale_id: 0,
			sku: m_activity.packageKey,
			total: cashAmount,
			crowns_purchased: gemsBought,
			transaction_id: transactionId);

		DBG.Log("Buy SpecialDeal success and send goods to player", DBG.LogSeverity.WARN);
		// Tells the server the purchase went through, passing the transaction id.
		Main.GetInstance().pm.SetServerStats(0, new int[] { 1 }, transactionId);
	}

	private void PayTypeCallBack(Dictionary<string, object> json)
	{
		// A null reply means the pay type could not be fetched, so the player gets a message and
		// nothing is bought.
		if(json == null)
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc ("getPayType_fail"));
			return;
		}

		if(json.ContainsKey("type"))
		{
			if(json["type"].ToString() == "SDK")
			{
				DBG.Log ("点击活动礼包, SDK计费", DBG.LogSeverity.WARN);
				BeginCashPurchase();
			}
			else if (json["type"].ToString() == "HTML")
			{
				// HTML billing opens the URL only if the reply has a non-null "url" entry;
				// otherwise the click does nothing.
				if(json.ContainsKey("url") && json["url"] != null)
				{
					DBG.Log ("点击活动礼包, HTML计费", DBG.LogSeverity.WARN);
					Application.OpenURL(json["url"].ToString());
				}

			}
		}
	}

	private void Init()
	{
		// Awake runs Init once, so each listener is added once. The buy handler reads m_activity
		// when it is clicked, so ShowSpecialDeal must have run first.
		m_itemPurchaser = new ItemPurchaser();
		UIEventListener listener;
		listener = UIEventListener.Get(buyButton);
		listener.onClick += _ => 
		{
			DBG.AddEventHistory("special_deal_" + titleLabel.text + "_do_click");
			Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "click_package");
			Main main = Main.GetInstance();

			// The unavailable popup shows only if the purchase manager cannot buy now and
			// iphoneIAPSwitch is off; with the switch on, the pay-type request goes out anyway.
			if (!main.m_purchaseMgr.CanCurrentlyPurchase() && !PackageConfig.instance.iphoneIAPSwitch)
			{
				Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "package_unavailable");
				string popupMessage;
				string popupTitle;
				// Tells a purchase already in progress apart from a purchase system that is down,
				// so each gets its own text.
				if (main.m_purchaseMgr.IsInPurchase())
				{
					// purchase is ongoing
					popupTitle = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
					popupMessage = main.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
				}
				else
				{
					popupTitle = main.miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");	
					popupMessage = main.miscMessagesMgr.GetWithLoc("purchase_system_not_available"); 
				}
				string popupActionButton = main.miscMessagesMgr.GetWithLoc("popup_ok");
				
				WinMgr.GetInstance().ShowOkClosePopup(popupTitle, popupMessage, null, popupActionButton, null);
			}
			else
			{
				Main.GetInstance().GetServer().GetPayType(m_activity.packageKey.ToString(),"act",0,PayTypeCallBack);
			}
		};

		listener = UIEventListener.Get(slotOneInfoButton);
		listener.onClick += _ => FlipOneCard();

		listener = UIEventListener.Get(slotTwoInfoButton);
		listener.onClick += _ => FlipTwoCard();

		listener = UIEventListener.Get(slotCenterInfoButton);
		listener.onClick += _ => FlipCenterCard();
	}

	private void BuyCallBack(Dictionary<string, object> callBackData)
	{
		// BeginCashPurchase is passed as the follow-up step, then the selected card type is reset
		// to NONE.
		Main.GetInstance().ResetBuyGoodState(callBackData, BeginCashPurchase);
		purchseCardType = MarketSlotController.CashGift.NONE;
	}

	private void SendBuyDataToServer()
	{
		// Posts the package key with fixed "editor" strings under the ActivityMarket post type;
		// the reply goes to BuyCallBack.
		Main.GetInstance().GetServer().BuyCashGifts(
			m_activity.packageKey.ToString(),
			"editor",
			"editor",
			Main.PostCustom.ActivityMarket,
			BuyCallBack
		);
	}

	private void InitDoubleItemSlots()
	{
		slotOne.SetActive(true);
		slotTwo.SetActive(true);
		slotCenter.SetActive(false);
		plusSprite.SetActive(true);

		// Needs at least two content entries; entries past the second are not shown.
		Content contentOne = m_activity.content[0];
		Content contentTwo = m_activity.content[1];

		slotOneSprite.SetUISpriteNameUsingXmlId(contentOne.slotSprite, false);
		slotOneSprite.SetOriginalSize();
		slotOneTitle.text = contentOne.GetSlotTitleAlt();
		slotOnePrice.text = contentOne.GetSlotAmount() + UIMarkup.GetResourceTextIcon(contentOne.slotResourceKey);

		slotTwoSprite.SetUISpriteNameUsingXmlId(contentTwo.slotSprite, false);
		slotTwoSprite.SetOriginalSize();
		slotTwoTitle.text = contentTwo.GetSlotTitleAlt();
		slotTwoPrice.text = contentTwo.GetSlotAmount() + UIMarkup.GetResourceTextIcon(contentTwo.slotResourceKey);

		slotOneDescriptionLabel.text = contentOne.GetSlotDesc();
		slotTwoDescriptionLabel.text = contentTwo.GetSlotDesc();
	}
	
	private void InitSingleItemSlot()
	{
		slotOne.SetActive(false);
		slotTwo.SetActive(false);
		slotCenter.SetActive(true);
		plusSprite.SetActive(false);

		// Uses only the first content entry, so content must hold at least one.
		Content content = m_activity.content[0];

		slotCenterSprite.SetUISpriteNameUsingXmlId(content.slotSprite, false);
		slotCenterSprite.SetOriginalSize();
		slotCenterTitle.text = content.GetSlotTitleAlt();
		slotCenterPrice.text = content.GetSlotAmount() + UIMarkup.GetResourceTextIcon(content.slotResourceKey);

		slotCenterDescriptionLabel.text = content.GetSlotDesc();
	}
	

	/// <summary>
	/// Hides all three description panels. ShowSpecialDeal also calls this, so each deal opens with
	/// its cards face up.
	/// </summary>
	private void OnDisable()
	{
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

	private void OnPurchaseFail(bool canceled)
	{
		Debug.LogError("OnPurchaseFail=" + canceled);
		HandlePurchaseFail(canceled);
	}

	private void OnPurchaseSuccess(string transactionId)
	{
		// Removes the entry named by the shared static m_currentName, not by this instance's
		// m_activity.
		ActivityWinController.GetInstance().DestorySingleItem(m_currentName);
		DBG.Log("Buy SpecialDeal success callback 商品Id: " + transactionId.ToString() + "  玩家Id: " + Main.GetInstance().player.id.id.ToString(), DBG.LogSeverity.WARN);
		HandlePurchaseSuccess(transactionId);
	}

	public void ShowSpecialDeal(ActivityConfig act)
	{
		m_activity = act;
		SetActivityBG(act);
		m_currentName = act.activityId;
		// An empty perImage hides the portrait sprite and moves the center group to m_notPersion.
		m_persion.enabled = act.perImage == string.Empty ? false : true;
		if (act.perImage != string.Empty) m_persion.SetUISpriteNameUsingXmlId(act.perImage,false);
		m_centerObj.transform.localPosition = act.perImage == string.Empty ? m_notPersion : m_hasPersion;
		string albeBtnLabel = string.Empty;
		// Example: two content entries and a perImage give index 1; one entry and no perImage give
		// index 2.
		int index = act.content.Count > 1 ? (act.perImage == string.Empty ? 0 :1 ):(act.perImage == string.Empty ? 2 : 3) ;
		#region button label
		var config = EntityConfig.Get(act.packageKey);
        // Cost in store units divided by 100 and turned into a string; a cost of 600 gives "6".
        albeBtnLabel = Util.GetChargeFormat(( config.GetStoreCostAmount() / 100.0).ToString ());
		#endregion

		// A non-empty price description from the activity overrides the formatted cash price.
		buyButtonLabel.text = act.GetpriceDes() ==  string.Empty ?albeBtnLabel :act.GetpriceDes();

		if (act.content.Count >1)
		{
			InitDoubleItemSlots();
			slotOneCardSprite.SetUISpriteNameUsingXmlId(act.content[0].icon,false);
			slotTwoCardSprite.SetUISpriteNameUsingXmlId(act.content[1].icon,false);
		}
		else
		{
			InitSingleItemSlot();
			slotCenterCardSprite.SetUISpriteNameUsingXmlId(act.content[0].icon,false);
		}

		// The discount badge shows only if GetDiscount returns non-empty text; the icon is set
		// only if discountIcon is set.
		m_discount.SetActive(act.GetDiscount()!=string.Empty);
		if(act.discountIcon != string.Empty) m_dicImage.SetUISpriteNameUsingXmlId(act.discountIcon,false);
		if(act.discountIcon != string.Empty) m_dicImage.SetOriginalSize();
		m_disLab.text = act.GetDiscount();

		buyButton.transform.localPosition = m_button_pos[index];
		
		Analytics.GetEvent<PaymentEvent>().ProductStep(Tag.GetStringFromTag(m_activity.packageKey), "view_special_deal");
		OnDisable();
		// Activities without a time limit stop here, and FixedUpdate ignores them.
		if (!act.isTimeAct) return;	

		m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;

		m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts));
	}

	private void FixedUpdate()
	{
		if (m_activity == null) return;
		if (!m_activity.isTimeAct) return;

		// Removal is checked before the next refresh, so the entry goes on the first FixedUpdate
		// after m_ts reaches zero or less.
		if (m_ts <= 0)
		{
			ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
			return;
		}

		m_delataTime += Time.deltaTime;
		// Reads server time again about once a second instead of subtracting, so the countdown
		// stays in line with the server. The timer is reset to 0, so the part past one second is
		// dropped.
		if (m_delataTime >= 1)
		{
			m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
			m_delataTime = 0;
			m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts));
		}
	}

	private void InitActivityTime()
	{
		// Same removal as FixedUpdate when time is up; otherwise it shows the raw formatted time
		// and takes one second off m_ts per call.
		if (m_ts <= 0)
		{
			ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
			return;
		}
		
		m_timeLab.text = Util.FormatTime(m_ts);
		--m_ts;
	}
}
