/*
 * A Unity NGUI card for one forgeable equipment. It shows the equipment's name, icons, required
 * materials and info bars, and lets the player start, speed up or cancel forging it. Init fills
 * the card from an EquipmentConfig and reuses pooled material slots and info bars. Each frame,
 * Update runs UpdateData, UpdateUI and UpdateMsg, which all branch on m_isValid, the flag marking
 * this card's equipment as being forged. The button handlers hand work to EquipmentManger and then
 * set or clear m_isValid, so the next frame switches panels. Init has to run before the first
 * Update, because UpdateMsg reads m_forge.
 */
using System;
using System.Collections.Generic;
using EquipmentSystem;

namespace EquipmentSystem
{
public class EquipmentMakeCard : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Title widths passed to SetDimensions in SetInforData: this one is used when IsNatural_Number
    /// accepts the title, m_length_new otherwise.
    /// </summary>
    private const int m_length_old = 76;
    private const int m_length_new = 490;
    #region UI变量
    public UILabel m_title;
    public UILabel m_level;
    public UILabel m_buttonLab;
    public UnityEngine.GameObject m_button;
    public UnityEngine.GameObject m_upgradeWin;
    public UnityEngine.GameObject m_finishWin;
    public UnityEngine.GameObject m_finisbutton;
    public UILabel m_finishLab;
    public UILabel m_timeLab;
    public UILabel m_unlockTip;
    public UnityEngine.GameObject m_inforButton;
    public UnityEngine.GameObject m_cancelButton;
    public UIGrid m_grid;
    public UnityEngine.GameObject m_items;
    #endregion

    #region 数据变量

    /// <summary>
    /// Forge description taken from m_cf in Init; it supplies the item list, resource cost, lock
    /// state and icons.
    /// </summary>
    ForgeDesData m_forge;
    /// <summary>
    /// The equipment currently in study as returned by GetStudyingEquipmen; it is refreshed in
    /// Init, TestFreeForge and StartForge.
    /// </summary>
    EquipmentConfig m_cfing;
    EquipmentConfig m_cf;
    bool m_isFlip;
    /// <summary>
    /// True while this card's equipment is being forged; it selects between the countdown panels
    /// and the forge button.
    /// </summary>
    bool m_isValid;
    /// <summary>
    /// Starts true and is only ever ANDed with each item's availability in LoadItems.
    /// </summary>
    bool isEnough = true;
    bool resourceEnough = true;
    bool buidersEnough = true;
      

    List<Equipment> m_list;
    #endregion
	
	
	#region 技术详情的数据额控件
    public UIGrid m_tacticInfoBarGrid;
    public UnityEngine.GameObject m_duoInfoBar;

    /// <summary>
    /// Filled once in OnlyOnceLoad; being non-null is also the marker that the pools and lists
    /// below were created.
    /// </summary>
    Dictionary<string, int> switch_map;
    /// <summary>
    /// Pooled info bar objects, reused by position in SetInforData.
    /// </summary>
    List<UnityEngine.GameObject> info_list;
    /// <summary>
    /// Pooled material slot objects, reused by position in LoadItems.
    /// </summary>
    List<UnityEngine.GameObject> switch_list;

    public UISprite m_bg;
    public UISprite m_corner;
    public UISprite m_icon;

    #endregion
    #region service

    void Awake()
    {
        UIEventListener.Get(m_button).onClick = ForgeEvent;
        UIEventListener.Get(m_cancelButton).onClick = QuickCancelMission;
        UIEventListener.Get(m_finisbutton).onClick = QuickFinishMission;
        // The lambda reads m_cf at click time, so it shows whatever equipment the last Init set.
        UIEventListener.Get(m_inforButton).onClick = (go) => { WinMgr.GetInstance().ShowForgeInfoWin(m_cf); };
        // When an equipment is added while this card is inactive, the forging state is cleared so
        // the countdown is not shown on next display; the handler is removed when the card is destroyed.
        EquipmentManger.GetInstance.UpdateChangeSingleDataEvent += OnChangeSingleData;
    }

