/*
 * Tests library and armory research in a town built by TownTest. Each test writes its own entity
 * and tech or troop XML, places the building at level 1 with gold in a storage, and drives it
 * through start, simulated ticks, clock advances by Wait, and completion. Library() is the shared
 * setup for the first two tests: its three techs differ in the library level and prior tech they
 * require. The last two tests build UI windows by hand, filling public widget fields through
 * reflection before calling the window code, then read the labels, colours and child counts it
 * leaves.
 */
using System;
using UnityEngine;
using Xunit;

// Research in the library.
public class ResearchTests : TownTest
{
    /// <summary>
    /// Builds one tech's XML. The gold amount goes into persistentCostDeltas as a positive number
    /// and is taken on start (400 gold falls to 300 with 100); deltas, built with Deltas, land in
    /// nonPersistentPlayerDeltas and apply on completion.
    /// </summary>
    static string Tech(string id, int minutes, int gold, string requirements, string deltas)
    {
        return "<tech id=\"" + id + "\" time=\"" + minutes + "\"><requirements>" + requirements + "</requirements>" +
            "<persistentCostDeltas><delta name=\"GOLD\" amount=\"" + gold + "\"/></persistentCostDeltas>" +
            "<nonPersistentPlayerDeltas>" + deltas + "</nonPersistentPlayerDeltas></tech>";
    }

    EntityController Library()
    {
        // The library has only upgrade levels 0 and 1, and Place puts it at level 1. So masonry,
        // which asks for level 2, cannot start here; farming can, and irrigation waits for
        // farming.
        Town(GoldStorage +
            Entity("library", "building path_blocker", "3x3", "<libraryHelper/><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>"),
            "<techs>" + Tech("farming", 1, 100, "<requirement type=\"LEVEL\" value=\"1\"/>", Deltas("HARVEST_FOOD_BONUS 10")) +
            Tech("irrigation", 1, 100, "<requirement type=\"LEVEL\" value=\"1\"/><requirement type=\"TECH\" value=\"farming\"/>", Deltas("HARVEST_FOOD_BONUS 5")) +
            Tech("masonry", 1, 100, "<requirement type=\"LEVEL\" value=\"2\"/>", string.Empty) + "</techs>");
        Gold(400);
        return Place(TagEnum.library, 0, 0);
    }

    [Fact]
    public void ResearchPaysTakesItsTimeAndAppliesTheTech()
    {
        EntityController library = Library();
        TechConfig farming = TechConfig.Get("farming");
        Assert.True(library.CanStartLibraryResearch(farming));

        library.StartLibraryResearch(farming);
        library.SimTick();
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
        Assert.True(library.IsResearching());
        // With a tech time of 1, research is unfinished 40 seconds in and finished by 65, fitting
        // one minute. CanHarvest turns true once the time has run out, still before
        // CompleteResearch.
        Wait(40);
        library.SimTick();
        Assert.False(library.CanHarvest());
        Wait(25);
        library.SimTick();
        library.SimTick();
        Assert.True(library.CanHarvest());

        // Completion applies farming's nonpersistent delta, so HARVEST_FOOD_BONUS goes from 0 to
        // 10, and clears the researching state.
        library.CompleteResearch(true);

        Assert.True(library.HasResearchedTech(farming));
        Assert.Equal(10, pm.GetTotalStat(TagEnum.HARVEST_FOOD_BONUS));
        Assert.False(library.IsResearching());
    }

    // A tech needs the library's level and the techs it builds on.
    [Fact]
    public void ResearchNeedsTheLibraryLevelAndThePriorTech()
    {
        EntityController library = Library();

        // masonry needs library level 2, but the library stands at level 1.
        Assert.False(library.CanStartLibraryResearch(TechConfig.Get("masonry")));
        // irrigation meets the level but not its TECH requirement. InstantResearch records farming
        // without waiting its time, which is enough to open irrigation.
        Assert.False(library.CanStartLibraryResearch(TechConfig.Get("irrigation")));
        library.InstantResearch(TechConfig.Get("farming"));
        Assert.True(library.CanStartLibraryResearch(TechConfig.Get("irrigation")));
    }

