/*
 * Private window-manager helpers. Predicates match an ActivityConfig against the global activity
 * id, or an ItemBase by its notify state. Small routines reveal windows through SetActiveAnimated,
 * and a looping tween moves a tip marker between a hero entry and the first deploy slot. When a
 * trade-encounter message completes, the playing flag is cleared before TryTradeGoodAnimation is
 * called.
 */
using System;
using System.Linq;
using BgAnalysis;
using System.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class WinMgr : MonoBehaviour {

    private static bool IsCurrentActivity(ActivityConfig x) {
        // The global id is converted with ToString so it can be compared as text; a config matches
        // only on an exact string match.
        return x.activityId == GlobalVars.activityId.ToString();
    }

    private static bool IsCurrentBlackMarketActivity(ActivityConfig x) {
        return x.activityId == GlobalVars.activityId.ToString();
    }

    private static void OnWindowToggled(bool go) {
    }

    private void ShowSystemNotice() {
        SetActiveAnimated(SystemNotice, true);
    }

    private void ShowActivityWin() {
        GetInstance().HideSavingAnimation();
        SetActiveAnimated(activityWin, true);
    }

    private void ShowBalckMarketWin() {
        SetActiveAnimated(balckMarketWin, true);
    }

    private void ShowFTUEDeployWin() {
        // FindChild returns null if no child has this name, and reading position then throws.
        Vector3 heroPosition = m_herosWin.heroListGrid.transform.FindChild("general_alexander").position;
        m_ftueDeployHeroWin.transform.position = heroPosition;

        Vector3 slot1Position = m_herosWin.deployWin.sortStyle1.transform.FindChild("0").position;

        var tipSeq = new Sequence();
        // One cycle slides the marker to slot 0 over 1.5 seconds, then snaps it back to the hero
        // in 0.1 seconds; loops of -1 repeats this cycle indefinitely.
        tipSeq.Append(HOTween.To(m_ftueDeployHeroWin.transform, 1.5f, new TweenParms().Prop("position", slot1Position)));
        tipSeq.Append(HOTween.To(m_ftueDeployHeroWin.transform, 0.1f, new TweenParms().Prop("position", heroPosition)));
        tipSeq.loops = -1;
        tipSeq.Play();
    }

    private static void AddRewardToInventory(int reward) {
    }

    private static void CloseUI() {
        Analytics.GetEvent<DialogEvent>().Close();
    }

    private void CleanUpOldTrade() {
        CloseUIs();
    }

    private static void OnTradeBegin() {
    }

    private static void OnTradeEnd() {
    }

    private static bool IsTradeMissionEncounter(ItemBase x) {
        // Only a notify state of exactly 1 counts as an encounter.
        return x.notifyState == 1;
	}

    private static bool IsTradeEncounter(ItemBase x) {
        return x.notifyState == 1;
    }

    private static bool IsTradeTransportationEncounter(ItemBase x) {
        return x.notifyState == 1;
    }

    private static bool IsTradeCaravanEncounter(ItemBase x) {
        return x.notifyState == 1;
    }

    private void OnTradeEncounterComplete() {
        // The flag is reset first, so TryTradeGoodAnimation sees that no message is playing.
        m_tradeGoodMessagePlaying = false;
        TryTradeGoodAnimation();
    }
}
