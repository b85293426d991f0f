using System;
using UnityEngine;

public class DetailsWinController : MonoBehaviour
{
	public UILabel detailsLabel;

	public UITweener detailsTween;

	public bool isShown;

	private bool shouldUpdate;

	private TagEnum containerTag;

	/// <summary>
	/// Picks the panel content by tag. Tags not listed leave the label as it is, and they stop live
	/// refreshing.
	/// </summary>
	public void SetLabelTag(TagEnum labelTag)
	{
		this.containerTag = labelTag;
		// Refreshing is cleared first; only SetCitizens turns it back on.
		this.shouldUpdate = false;
		switch (labelTag)
		{
		case TagEnum.ancient:
		case TagEnum.bronzeWEST:
		case TagEnum.iron:
		case TagEnum.classicalChina:
		case TagEnum.medieval:
		case TagEnum.mongol_invasion:
		case TagEnum.industry:
			this.SetCampaign(labelTag);
			return;
		case TagEnum.InfoWin:
			this.SetObject();
			return;
		case TagEnum.BuildersWin:
			this.SetCitizens();
			return;
		case TagEnum.XPWin:
			this.SetPlayer();
			return;
		}
	}

	private void SetCampaign(TagEnum labelTag)
	{
		this.detailsLabel.text = Main.GetInstance().flavorText.GetWithLoc(labelTag.ToString());
	}

	public void OnEnable()
	{
		// The text is cleared on every enable, so no stale text shows before SetLabelTag runs.
		this.detailsLabel.text = string.Empty;
	}

	public void OnDisable()
	{
		this.isShown = false;
	}

	public void FixedUpdate()
	{
		// While the builders panel is shown, job timers are rebuilt on every fixed step.
		if (this.shouldUpdate && this.containerTag == TagEnum.BuildersWin)
		{
			this.SetCitizens();
		}
	}

	/// <summary>
	/// This writes one line per job entity, for example "Farm (2) - &lt;time&gt;". If there are no
	/// jobs, it shows the help text instead.
	/// </summary>
	private void SetCitizens()
	{
		string text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_citizens_help");
		if (Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Count > 0)
		{
			text = string.Empty;
			int num = 0;
			foreach (EntityController entityController in Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Keys)
			{
				int count = Main.GetInstance().citizenManager.GetCitizenConsumerJobs()[entityController].Count;
				text = string.Concat(new object[]
				{
					text,
					entityController.GetDisplayName(),
					" (",
					count,
					")"
				});
				// Huntable entities show a timer only while their job type is HARVESTING. Other
				// huntable jobs show just their name and count.
				if (entityController.HasTag(TagEnum.huntable))
				{
					if (entityController.GetJobType() == "HARVESTING")
					{
						text = text + " - " + UIMarkup.GetTimeString(entityController.GetHarvestTimeLeft());
					}
				}
				else
				{
					text = text + " - " + UIMarkup.GetTimeString(entityController.GetJobTimeLeft());
				}
				num++;
				// A newline goes between entries only, never after the last one.
				if (num < Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Keys.Count)
				{
					text += "\n";
				}
			}
		}
		this.detailsLabel.text = text;
		this.shouldUpdate = true;
	}

	private void SetObject()
	{
		this.detailsLabel.text = WinMgr.GetInstance().GetMoreInfoKey();
	}

	/// <summary>
	/// This builds three or four lines: the name, with " - alliance" if there is one; then the
	/// nation and age; then the level; then XP shown as "current / needed".
	/// </summary>
	private void SetPlayer()
	{
		string text = string.Empty;
		string text2 = Main.GetInstance().pm.id.name;
		string allianceName = Main.GetInstance().pm.GetAllianceName();
		TagEnum nation = Main.GetInstance().pm.GetNation();
		int age = Main.GetInstance().pm.GetAge();
		int level = Main.GetInstance().pm.GetLevel();
		int xPTowardsNextLevel = Main.GetInstance().pm.GetXPTowardsNextLevel();
		int xPForNextLevel = Main.GetInstance().pm.GetXPForNextLevel();
		// Names are unescaped before display; the raw values come in escaped.
		text = Util.TotallyUnEscape(text2);
		if (!string.IsNullOrEmpty(allianceName))
		{
			text = text + " - " + Util.TotallyUnEscape(allianceName) + "\n";
		}
		else
		{
			text += "\n";
		}
		string ageName = Age.GetAgeName(age);
		string displayName = NationConfig.Get(nation).GetDisplayName();
		// The DEFAULT nation's display name is skipped, so that line shows only the age.
		if (nation != TagEnum.DEFAULT)
		{
			text = text + displayName + " - ";
		}
		string text3 = text + ageName + "\n";
		text3 = text3 + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + ": " + level.ToString() + "\n";
		text = text3 + Main.GetInstance().miscMessagesMgr.GetWithLoc("xp_to_next_level") + ": " + NumericFormatter.ToDelimitedString(xPTowardsNextLevel) + " / " + NumericFormatter.ToDelimitedString(xPForNextLevel);
		this.detailsLabel.text = text;
	}
}
