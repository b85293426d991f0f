/*
 * Runs scripted guidance sequences called rails, where each rail is an ordered list of RailStep
 * objects built from RailConfig and each step's tag set decides what it shows, blocks, grants and
 * waits for. Go builds the step list and the shared arrow, then NextStep schedules _NextStep for
 * the end of the frame; _NextStep calls EndStep on the step that is finishing and StartStep on the
 * one after it. Game code reports events through the On… methods, which add progress to
 * CurrentAmount and advance once DesiredAmount is reached, and it asks permission through tag
 * queries such as NoBattle or AllowAgeUp that read only the current step. The position in a rail
 * is kept in the player model attributes "rail" and "rail_child", so LoadObject can resume the
 * rail and FTUEHideUILogic can replay its UI state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RailsMgr : MonoBehaviour
{
    /// <summary>
    /// Root object of the single guidance arrow. Go creates it the first time a rail starts and
    /// keeps it for later rails. It is hidden by calling FadeOutArrow and then zeroing its local x
    /// and y while keeping its z.
    /// </summary>
    private GameObject m_arrow;
    /// <summary>
    /// Sits between the arrow root and the sprite and carries the z rotation that Go applies, so
    /// the sprite's offset turns with it.
    /// </summary>
    private GameObject m_arrowSpriteContainer;
    /// <summary>
    /// Instance of the "arrowSprite" prefab. The bounce animation that Go starts runs on this
    /// object.
    /// </summary>
    private GameObject m_arrowSprite;
    /// <summary>
    /// Id of the rail that is running, or null when none is. _NextStep only starts a first step
    /// while this is set, and the checkpoint save writes it back into the player attributes.
    /// </summary>
    private string m_railId;
    /// <summary>
    /// Step that ran just before the current one. OnSummonTroops uses it to count surplus summons
    /// toward the current step.
    /// </summary>
    private RailStep m_previousStep;
    /// <summary>
    /// Step whose effects are active. Null means no rail is in progress, and every tag query then
    /// falls back to its default.
    /// </summary>
    private RailStep m_currentStep;
    /// <summary>
    /// New RailStep objects for the active rail, in config order. The position of the current step
    /// in this list is used to advance, to detect the last step and to save progress.
    /// </summary>
    private List<RailStep> m_currentSteps;
    /// <summary>
    /// Set to true when any step starts and to false when the rail ends, Finish runs or Reset runs.
    /// While it is false, the tap handlers do nothing and ProcessWorldRaycastHits returns every hit
    /// unchanged.
    /// </summary>
    private bool m_enabled;
    /// <summary>
    /// True while an advance is waiting for the end of the frame, so several NextStep calls in the
    /// same frame move the rail on by only one step.
    /// </summary>
    private bool m_isNextStepQueued;
    /// <summary>
    /// Backing field of Instance. Awake assigns it, so the most recently awakened component wins.
    /// </summary>
    private static RailsMgr instance;
    /// <summary>
    /// Absolute time, in the units of Main.getTime, at which a buy_through step advances by itself.
    /// StartStep sets it and FixedUpdate checks it.
    /// </summary>
    private double m_forceStepTime;
    /// <summary>
    /// Arms the buy_through timer. It is cleared when the timer fires, when a buy_through step
    /// ends, and on Reset.
    /// </summary>
    private bool m_forceTimerSet;
    /// <summary>
    /// Bouncing arrows that FindObjects placed over world entities. EndStep and Reset destroy them.
    /// </summary>
    private List<GameObject> m_worldArrows;
    /// <summary>
    /// Which side the last talking-head window used. StartStep compares it with the new step's side
    /// to decide whether the window slides in.
    /// </summary>
    private bool m_lastTalkingHeadWasFlipped;
    /// <summary>
    /// Lets FTUEHideUILogic replay the saved rail's UI tags only once. Reset sets it again, but
    /// only when the HUD exists.
    /// </summary>
    private bool m_needsUpdating = true;
    private bool m_hideActionIcons;
    /// <summary>
    /// Set by OnTerrainTap on every terrain tap while a rail is enabled. CanTriggerSpell returns it
    /// during tut_attarck_tower steps.
    /// </summary>
    public bool spellSwitchOn = true;
    /// <summary>
    /// StartStep sets this to true and clears it for persistence_disabled_this_step steps.
    /// OnCheckpointPassed forces it to true while saving and then restores it.
    /// </summary>
    public bool persistenceEnabledThisStep;
    public bool omniataNextAction;
    /// <summary>
    /// Deploy slot (index 1 of the deploy window) that the tutorial repurposed. The
    /// use_ftue_hero_spell callback refreshes it, so it must be set before such a step runs.
    /// </summary>
    private DeployTroopsSlotController m_deploySlot;
    /// <summary>
    /// Read through ActiveSpell. A use_ftue_hero_spell step sets it to false, and it becomes true
    /// again when that step's callback finds enough spell points, or on Reset.
    /// </summary>
    private bool m_enableSpell = true;
    public bool RailEnqueued;

    /// <summary>
    /// Registers this component as the singleton that the rest of the game reaches through
    /// Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Global access point. The setter is private, so only Awake changes the instance.
    /// </summary>
    public static RailsMgr Instance
    {
        get
        {
            return RailsMgr.instance;
        }
        private set
        {
            RailsMgr.instance = value;
        }
    }
    /// <summary>
    /// Add tutorial hero OR materials, not occupying the amount of space, without affecting the count
    /// </summary>
    public void AddHeroOrMaterialParts(TagEnum _tag, int count)
    {
        // A NULL tag is ignored, so a step whose RESOURCE_NAME does not resolve grants nothing.
        if (TagEnum.NULL != _tag)
        {
            // SimSubtract and SimAdd are called with the same count. When the total already
            // reaches count, the amount is taken off and put back. Example: with a total of 5 and
            // a count of 3, the total goes 5 → 2 → 5. With a total of 1 and a count of 3, only the
            // add runs, so it becomes 4.
            if (Main.GetInstance().pm.GetTotalStat(_tag) >= count)
            {
                Main.GetInstance().pm.SimSubtract(_tag, count);
            }
            Main.GetInstance().pm.SimAdd(_tag, count);
            // The analytics record is written with the full count in both branches.
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(_tag, count, BgAnalysis.ChangeReason.UNLOCK_HERO);
        }
    }

    /// <summary>
    /// only lock Hero Name 
    /// </summary>
    /// <param name="heroName"></param>
    public void LockHeroName(TagEnum heroName)
    {
        if (TagEnum.NULL != heroName)
        {
            // The lookup goes through the player's hero dictionary, so a tag that has no entry
            // changes nothing.
            Dictionary<TagEnum, HeroData> HerosDic = Main.GetInstance().pm.GetHero().GetHerosDic();
            foreach (KeyValuePair<TagEnum, HeroData> entry in HerosDic)
            {
                // Only a hero that is present and not already locked gets SetHeroLock. The loop
                // stops at the first match.
                if (entry.Key == heroName && !entry.Value.IsHeroLock)
                {
                    Main.GetInstance().pm.GetHero().SetHeroLock(heroName);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine behind every advance. It waits for the end of the frame, so all handlers that fire
    /// in the same frame see the same current step. The queued flag makes a second call in that
    /// frame exit at once. For example, a click handler and the buy_through timer both calling
    /// NextStep still move the rail by only one step.
    /// </summary>
    private IEnumerator _NextStep()
    {
        if (this.m_isNextStepQueued)
        {
            yield break;
        }
        this.m_isNextStepQueued = true;
        yield return new WaitForEndOfFrame();
        // The flag is cleared before the step change, so a NextStep issued from inside EndStep or
        // StartStep (such as advance_immediately) queues a new advance.
        this.m_isNextStepQueued = false;
        // Go clears the current step, so a null step here with a rail id set means the rail has
        // just begun and its first step starts.
        if (this.m_currentStep == null)
        {
            if (this.m_railId != null)
            {
                this.m_currentStep = this.m_currentSteps[0];
                this.StartStep(this.m_currentStep);
            }
        }
        else
        {
            // The finishing step is torn down before the decision, so its windows, arrows and
            // timers are gone whether the rail continues or ends.
            this.EndStep(this.m_currentStep);
            // The rail ends at its last step or at any step tagged end_rails. With 3 steps, the
            // step at index 2 gives 2 >= 2 and ends the rail, while index 1 moves on to index 2.
            if (this.m_currentSteps.IndexOf(this.m_currentStep) >= this.m_currentSteps.Count - 1 || this.m_currentStep.config.tags.Contains(TagEnum.end_rails))
            {
                // An end_rails step frees a selection that a lock_selection step left locked, so
                // normal input returns.
                if (this.m_currentStep.config.tags.Contains(TagEnum.end_rails) && Main.GetInstance().inputHandler.IsFTUESelectionLocked)
                {
                    Main.GetInstance().GameInput.FTUEUnlockSelection();
                }
                // Clearing these three fields returns the gate queries to their defaults and turns
                // off the tap and raycast filtering.
                this.m_enabled = false;
                this.m_currentStep = null;
                this.m_railId = null;
                if (this.m_arrow != null)
                {
                    Util.FadeOutArrow(this.m_arrow);
                    this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
                }
            }
            else
            {
                // The finishing step is kept as the previous step so OnSummonTroops can carry its
                // surplus into the next one.
                this.m_previousStep = this.m_currentStep;
                this.m_currentStep = this.m_currentSteps[this.m_currentSteps.IndexOf(this.m_currentStep) + 1];
                this.StartStep(this.m_currentStep);
            }
        }
    }

    // 当前步骤允许晋级
    public bool AllowAgeUp()
    {
        // Like the other tag queries in this class, this reads only the current step's tags and
        // returns false when no step is active.
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.allow_age_up));
    }

    // 当前步骤允许结束战斗
    public bool AllowEndBattle()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.allow_end_battle));
    }

    // 当前步骤使用速度加持续建造时间
    public bool TutUseRush()
    {
        // True only for a create_ftue_hero step that also defines AMOUNT, CHECK_BUILDING_NAME and
        // PERCENT. StartStep reads AMOUNT and OnAttarckBuildingCheck reads CHECK_BUILDING_NAME.
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.create_ftue_hero) && Instance.CurrentStep().config.attribs.ContainsKey("AMOUNT") && Instance.CurrentStep().config.attribs.ContainsKey("CHECK_BUILDING_NAME") && Instance.CurrentStep().config.attribs.ContainsKey("PERCENT"));
    }

    // 当前步骤攻击新手塔
    public bool AttarckFuteTower()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.tut_attarck_tower));
    }

    // 调出新手法师
    public void AddTutSpell(TagEnum spellName)
    {
        // Needs a DeployTroopsWinController in the scene with at least two slot controllers,
        // because slot 1 is overwritten to show the spell.
        DeployTroopsWinController deployTroopsWinController = FindObjectOfType<DeployTroopsWinController>();
        DeployTroopsSlotController deployTroopsSlotController = deployTroopsWinController.m_slotControllers[1];
        // The slot is reset field by field to a count of 0, level 1 and spell-only flags, so
        // nothing from the troop it showed before is left in it.
        deployTroopsSlotController.SetCount(0);
        deployTroopsSlotController.gameObject.name = Tag.GetStringFromTag(spellName);
        deployTroopsSlotController.SetName(Tag.GetStringFromTag(spellName));
        deployTroopsSlotController.SetType(spellName);
        deployTroopsSlotController.SetLevel(1);
        deployTroopsSlotController.SetSelected(false);
        deployTroopsSlotController.IsSpell = true;
        deployTroopsSlotController.IsDonatedTroops = false;
        deployTroopsSlotController.IsMercenaryArmy = false;
        deployTroopsSlotController.IsGeneral = false;
        deployTroopsSlotController.IsDefaultSelection = false;
        deployTroopsSlotController.UpdateUI();
        deployTroopsSlotController.UpdateSprite();
        // The slot's label shows the spell point value from SpellMgr instead of a troop count.
        deployTroopsSlotController.m_spells.text = SpellMgr.instance.GetSpellPoint(spellName).ToString();
        // The grid is repositioned and the selected-troop window is re-initialised so that both
        // reflect the changed slot.
        deployTroopsWinController.spellGrid.GetComponent<UIGrid>().repositionNow = true;
        deployTroopsWinController.selectedTroopWin.GetComponent<SelectedTroopWinController>().Init();
        // The slot is remembered so that the use_ftue_hero_spell callback in StartStep can refresh
        // it later.
        m_deploySlot = deployTroopsSlotController;
    }

    // 调出新手英雄
    private void AddFtueHeroToMTroops(TagEnum heroName)
    {
        // 将英雄开启战略属性
        HeroData heroData = Main.GetInstance().pm.GetHero().GetHerosDic()[heroName];
        // Every spell of the hero goes into the spell inventory at its current level. Only spells
        // above level 0 also get the two strategy passives applied.
        foreach (KeyValuePair<TagEnum, HeroSpellData> pair in heroData.Spells)
        {
            if (pair.Value.Level > 0)
            {
                Main.GetInstance().pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, heroName, TagEnum.passiveSpell_enable_strategy_7);
                Main.GetInstance().pm.GetHero().ApplyHeroSpell(pair.Key, pair.Value.Level, heroName, TagEnum.passiveSpell_enable_strategy_3);
            }
            SpellMgr.instance.AddToSpellInventory(pair.Key);
            SpellMgr.instance.SetSpellLevel(pair.Key, pair.Value.Level);
        }

        // 设置新手英雄可以调出
        TagEnum key = heroName;
        // These calls let the hero be deployed as a single unit: one in the current troops, a tray
        // maximum of one, and one troop model in the list.
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        troopMgr.GetCurrentTroops()[key].Set(ref TroopMgr.troopCountCoefficients, 1);
        troopMgr.SetMaxNumTroopsInTray(key, 1);
        if (TagEnum.NULL != key)
        {
            // This troop model is appended only for a real tag. OnFinishBattleStartRail later
            // unloads the passives applied above.
            troopMgr.GetTroopsList().Add(new TroopModel(key, 1, Main.GetInstance().pm.GetNation(), 1, 1, null, 0));
        }

        // Prepares the battle UI after the troop list has changed, so the new hero shows up there.
        WinMgr.GetInstance().PrepareUIForCTWAttack();
    }

    // 在原英雄可解锁列表中移除新手英雄
    private void UnDeployHero(TagEnum heroName)
    {
        TagEnum type = heroName;
        EntityController InDeployEntity = null;
        // IsInDeploy fills the entity through the ref argument. It stays null when the hero is not
        // deployed, and then nothing is changed.
        Util.IsInDeploy(type, ref InDeployEntity);
        if (InDeployEntity != null)
        {
            InDeployEntity.SetDeployGeneral(TagEnum.NULL);
        }
    }

    // 在待调出新手英雄列表中删除新手英雄
    private void DeleteFtueHeroToMTroops(TagEnum heroName)
    {
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        TroopModel tm = troopMgr.GetTroopsList().Find(x => x.troopType == TagEnum.general_alexander);
        troopMgr.GetTroopsList().Remove(tm);
    }

    // 游戏引导状态（是否可执行法术）
    public bool CanTriggerSpell()
    {
        // Outside tut_attarck_tower steps spells are always allowed. Inside them, the result
        // follows the spellSwitchOn value set by the latest terrain tap.
        if (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.tut_attarck_tower))
        {
            return spellSwitchOn;
        }
        return true;
    }

    // 检测引导步骤中需要摧毁的建筑
    public void OnAttarckBuildingCheck(EntityController ec, int amount = 0)
    {
        // Counts only when the step has both summon_troops and create_ftue_hero and the entity's
        // id matches CHECK_BUILDING_NAME. Enum.Parse runs only after both tag checks pass, and it
        // throws if the attribute does not name a TagEnum member.
        if (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.summon_troops)
            && this.m_currentStep.config.tags.Contains(TagEnum.create_ftue_hero) && (ec.entityId == (TagEnum)Enum.Parse(typeof(TagEnum), this.m_currentStep.config.attribs["CHECK_BUILDING_NAME"])))
        {
            // DesiredAmount comes from AMOUNT in StartStep. Example: with AMOUNT 300, reports of
            // 120, 120 and 100 give 120, 240 and 340, so the third report advances the step. With
            // the default amount of 0 the count does not change.
            this.m_currentStep.CurrentAmount += amount;
            if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
            {
                this.NextStep();
            }
        }
    }

    public void OnDestroyBuildingCheck()
    {
        // Any building-destroyed report during a tut_attarck_tower step advances the step. The
        // building is not checked.
        if (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.tut_attarck_tower))
        {
            this.NextStep();
        }
    }

    // 允许自由法术
    public bool AllowFreedom()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.allow_freedom));
    }
    // 允许使用法术
    public bool ActiveSpell()
    {
        // False from the start of a use_ftue_hero_spell step until its camera callback finds
        // enough spell points, and true at all other times.
        return m_enableSpell;
    }

    // 允许底下5次免费施法
    public bool AllowFreeUnderFive()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.allow_free_under_five));
    }

    public bool CanHoldRepeatClick()
    {
        // Returns false only while a step without the purchase tag is active. It returns true when
        // no step is active or during a purchase step.
        if (this.m_currentStep != null && !this.m_currentStep.config.tags.Contains(TagEnum.purchase))
        {
            return false;
        }
        return true;
    }

    public void CheckBattleWinFtueConditions()
    {
        // The battle-win rail is offered only when the event system is on, an event is active and
        // the player meets the event's age requirement.
        if (GlobalVars.CTW_EVENTS_ENABLED && GlobalVars.CTW_EVENT_ACTIVE && Main.GetInstance().campaignMgr.GetCTWEventMgr().DoesPlayerMeetAgeRequirement(Main.GetInstance().pm))
        {
            TagEnum eventId = Main.GetInstance().campaignMgr.GetCTWEventMgr().GetCurrentCTWEventID();
            this.DoBattleWinFtue(eventId);
        }
    }

    public RailStep CurrentStep()
    {
        return this.m_currentStep;
    }

    private void DoBattleWinFtue(TagEnum eventId)
    {
        // Only the mongol_invasion event has a rail. The finished stat, which EndStep sets, keeps
        // it from running a second time.
        if (eventId == TagEnum.mongol_invasion && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_mongol_invasion_ftue_finished) <= 0)
        {
            // The rail id is the event tag's name as a string, and the rail starts at once.
            this.Go(Convert.ToString(eventId), true);
        }
    }

    public void CheckDeployHeroFinish(bool finish)
    {
        // Advances on any successful deploy report, whatever step is current.
        if (finish)
        {
            this.NextStep();
        }
    }

    /// <summary>
    /// Tears down what StartStep set up for a step, and also performs the actions a step has on
    /// completion. _NextStep calls it for the finishing step, Finish calls it for every step in the
    /// rail, and StartStep calls it for steps that end as soon as they start.
    /// </summary>
    public void EndStep(RailStep step)
    {
        if (step.config.tags.Contains(TagEnum.buy_through))
        {
            this.m_forceTimerSet = false;
        }
        if (step.config.tags.Contains(TagEnum.talking_head) || step.config.tags.Contains(TagEnum.replace_name))
        {
            if (step.config.tags.Contains(TagEnum.genghis_talking))
            {
                WinMgr.GetInstance().genghisTalkingHeadsWin.Hide();
            }
            else if (step.config.tags.Contains(TagEnum.talking_helmet))
            {
                WinMgr.GetInstance().talkingHeadsHelmetWin.Hide();
            }
            else
            {
                // The plain talking-head window stays open when the step after the current one is
                // also a plain talking head, so consecutive dialogue lines reuse the window
                // without hiding it. The look-ahead uses the current step's position, not the
                // position of the step passed in.
                bool hideTalkingHead = true;
                if (this.m_currentSteps.IndexOf(this.m_currentStep) + 1 < this.m_currentSteps.Count)
                {
                    RailStep nextStep = this.m_currentSteps[this.m_currentSteps.IndexOf(this.m_currentStep) + 1];
                    if (nextStep.config.tags.Contains(TagEnum.talking_head) && !nextStep.config.tags.Contains(TagEnum.genghis_talking) && !nextStep.config.tags.Contains(TagEnum.talking_helmet))
                    {
                        hideTalkingHead = false;
                    }
                }
                if (hideTalkingHead)
                {
                    WinMgr.GetInstance().talkingHeadsWin.Hide();
                }
            }
            if (step.config.tags.Contains(TagEnum.show_continue_button))
            {
                if (step.config.tags.Contains(TagEnum.genghis_talking))
                {
                    WinMgr.GetInstance().genghisTalkingHeadsWin.HideContinueButton();
                }
                else if (step.config.tags.Contains(TagEnum.talking_helmet))
                {
                    WinMgr.GetInstance().talkingHeadsHelmetWin.HideContinueButton();
                }
                else
                {
                    WinMgr.GetInstance().talkingHeadsWin.HideContinueButton();
                }
            }
        }
        // The flipped windows choose the helmet variant with talking_helmet_flip rather than
        // talking_helmet, which matches the tags StartStep used to show them.
        if (step.config.tags.Contains(TagEnum.talking_head_flip))
        {
            if (step.config.tags.Contains(TagEnum.genghis_talking))
            {
                WinMgr.GetInstance().genghisTalkingHeadsFlipWin.Hide();
            }
            else if (step.config.tags.Contains(TagEnum.talking_helmet_flip))
            {
                WinMgr.GetInstance().talkingHeadsHelmetFlipWin.Hide();
            }
            else
            {
                WinMgr.GetInstance().talkingHeadsFlipWin.Hide();
            }
            if (step.config.tags.Contains(TagEnum.show_continue_button))
            {
                if (step.config.tags.Contains(TagEnum.genghis_talking))
                {
                    WinMgr.GetInstance().genghisTalkingHeadsFlipWin.HideContinueButton();
                }
                else if (step.config.tags.Contains(TagEnum.talking_helmet_flip))
                {
                    WinMgr.GetInstance().talkingHeadsHelmetFlipWin.HideContinueButton();
                }
                else
                {
                    WinMgr.GetInstance().talkingHeadsFlipWin.HideContinueButton();
                }
            }
        }
        // A follow component on the camera comes from FindObjects. Removing it also unlocks the
        // camera pan that was locked along with it.
        if (Camera.main.gameObject.GetComponent<UIFollowTarget>() != null)
        {
            UnityEngine.Object.Destroy(Camera.main.gameObject.GetComponent<UIFollowTarget>());
            Util.UnlockCameraPan();
        }
        if (step.config.tags.Contains(TagEnum.show_ftuedroptroops))
        {
            WinMgr.GetInstance().HideFTUEDropTroops();
        }
        if (step.config.tags.Contains(TagEnum.show_ftuedroptroops_one_point))
        {
            WinMgr.GetInstance().HideFTUEDropTroopsOnePoint();
        }
        if (step.config.tags.Contains(TagEnum.show_ftue_deploy_hero_amiamtion))
        {
            WinMgr.GetInstance().HideFTUEDeployHeroWin();
        }
        // The world arrows are destroyed but the list is not cleared here. The next FindObjects
        // call replaces the list.
        if (step.config.tags.Contains(TagEnum.world) && step.config.tags.Contains(TagEnum.arrow) && this.m_worldArrows != null)
        {
            foreach (GameObject arrow in this.m_worldArrows)
            {
                UnityEngine.Object.Destroy(arrow);
            }
        }
        if (step.config.tags.Contains(TagEnum.world) && step.config.tags.Contains(TagEnum.delayed_arrow) && this.m_worldArrows != null)
        {
            foreach (GameObject arrow in this.m_worldArrows)
            {
                UnityEngine.Object.Destroy(arrow);
            }
        }
        // A step tagged start_new_rail hands over to the rail named in RAIL_ID. Go replaces the
        // step list and advances into the first step of that rail.
        if (step.config.tags.Contains(TagEnum.start_new_rail))
        {
            this.Go(step.config.GetAttribValue("RAIL_ID"), true);
        }

        // ftue need barracks check
        // user must build a barracks when the current ftue step need barracks
        if (step.config.tags.Contains(TagEnum.ftue_barracks_check))
        {
            // Pairs with the check in StartStep. With no barracks, the market switches to the
            // defenses category and the "barracks" rail starts.
            if (Main.GetInstance().tagQuery.Get(TagEnum.barracks).Count < 1)
            {
                WinMgr.GetInstance().SetMarketCategory("defenses");
                this.Go("barracks", true);
            }
        }

        // select the barracks and start the train rail
        if (step.config.tags.Contains(TagEnum.ftue_has_barracks_train_check))
        {
            // When a barracks exists, it is selected before the "train" rail starts, so that
            // rail's steps begin with it selected.
            EntityController barracks = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
            if (barracks != null)
            {
                Main.GetInstance().inputHandler.DoSelect(barracks);
                this.Go("train", true);
            }
        }
        // select the hero plaza and start the click_hero rail
        if (step.config.tags.Contains(TagEnum.ftue_has_hero_plaza_check))
        {
            // The same hand-over as the barracks case, using the hero plaza and the "click_hero"
            // rail.
            EntityController heroPlaza = Main.GetInstance().tagQuery.GetOne(TagEnum.hero_plaza);
            if (heroPlaza != null)
            {
                Main.GetInstance().inputHandler.DoSelect(heroPlaza);
                this.Go("click_hero", true);
            }
        }

        if (step.config.tags.Contains(TagEnum.checkpoint))
        {
            // The save coroutine runs at once up to its first yield, so it writes the position
            // while the finishing step is still current.
            this.StartCoroutine(this.OnCheckpointPassed());
        }
        // Steps with a non-empty FTUE_MILESTONE attribute send that value as an analytics event
        // when they end.
        string attribValue = step.config.GetAttribValue("FTUE_MILESTONE");
        if (!string.IsNullOrEmpty(attribValue))
        {
            Analytics.Platform.FTUEEvent(attribValue);
        }



        // 结束引导
        if (step.config.tags.Contains(TagEnum.end_rails))
        {
            // Relies on the arrow that Go created. The arrow is hidden the same way as everywhere
            // else in this class.
            Util.FadeOutArrow(this.m_arrow);
            this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
        }
        if (step.config.tags.Contains(TagEnum.initial_ftue_finished))
        {
            // Marks the initial guidance as finished and flags that post-guidance assets are
            // required. If asset bundles are still downloading, a global
            // "finish_asset_load_screen" message is shown.
            Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1, BgAnalysis.GETRESON.NONE);
            Main.GetInstance().PostFTUEAssetsRequired = true;
            if (AssetBundleDownloader.Status != AssetBundleDownloader.State.Complete)
            {
                Analytics.GetEvent<DialogEvent>(null).GlobalMessage("finish_asset_load_screen", string.Empty, 0);
            }
            else
            {
                DBG.Log("Finished the FTUE and asset bundles are finished, too!");
            }
            AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN");
            UnityEngine.Debug.LogError("Guide End===========>" + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
        }
        if (step.config.tags.Contains(TagEnum.mongol_invasion_ftue_finished))
        {
            // Sets the stat that DoBattleWinFtue checks and saves at once, so the invasion rail is
            // not offered again after a restart.
            Main.GetInstance().pm.SimAdd(TagEnum.STAT_mongol_invasion_ftue_finished, 1);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_mongol_invasion_ftue_finished, 1, BgAnalysis.GETRESON.NONE);
            Main.GetInstance().SavePlayerModel();
        }
        // 游戏引导
        if (step.config.tags.Contains(TagEnum.omniata_next_action))
        {
            this.omniataNextAction = true;
        }
        if (step.config.tags.Contains(TagEnum.register_push_notifications))
        {
            // The delay is in milliseconds and a negative value counts as positive. Example: -2500
            // becomes 2500 and then 2.5 seconds before the push registration prompt and its stat
            // update.
            float delayMs = Mathf.Abs((float)step.config.GetAttribInt("REGISTER_NOTIFICATIONS_DELAY"));
            float seconds = delayMs / 1000f;
            Util.WaitSeconds(seconds, delegate ()
            {
                NativeServices.RegisterRemoteNotifications();
                Main.GetInstance().pm.SimAdd(TagEnum.STAT_PUSH_NOTIFY_PROMPT, 1);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_PUSH_NOTIFY_PROMPT, 1, BgAnalysis.GETRESON.NONE);
            });
        }
        if (step.config.tags.Contains(TagEnum.show_continue_button))
        {
            // The counselor sound plays when a step that showed a continue button ends.
            AudioMgr.Play(TagEnum.ftue_counselor_pop_up);
        }
        if (step.config.tags.Contains(TagEnum.show_world_war_hud))
        {
            WinMgr.GetInstance().ShowWorldWarHud();
        }
    }

    private void ErasePosition()
    {
        // Writes "-1" and null instead of removing the keys. LoadObject treats a null or empty
        // rail, or a step index of -1, as nothing to resume.
        Dictionary<string, string> attribs = Main.GetInstance().pm.attribs.attribs;
        attribs["rail_child"] = "-1";
        attribs["rail"] = null;
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Polls each fixed update until the tag query finds at least one entity for the name. It then
    /// places a bouncing arrow on every match and, except on delayed_arrow steps, centers the
    /// camera on the last match, follows it and locks panning. EndStep removes the follow component
    /// and unlocks panning again.
    /// </summary>
    private IEnumerator FindObjects(string name)
    {
        // The limit is ten times the target frame rate, for example 600 empty passes at 60.
        // Reaching it only logs a warning on each further empty pass, and polling goes on until
        // entities appear.
        int timeOut = Application.targetFrameRate * 10;
        int timeOutCounter = 0;
        EntityController cameraCenterEntity = null;
        // A new list is created on each call, so arrows from an earlier call are no longer tracked
        // here.
        this.m_worldArrows = new List<GameObject>();
        bool didFindObjects = false;
        while (!didFindObjects)
        {
            IList<EntityController> entities = Main.GetInstance().tagQuery.GetByString(name);
            if (entities.Count <= 0)
            {
                if (++timeOutCounter >= timeOut)
                {
                    Debug.LogWarning(string.Format("Can't find {0}", name));
                }
                yield return new WaitForFixedUpdate();
            }
            else
            {
                didFindObjects = true;
                foreach (EntityController tc in entities)
                {
                    GameObject arrow = Util.BounceArrowOnObject(tc);
                    this.m_worldArrows.Add(arrow);
                    cameraCenterEntity = tc;
                }
                // The tag is read from the current step when the entities are found, which may be
                // later than the call that started the search.
                if ((cameraCenterEntity != null) && !this.m_currentStep.config.tags.Contains(TagEnum.delayed_arrow))
                {
                    Util.CenterCameraOnIsoPosition(cameraCenterEntity.isobody.position, delegate ()
                    {
                        Camera.main.gameObject.AddComponent<UIFollowTarget>().target = cameraCenterEntity.display.display.transform;
                        Util.LockCameraPan();
                    });
                }
            }
        }
    }

    /// <summary>
    /// Finish the current rails session or stop it if we are in one
    /// </summary>
    public void Finish()
    {
        // The arrow is hidden even when no rail is running.
        if (this.m_arrow != null)
        {
            Util.FadeOutArrow(this.m_arrow);
            this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
        }
        // Every step of the rail is ended, not only the current one, so each step's teardown and
        // completion actions run. These include tag-driven actions such as stat increments or
        // starting another rail.
        if ((this.m_currentStep != null) && this.m_enabled)
        {
            foreach (RailStep step in this.m_currentSteps)
            {
                this.EndStep(step);
            }
            this.m_enabled = false;
            this.m_currentStep = null;
            this.m_railId = null;
        }
    }

    private void FixedUpdate()
    {
        // Auto-advance for buy_through steps. The timer is disarmed before advancing, so it fires
        // only once.
        if (this.m_forceTimerSet && (Main.getTime() > this.m_forceStepTime))
        {
            this.m_forceTimerSet = false;
            this.NextStep();
        }
        if (this.m_currentStep != null)
        {
            if (this.m_currentStep.config.tags.Contains(TagEnum.ui))
            {
                // On ui arrow steps the arrow follows its target every fixed update once the
                // counter reaches DesiredAmount. A delayed_arrow step therefore keeps it still
                // until its tap count is reached.
                if (this.m_currentStep.config.tags.Contains(TagEnum.arrow) || this.m_currentStep.config.tags.Contains(TagEnum.delayed_arrow))
                {
                    if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
                    {
                        this.m_currentStep.UpdatePositionAndRotationOfArrow(this.m_arrow);
                    }
                }
            }
            // Every fixed update, if the selection is empty or lacks the ENSURE_SELECT_OBJECT tag,
            // it is cleared and the first entity with that tag is selected again. The player
            // cannot keep another selection during this step.
            if (this.m_currentStep.config.tags.Contains(TagEnum.ensure_selection))
            {
                EntityController currentlySelectedObject = GameInputArbitrator.currentlySelectedObject;
                TagEnum tag = Tag.GetTagFromString(this.m_currentStep.config.GetAttribValue("ENSURE_SELECT_OBJECT"));
                if ((currentlySelectedObject == null) || !currentlySelectedObject.HasTag(tag))
                {
                    Main.GetInstance().inputHandler.DoUnselect(false);
                    EntityController tc2 = Main.GetInstance().tagQuery.GetOne(tag);
                    if (tc2 != null)
                    {
                        Main.GetInstance().inputHandler.DoSelect(tc2, false);
                    }
                }
            }
        }
    }


    /// <summary>
    /// FTUE: UI hide and show logic 
    /// </summary>
    private void FTUEHideUILogic()
    {
        // Runs once per arming, and only when a saved rail exists. It replays the UI-visibility
        // tags of the saved rail's steps from the first up to and including the saved index, so a
        // resumed session shows the HUD as the rail had left it.
        if (Main.GetInstance().pm.attribs.attribs.ContainsKey("rail") && Main.GetInstance().pm.attribs.attribs["rail"] != null && m_needsUpdating)
        {
            m_needsUpdating = false;
            string railId = Main.GetInstance().pm.attribs.attribs["rail"];
            int railChild = 0;
            // A failed parse leaves 0. Tags are applied in step order, so a later
            // enable_add_buttons overrides an earlier disable_add_buttons.
            int.TryParse(Main.GetInstance().pm.attribs.attribs["rail_child"], out railChild);
            int i = 0;
            foreach (RailStepConfig rsc in RailConfig.GetRailConfig(railId).railSteps)
            {
                RailStep step = new RailStep(rsc);
                {
                    if (step.config.tags.Contains(TagEnum.hide_bottom_ui_anchors))
                    {
                        WinMgr.GetInstance().HideBottomRightAndLeftAnchors();
                        WinMgr.GetInstance().HideLAYPWin();
                    }
                    if (step.config.tags.Contains(TagEnum.disable_add_buttons))
                    {
                        WinMgr.GetInstance().ShowAddButtons = false;
                    }
                    if (step.config.tags.Contains(TagEnum.enable_add_buttons))
                    {
                        WinMgr.GetInstance().ShowAddButtons = true;
                    }
                    if (step.config.tags.Contains(TagEnum.show_bottom_left_ui_anchor))
                    {
                        WinMgr.GetInstance().ShowBottomLeftAnchor();
                    }
                    if (step.config.tags.Contains(TagEnum.show_bottom_right_ui_anchor))
                    {
                        WinMgr.GetInstance().ShowBottomRightAnchor();
                    }
                    if (step.config.tags.Contains(TagEnum.show_layp_win))
                    {
                        WinMgr.GetInstance().ShowLAYPWin();
                    }
                }
                i++;
                // The counter is raised before the comparison, so the saved index is included.
                // Example: rail_child "2" processes steps 0, 1 and 2 and stops when the count
                // reaches 3. A value of "-1" still processes step 0.
                if (i > railChild)
                    break;
            }
        }
    }

    public void Go(string railId, bool startNextStep = true)
    {
        // An unknown rail id is logged and the running rail is left as it was.
        if (RailConfig.GetRailConfig(railId) == null)
        {
            DBG.Log("tried to start nonexistent RailID: " + railId, DBG.LogSeverity.ERROR);
        }
        else
        {
            this.m_railId = railId;
            if (!Main.GetInstance().inputHandler.IsFTUESelectionLocked)
            {
                Main.GetInstance().GameInput.FTUEUnlockSelection();
            }
            // Each start gets new RailStep objects, so counters and delayed-arrow flags begin
            // clean even when the same rail runs again.
            this.m_currentStep = null;
            this.m_currentSteps = new List<RailStep>();
            foreach (RailStepConfig rsc in RailConfig.GetRailConfig(this.m_railId).railSteps)
            {
                this.m_currentSteps.Add(new RailStep(rsc));
            }
            // The arrow hierarchy is built only once: root, container and sprite on the HUD layer
            // under the UI root. The sprite is offset down by 250 times its world y scale, the
            // container is rotated -90 degrees about z, and the root is disabled until a step
            // positions it.
            if (this.m_arrow == null)
            {
                GameObject go = UIAssetMgr.LoadPrefab("arrowSprite", true);
                this.m_arrow = new GameObject("arrowContainer");
                this.m_arrowSpriteContainer = new GameObject("spriteContainer");
                this.m_arrowSprite = UnityEngine.Object.Instantiate(go) as GameObject;
                this.m_arrowSpriteContainer.SetActive(true);
                this.m_arrowSprite.SetActive(true);
                this.m_arrow.layer = LayerMask.NameToLayer("HUD");
                this.m_arrowSprite.layer = LayerMask.NameToLayer("HUD");
                this.m_arrowSpriteContainer.layer = LayerMask.NameToLayer("HUD");
                Util.Parent(this.m_arrow, Main.GetInstance().uiRoot);
                Util.Parent(this.m_arrowSpriteContainer, this.m_arrow);
                Util.Parent(this.m_arrowSprite, this.m_arrowSpriteContainer);
                this.m_arrow.transform.position = new Vector3(this.m_arrow.transform.position.x, this.m_arrow.transform.position.y, 0f);
                Transform transform = this.m_arrowSprite.transform;
                transform.position -= new Vector3(0f, 250f * this.m_arrowSprite.transform.lossyScale.y, 0f);
                this.m_arrowSpriteContainer.transform.eulerAngles = new Vector3(this.m_arrowSpriteContainer.transform.eulerAngles.x, this.m_arrowSpriteContainer.transform.eulerAngles.y, -90f);
                Util.DisableGameObject(this.m_arrow);
                Util.FtueArrowBounce(this.m_arrowSprite);
            }
            // LoadObject passes false so it can choose the step itself instead of starting at the
            // first one.
            if (startNextStep)
            {
                this.NextStep();
            }
        }
    }

    // 是否需要加速款进行购买
    public bool IsBuyThroughStep()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.buy_through));
    }

    public bool IsGuiding()
    {
        // True whenever a step is current. Go clears the current step, so this is false from Go
        // until the queued advance starts the first step.
        return (this.m_currentStep != null);
    }

    public bool IsEnabled()
    {
        return this.m_enabled;
    }

    public bool IsFinishHuntStep()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.finish_hunt));
    }

    public bool IsFinishReplaceStep()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.finish_replace));
    }

    public bool IsLeaderboardStep()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.show_leaderboard_win));
    }

    // 是否为包含购买步骤
    public bool IsPurchaseStep()
    {
        return (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.purchase));
    }

    // 检测是否需要用户关注
    public bool IsWantingUserAttention()
    {
        if (this.m_currentStep != null)
        {
            // allow_goals_blink wins over the other tags. A step that has it together with an
            // arrow or talking head still returns false.
            if (this.m_currentStep.config.tags.Contains(TagEnum.allow_goals_blink))
            {
                return false;
            }
            if (this.m_currentStep.config.tags.Contains(TagEnum.arrow) || this.m_currentStep.config.tags.Contains(TagEnum.talking_head) || this.m_currentStep.config.tags.Contains(TagEnum.talking_head_flip))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// load rail from pm
    /// </summary>
    public void LoadObject()
    {
        // Resumes only at the peaceful home. The rail is rebuilt without advancing, and the saved
        // index is used as the current step. Example: rail "x" with rail_child "3" starts step 3
        // directly.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            Dictionary<string, string> attribs = Main.GetInstance().pm.attribs.attribs;
            if (attribs.ContainsKey("rail") && attribs.ContainsKey("rail_child"))
            {
                string railId = attribs["rail"];
                int stepIndex = int.Parse(attribs["rail_child"]);
                if (!string.IsNullOrEmpty(railId) && (stepIndex != -1))
                {
                    DBG.Log(string.Format("Resuming rail {0} at position {1}.", railId, stepIndex));
                    this.Go(railId, false);
                    this.m_currentStep = this.m_currentSteps[stepIndex];
                    // Previous and current are the same step after a resume, so OnSummonTroops can
                    // count surplus against the resumed step itself.
                    this.m_previousStep = this.m_currentStep;
                    this.StartStep(this.m_currentStep);
                }
            }
        }
    }

    private void NextStep()
    {
        // Every advance, whether from an event, a timer or a tag, goes through this coroutine
        // start so the guard against double advances applies.
        this.StartCoroutine(this._NextStep());
    }

    public bool NoBattle()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_battle));
    }

    public bool NoCancel()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_cancel));
    }

    public bool NoDebris()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_debris));
    }

    public bool NoEndBattle()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_end_battle));
    }

    public bool NoGather()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_gather));
    }

    public bool NoHunt()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_hunt));
    }

    public bool NoInbox()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_inbox));
    }

    // 添加这些东西是为了在完成第二级步骤之前禁用游戏的某些功能
    public bool NoExpansion()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_expansion));
    }
    public bool NoDetailsShow()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_detailsShow));
    }
    public bool NoUpgrade()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_upgrade));
    }

    public bool NoMapEditor()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_mapeditor));
    }

    public bool NoStore()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_store));
    }

    public bool CantUseSpell()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.cant_use_spell));
    }

    public bool NoWonderChange()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.no_wonder_change));
    }
    public bool HideActionIcons()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.hide_ActionIcons));
    }
    public bool HideHeroActionIcon()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.hideHeroActionIcon));
    }

    private IEnumerator OnCheckpointPassed()
    {
        // Writes the resume point. Normally it is the index after the current step, so a restart
        // continues after the checkpoint; example: a checkpoint at index 4 saves "5". A last step
        // with start_new_rail saves step 0 of the next rail. An end_rails step clears the
        // position. A last step without either tag writes nothing.
        Dictionary<string, string> attributes = Main.GetInstance().pm.attribs.attribs;
        if (!this.m_currentStep.config.tags.Contains(TagEnum.end_rails))
        {
            if (this.m_currentSteps.IndexOf(this.m_currentStep) < (this.m_currentSteps.Count - 1))
            {
                attributes["rail_child"] = (this.m_currentSteps.IndexOf(this.m_currentStep) + 1).ToString();
                attributes["rail"] = this.m_railId;
            }
            else if (this.m_currentStep.config.tags.Contains(TagEnum.start_new_rail))
            {
                attributes["rail_child"] = "0";
                attributes["rail"] = this.m_currentStep.config.GetAttribValue("RAIL_ID");
            }
        }
        else
        {
            attributes["rail_child"] = "-1";
            attributes["rail"] = null;
        }
        // The save waits one fixed update, by which time the next step has usually started.
        yield return new WaitForFixedUpdate();
        // The flag is forced to true only for the save and the flushes and is then restored, so a
        // step tagged persistence_disabled_this_step keeps its setting afterwards.
        bool previousValue = this.persistenceEnabledThisStep;
        this.persistenceEnabledThisStep = true;
        Main.GetInstance().SavePlayerModel();
        Main.GetInstance().FlushPersistenceQueues();
        Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
        this.persistenceEnabledThisStep = previousValue;
    }

    public bool OnFinishBattle()
    {
        // Returns true when the event advanced the rail, so the caller can tell that a rail step
        // consumed the battle end.
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_battle))
        {
            this.NextStep();
            return true;
        }
        return false;
    }

    public void OnFinishBattleEndRail()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_battle_end_rail))
        {
            // The camera is unlocked before Finish, so the camera can move again once the rail is
            // gone.
            Util.UnlockCamera();
            this.Finish();
        }
    }

    public void OnFinishBattleStartRail()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_battle_start_rail))
        {
            // The attribute is read before Go runs, while the finishing step is still current. Go
            // then clears it and queues the first step of the new rail.
            this.EndStep(this.m_currentStep);
            this.Go(this.m_currentStep.config.GetAttribValue("RAIL_ID"), true);
            // 插入通过技能时开启的战略属性（法术）
            HeroData heroData = Main.GetInstance().pm.GetHero().GetHerosDic()[TagEnum.general_alexander];
            // Reverses AddFtueHeroToMTroops for general_alexander: both strategy passives are
            // unloaded from spells above level 0, and every spell is added to the inventory at its
            // level again.
            foreach (KeyValuePair<TagEnum, HeroSpellData> pair in heroData.Spells)
            {
                if (pair.Value.Level > 0)
                {
                    Main.GetInstance().pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, TagEnum.general_alexander, TagEnum.passiveSpell_enable_strategy_7);
                    Main.GetInstance().pm.GetHero().UnLoadHeroSpell(pair.Key, pair.Value.Level, TagEnum.general_alexander, TagEnum.passiveSpell_enable_strategy_3);
                }
                SpellMgr.instance.AddToSpellInventory(pair.Key);
                SpellMgr.instance.SetSpellLevel(pair.Key, pair.Value.Level);
            }
        }
    }

    public void OnFinishClear(int amount)
    {
        // Clear, gather and hunt reports share the same pattern: add the amount and advance at
        // DesiredAmount. Example: with AMOUNT 3, reports of 1, 1 and 1 advance on the third.
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_clear))
        {
            this.m_currentStep.CurrentAmount += amount;
            if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
            {
                this.NextStep();
            }
        }
    }

    public void OnFinishGather(int amount)
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_gather))
        {
            this.m_currentStep.CurrentAmount += amount;
            if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
            {
                // A finished gather step also clears the selection before advancing.
                Main.GetInstance().inputHandler.DoUnselect(false);
                this.NextStep();
            }
        }
    }

    public void OnFinishHunt(int amount)
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_hunt))
        {
            this.m_currentStep.CurrentAmount += amount;
            if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
            {
                this.NextStep();
            }
        }
    }

    public void OnFinishSequence()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.play_sequence))
        {
            this.NextStep();
        }
    }

    public void OnFinishUpgrade(TagEnum itemName, int amount)
    {
        // The += sits inside the condition and runs only after the tag and item checks pass, so
        // reports for other items never change the counter. Example: with AMOUNT 2, two matching
        // upgrades advance the step and a third non-matching one has no effect.
        if ((((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_upgrade)) && (itemName == this.m_currentStep.GetGameObjectTag())) && ((this.m_currentStep.CurrentAmount += amount) >= this.m_currentStep.DesiredAmount))
        {
            this.NextStep();
        }
    }

    public void OnGameObjectTap(EntityController go)
    {
        if (this.m_enabled && (this.m_currentStep != null))
        {
            if (this.m_currentStep.config.tags.Contains(TagEnum.world) && this.m_currentStep.config.tags.Contains(TagEnum.click))
            {
                // A world click matches either the entity's object name or a tag string given by
                // the step's game object name.
                if ((this.m_currentStep.GetGameObjectName() == go.name) || go.GetTagComponent().HasTagByString(this.m_currentStep.GetGameObjectName()))
                {
                    this.NextStep();
                }
            }
            if (this.m_currentStep.config.tags.Contains(TagEnum.click_anywhere))
            {
                this.NextStep();
            }
            // Each tap counts toward DELAYED_TAPS. When the count is reached, the delayed arrow is
            // revealed once: ui steps position the shared arrow, and world steps hide it and
            // search for the target entities. The seen flag stops later taps from starting the
            // search again.
            if (this.m_currentStep.config.tags.Contains(TagEnum.delayed_arrow))
            {
                RailStep step;
                int tapCount;
                (step = this.m_currentStep).CurrentAmount = tapCount = step.CurrentAmount + 1;
                if ((tapCount >= this.m_currentStep.DesiredAmount) && !this.m_currentStep.DelayedArrowSeen)
                {
                    this.m_currentStep.DelayedArrowSeen = true;
                    if (this.m_currentStep.config.tags.Contains(TagEnum.ui))
                    {
                        this.StartCoroutine(this.m_currentStep.PositionAndRotateArrow(this.m_arrow));
                    }
                    else if (this.m_currentStep.config.tags.Contains(TagEnum.world))
                    {
                        Util.FadeOutArrow(this.m_arrow);
                        this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
                        this.StartCoroutine(this.FindObjects(this.m_currentStep.GetGameObjectName()));
                    }
                }
            }
        }
    }

    public void OnPickNameWinClosed()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.show_pick_name_win))
        {
            this.NextStep();
        }
    }

    public void OnPlayerAttacked()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.go_attack))
        {
            this.NextStep();
        }
    }

    public void OnPlayerWentHome()
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.go_home))
        {
            this.NextStep();
        }
    }

    public void OnPurchase(TagEnum itemName, int amount)
    {
        // Same pattern as OnFinishUpgrade. The counter grows only for the step's own item.
        if ((((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.purchase)) && (itemName == this.m_currentStep.GetGameObjectTag())) && ((this.m_currentStep.CurrentAmount += amount) >= this.m_currentStep.DesiredAmount))
        {
            this.NextStep();
        }
    }

    public void OnReplaced(TagEnum itemName, int amount)
    {
        if ((((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.finish_replace)) && (itemName == this.m_currentStep.GetGameObjectTag())) && ((this.m_currentStep.CurrentAmount += amount) >= this.m_currentStep.DesiredAmount))
        {
            this.NextStep();
        }
    }

    // 法术施放完成
    public void OnSummonTroops(TagEnum troopName, int amount)
    {
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.summon_troops))
        {
            // The step's object tag troop acts as a wildcard, so any summoned troop counts.
            if ((troopName == this.m_currentStep.GetGameObjectTag()) || (this.m_currentStep.GetGameObjectTag() == TagEnum.troop))
            {
                if (!this.m_currentStep.config.tags.Contains(TagEnum.no_summon_troops)) // 没有召唤英雄
                {
                    if (!this.m_currentStep.config.tags.Contains(TagEnum.cant_use_spell))   // 使用法术
                    {
                        // Spell points are reset at the start of the battle unless the step has
                        // cant_use_spell, and the spell point window is then shown with the
                        // current value.
                        Main.GetInstance().battleMgr.battleSpellMgr.InitBattleStartSpellPoint();
                    }
                    WinMgr.GetInstance().battleWin.battleSpellPointWin.gameObject.SetActive(true);
                    WinMgr.GetInstance().battleWin.battleSpellPointWin.SetSpellPoint(Main.GetInstance().battleMgr.battleSpellMgr.SpellPoint);
                    this.m_currentStep.CurrentAmount += amount;
                    int summonedCount = this.m_currentStep.CurrentAmount;
                    // Surplus from an immediately preceding summon step for the same troop counts
                    // here. Example: the previous step wanted 3 and reached 5, giving a surplus of
                    // 2. If this step wants 4 and its own count reaches 2, 2 + 2 = 4 advances it.
                    if ((this.m_previousStep != null) && (this.m_previousStep.config.tags.Contains(TagEnum.summon_troops) && (troopName == this.m_previousStep.GetGameObjectTag())))
                    {
                        summonedCount += this.m_previousStep.CurrentAmount - this.m_previousStep.DesiredAmount;
                    }
                    if (summonedCount >= this.m_currentStep.DesiredAmount)
                    {
                        this.NextStep();
                    }
                }
            }
        }
    }

    public void OnTerrainTap(bool _spellSwitchOn = false)
    {
        if (this.m_enabled)
        {
            // During allow_freedom steps a terrain tap clears the selection.
            if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.allow_freedom))
            {
                Main.GetInstance().GameInput.DoUnselect(false);
            }
            if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.click_anywhere))
            {
                this.NextStep();
            }

            // The switch is overwritten on every terrain tap while a rail is enabled. Because the
            // default is false, a plain tap turns spells off during tut_attarck_tower steps, and
            // only a tap that passes true advances the step.
            spellSwitchOn = _spellSwitchOn;
            if (this.m_currentStep != null && this.m_currentStep.config.tags.Contains(TagEnum.tut_attarck_tower) && _spellSwitchOn)
            {
                this.NextStep();
            }
        }
    }

    public void OnUIClick(GameObject gameObject)
    {
        // The three checks are independent. A click on the step's named object advances unless the
        // step has cant_use_spell or not_skip_next_step. click_anywhere advances on any click.
        // action steps count clicks on their object toward AMOUNT.
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.click) && (gameObject.name == this.m_currentStep.GetGameObjectName()))
        {
            AudioMgr.Play(TagEnum.ui_click);
            if (!this.m_currentStep.config.tags.Contains(TagEnum.cant_use_spell)
                && !this.m_currentStep.config.tags.Contains(TagEnum.not_skip_next_step))
            {
                this.NextStep();
            }
        }
        if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.click_anywhere))
        {
            AudioMgr.Play(TagEnum.ui_click);
            this.NextStep();
        }
        if (((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.action)) && (this.m_currentStep.GetGameObjectName() == gameObject.name))
        {
            RailStep step;
            (step = this.m_currentStep).CurrentAmount = step.CurrentAmount + 1;
            AudioMgr.Play(TagEnum.ui_click);
            if (this.m_currentStep.CurrentAmount >= this.m_currentStep.DesiredAmount)
            {
                this.NextStep();
            }
        }
    }

    public RaycastHit[] ProcessWorldRaycastHits(RaycastHit[] hits)
    {
        // Limits what world taps can hit while a rail is enabled. allow_freedom passes every hit.
        // world steps keep only hits on an object named "check", and only when the step also has
        // purchase, otherwise they return an empty array. ui steps block every world hit. All
        // other cases return the hits unchanged.
        if (this.m_enabled)
        {
            if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.allow_freedom))
            {
                return hits;
            }
            List<RaycastHit> keptHits = new List<RaycastHit>();
            if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.world))
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if ((this.m_currentStep.config.tags.Contains(TagEnum.purchase) && (hits[i].transform.name == "check")))
                    {
                        keptHits.Add(hits[i]);
                    }
                }
                // The kept hits are copied into a new array of exactly their count. An empty list
                // gives an empty array.
                RaycastHit[] keptArray = new RaycastHit[keptHits.Count];
                for (int j = 0; j < keptHits.Count; j++)
                {
                    keptArray[j] = keptHits[j];
                }
                return keptArray;
            }
            if ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.ui))
            {
                return new RaycastHit[0];
            }
        }
        return hits;
    }

    public void Reset()
    {
        // Full teardown without running EndStep: arrows, FTUE windows, camera follow and lock,
        // timers and spell flags all go back to their defaults.
        this.m_enabled = false;
        if (this.m_worldArrows != null)
        {
            foreach (GameObject arrow in this.m_worldArrows)
            {
                UnityEngine.Object.Destroy(arrow);
            }
            this.m_worldArrows.Clear();
        }
        if (this.m_arrow != null)
        {
            Util.FadeOutArrow(this.m_arrow);
            this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
        }
        WinMgr.GetInstance().HideFTUEDropTroops();
        WinMgr.GetInstance().HideFTUEDropTroopsOnePoint();
        WinMgr.GetInstance().HideFTUEDeployHeroWin();
        WinMgr.GetInstance().HideTalkingHeadsWins();
        PlayerModel pm = Main.GetInstance().pm;
        if (((pm != null) && (pm.attribs != null)) && (pm.attribs.attribs != null))
        {
            // The position keys are removed rather than set to -1 and null as ErasePosition does.
            // LoadObject then finds no keys, and FTUEHideUILogic finds no rail.
            pm.attribs.attribs.Remove("rail_child");
            pm.attribs.attribs.Remove("rail");
        }
        if (Camera.main.gameObject.GetComponent<UIFollowTarget>() != null)
        {
            Destroy(Camera.main.gameObject.GetComponent<UIFollowTarget>());
        }
        Util.UnlockCamera();
        this.m_forceTimerSet = false;
        this.omniataNextAction = false;
        this.m_currentStep = null;
        this.m_railId = null;
        // The HUD defaults are restored, and the UI replay is armed again, only when the HUD
        // exists.
        if (WinMgr.GetInstance().DoesExist_Hudwin())
        {
            WinMgr.GetInstance().ShowBottomLeftAnchor();
            WinMgr.GetInstance().ShowBottomRightAnchor();
            WinMgr.GetInstance().ShowAddButtons = true;
            ItemPurchaser.baseSqueezeEnabled = false;
            m_needsUpdating = true;
        }
        // 重置法术
        m_enableSpell = true;
        m_deploySlot = null;
        spellSwitchOn = true;
    }

    private void SavePosition()
    {
        Dictionary<string, string> attribs = Main.GetInstance().pm.attribs.attribs;
        // Saves the current step's own index, unlike the checkpoint save that stores the next one,
        // so resuming runs this step again.
        attribs["rail_child"] = this.m_currentSteps.IndexOf(this.m_currentStep).ToString();
        attribs["rail"] = this.m_railId;
        Main.GetInstance().SavePlayerModel();
    }

    public bool ShouldAllowMapEditorAction()
    {
        // These Should… queries are the reverse of the No… gates. They return true when no step is
        // active and false only while the current step carries the blocking tag.
        return ((this.m_currentStep == null) || !this.m_currentStep.config.tags.Contains(TagEnum.no_map_editor_actions));
    }

    public bool ShouldAllowWorldWarAction()
    {
        return ((this.m_currentStep == null) || !this.m_currentStep.config.tags.Contains(TagEnum.no_world_war_actions));
    }

    public bool ShouldCloseMapEditorWindow()
    {
        return ((this.m_currentStep == null) || !this.m_currentStep.config.tags.Contains(TagEnum.no_map_editor_exit));
    }

    public void AddFtueHeroToMTroopsList(TagEnum heroName)
    {
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        if (TagEnum.NULL != heroName)
        {
            troopMgr.GetTroopsList().Add(new TroopModel(heroName, 1, Main.GetInstance().pm.GetNation(), 1, 1, null, 0));
        }
    }

    public void RemoveFtueHeroFromMTroopsList(TagEnum heroName)
    {
        TroopMgr troopMgr = Main.GetInstance().troopMgr;
        if (TagEnum.NULL != heroName)
        {
            // Only the first troop model of that type is removed.
            TroopModel tm = troopMgr.GetTroopsList().Find(x => x.troopType == heroName);
            if (null != tm)
            {
                troopMgr.GetTroopsList().Remove(tm);
            }
        }
    }

    /// <summary>
    /// Applies a step's effects, mostly one independent tag check after another, so a step can
    /// combine many tags. Some tags end the step at once or skip it: check steps, the already-open
    /// window and claim checks, and an already-selected world click target. When that happens, the
    /// remaining handling does not run.
    /// </summary>
    public void StartStep(RailStep step)
    {
        this.m_enabled = true;
        this.persistenceEnabledThisStep = true;
        if (!step.config.tags.Contains(TagEnum.dont_hide_infowin_on_start))
        {
            WinMgr.GetInstance().HideInfoWin();
        }
        // The saved UI state is replayed before the step's own tags, so the step's tags act last.
        this.FTUEHideUILogic();
        // These check steps end as soon as they start when their condition already holds. Their
        // EndStep starts the follow-up rail, and returning here skips the rest of the step.
        if (step.config.tags.Contains(TagEnum.ftue_barracks_check))
        {
            if (Main.GetInstance().tagQuery.Get(TagEnum.barracks).Count < 1)
            {
                this.EndStep(step);
                return;
            }
        }
        if (step.config.tags.Contains(TagEnum.ftue_has_barracks_train_check))
        {
            if (Main.GetInstance().tagQuery.Get(TagEnum.barracks).Count > 0)
            {
                this.EndStep(step);
                return;
            }
        }
        if (step.config.tags.Contains(TagEnum.ftue_has_hero_plaza_check))
        {
            if (Main.GetInstance().tagQuery.Get(TagEnum.hero_plaza).Count > 0)
            {
                this.EndStep(step);
                return;
            }
        }
        if (step.config.tags.Contains(TagEnum.save_position))
        {
            this.SavePosition();
        }
        if (step.config.tags.Contains(TagEnum.erase_position))
        {
            this.ErasePosition();
        }
        // The advance is only queued for the end of the frame, so everything else in this method
        // still runs for this step first.
        if (step.config.tags.Contains(TagEnum.advance_immediately))
        {
            this.NextStep();
        }
        if (step.config.tags.Contains(TagEnum.persistence_disabled_this_step))
        {
            this.persistenceEnabledThisStep = false;
        }
        // Empties every troop camp when the step has on_ftue_battle_complete.
        if (step.config.tags.Contains(TagEnum.on_ftue_battle_complete))
        {
            foreach (EntityController tc in Main.GetInstance().tagQuery.Get(TagEnum.troop_camp))
            {
                tc.RemoveAllTroops();
            }
        }
        if (step.config.tags.Contains(TagEnum.camera_position))
        {
            string attribValue = this.m_currentStep.config.GetAttribValue("CAMERA_POSITION");
            if (string.IsNullOrEmpty(attribValue))
            {
                Debug.LogError(string.Format("CAMERA_POSITION ({0})is not formatted properly", this.m_currentStep.config.GetAttribValue("CAMERA_POSITION")));
            }
            else
            {
                // Expects "X,Y". Example: "12.5,-3" gives x 12.5 and y -3, and the camera pans by
                // the target minus its current position. "1,2,3" fails on the third part, because
                // only two parts are accepted, so nothing pans. A non-numeric part also cancels
                // the pan.
                int partIndex = 0;
                float x = 0f;
                float y = 0f;
                bool isValid = true;
                foreach (string part in attribValue.Split(new char[] { ',' }))
                {
                    float parsed;
                    if ((partIndex < 2) && float.TryParse(part, out parsed))
                    {
                        if (partIndex == 0)
                        {
                            x = parsed;
                        }
                        else if (partIndex == 1)
                        {
                            y = parsed;
                        }
                    }
                    else
                    {
                        isValid = false;
                        Debug.LogError(string.Format("CAMERA_POSITION ({0})is not formatted properly,  Must be \"X,Y\"", this.m_currentStep.config.GetAttribValue("CAMERA_POSITION")));
                    }
                    partIndex++;
                }
                if (isValid)
                {
                    Vector2 currentValue = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);
                    Vector2 target = new Vector2(x, y);
                    Main.GetInstance().GetCameraInputHandler().Pan(target - currentValue);
                }
            }
        }
        if (step.config.tags.Contains(TagEnum.camera_orthographic_size))
        {
            try
            {
                // A value that is missing or not a number lands in the catch, which logs it and
                // leaves the size unchanged.
                CameraHelper.OrthographicSize = float.Parse(this.m_currentStep.config.GetAttribValue("CAMERA_ORTHOGRAPHIC_SIZE"));
            }
            catch
            {
                Debug.LogError(string.Format("CAMERA_ORTHOGRAPHIC_SIZE ({0})is not a float", this.m_currentStep.config.GetAttribValue("CAMERA_ORTHOGRAPHIC_SIZE")));
            }
        }
        // By operator precedence the condition is (neither ui nor arrow, and an arrow exists) or
        // forceHideArrow, so forceHideArrow hides the arrow on any step.
        if (!step.config.tags.Contains(TagEnum.ui) && !step.config.tags.Contains(TagEnum.arrow) && (this.m_arrow != null) || step.config.tags.Contains(TagEnum.forceHideArrow))
        {
            Util.FadeOutArrow(this.m_arrow);
            this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
        }
        // A ui click on a HUD button whose window is already open, or on a claim button when no
        // reward can be claimed, is skipped by advancing at once. None of the other tag handling
        // runs then.
        if (step.config.tags.Contains(TagEnum.ui) && step.config.tags.Contains(TagEnum.click) && (this.m_currentStep.config.GetAttribValue("HUD_BUTTON") == "MarketButton") && WinMgr.GetInstance().marketWin.gameObject.activeSelf)
        {
            this.NextStep();
        }
        else if (step.config.tags.Contains(TagEnum.ui) && step.config.tags.Contains(TagEnum.click) && (this.m_currentStep.config.GetAttribValue("HUD_BUTTON") == "LeaderboardButton") && WinMgr.GetInstance().leaderboardWin.gameObject.activeSelf)
        {
            this.NextStep();
        }
        else if (step.config.tags.Contains(TagEnum.ui) && step.config.tags.Contains(TagEnum.click) && (this.m_currentStep.config.GetAttribValue("CLAIM_BUTTON") == "CLAIM_BUTTON") && !QuestMgr.instance.CanClaimReward())
        {
            this.NextStep();
        }
        else
        {
            // If the world object the step asks the player to tap is already selected, the action
            // window is pointed at it and the step is skipped.
            if (step.config.tags.Contains(TagEnum.world) && step.config.tags.Contains(TagEnum.click))
            {
                TagEnum targetTag = Tag.GetTagFromString(step.GetGameObjectName());
                if ((GameInputArbitrator.currentlySelectedObject != null) && GameInputArbitrator.currentlySelectedObject.GetTagComponent().HasTag(targetTag))
                {
                    ActionWinController.GetInstance().SetEntity(GameInputArbitrator.currentlySelectedObject);
                    this.NextStep();
                    return;
                }
            }
            if (step.config.tags.Contains(TagEnum.delay))
            {
                // DELAY_AMOUNT is read as seconds and parsed as a float, and the step advances
                // when the wait finishes.
                Util.WaitSeconds(float.Parse(step.config.GetAttribValue("DELAY_AMOUNT")), delegate ()
                {
                    this.NextStep();
                });
            }
            if (step.config.tags.Contains(TagEnum.force_select))
            {
                TagEnum selectTag = Tag.GetTagFromString(step.config.GetAttribValue("FORCE_SELECT_OBJECT"));
                // Only the first entity with the FORCE_SELECT_OBJECT tag is selected. When none
                // exists, the selection stays as it is.
                IList<EntityController> selectTargets = Main.GetInstance().tagQuery.Get(selectTag);
                if (selectTargets.Count > 0)
                {
                    Main.GetInstance().inputHandler.DoSelect(selectTargets[0], false);
                }
            }
            if (step.config.tags.Contains(TagEnum.enable_base_squeeze))
            {
                ItemPurchaser.baseSqueezeEnabled = true;
            }
            if (step.config.tags.Contains(TagEnum.disable_base_squeeze))
            {
                ItemPurchaser.baseSqueezeEnabled = false;
            }
            if (step.config.tags.Contains(TagEnum.start_quest))
            {
                QuestMgr.instance.Start();
            }
            if (step.config.tags.Contains(TagEnum.enable_add_buttons))
            {
                WinMgr.GetInstance().ShowAddButtons = true;
            }
            if (step.config.tags.Contains(TagEnum.disable_add_buttons))
            {
                WinMgr.GetInstance().ShowAddButtons = false;
            }
            // Makes every gatherable ready so the step's gather task can be done at once.
            if (step.config.tags.Contains(TagEnum.refresh_gatherables))
            {
                foreach (EntityController tc3 in Main.GetInstance().tagQuery.Get(TagEnum.gatherable))
                {
                    tc3.ForceToBeReady();
                }
            }
            if (step.config.tags.Contains(TagEnum.clear_selection))
            {
                Main.GetInstance().GameInput.DoUnselect(false);
            }
            // Ends the step straight away, and EndStep then starts the rail named in RAIL_ID.
            if (step.config.tags.Contains(TagEnum.start_new_rail))
            {
                this.EndStep(step);
            }
            if (step.config.tags.Contains(TagEnum.play_sequence))
            {
                HomeAttackSequence seq = new HomeAttackSequence();
                Main.GetInstance().StartSequence(seq);
            }
            // These anchor steps change the HUD and then advance by themselves. FTUEHideUILogic
            // replays the same tags after a restart.
            if (step.config.tags.Contains(TagEnum.hide_bottom_ui_anchors))
            {
                WinMgr.GetInstance().HideBottomRightAndLeftAnchors();
                WinMgr.GetInstance().HideLAYPWin();
                this.NextStep();
            }
            if (step.config.tags.Contains(TagEnum.show_bottom_right_ui_anchor))
            {
                WinMgr.GetInstance().ShowBottomRightAnchor();
                this.NextStep();
            }
            if (step.config.tags.Contains(TagEnum.show_bottom_left_ui_anchor))
            {
                WinMgr.GetInstance().ShowBottomLeftAnchor();
                this.NextStep();
            }
            if (step.config.tags.Contains(TagEnum.show_layp_win))
            {
                WinMgr.GetInstance().ShowLAYPWin();
            }
            if (step.config.tags.Contains(TagEnum.show_hud_buttons))
            {
                WinMgr.GetInstance().ShowLeaderboardButton();
                WinMgr.GetInstance().ShowWorldWarButton();
                WinMgr.GetInstance().ShowSettingsButton();
                WinMgr.GetInstance().ShowInventoryButton();
                WinMgr.GetInstance().ShowMessagesButton();
                SpecialDealMgr.instance.RefreshSpecialDeals();
                SpecialDealMgr.instance.RefreshBlackMarket();
            }
            if (step.config.tags.Contains(TagEnum.show_ftuedroptroops))
            {
                WinMgr.GetInstance().ShowFTUEDropTroops();
            }
            if (step.config.tags.Contains(TagEnum.show_ftuedroptroops_one_point))
            {
                WinMgr.GetInstance().ShowFTUEDropTroopsOnePoint();
            }
            if (step.config.tags.Contains(TagEnum.show_ftue_deploy_hero_amiamtion))
            {
                WinMgr.GetInstance().ShowFTUEDeployHeroWin();
            }
            // TROOP_NAME names the hero that is taken off whatever entity currently has it
            // deployed.
            if (step.config.tags.Contains(TagEnum.unDeployHero))
            {
                TagEnum heroName = Tag.GetTagFromString(step.config.GetAttribValue("TROOP_NAME"));
                this.UnDeployHero(heroName);
            }
            if (step.config.tags.Contains(TagEnum.lock_camera))
            {
                Util.LockCamera();
            }
            if (step.config.tags.Contains(TagEnum.unlock_camera))
            {
                Util.UnlockCamera();
            }
            if (step.config.tags.Contains(TagEnum.focus_and_zoom_on_object))
            {
                // Only the first entity with the FOCUS_OBJECT tag is used, and ZOOM_LEVEL is
                // parsed only when one exists.
                TagEnum focusTag = Tag.GetTagFromString(step.config.GetAttribValue("FOCUS_OBJECT"));
                IList<EntityController> focusTargets = Main.GetInstance().tagQuery.Get(focusTag);
                if (focusTargets.Count > 0)
                {
                    float zoomLevel = float.Parse(step.config.GetAttribValue("ZOOM_LEVEL"));
                    Util.LookAtAndZoom(focusTargets[0], zoomLevel);
                }
            }
            if (step.config.tags.Contains(TagEnum.give_troop))
            {
                EntityController troop = GameObjectFactory.CreateEntityByConfig(Tag.GetTagFromString(step.config.GetAttribValue("TROOP_NAME")), Main.GetInstance().pm);
                Main.GetInstance().AddToSimulation(troop);
            }
            #region ---------------------------------------------------------------- tutorial general
            // Slot 1 of the deploy window is the slot the tutorial uses. Hiding by SPELL_NAME also
            // records the slot that the spell callback refreshes later.
            if (step.config.tags.Contains(TagEnum.hide_ftue_hero_icon))
            {
                DeployTroopsWinController deployTroopsWinController = FindObjectOfType<DeployTroopsWinController>();
                DeployTroopsSlotController deployTroopsSlotController = deployTroopsWinController.m_slotControllers[1];
                deployTroopsSlotController.ShowOrHideSlotByName(step.config.GetAttribValue("SPELL_NAME").ToString(), false);
                m_deploySlot = deployTroopsSlotController;
            }
            if (step.config.tags.Contains(TagEnum.show_ftue_hero_icon))
            {
                DeployTroopsWinController deployTroopsWinController = FindObjectOfType<DeployTroopsWinController>();
                DeployTroopsSlotController deployTroopsSlotController = deployTroopsWinController.m_slotControllers[1];
                deployTroopsSlotController.ShowOrHideSlotByName(step.config.GetAttribValue("SPELL_NAME").ToString(), true);
                GlobalVars.gameLogicSwitchOn = false;
                deployTroopsSlotController.UpdateUI();
                deployTroopsSlotController.UpdateSprite();
            }
            // Spells are turned off while the camera follows the general for 3 seconds. The
            // callback turns them back on and advances only when the step has spell_stars_count
            // and the spell points cover the active spell of the TROOP_NAME troop. It uses the
            // slot remembered from a hide_ftue_hero_icon step or AddTutSpell.
            if (step.config.tags.Contains(TagEnum.use_ftue_hero_spell))
            {
                EntityController entityController = Main.GetInstance().tagQuery.GetOne(TagEnum.general);
                Util.CameraFollowEntity(entityController, 3f, () =>
                {
                    if (step != null && step.config.tags.Contains(TagEnum.spell_stars_count))
                    {
                        TagEnum troopName = Tag.GetTagFromString(step.config.GetAttribValue("TROOP_NAME"));//获取某兵种的ID
                        TroopConfig troopConfig = TroopConfig.Get(troopName);
                        if (SpellMgr.instance.SpellPointEnough(troopConfig.activeSpell))
                        {
                            m_enableSpell = true;
                            m_deploySlot.UpdateUI();
                            NextStep();
                        }
                    }
                });
                GlobalVars.gameLogicSwitchOn = true;
                m_enableSpell = false;
            }
            if (step.config.tags.Contains(TagEnum.add_ftue_hero_to_Mtroops))
            {
                TagEnum heroName = Tag.GetTagFromString(step.config.GetAttribValue("TROOP_NAME"));
                this.AddFtueHeroToMTroops(heroName);
            }
            #endregion
            // Sets the counter that OnAttarckBuildingCheck fills from AMOUNT.
            if (step.config.tags.Contains(TagEnum.create_ftue_hero))
            {
                step.DesiredAmount = step.config.GetAttribInt("AMOUNT");
                step.CurrentAmount = 0;
            }
            if (step.config.tags.Contains(TagEnum.create_object))
            {
                // Only created when no entity of that name exists yet. It is placed at a free spot
                // from the origin, faded in and marked for saving, so replaying the step does not
                // create a duplicate.
                if (Main.GetInstance().tagQuery.Get(Tag.GetTagFromString(step.config.GetAttribValue("CREATE_NAME"))).Count == 0)
                {
                    Vector3 spot;
                    EntityController entityController = GameObjectFactory.CreateEntityByConfig(Tag.GetTagFromString(step.config.GetAttribValue("CREATE_NAME")), Main.GetInstance().pm);
                    Util.FindCanPlaceSpot(entityController, out spot, Vector3.zero);
                    entityController.ForcePosition(spot);
                    entityController.display.FadeIn();
                    entityController.isobody.MarkPositionSafeForPersistence();
                    Main.GetInstance().AddToSimulation(entityController);
                    Main.GetInstance().InsertEntity(entityController);
                }
            }
            if (step.config.tags.Contains(TagEnum.give_resource))
            {
                TagEnum resourceName = Tag.GetTagFromString(step.config.GetAttribValue("RESOURCE_NAME"));
                // The amount is granted in full, with an earn event that records the level and cap
                // before the grant.
                int amount = Convert.ToInt32(step.config.GetAttribValue("AMOUNT"));
                int currentLevel = Main.GetInstance().pm.GetTotalStat(resourceName);
                int maxResource = Main.GetInstance().pm.GetTotalMaxStat(resourceName);
                Analytics.Platform.EarnEvent("step", "ftue", string.Empty, resourceName, amount, amount, 0, 0, "ftue", 0, 0, 1, currentLevel, maxResource);
                Main.GetInstance().pm.SimAdd(resourceName, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(resourceName, amount, BgAnalysis.ChangeReason.GUIDE);
            }
            if (step.config.tags.Contains(TagEnum.AddHeroOrMaterialParts))
            {
                TagEnum resourceName = Tag.GetTagFromString(step.config.GetAttribValue("RESOURCE_NAME"));
                // Only the warBook_Alexander resource also locks the hero named in LOCK_HERO_NAME,
                // before the parts are granted.
                if (TagEnum.warBook_Alexander == resourceName)
                {
                    LockHeroName(Tag.GetTagFromString(step.config.GetAttribValue("LOCK_HERO_NAME")));
                }
                int amount = Convert.ToInt32(step.config.GetAttribValue("AMOUNT"));
                AddHeroOrMaterialParts(resourceName, amount);
            }
            if (step.config.tags.Contains(TagEnum.closeQuestWin))
            {
                WinMgr.GetInstance().laypWin.HideQuestEntry = false;
                WinMgr.GetInstance().SetActiveAnimated(WinMgr.GetInstance().questWin.gameObject, false);
                WinMgr.GetInstance().questWin.UpdateUI();
            }
            if (step.config.tags.Contains(TagEnum.ensure_free_citizens))
            {
                int citizens = step.config.GetAttribInt("CITIZENS");
                int availableCitizens = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
                CitizenManager citizenManager = Main.GetInstance().citizenManager;
                // Frees only the missing workers. Example: CITIZENS 3 with 1 available gives a
                // shortfall of 2, and the consumers returned for that shortfall each finish for
                // free. A shortfall of 0 or less does nothing.
                int shortfall = citizens - availableCitizens;
                if (shortfall > 0)
                {
                    List<EntityController> consumers;
                    citizenManager.GetCostToFreeUpWorkers(shortfall, out consumers);
                    foreach (EntityController consumer in consumers)
                    {
                        consumer.DoFreeBuyThrough();
                    }
                }
            }
            if (step.config.tags.Contains(TagEnum.resource_minimum))
            {
                TagEnum resourceName = Tag.GetTagFromString(step.config.GetAttribValue("RESOURCE_NAME"));
                int minimum = step.config.GetAttribInt("AMOUNT");
                int currentAmount = Main.GetInstance().pm.GetTotalStat(resourceName);
                int maxResource = Main.GetInstance().pm.GetTotalMaxStat(resourceName);
                // Tops the resource up to a minimum and never removes any. Example: a minimum of
                // 500 with 200 on hand gives -300, so 300 is added. With 800 on hand nothing
                // changes.
                int amount = currentAmount - minimum;
                if (amount < 0)
                {
                    Main.GetInstance().pm.SimAdd(resourceName, -amount);
                    BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(resourceName, -amount, BgAnalysis.ChangeReason.GUIDE);
                    Analytics.Platform.EarnEvent("step", "ftue", string.Empty, resourceName, -amount, -amount, 0, 0, string.Empty, 0, 0, 1, currentAmount, maxResource);
                }
                // Market slots are refreshed only when the market window has been instantiated, so
                // the new amount shows in them.
                if (!WinMgr.GetInstance().MarketNotBeInstantiate())
                {
                    WinMgr.GetInstance().RefreshMarketSlots();
                }
            }
            if (step.config.tags.Contains(TagEnum.ensure_troops))
            {
                TagEnum troopName = Tag.GetTagFromString(step.config.GetAttribValue("TROOP_NAME"));
                int desiredCount = step.config.GetAttribInt("AMOUNT");
                Main.GetInstance().troopMgr.GatherTroops();
                int troopCount = Main.GetInstance().troopMgr.GetTroopCount(troopName);
                // Adds only the missing troops at the first barracks. Example: AMOUNT 5 with 2
                // gathered adds 3. With no barracks nothing is added.
                int missingCount = desiredCount - troopCount;
                EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
                if ((ec != null) && (missingCount > 0))
                {
                    for (int i = 0; i < missingCount; i++)
                    {
                        Util.AddTroopToSimulation(ec, troopName, TroopCampHelper.MethodToFormation.SNAP, true);
                    }
                }
            }
            if (step.config.tags.Contains(TagEnum.lock_selection))
            {
                TagEnum lockTag = Tag.GetTagFromString(step.config.GetAttribValue("LOCK_OBJECT"));
                // The lock applies only when the current selection lacks LOCK_OBJECT. It then
                // locks onto the first entity with that tag, and an end_rails step or
                // unlock_selection releases it.
                if ((GameInputArbitrator.currentlySelectedObject == null) || !GameInputArbitrator.currentlySelectedObject.GetTagComponent().HasTag(lockTag))
                {
                    IList<EntityController> lockTargets = Main.GetInstance().tagQuery.Get(lockTag);
                    if (lockTargets.Count > 0)
                    {
                        EntityController tc5 = lockTargets[0];
                        Main.GetInstance().GameInput.FTUELockSelection(tc5);
                    }
                }
            }
            if (step.config.tags.Contains(TagEnum.unlock_selection))
            {
                Main.GetInstance().GameInput.FTUEUnlockSelection();
            }
            if (step.config.tags.Contains(TagEnum.create_emissary))
            {
                TagEnum objectTag = Tag.GetTagFromString(step.config.GetAttribValue("CREATE_NAME"));
                int amount = 1;
                this.StartCoroutine(this.DoCreateEmissary(objectTag, amount));
            }
            if (step.config.tags.Contains(TagEnum.league_boat_ftue))
            {
                this.StartCoroutine(this.DoBoatFollow());
            }
            if (step.config.tags.Contains(TagEnum.replace_entity))
            {
                string originalEntityName = step.config.GetAttribValue("ORIGINAL_ENTITY_NAME");
                TagEnum replacementTag = Tag.GetTagFromString(step.config.GetAttribValue("REPLACEMENT_ENTITY_NAME"));
                IList<EntityController> originals = Main.GetInstance().tagQuery.GetByString(originalEntityName);
                // The loop runs backwards over the matches. Each one is replaced by the new entity
                // at a clamped copy of its position and removed, and the player state is saved
                // after each replacement.
                for (int j = originals.Count - 1; j >= 0; j--)
                {
                    EntityController entity = originals[j];
                    EntityController ec2 = GameObjectFactory.CreateEntityByConfig(replacementTag, Main.GetInstance().pm);
                    ec2.ForcePosition(Util.EntityClamp(entity, entity.isobody.position));
                    Main.GetInstance().AddToSimulation(ec2);
                    Main.GetInstance().DeleteGameObject(entity);
                    Main.GetInstance().RemoveFromSimulation(entity);
                    ec2.isobody.MarkPositionSafeForPersistence();
                    Main.GetInstance().SavePlayerState();
                    Main.GetInstance().InsertEntity(ec2);
                }
            }
            if (step.config.tags.Contains(TagEnum.replace_name))
            {
                bool slideIn = false;
                // The window slides in only when the speaker side changes. Coming from a flipped
                // window sets slideIn and records the plain side. talking_head_flip does the
                // mirror image.
                if (this.m_lastTalkingHeadWasFlipped)
                {
                    this.m_lastTalkingHeadWasFlipped = false;
                    slideIn = true;
                }
                // "{name}" in the localized text is replaced with the player's unescaped name.
                string replace = LocMgr.instance.Get(int.Parse(step.config.GetAttribValue("TALKING_HEAD_TEXT_ID"))).Replace("{name}", Util.TotallyUnEscape(Main.GetInstance().pm.id.name));
                if (step.config.tags.Contains(TagEnum.genghis_talking))
                {
                    WinMgr.GetInstance().genghisTalkingHeadsWin.Show(replace, slideIn);
                }
                else if (step.config.tags.Contains(TagEnum.talking_helmet))
                {
                    WinMgr.GetInstance().talkingHeadsHelmetWin.Show(replace, slideIn);
                }
                else
                {
                    WinMgr.GetInstance().talkingHeadsWin.Show(replace, slideIn);
                }
            }
            if (step.config.tags.Contains(TagEnum.talking_head))
            {
                bool slideIn = false;
                if (this.m_lastTalkingHeadWasFlipped)
                {
                    this.m_lastTalkingHeadWasFlipped = false;
                    slideIn = true;
                }
                string textIdValue = step.config.GetAttribValue("TALKING_HEAD_TEXT_ID");
                // A missing text id becomes -1, which is passed to the localization lookup as it
                // is.
                int textId = !string.IsNullOrEmpty(textIdValue) ? Convert.ToInt32(textIdValue) : -1;
                if (step.config.tags.Contains(TagEnum.genghis_talking))
                {
                    WinMgr.GetInstance().genghisTalkingHeadsWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
                else if (step.config.tags.Contains(TagEnum.talking_helmet))
                {
                    WinMgr.GetInstance().talkingHeadsHelmetWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
                else
                {
                    WinMgr.GetInstance().talkingHeadsWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
            }
            if (step.config.tags.Contains(TagEnum.talking_head_flip))
            {
                bool slideIn = false;
                if (!this.m_lastTalkingHeadWasFlipped)
                {
                    this.m_lastTalkingHeadWasFlipped = true;
                    slideIn = true;
                }
                string textIdValue = step.config.GetAttribValue("TALKING_HEAD_TEXT_ID");
                int textId = !string.IsNullOrEmpty(textIdValue) ? Convert.ToInt32(textIdValue) : -1;
                if (step.config.tags.Contains(TagEnum.genghis_talking))
                {
                    WinMgr.GetInstance().genghisTalkingHeadsFlipWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
                else if (step.config.tags.Contains(TagEnum.talking_helmet_flip))
                {
                    WinMgr.GetInstance().talkingHeadsHelmetFlipWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
                else
                {
                    WinMgr.GetInstance().talkingHeadsFlipWin.Show(LocMgr.instance.Get(textId), slideIn);
                }
            }
            // Each counting tag starts its counter at zero with AMOUNT as the target.
            // delayed_arrow then overrides the target with DELAYED_TAPS. For example, a purchase
            // step with delayed_arrow waits for DELAYED_TAPS, not AMOUNT.
            if (((step.config.tags.Contains(TagEnum.purchase) || step.config.tags.Contains(TagEnum.summon_troops)) || (step.config.tags.Contains(TagEnum.train_troops) || step.config.tags.Contains(TagEnum.action))) || ((step.config.tags.Contains(TagEnum.finish_replace) || step.config.tags.Contains(TagEnum.finish_hunt)) || (step.config.tags.Contains(TagEnum.finish_gather) || step.config.tags.Contains(TagEnum.finish_upgrade) || step.config.tags.Contains(TagEnum.finish_clear)) || step.config.tags.Contains(TagEnum.delayed_arrow)))
            {
                step.DesiredAmount = step.config.GetAttribInt("AMOUNT");
                step.CurrentAmount = 0;
            }
            if (step.config.tags.Contains(TagEnum.delayed_arrow))
            {
                step.DesiredAmount = step.config.GetAttribInt("DELAYED_TAPS");
                step.CurrentAmount = 0;
            }
            if (step.config.tags.Contains(TagEnum.pan_camera_to_selected) && (GameInputArbitrator.currentlySelectedObject != null))
            {
                Util.CenterCameraOnIsoPosition(GameInputArbitrator.currentlySelectedObject.isobody.position, delegate () { });
            }
            // ui arrow steps let the step coroutine place the shared arrow. World steps hide it
            // and search for target entities only when they also have arrow. World delayed_arrow
            // steps start their search later, from OnGameObjectTap.
            if (step.config.tags.Contains(TagEnum.ui) && step.config.tags.Contains(TagEnum.arrow))
            {
                this.StartCoroutine(step.PositionAndRotateArrow(this.m_arrow));
            }
            else if (step.config.tags.Contains(TagEnum.world))
            {
                Util.FadeOutArrow(this.m_arrow);
                this.m_arrow.transform.localPosition = new Vector3(0f, 0f, this.m_arrow.transform.localPosition.z);
                if (step.config.tags.Contains(TagEnum.arrow))
                {
                    this.StartCoroutine(this.FindObjects(step.GetGameObjectName()));
                }
            }
            if (step.config.tags.Contains(TagEnum.buy_through))
            {
                // The deadline is the current time plus TIME, for example 1000 + 30 = 1030. For
                // the speedup_troops milestone it is the barracks' remaining queue time instead.
                // FixedUpdate advances the step once the deadline has passed.
                this.m_forceStepTime = Main.getTime() + step.config.GetAttribInt("TIME");
                if (step.config.GetAttribValue("FTUE_MILESTONE") == "speedup_troops")
                {
                    EntityController barracks = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
                    double remainingTimeInQueues = barracks.GetRemainingTimeInQueues();
                    this.m_forceStepTime = Main.getTime() + remainingTimeInQueues;
                }
                this.m_forceTimerSet = true;
            }
            if (step.config.tags.Contains(TagEnum.show_continue_button))
            {
                // The continue button goes on the same window variant that the talking-head
                // handling above chose from the step's tags.
                if (step.config.tags.Contains(TagEnum.talking_head) || step.config.tags.Contains(TagEnum.replace_name))
                {
                    if (step.config.tags.Contains(TagEnum.genghis_talking))
                    {
                        WinMgr.GetInstance().genghisTalkingHeadsWin.ShowContinueButton();
                    }
                    else if (step.config.tags.Contains(TagEnum.talking_helmet))
                    {
                        WinMgr.GetInstance().talkingHeadsHelmetWin.ShowContinueButton();
                    }
                    else
                    {
                        WinMgr.GetInstance().talkingHeadsWin.ShowContinueButton();
                    }
                }
                if (step.config.tags.Contains(TagEnum.talking_head_flip))
                {
                    if (step.config.tags.Contains(TagEnum.genghis_talking))
                    {
                        WinMgr.GetInstance().genghisTalkingHeadsFlipWin.ShowContinueButton();
                    }
                    else if (step.config.tags.Contains(TagEnum.talking_helmet_flip))
                    {
                        WinMgr.GetInstance().talkingHeadsHelmetFlipWin.ShowContinueButton();
                    }
                    else
                    {
                        WinMgr.GetInstance().talkingHeadsFlipWin.ShowContinueButton();
                    }
                }
            }
            if (step.config.tags.Contains(TagEnum.close_uis))
            {
                WinMgr.GetInstance().CloseUIs();
            }
            if (step.config.tags.Contains(TagEnum.barracks_scroll_lock_on))
            {
                WinMgr.GetInstance().SetBarracksScrollLock(true);
            }
            if (step.config.tags.Contains(TagEnum.barracks_scroll_lock_off))
            {
                WinMgr.GetInstance().SetBarracksScrollLock(false);
            }
            if (step.config.tags.Contains(TagEnum.market_scroll_lock_on))
            {
                WinMgr.GetInstance().SetMarketScrollLock(true);
            }
            if (step.config.tags.Contains(TagEnum.market_scroll_lock_off))
            {
                WinMgr.GetInstance().SetMarketScrollLock(false);
            }
            if (step.config.tags.Contains(TagEnum.show_pick_name_win))
            {
                WinMgr.GetInstance().ShowPickNameWin(false);
            }
            if (step.config.tags.Contains(TagEnum.reset_CTW_map))
            {
                Main.GetInstance().campaignMgr.ResetCampaigns();
            }
            if (step.config.tags.Contains(TagEnum.hide_world_war_hud))
            {
                WinMgr.GetInstance().HideWorldWarHud();
            }
            if (step.config.tags.Contains(TagEnum.show_world_war_hud))
            {
                WinMgr.GetInstance().ShowWorldWarHud();
            }
            if (step.config.tags.Contains(TagEnum.world_war_max_zoom))
            {
                Vector3 cameraPos = new Vector3(-1f, -1f, -50f);
                Util.CenterCameraOnPosition(Main.GetInstance().wwCamera.camera, cameraPos, delegate () { });
            }
            if (step.config.tags.Contains(TagEnum.focus_war_base))
            {
                string tagTarget = step.config.GetAttribValue("WAR_BASE_TARGET");
                WorldWarDotController dotController = null;
                WorldWarDotData dotData = null;
                // Chooses which base to zoom to and select. The ally case skips the player's own
                // base by taking the second good-guy entry when the first one is the player's.
                // Zooming and selecting happen only when both the dot data and its controller were
                // found.
                switch (tagTarget)
                {
                    case "self":
                        int mId = Main.GetInstance().pm.GetPlayerID().id;
                        dotData = Main.GetInstance().worldWarMgr.GetGoodGuyDot(mId);
                        dotController = WinMgr.GetInstance().worldWarWin.GetDotController(mId);
                        break;
                    case "ally":
                        dotData = Main.GetInstance().worldWarMgr.GetGoodGuys()[0];
                        //avoid focusing self base
                        WorldWarDotData selfDotData = Main.GetInstance().worldWarMgr.GetGoodGuyDot(Main.GetInstance().player.id.id);
                        if (dotData == selfDotData)
                        {
                            dotData = Main.GetInstance().worldWarMgr.GetGoodGuys()[1];
                        }

                        dotController = WinMgr.GetInstance().worldWarWin.GetDotController(dotData);
                        break;
                    case "enemy":
                        dotData = Main.GetInstance().worldWarMgr.GetBadGuys()[0];
                        dotController = WinMgr.GetInstance().worldWarWin.GetDotController(dotData);
                        break;
                    case "recommended":
                        dotController = WinMgr.GetInstance().worldWarWin.recommendedDotController;
                        if (dotController != null)
                        {
                            dotData = dotController.GetDot();
                        }
                        break;
                }
                if ((dotData != null) && (dotController != null))
                {
                    WinMgr.GetInstance().worldWarWin.ZoomToDot(dotData);
                    WinMgr.GetInstance().worldWarWin.SetSelectedDotController(dotController);
                }
            }
            // Clears the selected base and hides the swap window, but only when a base is
            // selected.
            if (step.config.tags.Contains(TagEnum.clear_war_base_selection) && (WinMgr.GetInstance().worldWarWin.GetSelectedDotController() != null))
            {
                WinMgr.GetInstance().worldWarWin.GetSelectedDotController().Unselect();
                WinMgr.GetInstance().worldWarHud.HideSwapWin();
            }
            if (step.config.tags.Contains(TagEnum.war_participation_stat))
            {
                QuestMgr.AddLifetimeStat(TagEnum.world_war_completed, 1);
            }
            if (step.config.tags.Contains(TagEnum.hide_world_war_wins))
            {
                WinMgr.GetInstance().HideWorldWarWins();
            }
        }
    }

    public void TryAllianceFTUE()
    {
        // Runs once for a player who is in a clan (id other than -1) and has not seen the alliance
        // guidance. The stat is set and saved before the "chat" rail starts.
        if ((Main.GetInstance().pm.GetClanId2() != -1) && (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_ALLIANCE) < 1))
        {
            Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_ALLIANCE, 1);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_ALLIANCE, 1, BgAnalysis.GETRESON.NONE);
            Main.GetInstance().SavePlayerModel();
            Instance.Go("chat", true);
        }
    }

    public bool UseFTUETrainTime()
    {
        return ((this.m_currentStep != null) && this.m_currentStep.config.tags.Contains(TagEnum.use_ftue_train_time));
    }

    public string RailId
    {
        get
        {
            return this.m_railId;
        }
    }

    public IEnumerator DoCreateEmissary(TagEnum objectTag, int amount)
    {
        // Creates the entity at a fixed position, marks it for saving, then centers the camera on
        // it and follows it for 1 second.
        EntityController wanderer = GameObjectFactory.CreateEntityByConfig(objectTag, Main.GetInstance().pm);
        Main.GetInstance().AddToSimulation(wanderer);
        wanderer.ForcePosition(new Vector3(0f, 28f, 0f));
        wanderer.isobody.MarkPositionSafeForPersistence();
        Main.GetInstance().InsertEntity(wanderer);
        Util.CenterCameraOnIsoPosition(wanderer.isobody.position, delegate ()
        {
            Util.CameraFollowEntity(wanderer, 1f, delegate ()
            {
            });
        });
        yield return 0;
    }

    public IEnumerator DoBoatFollow()
    {
        EntityController boat = null;
        // Checks once per frame, with no frame limit, until a leagueBoat entity exists. The camera
        // then centers on it and follows it for 3 seconds.
        for (; ; )
        {
            boat = Main.GetInstance().tagQuery.GetOne(TagEnum.leagueBoat);
            if (boat != null)
            {
                break;
            }
            boat = Main.GetInstance().tagQuery.GetOne(TagEnum.leagueBoat);
            yield return 0;
        }
        Util.CenterCameraOnIsoPosition(boat.isobody.position, delegate ()
        {
            Util.CameraFollowEntity(boat, 3f, delegate ()
            {
            });
        });
        yield return 0;
    }
}
