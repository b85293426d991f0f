/*
 * Lets C# code call one Lua function, the one held by luaReference, through typed methods, one for
 * each signature a caller needs. Every method runs the same steps under luaEnv.luaEnvLock: push
 * the error handler, push the referenced function, push the arguments, run lua_pcall, turn the Lua
 * results into C# values, then reset the stack top. The stack index returned by load_error_func
 * anchors every later step. Results are read starting one slot above it, and the stack is cut back
 * to one slot below it. Methods differ only in how arguments are pushed and how results are read,
 * so a new signature should copy those steps unchanged.
 */
using System;
using System.Collections.Generic;
using XLua;
using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;
namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
        /// <summary>
        /// Passes a BXmlNode to the Lua function and turns its single return value into a
        /// DeltaConfig. Every method below repeats this body, so its steps are explained here in
        /// detail.
        /// </summary>
        public DeltaConfig DeltaConfig(BXmlNode config)
        {
		// The Lua state is shared through luaEnv. The lock keeps another thread from pushing or
		// popping between the handler push and the final lua_settop, which would shift every index
		// computed from errFunc.
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            // load_error_func pushes the handler and returns its stack index. Since the handler is
            // the newest slot, the stack top before this call was errFunc - 1. For example, with
            // an empty stack errFunc is 1, the function lands at 2 and the argument at 3.
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            // The function is pushed after the handler, so lua_pcall finds it directly below its
            // arguments, at errFunc + 1.
            LuaAPI.lua_getref(L, luaReference);
            // Push uses the parameter's static type. The object parameters further down use
            // PushAny instead, which picks a conversion from the runtime type.
            translator.Push(L, config);
            
            // One argument in, one result expected. lua_pcall replaces the function and its
            // argument with the result, so after success the result sits at errFunc + 1. Passing
            // errFunc tells Lua which slot holds the handler to run on error.
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            // A nonzero code means the call failed. ThrowExceptionFromError is given errFunc - 1,
            // the stack level from before this method pushed anything.
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // GetObject reads the slot at errFunc + 1 and converts it toward DeltaConfig. The
                // cast is needed because GetObject returns object.
                DeltaConfig __gen_ret = (DeltaConfig)translator.GetObject(L, errFunc + 1, typeof(DeltaConfig));
                // Setting the top to errFunc - 1 pops the result and the handler together, leaving
                // the stack as it was on entry; without it two slots would remain after every
                // call. In the example above, settop(0) empties the stack again.
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Same steps as DeltaConfig, but hands Lua a BXmlNodeIterator and asks GetObject for a
        /// List&lt;DeltaConfig&gt;, so the Lua result has to be convertible to that list type.
        /// </summary>
        public System.Collections.Generic.List<DeltaConfig> SystemCollectionsGenericList_1DeltaConfig(BXmlNodeIterator nodes)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, nodes);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.List<DeltaConfig> __gen_ret = (System.Collections.Generic.List<DeltaConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.List<DeltaConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Overloads are chosen by argument type. Here the object id goes through PushAny, so its
        /// Lua form depends on its runtime type: a string id becomes a Lua string and a number
        /// becomes a Lua number.
        /// </summary>
        public ImageConfig ImageConfig(System.Object imageId)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, imageId);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                ImageConfig __gen_ret = (ImageConfig)translator.GetObject(L, errFunc + 1, typeof(ImageConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Same call as the object overload above, but the BXmlNode is pushed by its static type.
        /// Both overloads read the result as ImageConfig from errFunc + 1.
        /// </summary>
        public ImageConfig ImageConfig(BXmlNode node)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, node);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                ImageConfig __gen_ret = (ImageConfig)translator.GetObject(L, errFunc + 1, typeof(ImageConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Turns the Lua result into a Dictionary&lt;string, ImageConfig&gt;. The target type,
        /// including its key type, comes from the typeof argument given to GetObject.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ImageConfig> SystemCollectionsGenericDictionary_2SystemStringImageConfig(BXmlNodeIterator nodes)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, nodes);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<string, ImageConfig> __gen_ret = (System.Collections.Generic.Dictionary<string, ImageConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, ImageConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Four arguments go on the stack in parameter order, so the Lua function receives self,
        /// desc, npd and troop as its first to fourth parameters.
        /// </summary>
        public string SystemString(object self, object desc, object npd, TagEnum troop)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, desc);
            translator.PushAny(L, npd);
            // The TagEnum goes through Push rather than PushAny, so the translator handles it by
            // its declared enum type.
            translator.Push(L, troop);
            
            // With four arguments the function still sits at errFunc + 1, and nargs 4 tells
            // lua_pcall to take the four slots above it.
            int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tostring converts the single result at errFunc + 1 into a C# string before
                // the stack is reset, since that slot is gone afterwards.
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// As with the ImageConfig pair, this object overload and the BXmlNode overload below
        /// differ only in how the argument is pushed.
        /// </summary>
        public TechConfig TechConfig(System.Object name)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, name);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                TechConfig __gen_ret = (TechConfig)translator.GetObject(L, errFunc + 1, typeof(TechConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// BXmlNode form of the TechConfig call; the result is read from the same slot and
        /// converted the same way.
        /// </summary>
        public TechConfig TechConfig(BXmlNode node)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, node);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                TechConfig __gen_ret = (TechConfig)translator.GetObject(L, errFunc + 1, typeof(TechConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Returns a KeyValuePair&lt;TagEnum, int&gt; built from the one Lua result.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<TagEnum,int> SystemCollectionsGenericKeyValuePair_2TagEnumSystemInt32(object self)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Struct results are read through translator.Get with an out variable instead of
                // GetObject, so no cast from object is needed.
                System.Collections.Generic.KeyValuePair<TagEnum,int> __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// One-argument string overload. It shares its name with the two- and four-argument
        /// versions, and C# picks among them by argument count and types.
        /// </summary>
        public string SystemString(object self)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Builds a Dictionary&lt;string, TechConfig&gt; from the Lua result; the stack steps match
        /// the other iterator methods.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, TechConfig> SystemCollectionsGenericDictionary_2SystemStringTechConfig(BXmlNodeIterator nodes)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, nodes);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<string, TechConfig> __gen_ret = (System.Collections.Generic.Dictionary<string, TechConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, TechConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Returns the single Lua result as a double.
        /// </summary>
        public double SystemDouble(object self)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_tonumber reads the slot as a Lua number. Under the standard Lua C API, a
                // value that cannot be taken as a number gives 0.
                double __gen_ret = LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Object-id overload. It and the BXmlNode overload below both end in a UIImageConfig read
        /// from errFunc + 1.
        /// </summary>
        public UIImageConfig UIImageConfig(System.Object id)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, id);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                UIImageConfig __gen_ret = (UIImageConfig)translator.GetObject(L, errFunc + 1, typeof(UIImageConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// BXmlNode form of the UIImageConfig call, pushed by static type.
        /// </summary>
        public UIImageConfig UIImageConfig(BXmlNode node)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, node);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                UIImageConfig __gen_ret = (UIImageConfig)translator.GetObject(L, errFunc + 1, typeof(UIImageConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Builds a Dictionary&lt;string, UIImageConfig&gt; from the Lua result of the iterator
        /// call; the stack shape matches the other iterator methods.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, UIImageConfig> SystemCollectionsGenericDictionary_2SystemStringUIImageConfig(BXmlNodeIterator xmlNodeList)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, xmlNodeList);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<string, UIImageConfig> __gen_ret = (System.Collections.Generic.Dictionary<string, UIImageConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<string, UIImageConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// The TagEnum id is pushed with Push. The BXmlNode overload that follows reads its result
        /// the same way.
        /// </summary>
        public EntityConfig EntityConfig(TagEnum id)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, id);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityConfig __gen_ret = (EntityConfig)translator.GetObject(L, errFunc + 1, typeof(EntityConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// BXmlNode form of the EntityConfig call.
        /// </summary>
        public EntityConfig EntityConfig(BXmlNode node)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, node);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                EntityConfig __gen_ret = (EntityConfig)translator.GetObject(L, errFunc + 1, typeof(EntityConfig));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// An enum result is read through translator.Get with an out variable, as in the
        /// KeyValuePair method.
        /// </summary>
        public TagEnum TagEnum(object self)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Get fills the variable from errFunc + 1 before lua_settop discards that slot.
                TagEnum __gen_ret;translator.Get(L, errFunc + 1, out __gen_ret);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Two arguments, self and ec, both pushed by runtime type. The call expects one result,
        /// read as a string.
        /// </summary>
        public string SystemString(object self, object ec)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, ec);
            
            int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// The result is converted to a Dictionary&lt;TagEnum, EntityConfig&gt;, with the enum key
        /// type supplied through typeof.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum,EntityConfig> SystemCollectionsGenericDictionary_2TagEnumEntityConfig(BXmlNodeIterator configs)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, configs);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum,EntityConfig> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum,EntityConfig>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum,EntityConfig>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Mixes a runtime-typed self with an int count and returns a Dictionary&lt;TagEnum,
        /// int&gt;.
        /// </summary>
        public System.Collections.Generic.Dictionary<TagEnum,int> SystemCollectionsGenericDictionary_2TagEnumSystemInt32(object self, int gemsCount)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            // xlua_pushinteger pushes the int directly as a Lua integer, without going through the
            // translator.
            LuaAPI.xlua_pushinteger(L, gemsCount);
            
            int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                System.Collections.Generic.Dictionary<TagEnum,int> __gen_ret = (System.Collections.Generic.Dictionary<TagEnum,int>)translator.GetObject(L, errFunc + 1, typeof(System.Collections.Generic.Dictionary<TagEnum,int>));
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Three object arguments, one integer result.
        /// </summary>
        public int SystemInt32(object self, object channel, object productID)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, channel);
            translator.PushAny(L, productID);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // xlua_tointeger converts the result slot to a C# int.
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Void methods pass 0 as the result count, so after success nothing from the call remains
        /// above the handler.
        /// </summary>
        public void SystemVoid(object c, BXmlNode helperNode)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, c);
            translator.Push(L, helperNode);
            
            // With nresults 0, Lua discards whatever the function returns.
            int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            // Even with no result, the handler at errFunc is still on the stack, so the reset to
            // errFunc - 1 is still required. For example, with errFunc 4 the top goes back to 3.
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// The ref parameter works through a return value. gog is pushed as the second argument,
        /// and the function's single return value replaces the caller's gog, so the Lua side is
        /// expected to return the group.
        /// </summary>
        public void SystemVoid(object self, ref GameObjectGroup gog)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, gog);
            
            // The method is void, yet one result is requested here because that result carries the
            // new gog.
            int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The write-back happens before settop, while the result still occupies errFunc +
                // 1.
                gog = (GameObjectGroup)translator.GetObject(L, errFunc + 1, typeof(GameObjectGroup));
                LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// A single TagEnum argument and no result, so only the handler needs popping afterwards.
        /// </summary>
        public void SystemVoid(TagEnum type)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, type);
            
            int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// After self, uses goes in as a Lua integer and duration as a Lua number, in that order.
        /// </summary>
        public void SystemVoid(object self, int uses, double duration)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            LuaAPI.xlua_pushinteger(L, uses);
            LuaAPI.lua_pushnumber(L, duration);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// self is pushed by runtime type, key through the enum Push, and amount as a Lua integer.
        /// </summary>
        public void SystemVoid(object self, TagEnum key, int amount)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, key);
            LuaAPI.xlua_pushinteger(L, amount);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// Two arguments and no result: the TagEnum-only form with self added in front.
        /// </summary>
        public void SystemVoid(object self, TagEnum type)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, type);
            
            int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// autoMove goes through lua_pushboolean, so Lua receives a real boolean, not a number.
        /// </summary>
        public void SystemVoid(object self, object troop, bool autoMove)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, troop);
            LuaAPI.lua_pushboolean(L, autoMove);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// Returns a float computed by Lua from self, delta and playerDoingDamage.
        /// </summary>
        public float SystemSingle(object self, float delta, object playerDoingDamage)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            // lua_pushnumber receives the float widened to a double.
            LuaAPI.lua_pushnumber(L, delta);
            translator.PushAny(L, playerDoingDamage);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // Lua numbers come back as double. The cast narrows to float, so extra precision
                // is dropped and a value beyond float range becomes infinity.
                float __gen_ret = (float)LuaAPI.lua_tonumber(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Four arguments: two runtime-typed objects, then endX and endY as Lua integers. One int
        /// result.
        /// </summary>
        public int SystemInt32(object self, object node, int endX, int endY)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, node);
            LuaAPI.xlua_pushinteger(L, endX);
            LuaAPI.xlua_pushinteger(L, endY);
            
            int __gen_error = LuaAPI.lua_pcall(L, 4, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Returns the Lua result as a bool.
        /// </summary>
        public bool SystemBoolean(object self, TagEnum type)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, type);
            
            int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // lua_toboolean follows Lua truthiness: only nil and false give false, so a
                // returned 0 still gives true.
                bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                LuaAPI.lua_settop(L, errFunc - 1);
                return __gen_ret;
		}
        }
        
        /// <summary>
        /// Two enum values follow self, each pushed through Push, action first and then rotation.
        /// </summary>
        public void SystemVoid(object self, TagEnum action, TagEnum rotation)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, action);
            translator.Push(L, rotation);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// self and a bool, no result.
        /// </summary>
        public void SystemVoid(object self, bool showMessages)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            LuaAPI.lua_pushboolean(L, showMessages);
            
            int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// Five arguments are pushed in parameter order: self, two Lua integers, then two booleans.
        /// </summary>
        public void SystemVoid(object self, int fromIndex, int toIndex, bool fromIsWorldWar, bool toIsWorldWar)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            LuaAPI.xlua_pushinteger(L, fromIndex);
            LuaAPI.xlua_pushinteger(L, toIndex);
            LuaAPI.lua_pushboolean(L, fromIsWorldWar);
            LuaAPI.lua_pushboolean(L, toIsWorldWar);
            
            // nargs 5 has to match the five pushes above. With a different count, lua_pcall would
            // take the wrong slot as the function.
            int __gen_error = LuaAPI.lua_pcall(L, 5, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// time is pushed as a Lua number after the enum action.
        /// </summary>
        public void SystemVoid(object self, TagEnum action, float time)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.Push(L, action);
            LuaAPI.lua_pushnumber(L, time);
            
            int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        /// <summary>
        /// Two ref parameters work through return values. Their current values are passed in, and
        /// the function's first and second return values replace key and total_value.
        /// </summary>
        public void SystemVoid(object self, object ec, ref TagEnum key, ref int total_value, bool isUpdate, int numPreviousAdded)
        {
		lock (luaEnv.luaEnvLock)
		{
            var L = luaEnv.L;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            var translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, self);
            translator.PushAny(L, ec);
            translator.Push(L, key);
            LuaAPI.xlua_pushinteger(L, total_value);
            LuaAPI.lua_pushboolean(L, isUpdate);
            LuaAPI.xlua_pushinteger(L, numPreviousAdded);
            
            // Six arguments in, two results out. On success the results occupy errFunc + 1 and
            // errFunc + 2.
            int __gen_error = LuaAPI.lua_pcall(L, 6, 2, errFunc);
            if (__gen_error != 0)
                luaEnv.ThrowExceptionFromError(errFunc - 1);
                // The first result becomes the new key through the enum Get.
                translator.Get(L, errFunc + 1, out key);
                // The second result becomes the new total_value, read before the stack is reset.
                total_value = LuaAPI.xlua_tointeger(L, errFunc + 2);
                // Pops both results and the handler, bringing the stack back to its level on
                // entry.
                LuaAPI.lua_settop(L, errFunc - 1);
		}
        }
        
        
        
    }
}
