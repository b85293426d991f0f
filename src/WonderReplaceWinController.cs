/*
 * Runs the modal window that lists other wonders of the same age that an entity can switch to.
 * Init runs once: it parents the slot template under this object, hides it, sets default texts and
 * wires the close button. OnShow picks the title and body by construction state, rebuilds the
 * slots and registers a close action with the window manager; OnDisable removes that registration.
 */
using UnityEngine;

public class WonderReplaceWinController : MonoBehaviour
{
    public UIGrid wonderSlotContainer;
    public GameObject wonderSlot;
    public UILabel title;
    public UILabel desc;
    public UILabel selectLabel;

    public GameObject closeButton;
    
    public void Init()
    {
        Util.Parent(wonderSlot.gameObject, gameObject);
        // The template stays hidden, and only its clones are shown.
        NGUITools.SetActive(wonderSlot, false);

        title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_change_title");
        desc.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_change_body");
        selectLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_select_desc");

        WinMgr.ModalInitHelper(gameObject,closeButton, null);
    }

    void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    public void OnShow(EntityController ec)
    {
        if(ec.IsConstructed())
        {
            int age = Util.GetAgeRequirement(ec.entityId, 0, true);
            title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_title");                        
            
            
            var costType = GlobalVars.WONDER_REPLACE_COST_TYPE;
            var costAmount = GlobalVars.GetWonderReplaceCostAmount(age);
            string valString = string.Empty;
            // The amount turns red when the stat total is below the cost.
            if(costAmount > ec.pm.GetTotalStat(costType)) valString += UIMarkup.errorColor;
            valString += NumericFormatter.ToDelimitedString(costAmount);
            if(costAmount > ec.pm.GetTotalStat(costType)) valString += UIMarkup.endMarkup;
            

            // The localized body must contain {0} for the resource icon and {1} for the amount; a
            // higher index in the text would make string.Format throw.
            desc.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_body"),
                UIMarkup.GetResourceTextIcon(costType), 
                valString);
        }
        else
        {
            title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_change_title");
            desc.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_change_body");
        }
        
        SetSlotValues(ec);
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, delegate
        {
            DBG.AddEventHistory("wonder_replace_win_close");
            WinMgr.GetInstance().HideWonderReplaceWin();
        });
    }

    public void SetSlotValues(EntityController ec)
    {
        // Existing slots are destroyed first, so repeated OnShow calls do not pile up rows.
        Util.DestroyChildren(wonderSlotContainer.gameObject, true);
        
        int age = Util.GetAgeRequirement(ec.entityId, 0, true);
        foreach(var type in Main.gameConfig.wonders)
        {
            int temp = Util.GetAgeRequirement(type, 0, true);
            
            // Skips the entity's own wonder and any wonder whose age requirement differs.
            if(ec.entityId == type || temp != age)
                continue;

            GameObject go = Instantiate(wonderSlot) as GameObject;
            
            NGUITools.AddExistingChild(wonderSlotContainer.gameObject, go);
            go.GetComponent<WonderReplaceSlotController>().Init(ec, type);
            // Activated only after Init has filled it.
            go.SetActive(true);
        }
        
        wonderSlotContainer.Reposition();
    }
}
