/*
 * Forwards calls from C# into one Lua function held by this object. Each method takes the
 * environment lock, pushes an error handler, the referenced Lua function and its arguments onto
 * the shared Lua stack, runs the function under lua_pcall and then cuts the stack back. The void
 * overloads named SystemVoid differ only in their parameter lists, so the argument types at the
 * call site choose which one runs. The other methods read one return value back and convert it to
 * their declared C# type. Every method anchors on the index returned by load_error_func: the
 * handler sits there, the first result lands one slot above it, and the stack is restored to one
 * slot below it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua
{
    public partial class DelegateBridge : DelegateBridgeBase
    {
		/// <summary>
		/// Calls the Lua function with self, onoff, bIsBlitzkrieg and duration in that order, so
		/// the Lua side receives them as its first to fourth parameters; any Lua return value is
		/// discarded.
		/// </summary>
		public void SystemVoid(object self, bool onoff, bool bIsBlitzkrieg, double duration)
        {
            // The Lua state is shared by the whole environment and is not safe for concurrent use,
            // so every push, call and pop happens under luaEnvLock. A C# lock is reentrant, so a
            // Lua callback that re-enters another method here on the same thread does not block
            // itself.
            lock (luaEnv.luaEnvLock)
            {
                // Copied into locals once so that every push below works on the same state and
                // translator.
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                // load_error_func pushes the message handler and returns its stack index. For
                // example, with 3 values already on the stack, the handler lands at 4, the
                // function at 5 and the four arguments at 6 through 9.
                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                // The function must be pushed before any argument, because lua_pcall expects the
                // callee directly beneath its nargs arguments.
                LuaAPI.lua_getref(L_, luaReference);
                // PushAny chooses the conversion from the runtime type of self, since the
                // parameter is typed only as object.
                translator_.PushAny(L_, self);
            // lua_pushboolean turns the C# bool into a Lua true or false value.
            LuaAPI.lua_pushboolean(L_, onoff);
				LuaAPI.lua_pushboolean(L_, bIsBlitzkrieg);
				// duration is already a double, so it reaches Lua as a number with no widening.
				LuaAPI.lua_pushnumber(L_, duration);
				
                // nargs is 4 because self and the three values above it are counted, but the
                // function itself is not. nresults 0 drops whatever the Lua function returns, and
                // the last argument tells pcall where the handler sits.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                // A non-zero status means the Lua call raised an error, and the handler's result
                // is left on the stack in place of results.
                if (__gen_error != 0)
                {
                    // error_func_ref_ - 1 is the stack level that existed before this call pushed
                    // anything, 3 in the example above. The error path is handed the same level
                    // that the success path restores below.
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // Setting the top to one below the handler removes the handler as well. The stack
                // is left as the caller found it, and no slot is left behind after each call.
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Same call pattern with two numbers after self, so the Lua function receives three
		/// values.
		/// </summary>
		public void SystemVoid(object self, double duration, float amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            LuaAPI.lua_pushnumber(L_, duration);
				// lua_pushnumber takes a double, so amount is widened from float. The widening is
				// exact, but a value written as 0.1f arrives in Lua as about 0.100000001490116,
				// not 0.1.
				LuaAPI.lua_pushnumber(L_, amount);
				
                // 3 counts self, duration and amount, which are the values pushed after the
                // function.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes self, duration, damage and speed. The two floats are widened to double as in the
		/// two-number overload above.
		/// </summary>
		public void SystemVoid(object self, double duration, float damage, float speed)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            LuaAPI.lua_pushnumber(L_, duration);
				LuaAPI.lua_pushnumber(L_, damage);
				LuaAPI.lua_pushnumber(L_, speed);
				
                // The count must match the pushes above exactly. If a push is added or removed
                // without changing this number, Lua binds the wrong values to the function's
                // parameters.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes two booleans after self, so the Lua function receives three values.
		/// </summary>
		public void SystemVoid(object self, bool saveState, bool unselect)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            LuaAPI.lua_pushboolean(L_, saveState);
				LuaAPI.lua_pushboolean(L_, unselect);
				
                // 3 is self plus the two booleans.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes an enum value, a float and an object after self, in that order.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, float delta, object playerStealingResources)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            // The enum goes through the translator's Push rather than lua_pushnumber. The Lua side
            // therefore receives whatever representation the translator gives TagEnum.
            translator_.Push(L_, type);
				LuaAPI.lua_pushnumber(L_, delta);
				// This object is the fourth value, after the number, so the Lua function must
				// declare its parameters in the same order.
				translator_.PushAny(L_, playerStealingResources);
				
                // 4 covers self, type, delta and playerStealingResources.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Like the overload above but without delta, so the object is now the third value the Lua
		/// function receives.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, object playerStealingResources)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, type);
				translator_.PushAny(L_, playerStealingResources);
				
                // 3 pushed values: self, the enum and the object.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Extends the three-value overload with a trailing int.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, object playerStealingResources, int amount)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, type);
				translator_.PushAny(L_, playerStealingResources);
				// The int takes the xlua_pushinteger path instead of lua_pushnumber, which the
				// float and double parameters in this class use.
				LuaAPI.xlua_pushinteger(L_, amount);
				
                // 4 values: self, type, playerStealingResources and amount.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes an enum, an object and a float after self, in that order.
		/// </summary>
		public void SystemVoid(object self, TagEnum particleName, object target, float heightOffset)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, particleName);
				translator_.PushAny(L_, target);
				// heightOffset is widened to double by lua_pushnumber.
				LuaAPI.lua_pushnumber(L_, heightOffset);
				
                // 4 pushed values follow the function.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// The last parameter has the nested type HerosWinController.HeroTab. It is pushed through
		/// the translator's Push like the enum, not through PushAny.
		/// </summary>
		public void SystemVoid(object self, TagEnum hero, object CloseCall, HerosWinController.HeroTab table)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, hero);
				translator_.PushAny(L_, CloseCall);
				translator_.Push(L_, table);
				
                // 4 values: self, hero, CloseCall and table.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes a float and two booleans after self, in that order.
		/// </summary>
		public void SystemVoid(object self, float delta, bool fireEffects, bool hideHealthBar)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            LuaAPI.lua_pushnumber(L_, delta);
				LuaAPI.lua_pushboolean(L_, fireEffects);
				LuaAPI.lua_pushboolean(L_, hideHealthBar);
				
                // 4 values: self, delta and the two booleans.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Calls the Lua function with ec as its only argument and converts the single result to
		/// EntityLocation.
		/// </summary>
		public EntityLocation EntityLocation(object ec)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                // No separate self is pushed here, so ec is the first and only argument and nargs
                // below is 1.
                translator_.PushAny(L_, ec);
				
                // nresults 1 makes lua_pcall leave exactly one value. It pads with nil if the Lua
                // function returns nothing and drops any extra results.
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The result replaces the function's slot, one above the handler. In the example
                // with the handler at 4, the function was at 5 and the result is now at 5, so
                // error_func_ref_ + 1 reads it. This must happen before the settop below, which
                // pops it.
                EntityLocation __gen_ret = (EntityLocation)translator_.GetObject(L_, error_func_ref_ + 1, typeof(EntityLocation));
				// The stack is restored only after the value has been converted into a C# object,
				// so the returned value does not depend on the popped slot.
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (EntityLocation)__gen_ret;
            }
        }

		/// <summary>
		/// Passes an enum and three separate coordinates after self. The Lua function receives five
		/// values, not a single vector.
		/// </summary>
		public void SystemVoid(object self, TagEnum type, float x, float y, float z)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, type);
				LuaAPI.lua_pushnumber(L_, x);
				LuaAPI.lua_pushnumber(L_, y);
				LuaAPI.lua_pushnumber(L_, z);
				
                // 5 counts self, type, x, y and z.
                int __gen_error = LuaAPI.lua_pcall(L_, 5, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Same one-argument pattern as EntityLocation, converting the result to EntityPosition.
		/// </summary>
		public EntityPosition EntityPosition(object ec)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, ec);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // Read from one slot above the handler, before settop removes it.
                EntityPosition __gen_ret = (EntityPosition)translator_.GetObject(L_, error_func_ref_ + 1, typeof(EntityPosition));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (EntityPosition)__gen_ret;
            }
        }

		/// <summary>
		/// self is the only argument, so the Lua function receives one value and returns the value
		/// converted here.
		/// </summary>
		public ActivationHelperConfig ActivationHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The conversion target is given explicitly as typeof(ActivationHelperConfig), so
                // the translator converts to this type and not to the Lua value's natural type.
                ActivationHelperConfig __gen_ret = (ActivationHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(ActivationHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (ActivationHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// Same one-argument, one-result pattern with AgeDisplayHelperConfig as the target type.
		/// </summary>
		public AgeDisplayHelperConfig AgeDisplayHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The result sits at error_func_ref_ + 1, where the function was before the call.
                AgeDisplayHelperConfig __gen_ret = (AgeDisplayHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(AgeDisplayHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (AgeDisplayHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// Pushes nothing after the function, so the Lua function is called with no arguments at
		/// all.
		/// </summary>
		public AmmoBar AmmoBar()
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
				
                // With 0 arguments and 1 result, the stack goes from handler at k and function at
                // k+1 to handler at k and result at k+1. The read slot is the same as in the
                // one-argument overloads.
                int __gen_error = LuaAPI.lua_pcall(L_, 0, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                AmmoBar __gen_ret = (AmmoBar)translator_.GetObject(L_, error_func_ref_ + 1, typeof(AmmoBar));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (AmmoBar)__gen_ret;
            }
        }

		/// <summary>
		/// Overloads the parameterless AmmoBar by passing self as the single argument.
		/// </summary>
		public AmmoBar AmmoBar(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The result is read from one slot above the handler, the same as in the
                // parameterless overload.
                AmmoBar __gen_ret = (AmmoBar)translator_.GetObject(L_, error_func_ref_ + 1, typeof(AmmoBar));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (AmmoBar)__gen_ret;
            }
        }

		/// <summary>
		/// One argument, one result, converted to ArmoryHelperConfig.
		/// </summary>
		public ArmoryHelperConfig ArmoryHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                ArmoryHelperConfig __gen_ret = (ArmoryHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(ArmoryHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (ArmoryHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// Passes an enum and a boolean after self.
		/// </summary>
		public void SystemVoid(object self, TagEnum itemType, bool instantOverride)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, itemType);
				LuaAPI.lua_pushboolean(L_, instantOverride);
				
                // 3 values: self, itemType and instantOverride.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// One argument, one result, converted to BuildingHelperConfig.
		/// </summary>
		public BuildingHelperConfig BuildingHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                BuildingHelperConfig __gen_ret = (BuildingHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(BuildingHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (BuildingHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// The two-value form of the float-and-booleans overload further up, without hideHealthBar.
		/// </summary>
		public void SystemVoid(object self, float delta, bool fireEffects)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            LuaAPI.lua_pushnumber(L_, delta);
				LuaAPI.lua_pushboolean(L_, fireEffects);
				
                // 3 values: self, delta and fireEffects.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// One argument, one result, converted to CannonHelperConfig.
		/// </summary>
		public CannonHelperConfig CannonHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                CannonHelperConfig __gen_ret = (CannonHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(CannonHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (CannonHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// One argument, one result, converted to CitizenHelperConfig.
		/// </summary>
		public CitizenHelperConfig CitizenHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                CitizenHelperConfig __gen_ret = (CitizenHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(CitizenHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (CitizenHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// One argument, one result, converted to DebrisHelperConfig.
		/// </summary>
		public DebrisHelperConfig DebrisHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                DebrisHelperConfig __gen_ret = (DebrisHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(DebrisHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (DebrisHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// One argument, one result, converted to DefenderFactoryHelperConfig.
		/// </summary>
		public DefenderFactoryHelperConfig DefenderFactoryHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                DefenderFactoryHelperConfig __gen_ret = (DefenderFactoryHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(DefenderFactoryHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (DefenderFactoryHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// One argument, one result, converted to DescriptionHelperConfig.
		/// </summary>
		public DescriptionHelperConfig DescriptionHelperConfig(object self)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                DescriptionHelperConfig __gen_ret = (DescriptionHelperConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(DescriptionHelperConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (DescriptionHelperConfig)__gen_ret;
            }
        }

		/// <summary>
		/// Passes an enum and a float after self and returns the Lua result converted to
		/// System.Collections.IEnumerator.
		/// </summary>
		public System.Collections.IEnumerator SystemCollectionsIEnumerator(object self, TagEnum action, float animTime)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
            translator_.Push(L_, action);
				LuaAPI.lua_pushnumber(L_, animTime);
				
                // 3 arguments and 1 result. Unlike the void overloads, the single return value is
                // kept.
                int __gen_error = LuaAPI.lua_pcall(L_, 3, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The translator is asked for the IEnumerator type, so it decides how the Lua
                // value is turned into an enumerator.
                System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator_.GetObject(L_, error_func_ref_ + 1, typeof(System.Collections.IEnumerator));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (System.Collections.IEnumerator)__gen_ret;
            }
        }

		/// <summary>
		/// Passes six values in all: self, spriteConfig, artset, level, usesTeamColor and z_layer.
		/// </summary>
		public void SystemVoid(object self, object spriteConfig, TagEnum artset, int level, bool usesTeamColor, float z_layer)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				// spriteConfig is pushed right after self and before the enum, so it is the Lua
				// function's second parameter.
				translator_.PushAny(L_, spriteConfig);
            translator_.Push(L_, artset);
				// The int level uses xlua_pushinteger, while z_layer below is widened to double by
				// lua_pushnumber.
				LuaAPI.xlua_pushinteger(L_, level);
				LuaAPI.lua_pushboolean(L_, usesTeamColor);
				LuaAPI.lua_pushnumber(L_, z_layer);
				
                // 6 counts every value pushed after the function.
                int __gen_error = LuaAPI.lua_pcall(L_, 6, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes an object and two enum values after self.
		/// </summary>
		public void SystemVoid(object self, object spriteConfig, TagEnum action, TagEnum direction)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, spriteConfig);
            translator_.Push(L_, action);
				translator_.Push(L_, direction);
				
                // 4 values: self, spriteConfig, action and direction.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// The same leading values as the overload above with a trailing boolean, so the Lua
		/// function receives five values.
		/// </summary>
		public void SystemVoid(object self, object spriteConfig, TagEnum action, TagEnum direction, bool playFromFrameZero)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, spriteConfig);
            translator_.Push(L_, action);
				translator_.Push(L_, direction);
				LuaAPI.lua_pushboolean(L_, playFromFrameZero);
				
                // 5 values, one more than the overload without playFromFrameZero.
                int __gen_error = LuaAPI.lua_pcall(L_, 5, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes an object and two booleans after self.
		/// </summary>
		public void SystemVoid(object self, object stateName, bool horizontalFlipped, bool forceReplay)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, stateName);
				LuaAPI.lua_pushboolean(L_, horizontalFlipped);
				LuaAPI.lua_pushboolean(L_, forceReplay);
				
                // 4 values: self, stateName and the two booleans.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// The widest overload here: self plus seven parameters, pushed in parameter order.
		/// </summary>
		public void SystemVoid(object self, object displayChildName, bool createNew, object stateName, bool horizontalFlipped, bool forceReplay, bool releasePreviousGroup, float zOffset)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, displayChildName);
				LuaAPI.lua_pushboolean(L_, createNew);
				// stateName is pushed through PushAny between two booleans, so it is the Lua
				// function's fourth parameter.
				translator_.PushAny(L_, stateName);
				LuaAPI.lua_pushboolean(L_, horizontalFlipped);
				LuaAPI.lua_pushboolean(L_, forceReplay);
				LuaAPI.lua_pushboolean(L_, releasePreviousGroup);
				LuaAPI.lua_pushnumber(L_, zOffset);
				
                // 8 counts self and the seven parameters.
                int __gen_error = LuaAPI.lua_pcall(L_, 8, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes self and childName and returns the single Lua result converted to
		/// UnityEngine.GameObject.
		/// </summary>
		public UnityEngine.GameObject UnityEngineGameObject(object self, object childName)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, childName);
				
                // 2 arguments and 1 result.
                int __gen_error = LuaAPI.lua_pcall(L_, 2, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                // The result is at error_func_ref_ + 1 whatever the argument count, because pcall
                // removes the arguments along with the function.
                UnityEngine.GameObject __gen_ret = (UnityEngine.GameObject)translator_.GetObject(L_, error_func_ref_ + 1, typeof(UnityEngine.GameObject));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (UnityEngine.GameObject)__gen_ret;
            }
        }

		/// <summary>
		/// Passes two objects and a float after self.
		/// </summary>
		public void SystemVoid(object self, object ac, object asset, float zOffset)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, ac);
				translator_.PushAny(L_, asset);
				LuaAPI.lua_pushnumber(L_, zOffset);
				
                // 4 values: self, ac, asset and zOffset.
                int __gen_error = LuaAPI.lua_pcall(L_, 4, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// Passes an object, a boolean, another object and a float after self.
		/// </summary>
		public void SystemVoid(object self, object ac, bool createNew, object displayNode, float zOffset)
        {
            lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.PushAny(L_, self);
				translator_.PushAny(L_, ac);
				LuaAPI.lua_pushboolean(L_, createNew);
				translator_.PushAny(L_, displayNode);
				LuaAPI.lua_pushnumber(L_, zOffset);
				
                // 5 values: self, ac, createNew, displayNode and zOffset.
                int __gen_error = LuaAPI.lua_pcall(L_, 5, 0, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                LuaAPI.lua_settop(L_, error_func_ref_ - 1);
            }
        }

		/// <summary>
		/// node is typed as BXmlNode rather than object, so it goes through the translator's Push
		/// instead of PushAny. It is the only argument, and the result is converted to
		/// DisplayAssetConfig.
		/// </summary>
		public DisplayAssetConfig DisplayAssetConfig(BXmlNode node)
        {
             lock (luaEnv.luaEnvLock)
            {
                RealStatePtr L_ = luaEnv.L;
                ObjectTranslator translator_ = luaEnv.translator;

                int error_func_ref_ = LuaAPI.load_error_func(L_, errorFuncRef);
                LuaAPI.lua_getref(L_, luaReference);
                translator_.Push(L_, node);
				
                // 1 argument and 1 result, as in the other single-argument overloads.
                int __gen_error = LuaAPI.lua_pcall(L_, 1, 1, error_func_ref_);
                if (__gen_error != 0)
                {
                    luaEnv.ThrowExceptionFromError(error_func_ref_ - 1);
                }
                DisplayAssetConfig __gen_ret = (DisplayAssetConfig)translator_.GetObject(L_, error_func_ref_ + 1, typeof(DisplayAssetConfig));
				LuaAPI.lua_settop(L_, error_func_ref_ - 1);
				
                return (DisplayAssetConfig)__gen_ret;
            }
        }
	}
}
