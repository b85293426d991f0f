/*
 * Calls a Lua function from C# for hotfixed members, with one method for each parameter and return
 * signature. Each method takes the environment's lock and pushes the error handler, then the
 * function held in luaReference, then the arguments in declared order onto the shared Lua stack.
 * It runs the function with lua_pcall, turns a failure into a C# exception, reads any results from
 * the slots just above the handler, and cuts the stack back to its height before the call. The
 * methods share only luaEnv's state and the two registry references errorFuncRef and luaReference.
 * The lock means calls from different threads run one at a time. Each method name spells its C#
 * return type, and overloads with the same name differ only in the arguments they forward.
 */
namespace XLua
{
	using System.Collections.Generic;
	using LuaAPI = XLua.LuaDLL.Lua;

	public partial class DelegateBridge : DelegateBridgeBase
	{
		/// <summary>
		/// Forwards eight arguments to the Lua function and reads nothing back. The count given to
		/// lua_pcall must equal the number of pushes below, here 8; otherwise Lua would treat the
		/// wrong slot as the callee and misread every argument.
		/// </summary>
		public void SystemVoid(object self,object itemPurchaser,object name,object category,int maxShowAge,object _marketItemConfig,bool isInitMarketSlot,object buySuccessCall) {
			// Every access to the single lua_State goes through luaEnvLock. The stack is shared by
			// all bridge calls, and pushes from two threads at once would mix their arguments.
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				// load_error_func pushes the error handler and returns its stack index. For
				// example, if the stack held 5 values, errFunc is 6 and the function lands at 7.
				// After the call, the first result also lands at 7, so every read uses errFunc + 1
				// and every cleanup uses errFunc - 1.
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                // Pushes the wrapped Lua function, fetched from the registry by luaReference. It
                // must sit directly above the handler and below all the arguments.
                LuaAPI.lua_getref(L, luaReference);
				// Parameters typed as object go through PushAny, which picks the Lua form from the
				// runtime type. The int and the bool below use the direct primitive pushers
				// instead.
				translator.PushAny(L, self); 
				translator.PushAny(L, itemPurchaser); 
				translator.PushAny(L, name); 
				translator.PushAny(L, category); 
				LuaAPI.xlua_pushinteger(L, maxShowAge); 
				translator.PushAny(L, _marketItemConfig); 
				LuaAPI.lua_pushboolean(L, isInitMarketSlot); 
				translator.PushAny(L, buySuccessCall); 
					
				// A nonzero status means the Lua code raised an error, which the handler at
				// errFunc has already received. ThrowExceptionFromError is given the stack height
				// from before the call and raises the C# exception, so the lines after it do not
				// run on failure.
				if (LuaAPI.lua_pcall(L, 8, 0, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				// Removes the handler and anything left above it, returning the stack to the
				// height it had before this method ran. This call expects zero results, so nothing
				// has to be read first.
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// One argument and one result. GetObject converts the value at errFunc + 1 to
		/// List&lt;MarketItemConfig&gt;, and the cast fails if it hands back an object of another
		/// type.
		/// </summary>
		public System.Collections.Generic.List<MarketItemConfig> SystemCollectionsGenericList_1MarketItemConfig(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The result must be read before lua_settop below discards its slot.
                System.Collections.Generic.List<MarketItemConfig> __gen_ret = (System.Collections.Generic.List<MarketItemConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MarketItemConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Same shape as the bridge above, but asks GetObject for a
		/// List&lt;MarketSlotController&gt;.
		/// </summary>
		public System.Collections.Generic.List<MarketSlotController> SystemCollectionsGenericList_1MarketSlotController(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<MarketSlotController> __gen_ret = (System.Collections.Generic.List<MarketSlotController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MarketSlotController>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Returns an int. TagEnum goes through the typed Push overload rather than PushAny, since
		/// its static type is known here.
		/// </summary>
		public int SystemInt32(object self,TagEnum m_type,object category) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, m_type); 
				translator.PushAny(L, category); 
					
				if (LuaAPI.lua_pcall(L, 3, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                // xlua_tointeger reads the single result as a Lua integer, without going through
                // the object translator.
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Overload of the list bridge above with an extra Main.MarketTabType argument; C# chooses
		/// between the two by that parameter. The call pushes 2 arguments, so lua_pcall is given 2.
		/// </summary>
		public System.Collections.Generic.List<MarketItemConfig> SystemCollectionsGenericList_1MarketItemConfig(object self, Main.MarketTabType mainTabType) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, mainTabType); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<MarketItemConfig> __gen_ret = (System.Collections.Generic.List<MarketItemConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MarketItemConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Stands in for a ref parameter. The current list is pushed as input, one result is
		/// requested, and that result then replaces the caller's variable. If the call succeeds,
		/// the variable is always overwritten with whatever lands in errFunc + 1.
		/// </summary>
		public void SystemVoid(object self, ref System.Collections.Generic.List<MarketItemConfig> itemList) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, itemList); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The ref argument is assigned before the stack is trimmed, because the returned
                // value exists only in that slot.
                itemList = (System.Collections.Generic.List<MarketItemConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<MarketItemConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Takes no self argument, only the node iterator, which is pushed with the typed Push. The
		/// Lua function gets it as its only argument and returns a List&lt;ChargeConfig&gt;.
		/// </summary>
		public System.Collections.Generic.List<ChargeConfig> SystemCollectionsGenericList_1ChargeConfig(BXmlNodeIterator xmlNodeList) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, xmlNodeList); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<ChargeConfig> __gen_ret = (System.Collections.Generic.List<ChargeConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<ChargeConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Reads the result with lua_toint64, so values outside the int range keep their full 64
		/// bits. A result of 5000000000, for instance, would not fit if read as an int.
		/// </summary>
		public long SystemInt64(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                long __gen_ret = LuaAPI.lua_toint64(L, errFunc + 1);
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Three inputs and no results. self and c go through PushAny, while config uses the typed
		/// Push because its static type is BXmlNode.
		/// </summary>
		public void SystemVoid(object self, BXmlNode config, object c) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, config); 
				translator.PushAny(L, c); 
					
				if (LuaAPI.lua_pcall(L, 3, 0, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Seven pushes match the 7 given to lua_pcall. The two TagEnum values use Push and the two
		/// ints are pushed as Lua integers, all in the parameter order the Lua function sees.
		/// </summary>
		public void SystemVoid(object self, TagEnum itemName, int id, int quantity, object success, object failure, TagEnum costType) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, itemName); 
				LuaAPI.xlua_pushinteger(L, id); 
				LuaAPI.xlua_pushinteger(L, quantity); 
				translator.PushAny(L, success); 
				translator.PushAny(L, failure); 
				translator.Push(L, costType); 
					
				if (LuaAPI.lua_pcall(L, 7, 0, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Six arguments and no results. The stack order follows the C# parameter list exactly, so
		/// reordering the pushes would shift every argument the Lua function receives.
		/// </summary>
		public void SystemVoid(object self, TagEnum m_type, object onSuccess, object onFail, object m_itemPurchase, TagEnum m_costType) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, m_type); 
				translator.PushAny(L, onSuccess); 
				translator.PushAny(L, onFail); 
				translator.PushAny(L, m_itemPurchase); 
				translator.Push(L, m_costType); 
					
				if (LuaAPI.lua_pcall(L, 6, 0, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// One argument, with the single result converted to AchievementConfig.
		/// </summary>
		public AchievementConfig AchievementConfig(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementConfig __gen_ret = (AchievementConfig)translator.GetObject(L, errFunc + 1, typeof(AchievementConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Same as the bridge above, but the result is converted to AchievementTier.
		/// </summary>
		public AchievementTier AchievementTier(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementTier __gen_ret = (AchievementTier)translator.GetObject(L, errFunc + 1, typeof(AchievementTier));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Differs from the one-argument Achievement overload further down by the extra config
		/// argument; both request exactly one result.
		/// </summary>
		public Achievement Achievement(object self, object config) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.PushAny(L, config); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                Achievement __gen_ret = (Achievement)translator.GetObject(L, errFunc + 1, typeof(Achievement));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes only a BXmlNode and no self, and converts the single result to AchievementConfig.
		/// A call with a BXmlNode argument picks this overload over the one taking object self.
		/// </summary>
		public AchievementConfig AchievementConfig(BXmlNode node) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementConfig __gen_ret = (AchievementConfig)translator.GetObject(L, errFunc + 1, typeof(AchievementConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Pushes the iterator as the only argument and converts the single result to
		/// List&lt;AchievementConfig&gt;.
		/// </summary>
		public System.Collections.Generic.List<AchievementConfig> SystemCollectionsGenericList_1AchievementConfig(BXmlNodeIterator xmlNodeList) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, xmlNodeList); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<AchievementConfig> __gen_ret = (System.Collections.Generic.List<AchievementConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<AchievementConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes no arguments, so only the function is pushed and lua_pcall is given 0. The
		/// function's slot at errFunc + 1 then receives the result that is read below.
		/// </summary>
		public AchievementMgr AchievementMgr() {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
					
				if (LuaAPI.lua_pcall(L, 0, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementMgr __gen_ret = (AchievementMgr)translator.GetObject(L, errFunc + 1, typeof(AchievementMgr));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// One object argument; the result is converted to Achievement.
		/// </summary>
		public Achievement Achievement(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                Achievement __gen_ret = (Achievement)translator.GetObject(L, errFunc + 1, typeof(Achievement));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// One object argument; the result is converted to AchievementTierConfig.
		/// </summary>
		public AchievementTierConfig AchievementTierConfig(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementTierConfig __gen_ret = (AchievementTierConfig)translator.GetObject(L, errFunc + 1, typeof(AchievementTierConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Three object arguments, all pushed through PushAny, and one result converted to
		/// AchievementTier.
		/// </summary>
		public AchievementTier AchievementTier(object self, object config, object achievement) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.PushAny(L, config); 
				translator.PushAny(L, achievement); 
					
				if (LuaAPI.lua_pcall(L, 3, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementTier __gen_ret = (AchievementTier)translator.GetObject(L, errFunc + 1, typeof(AchievementTier));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes a BXmlNode without self and converts the result to AchievementTierConfig.
		/// </summary>
		public AchievementTierConfig AchievementTierConfig(BXmlNode node) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                AchievementTierConfig __gen_ret = (AchievementTierConfig)translator.GetObject(L, errFunc + 1, typeof(AchievementTierConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Pushes the iterator as the only argument and converts the single result to
		/// List&lt;AchievementTierConfig&gt;.
		/// </summary>
		public System.Collections.Generic.List<AchievementTierConfig> SystemCollectionsGenericList_1AchievementTierConfig(BXmlNodeIterator xmlNodeList) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, xmlNodeList); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<AchievementTierConfig> __gen_ret = (System.Collections.Generic.List<AchievementTierConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<AchievementTierConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Same ref pattern as the MarketItemConfig list bridge: the list goes in, and the caller's
		/// variable is always replaced by the one result.
		/// </summary>
		public void SystemVoid(object self, ref System.Collections.Generic.List<Achievement> itemList) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, itemList); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                itemList = (System.Collections.Generic.List<Achievement>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<Achievement>));
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// The nested Privacy type is pushed with the typed Push. The call passes 2 arguments and
		/// requests no results.
		/// </summary>
		public void SystemVoid(object self, GetAlliancesListTELRILIOParameters.Privacy privacy) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, privacy); 
					
				if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc-1);
			}
		}
		
		/// <summary>
		/// Forwards self and config and converts the single result to Quest.
		/// </summary>
		public Quest Quest(object self, object config) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.PushAny(L, config); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                Quest __gen_ret = (Quest)translator.GetObject(L, errFunc + 1, typeof(Quest));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes only a node and returns one QuestConfig.
		/// </summary>
		public QuestConfig QuestConfig(BXmlNode node) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                QuestConfig __gen_ret = (QuestConfig)translator.GetObject(L, errFunc + 1, typeof(QuestConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// numTiers is pushed as a Lua integer after data. The call passes 2 arguments and requests
		/// one result.
		/// </summary>
		public QuestConfig QuestConfig(object data, int numTiers) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, data); 
				LuaAPI.xlua_pushinteger(L, numTiers); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                QuestConfig __gen_ret = (QuestConfig)translator.GetObject(L, errFunc + 1, typeof(QuestConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Converts the single result to a Dictionary keyed by TagEnum.
		/// </summary>
		public System.Collections.Generic.Dictionary<TagEnum,QuestConfig> SystemCollectionsGenericDictionary_2TagEnumQuestConfig(object data) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, data); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum,QuestConfig> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum,QuestConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum,QuestConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Overloads the object-taking dictionary bridge above. An argument whose static type is
		/// BXmlNodeIterator binds here, because it is the more specific match; other arguments bind
		/// to the object version.
		/// </summary>
		public System.Collections.Generic.Dictionary<TagEnum,QuestConfig> SystemCollectionsGenericDictionary_2TagEnumQuestConfig(BXmlNodeIterator nodes) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum,QuestConfig> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum,QuestConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum,QuestConfig>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Reads the result through translator.Get into an out variable instead of using GetObject
		/// and a cast.
		/// </summary>
		public QuestConfig.EventRewardType QuestConfigEventRewardType(object str) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, str); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The out variable is filled before settop removes the slot it is read from.
                QuestConfig.EventRewardType __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// The TagEnum is pushed with the typed Push, and the result is converted to QuestConfig.
		/// </summary>
		public QuestConfig QuestConfig(TagEnum name) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, name); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                QuestConfig __gen_ret = (QuestConfig)translator.GetObject(L, errFunc + 1, typeof(QuestConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// A call with a TagEnum value binds to the overload above; any other single argument binds
		/// here and is pushed through PushAny.
		/// </summary>
		public QuestConfig QuestConfig(object data) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, data); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                QuestConfig __gen_ret = (QuestConfig)translator.GetObject(L, errFunc + 1, typeof(QuestConfig));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Forwards self and the TagEnum quest name and converts the one result to Quest.
		/// </summary>
		public Quest Quest(object self, TagEnum questName) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, questName); 
					
				if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                Quest __gen_ret = (Quest)translator.GetObject(L, errFunc + 1, typeof(Quest));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// One object argument; the single result is converted to List&lt;Quest&gt;.
		/// </summary>
		public System.Collections.Generic.List<Quest> SystemCollectionsGenericList_1Quest(object self) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
					
				if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<Quest> __gen_ret = (System.Collections.Generic.List<Quest>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<Quest>));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// The out parameter ec is never pushed. Lua receives four arguments (self, itemName, uses,
		/// duration) and returns two values. The first becomes the return value and the second
		/// fills ec.
		/// </summary>
		public ConfirmationOverlay ConfirmationOverlay(object self,TagEnum itemName,out EntityController ec,object uses,object duration) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, itemName); 
				translator.PushAny(L, uses); 
				translator.PushAny(L, duration); 
					
				if (LuaAPI.lua_pcall(L, 4, 2, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				// The second result sits one slot above the first, at errFunc + 2. Both are read
				// before settop removes them, and ec is assigned before the method returns, as C#
				// requires for an out parameter.
				ec = (EntityController)translator.GetObject(L, errFunc + 2, typeof(EntityController));
                ConfirmationOverlay __gen_ret = (ConfirmationOverlay)translator.GetObject(L, errFunc + 1, typeof(ConfirmationOverlay));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
		/// <summary>
		/// Like the overload above but without uses, so lua_pcall is given 3 arguments and still
		/// requests 2 results.
		/// </summary>
		public ConfirmationOverlay ConfirmationOverlay(object self,TagEnum itemName,out EntityController ec,object duration) {
			lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator; 
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self); 
				translator.Push(L, itemName); 
				translator.PushAny(L, duration); 
					
				if (LuaAPI.lua_pcall(L, 3, 2, errFunc) != 0)
					luaEnv.ThrowExceptionFromError(errFunc - 1);
				// ec comes from the second result slot, errFunc + 2, and the return value from
				// errFunc + 1.
				ec = (EntityController)translator.GetObject(L, errFunc + 2, typeof(EntityController));
                ConfirmationOverlay __gen_ret = (ConfirmationOverlay)translator.GetObject(L, errFunc + 1, typeof(ConfirmationOverlay));
				LuaAPI.lua_settop(L, errFunc-1);
				return __gen_ret;
			}
		}
		
	}
}
