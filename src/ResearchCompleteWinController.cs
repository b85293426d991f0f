/*
 * Shows the popup announcing that research for the next age is complete. Init parks the slot
 * template under the window, hides it, and wires the close and OK buttons. SetAgeUp stores the
 * entity and titles the window with the name of the age after the current one. It also rebuilds
 * the upgrade grid with one cloned slot per quantity increase, leaving out troops, mercenaries,
 * spells and collectibles. OK passes m_isTech to the entity's CompleteResearch and hides the
 * window. SetAgeUp sets m_isTech to false, and it must run before OK because m_ec is read there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResearchCompleteWinController : MonoBehaviour
{
    public UnityEngine.GameObject closeButton;
    public UILabel titleLabel;
    public UILabel okLabel;
    public UnityEngine.GameObject okButton;
    public UILabel bodyLabel;
    public UILabel upgradesLabel;
    public UIGrid upgradesGrid;
    public UnityEngine.GameObject upgradesSlot;
    public UnityEngine.GameObject upgradesWin;
    private EntityController m_ec;
    private bool m_isTech;

    public void Init()
    {
        // The template is moved directly under the window, not inside the grid, so clearing the
        // grid's children does not destroy it. It is hidden so that only its clones appear.
        Util.Parent(this.upgradesSlot, base.gameObject);
        this.upgradesSlot.SetActive(false);
        WinMgr.ModalInitHelper(base.gameObject, this.closeButton, null);
        this.okLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
        this.okButton.AddComponent<InputHandler>().OnClickEventCallback += new InputHandler.OnClickEvent(this.OkCallback);
    }

    private void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
    }

    private void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, null);
    }

    public void SetAgeUp(EntityController ec)
    {
        this.m_ec = ec;
        this.m_isTech = false;
        int num = Main.GetInstance().pm.GetAge() + 1;
        string str = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_nation"), Age.GetAgeName(num));
        this.titleLabel.text = str;
        this.bodyLabel.text = string.Empty;
        this.bodyLabel.gameObject.SetActive(true);
        this.upgradesWin.SetActive(true);
        this.upgradesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_upgrades");
        // Slots from an earlier call are removed first, so reopening the window does not pile up
        // duplicates.
        Util.DestroyChildren(this.upgradesGrid.gameObject, true);
        foreach (KeyValuePair<TagEnum, int> pair in ec.GetQuantityIncreases(num))
        {
            UnityEngine.Debug.Log(pair.Key);
            if (((pair.Key != TagEnum.TROOPS) && (pair.Key != TagEnum.MERCENARIES)) && ((pair.Key != TagEnum.SPELLS) && (pair.Key != TagEnum.COLLECTIBLES)))
            {
                // Each slot is a clone of the inactive template, so it is switched on explicitly.
                UnityEngine.GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                slot.SetActive(true);
                NGUITools.SetActive(slot, true);
                string key = pair.Key.ToString();
                string displayName = Util.GetDisplayName(pair.Key);
                UISprite component = slot.transform.Find("FrontSprite").GetComponent<UISprite>();
                component.SetUISpriteNameUsingXmlId(key, false);
                // The icon is drawn at 75% of its pixel-perfect size.
                WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 0.75f);
                slot.transform.Find("TitleLabel").GetComponent<UILabel>().text = displayName;
                slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = pair.Value.ToString();
            }
        }
        // The grid is laid out only after all slots are added, and the scroll view then returns to
        // its start.
        this.upgradesGrid.Reposition();
        this.upgradesWin.GetComponent<UIScrollView>().ResetPosition();
    }

    private void OkCallback()
    {
        // When called after SetAgeUp, this passes false because the window was set up for an
        // age-up rather than a tech.
        this.m_ec.CompleteResearch(this.m_isTech);
        WinMgr.GetInstance().SetActiveAnimated(base.gameObject, false, null);
        DBG.AddEventHistory("research_complete_ok");
    }
}