    /// <summary>
    /// Reacts only to Add events, and only while the card is hidden; a visible card keeps its
    /// state.
    /// </summary>
    private void OnChangeSingleData(BagState state, Equipment equipment)
    {
        if (state == BagState.Add)
        {
            if (!gameObject.activeSelf)
            {
               m_isValid = false;                
            }           
        }
    }

    void OnDestroy()
    {
        EquipmentManger.GetInstance.UpdateChangeSingleDataEvent -= OnChangeSingleData;
    }
    /// <summary>
    /// Rebuilds the whole card for cf and can be called again on the same card to show another
    /// equipment.
    /// </summary>
    public void Init(EquipmentConfig cf, EvoluteType type)
    {
        m_cf = cf;
        string max = Main.GetInstance().miscMessagesMgr.GetWithLoc("already_maxLevel");
        // The level label is always set to level 1 here.
        m_level.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + "1";
        
        

        m_forge = cf.forgeDesData;
        m_title.text = cf.forgeDesData.GetName();
        

        m_cfing =  EquipmentConfig.GetStudyingEquipmen();
            
        TechnologyConfig forgeTechnologyCf = TechnologyConfig.GetSingleForifyData(m_forge.technologyId);

        m_unlockTip.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("need_technology"), forgeTechnologyCf.GetName());
        

        
        // A card opened on equipment already in study starts directly in the countdown state.
        m_isValid = m_cf.nowState == ResearchState.Studying;

