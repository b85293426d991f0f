/*
 * Forwards C# calls into a single Lua function held by this bridge. Each method moves its
 * arguments onto the shared Lua stack and reads the results back. Every method runs the same steps
 * under luaEnv.luaEnvLock: push the error handler found through errorFuncRef, push the Lua
 * function found through luaReference, push the arguments in declaration order, run lua_pcall, and
 * turn any error into a C# exception. It then reads results starting one slot above the handler
 * and resets the stack top to one below the handler. The overloads differ only in argument count
 * and types, result count, and how each value is pushed or converted, so the Lua function must
 * accept the argument shape the chosen overload sends.
 */
using System;
using System.Collections.Generic;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Calls the Lua function with self and a tab type and expects no result. Method names here
        /// follow the return type, so same-named overloads such as this one are told apart only by
        /// their parameter lists.
        /// </summary>
        public void SystemVoid(Object self, EquipmentSystem.TabType type)
        {
            // The lock serializes use of luaEnv.L, because every method here reads and writes the
            // same Lua stack and an interleaved push from another thread would shift every index
            // computed below.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                // errFunc is the stack slot holding the error handler, and all later indexes are
                // relative to it. Example: with 3 values already on the stack, errFunc is 4, the
                // function goes to slot 5 and the two arguments to slots 6 and 7.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                // The target function must sit directly above the handler and below its arguments,
                // because lua_pcall finds the function by counting back from the top by the
                // argument count.
                LuaAPI.lua_getref(L, luaReference);
                // self goes through PushAny because its static type is Object, which leaves the
                // choice of representation to the translator; the enum after it uses the typed
                // Push.
                translator.PushAny(L, self);
                translator.Push(L, type);
                
                // Two arguments, zero results: lua_pcall pops the function and both arguments, and
                // on a Lua error it runs the handler at slot errFunc instead of unwinding into C#.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                // A nonzero status means the Lua function raised an error. ThrowExceptionFromError
                // receives errFunc - 1, the stack height from before the handler was pushed, and
                // the lua_settop below is not reached on this path.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Resetting to errFunc - 1 removes the handler and anything the call left, so the
                // stack is as tall as it was on entry; without it each call would leave at least
                // the handler behind.
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// Sends one loosely typed value and converts the single result to EventConfig.
        /// </summary>
        public EventConfig EventConfig(object data)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, data);
                
                // With one requested result, Lua adjusts the return list to exactly one value,
                // padding with nil or dropping extras, so slot errFunc + 1 exists after any
                // successful call.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result lands where the function was, errFunc + 1, which is slot 5 in the
                // example above. It must be read before lua_settop, because resetting the top
                // discards it.
                EventConfig __gen_ret = (EventConfig)translator.GetObject(L, errFunc + 1, typeof(EventConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same shape as the object overload above, but the node has a concrete type and is pushed
        /// with Push rather than PushAny; C# picks between the two by the argument's static type.
        /// </summary>
        public EventConfig EventConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventConfig __gen_ret = (EventConfig)translator.GetObject(L, errFunc + 1, typeof(EventConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Sends self as the only argument and converts the one result to
        /// EventDonateBuildingHelperConfig; the next three methods repeat this shape with other
        /// result types.
        /// </summary>
        public EventDonateBuildingHelperConfig EventDonateBuildingHelperConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventDonateBuildingHelperConfig __gen_ret = (EventDonateBuildingHelperConfig)translator.GetObject(L, errFunc + 1, typeof(EventDonateBuildingHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// One PushAny argument, one result converted to EventGeneralBuildingHelperConfig, same
        /// stack sequence as the method above.
        /// </summary>
        public EventGeneralBuildingHelperConfig EventGeneralBuildingHelperConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventGeneralBuildingHelperConfig __gen_ret = (EventGeneralBuildingHelperConfig)translator.GetObject(L, errFunc + 1, typeof(EventGeneralBuildingHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// One PushAny argument, one result converted to EventPresentWorkshopHelperConfig.
        /// </summary>
        public EventPresentWorkshopHelperConfig EventPresentWorkshopHelperConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventPresentWorkshopHelperConfig __gen_ret = (EventPresentWorkshopHelperConfig)translator.GetObject(L, errFunc + 1, typeof(EventPresentWorkshopHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// One PushAny argument, one result converted to EventSpellFactoryHelperConfig.
        /// </summary>
        public EventSpellFactoryHelperConfig EventSpellFactoryHelperConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventSpellFactoryHelperConfig __gen_ret = (EventSpellFactoryHelperConfig)translator.GetObject(L, errFunc + 1, typeof(EventSpellFactoryHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts one node through the Lua function into an ExpansionClearConfig. A second
        /// overload further down takes self and an integer tier instead of a node.
        /// </summary>
        public ExpansionClearConfig ExpansionClearConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionClearConfig __gen_ret = (ExpansionClearConfig)translator.GetObject(L, errFunc + 1, typeof(ExpansionClearConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Hands the whole node iterator to Lua in a single push and expects back one value
        /// convertible to List&lt;ExpansionClearConfig&gt;; this method itself never walks the
        /// nodes.
        /// </summary>
        public List<ExpansionClearConfig> SystemCollectionsGenericList_1ExpansionClearConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // GetObject is asked for the generic list type, so the Lua result has to be
                // something the translator can turn into that list; the cast only restates that
                // type.
                List<ExpansionClearConfig> __gen_ret = (List<ExpansionClearConfig>)translator.GetObject(L, errFunc + 1, typeof(List<ExpansionClearConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Node-to-ExpansionCost conversion; two more ExpansionCost overloads below take no
        /// argument or a single int.
        /// </summary>
        public ExpansionCost ExpansionCost(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionCost __gen_ret = (ExpansionCost)translator.GetObject(L, errFunc + 1, typeof(ExpansionCost));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same iterator-in, list-out shape as the ExpansionClearConfig list method, with
        /// ExpansionCost as the element type.
        /// </summary>
        public List<ExpansionCost> SystemCollectionsGenericList_1ExpansionCost(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<ExpansionCost> __gen_ret = (List<ExpansionCost>)translator.GetObject(L, errFunc + 1, typeof(List<ExpansionCost>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Bounds is pushed with the translator's dedicated Bounds method rather than the general
        /// Push; the call takes two arguments and returns nothing.
        /// </summary>
        public void SystemVoid(Object self, UnityEngine.Bounds spawnBounds)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineBounds(L, spawnBounds);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// One typed node in, one ExpansionsConfig out, through the same handler-relative slots.
        /// </summary>
        public ExpansionsConfig ExpansionsConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionsConfig __gen_ret = (ExpansionsConfig)translator.GetObject(L, errFunc + 1, typeof(ExpansionsConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Unlike the node overload, this one sends self and an int tier. tier goes through
        /// xlua_pushinteger, so the Lua function receives a plain number rather than a wrapped
        /// object.
        /// </summary>
        public ExpansionClearConfig ExpansionClearConfig(object self, int tier)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, tier);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionClearConfig __gen_ret = (ExpansionClearConfig)translator.GetObject(L, errFunc + 1, typeof(ExpansionClearConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Takes no arguments. Only the function sits above the handler and lua_pcall is told zero
        /// arguments, so the function's slot errFunc + 1 is also where the result ends up.
        /// </summary>
        public ExpansionCost ExpansionCost()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionCost __gen_ret = (ExpansionCost)translator.GetObject(L, errFunc + 1, typeof(ExpansionCost));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Pushes one integer and no self, so the Lua function receives expansionNum as its first
        /// parameter.
        /// </summary>
        public ExpansionCost ExpansionCost(int expansionNum)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, expansionNum);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ExpansionCost __gen_ret = (ExpansionCost)translator.GetObject(L, errFunc + 1, typeof(ExpansionCost));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Five arguments in fixed order: self, then ne, nw, sw, se. Lua binds parameters by
        /// position, so reordering these pushes would swap the flags on the Lua side without any
        /// error.
        /// </summary>
        public void SystemVoid(Object self, bool ne, bool nw, bool sw, bool se)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, ne);
                LuaAPI.lua_pushboolean(L, nw);
                LuaAPI.lua_pushboolean(L, sw);
                LuaAPI.lua_pushboolean(L, se);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// x and y are pushed as Lua numbers. The result is read with lua_toboolean, which follows
        /// Lua truthiness: only nil and false give false, so a Lua result of 0 or an empty string
        /// reads as true.
        /// </summary>
        public Boolean SystemBoolean(Object self, float x, float y)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushnumber(L, x);
                LuaAPI.lua_pushnumber(L, y);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Sends only self and converts the one result with GetObject to int[,], the rectangular
        /// two-dimensional array type, not a jagged int[][].
        /// </summary>
        public int[,] SystemInt32_2_(Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int[,] __gen_ret = (int[,])translator.GetObject(L, errFunc + 1, typeof(int[,]));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// There is no self here: the raw int goes first and the GridCode enum second. The result
        /// is read with Lua truthiness, as in the float overload above.
        /// </summary>
        public Boolean SystemBoolean(int codeBits, World.GridCode codeToCheckFor)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, codeBits);
                translator.Push(L, codeToCheckFor);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Two C# out parameters become two Lua return values. The call requests exactly two
        /// results, and Lua pads with nil or drops extras to match.
        /// </summary>
        public void SystemVoid(Object self, int index, out int x, out int y)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, index);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                    
                // The first return value sits at errFunc + 1 and the second at errFunc + 2, and
                // both are read before the reset. If the call throws, neither out parameter is
                // assigned, which C# allows because the method exits by exception.
                x = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                y = LuaAPI.xlua_tointeger(L, errFunc + 2);
                    
                
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// Mixes integer and float pushes: x and y go as integers, zToUse as a number, and the
        /// single result is converted to a Vector3 array.
        /// </summary>
        public UnityEngine.Vector3[] UnityEngineVector3_1_(Object self, int x, int y, float zToUse)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                LuaAPI.lua_pushnumber(L, zToUse);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3[] __gen_ret = (UnityEngine.Vector3[])translator.GetObject(L, errFunc + 1, typeof(UnityEngine.Vector3[]));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        public UInt16 SystemUInt16(Object self, int x, int y)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The Lua integer is narrowed by a plain cast. In the default unchecked context
                // only the low 16 bits survive, so 70000 comes back as 4464 and -1 as 65535.
                UInt16 __gen_ret = (UInt16)LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// gamePos uses the translator's dedicated Vector3 push, and the result is read straight
        /// into an int with no narrowing.
        /// </summary>
        public int SystemInt32(Object self, UnityEngine.Vector3 gamePos)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, gamePos);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Five arguments, including a radius and a TagEnum pushed with the typed Push. This and
        /// the following methods returning List&lt;EntityController&gt; are told apart only by
        /// their parameters.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, int x, int y, int radius, TagEnum tagtype)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                LuaAPI.xlua_pushinteger(L, radius);
                translator.Push(L, tagtype);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// The two-int overload. Because the (self, int, int, int) and (self, int, int, TagEnum)
        /// overloads also exist, a call with a third number binds by that argument's static type.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, int worldX, int worldY)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Three integers after self: x, y, then radius, with no tag filter pushed.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, int x, int y, int radius)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                LuaAPI.xlua_pushinteger(L, radius);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Both self and entity are statically Object, so both go through PushAny; the tag follows
        /// as a typed enum push.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, Object entity, TagEnum tagtype)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, entity);
                translator.Push(L, tagtype);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Four arguments: self, x, y and the tag, with no radius pushed.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, int x, int y, TagEnum tagtype)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                translator.Push(L, tagtype);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        public Int16 SystemInt16(Object self, int xpos, int ypos)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, xpos);
                LuaAPI.xlua_pushinteger(L, ypos);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Same narrowing as the UInt16 method, but signed: a Lua result of 40000 comes
                // back as -25536.
                Int16 __gen_ret = (Int16)LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// componentType is typed object and pushed with PushAny, so however the caller's value is
        /// represented in Lua is left to the translator.
        /// </summary>
        public List<EntityController> SystemCollectionsGenericList_1EntityController(Object self, int worldX, int worldY, object componentType)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                translator.PushAny(L, componentType);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Four out parameters map to four requested results at errFunc + 1 through errFunc + 4, in
        /// the order startx, endx, starty, endy. The x pair comes before the y pair, following the
        /// parameter order rather than alternating x and y.
        /// </summary>
        public void SystemVoid(Object self, Object go, out int startx, out int endx, out int starty, out int endy)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, go);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 4, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                    
                startx = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                endx = LuaAPI.xlua_tointeger(L, errFunc + 2);
                    
                starty = LuaAPI.xlua_tointeger(L, errFunc + 3);
                    
                endy = LuaAPI.xlua_tointeger(L, errFunc + 4);
                    
                
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// Same four results as the previous overload, but the region is given by two Vector3
        /// values, center and box, each pushed with the dedicated Vector3 method, for three
        /// arguments in all.
        /// </summary>
        public void SystemVoid(Object self, UnityEngine.Vector3 center, UnityEngine.Vector3 box, out int startx, out int endx, out int starty, out int endy)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, center);
                translator.PushUnityEngineVector3(L, box);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 4, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                    
                startx = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                endx = LuaAPI.xlua_tointeger(L, errFunc + 2);
                    
                starty = LuaAPI.xlua_tointeger(L, errFunc + 3);
                    
                endy = LuaAPI.xlua_tointeger(L, errFunc + 4);
                    
                
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        /// <summary>
        /// Same arguments as the componentType list overload above, but the single result is
        /// converted to one EntityController. The two differ only in return type, so they carry
        /// different method names.
        /// </summary>
        public EntityController EntityController(Object self, int worldX, int worldY, object componentType)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                translator.PushAny(L, componentType);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController) );
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
    }
}
