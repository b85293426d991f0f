using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Tuning values for event general buildings; aggro range and initial delay are held fuzzed and
/// read or written only through the shared coefficients below.
/// </summary>
public class EventGeneralBuildingHelperConfig {
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 989537171;
    private const uint XOR2 = 3664451325;

    public static FuzzingCoefficients eventGeneralBuildingCoefficients;
    static EventGeneralBuildingHelperConfig() {
        FuzzingCoefficients coefficients = new FuzzingCoefficients();
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        eventGeneralBuildingCoefficients = coefficients;
    }

    private FuzzedInt fuzzedAggroRange;
    private FuzzedLong fuzzedInitialDelay;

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

    /// <summary>
    /// Stored as a long, so setting a fractional delay truncates toward zero: 2.9 is read back as
    /// 2.
    /// </summary>
    public double initialDelay {
        get {
            return fuzzedInitialDelay.Get(ref eventGeneralBuildingCoefficients);
        }
        set {
            // The cast drops the fractional part before the value is fuzzed.
            fuzzedInitialDelay.Set(ref eventGeneralBuildingCoefficients, (long)value);
        }
    }
}
