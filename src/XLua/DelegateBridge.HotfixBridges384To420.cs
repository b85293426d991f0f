/*
 * Each method forwards one call from C# to a single Lua function, the one stored in the registry
 * under luaReference, and hands the Lua result back as a C# value. Every method follows the same
 * sequence while holding luaEnv.luaEnvLock: push the error handler, push the function, push each
 * argument in parameter order, run lua_pcall, raise a C# exception if the call failed, convert the
 * value at errFunc + 1, then cut the stack back to errFunc - 1. The methods share only the Lua
 * state, the translator and the two registry references inherited from the class. None of them
 * keeps state between calls, so they can be called in any order. Overloads differ only in the
 * parameter list pushed to Lua and in how the single result (or none) is read back.
 */
using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        /// <summary>
        /// Calls the referenced Lua function with six arguments and converts its single result to
        /// FloodSearchRequest. This method shows the stack protocol in full that every other method
        /// in the class repeats.
        /// </summary>
        public FloodSearchRequest FloodSearchRequest(object owner, int startWorldX, int startWorldY, int targetWorldX, int targetWorldY, object OnSearchNodeFound)
        {
            // The lock serialises all access to the one Lua state L. Interleaved pushes from two
            // threads would corrupt the argument layout and the stack indexes computed below.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                // load_error_func pushes the error handler and returns its stack index. Everything
                // else is addressed relative to it. If the stack held 2 slots before the call, the
                // handler lands at 3 and errFunc is 3.
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                // Pushes the Lua function from the registry. It must sit directly above the
                // handler and below its arguments, because lua_pcall finds the function just under
                // the nargs values on top.
                LuaAPI.lua_getref(L, luaReference);
                // Arguments are pushed left to right and become the Lua function's parameters in
                // that order. Reordering these lines silently swaps parameters on the Lua side.
                // owner and the callback go through PushAny because their static type is object.
                translator.PushAny(L, owner);
                // The four world coordinates are plain ints pushed as Lua integers.
                LuaAPI.xlua_pushinteger(L, startWorldX);
                LuaAPI.xlua_pushinteger(L, startWorldY);
                LuaAPI.xlua_pushinteger(L, targetWorldX);
                LuaAPI.xlua_pushinteger(L, targetWorldY);
                translator.PushAny(L, OnSearchNodeFound);
                
                // The argument count 6 must equal the number of pushes above. The result count 1
                // makes Lua pad with nil or drop extras so exactly one value comes back.
                // Continuing the example: the function at 4 plus six arguments at 5 to 10 are
                // consumed, and the one result is left at 4, which is errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 6, 1, errFunc);
                // Any nonzero status means the Lua code raised an error. The handler's output is
                // then on the stack instead of a result, so the result must not be read.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // GetObject converts the Lua value back to a CLR object, and the cast then demands
                // a FloodSearchRequest. A value of another CLR type makes the cast throw.
                FloodSearchRequest __gen_ret = (FloodSearchRequest)translator.GetObject(L, errFunc + 1, typeof(FloodSearchRequest));
                    
                // Restoring the top to errFunc - 1 removes both the handler and the result. The
                // stack is left exactly as the caller had it, which matters because L is shared by
                // every bridge.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Calls the referenced Lua function with no arguments (pcall nargs 0) and casts its one
        /// result to BinaryTreePriorityQueue. The function reference is the only value pushed after
        /// the handler.
        /// </summary>
        public BinaryTreePriorityQueue BinaryTreePriorityQueue()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                
                // With no arguments, the stack above the handler holds only the function, so the
                // result again replaces it at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                BinaryTreePriorityQueue __gen_ret = (BinaryTreePriorityQueue)translator.GetObject(L, errFunc + 1, typeof(BinaryTreePriorityQueue));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self as the only argument and casts the returned Lua value to IWeightedObject.
        /// The stack layout is handler, function, self.
        /// </summary>
        public IWeightedObject IWeightedObject(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The cast targets an interface, so any returned CLR object that implements
                // IWeightedObject is accepted.
                IWeightedObject __gen_ret = (IWeightedObject)translator.GetObject(L, errFunc + 1, typeof(IWeightedObject));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Zero-argument call whose single result is cast to SimpleListPriorityQueue. The sequence
        /// is the same as the BinaryTreePriorityQueue bridge except for the target type.
        /// </summary>
        public SimpleListPriorityQueue SimpleListPriorityQueue()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SimpleListPriorityQueue __gen_ret = (SimpleListPriorityQueue)translator.GetObject(L, errFunc + 1, typeof(SimpleListPriorityQueue));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes weightedObj through PushAny and casts the Lua result to SkipListNode. The
        /// argument count of 1 matches the one push.
        /// </summary>
        public SkipListNode SkipListNode(object weightedObj)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, weightedObj);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SkipListNode __gen_ret = (SkipListNode)translator.GetObject(L, errFunc + 1, typeof(SkipListNode));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Zero-argument call returning a SkipListPriorityQueue. The only difference from the other
        /// parameterless bridges is the type passed to GetObject and the cast.
        /// </summary>
        public SkipListPriorityQueue SkipListPriorityQueue()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SkipListPriorityQueue __gen_ret = (SkipListPriorityQueue)translator.GetObject(L, errFunc + 1, typeof(SkipListPriorityQueue));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes the int weight as a Lua integer and expects a TestWeightedNode back.
        /// </summary>
        public TestWeightedNode TestWeightedNode(int weight)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, weight);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TestWeightedNode __gen_ret = (TestWeightedNode)translator.GetObject(L, errFunc + 1, typeof(TestWeightedNode));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Five arguments go to Lua in declared order: self, nation, level, action and direction.
        /// The three TagEnum values use translator.Push rather than PushAny because their static
        /// type is known, and level is pushed as an integer.
        /// </summary>
        public SpriteConfig SpriteConfig(object self, TagEnum nation, int level, TagEnum action, TagEnum direction)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                translator.Push(L, action);
                translator.Push(L, direction);
                
                // The count 5 covers self plus the four typed parameters. If a parameter is added
                // or removed above, this number must change with it.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpriteConfig __gen_ret = (SpriteConfig)translator.GetObject(L, errFunc + 1, typeof(SpriteConfig));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Sends self and a float to Lua and returns the result as an int via xlua_tointeger, with
        /// no object conversion step.
        /// </summary>
        public int SystemInt32(object self, float percentage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // lua_pushnumber takes a double, so the float is widened without loss before Lua
                // sees it.
                LuaAPI.lua_pushnumber(L, percentage);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Parameterless bridge whose one result is cast to TollMgr.
        /// </summary>
        public TollMgr TollMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TollMgr __gen_ret = (TollMgr)translator.GetObject(L, errFunc + 1, typeof(TollMgr));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes self, obj and the bool ignoreStealth, then casts the one result to
        /// EntityController. The bool becomes a native Lua boolean instead of going through the
        /// translator.
        /// </summary>
        public EntityController EntityController(object self, object obj, bool ignoreStealth)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, obj);
                LuaAPI.lua_pushboolean(L, ignoreStealth);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes a single TagEnum and returns an AoeManager.PossibleTargets. The result is read
        /// with translator.Get into an out variable instead of GetObject plus a cast.
        /// </summary>
        public AoeManager.PossibleTargets AoeManagerPossibleTargets(TagEnum targetType)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, targetType);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The declaration and the Get call share one line. Get fills __gen_ret straight
                // from the Lua value at errFunc + 1.
                AoeManager.PossibleTargets __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Sends self, a PossibleTargets value and aoeReceiver and returns a bool. lua_toboolean
        /// follows Lua truthiness: nil and false give false, and every other value, including 0,
        /// gives true.
        /// </summary>
        public bool SystemBoolean(object self, AoeManager.PossibleTargets targets, object aoeReceiver)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // targets has a concrete value type, so it goes through the typed Push. The two
                // object parameters around it use PushAny.
                translator.Push(L, targets);
                translator.PushAny(L, aoeReceiver);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void bridge with five arguments: self, sourceObj, targetTags and the two range floats,
        /// each widened to a Lua number. Nothing is read back.
        /// </summary>
        public void SystemVoid(object self, object sourceObj, AoeManager.PossibleTargets targetTags, float min_range, float max_range)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, sourceObj);
                translator.Push(L, targetTags);
                LuaAPI.lua_pushnumber(L, min_range);
                LuaAPI.lua_pushnumber(L, max_range);
                
                // A result count of 0 makes Lua discard whatever the function returns. After a
                // successful call only the handler is left above errFunc - 1.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                    
                // settop is still required on the void path. Without it the error handler would
                // stay on the shared stack after every call.
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Zero-argument call returning a string. No translator is fetched because neither pushing
        /// nor reading needs it.
        /// </summary>
        public string SystemString()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tostring reads the result at errFunc + 1 directly from the Lua stack.
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void bridge passing seven arguments in this exact order: self, attackingUnit,
        /// attackingUnitId, defendingUnit, defendingUnityId, appliedDamage and actualDamage. The
        /// object and integer arguments alternate, so the order of pushes is easy to break when
        /// editing.
        /// </summary>
        public void SystemVoid(object self, object attackingUnit, int attackingUnitId, object defendingUnit, int defendingUnityId, float appliedDamage, float actualDamage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, attackingUnit);
                LuaAPI.xlua_pushinteger(L, attackingUnitId);
                translator.PushAny(L, defendingUnit);
                LuaAPI.xlua_pushinteger(L, defendingUnityId);
                LuaAPI.lua_pushnumber(L, appliedDamage);
                LuaAPI.lua_pushnumber(L, actualDamage);
                
                // The argument count 7 matches the seven pushes. A result count of 0 means no
                // return value is kept.
                int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Void bridge passing self, a float and a Vector3.
        /// </summary>
        public void SystemVoid(object self, float appliedDamage, UnityEngine.Vector3 attackLocation)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushnumber(L, appliedDamage);
                // PushUnityEngineVector3 is a dedicated push for the Vector3 struct and is used in
                // place of PushAny.
                translator.PushUnityEngineVector3(L, attackLocation);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Sends self, a TagEnum spell and target, then returns lua_toboolean of the result. Only
        /// nil or false from Lua yields false.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum spell, object target)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, spell);
                translator.PushAny(L, target);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Sends self and troop and returns a Vector3. The struct is filled through translator.Get
        /// instead of a cast from object.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(object self, object troop)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, troop);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Get writes the converted Vector3 into the out variable declared on the same
                // line.
                UnityEngine.Vector3 __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void bridge passing self and a TroopCampHelper.MethodToFormation value through the typed
        /// Push. Lua is asked for no results.
        /// </summary>
        public void SystemVoid(object self, TroopCampHelper.MethodToFormation method)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, method);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Pushes one TagEnum and casts the Lua result to TroopConfig. This overload differs from
        /// the BXmlNode one further down only in the argument it pushes.
        /// </summary>
        public TroopConfig TroopConfig(TagEnum troopType)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopConfig __gen_ret = (TroopConfig)translator.GetObject(L, errFunc + 1, typeof(TroopConfig));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType, level, stage and eqs in that order and returns a float. eqs is the
        /// only argument that goes through PushAny.
        /// </summary>
        public float SystemSingle(TagEnum troopType, int level, int stage, object eqs)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                translator.PushAny(L, eqs);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber yields a double, which the cast narrows to float, so precision
                // beyond float range and digits is lost. By the Lua C API, a value that is not a
                // number or numeric string reads as 0.
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same as the four-argument float bridge above, but with a nation TagEnum pushed between
        /// troopType and level, which makes five arguments.
        /// </summary>
        public float SystemSingle(TagEnum troopType, TagEnum nation, int level, int stage, object eqs)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                translator.PushAny(L, eqs);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The double result is narrowed to float, as in the other float-returning bridges.
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType, nation, level and stage and reads the result as an int through
        /// xlua_tointeger.
        /// </summary>
        public int SystemInt32(TagEnum troopType, TagEnum nation, int level, int stage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two-argument int bridge taking troopType and level. The pcall argument count of 2
        /// matches the two pushes.
        /// </summary>
        public int SystemInt32(TagEnum troopType, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a TagEnum read through translator.Get, after pushing troopType and level.
        /// </summary>
        public TagEnum TagEnum(TagEnum troopType, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Get converts the Lua value at errFunc + 1 into the enum through the out
                // parameter.
                TagEnum __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType, nation and level and returns the Lua number narrowed to float.
        /// </summary>
        public float SystemSingle(TagEnum troopType, TagEnum nation, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same four arguments as the int and float bridges that take troopType, nation, level and
        /// stage. The result stays a double, so no narrowing happens here.
        /// </summary>
        public double SystemDouble(TagEnum troopType, TagEnum nation, int level, int stage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber already returns double, so it is stored unchanged.
                double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two-argument double bridge taking troopType and level. The result is read with
        /// lua_tonumber without a cast.
        /// </summary>
        public double SystemDouble(TagEnum troopType, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Three-argument double bridge pushing troopType, nation and level.
        /// </summary>
        public double SystemDouble(TagEnum troopType, TagEnum nation, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes a BXmlNode through the typed Push overload and casts the Lua result to
        /// TroopConfig.
        /// </summary>
        public TroopConfig TroopConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // node has a concrete static type, so Push is used rather than PushAny.
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TroopConfig __gen_ret = (TroopConfig)translator.GetObject(L, errFunc + 1, typeof(TroopConfig));
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType and level and returns the result through lua_tostring.
        /// </summary>
        public string SystemString(TagEnum troopType, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// String-returning bridge whose two arguments are both TagEnum values: troopType, then
        /// nation.
        /// </summary>
        public string SystemString(TagEnum troopType, TagEnum nation)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType, nation and level, then reads the single result with lua_tostring.
        /// After that, settop drops the handler and the result.
        /// </summary>
        public string SystemString(TagEnum troopType, TagEnum nation, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Pushes troopType, level and stage and narrows the Lua number to float. Its argument
        /// count of 3 differs from the four-argument variant that adds eqs.
        /// </summary>
        public float SystemSingle(TagEnum troopType, int level, int stage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Four-argument float bridge pushing troopType, nation, level and stage. The double from
        /// lua_tonumber is narrowed to float before it is returned.
        /// </summary>
        public float SystemSingle(TagEnum troopType, TagEnum nation, int level, int stage)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                translator.Push(L, nation);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, stage);
                
                // The argument count 4 must stay equal to the four pushes above, and the result
                // count 1 guarantees a value exists at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                    
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
    }
}
