/*
 * Drives one row of the world war alliance list for a single WorldWarDotData. Init binds the dot,
 * tints the row by side, makes a click zoom the world war window to that dot, and fills in the
 * name, level and age-nation text. It also collects the star sprites under the container.
 * UpdateUI, which needs Init first, refreshes the donation progress and best-attack stars for the
 * current war state. The remaining methods let the list show or hide the selection and
 * recommended-attack marks.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldWarQuickAllianceSlotController : MonoBehaviour {

	public UILabel 			slotNumber;
	public UILabel 			playerName;
	public UILabel 			level;
	public UISprite			selectedSprite;
	public GameObject		recommendedAttackSprite;
	public UILabel			nationAndAge;
	public UISprite			rankSprite;
	public GameObject		donationsWin;
	public UILabel			donationsLabel;
	public GameObject		starsWin;
	public GameObject		bestAttackStarsContainer;
	private List<UISprite>	bestAttackStars;

	private WorldWarDotData m_dot;
	
	private WorldWarMgr m_worldWarMgr;

	public WorldWarDotData GetDot()
	{
		return m_dot;
	}
	
	/// <summary>
	/// Level is derived from the member's xp, so Init must have set m_dot first.
	/// </summary>
	public int GetLevel()
	{
		return Main.GetInstance().pm.GetLevel(m_dot.clanMember.xp);
	}
	
	public void Init(WorldWarDotData dot)
	{
		// Clearing onClick first means a reused slot drops the previous dot's zoom handler instead
		// of stacking a second one.
		Reset();
		m_dot = dot;
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		
		recommendedAttackSprite.SetActive(false);
		
		// Good-side rows get blue tints and all others red, with the selection highlight at half
		// alpha.
		if(m_dot.IsGoodGuy())
		{
			selectedSprite.color = new Color(0.25f, 0.75f, 1f, 0.5f);
			rankSprite.color = new Color(0.5f,0.75f,1f);
		}
		else
		{
			selectedSprite.color = new Color(1f, 0.29f, 0.29f, 0.5f);
			rankSprite.color = new Color(1f,0.5f,0.5f);
		}
		
		UIEventListener.Get(gameObject).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().worldWarWin.ZoomToDot(dot);
		};
		
		if(dot.IsPlayer())
		{
			playerName.color = new Color(1f,1f,1f); // White
			// The current player's name is wrapped in UIMarkup.playerColor with the label tint
			// reset to white; other names keep the label's existing tint.
			playerName.text = UIMarkup.playerColor + Util.UnicodeUnEscape(dot.clanMember.id.name) + UIMarkup.endMarkup;
		}
		else
			playerName.text = Util.UnicodeUnEscape(dot.clanMember.id.name);
		
		level.text = Main.GetInstance().pm.GetLevel(dot.clanMember.xp).ToString();
		
		// For example, an age name and a nation name combine into "age - nation".
		string age = Age.GetAgeName(dot.clanMember.age);
		string nation = NationConfig.Get(dot.clanMember.nation).GetDisplayName();
		System.Text.StringBuilder ageAndNation = new System.Text.StringBuilder();
		ageAndNation.Append(age);
		ageAndNation.Append(" - ");
		ageAndNation.Append(nation);
		
		nationAndAge.text = ageAndNation.ToString();
		
		// Find our instantiated stars, now that it has been activated.
		bestAttackStars = new List<UISprite>();
		// Only children that carry a UISprite are kept, in child order, which is the order
		// UpdateUI lights them.
		for(int i = 0; i < bestAttackStarsContainer.transform.childCount; i++)
		{
			UISprite star = bestAttackStarsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
			if(star != null)
				bestAttackStars.Add(star);
		}
	}

	private void Reset()
	{
		UIEventListener.Get(gameObject).onClick = null;
	}

	public void SetSlotNumber(int numberInList)
	{
		slotNumber.text = numberInList.ToString();
	}

	public void TurnOffSelectedSprite()
	{
		selectedSprite.gameObject.SetActive(false);
	}
	
	public void TurnOnSelectedSprite()
	{
		selectedSprite.gameObject.SetActive(true);
	}
	
	public void TurnRecommendedAttackOff()
	{
		recommendedAttackSprite.SetActive(false);
	}
	
	public void TurnRecommendedAttackOn()
	{
		recommendedAttackSprite.SetActive(true);
	}
	
	public void UpdateUI()
	{
		// The donations panel shows only on planning day and only for good-side rows; the stars
		// panel shows only on battle day.
		donationsWin.SetActive((m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) && m_dot.IsGoodGuy());
		starsWin.SetActive(m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY);
		
		int donatedPop = 0;
		// Donated population sums each troop's popValue for its type and level. Pending donations
		// for this dot's position are then added, and TryGetValue leaves 0 when there are none.
		foreach(TroopModel troop in m_dot.currentDonatedTroops)
		{
			donatedPop += TroopConfig.GetLevelConfig(troop.troopType, troop.level).popValue;
		}
		
		int numDonatedTroopsFromPendingDonations;
		Main.GetInstance().psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(m_dot.position, out numDonatedTroopsFromPendingDonations);
		
		donatedPop += numDonatedTroopsFromPendingDonations;
		
		// For example, 15 of 20 shows "15/20" in orange; 20 or more shows the localized full text
		// in green.
		if(donatedPop < m_dot.totalDonatedTroops) {
			donationsLabel.text = donatedPop.ToString() + "/" + m_dot.totalDonatedTroops.ToString();
			donationsLabel.color = new Color(1f,0.75f,0f);
		}
		else {
			donationsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("donated_full");
			donationsLabel.color = new Color(0.37f,1f,0.37f,0.5f);
		}
		
		//Update "Best Attack Stars".
		
		if(starsWin.activeSelf)
		{
			// The first starsWon stars are lit, so 2 stars won with three sprites lights two; a
			// null history turns all off.
			for(int i = 0; i < bestAttackStars.Count; i++)
			{
				if(m_dot.bestAttackHistory != null && i < m_dot.bestAttackHistory.starsWon)
					bestAttackStars[i].gameObject.SetActive(true);
				else
					bestAttackStars[i].gameObject.SetActive(false);
			}
		}
	}
}
