/*
 * Runs one market card in the shop. `init` reads the item's config by name, branches on its
 * purchase type (resource package, treaty, upgradeable building or wonder) and fills in cost,
 * build time, sprite and description. `UpdateUI` then works out ramping cost, limits, discount,
 * requirements and enabled state again on every redraw; `OnEnable`, clicks and purchase callbacks
 * trigger these redraws. A click goes through `OnClick`, which runs `CheckPurchaseRequirements`
 * and then opens a confirmation popup, asks the server for a pay type, or hands placement to the
 * `ItemPurchaser`. Store purchases report back through `OnPurchaseSuccess` and `OnPurchaseFail`.
 * Costs, times and counts live in `FuzzedInt`/`FuzzedLong` values, each created and read here with
 * one of the two static coefficient structs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketSlotController : MonoBehaviour
{
	public enum CashGift
	{
		NONE = 0,
		STARTER = 1,
		ESTATE = 2,
		GEMS = 3,
	}

	private const int FAKE_RANDOM = 123456789;

	private const uint COST_XOR1 = 3155538902u;

	private const uint COST_XOR2 = 3201729444u;

	/// <summary>
	/// These four strings are the `MarketItemConfig.purchaseType` values the class branches on.
	/// `init`, `OnClick` and the `Is*` helpers compare against literal copies of them, so a rename
	/// has to reach those comparisons as well.
	/// </summary>
	public const string RESOURCE_PACKAGE = "resource_package";

	public const string TREATY = "treaty";

	public const string UPGRADEABLE_BUILDING = "upgradeable_building";

	public const string WONDER = "wonder";

	/// <summary>
	/// Both coefficient sets hold the same values. The cost amount and the discount start and end
	/// times use this one; building counts use `countCoefficients`. A value must be read with the
	/// same set it was created with, as every access in this class does.
	/// </summary>
	private static FuzzingCoefficients costAmountCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = COST_XOR1,
		xor2 = COST_XOR2
	};

	private static FuzzingCoefficients countCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = COST_XOR1,
		xor2 = COST_XOR2
	};

	/// <summary>
	/// Set by `init`, cleared by `Reset`. `IsDataNull` reports whether the slot currently holds an
	/// item.
	/// </summary>
	public MarketItemConfig marketItemConfig;

	private string m_name;

	private string m_displayName;

	private TagEnum m_type;

	/// <summary>
	/// Set only for fill-resource packages. `UpdateUI` treats a nonzero key as the sign that the
	/// gem cost must be worked out again from free storage.
	/// </summary>
	private TagEnum m_fillResourceKey;

	/// <summary>
	/// Fraction of the free storage a fill package buys; 0.5 means half of (max minus current).
	/// </summary>
	private float m_fillResourcePercent;

	private TagEnum m_costType;

	private int m_numCitizensRequired;

	/// <summary>
	/// Price of the item. For `CASH` items it is in hundredths of the currency unit. For
	/// `_variable_amount` packages it holds a resource amount rather than gems.
	/// </summary>
	private FuzzedInt m_costAmount;

	/// <summary>
	/// True while the item's config marks a discount (state 1). `Update` clears it when the
	/// discount time runs out.
	/// </summary>
	private bool m_isDisCount;

	private FuzzedLong m_startTime;

	private FuzzedLong m_endTime;

	/// <summary>
	/// Discount percentage scaled by 0.01; a config value of 80 gives 0.8, which `UpdateUI` shows
	/// as 8 followed by the localized discount suffix.
	/// </summary>
	private float m_discount;

	/// <summary>
	/// Set after the first `OnEnable` redraw; later redraws hide the "new" label.
	/// </summary>
	private bool m_wasSeen;

	/// <summary>
	/// Starts true. `SetEnabled` writes it each redraw, and `OnClick` and
	/// `CheckPurchaseRequirements` read it to decide whether a click may buy.
	/// </summary>
	private bool m_enabled = true;

	/// <summary>
	/// Multi-drop and draggable items chain a further placement after each confirmed one, inside
	/// `BeginUpgradeableBuildingPurchase`.
	/// </summary>
	private bool m_multiDrop;

	private bool m_draggablePurchase;

	/// <summary>
	/// Set when a stashed copy (or god mode) lets a building skip cost checks. Cleared on cancel or
	/// when no stash is left.
	/// </summary>
	private bool m_fromStash;

	private float m_buildTime;

	private string m_category;

	private int m_ageReq;

	private ItemPurchaser m_itemPurchaser;

	private EntityConfig m_marketItem;

	public UILabel titleLabel;

	public UILabel costLabel;

	public UILabel cooldownLabel;

	public UILabel limitLabel;

	public UILabel timeLabel;

	public UILabel resourcesLabel1;

	public UILabel resourcesLabel2;

	public UISprite BG;

	public UISprite timeBacking;

	public GameObject frontWin;

	public UILabel citizenLabel;

	public UILabel newLabel;

	public UILabel descriptionLabel;

	public UILabel unlockMoreLabel;

	public UISprite descriptionSprite;

	public UISprite descriptionCarat;

	public tkUISprite frontSprite;

	public UISprite backSprite;

	public UISprite buttonSprite;

	public GameObject infoButton;

	public UISprite infoButtonSprite;

	public GameObject disCountTip;

	public List<Transform> cornerPos;

	public UISprite disCountSprite;

	public UILabel disCountLabel;

	public UILabel timeLeftLabel;

	public UILabel cornerLabel;

	public UISprite cornerSprite;

	private CashGift purchseCardType;

	/// <summary>
	/// When false, the `Init*` methods skip attaching the flip handler to the info button.
	/// </summary>
	private bool isinitMarketSlot;

	/// <summary>
	/// When true, the card shows its description side; `UpdateUI` toggles the description widgets
	/// from this flag.
	/// </summary>
	public bool m_isFlipped;

	public int order;

	public int maxShowAge;

	public Vector3 timeLabelActivePos = new Vector3(-209f, -143f, 0f);

	public Vector3 timeLabelInActivePos = new Vector3(-209f, -230f, 0f);

	public Color32 infoButtonEnableColor;

	public Color32 infoButtonDisableColor;

	/// <summary>
	/// `color` and `color2` start at the disabled tints. `SetEnabled` swaps them to the enabled
	/// tints only when the enabled state actually changes.
	/// </summary>
	private Color color = new Color(0.8f, 0.8f, 0.8f, 0.5f);

	private Color color2 = new Color(0f, 0f, 0f, 0.5f);

	private Vector3 fontSpriteVec = new Vector3(0f, 60f, 0f);

	private Color inActiveColor = Color.clear;

	/// <summary>
	/// Enabled state from the previous `SetEnabled` call. It starts false, which matches the
	/// starting disabled tints.
	/// </summary>
	private bool tempEnable;

	/// <summary>
	/// Optional callback passed to `init`. It is invoked after a confirmed gem purchase of a
	/// resource package or treaty.
	/// </summary>
	private Action BuySuccess;

	/// <summary>
	/// Hands the slot's type, cost type and purchaser to the purchase manager along with this
	/// slot's success and fail callbacks. It is reached from `PayTypeCallBack`, `BuyMonthCallBack`,
	/// and from `BuyCallBack` through `ResetBuyGoodState`.
	/// </summary>
	private void BeginCashPurchase()
	{
		Main.GetInstance().m_purchaseMgr.BeginCashPurchase(m_type, OnPurchaseSuccess, OnPurchaseFail, m_itemPurchaser, m_costType);
	}

	// A variable-amount package holds the resource amount; its price is that amount in gems.
	private int GetShownCost()
	{
		int cost = m_costAmount.Get(ref costAmountCoefficients);
		// The same `_variable_amount` substring test on the tag name appears in several methods.
		// All of them must agree that `m_costAmount` holds resources, not gems, for these items.
		if (Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
		{
			cost = BuyoutCalculator.ConvertResourcesToGems(cost, m_fillResourceKey);
		}
		return cost;
	}

	/// <summary>
	/// A variable-amount package is bought by its stored resource amount. Any other package passes
	/// `productId` (null from the gem confirmation popup, the store id from `OnPurchaseSuccess`)
	/// together with the cost type.
	/// </summary>
	private void BeginResourcePackagePurchase(string productId = null)
	{
		if (Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
		{
			m_itemPurchaser.PurchaseResourcePackage(m_type, m_costAmount.Get(ref costAmountCoefficients));
		}
		else
		{
			m_itemPurchaser.PurchaseResourcePackage(m_type, productId, m_costType);
		}
	}

	/// <summary>
	/// Reached from the gem confirmation popup after `CheckTreatyPurchaseRequirements` passed. It
	/// takes payment, records the cooldown start, saves, then turns on the shield. The cooldown
	/// stat must be written before `UpdateUI` runs so the card shows the cooldown.
	/// </summary>
	private void BeginTreatyPurchase()
	{
		PlayerModel pm = Main.GetInstance().pm;
		int totalStat = pm.GetTotalStat(m_costType);
		int totalMaxStat = pm.GetTotalMaxStat(m_costType);
		// Analytics receives the balance read before the subtraction below.
		Analytics.Platform.SpendEvent("buy", "treaty", string.Empty, m_costType, m_costAmount.Get(ref costAmountCoefficients), m_name, 0, 1, totalStat, totalMaxStat);
		Debug.Log("this.m_costType = " + m_costType + "  m_costAmount = " + m_costAmount.Get(ref costAmountCoefficients));
		pm.SimSubtract(m_costType, m_costAmount.Get(ref costAmountCoefficients));
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(m_costType, m_costAmount.Get(ref costAmountCoefficients), BgAnalysis.ChangeReason.BUY_PEACE);
		TagEnum tagFromString = Tag.GetTagFromString(m_name + "_cooldown_start");
		Debug.Log("this.m_name = " + m_name + "  tagFromString = " + tagFromString + "  getTime = " + Main.getTime());
		// The current time is truncated to whole seconds and stored in the `<name>_cooldown_start`
		// stat. `CheckTreatyPurchaseRequirements` and `UpdateUI` add the config cooldown to this
		// stat to find when the treaty can be bought again.
		pm.SetTreatyStartTime(tagFromString, (int)Main.getTime());
		Main.GetInstance().SavePlayerModel();
		PlayerStatusModel playerStatusModel = Main.GetInstance().player.GetPlayerStatusModel();
		TagEnum treatyTag = Tag.GetTagFromString(m_name);
		// Shield end is unwarped time plus treaty length: at time 1,000 with a length of 3,600 the
		// shield ends at 4,600.
		double shieldEndTime = Main.getUnwarpedTime() + PeaceTreatyConfig.Get(treatyTag).GetTreatyLength(pm, true);
		playerStatusModel.shieldEndTime = shieldEndTime;
		playerStatusModel.shieldHidden = false;
		// The status model is pushed before the HUD reads `shieldEndTime`, so both show the same
		// end time.
		PlayerStatusQuery.Update(playerStatusModel);
		Analytics.Platform.ShieldEvent("on", "purchase", PeaceTreatyConfig.Get(treatyTag).GetTreatyLength(pm, true));
		WinMgr.GetInstance().hudWin.SetShieldEndTime(playerStatusModel.shieldEndTime);
	}

	/// <summary>
	/// First checks the type's limit, then starts placement. The confirm action completes the
	/// purchase, and for multi-drop or draggable items it calls itself again with the claimed
	/// positions, so one click can place several buildings until the limit stops the chain.
	/// </summary>
	private void BeginUpgradeableBuildingPurchase(bool first_placement, HashSet<Vector3> previouslyPurchased = null)
	{
		int gateCount = 0;
		if (m_type == TagEnum.wall)
		{
			gateCount = EntityController.GetCountByType(TagEnum.gate_base);
		}
		FuzzedInt count = FuzzedInt.Create(ref countCoefficients, 0);
		// Count example: 10 walls and 2 gate bases give 8, because gates sit on wall tiles and are
		// subtracted. At age 9 or more, houses also count starter houses.
		count.Add(ref countCoefficients, EntityController.GetCountByType(m_type));
		if (m_type == TagEnum.house && Main.GetInstance().pm.GetAge() >= 9)
		{
			count.Add(ref countCoefficients, EntityController.GetCountByType(TagEnum.starter_house));
		}
		count.Remove(ref countCoefficients, gateCount);
		int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(m_type);
		// Town hall is capped at one regardless of the stat.
		if (m_type == TagEnum.town_hall)
		{
			totalMaxStat = 1;
		}
		if (count.Get(ref countCoefficients) >= totalMaxStat)
		{
			GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), m_displayName) + UIMarkup.endMarkup);
			return;
		}
		// `StartPurchase` can return null; then no confirm or cancel actions are wired and nothing
		// else happens.
		ConfirmationOverlay confirmationOverlay = m_itemPurchaser.StartPurchase(m_type, first_placement, m_multiDrop, previouslyPurchased);
		if (confirmationOverlay != null)
		{
			confirmationOverlay.SetConfirmationAction(delegate
			{
				HashSet<Vector3> claimedPositionsOut;
				// First placements and non-draggable items use `CompletePurchase`; later draggable
				// steps use `DraggablePurchaseComplete`. A null result means success; an empty
				// string means failure with no message to show.
				string errorMessage = ((first_placement || !m_draggablePurchase) ? m_itemPurchaser.CompletePurchase(out claimedPositionsOut) : m_itemPurchaser.DraggablePurchaseComplete(out claimedPositionsOut));
				if (errorMessage == null)
				{
					if (m_multiDrop || m_draggablePurchase)
					{
						bool interactive = false;
						// Runs non-interactively, with costs ignored and the positions just
						// claimed added to the count. What decides whether another placement
						// starts is the limit (and the earlier early-outs). On failure the chain
						// stops and the pending purchase is cancelled.
						if (CheckPurchaseRequirements(interactive, claimedPositionsOut.Count, true))
						{
							bool first_placement2 = false;
							BeginUpgradeableBuildingPurchase(first_placement2, claimedPositionsOut);
						}
						else
						{
							m_fromStash = false;
							m_itemPurchaser.CancelPurchase();
						}
						if (m_type == TagEnum.wall)
						{
							// Gate bases are refreshed one frame later, after the new walls exist.
							Util.WaitForNextFrame(delegate
							{
								foreach (EntityController gateBase in Main.GetInstance().tagQuery.Get(TagEnum.gate_base))
								{
									gateBase.ForcedUpdateDisplay();
								}
							});
						}
					}
				}
				else if (!string.IsNullOrEmpty(errorMessage))
				{
					GlobalMessage.Add(errorMessage);
				}
			});
			// While the rails system is enabled and forbids cancelling, the overlay hides its
			// cancel button.
			bool hideCancel = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
			confirmationOverlay.SetCancelVisibility(!hideCancel);
			confirmationOverlay.SetCancelAction(delegate
			{
				m_fromStash = false;
				m_itemPurchaser.CancelPurchase();
			});
		}
	}

	/// <summary>
	/// Reached from the wonder yes/no popup. On success it adds 1 to `AGE_&lt;n&gt;_WONDER_BUILT`
	/// (for example `AGE_4_WONDER_BUILT` when the wonder needs age 4).
	/// `CheckWonderPurchaseRequirements` and `GetNumAvailableToBuild` read this stat to allow one
	/// wonder per age.
	/// </summary>
	private void BeginWonderPurchase()
	{
		ConfirmationOverlay confirmationOverlay = m_itemPurchaser.StartPurchase(m_type, true, false, null);
		confirmationOverlay.SetConfirmationAction(delegate
		{
			string errorMessage = m_itemPurchaser.CompletePurchase();
			if (errorMessage == null)
			{
				int ageRequirement = Util.GetAgeRequirement(m_type);
				Main.GetInstance().pm.SimAdd(Tag.GetTagFromString("AGE_" + ageRequirement + "_WONDER_BUILT"), 1);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(Tag.GetTagFromString("AGE_" + ageRequirement + "_WONDER_BUILT"), 1, BgAnalysis.GETRESON.NONE);
				Main.GetInstance().SavePlayerModel();
			}
			else
			{
				GlobalMessage.Add(errorMessage);
			}
		});
		confirmationOverlay.SetCancelAction(delegate
		{
			m_itemPurchaser.CancelPurchase();
		});
	}

	/// <summary>
	/// Checks run in this order: a building purchase already in progress, wonder rules, treaty
	/// rules (which decide alone), items with tag 20 during a store purchase, cash availability,
	/// stash, limit, then cost and citizens. `interactive` controls whether popups show, `modifier`
	/// adds hypothetical extra buildings to the count, and `ignoreCostChecks` skips the cost and
	/// citizen checks.
	/// </summary>
	private bool CheckPurchaseRequirements(bool interactive = true, int modifier = 0, bool ignoreCostChecks = false)
	{
		if (GlobalVars.isPurchasingBuilding)
		{
			return false;
		}
		if (IsWonder())
		{
			bool flag = CheckWonderPurchaseRequirements();
			if (!flag)
			{
				return flag;
			}
		}
		if (IsTreaty())
		{
			return CheckTreatyPurchaseRequirements();
		}
		Main instance = Main.GetInstance();
		bool flag2 = false;
		// Items whose tag list contains 20 cannot be bought while a store purchase is underway.
		if (m_marketItem != null && m_marketItem.tagConfig != null && m_marketItem.tagConfig.tags.Contains(20))
		{
			flag2 = true;
		}
		if (flag2 && instance.m_purchaseMgr.IsInPurchase())
		{
			DBG.Log("SpecialDeal---  cant buy chengbao or airplane: zh-cn id == 106556", DBG.LogSeverity.WARN);
			string withLoc = instance.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
			string withLoc2 = instance.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
			string withLoc3 = instance.miscMessagesMgr.GetWithLoc("popup_ok");
			WinMgr.GetInstance().ShowOkClosePopup(withLoc, withLoc2, null, withLoc3);
			return false;
		}
		if (m_costType == TagEnum.CASH)
		{
			// Cash items pass when the purchase manager can buy now or the IAP switch is on.
			// Otherwise a popup explains whether a purchase is underway or the store is
			// unavailable.
			if (instance.m_purchaseMgr.CanCurrentlyPurchase() || PackageConfig.instance.iphoneIAPSwitch)
			{
				return true;
			}
			Analytics.GetEvent<PaymentEvent>().ProductStep(m_name, "package_unavailable");
			string titleString;
			string bodyString;
			if (instance.m_purchaseMgr.IsInPurchase())
			{
				DBG.Log("SpecialDeal---  cant buy chengbao or airplane: zh-cn id == 106556", DBG.LogSeverity.WARN);
				titleString = instance.miscMessagesMgr.GetWithLoc("popup_purchase_underway_title");
				bodyString = instance.miscMessagesMgr.GetWithLoc("popup_purchase_underway_body");
			}
			else
			{
				titleString = instance.miscMessagesMgr.GetWithLoc("popup_purchase_fail_title");
				bodyString = instance.miscMessagesMgr.GetWithLoc("purchase_system_not_available");
			}
			string withLoc4 = instance.miscMessagesMgr.GetWithLoc("popup_ok");
			WinMgr.GetInstance().ShowOkClosePopup(titleString, bodyString, null, withLoc4);
			return false;
		}
		int stashCount = instance.pm.GetStashCount(Tag.GetStringFromTag(m_type));
		// With stash left, or in god mode, the else branch marks the purchase as coming from the
		// stash and skips all later checks.
		if (!Main.godMode && stashCount <= 0)
		{
			if (m_fromStash)
			{
				m_fromStash = false;
			}
			int gateModifier = 0;
			if (m_type == TagEnum.wall)
			{
				gateModifier = instance.tagQuery.Get(TagEnum.gate_base).Count;
			}
			FuzzedInt numberOnWorld = GetNumberOnWorld(m_type, modifier, gateModifier);
			// The limit check runs only for disabled slots or non-interactive calls. Enabled
			// interactive slots skip it; `UpdateUI` already disables non-cash buildings that reach
			// their count.
			if (!m_enabled || !interactive)
			{
				int totalMaxStat = instance.pm.GetTotalMaxStat(m_type);
				if (m_type == TagEnum.town_hall)
				{
					totalMaxStat = 1;
				}
				if (numberOnWorld.Get(ref countCoefficients) >= totalMaxStat)
				{
					int ageRequirement = Util.GetAgeRequirement(m_type, modifier);
					string techRequirement = Util.GetTechRequirement(m_type, modifier);
					string text = UIMarkup.errorColor;
					// Message choice: no age or tech requirement means the absolute maximum is
					// built. An age requirement wins over a tech one. Each wording differs by
					// whether at least one already exists.
					if (ageRequirement == -1 && techRequirement == string.Empty)
					{
						text += string.Format(instance.miscMessagesMgr.GetWithLoc("market_max_built"), m_displayName);
					}
					else if (ageRequirement > -1)
					{
						if (numberOnWorld.Get(ref countCoefficients) > 0)
						{
							text += string.Format(instance.miscMessagesMgr.GetWithLoc("market_add_age_requires"), m_displayName, Age.GetAgeName(ageRequirement));
						}
						else
						{
							text += string.Format(instance.miscMessagesMgr.GetWithLoc("market_age_requires"), Age.GetAgeName(ageRequirement));
						}
					}
					else if (techRequirement != string.Empty)
					{
						if (numberOnWorld.Get(ref countCoefficients) > 0)
						{
							text += string.Format(instance.miscMessagesMgr.GetWithLoc("market_add_more_tech_requires"), m_displayName, techRequirement);
						}
						else
						{
							text += string.Format(instance.miscMessagesMgr.GetWithLoc("market_add_tech_requires"), techRequirement);
						}
					}
					GlobalMessage.Add(text + UIMarkup.endMarkup);
					return false;
				}
			}
			int totalStat = instance.pm.GetTotalStat(m_costType);
			int a = GetShownCost();
			// A ramping cost uses the index of the next unit, count + 1. For houses the starter
			// houses are removed first: 3 houses plus 2 starter houses count as 5, giving index 5
			// − 2 + 1 = 4.
			if (MarketItemConfig.HasRampingCosts(m_type))
			{
				if (m_type == TagEnum.house)
				{
					int num = 0;
					List<EntityController> byEntityId = Main.GetInstance().tagQuery.GetByEntityId(TagEnum.starter_house);
					if (byEntityId != null)
					{
						num = byEntityId.Count;
					}
					a = MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients) - num + 1).GetAmount();
				}
				else
				{
					a = MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients) + 1).GetAmount();
				}
			}
			if (!ignoreCostChecks)
			{
				// When both resources and citizens are short, non-gem costs get a combined popup
				// for the missing amount. Cost 1,000 with 700 held asks for 300. Gem costs get
				// only the resource popup, which retries through `OnClick`.
				if (totalStat < a && instance.citizenManager.GetNumCitizensAvailable() < m_numCitizensRequired)
				{
					if (interactive)
					{
						if (m_costType != TagEnum.GEMS)
						{
							WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(m_numCitizensRequired, a - totalStat, m_costType, "building", m_name, 0, UpdateUI);
						}
						else
						{
							WinMgr.GetInstance().ShowResourceBuyPopup(a - totalStat, m_costType, "building", m_name, 1, OnClick);
						}
					}
					return false;
				}
				if (totalStat < a)
				{
					if (interactive)
					{
						WinMgr.GetInstance().ShowResourceBuyPopup(a - totalStat, m_costType, "building", m_name, 1, OnClick);
					}
					return false;
				}
				if (instance.citizenManager.GetNumCitizensAvailable() < m_numCitizensRequired)
				{
					if (interactive)
					{
						Analytics.GetEvent<DialogEvent>().View("worker_finish_popup", Tag.GetStringFromTag(m_type), 0);
						WinMgr.GetInstance().ShowWorkerFinishPopup(instance.citizenManager.GetNumCitizensAvailable(), m_numCitizensRequired);
					}
					// Missing citizens still pass while the rails system is enabled, after showing
					// the popup if interactive.
					return RailsMgr.Instance.IsEnabled();
				}
			}
		}
		else
		{
			m_fromStash = true;
		}
		return true;
	}

	/// <summary>
	/// Three gates: a visible shield that is still active, the cooldown, and the balance. Cooldown
	/// example: a start stat of 10,000, cooldown 86,400 and current time 50,000 leave 46,400
	/// seconds, so the purchase is refused.
	/// </summary>
	private bool CheckTreatyPurchaseRequirements()
	{
		PlayerStatusModel playerStatusModel = Main.GetInstance().player.GetPlayerStatusModel();
		if (playerStatusModel.shieldEndTime - Main.getTime() > 0.0 && !playerStatusModel.shieldHidden)
		{
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_active") + UIMarkup.endMarkup);
			return false;
		}
		TagEnum tagFromString = Tag.GetTagFromString(m_name);
		TagEnum tagFromString2 = Tag.GetTagFromString(m_name + "_cooldown_start");
		int totalStat = Main.GetInstance().pm.GetTotalStat(tagFromString2);
		PeaceTreatyConfig peaceTreatyConfig = PeaceTreatyConfig.Get(tagFromString);
		double num = (double)totalStat + peaceTreatyConfig.cooldown - Main.getTime();
		if (num > 0.0)
		{
			GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_cooldown"), peaceTreatyConfig.GetDisplayName(), UIMarkup.GetTimeString(num)) + UIMarkup.endMarkup);
			return false;
		}
		int totalStat2 = Main.GetInstance().pm.GetTotalStat(m_costType);
		int num2 = m_costAmount.Get(ref costAmountCoefficients);
		if (totalStat2 < num2)
		{
			WinMgr.GetInstance().ShowResourceBuyPopup(num2 - totalStat2, m_costType, "treaty", m_name, 0, OnClick);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Refuses a second wonder for the same age, and refuses a wonder whose age the player has not
	/// reached.
	/// </summary>
	private bool CheckWonderPurchaseRequirements(bool interactive = true)
	{
		int ageRequirement = Util.GetAgeRequirement(m_type);
		if (Main.GetInstance().pm.GetTotalStat(Tag.GetTagFromString("AGE_" + ageRequirement + "_WONDER_BUILT")) >= 1)
		{
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("market_one_wonder") + UIMarkup.endMarkup);
			return false;
		}
		if (ageRequirement > Main.GetInstance().pm.GetAge())
		{
			GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(ageRequirement)) + UIMarkup.endMarkup);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Hides the description widgets without clearing `m_isFlipped`, so the next `UpdateUI` shows
	/// them again if the card is still flipped.
	/// </summary>
	public void CloseInfo()
	{
		descriptionLabel.gameObject.SetActive(false);
		descriptionSprite.gameObject.SetActive(false);
		descriptionCarat.gameObject.SetActive(false);
	}

	public void FlipCard()
	{
		DBG.Log("FLIP CARD!!!!");
		m_isFlipped = !m_isFlipped;
		UpdateUI();
	}

	public string GetCategory()
	{
		return m_category;
	}

	public TagEnum GetEntityType()
	{
		return m_type;
	}

	/// <summary>
	/// Returns max minus the number on the world; max 4 with 3 placed gives 1. A built wonder of
	/// this age returns 0. The result is not clamped, so 5 placed with a max of 4 gives −1.
	/// </summary>
	public int GetNumAvailableToBuild()
	{
		int gateModifier = 0;
		if (m_type == TagEnum.wall)
		{
			gateModifier = Main.GetInstance().tagQuery.Get(TagEnum.gate_base).Count;
		}
		FuzzedInt numberOnWorld = GetNumberOnWorld(m_type, 0, gateModifier);
		int maxCount = Main.GetInstance().pm.GetTotalMaxStat(m_type);
		if (IsWonder() && (numberOnWorld.Get(ref countCoefficients) > 0 || Main.GetInstance().pm.GetTotalStat(Tag.GetTagFromString("AGE_" + m_ageReq + "_WONDER_BUILT")) > 0))
		{
			return 0;
		}
		return maxCount - numberOnWorld.Get(ref countCoefficients);
	}

	/// <summary>
	/// Builds the count one increment at a time, then adds `modifier` and subtracts `gateModifier`.
	/// Ten walls, modifier 3 and 2 gates give 11. Houses also add every starter house. The loop
	/// condition reads the query count again on each pass.
	/// </summary>
	private FuzzedInt GetNumberOnWorld(TagEnum type, int modifier, int gateModifier)
	{
		FuzzedInt fuzzedInt = FuzzedInt.Create(ref countCoefficients, 0);
		for (int i = 0; i < Main.GetInstance().tagQuery.Get(type).Count; i++)
		{
			fuzzedInt.Add(ref countCoefficients, 1);
		}
		fuzzedInt.Add(ref countCoefficients, modifier);
		fuzzedInt.Remove(ref countCoefficients, gateModifier);
		if (type == TagEnum.house)
		{
			for (int j = 0; j < Main.GetInstance().tagQuery.Get(TagEnum.starter_house).Count; j++)
			{
				fuzzedInt.Add(ref countCoefficients, 1);
			}
		}
		return fuzzedInt;
	}

	public bool IsDataNull()
	{
		return marketItemConfig == null;
	}

	/// <summary>
	/// Returns the slot to an empty, hidden state. `m_name` becomes an empty string, not null, so
	/// `OnEnable` would still redraw if the object were reactivated before the next `init`.
	/// </summary>
	public void Reset()
	{
		marketItemConfig = null;
		maxShowAge = 0;
		m_name = string.Empty;
		m_category = string.Empty;
		m_type = TagEnum.NULL;
		m_costType = TagEnum.NULL;
		base.enabled = true;
		m_isFlipped = false;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the name, type and callback first, and creates the fuzzed values at zero before any
	/// `Init*` method writes them. If the object was inactive, the `SetActive(true)` in each branch
	/// triggers `OnEnable` and so `UpdateUI`, which relies on every field set above.
	/// </summary>
	public void init(ItemPurchaser itemPurchaser, string name, string category, int maxShowAge = 0, MarketItemConfig _marketItemConfig = null, bool isInitMarketSlot = true, Action buySuccessCall = null)
	{
		isinitMarketSlot = isInitMarketSlot;
		marketItemConfig = _marketItemConfig;
		m_itemPurchaser = itemPurchaser;
		this.maxShowAge = maxShowAge;
		m_name = name;
		m_type = Tag.GetTagFromString(name);
		m_category = category;
		BuySuccess = buySuccessCall;
		m_costAmount = FuzzedInt.Create(ref costAmountCoefficients, 0);
		m_startTime = FuzzedLong.Create(ref costAmountCoefficients, 0L);
		m_endTime = FuzzedLong.Create(ref costAmountCoefficients, 0L);
		string purchaseType = MarketItemConfig.GetByName(m_type).purchaseType;
		// A null purchase type, like any type not listed, is set up as an upgradeable building.
		if (purchaseType != null)
		{
			switch (purchaseType)
			{
			case "resource_package":
			{
				InitResourcePackageSlot(name);
				// Packages with a store id register this slot's success and fail handlers under
				// the store string id, so store results reach `OnPurchaseSuccess` and
				// `OnPurchaseFail`.
				if (m_marketItem != null)
				{
					int storeId = m_marketItem.GetStoreId();
					if (storeId != -1)
					{
						string itemStoreStringId = Main.GetInstance().m_purchaseMgr.GetItemStoreStringId(storeId);
						Main.GetInstance().m_purchaseMgr.RegisterPurchaseCallback(itemStoreStringId, OnPurchaseSuccess, OnPurchaseFail);
					}
				}
				base.gameObject.SetActive(true);
				break;
			}
			case "treaty":
				InitTreatySlot(Tag.GetTagFromString(name));
				base.gameObject.SetActive(true);
				break;
			case "upgradeable_building":
				InitUpgradeableBuildingSlot(name);
				base.gameObject.SetActive(true);
				break;
			case "wonder":
				InitWonder();
				base.gameObject.SetActive(true);
				break;
			default:
				InitUpgradeableBuildingSlot(name);
				base.gameObject.SetActive(true);
				break;
			}
		}
		else
		{
			InitUpgradeableBuildingSlot(name);
			base.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// An item with no entity config is set up as a treaty instead. A fill package's gem cost comes
	/// from free storage: max 10,000, held 4,000 and percent 0.5 give 3,000 resources, priced
	/// through `ConvertResourcesToGems` and shown in the limit label.
	/// </summary>
	public void InitResourcePackageSlot(string name)
	{
		EntityConfig entityConfig = EntityConfig.Get(Tag.GetTagFromString(name));
		if (entityConfig == null)
		{
			InitTreatySlot(Tag.GetTagFromString(name));
			return;
		}
		m_marketItem = entityConfig;
		m_displayName = entityConfig.GetMarketDisplayName();
		titleLabel.text = m_displayName;
		if (entityConfig.IsFillResource())
		{
			m_fillResourceKey = entityConfig.GetResourceKey();
			m_fillResourcePercent = entityConfig.GetFillResourcePercent();
			int quantity = (int)((float)(Main.GetInstance().pm.GetMaxResourceQuantity(m_fillResourceKey) - Main.GetInstance().pm.GetTotalStat(m_fillResourceKey)) * m_fillResourcePercent);
			m_costType = TagEnum.GEMS;
			m_costAmount.Set(ref costAmountCoefficients, BuyoutCalculator.ConvertResourcesToGems(quantity, m_fillResourceKey));
			limitLabel.text = string.Empty + NumericFormatter.ToDelimitedString(quantity) + UIMarkup.GetResourceTextIcon(m_fillResourceKey);
		}
		else
		{
			m_costType = entityConfig.GetCostType();
			m_costAmount.Set(ref costAmountCoefficients, entityConfig.GetMarketCostAmount());
		}
		// Discount fields are copied from the purchased-resource helper; `Update` and `UpdateUI`
		// use them to show and end the discount.
		m_isDisCount = (entityConfig.purchasedResourceHelperConfig.state == 1);
		m_startTime.Set(ref costAmountCoefficients, entityConfig.purchasedResourceHelperConfig.StartTime);
		m_endTime.Set(ref costAmountCoefficients, entityConfig.purchasedResourceHelperConfig.EndTime);
		m_discount = (float)entityConfig.purchasedResourceHelperConfig.DisCount * 0.01f;
		m_buildTime = 0f;
		m_multiDrop = false;
		m_draggablePurchase = false;
		// A TK sprite named in `UIImageConfig` is preferred; otherwise the sprite is looked up by
		// XML id using the item name.
		bool isInitSucessByTkSprite = false;
		UIImageConfig imageConfig = UIImageConfig.Get(name);
		if (imageConfig != null && !string.IsNullOrEmpty(imageConfig.tkSpriteName))
		{
			isInitSucessByTkSprite = true;
			string spriteName = imageConfig.tkSpriteName;
			frontSprite.UsesTK = true;
			SpriteConversionMgr.GetUISprite(spriteName, frontSprite);
			float newScale = 1f;
			frontSprite.ScaleVertsToTransform(newScale);
			frontSprite.SetUIZPosition(0f);
		}
		if (!isInitSucessByTkSprite)
		{
			frontSprite.UsesTK = false;
			frontSprite.SetUISpriteNameUsingXmlId(name);
			WinMgr.MakePixelPerfectTimesPercent(frontSprite, 1f);
		}
		descriptionLabel.text = entityConfig.GetDescription();
		if (isinitMarketSlot)
		{
			// Clicking the info button flips the card. The handler is added as a new component
			// each time this runs.
			InputHandler inputHandler = infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
			inputHandler.OnClickEventCallback += delegate
			{
				DBG.AddEventHistory("flip_card_click:" + titleLabel.text);
				FlipCard();
			};
		}
	}

	/// <summary>
	/// Wires the info button the same way as the `Init*` methods. Each call adds a new
	/// `InputHandler` component with its own flip callback.
	/// </summary>
	public void _FlipCard()
	{
		InputHandler inputHandler = infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
		inputHandler.OnClickEventCallback += delegate
		{
			DBG.AddEventHistory("flip_card_click:" + titleLabel.text);
			FlipCard();
		};
	}

	/// <summary>
	/// Treaties take their cost type, cost and description from `PeaceTreatyConfig`, and their
	/// sprite from the tag name by XML id. They have no build time and no multi-drop.
	/// </summary>
	public void InitTreatySlot(TagEnum name)
	{
		TagEnum treatyTag = name;
		m_displayName = MarketItemConfig.GetByName(treatyTag).GetDisplayName();
		titleLabel.text = m_displayName;
		m_costType = PeaceTreatyConfig.Get(treatyTag).costKey;
		m_costAmount.Set(ref costAmountCoefficients, PeaceTreatyConfig.Get(treatyTag).GetCostAmount());
		m_buildTime = 0f;
		m_multiDrop = false;
		m_draggablePurchase = false;
		frontSprite.UsesTK = false;
		frontSprite.SetUISpriteNameUsingXmlId(name.ToString());
		WinMgr.MakePixelPerfectTimesPercent(frontSprite, 1f);
		frontSprite.SetUIZPosition(0f);
		descriptionLabel.text = PeaceTreatyConfig.Get(treatyTag).GetTreatyDescription();
		if (isinitMarketSlot)
		{
			InputHandler inputHandler = infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
			inputHandler.OnClickEventCallback += delegate
			{
				DBG.AddEventHistory("flip_card_click:" + titleLabel.text);
				FlipCard();
			};
		}
	}

	/// <summary>
	/// Also used as the fallback for any purchase type not handled elsewhere. Multi-drop and
	/// draggable flags come from whether the matching helper configs exist. The entity config is
	/// dereferenced without a null check.
	/// </summary>
	public void InitUpgradeableBuildingSlot(string name)
	{
		EntityConfig entityConfig = EntityConfig.Get(Tag.GetTagFromString(name));
		m_marketItem = entityConfig;
		titleLabel.text = entityConfig.GetDisplayName();
		m_displayName = entityConfig.GetMarketDisplayName();
		descriptionLabel.text = entityConfig.GetDescription();
		m_buildTime = entityConfig.GetBuildTime();
		m_costType = entityConfig.GetCostType();
		m_costAmount.Set(ref costAmountCoefficients, entityConfig.GetMarketCostAmount());
		m_multiDrop = (entityConfig.multidropHelperConfig != null);
		m_draggablePurchase = (entityConfig.draggablePurchaseHelperConfig != null);
		m_numCitizensRequired = entityConfig.GetNumRequiredCitizens();
		bool isInitSucessByTkSprite = false;
		UIImageConfig imageConfig = UIImageConfig.Get(name);
		if (imageConfig != null && !string.IsNullOrEmpty(imageConfig.tkSpriteName))
		{
			isInitSucessByTkSprite = true;
			string spriteName = imageConfig.tkSpriteName;
			frontSprite.UsesTK = true;
			SpriteConversionMgr.GetUISprite(spriteName, frontSprite);
			float newScale = 1f;
			frontSprite.ScaleVertsToTransform(newScale);
			frontSprite.SetUIZPosition(0f);
		}
		if (!isInitSucessByTkSprite)
		{
			frontSprite.UsesTK = false;
			frontSprite.SetUISpriteNameUsingXmlId(name);
			WinMgr.MakePixelPerfectTimesPercent(frontSprite, 1f);
		}
		if (!isinitMarketSlot)
		{
			return;
		}
		InputHandler inputHandler = infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
		inputHandler.OnClickEventCallback += delegate
		{
			DBG.AddEventHistory("flip_card_click:" + titleLabel.text);
			FlipCard();
		};
	}

	/// <summary>
	/// Reads `m_type` and `m_name`, so `init` must set them first. `m_ageReq` stored here is used
	/// by `GetNumAvailableToBuild` to look up the wonder-built stat.
	/// </summary>
	public void InitWonder()
	{
		EntityConfig entityConfig = EntityConfig.Get(m_type);
		m_marketItem = entityConfig;
		m_displayName = entityConfig.GetMarketDisplayName();
		titleLabel.text = m_displayName;
		descriptionLabel.text = entityConfig.GetDescription();
		m_buildTime = entityConfig.GetBuildTime();
		m_costType = entityConfig.GetCostType();
		m_costAmount.Set(ref costAmountCoefficients, entityConfig.GetMarketCostAmount());
		m_numCitizensRequired = entityConfig.GetNumRequiredCitizens();
		m_ageReq = Util.GetAgeRequirement(m_type, 0, true);
		bool isInitSucessByTkSprite = false;
		UIImageConfig imageConfig = UIImageConfig.Get(m_name);
		if (imageConfig != null && !string.IsNullOrEmpty(imageConfig.tkSpriteName))
		{
			isInitSucessByTkSprite = true;
			string spriteName = imageConfig.tkSpriteName;
			frontSprite.UsesTK = true;
			SpriteConversionMgr.GetUISprite(spriteName, frontSprite);
			float newScale = 1f;
			frontSprite.ScaleVertsToTransform(newScale);
			frontSprite.SetUIZPosition(0f);
		}
		if (!isInitSucessByTkSprite)
		{
			frontSprite.UsesTK = false;
			frontSprite.SetUISpriteNameUsingXmlId(m_name);
			WinMgr.MakePixelPerfectTimesPercent(frontSprite, 1f);
		}
		if (!isinitMarketSlot)
		{
			return;
		}
		InputHandler inputHandler = infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
		inputHandler.OnClickEventCallback += delegate
		{
			DBG.AddEventHistory("flip_card_click:" + titleLabel.text);
			FlipCard();
		};
	}

	public bool IsEnabled()
	{
		return m_enabled;
	}

	/// <summary>
	/// Only sets the flag; the card's look changes on the next `SetEnabled` call.
	/// </summary>
	public void SetIsEnabled(bool value)
	{
		m_enabled = value;
	}

	/// <summary>
	/// Per-frame work for discounted cash items only. Once the discount window opens, a redraw
	/// shows the countdown label. While the label is visible it counts down to `EndTime`; at zero
	/// it clears the discount, restores the config price and redraws.
	/// </summary>
	private void Update()
	{
		if (m_costType == TagEnum.CASH && m_isDisCount)
		{
			if (!timeLeftLabel.gameObject.activeSelf && Main.getTime() > (double)m_marketItem.purchasedResourceHelperConfig.StartTime && (double)m_endTime.Get(ref costAmountCoefficients) - Main.getTime() > 0.0)
			{
				UpdateUI();
			}
			if (timeLeftLabel.gameObject.activeSelf)
			{
				long time = (long)Main.getTime();
				long secondsLeft = m_marketItem.purchasedResourceHelperConfig.EndTime - time;
				if (secondsLeft > 0)
				{
					timeLeftLabel.text = UIMarkup.GetTimeString(secondsLeft);
				}
				else
				{
					m_isDisCount = false;
					m_costAmount.Set(ref costAmountCoefficients, m_marketItem.GetMarketCostAmount());
					UpdateUI();
				}
			}
		}
	}

	public bool IsResourcePackage()
	{
		return MarketItemConfig.GetByName(m_type).purchaseType == "resource_package";
	}

	private bool IsTreasure()
	{
		// Treasure-like categories hide the build time and citizen labels in `UpdateUI`.
		return m_category == "treasure" || m_category == "crowns" || m_category == "experience_book";
	}

	public bool IsTreaty()
	{
		return MarketItemConfig.GetByName(m_type).purchaseType == "treaty";
	}

	public bool IsGoldMine_tech()
	{
		return m_type == TagEnum.GoldMine_tech;
	}

	public bool IsTech_diamond_mine()
	{
		return m_type == TagEnum.tech_diamond_mine;
	}

	public bool IsTestItem()
	{
		// The prefix match ignores case under the current culture.
		return m_type.ToString().StartsWith("test_market_", StringComparison.CurrentCultureIgnoreCase);
	}

	private bool IsWonder()
	{
		return m_category == "wonders";
	}

	/// <summary>
	/// Handles the server's pay-type answer. "SDK" records the buy state and starts the store
	/// purchase. "HTML" with a URL opens it in the browser. A null reply shows a failure message.
	/// Any other type does nothing.
	/// </summary>
	private void PayTypeCallBack(Dictionary<string, object> json)
	{
		if (json == null)
		{
			DBG.Log("获取计费模式失败, 回复数据为null", DBG.LogSeverity.WARN);
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("getPayType_fail"));
			return;
		}
		if (json.ContainsKey("type"))
		{
			if (json["type"].ToString() == "SDK")
			{
				DBG.Log("计费模式SDK", DBG.LogSeverity.WARN);
				Main.GetInstance().AddBuyGoodState(m_name);
				BeginCashPurchase();
				WinMgr.GetInstance().marketWin.ResetFlippedCards();
				UpdateUI();
				return;
			}
			if (json["type"].ToString() == "HTML" && json.ContainsKey("url") && json["url"] != null)
			{
				DBG.Log("计费模式HTML", DBG.LogSeverity.WARN);
				Application.OpenURL(json["url"].ToString());
				return;
			}
		}
	}

	/// <summary>
	/// Click order: sound; unflip a flipped card (and stop unless rails is on); block cash items
	/// while a purchase is in progress; refuse disabled slots; run the requirement checks; then
	/// branch on purchase type.
	/// </summary>
	private void OnClick()
	{
		AudioMgr.Play(TagEnum.ui_click);
		DBG.AddEventHistory("market slot click:" + m_name);
		if (m_isFlipped)
		{
			FlipCard();
			if (!RailsMgr.Instance.IsEnabled())
			{
				return;
			}
		}
		if (Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString() && m_costType == TagEnum.CASH)
		{
			BubbleText.UIFire(Main.GetInstance().miscMessagesMgr.GetWithLoc("wait_market_buying"), new Vector3(0f, 500f, 0f), "HUD");
			return;
		}
		if (!m_enabled)
		{
			if (m_costType == TagEnum.CASH && GlobalVars.purchasingUnavailable)
			{
				string popupTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_unavailable_title");
				string popupBody = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_unavailable_body");
				string okText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
				WinMgr.GetInstance().ShowOkClosePopup(popupTitle, popupBody, null, okText);
			}
			return;
		}
		if (m_costType == TagEnum.CASH)
		{
			Analytics.GetEvent<PaymentEvent>().ProductStep(m_name, "click_package");
		}
		if (!CheckPurchaseRequirements(true))
		{
			return;
		}
		bool first_placement = true;
		string purchaseType = MarketItemConfig.GetByName(m_type).purchaseType;
		// Gem-priced packages and treaties ask for confirmation first. The yes action buys, fires
		// `BuySuccess` and closes the windows. The pay-type request made alongside it (state 1)
		// ignores its reply, and the early return keeps the market open until the popup is
		// answered.
		if (m_costType == TagEnum.GEMS && (purchaseType == "resource_package" || purchaseType == "treaty"))
		{
			int cost = m_costAmount.Get(ref costAmountCoefficients);
			if (Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
			{
				cost = BuyoutCalculator.ConvertResourcesToGems(cost, m_fillResourceKey);
			}
			string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_title"), m_displayName);
			string description = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(purchaseType + "_popup_buy_confirm_body"), m_displayName, NumericFormatter.ToDelimitedString(cost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
			WinMgr.GetInstance().ShowYesNoPopup(title, description, delegate
			{
				if (purchaseType == "resource_package")
				{
					BeginResourcePackagePurchase();
				}
				else if (purchaseType == "treaty")
				{
					BeginTreatyPurchase();
				}
				if (BuySuccess != null)
				{
					BuySuccess();
				}
				WinMgr.GetInstance().HideMarket();
				WinMgr.GetInstance().HidePurchaseCrowns();
				WinMgr.GetInstance().HidePurchaseResources();
				WinMgr.GetInstance().marketWin.ResetFlippedCards();
				UpdateUI();
			});
			Main.GetInstance().GetServer().GetPayType(m_type.ToString(), "shop", 1, delegate
			{
			});
			return;
		}
		else if (m_costType == TagEnum.CASH && purchaseType == "resource_package" && PackageConfig.instance.iphoneIAPSwitch)
		{
			Debug.Log("Click Market Product，Send Protocol Get Pay Type");
			DBG.Log("Click shop good , send protocol get pay type", DBG.LogSeverity.WARN);
			Main.GetInstance().GetServer().GetPayType(m_type.ToString(), "shop", 0, PayTypeCallBack);
			return;
		}
		else
		{
			switch (purchaseType)
			{
			case "resource_package":
			{
				// Pay-type state is 0 for cash-priced packages and 1 for anything else.
				int state = (m_costType != TagEnum.CASH) ? 1 : 0;
				Action<Dictionary<string, object>> OnCallBack2 = PayTypeCallBack;
				Main.GetInstance().GetServer().GetPayType(m_type.ToString(), "shop", state, OnCallBack2);
				break;
			}
			case "upgradeable_building":
				BeginUpgradeableBuildingPurchase(first_placement);
				break;
			case "wonder":
			{
				string wonderTitle = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_wonder_title"), m_displayName);
				string wonderBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_wonder_body"), m_displayName);
				WinMgr.GetInstance().ShowYesNoPopup(wonderTitle, wonderBody, false, 0f, BeginWonderPurchase);
				break;
			}
			default:
				BeginUpgradeableBuildingPurchase(first_placement);
				break;
			}
		}
		// These paths close the market immediately, while a pay-type request, placement overlay or
		// wonder popup may still be pending.
		WinMgr.GetInstance().HideMarket();
		WinMgr.GetInstance().HidePurchaseCrowns();
		WinMgr.GetInstance().marketWin.ResetFlippedCards();
		UpdateUI();
	}

	/// <summary>
	/// A non-null reply starts the store purchase and records each key as a bought good. A null
	/// reply shows a payment failure. Either way the market windows close and the card redraws.
	/// </summary>
	public void BuyMonthCallBack(Dictionary<string, object> callBackData)
	{
		if (callBackData != null)
		{
			BeginCashPurchase();
			foreach (KeyValuePair<string, object> callBackDatum in callBackData)
			{
				Main.GetInstance().AddBuyGoodState(callBackDatum.Key);
			}
		}
		else
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("pay_fail"));
		}
		WinMgr.GetInstance().HideMarket();
		WinMgr.GetInstance().HidePurchaseCrowns();
		WinMgr.GetInstance().HidePurchaseResources();
		WinMgr.GetInstance().marketWin.ResetFlippedCards();
		UpdateUI();
	}

	/// <summary>
	/// The buy data and `BeginCashPurchase` go to `ResetBuyGoodState`, which decides what happens
	/// next. An open market then refreshes all slots so purchase limits update.
	/// </summary>
	public void BuyCallBack(Dictionary<string, object> callBackData)
	{
		Main instance = Main.GetInstance();
		instance.ResetBuyGoodState(callBackData, BeginCashPurchase);
		WinMgr.GetInstance().marketWin.ResetFlippedCards();
		UpdateUI();
		if (WinMgr.GetInstance().IsMarketOpen())
		{
			WinMgr.GetInstance().marketWin.RefreshSlots();
		}
	}

	public void OnEnable()
	{
		// `m_name` is null only before the first `init`, so a slot that was never set up does not
		// try to draw.
		if (m_name != null)
		{
			UpdateUI();
			m_wasSeen = true;
		}
	}

	public void OnPurchaseFail(bool cancelled)
	{
		// A cancel by the user stays silent; any other failure shows a generic popup.
		if (!cancelled)
		{
			string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail");
			Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_purchase_fail_title"), message);
		}
	}

	public void OnPurchaseSuccess(string productId)
	{
		DBG.Log("执行购买成功下发物品的回调 OnPurchaseSuccess 商品ID: " + productId, DBG.LogSeverity.WARN);
		// The store's product id is passed on to the resource package purchase.
		BeginResourcePackagePurchase(productId);
	}

	public void RefreshImage()
	{
		// Always uses the XML-id sprite, even for items that `init` drew with a TK sprite.
		frontSprite.UsesTK = false;
		frontSprite.SetUISpriteNameUsingXmlId(m_name);
		WinMgr.MakePixelPerfectTimesPercent(frontSprite, 1f);
	}

	public void ResetFlipCard()
	{
		m_isFlipped = false;
	}

	public void SetBuyRemaining(int amount)
	{
		// Only variable-amount items accept this. The amount is stored as resources and turned
		// into gems by `GetShownCost`.
		if (Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
		{
			m_costAmount.Set(ref costAmountCoefficients, amount);
		}
	}

	private void UpdateCashItemState()
	{
		// Runs last in `UpdateUI`, so a cash item that is mid-purchase ends up disabled whatever
		// the earlier steps chose.
		if (m_costType == TagEnum.CASH && Main.GetInstance().PurchaseCanBuy(m_type) && Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString())
		{
			SetEnabled(false);
		}
	}

	/// <summary>
	/// God mode forces enabled. Enabled cards get the normal background, a green button and
	/// full-colour labels. Disabled cards get the dead background, a hidden cost and button, and
	/// the unlock label, filled by `ProcessLimitLabel` when `showCostLabel` is set.
	/// </summary>
	private void SetEnabled(bool enabled, bool showCostLabel = false)
	{
		Color32 enabledBackColor = new Color32(125, 194, 255, byte.MaxValue);
		if (Main.godMode)
		{
			enabled = true;
		}
		// Tints change only on a state change. The first call with `true` after starting disabled
		// switches `color2` to white and `color` to blue; repeated `true` calls leave them as they
		// are.
		if (tempEnable != enabled)
		{
			color2 = ((!enabled) ? new Color(0f, 0f, 0f, 0.5f) : new Color(1f, 1f, 1f));
			color = ((!enabled) ? new Color(0.8f, 0.8f, 0.8f, 0.5f) : new Color(0.39f, 0.59f, 1f));
		}
		tempEnable = enabled;
		if (enabled)
		{
			backSprite.spriteName = "buildingBackground";
			backSprite.color = enabledBackColor;
			backSprite.gameObject.SetActive(false);
			backSprite.gameObject.SetActive(true);
			costLabel.gameObject.SetActive(true);
			buttonSprite.spriteName = "ButtonGreen";
			buttonSprite.gameObject.SetActive(false);
			buttonSprite.gameObject.SetActive(true);
			infoButtonSprite.color = infoButtonEnableColor;
			costLabel.color = color2;
			unlockMoreLabel.gameObject.SetActive(false);
			frontSprite.gameObject.transform.localPosition = fontSpriteVec;
			timeLabel.gameObject.transform.localPosition = timeLabelActivePos;
			m_enabled = true;
			frontSprite.color = color2;
			titleLabel.color = color2;
			limitLabel.color = color2;
			citizenLabel.color = color2;
			timeLabel.color = color2;
			resourcesLabel1.color = color2;
			resourcesLabel2.color = color2;
			if (BG != null)
			{
				BG.color = color2;
			}
		}
		else
		{
			backSprite.color = new Color32(242, byte.MaxValue, 195, byte.MaxValue);
			backSprite.spriteName = "buildingBackgroundDEAD";
			backSprite.gameObject.SetActive(false);
			backSprite.gameObject.SetActive(true);
			buttonSprite.gameObject.SetActive(false);
			ProcessLimitLabel(unlockMoreLabel, showCostLabel);
			costLabel.gameObject.SetActive(false);
			timeBacking.gameObject.SetActive(false);
			unlockMoreLabel.gameObject.SetActive(true);
			infoButtonSprite.color = infoButtonDisableColor;
			frontSprite.gameObject.transform.localPosition = Vector3.zero;
			timeLabel.gameObject.transform.localPosition = timeLabelInActivePos;
			m_enabled = false;
			frontSprite.color = color;
			titleLabel.color = new Color32(40, 45, 11, 174);
			limitLabel.color = new Color32(40, 45, 11, 174);
			unlockMoreLabel.color = color2;
			citizenLabel.color = inActiveColor;
			timeLabel.color = inActiveColor;
			resourcesLabel1.color = inActiveColor;
			resourcesLabel2.color = inActiveColor;
			if (BG != null)
			{
				BG.color = inActiveColor;
			}
		}
		// Any `SetEnabled` call hides the "new" label.
		Util.DisableGameObject(newLabel.gameObject);
	}

	private void ProcessLimitLabel(UILabel label, bool show)
	{
		// While this exact item is the current purchase in the Purchasing state, the label reads
		// "buying" and is shown or hidden by `show`. Otherwise `show` displays "bought". With
		// neither, the text is cleared but the label's active state is left alone.
		if (Main.GetInstance().pm.GetCurrentPurchaseItem() == m_name.ToString() && Main.GetInstance().pm.GetCurrentPurchaseState() == PurchaseState.Purchasing.ToString())
		{
			label.gameObject.SetActive(show);
			label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("market_buying");
		}
		else if (show)
		{
			label.gameObject.SetActive(show);
			label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("market_bought");
		}
		else
		{
			label.text = null;
		}
	}

	/// <summary>
	/// A configured price text wins. Otherwise each positive amount is listed, with a line break
	/// before the third one. Amounts of 10,000 or more are shown in units of ten thousand: 25,000
	/// becomes "2.5" plus the localized suffix, while 9,999 stays "9999".
	/// </summary>
	private void SetAndShowExtraResourcesAmount(Dictionary<TagEnum, int> tag_amount)
	{
		if (!string.IsNullOrEmpty(m_marketItem.descriptionHelperConfig.GetPriceText()))
		{
			timeLabel.text = m_marketItem.descriptionHelperConfig.GetPriceText();
			timeLabel.gameObject.SetActive(true);
		}
		else
		{
			string amountsText = string.Empty;
			int shownCount = 0;
			using (Dictionary<TagEnum, int>.Enumerator enumerator = tag_amount.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<TagEnum, int> entry = enumerator.Current;
					if (entry.Value <= 0)
					{
						continue;
					}
					timeLabel.gameObject.SetActive(true);
					string separator = string.Empty;
					if (shownCount == 2)
					{
						separator = "\n";
					}
					string amountText = (entry.Value / 10000 != 0) ? ((float)entry.Value * 0.0001f).ToString("#.##") + Main.GetInstance().miscMessagesMgr.GetWithLoc("ten_thousand") : entry.Value.ToString();
					amountsText += separator + "+" + amountText + UIMarkup.GetResourceTextIcon(entry.Key) + " ";
					timeLabel.text = amountsText;
					shownCount++;
				}
			}
		}
	}

	/// <summary>
	/// Resets the per-draw widgets, then works out count, max, requirements, ramping cost, cost
	/// text, build time, limit text, fill-package values, purchase limits, citizen and treaty
	/// labels. It ends with a chain of `SetEnabled` calls in which later calls override earlier
	/// ones, then corner styling and the cash purchase state.
	/// </summary>
	public void UpdateUI()
	{
		Main instance = Main.GetInstance();
		limitLabel.gameObject.SetActive(true);
		descriptionLabel.gameObject.SetActive(m_isFlipped);
		descriptionSprite.gameObject.SetActive(m_isFlipped);
		descriptionCarat.gameObject.SetActive(m_isFlipped);
		int stashCount = instance.pm.GetStashCount(m_name);
		int gateModifier = 0;
		resourcesLabel1.gameObject.SetActive(false);
		resourcesLabel2.gameObject.SetActive(false);
		timeLeftLabel.gameObject.SetActive(false);
		disCountLabel.gameObject.SetActive(false);
		if (cornerSprite != null)
		{
			cornerSprite.spriteName = "sd_bq_00";
		}
		if (cornerLabel != null)
		{
			cornerLabel.color = Color.white;
		}
		if (cornerPos != null && cornerPos.Count > 0 && cornerPos[0] != null)
		{
			disCountTip.transform.position = cornerPos[0].position;
		}
		disCountTip.SetActive(false);
		// Walls subtract gate bases and mercenary camps subtract event elephant stables from their
		// counts.
		if (m_type == TagEnum.wall)
		{
			gateModifier = instance.tagQuery.Get(TagEnum.gate_base).Count;
		}
		if (m_type == TagEnum.mercenary_camp)
		{
			gateModifier = instance.tagQuery.Get(TagEnum.event_elephant_stable).Count;
		}
		FuzzedInt numberOnWorld = GetNumberOnWorld(m_type, 0, gateModifier);
		int maxCount = instance.pm.GetTotalMaxStat(m_type);
		if (m_type == TagEnum.town_hall)
		{
			maxCount = 1;
		}
		// A bought starter pack adds one house slot before age 9.
		if (m_type == TagEnum.house && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0 && Main.GetInstance().pm.GetAge() < 9)
		{
			maxCount++;
		}
		int starterHouseCount = 0;
		// From age 7, starter houses are passed as a modifier to the age and tech requirement
		// lookups for houses.
		if (m_type == TagEnum.house && Main.GetInstance().pm.GetAge() >= 7)
		{
			starterHouseCount += Main.GetInstance().tagQuery.Get(TagEnum.starter_house).Count;
		}
		int ageRequirement = Util.GetAgeRequirement(m_type, starterHouseCount);
		string techRequirement = Util.GetTechRequirement(m_type, starterHouseCount);
		if (MarketItemConfig.HasRampingCosts(m_type))
		{
			// With the starter pack, the house cost index is the current count rather than count +
			// 1. With 4 houses counted, the price uses index 4 instead of 5.
			if (m_type == TagEnum.house && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0)
			{
				m_costType = MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients)).tag;
				m_costAmount.Set(ref costAmountCoefficients, MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients)).GetAmount());
			}
			else
			{
				m_costType = MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients) + 1).tag;
				m_costAmount.Set(ref costAmountCoefficients, MarketItemConfig.GetRampingCost(m_type, numberOnWorld.Get(ref countCoefficients) + 1).GetAmount());
			}
		}
		if (m_wasSeen)
		{
			Util.DisableGameObject(newLabel.gameObject);
		}
		string costText = string.Empty;
		// Cost text cases in order: disabled shows the plain cost; cash shows the store-style
		// price; stash shows the stash count; an unaffordable cost is shown in the error colour;
		// otherwise the plain cost.
		if (!m_enabled)
		{
			costText = NumericFormatter.ToDelimitedString(m_costAmount.Get(ref costAmountCoefficients)) + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
		}
		else if (m_costType == TagEnum.CASH)
		{
			bool hasStorePrice = false;
			EntityConfig marketItem = m_marketItem;
			// The cash price is reloaded from config on every draw, replacing whatever the fuzzed
			// value held before.
			m_costAmount.Set(ref costAmountCoefficients, m_marketItem.GetMarketCostAmount());
			if (marketItem != null)
			{
				int storeId = marketItem.GetStoreId();
				if (storeId != -1)
				{
					// costText is set to null here, so hasStorePrice is never true and the price always
					// comes from m_costAmount.
					costText = null;
					if (!string.IsNullOrEmpty(costText))
					{
						hasStorePrice = true;
					}
				}
			}
			if (!hasStorePrice)
			{
				// The cash price is held in hundredths. For example, 499 shows as "4.99", 405 as
				// "4.05" and 500 as "5".
				if (m_costAmount.Get(ref costAmountCoefficients) % 100 != 0)
				{
					costText = NumericFormatter.ToDelimitedString(m_costAmount.Get(ref costAmountCoefficients) / 100) + "." + (m_costAmount.Get(ref costAmountCoefficients) % 100).ToString("00");
					costText = Util.GetChargeFormat(costText);
				}
				else
				{
					costText = NumericFormatter.ToDelimitedString(m_costAmount.Get(ref costAmountCoefficients) / 100);
					costText = Util.GetChargeFormat(costText);
				}
				disCountLabel.text = (m_discount * 10f).ToString() + Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_discount");
				// The discount label and countdown appear only between the discount's start and
				// end times.
				bool showDiscount = m_isDisCount && (double)m_endTime.Get(ref costAmountCoefficients) - Main.getTime() > 0.0 && (double)m_startTime.Get(ref costAmountCoefficients) < Main.getTime();
				disCountLabel.gameObject.SetActive(showDiscount);
				timeLeftLabel.gameObject.SetActive(showDiscount);
				string cornerText = m_marketItem.descriptionHelperConfig.GetCornerText();
				if (!string.IsNullOrEmpty(cornerText))
				{
					cornerLabel.text = cornerText;
					disCountTip.SetActive(true);
				}
			}
		}
		else if (stashCount > 0)
		{
			costText = string.Format(instance.miscMessagesMgr.GetWithLoc("market_in_stash"), NumericFormatter.ToDelimitedString(stashCount));
		}
		else if (instance.pm.GetTotalStat(m_costType) < GetShownCost())
		{
			int shownCost = GetShownCost();
			costText = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(shownCost) + UIMarkup.endMarkup + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
		}
		else
		{
			int shownCost = GetShownCost();
			costText = NumericFormatter.ToDelimitedString(shownCost) + string.Empty + UIMarkup.GetResourceTextIcon(m_costType);
		}
		costLabel.text = costText;
		// Build time uses the next unit's ramp index (count + 1). Items taken from the stash show
		// zero time.
		if (stashCount <= 0)
		{
			if (MarketItemConfig.HasRampingBuildTimes(m_type))
			{
				m_buildTime = MarketItemConfig.GetRampingBuildTime(m_type, numberOnWorld.Get(ref countCoefficients) + 1);
			}
			timeLabel.text = UIMarkup.timeIcon + string.Empty + UIMarkup.GetTimeString(m_buildTime);
		}
		else
		{
			timeLabel.text = UIMarkup.timeIcon + "0";
		}
		if (!IsTreasure())
		{
			timeLabel.gameObject.SetActive(true);
		}
		else
		{
			timeLabel.gameObject.SetActive(false);
		}
		// With a positive max, the limit label shows a missing prerequisite, a wonder's age, or
		// "count\max" such as "3\5". At the max, the unlock text names the absolute limit, the age
		// or the tech needed. A max of 0 shows the locked age instead.
		if (maxCount > 0)
		{
			timeLabel.gameObject.SetActive(true);
			MarketItemConfig marketItemByName = MarketItemConfig.GetMarketItemByName(m_type);
			if (!marketItemByName.IsBuildingRequirementMet())
			{
				unlockMoreLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_market_requirement"), MarketItemConfig.GetMarketItemByName(marketItemByName.buildingPreReq).GetDisplayName());
				limitLabel.text = "[lock]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("global_market_item_locked");
			}
			else if (IsWonder())
			{
				limitLabel.text = Age.GetAgeName(Util.GetAgeRequirement(m_type));
			}
			else
			{
				limitLabel.text = numberOnWorld.Get(ref countCoefficients).ToString() + "\\" + maxCount.ToString();
				if (numberOnWorld.Get(ref countCoefficients) == maxCount)
				{
					if (ageRequirement == -1 && techRequirement == string.Empty)
					{
						unlockMoreLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("global_object_limit");
					}
					else if (ageRequirement > -1)
					{
						unlockMoreLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_display_unlock_more"), Age.GetAgeName(ageRequirement));
					}
					else if (techRequirement != string.Empty)
					{
						unlockMoreLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("market_unlock_at_library"), techRequirement);
					}
				}
				else
				{
					unlockMoreLabel.text = string.Empty;
				}
			}
		}
		else
		{
			limitLabel.text = "[lock]" + Age.GetAgeName(Util.GetAgeRequirement(m_type));
		}
		// Fill packages recompute their fill amount from current storage on every draw.
		// Variable-amount packages show their stored amount instead. A fill amount below 1 hides
		// the limit label.
		if (MarketItemConfig.GetByName(m_type).purchaseType == "resource_package" && m_fillResourcePercent > 0f)
		{
			int fillAmount = (int)((float)(instance.pm.GetMaxResourceQuantity(m_fillResourceKey) - instance.pm.GetTotalStat(m_fillResourceKey)) * m_fillResourcePercent);
			m_costType = TagEnum.GEMS;
			if (Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
			{
				fillAmount = m_costAmount.Get(ref costAmountCoefficients);
			}
			else
			{
				m_costAmount.Set(ref costAmountCoefficients, BuyoutCalculator.ConvertResourcesToGems(fillAmount, m_fillResourceKey));
			}
			titleLabel.text = m_displayName;
			limitLabel.text = string.Empty;
			timeLabel.gameObject.SetActive(true);
			timeLabel.text = "+" + NumericFormatter.ToDelimitedString(fillAmount) + UIMarkup.GetResourceTextIcon(m_fillResourceKey);
			if (fillAmount < 1)
			{
				limitLabel.gameObject.SetActive(false);
			}
			else
			{
				limitLabel.gameObject.SetActive(true);
			}
		}
		// Cash and gem items with a purchase limit show "bought/limit" from `GlobalVars.buyState`.
		// When purchasing is unavailable, max drops to 0 so the slot is disabled below.
		if (m_costType == TagEnum.CASH || m_costType == TagEnum.GEMS)
		{
			if (m_marketItem != null && m_marketItem.purchasedResourceHelperConfig != null)
			{
				if (m_marketItem.purchasedResourceHelperConfig.Limit != 0)
				{
					int boughtCount = 0;
					if (GlobalVars.buyState.ContainsKey(m_type.ToString()))
					{
						boughtCount = GlobalVars.buyState[m_type.ToString()];
					}
					limitLabel.text = string.Format("{0}/{1}", boughtCount, m_marketItem.purchasedResourceHelperConfig.Limit);
					limitLabel.gameObject.SetActive(true);
				}
				else
				{
					limitLabel.gameObject.SetActive(false);
				}
				if (GlobalVars.purchasingUnavailable)
				{
					maxCount = 0;
				}
				else
				{
					int resourceAmount = m_marketItem.GetResourceAmount();
					SetAndShowExtraResourcesAmount(m_marketItem.GetExtraResourceAmount(resourceAmount));
					timeBacking.gameObject.SetActive(true);
				}
			}
		}
		string citizenText = string.Empty;
		// Citizen text: disabled cards show the requirement; stash purchases show 0; enough free
		// citizens or rails mode show it plainly; otherwise it is shown in the error colour.
		citizenText = ((!m_enabled) ? (m_numCitizensRequired + UIMarkup.buildersIcon) : ((stashCount > 0) ? ("0" + UIMarkup.buildersIcon) : ((instance.citizenManager.GetNumCitizensAvailable() >= m_numCitizensRequired || RailsMgr.Instance.IsEnabled()) ? (m_numCitizensRequired + UIMarkup.buildersIcon) : (UIMarkup.errorColor + m_numCitizensRequired + UIMarkup.endMarkup + UIMarkup.buildersIcon))));
		citizenLabel.text = citizenText;
		if (!IsTreasure())
		{
			citizenLabel.gameObject.SetActive(true);
		}
		else
		{
			citizenLabel.gameObject.SetActive(false);
		}
		// Treaty cards reuse labels: a generic title, the treaty name in the limit label, and the
		// cooldown time (remaining, or the full cooldown) in the citizen label.
		if (IsTreaty())
		{
			limitLabel.gameObject.SetActive(true);
			citizenLabel.gameObject.SetActive(true);
			timeLabel.gameObject.SetActive(false);
			TagEnum treatyTag = Tag.GetTagFromString(m_name);
			TagEnum cooldownStartTag = Tag.GetTagFromString(m_name + "_cooldown_start");
			double cooldownEnd = instance.pm.GetTotalStat(cooldownStartTag) + PeaceTreatyConfig.Get(treatyTag).cooldown;
			double cooldownLeft = cooldownEnd - Main.getTime();
			titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_name_display");
			limitLabel.text = m_displayName;
			cooldownLabel.gameObject.SetActive(true);
			if (cooldownLeft > 0.0)
			{
				cooldownLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_on_cooldown");
				citizenLabel.text = UIMarkup.errorColor + UIMarkup.GetTimeString(cooldownLeft);
			}
			else
			{
				cooldownLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("market_treaty_on_cooldown");
				citizenLabel.text = UIMarkup.GetTimeString(PeaceTreatyConfig.Get(treatyTag).cooldown);
			}
		}
		else
		{
			cooldownLabel.gameObject.SetActive(false);
		}
		// Later calls override earlier ones: a treasure card at age 1 with room left is first
		// enabled by the count check, then disabled by the age check. Treaties are re-enabled
		// here, though the fill and cash-state steps below can still disable a slot.
		if (maxCount != 0)
		{
			if (!MarketItemConfig.GetMarketItemByName(m_type).IsBuildingRequirementMet())
			{
				SetEnabled(false);
			}
			else if (m_costType == TagEnum.CASH)
			{
				bool flag3 = false;
				if (GlobalVars.buyState.ContainsKey(m_type.ToString()))
				{
					flag3 = !instance.PurchaseCanBuy(m_type);
				}
				SetEnabled(!flag3, flag3);
			}
			else
			{
				SetEnabled(numberOnWorld.Get(ref countCoefficients) < maxCount);
			}
		}
		if (maxCount == 0)
		{
			SetEnabled(false);
		}
		if (m_category == "treasure" && Main.GetInstance().pm.GetAge() < 2)
		{
			SetEnabled(false);
		}
		if (IsTreaty())
		{
			SetEnabled(true);
		}
		// A fill package whose gem cost comes out below 1, such as when storage is already full,
		// is disabled.
		if (MarketItemConfig.GetByName(m_type).purchaseType == "resource_package" && (int)m_fillResourceKey != 0)
		{
			int fillAmount = (int)((float)(instance.pm.GetMaxResourceQuantity(m_fillResourceKey) - instance.pm.GetTotalStat(m_fillResourceKey)) * m_fillResourcePercent);
			if (!Tag.GetStringFromTag(m_type).Contains("_variable_amount"))
			{
				m_costAmount.Set(ref costAmountCoefficients, BuyoutCalculator.ConvertResourcesToGems(fillAmount, m_fillResourceKey));
				if (m_costAmount.Get(ref costAmountCoefficients) < 1)
				{
					SetEnabled(false);
				}
			}
		}
		// Non-treaty items with a UI style config get a corner sprite chosen by corner mode, an
		// optional text colour, and a corner position taken from `cornerPos` when the index is in
		// range. Otherwise the defaults set at the top of this method remain.
		if (!IsTreaty() && m_marketItem != null)
		{
			UIStyleHelperConfig uIStyleHelperConfig = m_marketItem.uiStyleHelperConfig;
			if (uIStyleHelperConfig != null)
			{
				if (cornerSprite != null)
				{
					cornerSprite.spriteName = "sd_bq_0" + uIStyleHelperConfig.cornerMode;
				}
				if (cornerLabel != null && !string.IsNullOrEmpty(uIStyleHelperConfig.cornerTextColor))
				{
					cornerLabel.color = Util.GetColorByHex(uIStyleHelperConfig.cornerTextColor);
				}
				if (cornerPos != null && uIStyleHelperConfig.position < cornerPos.Count && cornerPos[uIStyleHelperConfig.position] != null)
				{
					disCountTip.transform.position = cornerPos[uIStyleHelperConfig.position].position;
				}
			}
		}
		UpdateCashItemState();
	}
}
