/*
 * Each method here calls one Lua function, held by luaReference, from C# and converts its results
 * back into C# values. Every call follows the same steps. It takes luaEnv.luaEnvLock and pushes
 * the handler from errorFuncRef. It then pushes the function and the arguments, runs lua_pcall,
 * reads the results just above the handler, and resets the stack. The methods share only luaEnv,
 * luaReference and errorFuncRef, so a call leaves no state behind. Methods with the same name
 * differ only in how their parameters are pushed.
 */
using XLua;
using System.Collections.Generic;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        /// <summary>
        /// Takes a BXmlNode and pushes it through the typed Push overload instead of PushAny. The
        /// single Lua result is converted by GetObject and cast to WorldWarConfig.
        /// </summary>
        public WorldWarConfig WorldWarConfig(BXmlNode node)
        {
            // The lock serializes all use of the one Lua state that every bridge on this luaEnv
            // shares. The stack indices computed below stay valid only if no other thread pushes
            // or pops between these steps.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                // load_error_func pushes the handler referenced by errorFuncRef and returns its
                // absolute stack index. For example, if the stack is empty, the handler lands at
                // index 1 and errFunc is 1. The function then goes to 2 and the argument to 3.
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                // The wrapped function must sit directly above the handler and below every
                // argument, because lua_pcall finds the function by counting down from the top by
                // the argument count.
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                // The call takes one argument and one result, with errFunc as the handler. On
                // success the function and argument are replaced by the result at errFunc + 1,
                // which is index 2 in the example.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                // A nonzero status means the Lua function raised an error. ThrowExceptionFromError
                // receives errFunc - 1, the stack height before this method pushed anything, and
                // turns the Lua error into a C# exception. None of the lines below run in that
                // case.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read in place at errFunc + 1. The explicit cast throws if
                // GetObject hands back a non-null object that is not a WorldWarConfig.
                WorldWarConfig __gen_ret = (WorldWarConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarConfig));
                // Setting the top to errFunc - 1 removes the handler and the result together and
                // restores the height from before the call. In the example this is settop(0),
                // which leaves an empty stack. Without it, every call would leave two slots
                // behind.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Here self has static type object, so PushAny picks the Lua form from its runtime type.
        /// The two other WorldWarDotData overloads below add a second argument but call the same
        /// luaReference function.
        /// </summary>
        public WorldWarDotData WorldWarDotData(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                // Every method repeats the same handler, function, arguments order, so the errFunc
                // + 1 and errFunc - 1 arithmetic below holds in every method.
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // If the Lua function returns nothing, lua_pcall pads the single requested result
                // with nil. The value read at errFunc + 1 is then whatever GetObject makes of nil.
                WorldWarDotData __gen_ret = (WorldWarDotData)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotData));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a List&lt;Alliance&gt;. The Lua side must return something the translator can
        /// convert to that exact list type, or the cast fails.
        /// </summary>
        public List<Alliance> SystemCollectionsGenericList_1Alliance(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<Alliance> __gen_ret = (List<Alliance>)translator.GetObject(L, errFunc + 1, typeof(List<Alliance>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// With two arguments, self and then good, the pcall count becomes 2. The result still
        /// lands at errFunc + 1 because the function and both arguments are consumed.
        /// </summary>
        public int SystemInt32(object self, bool good)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The C# bool is pushed as a Lua boolean, so the Lua function sees true or false
                // rather than a number.
                LuaDLL.Lua.lua_pushboolean(L, good);
                
                // The argument count must equal the number of values pushed after the function. If
                // it were 1, lua_pcall would treat self as the function to call.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The integer is read directly from the stack without the translator. No type
                // check is made before the conversion.
                int __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same pattern as SystemInt32(object, bool), but the result is read as a double.
        /// </summary>
        public double SystemDouble(object self, bool good)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, good);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // In the Lua C API, lua_tonumber returns 0 when the value is neither a number nor
                // a numeric string. A nil or missing result therefore reads as 0.0 instead of
                // throwing.
                double __gen_ret = LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Calls the Lua function like SystemDouble and then narrows the double it gets back to
        /// float.
        /// </summary>
        public float SystemSingle(object self, bool good)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, good);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The narrowing cast loses precision. For example, a Lua 0.1 becomes the nearest
                // float, about 0.100000001, and magnitudes beyond float range become infinity.
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and casts the single result to Alliance.
        /// </summary>
        public Alliance Alliance(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Alliance __gen_ret = (Alliance)translator.GetObject(L, errFunc + 1, typeof(Alliance));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and converts the result to List&lt;ClanMember&gt; through
        /// GetObject.
        /// </summary>
        public List<ClanMember> SystemCollectionsGenericList_1ClanMember(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<ClanMember> __gen_ret = (List<ClanMember>)translator.GetObject(L, errFunc + 1, typeof(List<ClanMember>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This overload adds an int. A C# call passing an int binds here rather than to the
        /// (object, object) overload, because an identity conversion beats boxing.
        /// </summary>
        public WorldWarDotData WorldWarDotData(object self, int playerID)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The int is pushed as a Lua integer, not a float number, so the Lua side receives
                // an exact integral value.
                LuaDLL.Lua.xlua_pushinteger(L, playerID);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarDotData __gen_ret = (WorldWarDotData)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotData));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and converts the result to List&lt;WorldWarDotData&gt;.
        /// </summary>
        public List<WorldWarDotData> SystemCollectionsGenericList_1WorldWarDotData(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<WorldWarDotData> __gen_ret = (List<WorldWarDotData>)translator.GetObject(L, errFunc + 1, typeof(List<WorldWarDotData>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and casts the single result to WorldWarPlanMgr.
        /// </summary>
        public WorldWarPlanMgr WorldWarPlanMgr(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarPlanMgr __gen_ret = (WorldWarPlanMgr)translator.GetObject(L, errFunc + 1, typeof(WorldWarPlanMgr));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The two out parameters come from two Lua return values. They are assigned only after a
        /// successful call; on an error, the exception leaves before either is set.
        /// </summary>
        public void SystemVoid(object self, bool goodGuyCheck, out string playerName, out AttackHistoryData ahd)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, goodGuyCheck);
                
                // Asking for 2 results makes lua_pcall adjust to exactly two. Extra return values
                // are dropped and missing ones become nil, so errFunc + 1 and errFunc + 2 always
                // exist after success.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
// The first return value becomes playerName through lua_tostring.
playerName = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
// The second return value goes through the translator and is cast to AttackHistoryData.
ahd = (AttackHistoryData)translator.GetObject(L, errFunc + 2, typeof(AttackHistoryData));
                // This one settop removes the handler and both results. With an empty starting
                // stack, the handler sits at 1, the results at 2 and 3, and settop(0) clears all
                // three.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Shares its name with the BXmlNode overload above, but pushes self with PushAny instead
        /// of the typed node push. Overload resolution picks this one when the static argument type
        /// is not BXmlNode.
        /// </summary>
        public WorldWarConfig WorldWarConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarConfig __gen_ret = (WorldWarConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The second argument is also pushed with PushAny, so whatever runtime type territoryName
        /// has decides how the Lua function receives it.
        /// </summary>
        public WorldWarDotData WorldWarDotData(object self, object territoryName)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, territoryName);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarDotData __gen_ret = (WorldWarDotData)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotData));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Unlike the other methods here, this one never fetches the translator, because both
        /// arguments and the result are primitive values pushed and read directly.
        /// </summary>
        public int SystemInt32(int amount, float townhallDeltaCoefficient)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.xlua_pushinteger(L, amount);
                // The float is widened to double for lua_pushnumber. Widening is exact, so 1.5f
                // arrives as 1.5, though a float like 0.1f shows its float rounding as about
                // 0.100000001.
                LuaDLL.Lua.lua_pushnumber(L, townhallDeltaCoefficient);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The integer result is read straight from errFunc + 1, like the other
                // int-returning methods.
                int __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The result is read with translator.Get and an out variable rather than GetObject and a
        /// cast. It is written straight into __gen_ret.
        /// </summary>
        public WorldWarMap WorldWarMap(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                WorldWarMap __gen_ret;
                // The read happens before settop, so the value is still on the stack at errFunc +
                // 1.
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same conversion as the single-argument WorldWarMap, with participants added as a Lua
        /// integer after self.
        /// </summary>
        public WorldWarMap WorldWarMap(object self, int participants)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, participants);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                WorldWarMap __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// memberID follows self as a Lua integer. The result is converted by GetObject and cast to
        /// PlayerID.
        /// </summary>
        public PlayerID PlayerID(object self, int memberID)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, memberID);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                PlayerID __gen_ret = (PlayerID)translator.GetObject(L, errFunc + 1, typeof(PlayerID));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Like WorldWarMap, this reads its result through the typed translator.Get overload into
        /// __gen_ret.
        /// </summary>
        public WorldWarState WorldWarState(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                WorldWarState __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and converts the result to List&lt;AttackHistoryData&gt;.
        /// </summary>
        public List<AttackHistoryData> SystemCollectionsGenericList_1AttackHistoryData(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<AttackHistoryData> __gen_ret = (List<AttackHistoryData>)translator.GetObject(L, errFunc + 1, typeof(List<AttackHistoryData>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Makes one call with self and converts the result to List&lt;int&gt; through the
        /// translator. The integers are not read one by one from the stack.
        /// </summary>
        public List<int> SystemCollectionsGenericList_1SystemInt32(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<int> __gen_ret = (List<int>)translator.GetObject(L, errFunc + 1, typeof(List<int>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes the node through the typed Push overload, as the other BXmlNode methods do, and
        /// casts the result to WorldWarPlanConfig.
        /// </summary>
        public WorldWarPlanConfig WorldWarPlanConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarPlanConfig __gen_ret = (WorldWarPlanConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarPlanConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The BXmlNodeIterator is pushed as one value through the typed Push. The Lua function
        /// receives the iterator object itself, not its nodes one by one.
        /// </summary>
        public List<WorldWarPlanConfig> SystemCollectionsGenericList_1WorldWarPlanConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<WorldWarPlanConfig> __gen_ret = (List<WorldWarPlanConfig>)translator.GetObject(L, errFunc + 1, typeof(List<WorldWarPlanConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// id is pushed through the typed Push overload for TagEnum. The Lua function receives
        /// whatever form the translator gives that type, not an xlua_pushinteger value.
        /// </summary>
        public WorldWarPlanConfig WorldWarPlanConfig(object self, TagEnum id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, id);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarPlanConfig __gen_ret = (WorldWarPlanConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarPlanConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This overload takes object self and pushes it with PushAny. Overload resolution picks it
        /// when the argument is not statically a BXmlNodeIterator.
        /// </summary>
        public List<WorldWarPlanConfig> SystemCollectionsGenericList_1WorldWarPlanConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                List<WorldWarPlanConfig> __gen_ret = (List<WorldWarPlanConfig>)translator.GetObject(L, errFunc + 1, typeof(List<WorldWarPlanConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same argument handling as WorldWarPlanConfig(object, TagEnum). Only the result type
        /// differs.
        /// </summary>
        public WorldWarPlanTierConfig WorldWarPlanTierConfig(object self, TagEnum id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, id);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarPlanTierConfig __gen_ret = (WorldWarPlanTierConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarPlanTierConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The BXmlNode overload of WorldWarPlanTierConfig pushes the node with the typed Push
        /// overload.
        /// </summary>
        public WorldWarPlanTierConfig WorldWarPlanTierConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarPlanTierConfig __gen_ret = (WorldWarPlanTierConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarPlanTierConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Neither overload here returns anything. This one passes four arguments and asks for zero
        /// results, so any Lua return values are discarded by lua_pcall.
        /// </summary>
        public void SystemVoid(object self, object dot, int numberInList, bool enableZoom)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, dot);
                LuaDLL.Lua.xlua_pushinteger(L, numberInList);
                LuaDLL.Lua.lua_pushboolean(L, enableZoom);
                
                // The four arguments reach the Lua function in push order: self, dot,
                // numberInList, enableZoom. Reordering the pushes would swap the Lua parameters
                // without any error.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // With no results kept, this settop removes only the handler and returns the stack
                // to its starting height.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// The result is cast to UnityEngine.GameObject. The explicit cast throws only if a
        /// non-null object of another type comes back.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(object self, int id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, id);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Converts a BXmlNode to WorldWarStatColumnConfig by the same single-argument,
        /// single-result pattern.
        /// </summary>
        public WorldWarStatColumnConfig WorldWarStatColumnConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarStatColumnConfig __gen_ret = (WorldWarStatColumnConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarStatColumnConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Converts a BXmlNode to WorldWarStatConfig the same way.
        /// </summary>
        public WorldWarStatConfig WorldWarStatConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarStatConfig __gen_ret = (WorldWarStatConfig)translator.GetObject(L, errFunc + 1, typeof(WorldWarStatConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This is the first of three WorldWarDotController overloads that differ only in their
        /// second argument: object here, int next, and none last. All three call the same Lua
        /// function.
        /// </summary>
        public WorldWarDotController WorldWarDotController(object self, object recommendedTargets)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // recommendedTargets goes through PushAny, so a collection or any other object is
                // passed according to its runtime type.
                translator.PushAny(L, recommendedTargets);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarDotController __gen_ret = (WorldWarDotController)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// An int argument picks this overload over the object one. The value is pushed as a Lua
        /// integer, not boxed.
        /// </summary>
        public WorldWarDotController WorldWarDotController(object self, int playerID)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, playerID);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarDotController __gen_ret = (WorldWarDotController)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// With self alone, the Lua function receives one argument, so any second parameter it
        /// declares reads as nil.
        /// </summary>
        public WorldWarDotController WorldWarDotController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WorldWarDotController __gen_ret = (WorldWarDotController)translator.GetObject(L, errFunc + 1, typeof(WorldWarDotController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes five arguments and returns no results. The three ints follow self and inData in
        /// the order startIndex, listSize, bufferSize.
        /// </summary>
        public void SystemVoid(object self, object inData, int startIndex, int listSize, int bufferSize)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, inData);
                LuaDLL.Lua.xlua_pushinteger(L, startIndex);
                LuaDLL.Lua.xlua_pushinteger(L, listSize);
                LuaDLL.Lua.xlua_pushinteger(L, bufferSize);
                
                // The argument count of 5 matches the five pushes above. The result count of 0
                // makes lua_pcall drop whatever the Lua function returns.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// The two int out parameters are filled from the first and second Lua return values.
        /// </summary>
        public void SystemVoid(object self, out int listSize, out int listPosition)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // With two results requested, a Lua function that returns one value leaves nil at
                // errFunc + 2, and the read below converts that nil.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
// listSize comes from errFunc + 1 and listPosition from errFunc + 2. Swapping the return order in
// Lua swaps the two outs.
listSize = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
listPosition = LuaDLL.Lua.xlua_tointeger(L, errFunc + 2);
                // This settop pops the handler and both integer results before the lock is
                // released.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
    }
}
