#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using XLua;
using System.Collections.Generic;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        public TagEnum TagEnum(object self, TagEnum type, int count)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, type);
                LuaAPI.xlua_pushinteger(L, count);
                
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TagEnum __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public List<KeyValuePair<string, string>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2SystemStringSystemString(object self, TagEnum general)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, general);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> __gen_ret = (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public TrainSpellsSlotController TrainSpellsSlotController(object self, object spellName)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, spellName);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TrainSpellsSlotController __gen_ret = (TrainSpellsSlotController)translator.GetObject(L, errFunc + 1, typeof(TrainSpellsSlotController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public TrainTroopSlotController TrainTroopSlotController(object self, object troopName)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, troopName);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TrainTroopSlotController __gen_ret = (TrainTroopSlotController)translator.GetObject(L, errFunc + 1, typeof(TrainTroopSlotController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public DisplayTroopsSlotController DisplayTroopsSlotController(object self, int index)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, index);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                DisplayTroopsSlotController __gen_ret = (DisplayTroopsSlotController)translator.GetObject(L, errFunc + 1, typeof(DisplayTroopsSlotController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public WonderHelperConfig WonderHelperConfig(object self)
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
                WonderHelperConfig __gen_ret = (WonderHelperConfig)translator.GetObject(L, errFunc + 1, typeof(WonderHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Globalization.CultureInfo SystemGlobalizationCultureInfo(object self)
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
                System.Globalization.CultureInfo __gen_ret = (System.Globalization.CultureInfo)translator.GetObject(L, errFunc + 1, typeof(System.Globalization.CultureInfo));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LocMgr LocMgr()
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
                LocMgr __gen_ret = (LocMgr)translator.GetObject(L, errFunc + 1, typeof(LocMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public System.Collections.ICollection SystemCollectionsICollection(object self)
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
                System.Collections.ICollection __gen_ret = (System.Collections.ICollection)translator.GetObject(L, errFunc + 1, typeof(System.Collections.ICollection));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LocStringConfig LocStringConfig(BXmlNode node)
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
                LocStringConfig __gen_ret = (LocStringConfig)translator.GetObject(L, errFunc + 1, typeof(LocStringConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public Dictionary<string, LocStringConfig> SystemCollectionsGenericDictionary_2SystemStringLocStringConfig(BXmlNodeIterator xmlNodeList)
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
                System.Collections.Generic.Dictionary<string, LocStringConfig> __gen_ret = (System.Collections.Generic.Dictionary<string, LocStringConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, LocStringConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public Dictionary<TagEnum, LocStringConfig> SystemCollectionsGenericDictionary_2TagEnumLocStringConfig(BXmlNodeIterator xmlNodeList)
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
                System.Collections.Generic.Dictionary<TagEnum, LocStringConfig> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum, LocStringConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, LocStringConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public bool SystemBoolean(object self, object key, out string value)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, key);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                value = (string)LuaAPI.lua_tostring(L, errFunc + 2);
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public PreConfigLocMgr PreConfigLocMgr()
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
                PreConfigLocMgr __gen_ret = (PreConfigLocMgr)translator.GetObject(L, errFunc + 1, typeof(PreConfigLocMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(object self, TagEnum key, System.DateTime finishTime, object name, bool initialBuild)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, key);
                translator.Push(L, finishTime);
                translator.PushAny(L, name);
                LuaAPI.lua_pushboolean(L, initialBuild);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public LocalNotificationCenter LocalNotificationCenter()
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
                LocalNotificationCenter __gen_ret = (LocalNotificationCenter)translator.GetObject(L, errFunc + 1, typeof(LocalNotificationCenter));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LocalNotification LocalNotification(object self, object title, object body, System.DateTime dateTime)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                translator.Push(L, dateTime);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LocalNotification __gen_ret = (LocalNotification)translator.GetObject(L, errFunc + 1, typeof(LocalNotification));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LocalNotification LocalNotification(object self, object title, object body, double deltaTime)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                LuaAPI.lua_pushnumber(L, deltaTime);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LocalNotification __gen_ret = (LocalNotification)translator.GetObject(L, errFunc + 1, typeof(LocalNotification));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public LocalNotificationFactory LocalNotificationFactory()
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
                LocalNotificationFactory __gen_ret = (LocalNotificationFactory)translator.GetObject(L, errFunc + 1, typeof(LocalNotificationFactory));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(object self, int secondsFromNow, object notification, object bigMessage, int number)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, secondsFromNow);
                translator.PushAny(L, notification);
                translator.PushAny(L, bigMessage);
                LuaAPI.xlua_pushinteger(L, number);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public LocalNotificationService LocalNotificationService()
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
                LocalNotificationService __gen_ret = (LocalNotificationService)translator.GetObject(L, errFunc + 1, typeof(LocalNotificationService));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public PlatformInterface PlatformInterface()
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
                PlatformInterface __gen_ret = (PlatformInterface)translator.GetObject(L, errFunc + 1, typeof(PlatformInterface));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public List<NotificationConfig> SystemCollectionsGenericList_1NotificationConfig(BXmlNode xmlNode)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xmlNode);
                
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<NotificationConfig> __gen_ret = (System.Collections.Generic.List<NotificationConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<NotificationConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public NotificationConfig NotificationConfig(BXmlNode node)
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
                NotificationConfig __gen_ret = (NotificationConfig)translator.GetObject(L, errFunc + 1, typeof(NotificationConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(object self, object message, System.DateTime newDate, object repeat)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, message);
                translator.Push(L, newDate);
                translator.PushAny(L, repeat);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public System.DateTime SystemDateTime(object self, object time)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, time);
                
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.DateTime __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(object self, object notificationId, object message, System.DateTime time)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, notificationId);
                translator.PushAny(L, message);
                translator.Push(L, time);
                
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public Notification.NotificationManager NotificationNotificationManager()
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
                Notification.NotificationManager __gen_ret = (Notification.NotificationManager)translator.GetObject(L, errFunc + 1, typeof(Notification.NotificationManager));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        public void SystemVoid(object self, int alliance_id, bool clean_language, object description, object invite_rules, object language, object min_trophies, object name, int rank, int member_count)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, alliance_id);
                LuaAPI.lua_pushboolean(L, clean_language);
                translator.PushAny(L, description);
                translator.PushAny(L, invite_rules);
                translator.PushAny(L, language);
                translator.PushAny(L, min_trophies);
                translator.PushAny(L, name);
                LuaAPI.xlua_pushinteger(L, rank);
                LuaAPI.xlua_pushinteger(L, member_count);
                
                int __gen_error = LuaAPI.lua_pcall(L, 10, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, object step, object elapsed_time, object defender_uid, int sequence)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, step);
                translator.PushAny(L, elapsed_time);
                translator.PushAny(L, defender_uid);
                LuaAPI.xlua_pushinteger(L, sequence);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, object action, object category, object classification, TagEnum currency, int free_amount, int base_amount, int tech_amount, int boost_amount, object objectName, int objectLevel, int paid_amount, int quantity, int wallet_size, int cap)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, action);
                translator.PushAny(L, category);
                translator.PushAny(L, classification);
                translator.Push(L, currency);
                LuaAPI.xlua_pushinteger(L, free_amount);
                LuaAPI.xlua_pushinteger(L, base_amount);
                LuaAPI.xlua_pushinteger(L, tech_amount);
                LuaAPI.xlua_pushinteger(L, boost_amount);
                translator.PushAny(L, objectName);
                LuaAPI.xlua_pushinteger(L, objectLevel);
                LuaAPI.xlua_pushinteger(L, paid_amount);
                LuaAPI.xlua_pushinteger(L, quantity);
                LuaAPI.xlua_pushinteger(L, wallet_size);
                LuaAPI.xlua_pushinteger(L, cap);
                
                int __gen_error = LuaAPI.lua_pcall(L, 15, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, int crown_wallet_size, object currency_code, object name, int sale_id, TagEnum sku, double total, int crowns_purchased, object transaction_id)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, crown_wallet_size);
                translator.PushAny(L, currency_code);
                translator.PushAny(L, name);
                LuaAPI.xlua_pushinteger(L, sale_id);
                translator.Push(L, sku);
                LuaAPI.lua_pushnumber(L, total);
                LuaAPI.xlua_pushinteger(L, crowns_purchased);
                translator.PushAny(L, transaction_id);
                
                int __gen_error = LuaAPI.lua_pcall(L, 9, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, object state, object action, double duration, object alternatePlayer)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, state);
                translator.PushAny(L, action);
                LuaAPI.lua_pushnumber(L, duration);
                translator.PushAny(L, alternatePlayer);
                
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        public void SystemVoid(object self, object action, object category, object classification, TagEnum currency, int cost, object objectName, int objectLevel, int quantity, int wallet_size, int cap, object alternatePlayer)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, action);
                translator.PushAny(L, category);
                translator.PushAny(L, classification);
                translator.Push(L, currency);
                LuaAPI.xlua_pushinteger(L, cost);
                translator.PushAny(L, objectName);
                LuaAPI.xlua_pushinteger(L, objectLevel);
                LuaAPI.xlua_pushinteger(L, quantity);
                LuaAPI.xlua_pushinteger(L, wallet_size);
                LuaAPI.xlua_pushinteger(L, cap);
                translator.PushAny(L, alternatePlayer);
                
                int __gen_error = LuaAPI.lua_pcall(L, 12, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
    }
}
