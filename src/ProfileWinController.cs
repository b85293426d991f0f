/*
 * Profile window controller: Init fills the section titles with localized text, hooks the close
 * button to WinMgr.HideProfileWin and shows the player's level. It is the only method here that
 * sets any label.
 */
using UnityEngine;

public class ProfileWinController : MonoBehaviour
{
	public GameObject	closeButton;
	public UILabel 		playerName;
	public UILabel 		playerLevel;
	public UILabel 		playerNation;
	public UILabel 		playerAlliance;
	public UILabel 		attacksTitle;
	public UILabel		defensesTitle;
	public UILabel		donatedTitle;
	public UILabel		recievedTitle;
	public UILabel		achievementsTitle;
	public UILabel		completedTitle;
	public UILabel		attacksLabel;
	public UILabel		defensesLabel;
	public UILabel		donatedLabel;
	public UILabel		recievedLabel;
	public UILabel		medalsLabel;
	public UISprite		leagueSprite;

    public void Init()
    {
        attacksTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_attacks");
        defensesTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_defenses");
        donatedTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_donated");
        recievedTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_recieved");
        achievementsTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_achievements");
        completedTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("profile_win_completed");

        // The handler is added with +=, so each call to Init adds another one alongside any
        // already on the button.
        UIEventListener.Get(closeButton.gameObject).onClick += delegate(GameObject go)
        {
            WinMgr.GetInstance().HideProfileWin();
        };
		
		playerLevel.text = Main.GetInstance().pm.GetPlayerLevel().ToString ();
	}
}
