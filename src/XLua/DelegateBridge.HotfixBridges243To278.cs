/*
 * Forwards typed C# calls into one Lua function, the one held by luaReference, converting
 * arguments onto the Lua stack and results back into C# values. Every method follows the same
 * sequence. It takes luaEnv.luaEnvLock, pushes the error handler from errorFuncRef, then pushes
 * the function and its arguments. It then calls lua_pcall with fixed argument and result counts,
 * reads results from the slots just above the handler, and cuts the stack back to its earlier
 * height. The methods differ only in signature, so a caller picks one by its parameter and return
 * types. Arguments reach Lua in push order, with self first where a method has it.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XLua
{
	public partial class DelegateBridge : DelegateBridgeBase
	{
		/// <summary>
		/// Calls the Lua function with self, healthBarHelper and time as its three arguments.
		/// Passing nresults 0 to lua_pcall makes Lua discard whatever the function returns.
		/// </summary>
		public void SystemVoid(System.Object self,System.Object healthBarHelper,DateTime time)
		{
			// The lock serializes access to the one Lua state shared through luaEnv. Monitor locks
			// are reentrant, so a Lua callback on the same thread that reaches another method here
			// does not deadlock.
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				// load_error_func pushes the handler and returns its stack index, and every later
				// index in the method is relative to it. Example: with 4 values already on the
				// stack, the handler sits at 5, the function at 6 and the three arguments at 7 to
				// 9.
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, healthBarHelper);
				// time goes through the typed Push overload, while the two System.Object values go
				// through PushAny. The count 3 passed to lua_pcall must equal the number of pushes
				// after the function, or Lua would take the wrong slot as the function.
				translator.Push(L, time);
				
                // lua_pcall pops the function and its arguments and runs them under the handler at
                // errFunc. A Lua error therefore comes back as a nonzero code instead of unwinding
                // through C#.
                var err = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                // errFunc - 1 is the stack height before the handler was pushed, 4 in the example
                // above, and ThrowExceptionFromError is given that height.
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Truncating to errFunc - 1 removes the handler and any results, so the stack
                // returns to its height before the call. Without this, each call would leave at
                // least one extra slot behind.
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// Returns the queue the Lua function gives back for self. With nresults 1, Lua pads a
		/// missing return with nil and drops extra ones, so exactly one value sits at errFunc + 1
		/// afterwards.
		/// </summary>
		public PriorityQueue<HealthBarHelper,DateTime> PriorityQueue_2HealthBarHelperSystemDateTime(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // The result is read before the settop below, because truncating first would
                // discard it. The explicit cast throws InvalidCastException if GetObject yields a
                // non-null object of another type.
                PriorityQueue<HealthBarHelper,DateTime> __gen_ret = (PriorityQueue<HealthBarHelper,DateTime>)translator.GetObject(L, errFunc + 1, typeof(PriorityQueue<HealthBarHelper,DateTime>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Has the same one-argument, one-result shape as the queue method above; only the
		/// requested return type differs.
		/// </summary>
		public Queue<HealthBar> SystemCollectionsGenericQueue_1HealthBar(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                Queue<HealthBar> __gen_ret = (Queue<HealthBar>)translator.GetObject(L, errFunc + 1, typeof(Queue<HealthBar>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Converting the Lua result into a Dictionary keyed by TagEnum is left entirely to
		/// translator.GetObject, driven by the Type passed to it.
		/// </summary>
		public Dictionary<TagEnum,HeroData> SystemCollectionsGenericDictionary_2TagEnumHeroData(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                Dictionary<TagEnum,HeroData> __gen_ret = (Dictionary<TagEnum,HeroData>)translator.GetObject(L, errFunc + 1, typeof(Dictionary<TagEnum,HeroData>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes one argument, self, and returns one List of HeroData read from the slot just above
		/// the handler.
		/// </summary>
		public List<HeroData> SystemCollectionsGenericList_1HeroData(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<HeroData> __gen_ret = (List<HeroData>)translator.GetObject(L, errFunc + 1, typeof(List<HeroData>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Four arguments: self, the enum through Push, then both ints as Lua integers via
		/// xlua_pushinteger. The Lua function receives them in that order, with oldEq before nowEq.
		/// </summary>
		public void SystemVoid(System.Object self,TagEnum _hero,int oldEq,int nowEq)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, _hero);
				LuaAPI.xlua_pushinteger(L, oldEq);
				LuaAPI.xlua_pushinteger(L, nowEq);
				
                var err = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// The two ref parameters travel both ways. Their current values are pushed as the third
		/// and fourth arguments, and the pcall asks for two results that overwrite them: _stage
		/// from the first returned value, _eq from the second.
		/// </summary>
		public void SystemVoid(System.Object self,TagEnum _type,ref int _stage,ref List<Equipment> _eq)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, _type);
				LuaAPI.xlua_pushinteger(L, _stage);
				translator.Push(L, _eq);
				
                // nresults is 2, so after the call the results occupy errFunc + 1 and errFunc + 2.
                // With the handler at 5, _stage is read from 6 and _eq from 7.
                var err = LuaAPI.lua_pcall(L, 4, 2, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Both ref parameters are assigned on every successful call. A Lua function that
                // means to leave them unchanged must still return them, in this order.
                _stage = LuaAPI.xlua_tointeger(L, errFunc + 1);
                _eq = (List<Equipment>)translator.GetObject(L, errFunc + 2, typeof(List<Equipment>));
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// Passes five arguments and expects no result. The enums go through translator.Push while
		/// level is pushed as a Lua integer, and the Lua function sees them in the order spellId,
		/// level, hero, trigger.
		/// </summary>
		public void SystemVoid(System.Object self,TagEnum spellId,int level,TagEnum hero,TagEnum trigger)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, spellId);
				LuaAPI.xlua_pushinteger(L, level);
				translator.Push(L, hero);
				translator.Push(L, trigger);
				
                var err = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// Passes self and two enums and turns the single Lua result into a C# bool.
		/// </summary>
		public Boolean SystemBoolean(System.Object self,TagEnum passiveType,TagEnum hero)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, passiveType);
				translator.Push(L, hero);
				
                var err = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // lua_toboolean follows Lua truthiness, where only nil and false give false. A
                // returned 0 or empty string therefore yields true, while a function that returns
                // nothing is padded with nil and yields false.
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// No self is pushed here, so the XML node is the Lua function's first and only argument,
		/// and the config it returns is read back through GetObject.
		/// </summary>
		public HuntableConfig HuntableConfig(BXmlNode xml)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, xml);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                HuntableConfig __gen_ret = (HuntableConfig)translator.GetObject(L, errFunc + 1, typeof(HuntableConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// self is the only argument, and the one result is converted to HuntableHelperConfig.
		/// </summary>
		public HuntableHelperConfig HuntableHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                HuntableHelperConfig __gen_ret = (HuntableHelperConfig)translator.GetObject(L, errFunc + 1, typeof(HuntableHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes a single self argument and returns one object converted to
		/// HuntableSpawnerHelperConfig through GetObject and the cast.
		/// </summary>
		public HuntableSpawnerHelperConfig HuntableSpawnerHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                HuntableSpawnerHelperConfig __gen_ret = (HuntableSpawnerHelperConfig)translator.GetObject(L, errFunc + 1, typeof(HuntableSpawnerHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes self only and returns an IsoBodyConfig, read before the stack is truncated.
		/// </summary>
		public IsoBodyConfig IsoBodyConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                IsoBodyConfig __gen_ret = (IsoBodyConfig)translator.GetObject(L, errFunc + 1, typeof(IsoBodyConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// This overload is chosen when the second argument is an Int32, which is pushed as a Lua
		/// integer. The overload further down takes a Vector3 in that position instead.
		/// </summary>
		public UnityEngine.Vector3 UnityEngineVector3(System.Object self,Int32 index)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, index);
				
                var err = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Vector3 is a struct, so it is filled through the out overload of translator.Get
                // rather than the GetObject-and-cast path used for reference types.
                UnityEngine.Vector3  __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Unlike the single Vector3 results, this one goes through GetObject and a cast, because
		/// List is a reference type even though its elements are structs.
		/// </summary>
		public List<UnityEngine.Vector3> SystemCollectionsGenericList_1UnityEngineVector3(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<UnityEngine.Vector3> __gen_ret = (List<UnityEngine.Vector3>)translator.GetObject(L, errFunc + 1, typeof(List<UnityEngine.Vector3>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// defaultVal is pushed with lua_pushnumber, which widens the float to a Lua number. It is
		/// only an argument: the Lua function decides whether it ends up as the result.
		/// </summary>
		public Single SystemSingle(System.Object self,System.Object config,System.Object name,Single defaultVal)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, config);
				translator.PushAny(L, name);
				LuaAPI.lua_pushnumber(L, defaultVal);
				
                var err = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // lua_tonumber yields a double, which is narrowed to Single here. Under the Lua C
                // API, a result that is neither a number nor a numeric string reads as 0, not as
                // defaultVal.
                Single __gen_ret = (Single)LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// index is pushed as a Lua integer and then position through the Vector3-specific push.
		/// With nresults 0, nothing is read back.
		/// </summary>
		public void SystemVoid(System.Object self,Int32 index,UnityEngine.Vector3 position)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, index);
				translator.PushUnityEngineVector3(L, position);
				
                var err = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// test is pushed as a Lua boolean with lua_pushboolean, after self and the position
		/// vector.
		/// </summary>
		public void SystemVoid(System.Object self,UnityEngine.Vector3 position,Boolean test)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, position);
				LuaAPI.lua_pushboolean(L, test);
				
                var err = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// Takes no arguments: lua_pcall gets 0 arguments and 1 result, so the function at errFunc
		/// + 1 is replaced in that same slot by its return value.
		/// </summary>
		public IsoTransform IsoTransform()
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
                var err = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                IsoTransform __gen_ret = (IsoTransform)translator.GetObject(L, errFunc + 1, typeof(IsoTransform));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// This overload is selected by a Vector3 second argument. Like the Int32 overload, it
		/// reads its Vector3 result through translator.Get.
		/// </summary>
		public UnityEngine.Vector3 UnityEngineVector3(System.Object self,UnityEngine.Vector3 gamePos)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, gamePos);
				
                var err = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                UnityEngine.Vector3  __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Two objects go through PushAny and two ints are pushed as Lua integers. The result is
		/// read with lua_tostring, which under the Lua C API also converts a returned number to its
		/// string form.
		/// </summary>
		public String SystemString(System.Object self,System.Object data,Int32 num2,Int32 num3)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, data);
				LuaAPI.xlua_pushinteger(L, num2);
				LuaAPI.xlua_pushinteger(L, num3);
				
                var err = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                String __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes only a BXmlNode and no self, so the node arrives as the Lua function's sole
		/// argument.
		/// </summary>
		public MarbleLootTableEntryConfig MarbleLootTableEntryConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                MarbleLootTableEntryConfig __gen_ret = (MarbleLootTableEntryConfig)translator.GetObject(L, errFunc + 1, typeof(MarbleLootTableEntryConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Passes self and then the node iterator, which is pushed with the typed Push rather than
		/// PushAny.
		/// </summary>
		public List<FuzzedInt> SystemCollectionsGenericList_1FuzzedInt(System.Object self,BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, nodes);
				
                var err = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<FuzzedInt> __gen_ret = (List<FuzzedInt>)translator.GetObject(L, errFunc + 1, typeof(List<FuzzedInt>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Has the same argument shape as the FuzzedInt list method above; only the nested element
		/// type requested from GetObject differs.
		/// </summary>
		public List<MarbleLootTableEntryConfig.LeagueIconDropAmountConfig> SystemCollectionsGenericList_1MarbleLootTableEntryConfigLeagueIconDropAmountConfig(System.Object self,BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, nodes);
				
                var err = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<MarbleLootTableEntryConfig.LeagueIconDropAmountConfig> __gen_ret = (List<MarbleLootTableEntryConfig.LeagueIconDropAmountConfig>)translator.GetObject(L, errFunc + 1, typeof(List<MarbleLootTableEntryConfig.LeagueIconDropAmountConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Pushes the iterator alone with no self and expects one list of configs back.
		/// </summary>
		public List<MarbleLootTableEntryConfig> SystemCollectionsGenericList_1MarbleLootTableEntryConfig(BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<MarbleLootTableEntryConfig> __gen_ret = (List<MarbleLootTableEntryConfig>)translator.GetObject(L, errFunc + 1, typeof(List<MarbleLootTableEntryConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Takes self only and returns the converted MongolGeneralHelperConfig.
		/// </summary>
		public MongolGeneralHelperConfig MongolGeneralHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                MongolGeneralHelperConfig __gen_ret = (MongolGeneralHelperConfig)translator.GetObject(L, errFunc + 1, typeof(MongolGeneralHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Pushes a single node with no self; the Lua function's return value is converted to
		/// MongolLevelConfig.
		/// </summary>
		public MongolLevelConfig MongolLevelConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                MongolLevelConfig __gen_ret = (MongolLevelConfig)translator.GetObject(L, errFunc + 1, typeof(MongolLevelConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Has the same node-only shape, converting the result to MongolVariantConfig.
		/// </summary>
		public MongolVariantConfig MongolVariantConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, node);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                MongolVariantConfig __gen_ret = (MongolVariantConfig)translator.GetObject(L, errFunc + 1, typeof(MongolVariantConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Passes the iterator as the only argument and converts the result to a list of
		/// MongolVariantConfig.
		/// </summary>
		public List<MongolVariantConfig> SystemCollectionsGenericList_1MongolVariantConfig(BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                List<MongolVariantConfig> __gen_ret = (List<MongolVariantConfig>)translator.GetObject(L, errFunc + 1, typeof(List<MongolVariantConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// dir is a nested enum pushed with typed Push between the two PushAny objects, so the Lua
		/// function receives self, dir, purchaser in that order.
		/// </summary>
		public void SystemVoid(System.Object self,MultidropArrow.Direction dir,System.Object purchaser)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, dir);
				translator.PushAny(L, purchaser);
				
                var err = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// Passes self as the only argument and reads one result. The three methods after it repeat
		/// this shape with a different config type each.
		/// </summary>
		public NextHelperConfig NextHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                NextHelperConfig __gen_ret = (NextHelperConfig)translator.GetObject(L, errFunc + 1, typeof(NextHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Converts the single Lua result to NinjaCampHelperConfig before the stack is cut back.
		/// </summary>
		public NinjaCampHelperConfig NinjaCampHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                NinjaCampHelperConfig __gen_ret = (NinjaCampHelperConfig)translator.GetObject(L, errFunc + 1, typeof(NinjaCampHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Converts the single result to PartisanHelperConfig; if that object is of another type,
		/// the cast throws.
		/// </summary>
		public PartisanHelperConfig PartisanHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                PartisanHelperConfig __gen_ret = (PartisanHelperConfig)translator.GetObject(L, errFunc + 1, typeof(PartisanHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// Reads the one result as PowerPlantHelperConfig at errFunc + 1.
		/// </summary>
		public PowerPlantHelperConfig PowerPlantHelperConfig(System.Object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                var err = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                PowerPlantHelperConfig __gen_ret = (PowerPlantHelperConfig)translator.GetObject(L, errFunc + 1, typeof(PowerPlantHelperConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
			}
		}
		
		/// <summary>
		/// No self is pushed, so the Lua function's first argument is the TagEnum. OnComplete goes
		/// through PushAny like any other object, and no result is read back.
		/// </summary>
		public void SystemVoid(TagEnum animationName,UnityEngine.Vector3 isoSrcLoc,System.Object target,System.Object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var translator = luaEnv.translator;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, animationName);
				translator.PushUnityEngineVector3(L, isoSrcLoc);
				translator.PushAny(L, target);
				translator.PushAny(L, OnComplete);
				
                var err = LuaAPI.lua_pcall(L, 4, 0, errFunc);
                if (err != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
	}
}
