/*
 * Controls the popup shown when a research finishes, either a technology or a wonder. Init must
 * run once to wire the close and OK buttons. SetTech or SetWonder then fills the text and switches
 * which panel and sprites are visible, and it records the entity and a tech/wonder flag. The OK
 * handler passes that flag to CompleteResearch and hides the window. OnEnable and OnDisable keep
 * WinMgr's list of open windows in step with the window's visibility.
 */
using System;
using UnityEngine;

public class EventCompleteWinController : MonoBehaviour
{
	public UILabel titleLabel = null;
    public GameObject techPanel;
    public GameObject wonderPanel;
    public UITexture expansionSprite = null;
	public UISprite techSprite = null;
    public UISprite bookSprite = null;
    public UISprite iconSprite = null;
    public GameObject closeButton = null;
    public GameObject okButton;
    public UILabel okLabel;
    public UILabel bodyLabel;

    private EntityController m_ec = null;
	private bool m_isTech = false;

	public EventCompleteWinController()
	{
	}

	/// <summary>
	/// Wires the close button through WinMgr and adds an input handler to the OK button, so it
	/// should be called only once per window.
	/// </summary>
	public void Init()
	{
        WinMgr.ModalInitHelper(gameObject, closeButton, null);
        okLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
        okButton.AddComponent<InputHandler>().OnClickEventCallback += OnOkButton;
    }

	void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

    void OnEnable()
    {
        WinMgr.GetInstance ().AddOpenedWindow (gameObject);
    }

    public void SetTech(EntityController ec)
    {
        m_ec = ec;
        m_isTech = true;

        // The entity must have a technology being researched, and its id must be a key in the
        // game's tech table.
        LibraryTech tech = ec.GetTechBeingResearched();

        TechConfig staticTech = Main.gameConfig.techs[tech.id];

		titleLabel.text = staticTech.GetDisplayName() + Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_title");
		string completeString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_discovered"),
			staticTech.GetDisplayName());
		bodyLabel.text = UIMarkup.darkBrownColor + completeString + UIMarkup.darkPaleGreenColor + staticTech.GetFormattedDescriptionText().ToLower() + ".";

        bodyLabel.gameObject.SetActive(true);
        expansionSprite.gameObject.SetActive(false);
        techSprite.gameObject.SetActive(false);
        bookSprite.gameObject.SetActive(true);
        iconSprite.gameObject.SetActive(true);

        iconSprite.SetUISpriteNameUsingXmlId(staticTech.GetName());
        WinMgr.MakePixelPerfectTimesPercent(techSprite, 1.5f);

        wonderPanel.gameObject.SetActive(false);
        techPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// With isUpgrade, the body lists each level change that has an amount; without it, the body
	/// shows the entity's description.
	/// </summary>
	public void SetWonder(EntityController ec, bool isUpgrade = false)
    {
        m_ec = ec; 
        m_isTech = false;

        if (isUpgrade)
        {
			titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_wonder_complete_title");

			string completeString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_completed"),
				m_ec.GetDisplayName());

            var changeList = m_ec.GetNextLevelDataList();

            string levelDesc = string.Empty;
            for (int i = 0; i < changeList.Count; ++i)
            {
                // Changes with no amount are left out of the list.
                if (string.IsNullOrEmpty(changeList[i].changedAmount))
                {
                    continue;
                }

                // A negativeChange of 1 prefixes "-", anything else "+"; for example subtitle
                // "Gold", amount "10" and flag 0 give "Gold+10".
                string levelSub = changeList[i].subtitle + (changeList[i].negativeChange == 1 ? "-" : "+")
                                        + changeList[i].changedAmount;

                levelDesc += string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_wonder_seperator"), levelSub);

            }

            bodyLabel.text = UIMarkup.darkBrownColor + completeString + "\n" + UIMarkup.darkPaleGreenColor + levelDesc;

        }
        else
        {
			titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_wonder_complete_title");

			string completeString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_complete_completed"),
				m_ec.GetDisplayName());
			bodyLabel.text = UIMarkup.darkBrownColor + completeString + "\n" + UIMarkup.darkPaleGreenColor + m_ec.GetDescription();
        }

        bodyLabel.gameObject.SetActive(true);
        bookSprite.gameObject.SetActive(false);
        iconSprite.gameObject.SetActive(false);

        expansionSprite.gameObject.SetActive(true);
        Debug.Log(m_ec.ToString());
		techSprite.SetUISpriteNameUsingXmlId(m_ec.entityId.ToString());
        WinMgr.MakePixelPerfectTimesPercent(techSprite, 1.6f);

        techSprite.gameObject.SetActive(true);
        wonderPanel.gameObject.SetActive(true);
        techPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Completes the research with the flag set by the last SetTech or SetWonder call, so one of
	/// them must have run first or m_ec is null.
	/// </summary>
	void OnOkButton()
	{
		m_ec.CompleteResearch(m_isTech);
		WinMgr.GetInstance().SetActiveAnimated(gameObject,false);

		DBG.AddEventHistory("research_complete_ok");
	}
}
