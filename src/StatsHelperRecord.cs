/*
 * Pairs a StatsHelper2 with its EntityController; all records share the two static lists.
 */
using XLua;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
public struct StatsHelperRecord {
	
	public StatsHelper2 helper;
	public EntityController ec;
	public static List< StatsHelperRecord > statsRecords = new List<StatsHelperRecord>();
	public static List< StatsHelperRecord > maxStatsRecords = new List<StatsHelperRecord>();
}