    // The armory researches the next level of a troop: it pays that level's research cost, takes
    // its research time, then the player's troops are one level up.
    [Fact]
    public void ArmoryResearchRaisesTheTroopLevel()
    {
        Town(GoldStorage +
            Entity("armory", "building path_blocker", "3x3", "<armoryHelper><troopTypes><stat type=\"soldier\"/></troopTypes></armoryHelper><upgradeHelper>" +
                Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>") + Entity("soldier", "troop", "1x1", string.Empty),
            "<troops><troop name=\"soldier\" maxLevel=\"2\"><config level=\"1\" popValue=\"1\"/>" +
            "<config level=\"2\" popValue=\"1\" researchCostType=\"GOLD\" researchCostAmount=\"150\" researchTime=\"60\"/></troop></troops>");
        Gold(400);
        EntityController armory = Place(TagEnum.armory, 0, 0);
        Assert.Equal(1, pm.GetTroopLevel(TagEnum.soldier));

        armory.StartResearch(TagEnum.soldier);
        armory.SimTick();
        // 400 gold less level 2's researchCostAmount of 150 leaves 250.
        Assert.Equal(250, pm.GetTotalStat(TagEnum.GOLD));
        // researchTime 60 behaves as seconds here: unfinished at 40, finished after 65.
        Wait(40);
        armory.SimTick();
        Assert.False(armory.CanHarvest());
        Wait(25);
        armory.SimTick();
        armory.SimTick();
        Assert.True(armory.CanHarvest());

        armory.CompleteResearch(true);

        Assert.Equal(2, pm.GetTroopLevel(TagEnum.soldier));
        Assert.False(armory.IsResearching());
    }

    // The library's reminder counts a tech as affordable only once the library reaches the level
    // the tech requires, as research itself does, whatever the player's age.
    [Fact]
    public void TheResearchReminderWaitsForTheLibraryLevel()
    {
        Town(GoldStorage +
            Entity("library", "building path_blocker", "3x3", "<libraryHelper/><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + Level(2, 0, 0, "") + "</upgradeHelper>"),
            "<techs>" + Tech("farming", 1, 100, "<requirement type=\"LEVEL\" value=\"1\"/>", string.Empty) +
            Tech("irrigation", 1, 100, "<requirement type=\"LEVEL\" value=\"2\"/><requirement type=\"TECH\" value=\"farming\"/>", string.Empty) + "</techs>");
        Gold(400);
        // The age is raised, yet the reminder below still fails at library level 1, so the library
        // level alone gates it.
        pm.attribs.attribs["AGE"] = "3";
        EntityController library = Place(TagEnum.library, 0, 0);
        library.InstantResearch(TechConfig.Get("farming"));
        LibraryHelper helper = (LibraryHelper)GetField(library, "m_library");

        // With farming done, irrigation is the only tech left. 400 gold covers its 100, so only
        // its level-2 requirement can hold it back.
        Assert.False(helper.CanAffordTech());
        // Level 2 exists in this library's upgrade config, so SetLevel(2) meets irrigation's LEVEL
        // requirement.
        library.SetLevel(2);
        Assert.True(helper.CanAffordTech());
    }

    // The upgrade window of a tactic shows its damage as it hits now, with the tactic-damage tech,
    // and the step to the next level on the same footing: 100 and 120 at +20% show 120 (+24); its
    // converts likewise, with the flat convert bonuses: 3 and 4 with bonuses of 1 and 1 show 5 (+1).
    [Fact]
    public void ATacticsUpgradeWindowShowsItsDamageWithTheTechBonus()
    {
        Town(Entity("library", "building path_blocker", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>"),
            "<spells><spell name=\"betrayal\"><config level=\"1\"><effect type=\"damage\" amount=\"100\"/><effect type=\"convert\" amount=\"3\"/></config>" +
            "<config level=\"2\" upgradeCostKey=\"GOLD\" upgradeCostAmount=\"50\"><effect type=\"damage\" amount=\"120\"/><effect type=\"convert\" amount=\"4\"/></config></spell></spells>");
        // TECH_TACTIC_DAMAGE 20 is the +20% on the damage figures. CONVERT_BONUS and
        // TECH_TACTIC_CONVERTS are the two flat convert bonuses of 1.
        pm.AddNonPersistent(TagEnum.TECH_TACTIC_DAMAGE, 20);
        pm.AddNonPersistent(TagEnum.CONVERT_BONUS, 1);
        pm.AddNonPersistent(TagEnum.TECH_TACTIC_CONVERTS, 1);
        EntityController library = Place(TagEnum.library, 0, 0);
        UpgradeWinController window = new GameObject("UpgradeWin").AddComponent<UpgradeWinController>();
        // Each public GameObject field gets a new object, and each UIWidget, UIGrid or
        // UIScrollView field gets a component of that type on its own object. Fields of other
        // types stay unset.
        foreach (System.Reflection.FieldInfo field in typeof(UpgradeWinController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(window, new GameObject(field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIGrid) || field.FieldType == typeof(UIScrollView))
            {
                field.SetValue(window, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        // Supplies the scroll views under upgradesWin and under unitStatTopPanel, which the loop
        // above does not create.
        window.infoScrollViews = new UIScrollView[0];
        window.upgradesWin.AddComponent<UIScrollView>();
        GameObject topStats = new GameObject("TopStatPanel");
        topStats.AddComponent<UIScrollView>();
        topStats.transform.parent = window.unitStatTopPanel.transform;
        // Each public field of the bar gets a child object: the object itself for GameObject
        // fields, otherwise a component of the field's type added to it.
        InfoBarController bar = window.duoInfoBar.AddComponent<InfoBarController>();
        foreach (System.Reflection.FieldInfo field in typeof(InfoBarController).GetFields())
        {
            GameObject widget = new GameObject(field.Name);
            widget.transform.parent = bar.transform;
            field.SetValue(bar, field.FieldType == typeof(GameObject) ? (object)widget : widget.AddComponent(field.FieldType));
        }

        window.SetSpell(TagEnum.betrayal, library);

        // Children 1 and 2 of the tactic grid are read as the damage and convert bars, out of five
        // bars in all.
        InfoBarController damage = window.tacticInfoBarGrid.transform.GetChild(1).GetComponent<InfoBarController>();
        InfoBarController converts = window.tacticInfoBarGrid.transform.GetChild(2).GetComponent<InfoBarController>();
        Assert.Equal(5, window.tacticInfoBarGrid.transform.childCount);
        Assert.Equal("120", damage.titleLabel.text);
        // The additions label holds the step without a sign: level 2's 120 at +20% is 144, and 144
        // less 120 is 24.
        Assert.Equal("24", damage.additionsCountLabel.text);
        Assert.Equal("5", converts.titleLabel.text);
        Assert.Equal("1", converts.additionsCountLabel.text);
    }

    // A tab that is not picked goes back to its own colours: its label to the label's first colour,
    // its icon to the icon's.
    [Fact]
    public void TheResearchTabsNotPickedKeepTheirOwnColours()
    {
        // Every type list of the armory is empty, so the research window has no items in any
        // category.
        Town(Entity("armory", "building path_blocker", "3x3", "<armoryHelper><troopTypes/><spellTypes/><generalTypes/><factoryTypes/><aircraftTypes/></armoryHelper>" +
            "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>"));
        EntityController armory = Place(TagEnum.armory, 0, 0);
        // This is the closed research window that Town put into the window manager, with its
        // public widgets already created.
        ResearchWinController window = (ResearchWinController)GetField(WinMgr.GetInstance(), "m_researchWin");
        window.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        window.itemSlot.AddComponent<BoxCollider>();
        window.itemGrid.AddComponent<UIGrid>();
        // The troop tab's colours are set before Init, so they are the tab's own colours from the
        // start.
        window.troopsButtonLabel.color = Color.white;
        window.troopsIconSprite.color = Color.black;
        window.Init();
        window.SetArmory(armory);

        // Picking spells leaves the troops and factory tabs unpicked.
        window.SetCategory(ResearchWinController.CATEGORY_SPELLS);

        Assert.Equal(Color.white, window.troopsButtonLabel.color);
        Assert.Equal(Color.black, window.troopsIconSprite.color);
        Assert.Equal(Color.black, window.factoryIconSprite.color);
    }
}
