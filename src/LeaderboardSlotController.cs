/*
 * Fills one leaderboard row from a leaderboard entry, a social friend or an alliance record,
 * switching the row between its player and alliance layouts. Init must run first: it captures the
 * original label colors that later highlight reverts restore, and it wires the slot and visit
 * button clicks. The visit button opens a player visit or an alliance view, depending on which
 * layout is active. The count field supplies the rank text each load writes.
 */
using UnityEngine;

/// <summary>
/// Controls the data for a Leaderboard Slot in the leaderboard list
/// </summary>
public class LeaderboardSlotController : MonoBehaviour
{
    /// <summary>
    /// Alliance id stored by UpdateAlliance; the visit button passes it to ViewAlliance when the
    /// alliance layout is showing.
    /// </summary>
    private int m_clanId;
    /// <summary>
    /// Original colors of countLabel, userLabel and allianceLabel, in that index order, as captured
    /// by SaveMyColors.
    /// </summary>
    private Color[] myColorKeeping;
    /// <summary>
    /// True while the highlight color is applied, so highlighting and reverting each act only once.
    /// </summary>
    private bool isColorBlue;

    // Game Objects
    public GameObject playerContent,
                      allianceContent,
                      infoWindow,
                      slotButton,
                      visitButton,
                      ratingChangeWin,
                      ratingUp,
                      ratingDown;

    // UI Labels
    public UILabel  uerIcon,
                    userLabel,
                    userDescLabel,
                    allianceLabel,
                    allianceDescLabel,
                    memberCountLabel,
                    levelLabel,
                    trophiesLabel,
                    countLabel,
                    ratingChangeLabel;

    // UI Sprites
    public UISprite leagueIcon,
                    levelSprite;

    /// <summary>
    /// Compared in EnableInfoWindow against the build's minor version; replaced by the entry's
    /// playerDataVersion in the leaderboard LoadData.
    /// </summary>
    private int slotDataVersion = 1;

    [HideInInspector]
    public int count = 0;
    public int rating = 0;
    /// <summary>
    /// Baseline that GetRatingDifference compares the current rating against.
    /// </summary>
    public int storedRating = 0;
    private PlayerID m_playerID;
    public PlayerID playerID {
        get {
            return m_playerID;
        }
        private set {
            m_playerID = value;
        }
    }

    /// <summary>
    /// Clears the highlight flag, so if the labels were highlighted at this point, the highlight
    /// colors would be saved as the originals.
    /// </summary>
    private void SaveMyColors()
    {
        isColorBlue = false;
        myColorKeeping = new []{
            countLabel.color, userLabel.color, allianceLabel.color
        };
    }

    private void RevertMyColors()
    {
        // Does nothing unless highlighted, so repeated reverts are harmless.
        if(isColorBlue){
            isColorBlue = false;
            countLabel.color = myColorKeeping[0];
            userLabel.color = myColorKeeping[1];
            allianceLabel.color = myColorKeeping[2];
        }
    }

    private void UseBlueColor(bool isUseBlue)
    {
        if(isUseBlue)
        {
            // Skipped when already highlighted, so the saved originals are never overwritten.
            if(!isColorBlue){
                isColorBlue = true;
                Color blueColor = new Color32(0, 255, 44, 255);
                countLabel.color = blueColor;
                userLabel.color = blueColor;
                allianceLabel.color = blueColor;
            }
        }
        else
        {
            RevertMyColors();
        }
    }

    /// <summary>
    /// Builds a newline, a crest markup tag and the unescaped name; for example, crest 3 and name
    /// "Foo" give "\n[alliance_crest_3]Foo". Returns empty when there is no alliance name.
    /// </summary>
    private string AllianceName(LeaderboardWinController.LeaderboardData ld)
    {
        if ( !string.IsNullOrEmpty( ld.allianceName ) )
        {
            var crest = "[alliance_crest_" + ld.allianceCrest + "]";
            return "\n" + crest + Util.TotallyUnEscape( ld.allianceName );
        }
        return string.Empty;
    }

    private void ClearRatingDifference()
    {
        // Setting the baseline to the current rating makes the following GetRatingDifference find
        // no change and hide the change window.
        storedRating = (int)Main.GetInstance().psm.rating;
        GetRatingDifference();
    }

    public void EnableInfoWindow()
    {
        // Acts for alliance rows, and for player rows only when the row is not the local player.
        if(!playerContent.activeSelf || Main.GetInstance().pm.id.id != playerID.id)
        {
            var wasActive = infoWindow.activeSelf;
            // An inactive window is opened here, but the version check below always sets the final
            // state.
            if(!wasActive)
            {
                SetEnableInfoWindow(!wasActive);
            }
            int localPlayerDataVersion = Main.GetInstance().buildVersion.VersionMinor;

            // If I know what the player's data looks like already, just show the window
            if(slotDataVersion <= localPlayerDataVersion)
            {
                SetEnableInfoWindow(true);
            }
            else
            {
                SetEnableInfoWindow(false);
            }
        }
    }

    /// <summary>
    /// When the rating moved, shows the up or down arrow and the signed difference; for example, a
    /// stored 1200 and a current 1185 show the down arrow and "-15".
    /// </summary>
    private void GetRatingDifference()
    {
        rating = (int)Main.GetInstance().psm.rating;
        if(rating != storedRating)
        {
            ratingChangeWin.SetActive(true);
            if(rating > storedRating)
            {
                ratingUp.SetActive(true);
                ratingDown.SetActive(false);
                ratingChangeLabel.color = new Color32(249, 86, 42, 255);
            }
            else
            {
                ratingUp.SetActive(false);
                ratingDown.SetActive(true);
                ratingChangeLabel.color = new Color32(41, 144, 0, 255);
            }

            ratingChangeLabel.text = (rating - storedRating).ToString();
        }
        else
        {
            ratingChangeWin.SetActive(false);
        }

    }

