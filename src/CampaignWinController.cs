/*This class allows updating and getting info from the controller. Also, this class manages the dot controllers. */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// Builds one pooled dot object per campaign entry under dotsWin, tracks which dot is selected and
/// refreshes the attack panel for it. The static manager must be set through SetReferences before
/// Init runs, because _Init reads its dots list.
/// </summary>
public class CampaignWinController : MonoBehaviour {

	/*		PUBLIC VARS		*/
    public static bool firstCrash = false;
	// references
	public GameObject attackWin;
	public GameObject attackButton;
    public GameObject winButton;

	// Labels
	public UILabel attackLabel;
	public UILabel attackButtonLabel;
	public UILabel rewardsLabel;
    public UILabel rewardsSubLabel;
    private GameObject rewardsContainer;

	public UILabel titleLabel;
	public UILabel rewardLabel;
	public UILabel descriptionLabel;

	// Dots
	public CampaignDotController selectedDotController;
	public GameObject dotsWin;
	private List<CampaignDotController> m_campaignDotControllers;
	private static CampaignMgr m_campaignMgr;

    /*		PRIVATE VARS		*/
    private GameObject campaignDotPrefab;

	/*		FUNCTIONS		*/
	//Star attack corotuine that is called when the "Attack" button is pushed.
	public IEnumerator LoadBattleDataAndAsset()
    {
        // A two-unit loading bar is registered and its step started before the one-frame yield, so
        // the bar can appear before the attack work below runs.
        WinMgr.GetInstance().RegisterLoadingBar(2f);
        WinMgr.GetInstance().StartLoadingBarStep("battle_load_file", 2f);
        yield return null;
        Analytics.Platform.BattleFunnelPveEvent("attack", this.selectedDotController.GetDot().mapFile);
        DBG.AddEventHistory("campaign_win_attack_click");
        WinMgr.GetInstance().combatSelectWin.Hide();
        // The manager is told about the attack first, then Main starts the predefined map attack
        // with the dot's map file and ftue flag.
        m_campaignMgr.StartAttack(this.selectedDotController.GetDot());
        Main.GetInstance().StartPredefinedSingleplayMapAttack_PredefinedTroops(this.selectedDotController.GetDot().mapFile, false, this.selectedDotController.GetDot().ftue);
    }



