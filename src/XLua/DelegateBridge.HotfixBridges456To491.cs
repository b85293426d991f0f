/*
 * Each method calls the Lua function held by luaReference with its C# arguments and returns the
 * result as the declared C# type. Every method runs the same sequence while holding
 * luaEnv.luaEnvLock. It pushes the error handler, then the function, then the arguments in
 * declared order, and calls lua_pcall. A nonzero status throws through ThrowExceptionFromError;
 * otherwise the result is read from the slot just above the handler and the stack top is reset to
 * its height before the handler was pushed. Every later offset depends on the index returned by
 * load_error_func, so the order of these steps must not change. The overloads differ only in
 * argument count, in which push call each argument uses, and in how the return slot is read.
 */
using System;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Takes self as the only Lua argument and turns the single Lua result into a
        /// Dictionary&lt;TagEnum, FuzzedInt&gt; through GetObject and a cast. The stack trace
        /// worked through below holds for every method in the class.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, FuzzedInt> SystemCollectionsGenericDictionary_2TagEnumFuzzedInt(System.Object self)
        {
            // The lock makes the whole push, call and pop sequence on the shared state L one unit.
            // Another caller holding the same lock cannot push values between these steps and
            // shift the indexes computed from errFunc.
            lock (luaEnv.luaEnvLock)
            {
                // L is read once inside the lock, and all pushes, the call and the final settop go
                // to this same state.
                System.IntPtr L = luaEnv.L;
                // load_error_func pushes the error handler and returns its index, so errFunc - 1
                // is the stack top before this call. Example: with an empty stack the handler
                // lands at 1 and errFunc is 1. The function then sits at 2 and self at 3.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                // The function must sit directly above the handler and below the arguments,
                // because lua_pcall calls the value found nargs slots below the top.
                LuaAPI.lua_getref(L, luaReference);
                // self has static type object, so PushAny picks the marshalling from its runtime
                // type.
                translator_.PushAny(L, self);
                // One argument and one result. Lua pops the function and self and leaves exactly
                // one value in the function's old slot. It pads with nil if the Lua code returns
                // nothing and drops any extra values.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                // A nonzero status means the call raised an error. ThrowExceptionFromError
                // receives the pre-call top as the height to restore, and the lock is released as
                // the exception unwinds out of the lock block.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result sits at errFunc + 1, the slot the function held; in the example that
                // is index 2.
                System.Collections.Generic.Dictionary<TagEnum, FuzzedInt> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum, FuzzedInt>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, FuzzedInt>));
                // Going back to errFunc - 1 removes the result and the handler together. Without
                // this, every call would leave two values behind and the stack would keep growing.
                // In the example this is settop(0), which empties the stack again.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same one-argument shape as the dictionary method; only the target type given to
        /// GetObject and the cast differ.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TagEnum> SystemCollectionsGenericIEnumerable_1TagEnum(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // self is the only value pushed after the function, which matches the nargs of 1
                // given to lua_pcall.
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The explicit cast throws InvalidCastException if the converted object does not
                // implement IEnumerable<TagEnum>.
                System.Collections.Generic.IEnumerable<TagEnum> __gen_ret = (System.Collections.Generic.IEnumerable<TagEnum>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.IEnumerable<TagEnum>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and returns the Lua result as IEnumerable&lt;TroopModel&gt;.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TroopModel> SystemCollectionsGenericIEnumerable_1TroopModel(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // A null from GetObject passes the reference cast unchanged, so callers may
                // receive null here.
                System.Collections.Generic.IEnumerable<TroopModel> __gen_ret = (System.Collections.Generic.IEnumerable<TroopModel>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.IEnumerable<TroopModel>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The four values are pushed in declared order, and the Lua function receives them as its
        /// parameters in that order: self, troopsToGrant, troopLevel, isCombatTest.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object troopsToGrant, System.Object troopLevel, bool isCombatTest)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, troopsToGrant);
                translator_.PushAny(L, troopLevel);
                // The flag is pushed directly as a Lua boolean.
                LuaAPI.lua_pushboolean(L, isCombatTest);
                // nresults is 0, so Lua discards anything the function returns and nothing is left
                // above the handler after the call.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Still needed when there are no results: the handler stays at errFunc and would
                // otherwise remain on the stack.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Returns the Lua truthiness of the result. nil and false give false; any other value,
        /// including 0 and an empty string, gives true.
        /// </summary>
        public bool SystemBoolean(System.Object self, System.Object troopBucket, TagEnum capStat)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, troopBucket);
                // capStat has static type TagEnum, so it goes through the typed Push overload
                // rather than PushAny.
                translator_.Push(L, capStat);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_toboolean never raises. If the function returns nothing, the nil padded in
                // by lua_pcall yields false.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes only self. It shares its name with the next method, and the two are told apart
        /// only by the extra TagEnum parameter.
        /// </summary>
        public TroopModel TroopModel(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // Pushes self as the single argument; the count of 1 passed to lua_pcall depends
                // on this being the only push.
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopModel __gen_ret = (TroopModel)translator_.GetObject(L, errFunc + 1, typeof(TroopModel));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Adds merc after self, so the Lua function receives it as its second parameter.
        /// </summary>
        public TroopModel TroopModel(System.Object self, TagEnum merc)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.Push(L, merc);
                // 2 matches the two values pushed after the function. If a push is added or
                // removed, this count must change with it, or lua_pcall would treat an argument as
                // the function to call.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopModel __gen_ret = (TroopModel)translator_.GetObject(L, errFunc + 1, typeof(TroopModel));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Eight arguments in declared order. The ints go through xlua_pushinteger, the enums
        /// through typed Push, and the object parameters through PushAny.
        /// </summary>
        public void SystemVoid(System.Object self, TagEnum type, int level, TagEnum nation, int numTroops, int stage, System.Object eqs, int numOffset)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                // type and nation both go through the TagEnum Push overload, interleaved with the
                // integer pushes to keep the declared parameter order.
                translator_.Push(L, type);
                LuaAPI.xlua_pushinteger(L, level);
                translator_.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, numTroops);
                LuaAPI.xlua_pushinteger(L, stage);
                translator_.PushAny(L, eqs);
                LuaAPI.xlua_pushinteger(L, numOffset);
                // Eight arguments and no results. Example: from an empty stack the handler is at
                // 1, the function at 2 and the arguments at 3 through 10. After the call only the
                // handler remains, and settop(0) removes it.
                int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// position is pushed with PushUnityEngineVector3, the struct-specific push, between model
        /// and the isDonated flag.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object model, UnityEngine.Vector3 position, bool isDonated, TagEnum summoningEntity)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, model);
                translator_.PushUnityEngineVector3(L, position);
                LuaAPI.lua_pushboolean(L, isDonated);
                translator_.Push(L, summoningEntity);
                // Five values follow the function, so nargs is 5; no result is kept.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Takes two objects and reads the result as a Vector2. It uses the typed Get overload with
        /// an out variable instead of GetObject with a cast.
        /// </summary>
        public UnityEngine.Vector2 UnityEngineVector2(System.Object source, System.Object target)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, source);
                translator_.PushAny(L, target);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // __gen_ret can be declared unassigned because Get must assign it as an out
                // parameter before returning.
                UnityEngine.Vector2 __gen_ret;
                translator_.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Extends the two-object overload with fromPosition as a third Lua argument.
        /// </summary>
        public UnityEngine.Vector2 UnityEngineVector2(System.Object source, System.Object target, UnityEngine.Vector3 fromPosition)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, source);
                translator_.PushAny(L, target);
                // fromPosition uses the same struct push as the other Vector3 arguments in this
                // class.
                translator_.PushUnityEngineVector3(L, fromPosition);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector2 __gen_ret;
                translator_.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Adds range after fromPosition. The three methods with this name differ only in their
        /// parameter lists.
        /// </summary>
        public UnityEngine.Vector2 UnityEngineVector2(System.Object source, System.Object target, UnityEngine.Vector3 fromPosition, float range)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, source);
                translator_.PushAny(L, target);
                translator_.PushUnityEngineVector3(L, fromPosition);
                // lua_pushnumber takes a double, so the float is widened without loss; for
                // example, 2.5f arrives in Lua as 2.5.
                LuaAPI.lua_pushnumber(L, range);
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector2 __gen_ret;
                translator_.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes no self. The BXmlNode is the only argument and goes through the typed Push
        /// overload.
        /// </summary>
        public TroopStageConfig TroopStageConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // The node is pushed with Push, not PushAny, because its parameter type is fixed
                // at BXmlNode.
                translator_.Push(L, node);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopStageConfig __gen_ret = (TroopStageConfig)translator_.GetObject(L, errFunc + 1, typeof(TroopStageConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The BXmlNodeIterator is the only argument, and the Lua result is converted to
        /// List&lt;TroopStageConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<TroopStageConfig> SystemCollectionsGenericList_1TroopStageConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // nodes is pushed through the Push overload that matches its static type.
                translator_.Push(L, nodes);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<TroopStageConfig> __gen_ret = (System.Collections.Generic.List<TroopStageConfig>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TroopStageConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and converts the single result to WaypointHelper.
        /// </summary>
        public WaypointHelper WaypointHelper(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                WaypointHelper __gen_ret = (WaypointHelper)translator_.GetObject(L, errFunc + 1, typeof(WaypointHelper));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }

        /// <summary>
        /// Passes self and converts the single result to TroopAI with the same GetObject-and-cast
        /// step as the other object-returning methods.
        /// </summary>
        public TroopAI TroopAI(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopAI __gen_ret = (TroopAI)translator_.GetObject(L, errFunc + 1, typeof(TroopAI));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// waypoints is passed by ref. The current list goes to Lua as the third argument, and the
        /// Lua function's return value is written back into the caller's variable.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object target, ref System.Collections.Generic.List<UnityEngine.Vector3> waypoints)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, target);
                translator_.Push(L, waypoints);
                // Unlike the other void methods, nresults is 1, because the single Lua return
                // value carries the new value for the ref parameter.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // This assignment replaces the caller's reference with whatever object the Lua
                // result converts to. If Lua returns the same list it received, the caller keeps
                // that list.
                waypoints = (System.Collections.Generic.List<UnityEngine.Vector3>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<UnityEngine.Vector3>));
                // The write-back comes before settop because the value can only be read while it
                // still sits at errFunc + 1.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Pushes two Vector3 positions with the struct push, then the callback object and the
        /// forceTarget flag. No result is kept.
        /// </summary>
        public void SystemVoid(System.Object self, UnityEngine.Vector3 fromPosition, UnityEngine.Vector3 toPosition, System.Object OnComplete, bool forceTarget)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushUnityEngineVector3(L, fromPosition);
                translator_.PushUnityEngineVector3(L, toPosition);
                // OnComplete is typed as object and pushed with PushAny, so its runtime type
                // decides what Lua receives.
                translator_.PushAny(L, OnComplete);
                LuaAPI.lua_pushboolean(L, forceTarget);
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Returns the Lua result as an int, read with xlua_tointeger from the slot above the
        /// handler.
        /// </summary>
        public int SystemInt32(System.Object self, System.Object node, TagEnum type)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // self, node and type go to Lua in this order; the enum is the only one pushed
                // through typed Push.
                translator_.PushAny(L, self);
                translator_.PushAny(L, node);
                translator_.Push(L, type);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Four object arguments. The result follows Lua truthiness, so returning nil or nothing
        /// gives false.
        /// </summary>
        public bool SystemBoolean(System.Object self, System.Object searcher, System.Object obj, System.Object misc)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, searcher);
                translator_.PushAny(L, obj);
                translator_.PushAny(L, misc);
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes no arguments. Only the function is pushed, so nargs is 0 and the result lands at
        /// errFunc + 1, directly above the handler.
        /// </summary>
        public TargetSelectorSearchResult TargetSelectorSearchResult()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // Example: from an empty stack the handler is at 1 and the function at 2; after
                // the call the result replaces the function at 2.
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TargetSelectorSearchResult __gen_ret = (TargetSelectorSearchResult)translator_.GetObject(L, errFunc + 1, typeof(TargetSelectorSearchResult));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A single target argument and no self, so Lua receives target as its first parameter.
        /// </summary>
        public TargetSelectorSearchResult TargetSelectorSearchResult(System.Object target)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, target);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TargetSelectorSearchResult __gen_ret = (TargetSelectorSearchResult)translator_.GetObject(L, errFunc + 1, typeof(TargetSelectorSearchResult));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// target, path and gates are pushed in that order, which is the parameter order the Lua
        /// function sees.
        /// </summary>
        public TargetSelectorSearchResult TargetSelectorSearchResult(System.Object target, System.Object path, System.Object gates)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, target);
                translator_.PushAny(L, path);
                translator_.PushAny(L, gates);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TargetSelectorSearchResult __gen_ret = (TargetSelectorSearchResult)translator_.GetObject(L, errFunc + 1, typeof(TargetSelectorSearchResult));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Adds originalNonWallTarget ahead of the other three. Each later argument therefore moves
        /// one place down in Lua compared with the three-argument overload.
        /// </summary>
        public TargetSelectorSearchResult TargetSelectorSearchResult(System.Object originalNonWallTarget, System.Object target, System.Object path, System.Object gates)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, originalNonWallTarget);
                translator_.PushAny(L, target);
                translator_.PushAny(L, path);
                translator_.PushAny(L, gates);
                // Four pushes after the function, hence nargs 4 and one result.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TargetSelectorSearchResult __gen_ret = (TargetSelectorSearchResult)translator_.GetObject(L, errFunc + 1, typeof(TargetSelectorSearchResult));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Reads the result back as AudioClipAction through the typed out Get rather than a cast.
        /// </summary>
        public AudioClipAction AudioClipAction(System.Object action)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, action);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AudioClipAction __gen_ret;
                translator_.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes the XML node as the only argument and converts the result to AudioClipConfig.
        /// </summary>
        public AudioClipConfig AudioClipConfig(BXmlNode xml)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, xml);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AudioClipConfig __gen_ret = (AudioClipConfig)translator_.GetObject(L, errFunc + 1, typeof(AudioClipConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes tag, level and action in that order, as enum, integer and typed value; the result
        /// is converted to AudioClipModel.
        /// </summary>
        public AudioClipModel AudioClipModel(TagEnum tag, int level, AudioClipAction action)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, level);
                // action goes through the Push overload for AudioClipAction, matching the typed
                // Get used when that type is returned.
                translator_.Push(L, action);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AudioClipModel __gen_ret = (AudioClipModel)translator_.GetObject(L, errFunc + 1, typeof(AudioClipModel));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes the same arguments as the AudioClipModel method, but reads the result as an int
        /// with xlua_tointeger.
        /// </summary>
        public int SystemInt32(TagEnum tag, int level, AudioClipAction action)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, level);
                translator_.Push(L, action);
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and value and expects no result.
        /// </summary>
        public void SystemVoid(System.Object self, AudioClipAction value)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.Push(L, value);
                // nresults is 0, so anything the Lua function returns is discarded.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Converts the single result to UnityEngine.AudioClip through GetObject and a cast.
        /// </summary>
        public UnityEngine.AudioClip UnityEngineAudioClip(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.AudioClip __gen_ret = (UnityEngine.AudioClip)translator_.GetObject(L, errFunc + 1, typeof(UnityEngine.AudioClip));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Converts the result to int[] by passing typeof(int[]) to GetObject and casting.
        /// </summary>
        public int[] SystemInt32_1_(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int[] __gen_ret = (int[])translator_.GetObject(L, errFunc + 1, typeof(int[]));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes the XML node as the only argument and converts the result to AudioConfig.
        /// </summary>
        public AudioConfig AudioConfig(BXmlNode xml)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, xml);
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AudioConfig __gen_ret = (AudioConfig)translator_.GetObject(L, errFunc + 1, typeof(AudioConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// time goes first as a Lua number, then the callback. The result is converted to a
        /// non-generic IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(float time, System.Object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // The float time is widened to a double by lua_pushnumber before Lua sees it.
                LuaAPI.lua_pushnumber(L, time);
                translator_.PushAny(L, OnComplete);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes entityController and then action; the bool result follows Lua truthiness.
        /// </summary>
        public bool SystemBoolean(System.Object entityController, AudioClipAction action)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, entityController);
                translator_.Push(L, action);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Both arguments use typed Push. The result is true for any Lua value other than nil or
        /// false.
        /// </summary>
        public bool SystemBoolean(TagEnum tag, AudioClipAction action)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, tag);
                translator_.Push(L, action);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// tag goes through typed Push and OnComplete through PushAny. The same truthiness rule
        /// produces the bool.
        /// </summary>
        public bool SystemBoolean(TagEnum tag, System.Object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, tag);
                translator_.PushAny(L, OnComplete);
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // As in every bool method here, the value is read before settop discards it along
                // with the handler.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
