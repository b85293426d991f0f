using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Solnoren;
using UnityEngine;
using Xunit;

public class NationNameTests : HomeTownTest
{
    static XmlDocument Names(string entries)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<node>" + entries + "</node>");
        return doc;
    }

    // The name generator joins a family name and a given name from the nation's list, family
    // name first; each nation keeps its own list.
    [Fact]
    public void NameGeneratorJoinsFamilyAndGivenNameOfTheNationsList()
    {
        NameCreateMachine machine = new NameCreateMachine();
        machine.Init(NameNation.CHINA, Names("<n1 First=\"Bo\" Last=\"Li\"/>"));
        machine.Init(NameNation.KOREA, Names("<n1 First=\"Ha\" Last=\"Kim\"/>"));

        Assert.Equal("LiBo", machine.GetName(NameNation.CHINA));
        Assert.Equal("KimHa", machine.GetName(NameNation.KOREA));
    }

    // The nation chosen ahead (at age 3) gives its bonuses at once, and once when it becomes the
    // town's nation; choosing another nation takes them off again.
    [Fact]
    public void ChoosingANationSwapsItsBonusesForTheOldOnes()
    {
        Town("<nations><nation id=\"ROME\"><nonPersistentPlayerDeltas><delta name=\"TOLL_BONUS\" amount=\"10\"/></nonPersistentPlayerDeltas></nation>" +
            "<nation id=\"GREECE\"><nonPersistentPlayerDeltas><delta name=\"TECH_GENERAL_RESPAWN_BONUS\" amount=\"3\"/></nonPersistentPlayerDeltas></nation></nations>");

        main.pm.SetDesiredNation(TagEnum.ROME, false);
        Assert.Equal(10, main.pm.GetTotalStat(TagEnum.TOLL_BONUS));
        main.pm.SetNation(TagEnum.ROME);
        Assert.Equal(TagEnum.ROME, main.pm.GetNation());
        Assert.Equal(10, main.pm.GetTotalStat(TagEnum.TOLL_BONUS));

        main.pm.SetNation(TagEnum.GREECE);
        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.TOLL_BONUS));
        Assert.Equal(3, main.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS));
    }

    PickNameWinController PickNameWin()
    {
        Town("<analytics><filter event=\"om_user\"/></analytics>");
        Windows();
        Server();
        Resource("en-us-randomname.xml", "<node><n1 First=\"Bo\" Last=\"Li\"/><n1 First=\"Bo\" Last=\"Wu\"/></node>");
        Resource("en-us-forbidden-enterName.txt", "li\nbad\n");
        Resource("en-us-forbidden-chat.txt", "rude\n");
        Messages("pick_name_min_chars", "short", "pick_name_max_chars", "long", "pick_name_contain_illegal_keys", "illegal",
            "pick_name_rejected", "rejected", "pick_name_success", "done", "pick_name_message", "was {0}", "pick_name_chars", "failed");

        GameObject win = new GameObject("PickNameWin");
        PickNameWinController c = win.AddComponent<PickNameWinController>();
        c.title = Child<UILabel>(win, "title");
        c.buttonLabel = Child<UILabel>(win, "button");
        c.errorLabel = Child<UILabel>(win, "error");
        c.pickNamePrompt = Child<UILabel>(win, "prompt");
        c.nameInput = Child<UIInput>(win, "input");
        c.nameInput.label = Child<UILabel>(win, "inputLabel");
        c.popAnimation = Child<Animation>(win, "pop");
        c.popAnimation.gameObject.AddComponent<UIAnchor>();
        c.okButton = Child<Transform>(win, "ok").gameObject;
        c.diceNameButton = Child<Transform>(win, "dice").gameObject;
        c.closeBtn = Child<Transform>(win, "close").gameObject;
        c.Init();
        return c;
    }

    // The dice offers a generated name that holds none of the forbidden words for names.
    [Fact]
    public void DiceOffersAGeneratedNameFreeOfForbiddenWords()
    {
        PickNameWinController win = PickNameWin();
        win.Show(false);

        UICamera.Notify(win.diceNameButton, "OnClick", null);

        Assert.Equal("WuBo", win.nameInput.value);
    }

    // A rename costs PICKNAME_COST for each earlier rename: paid, it takes the gems and sets the
    // name; names too short, too long or holding a forbidden word are refused with their message.
    [Fact]
    public void RenameChargesForEarlierRenamesAndRefusesBadNames()
    {
        PickNameWinController win = PickNameWin();
        GlobalVars.PICKNAME_COST = 30;
        main.pm.SimAdd(TagEnum.GEMS, 100);
        main.pm.SimAdd(TagEnum.STAT_PICKNAME_TIME, 2);
        main.pm.id.name = "Old";
        win.Show(true);
        Assert.Equal("[crown]60", win.buttonLabel.text);

        foreach (KeyValuePair<string, string> bad in new Dictionary<string, string> {
            { "ab", "short" }, { "abcdefghijklmnopqrstu", "long" }, { "my bad name", "illegal" }, { "so rude", "rejected" } })
        {
            win.nameInput.value = bad.Key;
            UICamera.Notify(win.okButton, "OnClick", null);
            Assert.Equal(bad.Value, win.errorLabel.text);
        }
        Assert.Equal("Old", main.pm.id.name);
        Assert.Equal(100, main.pm.GetTotalStat(TagEnum.GEMS));

        win.OnSubmit(" Zed ");
        UICamera.Notify(win.okButton, "OnClick", null);

        Assert.Equal("Zed", main.pm.id.name);
        Assert.Equal("Zed", main.player.id.name);
        Assert.Equal(40, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(3, main.pm.GetTotalStat(TagEnum.STAT_PICKNAME_TIME));
        Assert.Equal(string.Empty, win.errorLabel.text);
        Assert.Equal(new List<string> { "done" }, GlobalMessages());
    }
    // The terrain shown for a base is the terrain of the nation given (the player's own at home, the
    // owner's on a visited base): a nation without one, or no nation, shows the default terrain.
    [Fact]
    public void TerrainFollowsTheNationGiven()
    {
        Town("<nations><nation id=\"ROME\"><displayCollectionInfo><collection name=\"Terrain\"><asset name=\"terrain_rome\"/></collection></displayCollectionInfo></nation>" +
            "<nation id=\"GREECE\"/></nations>");

        Assert.Equal("terrain_rome", main.GetNationTerrain(TagEnum.ROME));
        Assert.Equal("default", main.GetNationTerrain(TagEnum.GREECE));

        main.pm.SetNation(TagEnum.ROME);
        Assert.Equal("default", main.GetNationTerrain(TagEnum.DEFAULT));
    }
}
