/*
 * Lets C# call Lua functions. Every method takes the Lua function this bridge refers to through
 * luaReference and pushes its C# arguments onto the shared Lua stack. It then runs the function in
 * protected mode under the handler stored at errorFuncRef, converts the one result back to the
 * declared C# type (void methods have no result) and restores the stack. All methods share
 * luaEnv's lock, its state pointer L and its translator, and each follows the same order: lock,
 * push handler, push function, push arguments, call, check status, read the result just above the
 * handler, then truncate. They differ only in how many arguments they push, which push routine
 * each argument uses and how the result is read. Methods that share a name differ only in C#
 * parameter types; each still runs the same referenced Lua function.
 */
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Calls the referenced Lua function with no arguments and one expected result, then
        /// converts that result to QuestMgr; the stack steps below are the same in every method of
        /// this class.
        /// </summary>
        public QuestMgr QuestMgr()
        {
            // Holding luaEnvLock across the whole call stops another thread from pushing onto or
            // truncating the same Lua stack between steps, which would shift every absolute index
            // computed from errFunc.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Pushes the error handler kept under errorFuncRef and returns its absolute stack
                // index. Example: with 3 values already on the stack the handler lands at 4, so
                // errFunc is 4, the function goes to 5 and the height before the call is errFunc -
                // 1 = 3.
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // Pushes the wrapped Lua function, which sits at errFunc + 1 directly above the
                // handler; with no arguments pushed it is the only value lua_pcall consumes here.
                LuaDLL.Lua.lua_getref(L, luaReference);
                // Zero arguments, one result: lua_pcall pops the function and leaves exactly one
                // value in its old slot, errFunc + 1, padding with nil if Lua returned nothing. On
                // a runtime error it runs the handler at errFunc and returns a nonzero status.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                // A nonzero status means the Lua function failed; the error is raised as a C#
                // exception, and errFunc - 1, the stack height before this call began, is passed
                // along so the stack can be reset to it.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result slot is read before truncation, because afterwards it no longer
                // exists; the explicit cast throws InvalidCastException if the converted object is
                // not a QuestMgr.
                QuestMgr __gen_ret =(QuestMgr) translator.GetObject(L, errFunc + 1, typeof(QuestMgr));
                // Setting the top to errFunc - 1 pops both the result and the handler, leaving the
                // stack exactly as it was on entry; without it each call would leave two extra
                // values behind.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes one XML node to the Lua function and converts its single result to
        /// QuestObjectiveConfig; the argument count given to lua_pcall must equal the number of
        /// pushes, here one.
        /// </summary>
        public QuestObjectiveConfig QuestObjectiveConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                // Push picks its conversion from the static type BXmlNode; the node lands at
                // errFunc + 2 and becomes the Lua function's first argument.
                translator.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Even with an argument the result still appears at errFunc + 1, because lua_pcall
                // removes the function and its arguments before placing results at the function's
                // old slot.
                QuestObjectiveConfig __gen_ret =(QuestObjectiveConfig) translator.GetObject(L, errFunc + 1, typeof(QuestObjectiveConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes a node iterator and expects a whole list back; the list arrives as one Lua value
        /// and is converted by a single GetObject call, then cast to
        /// List&lt;QuestObjectiveConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<QuestObjectiveConfig> SystemCollectionsGenericList_1QuestObjectiveConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<QuestObjectiveConfig> __gen_ret =(System.Collections.Generic.List<QuestObjectiveConfig>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<QuestObjectiveConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same one-node-in, one-result-out shape as the QuestObjectiveConfig overload, with the
        /// result cast to QuestPrereqConfig.
        /// </summary>
        public QuestPrereqConfig QuestPrereqConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                QuestPrereqConfig __gen_ret =(QuestPrereqConfig) translator.GetObject(L, errFunc + 1, typeof(QuestPrereqConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Iterator in, list out; the returned reference is taken while the slot at errFunc + 1
        /// still holds it, before lua_settop discards it.
        /// </summary>
        public System.Collections.Generic.List<QuestPrereqConfig> SystemCollectionsGenericList_1QuestPrereqConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<QuestPrereqConfig> __gen_ret =(System.Collections.Generic.List<QuestPrereqConfig>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<QuestPrereqConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One iterator argument and one list result, cast to List&lt;ShareQuestConfig&gt;; any Lua
        /// error skips the cast and surfaces as an exception instead.
        /// </summary>
        public System.Collections.Generic.List<ShareQuestConfig> SystemCollectionsGenericList_1ShareQuestConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<ShareQuestConfig> __gen_ret =(System.Collections.Generic.List<ShareQuestConfig>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ShareQuestConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes a single node and casts the one result to ShareQuestConfig, keeping the one-push,
        /// one-argument count in step with lua_pcall.
        /// </summary>
        public ShareQuestConfig ShareQuestConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ShareQuestConfig __gen_ret =(ShareQuestConfig) translator.GetObject(L, errFunc + 1, typeof(ShareQuestConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Because self is declared as object, PushAny chooses the Lua representation from the
        /// value's runtime type at call time rather than from a fixed C# type.
        /// </summary>
        public Quest Quest(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                // self becomes the first Lua argument, so the Lua function receives the instance
                // as its first parameter.
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Quest __gen_ret =(Quest) translator.GetObject(L, errFunc + 1, typeof(Quest));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Shares its name with a three-argument overload further down; C# picks between them by
        /// argument list, and each pushes a different number of Lua arguments to the same
        /// referenced function.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, double> SystemCollectionsGenericDictionary_2TagEnumSystemDouble(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The single Lua result must convert as a whole to Dictionary<TagEnum, double>, or
                // the cast throws.
                System.Collections.Generic.Dictionary<TagEnum, double> __gen_ret =(System.Collections.Generic.Dictionary<TagEnum, double>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, double>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Three arguments and no result: self goes through PushAny, the TagEnum through the typed
        /// Push, and the double straight onto the stack as a Lua number.
        /// </summary>
        public void SystemVoid(object self, TagEnum questName, double timeStamp)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, questName);
                // timeStamp bypasses the translator and is pushed directly as a Lua number, as the
                // third argument.
                LuaDLL.Lua.lua_pushnumber(L, timeStamp);
                
                // nresults is 0, so after a successful call nothing is left above the handler and
                // there is no slot to read.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // With no result to read, this truncation only pops the handler, but it is still
                // needed to return the stack to its height on entry.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// self and questList are both declared object and go through PushAny, while diff uses the
        /// typed Push; all three arrive in declaration order, so the count of 3 in lua_pcall must
        /// track these pushes.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum, double> SystemCollectionsGenericDictionary_2TagEnumSystemDouble(object self, object questList, TagEnum diff)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, questList);
                translator.Push(L, diff);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum, double> __gen_ret =(System.Collections.Generic.Dictionary<TagEnum, double>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum, double>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same zero-argument shape as QuestMgr(): only the function is pushed, and the single
        /// result at errFunc + 1 is cast to TimedQuestMgr.
        /// </summary>
        public TimedQuestMgr TimedQuestMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                TimedQuestMgr __gen_ret =(TimedQuestMgr) translator.GetObject(L, errFunc + 1, typeof(TimedQuestMgr));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Selected when the argument is a TagEnum; the value is pushed with the typed Push, and
        /// the result is cast to NationConfig like the BXmlNode overload below, though the Lua
        /// function receives a different kind of argument.
        /// </summary>
        public NationConfig NationConfig(TagEnum nationId)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nationId);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                NationConfig __gen_ret =(NationConfig) translator.GetObject(L, errFunc + 1, typeof(NationConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The returned value has to convert in one step to a dictionary whose values are lists of
        /// DisplayAssetConfig; a mismatch at either level shows up as a failed cast here.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DisplayAssetConfig>> SystemCollectionsGenericDictionary_2SystemStringSystemCollectionsGenericList_1DisplayAssetConfig(BXmlNodeIterator list)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, list);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DisplayAssetConfig>> __gen_ret =(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DisplayAssetConfig>>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<DisplayAssetConfig>>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Node-based overload: the BXmlNode is the single argument, and the single result is cast
        /// to NationConfig.
        /// </summary>
        public NationConfig NationConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                NationConfig __gen_ret =(NationConfig) translator.GetObject(L, errFunc + 1, typeof(NationConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Iterator in, list of NationConfig out; as elsewhere, errors raise before any cast is
        /// attempted.
        /// </summary>
        public System.Collections.Generic.List<NationConfig> SystemCollectionsGenericList_1NationConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, nodes);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<NationConfig> __gen_ret =(System.Collections.Generic.List<NationConfig>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<NationConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes only self through PushAny and expects one result convertible to
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> SystemCollectionsGenericDictionary_2SystemStringSystemString(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<string, string> __gen_ret =(System.Collections.Generic.Dictionary<string, string>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, string>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// No arguments: only the function is on the stack above the handler when lua_pcall runs,
        /// and the one result is cast to SystemNoticeWin.
        /// </summary>
        public SystemNoticeWin SystemNoticeWin()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SystemNoticeWin __gen_ret =(SystemNoticeWin) translator.GetObject(L, errFunc + 1, typeof(SystemNoticeWin));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and expects a list of string-keyed dictionaries back; the whole nested
        /// structure is converted by one GetObject call.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> SystemCollectionsGenericList_1SystemCollectionsGenericDictionary_2SystemStringSystemObject(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> __gen_ret =(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Four Lua arguments: self plus three floats. Each float goes to lua_pushnumber and is
        /// pushed as a Lua number, so a value such as 0.1f reaches Lua with the float's own value,
        /// about 0.100000001, not 0.1.
        /// </summary>
        public void SystemVoid(object self, float eco, float def, float arm)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushnumber(L, eco);
                LuaDLL.Lua.lua_pushnumber(L, def);
                LuaDLL.Lua.lua_pushnumber(L, arm);
                
                // The count 4 is self plus eco, def and arm, and nresults 0 means nothing is
                // returned; adding or removing a pushed value requires changing this count.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Two arguments, self and rank, and one boolean result.
        /// </summary>
        public bool SystemBoolean(object self, AllianceRank rank)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, rank);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_toboolean follows Lua truthiness: only nil and false give false, so a Lua
                // result of 0 or an empty string yields true.
                bool __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and reads one result as AllianceRank.
        /// </summary>
        public AllianceRank AllianceRank(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read through the typed translator.Get overload into the out
                // variable, rather than through GetObject and a cast as in most methods here.
                AllianceRank __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and casts the single result to LeagueObj.
        /// </summary>
        public LeagueObj LeagueObj(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LeagueObj __gen_ret =(LeagueObj) translator.GetObject(L, errFunc + 1, typeof(LeagueObj));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and casts the single result to SummonObj.
        /// </summary>
        public SummonObj SummonObj(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SummonObj __gen_ret =(SummonObj) translator.GetObject(L, errFunc + 1, typeof(SummonObj));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two arguments, self and xp; the double is pushed directly as a Lua number.
        /// </summary>
        public int SystemInt32(object self, double xp)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushnumber(L, xp);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // xlua_tointeger turns the result slot into an int directly, without going through
                // the translator.
                int __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and casts the single result to PlayerInfoData.
        /// </summary>
        public PlayerInfoData PlayerInfoData(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                PlayerInfoData __gen_ret =(PlayerInfoData) translator.GetObject(L, errFunc + 1, typeof(PlayerInfoData));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and casts the single result to HeroMgr.
        /// </summary>
        public HeroMgr HeroMgr(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HeroMgr __gen_ret =(HeroMgr) translator.GetObject(L, errFunc + 1, typeof(HeroMgr));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The two bools become Lua booleans through lua_pushboolean, after self, giving three
        /// arguments in declaration order.
        /// </summary>
        public object SystemObject(object self, bool savePlayerId, bool isWorldWar)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.lua_pushboolean(L, savePlayerId);
                LuaDLL.Lua.lua_pushboolean(L, isWorldWar);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is requested as typeof(object), so GetObject chooses a C#
                // representation for whatever Lua returned and no cast follows.
                object __gen_ret = translator.GetObject(L, errFunc + 1, typeof(object));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Passes self and expects one result convertible to List&lt;FuzzedLong&gt;.
        /// </summary>
        public System.Collections.Generic.List<FuzzedLong> SystemCollectionsGenericList_1FuzzedLong(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<FuzzedLong> __gen_ret =(System.Collections.Generic.List<FuzzedLong>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<FuzzedLong>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two arguments, self and rank, and no result; the rank goes through the typed Push.
        /// </summary>
        public void SystemVoid(object self, AllianceRank rank)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, rank);
                
                // nresults 0: the following settop only has to remove the handler.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Passes self and casts the single result to Clan2.
        /// </summary>
        public Clan2 Clan2(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Clan2 __gen_ret =(Clan2) translator.GetObject(L, errFunc + 1, typeof(Clan2));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// button is declared object and goes through PushAny, while the ButtonState value uses the
        /// typed Push; three arguments, no result.
        /// </summary>
        public void SystemVoid(object self, object button, SettingsWinController.ButtonState state)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, button);
                translator.Push(L, state);
                
                // The argument count 3 matches self, button and state as pushed above.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                
            }
        }
        
        /// <summary>
        /// Passes the node iterator and expects a list of SummonAnimalsConfig back as one converted
        /// value.
        /// </summary>
        public System.Collections.Generic.List<SummonAnimalsConfig> SystemCollectionsGenericList_1SummonAnimalsConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNodeList);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<SummonAnimalsConfig> __gen_ret =(System.Collections.Generic.List<SummonAnimalsConfig>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SummonAnimalsConfig>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Node overload of SummonAnimalsConfig: the BXmlNode is pushed with the typed Push as the
        /// only argument.
        /// </summary>
        public SummonAnimalsConfig SummonAnimalsConfig(BXmlNode xmlNode)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.Push(L, xmlNode);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SummonAnimalsConfig __gen_ret =(SummonAnimalsConfig) translator.GetObject(L, errFunc + 1, typeof(SummonAnimalsConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Shares its name and return type with the BXmlNode overload, so the argument's C# type
        /// alone decides which one is called.
        /// </summary>
        public SummonAnimalsConfig SummonAnimalsConfig(int _age)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                // _age is pushed with xlua_pushinteger, not the translator, and reaches Lua as its
                // single argument.
                LuaDLL.Lua.xlua_pushinteger(L, _age);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SummonAnimalsConfig __gen_ret =(SummonAnimalsConfig) translator.GetObject(L, errFunc + 1, typeof(SummonAnimalsConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same int argument as the overload above, but the one result must convert to
        /// List&lt;SummonAnimalsConfig.SummonWeight&gt;, the nested type declared inside
        /// SummonAnimalsConfig.
        /// </summary>
        public System.Collections.Generic.List<SummonAnimalsConfig.SummonWeight> SystemCollectionsGenericList_1SummonAnimalsConfigSummonWeight(int _age)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                LuaDLL.Lua.xlua_pushinteger(L, _age);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // As in every method, the result is read from errFunc + 1 before the stack is cut
                // back to errFunc - 1.
                System.Collections.Generic.List<SummonAnimalsConfig.SummonWeight> __gen_ret =(System.Collections.Generic.List<SummonAnimalsConfig.SummonWeight>) translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SummonAnimalsConfig.SummonWeight>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
    }
}
