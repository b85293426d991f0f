// Stand-in for XLua's LuaDLL.Lua: the Lua C API calls the generated bridges make, done through KeraLua (Lua 5.4).
using System;
using KLua = KeraLua.Lua;

namespace XLua.LuaDLL
{
    public static class Lua
    {
        /// <summary>
        /// Pushes the error handler kept in the registry under reference and returns its stack index.
        /// </summary>
        public static int load_error_func(IntPtr L, int reference)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.RawGetInteger(KeraLua.LuaRegistry.Index, reference);
            return lua.GetTop();
        }

        public static void lua_getref(IntPtr L, int reference)
        {
            KLua.FromIntPtr(L).RawGetInteger(KeraLua.LuaRegistry.Index, reference);
        }

        public static int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc)
        {
            return (int)KLua.FromIntPtr(L).PCall(nArgs, nResults, errfunc);
        }

        public static void lua_settop(IntPtr L, int newTop)
        {
            KLua.FromIntPtr(L).SetTop(newTop);
        }

        public static void lua_pushboolean(IntPtr L, bool value)
        {
            KLua.FromIntPtr(L).PushBoolean(value);
        }

        public static void lua_pushnumber(IntPtr L, double number)
        {
            KLua.FromIntPtr(L).PushNumber(number);
        }

        public static void lua_pushint64(IntPtr L, long n)
        {
            KLua.FromIntPtr(L).PushInteger(n);
        }

        public static void xlua_pushinteger(IntPtr L, int value)
        {
            KLua.FromIntPtr(L).PushInteger(value);
        }

        public static void xlua_pushuint(IntPtr L, uint value)
        {
            KLua.FromIntPtr(L).PushInteger(value);
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (str == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(str);
            }
        }

        public static bool lua_toboolean(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToBoolean(index);
        }

        public static double lua_tonumber(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToNumber(index);
        }

        public static long lua_toint64(IntPtr L, int index)
        {
            KLua lua = KLua.FromIntPtr(L);
            return lua.IsInteger(index) ? lua.ToInteger(index) : (long)lua.ToNumber(index);
        }

        public static int xlua_tointeger(IntPtr L, int index)
        {
            return (int)lua_toint64(L, index);
        }

        public static uint xlua_touint(IntPtr L, int index)
        {
            return (uint)lua_toint64(L, index);
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToString(index, false);
        }

        public static byte[] lua_tobytes(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToBuffer(index, false);
        }
    }
}
