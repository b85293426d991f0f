/*
 * Fills the resource labels from the player's model: gold, food, gems and available/total
 * citizens, plus oil when Util.ShouldShowOil allows it. InitPlayerData runs on every enable and on
 * each Main.UpdateResourcesChange event, which is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class UIPlayerData : MonoBehaviour
{
	public UILabel goldLabel;
	public UILabel foodLabel;
	public UILabel oilLabel;
	public UILabel gemLabel;
	public UILabel citizenLabel;
	public UISprite gemIcon;
	public Transform foodChild;
	public Transform oilChild;
	public GameObject oilContainer;

	#region UI_UNITY_CALLBACKS
	void Awake()
	{
		Main.GetInstance().UpdateResourcesChange += InitPlayerData;
	}

	void OnEnable()
	{
		InitPlayerData();
	}

	public void InitPlayerData()
	{
		PlayerModel pm = Main.GetInstance().pm;
		goldLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GOLD));
		foodLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.FOOD));
		// The oil row and the gem icon's anchor change only when oil visibility flips. The gem
		// icon follows the food entry when oil is hidden and the oil entry when it is shown.
		if (!Util.ShouldShowOil())
		{
			if (oilContainer.activeSelf)
			{
				oilContainer.SetActive(false);
				gemIcon.SetAnchor(foodChild);
			}
		}
		else
		{
			if (!oilContainer.activeSelf)
			{
				oilContainer.SetActive(true);
				gemIcon.SetAnchor(oilChild);
			}
			oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
		}
		gemLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GEMS));
		citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
	}

	void OnDestroy()
	{
		Main.GetInstance().UpdateResourcesChange -= InitPlayerData;
	}
	#endregion
}
