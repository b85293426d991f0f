/*
 * Each method calls one Lua function, held by luaReference, behind a fixed C# signature. It takes
 * the shared environment's lock, then pushes the error handler, the function and the arguments
 * onto the single Lua stack. It then runs a protected call, converts the result (if one is
 * requested) back to C#, and trims the stack. All methods share the state luaEnv.L, the translator
 * that moves C# values across, and the errorFuncRef and luaReference held by this bridge. They
 * differ only in argument count, in how each argument is pushed and in how the one result is read.
 * A Lua error is raised as a C# exception through luaEnv.ThrowExceptionFromError.
 */
namespace XLua
{
    using System;
    using System.Collections.Generic;
    using RealStatePtr = System.IntPtr;

    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Calls the Lua function with a node, an attribute and a float default, and returns its
        /// reply as a float. The layout of steps here recurs in every method below. All stack
        /// offsets are relative to the handler's slot, so the code works whatever was already on
        /// the stack.
        /// </summary>
        public float SystemSingle(BXmlNode node, object attr, float defaultValue)
        {
            // The Lua state is one stack shared by every caller, and holding luaEnvLock keeps
            // another thread from pushing between these steps. The lock statement releases the
            // lock even when the error path throws.
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                // Pushes the error handler and returns its stack index, which lua_pcall later
                // takes as its message handler. Example: with 4 values already on the stack, the
                // handler lands at 5, the function at 6 and the three arguments at 7 to 9.
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                // Pushes the target Lua function itself, which must sit directly under its
                // arguments, so it goes on before them.
                LuaDLL.Lua.lua_getref(L, luaReference);
                // Arguments go on in parameter order, so the Lua function sees node first, attr
                // second and defaultValue third. PushAny is used for object-typed values, whose
                // Lua form depends on their runtime type.
                translator.Push(L, node);
                translator.PushAny(L, attr);
                // The float widens to a Lua number without loss.
                LuaDLL.Lua.lua_pushnumber(L, defaultValue);
                
                // Runs the function with 3 arguments and asks for exactly 1 result. Lua pads with
                // nil if the function returns nothing and drops any extra returns. On success the
                // function and its arguments are replaced by that one result.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                // A nonzero status means the call failed. The value passed along is the index just
                // below the handler, which is the stack height before this method pushed anything
                // (4 in the example).
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // The single result occupies the slot the function held, errFunc + 1 (6 in the
                // example). lua_tonumber gives 0 for values that are neither numbers nor numeric
                // strings, and the cast to float can round the double that Lua holds.
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                // Pops the handler and the result together, back to the height before the call (4
                // in the example), so repeated calls leave the stack as they found it.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same sequence as the three-argument float overload but without a node: value and
        /// defaultValue become the Lua function's first and second arguments, hence 2 in the pcall.
        /// </summary>
        public float SystemSingle(object value, float defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                // With no node, value is the Lua function's first argument.
                translator.PushAny(L, value);
                LuaDLL.Lua.lua_pushnumber(L, defaultValue);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Integer variant: the default goes in and the reply comes out through xLua's integer
        /// helpers rather than as Lua numbers.
        /// </summary>
        public int SystemInt32(BXmlNode node, object attr, int defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                // xlua_pushinteger is the integer counterpart of the lua_pushnumber used by the
                // float overloads.
                LuaDLL.Lua.xlua_pushinteger(L, defaultValue);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                int __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a long, yet the default is an int pushed exactly as in the Int32 variant. Only
        /// the reply is read as a 64-bit value, so the default is limited to the int range while
        /// the result is not.
        /// </summary>
        public long SystemInt64(BXmlNode node, object attr, int defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                LuaDLL.Lua.xlua_pushinteger(L, defaultValue);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // lua_toint64 reads the result slot as a 64-bit integer.
                long __gen_ret = LuaDLL.Lua.lua_toint64(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two-argument form of the Int64 call, with value first and defaultValue second.
        /// </summary>
        public long SystemInt64(object value, int defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, value);
                LuaDLL.Lua.xlua_pushinteger(L, defaultValue);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                long __gen_ret = LuaDLL.Lua.lua_toint64(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Enum-typed variant: the default tag is pushed with the translator's Push and the reply
        /// is read back through translator.Get into a TagEnum, so the translator handles the
        /// conversion in both directions.
        /// </summary>
        public TagEnum TagEnum(BXmlNode node, object attr, TagEnum defaultTag)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                // The enum default goes through the translator rather than the raw Lua API, since
                // Lua has no native enum value.
                translator.Push(L, defaultTag);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                TagEnum __gen_ret;
                // Get must assign the out variable from the result slot, which is why the local
                // above is declared without a value.
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes a node and attribute with no default and returns the Lua result converted by
        /// GetObject to a List of TagEnum.
        /// </summary>
        public System.Collections.Generic.List<TagEnum> SystemCollectionsGenericList_1TagEnum(BXmlNode node, object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // GetObject converts the result slot toward the requested type and the cast then
                // checks it. A null result casts to null, while an object of another type throws
                // InvalidCastException here, after the Lua call itself has succeeded.
                System.Collections.Generic.List<TagEnum> __gen_ret = (System.Collections.Generic.List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TagEnum>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape as the list call above, with the result converted to a Dictionary from
        /// TagEnum to string.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, string> SystemCollectionsGenericDictionary_2TagEnumSystemString(BXmlNode node, object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                System.Collections.Generic.Dictionary<TagEnum, string> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum, string>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, string>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape again, returning a Dictionary that maps TagEnum to TagEnum.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, TagEnum> SystemCollectionsGenericDictionary_2TagEnumTagEnum(BXmlNode node, object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                System.Collections.Generic.Dictionary<TagEnum, TagEnum> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum, TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, TagEnum>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// String variant whose default is object-typed, so it is pushed with PushAny like attr.
        /// </summary>
        public string SystemString(BXmlNode node, object attr, object defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                translator.PushAny(L, defaultValue);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Reads the result slot as text. Lua converts a number result to its string form;
                // other non-string values have no string form.
                string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two-argument TagEnum overload: value first, defaultTag second.
        /// </summary>
        public TagEnum TagEnum(object value, TagEnum defaultTag)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, value);
                translator.Push(L, defaultTag);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                TagEnum __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// TagEnum overload with no default, so only node and attr are passed and the pcall count
        /// drops to 2.
        /// </summary>
        public TagEnum TagEnum(BXmlNode node, object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                TagEnum __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes only plain values, a double and a bool, which the Lua API pushes directly, so the
        /// translator is never fetched here.
        /// </summary>
        public string SystemString(double ts, bool change)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.lua_pushnumber(L, ts);
                // lua_pushboolean maps the C# bool to a Lua boolean.
                LuaDLL.Lua.lua_pushboolean(L, change);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void call with five arguments: the object-typed self, then four floats pushed as Lua
        /// numbers in parameter order.
        /// </summary>
        public void SystemVoid(object self, float turningSpeed, float flightSpeed, float minHeight, float maxHeight)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushnumber(L, turningSpeed);
                LuaDLL.Lua.lua_pushnumber(L, flightSpeed);
                LuaDLL.Lua.lua_pushnumber(L, minHeight);
                LuaDLL.Lua.lua_pushnumber(L, maxHeight);
                
                // Requesting 0 results means anything the Lua function returns is discarded, so on
                // success only the handler remains above the old top.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Pops just the handler, restoring the stack height from before the call.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes self and reads the reply as a BuildVersion.BuildBranch through translator.Get.
        /// </summary>
        public BuildVersion.BuildBranch BuildVersionBuildBranch(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                BuildVersion.BuildBranch __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Setter-shaped counterpart of the call above: self and a BuildBranch value go in, and no
        /// result is requested.
        /// </summary>
        public void SystemVoid(object self, BuildVersion.BuildBranch value)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, value);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Calls the Lua function with no arguments and returns its reply as a DataVersion via
        /// GetObject.
        /// </summary>
        public DataVersion DataVersion()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                
                // With 0 arguments the function sits alone above the handler, and its result takes
                // that slot, errFunc + 1.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                DataVersion __gen_ret = (DataVersion)translator.GetObject(L, errFunc + 1, typeof(DataVersion));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Six-argument void call: load becomes a Lua boolean, name, alliance and age go through
        /// PushAny, and medals is pushed as an integer.
        /// </summary>
        public void SystemVoid(object self, bool load, object name, object alliance, object age, int medals)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, load);
                translator.PushAny(L, name);
                translator.PushAny(L, alliance);
                translator.PushAny(L, age);
                // medals is an int here, pushed as a Lua integer, whereas the next overload takes
                // it as an object.
                LuaDLL.Lua.xlua_pushinteger(L, medals);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Differs from the overload above only in medals being object-typed and pushed with
        /// PushAny. The C# compiler picks between the two by the static type of the last argument.
        /// </summary>
        public void SystemVoid(object self, bool load, object name, object alliance, object age, object medals)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, load);
                translator.PushAny(L, name);
                translator.PushAny(L, alliance);
                translator.PushAny(L, age);
                translator.PushAny(L, medals);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Six-argument void call where userId, age and medals are ints pushed with
        /// xlua_pushinteger, and name and alliance go through PushAny. Each argument's position
        /// still decides which Lua parameter it fills.
        /// </summary>
        public void SystemVoid(object self, int userId, object name, object alliance, int age, int medals)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, userId);
                translator.PushAny(L, name);
                translator.PushAny(L, alliance);
                LuaDLL.Lua.xlua_pushinteger(L, age);
                LuaDLL.Lua.xlua_pushinteger(L, medals);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// No-argument call returning the result as an EmailPopList.
        /// </summary>
        public EmailPopList EmailPopList()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                EmailPopList __gen_ret = (EmailPopList)translator.GetObject(L, errFunc + 1, typeof(EmailPopList));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Sends self and an int count. The Lua number that comes back is narrowed to float, as in
        /// the other SystemSingle overloads.
        /// </summary>
        public float SystemSingle(object self, int count)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, count);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// No-argument call returning a LoginByEmail.
        /// </summary>
        public LoginByEmail LoginByEmail()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LoginByEmail __gen_ret = (LoginByEmail)translator.GetObject(L, errFunc + 1, typeof(LoginByEmail));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and returns the result converted to a List of PlayerAccount.
        /// </summary>
        public System.Collections.Generic.List<PlayerAccount> SystemCollectionsGenericList_1PlayerAccount(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                System.Collections.Generic.List<PlayerAccount> __gen_ret = (System.Collections.Generic.List<PlayerAccount>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<PlayerAccount>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void call with self, a bool and an object-typed checkData, passed as three arguments in
        /// that order.
        /// </summary>
        public void SystemVoid(object self, bool checkResult, object checkData)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, checkResult);
                translator.PushAny(L, checkData);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes self and a SEALE_TYPE value and returns a UnityEngine.Color read through
        /// translator.Get.
        /// </summary>
        public UnityEngine.Color UnityEngineColor(object self, SEALE_TYPE type)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                UnityEngine.Color __gen_ret;
                // Color is a struct, so the out variable receives the value the translator builds
                // from the result slot.
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes a single node and returns the reply as an ActivityConfig.
        /// </summary>
        public ActivityConfig ActivityConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                ActivityConfig __gen_ret = (ActivityConfig)translator.GetObject(L, errFunc + 1, typeof(ActivityConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes a single node and returns a List of ActivityConfig.
        /// </summary>
        public System.Collections.Generic.List<ActivityConfig> SystemCollectionsGenericList_1ActivityConfig(BXmlNode xmlNode)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNode);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                System.Collections.Generic.List<ActivityConfig> __gen_ret = (System.Collections.Generic.List<ActivityConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ActivityConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Six arguments: self, trans and spriteName go through PushAny, the two Vector3 positions
        /// through the translator's Vector3 push, and index as an integer.
        /// </summary>
        public void SystemVoid(object self, object trans, object spriteName, UnityEngine.Vector3 iconPos, UnityEngine.Vector3 textPos, int index)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, trans);
                translator.PushAny(L, spriteName);
                // Vector3 values have their own push method on the translator instead of the
                // generic Push or PushAny.
                translator.PushUnityEngineVector3(L, iconPos);
                translator.PushUnityEngineVector3(L, textPos);
                LuaDLL.Lua.xlua_pushinteger(L, index);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes self and a ConsumerStatus and returns a bool.
        /// </summary>
        public bool SystemBoolean(object self, ConsumerStatus x)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, x);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // lua_toboolean treats only nil and false as false, so any other result, including
                // the number 0, yields true.
                bool __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// No-argument call returning an ActivityWinController.
        /// </summary>
        public ActivityWinController ActivityWinController()
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                ActivityWinController __gen_ret = (ActivityWinController)translator.GetObject(L, errFunc + 1, typeof(ActivityWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Carries a ref parameter through Lua: target is pushed as the second argument, and the
        /// Lua function's single return value becomes the new target. That is why this void method
        /// still asks the call for 1 result.
        /// </summary>
        public void SystemVoid(object self, ref UnityEngine.GameObject target, object name)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The current target goes in through the typed Push, so Lua receives the caller's
                // object before replacing it.
                translator.Push(L, target);
                translator.PushAny(L, name);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Overwrites the caller's variable with whatever the Lua function returned. If it
                // returned nothing, the padded nil is what gets converted.
                target = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes self and an ACTIVTY_TYPE, with no result requested.
        /// </summary>
        public void SystemVoid(object self, ACTIVTY_TYPE type)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes a node and returns a List of MarketRefreshConfig.
        /// </summary>
        public System.Collections.Generic.List<MarketRefreshConfig> SystemCollectionsGenericList_1MarketRefreshConfig(BXmlNode xmlNode)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNode);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                System.Collections.Generic.List<MarketRefreshConfig> __gen_ret = (System.Collections.Generic.List<MarketRefreshConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MarketRefreshConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Five-argument void call: self and cm via PushAny, numberInList and userId as integers,
        /// and userRank through the translator's Push.
        /// </summary>
        public void SystemVoid(object self, object cm, int numberInList, int userId, AllianceRank userRank)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, cm);
                LuaDLL.Lua.xlua_pushinteger(L, numberInList);
                LuaDLL.Lua.xlua_pushinteger(L, userId);
                translator.Push(L, userRank);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return;
            }
        }
        
        /// <summary>
        /// Passes self and returns an AllianceSlotController via GetObject.
        /// </summary>
        public AllianceSlotController AllianceSlotController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                AllianceSlotController __gen_ret = (AllianceSlotController)translator.GetObject(L, errFunc + 1, typeof(AllianceSlotController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
