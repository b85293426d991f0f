/*
 * Shows the player's alliance in a modal window closed by its close button. UpdateUI writes "no
 * alliance" at once when the player has none; otherwise it asks the server for the alliance by the
 * player's clan id and fills the labels when the answer arrives, and a null answer leaves them as
 * they were.
 */
using UnityEngine;

/// <summary>
/// Debug window with the player's alliance as the server has it now.
/// </summary>
public class ClanInfoWinController : MonoBehaviour
{
    public GameObject closeButton;
    public UILabel nameLabel;
    public UISprite crestSprite;
    public UILabel infoLabel;

    public void Init()
    {
        WinMgr.ModalInitHelper(gameObject, closeButton);
    }

    public void UpdateUI()
    {
        PlayerModel pm = Main.GetInstance().pm;
        if (!pm.IsInAlliance())
        {
            nameLabel.text = string.Empty;
            infoLabel.text = "no alliance";
            return;
        }
        Main.GetInstance().GetServer().GetAlliance(pm.GetClanId2(), delegate(Clan2 clan)
        {
            if (clan == null)
            {
                return;
            }
            nameLabel.text = Util.TotallyUnEscape(clan.clanName);
            // The sprite id is the prefix plus the crest number, so crest 3 gives
            // "alliance_crest_3".
            crestSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + clan.crest, false);
            infoLabel.text = "id " + clan.clanId + ", owner " + clan.ownerId + ", rank " + pm.GetAllianceRank()
                + "\nrating " + clan.rating + ", members " + clan.memberCount + ", " + clan.privacy + ", " + clan.language
                + "\n" + Util.TotallyUnEscape(clan.motto);
        });
    }
}
