using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests : HomeTest
{
    static string Step(string tags, string attribs = "")
    {
        string xml = "<railStep><tags>";
        foreach (string tag in tags.Split(' '))
        {
            xml += "<tag value=\"" + tag + "\"/>";
        }
        return xml + "</tags><attribs>" + attribs + "</attribs></railStep>";
    }

    // A rail: tap anywhere (no store meanwhile); buy two houses, a checkpoint; tap to end.
    static readonly string Rails = "<rails><rail id=\"intro\">" +
        Step("click_anywhere no_store") +
        Step("purchase checkpoint", "<attrib name=\"OBJECT_NAME\" value=\"house\"/><attrib name=\"AMOUNT\" value=\"2\"/>") +
        Step("click_anywhere end_rails") +
        "</rail></rails>";

    RailsMgr Start()
    {
        Home(Rails);
        // The input arbitrator InitCore makes, the main camera and the arrow prefab of the scene.
        SetField(main, "m_inputArbitrator", new GameInputArbitrator());
        new GameObject("MainCamera").AddComponent<Camera>().tag = "MainCamera";
        ((Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))["arrowSprite"] = new GameObject("arrowSprite");
        return RailsMgr.Instance;
    }

    // Go starts the rail's first step on the next frame; each step's trigger ends it and
    // starts the next; a checkpoint saves where to resume; end_rails finishes the tutorial.
    [Fact]
    public void ARailRunsStepByStepToItsEnd()
    {
        RailsMgr rails = Start();

        rails.Go("intro");
        EngineLoop.Step();
        Assert.True(rails.IsEnabled());
        Assert.True(rails.NoStore());

        rails.OnUIClick(new GameObject("anything"));
        EngineLoop.Step();
        Assert.False(rails.NoStore());
        Assert.True(rails.IsPurchaseStep());

        rails.OnPurchase(TagEnum.house, 1);
        EngineLoop.Step();
        Assert.True(rails.IsPurchaseStep());
        rails.OnPurchase(TagEnum.house, 1);
        EngineLoop.Step();
        Assert.False(rails.IsPurchaseStep());
        Assert.Equal("intro", main.pm.attribs.attribs["rail"]);
        Assert.Equal("2", main.pm.attribs.attribs["rail_child"]);

        rails.OnUIClick(new GameObject("anything"));
        EngineLoop.Step();
        Assert.False(rails.IsEnabled());
        Assert.False(rails.IsGuiding());
        Assert.Null(rails.RailId);
    }

    // After a restart the tutorial resumes at the saved step; -1 means nothing to resume.
    [Fact]
    public void LoadObjectResumesAtTheSavedStep()
    {
        RailsMgr rails = Start();
        main.pm.attribs.attribs["rail"] = "intro";
        main.pm.attribs.attribs["rail_child"] = "-1";
        rails.LoadObject();
        Assert.False(rails.IsGuiding());

        main.pm.attribs.attribs["rail_child"] = "1";
        rails.LoadObject();

        Assert.Equal("intro", rails.RailId);
        Assert.True(rails.IsEnabled());
        Assert.True(rails.IsPurchaseStep());
    }

    // Finish stops a running rail: no step is current and its gates are lifted.
    [Fact]
    public void FinishStopsTheRail()
    {
        RailsMgr rails = Start();
        rails.Go("intro");
        EngineLoop.Step();

        rails.Finish();

        Assert.False(rails.IsEnabled());
        Assert.False(rails.IsGuiding());
        Assert.False(rails.NoStore());
        Assert.Null(rails.RailId);
    }

    // A step that has the troops wear down the tutorial tower adds up, hit by hit, the percentage
    // of the tower's health lost so far, and ends at AMOUNT while the tower still stands.
    [Fact]
    public void WearingDownTheTowerEndsItsStepByTheShareOfHealthLost()
    {
        Home("<entities><entity id=\"tower\"><components><component type=\"Tag\"><tags><tag value=\"building\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\">" +
            "<buildingHelper><maxHealth value=\"1000\"/></buildingHelper><upgradeHelper><upgrade/></upgradeHelper></component></components></entity></entities>" +
            "<rails><rail id=\"siege\">" + Step("summon_troops create_ftue_hero no_summon_troops",
                "<attrib name=\"CHECK_BUILDING_NAME\" value=\"tower\"/><attrib name=\"AMOUNT\" value=\"50\"/><attrib name=\"PERCENT\" value=\"50\"/>") +
            Step("click_anywhere end_rails") + "</rail></rails>", 1);
        SetField(main, "m_inputArbitrator", new GameInputArbitrator());
        new GameObject("MainCamera").AddComponent<Camera>().tag = "MainCamera";
        ((Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))["arrowSprite"] = new GameObject("arrowSprite");
        RailsMgr rails = RailsMgr.Instance;
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, main.pm);
        tower.SetLevel(1);
        tower.FillHealth();
        rails.Go("siege");
        EngineLoop.Step();

        tower.UpdateHealth(-300f, false);
        EngineLoop.Run(2);
        Assert.True(rails.TutUseRush());
        tower.UpdateHealth(-100f, false);
        EngineLoop.Run(2);
        Assert.Equal(600f, tower.GetHealth());
        Assert.False(rails.TutUseRush());
    }
    // A step tagged disable_add_buttons hides the HUD's add-crowns and add-citizens buttons; a
    // later enable_add_buttons step shows both again.
    [Fact]
    public void TheAddButtonsComeBackWhenARailEnablesThem()
    {
        Home("<rails><rail id=\"shop\">" + Step("click_anywhere disable_add_buttons") + Step("click_anywhere enable_add_buttons") +
            Step("click_anywhere end_rails") + "</rail></rails>");
        SetField(main, "m_inputArbitrator", new GameInputArbitrator());
        new GameObject("MainCamera").AddComponent<Camera>().tag = "MainCamera";
        ((Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))["arrowSprite"] = new GameObject("arrowSprite");
        WinMgr winMgr = WinMgr.GetInstance();
        winMgr.addGemButton = new GameObject("addCrownsButton");
        winMgr.addCitizenButton = new GameObject("addCitizensButton");
        RailsMgr rails = RailsMgr.Instance;

        rails.Go("shop");
        EngineLoop.Step();
        Assert.False(winMgr.addGemButton.activeSelf);
        Assert.False(winMgr.addCitizenButton.activeSelf);

        rails.OnUIClick(new GameObject("anything"));
        EngineLoop.Step();
        Assert.True(winMgr.addGemButton.activeSelf);
        Assert.True(winMgr.addCitizenButton.activeSelf);
    }
}
