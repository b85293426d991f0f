/*
 * Tests the alliance client against a scripted server. Each test sets Answer to turn a request's
 * path and body into a fixed JSON reply, then makes a player with NewPlayer. It drives either a
 * ServerNXMREST call or a window button, and waits with RunUntil for the callback. Last, it checks
 * the parsed result, the player's messages and the requests the host recorded. Window tests build
 * their components on inactive objects through Hidden and fill their fields through Filled,
 * standing in for the prefab, before calling Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AllianceTests : SocialTest
{
    /// <summary>
    /// Cumulative XP needed for each level: level 2 starts at 100 and level 3 at 250. The member
    /// test adds these thresholds to the XP within a level, and the slot test reads 120 XP as level
    /// 2 because it lies between 100 and 250.
    /// </summary>
    const string LevelTable =
        "<globalVars><var attrib=\"levelXpReqs\"><config key=\"1\" value=\"0\"/><config key=\"2\" value=\"100\"/><config key=\"3\" value=\"250\"/></var></globalVars>";

    // The alliance search goes to the server and its reply becomes the list of alliances.
    [Fact]
    public void SearchListsTheAlliancesTheServerReturns()
    {
        // The same reply answers every path. The second alliance carries only id and name, so the
        // parse must cope with missing fields.
        Answer = (path, body) =>
            "{\"status_code\":200,\"data\":{\"alliances\":[{\"id\":7,\"name\":\"Rome\",\"memberCount\":12,\"rating\":900,\"privacy\":\"PUBLIC\"},{\"id\":9,\"name\":\"Gaul\"}]}}";
        ServerNXMREST rest = NewPlayer().GetServer();
        GetAlliancesListTELRILIOParameters search = new GetAlliancesListTELRILIOParameters();
        // The search text goes out in the request body as search_like, which the assertions below
        // check.
        search.SetSearch("Ro");
        List<Clan2> found = null;

        // The callback runs only once the reply is handled, so found stays null until then.
        rest.GetAlliancesList(search, list => found = list);

        Assert.True(RunUntil(() => found != null));
        Assert.Contains("alliance/search", host.Requests[0].Path);
        Assert.Contains("\"search_like\":\"Ro\"", host.Requests[0].Body);
        Assert.Equal(2, found.Count);
        Assert.Equal(7, found[0].clanId);
        Assert.Equal("Rome", found[0].clanName);
        Assert.Equal(12, found[0].memberCount);
        Assert.Equal("Gaul", found[1].clanName);
    }

    // A new alliance goes to the server with its settings and takes the id the server gives it;
    // a refusal gives -1.
    [Fact]
    public void CreatingAnAllianceTakesTheServersId()
    {
        // The lambda captures reply, not its value, so reassigning it before the second Save
        // changes what the server answers from then on.
        string reply = "{\"status_code\":200,\"data\":{\"alliance\":{\"id\":77,\"name\":\"Rome\"}}}";
        Answer = (path, body) => reply;
        NewPlayer();
        Clan2 rome = new Clan2 { clanName = "Rome", crest = 3, motto = "SPQR", privacy = "PUBLIC", ratingRequirement = 500, language = "ENGLISH" };
        List<int> ids = new List<int>();

        rome.Save(id => ids.Add(id));
        Assert.True(RunUntil(() => ids.Count == 1));
        // A non-200 status with no data. Save hands -1 to its callback instead of an id.
        reply = "{\"status_code\":1001}";
        rome.Save(id => ids.Add(id));
        Assert.True(RunUntil(() => ids.Count == 2));

        // The ids come in the order of the saves: the accepted create first, then the refused one.
        Assert.Equal(new List<int> { 77, -1 }, ids);
        Assert.Contains("alliance/create?", host.Requests[0].Path);
        Assert.Contains("\"name\":\"Rome\",\"crest\":3,\"motto\":\"SPQR\"", host.Requests[0].Body);
        Assert.Contains("\"ratingRequirement\":500", host.Requests[0].Body);
    }

    // Joining and accepting a join request succeed or fail, with the player told why, by the
    // status the server answers.
    [Fact]
    public void JoinAndAcceptAnswerByTheServersStatus()
    {
        // Starts null; each call below sets its own reply first.
        string reply = null;
        Answer = (path, body) => reply;
        ServerNXMREST rest = NewPlayer().GetServer();
        List<bool> results = new List<bool>();
        Action<bool> done = ok => results.Add(ok);

        // 201 counts as a successful join, and it adds no global message. That is why four calls
        // leave only three messages: 1009 gives alliance_join_closed, the 200 accept gives
        // join_success and 1012 gives alliance_join_request_invalid.
        reply = "{\"status_code\":201}";
        rest.AddAllianceMember(7, "let me in", done);
        Assert.True(RunUntil(() => results.Count == 1));
        reply = "{\"status_code\":1009}";
        rest.AddAllianceMember(7, "let me in", done);
        Assert.True(RunUntil(() => results.Count == 2));
        reply = "{\"status_code\":200,\"data\":{\"name\":\"Bob\"}}";
        // The second argument is the alliance id and the third is the user whose request is
        // accepted. That user id appears in the body as userId.
        rest.AcceptAllianceRequest(1000.5, 7, 12, done);
        Assert.True(RunUntil(() => results.Count == 3));
        reply = "{\"status_code\":1012}";
        rest.AcceptAllianceRequest(1000.5, 7, 12, done);
        Assert.True(RunUntil(() => results.Count == 4));

        Assert.Equal(new List<bool> { true, false, true, false }, results);
        Assert.Equal(new List<string> { "alliance_join_closed", "join_success", "alliance_join_request_invalid" }, GlobalMessages());
        Assert.Contains("alliance/join?alliance_id=7", host.Requests[0].Path);
        // Requests[2] is the first accept, since the two joins went out first.
        Assert.Contains("\"userId\":12", host.Requests[2].Body);
    }

    // The member list gives each member's total XP (the level's threshold plus the XP within the
    // level), an upper-case rank, and no war preference while their last war is still running.
    [Fact]
    public void MembersCarryTotalXpRankAndWarPreference()
    {
        Main main = NewPlayer(7, LevelTable);
        // An hour past the game clock, in milliseconds. Bob's war is therefore still running, and
        // his preference must read false although the reply says true.
        long warEnd = (long)(Main.getTime() + 3600) * 1000;
        Answer = (path, body) =>
            "{\"status_code\":200,\"data\":{\"alliance\":{\"id\":7,\"ownerId\":12,\"name\":\"Rome\",\"memberData\":[" +
            "{\"name\":\"Bob\",\"userId\":12,\"age\":3,\"xp\":50,\"level\":2,\"rating\":800,\"assistGiven\":4,\"assistReceived\":1,\"rank\":\"leader\",\"warPreference\":true,\"warEndTime\":" + warEnd + ",\"nation\":\"ROME\"}," +
            "{\"name\":\"Ann\",\"userId\":13,\"age\":2,\"xp\":0,\"level\":3,\"rating\":500,\"assistGiven\":0,\"assistReceived\":0,\"rank\":\"Member\",\"warPreference\":true,\"league\":2,\"division\":1}]}}}";
        ServerNXMREST rest = main.GetServer();
        Alliance alliance = null;

        rest.GetAllianceMembers(7, a => alliance = a);

        Assert.True(RunUntil(() => alliance != null));
        Assert.Equal("Rome", alliance.info.clanName);
        ClanMember bob = alliance.members[0];
        ClanMember ann = alliance.members[1];
        // Level 2's threshold 100 plus the 50 XP within the level.
        Assert.Equal(150, bob.xp);
        Assert.Equal("LEADER", bob.rank);
        Assert.False(bob.worldWarPreference);
        Assert.Equal(TagEnum.ROME, bob.nation);
        // Each member's clan is the alliance itself, so its ownerId comes from the reply's
        // ownerId.
        Assert.Equal(12, bob.clan.ownerId);
        // Level 3's threshold 250 plus 0 XP.
        Assert.Equal(250, ann.xp);
        Assert.Equal("MEMBER", ann.rank);
        Assert.True(ann.worldWarPreference);
        Assert.Equal(2, ann.league);
    }

    // A leader's promote and demote buttons on a member's row move the member one rank up or down
    // in AllianceRank order once the server agrees.
    [Fact]
    public void PromoteAndDemoteMoveAMemberOneRank()
    {
        // The promote reply carries empty data. The demote reply, set further down, carries an
        // alliance instead.
        string reply = "{\"status_code\":200,\"data\":{}}";
        Answer = (path, body) => reply;
        Main main = NewPlayer(7, LevelTable);
        main.pm.SetAllianceRank(AllianceRank.LEADER);
        AllianceSlotController slot = NewMemberSlot();
        ClanMember bob = new ClanMember { id = new PlayerID { id = 12, name = "Bob" }, clan = new Clan2 { clanId = 7 }, rank = "MEMBER", xp = 120 };
        // 120 XP falls between the thresholds 100 and 250, hence the level label "2" checked
        // below.
        slot.Init(bob, 3, MyId, AllianceRank.LEADER);
        Assert.Equal("alliance_rank_member", slot.memberRankLabel.text);
        Assert.Equal("2", slot.levelLabel.text);

        UICamera.Notify(slot.leaderPromoteButton, "OnClick", null);
        // Waits for the label to change, then checks it moved exactly one step, from member to
        // co-leader.
        Assert.True(RunUntil(() => slot.memberRankLabel.text != "alliance_rank_member"));
        Assert.Equal("alliance_rank_coleader", slot.memberRankLabel.text);
        Assert.Contains("alliance/promote?alliance_id=7", host.Requests[0].Path);
        Assert.Contains("\"member_id\":12", host.Requests[0].Body);

        reply = "{\"status_code\":200,\"data\":{\"alliance\":{\"id\":7,\"name\":\"Rome\"}}}";
        UICamera.Notify(slot.leaderDemoteButton, "OnClick", null);
        Assert.True(RunUntil(() => slot.memberRankLabel.text != "alliance_rank_coleader"));
        Assert.Equal("alliance_rank_member", slot.memberRankLabel.text);
        Assert.Contains("alliance/demote?alliance_id=7", host.Requests[1].Path);
    }

    // Joining the alliance on view takes that alliance's id for the player, even when the view has
    // moved on (here back to the suggestions) before the server agrees.
    [Fact]
    public void JoiningKeepsTheIdOfTheAllianceJoined()
    {
        // Only the join path gets an answer; every other request gets null.
        Answer = (path, body) => path.Contains("alliance/join") ? "{\"status_code\":201}" : null;
        Main main = NewPlayer(-1, "<entities>" + Entity("alliance_gate", "building", "2x2", "<upgradeHelper><upgrade/></upgradeHelper>") + "</entities>");
        // Fresh quest and achievement managers replace the static instances before the gate is
        // made.
        QuestMgr.instance = new QuestMgr();
        AchievementMgr.instance = new AchievementMgr();
        // The alliance gate is built at level 1 and registered in the tag query before the windows
        // are set up.
        EntityController gate = GameObjectFactory.CreateEntityByConfig(TagEnum.alliance_gate, main.pm);
        gate.SetLevel(1);
        main.tagQuery.AddTag(gate.GetTagComponent());
        WinMgr winMgr = NewWinMgr();
        SetField(winMgr, "m_loadingSnakeWin", Hidden<LoadingSnakeController>());
        AllianceViewController view = Filled(Hidden<AllianceViewController>());
        AllianceWinController allianceWin = Filled(Hidden<AllianceWinController>());
        SetField(allianceWin, "allianceView", view.gameObject);
        SetField(winMgr, "m_allianceWin", allianceWin);
        view.Init();
        // Puts the view on alliance 7 as if the player had opened it.
        SetField(view, "currentClanId", 7);
        SetField(view, "currentClan", new Clan2 { clanId = 7, clanName = "Rome", crest = 3 });

        UICamera.Notify(view.joinButton, "OnClick", null);
        // Moves the view to the suggestions before the join reply is handled. The player must
        // still end in alliance 7, not in whatever the view shows by then.
        view.UpdateUI(-1);
        Assert.True(RunUntil(() => main.pm.Alliance != null));

        Assert.Contains(host.Requests, request => request.Path.Contains("alliance/join?alliance_id=7"));
        Assert.Equal(7, main.pm.GetClanId2());
        Assert.Equal("Rome", main.pm.Alliance.clanName);
    }

    // A private alliance is asked to let the player in with the note the player types into the
    // request popup.
    [Fact]
    public void AJoinRequestCarriesTheNoteTyped()
    {
        Answer = (path, body) => path.Contains("alliance/join") ? "{\"status_code\":201}" : null;
        Main main = NewPlayer(-1, "<entities>" + Entity("alliance_gate", "building", "2x2", "<upgradeHelper><upgrade/></upgradeHelper>") + "</entities>");
        EntityController gate = GameObjectFactory.CreateEntityByConfig(TagEnum.alliance_gate, main.pm);
        gate.SetLevel(1);
        main.tagQuery.AddTag(gate.GetTagComponent());
        WinMgr winMgr = NewWinMgr();
        SetField(winMgr, "m_loadingSnakeWin", Hidden<LoadingSnakeController>());
        PopupWinController popup = Filled(Hidden<PopupWinController>());
        popup.inputArea = new GameObject("input").AddComponent<UIInput>();
        SetField(winMgr, "m_inputWin", popup);
        AllianceViewController view = Filled(Hidden<AllianceViewController>());
        view.Init();
        SetField(view, "currentClanId", 7);
        // A private alliance makes the join button open the input popup rather than send the join
        // at once.
        SetField(view, "currentClanPrivacy", "PRIVATE");

        UICamera.Notify(view.joinButton, "OnClick", null);
        popup.inputArea.value = "let me in";
        // Stands in for the popup's confirm button; the typed note must reach the request body.
        Call(popup, "OnClickedDo");
        // Waits only for a request to go out, because the reply plays no part in this check.
        Assert.True(RunUntil(() => host.Requests.Count > 0));

        Assert.Contains("alliance/join?alliance_id=7", host.Requests[0].Path);
        Assert.Contains("let me in", host.Requests[0].Body);
    }

    /// <summary>
    /// The object is inactive when the component is added, so Unity holds back the component's
    /// Awake until the object is activated.
    /// </summary>
    static T Hidden<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // Every object and label field of a window filled, as its prefab has them.
    static T Filled<T>(T win) where T : Component
    {
        // DeclaredOnly limits the loop to T's own fields, public and private, leaving those of
        // base classes untouched. Only GameObject, UILabel and UILabel[] fields get values; fields
        // of any other type stay as they were. An array gets a single label.
        foreach (System.Reflection.FieldInfo field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(win, new GameObject(field.Name));
            }
            else if (field.FieldType == typeof(UILabel))
            {
                field.SetValue(win, Label());
            }
            else if (field.FieldType == typeof(UILabel[]))
            {
                field.SetValue(win, new UILabel[] { Label() });
            }
        }
        return win;
    }

    /// <summary>
    /// Unlike Filled, this sets each object and label of the member slot by hand, and the promote
    /// and demote tests click these buttons.
    /// </summary>
    static AllianceSlotController NewMemberSlot()
    {
        AllianceSlotController slot = new GameObject("slot").AddComponent<AllianceSlotController>();
        slot.numberInListLabel = Label();
        slot.memberLabel = Label();
        slot.memberRankLabel = Label();
        slot.levelLabel = Label();
        slot.gloryLabel = Label();
        slot.assistanceGivenLabel = Label();
        slot.assistanceReceivedLabel = Label();
        slot.infoButton = new GameObject("info");
        slot.leaderInfoButton = new GameObject("leaderInfo");
        slot.infoWin = new GameObject("infoWin");
        slot.leaderInfoWin = new GameObject("leaderInfoWin");
        slot.visitButton = new GameObject("visit");
        slot.leaderVisitButton = new GameObject("leaderVisit");
        slot.leaderPromoteButton = new GameObject("promote");
        slot.leaderDemoteButton = new GameObject("demote");
        slot.leaderKickButton = new GameObject("kick");
        return slot;
    }

    static UILabel Label()
    {
        return new GameObject("label").AddComponent<UILabel>();
    }
}
