// Stand-in for XLua's LuaBase, LuaTable, LuaFunction and DelegateBridgeBase: C# handles on Lua values kept in the registry.
using System;
using System.Threading;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public abstract class LuaBase
    {
        protected int luaReference;
        protected LuaEnv luaEnv;

        protected LuaBase()
        {
        }

        protected LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        ~LuaBase()
        {
            if (luaEnv != null)
            {
                luaEnv.ReleaseLater(luaReference);
            }
        }

        internal void Push(IntPtr L)
        {
            LuaAPI.lua_getref(L, luaReference);
        }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }
    }

    /// <summary>
    /// A Lua function called from C#. A session (InvokeSessionStart ... InvokeSessionEnd) holds the
    /// environment lock; the arguments are pushed one by one and the results read after Invoke.
    /// </summary>
    public class LuaFunction : LuaBase
    {
        private int errFunc;

        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public void InvokeSessionStart()
        {
            Monitor.Enter(luaEnv.luaEnvLock);
            errFunc = LuaAPI.load_error_func(luaEnv.L, luaEnv.errorFuncRef);
            Push(luaEnv.L);
        }

        public void InParam<T>(T p)
        {
            luaEnv.translator.PushAny(luaEnv.L, p);
        }

        public void Invoke(int nRet)
        {
            IntPtr L = luaEnv.L;
            int nArgs = KeraLua.Lua.FromIntPtr(L).GetTop() - errFunc - 1;
            if (LuaAPI.lua_pcall(L, nArgs, nRet, errFunc) != 0)
            {
                try
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                finally
                {
                    Monitor.Exit(luaEnv.luaEnvLock);
                }
            }
        }

        public void InvokeSessionEnd()
        {
            LuaAPI.lua_settop(luaEnv.L, errFunc - 1);
            Monitor.Exit(luaEnv.luaEnvLock);
        }

        public TResult InvokeSessionEndWithResult<TResult>()
        {
            TResult result;
            luaEnv.translator.Get(luaEnv.L, errFunc + 1, out result);
            InvokeSessionEnd();
            return result;
        }
    }

    /// <summary>
    /// Base of the generated DelegateBridge: one Lua function (luaReference) that the bridge's
    /// methods call with the environment's error handler (errorFuncRef).
    /// </summary>
    public abstract class DelegateBridgeBase : LuaBase
    {
        protected int errorFuncRef;

        internal void Bind(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
            errorFuncRef = luaenv.errorFuncRef;
        }

        /// <summary>
        /// The call every generated bridge method makes, for a signature that has none: pushes the
        /// arguments marked in pushed, calls with one result per result type and converts them.
        /// </summary>
        internal object[] InvokeLua(object[] args, bool[] pushed, Type[] resultTypes)
        {
            lock (luaEnv.luaEnvLock)
            {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                int nArgs = 0;
                for (int i = 0; i < args.Length; i++)
                {
                    if (pushed[i])
                    {
                        translator.PushAny(L, args[i]);
                        nArgs++;
                    }
                }
                if (LuaAPI.lua_pcall(L, nArgs, resultTypes.Length, errFunc) != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                object[] results = new object[resultTypes.Length];
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = translator.GetObject(L, errFunc + 1 + i, resultTypes[i]);
                }
                LuaAPI.lua_settop(L, errFunc - 1);
                return results;
            }
        }
    }
}
