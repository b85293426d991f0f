/*
 * Builds and refreshes an inventory window with one cell per configured collectible. Init runs
 * once to move the template cell under this window, hide it and set the title. Show clears the
 * grid and rebuilds it through InitItems, which adds a cell for every collectible config and ends
 * with UpdateUI. UpdateUI refreshes each cell, the capacity label, and a status label chosen by
 * the storehouse flag, the player's age and whether a storage entry exists. Enabling and disabling
 * register and unregister the window with the window manager.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

public class InventoryWinController : MonoBehaviour
{
    public UIGrid itemBucket;
    public GameObject itemCell;

    public UILabel titleLabel, maxLabel, increaseLabel;
    private List<CollectionCellController> m_cellControllers;

    public void Init()
    {
        // The template sits directly under the window rather than the grid, so DestroyChildren in
        // Show does not remove it.
        Util.Parent(itemCell.gameObject, this.gameObject);
        itemCell.gameObject.SetActive(false);
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_title_label");
    }

    public void InitItems()
    {
        m_cellControllers = new List<CollectionCellController>();

        maxLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_max_label"), 
            NumericFormatter.ToDelimitedString(Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES)));

        foreach (CollectibleConfig config in Main.gameConfig.collectibles)
        {            
            TagEnum tag = config.tag;
            GameObject view = NGUITools.AddChild(itemBucket.gameObject, itemCell.gameObject);

            CollectionCellController cellController = view.GetComponent<CollectionCellController>();
            m_cellControllers.Add(cellController);
            cellController.Init(tag);                                 

        }
        // Asks the grid to lay out the newly added cells on its next update.
        itemBucket.repositionNow = true;
        UpdateUI();
    }

    public void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }
    public void OnEnable()
    {
        // The registered action hides this window; that in turn fires OnDisable, which removes it
        // from the open list.
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject,()=> { gameObject.SetActive(false); });
    }

    public void Show()
    {
        Util.DestroyChildren(itemBucket.gameObject, true);
        InitItems();
    }

    public void UpdateUI()
    {
        // m_cellControllers is created only in InitItems, so Show or InitItems must run before
        // UpdateUI.
        foreach (CollectionCellController cell in m_cellControllers)
        {
            cell.UpdateUI();
        }
        maxLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_max_label"), 
            NumericFormatter.ToDelimitedString (Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES)));

        int age = Main.GetInstance().pm.GetAge();

        if (GlobalVars.STOREHOUSE_ENABLED)
        {
            increaseLabel.gameObject.SetActive(true);
            // An age of 2 shows the locked text; at 3 or more, no trade_good_storage entries shows
            // the open text and any entry shows the upgrade text.
            if (age < 3)
            {
                increaseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_status_label_locked");
            }
            else if (Main.GetInstance().tagQuery.Get(TagEnum.trade_good_storage).Count < 1)
            {
                increaseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_status_label_open");
            }
            else
            {
                increaseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_status_label_upgrade");
            }
        }
        else
        {
            increaseLabel.gameObject.SetActive(false);
        }
    }
}
