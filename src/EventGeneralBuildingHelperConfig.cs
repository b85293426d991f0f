/*
 * Reads one event general building's settings from an XML config node into public fields, lookup
 * tables and two property-backed values. The aggro range and initial delay are held in FuzzedInt
 * and FuzzedLong wrappers, and every read or write of them passes the one static coefficient set
 * built in the static constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class EventGeneralBuildingHelperConfig {
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 989537171;
    private const uint XOR2 = 3664451325;

    public static FuzzingCoefficients eventGeneralBuildingCoefficients;
    /// <summary>
    /// Builds the shared coefficient set once for the type; every instance passes it by ref to its
    /// wrappers, so all instances use the same values.
    /// </summary>
    static EventGeneralBuildingHelperConfig() {
        FuzzingCoefficients coefficients = new FuzzingCoefficients();
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        eventGeneralBuildingCoefficients = coefficients;
    }

    private FuzzedInt fuzzedAggroRange;
    private FuzzedLong fuzzedInitialDelay;

    /// <summary>
    /// Bonuses are "bonus" children of "bonuses", grouped by bonusType; "placements" children
    /// hold the "placement" offsets for their level.
    /// </summary>
    public EventGeneralBuildingHelperConfig(BXmlNode config) {
        fuzzedAggroRange = FuzzedInt.Create(ref eventGeneralBuildingCoefficients, Util.XmlInt(config, "aggroRange", 0));
        // initialDelay is read as a double but cast to long, so the fraction is dropped: 2.7
        // becomes 2. A missing tag gives 0.
        fuzzedInitialDelay = FuzzedLong.Create(ref eventGeneralBuildingCoefficients, (long)Util.XmlDouble(config, "initialDelay", 0.0));
        description = Util.XmlString(config, "description", string.Empty);
        descriptionID = Util.XmlInt(config, "descriptionID", 0);
        generalType = Util.XmlTagEnum(config, "generalType", TagEnum.NULL);
        targetType = Util.XmlTagEnum(config, "targetType", TagEnum.NULL);
        eventGeneralBonuses = new Dictionary<TagEnum, List<EventGeneralBonus>>();
        // Bonuses with the same bonusType collect into one list in document order, and that list
        // is created the first time the type appears.
        foreach (BXmlNode node in config.FindChild("bonuses").FindChildren("bonus")) {
            EventGeneralBonus bonus = new EventGeneralBonus(node);
            if (!eventGeneralBonuses.ContainsKey(bonus.bonusType)) {
                eventGeneralBonuses[bonus.bonusType] = new List<EventGeneralBonus>();
            }
            eventGeneralBonuses[bonus.bonusType].Add(bonus);
        }
        placements = new Dictionary<int, List<EntityPlacementConfig>>();
        foreach (BXmlNode levelNode in config.FindChildren("placements")) {
            List<EntityPlacementConfig> list = new List<EntityPlacementConfig>();
            foreach (BXmlNode node in levelNode.FindChildren("placement")) {
                list.Add(new EntityPlacementConfig(Util.XmlTagEnumNoEdit(node, "type"), Util.XmlFloat(node, "x", 0f), Util.XmlFloat(node, "y", 0f), Util.XmlFloat(node, "z", 0f)));
            }
            // A missing level attribute files the list under level 0, and a repeated level
            // replaces the list stored earlier.
            placements[Util.XmlInt(levelNode, "level", 0)] = list;
        }
    }

    public string description;
    public int descriptionID;
    public TagEnum generalType;
    public TagEnum targetType;
    public Dictionary<TagEnum, List<EventGeneralBonus>> eventGeneralBonuses;
    public Dictionary<int, List<EntityPlacementConfig>> placements;

    public int aggroRange {
        get {
            return fuzzedAggroRange.Get(ref eventGeneralBuildingCoefficients);
        }
        set {
            fuzzedAggroRange.Set(ref eventGeneralBuildingCoefficients, value);
        }
    }

    public double initialDelay {
        get {
            return fuzzedInitialDelay.Get(ref eventGeneralBuildingCoefficients);
        }
        set {
            // The long cast truncates toward zero, so assigning 1.9 reads back as 1.0.
            fuzzedInitialDelay.Set(ref eventGeneralBuildingCoefficients, (long)value);
        }
    }
}
