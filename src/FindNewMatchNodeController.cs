/*
 * Fills in the combat screen's find-opponent panel from player state: trophy rating, age gate,
 * next match cost, league lock and matchmaking availability. Init and OnEnable both cache the
 * select button's UIButton and then call UpdateUI, so the panel is redrawn each time it is
 * activated. While the league is locked, UpdateUI restarts a looping coroutine that pulses the
 * league-closed label's alpha, and it stops that coroutine once the league is unlocked.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 
/// 战斗界面的 寻找对手 node 进入战斗后的时候 combatNode controller 会被隐藏或直接销毁
/// </summary>
public class FindNewMatchNodeController : MonoBehaviour {

	public GameObject selectButton;
	public UILabel selectButtonLabel;
	public UILabel titleLabel;
	public UILabel leagueCloseLabel;
	public UILabel subtitleLabel;
	public UILabel ageLabel;
	public UILabel costLabel;
	public GameObject coinCountWin;
	public UILabel coinCountLabel;
	public UILabel medalLabel;
	public UISprite findOpponentButton;

	/// <summary>
	/// Looked up lazily from selectButton; UpdateUI writes its sprites, so Init or OnEnable must
	/// have set it first.
	/// </summary>
	UIButton selectUIButton;

	public void Init() {
				
		if( selectUIButton == null) {
			selectUIButton = selectButton.GetComponent<UIButton>();
		}
		UpdateUI();
					
	}

	public void OnEnable() {

		// cache the button
		if( selectUIButton == null) {
			selectUIButton = selectButton.GetComponent<UIButton>();
		}
		UpdateUI();
		
	}

	public void Show() {	
				
	}

	public void UpdateUI() {									
		PlayerModel pm = Main.GetInstance().pm;		
		
		// medals
		int medals = (int)Main.GetInstance().psm.rating;
		medalLabel.text = "[trophylarge]" + NumericFormatter.ToDelimitedString( medals );
		
		// see if we are locked out due to age
		if( pm.GetAge() < 3 ) {						
			
			titleLabel.text = "[FF0000]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_age_required_title");			
			subtitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_age_subtitle");
			costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc( "combat_match_cost" );


		} else {
			
			titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_age_required_title");
			subtitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_age_subtitle");
			ageLabel.gameObject.SetActive( false );

			int matchesPlayerCanAfford = pm.GetTotalStat( GlobalVars.nextMatchCostKey );
			string costString = string.Empty;
									
			// When the stat is below the next match cost, the number gets the error colour prefix;
			// both branches set the same cost label text.
			if( matchesPlayerCanAfford < pm.GetNextMatchCost() ) {
				// player can't afford more than this match
				costString += UIMarkup.errorColor + NumericFormatter.ToDelimitedString(pm.GetNextMatchCost() );
				costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_match_cost");				
				
			} else {
				costString += NumericFormatter.ToDelimitedString(pm.GetNextMatchCost());
				costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_match_cost");				
				
			}



			if( LeagueMgr.instance.IsLeagueUnlock() ) {
				// Stopped by its string name because it is started by name; this ends any pulse
				// left over from an earlier locked state.
				StopCoroutine( "DoAlphaChange" );
				leagueCloseLabel.gameObject.SetActive( false );
			} else {
				leagueCloseLabel.gameObject.SetActive( true );
				leagueCloseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("league_rest");
				// Stopping before starting keeps a single pulse loop when UpdateUI runs again, for
				// example on every OnEnable.
				StopCoroutine( "DoAlphaChange" );
				StartCoroutine( "DoAlphaChange" );

			}
			costString += "[coinlarge]";
			coinCountLabel.text = costString;
			
			// Every button state uses the same dead sprite, so pressing shows no visual change.
			if( GlobalVars.matchmakingUnavailable ) {
				findOpponentButton.spriteName = "ButtonDEAD";
				selectUIButton.normalSprite = "ButtonDEAD";
				selectUIButton.hoverSprite = "ButtonDEAD";
				selectUIButton.pressedSprite = "ButtonDEAD";
			} else {
				findOpponentButton.spriteName = "ButtonGreen";
				selectUIButton.normalSprite = "ButtonGreen";
				selectUIButton.hoverSprite = "ButtonGreen";
				selectUIButton.pressedSprite = "ButtonGreenDOWN";
			}
		}	
							
	}



	/// <summary>
	/// Runs until stopped: every 2 s it starts a 2 s tween to 1.0 if alpha is below 0.6, or else to
	/// 0.2. Starting at 1.0, the first tween goes to 0.2 and the next goes back to 1.0.
	/// </summary>
	IEnumerator DoAlphaChange() {
		leagueCloseLabel.alpha = 1.0f;
		while( true ) {
			TweenAlpha.Begin( leagueCloseLabel.gameObject , 2.0f,  leagueCloseLabel.alpha < 0.6f ? 1.0f :0.2f );

			yield return new WaitForSeconds( 2.0f );
			
		}
	}






}
