/*
 * Wraps a referenced Lua function as strongly typed C# methods, one per signature, that C# code
 * can call directly. Every method runs the same steps under luaEnv.luaEnvLock: push the error
 * handler from errorFuncRef, push the function stored at luaReference, push the arguments left to
 * right, run lua_pcall, convert the results, then cut the stack back to its height on entry.
 * Results start at errFunc + 1: the declared return value first, then any ref or out values in
 * parameter order. The shared state is the Lua stack of luaEnv.L and luaEnv.translator, which
 * converts values between C# and Lua.
 */
namespace XLua
{
	using System.Collections.Generic;
	using UnityEngine;
	using LuaAPI = XLua.LuaDLL.Lua;
	using System.Xml;
	using System.Collections;

	public partial class DelegateBridge : DelegateBridgeBase
	{
		
		/// <summary>
		/// Calls the Lua function with no arguments and converts its single result to AssetQuality
		/// through translator.Get, the out-parameter form, which needs no cast.
		/// </summary>
		public AssetQuality AssetQuality()
		{
			// The lock is held across the whole push, call and read because the absolute stack
			// indices computed below stay valid only while no other thread touches L. A Lua
			// callback into C# on the same thread can still re-enter, because C# locks are
			// reentrant.
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				// load_error_func pushes the handler and returns its absolute stack index.
				// Example: with 3 values already on the stack, the handler lands at 4, so errFunc
				// is 4. The function then goes to 5, and after the call the first result is at 5,
				// which is errFunc + 1.
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				// The function must sit directly above the handler and below the arguments.
				// lua_pcall consumes the function and its arguments and leaves the results in
				// their place.
				LuaAPI.lua_getref(L, luaReference);
				
				
				// nargs is 0 and nresults is 1. Lua drops extra returns and pads missing ones with
				// nil, so a function that returns nothing still leaves exactly one slot at errFunc
				// + 1.
				int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
				// errFunc - 1 is the stack height before this method pushed anything, and it is
				// what ThrowExceptionFromError receives. The throw leaves the method without
				// reaching the settop below.
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				AssetQuality __gen_ret;
				// The read does not pop. The value stays on the stack until the settop below.
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				// Drops the handler and the result together, returning the stack to its height on
				// entry. Without this, every call would leave two extra slots on the stack.
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		/// <summary>
		/// Same zero-argument shape as AssetQuality, but converts the result to
		/// ScalabilityMgr.CompressionType.
		/// </summary>
		public ScalabilityMgr.CompressionType ScalabilityMgrCompressionType()
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				
				int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				ScalabilityMgr.CompressionType __gen_ret;
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		/// <summary>
		/// Passes ec, time and OnComplete as three arguments and takes back an IEnumerator. The two
		/// object-typed parameters go through PushAny.
		/// </summary>
		public IEnumerator SystemCollectionsIEnumerator(object ec,float time,object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, ec);
				// A Lua number is a double, so the float is widened without loss.
				LuaAPI.lua_pushnumber(L, time);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// GetObject returns object. The cast passes a null result through as null, while a
				// non-null value of another type makes the cast throw.
				IEnumerator __gen_ret = (IEnumerator)translator.GetObject(L, errFunc + 1, typeof(IEnumerator));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		/// <summary>
		/// Takes two arguments: waypoints, then forBattle pushed as a Lua boolean. The result is
		/// cast to List&lt;UnityEngine.Vector3&gt;.
		/// </summary>
		public List<UnityEngine.Vector3> SystemCollectionsGenericList_1UnityEngineVector3(object waypoints,bool forBattle)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, waypoints);
				LuaAPI.lua_pushboolean(L, forBattle);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				List<UnityEngine.Vector3> __gen_ret = (List<UnityEngine.Vector3>)translator.GetObject(L, errFunc + 1, typeof(List<UnityEngine.Vector3>));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Pushes five arguments in declaration order. The two parameters with concrete declared
		/// types, troop and methodToFormation, go through translator.Push, and the object-typed
		/// barracks and spawnPoint go through PushAny.
		/// </summary>
		public EntityController EntityController(object barracks,TagEnum troop,TroopCampHelper.MethodToFormation methodToFormation,bool addToTroopCamp,object spawnPoint)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, barracks);
				translator.Push(L, troop);
				translator.Push(L, methodToFormation);
				LuaAPI.lua_pushboolean(L, addToTroopCamp);
				translator.PushAny(L, spawnPoint);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Takes a single boolean argument, and the result is cast to List&lt;EntityController&gt;.
		/// </summary>
		public List<EntityController> SystemCollectionsGenericList_1EntityController(bool getAttack)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushboolean(L, getAttack);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				List<EntityController> __gen_ret = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// ec is a ref parameter, so it is pushed as the second argument and also read back as a
		/// second result. The Lua function is expected to return the bool first and the new ec
		/// second.
		/// </summary>
		public bool SystemBoolean(TagEnum _general,ref EntityController ec)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.Push(L, _general);
				translator.Push(L, ec);
				
