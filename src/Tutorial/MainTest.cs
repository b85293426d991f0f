/*
 * Sample XLua types: a two-field struct, plus an interface and an enum marked LuaCallCSharp with
 * GenFlag.No, whose value is 0.
 */
using System.Runtime.Remoting;
using UnityEngine;
using XLua;

namespace Tutorial
{
    public struct Param1
    {
        public int x;
        public string y;
    }

    [LuaCallCSharp(XLua.GenFlag.No)]
    public interface Calc
    {
        int add(int a, int b);
    }

    [LuaCallCSharp(XLua.GenFlag.No)]
    public enum TestEnum
    {
        E1, E2
    }
}
