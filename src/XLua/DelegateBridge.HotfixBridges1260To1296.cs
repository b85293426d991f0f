/*
 * Calls a Lua function held by this bridge from C#, one method per call signature. Each method
 * takes the environment lock, pushes the error handler and the referenced function, pushes the
 * arguments left to right, runs a protected call and then puts the Lua stack back to its size on
 * entry. The SystemVoid overloads differ only in parameter types and drop any Lua results. Each
 * method named after a controller type asks for exactly one result and converts it to that type.
 * All methods share the environment's state, lock and translator and the two references
 * errorFuncRef and luaReference, so the argument count given to lua_pcall must match the pushes
 * made just before it.
 */
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Passes five values to the Lua function and ignores anything it returns: self and node as
        /// arbitrary objects, troopAmount and levelOverride as Lua integers, and nationOverride
        /// through the translator's enum push, in that parameter order.
        /// </summary>
        public void SystemVoid(object self, object node, int troopAmount, int levelOverride, TagEnum nationOverride)
        {
            // Serializes use of the single Lua state with every other holder of luaEnvLock.
            // Monitor locks are reentrant, so a Lua callback into C# on this thread can take the
            // lock again, and the lock statement releases it even when an exception leaves the
            // block.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                // Pushes the error handler and returns its absolute stack index. Example: with 3
                // values already on the stack, errFunc is 4, the function lands at 5 and the five
                // arguments at 6 through 10.
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                // The function has to be pushed before its arguments, because lua_pcall looks for
                // it directly below the last nargs values.
                LuaDLL.Lua.lua_getref(L, luaReference);
                // PushAny picks the Lua form of each object from its runtime type, so self and
                // node can be any managed value the translator knows how to marshal.
                translator.PushAny(L, self);
                translator.PushAny(L, node);
                // Plain ints go through the integer push so Lua receives integral values rather
                // than floating-point numbers.
                LuaDLL.Lua.xlua_pushinteger(L, troopAmount);
                LuaDLL.Lua.xlua_pushinteger(L, levelOverride);
                // The enum goes through the typed Push overload instead of PushAny, which marshals
                // it by its static TagEnum type.
                translator.Push(L, nationOverride);
                
                // The 5 must equal the number of values pushed after the function; a different
                // count would make Lua treat the wrong stack slot as the function. Zero results
                // are requested, so a successful call leaves only the handler above the entry
                // level.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                {
                    // Receives the stack top from before the handler was pushed, which is the same
                    // level the settop below restores.
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                // Pops the handler and anything the call left, restoring the stack to its size on
                // entry; in the earlier example this is settop(3).
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Seven arguments: self, tittle and body as objects, the enum key fourth, amount as an
        /// integer, then the two callback objects. Lua receives them in exactly this push order.
        /// </summary>
        public void SystemVoid(object self, object tittle, object body, TagEnum key, int amount, object Operate, object CancelOperate)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, tittle);
                translator.PushAny(L, body);
                // The enum sits between object arguments here, so reordering these pushes would
                // shift every later Lua parameter by one.
                translator.Push(L, key);
                LuaDLL.Lua.xlua_pushinteger(L, amount);
                translator.PushAny(L, Operate);
                translator.PushAny(L, CancelOperate);
                
                // Seven pushes follow the function, matching the 7 passed as the argument count.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Four arguments; the bool travels as a native Lua boolean, so the Lua side sees true or
        /// false rather than a number.
        /// </summary>
        public void SystemVoid(object self, MarketItemCategory category, bool isCloseUIs, object BuSuccess)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.Push(L, category);
                // lua_pushboolean gives Lua a real boolean; in Lua only false and nil are falsy,
                // so a pushed false stays falsy and true stays truthy.
                LuaDLL.Lua.lua_pushboolean(L, isCloseUIs);
                translator.PushAny(L, BuSuccess);
                
                // Four values pushed, four declared; no results requested.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Five arguments like the first overload, but typed (object, int, int, TagEnum, object)
        /// instead of (object, object, int, int, TagEnum), so C# overload resolution keeps the two
        /// apart by argument types alone.
        /// </summary>
        public void SystemVoid(object self, int workersNeeded, int resourceAmount, TagEnum resourceKey, object callback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, workersNeeded);
                LuaDLL.Lua.xlua_pushinteger(L, resourceAmount);
                // resourceKey is pushed third after the two integers, matching its position in the
                // parameter list.
                translator.Push(L, resourceKey);
                translator.PushAny(L, callback);
                
                // Argument count 5 matches self, two integers, the enum and the callback.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Eight arguments, the most of any overload here: the five of the previous overload with
        /// categoryName, objectName and objectLevel inserted before callback, so callback becomes
        /// the eighth Lua parameter.
        /// </summary>
        public void SystemVoid(object self, int workersNeeded, int resourceAmount, TagEnum resourceKey, object categoryName, object objectName, int objectLevel, object callback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, workersNeeded);
                LuaDLL.Lua.xlua_pushinteger(L, resourceAmount);
                translator.Push(L, resourceKey);
                translator.PushAny(L, categoryName);
                translator.PushAny(L, objectName);
                // objectLevel is an int and uses the integer push, while the name arguments next
                // to it are plain objects.
                LuaDLL.Lua.xlua_pushinteger(L, objectLevel);
                translator.PushAny(L, callback);
                
                // Eight pushes follow the function; keep this number in step if an argument is
                // added or removed.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 8, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Seven arguments: amount and the enum type come right after self, followed by the same
        /// category, name, level and callback tail as the eight-argument overload.
        /// </summary>
        public void SystemVoid(object self, int amount, TagEnum type, object categoryName, object objectName, int objectLevel, object callback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                LuaDLL.Lua.xlua_pushinteger(L, amount);
                translator.Push(L, type);
                translator.PushAny(L, categoryName);
                translator.PushAny(L, objectName);
                LuaDLL.Lua.xlua_pushinteger(L, objectLevel);
                translator.PushAny(L, callback);
                
                // Seven values: self, amount, type, two names, objectLevel and callback.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Four arguments, with x and y passed as Lua numbers between self and parent.
        /// </summary>
        public void SystemVoid(object self, float x, float y, object parent)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                // The float is widened to double for Lua's number type, so a value such as 0.1f
                // reaches Lua as 0.100000001490116 and not as exactly 0.1.
                LuaDLL.Lua.lua_pushnumber(L, x);
                LuaDLL.Lua.lua_pushnumber(L, y);
                translator.PushAny(L, parent);
                
                // Four pushes, so the count is 4.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Six arguments: two text objects, the autoClose flag as a boolean, the delay as a Lua
        /// number, then one callback object.
        /// </summary>
        public void SystemVoid(object self, object title, object body, bool autoClose, float secondsToAutoClose, object okCallback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                LuaDLL.Lua.lua_pushboolean(L, autoClose);
                // secondsToAutoClose is widened from float to double on the way into Lua.
                LuaDLL.Lua.lua_pushnumber(L, secondsToAutoClose);
                translator.PushAny(L, okCallback);
                
                // Six pushes match the 6 passed here.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Same first six arguments as the previous overload, with noCallback appended as the
        /// seventh. Keeping the shared prefix in the same order lets a Lua function written for
        /// either shape read the first six the same way.
        /// </summary>
        public void SystemVoid(object self, object title, object body, bool autoClose, float secondsToAutoClose, object okCallback, object noCallback)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                translator.PushAny(L, title);
                translator.PushAny(L, body);
                LuaDLL.Lua.lua_pushboolean(L, autoClose);
                LuaDLL.Lua.lua_pushnumber(L, secondsToAutoClose);
                translator.PushAny(L, okCallback);
                // The extra callback is pushed last, so it becomes the seventh Lua parameter.
                translator.PushAny(L, noCallback);
                
                // Seven arguments now, one more than the six-argument dialog overload.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                }
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        /// <summary>
        /// Calls the Lua function with self only and returns its single result converted to
        /// AccountSyncWinController. Unlike the SystemVoid overloads it asks lua_pcall for one
        /// result.
        /// </summary>
        public AccountSyncWinController AccountSyncWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // Requesting one result makes Lua replace the function and its argument with
                // exactly one value, padding with nil if none is returned. Example: with errFunc
                // at 4, the function sits at 5 and self at 6, and after the call the result is at
                // 5.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                // Without braces only the error call depends on the status; a successful call goes
                // straight on to read the result.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result is read at errFunc + 1, the slot the function occupied, before settop
                // discards it. If the translator yields null, the cast passes null through; a
                // non-null object of another type makes the cast throw InvalidCastException.
                AccountSyncWinController __gen_ret = (AccountSyncWinController)translator.GetObject(L, errFunc + 1, typeof(AccountSyncWinController));
                // Drops the result and the handler only after the value has been copied into
                // managed code.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Same single-result pattern, converting the Lua result to ExchangeCodrExtra; self is the
        /// only argument.
        /// </summary>
        public ExchangeCodrExtra ExchangeCodrExtra(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Reading the result must come before the settop below, which removes the slot at
                // errFunc + 1.
                ExchangeCodrExtra __gen_ret = (ExchangeCodrExtra)translator.GetObject(L, errFunc + 1, typeof(ExchangeCodrExtra));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua function's result as an AchievementWinController, with self as the only
        /// argument.
        /// </summary>
        public AchievementWinController AchievementWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // One argument in, one result out; changing either count moves where the result
                // lands relative to errFunc.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementWinController __gen_ret = (AchievementWinController)translator.GetObject(L, errFunc + 1, typeof(AchievementWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to PopupWinController.
        /// </summary>
        public PopupWinController PopupWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The cast sits on top of GetObject's conversion, so a Lua value of an unrelated
                // type fails here rather than inside Lua.
                PopupWinController __gen_ret = (PopupWinController)translator.GetObject(L, errFunc + 1, typeof(PopupWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as an AllianceWinController, following the same push, call, read,
        /// reset order.
        /// </summary>
        public AllianceWinController AllianceWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // errFunc + 1 is valid only because exactly one result was requested.
                AllianceWinController __gen_ret = (AllianceWinController)translator.GetObject(L, errFunc + 1, typeof(AllianceWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single result to AttackHistoryLoginWinController.
        /// </summary>
        public AttackHistoryLoginWinController AttackHistoryLoginWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // self is the one argument, so nargs is 1.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                AttackHistoryLoginWinController __gen_ret = (AttackHistoryLoginWinController)translator.GetObject(L, errFunc + 1, typeof(AttackHistoryLoginWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as an AttackHistoryWinController.
        /// </summary>
        public AttackHistoryWinController AttackHistoryWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The value is taken from the stack before cleanup so the return does not depend
                // on a slot that settop has removed.
                AttackHistoryWinController __gen_ret = (AttackHistoryWinController)translator.GetObject(L, errFunc + 1, typeof(AttackHistoryWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to BattlePrepWinController.
        /// </summary>
        public BattlePrepWinController BattlePrepWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // If the Lua function returns several values, only the first is kept because
                // nresults is 1.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                BattlePrepWinController __gen_ret = (BattlePrepWinController)translator.GetObject(L, errFunc + 1, typeof(BattlePrepWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a BattleWinController.
        /// </summary>
        public BattleWinController BattleWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // If the Lua function returns nothing, the slot holds nil, which the translator
                // converts before the cast.
                BattleWinController __gen_ret = (BattleWinController)translator.GetObject(L, errFunc + 1, typeof(BattleWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the Lua result to ChatWinController.
        /// </summary>
        public ChatWinController ChatWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // Same protected-call contract: status 0 means success and anything else goes to
                // the error path.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ChatWinController __gen_ret = (ChatWinController)translator.GetObject(L, errFunc + 1, typeof(ChatWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a FriendChatWinController.
        /// </summary>
        public FriendChatWinController FriendChatWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The requested type is passed to GetObject as well as used in the cast, so the
                // translator knows the target type while converting.
                FriendChatWinController __gen_ret = (FriendChatWinController)translator.GetObject(L, errFunc + 1, typeof(FriendChatWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to ChatSettingWinController.
        /// </summary>
        public ChatSettingWinController ChatSettingWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ChatSettingWinController __gen_ret = (ChatSettingWinController)translator.GetObject(L, errFunc + 1, typeof(ChatSettingWinController));
                // Restores the stack to its size on entry, so repeated calls do not grow it.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a ClanInfoWinController.
        /// </summary>
        public ClanInfoWinController ClanInfoWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // The error handler at errFunc runs inside Lua before pcall returns a non-zero
                // status.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                ClanInfoWinController __gen_ret = (ClanInfoWinController)translator.GetObject(L, errFunc + 1, typeof(ClanInfoWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the Lua result to CollectionsWinController.
        /// </summary>
        public CollectionsWinController CollectionsWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Conversion happens while the lock is still held, so no other thread can disturb
                // the stack between the call and the read.
                CollectionsWinController __gen_ret = (CollectionsWinController)translator.GetObject(L, errFunc + 1, typeof(CollectionsWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a CombatSelectWinController.
        /// </summary>
        public CombatSelectWinController CombatSelectWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result slot is errFunc + 1 whatever the stack height was on entry, because
                // errFunc is an absolute index.
                CombatSelectWinController __gen_ret = (CombatSelectWinController)translator.GetObject(L, errFunc + 1, typeof(CombatSelectWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to CombatTestArmyConfigWinController.
        /// </summary>
        public CombatTestArmyConfigWinController CombatTestArmyConfigWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // nargs 1 and nresults 1, matching the lone push of self.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CombatTestArmyConfigWinController __gen_ret = (CombatTestArmyConfigWinController)translator.GetObject(L, errFunc + 1, typeof(CombatTestArmyConfigWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a CombatTestWinController.
        /// </summary>
        public CombatTestWinController CombatTestWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Read before settop for the same reason as the other returning methods.
                CombatTestWinController __gen_ret = (CombatTestWinController)translator.GetObject(L, errFunc + 1, typeof(CombatTestWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the Lua result to CombatTestDeployTroopWinController.
        /// </summary>
        public CombatTestDeployTroopWinController CombatTestDeployTroopWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // A non-zero status skips the read and goes to the error path instead.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                CombatTestDeployTroopWinController __gen_ret = (CombatTestDeployTroopWinController)translator.GetObject(L, errFunc + 1, typeof(CombatTestDeployTroopWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a ComingSoonAgeWinController.
        /// </summary>
        public ComingSoonAgeWinController ComingSoonAgeWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The slot read is where the called function sat, now overwritten by its first
                // result.
                ComingSoonAgeWinController __gen_ret = (ComingSoonAgeWinController)translator.GetObject(L, errFunc + 1, typeof(ComingSoonAgeWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to DonateTroopsWinController.
        /// </summary>
        public DonateTroopsWinController DonateTroopsWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // A null from the translator is returned to the caller as is.
                DonateTroopsWinController __gen_ret = (DonateTroopsWinController)translator.GetObject(L, errFunc + 1, typeof(DonateTroopsWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as an EventCompleteWinController.
        /// </summary>
        public EventCompleteWinController EventCompleteWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The type passed to GetObject matches the cast and the return type.
                EventCompleteWinController __gen_ret = (EventCompleteWinController)translator.GetObject(L, errFunc + 1, typeof(EventCompleteWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the Lua result to EventWinController.
        /// </summary>
        public EventWinController EventWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // Status is checked before touching the result, since on failure that slot is not
                // a return value.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EventWinController __gen_ret = (EventWinController)translator.GetObject(L, errFunc + 1, typeof(EventWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a TalkingHeadsController.
        /// </summary>
        public TalkingHeadsController TalkingHeadsController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Cleanup follows the read so the returned reference no longer needs the Lua
                // stack.
                TalkingHeadsController __gen_ret = (TalkingHeadsController)translator.GetObject(L, errFunc + 1, typeof(TalkingHeadsController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to HudWinController.
        /// </summary>
        public HudWinController HudWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                // One result requested, so the stack after a successful call is the entry level
                // plus handler plus result.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                HudWinController __gen_ret = (HudWinController)translator.GetObject(L, errFunc + 1, typeof(HudWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as an InfoWinController.
        /// </summary>
        public InfoWinController InfoWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Same read-then-reset order as every other returning method.
                InfoWinController __gen_ret = (InfoWinController)translator.GetObject(L, errFunc + 1, typeof(InfoWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the Lua result to InfoWinTradeItemController.
        /// </summary>
        public InfoWinTradeItemController InfoWinTradeItemController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The cast fails for a non-null object of any other type.
                InfoWinTradeItemController __gen_ret = (InfoWinTradeItemController)translator.GetObject(L, errFunc + 1, typeof(InfoWinTradeItemController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Returns the Lua result as a LAYPWinController.
        /// </summary>
        public LAYPWinController LAYPWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Converts the value at errFunc + 1 before the stack is reset.
                LAYPWinController __gen_ret = (LAYPWinController)translator.GetObject(L, errFunc + 1, typeof(LAYPWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        /// <summary>
        /// Converts the single Lua result to LeaderboardWinController, last of the single-argument,
        /// single-result methods.
        /// </summary>
        public LeaderboardWinController LeaderboardWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = XLua.LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
                translator.PushAny(L, self);
                
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Taken from errFunc + 1, then the settop below pops both it and the handler.
                LeaderboardWinController __gen_ret = (LeaderboardWinController)translator.GetObject(L, errFunc + 1, typeof(LeaderboardWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
