/*
 * Forwards C# calls to a Lua function stored under luaReference, with each overload sending a
 * different set of arguments across the Lua stack and converting the reply to the C# return type.
 * Every method follows the same sequence while holding luaEnv.luaEnvLock: push the error handler,
 * push the referenced function, push the arguments in parameter order, run lua_pcall, report a
 * nonzero status, read any result from the slot just above the handler, then settop back to the
 * level found on entry. All overloads share luaEnv, errorFuncRef and luaReference, so every call
 * reaches the one function held under luaReference, whichever overload is used. Methods with a ref
 * parameter push its current value and then overwrite it with the single Lua result.
 */
using System;
using System.Collections.Generic;
using XLua.LuaDLL;

namespace XLua
{
	public partial class DelegateBridge : DelegateBridgeBase
	{
		
		/// <summary>
		/// Calls the Lua function with self, two booleans and two objects, and returns its single
		/// result as a string. A nil result, or any value lua_tostring cannot convert, comes back
		/// as null rather than as an exception.
		/// </summary>
		public string SystemString(object self, bool IsLeagueRankWell, bool isMercCampWell, object mercCampLevelRequireText, object leagueRequireText)
		{
			// The lock serializes use of the shared Lua state L. Pushing, calling and popping must
			// not interleave with another thread's call, or the indices computed from errFunc
			// would point at the wrong slots.
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				// load_error_func pushes the error handler and returns its stack index, and every
				// later index in this method is relative to it. Example: with 3 values already on
				// the stack, errFunc is 4, the function goes to slot 5 and the five arguments go
				// to slots 6 through 10.
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                // The function must sit directly below its arguments, because lua_pcall takes the
                // callee from just beneath the nargs values it is told about.
                Lua.lua_getref(L, luaReference);
				// Object-typed parameters go through PushAny, which chooses the conversion from
				// the runtime value. The bools use lua_pushboolean directly. The push order
				// becomes the Lua function's positional parameter order.
				translator.PushAny(L, self);
				Lua.lua_pushboolean(L, IsLeagueRankWell);
				Lua.lua_pushboolean(L, isMercCampWell);
				translator.PushAny(L, mercCampLevelRequireText);
				translator.PushAny(L, leagueRequireText);
				
                // Five arguments and one result are requested. Lua drops extra return values and
                // pads with nil when the function returns none, so slot errFunc + 1 exists after
                // any successful call. errFunc is passed as the message handler so that errors
                // pass through it first.
                int __gen_error = Lua.lua_pcall(L, 5, 1, errFunc);
                // A nonzero status means the Lua call failed. errFunc - 1 is the stack top from
                // before this method pushed anything, and it is handed to ThrowExceptionFromError
                // so the stack can be reset to that level.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// After pcall, the function and its arguments are gone and the result occupies the
				// slot the function held, errFunc + 1 (slot 5 in the example above). It must be
				// read before settop, which discards that slot.
				string __gen_ret = Lua.lua_tostring(L, errFunc + 1);
				// Removes the handler and the result together, leaving the stack exactly as it was
				// on entry; without this, each call would leave two extra slots behind.
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes no arguments and returns the Lua result as a TradeGoodsManager. The explicit cast
		/// throws InvalidCastException if GetObject produces an object of another type.
		/// </summary>
		public TradeGoodsManager TradeGoodsManager()
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				
                // With zero arguments the function sits alone above the handler, so its result
                // still lands at errFunc + 1.
                int __gen_error = Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				TradeGoodsManager __gen_ret = (TradeGoodsManager)translator.GetObject(L, errFunc + 1, typeof(TradeGoodsManager));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Passes self and realID. The TagEnum goes through the typed translator.Push rather than
		/// PushAny, and the result is fetched as TradeGoods.
		/// </summary>
		public TradeGoods TradeGoods(object self, TagEnum realID)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, realID);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				TradeGoods __gen_ret = (TradeGoods)translator.GetObject(L, errFunc + 1, typeof(TradeGoods));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Returns nothing to C#. Arguments are sent in the order self, state, _bag.
		/// </summary>
		public void SystemVoid(object self, BagState state, object _bag)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, state);
				translator.PushAny(L, _bag);
				
