/*
 * Fills the blessings window with one slot per active boost entity. UpdateUI clears every slot,
 * then gathers entities tagged boost followed by those tagged player_boost, skipping any also
 * tagged wonder. It fills slots in that order, creating them lazily through GetSlotController,
 * then destroys leftover slots and repositions the grid. Init must run first so the slot list
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DisplayBlessingsWinController : MonoBehaviour
{
    private const int NUM_SLOTS = 15;

    public UIGrid grid;
    public GameObject gridObj;
    public GameObject slot;
    public UILabel currentArmyLabel;

    private List<DisplayBlessingsSlotController> m_slotControllers;
    private List<EntityController> m_blessingList;

    /// <summary>
    /// Slots are requested in order, so an index equal to the count clones the slot template under
    /// gridObj and appends it. An index past the count returns null.
    /// </summary>
    private DisplayBlessingsSlotController GetSlotController(int index)
    {
        if (index < m_slotControllers.Count)
        {
            return m_slotControllers[index];
        }
        else if (index == m_slotControllers.Count)
        {
            GameObject go = NGUITools.AddChild(gridObj, slot);
            NGUITools.SetActive(go, true);
            DisplayBlessingsSlotController dsc = go.GetComponent<DisplayBlessingsSlotController>();
            dsc.Init();
            m_slotControllers.Add(dsc);
            return dsc;
        }
        else
        {
            DBG.Log("Skipped an index somehow", DBG.LogSeverity.SEVERE);
            return null;
        }
    }

    public void Init()
    {
        // The template stays inactive; each clone is activated when it is created.
        NGUITools.SetActive(slot, false);

        m_slotControllers = new List<DisplayBlessingsSlotController>();
    }

    public void Reset()
    {
        foreach (DisplayBlessingsSlotController dsc in m_slotControllers)
        {
            dsc.SetName(null);
            dsc.SetType(TagEnum.NULL);
            dsc.SetCount(0);

            dsc.m_frontSprite.gameObject.SetActive(false);

            dsc.UpdateUI();
        }
    }

    public void UpdateUI()
    {
        Reset();

        m_blessingList = new List<EntityController>();
        m_blessingList.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.boost));
        m_blessingList.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.player_boost));

        int i = 0;
        foreach (EntityController ec in m_blessingList)
        {
            if (ec.GetTagComponent().HasTag(TagEnum.wonder))
                continue;

            DisplayBlessingsSlotController dsc = GetSlotController(i);
            i++;

            dsc.SetEntity(ec);
            dsc.SetName(ec.name);
            dsc.SetCount(ec.GetBoostTimeRemaining());
            dsc.UpdateUI();
            dsc.UpdateSprite();
            dsc.m_frontSprite.gameObject.SetActive(true);
        }

        // Walks back from the end so that RemoveAt does not shift slots still to be checked. For
        // example, with 5 slots and 3 filled, indices 4 and 3 are destroyed.
        for (int j = m_slotControllers.Count; j > i; j--)
        {
            NGUITools.Destroy(m_slotControllers[j - 1].gameObject);
            m_slotControllers.RemoveAt(j - 1);
        }

        grid.Reposition();
    }
}
