/*
 * Fills one combatant row with the member's name, highlighted for the local player, and with text
 * for their age and nation.
 */
using UnityEngine;

public class WorldWarCombatantListSlotController : MonoBehaviour {
    public UILabel playerName;
    public UILabel nationAndAge;
    static Color originalNameColor = Color.black;

    public void Init(ClanMember clanMember) {
        // Black marks the value as unset. The first row to run copies its label color into this
        // shared static, and recycled rows use it to undo the local-player highlight.
        if (originalNameColor == Color.black) {
            originalNameColor = playerName.color;
        }
        if (clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id) {
            playerName.color = new Color(1f, 1f, 1f);
            playerName.text = UIMarkup.playerColor + Util.UnicodeUnEscape(clanMember.id.name) + UIMarkup.endMarkup;
        } else {
            playerName.color = originalNameColor;
            playerName.text = Util.UnicodeUnEscape(clanMember.id.name);
        }

        var nationAnderAgeText = new System.Text.StringBuilder();
        string age = Age.GetAgeName(clanMember.age);
        nationAnderAgeText.Append(age);
        // The nation is added as " - name" only when it is not DEFAULT.
        if (clanMember.nation != TagEnum.DEFAULT) {
            string nation = NationConfig.Get(clanMember.nation).GetDisplayName();
            nationAnderAgeText.Append(" - ");
            nationAnderAgeText.Append(nation);
        }
        nationAndAge.text = nationAnderAgeText.ToString();
    }
}
