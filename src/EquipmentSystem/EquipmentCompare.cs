namespace EquipmentSystem
{
	/// <summary>
	/// 装备排序
	/// </summary>
	public class EquipmentCompare : System.Collections.Generic.IComparer<Equipment>
	{
		#region Methods

		/// <summary>
		/// 比较方法
		/// </summary>
		public int Compare(Equipment x, Equipment y)
		{
            // The ordering is whatever Equipment.compareItem defines.
            return x.compareItem(y);
		}

		#endregion
	}
}
