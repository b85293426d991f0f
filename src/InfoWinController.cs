/*
 * Fills one NGUI info window with the details of whatever the player inspects: buildings and other
 * entities, troops, spells, techs, recipes, blessings, army markers, trade and gift goods, forge
 * configs and equipment. Each window-filling Set* method first calls ResetInfoWindow to hide every
 * optional part. It then writes the title, description and icon, and hands a list of InfoBarData
 * to BuildInfoBars, which activates one stat panel and clones a bar template into that panel's
 * grid for each entry. Icons with amounts, such as troops, spells and rewards, go through
 * BuildTroopBar into the separate troop grid instead. The fields m_moreInfoTag, m_overrideTag and
 * m_overrideEC carry state between a Set* call, the more-info details window and the close button,
 * and Init has to run before any Set* call because it hides the templates and wires the click
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using XLua;
/// <summary>
/// [Hotfix] marks the class for XLua hotfix injection; members tagged [BlackList] are left out of
/// the bindings XLua generates.
/// </summary>
[Hotfix]
public class InfoWinController: MonoBehaviour {

	public const int TYPE_TROOP = 1;
	public const int TYPE_OBJECT = 2;
	public const int TYPE_RECIPE = 3;
	public const int TYPE_SPELL = 4;
	public const int TYPE_MARKER = 5;

	public UILabel titleLabel;
	public UISprite unitSprite;
	/// <summary>
	/// Switched between two rendering paths by UsesTK: SetGameObject turns it on for entities whose
	/// UIImageConfig has no plain sprite name, and ResetInfoWindow turns it back off before every
	/// fill.
	/// </summary>
	public tkUISprite iconSprite;
	public GameObject closeButton;
	public UILabel descriptionLabel;
	/// <summary>
	/// Shown only for techs, trade goods and gift goods; ResetInfoWindow hides it for every other
	/// kind of window.
	/// </summary>
	public GameObject techBook;
	/// <summary>
	/// Container for the icon-and-amount slots; ResetTroopBar shows it, and ResetInfoWindow hides
	/// it again, so only the Set* paths that call ResetTroopBar display it.
	/// </summary>
	public GameObject troopsWin;
	public UIScrollView troopScroll;
	public UIGrid troopsGrid;
	public UILabel troopTitle;
	/// <summary>
	/// Template for one icon-plus-amount slot; BuildTroopBar clones it into troopsGrid and looks up
	/// children named FrontSprite and AmountLabel on each clone.
	/// </summary>
	public GameObject troopSlot;
	/// <summary>
	/// The five stat panels. The Set* paths hide all of them before building, and BuildInfoBars
	/// re-activates only the panel it is given. Each panel must hold a child named StatPanel
	/// carrying a UIScrollView.
	/// </summary>
	public GameObject unitStatTopPanel;
	public GameObject tacticStatTopPanel;
	public GameObject statTopPanel;
	public GameObject techTopPanel;
	public GameObject equipmentTopPanel;
	public UIGrid soloInfoBarGrid;
	public UIGrid tacticInfoBarGrid;
	public UIGrid duoInfoBarGrid;
	public UIGrid techInfoBarGrid;
	public UIGrid equipmentInfoBarGrid;
	/// <summary>
	/// Bar templates cloned by BuildInfoBars: soloInfoBar for the plain stat panel, duoInfoBar for
	/// the unit and tactic panels, techInfoBar for the tech panel and configInfoBar for the
	/// equipment panel.
	/// </summary>
	public GameObject soloInfoBar;
	public GameObject duoInfoBar;
	public GameObject techInfoBar;
	public GameObject configInfoBar;
	public UILabel strengthTitle;
	public UILabel strengthDesc;
	public UILabel weaknessTitle;
	public UILabel weaknessDesc;
	public UILabel favoriteTitle;
	public UILabel favoriteDesc;
	public UILabel tacticStrengthTitle;
	public UILabel tacticStrengthDesc;
	public UILabel tacticWeaknessTitle;
	public UILabel tacticWeaknessDesc;
	public UILabel uniqueLabel;
	public UILabel mercCountLabel;
	public UILabel hintLabel;
	/// <summary>
	/// Text returned by GetMoreInfoKey. It holds localized flavor text for wonders and troops, or
	/// the story text for forge configs and equipment. ResetInfoWindow clears it to an empty
	/// string, so every other kind of window leaves it empty.
	/// </summary>
	private string m_moreInfoTag;
	public GameObject moreInfoWin;
	/// <summary>
	/// Opened by the moreInfoWin click handler set up in Init; ButtonCloseDetailsWin and
	/// CloseDetailsWin hide it again.
	/// </summary>
	public DetailsWinController detailsWin;
	/// <summary>
	/// Close override set by SetInfoWinCloseOverride. When the close button fires, a non-NULL tag
	/// reopens the army marker window and a non-null entity reopens the entity info window. Both
	/// are reset afterwards, so an override is consumed by a single close. TagEnum.NULL and null
	/// mean no override.
	/// </summary>
	private TagEnum m_overrideTag;
	private EntityController m_overrideEC;

	/// <summary>
	/// Builds two bars for a trade good, origin text and use text, and shows them in the tech
	/// panel. For TagEnum.NULL the list stays empty, but BuildInfoBars still shows the tech panel
	/// with its grid emptied.
	/// </summary>
	[BlackList]
	public void BuildTradeGoodsInfoBar (TagEnum tag)
	{

		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		if (tag != TagEnum.NULL) {
			string originString = string.Empty;
			string useString = string.Empty;
			// Linear scan: the first non-null collectible whose tag matches supplies both texts
			// and the loop stops. If nothing matches, both bars still appear with empty titles.
			for (int i = 0; i < Main.gameConfig.collectibles.Count; i++) {
				if (Main.gameConfig.collectibles [i] != null) {
					if (Main.gameConfig.collectibles [i].tag == tag) {
						originString = Main.gameConfig.collectibles [i].GetOriginDescription ();
						useString = Main.gameConfig.collectibles [i].GetUseDescription ();
						break;
					}
				}
			}

			InfoBarData originData;
			originData = new InfoBarData ();
			originData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("tradeGood_origin");
			originData.title = originString;
			originData.spriteId = "icon_tradeGood_use";
			infoBarDataList.Add (originData);

			InfoBarData detailsData;
			detailsData = new InfoBarData ();
			detailsData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("tradeGood_use");
			detailsData.title = useString;
			detailsData.spriteId = "icon_tradeGood_origin";
			infoBarDataList.Add (detailsData);

		}
		// Hides every panel first, so that after BuildInfoBars only the tech panel is active; the
		// same pair of calls ends each info bar builder below.
		ResetInfoBars ();
		BuildInfoBars (techTopPanel, techInfoBarGrid, techInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Same two-bar layout as BuildTradeGoodsInfoBar, but the texts come from the EntityConfig's
	/// bagGiftHelperConfig instead of a collectibles scan, so a non-NULL tag needs an entity config
	/// with that helper.
	/// </summary>
	[BlackList]
	public void BuildGiftGoodsInfoBar(TagEnum tag)
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		if (tag != TagEnum.NULL) {
			string originString = string.Empty;
			string useString = string.Empty;

			originString = EntityConfig.Get(tag).bagGiftHelperConfig.getOriginDescription ();
			useString = EntityConfig.Get(tag).bagGiftHelperConfig.getUseDescription ();

			InfoBarData originData;
			originData = new InfoBarData ();
			originData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("tradeGood_origin");
			originData.title = originString;
			originData.spriteId = "icon_tradeGood_use";
			infoBarDataList.Add (originData);

			InfoBarData detailsData;
			detailsData = new InfoBarData ();
			detailsData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("tradeGood_use");
			detailsData.title = useString;
			detailsData.spriteId = "icon_tradeGood_origin";
			infoBarDataList.Add (detailsData);

		}
		ResetInfoBars ();
		BuildInfoBars (techTopPanel, techInfoBarGrid, techInfoBar, infoBarDataList);
	}


	/// <summary>
	/// Fills the window for a trade good. The title comes from CollectibleConfig, the long
	/// description from the collectibles list, and the two info bars from BuildTradeGoodsInfoBar,
	/// shown alongside the tech book icon.
	/// </summary>
	[BlackList]
	public void SetTradeGoodsWin (TagEnum tag)
	{
		ResetInfoWindow ();

		titleLabel.text = CollectibleConfig.Get(tag).GetDisplayName ();

		string detailsString = string.Empty;
		// Same first-match scan as in BuildTradeGoodsInfoBar, this time for the details text; with
		// no match the description is left empty.
		for (int i = 0; i < Main.gameConfig.collectibles.Count; i++) {
			if (Main.gameConfig.collectibles [i] != null) {
				if (Main.gameConfig.collectibles [i].tag == tag) {
					detailsString = Main.gameConfig.collectibles [i].GetDetailsDescription ();
					break;
				}
			}
		}
		descriptionLabel.text = detailsString;

		BuildTradeGoodsInfoBar(tag);

		iconSprite.gameObject.SetActive (true);
		techBook.SetActive (true);
		iconSprite.SetUISpriteNameUsingXmlId (tag.ToString ());
		// Every main icon in this window is scaled with factor 1.5 through
		// WinMgr.MakePixelPerfectTimesPercent; icons in the troop grid use 1.
		WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
	}

	/// <summary>
	/// Fills the window for a gift bag. The title, description and two info bars come from the bag
	/// gift helper, and every reward listed in the purchased resource helper becomes one slot in
	/// the troop grid.
	/// </summary>
	[BlackList]
	public void SetGiftGoodsWin(TagEnum tag)
	{
		// Both helper configs are read before anything is reset; the tag needs both, since each is
		// dereferenced below.
		BagGiftHelperConfig  config= EntityConfig.Get (tag).bagGiftHelperConfig;
		PurchasedResourceHelperConfig purchasedResourceConfig = EntityConfig.Get (tag).purchasedResourceHelperConfig;

		ResetInfoWindow ();

		titleLabel.text = config.getName();

		descriptionLabel.text = config.getDetailsIDDescription();

		BuildGiftGoodsInfoBar(tag);

		iconSprite.gameObject.SetActive (true);
		techBook.SetActive (true);
		iconSprite.SetUISpriteNameUsingXmlId (tag.ToString ());
		WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);

		// Shown here directly; ResetTroopBar below also activates it, then clears any old slots
		// and sets the cell width to 240.
		troopsWin.SetActive (true);
		troopTitle.text = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("bag_text_gift_use");
		ResetTroopBar ();
		// Reward slots keyed by sprite id, with the amount text as the value. Dictionary.Add
		// throws ArgumentException when two reward entries, from the same or different lists,
		// produce the same key, so the reward lists must not share tag strings.
		Dictionary<string, string> awards = new Dictionary<string, string>();
		foreach (KeyValuePair<TagEnum, int> data in purchasedResourceConfig.giftResourece) {
			awards.Add (data.Key.ToString(),data.Value.ToString());
		}
		foreach (KeyValuePair<TagEnum, int> data in purchasedResourceConfig.giftCollectible) {
			awards.Add (data.Key.ToString(), data.Value.ToString());
		}
        foreach (KeyValuePair<TagEnum, int> data in purchasedResourceConfig.giftEquipment)
        {
			// Equipment rewards use the equipment's icon as the key and its name as the label
			// text, so the slot shows a name instead of a count; data.Value is only passed to
			// GetEquipment.
			Equipment equip= EquipmentSystem.EquipmentManger.GetInstance.GetEquipment(data.Key,data.Value);
			awards.Add(equip.IconName(), equip.GetName());
        }
        foreach (KeyValuePair<TagEnum, int> data in purchasedResourceConfig.giftSpell)
        {
            awards.Add(data.Key.ToString(), data.Value.ToString());
			
        }
        foreach (KeyValuePair<TagEnum, int> data in purchasedResourceConfig.giftBuilding)
        {
			// Building rewards always show an amount of 1, whatever value the config holds.
			awards.Add(data.Key.ToString(),"1");
        }
		foreach (KeyValuePair<string, string> data in awards) {
			BuildTroopBar(data.Key.ToString(),data.Value.ToString());

		}

		// Unity's Invoke with a delay of 0 schedules Reposition instead of running it inline, so
		// it runs after the reward slots above exist. It then widens the cells from the 240 set by
		// ResetTroopBar to 350.
		Invoke ("Reposition",0f);

	}

	/// <summary>
	/// Only the gift goods path schedules this, giving reward slots 350-wide cells; the next
	/// ResetTroopBar sets the width back to 240. Repositioning the grid and then resetting the
	/// scroll view keeps the view aligned to the new layout.
	/// </summary>
	void Reposition()
	{
		troopsGrid.cellWidth = 350f;
		troopsGrid.Reposition ();
		troopScroll.ResetPosition ();
	}

	/// <summary>
	/// Shows a blessing's lifetime as the first bar, followed by one bar per boost effect, in the
	/// plain stat panel. A null boostNode yields an empty list, which still leaves the stat panel
	/// shown but empty.
	/// </summary>
	[BlackList]
	public void BuildBlessingInfoBars (BoostHelperConfig boostNode)
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();

		if (boostNode != null) {
			InfoBarData trainingTimeData;
			trainingTimeData = new InfoBarData ();

			// The configured duration is multiplied by 60 before it is formatted, so a duration of
			// 30 is passed to GetTimeString as 1800.0.
			double boostDuration = ((double)boostNode.duration) * 60.0;
			int defenseUses  = boostNode.maxDefenseUses;
			int attackUses = boostNode.maxAttackUses;

			trainingTimeData.max = 1f;
			trainingTimeData.current = 0f;

			// Exactly one lifetime is shown, in priority order: a positive duration, else positive
			// defense uses, else attack uses. The attack-uses bar appears even when that count is
			// 0.
			if (boostDuration > 0.0) {
				trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
				trainingTimeData.title = UIMarkup.GetTimeString (boostDuration);
				trainingTimeData.spriteId = "icon_action_duration";
			} else if (defenseUses > 0) {
				trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_defense_uses");
				trainingTimeData.title = defenseUses.ToString ();
				trainingTimeData.spriteId = "icon_action_defense_uses";
			} else {
				trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_attack_uses");
				trainingTimeData.title = attackUses.ToString ();
				trainingTimeData.spriteId = "icon_action_defense_uses";
			}
			infoBarDataList.Add (trainingTimeData);	

			foreach (BoostEffectConfig boostConfig in boostNode.effects) {
				InfoBarData trainingBoostData;
				trainingBoostData = new InfoBarData ();
				trainingBoostData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc (boostConfig.effectTitle);
				// The percent sign is appended only to effects flagged isPercent; plain amounts
				// show as, for example, "+5".
				string percentageSymbol = boostConfig.isPercent == true ? "%" : string.Empty;

				// Forest defender boosts are reduced when the player has tank defenders: an amount
				// of 10 with a reduction of 4 shows "+6". This branch never appends the percent
				// sign.
				if (boostConfig.type == TagEnum.boost_forest_defenders && Util.HasTankDefenders (Main.GetInstance ().pm)) {
					trainingBoostData.title = "+" + (boostConfig.amount - GlobalVars.GetDefenderBlessingTankReduction ()).ToString ();
				} else {
					trainingBoostData.title = "+" + boostConfig.amount.ToString () + percentageSymbol;
				}
				trainingBoostData.max = 1f;
				trainingBoostData.current = 0f;
				trainingBoostData.spriteId = boostConfig.effectSpriteID;
				infoBarDataList.Add (trainingBoostData);	
			}

		}
		ResetInfoBars ();
		BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Single bar for the broken peace treaty bonus: a range from 1 to
	/// GlobalVars.peaceTreatyCancelBonusMax percent in bonus color markup, so a maximum of 25 reads
	/// "~ 1-25%".
	/// </summary>
	[BlackList]
	public void BuildBrokenPeaceTreatyInfoBar ()
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		int bonusAmount = 0;

		bonusAmount = GlobalVars.peaceTreatyCancelBonusMax;

		InfoBarData dpsData;
		dpsData = new InfoBarData ();
		dpsData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_broken_peace_treaty_attack_bonus");
		dpsData.title = UIMarkup.bonusColor + "~ 1-" + NumericFormatter.ToDelimitedString (bonusAmount) + "%" + UIMarkup.endMarkup;
		dpsData.spriteId = "icon_action_dps";
		infoBarDataList.Add (dpsData);	

		ResetInfoBars ();
		BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
	}

	/// <summary>
	/// One bar for alliance donation capacity, the DONATE stat plus the extra donation cap. current
	/// and max are the same sum, so the bar is always full: 20 + 5 shows 25 against a max of 25.
	/// When the capacity is 0 or less, no bar is added and the stat panel shows empty.
	/// </summary>
	[BlackList]
	private void BuildDonatedTroopsInfoBars ()
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		int donationCapacity = Main.GetInstance ().pm.GetTotalStat (TagEnum.DONATE) + Main.GetInstance ().pm.GetExtraDonationCap ();

		if (donationCapacity > 0) {
			InfoBarData donatedTroopData;
			donatedTroopData = new InfoBarData ();
			donatedTroopData.current = donationCapacity;
			donatedTroopData.max = Main.GetInstance ().pm.GetTotalStat (TagEnum.DONATE) + Main.GetInstance ().pm.GetExtraDonationCap ();
			donatedTroopData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_donate_capacity");
			donatedTroopData.title = donationCapacity.ToString ();
			donatedTroopData.spriteId = "icon_action_donate_capacity";
			infoBarDataList.Add (donatedTroopData);	    
	    }

		ResetInfoBars ();
		BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Shared renderer for every info bar list. It activates targetPanel, empties its grid, clones
	/// targetBar once per entry in list order and passes that entry to the clone's
	/// InfoBarController. An empty list still activates the panel and clears the grid.
	/// </summary>
	[BlackList]
	public void BuildInfoBars (GameObject targetPanel,
		UIGrid targetGrid,
		GameObject targetBar,
		List<InfoBarData> infoBarDataList)
	{
		targetPanel.SetActive (true);
		// Removes the bars of an earlier build so repeated calls replace rather than append;
		// BuildInfoBarsWithoutDestroyingChildren differs only by skipping this step.
		Util.DestroyChildren (targetGrid.gameObject,false);
		// repositionNow asks the UIGrid to lay out its children on its next update, not
		// immediately, so the clones added in the loop are all placed together.
		targetGrid.repositionNow = true;
		foreach (InfoBarData infoBarData in infoBarDataList) {
			GameObject myobj = NGUITools.AddChild (targetGrid.gameObject, targetBar.gameObject);
			myobj.GetComponent<InfoBarController> ().SetData (infoBarData);
			targetGrid.repositionNow = true;
		}

		targetGrid.repositionNow = true;
		// Transform.Find returns null when the panel has no child named StatPanel, so every target
		// panel needs one with a UIScrollView. ResetPosition returns the scroll view to its start
		// over the new bars.
		targetPanel.transform.Find("StatPanel").GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Appends bars to whatever the grid already holds, letting a caller add several lists to one
	/// panel; the panel is still activated and the scroll view reset.
	/// </summary>
	[BlackList]
	public void BuildInfoBarsWithoutDestroyingChildren (GameObject targetPanel,
		UIGrid targetGrid,
		GameObject targetBar,
		List<InfoBarData> infoBarDataList)
	{
		targetPanel.SetActive (true);
		targetGrid.repositionNow = true;
		foreach (InfoBarData infoBarData in infoBarDataList) {
			GameObject myobj = NGUITools.AddChild (targetGrid.gameObject, targetBar.gameObject);
			myobj.GetComponent<InfoBarController> ().SetData (infoBarData);
			targetGrid.repositionNow = true;
		}

		targetGrid.repositionNow = true;
		targetPanel.transform.Find("StatPanel").GetComponent<UIScrollView>().ResetPosition();
	}


	/// <summary>
	/// For each recipe output whose EntityConfig has a boostHelperConfig, adds a lifetime bar
	/// chosen as in BuildBlessingInfoBars and one bar per effect. Every effect title gets a fixed
	/// "%" and the generic boost subtitle and icon. Outputs without a boost config add nothing.
	/// </summary>
	[BlackList]
	public void BuildRecipeInfoBars (List<DeltaConfig> outputs)
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		for(int  i=0;i<outputs.Count;i++)
		{
			EntityConfig entityConfig= EntityConfig.Get (outputs[i].tag);
			BoostHelperConfig boostNode = entityConfig.boostHelperConfig;
			if (boostNode != null) {
				// Each boosted output overwrites the description, so with several boosted outputs
				// the last one's description stays on screen.
				descriptionLabel.text = entityConfig.descriptionHelperConfig.GetDescription(null);
				InfoBarData trainingTimeData;
				trainingTimeData = new InfoBarData ();

				double boostDuration = ((double)boostNode.duration) * 60.0;
				int defenseUses  = boostNode.maxDefenseUses;
				int attackUses = boostNode.maxAttackUses;

				trainingTimeData.max = 1f;
				trainingTimeData.current = 0f;

				if (boostDuration > 0.0) {
					trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
					trainingTimeData.title = UIMarkup.GetTimeString (boostDuration);
					trainingTimeData.spriteId = "icon_action_duration";
				} else if (defenseUses > 0) {
					trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_defense_uses");
					trainingTimeData.title = defenseUses.ToString ();
					trainingTimeData.spriteId = "icon_action_defense_uses";
				} else {
					trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_attack_uses");
					trainingTimeData.title = attackUses.ToString ();
					trainingTimeData.spriteId = "icon_action_defense_uses";
				}
				infoBarDataList.Add (trainingTimeData);	

				foreach (BoostEffectConfig boostConfig in boostNode.effects) {
					InfoBarData trainingBoostData;
					trainingBoostData = new InfoBarData ();

					trainingBoostData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_boost_amount");

					trainingBoostData.title = "+" + boostConfig.amount.ToString () + "%";

					trainingBoostData.max = 1f;
					trainingBoostData.current = 0f;
					trainingBoostData.spriteId = "icon_action_boost_amount";
					infoBarDataList.Add (trainingBoostData);	
				}

			}
		}

		ResetInfoBars ();
		BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Collects three groups of bars for the tactic panel. Base bars cover build time, radius,
	/// spell point cost and min and max distance, and are skipped for passive spells and the
	/// special deal troops particle. Teach bonus bars compare the current and next level. Effect
	/// bars come from the current level's active effects. Bars with changedAmount set also display
	/// what the next level changes.
	/// </summary>
	[BlackList]
	public void BuildSpellInfoBars (TagEnum spellType, int spellLevel)
	{
		SpellConfig spellConfig = SpellConfig.Get (spellType);
		int maxLevel = spellConfig.GetMaxLevel ();
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		if (spellConfig.particleName != TagEnum.spell_specialdealtroops && spellConfig.passiveConfig == null) {
			InfoBarData buildTimeData;
			buildTimeData = new InfoBarData ();
			buildTimeData.max = 1f;
			buildTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_build_time");
			string timeString = string.Empty;
			double seconds = SpellMgr.instance.GetBuildTime (spellType);
			// Build times under one second show the localized instant text: 0.5 reads as instant,
			// while 90 goes through GetTimeString.
			if (seconds < 1.0) {
				timeString = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_time_instant");
			} else {
				timeString = UIMarkup.GetTimeString (seconds);
			}

			// When any spell build time boost is active, the time is wrapped in bonus color
			// markup.
			if (SpellMgr.instance.HasBuildTimeBoost ()) {
				buildTimeData.title = UIMarkup.bonusColor + timeString + UIMarkup.endMarkup;
			} else {
				buildTimeData.title = timeString;			
			}
			buildTimeData.spriteId = "icon_action_build_time";
			infoBarDataList.Add (buildTimeData);

			InfoBarData radiusData;
			radiusData = new InfoBarData ();
			radiusData.max = 1f;
			radiusData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_radius");
			// Radii above 1 are shown as numbers; a radius of 1 or less is shown as a
			// single-target bar with its own icon.
			if (spellConfig.radius > 1) {
				radiusData.spriteId = "icon_action_radius";
				radiusData.title = NumericFormatter.ToDelimitedString (spellConfig.radius);
			} else {
				radiusData.spriteId = "icon_action_single_target";
				radiusData.title = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_single_target");
			}
			infoBarDataList.Add (radiusData);

			InfoBarData spellpointData;
			spellpointData = new InfoBarData ();
			spellpointData.max = 1f;
			spellpointData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_cost");
			spellpointData.spriteId = "icon_skill_cost";
			spellpointData.title = spellConfig.GetSpellLevel (spellLevel).spellPoint.ToString ();
			// Next-level deltas are computed only below maxLevel, the only case in which
			// GetSpellLevel(spellLevel + 1) is requested. Spell points of 10 now and 12 next give
			// changedAmount "2". At max level changedAmount stays unset.
			if (spellLevel < maxLevel) {
				spellpointData.changedAmount = (spellConfig.GetSpellLevel (spellLevel + 1).spellPoint - spellConfig.GetSpellLevel (spellLevel).spellPoint).ToString ();
			}

			infoBarDataList.Add (spellpointData);

			InfoBarData minData;
			minData = new InfoBarData ();
			minData.max = 1f;
			minData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_min");
			minData.spriteId = "icon_skill_distance";
			minData.title = spellConfig.GetSpellLevel (spellLevel).minRadius.ToString ();
			if (spellLevel < maxLevel) {
				minData.changedAmount = (spellConfig.GetSpellLevel (spellLevel + 1).minRadius - spellConfig.GetSpellLevel (spellLevel).minRadius).ToString ();
			}
			infoBarDataList.Add (minData);

			InfoBarData maxData;
			maxData = new InfoBarData ();
			maxData.max = 1f;
			maxData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell_max");
			maxData.spriteId = "icon_skill_distance";
			maxData.title = spellConfig.GetSpellLevel (spellLevel).maxRadius.ToString ();
			if (spellLevel < maxLevel) {
				maxData.changedAmount = (spellConfig.GetSpellLevel (spellLevel + 1).maxRadius - spellConfig.GetSpellLevel (spellLevel).maxRadius).ToString ();
			}
			infoBarDataList.Add (maxData);

		}

		// Teach bonuses of the next level (spellLevel + 1) and of the current level are folded
		// into per-tag totals, with entries that share a tag summed. Next-level pairs (A, 5) and
		// (A, 3) become A = 8.
		Dictionary<TagEnum, SimpleKeyPair> zeroToMaxLevelDictionary = new Dictionary<TagEnum, SimpleKeyPair> ();
		List<SimpleKeyPair> tempList = spellConfig.GetTeachAdd (spellLevel + 1);
		Dictionary<TagEnum, SimpleKeyPair> zeroToCurrentLevelDictionary = new Dictionary<TagEnum, SimpleKeyPair> ();
		List<SimpleKeyPair> tempCurrentList = spellConfig.GetTeachAdd (spellLevel);

		for (int i = 0; i < tempList.Count; i++) {
			if (!zeroToMaxLevelDictionary.ContainsKey (tempList [i].Key)) {
				// A new SimpleKeyPair is stored for the first entry of each tag, so the += on
				// later duplicates changes that copy and not the pair held in the list GetTeachAdd
				// returned.
				SimpleKeyPair detailNode = new SimpleKeyPair (tempList [i].Key, tempList [i].Value);
				zeroToMaxLevelDictionary.Add (tempList [i].Key, detailNode);
			} else {
				zeroToMaxLevelDictionary [tempList [i].Key].Value += tempList [i].Value;
			}
		}

		for (int i = 0; i < tempCurrentList.Count; i++) {
			if (!zeroToCurrentLevelDictionary.ContainsKey (tempCurrentList [i].Key)) {
				SimpleKeyPair detailNode = new SimpleKeyPair (tempCurrentList [i].Key, tempCurrentList [i].Value);
				zeroToCurrentLevelDictionary.Add (tempCurrentList [i].Key, detailNode);
			} else {
				zeroToCurrentLevelDictionary [tempCurrentList [i].Key].Value += tempCurrentList [i].Value;
			}
		}

		// One bar per tag present at the next level; tags found only at the current level produce
		// no bar.
		foreach(KeyValuePair<TagEnum,SimpleKeyPair> kvp in zeroToMaxLevelDictionary) {
			bool isNextLevelUnlock = zeroToMaxLevelDictionary.ContainsKey (kvp.Key) && !zeroToCurrentLevelDictionary.ContainsKey (kvp.Key);
			InfoBarData teachData;
			teachData = new InfoBarData ();
			teachData.max = 1f;
			teachData.subtitle = Tag.GetTagDescription(kvp.Key);
			teachData.spriteId = "icon_general_skill";
			string unitString = Tag.GetTagUnit(kvp.Key);
			// Tags new at the next level show only the unit as the title, because their current
			// value is empty.
			string currentValue = zeroToCurrentLevelDictionary.ContainsKey (kvp.Key) ? zeroToCurrentLevelDictionary [kvp.Key].Value.ToString() : string.Empty;
			// For a tag new at the next level, changedAmount is its next-level total. Otherwise it
			// is spellConfig.GetValueByLevel for that tag at the next level.
			string maxValue = !zeroToCurrentLevelDictionary.ContainsKey (kvp.Key) ? zeroToMaxLevelDictionary [kvp.Key].Value.ToString() : spellConfig.GetValueByLevel (kvp.Value.Key, spellLevel + 1).ToString();
			teachData.title = currentValue + unitString;
			teachData.changedAmount = maxValue + unitString;

			infoBarDataList.Add (teachData);
		}

		// Effects are read from the current level only; each effect may add up to three bars
		// depending on its type.
		foreach (SpellEffectConfig spellEffectNode in spellConfig.GetSpellLevel(spellLevel).effects) {
			
			// All three values are derived for every effect. The damage value scales amount by
			// percent: 200 with TECH_TACTIC_DAMAGE 25 gives 200 × 125 / 100 = 250. The convert
			// count adds flat bonuses: 3 + 1 + 2 = 6. The duration scales amount like damage,
			// using TECH_TACTIC_DURATION.
			float tempDamage = spellEffectNode.amount * ((100.0f + Main.GetInstance ().pm.GetTotalStat (TagEnum.TECH_TACTIC_DAMAGE)) / 100.0f);
			float healAmount = spellEffectNode.amount + Main.GetInstance ().pm.GetTotalStat (TagEnum.CONVERT_BONUS) + Main.GetInstance ().pm.GetTotalStat (TagEnum.TECH_TACTIC_CONVERTS);
			float tempDuration = spellEffectNode.amount * ((100.0f + Main.GetInstance ().pm.GetTotalStat (TagEnum.TECH_TACTIC_DURATION)) / 100.0f);

			// Every case builds its bars but adds them only when the effect is active, so inactive
			// effects contribute nothing. Types not listed fall to default and add no bars.
			switch (spellEffectNode.type) {
			case "damage":
				InfoBarData damageData;
				damageData = new InfoBarData ();
				damageData.max = 1f;
				damageData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_damage");
				damageData.title = NumericFormatter.ToDelimitedString (tempDamage);
				damageData.spriteId = "icon_action_damage";
				if (spellEffectNode.active) {
					infoBarDataList.Add (damageData);
				}
				break;
			case "heal":
				InfoBarData healData;
				healData = new InfoBarData ();
				healData.max = 1f;
				healData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_heals");
				healData.title = NumericFormatter.ToDelimitedString (tempDamage);
				healData.spriteId = "icon_action_heals";
				if (spellEffectNode.active) {
					infoBarDataList.Add (healData);
				}
				break;
			case "convert":
				InfoBarData convertData;
				convertData = new InfoBarData ();
				convertData.max = 1f;
				convertData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_convert");
				convertData.title = healAmount.ToString ();
				convertData.spriteId = "icon_action_summons";
				if (spellEffectNode.active) {
					infoBarDataList.Add (convertData);
				}

				// Convert effects also list two percentages, read from attackSpeedBonus and
				// damageBonus. Both are fractions scaled by 100, so 0.3 shows "30%".
				InfoBarData fortData;
				fortData = new InfoBarData ();
				fortData.max = 1f;
				fortData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_protection");
				fortData.title = NumericFormatter.ToDelimitedString (spellEffectNode.attackSpeedBonus * 100.0f) + "%";
				fortData.spriteId = "icon_action_damage";
				if (spellEffectNode.active) {
					infoBarDataList.Add (fortData);
				}

				InfoBarData takeDamageData;
				takeDamageData = new InfoBarData ();
				takeDamageData.max = 1f;
				takeDamageData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_takes_damage");
				takeDamageData.title = NumericFormatter.ToDelimitedString (spellEffectNode.damageBonus * 100.0f) + "%";
				takeDamageData.spriteId = "icon_action_damage";
				if (spellEffectNode.active) {
					infoBarDataList.Add (takeDamageData);
				}
				break;
			case "summon":
				InfoBarData summonData;
				summonData = new InfoBarData ();
				summonData.max = 1f;
				summonData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_summons");
				// The terracotta army wonder shows one amount and troop type taken from the effect
				// itself; every other summon lists its troops through GetSummonedTroopContent.
				if(spellType != TagEnum.wonder_summon_terracottaarmy)
				summonData.title = GetSummonedTroopContent (spellEffectNode);
				else summonData.title =  NumericFormatter.ToDelimitedString (spellEffectNode.amount) + " "  +Tag.GetTagDescription(spellEffectNode.troopType);
				summonData.spriteId = "icon_action_summons";
				if (spellEffectNode.active) {
					infoBarDataList.Add (summonData);
				}
				break;
			// Invulnerable effects share the empower layout: damage boost, attack speed boost and
			// scaled duration, each fraction times 100.
			case "invulnerable":
			case "empower":
				InfoBarData empowerDamageData;
				empowerDamageData = new InfoBarData ();
				empowerDamageData.max = 1f;
				empowerDamageData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_damage_boost");
				empowerDamageData.title = NumericFormatter.ToDelimitedString (spellEffectNode.damageBonus * 100.0f) + "%";
				empowerDamageData.spriteId = "icon_action_damage";
				if (spellEffectNode.active) {
					infoBarDataList.Add (empowerDamageData);
				}

				InfoBarData empowerAttackSpeedData;
				empowerAttackSpeedData = new InfoBarData ();
				empowerAttackSpeedData.max = 1f;
				empowerAttackSpeedData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_attack_speed_boost");
				empowerAttackSpeedData.title = NumericFormatter.ToDelimitedString (spellEffectNode.attackSpeedBonus * 100.0f) + "%";
				empowerAttackSpeedData.spriteId = "icon_action_damage";
				if (spellEffectNode.active) {
					infoBarDataList.Add (empowerAttackSpeedData);
				}

				InfoBarData empowerUseDurationData;
				empowerUseDurationData = new InfoBarData ();
				empowerUseDurationData.max = 1f;
				empowerUseDurationData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
				empowerUseDurationData.title = UIMarkup.GetTimeString (tempDuration);
				empowerUseDurationData.spriteId = "icon_action_duration";
				if (spellEffectNode.active) {
					infoBarDataList.Add (empowerUseDurationData);
				}

				break;
			case "speed_boost":
			    InfoBarData speedBoostDurationData;
				speedBoostDurationData = new InfoBarData ();
				speedBoostDurationData.max = 1f;
				speedBoostDurationData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
				speedBoostDurationData.title = UIMarkup.GetTimeString (tempDuration);
				speedBoostDurationData.spriteId = "icon_action_duration";
				if (spellEffectNode.active) {
					infoBarDataList.Add (speedBoostDurationData);
				}

				InfoBarData speedBoostBonusData;
				speedBoostBonusData = new InfoBarData ();
				speedBoostBonusData.max = 1f;
				speedBoostBonusData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_boost");
				// speedBonus is a multiplier, so 1.25 is shown as "25%" and 1.0 as "0%".
				speedBoostBonusData.title = NumericFormatter.ToDelimitedString ((spellEffectNode.speedBonus - 1.0f) * 100.0f) + "%";
				speedBoostBonusData.spriteId = "icon_action_boost";
				if (spellEffectNode.active) {
					infoBarDataList.Add (speedBoostBonusData);
				}

				break;
			// Halt defender production shares the lockdown layout of a single scaled duration bar.
			case "halt_defender_production":
			case "lockdown":
				InfoBarData lockdownDurationData;
				lockdownDurationData = new InfoBarData ();
				lockdownDurationData.max = 1f;
				lockdownDurationData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
				lockdownDurationData.title = UIMarkup.GetTimeString (tempDuration);
				lockdownDurationData.spriteId = "icon_action_duration";
				if (spellEffectNode.active) {
				    infoBarDataList.Add (lockdownDurationData);
				}

				break;

			case "protection":
				InfoBarData protectionDamageData;
				protectionDamageData = new InfoBarData ();
				protectionDamageData.max = 1f;
				protectionDamageData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_protection");
				protectionDamageData.title = NumericFormatter.ToDelimitedString (spellEffectNode.damageBonus * 100.0f) + "%";
				protectionDamageData.spriteId = "icon_action_protection";
				if (spellEffectNode.active) {
					infoBarDataList.Add (protectionDamageData);
				}

				InfoBarData protectionTimeData;
				protectionTimeData = new InfoBarData ();
				protectionTimeData.max = 1f;
				protectionTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
				protectionTimeData.title = UIMarkup.GetTimeString (tempDuration);
				protectionTimeData.spriteId = "icon_action_duration";
				if (spellEffectNode.active) {
					infoBarDataList.Add (protectionTimeData);
				}

				break;
			// Only heal markers produce bars; other marker types add none.
			case "spell_marker":
				if (spellEffectNode.markerType == TagEnum.heal) {
					InfoBarData markerDamageData;
					markerDamageData = new InfoBarData ();
					markerDamageData.max = 1f;
					markerDamageData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_heals");
					markerDamageData.title =NumericFormatter.ToDelimitedString( tempDamage)+"%";
					markerDamageData.spriteId = "icon_action_heals";
					if (spellEffectNode.active) {
						infoBarDataList.Add (markerDamageData);
					}

					// The marker duration scales the effect's duration field rather than its
					// amount: 20 with a duration stat of 50 gives 20 × 150 / 100 = 30. The pulse
					// below is shown unscaled.
					float healDuration = spellEffectNode.duration * ((100.0f + Main.GetInstance ().pm.GetTotalStat (TagEnum.TECH_TACTIC_DURATION)) / 100.0f);
					InfoBarData markerTimeData;
					markerTimeData = new InfoBarData ();
					markerTimeData.max = 1f;
					markerTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_duration");
					markerTimeData.title = UIMarkup.GetTimeString (healDuration);
					markerTimeData.spriteId = "icon_action_duration";
					if (spellEffectNode.active) {
						infoBarDataList.Add (markerTimeData);
					}

					InfoBarData markerPulseData;
					markerPulseData = new InfoBarData ();
					markerPulseData.max = 1f;
					markerPulseData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_pulse");
					markerPulseData.title = UIMarkup.GetTimeString (spellEffectNode.pulse);
					markerPulseData.spriteId = "icon_action_pulse";
					if (spellEffectNode.active) {
						infoBarDataList.Add (markerPulseData);
					}
				}
				break;

			default:
				break;
			}

		}
		ResetInfoBars ();
		// The tactic panel uses duoInfoBar as its template.
		BuildInfoBars (tacticStatTopPanel, tacticInfoBarGrid, duoInfoBar, infoBarDataList);

	}

	/// <summary>
	/// Builds the summon text by walking summonedTroopKeys and reading the amount and level stored
	/// at the same index in the parallel lists. Those two lists must therefore be at least as long
	/// as the key list.
	/// </summary>
	[BlackList]
	private string GetSummonedTroopContent (SpellEffectConfig config)
	{
		StringBuilder sb = new StringBuilder ();

		for (int i = 0; i < config.summonedTroopKeys.Count; i++) {
			// Stored amounts and levels are always read through Get with the shared
			// SpellEffectConfig.spellEffectConfigCoefficients.
			sb.Append (NumericFormatter.ToDelimitedString (config.summonedTroopAmounts [i].Get (ref SpellEffectConfig.spellEffectConfigCoefficients)) + " ");
			sb.Append (TroopConfig.GetDisplayName (config.summonedTroopKeys [i], TagEnum.DEFAULT, config.summonedTroopLevels[i].Get (ref SpellEffectConfig.spellEffectConfigCoefficients)));
		}

		return sb.ToString ();
	}

	/// <summary>
	/// Shows four levels of one tech as four bars in the tech panel. The ids looked up in the
	/// library are techId, then techId with the suffixes _02, _03 and _04: an id "t" reads t, t_02,
	/// t_03 and t_04.
	/// </summary>
	[BlackList]
	private void BuildTechInfoBars (EntityController library,
		string techId)
	{
		// Each of the four configs is dereferenced for its description below, so the library must
		// return a config for every id.
		TechConfig path1Config = library.GetTech (techId);
		TechConfig path2Config = library.GetTech (techId + "_02");
		TechConfig path3Config = library.GetTech (techId + "_03");
		TechConfig path4Config = library.GetTech (techId + "_04");

		List<InfoBarData> infoBarDataList = new List<InfoBarData>();

		InfoBarData lvl1Data;
		lvl1Data = new InfoBarData ();
		lvl1Data.max = -1f;
		lvl1Data.changedAmount = string.Empty;
		lvl1Data.subtitle = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("library_info_bar_title"), "1");
		lvl1Data.title = path1Config.GetFormattedDescriptionText ();
		lvl1Data.spriteId = "icon_action_tech_bonus";
		infoBarDataList.Add (lvl1Data);

		InfoBarData lvl2Data;
		lvl2Data = new InfoBarData ();
		lvl2Data.max = -1f;
		lvl2Data.changedAmount = string.Empty;
		lvl2Data.subtitle = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("library_info_bar_title"), "2");
		lvl2Data.title = path2Config.GetFormattedDescriptionText ();
		lvl2Data.spriteId = "icon_action_tech_bonus";
		infoBarDataList.Add (lvl2Data);

		InfoBarData lvl3Data;
		lvl3Data = new InfoBarData ();
		lvl3Data.max = -1f;
		lvl3Data.changedAmount = string.Empty;
		lvl3Data.subtitle = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("library_info_bar_title"), "3");
		lvl3Data.title = path3Config.GetFormattedDescriptionText ();
		lvl3Data.spriteId = "icon_action_tech_bonus";
		infoBarDataList.Add (lvl3Data);

		InfoBarData lvl4Data;
		lvl4Data = new InfoBarData ();
		lvl4Data.max = -1f;
		lvl4Data.changedAmount = string.Empty;
		lvl4Data.subtitle = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("library_info_bar_title"), "4");
		lvl4Data.title = path4Config.GetFormattedDescriptionText ();
		lvl4Data.spriteId = "icon_action_tech_bonus";
		infoBarDataList.Add (lvl4Data);

		ResetInfoBars ();
		BuildInfoBars (techTopPanel, techInfoBarGrid, techInfoBar, infoBarDataList);
	}

	/// <summary>
	/// One bar for the German victory attack bonus, read from Germany's non-persistent player
	/// deltas and shown in bonus color; a bonus of 15 reads "+15%".
	/// </summary>
	[BlackList]
	public void BuildTeutonicFuryInfoBar ()
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		NationConfig nationConfig = NationConfig.Get(TagEnum.GERMANY);
		var germanyAttackBonus = 0;
		// When several deltas carry the bonus tag, the last one wins; with none, the bar shows
		// "+0%".
		foreach (DeltaConfig delta in nationConfig.nonPersistentPlayerDeltas) {
			if (delta.tag == TagEnum.STAT_GERMAN_VICTORY_ATTACK_BONUS) {
				germanyAttackBonus = delta.GetAmount ();
			}
		}

		InfoBarData dpsData;
		dpsData = new InfoBarData ();
		dpsData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_german_attack_bonus");
		dpsData.title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(germanyAttackBonus) + "%" + UIMarkup.endMarkup;
		dpsData.spriteId = "icon_action_dps";
		infoBarDataList.Add (dpsData);	

		ResetInfoBars ();
		BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Clones troopSlot into troopsGrid, sets its icon and amount label, and returns the slot's
	/// InfoWinTroopController so callers can chain an Init* call. GetComponent returns null if the
	/// template has no such controller, and the chained calls depend on it.
	/// </summary>
	[BlackList]
	public InfoWinTroopController BuildTroopBar (string spriteName,
		string amount)
	{
		GameObject go = NGUITools.AddChild (troopsGrid.gameObject, troopSlot.gameObject);
		// Init keeps the template inactive, so each clone is activated explicitly.
		go.SetActive (true);
		NGUITools.SetActive (go, true);
		go.transform.Find ("FrontSprite").GetComponent <UISprite>().SetUISpriteNameUsingXmlId (spriteName);
		WinMgr.MakePixelPerfectTimesPercent (go.transform.Find ("FrontSprite").GetComponent <UISprite>(), 1f);
		go.transform.Find ("AmountLabel").GetComponent <UILabel>().text = amount;
		// The grid is repositioned and the scroll view reset after every slot, so the layout is
		// current whichever slot comes last.
		troopsGrid.Reposition ();
		troopScroll.ResetPosition ();
		return go.GetComponent <InfoWinTroopController> ();
	}

	/// <summary>
	/// Gathers label and value text pairs for a troop at a given level and nation into a local
	/// list: favorite target, good or bad against, space needed and training time.
	/// </summary>
	[BlackList]
	private void BuildTroopNodeAttackStatInfoBars(TagEnum type,
		int troopLevel,
		TagEnum troopNation)
	{
		TroopLevelConfig troopLevelConfig = TroopConfig.GetLevelConfig (type, troopLevel);

		List<KeyValuePair<string, string>> tempList = new List<KeyValuePair<string, string>> ();

		TagEnum favoriteTarget = troopLevelConfig.preferredTarget;
		string anyString = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_any_target");
		// A troop without a preferred target gets the localized "any target" text.
		string favoriteString = favoriteTarget != TagEnum.NULL ? Tag.GetTagDescription (favoriteTarget) : anyString;
		KeyValuePair<string, string> favoriteKVP = new KeyValuePair<string, string> (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_favorite_target"), favoriteString);
		tempList.Add (favoriteKVP);

		if (troopLevelConfig.damageBonusTarget != TagEnum.NULL) {
			string goodString = Tag.GetTagDescription (troopLevelConfig.damageBonusTarget);
			// A modifier of 1 or more is shown as good against the target, and anything lower as
			// bad against; 0.8 reads as bad against.
			string againstKey = troopLevelConfig.damageBonusModifier >= 1.0f ? Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_good_against") : Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_bad_against");
			KeyValuePair<string, string> damageBonusKVP = new KeyValuePair<string, string> (againstKey, goodString);
			tempList.Add (damageBonusKVP);
		}

		string antiAirKey = string.Empty;
		string antiAirValue = string.Empty;
		// A space entry is added only for a positive queue cost, labelled as air space for air
		// units and as troop space for all others.
		int spaceRequired = TroopConfig.GetQueueCost (type, troopNation, troopLevel);
		if (spaceRequired > 0) {
			if (TroopConfig.IsAir (type)) {
				antiAirKey = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_air_space");
			} else {
				antiAirKey = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_troop_space");
			}
			antiAirValue = troopLevelConfig.popValue.ToString ();
			antiAirValue = spaceRequired.ToString ();
			KeyValuePair<string, string> antiAirKVP = new KeyValuePair<string, string> (antiAirKey, antiAirValue);
			tempList.Add (antiAirKVP);
		}

		// A training time entry is added only for build times above zero.
		double buildTime = TroopConfig.GetBuildTime (type, troopLevel);
		if (buildTime > 0.0) {
			KeyValuePair<string, string> buildTimeKVP = new KeyValuePair<string, string> (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_training_time"), UIMarkup.GetTimeString (buildTime));
			tempList.Add (buildTimeKVP);
		}

	}

	/// <summary>
	/// Builds the unit panel's bars for one troop: health, damage per second, bonus damage per
	/// second, strafing and bombing runs, range, training cost, housing space, training time and,
	/// for generals, equipped items. Bars with a max show the current level against max-level
	/// values.
	/// </summary>
	[BlackList]
	private void BuildTroopNodeInfoBars(TroopConfig node, 
		int levelOverride = 0,
		TagEnum nationOverride = TagEnum.NULL,
		int stage = 0,List<Equipment> eqs=null)
	{
		TagEnum troopType = node.entityId;
		// The overrides are resolved as in SetTroopNode: a level of 0 or less means the player's
		// current troop level, and TagEnum.NULL means the player's nation.
		int troopLevel = levelOverride <= 0 ? Main.GetInstance ().pm.GetTroopLevel (troopType) : levelOverride;
		TagEnum troopNation = nationOverride == TagEnum.NULL ? Main.GetInstance ().pm.GetNation () : nationOverride;

		TroopLevelConfig config = TroopConfig.GetLevelConfig (troopType, troopLevel);
		int maxLevel = TroopConfig.Get (troopType).maxLevel;
		TroopLevelConfig maxConfig = TroopConfig.GetLevelConfig (troopType, maxLevel);

		List<InfoBarData> infoBarDataList = new List<InfoBarData>();

		InfoBarData healthData;
		healthData = new InfoBarData ();
		// Health fill compares this level's health with the max-level health, both with nation,
		// stage and equipment bonuses and truncated to int.
		healthData.max = (int)TroopConfig.GetMaxLevelMaxHealthWithBonuses (troopType,troopNation,stage,eqs);
		healthData.current = (int)TroopConfig.GetMaxHealthWithBonuses (troopType, troopNation, troopLevel,stage,eqs);
		healthData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc ("action_sub_hitpoints");

		healthData.spriteId = "icon_action_hitpoints";
		healthData.title = string.Empty + NumericFormatter.ToDelimitedString (healthData.current);

		infoBarDataList.Add (healthData);

		float damage = TroopConfig.GetDamageWithBonuses (troopType, troopNation, troopLevel,stage,eqs);
		float attackSpeed = TroopConfig.GetAttackSpeed (troopType, troopNation, troopLevel,stage,eqs);

		// Damage per second is damage divided by attackSpeed and truncated: 50 / 1.5 = 33.3 shows
		// 33. A non-positive attackSpeed leaves 0.
		int sustainedDPS = 0;
		if (attackSpeed > 0.0f) {
			sustainedDPS = (int)(damage / attackSpeed);
		}

		// The max-level reference is raised by the bonus modifier only when a bonus target is set
		// and the modifier exceeds 1; the current value is not raised.
		float maxDamage = TroopConfig.GetMaxLevelDamageWithBonuses (troopType, troopNation,eqs);
		if (config.damageBonusTarget != TagEnum.NULL && config.damageBonusModifier > 1.0f) {
			maxDamage *= config.damageBonusModifier;
		}
		float maxAttackSpeed = TroopConfig.GetMaxLevelAttackSpeed (troopType, troopNation,eqs);

		int maxLevelDPS = 0;
		if (maxAttackSpeed > 0.0f) {
			maxLevelDPS = (int)(maxDamage / maxAttackSpeed);
		}

		// For commandos and event ninjas both values are the raw damage, with no division by
		// attack speed.
		switch (troopType) {
		case TagEnum.commando:
		case TagEnum.event_ninja:
			sustainedDPS = (int)damage;
			maxLevelDPS = (int)maxDamage;
			break;
		default:
			break;
		}

		InfoBarData dpsData;
		dpsData = new InfoBarData ();
		dpsData.current = sustainedDPS;
		dpsData.max = maxLevelDPS;
		// Supply wagons show this bar as healing per second, with the heal icon.
		if (troopType == TagEnum.supplywagon) {
			dpsData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_dps_heal");
			dpsData.spriteId = "icon_action_heals";
		} else {
			dpsData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_dps");
			dpsData.spriteId = "icon_action_dps";
		}
		dpsData.title = string.Empty + NumericFormatter.ToDelimitedString (dpsData.current);

		infoBarDataList.Add (dpsData);


		// The bonus bar is skipped for supply wagons and ranged siege. Its damage is multiplied by
		// the modifier even when the modifier is below 1: 40 × 1.5 / 2 = 30.
		if (config.damageBonusTarget != TagEnum.NULL && troopType != TagEnum.supplywagon && troopType != TagEnum.rangedsiege) {
			float bonusDamage = TroopConfig.GetDamageWithBonuses (troopType, troopNation, troopLevel,stage,eqs) * config.damageBonusModifier;
			float bonusAttackSpeed = TroopConfig.GetAttackSpeed (troopType, troopNation, troopLevel,stage,eqs);


			int bonusDPS = 0;
			if (bonusAttackSpeed > 0.0f) {
				bonusDPS = (int)(bonusDamage / bonusAttackSpeed);
			}

			float maxBonusDamage = TroopConfig.GetMaxLevelDamageWithBonuses (troopType, troopNation,eqs) * config.damageBonusModifier;
			float maxBonusAttackSpeed = TroopConfig.GetMaxLevelAttackSpeed (troopType, troopNation,eqs);

			int maxLevelBonusDPS = 0;
			if (maxBonusAttackSpeed > 0.0f) {
				maxLevelBonusDPS = (int)(maxBonusDamage / maxBonusAttackSpeed);
			}

			switch (troopType) {
			case TagEnum.commando:
			case TagEnum.event_ninja:
				bonusDPS = (int)bonusDamage;
				maxLevelBonusDPS = (int)maxBonusDamage;
				break;
			default:
				break;
			}

			InfoBarData bonusDamageData;
			bonusDamageData = new InfoBarData ();
			bonusDamageData.current = bonusDPS;
			bonusDamageData.max = maxLevelBonusDPS;
			// The subtitle names the bonus target kind; targets not listed here use the generic
			// unit text.
			if (config.damageBonusTarget == TagEnum.resource) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_resource");
			} else if (config.damageBonusTarget == TagEnum.wall) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_wall");
			} else if (config.damageBonusTarget == TagEnum.defender_infantry) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_infantry");
			} else if (config.damageBonusTarget == TagEnum.vulnerable_to_commandos) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_building");
			} else if (config.damageBonusTarget == TagEnum.vulnerable_to_heavytanks) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_tanks");
			} else if (config.damageBonusTarget == TagEnum.general) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_generals");
			} else if (config.damageBonusTarget == TagEnum.resistant_to_aircraft) {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_air_resistant");
			} else {
				bonusDamageData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_unit");
			}
			bonusDamageData.title = string.Empty + NumericFormatter.ToDelimitedString (bonusDamageData.current);
			bonusDamageData.spriteId = "icon_action_dps";

			infoBarDataList.Add (bonusDamageData);

		}

		// Strafing and bombing runs appear only when positive and carry no max.
		if (config.strafingRuns > 0)
		{
			InfoBarData strafingData;
			strafingData = new InfoBarData ();
			strafingData.title = NumericFormatter.ToDelimitedString (config.strafingRuns);
			strafingData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_strafing_runs");
			strafingData.spriteId = "icon_action_dps";
			infoBarDataList.Add (strafingData);
		}

		if (config.bombingRuns > 0) {
			InfoBarData bombingData;
			bombingData = new InfoBarData ();
			bombingData.title = NumericFormatter.ToDelimitedString (config.bombingRuns);
			bombingData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_bombing_runs");
			bombingData.spriteId = "icon_action_dps";
			infoBarDataList.Add (bombingData);
		}


		// Air units get no range bar. Units whose config marks a melee range show the localized
		// melee text instead of the radius.
		if (!TroopConfig.IsAir (troopType)) {
			InfoBarData rangeData;
			rangeData = new InfoBarData ();
			float attackRadius = TroopConfig.GetAttackRadius (troopType, troopLevel,stage,eqs);
			string rangeString;
			// IsMeleeRangeDescription decides the text; attackRadius is printed unformatted
			// otherwise.
			if (TroopConfig.IsMeleeRangeDescription (troopType, troopLevel)) {
				rangeString = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("train_melee");
			} else {
				rangeString = attackRadius.ToString ();
			}

			rangeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_range");
			rangeData.title = rangeString;
			rangeData.spriteId = "icon_action_range";
			infoBarDataList.Add (rangeData);
		}

		// Training cost is skipped for generals and for costs of 0 or less. The bar compares the
		// cost with the max-level cost; food costs get the food icon, and every other cost type
		// the oil icon.
		int buildCostAmount = config.buildCostAmount;
		if (TroopConfig.GetType (troopType) != TagEnum.general) {
			if (buildCostAmount > 0) {
				InfoBarData buildCostData;
				buildCostData = new InfoBarData ();
				buildCostData.max = maxConfig.buildCostAmount;
				buildCostData.current = buildCostAmount;
				buildCostData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_training_cost");
				buildCostData.title = NumericFormatter.ToDelimitedString (buildCostData.current);

				if (config.buildCostType == TagEnum.FOOD) {
					buildCostData.spriteId = "icon_action_food";
				} else {
					buildCostData.spriteId = "icon_action_oil";
				}

				infoBarDataList.Add (buildCostData);
			}
		}

		// Housing space and training time are shown for every troop type except mercenaries and
		// generals.
		if (TroopConfig.GetType (troopType) != TagEnum.mercenary && TroopConfig.GetType (troopType) != TagEnum.general) {
			InfoBarData spaceRequiredData;
			spaceRequiredData = new InfoBarData ();
			spaceRequiredData.changedAmount = string.Empty;

			if (TroopConfig.IsAir (troopType)) {
				spaceRequiredData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_air_housing_space");
			} else {
				spaceRequiredData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_housing_space");
			}
			int spaceRequired = TroopConfig.GetQueueCost (troopType, troopLevel);
			spaceRequiredData.title = spaceRequired.ToString ();
			spaceRequiredData.spriteId = "icon_action_housing_space";
			infoBarDataList.Add (spaceRequiredData);


			InfoBarData trainingTimeData;
			trainingTimeData = new InfoBarData ();
			trainingTimeData.changedAmount = string.Empty;
			trainingTimeData.subtitle = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("action_sub_train_time");
			trainingTimeData.title = UIMarkup.GetTimeString (TroopConfig.GetBuildTime (troopType, troopLevel));
			trainingTimeData.spriteId = "icon_action_train_time";
			infoBarDataList.Add (trainingTimeData);
		}

		// Generals list one bar per equipped item, but only when the hero exists in the hero
		// dictionary and is unlocked.
		if (TroopConfig.GetType (troopType) == TagEnum.general) {
			HeroMgr heroMgr = Main.GetInstance ().pm.GetHero ();
			if (heroMgr.GetHerosDic ().ContainsKey (troopType)&&!heroMgr.GetHerosDic()[troopType].IsHeroLock) {
			    HeroData heroData = heroMgr.GetHerosDic ()[troopType];
				List<Equipment> AllEquipmentList = new List<Equipment> ();
				// Every bag good of type bagEquip is cast to Equipment; any good of another type
				// would throw InvalidCastException here.
				foreach (ItemBase good in KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, false)){
					Equipment equip = (Equipment)good;
					AllEquipmentList.Add (equip);
				}
				List<Equipment> currentEquipments = new List<Equipment> ();
				// Each equipped id is matched against bag items by defineID; ids with no bag item
				// are skipped, and the subtitle is the item's option name.
				foreach (int id in heroData.equipsID) {
					Equipment  current = AllEquipmentList.Find (delegate(Equipment obj) {
						return obj.defineID == id;
					});
					if (current != null) {
						InfoBarData skillData; 
						skillData= new InfoBarData ();
						skillData.changedAmount = string.Empty;
						skillData.subtitle =EquipmentSystem.EquipmentOptionsConfig.GetSingleOptions(current.option).GetName();
						skillData.title = current.GetName();
						skillData.spriteId = "icon_equipment_passiveSkill" ;
						infoBarDataList.Add (skillData);
					}
				}
			}
		}

		ResetInfoBars ();
		BuildInfoBars (unitStatTopPanel, duoInfoBarGrid, duoInfoBar, infoBarDataList);
	}

	/// <summary>
	/// Close callback registered through WinMgr.ModalInitHelper. It hides the details window, then
	/// reopens the marker window or the entity window named by the override, and clears both
	/// overrides so the next close reopens nothing.
	/// </summary>
	[BlackList]
	private void ButtonCloseDetailsWin()
	{
		detailsWin.gameObject.SetActive(false);
		// If both overrides are set, the marker window is shown first and the entity window
		// second.
		if (m_overrideTag != TagEnum.NULL) {
			WinMgr.GetInstance ().ShowArmyMarkerInfoWin (m_overrideTag);
		}

		if (m_overrideEC != null) {
			WinMgr.GetInstance ().ShowInfoWin (m_overrideEC);
		}

		m_overrideTag = TagEnum.NULL;
		m_overrideEC = null;
	}

	/// <summary>
	/// Runs from OnDisable; clears the overrides without reopening anything, so disabling the
	/// window drops any pending override.
	/// </summary>
	[BlackList]
	private void CloseDetailsWin()
	{
		detailsWin.gameObject.SetActive(false);
		m_overrideTag = TagEnum.NULL;
		m_overrideEC = null;

	}

	/// <summary>
	/// One-time setup. It parents the four bar and slot templates to this window and hides them,
	/// hides any upgradeButton in the unit and tactic panels, sets the hint text, wires the close
	/// button and the more-info click, and empties the solo and duo grids.
	/// </summary>
	[BlackList]
	public void Init ()
	{
		// The templates are parented to the window before the grids are emptied below.
		Util.Parent (soloInfoBar, gameObject);
		Util.Parent (duoInfoBar, gameObject);
		Util.Parent (troopSlot, gameObject);
		Util.Parent (techInfoBar, gameObject);

		soloInfoBar.SetActive (false);
		duoInfoBar.SetActive (false);
		troopSlot.SetActive (false);
		techInfoBar.SetActive (false);

		// FindChild returns null when a panel has no upgradeButton, so each hide is guarded.
		Transform childObj = unitStatTopPanel.transform.FindChild ("upgradeButton");
		if (childObj != null) {
			childObj.gameObject.SetActive (false);
		}
		childObj = tacticStatTopPanel.transform.FindChild ("upgradeButton");
		if (childObj != null) {
			childObj.gameObject.SetActive (false);
		}

		hintLabel.text = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_window_hint");
		// Registers ButtonCloseDetailsWin as this window's close behavior; SetForge and
		// SetEquipment register it again.
		WinMgr.ModalInitHelper (gameObject, closeButton, ButtonCloseDetailsWin);
		m_overrideTag = TagEnum.NULL;
		m_overrideEC = null;

		// Clears any bars already present in the two grids and asks both to re-lay out.
		Util.DestroyChildren (soloInfoBarGrid.gameObject, false);
		Util.DestroyChildren (duoInfoBarGrid.gameObject, false);
		duoInfoBarGrid.repositionNow = true;
		soloInfoBarGrid.repositionNow = true;
		// Each Init call adds one more handler; a click opens detailsWin and tags it with
		// TagEnum.InfoWin.
		UIEventListener.Get (moreInfoWin).onClick += (GameObject go) => {
			detailsWin.gameObject.SetActive (true);
			detailsWin.SetLabelTag (TagEnum.InfoWin);
		};


	}

	/// <summary>
	/// Returns the text stored by the last Set* call, or an empty string after any window kind that
	/// does not set one.
	/// </summary>
	public string GetMoreInfoKey ()
	{
		return m_moreInfoTag;
	}

	/// <summary>
	/// Leaving the window closes the details view, drops overrides and removes the window from
	/// WinMgr's opened list; OnEnable adds it back.
	/// </summary>
	[BlackList]
	private void OnDisable()
	{
		CloseDetailsWin ();
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

	[BlackList]
	private void OnEnable()
	{
		WinMgr.GetInstance().AddOpenedWindow(gameObject);
	}

	/// <summary>
	/// Hides the five stat panels but leaves their grid children in place; BuildInfoBars clears the
	/// grid it fills.
	/// </summary>
	[BlackList]
	public void ResetInfoBars ()
	{
		techTopPanel.SetActive (false);
		tacticStatTopPanel.SetActive (false);
		unitStatTopPanel.SetActive (false);
		statTopPanel.SetActive (false);
		equipmentTopPanel.SetActive (false);
	}

	/// <summary>
	/// Baseline for every window-filling Set* method: clears the more-info text, hides the troop
	/// window, merc count, both sprites, tech book, more-info button and every stat panel, and
	/// turns off the TK sprite path. Titles and labels are not cleared; each Set* overwrites the
	/// ones it uses.
	/// </summary>
	[BlackList]
	public void ResetInfoWindow ()
	{
		m_moreInfoTag = string.Empty;
		troopsWin.SetActive (false);
		mercCountLabel.gameObject.SetActive (false);
		iconSprite.gameObject.SetActive (false);
		unitSprite.gameObject.SetActive (false);
		techBook.SetActive (false);
		// Resets the icon to the regular sprite path, so only SetGameObject's TK branch leaves it
		// on.
		iconSprite.UsesTK = false;
		moreInfoWin.SetActive (false);
		techTopPanel.SetActive (false);
		tacticStatTopPanel.SetActive (false);
		unitStatTopPanel.SetActive (false);
		statTopPanel.SetActive (false);
		equipmentTopPanel.SetActive (false);

	}

	/// <summary>
	/// Shows the troop window, restores 240-wide cells and destroys every existing slot. Callers
	/// add slots afterwards, and the window stays shown even when none are added.
	/// </summary>
	[BlackList]
	public void ResetTroopBar ()
	{
		troopsWin.SetActive (true);
		troopsGrid.cellWidth = 240f;
		Util.DestroyChildren(troopsGrid.gameObject, true);
	}

	/// <summary>
	/// Fills the window for an army marker. Donated troops, the mercenary army, the terracotta army
	/// and any tag whose string contains "summon" each list troops and bars; any other marker shows
	/// only its title and an activated icon.
	/// </summary>
	[BlackList]
	public void SetArmyMarker (TagEnum markerType)
	{
		ResetInfoWindow ();

		titleLabel.text = Tag.GetTagDescription (markerType);
		iconSprite.gameObject.SetActive (true);
		// Donated troops are grouped into slots and followed by the donation capacity bar.
		if (markerType == TagEnum.donated_troops) {
			ResetTroopBar ();
			iconSprite.SetUISpriteNameUsingXmlId (Main.GetInstance ().pm.GetAllianceCrestSprite ());
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_donated_troops");
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_troops");

			// Troops are grouped by sprite name, built from type, level and lowercase nation, so
			// three donated troops with the same type, level and nation become one slot showing
			// "3". The model kept for a slot is the last one seen.
			Dictionary<string, int> troopSpritesAndAmounts = new Dictionary<string, int> ();
			Dictionary<string, TroopModel> troopModels = new Dictionary<string, TroopModel> ();

			foreach (TroopModel model in Main.GetInstance().pm.GetDonatedTroops2()) {
				string unitSpriteName = Util.GetUnitSpriteName (model.troopType, model.level, model.nation.ToString ().ToLower ());
				if (troopSpritesAndAmounts.ContainsKey (unitSpriteName)) {
					troopSpritesAndAmounts [unitSpriteName]++;
				} else {
					troopSpritesAndAmounts [unitSpriteName] = 1;
				}
				troopModels [unitSpriteName] = model;
			}

			foreach (string key in troopSpritesAndAmounts.Keys) {
				int amt = troopSpritesAndAmounts [key];
				BuildTroopBar (key, amt.ToString ()).InitTroopModel (troopModels [key], markerType, null);
			}

			BuildDonatedTroopsInfoBars ();
		}else if (markerType == TagEnum.mercenary_army) {
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag (markerType));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_mercenary_army");
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_mercenaries");
			Dictionary<string, int> mercenaries = new Dictionary<string, int>();
			// Mercenary sprite names use level 1 and no nation; each count is the active mercenary
			// amount from troopMgr.
			foreach (TagEnum mercType in Main.GetInstance().troopMgr.GetActiveMercenaries().Keys) {
				string unitSpriteName = Util.GetUnitSpriteName (mercType, 1, string.Empty);
				mercenaries [unitSpriteName] = Main.GetInstance().troopMgr.GetActiveMercenaries()[mercType];
			}

			ResetInfoBars ();
			ResetTroopBar ();

			List<InfoBarData> infoBarDataList = new List<InfoBarData>();
			foreach (string key in mercenaries.Keys) {
				int value = mercenaries [key];
				BuildTroopBar (key, value.ToString ()).InitTroop (Tag.GetTagFromString (key), markerType, null, TroopConfig.GetUpgradeLevel( Tag.GetTagFromString (key)));
				DefineMercArmyInfoBars (key, mercenaries, infoBarDataList);
			}
			BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
		} else if (markerType == TagEnum.wonder_summon_terracottaarmy) {
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag (markerType));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_terra_cotta_army");
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_troops");
			Dictionary<TagEnum, int> terraCottaArmyData = new Dictionary<TagEnum, int>();
			// The soldier and archer counts come from the player's terracotta stats, and each slot
			// uses the player's troop level for its sprite.
			terraCottaArmyData[TagEnum.soldier] = Main.GetInstance().pm.GetTotalStat(TagEnum.terra_cotta_soldier);
			terraCottaArmyData[TagEnum.archer] = Main.GetInstance().pm.GetTotalStat(TagEnum.terra_cotta_archer);
			ResetInfoBars ();
			ResetTroopBar ();
			List<InfoBarData> infoBarDataList = new List<InfoBarData>();
			foreach (TagEnum key in terraCottaArmyData.Keys) {
				string unitSpriteName = Util.GetUnitSpriteName (key, Main.GetInstance().pm.GetTroopLevel(key), string.Empty);
				int value = terraCottaArmyData [key];
				BuildTroopBar (unitSpriteName, value.ToString ()).InitTroop (key, markerType, null, TroopConfig.GetUpgradeLevel (key));
				DefineTerraCottaArmyInfoBars (key, terraCottaArmyData [key], infoBarDataList);
			}
			BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
		} else if (Tag.GetStringFromTag (markerType).Contains ("summon")) {
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag (markerType));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			descriptionLabel.text = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_summon_army");
			troopTitle.text = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("info_troops");
			ResetInfoBars ();
			ResetTroopBar ();
			List<InfoBarData> infoBarDataList = new List<InfoBarData>();
			SpellConfig spellConfig = SpellConfig.Get (markerType);
			int level = SpellMgr.instance.GetSpellLevel (markerType);
			foreach (SpellEffectConfig spellEffectNode in spellConfig.GetSpellLevel(level).effects) {
				int index = 0;
				// index walks the parallel amount and level lists beside summonedTroopKeys, reset
				// to 0 for each effect.
				foreach (TagEnum key in spellEffectNode.summonedTroopKeys) {
					string unitSpriteName = Util.GetUnitSpriteName (key, spellEffectNode.summonedTroopLevels [index].Get (ref SpellEffectConfig.spellEffectConfigCoefficients), string.Empty);
					BuildTroopBar (unitSpriteName, spellEffectNode.summonedTroopAmounts [index].Get (ref SpellEffectConfig.spellEffectConfigCoefficients).ToString ()).InitTroop (key, markerType, null, spellEffectNode.summonedTroopLevels [index].Get (ref SpellEffectConfig.spellEffectConfigCoefficients));
					DefineSummonArmyInfoBars (key, spellEffectNode.summonedTroopAmounts [index].Get (ref SpellEffectConfig.spellEffectConfigCoefficients), spellEffectNode.summonedTroopLevels [index].Get (ref SpellEffectConfig.spellEffectConfigCoefficients), infoBarDataList);
					index++;
				}
			}
			BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, infoBarDataList);
		}
	}

	/// <summary>
	/// Adds one bar naming a mercenary troop, recovered from its sprite key, with its count from
	/// the mercenaries map.
	/// </summary>
	private void DefineMercArmyInfoBars (string key, Dictionary<string, int> mercenaries,  List<InfoBarData> infoBarDataList)
	{
		InfoBarData troopData;
		troopData = new InfoBarData ();
		troopData.max = 1f;
		TagEnum troopTag = Tag.GetTagFromString(key);
		troopData.subtitle =  TroopConfig.GetDisplayName(troopTag);
		troopData.title = mercenaries[key].ToString ();
		troopData.spriteId = "icon_action_troop_type_b";
		infoBarDataList.Add (troopData);
	}

	/// <summary>
	/// Adds one bar naming a summoned troop at the given level, with its count.
	/// </summary>
	private void DefineSummonArmyInfoBars (TagEnum key, int amount, int level,  List<InfoBarData> infoBarDataList)
	{
		InfoBarData troopData;
		troopData = new InfoBarData ();
		troopData.max = 1f;
		troopData.subtitle =  TroopConfig.GetDisplayName(key,level);
		troopData.title = amount.ToString();
		troopData.spriteId = "icon_action_troop_type_b";
		infoBarDataList.Add (troopData);
	}

	/// <summary>
	/// Adds one bar naming a terracotta troop with its count; it uses the type_a icon, where the
	/// other two army builders use type_b.
	/// </summary>
	private void DefineTerraCottaArmyInfoBars (TagEnum key, int amount,  List<InfoBarData> infoBarDataList)
	{
		InfoBarData troopData;
		troopData = new InfoBarData ();
		troopData.max = 1f;
		troopData.subtitle =  TroopConfig.GetDisplayName(key);
		troopData.title = amount.ToString ();
		troopData.spriteId = "icon_action_troop_type_a";
		infoBarDataList.Add (troopData);
	}

	/// <summary>
	/// Fills the window for a blessing. The German victory bonus and the peace treaty cancel bonus
	/// have fixed texts and their own single bar; every other tag goes through its EntityConfig and
	/// BuildBlessingInfoBars.
	/// </summary>
	[BlackList]
	public void SetBlessing (TagEnum blessing)
	{
		ResetInfoWindow ();
		if (blessing != TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED && blessing != TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) {
			EntityConfig blessingConfig = EntityConfig.Get(blessing);
			titleLabel.text =  Util.GetDisplayName(blessing);
			descriptionLabel.text = blessingConfig.descriptionHelperConfig.GetDescription(null);
			
			iconSprite.gameObject.SetActive(true);
			iconSprite.SetUISpriteNameUsingXmlId (blessing.ToString());
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			
			BoostHelperConfig boostNode = blessingConfig.boostHelperConfig;
			BuildBlessingInfoBars (boostNode);
		} else if (blessing == TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED) {
			titleLabel.text =  Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_german_bonus");
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_german_bonus_description");
			iconSprite.gameObject.SetActive(true);
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag(TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			BuildTeutonicFuryInfoBar ();
		} else {
			titleLabel.text =  Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_broken_peace_treaty_bonus");
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_broken_peace_treaty_bonus_description");
			iconSprite.gameObject.SetActive(true);
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
			BuildBrokenPeaceTreatyInfoBar ();
		}
	}

	/// <summary>
	/// Fills the window for a live entity: name, description and icon, then a troop grid chosen by
	/// the entity's tags (barracks, castle, war academy, mercenary camp, alliance gate or town
	/// hall), then stat bars, and for wonders the more-info text. With simple set, wonders use
	/// Util.FillWonderInfo instead of the entity's own bar list.
	/// </summary>
	[BlackList]
	public void SetGameObject (EntityController ec, bool simple = false)
	{
		ResetInfoWindow ();

		string itemTitle = ec.GetDisplayName ();
		titleLabel.text = itemTitle;
		descriptionLabel.text = ec.GetDescription ();

		if (ec.GetTagComponent ().HasTag (TagEnum.town_hall)) {
			itemTitle += " (" + Age.GetAgeName(ec.GetAge ()) + ")";
		} else if (ec.IsUpgradable()) {
			itemTitle += " (" + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + ec.GetLevel () + ")";
		}
		iconSprite.gameObject.SetActive (true);
		UIImageConfig info = UIImageConfig.Get (ec.entityId.ToString ());
		// An empty plain sprite name switches to the TK path, which scales the vertices by 1.1 and
		// sets the z position to -100; otherwise the regular sprite is used at factor 1.5.
		if (string.IsNullOrEmpty(info.spriteName)) {
			iconSprite.UsesTK = true;
			SpriteConversionMgr.GetUISprite (info.tkSpriteName, iconSprite);
			iconSprite.ScaleVertsToTransform (1.1f);
			iconSprite.SetUIZPosition (-100.0f);
		} else 	{
			iconSprite.UsesTK = false;
			iconSprite.SetUISpriteNameUsingXmlId (Tag.GetStringFromTag (ec.entityId));
			WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
		}



	
		List<TroopData> troopDataList = new List<TroopData> ();
		foreach (ITroopDataListProvider tdlp in ec.GetComponents(typeof(ITroopDataListProvider))) {
			troopDataList.AddRange (tdlp.GetTroopDataList ());
		}

		// Only the first matching tag in this chain fills the troop grid; the others are not
		// checked.
		if (ec.GetTagComponent ().HasTag (TagEnum.barracks)) {
			Dictionary<string, int> troopSpritesAndAmounts = new Dictionary<string, int> ();
			Dictionary<string, TroopModel> troopModels = new Dictionary<string, TroopModel> ();
			
			// GatherTroops runs before GetTroops is read, so the listed counts come from that
			// call.
			Main.GetInstance().troopMgr.GatherTroops ();
			foreach (TroopModel tm in Main.GetInstance().troopMgr.GetTroops()) {
				// Only troops with a positive count that are neither mercenaries nor generals are
				// listed.
				if (tm.numTroops > 0 && TroopConfig.GetType(tm.troopType) != TagEnum.mercenary && TroopConfig.GetType(tm.troopType) != TagEnum.general) {
					string troopTagString = Tag.GetStringFromTag (tm.troopType);
					int level = Main.GetInstance().pm.GetTroopLevel (Tag.GetTagFromString (troopTagString));
					string unitSpriteName = Util.GetUnitSpriteName (tm.troopType, level, string.Empty);
					int amount = tm.numTroops;
					if (troopTagString != null) {
						// Dictionary.Add throws ArgumentException if two troop models map to the
						// same sprite name.
						troopSpritesAndAmounts.Add (unitSpriteName, amount);
					}
					troopModels [unitSpriteName] = tm;
				}
			}
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_deploy_troops");
			ResetTroopBar ();
			foreach (string maTxt in troopSpritesAndAmounts.Keys) {
				BuildTroopBar (maTxt, troopSpritesAndAmounts [maTxt].ToString ()).InitTroopModel (troopModels [maTxt], TagEnum.NULL, ec);
			}
		} else if (ec.GetTagComponent ().HasTag (TagEnum.castle)) {
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_deploy_general");
			ResetTroopBar ();
			foreach (TagEnum general in Main.GetInstance().troopMgr.GetActiveGenerals()) {
				string unitSpriteName = Util.GetNonLevelBasedUnitSpriteName (general);
				BuildTroopBar (unitSpriteName, string.Empty).InitTroop (general, TagEnum.NULL, ec, Main.GetInstance ().pm.GetTroopLevel (general));
			}
		} else if (ec.GetTagComponent ().HasTag (TagEnum.war_academy)) {
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_deploy_spells");
			Dictionary<string, int> spellSpritesAndAmounts = new Dictionary<string, int>();
			foreach (TagEnum kvp in SpellMgr.instance.SpellInventory.Keys)
			{
				string stringKVP = Tag.GetStringFromTag(kvp);
				// Spell counts are read through Get with SpellMgr.spellCountCoefficients, one slot
				// per spell in the inventory.
				spellSpritesAndAmounts[stringKVP] = SpellMgr.instance.SpellInventory[kvp].Get(ref SpellMgr.spellCountCoefficients);
			}
			ResetTroopBar ();
			foreach (string msaTxt in spellSpritesAndAmounts.Keys) {
				BuildTroopBar (msaTxt, spellSpritesAndAmounts [msaTxt].ToString()).InitSpell (msaTxt, TagEnum.NULL, ec);
			}
		} else if (ec.GetTagComponent ().HasTag (TagEnum.mercenary_camp)) {
			troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_deploy_mercs");
			Dictionary<string, int> troopSpritesAndAmounts = new Dictionary<string, int> ();
			foreach (TagEnum maType in Main.GetInstance().troopMgr.GetActiveMercenaries().Keys) {
				if (ec.GetMercenaryRecipe (maType) != null) {
					string unitSpriteName = Util.GetUnitSpriteName (maType, 1, string.Empty);
					// The slot count is active amount times mercenary cost divided by
					// GlobalVars.MercArmyBlockSize, in integer arithmetic: 7 × 3 / 5 = 4.
					troopSpritesAndAmounts [unitSpriteName] = Main.GetInstance().troopMgr.GetActiveMercenaries()[maType] * TroopConfig.GetMercenaryCost (maType, TroopConfig.GetUpgradeLevel(maType)) / GlobalVars.MercArmyBlockSize;
				}
			}
			ResetTroopBar ();
			foreach (string spriteName in troopSpritesAndAmounts.Keys) {
				int troopAmount = troopSpritesAndAmounts [spriteName];
				BuildTroopBar (spriteName, troopAmount.ToString ()).InitTroop (Tag.GetTagFromString (spriteName), TagEnum.NULL, ec, TroopConfig.GetUpgradeLevel(Tag.GetTagFromString(spriteName)));
			}

		} else if (ec.GetTagComponent ().HasTag (TagEnum.alliance_gate) || ec.GetTagComponent ().HasTag (TagEnum.town_hall)) {
			if (Main.GetInstance().pm.HasDonatedTroops2()) {
				troopTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_window_deploy_donated");
				Dictionary<string, int> troopSpritesAndAmounts = new Dictionary<string, int> ();
				Dictionary<string, TroopModel> troopModels = new Dictionary<string, TroopModel> ();

				foreach (TroopModel model in Main.GetInstance().pm.GetDonatedTroops2()) {
					string unitSpriteName = Util.GetUnitSpriteName (model.troopType, model.level, model.nation.ToString ().ToLower ());
					if (troopSpritesAndAmounts.ContainsKey (unitSpriteName)) {
						troopSpritesAndAmounts [unitSpriteName]++;
					} else {
						troopSpritesAndAmounts [unitSpriteName] = 1;
					}
					troopModels [unitSpriteName] = model;
				}
				ResetTroopBar ();
				foreach (string key in troopSpritesAndAmounts.Keys) {
					int amt = troopSpritesAndAmounts [key];
					BuildTroopBar (key, amt.ToString ()).InitTroopModel (troopModels [key], TagEnum.NULL, ec);
				}
			}
		}

		ResetInfoBars ();
		// Wonder info in simple mode uses the entity's id and level.
		if (simple && ec.GetTagComponent ().HasTag (TagEnum.wonder)) {
			BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, Util.FillWonderInfo (ec.entityId, ec.GetLevel ()));
		} else {
			BuildInfoBars (statTopPanel, soloInfoBarGrid, soloInfoBar, ec.GetInfoBarDataList ());
		}

		// MORE INFO
		if (ec.GetTagComponent ().HasTag (TagEnum.wonder)) {
			m_moreInfoTag = Main.GetInstance ().flavorText.GetWithLoc (Tag.GetStringFromTag (ec.entityId));
			moreInfoWin.SetActive (true);
		}
	}

	/// <summary>
	/// Shows a building at level 0 by creating a temporary entity, calling
	/// SetNonPersistentItemStats(1), filling the window in simple mode, then destroying it.
	/// </summary>
	[BlackList]
	public void SetGameObjectSimple (TagEnum tag)
	{
		EntityController ec = GameObjectFactory.CreateEntityByConfig (tag,Main.GetInstance ().pm);
		ec.SetLevel (0);
		ec.SetNonPersistentItemStats (1);
		SetGameObject (ec, true);
		// Unity's Destroy takes effect at the end of the frame, after SetGameObject has finished
		// reading the entity.
		Destroy (ec.gameObject);
	}

	/// <summary>
	/// Like SetGameObjectSimple, but at the entity's max level, with FinalFactoryCall run before
	/// the window is filled.
	/// </summary>
	[BlackList]
	public void ShowInfoWinFullLevel(TagEnum tag)
	{
		EntityController ec = GameObjectFactory.CreateEntityByConfig (tag,Main.GetInstance ().pm);
		ec.SetLevel (ec.GetMaxLevel());
		ec.FinalFactoryCall ();
		SetGameObject (ec, true);
		Destroy (ec.gameObject);
	}

	/// <summary>
	/// Stores which window to reopen on the next close; pass TagEnum.NULL and null for none.
	/// </summary>
	[BlackList]
	public void SetInfoWinCloseOverride (TagEnum overrideTag, EntityController overrideEC)
	{
		m_overrideTag = overrideTag;
		m_overrideEC = overrideEC;
	}

	[BlackList]
	public void SetKvpIcon (string key, string value)
	{
		key = key.ToLower ();

	}

	/// <summary>
	/// Shows the merc army size only for positive amounts, appended to a localized prefix. Call it
	/// after the Set* method that fills the window, since ResetInfoWindow hides the label again.
	/// </summary>
	[BlackList]
	public void SetMercTroopAmount (int amount)
	{
		if (amount > 0) {
			mercCountLabel.gameObject.SetActive (true);
			mercCountLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_mercenarie_army_size") + amount;
		}
	}

	/// <summary>
	/// Fills the window for a recipe. The title comes from LocMgr, the icon from the first output
	/// and the bars from BuildRecipeInfoBars.
	/// </summary>
	[BlackList]
	public void SetRecipe (RecipeConfig recipe)
	{
		ResetInfoWindow ();
		titleLabel.text = LocMgr.instance.Get(recipe.displayNameID);
		// With no outputs the icon stays hidden and no bars are added.
		if (recipe.outputs.Count > 0) {
		    iconSprite.gameObject.SetActive (true);
			iconSprite.SetUISpriteNameUsingXmlId (recipe.outputs[0].tag.ToString());
		    WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
		}
		m_moreInfoTag = string.Empty;
		moreInfoWin.SetActive (false);
		BuildRecipeInfoBars (recipe.outputs);
	}

	/// <summary>
	/// Fills the window for a spell at a given level: tactic strength and weakness texts, a
	/// level-specific sprite, the description and BuildSpellInfoBars.
	/// </summary>
	[BlackList]
	public void SetSpell (TagEnum spellType, int spellLevel)
	{
		ResetInfoWindow ();
		titleLabel.text = SpellMgr.instance.GetDisplayName(spellType);
		tacticStrengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
		tacticWeaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_weakness_title");
		tacticStrengthDesc.text = SpellConfig.Get(spellType).GetDamageBonusDesc();
		tacticWeaknessDesc.text = SpellConfig.Get(spellType).GetWeaknessDesc();

		iconSprite.gameObject.SetActive (true);
		string unitSpriteName = Util.GetSpellSpriteName (spellType, spellLevel);
		iconSprite.SetUISpriteNameUsingXmlId (unitSpriteName);
		WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
		descriptionLabel.text = SpellConfig.Get(spellType).GetDescription();

		BuildSpellInfoBars (spellType, spellLevel);
	}

	/// <summary>
	/// Fills the window for a library tech: a localized prefix plus the tech name as title, flavor
	/// text as description, the four level bars and the tech book icon.
	/// </summary>
	[BlackList]
	public void SetTech (EntityController library,
		TechConfig tech)
	{
		ResetInfoWindow ();

		titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_info_title") + tech.GetDisplayName ();
		descriptionLabel.text = tech.GetFlavorText ();

		BuildTechInfoBars (library, tech.id);

		iconSprite.gameObject.SetActive (true);
		techBook.SetActive (true);
		iconSprite.SetUISpriteNameUsingXmlId (tech.id);
		WinMgr.MakePixelPerfectTimesPercent (iconSprite, 1.5f);
	}

	/// <summary>
	/// Fills the window for a troop at an optional level, nation, stage and equipment set: name,
	/// description, strength, weakness and favorite target texts, unit sprite, stat bars and
	/// more-info flavor text.
	/// </summary>
	[BlackList]
	public void SetTroopNode (TroopConfig node,
		int levelOverride = 0,
		TagEnum nationOverride = TagEnum.NULL,
		bool researching = false,
		int stage = 0,List<Equipment> eqs=null)
	{
		ResetInfoWindow ();

		TagEnum troopType = node.entityId;
		// A levelOverride of 0 or less means the player's current level, and TagEnum.NULL means
		// the player's nation.
		int troopLevel = levelOverride <= 0 ? Main.GetInstance ().pm.GetTroopLevel (troopType) : levelOverride;
		TagEnum troopNation = nationOverride == TagEnum.NULL ? Main.GetInstance ().pm.GetNation() : nationOverride;

		titleLabel.text = TroopConfig.GetDisplayName(troopType, troopNation, troopLevel);
		descriptionLabel.text = TroopConfig.GetDescription(troopType, troopNation, troopLevel);

		strengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
		weaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_weakness_title");
		favoriteTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_favorite_title");

		strengthDesc.text = TroopConfig.GetDamageBonusDesc(troopType, troopNation, troopLevel);
		weaknessDesc.text = TroopConfig.GetWeaknessDesc(troopType, troopNation, troopLevel);
		favoriteDesc.text = TroopConfig.GetPreferredTargetDesc(troopType, troopNation, troopLevel);

		unitSprite.gameObject.SetActive (true);
		string unitSpriteName = Util.GetUnitSpriteName (troopType, troopLevel, Tag.GetStringFromTag (troopNation));
		unitSprite.SetUISpriteNameUsingXmlId (unitSpriteName);
		WinMgr.MakePixelPerfectTimesPercent (unitSprite, 1.5f);

		// The flavor text key is the troop's tag string, extended for ordinary troops.
		string moreInfoKey = Tag.GetStringFromTag(troopType);
		// For troops other than mercenaries, generals and bonus troops, the level is appended: tag
		// "X" at level 3 becomes "X_3".
		if (TroopConfig.GetType (troopType) != TagEnum.mercenary && TroopConfig.GetType (troopType) != TagEnum.general && TroopConfig.GetType (troopType) != TagEnum.bonus_troop) {
			moreInfoKey = moreInfoKey + "_" + troopLevel;
			// A nation that is neither DEFAULT nor NULL and that the troop has at that level is
			// appended too: "X_3_Y".
			if (troopNation != TagEnum.DEFAULT && troopNation != TagEnum.NULL && TroopConfig.HasNation (troopType, troopNation, troopLevel)) {
				moreInfoKey += "_" + Tag.GetStringFromTag(troopNation);
			}
		}

		// Both builders receive the raw overrides rather than the resolved values, and each
		// resolves them the same way.
		BuildTroopNodeAttackStatInfoBars (troopType, troopLevel, troopNation);
		BuildTroopNodeInfoBars (node, levelOverride, nationOverride, stage,eqs);



		// The stored more-info text is the localized flavor text for the key built above.
		m_moreInfoTag = Main.GetInstance().flavorText.GetWithLoc(moreInfoKey);
		moreInfoWin.SetActive (true);

	}

	/// <summary>
	/// Fills the window for a forge config. Its bar list goes to the equipment panel with the
	/// configInfoBar template, its name, description and icon fill the header, the close button is
	/// wired again, and its story becomes the more-info text.
	/// </summary>
	public void SetForge(EquipmentSystem.EquipmentConfig config)
	{
		ResetInfoWindow();
		List<InfoBarData> infoBarDataList = config.GetInoBarAllData ();
		ResetInfoBars ();
		BuildInfoBars (equipmentTopPanel, equipmentInfoBarGrid, configInfoBar, infoBarDataList);

		titleLabel.text = config.forgeDesData.GetName();
		descriptionLabel.text = config.forgeDesData.GetDescription();



		unitSprite.gameObject.SetActive(true);
		string unitSpriteName = config.forgeDesData.GetIcon();
		unitSprite.SetUISpriteNameUsingXmlId(unitSpriteName);
		WinMgr.MakePixelPerfectTimesPercent(unitSprite, 1.5f);


		moreInfoWin.SetActive(true);
		// Registers ButtonCloseDetailsWin again each time a forge config is shown.
		WinMgr.ModalInitHelper (gameObject, closeButton, ButtonCloseDetailsWin);
		m_moreInfoTag = config.forgeDesData.GetStory();
	
	}
	/// <summary>
	/// Same layout as SetForge, but for an equipment instance: bars from DescriptionToInfoBar, then
	/// name, description, icon and story from the equipment itself.
	/// </summary>
	public void SetEquipment(Equipment equipment)
	{
		ResetInfoWindow();
		List<InfoBarData> infoBarDataList = equipment.DescriptionToInfoBar ();
		ResetInfoBars ();
		BuildInfoBars (equipmentTopPanel, equipmentInfoBarGrid, configInfoBar, infoBarDataList);

		titleLabel.text = equipment.GetName();
		descriptionLabel.text = equipment.Description();



		unitSprite.gameObject.SetActive(true);
		string unitSpriteName = equipment.IconName();
		unitSprite.SetUISpriteNameUsingXmlId(unitSpriteName);
		WinMgr.MakePixelPerfectTimesPercent(unitSprite, 1.5f);


		moreInfoWin.SetActive(true);
		WinMgr.ModalInitHelper (gameObject, closeButton, ButtonCloseDetailsWin);
		m_moreInfoTag = equipment.Story();
	}

}