				// nresults is 2, so slot errFunc + 1 holds the bool and errFunc + 2 holds the
				// replacement for ec. A missing second return becomes nil.
				int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// Reading ec before the return value is harmless because neither read pops the
				// stack. ec is always overwritten with what GetObject yields for that slot, even
				// when Lua returned nil there.
				ec = (EntityController)translator.GetObject(L, errFunc + 2, typeof(EntityController));
				// lua_toboolean follows Lua truth: only nil and false give false, so a returned
				// number 0 still yields true.
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Three Vector3 arguments are pushed with the dedicated PushUnityEngineVector3, and one
		/// numeric result comes back.
		/// </summary>
		public float SystemSingle(UnityEngine.Vector3 a,UnityEngine.Vector3 b,UnityEngine.Vector3 c)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				// Pushed in parameter order, so a, b and c arrive as the first, second and third
				// Lua arguments.
				translator.PushUnityEngineVector3(L, a);
				translator.PushUnityEngineVector3(L, b);
				translator.PushUnityEngineVector3(L, c);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// lua_tonumber returns a double, which is narrowed to float here. A nil result
				// gives 0.
				float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Takes one object argument, and the result is cast to System.Xml.XmlDocument.
		/// </summary>
		public XmlDocument SystemXmlXmlDocument(object xmlAssemblyConfig)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, xmlAssemblyConfig);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				XmlDocument __gen_ret = (XmlDocument)translator.GetObject(L, errFunc + 1, typeof(XmlDocument));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// entityController goes through PushAny and icon through Push. The result is cast to
		/// GuitarPickController.
		/// </summary>
		public GuitarPickController GuitarPickController(object entityController,GuitarPick.Icon icon)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, entityController);
				translator.Push(L, icon);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				GuitarPickController __gen_ret = (GuitarPickController)translator.GetObject(L, errFunc + 1, typeof(GuitarPickController));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Three-argument SystemBoolean overload: attackRadius is pushed as a Lua number, and the
		/// single result is read by Lua truth.
		/// </summary>
		public bool SystemBoolean(object target,object attacker,float attackRadius)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, target);
				translator.PushAny(L, attacker);
				LuaAPI.lua_pushnumber(L, attackRadius);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Same as the three-argument version plus the air flag as a fourth argument, so nargs
		/// becomes 4.
		/// </summary>
		public bool SystemBoolean(object target,object attacker,float attackRadius,bool air)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, target);
				translator.PushAny(L, attacker);
				LuaAPI.lua_pushnumber(L, attackRadius);
				LuaAPI.lua_pushboolean(L, air);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Only building and expandedSelection are pushed, because the three out flags have no
		/// input value. The Lua function therefore gets two arguments and is expected to return
		/// four values: the result, then roadHere, wallHere and gateHere in that order.
		/// </summary>
		public bool SystemBoolean(object building, out bool roadHere, out bool wallHere, out bool gateHere, object expandedSelection)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, building);
				translator.PushAny(L, expandedSelection);
				
				// nresults 4 fixes the layout from errFunc + 1 to errFunc + 4. Any missing returns
				// are nil and read as false.
				int __gen_error = LuaAPI.lua_pcall(L, 2, 4, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// Each out parameter is assigned before the method returns, as C# requires, even
				// when Lua returned fewer values.
				roadHere = LuaAPI.lua_toboolean(L, errFunc + 2);
				wallHere = LuaAPI.lua_toboolean(L, errFunc + 3);
				gateHere = LuaAPI.lua_toboolean(L, errFunc + 4);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				// Removes the handler and all four results in one step.
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Two Vector3 arguments go in, and one Vector3 comes back through translator.Get.
		/// </summary>
		public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Vector3 srcPos,UnityEngine.Vector3 targetPos)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, srcPos);
				translator.PushUnityEngineVector3(L, targetPos);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				UnityEngine.Vector3 __gen_ret;
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Same arguments as the three-argument IEnumerator overload, but nresults is 0, so nothing
		/// is read back.
		/// </summary>
		public void SystemVoid(object ec,float time,object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, ec);
				LuaAPI.lua_pushnumber(L, time);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// Still required with no results: it removes the error handler, which would
				// otherwise stay on the stack after every call.
				LuaAPI.lua_settop(L, errFunc - 1);
				
			}
		}
		
		
		/// <summary>
		/// Only numbers are pushed and nothing is read, so translator is not fetched.
		/// </summary>
		public void SystemVoid(float intensity,float decay)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushnumber(L, intensity);
				LuaAPI.lua_pushnumber(L, decay);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				
			}
		}
		
		
		/// <summary>
		/// One Vector3 argument. The Util.TroopDropResult result is read with translator.Get.
		/// </summary>
		public Util.TroopDropResult UtilTroopDropResult(UnityEngine.Vector3 origin)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, origin);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				Util.TroopDropResult __gen_ret;
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Four arguments: two Vector3 positions, the wall object and the gatesAsWalls flag.
		/// </summary>
		public bool SystemBoolean(UnityEngine.Vector3 position,UnityEngine.Vector3 nextLocation,object wall,bool gatesAsWalls)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, position);
				translator.PushUnityEngineVector3(L, nextLocation);
				translator.PushAny(L, wall);
				LuaAPI.lua_pushboolean(L, gatesAsWalls);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Same as the overload above without wall, so nargs drops to 3.
		/// </summary>
		public bool SystemBoolean(UnityEngine.Vector3 position,UnityEngine.Vector3 nextLocation,bool gatesAsWalls)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, position);
				translator.PushUnityEngineVector3(L, nextLocation);
				LuaAPI.lua_pushboolean(L, gatesAsWalls);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Four ints and a flag. xlua_pushinteger pushes the ints, and since only primitives are
		/// involved, no translator is fetched.
		/// </summary>
		public bool SystemBoolean(int worldSourceX,int worldSourceY,int worldNextX,int worldNextY,bool gatesAsWalls)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.xlua_pushinteger(L, worldSourceX);
				LuaAPI.xlua_pushinteger(L, worldSourceY);
				LuaAPI.xlua_pushinteger(L, worldNextX);
				LuaAPI.xlua_pushinteger(L, worldNextY);
				LuaAPI.lua_pushboolean(L, gatesAsWalls);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Adds baseOnGrid after origin and is otherwise identical to the one-argument
		/// UtilTroopDropResult.
		/// </summary>
		public Util.TroopDropResult UtilTroopDropResult(UnityEngine.Vector3 origin,bool baseOnGrid)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, origin);
				LuaAPI.lua_pushboolean(L, baseOnGrid);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				Util.TroopDropResult __gen_ret;
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// newPos is ref: its current value is the second argument, and the second result replaces
		/// it. Example: origin (0,0,0) and newPos (1,0,1) go in; if Lua returns true and (2,0,2),
		/// the method returns true and newPos becomes (2,0,2).
		/// </summary>
		public bool SystemBoolean(UnityEngine.Vector3 origin,ref UnityEngine.Vector3 newPos)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, origin);
				translator.Push(L, newPos);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// translator.Get writes straight into the ref parameter.
				translator.Get(L, errFunc + 2, out newPos);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// A Vector3 and a callback object go in, and no result is read.
		/// </summary>
		public void SystemVoid(UnityEngine.Vector3 isoPosition,object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, isoPosition);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				
			}
		}
		
		
		/// <summary>
		/// Two Vector2 values go through PushUnityEngineVector2, then list through PushAny and side
		/// through Push. That makes four arguments, with no result.
		/// </summary>
		public void SystemVoid(UnityEngine.Vector2 coordinate,UnityEngine.Vector2 offset,object list,Util.ExpansionSide side)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector2(L, coordinate);
				translator.PushUnityEngineVector2(L, offset);
				translator.PushAny(L, list);
				translator.Push(L, side);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				
			}
		}
		
		
		/// <summary>
		/// Two-argument IEnumerator overload: OnComplete, then the isNotice flag.
		/// </summary>
		public IEnumerator SystemCollectionsIEnumerator(object OnComplete,bool isNotice)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, OnComplete);
				LuaAPI.lua_pushboolean(L, isNotice);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				IEnumerator __gen_ret = (IEnumerator)translator.GetObject(L, errFunc + 1, typeof(IEnumerator));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// seed is pushed as an integer after the two object arguments, and the bool result is read
		/// by Lua truth.
		/// </summary>
		public bool SystemBoolean(object fileData,object hash,int seed)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, fileData);
				translator.PushAny(L, hash);
				LuaAPI.xlua_pushinteger(L, seed);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// A Vector3 followed by two object arguments, with one bool result.
		/// </summary>
		public bool SystemBoolean(UnityEngine.Vector3 pos,object filterOuts,object filterIns)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, pos);
				translator.PushAny(L, filterOuts);
				translator.PushAny(L, filterIns);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Two numbers in and one number out. The float arguments are widened to Lua numbers and
		/// the result is narrowed back to float; no translator is needed.
		/// </summary>
		public float SystemSingle(float num,float amount)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushnumber(L, num);
				LuaAPI.lua_pushnumber(L, amount);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// A Vector3 and a number go in, and a Vector3 comes back through translator.Get.
		/// </summary>
		public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Vector3 v3,float amount)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushUnityEngineVector3(L, v3);
				LuaAPI.lua_pushnumber(L, amount);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				UnityEngine.Vector3 __gen_ret;
				translator.Get(L, errFunc + 1, out __gen_ret);
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// One object argument, with the result cast to Util.LineWalkInfo.
		/// </summary>
		public Util.LineWalkInfo UtilLineWalkInfo(object info)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, info);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				Util.LineWalkInfo __gen_ret = (Util.LineWalkInfo)translator.GetObject(L, errFunc + 1, typeof(Util.LineWalkInfo));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// One object argument, with the result cast to Dictionary&lt;string,double&gt;. The cast
		/// succeeds only if GetObject returns that dictionary type or null.
		/// </summary>
		public Dictionary<string,double> SystemCollectionsGenericDictionary_2SystemStringSystemDouble(object dic)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, dic);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				Dictionary<string,double> __gen_ret = (Dictionary<string,double>)translator.GetObject(L, errFunc + 1, typeof(Dictionary<string,double>));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Same pattern as the method above, with Dictionary&lt;string,int&gt;.
		/// </summary>
		public Dictionary<string,int> SystemCollectionsGenericDictionary_2SystemStringSystemInt32(object dic)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, dic);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				Dictionary<string,int> __gen_ret = (Dictionary<string,int>)translator.GetObject(L, errFunc + 1, typeof(Dictionary<string,int>));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// coefficient is ref: it is pushed as the second argument and replaced from errFunc + 2,
		/// while the list result sits at errFunc + 1.
		/// </summary>
		public List<KeyValuePair<TagEnum,int>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(object fuzzedList,ref FuzzingCoefficients coefficient)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, fuzzedList);
				translator.Push(L, coefficient);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				// Updated before the list is read. The order does not matter, since neither read
				// pops the stack.
				translator.Get(L, errFunc + 2, out coefficient);
				List<KeyValuePair<TagEnum,int>> __gen_ret = (List<KeyValuePair<TagEnum,int>>)translator.GetObject(L, errFunc + 1, typeof(List<KeyValuePair<TagEnum,int>>));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
		/// <summary>
		/// Three object arguments, with the result cast to UnityEngine.GameObject.
		/// </summary>
		public UnityEngine.GameObject UnityEngineGameObject(object pathToPrefab,object identifier,object gameObject)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				ObjectTranslator translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				translator.PushAny(L, pathToPrefab);
				translator.PushAny(L, identifier);
				translator.PushAny(L, gameObject);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if(__gen_error != 0) luaEnv.ThrowExceptionFromError(errFunc - 1);
				UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
				
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
				
			}
		}
		
		
	}
	
}
