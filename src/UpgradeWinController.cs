/*
 * Drives a modal window that previews a pending upgrade, research, expansion clear, wonder job,
 * technology study, forge or equipment upgrade, and starts it when a button is pressed. A Set*
 * method first stores its target in shared fields (ec, m_type, m_armory, m_tech, m_config,
 * m_equipment, m_expandSelection) and sets m_upgradeType. Most Set* methods then call UpdateUI,
 * which fills the cost, time and gem labels, the requirement text, the button visibility, the
 * unlock slots and the stat bars for that type. Init must run once beforehand: it wires the timed
 * button and the instant button, and both switch on m_upgradeType. A press starts the job, opens a
 * buy-missing-resource popup whose callback continues the job, or posts a message; instant
 * purchases go through a confirmation popup into a Start* method that charges gems and starts the
 * job.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Every UI reference below is a public field filled in from outside, and each one is read directly
/// with no null checks. Each Set* method overwrites only the state its own mode needs, so anything
/// it leaves alone keeps its value from the previous target.
/// </summary>
public class UpgradeWinController : MonoBehaviour
{
	/// <summary>
	/// Heading text. Each Set* method writes a localized format string here, using the target's
	/// display name, the next level or the next age.
	/// </summary>
	public UILabel titleLabel;

	/// <summary>
	/// Main preview icon. Building and wonder setups pick either the tk sprite path or the XML
	/// sprite id path, depending on whether UIImageConfig gives a tk sprite name.
	/// </summary>
	public tkUISprite iconSprite;

	/// <summary>
	/// Icon backing shown only for technology nodes. UpdateUI hides it on every call, and only
	/// SetFortifyNode turns it back on.
	/// </summary>
	public UISprite iconBgSprite;

	/// <summary>
	/// Picture shown only for expansion clears. UpdateUI reads its active state to decide that
	/// neither top stat panel should be shown.
	/// </summary>
	public GameObject screenShot;

	public UILabel screenShotLabel;

	/// <summary>
	/// Container for iconSprite. Every Set* method except SetExpansion shows it, and SetExpansion
	/// shows screenShot in its place.
	/// </summary>
	public GameObject spritePreview;

	/// <summary>
	/// Troop strength, weakness and favourite-target panel. UpdateUI turns it on only for troops.
	/// </summary>
	public GameObject unitStatTopPanel;

	/// <summary>
	/// Spell strength and weakness panel. UpdateUI turns it on only for spells.
	/// </summary>
	public GameObject tacticStatTopPanel;

	/// <summary>
	/// Bottom stat area. SetTroopNode shows it and the building setups hide it.
	/// </summary>
	public GameObject statBottomPanel;

	/// <summary>
	/// Small top stat panel. UpdateUI uses it when the unlock list (upgradesWin) is visible, and
	/// fills it from soloInfoBar clones.
	/// </summary>
	public GameObject statTopPanel;

	/// <summary>
	/// Large top stat panel. UpdateUI uses it when there is no unlock list, no screenshot and the
	/// type is not troop or spell, and fills it from largeInfoBar clones.
	/// </summary>
	public GameObject statTopLargePanel;

	/// <summary>
	/// Reset to its start position every time the window is enabled.
	/// </summary>
	public UIScrollView UnitScrollView;

	/// <summary>
	/// Troop-only labels. UpdateUI fills them in the troop case from TroopConfig descriptions.
	/// </summary>
	public UILabel strengthTitle;

	public UILabel strengthDesc;

	public UILabel weaknessTitle;

	public UILabel weaknessDesc;

	public UILabel favoriteTitle;

	public UILabel favoriteDesc;

	/// <summary>
	/// Spell-only labels. UpdateUI fills them in the spell case from SpellConfig descriptions.
	/// </summary>
	public UILabel leagueStrengthTitle;

	public UILabel leagueStrengthDesc;

	public UILabel leagueWeaknessTitle;

	public UILabel leagueWeaknessDesc;

	/// <summary>
	/// Passed to WinMgr.ModalInitHelper in Init as the window's close control.
	/// </summary>
	public GameObject closeButton;

	/// <summary>
	/// Requirement or blocker text. When UpdateUI leaves it active, UpdateUI skips its own age and
	/// time-gem rule for the instant button, so the button visibility set in the type branch
	/// stands.
	/// </summary>
	public UILabel reqLabel;

	/// <summary>
	/// Timed action button. Init adds an InputHandler to it at runtime and registers the main click
	/// handler.
	/// </summary>
	public GameObject upgradeButton;

	/// <summary>
	/// Instant, gem-paid action button. Init adds its handler through UIEventListener.onClick.
	/// </summary>
	public GameObject instantButton;

	/// <summary>
	/// Cost text. It holds the resource amount with its icon, followed by the builder count where
	/// that applies, and is coloured red when the player cannot pay.
	/// </summary>
	public UILabel upgradeLabel;

	/// <summary>
	/// Duration of the timed action. The "[time]" prefix is prepended to the duration each time
	/// this label is written.
	/// </summary>
	public UILabel upgradeTimeLabel;

	/// <summary>
	/// Gem price of the instant action, or the free text when no gems are charged.
	/// </summary>
	public UILabel instantLabel;

	public UILabel instantTimeLabel;

	/// <summary>
	/// Description body. It is shown for troops, spells and wonders and hidden for buildings,
	/// recipes and equipment.
	/// </summary>
	public UILabel troopBodyLabel;

	/// <summary>
	/// Grid of unlock slots, such as new units, techs and buildings, that the next level grants.
	/// Init, UpdateUI and SetFortifyNode clear it with DestroyChildren before refilling it.
	/// </summary>
	public UIGrid upgradesGrid;

	/// <summary>
	/// Template cloned for each unlock slot. Init moves it under the window root and hides it, so
	/// each clone is made visible explicitly.
	/// </summary>
	public GameObject upgradesSlot;

	/// <summary>
	/// Template for library tech unlock slots. Init prepares it the same way as upgradesSlot.
	/// </summary>
	public GameObject techSlot;

	/// <summary>
	/// Scrollable container of upgradesGrid. Its active state after UpdateUI's unlock pass decides
	/// which stat panel layout is shown.
	/// </summary>
	public GameObject upgradesWin;

	public GameObject upgradesBg;

	/// <summary>
	/// Every view in this array is scrolled back to its start at the top of each UpdateUI call.
	/// </summary>
	public UIScrollView[] infoScrollViews;

	/// <summary>
	/// Grid that holds soloInfoBar clones inside statTopPanel.
	/// </summary>
	public UIGrid soloInfoBarGrid;

	/// <summary>
	/// Template info bar for the small top panel. Init parents it to the window root and hides it.
	/// </summary>
	public GameObject soloInfoBar;

	/// <summary>
	/// Grid that holds largeInfoBar clones inside statTopLargePanel.
	/// </summary>
	public UIGrid largeInfoBarGrid;

	public GameObject largeInfoBar;

	/// <summary>
	/// Spell effect bars built by SetSpell. They are cloned from duoInfoBar, not from a
	/// tactic-specific template.
	/// </summary>
	public UIGrid tacticInfoBarGrid;

	public UIGrid duoInfoBarGrid;

	/// <summary>
	/// Template info bar shared by the duo grid, the tactic grid and the materials top grid.
	/// </summary>
	public GameObject duoInfoBar;

	/// <summary>
	/// Stat panel for forge and equipment previews. UpdateUI hides it, so it only stays visible for
	/// setups that do not call UpdateUI afterwards.
	/// </summary>
	public GameObject m_materialsTopPanel;

	public GameObject m_materialsPanel;

	public UIGrid m_materialsTopGrid;

	/// <summary>
	/// Hidden by both the forge and the equipment setup before their stat bars are built.
	/// </summary>
	public GameObject m_materialsBar;

	public UILabel materials_strengthTitle;

	public UILabel materials_strengthDesc;

	public UILabel materials_weaknessTitle;

	public UILabel materials_weaknessDesc;

	public UILabel materials_favoriteTitle;

	public UILabel materials_favoriteDesc;

	public List<GameObject> materials_Tops;

	/// <summary>
	/// Static text panel for forge and equipment; shown by their setups and hidden by UpdateUI and
	/// SetFortifyNode.
	/// </summary>
	public GameObject m_materialsStaticPanel;

	public UIGrid m_materialsGrid;

	/// <summary>
	/// Pooled template for material cost entries. UIPoolMgr creates and recycles its clones, and
	/// the pool is initialised the first time either equipment setup builds equipmentStatMap.
	/// </summary>
	public GameObject m_materialsItem;

	/// <summary>
	/// Material cost column. It is shown only when the forge or equipment setup receives a non-null
	/// callback.
	/// </summary>
	public GameObject m_materialsColumn;

	public UILabel m_materialsLab;

	/// <summary>
	/// Technology description panel. SetFortifyNode shows it, and UpdateUI and the equipment setups
	/// hide it.
	/// </summary>
	public GameObject m_technologyPanel;

	public UILabel technology_strengthTitle;

	public UILabel technology_strengthDesc;

	public UILabel technology_weaknessTitle;

	public UILabel technology_weaknessDesc;

	/// <summary>
	/// Backing store for m_upgradeType. That value picks the branch in both click handlers and in
	/// UpdateUI.
	/// </summary>
	private TagEnum __upgradeType;

	/// <summary>
	/// Tag whose meaning follows the mode: the spell for SetSpell, the troop for SetTroopNode, and
	/// the wonder to build for SetWonderReplace.
	/// </summary>
	private TagEnum m_type;

	/// <summary>
	/// Recipe name stored by SetRecipe. Only SetRecipe reads it back, to build the title.
	/// </summary>
	private string m_recipe;

	/// <summary>
	/// Building that runs troop research. The troop paths call research, buy-through and instant
	/// research on it; when it carries the castle tag, the general training window is refreshed
	/// instead of this one being closed.
	/// </summary>
	private EntityController m_armory;

	/// <summary>
	/// Trade building stored by SetRecipe. It is also copied into ec, so the shared UpdateUI code
	/// reads from the same entity.
	/// </summary>
	private EntityController m_trade;

	/// <summary>
	/// Entity most paths read prices, player model (pm), citizen needs and levels from.
	/// SetFortifyNode, SetEquipmentMakeNode and SetEquipmentUpgradeNode do not assign it, so after
	/// those it still points at the previous target.
	/// </summary>
	private EntityController ec;

	/// <summary>
	/// True only after SetGameObjects. SetExpansion, SetGameObject, SetWonder and SetWonderReplace
	/// reset it to false; SetSpell, SetTroopNode and SetRecipe leave it unchanged.
	/// </summary>
	private bool m_expandSelection;

	/// <summary>
	/// Buildings chosen for a group upgrade. It is read only when m_expandSelection is true, and
	/// its Count multiplies the per-building cost in the instant building paths.
	/// </summary>
	private ICollection<EntityController> m_selection;

	/// <summary>
	/// Grid holding the two action buttons. Callers set repositionNow after changing which buttons
	/// are visible so the visible ones are laid out again.
	/// </summary>
	public UIGrid buttonGrid;

	/// <summary>
	/// One-button frame background, chosen by CheckButtonState when exactly one action button is
	/// active.
	/// </summary>
	public GameObject frameOneBg;

	/// <summary>
	/// Two-button frame background. CheckButtonState chooses it when both action buttons are
	/// visible and also when neither is.
	/// </summary>
	public GameObject frameTwoBg;

	/// <summary>
	/// Static lookup from a spell effect type string to a display case. It is built on first use
	/// and shared by all instances, and several effect types share case 3.
	/// </summary>
	private static Dictionary<string, int> spellEffectTypeMap;

	/// <summary>
	/// Static lookup from an equipment stat tag name to a display case. Building it the first time
	/// is also what initialises the material item pool, so that pool setup happens once per
	/// process.
	/// </summary>
	private static Dictionary<string, int> equipmentStatMap;

	/// <summary>
	/// Technology shown by SetFortifyNode. The technology click path and both study methods read
	/// its cost, gem count and state.
	/// </summary>
	private EquipmentSystem.TechnologyConfig m_tech;

	/// <summary>
	/// Forge recipe shown by SetEquipmentMakeNode. The forge click path and
	/// StartStudyEquipmentByGem use it.
	/// </summary>
	private EquipmentSystem.EquipmentConfig m_config;

	/// <summary>
	/// Callback handed to ForgeEvents when the timed forge action is pressed. Its null or non-null
	/// state also decides whether the materials column is shown.
	/// </summary>
	private Action m_forgeCallBack;

	private bool m_init = true;

	private float m_height;

	/// <summary>
	/// Equipment shown by SetEquipmentUpgradeNode and passed to UpgradeEvents when the upgrade
	/// button is pressed.
	/// </summary>
	public Equipment m_equipment;

	/// <summary>
	/// Callback handed to UpgradeEvents for equipment upgrades. When it is null, the upgrade button
	/// and the material cost list stay hidden.
	/// </summary>
	private Action m_upgradeCallBack;

    /// <summary>
    /// One-time wiring of templates and button handlers. Calling it again adds a second handler to
    /// each button, so one press would run the action twice.
    /// </summary>
    public void Init()
    {
        // Parents the templates to the window root, apart from the grids that later calls clear
        // with DestroyChildren, so clearing a grid does not take a template with it.
        Util.Parent(this.soloInfoBar, base.gameObject);
        Util.Parent(this.largeInfoBar, base.gameObject);
        Util.Parent(this.duoInfoBar, base.gameObject);
        Util.Parent(this.upgradesSlot, base.gameObject);
        Util.Parent(this.techSlot, base.gameObject);
        // Templates stay hidden; slot clones are activated explicitly after NGUITools.AddChild
        // copies them.
        this.soloInfoBar.SetActive(false);
        this.largeInfoBar.SetActive(false);
        this.duoInfoBar.SetActive(false);
        this.upgradesSlot.SetActive(false);
        this.techSlot.SetActive(false);
        // Removes any slots left in the unlock grid before the first use, then lays the emptied
        // grid out again.
        Util.DestroyChildren(this.upgradesGrid.gameObject, true);
        this.upgradesGrid.Reposition();
        WinMgr.ModalInitHelper(base.gameObject, this.closeButton, null);
        InputHandler inputHandler = this.upgradeButton.AddComponent("InputHandler") as InputHandler;
        // Handler for the timed action. Each branch either starts the job at once or opens a popup
        // whose callback continues it, so the job starts only after a purchase succeeds.
        inputHandler.OnClickEventCallback += delegate()
        {
            // As written, ShowReDepressWin returns false, so the switch below runs on every press.
            if (this.ShowReDepressWin())
            {
                return;
            }
            DBG.AddEventHistory("upgrade_win: " + this.m_upgradeType);
            Main instance = Main.GetInstance();
            // Dispatches on the mode stored by the last Set* call.
            TagEnum upgradeType = this.m_upgradeType;
            switch (upgradeType)
            {
                case TagEnum.wonder:
                    // When the wonder can take its contribution now, the work starts immediately.
                    // Otherwise the shortfall in resources and citizens decides which popup
                    // appears.
                    if (this.ec.CanContribute())
                    {
                        this.StartWonderWork();
                    }
                    else
                    {
                        TagEnum contributionType = this.ec.GetContributionType();
                        // Shortfall is the required contribution minus the current stock. For
                        // example, 5000 needed with 3200 held gives 1800; a zero or negative value
                        // means there is enough.
                        int missingAmount = this.ec.GetContributionAmount() - this.ec.pm.GetTotalStat(contributionType);
                        int citizensAvailable = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
                        int citizensNeeded = this.ec.NumCitizensConsumed();
                        // Short on both resources and citizens. The combined popup's callback only
                        // refreshes this window, so the player has to press again to start.
                        if (missingAmount > 0 && citizensAvailable < citizensNeeded)
                        {
                            WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(citizensNeeded, missingAmount, contributionType, "wonder", this.ec.name, 1, delegate ()
                            {
                                this.UpdateUI(false);
                            });
                        }
                        else if (missingAmount > 0)
                        {
                            // Short on resources only. The purchase callback goes straight on to
                            // StartWonderWork.
                            WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, contributionType, "wonder", this.ec.name, 1, new Action(this.StartWonderWork));
                        }
                        else
                        {
                            // Resources suffice but CanContribute still failed, so the remaining
                            // blocker shown to the player is citizens; a worker popup view event
                            // is logged first.
                            Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", this.ec.name, this.ec.GetLevel());
                            WinMgr.GetInstance().ShowWorkerFinishPopup(citizensAvailable, citizensNeeded, null);
                        }
                    }
                    break;
                case TagEnum.wonder_replace:
                {
                    // The replacement cost is keyed on the age requirement of the wonder being
                    // built (m_type), not the one being replaced.
                    int ageRequirement = Util.GetAgeRequirement(this.m_type, 0, true);
                    TagEnum replaceCostType = GlobalVars.WONDER_REPLACE_COST_TYPE;
                    int wonderReplaceCostAmount = GlobalVars.GetWonderReplaceCostAmount(ageRequirement);
                    int missingAmount = wonderReplaceCostAmount - this.ec.pm.GetTotalStat(replaceCostType);
                    int wonderReplaceCitizens = GlobalVars.GetWonderReplaceCitizens(ageRequirement);
                    int citizensAvailable = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
                    // A gem price cannot be bought through a resource popup, so a shortfall here
                    // only shows the not-enough message and stops.
                    if (replaceCostType == TagEnum.GEMS)
                    {
                        if (this.ec.pm.GetTotalStat(TagEnum.GEMS) < wonderReplaceCostAmount)
                        {
                            WinMgr.GetInstance().NotEnoughCrowns();
                            return;
                        }
                    }
                    else if (missingAmount > 0 && citizensAvailable < wonderReplaceCitizens)
                    {
                        // Both purchase popups continue into StartWonderReplace, which runs the
                        // replacement without the citizen check below.
                        WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(wonderReplaceCitizens, missingAmount, replaceCostType, "wonder_replace", this.ec.name, 1, new Action(this.StartWonderReplace));
                        return;
                    }
                    else if (missingAmount > 0)
                    {
                        WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, replaceCostType, "wonder_replace", this.ec.name, 1, new Action(this.StartWonderReplace));
                        return;
                    }
                    // Reached when the cost is already covered, in gems or in resources. Citizens
                    // are checked last.
                    if (citizensAvailable < wonderReplaceCitizens)
                    {
                        Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", this.ec.name, this.ec.GetLevel());
                        WinMgr.GetInstance().ShowWorkerFinishPopup(citizensAvailable, wonderReplaceCitizens, null);
                    }
                    else if (replaceCostType == TagEnum.GEMS)
                    {
                        // A gem price is confirmed with the player before StartWonderReplace runs,
                        // naming the current wonder, the new one and the price.
                        string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_confirm_title"), this.ec.GetDisplayName());
                        string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_confirm_body"), this.ec.GetDisplayName(), Util.GetDisplayName(this.m_type), NumericFormatter.ToDelimitedString(wonderReplaceCostAmount), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                        WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartWonderReplace));
                    }
                    else
                    {
                        this.StartWonderReplace();
                    }
                    break;
                }
                case TagEnum.technology:
                {
                    // Only the first resource key and count of the technology are priced here.
                    TagEnum costType = this.m_tech.resouceKeys[0];
                    int costAmount = this.m_tech.resourceCounts[0];
                    int totalStat = instance.pm.GetTotalStat(costType);
                    if (totalStat < costAmount)
                    {
                        int missingAmount = costAmount - totalStat;
                        // After the missing amount is bought, the callback starts the study
                        // through the same resource path.
                        WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, costType, delegate()
                        {
                            this.StartStudyTechnologyByResource();
                        });
                        return;
                    }
                    this.StartStudyTechnologyByResource();
                    break;
                }
                case TagEnum.forge:
                    // The forge flow is handed to EquipmentManger.ForgeEvents, which receives the
                    // stored callback and a delegate that hides this window.
                    EquipmentSystem.EquipmentManger.GetInstance.ForgeEvents(this.m_config, this.m_forgeCallBack, delegate()
                    {
                        NGUITools.SetActive(this.gameObject, false);
                    });
                    break;
                case TagEnum.equipment:
                    // Equipment upgrades are handled the same way by UpgradeEvents, with the
                    // stored upgrade callback.
                    EquipmentSystem.EquipmentManger.GetInstance.UpgradeEvents(this.m_equipment, this.m_upgradeCallBack, delegate()
                    {
                        NGUITools.SetActive(this.gameObject, false);
                    });
                    break;
                default:
                    // The remaining types are told apart by nested comparisons: building, then
                    // expansion, then troop, then spell. Any other type, recipe included, reaches
                    // no branch and the press does nothing.
                    if (upgradeType != TagEnum.building)
                    {
                        if (upgradeType != TagEnum.expansion)
                        {
                            if (upgradeType != TagEnum.troop)
                            {
                                if (upgradeType == TagEnum.spell)
                                {
                                    // The current level has reached the cap the player model
                                    // allows, so the message names the spell factory level needed
                                    // to go further.
                                    if (SpellMgr.instance.GetSpellLevel(this.m_type) >= this.ec.pm.GetSpellLevelAllowed(this.m_type))
                                    {
                                        int templeRequirement = Util.GetTempleRequirement(this.m_type);
                                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), templeRequirement, Util.GetDisplayName(TagEnum.spell_factory)));
                                        return;
                                    }
                                    // Research cannot start while this building is itself being
                                    // upgraded.
                                    if (this.ec.IsUpgrading())
                                    {
                                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_upgrading"), this.ec.GetDisplayName(), SpellMgr.instance.GetDisplayName(this.m_type)));
                                        return;
                                    }
                                    // Research is already running. The popup offers to buy it
                                    // through for gems instead of starting another one.
                                    if (this.ec.IsResearching())
                                    {
                                        string buyThroughLabel = this.ec.GetBuyThroughCost().ToString() + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
                                        WinMgr.GetInstance().ShowOkClosePopupWithUpdate(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_title"), delegate(PopupWinController popupWinController)
                                        {
                                            if (this.ec.IsResearching())
                                            {
                                                popupWinController.SetPopupBodyLabel(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_body"));
                                                int buyThroughCost = this.ec.GetBuyThroughCost();
                                                if (buyThroughCost < 1)
                                                {
                                                    popupWinController.doButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
                                                }
                                                else
                                                {
                                                    if (buyThroughCost > this.ec.pm.GetTotalStat(TagEnum.GEMS))
                                                    {
                                                        popupWinController.doButtonLabel.text = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(this.ec.GetBuyThroughCost()) + UIMarkup.endMarkup;
                                                    }
                                                    else
                                                    {
                                                        popupWinController.doButtonLabel.text = NumericFormatter.ToDelimitedString(this.ec.GetBuyThroughCost());
                                                    }
                                                    popupWinController.doButtonLabel.text += UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
                                                }
                                            }
                                            else
                                            {
                                                popupWinController.SetPopupBodyLabel(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_body_finished"));
                                                popupWinController.doButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
                                            }
                                        }, delegate()
                                        {
                                            // The buy-through itself runs only if CanBuyThrough
                                            // allows it at the moment of the press; otherwise the
                                            // not-enough message is shown.
                                            if (this.ec.CanBuyThrough())
                                            {
                                                this.ec.DoBuyThrough();
                                            }
                                            else
                                            {
                                                WinMgr.GetInstance().NotEnoughCrowns();
                                            }
                                        }, buyThroughLabel, null);
                                        return;
                                    }
                                    // At the spell's maximum level this branch is skipped and the
                                    // press does nothing.
                                    if (SpellMgr.instance.GetSpellLevel(this.m_type) < SpellConfig.Get(this.m_type).GetMaxLevel())
                                    {
                                        TagEnum upgradeCostKey = SpellMgr.instance.GetUpgradeCostKey(this.m_type);
                                        int upgradeCostAmount = SpellMgr.instance.GetUpgradeCostAmount(this.m_type);
                                        int totalStat = instance.pm.GetTotalStat(upgradeCostKey);
                                        if (totalStat < upgradeCostAmount)
                                        {
                                            int missingAmount = upgradeCostAmount - totalStat;
                                            // The popup is tagged with the level being researched,
                                            // current level plus one, so the purchase is recorded
                                            // against that level.
                                            WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, upgradeCostKey, "spells", "research_" + Tag.GetStringFromTag(this.m_type), SpellMgr.instance.GetSpellLevel(this.m_type) + 1, new Action(this.StartSpellResearch));
                                            return;
                                        }
                                        this.StartSpellResearch();
                                    }
                                }
                            }
                            else
                            {
                                // Same research-in-progress popup as the spell path, but driven by
                                // the research building.
                                if (this.m_armory.IsResearching())
                                {
                                    string buyThroughLabel = this.m_armory.GetBuyThroughCost().ToString() + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
                                    WinMgr.GetInstance().ShowOkClosePopupWithUpdate(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_title"), delegate(PopupWinController popupWinController)
                                    {
                                        if (this.m_armory.IsResearching())
                                        {
                                            popupWinController.SetPopupBodyLabel(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_body"));
                                            int buyThroughCost = this.m_armory.GetBuyThroughCost();
                                            if (buyThroughCost < 1)
                                            {
                                                popupWinController.doButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
                                            }
                                            else
                                            {
                                                if (buyThroughCost > this.m_armory.pm.GetTotalStat(TagEnum.GEMS))
                                                {
                                                    popupWinController.doButtonLabel.text = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(this.m_armory.GetBuyThroughCost()) + UIMarkup.endMarkup;
                                                }
                                                else
                                                {
                                                    popupWinController.doButtonLabel.text = NumericFormatter.ToDelimitedString(this.m_armory.GetBuyThroughCost());
                                                }
                                                popupWinController.doButtonLabel.text += UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
                                            }
                                        }
                                        else
                                        {
                                            popupWinController.SetPopupBodyLabel(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_one_upgrade_body_finished"));
                                            popupWinController.doButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
                                        }
                                    }, delegate()
                                    {
                                        if (this.m_armory.CanBuyThrough())
                                        {
                                            this.m_armory.DoBuyThrough();
                                        }
                                        else
                                        {
                                            WinMgr.GetInstance().NotEnoughCrowns();
                                        }
                                    }, buyThroughLabel, null);
                                    return;
                                }
                                if (this.m_armory.IsUpgrading())
                                {
                                    // The message names the troop at its next level while the
                                    // research building is busy upgrading.
                                    int nextLevel = Main.GetInstance().pm.GetTroopLevel(this.m_type) + 1;
                                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_upgrading"), this.m_armory.GetDisplayName(), TroopConfig.GetDisplayName(this.m_type, nextLevel)));
                                    return;
                                }
                                // Research goes ahead when the troop is below its maximum level or
                                // not yet unlocked, so a locked troop at its level cap can still
                                // be researched to unlock it.
                                if (!TroopConfig.UnitAtMaxLevel(this.m_type) || !Main.GetInstance().pm.IsTroopUnlocked(this.m_type))
                                {
                                    TagEnum researchCostType = TroopConfig.GetResearchCostType(this.m_type);
                                    int researchCostAmount = TroopConfig.GetResearchCostAmount(this.m_type);
                                    int totalStat = instance.pm.GetTotalStat(researchCostType);
                                    if (totalStat < researchCostAmount)
                                    {
                                        int missingAmount = researchCostAmount - totalStat;
                                        WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, researchCostType, "troops", "research_" + Tag.GetStringFromTag(this.m_type), TroopConfig.GetUpgradeLevel(this.m_type) + 1, delegate()
                                        {
                                            // For a general listed for retraining, the retrain
                                            // list is invalidated before research starts. The same
                                            // step is repeated in the path with no purchase below.
                                            if (this.m_armory.IsGeneral(this.m_type) && Main.GetInstance().troopMgr.GetRetrainGenerals().Contains(this.m_type))
                                            {
                                                Main.GetInstance().troopMgr.InvalidateRetrainGenerals();
                                            }
                                            this.StartTroopResearch();
                                        });
                                        return;
                                    }
                                    if (this.m_armory.IsGeneral(this.m_type) && Main.GetInstance().troopMgr.GetRetrainGenerals().Contains(this.m_type))
                                    {
                                        Main.GetInstance().troopMgr.InvalidateRetrainGenerals();
                                    }
                                    this.StartTroopResearch();
                                }
                            }
                        }
                        else if (this.ec.IsBlocked())
                        {
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_expansion_blocked"));
                        }
                        else if (this.ec.CanClear())
                        {
                            // CanClear means cost and citizens are met, so clearing starts
                            // directly.
                            this.StartExpansion();
                        }
                        else
                        {
                            int expansionsPurchased = this.ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED);
                            int age = this.ec.pm.GetAge();
                            int missingAmount = this.ec.GetRampingCostAmount() - this.ec.pm.GetTotalStat(this.ec.GetRampingCostType());
                            int citizensAvailable = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
                            int citizensNeeded = this.ec.NumCitizensConsumed();
                            // Purchased expansions are capped per age. At the final age (NUM_AGES)
                            // no further expansion is possible; otherwise the message names the
                            // next age and the current town hall.
                            if (expansionsPurchased >= this.ec.GetAgeLimit(age))
                            {
                                if (age == GlobalVars.NUM_AGES)
                                {
                                    GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_cant_expand") + UIMarkup.endMarkup);
                                }
                                else
                                {
                                    GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_expand_age"), Age.GetAgeName(age + 1), Util.GetCurrentWorldTownHall().GetDisplayName()) + UIMarkup.endMarkup);
                                }
                            }
                            else if (missingAmount > 0 && citizensAvailable < citizensNeeded)
                            {
                                // The combined popup gets a null callback, so after buying, the
                                // player must press the button again.
                                WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(citizensNeeded, missingAmount, this.ec.GetRampingCostType(), string.Empty, this.ec.name, this.ec.GetLevel(), null);
                            }
                            else if (missingAmount > 0)
                            {
                                WinMgr.GetInstance().ShowResourceBuyPopup(missingAmount, this.ec.GetRampingCostType(), "expansion_item", this.ec.name, 1, new Action(this.StartExpansion));
                            }
                            else
                            {
                                Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", this.ec.name, this.ec.GetLevel());
                                WinMgr.GetInstance().ShowWorkerFinishPopup(citizensAvailable, citizensNeeded, null);
                            }
                        }
                    }
                    else if (this.ec.CanUpgradeSelection() || (!this.m_expandSelection && this.ec.CanUpgrade()))
                    {
                        // A group upgrade needs CanUpgradeSelection. A single building
                        // (m_expandSelection false) can also pass through CanUpgrade.
                        this.StartBuildingUpgrade();
                    }
                    else if (this.ec.AtMaxUpgrades())
                    {
                        // The fallbacks below explain why the upgrade cannot start, in priority
                        // order: maximum upgrades first, then running research, then resources and
                        // citizens.
                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_advance_age"));
                    }
                    else if (this.ec.IsResearching())
                    {
                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_finish_researching"), this.ec.GetDisplayName()));
                    }
                    else
                    {
                        // Shortfall for a group uses the selection total from
                        // GetUpgradeSelectionAmount; for a single building it uses that building's
                        // own upgrade amount.
                        int upgradeAmount;
                        if (this.m_expandSelection)
                        {
                            upgradeAmount = this.ec.GetUpgradeSelectionAmount() - Main.GetInstance().pm.GetTotalStat(this.ec.GetUpgradeType());
                        }
                        else
                        {
                            upgradeAmount = this.ec.GetUpgradeAmount() - Main.GetInstance().pm.GetTotalStat(this.ec.GetUpgradeType());
                        }
                        int citizensAvailable = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
                        int citizensNeeded = this.ec.NumCitizensConsumed();
                        if (upgradeAmount > 0 && citizensAvailable < citizensNeeded)
                        {
                            // When the cost type is gems, the combined resource-and-worker popup
                            // is skipped and the gem buy popup is used instead, with
                            // StartBuildingUpgrade as its continuation.
                            if (this.ec.GetUpgradeType() != TagEnum.GEMS)
                            {
                                WinMgr.GetInstance().ShowResourceBuyAndWorkerFinishPopup(citizensNeeded, upgradeAmount, this.ec.GetUpgradeType(), "building", this.ec.name, this.ec.GetLevel() + 1, delegate()
                                {
                                    this.UpdateUI(false);
                                });
                            }
                            else
                            {
                                WinMgr.GetInstance().ShowResourceBuyPopup(upgradeAmount, this.ec.GetUpgradeType(), "building", this.ec.name, this.ec.GetLevel() + 1, new Action(this.StartBuildingUpgrade));
                            }
                        }
                        else if (upgradeAmount > 0)
                        {
                            WinMgr.GetInstance().ShowResourceBuyPopup(upgradeAmount, this.ec.GetUpgradeType(), "building", this.ec.name, this.ec.GetLevel() + 1, new Action(this.StartBuildingUpgrade));
                        }
                        else
                        {
                            Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", this.ec.name, this.ec.GetLevel());
                            WinMgr.GetInstance().ShowWorkerFinishPopup(citizensAvailable, citizensNeeded, null);
                        }
                    }
                    break;
            }
        };
        // Handler for the instant button. Delegate.Combine keeps any handler already registered on
        // onClick.
        UIEventListener instantListener = UIEventListener.Get(this.instantButton);
        instantListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(instantListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
        {
            // The type is read before ShowReDepressWin is called, so the switch uses the value as
            // it was at the press.
            TagEnum upgradeType = this.m_upgradeType;
            if (this.ShowReDepressWin())
            {
                return;
            }
            switch (upgradeType)
            {
                case TagEnum.wonder:
                {
                    TagEnum contributionType = this.ec.GetContributionType();
                    int missingAmount = this.ec.GetContributionAmount() - this.ec.pm.GetTotalStat(contributionType);
                    // The instant price is the gem value of the missing resources plus the gem
                    // value of the full job time. With stock that already covers the cost, the
                    // resource part is whatever ConvertResourcesToGems gives for a shortfall of
                    // zero or less.
                    int resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, contributionType);
                    int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), false);
                    int totalGems = resourceGems + timeGems;
                    // A purchase that would push the stock past storage capacity is refused before
                    // the confirmation popup appears.
                    if (!this.StorageCheck(missingAmount, contributionType))
                    {
                        return;
                    }
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                    string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                    WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantWonderUpgrade));
                    break;
                }
                case TagEnum.wonder_replace:
                {
                    // On this instant path the age requirement is taken from the current wonder's
                    // entityId, while the timed path uses the new wonder (m_type).
                    int ageRequirement = Util.GetAgeRequirement(this.ec.entityId, 0, true);
                    TagEnum replaceCostType = GlobalVars.WONDER_REPLACE_COST_TYPE;
                    int wonderReplaceCostAmount = GlobalVars.GetWonderReplaceCostAmount(ageRequirement);
                    int missingAmount = wonderReplaceCostAmount - this.ec.pm.GetTotalStat(replaceCostType);
                    double wonderReplaceTime = GlobalVars.GetWonderReplaceTime(ageRequirement);
                    // For a gem price, the resource part is the full replacement cost rather than
                    // the converted shortfall, because that cost is paid in gems directly.
                    int resourceGems = (replaceCostType != TagEnum.GEMS) ? BuyoutCalculator.ConvertResourcesToGems(missingAmount, replaceCostType) : wonderReplaceCostAmount;
                    int timeGems = BuyoutCalculator.ConvertTimeToGems(wonderReplaceTime, false);
                    int totalGems = resourceGems + timeGems;
                    // A gem price only needs enough gems to cover the combined total. A resource
                    // price instead goes through the storage check.
                    if (replaceCostType == TagEnum.GEMS)
                    {
                        if (this.ec.pm.GetTotalStat(TagEnum.GEMS) < totalGems)
                        {
                            WinMgr.GetInstance().NotEnoughCrowns();
                            return;
                        }
                    }
                    else if (!this.StorageCheck(missingAmount, replaceCostType))
                    {
                        return;
                    }
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                    string message = string.Empty;
                    // A total under one gem switches the confirmation to the free wording.
                    if (totalGems < 1)
                    {
                        message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body_free");
                    }
                    else
                    {
                        message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                    }
                    WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantWonderReplace));
                    break;
                }
                case TagEnum.technology:
                {
                    // While the guided tutorial is running the technology costs 0 gems, and a 0
                    // price starts the study immediately with no confirmation.
                    int gems = (!RailsMgr.Instance.IsGuiding()) ? this.m_tech.GemCount() : 0;
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                    string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(gems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                    if (gems == 0)
                    {
                        this.StartStudyTechnologyByGem();
                    }
                    else
                    {
                        WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartStudyTechnologyByGem));
                    }
                    break;
                }
                case TagEnum.forge:
                {
                    // The forge gem price comes directly from the recipe's gemAmount; no resource
                    // shortfall or time conversion is involved.
                    int gemAmount = this.m_config.forgeDesData.gemAmount;
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                    string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(gemAmount), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                    WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartStudyEquipmentByGem));
                    break;
                }
                default:
                    if (upgradeType != TagEnum.building)
                    {
                        if (upgradeType != TagEnum.expansion)
                        {
                            if (upgradeType != TagEnum.troop)
                            {
                                if (upgradeType == TagEnum.spell)
                                {
                                    // Same level cap check as the timed spell path. The
                                    // buy-through and busy checks are not repeated here.
                                    if (SpellMgr.instance.GetSpellLevel(this.m_type) >= this.ec.pm.GetSpellLevelAllowed(this.m_type))
                                    {
                                        int templeRequirement = Util.GetTempleRequirement(this.m_type);
                                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), templeRequirement, Util.GetDisplayName(TagEnum.spell_factory)));
                                        return;
                                    }
                                    TagEnum upgradeCostKey = SpellMgr.instance.GetUpgradeCostKey(this.m_type);
                                    // Shortfall may be zero or negative when the stock already
                                    // covers the cost. Only the time part then adds to the price.
                                    int missingAmount = SpellMgr.instance.GetUpgradeCostAmount(this.m_type) - Main.GetInstance().pm.GetTotalStat(upgradeCostKey);
                                    int resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, upgradeCostKey);
                                    int timeGems = BuyoutCalculator.ConvertTimeToGems(SpellMgr.instance.GetUpgradeTime(this.m_type), false);
                                    int totalGems = resourceGems + timeGems;
                                    // Storage is checked before the confirmation, so the confirm
                                    // step never offers a purchase the stores cannot hold.
                                    if (!this.StorageCheck(missingAmount, upgradeCostKey))
                                    {
                                        return;
                                    }
                                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                                    string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                                    WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantSpellUpgrade));
                                }
                            }
                            else
                            {
                                // Same level and unlock condition as the timed troop path. At the
                                // maximum level of an unlocked troop, nothing happens.
                                if (!TroopConfig.UnitAtMaxLevel(this.m_type) || !Main.GetInstance().pm.IsTroopUnlocked(this.m_type))
                                {
                                    TagEnum researchCostType = TroopConfig.GetResearchCostType(this.m_type);
                                    int missingAmount = TroopConfig.GetResearchCostAmount(this.m_type) - Main.GetInstance().pm.GetTotalStat(researchCostType);
                                    int resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, researchCostType);
                                    int timeGems = BuyoutCalculator.ConvertTimeToGems(TroopConfig.GetResearchTime(this.m_type), false);
                                    int totalGems = resourceGems + timeGems;
                                    if (!this.StorageCheck(missingAmount, researchCostType))
                                    {
                                        return;
                                    }
                                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                                    string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                                    WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantTroopUpgrade));
                                }
                            }
                        }
                        else if (this.ec.IsBlocked())
                        {
                            // A blocked expansion cannot be bought instantly either.
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_expansion_blocked"));
                        }
                        else
                        {
                            TagEnum rampingCostType = this.ec.GetRampingCostType();
                            int missingAmount = this.ec.GetRampingCostAmount() - this.ec.pm.GetTotalStat(rampingCostType);
                            int resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, rampingCostType);
                            // Expansion clearing prices the job time at index 1 of GetJobTimeTotal
                            // and passes the FreeUnderFive flag, unlike the wonder paths, which
                            // pass false.
                            int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(1), this.ec.FreeUnderFive());
                            int totalGems = resourceGems + timeGems;
                            if (!this.StorageCheck(missingAmount, rampingCostType))
                            {
                                return;
                            }
                            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                            string message = string.Empty;
                            if (totalGems < 1)
                            {
                                message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body_free");
                            }
                            else
                            {
                                message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                            }
                            WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantExpansionClear));
                        }
                    }
                    else if (this.ec.CanUpgradeSelection() || (!this.m_expandSelection && !this.ec.AtMaxUpgrades() && !this.ec.IsResearching()))
                    {
                        // The group condition mirrors the timed path. A single building also needs
                        // to be below maximum upgrades and not researching, because the fallback
                        // messages below cover those cases.
                        int missingAmount;
                        TagEnum upgradeCostType = this.ec.GetUpgradeType();
                        if (this.m_expandSelection)
                        {
                            // For a group, the per-building amount is multiplied by the selection
                            // size. For example, 2000 × 3 = 6000 needed with 4500 held gives a
                            // 1500 shortfall.
                            missingAmount = this.ec.GetUpgradeAmount() * this.m_selection.Count - Main.GetInstance().pm.GetTotalStat(upgradeCostType);
                        }
                        else
                        {
                            missingAmount = this.ec.GetUpgradeAmount() - Main.GetInstance().pm.GetTotalStat(upgradeCostType);
                        }
                        if (!this.StorageCheck(missingAmount, upgradeCostType))
                        {
                            return;
                        }
                        int resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, upgradeCostType);
                        // For a wonder-tagged building whose upgrade is priced in gems, the
                        // resource part of the price is the full upgrade amount.
                        if (this.ec.GetTagComponent().HasTag(TagEnum.wonder) && this.ec.GetUpgradeType() == TagEnum.GEMS)
                        {
                            resourceGems = this.ec.GetUpgradeAmount();
                        }
                        // The time part of the price uses the building's job time at index 0 and
                        // honours FreeUnderFive.
                        int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), this.ec.FreeUnderFive());
                        int totalGems = resourceGems + timeGems;
                        string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
                        string message = string.Empty;
                        if (totalGems < 1)
                        {
                            message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body_free");
                        }
                        else
                        {
                            message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalGems), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                        }
                        WinMgr.GetInstance().ShowYesNoPopup(title, message, false, 0f, new Action(this.StartInstantBuildingUpgrade));
                    }
                    else if (this.ec.AtMaxUpgrades())
                    {
                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_advance_age"));
                    }
                    else if (this.ec.IsResearching())
                    {
                        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_finish_researching"), this.ec.GetDisplayName()));
                    }
                    break;
            }
        }));
    }

	/// <summary>
	/// Undoes OnEnable: the window is removed from the opened-window list and camera panning is
	/// unlocked.
	/// </summary>
	private void OnDisable()
	{
        WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
        Util.UnlockCameraPan();
    }

	/// <summary>
	/// The window is recorded as open and the camera is locked so panning does not move the map
	/// behind it.
	/// </summary>
	private void OnEnable()
	{
        this.UnitScrollView.ResetPosition();
        WinMgr.GetInstance().AddOpenedWindow(base.gameObject);
        Util.LockCameraPan();
    }

	/// <summary>
	/// Gate checked first by both click handlers. It returns false, so no press is intercepted.
	/// </summary>
	public bool ShowReDepressWin()
	{
        return false;
    }

	/// <summary>
	/// Prepares an expansion clear. It shows the screenshot instead of the sprite preview and
	/// leaves costs to UpdateUI.
	/// </summary>
	public void SetExpansion(EntityController target)
	{
        this.m_expandSelection = false;
        this.m_upgradeType = TagEnum.expansion;
        this.ec = target;
        this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_sure_clear"), this.ec.GetDisplayName());
        // The only bar added is the XP the next level grants, coloured with the upgrade colour and
        // without a change value.
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(this.ec.GetNextLevelAmount(TagEnum.XP)),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        // Bars from the previous target are removed before the new ones are added.
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData current in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(current);
        }
        // With the screenshot active and the unlock list hidden in the expansion case, UpdateUI
        // ends up with both top stat panels off.
        this.screenShot.gameObject.SetActive(true);
        this.spritePreview.gameObject.SetActive(false);
        this.unitStatTopPanel.gameObject.SetActive(false);
        this.statTopPanel.gameObject.SetActive(false);
        this.statTopLargePanel.gameObject.SetActive(false);
        this.screenShotLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("clear_expansion");
        this.UpdateUI(false);
    }

	/// <summary>
	/// Prepares a single building upgrade. The title depends on the building kind.
	/// </summary>
	public void SetGameObject(EntityController target)
	{
        this.m_expandSelection = false;
        this.m_upgradeType = TagEnum.building;
        this.ec = target;
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        int nextLevel = this.ec.GetLevel() + 1;
        string title;
        // Picks the title: a town hall announces the next age (level + 1), an alliance gate below
        // level 1 gets its own wording, and anything else shows the next level number.
        if (this.ec.GetTagComponent().HasTag(TagEnum.town_hall))
        {
            title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_sure_advance_age"), Age.GetAgeName(nextLevel));
        }
        else if (this.ec.GetTagComponent().HasTag(TagEnum.alliance_gate) && this.ec.GetLevel() < 1)
        {
            title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_sure_alliance_gate"), this.ec.GetDisplayName());
        }
        else
        {
            title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_sure_level"), nextLevel);
        }
        this.titleLabel.text = title;
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(this.ec.GetNextLevelAmount(TagEnum.XP)),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData current in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(current);
        }
        // A non-empty tk sprite name uses the tk sprite path, scaled by 1.2 and moved to z −100;
        // otherwise the sprite is looked up by the entity id and made pixel perfect at 120%.
        UIImageConfig imageConfig = UIImageConfig.Get(this.ec.name);
        if (!string.IsNullOrEmpty(imageConfig.tkSpriteName))
        {
            this.iconSprite.UsesTK = true;
            string spriteName = imageConfig.tkSpriteName;
            SpriteConversionMgr.GetUISprite(spriteName, this.iconSprite);
            this.iconSprite.ScaleVertsToTransform(1.2f);
            this.iconSprite.SetUIZPosition(-100f);
        }
        else
        {
            this.iconSprite.UsesTK = false;
            this.iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(this.ec.entityId), false);
            WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.2f);
        }
        // Buildings show neither the bottom stat area nor the description body.
        this.statBottomPanel.SetActive(false);
        this.troopBodyLabel.gameObject.SetActive(false);
        this.UpdateUI(false);
    }

	/// <summary>
	/// Prepares a group upgrade of several buildings. Only entities at the lowest level in the
	/// selection are counted in the title.
	/// </summary>
	public void SetGameObjects(ICollection<EntityController> ecs, EntityController target)
	{
        this.m_upgradeType = TagEnum.building;
        this.m_expandSelection = true;
        this.m_selection = ecs;
        this.ec = target;
        // Next level is one above the lowest level present, so a selection at levels 3 and 4 shows
        // level 4.
        int nextLevel = this.ec.GetLowestLevelInSelection() + 1;
        string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_upgrade_number_level"), this.ec.GetLowestEntitiesInSelection().Count, this.ec.GetDisplayNamePlural(), nextLevel);
        this.titleLabel.text = title;
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(this.ec.GetNextLevelAmount(TagEnum.XP)),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData current in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(current);
        }
        UIImageConfig imageConfig = UIImageConfig.Get(this.ec.name);
        if (!string.IsNullOrEmpty(imageConfig.tkSpriteName))
        {
            this.iconSprite.UsesTK = true;
            string spriteName = imageConfig.tkSpriteName;
            SpriteConversionMgr.GetUISprite(spriteName, this.iconSprite);
            this.iconSprite.ScaleVertsToTransform(1.2f);
            this.iconSprite.SetUIZPosition(-100f);
        }
        else
        {
            this.iconSprite.UsesTK = false;
            this.iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(this.ec.entityId), false);
            WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.2f);
        }
        this.statBottomPanel.SetActive(false);
        this.troopBodyLabel.gameObject.SetActive(false);
        this.UpdateUI(false);
    }

	/// <summary>
	/// Prepares a recipe upgrade at a trade building. The trade building also becomes ec so the
	/// shared code has an entity to read.
	/// </summary>
	public void SetRecipe(string recipeName, EntityController trade)
	{
        // Recipe matches no case in UpdateUI's switch, so the cost, time and gem values stay empty
        // or zero there.
        this.m_upgradeType = TagEnum.recipe;
        this.m_recipe = recipeName;
        this.m_trade = trade;
        this.ec = trade;
        string recipeDisplayName = this.m_trade.GetRecipeDisplayName(this.m_recipe);
        this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_upgrade"), recipeDisplayName);
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        this.statBottomPanel.SetActive(false);
        this.troopBodyLabel.gameObject.SetActive(false);
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(this.ec.GetNextLevelAmount(TagEnum.XP)),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData current in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(current);
        }
        this.UpdateUI(false);
    }

	/// <summary>
	/// Prepares a spell upgrade. With displayOnly set, the title uses the in-progress wording and
	/// UpdateUI hides both action buttons.
	/// </summary>
	public void SetSpell(TagEnum spellType, EntityController target, bool displayOnly = false)
	{
        this.m_upgradeType = TagEnum.spell;
        this.m_type = spellType;
        this.ec = target;
        int spellLevel = SpellMgr.instance.GetSpellLevel(this.m_type);
        int nextLevel = spellLevel + 1;
        // The in-progress title key is used when displayOnly is true.
        string titleKey = (!displayOnly) ? "upgrade_sure_level" : "upgrade_upgrading_sure_level";
        this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(titleKey), nextLevel);
        this.iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(spellType), false);
        WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 2f);
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        this.troopBodyLabel.text = SpellConfig.Get(this.m_type).GetDescription();
        // Effects of the current level and of the next level are compared by effect type to build
        // the change values.
        List<SpellEffectConfig> currentEffects = SpellConfig.Get(this.m_type).GetSpellLevel(spellLevel).effects;
        List<SpellEffectConfig> nextEffects = SpellConfig.Get(this.m_type).GetSpellLevel(nextLevel).effects;
        string durationChange = string.Empty;
        string amountChange = string.Empty;
        string amountText = string.Empty;
        string summonChange = string.Empty;
        string damageBonusText = string.Empty;
        string damageBonusChange = string.Empty;
        string summonText = string.Empty;
        string attackSpeedChange = string.Empty;
        string convertText = string.Empty;
        string convertChange = string.Empty;
        byte damageBonusNegative = 0;
        byte attackSpeedNegative = 0;
        string attackSpeedText = string.Empty;
        string durationText = string.Empty;
        string amountDurationText = string.Empty;
        string amountDurationChange = string.Empty;
        string speedBonusText = string.Empty;
        string speedBonusChange = string.Empty;
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(SpellConfig.Get(this.m_type).GetSpellLevel(nextLevel).xp),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        // For each next-level effect, every display value is computed against the current effect
        // of the same type. The effect kind then decides which values become bars. Without a
        // matching current effect, the values keep what an earlier effect set, or stay empty.
        foreach (SpellEffectConfig nextEffect in nextEffects)
        {
            foreach (SpellEffectConfig currentEffect in currentEffects)
            {
                if (nextEffect.type == currentEffect.type)
                {
                    // Amounts are scaled by the tactic damage tech percentage. With amount 100 →
                    // 130 and a 20% tech, the bar shows 120 and the change is 156 − 120 = 36.
                    float oldAmount = currentEffect.amount * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE)) / 100f);
                    float newAmount = nextEffect.amount * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE)) / 100f);
                    float delta = newAmount - oldAmount;
                    // The base amount and the change are both shown scaled.
                    amountText = NumericFormatter.ToDelimitedString(oldAmount);
                    // A change below 1 is hidden, so both small gains and losses show no change.
                    amountChange = ((delta < 1f) ? string.Empty : NumericFormatter.ToDelimitedString(delta));
                    // Summon counts use the raw, unscaled amounts.
                    delta = nextEffect.amount - currentEffect.amount;
                    summonText = NumericFormatter.ToDelimitedString(currentEffect.amount);
                    summonChange = ((delta < 1f) ? string.Empty : NumericFormatter.ToDelimitedString(delta));
                    // The convert figure adds the flat convert bonus and the tactic convert tech
                    // to the base amount. Those bonuses are the same at both levels, so only the
                    // level step remains in the change.
                    float convertAmount = currentEffect.amount + Main.GetInstance().pm.GetTotalStat(TagEnum.CONVERT_BONUS) + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_CONVERTS);
                    // The flat bonuses are the same at both levels, so the change is the level step.
                    delta = nextEffect.amount - currentEffect.amount;
                    convertText = NumericFormatter.ToDelimitedString(convertAmount);
                    convertChange = ((delta < 1f) ? string.Empty : NumericFormatter.ToDelimitedString(delta));
                    // For effects whose amount is a time, such as invulnerable or lockdown, the
                    // amount is scaled by the tactic duration tech and shown as a time string.
                    float oldDuration = currentEffect.amount * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
                    float newDuration = nextEffect.amount * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
                    delta = newDuration - oldDuration;
                    amountDurationText = UIMarkup.GetTimeString(oldDuration);
                    amountDurationChange = ((delta < 1f) ? string.Empty : UIMarkup.GetTimeString(delta));
                    // Damage bonuses are fractions shown as percentages. A drop from 0.25 to 0.20
                    // gives −5, which is displayed as "5%" with damageBonusNegative set to 1.
                    delta = (nextEffect.damageBonus - currentEffect.damageBonus) * 100f;
                    damageBonusText = NumericFormatter.ToDelimitedString(currentEffect.damageBonus * 100f);
                    damageBonusChange = ((Mathf.Abs(delta) < 1f) ? string.Empty : (NumericFormatter.ToDelimitedString(Mathf.Abs(delta)) + "%"));
                    if (delta < 0f)
                    {
                        damageBonusNegative = 1;
                    }
                    else
                    {
                        damageBonusNegative = 0;
                    }
                    // Speed bonus changes are shown only when they rise by at least 1 point; no
                    // sign flag is kept for them.
                    delta = (nextEffect.speedBonus - currentEffect.speedBonus) * 100f;
                    speedBonusText = NumericFormatter.ToDelimitedString(currentEffect.speedBonus * 100f);
                    speedBonusChange = ((delta < 1f) ? string.Empty : NumericFormatter.ToDelimitedString(delta));
                    // Attack speed changes keep their sign in a separate flag, like the damage
                    // bonus, and only the absolute value is shown.
                    delta = (nextEffect.attackSpeedBonus - currentEffect.attackSpeedBonus) * 100f;
                    attackSpeedText = NumericFormatter.ToDelimitedString(currentEffect.attackSpeedBonus * 100f);
                    attackSpeedChange = ((Mathf.Abs(delta) < 1f) ? string.Empty : (NumericFormatter.ToDelimitedString(Mathf.Abs(delta)) + "%"));
                    if (delta < 0f)
                    {
                        attackSpeedNegative = 1;
                    }
                    else
                    {
                        attackSpeedNegative = 0;
                    }
                    // This duration value scales the separate duration field; it is used only by
                    // the heal-marker bars.
                    oldDuration = currentEffect.duration * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
                    newDuration = nextEffect.duration * ((100f + Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_TACTIC_DURATION)) / 100f);
                    delta = newDuration - oldDuration;
                    durationText = UIMarkup.GetTimeString(oldDuration);
                    durationChange = ((delta < 1f) ? string.Empty : UIMarkup.GetTimeString(delta));
                }
            }
            // An effect with a null type adds no bar.
            string type = nextEffect.type;
            if (type != null)
            {
                // The map is built once. The capacity of 11 matches the 11 keys added.
                if (UpgradeWinController.spellEffectTypeMap == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                    dictionary.Add("damage", 0);
                    dictionary.Add("heal", 1);
                    dictionary.Add("summon", 2);
                    dictionary.Add("invulnerable", 3);
                    dictionary.Add("empower", 3);
                    dictionary.Add("lockdown", 3);
                    dictionary.Add("halt_defender_production", 3);
                    dictionary.Add("protection", 4);
                    dictionary.Add("speed_boost", 5);
                    dictionary.Add("convert", 6);
                    dictionary.Add("spell_marker", 7);
                    UpgradeWinController.spellEffectTypeMap = dictionary;
                }
                int effectIndex;
                // Unknown effect types are skipped and add no bar.
                if (UpgradeWinController.spellEffectTypeMap.TryGetValue(type, out effectIndex))
                {
                    switch (effectIndex)
                    {
                        case 0:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage"),
                                title = amountText,
                                changedAmount = amountChange,
                                spriteId = "icon_action_damage"
                            });
                            break;
                        }
                        case 1:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_heals"),
                                title = amountText,
                                changedAmount = amountChange,
                                spriteId = "icon_action_heals"
                            });
                            break;
                        }
                        case 2:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_summons"),
                                title = summonText + " " + Tag.GetTagDescription(nextEffect.troopType),
                                changedAmount = summonChange,
                                spriteId = "icon_action_summons"
                            });
                            break;
                        }
                        // Invulnerable, empower, lockdown and halt-defender-production all map to
                        // case 3 and show one duration bar.
                        case 3:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration"),
                                title = amountDurationText,
                                changedAmount = amountDurationChange,
                                spriteId = "icon_action_duration"
                            });
                            break;
                        }
                        case 4:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_protection"),
                                title = damageBonusText + "%",
                                changedAmount = damageBonusChange,
                                spriteId = "icon_action_protection"
                            });
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration"),
                                title = amountDurationText,
                                changedAmount = amountDurationChange,
                                spriteId = "icon_action_duration"
                            });
                            break;
                        }
                        case 5:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration"),
                                title = amountDurationText,
                                changedAmount = amountDurationChange,
                                spriteId = "icon_action_duration"
                            });
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_boost"),
                                title = speedBonusText,
                                changedAmount = speedBonusChange,
                                spriteId = "icon_action_boost"
                            });
                            break;
                        }
                        // Convert shows three bars: the converted amount, then the attack speed
                        // and damage-taken percentages, each with its negative-change flag.
                        case 6:
                        {
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_convert"),
                                title = convertText,
                                changedAmount = convertChange,
                                spriteId = "icon_action_summons"
                            });
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_protection"),
                                title = attackSpeedText + "%",
                                changedAmount = attackSpeedChange,
                                negativeChange = attackSpeedNegative,
                                spriteId = "icon_action_damage"
                            });
                            list.Add(new InfoBarData
                            {
                                max = 1f,
                                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_takes_damage"),
                                title = damageBonusText + "%",
                                changedAmount = damageBonusChange,
                                negativeChange = damageBonusNegative,
                                spriteId = "icon_action_damage"
                            });
                            break;
                        }
                        // Spell markers add bars only for heal markers; any other marker type adds
                        // nothing.
                        case 7:
                        {
                            if (nextEffect.markerType == TagEnum.heal)
                            {
                                list.Add(new InfoBarData
                                {
                                    max = 1f,
                                    subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_heals"),
                                    title = amountText + "%",
                                    changedAmount = amountChange,
                                    spriteId = "icon_action_heals"
                                });
                                list.Add(new InfoBarData
                                {
                                    max = 1f,
                                    subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration"),
                                    title = durationText,
                                    changedAmount = durationChange,
                                    spriteId = "icon_action_duration"
                                });
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Spell bars go into the tactic grid, but they are cloned from the duo bar template.
        Util.DestroyChildren(this.tacticInfoBarGrid.gameObject, false);
        foreach (InfoBarData barData in list)
        {
            NGUITools.AddChild(this.tacticInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
        }
        // The grids lay themselves out again on their next update because repositionNow is set.
        this.tacticInfoBarGrid.repositionNow = true;
        this.troopBodyLabel.gameObject.SetActive(true);
        this.buttonGrid.repositionNow = true;
        this.UpdateUI(displayOnly);
    }

	/// <summary>
	/// Prepares a technology study node without calling UpdateUI, so every panel is set here. The
	/// flag argument, when false, marks the node as locked and hides both buttons.
	/// </summary>
	public void SetFortifyNode(EquipmentSystem.TechnologyConfig tech, bool flag = true)
	{
        this.m_tech = tech;
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        this.statTopLargePanel.gameObject.SetActive(false);
        this.tacticStatTopPanel.SetActive(false);
        this.m_materialsTopPanel.SetActive(false);
        this.m_materialsStaticPanel.SetActive(false);
        this.troopBodyLabel.gameObject.SetActive(false);
        this.statTopPanel.gameObject.SetActive(false);
        this.upgradesWin.SetActive(true);
        this.upgradesBg.SetActive(true);
        this.m_materialsStaticPanel.SetActive(false);
        this.unitStatTopPanel.gameObject.SetActive(false);
        this.m_upgradeType = TagEnum.technology;
        this.m_technologyPanel.SetActive(true);
        this.iconBgSprite.gameObject.SetActive(true);
        this.iconBgSprite.SetUISpriteNameUsingXmlId(tech.bgIcon, false);
        this.iconSprite.SetUISpriteNameUsingXmlId(tech.icon, false);
        this.iconSprite.SetOriginalSize();
        WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 2f);
        string timeString = UIMarkup.GetTimeString(tech.time);
        // Only the first resource is priced. The cost text gets the error colour when the player
        // holds less than that count.
        string costText = NumericFormatter.ToDelimitedString(tech.resourceCounts[0]) + UIMarkup.GetResourceTextIcon(tech.resouceKeys[0]);
        this.upgradeLabel.text = costText;
        if (tech.resourceCounts[0] > Main.GetInstance().pm.GetTotalStat(tech.resouceKeys[0]))
        {
            this.upgradeLabel.text = UIMarkup.errorColor + this.upgradeLabel.text;
        }
        this.titleLabel.text = tech.GetName();
        this.upgradeTimeLabel.text = "[time]" + timeString;
        // While the guided tutorial runs the price is 0, and the label shows the free text instead
        // of a gem amount.
        int gemCount = (!RailsMgr.Instance.IsGuiding()) ? this.m_tech.GemCount() : 0;
        string freeText = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
        string gemText = NumericFormatter.ToDelimitedString(gemCount) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
        this.instantLabel.text = ((gemCount != 0) ? gemText : freeText);
        this.instantTimeLabel.text = "[time]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_instant_label");
        int age = Main.GetInstance().pm.GetAge();
        // Three gates must all pass: the player's age reaches the tech's minimum, the armory level
        // reaches buildLevel, and IsCanResarch allows it.
        bool ageReached = this.m_tech.MinAge() <= age;
        bool armoryLevelReached = this.m_tech.buildLevel <= Main.GetInstance().tagQuery.GetOne(TagEnum.armory).GetLevel();
        bool canResearch = EquipmentSystem.TechnologyConfig.IsCanResarch(this.m_tech);
        // The requirement label appears when the state is anything other than the enum's default
        // value, when the flag is false, or when any gate fails.
        this.reqLabel.gameObject.SetActive(tech.currentState != default(EquipmentSystem.StatusType) || !flag || !armoryLevelReached || !ageReached || !canResearch);
        // The messages are chained so the last assignment that applies wins: cannot research beats
        // age, age beats armory level, armory level beats the lock flag, and the lock flag beats
        // the state text, which reads already done for Reach and studying for anything else.
        string stateText = tech.currentState != EquipmentSystem.StatusType.Reach ? string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("teching"), this.m_tech.GetName()) : string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("already_sucess"), this.m_tech.GetName());
        string lockedText = !flag ? string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_unlocked"), this.m_tech.GetName()) : stateText;
        string levelText = !armoryLevelReached ? string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_limit_blacksmithLevel"), this.m_tech.buildLevel) : lockedText;
        this.reqLabel.text = ((!ageReached) ? string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(this.m_tech.MinAge())) : levelText);
        this.reqLabel.text = ((!canResearch) ? Main.GetInstance().miscMessagesMgr.GetWithLoc("please_unlock_before_technology") : this.reqLabel.text);
        // Both buttons require that the tech is not reached, is not studying now, is unlocked, and
        // passes every gate.
        this.instantButton.SetActive(tech.currentState != EquipmentSystem.StatusType.Reach && !EquipmentSystem.TechnologyConfig.TechnologyIsStudying(this.m_tech.tag) && flag && armoryLevelReached && ageReached && canResearch);
        this.upgradeButton.SetActive(tech.currentState != EquipmentSystem.StatusType.Reach && !EquipmentSystem.TechnologyConfig.TechnologyIsStudying(this.m_tech.tag) && flag && armoryLevelReached && ageReached && canResearch);
        this.buttonGrid.repositionNow = true;
        this.technology_strengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_message");
        this.technology_strengthDesc.text = tech.GetDescription();
        this.technology_weaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_describe");
        this.technology_weaknessDesc.text = tech.GetStoryText();
        // Slots of the previous target are cleared before this technology's equipment is listed.
        Util.DestroyChildren(this.upgradesGrid.gameObject, true);
        List<EquipmentSystem.TechnologyEquipment>.Enumerator enumerator = this.m_tech.techEquipments.GetEnumerator();
        // Cell width is widened by 200 only for this layout. ResertPosition takes the 200 away
        // again, so each call here needs a matching run of ResertPosition or the width keeps
        // growing.
        this.upgradesGrid.cellWidth += 200f;
        while (enumerator.MoveNext())
        {
            TagEnum tag = enumerator.Current.tag;
            // Each tech equipment entry becomes a slot whose name and icon come from the
            // equipment's stage (step).
            EquipmentSystem.EquipmentConfig singleEquipment = EquipmentSystem.EquipmentConfig.GetSingleEquipment(tag);
            GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
            NGUITools.SetActive(slot, true);
            string equipmentName = singleEquipment.equipmentDesData.GetName(enumerator.Current.step);
            slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(singleEquipment.equipmentDesData.GetIcon(enumerator.Current.step), false);
            WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
            slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = equipmentName;
            string newEquipmentText = Main.GetInstance().miscMessagesMgr.GetWithLoc("new_equipment");
            string newUpdateText = Main.GetInstance().miscMessagesMgr.GetWithLoc("new_update");
            slot.transform.Find("new").gameObject.SetActive(true);
            // Step 1 is labelled as new equipment, and any later step as an update.
            slot.transform.Find("new").GetComponent<UILabel>().text = ((enumerator.Current.step != 1) ? newUpdateText : newEquipmentText);
            // Preview equipment starts at the evolution's minimum level and unequipped so the
            // slot's info view has a concrete item to show.
            Equipment equipment = new Equipment(singleEquipment);
            equipment.level = singleEquipment.GetEvolution(enumerator.Current.step).minLevel;
            equipment.state = State.unequipped;
            slot.GetComponent<InfoWinTroopController>().InitEquipment(equipment);
        }
        this.CheckButtonState();
        // Invoke with a zero delay runs ResertPosition on a later update, after the slots created
        // here exist. The method is found by its name string, so renaming it breaks the call
        // without a compile error.
        base.Invoke("ResertPosition", 0f);
    }

	/// <summary>
	/// Lays out the technology slots, scrolls the list back to the start and undoes the temporary
	/// cell widening.
	/// </summary>
	private void ResertPosition()
	{
        this.upgradesGrid.Reposition();
        this.upgradesWin.GetComponent<UIScrollView>().ResetPosition();
        this.upgradesGrid.cellWidth -= 200f;
    }

	/// <summary>
	/// Prepares a forge preview without UpdateUI. The callback is kept for the timed forge action,
	/// and whether it is null decides if the material costs are listed.
	/// </summary>
	public void SetEquipmentMakeNode(EquipmentSystem.EquipmentConfig cf, Action callBack)
	{
        this.m_forgeCallBack = callBack;
        this.m_config = cf;
        EquipmentSystem.ForgeDesData forgeDesData = cf.forgeDesData;
        this.screenShot.gameObject.SetActive(false);
        this.troopBodyLabel.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        this.statTopPanel.gameObject.SetActive(false);
        this.statTopLargePanel.gameObject.SetActive(false);
        this.tacticStatTopPanel.SetActive(false);
        this.unitStatTopPanel.gameObject.SetActive(false);
        this.m_materialsStaticPanel.SetActive(true);
        this.m_materialsTopPanel.SetActive(true);
        this.m_technologyPanel.SetActive(false);
        this.iconSprite.SetUISpriteNameUsingXmlId(forgeDesData.GetIcon(), false);
        this.titleLabel.text = forgeDesData.GetName();
        this.m_upgradeType = TagEnum.forge;
        this.upgradesWin.SetActive(false);
        this.upgradesBg.SetActive(false);
        string timeString = UIMarkup.GetTimeString(forgeDesData.time);
        this.upgradeTimeLabel.text = "[time]" + timeString;
        this.upgradeLabel.text = forgeDesData.GetButtonString();
        string gemText = this.m_config.forgeDesData.gemAmount + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
        this.instantLabel.text = gemText;
        this.instantTimeLabel.text = "[time]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_instant_label");
        // Any equipment being studied blocks forging. The requirement text then names the item in
        // progress; otherwise it names the technology that unlocks this recipe.
        bool isStudying = EquipmentSystem.EquipmentConfig.EquipmentIsStudying();
        EquipmentSystem.EquipmentConfig studyingEquipment = EquipmentSystem.EquipmentConfig.GetStudyingEquipmen();
        EquipmentSystem.TechnologyConfig technology = EquipmentSystem.TechnologyConfig.GetSingleForifyData(forgeDesData.technologyId);
        // The requirement label appears when the recipe is locked or something is being studied,
        // and both buttons are hidden in either case.
        this.reqLabel.gameObject.SetActive(forgeDesData.isLock || isStudying);
        string unlockText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_unlock"), technology.GetName());
        this.reqLabel.text = ((!isStudying) ? unlockText : string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("teching"), studyingEquipment.forgeDesData.GetName()));
        this.instantButton.SetActive(!forgeDesData.isLock && !isStudying);
        this.upgradeButton.SetActive(!forgeDesData.isLock && !isStudying);
        this.buttonGrid.repositionNow = true;
        this.materials_strengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
        this.materials_strengthDesc.text = forgeDesData.GetStory();
        List<InfoBarData> list = new List<InfoBarData>();
        // Stat bars come from the equipment data types at index 0. Each bar shows the base value,
        // with the maximum additions as the change.
        foreach (TagEnum statType in cf.GetEquipmentDataType(0))
        {
            int statIndex = 0;
            // The first call in this process also creates a pool of 4 material items, together
            // with the stat map.
            if (UpgradeWinController.equipmentStatMap == null)
            {
                UIPoolMgr.InitPoor(this.m_materialsItem, 4, false);
                Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                dictionary.Add("equipment_damage", 0);
                dictionary.Add("equipment_hitpoints", 1);
                dictionary.Add("equipment_attack_speed", 2);
                UpgradeWinController.equipmentStatMap = dictionary;
            }
            // Stat tags are matched by their enum name; types that are not in the map add no bar.
            if (UpgradeWinController.equipmentStatMap.TryGetValue(statType.ToString(), out statIndex))
            {
                switch (statIndex)
                {
                    case 0:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage"),
                            title = this.m_config.BaseValues(TagEnum.equipment_damage).ToString(),
                            changedAmount = this.m_config.AdditionsMaxValues(TagEnum.equipment_damage).ToString(),
                            spriteId = "icon_action_damage"
                        };
                        list.Add(item);
                        break;
                    }
                    case 1:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_heals"),
                            title = this.m_config.BaseValues(TagEnum.equipment_hitpoints).ToString(),
                            changedAmount = this.m_config.AdditionsMaxValues(TagEnum.equipment_hitpoints).ToString(),
                            spriteId = "icon_action_heals"
                        };
                        list.Add(item);
                        break;
                    }
                    case 2:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_summons"),
                            title = this.m_config.BaseValues(TagEnum.equipment_attack_speed).ToString(),
                            changedAmount = this.m_config.AdditionsMaxValues(TagEnum.equipment_attack_speed).ToString(),
                            spriteId = "icon_action_summons"
                        };
                        list.Add(item);
                        break;
                    }
                }
            }
        }
        // The static material bar is hidden; the material entries themselves come from the pool
        // below.
        NGUITools.SetActive(this.m_materialsBar, false);
        Util.DestroyChildren(this.m_materialsTopGrid.gameObject, false);
        foreach (InfoBarData barData in list)
        {
            NGUITools.AddChild(this.m_materialsTopGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
        }
        this.m_materialsTopGrid.repositionNow = true;
        // The pooled template stays hidden; each pooled clone is shown after it is filled.
        NGUITools.SetActive(this.m_materialsItem, false);
        this.m_materialsLab.text = forgeDesData.GetDescription();
        // The material column is shown only when a callback was passed.
        this.m_materialsColumn.SetActive(callBack != null);
        // Entries from the previous preview go back to the pool before the new list is built.
        UIPoolMgr.DestroyChildren(this.m_materialsGrid.gameObject, this.m_materialsItem);
        foreach (EquipmentSystem.ForgeItem forgeItem in forgeDesData.m_forgeItemList)
        {
            GameObject materialItem = UIPoolMgr.InstantiateObject(this.m_materialsGrid.transform, this.m_materialsItem);
            // The needed amount is coloured red when the bag does not hold that amount at the
            // required level.
            bool hasGoods = KnapsackAPI.Instance.IsExistBagGoods(forgeItem.type, forgeItem.tag, forgeItem.amount, forgeItem.level);
            string amountText = (!hasGoods) ? (UIMarkup.errorColor + forgeItem.amount.ToString()) : forgeItem.amount.ToString();
            materialItem.transform.FindChild("Label").GetComponent<UILabel>().text = amountText;
            string iconName = string.Empty;
            // Bag materials use their tag name as the icon; other items use the forge icon of the
            // equipment they name.
            if (forgeItem.type == TagEnum.bagMaterial)
            {
                iconName = forgeItem.tag.ToString();
            }
            else
            {
                iconName = EquipmentSystem.EquipmentConfig.GetSingleEquipment(forgeItem.tag).forgeDesData.GetIcon();
            }
            materialItem.transform.GetComponent<UISprite>().SetUISpriteNameUsingXmlId(iconName, false);
            materialItem.SetActive(true);
        }
        this.CheckButtonState();
        this.m_materialsGrid.repositionNow = true;
        // The scroll view reset is deferred in the same way as ResertPosition, so it happens after
        // the new entries exist.
        base.Invoke("ResertPositionForge", 0f);
    }

    /// <summary>
    /// Scrolls the material panel back to its start after a forge preview.
    /// </summary>
    private void ResertPositionForge()
    {
        this.m_materialsPanel.GetComponent<UIScrollView>().ResetPosition();
    }

	/// <summary>
	/// Prepares an equipment upgrade preview. There is no instant option, and the upgrade button is
	/// shown only below the maximum level and when a callback was passed.
	/// </summary>
	public void SetEquipmentUpgradeNode(Equipment equipment, Action callBack)
	{
        this.m_upgradeCallBack = callBack;
        this.m_equipment = equipment;
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        this.statTopPanel.gameObject.SetActive(false);
        this.statTopLargePanel.gameObject.SetActive(false);
        this.tacticStatTopPanel.SetActive(false);
        this.unitStatTopPanel.gameObject.SetActive(false);
        this.m_materialsStaticPanel.SetActive(true);
        this.m_materialsTopPanel.SetActive(true);
        this.troopBodyLabel.gameObject.SetActive(false);
        this.m_technologyPanel.SetActive(false);
        this.iconSprite.SetUISpriteNameUsingXmlId(this.m_equipment.IconName(), false);
        this.titleLabel.text = equipment.GetName();
        this.m_upgradeType = TagEnum.equipment;
        this.upgradesWin.SetActive(false);
        this.upgradesBg.SetActive(false);
        this.upgradeLabel.text = this.m_equipment.GetButtonString();
        this.upgradeTimeLabel.text = string.Empty;
        // "Already at maximum level" appears only for a maxed item that can be acted on, meaning a
        // callback was passed.
        this.reqLabel.gameObject.SetActive(this.m_equipment.IsMaxLevel() && callBack != null);
        this.reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("already_maxLevel");
        this.instantButton.SetActive(false);
        // A null callback gives a view-only preview: no upgrade button and no material cost list.
        this.upgradeButton.SetActive(!this.m_equipment.IsMaxLevel() && callBack != null);
        this.buttonGrid.repositionNow = true;
        this.materials_strengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
        this.materials_weaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_weakness_title");
        this.materials_favoriteTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_favorite_title");
        this.materials_strengthDesc.text = this.m_equipment.Story();
        this.materials_weaknessDesc.text = this.m_equipment.Description();
        this.materials_favoriteDesc.text = this.m_equipment.Description();
        List<InfoBarData> list = new List<InfoBarData>();
        foreach (TagEnum statType in this.m_equipment.GetDataType())
        {
            int statIndex = 0;
            if (UpgradeWinController.equipmentStatMap == null)
            {
                UIPoolMgr.InitPoor(this.m_materialsItem, 4, false);
                Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                dictionary.Add("equipment_damage", 0);
                dictionary.Add("equipment_hitpoints", 1);
                dictionary.Add("equipment_attack_speed", 2);
                UpgradeWinController.equipmentStatMap = dictionary;
            }
            if (UpgradeWinController.equipmentStatMap.TryGetValue(statType.ToString(), out statIndex))
            {
                switch (statIndex)
                {
                    case 0:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage"),
                            title = this.m_equipment.GetBaseAttack().ToString(),
                            changedAmount = this.m_equipment.GetAdditionsAttack().ToString(),
                            spriteId = "icon_action_damage"
                        };
                        list.Add(item);
                        break;
                    }
                    case 1:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_heals"),
                            title = this.m_equipment.GetBaseBlood().ToString(),
                            changedAmount = this.m_equipment.GetAdditionsBlood().ToString(),
                            spriteId = "icon_action_heals"
                        };
                        list.Add(item);
                        break;
                    }
                    case 2:
                    {
                        InfoBarData item = new InfoBarData
                        {
                            max = 1f,
                            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_summons"),
                            title = this.m_equipment.GetBaseMoveSpeed().ToString(),
                            changedAmount = this.m_equipment.GetAdditionsMoveSpeed().ToString(),
                            spriteId = "icon_action_summons"
                        };
                        list.Add(item);
                        break;
                    }
                }
            }
        }
        NGUITools.SetActive(this.m_materialsBar, false);
        Util.DestroyChildren(this.m_materialsTopGrid.gameObject, false);
        foreach (InfoBarData barData in list)
        {
            NGUITools.AddChild(this.m_materialsTopGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
        }
        this.m_materialsTopGrid.repositionNow = true;
        NGUITools.SetActive(this.m_materialsItem, false);
        this.m_materialsLab.text = this.m_equipment.Description();
        this.m_materialsColumn.SetActive(callBack != null);
        // Without a callback the method returns here, so the material list is not rebuilt and
        // CheckButtonState does not run.
        if (callBack == null)
        {
            return;
        }
        UIPoolMgr.DestroyChildren(this.m_materialsGrid.gameObject, this.m_materialsItem);
        for (int i = 0; i < this.m_equipment.GetCostItems().Count; i++)
        {
            EquipmentSystem.ForgeItem forgeItem = this.m_equipment.GetCostItems()[i];
            GameObject materialItem = UIPoolMgr.InstantiateObject(this.m_materialsGrid.transform, this.m_materialsItem);
            UILabel amountLabel = materialItem.transform.FindChild("Label").GetComponent<UILabel>();
            UISprite iconSprite = materialItem.transform.GetComponent<UISprite>();
            materialItem.SetActive(true);
            // Bag materials are checked at level 0 and coloured red when short. Other cost items
            // only get the icon of the technology they name, and their amount label is not
            // written.
            if (forgeItem.type == TagEnum.bagMaterial)
            {
                bool hasGoods = KnapsackAPI.Instance.IsExistBagGoods(TagEnum.bagMaterial, forgeItem.tag, forgeItem.amount, 0);
                string amountText = (!hasGoods) ? (UIMarkup.errorColor + forgeItem.amount.ToString()) : forgeItem.amount.ToString();
                amountLabel.text = amountText;
                iconSprite.SetUISpriteNameUsingXmlId(forgeItem.tag.ToString(), false);
            }
            else
            {
                EquipmentSystem.TechnologyConfig technology = EquipmentSystem.TechnologyConfig.GetSingleForifyData(forgeItem.tag);
                iconSprite.SetUISpriteNameUsingXmlId(technology.icon, false);
            }
        }
        this.CheckButtonState();
        this.m_materialsGrid.repositionNow = true;
    }

	/// <summary>
	/// Prepares a troop research or unlock preview. Stat bars compare the current level with the
	/// next one, and UpdateUI handles the costs.
	/// </summary>
	public void SetTroopNode(TagEnum type, EntityController armory, bool displayOnly = false)
	{
        this.m_upgradeType = TagEnum.troop;
        this.m_type = type;
        this.m_armory = armory;
        this.ec = armory;
        int troopLevel = Main.GetInstance().pm.GetTroopLevel(type);
        int nextLevel = troopLevel + 1;
        int maxLevel = TroopConfig.GetMaxLevel(type);
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        // A locked troop previews level 1, while troopLevel keeps the player model's value, so the
        // changes are measured from that level.
        if (!Main.GetInstance().pm.IsTroopUnlocked(type))
        {
            nextLevel = 1;
        }
        // Generals get their own title, a troop about to be unlocked (next level 1) gets the
        // unlock title, and other troops get the level upgrade title.
        if (TroopConfig.GetType(this.m_type) == TagEnum.general)
        {
            string titleKey = (!displayOnly) ? "upgrade_sure_level_two" : "upgrade_upgrading_sure_level_two";
            this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(titleKey), TroopConfig.GetDisplayName(type), nextLevel);
        }
        else if (nextLevel == 1)
        {
            string titleKey = (!displayOnly) ? "upgrade_unlock" : "upgrade_unlocking";
            this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(titleKey), TroopConfig.GetDisplayName(type));
        }
        else
        {
            string titleKey = (!displayOnly) ? "upgrade_upgrade_level" : "upgrade_upgrading_level";
            this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(titleKey), TroopConfig.GetDisplayName(type), TroopConfig.GetDisplayName(type, nextLevel));
        }
        // The icon shows the troop as it will look at the next level.
        string unitSpriteName = Util.GetUnitSpriteName(type, nextLevel, string.Empty);
        this.iconSprite.SetUISpriteNameUsingXmlId(unitSpriteName, false);
        WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.5f);
        List<InfoBarData> list = new List<InfoBarData>();
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = NumericFormatter.ToDelimitedString(TroopConfig.GetUpgradeXP(type, nextLevel, 0)),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        // The health bar is scaled against health at the maximum level, and a change appears only
        // when the next level adds health.
        float currentHealth = TroopConfig.GetMaxHealthWithBonuses(type, troopLevel, 0, null);
        list.Add(new InfoBarData
        {
            max = TroopConfig.GetMaxLevelMaxHealthWithBonuses(type, null),
            current = currentHealth,
            changedAmount = ((TroopConfig.GetMaxHealthWithBonuses(type, nextLevel, 0, null) - TroopConfig.GetMaxHealthWithBonuses(type, troopLevel, 0, null) <= 0f) ? string.Empty : NumericFormatter.ToDelimitedString(TroopConfig.GetMaxHealthWithBonuses(type, nextLevel, 0, null) - TroopConfig.GetMaxHealthWithBonuses(type, troopLevel, 0, null))),
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
            title = NumericFormatter.ToDelimitedString(currentHealth),
            spriteId = "icon_action_hitpoints"
        });
        // DPS is damage divided by attack speed, truncated to an integer. For example, 40 damage
        // at 0.8 gives 50; an attack speed of 0 or less leaves the DPS at 0.
        float currentDamage = TroopConfig.GetDamageWithBonuses(type, troopLevel, 0, null);
        float currentAttackSpeed = TroopConfig.GetAttackSpeed(type, troopLevel, 0, null);
        int currentDps = 0;
        if (currentAttackSpeed > 0f)
        {
            currentDps = (int)(currentDamage / currentAttackSpeed);
        }
        float nextDamage = TroopConfig.GetDamageWithBonuses(type, nextLevel, 0, null);
        float nextAttackSpeed = TroopConfig.GetAttackSpeed(type, nextLevel, 0, null);
        int nextDps = 0;
        if (nextAttackSpeed > 0f)
        {
            nextDps = (int)(nextDamage / nextAttackSpeed);
        }
        float maxLevelDamageWithBonuses = TroopConfig.GetMaxLevelDamageWithBonuses(type, null);
        float maxAttackSpeed = TroopConfig.GetAttackSpeed(type, maxLevel, 0, null);
        int maxDps = 0;
        if (maxAttackSpeed > 0f)
        {
            maxDps = (int)(maxLevelDamageWithBonuses / maxAttackSpeed);
        }
        // Commandos show raw damage instead of damage divided by attack speed, at all three
        // levels.
        if (type == TagEnum.commando)
        {
            currentDps = (int)currentDamage;
            nextDps = (int)nextDamage;
            maxDps = (int)maxLevelDamageWithBonuses;
        }
        // Only a positive DPS gain is shown. The supply wagon shows its value with the heal
        // wording and icon.
        int dpsChange = nextDps - currentDps;
        list.Add(new InfoBarData
        {
            current = currentDps,
            max = maxDps,
            changedAmount = ((dpsChange <= 0) ? string.Empty : NumericFormatter.ToDelimitedString(dpsChange)),
            subtitle = ((type != TagEnum.supplywagon) ? Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps") : Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps_heal")),
            title = currentDps.ToString(),
            spriteId = ((type != TagEnum.supplywagon) ? "icon_action_dps" : "icon_action_healing")
        });
        // Fighters and bombers also list their strafing or bombing runs at the next level, for the
        // player's nation.
        if (type == TagEnum.fighter)
        {
            list.Add(new InfoBarData
            {
                title = NumericFormatter.ToDelimitedString(TroopConfig.GetStrafingRuns(type, Main.GetInstance().GetCurrentPlayerModel().GetNation(), nextLevel, 0)),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_strafing_runs"),
                spriteId = "icon_action_dps"
            });
        }
        if (type == TagEnum.bomber)
        {
            list.Add(new InfoBarData
            {
                title = NumericFormatter.ToDelimitedString(TroopConfig.GetBombingRuns(type, Main.GetInstance().GetCurrentPlayerModel().GetNation(), nextLevel, 0)),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_bombing_runs"),
                spriteId = "icon_action_dps"
            });
        }
        // Generals have no training cost or training time bars.
        if (TroopConfig.GetType(type) != TagEnum.general)
        {
            float currentCost = TroopConfig.GetBuildCostAmount(type, troopLevel);
            list.Add(new InfoBarData
            {
                max = TroopConfig.GetBuildCostAmount(type, maxLevel),
                current = currentCost,
                changedAmount = ((TroopConfig.GetBuildCostAmount(type, nextLevel) - TroopConfig.GetBuildCostAmount(type, troopLevel) <= 0f) ? string.Empty : NumericFormatter.ToDelimitedString(TroopConfig.GetBuildCostAmount(type, nextLevel) - TroopConfig.GetBuildCostAmount(type, troopLevel))),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_training_cost"),
                title = NumericFormatter.ToDelimitedString(currentCost),
                spriteId = ((TroopConfig.GetBuildCostType(type, nextLevel) != TagEnum.OIL) ? "icon_action_food" : "icon_action_oil")
            });
        }
        // Only non-air troops get a range bar. A melee description replaces the number, and a
        // range change is shown only when it grows.
        if (!TroopConfig.IsAir(type))
        {
            float attackRadius = TroopConfig.GetAttackRadius(type, troopLevel, 0, null);
            string title;
            string changedAmount;
            if (TroopConfig.IsMeleeRangeDescription(type, nextLevel))
            {
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_melee");
                changedAmount = string.Empty;
            }
            else
            {
                float rangeChange = TroopConfig.GetAttackRadius(type, nextLevel, 0, null) - attackRadius;
                title = attackRadius.ToString();
                string rangeChangeText = string.Empty;
                if (rangeChange > 0f)
                {
                    rangeChangeText += rangeChange.ToString();
                }
                changedAmount = rangeChangeText;
            }
            list.Add(new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_range"),
                title = title,
                changedAmount = changedAmount,
                spriteId = "icon_action_range"
            });
        }
        // A housing bar appears only when the troop takes queue space at its current level; air
        // troops use the air housing wording.
        if (TroopConfig.GetQueueCost(type, troopLevel) > 0)
        {
            float currentQueueCost = TroopConfig.GetQueueCost(type, troopLevel);
            float queueChange = TroopConfig.GetQueueCost(type, nextLevel) - currentQueueCost;
            string changedAmount = string.Empty;
            if (queueChange > 0f)
            {
                changedAmount = NumericFormatter.ToDelimitedString(queueChange);
            }
            string subtitle;
            if (TroopConfig.IsAir(type))
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_air_housing_space");
            }
            else
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_housing_space");
            }
            string title = TroopConfig.GetQueueCost(type, troopLevel).ToString();
            list.Add(new InfoBarData
            {
                subtitle = subtitle,
                title = title,
                changedAmount = changedAmount,
                spriteId = "icon_action_housing_space"
            });
        }
        // Training time shows the current time, with any increase at the next level as the change.
        if (TroopConfig.GetType(type) != TagEnum.general)
        {
            double buildTimeChange = TroopConfig.GetBuildTime(type, nextLevel) - TroopConfig.GetBuildTime(type, troopLevel);
            string changedAmount = string.Empty;
            if (buildTimeChange > 0.0)
            {
                changedAmount += UIMarkup.GetTimeString(buildTimeChange);
            }
            list.Add(new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_train_time"),
                title = UIMarkup.GetTimeString(TroopConfig.GetBuildTime(type, troopLevel)),
                changedAmount = changedAmount,
                spriteId = "icon_action_train_time"
            });
        }
        // Troops use the bottom stat area, not either top panel.
        this.statTopPanel.SetActive(false);
        this.statTopLargePanel.SetActive(false);
        this.statBottomPanel.SetActive(true);
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData barData in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
        }
        this.duoInfoBarGrid.repositionNow = true;
        // The body text describes the troop at the level being previewed.
        this.troopBodyLabel.text = TroopConfig.GetDescription(type, nextLevel);
        this.troopBodyLabel.gameObject.SetActive(true);
        this.UpdateUI(displayOnly);
    }

	/// <summary>
	/// Prepares a wonder contribution stage. The XP bar uses the stage XP, not the next level
	/// amount.
	/// </summary>
	public void SetWonder(EntityController target)
	{
        this.m_expandSelection = false;
        this.m_upgradeType = TagEnum.wonder;
        this.ec = target;
        this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_sure_wonder"), this.ec.GetDisplayName());
        this.troopBodyLabel.text = this.ec.GetDescription();
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        List<InfoBarData> list = new List<InfoBarData>();
        // UpdateUI also picks the stage XP for wonders when it builds its own bars.
        list.Add(new InfoBarData
        {
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
            title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(this.ec.GetStageXp()),
            hideChange = 1,
            changedAmount = string.Empty,
            spriteId = "icon_action_xp"
        });
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        foreach (InfoBarData current in list)
        {
            NGUITools.AddChild(this.duoInfoBarGrid.gameObject, this.duoInfoBar.gameObject).GetComponent<InfoBarController>().SetData(current);
        }
        UIImageConfig imageConfig = UIImageConfig.Get(this.ec.name);
        if (!string.IsNullOrEmpty(imageConfig.tkSpriteName))
        {
            this.iconSprite.UsesTK = true;
            string spriteName = imageConfig.tkSpriteName;
            SpriteConversionMgr.GetUISprite(spriteName, this.iconSprite);
            this.iconSprite.ScaleVertsToTransform(1.2f);
            this.iconSprite.SetUIZPosition(-100f);
        }
        else
        {
            this.iconSprite.UsesTK = false;
            this.iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(this.ec.entityId), false);
            WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.2f);
        }
        // The solo grid is emptied here. UpdateUI fills it again if the unlock list ends up
        // visible.
        Util.DestroyChildren(this.soloInfoBarGrid.gameObject, false);
        this.soloInfoBarGrid.repositionNow = true;
        this.troopBodyLabel.gameObject.SetActive(true);
        this.UpdateUI(false);
    }

	/// <summary>
	/// Prepares replacing a wonder with newWonder. The icon and description show the new wonder,
	/// and UpdateUI sets the XP to 0 for this mode.
	/// </summary>
	public void SetWonderReplace(EntityController target, TagEnum newWonder)
	{
        this.m_expandSelection = false;
        this.m_upgradeType = TagEnum.wonder_replace;
        this.ec = target;
        this.m_type = newWonder;
        this.titleLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_replace_win_title"), Util.GetDisplayName(newWonder));
        this.troopBodyLabel.text = Util.GetDescription(newWonder);
        this.screenShot.gameObject.SetActive(false);
        this.spritePreview.gameObject.SetActive(true);
        // No duo bars are rebuilt in this mode, so the grid is left empty.
        Util.DestroyChildren(this.duoInfoBarGrid.gameObject, false);
        this.iconSprite.UsesTK = false;
        this.iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(newWonder), false);
        WinMgr.MakePixelPerfectTimesPercent(this.iconSprite, 1.2f);
        Util.DestroyChildren(this.soloInfoBarGrid.gameObject, false);
        this.soloInfoBarGrid.repositionNow = true;
        this.troopBodyLabel.gameObject.SetActive(true);
        this.UpdateUI(false);
    }

	/// <summary>
	/// Starts the timed building upgrade. A single building pays through StartUpgrade(true); for a
	/// group, one entity starts without paying and the state is saved.
	/// </summary>
	private void StartBuildingUpgrade()
	{
        if (!this.m_expandSelection)
        {
            this.ec.StartUpgrade(true);
        }
        else
        {
            // The first entity in the selection for which IsParentInExpandSelection is true gets
            // the call, and the loop stops after it.
            foreach (EntityController current in this.ec.GetEntitiesInSelection())
            {
                if (current.IsParentInExpandSelection())
                {
                    current.StartUpgrade_WithoutPay(false);
                    break;
                }
            }
            Main.GetInstance().SavePlayerState();
        }
        // The window is closed before the buff message is posted.
        NGUITools.SetActive(base.gameObject, false);
        // When a resource buff applies to this building type, its percentage is announced after
        // the upgrade starts.
        if (Singleton<BufferHelpManger>.Instance.isNeed(this.ec.entityId, BufferType.resource))
        {
            string bufferPercentStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(this.ec.entityId, BufferType.resource);
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_resource_success") + bufferPercentStr);
        }
    }

	/// <summary>
	/// Starts the timed expansion clear, closes the window and announces any resource buff that
	/// applies.
	/// </summary>
	private void StartExpansion()
	{
        this.ec.StartClear();
        NGUITools.SetActive(base.gameObject, false);
        if (Singleton<BufferHelpManger>.Instance.isNeed(this.ec.entityId, BufferType.resource))
        {
            string bufferPercentStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(this.ec.entityId, BufferType.resource);
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_resource_success") + bufferPercentStr);
        }
    }

	/// <summary>
	/// Instant building upgrade. The price is recalculated here rather than taken from the click
	/// handler, so the charge matches the state when the player confirms.
	/// </summary>
	private void StartInstantBuildingUpgrade()
	{
        int amount;
        // Same shortfall formula as the instant click path. For a group, the per-building amount
        // is multiplied by the selection size.
        if (this.m_expandSelection)
        {
            amount = this.ec.GetUpgradeAmount() * this.m_selection.Count - Main.GetInstance().pm.GetTotalStat(this.ec.GetUpgradeType());
        }
        else
        {
            amount = this.ec.GetUpgradeAmount() - Main.GetInstance().pm.GetTotalStat(this.ec.GetUpgradeType());
        }
        int resourceGems = BuyoutCalculator.ConvertResourcesToGems(amount, this.ec.GetUpgradeType());
        // A wonder that upgrades with gems counts its full upgrade amount as the resource part,
        // which the affordability check below includes.
        if (this.ec.IsWonder() && this.ec.GetUpgradeType() == TagEnum.GEMS)
        {
            resourceGems = this.ec.GetUpgradeAmount();
        }
        int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), this.ec.FreeUnderFive());
        int totalGems = resourceGems + timeGems;
        int totalStat = this.ec.pm.GetTotalStat(TagEnum.GEMS);
        int maxStat = 0;
        // Too few gems stops with the not-enough message; the window stays open.
        if (totalStat < totalGems)
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
        else
        {
            // After the check, a gem-priced wonder is charged only the time part; the resource
            // part is set to zero before the subtraction and the statistics.
            if (this.ec.IsWonder() && this.ec.GetUpgradeType() == TagEnum.GEMS)
            {
                resourceGems = 0;
                totalGems = timeGems;
            }
            // Gems are subtracted once, for the whole price. The resource and time parts are then
            // recorded separately in the statistics.
            Analytics.GetEvent<SpendEvent>(null).InstantUpgrade(this.ec, totalGems);
            this.ec.pm.SimSubtract(TagEnum.GEMS, totalGems);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, this.ec.GetUpgradeType());
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
            GlobalVars.localStatisticser.StatisticsCostForGems(this.ec.GetUpgradeType(), resourceGems);
            GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(timeGems);
            // Any missing resources are added to the stock after the gems are taken, so the stock
            // holds the full cost when StartInstantUpgrade runs.
            if (amount > 0)
            {
                totalStat = Main.GetInstance().pm.GetTotalStat(this.ec.GetUpgradeType());
                maxStat = Main.GetInstance().pm.GetTotalMaxStat(this.ec.GetUpgradeType());
                MarketItemConfig marketItem = MarketItemConfig.GetByName(this.ec.entityId);
                string category = (marketItem != null) ? marketItem.category : string.Empty;
                Analytics.Platform.EarnEvent("buy_missing", "building", category, this.ec.GetUpgradeType(), amount, 0, 0, 0, Tag.GetStringFromTag(this.ec.entityId), this.ec.GetLevel() + 1, 0, 0, totalStat, maxStat);
                Main.GetInstance().pm.SimAdd(this.ec.GetUpgradeType(), amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(this.ec.GetUpgradeType(), amount, BgAnalysis.ChangeReason.CROWN_BUY);
            }
            // For a road, every road entity is told which road is upgrading.
            if (this.ec.GetTagComponent().HasTag(TagEnum.road))
            {
                IList<EntityController> roads = Main.GetInstance().tagQuery.Get(TagEnum.road);
                this.ec.RoadUpgradeStarted();
                foreach (EntityController road in roads)
                {
                    road.SetUpgradingRoad(this.ec);
                }
            }
            // The window closes only after the instant upgrade has started.
            this.ec.StartInstantUpgrade();
            NGUITools.SetActive(base.gameObject, false);
        }
        if (Singleton<BufferHelpManger>.Instance.isNeed(this.ec.entityId, BufferType.resource))
        {
            string bufferPercentStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(this.ec.entityId, BufferType.resource);
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_resource_success") + bufferPercentStr);
        }
    }

	/// <summary>
	/// Instant expansion clear, priced like the instant click path: the ramping cost shortfall plus
	/// job time at index 1 with FreeUnderFive.
	/// </summary>
	private void StartInstantExpansionClear()
	{
        TagEnum rampingCostType = this.ec.GetRampingCostType();
        // Shortfall may be zero or negative, and then nothing is added to the stock below.
        int amount = this.ec.GetRampingCostAmount() - this.ec.pm.GetTotalStat(rampingCostType);
        int resourceGems = BuyoutCalculator.ConvertResourcesToGems(amount, rampingCostType);
        int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(1), this.ec.FreeUnderFive());
        int totalGems = resourceGems + timeGems;
        int totalStat = this.ec.pm.GetTotalStat(TagEnum.GEMS);
        int maxStat = 0;
        // Too few gems shows the message and leaves the window open.
        if (totalStat < totalGems)
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
        else
        {
            Analytics.Platform.SpendEvent("instant_upgrade", "wonder", string.Empty, TagEnum.GEMS, totalGems, Tag.GetStringFromTag(this.ec.entityId), this.ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) + 1, 1, totalStat, maxStat, null);
            this.ec.pm.SimSubtract(TagEnum.GEMS, totalGems);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, rampingCostType);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
            // Only a positive shortfall is bought and added to the stock.
            if (amount > 0)
            {
                totalStat = Main.GetInstance().pm.GetTotalStat(rampingCostType);
                maxStat = Main.GetInstance().pm.GetTotalMaxStat(rampingCostType);
                Analytics.Platform.EarnEvent("buy_missing", "wonder", string.Empty, rampingCostType, amount, 0, 0, 0, Tag.GetStringFromTag(this.ec.entityId), this.ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) + 1, 0, 0, totalStat, maxStat);
                Main.GetInstance().pm.SimAdd(rampingCostType, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(rampingCostType, amount, BgAnalysis.ChangeReason.CROWN_BUY);
            }
            // The clear starts after the stock has been topped up, and then the window closes.
            this.ec.StartInstantClear();
            NGUITools.SetActive(base.gameObject, false);
        }
    }

	/// <summary>
	/// Instant spell research. The price is recalculated from the spell's cost and time at confirm
	/// time.
	/// </summary>
	private void StartInstantSpellUpgrade()
	{
		TagEnum upgradeCostKey = SpellMgr.instance.GetUpgradeCostKey(m_type);
		// Shortfall is the spell's upgrade cost minus the player's stock of that resource.
		int amount = SpellMgr.instance.GetUpgradeCostAmount(m_type) - Main.GetInstance().pm.GetTotalStat(upgradeCostKey);
		int resourceGems = BuyoutCalculator.ConvertResourcesToGems(amount, upgradeCostKey);
		int timeGems = BuyoutCalculator.ConvertTimeToGems(SpellMgr.instance.GetUpgradeTime(m_type), false);
		int totalGems = resourceGems + timeGems;
		int totalStat = this.ec.pm.GetTotalStat(TagEnum.GEMS);
		int maxStat = 0;
		if (totalStat < totalGems)
		{
			WinMgr.GetInstance().NotEnoughCrowns();
			return;
		} else
		{
			Analytics.Platform.SpendEvent("instant_upgrade", "spell", string.Empty, TagEnum.GEMS, totalGems, Tag.GetStringFromTag(m_type), SpellMgr.instance.GetSpellLevel(m_type) + 1, 1, totalStat, maxStat, null);
			this.ec.pm.SimSubtract(TagEnum.GEMS, totalGems);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, upgradeCostKey);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
			if (amount > 0)
			{
				totalStat = Main.GetInstance().pm.GetTotalStat(upgradeCostKey);
				maxStat = Main.GetInstance().pm.GetTotalMaxStat(upgradeCostKey);
				Analytics.Platform.EarnEvent("buy_missing", "spell", string.Empty, upgradeCostKey, amount, 0, 0, 0, Tag.GetStringFromTag(m_type), SpellMgr.instance.GetSpellLevel(m_type) + 1, 0, 0, totalStat, maxStat);
				Main.GetInstance().pm.SimAdd(upgradeCostKey, amount);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(upgradeCostKey, amount, BgAnalysis.ChangeReason.CROWN_BUY);
			}
			// The research runs on ec, the building passed to SetSpell.
			this.ec.StartInstantResearch(m_type);
			NGUITools.SetActive(base.gameObject, false);
			return;
		}
	}

	/// <summary>
	/// Instant troop research, charged against the research building's player model.
	/// </summary>
	private void StartInstantTroopUpgrade()
	{
		int amount = TroopConfig.GetResearchCostAmount(m_type) - Main.GetInstance().pm.GetTotalStat(TroopConfig.GetResearchCostType(m_type));
		int resourceGems = BuyoutCalculator.ConvertResourcesToGems(amount, TroopConfig.GetResearchCostType(m_type));
		int timeGems = BuyoutCalculator.ConvertTimeToGems(TroopConfig.GetResearchTime(m_type), false);
		int totalGems = resourceGems + timeGems;
		int totalStat = m_armory.pm.GetTotalStat(TagEnum.GEMS);
		int maxStat = 0;
		// Too few gems stops with the message.
		if (totalStat < totalGems)
		{
			WinMgr.GetInstance().NotEnoughCrowns();
			return;
		} else
		{
			Analytics.Platform.SpendEvent("instant_upgrade", "troop", string.Empty, TagEnum.GEMS, totalGems, Tag.GetStringFromTag(m_type), m_armory.pm.GetTroopLevel(m_type) + 1, 1, totalStat, maxStat, null);
			m_armory.pm.SimSubtract(TagEnum.GEMS, totalGems);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, TroopConfig.GetResearchCostType(m_type));
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
			GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(timeGems);
			GlobalVars.localStatisticser.StatisticsCostForGems(TroopConfig.GetResearchCostType(m_type), resourceGems);
			if (amount > 0)
			{
				totalStat = Main.GetInstance().pm.GetTotalStat(TroopConfig.GetResearchCostType(m_type));
				maxStat = Main.GetInstance().pm.GetTotalMaxStat(TroopConfig.GetResearchCostType(m_type));
				Analytics.Platform.EarnEvent("buy_missing", "troop", string.Empty, TroopConfig.GetResearchCostType(m_type), amount, 0, 0, 0, Tag.GetStringFromTag(m_type), m_armory.pm.GetTroopLevel(m_type) + 1, 0, 0, totalStat, maxStat);
				Main.GetInstance().pm.SimAdd(TroopConfig.GetResearchCostType(m_type), amount);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TroopConfig.GetResearchCostType(m_type), amount, BgAnalysis.ChangeReason.CROWN_BUY);
			}
			// After instant research at a castle, the general training window is refreshed and
			// this window stays open; any other building closes it.
			m_armory.StartInstantResearch(m_type);
			if (m_armory.GetTagComponent().HasTag(TagEnum.castle))
			{
				WinMgr.GetInstance().trainGeneralWin.UpdateUI();
			} else
			{
				NGUITools.SetActive(base.gameObject, false);
			}
			return;
		}
	}

	/// <summary>
	/// Instant wonder replacement. The price uses the age requirement of the current wonder
	/// (ec.entityId), like the instant click path.
	/// </summary>
	private void StartInstantWonderReplace()
	{
        int ageRequirement = Util.GetAgeRequirement(this.ec.entityId, 0, true);
        TagEnum replaceCostType = GlobalVars.WONDER_REPLACE_COST_TYPE;
        int wonderReplaceCostAmount = GlobalVars.GetWonderReplaceCostAmount(ageRequirement);
        // Shortfall of the replacement cost type; with a gem price it is not converted, because
        // the resource part is then the full cost.
        int amount = wonderReplaceCostAmount - this.ec.pm.GetTotalStat(replaceCostType);
        double wonderReplaceTime = GlobalVars.GetWonderReplaceTime(ageRequirement);
        // A gem price makes the resource part the whole replacement cost, so the affordability
        // check below compares the player's gems with cost plus time.
        int resourceGems = (replaceCostType != TagEnum.GEMS) ? BuyoutCalculator.ConvertResourcesToGems(amount, replaceCostType) : wonderReplaceCostAmount;
        int timeGems = BuyoutCalculator.ConvertTimeToGems(wonderReplaceTime, false);
        int totalGems = resourceGems + timeGems;
        int totalStat = this.ec.pm.GetTotalStat(TagEnum.GEMS);
        int maxStat = 0;
        if (totalStat < totalGems)
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
        else
        {
            // With a gem price, only the time part is subtracted here. With a resource price, the
            // whole total is subtracted and both parts are recorded.
            if (replaceCostType == TagEnum.GEMS)
            {
                Analytics.Platform.SpendEvent("instant_replace", "wonder", string.Empty, TagEnum.GEMS, timeGems, Tag.GetStringFromTag(this.ec.entityId), 1, 1, totalStat, maxStat, null);
                this.ec.pm.SimSubtract(TagEnum.GEMS, timeGems);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
            }
            else
            {
                Analytics.Platform.SpendEvent("instant_replace", "wonder", string.Empty, TagEnum.GEMS, totalGems, Tag.GetStringFromTag(this.ec.entityId), 1, 1, totalStat, maxStat, null);
                this.ec.pm.SimSubtract(TagEnum.GEMS, totalGems);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, replaceCostType);
            }
            // Missing resources of a non-gem price are added to the stock before the wonder is
            // replaced.
            if (amount > 0)
            {
                totalStat = Main.GetInstance().pm.GetTotalStat(replaceCostType);
                maxStat = Main.GetInstance().pm.GetTotalMaxStat(replaceCostType);
                Analytics.Platform.EarnEvent("buy_missing", "wonder", "wonder", replaceCostType, amount, 0, 0, 0, Tag.GetStringFromTag(this.ec.entityId), 1, 0, 0, totalStat, maxStat);
                Main.GetInstance().pm.SimAdd(replaceCostType, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(replaceCostType, amount, BgAnalysis.ChangeReason.CROWN_BUY);
            }
            // The replace selection window is hidden before ReplaceWonder is called with its
            // instant argument set to true.
            WinMgr.GetInstance().HideWonderReplaceWin();
            this.ec.ReplaceWonder(this.m_type, this.ec.IsConstructed(), true);
            NGUITools.SetActive(base.gameObject, false);
        }
    }

    /// <summary>
    /// Instant wonder stage. It is priced from the missing contribution plus the full job time at
    /// index 0, without FreeUnderFive.
    /// </summary>
    private void StartInstantWonderUpgrade()
    {
        TagEnum contributionType = this.ec.GetContributionType();
        int amount = this.ec.GetContributionAmount() - this.ec.pm.GetTotalStat(contributionType);
        int resourceGems = BuyoutCalculator.ConvertResourcesToGems(amount, contributionType);
        int timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), false);
        int totalGems = resourceGems + timeGems;
        int totalStat = this.ec.pm.GetTotalStat(TagEnum.GEMS);
        int maxStat = 0;
        if (totalStat < totalGems)
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
        else
        {
            // Both analytics events record the stage being completed as the completed stage count
            // plus one.
            Analytics.Platform.SpendEvent("instant_upgrade", "wonder", string.Empty, TagEnum.GEMS, totalGems, Tag.GetStringFromTag(this.ec.entityId), this.ec.NumStagesComplete() + 1, 1, totalStat, maxStat, null);
            this.ec.pm.SimSubtract(TagEnum.GEMS, totalGems);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeGems, TagEnum.time);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, resourceGems, contributionType);
            if (amount > 0)
            {
                totalStat = Main.GetInstance().pm.GetTotalStat(contributionType);
                maxStat = Main.GetInstance().pm.GetTotalMaxStat(contributionType);
                Analytics.Platform.EarnEvent("buy_missing", "wonder", string.Empty, contributionType, amount, 0, 0, 0, Tag.GetStringFromTag(this.ec.entityId), this.ec.NumStagesComplete() + 1, 0, 0, totalStat, maxStat);
                Main.GetInstance().pm.SimAdd(contributionType, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(contributionType, amount, BgAnalysis.ChangeReason.CROWN_BUY);
            }
            // Once the stock holds the contribution, the stage is contributed instantly and the
            // window closes.
            this.ec.InstantContributeResources();
            NGUITools.SetActive(base.gameObject, false);
        }
    }

	/// <summary>
	/// Timed spell research on ec; the window closes right after it starts.
	/// </summary>
	private void StartSpellResearch()
	{
		ec.StartResearch(m_type);
		NGUITools.SetActive(base.gameObject, false);
	}

	/// <summary>
	/// Timed troop research. It also turns off the research building's FTUE and refreshes the
	/// general training window for a castle.
	/// </summary>
	private void StartTroopResearch()
	{
		m_armory.StartResearch(m_type);
		// DisableFTUE runs after StartResearch is called.
		m_armory.DisableFTUE();
		NGUITools.SetActive(base.gameObject, false);
		if (m_armory.GetTagComponent().HasTag(TagEnum.castle))
		{
			WinMgr.GetInstance().trainGeneralWin.UpdateUI();
		}
	}

	/// <summary>
	/// Timed technology study. HandleTechnologyByResource receives a delegate that hides this
	/// window.
	/// </summary>
	private void StartStudyTechnologyByResource()
	{
		// IsCanResarch is checked again here because the buy popup's callback can reach this
		// method after the window was set up.
		if (!EquipmentSystem.TechnologyConfig.IsCanResarch(m_tech))
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_unlock_before_technology"));
			return;
		}
		EquipmentSystem.EquipmentManger.GetInstance.HandleTechnologyByResource(m_tech, delegate()
		{
			NGUITools.SetActive(this.gameObject, false);
		});
	}

	/// <summary>
	/// Gem-paid technology study. It is gated like the resource path, and the completion callback
	/// hides the window and announces the finished tech.
	/// </summary>
	private void StartStudyTechnologyByGem()
	{
        if (!EquipmentSystem.TechnologyConfig.IsCanResarch(this.m_tech))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_unlock_before_technology"));
            return;
        }
        // The success message is posted only from inside the callback.
        EquipmentSystem.EquipmentManger.GetInstance.HandleTechnologyByGem(this.m_tech, delegate()
        {
            NGUITools.SetActive(this.gameObject, false);
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("spell_research_finished"), this.m_tech.GetName()));
        });
    }

	/// <summary>
	/// Resource study of the stored technology, m_tech, through the same manager call as the
	/// technology path.
	/// </summary>
	private void StartStudyEquipmentByResource()
	{
        EquipmentSystem.EquipmentManger.GetInstance.HandleTechnologyByResource(this.m_tech, delegate()
        {
            NGUITools.SetActive(this.gameObject, false);
        });
    }

	/// <summary>
	/// Gem-paid forge of the stored recipe; a locked recipe only shows the unlock message.
	/// </summary>
	private void StartStudyEquipmentByGem()
	{
        // Lock state is read at confirm time, after the confirmation popup.
        if (this.m_config.forgeDesData.isLock)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_unlock_forge"));
            return;
        }
        EquipmentSystem.EquipmentManger.GetInstance.HandleEquipmentByGem(this.m_config, delegate()
        {
            NGUITools.SetActive(this.gameObject, false);
        });
    }

	/// <summary>
	/// Timed wonder replacement. The replace selection window is hidden first, and the replacement
	/// is instant when its duration for the new wonder's age is under 1.
	/// </summary>
	private void StartWonderReplace()
	{
        WinMgr.GetInstance().HideWonderReplaceWin();
        // Replace time is looked up by the age requirement of the new wonder (m_type).
        bool instant = GlobalVars.GetWonderReplaceTime(Util.GetAgeRequirement(this.m_type, 0, true)) < 1.0;
        this.ec.ReplaceWonder(this.m_type, this.ec.IsConstructed(), instant);
        NGUITools.SetActive(base.gameObject, false);
    }

	/// <summary>
	/// Contributes the wonder stage's resources through ec and closes the window.
	/// </summary>
	private void StartWonderWork()
	{
		ec.ContributeResources();
		NGUITools.SetActive(base.gameObject, false);
	}

	/// <summary>
	/// Returns true when buying needAmount more of the resource would still fit in storage.
	/// Otherwise it posts advice on raising capacity and returns false.
	/// </summary>
	private bool StorageCheck(int needAmount, TagEnum resourceKey)
	{
		int totalStat = ec.pm.GetTotalStat(resourceKey);
		// Fits when stock plus need does not exceed the maximum. With a maximum of 10000 and 8000
		// held, a need of 1500 passes (9500) and a need of 2500 fails (10500). A zero or negative
		// need passes whenever stock is within the maximum.
		if (ec.pm.GetMaxResourceQuantity(resourceKey) >= totalStat + needAmount)
		{
			return true;
		}
		// Gems are never limited by storage here.
		if (resourceKey == TagEnum.GEMS)
		{
			return true;
		}
		Analytics.GetEvent<DialogEvent>(null).GlobalMessage("resource_cant_hold", Tag.GetStringFromTag(ec.entityId), ec.GetLevel() + 1);
		string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(resourceKey)) + "\n";
		// Gold advice depends on the market: buy one when there is none, speed it up when the
		// first one is upgrading, otherwise upgrade it.
		if (resourceKey == TagEnum.GOLD)
		{
			IList<EntityController> markets = Main.GetInstance().tagQuery.Get(TagEnum.market);
			if (markets.Count < 1)
			{
				message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_buy_market");
			} else
			{
				// Only the first market returned by the tag query is checked.
				if (markets[0].IsUpgrading())
				{
					message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_speedup_market");
				} else
				{
					message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
				}
			}
		} else
		{
			// Food points to the mill, and every other resource falls back to refinery advice.
			if (resourceKey == TagEnum.FOOD)
			{
				message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
			} else
			{
				message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
			}
		}
		GlobalMessage.Add(message);
		return false;
	}

	/// <summary>
	/// Left empty, so the window does no work per frame.
	/// </summary>
	public void Update()
	{
	}

    /// <summary>
    /// Fills cost, time and gem labels, the requirement text and button visibility for
    /// m_upgradeType, then rebuilds the unlock slots and the stat bars. With displayOnly true, the
    /// action buttons are hidden where the branch honours it.
    /// </summary>
    public void UpdateUI(bool displayOnly = false)
    {
        TagEnum costType = TagEnum.NULL;
        int costAmount = 0;
        string costText = string.Empty;
        string timeText = string.Empty;
        TagEnum gemCostType = TagEnum.NULL;
        int missingAmount = 0;
        int resourceGems = 0;
        int timeGems = 0;
        int totalGems = 0;
        // Every info view starts scrolled back before any content is changed.
        foreach (UIScrollView scrollView in this.infoScrollViews)
        {
            scrollView.ResetPosition();
        }
        // The forge, equipment and technology panels are always hidden here, so UpdateUI only
        // serves the modes that do not use them.
        this.m_materialsStaticPanel.SetActive(false);
        this.m_materialsTopPanel.SetActive(false);
        this.m_technologyPanel.SetActive(false);
        this.iconBgSprite.gameObject.SetActive(false);
        // The outer switch handles the two wonder modes; the nested switch in default handles
        // buildings, expansions, troops and spells. Any other type leaves the zero and empty
        // defaults.
        switch (this.m_upgradeType)
        {
            case TagEnum.wonder:
                {
                    this.unitStatTopPanel.SetActive(false);
                    this.tacticStatTopPanel.SetActive(false);
                    this.upgradesWin.SetActive(true);
                    this.upgradesBg.SetActive(true);
                    this.reqLabel.gameObject.SetActive(false);
                    this.upgradeButton.SetActive(true);
                    this.instantButton.SetActive(true);
                    costType = this.ec.GetContributionType();
                    costAmount = this.ec.GetContributionAmount();
                    timeText = UIMarkup.GetTimeString(this.ec.GetJobTimeTotal(0));
                    // An error colour prefix is added when the stock is short. The marker carries
                    // on until the builder part sets its own colour.
                    if (costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                    {
                        costText += UIMarkup.errorColor;
                    }
                    costText = costText + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                    // costType and costAmount are reused for the builder (citizen) part of the
                    // same label.
                    costType = TagEnum.BUILDERS;
                    costAmount = this.ec.NumCitizensConsumed();
                    if (costAmount > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
                    {
                        costText += UIMarkup.errorColor;
                    }
                    else
                    {
                        costText += UIMarkup.baseColor;
                    }
                    costText = costText + " " + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                    // The gem price is the converted contribution shortfall plus the job time at
                    // index 0.
                    gemCostType = this.ec.GetContributionType();
                    missingAmount = this.ec.GetContributionAmount() - this.ec.pm.GetTotalStat(gemCostType);
                    resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType);
                    timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), false);
                    totalGems = resourceGems + timeGems;
                    break;
                }
            case TagEnum.wonder_replace:
                {
                    this.unitStatTopPanel.SetActive(false);
                    this.tacticStatTopPanel.SetActive(false);
                    this.upgradesWin.SetActive(true);
                    this.upgradesBg.SetActive(true);
                    this.reqLabel.gameObject.SetActive(false);
                    this.upgradeButton.SetActive(true);
                    this.instantButton.SetActive(true);
                    int ageRequirement = Util.GetAgeRequirement(this.m_type, 0, true);
                    costType = GlobalVars.WONDER_REPLACE_COST_TYPE;
                    costAmount = GlobalVars.GetWonderReplaceCostAmount(ageRequirement);
                    timeText = UIMarkup.GetTimeString(GlobalVars.GetWonderReplaceTime(ageRequirement));
                    if (costType != TagEnum.GEMS && costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                    {
                        costText += UIMarkup.errorColor;
                    }
                    costText = costText + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                    costType = TagEnum.BUILDERS;
                    costAmount = GlobalVars.GetWonderReplaceCitizens(ageRequirement);
                    if (costAmount > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
                    {
                        costText += UIMarkup.errorColor;
                    }
                    else
                    {
                        costText += UIMarkup.baseColor;
                    }
                    costText = costText + " " + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                    // costAmount is set back to the replacement cost after being used for the
                    // builder count, because the shortfall below needs it.
                    costAmount = GlobalVars.GetWonderReplaceCostAmount(ageRequirement);
                    gemCostType = GlobalVars.WONDER_REPLACE_COST_TYPE;
                    missingAmount = costAmount - this.ec.pm.GetTotalStat(gemCostType);
                    // With a gem price, the resource part of the gem price is the full replacement
                    // cost rather than a converted shortfall.
                    resourceGems = ((GlobalVars.WONDER_REPLACE_COST_TYPE != TagEnum.GEMS) ? BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType) : costAmount);
                    timeGems = BuyoutCalculator.ConvertTimeToGems(GlobalVars.GetWonderReplaceTime(ageRequirement), false);
                    totalGems = resourceGems + timeGems;
                    break;
                }
            default:
                switch (this.m_upgradeType)
                {
                    case TagEnum.building:
                        {
                            this.unitStatTopPanel.SetActive(false);
                            this.tacticStatTopPanel.SetActive(false);
                            this.upgradesWin.SetActive(true);
                            this.upgradesBg.SetActive(true);
                            // A group counts as upgradable when any of its lowest-level entities
                            // is below maximum upgrades.
                            bool hasUpgradable = false;
                            if (this.m_expandSelection)
                            {
                                foreach (EntityController entityController in this.ec.GetLowestEntitiesInSelection())
                                {
                                    if (!entityController.AtMaxUpgrades())
                                    {
                                        hasUpgradable = true;
                                        break;
                                    }
                                }
                            }
                            // A town hall needs the player level from AgeLevelReqs for the next
                            // age before it can advance; until then both buttons are hidden.
                            int nextAge = this.ec.GetAge() + 1;
                            int requiredLevel = GlobalVars.AgeLevelReqs(nextAge);
                            if (this.ec.HasTag(TagEnum.town_hall) && this.ec.pm.GetLevel() < requiredLevel)
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_level"), requiredLevel);
                            }
                            else if ((this.m_expandSelection && !hasUpgradable) || (!this.m_expandSelection && this.ec.AtMaxUpgrades()))
                            {
                                // At maximum upgrades, the text names the age needed for the next
                                // level, or says there is nothing more when that age is below 1.
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                int ageRequirementForNextLevel = Util.GetAgeRequirementForNextLevel(this.ec);
                                if (ageRequirementForNextLevel < 1)
                                {
                                    this.reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_no_more");
                                }
                                else
                                {
                                    this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(ageRequirementForNextLevel));
                                }
                            }
                            else
                            {
                                this.reqLabel.gameObject.SetActive(false);
                                this.upgradeButton.SetActive(true);
                                this.instantButton.SetActive(true);
                                // A group shows the selection total as its cost instead of the
                                // single building's amount.
                                costType = this.ec.GetUpgradeType();
                                costAmount = this.ec.GetUpgradeAmount();
                                if (this.m_expandSelection)
                                {
                                    costAmount = this.ec.GetUpgradeSelectionAmount();
                                }
                                timeText = UIMarkup.GetTimeString(this.ec.GetUpgradeTime());
                                if (costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                                {
                                    costText += UIMarkup.errorColor;
                                }
                                costText = costText + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                                costType = TagEnum.BUILDERS;
                                costAmount = this.ec.NumCitizensConsumed();
                                if (costAmount > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
                                {
                                    costText += UIMarkup.errorColor;
                                }
                                else
                                {
                                    costText += UIMarkup.baseColor;
                                }
                                costText = costText + " " + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                                gemCostType = this.ec.GetUpgradeType();
                                if (this.m_expandSelection)
                                {
                                    missingAmount = this.ec.GetUpgradeSelectionAmount() - Main.GetInstance().pm.GetTotalStat(gemCostType);
                                }
                                else
                                {
                                    missingAmount = this.ec.GetUpgradeAmount() - Main.GetInstance().pm.GetTotalStat(gemCostType);
                                }
                                // A wonder-tagged building paying in gems shows its full upgrade
                                // amount as the resource part, matching
                                // StartInstantBuildingUpgrade.
                                if (this.ec.GetTagComponent().HasTag(TagEnum.wonder) && gemCostType == TagEnum.GEMS)
                                {
                                    resourceGems = this.ec.GetUpgradeAmount();
                                }
                                else
                                {
                                    resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType);
                                }
                                // Time gems use job time index 0 and FreeUnderFive.
                                timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(0), this.ec.FreeUnderFive());
                                totalGems = resourceGems + timeGems;
                            }
                            break;
                        }
                    case TagEnum.expansion:
                        {
                            this.unitStatTopPanel.SetActive(false);
                            this.tacticStatTopPanel.SetActive(false);
                            this.statTopLargePanel.SetActive(false);
                            this.statTopPanel.SetActive(false);
                            this.upgradesWin.SetActive(false);
                            this.upgradesBg.SetActive(false);
                            // Expansions still being cleared count toward the age limit together
                            // with the purchased ones.
                            int expansions = this.ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) + this.ec.GetNumExpansionsBeingCleared();
                            int age = this.ec.pm.GetAge();
                            if (expansions >= this.ec.GetAgeLimit(age))
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                // The cannot-expand text also appears when there is no current
                                // town hall, so the next-age wording is never built without one.
                                if (age == GlobalVars.NUM_AGES || Util.GetCurrentWorldTownHall() == null)
                                {
                                    this.reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_cant_expand");
                                }
                                else
                                {
                                    this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_expand_age"), Age.GetAgeName(age + 1));
                                }
                            }
                            else
                            {
                                this.reqLabel.gameObject.SetActive(false);
                                this.upgradeButton.SetActive(true);
                                this.instantButton.SetActive(true);
                                // Expansion pricing matches StartInstantExpansionClear: ramping
                                // cost, with time from the next clear time for the label and job
                                // time index 1 for the gems.
                                costType = this.ec.GetRampingCostType();
                                costAmount = this.ec.GetRampingCostAmount();
                                timeText = UIMarkup.GetTimeString(this.ec.GetNextClearTime());
                                if (costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                                {
                                    costText += UIMarkup.errorColor;
                                }
                                costText = costText + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                                costType = TagEnum.BUILDERS;
                                costAmount = this.ec.NumCitizensConsumed();
                                if (costAmount > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
                                {
                                    costText += UIMarkup.errorColor;
                                }
                                else
                                {
                                    costText += UIMarkup.baseColor;
                                }
                                costText = costText + " " + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                                gemCostType = this.ec.GetRampingCostType();
                                missingAmount = this.ec.GetRampingCostAmount() - this.ec.pm.GetTotalStat(gemCostType);
                                resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType);
                                timeGems = BuyoutCalculator.ConvertTimeToGems(this.ec.GetJobTimeTotal(1), this.ec.FreeUnderFive());
                                totalGems = resourceGems + timeGems;
                            }
                            break;
                        }
                    case TagEnum.troop:
                        {
                            this.unitStatTopPanel.SetActive(true);
                            this.tacticStatTopPanel.SetActive(false);
                            this.upgradesWin.SetActive(false);
                            this.upgradesBg.SetActive(false);
                            this.strengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
                            this.weaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_weakness_title");
                            this.favoriteTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_favorite_title");
                            this.strengthDesc.text = TroopConfig.GetDamageBonusDesc(this.m_type);
                            this.weaknessDesc.text = TroopConfig.GetWeaknessDesc(this.m_type);
                            this.favoriteDesc.text = TroopConfig.GetPreferredTargetDesc(this.m_type);
                            // Required level of the building that gates this troop, compared below
                            // with the relevant building's level.
                            int blacksmithRequirement = Util.GetBlacksmithRequirement(this.m_type);
                            bool isGeneral = TroopConfig.GetType(this.m_type) == TagEnum.general;
                            // Machinegun, commando and heavytank are gated by the oil barracks
                            // level instead of the research building.
                            bool isFactoryTroop = this.m_type == TagEnum.machinegun || this.m_type == TagEnum.commando || this.m_type == TagEnum.heavytank;
                            bool isAirTroop = TroopConfig.GetTroopCategory(this.m_type) == TagEnum.type_air;
                            // A missing castle, oil barracks or air barracks counts as level 0, so
                            // its requirement fails.
                            EntityController castle = Main.GetInstance().tagQuery.GetOne(TagEnum.castle);
                            int castleLevel = (castle != null) ? castle.GetLevel() : 0;
                            EntityController factory = Main.GetInstance().tagQuery.GetOne(TagEnum.oil_barracks);
                            int factoryLevel = (factory != null) ? factory.GetLevel() : 0;
                            EntityController airstrip = Main.GetInstance().tagQuery.GetOne(TagEnum.air_barracks);
                            int airstripLevel = (airstrip != null) ? airstrip.GetLevel() : 0;
                            // The gate is checked in order: general against the castle, factory
                            // troop against the oil barracks, air troop against the air barracks,
                            // and everything else against the research building.
                            if (isGeneral && castleLevel < blacksmithRequirement)
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), blacksmithRequirement, Main.GetInstance().miscMessagesMgr.GetWithLoc("castle_postfix"));
                            }
                            else if (isFactoryTroop && factoryLevel < blacksmithRequirement)
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required"), blacksmithRequirement, Main.GetInstance().miscMessagesMgr.GetWithLoc("factory_postfix"));
                            }
                            else if (isAirTroop && airstripLevel < blacksmithRequirement)
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required"), blacksmithRequirement, Main.GetInstance().miscMessagesMgr.GetWithLoc("airstrip_postfix"));
                            }
                            else if (!isGeneral && !isFactoryTroop && !isAirTroop && this.m_armory.GetLevel() < blacksmithRequirement)
                            {
                                // Only troops that fall in none of the three special groups are
                                // checked against the research building's own level.
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), blacksmithRequirement, this.m_armory.GetDisplayName());
                            }
                            else
                            {
                                this.reqLabel.gameObject.SetActive(false);
                                // displayOnly hides both buttons once every requirement is met.
                                this.upgradeButton.SetActive(!displayOnly);
                                this.instantButton.SetActive(!displayOnly);
                                costType = TroopConfig.GetResearchCostType(this.m_type);
                                costAmount = TroopConfig.GetResearchCostAmount(this.m_type);
                                if (costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                                {
                                    costText += UIMarkup.errorColor;
                                }
                                costText = costText + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.GetResourceTextIcon(costType);
                                timeText = UIMarkup.GetTimeString(TroopConfig.GetResearchTime(this.m_type));
                                gemCostType = TroopConfig.GetResearchCostType(this.m_type);
                                missingAmount = TroopConfig.GetResearchCostAmount(this.m_type) - Main.GetInstance().pm.GetTotalStat(gemCostType);
                                resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType);
                                timeGems = BuyoutCalculator.ConvertTimeToGems(TroopConfig.GetResearchTime(this.m_type), false);
                                totalGems = resourceGems + timeGems;
                            }
                            break;
                        }
                    case TagEnum.spell:
                        {
                            this.unitStatTopPanel.SetActive(false);
                            this.tacticStatTopPanel.SetActive(true);
                            this.upgradesWin.SetActive(false);
                            this.upgradesBg.SetActive(false);
                            this.leagueStrengthTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_strength_title");
                            this.leagueWeaknessTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("info_weakness_title");
                            this.leagueStrengthDesc.text = SpellConfig.Get(this.m_type).GetDamageBonusDesc();
                            this.leagueWeaknessDesc.text = SpellConfig.Get(this.m_type).GetWeaknessDesc();
                            int templeRequirement = Util.GetTempleRequirement(this.m_type);
                            EntityController warAcademy = Main.GetInstance().tagQuery.GetOne(TagEnum.war_academy);
                            int warAcademyLevel = (warAcademy != null) ? warAcademy.GetLevel() : 0;
                            if (warAcademyLevel < templeRequirement)
                            {
                                this.reqLabel.gameObject.SetActive(true);
                                this.upgradeButton.SetActive(false);
                                this.instantButton.SetActive(false);
                                this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"), templeRequirement, Main.GetInstance().miscMessagesMgr.GetWithLoc("war_academy_postfix"));
                            }
                            else
                            {
                                this.reqLabel.gameObject.SetActive(false);
                                this.upgradeButton.SetActive(!displayOnly);
                                this.instantButton.SetActive(!displayOnly);
                                costType = SpellMgr.instance.GetUpgradeCostKey(this.m_type);
                                costAmount = SpellMgr.instance.GetUpgradeCostAmount(this.m_type);
                                double upgradeTime = SpellMgr.instance.GetUpgradeTime(this.m_type);
                                // Unlike the other branches, the spell cost closes its error
                                // colour right after the number.
                                if (costAmount > Main.GetInstance().pm.GetTotalStat(costType))
                                {
                                    costText = costText + UIMarkup.errorColor + NumericFormatter.ToDelimitedString(costAmount) + UIMarkup.endMarkup;
                                }
                                else
                                {
                                    costText += NumericFormatter.ToDelimitedString(costAmount);
                                }
                                costText += UIMarkup.GetResourceTextIcon(costType);
                                timeText = UIMarkup.GetTimeString(upgradeTime);
                                gemCostType = SpellMgr.instance.GetUpgradeCostKey(this.m_type);
                                missingAmount = SpellMgr.instance.GetUpgradeCostAmount(this.m_type) - Main.GetInstance().pm.GetTotalStat(gemCostType);
                                resourceGems = BuyoutCalculator.ConvertResourcesToGems(missingAmount, gemCostType);
                                timeGems = BuyoutCalculator.ConvertTimeToGems(SpellMgr.instance.GetUpgradeTime(this.m_type), false);
                                totalGems = resourceGems + timeGems;
                            }
                            break;
                        }
                }
                break;
        }
        // The collected texts are written even when they are empty, so a blocked or unknown mode
        // shows no cost.
        this.upgradeLabel.text = costText;
        this.upgradeTimeLabel.text = "[time]" + timeText;
        string gemText = NumericFormatter.ToDelimitedString(totalGems) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
        this.instantLabel.text = gemText;
        this.instantTimeLabel.text = "[time]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_instant_label");
        // When no requirement is shown, the instant button is hidden for players below age 2 or
        // when less than 1 gem of time is left to skip. For example, a job whose time is worth 0
        // gems shows only the timed button.
        if (!this.reqLabel.gameObject.activeSelf)
        {
            if (this.ec.pm.GetAge() < 2 || timeGems < 1)
            {
                this.instantButton.SetActive(false);
            }
            else
            {
                this.instantButton.SetActive(!displayOnly);
            }
        }
        this.buttonGrid.repositionNow = true;
        // Unlock slots are rebuilt from scratch on every call.
        Util.DestroyChildren(this.upgradesGrid.gameObject, true);
        this.upgradesWin.GetComponent<UIScrollView>().ResetPosition();
        if (this.m_upgradeType == TagEnum.building)
        {
            // Spell factory: newly unlocked troops are shown at level 1, followed by new troops at
            // their listed levels.
            if (this.ec.entityId == TagEnum.spell_factory)
            {
                // Unlocks are those of the next level, current level plus one.
                foreach (TagEnum unlock in this.ec.GetUnlocks(this.ec.GetLevel() + 1))
                {
                    GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                    slot.SetActive(true);
                    NGUITools.SetActive(slot, true);
                    string spriteId = Util.GetUnitSpriteName(unlock, 1, string.Empty);
                    slot.transform.Find("new").gameObject.SetActive(false);
                    slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteId, false);
                    WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                    slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                    slot.GetComponent<InfoWinTroopController>().InitTroop(unlock, TagEnum.NULL, null, 1);
                }
                // New troops keep the level given by GetNewTroops for both the sprite and the info
                // view.
                foreach (KeyValuePair<TagEnum, int> newTroop in this.ec.GetNewTroops(this.ec.GetLevel() + 1))
                {
                    GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                    slot.SetActive(true);
                    NGUITools.SetActive(slot, true);
                    slot.transform.Find("new").gameObject.SetActive(false);
                    string unitSpriteName = Util.GetUnitSpriteName(newTroop.Key, newTroop.Value, string.Empty);
                    slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(unitSpriteName, false);
                    WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                    slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                    slot.GetComponent<InfoWinTroopController>().InitTroop(newTroop.Key, TagEnum.NULL, null, newTroop.Value);
                }
            }
            else if (this.ec.entityId == TagEnum.armory)
            {
                // Armory unlocks are shown as spells and initialised with InitSpell at level 1.
                foreach (TagEnum unlock in this.ec.GetUnlocks(this.ec.GetLevel() + 1))
                {
                    GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                    slot.SetActive(true);
                    NGUITools.SetActive(slot, true);
                    string stringFromTag = Tag.GetStringFromTag(unlock);
                    slot.transform.Find("new").gameObject.SetActive(false);
                    slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(stringFromTag, false);
                    WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                    slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                    slot.GetComponent<InfoWinTroopController>().InitSpell(stringFromTag, 1);
                }
            }
            else if (this.ec.entityId == TagEnum.oil_barracks || this.ec.entityId == TagEnum.air_barracks)
            {
                // Oil and air barracks list only new troops that also appear in the next level's
                // unlock list.
                List<TagEnum> unlocks = this.ec.GetUnlocks(this.ec.GetLevel() + 1);
                foreach (KeyValuePair<TagEnum, int> newTroop in this.ec.GetNewTroops(this.ec.GetLevel() + 1))
                {
                    if (unlocks.Contains(newTroop.Key))
                    {
                        GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                        slot.SetActive(true);
                        NGUITools.SetActive(slot, true);
                        slot.transform.Find("new").gameObject.SetActive(false);
                        string unitSpriteName = Util.GetUnitSpriteName(newTroop.Key, newTroop.Value, string.Empty);
                        slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(unitSpriteName, false);
                        WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                        slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                        slot.GetComponent<InfoWinTroopController>().InitTroop(newTroop.Key, TagEnum.NULL, null, newTroop.Value);
                    }
                }
            }
            else if (this.ec.entityId != TagEnum.fort)
            {
                // The fort adds no slots in this chain; it still gets recipe slots below. A
                // library lists its next tech unlocks.
                if (this.ec.entityId == TagEnum.library)
                {
                    foreach (string techId in this.ec.GetTechUnlocks(this.ec.GetLevel() + 1))
                    {
                        // Tech ids whose last character is 2, 3 or 4 are skipped. An empty id
                        // would fail on this index.
                        char lastChar = techId[techId.Length - 1];
                        if (lastChar != '2' && lastChar != '3' && lastChar != '4')
                        {
                            GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.techSlot);
                            slot.SetActive(true);
                            NGUITools.SetActive(slot, true);
                            slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(techId, false);
                            WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                            slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                            slot.GetComponent<InfoWinTroopController>().InitTech(techId, this.ec);
                        }
                    }
                }
                else
                {
                    // Every other building lists its quantity increases, with extra handling for
                    // the town hall.
                    bool isTownHall = false;
                    if (this.ec.entityId == TagEnum.town_hall)
                    {
                        isTownHall = true;
                    }
                    // A town hall reaching NATION_CHANGE_AGE gets an extra change-nation slot.
                    if (isTownHall && this.ec.GetLevel() + 1 == GlobalVars.NATION_CHANGE_AGE)
                    {
                        GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                        slot.SetActive(true);
                        NGUITools.SetActive(slot, true);
                        string spriteId = "change_nation";
                        slot.transform.Find("new").gameObject.SetActive(false);
                        slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteId, false);
                        WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 0.65f);
                        slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                        slot.GetComponent<InfoWinTroopController>().InitRevolution();
                    }
                    // Each quantity increase of the next level is a candidate slot, filtered
                    // below.
                    foreach (KeyValuePair<TagEnum, int> quantity in this.ec.GetQuantityIncreases(this.ec.GetLevel() + 1))
                    {
                        // Skipped: troop, mercenary, spell, collectible, donate and tend counts,
                        // any key whose name contains "purchased", and houses at town hall level 9
                        // when the starter pack purchase stat is above 0.
                        if ((!isTownHall || this.ec.GetLevel() + 1 != 9 || this.ec.pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) <= 0 || quantity.Key != TagEnum.house) && quantity.Key != TagEnum.TROOPS && quantity.Key != TagEnum.MERCENARIES && quantity.Key != TagEnum.SPELLS && quantity.Key != TagEnum.COLLECTIBLES && quantity.Key != TagEnum.DONATE && quantity.Key != TagEnum.TENDS && !Tag.GetStringFromTag(quantity.Key).Contains("purchased"))
                        {
                            GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                            slot.SetActive(true);
                            NGUITools.SetActive(slot, true);
                            string spriteId = quantity.Key.ToString();
                            slot.transform.Find("new").gameObject.SetActive(false);
                            slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteId, false);
                            // Only town hall slots show the new amount and get building info;
                            // other buildings show the icon alone.
                            if (isTownHall)
                            {
                                WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 0.65f);
                                slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = NumericFormatter.ToDelimitedString(quantity.Value);
                                slot.GetComponent<InfoWinTroopController>().InitBuilding(quantity.Key);
                            }
                            else
                            {
                                WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                            }
                        }
                    }
                }
            }
            // Recipe unlocks are added for every building type, the fort included.
            foreach (string recipe in this.ec.GetRecipeUnlocks(this.ec.GetLevel() + 1))
            {
                TagEnum recipeOutput = this.ec.GetRecipeOutput(recipe);
                GameObject slot = NGUITools.AddChild(this.upgradesGrid.gameObject, this.upgradesSlot);
                slot.transform.Find("new").gameObject.SetActive(false);
                slot.SetActive(true);
                NGUITools.SetActive(slot, true);
                string outputSpriteId = recipeOutput.ToString();
                slot.transform.Find("FrontSprite").GetComponent<UISprite>().SetUISpriteNameUsingXmlId(outputSpriteId, false);
                WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 1f);
                slot.transform.Find("AmountLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_window_new_unit");
                // At a mercenary camp, the recipe output is shown as a troop at its upgrade level.
                if (this.ec.HasTag(TagEnum.mercenary_camp))
                {
                    slot.GetComponent<InfoWinTroopController>().InitTroop(recipeOutput, TagEnum.NULL, null, TroopConfig.GetUpgradeLevel(recipeOutput));
                }
                // At a temple, the slot gets recipe info and a smaller icon.
                if (this.ec.HasTag(TagEnum.temple))
                {
                    slot.GetComponent<InfoWinTroopController>().InitRecipe(recipe, this.ec);
                    WinMgr.MakePixelPerfectTimesPercent(slot.transform.Find("FrontSprite").GetComponent<UISprite>(), 0.7f);
                }
            }
            // No child at index 0 means no unlock slots were added, so the list and its background
            // are hidden. This changes the stat panel choice below.
            if (this.upgradesGrid.GetChild(0) == null)
            {
                this.upgradesWin.SetActive(false);
                this.upgradesBg.SetActive(false);
            }
        }
        else if (this.m_upgradeType == TagEnum.troop)
        {
            // Troop and spell modes never show the unlock list, and their own stat panel is turned
            // back on.
            this.upgradesWin.SetActive(false);
            this.upgradesBg.SetActive(false);
            this.unitStatTopPanel.SetActive(true);
            this.tacticStatTopPanel.SetActive(false);
        }
        else if (this.m_upgradeType == TagEnum.spell)
        {
            this.upgradesWin.SetActive(false);
            this.upgradesBg.SetActive(false);
            this.unitStatTopPanel.SetActive(false);
            this.tacticStatTopPanel.SetActive(true);
        }
        else
        {
            // Expansion, wonder, replacement and recipe modes show no unlock list.
            this.upgradesWin.SetActive(false);
            this.upgradesBg.SetActive(false);
        }
        // XP bar added to whichever top panel is chosen below.
        List<InfoBarData> xpBars = new List<InfoBarData>();
        // Wonders use the stage XP and replacements always use 0. Only a positive amount adds a
        // bar.
        int xpAmount = (this.m_upgradeType != TagEnum.wonder) ? this.ec.GetNextLevelAmount(TagEnum.XP) : this.ec.GetStageXp();
        if (this.m_upgradeType == TagEnum.wonder_replace)
        {
            xpAmount = 0;
        }
        if (xpAmount > 0)
        {
            xpBars.Add(new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_xp"),
                title = UIMarkup.upgradeColor + NumericFormatter.ToDelimitedString(xpAmount),
                hideChange = 1,
                changedAmount = string.Empty,
                spriteId = "icon_action_xp"
            });
        }
        // With the unlock list visible the small panel is used; a screenshot or the troop and
        // spell modes use no top panel; any other case uses the large panel.
        if (this.upgradesWin.activeSelf)
        {
            this.statTopPanel.SetActive(true);
            this.statTopLargePanel.SetActive(false);
            Util.DestroyChildren(this.soloInfoBarGrid.gameObject, false);
            List<InfoBarData> nextLevelDataList = this.ec.GetNextLevelDataList();
            foreach (InfoBarData barData in xpBars)
            {
                NGUITools.AddChild(this.soloInfoBarGrid.gameObject, this.soloInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
            }
            foreach (InfoBarData barData in nextLevelDataList)
            {
                NGUITools.AddChild(this.soloInfoBarGrid.gameObject, this.soloInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
            }
            this.soloInfoBarGrid.repositionNow = true;
            this.statTopPanel.transform.Find("TopStatPanel").GetComponent<UIScrollView>().ResetPosition();
        }
        else if (this.screenShot.activeSelf)
        {
            // The screenshot layout keeps both top panels hidden and only resets the unit panel's
            // scroll.
            this.statTopPanel.SetActive(false);
            this.statTopLargePanel.SetActive(false);
            this.unitStatTopPanel.transform.Find("TopStatPanel").GetComponent<UIScrollView>().ResetPosition();
        }
        else if (this.m_upgradeType == TagEnum.troop || this.m_upgradeType == TagEnum.spell)
        {
            // Troops and spells show their own panels, so both generic top panels stay off.
            this.statTopPanel.SetActive(false);
            this.statTopLargePanel.SetActive(false);
            this.unitStatTopPanel.transform.Find("TopStatPanel").GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            // Large panel case: the XP bar first, then the next level data.
            this.statTopPanel.SetActive(false);
            this.statTopLargePanel.SetActive(true);
            Util.DestroyChildren(this.largeInfoBarGrid.gameObject, false);
            // A replacement shows info for the new wonder at ec's current level instead of ec's
            // next level data.
            List<InfoBarData> levelBars = (this.m_upgradeType != TagEnum.wonder_replace) ? this.ec.GetNextLevelDataList() : Util.FillWonderInfo(this.m_type, this.ec.GetLevel());
            foreach (InfoBarData barData in xpBars)
            {
                NGUITools.AddChild(this.largeInfoBarGrid.gameObject, this.largeInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
            }
            foreach (InfoBarData barData in levelBars)
            {
                NGUITools.AddChild(this.largeInfoBarGrid.gameObject, this.largeInfoBar.gameObject).GetComponent<InfoBarController>().SetData(barData);
            }
            this.largeInfoBarGrid.repositionNow = true;
            this.statTopLargePanel.transform.Find("TopStatPanel").GetComponent<UIScrollView>().ResetPosition();
        }
        // Frame background is chosen after the final button visibility is known; then the unlock
        // list is laid out and scrolled to its start.
        this.CheckButtonState();
        this.upgradesGrid.Reposition();
        this.upgradesWin.GetComponent<UIScrollView>().ResetPosition();
    }

	/// <summary>
	/// Mode selector read by both click handlers and UpdateUI. Every Set* method writes it.
	/// </summary>
	public TagEnum m_upgradeType
	{
		get
		{
			return this.__upgradeType;
		}
		set
		{
			this.__upgradeType = value;
		}
	}

    /// <summary>
    /// Chooses the button frame background from which action buttons are active. Callers run it
    /// after the buttons have been set.
    /// </summary>
    private void CheckButtonState()
    {
        // Both buttons use the two-button frame, and exactly one uses the one-button frame.
        if (this.upgradeButton.activeSelf && this.instantButton.activeSelf)
        {
            this.frameTwoBg.SetActive(true);
            this.frameOneBg.SetActive(false);
        }
        else if (this.upgradeButton.activeSelf || this.instantButton.activeSelf)
        {
            this.frameTwoBg.SetActive(false);
            this.frameOneBg.SetActive(true);
        }
        else
        {
            // With neither button active, the two-button frame is shown.
            this.frameTwoBg.SetActive(true);
            this.frameOneBg.SetActive(false);
        }
    }
}
