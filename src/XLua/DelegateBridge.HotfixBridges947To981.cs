/*
 * Each method turns a call from C# into a call of one Lua function, the one held in the registry
 * under luaReference, and returns its result as a typed value. The steps are always the same.
 * Under the environment lock, the method pushes the error handler, then the function, then the
 * arguments in parameter order. It calls lua_pcall and rethrows a Lua error as a C# exception. It
 * then reads the results from the slots just above the handler and sets the stack back to the
 * height it had on entry. Every method shares luaEnv (its state pointer, lock and translator),
 * errorFuncRef and luaReference. Methods are named after their return type and overloaded by
 * parameter list. Because of this, the argument and result counts passed to lua_pcall must match
 * what each method pushes and reads.
 */
using System;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Calls the Lua function with self as the only argument and returns its single result
        /// converted to List&lt;IMessage&gt;.
        /// </summary>
        public System.Collections.Generic.List<IMessage> SystemCollectionsGenericList_1IMessage(System.Object self)
        {
            // The lock keeps other threads off the shared Lua state between the first push and the
            // final stack reset. Interleaved pushes from another call would shift every stack
            // index this method derives from errFunc.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // load_error_func pushes the error handler and returns the absolute stack index it
                // landed on. Example: with 3 values already on the stack, the handler goes to 4,
                // so errFunc is 4. The function then goes to 5 and self to 6.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // Pushes the Lua function this bridge is bound to. It must sit directly above the
                // handler and below the arguments, because lua_pcall finds the function just below
                // its arguments.
                LuaAPI.lua_getref(L, luaReference);
                // self is typed only as object, so PushAny picks the conversion from its runtime
                // type.
                translator.PushAny(L, self);
                
                // One argument, one result. lua_pcall pops the function and self and leaves the
                // result where the function was, at errFunc + 1 (5 in the example). The handler
                // stays at errFunc and catches any Lua error.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                // errFunc - 1 is the stack height on entry, 3 in the example. It is handed to the
                // error path so the error can be turned into an exception with the stack unwound
                // to that height.
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read from errFunc + 1 and cast to the list type. This must happen
                // before the reset below, which discards that slot.
                System.Collections.Generic.List<IMessage> __gen_ret = (System.Collections.Generic.List<IMessage>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<IMessage>));
                // Sets the stack back to its height on entry, which removes the result and the
                // handler. Without it, every call would leave two extra values on the shared
                // stack.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self, a TagEnum and a boolean flag, in that order, and returns one result
        /// converted to List&lt;TagEnum&gt;.
        /// </summary>
        public System.Collections.Generic.List<TagEnum> SystemCollectionsGenericList_1TagEnum(System.Object self, TagEnum general, System.Boolean attacker)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // A TagEnum goes through the translator's typed Push rather than the runtime-type
                // lookup used for self.
                translator.Push(L, general);
                LuaAPI.lua_pushboolean(L, attacker);
                
                // The 3 here must equal the number of values pushed after the function. With 2,
                // lua_pcall would treat self as the function to call.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result still lands at errFunc + 1, whatever the argument count, because
                // lua_pcall replaces the function and all its arguments with the results.
                System.Collections.Generic.List<TagEnum> __gen_ret = (System.Collections.Generic.List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TagEnum>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes five values (self, two TagEnums, a Vector3 and a flag) and expects no result
        /// back.
        /// </summary>
        public void SystemVoid(System.Object self, TagEnum general, TagEnum spellName, UnityEngine.Vector3 targetLocation, System.Boolean attacker)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, general);
                translator.Push(L, spellName);
                // Vector3 has its own push method on the translator instead of going through the
                // generic Push.
                translator.PushUnityEngineVector3(L, targetLocation);
                LuaAPI.lua_pushboolean(L, attacker);
                
                // With 0 results, a successful call leaves nothing above the handler. The reset
                // below then removes only the handler.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Same five-argument, no-result shape as the overload above, but in a different order: two
        /// flags sit between the TagEnum and the Vector3. The C# compiler tells the overloads apart
        /// by these parameter types.
        /// </summary>
        public void SystemVoid(System.Object self, TagEnum general, System.Boolean deploy, System.Boolean attacker, UnityEngine.Vector3 pos)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, general);
                LuaAPI.lua_pushboolean(L, deploy);
                LuaAPI.lua_pushboolean(L, attacker);
                translator.PushUnityEngineVector3(L, pos);
                
                // Five values follow the function: self, the TagEnum, the two flags and the
                // position.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Passes self, a TagEnum and a flag, and returns the single result as an EntityController.
        /// </summary>
        public EntityController EntityController(System.Object self, TagEnum type, System.Boolean attacker)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                LuaAPI.lua_pushboolean(L, attacker);
                
                // Three arguments, one result; the result sits at errFunc + 1 after the call.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // GetObject returns object, and the cast narrows it to EntityController before the
                // stack is reset.
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call returning a PlayerModel; same stack layout as the first method.
        /// </summary>
        public PlayerModel PlayerModel(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                PlayerModel __gen_ret = (PlayerModel)translator.GetObject(L, errFunc + 1, typeof(PlayerModel));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call returning an AttackHistoryData, read from errFunc + 1.
        /// </summary>
        public AttackHistoryData AttackHistoryData(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AttackHistoryData __gen_ret = (AttackHistoryData)translator.GetObject(L, errFunc + 1, typeof(AttackHistoryData));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call whose result is the Main.GamePlayState type.
        /// </summary>
        public Main.GamePlayState MainGamePlayState(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // This result type is read with the translator's typed Get into an out variable,
                // rather than with GetObject plus a cast from object.
                Main.GamePlayState __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call whose result is a list of TagEnum and int pairs, converted in one
        /// GetObject call.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>> __gen_ret = (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, int>>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call returning a PlayerStatusModel.
        /// </summary>
        public PlayerStatusModel PlayerStatusModel(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                PlayerStatusModel __gen_ret = (PlayerStatusModel)translator.GetObject(L, errFunc + 1, typeof(PlayerStatusModel));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self, a TagEnum, a second object and a flag, and returns a double.
        /// </summary>
        public Double SystemDouble(System.Object self, TagEnum treatyTag, System.Object pm, System.Boolean useBonus)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, treatyTag);
                // pm is typed as object like self, so it also goes through PushAny.
                translator.PushAny(L, pm);
                LuaAPI.lua_pushboolean(L, useBonus);
                
                // Four arguments after the function, one result.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read as a Lua number straight into a double, with no translator
                // step. Under the Lua C API, a value that is not a number or numeric string reads
                // as 0.
                Double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and a TagEnum and returns a float.
        /// </summary>
        public Single SystemSingle(System.Object self, TagEnum troopType)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, troopType);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber yields a double, which is narrowed to float here, so digits beyond
                // float precision are lost. For example, 0.1 comes back as the nearest float,
                // about 0.100000001.
                Single __gen_ret = (Single)LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self, a second object, a flag and a TagEnum, and expects no result.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object troop, System.Boolean isDonated, TagEnum summoningEntity)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // troop is typed as object, so PushAny picks its conversion at runtime.
                translator.PushAny(L, troop);
                LuaAPI.lua_pushboolean(L, isDonated);
                translator.Push(L, summoningEntity);
                
                // Four arguments and zero results; the count must track the four pushes above.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Passes self, a double and a flag, and expects no result.
        /// </summary>
        public void SystemVoid(System.Object self, Double time, System.Boolean hiddenShield)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The double is pushed unchanged as a Lua number.
                LuaAPI.lua_pushnumber(L, time);
                LuaAPI.lua_pushboolean(L, hiddenShield);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Passes self, two TagEnums and two Int32 values, and expects no result.
        /// </summary>
        public void SystemVoid(System.Object self, TagEnum type, TagEnum nation, System.Int32 level, System.Int32 count)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                translator.Push(L, nation);
                // Int32 values go through xlua_pushinteger, so the Lua side receives integers
                // rather than floats.
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, count);
                
                // Five arguments after the function: self, two TagEnums and two integers.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Single-argument call returning a CampaignMgr.
        /// </summary>
        public CampaignMgr CampaignMgr(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignMgr __gen_ret = (CampaignMgr)translator.GetObject(L, errFunc + 1, typeof(CampaignMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// No self argument here: the function receives only the node. The stack during the call
        /// holds the handler, the function and that one value.
        /// </summary>
        public CampaignConfig CampaignConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // The BXmlNode is pushed through the typed Push.
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignConfig __gen_ret = (CampaignConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Overload taking a TagEnum instead of a node; same single-argument, single-result layout.
        /// </summary>
        public CampaignConfig CampaignConfig(TagEnum campaignID)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, campaignID);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignConfig __gen_ret = (CampaignConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes a BXmlNodeIterator as the only argument and returns the result as a list of
        /// CampaignConfig.
        /// </summary>
        public System.Collections.Generic.List<CampaignConfig> SystemCollectionsGenericList_1CampaignConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<CampaignConfig> __gen_ret = (System.Collections.Generic.List<CampaignConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CampaignConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNode and returns a CampaignDotConfig.
        /// </summary>
        public CampaignDotConfig CampaignDotConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignDotConfig __gen_ret = (CampaignDotConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignDotConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNodeIterator and returns a list of CampaignDotConfig.
        /// </summary>
        public System.Collections.Generic.List<CampaignDotConfig> SystemCollectionsGenericList_1CampaignDotConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<CampaignDotConfig> __gen_ret = (System.Collections.Generic.List<CampaignDotConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CampaignDotConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Overload taking self as an object instead of a node; it differs from the one above only
        /// in parameter type.
        /// </summary>
        public CampaignDotConfig CampaignDotConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignDotConfig __gen_ret = (CampaignDotConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignDotConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNode and returns a CampaignEdgeConfig.
        /// </summary>
        public CampaignEdgeConfig CampaignEdgeConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignEdgeConfig __gen_ret = (CampaignEdgeConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignEdgeConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNodeIterator and returns a list of CampaignEdgeConfig.
        /// </summary>
        public System.Collections.Generic.List<CampaignEdgeConfig> SystemCollectionsGenericList_1CampaignEdgeConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<CampaignEdgeConfig> __gen_ret = (System.Collections.Generic.List<CampaignEdgeConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CampaignEdgeConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNode and returns a CampaignLevelConfig. Four overloads share this return
        /// type and are told apart by parameters.
        /// </summary>
        public CampaignLevelConfig CampaignLevelConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignLevelConfig __gen_ret = (CampaignLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Overload taking an Int32, which is pushed as a Lua integer.
        /// </summary>
        public CampaignLevelConfig CampaignLevelConfig(System.Int32 level)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, level);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignLevelConfig __gen_ret = (CampaignLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Overload taking a TagEnum; the enum goes through the translator's typed Push.
        /// </summary>
        public CampaignLevelConfig CampaignLevelConfig(TagEnum campaignId)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, campaignId);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignLevelConfig __gen_ret = (CampaignLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one BXmlNodeIterator and returns a list of CampaignLevelConfig.
        /// </summary>
        public System.Collections.Generic.List<CampaignLevelConfig> SystemCollectionsGenericList_1CampaignLevelConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<CampaignLevelConfig> __gen_ret = (System.Collections.Generic.List<CampaignLevelConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CampaignLevelConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and an Int32 and returns a TagEnum.
        /// </summary>
        public TagEnum TagEnum(System.Object self, System.Int32 campaignLevel)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, campaignLevel);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The TagEnum result is read with the typed Get into an out variable, like the
                // GamePlayState result above.
                TagEnum __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and a TagEnum and returns a CampaignLevelConfig. This is the only overload
        /// of that name with two arguments.
        /// </summary>
        public CampaignLevelConfig CampaignLevelConfig(System.Object self, TagEnum campaignId)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, campaignId);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CampaignLevelConfig __gen_ret = (CampaignLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CampaignLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Single-argument call returning a CTWEventMgr.
        /// </summary>
        public CTWEventMgr CTWEventMgr(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CTWEventMgr __gen_ret = (CTWEventMgr)translator.GetObject(L, errFunc + 1, typeof(CTWEventMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self, a TagEnum and an Int32, and returns a string.
        /// </summary>
        public System.String SystemString(System.Object self, TagEnum campaignId, System.Int32 dotId)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, campaignId);
                LuaAPI.xlua_pushinteger(L, dotId);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result slot is read as a string. Under the Lua C API, a number in that slot
                // is converted to its text form.
                System.String __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two results: the first becomes the return value, and the second fills the out parameter
        /// config.
        /// </summary>
        public Boolean SystemBoolean(System.Object self, System.Int32 campaignIndex, out CampaignLevelConfig config)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, campaignIndex);
                
                // nresults 2 makes Lua adjust the returned values to exactly two. Missing ones
                // become nil and extra ones are dropped, so the slots at errFunc + 1 and errFunc +
                // 2 always exist after success.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The second result, at errFunc + 2, is read before the reset. On the exception
                // path above, the method leaves without assigning config, which C# allows only
                // because it throws.
                config = (CampaignLevelConfig)translator.GetObject(L, errFunc + 2, typeof(CampaignLevelConfig));
                    
                // lua_toboolean follows Lua truthiness: only nil and false give false, so a
                // returned 0 or empty string yields true.
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same two-result layout as the overload above, but called with self alone.
        /// </summary>
        public Boolean SystemBoolean(System.Object self, out CampaignLevelConfig config)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // One argument, two results: the boolean at errFunc + 1 and the config at errFunc
                // + 2.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 2, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                config = (CampaignLevelConfig)translator.GetObject(L, errFunc + 2, typeof(CampaignLevelConfig));
                    
                // The return flag is read after config; both reads must finish before the stack
                // reset.
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and a TagEnum and returns a CampaignWinController.
        /// </summary>
        public CampaignWinController CampaignWinController(System.Object self, TagEnum currentCampaign)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, currentCampaign);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is cast from object, then the reset below removes it and the handler.
                CampaignWinController __gen_ret = (CampaignWinController)translator.GetObject(L, errFunc + 1, typeof(CampaignWinController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
