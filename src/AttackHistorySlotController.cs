/*
 * Fills one row of the attack history list from an AttackHistoryData record and handles the row's
 * claim, replay, revenge and visit buttons. `init` must run first: it stores the record in `m_ahd`
 * and the attacker in `m_player`, lights the earned stars, fills the labels, wires the click
 * handlers and builds the unit grid through `UpdateUnitsUsed`. `ActivateClaim` then fills the
 * outcome, stolen resources and claim panel for whichever side the `attack` or `defense` flag
 * selects, reading `m_ahd` as well as its argument. Claiming credits the rewards, marks the record
 * redeemed, reports it to the server and saves. The sprite-name cache is static, so every slot
 * instance shares it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// The XLua Hotfix attribute lets Lua code replace this class's methods at run time.
/// </summary>
[Hotfix]
public class AttackHistorySlotController : MonoBehaviour
{
    public UILabel attackerNameLabel;
    public UILabel attackersAllianceLabel;
    public UILabel attackerLevelLabel;
    public UILabel resourcesTakenLabel;
    public UIPanel m_scrollviewPanel;
    public UILabel resourcesTakenTitleLabel;
    public UILabel timeLabel;
    public UILabel resultsLabel;
    public UILabel outcomeLabel;
    public UILabel defenseAwardLabel;
    public UILabel trophiesLabel;
    public GameObject revengeButton;
    public GameObject visitButton;
    public GameObject replayButton;
    public GameObject claimButton;
    public GameObject claimPanel;
    public UILabel claimLabel;
    public UILabel claimButtonLabel;
    public UILabel claimAmountLabel;
    public UILabel troopsDestroyedLabel;
    public UILabel levelLabel;
    public UILabel revengeButtonLabel;
    public UILabel replayButtonLabel;
    public UILabel visitButtonLabel;
    public UIGrid troopsGrid;
    public GameObject troopSlot;
    public GameObject troopsWin;
    public UISprite backgroundSprite;
    public UISprite starVictory50;
    public UISprite starVictory75;
    public UISprite starVictory100;
    public UISprite starVictoryClock;
    public UISprite starVictoryCivic;
    public List<TagEnum> starsEarned;
    /// <summary>
    /// Background tint applied by ActivateClaim when the viewing side lost, in both attack and
    /// defense modes.
    /// </summary>
    public Color32 DefeatBackgroundSpriteColor = new Color32(0xFF, 0xED, 0xED, 0xFF); // #FFEDEDFF
    public UITweener[] claimTweens;

    /// <summary>
    /// Side flags. ActivateClaim tests attack before defense, so if both are true the attack branch
    /// wins; if neither is set it only schedules the collider resize. VisitButtonDelegate reads
    /// attack, while init reads only defense.
    /// </summary>
    public bool attack = false;
    public bool defense = false;
    /// <summary>
    /// Set by init to the record's attacker; Revenge uses it both for the status query and as the
    /// attack target.
    /// </summary>
    private PlayerID m_player;
    private AttackHistoryData m_ahd;
    /// <summary>
    /// Rebuilt from scratch on every UpdateUnitsUsed call; maps a unit sprite name to its grouped
    /// count and representative troop.
    /// </summary>
    private Dictionary<string, HistorySlotUnitSpriteModel> m_slotSpriteModelsByName;
    /// <summary>
    /// Static, so it is shared by all slot instances. Keyed by troop type, level and lower-cased
    /// nation, and never cleared in this class.
    /// </summary>
    private static Dictionary<string, string> m_spriteNameCache = new Dictionary<string, string>();

    /// <summary>
    /// Must be called after init, because the defense branch reads m_ahd for the refund and
    /// redeemed checks. In attack mode any star won is a victory; in defense mode zero stars means
    /// the defender won.
    /// </summary>
    public void ActivateClaim(AttackHistoryData ahd)
    {
        if (attack)
        {
            if (ahd.starsWon > 0)
            {
                outcomeLabel.text = UIMarkup.darkGreenColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_victory");
            }
            else
            {
                outcomeLabel.text = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_defeat");
                backgroundSprite.color = DefeatBackgroundSpriteColor;
            }

            // Gold and food are always listed, even when zero. Oil is added only when positive,
            // and each trade good is appended as an icon followed by its amount.
            string temp = UIMarkup.darkGreenColor + UIMarkup.goldIcon + " " + NumericFormatter.ToDelimitedString(ahd.goldStolen)
                + "  " + UIMarkup.foodIcon + " " + NumericFormatter.ToDelimitedString(ahd.foodStolen);
            if (ahd.oilStolen > 0)
            {
                temp += "  " + UIMarkup.oilIcon + " " + NumericFormatter.ToDelimitedString(ahd.oilStolen);
            }

            foreach (var pair in ahd.tradeGoodsStolen)
            {
                string tradeGoodIcon = UIMarkup.GetResourceTextIcon(pair.Key);
                temp += " " + tradeGoodIcon + " " + NumericFormatter.ToDelimitedString(pair.Value);
            }

            resourcesTakenLabel.text = temp;

            // In attack mode there is never anything to claim, so the claim panel is always
            // hidden.
            claimPanel.GetComponent<UIPanel>().alpha = 0;

            attackerNameLabel.text = Util.TotallyUnEscape(ahd.attackee.name);
            // An empty alliance name disables the label here, whereas the defense branch below
            // clears the label's text instead.
            if (ahd.attackeeAllianceName == string.Empty)
            {
                attackersAllianceLabel.enabled = false;
            }
            else
            {
                attackersAllianceLabel.text = "[alliance_crest_" + ahd.attackeeAllianceCrest + "] " + Util.TotallyUnEscape(ahd.attackeeAllianceName);
            }
            attackerLevelLabel.text = NumericFormatter.ToDelimitedString(ahd.attackerLevel);
        }
        else if (defense)
        {
            if (ahd.starsWon < 1)
            {
                outcomeLabel.text = UIMarkup.darkGreenColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_victory");
            }
            else
            {
                outcomeLabel.text = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_defeat");
                backgroundSprite.color = DefeatBackgroundSpriteColor;
            }

            // grant bonus resources for boost of storage protection
            int refund;
            // The refund is a percentage of each stolen amount, truncated by the int cast.
            // Example: a refund of 25 with 1000 gold stolen gives (25/100) * 1000 = 250 gold. Oil
            // is refunded only when some oil was stolen.
            int refund_gold = 0;
            int refund_food = 0;
            int refund_oil = 0;
            if (m_ahd.boost_storage_refund > 0)
            {
                refund = m_ahd.boost_storage_refund;
                refund_gold = (int)((refund / 100f) * m_ahd.goldStolen);
                refund_food = (int)((refund / 100f) * m_ahd.foodStolen);
                if (m_ahd.oilStolen > 0)
                {
                    refund_oil = (int)((refund / 100f) * m_ahd.oilStolen);
                }
            }

            // The panel is shown only for an unredeemed record that has a defense reward or a
            // positive refund; otherwise it is hidden by setting alpha to 0.
            if (!m_ahd.redeemed && (m_ahd.defenseReward > 0 || refund_gold > 0 || refund_food > 0 || refund_oil > 0))
            {
                claimPanel.GetComponent<UIPanel>().alpha = 1;
                // Built in a fixed order (crowns, then gold, food, oil), with each part followed
                // by a trailing space.
                claimAmountLabel.text = String.Empty;
                if (ahd.defenseReward > 0)
                {
                    claimAmountLabel.text += ahd.defenseReward + "[crown] ";
                }

                if (refund_gold > 0)
                {
                    claimAmountLabel.text += refund_gold + UIMarkup.GetResourceTextIcon(TagEnum.GOLD) + " ";
                }
                if (refund_food > 0)
                {
                    claimAmountLabel.text += refund_food + UIMarkup.GetResourceTextIcon(TagEnum.FOOD) + " ";
                }
                if (refund_oil > 0)
                {
                    claimAmountLabel.text += refund_oil + UIMarkup.GetResourceTextIcon(TagEnum.OIL) + " ";
                }

                // The troops-destroyed text is set only while the claim panel is shown; when the
                // panel is hidden the label keeps its previous text.
                if (ahd.troopsDestroyed > 0)
                {
                    troopsDestroyedLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_troops_destroyed"), ahd.troopsDestroyed);
                }
                else
                {
                    troopsDestroyedLabel.text = string.Empty;
                }
            }
            else
            {
                claimPanel.GetComponent<UIPanel>().alpha = 0f;
            }

            // The defense branch uses the error colour and puts no space between each icon and its
            // number, unlike the attack branch.
            string temp = UIMarkup.errorColor + UIMarkup.goldIcon + NumericFormatter.ToDelimitedString(ahd.goldStolen)
                + "  " + UIMarkup.foodIcon + NumericFormatter.ToDelimitedString(ahd.foodStolen);
            if (ahd.oilStolen > 0)
            {
                temp += "  " + UIMarkup.oilIcon + NumericFormatter.ToDelimitedString(ahd.oilStolen);
            }

            foreach (var pair in ahd.tradeGoodsStolen)
            {
                string tradeGoodIcon = UIMarkup.GetResourceTextIcon(pair.Key);
                temp += " " + tradeGoodIcon + NumericFormatter.ToDelimitedString(pair.Value);
            }
            resourcesTakenLabel.text = temp;

            attackerNameLabel.text = Util.TotallyUnEscape(ahd.attacker.name);
            if (ahd.attackerAllianceName == string.Empty)
            {
                attackersAllianceLabel.text = string.Empty;
            }
            else
            {
                attackersAllianceLabel.text = "[alliance_crest_" + ahd.attackerAllianceCrest + "]" + Util.TotallyUnEscape(ahd.attackerAllianceName);
            }
            attackerLevelLabel.text = NumericFormatter.ToDelimitedString(ahd.attackerLevel);
        }
        // Invoke resolves the method by its string name after one second, so renaming
        // InitLabScroll would break this call without a compile error.
        Invoke("InitLabScroll", 1);
    }

    /// <summary>
    /// Lets the resources label's box collider follow the label's size, then resizes it once to fit
    /// the text set by ActivateClaim.
    /// </summary>
    private void InitLabScroll()
    {
        resourcesTakenLabel.autoResizeBoxCollider = true;
        resourcesTakenLabel.ResizeCollider();
    }

    /// <summary>
    /// Chooses the direction from claimPanel.activeInHierarchy, not from the panel alpha that
    /// ActivateClaim sets. Every tween in claimTweens plays the same way.
    /// </summary>
    public void AnimateClaim()
    {
        if (claimPanel.activeInHierarchy)
        {
            foreach (UITweener t in claimTweens)
            {
                t.PlayForward();
            }
        }
        else
        {
            foreach (UITweener t in claimTweens)
            {
                t.PlayReverse();
            }
        }
    }

    /// <summary>
    /// claimButton
    /// 领取按钮事件
    /// </summary>
    /// <param name="go"></param>
    private void ClaimButtonDelegate(GameObject go)
    {
        // The defense reward is credited as gems unconditionally, even when it is zero. Each
        // credit is followed by a background statistics call and an analytics event whose totals
        // are read after SimAdd, so they already include the amount just added.
        PlayerModel pm = Main.GetInstance().pm;

        //default
        int amount = m_ahd.defenseReward;
        TagEnum reason = TagEnum.GEMS;
        pm.SimAdd(reason, amount);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reason, amount, BgAnalysis.ChangeReason.DEFEND_BONUS);

        int totalStat = pm.GetTotalStat(reason);
        int totalMax = pm.GetTotalMaxStat(reason);
        // For the gem credit the tenth argument is troopsDestroyed; the resource credits below
        // pass boost_storage_refund in that position instead.
        Analytics.Platform.EarnEvent("defend", "battle", m_ahd.attacker.id.ToString(), reason, amount, 0, 0, 0, "pvp", m_ahd.troopsDestroyed, 0, 0, totalStat, totalMax);

        //for boost of storage 
        if (m_ahd.boost_storage_refund > 0)
        {
            // Uses the same percentage formula as ActivateClaim, so the credited amounts match the
            // figures shown on the panel. Example: a refund of 10 with 555 food stolen gives 55
            // food. A zero result is skipped.
            amount = (int)((m_ahd.boost_storage_refund / 100f) * m_ahd.goldStolen);
            if (amount > 0)
            {
                reason = TagEnum.GOLD;
                pm.SimAdd(reason, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reason, amount, BgAnalysis.ChangeReason.DEFEND_BONUS);

                totalStat = pm.GetTotalStat(reason);
                totalMax = pm.GetTotalMaxStat(reason);
                Analytics.Platform.EarnEvent("defend", "battle", m_ahd.attacker.id.ToString(), reason, amount, 0, 0, 0, "pvp", m_ahd.boost_storage_refund, 0, 0, totalStat, totalMax);
            }

            amount = (int)((m_ahd.boost_storage_refund / 100f) * m_ahd.foodStolen);
            if (amount > 0)
            {
                reason = TagEnum.FOOD;
                pm.SimAdd(reason, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reason, amount, BgAnalysis.ChangeReason.DEFEND_BONUS);

                totalStat = pm.GetTotalStat(reason);
                totalMax = pm.GetTotalMaxStat(reason);
                Analytics.Platform.EarnEvent("defend", "battle", m_ahd.attacker.id.ToString(), reason, amount, 0, 0, 0, "pvp", m_ahd.boost_storage_refund, 0, 0, totalStat, totalMax);
            }

            amount = (int)((m_ahd.boost_storage_refund / 100f) * m_ahd.oilStolen);
            if (amount > 0)
            {
                reason = TagEnum.OIL;
                pm.SimAdd(reason, amount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reason, amount, BgAnalysis.ChangeReason.DEFEND_BONUS);

                totalStat = pm.GetTotalStat(reason);
                totalMax = pm.GetTotalMaxStat(reason);
                Analytics.Platform.EarnEvent("defend", "battle", m_ahd.attacker.id.ToString(), reason, amount, 0, 0, 0, "pvp", m_ahd.boost_storage_refund, 0, 0, totalStat, totalMax);
            }
        }

        // Redeemed is set on the shared record before the server call and the save, so the stored
        // state and any later ActivateClaim both treat the reward as claimed.
        m_ahd.redeemed = true;
        Main.GetInstance().GetServer().ClaimAttackHistoryReward(Main.GetInstance().player.id, m_ahd);
        Main.GetInstance().SavePlayerState();
        AnimateClaim();
    }

    /// <summary>
    /// Clones the inactive troopSlot template under the grid and activates the copy. It then sets
    /// the front sprite by name, starts the count at "1" and scales the sprite to 90% of
    /// pixel-perfect size.
    /// </summary>
    private GameObject CreateSlot(string spriteName)
    {
        GameObject troopSlotBack = NGUITools.AddChild(troopsGrid.gameObject, troopSlot);
        troopSlotBack.SetActive(true);
        NGUITools.SetActive(troopSlotBack, true);
        Extensions.SetUISpriteNameUsingXmlId(troopSlotBack.transform.Find("ClippingWin/FrontSprite").GetComponent<UISprite>(), spriteName);
        troopSlotBack.transform.Find("AmountLabel").GetComponent<UILabel>().text = "1";
        WinMgr.MakePixelPerfectTimesPercent(troopSlotBack.transform.Find("ClippingWin/FrontSprite").GetComponent<UISprite>(), .9f);
        return troopSlotBack;
    }

    /// <summary>
    /// Same as CreateSlot, but the sprite comes from the spell type and its used level, which
    /// defaults to 1 when tacticsUsedLevels has no entry for it.
    /// </summary>
    private GameObject CreateSlotSpell(TagEnum spell_type)
    {
        GameObject back = NGUITools.AddChild(troopsGrid.gameObject, troopSlot);
        back.SetActive(true);
        NGUITools.SetActive(back, true);
        UISprite fs = back.transform.Find("ClippingWin/FrontSprite").GetComponent<UISprite>();
        int level = 1;
        if (m_ahd.tacticsUsedLevels.ContainsKey(spell_type))
        {
            level = m_ahd.tacticsUsedLevels[spell_type];
        }
        name = Util.GetSpellSpriteName(spell_type, level);
        Extensions.SetUISpriteNameUsingXmlId(fs, name);
        back.transform.Find("AmountLabel").GetComponent<UILabel>().text = "1";
        WinMgr.MakePixelPerfectTimesPercent(back.transform.Find("ClippingWin/FrontSprite").GetComponent<UISprite>(), .9f);
        return back;
    }

    /// <summary>
    /// Returns the attack time of the record stored by init; calling it before init would
    /// dereference a null record.
    /// </summary>
    public double GetAttackTime()
    {
        return m_ahd.attackTime;
    }

    public void init(AttackHistoryData ahd)
    {
        // Parents the template to this slot and hides it, so that only the clones made by
        // CreateSlot and CreateSlotSpell appear in the grid.
        Util.Parent(troopSlot, gameObject);
        troopSlot.SetActive(false);
        m_player = ahd.attacker;
        m_ahd = ahd;

        // All five star sprites are cleared before the earned ones are lit, so only this record's
        // stars are visible.
        SetStarsInactive();
        SetStars();

        // Uses the side-specific delta, but falls back to the shared ratingDelta (negated for
        // defense) when both side deltas are zero. Example: both zero, ratingDelta 12, defense
        // gives -12.
        int trophies = defense ? ahd.defenderRatingDelta : ahd.attackerRatingDelta;
        if (ahd.defenderRatingDelta == 0 && ahd.attackerRatingDelta == 0)
        {
            trophies = (!defense) ? ahd.ratingDelta : ahd.ratingDelta * -1;
        }

        // Zero or less is shown in the error colour without a sign prefix (a negative number
        // carries its own minus). Example: 5 shows as green "+5", 0 as red "0".
        if (trophies <= 0)
            trophiesLabel.text = UIMarkup.errorColor + "" + trophies.ToString();
        else
            trophiesLabel.text = UIMarkup.darkGreenColor + "+" + trophies.ToString();

        // Elapsed seconds since the attack. A value of zero or less logs an error and leaves the
        // time label blank.
        double time = Main.getUnwarpedTime() - ahd.attackTime;

        #region Check the time
        if (time > 0)
        {
            timeLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time"), UIMarkup.GetTimeString(time));
        }
        else
        {
            DBG.Log("Negative attack time detected", DBG.LogSeverity.ERROR);
            timeLabel.text = string.Empty;
        }
        #endregion

        resultsLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_stars"), NumericFormatter.ToDelimitedString(ahd.starsWon));
        resourcesTakenTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_resources_taken");
        if (ahd.defenseReward > 0)
        {
            defenseAwardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_defense_award") + " +" + NumericFormatter.ToDelimitedString(ahd.defenseReward) + UIMarkup.gemsIcon;
        }
        else
        {
            defenseAwardLabel.text = string.Empty;
        }

        replayButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_replay_button");
        revengeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_revenge_button");
        visitButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");

        // Removing each handler before adding it keeps repeated init calls from stacking duplicate
        // click handlers.
        UIEventListener.Get(revengeButton).onClick -= RevengeButtonDelegate;
        UIEventListener.Get(replayButton).onClick -= ReplayButtonDelegate;
        UIEventListener.Get(claimButton).onClick -= ClaimButtonDelegate;

        UIEventListener.Get(revengeButton).onClick += RevengeButtonDelegate;
        UIEventListener.Get(replayButton).onClick += ReplayButtonDelegate;
        UIEventListener.Get(claimButton).onClick += ClaimButtonDelegate;

        UIEventListener.Get(visitButton).onClick -= VisitButtonDelegate;
        UIEventListener.Get(visitButton).onClick += VisitButtonDelegate;

        // Takes the second dot-separated segment when there is one, else the whole string.
        // Example: "3.417.2" gives "417" and "417" stays "417". A null version is logged and
        // replaced by a fixed value.
        string lastPlayedDataVersion = string.Empty;
        if (ahd.gameDataVersion != null)
        {
            string[] lastPlayedDataVersions = ahd.gameDataVersion.Split(new char[] { '.' });
            if (lastPlayedDataVersions.Length > 1)
            {
                lastPlayedDataVersion = lastPlayedDataVersions[1];
            }
            else
            {
                lastPlayedDataVersion = lastPlayedDataVersions[0];
            }
        }
        else
        {
            DBG.Log("AttackHistoryData with null gameDataVersion, attacker: " + ahd.attacker.id + ", attackee: " + ahd.attackee.id, DBG.LogSeverity.ERROR);
            lastPlayedDataVersion = "99999.99999";
        }

        double myDataVersion = Convert.ToDouble(Main.GetInstance().GetDataVersion(true));
        double opponentDataVersion = Convert.ToDouble(lastPlayedDataVersion);

        // allow revenge only in defense mode, not in case of attack
        if (!m_ahd.isRevengeAttack && !ahd.revenged && defense)
        {
            revengeButton.transform.position = new Vector3(revengeButton.transform.position.x, revengeButton.transform.position.y, 0);
        }
        else
        {
            revengeButton.transform.position = new Vector3(revengeButton.transform.position.x, revengeButton.transform.position.y, -100);
        }

        // While matchmaking is unavailable, only the revenge button's sprites are swapped; the
        // button still responds, and RevengeButtonDelegate shows the matchmaking popup instead.
        if (GlobalVars.matchmakingUnavailable)
        {
            UISprite revengeSprite = revengeButton.transform.Find("BackgroundGradient").GetComponent<UISprite>();
            if(revengeSprite != null)
            {
                revengeSprite.spriteName = "ButtonDEAD";
            }
            UIButton revengeButtonComp = revengeButton.GetComponent<UIButton>();
            if(revengeButtonComp != null)
            {
                revengeButtonComp.normalSprite = "ButtonDEAD";
                revengeButtonComp.hoverSprite = "ButtonDEAD";
                revengeButtonComp.pressedSprite = "ButtonDEAD";
            }
        }
        // The replay button's z is always reset to 0, whatever the mode.
        replayButton.transform.position = new Vector3(replayButton.transform.position.x, replayButton.transform.position.y, 0);
        // Must follow the assignment of m_ahd, because the grid is built from its troops, tactics
        // and blessings.
        UpdateUnitsUsed();
        claimLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_claim_reward");
        claimButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_claim_reward_button");
    }

    /// <summary>
    /// replayButton
    /// 回放按钮
    /// </summary>
    /// <param name="go"></param>
    private void ReplayButtonDelegate(GameObject go)
    {
        // A replayId of 0 makes the button do nothing. Otherwise the replay is fetched and, in the
        // callback, started before the history window is hidden.
        if (m_ahd.replayId != 0)
        {
            Main.GetInstance().GetServer().GetReplay(m_ahd, delegate(Replay replay)
            {
                Main.GetInstance().StartReplay(replay, m_ahd, null);
                WinMgr.GetInstance().HideAttackHistoryWin();
            });
        }
    }

    /// <summary>
    /// 复仇
    /// </summary>
    private void Revenge()
    {
        // Registers a 6.5 loading-bar budget, 2.5 of which is given to the status query. Every
        // failure branch below turns the loading window off again.
        WinMgr.GetInstance().RegisterLoadingBar(6.5f);
        WinMgr.GetInstance().ToggleAttackHistoryWin();

        //get player status to know how many troops we'll have
        WinMgr.GetInstance().StartLoadingBarStep("get_psm_for_revenge", 2.5f); // / estimate initial loading time was 5.5s. set this to estimate time for getting psm
        PlayerStatusQuery.GetPlayerStatusData(m_player, delegate(PlayerStatusModel psm)
        {
            WinMgr.GetInstance().FinishLoadingBarStep("get_psm_for_revenge");

            if (psm == null)
            {
                GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_unable_error"), Util.TotallyUnEscape(m_player.name)));
                WinMgr.GetInstance().SetLoadingWinActive(false);
                return;
            }

            //check timers
            double offlineTime = Main.getUnwarpedTime() - psm.lastTimePlayed;
            double shieldTime = psm.shieldEndTime - Main.getUnwarpedTime();

            if (shieldTime > 0)
            {
                GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_unable_treaty"), Util.TotallyUnEscape(m_player.name)));
                WinMgr.GetInstance().SetLoadingWinActive(false);
            }
            else if (offlineTime < GlobalVars.OFFLINE_TIMEOUT)
            {
                GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_unable_online"), Util.TotallyUnEscape(m_player.name)));
                WinMgr.GetInstance().SetLoadingWinActive(false);
            }
            else
            {
                // The server decides whether the attack may start; a false result is reported as
                // the target already being under attack.
                Main.GetInstance().GetServer().TryToStartAttack(m_player, delegate(bool success)
                {
                    if (!success)
                    {
                        GlobalMessage.Add(UIMarkup.errorColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_unable_currentlyattacked"), Util.TotallyUnEscape(m_player.name)));
                        WinMgr.GetInstance().SetLoadingWinActive(false);
                    }
                    else
                    {
                        PlayerStatusModel ourPsm = Main.GetInstance().player.GetPlayerStatusModel();
                        // If our own shield is still running, it is ended at the current time,
                        // saved through PlayerStatusQuery, reported to analytics and shown on the
                        // HUD before the attack starts.
                        if (ourPsm.shieldEndTime - Main.getTime() > 0)
                        {
                            // This allows us to attack
                            ourPsm.shieldEndTime = Main.getTime();
                            PlayerStatusQuery.Update(ourPsm);

                            Analytics.Platform.ShieldEvent("off", "attack");
                            WinMgr.GetInstance().hudWin.SetShieldEndTime(ourPsm.shieldEndTime);
                        }

                        //fight
                        Main.GetInstance().StartPlayerAttack(m_player, psm.rating_delta, psm, true, psm.loss_rating_delta, m_ahd.timestamp);
                    }
                });

            }
        });
    }

    /// <summary>
    /// revengeButton
    /// 复仇按钮
    /// </summary>
    /// <param name="go"></param>
    private void RevengeButtonDelegate(GameObject go)
    {
        // Checks in order: matchmaking availability, then whether we have troops, then our own
        // shield. A visible shield asks for confirmation before the funnel event and Revenge run.
        if (GlobalVars.matchmakingUnavailable)
        {
            WinMgr.GetInstance().ShowOkClosePopup(
              Main.GetInstance().miscMessagesMgr.GetWithLoc("error_matchmaking_down_title"),
              Main.GetInstance().miscMessagesMgr.GetWithLoc("error_matchmaking_down_body"),
              delegate(){},
              Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
        }
        else if (!Main.GetInstance().troopMgr.HasTroops())
        {
            GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("global_build_troops"));
        }
        else
        {
            PlayerStatusModel psm = Main.GetInstance().player.GetPlayerStatusModel();

            // A hidden shield skips the confirmation and goes straight to Revenge, exactly like
            // having no shield.
            if (psm.shieldEndTime - Main.getTime() > 0 && !psm.shieldHidden)
            {
                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_title");
                string cancel = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_cancel");
                WinMgr.GetInstance().ShowYesNoPopup(title, cancel, delegate() {
                    Analytics.Platform.BattleFunnelPvpEvent("revenge", m_ahd.attacker.id);
                    Revenge();
                });
            }
            else
            {
                Analytics.Platform.BattleFunnelPvpEvent("revenge", m_ahd.attacker.id);
                Revenge();
            }
        }
    }

    /// <summary>
    /// visitButton
    /// 访问按钮
    /// </summary>
    /// <param name="go"></param>
    private void VisitButtonDelegate(GameObject go)
    {
        // In attack mode the slot visits the player we attacked, otherwise it visits the attacker.
        // The PlayerID gets only its id.
        WinMgr.GetInstance().HideAttackHistoryWin();
        PlayerID player = new PlayerID();

        if (attack)
        {
            player.id = m_ahd.attackee.id;
        }
        else
        {
            player.id = m_ahd.attacker.id;
        }

        Main.GetInstance().StartPlayerVisit(player, false);
    }

    /// <summary>
    /// 设置证书
    /// </summary>
    private void SetStars()
    {
        // Lights each of the five star sprites whose tag is in starTypesEarned. It relies on
        // SetStarsInactive having reset them first.
        if (m_ahd.starTypesEarned.Contains(TagEnum.victory_50))
            starVictory50.alpha = 1;
        if (m_ahd.starTypesEarned.Contains(TagEnum.victory_75))
            starVictory75.alpha = 1;
        if (m_ahd.starTypesEarned.Contains(TagEnum.victory_100))
            starVictory100.alpha = 1;
        if (m_ahd.starTypesEarned.Contains(TagEnum.victory_civic))
            starVictoryCivic.alpha = 1;
        if (m_ahd.starTypesEarned.Contains(TagEnum.victory_clock))
            starVictoryClock.alpha = 1;
    }

    /// <summary>
    /// 证书标记置空
    /// </summary>
    private void SetStarsInactive()
    {
        starVictory50.alpha = 0;
        starVictory75.alpha = 0;
        starVictory100.alpha = 0;
        starVictoryCivic.alpha = 0;
        starVictoryClock.alpha = 0;
    }

    /// <summary>
    /// Reads the count label as an integer and adds one. The label must hold integer text, which
    /// CreateSlot, CreateSlotSpell and UpdateUnitsUsed always write.
    /// </summary>
    private void UpdateSlotCount(GameObject slot, string key)
    {
        UILabel amouthLabel = slot.transform.Find("AmountLabel").GetComponent<UILabel>();
        int amouth = System.Convert.ToInt32(amouthLabel.text);
        amouthLabel.text = (amouth + 1).ToString();
    }

    /// <summary>
    /// Destroys the grid's current children, groups the used troops by sprite name, creates one
    /// slot per group, then adds or increments slots for displayed tactics and blessings.
    /// </summary>
    private void UpdateUnitsUsed()
    {
        Util.DestroyChildren(troopsGrid.gameObject);
        m_slotSpriteModelsByName = new Dictionary<string, HistorySlotUnitSpriteModel>();

        foreach (TroopModel tm in m_ahd.troopsUsed)
        {
            // Type, level and lower-cased nation together identify the sprite, so the expensive
            // name lookup runs once per combination across all slots.
            string key = tm.troopType.ToString() + tm.level.ToString() + tm.nation.ToString().ToLower();
            string spriteName;
            if (!m_spriteNameCache.ContainsKey(key))
            {
                spriteName = Util.GetUnitSpriteName(tm.troopType, tm.level, tm.nation.ToString().ToLower());
                m_spriteNameCache[key] = spriteName;
            }
            else
            {
                spriteName = m_spriteNameCache[key];
            }
            // The first troop of a sprite name supplies the slot's troop model; later ones only
            // raise the amount. Example: three troops mapping to one sprite give a single slot
            // with amount 3.
            if (!m_slotSpriteModelsByName.ContainsKey(spriteName))
            {
                m_slotSpriteModelsByName[spriteName] = new HistorySlotUnitSpriteModel();
                m_slotSpriteModelsByName[spriteName].amount = 0;
                m_slotSpriteModelsByName[spriteName].spriteName = spriteName;
                m_slotSpriteModelsByName[spriteName].troopModel = tm;
            }

            HistorySlotUnitSpriteModel model = m_slotSpriteModelsByName[spriteName];
            model.amount += 1;
        }

        // Troop slots are keyed by sprite name, tactics and blessings by their tag string; a
        // tactic or blessing whose key is already present increments that slot instead of adding a
        // new one.
        Dictionary<string, GameObject> idToGO = new Dictionary<string, GameObject>();
        foreach (KeyValuePair<string, HistorySlotUnitSpriteModel> pair in m_slotSpriteModelsByName)
        {
            string spriteName = pair.Key;
            HistorySlotUnitSpriteModel model = pair.Value;
            GameObject troopSlotBack = CreateSlot(spriteName);
            troopSlotBack.GetComponent<InfoWinTroopController>().InitTroopModel(model.troopModel, TagEnum.NULL, null);

            // set the level
            GameObject gl = troopSlotBack.transform.FindChild("GeneralLevel").gameObject;
            if (Util.IsGeneral(model.troopModel.troopType))
            {
                gl.SetActive(true);
                gl.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = model.troopModel.level.ToString();
            }
            else
            {
                gl.SetActive(false);
            }

            idToGO.Add(spriteName, troopSlotBack);
            troopSlotBack.transform.Find("AmountLabel").GetComponent<UILabel>().text = model.amount.ToString();
        }

        //only display ones that are IMPORTANT, other spells should not be shown. Perpetual Rally was a bug - should be discarded
        foreach (TagEnum tacticEnum in m_ahd.tacticsUsed)
        {
            // perpetual_rally is always excluded; other tactics appear only if
            // ShouldDisplayTacticInAttackHistory accepts them.
            if (tacticEnum != TagEnum.perpetual_rally && Util.ShouldDisplayTacticInAttackHistory(tacticEnum))
            {
                string spellName = Tag.GetStringFromTag(tacticEnum);
                if (idToGO.ContainsKey(spellName))
                {
                    GameObject go = idToGO[spellName];
                    UpdateSlotCount(go, spellName);
                }
                else
                {
                    GameObject troopSlotBack = CreateSlotSpell(tacticEnum);
                    int level = 1;
                    if (m_ahd.tacticsUsedLevels.ContainsKey(tacticEnum))
                    {
                        level = m_ahd.tacticsUsedLevels[tacticEnum];
                    }
                    troopSlotBack.GetComponent<InfoWinTroopController>().InitSpell(spellName, level);
                    idToGO.Add(spellName, troopSlotBack);
                }
            }
        }

        foreach (TagEnum blessingEnum in m_ahd.blessingsUsed)
        {
            // Entries whose enum value is zero are skipped.
            if (blessingEnum == 0) continue;

            string blessingName = Tag.GetStringFromTag(blessingEnum);
            if (idToGO.ContainsKey(blessingName))
            {
                GameObject go = idToGO[blessingName];
                UpdateSlotCount(go, blessingName);
            }
            else
            {
                GameObject troopSlotBack = CreateSlot(blessingName);
                troopSlotBack.GetComponent<InfoWinTroopController>().InitBlessing(blessingEnum);
                idToGO.Add(blessingName, troopSlotBack);
            }
        }
        // Asks the grid to lay out the newly added slots.
        troopsGrid.repositionNow = true;
    }

}
