/*
 * Calls one Lua function held by this bridge and hands its result back to C# as a typed value.
 * Each method takes the environment lock, then pushes the error handler, the function referenced
 * by luaReference and the arguments, in that order. It then runs lua_pcall, converts the result
 * slots and cuts the stack back to where it began. The methods are overloads named after their
 * return type and differ mostly in what they push and read. They share luaEnv's single Lua state,
 * its translator and errorFuncRef, so in each method the push order and the argument count given
 * to lua_pcall must agree.
 */
namespace XLua
{
    using System;
	using System.Collections.Generic;
    using LuaAPI = XLua.LuaDLL.Lua;
    
	public partial class DelegateBridge : DelegateBridgeBase
	{
		
		/// <summary>
		/// Calls the Lua function with self, two world coordinates and a tag, and converts its
		/// single result to EntityController through the translator. The stack steps here are the
		/// pattern every other method in this class repeats.
		/// </summary>
		public EntityController EntityController(object self, int worldX, int worldY, TagEnum tagType)
		{
			// All stack work happens under luaEnvLock because the Lua state is one shared stack;
			// two threads pushing at once would interleave their arguments and read each other's
			// results.
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				// load_error_func pushes the error handler and returns its stack index, which
				// serves both as the handler slot for lua_pcall and as the base for reading
				// results. Example: if it returns 5, the function lands at 6, and self, worldX,
				// worldY and tagType land at 7 to 10.
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                // The Lua function has to be pushed before its arguments, because lua_pcall
                // expects the function directly below them on the stack.
                LuaAPI.lua_getref(L, luaReference);
				// PushAny chooses the Lua form from the runtime type of self, since the declared
				// type is only object.
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, worldX);
				LuaAPI.xlua_pushinteger(L, worldY);
				// The enum goes through the translator's Push rather than xlua_pushinteger, so it
				// is converted the way the translator handles TagEnum values.
				translator.Push(L, tagType);
				
                // The 4 must match the four values pushed after the function, and the 1 asks for
                // exactly one result, padded with nil if the function returns none. Continuing the
                // example, lua_pcall pops slots 6 to 10 and leaves the result at 6, which is
                // oldTop + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                // A non-zero status means the Lua function raised an error; the error path is
                // given oldTop - 1, the same level the success path restores.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    // The result is read before the stack is cut back, because lua_settop discards the
			    // slot it sits in.
			    EntityController __gen_ret = (EntityController)translator.GetObject(L, oldTop + 1, typeof(EntityController));
                // Setting the top to oldTop - 1 removes both the result and the error handler,
                // leaving the stack as it was before the call; with the example numbers the top
                // goes back to 4.
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Passes self and the two end points of a span as four integers and reads back one Lua
		/// number as Int32. Lua binds arguments by position, so the order startX, startY, endX,
		/// endY is the order the function receives them.
		/// </summary>
		public Int32 SystemInt32(object self, int startX, int startY, int endX, int endY)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, startX);
				LuaAPI.xlua_pushinteger(L, startY);
				LuaAPI.xlua_pushinteger(L, endX);
				LuaAPI.xlua_pushinteger(L, endY);
				
                // Five arguments: self plus the four coordinates.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    // The result is read directly with xlua_tointeger instead of through the
			    // translator, since an integer needs no object conversion.
			    Int32 __gen_ret = LuaAPI.xlua_tointeger(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        /// <summary>
        /// Same return type as the overload above but a different argument shape. self and isobody
        /// are pushed as objects and pos through the Vector3 pusher, three arguments in all.
        /// </summary>
        public Int32 SystemInt32(object self, object isobody, UnityEngine.Vector3 pos)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, isobody);
				// pos goes through the translator's dedicated Vector3 pusher rather than the
				// object-typed PushAny.
				translator.PushUnityEngineVector3(L, pos);
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    Int32 __gen_ret = LuaAPI.xlua_tointeger(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Takes only self and converts the one result slot to a list of UInt16 through the
		/// translator, with the cast applied to the converted object.
		/// </summary>
		public System.Collections.Generic.List<UInt16> SystemCollectionsGenericList_1SystemUInt16(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                // One argument, self, and one result.
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.List<UInt16> __gen_ret = (System.Collections.Generic.List<UInt16>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<UInt16>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes self, a Vector3 and a tag and converts the result to a list of EntityController.
		/// A later overload returns the same list type, so the compiler picks between them by
		/// parameter types alone.
		/// </summary>
		public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(object self, UnityEngine.Vector3 pos, TagEnum tagtype)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, pos);
				translator.Push(L, tagtype);
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Passes a centre as x and y, a radius as integers, and a tag. The result is converted for
		/// the interface type IEnumerable&lt;EntityController&gt;, so the caller gets whatever
		/// object the translator builds for that type.
		/// </summary>
		public System.Collections.Generic.IEnumerable<EntityController> SystemCollectionsGenericIEnumerable_1EntityController(object self, int x, int y, int radius, TagEnum tagtype)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, x);
				LuaAPI.xlua_pushinteger(L, y);
				LuaAPI.xlua_pushinteger(L, radius);
				translator.Push(L, tagtype);
				
                // Five arguments: self, x, y, radius and tagtype.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.IEnumerable<EntityController> __gen_ret = (System.Collections.Generic.IEnumerable<EntityController>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.IEnumerable<EntityController>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// The two tags are pushed primary first, then secondary; Lua binds by position, so
		/// swapping these pushes would swap their meaning on the Lua side.
		/// </summary>
		public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(object self, int x, int y, TagEnum primaryTagtype, TagEnum secondaryTagtype)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, x);
				LuaAPI.xlua_pushinteger(L, y);
				translator.Push(L, primaryTagtype);
				translator.Push(L, secondaryTagtype);
				
