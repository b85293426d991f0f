/*
 * Runs the library research tree window. SetLibrary binds it to a library entity and finds the
 * DEFAULT branch under tree. It localizes that branch's level labels, gives every leaf controller
 * the library and this window, picks the oil or non-oil HUD, refreshes everything, then scrolls to
 * a useful column. FixedUpdate polls the library each physics step for the tech being researched
 * and rewrites the description text. It refreshes the leaves and the cancel button only when
 * research starts or stops. SetLibrary must run before FixedUpdate, UpdateUI or a cancel click,
 * because they read m_library or nation. Cancelling goes through a confirmation popup before
 * reaching the library's CancelResearch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LibraryTreeWinController : MonoBehaviour
{
    public UnityEngine.GameObject cancelButton;
    public UILabel cancelButtonLabel;
    public UnityEngine.GameObject closeButton;
    public UILabel descriptionLabel;
    public UILabel foodLabel;
    public UILabel gemLabel;
    public UILabel goldLabel;
    private bool m_isResearching;
    private EntityController m_library;
    public UIScrollView m_scrollView;
    private LibraryTreeWinController libraryWin;
    private bool m_softResettable;
    private UnityEngine.GameObject nation;
    public UILabel oilLabel;
    public UnityEngine.GameObject oilContainer;
    public UnityEngine.GameObject crownsContainer;
    public UnityEngine.GameObject scrollCollider;
    public UnityEngine.GameObject tree;
    public UISprite techIcon;

    private void AutoScroll()
    {
        LibraryLeafController[] controllerArray = this.nation.transform.GetComponentsInChildren<LibraryLeafController>(true);
        if (controllerArray.Length > 0)
        {
            // The width of the first leaf's collider is used as the width of one column. Every
            // scroll distance below is a column index times this width.
            float x = controllerArray[0].GetComponent<BoxCollider>().size.x;
            float scrollOffset = 0f;
            float maxOffset = 0f;
            // Starts at 99 so that any incomplete leaf's column lowers it. If every leaf is
            // completed, it stays 99 and the clamp to maxOffset decides the scroll.
            int targetIndex = 0x63;
            foreach (LibraryLeafController controller in controllerArray)
            {
                List<UnityEngine.GameObject> columns = new List<UnityEngine.GameObject>();
                // The columns are the children of the leaf's grandparent. The leaf's own parent is
                // one of them, and its position in this list is the column index.
                IEnumerator enumerator = controller.transform.parent.parent.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        UnityEngine.Transform transform = (UnityEngine.Transform) enumerator.Current;
                        columns.Add(transform.gameObject);
                    }
                }
                finally
                {
                }
                // Recomputed for each leaf, so the last leaf scanned sets the limit. With 7
                // columns 100 wide, it is (7 - 1.5) * 100 = 550.
                maxOffset = (columns.Count - 1.5f) * x;
                int index = columns.IndexOf(controller.transform.parent.gameObject);
                // A researching leaf wins. The view scrolls to its column and the scan stops, so
                // later leaves cannot change the target or the limit.
                if (controller.IsResearching() && (scrollOffset == 0f))
                {
                    scrollOffset = index * x;
                    targetIndex = index;
                    break;
                }
                if (!controller.IsCompleted() && (index < targetIndex))
                {
                    targetIndex = index;
                }
            }
            // An offset below 1 means no researching leaf set one, or that leaf sat in column 0,
            // where the result is 0 either way. In that case the view falls back to the leftmost
            // incomplete column.
            if (scrollOffset < 1f)
            {
                scrollOffset = targetIndex * x;
            }
            if (scrollOffset > maxOffset)
            {
                scrollOffset = maxOffset;
            }
            // The position is reset first so that the offset is measured from the start, not added
            // to an earlier scroll. A negative x moves the content left toward later columns.
            this.m_scrollView.ResetPosition();
            this.m_scrollView.MoveRelative(new Vector3(-scrollOffset, 0f, 0f));
        }
    }

    public bool CanBeSoftReset()
    {
        return this.m_softResettable;
    }

    private void FixedUpdate()
    {
        LibraryTech techBeingResearched = this.m_library.GetTechBeingResearched();
        bool flag = techBeingResearched != null;
        // Leaves are rebuilt and the cancel button toggled only when research starts or stops, not
        // on every step. The state is stored only after this comparison.
        if (flag != this.m_isResearching)
        {
            this.UpdateUI();
            this.cancelButton.SetActive(flag);
        }
        this.m_isResearching = flag;
        if (this.m_isResearching)
        {
            TechConfig config = TechConfig.Get(techBeingResearched.id);
            // The icon sprite is set only when the icon turns visible. While it stays active, it
            // keeps the sprite it was first given.
            if (!this.techIcon.gameObject.activeSelf)
            {
                this.techIcon.gameObject.SetActive(true);
                this.techIcon.spriteName = config.GetIcon();
            }
            // This is rebuilt every step so that the time left shown counts down.
            this.descriptionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_researching"), UIMarkup.selectedItemNameColor, config.GetDisplayName()) + " - " + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), UIMarkup.GetTimeString(this.m_library.GetResearchTimeLeft()));
        }
        else
        {
            this.descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_choose");
            if (this.techIcon.gameObject.activeSelf)
            {
                this.techIcon.gameObject.SetActive(false);
            }
        }
    }

    public void Init()
    {
        this.UpdateResources();
        WinMgr.ModalInitHelper(base.gameObject, this.closeButton, null);
        this.cancelButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_cancel_button");
        UIEventListener listener = UIEventListener.Get(this.cancelButton);
        // Delegate.Combine adds this handler to any existing onClick handlers instead of replacing
        // them.
        listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(this.OnCancelButtonClicked));
    }

    private void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
    }

    private void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindow(base.gameObject);
        // nation stays null until SetLibrary runs, so an enable before binding only registers the
        // window.
        if (this.nation != null)
        {
            foreach (LibraryLeafController controller in this.nation.transform.GetComponentsInChildren<LibraryLeafController>(true))
            {
                controller.PopulateInfoPanel();
            }
        }
    }

    public void OnSoftReset()
    {
        if (this.nation != null)
        {
            foreach (LibraryLeafController controller in this.nation.transform.GetComponentsInChildren<LibraryLeafController>(true))
            {
                controller.OnSoftReset();
            }
        }
    }

    public void Reset()
    {
        // Every direct child of tree is deactivated, including the nation branch. SetLibrary
        // activates that branch again.
        int childCount = this.tree.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            this.tree.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetLibrary(EntityController library)
    {
        this.m_library = library;
        // If tree has no child named after TagEnum.DEFAULT, FindChild gives null and this line
        // throws.
        this.nation = this.tree.transform.FindChild(TagEnum.DEFAULT.ToString()).gameObject;
        this.m_softResettable = true;
        for (int i = 0; i < this.nation.transform.childCount; i++)
        {
            UnityEngine.GameObject child = this.nation.transform.GetChild(i).gameObject;
            // Only children named Level1Label through Level7Label get localized text. Other
            // children are left as they are.
            if (child.name == "Level1Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_1");
            }
            if (child.name == "Level2Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_2");
            }
            if (child.name == "Level3Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_3");
            }
            if (child.name == "Level4Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_4");
            }
            if (child.name == "Level5Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_5");
            }
            if (child.name == "Level6Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_6");
            }
            if (child.name == "Level7Label")
            {
                child.GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_level_7");
            }
        }
        this.nation.SetActive(true);
        this.scrollCollider.SetActive(true);
        foreach (LibraryLeafController controller in this.nation.transform.GetComponentsInChildren<LibraryLeafController>(true))
        {
            // Each leaf receives the library before Init, which is passed this window.
            controller.SetLibrary(library);
            controller.Init(this);
        }
        if (Util.ShouldShowOil())
        {
            this.ShowOilHud();
        }
        else
        {
            this.ShowNonOilHud();
        }
        this.UpdateUI();
        // AutoScroll runs last, after the leaves have been bound and refreshed.
        this.AutoScroll();
    }

    private void ShowNonOilHud()
    {
        this.oilContainer.SetActive(false);
        // Crowns is moved only if it is not already within 0.06 world units of the oil slot, so
        // calling this again does nothing. It shifts left by 407 local units into the space the
        // hidden oil container leaves.
        if (Mathf.Abs(this.crownsContainer.transform.position.x - this.oilContainer.transform.position.x) > 0.06f)
        {
            Vector3 localPosition = this.crownsContainer.transform.localPosition;
            localPosition.x -= 407f;
            this.crownsContainer.transform.localPosition = localPosition;
        }
    }

    private void ShowOilHud()
    {
        this.oilContainer.SetActive(true);
        // This is the reverse of ShowNonOilHud. Crowns moves right by 407 only when it sits on the
        // oil slot, so the two methods can be called in any order without drifting.
        if (Mathf.Abs(this.crownsContainer.transform.position.x - this.oilContainer.transform.position.x) < 0.06f)
        {
            Vector3 localPosition = this.crownsContainer.transform.localPosition;
            localPosition.x += 407f;
            this.crownsContainer.transform.localPosition = localPosition;
        }
    }

    public void UpdateResources()
    {
        PlayerModel model = Main.GetInstance().pm;
        this.goldLabel.text = NumericFormatter.ToDelimitedString(model.GetTotalStat(TagEnum.GOLD));
        this.foodLabel.text = NumericFormatter.ToDelimitedString(model.GetTotalStat(TagEnum.FOOD));
        // A missing oil label is logged instead of throwing. The gold, food and gem labels have no
        // such check.
        if (this.oilLabel != null)
        {
            this.oilLabel.text = NumericFormatter.ToDelimitedString(model.GetTotalStat(TagEnum.OIL));
        }
        else
        {
            DBG.Log("Oil label reference not set in LibraryTreeWinController.");
        }
        this.gemLabel.text = NumericFormatter.ToDelimitedString(model.GetTotalStat(TagEnum.GEMS));
    }

    public void UpdateUI()
    {
        foreach (LibraryLeafController controller in this.nation.transform.GetComponentsInChildren<LibraryLeafController>(true))
        {
            controller.UpdateUI();
        }
        this.UpdateResources();
    }

    private void OnCancelButtonClicked(UnityEngine.GameObject go)
    {
        string body;
        string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_cancel_title");
        // Elapsed time is the base time minus the time left. For example, with a base of 3600 and
        // 3000 left, 600 has elapsed. If that is more than FREE_CANCEL_BUFFER, the "half" text is
        // shown; otherwise the "full" text. Only the message changes here.
        if (this.m_library.GetBaseResearchTime() - this.m_library.GetResearchTimeLeft() > GlobalVars.FREE_CANCEL_BUFFER)
        {
            body = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_cancel_body_half");
        }
        else
        {
            body = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_cancel_body_full");
        }
        // OnCancelConfirmed runs only if the player confirms. Dismissing the popup takes no
        // action.
        WinMgr.GetInstance().ShowOkCancelPopup(title, body, new Action(this.OnCancelConfirmed), null);
    }

    private void OnCancelConfirmed()
    {
        this.m_library.CancelResearch();
    }
}
