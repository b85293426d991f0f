/*
 * Fills one roster row of labels from a clan member's data: list position with a trailing dot,
 * unescaped name, localized rank, level computed from experience, and delimited medal rating.
 */
using UnityEngine;
using System;
public class WorldWarHudPlanningDaySlot : MonoBehaviour {
    public UILabel numberInListLabel;
    public UILabel nameLabel;
    public UILabel rankLabel;
    public UILabel levelLabel;
    public UILabel medalsLabel;
    public GameObject infoWin;
    public void Init(WorldWarDotData player, int numberInList) {
        numberInListLabel.text = numberInList + ".";
        nameLabel.text = Util.UnicodeUnEscape(player.clanMember.id.name);
        // The rank is lowercased before the key is built, so a rank of "Leader" looks up
        // "alliance_rank_leader".
        rankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + player.clanMember.rank.ToLower());
        levelLabel.text = Main.GetInstance().pm.GetLevel((double)player.clanMember.xp) +"";
        medalsLabel.text = NumericFormatter.ToDelimitedString(player.clanMember.rating);
    }
}
