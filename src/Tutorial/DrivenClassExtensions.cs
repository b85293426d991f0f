/*
 * Adds extension methods that log and return a member property of DrivenClass or BaseClass, plus
 * one that calls DrivenClass's generic method with string as its type argument.
 */
using UnityEngine;

namespace Tutorial
{
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static class DrivenClassExtensions
    {
        public static int GetSomeData(this DrivenClass obj)
        {
            Debug.Log("GetSomeData ret = " + obj.DMF);
            return obj.DMF;
        }

        public static int GetSomeBaseData(this BaseClass obj)
        {
            Debug.Log("GetSomeBaseData ret = " + obj.BMF);
            return obj.BMF;
        }

        /// <summary>
        /// Fixing the type argument here gives callers a non-generic method to invoke.
        /// </summary>
        public static void GenericMethodOfString(this DrivenClass obj)
        {
            obj.GenericMethod<string>();
        }

    }
}
