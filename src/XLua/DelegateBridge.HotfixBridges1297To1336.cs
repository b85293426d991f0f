/*
 * Calls one Lua function, held in the Lua registry under luaReference, and converts its single
 * return value to the C# type each method is named after. Every method follows the same sequence
 * under luaEnv.luaEnvLock. It pushes the error handler stored under errorFuncRef, then the
 * function and its argument (self, or nothing in the parameterless UIPrefabFactory overload), and
 * runs lua_pcall. A failure goes to luaEnv.ThrowExceptionFromError. On success the result is read
 * through the shared ObjectTranslator and the Lua stack is cut back to its height before the call.
 * The methods keep no state of their own and differ only in the target type, plus the argument
 * count in one overload.
 */
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {



        /// <summary>
        /// Calls the Lua function held under luaReference with self as its only argument and
        /// returns the first result converted to LeagueBonusWinController. The other one-argument
        /// methods below repeat these steps with only the target type changed.
        /// </summary>
        public LeagueBonusWinController LeagueBonusWinController(System.Object self)
        {
            // The Lua state is one shared stack, so every push, call and pop below must happen
            // without another thread interleaving. A C# lock is reentrant on the same thread. Lua
            // code that calls back into C# and reaches another method here on this thread
            // re-enters the lock rather than blocking on it.
            lock (luaEnv.luaEnvLock)
            {
                // L is the native pointer to the shared lua_State that every Lua API call here
                // takes. It is read only once the lock is held.
                System.IntPtr L = luaEnv.L;
                // oldTop is the stack index of the error handler just pushed, and every later
                // position is relative to it. Worked example: with 5 values already on the stack,
                // the handler lands at 6, so oldTop is 6. The function then goes to 7 and self to
                // 8.
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // The function must be pushed before its argument, because lua_pcall expects the
                // callee directly below its arguments. It therefore sits at oldTop + 1.
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                // self is declared only as object, so the translator, not the static type, decides
                // how it is represented in Lua.
                translator.PushAny(L, self);
                // The counts 1 and 1 mean one argument and one result, and oldTop names the
                // handler's slot as the message handler. On success, the function and its argument
                // are replaced by a single value at oldTop + 1, which is slot 7 in the example
                // above.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                // Any non-zero status means failure: a runtime error, an out-of-memory error, or
                // an error raised inside the handler itself.
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The result must be read before lua_settop below discards it. typeof tells the
                // translator which C# type to convert the Lua value to; the cast then only narrows
                // the returned object.
                LeagueBonusWinController __gen_ret = (LeagueBonusWinController)translator.GetObject(L, oldTop + 1, typeof(LeagueBonusWinController));
                // oldTop - 1 is the height before the handler was pushed, so this drops the
                // handler and the result together; in the example it restores the stack to 5. The
                // error path hands ThrowExceptionFromError the same level.
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same steps as LeagueBonusWinController, converting the result to LevelUpWinController.
        /// Only the return type, the cast and the typeof argument name the type, so those three
        /// must change together when this pattern is copied for another type.
        /// </summary>
        public LevelUpWinController LevelUpWinController(System.Object self)
        {
            // The lock is held for the whole Lua call. Another thread entering any method in this
            // file on the same environment waits until this function has returned.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LevelUpWinController __gen_ret = (LevelUpWinController)translator.GetObject(L, oldTop + 1, typeof(LevelUpWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LibraryTreeWinController LibraryTreeWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // load_error_func runs before anything else is pushed. That keeps the handler
                // below the callee, where lua_pcall finds it by the index returned here.
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LibraryTreeWinController __gen_ret = (LibraryTreeWinController)translator.GetObject(L, oldTop + 1, typeof(LibraryTreeWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LinkDeviceWinController LinkDeviceWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                // The translator is fetched from luaEnv inside the lock on each call rather than
                // kept in a field. It comes from the same environment object as L.
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LinkDeviceWinController __gen_ret = (LinkDeviceWinController)translator.GetObject(L, oldTop + 1, typeof(LinkDeviceWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LoadingGlobeWinController LoadingGlobeWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // luaReference is the registry key for the wrapped function. lua_getref copies
                // that function onto the stack without removing it from the registry, so the same
                // method can be called again.
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LoadingGlobeWinController __gen_ret = (LoadingGlobeWinController)translator.GetObject(L, oldTop + 1, typeof(LoadingGlobeWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LoadingSnakeController LoadingSnakeController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // Because a message handler is given, it runs at the point of the error while the
                // Lua call stack is still intact. Its return value becomes the error object left
                // on the stack.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LoadingSnakeController __gen_ret = (LoadingSnakeController)translator.GetObject(L, oldTop + 1, typeof(LoadingSnakeController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LoadingWifiWinController LoadingWifiWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                // self is declared as object, so a value-type argument is boxed before PushAny
                // receives it.
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LoadingWifiWinController __gen_ret = (LoadingWifiWinController)translator.GetObject(L, oldTop + 1, typeof(LoadingWifiWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public LoadingWinController LoadingWinController(System.Object self)
        {
            // If an exception leaves this block, whether from the error path or from the
            // conversion, the lock statement still releases the monitor.
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LoadingWinController __gen_ret = (LoadingWinController)translator.GetObject(L, oldTop + 1, typeof(LoadingWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public MapEditorWinController MapEditorWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // All stack indices are offsets from oldTop, so the call works whatever a caller
                // has left on the stack, including an outer Lua call still in progress.
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                MapEditorWinController __gen_ret = (MapEditorWinController)translator.GetObject(L, oldTop + 1, typeof(MapEditorWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public MarketWinController MarketWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // A protected call catches any error raised while the Lua function runs and
                // returns it as a status code instead of unwinding through the C# frames.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                MarketWinController __gen_ret = (MarketWinController)translator.GetObject(L, oldTop + 1, typeof(MarketWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public MercWinController MercWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                // Zero is the Lua success status; only that value lets the conversion below run on
                // a valid result.
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                MercWinController __gen_ret = (MercWinController)translator.GetObject(L, oldTop + 1, typeof(MercWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public NationInfoWinController NationInfoWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                NationInfoWinController __gen_ret = (NationInfoWinController)translator.GetObject(L, oldTop + 1, typeof(NationInfoWinController));
                // On success the net stack change is zero. Three values were pushed, lua_pcall
                // turned the function and self into one result, and this removes the handler and
                // that result.
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public NationSelectWinController NationSelectWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                // The argument count 1 given to lua_pcall below counts this value as the
                // function's only argument.
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                NationSelectWinController __gen_ret = (NationSelectWinController)translator.GetObject(L, oldTop + 1, typeof(NationSelectWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ObjectViewWinController ObjectViewWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The value at oldTop + 1 is the function's return, not the argument. lua_pcall
                // has already replaced the function and self with it.
                ObjectViewWinController __gen_ret = (ObjectViewWinController)translator.GetObject(L, oldTop + 1, typeof(ObjectViewWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Keeps nothing between calls; only the luaReference and errorFuncRef fields carry over.
        /// Repeated calls therefore run the same Lua function with the same handler.
        /// </summary>
        public PickNameWinController PickNameWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                PickNameWinController __gen_ret = (PickNameWinController)translator.GetObject(L, oldTop + 1, typeof(PickNameWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// lua_pcall accepts any Lua value as the result. Whether it fits PlayerInfoWinController
        /// is settled only at the GetObject call.
        /// </summary>
        public PlayerInfoWinController PlayerInfoWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                PlayerInfoWinController __gen_ret = (PlayerInfoWinController)translator.GetObject(L, oldTop + 1, typeof(PlayerInfoWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ProfileWinController ProfileWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Worked example with an empty stack: the handler goes to 1, so oldTop is 1, and
                // the function and self go to 2 and 3. The result ends at 2, and lua_settop(L, 0)
                // then leaves the stack empty again.
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ProfileWinController __gen_ret = (ProfileWinController)translator.GetObject(L, oldTop + 1, typeof(ProfileWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as CrownPurchaseWinController.
        /// </summary>
        public CrownPurchaseWinController CrownPurchaseWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                CrownPurchaseWinController __gen_ret = (CrownPurchaseWinController)translator.GetObject(L, oldTop + 1, typeof(CrownPurchaseWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public QuestWinController QuestWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // If luaReference names no registry value, this pushes nil. lua_pcall then fails
                // with an attempt to call a nil value, reported through the error branch below.
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                QuestWinController __gen_ret = (QuestWinController)translator.GetObject(L, oldTop + 1, typeof(QuestWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// The target type here is RandomLevelBuilder rather than a window controller; the call
        /// sequence is unchanged.
        /// </summary>
        public RandomLevelBuilder RandomLevelBuilder(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                RandomLevelBuilder __gen_ret = (RandomLevelBuilder)translator.GetObject(L, oldTop + 1, typeof(RandomLevelBuilder));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ReplayHudController ReplayHudController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // With the result count fixed at 1, lua_pcall pads with nil when the function
                // returns nothing and drops any extra results. Slot oldTop + 1 therefore holds
                // exactly one value after every successful call.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ReplayHudController __gen_ret = (ReplayHudController)translator.GetObject(L, oldTop + 1, typeof(ReplayHudController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ReplayResultWinController ReplayResultWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The last argument is a stack index, not a count. Passing 0 here would mean no
                // message handler at all.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ReplayResultWinController __gen_ret = (ReplayResultWinController)translator.GetObject(L, oldTop + 1, typeof(ReplayResultWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ReplaysWinController ReplaysWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // __gen_ret is assigned before lua_settop and returned after it, so the converted
                // C# value is kept after the Lua slot it came from is discarded.
                ReplaysWinController __gen_ret = (ReplaysWinController)translator.GetObject(L, oldTop + 1, typeof(ReplaysWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as ResearchCompleteWinController.
        /// </summary>
        public ResearchCompleteWinController ResearchCompleteWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ResearchCompleteWinController __gen_ret = (ResearchCompleteWinController)translator.GetObject(L, oldTop + 1, typeof(ResearchCompleteWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ResearchWinController ResearchWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ResearchWinController __gen_ret = (ResearchWinController)translator.GetObject(L, oldTop + 1, typeof(ResearchWinController));
                // lua_settop to a lower index only discards values above it; nothing new is
                // pushed.
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public ResourcePurchaseWinController ResourcePurchaseWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                ResourcePurchaseWinController __gen_ret = (ResourcePurchaseWinController)translator.GetObject(L, oldTop + 1, typeof(ResourcePurchaseWinController));
                // Cutting only to oldTop would leave the handler behind, so the stack would grow
                // by one slot on every call.
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public RetrainArmyWinController RetrainArmyWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // Reading at oldTop + 1 reaches the same slot as the stack top would, since the
                // result is the only value above the handler at this point.
                RetrainArmyWinController __gen_ret = (RetrainArmyWinController)translator.GetObject(L, oldTop + 1, typeof(RetrainArmyWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as SettingsWinController.
        /// </summary>
        public SettingsWinController SettingsWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                SettingsWinController __gen_ret = (SettingsWinController)translator.GetObject(L, oldTop + 1, typeof(SettingsWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public SpecialDealWinController SpecialDealWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Every method in this file reads the same errorFuncRef field, so all of them use
                // one handler for a given bridge.
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                SpecialDealWinController __gen_ret = (SpecialDealWinController)translator.GetObject(L, oldTop + 1, typeof(SpecialDealWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as TollCollectorWinController.
        /// </summary>
        public TollCollectorWinController TollCollectorWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                TollCollectorWinController __gen_ret = (TollCollectorWinController)translator.GetObject(L, oldTop + 1, typeof(TollCollectorWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        public TrainGeneralWinController TrainGeneralWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The counts 1 and 1 follow from this method's signature, one object in and one
                // value out; only the handler index varies from call to call.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                TrainGeneralWinController __gen_ret = (TrainGeneralWinController)translator.GetObject(L, oldTop + 1, typeof(TrainGeneralWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as TrainNavWinController.
        /// </summary>
        public TrainNavWinController TrainNavWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                TrainNavWinController __gen_ret = (TrainNavWinController)translator.GetObject(L, oldTop + 1, typeof(TrainNavWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as TrainSpellsWinController.
        /// </summary>
        public TrainSpellsWinController TrainSpellsWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                TrainSpellsWinController __gen_ret = (TrainSpellsWinController)translator.GetObject(L, oldTop + 1, typeof(TrainSpellsWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as TrainTroopsWinController.
        /// </summary>
        public TrainTroopsWinController TrainTroopsWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                TrainTroopsWinController __gen_ret = (TrainTroopsWinController)translator.GetObject(L, oldTop + 1, typeof(TrainTroopsWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Overload for a Lua function called with no arguments. Nothing is pushed after
        /// lua_getref, so lua_pcall is told 0 arguments, while the single result is still read at
        /// oldTop + 1.
        /// </summary>
        public UIPrefabFactory UIPrefabFactory()
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                // Worked example: with 3 values on the stack, oldTop is 4 and the function goes to
                // 5. The result replaces the function at 5, which is oldTop + 1 as in the
                // one-argument methods, and lua_settop(L, 3) then restores the stack.
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 0, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                UIPrefabFactory __gen_ret = (UIPrefabFactory)translator.GetObject(L, oldTop + 1, typeof(UIPrefabFactory));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Shares its name with the overload above; C# chooses between them by argument count. This
        /// one passes self as the single Lua argument.
        /// </summary>
        public UIPrefabFactory UIPrefabFactory(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                UIPrefabFactory __gen_ret = (UIPrefabFactory)translator.GetObject(L, oldTop + 1, typeof(UIPrefabFactory));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as UnitTestWinController.
        /// </summary>
        public UnitTestWinController UnitTestWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                UnitTestWinController __gen_ret = (UnitTestWinController)translator.GetObject(L, oldTop + 1, typeof(UnitTestWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as UpgradeWinController.
        /// </summary>
        public UpgradeWinController UpgradeWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                UpgradeWinController __gen_ret = (UpgradeWinController)translator.GetObject(L, oldTop + 1, typeof(UpgradeWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as UseWinController.
        /// </summary>
        public UseWinController UseWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                UseWinController __gen_ret = (UseWinController)translator.GetObject(L, oldTop + 1, typeof(UseWinController));
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same one-argument pattern, returning the Lua result as VaultWinController.
        /// </summary>
        public VaultWinController VaultWinController(System.Object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int oldTop = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                XLua.LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                int __gen_error = XLua.LuaDLL.Lua.lua_pcall(L, 1, 1, oldTop);
                if(__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                VaultWinController __gen_ret = (VaultWinController)translator.GetObject(L, oldTop + 1, typeof(VaultWinController));
                // Restores the stack height from the start of the call before the lock is released
                // at the end of the block.
                XLua.LuaDLL.Lua.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }

    }
}
