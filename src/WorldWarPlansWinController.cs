/*
 * Runs the world war plans window. When the player is in an alliance it builds one plan card per
 * configuration from the manager; otherwise it shows a panel that points the player toward the
 * alliance gate. ShowPlanWin is the entry point: it stores the manager, rebuilds the cards from
 * scratch and refreshes the resource header. OnEnable and OnDisable register the window with the
 * window manager, and a card calls UpdateResources after each successful donation.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix]
public class WorldWarPlansWinController : MonoBehaviour 
{

    public UIScrollView scrollView;
    public GameObject planGrid;
    public GameObject planSlot;
    /// <summary>
    /// Kept in step with the children of planGrid; ClearSlots empties both together.
    /// </summary>
    private List<WorldWarPlanSlotController> m_slotControllers = new List<WorldWarPlanSlotController>();
    public GameObject closeButton;
    public UILabel descLabel;
    public UILabel goldLabel;
    public UILabel foodLabel;
    public UILabel oilLabel;
    public UILabel gemLabel;
    public GameObject oilContainer;
    public UISprite gemSprite;
    public Transform oilChild;
    public Transform foodChild;
    public GameObject notInAlliancePanel;
    public UILabel reqLabel;
    public GameObject alliancesButton;
    public UILabel alliancesLabel;

    private WorldWarPlanMgr m_worldWarPlanMgr;


    private void ClearSlots()
    {
        // Walks backward from the last child, destroying every child of planGrid.
        for (int i = planGrid.transform.childCount - 1; i >= 0; --i)
        {
            NGUITools.Destroy(planGrid.transform.GetChild(i).gameObject);
        }
        m_slotControllers.Clear();
    }

    /// <summary>
    /// Hides the planSlot template under the window so it is used only as the source for clones.
    /// </summary>
    public void Init()
    {
        Util.Parent(planSlot, gameObject);
        NGUITools.SetActive(planSlot, false);
        descLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_plan_description");

        UIEventListener.Get(alliancesButton).onClick += (go) =>
        {
            // The button acts only when an alliance gate exists. A built gate closes both world
            // war windows and opens the alliance manager; an unbuilt gate closes them and centers
            // the camera on the gate instead.
            EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
            if (gate != null)
            {
                if (gate.IsConstructed())
                {
                    WinMgr.GetInstance().HideWorldWar();
                    WinMgr.GetInstance().HideWorldWarPlans();
                    WinMgr.GetInstance().ShowAllianceManagerWin();
                }
                else
                {
                    WinMgr.GetInstance().HideWorldWar();
                    WinMgr.GetInstance().HideWorldWarPlans();
                    Util.CenterCameraOnIsoPosition(gate.isobody.position, delegate ()
                    {
                    });
                }
            }
        };
        WinMgr.ModalInitHelper(gameObject, closeButton, Main.GetInstance().ShowMainCameraRender);
    }

    private void InitSlots()
    {
        foreach (var plan in m_worldWarPlanMgr.GetConfigs())
        {
            // Each configuration gets its own card, named after its tag string.
            GameObject planObj = NGUITools.AddChild(planGrid, planSlot);
            planObj.GetComponent<WorldWarPlanSlotController>().Init(plan.id, m_worldWarPlanMgr);
            planObj.name = Tag.GetStringFromTag(plan.id);
            planObj.SetActive(true);
            m_slotControllers.Add(planObj.GetComponent<WorldWarPlanSlotController>());

        }
        // Asks the grid to lay out the newly added cards.
        planGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    private void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }


    // this gets called every time the war planning window is shown
    private void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindow(gameObject);
        UpdateUI();
    }

    public void ShowPlanWin(WorldWarPlanMgr planMgr)
    {
        // Stored before InitSlots runs, because InitSlots and each card's Init read it.
        m_worldWarPlanMgr = planMgr;
        ClearSlots();
        if (Main.GetInstance().pm.IsInAlliance())
        {
            notInAlliancePanel.SetActive(false);
            InitSlots();
        }
        else
        {
            notInAlliancePanel.SetActive(true);
            // The prompt text depends on the gate: "world_war_req" if it is built,
            // "world_war_req_no_gate" if not. With no gate at all, both labels keep their previous
            // text.
            EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
            if (gate != null)
            {
                if (gate.IsConstructed())
                {
                    reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req");
                    alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_alliances_tab");
                }
                else
                {
                    reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req_no_gate");
                    alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("show_me");
                }
            }
        }
        UpdateUI();
    }

    public void UpdateResources()
    {
        PlayerModel pm = Main.GetInstance().pm;
        goldLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GOLD));
        foodLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.FOOD));
        oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
        // The oil container is toggled only when its active state must change. The gem sprite is
        // re-anchored to food when oil is hidden and to oil when it is shown. A null oilContainer
        // skips this entirely.
        if (!Util.ShouldShowOil())
        {
            if (oilContainer != null && oilContainer.activeSelf == true)
            {
                oilContainer.SetActive(false);
                gemSprite.SetAnchor(foodChild);
            }
        }
        else
        {
            if (oilContainer != null)
            {
                if (oilContainer.activeSelf == false)
                {
                    oilContainer.SetActive(true);
                    gemSprite.SetAnchor(oilChild);
                }
                oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
            }
        }
        gemLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GEMS));
    }

    public void UpdateSlots()
    {
        foreach (var slot in m_slotControllers)
        {
            slot.UpdateUI();
        }
    }

    /// <summary>
    /// Refreshes only the resource header; cards update themselves through their own FixedUpdate or
    /// through UpdateSlots.
    /// </summary>
    public void UpdateUI()
    {
        UpdateResources();
    }
}
