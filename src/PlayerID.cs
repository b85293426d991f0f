public class PlayerID
{
	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 3198580426u; // randomly generated
	private const uint XOR2 = 1133686257u; // randomly generated
	
	public static FuzzingCoefficients idCoefficients;
	
	/// <summary>
	/// The id is held only in fuzzed form via the shared coefficients, and starts as -1 until
	/// assigned.
	/// </summary>
	private FuzzedInt fuzzedID = FuzzedInt.Create(ref idCoefficients, -1);
	
	public int id
	{
		set
		{
			fuzzedID.Set(ref idCoefficients, value);
		}
		get
		{
			return fuzzedID.Get(ref idCoefficients);
		}
	}
	
	public string name = string.Empty;
	
	/// <summary>
	/// The coefficients are set once per type, so every PlayerID fuzzes and unfuzzes with the same
	/// values.
	/// </summary>
	static PlayerID()
	{
		// these are also coded in server, so must be updated in multiple place
		idCoefficients = new FuzzingCoefficients()
		{
			random = FAKE_RANDOM,
			xor1 = XOR1,
			xor2 = XOR2,
		};
	}
}
