// 装备管理模块

using System;
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;

using EquipmentSystem;
namespace EquipmentSystem
{
    /// <summary>
    /// A Unity component that tracks research state for technologies and forged equipment. It runs
    /// the forge and upgrade flows with their gem, resource, material and worker checks, mirrors
    /// the bag's equipment in m_equipmentList, and loads or unloads equipment and suit skills. Most
    /// state lives on the shared config objects in Main.gameConfig. After a change the manager
    /// saves through Main, raises its Update events for listening views, and refreshes the armory
    /// entity while the equipment window is showing.
    /// </summary>
    public class EquipmentManger : MonoBehaviour
    {
        /// <summary>
        /// Assigned by CreateInstance. It is public and static, so other code can also overwrite
        /// it.
        /// </summary>
        public static EquipmentManger mInstance = null;
        /// <summary>
        /// Reference aspect ratio of 16:9, about 1.778, compared against the screen's ratio when
        /// the component is created.
        /// </summary>
        private const float rate = 16.0f / 9.0f;
        private int unDefineId = -99;

        /// <summary>
        /// Returns mInstance when it is set. Otherwise it searches the scene for an EquipmentManger
        /// on every read, does not store the result, and yields null when the scene has none.
        /// </summary>
        public static EquipmentManger GetInstance
        {
            get
            {
                if (mInstance == null)
                {
                    return GameObject.FindObjectOfType<EquipmentManger>();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Builds the singleton once, as a new GameObject carrying this component that survives
        /// scene loads through DontDestroyOnLoad. Later calls do nothing while mInstance is set, so
        /// the high-definition flag is computed only at creation.
        /// </summary>
        public static void CreateInstance()
        {
            if (mInstance == null)
            {
                GameObject managerObject = new GameObject("_EquipmentManger");
                mInstance = managerObject.AddComponent<EquipmentManger>();

                DontDestroyOnLoad(managerObject);

                mInstance.SetScreenFix();
            }
        }

        /// <summary>
        /// Dropping every subscriber on destroy keeps the delegates from holding on to listening
        /// views and from invoking them once the manager is gone.
        /// </summary>
        public void OnDestroy()
        {
            UpdateChangeAllDataEvent = null;
            UpdateChangeSingleDataEvent = null;
            UpdateChangeForityDataEvent = null;
            UpdateChangeTechnologyDataEvent = null;
        }

        #region 科技模块

        #region 立即解锁科技

        /// <summary>
        /// 通过资源方式立即解锁科技
        /// </summary>
        /// <param name="tech"></param>
        /// <param name="callBack"></param>
        public void HandleTechnologyByResource(TechnologyConfig tech, Calll_Back_Void callBack = null)
        {
            // Research is started before any charge, and it finishes at once when the config's
            // time is zero or less. Only the first entry of resouceKeys and resourceCounts is
            // charged here, so both lists need at least one entry or the index throws. The charge
            // is logged as OPEN_FORGE and saved before the callback runs.
            UpdateTechnologyState(tech);

            EquipmentWinController.GetInstance().ShowForgingArtView(TreeType.List);

            TagEnum resourceKey = tech.resouceKeys[0];

            int resourceCount = tech.resourceCounts[0];


            Main.GetInstance().pm.SimSubtract(resourceKey, resourceCount);

            BackgroundAnalysis.StatisticsResourcesSub(resourceKey, resourceCount, ChangeReason.OPEN_FORGE);

            Main.GetInstance().SavePlayerModel();

            if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// 通过宝石方式立即解锁科技
        /// </summary>
        /// <param name="tech"></param>
        /// <param name="callBack"></param>
        public void HandleTechnologyByGem(TechnologyConfig tech, Calll_Back_Void callBack = null)
        {
            // 引导阶段 立即解锁
            if (RailsMgr.Instance.IsGuiding())
            {
                // During the guided tutorial the technology is granted free. The model is saved,
                // the tech is marked reached, and the tree view is reopened focused on its tag.
                Main.GetInstance().SavePlayerModel();

                UpdateTechnologyReach(tech);

                EquipmentWinController.GetInstance().m_technologyView.ShowForgingArtView(TreeType.Tree, tech.tag, false);

                if (callBack != null)
                {
                    callBack();
                }

                return;
            }

            // Outside the guide the gem price comes from the config's GemCount. When the player is
            // short of gems, only the shortage popup is shown and no state changes.
            int costGems = tech.GemCount();

            int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
            if (totalGems < costGems)
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
            else
            {

                Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, ChangeReason.OPEN_FORGE);

                // After the gems are paid, each listed resource is also taken, but never more than
                // the player holds. With 500 needed and 300 held, leftOver is -200 and exactly 300
                // is subtracted, leaving 0. resourceCounts is read at the same index as
                // resouceKeys, so it must be at least as long.
                for (int j = 0; j < tech.resouceKeys.Count; j++)
                {
                    int totalResource = Main.GetInstance().pm.GetTotalStat(tech.resouceKeys[j]);
                    int needResource = tech.resourceCounts[j];

                    int leftOver = totalResource - needResource;

                    if (leftOver >= 0)
                    {
                        Main.GetInstance().pm.SimSubtract(tech.resouceKeys[j], needResource);

                        BackgroundAnalysis.StatisticsResourcesSub(tech.resouceKeys[j], needResource, ChangeReason.OPEN_FORGE);
                    }
                    else
                    {
                        Main.GetInstance().pm.SimSubtract(tech.resouceKeys[j], totalResource);

                        BackgroundAnalysis.StatisticsResourcesSub(tech.resouceKeys[j], totalResource, ChangeReason.OPEN_FORGE);
                    }
                }

                // This save comes before UpdateTechnologyReach, which changes the technology state
                // and does not call SavePlayerModel on its own.
                Main.GetInstance().SavePlayerModel();

                UpdateTechnologyReach(tech);


                EquipmentWinController.GetInstance().m_technologyView.ShowForgingArtView(TreeType.Tree, tech.tag, false);

                if (callBack != null)
                {
                    callBack();
                }
            }
        }


        #endregion

        #region 加速科技升级

        /// <summary>
        /// The price is the remaining research time converted to gems by BuyoutCalculator. There
        /// are three outcomes. Too few gems shows the shortage popup. A price of 0 completes a
        /// studying technology straight away, with no popup and no save. Any other price asks for
        /// confirmation first.
        /// </summary>
        public void AccelerateTechnologyMission(TechnologyConfig tech, Calll_Back_Void callBack = null)
        {
            int costGems = BuyoutCalculator.ConvertTimeToGems(this.GetResearchTimeLeft(tech), true);

            int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

            if (totalGems < costGems)
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
            else if (costGems == 0)
            {
                if (tech.currentState == StatusType.Studying)
                {
                    UpdateTechnologyReach(tech);

                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                return;
            }
            else
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(costGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));

                // The popup also receives the time left minus one, as a float. The yes action
                // checks Studying again because the research may have ended while the popup was
                // open. Only then are gems taken and logged with the time tag, the tech reached,
                // the callback run and the model saved. The finished message is posted in either
                // case.
                WinMgr.GetInstance().ShowYesNoPopup(title, text, true, (float)(GetResearchTimeLeft(tech) - 1), () =>
                {
                    if (tech.currentState == StatusType.Studying)
                    {
                        Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                        BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                        UpdateTechnologyReach(tech);

                        if (callBack != null)
                        {
                            callBack();
                        }

                        Main.GetInstance().SavePlayerModel();
                    }

                    GlobalMessage.Add(String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("spell_research_finished"), tech.GetName()));
                });
            }
        }

        #endregion

        #region 更新科技及装备状态

        /// <summary>
        /// True while any owned item in m_equipmentList is in the Studying state, meaning an
        /// upgrade is running.
        /// </summary>
        public bool EquipmentIsUpgraing()
        {
            return m_equipmentList.Find(m => m.nowState == ResearchState.Studying) != null;
        }

        /// <summary>
        /// 获取正在升级的装备
        /// </summary>
        /// <returns></returns>
        public Equipment GetEquipmentUpgraing()
        {
            // Returns the first studying item, or null when nothing is upgrading.
            return m_equipmentList.Find(m => m.nowState == ResearchState.Studying);
        }


        /// <summary>
        /// Only a studying technology is affected; Idle and Reach return early. The tech goes back
        /// to Idle with its start time cleared, and listeners get its tag. The model is saved, and
        /// the armory entity is refreshed only while the equipment window is showing.
        /// </summary>
        public void EndTechnologyStudying(TechnologyConfig tech)
        {
            if (tech.currentState != StatusType.Studying)
            {
                return;
            }

            tech.currentState = StatusType.Idle;
            tech.researchStartTime = 0;

            if (UpdateChangeTechnologyDataEvent != null)
            {
                UpdateChangeTechnologyDataEvent(tech.tag);
            }


            Main.GetInstance().SavePlayerModel();

            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }

        }


        /// <summary>
        /// A reached technology is left as it is. The start time is stamped first, so
        /// GetResearchTimeLeft measures from now and returns about tech.time. A config with a time
        /// of 0 or less is therefore reached immediately. A positive time moves it to Studying,
        /// notifies listeners, saves, and refreshes the armory view.
        /// </summary>
        public void UpdateTechnologyState(TechnologyConfig tech)
        {
            if (tech.currentState == StatusType.Reach)
            {
                return;
            }

            tech.researchStartTime = Main.getTime();

            if (this.GetResearchTimeLeft(tech) <= 0)
            {
                UpdateTechnologyReach(tech);
            }
            else
            {
                tech.currentState = StatusType.Studying;

                if (UpdateChangeTechnologyDataEvent != null)
                {
                    UpdateChangeTechnologyDataEvent(tech.tag);
                }


                Main.GetInstance().SavePlayerModel();

                if (this.IsOnEnbale())
                {
                    Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
                }
            }
        }

