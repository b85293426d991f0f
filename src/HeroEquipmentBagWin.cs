/*
 * Shows the equipment that fits the hero's selected slot in a scrollable grid four slots wide,
 * recycling a fixed set of five rows of icon slots instead of creating one per item. UpdateUI
 * sizes the slots from the panel's view and takes the item list from the parent window. It fills
 * rows either from the start or from indices saved in static fields when
 * HerosWinController.backFromOtherWin is set. Each Update finds the scroll direction, moves the
 * row that has left the view to the opposite end, refills it, and saves the window indices and
 * scroll position to those statics. Selecting a filled slot stores its equipment and asks the
 * parent to refresh its comparison, and OnDisable returns every slot to a pool for the next
 * UpdateUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroEquipmentBagWin : MonoBehaviour
{
    private HeroEquipmentsWin parent;
    List<Equipment> equipments;
    public UIScrollView scrollview;
    public EquipIconSlot slotPrefab;
    public GameObject bgSp;
    public GameObject upArchor;
    public GameObject downArchor;
    public GameObject selectSp;
    public GameObject grid;
    List<EquipIconSlot[]> bagIcons;
    /// <summary>
    /// Pool of slot objects handed back by OnDisable; UpdateUI takes from it before it instantiates
    /// new ones from slotPrefab.
    /// </summary>
    Queue<GameObject> cacheList = new Queue<GameObject>();
    UIPanel pan;
    UISprite slotBgSp;

    private float sizeX;
    private float sizeY;
    private int numX;
    private int numY;
    /// <summary>
    /// Sign of the last frame's change in the panel's clip offset y: -1, 0 or 1.
    /// </summary>
    private int direct;
    /// <summary>
    /// Clip offset y seen in the previous Update, compared with the current one to get direct.
    /// </summary>
    private float prePositionY;

    /// <summary>
    /// Index in equipments of the next item to show when a row is recycled to the bottom, so one
    /// past the last item currently in a slot.
    /// </summary>
    private int initIndexRight = 0;
    /// <summary>
    /// Number of items whose rows have been recycled off the top; a row moved back to the top takes
    /// the four items just before this index.
    /// </summary>
    private int hideIndexLeft = 0;

    /// <summary>
    /// Static, so these values are shared by all instances and outlive this component being
    /// disabled; Update writes them every frame and UpdateUI reads them back when
    /// HerosWinController.backFromOtherWin is set.
    /// </summary>
    private static int bagLeftIndex;
    private static int bagRightIndex;
    private static float localPositionY;
    private static float offsetY;

    /// <summary>
    /// Instance accessors for the static fields above, so every instance reads and writes the same
    /// values.
    /// </summary>
    public int BagLeftIndex
    {
        get { return bagLeftIndex; }
        set { bagLeftIndex = value; }
    }
    public int BagRightIndex
    {
        get { return bagRightIndex; }
        set { bagRightIndex = value; }
    }
    public float LocalPositionY
    {
        get { return localPositionY; }
        set { localPositionY = value; }
    }
    public float OffsetY
    {
        get { return offsetY; }
        set { offsetY = value; }
    }

    /// <summary>
    /// Equipment of the highlighted slot, or null when the bag is empty; handed to the parent
    /// through GetSelectEquipment.
    /// </summary>
    private Equipment selectedEp;
    /// <summary>
    /// Slot that UpdateSelectSlot labels after wearing or removing; UpdateUI sets it to a matched
    /// slot or the first slot.
    /// </summary>
    [HideInInspector]
    public EquipIconSlot selectEqSlot;
    /// <summary>
    /// True when width is the tighter dimension, so four slots fit across and the vertical gaps
    /// stretch; see UpdateUI.
    /// </summary>
    bool firstSizeX;
    float intervalX;
    float intervalY;
    float spSizeX;
    float spSizeY;
    /// <summary>
    /// Caches the panel and the prefab's slotBg sprite, whose width is the base size every slot is
    /// scaled from; must run before UpdateUI or Update.
    /// </summary>
    public void Init(HeroEquipmentsWin _parent)
    {
        pan = scrollview.GetComponent<UIPanel>();
        slotBgSp = slotPrefab.transform.FindChild("slotBg").GetComponent<UISprite>();
        equipments = new List<Equipment>();
        parent = _parent;

    }
    /// <summary>
    /// Icon of the current equipment option, shown in slots that hold no equipment.
    /// </summary>
    string optionName;
    public void UpdateUI()
    {
        // Makes the panel recompute its anchors before its view size is read, so the grid matches
        // the current layout.
        pan.ResetAnchors();
        pan.Update();
        sizeX = pan.GetViewSize().x;
        sizeY = pan.GetViewSize().y;

        numX = 4;
        numY = 4;

        // Both ratios share a divisor, so this is true when the view is narrower than it is tall.
        firstSizeX = sizeX / slotBgSp.localSize.x < sizeY / slotBgSp.localSize.x ? true : false;
        float f1 = sizeX * 0.02f;
        float f3 = sizeY * 0.02f;

        // Example: a 400 by 500 view gives f1 = 8 and slot size (400 - 3*8)/4 = 94; f4 then
        // spreads the spare height, (500 - 4*94)/3 ≈ 41.3, as the row gap, and ratio rescales the
        // prefab so its slotBg is 94 wide.
        float f2 = ((firstSizeX ? sizeX : sizeY) - (firstSizeX ? f1 : f3) * ((firstSizeX ? numX : numY) - 1)) / (firstSizeX ? numX : numY);
        float f4;
        float ratio = (f2) / slotBgSp.localSize.x;
        spSizeX = slotBgSp.localSize.x * ratio;
        spSizeY = spSizeX;
        f4 = ((firstSizeX ? sizeY : sizeX) - spSizeX * (firstSizeX ? numY : numX)) / ((firstSizeX ? numY : numX) - 1);
        intervalX = firstSizeX ? f1 : f4;
        intervalY = firstSizeX ? f4 : f3;

        // Baseline for Update's scroll direction check.
        prePositionY = pan.clipOffset.y;
        optionName = EquipmentSystem.EquipmentOptionsConfig.GetSingleOptions(
            Tag.GetTagFromString(parent.GetCurrentSelectSlot().transform.parent.name)).heroIcon;
        initIndexRight = 0;

        // A fresh list from the parent: items for the current slot that are unworn or worn by this
        // hero.
        equipments = parent.GetCurrentPartEquipments();
        scrollview.enabled = equipments.Count > 0;
        bagIcons = new List<EquipIconSlot[]>();
        EquipIconSlot tmpEp = null;
        int num = 1;
        // Restore path: hideIndexLeft and initIndexRight take the saved window, and the panel
        // offset and scroll position are put back to match it.
        if (HerosWinController.backFromOtherWin)
        {
            hideIndexLeft = BagLeftIndex;//fill data
            initIndexRight = BagRightIndex + 1;

            scrollview.panel.clipOffset = new Vector2(scrollview.panel.clipOffset.x, OffsetY);
            scrollview.transform.localPosition = new Vector3(
                scrollview.transform.localPosition.x,
                LocalPositionY,
                scrollview.transform.localPosition.z
                );
        }


        // Builds numY + 1 rows, one more than fit the view, so a row can sit off screen while it
        // is recycled.
        for (int k = 0; k < numY + 1; k++)
        {
            EquipIconSlot[] refreshIcons = new EquipIconSlot[numX];//每行指定数据用于刷新
            for (int i = 0; i < numX; i++)
            {
                GameObject go;
                // Pooled slots are reused first; a new one is created only when the pool is empty.
                if (cacheList.Count > 0)
                {
                    go = cacheList.Dequeue();
                }
                else
                {
                    go = NGUITools.AddChild(grid, slotPrefab.gameObject);
                }
                go.name = num.ToString();
                ++num;
                go.transform.localScale = ratio * Vector3.one;
                // Row k sits k steps below the grid origin; each step in x or y is the slot size
                // plus that axis's gap.
                go.transform.localPosition = new Vector3(i * (spSizeX + intervalX), -1 * k * (spSizeY + intervalY), 1);
                go.SetActive(true);
                EquipIconSlot icon = go.GetComponent<EquipIconSlot>();
                Equipment currentEp = null;
                // A fresh fill takes items from index 0 onward; a restored fill takes items from
                // the saved left index through the saved right index and leaves later slots empty,
                // advancing BagLeftIndex as a cursor that Update later overwrites from
                // hideIndexLeft.
                if (!HerosWinController.backFromOtherWin)
                {
                    if (initIndexRight < equipments.Count)
                    {
                        currentEp = equipments[initIndexRight];
                        initIndexRight++;
                    }
                }
                else
                {
                    if (BagLeftIndex < BagRightIndex + 1)
                    {
                        currentEp = equipments[BagLeftIndex];
                        BagLeftIndex++;
                    }
                }
                // Only filled slots get a click callback, so an empty slot cannot become the
                // selection.
                System.Action<object, GameObject> call = null;
                if (currentEp != null)
                {
                    call = OnSelectCallBack;
                }

                string tempLab = string.Empty;
                if (currentEp != null)
                {
                    // Items with a nonzero heroID carry the localized "hero_equip_weard" label.
                    tempLab = (int)currentEp.heroID != 0 ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_weard") : string.Empty;
                }

                // Empty slots show the option icon, background "1" and black in place of equipment
                // data.
                icon.Init(call,
                    currentEp != null ? currentEp.IconName() : optionName,
                    tempLab,
                    currentEp != null ? currentEp.EquipmentBackground() : "1",
                    currentEp != null ? currentEp.GetRGB() : Color.black,
                    currentEp,
                    currentEp != null ? currentEp.level.ToString() : string.Empty,
                     currentEp != null ? currentEp.EquipmentCornerMark() : string.Empty
                    , 0.8f

                    );
                icon.UpdateUI();
                refreshIcons[i] = icon;
                // Remembers the slot whose item matches HerosWinController.EqDefineId, so the
                // selection can start there.
                if (currentEp != null && HerosWinController.EqDefineId != -1 && currentEp.defineID == HerosWinController.EqDefineId)
                {
                    tmpEp = icon;
                }




            }
            bagIcons.Add(refreshIcons);
        }
        bgSp.SetActive(true);
        // With no items the highlight is moved far away to (3000, 3000) rather than hidden.
        selectSp.transform.position = equipments.Count > 0 ? bagIcons[0][0].transform.position : new Vector3(3000, 3000, 1);
        selectedEp = equipments.Count > 0 ? bagIcons[0][0].GetData() as Equipment : null;
        // The first slot is the default selection; a matched slot overrides it and also refreshes
        // the comparison.
        selectEqSlot = tmpEp == null ? bagIcons[0][0] : tmpEp;
        parent.SetEquipmentState(equipments.Count > 0);
        if (tmpEp != null)
        {
            selectSp.transform.position = tmpEp.transform.position;
            selectedEp = tmpEp.GetData() as Equipment;
            parent.UpdateCompareUI();
        }
        // The preselect id is used only once.
        HerosWinController.EqDefineId = -1;
        // On a fresh entry no rows have been scrolled off yet.
        if (!HerosWinController.backFromOtherWin)
            hideIndexLeft = 0;
        scrollview.ResetPosition();



    }
    /// <summary>
    /// Click callback for filled slots, where data is the slot's Equipment; it moves the highlight
    /// and stores the selection before the parent refreshes its comparison.
    /// </summary>
    void OnSelectCallBack(object data, GameObject slot)
    {
        if (data != null)
        {
            selectedEp = (Equipment)data;
            
            
            selectSp.transform.position = slot.transform.position;
            parent.UpdateCompareUI();
            selectEqSlot = slot.GetComponent<EquipIconSlot>();
        }
    }
    /// <summary>
    /// Deactivating the object also runs OnDisable if it was active, which pools the slots.
    /// </summary>
    public void Reset()
    {
        equipments.Clear();
        gameObject.SetActive(false);
        bgSp.SetActive(false);
        direct = 0;
        selectedEp = null;
        selectEqSlot = null;
        
    }
    /// <summary>
    /// Relies on bagIcons built by UpdateUI.
    /// </summary>
    private void Update()
    {
        // -1 when the clip offset y dropped since last frame, 1 when it rose.
        direct = (pan.clipOffset.y - prePositionY) == 0 ? 0 : (pan.clipOffset.y - prePositionY) < 0 ? -1 : 1;
        if (direct == -1)
        {
            // Once the top row's first slot rises above upArchor and items remain, the top row
            // moves to the bottom and takes the next items.
            if (bagIcons[0][0].transform.position.y > upArchor.transform.position.y)
            {
                if (initIndexRight < equipments.Count)
                {
                    // Rebuilds the list with rows 1 onward first and the old top row appended
                    // last.
                    List<EquipIconSlot[]> currentData = new List<EquipIconSlot[]>();
                    EquipIconSlot[] cache = bagIcons[0];
                    for (int i = 1; i < bagIcons.Count; i++)
                    {
                        EquipIconSlot[] tmp = new EquipIconSlot[bagIcons[i].Length];
                        for (int j = 0; j < bagIcons[i].Length; j++)
                        {
                            tmp[j] = bagIcons[i][j];
                        }
                        currentData.Add(tmp);
                    }
                    currentData.Insert(currentData.Count, cache);
                    bagIcons = currentData;

                    for (int i = 0; i < cache.Length; i++)
                    {
                        // After the shift, bagIcons[numY - 1] is the previous bottom row, so the
                        // recycled row goes one step below it.
                        cache[i].transform.localPosition = new Vector3(cache[i].transform.localPosition.x, bagIcons[numY-1][i].transform.localPosition.y - spSizeY - intervalY, 1);
                        if(initIndexRight < equipments.Count)
                        {
                            System.Action<object, GameObject> init = null;
                            string tempLab = string.Empty;
                            if (equipments[initIndexRight] != null)
                            {
                                init = OnSelectCallBack;
                                tempLab = (int)equipments[initIndexRight].heroID != 0 ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_weard") : string.Empty;
                            }

                            cache[i].Init(init,
                                equipments[initIndexRight] != null ? equipments[initIndexRight].IconName() : optionName,
                                tempLab,
                                equipments[initIndexRight] != null ? equipments[initIndexRight].EquipmentBackground() : "1",
                                equipments[initIndexRight] != null ? equipments[initIndexRight].GetRGB() : Color.black,
                                equipments[initIndexRight],
                                equipments[initIndexRight] != null ? equipments[initIndexRight].level.ToString() : string.Empty,
                                equipments[initIndexRight] != null ? equipments[initIndexRight].EquipmentCornerMark() : string.Empty,
                                0.8f);
                            initIndexRight++;
                            cache[i].UpdateUI();
                        }
                        else
                        {
                            // Past the end of equipments the slot is cleared and left empty.
                            cache[i].Reset();
                            cache[i].UpdateUI();
                        }
                        

                    }
                    // Example: with hideIndexLeft 0 and initIndexRight 20 after five full rows,
                    // one recycle shows items 20 to 23 and leaves hideIndexLeft 4 and
                    // initIndexRight 24.
                    hideIndexLeft = hideIndexLeft + cache.Length;
                    
                }
            }
        }
        else if (direct == 1)
        {
            // Opposite direction: once the bottom row falls below downArchor and rows are hidden
            // above, the bottom row moves to the top.
            if (bagIcons[bagIcons.Count - 1][0].transform.position.y < downArchor.transform.position.y)
            {
                if (hideIndexLeft > 0)
                {
                    List<EquipIconSlot[]> currentData = new List<EquipIconSlot[]>();
                    EquipIconSlot[] cache = bagIcons[bagIcons.Count - 1];
                    for (int i = 0; i < bagIcons.Count - 1; i++)
                    {
                        EquipIconSlot[] tmp = new EquipIconSlot[bagIcons[i].Length];
                        for (int j = 0; j < bagIcons[i].Length; j++)
                        {
                            tmp[j] = bagIcons[i][j];
                        }
                        currentData.Add(tmp);
                    }
                    // The old bottom row becomes index 0, so bagIcons[1] is the former top row,
                    // and the moved row is placed one step above it.
                    currentData.Insert(0, cache);
                    bagIcons = currentData;
                    for (int i = 0; i < cache.Length; i++)
                    {
                        cache[i].transform.localPosition = new Vector3(cache[i].transform.localPosition.x, bagIcons[1][i].transform.localPosition.y + spSizeY + intervalY, 1);
                        if(hideIndexLeft>0)
                        {
                            // Each filled slot leaving the bottom lowers initIndexRight by one, so
                            // it again points one past the last shown item.
                            if (!cache[i].IsDataNull())
                            {
                                initIndexRight--;
                            }
                            System.Action<object, GameObject> init = null;
                            // The four items just before hideIndexLeft: with hideIndexLeft 8 they
                            // are 4 to 7.
                            int curIndex = hideIndexLeft - cache.Length + i;
                            string tempLab = string.Empty;
                            if (equipments[curIndex] != null)
                            {
                                init = OnSelectCallBack;
                                tempLab = equipments[curIndex].heroID != 0 ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_weard") : string.Empty;
                            }
                            cache[i].Init(init,
                                equipments[curIndex] != null ? equipments[curIndex].IconName() : optionName,
                                tempLab,
                                equipments[curIndex] != null ? equipments[curIndex].EquipmentBackground() : "1",
                                equipments[curIndex] != null ? equipments[curIndex].GetRGB() : Color.black,
                                equipments[curIndex],
                                equipments[curIndex] != null ? equipments[curIndex].level.ToString() : string.Empty,
                                equipments[curIndex] != null ? equipments[curIndex].EquipmentCornerMark() : string.Empty,
                                0.8f);
                            cache[i].UpdateUI();
                        }
                        else
                        {
                            cache[i].Reset();
                            cache[i].UpdateUI();
                        }
                    }
                    hideIndexLeft = hideIndexLeft - cache.Length;
                }
            }
        }
        // Saves this frame's window and scroll position for UpdateUI's restore path; BagRightIndex
        // holds the last shown index.
        prePositionY = pan.clipOffset.y;
        BagLeftIndex = hideIndexLeft;
        BagRightIndex = initIndexRight - 1;

        LocalPositionY = scrollview.transform.localPosition.y;
        OffsetY = scrollview.panel.clipOffset.y;

    }
    /// <summary>
    /// Clears the label on every slot, then labels only the selected slot, and only when isEquip is
    /// true; the parent calls this after wearing or removing an item.
    /// </summary>
    public void UpdateSelectSlot(bool isEquip)
    {
        for (int i = 0; i < bagIcons.Count; i++)
        {
            for (int j = 0; j < bagIcons[i].Length; j++)
            {
                bagIcons[i][j].SetLab(string.Empty);
                bagIcons[i][j].UpdateUI();
            }
        }
        string lab = isEquip ? Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_weard") : string.Empty;
        selectEqSlot.SetLab(lab);
        selectEqSlot.UpdateUI();
    }
    public Equipment GetSelectEquipment()
    {
        return selectedEp;
    }
    /// <summary>
    /// Resets each slot and queues it for reuse by the next UpdateUI, then unregisters from WinMgr
    /// and shows the parent's equipment slots again.
    /// </summary>
    private void OnDisable()
    {
        if (bagIcons != null)
        {
            for (int i = 0; i < bagIcons.Count; i++)
            {
                if (bagIcons[i] != null)
                {
                    for (int j = 0; j < bagIcons[i].Length; j++)
                    {
                        bagIcons[i][j].Reset();
                        cacheList.Enqueue(bagIcons[i][j].gameObject);
                    }
                }
            }
        }
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
        parent.equipMentSlot.SetActive(true);
        scrollview.ResetPosition();
    }
}
