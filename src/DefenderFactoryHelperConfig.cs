/// <summary>
/// Holds a defender factory's settings read from an XML node. Spawn interval, initial delay and
/// aggro range are kept in fuzzed wrappers that all use one static coefficient set, and the other
/// settings are plain fields. Each read and write of those three properties goes through its
/// wrapper with the shared coefficients.
/// </summary>
public class DefenderFactoryHelperConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint TREATY_XOR1 = 2479374826u;

	private const uint TREATY_XOR2 = 3168075702u;

	public static FuzzingCoefficients defenderFactoryCoefficients;

	public bool continous;

	private FuzzedLong fuzzedSpawnInterval;

	private FuzzedLong fuzzedInitialDelay;

	public TagEnum defenderType;

	private FuzzedInt fuzzedAggroRange;

	public TagEnum targetType;

	/// <summary>
	/// The setter casts to long, so the fraction is dropped: 2.7 is stored as 2.
	/// </summary>
	public double spawnInterval
	{
		get
		{
			return fuzzedSpawnInterval.Get(ref defenderFactoryCoefficients);
		}
		set
		{
			fuzzedSpawnInterval.Set(ref defenderFactoryCoefficients, (long)value);
		}
	}

	public double initialDelay
	{
		get
		{
			return fuzzedInitialDelay.Get(ref defenderFactoryCoefficients);
		}
		set
		{
			fuzzedInitialDelay.Set(ref defenderFactoryCoefficients, (long)value);
		}
	}

	public int aggroRange
	{
		get
		{
			return fuzzedAggroRange.Get(ref defenderFactoryCoefficients);
		}
		set
		{
			fuzzedAggroRange.Set(ref defenderFactoryCoefficients, value);
		}
	}

	/// <summary>
	/// Fills in the shared coefficients before any instance exists, because every wrapper is
	/// created, read and written with them.
	/// </summary>
	static DefenderFactoryHelperConfig()
	{
		defenderFactoryCoefficients = default(FuzzingCoefficients);
		defenderFactoryCoefficients.random = 123456789;
		defenderFactoryCoefficients.xor1 = 2479374826u;
		defenderFactoryCoefficients.xor2 = 3168075702u;
	}

	public DefenderFactoryHelperConfig(BXmlNode config)
	{
		// The wrappers must be created before the property setters below run, since those setters
		// write into them.
		fuzzedSpawnInterval = FuzzedLong.Create(ref defenderFactoryCoefficients);
		fuzzedInitialDelay = FuzzedLong.Create(ref defenderFactoryCoefficients);
		fuzzedAggroRange = FuzzedInt.Create(ref defenderFactoryCoefficients);
		continous = Util.XmlBool(config, "continuous");
		spawnInterval = Util.XmlDouble(config, "spawnInterval");
		initialDelay = Util.XmlDouble(config, "initialDelay");
		defenderType = Util.XmlTagEnumNoEdit(config, "defenderType");
		aggroRange = Util.XmlInt(config, "aggroRange");
		// Only targetType is given a fallback value, TagEnum.ground_unit.
		targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
	}
}
