/*
 * Runs the purchase-resources window. Init builds one market slot for each market item in the
 * "resources" category, and UpdateUI shows only the slots whose entity grants the resource the
 * player lacks. SetBuyRemaining records that resource and passes the shortfall to a slot chosen by
 * position, so both it and UpdateUI need Init to have run first. Opening and closing register the
 * window with WinMgr, and both close paths hide it through HidePurchaseResources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class ResourcePurchaseWinController : MonoBehaviour{
    public GameObject marketSlotContainer;
    public GameObject marketSlot;
    public GameObject dragWin;
    public GameObject closeButton;
    public Action OnComplete;

    private TagEnum resourceNeeded;
    public UILabel titleLabel;
    public UILabel descriptionLabel;

    List<MarketSlotController> m_slotControllers = new List<MarketSlotController>();

    private bool m_isInitialized;
    private bool m_isInitializing;
    public int m_previous_amount_food;
    public int m_previous_amount_oil;

    private ItemPurchaser m_itemPurchaser;

    public ItemPurchaser itemPurchaser{
        [XLua.BlackList, XLua.Hotfix(inject=false)]
        get{
            return (this.m_itemPurchaser);
        }
    }

    /// <summary>
    /// Each call appends a fresh set of slots and adds another close-button handler to the existing
    /// ones. All slots share one ItemPurchaser.
    /// </summary>
    private void _Init(){
        this.titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_resources_win_title");
        this.m_itemPurchaser = new ItemPurchaser();
        this.resourceNeeded = TagEnum.NULL;
        int order = 0;
        foreach (MarketItemConfig itemConfig in Main.gameConfig.marketItems){
            if (itemConfig.category == "resources"){
                GameObject slot = NGUITools.AddChild(this.marketSlotContainer, this.marketSlot);
                slot.name = itemConfig.tag.ToString();
                string category = itemConfig.category;
                MarketSlotController slotController = slot.GetComponent<MarketSlotController>();
                slotController.init(this.itemPurchaser, slot.name, category, 0, null, true, null);
                // Order counts only resource items, so the first resource item gets 0.
                slotController.order = order;
                slotController.marketItemConfig = itemConfig;
                this.m_slotControllers.Add(slotController);
                NGUITools.SetActive(slot, true);
                order++;
            }
        }
        UIEventListener.Get(this.closeButton).onClick += OnCloseButtonClick;
        this.m_isInitialized = true;
    }
    [Hotfix]
    public void CancelInitializing(){
        // Init sets this flag, and nothing else in this class clears it.
        this.m_isInitializing = false;
    }
    [Hotfix]
    public void Init(){
        this.m_isInitializing = true;
        this._Init();
    }
    [Hotfix]
    public bool IsInitialized(){
        return this.m_isInitialized;
    }
    [Hotfix]
    public bool IsInitializing(){
        return this.m_isInitializing;
    }
    [Hotfix]
    private void OnDisable(){
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }
    [Hotfix]
    private void OnEnable(){
        // The previous amounts are reset each time the window opens.
        this.m_previous_amount_food = 0;
        this.m_previous_amount_oil = 0;
        // WinMgr calls OnWindowClosed when it closes the window itself; OnDisable removes the
        // registration.
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, OnWindowClosed);
    }
    [Hotfix]
    public void RefreshSlots(){
        foreach (MarketSlotController slotController in this.m_slotControllers){
            slotController.UpdateUI();
        }
        this.marketSlotContainer.GetComponent<UIGrid>().Reposition();
    }
    [Hotfix]
    public void SetBuyRemaining(int amount, TagEnum resource){
        this.resourceNeeded = resource;
        switch (this.resourceNeeded){
            case TagEnum.GOLD:
                this.m_slotControllers[0].SetBuyRemaining(amount);
                break;
            case TagEnum.FOOD:
                this.m_slotControllers[1].SetBuyRemaining(amount);
                break;
            case TagEnum.OIL:
                this.m_slotControllers[2].SetBuyRemaining(amount);
                break;
        }
    }
    [Hotfix]
    public void UpdateUI(){
        // Before Init there are no slots and the title is unset, so nothing is refreshed.
        if (!this.m_isInitialized){
            return;
        }
        this.descriptionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_resources_win_out"), UIMarkup.GetResourceTextIcon(this.resourceNeeded))
            + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_resources_win_more");
        // The scroll view is reset here and again after the grid repositions the slots that remain
        // visible.
        this.dragWin.GetComponent<UIScrollView>().ResetPosition();
        foreach (MarketSlotController slotController in this.m_slotControllers){
            // Hidden slots are skipped and not refreshed.
            if (EntityConfig.Get(slotController.GetEntityType()).purchasedResourceHelperConfig.resourceKey != this.resourceNeeded){
                slotController.gameObject.SetActive(false);
            }
            else{
                slotController.gameObject.SetActive(true);
                slotController.UpdateUI();
            }
        }
        this.marketSlotContainer.GetComponent<UIGrid>().Reposition();
        this.dragWin.GetComponent<UIScrollView>().ResetPosition();
    }

    private static void OnCloseButtonClick(GameObject go){
        DBG.AddEventHistory("purchase_resources_win_close_click");
        WinMgr.GetInstance().HidePurchaseResources();
        // Only the close button saves the player model; a close started by WinMgr hides the window
        // without saving.
        Main.GetInstance().SavePlayerModel();
    }

    private static void OnWindowClosed(){
        DBG.AddEventHistory("resource_purchase_window_close");
        WinMgr.GetInstance().HidePurchaseResources();
    }
}
