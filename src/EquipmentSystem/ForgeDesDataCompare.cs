/*
 * Orders equipment configs by nowState descending, then unlocked before locked (false sorts before
 * true), then by priority descending among locked entries and ascending among unlocked ones.
 */
using System;
using System.Collections.Generic; 

namespace EquipmentSystem
{
	/// <summary>
	/// 装备排序
	/// </summary>
	public class ForgeDesDataCompare : IComparer<EquipmentConfig>
	{
		#region Methods

		/// <summary>
		/// 比较方法
		/// </summary>
		public int Compare(EquipmentConfig x, EquipmentConfig y)
		{
			var sort = x.nowState.CompareTo(y.nowState);

			if (sort != 0)
			{
				return -sort;
			}

			var state = x.forgeDesData.isLock.CompareTo(y.forgeDesData.isLock);

			if (state != 0)
			{
				return state;
			}

			if (x.forgeDesData.isLock)
			{
				return -x.priority.CompareTo(y.priority);
			}

			return x.priority.CompareTo(y.priority);
		}

		#endregion
	}
}