                // Five arguments: self, two integers and two tags.
                int __gen_error = LuaAPI.lua_pcall(L, 5, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes a grid position and a World.GridCode and reads back a boolean answer.
		/// </summary>
		public Boolean SystemBoolean(object self, int xpos, int ypos, World.GridCode code)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, xpos);
				LuaAPI.xlua_pushinteger(L, ypos);
				translator.Push(L, code);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    // lua_toboolean follows Lua truthiness: only nil and false give false, so a Lua
			    // function returning 0 or a table yields true here.
			    Boolean __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes one Vector3 and two Vector2 values, each through its own typed pusher, and reads
		/// a boolean.
		/// </summary>
		public Boolean SystemBoolean(object self, UnityEngine.Vector3 origin, UnityEngine.Vector2 startVec, UnityEngine.Vector2 endVec)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, origin);
				translator.PushUnityEngineVector2(L, startVec);
				translator.PushUnityEngineVector2(L, endVec);
				
                // Four arguments: self, origin, startVec and endVec.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    Boolean __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        /// <summary>
        /// Void overload: pushes self, ec, a size vector and a flag, and asks lua_pcall for no
        /// results.
        /// </summary>
        public void SystemVoid(object self, object ec, UnityEngine.Vector3 size, Boolean onOff)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, ec);
				translator.PushUnityEngineVector3(L, size);
				// The flag is pushed with lua_pushboolean so Lua sees a real boolean, not a
				// number.
				LuaAPI.lua_pushboolean(L, onOff);
				
                // An nresults of 0 makes Lua drop whatever the function returns, so nothing is
                // read afterwards.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // Even with no results, lua_settop is still needed to remove the error handler
                // pushed by load_error_func; without it the stack would grow by one slot per call.
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Same as the overload above with weight appended as a fifth argument, so the count passed
		/// to lua_pcall rises from 4 to 5.
		/// </summary>
		public void SystemVoid(object self, object ec, UnityEngine.Vector3 size, Boolean onOff, Int32 weight)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, ec);
				translator.PushUnityEngineVector3(L, size);
				LuaAPI.lua_pushboolean(L, onOff);
				LuaAPI.xlua_pushinteger(L, weight);
				
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Pushes a manager object, a TagEnum and an integer order: four arguments and no results.
		/// </summary>
		public void SystemVoid(object self, object campaignMgr, TagEnum campaignName, Int32 orderInt)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, campaignMgr);
				translator.Push(L, campaignName);
				LuaAPI.xlua_pushinteger(L, orderInt);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// unit goes through PushAny after the two integers, and the single result is read with Lua
		/// truthiness as in the other boolean overloads.
		/// </summary>
		public Boolean SystemBoolean(object self, int x, int y, object unit)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, x);
				LuaAPI.xlua_pushinteger(L, y);
				translator.PushAny(L, unit);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    Boolean __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        /// <summary>
        /// Pushes four vectors, an offset and a Color: seven arguments once self is counted.
        /// </summary>
        public void SystemVoid(object self, UnityEngine.Vector3 v0, UnityEngine.Vector3 v1, UnityEngine.Vector3 v2, UnityEngine.Vector3 v3, float offset, UnityEngine.Color col)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, v0);
				translator.PushUnityEngineVector3(L, v1);
				translator.PushUnityEngineVector3(L, v2);
				translator.PushUnityEngineVector3(L, v3);
				// lua_pushnumber takes a double, so the float is widened to a Lua number.
				LuaAPI.lua_pushnumber(L, offset);
				// Color has its own translator pusher, like the vectors.
				translator.PushUnityEngineColor(L, col);
				
                int __gen_error = LuaAPI.lua_pcall(L, 7, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// The overload above plus dirCode at the end. The two differ only in that last argument
		/// and must keep their pcall counts of 7 and 8 apart.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 v0, UnityEngine.Vector3 v1, UnityEngine.Vector3 v2, UnityEngine.Vector3 v3, float offset, UnityEngine.Color col, Int32 dirCode)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, v0);
				translator.PushUnityEngineVector3(L, v1);
				translator.PushUnityEngineVector3(L, v2);
				translator.PushUnityEngineVector3(L, v3);
				LuaAPI.lua_pushnumber(L, offset);
				translator.PushUnityEngineColor(L, col);
				LuaAPI.xlua_pushinteger(L, dirCode);
				
                // Eight arguments: self, v0 to v3, offset, col and dirCode.
                int __gen_error = LuaAPI.lua_pcall(L, 8, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Pushes a centre and a size as vectors plus a boolean: void, four arguments.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 gameCenter, UnityEngine.Vector3 size, Boolean doPartials)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, gameCenter);
				translator.PushUnityEngineVector3(L, size);
				LuaAPI.lua_pushboolean(L, doPartials);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Grid coordinates as integers plus a flag: four arguments, no results.
		/// </summary>
		public void SystemVoid(object self, Int32 xpos, Int32 ypos, Boolean onOff)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, xpos);
				LuaAPI.xlua_pushinteger(L, ypos);
				LuaAPI.lua_pushboolean(L, onOff);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// A world position, a GridCode and a flag; the GridCode is converted by the translator,
		/// like the TagEnum arguments elsewhere.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 position, World.GridCode code, Boolean onOff)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, position);
				translator.Push(L, code);
				LuaAPI.lua_pushboolean(L, onOff);
				
                int __gen_error = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// The integer-coordinate form of the overload above. xpos and ypos replace position, which
		/// brings the count to five.
		/// </summary>
		public void SystemVoid(object self, Int32 xpos, Int32 ypos, World.GridCode code, Boolean onOff)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, xpos);
				LuaAPI.xlua_pushinteger(L, ypos);
				translator.Push(L, code);
				LuaAPI.lua_pushboolean(L, onOff);
				
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Area form: centre and size vectors, a GridCode and a flag, five arguments in all.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 gameCenter, UnityEngine.Vector3 size, World.GridCode code, Boolean onOff)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, gameCenter);
				translator.PushUnityEngineVector3(L, size);
				translator.Push(L, code);
				LuaAPI.lua_pushboolean(L, onOff);
				
                int __gen_error = LuaAPI.lua_pcall(L, 5, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Six arguments, pushed in this order: self, two vectors, onOff, weight and
		/// negativeWeight. The two booleans sit on either side of the integer.
		/// </summary>
		public void SystemVoid(object self, UnityEngine.Vector3 gameCenter, UnityEngine.Vector3 size, Boolean onOff, Int32 weight, Boolean negativeWeight)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, gameCenter);
				translator.PushUnityEngineVector3(L, size);
				LuaAPI.lua_pushboolean(L, onOff);
				LuaAPI.xlua_pushinteger(L, weight);
				LuaAPI.lua_pushboolean(L, negativeWeight);
				
                int __gen_error = LuaAPI.lua_pcall(L, 6, 0, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// The out parameter is not pushed. Instead the Lua function is expected to return two
		/// values, the boolean first and the EntityController second.
		/// </summary>
		public Boolean SystemBoolean(object self, out EntityController build, Int32 x, Int32 y, TagEnum tagType)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, x);
				LuaAPI.xlua_pushinteger(L, y);
				translator.Push(L, tagType);
				
                // Two results are requested: slot oldTop + 1 holds the boolean return and oldTop +
                // 2 the out value. If oldTop is 5, they sit at 6 and 7, and the later settop goes
                // back to 4.
                int __gen_error = LuaAPI.lua_pcall(L, 4, 2, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // build is assigned before the stack is cut back, since both result slots vanish
                // at lua_settop; C# also requires an out parameter to be set before the method
                // returns normally.
                build = (EntityController)translator.GetObject(L, oldTop + 2, typeof(EntityController));
			    Boolean __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes self, an object and a position, and reads a boolean using Lua truthiness.
		/// </summary>
		public Boolean SystemBoolean(object self, object go, UnityEngine.Vector3 position)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, go);
				translator.PushUnityEngineVector3(L, position);
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    Boolean __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Only self is passed; the single result is converted to WorldMapEventController.
		/// </summary>
		public WorldMapEventController WorldMapEventController(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    WorldMapEventController __gen_ret = (WorldMapEventController)translator.GetObject(L, oldTop + 1, typeof(WorldMapEventController));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        /// <summary>
        /// The ref parameter travels both ways: the current list is pushed as the second argument,
        /// and the Lua function's return value replaces it.
        /// </summary>
        public void SystemVoid(object self, ref System.Collections.Generic.List<CampaignConfig> itemList)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, itemList);
				
                // The method is void, yet one result is requested because that result carries the
                // new value of itemList.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The caller's variable is replaced by the converted return value rather than
                // kept, so the Lua function should return the list it means the caller to hold.
                itemList = (System.Collections.Generic.List<CampaignConfig>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<CampaignConfig>));
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
		
		/// <summary>
		/// Only self is pushed; the result is converted to FtueHelperConfig.
		/// </summary>
		public FtueHelperConfig FtueHelperConfig(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    FtueHelperConfig __gen_ret = (FtueHelperConfig)translator.GetObject(L, oldTop + 1, typeof(FtueHelperConfig));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// The one method here with no self. nodes is the only argument and goes through the
		/// translator's Push rather than PushAny, so lua_pcall is told 1. The result is converted
		/// to a Dictionary of Int32 to String.
		/// </summary>
		public System.Collections.Generic.Dictionary<Int32, String> SystemCollectionsGenericDictionary_2SystemInt32SystemString(BXmlNodeIterator nodes)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, nodes);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.Dictionary<Int32, String> __gen_ret = (System.Collections.Generic.Dictionary<Int32, String>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.Dictionary<Int32, String>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Only self is passed; the result slot is converted to a Transform.
		/// </summary>
		public UnityEngine.Transform UnityEngineTransform(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    UnityEngine.Transform __gen_ret = (UnityEngine.Transform)translator.GetObject(L, oldTop + 1, typeof(UnityEngine.Transform));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes self and hero and converts the result to a list of Equipment.
		/// </summary>
		public System.Collections.Generic.List<Equipment> SystemCollectionsGenericList_1Equipment(object self, object hero)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, hero);
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    System.Collections.Generic.List<Equipment> __gen_ret = (System.Collections.Generic.List<Equipment>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<Equipment>));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Only self is passed; the result is converted to HeroData.
		/// </summary>
		public HeroData HeroData(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    HeroData __gen_ret = (HeroData)translator.GetObject(L, oldTop + 1, typeof(HeroData));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        /// <summary>
        /// Two-argument form of the Transform overload above: ep is pushed after self, so lua_pcall
        /// is told 2.
        /// </summary>
        public UnityEngine.Transform UnityEngineTransform(object self, object ep)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, ep);
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    UnityEngine.Transform __gen_ret = (UnityEngine.Transform)translator.GetObject(L, oldTop + 1, typeof(UnityEngine.Transform));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Pushes the currentWear object and a slot tag, three arguments with self, and converts
		/// the result to Equipment.
		/// </summary>
		public Equipment Equipment(object self, object currentWear, TagEnum slotId)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, currentWear);
				translator.Push(L, slotId);
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    Equipment __gen_ret = (Equipment)translator.GetObject(L, oldTop + 1, typeof(Equipment));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
        
		
		/// <summary>
		/// Only self is passed; the result is converted to EquipIconSlot before the stack is
		/// restored.
		/// </summary>
		public EquipIconSlot EquipIconSlot(object self)
		{
			lock (luaEnv.luaEnvLock)
			{
				var L = luaEnv.L;
				var oldTop = LuaAPI.load_error_func(L, errorFuncRef);
		        var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
                int __gen_error = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(oldTop - 1);
                
			    EquipIconSlot __gen_ret = (EquipIconSlot)translator.GetObject(L, oldTop + 1, typeof(EquipIconSlot));
                LuaAPI.lua_settop(L, oldTop - 1);
			    return __gen_ret;
            }
        }
    }
}
