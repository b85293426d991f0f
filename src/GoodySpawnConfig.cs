/// <summary>
/// Describes one spawnable goody type: its key, the weight used in the random pick, and the largest
/// number of live entities with that key. Weight and max are stored in FuzzedInt fields under the
/// static goodySpawnCoefficients.
/// </summary>
public class GoodySpawnConfig {
    private const int FAKE_RANDOM = 123456789;

    private const uint TREATY_XOR1 = 0x53A762EA;
    private const uint TREATY_XOR2 = 0xAFE4ACB6;

    public static FuzzingCoefficients goodySpawnCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = TREATY_XOR1, xor2 = TREATY_XOR2 };

    public TagEnum key;

    public FuzzedInt fuzzedWeight;
    private FuzzedInt fuzzedMax;

    public int max {
        get {
            return fuzzedMax.Get(ref goodySpawnCoefficients);
        }
        set {
            fuzzedMax.Set(ref goodySpawnCoefficients, value);
        }
    }

    /// <summary>
    /// GetGoody adds the key once per unit of weight, so a weight of zero or less leaves the type
    /// out of the pick.
    /// </summary>
    public int weight {
        get {
            return fuzzedWeight.Get(ref goodySpawnCoefficients);
        }
        set {
            fuzzedWeight.Set(ref goodySpawnCoefficients, value);
        }
    }
    
    public GoodySpawnConfig() {
        fuzzedWeight = FuzzedInt.Create(ref goodySpawnCoefficients, 0);
        fuzzedMax = FuzzedInt.Create(ref goodySpawnCoefficients, 0);
    }
}
