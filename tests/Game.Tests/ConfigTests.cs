/*
 * These tests check the configuration pipeline. A System.Xml document is built into a
 * BXmlDocument, saved to a stream and read back. Configuration XML goes through LoadConfig or
 * GameConfig.Initialize into typed sections, and the static lookups are read afterwards. An A/B
 * variant is applied to the source XmlDocument before loading, and the result is compared with the
 * unpatched sections.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

public class ConfigTests : GameTest
{
    // The game configuration travels as binary XML; what is saved reads back the same.
    [Fact]
    public void BinaryXmlRoundTripKeepsNodesAttributesAndText()
    {
        XmlDocument xml = new XmlDocument();
        xml.LoadXml("<config><troops><troop id=\"spearman\" hp=\"40\">light</troop><troop id=\"archer\"/></troops></config>");
        BXmlDocument built = new BXmlDocument();
        built.Load(xml);
        MemoryStream file = new MemoryStream();
        built.Save(file);
        // Save leaves the stream at its end, so without rewinding, Load would start there and find
        // nothing to read.
        file.Position = 0;

        BXmlDocument doc = new BXmlDocument();
        Assert.True(doc.Load(file));
        Assert.Equal("config", doc.Root.Name);
        Assert.Equal(2, doc.Root.FindChild("troops").FindChildren("troop").Count());
        BXmlNode troop = doc.Root.FindChild("troops").FindChild("troop");
        Assert.Equal("40", troop.FindAttribute("hp").Value);
        Assert.True(troop.FirstChild.IsTextNode);
        // A text node carries its text in Name, so the first troop's text "light" is read from
        // there.
        Assert.Equal("light", troop.FirstChild.Name);
        // NextSibling steps from the spearman to the archer, which has neither hp nor text.
        Assert.Equal("archer", troop.NextSibling.FindAttribute("id").Value);
    }

    [Fact]
    public void BinaryXmlLoadRefusesAnotherVersionAndACutFile()
    {
        BXmlDocument built = new BXmlDocument();
        built.Root.AppendChild("troops", false);
        MemoryStream file = new MemoryStream();
        built.Save(file);
        byte[] bytes = file.ToArray();

        byte[] otherVersion = (byte[])bytes.Clone();
        // The test treats the first byte as the format version, and Load must return false for
        // version 2.
        otherVersion[0] = 2;
        Assert.False(new BXmlDocument().Load(new MemoryStream(otherVersion)));
        // The last three bytes are dropped, so Load must report failure on a cut file instead of
        // returning part of it.
        Assert.False(new BXmlDocument().Load(new MemoryStream(bytes, 0, bytes.Length - 3)));
    }

    [Fact]
    public void InitializeFillsTheSectionsFromTheConfiguration()
    {
        GameConfig gc = LoadConfig(
            "<nations><nation id=\"ROME\"><nonPersistentPlayerDeltas><delta name=\"MAX_COLLECTIBLES\" amount=\"5\"/></nonPersistentPlayerDeltas></nation></nations>" +
            "<market><marketItem name=\"wonder_pyramid\" purchaseType=\"wonder\"/><marketItem name=\"wonder_stonehenge\" purchaseType=\"building\"/></market>" +
            "<spells><spell name=\"spell_terracotta\" combatTactic=\"true\"/><spell name=\"spell_marker\"/></spells>");

        // The XML lists only ROME, so the DEFAULT entry shows that a default nation is appended
        // after the listed ones.
        Assert.Equal(new List<TagEnum> { TagEnum.ROME, TagEnum.DEFAULT }, gc.nations.ConvertAll(n => n.id));
        // The delta named MAX_COLLECTIBLES with amount 5 is looked up as ROME's bonus for
        // COLLECTIBLES.
        Assert.Equal(5, NationConfig.GetNationPowerBonusAmount(TagEnum.ROME, TagEnum.COLLECTIBLES));
        Assert.True(gc.nations[0].nonPersistentPlayerDeltas[0].isMax);
        // Only purchaseType "wonder" counts, so the pyramid is kept and stonehenge, a building, is
        // left out.
        Assert.Equal(new List<TagEnum> { TagEnum.wonder_pyramid }, gc.wonders);
        Assert.Equal(2, gc.spells.Count);
        // Same checks identity, not just equality: the tactic is the spells[0] object itself, and
        // spell_marker, without combatTactic, is not among the tactics.
        Assert.Same(gc.spells[0], Assert.Single(gc.combatTactics));
    }

    // A name the client doesn't know or a malformed number takes the entry's default; the load goes on.
    [Fact]
    public void UnknownTagsAndBadNumbersReadAsDefaults()
    {
        NewMain();
        GameConfig gc = LoadConfig(
            "<nations><nation id=\"ROME\" uniqueUnit=\"no_such_unit\"/></nations>" +
            "<market><marketItem name=\"no_such_item\" displayNameID=\"12x\" maxShowAge=\"\"/></market>");

        Assert.Equal(TagEnum.NULL, gc.nations[0].uniqueUnit);
        Assert.Contains("no_such_unit", Tag.missingTags);
        Assert.Equal(TagEnum.NULL, gc.marketItems[0].tag);
        // Both "12x" and an empty maxShowAge fail to parse, and each falls back to 0.
        Assert.Equal(0, gc.marketItems[0].displayNameID);
        Assert.Equal(0, gc.marketItems[0].maxShowAge);
    }

    // Initialize fills the configuration it is given, whatever Main.gameConfig holds meanwhile.
    [Fact]
    public void WondersComeFromTheConfigurationBeingInitialised()
    {
        // This load puts stonehenge in the current configuration as a wonder, so seeing the
        // pyramid below proves Initialize read the document it was given.
        LoadConfig("<market><marketItem name=\"wonder_stonehenge\" purchaseType=\"wonder\"/></market>");
        BXmlDocument doc = new BXmlDocument();
        doc.Load(ConfigXml("<market><marketItem name=\"wonder_pyramid\" purchaseType=\"wonder\"/></market>"));
        GameConfig next = new GameConfig();

        GameConfig.Initialize(next, doc);

        Assert.Equal(new List<TagEnum> { TagEnum.wonder_pyramid }, next.wonders);
    }

    [Fact]
    public void GlobalVarsTakeTheirValuesAndTablesFromTheConfiguration()
    {
        LoadConfig("<globalVars><var attrib=\"maxHouse\" value=\"7\"/><var attrib=\"houseHealth\">" +
            "<config key=\"1\" value=\"100\"/><config key=\"3\" value=\"300\"/></var></globalVars>");

        Assert.Equal(7, GlobalVars.maxHouse);
        // houseHealth has keys 1 and 3: 0 lies below the first key and gives 0, 2 takes key 1's
        // 100, and 9 takes the last key's 300.
        Assert.Equal(0, GlobalVars.HouseHealth(0));
        Assert.Equal(100, GlobalVars.HouseHealth(2));
        Assert.Equal(300, GlobalVars.HouseHealth(9));
    }

    // An A/B variant is applied to the configuration's XML only when its signature matches its changes.
    const string Variant =
        "<Variant signature=\"21b04e1b601c8555567533f66242ec22\">" +
        "<Change action=\"modify\" xpath=\"/config/nations/nation[@id='ROME']/@artprefix\" value=\"rm2\"></Change>" +
        "<Change action=\"add\" xpath=\"/config/nations\" value=\"\"><nation id=\"GREECE\"></nation></Change>" +
        "<Change action=\"remove\" xpath=\"/config/market/marketItem[@name='wonder_pyramid']\" value=\"\"></Change>" +
        "</Variant>";
    /// <summary>
    /// The three changes of Variant act on this: ROME's artprefix rm becomes rm2, GREECE is added,
    /// and the pyramid is removed.
    /// </summary>
    const string Sections =
        "<nations><nation id=\"ROME\" artprefix=\"rm\"/></nations>" +
        "<market><marketItem name=\"wonder_pyramid\" purchaseType=\"wonder\"/></market>";

    [Fact]
    public void ABPatcherAppliesASignedVariant()
    {
        XmlDocument source = ConfigXml(Sections);
        XmlDocument patch = new XmlDocument();
        patch.LoadXml(Variant);

        ABPatcher.Apply(patch, source);
        GameConfig gc = LoadConfig(source);

        Assert.Equal("rm2", gc.nations[0].artprefix);
        // GREECE comes after ROME in the XML, and DEFAULT is still appended last.
        Assert.Equal(new List<TagEnum> { TagEnum.ROME, TagEnum.GREECE, TagEnum.DEFAULT }, gc.nations.ConvertAll(n => n.id));
        // The pyramid was the only wonder, so its removal leaves the list empty.
        Assert.Empty(gc.wonders);
    }

    [Fact]
    public void ABPatcherRefusesAnAlteredVariant()
    {
        NewMain();
        XmlDocument source = ConfigXml(Sections);
        // The whole document's text is taken before Apply, so any partial change would show in the
        // comparison.
        string before = source.OuterXml;
        XmlDocument patch = new XmlDocument();
        // Only a value changes and the signature is kept, so signature and changes no longer
        // match.
        patch.LoadXml(Variant.Replace("rm2", "rm3"));

        ABPatcher.Apply(patch, source);

        Assert.Equal(before, source.OuterXml);
    }
}
