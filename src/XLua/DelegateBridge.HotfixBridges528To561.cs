/*
 * Forwards C# calls into a Lua function. Each overload takes the lock on the shared Lua
 * environment and pushes the error handler. It then pushes the Lua function stored under
 * luaReference, followed by the receiver and arguments in parameter order, and runs a protected
 * call. A Lua error is turned into a C# exception through ThrowExceptionFromError; on success the
 * stack is cut back to its height before the call. The SystemVoid overloads ask for no results,
 * while SystemString and SystemBoolean read one result before that cleanup, and C# picks the
 * overload at compile time from the argument types.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
		/// <summary>
		/// Calls the Lua function with five values: self, then playerId, network, token and
		/// callbacks, so the Lua side sees them as its first to fifth parameters in that order.
		/// </summary>
		public void SystemVoid(object self, int playerId, SocialNetwork network, object token, ServerCallbacks callbacks)
		{
			// The lock spans every push, the call and the final pop because all overloads share
			// one Lua stack; another thread pushing between these steps would shift the indexes
			// that errFunc and the argument count rely on.
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				// load_error_func pushes the error handler and returns its stack index. Example:
				// with an empty stack the handler lands at index 1, so errFunc is 1, the Lua
				// function goes to 2 and its arguments to 3 and up.
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				// The callee has to sit directly above the handler and below its arguments, since
				// lua_pcall takes the function from just under the nargs values.
				LuaAPI.lua_getref(L, luaReference);
				// self goes through PushAny, which chooses the conversion from the value's runtime
				// type, whereas parameters with a specific declared type, such as network, go
				// through Push.
				translator.PushAny(L, self);
				// int arguments go straight onto the stack as Lua integers, without the
				// translator.
				LuaAPI.xlua_pushinteger(L, playerId);
				translator.Push(L, network);
				translator.PushAny(L, token);
				translator.Push(L, callbacks);
				
				// The 5 must equal the number of values pushed after the function; a mismatch
				// would make Lua call the wrong slot. With 0 results requested, Lua discards
				// whatever the function returns.
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				// A non-zero status means the Lua code raised an error that the handler at errFunc
				// processed; errFunc - 1 is the stack height before this call began, passed along
				// with the error.
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// Removes the handler and everything above it, returning the stack to its height
				// before load_error_func; without this each call would leave a slot behind. With
				// errFunc 1 the top goes back to 0.
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Smallest overload with a receiver: two values, self and callbacks, so pcall gets 2.
		/// </summary>
		public void SystemVoid(object self, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// blobOwnerId is a long and goes through lua_pushint64 so all 64 bits reach Lua, while the
		/// int warId uses xlua_pushinteger; four values in total.
		/// </summary>
		public void SystemVoid(object self, int warId, long blobOwnerId, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, warId);
				LuaAPI.lua_pushint64(L, blobOwnerId);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Three values, with transport pushed by PushAny and initValues by the typed Push; Lua
		/// receives them as self, transport, initValues.
		/// </summary>
		public void SystemVoid(object self, object transport, ServerInitValues initValues)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, transport);
				translator.Push(L, initValues);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// leaveAllianceState becomes a Lua boolean through lua_pushboolean, landing second after
		/// self; five values.
		/// </summary>
		public void SystemVoid(object self, bool leaveAllianceState, int allianceId, object message, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.lua_pushboolean(L, leaveAllianceState);
				LuaAPI.xlua_pushinteger(L, allianceId);
				translator.PushAny(L, message);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Same count and shape as the previous overload but with two ints where that one has a
		/// bool and an int, which is what lets C# tell the two apart.
		/// </summary>
		public void SystemVoid(object self, int allianceId, int promoteeId, object message, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, allianceId);
				LuaAPI.xlua_pushinteger(L, promoteeId);
				translator.PushAny(L, message);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Seven values: self, playerId, search, ordered, social, networkFriends, callbacks. The
		/// two booleans are adjacent, so a call that swaps them still compiles and hands them to
		/// Lua swapped.
		/// </summary>
		public void SystemVoid(object self, int playerId, object search, bool ordered, bool social, object networkFriends, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, playerId);
				translator.PushAny(L, search);
				LuaAPI.lua_pushboolean(L, ordered);
				LuaAPI.lua_pushboolean(L, social);
				translator.PushAny(L, networkFriends);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Seven values like the previous overload, but here network is third and typed, and the
		/// single bool comes sixth.
		/// </summary>
		public void SystemVoid(object self, int playerId, SocialNetwork network, object networkId, object networkUsername, bool overwrite, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, playerId);
				translator.Push(L, network);
				translator.PushAny(L, networkId);
				translator.PushAny(L, networkUsername);
				LuaAPI.lua_pushboolean(L, overwrite);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// All four middle parameters are object and go through PushAny; the 5 counts self, those
		/// four and callbacks.
		/// </summary>
		public void SystemVoid(object self, object playerId, object ahd, object replay, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, playerId);
				translator.PushAny(L, ahd);
				translator.PushAny(L, replay);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Eight values, seven of them through PushAny and callbacks last, so each object argument
		/// crosses with the conversion chosen for its runtime type.
		/// </summary>
		public void SystemVoid(object self, object method, object url, object stringdata, object user, object pw, object restPath, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, method);
				translator.PushAny(L, url);
				translator.PushAny(L, stringdata);
				translator.PushAny(L, user);
				translator.PushAny(L, pw);
				translator.PushAny(L, restPath);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Ints and objects alternate: requesterId, allianceId and amount take the integer path,
		/// the others PushAny; eight values in all.
		/// </summary>
		public void SystemVoid(object self, int requesterId, object requesterTime, int allianceId, object requestType, int amount, object fulfillment, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, requesterId);
				translator.PushAny(L, requesterTime);
				LuaAPI.xlua_pushinteger(L, allianceId);
				translator.PushAny(L, requestType);
				LuaAPI.xlua_pushinteger(L, amount);
				translator.PushAny(L, fulfillment);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 8, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Two ints and a bool before callbacks; five values counting self.
		/// </summary>
		public void SystemVoid(object self, int allianceId, int allianceMember, bool status, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, allianceId);
				LuaAPI.xlua_pushinteger(L, allianceMember);
				LuaAPI.lua_pushboolean(L, status);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Largest overload: self plus sixteen parameters gives the 17 in pcall. configSeed is the
		/// only long and uses lua_pushint64, and the four ints use xlua_pushinteger. Adding or
		/// removing a parameter here needs that count changed to match.
		/// </summary>
		public void SystemVoid(object self, int playerId, object uniqueDeviceId, int majorVersion, int minorVersion, object configHash, long configSeed, object s3Bucket, object assetPool, object platform, object compression, object quality, object assetHash, object language, int locVersion, object analyticsKey, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, playerId);
				translator.PushAny(L, uniqueDeviceId);
				LuaAPI.xlua_pushinteger(L, majorVersion);
				LuaAPI.xlua_pushinteger(L, minorVersion);
				translator.PushAny(L, configHash);
				LuaAPI.lua_pushint64(L, configSeed);
				translator.PushAny(L, s3Bucket);
				translator.PushAny(L, assetPool);
				translator.PushAny(L, platform);
				translator.PushAny(L, compression);
				translator.PushAny(L, quality);
				translator.PushAny(L, assetHash);
				translator.PushAny(L, language);
				LuaAPI.xlua_pushinteger(L, locVersion);
				translator.PushAny(L, analyticsKey);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 17, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// callbacks comes before username here, so the Lua function gets callbacks as its second
		/// value and username third, unlike the overloads that take callbacks last.
		/// </summary>
		public void SystemVoid(object self, ServerCallbacks callbacks, object username)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, callbacks);
				translator.PushAny(L, username);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		
		/// <summary>
		/// handle is a byte, widened implicitly to int for xlua_pushinteger, so Lua sees a value
		/// from 0 to 255; the two longs keep their full range through lua_pushint64.
		/// </summary>
		public void SystemVoid(object self, ServerCallbacks callbacks, long user_id, long target_id, byte handle)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, callbacks);
				LuaAPI.lua_pushint64(L, user_id);
				LuaAPI.lua_pushint64(L, target_id);
				LuaAPI.xlua_pushinteger(L, handle);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Same as the previous overload without the byte, so four values.
		/// </summary>
		public void SystemVoid(object self, ServerCallbacks callbacks, long user_id, long target_id)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, callbacks);
				LuaAPI.lua_pushint64(L, user_id);
				LuaAPI.lua_pushint64(L, target_id);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// type is a byte pushed as an integer from 0 to 255, placed between callbacks and
		/// filename.
		/// </summary>
		public void SystemVoid(object self, ServerCallbacks callbacks, byte type, object filename)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.Push(L, callbacks);
				LuaAPI.xlua_pushinteger(L, type);
				translator.PushAny(L, filename);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}
		

		/// <summary>
		/// Here type is an int rather than a byte, and callbacks is last; five values.
		/// </summary>
		public void SystemVoid(object self, object productId, object fromType, int type, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, productId);
				translator.PushAny(L, fromType);
				LuaAPI.xlua_pushinteger(L, type);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// callbacks sits fifth, before prodectId, so six values reach Lua in declared order rather
		/// than with callbacks at the end.
		/// </summary>
		public void SystemVoid(object self, object purchaseName, object transionId, object productId, ServerCallbacks callbacks, object prodectId)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, purchaseName);
				translator.PushAny(L, transionId);
				translator.PushAny(L, productId);
				translator.Push(L, callbacks);
				translator.PushAny(L, prodectId);
				
				int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// enterView, typed Main.PostCustom, goes through Push just ahead of callbacks; seven
		/// values.
		/// </summary>
		public void SystemVoid(object self, object purchaseName, object transionId, object productId, Main.PostCustom enterView, ServerCallbacks callbacks, object prodectId)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, purchaseName);
				translator.PushAny(L, transionId);
				translator.PushAny(L, productId);
				translator.Push(L, enterView);
				translator.Push(L, callbacks);
				translator.PushAny(L, prodectId);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// gemsCount is the only int among five object parameters; seven values with self and
		/// callbacks.
		/// </summary>
		public void SystemVoid(object self, object uid, object mailID, object cardType, object id, int gemsCount, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, uid);
				translator.PushAny(L, mailID);
				translator.PushAny(L, cardType);
				translator.PushAny(L, id);
				LuaAPI.xlua_pushinteger(L, gemsCount);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// type is a COST_TYPE and goes through the typed Push, between the two ints; five values.
		/// </summary>
		public void SystemVoid(object self, int itemId, COST_TYPE type, int targetNum, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, itemId);
				translator.Push(L, type);
				LuaAPI.xlua_pushinteger(L, targetNum);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Here the parameter is named callback and sits third, with networks after it; four
		/// values.
		/// </summary>
		public void SystemVoid(object self, int playerId, ServerCallbacks callback, object networks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, playerId);
				translator.Push(L, callback);
				translator.PushAny(L, networks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// allianceId is a long here, pushed with lua_pushint64, unlike the int allianceId taken by
		/// other overloads; three values.
		/// </summary>
		public void SystemVoid(object self, long allianceId, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.lua_pushint64(L, allianceId);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// warID as an int, then three objects, then callbacks: six values.
		/// </summary>
		public void SystemVoid(object self, int warID, object territoryID, object newMessage, object pm, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, warID);
				translator.PushAny(L, territoryID);
				translator.PushAny(L, newMessage);
				translator.PushAny(L, pm);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Four values; forceStateTransition becomes a Lua boolean.
		/// </summary>
		public void SystemVoid(object self, int warId, bool forceStateTransition, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.xlua_pushinteger(L, warId);
				LuaAPI.lua_pushboolean(L, forceStateTransition);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Seven values, every one except callbacks passed through PushAny.
		/// </summary>
		public void SystemVoid(object self, object userid, object token, object platType, object platUid, object platUname, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, userid);
				translator.PushAny(L, token);
				translator.PushAny(L, platType);
				translator.PushAny(L, platUid);
				translator.PushAny(L, platUname);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// time, a System.DateTime, goes through the typed Push and isAdd through lua_pushboolean;
		/// six values.
		/// </summary>
		public void SystemVoid(object self, object notificationId, object message, System.DateTime time, bool isAdd, ServerCallbacks callbacks)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, notificationId);
				translator.PushAny(L, message);
				translator.Push(L, time);
				LuaAPI.lua_pushboolean(L, isAdd);
				translator.Push(L, callbacks);
				
				int __gen_error = LuaAPI.lua_pcall(L, 6, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// No receiver is pushed: the Lua function gets only blobType and one result is requested
		/// from it.
		/// </summary>
		public string SystemString(BlobType blobType)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, blobType);
				
				// Requesting one result makes Lua adjust to exactly one: a function returning
				// nothing yields nil, and extra return values are dropped.
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				
				// The result sits at errFunc + 1, where the function was pushed, because pcall
				// replaces the function and its arguments with the results; with errFunc 1 it is
				// at 2. A Lua number is read as its string form, and a nil result gives null.
				string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
				// The string is read before settop because cutting the stack discards the value at
				// errFunc + 1.
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
		}

		/// <summary>
		/// messageTime is a double pushed with lua_pushnumber, and OnComplete is an object passed
		/// by PushAny rather than a typed ServerCallbacks; five values.
		/// </summary>
		public void SystemVoid(object self, double messageTime, int allianceId, int fromUserId, object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaAPI.lua_pushnumber(L, messageTime);
				LuaAPI.xlua_pushinteger(L, allianceId);
				LuaAPI.xlua_pushinteger(L, fromUserId);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// batchType, a ServerNXMREST.BatchType, goes through the typed Push after the two object
		/// values; four values.
		/// </summary>
		public void SystemVoid(object self, object blob, object OnComplete, ServerNXMREST.BatchType batchType)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, blob);
				translator.PushAny(L, OnComplete);
				translator.Push(L, batchType);
				
				int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// oldTime and newTime are doubles, so fractional parts survive lua_pushnumber; maxCapaty
		/// is an int; seven values.
		/// </summary>
		public void SystemVoid(object self, object channelId, object messageType, double oldTime, double newTime, int maxCapaty, object OnComplete)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, channelId);
				translator.PushAny(L, messageType);
				LuaAPI.lua_pushnumber(L, oldTime);
				LuaAPI.lua_pushnumber(L, newTime);
				LuaAPI.xlua_pushinteger(L, maxCapaty);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaAPI.lua_pcall(L, 7, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// No callbacks parameter at all: three values.
		/// </summary>
		public void SystemVoid(object self, object playerID, ServerNXMREST.BatchType batchType)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, playerID);
				translator.Push(L, batchType);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				LuaAPI.lua_settop(L, errFunc - 1);
			}
		}

		/// <summary>
		/// Returns the Lua function's single result read as a boolean, after passing self, data and
		/// expectError.
		/// </summary>
		public bool SystemBoolean(object self, object data, bool expectError)
		{
			lock (luaEnv.luaEnvLock)
			{
				RealStatePtr L = luaEnv.L;
				int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;
			    
				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, data);
				LuaAPI.lua_pushboolean(L, expectError);
				
				int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				
				// Lua truthiness applies: only nil and false read as false, so a returned 0 or
				// empty string gives true, and a function returning nothing gives nil and
				// therefore false.
				bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
		}
    }
}
