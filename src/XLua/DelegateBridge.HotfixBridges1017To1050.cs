/*
 * Each method here calls the Lua function held by luaReference with a fixed argument list and
 * turns its one result, or no result, into a C# value. All follow the same order under
 * luaEnv.luaEnvLock: push the error handler found through errorFuncRef, push the function, push
 * the arguments in parameter order, run lua_pcall, read the result from the slot just above the
 * handler, then cut the stack back to its height before the call. Overloads share a name by return
 * type and differ only in parameter lists, so C# overload resolution picks the push sequence that
 * matches the caller's arguments. A Lua error becomes an exception through
 * luaEnv.ThrowExceptionFromError before any result is read.
 */
namespace XLua
{
    using System;
	using UnityEngine;
	using System.Collections.Generic;
	using LuaAPI = XLua.LuaDLL.Lua;


	public partial class DelegateBridge : DelegateBridgeBase
	{
		
		/// <summary>
		/// Calls the Lua function with three arguments (self, an enum, a bool) and reads back one
		/// Lua value as a C# bool.
		/// </summary>
		public bool SystemBoolean(object self, TagEnum spell, bool ignoreSpellPoint)
		{
		    // The lua_State and its stack are shared by every caller of this environment, so
		    // pushes, the call and the stack reset must not interleave with another thread's, or
		    // the fixed offsets from errFunc would point at the wrong slots.
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                // Pushes the error handler and keeps its absolute stack index. All later offsets
                // come from it: if the stack held 3 values on entry, the handler sits at 4, so
                // errFunc is 4, the function goes to 5 and the arguments go to 6 and up.
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // The function must be pushed after the handler and before the arguments, because
                // lua_pcall expects the function directly below its arguments.
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, spell);
				LuaAPI.lua_pushboolean(L, ignoreSpellPoint);
				
				
                // The argument count must equal the number of pushes after the function: self,
                // spell and ignoreSpellPoint make 3. Asking for 1 result means Lua pads with nil
                // if the function returns nothing, and drops extra values if it returns more.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                // errFunc - 1 is the stack height before the handler was pushed, so the error path
                // is given the height the stack should return to, and the method exits with the
                // exception instead of a result.
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // On success lua_pcall replaces the function and its arguments with the result, so
                // the result lands where the function was, at errFunc + 1. Lua truthiness applies:
                // only nil and false give false, so a returned 0 or empty string gives true, and a
                // missing return value (padded nil) gives false.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                // Setting the top to errFunc - 1 removes both the result and the handler. With the
                // example above, the top goes back to 3, the height on entry, so repeated calls do
                // not grow the stack.
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Four arguments: self, two enum values with a Vector3 between them. The order of pushes
		/// must match the parameter order the Lua function reads.
		/// </summary>
		public bool SystemBoolean(object self, TagEnum general, Vector3 targetLocation, TagEnum spellName)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, general);
				// Vector3 goes through its own typed push rather than PushAny, so the struct is
				// passed by its own conversion path instead of as a general object.
				translator.PushUnityEngineVector3(L, targetLocation);
				translator.Push(L, spellName);
				
				
                // self, general, targetLocation and spellName make 4 arguments.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// The widest overload in this file. It pushes self, then nine values of mixed kinds: enums
		/// through Push, the Vector3 through its typed push, the object target through PushAny, and
		/// the bools through lua_pushboolean.
		/// </summary>
		public bool SystemBoolean(object self, TagEnum spellGeneral, bool attacker, TagEnum spellName, Vector3 targetLocation, object target, bool castInstantly, bool ignoreCooldown, bool ignoreSpellPoint, bool passive)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, spellGeneral);
				LuaAPI.lua_pushboolean(L, attacker);
				translator.Push(L, spellName);
				translator.PushUnityEngineVector3(L, targetLocation);
				translator.PushAny(L, target);
				LuaAPI.lua_pushboolean(L, castInstantly);
				LuaAPI.lua_pushboolean(L, ignoreCooldown);
				LuaAPI.lua_pushboolean(L, ignoreSpellPoint);
				LuaAPI.lua_pushboolean(L, passive);
				
				
                // The count of 10 is self plus nine parameters. If a parameter is added or
                // removed, this number has to change with the pushes, or lua_pcall will take the
                // wrong slots as the function and its arguments.
                int __gen_error = LuaAPI.lua_pcall(L, 10, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // The same truthiness rule as the other bool overloads applies: the Lua function
                // must return false or nil for a C# false.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Unlike the overload above with four parameters, this one puts the Vector3 second and
		/// passes spell as a general object through PushAny, so a call picks it only when the
		/// second argument is a Vector3.
		/// </summary>
		public bool SystemBoolean(object self, Vector3 targetLocation, object spell, bool attacker)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, targetLocation);
				translator.PushAny(L, spell);
				LuaAPI.lua_pushboolean(L, attacker);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Passes one node and converts the Lua result to SpellPassiveConfig through the
		/// translator.
		/// </summary>
		public SpellPassiveConfig SpellPassiveConfig(BXmlNode node)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // GetObject reads the value at errFunc + 1 and asks for it as SpellPassiveConfig,
                // and the cast then fixes the static type. The value is read before settop,
                // because the slot is gone once the stack is cut back.
                SpellPassiveConfig __gen_ret = (SpellPassiveConfig)translator.GetObject(L, errFunc + 1, typeof(SpellPassiveConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Takes a node iterator rather than a single node and expects a List of
		/// SpellStrategyConditionConfig back from Lua.
		/// </summary>
		public List<SpellStrategyConditionConfig> SystemCollectionsGenericList_1SpellStrategyConditionConfig(BXmlNodeIterator nodes)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // The requested type is the closed generic List type, so the translator is asked
                // for exactly that type and the cast matches it.
                List<SpellStrategyConditionConfig> __gen_ret = (List<SpellStrategyConditionConfig>)translator.GetObject(L, errFunc + 1, typeof(List<SpellStrategyConditionConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// This overload takes a node. The BoostEffectConfig overload below takes self and a tag;
		/// both return the same type, so callers choose by argument types.
		/// </summary>
		public BoostEffectConfig BoostEffectConfig(BXmlNode node)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                BoostEffectConfig __gen_ret = (BoostEffectConfig)translator.GetObject(L, errFunc + 1, typeof(BoostEffectConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Same shape as the list reader above, with BoostEffectConfig as the element type.
		/// </summary>
		public List<BoostEffectConfig> SystemCollectionsGenericList_1BoostEffectConfig(BXmlNodeIterator nodes)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                List<BoostEffectConfig> __gen_ret = (List<BoostEffectConfig>)translator.GetObject(L, errFunc + 1, typeof(List<BoostEffectConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Passes only self; the whole answer comes from the Lua function's one return value.
		/// </summary>
		public BoostHelperConfig BoostHelperConfig(object self)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                BoostHelperConfig __gen_ret = (BoostHelperConfig)translator.GetObject(L, errFunc + 1, typeof(BoostHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// self goes through PushAny and tag through Push, so the two arguments reach Lua in that
		/// order as 2 values.
		/// </summary>
		public BoostEffectConfig BoostEffectConfig(object self, TagEnum tag)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, tag);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                BoostEffectConfig __gen_ret = (BoostEffectConfig)translator.GetObject(L, errFunc + 1, typeof(BoostEffectConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// One node in, one BlackMarketConfig out.
		/// </summary>
		public BlackMarketConfig BlackMarketConfig(BXmlNode node)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                BlackMarketConfig __gen_ret = (BlackMarketConfig)translator.GetObject(L, errFunc + 1, typeof(BlackMarketConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Unlike the other list readers here, this one takes a single BXmlNode, not a
		/// BXmlNodeIterator, so a caller holding an iterator will not resolve to it.
		/// </summary>
		public List<BlackMarketConfig> SystemCollectionsGenericList_1BlackMarketConfig(BXmlNode xmlNode)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, xmlNode);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                List<BlackMarketConfig> __gen_ret = (List<BlackMarketConfig>)translator.GetObject(L, errFunc + 1, typeof(List<BlackMarketConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// The list parameter is typed object and pushed with PushAny, so whatever runtime type the
		/// caller passes is what Lua receives. The result is converted to List of Market.
		/// </summary>
		public List<Market> SystemCollectionsGenericList_1Market(object list)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, list);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                List<Market> __gen_ret = (List<Market>)translator.GetObject(L, errFunc + 1, typeof(List<Market>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Takes no arguments: only the function itself sits above the handler when lua_pcall runs.
		/// </summary>
		public BlackMarketWinController BlackMarketWinController()
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				
				
                // 0 arguments and 1 result: the function's first return value ends up at errFunc +
                // 1.
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                BlackMarketWinController __gen_ret = (BlackMarketWinController)translator.GetObject(L, errFunc + 1, typeof(BlackMarketWinController));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Returns nothing to C#, so nothing is read from the stack after the call.
		/// </summary>
		public void SystemVoid(object self, TAG_TYPE type)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				
				
                // Asking for 0 results makes lua_pcall discard any values the function returns, so
                // on success only the handler is left above the height on entry.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                // Still needed with no result, because the handler pushed by load_error_func
                // remains on the stack until it is removed here.
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
		/// <summary>
		/// Returns an enum. The value is read through the translator's typed Get overload instead
		/// of GetObject and a cast.
		/// </summary>
		public TagEnum TagEnum(object self, BUY_TYPE type)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					// Declared without a value and filled through the out parameter, so the result
					// is whatever Get writes for the value at errFunc + 1.
					TagEnum __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Two object arguments, both through PushAny. The result is asked for as an object array.
		/// </summary>
		public object[] SystemObject_1_(object self, object purchased)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, purchased);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // The translator is asked for object[], so the conversion it applies is its
                // conversion to that array type, not to any more specific element type.
                object[] __gen_ret = (object[])translator.GetObject(L, errFunc + 1, typeof(object[]));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Pushes self, an enum, then two ints through xlua_pushinteger, for 4 arguments in all.
		/// </summary>
		public FuzzedInt FuzzedInt(object self, TagEnum type, int modifier, int gateModifier)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, type);
				// modifier and gateModifier go as Lua integers, one push each, keeping the
				// argument order self, type, modifier, gateModifier.
				LuaAPI.xlua_pushinteger(L, modifier);
				LuaAPI.xlua_pushinteger(L, gateModifier);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // The Lua return value is converted to FuzzedInt through GetObject and a cast,
                // like the reference results elsewhere in this file.
                FuzzedInt __gen_ret = (FuzzedInt)translator.GetObject(L, errFunc + 1, typeof(FuzzedInt));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Mixes bool and int pushes: self, interactive, modifier, ignoreCostChecks, for 4
		/// arguments. Among the bool overloads only this one has an int in third place, which is
		/// what overload resolution uses to pick it.
		/// </summary>
		public bool SystemBoolean(object self, bool interactive, int modifier, bool ignoreCostChecks)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.lua_pushboolean(L, interactive);
				LuaAPI.xlua_pushinteger(L, modifier);
				LuaAPI.lua_pushboolean(L, ignoreCostChecks);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // A nil or false from Lua yields false; any other value yields true.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// One argument, self, and a TeamChallenge result.
		/// </summary>
		public TeamChallenge TeamChallenge(object self)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                TeamChallenge __gen_ret = (TeamChallenge)translator.GetObject(L, errFunc + 1, typeof(TeamChallenge));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Same pattern as the TeamChallenge reader: self in, one converted object out.
		/// </summary>
		public DonatedDefendersHelperConfig DonatedDefendersHelperConfig(object self)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                DonatedDefendersHelperConfig __gen_ret = (DonatedDefendersHelperConfig)translator.GetObject(L, errFunc + 1, typeof(DonatedDefendersHelperConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Returns a KeyValuePair of enum and int. It is filled through the typed Get overload, the
		/// same way the enum results are read.
		/// </summary>
		public KeyValuePair<TagEnum, int> SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(object ec, bool ignoreCap, bool isHunt)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, ec);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				LuaAPI.lua_pushboolean(L, isHunt);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					// The pair starts unassigned and gets its value only from Get's out parameter.
					KeyValuePair<TagEnum, int> __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Six arguments in a fixed order: pm, config, age, ignoreCap, ec, isHunt. ec sits fifth
		/// here but first in the three-argument overload above, so the Lua function behind each
		/// overload must expect its own order.
		/// </summary>
		public KeyValuePair<TagEnum, int> SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(object pm, object config, int age, bool ignoreCap, object ec, bool isHunt)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, pm);
				translator.PushAny(L, config);
				LuaAPI.xlua_pushinteger(L, age);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				translator.PushAny(L, ec);
				LuaAPI.lua_pushboolean(L, isHunt);
				
				
                // pm, config, age, ignoreCap, ec and isHunt make 6 arguments.
                int __gen_error = LuaAPI.lua_pcall(L, 6, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					KeyValuePair<TagEnum, int> __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Shares its parameter list with the single-pair overload below. C# does not overload on
		/// return type alone, so the two can coexist only because their method names differ.
		/// </summary>
		public List<KeyValuePair<TagEnum, int>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(int victoryCount, bool ignoreCap)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				LuaAPI.xlua_pushinteger(L, victoryCount);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                // The whole list is converted in one GetObject call for the closed generic List of
                // KeyValuePair of TagEnum and int.
                List<KeyValuePair<TagEnum, int>> __gen_ret = (List<KeyValuePair<TagEnum, int>>)translator.GetObject(L, errFunc + 1, typeof(List<KeyValuePair<TagEnum, int>>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Same two pushes as the list reader above (an int, then a bool), but one pair is read
		/// through the typed Get overload rather than a list through GetObject.
		/// </summary>
		public KeyValuePair<TagEnum, int> SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(int victoryCount, bool ignoreCap)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				LuaAPI.xlua_pushinteger(L, victoryCount);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					KeyValuePair<TagEnum, int> __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Passes one enum key and converts the result to MarbleBag.
		/// </summary>
		public MarbleBag MarbleBag(TagEnum sourceKey)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, sourceKey);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                MarbleBag __gen_ret = (MarbleBag)translator.GetObject(L, errFunc + 1, typeof(MarbleBag));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// No arguments; reads back one enum value.
		/// </summary>
		public TagEnum TagEnum()
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				
				
                // With 0 arguments the function is the only value above the handler when the call
                // runs.
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					TagEnum __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Passes ec as a general object and asks for an array of the enum type.
		/// </summary>
		public TagEnum[] TagEnum_1_(object ec)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, ec);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                TagEnum[] __gen_ret = (TagEnum[])translator.GetObject(L, errFunc + 1, typeof(TagEnum[]));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Five arguments and no result. The enum is pushed first, ahead of the object ec, which
		/// differs from most methods here that start with an object.
		/// </summary>
		public void SystemVoid(TagEnum type, object ec, bool ignoreCap, bool showMessage, int amount)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, type);
				translator.PushAny(L, ec);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				LuaAPI.lua_pushboolean(L, showMessage);
				LuaAPI.xlua_pushinteger(L, amount);
				
				
                // 5 arguments match the five pushes; 0 results means any return values are dropped
                // by lua_pcall.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                LuaAPI.lua_settop(L, errFunc-1);
            }
        }
        
		/// <summary>
		/// The bool is pushed before ec, the reverse of the order in the pair overloads that take
		/// ec and ignoreCap.
		/// </summary>
		public TagEnum TagEnum(bool ignoreCap, object ec)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				LuaAPI.lua_pushboolean(L, ignoreCap);
				translator.PushAny(L, ec);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
					TagEnum __gen_ret;
					translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// One enum tag in, one CollectibleConfig out. The overload taking a BXmlNode further down
		/// returns the same type from a node instead.
		/// </summary>
		public CollectibleConfig CollectibleConfig(TagEnum tag)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, tag);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                CollectibleConfig __gen_ret = (CollectibleConfig)translator.GetObject(L, errFunc + 1, typeof(CollectibleConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Takes an enum and returns a list; the overload below with the same name takes a BXmlNode
		/// instead.
		/// </summary>
		public List<CollectibleConfig> SystemCollectionsGenericList_1CollectibleConfig(TagEnum type)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, type);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                List<CollectibleConfig> __gen_ret = (List<CollectibleConfig>)translator.GetObject(L, errFunc + 1, typeof(List<CollectibleConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// Reads a CollectibleConfig from a node. Callers get this overload instead of the enum one
		/// above when the argument is a BXmlNode.
		/// </summary>
		public CollectibleConfig CollectibleConfig(BXmlNode node)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                CollectibleConfig __gen_ret = (CollectibleConfig)translator.GetObject(L, errFunc + 1, typeof(CollectibleConfig));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
        
		/// <summary>
		/// The node version of the CollectibleConfig list reader. As in every method here, the
		/// result is read before the stack is cut back to errFunc - 1.
		/// </summary>
		public List<CollectibleConfig> SystemCollectionsGenericList_1CollectibleConfig(BXmlNode node)
		{
		    lock (luaEnv.luaEnvLock)
		    {
                IntPtr L = luaEnv.L;
                int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0) 
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                
                List<CollectibleConfig> __gen_ret = (List<CollectibleConfig>)translator.GetObject(L, errFunc + 1, typeof(List<CollectibleConfig>));
                LuaAPI.lua_settop(L, errFunc-1);
                return __gen_ret;
            }
        }
	}
    
}
