#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        public void SystemVoid(System.Object self, System.Int32 posX, System.Int32 posY, UnityEngine.Vector3 origin, System.Boolean forceUpdate)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, posX);
                LuaAPI.xlua_pushinteger(L, posY);
                translator.PushUnityEngineVector3(L, origin);
                LuaAPI.lua_pushboolean(L, forceUpdate);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(System.Object self, System.Object name, System.Object displayName, System.Int32 displayNameID, System.Int32 minLevel, System.Int32 maxLevel, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> cost, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> reward, System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> contents)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, name);
                translator.PushAny(L, displayName);
                LuaAPI.xlua_pushinteger(L, displayNameID);
                LuaAPI.xlua_pushinteger(L, minLevel);
                LuaAPI.xlua_pushinteger(L, maxLevel);
                translator.Push(L, cost);
                translator.Push(L, reward);
                translator.Push(L, contents);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 9, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public System.Boolean SystemBoolean(System.Object self, TagEnum key, System.Int32 amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, key);
                LuaAPI.xlua_pushinteger(L, amount);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public ShipmentHelperConfig ShipmentHelperConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ShipmentHelperConfig __gen_ret = (ShipmentHelperConfig)translator.GetObject(L, errFunc + 1, typeof(ShipmentHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(System.Object self, System.Object recipeName, System.Object okCallback, System.Object noCallback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, recipeName);
                translator.PushAny(L, okCallback);
                translator.PushAny(L, noCallback);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public Shipment Shipment(System.Object self, System.Object recipeName)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, recipeName);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Shipment __gen_ret = (Shipment)translator.GetObject(L, errFunc + 1, typeof(Shipment));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public SlowHelperConfig SlowHelperConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SlowHelperConfig __gen_ret = (SlowHelperConfig)translator.GetObject(L, errFunc + 1, typeof(SlowHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public SpecialDealConfig SpecialDealConfig(System.Int32 id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, id);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpecialDealConfig __gen_ret = (SpecialDealConfig)translator.GetObject(L, errFunc + 1, typeof(SpecialDealConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public SpecialDealConfig SpecialDealConfig(System.Object productId)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, productId);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpecialDealConfig __gen_ret = (SpecialDealConfig)translator.GetObject(L, errFunc + 1, typeof(SpecialDealConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public SpecialDealConfig SpecialDealConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpecialDealConfig __gen_ret = (SpecialDealConfig)translator.GetObject(L, errFunc + 1, typeof(SpecialDealConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<SpecialDealConfig> SystemCollectionsGenericList_1SpecialDealConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<SpecialDealConfig> __gen_ret = (System.Collections.Generic.List<SpecialDealConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpecialDealConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2TagEnumFuzzedInt(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt>> __gen_ret = (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt>>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt>>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<string> SystemCollectionsGenericList_1SystemString(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<string> __gen_ret = (System.Collections.Generic.List<string>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<string>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<ActivityConfig> SystemCollectionsGenericList_1ActivityConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<ActivityConfig> __gen_ret = (System.Collections.Generic.List<ActivityConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ActivityConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public SpecialDealMgr SpecialDealMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpecialDealMgr __gen_ret = (SpecialDealMgr)translator.GetObject(L, errFunc + 1, typeof(SpecialDealMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(System.Object self, System.Int32 state, System.Int32 StateAction, System.Object func)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, state);
                LuaAPI.xlua_pushinteger(L, StateAction);
                translator.PushAny(L, func);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public System.Boolean SystemBoolean(System.Object self, System.Int32 read1, System.Int32 read2, System.Int32 rand1, System.Int32 rand2, System.Int32 checksum, out System.Int32 val)
        {
            val = default(System.Int32);
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, read1);
                LuaAPI.xlua_pushinteger(L, read2);
                LuaAPI.xlua_pushinteger(L, rand1);
                LuaAPI.xlua_pushinteger(L, rand2);
                LuaAPI.xlua_pushinteger(L, checksum);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 6, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                val = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 2);
                System.Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(System.Object self, System.Int32 valToEncode, out System.Int32 encoded1, out System.Int32 encoded2, out System.Int32 rand1, out System.Int32 rand2, out System.Int32 checksum)
        {
            encoded1 = default(System.Int32);
            encoded2 = default(System.Int32);
            rand1 = default(System.Int32);
            rand2 = default(System.Int32);
            checksum = default(System.Int32);
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, valToEncode);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 5, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                encoded1 = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 1);
                encoded2 = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 2);
                rand1 = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 3);
                rand2 = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 4);
                checksum = (System.Int32)LuaAPI.xlua_tointeger(L, errFunc + 5);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(System.Object self, TagEnum statName, out FuzzedStat stat)
        {
            stat = default(FuzzedStat);
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, statName);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                stat = (FuzzedStat)translator.GetObject(L, errFunc + 1, typeof(FuzzedStat));
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public System.Boolean SystemBoolean(System.Object self, TagEnum statName, out FuzzedStat stat)
        {
            stat = default(FuzzedStat);
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, statName);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                stat = (FuzzedStat)translator.GetObject(L, errFunc + 2, typeof(FuzzedStat));
                System.Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public TagConfig TagConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TagConfig __gen_ret = (TagConfig)translator.GetObject(L, errFunc + 1, typeof(TagConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.String SystemString(TagEnum tag)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, tag);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.String __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(System.Object self, BXmlNodeIterator configs)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, configs);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public EntityController EntityController(System.Object self, UnityEngine.Vector3 position, TagEnum tagValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushUnityEngineVector3(L, position);
                translator.Push(L, tagValue);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(System.Object self, TagEnum tagValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, tagValue);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.IList<EntityController> SystemCollectionsGenericIList_1EntityController(System.Object self, System.Object tagValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, tagValue);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.IList<EntityController> __gen_ret = (System.Collections.Generic.IList<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.IList<EntityController>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<MessageListContainer.Line> SystemCollectionsGenericList_1MessageListContainerLine(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<MessageListContainer.Line> __gen_ret = (System.Collections.Generic.List<MessageListContainer.Line>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MessageListContainer.Line>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(System.Object self, System.Object terminal, System.Object args)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, terminal);
                translator.PushAny(L, args);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(System.Object self, System.Object name, System.Object helpformatstring, System.Object helptext, System.Object callback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, name);
                translator.PushAny(L, helpformatstring);
                translator.PushAny(L, helptext);
                translator.PushAny(L, callback);
                
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(System.Object self, System.Int32 num)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, num);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public TradeHelperConfig TradeHelperConfig(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TradeHelperConfig __gen_ret = (TradeHelperConfig)translator.GetObject(L, errFunc + 1, typeof(TradeHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.Generic.List<DeltaConfig> SystemCollectionsGenericList_1DeltaConfig(System.Object self, System.Object recipeName, System.Boolean isEventReward)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, recipeName);
                LuaAPI.lua_pushboolean(L, isEventReward);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<DeltaConfig> __gen_ret = (System.Collections.Generic.List<DeltaConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<DeltaConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LeagueIconDropConfig LeagueIconDropConfig(TagEnum sourceKey)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, sourceKey);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueIconDropConfig __gen_ret = (LeagueIconDropConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueIconDropConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LeagueIconDropConfig LeagueIconDropConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueIconDropConfig __gen_ret = (LeagueIconDropConfig)translator.GetObject(L, errFunc + 1, typeof(LeagueIconDropConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
