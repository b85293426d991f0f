/*
 * Holds one shipment definition: a level band, a display-name id, and cost, reward and contents
 * entries that each pair a tag with a FuzzedInt. The level bounds are stored as FuzzedInt values
 * and read or written through properties, and every amount is encoded with the one shared static
 * coefficient set.
 */
using System.Collections.Generic;

public class Shipment {
    public string name;
    public int displayNameID;
    /// <summary>
    /// Instance initializers run after the static constructor, so the coefficients are already set
    /// when Create is called.
    /// </summary>
    FuzzedInt fuzzedMinLevel = FuzzedInt.Create(ref shipmentCoefficients);
    public int minLevel {
        get { return fuzzedMinLevel.Get(ref shipmentCoefficients); }
        set { fuzzedMinLevel.Set(ref shipmentCoefficients, value); }
    }
    FuzzedInt fuzzedMaxLevel = FuzzedInt.Create(ref shipmentCoefficients);
    public int maxLevel {
        get { return fuzzedMaxLevel.Get(ref shipmentCoefficients); }
        set { fuzzedMaxLevel.Set(ref shipmentCoefficients, value); }
    }
    public KeyValuePair<TagEnum, FuzzedInt> cost;
    public KeyValuePair<TagEnum, FuzzedInt> reward;
    public KeyValuePair<TagEnum, FuzzedInt> contents;
    
    const int FAKE_RANDOM = 123456789;
	const uint DELTA_XOR1 = 1157474116u;
	const uint DELTA_XOR2 = 596756655u;

    public static FuzzingCoefficients shipmentCoefficients;

    /// <summary>
    /// Fills the shared coefficients once, before any instance exists.
    /// </summary>
    static Shipment() {
        FuzzingCoefficients fuzzVal = new FuzzingCoefficients();
        fuzzVal.random = FAKE_RANDOM;
        fuzzVal.xor1 = DELTA_XOR1;
        fuzzVal.xor2 = DELTA_XOR2;
        shipmentCoefficients = fuzzVal;
    }
    
    public Shipment(string name, string displayName, int displayNameID, int minLevel, int maxLevel, KeyValuePair<TagEnum, FuzzedInt> cost, KeyValuePair<TagEnum, FuzzedInt> reward, KeyValuePair<TagEnum, FuzzedInt> contents) {
        this.name = name;
        this.displayNameID = displayNameID;
        this.minLevel = minLevel;
        this.maxLevel = maxLevel;
        this.cost = cost;
        this.reward = reward;
        this.contents = contents;
    }
}
