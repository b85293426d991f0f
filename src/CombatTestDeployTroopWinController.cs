/*
 * Runs a combat-test window in which the user picks a side (attacker or defender), a category and
 * a slot, then taps the map to place troops, mercenaries, generals or buildings before starting a
 * fight. Init builds the slot list from an XML config plus the game's building configs and wires
 * every button. EnterCombatTestScene loads the chosen map and records which entities it already
 * holds. CreateTroopUnit spawns units locked in place, and StartCombatTestBattle releases them,
 * casts the generals' passive spells and starts a once-per-second casualty tally. The state field
 * moves Deploy → Attack → Ending and decides which actions take effect; OnReset removes everything
 * spawned since entry and returns to Deploy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using UnityEngine;
using EquipmentSystem;

public class CombatTestDeployTroopWinController : MonoBehaviour
{
    public GameObject attackerTab;
    public GameObject defenderTab;
    /// <summary>
    /// SetGroup shows index 0 for the attacker side and index 1 for the defender side, so this
    /// needs at least two entries.
    /// </summary>
    public UISprite[] selectedSprites;

    public UILabel speedLabel;
    public GameObject speedBtn;
    public GameObject homeBtn;
    public GameObject attackBtn;
    public GameObject enterBtn;
    public GameObject updateBtn;
    public GameObject HPSwitchBtn;
    public GameObject nationBtn;

    public UIGrid deployTroopContainer;
    public GameObject deployTroopSlot;

    public GameObject TroopsView;
    public GameObject attackerGrid;
    public GameObject attackerSlot;
    public GameObject defenderGrid;
    public GameObject defenderSlot;

    public GameObject TroopTab;
    public GameObject MercenaryTab;
    public GameObject BuildingTab;
    public GameObject GeneralTab;
    /// <summary>
    /// SetCategory indexes this array as troop 0, mercenary 1, building 2, general 3, so it needs
    /// at least four entries.
    /// </summary>
    public GameObject[] SelectedCategories;

    public GameObject configScene;
    public GameObject sceneConfigWin;
    public UILabel currentMapName;
    public GameObject openFileBtn;
    public GameObject defaultFileBtn;
    public GameObject closeConfigBtn;
    public UILabel fightTimeLab;

    public GameObject HeroDataLook;
    public UILabel HeroName;
    public UILabel HeroLevel;
    public UILabel HeroStage;
    public UIGrid SpellGrid;
    public UILabel SpellNameLevel;
    public UIGrid EquipGrid;
    public UILabel EquipNameLevel;

    public GameObject m_combatTestHealthSlot;
    public GameObject m_heroSpellsContainer;
    public UIGrid m_attackerSpellsGrid;
    public UIGrid m_defenderSpellsGrid;
    public GameObject m_heroSpellSlot;

    public GameObject nationPanel;
    public UIPopupList attackerPopup;
    public UIPopupList defenderPopup;
    public UILabel attackerNationVal;
    public UILabel defenderNationVal;
    /// <summary>
    /// Set on the first opening of the nation panel so that later openings don't append the nation
    /// names to the popups a second time.
    /// </summary>
    private bool nationInitializeFlag = false;
    /// <summary>
    /// Applied to every unit and building placed for the attacker; it holds the enum's default
    /// value until SetAttackerNation runs.
    /// </summary>
    TagEnum attackerNation;
    TagEnum defenderNation;

    public enum StateKind
    {
        Deploy,
        Attack,
        Ending
    }
    /// <summary>
    /// Gates the flow. Deploy allows placement, Attack enables the win/loss check and the tally
    /// coroutine, and Ending stops both.
    /// </summary>
    private StateKind m_state;
    /// <summary>
    /// Time.time when the battle starts. FixedUpdate shows the whole seconds elapsed since then.
    /// </summary>
    private float startTime;

    public enum GroupKind
    {
        Attacker,
        Defender
    }
    /// <summary>
    /// Side that new placements join. It also picks the player model, the tally grid and the spell
    /// grid used for each new unit.
    /// </summary>
    private GroupKind m_group;

    /// <summary>
    /// Map name handed to StartFakeMultiplayerAttack when the scene is entered. Init sets it to the
    /// default empty map.
    /// </summary>
    private string currentMapFileName;

    /// <summary>
    /// Set by SelectSlot. While it is null, taps on the map in Deploy place nothing.
    /// </summary>
    private CombatTestDeployTroopSlotController m_selectedSlot;
    /// <summary>
    /// Last category name passed to SetCategory. SetGroup reads it to leave the building list when
    /// switching to the attacker side.
    /// </summary>
    private string myCategory;
    private List<CombatTestDeployTroopSlotController> m_slotControllers = new 
        List<CombatTestDeployTroopSlotController>();

    public bool IsShowHealthBar = false;
    public bool IsShowHealthDelta = false;

    /// <summary>
    /// Units placed by the user for each side, and placed buildings. StartCombatTestBattle unlocks
    /// them, and ResetVaribles empties all three lists.
    /// </summary>
    private List<EntityController> attackerEntities = new List<EntityController>();
    private List<EntityController> defenderEntities = new List<EntityController>();
    private List<EntityController> buildingEntities = new List<EntityController>();

    /// <summary>
    /// Entities that already carry a combat-test health slot. FixedUpdate checks it so no troop
    /// gets a second bar.
    /// </summary>
    private List<EntityController> addHealthEntites = new List<EntityController>();

    /// <summary>
    /// One TroopView per distinct unit type and level on each side, shown in the tally grids.
    /// </summary>
    private List<TroopView> attackerCount = new List<TroopView>();
    private List<TroopView> defenderCount = new List<TroopView>();

    /// <summary>
    /// One tally icon for all units of a side that share an entity id and level. It shows how many
    /// were placed and, once any die, how many are dead.
    /// </summary>
    public class TroopView
    {
        public UISprite troopIcon;
        public UILabel troopNum;
        public TagEnum troopType;
        public int troopLevel;
        public int troopCount;
        private int deadCount;
        private List<EntityController> troopEntities;

        /// <summary>
        /// Grouping key. Two units with the same id at level 3 share one view, while the same id at
        /// level 4 gets its own view.
        /// </summary>
        public  bool IsSpecialTroop(EntityController entity)
        {
            return ((troopType == entity.entityId) && (troopLevel == entity.GetLevel()));
        }

        /// <summary>
        /// The slot object must have children named "Sprite" and "Label". The view starts with this
        /// one entity as its only member.
        /// </summary>
        public void Initialize(GameObject slotObject, EntityController entity)
        {
            troopIcon = slotObject.transform.Find("Sprite").GetComponent<UISprite>();
            troopNum = slotObject.transform.Find("Label").GetComponent<UILabel>();

            troopType = entity.entityId;
            troopLevel = entity.GetLevel();
            troopEntities = new List<EntityController>();
            troopEntities.Add(entity);
            troopCount = troopEntities.Count;
            deadCount = 0;
            UpdateView();
        }

        public void AddOneTroop(EntityController entity)
        {
            troopEntities.Add(entity);
            troopCount = troopEntities.Count;
            UpdateView();
        }

        /// <summary>
        /// For example, 5 placed units with 2 dead show "5" followed by "-2" wrapped in red colour
        /// markup. With no deaths only the count is shown.
        /// </summary>
        public void UpdateView()
        {
            troopIcon.SetUISpriteNameUsingXmlId(Util.GetUnitSpriteName(troopType, troopLevel, string.Empty), false);
            WinMgr.MakePixelPerfectTimesPercent(troopIcon, 0.6f);
            if (deadCount <= 0)
            {
                troopNum.text = troopCount.ToString();
            }
            else
            {
                troopNum.text = troopCount + "[ff0000]-" + deadCount + "[-]";
            }
        }

        /// <summary>
        /// Not called by Unity, because this is a plain class. CheckAllTroopCount drives it, and it
        /// recounts deaths from scratch each time so the number follows the entities' current
        /// state.
        /// </summary>
        public void FixedUpdate()
        {
            deadCount = 0;
            foreach (var entity in troopEntities)
            {
                if (entity.IsDead()) deadCount++;
            }
            UpdateView();
        }
    }

    /// <summary>
    /// Refreshes every tally view once per second while the battle runs. After the state leaves
    /// Attack, the loop ends at its next wake-up.
    /// </summary>
    IEnumerator CheckAllTroopCount()
    {
        while (m_state == StateKind.Attack)
        {
            yield return new WaitForSeconds(1f);

            foreach (var view in attackerCount) view.FixedUpdate();
            foreach (var view in defenderCount) view.FixedUpdate();
        }
    }
    #region 武将主公技
    /// <summary>
    /// Active-spell buttons created for deployed generals. ClearAllGeneralSpells unselects them
    /// after a cast.
    /// </summary>
    private List<CombatTestHeroSpellController> heroSpells = new 
        List<CombatTestHeroSpellController>();

    /// <summary>
    /// Pending-cast state filled by PrepareGeneralSpell. While isSpellRelease is true, the next map
    /// tap casts activeSpell instead of placing a unit.
    /// </summary>
    public bool isSpellRelease = false;
    public bool isSpellAttacker;
    public TagEnum activeSpell;
    public TagEnum activeSpellGeneral;
    #endregion
    
    /// <summary>
    /// Values above 10 wrap back to 1, so doubling from 1 cycles 1, 2, 4, 8, then 16 becomes 1. The
    /// time scale changes only during Attack; at other times the value waits until
    /// StartCombatTestBattle applies it.
    /// </summary>
    public float FightSpeed
    {
        set
        {
            if (value > 10f)
            {
                fightSpeed = 1f;
            }
            else
            {
                fightSpeed = value;
            }
            speedLabel.text = fightSpeed + string.Empty;
            if (m_state == StateKind.Attack)
            {
                Time.timeScale = fightSpeed;
            }
        }
    }
    private float fightSpeed;

    /// <summary>
    /// Moves the template objects under this window and hides them, so the grids hold only active
    /// clones made from them. It then builds one deploy slot per configured troop, mercenary,
    /// general and building.
    /// </summary>
    public void Init(BXmlNode xmlConfig)
    {
        Util.Parent(deployTroopSlot, gameObject);
        deployTroopSlot.SetActive(false);

        Util.Parent(attackerSlot, gameObject);
        attackerSlot.SetActive(false);

        Util.Parent(defenderSlot, gameObject);
        defenderSlot.SetActive(false);

        Util.Parent(EquipNameLevel.gameObject, gameObject);
        EquipNameLevel.gameObject.SetActive(false);

        Util.Parent(SpellNameLevel.gameObject, gameObject);
        SpellNameLevel.gameObject.SetActive(false);

        Util.Parent(m_heroSpellSlot, gameObject);
        m_heroSpellSlot.SetActive(false);

        // Troop entries named fighter or bomber are skipped, so they never get a deploy slot.
        foreach (var config in 
                 xmlConfig.FindChild("combattestarmyconfig").FindChildren("troop"))
        {
            TagEnum tag = Tag.GetTagFromString(Util.XmlString(config, "name", string.Empty));
            if (tag == TagEnum.fighter || tag == TagEnum.bomber)
            {
                continue;
            }
            GameObject slot = NGUITools.AddChild(deployTroopContainer.gameObject, deployTroopSlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<CombatTestDeployTroopSlotController>();
            TagEnum m_key = Tag.GetTagFromString(Util.XmlString(config, "name", string.Empty));
            controller.name = Util.XmlString(config, "name", string.Empty);
            controller.Init(TagEnum.troop, m_key, config.FindChildren("config"));
            m_slotControllers.Add(controller);
        }
        foreach (var config in 
                 xmlConfig.FindChild("combattestarmyconfig").FindChildren("mercenary"))
        {
            GameObject slot = NGUITools.AddChild(deployTroopContainer.gameObject, deployTroopSlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<CombatTestDeployTroopSlotController>();
            TagEnum m_key = Tag.GetTagFromString(Util.XmlString(config, "name", string.Empty));
            controller.name = Util.XmlString(config, "name", string.Empty);
            controller.Init(TagEnum.mercenary, m_key, config.FindChildren("config"));
            m_slotControllers.Add(controller);
        }

        foreach (var config in 
                 xmlConfig.FindChild("combattestarmyconfig").FindChildren("general"))
        {
            GameObject slot = NGUITools.AddChild(deployTroopContainer.gameObject, deployTroopSlot);
            NGUITools.SetActive(slot, true);
            var controller = slot.GetComponent<CombatTestDeployTroopSlotController>();
            TagEnum m_key = Tag.GetTagFromString(Util.XmlString(config, "name", string.Empty));
            controller.name = Util.XmlString(config, "name", string.Empty);
            controller.Init(TagEnum.general, m_key, config.FindChildren("config"));
            m_slotControllers.Add(controller);
        }

        // Buildings come from the game's entity configs, not the XML file. An entity qualifies
        // when it has a building helper config and the building tag, and its slot receives no
        // config children.
        foreach (var config in Main.gameConfig.entities.Values)
        {
            if (config.buildingHelperConfig != null && config.tagConfig.tags.Contains((ushort)TagEnum.building))
            {
                GameObject slot = NGUITools.AddChild(deployTroopContainer.gameObject, deployTroopSlot);
                NGUITools.SetActive(slot, true);
                var controller = slot.GetComponent<CombatTestDeployTroopSlotController>();
                controller.name = config.tag.ToString();
                controller.Init(TagEnum.building, config.tag, BXmlNodeIterator.NullIterator);
                m_slotControllers.Add(controller);
            }
        }

        deployTroopContainer.repositionNow = true;

        // Starting on the attacker side keeps the building tab hidden. The default map is also
        // selected before any click handler exists.
        SetGroup(GroupKind.Attacker);
        DefaultFileCallback(null);
        IsShowHealthDelta = true;
        IsShowHealthBar = true;

        UIEventListener.Get(attackerTab).onClick += (GameObject go) =>
        {
            SetGroup(GroupKind.Attacker);
        };

        UIEventListener.Get(defenderTab).onClick += (GameObject go) =>
        {
            SetGroup(GroupKind.Defender);
        };

        UIEventListener.Get(TroopTab).onClick += (GameObject go) =>
        {
            SetCategory("troop");
        };

        UIEventListener.Get(MercenaryTab).onClick += (GameObject go) =>
        {
            SetCategory("mercenary");
        };

        UIEventListener.Get(BuildingTab).onClick += (GameObject go) =>
        {
            SetCategory("building");
        };

        UIEventListener.Get(GeneralTab).onClick += (GameObject go) =>
        {
            SetCategory("general");
        };

        UIEventListener.Get(speedBtn).onClick += ChangeSpeedValue;
        UIEventListener.Get(homeBtn).onClick += BackHomeCity;
        UIEventListener.Get(attackBtn).onClick += StartCombatTestBattle;

        UIEventListener.Get(enterBtn).onClick += EnterCombatTestScene;
        UIEventListener.Get(updateBtn).onClick += UpdateHerosData;
        UIEventListener.Get(HPSwitchBtn).onClick += ToggleHPShow;
        UIEventListener.Get(nationBtn).onClick += ChooseNation;
        UIEventListener.Get(configScene).onClick += ToggleScenConfigWin;
        UIEventListener.Get(openFileBtn).onClick += OpenFileCallback;
        UIEventListener.Get(defaultFileBtn).onClick += DefaultFileCallback;
        UIEventListener.Get(closeConfigBtn).onClick += CloseConfigCallback;
    }

    /// <summary>
    /// Toggles the nation panel. On its first opening, both popups are filled in the order of the
    /// nations list, stopping one entry before its end.
    /// </summary>
    void ChooseNation(GameObject go)
    {
        nationPanel.SetActive(!nationPanel.activeSelf);
        if (nationPanel.activeSelf == true && nationInitializeFlag == false)
        {
            nationInitializeFlag = true;
            for (int i = 0; i < Main.gameConfig.nations.Count - 1; ++i)
            {
                var nationName = Main.gameConfig.nations[i].GetDisplayName();
                attackerPopup.items.Add(nationName);
                defenderPopup.items.Add(nationName);
            }
        }
    }

    /// <summary>
    /// Finds the chosen name's position in the popup and takes the nation at the same index in the
    /// nations list. This depends on ChooseNation having added the names in list order.
    /// </summary>
    public void SetAttackerNation(string value)
    {
        attackerNationVal.text = value;
        int pos = attackerPopup.items.IndexOf(value);
        attackerNation = Main.gameConfig.nations[pos].id;
    }

    public void SetDefenderNation(string value)
    {
        defenderNationVal.text = value;
        int pos = defenderPopup.items.IndexOf(value);
        defenderNation = Main.gameConfig.nations[pos].id;
    }

    /// <summary>
    /// Both flags flip together. Init sets both true, so they stay equal.
    /// </summary>
    void ToggleHPShow(GameObject go)
    {
        IsShowHealthBar = !IsShowHealthBar;
        IsShowHealthDelta = !IsShowHealthDelta;
    }

    /// <summary>
    /// Opens a Windows Forms file dialog rooted at Resources/PveCampaign under the data path and
    /// keeps only the file name without its extension. If the dialog is cancelled, the map name is
    /// cleared.
    /// </summary>
    void OpenFileCallback(GameObject go)
    {
        string fileName = string.Empty;
        OpenFileDialog fileDialog = new OpenFileDialog();
        fileDialog.Filter = "(*.txt)|*.txt|All files (*.*)|*.*";
        fileDialog.InitialDirectory = UnityEngine.Application.dataPath + "\\Resources\\PveCampaign";
        
        if (fileDialog.ShowDialog() == DialogResult.OK)
        {
            fileName = Path.GetFileNameWithoutExtension(fileDialog.FileName);
        }
        SetCurrentMapName(fileName);
    }
    void DefaultFileCallback(GameObject go)
    {
        SetCurrentMapName("MapEditor_EmptyData");
    }
    void SetCurrentMapName(string mapName)
    {
        currentMapFileName = mapName;
        currentMapName.text = mapName;
    }

    void CloseConfigCallback(GameObject go)
    {
        sceneConfigWin.SetActive(false);
    }

    /// <summary>
    /// Highlights the matching category marker, filters every slot by the category's tag and lays
    /// out the grid. Names other than the four listed are still stored in myCategory but change
    /// nothing else.
    /// </summary>
    void SetCategory(string tabName)
    {
        myCategory = tabName;

        Dictionary<string, int> dicliu = new Dictionary<string, int>();
        dicliu.Add("troop", 0);
        dicliu.Add("mercenary", 1);
        dicliu.Add("building", 2);
        dicliu.Add("general", 3);
        int i;
        if (dicliu.TryGetValue(tabName, out i))
        {
            foreach (var label in SelectedCategories)
            {
                label.SetActive(false);
            }
            SelectedCategories[i].SetActive(true);

            // Relies on the category strings matching tag names, so each slot's Show can compare
            // against its own type.
            TagEnum tag = Tag.GetTagFromString(tabName);
            foreach (var slot in m_slotControllers)
            {
                slot.Show(tag);
            }
            // Buildings are shown at half scale in two rows. maxPerLine is (count + 1) / 2, so 7
            // buildings give 4 per line, and the grid is moved up to y = 75.
            if (tag == TagEnum.building)
            {
                int buildingCount = 0;
                foreach (var slot in m_slotControllers)
                {
                    if (slot.m_type == TagEnum.building)
                    {
                        slot.transform.localScale = new Vector3(0.5f,0.5f,1f);
                        buildingCount++;
                    }
                }
                deployTroopContainer.cellWidth = 250f;
                deployTroopContainer.maxPerLine = (buildingCount + 1) / 2;
                Vector3 pos = deployTroopContainer.transform.localPosition;
                deployTroopContainer.transform.localPosition = new Vector3( pos.x, 75f, pos.z );
            }
            else
            {
                // Other categories use wide cells and a maxPerLine of 0, which NGUI's grid treats
                // as a single unbounded line; the grid goes back to y = 0.
                deployTroopContainer.cellWidth = 500f;
                deployTroopContainer.maxPerLine = 0;
                Vector3 pos = deployTroopContainer.transform.localPosition;
                deployTroopContainer.transform.localPosition = new Vector3( pos.x, 0f, pos.z );
            }
            // Scrolls back to the start so a shorter list isn't left scrolled out of view.
            deployTroopContainer.GetComponentInParent<UIScrollView>().ResetPosition();
            deployTroopContainer.repositionNow = true;
        }
    }

    /// <summary>
    /// Marks the chosen side and enlarges its tab. The building tab is visible only for the
    /// defender, and switching to the attacker while on buildings falls back to troops.
    /// </summary>
    void SetGroup(GroupKind mState)
    {
        m_group = mState;

        switch (m_group)
        {
            case GroupKind.Attacker:

                selectedSprites[0].gameObject.SetActive(true);
                selectedSprites[1].gameObject.SetActive(false);
                TweenScale.Begin(attackerTab, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
                TweenScale.Begin(defenderTab, 0.1f, Vector3.one);

                BuildingTab.SetActive(false);
                if (myCategory == "building") SetCategory("troop");
                break;

            case GroupKind.Defender:

                selectedSprites[0].gameObject.SetActive(false);
                selectedSprites[1].gameObject.SetActive(true);
                TweenScale.Begin(attackerTab, 0.1f, Vector3.one);
                TweenScale.Begin(defenderTab, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));

                BuildingTab.SetActive(true);

                break;

            default:
                break;
        }
        // The tab grid is repositioned because the building tab's visibility may have just
        // changed.
        TroopTab.transform.parent.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Each click doubles the speed, and the FightSpeed setter wraps it back to 1 after 8.
    /// </summary>
    void ChangeSpeedValue(GameObject go)
    {
        FightSpeed = fightSpeed * 2f;
    }

    /// <summary>
    /// Leaves combat-test mode, switches god mode off and hides the window.
    /// </summary>
    void BackHomeCity(GameObject go)
    {
        GlobalVars.isDoingCombatTest = false;
        Main.godMode = false;
        WinMgr.GetInstance().HideCombatTestDeployTroopWin();

        // A soft reset happens only when not in the Home play state, so leaving from the home
        // state does not reload it.
        if (Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Home)
        {
            Main.GetInstance().SoftReset();
        }
    }

    void ToggleScenConfigWin(GameObject go)
    {
        sceneConfigWin.SetActive(!sceneConfigWin.activeSelf);
    }

    /// <summary>
    /// Clears the previous run's lists, returns to Deploy at speed 1 and starts the chosen map.
    /// </summary>
    void EnterCombatTestScene(GameObject go)
    {
        ResetVaribles();

        m_state = StateKind.Deploy;
        FightSpeed = 1f;
        SetGroup(GroupKind.Attacker);
        fightTimeLab.text = "Deploy";

        GlobalVars.MAX_SEARCH_TIME = 6000;
        Main.GetInstance().StartFakeMultiplayerAttack(currentMapFileName);
        // After 2.5 seconds this block hides the battle window, clears the active troop type,
        // locks every lockable entity and reloads the player's non-persistent stats. It then
        // snapshots the entities now in simulation, so OnReset can later tell map objects from
        // spawned ones.
        Util.WaitSeconds(2.5f, () =>
        {
            WinMgr.GetInstance().battleWin.gameObject.SetActive(false);
            Main.GetInstance().troopMgr.SetActiveTroopType(TagEnum.NULL);
            LockdownAllDefenderFactories(true);
            Main.GetInstance().pm.ResetNonPersistentStats();
            Main.GetInstance().pm.LoadNonPersistentNationBonuses();
            GlobalVars.isInBattleCompletion = false;
            initializeList.Clear();
            initializeList.AddRange(Main.GetInstance().GetObjectsInSimulation());
        });
    }

    /// <summary>
    /// Entities present right after the map loaded. OnReset keeps these and removes everything
    /// else.
    /// </summary>
    private List<EntityController> initializeList = new List<EntityController>();

    /// <summary>
    /// Empties the per-run entity lists, the tally views and the hero spell buttons. It leaves
    /// addHealthEntites and initializeList untouched.
    /// </summary>
    void ResetVaribles()
    {
        attackerEntities.Clear();
        defenderEntities.Clear();
        buildingEntities.Clear();
        ClearTroopCount();

        Util.DestroyChildren(m_attackerSpellsGrid.gameObject, false);
        Util.DestroyChildren(m_defenderSpellsGrid.gameObject, false);
        heroSpells.Clear();
    }

    /// <summary>
    /// Reloads the hero config and refreshes the general slots' levels. If the hero panel is open
    /// for a configured hero, it is hidden and then toggled open again by ShowHeroDesc, so it
    /// redraws with the new data.
    /// </summary>
    void UpdateHerosData(GameObject go)
    {
        CombatTestHeroConfig.config.Init();
        RefreshSlotsByConfig();

        if (HeroDataLook.activeSelf && m_checkHeroId != TagEnum.NULL)
        {
            HeroDataLook.SetActive(false);
            ShowHeroDesc(m_checkHeroId);
        }
    }

    /// <summary>
    /// Only general slots that have an entry in the hero config get their level overwritten. Every
    /// other slot keeps its current level.
    /// </summary>
    void RefreshSlotsByConfig()
    {
        foreach (var slot in m_slotControllers)
        {
            if (slot.m_type == TagEnum.general)
            {
                CombatTestHeroDeltaConfig dconfig = null;
                if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(slot.m_key, out dconfig))
                {
                    slot.m_level = dconfig.level;
                    slot.UpdateUI();
                }
            }
        }
    }

    /// <summary>
    /// With true, every lockable entity is locked for 999. With false, only entities that are
    /// currently locked are unlocked.
    /// </summary>
    void LockdownAllDefenderFactories(bool onoff)
    {
        foreach (var entity in Main.GetInstance().GetObjectsInSimulation())
        {
            if (entity.CanBeLockDowned())
            {
                if (onoff || (!onoff && entity.IsLockdown()))
                {
                    entity.SetLockdown(onoff, 999d);
                }
            }
        }
    }

    /// <summary>
    /// Arms a cast of the general's configured active spell. CreateTroopUnit fires it at the next
    /// map tap.
    /// </summary>
    public void PrepareGeneralSpell(TagEnum m_key, bool isAttacker)
    {
        isSpellRelease = true;
        isSpellAttacker = isAttacker;
        activeSpell = TroopConfig.Get(m_key).activeSpell;
        activeSpellGeneral = m_key;
    }

    public void ClearAllGeneralSpells()
    {
        foreach (var controller in heroSpells)
        {
            controller.Unselect();
        }
    }

    /// <summary>
    /// Runs only from Deploy, so repeated clicks or P presses during a fight do nothing. The state
    /// is set to Attack before the coroutine starts, because the coroutine's loop runs only while
    /// the state is Attack.
    /// </summary>
    void StartCombatTestBattle(GameObject go)
    {
        if (m_state != StateKind.Deploy)
        {
            return;
        }
        startTime = Time.time;
        m_state = StateKind.Attack;
        Time.timeScale = fightSpeed;

        List<EntityController> entities = new List<EntityController>();
        entities.AddRange(attackerEntities);
        entities.AddRange(defenderEntities);
        // Placed units are unlocked through their troop helper. Placed buildings and all map
        // factories are then unlocked, so both sides start moving at once.
        foreach (var entity in entities)
        {
            entity.GetTroopHelper().SetLockdown(false, 999d);
        }
        foreach (var entity in buildingEntities)
        {
            if (entity.CanBeLockDowned() && entity.IsLockdown())
            {
                entity.SetLockdown(false, 999d);
            }
        }
        LockdownAllDefenderFactories(false);

        // Each general's passive spell is cast at its own position, and the third argument marks
        // which side the general belongs to.
        foreach (var entity in attackerEntities)
        {
            if (entity.IsGeneral())
            {
                Main.GetInstance().battleMgr.castPassiveSpell(entity.entityId, true, true, entity.isobody.position);
            }
        }
        foreach (var entity in defenderEntities)
        {
            if (entity.IsGeneral())
            {
                Main.GetInstance().battleMgr.castPassiveSpell(entity.entityId, true, false, entity.isobody.position);
            }
        }
        StartCoroutine(CheckAllTroopCount());
    }

    /// <summary>
    /// Takes the list of spawned entities before ResetVaribles, keeping only what is not in
    /// initializeList. It resets the battle manager before removing those entities, then reloads
    /// non-persistent stats for both player models.
    /// </summary>
    public void OnReset(GameObject go)
    {
        var objectsInSim = new List<EntityController>(Main.GetInstance().GetObjectsInSimulation());
        objectsInSim.RemoveAll(entity => initializeList.Contains(entity));

        ResetVaribles();

        m_state = StateKind.Deploy;
        FightSpeed = 1f;
        SetGroup(GroupKind.Attacker);
        fightTimeLab.text = "Deploy";

        Main.GetInstance().battleMgr.Reset();

        foreach (var entity in objectsInSim)
        {
            Main.GetInstance().RemoveFromSimulation(entity, true, true);
        }

    	Main.GetInstance().pm.ResetNonPersistentStats();
    	Main.GetInstance().pm.LoadNonPersistentNationBonuses();
        Main.GetInstance().battleMgr.GetDefenderModel().ResetNonPersistentStats();
        Main.GetInstance().battleMgr.GetDefenderModel().LoadNonPersistentNationBonuses();
        
        GlobalVars.isInBattleCompletion = false;
    }

    /// <summary>
    /// Runs every time the window is shown. The hero config is reloaded and the troop category is
    /// selected before every slot redraws.
    /// </summary>
    public void OnEnable()
    {
        CombatTestHeroConfig.config.Init();
        RefreshSlotsByConfig();
        
        SetCategory("troop");

        for (int i = 0; i < m_slotControllers.Count; ++i)
        {
            m_slotControllers[i].UpdateUI();
        }
    }

    /// <summary>
    /// The P key starts the battle and hides every child of this window along with the debug info.
    /// Nothing here shows them again.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            StartCombatTestBattle(null);
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            LtDebugObject.Instance.showInfo = false;
        }
    }

    /// <summary>
    /// Does work only during Attack. It updates the timer, checks whether either side is wiped out,
    /// and attaches health bars to any troop in simulation that lacks one.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_state != StateKind.Attack)
        {
            return;
        }
        fightTimeLab.text = UIMarkup.GetTimeString((int)(Time.time - startTime));

        // With an empty attacker list this stays true, so a battle started with no attackers ends
        // on the first tick.
        bool isAttackerLoose = true;
        foreach (var entity in attackerEntities)
        {   
            if (!entity.IsDead())
            {
                isAttackerLoose = false;
                break;
            }
        }

        // The defender loses when every entity tagged attackable is dead. CreateTroopUnit gives
        // defender troops this tag.
        bool isDefenderLoose = true;
        foreach (var entity in Main.GetInstance().tagQuery.Get(TagEnum.attackable))
        {   
            if (!entity.IsDead())
            {
                isDefenderLoose = false;
                break;
            }
        }

        // 结束战斗测试环节
        if (isAttackerLoose || isDefenderLoose)
        {
            // Speed is reset while the state is still Attack, so the setter also puts
            // Time.timeScale back to 1. Changing the state first would leave the scene at the
            // faster scale.
            FightSpeed = 1f;
            m_state = StateKind.Ending;
        }

        // Also catches troops that enter the simulation without passing through CreateTroopUnit.
        // Such troops get a bar with the attacker flag set to false.
        var objSet = Main.GetInstance().GetObjectsInSimulation();
        foreach (var entity in objSet)
        {
            if (entity.IsTroop() && !addHealthEntites.Contains(entity))
            {
                var slot = NGUITools.AddChild(entity.display.display, m_combatTestHealthSlot);
                slot.GetComponent<CombatTestHealthController>().Init(entity, false);
                slot.SetActive(true);
                addHealthEntites.Add(entity);
            }
        }
    }

    public void ClearAllSlots()
    {
        for (int i = 0; i < m_slotControllers.Count; ++i)
        {
            m_slotControllers[i].DeselectSlot();
        }
    }

    /// <summary>
    /// Stores the slot so CreateTroopUnit knows what to place, and tells the slot to show its
    /// selection.
    /// </summary>
    public void SelectSlot(CombatTestDeployTroopSlotController slot)
    {
        m_selectedSlot = slot;
        m_selectedSlot.SelectSlot();
    }

    /// <summary>
    /// Hero whose detail panel is open. It is NULL when that hero has no config entry, so
    /// UpdateHerosData won't redraw the panel.
    /// </summary>
    private TagEnum m_checkHeroId = TagEnum.NULL;
    /// <summary>
    /// Toggles the detail panel and fills it only when opening. For a configured hero, spells and
    /// equipment get one label each, laid out in two rows; for example, 5 spells give (5 + 1) / 2 =
    /// 3 per line.
    /// </summary>
    public void ShowHeroDesc(TagEnum m_key)
    {
        bool onoff = HeroDataLook.activeSelf;
        HeroDataLook.SetActive(!onoff);

        if (!onoff)
        {
            m_checkHeroId = m_key;

            CombatTestHeroDeltaConfig dconfig = null;
            if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(m_key, out dconfig))
            {
                HeroName.text = TroopConfig.GetDisplayName(m_key, TagEnum.DEFAULT, dconfig.level);
                HeroLevel.text = dconfig.level.ToString();
                HeroStage.text = dconfig.stage.ToString();

                Util.DestroyChildren(SpellGrid.gameObject, true);
                foreach (var spell in dconfig.spells.Keys)
                {
                    int level = dconfig.GetSpellLevel(spell);
                    var label = NGUITools.AddChild(SpellGrid.gameObject, SpellNameLevel.gameObject).GetComponent<UILabel>();
                    label.gameObject.SetActive(true);
                    label.text = SpellConfig.Get(spell).GetDisplayName() + " + " + level;
                }
                SpellGrid.maxPerLine = (dconfig.spells.Keys.Count + 1) / 2;
                SpellGrid.repositionNow = true;

                Util.DestroyChildren(EquipGrid.gameObject, true);
                foreach (var equipment in dconfig.equipments.Keys)
                {
                    int level = dconfig.GetEquipmentLevel(equipment);
                    var label = NGUITools.AddChild(EquipGrid.gameObject, EquipNameLevel.gameObject).GetComponent<UILabel>();
                    label.gameObject.SetActive(true);
                    // The equipment is fetched at level 1 only to get its name. Its level is then
                    // set to the configured one before the name is read.
                    Equipment item = EquipmentManger.GetInstance.GetEquipment(equipment, 1);
                    item.level = level;
                    label.text = item.GetName() + " + " + level;
                }
                EquipGrid.maxPerLine = (dconfig.equipments.Keys.Count + 1) / 2;
                EquipGrid.repositionNow = true;
            }
            else
            {
                m_checkHeroId = TagEnum.NULL;
                HeroName.text = "未配置该英雄";
                HeroLevel.text = "1";
                HeroStage.text = "1";

                Util.DestroyChildren(SpellGrid.gameObject, false);
                Util.DestroyChildren(EquipGrid.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Opens the unit info window. For a configured hero it passes the level, the stage and every
    /// equipment piece with a level above 0; otherwise it passes level 0 and no stage.
    /// </summary>
    public void ShowHeroInfo(TagEnum m_key)
    {
        CombatTestHeroDeltaConfig dconfig = null;
        if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(m_key, out dconfig))
        {
            List<Equipment> eqList = new List<Equipment>();
            foreach (var equip in dconfig.equipments.Keys)
            {
                if (dconfig.GetEquipmentLevel(equip) > 0)
                {
                    eqList.Add(EquipmentManger.GetInstance.GetEquipment(equip, dconfig.GetEquipmentLevel(equip)));
                }
            }
            WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_key), dconfig.level,
             TagEnum.DEFAULT, false, dconfig.stage, eqList);
        }
        else
        {
            WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_key), 0, TagEnum.NULL, false, 0);
        }
    }

    #region CreateTroopUnit
    /// <summary>
    /// The tally panel is shown while either side has no views yet. The entity then joins an
    /// existing view with the same type and level, or gets a new slot in the attacker grid.
    /// </summary>
    private void AddAttackerCount(EntityController entity)
    {
        if (attackerCount.Count == 0 || defenderCount.Count == 0)
        {
            TroopsView.SetActive(true);
        }

        TroopView curView = attackerCount.Find(view => view.IsSpecialTroop(entity));
        if (curView != null)
        {
            curView.AddOneTroop(entity);
        }
        else
        {
            var slotObject = NGUITools.AddChild(attackerGrid, attackerSlot);
            TroopView view = new TroopView();
            view.Initialize(slotObject, entity);
            NGUITools.SetActive(slotObject, true);
            attackerCount.Add(view);
            attackerGrid.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    private void AddDefenderCount(EntityController entity)
    {
        if (attackerCount.Count == 0 || defenderCount.Count == 0)
        {
            TroopsView.SetActive(true);
        }

        TroopView curView = defenderCount.Find(view => view.IsSpecialTroop(entity));
        if (curView != null)
        {
            curView.AddOneTroop(entity);
        }
        else
        {
            var slotObject = NGUITools.AddChild(defenderGrid, defenderSlot);
            TroopView view = new TroopView();
            view.Initialize(slotObject, entity);
            NGUITools.SetActive(slotObject, true);
            defenderCount.Add(view);
            defenderGrid.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Destroys the tally slots on both grids and drops their views.
    /// </summary>
    private void ClearTroopCount()
    {
        Util.DestroyChildren(attackerGrid, false);
        attackerCount.Clear();
        Util.DestroyChildren(defenderGrid, false);
        defenderCount.Clear();
    }

    /// <summary>
    /// Handles a tap on the map. A window that is not active in the hierarchy ignores it, and a
    /// pending general spell is cast in any state.
    /// </summary>
    public void CreateTroopUnit(Vector3 tapPosition)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (this.isSpellRelease)
        {
            Main.GetInstance().QueueSpellCast(activeSpell, tapPosition, null, true, isSpellAttacker, activeSpellGeneral, true);
            this.ClearAllGeneralSpells();
            this.isSpellRelease = false;
            return;
        }

        // Placement is allowed only during Deploy and only with a slot selected.
        if (m_state != StateKind.Deploy)
        {
            return;
        }

        // This needs a selected slot; with none chosen, the click is ignored.
        if (m_selectedSlot == null)
        {
            return;
        }
        // Buildings are created from config under the player's model and locked, and the side's
        // nation overrides their own. Upgradable ones call LevelUp from their current level up to
        // the slot's; for example, from level 1 to 4 that is three calls.
        if (m_selectedSlot.m_type == TagEnum.building)
        {
            TagEnum tag = m_selectedSlot.m_key;
            int level = m_selectedSlot.m_level;

            EntityController factory = GameObjectFactory.CreateEntityByConfig(tag, Main.GetInstance().pm);
            var slot = NGUITools.AddChild(factory.display.display, m_combatTestHealthSlot);
            slot.GetComponent<CombatTestHealthController>().Init(factory, m_group == GroupKind.Attacker);
            slot.SetActive(true);
            if (factory.CanBeLockDowned())
            {
                factory.SetLockdown(true, 999d);
            }
            TagEnum nation = m_group == GroupKind.Attacker ? attackerNation : defenderNation;
            factory.OverrideNation(nation);
            if (factory.IsUpgradable()) 
            {
                for (int j = factory.GetLevel(); j < level; ++j)
                {
                    factory.LevelUp();
                }
                factory.UpdateDisplay();
            }
            factory.SetLevel(level);
            // The position is set after the entity joins the simulation, and OnMoveComplete then
            // settles it at the tapped point.
            Main.GetInstance().AddToSimulation(factory);
            factory.isobody.position = tapPosition;
            factory.OnMoveComplete(true, true);
            buildingEntities.Add(factory);
        }
        else
        {
            TroopModel model = new TroopModel();

            TagEnum nation = m_group == GroupKind.Attacker ? attackerNation : defenderNation;
            model.nation = nation;
            // A configured general takes its hero id, level, stage and every equipment piece above
            // level 0, and its spells are loaded into its side's spell store. An unconfigured
            // general uses the slot's key and level.
            if (m_selectedSlot.m_type == TagEnum.general)
            {
                CombatTestHeroDeltaConfig dconfig = null;
                if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(m_selectedSlot.m_key, out dconfig))
                {
                    model.troopType = dconfig.heroId;
                    model.level = dconfig.level;
                    model.stage = dconfig.stage;
                    
                    foreach (var equip in dconfig.equipments.Keys)
                    {
                        if (dconfig.GetEquipmentLevel(equip) > 0)
                        {
                            Equipment item 
                            = EquipmentManger.GetInstance.GetEquipment(equip, dconfig.GetEquipmentLevel(equip));
                            model.Eqs.Add(item);
                        }
                    }

                    ChangeHeroSpellMgr(dconfig);
                }
                else
                {
                    model.troopType = m_selectedSlot.m_key;
                    model.level = m_selectedSlot.m_level;
                }
            }
            else if (m_selectedSlot.m_type == TagEnum.troop)
            {
                model.troopType = m_selectedSlot.m_key;
                model.level = m_selectedSlot.m_level;
            }
            else if (m_selectedSlot.m_type == TagEnum.mercenary)
            {
                // Mercenaries always deploy at level 1, with the type chosen by the slot.
                model.troopType = m_selectedSlot.GetMercenaryKey();
                model.level = 1;
            }

            // Attacker units deploy under the player model, and defender units under the battle
            // manager's defender model.
            EntityController troop = Main.GetInstance().DeployTroopByModel(model, tapPosition, 
            (m_group == GroupKind.Attacker) ? Main.GetInstance().pm : Main.GetInstance().battleMgr.GetDefenderModel());

            // 添加血条
            var slot = NGUITools.AddChild(troop.display.display, m_combatTestHealthSlot);
            slot.GetComponent<CombatTestHealthController>().Init(troop, m_group == GroupKind.Attacker);
            slot.SetActive(true);
            addHealthEntites.Add(troop);

            // Every placed unit stays locked until StartCombatTestBattle unlocks it.
            troop.GetTroopHelper().SetLockdown(true, 999d);

            if (m_group == GroupKind.Attacker)
            {
                Main.GetInstance().battleMgr.OnTroopDeployed(troop);
            }
            else
            {
                if (troop.IsGeneral())
                {
                    Main.GetInstance().battleMgr.RecordGeneralDefenseActivation(troop);
                }
            }
            
            if (m_group == GroupKind.Attacker)
            {
                attackerEntities.Add(troop);
                AddAttackerCount(troop);
            }
            else
            {
                // The tag component is taken out of the tag query before its tags change and
                // re-added afterwards, so the query indexes the new set. Swapping player_troop for
                // attackable makes the unit count in FixedUpdate's defender-loss check.
                Main.GetInstance().tagQuery.RemoveTag(troop.GetTagComponent());
                if (troop.HasTag(TagEnum.player_troop))
                {
                    troop.GetTagComponent().RemoveTag(TagEnum.player_troop);
                }
                troop.GetTagComponent().AddTag(TagEnum.attackable);
                troop.SetDefendMode();
                Main.GetInstance().tagQuery.AddTag(troop.GetTagComponent());
                defenderEntities.Add(troop);
                AddDefenderCount(troop);
            }

            // Generals also get their tech-type passive spells, the equipment-unlocked skills that
            // match strategy 7, and an active-spell button.
            if (troop.IsGeneral())
            {
                AddPassiveSpellTech(troop.entityId, m_group == GroupKind.Attacker);
                CheckSkillIsActive(troop.entityId, TagEnum.passiveSpell_enable_strategy_7, m_group == GroupKind.Attacker);
                AddHeroActiveSpell(troop);
            }
        }
    }
    #endregion

    #region 武将主公技
    /// <summary>
    /// For the general's configured spells above level 0, adds each passive spell of strategy type
    /// 1, 2, 3 or 7 to that side's player model at its configured level.
    /// </summary>
    private void AddPassiveSpellTech(TagEnum entityId, bool isAttacker)
    {
        CombatTestHeroDeltaConfig dconfig = null;
        if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(entityId, out dconfig))
        {
            PlayerModel pmGeneral = isAttacker ? Main.GetInstance().pm :
                                    Main.GetInstance().battleMgr.GetDefenderModel();
            foreach (TagEnum spellID in dconfig.spells.Keys)
            {
                if (dconfig.GetSpellLevel(spellID) > 0)
                {
                    SpellConfig spell = SpellConfig.Get(spellID);
                    if (spell.IsPassiveConfig())
                    {
                        TagEnum type = spell.passiveConfig.type;
                        bool isTech = (((spell.GetPassiveType() == TagEnum.passiveSpell_enable_strategy_1) ||
                                        (spell.GetPassiveType() == TagEnum.passiveSpell_enable_strategy_2) ||
                                        (spell.GetPassiveType() == TagEnum.passiveSpell_enable_strategy_3) ||
                                        (spell.GetPassiveType() == TagEnum.passiveSpell_enable_strategy_7)));
                        if (isTech)
                        {
                            pmGeneral.AddAllLevelTeach(spellID, dconfig.GetSpellLevel(spellID));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the spell container the first time it is needed. A button for the general is then
    /// added to its side's grid and registered so it can be unselected after a cast.
    /// </summary>
    private void AddHeroActiveSpell(EntityController entity)
    {
        if (!m_heroSpellsContainer.activeSelf)
        {
            m_heroSpellsContainer.SetActive(true);
        }

        UIGrid grid = null;
        if (m_group == GroupKind.Attacker)
        {
            grid = m_attackerSpellsGrid;
        }
        else
        {
            grid = m_defenderSpellsGrid;
        }

        var slot = NGUITools.AddChild(grid.gameObject, m_heroSpellSlot);
        slot.SetActive(true);
        var slotController = slot.GetComponent<CombatTestHeroSpellController>();
        slotController.Init(entity, m_group == GroupKind.Attacker);
        heroSpells.Add(slotController);

        grid.repositionNow = true;
    }

    /// <summary>
    /// Attacker spells go into the shared spell manager with their levels. Defender spells are
    /// packed into a dictionary with the keys m_spellInventory (each id set to 1) and m_spellLevels
    /// (each id set to its level), keyed by the id's string form, and loaded into the defender
    /// model.
    /// </summary>
    private void ChangeHeroSpellMgr(CombatTestHeroDeltaConfig dconfig)
    {
        if (m_group == GroupKind.Attacker)
        {
            foreach (var id in dconfig.spells.Keys)
            {
                SpellMgr.instance.AddToSpellInventory(id);
                SpellMgr.instance.SetSpellLevel(id, dconfig.GetSpellLevel(id));
            }
        }
        else
        {
            Dictionary<string, object> spellData = new Dictionary<string, object>();
            Dictionary<string, object> inventoryData = new Dictionary<string, object>();
            foreach (var id in dconfig.spells.Keys)
            {
                inventoryData.Add(id.ToString(), 1);
            }
            spellData["m_spellInventory"] = inventoryData;

            Dictionary<string, object> levelData = new Dictionary<string, object>();
            foreach (var id in dconfig.spells.Keys)
            {
                levelData.Add(id.ToString(), dconfig.GetSpellLevel(id));
            }
            spellData["m_spellLevels"] = levelData;

            Main.GetInstance().battleMgr.GetDefenderModel().LoadSpellData(spellData);
        }
    }

    /// <summary>
    /// Collects the general's equipment above level 0; any piece whose skill is a strategy-5
    /// passive adds that skill at level 1. Each equipment group then counts how many of its pieces
    /// the general wears, matched by tag and step.
    /// </summary>
    public void CheckSkillIsActive(TagEnum m_hero, TagEnum trigger, bool isAttacker = true)
    {
        PlayerModel pmGeneral = isAttacker ? Main.GetInstance().pm :
                                Main.GetInstance().battleMgr.GetDefenderModel();

        CombatTestHeroDeltaConfig dconfig = null;
        if (CombatTestHeroConfig.config.deltaConfigs.TryGetValue(m_hero, out dconfig))
        {
            //升级装备解锁技能
            List<Equipment> _equipList = new List<Equipment>();
            foreach (var equip in dconfig.equipments.Keys)
            {
                if (dconfig.GetEquipmentLevel(equip) > 0)
                {
                    var item = EquipmentManger.GetInstance.GetEquipment(equip, dconfig.GetEquipmentLevel(equip));
                    _equipList.Add(item);
                    var skillID = item.SkillID();
                    if (skillID != TagEnum.NULL)
                    {
                        SpellConfig spellC = SpellConfig.Get(skillID);
                        if (spellC.passiveConfig.type == TagEnum.passiveSpell_enable_strategy_5)
                        {
                            pmGeneral.AddAllLevelTeach(skillID, 1);
                        }
                    }
                }
            }

            //装备组合解锁技能
            TagEnum activeSpell = TagEnum.NULL;
            List<EquipmentGroupsConfig> groupsList = Main.gameConfig.equipmentGroupsConfig;
            groupsList.FindAll(x => _equipList.Count >= x.category);
            for (int i = 0; i < groupsList.Count; i++)
            {
                List<GroupEquipment> groupList = groupsList[i].m_groupEquipments;
                int matchingPieces = 0;
                for (int j = 0; j < groupList.Count; j++)
                {
                    GroupEquipment group = groupList[j];
                    bool isExist = _equipList.Exists(x => x.tag == group.tag && x.Step() == group.step);
                    if (isExist)
                    {
                        matchingPieces += 1;
                    }
                }
                // A group unlocks when the matched pieces reach its category. For example, a group
                // with category 2 and three listed pieces unlocks when two are worn, but its spell
                // is added only if its passive type equals the trigger passed in.
                if (matchingPieces >= groupsList[i].category)
                {
                    activeSpell = groupsList[i].spellID;
                    SpellConfig scon = SpellConfig.Get(activeSpell);
                    TagEnum skillTrigger = scon.passiveConfig.type;
                    if (activeSpell != TagEnum.NULL && skillTrigger == trigger)
                    {
                        pmGeneral.AddAllLevelTeach(activeSpell, 1);
                    }
                }
            }
        }
    }
    #endregion
}