        /// <summary>
        /// Marks research complete from any state and clears the start time. RefreshEquipmentData
        /// runs before the event, so listeners already see equipment unlocked by this technology.
        /// This method does not save the model.
        /// </summary>
        public void UpdateTechnologyReach(TechnologyConfig tech)
        {
            tech.currentState = StatusType.Reach;

            tech.researchStartTime = 0;

            RefreshEquipmentData();

            if (UpdateChangeTechnologyDataEvent != null)
            {
                UpdateChangeTechnologyDataEvent(tech.tag);
            }

            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }
        }

        #endregion

        #region 科技保存相关
        /// <summary>
        /// Builds the save payload. The technology map has one entry per studying technology and
        /// the equipment map holds the single studying forge; empty maps are left out.
        /// technologyIds holds the value of TechnologyConfig.GetTargetForifyData, which
        /// LoadModeObject splits on '#' into the reached technology tags.
        /// </summary>
        public object SaveModelObject()
        {
            Dictionary<string, object> saveData =  new Dictionary<string, object>();

            Dictionary<string, object> technologyDic = new Dictionary<string, object>();
            Dictionary<string, object> equipmentDic = new Dictionary<string, object>();


            this.SetTechnologyData(ref technologyDic);

            this.SetEquipmentData(ref equipmentDic);

            if (technologyDic.Count != 0)
            {
                saveData["technology"] = technologyDic;
            }

            if (equipmentDic.Count != 0)
            {
                saveData["equipment"] = equipmentDic;
            }

            saveData["technologyIds"] = TechnologyConfig.GetTargetForifyData();

            if (saveData.Count == 0)
            {
                return  null;
            }

            return  saveData;
        }




        /// <summary>
        /// 装备存储
        /// </summary>
        /// <param name="dictionary"></param>
        void SetEquipmentData(ref Dictionary<string, object> dictionary)
        {

            // Only one forge is stored, under the key nowEquipment: the studying config that
            // GetStudyingEquipmen returns.
            if (EquipmentConfig.EquipmentIsStudying())
            {
                EquipmentConfig cf = EquipmentConfig.GetStudyingEquipmen();

                dictionary["nowEquipment"] = this.SaveEquipmentFromClient(cf);
            }
        }


        /// <summary>
        /// 科技存储
        /// </summary>
        /// <param name="dictionary"></param>
        void SetTechnologyData(ref Dictionary<string, object> dictionary)
        {
            // Adds one entry per equipment option whose technology is studying, keyed by the
            // option id's enum name. The option TagEnum.all is skipped. Each value is built by
            // SaveTechnologyFromClient.
            foreach (EquipmentOptionsConfig config in Main.gameConfig.equipmentOptionsConfig)
            {
                if (TechnologyConfig.TechnologyIsStudying(config.id))
                {
                    if (config.id != TagEnum.all)
                    {
                        TechnologyConfig cof = TechnologyConfig.GetStudyingForifyData(config.id);

                        dictionary[config.id.ToString()] = this.SaveTechnologyFromClient(cof);
                    }
                }
            }
        }

        /// <summary>
        /// Restores state from the payload made by SaveModelObject, and the order of steps matters.
        /// Reached technologies come first from technologyIds. Studying technologies are then
        /// applied over them, and the running forge is restored. Only after that are lock flags
        /// re-derived and the views notified, so both reflect the fully loaded state.
        /// </summary>
        public void LoadModeObject(object obj)
        {

            // The save data must be a string-keyed dictionary. Any other type leaves saveData
            // null, and the ContainsKey call below would then throw.
            Dictionary<string, object> saveData = obj as Dictionary<string, object>;


            // A missing technologyIds key is handled like an empty list: the else branch runs and
            // every technology is reset.
            string str =  saveData.ContainsKey("technologyIds")?saveData["technologyIds"].ToString():string.Empty;

            if (str != string.Empty) 
            {
                List<TagEnum> tagList =  new List<TagEnum>();

                // The ids are TagEnum names joined by '#'. Enum.Parse throws on any piece that is
                // not a TagEnum name, including the empty piece left by a leading, trailing or
                // doubled '#'.
                string[] tags = str.Split('#');

                for (int i = 0; i < tags.Length; i++)
                {
                    TagEnum tag = (TagEnum)Enum.Parse(typeof(TagEnum),tags[i]);

                    TechnologyConfig tech =  TechnologyConfig.GetSingleForifyData(tag);

                    tech.currentState = StatusType.Reach;

                    tagList.Add(tag);
                }


                // Any technology not named in the list goes back to Idle with no start time. The
                // list therefore decides alone which technologies are reached before the studying
                // entries are applied.
                foreach (TechnologyConfig tech in Main.gameConfig.technologyConfig)
                {
                    if (!tagList.Exists(x => x == tech.id))
                    {
                        tech.currentState = StatusType.Idle;

                        tech.researchStartTime = 0;
                    }
                }


            }
            else
            {
                foreach (TechnologyConfig tech in Main.gameConfig.technologyConfig)
                {
                    tech.currentState = StatusType.Idle;

                    tech.researchStartTime = 0;
                }
            }

            // Technology entries are optional. When present, GetTechnologyData applies them on top
            // of the reached list.
            object technologyObj =  saveData.ContainsKey("technology")?saveData["technology"]:null;

            if (technologyObj!=null) 
            {
                Dictionary<string,object> technologyDic =  technologyObj as  Dictionary<string,object>;

                this.GetTechnologyData(technologyDic);
            }


            // Without an equipment entry no forge is running. Every equipment config is reset to
            // Idle with no start time and locked, and RefreshEquipmentData below unlocks those
            // whose technology is reached.
            object equipmentObj =  saveData.ContainsKey("equipment")?saveData["equipment"]:null;

            if (equipmentObj!=null) {
                Dictionary<string, object> equipmentDic = equipmentObj as Dictionary<string, object>;

                this.GetEquipmentData(equipmentDic);
            }
            else
            {
                foreach (EquipmentConfig cf in Main.gameConfig.equipmentConfig)
                {
                    cf.nowState = ResearchState.Idle;

                    cf.forgeDesData.researchStartTime = 0;

                    cf.forgeDesData.isLock = true;
                }
            }

            this.RefreshEquipmentData();


            this.UpdateUIChange();
        }

        /// <summary>
        /// ui更新
        /// </summary>
        void UpdateUIChange()
        {
            // Views are refreshed in three steps. First comes one technology event per option
            // except all. Then one forge event carries the whole equipment config list. Last,
            // m_equipmentList is reloaded from the bag, which raises the all-data event.
            foreach (EquipmentOptionsConfig config in Main.gameConfig.equipmentOptionsConfig)
            {
                if (UpdateChangeTechnologyDataEvent != null && config.id != TagEnum.all)
                {
                    UpdateChangeTechnologyDataEvent(config.id);
                }
            }

            if (UpdateChangeForityDataEvent != null)
            {
                UpdateChangeForityDataEvent(Main.gameConfig.equipmentConfig);
            }
            
            UpdateAllEquipments(TagEnum.bagEquip);
            
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Returns the module to its starting state: every technology and equipment config goes
            // back to Idle, with start times cleared and equipment locked. UpdateUIChange reloads
            // m_equipmentList from the bag, so the list cleared here is refilled with whatever the
            // bag still holds. Bag data and the player model are saved after the views are
            // notified.
            this.m_equipmentList.Clear();

            foreach (TechnologyConfig config in Main.gameConfig.technologyConfig)
            {
                config.currentState = StatusType.Idle;

                config.researchStartTime = 0;
            }

            foreach (EquipmentConfig cf in Main.gameConfig.equipmentConfig)
            {
                cf.nowState = ResearchState.Idle;

                cf.forgeDesData.researchStartTime = 0;

                cf.forgeDesData.isLock = true;
            }

            this.UpdateUIChange();

            Main.GetInstance().SaveBagData();

            Main.GetInstance().SavePlayerModel();
        }


        public static void TechnologyTest()
        {
        }


        /// <summary>
        /// Each value is one serialized technology. A null value ends the whole method, so entries
        /// after it in the dictionary's enumeration order are not applied.
        /// </summary>
        void GetTechnologyData(Dictionary<string, object> dictionary)
        {
            foreach (string str in dictionary.Keys)
            {
                if(dictionary.ContainsKey(str))
                {
                    object objData = dictionary[str];

                    if(objData == null)
                        return;

                    this.GetTechnologyFromServer(objData);
                }
            }
        }

        /// <summary>
        /// A missing key and a null value both mean nothing is being forged, and the configs keep
        /// the state they already had.
        /// </summary>
        void GetEquipmentData(Dictionary<string, object> dictionary)
        {
            if (!dictionary.ContainsKey("nowEquipment"))
                return;


            object objData = dictionary["nowEquipment"];

            if (objData == null)
                return;

            this.GetEquipmentFromServer(objData);
        }

        /// <summary>
        /// 从服务端获得科技数据
        /// </summary>
        /// <param name="obj"></param>
        void GetTechnologyFromServer(object obj)
        {
            Dictionary<string, object> data = obj as Dictionary<string, object>;

            TagEnum forigyTag = (TagEnum)Enum.Parse(typeof(TagEnum), data["researchId"].ToString());

            double researchStartTime = Convert.ToDouble(data["researchRemainTime"]);

            StatusType state = (StatusType)Enum.Parse(typeof(StatusType), data["nowState"].ToString());

            TechnologyConfig cf = TechnologyConfig.GetSingleForifyData(forigyTag);

            cf.researchStartTime = researchStartTime;

            // If the config is already Studying and the restored timer has run out,
            // EndTechnologyStudying notifies listeners, saves and clears the start time. The state
            // is then set from the time left after that call. Zero or less gives Reach; otherwise
            // the saved state is kept, which SaveTechnologyFromClient writes as Studying.
            if (cf.currentState == StatusType.Studying && this.GetResearchTimeLeft(cf) <= 0)
            {
                this.EndTechnologyStudying(cf);
            }

            cf.currentState = this.GetResearchTimeLeft(cf) <= 0 ? StatusType.Reach : state;
        }

