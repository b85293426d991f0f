/*
 * Shows the attacker's food, gold and oil as labels and fill sliders during a battle, easing each
 * shown number toward the live total read from the BattleMgr given to Init. GatherStartingInfo
 * snapshots the current and maximum of each resource and draws them once. After that, FixedUpdate
 * calls UpdateUI every physics step, which caps each live total at its stored maximum and redraws
 * only the resources whose shown value differs. Init must run before either path, since both read
 * the attacker model through m_stats.
 */
using XLua;
using UnityEngine;

public class AttackerWinController : MonoBehaviour
{
	public UILabel currentGoldLabel;
	public UISlider goldSlider;

	public UILabel currentFoodLabel;
	public UISlider foodSlider;

	public GameObject oilContainer;
	public UILabel currentOilLabel;
	public UISlider oilSlider;

	// What we're tracking
	private BattleMgr m_stats;

	// The previous state
	private int m_currentFood;
	/// <summary>
	/// Maxima are read only in GatherStartingInfo; until then they are 0, so UpdateUI caps every
	/// target at 0 and no slider is set.
	/// </summary>
	private int m_maxFood;

	private int m_currentGold;
	private int m_maxGold;

	private int m_currentOil;
	private int m_maxOil;

	/// <summary>
	/// Lerp fraction per second; inside FixedUpdate Time.deltaTime is the fixed step, so at 0.02 s
	/// each step covers 0.2 of the gap, e.g. 100 toward 200 shows 120.
	/// </summary>
	private float interpolationValue = 10f;

	private void FixedUpdate()
	{
		UpdateUI();
	}

	public void GatherStartingInfo()
	{
		PlayerModel playerModel = m_stats.GetAttackerModel();

		TagEnum nation = playerModel.GetNation();
		int age = playerModel.GetAge();
		string titleString = string.Empty;

		if (nation != TagEnum.DEFAULT)
		{
			titleString = NationConfig.Get(nation).GetDisplayName() + " - ";
		}

		titleString += Age.GetAgeName(age);

		m_currentFood = playerModel.GetTotalStat(TagEnum.FOOD);
		m_maxFood = playerModel.GetTotalMaxStat(TagEnum.FOOD);

		m_currentGold = GetCurrentGold();
		m_maxGold = playerModel.GetTotalMaxStat(TagEnum.GOLD);

		m_currentOil = playerModel.GetTotalStat(TagEnum.OIL);
		m_maxOil = playerModel.GetTotalMaxStat(TagEnum.OIL);

		UpdateFoodInfo(m_currentFood);
		UpdateGoldInfo(m_currentGold);
		UpdateOilInfo(m_currentOil);
	}

	private int GetCurrentGold() {
		return m_stats.GetAttackerModel().GetTotalStat(TagEnum.GOLD);
	}

	public void Init(BattleMgr stats)
	{
		m_stats = stats;
	}

	private void UpdateFoodInfo(int targetFood)
	{
		float value = Mathf.Lerp(m_currentFood, targetFood, interpolationValue * Time.deltaTime);

		// When the remaining step rounds to zero the value jumps to its target, so the last gap
		// is closed.
		if (Mathf.RoundToInt(value) == m_currentFood)
		{
			value = targetFood;
		}
		m_currentFood = Mathf.RoundToInt(value);
		currentFoodLabel.text = NumericFormatter.ToDelimitedString(m_currentFood);

		if (m_maxFood > 0)
		{
			// Uses the unrounded value so the slider moves smoothly; 120 of a 400 maximum gives
			// 0.3.
			foodSlider.value = value / m_maxFood;
		}
	}

	private void UpdateGoldInfo(int targetGold)
	{
		float value = Mathf.Lerp(m_currentGold, targetGold, interpolationValue * Time.deltaTime);

		// Same snap as food: from 198 toward 200 at 0.2 the step gives 198.4, which rounds back to
		// 198, so the value jumps to 200.
		if (Mathf.RoundToInt(value) == m_currentGold)
		{
			value = targetGold;
		}
		m_currentGold = Mathf.RoundToInt(value);
		currentGoldLabel.text = NumericFormatter.ToDelimitedString(m_currentGold);

		if (m_maxGold > 0)
		{
			goldSlider.value = value / m_maxGold;
		}
	}

	private void UpdateOilInfo(int targetOil)
	{
		if (!Util.ShouldShowOil())
		{
			if (oilContainer.activeSelf)
			{
				oilContainer.SetActive(false);
			}
		}
		else
		{
			if (!oilContainer.activeSelf)
			{
				oilContainer.SetActive(true);
			}
			
			float value = Mathf.Lerp(m_currentOil, targetOil, interpolationValue * Time.deltaTime);

			if (Mathf.RoundToInt(value) == m_currentOil)
			{
				value = targetOil;
			}
			m_currentOil = Mathf.RoundToInt(value);
			currentOilLabel.text = NumericFormatter.ToDelimitedString(m_currentOil);

			if (m_maxOil > 0)
			{
				oilSlider.value = value / m_maxOil;
			}
		}
	}

	//only update the stats if they have changed since this currently gets called in the FixedUpdate method
	private void UpdateUI()
	{
		PlayerModel playerModel = m_stats.GetAttackerModel();

		// Targets are capped at the maxima taken at the start, so a total above its maximum is
		// shown as the maximum.
		int currentFood = Mathf.Min(m_maxFood, playerModel.GetTotalStat(TagEnum.FOOD));
		int currentGold = Mathf.Min(m_maxGold, GetCurrentGold());
		int currentOil  = Mathf.Min(m_maxOil, playerModel.GetTotalStat(TagEnum.OIL));

		if (currentFood != m_currentFood)
		{
			UpdateFoodInfo(currentFood);
		}

		if (currentGold != m_currentGold)
		{
			UpdateGoldInfo(currentGold);
		}

		if (currentOil != m_currentOil)
		{
			UpdateOilInfo(currentOil);
		}
	}
}