	/*	INITIALIZE	*/
	//INTERNAL
	private void _Init(){

		//CACHING ASSETS LOAD OUT
        campaignDotPrefab = UIAssetMgr.LoadPrefab("CampaignDot", true);

		// The label's parent is cached as the container that UpdateUI shows or hides.
		rewardsContainer = rewardsLabel.transform.parent.gameObject;
		attackLabel.gameObject.SetActive(false);
		// An existing handler is reused, and one is added only when the button has none.
		InputHandler attackButtonHandler = attackButton.GetComponent<InputHandler>();
		if(attackButtonHandler==null){
			attackButtonHandler=attackButton.AddComponent<InputHandler>();
		}
		attackButtonHandler.OnClickEventCallback+=()=>{
             if (gameObject.activeInHierarchy)
            {
                // Stopping by name before starting keeps a single load coroutine running when the
                // button is clicked repeatedly; the string form of StartCoroutine is what lets
                // StopCoroutine(string) find it.
                StopCoroutine("LoadBattleDataAndAsset");
                StartCoroutine("LoadBattleDataAndAsset");
            }
		};

        InputHandler attackWinHandler = (InputHandler)this.winButton.GetComponent("InputHandler");
        if (attackWinHandler == null)
        {
            attackWinHandler = (InputHandler)this.winButton.AddComponent("InputHandler");
        }
        attackWinHandler.OnClickEventCallback += () =>
        {
            if (gameObject.activeInHierarchy)
            {
                DBG.AddEventHistory("campaign_win_win_click");
                // After conquering, a full refresh redraws the panel and every dot with the new
                // state.
                m_campaignMgr.Conquer(selectedDotController.GetDot());
                UpdateUI(true, true);		
            }
        };

		//Init global vars
		m_campaignDotControllers = new List<CampaignDotController>();
		// Marks the first configured dot so it becomes the default selection.
		bool isFirst = true;

		//Returning campaignDot prefabs back to GameObjectFactory
        for (int i = dotsWin.gameObject.transform.childCount - 1; i >= 0; i--)
        {
            GameObjectFactory.PutOneBackFromPrefab(campaignDotPrefab, dotsWin.transform.GetChild(i).gameObject);
        }
		//Setting the dotControllers with the mapInfo
		foreach (CampaignDotConfig dot in m_campaignMgr.dots){
			// Each dot takes its name from the config id and its position from the config, its
			// rotation from the prefab and unit scale.
			GameObject dotGO = GameObjectFactory.GetOneFromPrefab(campaignDotPrefab);
			dotGO.name=dot.id.ToString();
			dotGO.transform.parent=dotsWin.transform;
			dotGO.transform.localPosition=dot.position;
            dotGO.transform.localRotation = campaignDotPrefab.transform.localRotation;
			dotGO.transform.localScale=Vector3.one;
            dotGO.SetActive(true);

			CampaignDotController dotController=dotGO.GetComponent<CampaignDotController>();
			dotController.Init(m_campaignMgr, dot);
			m_campaignDotControllers.Add(dotController);

			// The click callback is attached only when the dot has no InputHandler yet; a click
			// makes that dot the selection and refreshes with the defaults true, true.
			if(dotController.GetComponent<InputHandler>()==null){
				dotController.gameObject.AddComponent<InputHandler>().OnClickEventCallback+=()=>{
				DBG.AddEventHistory("campaign_win_dot_click:"+dotController.transform.name);
				selectedDotController=dotController;
				UpdateUI();
                Analytics.Platform.BattleFunnelPveEvent("tap_node", dot.mapFile);
				};
			}
			// Dots are drawn with onClick false here, and the final UpdateUI below redraws them.
			dotController.UpdateUI(false);
			if(isFirst){
				selectedDotController=dotController;
				isFirst=false;
			}
		}

		UpdateUI(true,true);
	}
	//EXTERNAL
	public void Init(){
		// Every exception from _Init is logged. The first one also forces low-memory mode for the
		// soft reset and then starts it.
		try{
			_Init();
		}catch(Exception e){
            if (!firstCrash)
            {
                firstCrash = true;
                GlobalVars.forceLowMemoryModeOnSoftReset = true;
                Main.GetInstance().SoftReset();
            }
			DBG.Log(e.Message, DBG.LogSeverity.ERROR);
		}
	}

	public bool IsInitialized(){
		// This reports only whether SetReferences received a manager, not whether _Init completed.
		return !(m_campaignMgr==null);
	}

	/// <summary>
	/// Because _Init ends with UpdateUI(true, true), this second call leaves the attack window
	/// hidden and the dots drawn with onClick false after each enable.
	/// </summary>
	public void OnEnable() {
		Init();
		UpdateUI(false,false);
	}

	public static void SetReferences(CampaignMgr campaignMgr)
    {
		m_campaignMgr = campaignMgr;
	}

	public void Show() {
	}

