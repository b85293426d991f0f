/*
 * Builds the hero spell list. UpdateUI clears the grid and creates one slot for each entry in the
 * current hero's Spells dictionary, then sorts the slots and schedules a small clip-region change
 * for the next frame. Init must run before UpdateUI or Reset because Init creates the slot list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroSpellWin : MonoBehaviour
{
    HerosWinController parent;

    private Dictionary<TagEnum, HeroSpellData> spells;

    public HerosSpellSlot slotPrefab;

    public UIScrollView scroll;
    public UIGrid grid;
    public UIScrollBar scrollBar;

    public UILabel spellLab;

    List<HerosSpellSlot> spellSlots;

    public void Init(HerosWinController _parent)
    {
        this.parent = _parent;
        spellSlots = new List<HerosSpellSlot>();
    }

    public void Reset()
    {
        spellSlots.Clear();
    }

    public void UpdateUI()
    {
        spellLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell");
        // DestroyImmediate is required here: Destroy is deferred to the end of the frame, so
        // childCount would not drop and the loop would not end.
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
        spellSlots.Clear();
        spells = parent.CurrentHero.Spells;
        foreach (KeyValuePair<TagEnum, HeroSpellData> item in spells)
        {
            GameObject newSlot = NGUITools.AddChild(grid.gameObject, slotPrefab.gameObject);
            HerosSpellSlot controller = newSlot.GetComponent<HerosSpellSlot>();
            controller.Init(item.Value,this);
            controller.UpdateUI();
            newSlot.SetActive(true);
            spellSlots.Add(controller);
        }
        grid.onCustomSort = SortUnLock;
        grid.sorting = UIGrid.Sorting.Custom;
        grid.Reposition();
        scroll.ResetPosition();
        // Using Time.deltaTime as the delay runs DelayUpdateUI about one frame later, after the
        // grid has repositioned.
        Invoke("DelayUpdateUI", Time.deltaTime);
    }

    void DelayUpdateUI()
    {
        // Each call grows the clip region by 0.1%, which gives the panel a changed region to
        // apply.
        scroll.panel.baseClipRegion *= 1.001f;
    }

    /// <summary>
    /// Locked slots sort after unlocked ones: if a is locked and b is not, the result is 1 - 0 = 1.
    /// </summary>
    public int SortUnLock(Transform a, Transform b)
    {
        return (a.GetComponent<HerosSpellSlot>().GetData().IsSpellLock ? 1 : 0) - (b.GetComponent<HerosSpellSlot>().GetData().IsSpellLock ? 1 : 0);
    }

    void OnDisable()
    {
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
        if (spellSlots != null)
        {
            spellSlots.Clear();
        }
    }

    public HeroData GetCurrentHero()
    {
        return parent.CurrentHero;
    }

    public void CheckCost(int needAmount, TagEnum resourceKey,Action DoAction)
    {
        parent.CheckCost(needAmount, resourceKey, DoAction);
    }
}
