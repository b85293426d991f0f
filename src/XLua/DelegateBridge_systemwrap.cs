/*
 * Calls a Lua function, held by the registry reference luaReference, from C# through a set of
 * typed entry points, one for each parameter and return signature. Each method takes the
 * environment lock and pushes the error handler loaded from errorFuncRef. It then pushes the
 * function and its arguments in declaration order, and runs lua_pcall with a fixed argument count
 * and zero or one results. A nonzero pcall status is raised through luaEnv as a C# exception.
 * Otherwise any single result is read from the slot just above the handler and converted, and the
 * stack is cut back to its height before the call.
 */
using XLua;
using System.Collections.Generic;


namespace XLua {
	public partial class DelegateBridge : DelegateBridgeBase {
		
		/// <summary>
		/// Passes a category and three log-settings values to the Lua function. All four go through
		/// translator.Push with their declared types, so Lua receives them in this order as its
		/// first to fourth parameters.
		/// </summary>
		public void SystemVoid(DBG.Category category, DBG.DebugLogSettings Infosettings, DBG.DebugLogSettings Warnsettings, DBG.DebugLogSettings Errorsettings) {
		    // The lock serializes use of the one Lua state L. The stack positions worked out below
		    // (errFunc, errFunc + 1) hold only while no other thread pushes or pops on L.
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    // load_error_func pushes the error handler and returns its stack index.
                    // Example: with 5 values already on the stack, errFunc is 6, the function
                    // lands at 7 and the four arguments at 8 to 11.
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    // The function must be pushed before its arguments, because lua_pcall takes
                    // the function from just below the block of arguments it is told to consume.
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.Push(L, category);
                    translator.Push(L, Infosettings);
                    translator.Push(L, Warnsettings);
                    translator.Push(L, Errorsettings);
                    // Calls with 4 arguments and 0 results, with errFunc as the message handler so
                    // the handler sees the error before the stack unwinds. A nonzero return is a
                    // Lua error status.
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    // errFunc - 1 is the stack height from before the handler was pushed, 5 in the
                    // example above. If the error call throws, the settop below is skipped, and
                    // the lock is still released as the exception leaves the lock block.
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    // On success pcall has consumed the function and arguments, leaving only the
                    // handler. Setting the top to errFunc - 1 removes it, so each call leaves the
                    // stack as it found it.
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// condition is pushed as a Lua boolean and info through PushAny. The Lua side therefore
		/// gets info in whatever form its runtime type maps to, not a fixed declared type.
		/// </summary>
		public void SystemVoid(bool condition, object info) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    LuaDLL.Lua.lua_pushboolean(L, condition);
                    translator.PushAny(L, info);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Returns one value: pcall asks for 1 result, which takes the place of the called function
		/// at errFunc + 1. message goes through PushAny, while severity and cat use the typed Push.
		/// </summary>
		public SplunkData SplunkData(object message, DBG.LogSeverity severity, DBG.Category cat) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, message);
                    translator.Push(L, severity);
                    translator.Push(L, cat);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    SplunkData __gen_ret;
                    // Unlike the other returning methods, the result is read through the
                    // out-parameter Get overload rather than GetObject plus a cast. It must be
                    // read before the settop below, which pops that slot.
                    translator.Get(L, errFunc + 1, out __gen_ret);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Two-argument form of the message and severity call. A Lua function written for three
		/// parameters would see nil as its third, since Lua fills missing arguments with nil.
		/// </summary>
		public void SystemVoid(object message, DBG.LogSeverity severity) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, message);
                    translator.Push(L, severity);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Same shape as the two-argument message call, with cat added as a third argument.
		/// Overload resolution picks between these by argument count and types.
		/// </summary>
		public void SystemVoid(object message, DBG.LogSeverity severity, DBG.Category cat) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, message);
                    translator.Push(L, severity);
                    translator.Push(L, cat);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Both text arguments are object-typed and pass through PushAny. logtype is a
		/// UnityEngine.LogType pushed with the typed Push.
		/// </summary>
		public void SystemVoid(object logString, object stackTrace, UnityEngine.LogType logtype) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, logString);
                    translator.PushAny(L, stackTrace);
                    translator.Push(L, logtype);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Takes the same three kinds of value as the message, severity and category overload but
		/// in a different order, category first. The Lua function must match this order, since
		/// arguments are positional.
		/// </summary>
		public void SystemVoid(DBG.Category category, object output, DBG.LogSeverity severity) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.Push(L, category);
                    translator.PushAny(L, output);
                    translator.Push(L, severity);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Converts the Lua result with GetObject for Dictionary&lt;string, string&gt;. The
		/// explicit cast throws InvalidCastException if GetObject returns a non-null object of
		/// another type.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> SystemCollectionsGenericDictionary_2SystemStringSystemString(object self, object rawData) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, rawData);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    // The value is read at errFunc + 1 while it is still on the stack. The
                    // following settop discards that slot.
                    System.Collections.Generic.Dictionary<string, string> __gen_ret = (System.Collections.Generic.Dictionary<string, string>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, string>));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// time is a double pushed as a Lua number and capacity an int pushed with
		/// xlua_pushinteger. pm and ec are object-typed and go through PushAny. Four arguments, one
		/// result.
		/// </summary>
		public SpeedUpRequestMessage SpeedUpRequestMessage(object pm, double time, object ec, int capacity) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, pm);
                    LuaDLL.Lua.lua_pushnumber(L, time);
                    translator.PushAny(L, ec);
                    LuaDLL.Lua.xlua_pushinteger(L, capacity);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    // The result slot is errFunc + 1 because the returned value replaces the
                    // called function. In the earlier example that is slot 7, with the handler
                    // still at 6.
                    SpeedUpRequestMessage __gen_ret = (SpeedUpRequestMessage)translator.GetObject(L, errFunc + 1, typeof(SpeedUpRequestMessage));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Three arguments with time in the middle as a Lua number. The single result is converted
		/// to StandardMessage.
		/// </summary>
		public StandardMessage StandardMessage(object pm, double time, object message) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, pm);
                    LuaDLL.Lua.lua_pushnumber(L, time);
                    translator.PushAny(L, message);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    StandardMessage __gen_ret = (StandardMessage)translator.GetObject(L, errFunc + 1, typeof(StandardMessage));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// pm, time and capacity use the same push calls as in the four-argument request overload
		/// but without ec. The Lua function therefore sees capacity as its third parameter here but
		/// its fourth there.
		/// </summary>
		public TroopRequestMessage TroopRequestMessage(object pm, double time, int capacity) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, pm);
                    LuaDLL.Lua.lua_pushnumber(L, time);
                    LuaDLL.Lua.xlua_pushinteger(L, capacity);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    TroopRequestMessage __gen_ret = (TroopRequestMessage)translator.GetObject(L, errFunc + 1, typeof(TroopRequestMessage));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Reads the result with lua_tostring rather than the translator, so a string or number
		/// result becomes C# text under Lua's string conversion rules.
		/// </summary>
		public string SystemString(object pm, double time) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, pm);
                    LuaDLL.Lua.lua_pushnumber(L, time);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Takes no arguments. pcall is told 0, so the function is called alone and its one result
		/// is converted to ActionWinController.
		/// </summary>
		public ActionWinController ActionWinController() {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    // With no arguments the function sits at errFunc + 1 and its result replaces
                    // it there.
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    ActionWinController __gen_ret = (ActionWinController)translator.GetObject(L, errFunc + 1, typeof(ActionWinController));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Single argument self, one result. If GetObject yields null, the explicit cast passes it
		/// through as null.
		/// </summary>
		public UIEventListener UIEventListener(object self) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    UIEventListener __gen_ret = (UIEventListener)translator.GetObject(L, errFunc + 1, typeof(UIEventListener));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// self and tag go through PushAny and the EventConfig.SuggestedType value through Push. No
		/// result is requested.
		/// </summary>
		public void SystemVoid(object self, object tag, EventConfig.SuggestedType type) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, tag);
                    translator.Push(L, type);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// The float time is pushed with lua_pushnumber, so Lua sees it as a number like the double
		/// time values in the other overloads. The result is cast to
		/// System.Collections.IEnumerator.
		/// </summary>
		public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self, float time) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    LuaDLL.Lua.lua_pushnumber(L, time);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// count and modifier are two ints pushed with xlua_pushinteger in that order after the two
		/// object arguments. Nothing here tells them apart, so swapping them at the call site swaps
		/// them in Lua.
		/// </summary>
		public void SystemVoid(object self, object ec, int count, int modifier) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, ec);
                    LuaDLL.Lua.xlua_pushinteger(L, count);
                    LuaDLL.Lua.xlua_pushinteger(L, modifier);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Uses four push styles in order: PushAny for self, Push for the TagEnum, lua_pushnumber
		/// for resetTime and PushAny for comboAmounts.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, double resetTime, object comboAmounts) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, type);
                    LuaDLL.Lua.lua_pushnumber(L, resetTime);
                    translator.PushAny(L, comboAmounts);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Passes self and a TagEnum, and converts the one result to BonusBar.
		/// </summary>
		public BonusBar BonusBar(object self, TagEnum type) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, type);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    BonusBar __gen_ret = (BonusBar)translator.GetObject(L, errFunc + 1, typeof(BonusBar));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// reward, a KeyValuePair&lt;TagEnum, int&gt;, goes through the generic Push as one value
		/// rather than as separate key and value arguments. That is why pcall is told 4 arguments.
		/// </summary>
		public void SystemVoid(object self, object Lb, System.Collections.Generic.KeyValuePair<TagEnum, int> reward, int count) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, Lb);
                    translator.Push(L, reward);
                    LuaDLL.Lua.xlua_pushinteger(L, count);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// The colour goes through the translator's dedicated PushUnityEngineColor instead of the
		/// generic Push.
		/// </summary>
		public void SystemVoid(object text, object obj, UnityEngine.Color color) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, text);
                    translator.PushAny(L, obj);
                    // Color is pushed third, after text and obj, matching its place in the
                    // parameter list.
                    translator.PushUnityEngineColor(L, color);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Adds size after the colour to the three-argument text, obj and color call. size is a
		/// float pushed as a Lua number.
		/// </summary>
		public void SystemVoid(object text, object obj, UnityEngine.Color color, float size) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, text);
                    translator.PushAny(L, obj);
                    translator.PushUnityEngineColor(L, color);
                    LuaDLL.Lua.lua_pushnumber(L, size);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Five arguments: text through PushAny, location via PushUnityEngineVector3, color via
		/// PushUnityEngineColor, size as a number and layerName through PushAny.
		/// </summary>
		public void SystemVoid(object text, UnityEngine.Vector3 location, UnityEngine.Color color, float size, object layerName) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, text);
                    translator.PushUnityEngineVector3(L, location);
                    translator.PushUnityEngineColor(L, color);
                    LuaDLL.Lua.lua_pushnumber(L, size);
                    translator.PushAny(L, layerName);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Same as the five-argument text and location overload without layerName, so the pcall
		/// argument count drops to 4.
		/// </summary>
		public void SystemVoid(object text, UnityEngine.Vector3 location, UnityEngine.Color color, float size) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, text);
                    translator.PushUnityEngineVector3(L, location);
                    translator.PushUnityEngineColor(L, color);
                    LuaDLL.Lua.lua_pushnumber(L, size);
                    // The count given to lua_pcall must equal the number of values pushed after
                    // the function. A larger count would make pcall call a lower stack slot as the
                    // function.
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Same call shape as the UIEventListener overload: one argument self, one result, here
		/// converted to UILabel.
		/// </summary>
		public UILabel UILabel(object self) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    UILabel __gen_ret = (UILabel)translator.GetObject(L, errFunc + 1, typeof(UILabel));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// One argument self. The result is fetched as a delegate rather than an object cast.
		/// </summary>
		public System.Action SystemAction(object self) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    // GetDelegate<System.Action> gives back a C# delegate for the Lua value at
                    // errFunc + 1, read before the stack is cut back.
                    System.Action __gen_ret = translator.GetDelegate<System.Action>(L, errFunc + 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Six arguments: three object values through PushAny, then the three ints startIndex,
		/// listSize and bufferSize pushed as Lua integers in that order.
		/// </summary>
		public void SystemVoid(object self, object inQuestions, object inAnswers, int startIndex, int listSize, int bufferSize) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, inQuestions);
                    translator.PushAny(L, inAnswers);
                    LuaDLL.Lua.xlua_pushinteger(L, startIndex);
                    LuaDLL.Lua.xlua_pushinteger(L, listSize);
                    LuaDLL.Lua.xlua_pushinteger(L, bufferSize);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// removeFromBottom is pushed as a Lua boolean between self and the int bufferIncrement.
		/// Three arguments, no result.
		/// </summary>
		public void SystemVoid(object self, bool removeFromBottom, int bufferIncrement) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    LuaDLL.Lua.lua_pushboolean(L, removeFromBottom);
                    LuaDLL.Lua.xlua_pushinteger(L, bufferIncrement);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Mixes types: int questionNumber second, then two objects, then the isCopyright boolean
		/// last, five arguments in all.
		/// </summary>
		public void SystemVoid(object self, int questionNumber, object title, object body, bool isCopyright) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    LuaDLL.Lua.xlua_pushinteger(L, questionNumber);
                    translator.PushAny(L, title);
                    translator.PushAny(L, body);
                    LuaDLL.Lua.lua_pushboolean(L, isCopyright);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// infoBarData has the declared type InfoBarData, so it goes through the typed Push rather
		/// than PushAny.
		/// </summary>
		public void SystemVoid(object self, InfoBarData infoBarData) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, infoBarData);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Three object arguments go through PushAny. The one result is converted to
		/// InfoWinTroopController.
		/// </summary>
		public InfoWinTroopController InfoWinTroopController(object self, object spriteName, object amount) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, spriteName);
                    translator.PushAny(L, amount);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    InfoWinTroopController __gen_ret = (InfoWinTroopController)translator.GetObject(L, errFunc + 1, typeof(InfoWinTroopController));
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                    return __gen_ret;
                }
		}
		
		/// <summary>
		/// Two TagEnum values, type and troopNation, sit on either side of the int troopLevel. Each
		/// TagEnum uses the typed Push.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, int troopLevel, TagEnum troopNation) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, type);
                    LuaDLL.Lua.xlua_pushinteger(L, troopLevel);
                    translator.Push(L, troopNation);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Six arguments: self and node as objects, levelOverride as an integer, nationOverride as
		/// a TagEnum, stage as an integer and eqs last through PushAny.
		/// </summary>
		public void SystemVoid(object self, object node, int levelOverride, TagEnum nationOverride, int stage, object eqs) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, node);
                    LuaDLL.Lua.xlua_pushinteger(L, levelOverride);
                    translator.Push(L, nationOverride);
                    LuaDLL.Lua.xlua_pushinteger(L, stage);
                    translator.PushAny(L, eqs);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Pushes key as a TagEnum, then amount and level as integers, then infoBarDataList through
		/// PushAny. No result.
		/// </summary>
		public void SystemVoid(object self, TagEnum key, int amount, int level, object infoBarDataList) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, key);
                    LuaDLL.Lua.xlua_pushinteger(L, amount);
                    LuaDLL.Lua.xlua_pushinteger(L, level);
                    translator.PushAny(L, infoBarDataList);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Like the six-argument node overload with the boolean researching inserted before stage.
		/// stage and eqs shift from fifth and sixth to sixth and seventh, and the pcall count is 7.
		/// </summary>
		public void SystemVoid(object self, object node, int levelOverride, TagEnum nationOverride, bool researching, int stage, object eqs) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, node);
                    LuaDLL.Lua.xlua_pushinteger(L, levelOverride);
                    translator.Push(L, nationOverride);
                    LuaDLL.Lua.lua_pushboolean(L, researching);
                    LuaDLL.Lua.xlua_pushinteger(L, stage);
                    translator.PushAny(L, eqs);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// name and previousEC are object values and previousMarker is a TagEnum. Four arguments,
		/// no result.
		/// </summary>
		public void SystemVoid(object self, object name, TagEnum previousMarker, object previousEC) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.PushAny(L, name);
                    translator.Push(L, previousMarker);
                    translator.PushAny(L, previousEC);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
		
		/// <summary>
		/// Two TagEnum values are pushed back to back, then previousEC through PushAny and level as
		/// an integer. Five arguments, no result.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, TagEnum previousMarker, object previousEC, int level) {
		    lock (luaEnv.luaEnvLock) {
                    System.IntPtr L = luaEnv.L;
                    int errFunc =  LuaDLL.Lua.load_error_func(L, errorFuncRef);
                    ObjectTranslator translator = luaEnv.translator;
                    LuaDLL.Lua.lua_getref(L, luaReference);
                    translator.PushAny(L, self);
                    translator.Push(L, type);
                    translator.Push(L, previousMarker);
                    translator.PushAny(L, previousEC);
                    LuaDLL.Lua.xlua_pushinteger(L, level);
                    int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaDLL.Lua.lua_settop(L, errFunc-1);
                }
		}
	}
}
