/*
 * Forwards typed C# calls into one Lua function, held by luaReference, with one overload per
 * parameter and return shape, all sharing the single Lua state of luaEnv. Each method takes
 * luaEnvLock, pushes the error handler and then the function, pushes its arguments in declared
 * order, and runs lua_pcall with a fixed argument and result count. A nonzero status becomes a C#
 * exception through luaEnv.ThrowExceptionFromError. Otherwise results are read from the slots just
 * above the handler, and the stack is cut back to its height before the call. Return values come
 * from the first result and out or ref values from later ones, except the void ref-list overloads,
 * whose list is the first result.
 */
using System;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        /// <summary>
        /// Passes range as a Lua number, origin as a Vector3 and target through PushAny, then
        /// returns the Lua truth value of the function's first result.
        /// </summary>
        public Boolean SystemBoolean(Single range, UnityEngine.Vector3 origin, System.Object target)
        {
            // All overloads share the one Lua stack L, so the lock keeps calls from different
            // threads from interleaving their pushes, pcalls and settop calls on it.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                // load_error_func pushes the error handler and returns its stack index; every
                // later slot is addressed relative to it. Example: with an empty stack, errFunc is
                // 1, the function lands at 2, arguments at 3 to 5, and after the call the result
                // sits at 2.
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                // The function must sit directly above the handler, because lua_pcall finds it
                // below the arguments it is told about.
                LuaAPI.lua_getref(L, luaReference);
                // The Single is widened to a Lua number, which is a double, so the value reaches
                // Lua unchanged.
                LuaAPI.lua_pushnumber(L, range);
                translator.PushUnityEngineVector3(L, origin);
                // target is typed object, so PushAny chooses the Lua form from the runtime value
                // rather than from a static overload.
                translator.PushAny(L, target);
                
                

                // Three arguments and one result: Lua trims extra return values or pads with nil
                // to exactly one, so the slot at errFunc + 1 is always filled after a successful
                // call.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                // Any nonzero status means the Lua function raised an error;
                // ThrowExceptionFromError is handed errFunc - 1, the stack height before this call
                // pushed anything.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // The result replaces the function at errFunc + 1. lua_toboolean follows Lua
                // truthiness: only nil and false give false, so a missing result or a zero both
                // give different answers (false and true).
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                // Setting the top to errFunc - 1 drops the result and the handler together; in the
                // example with errFunc at 1 the stack returns to empty. Without this each call
                // would leave two slots behind.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes isoPos as a Vector3 and gridCode through translator.Push, whose overload is
        /// picked by the static type World.GridCode, and returns the truth value of the single
        /// result.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector3 isoPos, World.GridCode gridCode)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector3(L, isoPos);
                translator.Push(L, gridCode);
                
                

                // The count 2 must match the number of values pushed after the function; if it did
                // not, lua_pcall would treat the wrong slot as the function to call.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // If the Lua function returns nothing, the padded nil makes this false.
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes worldX and worldY as Lua integers and gridCode through translator.Push, then
        /// reads one boolean result.
        /// </summary>
        public Boolean SystemBoolean(Int32 worldX, Int32 worldY, World.GridCode gridCode)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // xlua_pushinteger keeps the values as integers rather than converting them to Lua
                // numbers as lua_pushnumber would.
                LuaAPI.xlua_pushinteger(L, worldX);
                LuaAPI.xlua_pushinteger(L, worldY);
                translator.Push(L, gridCode);
                
                

                // Three values were pushed after the function: the two integers and the grid code.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes startPos as a Vector3 and target through PushAny; the result is the Lua truth
        /// value of the function's return.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector3 startPos, System.Object target)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector3(L, startPos);
                translator.PushAny(L, target);
                
                

                // Two arguments in, one result out; the result takes the function's slot at
                // errFunc + 1.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes two Vector3 values, startPos then endPos, in that order, so the Lua side receives
        /// them as its first and second parameters.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector3 startPos, UnityEngine.Vector3 endPos)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector3(L, startPos);
                translator.PushUnityEngineVector3(L, endPos);
                
                

                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // Read before the stack is trimmed, because settop discards the slot that holds
                // it.
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes number, min and max as Lua integers and returns the truth value of the result.
        /// translator is not fetched here because every argument and the result go through LuaAPI
        /// directly.
        /// </summary>
        public Boolean SystemBoolean(Int32 number, Int32 min, Int32 max)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, number);
                LuaAPI.xlua_pushinteger(L, min);
                LuaAPI.xlua_pushinteger(L, max);
                
                

                // Three integer arguments, one result; the order number, min, max fixes the Lua
                // parameter positions.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes the single Vector3 isoPos and returns the truth value of the first result.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector3 isoPos)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector3(L, isoPos);
                
                

                // One argument and one result; errFunc + 1 then holds that result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes coordinate and offset as Vector2 values through the translator and returns one
        /// boolean.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector2 coordinate, UnityEngine.Vector2 offset)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // PushUnityEngineVector2 is the Vector2 counterpart of the Vector3 push used by
                // other overloads; the two are not interchangeable on the Lua side.
                translator.PushUnityEngineVector2(L, coordinate);
                translator.PushUnityEngineVector2(L, offset);
                
                

                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes radius as a Lua number and origin as a Vector3; differs from the three-argument
        /// range overload only by lacking a target.
        /// </summary>
        public Boolean SystemBoolean(Single radius, UnityEngine.Vector3 origin)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, origin);
                
                

                // Two arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes one Vector2 and returns the truth value of the function's result.
        /// </summary>
        public Boolean SystemBoolean(UnityEngine.Vector2 coordinate)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector2(L, coordinate);
                
                

                // One argument, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes multidrop through PushAny and place as a Vector3, then reads one boolean result.
        /// </summary>
        public Boolean SystemBoolean(System.Object multidrop, UnityEngine.Vector3 place)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, multidrop);
                translator.PushUnityEngineVector3(L, place);
                
                

                // Two arguments; the object comes first, matching the parameter order.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes source and toIgnore through PushAny and maxRange as a number, and returns the
        /// first result converted by the translator to EntityController.
        /// </summary>
        public EntityController EntityController(System.Object source, System.Object toIgnore, Single maxRange)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, source);
                translator.PushAny(L, toIgnore);
                LuaAPI.lua_pushnumber(L, maxRange);
                
                

                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // GetObject converts the Lua value in the result slot toward EntityController; the
                // cast must happen before settop, since trimming the stack removes the value it
                // reads.
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Same return handling as the previous overload, but the second argument is a TagEnum
        /// pushed with translator.Push and the number is radius.
        /// </summary>
        public EntityController EntityController(System.Object source, TagEnum targetTag, Single radius)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, source);
                translator.Push(L, targetTag);
                LuaAPI.lua_pushnumber(L, radius);
                
                

                // Three arguments, one result converted to EntityController below.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes reason and OnComplete through PushAny with seconds as a Lua number, and expects
        /// no return value.
        /// </summary>
        public void SystemVoid(System.Object reason, Double seconds, System.Object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, reason);
                LuaAPI.lua_pushnumber(L, seconds);
                translator.PushAny(L, OnComplete);
                
                

                // Zero results are requested, so any values the Lua function returns are discarded
                // by lua_pcall itself.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                // Even with no results the handler pushed by load_error_func still sits on the
                // stack, and this call removes it.
                LuaAPI.lua_settop(L, errFunc - 1);
            }
            
        }
        
        /// <summary>
        /// Passes range as a number and both origin and target as Vector3 values; it is told apart
        /// from the first overload only by target being a Vector3 instead of an object.
        /// </summary>
        public Boolean SystemBoolean(Single range, UnityEngine.Vector3 origin, UnityEngine.Vector3 target)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, range);
                translator.PushUnityEngineVector3(L, origin);
                translator.PushUnityEngineVector3(L, target);
                
                

                // Three arguments and one boolean result.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes key as a TagEnum, newTotal as a Lua integer and pm through PushAny; nothing is
        /// returned.
        /// </summary>
        public void SystemVoid(TagEnum key, Int32 newTotal, System.Object pm)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, key);
                LuaAPI.xlua_pushinteger(L, newTotal);
                translator.PushAny(L, pm);
                
                

                // Zero results requested, so after a successful call only the handler is left
                // above errFunc - 1.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
            
        }
        
        /// <summary>
        /// Passes five arguments: animationName as any object, location as a Vector3, then time,
        /// scale and layer as Lua numbers, with no return value.
        /// </summary>
        public void SystemVoid(System.Object animationName, UnityEngine.Vector3 location, Single time, Single scale, Single layer)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, animationName);
                translator.PushUnityEngineVector3(L, location);
                LuaAPI.lua_pushnumber(L, time);
                LuaAPI.lua_pushnumber(L, scale);
                LuaAPI.lua_pushnumber(L, layer);
                
                

                // The argument count 5 covers the object, the vector and the three numbers pushed
                // in that order.
                var __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
            
        }
        
        /// <summary>
        /// Passes the list to Lua and then overwrites the caller's variable with the function's
        /// first result, converted back to List&lt;EntityController&gt;. The method returns void,
        /// so the changed list can only be seen through the ref parameter.
        /// </summary>
        public void SystemVoid(ref List<EntityController> list)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, list);
                
                

                // One result is requested even though the method is void, because that result
                // becomes the new value of list.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // The caller's list is replaced by whatever the Lua function returned, not just
                // updated in place.
                list = (List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(List<EntityController>));
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
            
        }
        
        /// <summary>
        /// Same ref round trip as the EntityController list overload, but for
        /// List&lt;RandomBuildingConfig&gt;: the list is pushed, and the first result replaces it.
        /// </summary>
        public void SystemVoid(ref List<RandomBuildingConfig> list)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, list);
                
                

                // One argument and one result, the result being the replacement list.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                list = (List<RandomBuildingConfig>)translator.GetObject(L, errFunc + 1, typeof(List<RandomBuildingConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                
            }
            
        }
        
        /// <summary>
        /// Passes srcPosition as a Vector3, bounds through PushUnityEngineBounds, and pad and
        /// randomPercentDistribution as numbers, and returns the first result read as a Vector3.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Vector3 srcPosition, UnityEngine.Bounds bounds, Single pad, Single randomPercentDistribution)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushUnityEngineVector3(L, srcPosition);
                translator.PushUnityEngineBounds(L, bounds);
                LuaAPI.lua_pushnumber(L, pad);
                LuaAPI.lua_pushnumber(L, randomPercentDistribution);
                
                

                // Four arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // translator.Get fills the Vector3 through an out parameter instead of returning
                // an object to cast.
                UnityEngine.Vector3 __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes four numbers in the order startx, starty, endx, endy and returns the first result
        /// converted to Util.LineWalkInfo.
        /// </summary>
        public Util.LineWalkInfo UtilLineWalkInfo(Single startx, Single starty, Single endx, Single endy)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, startx);
                LuaAPI.lua_pushnumber(L, starty);
                LuaAPI.lua_pushnumber(L, endx);
                LuaAPI.lua_pushnumber(L, endy);
                
                

                // Four arguments in, one result out.
                var __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Util.LineWalkInfo __gen_ret = (Util.LineWalkInfo)translator.GetObject(L, errFunc + 1, typeof(Util.LineWalkInfo));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Calls the function with no arguments and expects two results: the first is the boolean
        /// returned here, the second fills result.
        /// </summary>
        public Boolean SystemBoolean(out UnityEngine.Vector3 result)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                

                // Zero arguments and two results. With errFunc at 1, the function sits at 2 and
                // the results land at 2 and 3.
                var __gen_error = LuaAPI.lua_pcall(L, 0, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // The second result is at errFunc + 2; it is read into the out parameter before
                // the first result is read as the return value.
                translator.Get(L, errFunc + 2, out result);
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes troopType through translator.Push and invalidateCache as a Lua boolean; no result
        /// is expected.
        /// </summary>
        public void SystemVoid(TagEnum troopType, Boolean invalidateCache)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, troopType);
                LuaAPI.lua_pushboolean(L, invalidateCache);
                
                

                // Two arguments, zero results.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                LuaAPI.lua_settop(L, errFunc - 1);
            }
            
        }
        
        /// <summary>
        /// Takes no arguments and expects two results: a boolean returned as the method's value and
        /// a Dictionary&lt;TagEnum, Int32&gt; written to buildingOverCount.
        /// </summary>
        public Boolean SystemBoolean(out Dictionary<TagEnum, Int32> buildingOverCount)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                
                
                

                // Two results are requested so that the dictionary has its own slot at errFunc +
                // 2.
                var __gen_error = LuaAPI.lua_pcall(L, 0, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // The dictionary is read from the second result slot, while the boolean at the
                // first slot becomes the return value.
                buildingOverCount = (Dictionary<TagEnum, Int32>)translator.GetObject(L, errFunc + 2, typeof(Dictionary<TagEnum, Int32>));
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Sends the incoming value of result to Lua as a string argument and expects three
        /// results: the boolean return value, the dictionary for buildingOverCount, and a string
        /// that replaces result.
        /// </summary>
        public Boolean SystemBoolean(out Dictionary<TagEnum, Int32> buildingOverCount, ref System.String result)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                // Only the ref string goes to Lua; buildingOverCount is out, so no value is pushed
                // for it.
                LuaAPI.lua_pushstring(L, result);
                
                

                // One argument and three results. With errFunc at 1 the results occupy slots 2, 3
                // and 4, read below as errFunc + 1 to errFunc + 3.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 3, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                buildingOverCount = (Dictionary<TagEnum, Int32>)translator.GetObject(L, errFunc + 2, typeof(Dictionary<TagEnum, Int32>));
                
                // The third result overwrites the caller's string, so the value passed in is not
                // kept unless Lua returns it again.
                result = LuaAPI.lua_tostring(L, errFunc + 3);
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes time as a Lua number and returns the first result converted to
        /// System.Collections.IEnumerator by the translator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(Single time)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.lua_pushnumber(L, time);
                
                

                // One argument, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes x and y as Lua integers and returns the first result read into a Vector3.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(Int32 x, Int32 y)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                
                

                // Two integer arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                UnityEngine.Vector3 __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes the BXmlNode through translator.Push and returns the first result converted to
        /// List&lt;TagEnum&gt;.
        /// </summary>
        public System.Collections.Generic.List<TagEnum> SystemCollectionsGenericList_1TagEnum(BXmlNode xml)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xml);
                
                

                // One argument, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.Collections.Generic.List<TagEnum> __gen_ret = (System.Collections.Generic.List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TagEnum>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Same call shape as the TagEnum list overload, but the result is converted to
        /// List&lt;String&gt;.
        /// </summary>
        public System.Collections.Generic.List<System.String> SystemCollectionsGenericList_1SystemString(BXmlNode xml)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, xml);
                
                

                // One argument, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.Collections.Generic.List<System.String> __gen_ret = (System.Collections.Generic.List<System.String>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.String>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes node, attr through PushAny and defaultValue as a Lua boolean, then returns the
        /// Lua truth value of the first result.
        /// </summary>
        public Boolean SystemBoolean(BXmlNode node, System.Object attr, Boolean defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                LuaAPI.lua_pushboolean(L, defaultValue);
                
                

                // Three arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes node and attr and returns the first result read as a System.DateTime through
        /// translator.Get.
        /// </summary>
        public System.DateTime SystemDateTime(BXmlNode node, System.Object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                

                // Two arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.DateTime __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes one value through PushAny and returns the first result read as a System.DateTime.
        /// </summary>
        public System.DateTime SystemDateTime(System.Object value)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, value);
                
                

                // One argument, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.DateTime __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes node and attr and reads the first result as a System.DayOfWeek through
        /// translator.Get.
        /// </summary>
        public System.DayOfWeek SystemDayOfWeek(BXmlNode node, System.Object attr)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                
                

                // Two arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.DayOfWeek __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes stream and algName through PushAny and returns the first result as a byte array
        /// read by lua_tobytes.
        /// </summary>
        public System.Byte[] SystemByte_1_(System.Object stream, System.Object algName)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, stream);
                translator.PushAny(L, algName);
                
                

                // Two arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                System.Byte[] __gen_ret = LuaAPI.lua_tobytes(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes node, attr and defaultValue, the last as a Lua number, and returns the first
        /// result as a double.
        /// </summary>
        public Double SystemDouble(BXmlNode node, System.Object attr, Double defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.Push(L, node);
                translator.PushAny(L, attr);
                LuaAPI.lua_pushnumber(L, defaultValue);
                
                

                var __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                // lua_tonumber gives 0 when the result is not a number and cannot be converted to
                // one, so a nil result yields 0 here.
                Double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
        /// <summary>
        /// Passes value through PushAny and defaultValue as a Lua number, then returns the first
        /// result read by lua_tonumber.
        /// </summary>
        public Double SystemDouble(System.Object value, Double defaultValue)
        {
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaAPI.lua_getref(L, luaReference);
                translator.PushAny(L, value);
                LuaAPI.lua_pushnumber(L, defaultValue);
                
                

                // Two arguments, one result.
                var __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                
                
                
                
                
                
                
                
                Double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
            
        }
        
    }
}
