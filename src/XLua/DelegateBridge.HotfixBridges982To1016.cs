/*
 * Methods of the partial DelegateBridge class that let C# code call the Lua function held in
 * luaReference with a fixed parameter list and get its result back as a typed C# value. Every
 * method follows the same sequence under luaEnv.luaEnvLock: push the error handler, push the
 * referenced function, push each argument with the matching translator or LuaAPI call, run
 * lua_pcall with matching argument and result counts, convert the result slot, then cut the stack
 * back to its height before the call. Methods differ only in how arguments are pushed and how the
 * return value is read. Each method is named after its C# return type, so several share a name and
 * are told apart only by parameter types.
 */
namespace XLua
{
    using LuaAPI = XLua.LuaDLL.Lua;

    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Passes an XML node iterator to the Lua function and expects a List&lt;PveLootConfig&gt;
        /// back; the steps below are the sequence every other method in this class repeats, so they
        /// are explained here once.
        /// </summary>
        public System.Collections.Generic.List<PveLootConfig> SystemCollectionsGenericList_1PveLootConfig(BXmlNodeIterator xmlNodeList)
        {
            // The Lua state is shared by everything that holds luaEnv, so the whole push-call-pop
            // sequence runs inside luaEnvLock; two threads interleaving pushes on the same stack
            // would pass each other's arguments and read each other's results.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Pushes the error handler and returns its stack index, and all later positions
                // are fixed relative to it: errFunc - 1 is the stack height before this method
                // touched the stack, and errFunc + 1 is where the called function and later its
                // result sit. Example: if the stack held 3 values, errFunc is 4, the function goes
                // to 5, and after the call the single result is at 5.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // Pushes the Lua function behind luaReference; it must go on before its arguments
                // because lua_pcall expects the function directly below them.
                LuaAPI.lua_getref(L, luaReference);
                // The iterator is cast to object so the object overload of Push handles it; it is
                // the only argument, matching the argument count of 1 below.
                translator.Push(L, (object)xmlNodeList);
                // Runs the function with 1 argument and 1 result, using errFunc as the message
                // handler. A nonzero status means the Lua code raised an error; that path receives
                // errFunc - 1 and no result is read. On success Lua pops the function and argument
                // and leaves exactly one value at errFunc + 1, padding with nil if the function
                // returned nothing and dropping any extra returns.
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Converts the value at errFunc + 1 to the requested list type; the explicit cast
                // throws InvalidCastException if the converted object is some other type.
                var ret = (System.Collections.Generic.List<PveLootConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<PveLootConfig>));
                // Restores the height from before the call, removing both the error handler and
                // the result; without this each call would leave two values behind and the stack
                // would grow with every invocation.
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Same sequence as the method above; only the element type the Lua result is converted to
        /// differs, here the nested LootData type.
        /// </summary>
        public System.Collections.Generic.List<PveLootConfig.LootData> SystemCollectionsGenericList_1PveLootConfigLootData(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)xmlNodeList);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<PveLootConfig.LootData>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<PveLootConfig.LootData>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Third XML-list variant; the result must convert to a list of the nested LootItem type,
        /// so a Lua function returning a list of another element type fails at the cast.
        /// </summary>
        public System.Collections.Generic.List<PveLootConfig.LootItem> SystemCollectionsGenericList_1PveLootConfigLootItem(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)xmlNodeList);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<PveLootConfig.LootItem>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<PveLootConfig.LootItem>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Takes its argument as object, so it is pushed with PushAny rather than the cast-and-Push
        /// used for the XML arguments; the result is a single PveLootConfig, not a list.
        /// </summary>
        public PveLootConfig PveLootConfig(object chapter)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // chapter is handed over without a cast, leaving the Lua representation to the
                // translator and the runtime type of the value.
                translator.PushAny(L, chapter);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (PveLootConfig)translator.GetObject(L, errFunc + 1, typeof(PveLootConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// First of three CTWEventConfig overloads; the compiler picks by the static type of the
        /// argument, so a call with a BXmlNode reaches this one even though the object overload
        /// further down could also accept it.
        /// </summary>
        public CTWEventConfig CTWEventConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)node);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// The TagEnum id is cast to object before pushing, taking the same Push path as the XML
        /// node arguments.
        /// </summary>
        public CTWEventConfig CTWEventConfig(TagEnum ctwEventID)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)ctwEventID);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// List counterpart of the CTWEventConfig overloads; the Lua function receives the iterator
        /// itself as one argument and must return the complete list as its single result.
        /// </summary>
        public System.Collections.Generic.List<CTWEventConfig> SystemCollectionsGenericList_1CTWEventConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)xmlNodeList);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<CTWEventConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CTWEventConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// First of three CTWEventLevelConfig overloads, taking a node, an int and a TagEnum; all
        /// call the same luaReference, so the Lua side receives a different kind of argument
        /// depending on which overload the caller used.
        /// </summary>
        public CTWEventLevelConfig CTWEventLevelConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)node);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// The int is pushed with xlua_pushinteger instead of the translator, so it arrives as a
        /// plain Lua integer; the translator local is still needed afterwards to convert the
        /// result.
        /// </summary>
        public CTWEventLevelConfig CTWEventLevelConfig(int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, level);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// TagEnum variant of the level lookup; identical to the int overload except for how the
        /// argument is pushed.
        /// </summary>
        public CTWEventLevelConfig CTWEventLevelConfig(TagEnum ctwEventId)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)ctwEventId);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventLevelConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// List variant for level configs, following the same XML-list pattern as the loot and
        /// event lists.
        /// </summary>
        public System.Collections.Generic.List<CTWEventLevelConfig> SystemCollectionsGenericList_1CTWEventLevelConfig(BXmlNodeIterator xmlNodeList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)xmlNodeList);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<CTWEventLevelConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<CTWEventLevelConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Third CTWEventConfig overload; its parameter is typed object and pushed with PushAny, so
        /// a call whose argument has a static type other than BXmlNode or TagEnum lands here.
        /// </summary>
        public CTWEventConfig CTWEventConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (CTWEventConfig)translator.GetObject(L, errFunc + 1, typeof(CTWEventConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Two-argument call returning bool. self goes first through PushAny, then the DateTime
        /// cast to object; push order is the Lua parameter order, so swapping the two lines changes
        /// what the Lua function sees.
        /// </summary>
        public bool SystemBoolean(object self, System.DateTime timeToCheck)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)timeToCheck);
                // The argument count is 2 here, matching the two pushes; a mismatch would make
                // lua_pcall treat a different stack slot as the function.
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_toboolean applies Lua truthiness: only nil and false give false, so a Lua
                // function returning 0 or an empty string makes this method return true. No
                // translator conversion or cast is involved.
                bool ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Returns nothing, so lua_pcall is asked for 0 results and no value is read.
        /// </summary>
        public void SystemVoid(object self, System.DateTime time)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)time);
                if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Still required with no result, because the error handler pushed at errFunc must
                // be removed.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Four arguments pushed in signature order: self and callback through PushAny, the two
        /// TagEnum values cast to object through Push, giving the count of 4 passed to lua_pcall.
        /// </summary>
        public void SystemVoid(object self, TagEnum _general, TagEnum _spell, object callback)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)_general);
                translator.Push(L, (object)_spell);
                translator.PushAny(L, callback);
                if (LuaAPI.lua_pcall(L, 4, 0, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Zero-argument form: the function is pushed and called at once with an argument count of
        /// 0, and its single result is converted to MerchantMgr.
        /// </summary>
        public MerchantMgr MerchantMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                if (LuaAPI.lua_pcall(L, 0, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (MerchantMgr)translator.GetObject(L, errFunc + 1, typeof(MerchantMgr));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Emulates a ref parameter: the current list is passed to Lua as the second argument, and
        /// after a successful call the function's single return value is converted and written back
        /// into itemList. A Lua function that returns nothing leaves nil in the result slot, and
        /// that nil is what gets converted and assigned.
        /// </summary>
        public void SystemVoid(object self, ref System.Collections.Generic.List<RecipeConfig> itemList)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)itemList);
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The write-back has to happen before lua_settop, which discards the result slot.
                itemList = (System.Collections.Generic.List<RecipeConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<RecipeConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Same ref write-back for a GameObject; after a successful call the caller's variable
        /// takes the converted return value, so a Lua function meant to keep the prefab unchanged
        /// must return the one it received.
        /// </summary>
        public void SystemVoid(object self, ref UnityEngine.GameObject _slotPrefab)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)_slotPrefab);
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                _slotPrefab = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }

        /// <summary>
        /// Passes self only and converts the result to List&lt;IReplayCommand&gt;; the element type
        /// is an interface, so the list's items may be of any class implementing it.
        /// </summary>
        public System.Collections.Generic.List<IReplayCommand> SystemCollectionsGenericList_1IReplayCommand(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<IReplayCommand>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<IReplayCommand>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// The result is typed as ICollection rather than List, so the cast succeeds for any
        /// converted object that implements ICollection&lt;EntityController&gt;.
        /// </summary>
        public System.Collections.Generic.ICollection<EntityController> SystemCollectionsGenericICollection_1EntityController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.ICollection<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.ICollection<EntityController>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Single self argument and single ReplayTester result, the same layout as the other
        /// self-only methods.
        /// </summary>
        public ReplayTester ReplayTester(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (ReplayTester)translator.GetObject(L, errFunc + 1, typeof(ReplayTester));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Node overload for SpellConfig; its list form taking a BXmlNodeIterator follows a few
        /// methods below.
        /// </summary>
        public SpellConfig SpellConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)node);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (SpellConfig)translator.GetObject(L, errFunc + 1, typeof(SpellConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Two arguments, self through PushAny and _level as a Lua integer, matching the count of 2
        /// passed to lua_pcall.
        /// </summary>
        public System.Collections.Generic.List<SpellAdditon> SystemCollectionsGenericList_1SpellAdditon(object self, int _level)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, _level);
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SpellAdditon>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpellAdditon>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Same arguments as the SpellAdditon method above but converts to
        /// List&lt;SimpleKeyPair&gt;; it shares its name with the BXmlNodeIterator overload further
        /// down and is told apart by parameter types.
        /// </summary>
        public System.Collections.Generic.List<SimpleKeyPair> SystemCollectionsGenericList_1SimpleKeyPair(object self, int _level)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, _level);
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SimpleKeyPair>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SimpleKeyPair>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Iterator overload returning List&lt;SpellConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<SpellConfig> SystemCollectionsGenericList_1SpellConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SpellConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpellConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Level lookup taking self and an int; a second SpellLevelConfig overload takes a BXmlNode
        /// instead.
        /// </summary>
        public SpellLevelConfig SpellLevelConfig(object self, int level)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);
                if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (SpellLevelConfig)translator.GetObject(L, errFunc + 1, typeof(SpellLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Node-to-config form for SpellEffectConfig, pushing the node cast to object.
        /// </summary>
        public SpellEffectConfig SpellEffectConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)node);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (SpellEffectConfig)translator.GetObject(L, errFunc + 1, typeof(SpellEffectConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// List form of the SpellEffectConfig conversion.
        /// </summary>
        public System.Collections.Generic.List<SpellEffectConfig> SystemCollectionsGenericList_1SpellEffectConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SpellEffectConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpellEffectConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Self-only call whose result is converted to SpellFactoryHelperConfig.
        /// </summary>
        public SpellFactoryHelperConfig SpellFactoryHelperConfig(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (SpellFactoryHelperConfig)translator.GetObject(L, errFunc + 1, typeof(SpellFactoryHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// BXmlNode overload of SpellLevelConfig; the other overload takes two parameters, so the
        /// two never compete in overload resolution.
        /// </summary>
        public SpellLevelConfig SpellLevelConfig(BXmlNode node)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)node);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (SpellLevelConfig)translator.GetObject(L, errFunc + 1, typeof(SpellLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Iterator overload whose result is converted to a list of TagEnum values.
        /// </summary>
        public System.Collections.Generic.List<TagEnum> SystemCollectionsGenericList_1TagEnum(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TagEnum>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Iterator overload of SystemCollectionsGenericList_1SimpleKeyPair; a call with a
        /// BXmlNodeIterator resolves here, while a call with (object, int) resolves to the earlier
        /// one.
        /// </summary>
        public System.Collections.Generic.List<SimpleKeyPair> SystemCollectionsGenericList_1SimpleKeyPair(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SimpleKeyPair>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SimpleKeyPair>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Iterator overload of SystemCollectionsGenericList_1SpellAdditon, the counterpart of the
        /// earlier (object, int) form.
        /// </summary>
        public System.Collections.Generic.List<SpellAdditon> SystemCollectionsGenericList_1SpellAdditon(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SpellAdditon>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpellAdditon>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Iterator overload returning List&lt;SpellLevelConfig&gt;.
        /// </summary>
        public System.Collections.Generic.List<SpellLevelConfig> SystemCollectionsGenericList_1SpellLevelConfig(BXmlNodeIterator nodes)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, (object)nodes);
                if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                var ret = (System.Collections.Generic.List<SpellLevelConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<SpellLevelConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }

        /// <summary>
        /// Eight-argument call returning bool. Arguments go onto the stack in signature order
        /// through four push paths: PushAny for self, Push with an object cast for the two TagEnum
        /// values, lua_pushboolean for the four flags, and PushUnityEngineVector3 for the position,
        /// which takes the struct without a cast to object. Counting them gives 1 + 2 + 4 + 1 = 8,
        /// the value passed to lua_pcall.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum spellGeneral, bool attack, TagEnum spellName, UnityEngine.Vector3 targetLocation, bool ignoreCooldown, bool ignoreSpellPoint, bool passive)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, (object)spellGeneral);
                LuaAPI.lua_pushboolean(L, attack);
                translator.Push(L, (object)spellName);
                translator.PushUnityEngineVector3(L, targetLocation);
                LuaAPI.lua_pushboolean(L, ignoreCooldown);
                LuaAPI.lua_pushboolean(L, ignoreSpellPoint);
                LuaAPI.lua_pushboolean(L, passive);
                if (LuaAPI.lua_pcall(L, 8, 1, errFunc) != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Read with Lua truthiness as in the DateTime overload: any result other than nil
                // or false, including 0, yields true.
                bool ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return ret;
            }
        }
    }
}