        /// <summary>
        /// 存储科技数据
        /// </summary>
        /// <param name="tech"></param>
        /// <returns></returns>
        object SaveTechnologyFromClient(TechnologyConfig tech)
        {
            // The state is written as Studying every time because SetTechnologyData calls this
            // only for studying technologies. researchRemainTime holds the start time, not a
            // remaining duration.
            Dictionary<string, object> data = new Dictionary<string, object>();

            data["researchId"] = tech.id.ToString();

            data["researchRemainTime"] = tech.researchStartTime.ToString();

            data["nowState"] = StatusType.Studying.ToString();


            return data;
        }

        /// <summary>
        /// 更新装备的数据
        /// </summary>
        void RefreshEquipmentData()
        {
            // Lock flags are derived, not stored on their own. An equipment config is unlocked
            // exactly when the technology named by its forgeDesData.technologyId is Reach. A forge
            // whose technology is still Studying stays locked until UpdateTechnologyReach runs
            // this again.
            List<EquipmentConfig>.Enumerator enu = Main.gameConfig.equipmentConfig.GetEnumerator();

            while (enu.MoveNext())
            {
                ForgeDesData cf = enu.Current.forgeDesData;

                StatusType st = TechnologyConfig.GetSingleForifyData(cf.technologyId).currentState;

                cf.isLock = st != StatusType.Reach ? true : false;

            }
        }

        #endregion

        #endregion

        #region 新数据请求

