/*
 * Fills a modal window with one player's PlayerInfoData: name, nation and age, league trophy,
 * level, XP, three progress bars and a grid of wonder icons. Init sets up the window and the
 * wonder slot template, and ShowPlayer stores the data and calls Show to fill every widget. Show
 * builds nationMessage before calling SetXp, which reuses it, then SetProgress and SetWonders. The
 * stats table is repositioned last so it lays out the filled content.
 */
using UnityEngine;

public class PlayerInfoWinController : MonoBehaviour
{
	public GameObject closeButton;

	public UITable statsTable;
	
	// stat map 
	public UILabel nameLabel;
	public string nationMessage;
	public UILabel nationLabel;
	public UILabel allianceLabel;
	public UILabel levelLabel;
	public UILabel trophyLabel;
	public UISprite trophySprite;
	
	public GameObject progress;
	public UILabel progressTitleLabel;
	public UILabel progressEconomyLabel;
	public UILabel progressDefenseLabel;
	public UILabel progressMilitaryLabel;
	
	public UILabel progressEconomyPercentLabel;
	public UILabel progressDefensePercentLabel;
	public UILabel progressMilitaryPercentLabel;
	
	public UISlider progressEconomySlider;
	public UISlider progressDefenseSlider;
	public UISlider progressMilitarySlider;
	
	public GameObject xp;
	public UILabel xpTitleLabel;
	public UILabel xpNationLabel;
	public UILabel xpLevelLabel;
	public UILabel xpToNextLevelLabel;
	public UISlider xpSlider;
	
	public GameObject wonders;
	public UILabel wondersTitleLabel;
	public UILabel noWondersLabel;
	public UIGrid wonderGrid;
	public GameObject wonderSlot;
	
	PlayerInfoData pid;
	
	public UISprite nationSprite;
	
	public void Init()
	{
		// The wonder slot is a template kept under this window; SetWonders clones it once per
		// wonder and activates each clone after filling it.
		Util.Parent(wonderSlot, gameObject);
		WinMgr.ModalInitHelper(gameObject, closeButton, null);
		
		// init all text items w localization
		noWondersLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_no_wonders");
	}
	
	public void ShowPlayer(PlayerInfoData pid)
	{
		this.pid = pid;
		Show();
	}
	
	/// <summary>
	/// Needs pid to be set, through ShowPlayer, before it runs.
	/// </summary>
	public void Show()
	{
		nameLabel.text = string.Format("{0}{1}", pid.allianceCrestString, Util.TotallyUnEscape(pid.name));

		// nation info
		nationMessage = string.Empty;
		string ageName = Age.GetAgeName(pid.age);
		
		string nationName = NationConfig.Get(pid.nation).GetDisplayName();
        // With a nation set the line reads "nation - age". For TagEnum.DEFAULT only the age name
        // is shown and the nation sprite is left unchanged.
        if (pid.nation != TagEnum.DEFAULT)
        {
            nationMessage = string.Concat(nationMessage, nationName, " - ");
            nationSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(pid.nation), false);
        }
        nationMessage = string.Concat(nationMessage, ageName);
		nationLabel.text = nationMessage;
		
		// league/trophy info
		if(pid.league > -1)
		{
			// A league id of 0 or more picks a sprite named from league and division, so league 3,
			// division 2 gives League_3_2; otherwise the empty league sprite is used.
			trophySprite.SetUISpriteNameUsingXmlId("League_" + pid.league.ToString() + "_" + pid.division.ToString(), false);
			WinMgr.MakePixelPerfectTimesPercent(trophySprite, 1f);
		}
		else
		{
			trophySprite.SetUISpriteNameUsingXmlId("League_Empty", false);
			WinMgr.MakePixelPerfectTimesPercent(trophySprite, 1f);
		}
		trophyLabel.text = NumericFormatter.ToDelimitedString(pid.medals) + "[trophy]";

		// level info
		levelLabel.text = pid.level.ToString();

		// alliance info
		allianceLabel.text = pid.allianceCrestString + pid.allianceName;
		
		// init xp panel
		SetXp();
		
		// init progress panel
		SetProgress(pid.economy, pid.defense, pid.army);
		
		// init wonders
		SetWonders();
		
		statsTable.Reposition(true);
	}
	
	public void SetXp()
	{
		// labels
		xpTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_xp_title");

		// nation info
		xpNationLabel.text = nationMessage;

		// level info
		xpLevelLabel.text = pid.level.ToString();

		// xp info
		xpToNextLevelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("xp_to_next_level")
			+ ": " + NumericFormatter.ToDelimitedString(pid.xpTowardsNextLevel) + " / " + NumericFormatter.ToDelimitedString(pid.xpForNextLevel);
		// The bar fill is the fraction of the way to the next level, so 250 of 1000 XP gives 0.25.
		xpSlider.value = (float)pid.xpTowardsNextLevel/(float)pid.xpForNextLevel;
	}
	
	/// <summary>
	/// Takes ratios from 0 to 1 and shows each as a whole percent and as a slider value. The ##0
	/// format rounds to no decimals, so 0.256 shows as 26% and zero still shows as 0%.
	/// </summary>
	public void SetProgress(float eco ,float def ,float arm)
	{
		// labels
		progressTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_progress_title");
		progressEconomyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_progress_economy");
		progressDefenseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_progress_defenses");
		progressMilitaryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_progress_military");
		
		// number labels
		progressEconomyPercentLabel.text = (eco * 100).ToString("##0") + "%";
		progressDefensePercentLabel.text = (def * 100).ToString("##0") + "%";
		progressMilitaryPercentLabel.text = (arm * 100).ToString("##0") + "%";
		
		// bars
		progressEconomySlider.value = eco;
		progressDefenseSlider.value = def;
		progressMilitarySlider.value = arm;
	}
	
	public void SetWonders()
	{
		// Old slots are cleared first so that showing another player replaces the grid's contents
		// instead of adding to them.
		Util.DestroyChildren(wonderGrid.gameObject, true);
		foreach(TagEnum tag in pid.wonders)
		{
			GameObject g = NGUITools.AddChild(wonderGrid.gameObject, wonderSlot);
			UISprite icon = g.transform.Find("IconSprite").GetComponent<UISprite>();
			icon.SetUISpriteNameUsingXmlId(tag.ToString(), false);
			WinMgr.MakePixelPerfectTimesPercent(icon, 1f);
			g.transform.Find("WonderTitle").GetComponent<UILabel>().text = Util.GetDisplayName(tag);
			g.SetActive(true);
		}
		// The placeholder label is shown only when no slot was added.
		if(wonderGrid.transform.childCount < 1)
		{
			noWondersLabel.gameObject.SetActive(true);
		}
		else
		{
			noWondersLabel.gameObject.SetActive(false);
		}
		// Runs after every slot is added and activated, so the grid arranges all of them.
		wonderGrid.GetComponent<UIGrid>().Reposition();
	}
}
