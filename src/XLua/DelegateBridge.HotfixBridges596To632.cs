/*
 * Each public method here lets C# call one Lua function, held by luaReference, turning C#
 * arguments into Lua values and Lua results back into C# values. Every call follows the same
 * sequence while holding luaEnv.luaEnvLock. It pushes the error handler, then the function, then
 * the arguments in parameter order, and runs lua_pcall. It then converts the results, read at
 * fixed offsets above the handler, and truncates the stack to the height it had before the handler
 * was pushed. A Lua error becomes a C# exception through ThrowExceptionFromError. Methods differ
 * only in argument count, how each argument is pushed, and how results are read back.
 */
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        
        /// <summary>
        /// Passes five values to the Lua function and expects nothing back; the DateTime and bool
        /// take different push routes from the three object-typed arguments.
        /// </summary>
        public void SystemVoid (object self, object notificationId, object message, System.DateTime time, bool isAdd)
        {
            try
            {
                // The lock serializes use of the single shared Lua state and is held across push,
                // call and cleanup, so no other thread can slip values onto the stack between
                // these steps.
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
// load_error_func pushes the handler and returns its stack index, and every later offset is
// relative to it. Example: with 3 values already on the stack, errFunc is 4 and the function lands
// at 5.
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
// The function must be pushed before its arguments, because lua_pcall finds the function just
// below the nargs values on top of the stack.
LuaAPI.lua_getref(L, luaReference);
// The parameter is typed object, so PushAny picks the Lua representation from the runtime type of
// whatever is passed.
translator.PushAny(L, self);
translator.PushAny(L, notificationId);
translator.PushAny(L, message);
// The cast boxes the DateTime so it goes through the general Push(object) conversion.
translator.Push(L, (object)time);
// A bool becomes a native Lua boolean directly, without the translator.
LuaAPI.lua_pushboolean(L, isAdd);

// 5 arguments, 0 results; errFunc is the message handler Lua runs on an error before the stack
// unwinds, so the error value it produces reaches the C# side.
int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
// A non-zero status means the Lua function raised an error, and nothing usable is left in the
// result slots.
if(__gen_error != 0)
{
// errFunc - 1 is the height from before the handler was pushed, the same level the success path
// restores below.
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// Removes the handler, returning the stack to its starting height; without this each call would
// leave one extra slot behind.
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                // Rethrows the same exception object with its stack trace intact; the lock is
                // released as the exception leaves the lock block.
                throw;
            }
        }
        
        /// <summary>
        /// The two Lua results fill the two out parameters. C# requires both to be assigned before
        /// a normal return, and on the error path they stay unassigned because the method throws.
        /// </summary>
        public void SystemVoid (object self, object data, object sourceUrl, out byte[] dataToSend, out string urlToSend)
        {
            try {
                lock (luaEnv.luaEnvLock)
                {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushAny(L, data);
translator.PushAny(L, sourceUrl);

// Asks for exactly 2 results; Lua pads missing ones with nil and drops extras, so both slots read
// below always exist.
int __gen_error = LuaAPI.lua_pcall(L, 3, 2, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// After the call, the function's slot at errFunc + 1 holds the first result and errFunc + 2 the
// second. Example: with errFunc 4, they are at 5 and 6.
dataToSend = (byte[])LuaAPI.lua_tobytes(L, errFunc + 1);
// lua_tostring turns a number result into its string form.
urlToSend = LuaAPI.lua_tostring(L, errFunc + 2);
// Both results have already been copied out, so discarding the handler and both result slots here
// loses nothing.
LuaAPI.lua_settop(L, errFunc - 1);
}
            }
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// initValues has a concrete declared type, so it goes through translator.Push after a cast
        /// to object, while the object-typed arguments use PushAny.
        /// </summary>
        public void SystemVoid (object self, ServerInitValues initValues, object OnTimeout)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.Push(L, (object)initValues);
translator.PushAny(L, OnTimeout);

// Three arguments and no results, so only the handler remains above the starting height after a
// successful call.
int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Sends only the queue type, with no self argument, and returns the single object Lua
        /// produces.
        /// </summary>
        public ServerTransportRequestQueue ServerTransportRequestQueue (ServerTransportQueueType queueType)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
// The cast boxes the enum value for Push(object).
translator.Push(L, (object)queueType);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// GetObject converts the value in the first result slot toward the requested type; the cast throws
// InvalidCastException if what comes back is of another type.
ServerTransportRequestQueue __gen_ret = (ServerTransportRequestQueue)translator.GetObject(L, errFunc + 1, typeof(ServerTransportRequestQueue));
// The result is read before this truncation, because settop discards the slot it lived in.
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// serverReturnString is typed object and pushed with PushAny, so a string or any other
        /// value reaches Lua as it is.
        /// </summary>
        public ServerReturnData ServerReturnData (object serverReturnString)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, serverReturnString);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// Get with an out variable of the exact target type converts the result slot without the
// GetObject-plus-cast route used for other return types.
translator.Get(L, errFunc + 1, out ServerReturnData __gen_ret);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Mixes one object-typed argument with two ints.
        /// </summary>
        public TimeoutRequestModel TimeoutRequestModel (object url, int elapsedTime, int numOpenRequests)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, url);
// The ints go through the integer push path rather than lua_pushnumber, which this class uses for
// float values.
LuaAPI.xlua_pushinteger(L, elapsedTime);
LuaAPI.xlua_pushinteger(L, numOpenRequests);

int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
TimeoutRequestModel __gen_ret = (TimeoutRequestModel)translator.GetObject(L, errFunc + 1, typeof(TimeoutRequestModel));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Four arguments: self, url and data through PushAny and the enum in between through
        /// Push(object). Lua receives them in exactly this order.
        /// </summary>
        public BestHTTP.HTTPRequest BestHTTPHTTPRequest (object self, object url, BestHTTP.HTTPMethods httpMethod, object data)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushAny(L, url);
translator.Push(L, (object)httpMethod);
translator.PushAny(L, data);

// 4 arguments and 1 result; the returned request object ends up at errFunc + 1.
int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
BestHTTP.HTTPRequest __gen_ret = (BestHTTP.HTTPRequest)translator.GetObject(L, errFunc + 1, typeof(BestHTTP.HTTPRequest));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Takes the same arguments as the void overload above, but asks Lua for one result.
        /// </summary>
        public bool SystemBoolean (object self, ServerInitValues initValues, object OnTimeout)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.Push(L, (object)initValues);
translator.PushAny(L, OnTimeout);

int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// lua_toboolean follows Lua truthiness: only nil and false give false, so a result of 0 or an
// empty string gives true. A function that returns nothing also reads as false, because the
// missing result is padded with nil.
bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Five arguments and no results; the two bools follow the callbacks object.
        /// </summary>
        public void SystemVoid (object self, object data, ServerCallbacks callbacks, bool s3, bool absolutePath)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushAny(L, data);
translator.Push(L, (object)callbacks);
// s3 is pushed before absolutePath; swapping these lines would swap the meaning of the two Lua
// parameters, since both are plain booleans.
LuaAPI.lua_pushboolean(L, s3);
LuaAPI.lua_pushboolean(L, absolutePath);

int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Four arguments and no results; confirmationCallback goes through Push(object) by its
        /// declared type.
        /// </summary>
        public void SystemVoid (object self, object data, ServerCallbacks confirmationCallback, bool multiform)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushAny(L, data);
translator.Push(L, (object)confirmationCallback);
LuaAPI.lua_pushboolean(L, multiform);

// 4 here must match the four pushes above; a mismatch would make lua_pcall take the wrong value as
// the function.
int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
            }
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        
        /// <summary>
        /// No translator is fetched because only a plain number crosses between C# and Lua.
        /// </summary>
        public float SystemSingle ()
        {
            try {
                lock (luaEnv.luaEnvLock)
                {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
LuaAPI.lua_getref(L, luaReference);

// Zero arguments: the function sits alone above the handler when called.
int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// lua_tonumber returns a double, narrowed to float; a result that is neither a number nor a
// numeric string reads as 0.
float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
            }
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Passes one float and expects nothing back, again without the translator.
        /// </summary>
        public void SystemVoid (float value)
        {
            try {
                lock (luaEnv.luaEnvLock)
                {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
LuaAPI.lua_getref(L, luaReference);
// The float is widened to a double Lua number.
LuaAPI.lua_pushnumber(L, value);

int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
            }
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        
        /// <summary>
        /// Zero arguments and one result, converted to a Vector2 through Get.
        /// </summary>
        public UnityEngine.Vector2 UnityEngineVector2 ()
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);

int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// Get fills the Vector2 from the first result slot by its exact type.
translator.Get(L, errFunc + 1, out UnityEngine.Vector2 __gen_ret);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// The Touch struct is boxed by the cast and converted through Push(object).
        /// </summary>
        public void SystemVoid (object self, UnityEngine.Touch touch)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
// Order matters: self is the first Lua argument and touch the second.
translator.Push(L, (object)touch);

int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// The Vector3 argument uses the translator's dedicated Vector3 push, which takes the
        /// struct by its own type instead of boxing it through Push(object).
        /// </summary>
        public void SystemVoid (object self, UnityEngine.Vector3 newPosition, bool nudge, bool useOriginalPosition)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector3(L, newPosition);
LuaAPI.lua_pushboolean(L, nudge);
LuaAPI.lua_pushboolean(L, useOriginalPosition);

// 4 arguments, 0 results: self, newPosition, nudge, useOriginalPosition.
int __gen_error = LuaAPI.lua_pcall(L, 4, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Two arguments, self and a Vector2, and no results.
        /// </summary>
        public void SystemVoid (object self, UnityEngine.Vector2 vector)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
// The dedicated Vector2 push takes the struct by its own type, so no boxing happens at this call.
translator.PushUnityEngineVector2(L, vector);

int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Sends self and returns the single result converted to CameraHelper.
        /// </summary>
        public CameraHelper CameraHelper (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// The result is converted and cast before the stack is cut back, since the cut would discard it.
CameraHelper __gen_ret = (CameraHelper)translator.GetObject(L, errFunc + 1, typeof(CameraHelper));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Converts a Vector2 argument into a Vector3 result; each direction uses the translator's
        /// type-specific method.
        /// </summary>
        public UnityEngine.Vector3 UnityEngineVector3 (object self, UnityEngine.Vector2 vector2)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector2(L, vector2);

int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// Get reads the Vector3 at errFunc + 1, where the function itself sat before the call.
translator.Get(L, errFunc + 1, out UnityEngine.Vector3 __gen_ret);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Same shape as the CameraHelper variant, with the result converted to WWCameraHelper
        /// instead.
        /// </summary>
        public WWCameraHelper WWCameraHelper (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
WWCameraHelper __gen_ret = (WWCameraHelper)translator.GetObject(L, errFunc + 1, typeof(WWCameraHelper));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// The result is read with Lua truthiness, so any value other than nil or false counts as
        /// true.
        /// </summary>
        public bool SystemBoolean (object self, UnityEngine.Vector2 position)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector2(L, position);

// 2 arguments, 1 result; the bool is taken from errFunc + 1.
int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// self and tm go through PushAny, while position uses the Vector3-specific push.
        /// </summary>
        public void SystemVoid (object self, object tm, UnityEngine.Vector3 position)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushAny(L, tm);
translator.PushUnityEngineVector3(L, position);

// No results are requested, so the cleanup below only has to remove the handler.
int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Returns the Camera object Lua hands back; the cast throws InvalidCastException if it is
        /// another type.
        /// </summary>
        public UnityEngine.Camera UnityEngineCamera (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
UnityEngine.Camera __gen_ret = (UnityEngine.Camera)translator.GetObject(L, errFunc + 1, typeof(UnityEngine.Camera));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        
        /// <summary>
        /// Zero arguments and one result, converted to GestureObserver.
        /// </summary>
        public GestureObserver GestureObserver ()
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);

int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// The sole result sits at errFunc + 1 because the function slot is replaced by the result.
GestureObserver __gen_ret = (GestureObserver)translator.GetObject(L, errFunc + 1, typeof(GestureObserver));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// The RaycastHit struct is boxed by the cast and pushed through Push(object).
        /// </summary>
        public bool SystemBoolean (UnityEngine.RaycastHit hit)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.Push(L, (object)hit);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// The boolean follows Lua truthiness, so any value other than nil or false counts as true.
bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// hits is typed object and goes through PushAny; the result is requested as a RaycastHit
        /// array.
        /// </summary>
        public UnityEngine.RaycastHit[] UnityEngineRaycastHit_1_ (object hits)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, hits);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// GetObject is asked for the array type, and the cast throws InvalidCastException if the converted
// value is not that array type.
UnityEngine.RaycastHit[] __gen_ret = (UnityEngine.RaycastHit[])translator.GetObject(L, errFunc + 1, typeof(UnityEngine.RaycastHit[]));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Six arguments in and four Lua results out: the first result becomes the return value and
        /// the other three become the out parameters, in order. The outs are assigned only on the
        /// success path.
        /// </summary>
        public bool SystemBoolean (object self, UnityEngine.Vector2 queryPos, object ec, float pad, float cornerRadius, UnityEngine.Vector2 baseScreenUpOffset, out bool isMoving, out bool isTiny, out float penetrationDist)
        {
            try {
                lock (luaEnv.luaEnvLock)
                {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector2(L, queryPos);
translator.PushAny(L, ec);
// pad and cornerRadius are widened from float to double Lua numbers.
LuaAPI.lua_pushnumber(L, pad);
LuaAPI.lua_pushnumber(L, cornerRadius);
// baseScreenUpOffset is the last argument, matching the final Lua parameter.
translator.PushUnityEngineVector2(L, baseScreenUpOffset);

// 6 must match the pushes above, and 4 reserves slots for every result; missing results are padded
// with nil, which read as false or 0 below.
int __gen_error = LuaAPI.lua_pcall(L, 6, 4, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// Results sit at errFunc + 1 through errFunc + 4 in return order. Example: with errFunc 10, the
// return value is at 11, isMoving 12, isTiny 13, penetrationDist 14. These reads do not pop the
// stack, so reading the outs first is harmless.
isMoving = LuaAPI.lua_toboolean(L, errFunc + 2);
isTiny = LuaAPI.lua_toboolean(L, errFunc + 3);
// lua_tonumber gives a double, narrowed to float, and 0 for a non-numeric result.
penetrationDist = (float)LuaAPI.lua_tonumber(L, errFunc + 4);
bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
// All four values have been copied into locals, so truncating to the starting height discards
// nothing still needed.
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
            }
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Three arguments with a Vector2 position; it differs from the later overload only by
        /// taking a Vector2 instead of a Vector3.
        /// </summary>
        public EntityController EntityController (object self, UnityEngine.Vector2 screenPos, object currentSelection)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector2(L, screenPos);
translator.PushAny(L, currentSelection);

int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// The result is cast to EntityController after GetObject converts the value to that type.
EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Sends self and a Vector2 and expects Lua to hand back a list of EntityController.
        /// </summary>
        public System.Collections.Generic.List<EntityController> SystemCollectionsGenericList_1EntityController (object self, UnityEngine.Vector2 screenPos)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector2(L, screenPos);

int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// The cast throws InvalidCastException if GetObject does not produce that exact generic list type.
System.Collections.Generic.List<EntityController> __gen_ret = (System.Collections.Generic.List<EntityController>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<EntityController>));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Same argument order as the Vector2 overload, but screenPos is pushed with the
        /// Vector3-specific method.
        /// </summary>
        public EntityController EntityController (object self, UnityEngine.Vector3 screenPos, object currentSelection)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.PushUnityEngineVector3(L, screenPos);
translator.PushAny(L, currentSelection);

int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
EntityController __gen_ret = (EntityController)translator.GetObject(L, errFunc + 1, typeof(EntityController));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// One argument and one result, converted to a dictionary keyed by MouseButton.
        /// </summary>
        public System.Collections.Generic.Dictionary<MouseButton, MouseClick> SystemCollectionsGenericDictionary_2MouseButtonMouseClick (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// GetObject is given the closed generic dictionary type, and the cast then checks the converted
// value against it.
System.Collections.Generic.Dictionary<MouseButton, MouseClick> __gen_ret = (System.Collections.Generic.Dictionary<MouseButton, MouseClick>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<MouseButton, MouseClick>));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Unlike the zero-argument Vector2 overload earlier, this one passes self to Lua.
        /// </summary>
        public UnityEngine.Vector2 UnityEngineVector2 (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
translator.Get(L, errFunc + 1, out UnityEngine.Vector2 __gen_ret);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Returns a MouseButton read through Get, by the value's exact type rather than through
        /// GetObject and a cast.
        /// </summary>
        public MouseButton MouseButton (object self)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
translator.Get(L, errFunc + 1, out MouseButton __gen_ret);
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// The MouseButton value is boxed by the cast and pushed after self.
        /// </summary>
        public void SystemVoid (object self, MouseButton value)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.Push(L, (object)value);

int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Three arguments in the order self, button, position, with no results.
        /// </summary>
        public void SystemVoid (object self, MouseButton button, UnityEngine.Vector2 position)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, self);
translator.Push(L, (object)button);
translator.PushUnityEngineVector2(L, position);

// 3 must equal the number of values pushed after the function.
int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
LuaAPI.lua_settop(L, errFunc - 1);
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// node is pushed by its declared type through Push(object), and the result is converted to
        /// UIAssetConfig.
        /// </summary>
        public UIAssetConfig UIAssetConfig (BXmlNode node)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.Push(L, (object)node);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
UIAssetConfig __gen_ret = (UIAssetConfig)translator.GetObject(L, errFunc + 1, typeof(UIAssetConfig));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Passes the node iterator and converts the result to a dictionary keyed by string.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, UIAssetConfig> SystemCollectionsGenericDictionary_2SystemStringUIAssetConfig (BXmlNodeIterator nodes)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.Push(L, (object)nodes);

int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
System.Collections.Generic.Dictionary<string, UIAssetConfig> __gen_ret = (System.Collections.Generic.Dictionary<string, UIAssetConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, UIAssetConfig>));
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
        
        /// <summary>
        /// assetName is typed object and goes through PushAny; the nested type value goes through
        /// Push(object).
        /// </summary>
        public string SystemString (object assetName, UIAssetConfig.AssetType type)
        {
            try
            {
                lock (luaEnv.luaEnvLock)
            {
var L = luaEnv.L;
var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
var translator = luaEnv.translator;
LuaAPI.lua_getref(L, luaReference);
translator.PushAny(L, assetName);
translator.Push(L, (object)type);

int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
if(__gen_error != 0)
{
luaEnv.ThrowExceptionFromError(errFunc - 1);
}
// A number result is turned into its string form by lua_tostring.
string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
// The string has already been copied into a C# value, so removing its stack slot here is harmless.
LuaAPI.lua_settop(L, errFunc - 1);
return __gen_ret;
}
}
            catch (System.Exception __gen_e)
            {
                throw;
            }
        }
    }
}