                // With nresults 0, any values the Lua function returns are discarded and nothing
                // is left above the handler, so there is no result slot to read.
                int __gen_error = Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Sends only self and reads the reply back as List&lt;EquipmentSystem.ForgeItem&gt;, using
		/// GetObject with that list type.
		/// </summary>
		public System.Collections.Generic.List<EquipmentSystem.ForgeItem> SystemCollectionsGenericList_1EquipmentSystemForgeItem(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<EquipmentSystem.ForgeItem> __gen_ret = (System.Collections.Generic.List<EquipmentSystem.ForgeItem>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EquipmentSystem.ForgeItem>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Pushes self followed by two flags as Lua booleans, then reads one result as
		/// List&lt;InfoBarData&gt;.
		/// </summary>
		public System.Collections.Generic.List<InfoBarData> SystemCollectionsGenericList_1InfoBarData(object self, bool isBase, bool showTime)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				Lua.lua_pushboolean(L, isBase);
				Lua.lua_pushboolean(L, showTime);
				
                int __gen_error = Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<InfoBarData> __gen_ret = (System.Collections.Generic.List<InfoBarData>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<InfoBarData>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes (object, TagEnum); the BXmlNode overload further down has the same name and return
		/// type, and C# picks between them by argument type.
		/// </summary>
		public System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> SystemCollectionsGenericList_1EquipmentSystemEquipmentGroupsConfig(object self, TagEnum id)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, id);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> __gen_ret = (System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// num goes as a Lua integer and list through the typed Push. The ref list is then replaced
		/// by the function's single return value, so the Lua side must return the list, whether
		/// modified or new, for the caller to keep one.
		/// </summary>
		public void SystemVoid(object self, int num, ref System.Collections.Generic.List<InfoBarData> list, object group)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				Lua.xlua_pushinteger(L, num);
				translator.Push(L, list);
				translator.PushAny(L, group);
				
                // Unlike the other SystemVoid overloads, this one asks for one result, because
                // that result feeds the ref parameter.
                int __gen_error = Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// Read before settop for the same reason as a return value; the slot is gone once
				// the stack is trimmed.
				list = (System.Collections.Generic.List<InfoBarData>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<InfoBarData>));
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Builds one EquipmentGroupsConfig from a BXmlNode, which is the sole argument; no self is
		/// passed.
		/// </summary>
		public EquipmentSystem.EquipmentGroupsConfig EquipmentSystemEquipmentGroupsConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentGroupsConfig __gen_ret = (EquipmentSystem.EquipmentGroupsConfig)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentGroupsConfig));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// List counterpart of the method above: the same single BXmlNode argument, with the reply
		/// read as a list of EquipmentGroupsConfig.
		/// </summary>
		public System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> SystemCollectionsGenericList_1EquipmentSystemEquipmentGroupsConfig(BXmlNode xmlNode)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, xmlNode);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig> __gen_ret = (System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EquipmentSystem.EquipmentGroupsConfig>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Converts a single BXmlNode into an EquipmentImageConfig; the cast fails if the Lua reply
		/// converts to another type.
		/// </summary>
		public EquipmentImageConfig EquipmentImageConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentImageConfig __gen_ret = (EquipmentImageConfig)translator.GetObject(L, errFunc + 1, typeof(EquipmentImageConfig));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// List form of the image-config call, taking a BXmlNode and returning
		/// List&lt;EquipmentImageConfig&gt;.
		/// </summary>
		public System.Collections.Generic.List<EquipmentImageConfig> SystemCollectionsGenericList_1EquipmentImageConfig(BXmlNode xmlNode)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, xmlNode);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<EquipmentImageConfig> __gen_ret = (System.Collections.Generic.List<EquipmentImageConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EquipmentImageConfig>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends self, cf through PushAny and the EvoluteType enum through Push; no result is
		/// requested.
		/// </summary>
		public void SystemVoid(object self, object cf, EquipmentSystem.EvoluteType type)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, cf);
				translator.Push(L, type);
				
                int __gen_error = Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// No arguments; the reply is cast to EquipmentSystem.EquipmentMakeView.
		/// </summary>
		public EquipmentSystem.EquipmentMakeView EquipmentSystemEquipmentMakeView()
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				
                int __gen_error = Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentMakeView __gen_ret = (EquipmentSystem.EquipmentMakeView)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentMakeView));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Round-trips isLoad through Lua. The current value is pushed and then replaced by the
		/// function's return value. Example: the caller passes true and the Lua function returns
		/// nothing, so the padded nil makes lua_toboolean yield false and isLoad becomes false. Any
		/// result other than nil or false yields true.
		/// </summary>
		public void SystemVoid(object self, ref bool isLoad)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				Lua.lua_pushboolean(L, isLoad);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// Read before settop discards the result slot.
				isLoad = Lua.lua_toboolean(L, errFunc + 1);
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// The reply is fetched as the non-generic System.Collections.IEnumerable, the type handed
		/// to GetObject.
		/// </summary>
		public System.Collections.IEnumerable SystemCollectionsIEnumerable(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.IEnumerable __gen_ret = (System.Collections.IEnumerable)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerable));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// No arguments; the reply is cast to EquipmentSystem.EquipmentManger.
		/// </summary>
		public EquipmentSystem.EquipmentManger EquipmentSystemEquipmentManger()
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				
                int __gen_error = Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentManger __gen_ret = (EquipmentSystem.EquipmentManger)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentManger));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends only self and returns the reply as Equipment; the overload with id and toLevel
		/// below shares the name.
		/// </summary>
		public Equipment Equipment(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Equipment __gen_ret = (Equipment)translator.GetObject(L, errFunc + 1, typeof(Equipment));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Passes the dictionary through the typed Push and takes it back from the single Lua
		/// result. As with the ref list above, a Lua function that returns nothing does not leave
		/// the caller's original dictionary in place.
		/// </summary>
		public void SystemVoid(object self, ref System.Collections.Generic.Dictionary<string, object> dictionary)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, dictionary);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				dictionary = (System.Collections.Generic.Dictionary<string, object>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, object>));
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Arguments arrive in Lua as self, id, toLevel, with toLevel pushed as a Lua integer.
		/// </summary>
		public Equipment Equipment(object self, TagEnum id, int toLevel)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, id);
				Lua.xlua_pushinteger(L, toLevel);
				
                int __gen_error = Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Equipment __gen_ret = (Equipment)translator.GetObject(L, errFunc + 1, typeof(Equipment));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Returns the result through lua_tonumber. Example: a Lua return of 2.5 gives 2.5, a
		/// numeric string such as "3" gives 3, and nil or any other non-number gives 0.
		/// </summary>
		public double SystemDouble(object self, object config)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, config);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				double __gen_ret = Lua.lua_tonumber(L, errFunc + 1);
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends self and the TagEnum id and reads back a List&lt;Equipment&gt;.
		/// </summary>
		public System.Collections.Generic.List<Equipment> SystemCollectionsGenericList_1Equipment(object self, TagEnum id)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, id);
				
                int __gen_error = Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<Equipment> __gen_ret = (System.Collections.Generic.List<Equipment>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<Equipment>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Arguments arrive in the order self, tag, count, level, with both ints as Lua integers.
		/// The single result is read with xlua_tointeger.
		/// </summary>
		public int SystemInt32(object self, TagEnum tag, int count, int level)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, tag);
				Lua.xlua_pushinteger(L, count);
				Lua.xlua_pushinteger(L, level);
				
                int __gen_error = Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				int __gen_ret = Lua.xlua_tointeger(L, errFunc + 1);
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Five arguments and no result: self, heroID through Push, equipList through PushAny, then
		/// wearId and unloadId as integers.
		/// </summary>
		public void SystemVoid(object self, TagEnum heroID, object equipList, int wearId, int unloadId)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, heroID);
				translator.PushAny(L, equipList);
				Lua.xlua_pushinteger(L, wearId);
				Lua.xlua_pushinteger(L, unloadId);
				
                // With nresults 0 the stack above the handler is empty after success, and settop
                // below only has to remove the handler.
                int __gen_error = Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Also sends five arguments and no result, but in the order self, equipList, trigger,
		/// isUnload, pm. The Lua function sees only positions, so the order here has to match what
		/// it expects.
		/// </summary>
		public void SystemVoid(object self, object equipList, TagEnum trigger, bool isUnload, object pm)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, equipList);
				translator.Push(L, trigger);
				Lua.lua_pushboolean(L, isUnload);
				translator.PushAny(L, pm);
				
                int __gen_error = Lua.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Builds one EquipmentOptionsConfig from a BXmlNode; there are three overloads of this
		/// family, taking a node, a node for a list, and a TagEnum id.
		/// </summary>
		public EquipmentSystem.EquipmentOptionsConfig EquipmentSystemEquipmentOptionsConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentOptionsConfig __gen_ret = (EquipmentSystem.EquipmentOptionsConfig)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentOptionsConfig));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// List form taking a BXmlNode and returning
		/// List&lt;EquipmentSystem.EquipmentOptionsConfig&gt;.
		/// </summary>
		public System.Collections.Generic.List<EquipmentSystem.EquipmentOptionsConfig> SystemCollectionsGenericList_1EquipmentSystemEquipmentOptionsConfig(BXmlNode xmlNode)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, xmlNode);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<EquipmentSystem.EquipmentOptionsConfig> __gen_ret = (System.Collections.Generic.List<EquipmentSystem.EquipmentOptionsConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EquipmentSystem.EquipmentOptionsConfig>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Same name and return type as the BXmlNode overload, but sends a TagEnum through Push; C#
		/// resolves between them by the static argument type.
		/// </summary>
		public EquipmentSystem.EquipmentOptionsConfig EquipmentSystemEquipmentOptionsConfig(TagEnum id)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.Push(L, id);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentOptionsConfig __gen_ret = (EquipmentSystem.EquipmentOptionsConfig)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentOptionsConfig));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends self and a TreeType; no result.
		/// </summary>
		public void SystemVoid(object self, EquipmentSystem.TreeType type)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				
                int __gen_error = Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Sends self, the TreeType and the TagEnum through Push, followed by isRefresh as a Lua
		/// boolean; no result is read.
		/// </summary>
		public void SystemVoid(object self, EquipmentSystem.TreeType type, TagEnum equ_type, bool isRefresh)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				translator.Push(L, equ_type);
				Lua.lua_pushboolean(L, isRefresh);
				
                int __gen_error = Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// No arguments; the reply is cast to EquipmentSystem.EquipmentUpgradeView.
		/// </summary>
		public EquipmentSystem.EquipmentUpgradeView EquipmentSystemEquipmentUpgradeView()
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				
                int __gen_error = Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentUpgradeView __gen_ret = (EquipmentSystem.EquipmentUpgradeView)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentUpgradeView));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends only self and reads a List&lt;UnityEngine.Transform&gt; back through GetObject.
		/// </summary>
		public System.Collections.Generic.List<UnityEngine.Transform> SystemCollectionsGenericList_1UnityEngineTransform(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				System.Collections.Generic.List<UnityEngine.Transform> __gen_ret = (System.Collections.Generic.List<UnityEngine.Transform>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<UnityEngine.Transform>));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// No arguments; the reply is cast to EquipmentSystem.EquipmentWinController.
		/// </summary>
		public EquipmentSystem.EquipmentWinController EquipmentSystemEquipmentWinController()
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				
                int __gen_error = Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				EquipmentSystem.EquipmentWinController __gen_ret = (EquipmentSystem.EquipmentWinController)translator.GetObject(L, errFunc + 1, typeof(EquipmentSystem.EquipmentWinController));
				Lua.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Sends self, the TabType, and then cf and callBack through PushAny, which converts them
		/// according to their runtime types; no result is requested.
		/// </summary>
		public void SystemVoid(object self, EquipmentSystem.TabType type, object cf, object callBack)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				translator.PushAny(L, cf);
				translator.PushAny(L, callBack);
				
                int __gen_error = Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Sends self and two enums, TabType then TreeType, each through the typed Push; the status
		/// check and stack reset follow the same pattern as every other overload.
		/// </summary>
		public void SystemVoid(object self, EquipmentSystem.TabType type, EquipmentSystem.TreeType tree)
		{
			lock (luaEnv.luaEnvLock)
			{
				System.IntPtr L = luaEnv.L;
				int errFunc = Lua.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
                Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				translator.Push(L, tree);
				
                int __gen_error = Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				Lua.lua_settop(L, errFunc-1);
			}
		}
		
	}
}