        /// <summary>
        /// A forge that is already studying is left alone, so its start time is not reset.
        /// Otherwise it becomes Studying with the current time as its start, and the model is
        /// saved.
        /// </summary>
        public void UpdateEquipmentState(EquipmentConfig cf)
        {
            if (cf.nowState == ResearchState.Studying)
            {
                return;
            }

            cf.nowState = ResearchState.Studying;

            cf.forgeDesData.researchStartTime = Main.getTime();


            Main.GetInstance().SavePlayerModel();

            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }

        }

        /// <summary>
        /// Finishes a forge. One new level-1 Equipment goes into the bag, and the config returns to
        /// Idle with the armory worker released. One item is logged as BUILD_EQUIP.
        /// </summary>
        public void UpdateEquipmentReach(EquipmentConfig cf)
        {
            //1.添加装备

            this.AddEquipment(cf.id);

            //2.修改装备数据
            this.EndEquipmentStudying(cf);

            BackgroundAnalysis.StatisticsItemsAdd(cf.id, 1, ChangeReason.BUILD_EQUIP);

        }

        /// <summary>
        /// 新增装备
        /// </summary>
        /// <param name="id"></param>
        /// <param name="toLevel">新装备等级</param>
        public void AddEquipment(TagEnum id, int toLevel = 1)
        {
            // An unknown id is logged and ignored. Otherwise a fresh Equipment is built from the
            // config at toLevel, which defaults to 1, and handed to the bag. m_equipmentList is
            // not changed directly here.
            EquipmentConfig cf = EquipmentConfig.GetSingleEquipment(id);

            if (cf == null)
            {
                Debug.LogError("id not exist !!!");
                return;
            }

            Equipment config = new Equipment(cf);

            config.level = toLevel;

            this.SaveOwnEquipmentsObject(config);

        }

        /// <summary>
        /// 升级装备
        /// </summary>
        /// <param name="config"></param>
        public void UpdateEquipment(Equipment config)
        {
            // Completes an upgrade: the level rises by exactly one, the timer is cleared, and the
            // item is passed to the bag again. The accelerate methods read config.level after this
            // call, so their level-up message shows the new level.
            config.level++;

            config.nowState = ResearchState.Idle;

            config.researchStartTime = 0;

            this.SaveOwnEquipmentsObject(config);

            // refresh entity model
            if (IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }
        }

        /// <summary>
        /// 获取装备
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Equipment GetEquipment(TagEnum id, int toLevel = 1)
        {
            // Builds an item the same way as AddEquipment but only returns it; nothing is added to
            // the bag. Returns null for an unknown id.
            EquipmentConfig cf = EquipmentConfig.GetSingleEquipment(id);

            if (cf == null)
            {
                Debug.LogError("id not exist !!!");
                return null;
            }

            return new Equipment(cf) { level = toLevel };
        }


        /// <summary>
        /// 存储
        /// </summary>
        /// <param name="cf"></param>
        object SaveEquipmentFromClient(EquipmentConfig cf)
        {
            // Forge counterpart of SaveTechnologyFromClient. It writes forgeId, the start time
            // under researchRemainTime, and a fixed Studying state, because SetEquipmentData only
            // saves the studying forge. GetEquipmentFromServer parses that name into
            // ResearchState, which has a Studying member.
            Dictionary<string, object> data = new Dictionary<string, object>();

            data["forgeId"] = cf.id.ToString();

            data["researchRemainTime"] = cf.forgeDesData.researchStartTime.ToString();

            data["nowState"] = StatusType.Studying.ToString();


            return data;
        }


        /// <summary>
        /// 服务器获取
        /// </summary>
        /// <param name="obj"></param>
        void GetEquipmentFromServer(object obj)
        {
            // Restores the running forge. If it was Studying and its time ran out while saved,
            // UpdateEquipmentReach delivers the item during loading. The state then becomes Idle
            // when no time is left and otherwise stays as saved. While guiding with the equipment
            // window open, GetResearchTimeLeft returns 0, so the forge counts as finished.
            Dictionary<string, object> data = obj as Dictionary<string, object>;

            TagEnum forigyId = (TagEnum)Enum.Parse(typeof(TagEnum), data["forgeId"].ToString());

            double researchStartTime = Convert.ToDouble(data["researchRemainTime"]);

            ResearchState state = (ResearchState)Enum.Parse(typeof(ResearchState), data["nowState"].ToString());

            EquipmentConfig cf = EquipmentConfig.GetSingleEquipment(forigyId);

            cf.forgeDesData.researchStartTime = researchStartTime;

            if (state == ResearchState.Studying && this.GetResearchTimeLeft(cf) <= 0)
            {
                this.UpdateEquipmentReach(cf);
            }

            cf.nowState = this.GetResearchTimeLeft(cf) <= 0 ? ResearchState.Idle : state;
        }

        #endregion

        #region 装备加速

        /// <summary>
        /// 通过宝石方式立即解锁装备
        /// </summary>
        /// <param name="cf"></param>
        /// <param name="callBack"></param>
        public void HandleEquipmentByGem(EquipmentConfig cf, Calll_Back_Void callBack = null)
        {
            // The price is the fixed gemAmount from the forge data, not a time conversion. With
            // enough gems the callback runs first. Then the spend is logged, the gems taken, the
            // model saved, and the item delivered by UpdateEquipmentReach. No Studying check is
            // made here.
            int costGems = cf.forgeDesData.gemAmount;

            int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

            if (totalGems < costGems)
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
            else
            {
                if (callBack != null)
                {
                    callBack();
                }

                BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                Main.GetInstance().SavePlayerModel();

                this.UpdateEquipmentReach(cf);
            }
        }

        #region 其他装备升级

        /// <summary>
        /// 其他装备升级加速
        /// </summary>
        /// <param name="config"></param>
        /// <param name="callBack"></param>
        public void AccelerateOtherEquipmentUpgrade(Equipment config, Calll_Back_Void callBack = null)
        {
            // The price comes from the item's remaining time, read through the GetInstance
            // property. No guide discount applies here. A price of 0 opens a free speed-up popup
            // instead of finishing at once.
            int costGems = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(config), true);

            if (costGems == 0)
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_time_instant");

                string text = Main.GetInstance().miscMessagesMgr.GetWithLoc("speedup_free");

              
                // In both branches the popup action returns early if the item stopped studying
                // while the popup was open. An upgrade that has already completed is therefore not
                // levelled again.
                WinMgr.GetInstance().ShowYesNoPopup(title, text, () =>
                {
                    if (config.nowState != ResearchState.Studying)
                    {
                        return;
                    }

                    if (callBack != null)
                    {
                        callBack();
                    }


                    this.UpdateEquipment(config);


                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_levelup"), config.GetName(), config.level);

                    GlobalMessage.Add(str);
                });

            }
            else
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_time_instant");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("speedup_pay"), NumericFormatter.ToDelimitedString(costGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));

                // The paid action takes and logs the gems, runs the callback and applies the
                // upgrade, then saves the model, so the save includes the gem change.
                WinMgr.GetInstance().ShowYesNoPopup(title, text, true, (float)(this.GetResearchTimeLeft(config) - 1), () =>
                {
                    if (config.nowState != ResearchState.Studying)
                    {
                        return;
                    }

                    Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                    BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                    if (callBack != null)
                    {
                        callBack();
                    }


                    this.UpdateEquipment(config);

                    Main.GetInstance().SavePlayerModel();

                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_levelup"), config.GetName(), config.level);

                    GlobalMessage.Add(str);
                });
            }

        }
        #endregion

        #region "我的装备"装备升级

        /// <summary>
        /// 装备升级加速
        /// </summary>
        /// <param name="config"></param>
        /// <param name="callBack"></param>
        public void AccelerateEquipmentUpgrade(Equipment config, Calll_Back_Void callBack = null)
        {
            // The price is the item's remaining time converted by BuyoutCalculator; the guide
            // override below can replace it with 0.
            int costGems = BuyoutCalculator.ConvertTimeToGems(this.GetResearchTimeLeft(config), true);

            // 引导阶段 免费加速
            if( RailsMgr.Instance.IsGuiding() )
                costGems = 0;

            int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

            // Too few gems shows the shortage popup. A price of 0 finishes a studying item at
            // once, without a popup or a model save, and any other price asks first. The balance
            // test runs before the zero test, so a free speed-up works even with no gems.
            if (totalGems < costGems)
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
            else if (costGems == 0)
            {
                if (config.nowState != ResearchState.Studying)
                {
                    return;
                }

                if (callBack != null)
                {
                    callBack();
                }

                this.UpdateEquipment(config);

                string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_levelup"), config.GetName(), config.level);

                GlobalMessage.Add(str);
            }
            else
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(costGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));

                // The yes action checks Studying again, since the timer may have ended while the
                // popup was open. It then charges, runs the callback, upgrades, saves and posts
                // the level-up message.
                WinMgr.GetInstance().ShowYesNoPopup(title, text, true, (float)(this.GetResearchTimeLeft(config) - 1), () =>
                {
                    if (config.nowState != ResearchState.Studying)
                    {
                        return;
                    }

                    Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                    BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                    if (callBack != null)
                    {
                        callBack();
                    }


                    this.UpdateEquipment(config);

                    Main.GetInstance().SavePlayerModel();

                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_levelup"), config.GetName(), config.level);

                    GlobalMessage.Add(str);
                });
            }
        }

        #endregion

        #region 其他装备打造
        /// <summary>
        /// 其他装备打造加速
        /// </summary>
        /// <param name="cf"></param>
        /// <param name="callBack"></param>
        public void AccelerateOtherEquipmentMission(EquipmentConfig cf, Calll_Back_Void callBack = null)
        {
            // Forge counterpart of AccelerateOtherEquipmentUpgrade. A price of 0 opens the free
            // popup and any other price opens the paid one. The equipment is delivered through
            // UpdateEquipmentReach.
            int costGems = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(cf), true);

            if (costGems == 0)
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_time_instant");

                string text = Main.GetInstance().miscMessagesMgr.GetWithLoc("speedup_free");

              
                WinMgr.GetInstance().ShowYesNoPopup(title, text, () =>
                {
                    if (cf.nowState != ResearchState.Studying)
                    {
                        return;
                    }


                    if (callBack != null)
                    {
                        callBack();
                    }

                    this.UpdateEquipmentReach(cf);
                    
                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_create"), cf.forgeDesData.GetName());

                    GlobalMessage.Add(str);
                });

            }
            else
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_time_instant");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("speedup_pay"), NumericFormatter.ToDelimitedString(costGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));

                WinMgr.GetInstance().ShowYesNoPopup(title, text, true, (float)(this.GetResearchTimeLeft(cf) - 1), () =>
                {
                    // Here the Studying check covers only the charge and the delivery. The created
                    // message is posted even when the forge had already ended.
                    if (cf.nowState == ResearchState.Studying)
                    {
                        Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                        BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                        if (callBack != null)
                        {
                            callBack();
                        }

                        this.UpdateEquipmentReach(cf);


                        Main.GetInstance().SavePlayerModel();
                    }


                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_create"), cf.forgeDesData.GetName());

                    GlobalMessage.Add(str);
                });
            }


        }

        #endregion

        #region 装备打造

        /// <summary>
        /// 装备打造加速
        /// </summary>
        /// <param name="cf"></param>
        /// <param name="callBack"></param>
        public void AccelerateEquipmentMission(EquipmentConfig cf, Calll_Back_Void callBack = null)
        {
            // Uses the same three-way pattern as AccelerateEquipmentUpgrade, for forging.
            // GetResearchTimeLeft already returns 0 while guiding with the window open. The
            // override below also covers guiding while the window is closed.
            int costGems = BuyoutCalculator.ConvertTimeToGems(this.GetResearchTimeLeft(cf), true);

            // 引导阶段 免费加速
            if( RailsMgr.Instance.IsGuiding() )
                costGems = 0;

            int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

            if (totalGems < costGems)
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
            else if (costGems == 0)
            {
                if (cf.nowState != ResearchState.Studying)
                {
                    return;
                }


                if (callBack != null)
                {
                    callBack();
                }

                this.UpdateEquipmentReach(cf);

                string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_create"), cf.forgeDesData.GetName());

                GlobalMessage.Add(str);
            }
            else
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_now");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_task"), NumericFormatter.ToDelimitedString(costGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));

                WinMgr.GetInstance().ShowYesNoPopup(title, text, true, (float)(this.GetResearchTimeLeft(cf) - 1), () =>
                {
                    if (cf.nowState != ResearchState.Studying)
                    {
                        return;
                    }

                    Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, costGems);

                    BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, TagEnum.time);

                    if (callBack != null)
                    {
                        callBack();
                    }

                    this.UpdateEquipmentReach(cf);


                    Main.GetInstance().SavePlayerModel();

                    string str = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_create"), cf.forgeDesData.GetName());

                    GlobalMessage.Add(str);
                });
            }
        }

        #endregion

        /// <summary>
        /// 停止打造
        /// </summary>
        /// <param name="cf"></param>
        public void EndEquipmentStudying(EquipmentConfig cf)
        {
            // Resets the forge to Idle and clears its timer, then releases the worker at the
            // armory when that entity exists. The model is saved, and the armory is refreshed only
            // while the equipment window is showing. UpdateEquipmentReach calls this after the new
            // item has been added.
            cf.nowState = ResearchState.Idle;

            cf.forgeDesData.researchStartTime = 0;


            EntityController controller = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);

            if (controller != null)
            {
                Main.GetInstance().citizenManager.StopCitizenJob(controller);
            }

            Main.GetInstance().SavePlayerModel();

            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }

        }

        /// <summary>
        /// 停止装备升级
        /// </summary>
        /// <param name="config"></param>
        public void EndEquipmentStudying(Equipment config)
        {
            // Item counterpart of the overload above: the same reset, worker release, save and
            // refresh, for an upgrading Equipment.
            config.researchStartTime = 0;

            config.nowState = ResearchState.Idle;

            EntityController controller = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);

            if (controller != null)
            {
                Main.GetInstance().citizenManager.StopCitizenJob(controller);
            }

            Main.GetInstance().SavePlayerModel();

            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }
        }

        public void StartUpgrade(Equipment config)
        {

            // The start time is stamped before the state changes, so
            // GetResearchTimeLeft(Equipment) counts from now. Only the bag data is saved here,
            // because the fields set belong to the bag item.
            config.researchStartTime = Main.getTime();
            config.nowState = ResearchState.Studying;



            Main.GetInstance().SaveBagData();

            EntityController controller = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);


            if (this.IsOnEnbale())
            {
                Main.GetInstance().UpdateEntity(Main.GetInstance().tagQuery.GetOne(TagEnum.armory));
            }
        }

        /// <summary>
        /// 获取剩余时间
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public double GetResearchTimeLeft(Equipment config)
        {
            // Time left is the duration minus the elapsed time, and it goes negative once the time
            // is over. Started at 1000 with GetTime 300, the result is 200 at 1100 (elapsed 100)
            // and -100 at 1400. Negative values are returned as they are.
            double curTime = Main.getTime();
            double elapsedTime = curTime - config.researchStartTime;
            double remainTime = config.GetTime() - elapsedTime;

            return remainTime;
        }
       
        #endregion

        /// <summary>
        /// Gates the armory entity refreshes and, together with the guide check, the zeroed forge
        /// times. It reads WinMgr's equmentWin, which must be assigned.
        /// </summary>
        public bool IsOnEnbale()
        {
            return WinMgr.GetInstance().equmentWin.activeSelf;
        }

        #region 装备模块

        private Bag nowBag;

        #region 保存

        /// <summary>
        /// Local mirror of the bag's equipment items. LoadEuqipments rebuilds it, and
        /// UpdateEquipments keeps it in step.
        /// </summary>
        public List<Equipment> m_equipmentList = new List<Equipment>();

        Dictionary<string, object> m_equipmentDic = new Dictionary<string, object>();

        /// <summary>
        /// Raised with the whole list after a reload from the bag.
        /// </summary>
        public System.Action<List<Equipment>> UpdateChangeAllDataEvent;

        /// <summary>
        /// Raised after a single Add, Remove or Change has been applied to m_equipmentList.
        /// </summary>
        public System.Action<BagState, Equipment> UpdateChangeSingleDataEvent;

        /// <summary>
        /// Raised by UpdateUIChange with the whole equipment config list.
        /// </summary>
        public System.Action<List<EquipmentConfig>> UpdateChangeForityDataEvent;

        /// <summary>
        /// Raised with a technology tag whenever that technology's state changes, and for every
        /// option tag by UpdateUIChange.
        /// </summary>
        public System.Action<TagEnum> UpdateChangeTechnologyDataEvent;

        public object OtherEquipments;

        /// <summary>
        /// UI 数据对外访问接口
        /// </summary>
        public object EquipmentObj
        {
            get
            {
                return m_equipmentDic;
            }
        }
        #endregion

        /// <summary>
        /// 保存装备
        /// </summary>
        /// <param name="equipment"></param>
        public void SaveOwnEquipmentsObject(Equipment equipment)
        {
            // New and upgraded items reach the bag only through this call.
            KnapsackAPI.Instance.AddBagGoods(equipment);
        }

        public List<Equipment> EquipmentsList
        {
            get
            {
                return this.m_equipmentList;
            }
        }


        /// <summary>
        /// 查询装备数据
        /// </summary>
        public void LoadEuqipments()
        {
            // Rebuilds the list from scratch, so entries cannot pile up across reloads. Each
            // bagEquip item is cast to Equipment, and the cast throws InvalidCastException for any
            // item of another class.
            m_equipmentList.Clear();

            List<ItemBase> items = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip,false);


            foreach (ItemBase item in items)
            {
                Equipment config = (Equipment)item;

                m_equipmentList.Add(config);
            }
        }

        /// <summary>
        /// 单个装备改变
        /// </summary>
        public void UpdateEquipments(BagState state, ItemBase bag)
        {
            // Only equipment-bag notifications that carry a real state are handled; everything
            // else is ignored.
            if (bag.type != TagEnum.bagEquip || state == BagState.None)
                return;

            Equipment equipment = (Equipment)bag;

            if (state == BagState.Change)
            {
                // A Change copies only the level onto the entry with the same defineID, so that
                // entry must already be in the list.
                Equipment config = m_equipmentList.Find(x => x.defineID == bag.defineID);

                config.level = equipment.level;

            }
            else if (state == BagState.Add)
            {
                // Adding or removing an item also loads or unloads the item's own skill through
                // CheckEquipmentTriggerSkill, which acts only on strategy_5 passive spells.
                m_equipmentList.Add(equipment);
                this.CheckEquipmentTriggerSkill(equipment.SkillID());
            }
            else if (state == BagState.Remove)
            {
                m_equipmentList.Remove(equipment);

                this.CheckEquipmentTriggerSkill(equipment.SkillID(),true);
            }


            if (UpdateChangeSingleDataEvent != null)
            {
                UpdateChangeSingleDataEvent(state,equipment);
            }
        }

        /// <summary>
        /// 全部数据更新 （初始化）
        /// </summary>
        /// <param name="type"></param>
        public void UpdateAllEquipments(TagEnum type)
        {
            // Only the equipment bag type triggers a reload and the all-data event.
            if (type != TagEnum.bagEquip)
                return;

            this.LoadEuqipments();

            if (UpdateChangeAllDataEvent != null)
            {
                UpdateChangeAllDataEvent(this.m_equipmentList);
            }
        }

        #region 获取剩余时间
        /// <summary>
        /// 可打造装备的剩余时间
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        public double GetResearchTimeLeft(EquipmentConfig cf)
        {
            // 锁定引导剩余时间
            if( RailsMgr.Instance.IsGuiding() && IsOnEnbale())
                return 0;

            // A null config counts as having no time left.
            if (cf == null) return 0;

            // Same duration-minus-elapsed rule as the item overload, using forgeDesData.time. A
            // forge time of 600 started at 2000 leaves 350 at 2250.
            double curTime = Main.getTime();
            double elapsedTime = curTime - cf.forgeDesData.researchStartTime;
            double remainTime = cf.forgeDesData.time - elapsedTime;

            return remainTime;
        }

        /// <summary>
        /// 可研究科技的剩余时间
        /// </summary>
        /// <param name="tech"></param>
        /// <returns></returns>
        public double GetResearchTimeLeft(TechnologyConfig tech)
        {
            // A null technology counts as finished. A technology never started keeps
            // researchStartTime at 0, so its elapsed time is the whole clock reading.
            if (tech == null) return 0;

            double curTime = Main.getTime();
            double elapsedTime = curTime - tech.researchStartTime;
            double remainTime = tech.time - elapsedTime;

            return remainTime;
        }
        #endregion

        /// <summary>
        /// 计算行数
        /// </summary>
        /// <param name="nums">数量</param>
        /// <param name="baseCount">基础数量</param>
        /// <returns></returns>
        public int GetCounts(int nums, int baseCount)
        {
            // Pads a count. At or below baseCount the result is baseCount; above it, the count is
            // rounded up to the next multiple of 4. With baseCount 8, 5 gives 8, 10 gives 12 (10 %
            // 4 is 2, plus 2), and 12 stays 12.
            int counts = 0;

            counts = nums;

            if (counts <= baseCount)
            {
                counts = baseCount;
            }
            else if (counts % 4 != 0)
            {
                counts += 4 - counts % 4;
            }

            return counts;
        }

        /// <summary>
        /// 按标签类型查询装备
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Equipment> FindAllEquiomentsByTag(TagEnum id)
        {
            // For TagEnum.all the live m_equipmentList itself is returned, so changing that result
            // changes the manager's list. Any other tag gets a new list, from FindAll, of the
            // items whose option matches.
            if (id == TagEnum.all)
            {
                return this.m_equipmentList;
            }
            else
            {
                return this.m_equipmentList.FindAll(x => x.option == id);
            }
        }

        #region 屏幕适配

        bool m_hightDefinition;

        public void SetScreenFix()
        {
            // The cast to double before dividing avoids integer division. Both ratios are rounded
            // to one decimal, so 16:9 becomes 1.8. A 1920x1080 screen gives 1.8 and 2340x1080
            // gives 2.2, so both count as high definition; 1024x768 gives 1.3 and does not.
            float rateScreen = (float)Math.Round((double)Screen.width / Screen.height, 1);
            float rateSet = (float)Math.Round(rate, 1);

            m_hightDefinition = rateScreen >= rateSet ? true : false;
        }

        public bool isHighDefinition
        {
            get
            {
                return m_hightDefinition;
            }
        }
        #endregion


        /// <summary>
        /// 判断是否存在此装备
        /// </summary>
        /// <param name="tag">装备tag</param>
        /// <param name="count">检查数量</param>
        /// <param name="level">检查等级</param>
        /// <returns>-1 表示数量不足 0表示等级不够 1表示满足条件</returns>
        public int EquipmenExiststInBags(TagEnum tag, int count, int level)
        {
            // Only unequipped items count. The count test runs before the level test, so -1 means
            // too few of the tag at any level, and 0 means enough copies but too few at the
            // required level. Needing 2 at level 3, items at levels 1, 3 and 4 give 1; levels 1, 1
            // and 3 give 0; a single copy gives -1.
            int returnNum = -1;

            List<Equipment> candidates = m_equipmentList.FindAll(x => x.tag == tag && x.state == State.unequipped);

            if (candidates.Count >= count)
            {
                candidates = candidates.FindAll(x => x.level >= level);
                if (candidates.Count >= count)
                {
                    returnNum = 1;
                }
                else {
                    returnNum = 0;
                }
            }

            return returnNum;
        }


        #region 打造装备  

        /// <summary>
        /// 检测装备打造所需装备消耗
        /// </summary>
        /// <param name="_cf">装备信息</param>
        /// <param name="callBack"></param>
        void CostEquipment(EquipmentConfig _cf, System.Action callBack, System.Action viewCallBack = null)
        {
            // Equipment-input stage of forging. Each required bagEquip item is checked in turn,
            // and the first shortfall stops the flow with a popup. Its action sends the player to
            // forge the missing item when the result is -1, or to upgrade an owned one when it is
            // 0.
            bool flagGo = true;

            List<ForgeItem> equipitemList = _cf.forgeDesData.m_forgeItemList.FindAll(x => x.type == TagEnum.bagEquip);

            for (int i = 0; i < equipitemList.Count; i++)
            {
                ForgeItem it = equipitemList[i];
                int bagCheck = GetInstance.EquipmenExiststInBags(it.tag, it.amount, it.level);

                if (bagCheck != 1)
                {
                    EquipmentConfig cf = EquipmentConfig.GetSingleEquipment(it.tag);

                    // An unknown required tag is logged and the method returns at once, so no
                    // popup is shown and forging goes no further.
                    if (cf == null)
                    {
                        Debug.LogError("errro !!!");
                        flagGo = false;
                        return;
                    }

                    string equipName = cf.equipmentDesData.GetName(cf.GetStep(it.level));
                    string amountMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("amount_not_enough"), equipName);
                    string levelMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("level_not_enough"), equipName);
                    string forgeLabel = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("go_forge"), equipName);
                    string upgradeLabel = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("go_upgrade"), equipName);

                    string message = bagCheck == -1 ? amountMessage : levelMessage;
                    string buttonLabel = bagCheck == -1 ? forgeLabel : upgradeLabel;

                    WinMgr.GetInstance().ShowYesNoPopup(message, buttonLabel, () =>
                    {

                        if (bagCheck == -1)
                        {
                            EquipmentConfig.displayConfig = cf;
                            EquipmentWinController.GetInstance().ShowMakeView();
                        }
                        else {

                            // A result of 0 means at least the required number of unequipped
                            // copies exist. The list is therefore not empty, and its first item
                            // with that tag opens on the upgrade tab.
                            Equipment config = EquipmentManger.GetInstance.EquipmentsList.FindAll(x => x.tag == it.tag)[0];

                            if (config != null)
                            {
                                EquipmentWinController.GetInstance().Init(TabType.Tab_Upgrade, config, () => { });
                            }

                        }

                    });

                    flagGo = false;
                    break;
                }
            }

            if (!flagGo)
            {
                return;
            }

            // Reached only when every required equipment check has passed.
            this.CostMaterials(_cf, callBack, viewCallBack);
        }


        /// <summary>
        /// Material stage. Each missing material adds its missing count to the text and its crown
        /// value to the gem total. If anything is missing, any resource shortfall is priced in too,
        /// and one OK/Cancel popup offers to buy everything. When nothing is missing the flow moves
        /// on to CostResource.
        /// </summary>
        void CostMaterials(EquipmentConfig _cf, System.Action callBack, System.Action viewCallBack = null)
        {
            ForgeDesData forge = _cf.forgeDesData;

            int totalResource = Main.GetInstance().pm.GetTotalStat(forge.rescorceKey);

            bool flagGo = true;

            List<ForgeItem> materialList = forge.m_forgeItemList.FindAll(x => x.type == TagEnum.bagMaterial);

            int m_totalDiamonds = 0;

            string str = string.Empty;

            // 检测材料数量是否满足建造要求
            for (int i = 0; i < materialList.Count; i++)
            {
                ForgeItem it = materialList[i];

                bool hasEnough = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, it.tag, it.amount, 0);

                if (!hasEnough)
                {
                    ItemBase bag = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, false).Find(x => x.tag == it.tag);

                    int heldCount = bag == null ? 0 : bag.num;

                    CollectibleConfig m_tradeGoodsConfig = CollectibleConfig.Get(it.tag);

                    string displayName = m_tradeGoodsConfig.GetDisplayName();

                    int counts = it.amount - heldCount;
                    str += counts + UIMarkup.GetResourceTextIcon(it.tag);

                    // Needing 10 of a material while holding 4 adds 6 to the text and the crown
                    // value of 6 to m_totalDiamonds.
                    int crownValue = Collectible.GetCrownValueByCounts(it.tag, counts);

                    m_totalDiamonds += crownValue;
                    flagGo = false;
                }
            }

            if (!flagGo)
            {
                bool isCostResource = false;

                // 检测资源是否足够
                if (totalResource < forge.resourceAmount)
                {
                    isCostResource = true;

                    int costR = forge.resourceAmount - totalResource;

                    int costGems = BuyoutCalculator.ConvertResourcesToGems(costR, forge.rescorceKey);

                    m_totalDiamonds += costGems;

                    str += costR + UIMarkup.GetResourceTextIcon(forge.rescorceKey);
                }

                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("material_need");

                string text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("extra_material"), m_totalDiamonds + UIMarkup.GetResourceTextIcon(TagEnum.GEMS), str);

                // On OK the gem balance is checked again at that moment, and the whole total is
                // deducted once. It is logged in two parts: the resource share, recomputed from
                // the same shortfall, against the resource key, and the rest as EX_COLLECTIBLE.
                // For example, 30 gems of materials plus 20 for resources logs 20 and 30.
                WinMgr.GetInstance().ShowOkCancelPopup(title, text, () =>
                {
                    int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

                    if (totalGems < m_totalDiamonds)
                    {
                        WinMgr.GetInstance().NotEnoughCrowns();
                    }
                    else
                    {
                        Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, m_totalDiamonds);

                        int costGems = BuyoutCalculator.ConvertResourcesToGems((forge.resourceAmount - totalResource), forge.rescorceKey);

                        if (costGems > 0)
                        {
                            BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, forge.rescorceKey);
                        }

                        BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, m_totalDiamonds - costGems, ChangeReason.EX_COLLECTIBLE);

                        // Missing counts are recomputed from the bag as it is when OK is pressed,
                        // and each one is granted through InitTradeGoods.
                        for (int i = 0; i < materialList.Count; i++)
                        {
                            ForgeItem it = materialList[i];

                            bool hasEnough = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, it.tag, it.amount, 0);

                            if (!hasEnough)
                            {
                                ItemBase bag = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, false).Find(x => x.tag == it.tag);

                                int heldCount = bag == null ? 0 : bag.num;

                                int counts = it.amount - heldCount;

                                TradeGoodsManager.Instance.InitTradeGoods(it.tag, counts);

                                BackgroundAnalysis.StatisticsItemsAdd(it.tag, counts, ChangeReason.CROWN_BUY);
                            }
                        }

                        if (isCostResource)
                        {
                            int costR = forge.resourceAmount - totalResource;

                            Main.GetInstance().pm.SimAdd(forge.rescorceKey, costR);

                            BackgroundAnalysis.StatisticsResourcesAdd(forge.rescorceKey, costR, ChangeReason.CROWN_BUY);
                        }

                        // After the purchase the forge flow restarts from ForgeEvents, so every
                        // check runs again with the bought items in place.
                        ForgeEvents(_cf, callBack, viewCallBack);
                    }
                }, null);
            }

            if (!flagGo)
            {
                return;
            }

            // The popup branch has already returned above, so only a call with all materials
            // present continues to CostResource.
            this.CostResource(_cf, callBack, viewCallBack);

        }

        /// <summary>
        /// 检测装备打造所需资源消耗
        /// </summary>
        /// <param name="_cf">装备信息</param>
        /// <param name="callBack"></param>
        void CostResource(EquipmentConfig _cf, System.Action callBack, System.Action viewCallBack = null)
        {
            // Final stage: the resource and free workers. A resource shortfall opens the buy popup
            // and a worker shortfall opens the worker popup, and each restarts ForgeEvents from
            // its action. When both suffice, viewCallBack runs before callBack and the model is
            // saved. This stage itself deducts neither the resource nor the materials.
            ForgeDesData forge = _cf.forgeDesData;

            // 资源判定
            int totalResource = Main.GetInstance().pm.GetTotalStat(forge.rescorceKey);

            if (totalResource < forge.resourceAmount)
            {
                WinMgr.GetInstance().ShowResourceBuyPopup(
                    forge.resourceAmount - totalResource,
                    forge.rescorceKey,
                    () =>
                    {
                        this.ForgeEvents(_cf, callBack, viewCallBack);
                    }
                );
                return;
            }

            int playerSurplusTask = Main.GetInstance().citizenManager.GetNumCitizensAvailable();

            if (playerSurplusTask < forge.buildCostAmount)
            {
                WinMgr.GetInstance().ShowWorkerFinishPopup(playerSurplusTask, forge.buildCostAmount, () =>
                {
                    this.ForgeEvents(_cf, callBack, viewCallBack);
                });

                return;
            }

            if (viewCallBack != null)
            {
                viewCallBack();
            }
            if (callBack != null)
            {
                callBack();
            }

            Main.GetInstance().SavePlayerModel();
        }



        /// <summary>
        /// 打造启动流程
        /// </summary>
        public void ForgeEvents(EquipmentConfig _cf, System.Action callBack, System.Action viewCallBack = null)
        {
            // Entry point of forging, also re-entered from the purchase popups. The checks run in
            // this order: technology lock, equipment limit, material storage room, resource
            // amount, then CostEquipment, CostMaterials and CostResource. The first check that
            // fails posts a message or opens a popup and stops the flow.
            ForgeDesData forgeData = _cf.forgeDesData;

            TechnologyConfig tech = TechnologyConfig.GetSingleForifyData(forgeData.technologyId);

            if (forgeData.isLock)
            {
                string labeSting = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("unlock_techhnology"), tech.GetName());

                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc(labeSting));

                return;
            }

            //检查装备上限
            int forgedCount = m_equipmentList.FindAll(x => x.tag == _cf.id).Count;

            if (forgedCount >= forgeData.equipmentsMax)
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("amount_limit"), _cf.forgeDesData.GetName()));

                return;
            }

            // 检查材料是否能存放

            bool storageEnough = true;

            List<ForgeItem> materialList = forgeData.m_forgeItemList.FindAll(x => x.type == TagEnum.bagMaterial);

            for (int i = 0; i < materialList.Count; i++)
            {
                ForgeItem it = materialList[i];

                // When IsReachMaxCap returns true for a material, storage counts as insufficient.
                // Both messages are posted and the loop stops at that first material.
                bool storageEnoughForit = TradeGoodsManager.Instance.IsReachMaxCap(it.tag, it.amount);

                if (storageEnoughForit)
                {
                    storageEnough = false;

                    string msg1 = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(it.tag));

                    GlobalMessage.Add(msg1);

                    string msg2 = Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_material_storage");

                    GlobalMessage.Add(msg2);

                    break;
                }
            }

            if (!storageEnough)
            {
                return;
            }

            // 检测资源是否足够
            int totalResource = Main.GetInstance().pm.GetTotalStat(forgeData.rescorceKey);
            bool flagGo = false;

            if (totalResource < forgeData.resourceAmount)
            {
                WinMgr.GetInstance().ShowResorceLimitTip(
                    forgeData.resourceAmount - totalResource,
                    forgeData.rescorceKey,
                    () =>
                    {
                        flagGo = true;
                    }
                );
            }
            else
            {
                flagGo = true;
            }

            if (!flagGo)
            {
                return;
            }

            CostEquipment(_cf, callBack, viewCallBack);
        }


        #endregion


        #region 升级装备
        /// <summary>
        /// Entry point of upgrading, also re-entered from the purchase popups after a buy. The
        /// order is maximum level, material storage room, resource amount and required technology,
        /// followed by the material and resource stages, as in the forge flow.
        /// </summary>
        public void UpgradeEvents(Equipment equipment, System.Action callBack, System.Action viewCallBack = null)
        {
            //检查最大等级
            if (equipment.level >= equipment.MaxLevel())
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("already_maxLevel"));

                return;
            }

            // 检查材料是否能存放

            bool storageEnough = true;

            // GetCostMaterialsCount is read at the same index as GetCostMaterials, so it must be
            // at least as long.
            for (int i = 0; i < equipment.GetCostMaterials().Count; i++)
            {
                TagEnum tag = equipment.GetCostMaterials()[i];
                int counts = equipment.GetCostMaterialsCount()[i];

                bool storageEnoughForit = TradeGoodsManager.Instance.IsReachMaxCap(tag, counts);

                if (storageEnoughForit)
                {
                    storageEnough = false;

                    string msg1 = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(tag));
                    GlobalMessage.Add(msg1);

                    string msg2 = Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_material_storage");

                    GlobalMessage.Add(msg2);

                    break;
                }
            }

            if (!storageEnough)
            {
                return;
            }

            // 检测资源是否足够
            int totalResource = Main.GetInstance().pm.GetTotalStat(equipment.GetResourceKey());
            bool flagGo = false;

            if (totalResource < equipment.GetResourceCount())
            {
                WinMgr.GetInstance().ShowResorceLimitTip(
                    equipment.GetResourceCount() - totalResource,
                    equipment.GetResourceKey(),
                    () =>
                    {
                        flagGo = true;
                    });
            }
            else
            {
                flagGo = true;
            }
            if (!flagGo)
            {
                return;
            }

            // 科技判定

            GuidUnLockTechnology(equipment, callBack, viewCallBack);

        }

        /// <summary>
        /// 检测所需装备科技
        /// </summary>
        /// <param name="equipment">装备的信息</param>
        void GuidUnLockTechnology(Equipment equipment, System.Action callBack, System.Action viewCallBack = null)
        {
            // TagEnum.NULL means no technology is required. A required technology that is not
            // Reach stops the upgrade with a popup whose OK opens that technology.
            bool flagGo = true;

            TagEnum tag = equipment.GetCostTechnology();

            if(tag!=TagEnum.NULL)
            {
                TechnologyConfig tech = TechnologyConfig.GetSingleForifyData(tag);

                if (tech.currentState != StatusType.Reach)
                {
                    flagGo = false;

                    string SbuttonLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_need");

                    string SText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("unlock_technology"), tech.GetName());

                    WinMgr.GetInstance().ShowOkCancelPopup(SbuttonLabel, SText, () => {
                       
                        EquipmentWinController.GetInstance().ShowTechnology(tech);
                    }, null);

                }
            }

            if (!flagGo)
            {
                return;
            }


            this.CostMaterials(equipment, callBack, viewCallBack);
        }

        /// <summary>
        /// 检测升级所需材料消耗
        /// </summary>
        void CostMaterials(Equipment equipment, System.Action callBack, System.Action viewCallBack = null)
        {
            // Uses the same gem-purchase scheme as the forge version, with the item's level costs.
            // On OK the purchase restarts UpgradeEvents, and the bought items are logged as
            // BUY_METERIAL.
            int totalResource = Main.GetInstance().pm.GetTotalStat(equipment.GetResourceKey());

            bool flagGo = true;

            int missingCount = 0;
            int m_totalDiamonds = 0;

            string str = string.Empty;

            // 检测材料数量是否满足建造要求
            for (int i = 0; i < equipment.GetCostMaterials().Count; i++)
            {
                TagEnum materials = equipment.GetCostMaterials()[i];
                int counts = equipment.GetCostMaterialsCount()[i];

                bool hasEnough = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, materials, counts, 0);

                if (!hasEnough)
                {
                    ItemBase bag = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, false).Find(x=>x.tag == materials);

                    int heldCount = bag == null ? 0 : bag.num;

                    CollectibleConfig m_tradeGoodsConfig = CollectibleConfig.Get(materials);

                    string buyMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_trade"), m_tradeGoodsConfig.GetDisplayName());

                    string buyPrompt = Main.GetInstance().miscMessagesMgr.GetWithLoc("cost_gem_buy_trade");

                    int number = counts - heldCount;

                    missingCount += number;

                    str += number + UIMarkup.GetResourceTextIcon(materials);

                    int crownValue = Collectible.GetCrownValueByCounts(materials,number);

                    m_totalDiamonds += crownValue;

                    flagGo = false;
                }
            }

            if (!flagGo)
            {
                bool isCostResource = false;

                // 检测资源是否足够
                if (totalResource < equipment.GetResourceCount())
                {
                    isCostResource = true;

                    int costR = equipment.GetResourceCount() - totalResource;

                    int costGems = BuyoutCalculator.ConvertResourcesToGems(costR, equipment.GetResourceKey());

                    m_totalDiamonds += costGems;

                    str += costR + UIMarkup.GetResourceTextIcon(equipment.GetResourceKey());
                }

                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("material_need");

                string text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("extra_material"), m_totalDiamonds + UIMarkup.GetResourceTextIcon(TagEnum.GEMS), str);

                WinMgr.GetInstance().ShowOkCancelPopup(title, text, () =>
                {
                    int totalGems = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);

                    if (totalGems < m_totalDiamonds)
                    {
                        WinMgr.GetInstance().NotEnoughCrowns();
                    }
                    else
                    {
                        Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, m_totalDiamonds);

                        // As in the forge version, the resource share of the gems is recomputed
                        // from the same shortfall and logged apart from the materials share.
                        int costGems = BuyoutCalculator.ConvertResourcesToGems((equipment.GetResourceCount() - totalResource), equipment.GetResourceKey());

                        if (costGems > 0)
                        {
                            BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, costGems, equipment.GetResourceKey());
                        }

                        BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, m_totalDiamonds - costGems, ChangeReason.EX_COLLECTIBLE);

                        for (int i = 0; i < equipment.GetCostMaterials().Count; i++)
                        {
                            TagEnum materials = equipment.GetCostMaterials()[i];
                            int counts = equipment.GetCostMaterialsCount()[i];

                            bool hasEnough = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, materials, counts, 0);

                            if (!hasEnough)
                            {
                                ItemBase bag = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, false).Find(x=>x.tag == materials);

                                int heldCount = bag == null ? 0 : bag.num;

                                int buy = counts - heldCount;

                                TradeGoodsManager.Instance.InitTradeGoods(materials, buy);

                                BackgroundAnalysis.StatisticsItemsAdd(materials, buy, ChangeReason.BUY_METERIAL);
                            }
                        }

                        if (isCostResource)
                        {
                            Main.GetInstance().pm.SimAdd(equipment.GetResourceKey(), equipment.GetResourceCount() - totalResource);

                            BackgroundAnalysis.StatisticsResourcesAdd(
                                equipment.GetResourceKey(),
                                equipment.GetResourceCount() - totalResource,
                                 ChangeReason.BUY_METERIAL);
                        }

                        UpgradeEvents(equipment, callBack, viewCallBack);
                    }
                }, null);
            }

            if (!flagGo)
            {
                return;
            }

            this.CostResource(equipment, callBack, viewCallBack);
        }


        /// <summary>
        /// 检测升级资源消耗
        /// </summary>
        /// <param name="equipment">装备的信息</param>
        void CostResource(Equipment equipment, System.Action callBack, System.Action viewCallBack = null)
        {
            // Runs the same final checks as the forge version, using GetResourceCount and
            // BuildCostAmount. Both shortfall popups restart UpgradeEvents. On success
            // viewCallBack runs, then callBack, then the model is saved.
            int totalResource = Main.GetInstance().pm.GetTotalStat(equipment.GetResourceKey());

            if (totalResource < equipment.GetResourceCount())
            {
                WinMgr.GetInstance().ShowResourceBuyPopup(equipment.GetResourceCount() - totalResource, equipment.GetResourceKey(),
                    () =>
                    {
                        this.UpgradeEvents(equipment, callBack, viewCallBack);
                    }
                );

                return;
            }

            int playerSurplusTask = Main.GetInstance().citizenManager.GetNumCitizensAvailable();

            if (playerSurplusTask < equipment.BuildCostAmount())
            {
                WinMgr.GetInstance().ShowWorkerFinishPopup(playerSurplusTask, equipment.BuildCostAmount(), () =>
                {
                    this.UpgradeEvents(equipment, callBack, viewCallBack);
                });

                return;
            }

            if (viewCallBack != null)
                viewCallBack();

            if (callBack != null)
            {
                callBack();
            }

            Main.GetInstance().SavePlayerModel();
        }

        #endregion

        #endregion

        #region 销毁装备

        /// <summary>
        /// 销毁装备
        /// </summary>
        /// <param name="config"></param>
        public void DestorySingleEquipment(Equipment config)
        {
            // The refund happens only when the bag actually used one item with this defineID;
            // otherwise nothing changes. The forge resource and every forge material from the
            // item's forge data are returned, each logged as DESTORY_EQUIPMENT, and the player
            // state is saved.
            if (!KnapsackAPI.Instance.UseBagGoods(config.defineID, 1))
                return;

            Main.GetInstance().pm.SimAdd(config.GetForgeResourceKey(), config.GetForgeResourceAmount());

            BackgroundAnalysis.StatisticsResourcesAdd(config.GetForgeResourceKey(), config.GetForgeResourceAmount(), ChangeReason.DESTORY_EQUIPMENT);

            for (int i = 0; i < config.GetForgeMaterials().Count; i++)
            {
                ForgeItem forgeItem = config.GetForgeMaterials()[i];

                int counts = forgeItem.amount;
                TagEnum tag = forgeItem.tag;

                TradeGoodsManager.Instance.InitTradeGoods(tag,counts);

                BackgroundAnalysis.StatisticsItemsAdd(tag, counts, ChangeReason.DESTORY_EQUIPMENT);
            }

            Main.GetInstance().SavePlayerState();
        }

        #endregion

        #region 不明相关的

        /// <summary>
        /// Applies at most one wear and one unload for heroID and saves the bag data at the end.
        /// equipList holds the defineIDs the hero wears now.
        /// </summary>
        public void Set(TagEnum heroID, List<int> equipList, int wearId, int unloadId)
        {
            //获取己方所有的装备对象
            List<Equipment> bagEquipList = new List<Equipment>();
						List<ItemBase> m_tradeGoodsList = KnapsackAPI.Instance.GetBagGoods (TagEnum.bagEquip, false);

            foreach (Equipment config in m_tradeGoodsList)
            {
                bagEquipList.Add(config);
            }

            //找到英雄当前穿戴装备的tag
            List<TagEnum> equipTagList = new List<TagEnum>();

            // Each defineID is turned into its tag, so every id must be found in the bag. Suits
            // are matched by tag alone in this method.
            List<int>.Enumerator idEnumerator = equipList.GetEnumerator();

            while(idEnumerator.MoveNext())
            {
                Equipment equipment = bagEquipList.Find(x => x.defineID == idEnumerator.Current);
                equipTagList.Add(equipment.tag);
            }

            // The sets worn so far are removed first; those of the final list are added at the end.
            this.CheckEquipmentIsSuit(equipTagList,true);

            #region 穿装备

            // A wearId not found in the bag is ignored. Otherwise the item is bound to heroID and
            // marked equipped, its own skill is loaded, and its tag joins the list for the suit
            // check.
            if (bagEquipList.Exists(x => x.defineID == wearId))
            {
                Equipment equipment = bagEquipList.Find(x => x.defineID == wearId); 

                equipment.state = State.equipped;
                equipment.heroID = heroID;
                TagEnum id = equipment.tag;

                this.CheckEquipmentTriggerSkill(equipment.SkillID());

                equipTagList.Add(id);
            }

            #endregion

            #region 脱装备

            // Unloading reverses this: the item is freed from the hero, its tag leaves the list,
            // and its own skill is unloaded. List.Remove drops only one occurrence of the tag.
            if (bagEquipList.Exists(x => x.defineID == unloadId))
            {
                Equipment equipment = bagEquipList.Find(x => x.defineID == unloadId);

                equipment.state = State.unequipped;
                equipment.heroID = TagEnum.NULL;
                TagEnum id = equipment.tag;

                equipTagList.Remove(id);

                this.CheckEquipmentTriggerSkill(equipment.SkillID(),true);
            }

            #endregion

            this.CheckEquipmentIsSuit(equipTagList, false);

            Main.GetInstance().SaveBagData();
        }

        /// <summary>
        /// 对装备技能进行加载或者卸载
        /// </summary>
        /// <param name="skillId"></param>
        /// <param name="isDownLoad"></param>
        public  void  CheckEquipmentTriggerSkill(TagEnum skillId,bool isDownLoad = false)
        {
            // NULL means the item has no skill. Only passive spells of type
            // passiveSpell_enable_strategy_5 are handled here, while the suit check handles types
            // 4 and 6; other types change nothing.
            if (skillId == TagEnum.NULL)
                return;

            SpellConfig spell = SpellConfig.Get(skillId);

            TagEnum type = spell.passiveConfig.type;

            if (type != TagEnum.passiveSpell_enable_strategy_5)
                return;

            if (!isDownLoad)
            {
                this.AddSpellTeach(skillId);
            }
            else
            {
                this.DownSpellTeach(skillId);
            }
                
        }

        public void DownSpellTeach(TagEnum skillId)
        {
            if (skillId == TagEnum.NULL)
                return;

            // Removes one level of teaching for the spell from the player model, while
            // AddSpellTeach adds one. Each load therefore needs exactly one matching unload.
            Main.GetInstance().pm.DownSpellAllTeach(skillId, 1);
        }

        public void AddSpellTeach(TagEnum skillId)
        {
            if (skillId == TagEnum.NULL)
                return;

            Main.GetInstance().pm.AddAllLevelTeach(skillId, 1);
        }


        /// <summary>
        /// 判断装备套装
        /// </summary>
        /// <param name="equipList">己方英雄所有穿戴装备的tag集合</param>
        /// <param name="isUnload">是否脱装备</param>
        public void CheckEquipmentIsSuit(List<TagEnum> equipList,bool isUnload)
        {
            // Walks every suit config in Main.gameConfig and counts the suit entries whose tag is
            // in equipList. When the count reaches category, the suit's spell is loaded or
            // unloaded, but only for passive types strategy_6 and strategy_4. A suit of tags A, B
            // and C with category 2, against a list holding A and C, counts 2 and applies.
            TagEnum skillId = TagEnum.NULL;

            List<EquipmentGroupsConfig> cfs = Main.gameConfig.equipmentGroupsConfig;

            cfs.FindAll(x=>equipList.Count >= x.category);

            for(int i = 0;i<cfs.Count;i++)
            {
                List<GroupEquipment> groupEquipments = cfs[i].m_groupEquipments;

                int getNum = 0;

                for(int j = 0;j<groupEquipments.Count;j++)
                {
                    GroupEquipment group = groupEquipments[j];

                    if(equipList.Exists(x=>x == group.tag))
                    {
                        getNum ++;
                    }
                }

                if(getNum >= cfs[i].category)
                {
                    skillId = cfs[i].spellID;

                    SpellConfig spell = SpellConfig.Get(skillId);

                    TagEnum type = spell.passiveConfig.type;

                    if(type == TagEnum.passiveSpell_enable_strategy_6 || type == TagEnum.passiveSpell_enable_strategy_4)
                    {
                        if(!isUnload)
                        {
                            this.AddSpellTeach(skillId);
                        }
                        else
                        {
                            this.DownSpellTeach(skillId);
                        }

                    }
                }
            }
        }

        #region 待定

        /// <summary>
        /// 主动触发计算
        /// </summary>
        /// <param name="equipList">装备ID集合</param>
        /// <param name="trigger">序列ID枚举类型</param>
        /// <param name="isUnload">是否触发卸装备技能</param>
        /// <param name="pm">用户数据模型</param>
        public void CheckSkillIsActive(List<int> equipList, TagEnum trigger, bool isUnload, PlayerModel pm)
        {
            // Works on any PlayerModel. When pm is the local player its own bag is read; otherwise
            // GetBagGoods is called with true. Nothing happens when that bag holds no equipment.
            // Ids in equipList that are missing from it are logged and skipped.
            List<Equipment> equipments = new List<Equipment>();

            List<ItemBase> m_tradeGoodsList = new List<ItemBase>();

            if (Main.GetInstance().pm.id.id == pm.id.id)
            {
                m_tradeGoodsList = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, false);
            }
            else
            {
                m_tradeGoodsList = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, true);
            }

            foreach (Equipment m_equipment in m_tradeGoodsList)
            {
                equipments.Add(m_equipment);
            }

            if (equipments.Count == 0)
            {
                return;
            }

            List<Equipment> _equipList = new List<Equipment>();

            List<int>.Enumerator idEnumerator = equipList.GetEnumerator();

            while(idEnumerator.MoveNext())
            {
                if (equipments.Exists(x => x.defineID == idEnumerator.Current))
                {
                    Equipment equipment = equipments.Find(x => x.defineID == idEnumerator.Current);
                    _equipList.Add(equipment);
                }
                else {
                    Debug.LogError("not exitst in equiplist");
                }
            }

            //判断套装技能

            TagEnum skillId = TagEnum.NULL;

            List<EquipmentGroupsConfig> cfs = Main.gameConfig.equipmentGroupsConfig;

            //套装技能
            cfs.FindAll(x => _equipList.Count >= x.category);

            for (int i = 0; i < cfs.Count; i++)
            {
                List<GroupEquipment> groupEquipments = cfs[i].m_groupEquipments;

                int getNum = 0;

                for (int j = 0; j < groupEquipments.Count; j++)
                {
                    GroupEquipment group = groupEquipments[j];

                    // Suit entries match on both tag and step here, stricter than in
                    // CheckEquipmentIsSuit. Only spells whose passive type equals trigger are
                    // changed.
                    if (_equipList.Exists(x => x.tag == group.tag && x.Step() == group.step))
                    {
                        getNum++;
                    }
                }

                if (getNum >= cfs[i].category)
                {
                    skillId = cfs[i].spellID;

                    SpellConfig spell = SpellConfig.Get(skillId);

                    TagEnum type = spell.passiveConfig.type;

                    if (type == trigger)
                    {
                        if (!isUnload)
                        {
                            pm.AddAllLevelTeach(skillId, 1);
                        }
                        else
                        {
                            pm.DownSpellAllTeach(skillId, 1);
                        }
                    }
                }
            }

            //装备固有技能
                
            for( int i = 0 ; i < _equipList.Count ; i++ )
            {
                Equipment equipment = _equipList[i];

                // An item's own skill counts only when its heroID equals the value HeroID()
                // returns. An item whose HeroID() is NULL is skipped.
                if(equipment.HeroID() == equipment.heroID && equipment.HeroID() != TagEnum.NULL)
                {
                    SpellConfig spell = SpellConfig.Get( equipment.SkillID() );

                    TagEnum type = spell.passiveConfig.type;

                    if (type == trigger)
                    {
                        if (!isUnload)
                        {
                            pm.AddAllLevelTeach(equipment.SkillID(), 1);
                        }
                        else
                        {
                            pm.DownSpellAllTeach(equipment.SkillID(), 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查套装是否存在
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool CheckSuitIsActive(EquipmentGroupsConfig groups, Equipment config)
        {
            // An unequipped item, or one with no hero, is never part of an active suit. Otherwise
            // the hero's equipsID list is resolved to bag items, and the suit is active when at
            // least category of its entries match on tag and step. heroID must be a key of
            // GetHerosDic, or the indexer throws KeyNotFoundException.
            if (config.state == State.unequipped)
            {
                return false;
            }

            TagEnum heroID = config.heroID;

            if (heroID == TagEnum.NULL)
            {
                return false;
            }

            List<int> heroEquipList = Main.GetInstance().pm.GetHero().GetHerosDic()[heroID].equipsID;

            List<Equipment> m_equipments = new List<Equipment>();

            List<int>.Enumerator idEnumerator = heroEquipList.GetEnumerator();

            while(idEnumerator.MoveNext())
            {
                Equipment m_equipment =  (Equipment)KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, false).Find(x => x.defineID == idEnumerator.Current);
                m_equipments.Add(m_equipment);
            }

            List<GroupEquipment> groupEquipments = groups.m_groupEquipments;

            int getNum = 0;

            for(int j = 0;j<groupEquipments.Count;j++)
            {
                GroupEquipment group = groupEquipments[j];

                if (m_equipments.Exists(x => x.tag == group.tag && x.Step() == group.step))
                {
                    getNum++;
                }
            }

            return getNum >= groups.category ? true : false;
        }

        #endregion

        #endregion

        #region 循环外部函数

        /// <summary>
        /// Shared by all instances and built on the first call to SwitchMapDic.
        /// </summary>
        private static Dictionary<string, int> switchMap;

        public Dictionary<string, int> SwitchMapDic()
        {
            // Maps the four equipment stat keys to the fixed indexes 0 to 3. Every call returns
            // the same dictionary object.
            if (switchMap == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>();
                map.Add("equipment_damage", 0);
                map.Add("equipment_hitpoints", 1);
                map.Add("equipment_move_speed", 2);
                map.Add("equipment_range", 3);
                switchMap = map;
            }

            return switchMap;
        }

        /// <summary>
        /// 判断是否为自然数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsNatural_Number(string str)
        {
            // Matches one or more ASCII digits, so "0" and "007" pass while an empty string, "-1"
            // and "1.5" fail. In .NET, $ also matches before a final newline, so "12\n" passes. A
            // null string makes IsMatch throw ArgumentNullException, and a new Regex is built on
            // every call.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+$");
            return regex.IsMatch(str);
        }

        #endregion
    }
}
