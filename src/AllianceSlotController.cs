/*
 * Drives one row of the alliance window, filled by one of three Init overloads: an alliance
 * listing, a social friend, or a clan member. Clicking the row closes every info popup through the
 * alliance window and, if this row's popup was closed, opens either the plain or the leader popup.
 * The member overload computes the rank fields that choose the popup and wires the promote, demote
 * and kick buttons. Those actions call the server and, on success, update this row's rank field
 * and label, send an analytics event and sometimes refresh the alliance view. Click handlers read
 * fields set by Init, so Init must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several overloads reuse the same labels for different data, so a label's meaning depends on
/// which Init filled the row.
/// </summary>
public class AllianceSlotController : MonoBehaviour {
    public UILabel numberInListLabel;
    public UILabel memberLabel;
    public UILabel memberRankLabel;
    public UISprite crestSprite;
    public UILabel levelLabel;
    public UILabel assistanceReceivedLabel;
    public UILabel assistanceGivenLabel;
    public UILabel gloryLabel;

    public GameObject infoWin;
    public GameObject leaderInfoWin;
    public GameObject infoHideButton;
    public GameObject infoLeaderHideButton;
    public GameObject leaderInfoButton;
    public GameObject leaderVisitButton;
    public GameObject leaderPromoteButton;
    public GameObject leaderDemoteButton;
    public GameObject leaderKickButton;

    public UILabel leaderInfoButtonLabel;
    public UILabel leaderVisitButtonLabel;
    public UILabel leaderPromoteButtonLabel;
    public UILabel leaderDemoteButtonLabel;
    public UILabel leaderKickButtonLabel;

    public GameObject visitButton;
    public GameObject joinButton;
    public GameObject infoButton;
    public UILabel joinButtonLabel;
    public UILabel infoButtonLabel;
    public UILabel visitButtonLabel;
    public UILabel membersTitleLabel;

    /// <summary>
    /// Set by the member Init as clanMemberRank.CompareTo(userRank) &lt; 0, so it is true only when
    /// this member's enum value is below the viewing user's. It picks the leader popup and its
    /// promote, demote and kick buttons over the plain one. The friend and clan overloads leave it
    /// false.
    /// </summary>
    private bool isHigherRank = false;
    /// <summary>
    /// Set only by the member Init; when true, ShowInfoWin and HideInfoWin do nothing, so the
    /// user's own row never opens a popup.
    /// </summary>
    public bool isCurrentPlayer = false;
    private ClanMember clanMember;
    /// <summary>
    /// Changed locally by +1 or -1 after a successful promote or demote, and by another row's
    /// PromotePlayer when leadership passes to that row's member.
    /// </summary>
    private AllianceRank clanMemberRank;
    /// <summary>
    /// The viewer's rank from the member Init, kept so isHigherRank can be recomputed after this
    /// row's rank changes.
    /// </summary>
    private AllianceRank userRank;

    /// <summary>
    /// Set by the friend and member overloads only; a row filled from a Clan2 leaves it at 0.
    /// </summary>
    public int Rating { get; private set; }

    /// <summary>
    /// For an alliance listing, memberRankLabel shows the privacy type and assistanceReceivedLabel
    /// shows the member count against the global cap, e.g. 12 members gives "12/" followed by the
    /// cap.
    /// </summary>
    public void Init(Clan2 clan) {
        memberLabel.text = Util.TotallyUnEscape(clan.clanName);
        crestSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + clan.crest);
        memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + clan.privacy.ToLower());
        assistanceReceivedLabel.text = clan.memberCount.ToString() + "/" + GlobalVars.AllianceMemberCap;
        gloryLabel.text = NumericFormatter.ToDelimitedString(clan.rating);

        UIEventListener.Get(gameObject).onClick = delegate (GameObject go) {
            // Skipped while the alliance window is refreshing, so a click during a load starts no
            // second refresh. SetBackActive runs before the refresh.
            if (!WinMgr.GetInstance().AllianceWin.IsRefreshing()) {
                WinMgr.GetInstance().AllianceWin.SetBackActive(clan.clanId);
                WinMgr.GetInstance().AllianceWin.RefreshAllianceView(clan.clanId, true);
            }
        };

        // These labels are checked for null because not every row layout has them.
        if (joinButtonLabel != null) {
            joinButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_button");
        }

        if (infoButtonLabel != null) {
            infoButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_info_button");
        }

        if (membersTitleLabel != null) {
            membersTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_members");
        }
    }

    /// <summary>
    /// Fills the row from a social friend: memberRankLabel shows the friend's alliance name and the
    /// level comes from pm.GetLevel. The join button's job depends on whether the friend or the
    /// user is in an alliance.
    /// </summary>
    public void Init(SocialFriend friend) {
        memberLabel.text = Util.TotallyUnEscape(friend.name);
        memberRankLabel.text = Util.TotallyUnEscape(friend.allianceName);
        levelLabel.text = Main.GetInstance().pm.GetLevel(friend.level).ToString();
        gloryLabel.text = NumericFormatter.ToDelimitedString(friend.rating);
        Rating = friend.rating;

        // This allows both the member label, icons on the label to be clickable
        UIEventListener.Get(gameObject).onClick = delegate (GameObject go) {
            // The state is read before HideInfoWins, because that call closes all popups, this one
            // included. If the popup was open, the click only closes it; if it was closed, it
            // closes the others and opens this one.
            bool wasActive = infoWin.activeSelf;
            WinMgr.GetInstance().AllianceWin.HideInfoWins();
            if (!wasActive) {
                ShowInfoWin();
            }
        };

        if (infoHideButton != null) {
            UIEventListener.Get(infoHideButton).onClick = delegate (GameObject go) {
                HideInfoWin();
            };
        }

        if (infoLeaderHideButton != null) {
            UIEventListener.Get(infoLeaderHideButton).onClick = delegate (GameObject go) {
                HideInfoWin();
            };
        }

        if (visitButtonLabel != null) {
            visitButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
        }

        // An allianceId of -1 means the friend has no alliance. Any other value turns the join
        // button into a link that opens the friend's alliance view.
        if (friend.allianceId != -1) {
            if (joinButtonLabel != null) {
                joinButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_alliance_button");
            }

            if (joinButton != null) {
                UIEventListener.Get(joinButton).onClick = delegate (GameObject go) {
                    HideInfoWin();
                    WinMgr.GetInstance().AllianceWin.RefreshAllianceView(friend.allianceId, true);
                };
            }
        }else {
            // The friend has no alliance, so the user may invite them, but only if the user is in
            // an alliance (id not -1) and ranks above MEMBER.
            int allianceId = Main.GetInstance().pm.GetClanId2();
            if (allianceId != -1 && Main.GetInstance().pm.GetAllianceRank() > AllianceRank.MEMBER) {
                if (joinButtonLabel != null) {
                    joinButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_invite_button");
                }

                if (joinButton != null) {
                    UIEventListener.Get(joinButton).onClick = delegate (GameObject go) {
                        HideInfoWin();
                        // The success flag of the invite is ignored and the row does not change
                        // afterwards.
                        Main.GetInstance().GetServer().InviteToAlliance(allianceId, friend.userId, delegate (bool success) {
                        });
                    };
                }
            }else {
                // The user cannot invite, yet the label still reads invite. The button's collider
                // is turned off, so clicks on it never reach a handler.
                if (joinButtonLabel != null) {
                    joinButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_invite_button");
                }

                if (joinButton != null) {
                    joinButton.GetComponent<Collider>().enabled = false;
                }
            }
        }

        UIEventListener.Get(visitButton).onClick = delegate (GameObject go) {
            // A PlayerID is built from the friend's user id and name, because VisitPlayer takes a
            // PlayerID and not a SocialFriend.
            PlayerID playerid = new PlayerID();
            playerid.id = friend.userId;
            playerid.name = friend.name;
            VisitPlayer(playerid);
        };
    }

    /// <summary>
    /// Fills a member row. numberInList is shown with a trailing dot (3 becomes "3."). userId and
    /// userRank describe the viewing user and decide whether this row gets the leader controls.
    /// </summary>
    public void Init(ClanMember cm, int numberInList, int userId, AllianceRank userRank) {
        numberInListLabel.text = numberInList.ToString() + ".";
        memberLabel.text = Util.TotallyUnEscape(cm.id.name);
        memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + cm.rank.ToLower());
        levelLabel.text = Main.GetInstance().pm.GetLevel(cm.xp).ToString();
        gloryLabel.text = NumericFormatter.ToDelimitedString(cm.rating);
        assistanceGivenLabel.text = cm.assistGiven.ToString();
        assistanceReceivedLabel.text = cm.assistReceived.ToString();

        // Both info buttons are hidden in every member row, so only the visit, promote, demote and
        // kick actions are reachable from the popups.
        infoButton.SetActive(false);
        leaderInfoButton.SetActive(false);
        Rating = cm.rating;
        
        // This allows both the member label, icons on the label to be clickable
        UIEventListener.Get(gameObject).onClick = delegate (GameObject go) {
                bool wasActive = infoWin.activeSelf;
                WinMgr.GetInstance().AllianceWin.HideInfoWins();
                if(!wasActive) {
                    ShowInfoWin();
                }
        };

        if(infoHideButton != null) {
            UIEventListener.Get(infoHideButton).onClick = delegate (GameObject go) {
				HideInfoWin();
			};
		}

		if(infoLeaderHideButton != null) {
			UIEventListener.Get(infoLeaderHideButton).onClick = delegate (GameObject go) {
				HideInfoWin();
			};
		}

        // The rank string is parsed into the enum for comparisons. The same string, lowercased,
        // builds the localisation key for the label.
        clanMemberRank = Enums.Str2Enum<AllianceRank>(cm.rank);
        this.userRank = userRank;
        // Example: if the member's rank value is below the user's, isHigherRank is true and the
        // leader branch below is wired. Equal ranks give false.
        isHigherRank = clanMemberRank.CompareTo(userRank) < 0;

        clanMember = cm;

		// Compares the viewer's id with the member's; a match skips all button wiring below.
		isCurrentPlayer = userId == clanMember.id.id;

        // If they're higher or lower in rank than the current user
        if (!isCurrentPlayer) {
            // The leader popup's info button gets a label but no click handler here.
            if (isHigherRank) {
                if(leaderInfoButtonLabel != null) {
                    leaderInfoButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_info_button");
                }
                
                if(leaderVisitButtonLabel != null) {
                    leaderVisitButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
                }

                if(leaderPromoteButtonLabel != null) {
                    leaderPromoteButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_promote_button");
				}

                if(leaderDemoteButtonLabel != null) {
                    leaderDemoteButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_demote_button");
				}

                if(leaderKickButtonLabel != null) {
                    leaderKickButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kick_button");
				}

				UIEventListener.Get(leaderVisitButton).onClick = delegate (GameObject go) {
					VisitPlayer(clanMember.id);
				};

				UIEventListener.Get(leaderPromoteButton).onClick = delegate (GameObject go) {
					PromotePlayer();
				};

				UIEventListener.Get(leaderDemoteButton).onClick = delegate (GameObject go) {
					DemotePlayer();
				};

				UIEventListener.Get(leaderKickButton).onClick = delegate (GameObject go) {
					KickPlayer();
                };                
            }else {
                if(infoButtonLabel != null) {
                    infoButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_info_button");
                }
                
                if(visitButtonLabel != null) {
                    visitButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
                }

				UIEventListener.Get(visitButton).onClick = delegate (GameObject go) {
					VisitPlayer(clanMember.id);
				};
            }
        }
    }

    /// <summary>
    /// Does nothing for the user's own row. For the leader popup, demote is turned off when the
    /// member is already MEMBER, the lowest rank, so DemotePlayer is never started from that rank.
    /// </summary>
    private void ShowInfoWin() {
        if (!isCurrentPlayer){
            if (isHigherRank) {
                if(clanMemberRank == AllianceRank.MEMBER) {
                    leaderDemoteButton.GetComponent<Collider>().enabled = false;
                }else {
                    leaderDemoteButton.GetComponent<Collider>().enabled = true;
                }
                leaderInfoWin.SetActive(true);
            }else {
                infoWin.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Chooses the popup with the same test as ShowInfoWin, so it closes whichever one that method
    /// opened.
    /// </summary>
    public void HideInfoWin() {
        if(!isCurrentPlayer) {
            if (isHigherRank) {
                // this is so its safe to call without checking to see if its active
                // since we need to call it more than once and there is no easy
                // access to keep track
                leaderInfoWin.SetActive(false);
            }else {
                // this is so its safe to call without checking to see if its active
                // since we need to call it more than once and there is no easy
                // access to keep track
                infoWin.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Asks the server for the player's model blob, loads it into a new PlayerModel and shows the
	/// info window if the name is non-empty, otherwise a "not available" message.
	/// </summary>
	private void PlayerInfo(PlayerID id) {
        Main.GetInstance().GetServer().GetPlayerBlob(id, Player.PlayerBlobType.Model, delegate (Dictionary<string, object> modelBlob) {
            // load in a new PlayerModel and grab PID
            PlayerModel model = new PlayerModel();
            model.LoadData(modelBlob);
            PlayerInfoData pid = model.GetPID();
            if (!string.IsNullOrEmpty(pid.name)) {
                WinMgr.GetInstance().ShowPlayerInfoWin(pid);
            }
            else {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("info_not_available"));
            }
        });
        // Runs right after the request is sent, before the callback, so the popup closes without
        // waiting for the server.
        HideInfoWin();
    }

    /// <summary>
    /// The popup and the alliance window are closed before the visit starts.
    /// </summary>
    private void VisitPlayer(PlayerID id) {
        HideInfoWin();

        // close the alliance window
        WinMgr.GetInstance().AllianceWin.Close();

        // perform the visit
        Main.GetInstance().StartPlayerVisit(id, false);
    }

    /// <summary>
    /// Every path closes the popup first. Only a COLEADER being promoted needs a confirmation,
    /// because that promotion hands over leadership.
    /// </summary>
    private void PromotePlayer() {
        HideInfoWin();

        // If we're trying to promote someone to leader, show a confirmation dialog because we lose leader
        if (clanMemberRank == AllianceRank.COLEADER) {
            WinMgr.GetInstance().ShowOkCancelPopup(
                Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_promote_leader_title"),
                string.Format(
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_promote_leader_body"),
                    Util.TotallyUnEscape(clanMember.id.name)
                ),
                delegate () {               // on Ok
                    Main.GetInstance().GetServer().PromoteAllianceMember(
                        clanMember.clan.clanId,
                        clanMember.id.id,
                        delegate (bool success) {
                            if (success) {
                                // Moves the member one enum value up. The existing comment treats
                                // this step from COLEADER as reaching leader.
                                clanMemberRank = clanMemberRank + 1;
                                memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + clanMemberRank.ToString().ToLower());

                                isHigherRank = clanMemberRank.CompareTo(userRank) < 0;

                                // The user's own row is moved down one value locally to show the
                                // handover before the full refresh.
                                AllianceSlotController acon = WinMgr.GetInstance().AllianceWin.GetCurrentUserSlotController();
                                if (acon != null) {
                                    acon.clanMemberRank = acon.clanMemberRank - 1;
                                    acon.memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + acon.clanMemberRank.ToString().ToLower());
                                }

                                Analytics.GetEvent<AllianceUserEvent>().Promote(clanMember.clan.clanId, clanMember.id.id);
                                WinMgr.GetInstance().AllianceWin.RefreshAllianceView(clanMember.clan.clanId, true);
                            }
                        }
                    );
                },
                null            // on Cancel, do nothing
            );
        }
        else {
            // Other ranks are promoted at once, with no confirmation.
            Main.GetInstance().GetServer().PromoteAllianceMember(
                clanMember.clan.clanId,
                clanMember.id.id,
                delegate (bool success) {
                    if (success) {
                        clanMemberRank = clanMemberRank + 1;
                        memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + clanMemberRank.ToString().ToLower());

                        isHigherRank = clanMemberRank.CompareTo(userRank) < 0;
                        Analytics.GetEvent<AllianceUserEvent>().Promote(clanMember.clan.clanId, clanMember.id.id);

                        // The view is refreshed only when the member now has the same rank as the
                        // user, e.g. promoted up to the user's own rank. Lower promotions just
                        // update this row's label.
                        if (clanMemberRank == Main.GetInstance().pm.GetAllianceRank()) {
                            WinMgr.GetInstance().AllianceWin.RefreshAllianceView(clanMember.clan.clanId, true);
                        }
                    }
                }
            );
        }
    }

    /// <summary>
    /// Sends the demotion and, on success, moves the member down one enum value, relabels the row
    /// and recomputes isHigherRank. No refresh follows.
    /// </summary>
    private void DemotePlayer() {
        HideInfoWin();
        Main.GetInstance().GetServer().DemoteAllianceMember(
            clanMember.clan.clanId,
            clanMember.id.id,
            delegate (bool success) {
                if (success) {
                    clanMemberRank = clanMemberRank - 1;
                    memberRankLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + clanMemberRank.ToString().ToLower());

                    isHigherRank = clanMemberRank.CompareTo(userRank) < 0;
                    Analytics.GetEvent<AllianceUserEvent>().Demote(clanMember.clan.clanId, clanMember.id.id);
                }
            }
        );
    }

    /// <summary>
    /// Asks for confirmation before the server call, with string.Empty as the call's third
    /// argument.
    /// </summary>
    private void KickPlayer() {
        HideInfoWin();
        WinMgr.GetInstance().ShowYesNoPopup(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kick_member_title"),
            string.Format(
                Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kick_member_body"),
                Util.TotallyUnEscape(clanMember.id.name)
            ),
            delegate() {
                Main.GetInstance().GetServer().KickAllianceMember(
                    clanMember.clan.clanId,
                    clanMember.id.id,
                    string.Empty,
                    delegate(bool success) {
                        if (success) {
                            Analytics.GetEvent<AllianceUserEvent>().Kick(clanMember.clan.clanId, clanMember.id.id);
                            // This row is destroyed before the refresh. The callback still reads
                            // clanMember afterwards; those values were captured when the row was
                            // filled.
                            NGUITools.Destroy(gameObject);
                            WinMgr.GetInstance().AllianceWin.RefreshAllianceView(clanMember.clan.clanId, true);
                        }
                    }
                );
            }
        );
    }
}