    public void Init()
    {
        SaveMyColors();

        UIEventListener.Get(slotButton).onClick += (go) => {
            DBG.AddEventHistory("leaderboard_inspect_click");
            WinMgr.GetInstance().leaderboardWin.HideInfoWins();
            EnableInfoWindow();
        };

        UIEventListener.Get(visitButton).onClick += (go) => {
            DBG.AddEventHistory("leaderboard_visit_click");
            // The active layout decides the target: player rows visit playerID, alliance rows view
            // m_clanId.
            if (playerContent.activeSelf)
            {
                VisitPlayer(playerID);
            }
            else
            {
                ViewAlliance(m_clanId);
            }
        };
    }

    public void LoadData(LeaderboardWinController.LeaderboardData ld)
    {
        // Highlights the row when the entry's id matches the local player's id.
        UseBlueColor(Main.GetInstance().pm.GetPlayerID().id == ld.id.id);

        gameObject.name         = ld.id.name;
        playerID                = ld.id;

        SetActivePlayerContent( true );

        // Each newly loaded entry starts with its info window closed.
        SetEnableInfoWindow(false);

        uerIcon.text            = UIMarkup.GetLeagueTextIcon( ld.league, ld.division, ld.season );
        userLabel.text          = " " + Util.TotallyUnEscape( ld.id.name );
        userDescLabel.text      = NationName( ld );
        userDescLabel.fontSize  = 42;
        ((Component) levelLabel).gameObject.SetActive(true);
        levelLabel.text         = Main.GetInstance().pm.GetLevel(ld.xp) + "";
        trophiesLabel.text      = NumericFormatter.ToDelimitedString( ld.trophies );
        countLabel.text         = count + ".";
        // Stored for EnableInfoWindow's version check.
        slotDataVersion         = ld.playerDataVersion;
    }

    /// <summary>
    /// Always removes the highlight; leaves slotDataVersion and the info window as an earlier load
    /// set them.
    /// </summary>
    public void LoadData(SocialFriend friend)
    {
        RevertMyColors();
        
        PlayerID id = new PlayerID();
        id.id       = friend.userId;
        id.name     = friend.name;
        playerID    = id;

        SetActivePlayerContent( true );

        userLabel.text = Util.TotallyUnEscape(friend.name);
        userDescLabel.text = Util.TotallyUnEscape(friend.allianceName);
        ((Component)levelLabel).gameObject.SetActive(true);
        levelLabel.text = Main.GetInstance().pm.GetLevel(friend.level) + "";
        trophiesLabel.text = NumericFormatter.ToDelimitedString(friend.rating);
        countLabel.text = count + ".";
    }

    /// <summary>
    /// Gives the age name alone for a DEFAULT nation, otherwise "age - nation".
    /// </summary>
    private string NationName(LeaderboardWinController.LeaderboardData ld)
    {
        if(ld.nation != TagEnum.DEFAULT)
        {
            return Age.GetAgeName(ld.age) + " - " + NationConfig.Get(ld.nation).GetDisplayName();
        }
        else
        {
            return Age.GetAgeName(ld.age);
        }
    }

    /// <summary>
    /// Only hides the info window; the loaded data and colors stay.
    /// </summary>
    public void Reset()
    {
        NGUITools.SetActive( infoWindow, false );
    }

    private void SetActivePlayerContent( bool isPlayer )
    {
        playerContent.SetActive( isPlayer );
        allianceContent.SetActive( !isPlayer );

        UILabel label = visitButton.transform.Find( "Label" ).GetComponent<UILabel>();
        var miscMsgMgr = Main.GetInstance().miscMessagesMgr;
        // activeSelf was just set from isPlayer, so the button text follows that argument.
        if(playerContent.activeSelf)
        {
            label.text = miscMsgMgr.GetWithLoc("alliance_visit_button");
        }
        else
        {
            label.text = miscMsgMgr.GetWithLoc("alliance_view_button");
        }
    }

    public void SetEnableInfoWindow( bool isActive )
    {
        infoWindow.SetActive( isActive );
    }

    public void UpdateAlliance( Clan2 clan )
    {
        // Matches the local player's alliance by name, not by id.
        UseBlueColor(Main.GetInstance().pm.GetAllianceName().Equals(clan.clanName));

        m_clanId = clan.clanId;

        SetActivePlayerContent( false );
        SetEnableInfoWindow(false);

        allianceLabel.text      = Util.TotallyUnEscape( clan.clanName );
        allianceDescLabel.text  = Util.TotallyUnEscape( clan.motto );
        ((Component) levelLabel).gameObject.SetActive(false);
        levelSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + clan.crest, false );
        trophiesLabel.text      = NumericFormatter.ToDelimitedString( clan.rating );
        memberCountLabel.text   = clan.memberCount.ToString();
        countLabel.text         = count + ".";
    }

    /// <summary>
    /// Closes this slot's info window and the leaderboard before opening the alliance manager.
    /// </summary>
    private void ViewAlliance( int allianceId )
    {
        SetEnableInfoWindow(false);

        WinMgr.GetInstance().HideLeaderboard();
        WinMgr.GetInstance().ShowAllianceManagerWin(allianceId);
    }

    /// <summary>
    /// Closes the info window and the leaderboard, then starts the visit to the given player.
    /// </summary>
    private void VisitPlayer( PlayerID id )
    {
        SetEnableInfoWindow(false);
        WinMgr.GetInstance().HideLeaderboard();
        Main.GetInstance().StartPlayerVisit(id, false);
    }
}
