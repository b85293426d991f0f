/*
 * Calls one Lua function, held in the registry under luaReference, from strongly typed C#
 * signatures, one method per parameter and return shape. Every method follows the same protocol
 * while holding luaEnv.luaEnvLock: push the error handler, push the function and the arguments in
 * declaration order, run lua_pcall, turn a failure into a C# exception, read results upward from
 * errFunc + 1, and finally truncate the stack to errFunc - 1. A ref or out parameter has no C#
 * reference in Lua, so the function must return its new value as an extra result after the
 * declared return value. Overloads such as SystemVoid differ only in the argument list they
 * marshal.
 */
namespace XLua
{
    using System;
    using System.Collections.Generic;
    using LuaAPI = XLua.LuaDLL.Lua;
    
    
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        /// <summary>
        /// Marshals nine arguments and expects no results. Value types use direct push calls
        /// (boolean, number), while object-typed values go through translator.PushAny. The argument
        /// count passed to lua_pcall must equal the number of pushes, here 9.
        /// </summary>
        public void SystemVoid(object self,object title,object body,bool autoClose,float secondsToAutoClose,object doCallback,object doLabel,object dontCallback,object dontLabel)
        {
            // The whole push, call and pop sequence runs under the environment lock, because the
            // Lua state L is shared by every bridge of this environment. Interleaved pushes from
            // two threads would corrupt each other's stack frames.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Pushes the error handler and keeps its stack index. Example: with the stack
                // depth at 5 before the call, errFunc is 6, the Lua function lands at 7 and the
                // arguments at 8 and above.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                // Pushes the target Lua function from the registry reference. lua_pcall expects
                // the function directly below its arguments, so this push must precede all
                // argument pushes.
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                LuaAPI.lua_pushboolean(L, autoClose);
                LuaAPI.lua_pushnumber(L, secondsToAutoClose);
                translator.PushAny(L, doCallback);
                translator.PushAny(L, doLabel);
                translator.PushAny(L, dontCallback);
                translator.PushAny(L, dontLabel);
                // The third argument names the handler slot so errors are routed through it. The 0
                // result count tells Lua to discard whatever the function returns. After a
                // successful call the function and its arguments are gone from the stack, and any
                // results start at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 9, 0, errFunc);
                // A nonzero status means the Lua function raised an error. The stack depth from
                // before the call is handed over so the thrown exception can be built from the
                // error value above it and the stack restored.
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Drops the handler and anything above it, returning the stack to its depth before
                // the call. Without this the stack would grow by at least one slot on every
                // invocation.
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Same call shape as the nine-argument overload, but it has no auto-close pair and takes a
        /// trailing boolean. The pushes still follow the parameter order, so the Lua side receives
        /// manualClose as its eighth argument.
        /// </summary>
        public void SystemVoid(object self,object title,object body,object doCallback,object doLabel,object dontCallback,object dontLabel,bool manualClose)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                translator.PushAny(L, doCallback);
                translator.PushAny(L, doLabel);
                translator.PushAny(L, dontCallback);
                translator.PushAny(L, dontLabel);
                LuaAPI.lua_pushboolean(L, manualClose);
                // Eight pushes after the function, so 8 arguments and no results.
                int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Passes the iterator with the typed Push and expects one result. That result is converted
        /// back to a C# list.
        /// </summary>
        public System.Collections.Generic.List<CreditConfig> SystemCollectionsGenericList_1CreditConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The first result sits at errFunc + 1. GetObject converts it to the requested
                // list type, and the cast assumes the Lua value maps to that type.
                System.Collections.Generic.List<CreditConfig> __gen_ret = (System.Collections.Generic.List<CreditConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CreditConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The ref parameter fc makes this void method expect one result, the updated struct. The
        /// Lua function must return the new fc value, because changes it makes to its copy are
        /// otherwise lost.
        /// </summary>
        public void SystemVoid(object self,ref FuzzingCoefficients fc,int amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The struct is pushed by value, so Lua sees a copy of fc rather than the caller's
                // variable.
                translator.Push(L, fc);
                LuaAPI.xlua_pushinteger(L, amount);
                // Three arguments in and one result out, even though the C# return type is void.
                // The single result is the new value of fc.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Copies the returned value back into the caller's ref variable. Without this line
                // the ref parameter would never change.
                translator.Get(L, errFunc + 1, out fc);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Two results come back: the FuzzedInt return value first, then the updated fc. Lua must
        /// return them in that order.
        /// </summary>
        public FuzzedInt FuzzedInt(ref FuzzingCoefficients fc,int initialAmount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, fc);
                LuaAPI.xlua_pushinteger(L, initialAmount);
                // The result count of 2 reserves errFunc + 1 for the return value and errFunc + 2
                // for the ref struct. Lua pads missing results with nil.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Both reads address fixed stack slots, so reading fc before the return value does
                // not disturb either slot.
                translator.Get(L, errFunc + 2, out fc);
                FuzzedInt __gen_ret = (FuzzedInt)translator.GetObject(L, errFunc + 1, typeof(FuzzedInt));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns an int plus the updated ref struct. The integer is the first result and fc the
        /// second.
        /// </summary>
        public int SystemInt32(object self,ref FuzzingCoefficients fc)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, fc);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                translator.Get(L, errFunc + 2, out fc);
                // Reads the first result as an integer; the updated fc was already taken from the
                // slot above it.
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The long counterpart of the int overload with ref fc. The amount is pushed as a 64-bit
        /// integer, so values outside the int range are kept.
        /// </summary>
        public void SystemVoid(object self,ref FuzzingCoefficients fc,long amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, fc);
                // lua_pushint64 is used instead of xlua_pushinteger so a long such as 5000000000
                // reaches Lua unchanged.
                LuaAPI.lua_pushint64(L, amount);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                translator.Get(L, errFunc + 1, out fc);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Like FuzzedInt but with a 64-bit initial amount. Lua returns the FuzzedLong first and
        /// the updated fc second.
        /// </summary>
        public FuzzedLong FuzzedLong(ref FuzzingCoefficients fc,long initialAmount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, fc);
                LuaAPI.lua_pushint64(L, initialAmount);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                translator.Get(L, errFunc + 2, out fc);
                FuzzedLong __gen_ret = (FuzzedLong)translator.GetObject(L, errFunc + 1, typeof(FuzzedLong));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Here fc is passed by value, not by ref, so only one result is expected: the string. Any
        /// change Lua makes to fc stays on the Lua side.
        /// </summary>
        public string SystemString(object self,FuzzingCoefficients fc,uint val,uint num2,long amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // Pushes fc as a value argument. Because the parameter is not ref, nothing is read
                // back into it.
                translator.Push(L, fc);
                LuaAPI.xlua_pushuint(L, val);
                LuaAPI.xlua_pushuint(L, num2);
                LuaAPI.lua_pushint64(L, amount);
                // Five arguments, one result. The two uints go through xlua_pushuint, which keeps
                // their unsigned range.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Converts the single result to a C# string. The string is built before settop
                // pops the Lua value it came from.
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a long and the updated ref struct. The long is the first result and fc the
        /// second.
        /// </summary>
        public long SystemInt64(object self,ref FuzzingCoefficients fc)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, fc);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                translator.Get(L, errFunc + 2, out fc);
                // lua_toint64 keeps the full 64-bit range of the first result, which
                // xlua_tointeger would not.
                long __gen_ret = LuaAPI.lua_toint64(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Three arguments with the enum tag pushed by the translator. Two results: the FuzzedStat,
        /// then the updated fc.
        /// </summary>
        public FuzzedStat FuzzedStat(ref FuzzingCoefficients fc,TagEnum tag,int initialAmount)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, fc);
                // The enum goes through the typed Push overload, not as a raw integer.
                translator.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, initialAmount);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                translator.Get(L, errFunc + 2, out fc);
                FuzzedStat __gen_ret = (FuzzedStat)translator.GetObject(L, errFunc + 1, typeof(FuzzedStat));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one node and converts the single result to a config object.
        /// </summary>
        public GameReviewRatingConfig GameReviewRatingConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                GameReviewRatingConfig __gen_ret = (GameReviewRatingConfig)translator.GetObject(L, errFunc + 1, typeof(GameReviewRatingConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape as the CreditConfig list overload, but the one result is converted to a list
        /// of GameReviewRatingConfig.
        /// </summary>
        public System.Collections.Generic.List<GameReviewRatingConfig> SystemCollectionsGenericList_1GameReviewRatingConfig(BXmlNodeIterator nodelist)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, nodelist);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<GameReviewRatingConfig> __gen_ret = (System.Collections.Generic.List<GameReviewRatingConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<GameReviewRatingConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same return type as the node overload, but the argument is an object pushed with
        /// PushAny. The C# overload chosen therefore depends on the caller's static argument type.
        /// </summary>
        public GameReviewRatingConfig GameReviewRatingConfig(object platform)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, platform);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                GameReviewRatingConfig __gen_ret = (GameReviewRatingConfig)translator.GetObject(L, errFunc + 1, typeof(GameReviewRatingConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes no arguments and returns one object. Only the function itself sits above the
        /// handler when lua_pcall runs.
        /// </summary>
        public GameReviewRatingMgr GameReviewRatingMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // Zero arguments and one result, which will sit at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                GameReviewRatingMgr __gen_ret = (GameReviewRatingMgr)translator.GetObject(L, errFunc + 1, typeof(GameReviewRatingMgr));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a byte taken from the numeric result.
        /// </summary>
        public byte SystemByte(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber yields a double, and the cast truncates toward zero, so 3.7 becomes
                // 3.
                byte __gen_ret = (byte)LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Only primitive values are pushed, so the translator is never fetched here.
        /// </summary>
        public int SystemInt32(double time,bool freeUnderFive)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                // Pushes the function right after the handler. The double time is then pushed as a
                // number and the bool as a Lua boolean.
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, time);
                LuaAPI.lua_pushboolean(L, freeUnderFive);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One node argument and no results, so only the error status matters.
        /// </summary>
        public void SystemVoid(BXmlNode config)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, config);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// The integer goes first and the object key second, matching parameter order. One string
        /// result comes back.
        /// </summary>
        public string SystemString(int number,object key)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, number);
                translator.PushAny(L, key);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Four arguments with no results. The float is widened to a double when pushed.
        /// </summary>
        public void SystemVoid(object self,bool repeat,bool waitForComplete,float minTimeBetweenCalls)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, repeat);
                LuaAPI.lua_pushboolean(L, waitForComplete);
                // lua_pushnumber takes a double, so the float is widened without loss.
                LuaAPI.lua_pushnumber(L, minTimeBetweenCalls);
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Two int arguments. The four out parameters are filled from four Lua results, taken in
        /// order.
        /// </summary>
        public void SystemVoid(int value,int v1,out int newval,out int key1,out int key2,out int key3)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, value);
                LuaAPI.xlua_pushinteger(L, v1);
                // Requests exactly 4 results. If Lua returns fewer, the missing ones are nil, and
                // if it returns more, the extras are dropped.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 4, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The out values map to consecutive slots: newval comes from errFunc + 1, key1
                // from +2, key2 from +3 and key3 from +4. They are all assigned before settop, so
                // they stay valid after the pop.
                newval = LuaAPI.xlua_tointeger(L, errFunc + 1);
                key1 = LuaAPI.xlua_tointeger(L, errFunc + 2);
                key2 = LuaAPI.xlua_tointeger(L, errFunc + 3);
                key3 = LuaAPI.xlua_tointeger(L, errFunc + 4);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Takes no arguments and returns one 64-bit result read with lua_toint64.
        /// </summary>
        public long SystemInt64()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                long __gen_ret = LuaAPI.lua_toint64(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One argument and two results, which map in order to key1 and key2.
        /// </summary>
        public void SystemVoid(int val,out int key1,out int key2)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, val);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                key1 = LuaAPI.xlua_tointeger(L, errFunc + 1);
                // key2 is the second result, one slot above key1.
                key2 = LuaAPI.xlua_tointeger(L, errFunc + 2);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Pushes two integers and reads one integer result. The translator is not needed for pure
        /// primitives.
        /// </summary>
        public int SystemInt32(int key1,int key2)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, key1);
                LuaAPI.xlua_pushinteger(L, key2);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The first result is the bool return value and the second fills calcVal, so Lua must
        /// return them in that order.
        /// </summary>
        public bool SystemBoolean(int retval,int foundK1,int foundK2,int foundK3,out int calcVal)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, retval);
                LuaAPI.xlua_pushinteger(L, foundK1);
                LuaAPI.xlua_pushinteger(L, foundK2);
                LuaAPI.xlua_pushinteger(L, foundK3);
                // Four int arguments and two results.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 2, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // calcVal reads the second slot even though it is assigned before the return
                // value. Slot indexes, not read order, decide which result each variable gets.
                calcVal = LuaAPI.xlua_tointeger(L, errFunc + 2);
                // Uses Lua truthiness: only nil and false give false, so a returned 0 gives true.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The key is pushed with PushAny and the default with a boolean push. The result is read
        /// with Lua truthiness.
        /// </summary>
        public bool SystemBoolean(object key,bool defVal)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, key);
                LuaAPI.lua_pushboolean(L, defVal);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                // A missing result is nil, so this returns false rather than defVal unless the Lua
                // function returns defVal itself.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes the vectors through PushUnityEngineVector3 rather than PushAny and returns one
        /// LineHelper.
        /// </summary>
        public LineHelper LineHelper(UnityEngine.Vector3 start,UnityEngine.Vector3 end,float segmentWidth)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // The specialized Vector3 push runs before the width number, keeping the Lua
                // parameter order start, end, segmentWidth.
                translator.PushUnityEngineVector3(L, start);
                translator.PushUnityEngineVector3(L, end);
                LuaAPI.lua_pushnumber(L, segmentWidth);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LineHelper __gen_ret = (LineHelper)translator.GetObject(L, errFunc + 1, typeof(LineHelper));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The instance overload of the same geometry: self comes first, then the same three
        /// arguments. No result is expected.
        /// </summary>
        public void SystemVoid(object self,UnityEngine.Vector3 start,UnityEngine.Vector3 end,float segmentWidth)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, start);
                translator.PushUnityEngineVector3(L, end);
                LuaAPI.lua_pushnumber(L, segmentWidth);
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Two floats and a Color in, one GameObject out. The Color goes through its dedicated
        /// translator push.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(float width,float height,UnityEngine.Color color)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, width);
                LuaAPI.lua_pushnumber(L, height);
                // Uses PushUnityEngineColor rather than PushAny, matching how the vectors are
                // pushed elsewhere in this class.
                translator.PushUnityEngineColor(L, color);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape as the Color overload, but the third argument is a bool pushed as a Lua
        /// boolean.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(float width,float height,bool selectable)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, width);
                LuaAPI.lua_pushnumber(L, height);
                LuaAPI.lua_pushboolean(L, selectable);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Five arguments and no results. The boolean sits fourth among PushAny values, matching
        /// its parameter position.
        /// </summary>
        public void SystemVoid(object addr,object subject,object body,bool isHTML,object noemail_text)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, addr);
                translator.PushAny(L, subject);
                translator.PushAny(L, body);
                LuaAPI.lua_pushboolean(L, isHTML);
                translator.PushAny(L, noemail_text);
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Five arguments: four objects, then the trailing boolean. No results are expected.
        /// </summary>
        public void SystemVoid(object title,object message,object buttonOne,object okCallback,bool wipeNativePrompts)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, title);
                translator.PushAny(L, message);
                translator.PushAny(L, buttonOne);
                translator.PushAny(L, okCallback);
                LuaAPI.lua_pushboolean(L, wipeNativePrompts);
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// The two-button form: seven arguments and no results. The boolean stays last, so Lua
        /// reads it as the seventh argument.
        /// </summary>
        public void SystemVoid(object title,object message,object buttonOne,object buttonTwo,object okCallback,object noCallback,bool wipeNativePrompts)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, title);
                translator.PushAny(L, message);
                translator.PushAny(L, buttonOne);
                translator.PushAny(L, buttonTwo);
                translator.PushAny(L, okCallback);
                translator.PushAny(L, noCallback);
                LuaAPI.lua_pushboolean(L, wipeNativePrompts);
                int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
        /// <summary>
        /// Five arguments and no results. They mix PushAny objects, an enum pushed by type, an
        /// integer and a float widened to double.
        /// </summary>
        public void SystemVoid(object self,object use,TagEnum type,int amount,float time)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = this.luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, use);
                // The TagEnum value uses the typed Push, like the tag argument of FuzzedStat.
                translator.Push(L, type);
                LuaAPI.xlua_pushinteger(L, amount);
                // The float time is widened to a double for Lua. It is the fifth argument,
                // matching the count of 5 given to lua_pcall.
                LuaAPI.lua_pushnumber(L, time);
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    this.luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
    }
}
