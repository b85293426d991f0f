/*
 * Fills the title and four value labels of one account slot in one of two modes. The select mode
 * wraps raw account values in localized templates. The confirm mode copies finished strings and
 * uses a fixed title. Both modes write the same labels, so the last call decides what the slot
 * shows. ResetUI blanks the values but leaves the title as it was.
 */
using UnityEngine;

public class AccountSyncSlotController : MonoBehaviour 
{
    public UILabel titleLabel;
    public UILabel nameLabel;
    public UILabel allianceLabel;
    public UILabel ageLabel;
    public UILabel medalLabel;

    #region Confirm

    public void ResetUI()
    {
        nameLabel.text = string.Empty;
        allianceLabel.text = string.Empty;
        ageLabel.text = string.Empty;
        medalLabel.text = string.Empty;
    }

    /// <summary>
    /// Values go in verbatim, with no template or unescaping, because the callers pass label text
    /// that SetSelectSlot has already formatted.
    /// </summary>
    public void SetConfirmSlot(string name, string alliance, string age, string medals)
    {
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_selected_title");

        nameLabel.text = name;
        allianceLabel.text = alliance;
        ageLabel.text = age;
        medalLabel.text = medals;
    }

    // End Confirm
    #endregion

	#region GameLoad

    public void SetSelectSlot(bool load, string name, string alliance, string age, int medals)
    {
        if (load)
        {
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_load_title");
        }
        else
        {
            titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_overwrite_title");
        }

        // Only name and alliance are unescaped. Age arrives as a ready age name and medals as a
        // number, so both are inserted as given.
        nameLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_slot_name"), Util.TotallyUnEscape(name));
        allianceLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_slot_alliance"), Util.TotallyUnEscape(alliance));
        ageLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_slot_age"), age);
        medalLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_slot_medals"), medals.ToString());
    }

	#endregion
}
