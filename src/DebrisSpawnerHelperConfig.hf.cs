using System.Collections.Generic;

public class DebrisSpawnerHelperConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint TREATY_XOR1 = 3165643416u;

	private const uint TREATY_XOR2 = 1139059062u;

	/// <summary>
	/// Shared coefficients used to read every fuzzed value in this config.
	/// </summary>
	public static FuzzingCoefficients debrisSpawnerCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = TREATY_XOR1,
		xor2 = TREATY_XOR2
	};

	/// <summary>
	/// Parallel to debrisWeights and debrisMaximums by index.
	/// </summary>
	public List<TagEnum> debrisTags;

	public List<FuzzedInt> debrisWeights;

	public List<FuzzedInt> debrisMaximums;

	public FuzzedLong[] respawnRates;

	public FuzzedInt[] maxDebrisOnMap;
}
