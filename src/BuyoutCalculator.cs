/*
 * Converts times and resource amounts into gem prices by piecewise-linear interpolation over fixed
 * threshold tables, and converts gems back into resource amounts at flat rates. The static
 * constructor builds the threshold and cost tables as FuzzedInt values. Time tables go through
 * timeCoefficients and resource tables through resourceCoefficients, and every Create, Get and Set
 * on a table uses that same set. SetTCosts and SetRCosts overwrite cost entries from XML config,
 * while the thresholds stay fixed. When a method's XLua hotfix delegate is set, the call goes to
 * it and the C# body is skipped.
 */
using System;
using XLua;

public class BuyoutCalculator
{
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 889038423u;

	private const uint XOR2 = 1408950882u;

	private const int numTimePlateaus = 8;

	private const int numResourcePlateaus = 9;

	/// <summary>
	/// Passed by ref to every Create, Get and Set on tRanges and tCosts; the resource tables use
	/// resourceCoefficients instead.
	/// </summary>
	public static FuzzingCoefficients timeCoefficients;

	public static FuzzingCoefficients resourceCoefficients;

	private static FuzzedInt[] tRanges;

	private static FuzzedInt[] tCosts;

	private static FuzzedInt[] rRanges;

	private static FuzzedInt[] rOilRanges;

	private static FuzzedInt[] rCosts;

	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_ConvertGemsToBaselineCostResources;

	private static XLua.__Gen_Hotfix_Delegate431 __Hitfix0_ConvertResourcesToGems;

	private static XLua.__Gen_Hotfix_Delegate721 __Hitfix0_ConvertTimeToGems;

	private static XLua.__Gen_Hotfix_Delegate722 __Hitfix0_SetRCosts;

	private static XLua.__Gen_Hotfix_Delegate722 __Hitfix0_SetTCosts;

