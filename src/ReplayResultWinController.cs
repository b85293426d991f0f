/*
 * Fills the replay result window from the summary that the battle config's replay carries, then
 * animates the window into view. The home button's handler is attached on the first Show only. A
 * click hides this window and returns the game home from the battle.
 */
using UnityEngine;

/// <summary>
/// Shown when a replay ends: the outcome the replay recorded, and the button back home.
/// </summary>
public class ReplayResultWinController : MonoBehaviour
{
    public GameObject homeButton;
    public UILabel homeButtonLabel;
    public UILabel titleLabel;
    public UILabel starsLabel;
    public UILabel goldLabel;
    public UILabel foodLabel;
    public UILabel oilLabel;
    public UILabel trophiesLabel;

    private bool m_initialized;

    public void Show(BattleConfig battleConfig)
    {
        // The flag keeps onClick from gaining one more delegate on every Show, which would run the
        // hide and go-home steps several times per click.
        if (!m_initialized)
        {
            m_initialized = true;
            UIEventListener.Get(homeButton).onClick += delegate(GameObject go)
            {
                DBG.AddEventHistory("replay_result_home_click");
                WinMgr.GetInstance().HideReplayResultWin();
                Main.GetInstance().GoHomeFromBattle();
            };
        }
        homeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_home_button");
        // With no replay or no summary, the title and amount labels keep the text they already
        // held, and only the home button label is refreshed.
        ReplaySummary summary = battleConfig.replay != null ? battleConfig.replay.summary : null;
        if (summary != null)
        {
            titleLabel.text = Util.TotallyUnEscape(summary.attackerName) + " - " + Util.TotallyUnEscape(summary.defenderName);
            starsLabel.text = summary.starCount.ToString();
            goldLabel.text = NumericFormatter.ToDelimitedString(summary.goldAmount) + UIMarkup.goldIcon;
            foodLabel.text = NumericFormatter.ToDelimitedString(summary.elixirAmount) + UIMarkup.foodIcon;
            oilLabel.text = NumericFormatter.ToDelimitedString(summary.darkElixirAmount) + UIMarkup.oilIcon;
            trophiesLabel.text = NumericFormatter.ToDelimitedString(summary.trophiesAmount);
        }
        WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
    }
}
