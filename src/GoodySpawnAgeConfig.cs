/*
 * Holds one age's goody spawning limits: respawnTime and totalMax, kept in FuzzedInt fields behind
 * properties that use the static goodySpawnAgeCoefficients, plus the per-type goodyConfigs list.
 * GoodySpawnerHelper picks an instance by the owner's age. It reads respawnTime as the wait
 * between spawns and totalMax as the cap on spawn_goody entities.
 */
using System.Collections.Generic;

public class GoodySpawnAgeConfig {
    private const int FAKE_RANDOM = 123456789;

    private const uint TREATY_XOR1 = 0xB357A5E2;
    private const uint TREATY_XOR2 = 0x93E4ABB6;

    public static FuzzingCoefficients goodySpawnAgeCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = TREATY_XOR1, xor2 = TREATY_XOR2 };

    private FuzzedInt fuzzedRespawnTime;
    private FuzzedInt fuzzedTotalMax;
    
    public int respawnTime {
        get {
            return fuzzedRespawnTime.Get(ref goodySpawnAgeCoefficients);
        }
        set {
            fuzzedRespawnTime.Set(ref goodySpawnAgeCoefficients, value);
        }
    }

    public int totalMax {
        get {
            return fuzzedTotalMax.Get(ref goodySpawnAgeCoefficients);
        }
        set {
            fuzzedTotalMax.Set(ref goodySpawnAgeCoefficients, value);
        }
    }

    public List<GoodySpawnConfig> goodyConfigs;

    public GoodySpawnAgeConfig() {
        fuzzedRespawnTime = FuzzedInt.Create(ref goodySpawnAgeCoefficients, 0);
        fuzzedTotalMax = FuzzedInt.Create(ref goodySpawnAgeCoefficients, 0);
    }
}
