/*
 * Routes calls from C# into one Lua function held by luaReference, with one method per call shape.
 * Each method takes luaEnv.luaEnvLock and pushes an error handler found through errorFuncRef. It
 * then pushes the function and the arguments in parameter order, and runs lua_pcall with that
 * handler. Results are read from the stack slots just above the handler and turned into C# return
 * values or out parameters. On the success path the stack is then cut back with lua_settop to its
 * height before the handler was pushed, so later calls on the shared state start from the same
 * height. The methods differ only in argument count, the push call used for each type, and how
 * many results they read.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Passes six values and asks for no results. The Lua function receives self, inData, the
        /// three integers and OnComplete in that order, so reordering the pushes changes which Lua
        /// parameter each value lands in.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object inData, System.Int32 startIndex, System.Int32 listSize, System.Int32 bufferSize, System.Object OnComplete)
        {
            // The Lua state and its stack are shared by everything using this environment. The
            // push, call, read and reset steps must therefore all run inside one hold of
            // luaEnvLock, or two calls could mix their stack slots.
            lock (luaEnv.luaEnvLock)
            {
                // L is the raw Lua state that every LuaDLL call below works on.
                var L = luaEnv.L;
                // errFunc is the stack index of the error handler, and every later slot is
                // addressed relative to it. For example, if the stack was empty, errFunc is 1, the
                // function sits at 2 and self at 3, and errFunc - 1, here 0, is the height to
                // restore.
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                // The translator converts between C# objects and Lua values in both directions;
                // here it is only needed for the PushAny calls.
                var translator = luaEnv.translator;
                // Pushes the Lua function stored under luaReference. It must sit directly above
                // the handler and below the arguments, because lua_pcall finds the function by
                // counting back nargs slots from the top.
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, inData);
                // The three int parameters go as Lua integers through xlua_pushinteger, each
                // becoming its own positional argument.
                LuaDLL.Lua.xlua_pushinteger(L, startIndex);
                LuaDLL.Lua.xlua_pushinteger(L, listSize);
                LuaDLL.Lua.xlua_pushinteger(L, bufferSize);
                translator.PushAny(L, OnComplete);
                
                // lua_pcall pops the function and its 6 arguments and, with 0 results requested,
                // leaves nothing above errFunc on success. The last argument makes the value at
                // errFunc the message handler for any error raised inside the call.
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                // A nonzero status sends the failure to luaEnv.ThrowExceptionFromError along with
                // errFunc - 1, the stack height from before the handler was pushed.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Drops the handler and anything the call left, returning the stack to its height
                // before load_error_func. Skipping this would leave at least one slot behind on
                // every call.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Requests two results. lua_pcall pads missing results with nil, so if the Lua function
        /// returns only the object, isCreate comes out false.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(System.Object self, out System.Boolean isCreate)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // One argument in, two results out: on success the object sits at errFunc + 1 and
                // the flag at errFunc + 2.
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The boolean is the second result, at errFunc + 2, even though it is read first.
                // Reads do not pop, so the read order is free, but the offsets must match the Lua
                // return order. lua_toboolean gives false only for nil and false.
                isCreate = LuaDLL.Lua.lua_toboolean(L, errFunc + 2);
                // GetObject converts the first result. The C# cast throws InvalidCastException if
                // it yields a non-null object that is not a GameObject, while null passes through
                // unchanged.
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                // The result is already held in a local, which matters because this reset discards
                // the slot it came from.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The LeaderboardData goes through translator.Push rather than PushAny, so the push
        /// overload is chosen from the parameter's static type. rank follows as an integer, giving
        /// three arguments and no results.
        /// </summary>
        public void SystemVoid(System.Object self, LeaderboardWinController.LeaderboardData inData, System.Int32 rank)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, inData);
                LuaDLL.Lua.xlua_pushinteger(L, rank);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Pushes only self and converts the single result at errFunc + 1 to
        /// LeaderboardSlotController. For example, with errFunc = 4 the function starts at 5 and
        /// self at 6, and after the call the result replaces the function at 5.
        /// </summary>
        public LeaderboardSlotController LeaderboardSlotController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeaderboardSlotController __gen_ret = (LeaderboardSlotController)translator.GetObject(L, errFunc + 1, typeof(LeaderboardSlotController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes self and the LeaderboardData and reads one result as a C# string with
        /// lua_tostring. The string is captured before lua_settop removes its slot.
        /// </summary>
        public System.String SystemString(System.Object self, LeaderboardWinController.LeaderboardData ld)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, ld);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes the same two arguments as the string-returning overload above but requests zero
        /// results, so lua_pcall discards whatever the Lua function returns.
        /// </summary>
        public void SystemVoid(System.Object self, LeaderboardWinController.LeaderboardData ld)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, ld);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Out parameters are never sent to Lua; only self and rewards are pushed. The two Lua
        /// results fill the outs in return order: errFunc + 1 becomes chestText and errFunc + 2
        /// becomes crownText.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object rewards, out System.String chestText, out System.String crownText)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, rewards);
                // Asking for exactly 2 results guarantees two slots above the handler after
                // success, nil-filled if the function returned fewer, so both fixed offsets stay
                // valid.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                chestText = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                crownText = LuaDLL.Lua.lua_tostring(L, errFunc + 2);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Same pattern with three results: the returns at errFunc + 1, + 2 and + 3 become
        /// goldText, foodText and oilText in that order.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object battleRewards, out System.String goldText, out System.String foodText, out System.String oilText)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, battleRewards);
                // nresults 3 means a Lua function returning four values still leaves only three
                // slots, and one returning one value leaves two nils after it.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 3, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                goldText = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                foodText = LuaDLL.Lua.lua_tostring(L, errFunc + 2);
                oilText = LuaDLL.Lua.lua_tostring(L, errFunc + 3);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// changeLine is pushed as the third argument, after rewards, as a Lua boolean, while
        /// cointText comes only from the single result.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object rewards, out System.String cointText, System.Boolean changeLine)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, rewards);
                LuaDLL.Lua.lua_pushboolean(L, changeLine);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                cointText = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// After self, mIndex goes as a Lua integer and mAlpha as a Lua number through
        /// lua_pushnumber. No results are requested.
        /// </summary>
        public void SystemVoid(System.Object self, System.Int32 mIndex, System.Single mAlpha)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, mIndex);
                LuaDLL.Lua.lua_pushnumber(L, mAlpha);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// vec1 uses the translator's dedicated Vector3 push instead of PushAny, and vec follows as
        /// a Lua number.
        /// </summary>
        public System.Boolean SystemBoolean(System.Object self, UnityEngine.Vector3 vec1, System.Single vec)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, vec1);
                LuaDLL.Lua.lua_pushnumber(L, vec);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result follows Lua truthiness: any value other than nil or false reads as
                // true, so a returned 0 gives true.
                bool __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// allianceName is typed object and goes through PushAny, so the runtime type the caller
        /// passes decides how it appears in Lua. allianceCrest is pushed as an integer and one
        /// string comes back.
        /// </summary>
        public System.String SystemString(System.Object self, System.Object allianceName, System.Int32 allianceCrest)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, allianceName);
                LuaDLL.Lua.xlua_pushinteger(L, allianceCrest);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// go is the first pushed value here, with no separate self. duration and pos follow as Lua
        /// numbers, and the single result is cast to TweenScrollView.
        /// </summary>
        public TweenScrollView TweenScrollView(System.Object go, System.Single duration, System.Single pos)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, go);
                LuaDLL.Lua.lua_pushnumber(L, duration);
                LuaDLL.Lua.lua_pushnumber(L, pos);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TweenScrollView __gen_ret = (TweenScrollView)translator.GetObject(L, errFunc + 1, typeof(TweenScrollView));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// No receiver is pushed: the Lua function gets only id, so lua_pcall counts 1 argument.
        /// The translator is still needed because the result goes through GetObject.
        /// </summary>
        public LeagueConfig LeagueConfig(System.Int32 id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.xlua_pushinteger(L, id);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueConfig __gen_ret = (LeagueConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Only integers go in and a string comes out, so this method never fetches the translator.
        /// errFunc is still the anchor for the result slot and the reset.
        /// </summary>
        public System.String SystemString(System.Int32 id, System.Int32 division)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.xlua_pushinteger(L, id);
                LuaDLL.Lua.xlua_pushinteger(L, division);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Shares its name with the int overload above and differs only by parameter type. The
        /// BXmlNode goes through translator.Push, and the one result is cast to LeagueConfig.
        /// </summary>
        public LeagueConfig LeagueConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueConfig __gen_ret = (LeagueConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// self precedes divisionId, so the Lua function sees divisionId as its second argument.
        /// The single result is cast to LeagueDivisionConfig.
        /// </summary>
        public LeagueDivisionConfig LeagueDivisionConfig(System.Object self, System.Int32 divisionId)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, divisionId);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueDivisionConfig __gen_ret = (LeagueDivisionConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueDivisionConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The iterator is pushed with Push, and the whole list comes back as one Lua value at
        /// errFunc + 1. That value is converted in a single GetObject call using the closed
        /// List&lt;LeagueConfig&gt; type.
        /// </summary>
        public System.Collections.Generic.List<LeagueConfig> SystemCollectionsGenericList_1LeagueConfig(BXmlNodeIterator configs)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, configs);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LeagueConfig> __gen_ret = (System.Collections.Generic.List<LeagueConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape as the BXmlNode overload for LeagueConfig, but the result is requested and
        /// cast as LeagueDivisionConfig.
        /// </summary>
        public LeagueDivisionConfig LeagueDivisionConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueDivisionConfig __gen_ret = (LeagueDivisionConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueDivisionConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One iterator in and one list out; the cast to List&lt;LeagueDivisionConfig&gt; throws if
        /// GetObject yields a non-null object of another type.
        /// </summary>
        public System.Collections.Generic.List<LeagueDivisionConfig> SystemCollectionsGenericList_1LeagueDivisionConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LeagueDivisionConfig> __gen_ret = (System.Collections.Generic.List<LeagueDivisionConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueDivisionConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// _id and _division are pushed in that order as the first and second Lua arguments, with
        /// no receiver before them.
        /// </summary>
        public LeagueDivisionNewRewardConfig LeagueDivisionNewRewardConfig(System.Int32 _id, System.Int32 _division)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.xlua_pushinteger(L, _id);
                LuaDLL.Lua.xlua_pushinteger(L, _division);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueDivisionNewRewardConfig __gen_ret = (LeagueDivisionNewRewardConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueDivisionNewRewardConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Mirrors the other iterator-to-list methods: one pushed iterator, one result, and one
        /// conversion to List&lt;LeagueDivisionNewRewardConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<LeagueDivisionNewRewardConfig> SystemCollectionsGenericList_1LeagueDivisionNewRewardConfig(BXmlNodeIterator nodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodeList);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LeagueDivisionNewRewardConfig> __gen_ret = (System.Collections.Generic.List<LeagueDivisionNewRewardConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueDivisionNewRewardConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Shares its name with the integer-pair overload above; here a BXmlNode is the only
        /// argument.
        /// </summary>
        public LeagueDivisionNewRewardConfig LeagueDivisionNewRewardConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueDivisionNewRewardConfig __gen_ret = (LeagueDivisionNewRewardConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueDivisionNewRewardConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Five arguments: self, then id, division and season as integers, then notifyChange as a
        /// Lua boolean. No results are requested.
        /// </summary>
        public void SystemVoid(System.Object self, System.Int32 id, System.Int32 division, System.Int32 season, System.Boolean notifyChange)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, id);
                LuaDLL.Lua.xlua_pushinteger(L, division);
                LuaDLL.Lua.xlua_pushinteger(L, season);
                LuaDLL.Lua.lua_pushboolean(L, notifyChange);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Pushes nothing after the function, so lua_pcall runs with 0 arguments. The function
        /// occupies errFunc + 1 until the call replaces it with the result in that same slot.
        /// </summary>
        public LeagueMgr LeagueMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueMgr __gen_ret = (LeagueMgr)translator.GetObject(L, errFunc + 1, typeof(LeagueMgr));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes a single BXmlNode, not an iterator, yet still converts the one result to a list,
        /// List&lt;LeagueNewRewardConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<LeagueNewRewardConfig> SystemCollectionsGenericList_1LeagueNewRewardConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LeagueNewRewardConfig> __gen_ret = (System.Collections.Generic.List<LeagueNewRewardConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueNewRewardConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One BXmlNode in and one LeagueRewardConfig out, read from errFunc + 1 before the reset.
        /// </summary>
        public LeagueRewardConfig LeagueRewardConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueRewardConfig __gen_ret = (LeagueRewardConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueRewardConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Iterator in, list out, with the result converted using the closed
        /// List&lt;LeagueRewardConfig&gt; type.
        /// </summary>
        public System.Collections.Generic.List<LeagueRewardConfig> SystemCollectionsGenericList_1LeagueRewardConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LeagueRewardConfig> __gen_ret = (System.Collections.Generic.List<LeagueRewardConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueRewardConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// techTracks goes through PushAny, and the result is converted with typeof(object[]). The
        /// array cast therefore needs GetObject to produce an object array or null.
        /// </summary>
        public System.Object[] SystemObject_1_(System.Object techTracks)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, techTracks);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                object[] __gen_ret = (object[])translator.GetObject(L, errFunc + 1, typeof(object[]));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One BXmlNode in and one LoadingTipConfig out; the node is pushed with the typed Push.
        /// </summary>
        public LoadingTipConfig LoadingTipConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LoadingTipConfig __gen_ret = (LoadingTipConfig)translator.GetObject(L, errFunc + 1, typeof(LoadingTipConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Iterator in, List&lt;LoadingTipConfig&gt; out, following the same single-result pattern.
        /// </summary>
        public System.Collections.Generic.List<LoadingTipConfig> SystemCollectionsGenericList_1LoadingTipConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<LoadingTipConfig> __gen_ret = (System.Collections.Generic.List<LoadingTipConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LoadingTipConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same shape as the first overload, except the sixth argument is a Lua boolean rather than
        /// an object. C# overload resolution chooses between the two by that last parameter's type.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object inData, System.Int32 startIndex, System.Int32 listSize, System.Int32 bufferSize, System.Boolean defense)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, inData);
                LuaDLL.Lua.xlua_pushinteger(L, startIndex);
                LuaDLL.Lua.xlua_pushinteger(L, listSize);
                LuaDLL.Lua.xlua_pushinteger(L, bufferSize);
                LuaDLL.Lua.lua_pushboolean(L, defense);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// spell_type is a TagEnum pushed with translator.Push, so the enum's static type selects
        /// the push overload. The single result is cast to GameObject.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(System.Object self, TagEnum spell_type)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, spell_type);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// message goes through PushAny, while type, a MailType, uses Push. Both follow self,
        /// giving three arguments and no results.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object message, MailType type)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, message);
                translator.Push(L, type);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Six arguments and one result: self, obj and rewardGrid as objects, entity as TagEnum,
        /// then num and level as integers. With errFunc = 1, the function is at 2 and level at 8
        /// before the call, and the returned GameObject ends up at 2.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(System.Object self, System.Object obj, System.Object rewardGrid, TagEnum entity, System.Int32 num, System.Int32 level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, obj);
                translator.PushAny(L, rewardGrid);
                translator.Push(L, entity);
                LuaDLL.Lua.xlua_pushinteger(L, num);
                LuaDLL.Lua.xlua_pushinteger(L, level);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
