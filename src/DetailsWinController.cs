/*
 * Fills a details label for whatever a TagEnum names: campaign tags show localized flavor text,
 * InfoWin shows the more-info text from WinMgr, BuildersWin lists busy citizen jobs, and XPWin
 * summarizes the player. SetLabelTag picks the content and clears shouldUpdate. Only SetCitizens
 * sets it again, so FixedUpdate keeps rebuilding the label only while the builders view is
 * showing.
 */
using System;
using UnityEngine;

public class DetailsWinController : MonoBehaviour
{
	public UILabel detailsLabel;

	public UITweener detailsTween;

	public bool isShown;

	private bool shouldUpdate;

	private TagEnum containerTag;

	public void SetLabelTag(TagEnum labelTag)
	{
		this.containerTag = labelTag;
		this.shouldUpdate = false;
		// Tags not listed here leave the label unchanged, which after OnEnable means empty.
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
		this.detailsLabel.text = string.Empty;
	}

	public void OnDisable()
	{
		this.isShown = false;
	}

	public void FixedUpdate()
	{
		if (this.shouldUpdate && this.containerTag == TagEnum.BuildersWin)
		{
			this.SetCitizens();
		}
	}

	private void SetCitizens()
	{
		string details = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_citizens_help");
		if (Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Count > 0)
		{
			details = string.Empty;
			int writtenCount = 0;
			// Each entry reads Name (count) followed by a time. Huntable entries get their harvest
			// time only while their job type is HARVESTING, and all others always get their job
			// time. For example, a Farm with 2 jobs and an idle huntable Deer give Farm (2) -
			// time, then a newline, then Deer (1).
			foreach (EntityController entityController in Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Keys)
			{
				int count = Main.GetInstance().citizenManager.GetCitizenConsumerJobs()[entityController].Count;
				details = string.Concat(new object[]
				{
					details,
					entityController.GetDisplayName(),
					" (",
					count,
					")"
				});
				if (entityController.HasTag(TagEnum.huntable))
				{
					if (entityController.GetJobType() == "HARVESTING")
					{
						details = details + " - " + UIMarkup.GetTimeString(entityController.GetHarvestTimeLeft());
					}
				}
				else
				{
					details = details + " - " + UIMarkup.GetTimeString(entityController.GetJobTimeLeft());
				}
				writtenCount++;
				// A writtenCount below the key count means more entries follow, so no newline
				// trails the last one.
				if (writtenCount < Main.GetInstance().citizenManager.GetCitizenConsumerJobs().Keys.Count)
				{
					details += "\n";
				}
			}
		}
		this.detailsLabel.text = details;
		this.shouldUpdate = true;
	}

	private void SetObject()
	{
		this.detailsLabel.text = WinMgr.GetInstance().GetMoreInfoKey();
	}

	private void SetPlayer()
	{
		string details = string.Empty;
		string playerName = Main.GetInstance().pm.id.name;
		string allianceName = Main.GetInstance().pm.GetAllianceName();
		TagEnum nation = Main.GetInstance().pm.GetNation();
		int age = Main.GetInstance().pm.GetAge();
		int level = Main.GetInstance().pm.GetLevel();
		int xPTowardsNextLevel = Main.GetInstance().pm.GetXPTowardsNextLevel();
		int xPForNextLevel = Main.GetInstance().pm.GetXPForNextLevel();
		details = Util.TotallyUnEscape(playerName);
		if (!string.IsNullOrEmpty(allianceName))
		{
			details = details + " - " + Util.TotallyUnEscape(allianceName) + "\n";
		}
		else
		{
			details += "\n";
		}
		string ageName = Age.GetAgeName(age);
		string displayName = NationConfig.Get(nation).GetDisplayName();
		// The nation prefix is skipped for TagEnum.DEFAULT, though its display name is still
		// looked up.
		if (nation != TagEnum.DEFAULT)
		{
			details = details + displayName + " - ";
		}
		// The text has four lines: the name with an optional alliance, the optional nation with
		// the age name, the level, and XP toward the next level over XP needed, both passed
		// through NumericFormatter.
		string partialDetails = details + ageName + "\n";
		partialDetails = partialDetails + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + ": " + level.ToString() + "\n";
		details = partialDetails + Main.GetInstance().miscMessagesMgr.GetWithLoc("xp_to_next_level") + ": " + NumericFormatter.ToDelimitedString(xPTowardsNextLevel) + " / " + NumericFormatter.ToDelimitedString(xPForNextLevel);
		this.detailsLabel.text = details;
	}
}
