/*
 * Drives a tabbed world war help panel: five buttons each set one state value and redraw, and
 * UpdateUI maps that state to a localized title, body text and one highlighted tab. Init must run
 * before the buttons respond, since it attaches the click handlers and draws the first page. While
 * the panel's GameObject is active it is registered with the window manager together with a close
 * action, and it is unregistered when disabled.
 */
using UnityEngine;
using System;

public class WorldWarInfoController : MonoBehaviour {

    public enum InfoPanelState { IDLE, PLANNING_DAY, BATTLE_DAY, COMBAT, RESULTS };

    public GameObject closeButton;
    public GameObject idleButton;
    public GameObject planningButton;
    public GameObject battleButton;
    public GameObject resultsButton;
    public GameObject combatButton;

    public UILabel titleLabel;
    public UILabel overviewLabel;

    public GameObject idleHighlight;
    public GameObject planningHighlight;
    public GameObject battleHighlight;
    public GameObject resultsHighlight;
    public GameObject combatHighlight;

    /// <summary>
    /// Current tab; only UpdateUI reads it, so it must be called after every change for the labels
    /// and highlight to follow.
    /// </summary>
    private InfoPanelState m_state;

    public void Init() {
        // These two label values are replaced at once by the UpdateUI call at the end of Init,
        // which shows the IDLE page's title and text.
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_button");
        overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_overview");
        m_state = InfoPanelState.IDLE;
        // Handlers are appended with +=, so each further Init call adds one more handler to every
        // button.
        UIEventListener.Get(closeButton).onClick += (go) => {
            WinMgr.GetInstance().HideWorldWarInfo();
            // Resetting to IDLE on close means the panel opens on the overview page next time.
            m_state = InfoPanelState.IDLE;
            UpdateUI();
        };
        UIEventListener.Get(idleButton).onClick += (go) => {
            m_state = InfoPanelState.IDLE;
            UpdateUI();
        };
        UIEventListener.Get(planningButton).onClick += (go) => {
            m_state = InfoPanelState.PLANNING_DAY;
            UpdateUI();
        };
        UIEventListener.Get(battleButton).onClick += (go) => {
            m_state = InfoPanelState.BATTLE_DAY;
            UpdateUI();
        };
        UIEventListener.Get(combatButton).onClick += (go) => {
            m_state = InfoPanelState.COMBAT;
            UpdateUI();
        };
        UIEventListener.Get(resultsButton).onClick += (go) => {
            m_state = InfoPanelState.RESULTS;
            UpdateUI();
        };
        UpdateUI();
    }

    void OnDisable() {
        // Pairs with the registration in OnEnable, so the window manager holds this panel only
        // while it is enabled.
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    void OnEnable() {
        // Handed to the window manager with this GameObject so it can close the panel through the
        // same hide call the close button uses.
        System.Action closeAction = () => {
            WinMgr.GetInstance().HideWorldWarInfo();
        };
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, closeAction);
    }

    public void UpdateUI() {
        // All highlights are cleared first so that, after the switch, exactly one tab is
        // highlighted for any of the five states.
        idleHighlight.SetActive(false);
        planningHighlight.SetActive(false);
        battleHighlight.SetActive(false);
        resultsHighlight.SetActive(false);
        combatHighlight.SetActive(false);

        switch(m_state) {
            case InfoPanelState.IDLE:
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_overview_title");
            overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_overview");
            idleHighlight.SetActive(true);
            break;
            case InfoPanelState.PLANNING_DAY:
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_planning_title");
            overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_planning");
            planningHighlight.SetActive(true);
            break;
            case InfoPanelState.BATTLE_DAY:
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_battle_title");
            overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_battle");
            battleHighlight.SetActive(true);
            break;
            case InfoPanelState.COMBAT:
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_combat_rules_title");
            overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_combat_rules");
            combatHighlight.SetActive(true);
            break;
            case InfoPanelState.RESULTS:
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_results_title");
            overviewLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_info_results");
            resultsHighlight.SetActive(true);
            break;

        }
    }
}
