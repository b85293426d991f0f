/*
 * Holds a reward's use, type, time, and an amount kept in a FuzzedInt. All instances share
 * rampingCoefficients, which are set once in the static constructor, and the amount property
 * passes them by reference to each Get and Set.
 */
using XLua;

public class RampingReward {
    public string use;
    public TagEnum type;
    public float time;

    //fuzzed amount field is now hidden to our outside
    //access using the amount property instead
    private FuzzedInt fuzzedAmount = FuzzedInt.Create(ref rampingCoefficients, 0);

    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 2553798585u;
    const uint XOR2 = 3164855729u;

    public static FuzzingCoefficients rampingCoefficients;
    static RampingReward() {
        var fuzzing = new FuzzingCoefficients();
        fuzzing.random = FAKE_RANDOM;
        fuzzing.xor1 = XOR1;
        fuzzing.xor2 = XOR2;
        rampingCoefficients = fuzzing;
    }

    /// <summary>
    /// The amount goes through the property, so it is stored fuzzed from the start.
    /// </summary>
    public RampingReward(string use, TagEnum type, int amount, float time) {
        this.use = use;
        this.type = type;
        this.amount = amount;
        this.time = time;
    }

    public int amount {
        get {
            return fuzzedAmount.Get(ref rampingCoefficients);
        }
        set {
            fuzzedAmount.Set(ref rampingCoefficients, value);
        }
    }
}
