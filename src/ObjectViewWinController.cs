/*
 * Drives an in-game object editor window with category tabs listing placeable entity types, a
 * popup for picking nation and level, and buttons that reload an empty map or resize the window.
 * Start builds every list once from Main.gameConfig. Clicking a slot opens the selection popup
 * through SelectObjectSlot, which fixes the nation index, level index and age mode that
 * CreateNewObject later reads when an entity is placed. Placed roads and walls stay locked for
 * dragging until a right-click in Update releases them; new walls then get the chosen level
 * through the SetNewWallsLevel coroutine. Map loading goes through EnterScene, which rebuilds the
 * world from a JSON save.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;
using System.IO;
using System.Collections;

public class ObjectViewWinController : MonoBehaviour 
{
    /// <summary>
    /// Category keys compared against each slot's GetCategory(); the sixth category is the literal
    /// "others", used inline.
    /// </summary>
    public const string BUILDINGS = "buildings";
    public const string UNITS = "units";
    public const string GOODIES = "goodies";
    public const string DEBRIS = "debris";
    public const string EXPANSIONS = "expansions";
    
    public GameObject root;

    //filter
    public GameObject editorSlotContainer;
    public GameObject editorSlot;
    public UIScrollView scrollView;
    public GameObject closeButton;

    //category tab
    public GameObject buildingsTab;
    public GameObject unitsTab;
    public GameObject goodiesTab;
    public GameObject debrisTab;
    public GameObject expansionsTab;
    public GameObject othersTab;

    public GameObject buildingsSelectedSprite;
    public GameObject unitsSelectedSprite;
    public GameObject goodiesSelectedSprite;
    public GameObject debrisSelectedSprite;
    public GameObject expansionsSelectedSprite;
    public GameObject othersSelectedSprite;
    
    /// <summary>
    /// Holds the last key passed to SelectCategory, which decides which slots are visible.
    /// </summary>
    private string m_category;

    //input
    public UILabel levelInput;

    public UIPopupList nationPopup;
    
    //button
    public GameObject enterBtn;
    public GameObject smallBtn;
    public GameObject bigBtn;
    public GameObject resetBtn;
    public GameObject backBtn;
    public GameObject openBtn;
    public GameObject saveBtn;

    public GameObject SelectWin;
    public UILabel SelectEntityName;

    public UILabel contryTitle;
    public UILabel levelTitle;
    public UIScrollView NationScroll;
    public UIGrid NationGrid;
    public GameObject NationLabel;

    public UIScrollView LevelScroll;
    public UIGrid LevelGrid;
    public GameObject LevelLabel;

    //databuffer
    private int m_level = 0;

    /// <summary>
    /// One controller per entity slot built in Start, kept so category switches and ResetSelected
    /// can reach every slot.
    /// </summary>
    private List<WorldEditorSlotController> m_slotControllers = new List<WorldEditorSlotController>();

    private string lastFileName = string.Empty;

    /// <summary>
    /// Both indices stay -1 until a nation or level label is clicked or SelectObjectSlot runs;
    /// CreateNewObject turns them into a nations index and a level (index + 1).
    /// </summary>
    private int nationSelectIdx = -1;
    private int levelSelectIdx = -1;
    /// <summary>
    /// True when the chosen entity has an age display config, so the chosen number is an age from 1
    /// to 9 rather than an upgrade level.
    /// </summary>
    private bool isAgeByLevel = false;
    private List<UILabel> nationsContainer = new List<UILabel>();
    private List<UILabel> levelsContainer = new List<UILabel>();

    /// <summary>
    /// Kept as a field so the next-frame destroy callback in Update can reach the object after the
    /// current selection has been removed.
    /// </summary>
    private GameObject m_record;

    public EntityController curSelectedObject;
    /// <summary>
    /// Walls that existed before a wall was placed; SetNewWallsLevel subtracts them to find the
    /// walls added since.
    /// </summary>
    private List<EntityController> oldWalls = new List<EntityController>();
    private List<EntityController> newWalls = new List<EntityController>();
    public int GetLevel()
    {
        return m_level;
    }
    
    public void ResetSelected()
    {
        foreach(WorldEditorSlotController slot in m_slotControllers)
        {
            slot.ResetSelected();
        }
    }
    
    /// <summary>
    /// Highlights only the sprite matching the key and shows only the slots with that category; an
    /// unknown key leaves every sprite and every slot hidden.
    /// </summary>
    public void SelectCategory(string category)
    {
        scrollView.ResetPosition();

        buildingsSelectedSprite.SetActive(false);
        unitsSelectedSprite.SetActive(false);
        goodiesSelectedSprite.SetActive(false);
        debrisSelectedSprite.SetActive(false);
        expansionsSelectedSprite.SetActive(false);
        othersSelectedSprite.SetActive(false);
        
        m_category = category;
        switch (m_category)
        {
            case BUILDINGS:
                buildingsSelectedSprite.SetActive(true);
                break;
            case UNITS:
                unitsSelectedSprite.SetActive(true);
                break;
            case GOODIES:
                goodiesSelectedSprite.SetActive(true);
                break;
            case DEBRIS:
                debrisSelectedSprite.SetActive(true);
                break;
            case EXPANSIONS:
                expansionsSelectedSprite.SetActive(true);
                break;
            case "others":
                othersSelectedSprite.SetActive(true);
                break;        
        }
        
        int visibleCount = 0;
        foreach (WorldEditorSlotController slot in m_slotControllers)
        {
            if (slot.GetCategory() == m_category)
            {
                visibleCount += 1;
                slot.gameObject.SetActive(true);
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
        }
        // Line width grows with the visible count so it fits in about two rows, but never below 8:
        // 30 visible slots give (30+1)/2 = 15 per line, and 10 slots give 8.
        editorSlotContainer.GetComponent<UIGrid>().maxPerLine = Math.Max(8, (visibleCount + 1)/2);
        editorSlotContainer.GetComponent<UIGrid>().repositionNow = true;
    }
    
    public void SetLevel()
    {
        // int.Parse throws on empty or non-numeric input, so the level is only updated from a
        // valid whole number.
        m_level = int.Parse(UIInput.current.value);
        Main.GetInstance().GameInput.SetObjectLevel(m_level);
    }

    public void Start()
    {
        SelectWin.SetActive(false);
        nationsContainer.Clear();
        NationLabel.SetActive(false);
        // Loops to Count - 1, so the last configured nation gets no label; the popup loop below
        // does the same, keeping the label indices aligned with the nations list that
        // CreateNewObject indexes.
        for (int i = 0; i < Main.gameConfig.nations.Count - 1; i++) {
            var nation = Main.gameConfig.nations[i];
            var insGo = NGUITools.AddChild(NationGrid.gameObject, NationLabel);
            var label = insGo.GetComponent<UILabel>();
            insGo.SetActive(true);
            label.text = nation.GetDisplayName();
            // The click hands over the label's own GameObject, which SelectNation looks up in
            // nationsContainer to get the index.
            UIEventListener.Get(insGo).onClick = delegate(GameObject go){
                SelectNation(go);
            };
            nationsContainer.Add(label);
        }
        NationGrid.repositionNow = true;

        
        levelsContainer.Clear();
        LevelLabel.SetActive(false);
        // Builds 25 level labels with texts "1" to "25" in order, so label i always shows i + 1;
        // SelectObjectSlot later hides those above the entity's maximum.
        for (int i = 0; i < 25; i++) {
            var insGo = NGUITools.AddChild(LevelGrid.gameObject, LevelLabel);
            var label = insGo.GetComponent<UILabel>();
            label.text = (i + 1).ToString();
            UIEventListener.Get(insGo).onClick = delegate(GameObject go){
                SelectLevel(go);
            };
            levelsContainer.Add(label);
        }
        LevelGrid.repositionNow = true;
       
        for (int i = 0; i < Main.gameConfig.nations.Count - 1; i++) {
            var nation = Main.gameConfig.nations[i];
            nationPopup.items.Add(nation.GetDisplayName());
        } 
      
        NGUITools.SetActive(editorSlot, false);
        // Checks run in a fixed order and each match overwrites the last, so a config with several
        // helpers ends up in the latest matching category, with expansions winning over debris,
        // goodies, units and buildings.
        foreach (EntityConfig entityConfig in Main.gameConfig.entities.Values) {
            EntityConfig cf = entityConfig;
            if (cf == null) continue;
            string cateory = string.Empty;
            if (cf.buildingHelperConfig != null) {
                cateory = BUILDINGS;
            }
            
            if (cf.troopHelperConfig != null) {
                cateory = UNITS;
            }
            
            if (cf.goldMineHelperConfig != null || cf.goodyHutHelperConfig != null || cf.goodyCampHelperConfig != null || cf.huntableHelperConfig != null) {
                cateory = GOODIES;
            }
            
            if (cf.debrisHelperConfig != null || cf.decorationHelperConfig != null || cf.gatherableHelperConfig != null) {
                cateory = DEBRIS;
            }
            
            if (cf.expansionHelperConfig != null) {
                cateory = EXPANSIONS;
            }

            // "others" applies only when no helper matched and the config has a display config;
            // entities with neither get no slot at all.
            if (cateory == string.Empty && entityConfig.displayConfig != null) {
                cateory = "others";
            }

            if (cateory != string.Empty) {
                GameObject editorSlotInstance = NGUITools.AddChild(editorSlotContainer, editorSlot);
                editorSlotInstance.name = entityConfig.tag.ToString();
                // The slot is keyed by the tag string, which comes back as the name argument of
                // SelectObjectSlot when the slot is clicked.
                editorSlotInstance.GetComponent<WorldEditorSlotController>().init(entityConfig.tag.ToString(), cateory);
                editorSlotInstance.GetComponent<WorldEditorSlotController>().onClickAction = SelectObjectSlot;
                m_slotControllers.Add(editorSlotInstance.GetComponent<WorldEditorSlotController>());
                NGUITools.SetActive(editorSlotInstance, true);
            }
        }
        editorSlotContainer.GetComponent<UIGrid>().maxPerLine = 20;
        editorSlotContainer.GetComponent<UIGrid>().repositionNow = true;
        // Starts at level 1 and pushes it to the input layer so placement and the level field
        // agree before the user types anything.
        m_level = 1;
        Main.GetInstance().GameInput.SetObjectLevel(m_level);

        // Closing also leaves create mode and turns off god mode, so the world stops accepting
        // editor placement.
        UIEventListener.Get(closeButton).onClick += delegate (GameObject go) {
            WinMgr.GetInstance().ToggleObjectViewWin();
            Main.GetInstance().GameInput.ToggleCreateSelectedMode(false);
            Main.godMode = false;
            Debug.Log ("God Mod Close");
        };
        UIEventListener.Get(buildingsTab).onClick += delegate (GameObject go) {
            SelectCategory(BUILDINGS);
        };
        UIEventListener.Get(unitsTab).onClick += delegate (GameObject go) {
            SelectCategory(UNITS);
        };
        UIEventListener.Get(goodiesTab).onClick += delegate (GameObject go) {
            SelectCategory(GOODIES);
        };
        UIEventListener.Get(debrisTab).onClick += delegate (GameObject go) {
            SelectCategory(DEBRIS);
        };
        UIEventListener.Get(expansionsTab).onClick += delegate (GameObject go) {
            SelectCategory(EXPANSIONS);
        };
        UIEventListener.Get(othersTab).onClick += delegate (GameObject go) {
            SelectCategory("others");
        };
        UIEventListener.Get(enterBtn).onClick += OnEnter;
        UIEventListener.Get(smallBtn).onClick += OnSmall;
        UIEventListener.Get(bigBtn).onClick += OnBig;
        // Reset reacts only to a double-click and reloads the same empty template as the enter
        // button.
        UIEventListener.Get(resetBtn).onDoubleClick += OnReset;
        UIEventListener.Get(backBtn).onClick += OnBack;
        UIEventListener.Get(openBtn).onClick += OnOpen;
        UIEventListener.Get(saveBtn).onClick += OnSave;
        // Buildings is the tab shown first, and UpdateUI copies the starting level into the label.
        SelectCategory(BUILDINGS);
        UpdateUI();
    }
    /// <summary>
    /// FindIndex returns -1 for an unknown object, and then no label is highlighted.
    /// </summary>
    private void SelectNation(GameObject go){
        nationSelectIdx = nationsContainer.FindIndex(lab => lab.gameObject == go);
        for (int i = 0; i < nationsContainer.Count; i++) {
                var lab = nationsContainer[i];
                lab.color = nationSelectIdx == i ? Color.green : Color.white;
        }
    }
    private void SelectLevel(GameObject go){
        levelSelectIdx = levelsContainer.FindIndex(lab => lab.gameObject == go);
        for (int i = 0; i < levelsContainer.Count; i++) {
            var lab = levelsContainer[i];
            lab.color = levelSelectIdx == i ? Color.green : Color.white;
        }
    }
    
    /// <summary>
    /// Every slot click resets the choice to the first nation and the label reading "1"; both
    /// indices are then set to 0 because label "1" was created first.
    /// </summary>
    private void SelectObjectSlot(string name)
    {
        SelectNation(nationsContainer[0].gameObject);
        SelectLevel(levelsContainer.Find(lab => int.Parse(lab.text) == 1).gameObject);
        nationSelectIdx = 0;
        levelSelectIdx = 0;
        isAgeByLevel = false;

        SelectWin.SetActive(true);

        TagEnum tag = Tag.GetTagFromString(name);
        int maxLevel = 1;
        var cf = EntityConfig.Get(tag);
        SelectEntityName.text = cf.GetDisplayName();
        // The branches pick the highest selectable number: 9 ages for age-displayed entities,
        // upgrade entries minus one for upgradable ones (6 entries give 5), or the troop's
        // maxLevel, each at least 1; other entities stay at 1.
        if (cf.ageDisplayHelperConfig != null) {
            maxLevel = 9;
            isAgeByLevel = true;
        } else if (cf.upgradeHelperConfig != null) {
            maxLevel = Mathf.Max(1, cf.upgradeHelperConfig.upgradeConfigs.Count - 1);
        } else if (cf.troopHelperConfig != null) {
            var tcf = TroopConfig.Get(tag);
            maxLevel = tcf != null ? Math.Max(1, tcf.maxLevel) : 1;
        }

        if (isAgeByLevel) {
            levelTitle.text = "时代";
        } else {
            levelTitle.text = "等级";
        }

        // Labels past maxLevel are hidden, so with 5 levels only "1" to "5" stay clickable; values
        // above 25 still show all 25.
        for (int i = 0; i < levelsContainer.Count; i++) {
            var lab = levelsContainer[i];
            lab.gameObject.SetActive(i < maxLevel);
        }

        LevelScroll.ResetPosition();
        // Sorts by the parsed number rather than the text, keeping "10" after "9" when the grid
        // repositions.
        LevelGrid.sorting = UIGrid.Sorting.Custom;
        LevelGrid.onCustomSort = (t1, t2) => {
            int int1 = int.Parse(t1.GetComponent<UILabel>().text);
            int int2 = int.Parse(t2.GetComponent<UILabel>().text);
            return int1 - int2;
        };
        LevelGrid.repositionNow = true;
    }

    void OnEnable()
    {
        root.SetActive(true);
        bigBtn.SetActive(false);
    }
    
    private void Update()
    {
        // A right-click finishes the pending placement, frees the locked selection and closes the
        // popup; for a wall the chosen level is applied to newly added walls after a short delay.
        if (Input.GetMouseButtonDown(1)) {
            if (curSelectedObject != null) {
                curSelectedObject.CompletePurchaseTest();
                curSelectedObject.CancelPurchase();
                Main.GetInstance().GameInput.UnlockSelection(false);
                Main.GetInstance().GameInput.DoUnselect(false);
                if (curSelectedObject.GetTagComponent().HasTag(TagEnum.wall)) {
                    // The coroutine is started by name, so renaming SetNewWallsLevel would stop it
                    // from running.
                    StartCoroutine("SetNewWallsLevel", curSelectedObject.GetLevel());
                }
                curSelectedObject = null;
            }
            Main.GetInstance().GameInput.ToggleCreateSelectedMode(false);
            SelectWin.SetActive(false);
        }
        // The object's GameObject is destroyed a frame later, while its entity is removed from
        // Main and the simulation right away.
        if (Input.GetKeyDown(KeyCode.Delete) && Main.GetInstance().GameInput.GetCurrentSelect() != null) {
            m_record = Main.GetInstance().GameInput.GetCurrentSelect().gameObject;
            Util.WaitForNextFrame(() => {
                GameObject.Destroy(m_record);
            });
            Main.GetInstance().DeleteGameObject(Main.GetInstance().GameInput.GetCurrentSelect());
            Main.GetInstance().RemoveFromSimulation(Main.GetInstance().GameInput.GetCurrentSelect(), false, true);
        }
    }

    /// <summary>
    /// Collapses the window down to the single restore button; OnBig and OnEnable do the reverse.
    /// </summary>
    private void OnSmall(GameObject obj)
    {
        bigBtn.SetActive(true);
        root.SetActive(false);
    }

    private void OnBig(GameObject obj)
    {
        bigBtn.SetActive(false);
        root.SetActive(true);
    }

    private void OnReset(GameObject obj)
    {
        OnEnter(null);
    }

    private void OnBack(GameObject obj)
    {
        Main.GetInstance().SoftReset();
    }

    private void OnOpen(GameObject obj)
    {
    }

    private void OnSave(GameObject obj)
    {
    }

    /// <summary>
    /// File names containing "startingmap" are refused. Otherwise the save data arrives through the
    /// callback and the string forms of its entities and player parts are hashed into keys "a" to
    /// "d" before the whole dictionary is written as JSON.
    /// </summary>
    private void SaveFile(string saveFileName)
    {
        if (saveFileName.Contains("startingmap")) {
            Debug.LogError("StartScene can not be modificated");
            return;
        }
        Main.GetInstance().GetSaveData(delegate(object saveData) {
            var obj = saveData as Dictionary<string, object>;
            var entities = obj["entities"];
            var player = obj["player"];
            string a, c;
            int b, d;
            Util.GetHashForFile (entities.ToString (), out a, out b);
            Util.GetHashForFile (player.ToString (), out c, out d);
            obj["a"] = a;
            obj["b"] = b;
            obj["c"] = c;
            obj["d"] = d;

            File.WriteAllText(saveFileName, JsonWriter.Serialize(obj));
        }, true);
        
    }

    private void OnEnter(GameObject obj)
    { 
        // The template path is built under Application.dataPath with the platform separator;
        // ReadAllText throws if the file is missing.
        string saveFile = File.ReadAllText(Application.dataPath + System.IO.Path.DirectorySeparatorChar + "Resources" + System.IO.Path.DirectorySeparatorChar + "PveCampaign" + System.IO.Path.DirectorySeparatorChar + "MapEditor_EmptyData.txt");
        EnterScene(saveFile, delegate {
                // After the world loads from the empty template, the remembered file name is
                // cleared.
                lastFileName = string.Empty; 
        });
    }

    private void EnterScene(string fileContent, Action onEnter = null)
    {
        // Deserializing sits outside the try, so only errors in reading player and entity data are
        // caught and logged below.
        var json = JsonReader.Deserialize(fileContent) as Dictionary<string, object>;
        PlayerModel playerModel = null;
        List<EntityController> entities = null;
        try {
            var playerData = json["player"] as Dictionary<string, object>;
            var entitiesData = json["entities"] as Dictionary<string, object>[];
            if (playerData != null) {
                playerModel = new PlayerModel();
                playerModel.LoadData(playerData);
            }
            // Main.pm is replaced before the entities are read, so a failure while reading them
            // leaves pm set to the new or null player model even though no world is built.
            Main.GetInstance().pm = playerModel;
            entities = Util.GetEntitiesFromEntityArray(entitiesData, playerModel);
        } catch (Exception e) {
            Debug.LogError("file illegal\n" + e);
        }

        // The world is rebuilt only when both the player model and the entity list were obtained,
        // and onEnter runs only after InitializeNewWorld calls back.
        if (playerModel != null && entities != null)
            Main.GetInstance().InitializeNewWorld(playerModel, entities, delegate {
                    if (onEnter != null) {
                        onEnter();
                    }
            });
    }

    public void UpdateUI()
    {
        levelInput.text = m_level.ToString();
    }
    
    /// <summary>
    /// Reads the popup state left by SelectObjectSlot, turning the level index into a 1-based level
    /// and the nation index into a nation id.
    /// </summary>
    public void CreateNewObject(TagEnum m_objectToCreate, Vector3 m_onTapIsoPos)
    {
        int level = levelSelectIdx + 1;
        int nationIdx = nationSelectIdx;
        TagEnum nation = Main.gameConfig.nations[nationIdx].id;
        
        
        EntityController newEntity = GameObjectFactory.CreateEntityByConfig(m_objectToCreate, Main.GetInstance().pm);

        // Caps the level for the entity kind: ages go to 1 to 9, upgradable entities to
        // GetMaxLevel, troops to the troop config's maxLevel; for example level 7 on an entity
        // whose maximum is 5 becomes 5.
        if (isAgeByLevel) {
            level = Mathf.Clamp(level, 1, 9);
        }else if (newEntity.IsUpgradable()) {
            level = Mathf.Min(newEntity.GetMaxLevel(), level);
        } else if (newEntity.IsTroop()) {
            var maxLevel = TroopConfig.Get(m_objectToCreate).maxLevel;
            level = Mathf.Min(maxLevel, level);
        }

        // In age mode the entity keeps level 1 and the chosen number becomes its age instead.
        if (isAgeByLevel) {
            newEntity.SetLevel(1);
            newEntity.OverrideAge(level);
        } else {
            newEntity.SetLevel(level);
        }
        newEntity.OverrideNation(nation);
        
        if (newEntity.IsTroop())
            newEntity.ChangeDisplayState(TagEnum.idle, TagEnum.n);
        // The tapped position is set before OnMoveComplete; troops are then forced to that spot
        // and turned to face the opposite direction.
        newEntity.isobody.position = m_onTapIsoPos;
        newEntity.OnMoveComplete(true, true, true, true, TroopCampHelper.MethodToFormation.MOVE);
        if (newEntity.IsTroop()) {
            newEntity.ForcePosition(m_onTapIsoPos);
            newEntity.ForceDirection(-m_onTapIsoPos);
        }

        newEntity.UpdateDisplay();
        Main.GetInstance().AddToSimulation(newEntity);

        // Roads and walls stay selected and locked for dragging, with the camera centered on them
        // at default zoom, until a right-click in Update releases them.
        if (newEntity.GetTagComponent().HasTag(TagEnum.road) ||
                    newEntity.GetTagComponent().HasTag(TagEnum.wall)) {
            curSelectedObject = newEntity;
            Main.GetInstance().GameInput.ToggleCreateSelectedMode(false);
            SetRoalLevel(newEntity, level);
            // Wall snapshots are taken here, after the new wall joined the simulation, so it is
            // among the old walls and not relevelled by the coroutine.
            RecordOldWalls(newEntity);
            newEntity.SetDragger(newEntity.isobody.position);
            GameInputArbitrator input = Main.GetInstance().GameInput;
            input.LockSelection(newEntity);
            Util.CenterCameraOnIsoPosition(newEntity.isobody.position, () => {
            });
            CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
        }
    }

    /// <summary>
    /// Writes the road level only when the player's attributes already hold a "road_level" key; it
    /// never adds the key.
    /// </summary>
    private void SetRoalLevel(EntityController go, int m_level)
    {
        if (go.HasTag(TagEnum.road) && Main.GetInstance().pm.attribs.attribs.ContainsKey("road_level")) {
            Main.GetInstance().pm.attribs.attribs["road_level"] = m_level.ToString();
        }
    }

    private void RecordOldWalls(EntityController go)
    {
        if (go.HasTag(TagEnum.wall)) {
            oldWalls.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.wall));
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then sets the level on every wall not in the earlier snapshot and clears
    /// both lists so the next wall placement starts fresh.
    /// </summary>
    IEnumerator SetNewWallsLevel(int m_level)
    {
        // Copies the argument so the ForEach callback uses the level passed when the coroutine
        // started.
        int tmpLevel = m_level;
        yield return new WaitForSeconds(0.5f);
        newWalls.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.wall));
        newWalls.RemoveAll((wall) => {
            return oldWalls.Contains(wall);       
        });
        newWalls.ForEach((wall) => {
            wall.SetLevel(tmpLevel);
            wall.UpdateDisplay();
        });
        oldWalls.Clear();
        newWalls.Clear();
    }
}
