// Stand-in for XLua's ObjectTranslator: converts values between C# and the Lua stack and lets Lua reach C# objects by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public partial class ObjectTranslator
    {
        /// <summary>
        /// These flags make non-public members visible to Lua as well as public ones, with no
        /// per-class opt-in. XLua's reflection access sees only public members unless
        /// xlua.private_accessible has been called for the class.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The C functions call back through these; each carries its translator's index as upvalue 1.
        private static readonly List<ObjectTranslator> translators = new List<ObjectTranslator>();
        private static readonly KeraLua.LuaFunction indexFn = L => Guard(L, (t, lua) => t.Index(lua));
        private static readonly KeraLua.LuaFunction newIndexFn = L => Guard(L, (t, lua) => t.NewIndex(lua));
        private static readonly KeraLua.LuaFunction callFn = L => Guard(L, (t, lua) => t.Call(lua));
        private static readonly KeraLua.LuaFunction toStringFn = L => Guard(L, (t, lua) => t.ToStringMeta(lua));
        private static readonly KeraLua.LuaFunction importFn = L => Guard(L, (t, lua) => t.Import(lua));
        private static readonly KeraLua.LuaFunction hotfixFn = L => Guard(L, (t, lua) => t.Hotfix(lua));
        private static readonly KeraLua.LuaFunction eqFn = Equal;
        private static readonly KeraLua.LuaFunction gcFn = Collect;

        // Every C function answers (true, results...) or (false, error); these Lua wrappers raise the
        // error on the Lua side, so no Lua error ever unwinds through C# frames.
        private const string InitChunk = @"
local raw = ...
local function ret(ok, ...)
    if ok then return ... end
    error((...), 0)
end
local function wrap(f) return function(...) return ret(f(...)) end end
local mt = { __index = wrap(raw.index), __newindex = wrap(raw.newindex), __call = wrap(raw.call),
    __tostring = wrap(raw.tostring), __eq = raw.eq, __gc = raw.gc, __name = 'CSObject' }
local function namespace(path)
    return setmetatable({}, { __index = function(t, k)
        local name = path and (path .. '.' .. k) or k
        local v = ret(raw.import(name))
        if v == nil then v = namespace(name) end
        rawset(t, k, v)
        return v
    end })
end
CS = namespace(nil)
xlua = { hotfix = wrap(raw.hotfix) }
return mt, setmetatable({}, { __mode = 'v' }), function(e)
    if type(e) == 'string' then return debug.traceback(e, 2) end
    return e
end";

        private readonly LuaEnv luaEnv;
        private readonly int index;
        private readonly List<object> objects = new List<object>();
        private readonly Stack<int> freeIds = new Stack<int>();
        private readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(new SameObject());
        private readonly Dictionary<Type, MethodInfo> bridgeMethods = new Dictionary<Type, MethodInfo>();
        private readonly Dictionary<Type, Func<DelegateBridgeBase, Delegate>> bridgeFactories = new Dictionary<Type, Func<DelegateBridgeBase, Delegate>>();
        private readonly List<FieldInfo> hotfixed = new List<FieldInfo>();
        private int metaRef;
        private int cacheRef;

        private class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        private class MethodGroup
        {
            public bool IsStatic;
            public MethodBase[] Methods;
        }

        public ObjectTranslator(LuaEnv luaenv)
        {
            luaEnv = luaenv;
            lock (translators)
            {
                index = translators.Count;
                translators.Add(this);
            }
        }

        /// <summary>
        /// Sets up the object metatable, CS and xlua; returns the registry reference of the error handler.
        /// </summary>
        internal int OpenLibs(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (lua.LoadString(InitChunk, "xlua_init") != LuaStatus.OK)
            {
                throw new LuaException(lua.ToString(-1, false));
            }
            lua.NewTable();
            SetFunction(lua, "index", indexFn);
            SetFunction(lua, "newindex", newIndexFn);
            SetFunction(lua, "call", callFn);
            SetFunction(lua, "tostring", toStringFn);
            SetFunction(lua, "import", importFn);
            SetFunction(lua, "hotfix", hotfixFn);
            SetFunction(lua, "eq", eqFn);
            SetFunction(lua, "gc", gcFn);
            if (lua.PCall(1, 3, 0) != LuaStatus.OK)
            {
                throw new LuaException(lua.ToString(-1, false));
            }
            int errorRef = lua.Ref(LuaRegistry.Index);
            cacheRef = lua.Ref(LuaRegistry.Index);
            metaRef = lua.Ref(LuaRegistry.Index);
            return errorRef;
        }

        /// <summary>
        /// Drops the objects and the hotfixes of a closed environment, so the hooked methods run
        /// their own bodies again.
        /// </summary>
        internal void Close()
        {
            foreach (FieldInfo field in hotfixed)
            {
                field.SetValue(null, null);
            }
            lock (translators)
            {
                translators[index] = null;
            }
            objects.Clear();
            objectIds.Clear();
        }

        private void SetFunction(KLua lua, string name, KeraLua.LuaFunction fn)
        {
            lua.PushInteger(index);
            lua.PushCClosure(fn, 1);
            lua.SetField(-2, name);
        }

        private static ObjectTranslator Of(KLua lua)
        {
            lock (translators)
            {
                return translators[(int)lua.ToInteger(KLua.UpValueIndex(1))];
            }
        }

        private static int Guard(IntPtr L, Func<ObjectTranslator, KLua, int> body)
        {
            KLua lua = KLua.FromIntPtr(L);
            ObjectTranslator translator = Of(lua);
            try
            {
                int n = body(translator, lua);
                lua.PushBoolean(true);
                lua.Insert(-(n + 1));
                return n + 1;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                lua.PushBoolean(false);
                // The exception object itself is the Lua error value, so
                // LuaEnv.ThrowExceptionFromError throws the same C# exception again. XLua instead
                // raises a Lua string error built from the exception text.
                translator.PushAny(L, e);
                return 2;
            }
        }

        private static int Equal(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            ObjectTranslator translator = Of(lua);
            object a = translator.ToCSObject(lua, 1);
            object b = translator.ToCSObject(lua, 2);
            lua.PushBoolean(a != null && a.Equals(b));
            return 1;
        }

        private static int Collect(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            ObjectTranslator translator = Of(lua);
            if (translator != null)
            {
                int id = Marshal.ReadInt32(lua.ToUserData(1));
                object o = translator.objects[id];
                int cached;
                if (o != null && translator.objectIds.TryGetValue(o, out cached) && cached == id)
                {
                    translator.objectIds.Remove(o);
                }
                translator.objects[id] = null;
                translator.freeIds.Push(id);
            }
            return 0;
        }

        public void Push(IntPtr L, object o)
        {
            PushAny(L, o);
        }

        public void PushAny(IntPtr L, object o)
        {
            KLua lua = KLua.FromIntPtr(L);
            if (o == null)
            {
                lua.PushNil();
            }
            else if (o is bool)
            {
                lua.PushBoolean((bool)o);
            }
            else if (o is string)
            {
                lua.PushString((string)o);
            }
            else if (o is float || o is double || o is decimal)
            {
                // A decimal reaches Lua as a double here, so digits beyond double precision are
                // lost. XLua carries decimal values without that loss.
                lua.PushNumber(Convert.ToDouble(o));
            }
            else if (o is ulong)
            {
                lua.PushInteger((long)(ulong)o);
            }
            else if (o.GetType().IsPrimitive && !(o is IntPtr) && !(o is UIntPtr))
            {
                lua.PushInteger(Convert.ToInt64(o));
            }
            else if (o is byte[])
            {
                lua.PushBuffer((byte[])o);
            }
            else if (o is LuaBase)
            {
                ((LuaBase)o).Push(L);
            }
            else
            {
                // IntPtr and UIntPtr values also end up here, because the primitive branch
                // excludes them. They become full C# object userdata, whereas XLua pushes an
                // IntPtr as a light userdata.
                PushObject(lua, o);
            }
        }

        /// <summary>
        /// Pushes a C# object as userdata holding its slot in objects. A reference-type object keeps
        /// one userdata while Lua holds it, so it compares and indexes tables as the same value.
        /// </summary>
        private void PushObject(KLua lua, object o)
        {
            bool cache = !o.GetType().IsValueType;
            int id;
            if (cache && objectIds.TryGetValue(o, out id))
            {
                lua.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (lua.RawGetInteger(-1, id) == LuaType.UserData)
                {
                    lua.Remove(-2);
                    return;
                }
                lua.Pop(2);
            }
            if (freeIds.Count > 0)
            {
                id = freeIds.Pop();
                objects[id] = o;
            }
            else
            {
                id = objects.Count;
                objects.Add(o);
            }
            Marshal.WriteInt32(lua.NewUserData(4), id);
            lua.RawGetInteger(LuaRegistry.Index, metaRef);
            lua.SetMetaTable(-2);
            if (cache)
            {
                objectIds[o] = id;
                lua.RawGetInteger(LuaRegistry.Index, cacheRef);
                lua.PushCopy(-2);
                lua.RawSetInteger(-2, id);
                lua.Pop(1);
            }
        }

        private object ToCSObject(KLua lua, int idx)
        {
            if (lua.Type(idx) != LuaType.UserData || !lua.GetMetaTable(idx))
            {
                return null;
            }
            lua.RawGetInteger(LuaRegistry.Index, metaRef);
            bool ours = lua.RawEqual(-1, -2);
            lua.Pop(2);
            return ours ? objects[Marshal.ReadInt32(lua.ToUserData(idx))] : null;
        }

        private int MakeRef(KLua lua, int idx)
        {
            luaEnv.ReleaseRefs();
            lua.PushCopy(idx);
            return lua.Ref(LuaRegistry.Index);
        }

        public void Get<T>(IntPtr L, int idx, out T v)
        {
            v = (T)GetObject(L, idx, typeof(T));
        }

        public T GetDelegate<T>(IntPtr L, int idx) where T : class
        {
            return GetObject(L, idx, typeof(T)) as T;
        }

        public object GetObject(IntPtr L, int idx, Type type)
        {
            KLua lua = KLua.FromIntPtr(L);
            idx = lua.AbsIndex(idx);
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            switch (lua.Type(idx))
            {
                case LuaType.Boolean:
                    return lua.ToBoolean(idx);
                case LuaType.Number:
                    return ConvertValue(lua.IsInteger(idx) ? (object)lua.ToInteger(idx) : lua.ToNumber(idx), target);
                case LuaType.String:
                    if (target == typeof(byte[]))
                    {
                        return lua.ToBuffer(idx, false);
                    }
                    return ConvertValue(lua.ToString(idx, false), target);
                case LuaType.UserData:
                    object o = ToCSObject(lua, idx);
                    return o == null || target.IsInstanceOfType(o) ? o : ConvertValue(o, target);
                case LuaType.Function:
                    if (typeof(Delegate).IsAssignableFrom(target) && target != typeof(Delegate))
                    {
                        return CreateDelegate(lua, target, idx);
                    }
                    return new LuaFunction(MakeRef(lua, idx), luaEnv);
                case LuaType.Table:
                    return TableTo(lua, idx, target);
                default:
                    return type.IsValueType && type == target ? Activator.CreateInstance(type) : null;
            }
        }

        private static object ConvertValue(object v, Type t)
        {
            if (t == typeof(object) || t.IsInstanceOfType(v))
            {
                return v;
            }
            if (t.IsEnum)
            {
                string s = v as string;
                return s != null ? Enum.Parse(t, s) : Enum.ToObject(t, Convert.ToInt64(v));
            }
            if (v is double && t != typeof(float) && t != typeof(double) && t != typeof(decimal) && t.IsPrimitive)
            {
                v = (long)(double)v;
            }
            return Convert.ChangeType(v, t);
        }

        /// <summary>
        /// A Lua table becomes a LuaTable, or fills an array, list, dictionary or plain object.
        /// </summary>
        private object TableTo(KLua lua, int idx, Type type)
        {
            if (type == typeof(object) || type == typeof(LuaTable) || type.IsAbstract)
            {
                return new LuaTable(MakeRef(lua, idx), luaEnv);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                int n = (int)lua.RawLen(idx);
                IList list = type.IsArray ? Array.CreateInstance(element, n) : (IList)Activator.CreateInstance(type);
                for (int i = 1; i <= n; i++)
                {
                    lua.RawGetInteger(idx, i);
                    object item = GetObject(lua.Handle, -1, element);
                    lua.Pop(1);
                    if (type.IsArray)
                    {
                        list[i - 1] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            object result = Activator.CreateInstance(type);
            IDictionary dict = result as IDictionary;
            Type[] kv = dict != null && type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
            lua.PushNil();
            while (lua.Next(idx))
            {
                if (dict != null)
                {
                    dict[GetObject(lua.Handle, -2, kv[0])] = GetObject(lua.Handle, -1, kv[1]);
                }
                else if (lua.Type(-2) == LuaType.String)
                {
                    SetMember(lua, result, type, lua.ToString(-2, false), -1);
                }
                lua.Pop(1);
            }
            return result;
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        private int Import(KLua lua)
        {
            // A resolved CS.X is the System.Type object pushed as ordinary object userdata, so its
            // statics, nested types and constructors are reached through Index and Call. In XLua,
            // CS.X is a Lua class table rather than the Type itself.
            PushAny(lua.Handle, FindType(lua.ToString(1, false)));
            return 1;
        }

        private int ToStringMeta(KLua lua)
        {
            // Gives only the object's ToString, while XLua's tostring also appends a colon and the
            // object's hash code.
            lua.PushString(ToCSObject(lua, 1).ToString());
            return 1;
        }

        /// <summary>
        /// obj.name: a field, property or method group of the object, or through a Type (CS.X) its
        /// static members and nested types; obj[i] and obj[key] on lists and dictionaries.
        /// </summary>
        private int Index(KLua lua)
        {
            object o = ToCSObject(lua, 1);
            Type type = o as Type;
            bool isStatic = type != null;
            if (!isStatic)
            {
                type = o.GetType();
            }
            if (lua.Type(2) != LuaType.String)
            {
                IDictionary dict = o as IDictionary;
                if (dict != null)
                {
                    PushAny(lua.Handle, dict[GetObject(lua.Handle, 2, KeyType(type))]);
                }
                else
                {
                    PushAny(lua.Handle, ((IList)o)[(int)lua.ToInteger(2)]);
                }
                return 1;
            }
            string name = lua.ToString(2, false);
            BindingFlags flags = Members | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            List<MethodBase> methods = new List<MethodBase>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    PushAny(lua.Handle, field.GetValue(isStatic ? null : o));
                    return 1;
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    if (property.Name == name && property.GetIndexParameters().Length == 0)
                    {
                        PushAny(lua.Handle, property.GetValue(isStatic ? null : o, null));
                        return 1;
                    }
                }
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && !method.ContainsGenericParameters)
                    {
                        methods.Add(method);
                    }
                }
                if (isStatic && methods.Count == 0)
                {
                    Type nested = t.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
                    if (nested != null)
                    {
                        PushAny(lua.Handle, nested);
                        return 1;
                    }
                }
            }
            if (methods.Count > 0)
            {
                PushObject(lua, new MethodGroup { IsStatic = isStatic, Methods = methods.ToArray() });
            }
            else if (o is IDictionary)
            {
                PushAny(lua.Handle, ((IDictionary)o)[GetObject(lua.Handle, 2, KeyType(type))]);
            }
            else
            {
                lua.PushNil();
            }
            return 1;
        }

        private static Type KeyType(Type type)
        {
            return type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
        }

        private int NewIndex(KLua lua)
        {
            object o = ToCSObject(lua, 1);
            Type type = o as Type;
            if (lua.Type(2) == LuaType.String && SetMember(lua, type != null ? null : o, type ?? o.GetType(), lua.ToString(2, false), 3))
            {
                return 0;
            }
            IDictionary dict = o as IDictionary;
            if (dict != null)
            {
                Type[] kv = o.GetType().IsGenericType ? o.GetType().GetGenericArguments() : new[] { typeof(object), typeof(object) };
                dict[GetObject(lua.Handle, 2, kv[0])] = GetObject(lua.Handle, 3, kv[1]);
                return 0;
            }
            IList list = o as IList;
            if (list == null || lua.Type(2) != LuaType.Number)
            {
                throw new LuaException("cannot set " + lua.ToString(2, true) + " on " + o);
            }
            Type element = o.GetType().IsArray ? o.GetType().GetElementType() : KeyType(o.GetType());
            list[(int)lua.ToInteger(2)] = GetObject(lua.Handle, 3, element);
            return 0;
        }

        private bool SetMember(KLua lua, object o, Type type, string name, int valueIdx)
        {
            BindingFlags flags = Members | (o == null ? BindingFlags.Static : BindingFlags.Instance);
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    field.SetValue(o, GetObject(lua.Handle, valueIdx, field.FieldType));
                    return true;
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    if (property.Name == name && property.CanWrite && property.GetIndexParameters().Length == 0)
                    {
                        property.SetValue(o, GetObject(lua.Handle, valueIdx, property.PropertyType), null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Calls a method group (obj:Method(...) or CS.X.Method(...)), a constructor (CS.X(...)) or a
        /// delegate. Ref and out values come back after the return value, as XLua returns them.
        /// </summary>
        private int Call(KLua lua)
        {
            object o = ToCSObject(lua, 1);
            MethodGroup group = o as MethodGroup;
            if (group != null)
            {
                return group.IsStatic ? Invoke(lua, group.Methods, null, 2) : Invoke(lua, group.Methods, ToCSObject(lua, 2), 3);
            }
            Type type = o as Type;
            if (type != null)
            {
                if (type.IsValueType && lua.GetTop() == 1)
                {
                    PushAny(lua.Handle, Activator.CreateInstance(type));
                    return 1;
                }
                return Invoke(lua, type.GetConstructors(), null, 2);
            }
            Delegate d = o as Delegate;
            if (d == null)
            {
                throw new LuaException("attempt to call " + o);
            }
            return Invoke(lua, new MethodBase[] { d.GetType().GetMethod("Invoke") }, d, 2);
        }

        private int Invoke(KLua lua, MethodBase[] methods, object target, int first)
        {
            int top = lua.GetTop();
            MethodBase best = null;
            int bestScore = -1;
            foreach (MethodBase method in methods)
            {
                int score = Match(lua, method.GetParameters(), first, top);
                if (score > bestScore)
                {
                    best = method;
                    bestScore = score;
                }
            }
            if (best == null)
            {
                throw new LuaException("no overload of " + methods[0].DeclaringType + "." + methods[0].Name + " takes these arguments");
            }
            ParameterInfo[] ps = best.GetParameters();
            object[] args = new object[ps.Length];
            int arg = first;
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].IsOut && ps[i].ParameterType.IsByRef)
                {
                    continue;
                }
                if (arg <= top)
                {
                    args[i] = GetObject(lua.Handle, arg++, ps[i].ParameterType);
                }
                else
                {
                    args[i] = ps[i].DefaultValue is DBNull ? Type.Missing : ps[i].DefaultValue;
                }
            }
            object result = best is ConstructorInfo ? ((ConstructorInfo)best).Invoke(args) : best.Invoke(target, args);
            int n = 0;
            if (best is ConstructorInfo || ((MethodInfo)best).ReturnType != typeof(void))
            {
                PushAny(lua.Handle, result);
                n++;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                {
                    PushAny(lua.Handle, args[i]);
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// How well the Lua arguments from first to top fit the parameters: -1 when they don't.
        /// </summary>
        private int Match(KLua lua, ParameterInfo[] ps, int first, int top)
        {
            int score = 0;
            int arg = first;
            foreach (ParameterInfo p in ps)
            {
                if (p.IsOut && p.ParameterType.IsByRef)
                {
                    continue;
                }
                if (arg > top)
                {
                    if (!p.IsOptional)
                    {
                        return -1;
                    }
                    continue;
                }
                int s = Fit(lua, arg++, p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType);
                if (s < 0)
                {
                    return -1;
                }
                score += s;
            }
            return arg > top ? score : -1;
        }

        private int Fit(KLua lua, int idx, Type t)
        {
            Type target = Nullable.GetUnderlyingType(t) ?? t;
            bool numeric = (target.IsPrimitive || target == typeof(decimal)) && target != typeof(bool) && target != typeof(IntPtr) && target != typeof(UIntPtr);
            switch (lua.Type(idx))
            {
                case LuaType.Nil:
                case LuaType.None:
                    return !t.IsValueType || target != t ? 1 : -1;
                case LuaType.Boolean:
                    return target == typeof(bool) ? 2 : t == typeof(object) ? 1 : -1;
                case LuaType.Number:
                    if (numeric)
                    {
                        bool integral = target != typeof(float) && target != typeof(double) && target != typeof(decimal);
                        return integral == lua.IsInteger(idx) ? 3 : integral ? 1 : 2;
                    }
                    return target.IsEnum || t == typeof(object) ? 1 : -1;
                case LuaType.String:
                    return t == typeof(string) ? 2 : t == typeof(object) || t == typeof(byte[]) ? 1 : -1;
                case LuaType.UserData:
                    object o = ToCSObject(lua, idx);
                    return o == null ? -1 : o.GetType() == target ? 3 : target.IsInstanceOfType(o) ? 2 : -1;
                case LuaType.Function:
                    return typeof(Delegate).IsAssignableFrom(t) ? 2 : t == typeof(LuaFunction) || t == typeof(object) ? 1 : -1;
                case LuaType.Table:
                    return t.IsArray || t == typeof(LuaTable) || t == typeof(object) || typeof(IEnumerable).IsAssignableFrom(t) ? 1 : !t.IsAbstract && t != typeof(string) ? 0 : -1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// xlua.hotfix(class, method, function) or xlua.hotfix(class, { method = function, ... }):
        /// sets every injected hook of that method (__Hitfix0_method, __Hitfix1_method for an
        /// overload ..., _c__Hitfix0_ctor for ".ctor") to call the function; nil removes the fix.
        /// </summary>
        private int Hotfix(KLua lua)
        {
            Type type = lua.Type(1) == LuaType.String ? FindType(lua.ToString(1, false)) : ToCSObject(lua, 1) as Type;
            if (type == null)
            {
                throw new LuaException("xlua.hotfix: no such class " + lua.ToString(1, true));
            }
            if (lua.Type(2) == LuaType.Table)
            {
                lua.PushNil();
                while (lua.Next(2))
                {
                    SetHotfix(lua, type, lua.ToString(-2, false), lua.GetTop());
                    lua.Pop(1);
                }
            }
            else
            {
                SetHotfix(lua, type, lua.ToString(2, false), 3);
            }
            return 0;
        }

        private void SetHotfix(KLua lua, Type type, string method, int fnIdx)
        {
            Regex hook = method == ".ctor" ? new Regex(@"^_c__Hitfix\d+_ctor$") : new Regex(@"^__Hitfix\d+_" + Regex.Escape(method) + "$");
            bool found = false;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | Members))
            {
                if (!hook.IsMatch(field.Name))
                {
                    continue;
                }
                found = true;
                object value = null;
                if (!lua.IsNoneOrNil(fnIdx))
                {
                    if (lua.Type(fnIdx) != LuaType.Function)
                    {
                        throw new LuaException("xlua.hotfix: " + method + " needs a function");
                    }
                    value = field.FieldType == typeof(LuaFunction) ? (object)new LuaFunction(MakeRef(lua, fnIdx), luaEnv) : CreateDelegate(lua, field.FieldType, fnIdx);
                }
                field.SetValue(null, value);
                hotfixed.Add(field);
            }
            if (!found)
            {
                throw new LuaException("xlua.hotfix: " + type.FullName + " has no hotfix hook for " + method);
            }
        }

        /// <summary>
        /// Wraps the Lua function at idx in a DelegateBridge and binds the bridge method whose
        /// signature is the delegate's (exact first, else one CreateDelegate accepts).
        /// </summary>
        private Delegate CreateDelegate(KLua lua, Type delegateType, int idx)
        {
            MethodInfo method;
            if (!bridgeMethods.TryGetValue(delegateType, out method))
            {
                MethodInfo invoke = delegateType.GetMethod("Invoke");
                int bestScore = 0;
                foreach (MethodInfo m in typeof(DelegateBridge).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    int score = Fit(invoke, m);
                    if (score > bestScore)
                    {
                        method = m;
                        bestScore = score;
                    }
                }
                bridgeMethods[delegateType] = method;
            }
            DelegateBridge bridge = new DelegateBridge();
            bridge.Bind(MakeRef(lua, idx), luaEnv);
            if (method != null)
            {
                return Delegate.CreateDelegate(delegateType, bridge, method);
            }
            Func<DelegateBridgeBase, Delegate> factory;
            if (!bridgeFactories.TryGetValue(delegateType, out factory))
            {
                factory = BridgeFactory(delegateType);
                bridgeFactories[delegateType] = factory;
            }
            return factory(bridge);
        }

        /// <summary>
        /// For a delegate type that no generated bridge method fits: compiles
        /// bridge => (p0, ref p1, out p2 ...) => { results = bridge.InvokeLua(...); p1 = results[..]; ... return results[0]; }
        /// </summary>
        private static Func<DelegateBridgeBase, Delegate> BridgeFactory(Type delegateType)
        {
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            ParameterInfo[] ps = invoke.GetParameters();
            ParameterExpression bridge = Expression.Parameter(typeof(DelegateBridgeBase), "bridge");
            ParameterExpression results = Expression.Variable(typeof(object[]), "results");
            ParameterExpression[] parameters = new ParameterExpression[ps.Length];
            Expression[] args = new Expression[ps.Length];
            bool[] pushed = new bool[ps.Length];
            List<Type> resultTypes = new List<Type>();
            if (invoke.ReturnType != typeof(void))
            {
                resultTypes.Add(invoke.ReturnType);
            }
            List<Expression> body = new List<Expression>();
            for (int i = 0; i < ps.Length; i++)
            {
                parameters[i] = Expression.Parameter(ps[i].ParameterType, ps[i].Name);
                pushed[i] = !(ps[i].IsOut && ps[i].ParameterType.IsByRef);
                args[i] = pushed[i] ? (Expression)Expression.Convert(parameters[i], typeof(object)) : Expression.Constant(null);
                if (ps[i].ParameterType.IsByRef)
                {
                    Expression result = Expression.ArrayIndex(results, Expression.Constant(resultTypes.Count));
                    body.Add(Expression.Assign(parameters[i], Expression.Convert(result, parameters[i].Type)));
                    resultTypes.Add(parameters[i].Type);
                }
            }
            MethodInfo invokeLua = typeof(DelegateBridgeBase).GetMethod("InvokeLua", BindingFlags.Instance | BindingFlags.NonPublic);
            body.Insert(0, Expression.Assign(results, Expression.Call(bridge, invokeLua, Expression.NewArrayInit(typeof(object), args),
                Expression.Constant(pushed), Expression.Constant(resultTypes.ToArray()))));
            if (invoke.ReturnType != typeof(void))
            {
                body.Add(Expression.Convert(Expression.ArrayIndex(results, Expression.Constant(0)), invoke.ReturnType));
            }
            else
            {
                body.Add(Expression.Empty());
            }
            LambdaExpression inner = Expression.Lambda(delegateType, Expression.Block(new[] { results }, body), parameters);
            return Expression.Lambda<Func<DelegateBridgeBase, Delegate>>(inner, bridge).Compile();
        }

        private static int Fit(MethodInfo invoke, MethodInfo m)
        {
            ParameterInfo[] dp = invoke.GetParameters();
            ParameterInfo[] mp = m.GetParameters();
            if (dp.Length != mp.Length)
            {
                return 0;
            }
            bool exact = invoke.ReturnType == m.ReturnType;
            if (!exact && (m.ReturnType.IsValueType || !invoke.ReturnType.IsAssignableFrom(m.ReturnType)))
            {
                return 0;
            }
            for (int i = 0; i < dp.Length; i++)
            {
                Type d = dp[i].ParameterType;
                Type b = mp[i].ParameterType;
                if (d == b && dp[i].IsOut == mp[i].IsOut)
                {
                    continue;
                }
                exact = false;
                if (d != b && (d.IsByRef || d.IsValueType || !b.IsAssignableFrom(d)))
                {
                    return 0;
                }
            }
            return exact ? 2 : 1;
        }
    }
}
