/*
 * Shows the campaign-victory window. UpdateUI fills the title, a reward line and a body message
 * each time the window is enabled, and Start wires the two buttons. The advance button's click
 * repeats the age check that UpdateUI uses to tint it. When the player's age meets the next
 * campaign's requirement, the click hides the window and runs AdvanceToNextCampaign, which gives
 * rewards, advances and loads the campaign, then refreshes the combat-select window. The decline
 * button only hides the window.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class CampaignAdvanceWinController : MonoBehaviour {
  public GameObject advanceButton;
  public UISprite advanceSprite;
  public GameObject choice1Button;
  public UILabel choice1Label;
  public GameObject choice2Button;
  public UILabel choice2Label;
  public GameObject dontButton;
  public UILabel advanceButtonLabel;


  public UILabel titleLabel;
  public UILabel bodyLabel;
  public UILabel rewardLabel;


  /// <summary>
  /// Rewards are given before the campaign is advanced, and the combat-select window is refreshed
  /// last, after the new campaign has loaded.
  /// </summary>
  public void AdvanceToNextCampaign() {
    GetCampaignMgr().GiveCampaignRewards();
    GetCampaignMgr().AdvanceToNextCampaign();
    GetCampaignMgr().LoadCampaign();
    WinMgr.GetInstance().combatSelectWin.UpdateUI();
	}

	public void CloseAll() {
		WinMgr.GetInstance().SetActiveAnimated(this.gameObject, false);
	}

	public CampaignMgr GetCampaignMgr() {
		return Main.GetInstance().campaignMgr;
	}

	public void OnEnable() {
		UpdateUI();
	}

	public void Start() {
		// Handlers are added in Start, which runs once per component, so each button gets a single
		// click callback.
		InputHandler dontButtonHandler = dontButton.AddComponent("InputHandler") as InputHandler;
		dontButtonHandler.OnClickEventCallback += delegate() {
			DBG.AddEventHistory("campaign_advance_dontih_click");
			// Hides the window directly, without the animated path that CloseAll uses.
			NGUITools.SetActive(this.gameObject, false);
		};

		InputHandler advanceButtonHandler = advanceButton.AddComponent("InputHandler") as InputHandler;
		advanceButtonHandler.OnClickEventCallback += delegate() {
			// This is the same comparison UpdateUI uses to choose the grey tint; when the age is
			// too low the click does nothing and the window stays open.
			if (Main.GetInstance().pm.GetAge() >= GetCampaignMgr().GetNextCampaignAgeRequirement()) {
				DBG.AddEventHistory("campaign_advance_click");
				NGUITools.SetActive(this.gameObject, false);
				AdvanceToNextCampaign();
			}
		};
	}

	public void UpdateUI() {
    titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_victory");
    // The heading is followed by each reward as a formatted amount, its resource icon and a space;
    // with no rewards only the heading and colon remain.
    rewardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_rewards") + ": ";

    foreach(DeltaConfig delta in GetCampaignMgr().GetCampaignRewards()) {
      rewardLabel.text += NumericFormatter.ToDelimitedString(delta.GetAmount()) + UIMarkup.GetResourceTextIcon(delta.tag) + " ";
    }

    // There are three body texts: locked (age too low, grey tint, naming the required age), ready
    // (green tint, naming the next campaign), or all campaigns conquered.
    if (GetCampaignMgr().HasNextCampaign())
    {
      if (Main.GetInstance().pm.GetAge() < GetCampaignMgr().GetNextCampaignAgeRequirement()) {
        bodyLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_advance_unlock"), Age.GetAgeName(GetCampaignMgr().GetNextCampaignAgeRequirement()));
        
      	this.advanceSprite.color = Color.grey;
      } else {
        bodyLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_advance"), GetCampaignMgr().GetCampaignName(GetCampaignMgr().GetNextCampaign()));
        
      	this.advanceSprite.color = Color.green;
      }
      
      this.advanceButton.SetActive(true);
    }
    else
    {
      bodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_all_conquered");
      // The button is also shown when every campaign is conquered, and its tint is left as it was.
      this.advanceButton.SetActive(true);
    }
  }

}
