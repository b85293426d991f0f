/*
 * A Unity list row that shows one hero spell's icon, level and next-level cost, and lets the
 * player unlock or upgrade it. Init must run before UpdateUI, since it stores the spell data and
 * the owning window and wires the level and info buttons. UpdateUI reads the spell's configuration
 * for the current and next level and compares the next level's needStage with the current hero's
 * Stage. A level-up goes through the parent's CheckCost callback, which spends the resource,
 * raises the level, saves the player model and redraws the row.
 */
using UnityEngine;
using System.Security.Cryptography;

public class HerosSpellSlot : MonoBehaviour {
	private HeroSpellWin parent;
	public UILabel spellNameLab;
	public UILabel spellLevelLab;
	public UILabel materialCostLab;
	public UILabel levelUpBtnLab;
	public GameObject levelBtn;
	public UISprite IconSp;
	public UILabel levelUpTipLab;
	public GameObject btnInfo;
	public GameObject infoObj;
	public UILabel infoLabText;

	private HeroSpellData spell;
	private SpellLevelConfig levelConfig;

	/// <summary>
	/// True when no next level exists or the hero's stage is below its needStage; it hides the
	/// level button.
	/// </summary>
	private bool IsNextlevelLock;

	public HerosSpellSlot () {

	}

	public void Init(HeroSpellData _data ,  HeroSpellWin _parent) {
		this.parent = _parent;
		this.spell = _data;
		UIEventListener.Get(this.levelBtn).onClick = OnLevelUp;
		UIEventListener.Get (this.btnInfo).onClick = OnInfo;
		this.infoObj.gameObject.SetActive (false);
	}

	public void UpdateUI() {
		Extensions.SetUISpriteNameUsingXmlId(IconSp, spell.SpellID.ToString(), false);

		SpellLevelConfig currentSpellLevelConfig = SpellConfig.Get (spell.SpellID).GetSpellLevel(spell.Level);
		SpellLevelConfig nextLevelConfig = SpellConfig.Get (spell.SpellID).GetSpellLevel(spell.Level +1);

		this.spellNameLab.text = SpellConfig.Get (spell.SpellID).GetDisplayName();

		// Example: needStage 3 with hero Stage 2 gives true, and a null next level at max also
		// gives true.
		this.IsNextlevelLock = nextLevelConfig != null ? nextLevelConfig.needStage > parent.GetCurrentHero().Stage : true;

		// Level 0 means the spell is not yet unlocked.
		var isShowSpell = spell.Level == 0;
		var isMaxLevel = spell.Level >= SpellConfig.Get(spell.SpellID).GetMaxLevel ();
		var unclockTip = string.Empty;
		if (nextLevelConfig != null) {
			if (parent.GetCurrentHero ().Stage < nextLevelConfig.needStage) {
				unclockTip = string.Format (
					Main.GetInstance ().miscMessagesMgr.GetWithLoc ( "hero_spell_need_stage" ),
					Main.GetInstance ().miscMessagesMgr.GetWithLoc ( "hero_stage_" + nextLevelConfig.needStage )
				);
			} else {
				unclockTip = string.Empty;
			}
		} else {
			unclockTip = Main.GetInstance ().miscMessagesMgr.GetWithLoc("hero_spell_level_max");
		}

		if (isShowSpell) {
			// Player chua unlock spell -> khong hien thi spell
			Extensions.SetUIActive(IconSp, false);
			spellLevelLab.gameObject.SetActive(false);
		} else if (isMaxLevel) {
			Extensions.SetUIActive(IconSp, true);
			spellLevelLab.gameObject.SetActive (true);
		} else {
			Extensions.SetUIActive(IconSp, true);
			spellLevelLab.gameObject.SetActive (true);
		}

		this.levelUpBtnLab.text =  spell.Level == 0 ? Main.GetInstance ().miscMessagesMgr.GetWithLoc ( "hero_spell_unlock" ) : ( isMaxLevel ? string.Empty : Main.GetInstance ().miscMessagesMgr.GetWithLoc ( "train_generals_upgrade_button" ) )  ;
		// At level 0 the cost is read from the level 1 config, so every spell's config needs a
		// level 1 entry.
		this.materialCostLab.text = spell.Level == 0 ? UIMarkup.GetResourceTextIcon(nextLevelConfig.upgradeCostKey) + nextLevelConfig.upgradeCostAmount.ToString() : (isMaxLevel ? string.Empty : UIMarkup.GetResourceTextIcon(nextLevelConfig.upgradeCostKey) + nextLevelConfig.upgradeCostAmount.ToString()) ;
		this.levelUpTipLab.text = unclockTip;
		this.levelBtn.SetActive(!IsNextlevelLock);

		// Example: level 2 of max 5 shows the localized level label followed by "2/5".
		this.spellLevelLab.text = spell.Level == 0 ? string.Empty : string.Format ( "{0}{1}/{2}" , Main.GetInstance ().miscMessagesMgr.GetWithLoc ( "leaderboard_level_label" ) , spell.Level.ToString() , SpellConfig.Get (spell.SpellID).GetMaxLevel ());
	}

	private void OnLevelUp(GameObject obj) {
		SpellLevelConfig nextLevelConfig = SpellConfig.Get (spell.SpellID).GetSpellLevel(spell.Level +1);

		// The stage rule is checked again here before any cost is taken.
		if (parent.GetCurrentHero ().Stage >= nextLevelConfig.needStage) {
			parent.CheckCost ( nextLevelConfig.upgradeCostAmount , nextLevelConfig.upgradeCostKey, () => {
				int resourcesInt = Main.GetInstance ().pm.GetTotalStat (nextLevelConfig.upgradeCostKey);
				// The amount removed is capped at what the player holds: cost 100 with 80 held
				// removes 80, while the analytics call records the full 100.
				Main.GetInstance ().pm.SimSubtract (nextLevelConfig.upgradeCostKey, nextLevelConfig.upgradeCostAmount <= resourcesInt ? nextLevelConfig.upgradeCostAmount : resourcesInt);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub (nextLevelConfig.upgradeCostKey, nextLevelConfig.upgradeCostAmount, BgAnalysis.ChangeReason.HERO_SKILL);
				// The level is raised on the hero's own spell entry and also passed to the player
				// model's hero by name before saving.
				parent.GetCurrentHero ().Spells [spell.SpellID].Level++;
				Main.GetInstance().pm.GetHero().LevelUpSpell(spell.SpellID, parent.GetCurrentHero().HeroName);
				Main.GetInstance ().SavePlayerModel ();
				UpdateUI ();
            } );
		}

	}

	private void OnInfo(GameObject obj) {
		// Picks the info page: level 0 gives 1, max level gives max minus 1, otherwise the current
		// level; with max 5, level 5 gives 4.
		int index = 0;
		if (spell.Level == 0) {
			index = 1;
		} else {
			if (SpellConfig.Get (spell.SpellID).GetMaxLevel () == spell.Level) {
				index = SpellConfig.Get (spell.SpellID).GetMaxLevel () - 1;
			} else {
				index = spell.Level;
			}
		}
		WinMgr.GetInstance ().ShowSpellInfoWin (spell.SpellID, index);
	}

	public HeroSpellData GetData() {
		return spell;
	}
}
