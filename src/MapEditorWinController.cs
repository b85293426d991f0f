/*
 * Runs the map editor window, which has two screens. The layouts screen lets the player select,
 * copy and activate home and world-war base layouts, and the editing screen lets the player pick
 * moveable entities up into inventory slots and put them back on the map. Init builds one layout
 * slot per layout, StartMapEditorMode opens the layouts screen, and the edit button calls ResetMap
 * to load the selected layout into the world. Cancel, save and close either return to the layouts
 * screen or leave the editor through Cancel. Many methods share the per-tab selected and active
 * indices, the sets of objects left to place and objects moved, and the global flags
 * useWorldWarLayout and inMapEditorMode, which are often switched briefly around calls into the
 * player model. Placement callbacks from outside (OnObjectMove, OnValidPlacement,
 * OnInvalidPlacement) move entities between the world and the slots and keep the save button state
 * in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class MapEditorWinController : MonoBehaviour
{
    /// <summary>
    /// One inventory slot controller per group of matching entities. _AddObjectToSlot fills it,
    /// RemoveEntityFromSlotController shrinks it, and Reset, ResetMap or ClearSlots empty it.
    /// </summary>
    List<MapEditorSlotController> m_slotControllers;

    /// <summary>
    /// Records the position an entity had when it went into inventory. This class only adds to this
    /// list and clears it.
    /// </summary>
    List<Vector3> m_objectOriginalLocations;
    /// <summary>
    /// Entities picked up and not yet put back. While the selected layout is also the active one,
    /// any entry here turns save off, and GetSaveObject writes their ids as still to be placed.
    /// </summary>
    HashSet<EntityController> m_objectsLeftToPlace;
    /// <summary>
    /// Entities put down during this session. OnSaveClick pushes each one through Main.UpdateEntity
    /// and then clears the set, and UpdateWallsAndRoads redraws the walls or roads among them.
    /// </summary>
    HashSet<EntityController> m_thingsThatWereMoved;
    /// <summary>
    /// Tags whose entities can be picked up in bulk, saved as positions and removed from the world
    /// in bulk. Init fills it once.
    /// </summary>
    HashSet<TagEnum> m_listOfMoveableTags;
    /// <summary>
    /// Position of every simulated entity at the moment ResetMap loaded the layout.
    /// ResetMovedBuildings uses it to undo all edits when the player cancels.
    /// </summary>
    Dictionary<EntityController, Vector3> m_initialPositions;

    /// <summary>
    /// One MapEditorSlotData per layout slot, in index order.
    /// </summary>
    List<MapEditorSlotData> slotDataList;
    /// <summary>
    /// This list and the five below hold one widget per layout slot. CreateLayoutSlot adds to all
    /// of them in the same order, so index i in each list belongs to layout i.
    /// </summary>
    List<GameObject> m_InvalidBuildingSprites;
    List<UILabel> m_TitleLabel;
    List<GameObject> m_Highlights;
    List<GameObject> m_LayoutThumbnails;
    List<GameObject> m_EmptyLabels;
    List<GameObject> m_Active;


    public UILabel title;
    public GameObject titleLabel;
    public UIGrid editorSlotContainer;
    public GameObject editorSlot;
    public GameObject saveButton;
    public GameObject cancelButton;
    public UILabel cancelLabel;
    public UIScrollView scrollView;
    public UITweener checkTween;
    public GameObject inventoryWindow;

    public UILabel mapTitleLabel;
    public GameObject backWin;

    public UILabel saveLabel;
    public UILabel eraseButtonLabel;
    public UILabel pickUpAll;
    public UILabel layoutLabel;
    public UILabel layoutsWinTitle;

    public GameObject layoutsButton;
    public GameObject layoutsCloseButton;
    public GameObject m_layoutsWin;
    public UIGrid m_layoutsGrid;
    public GameObject m_layoutSlot;

    public GameObject layoutsTabContainer;
    public GameObject homeTab;
    public GameObject homeTabActive;
    public GameObject worldWarTab;
    public GameObject worldWarTabActive;

    public GameObject homeTabBack;
    public GameObject worldWarTabBack;
    public UILabel homeTabLabel;
    public UILabel worldWarTabLabel;
    public UILabel homeActiveLabel;
    public UILabel helptextLabel;
    /// <summary>
    /// Copied from the home tab label in Init before any recoloring, so the unselected color is the
    /// one the prefab sets.
    /// </summary>
    Color32 tabLabelUnEnableColor;
    Color32 tabLabelEnableColor = new Color32(150, 076, 026, 211);

    public GameObject editButton;
    public UILabel editButtonLabel;
    public GameObject copyButton;
    UIButton copyButtonUI;
    public UILabel copyButtonLabel;
    public GameObject cancelCopyButton;
    public UILabel cancelCopyButtonLabel;
    public GameObject activateButton;
    UIButton activateButtonUI;
    public UILabel activateButtonLabel;

    public Color32 titleSelectColor;
    public Color32 titleUnselectColor;

    /// <summary>
    /// Selected is the layout being viewed or edited, and active is the layout the game uses
    /// outside the editor. The home tab and the war tab each keep their own pair.
    /// </summary>
    int m_selectedSlotIndex;
    int m_activeSlotIndex;

    int m_selectedWarSlotIndex;
    int m_activeWarSlotIndex;

    /// <summary>
    /// Set by every pick-up, move or placement and cleared by Reset and ResetMap. HasModifiedMap
    /// reads it.
    /// </summary>
    bool m_hasModfifiedMap;
    /// <summary>
    /// Tells which tab's layouts the window works on. In copy mode a tab click changes only the tab
    /// shown and leaves this flag alone, so the flag keeps naming the source tab until
    /// ExitCancelMode syncs it again.
    /// </summary>
    public bool m_isWorldWarTab;
    /// <summary>
    /// In copy mode a click on a layout slot copies the selected layout onto it instead of
    /// selecting it.
    /// </summary>
    bool m_isCopyMode;
    /// <summary>
    /// Set when the editor was opened from the world war window, so that OnCloseClick reopens that
    /// window.
    /// </summary>
    bool m_fromWorldWar;
    /// <summary>
    /// Static, so the render textures are created once and shared by every instance. There is one
    /// per slot index, and both tabs draw into the same textures.
    /// </summary>
    static RenderTexture[] ThumbnailTextures;

    Dictionary<TagEnum, Dictionary<int, List<EntityController>>> m_draggablesByType;
    List<EntityController> m_draggables;

    /// <summary>
    /// The entity currently being dragged. OnObjectMove sets it and OnValidPlacement clears it.
    /// GetSaveObject leaves it out of the positions and lists it as still to be placed.
    /// </summary>
    EntityController m_objectBeingMoved;
    bool m_objectBeingMovedInValidLocation;

    /// <summary>
    /// The slot controller and entity that OnClick picked for the placement in progress. Both are
    /// cleared when that placement ends, whether it succeeds or not.
    /// </summary>
    MapEditorSlotController m_currentSlotController;
    EntityController m_currentObjectToPlace;

    /// <summary>
    /// In drag placement mode several copies of a drag_placeable entity are laid down in one
    /// gesture. m_draggableObject is a separate entity built only to drive that gesture.
    /// </summary>
    bool m_dragPlacementMode = false;
    EntityController m_draggableObject;

    /// <summary>
    /// Toggled by OnEraseModeClick. While it is on, clicking an object on the map sends it to
    /// inventory instead of selecting it.
    /// </summary>
    bool m_eraseMode;


    /// <summary>
    /// One-time setup. It hides the two prefabs, caches the buttons, localizes the labels, creates
    /// the shared thumbnails, registers the button handlers and builds the layout slots. The tab
    /// flag and the selected and active indices must be set before the CreateLayoutSlot loop,
    /// because each slot reads them for its title, highlight and active marker.
    /// </summary>
    public void Init()
    {
        // Read before TabLabelChangeColor recolors the label further down, so it still holds the
        // prefab color.
        tabLabelUnEnableColor = homeTabLabel.color;
        // move slot prefab
        Util.Parent(editorSlot, gameObject);
        // The slot prefab stays as a hidden child and is only cloned, by
        // AddNewSlotControllerLevelType here and by CreateLayoutSlot for the layout prefab.
        NGUITools.SetActive(editorSlot, false);
        // move layout slot prefab
        Util.Parent(m_layoutSlot, gameObject);
        m_layoutSlot.SetActive(false);

        slotDataList = new List<MapEditorSlotData>();
        // Cache buttons

        copyButtonUI = copyButton.GetComponent<UIButton>();
        activateButtonUI = activateButton.GetComponent<UIButton>();


        // instantiate class variables
        m_slotControllers = new List<MapEditorSlotController>();
        m_objectOriginalLocations = new List<Vector3>();
        m_objectsLeftToPlace = new HashSet<EntityController>();
        m_thingsThatWereMoved = new HashSet<EntityController>();
        m_initialPositions = new Dictionary<EntityController, Vector3>();

        m_objectBeingMovedInValidLocation = true;


        // Text translation
        cancelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_cancel");
        layoutsWinTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_win_title");
        saveLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_save");
        eraseButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_erase");
        pickUpAll.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_pick_up");
        title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_erase_title");
        layoutLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout");
        homeTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_tab_regular_tab");
        worldWarTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_tab_world_war_tab");
        homeActiveLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_active_indicator");
        editButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_edit");
        copyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_copy");
        activateButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_activate");
        cancelCopyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel");

        // back editor mode
        NGUITools.SetActive(titleLabel, false);

        // Example: if numLayouts is 3 and numWorldWarLayouts is 2, three 256x256 textures are
        // created. War layout 0 and home layout 0 draw into the same texture.
        if (ThumbnailTextures == null)
        {
            var numberOfLayouts = System.Math.Max(GlobalVars.numLayouts, GlobalVars.numWorldWarLayouts);
            ThumbnailTextures = new RenderTexture[numberOfLayouts];
            for (var i = 0; i < numberOfLayouts; i++)
            {
                ThumbnailTextures[i] = new RenderTexture(256, 256, 24, RenderTextureFormat.ARGB32);
            }
        }

        // These are the tags that AddAllToMapEditorList, GetSaveObject and RemoveAllObjects scan.
        // An entity also needs the moveable tag to be handled.
        HashSet<TagEnum> listOfMoveableTags = new HashSet<TagEnum>
        {
            TagEnum.shipment,
            TagEnum.blessing,
            TagEnum.drag_placeable,
            TagEnum.gate_base,
            TagEnum.building,
            TagEnum.goody_hut,
            TagEnum.gatherable,
            TagEnum.trap
        };

        m_listOfMoveableTags = listOfMoveableTags;

        m_hasModfifiedMap = false;

        RegistClickEventOfEditorBtn();

        // The tab backgrounds are shown only when world war is enabled, and the home tab starts as
        // the active one.
        homeTabBack.SetActive(GlobalVars.worldWarEnabled);
        worldWarTabBack.SetActive(GlobalVars.worldWarEnabled);
        homeTabActive.SetActive(true);
        TabLabelChangeColor(Tab.home);

        RegistClickEventOfTabBtn();
        m_isWorldWarTab = false;
        m_fromWorldWar = false;

        // Selected and active both start at the player's active layout, so the matching slot is
        // created highlighted and marked active.
        m_selectedSlotIndex = Main.GetInstance().pm.GetActiveBaseLayout();
        m_activeSlotIndex = Main.GetInstance().pm.GetActiveBaseLayout();

        m_selectedWarSlotIndex = Main.GetInstance().pm.GetActiveWarBaseLayout();
        m_activeWarSlotIndex = Main.GetInstance().pm.GetActiveWarBaseLayout();

        m_Highlights = new List<GameObject>();
        m_TitleLabel = new List<UILabel>();
        m_Active = new List<GameObject>();
        m_InvalidBuildingSprites = new List<GameObject>();
        m_LayoutThumbnails = new List<GameObject>();
        m_EmptyLabels = new List<GameObject>();

        // Slots are built for the larger of the two counts, so both tabs share one set of slot
        // objects. CheckForInvalidBuildingLayouts and UpdateAllThumbnails loop only up to the
        // count of the tab being shown.
        var numberOfLayoutsToCreate = System.Math.Max(GlobalVars.numLayouts, GlobalVars.numWorldWarLayouts);

        for (var i = 0; i < numberOfLayoutsToCreate; ++i)
        {
            CreateLayoutSlot(i);
        }
        // Asks the grid to lay out the new children on its next update.
        m_layoutsGrid.repositionNow = true;
        RegistClickEvent();
    }

    /// <summary>
    /// Wires the buttons of the layouts screen. The edit, copy and activate handlers do nothing
    /// when RailsMgr disallows map editor actions, and cancel-copy always runs.
    /// </summary>
    void RegistClickEvent()
    {
        UIEventListener.Get(editButton).onClick += delegate
        {
            if (!RailsMgr.Instance.ShouldAllowMapEditorAction())
            {
                return;
            }

            // Switches to the editing screen. ResetMap then loads the selected layout of the
            // current tab into the world and moves entities with no valid spot into inventory.
            m_layoutsWin.SetActive(false);
            backWin.SetActive(true);
            inventoryWindow.SetActive(true);

            ResetMap();

            Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
            Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
            
            // Rails
            if (m_isWorldWarTab
                && RailsMgr.Instance.RailId == null
                && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_ROAD_NETWORK_HEALTH_BONUS) < 1)
            {
                // Runs at most once per player on the war tab, because the stat checked below 1 is
                // raised to 1 and saved right away.
                RailsMgr.Instance.Go("road_network_health_bonus", true);
                Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_ROAD_NETWORK_HEALTH_BONUS, 1);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_ROAD_NETWORK_HEALTH_BONUS,
                            1, BgAnalysis.GETRESON.NONE);
                Main.GetInstance().SavePlayerModel();
            }
            //  End Rails
        };

        UIEventListener.Get(copyButton).onClick += delegate
        {
            if (!RailsMgr.Instance.ShouldAllowMapEditorAction())
            {
                return;
            }

            EnterCancelMode();
        };

        UIEventListener.Get(cancelCopyButton).onClick += delegate
        {
            ExitCancelMode();
        };

        UIEventListener.Get(activateButton).onClick += delegate
        {
            if (!RailsMgr.Instance.ShouldAllowMapEditorAction())
            {
                return;
            }

            if (m_isWorldWarTab)
            {
                GlobalVars.useWorldWarLayout = true;
                // A layout becomes active only if its invalid marker is hidden. Otherwise a
                // message is shown and the previous active index is kept.
                if (!m_InvalidBuildingSprites[m_selectedWarSlotIndex].activeSelf)
                {
                    m_activeWarSlotIndex = m_selectedWarSlotIndex;

                    foreach (GameObject activeObject in m_Active)
                    {
                        activeObject.SetActive(false);
                    }
                    m_Active[m_activeWarSlotIndex].SetActive(true);
                }
                else
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_not_valid"));
                }
                // The active index is written with the true flag and saved. The selected index is
                // then loaded again with the false flag, so the world keeps showing the layout the
                // player is looking at.
                Main.GetInstance().pm.SetActiveBaseLayout(m_activeWarSlotIndex, true);
                GlobalVars.inMapEditorMode = false; // prevents the layout confirmation UI popup
                Main.GetInstance().SavePlayerModel();
                GlobalVars.inMapEditorMode = true;
                Main.GetInstance().pm.SetActiveBaseLayout(m_selectedWarSlotIndex, false);
            }
            else
            {
                GlobalVars.useWorldWarLayout = false;
                if (!m_InvalidBuildingSprites[m_selectedSlotIndex].activeSelf)
                {
                    m_activeSlotIndex = m_selectedSlotIndex;

                    foreach (GameObject activeObject in m_Active)
                    {
                        activeObject.SetActive(false);
                    }
                    m_Active[m_activeSlotIndex].SetActive(true);
                }
                else
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_not_valid"));
                }
                Main.GetInstance().pm.SetActiveBaseLayout(m_activeSlotIndex, true);
                GlobalVars.inMapEditorMode = false; // prevents the layout confirmation UI popup
                Main.GetInstance().SavePlayerModel();
                GlobalVars.inMapEditorMode = true;
                Main.GetInstance().pm.SetActiveBaseLayout(m_selectedSlotIndex, false);
            }
        };
    }

    /// <summary>
    /// Wires the buttons of the editing screen (cancel, save, layouts and close) and the close
    /// button of the layouts screen.
    /// </summary>
    void RegistClickEventOfEditorBtn()
    {
        UIEventListener.Get(cancelButton).onClick += delegate
        {
            if (RailsMgr.Instance.ShouldCloseMapEditorWindow())
            {
                // Cancel asks for confirmation first. On yes, ResetMovedBuildings undoes every
                // edit, the view returns to the layouts screen, and the thumbnail, inventory
                // slots, validity markers and buttons are refreshed. The rails check is repeated
                // inside the callback because the popup is answered later.
                WinMgr.GetInstance().ShowOkCancelPopup(
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_popup_title"),
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_popup_body"),
                // add buildings back
                    delegate
                    {
                        if (!RailsMgr.Instance.ShouldCloseMapEditorWindow())
                        {
                            return;
                        }
                        ResetMovedBuildings();
                        m_layoutsWin.SetActive(true);
                        backWin.SetActive(false);
                        inventoryWindow.SetActive(false);
                        var index = m_isWorldWarTab ? m_selectedWarSlotIndex : m_selectedSlotIndex;
                        UpdateThumbnail(index);
                        ClearSlots();
                        CheckForInvalidBuildingLayouts();
                        UpdateLayoutWinButtons();
                    },
                    delegate { });
            }
        };
        // OnSaveClick does its own rails check, and the switch back to the layouts screen runs
        // only when the same check passes here too.
        UIEventListener.Get(saveButton).onClick += delegate (GameObject go)
        {
            OnSaveClick();
            if (RailsMgr.Instance.ShouldCloseMapEditorWindow())
            {
                m_layoutsWin.SetActive(true);
                backWin.SetActive(false);
                inventoryWindow.SetActive(false);

                // update the thumbnail and remove all the data added to scroller
                // note that this function is only accessible from an active layout
                var index = m_isWorldWarTab ? m_selectedWarSlotIndex : m_selectedSlotIndex;
                UpdateThumbnail(index);
                ClearSlots();

                CheckForInvalidBuildingLayouts();
                UpdateLayoutWinButtons();
                DisplaySaveMessage(index);
            }
        };

        // Renders the current world into the selected slot's thumbnail before showing the layouts
        // screen. It neither saves nor resets the edits.
        UIEventListener.Get(layoutsButton).onClick += delegate
        {
            UpdateThumbnail(m_isWorldWarTab ? m_selectedWarSlotIndex : m_selectedSlotIndex);
            m_layoutsWin.SetActive(true);
            backWin.SetActive(false);
            inventoryWindow.SetActive(false);
        };
        // Closing the layouts screen leaves the editor through OnCloseClick, which calls Cancel.
        UIEventListener.Get(layoutsCloseButton).onClick += delegate (GameObject go)
        {
            if (RailsMgr.Instance.ShouldAllowMapEditorAction())
            {
                OnCloseClick();
            }
        };
    }

    /// <summary>
    /// Removes the per-layout names stored in PlayerPrefs for both tabs. The keys are the prefix
    /// plus the index, for example MapHomeName0 and MapWorldName0, which are the same keys
    /// UpdateAllUI reads for the title.
    /// </summary>
    public void DeleteLayoutName()
    {
        var maxNum = System.Math.Max(GlobalVars.numLayouts, GlobalVars.numWorldWarLayouts);
        var recentName = string.Empty;
        for (int i = 0; i < maxNum; i++)
        {
            recentName = "MapWorldName" + i;
            if (PlayerPrefs.HasKey(recentName))
            {
                PlayerPrefs.DeleteKey(recentName);
            }
            recentName = "MapHomeName" + i;
            if (PlayerPrefs.HasKey(recentName))
            {
                PlayerPrefs.DeleteKey(recentName);
            }
        }
    }

    /// <summary>
    /// Wires the two tab buttons. Each click clears and recomputes the markers, thumbnails and
    /// buttons of the shared slots for the tab chosen.
    /// </summary>
    void RegistClickEventOfTabBtn()
    {
        UIEventListener.Get(homeTab).onClick += delegate (GameObject go)
        {
            // When a war layout is the copy source, the home tab cannot be opened and a message is
            // shown instead.
            if (m_isCopyMode && m_isWorldWarTab)
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_invalid_war_copy"));
            }
            else
            {
                homeTabActive.SetActive(true);
                worldWarTabActive.SetActive(false);
                TabLabelChangeColor(Tab.home);
                // In copy mode m_isWorldWarTab keeps naming the source tab, and the tab shown,
                // read through homeTabActive, is the copy target.
                if (!m_isCopyMode)
                {
                    m_isWorldWarTab = false;
                }
                layoutsWinTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_win_title"), Main.GetInstance().pm.GetActiveBaseLayout() + 1);

                // Clears every marker first, because the slots are shared with the other tab. Then
                // thumbnails, invalid and empty markers, and buttons are rebuilt for home layouts.
                UpdateUI();
                UpdateAllThumbnails(false);
                CheckForInvalidBuildingLayouts(false);
                UpdateLayoutWinButtons(false);

                for (int i = 0; i < slotDataList.Count; ++i)
                {
                    slotDataList[i].UpdateName(i, m_TitleLabel[i], false);
                    // Every slot is given the invalid state of the active slot, not its own.
                    slotDataList[i].UpdateHighLight(m_activeSlotIndex,
                        m_selectedSlotIndex, m_Highlights[i], m_Active[i], m_TitleLabel[i], m_InvalidBuildingSprites[m_activeSlotIndex].activeSelf, false);
                }
            }
        };

        UIEventListener.Get(worldWarTab).onClick += delegate (GameObject go)
        {
            // The war tab opens only when a command_post entity exists. Otherwise a locked message
            // is shown.
            if (Main.GetInstance().tagQuery.GetOne(TagEnum.command_post) != null)
            {
                worldWarTabActive.SetActive(true);
                homeTabActive.SetActive(false);
                TabLabelChangeColor(Tab.worldWar);
                if (!m_isCopyMode)
                {
                    m_isWorldWarTab = true;
                }
                layoutsWinTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_win_title"), Main.GetInstance().pm.GetActiveBaseLayout() + 1);

                UpdateUI();
                UpdateAllThumbnails(true);
                CheckForInvalidBuildingLayouts(true);
                UpdateLayoutWinButtons(true);

                for (int i = 0; i < slotDataList.Count; ++i)
                {
                    slotDataList[i].UpdateName(i, m_TitleLabel[i], true);
                    slotDataList[i].UpdateHighLight(m_activeWarSlotIndex,
                        m_selectedWarSlotIndex, m_Highlights[i], m_Active[i], m_TitleLabel[i], m_InvalidBuildingSprites[m_activeWarSlotIndex].activeSelf, true);
                }
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_war_layout_locked"));
            }
        };
    }
    /// <summary>
    /// Clones the layout slot prefab into the grid, records its widgets in the parallel lists at
    /// position index, and hooks up its click. The lambda captures index, so each slot always acts
    /// on its own layout number.
    /// </summary>
    void CreateLayoutSlot(int index)
    {
        var go = NGUITools.AddChild(m_layoutsGrid.gameObject, m_layoutSlot);
        go.SetActive(true);
        NGUITools.SetActive(go, true);

        var titleLabel = go.transform.FindChild("SlotTitleLabel").GetComponent<UILabel>();
        var idLabel = go.transform.FindChild("IDLabel").GetComponent<UILabel>();
        if (m_isWorldWarTab)
        {
            titleLabel.text = GetWarBaseTitle(index);
        }
        else
        {
            titleLabel.text = GetTownTitle(index);
        }
        var requirements = go.AddComponent<MapEditorSlotData>();
        requirements.Init(this, index, titleLabel, false);
        // The number shown is one-based: index 0 shows 1.
        idLabel.text = (index + 1).ToString();
        m_TitleLabel.Add(titleLabel);

        var highlight = go.transform.FindChild("HighlightSprite").gameObject;
        m_Highlights.Add(highlight);
        var active = go.transform.FindChild("ActiveLabel").gameObject;
        m_Active.Add(active);
        var invalidBuilding = go.transform.FindChild("InvalidBuildingSprite").gameObject;
        m_InvalidBuildingSprites.Add(invalidBuilding);
        var thumbnail = go.transform.FindChild("Thumbnail").gameObject;
        // The slot displays the shared static texture, so UpdateThumbnail(index) changes what this
        // slot shows.
        thumbnail.GetComponent<UITexture>().mainTexture = ThumbnailTextures[index];
        m_LayoutThumbnails.Add(thumbnail);
        var emptyLabel = go.transform.FindChild("ActivateLabel").gameObject;
        emptyLabel.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_empty");
        m_EmptyLabels.Add(emptyLabel);

        UIEventListener.Get(go).onClick += delegate (GameObject GO)
        {
            // Normal mode selects the slot for the current tab. Every highlight and title color is
            // reset, and then only this slot is lit.
            if (!m_isCopyMode)
            {
                 if (m_isWorldWarTab)
                {
                    m_selectedWarSlotIndex = index;
                }
                else
                {
                    m_selectedSlotIndex = index;
                }

                foreach (var GO1 in m_Highlights)
                {
                    GO1.SetActive(false);
                }
                foreach (var label in m_TitleLabel)
                {
                    label.color = titleUnselectColor;
                }

                highlight.SetActive(true);
                titleLabel.color = titleSelectColor;

                // Refreshes the activate button and help text for the newly selected layout.
                UpdateLayoutWinButtons();
            }
            else
            {
                // Validity is checked on the source layout, not on the clicked target; the target is
                // a layout of the tab showing.
                var selectedLayoutIsValid = !m_isWorldWarTab ? IsLayoutValid(m_selectedSlotIndex) : IsWarLayoutValid(m_selectedWarSlotIndex);
                // Compares the clicked slot with the active layout of the tab shown, which is the
                // copy target.
                var isActiveIndex = (homeTabActive.activeSelf ? m_activeSlotIndex : m_activeWarSlotIndex) == index;

                // A copy is refused only when the source layout is invalid and the target is the
                // live layout. Copying an invalid layout onto any other slot is allowed.
                if (!selectedLayoutIsValid && isActiveIndex)
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_invalid_copy"));
                    return;
                }
                WinMgr.GetInstance().ShowOkCancelPopup(
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_replace_title"),
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_replace_body"),
                    // `Yes` callback
                    () =>
                    {
                        // Four cases. The source kind comes from m_isWorldWarTab and the target
                        // kind from the tab shown. Example: source war layout 1 while the home tab
                        // is shown calls CopyLayout(1, index, true, false).
                        if (homeTabActive.activeSelf)
                        {
                            if (m_isWorldWarTab)
                            {
                                CopyLayout(m_selectedWarSlotIndex, index, true, false);
                            }
                            else
                            {
                                CopyLayout(m_selectedSlotIndex, index, false, false);
                            }
                        }
                        else
                        {
                            if (m_isWorldWarTab)
                            {
                                CopyLayout(m_selectedWarSlotIndex, index, true, true);
                            }
                            else
                            {
                                CopyLayout(m_selectedSlotIndex, index, false, true);
                            }
                        }
                        // Markers, thumbnails and buttons are refreshed for the target tab.
                        // ExitCancelMode then leaves copy mode and syncs m_isWorldWarTab to the
                        // tab shown.
                        CheckForInvalidBuildingLayouts(!homeTabActive.activeSelf);
                        if (homeTabActive.activeSelf)
                        {
                            UpdateAllThumbnails(false);
                        }
                        else
                        {
                            UpdateAllThumbnails(true);
                        }
                        UpdateLayoutWinButtons(!homeTabActive.activeSelf);
                        ExitCancelMode();
                    },
                    // `No` callback
                    null);
            }
        };

        // Sets the starting look of the slot. The active marker is set here only for home layouts.
        if (m_isWorldWarTab)
        {
            if (index == m_selectedWarSlotIndex)
            {
                highlight.SetActive(true);
                titleLabel.color = titleSelectColor;
            }
            else
            {
                titleLabel.color = titleUnselectColor;
            }
        }
        else
        {
            if (index == m_selectedSlotIndex)
            {
                highlight.SetActive(true);
                titleLabel.color = titleSelectColor;
            }
            else
            {
                titleLabel.color = titleUnselectColor;
            }

            if (index == m_activeSlotIndex)
            {
                active.SetActive(true);
            }
        }

        // Added last, so slotDataList[i] lines up with the widget lists for the same i.
        slotDataList.Add(requirements);
    }

    /// <summary>
    /// Builds the default home layout title. Example: index 2 gives the localized home tab name
    /// followed by " 3".
    /// </summary>
    public string GetTownTitle(int index)
    {
        var num = index + 1;
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_tab_regular_tab") + " " + num;
    }
    /// <summary>
    /// Same as GetTownTitle, using the war tab name.
    /// </summary>
    public string GetWarBaseTitle(int index)
    {
        var num = index + 1;
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_tab_world_war_tab") + " " + num;
    }

    /// <summary>
    /// True while the layouts screen is showing rather than the editing screen.
    /// </summary>
    public bool IsInLayoutSelection()
    {
        return m_layoutsWin.activeSelf;
    }

    /// <summary>
    /// Undoes the registration that OnEnable makes with WinMgr.
    /// </summary>
    void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    /// <summary>
    /// Hides all four per-slot markers on every slot, before a tab switch recomputes them for the
    /// new tab.
    /// </summary>
    void UpdateUI()
    {
        for (int i = 0; i < m_InvalidBuildingSprites.Count; ++i)
        {
            m_InvalidBuildingSprites[i].SetActive(false);
        }
        for (int i = 0; i < m_Highlights.Count; ++i)
        {
            m_Highlights[i].SetActive(false);
        }        
        for (int i = 0; i < m_Active.Count; ++i)
        {
            m_Active[i].SetActive(false);
        }
        for (int i = 0; i < m_EmptyLabels.Count; ++i)
        {
            m_EmptyLabels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Registers the window as open with WinMgr. The action given runs OnCloseClick when rails
    /// allow it.
    /// </summary>
    void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, ()=>
        {
            if (RailsMgr.Instance.ShouldAllowMapEditorAction())
            {
                OnCloseClick();
            }
        });
    }

    /// <summary>
    /// Toggles erase mode and drops the current selection. Entering shows titleLabel and plays the
    /// tween forward, and leaving hides it and plays the tween back.
    /// </summary>
    public void OnEraseModeClick()
    {
        AudioMgr.Play(TagEnum.ui_click);

        m_eraseMode = !m_eraseMode;
        Main.GetInstance().inputHandler.DoUnselect(false);

        if (m_eraseMode)
        {
            NGUITools.SetActive(titleLabel, true);
            checkTween.PlayForward();
        }
        else
        {
            NGUITools.SetActive(titleLabel, false);
            checkTween.PlayReverse();
        }
    }

    /// <summary>
    /// Leaves titleLabel untouched. UpdateAllUI hides it whenever erase mode is off.
    /// </summary>
    void DisableEraseMode()
    {
        if (m_eraseMode)
        {
            m_eraseMode = false;
            checkTween.PlayReverse();
        }
    }

    /// <summary>
    /// Asks for confirmation before picking up everything.
    /// </summary>
    public void OnRemoveAllClick()
    {
        AudioMgr.Play(TagEnum.ui_click);

        WinMgr.GetInstance().ShowOkCancelPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_continue_title"),
                                                Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_reset_body"),
                                                delegate
                                                {
                                                    AddAllToMapEditorList();
                                                },
                                                delegate { });
    }

    /// <summary>
    /// Sends to inventory every entity of each moveable tag that is not already waiting to be
    /// placed. _AddObjectToSlot filters again to moveable, non-caravan entities. The UI and the
    /// no-troops mesh are refreshed once, at the end.
    /// </summary>
    void AddAllToMapEditorList()
    {
        Main.GetInstance().inputHandler.DoUnselect(false);
        Util.HideRoadCircuit();

        foreach (var it in m_listOfMoveableTags)
        {
            foreach (var o in Main.GetInstance().tagQuery.Get(it))
            {
                if (!m_objectsLeftToPlace.Contains(o))
                {
                    _AddObjectToSlot(o);
                }
            }
        }

        m_hasModfifiedMap = true;
        UpdateAllUI();
        scrollView.ResetPosition();
        Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
    }
    /// <summary>
    /// Shorthand that keeps the selection and removes the entity from the world.
    /// </summary>
    public void AddObjectToMapEditorList(EntityController ec)
    {
        AddObjectToMapEditorList(ec, false);
    }
    /// <summary>
    /// removeFromWorld is false when the entity is not on the map, as with entities ResetMap finds
    /// without a valid layout position.
    /// </summary>
    public void AddObjectToMapEditorList(EntityController ec, bool doUnselect, bool removeFromWorld = true)
    {
        if (doUnselect)
        {
            Main.GetInstance().inputHandler.DoUnselect(false);
        }

        _AddObjectToSlot(ec, removeFromWorld);
        UpdateAllUI();
        m_hasModfifiedMap = true;
        Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
    }

    /// <summary>
    /// Moves one entity off the map into inventory. It is grouped into the first matching slot or
    /// gets a new slot, hidden, and taken out of the world when its position is valid. Entities
    /// that are not moveable, and caravans, are ignored.
    /// </summary>
    void _AddObjectToSlot(EntityController ec, bool removeFromWorld = true)
    {
        if (ec.HasTag(TagEnum.moveable) && ec.entityId != TagEnum.caravan)
        {
            // On the war tab, non-critical entities are hidden and removed from the world but
            // never get a slot or a place in the set of objects left to place, so they never block
            // saving.
            var addModfiedList = !ec.IsNonCritical();

            // if WWtab disporting non-critcal item, won't add it into modfiedList
            if (!m_isWorldWarTab || (m_isWorldWarTab && addModfiedList))
            {
                MapEditorSlotController slotController;
                // An entity that matches an existing slot raises that slot's count. Otherwise a
                // new slot is created for it.
                if (GetMatchingLevelTypeSlotController(ec, out slotController))
                {
                    slotController.AddEntity(ec);
                    slotController.Refresh();
                }
                else
                {
                    AddNewSlotControllerLevelType(ec);
                }
            }

            if (removeFromWorld && ec.IsPositionValid())
            {
                Main.GetInstance().m_world.RemoveObjectBuilding(ec);
            }
            ec.display.Hide();

            if (!m_isWorldWarTab || (m_isWorldWarTab && addModfiedList))
            {
                m_objectOriginalLocations.Add(ec.isobody.position);
                m_objectsLeftToPlace.Add(ec);
            }

            // When the layout being edited is not the active one, the entity's position in the
            // edited layout is invalidated and marked safe to persist. The global flag, not the
            // tab, decides which pair of indices is compared.
            var ecSlot = GlobalVars.useWorldWarLayout ? m_selectedWarSlotIndex : m_selectedSlotIndex;
            var ecActive = GlobalVars.useWorldWarLayout ? m_activeWarSlotIndex : m_activeSlotIndex;
            if (ecSlot != ecActive)
            {
                ec.InvalidateLayout(ecSlot, GlobalVars.useWorldWarLayout);
                ec.isobody.MarkPositionSafeForPersistence();
            }
        }
    }

    /// <summary>
    /// Creates one inventory slot for the entity's group. The GameObject is named after the display
    /// name, so the alphabetic sort in UpdateAllUI orders the slots by it.
    /// </summary>
    void AddNewSlotControllerLevelType(EntityController ec)
    {
        var go = NGUITools.AddChild(editorSlotContainer.gameObject, editorSlot);
        go.name = ec.GetDisplayName();
        var sc = go.GetComponent<MapEditorSlotController>();
        sc.Init(ec, OnClick);
        NGUITools.SetActive(go, true);
        m_slotControllers.Add(sc);
        UpdateAllUI();
    }

    /// <summary>
    /// Linear search that returns the first slot whose IsEntityMatch accepts the entity. It returns
    /// false and a null slot when there is none, including when the list is empty.
    /// </summary>
    bool GetMatchingLevelTypeSlotController(EntityController ec, out MapEditorSlotController matchingSlotController)
    {
        foreach (var sc in m_slotControllers)
        {
            if (sc.IsEntityMatch(ec))
            {
                matchingSlotController = sc;
                return true;
            }
        }
        matchingSlotController = null;

        return false;
    }

    /// <summary>
    /// Builds the snapshot that ResumeMapEditing reads back. It holds the positions of visible
    /// moveable entities, the ids of entities in inventory plus the one being dragged, and the
    /// layout index and kind of the current tab.
    /// </summary>
    public MapEditorData GetSaveObject()
    {
        var oldWorldWarFlag = GlobalVars.useWorldWarLayout;
        // useWorldWarLayout is aligned with the tab while positions are read, and then given back
        // the value it held before.
        GlobalVars.useWorldWarLayout = m_isWorldWarTab;

        var entityPositions = new List<EntityPosition>();
        foreach (var t in m_listOfMoveableTags)
        {
            SaveByTag(t, entityPositions);
        }

        GlobalVars.useWorldWarLayout = oldWorldWarFlag;

        var entitiesToBePlaced = new List<int>();

        foreach (var ec in m_objectsLeftToPlace)
        {
            entitiesToBePlaced.Add(ec.uniqueId);
        }

        // The entity being dragged has no settled spot, so it is saved as still to be placed.
        // SaveByTag leaves it out of the positions.
        if (m_objectBeingMoved != null)
        {
            entitiesToBePlaced.Add(m_objectBeingMoved.uniqueId);
        }

        var save = new MapEditorData
        {
            entitiesToBePlaced = entitiesToBePlaced,
            entityPositions = entityPositions,
            layoutIndex = m_isWorldWarTab ? m_selectedWarSlotIndex : m_selectedSlotIndex,
            isWorldWar = m_isWorldWarTab
        };

        return save;
    }

    /// <summary>
    /// Hidden entities are the ones sitting in inventory, so only entities shown on the map give a
    /// position.
    /// </summary>
    void SaveByTag(TagEnum tag, List<EntityPosition> entityPositions)
    {
        foreach (var ec in Main.GetInstance().tagQuery.Get(tag))
        {
            if (!ec.display.IsHidden() && ec != m_objectBeingMoved && ec.HasTag(TagEnum.moveable))
            {
                entityPositions.Add(EntityPosition.Create(ec));
            }
        }
    }

    /// <summary>
    /// Called while an entity is dragged. An invalid spot turns save off through
    /// UpdateSaveButtonState when the selected layout is the active one.
    /// </summary>
    public void OnObjectMove(EntityController ec, bool validLocation)
    {
        m_objectBeingMoved = ec;
        m_objectBeingMovedInValidLocation = validLocation;

        UpdateSaveButtonState();
        this.m_hasModfifiedMap = true;
    }

    /// <summary>
    /// Handles a drop on an invalid spot. In drag mode the drag is simply ended. Otherwise, when
    /// the dropped entity is the one just taken from a slot, it goes back into inventory. In every
    /// case the held object counts as valid again and the UI is refreshed.
    /// </summary>
    public void OnInvalidPlacement(EntityController ec)
    {
        if (m_dragPlacementMode)
        {
            // force exit the DPM
            m_draggableObject.ExitDraggablePlacementMode();
        }
        else if (m_currentObjectToPlace == ec)
        {
            AddObjectToMapEditorList(ec , false, true);

            if (m_objectsLeftToPlace.Contains(ec))
            {
                if (ec.IsPositionValid())
                {
                    ec.display.Hide();
                    Main.GetInstance().m_world.RemoveObjectBuilding(ec);
                }
            }
            m_currentSlotController = null;
            m_currentObjectToPlace = null;
        }

        m_hasModfifiedMap = true;
        m_objectBeingMovedInValidLocation = true;
        UpdateAllUI();
    }

    /// <summary>
    /// Handles a drop on a valid spot outside drag mode. The entity, or its whole expanded
    /// selection, is committed to the world. The held entity and the placement state are cleared.
    /// </summary>
    public void OnValidPlacement(EntityController ec, Vector3 previousPosition)
    {
        if (!m_dragPlacementMode)
        {
            HashSet<EntityController> objectsToProcess;

            // If the object is part of an expanded selection, then we need to process all the objects in the
            // expanded selection. This allows us to have collision checks for the whole group of objects
            // but still put them down individually.
            if (ec.IsSelectionExpanded())
            {
                objectsToProcess = ec.GetExpandedSelection();
            }
            else
            {
                objectsToProcess = new HashSet<EntityController> { ec };
            }

            // Each object is added to the world and to the moved set, then its walls or roads are
            // redrawn and its troop formation is rebuilt.
            foreach (var obj in objectsToProcess)
            {
                FinalizeObjectPlacement(obj);
                UpdateWallsAndRoads(obj);
                obj.RebuildTroopFormation();
            }

            m_currentSlotController = null;
            m_currentObjectToPlace = null;
        }
        m_objectBeingMovedInValidLocation = true;
        UpdateAllUI();
        m_objectBeingMoved = null;
        m_hasModfifiedMap = true;
    }

    /// <summary>
    /// Marks the entity as moved for OnSaveClick and adds it to the world grid.
    /// </summary>
    void FinalizeObjectPlacement(EntityController ec)
    {
        m_thingsThatWereMoved.Add(ec);
        Main.GetInstance().GetWorld().AddObjectBuilding(ec);
    }

    /// <summary>
    /// When a wall is placed, every wall moved this session is redrawn, and the same goes for
    /// roads. Any other object redraws only itself.
    /// </summary>
    void UpdateWallsAndRoads(EntityController modifiedObj)
    {
        foreach (var ec in m_thingsThatWereMoved)
        {
            if (modifiedObj.HasTag(TagEnum.wall))
            {
                if (ec.HasTag(TagEnum.wall))
                {
                    ec.ForcedUpdateDisplay();
                }
            }
            else if (modifiedObj.HasTag(TagEnum.road))
            {
                if (ec.HasTag(TagEnum.road))
                {
                    ec.ForcedUpdateDisplay();
                }
            }
        }
        modifiedObj.ForcedUpdateDisplay();
    }

    /// <summary>
    /// Commits the session. inMapEditorMode is off while UpdateEntity pushes every moved and
    /// unplaced entity, and is turned back on afterwards. Building counts are checked, and
    /// repaired, only when the global flags ask for it. The moved set is cleared, and the set of
    /// objects left to place is kept.
    /// </summary>
    public void OnSaveClick()
    {
        if (RailsMgr.Instance.ShouldCloseMapEditorWindow())
        {
            AudioMgr.Play(TagEnum.ui_click);
            Main.GetInstance().inputHandler.DoUnselect(false);

            GlobalVars.inMapEditorMode = false;

            foreach (var ec in m_thingsThatWereMoved)
            {
                Main.GetInstance().UpdateEntity(ec);
            }

            foreach (var ec in m_objectsLeftToPlace)
            {
                Main.GetInstance().UpdateEntity(ec);
            }

            if (GlobalVars.validate_building_counts)
            {
                Dictionary<TagEnum, int> buildingCounts;
                var countsValid = Util.ValidateBuildingCounts(out buildingCounts);
                if (GlobalVars.repair_building_counts && !countsValid)
                {
                    Util.RepairBuildingCounts(buildingCounts);
                }
            }

            m_thingsThatWereMoved.Clear();
            GlobalVars.inMapEditorMode = true;
        }
    }

    /// <summary>
    /// Leaves the editor. Cancel restores the world to the active layouts, and the HUD is then set
    /// up for normal play.
    /// </summary>
    public void OnCloseClick()
    {
        AudioMgr.Play(TagEnum.ui_click);

        // Cancel deactivates this window, which also triggers OnDisable.
        Cancel();
        GlobalVars.inMapEditorMode = false;
        // hudWin gets destroyed on mapEditor entry/exit, this acts like an additional activity exit
        WinMgr.GetInstance().hudWin.PrepareUIForDefaultPlay();

        if (m_fromWorldWar)
        {
            WinMgr.GetInstance().ShowWorldWarInstant();
        }
    }

    /// <summary>
    /// In erase mode a click sends the object to inventory. Otherwise it replaces the current
    /// selection.
    /// </summary>
    public void OnObjectClick(EntityController ec)
    {
        if (m_eraseMode)
        {
            AddObjectToMapEditorList(ec);
        }
        else
        {
            Main.GetInstance().inputHandler.DoUnselect(false);
            Main.GetInstance().inputHandler.DoSelect(ec, false);
        }
        UpdateAllUI();
    }

    /// <summary>
    /// Handles a click on an inventory slot. It ends any drag placement, takes the first entity of
    /// the slot, and either starts a drag placement or puts that single entity in hand near the
    /// camera.
    /// </summary>
    void OnClick(MapEditorSlotController slot)
    {
        DisableEraseMode();
        Main.GetInstance().inputHandler.DoUnselect(false);

        if (m_dragPlacementMode)
        {
            m_dragPlacementMode = false;
            m_draggableObject.ExitDraggablePlacementMode();
        }

        m_currentSlotController = slot;

        MapEditorSlotController notUsed;

        // The placement in progress is remembered so that OnInvalidPlacement can send this entity
        // back to inventory.
        var ec = m_currentObjectToPlace = slot.GetFirstEntity();

        // quantity here should include the one you're holding
        var quantity = 0;
        // The matching slot is found again from the first entity. Its quantity counts the whole
        // group, including the entity about to be taken.
        if (GetMatchingLevelTypeSlotController(ec, out notUsed))
        {
            quantity = notUsed.GetQuantity();
        }

        var dragAndSellLimit = 1; // Quantity must be more than this many, or will act like normal
        // Example: three matching drag_placeable walls give quantity 3, which is more than 1, so
        // drag mode starts. A single one is placed like any other entity.
        if (ec.HasTag(TagEnum.drag_placeable) && quantity > dragAndSellLimit)
        {
            SetupDragPlaceableObject(ec);
        }
        else
        {
            // The entity is shown, set on a free spot near the camera, and removed from its slot
            // and from the set left to place. It is then selected and moved, so the player holds
            // it and the placement callbacks take over.
            ec.ForcedUpdateDisplay();
            ec.display.Show();

            Vector3 pos;
            Util.FindCanPlaceSpot(ec, out pos, Util.GetCameraIsoPosition());

            ec.SetPosition(pos);

            RemoveEntityFromSlotController(slot, ec);
            if (m_objectsLeftToPlace.Contains(ec))
            {
                m_objectsLeftToPlace.Remove(ec);
            }

            Main.GetInstance().inputHandler.DoSelect(ec, false);
            Main.GetInstance().inputHandler.DoMove(pos, false, false);
        }
    }

    /// <summary>
    /// Leaves the editor and rebuilds the world from the active layouts of both kinds. It removes
    /// every entity with a valid position, sets both active layouts and saves, then shows, builds
    /// and refreshes each entity with a valid position, and restores the hidden troops, overlays
    /// and HUD.
    /// </summary>
    public void Cancel()
    {
        GlobalVars.inMapEditorMode = false;

        gameObject.SetActive(false);

        Main.GetInstance().GameInput.SetMoveHappened(false);
        Main.GetInstance().GameInput.DoUnselect(false);

        ActionWinController.GetInstance().SetOnMove(false);
        Main.GetInstance().GetWorld().Reset();

        Util.HideRoadCircuit();

        if (m_dragPlacementMode)
        {
            m_dragPlacementMode = false;
            m_draggableObject.ExitDraggablePlacementMode();
        }

        // An entity with inconsistent layout data is synced instead of removed.
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (!ec.IsValidMultiLayout())
            {
                ec.SyncLayouts();
            }
            // only putback in valid position
            else if (ec.IsPositionValid())
            {
                Main.GetInstance().GetWorld().RemoveObjectBuilding(ec);
            }
        }

        // The war layout is set first and the home layout last, leaving useWorldWarLayout false
        // and the home layout loaded for normal play.
        GlobalVars.useWorldWarLayout = true;
        Main.GetInstance().pm.SetActiveBaseLayout(m_activeWarSlotIndex, false);
        GlobalVars.useWorldWarLayout = false;
        Main.GetInstance().pm.SetActiveBaseLayout(m_activeSlotIndex, false);
        Main.GetInstance().SavePlayerModel();

        // Each entity with a valid position in the active layout is shown and put through start
        // and complete building, so it is back in the world grid.
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsPositionValid())
            {
                ec.UpdateActiveLayout();
                ec.display.Show();
                Main.GetInstance().GetWorld().StartObjectBuilding(ec);
                Main.GetInstance().GetWorld().CompleteObjectBuilding(ec);
                ec.isobody.MarkPositionSafeForPersistence();
                ec.UpdateDisplay();
                ec.UpdateSecondaryDisplay();
            }
        }

        var townHall = Util.GetCurrentWorldTownHall();
        townHall.CheckTownHallConnections(false);

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
        {
            ec.HideOuterLayer();
        }

        // update troop camping
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.troop_camp))
        {
            if (ec.IsPositionValid())
            {
                ec.OnMoveComplete(true, true, true, true, TroopCampHelper.MethodToFormation.MOVE);
            }
        }

        ShowAllTheThings();
        Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Hide();
    }

    /// <summary>
    /// Clears the edit session state without touching the world, and is called when the editor
    /// starts. Unlike ResetMap, it keeps m_initialPositions and does not exit drag placement on the
    /// draggable object.
    /// </summary>
    void Reset()
    {
        foreach (var sc in m_slotControllers)
        {
            NGUITools.Destroy(sc.gameObject);
        }

        m_currentObjectToPlace = null;
        m_currentSlotController = null;

        m_slotControllers.Clear();
        m_objectOriginalLocations.Clear();
        m_objectsLeftToPlace.Clear();
        m_thingsThatWereMoved.Clear();
        m_draggableObject = null;
        m_dragPlacementMode = false;

        DisableEraseMode();

        m_objectBeingMovedInValidLocation = true;
        m_hasModfifiedMap = false;
        UpdateSaveButtonState();
    }

    /// <summary>
    /// Loads the selected layout of the current tab into the world. The session and world are
    /// cleared, the layout is set, and every entity is placed, sent to inventory or skipped. With
    /// skipPlacement true, as ResumeMapEditing uses it, only the starting positions are recorded.
    /// </summary>
    void ResetMap(bool skipPlacement = false)
    {
        Main.GetInstance().GetWorld().Reset();

        if (m_dragPlacementMode)
        {
            // force exit the DPM
            m_dragPlacementMode = false;
            m_draggableObject.ExitDraggablePlacementMode();
        }

        foreach (var sc in m_slotControllers)
        {
            NGUITools.Destroy(sc.gameObject);
        }

        m_currentObjectToPlace = null;
        m_currentSlotController = null;

        m_slotControllers.Clear();
        m_objectOriginalLocations.Clear();
        m_objectsLeftToPlace.Clear();
        m_thingsThatWereMoved.Clear();
        m_initialPositions.Clear();
        m_draggableObject = null;
        m_dragPlacementMode = false;
        DisableEraseMode();

        m_objectBeingMovedInValidLocation = true;

        m_hasModfifiedMap = false;

        // Clears every entity with a valid position from the world grid before the layout changes.
        // Entities with inconsistent data are synced instead.
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (!ec.IsValidMultiLayout())
            {
                ec.SyncLayouts();
            }
            // only putback in valid position
            else if (ec.IsPositionValid())
            {
                Main.GetInstance().GetWorld().RemoveObjectBuilding(ec);
            }
        }

        // The global flag is aligned with the tab here and left that way for the editing session.
        if (m_isWorldWarTab)
        {
            GlobalVars.useWorldWarLayout = true;
            Main.GetInstance().pm.SetActiveBaseLayout(m_selectedWarSlotIndex, false);
        }
        else
        {
            GlobalVars.useWorldWarLayout = false;
            Main.GetInstance().pm.SetActiveBaseLayout(m_selectedSlotIndex, false);
        }

        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            // Recorded for every entity before UpdateActiveLayout runs for it. ResetMovedBuildings
            // restores these positions on cancel.
            m_initialPositions[ec] = ec.isobody.position;

            if (!skipPlacement)
            {
                // Three outcomes. An entity with no valid position goes to inventory without a
                // world removal. A war-tab non-critical entity goes through the inventory path and
                // stays hidden. Any other entity is built in place, except toll collectors.
                if (!ec.UpdateActiveLayout())
                {
                    AddObjectToMapEditorList(ec, false, false);
                }
                else if (m_isWorldWarTab && ec.IsNonCritical())
                {
                    AddObjectToMapEditorList(ec, true, true);
                }
                else if (!ec.HasTag(TagEnum.toll_collector))
                {
                    Main.GetInstance().GetWorld().StartObjectBuilding(ec);
                    Main.GetInstance().GetWorld().CompleteObjectBuilding(ec);
                    ec.UpdateDisplay();
                    ec.UpdateSecondaryDisplay();
                }
                // Skip toll collectors. Their tower posts will handle initializing them.
            }
        }

        // Roads and walls are redrawn only after every entity is placed, so each piece is drawn
        // with all the others present.
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            ec.ForcedUpdateDisplay();
        }

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.wall))
        {
            ec.ForcedUpdateDisplay();
        }

        UpdateAllUI();
    }

    /// <summary>
    /// Moves every entity recorded by ResetMap back to its starting position. It is taken off its
    /// current tile first, re-added and shown when the restored position is valid, and its troop
    /// formation is moved only in that case.
    /// </summary>
    public void ResetMovedBuildings()
    {
        foreach (var it in m_initialPositions)
        {
            var ec = it.Key;

            if (ec.IsPositionValid())
            {
                Main.GetInstance().m_world.RemoveObjectBuildingFromLocation(ec, ec.isobody.position);
            }

            ec.ForcePosition(it.Value);
            ec.OnMoveComplete(true, true, false, false, ec.IsPositionValid() ? TroopCampHelper.MethodToFormation.MOVE : TroopCampHelper.MethodToFormation.NULL);

            if (ec.IsPositionValid())
            {
                Main.GetInstance().GetWorld().AddObjectBuilding(ec);
                ec.display.Show();
                ec.UpdateDisplay();
            }
        }

        // While still editing, troops and other props are hidden again, and building overlays stay
        // visible.
        if (GlobalVars.inMapEditorMode)
        {
            HideAllButOverlays();
        }

        // Roads and walls are redrawn after every entity is back in place.
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            ec.ForcedUpdateDisplay();
        }

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.wall))
        {
            ec.ForcedUpdateDisplay();
        }
    }

    /// <summary>
    /// Rebuilds an edit session from a MapEditorData that GetSaveObject produced. The tab and
    /// layout are restored, every entity is moved to its saved spot or sent to inventory, and the
    /// saved unplaced entities are sent to inventory.
    /// </summary>
    public void ResumeMapEditing(MapEditorData med)
    {
        if (med.isWorldWar)
        {
            m_isWorldWarTab = true;
            m_selectedWarSlotIndex = med.layoutIndex;
        }
        else
        {
            m_isWorldWarTab = false;
            m_selectedSlotIndex = med.layoutIndex;
        }

        // ResetMap(true) loads the layout without placing anything. The loop below does the
        // placing.
        ResetMap(true);

        m_layoutsWin.SetActive(false);
        backWin.SetActive(true);
        inventoryWindow.SetActive(true);

        m_thingsThatWereMoved.Clear();
        RemoveAllObjects();

        // Saved ids that no longer match an entity are skipped.
        var entitiesToPosition = new Dictionary<EntityController, Vector3>();

        foreach (var ep in med.entityPositions)
        {
            var ec = Main.GetInstance().GetObjectByUniqueId(ep.uniqueId);
            if (ec != null)
            {
                entitiesToPosition.Add(ec, new Vector3(ep.x, ep.y, ep.z));
            }
        }

        var expansionList = new List<EntityController>();
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            // 1. remove from map
            if (ec.IsPositionValid())
            {
                Main.GetInstance().GetWorld().RemoveObjectBuilding(ec);
            }

            // 2. make pretty
            if (m_isWorldWarTab && ec.IsNonCritical())
            {
				if (ec.HasTag(TagEnum.debris)) {
					// don't invalidate the position on debris like we do other non-critcal world war items			
				}
				else {
					ec.InvalidateLayout(med.layoutIndex, m_isWorldWarTab);
				}
                ec.UpdateActiveLayout();
            }
            else
            {
                if (entitiesToPosition.ContainsKey(ec))
                {
                    var pos = entitiesToPosition[ec];
                    ec.SetPosition(pos);
                }
                ec.UpdateActiveLayout();

                // An entity whose saved spot is blocked goes to inventory instead of the map.
                // Roads and walls that are placed are kept so they can be redrawn once all
                // entities are placed.
                if (Util.BuildingPlacementAllowed(ec, null))
                {
                    if (ec.entityId == TagEnum.road || ec.entityId == TagEnum.wall)
                    {
                        expansionList.Add(ec);
                    }
                    ec.OnMoveComplete(true, true, true, true, TroopCampHelper.MethodToFormation.MOVE);
                    FinalizeObjectPlacement(ec);
                }
                else
                {
                    AddObjectToMapEditorList(ec);
                }
            }
        }

        // Entities saved as unplaced go back to inventory, except non-critical ones on the war
        // tab.
        foreach (var entityId in med.entitiesToBePlaced)
        {
            var ec = Main.GetInstance().GetObjectByUniqueId(entityId);
            if (ec != null)
            {
                if (!m_isWorldWarTab || !ec.IsNonCritical())
                {
                    AddObjectToMapEditorList(ec);
                }
            }
        }

        Util.WaitSeconds(0.2f, // short delay to allow this to run after map editor is done importing
            delegate
            {
                UpdateAllUI();
                scrollView.ResetPosition();
            });

        foreach (var ec in expansionList)
        {
            ec.ForcedUpdateDisplay();
        }

        HideAllTheThings();
        Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
    }

    /// <summary>
    /// Takes every moveable, non-caravan entity with the tag out of the world grid when its
    /// position is valid. The entity is neither hidden nor added to inventory.
    /// </summary>
    void RemoveByTag(TagEnum tag)
    {
        foreach (var ec in Main.GetInstance().tagQuery.Get(tag))
        {
            if (ec.HasTag(TagEnum.moveable) && ec.entityId != TagEnum.caravan)
            {
                if (ec.IsPositionValid())
                {
                    Main.GetInstance().GetWorld().RemoveObjectBuilding(ec);
                }
            }
        }
    }

    void RemoveAllObjects()
    {
        foreach (var t in m_listOfMoveableTags)
        {
            RemoveByTag(t);
        }
    }

    /// <summary>
    /// Acts on m_currentSlotController, so a placement must be in progress.
    /// </summary>
    void RemoveEntityFromCurrentSlotController(EntityController ec)
    {
        RemoveEntityFromSlotController(m_currentSlotController, ec);
    }

    void RemoveCurrentControllerSlot()
    {
        RemoveSlotController(m_currentSlotController);
    }

    /// <summary>
    /// Removes one entity from a slot. Example: quantity 2 becomes 1 and the slot is refreshed,
    /// while quantity 1 becomes 0 and the slot is destroyed and dropped from the list.
    /// </summary>
    void RemoveEntityFromSlotController(MapEditorSlotController sc, EntityController ec)
    {
        sc.RemoveEntity(ec);

        if (sc.GetQuantity() == 0)
        {
            RemoveSlotController(sc);
        }
        else
        {
            sc.Refresh();
        }

        UpdateAllUI();
    }

    /// <summary>
    /// Destroys the slot's GameObject and forgets the controller. The grid is refreshed right away.
    /// </summary>
    void RemoveSlotController(MapEditorSlotController sc)
    {
        NGUITools.Destroy(sc.gameObject);
        m_slotControllers.Remove(sc);
        UpdateAllUI();
    }

    /// <summary>
    /// Destroys every child of the slot grid and forgets all controllers. The set of objects left
    /// to place is not changed.
    /// </summary>
    void ClearSlots()
    {
        for (int i = editorSlotContainer.transform.childCount - 1; i >= 0; --i)
        {
            NGUITools.Destroy(editorSlotContainer.transform.GetChild(0).gameObject);
        }
        m_slotControllers.Clear();
    }

    void ShowMapEditorUI()
    {
        gameObject.SetActive(true);
    }

    public void HideMapEditorUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters the editor on the layouts screen when CanStart allows it. It closes other UIs, reads
    /// both active layouts, picks the tab, sets inMapEditorMode, clears the session with Reset,
    /// hides troops and props, and renders every thumbnail of the chosen tab.
    /// </summary>
    public void StartMapEditorMode(bool worldWarLayout = false, bool fromWorldWarWin = false)
    {
        if (CanStart())
        {
            WinMgr.GetInstance().CloseUIs();

            m_fromWorldWar = fromWorldWarWin;

            if (EntityController.m_scheduleMapEditorFTUE)
            {
                EntityController.m_scheduleMapEditorFTUE = false;
            }

            // The active indices are read from the player model on each start. The selected
            // indices keep the values they had from the last session or from Init.
            m_activeSlotIndex = Main.GetInstance().pm.GetActiveBaseLayout();
            m_activeWarSlotIndex = Main.GetInstance().pm.GetActiveWarBaseLayout();

            Main.GetInstance().pm.SetMapEditorLayouts();

            if (worldWarLayout)
            {
                worldWarTabActive.SetActive(true);
                homeTabActive.SetActive(false);
                TabLabelChangeColor(Tab.worldWar);
                m_isWorldWarTab = true;
                m_layoutsGrid.gameObject.SetActive(true);
            }
            else
            {
                homeTabActive.SetActive(true);
                worldWarTabActive.SetActive(false);
                TabLabelChangeColor(Tab.home);
                m_isWorldWarTab = false;
                m_layoutsGrid.gameObject.SetActive(true);
            }

            // The global flag follows the tab chosen before Reset and UpdateAllUI read it.
            GlobalVars.useWorldWarLayout = worldWarLayout;
            layoutsWinTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_layout_win_title"), Main.GetInstance().pm.GetActiveBaseLayout() + 1);

            Main.GetInstance().GameInput.DoUnselect(false);

            WinMgr.GetInstance().mapEditorWin.gameObject.SetActive(true);

            GlobalVars.inMapEditorMode = true;

            // Reset runs after inMapEditorMode is set, so the editor starts with empty inventory
            // and no moved entities.
            Reset();

            HideAllTheThings();
            UpdateAllUI();
            CheckForInvalidBuildingLayouts();

            Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
            Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Show();

            m_layoutsWin.SetActive(true);
            backWin.SetActive(false);
            inventoryWindow.SetActive(false);

            cancelCopyButton.SetActive(false);
            editButton.SetActive(true);
            copyButton.SetActive(true);
            activateButton.SetActive(true);
            m_isCopyMode = false;

            UpdateLayoutWinButtons();
            // Thumbnails are rendered last, after the markers are set.
            UpdateAllThumbnails(m_isWorldWarTab);
        }
    }

    /// <summary>
    /// Loads each layout of one kind into the world in turn and renders it into its slot's texture,
    /// then reloads the layout that the flag held on entry. Example: worldWar true with two war
    /// layouts gives DisplayLayout(0, true), render 0, DisplayLayout(1, true), render 1, and then
    /// DisplayLayout(current, old flag).
    /// </summary>
    void UpdateAllThumbnails(bool worldWar)
    {
        var oldWorldWarFlag = GlobalVars.useWorldWarLayout;

        // Picked before the loop changes useWorldWarLayout, so the layout shown on entry can be
        // reloaded afterwards.
        var currentIndex = GlobalVars.useWorldWarLayout ? m_selectedWarSlotIndex : m_selectedSlotIndex;

        var layoutCount = worldWar ? GlobalVars.numWorldWarLayouts : GlobalVars.numLayouts;

        for (int i = 0; i < layoutCount; ++i)
        {
            DisplayLayout(i, worldWar);
            UpdateThumbnail(i);
        }

        DisplayLayout(currentIndex, oldWorldWarFlag);
    }

    /// <summary>
    /// Renders the current world into one slot texture with a temporary orthographic camera that
    /// has a clear background and sees a single culling layer. The camera is centered between the
    /// bounds of valid building positions and destroyed after one render.
    /// </summary>
    void UpdateThumbnail(int index)
    {
        var cameraObject = new GameObject();
        cameraObject.AddComponent<Camera>();
        var thumbnailCamera = cameraObject.GetComponent<Camera>();
        thumbnailCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);
        thumbnailCamera.orthographic = true;
        thumbnailCamera.orthographicSize = 1200f;
        thumbnailCamera.cullingMask = 1 << 18;

        // The bounds start at the origin, so the origin is always inside them. Example: buildings
        // at (10,0,5) and (30,0,20) give min (0,0,0), max (30,0,20) and a center of (15,0,10).
        var min = Vector3.zero;
        var max = Vector3.zero;
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            if (!ec.HasTag(TagEnum.alliance_gate) && !ec.HasTag(TagEnum.leagueDock) && !ec.HasTag(TagEnum.debris) && ec.isobody.IsPositionValid())
            {
                min = Vector3.Min(min, ec.gameObject.transform.position);
                max = Vector3.Max(max, ec.gameObject.transform.position);
            }
        }

        thumbnailCamera.transform.position = (min + max) / 2f;
        thumbnailCamera.targetTexture = ThumbnailTextures[index];
        thumbnailCamera.Render();
        Destroy(cameraObject);
    }

    /// <summary>
    /// Makes a layout current. It sets the global flag and the player model's layout, then applies
    /// the layout to every entity. On a war layout non-critical entities are hidden instead, and
    /// their war position is invalidated except for debris.
    /// </summary>
    void DisplayLayout(int index, bool worldWar)
    {
        GlobalVars.useWorldWarLayout = worldWar;
        Main.GetInstance().pm.SetActiveBaseLayout(index, false);

        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (worldWar && ec.IsNonCritical())
            {
				if (ec.HasTag(TagEnum.debris))
				{
					// don't invalidate the position of debris			
				}
				else {
					ec.InvalidateLayout(index, worldWar);
				}
                ec.display.Hide();
            }
            else
            {
                ec.UpdateActiveLayout();
            }
        }
    }

    /// <summary>
    /// Refreshes the inventory panel and title. The slots are re-sorted alphabetically, the
    /// vertical position is kept across ConstrainWithinPanel so the list does not jump, the panel
    /// shows only when it has slots, and the save button and map title are updated.
    /// </summary>
    void UpdateAllUI()
    {
        editorSlotContainer.sorting = UIGrid.Sorting.Alphabetic;
        editorSlotContainer.Reposition();
        var oldY = editorSlotContainer.transform.position.y;
        editorSlotContainer.ConstrainWithinPanel();
        editorSlotContainer.transform.position = new Vector3(editorSlotContainer.transform.position.x, oldY, 0f);
        if (editorSlotContainer.transform.childCount < 1)
        {
            NGUITools.SetActive(inventoryWindow, false);
        }
        else
        {
            NGUITools.SetActive(inventoryWindow, true);
        }

        // With fewer than 7 slots the scroll view is reset to its start.
        if (editorSlotContainer.transform.childCount < 7)
        {
            scrollView.ResetPosition();
        }
        scrollView.UpdateScrollbars();

        if (!m_eraseMode)
        {
            NGUITools.SetActive(titleLabel, false);
        }

        UpdateSaveButtonState();

        // add town name
        var activeSlotIndex = m_isWorldWarTab ? m_selectedWarSlotIndex : m_selectedSlotIndex;
        // The title is the default layout title unless PlayerPrefs holds a non-empty name for this
        // layout. PlayerPrefs.GetString returns an empty string for a missing key, which keeps the
        // default title.
        if (m_isWorldWarTab)
        {
            mapTitleLabel.text = GetWarBaseTitle(activeSlotIndex);
            if (PlayerPrefs.GetString("MapWorldName" + activeSlotIndex) != string.Empty)
            {
                mapTitleLabel.text = GetEncodeName(PlayerPrefs.GetString("MapWorldName" + activeSlotIndex));
            }
        }
        else
        {
            mapTitleLabel.text = GetTownTitle(activeSlotIndex);
            if (PlayerPrefs.GetString("MapHomeName" + activeSlotIndex) != string.Empty)
            {
                mapTitleLabel.text = GetEncodeName(PlayerPrefs.GetString("MapHomeName" + activeSlotIndex));
            }
        }
    }

    public string GetEncodeName(string name)
    {
        return name;
    }

    /// <summary>
    /// Sets the activate button and help text from the selected layout's invalid marker, so
    /// CheckForInvalidBuildingLayouts must run first. The war index is used when the current tab or
    /// the argument says war.
    /// </summary>
    void UpdateLayoutWinButtons(bool warTab = false)
    {
        var isValid = true;

        var activeLayoutSlot = m_isWorldWarTab || warTab ? m_selectedWarSlotIndex : m_selectedSlotIndex;
        isValid = !m_InvalidBuildingSprites[activeLayoutSlot].activeSelf;

        if (isValid)
        {
            helptextLabel.text = "";
            if (m_isWorldWarTab || warTab)
            {
                // During a world war battle day, war layouts add an extra help line. It is the
                // only text on a valid layout and is appended after the invalid message on an
                // invalid one.
                if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
                {
                    helptextLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_helpwar");
                }
            }
            // A valid layout gets the green sprite for every button state, and an invalid one gets
            // the dead sprite. Only the look and the label change here. The activate handler
            // checks validity again itself.
            activateButtonUI.normalSprite = "ButtonGreen";
            activateButtonUI.hoverSprite = "ButtonGreen";
            activateButtonUI.pressedSprite = "ButtonGreen";
            activateButtonLabel.SetUILableStatus(true);
        }
        else
        {
            helptextLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_helpinvalid");
            if (m_isWorldWarTab || warTab)
            {
                helptextLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_helpwar_invalid");
                if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
                {
                    helptextLabel.text += " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_helpwar");
                }
            }
            activateButtonUI.normalSprite = "ButtonDEAD";
            activateButtonUI.hoverSprite = "ButtonDEAD";
            activateButtonUI.pressedSprite = "ButtonDEAD";
            activateButtonLabel.SetUILableStatus(false);
        }
    }

    /// <summary>
    /// Save is blocked only while the selected layout is also the active one and either an entity
    /// waits in inventory or the held entity is on an invalid spot. An inactive layout can always
    /// be saved. The global flag, not the tab, picks which pair of indices is compared.
    /// </summary>
    void UpdateSaveButtonState()
    {
        var objectValid = true;
        if (GlobalVars.useWorldWarLayout)
        {
            if (m_selectedWarSlotIndex == m_activeWarSlotIndex)
            {
                if (m_objectsLeftToPlace.Count > 0 || !m_objectBeingMovedInValidLocation)
                {
                    objectValid = false;
                }
            }
        }
        else
        {
            if (m_selectedSlotIndex == m_activeSlotIndex)
            {
                if (m_objectsLeftToPlace.Count > 0 || !m_objectBeingMovedInValidLocation)
                {
                    objectValid = false;
                }
            }
        }
        SetSaveState(objectValid);
    }

    /// <summary>
    /// Turning the collider off stops clicks. The UIButton is disabled and enabled again right
    /// after.
    /// </summary>
    public void SetSaveState(bool enabled)
    {
        saveButton.GetComponent<BoxCollider>().enabled = enabled;
        saveLabel.SetUILableStatus(enabled);
        saveButton.GetComponent<UIButton>().enabled = false;
        saveButton.GetComponent<UIButton>().enabled = true;
    }

    /// <summary>
    /// Shows a saved message with the default title of the layout, not a custom name from
    /// PlayerPrefs.
    /// </summary>
    void DisplaySaveMessage(int index)
    {
        var message = string.Empty;
        if (m_isWorldWarTab)
        {
            message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_saved"), GetWarBaseTitle(index));
        }
        else
        {
            message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_saved"), GetTownTitle(index));
        }
        GlobalMessage.Add(message);
    }

    /// <summary>
    /// Reports whether any pick-up, move or placement happened since the last Reset or ResetMap.
    /// </summary>
    public bool HasModifiedMap()
    {
        return m_hasModfifiedMap;
    }

    /// <summary>
    /// Builds a fresh entity of the same type and level as a drag proxy on a free spot near the
    /// camera, allowing up to the slot's quantity of copies. On placement, each proposed copy is
    /// filled by a real entity taken from the current slot. Cancel ends drag mode.
    /// </summary>
    void SetupDragPlaceableObject(EntityController ec)
    {
        m_dragPlacementMode = true;

        m_draggableObject = GameObjectFactory.CreateEntityByConfig(ec.entityId, ec.pm);
        Vector3 spot;
        Util.FindCanPlaceSpot(m_draggableObject, out spot, Util.GetCameraIsoPosition());
        m_draggableObject.SetPosition(spot);
        m_draggableObject.SetLevel(ec.GetLevel());

        m_draggableObject.InitDraggablePlacementMode(m_currentSlotController.GetQuantity(), delegate (DraggablePlacementHelper dph)
                                                                                            {
                                                                                                // onPlacement
                                                                                                var itemsToPlace = new List<EntityController>();
                                                                                                // For each spot the helper proposes, the first
                                                                                                // entity still in the slot is removed from it, moved
                                                                                                // to that spot, marked safe to persist, shown and
                                                                                                // committed.
                                                                                                foreach (var it in dph.GetObjectsToPlace())
                                                                                                {
                                                                                                    var currentSs = m_currentSlotController.GetFirstEntity();
                                                                                                    RemoveEntityFromSlotController(m_currentSlotController, currentSs);
                                                                                                    if (m_objectsLeftToPlace.Contains(currentSs))
                                                                                                    {
                                                                                                        m_objectsLeftToPlace.Remove(currentSs);
                                                                                                    }
                                                                                                    currentSs.ForcePosition(it.isobody.position);
                                                                                                    currentSs.isobody.MarkPositionSafeForPersistence();
                                                                                                    currentSs.display.Show();
                                                                                                    itemsToPlace.Add(currentSs);

                                                                                                    FinalizeObjectPlacement(currentSs);
                                                                                                }
                                                                                                // Roads and walls update their neighbouring tiles,
                                                                                                // and other entities redraw only themselves.
                                                                                                foreach (var it in itemsToPlace)
                                                                                                {
                                                                                                    if (it.entityId == TagEnum.road || it.entityId == TagEnum.wall)
                                                                                                    {
                                                                                                        it.ForceUpdateAdjacentTiles();
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        it.UpdateDisplay();
                                                                                                    }
                                                                                                }
                                                                                                // Drag mode ends here only when no entity is left
                                                                                                // waiting in inventory.
                                                                                                if (m_objectsLeftToPlace.Count == 0)
                                                                                                {
                                                                                                    m_dragPlacementMode = false;
                                                                                                }
                                                                                                UpdateSaveButtonState();
                                                                                            },
                                                                                            delegate (DraggablePlacementHelper dph)
                                                                                            {
                                                                                                // on cancel
                                                                                                m_dragPlacementMode = false;
                                                                                                dph.EndRoadBuffMode();
                                                                                            });
    }

    /// <summary>
    /// The editor can start only when the global switch allows it, the player is at their peaceful
    /// home, and the editor is not already open.
    /// </summary>
    bool CanStart()
    {
        return GlobalVars.AllowMapEditor() && !(!Main.GetInstance().IsAtPeacefulHome() || GlobalVars.inMapEditorMode);
    }

    /// <summary>
    /// Recomputes the invalid and empty markers for every layout of the tab. Entities with
    /// inconsistent layout data are ignored.
    /// </summary>
    void CheckForInvalidBuildingLayouts(bool wraTab = false)
    {
        // All markers are cleared first, because the slots are shared by both tabs.
        foreach (var it in m_InvalidBuildingSprites)
        {
            it.SetActive(false);
        }
        foreach (var it in m_EmptyLabels)
        {
            it.SetActive(false);
        }

        // Loops over the layout count of the tab in use. Example: with three home layouts, a home
        // check covers slots 0 to 2 and leaves any extra slot unmarked.
        for (int i = 0; i < (m_isWorldWarTab || wraTab ? GlobalVars.numWorldWarLayouts : GlobalVars.numLayouts); i++)
        {
            var layoutEmpty = m_isWorldWarTab || wraTab ? IsWarLayoutEmpty(i) : IsLayoutEmpty(i);
            var isLayoutInvalid = m_isWorldWarTab || wraTab ? !IsWarLayoutValid(i) : !IsLayoutValid(i);
            if (isLayoutInvalid)
            {
                m_InvalidBuildingSprites[i].SetActive(true);
            }
            if (layoutEmpty)
            {
                m_EmptyLabels[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// A home layout is empty when no entity with consistent layout data has a valid position in
    /// it. Example: if one such entity has one, the layout is not empty.
    /// </summary>
    bool IsLayoutEmpty(int layout)
    {
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && ec.IsLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A home layout is valid only when every entity with consistent layout data has a valid
    /// position in it. Example: three entities, one without a position in layout 2, make layout 2
    /// invalid but not empty.
    /// </summary>
    bool IsLayoutValid(int layout)
    {
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && !ec.IsLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Non-critical entities are ignored when deciding whether a war layout is empty.
    /// </summary>
    bool IsWarLayoutEmpty(int layout)
    {
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && !ec.IsNonCritical() && ec.IsWarLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlike IsWarLayoutEmpty, this counts non-critical entities too, so one without a war
    /// position makes the layout invalid.
    /// </summary>
    bool IsWarLayoutValid(int layout)
    {
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && !ec.IsWarLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    enum Tab
    {
        home,
        worldWar
    }

    /// <summary>
    /// Gives the chosen tab's label the enabled color and the other tab's label the color captured
    /// in Init.
    /// </summary>
    void TabLabelChangeColor(Tab tab)
    {
        if (tab == Tab.home)
        {
            homeTabLabel.color = tabLabelEnableColor;
            worldWarTabLabel.color = tabLabelUnEnableColor;
        }
        else if (tab == Tab.worldWar)
        {
            homeTabLabel.color = tabLabelUnEnableColor;
            worldWarTabLabel.color = tabLabelEnableColor;
        }
    }

    /// <summary>
    /// Copies one layout onto another for every entity with consistent layout data, across kinds
    /// when the flags differ. inMapEditorMode is off while each entity is pushed through
    /// UpdateEntity and turned back on afterwards.
    /// </summary>
    void CopyLayout(int fromIndex, int toIndex, bool fromIsWorldWar, bool toIsWorldWar)
    {
        GlobalVars.inMapEditorMode = false;
        foreach (var ec in Main.GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout())
            {
                ec.CopyLayout(fromIndex, toIndex, fromIsWorldWar, toIsWorldWar);
                Main.GetInstance().UpdateEntity(ec);
            }
        }
        GlobalVars.inMapEditorMode = true;
    }

    /// <summary>
    /// Enters copy mode. The edit, copy and activate buttons are hidden, the cancel-copy button is
    /// shown, and the help text explains the copy.
    /// </summary>
    void EnterCancelMode()
    {
        helptextLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("map_editor_helpcopy");
        cancelCopyButton.SetActive(true);
        editButton.SetActive(false);
        copyButton.SetActive(false);
        activateButton.SetActive(false);
        m_isCopyMode = true;
    }

    /// <summary>
    /// Leaves copy mode, restores the buttons, and syncs m_isWorldWarTab with the tab now shown,
    /// which may differ from the copy source.
    /// </summary>
    void ExitCancelMode()
    {
        cancelCopyButton.SetActive(false);
        helptextLabel.text = string.Empty;
        editButton.SetActive(true);
        copyButton.SetActive(true);
        activateButton.SetActive(true);
        m_isCopyMode = false;
        m_isWorldWarTab = worldWarTabActive.activeSelf;
    }

    /// <summary>
    /// Undoes HideAllTheThings when the editor closes. Troops, creatures, props and overlays are
    /// shown again, and roads and walls are redrawn.
    /// </summary>
    void ShowAllTheThings()
    {
        WinMgr.GetInstance().hudWin.GetComponent<HudWinController>().PrepareUIForDefaultPlay();

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.troop))
        {
            ec.display.ShowForMapEditor();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.huntable))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.citizen))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.caravan))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.toll_collector))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.emissary))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.tower_troop))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            ec.GetOverlayComponent().ShowGuitarPick();
            ec.GetOverlayComponent().ShowProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            ec.UpdateDisplay();
            ec.GetOverlayComponent().ShowProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
        {
            ec.GetOverlayComponent().ShowGuitarPick();
            ec.GetOverlayComponent().ShowProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.debris))
        {
            ec.display.Show();
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.defensive_building))
        {
            ec.ShowDefenders();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.hide_overlay_during_map_edit))
        {
            ec.GetOverlayComponent().Show();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.wall))
        {
            ec.UpdateDisplay();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.trap))
        {
            ec.GetOverlayComponent().ShowGuitarPick();
            ec.GetOverlayComponent().ShowProgressBar();
        }
    }

    /// <summary>
    /// Prepares the HUD and the world for editing. Troops, creatures and props are hidden along
    /// with their overlays, and the badges and progress bars on buildings, roads, traps and
    /// expansions are hidden.
    /// </summary>
    void HideAllTheThings()
    {
        WinMgr.GetInstance().hudWin.GetComponent<HudWinController>().PrepareUIForMapEditor();

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.troop))
        {
            ec.display.HideForMapEditor();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.huntable))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.citizen))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.caravan))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.toll_collector))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.emissary))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.tower_troop))
        {
            ec.display.Hide();
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            ec.GetOverlayComponent().HideGuitarPick();
            ec.GetOverlayComponent().HideProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            ec.GetOverlayComponent().HideProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.defensive_building))
        {
            ec.HideDefenders();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
        {
            ec.GetOverlayComponent().HideGuitarPick();
            ec.GetOverlayComponent().HideProgressBar();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.debris))
        {
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.hide_overlay_during_map_edit))
        {
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.trap))
        {
            ec.GetOverlayComponent().HideGuitarPick();
            ec.GetOverlayComponent().HideProgressBar();
        }

        // The war tab also hides blessings, gold mines, fruit trees, shipments and debris.
        if (m_isWorldWarTab)
        {
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.blessing))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.GoldMine))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.fruit_tree))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.shipment))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.debris))
            {
                ec.display.Hide();
            }
        }
    }

    /// <summary>
    /// Like HideAllTheThings, but leaves the building, road, trap and expansion overlays alone.
    /// ResetMovedBuildings calls it while editing continues.
    /// </summary>
    void HideAllButOverlays()
    {
        WinMgr.GetInstance().hudWin.GetComponent<HudWinController>().PrepareUIForMapEditor();

        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.troop))
        {
            ec.display.HideForMapEditor();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.huntable))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.citizen))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.caravan))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.toll_collector))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.emissary))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.tower_troop))
        {
            ec.display.Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.defensive_building))
        {
            ec.HideDefenders();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.debris))
        {
            ec.GetOverlayComponent().Hide();
        }
        foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.hide_overlay_during_map_edit))
        {
            ec.GetOverlayComponent().Hide();
        }

        if (m_isWorldWarTab)
        {
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.blessing))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.GoldMine))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.fruit_tree))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.shipment))
            {
                ec.display.Hide();
            }
            foreach (var ec in Main.GetInstance().tagQuery.Get(TagEnum.debris))
            {
                ec.display.Hide();
            }
        }
    }
}