        m_icon.SetUISpriteNameUsingXmlId(m_forge.GetIcon(), true);
        m_bg.SetUISpriteNameUsingXmlId(m_forge.GetBgIcon(), true);
        m_corner.SetUISpriteNameUsingXmlId(m_forge.GetConerIcon(), true);
        // A sprite is hidden when its icon id is empty, after the name has already been applied.
        m_icon.enabled = m_forge.GetIcon() != string.Empty;
        m_bg.enabled = m_forge.GetBgIcon() != string.Empty;
        m_corner.enabled = m_forge.GetConerIcon() != string.Empty;
        m_icon.SetBasedWidthHeightSize(m_icon.transform.parent.GetComponent<UISprite>());
        // Must come before SetInforData and LoadItems, which use the lists it creates.
        OnlyOnceLoad();            
        SetInforData();
        LoadItems();
        m_list = EquipmentManger.GetInstance.EquipmentsList;
    }

    /// <summary>
    /// Fits switch_list to the item count, then fills one slot per forge item.
    /// </summary>
    void LoadItems()
    {
        int dest = switch_list.Count;
        int tag = m_forge.m_forgeItemList.Count;
        // Removes the surplus from the front. Example: 5 pooled slots and 3 items remove the first
        // two, and the slots formerly at positions 2 to 4 are reused.
        for (int i = tag; i < dest; i++)
        {
            UIPoolMgr.DestroyObject(switch_list[0], m_items);
            switch_list.Remove(switch_list[0]);
        }

        int index = 0;
        foreach (ForgeItem item in m_forge.m_forgeItemList)
        {
            UnityEngine.GameObject tmp = null;
            if (switch_list.Count > index)
            {
                tmp = switch_list[index];
            }
            else
            {
                tmp = UIPoolMgr.InstantiateObject(m_grid.transform, m_items);
                switch_list.Add(tmp);
            } 
            // Each slot is checked against the bag; a missing item gets its label prefixed with
            // the error colour.
            bool itemIs = KnapsackAPI.Instance.IsExistBagGoods(item.type, item.tag, item.amount, item.level);
            isEnough = isEnough && itemIs;

            string icon = string.Empty;
            // A material shows the required amount and uses its tag as icon. An equipment shows
            // the required level and uses that equipment's forge icon.
            if (item.type == TagEnum.bagMaterial)//材料
            {
                icon = item.tag.ToString();
                string string_0 = itemIs ? item.amount.ToString() : UIMarkup.errorColor + item.amount.ToString();
                tmp.transform.FindChild("Label").GetComponent<UILabel>().text = string_0;

            }
            else//装备
            {
                icon = EquipmentConfig.GetSingleEquipment(item.tag).forgeDesData.GetIcon();
                string string_0 = itemIs ? "lv." + item.level : UIMarkup.errorColor + "lv." + item.level;
                
                
                
                tmp.transform.FindChild("Label").GetComponent<UILabel>().text = string_0;
            }
            // The slot name carries its index, which the click handler parses back to look up the
            // item in m_forge at click time.
            tmp.name = index.ToString();
            tmp.transform.GetComponent<UISprite>().SetUISpriteNameUsingXmlId(icon, false);
            tmp.SetActive(true);
            UIEventListener.Get(tmp).onClick = (go) => {
                int num = int.Parse(  go.name );
                TagEnum _tag = m_forge.m_forgeItemList[num].tag;
                if (m_forge.m_forgeItemList[num].type == TagEnum.bagMaterial) {
                    WinMgr.GetInstance().ShowTradeGoodInforWin(_tag);
                }
                else {
                    EquipmentConfig cf = EquipmentConfig.GetSingleEquipment(_tag);
                    WinMgr.GetInstance().ShowEquipmenMaketWin(cf, null);
                }

            };
            index++;
        }
        Reposition();
    }

    void Reposition()
    {
        m_grid.repositionNow = true;
        m_grid.Reposition();
    }

    /// <summary>
    /// Decides what the forge button does. The log flag forces a free forge. If another equipment
    /// is in study, that mission is accelerated instead. During a guide with the manager enabled,
    /// the forge is free. Otherwise ForgeEvents gets StartForge as its callback.
    /// </summary>
    void ForgeEvent(UnityEngine.GameObject go)
    {
        if (PackageConfig.instance.printInfomationLog)
        {
            TestFreeForge();
            return;
        }

        bool isStudy = EquipmentConfig.EquipmentIsStudying();
        if (isStudy)
        {
            EquipmentConfig studyingMission = EquipmentConfig.GetStudyingEquipmen();
            EquipmentManger.GetInstance.AccelerateOtherEquipmentMission(studyingMission, () =>
            {
                m_isValid = false;
            });
        }
        else
        {
            if (RailsMgr.Instance.IsGuiding() && EquipmentSystem.EquipmentManger.GetInstance.IsOnEnbale())
            {
                TestFreeForge();
                return;
            }
            EquipmentManger.GetInstance.ForgeEvents(m_cf, StartForge, null);
        }
    }

    /// <summary>
    /// Moves the equipment to its new state without consuming anything, at once calls
    /// UpdateEquipmentReach on the equipment now in study, and leaves m_isValid false so no
    /// countdown shows.
    /// </summary>
    void TestFreeForge()
    {
        EquipmentManger.GetInstance.UpdateEquipmentState(m_cf);
        m_cfing = EquipmentConfig.GetStudyingEquipmen();
        EquipmentManger.GetInstance.UpdateEquipmentReach(m_cfing);
        m_isValid = false;
    }

    /// <summary>
    /// Runs only as the ForgeEvents callback. It consumes every forge item and the resource amount,
    /// logs each change to BgAnalysis, then sets m_isValid so the next frame shows the countdown.
    /// </summary>
    void StartForge()
    {

        foreach (ForgeItem item in m_forge.m_forgeItemList)
        {
            KnapsackAPI.Instance.UseBagGoods(item.type, item.tag, item.amount, item.level);
            BgAnalysis.BackgroundAnalysis.StatisticsItemsSub(item.tag, item.amount, BgAnalysis.ChangeReason.FORGE_EQUIPMENT);
        }

        Main.GetInstance().pm.SimSubtract(m_forge.rescorceKey, m_forge.resourceAmount);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(m_forge.rescorceKey, m_forge.resourceAmount, BgAnalysis.ChangeReason.FORGE_EQUIPMENT);

        EquipmentManger.GetInstance.UpdateEquipmentState(m_cf);
        m_cfing = EquipmentConfig.GetStudyingEquipmen();
        m_isValid = true;
    }
    //取消返还资源
    void CancelResourceCost()
    {
        // Divisor for the refund: 1 returns everything, and 2 applies when 60 or fewer time units
        // remain. The integer division rounds down, so a cost of 75 returns 37.
        int backCell = 1;
        if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_cf) <= ( 60) )
        {
            backCell = 2;
        }

        Main.GetInstance().pm.SimAdd(m_forge.rescorceKey, m_forge.resourceAmount / backCell);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(m_forge.rescorceKey, m_forge.resourceAmount / backCell, BgAnalysis.ChangeReason.CANCEL);

        // Only material items are given back here; equipment items consumed in StartForge are not.
        foreach (ForgeItem item in m_forge.m_forgeItemList)
        {
            if (item.type == TagEnum.bagMaterial)
            {
                TradeGoodsManager.Instance.InitTradeGoods(item.tag, item.amount / backCell);
                BgAnalysis.BackgroundAnalysis.StatisticsItemsAdd(item.tag, item.amount / backCell, BgAnalysis.ChangeReason.CANCEL);
            }
        }

        Main.GetInstance().SavePlayerState();
    }

    void QuickFinishMission(UnityEngine.GameObject go)
    {
        EquipmentManger.GetInstance.AccelerateEquipmentMission(m_cf, () =>
        {
            m_isValid = false;
        });
    }

    void QuickCancelMission(UnityEngine.GameObject go)
    {
        // Uses the same 60-unit threshold as CancelResourceCost, so the popup text matches the
        // refund that follows.
        string returnAll = "return_all";
        if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_cf) <= ( 60))
        {
            returnAll = "return_half";
        }

        string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("cancel_technology");
        string msg = Main.GetInstance().miscMessagesMgr.GetWithLoc(returnAll);

        // On confirm, the refund is applied and saved, the study is ended, and the card returns to
        // the idle state.
        WinMgr.GetInstance().ShowYesNoPopup(title, msg, () =>
        {
            CancelResourceCost();
            EquipmentManger.GetInstance.EndEquipmentStudying(m_cf);
            m_isValid = false;
        });
    }

    /// <summary>
    /// The order matters. UpdateData can clear m_isValid when time runs out, so UpdateUI and
    /// UpdateMsg already show the idle state in that same frame.
    /// </summary>
    void Update()
    {
        UpdateData();
        UpdateUI();
        UpdateMsg();
    }

    void UpdateUI()
    {
        if (m_isValid)
        {
            // Converts the remaining time to a gem price. It is shown in the error colour when
            // above the player's gems, and as free text when it is zero or less.
            int cost = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(m_cf), true);
            int gems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
            string gemText = (cost > gems) ? ((string)(UIMarkup.errorColor + cost + UIMarkup.endMarkup)) : (cost.ToString());
            if (cost <= 0)
                m_finishLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
            else
                m_finishLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), gemText,UIMarkup.GetResourceTextIcon(TagEnum.GEMS) );
        }
        // Both panels are shown or hidden together, every frame.
        m_upgradeWin.SetActive(m_isValid);
        m_finishWin.SetActive(m_isValid);
    }

    /// <summary>
    /// Rewrites the button every frame in one of three states: forging (hidden and disabled),
    /// unlocked idle (green and clickable), or locked (hidden, with the unlock tip naming the
    /// required technology).
    /// </summary>
    public void UpdateMsg()
    {
        if (m_isValid)
        {
            m_button.SetActive(false);
            m_buttonLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("forgeing");
                m_button.GetComponent<UISprite>().spriteName = "ButtonDEAD";
                m_button.GetComponent<UIButton>().normalSprite = "ButtonDEAD";
                m_button.GetComponent<UIButton>().pressedSprite = "";
                m_button.GetComponent<UnityEngine.BoxCollider>().enabled = false;
                m_unlockTip.gameObject.SetActive(false);
        }
        else
        {
            if (!m_forge.isLock)
            {
                m_button.SetActive(true);
                m_button.GetComponent<UIButton> ().normalSprite = "ButtonGreen";
                m_button.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
                m_buttonLab.text = m_forge.GetButtonString();
                m_button.GetComponent<UnityEngine.BoxCollider>().enabled = true;
                m_unlockTip.gameObject.SetActive(false);
            }
            else
            {
                m_button.SetActive(false);
                m_button.GetComponent<UISprite>().spriteName = "ButtonDEAD";
                m_button.GetComponent<UIButton>().normalSprite = "ButtonDEAD";
                m_button.GetComponent<UnityEngine.BoxCollider>().enabled = false;
                TechnologyConfig forgeTechnologyCf = TechnologyConfig.GetSingleForifyData(m_forge.technologyId);
                m_buttonLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("unlock") + forgeTechnologyCf.GetName();
                m_unlockTip.gameObject.SetActive(true);
            }
        }
        // While idle, the material grid is repositioned on every frame.
        if (!m_isValid)
        {
            m_grid.Reposition();
        }
    }

    /// <summary>
    /// When the remaining time reaches zero or less, it clears m_isValid and calls
    /// UpdateEquipmentReach. Because the flag then guards the block, that call happens once per
    /// forge. The time label is still written in that frame.
    /// </summary>
    void UpdateData()
    {
        if (m_isValid)
        {
            if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_cf) <= 0)
            {
                m_isValid = false;
                EquipmentManger.GetInstance.UpdateEquipmentReach(m_cf);
            }
            m_timeLab.text = UIMarkup.GetTimeString(EquipmentManger.GetInstance.GetResearchTimeLeft(m_cf));
        }
    }
    #endregion

    #region 装备详情面部分
     /// <summary>
     /// The null check makes the pool and list setup run once per card, even though Init may run
     /// many times. InitPoor is called with 4 for material slots and 5 for info bars.
     /// </summary>
     void OnlyOnceLoad()
     {
        if(switch_map == null)
        {
            UIPoolMgr.InitPoor(m_items, 4, false);
            switch_list = new List<UnityEngine.GameObject>();
            switch_map =  EquipmentManger.GetInstance.SwitchMapDic();
       
                UIPoolMgr.InitPoor(m_duoInfoBar, 5, false);
                info_list = new List<UnityEngine.GameObject>();
        }
    
     }

     /// <summary>
     /// Fits info_list to the config's info bars, fills each bar, and sizes its title label.
     /// </summary>
     void SetInforData()
     {
         NGUITools.SetActive(m_duoInfoBar, false);
         List<InfoBarData>  _list =  m_cf.GetInoBarAllData();

         // Removes the first (count − needed) entries, walking backwards. Example: with 5 pooled
         // and 3 needed, index 1 is removed, then index 0, and the former entries 2 to 4 stay.
         for (int i = info_list.Count, j = _list.Count; j < i; j++)
         {
             UIPoolMgr.DestroyObject(info_list[i - j - 1], m_duoInfoBar);
             info_list.Remove(info_list[i - j - 1]);
         }

         for (int i = 0; i < _list.Count; i++)
         {
             InfoBarData _t = _list[i];              
             UnityEngine.GameObject obj = null;
             if (info_list.Count > i)
             {
                 obj = info_list[i];
             }
             else
             {
                 obj = UIPoolMgr.InstantiateObject(m_tacticInfoBarGrid.transform, m_duoInfoBar);          
                 info_list.Add(obj);
             }
                 InfoBarController _controller =  obj.GetComponent<InfoBarController>();
                 _controller.SetData(_t);
                 obj.GetComponent<InfoBarController>().SetData(_t);
                 // Titles that IsNatural_Number rejects get the wide width and grow in height; the
                 // others get the narrow width and resize freely.
                 if (!EquipmentManger.GetInstance.IsNatural_Number(_t.title))
                 {
                     _controller.titleLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                     _controller.titleLabel.SetDimensions(m_length_new, _controller.titleLabel.height);
                     
                 }
                 else
                 {
                     _controller.titleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                     _controller.titleLabel.SetDimensions(m_length_old, _controller.titleLabel.height);
                 }
         }
         m_tacticInfoBarGrid.repositionNow = true;
         // The anchor is set to run continuously so it follows the repositioned grid, and
         // RestAnchor switches it back to a single run 0.1 seconds later.
         m_tacticInfoBarGrid.GetComponent<UIAnchor>().enabled = true;
         m_tacticInfoBarGrid.GetComponent<UIAnchor>().runOnlyOnce = false;
         base.Invoke("RestAnchor", 0.1f);
     }


     /// <summary>
     /// Called only through Invoke by its string name, so renaming it stops the anchor from being
     /// reset.
     /// </summary>
     void RestAnchor()
     {
         m_tacticInfoBarGrid.GetComponent<UIAnchor>().runOnlyOnce = true;
     }
    #endregion
}
}
