/// <summary>
/// Tracks a battle's spell points and their cap, keeping both in FuzzedInt values read and written
/// through one shared static set of coefficients. Update adds one point per 30 seconds of
/// accumulated time while below the cap. Both values start at 0, so nothing accrues until
/// InitBattleStartSpellPoint sets 5 of 99.
/// </summary>
public class BattleSpellPointMgr
{
	private const float GET_SPELL_POINT_INTERVAL = 30f;

	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 620652193u;

	private const uint XOR2 = 2972050154u;

	private float battleRunTime;

	private FuzzedInt fuzzedSpellPoint;

	private FuzzedInt fuzzedSpellMaxPoint;

	public static FuzzingCoefficients battleSpellCoefficients;

	public int SpellPoint
	{
		get
		{
			return fuzzedSpellPoint.Get(ref battleSpellCoefficients);
		}
		private set
		{
			fuzzedSpellPoint.Set(ref battleSpellCoefficients, value);
		}
	}

	public int MaxSpellPoint
	{
		get
		{
			return fuzzedSpellMaxPoint.Get(ref battleSpellCoefficients);
		}
		set
		{
			fuzzedSpellMaxPoint.Set(ref battleSpellCoefficients, value);
		}
	}

	static BattleSpellPointMgr()
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = XOR1;
		coefficients.xor2 = XOR2;
		battleSpellCoefficients = coefficients;
	}

	public BattleSpellPointMgr()
	{
		fuzzedSpellPoint = FuzzedInt.Create(ref battleSpellCoefficients, 0);
		fuzzedSpellMaxPoint = FuzzedInt.Create(ref battleSpellCoefficients, 0);
	}

	public void InitBattleStartSpellPoint()
	{
		SpellPoint = 5;
		MaxSpellPoint = 99;
	}

	public void Update(float deltaTime)
	{
		if (SpellPoint < MaxSpellPoint)
		{
			battleRunTime += deltaTime;
			// Subtracting 30 instead of zeroing keeps leftover time, e.g. 30.4 leaves 0.4; at most
			// one point is added per call, even if deltaTime is over 60.
			if (battleRunTime > 30f)
			{
				battleRunTime -= 30f;
				SpellPoint++;
			}
		}
		else
		{
			// At the cap the timer restarts, so after spending, the next point takes a full 30
			// seconds.
			battleRunTime = 0f;
		}
	}

	public void UseSpellPoint(int point)
	{
		// A request larger than the balance is ignored without error; canUseSpellPoint performs
		// the same check.
		if (SpellPoint >= point)
		{
			SpellPoint -= point;
		}
	}

	public bool canUseSpellPoint(int point)
	{
		return SpellPoint >= point;
	}

	public void AddSpellPoint(int point)
	{
		// Clamps at the cap, e.g. 97 + 5 with cap 99 gives 99.
		SpellPoint = UnityEngine.Mathf.Min(MaxSpellPoint, SpellPoint + point);
	}

	public override string ToString()
	{
		return string.Format("Spell point is : {0}/{1}", SpellPoint, MaxSpellPoint);
	}
}
