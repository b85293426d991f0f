/*
 * Fills one reward slot of the league bonus window. It hides the claim button, shrinks the slot to
 * zero scale and starts its TweenScale with a delay chosen by count. It then sets the title,
 * amount and icon from the reward pair, and binds a click on the claim label to close the window
 * and pass count to the window's OnComplete callback.
 */
using UnityEngine;

using System.Collections.Generic;




public class BonusesSlotController : MonoBehaviour {

	public UILabel titleLabel;

	public UILabel amountLabel;

	public UILabel claimButtonLabel;

	public UISprite claimButtonSprite;

	public UISprite iconSprite;

	public UISprite backgroundSprite;



	public void Init (LeagueBonusWinController Lb, KeyValuePair<TagEnum, int> reward , int count)

	{

		claimButtonLabel.gameObject.SetActive(false);

		claimButtonSprite.gameObject.SetActive(false);



		// Zero scale keeps the slot invisible until the TweenScale enabled at the end of Init
		// runs.
		this.gameObject.transform.localScale = new Vector3(0,0,0);



		// count 2 waits 0.3 s and count 1 waits 0.2 s; any other value, including 0 or negatives,
		// waits 0.1 s.
		if (count == 2)

			this.gameObject.GetComponent<TweenScale>().delay = 0.3f;

		else if (count == 1)

			this.gameObject.GetComponent<TweenScale>().delay = 0.2f;

		else

			this.gameObject.GetComponent<TweenScale>().delay = 0.1f;



		string name = string.Empty;

		// The five base resource tags are named from their tag description; every other tag needs
		// an entry in CollectibleConfig.
		if (reward.Key == TagEnum.GEMS || reward.Key == TagEnum.GOLD || reward.Key == TagEnum.FOOD || reward.Key == TagEnum.OIL || reward.Key == TagEnum.COLLECTIBLE)

			name = Tag.GetTagDescription(reward.Key);

		else

			name = CollectibleConfig.Get(reward.Key).GetDisplayName();



		titleLabel.text = name +  " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_shipment");



		claimButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_claim");



		amountLabel.text = NumericFormatter.ToDelimitedString( reward.Value );



		iconSprite.SetUISpriteNameUsingXmlId( UIMarkup.GetResourceXmlId(reward.Key), false);

		if (reward.Key == TagEnum.COLLECTIBLE)

		{

			WinMgr.MakePixelPerfectTimesPercent(iconSprite, 1.4f);

		}

		else

			WinMgr.MakePixelPerfectTimesPercent(iconSprite, 1.4f);

		

		this.GetComponent<TweenScale>().enabled = true;



		// The delegate captures Lb and count, so each slot reports its own count when claimed.
		claimButtonLabel.gameObject.GetComponent<UIEventListener>().onClick = delegate(GameObject go) {

			DBG.AddEventHistory ("league_bonustwo_click");

			WinMgr.GetInstance().HideLeagueBonusWin();

			if (Lb.OnComplete != null)

				Lb.OnComplete(count);

		};

	}

}
