/*
 * Drives one upgrade card for a single Equipment: its name, level, sprites, cost list, info bars
 * and the forge, finish and cancel controls. Init has to run with an equipment first: it sets
 * m_isValid from whether that equipment is Studying, creates the pools once and then fills them,
 * reusing pooled objects. m_isValid is the state everything shares: it is true while an upgrade
 * timer runs. Update counts it down every frame and switches between the upgrade and finish
 * windows and the forge button. Forging goes through EquipmentManger, which is given StartUpgrade
 * as its callback; StartUpgrade takes the costs and either levels the equipment at once or starts
 * a timer. Cancelling refunds either the full cost or a divided part of it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EquipmentSystem;
using EquipmentSystem.Data;

namespace EquipmentSystem
{
    public class EquipmentUpgradeCard : MonoBehaviour
    {
        //装备名字，装备等级
        public UILabel m_name;
        public UILabel m_level;
        public UILabel m_buttonLab;

        public GameObject m_button;  //装备开始制作按钮
        public GameObject m_inforButton; //打开装备资料按钮

        //装备制作
        public GameObject m_upgradeWin; //装备升级界面 升级、升级完成界面
        
        //装备升级完成
        public GameObject m_finishWin;  //完成研究界面
        public GameObject m_finisbutton; //完成按钮
        public GameObject m_cancelButton; //取消按钮        
        public UILabel m_finishLab; //完成研究标签
        public UILabel m_timeLab;   //研究剩余时间标签
        
        //装备相关图片
        public UISprite m_bg;       //装备背景图片[锁定状态，未开放状态，缺少材料状态，各个可以制作的装备状态信息底板]
        public UISprite m_corner;   //装备左上角示意图片[额外信息，Dongo战力 or  装备类型（防御，生命，攻击，防御）]
        public UISprite m_icon;     //装备图片(装备实物图片展示) 
        //装备耗费资料（材料，研究点，金币）
        private const int m_length_old = 76;
        private const int m_length_new = 490;

        private Equipment m_equipment;
        private bool m_isFlip;

        //创建装备upgrade所需资料
        public UIGrid m_grid;
        public UnityEngine.GameObject m_items;
        /// <summary>
        /// True while an upgrade timer runs; it is cleared when the timer runs out, on a cancel, in
        /// the accelerate callbacks, or by a change event that arrives while the card is inactive.
        /// </summary>
        private bool m_isValid;

        //装备满级提示语
        public GameObject MaxLevel;

        //装备属性
        public UIGrid m_tacticInfoBarGrid;// 询盘栏地下的grid
        public GameObject m_duoInfoBar;// DUO技能或者科技的关键点      

        //显示控件的对象
        List<UnityEngine.GameObject> f__switch_list;
        List<UnityEngine.GameObject> g__switch_list;

        void Awake()
        {
            UIEventListener.Get(m_button).onClick = ForgeEvent;
            UIEventListener.Get(m_cancelButton).onClick = QuickCancelMission;
            UIEventListener.Get(m_finisbutton).onClick = QuickFinishMission;
            UIEventListener.Get(m_inforButton).onClick = delegate(GameObject go)
            {
                m_equipment.ShowInforWin();
            };
            // Subscribing with a named method lets OnDestroy remove this exact handler later.
            EquipmentManger.GetInstance.UpdateChangeSingleDataEvent += OnChangeSingleData;
        }

        void OnChangeSingleData(BagState state, Equipment equipment)
        {
            if (state == BagState.Change)
            {
                // Only a Change event that arrives while this card's GameObject is inactive clears
                // the timer state; an active card keeps counting down and ends its timer in
                // UpdateData.
                if (!gameObject.activeSelf)
                    m_isValid = false;
            }
        }

        void OnDestroy()
        {
            EquipmentManger.GetInstance.UpdateChangeSingleDataEvent -= OnChangeSingleData;
        }
        //升级界面初始化
        public void Init(Equipment cf)
        {
            m_equipment = cf;
            m_name.text = m_equipment.GetName();
            // The level label is the localized level prefix followed by NumOrGrade, without a
            // separator.
            m_level.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + m_equipment.NumOrGrade();
            m_icon.SetUISpriteNameUsingXmlId(cf.IconName(), true);
            m_bg.SetUISpriteNameUsingXmlId(cf.EquipmentBackground(), true);
            m_corner.SetUISpriteNameUsingXmlId(cf.EquipmentCornerMark(), true);
            // Each sprite is disabled when its id string is empty, so the sprite is hidden instead
            // of drawn with no name.
            m_icon.enabled = cf.IconName() != string.Empty;
            m_bg.enabled = cf.EquipmentBackground() != string.Empty;
            m_corner.enabled = cf.EquipmentCornerMark() != string.Empty;
            m_icon.SetBasedWidthHeightSize(m_icon.transform.parent.GetComponent<UISprite>());
            // A Studying equipment already has a timer running, so the card starts in the timer
            // state and hides the forge button.
            m_isValid = cf.nowState == ResearchState.Studying;
            m_button.SetActive(!m_isValid);
            UpdateUI();
            // OnlyOnceLoad has to come before SetInforData and LoadItems, because both index the
            // pooled lists it creates.
            OnlyOnceLoad();
            SetInforData();
            LoadItems();
        }

        //创建材料和科技树
        void LoadItems()
        {
            // Trims surplus objects from the front: i holds the pooled count and c climbs from the
            // cost count, so with 5 pooled and 3 costs the loop returns 2 objects to the pool.
            for (int i = g__switch_list.Count, c = m_equipment.GetCostItems().Count; c < i; c++)
            {
                UIPoolMgr.DestroyObject(g__switch_list[0], m_items);
                g__switch_list.Remove(g__switch_list[0]);
            }
            for (int i = 0; i < m_equipment.GetCostItems().Count; i++)
            {
                UnityEngine.GameObject obj = null;
                // Reuses a pooled object when one exists at this index; otherwise it instantiates
                // one under m_grid and records it.
                if (g__switch_list.Count > i)
                {
                    obj = g__switch_list[i];
                }
                else
                {
                    obj = UIPoolMgr.InstantiateObject(m_grid.transform, m_items);
                    g__switch_list.Add(obj);
                }
                UILabel lab = obj.transform.FindChild("Label").GetComponent<UILabel>();
                UISprite icon = obj.transform.GetComponent<UISprite>();
                obj.SetActive(true);
                obj.name = i.ToString();
                ForgeItem item = m_equipment.GetCostItems()[i];
                if (item.type == TagEnum.bagMaterial)
                {
                    // A material's amount turns to the error color when the bag holds less than
                    // the amount the upgrade needs.
                    bool isOK = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, item.tag,item.amount);
                    string str = isOK ? item.amount.ToString() : UIMarkup.errorColor + item.amount.ToString();
                    lab.text = str;
                    icon.SetUISpriteNameUsingXmlId(item.tag.ToString(), false);
                    // The handler is assigned with = rather than +=, so a reused object does not
                    // keep the click handler of the item it showed before.
                    UIEventListener.Get(obj).onClick = delegate(GameObject go)
                    {
                        int index = int.Parse(go.name);
                        TagEnum type = item.tag;
                        WinMgr.GetInstance().ShowTradeGoodInforWin(type);
                    };
                }
                else
                {
                    // Any item that is not a bag material is treated as a technology; its name
                    // shows in the error color until its state is Reach.
                    TechnologyConfig tech = TechnologyConfig.GetSingleForifyData(item.tag);
                    string str = tech.currentState == StatusType.Reach ? tech.GetName() : UIMarkup.errorColor + tech.GetName();
                    icon.SetUISpriteNameUsingXmlId(tech.icon, false);
                    lab.text = str;

                    UIEventListener.Get(obj).onClick = delegate(GameObject go)
                    {
                        int index = int.Parse(go.name);
                        TagEnum type = item.tag;                       
                        WinMgr.GetInstance().ShowFortifyUpgradeWin(tech, tech.currentState== StatusType.Reach);
                    };
                }
            }
            // Repositions on a deferred Invoke, after the objects have been activated and filled.
            Invoke("Reposition", 0f);
        }

        //重置布局
        void Reposition()
        {
            m_grid.repositionNow = true;
            m_grid.Reposition();
        }

        //开始制作装备
        void ForgeEvent(GameObject go)
        {
            // When this package flag is set, forging skips the manager and levels the equipment
            // for free through TestFreeUpgrade.
            if (PackageConfig.instance.printInfomationLog)
            {
                TestFreeUpgrade(); //作弊
                return;
            }
            // Only one equipment can upgrade at a time; if another one is upgrading, the manager
            // is asked to speed that one up instead, and its callback clears this card's timer
            // state.
            bool flag = EquipmentManger.GetInstance.EquipmentIsUpgraing();
            if (flag == false)
            {
                // StartUpgrade is handed to the manager as the callback to run when the upgrade
                // goes ahead.
                EquipmentManger.GetInstance.UpgradeEvents(m_equipment, StartUpgrade);
            }
            else
            {
                Equipment item = EquipmentManger.GetInstance.GetEquipmentUpgraing();
                EquipmentManger.GetInstance.AccelerateOtherEquipmentUpgrade(item , delegate ()
                {
                    m_isValid = false;
                });
            }
        } 

        void TestFreeUpgrade()
        {
            // Raises the level and saves it without taking any cost or starting a timer.
            m_equipment.level++;
            EquipmentManger.GetInstance.SaveOwnEquipmentsObject(m_equipment);
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("sucess_upgrade"), m_equipment.level));
            UpdateUI();
        }
        
        //开始制作装备
        void StartUpgrade()
        {
            //扣除配方消耗
            for (int i = 0; i < m_equipment.GetCostMaterials().Count; i++)
            {
                // GetCostMaterials and GetCostMaterialsCount are parallel lists read at the same
                // index, so the counts list must be at least as long as the materials list.
                TagEnum type = m_equipment.GetCostMaterials()[i];
                int amount = m_equipment.GetCostMaterialsCount()[i];
                KnapsackAPI.Instance.UseBagGoods(TagEnum.bagMaterial, type, amount, 0);
                BgAnalysis.BackgroundAnalysis.StatisticsItemsSub(type, amount, BgAnalysis.ChangeReason.UPGRADE_EQUIPMENT);
            }
            // The main resource cost is taken once, after all the materials.
            Main.GetInstance().pm.SimSubtract(m_equipment.GetResourceKey(), m_equipment.GetResourceCount());
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(m_equipment.GetResourceKey(), m_equipment.GetResourceCount(), BgAnalysis.ChangeReason.UPGRADE_EQUIPMENT);
            // A zero build time levels the equipment at once; any other time sets m_isValid so
            // Update starts counting it down.
            m_isValid = m_equipment.GetTime() == 0 ? false : true;
            if (m_isValid == false) //直接升级
            {
                m_equipment.level++;
                EquipmentManger.GetInstance.SaveOwnEquipmentsObject(m_equipment);
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("sucess_upgrade"), m_equipment.level));
            }
            else
            {
                EquipmentManger.GetInstance.StartUpgrade(m_equipment);
            }
            UpdateUI();
        }
        
        //更新UI信息
        void UpdateUI() 
        {
            // Below the max level the button is green and clickable; at the max level its collider
            // is turned off so clicks are ignored, and the label turns grey.
            if (m_equipment.level < m_equipment.MaxLevel()) 
            {
                m_button.GetComponent<UIButton>().normalSprite = "ButtonGreen";
                m_button.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
                m_buttonLab.text = m_equipment.GetButtonString();
                 (m_button.GetComponent<BoxCollider>() as BoxCollider).enabled = true;
                m_buttonLab.color = Color.white;
            }
            else 
            {
                m_button.GetComponent<UISprite>().spriteName = "ButtonDEAD";
                m_button.GetComponent<UIButton>().normalSprite = "ButtonDEAD";
                (m_button.GetComponent<BoxCollider>() as BoxCollider).enabled = false;
                m_buttonLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("already_maxLevel");
                m_buttonLab.color = new Color(66/255f,64/255f, 62/255f, 1f);
            }
        }
        
        //快速制作
        void QuickFinishMission(GameObject go)
        {
            // The callback clears the timer state after the manager speeds this equipment's
            // upgrade to its end.
            EquipmentManger.GetInstance.AccelerateEquipmentUpgrade(m_equipment, delegate ()
            {
                m_isValid = false;
            } );
        }
        
        //取消制作
        void QuickCancelMission(GameObject go)
        {
            string canceledResource = "return_all";
            #region
            // The popup text promises a half return when the time left is within the TMinToSecInt
            // threshold; CancelResourceCost uses the same test to pick its divisor.
            if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment) <= GlobalConstant.TMinToSecInt)
            {
                canceledResource = "return_half";
            }
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("cancel_technology");
            string body = Main.GetInstance().miscMessagesMgr.GetWithLoc(canceledResource);
            WinMgr.GetInstance().ShowYesNoPopup(title, body, delegate()
            {
                // The time is checked again when the player confirms, because the timer may have
                // run out while the popup was open; in that case nothing is refunded or ended.
                if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment) <= 0f)
                    return;
                CancelResourceCost();
                EquipmentManger.GetInstance.EndEquipmentStudying(m_equipment);
                m_isValid = false;
            });
            #endregion
        }
        
        //取消一半资源消耗
        void CancelResourceCost()
        {
            #region
            // Refunds use integer division by this divisor, so any remainder is dropped.
            int divide = 1;
            if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment) <= GlobalConstant.TMinToSecInt)
            {
                divide = GlobalConstant.HalfMod;
            }
            Main.GetInstance().pm.SimAdd(m_equipment.GetResourceKey(), (m_equipment.GetResourceCount() / divide));
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(m_equipment.GetResourceKey(), m_equipment.GetResourceCount() / divide, BgAnalysis.ChangeReason.CANCEL);
            // Only bag-material cost items are given back; technology items have nothing to
            // refund.
            foreach (var item in m_equipment.GetCostItems())
            {
                if (item.type == TagEnum.bagMaterial)
                {
                    TradeGoodsManager.Instance.InitTradeGoods(item.tag, item.amount / divide);
                    BgAnalysis.BackgroundAnalysis.StatisticsItemsAdd(item.tag, item.amount / divide, BgAnalysis.ChangeReason.CANCEL);
                }
            }   
            Main.GetInstance().SavePlayerState();
            #endregion
        }

        //更新计时信息
        void Update()
        {
            // UpdateData runs first, so a timer that runs out this frame also hides the timer
            // windows in the same frame.
            UpdateData();
            UpdateMsg();
        }
        
        //计时器结束
        void UpdateMsg()
        {
            if (m_isValid)
            {
                // The gem cost to finish now is derived from the time left, and the price is
                // marked with EndString when the player's gems do not exceed that cost.
                int needGems = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment), true);
                int dis = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) - needGems;
                string gems = dis <= 0 ? UIMarkup.EndString(needGems.ToString()) : needGems.ToString();
                // A cost of zero gems shows the free-finish text instead of a price.
                if (needGems <= 0)
                {
                    m_finishLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
                }
                else
                {
                    m_finishLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), gems, UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                }
            }
            // Both timer windows follow m_isValid, and the forge button is shown only when no
            // timer runs.
            m_upgradeWin.SetActive(m_isValid);
            m_finishWin.SetActive(m_isValid);
            m_button.SetActive(!m_isValid);
        }
        
        //计时器计时
        void UpdateData()
        {
            if (m_isValid)
            {
                // When the time runs out, the flag is cleared and the manager is told to apply the
                // upgrade; the time label still updates once more in this frame.
                if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment) <= 0f)
                {
                    m_isValid = false;
                    EquipmentManger.GetInstance.UpdateEquipment(m_equipment);
                }
                m_timeLab.text = UIMarkup.GetTimeString(EquipmentManger.GetInstance.GetResearchTimeLeft(m_equipment));
            }
        }

        //装备制作相关的控件导入
        void OnlyOnceLoad()
        {
            // The first call creates the pools (4 cost items, 5 info bars) and both lists; later
            // calls do nothing because the list is no longer null.
            if (f__switch_list == null)
            {
                UIPoolMgr.InitPoor(m_items, 4, false);
                UIPoolMgr.InitPoor(m_duoInfoBar, 5, false);
                f__switch_list = new List<GameObject>();
                g__switch_list = new List<GameObject>();
            }
        }

        //询盘栏
        void SetInforData()
        {
            NGUITools.SetActive(m_duoInfoBar, false);
            List<InfoBarData> list= m_equipment.GetInoBarAllData();
            // Trims surplus info bars by index i - c - 1 as c rises; for example, with 5 bars and
            // 2 needed it removes indices 2, 1 and 0 in turn, which leaves the last two bars.
            for (int i = f__switch_list.Count, c = list.Count; c < i; c++)
            {
                UIPoolMgr.DestroyObject(f__switch_list[i - c - 1], m_duoInfoBar);
                f__switch_list.RemoveAt(i - c - 1);
            }
            
            for (int i = 0; i < list.Count; i++)
            {
                InfoBarData data = list[i];
                UnityEngine.GameObject obj = null;

                if (f__switch_list.Count > i)
                {
                    obj = f__switch_list[i];
                }
                else
                {
                    obj = UIPoolMgr.InstantiateObject(m_tacticInfoBarGrid.transform, m_duoInfoBar);
                    f__switch_list.Add(obj);
                    m_tacticInfoBarGrid.repositionNow = true;
                }
                InfoBarController controller = obj.GetComponent<InfoBarController>();
                
                controller.SetData(data);
                // Bars whose data flag is set get a green title; all others are reset to white
                // because the bars are reused.
                if (data.flag)
                {
                    controller.titleLabel.color = Color.green;
                }
                else
                {
                    controller.titleLabel.color = Color.white;
                }
                // Text titles wrap within the wide width and grow downward; natural-number titles
                // resize freely from the narrow width.
                if (!EquipmentManger.GetInstance.IsNatural_Number(data.title))
                {
                    controller.titleLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                    controller.titleLabel.SetDimensions(m_length_new, controller.titleLabel.height);
                }
                else
                {
                    controller.titleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                    controller.titleLabel.SetDimensions(m_length_old, controller.titleLabel.height);
                }
            }
            m_tacticInfoBarGrid.repositionNow = true;
            WinMgr.GetInstance().HideSavingAnimation();
            m_tacticInfoBarGrid.repositionNow = true;
            // With runOnlyOnce false the anchor keeps updating while the grid lays out its bars;
            // the deferred RestAnchor sets it back to true.
            m_tacticInfoBarGrid.GetComponent<UIAnchor>().enabled = true;
            m_tacticInfoBarGrid.GetComponent<UIAnchor>().runOnlyOnce = false;
            Invoke("RestAnchor", 0f);
        }

        void RestAnchor()
        {
            m_tacticInfoBarGrid.GetComponent<UIAnchor>().runOnlyOnce = true;
        }
    }
}
