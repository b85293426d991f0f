/*
 * Calls the Lua function behind luaReference with no arguments and converts its single result into
 * a C# object, either a dictionary of GameObject lists or a UIPoolHelper. Each method holds the
 * environment lock throughout, pushes an error handler and the function, runs a protected call,
 * reads the result above the handler, then restores the stack.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        public Dictionary<GameObject, List<GameObject>> SystemCollectionsGenericDictionary_2UnityEngineGameObjectSystemCollectionsGenericList_1UnityEngineGameObject()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr _innerL = luaEnv.L;
                // errFunc is the handler's stack slot: with 3 values already on the stack it is 4,
                // the function goes to 5, and the call leaves its result at 5.
                int errFunc = LuaAPI.load_error_func(_innerL, errorFuncRef);
                ObjectTranslator funcTranslator = luaEnv.translator;
                LuaAPI.lua_getref(_innerL, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(_innerL, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Dictionary<GameObject, List<GameObject>>  __gen_ret = (Dictionary<GameObject, List<GameObject>> )funcTranslator.GetObject(_innerL, errFunc + 1, typeof(Dictionary<GameObject, List<GameObject>> ));
                
                // Setting the top to errFunc - 1 drops both handler and result, so the stack is
                // back as it was before the call.
                LuaAPI.lua_settop(_innerL, errFunc - 1);
                return __gen_ret;
            }
        }

        public UIPoolHelper UIPoolHelper()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr _innerL = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(_innerL, errorFuncRef);
                ObjectTranslator funcTranslator = luaEnv.translator;
                LuaAPI.lua_getref(_innerL, luaReference);

                int __gen_error = LuaAPI.lua_pcall(_innerL, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UIPoolHelper __gen_ret = (UIPoolHelper)funcTranslator.GetObject(_innerL, errFunc + 1, typeof(UIPoolHelper));

                // Same cleanup as above; the result has already been converted, so popping it
                // loses nothing.
                LuaAPI.lua_settop(_innerL, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
