/*
 * Each method runs one Lua function, referenced by luaReference, on the Lua state shared through
 * luaEnv, and returns its results as C# values. Every method follows the same steps under
 * luaEnv.luaEnvLock: load the error handler, push the function, push the arguments left to right,
 * run lua_pcall with fixed argument and result counts, throw if the call failed, read the results,
 * and restore the stack. Object-typed and class-typed arguments go through the translator, and
 * numbers and booleans go straight through LuaAPI. Methods with out or ref parameters read them
 * from extra results after the first one. Method names follow the return type, so the overloads
 * differ only in their parameter lists.
 */
using System.Collections.Generic;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        
        /// <summary>
        /// Calls the Lua function with two Vector3 values and two Color values, in that order, and
        /// converts its single result to a GameObject.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(UnityEngine.Vector3 isoStart, UnityEngine.Vector3 isoEnd, UnityEngine.Color color1, UnityEngine.Color color2) 
        {
            
            // The lock covers the whole sequence, from loading the error handler to restoring the
            // stack. Another thread touching the same Lua state in between would move the stack
            // indices that oldTop-based reads depend on.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                // oldTop is the stack index of the error handler just loaded. For example, with 3
                // values already on the stack, the handler sits at 4 and oldTop is 4. The function
                // then sits at 5 and the arguments at 6 to 9.
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                // The function must be pushed before the arguments, because lua_pcall expects it
                // directly below them.
                LuaAPI.lua_getref(L, luaReference);
                
                // Lua receives these as its first to fourth parameters, so changing the push order
                // changes what the Lua function sees.
                translator.PushUnityEngineVector3(L, isoStart);
                translator.PushUnityEngineVector3(L, isoEnd);
                translator.PushUnityEngineColor(L, color1);
                translator.PushUnityEngineColor(L, color2);
                
                // The call takes 4 arguments and asks for exactly 1 result, with the handler at
                // oldTop as the error function. Lua pads missing results with nil and drops
                // extras, so the result slot always exists.
                var err = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                // On failure the error value sits above the handler. The base index oldTop - 1 is
                // passed so that the stack can be brought back to where it was before this call.
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // lua_pcall replaces the function and its arguments with the results, starting
                // where the function was, so the first result is at oldTop + 1. The cast throws if
                // the translator hands back an object of another type.
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, oldTop + 1, typeof(UnityEngine.GameObject));
                // Setting the top to oldTop - 1 removes both the result and the error handler. In
                // the example above, this brings the stack back to its earlier 3 values.
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This overload takes a single Vector3, so lua_pcall gets one argument and the only result
        /// is read at oldTop + 1.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(UnityEngine.Vector3 isoPoint) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushUnityEngineVector3(L, isoPoint);
                
                var err = LuaAPI.lua_pcall(L, 1, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, oldTop + 1, typeof(UnityEngine.GameObject));
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The two object parameters go through PushAny, so the Lua side gets whatever runtime
        /// value the caller passes, followed by the two Colors.
        /// </summary>
        public void SystemVoid(object caller, object worldPoints, UnityEngine.Color color1, UnityEngine.Color color2) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, caller);
                translator.PushAny(L, worldPoints);
                translator.PushUnityEngineColor(L, color1);
                translator.PushUnityEngineColor(L, color2);
                
                // Zero results are requested, so anything the Lua function returns is discarded.
                // Only the handler remains, and settop removes it.
                var err = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// The float interval is widened to a Lua number exactly. The callback object follows as
        /// the second parameter.
        /// </summary>
        public void SystemVoid(float repeatInterval, object func) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.lua_pushnumber(L, repeatInterval);
                translator.PushAny(L, func);
                
                var err = LuaAPI.lua_pcall(L, 2, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// The out value is not pushed. It comes back as the second Lua result, while the boolean
        /// return comes from the first.
        /// </summary>
        public bool SystemBoolean(uint xor1, uint xor2, int read1, int read2, int rand1, int rand2, int checksum,out  int val) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                // No translator is fetched here because every argument and result is an int, a
                // uint or a boolean handled directly by LuaAPI.
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushuint(L, xor1);
                LuaAPI.xlua_pushuint(L, xor2);
                LuaAPI.xlua_pushinteger(L, read1);
                LuaAPI.xlua_pushinteger(L, read2);
                LuaAPI.xlua_pushinteger(L, rand1);
                LuaAPI.xlua_pushinteger(L, rand2);
                LuaAPI.xlua_pushinteger(L, checksum);
                
                // Seven arguments go in and two results come back, placed at oldTop + 1 and oldTop
                // + 2.
                var err = LuaAPI.lua_pcall(L, 7, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The reads use fixed stack positions, so reading the second result before the
                // first does not change either value.
                val = LuaAPI.xlua_tointeger(L, oldTop + 2);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This overload matches the one above except that read, rand, checksum and the out value
        /// are uints, pushed with xlua_pushuint and read back with xlua_touint.
        /// </summary>
        public bool SystemBoolean(uint xor1, uint xor2, uint read1, uint read2, uint rand1, uint rand2, uint checksum,out  uint val) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushuint(L, xor1);
                LuaAPI.xlua_pushuint(L, xor2);
                LuaAPI.xlua_pushuint(L, read1);
                LuaAPI.xlua_pushuint(L, read2);
                LuaAPI.xlua_pushuint(L, rand1);
                LuaAPI.xlua_pushuint(L, rand2);
                LuaAPI.xlua_pushuint(L, checksum);
                
                var err = LuaAPI.lua_pcall(L, 7, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The second result is read as an unsigned integer into val.
                val = LuaAPI.xlua_touint(L, oldTop + 2);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Calls the Lua function with an object and a flag and returns its single result as a byte
        /// array.
        /// </summary>
        public byte[] SystemByte_1_(object bytes, bool shouldSleep) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, bytes);
                // The C# bool becomes a Lua boolean, so the Lua side sees true or false rather
                // than a number.
                LuaAPI.lua_pushboolean(L, shouldSleep);
                
                var err = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The result is read with lua_tobytes rather than through the translator.
                byte[] __gen_ret = LuaAPI.lua_tobytes(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Both parameters are passed through PushAny, and the result comes back as a plain object.
        /// </summary>
        public object SystemObject(object obj, object key) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, obj);
                translator.PushAny(L, key);
                
                var err = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // Asking for typeof(object) leaves the translator to choose the C# type that
                // matches the Lua value.
                object __gen_ret = translator.GetObject(L, oldTop + 1, typeof(object));
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// amount is pushed as an integer and the TagEnum through translator.Push, and the single
        /// result comes back as an int.
        /// </summary>
        public int SystemInt32(int amount, TagEnum resource, object containers) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushinteger(L, amount);
                // Enum and class values are pushed with the typed translator.Push, while object
                // parameters use PushAny.
                translator.Push(L, resource);
                translator.PushAny(L, containers);
                
                var err = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The first result is read as an integer. It is the only one, because exactly one
                // result was requested.
                int __gen_ret = LuaAPI.xlua_tointeger(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Six arguments are passed in the order radius, location, tag, integer amount and two
        /// float factors. The boolean result follows Lua truthiness.
        /// </summary>
        public bool SystemBoolean(float radius, UnityEngine.Vector3 targetLocation, TagEnum troopType, int amount, float convertReduction_attackSpeed, float convertReduction_Health) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                // Float parameters are widened to double when pushed as Lua numbers, which loses
                // no precision.
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, targetLocation);
                translator.Push(L, troopType);
                LuaAPI.xlua_pushinteger(L, amount);
                LuaAPI.lua_pushnumber(L, convertReduction_attackSpeed);
                LuaAPI.lua_pushnumber(L, convertReduction_Health);
                
                var err = LuaAPI.lua_pcall(L, 6, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // lua_toboolean yields false only for nil and false. A Lua return of 0 therefore
                // becomes true here.
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// All three arguments go in as two numbers and a Vector3, and no result is requested.
        /// </summary>
        public void SystemVoid(float amount, float radius, UnityEngine.Vector3 isoLocation) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.lua_pushnumber(L, amount);
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, isoLocation);
                
                var err = LuaAPI.lua_pcall(L, 3, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// The enum goes first, then two numbers, a Vector3 and an object. Five arguments are
        /// passed and nothing is returned.
        /// </summary>
        public void SystemVoid(TagEnum spellName, float amount, float radius, UnityEngine.Vector3 isoLocation, object playerDoingDamage) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.Push(L, spellName);
                LuaAPI.lua_pushnumber(L, amount);
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, isoLocation);
                translator.PushAny(L, playerDoingDamage);
                
                var err = LuaAPI.lua_pcall(L, 5, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// Same leading parameters as the overload at 210, but the fourth is a double and the last
        /// two are floats. Overload choice depends on the fourth argument's type.
        /// </summary>
        public bool SystemBoolean(float radius, UnityEngine.Vector3 targetLocation, TagEnum troopType, double duration, float attackSpeedBonus, float damageBonus) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, targetLocation);
                translator.Push(L, troopType);
                // The double is pushed as a Lua number unchanged.
                LuaAPI.lua_pushnumber(L, duration);
                LuaAPI.lua_pushnumber(L, attackSpeedBonus);
                LuaAPI.lua_pushnumber(L, damageBonus);
                
                var err = LuaAPI.lua_pcall(L, 6, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This is the shortest of these boolean overloads, with four arguments: radius, location,
        /// tag and duration.
        /// </summary>
        public bool SystemBoolean(float radius, UnityEngine.Vector3 targetLocation, TagEnum buildType, double duration) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, targetLocation);
                translator.Push(L, buildType);
                LuaAPI.lua_pushnumber(L, duration);
                
                var err = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This matches the overload at 255 without the trailing object, so the call uses 4
        /// arguments instead of 5.
        /// </summary>
        public void SystemVoid(TagEnum spellName, float amount, float radius, UnityEngine.Vector3 targetLocation) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.Push(L, spellName);
                LuaAPI.lua_pushnumber(L, amount);
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, targetLocation);
                
                var err = LuaAPI.lua_pcall(L, 4, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// Five arguments are passed, ending with the protection float, and one boolean result is
        /// read.
        /// </summary>
        public bool SystemBoolean(float radius, UnityEngine.Vector3 targetLocation, TagEnum troopType, double duration, float protection) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.lua_pushnumber(L, radius);
                translator.PushUnityEngineVector3(L, targetLocation);
                translator.Push(L, troopType);
                LuaAPI.lua_pushnumber(L, duration);
                LuaAPI.lua_pushnumber(L, protection);
                
                var err = LuaAPI.lua_pcall(L, 5, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The location is pushed first here, then the tag and the range. The order differs from
        /// the overloads that start with a radius.
        /// </summary>
        public bool SystemBoolean(UnityEngine.Vector3 targetLocation, TagEnum pref, float range) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushUnityEngineVector3(L, targetLocation);
                translator.Push(L, pref);
                LuaAPI.lua_pushnumber(L, range);
                
                var err = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This overload and the next differ only in the type of their first parameter, object
        /// versus Vector3. The compiler picks between them by the argument's static type.
        /// </summary>
        public bool SystemBoolean(object victim, float range, TagEnum troopTag) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                // The first argument is passed through PushAny.
                translator.PushAny(L, victim);
                LuaAPI.lua_pushnumber(L, range);
                translator.Push(L, troopTag);
                
                var err = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The Vector3 is pushed first, then the range and the tag.
        /// </summary>
        public bool SystemBoolean(UnityEngine.Vector3 targetLocation, float range, TagEnum troopTag) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushUnityEngineVector3(L, targetLocation);
                LuaAPI.lua_pushnumber(L, range);
                translator.Push(L, troopTag);
                
                var err = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two objects, a Vector3 and two numbers are passed, with no result requested.
        /// </summary>
        public void SystemVoid(object air_unit, object target, UnityEngine.Vector3 direction_old, float length_vectors, float length_position) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, air_unit);
                translator.PushAny(L, target);
                translator.PushUnityEngineVector3(L, direction_old);
                LuaAPI.lua_pushnumber(L, length_vectors);
                LuaAPI.lua_pushnumber(L, length_position);
                
                var err = LuaAPI.lua_pcall(L, 5, 0, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// random is both input and output. Its current value is pushed, and it is overwritten by
        /// the first Lua result. The five out values come from results two to six.
        /// </summary>
        public void SystemVoid(uint xor1, uint xor2,ref  int random, int valToEncode,out  int encoded1,out  int encoded2,out  int rand1,out  int rand2,out  int checksum) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushuint(L, xor1);
                LuaAPI.xlua_pushuint(L, xor2);
                // The ref value is pushed with its value on entry. The out parameters are not
                // pushed at all.
                LuaAPI.xlua_pushinteger(L, random);
                LuaAPI.xlua_pushinteger(L, valToEncode);
                
                // Four arguments go in and six results are requested. Results that Lua leaves out
                // arrive as nil.
                var err = LuaAPI.lua_pcall(L, 4, 6, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The mapping is fixed: result 1 goes to random, results 2 and 3 to the encoded
                // pair, results 4 and 5 to the rand pair, and result 6 to the checksum.
                random = LuaAPI.xlua_tointeger(L, oldTop + 1);
                encoded1 = LuaAPI.xlua_tointeger(L, oldTop + 2);
                encoded2 = LuaAPI.xlua_tointeger(L, oldTop + 3);
                rand1 = LuaAPI.xlua_tointeger(L, oldTop + 4);
                rand2 = LuaAPI.xlua_tointeger(L, oldTop + 5);
                checksum = LuaAPI.xlua_tointeger(L, oldTop + 6);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// This matches the overload above except that valToEncode and the five out values are
        /// uints. random stays an int, pushed and read as an integer.
        /// </summary>
        public void SystemVoid(uint xor1, uint xor2,ref  int random, uint valToEncode,out  uint encoded1,out  uint encoded2,out  uint rand1,out  uint rand2,out  uint checksum) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushuint(L, xor1);
                LuaAPI.xlua_pushuint(L, xor2);
                LuaAPI.xlua_pushinteger(L, random);
                LuaAPI.xlua_pushuint(L, valToEncode);
                
                var err = LuaAPI.lua_pcall(L, 4, 6, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                random = LuaAPI.xlua_tointeger(L, oldTop + 1);
                encoded1 = LuaAPI.xlua_touint(L, oldTop + 2);
                encoded2 = LuaAPI.xlua_touint(L, oldTop + 3);
                rand1 = LuaAPI.xlua_touint(L, oldTop + 4);
                rand2 = LuaAPI.xlua_touint(L, oldTop + 5);
                checksum = LuaAPI.xlua_touint(L, oldTop + 6);
                LuaAPI.lua_settop(L, oldTop - 1);
            }
        }
        
        /// <summary>
        /// The BXmlNode is pushed with the typed translator.Push, and the boolean comes from the
        /// first result.
        /// </summary>
        public bool SystemBoolean(object pm, BXmlNode requirement) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, pm);
                translator.Push(L, requirement);
                
                var err = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The arguments match the previous overload, but the single result is converted to
        /// RequirementsResult. The cast throws if the translator returns another type.
        /// </summary>
        public RequirementsResult RequirementsResult(object pm, BXmlNode requirements) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, pm);
                translator.Push(L, requirements);
                
                var err = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                RequirementsResult __gen_ret = (RequirementsResult)translator.GetObject(L, oldTop + 1, typeof(RequirementsResult));
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Grid coordinates go in as integers, the GridCode through the translator and the diagonal
        /// flag as a Lua boolean.
        /// </summary>
        public bool SystemBoolean(int x, int y, World.GridCode gridCode, bool checkDiagonals) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                LuaAPI.xlua_pushinteger(L, x);
                LuaAPI.xlua_pushinteger(L, y);
                translator.Push(L, gridCode);
                LuaAPI.lua_pushboolean(L, checkDiagonals);
                
                var err = LuaAPI.lua_pcall(L, 4, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The enum and an integer level are passed, and the result is converted by the translator
        /// to a List of InfoBarData.
        /// </summary>
        public System.Collections.Generic.List<InfoBarData> SystemCollectionsGenericList_1InfoBarData(TagEnum item, int level) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.Push(L, item);
                LuaAPI.xlua_pushinteger(L, level);
                
                var err = LuaAPI.lua_pcall(L, 2, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                System.Collections.Generic.List<InfoBarData> __gen_ret = (System.Collections.Generic.List<InfoBarData>)translator.GetObject(L, oldTop + 1, typeof(System.Collections.Generic.List<InfoBarData>));
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Calls the Lua function with an object, an index and a character, and returns a
        /// character.
        /// </summary>
        public char SystemChar(object text, int charIndex, char addedChar) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, text);
                LuaAPI.xlua_pushinteger(L, charIndex);
                // The char is pushed as its numeric code, so 'A' arrives in Lua as 65.
                LuaAPI.xlua_pushinteger(L, addedChar);
                
                var err = LuaAPI.lua_pcall(L, 3, 1, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The integer result is cast back to char, so a Lua return of 66 becomes 'B'.
                char __gen_ret = (char)LuaAPI.xlua_tointeger(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The out Vector3 is not pushed. Only ec and defaultPos reach Lua as its two parameters,
        /// and result is filled from the second result.
        /// </summary>
        public bool SystemBoolean(object ec,out UnityEngine.Vector3 result, UnityEngine.Vector3 defaultPos) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, ec);
                translator.PushUnityEngineVector3(L, defaultPos);
                
                var err = LuaAPI.lua_pcall(L, 2, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                // The second result is converted into the out Vector3 through the translator.
                translator.Get(L, oldTop + 2, out result);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Same as the overload above with an integer distance between ec and defaultPos. Lua gets
        /// three parameters in that order.
        /// </summary>
        public bool SystemBoolean(object ec, int distance,out UnityEngine.Vector3 result, UnityEngine.Vector3 defaultPos) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, ec);
                LuaAPI.xlua_pushinteger(L, distance);
                translator.PushUnityEngineVector3(L, defaultPos);
                
                var err = LuaAPI.lua_pcall(L, 3, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                translator.Get(L, oldTop + 2, out result);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Only ec is pushed. The Lua function returns the boolean first and the position second.
        /// </summary>
        public bool SystemBoolean(object ec,out UnityEngine.Vector3 result) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, ec);
                
                var err = LuaAPI.lua_pcall(L, 1, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                translator.Get(L, oldTop + 2, out result);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// dirX and dirY are pushed after distance. The out result is again not an argument and
        /// comes from the second result.
        /// </summary>
        public bool SystemBoolean(object ec, int distance,out UnityEngine.Vector3 result, int dirX, int dirY) 
        {
            
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var translator = luaEnv.translator;
                int oldTop = LuaAPI.load_error_func(L, errorFuncRef);
                LuaAPI.lua_getref(L, luaReference);
                
                translator.PushAny(L, ec);
                LuaAPI.xlua_pushinteger(L, distance);
                LuaAPI.xlua_pushinteger(L, dirX);
                LuaAPI.xlua_pushinteger(L, dirY);
                
                var err = LuaAPI.lua_pcall(L, 4, 2, oldTop);
                if(err != 0) luaEnv.ThrowExceptionFromError(oldTop - 1);
                translator.Get(L, oldTop + 2, out result);
                bool __gen_ret = LuaAPI.lua_toboolean(L, oldTop + 1);
                LuaAPI.lua_settop(L, oldTop - 1);
                return __gen_ret;
            }
        }
    }
}
