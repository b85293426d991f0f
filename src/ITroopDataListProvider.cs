/*
 * Supplies TroopData items as an enumerable sequence for callers to iterate.
 */
using System.Collections.Generic;

public interface ITroopDataListProvider
{
	IEnumerable<TroopData> GetTroopDataList();
}
