/*
 * Shows the alliance members who appear in the world war manager's participant list, in a recycled
 * scroll grid inside a panel that slides in and out. Init wires the close button once.
 * PopulateAlliance fetches the members, filters and sorts them, and rebinds the grid callback.
 * ShowPanel and ClosePanel play the panel tween forward or in reverse and record the direction in
 * panelShown.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class WorldWarCombatantListController : MonoBehaviour {
    public GameObject grid;
    public GameObject playerSlot;
    public UILabel goodGuyTabLabel;
    public UISprite goodGuyTabCrest;
    public GameObject closeButton;
    public UITweener panelAnimation;
    bool panelShown;  // Default to false
    bool m_init;

    public static InfiniteScrollingGridHelper infiniteGrid = new InfiniteScrollingGridHelper();
    public List<ClanMember> clanMembers;

    public void ClosePanel() {
        panelAnimation.PlayReverse();
        panelShown = false;
    }

    public void Init() {
        // With this guard, repeated calls do not parent the template again or add a second close
        // handler.
        if (!m_init) {
            Util.Parent(playerSlot, gameObject);
            NGUITools.SetActive(playerSlot, false);
            panelShown = false;
            var closeListener = UIEventListener.Get(closeButton);
            closeListener.onClick += (go) => { ClosePanel(); };
            m_init = true;
        }
    }

    public bool IsPanelShown() {
        return panelShown;
    }

    public void PopulateAlliance() {
        string goodGuyClanName = Main.GetInstance().pm.GetAllianceName();
        goodGuyTabLabel.text = Util.UnicodeUnEscape(goodGuyClanName);
        goodGuyTabCrest.SetUISpriteNameUsingXmlId(Main.GetInstance().pm.GetAllianceCrestSprite());
        int clanId = Main.GetInstance().pm.GetClanId2();
        Main.GetInstance().GetServer().GetAllianceMembers(clanId, (alliance) => {
            List<int> worldWarParticipants = Main.GetInstance().worldWarMgr.GetWarParticipants();
            clanMembers = new List<ClanMember>();
            foreach (ClanMember clanMember in alliance.members) {
                if (worldWarParticipants.Contains(clanMember.id.id)) {
                    clanMembers.Add(clanMember);
                }
            }

            // Ties in XP are ordered by descending id.
            clanMembers.Sort((a, b) => { // In World War we always sort from highest XP to lowest
                int result = b.xp.CompareTo(a.xp);
                if (result == 0) {
                    result = b.id.id.CompareTo(a.id.id);
                }
                return result;
            });

            infiniteGrid.OnGridElementActivated = (gridElementNumber, gridSlot) => {
                // For an index outside the list, the slot is hidden and no data is bound to it.
                if (gridElementNumber < 0 || gridElementNumber >= clanMembers.Count) { // Grid slots can still exist in these cases, but should be hidden
                    gridSlot.SetActive(false);
                    return;
                }
                // Set the slot based on the data
                ClanMember clanMember = clanMembers[gridElementNumber];
                GameObject slotGameObject = gridSlot;
                slotGameObject.SetActive(true);
                WorldWarCombatantListSlotController slot = slotGameObject.GetComponent<WorldWarCombatantListSlotController>();
                slot.Init(clanMember);

                // Only single digits get a leading zero: element 0 becomes "01", element 8 becomes
                // "09" and element 9 becomes "10".
                int slotNameNum = gridElementNumber + 1; // This is our sequential counter of total active slots
                // Pad the name with zeroes, even if there's only one digit
                slotGameObject.name = (slotNameNum >= 10) ? slotNameNum.ToString() : "0" + slotNameNum.ToString();
            };

            // The grid is sized to the filtered count and set up again on every fetch.
            infiniteGrid.Init(grid, playerSlot, 10, 129f, clanMembers.Count);
        });
    }

    public void Reset() {
        Util.DestroyChildren(grid, false);
    }

    public void ShowPanel() {
        infiniteGrid.ResetScrollView();
        // The scroll view is reset on every call, but the slide tween plays only while the panel
        // is hidden.
        if (!panelShown) {
            panelAnimation.PlayForward();
            panelShown = true;
        }
    }
}
