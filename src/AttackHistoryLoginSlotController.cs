/*
 * Fills one login popup row with the attacker's name and level, the rating change and how long ago
 * the attack was.
 */
using UnityEngine;


public class AttackHistoryLoginSlotController : MonoBehaviour
{
	public UILabel attackerNameLabel;
	public UILabel attackerLevelLabel;
	public UILabel timeLabel;
	public UILabel trophyLabel;

    
    public void init(AttackHistoryData ahd)
    {
        attackerNameLabel.text = ahd.attacker.name;
        attackerLevelLabel.text = ahd.attackerLevel.ToString();
        
        // A zero change counts as a gain and gets the success colour.
        if(ahd.ratingDelta >= 0)
        {
            trophyLabel.text = UIMarkup.successColor + ahd.ratingDelta.ToString() + "[trophy]";
        }
        else
        {
            trophyLabel.text = UIMarkup.errorColor + ahd.ratingDelta.ToString() + "[trophy]";
        }

        string timeMsg = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time");
        double diffTime = Main.getUnwarpedTime() - ahd.attackTime;
        // A difference of zero or less logs an error and leaves the time label blank.
        if (diffTime > 0)
        {
            timeLabel.text = string.Format(timeMsg, UIMarkup.GetTimeString(diffTime));
        }
        else
        {
            DBG.Log("Negative attack time detected", DBG.LogSeverity.ERROR);
            timeLabel.text = string.Empty;
        }
    }
}