	/// <summary>
	/// Instances carry no state of their own; all conversion data is static.
	/// </summary>
	public BuyoutCalculator()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this);
			return;
		}
	}

	static BuyoutCalculator()
	{
		timeCoefficients = new FuzzingCoefficients
		{
			random = FAKE_RANDOM,
			xor1 = XOR1,
			xor2 = XOR2
		};
		resourceCoefficients = new FuzzingCoefficients
		{
			random = FAKE_RANDOM,
			xor1 = XOR1,
			xor2 = XOR2
		};
		// Thresholds in seconds: 0, one minute, one hour, one day, then one to four weeks. Index 0
		// is 0, so a positive time first matches at index 1.
		tRanges = new FuzzedInt[8]
		{
			FuzzedInt.Create(ref timeCoefficients, 0),
			FuzzedInt.Create(ref timeCoefficients, 60),
			FuzzedInt.Create(ref timeCoefficients, 3600),
			FuzzedInt.Create(ref timeCoefficients, 86400),
			FuzzedInt.Create(ref timeCoefficients, 604800),
			FuzzedInt.Create(ref timeCoefficients, 1209600),
			FuzzedInt.Create(ref timeCoefficients, 1814400),
			FuzzedInt.Create(ref timeCoefficients, 2419200)
		};
		// Gem price at each time threshold, matched index for index with tRanges; SetTCosts may
		// replace these values.
		tCosts = new FuzzedInt[8]
		{
			FuzzedInt.Create(ref timeCoefficients, 0),
			FuzzedInt.Create(ref timeCoefficients, 1),
			FuzzedInt.Create(ref timeCoefficients, 23),
			FuzzedInt.Create(ref timeCoefficients, 300),
			FuzzedInt.Create(ref timeCoefficients, 1156),
			FuzzedInt.Create(ref timeCoefficients, 1861),
			FuzzedInt.Create(ref timeCoefficients, 2714),
			FuzzedInt.Create(ref timeCoefficients, 3588)
		};
		// Resource thresholds rise by powers of ten. rOilRanges below is a smaller scale for oil,
		// and both scales share rCosts as their prices.
		rRanges = new FuzzedInt[9]
		{
			FuzzedInt.Create(ref resourceCoefficients, 0),
			FuzzedInt.Create(ref resourceCoefficients, 100),
			FuzzedInt.Create(ref resourceCoefficients, 1000),
			FuzzedInt.Create(ref resourceCoefficients, 10000),
			FuzzedInt.Create(ref resourceCoefficients, 100000),
			FuzzedInt.Create(ref resourceCoefficients, 1000000),
			FuzzedInt.Create(ref resourceCoefficients, 10000000),
			FuzzedInt.Create(ref resourceCoefficients, 100000000),
			FuzzedInt.Create(ref resourceCoefficients, 1000000000)
		};
		rOilRanges = new FuzzedInt[9]
		{
			FuzzedInt.Create(ref resourceCoefficients, 0),
			FuzzedInt.Create(ref resourceCoefficients, 1),
			FuzzedInt.Create(ref resourceCoefficients, 15),
			FuzzedInt.Create(ref resourceCoefficients, 150),
			FuzzedInt.Create(ref resourceCoefficients, 1500),
			FuzzedInt.Create(ref resourceCoefficients, 15000),
			FuzzedInt.Create(ref resourceCoefficients, 150000),
			FuzzedInt.Create(ref resourceCoefficients, 1500000),
			FuzzedInt.Create(ref resourceCoefficients, 15000000)
		};
		// Price at each resource threshold; both the regular and the oil scale index into this one
		// table.
		rCosts = new FuzzedInt[9]
		{
			FuzzedInt.Create(ref resourceCoefficients, 0),
			FuzzedInt.Create(ref resourceCoefficients, 1),
			FuzzedInt.Create(ref resourceCoefficients, 6),
			FuzzedInt.Create(ref resourceCoefficients, 25),
			FuzzedInt.Create(ref resourceCoefficients, 144),
			FuzzedInt.Create(ref resourceCoefficients, 693),
			FuzzedInt.Create(ref resourceCoefficients, 3467),
			FuzzedInt.Create(ref resourceCoefficients, 31202),
			FuzzedInt.Create(ref resourceCoefficients, 309541)
		};
	}

	/// <summary>
	/// Flat rates: 100 gold or food per gem, one oil per gem, and 0 for any other resource. No
	/// interpolation table is used.
	/// </summary>
	public static int ConvertGemsToBaselineCostResources(TagEnum resource, int gems)
	{
		if (__Hitfix0_ConvertGemsToBaselineCostResources != null)
		{
			return __Hitfix0_ConvertGemsToBaselineCostResources(resource, gems);
		}
		switch (resource)
		{
		case TagEnum.GOLD:
		case TagEnum.FOOD:
			return gems * 100;
		case TagEnum.OIL:
			return gems;
		default:
			return 0;
		}
	}

	public static int ConvertResourcesToGems(int res, TagEnum resourceKey)
	{
		if (__Hitfix0_ConvertResourcesToGems != null)
		{
			return __Hitfix0_ConvertResourcesToGems(res, resourceKey);
		}
		// Zero or negative amounts cost nothing. This also keeps index 0 (threshold 0) from
		// matching below, so i - 1 is never negative in this method.
		if (res <= 0)
		{
			return 0;
		}
		if (resourceKey != TagEnum.OIL)
		{
            // Finds the first threshold at or above res and interpolates between it and the one
            // before, rounding up. Example: 5000 gold lies between 1000 and 10000, so the fraction
            // is 4000/9000 ≈ 0.444 and the price is 6 + 0.444 × 19 ≈ 14.4, giving 15.
            for (int i = 0; i < 9; i++)
            {
                if (res <= rRanges[i].Get(ref resourceCoefficients))
                {
                    float fraction = (float)(res - rRanges[i - 1].Get(ref resourceCoefficients)) / (float)(rRanges[i].Get(ref resourceCoefficients) - rRanges[i - 1].Get(ref resourceCoefficients));
                    return (int)Math.Ceiling((float)rCosts[i - 1].Get(ref resourceCoefficients) + fraction * (float)(rCosts[i].Get(ref resourceCoefficients) - rCosts[i - 1].Get(ref resourceCoefficients)));
                }
            }
        }
		else
		{
            // Same interpolation on the oil scale. Example: 100 oil lies between 15 and 150, so
            // the fraction is 85/135 ≈ 0.63 and the price is 6 + 0.63 × 19 ≈ 17.96, rounded up to
            // 18.
            for (int i = 0; i < 9; i++)
            {
				if (res <= rOilRanges[i].Get(ref resourceCoefficients))
				{
					float fraction = (float)(res - rOilRanges[i - 1].Get(ref resourceCoefficients)) / (float)(rOilRanges[i].Get(ref resourceCoefficients) - rOilRanges[i - 1].Get(ref resourceCoefficients));
					return (int)Math.Ceiling((float)rCosts[i - 1].Get(ref resourceCoefficients) + fraction * (float)(rCosts[i].Get(ref resourceCoefficients) - rCosts[i - 1].Get(ref resourceCoefficients)));
				}
			}
		}
		// Amounts above the top threshold (1000000000, or 15000000 for oil) are capped at the last
		// price.
		return rCosts[8].Get(ref resourceCoefficients);
	}

	public static int ConvertTimeToGems(double time, bool freeUnderFive = false)
	{
		if (__Hitfix0_ConvertTimeToGems != null)
		{
			return __Hitfix0_ConvertTimeToGems(time, freeUnderFive);
		}
		if (time <= 0.0)
		{
			return 0;
		}
		// The free window is in minutes: the boost_freeunderfifteen stat plus the
		// freeunderfiveperage stat times (age − 1). It replaces GlobalVars.FREE_TIME only when
		// that sum is positive. Example: stats of 5 and 1 at age 3 give 7 minutes, so up to 420
		// seconds is free.
		if (freeUnderFive)
		{
			double freeTime = GlobalVars.FREE_TIME;
			int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.boost_freeunderfifteen);
			int freeMinutes = totalStat + Main.GetInstance().pm.GetTotalStat(TagEnum.freeunderfiveperage) * (Main.GetInstance().pm.GetAge() - 1);
			if (freeMinutes > 0)
			{
				freeTime = freeMinutes;
			}
			if (time <= 60.0 * freeTime)
			{
				return 0;
			}
			// Past the free window, times up to ten minutes are priced as five minutes shorter.
			// Example: with a 7-minute window, 500 seconds becomes 200, which falls between 60 and
			// 3600 and gives 1 + (140/3540) × 22 ≈ 1.87, rounded up to 2.
			if (time <= 600.0)
			{
				time -= 300.0;
			}
		}
		// Same interpolation on the time scale. Example: 7200 seconds lies between 3600 and 86400,
		// so the price is 23 + (3600/82800) × 277 ≈ 35.04, rounded up to 36.
		for (int i = 0; i < 8; i++)
		{
			if (time <= (double)tRanges[i].Get(ref timeCoefficients))
			{
				float fraction = (float)(time - (double)tRanges[i - 1].Get(ref timeCoefficients)) / (float)(tRanges[i].Get(ref timeCoefficients) - tRanges[i - 1].Get(ref timeCoefficients));
				return (int)Math.Ceiling((float)tCosts[i - 1].Get(ref timeCoefficients) + fraction * (float)(tCosts[i].Get(ref timeCoefficients) - tCosts[i - 1].Get(ref timeCoefficients)));
			}
		}
		// Times beyond four weeks (2419200 seconds) are capped at the last price.
		return tCosts[7].Get(ref timeCoefficients);
	}

	/// <summary>
	/// Each "config" child gives a slot index "i" and a "value" that overwrites that rCosts entry.
	/// The index must be 0 to 8 or the array access throws, and the thresholds are not touched.
	/// </summary>
	public static void SetRCosts(BXmlNode config)
	{
		if (__Hitfix0_SetRCosts != null)
		{
			__Hitfix0_SetRCosts(config);
			return;
		}
		foreach (BXmlNode entry in config.FindChildren("config"))
		{
			int index = Util.XmlInt(entry, "i");
			int cost = Util.XmlInt(entry, "value");
			rCosts[index].Set(ref resourceCoefficients, cost);
		}
	}

	/// <summary>
	/// Works like SetRCosts but for tCosts, whose indexes run 0 to 7. A later entry for the same
	/// index overwrites an earlier one.
	/// </summary>
	public static void SetTCosts(BXmlNode config)
	{
		if (__Hitfix0_SetTCosts != null)
		{
			__Hitfix0_SetTCosts(config);
			return;
		}
		foreach (BXmlNode entry in config.FindChildren("config"))
		{
			int index = Util.XmlInt(entry, "i");
			int cost = Util.XmlInt(entry, "value");
			tCosts[index].Set(ref timeCoefficients, cost);
		}
	}
}
