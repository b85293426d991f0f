/*
 * Shows the equipment selected in the parent equipment window: its icon, name and level, plus a
 * grid of description rows, with buttons to wear, unload, upgrade, forge and open an info window.
 * Init must run first, because it binds the button handlers and creates the row cache.
 * UpdateCompareLab then chooses between the wear and unload buttons and calls UpdateUI to redraw
 * the panel. Description rows are pooled in slotPrefabCacheDown, which SetTroopNode grows and
 * which is destroyed when the panel is disabled or nothing is selected. Upgrade and forge save the
 * selection in static fields of HerosWinController, hide the hero window, and reopen it from a
 * callback.
 */
using UnityEngine;
using EquipmentSystem;
using System.Collections.Generic;

/// <summary>
/// 装备面板：右侧显示详情
/// </summary>
public class HeroEquipMentcompareWIn : MonoBehaviour
{

    //附属窗口
    private HeroEquipmentsWin parent;
    public GameObject UnloadButton;
    public GameObject btnLevelUp;
    public UILabel levelUpLab;

    public GameObject wearRoot;
    public GameObject btnWear;
    public GameObject btnForge;
    public UILabel forgeLab;
    public GameObject btnBack;

    public UILabel leftLab;
    public UILabel rightLab;

    public UILabel nowNameLab;
    public UILabel replaceNameLab;

    public EquipIconSlot nowEqSlot;
    public IconSlot selectedEqSlot;
    public UILabel btnWearLab;
    public UILabel btnUnloadLab;
    public UIGrid downGrid;

    public UILabel itemNameLab;
    public UILabel itemLevelLab;

    /// <summary>
    /// Created in Init. Every row that SetTroopNode adds stays here, even while hidden, until
    /// DestroySlotCache destroys it and empties the list.
    /// </summary>
    private List<InfoBarController> slotPrefabCacheDown = null;

    public GameObject equipmentInfoBtn;

    //有装备时候的背景图
    public GameObject bgObject;
    public UILabel noEquipmnetsTip;

    /// <summary>
    /// Must be called before UpdateUI or OnDisable, since both use the row cache created here.
    /// </summary>
    public void Init(HeroEquipmentsWin _parent)
    {
        parent = _parent;
        UIEventListener.Get(btnWear).onClick = OnWear;
        UIEventListener.Get(UnloadButton).onClick = OnUnLoad;
        UIEventListener.Get(btnBack).onClick = OnBack;
        UIEventListener.Get(btnLevelUp).onClick = OnLevelUp;
        UIEventListener.Get(btnForge).onClick = OnForge;
        UIEventListener.Get(equipmentInfoBtn).onClick = OnEquipmentInfo;

        slotPrefabCacheDown = new List<InfoBarController>();
    }


    /// <summary>
    /// Hides the panel, the wear area and the unload button. OnDisable calls it, so each later
    /// showing starts with these hidden.
    /// </summary>
    public void Reset()
    {
        this.gameObject.SetActive(false);
        wearRoot.SetActive(false);
        UnloadButton.SetActive(false);
    }

