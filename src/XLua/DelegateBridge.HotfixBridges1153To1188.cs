/*
 * Forwards C# calls into Lua. Every method here invokes the one Lua function stored under
 * luaReference, passes its C# arguments to it, and converts what Lua returns into the declared C#
 * return type. All methods follow the same sequence: take luaEnv.luaEnvLock, push the error
 * handler loaded from errorFuncRef, push the function, push the arguments in declaration order,
 * run lua_pcall, read results at offsets from the handler's index, then cut the stack back with
 * lua_settop. They differ only in argument count, how each argument is pushed and how many results
 * are read, so overloads sharing a name are told apart by their parameter lists. Most methods pass
 * self as the first Lua argument, while the three parameterless ones call the function with no
 * arguments at all.
 */
using System;
using System.Collections.Generic;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua {
    public partial class DelegateBridge : DelegateBridgeBase {
        /// <summary>
        /// Calls the Lua function with self alone and converts its one result to
        /// HerosWinController. The other one-result methods below repeat this stack protocol with
        /// different arguments and return types.
        /// </summary>
        public HerosWinController HerosWinController(object self) {
            // All work on luaEnv.L happens under luaEnvLock, so two threads never interleave
            // pushes and pops on the shared Lua stack. The lock is released even when an exception
            // leaves the block.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // load_error_func pushes the error handler and returns its absolute stack index,
                // and every later index is counted from it. Example: with an empty stack the
                // handler lands at 1, so errFunc is 1, the function goes to 2 and self to 3. After
                // the call the single result replaces them at 2, which is errFunc + 1.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // Pushes the Lua function this bridge wraps. It must sit directly above the
                // handler so that lua_pcall finds it just below the arguments.
                LuaAPI.lua_getref(L, luaReference);
                // PushAny chooses the Lua representation from the runtime type of self, because
                // the parameter is typed only as object.
                translator.PushAny(L, self);
                
                // One argument, one result. Lua pads a missing return value with nil and drops
                // extra ones, so after a successful call exactly one value sits at errFunc + 1.
                // Passing errFunc as the handler index makes Lua run the handler on error, before
                // the stack unwinds.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                // A nonzero status means the Lua function raised an error. Control then goes to
                // ThrowExceptionFromError with errFunc - 1, the depth the stack had before this
                // method pushed anything.
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // GetObject reads the slot at errFunc + 1 and asks for HerosWinController, and the
                // cast narrows its object result to that type.
                HerosWinController __gen_ret = (HerosWinController)translator.GetObject(L, errFunc + 1, typeof(HerosWinController));
                // Setting the top to errFunc - 1 pops the result and the error handler together,
                // returning the stack to the depth it had on entry. The value has already been
                // converted, so nothing left on the stack is still needed.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same protocol with two arguments, self then getAttack, and the result is read back as a
        /// List of EntityController.
        /// </summary>
        public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(object self, bool getAttack) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // A C# bool maps directly to a Lua boolean, so getAttack is pushed without going
                // through the translator.
                LuaAPI.lua_pushboolean(L, getAttack);
                
                // With two arguments the function sits at errFunc + 1 and the arguments at errFunc
                // + 2 and errFunc + 3. After the call the single result again replaces the
                // function at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self, int levelDelta, float currentValue) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // xlua_pushinteger passes levelDelta as a Lua integer, so a value like -2 stays
                // exact rather than becoming a floating-point number.
                LuaAPI.xlua_pushinteger(L, levelDelta);
                // lua_pushnumber widens the float to a Lua number, which is a double, so 0.1f
                // arrives as 0.100000001490116 rather than 0.1. Lua code that compares it against
                // the literal 0.1 will see them as different.
                LuaAPI.lua_pushnumber(L, currentValue);
                
                // Three arguments and one result, which is read back as an IEnumerator.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Void variant. It asks for zero results, so after a successful call only the handler
        /// remains above the entry depth.
        /// </summary>
        public void SystemVoid(object self, int needAmount, TagEnum resourceKey, object DoAction) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, needAmount);
                // resourceKey has the static type TagEnum and goes through the typed Push
                // overload. DoAction is typed object and therefore goes through PushAny.
                translator.Push(L, resourceKey);
                translator.PushAny(L, DoAction);
                
                // Four arguments and zero results. With nresults set to 0, Lua discards any values
                // the function returns.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Only the error handler is left to pop here.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Works like HerosWinController but converts the result to EntityConfig. The two-argument
        /// EntityConfig overload further down is chosen instead when a TagEnum item is supplied.
        /// </summary>
        public EntityConfig EntityConfig(object self) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityConfig __gen_ret = (EntityConfig)translator.GetObject(L, errFunc + 1, typeof(EntityConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call whose result is read as SimpleKeyPair through GetObject and a cast.
        /// </summary>
        public SimpleKeyPair SimpleKeyPair(object self) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SimpleKeyPair __gen_ret = (SimpleKeyPair)translator.GetObject(L, errFunc + 1, typeof(SimpleKeyPair));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and a TagEnum tag, and reads one HeroMaterialSlot back.
        /// </summary>
        public HeroMaterialSlot HeroMaterialSlot(object self, TagEnum tag) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // tag goes through the typed Push overload because its static type is the enum.
                translator.Push(L, tag);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroMaterialSlot __gen_ret = (HeroMaterialSlot)translator.GetObject(L, errFunc + 1, typeof(HeroMaterialSlot));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Both arguments are typed object, so both go through PushAny. The result is requested as
        /// a Dictionary from TagEnum to int.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, int> SystemCollectionsGenericDictionary_2TagEnumSystemInt32(object self, object lst) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, lst);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum, int> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum, int>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, int>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Overload of EntityConfig that adds a TagEnum item as the second Lua argument. The Lua
        /// function behind luaReference receives two arguments here and one in the overload above.
        /// </summary>
        public EntityConfig EntityConfig(object self, TagEnum item) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // item is pushed with the typed overload, in the second argument position after
                // self.
                translator.Push(L, item);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityConfig __gen_ret = (EntityConfig)translator.GetObject(L, errFunc + 1, typeof(EntityConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One argument and one result, converted to HeroLevelUpWin.
        /// </summary>
        public HeroLevelUpWin HeroLevelUpWin(object self) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroLevelUpWin __gen_ret = (HeroLevelUpWin)translator.GetObject(L, errFunc + 1, typeof(HeroLevelUpWin));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// heros is typed object and goes through PushAny, while hero has the static type TagEnum
        /// and goes through Push. The Lua side receives them in the order self, heros, hero.
        /// </summary>
        public HeroData HeroData(object self, object heros, TagEnum hero) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, heros);
                translator.Push(L, hero);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroData __gen_ret = (HeroData)translator.GetObject(L, errFunc + 1, typeof(HeroData));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Emulates a ref parameter. ec is pushed as the third argument, and the Lua function is
        /// expected to return two values: the bool result first and the new ec second.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum _general, ref EntityController ec) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, _general);
                translator.Push(L, ec);
                
                // Asking for 2 results puts the first returned value at errFunc + 1 and the second
                // at errFunc + 2. Example: if Lua returns true and an object, the bool comes from
                // errFunc + 1 and ec from errFunc + 2. If Lua returns only true, the second slot
                // holds nil.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 2, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // ec is overwritten from the second result whatever the bool says. A Lua function
                // that returns a single value therefore leaves the caller with whatever GetObject
                // produces for nil.
                ec = (EntityController)translator.GetObject(L, errFunc + 2, typeof(EntityController));
                // lua_toboolean follows Lua truthiness: only nil and false read as false, so a
                // returned 0 gives true. Reading errFunc + 2 before errFunc + 1 does no harm,
                // because neither read pops the stack.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Returns a deployIconSlot for the given TagEnum. It has the same two-argument, one-result
        /// shape as EquipIconSlot below.
        /// </summary>
        public deployIconSlot deployIconSlot(object self, TagEnum _general) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, _general);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                deployIconSlot __gen_ret = (deployIconSlot)translator.GetObject(L, errFunc + 1, typeof(deployIconSlot));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two arguments, self and optionId, with one result converted to EquipIconSlot.
        /// </summary>
        public EquipIconSlot EquipIconSlot(object self, TagEnum optionId) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, optionId);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EquipIconSlot __gen_ret = (EquipIconSlot)translator.GetObject(L, errFunc + 1, typeof(EquipIconSlot));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One argument and one result, converted to HeroSpellData.
        /// </summary>
        public HeroSpellData HeroSpellData(object self) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroSpellData __gen_ret = (HeroSpellData)translator.GetObject(L, errFunc + 1, typeof(HeroSpellData));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Seven arguments and no result. entity, equipments and _heros are typed object and go
        /// through PushAny, the HeroTab and startHero go through typed Push, and CloseCallBack goes
        /// last. Lua receives them in exactly this order, so reordering the pushes changes what
        /// each Lua parameter gets.
        /// </summary>
        public void SystemVoid(object self, object entity, object equipments, object _heros, HerosWinController.HeroTab table, TagEnum startHero, object CloseCallBack) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, entity);
                translator.PushAny(L, equipments);
                translator.PushAny(L, _heros);
                translator.Push(L, table);
                translator.Push(L, startHero);
                translator.PushAny(L, CloseCallBack);
                
                // nargs is 7, matching the seven values pushed after the function: self plus six
                // parameters.
                int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Three-argument void call that takes the current HeroTab and an untyped obj.
        /// </summary>
        public void SystemVoid(object self, HerosWinController.HeroTab _currentTab, object obj) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, _currentTab);
                translator.PushAny(L, obj);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// One argument and one result, converted to HeroHeadSlot.
        /// </summary>
        public HeroHeadSlot HeroHeadSlot(object self) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroHeadSlot __gen_ret = (HeroHeadSlot)translator.GetObject(L, errFunc + 1, typeof(HeroHeadSlot));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two-argument void call. It differs from the overload above only by dropping obj, so each
        /// caller must use the overload whose argument count matches the Lua function.
        /// </summary>
        public void SystemVoid(object self, HerosWinController.HeroTab tab) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tab);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Eight arguments, with _scale last as a Lua number. The next overload inserts
        /// _iconConerSpName before _scale, which moves _scale to the ninth position.
        /// </summary>
        public void SystemVoid(object self, object ClickCall, object _spriteName, object _labelTxt, object _bg, object _data, object cornerTxt, float _scale) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, ClickCall);
                translator.PushAny(L, _spriteName);
                translator.PushAny(L, _labelTxt);
                translator.PushAny(L, _bg);
                translator.PushAny(L, _data);
                translator.PushAny(L, cornerTxt);
                LuaAPI.lua_pushnumber(L, _scale);
                
                // nargs 8 must equal the number of values pushed above: self, six object arguments
                // and _scale. With a different count, lua_pcall would treat the wrong stack slot
                // as the function.
                int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, object ClickCall, object _spriteName, object _labelTxt, object _bg, object _data, object cornerTxt, object _iconConerSpName, float _scale) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, ClickCall);
                translator.PushAny(L, _spriteName);
                translator.PushAny(L, _labelTxt);
                translator.PushAny(L, _bg);
                translator.PushAny(L, _data);
                translator.PushAny(L, cornerTxt);
                translator.PushAny(L, _iconConerSpName);
                LuaAPI.lua_pushnumber(L, _scale);
                
                // Nine values were pushed: self, seven object arguments and _scale.
                int __gen_error = LuaAPI.lua_pcall(L, 9, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// The BagTag value is pushed with its typed overload, and zero results are requested.
        /// </summary>
        public void SystemVoid(object self, BagTag type) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// item goes through PushAny and bagState through typed Push, and no result is requested.
        /// </summary>
        public void SystemVoid(object self, object item, BagState bagState) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, item);
                translator.Push(L, bagState);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// The only method here that reads its result with the typed Get overload into an out
        /// TagEnum, rather than with GetObject plus a cast.
        /// </summary>
        public TagEnum TagEnum(object self, BagTag tag) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tag);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Get reads the value at errFunc + 1, the same slot every other single-result
                // method reads.
                TagEnum __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Takes no self and pushes no arguments, so lua_pcall runs with 0 arguments. The function
        /// sits at errFunc + 1, and its single result replaces it in that slot.
        /// </summary>
        public KnapsackAPI KnapsackAPI() {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                KnapsackAPI __gen_ret = (KnapsackAPI)translator.GetObject(L, errFunc + 1, typeof(KnapsackAPI));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// num is pushed as a Lua integer and isdefender as a boolean. The single result is read
        /// using Lua truthiness.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum tag, int num, bool isdefender) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, num);
                LuaAPI.lua_pushboolean(L, isdefender);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // A Lua return of nil, or no return at all, gives false here, because the slot is
                // padded with nil.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Three arguments, with the result requested as a List of ItemBase.
        /// </summary>
        public System.Collections.Generic.List<ItemBase> SystemCollectionsGenericList_1ItemBase(object self, TagEnum type, bool isDefender) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                LuaAPI.lua_pushboolean(L, isDefender);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<ItemBase> __gen_ret = (System.Collections.Generic.List<ItemBase>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ItemBase>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Three-argument ItemBase overload. The next overload omits isDefender, and another one
        /// further down takes an object data in place of a tag.
        /// </summary>
        public ItemBase ItemBase(object self, TagEnum tag, bool isDefender) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tag);
                LuaAPI.lua_pushboolean(L, isDefender);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ItemBase __gen_ret = (ItemBase)translator.GetObject(L, errFunc + 1, typeof(ItemBase));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same as the overload above but without isDefender, so Lua receives only self and tag.
        /// </summary>
        public ItemBase ItemBase(object self, TagEnum tag) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tag);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ItemBase __gen_ret = (ItemBase)translator.GetObject(L, errFunc + 1, typeof(ItemBase));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This bool check and the void call after it take the same leading arguments: type, tag,
        /// num and level.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum type, TagEnum tag, int num, int level) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                translator.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, num);
                // num and level are each pushed as a Lua integer, in that order.
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Adds isUse as a sixth value and asks for no result.
        /// </summary>
        public void SystemVoid(object self, TagEnum type, TagEnum tag, int num, int level, object isUse) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                translator.Push(L, tag);
                LuaAPI.xlua_pushinteger(L, num);
                LuaAPI.xlua_pushinteger(L, level);
                translator.PushAny(L, isUse);
                
                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Emulates a ref list. list is pushed as an argument, and although the method returns void
        /// it asks lua_pcall for one result and writes that result back into list.
        /// </summary>
        public void SystemVoid(object self, ref System.Collections.Generic.List<ItemBase> list) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, list);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // list is replaced by the converted result in every case. If the Lua function
                // returns nothing, this slot holds nil and list receives whatever GetObject makes
                // of nil.
                list = (System.Collections.Generic.List<ItemBase>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ItemBase>));
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Parameterless call with the same shape as KnapsackAPI, converting its result to
        /// KnapsackGoodsDataManager.
        /// </summary>
        public KnapsackGoodsDataManager KnapsackGoodsDataManager() {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                KnapsackGoodsDataManager __gen_ret = (KnapsackGoodsDataManager)translator.GetObject(L, errFunc + 1, typeof(KnapsackGoodsDataManager));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Requests typeof(object), so no target type is imposed and no cast follows. The caller
        /// gets whatever GetObject produces for the returned Lua value.
        /// </summary>
        public object SystemObject(object self, bool isDefender) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, isDefender);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                object __gen_ret = translator.GetObject(L, errFunc + 1, typeof(object));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// ItemBase overload that passes an untyped data through PushAny in place of a TagEnum.
        /// </summary>
        public ItemBase ItemBase(object self, object data) {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, data);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ItemBase __gen_ret = (ItemBase)translator.GetObject(L, errFunc + 1, typeof(ItemBase));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The third parameterless method, with the same shape as KnapsackAPI and
        /// KnapsackGoodsDataManager, converting its result to ReceiveDataManager.
        /// </summary>
        public ReceiveDataManager ReceiveDataManager() {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ReceiveDataManager __gen_ret = (ReceiveDataManager)translator.GetObject(L, errFunc + 1, typeof(ReceiveDataManager));
                // The stack ends at the entry depth here too, so the shared Lua state is left as
                // it was found for the next caller that takes the lock.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
    }
}
