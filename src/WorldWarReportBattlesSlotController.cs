/*
 * Fills one row of a world war battle report from an AttackHistoryData entry. Init caches the
 * entry and the star icons, decides whether the replay button shows, and wires the button to fetch
 * and start the replay. It then picks one of two layouts: the attacker gets name, crest, damage
 * and won stars, and the defender gets name, crest and the defense result. The name-color cache is
 * static, so every row shares it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldWarReportBattlesSlotController : MonoBehaviour
{
	public GameObject replayButton;
	public UILabel replayTitleLabel;
	
	public UILabel goodGuyName;
	public UISprite goodGuyCrest;
	public GameObject goodGuyStarsContainer;
	public GameObject goodGuyStarSlotsContainer;
	List<GameObject> goodGuyStars;
	public UILabel goodGuyDamage;
	public UISprite goodGuyRole;
	public UILabel goodGuyDefenseResult;
	
	public UILabel badGuyName;
	public UISprite badGuyCrest;
	public GameObject badGuyStarsContainer;
	public GameObject badGuyStarSlotsContainer;
	List<GameObject> badGuyStars;
	public UILabel badGuyDamage;
	public UISprite badGuyRole;
	public UILabel badGuyDefenseResult;

	public UILabel timeStampLabel;
	
	WorldWarMgr m_worldWarMgr;
	AttackHistoryData ahd;
	/// <summary>
	/// Color.black marks this as not yet captured, so the first Init stores the label's own color.
	/// The layouts tint the local player's name white and use this to restore the color for
	/// everyone else.
	/// </summary>
	static Color originalNameColor = Color.black;
	
	public void Init(AttackHistoryData ahd)
	{
		this.ahd = ahd;
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		
		if(originalNameColor == Color.black)
		{
			originalNameColor = goodGuyName.color;
		}
		
		replayTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_replay_button");
		
		// Both star lists are rebuilt from the containers' children on every Init, in child order,
		// which is the order the stars light up in.
		goodGuyStars = new List<GameObject>();
		for(int i = 0; i < goodGuyStarsContainer.transform.childCount; ++i)
		{
			GameObject child = goodGuyStarsContainer.transform.GetChild(i).gameObject;
			if(child != null)
			{
				goodGuyStars.Add(child);
			}
		}
		
		badGuyStars = new List<GameObject>();
		for(int i = 0; i < badGuyStarsContainer.transform.childCount; ++i)
		{
			GameObject child = badGuyStarsContainer.transform.GetChild(i).gameObject;
			if(child != null)
			{
				badGuyStars.Add(child);
			}
		}
		
		// Takes the second dot-separated part of the entry's data version, or the whole string
		// when it has no dot: "3.17" gives "17" and "17" gives "17". A null version leaves it
		// empty.
		string minDataVersionTempString = string.Empty;
		if (ahd.gameDataVersion != null) 
		{
			string[] tmp = ahd.gameDataVersion.Split ('.');
			if (tmp.Length > 1) 
			{
				minDataVersionTempString = tmp [1];
			} 
			else 
			{
				minDataVersionTempString = tmp [0];
			}
		}

		// show the replay button if we can
		if (GlobalVars.ForceWorldWarReplay || GlobalVars.worldWarReplaysEnabled && minDataVersionTempString == Main.GetInstance ().GetDataVersion(true) && ahd.replayUrl != null) 
        {
			// Since && binds tighter than ||, ForceWorldWarReplay alone shows the button;
			// otherwise replays must be enabled, the version part must equal Main's data version
			// and replayUrl must be set.
			replayButton.SetActive(true);
		} 
		else 
		{
			replayButton.SetActive(false);
		}

		// Assigned with =, so a later Init on this row replaces the handler instead of stacking
		// another. A zero replayId does nothing; otherwise the fetched replay hides the world war
		// view, switches the HUD to the reports screen and starts playback with this entry.
		UIEventListener.Get( replayButton ).onClick = delegate( GameObject go ) 
		{ 
			if(ahd.replayId != 0)
			{
				Main.GetInstance().GetServer().GetReplay(ahd, delegate(Replay replay)
				{
					WinMgr.GetInstance().HideWorldWar();
					WinMgr.GetInstance().worldWarHud.ShowReportsScreen();
					Main.GetInstance().StartReplay(replay, ahd, null, true);
				});
			}
			
		};
		
		// If IsGoodGuy accepts the defender, the defender fills the good-guy widgets; otherwise
		// the defender fills the bad-guy widgets and the attacker the good-guy ones.
		if(m_worldWarMgr.IsGoodGuy(ahd.attackee.id))
			SetupGoodGuyDefense();
		else
			SetupBadGuyDefense();
		
	}
	
	void SetupBadGuyDefense()
	{
		//
		// defender on left
		//
		badGuyName.text = Util.UnicodeUnEscape(ahd.attackee.name);
		Extensions.SetUISpriteNameUsingXmlId(badGuyCrest, "alliance_crest_" + ahd.attackeeAllianceCrest, false);
		
		//
		// the attacker (me) on the right
		//
		badGuyDamage.gameObject.SetActive(false);
		badGuyRole.gameObject.SetActive(false);
		goodGuyRole.gameObject.SetActive(true);
		
		// Any won star counts as a lost defense; only a zero-star attack shows the green shield
		// result.
		if(ahd.starsWon > 0)
		{
			badGuyDefenseResult.gameObject.SetActive(false);
			
			// Defeated!
			badGuyDefenseResult.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_defeated");
		}
		else
		{
			badGuyDefenseResult.gameObject.SetActive(true);
			
			// Defended!
			badGuyDefenseResult.text = ("[shield] " + Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_defended"));
			badGuyDefenseResult.color = new Color(0.65f, 1f, 0.5f);
		}
		
		
		// no damage
		badGuyStarsContainer.SetActive(false);
		badGuyStarSlotsContainer.SetActive(false);
		
		// The local player's name gets the player color markup and a white tint; anyone else gets
		// the cached color, which also undoes a white tint left by an earlier Init.
		if(ahd.attacker.id == Main.GetInstance().pm.GetPlayerID().id)
		{
			goodGuyName.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			goodGuyName.text = UIMarkup.playerColor + Util.UnicodeUnEscape(ahd.attacker.name) + UIMarkup.endMarkup;
		}
		else
		{
			goodGuyName.color = originalNameColor;
			goodGuyName.text = Util.UnicodeUnEscape(ahd.attacker.name);
		}
		Extensions.SetUISpriteNameUsingXmlId(goodGuyCrest, "alliance_crest_" + ahd.attackerAllianceCrest, false);
		// Damage is appended with a percent sign as ToString gives it, e.g. 62 becomes "62%".
		goodGuyDamage.text = ahd.damage.ToString() + "%";
		goodGuyDamage.gameObject.SetActive(true);

		// timestamp of when attack happened
		double utcNow = Main.getUnwarpedTime();
		double delta = utcNow - ahd.attackTime;
		
		// Only a positive age is written; if the attack time is not before now, the label keeps
		// its earlier text.
		if(delta > 0)
		{
			timeStampLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time"), UIMarkup.GetTimeString(delta));
		}
		
		
		// stars (mine)
		goodGuyStarsContainer.SetActive(true);
		goodGuyStarSlotsContainer.SetActive(true);
		
		// Lights the first starsWon icons and hides the rest: with three icons and starsWon 2,
		// icons 0 and 1 show and icon 2 hides.
		for(int i = 0; i < goodGuyStars.Count; i++)
		{
			if(i < ahd.starsWon)
			{
				goodGuyStars[i].SetActive(true);
			}
			else
			{
				goodGuyStars[i].SetActive(false);
			}
		}
		
		goodGuyDefenseResult.gameObject.SetActive(false);
	}
	
	void SetupGoodGuyDefense()
	{
		//
		// I am defender on left
		//
		if(ahd.attackee.id == Main.GetInstance().pm.GetPlayerID().id)
		{
			goodGuyName.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			goodGuyName.text = UIMarkup.playerColor + Util.UnicodeUnEscape(ahd.attackee.name) + UIMarkup.endMarkup;
		}
		else
		{
			goodGuyName.color = originalNameColor;
			goodGuyName.text = Util.UnicodeUnEscape(ahd.attackee.name);
		}
		Extensions.SetUISpriteNameUsingXmlId(goodGuyCrest, "alliance_crest_" + ahd.attackeeAllianceCrest, false);

		goodGuyDamage.gameObject.SetActive(false);
		goodGuyRole.gameObject.SetActive(false);
		badGuyRole.gameObject.SetActive(true);
		
		if(ahd.starsWon > 0)
		{
			goodGuyDefenseResult.gameObject.SetActive(false);
			
			// Defeated!
			goodGuyDefenseResult.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_defeated");
		}
		else
		{
			goodGuyDefenseResult.gameObject.SetActive(true);
			
			// Defended!
			goodGuyDefenseResult.text = ("[shield] " + Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_defended"));
			goodGuyDefenseResult.color = new Color(0.65f, 1f, 0.5f);
		}
		
		// always zero for defense
		goodGuyStarsContainer.SetActive(false);
		goodGuyStarSlotsContainer.SetActive(false);
		
		
		//
		// Attacker on right
		//
		badGuyName.text = Util.UnicodeUnEscape(ahd.attacker.name);
		Extensions.SetUISpriteNameUsingXmlId(badGuyCrest, "alliance_crest_" + ahd.attackerAllianceCrest, false);
		badGuyDamage.text = ahd.damage.ToString() + "%";
		badGuyDamage.gameObject.SetActive(true);
		
		// timestamp of when attack happened
		double utcNow = Main.getUnwarpedTime();
		double delta = utcNow - ahd.attackTime;
		
		if(delta > 0)
		{
			timeStampLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time"), UIMarkup.GetTimeString(delta));
		}
		
		// stars (attacker)
		badGuyStarsContainer.SetActive(true);
		badGuyStarSlotsContainer.SetActive(true);
		
		for(int i = 0; i < badGuyStars.Count; i++)
		{
			if(i < ahd.starsWon)
			{
				badGuyStars[i].SetActive(true);
			}
			else
			{
				badGuyStars[i].SetActive(false);
			}
		}
		
		badGuyDefenseResult.gameObject.SetActive(false);
	}
}