    public void UpdateUI(bool forceUpdate = false)
    {

        string typeStr = this.parent.currentSlot.name;
        TagEnum kindEnum = Tag.GetTagFromString(typeStr);

        //左边装备
        Equipment upEquipment = parent.currentSelectEquipment();
        // With a selection, the slot gets the icon, background, colour, corner mark and level
        // text, and the description rows are filled from the equipment.
        if (upEquipment != null)//存在装备
        {
            nowEqSlot.Init((data, o) =>
            {

            }, upEquipment.IconName(), "", upEquipment != null ? upEquipment.EquipmentBackground() : "1", upEquipment != null ? upEquipment.GetRGB() : Color.black, upEquipment, upEquipment.level.ToString(), upEquipment != null ? upEquipment.EquipmentCornerMark() : "", .8f);
            nowEqSlot.UpdateUI();
            rightLab.gameObject.SetActive(false);

            SetTroopNode(downGrid, upEquipment, slotPrefabCacheDown);
            itemNameLab.text = upEquipment.GetName();
            itemLevelLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + ":" + upEquipment.level;
        }
        else
        {
            // With nothing selected, the slot is set up with empty strings and a null equipment.
            // The rows are destroyed rather than hidden, and the name and level labels are
            // cleared.
            rightLab.gameObject.SetActive(true);
            nowEqSlot.Init((data, o) =>
            {
            }, "", "", "", Color.black, upEquipment, "", "", .8f);
            nowEqSlot.UpdateUI();

            DestroySlotCache(slotPrefabCacheDown);
            itemNameLab.text = "";
            itemLevelLab.text = "";


        }
        // Upgrading needs a selected item, so the button is shown only when there is one.
        btnLevelUp.gameObject.SetActive(upEquipment != null);

        nowNameLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_current_equip");
        replaceNameLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_replcae_equip");
        leftLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_noequip_now");
        rightLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_chose");
        btnWearLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip");
        levelUpLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade");
        forgeLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_forge");
        btnUnloadLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_unload");
        noEquipmnetsTip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_no_equip");

        // All labels are re-localised on every call, and the panel is activated only after its
        // contents are set.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing until the parent's hero check passes. It then opens the bag, reveals the wear
    /// area and redraws through UpdateCompareLab.
    /// </summary>
    public void OnSwitch(GameObject obj)
    {
        if (parent.Parent().CheckHeroUnLock())
        {
            parent.OpenEquipmentBag();
            wearRoot.SetActive(true);
            UpdateCompareLab(true);
        }
    }

    /// <summary>
    /// Wearing needs the same hero check as OnSwitch, while unloading has no such check.
    /// </summary>
    private void OnWear(GameObject obj)
    {
        if (parent.Parent().CheckHeroUnLock())
        {
            parent.WearEquipment();
        }
    }

    private void OnUnLoad(GameObject obj)
    {
        parent.UnLoadEquipment();
    }
    public void OnBack(GameObject obj)
    {
        parent.ReFreshEqipWin();
    }

    /// <summary>
    /// Record runs before the hero window is hidden, so the callback can reopen it on the level-up
    /// tab for HeroLastTime. backFromOtherWin is true only while ShowHerosWinWithHero runs.
    /// </summary>
    public void OnLevelUp(GameObject obj)
    {
        Record();
        WinMgr.GetInstance().HideHerosWin();
        WinMgr.GetInstance().ShowEqumentWin(TabType.Tab_Upgrade, parent.currentSelectEquipment(), () =>
        {
            HerosWinController.backFromOtherWin = true;
            WinMgr.GetInstance().ShowHerosWinWithHero(HerosWinController.HeroLastTime, null, HerosWinController.HeroTab.LEVELUP);
            HerosWinController.backFromOtherWin = false;
        });
    }

    public void OnForge(GameObject obj)
    {
        Record();
        WinMgr.GetInstance().HideHerosWin();
        // Forging passes no equipment and opens the make tab, but returns to the hero window the
        // same way as upgrading.
        WinMgr.GetInstance().ShowEqumentWin(TabType.Tab_Make, null, () =>
        {
            HerosWinController.backFromOtherWin = true;
            WinMgr.GetInstance().ShowHerosWinWithHero(HerosWinController.HeroLastTime, null, HerosWinController.HeroTab.LEVELUP);
            HerosWinController.backFromOtherWin = false;
        });
    }

    /// <summary>
    /// 为无装备状态准备的
    /// </summary>
    /// <param name="state"></param>
    public void SetNoEquipState(bool state)
    {
        bgObject.gameObject.SetActive(state);
        noEquipmnetsTip.gameObject.SetActive(!state);
    }

    public void OnEquipmentInfo(GameObject obj)
    {
        parent.currentSelectEquipment().ShowInforWin();
    }


    /// <summary>
    /// With no selection nothing is written, and the static fields keep their earlier values.
    /// </summary>
    private void Record()
    {
        if (parent.currentSelectEquipment() != null)
        {
            HerosWinController.OptionId = parent.currentSelectEquipment().option;
            HerosWinController.EqDefineId = parent.currentSelectEquipment().defineID;
            HerosWinController.HeroLastTime = parent.GetCurrentHero().HeroName;
        }
    }

    public void UpdateCompareLab(bool forceUpdate = false)
    {
        Equipment curEquip = parent.currentEquipment;
        Equipment slectedEquip = parent.currentSelectEquipment();
        // Example: current defineID 5 and selected 5 shows unload and hides wear. Selected 7 shows
        // wear only. Nothing worn with any selection shows wear. Nothing selected shows neither
        // button.
        bool status = slectedEquip != null && (curEquip == null || curEquip.defineID != slectedEquip.defineID);
        btnWear.SetActive(status);

        UnloadButton.SetActive(curEquip != null && slectedEquip != null && curEquip.defineID == slectedEquip.defineID);
        UpdateUI(forceUpdate);
    }



    /// <summary>
    /// Resets the panel and destroys all rows, so the next UpdateUI builds them again.
    /// </summary>
    void OnDisable()
    {
        Reset();
        DestroySlotCache(slotPrefabCacheDown);
    }

    /// <summary>
    /// Destroys each row's GameObject, then clears the list so that later indices match the rows
    /// that still exist.
    /// </summary>
    private void DestroySlotCache(List<InfoBarController> cache)
    {
        for (int i = 0; i < cache.Count; i++)
        {
            Destroy(cache[i].gameObject);
        }
        cache.Clear();
    }

    /// <summary>
    /// 用到了编队信息节点
    /// </summary>
    private void SetTroopNode(UIGrid grid, Equipment eq, List<InfoBarController> slotCache, bool foceUpdate = false)
    {
        List<InfoBarData> upInfoSource = new List<InfoBarData>();
        upInfoSource.Clear();
        // The empty list is replaced by the equipment's own row data.
        upInfoSource = eq.DescriptionToInfoBar();

        bool needReReposition = false;

        int upInfoCount = slotCache.Count;

        // Example: 3 cached rows and 5 entries add two children named "4" and "5", each scaled to
        // 0.75 of the cloned prefab's scale.
        if (upInfoCount < upInfoSource.Count)
        {

            for (int i = upInfoCount; i < upInfoSource.Count; ++i)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, parent.Parent().infoSlot.gameObject);
                slotCache.Add(go.GetComponent<InfoBarController>());
                go.name = (slotCache.Count).ToString();
                go.transform.localScale *= 0.75f;
                needReReposition = true;
            }
        }
        //倒插
        for (int i = slotCache.Count - 1; i > upInfoSource.Count - 1; --i)
        {
            // Example: 5 cached rows and 2 entries hide rows 4, 3 and 2, working from the end.
            // Extra rows stay cached for reuse.
            slotCache[i].gameObject.SetActive(false);
            needReReposition = true;
        }


        // Entries fill rows 0 to n-1 in order. Any row that was already active also requests a new
        // layout, so a non-empty list on a panel already showing rows always repositions the grid.
        for (int i = 0; i < upInfoSource.Count; ++i)
        {
            InfoBarController g = slotCache[i];
            g.SetData(upInfoSource[i]);
            if (g.gameObject.activeSelf)
            {
                needReReposition = true;
            }
            g.gameObject.SetActive(true);
        }

        if (foceUpdate)
        {
            needReReposition = true;
        }
        // The grid is laid out and its parent scroll view reset now, then the same two steps run
        // again on the next frame through DelayRefresh.
        if (needReReposition)
        {
            grid.Reposition();
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            Util.WaitForNextFrame(() => { DelayRefresh(grid); });
        }
    }

    /// <summary>
    /// Same two steps as the immediate layout, run one frame later after rows were added,
    /// re-enabled or changed.
    /// </summary>
    private void DelayRefresh(UIGrid grid)
    {
        grid.Reposition();
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

}
