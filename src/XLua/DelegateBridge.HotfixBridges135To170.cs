/*
 * Each public method forwards a C# call to the Lua function this bridge holds, passing its
 * arguments in order and converting any result back to C#. Every method runs the same sequence
 * under luaEnv.luaEnvLock: push the error handler named by errorFuncRef, push the function named
 * by luaReference, push self and the other arguments, run lua_pcall, raise an exception on a
 * nonzero status, read results from the slots just above the handler, then cut the stack back to
 * its height before the call. All methods share the single Lua state luaEnv.L and its translator,
 * so the lock and the closing lua_settop keep calls from interleaving or leaving values behind.
 * Method names spell out the return type, and the many SystemVoid overloads differ only by their
 * parameter lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Calls the Lua function with self and name, both pushed through PushAny so their runtime
        /// types decide how they appear in Lua, and converts the single result to RecipeConfig.
        /// </summary>
        public RecipeConfig RecipeConfig(object self, object name)
        {
            // Holding luaEnvLock from the first push to the final lua_settop stops another thread
            // from pushing onto the same stack in between; the lock statement releases it even
            // when an exception leaves the block.
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                // load_error_func pushes the handler and returns its stack index, which is the
                // reference point for every index below. Example: with 3 values already on the
                // stack, the handler lands at 4, the function at 5, self at 6 and name at 7.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // The function must sit directly below its arguments, so it is pushed before self
                // and name.
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, name);

                // Two arguments, one result, with errFunc as the message handler. On success Lua
                // replaces the function and both arguments with one value in the function's former
                // slot, errFunc + 1 (5 in the example). A function that returns nothing leaves nil
                // there, and extra return values are dropped.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result must be read before the lua_settop below, because that call removes
                // the slot it lives in.
                RecipeConfig __gen_ret = (RecipeConfig)translator.GetObject(L, errFunc + 1, typeof(RecipeConfig));
                // Cutting the stack to errFunc - 1 removes the result and the handler together,
                // restoring the height from before the call (3 in the example), so repeated calls
                // do not grow the stack.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument form. Only self is pushed, so lua_pcall is told 1 argument, and the one
        /// result at errFunc + 1 is converted to List&lt;RecipeConfig&gt;.
        /// </summary>
        public List<RecipeConfig> SystemCollectionsGenericList_1RecipeConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                // The argument count must match the number of pushes after the function. Otherwise
                // lua_pcall would treat the wrong slot as the function to call.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<RecipeConfig> __gen_ret = (List<RecipeConfig>)translator.GetObject(L, errFunc + 1, typeof(List<RecipeConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// self goes through PushAny, while level is pushed with xlua_pushinteger so Lua sees a
        /// plain integer rather than a wrapped C# object. The result is converted to
        /// List&lt;string&gt;.
        /// </summary>
        public List<string> SystemCollectionsGenericList_1SystemString(object self, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<string> __gen_ret = (List<string>)translator.GetObject(L, errFunc + 1, typeof(List<string>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Requests conversion to typeof(object), so no cast follows, and the caller gets whatever
        /// C# form the translator produces for the returned Lua value.
        /// </summary>
        public object SystemObject(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                object __gen_ret = translator.GetObject(L, errFunc + 1, typeof(object));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// The only argument here is gameObjects rather than self, so the Lua function receives it
        /// as its first parameter. The result is converted to List&lt;object&gt;.
        /// </summary>
        public List<object> SystemCollectionsGenericList_1SystemObject(object gameObjects)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, gameObjects);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<object> __gen_ret = (List<object>)translator.GetObject(L, errFunc + 1, typeof(List<object>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter returning List&lt;SpellBucket&gt;. The stack layout matches the
        /// others: handler at errFunc, then function and self, with the result later at errFunc +
        /// 1.
        /// </summary>
        public List<SpellBucket> SystemCollectionsGenericList_1SpellBucket(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<SpellBucket> __gen_ret = (List<SpellBucket>)translator.GetObject(L, errFunc + 1, typeof(List<SpellBucket>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter whose result is converted to SpellFactoryHelper. Inside the body,
        /// that name still resolves to the type for the local declaration, the cast and typeof.
        /// </summary>
        public SpellFactoryHelper SpellFactoryHelper(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpellFactoryHelper __gen_ret = (SpellFactoryHelper)translator.GetObject(L, errFunc + 1, typeof(SpellFactoryHelper));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter; the Lua result is converted to Tag through GetObject and a cast,
        /// like the other reference-returning getters.
        /// </summary>
        public Tag Tag(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Tag __gen_ret = (Tag)translator.GetObject(L, errFunc + 1, typeof(Tag));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Pushes self and then techName, both through PushAny, matching the order of the Lua
        /// function's parameters. The one result is converted to TechConfig.
        /// </summary>
        public TechConfig TechConfig(object self, object techName)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, techName);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TechConfig __gen_ret = (TechConfig)translator.GetObject(L, errFunc + 1, typeof(TechConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter; the result is converted to LibraryTech.
        /// </summary>
        public LibraryTech LibraryTech(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LibraryTech __gen_ret = (LibraryTech)translator.GetObject(L, errFunc + 1, typeof(LibraryTech));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// percent is a float, but lua_pushnumber takes a Lua number, so the value is widened to
        /// double before Lua sees it. For example, 0.1f arrives as about 0.10000000149, not exactly
        /// 0.1.
        /// </summary>
        public double SystemDouble(object self, float percent)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushnumber(L, percent);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read straight off the stack as a double, with no translator
                // conversion. Under standard Lua rules, a value that is neither a number nor a
                // numeric string reads as 0.
                double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter; the result is converted to List&lt;TroopBucket&gt;.
        /// </summary>
        public List<TroopBucket> SystemCollectionsGenericList_1TroopBucket(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<TroopBucket> __gen_ret = (List<TroopBucket>)translator.GetObject(L, errFunc + 1, typeof(List<TroopBucket>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Mirrors a C# ref parameter. isAttack goes in as the third argument, and the Lua function
        /// is expected to hand back its new value as a second result. The other arguments are self
        /// through PushAny and name through the translator's typed Push overload for TagEnum.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum name, ref bool isAttack)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, name);
                LuaAPI.lua_pushboolean(L, isAttack);

                // Asks for 2 results. Lua pads with nil when the function returns fewer, so a
                // function returning only one value leaves nil at errFunc + 2.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Results sit at errFunc + 1 (the return value) and errFunc + 2 (the new
                // isAttack). lua_toboolean follows Lua truthiness: nil and false give false and
                // any other value gives true, so a missing second result sets isAttack to false.
                // Both reads happen before lua_settop clears the slots.
                isAttack = LuaAPI.lua_toboolean(L, errFunc + 2);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter; the result is converted to TroopFactoryHelper.
        /// </summary>
        public TroopFactoryHelper TroopFactoryHelper(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopFactoryHelper __gen_ret = (TroopFactoryHelper)translator.GetObject(L, errFunc + 1, typeof(TroopFactoryHelper));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Single-argument getter; the result is converted to TroopHelper.
        /// </summary>
        public TroopHelper TroopHelper(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopHelper __gen_ret = (TroopHelper)translator.GetObject(L, errFunc + 1, typeof(TroopHelper));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Same argument pattern as the List&lt;string&gt; method: self through PushAny and level
        /// as a Lua integer. The result is converted to List&lt;TagEnum&gt;.
        /// </summary>
        public List<TagEnum> SystemCollectionsGenericList_1TagEnum(object self, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<TagEnum> __gen_ret = (List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(List<TagEnum>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Unlike the other getters, the result is read with the translator's Get overload into an
        /// out local of type WallType, rather than through GetObject and a cast.
        /// </summary>
        public WallType WallType(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);

                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WallType __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Four arguments and zero results, so lua_pcall discards whatever the Lua function
        /// returns. After success only the handler remains above the old top, and lua_settop
        /// removes it. The booleans and numPreviousAdded keep their Lua types as boolean and
        /// integer.
        /// </summary>
        public void SystemVoid(object self, bool isUpgrade, int numPreviousAdded, bool isLastRoad)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, isUpgrade);
                LuaAPI.xlua_pushinteger(L, numPreviousAdded);
                LuaAPI.lua_pushboolean(L, isLastRoad);

                // With 0 results requested, nothing is read back, and the stack after a successful
                // call ends at errFunc.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// numDraggables is pushed as an integer. The two click arguments are typed object, so
        /// whatever the caller passes for them goes through PushAny.
        /// </summary>
        public void SystemVoid(object self, int numDraggables, object OnOkClick, object OnCancelClick)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, numDraggables);
                translator.PushAny(L, OnOkClick);
                translator.PushAny(L, OnCancelClick);

                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// The longest argument list here: 8 pushes in declaration order. They are self, the
        /// TagEnum through typed Push, amount as an integer, duration, pulse and range as numbers
        /// (range widened from float), attacker as a boolean, and parent through PushAny.
        /// </summary>
        public void SystemVoid(object self, TagEnum type, int amount, double duration, double pulse, float range, bool attacker, object parent)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                LuaAPI.xlua_pushinteger(L, amount);
                LuaAPI.lua_pushnumber(L, duration);
                LuaAPI.lua_pushnumber(L, pulse);
                LuaAPI.lua_pushnumber(L, range);
                LuaAPI.lua_pushboolean(L, attacker);
                translator.PushAny(L, parent);

                // The count 8 must equal the pushes after the function. Adding or removing a
                // parameter means updating both the pushes and this number.
                int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Pushes self, layout as an integer and isToWorldWar as a boolean: 3 arguments, no
        /// results.
        /// </summary>
        public void SystemVoid(object self, int layout, bool isToWorldWar)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, layout);
                LuaAPI.lua_pushboolean(L, isToWorldWar);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Both Vector3 values use PushUnityEngineVector3, the translator's dedicated push for that
        /// struct, rather than PushAny, which takes object and would box the struct.
        /// </summary>
        public void SystemVoid(object self, UnityEngine.Vector3 start, UnityEngine.Vector3 end)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, start);
                translator.PushUnityEngineVector3(L, end);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// troop goes through PushAny, while TroopCampHelper.MethodToFormation uses the
        /// translator's typed Push overload; 3 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, object troop, TroopCampHelper.MethodToFormation methodToFormation)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, troop);
                translator.Push(L, methodToFormation);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Six arguments that alternate between booleans and integers. Lua receives them strictly
        /// by position, so their push order must match the Lua function's parameter order.
        /// </summary>
        public void SystemVoid(object self, bool fromStash, int numPreviouslyAdded, bool savePlayerState, int numCoalesced, bool specialDeal)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, fromStash);
                LuaAPI.xlua_pushinteger(L, numPreviouslyAdded);
                LuaAPI.lua_pushboolean(L, savePlayerState);
                LuaAPI.xlua_pushinteger(L, numCoalesced);
                LuaAPI.lua_pushboolean(L, specialDeal);

                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Four booleans follow self, then a TroopCampHelper.MethodToFormation through typed Push;
        /// 6 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, bool hideRoadCircuit, bool saveEntity, bool showMessages, bool playSFX, TroopCampHelper.MethodToFormation methodToFormation)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, hideRoadCircuit);
                LuaAPI.lua_pushboolean(L, saveEntity);
                LuaAPI.lua_pushboolean(L, showMessages);
                LuaAPI.lua_pushboolean(L, playSFX);
                translator.Push(L, methodToFormation);

                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// _time is widened from float to a Lua number, and the one result is converted to
        /// IEnumerator. Any later MoveNext calls on it run after this method has returned and
        /// released luaEnvLock.
        /// </summary>
        public IEnumerator SystemCollectionsIEnumerator(object self, float _time, bool isAdd)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushnumber(L, _time);
                LuaAPI.lua_pushboolean(L, isAdd);

                // One result is requested here, unlike the void overloads, because the enumerator
                // is read from errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                IEnumerator __gen_ret = (IEnumerator)translator.GetObject(L, errFunc + 1, typeof(IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// location goes through the Vector3-specific push and onComplete through PushAny; 3
        /// arguments, no results.
        /// </summary>
        public void SystemVoid(object self, UnityEngine.Vector3 location, object onComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, location);
                translator.PushAny(L, onComplete);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// The WonderHelper.IncomingData value uses the translator's typed Push overload; 2
        /// arguments, no results.
        /// </summary>
        public void SystemVoid(object self, WonderHelper.IncomingData id)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, id);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// target and OnComplete are both typed object and go through PushAny; 3 arguments, no
        /// results.
        /// </summary>
        public void SystemVoid(object self, object target, object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, target);
                translator.PushAny(L, OnComplete);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// The TagEnum goes through typed Push, and take_resources and instant are pushed as
        /// booleans; 4 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, TagEnum type, bool take_resources, bool instant)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                LuaAPI.lua_pushboolean(L, take_resources);
                LuaAPI.lua_pushboolean(L, instant);

                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// source goes through PushAny, and talkTime is widened from float to a Lua number; 3
        /// arguments, no results.
        /// </summary>
        public void SystemVoid(object self, object source, float talkTime)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, source);
                LuaAPI.lua_pushnumber(L, talkTime);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// keys, amounts, levels and target are typed object and go through PushAny, with attacker
        /// pushed as a boolean between them; 6 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, object keys, object amounts, object levels, bool attacker, object target)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, keys);
                translator.PushAny(L, amounts);
                translator.PushAny(L, levels);
                LuaAPI.lua_pushboolean(L, attacker);
                translator.PushAny(L, target);

                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Differs from the previous overload only in its last parameter. A Vector3 argument
        /// selects this overload and travels through PushUnityEngineVector3; the first five Lua
        /// arguments are pushed the same way in both.
        /// </summary>
        public void SystemVoid(object self, object keys, object amounts, object levels, bool attacker, UnityEngine.Vector3 targetLocation)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, keys);
                translator.PushAny(L, amounts);
                translator.PushAny(L, levels);
                LuaAPI.lua_pushboolean(L, attacker);
                translator.PushUnityEngineVector3(L, targetLocation);

                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// duration is already a double and is pushed unchanged, while damageBonus and
        /// attackSpeedBonus are widened from float; 5 arguments including self and the onoff
        /// boolean.
        /// </summary>
        public void SystemVoid(object self, bool onoff, double duration, float damageBonus, float attackSpeedBonus)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, onoff);
                LuaAPI.lua_pushnumber(L, duration);
                LuaAPI.lua_pushnumber(L, damageBonus);
                LuaAPI.lua_pushnumber(L, attackSpeedBonus);

                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Pushes self and duration as a Lua number: 2 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, double duration)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushnumber(L, duration);

                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Pushes self, onoff as a boolean and duration as a Lua number: 3 arguments, no results.
        /// </summary>
        public void SystemVoid(object self, bool onoff, double duration)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, onoff);
                LuaAPI.lua_pushnumber(L, duration);

                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
    }
}
