/*
 * Declares a delegate type that takes a native pointer L and returns an int.
 */
using System;
namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(System.IntPtr L);
}
