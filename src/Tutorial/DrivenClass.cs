using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// The derived class of the tutorial: DrivenClassExtensions reads DMF and calls GenericMethod.
	/// </summary>
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class DrivenClass : BaseClass
	{
		public int DMF { get; set; }

		public void GenericMethod<T>()
		{
			Debug.Log("GenericMethod<" + typeof(T) + ">");
		}
	}
}
