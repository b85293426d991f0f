/*
 * Shows one info bar from an InfoBarData: an optional progress slider, a signed change amount, a
 * title and subtitle, and an optional icon, then activates the bar itself.
 */
using UnityEngine;

public class InfoBarController : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel subtitleLabel;

	public UILabel additionsLabel;

	public UILabel additionsCountLabel;

	public UISlider barSlider;

	public GameObject barSliderForeground;

	public UISprite iconSprite;

	public void SetData(InfoBarData infoBarData)
	{
		// A negative max hides the slider. Otherwise the fill is current over max, so current 30
		// and max 120 give 0.25, and a current of zero also hides the foreground.
		if (infoBarData.max < 0f)
		{
			this.barSlider.gameObject.SetActive(false);
		}
		else
		{
			this.barSlider.gameObject.SetActive(true);
			if (infoBarData.current == 0f)
			{
				this.barSliderForeground.gameObject.SetActive(false);
			}
			else
			{
				this.barSliderForeground.gameObject.SetActive(true);
			}
			this.barSlider.value = infoBarData.current / infoBarData.max;
		}
		// A null or "0" change becomes empty, which blanks both the amount and the sign. A
		// hideChange of 1 suppresses only the sign.
		if (infoBarData.changedAmount == null || infoBarData.changedAmount == "0")
		{
			infoBarData.changedAmount = string.Empty;
		}
		this.additionsCountLabel.text = infoBarData.changedAmount;
		if (this.additionsCountLabel.text != string.Empty)
		{
			if (infoBarData.hideChange == 1)
			{
				this.additionsLabel.text = string.Empty;
			}
			else if (infoBarData.negativeChange == 1)
			{
				this.additionsLabel.text = " -";
			}
			else
			{
				this.additionsLabel.text = " +";
			}
		}
		else
		{
			this.additionsLabel.text = string.Empty;
		}
		this.titleLabel.text = infoBarData.title;
		this.subtitleLabel.text = infoBarData.subtitle;
		if (!string.IsNullOrEmpty(infoBarData.spriteId))
		{
			this.iconSprite.gameObject.SetActive(true);
			this.iconSprite.SetUISpriteNameUsingXmlId(infoBarData.spriteId, false);
		}
		else
		{
			this.iconSprite.gameObject.SetActive(false);
		}
		WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.8f);
		base.gameObject.SetActive(true);
	}
}
