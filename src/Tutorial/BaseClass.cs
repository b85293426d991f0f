/*
 * Holds one static integer and one instance integer property, each paired with a method that logs
 * its current value to the Unity console.
 */
using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// GenFlag.No marks the type for Lua access without generated wrapper code.
	/// </summary>
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class BaseClass 
	{
        public static int BSF = 1;

        public int BMF { get; set; }

        public static void BSFunc()
        {
            Debug.Log("Driven Static Func, BSF = " + BSF);
        }

        public void BMFunc()
        {
            Debug.Log("Driven Member Func, BMF = " + BMF);
        }

	}
}
