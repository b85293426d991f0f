/*
 * Each method forwards a C# call to the one Lua function held by luaReference, inside the lock on
 * the shared Lua state. Every method runs the same sequence: push the error handler, push the
 * function, push each argument with a routine chosen by its parameter type, run lua_pcall, turn a
 * nonzero status into an exception, convert results from the slot just above the handler, then cut
 * the stack back to its earlier height. Overloads share names and differ only in parameter lists,
 * so the C# compiler picks the bridge from the static argument types. Ref and out parameters are
 * filled from Lua return values, read in order from errFunc + 1.
 */
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
	public partial class DelegateBridge : DelegateBridgeBase
	{
		/// <summary>
		/// Passes a tag, two Vector3 positions and a callback to Lua and asks for no results, so
		/// nothing is read back after the call.
		/// </summary>
		public void SystemVoid(TagEnum animationName, UnityEngine.Vector3 isoSrcLoc, UnityEngine.Vector3 isoDestLoc, object OnComplete)
		{
			// The lock serialises every bridge sharing this Lua state; without it two threads
			// could interleave pushes on the same stack and hand each other's arguments to the
			// wrong call.
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		// load_error_func pushes the error handler and returns its absolute stack index. Example:
		// with 5 values already on the stack, the handler lands at 6, so errFunc is 6, the Lua
		// function at 7 and the four arguments at 8 to 11.
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		// The function must be pushed before any argument, because lua_pcall finds it directly
		// below the number of arguments it is told about.
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, animationName);
		// Each Vector3 uses the push routine written for that struct, while OnComplete, typed as
		// object, goes through PushAny.
		translator.PushUnityEngineVector3(L, isoSrcLoc);
		translator.PushUnityEngineVector3(L, isoDestLoc);
		translator.PushAny(L, OnComplete);

		// The count 4 must match the four pushes above, or lua_pcall would treat an argument as
		// the function. It pops the function and its arguments, and on error returns a nonzero
		// status with the handler's result left on the stack.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		// Drops the handler and anything above it, returning the stack to its height before the
		// call; in the example the top goes back to 5.
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// One argument in, one result out. lua_pcall puts the first return value where the
		/// function was, at errFunc + 1, so the result is read from that slot.
		/// </summary>
		public Projectile Projectile(TagEnum animationName)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, animationName);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		// The result must be converted before lua_settop, since the cut removes that slot. If the
		// Lua function returns nothing, lua_pcall pads the slot with nil, and GetObject converts
		// that nil.
		Projectile __gen_ret = (Projectile)translator.GetObject(L, errFunc + 1, typeof(Projectile));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Same shape as the first SystemVoid, but self and target are typed object and go through
		/// PushAny, and only one Vector3 is passed.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 isoSrcPos, object target, object OnComplete)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		// self is pushed first, so it is the first parameter seen by the Lua function, ahead of
		// the call's own arguments.
		translator.PushAny(L, self);
		translator.PushUnityEngineVector3(L, isoSrcPos);
		translator.PushAny(L, target);
		translator.PushAny(L, OnComplete);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Differs from the previous overload only in its third parameter being a Vector3 instead
		/// of object; C# overload resolution picks between the two by that argument's static type.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 isoSrcPos, UnityEngine.Vector3 isoDestPos, object OnComplete)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushUnityEngineVector3(L, isoSrcPos);
		translator.PushUnityEngineVector3(L, isoDestPos);
		translator.PushAny(L, OnComplete);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Looks a config up from a tag: the tag is the only argument and the one result is
		/// converted to ProjectileConfig.
		/// </summary>
		public ProjectileConfig ProjectileConfig(TagEnum id)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, id);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		ProjectileConfig __gen_ret = (ProjectileConfig)translator.GetObject(L, errFunc + 1, typeof(ProjectileConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Same name as the tag overload but takes an XML node; the compiler picks between them by
		/// argument type, and the Lua side receives whichever value was pushed.
		/// </summary>
		public ProjectileConfig ProjectileConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, node);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		ProjectileConfig __gen_ret = (ProjectileConfig)translator.GetObject(L, errFunc + 1, typeof(ProjectileConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// The single result is converted to a whole List&lt;ProjectileConfig&gt;, so the Lua
		/// function must return a value GetObject can turn into that list type.
		/// </summary>
		public List<ProjectileConfig> SystemCollectionsGenericList_1ProjectileConfig(BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, nodes);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		List<ProjectileConfig> __gen_ret = (List<ProjectileConfig>)translator.GetObject(L, errFunc + 1, typeof(List<ProjectileConfig>));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Builds a RailConfig from one XML node, with the same one-in, one-out stack layout as the
		/// ProjectileConfig node overload.
		/// </summary>
		public RailConfig RailConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, node);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RailConfig __gen_ret = (RailConfig)translator.GetObject(L, errFunc + 1, typeof(RailConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Returns the Lua result as List&lt;RailConfig&gt;; the iterator is pushed with Push
		/// because its parameter has a concrete type.
		/// </summary>
		public List<RailConfig> SystemCollectionsGenericList_1RailConfig(BXmlNodeIterator xmlNodeList)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, xmlNodeList);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		List<RailConfig> __gen_ret = (List<RailConfig>)translator.GetObject(L, errFunc + 1, typeof(List<RailConfig>));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Unlike the node overload, the id is typed object and goes through PushAny, so its Lua
		/// form depends on the runtime value passed.
		/// </summary>
		public RailConfig RailConfig(object raildId)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, raildId);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RailConfig __gen_ret = (RailConfig)translator.GetObject(L, errFunc + 1, typeof(RailConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Takes only self and returns one RailStep read from errFunc + 1.
		/// </summary>
		public RailStep RailStep(object self)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RailStep __gen_ret = (RailStep)translator.GetObject(L, errFunc + 1, typeof(RailStep));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Three arguments, one result; amount is pushed as a Lua integer by xlua_pushinteger, and
		/// the result is converted to a non-generic IEnumerator.
		/// </summary>
		public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self, TagEnum objectTag, int amount)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.Push(L, objectTag);
		LuaAPI.xlua_pushinteger(L, amount);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Both arguments are typed object; the one result is converted to a RaycastHit array.
		/// </summary>
		public UnityEngine.RaycastHit[] UnityEngineRaycastHit_1_(object self, object hits)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, hits);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		UnityEngine.RaycastHit[] __gen_ret = (UnityEngine.RaycastHit[])translator.GetObject(L, errFunc + 1, typeof(UnityEngine.RaycastHit[]));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Takes no arguments, so lua_pcall is given 0 and the bare function at errFunc + 1 is
		/// replaced there by its single result.
		/// </summary>
		public RailsMgr RailsMgr()
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RailsMgr __gen_ret = (RailsMgr)translator.GetObject(L, errFunc + 1, typeof(RailsMgr));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Asks for two results: the first is the bool return value, the second fills the out
		/// GameObject. Both slots are read before the stack is cut.
		/// </summary>
		public bool SystemBoolean(object self, out UnityEngine.GameObject gameObject)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);

		// nresults is 2 so the second Lua return value exists at errFunc + 2; if the function
		// returns only one value, that slot is padded with nil.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		// The out parameter is assigned right after a successful call, as C# requires before a
		// normal return.
		gameObject = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 2, typeof(UnityEngine.GameObject));
		// lua_toboolean follows Lua truth rules: only nil and false give false, so a returned 0
		// gives true.
		bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Passes self and a Vector2 and gets a Vector2 back, pushing the argument with the routine
		/// written for that struct.
		/// </summary>
		public UnityEngine.Vector2 UnityEngineVector2(object self, UnityEngine.Vector2 coordinates)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushUnityEngineVector2(L, coordinates);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		UnityEngine.Vector2 __gen_ret;
		// Get fills the struct through an out argument, so no cast from object is needed for the
		// value-type result.
		translator.Get(L, errFunc + 1, out __gen_ret);
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Builds one RailStepConfig from an XML node, one argument and one result.
		/// </summary>
		public RailStepConfig RailStepConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, node);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RailStepConfig __gen_ret = (RailStepConfig)translator.GetObject(L, errFunc + 1, typeof(RailStepConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Same list-returning shape as the rail and projectile list bridges, converting the result
		/// to List&lt;RailStepConfig&gt;.
		/// </summary>
		public List<RailStepConfig> SystemCollectionsGenericList_1RailStepConfig(BXmlNodeIterator xmlNodeList)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, xmlNodeList);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		List<RailStepConfig> __gen_ret = (List<RailStepConfig>)translator.GetObject(L, errFunc + 1, typeof(List<RailStepConfig>));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Builds one RandomBuildingConfig from an XML node.
		/// </summary>
		public RandomBuildingConfig RandomBuildingConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, node);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RandomBuildingConfig __gen_ret = (RandomBuildingConfig)translator.GetObject(L, errFunc + 1, typeof(RandomBuildingConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// The key-value pair goes through Push because its type is concrete; two arguments, no
		/// results.
		/// </summary>
		public void SystemVoid(object self, System.Collections.Generic.KeyValuePair<MongolLevelConfig, MongolVariantConfig> configs)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.Push(L, configs);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// ref slotList: the current list is pushed as an argument, and one result is requested to
		/// overwrite it. The Lua function must therefore return the list, even unchanged; otherwise
		/// slotList is set from the nil that pads the slot.
		/// </summary>
		public void SystemVoid(object self, object building, ref System.Collections.Generic.List<EntityController> slotList)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, building);
		translator.Push(L, slotList);

		// Three arguments and one result even though the method is void; the single result exists
		// only to refill slotList.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		slotList = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Three arguments, one result; level is pushed as a Lua integer.
		/// </summary>
		public EntityController EntityController(object self, TagEnum type, int level)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.Push(L, type);
		LuaAPI.xlua_pushinteger(L, level);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Two ref lists and a flag go in; two results come back, the first written to slotListA
		/// and the second to slotListB, so the Lua function must return them in that order.
		/// </summary>
		public void SystemVoid(object self, object building, ref System.Collections.Generic.List<EntityController> slotListA, ref System.Collections.Generic.List<EntityController> slotListB, bool bStaggerPlacement)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, building);
		translator.Push(L, slotListA);
		translator.Push(L, slotListB);
		// lua_pushboolean gives Lua a real boolean, so the Lua side sees true or false rather than
		// a number.
		LuaAPI.lua_pushboolean(L, bStaggerPlacement);

		// Five pushes match the argument count 5; results 2 feed the two ref lists below.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 5, 2, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		slotListA = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
		slotListB = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 2, typeof(System.Collections.Generic.List<EntityController>));
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Its third parameter is a TagEnum pushed with Push; the next overload takes object there
		/// and uses PushAny, and the compiler picks between them by argument type.
		/// </summary>
		public EntityController EntityController(object self, object thisBuilding, TagEnum type)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, thisBuilding);
		translator.Push(L, type);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// All three parameters are typed object and go through PushAny; one EntityController
		/// result is read back.
		/// </summary>
		public EntityController EntityController(object self, object thisBuilding, object possibleBuildings)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, thisBuilding);
		translator.PushAny(L, possibleBuildings);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Two-argument overload returning one EntityController read from errFunc + 1.
		/// </summary>
		public EntityController EntityController(object self, object list)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, list);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Unlike the node overload, this takes self, a level object and a tag, and returns one
		/// RandomBuildingConfig.
		/// </summary>
		public RandomBuildingConfig RandomBuildingConfig(object self, object level, TagEnum type)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, level);
		translator.Push(L, type);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RandomBuildingConfig __gen_ret = (RandomBuildingConfig)translator.GetObject(L, errFunc + 1, typeof(RandomBuildingConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Three object arguments and one result, converted with Lua truth rules as in the other
		/// bool bridge.
		/// </summary>
		public bool SystemBoolean(object self, object level, object variant)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, level);
		translator.PushAny(L, variant);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// The ref list is the third of four arguments, followed by slotToRemove; one result is
		/// requested and written back into list.
		/// </summary>
		public void SystemVoid(object self, object go, ref System.Collections.Generic.List<EntityController> list, object slotToRemove)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.PushAny(L, go);
		translator.Push(L, list);
		translator.PushAny(L, slotToRemove);

		// The single result is the refreshed list, not a return value of the method.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		list = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Two ref lists in and two results out, assigned in the same order they were pushed.
		/// </summary>
		public void SystemVoid(object self, ref System.Collections.Generic.List<EntityController> slotsNearTC, ref System.Collections.Generic.List<EntityController> slotsAwayFromTC)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		translator.Push(L, slotsNearTC);
		translator.Push(L, slotsAwayFromTC);

		// Three arguments, self and both lists; results 2 map to slotsNearTC then slotsAwayFromTC.
		int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 2, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		slotsNearTC = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
		slotsAwayFromTC = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 2, typeof(System.Collections.Generic.List<EntityController>));
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Builds one RecipeConfig from an XML node.
		/// </summary>
		public RecipeConfig RecipeConfig(BXmlNode node)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, node);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		RecipeConfig __gen_ret = (RecipeConfig)translator.GetObject(L, errFunc + 1, typeof(RecipeConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Returns the Lua result converted to List&lt;RecipeConfig&gt;.
		/// </summary>
		public List<RecipeConfig> SystemCollectionsGenericList_1RecipeConfig(BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.Push(L, nodes);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		List<RecipeConfig> __gen_ret = (List<RecipeConfig>)translator.GetObject(L, errFunc + 1, typeof(List<RecipeConfig>));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Takes only self and returns one ActionIconData.
		/// </summary>
		public ActionIconData ActionIconData(object self)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		ActionIconData __gen_ret = (ActionIconData)translator.GetObject(L, errFunc + 1, typeof(ActionIconData));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Takes only self and returns one ReplaceOnBuiltHelperConfig.
		/// </summary>
		public ReplaceOnBuiltHelperConfig ReplaceOnBuiltHelperConfig(object self)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		ReplaceOnBuiltHelperConfig __gen_ret = (ReplaceOnBuiltHelperConfig)translator.GetObject(L, errFunc + 1, typeof(ReplaceOnBuiltHelperConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Takes only self and returns one ResourceContainerHelperConfig.
		/// </summary>
		public ResourceContainerHelperConfig ResourceContainerHelperConfig(object self)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		ResourceContainerHelperConfig __gen_ret = (ResourceContainerHelperConfig)translator.GetObject(L, errFunc + 1, typeof(ResourceContainerHelperConfig));
		LuaAPI.lua_settop(L, errFunc - 1);
		return __gen_ret;
			}
		}

		/// <summary>
		/// Passes self and three flags, each pushed as a Lua boolean; four arguments and no
		/// results, so nothing is read back.
		/// </summary>
		public void SystemVoid(object self, bool hideRoadCircuit, bool saveEntity, bool showMessages)
		{
			lock (luaEnv.luaEnvLock) {
		var L = luaEnv.L;
		var translator = luaEnv.translator;
		int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
		LuaAPI.lua_getref(L, luaReference);
		translator.PushAny(L, self);
		LuaAPI.lua_pushboolean(L, hideRoadCircuit);
		LuaAPI.lua_pushboolean(L, saveEntity);
		LuaAPI.lua_pushboolean(L, showMessages);

		int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
		if (__gen_error != 0)
			luaEnv.ThrowExceptionFromError(errFunc - 1);
		LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

	}
}
