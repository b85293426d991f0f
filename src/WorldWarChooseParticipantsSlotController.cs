/*
 * Shows one alliance member as a numbered row in the choose-participants list, with a button that
 * toggles that member in or out of the war. Init stores the member, fills the labels that stay
 * fixed and wires the button. UpdateUI recolors the button and its label from the member's
 * worldWarStatus and worldWarPreference flags. A toggle flips the local status, tells the
 * participants window and the server, and then refreshes that window and this row.
 */
using System;
using UnityEngine;

public class WorldWarChooseParticipantsSlotController : MonoBehaviour {
	
	public UILabel 		slotNumber;
	
	public UILabel 		level;
	public UISprite 	leagueBadge;
	
	public UILabel 		playerName;
	public UILabel 		allianceRank;
	public UILabel 		ageNationLabel;
	
	public GameObject 	activateButton;
	public UISprite 	activateSprite;
	public UILabel 		activateLabel;
	
	public GameObject 	inactiveSprite;
	
	ClanMember 			m_member;
	/// <summary>
	/// Static, so every row shares it. Black marks it as not yet captured, and the first Init
	/// copies the prefab's name color into it for rows of other members.
	/// </summary>
	static Color		originalNameColor = Color.black;

	public WorldWarChooseParticipantsSlotController() {
	}

	public void Init(ClanMember member, int numberInList) {
		m_member = 	member;
		if (originalNameColor == Color.black) {
			originalNameColor = playerName.color;
		}


		var listener = UIEventListener.Get(activateButton);
		// Assigned with =, so calling Init again replaces the handler instead of stacking it.
		// Members whose preference is off cannot be toggled.
		listener.onClick = delegate(GameObject go) {
			if (m_member.worldWarPreference) {
				m_member.worldWarStatus = !m_member.worldWarStatus;
				if (m_member.worldWarStatus) {
					WinMgr.GetInstance().worldWarChooseParticipants.AddCombatant(m_member.id.id);
				} else {
					WinMgr.GetInstance().worldWarChooseParticipants.RemoveCombatant(m_member.id.id);
				}
				// The row and window update at once from the local flag; the server callback's
				// result is not used.
				Main.GetInstance().GetServer().SetWorldWarStatus(Main.GetInstance().pm.GetClanId2(), m_member.id.id, m_member.worldWarStatus, delegate(bool success) {
					
				});
				WinMgr.GetInstance().worldWarChooseParticipants.UpdateUI();
				UpdateUI();
			}
		};
		
		
		// numberInList is zero-based, so 0 shows as "1.".
		slotNumber.text = 				(numberInList +1) + ".";
		
		string leagueBadgeId = "League_Empty";
		// A badge is shown only when a league is set for the current season. Example: league 2,
		// division 1 gives "League_2_1"; otherwise the empty badge is used.
		if (m_member.league > -1 && LeagueMgr.instance.GetCurrentSeason() == m_member.season) {
			leagueBadgeId = "League_" + m_member.league + "_"+ m_member.division;
		}

		leagueBadge.SetUISpriteNameUsingXmlId(leagueBadgeId);
		
		level.text = 					Main.GetInstance().pm.GetLevel(m_member.xp).ToString();
		
		if (m_member.id.id == Main.GetInstance().pm.GetPlayerID().id){
			playerName.color = 	new Color(1.0f, 1.0f, 1.0f);
			playerName.text = 	UIMarkup.playerColor +	Util.UnicodeUnEscape(m_member.id.name) + 	UIMarkup.endMarkup;
		} else {
			playerName.color = 	originalNameColor;
			playerName.text = 	Util.UnicodeUnEscape(m_member.id.name);
		}
		// The rank text is lowercased to form the localization key.
		allianceRank.text = 			Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + m_member.rank.ToLower());
		ageNationLabel.text = 			Age.GetAgeName(m_member.age);
		// The nation part is appended only when a nation config is found, so an unknown nation
		// shows the age alone.
		if (NationConfig.Get(m_member.nation) != null) {
			ageNationLabel.text += 			" - " + NationConfig.Get(m_member.nation).GetDisplayName();
		}
		UpdateUI();
	}
	public void UpdateUI() {
		// Green "in" needs both flags. Otherwise the button is red and reads "out" when the member
		// is willing, or "unavailable" when not.
		if (m_member.worldWarStatus && m_member.worldWarPreference) {
			
			activateSprite.spriteName = "ButtonGreen";
			UIButton uiButton = activateButton.GetComponent<UIButton>();
			uiButton.normalSprite = "ButtonGreen";
			uiButton.hoverSprite = "ButtonGreen";
			uiButton.pressedSprite = "ButtonGreen";
			
			activateLabel.text = 			Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_in");
			activateLabel.effectColor = 	new Color(0.5f, 1.0f, 0.0f, 0.5f);
			inactiveSprite.SetActive(false);
		} else {
			
			activateSprite.spriteName = "ButtonRed";
			UIButton uiButton = activateButton.GetComponent<UIButton>();
			uiButton.normalSprite = "ButtonRed";
			uiButton.hoverSprite = "ButtonRed";
			uiButton.pressedSprite = "ButtonRed";
			
			if (m_member.worldWarPreference) {
				activateLabel.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_out");
				activateLabel.effectColor = new Color(1.0f, 0.5f, 0.25f, 0.5f);
			} else {
				activateLabel.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_unavailable");
				activateLabel.effectColor = new Color(1.0f, 0.5f, 0.25f, 0.5f);
			}
			inactiveSprite.SetActive(true);
		}
	}
}
