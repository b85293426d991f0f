/*
 * Each method here calls one Lua function, held by luaReference, from C# under the Lua state's
 * lock, and returns its results as C# values. Every method follows the same sequence: push the
 * error handler from errorFuncRef, push the function, push each argument in declaration order,
 * then lua_pcall with a fixed argument and result count. The results are read back from the slots
 * just above the handler, and the stack is cut back to its height before the call. The methods
 * share luaEnv, its state L and its translator, which converts structs, enums and objects;
 * overloads differ only in what they push and read back.
 */
using System;
using System.Collections.Generic;
using XLua;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
    
        /// <summary>
        /// Calls the Lua function with three pushed arguments and expects two results: a boolean
        /// first, which is returned, and a Vector3 second, which fills result. For example, if the
        /// stack held 4 values on entry, the handler sits at 5, the function at 6 and the arguments
        /// at 7 to 9. After the call the two results occupy 6 and 7, which are errFunc + 1 and
        /// errFunc + 2.
        /// </summary>
        public Boolean SystemBoolean(Object ec , out UnityEngine.Vector3 result, Object filterOuts, Object filterIns)
        {
        
            // The lock serialises all use of the shared Lua state, whose stack would be corrupted
            // if two threads pushed onto it at once. An exception thrown inside still releases the
            // lock, because lock expands to try/finally.
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                // The handler's stack index is the anchor for every later offset. The function and
                // its results sit directly above it, and errFunc - 1 is the stack height to return
                // to.
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                // The function must be pushed before its arguments, because lua_pcall takes the
                // function from just below the topmost nargs values.
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                // PushAny picks the Lua representation from the runtime type of the Object, so the
                // declared parameter type gives no conversion of its own.
                translator.PushAny(L, ec);
                
                translator.PushAny(L, filterOuts);
                
                translator.PushAny(L, filterIns);
                
                // The 3 must match the number of values pushed after the function, and the 2 is
                // the number of results kept. Lua pads missing results with nil and drops extra
                // ones, so the result slots always exist.
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 2, errFunc);
                // A nonzero status means the Lua function raised an error, which was passed
                // through the handler. The call hands on the height before the call, errFunc - 1,
                // the same value the success path gives lua_settop, so no result is read after a
                // failure.
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                // The second Lua result becomes the out Vector3. Reading it before the first
                // result is harmless, because reads by index do not pop the stack.
                translator.Get(L, errFunc + 2, out result);
            
                // lua_toboolean follows Lua truth rules: nil and false give false, and every other
                // value, including 0, gives true. A missing first result therefore yields false.
                Boolean __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                // Cutting back to errFunc - 1 removes the handler and both results at once,
                // leaving the stack as it was on entry. Without this, every call would leave
                // values behind and the stack would grow.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This has the same result layout as the three-object overload, but an Int32 is inserted
        /// as the second argument, so four values are pushed and lua_pcall is told 4. If an
        /// argument push is added or removed, that count has to change with it.
        /// </summary>
        public Boolean SystemBoolean(Object ec , Int32 distance, out UnityEngine.Vector3 result, Object filterOuts, Object filterIns)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, ec);
                // The integer is pushed directly as a Lua integer without going through the
                // translator, and it keeps its place between ec and filterOuts.
                LuaDLL.Lua.xlua_pushinteger(L, distance);
                
                translator.PushAny(L, filterOuts);
                
                translator.PushAny(L, filterIns);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                // The out Vector3 again comes from the second result slot. The boolean return
                // value comes from the first.
                translator.Get(L, errFunc + 2, out result);
            
                Boolean __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This is the two-argument form, an object and an Int32, with the same two-result layout:
        /// the boolean is returned and the Vector3 goes to result. The argument count is 2 while
        /// the result count stays 2.
        /// </summary>
        public Boolean SystemBoolean(Object ec , Int32 distance, out UnityEngine.Vector3 result)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, ec);
                LuaDLL.Lua.xlua_pushinteger(L, distance);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                translator.Get(L, errFunc + 2, out result);
            
                Boolean __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Only integers are pushed and only a boolean is read back, so no translator is fetched.
        /// The single result at errFunc + 1 is returned under Lua truth rules, and a nil result
        /// gives false.
        /// </summary>
        public Boolean SystemBoolean(Int32 min , Int32 max)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                LuaDLL.Lua.xlua_pushinteger(L, min);
                LuaDLL.Lua.xlua_pushinteger(L, max);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Boolean __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The Lua function is called for its side effects only. The result count is 0, so nothing
        /// is read back, and lua_settop just removes the handler.
        /// </summary>
        public void SystemVoid(UnityEngine.Vector3 location)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                // Vector3 goes through a dedicated push method rather than PushAny. Its declared
                // struct type selects the conversion.
                translator.PushUnityEngineVector3(L, location);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// This pushes a Vector3 and then a TagEnum through the translator's general Push, and
        /// expects no results. Swapping the two pushes would swap the parameters the Lua function
        /// sees, because Lua binds arguments by position.
        /// </summary>
        public void SystemVoid(UnityEngine.Vector3 position, TagEnum tag)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, position);
                
                translator.Push(L, tag);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// The single argument is pushed with PushAny, and the one result is converted to
        /// System.IO.Stream by GetObject. The cast then gives the value its static type.
        /// </summary>
        public System.IO.Stream SystemIOStream(Object s)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, s);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.IO.Stream __gen_ret = (System.IO.Stream)translator.GetObject(L, errFunc + 1, typeof(System.IO.Stream));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The three arguments are pushed in order as a TagEnum, an Int32 and a Lua boolean. The
        /// single result is read with xlua_tointeger.
        /// </summary>
        public Int32 SystemInt32(TagEnum objectName , Int32 modifier, Boolean unique)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, objectName);
                LuaDLL.Lua.xlua_pushinteger(L, modifier);
                
                LuaDLL.Lua.lua_pushboolean(L, unique);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // A nil or missing result reads as 0 here, so a zero return cannot be told apart
                // from a Lua function that returned nothing.
                Int32 __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This takes no arguments, so lua_pcall is called with 0 arguments, just above the
        /// function. The one result is converted into a Color struct through the translator's
        /// out-based Get.
        /// </summary>
        public UnityEngine.Color UnityEngineColor()
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The local is declared without a value, because Get assigns it through its out
                // parameter.
                UnityEngine.Color __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two results are expected, and both are converted to a HashSet of EntityController. The
        /// first becomes the return value and the second fills the out parameter roads.
        /// </summary>
        public System.Collections.Generic.HashSet<EntityController> SystemCollectionsGenericHashSet_1EntityController(Object entity, out System.Collections.Generic.HashSet<EntityController> roads)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, entity);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                // roads is assigned from errFunc + 2 before the return value is read. C# needs the
                // out parameter assigned on every normal exit, and the error branch leaves by
                // throwing.
                roads = (System.Collections.Generic.HashSet<EntityController>)translator.GetObject(L, errFunc + 2, typeof(System.Collections.Generic.HashSet<EntityController>));
            
            
                System.Collections.Generic.HashSet<EntityController> __gen_ret = (System.Collections.Generic.HashSet<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.HashSet<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The arguments are pushed as a TagEnum, a Vector3 and the float radius, and one result is
        /// converted to a List of EntityController. The overload at 432 takes the same kinds of
        /// values in a different order.
        /// </summary>
        public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(TagEnum tag , UnityEngine.Vector3 location, float radius)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, tag);
                translator.PushUnityEngineVector3(L, location);
                
                // lua_pushnumber widens the float to a Lua number, so the Lua function sees a
                // double.
                LuaDLL.Lua.lua_pushnumber(L, radius);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This is the zero-argument Vector3 form. The function is called with nothing pushed after
        /// it, and its single result is read as a struct.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3()
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The call takes no arguments, and the single result is converted to EntityController with
        /// GetObject and a cast.
        /// </summary>
        public EntityController EntityController()
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The arguments are pushed as a Vector3 and two Lua booleans, and one result is read as
        /// TagEnum through the generic Get. An extra boolean overload follows, which differs only
        /// by a fourth flag and an argument count of 4.
        /// </summary>
        public TagEnum TagEnum(UnityEngine.Vector3 dir , Boolean includeNS, Boolean includeEW)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, dir);
                
                LuaDLL.Lua.lua_pushboolean(L, includeNS);
                
                LuaDLL.Lua.lua_pushboolean(L, includeEW);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                // The declaration and the read share one line. Get assigns the enum through its
                // out parameter before the value is returned.
                TagEnum __gen_ret;translator.Get<TagEnum>(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This matches the three-argument TagEnum overload except for the extra boolean
        /// sixteenDirections, pushed last. lua_pcall therefore receives 4 arguments, and the single
        /// result slot is unchanged.
        /// </summary>
        public TagEnum TagEnum(UnityEngine.Vector3 dir , Boolean includeNS, Boolean includeEW, Boolean sixteenDirections)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, dir);
                
                LuaDLL.Lua.lua_pushboolean(L, includeNS);
                
                LuaDLL.Lua.lua_pushboolean(L, includeEW);
                
                LuaDLL.Lua.lua_pushboolean(L, sixteenDirections);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
            
                TagEnum __gen_ret;translator.Get<TagEnum>(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The target object and a Vector3 are pushed, and the single numeric result is read. The
        /// overloads at 384 and 409 read their float result the same way.
        /// </summary>
        public float SystemSingle(Object target , UnityEngine.Vector3 fromPosition)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, target);
                
                translator.PushUnityEngineVector3(L, fromPosition);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber returns a double, and the cast to float can round it. A nil or
                // non-numeric result gives 0.
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Two objects go through PushAny, then a Lua boolean, giving three arguments and one
        /// numeric result.
        /// </summary>
        public float SystemSingle(Object target , Object source, Boolean air)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, target);
                
                translator.PushAny(L, source);
                
                LuaDLL.Lua.lua_pushboolean(L, air);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A float and two Vector3 values are pushed in that order. The position of each argument
        /// must match the Lua function's parameter order, because nothing checks names.
        /// </summary>
        public float SystemSingle(float targetExtents , UnityEngine.Vector3 targetPos, UnityEngine.Vector3 sourcePos)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                LuaDLL.Lua.lua_pushnumber(L, targetExtents);
                translator.PushUnityEngineVector3(L, targetPos);
                translator.PushUnityEngineVector3(L, sourcePos);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                float __gen_ret = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This returns the same List type as the overload at 244, but pushes a Vector3, then the
        /// float radius, then a TagEnum. The two are told apart only by their parameter types.
        /// </summary>
        public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController(UnityEngine.Vector3 position , float radius, TagEnum type)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, position);
                LuaDLL.Lua.lua_pushnumber(L, radius);
                
                translator.Push(L, type);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A Vector3 and a boolean are pushed, and the single result is read into a Vector3 struct.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Vector3 position , Boolean gatesAsWalls)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, position);
                
                LuaDLL.Lua.lua_pushboolean(L, gatesAsWalls);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// An object and a boolean are pushed, and the single result is read with lua_tostring.
        /// </summary>
        public String SystemString(Object name , Boolean shouldCapitalize)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, name);
                
                LuaDLL.Lua.lua_pushboolean(L, shouldCapitalize);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tostring yields the string form of a string or number result, converting the
                // value as Lua does.
                String __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// Nothing is returned, but two results are expected. The first goes to hash as a string
        /// and the second to seedhash as an integer, both from the slots above the handler.
        /// </summary>
        public void SystemVoid(Object fileData , out String hash, out Int32 seedhash)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, fileData);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                hash = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                // A nil second result, for instance when the Lua function returns a single value,
                // reads as 0 here.
                seedhash = LuaDLL.Lua.xlua_tointeger(L, errFunc + 2);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// A Bounds is pushed through its own push method, then two integers, and one Vector3
        /// result is read.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Bounds bounds , Int32 index, Int32 max)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineBounds(L, bounds);
                LuaDLL.Lua.xlua_pushinteger(L, index);
                LuaDLL.Lua.xlua_pushinteger(L, max);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The KeyValuePair is pushed as a whole through the translator's general Push, followed by
        /// a boolean. The one result is read as an integer, so a nil result gives 0.
        /// </summary>
        public Int32 SystemInt32(System.Collections.Generic.KeyValuePair<TagEnum, FuzzedInt> battleRewards , Boolean shouldCalculateOil)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, battleRewards);
                
                LuaDLL.Lua.lua_pushboolean(L, shouldCalculateOil);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                Int32 __gen_ret = LuaDLL.Lua.xlua_tointeger(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// This takes no arguments, and the single result is converted to a List of TagEnum with
        /// GetObject and a cast.
        /// </summary>
        public System.Collections.Generic.List<TagEnum> SystemCollectionsGenericList_1TagEnum()
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<TagEnum> __gen_ret = (System.Collections.Generic.List<TagEnum>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<TagEnum>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One object is pushed with PushAny, and the result is converted to a List of
        /// Util.ExpansionSide.
        /// </summary>
        public System.Collections.Generic.List<Util.ExpansionSide> SystemCollectionsGenericList_1UtilExpansionSide(Object entityController)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushAny(L, entityController);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<Util.ExpansionSide> __gen_ret = (System.Collections.Generic.List<Util.ExpansionSide>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<Util.ExpansionSide>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A Vector3 is pushed, then an object through PushAny, and one Vector3 result is read.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Vector3 startPos , Object target)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, startPos);
                translator.PushAny(L, target);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One Vector3 goes in and two numeric results come out. The first goes to offsetX and the
        /// second to offsetY, each cast from double to float.
        /// </summary>
        public void SystemVoid(UnityEngine.Vector3 waypoint , out float offsetX, out float offsetY)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineVector3(L, waypoint);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                offsetX = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                offsetY = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 2);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// Only integers are pushed and only numbers read, so the translator is not fetched. Two
        /// results fill offsetX and offsetY in order, and nil reads as 0.
        /// </summary>
        public void SystemVoid(Int32 worldX , Int32 worldY, out float offsetX, out float offsetY)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                LuaDLL.Lua.xlua_pushinteger(L, worldX);
                LuaDLL.Lua.xlua_pushinteger(L, worldY);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 2, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                offsetX = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                offsetY = (float)LuaDLL.Lua.lua_tonumber(L, errFunc + 2);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
            }
        }
        
        /// <summary>
        /// A single Bounds argument is pushed, and one Vector3 result is read.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Bounds bounds)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineBounds(L, bounds);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A Bounds and a boolean are pushed, and one Vector3 result is read. This differs from the
        /// overload at 676 only by the flag and an argument count of 2.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3(UnityEngine.Bounds bounds , Boolean bottomHalfOnly)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.PushUnityEngineBounds(L, bounds);
                
                LuaDLL.Lua.lua_pushboolean(L, bottomHalfOnly);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                UnityEngine.Vector3 __gen_ret;
                translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One TagEnum is pushed, and the result is converted to a List of KeyValuePair of TagEnum
        /// and RecipeConfig, then cast to that type.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, RecipeConfig>> SystemCollectionsGenericList_1SystemCollectionsGenericKeyValuePair_2TagEnumRecipeConfig(TagEnum collectibleName)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, collectibleName);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, RecipeConfig>> __gen_ret = (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, RecipeConfig>>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, RecipeConfig>>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// One TagEnum is pushed, and the single result is converted to SpellConfig with GetObject
        /// and a cast.
        /// </summary>
        public SpellConfig SpellConfig(TagEnum spellName)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, spellName);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                SpellConfig __gen_ret = (SpellConfig)translator.GetObject(L, errFunc + 1, typeof(SpellConfig));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// The double is pushed as a Lua number without the translator, and the single result is
        /// read as a string.
        /// </summary>
        public String SystemString(double seconds)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                LuaDLL.Lua.lua_pushnumber(L, seconds);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                String __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        
        /// <summary>
        /// A TagEnum, an integer and an object are pushed, in that order, and the single result is
        /// read as a string. The lock ends before the stack height is checked again, so each call
        /// leaves the stack where it found it for the next caller.
        /// </summary>
        public String SystemString(TagEnum troop , Int32 level, Object nationOverride)
        {
        
            lock (luaEnv.luaEnvLock)
            {
                var L = luaEnv.L;
                var errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                var translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
            
                translator.Push(L, troop);
                LuaDLL.Lua.xlua_pushinteger(L, level);
                translator.PushAny(L, nationOverride);
                
                var __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                String __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
                return __gen_ret;
            }
        }
        

    }

}