	/// <summary>
	/// Nothing happens while no dot is selected. Otherwise the attack window is moved onto the
	/// selected dot's local position.
	/// </summary>
	public void UpdateUI(bool showAttackWin = true, bool onClick = true) {
		if(selectedDotController!=null){
			attackWin.SetActive(showAttackWin);
			Vector3 newLocalPos=selectedDotController.transform.localPosition;
			attackWin.transform.localPosition=newLocalPos;
			CampaignDotConfig dot=selectedDotController.GetDot();
			// The attack button needs both the dot's own canAttack flag and the manager's
			// reachability check.
			if(dot.canAttack && m_campaignMgr.CanBeReached(dot)){
				attackButton.SetActive(true);
			}else{
				attackButton.SetActive(false);
			}
			string map=CampaignMgr.GetMapID(m_campaignMgr.GetCurrentCampaign(), dot.id);
			// A descriptionID of 0 falls back to a generic localized message.
			if (dot.descriptionID == 0)
			{
				descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_missing_desc");
			}
			else
			{
				descriptionLabel.text = LocMgr.instance.Get(dot.descriptionID);
			}
            // There are three cases. A max-star dot shows the conquered text, a dot with rewards
            // lists the amounts, and any other dot hides the container.
            if (dot.HasMaxStars())
            {
                rewardsContainer.SetActive(true);
                rewardsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_conquered") + " ";
                rewardsSubLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_reward_title") + "";
            }
			else if(dot.hasReward)
			{
                rewardsContainer.SetActive(true);
                rewardsSubLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_reward_title") + "";
                rewardsLabel.text = "";

				foreach(DeltaConfig reward in dot.rewards){
					int rewardAmount;
					TagEnum rewardTag = reward.tag;
					// Saved resources for this map replace the configured amount for each reward
					// tag.
					if(Main.GetInstance().campaignMgr.HasSavedCampaignResources(map)){
						rewardAmount = Main.GetInstance().campaignMgr.GetResourceForCampaign(map,rewardTag);
					}
					else{
						rewardAmount = reward.GetAmount();
					}
					rewardsLabel.text +=NumericFormatter.ToDelimitedString(rewardAmount.ToString())+UIMarkup.GetResourceTextIcon(rewardTag)+" ";
				}
                for (int i = 0; i < dot.collectibles.Count; i++)
                {
                    DeltaConfig reward = dot.collectibles[i];
                    TagEnum rewardTag = reward.tag;
					int rewardAmount=reward.GetAmount();
                    // A newline goes before the first collectible only when rewards were listed.
                    // For example, two rewards and two collectibles give "r1 r2 ", then a newline,
                    // then c1 and c2 with no separator between them.
                    if (dot.rewards.Count > 0 && i == 0)
                    {
						rewardsLabel.text += "\n" + NumericFormatter.ToDelimitedString(rewardAmount.ToString()) + UIMarkup.GetResourceTextIcon(rewardTag) + "";
                    }
                    else
                    {
						rewardsLabel.text += NumericFormatter.ToDelimitedString(rewardAmount.ToString())+ UIMarkup.GetResourceTextIcon(rewardTag)+"";
                    }
                }
			}
			else{
				rewardsLabel.text="";
                rewardsSubLabel.text = "";
                rewardsContainer.SetActive(false);
			}
			attackButtonLabel.text=Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_attack");

			// Every dot is redrawn, not only the selected one, with the same onClick value.
			foreach(CampaignDotController dotController in m_campaignDotControllers){
				dotController.UpdateUI(onClick);
			}

			titleLabel.text=m_campaignMgr.GetCampaignName(m_campaignMgr.GetCurrentCampaign());

			rewardLabel.text="";
			// Campaign-wide rewards are rebuilt from empty on every call, each followed by a
			// space.
			foreach (DeltaConfig r in Main.GetInstance().campaignMgr.GetCampaignRewards()) {
				rewardLabel.text+=NumericFormatter.ToDelimitedString(r.GetAmount())+UIMarkup.GetResourceTextIcon(r.tag)+" ";
			}

            // The direct win button appears only in godMode, and only for an attackable, reachable
            // dot that lacks max stars.
            if (Main.godMode)
            {
                winButton.SetActive((dot.canAttack && m_campaignMgr.CanBeReached(dot) && !dot.HasMaxStars()));
            }
            else
            {
                winButton.SetActive(false);
            }

            // When the window is hidden, the description and reward text filled in above are
            // cleared again.
            if (!showAttackWin)
            {
                descriptionLabel.text = "";
                rewardsLabel.text = "";
            }
		}
	}
}
