/*
 * Lets C# callers invoke one Lua function, the one held by luaReference, through typed overloads.
 * The overloads differ only in their parameter lists and return types. Every method follows the
 * same path: take luaEnv.luaEnvLock, push the error handler and then the function, push each
 * argument with the pusher that matches its C# type, and run lua_pcall with fixed argument and
 * result counts. A Lua error becomes a managed exception; otherwise the results are read back
 * through the translator or a direct Lua conversion, and the stack is reset. The lua_State,
 * translator and lock are shared across DelegateBridge, so the push, call, read and reset steps
 * must stay together inside the lock.
 */
using System;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Passes nodes to the Lua function and converts its single return value to a List of
        /// LeagueIconDropConfig. The stack steps in this method are the pattern every later method
        /// repeats, so the comments below that point mostly note where a method departs from it.
        /// </summary>
        public System.Collections.Generic.List<LeagueIconDropConfig> SystemCollectionsGenericList_1LeagueIconDropConfig(BXmlNodeIterator nodes)
        {
		    // The whole exchange holds the environment lock. Stack positions computed from errFunc
		    // are only valid while no other thread pushes onto or pops from the same lua_State. If
		    // a Lua error is thrown, the lock statement still releases the lock.
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                // Pushes the registered error handler and returns its stack slot. Everything this
                // call adds sits above that slot, so errFunc anchors all later positions. For
                // example, if the stack held 3 values, the handler lands at 4, the function at 5
                // and nodes at 6.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			// Pushes the wrapped Lua function, fetched from the registry by luaReference. It
    			// must go in before the arguments, because lua_pcall calls the value sitting
    			// directly below them.
    			LuaAPI.lua_getref(L, luaReference);
                // nodes goes through the Push overload for its static type and lands at errFunc +
                // 2, right above the function.
                translator_.Push(L, nodes);
                // Calls with 1 argument and 1 result, using the handler at errFunc. Lua pops the
                // function and argument and leaves exactly one value at errFunc + 1. If the
                // function returned nothing, that value is nil; any extra return values are
                // dropped.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    // A non-zero status means the Lua call raised an error, and this call throws,
                    // so no result is read. It receives errFunc - 1, the same stack height the
                    // success path restores, which is the height before the handler was pushed.
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // Reads the single result at errFunc + 1, asking the translator for a List of
                // LeagueIconDropConfig; the cast fixes the static type. This read must come before
                // lua_settop, which discards that slot.
                System.Collections.Generic.List<LeagueIconDropConfig> __gen_ret = (System.Collections.Generic.List<LeagueIconDropConfig>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<LeagueIconDropConfig>));
                // Drops the result and the handler, returning the stack to its height on entry, so
                // repeated calls do not let the stack grow.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Calls the Lua function with self and _leaguRankKey and reads its one result as
        /// MarbleLootTableEntryConfig. Both arguments go through PushAny, so their runtime types,
        /// not their static object type, decide how they are pushed.
        /// </summary>
        public MarbleLootTableEntryConfig MarbleLootTableEntryConfig(System.Object self, System.Object _leaguRankKey)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, _leaguRankKey);
                // Lua finds the function nargs + 1 slots below the top. The count 2 must therefore
                // equal the number of values pushed after lua_getref, or the wrong slot would be
                // called.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                MarbleLootTableEntryConfig __gen_ret = (MarbleLootTableEntryConfig)translator_.GetObject(L, errFunc + 1, typeof(MarbleLootTableEntryConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Same one-argument, one-result shape as the first method. sourceKey is a TagEnum and uses
        /// the typed Push call rather than PushAny, and the result is converted to
        /// TradeGoodDropConfig.
        /// </summary>
        public TradeGoodDropConfig TradeGoodDropConfig(TagEnum sourceKey)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, sourceKey);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                TradeGoodDropConfig __gen_ret = (TradeGoodDropConfig)translator_.GetObject(L, errFunc + 1, typeof(TradeGoodDropConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Overload of the TagEnum version taking a BXmlNode instead. C# picks between them by the
        /// argument's static type, and both call the function referenced by this instance's
        /// luaReference.
        /// </summary>
        public TradeGoodDropConfig TradeGoodDropConfig(BXmlNode node)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                TradeGoodDropConfig __gen_ret = (TradeGoodDropConfig)translator_.GetObject(L, errFunc + 1, typeof(TradeGoodDropConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Follows the same sequence as the LeagueIconDropConfig list method, differing only in the
        /// element type requested from the translator: TradeGoodDropConfig.
        /// </summary>
        public System.Collections.Generic.List<TradeGoodDropConfig> SystemCollectionsGenericList_1TradeGoodDropConfig(BXmlNodeIterator nodes)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, nodes);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                System.Collections.Generic.List<TradeGoodDropConfig> __gen_ret = (System.Collections.Generic.List<TradeGoodDropConfig>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TradeGoodDropConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Like the object-key MarbleLootTableEntryConfig overload, except the second argument is
        /// an int. It is pushed with xlua_pushinteger, so it reaches Lua as a number and does not
        /// go through the object translator.
        /// </summary>
        public MarbleLootTableEntryConfig MarbleLootTableEntryConfig(System.Object self, int num)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, num);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                MarbleLootTableEntryConfig __gen_ret = (MarbleLootTableEntryConfig)translator_.GetObject(L, errFunc + 1, typeof(MarbleLootTableEntryConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes only self, so nargs is 1, and converts the one result to TrapHelperConfig.
        /// </summary>
        public TrapHelperConfig TrapHelperConfig(System.Object self)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                TrapHelperConfig __gen_ret = (TrapHelperConfig)translator_.GetObject(L, errFunc + 1, typeof(TrapHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Takes a TagEnum pushed with the typed Push call and converts the result to
        /// PeaceTreatyConfig.
        /// </summary>
        public PeaceTreatyConfig PeaceTreatyConfig(TagEnum tag)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, tag);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                PeaceTreatyConfig __gen_ret = (PeaceTreatyConfig)translator_.GetObject(L, errFunc + 1, typeof(PeaceTreatyConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// BXmlNode counterpart of the TagEnum overload above, with the same PeaceTreatyConfig
        /// result read from errFunc + 1.
        /// </summary>
        public PeaceTreatyConfig PeaceTreatyConfig(BXmlNode node)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, node);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                PeaceTreatyConfig __gen_ret = (PeaceTreatyConfig)translator_.GetObject(L, errFunc + 1, typeof(PeaceTreatyConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Turns a BXmlNodeIterator into a List of PeaceTreatyConfig through the Lua function,
        /// using the same steps as the other list methods.
        /// </summary>
        public System.Collections.Generic.List<PeaceTreatyConfig> SystemCollectionsGenericList_1PeaceTreatyConfig(BXmlNodeIterator nodes)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, nodes);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                System.Collections.Generic.List<PeaceTreatyConfig> __gen_ret = (System.Collections.Generic.List<PeaceTreatyConfig>)translator_.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<PeaceTreatyConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Returns a double read with lua_tonumber instead of the translator. Under standard Lua
        /// rules, a nil or non-numeric result converts to 0, so a Lua function that returns nothing
        /// yields 0.0 rather than an error.
        /// </summary>
        public double SystemDouble(System.Object self, System.Object pm, bool useBonus)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, pm);
                // useBonus becomes the third Lua argument, after self and pm, matching nargs 3.
                LuaAPI.lua_pushboolean(L, useBonus);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // lua_tonumber only reads the slot. The value stays on the stack until the
                // lua_settop that follows removes it.
                double __gen_ret = (double)LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes self alone and converts the one result to TreatyHelperConfig.
        /// </summary>
        public TreatyHelperConfig TreatyHelperConfig(System.Object self)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                TreatyHelperConfig __gen_ret = (TreatyHelperConfig)translator_.GetObject(L, errFunc + 1, typeof(TreatyHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes self alone and converts the one result to UIStyleHelperConfig.
        /// </summary>
        public UIStyleHelperConfig UIStyleHelperConfig(System.Object self)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                UIStyleHelperConfig __gen_ret = (UIStyleHelperConfig)translator_.GetObject(L, errFunc + 1, typeof(UIStyleHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// The BXmlNode config uses the typed Push call, and the result comes back as
        /// UpgradeConfig.
        /// </summary>
        public UpgradeConfig UpgradeConfig(BXmlNode config)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.Push(L, config);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                UpgradeConfig __gen_ret = (UpgradeConfig)translator_.GetObject(L, errFunc + 1, typeof(UpgradeConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes self alone and converts the one result to UpgradeHelperConfig.
        /// </summary>
        public UpgradeHelperConfig UpgradeHelperConfig(System.Object self)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                UpgradeHelperConfig __gen_ret = (UpgradeHelperConfig)translator_.GetObject(L, errFunc + 1, typeof(UpgradeHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Mixes all three pushers: self by runtime type, level as a Lua integer and attribName
        /// through the typed Push. The Lua function sees them positionally in that order.
        /// </summary>
        public int SystemInt32(System.Object self, int level, TagEnum attribName)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);
                translator_.Push(L, attribName);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // The int result is read straight from the Lua value with xlua_tointeger rather
                // than through the translator, then cast to int.
                int __gen_ret = (int)LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Returns a KeyValuePair of TagEnum and int from self, isUpgrade and numPreviousAdded. The
        /// struct result is filled by the out overload of translator_.Get rather than by GetObject
        /// and a cast.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<TagEnum, int> SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(System.Object self, bool isUpgrade, int numPreviousAdded)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, isUpgrade);
                LuaAPI.xlua_pushinteger(L, numPreviousAdded);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // Left unassigned here; the out argument of Get assigns it before the method
                // returns it.
                System.Collections.Generic.KeyValuePair<TagEnum, int> __gen_ret;
                translator_.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Four arguments in order: self, level, previous_amount and showMsg. Because Lua binds
        /// them by position, reordering the pushes would change which parameter gets which value;
        /// nargs 4 must track the count.
        /// </summary>
        public int SystemInt32(System.Object self, int level, int previous_amount, bool showMsg)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);
                LuaAPI.xlua_pushinteger(L, previous_amount);
                LuaAPI.lua_pushboolean(L, showMsg);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                int __gen_ret = (int)LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Nine arguments and no result. Nothing is read back, so only the error check and the
        /// stack reset follow the call.
        /// </summary>
        public void SystemVoid(System.Object self, bool fromStash, bool shouldLevel, int previouslyAddedThisUpdate, bool roadPurchase, bool instantOverride, bool savePlayerState, bool saveEntity, int numCoalesced)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, fromStash);
                LuaAPI.lua_pushboolean(L, shouldLevel);
                LuaAPI.xlua_pushinteger(L, previouslyAddedThisUpdate);
                LuaAPI.lua_pushboolean(L, roadPurchase);
                LuaAPI.lua_pushboolean(L, instantOverride);
                LuaAPI.lua_pushboolean(L, savePlayerState);
                LuaAPI.lua_pushboolean(L, saveEntity);
                LuaAPI.xlua_pushinteger(L, numCoalesced);
                // nargs 9 counts self plus the eight pushes after it. nresults 0 makes Lua discard
                // whatever the function returns.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 9, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // With no results kept, only the error handler is still above the entry height,
                // and this removes it.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Same as the nine-argument overload with specialDeal appended as the tenth argument, so
        /// nargs rises to 10. C# chooses between the two by argument count.
        /// </summary>
        public void SystemVoid(System.Object self, bool fromStash, bool shouldLevel, int previouslyAddedThisUpdate, bool roadPurchase, bool instantOverride, bool savePlayerState, bool saveEntity, int numCoalesced, bool specialDeal)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.lua_pushboolean(L, fromStash);
                LuaAPI.lua_pushboolean(L, shouldLevel);
                LuaAPI.xlua_pushinteger(L, previouslyAddedThisUpdate);
                LuaAPI.lua_pushboolean(L, roadPurchase);
                LuaAPI.lua_pushboolean(L, instantOverride);
                LuaAPI.lua_pushboolean(L, savePlayerState);
                LuaAPI.lua_pushboolean(L, saveEntity);
                LuaAPI.xlua_pushinteger(L, numCoalesced);
                LuaAPI.lua_pushboolean(L, specialDeal);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 10, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Receives two results: the bool return value and the out parameter uc. With nresults 2,
        /// the first Lua return value lands at errFunc + 1 and the second at errFunc + 2; missing
        /// values are padded with nil.
        /// </summary>
        public bool SystemBoolean(System.Object self, int level, out UpgradeConfig uc)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, level);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                // uc comes from the second Lua return value. Both reads must happen before
                // lua_settop, which discards both slots. On the error path the method throws, so
                // uc needs no value there.
                uc = (UpgradeConfig)translator_.GetObject(L, errFunc + 2, typeof(UpgradeConfig));
                // The first Lua return value becomes the method result. Under Lua truth rules,
                // only nil and false give false, so any number, including 0, gives true.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// self and target go through PushAny, spellType through the typed Push and displayOnly as
        /// a boolean. That makes four arguments, and no result is kept.
        /// </summary>
        public void SystemVoid(System.Object self, TagEnum spellType, System.Object target, bool displayOnly)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.Push(L, spellType);
                translator_.PushAny(L, target);
                LuaAPI.lua_pushboolean(L, displayOnly);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Three arguments, in order self, target and newWonder, with nothing read back. Only the
        /// handler is left to clear.
        /// </summary>
        public void SystemVoid(System.Object self, System.Object target, TagEnum newWonder)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                translator_.PushAny(L, target);
                translator_.Push(L, newWonder);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// The bool result comes from lua_toboolean. If the Lua function returns nothing, the nil
        /// padding in the result slot reads as false.
        /// </summary>
        public bool SystemBoolean(System.Object self, int needAmount, TagEnum resourceKey)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, needAmount);
                translator_.Push(L, resourceKey);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
		
		/// <summary>
		/// Passes self plus two integer coordinates and converts the single result to FloodNode.
		/// </summary>
		public FloodNode FloodNode(System.Object self, int worldX, int worldY)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodNode __gen_ret = (FloodNode)translator_.GetObject(L, errFunc + 1, typeof(FloodNode));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Takes no arguments: only the function is pushed and nargs is 0. The one result still
        /// lands at errFunc + 1, directly above the handler.
        /// </summary>
        public FloodGraph FloodGraph()
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                // With zero arguments, the function itself sits at the top, one slot above
                // errFunc, when lua_pcall runs.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodGraph __gen_ret = (FloodGraph)translator_.GetObject(L, errFunc + 1, typeof(FloodGraph));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Unlike the FloodNode overload above, no self is pushed, so worldX and worldY are the Lua
        /// function's first and second parameters and nargs is 2.
        /// </summary>
        public FloodNode FloodNode(int worldX, int worldY)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodNode __gen_ret = (FloodNode)translator_.GetObject(L, errFunc + 1, typeof(FloodNode));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes self alone and converts the result to FloodNode. C# tells this apart from the
        /// two-int overload by parameter types.
        /// </summary>
        public FloodNode FloodNode(System.Object self)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodNode __gen_ret = (FloodNode)translator_.GetObject(L, errFunc + 1, typeof(FloodNode));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Passes ec through PushAny and converts the one result to FloodSearcher.
        /// </summary>
        public FloodSearcher FloodSearcher(System.Object ec)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, ec);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodSearcher __gen_ret = (FloodSearcher)translator_.GetObject(L, errFunc + 1, typeof(FloodSearcher));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        
        /// <summary>
        /// Only an integer is pushed, so this method never fetches the translator. No result is
        /// requested, so the reset just removes the handler.
        /// </summary>
        public void SystemVoid(int num)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
    			LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, num);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Seven arguments: self, the start and end coordinates as four integers, the
        /// OnSearchResultReady object pushed with PushAny, and immediate. No result is read.
        /// </summary>
        public void SystemVoid(System.Object self, int startX, int startY, int endX, int endY, System.Object OnSearchResultReady, bool immediate)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, self);
                LuaAPI.xlua_pushinteger(L, startX);
                LuaAPI.xlua_pushinteger(L, startY);
                LuaAPI.xlua_pushinteger(L, endX);
                LuaAPI.xlua_pushinteger(L, endY);
                translator_.PushAny(L, OnSearchResultReady);
                LuaAPI.lua_pushboolean(L, immediate);
                // nargs 7 counts self, the four integers, the callback object and the boolean.
                // Adding or removing a push requires changing this count to match.
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Six arguments with the same shape as the previous overload but without the trailing
        /// boolean. C# distinguishes the two by arity, and nothing is returned.
        /// </summary>
        public void SystemVoid(System.Object owner, int startWorldX, int startWorldY, int targetWorldX, int targetWorldY, System.Object OnSearchNodeFound)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, owner);
                LuaAPI.xlua_pushinteger(L, startWorldX);
                LuaAPI.xlua_pushinteger(L, startWorldY);
                LuaAPI.xlua_pushinteger(L, targetWorldX);
                LuaAPI.xlua_pushinteger(L, targetWorldY);
                translator_.PushAny(L, OnSearchNodeFound);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
        }
        
        
        /// <summary>
        /// Two object arguments, ec and OnSearchNodeFound, both pushed with PushAny. The single
        /// result is converted to FloodSearchRequest.
        /// </summary>
        public FloodSearchRequest FloodSearchRequest(System.Object ec, System.Object OnSearchNodeFound)
        {
		    lock (luaEnv.luaEnvLock)
            {
                System.IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator_ = luaEnv.translator;
    			LuaAPI.lua_getref(L, luaReference);
                translator_.PushAny(L, ec);
                translator_.PushAny(L, OnSearchNodeFound);
                int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
            	{
                    luaEnv.ThrowExceptionFromError(errFunc - 1); 
                }
                
                FloodSearchRequest __gen_ret = (FloodSearchRequest)translator_.GetObject(L, errFunc + 1, typeof(FloodSearchRequest));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
    }
}
