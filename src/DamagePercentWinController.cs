/*
 * Drives the battle damage panel: the destruction percent label, up to five victory star
 * animations, and one-time bonus messages. Init must be called first to wire the star arrays and
 * the battle manager. OnOpen then resets everything for a new showing. During the battle or on its
 * way to the victory screen, each fixed step reveals newly earned stars, refreshes the percent,
 * and posts bonus messages.
 */
using UnityEngine;

public class DamagePercentWinController : MonoBehaviour
{
	public UILabel damageLabel;

	public UILabel damageTitleLabel;

	public Transform victoryAnim1;

	public Transform victoryAnim2;

	public Transform victoryAnim3;

	public Transform victoryAnim4;

	public Transform victoryAnim5;

	private UISprite[] victoryAnimSprites;

	public UISprite victoryAnim1Sprite;

	public UISprite victoryAnim2Sprite;

	public UISprite victoryAnim3Sprite;

	public UISprite victoryAnim4Sprite;

	public UISprite victoryAnim5Sprite;

	private Transform[] m_victoryAnims;

	private bool[] m_victoryAnimOff;

	private BattleMgr battleMgr;

	private bool m_foodBonusMessageShown;

	private bool m_goldBonusMessageShown;

	private bool m_oilBonusMessageShown;

	private bool m_defensiveBonusMessageShown;

	private void FixedUpdate()
	{
		if (!battleMgr.IsBattleRaging() && !battleMgr.ShouldGoToBattleVictoryScreen())
		{
			return;
		}
		int damagePercent = battleMgr.GetDamagePercent();
		int victoryCount = battleMgr.GetVictoryCount();
		for (int i = 0; i < GlobalVars.MAX_VICTORY_STARS; i++)
		{
			// A slot is shown once its index is below the victory count and it is not yet active.
			// With a count of 2, slots 0 and 1 appear on the first step, and the active check
			// keeps them from replaying.
			if (victoryCount <= i || m_victoryAnims[i].gameObject.activeSelf)
			{
				continue;
			}
			// Star i takes the i-th victory message, which picks both the announced text and the
			// sprite.
			TagEnum tagEnum = battleMgr.GetVictoryMessages()[i];
			GlobalMessage.Add(Tag.GetTagDescription(tagEnum));
			m_victoryAnims[i].gameObject.SetActive(true);
			m_victoryAnims[i].GetComponent<Animation>().enabled = true;
			m_victoryAnims[i].GetComponent<Animation>().Play();
			switch (tagEnum)
			{
			case TagEnum.victory_50:
				victoryAnimSprites[i].spriteName = "VictoryDamageCopper";
				break;
			case TagEnum.victory_75:
				victoryAnimSprites[i].spriteName = "VictoryDamageSilver";
				break;
			case TagEnum.victory_100:
				victoryAnimSprites[i].spriteName = "VictoryDamageGold";
				break;
			case TagEnum.victory_civic:
				victoryAnimSprites[i].spriteName = "VictoryCivic";
				break;
			case TagEnum.victory_clock:
				victoryAnimSprites[i].spriteName = "VictoryTimer";
				break;
			default:
				Debug.Log("ERROR: STAR ANIMATION LOOKING FOR SOMETHING UNSPECIFIED");
				break;
			}
		}
		damageLabel.text = damagePercent.ToString();
		// During a replay, only stars and percent update, and no bonus messages are posted.
		if (Main.GetInstance().IsInReplay())
		{
			return;
		}
		// Each flag limits its message to once per opening, and the flags are cleared in OnOpen.
		if (!m_foodBonusMessageShown && battleMgr.GetFoodBonus())
		{
			GlobalMessage.Add(Tag.GetTagDescription(TagEnum.foodBonusMessage));
			m_foodBonusMessageShown = true;
		}
		if (!m_goldBonusMessageShown && battleMgr.GetGoldBonus())
		{
			GlobalMessage.Add(Tag.GetTagDescription(TagEnum.goldBonusMessage));
			m_goldBonusMessageShown = true;
		}
		if (!m_oilBonusMessageShown && battleMgr.GetOilBonus() && Util.ShouldShowOil())
		{
			GlobalMessage.Add(Tag.GetTagDescription(TagEnum.oilBonusMessage));
			m_oilBonusMessageShown = true;
		}
		if (!m_defensiveBonusMessageShown && battleMgr.GetDefensiveBonus())
		{
			GlobalMessage.Add(Tag.GetTagDescription(TagEnum.defensiveBonusMessage));
			m_defensiveBonusMessageShown = true;
		}
	}

	public void Init(BattleMgr stats)
	{
		damageTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_destruction_label");
		damageLabel = base.gameObject.transform.FindChild("DamageLabel").GetComponent<UILabel>();
		// Five slots are filled explicitly, so MAX_VICTORY_STARS must be at least five.
		m_victoryAnims = new Transform[GlobalVars.MAX_VICTORY_STARS];
		m_victoryAnims[0] = victoryAnim1;
		m_victoryAnims[1] = victoryAnim2;
		m_victoryAnims[2] = victoryAnim3;
		m_victoryAnims[3] = victoryAnim4;
		m_victoryAnims[4] = victoryAnim5;
		victoryAnimSprites = new UISprite[GlobalVars.MAX_VICTORY_STARS];
		victoryAnimSprites[0] = victoryAnim1Sprite;
		victoryAnimSprites[1] = victoryAnim2Sprite;
		victoryAnimSprites[2] = victoryAnim3Sprite;
		victoryAnimSprites[3] = victoryAnim4Sprite;
		victoryAnimSprites[4] = victoryAnim5Sprite;
		battleMgr = stats;
	}

	public void OnOpen()
	{
		damageLabel.text = "0";
		for (int i = 0; i < GlobalVars.MAX_VICTORY_STARS; i++)
		{
			// Rewinding and hiding every star lets FixedUpdate's active check reveal them again in
			// the next battle.
			m_victoryAnims[i].GetComponent<Animation>().Rewind();
			m_victoryAnims[i].gameObject.SetActive(false);
		}
		m_foodBonusMessageShown = false;
		m_goldBonusMessageShown = false;
		m_oilBonusMessageShown = false;
		m_defensiveBonusMessageShown = false;
	}
}
