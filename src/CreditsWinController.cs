/*
 * Builds and scrolls the credits window. Init hides the slot template, clones one slot per
 * configured credit, sorts the grid by each slot's order, stores the clip height and the wrap
 * height, and hooks the close button. While enabled, Update moves the content up each frame and
 * restarts it from below once it passes the wrap height. OnEnable and Update use the sizes Init
 * stores, which are zero before Init runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class CreditsWinController : MonoBehaviour {
    public GameObject creditsSlotContainer;
    public GameObject creditsSlot;
    public GameObject closeButton;
    public UILabel windowTitle;

    private List<CreditsSlotController> m_slotControllers;
    private int m_count;
    private float m_resetPos;
    private float m_clippingSize;

    public CreditsWinController(){
        m_slotControllers = new List<CreditsSlotController>();
    }

    public void Init() {
        // The template stays inactive; only its clones are shown.
        NGUITools.SetActive(creditsSlot, false);
        WinMgr.BlockInput(gameObject);

        windowTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("credits_title");

        foreach(var slotConfig in Main.gameConfig.credits){
            var slot = NGUITools.AddChild(creditsSlotContainer,creditsSlot);
            slot.name = slotConfig.name;
            var controller = slot.GetComponent<CreditsSlotController>();
            controller.Init(slotConfig.name, slotConfig.titleID, slotConfig.order);
            m_slotControllers.Add(slot.GetComponent<CreditsSlotController>());
            NGUITools.SetActive(slot, true);
        }

        creditsSlotContainer.GetComponent<UIGrid>().repositionNow = true;
        creditsSlotContainer.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Custom;
        // Ascending order keeps slots in XML sequence, since orders are numbered as the nodes are
        // read.
        creditsSlotContainer.GetComponent<UIGrid>().onCustomSort += (left, right) =>{
            var leftController = left.GetComponent<CreditsSlotController>();
            var rightController = right.GetComponent<CreditsSlotController>();
            if(leftController.order > rightController.order){
                return 1;
            }
            else if(leftController.order < rightController.order){
                return -1;
            }
            return 0;
        };

        m_clippingSize = creditsSlotContainer.GetComponent<UIPanel>().baseClipRegion.w;
        var slotHeight = (creditsSlot.collider as BoxCollider).size.y;
        var count = m_slotControllers.Count;
        // Wrap height is half the clip height plus all slots stacked: clip 400, slot height 50 and
        // 10 slots give 200 + 500 = 700.
        m_resetPos = m_clippingSize / 2.0f + slotHeight*count;

        UIEventListener.Get(closeButton).onClick += (GameObject go) =>{
            WinMgr.GetInstance().HideCreditsWin();
        };
    }

    void OnDisable() {
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    void OnEnable() {
        WinMgr.GetInstance().AddOpenedWindow(this.gameObject);
        creditsSlotContainer.GetComponent<UIScrollView>().ResetPosition();
        // Starts the content 7/8 of the clip height lower, so it first appears near the bottom.
        creditsSlotContainer.GetComponent<UIScrollView>().MoveRelative(new Vector3(0,-m_clippingSize*7.0f/8.0f,0));
    }

    void Update() {
        // Moves a fixed 3 units per frame, so scroll speed follows frame rate.
        creditsSlotContainer.GetComponent<UIScrollView>().MoveRelative(new Vector3(0,3,0));
        if(creditsSlotContainer.transform.localPosition.y > m_resetPos){
            creditsSlotContainer.GetComponent<UIScrollView>().ResetPosition();
            // After a wrap, content restarts a full clip height lower than it does on enable.
            creditsSlotContainer.GetComponent<UIScrollView>().MoveRelative(new Vector3(0,-m_clippingSize,0));
        }
    }
}
