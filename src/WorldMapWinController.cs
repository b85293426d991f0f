using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map of the combat select window: one node per campaign, the node of the current
/// timed event, and the node that finds a new multiplayer match (the combat select window handles
/// that one). Selecting a campaign node makes it the current campaign and shows it.
/// </summary>
public class WorldMapWinController : BaseDragMove<CampaignConfig>
{
    public GameObject campaignNode;
    public WorldMapNodeController findNewMatchNode;
    public WorldMapEventController eventNode;

    private bool m_isInitialized;
    private bool m_isInitializing;
    private CampaignMgr m_campaignMgr;

    private IEnumerator _Init()
    {
        while (Main.GetInstance().campaignMgr == null)
        {
            yield return 0;
        }
        // Cancelling only clears the flag; the rows are then built by the next Init.
        if (!m_isInitializing)
        {
            yield break;
        }
        m_campaignMgr = Main.GetInstance().campaignMgr;
        Util.Parent(campaignNode, gameObject);
        campaignNode.SetActive(false);
        MyInit();
    }

    public void Init()
    {
        m_isInitializing = true;
        Main.GetInstance().StartCoroutine(_Init());
    }

    public void CancelInitializing()
    {
        m_isInitializing = false;
    }

    public bool IsInitialized()
    {
        return m_isInitialized;
    }

    public bool IsInitializing()
    {
        return m_isInitializing;
    }

    public override void InitData(ref List<CampaignConfig> itemList)
    {
        itemList = Main.gameConfig.campaigns;
    }

    public override void InitPrefab(ref GameObject _slotPrefab)
    {
        _slotPrefab = campaignNode;
    }

    public override void InitDetail(GameObject obj, int realIndex)
    {
        obj.GetComponent<WorldMapNodeController>().Init(m_campaignMgr, Main.gameConfig.campaigns[realIndex].id, realIndex);
    }

    public override void ClickEvent(GameObject obj, int index)
    {
        WorldMapNodeController node = obj.GetComponent<WorldMapNodeController>();
        // Assigned, not added: recycled nodes get their handler again for the campaign they show.
        UIEventListener.Get(node.selectButton).onClick = delegate(GameObject go)
        {
            DBG.AddEventHistory("world_map_select_click:" + node.CampaignID);
            SelectCampaign(node.CampaignID);
        };
    }

    public override void Reset(GameObject obj)
    {
        obj.GetComponent<WorldMapNodeController>().Reset();
    }

    public override string UpdateName(GameObject obj)
    {
        return obj.name;
    }

    public override void UpdateUI(GameObject obj, int realIndex)
    {
        obj.GetComponent<WorldMapNodeController>().UpdateUI();
    }

    public override void CreateFinishCallback()
    {
        m_isInitialized = true;
        m_isInitializing = false;
        UpdateUI();
    }

    public void UpdateUI()
    {
        foreach (GameObject item in m_ItemList)
        {
            item.GetComponent<WorldMapNodeController>().UpdateUI();
        }
        CTWEventMgr ctwEventMgr = m_campaignMgr != null ? m_campaignMgr.GetCTWEventMgr() : null;
        if (eventNode != null && ctwEventMgr != null)
        {
            if (!eventNode.IsInitialized())
            {
                eventNode.Init(ctwEventMgr, 0);
            }
            eventNode.UpdateUI();
        }
    }

    public void CloseDetailWins()
    {
        foreach (GameObject item in m_ItemList)
        {
            DetailsWinController dwc = item.GetComponent<WorldMapNodeController>().dwc;
            if (dwc != null)
            {
                dwc.gameObject.SetActive(false);
            }
        }
        if (eventNode != null && eventNode.dwc != null)
        {
            eventNode.dwc.gameObject.SetActive(false);
        }
    }

    private void SelectCampaign(TagEnum campaignId)
    {
        m_campaignMgr.SetCampaign(m_campaignMgr.GetCampaignLevel(campaignId));
        CombatSelectWinController combatSelectWin = WinMgr.GetInstance().combatSelectWin;
        gameObject.SetActive(false);
        combatSelectWin.singlePlayerWin.SetActive(true);
        combatSelectWin.UpdateUI(false);
    }
}
