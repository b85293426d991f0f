/*
 * Calls a single Lua function, held by reference in luaReference, from C# with typed arguments and
 * converts its return values back to C# types. Every method follows the same sequence under
 * luaEnv.luaEnvLock: push the error handler, push the function, push each argument with a
 * converter suited to its C# type, run lua_pcall, raise a C# exception through luaEnv on a Lua
 * error, read any results from the slots just above the handler, and cut the stack back to its
 * starting height. Methods differ only in argument list, result count and result conversion, so
 * overloads sharing a name are told apart by their parameter types. The Lua state and its stack
 * are shared by all of them, which is why each call must leave the stack at the height it had on
 * entry.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Runs the Lua function with six arguments and keeps nothing it returns, because zero
        /// results are requested; self, scrollingGrid and masterGridElement go through PushAny, the
        /// two ints become Lua integers and cellHeight becomes a Lua number.
        /// </summary>
        public void SystemVoid(object self, object scrollingGrid, object masterGridElement, int numberCellsInView, float cellHeight, int totalNumberCells)
        {
            // Holding luaEnvLock for the whole call keeps other threads that take the same lock
            // off the shared Lua stack between the pushes, the call and the final lua_settop;
            // interleaving would misplace every index computed from errFunc.
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                // load_error_func pushes the error handler and returns its stack index, and every
                // later index is measured from it. Example: with 3 values already on the stack,
                // errFunc is 4, the function lands at 5 and the six arguments at 6 to 11.
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                // The target Lua function must sit directly below its arguments, so it is pushed
                // before them and right after the handler.
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, scrollingGrid);
				translator.PushAny(L, masterGridElement);
				LuaDLL.Lua.xlua_pushinteger(L, numberCellsInView);
				// The float is widened to a Lua number (a double), while the ints on either side
				// go through xlua_pushinteger, so Lua sees those as integers.
				LuaDLL.Lua.lua_pushnumber(L, cellHeight);
				LuaDLL.Lua.xlua_pushinteger(L, totalNumberCells);
				
				// The argument count 6 must equal the number of pushes since lua_getref, because
				// pcall finds the function that many slots below the top; a wrong count would call
				// an argument instead. With 0 results requested, any values the Lua function
				// returns are dropped.
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 6, 0, errFunc);
                // A nonzero status means the Lua call raised an error; the handler at errFunc has
                // already run, and its output is on top of the stack.
                if (__gen_error != 0)
                {
                    // The stack height from before the handler was pushed is passed along. Because
                    // this throws, the lua_settop below is skipped on this path, while the lock
                    // statement still releases the lock.
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				// Cutting to errFunc - 1 removes the handler as well, returning the stack to its
				// height on entry; in the example above that height is 3.
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// Calls the Lua function with four object arguments and expects one result, which must
        /// convert to IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self,object pm,object entityArray,object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, pm);
				translator.PushAny(L, entityArray);
				translator.PushAny(L, OnComplete);
				
				// Requesting exactly 1 result makes Lua pad with nil or drop extra values, so the
				// result always lands at errFunc + 1, the slot the function itself occupied.
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// GetObject converts the Lua value toward IEnumerator and the cast then checks it;
				// the value must be read before lua_settop below discards its slot.
				System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Same shape as the previous overload, but the fourth argument is a bool pushed as a Lua
        /// boolean, which is what separates the two overloads for the compiler.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self,object OnComplete,object _pm,bool timeslice)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, OnComplete);
				translator.PushAny(L, _pm);
				LuaDLL.Lua.lua_pushboolean(L, timeslice);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Returns the Lua function's single result as a bool; pos is pushed with the
        /// Vector3-specific pusher, and the GridCode value uses the typed Push overload rather than
        /// PushAny.
        /// </summary>
        public bool SystemBoolean(object self,UnityEngine.Vector3 pos,World.GridCode codeToCheckFor)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, pos);
// codeToCheckFor is a World.GridCode value, so it takes the typed Push overload; its Lua form is
// decided by the translator.
translator.Push(L, codeToCheckFor);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// lua_toboolean follows Lua truthiness: nil and false give false and every other
				// value, including 0, gives true. A function that returns nothing is padded with
				// nil by pcall, so it yields false.
				bool __gen_ret = LuaDLL.Lua.lua_toboolean(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Returns the single result converted to IEnumerable&lt;BlobDesc&gt;; self and tags are
        /// passed as plain objects.
        /// </summary>
        public System.Collections.Generic.IEnumerable<BlobDesc> SystemCollectionsGenericIEnumerable_1BlobDesc(object self,object tags)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, tags);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.Generic.IEnumerable<BlobDesc> __gen_ret = (System.Collections.Generic.IEnumerable<BlobDesc>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.IEnumerable<BlobDesc>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes a Vector3 position between two object arguments; the push order self, troopModel,
        /// position, pm fixes which Lua parameter receives each value.
        /// </summary>
        public EntityController EntityController(object self,object troopModel,UnityEngine.Vector3 position,object pm)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, troopModel);
				translator.PushUnityEngineVector3(L, position);
				translator.PushAny(L, pm);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// The result is converted with GetObject and cast to EntityController before the
				// stack is trimmed.
				EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Takes two results from one Lua call and hands them back through out parameters: the
        /// first return value becomes hash and the second becomes seed.
        /// </summary>
        public void SystemVoid(object self,out string hash,out long seed)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				// One argument and two results: after the call the first return value sits at
				// errFunc + 1 and the second at errFunc + 2. Example: with errFunc 4, hash is read
				// from slot 5 and seed from slot 6.
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 2, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
// Both out parameters are assigned only on the success path; when the call fails, the exception
// above leaves the method, so C# does not require them to be set.
hash = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
// lua_toint64 reads the second result as a 64-bit integer to match the long parameter.
seed = LuaDLL.Lua.lua_toint64(L, errFunc + 2);
				
                // The trim comes after both reads because it discards the result slots.
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// Returns the single result as object; the PlayerBlobType argument uses the typed Push
        /// overload, which distinguishes this overload from the next one, whose type parameter is
        /// an object.
        /// </summary>
        public object SystemObject(object self,object data,Player.PlayerBlobType type)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, data);
translator.Push(L, type);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// GetObject with typeof(object) asks for no narrower type, so no cast follows.
				object __gen_ret = translator.GetObject(L, errFunc + 1, typeof(object));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Identical to the previous overload except that type is pushed with PushAny, so its Lua
        /// form depends on the runtime type of the object passed in.
        /// </summary>
        public object SystemObject(object self,object data,object type)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, data);
				translator.PushAny(L, type);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				object __gen_ret = translator.GetObject(L, errFunc + 1, typeof(object));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Calls the Lua function with no arguments (0 in lua_pcall) and converts its one result to
        /// Main.
        /// </summary>
        public Main Main()
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				Main __gen_ret = (Main)translator.GetObject(L, errFunc + 1, typeof(Main));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Reads a numeric result; the translator is not fetched because neither the pushes nor the
        /// read need it.
        /// </summary>
        public double SystemDouble()
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                LuaDLL.Lua.lua_getref(L, luaReference);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// lua_tonumber returns the value as a double; in the standard Lua C API, a value
				// that is neither a number nor a numeric string reads as 0.
				double __gen_ret = LuaDLL.Lua.lua_tonumber(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Three overloads share this name and return type and differ only in arguments: (self,
        /// gameObjects, tagLookup), (self, gameObjects) and (self, tagLookup), each passing its own
        /// count to lua_pcall.
        /// </summary>
        public System.Collections.Generic.ICollection<EntityController> SystemCollectionsGenericICollection_1EntityController(object self,object gameObjects,TagEnum tagLookup)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, gameObjects);
// tagLookup is a TagEnum and uses the typed Push overload, unlike the object arguments above it.
translator.Push(L, tagLookup);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.Generic.ICollection<EntityController> __gen_ret = (System.Collections.Generic.ICollection<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.ICollection<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Two-argument form without the tag; the count passed to lua_pcall drops to 2 to match.
        /// </summary>
        public System.Collections.Generic.ICollection<EntityController> SystemCollectionsGenericICollection_1EntityController(object self,object gameObjects)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, gameObjects);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.Generic.ICollection<EntityController> __gen_ret = (System.Collections.Generic.ICollection<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.ICollection<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to ServerNXMREST.
        /// </summary>
        public ServerNXMREST ServerNXMREST(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				ServerNXMREST __gen_ret = (ServerNXMREST)translator.GetObject(L, errFunc + 1, typeof(ServerNXMREST));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Two-argument form that takes self and a TagEnum but no game objects.
        /// </summary>
        public System.Collections.Generic.ICollection<EntityController> SystemCollectionsGenericICollection_1EntityController(object self,TagEnum tagLookup)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, tagLookup);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.Generic.ICollection<EntityController> __gen_ret = (System.Collections.Generic.ICollection<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.ICollection<EntityController>));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to World.
        /// </summary>
        public World World(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				World __gen_ret = (World)translator.GetObject(L, errFunc + 1, typeof(World));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// filename goes in as an object and resetForConfig as a Lua boolean; the single result is
        /// converted to IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self,object filename,bool resetForConfig)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, filename);
				LuaDLL.Lua.lua_pushboolean(L, resetForConfig);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// The TagEnum spell is the third argument and uses the typed Push overload; the result is
        /// converted to IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self,object gen,TagEnum spell)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, gen);
translator.Push(L, spell);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Four arguments and no results; the bool sits between fileName and OnComplete, so the Lua
        /// function receives it as its third parameter.
        /// </summary>
        public void SystemVoid(object self,object fileName,bool reassignAllUniqueIds,object OnComplete)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, fileName);
				LuaDLL.Lua.lua_pushboolean(L, reassignAllUniqueIds);
				translator.PushAny(L, OnComplete);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// id is pushed as a Lua integer and newUser as a Lua boolean before data; the one result
        /// is converted to IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self,int id,bool newUser,object data)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				LuaDLL.Lua.xlua_pushinteger(L, id);
				LuaDLL.Lua.lua_pushboolean(L, newUser);
				translator.PushAny(L, data);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes an AssetBundleDownloader.Error value through the typed Push overload and the
        /// exception object through PushAny; nothing is read back.
        /// </summary>
        public void SystemVoid(object self,AssetBundleDownloader.Error error,object exception)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, error);
translator.PushAny(L, exception);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// radius is pushed as a Lua number after the Vector3 location; no results are read.
        /// </summary>
        public void SystemVoid(object self,UnityEngine.Vector3 location,float radius)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushUnityEngineVector3(L, location);
				LuaDLL.Lua.lua_pushnumber(L, radius);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// Nine arguments in a fixed order, mixing two TagEnum values, a Vector3, an object and
        /// four bools. The Lua function's parameters must follow the same order, since Lua matches
        /// arguments by position only.
        /// </summary>
        public void SystemVoid(object self,TagEnum spell,UnityEngine.Vector3 isoPosToUse,object ec,bool ignoreCooldown,bool attacker,TagEnum spellFromGeneral,bool ignoreSpellPoint,bool passive)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, spell);
				translator.PushUnityEngineVector3(L, isoPosToUse);
				translator.PushAny(L, ec);
				LuaDLL.Lua.lua_pushboolean(L, ignoreCooldown);
				LuaDLL.Lua.lua_pushboolean(L, attacker);
translator.Push(L, spellFromGeneral);
				LuaDLL.Lua.lua_pushboolean(L, ignoreSpellPoint);
				LuaDLL.Lua.lua_pushboolean(L, passive);
				
				// The count 9 must match the nine pushes above, so adding or removing an argument
				// means changing both.
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 9, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// Passes self and a Main.GamePlayState value through the typed Push overload; no results
        /// are read.
        /// </summary>
        public void SystemVoid(object self,Main.GamePlayState state)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, state);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// The ServerInitValues argument goes through the typed Push overload, and the result comes
        /// back through translator.Get with an out variable rather than through GetObject plus a
        /// cast.
        /// </summary>
        public ServerInitValues ServerInitValues(object self,ServerInitValues siv,object str)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, siv);
				translator.PushAny(L, str);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 3, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// translator.Get fills __gen_ret from the slot at errFunc + 1, and as elsewhere it
				// runs before lua_settop removes that slot.
				ServerInitValues __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Four object arguments and one result, which is read as a string.
        /// </summary>
        public string SystemString(object self,object URLtoUse,object data,object postData)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, URLtoUse);
				translator.PushAny(L, data);
				translator.PushAny(L, postData);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				// lua_tostring reads the result at errFunc + 1 directly, without going through the
				// translator.
				string __gen_ret = LuaDLL.Lua.lua_tostring(L, errFunc + 1);
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Seven arguments and no results; isRevenge becomes a Lua boolean and loss_rating_delta a
        /// Lua integer, while the rest go through PushAny.
        /// </summary>
        public void SystemVoid(object self,object playerId,object rating_deltas,object psm,bool isRevenge,int loss_rating_delta,object timestamp)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, playerId);
				translator.PushAny(L, rating_deltas);
				translator.PushAny(L, psm);
				LuaDLL.Lua.lua_pushboolean(L, isRevenge);
				LuaDLL.Lua.xlua_pushinteger(L, loss_rating_delta);
				translator.PushAny(L, timestamp);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 7, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// The only method here with no self argument: the Bounds value is the sole argument,
        /// pushed by the Bounds-specific pusher, so lua_pcall is told 1.
        /// </summary>
        public void SystemVoid(UnityEngine.Bounds bounds)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushUnityEngineBounds(L, bounds);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to GameInputArbitrator.
        /// </summary>
        public GameInputArbitrator GameInputArbitrator(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				GameInputArbitrator __gen_ret = (GameInputArbitrator)translator.GetObject(L, errFunc + 1, typeof(GameInputArbitrator));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to UITexture.
        /// </summary>
        public UITexture UITexture(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				UITexture __gen_ret = (UITexture)translator.GetObject(L, errFunc + 1, typeof(UITexture));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to TweenAlpha.
        /// </summary>
        public TweenAlpha TweenAlpha(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				TweenAlpha __gen_ret = (TweenAlpha)translator.GetObject(L, errFunc + 1, typeof(TweenAlpha));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to DeployTroopsWinController.
        /// </summary>
        public DeployTroopsWinController DeployTroopsWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				DeployTroopsWinController __gen_ret = (DeployTroopsWinController)translator.GetObject(L, errFunc + 1, typeof(DeployTroopsWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Zero arguments and one result, converted to WinMgr.
        /// </summary>
        public WinMgr WinMgr()
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				WinMgr __gen_ret = (WinMgr)translator.GetObject(L, errFunc + 1, typeof(WinMgr));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// name is an object, and uiroot and cache follow as two Lua booleans in that order; the
        /// result is converted to GameObject.
        /// </summary>
        public UnityEngine.GameObject UnityEngineGameObject(object self,object name,bool uiroot,bool cache)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				translator.PushAny(L, name);
				LuaDLL.Lua.lua_pushboolean(L, uiroot);
				LuaDLL.Lua.lua_pushboolean(L, cache);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.GameObject));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Passes only self and converts the one result to SelectedTroopWinController.
        /// </summary>
        public SelectedTroopWinController SelectedTroopWinController(object self)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 1, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				SelectedTroopWinController __gen_ret = (SelectedTroopWinController)translator.GetObject(L, errFunc + 1, typeof(SelectedTroopWinController));
                LuaDLL.Lua.lua_settop(L, errFunc - 1);
				return __gen_ret;
			}
        }
        /// <summary>
        /// Two TagEnum keys use the typed Push overload and costAmount becomes a Lua integer; no
        /// results are read.
        /// </summary>
        public void SystemVoid(object self,TagEnum troopKey,TagEnum resourceKey,int costAmount)
        {
            lock (luaEnv.luaEnvLock)
            {
				System.IntPtr L = luaEnv.L;
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                ObjectTranslator translator = luaEnv.translator;
                LuaDLL.Lua.lua_getref(L, luaReference);
				translator.PushAny(L, self);
translator.Push(L, troopKey);
translator.Push(L, resourceKey);
				LuaDLL.Lua.xlua_pushinteger(L, costAmount);
				
				int __gen_error = LuaDLL.Lua.lua_pcall(L, 4, 0, errFunc);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				}
				
				// As in every method here, the final trim returns the stack to its entry height,
				// so repeated calls leave nothing behind on the shared stack.
				LuaDLL.Lua.lua_settop(L, errFunc - 1);
			}
        }
	}
}
