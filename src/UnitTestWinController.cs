/*
 * A debug window that shows one slot per troop type the barracks trains, plus a portrait and name
 * for a chosen type. Init runs once: it parents the slot template under the window, hides it and
 * wires the close button. Show rebuilds every slot from that template each time the window opens.
 * UpdateUI and ResetSelected pass the call on to each slot in m_slots.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug window for looking at troops: one slot per troop type the barracks trains, and the
/// portrait of the type selected last.
/// </summary>
public class UnitTestWinController : MonoBehaviour
{
    public GameObject closeButton;
    public UIGrid grid;
    public GameObject unitTestSlot;
    public UISprite unitPortrait;
    public UILabel unitNameLabel;

    private List<UnitTestSlotController> m_slots = new List<UnitTestSlotController>();

    public void Init()
    {
        // The template stays hidden under the window and Show clones it, so Init must run before
        // the first Show.
        Util.Parent(unitTestSlot, gameObject);
        NGUITools.SetActive(unitTestSlot, false);
        UIEventListener.Get(closeButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("unit_test_close_click");
            WinMgr.GetInstance().HideUnitTestWin();
        };
    }

    public void Show()
    {
        WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
        // The old slots are destroyed and the list is cleared first, so repeated Show calls don't
        // stack duplicate slots.
        Util.DestroyChildren(grid.gameObject);
        m_slots.Clear();
        EntityController barracks = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
        if (barracks != null)
        {
            foreach (TagEnum type in barracks.GetTroopTypes())
            {
                GameObject child = NGUITools.AddChild(grid.gameObject, unitTestSlot);
                NGUITools.SetActive(child, true);
                UnitTestSlotController slot = child.GetComponent<UnitTestSlotController>();
                slot.Init(type, barracks);
                m_slots.Add(slot);
            }
        }
        // The grid lays out the newly added slots on its next update.
        grid.repositionNow = true;
        UpdateUI();
    }

    public void ResetSelected()
    {
        foreach (UnitTestSlotController slot in m_slots)
        {
            slot.SetSelected(false);
        }
    }

    public void UpdateUI()
    {
        foreach (UnitTestSlotController slot in m_slots)
        {
            slot.UpdateUI();
        }
    }

    public void UpdateUnitPortrait(TagEnum type, int level)
    {
        unitPortrait.SetUISpriteNameUsingXmlId(Util.GetUnitSpriteName(type, level), false);
        WinMgr.MakePixelPerfectTimesPercent(unitPortrait, 1f);
        unitNameLabel.text = TroopConfig.GetDisplayName(type, level);
    }
}
