/*
 * Shows one row of alliance war history: Init localizes the details button label and wires its
 * click, then LoadData writes the row's times, names, crests, stars and member counts into the
 * labels and sprites.
 */
using UnityEngine;
using XLua;

public class AllianceWarHistorySlotController : MonoBehaviour
{
	public UILabel timeSinceBattle;

	public UILabel goodAllianceTitle;

	public UISprite goodAllianceSprite;

	public UILabel badAllianceTitle;

	public UISprite badAllianceSprite;

	public UILabel goodAllianceStars;

	public UILabel badAllianceStars;

	public UILabel goodAllianceMemberCount;

	public UILabel badAllianceMemberCount;

	public GameObject detailsButton;

	public UILabel detailsButtonLabel;

	/// <summary>
	/// Init is the entry point for a new row, while LoadData alone can be called again to refresh
	/// the same slot with other data.
	/// </summary>
	public void Init(WorldWarHistoryData data)
	{
		detailsButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_alliance_details_button");
		UIEventListener.Get(detailsButton).onClick = delegate
		{
		};
		LoadData(data);
	}

	public void LoadData(WorldWarHistoryData data)
	{
		// The elapsed battle time is formatted by UIMarkup and inserted into the localized
		// "attack_history_time" template.
		timeSinceBattle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time"), UIMarkup.GetTimeString(data.timeSinceBattle));
		goodAllianceTitle.text = data.goodAllianceTitle;
		// Sprite ids are built by appending the crest number to a fixed prefix, so crest 7
		// resolves to "alliance_crest_7".
		goodAllianceSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + data.goodAllianceCrest);
		badAllianceTitle.text = data.badAllianceTitle;
		badAllianceSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + data.badAllianceCrest);
		goodAllianceStars.text = data.goodAllianceStars.ToString();
		badAllianceStars.text = data.badAllianceStars.ToString();
		goodAllianceMemberCount.text = data.goodAllianceMemberCount.ToString();
		badAllianceMemberCount.text = data.badAllianceMemberCount.ToString();
	}
}
