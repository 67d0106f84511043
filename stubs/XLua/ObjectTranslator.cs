// Stand-in for xLua's ObjectTranslator and ObjectTranslatorPool, over KeraLua (Lua 5.4).
// It moves values between C# and Lua: C# objects become userdata holding an id, reached from Lua
// through a metatable. Types registered by a generated wrap (Utils.*Register) get the wrap's
// metatable; every other type gets one shared metatable that finds public fields, properties and
// methods (and the game's extension methods) by reflection.
// C# functions never raise a Lua error themselves (a longjmp must not cross managed frames): they
// return the error sentinel and a message, and the Lua closure that wraps each of them raises it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using KeraLua;
using KLua = KeraLua.Lua;
using KFunction = KeraLua.LuaFunction;

namespace XLua
{
    /// <summary>
    /// Maps each Lua state handle to its translator, and the translator carries values between C#
    /// and Lua. Strings, booleans, numbers, enums and Lua handles are pushed as plain Lua values.
    /// Any other object becomes a four-byte userdata holding an id into the objects table. A
    /// reference object keeps its id and reuses its userdata through a weak-valued cache, until
    /// __gc finds the cache slot empty. Each C# function is appended to the functions list, and
    /// Dispatch reaches it through its list position, stored as the closure's upvalue; types with
    /// no registered metatable get their members by reflection, with method closures cached per
    /// type, name and instance flag.
    /// </summary>
    public class ObjectTranslatorPool
    {
        public static ObjectTranslatorPool Instance { get; } = new ObjectTranslatorPool();

        private readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        internal void Add(IntPtr L, ObjectTranslator translator) { translators[L] = translator; }

        internal void Remove(IntPtr L) { translators.Remove(L); }

        // L may be a coroutine; its translator is the one of its main thread.
        public ObjectTranslator Find(IntPtr L)
        {
            ObjectTranslator translator;
            if (translators.TryGetValue(L, out translator)) return translator;
            translators.TryGetValue(KLua.FromIntPtr(L).MainThread.Handle, out translator);
            return translator;
        }
    }

    public class ObjectTranslator
    {
        internal readonly LuaEnv Env;
        private readonly List<Func<IntPtr, int>> functions = new List<Func<IntPtr, int>>();
        private readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        private readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Type, int> typeMetas = new Dictionary<Type, int>();
        internal readonly Dictionary<Type, int> ClassTables = new Dictionary<Type, int>();
        private readonly Dictionary<(Type, string, bool), int> methodRefs = new Dictionary<(Type, string, bool), int>();
        private int nextId = 1, reflectMeta, cacheRef;
        private static Dictionary<string, MethodInfo[]> extensions;
        private static readonly KFunction dispatch = Dispatch;

        internal ObjectTranslator(LuaEnv env) { Env = env; }

        // Called once the prelude helpers exist: the userdata cache (weak values) and the shared metatable.
        internal void Init(KLua L)
        {
            L.NewTable();
            L.NewTable();
            L.PushString("v");
            L.SetField(-2, "__mode");
            L.SetMetaTable(-2);
            cacheRef = L.Ref(LuaRegistry.Index);
            L.NewTable();
            SetObjectMetaMethods(L, -1);
            SetFunction(L, -1, "__index", ObjIndex);
            SetFunction(L, -1, "__newindex", ObjNewIndex);
            SetFunction(L, -1, "__call", ObjCall);
            reflectMeta = L.Ref(LuaRegistry.Index);
        }

        internal void SetObjectMetaMethods(KLua L, int meta)
        {
            SetFunction(L, meta, "__gc", ObjGc);
            SetFunction(L, meta, "__tostring", l => { KLua.FromIntPtr(l).PushString(FastGetCSObj(l, 1)?.ToString()); return 1; });
        }

        internal void SetTypeMeta(Type type, int metaRef) { typeMetas[type] = metaRef; }

        private void SetFunction(KLua L, int table, string name, Func<IntPtr, int> f)
        {
            table = L.AbsIndex(table);
            PushFunction(L, f);
            L.SetField(table, name);
        }

        // Pushes a Lua function that calls f (through the error-raising wrapper of the prelude).
        internal void PushFunction(KLua L, Func<IntPtr, int> f)
        {
            L.RawGetInteger(LuaRegistry.Index, Env.HelpersRef);
            L.GetField(-1, "wrap");
            L.PushInteger(functions.Count);
            functions.Add(f);
            L.PushCClosure(dispatch, 1);
            L.Call(1, 1);
            L.Remove(-2);
        }

        private static int Dispatch(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Func<IntPtr, int> f = translator.functions[(int)KLua.FromIntPtr(L).ToInteger(KLua.UpValueIndex(1))];
            try
            {
                return f(L);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
            }
        }

        public void Push(IntPtr L, object o)
        {
            KLua lua = KLua.FromIntPtr(L);
            switch (o)
            {
                case null: lua.PushNil(); return;
                case bool b: lua.PushBoolean(b); return;
                case string s: lua.PushString(s); return;
                case LuaBase lb: lb.Push(lua); return;
                case Enum _: lua.PushInteger(Convert.ToInt64(o)); return;
                case float _: case double _: case decimal _: lua.PushNumber(Convert.ToDouble(o)); return;
                case ulong u: lua.PushInteger((long)u); return;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case char _:
                    lua.PushInteger(Convert.ToInt64(o)); return;
            }
            int id;
            bool isRef = !o.GetType().IsValueType;
            if (isRef && ids.TryGetValue(o, out id))
            {
                lua.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (lua.RawGetInteger(-1, id) != LuaType.Nil) { lua.Remove(-2); return; }
                lua.Pop(2);
            }
            else
            {
                id = nextId++;
                objects[id] = o;
                if (isRef) ids[o] = id;
            }
            Marshal.WriteInt32(lua.NewUserData(4), id);
            int meta;
            lua.RawGetInteger(LuaRegistry.Index, typeMetas.TryGetValue(o.GetType(), out meta) ? meta : reflectMeta);
            lua.SetMetaTable(-2);
            if (!isRef) return;
            lua.RawGetInteger(LuaRegistry.Index, cacheRef);
            lua.PushCopy(-2);
            lua.RawSetInteger(-2, id);
            lua.Pop(1);
        }

        public object FastGetCSObj(IntPtr L, int index)
        {
            KLua lua = KLua.FromIntPtr(L);
            object o;
            if (lua.Type(index) != LuaType.UserData) return null;
            return objects.TryGetValue(Marshal.ReadInt32(lua.ToUserData(index)), out o) ? o : null;
        }

        public void Get<T>(IntPtr L, int index, out T v) { v = (T)GetObject(L, index, typeof(T)); }

        public object GetObject(IntPtr L, int index, Type type)
        {
            KLua lua = KLua.FromIntPtr(L);
            index = lua.AbsIndex(index);
            if (type.IsByRef) type = type.GetElementType();
            switch (lua.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                case LuaType.Boolean: return Cast(lua.ToBoolean(index), type);
                case LuaType.Number:
                    if (!lua.IsInteger(index)) return Cast(lua.ToNumber(index), type);
                    long n = lua.ToInteger(index);
                    return type == typeof(object) && n >= int.MinValue && n <= int.MaxValue ? (int)n : Cast(n, type);
                case LuaType.String: return Cast(lua.ToString(index, false), type);
                case LuaType.Function:
                    lua.PushCopy(index);
                    LuaFunction f = new LuaFunction(Env, lua.Ref(LuaRegistry.Index));
                    return typeof(Delegate).IsAssignableFrom(type) ? f.ToDelegate(type) : Cast(f, type);
                case LuaType.Table:
                    lua.PushCopy(index);
                    return Cast(new LuaTable(Env, lua.Ref(LuaRegistry.Index)), type);
                case LuaType.UserData: return Cast(FastGetCSObj(L, index), type);
            }
            throw new InvalidCastException("cannot convert a Lua " + lua.TypeName(index) + " to " + type);
        }

        // Whether the Lua value at index converts to type (used to pick among overloads).
        internal bool Assignable(KLua lua, int index, Type type)
        {
            if (type.IsByRef) type = type.GetElementType();
            if (type == typeof(object)) return true;
            switch (lua.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil: return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
                case LuaType.Boolean: return type == typeof(bool) || FindImplicit(typeof(bool), type) != null;
                case LuaType.Number: return IsNumber(type) || type.IsEnum || FindImplicit(typeof(double), type) != null;
                case LuaType.String: return type == typeof(string) || FindImplicit(typeof(string), type) != null;
                case LuaType.Function:
                    return type.IsAssignableFrom(typeof(LuaFunction)) || (typeof(Delegate).IsAssignableFrom(type) && type.GetMethod("Invoke") != null);
                case LuaType.Table: return type.IsAssignableFrom(typeof(LuaTable));
                case LuaType.UserData:
                    object o = FastGetCSObj(lua.Handle, index);
                    return o == null ? !type.IsValueType : type.IsInstanceOfType(o) || FindImplicit(o.GetType(), type) != null;
            }
            return false;
        }

        private static bool IsNumber(Type t) { return (t.IsPrimitive && t != typeof(bool) && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t == typeof(decimal); }

        private static object Cast(object v, Type type)
        {
            if (v == null || type.IsInstanceOfType(v)) return v;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(v));
            if (IsNumber(type) && IsNumber(v.GetType()))
            {
                // Lua floats go to integer types truncated, as a C cast does.
                if (v is double d && type != typeof(float) && type != typeof(double) && type != typeof(decimal)) v = (long)d;
                return Convert.ChangeType(v, type);
            }
            MethodInfo op = FindImplicit(v.GetType(), type);
            if (op != null) return op.Invoke(null, new[] { Cast(v, op.GetParameters()[0].ParameterType) });
            throw new InvalidCastException("cannot convert " + v.GetType() + " to " + type);
        }

        // An implicit operator from "from" to "to" (numbers match any numeric parameter: ObscuredInt from a Lua number).
        private static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (Type owner in new[] { to, from })
                foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != "op_Implicit" || m.ReturnType != to) continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    if (p.IsAssignableFrom(from) || (IsNumber(p) && IsNumber(from))) return m;
                }
            return null;
        }

        // ---- reflection access ----

        private int ObjIndex(IntPtr L)
        {
            object o = FastGetCSObj(L, 1);
            KLua lua = KLua.FromIntPtr(L);
            if (lua.Type(2) != LuaType.String) { lua.PushNil(); return 1; }
            return IndexMember(lua, o.GetType(), o, lua.ToString(2, false));
        }

        private int ObjNewIndex(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            object o = FastGetCSObj(L, 1);
            return SetMember(lua, o.GetType(), o, lua.ToString(2, false));
        }

        // Calling a C# delegate from Lua: d(args) calls its Invoke.
        private int ObjCall(IntPtr L)
        {
            Delegate d = FastGetCSObj(L, 1) as Delegate;
            if (d == null) return LuaDLL.Lua.luaL_error(L, "attempt to call a C# object that is not a delegate");
            return Invoke(L, new MethodBase[] { d.GetType().GetMethod("Invoke") }, 2, true, "Invoke");
        }

        private int ObjGc(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            int id = Marshal.ReadInt32(lua.ToUserData(1));
            lua.RawGetInteger(LuaRegistry.Index, cacheRef);
            // A newer userdata for the same object may already be in the cache: then the object stays.
            if (lua.RawGetInteger(-1, id) == LuaType.Nil)
            {
                object o;
                if (objects.TryGetValue(id, out o) && !o.GetType().IsValueType) ids.Remove(o);
                objects.Remove(id);
            }
            return 0;
        }

        // o == null: static members of t.
        internal int IndexMember(KLua lua, Type t, object o, string name)
        {
            BindingFlags flags = BindingFlags.Public | (o == null ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            FieldInfo field = t.GetField(name, flags);
            if (field != null) { Push(lua.Handle, field.GetValue(o)); return 1; }
            PropertyInfo prop = t.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            if (prop != null) { Push(lua.Handle, prop.GetValue(o)); return 1; }
            PushMethod(lua, t, name, o != null);
            return 1;
        }

        internal int SetMember(KLua lua, Type t, object o, string name)
        {
            BindingFlags flags = BindingFlags.Public | (o == null ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
            FieldInfo field = t.GetField(name, flags);
            if (field != null) { field.SetValue(o, GetObject(lua.Handle, 3, field.FieldType)); return 0; }
            PropertyInfo prop = t.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
            if (prop != null) { prop.SetValue(o, GetObject(lua.Handle, 3, prop.PropertyType)); return 0; }
            return LuaDLL.Lua.luaL_error(lua.Handle, "no settable member " + name + " in " + t);
        }

        // Pushes the function for t's public methods named name (nil when there are none); cached per type.
        private void PushMethod(KLua L, Type t, string name, bool instance)
        {
            int reference;
            if (!methodRefs.TryGetValue((t, name, instance), out reference))
            {
                BindingFlags flags = BindingFlags.Public | (instance ? BindingFlags.Instance : BindingFlags.Static | BindingFlags.FlattenHierarchy);
                List<MethodBase> methods = t.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition).Cast<MethodBase>().ToList();
                MethodInfo[] ext;
                if (instance && Extensions().TryGetValue(name, out ext))
                    methods.AddRange(ext.Where(m => m.GetParameters()[0].ParameterType.IsAssignableFrom(t)));
                MethodBase[] found = methods.ToArray();
                if (found.Length == 0) reference = -1;
                else
                {
                    PushFunction(L, l => Invoke(l, found, instance ? 2 : 1, instance, name));
                    reference = L.Ref(LuaRegistry.Index);
                }
                methodRefs[(t, name, instance)] = reference;
            }
            if (reference == -1) L.PushNil();
            else L.RawGetInteger(LuaRegistry.Index, reference);
        }

        // The game's public static extension methods (this assembly), by name.
        private static Dictionary<string, MethodInfo[]> Extensions()
        {
            return extensions ?? (extensions = typeof(ObjectTranslator).Assembly.GetTypes()
                .Where(t => t.IsAbstract && t.IsSealed && t.IsPublic)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .Where(m => m.IsDefined(typeof(ExtensionAttribute), false) && !m.IsGenericMethodDefinition)
                .GroupBy(m => m.Name).ToDictionary(g => g.Key, g => g.ToArray()));
        }

        // Calls the first of methods whose parameters take the Lua arguments from index first on.
        // instance: index 1 holds the object (the target, or the first argument of an extension method).
        internal int Invoke(IntPtr L, MethodBase[] methods, int first, bool instance, string name)
        {
            KLua lua = KLua.FromIntPtr(L);
            int count = lua.GetTop() - first + 1;
            object self = instance ? FastGetCSObj(L, 1) : null;
            foreach (MethodBase m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                int skip = instance && m.IsStatic ? 1 : 0;
                // Overloads match only when the argument count is exact, so this stub takes no
                // default values or params arrays, unlike xLua's reflection calls, which accept
                // both.
                if (ps.Length - skip != count) continue;
                bool ok = true;
                for (int i = 0; i < count && ok; i++) ok = Assignable(lua, first + i, ps[i + skip].ParameterType);
                if (!ok) continue;
                object[] args = new object[ps.Length];
                if (skip == 1) args[0] = self;
                for (int i = 0; i < count; i++) args[i + skip] = GetObject(L, first + i, ps[i + skip].ParameterType);
                object result = m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(m.IsStatic ? null : self, args);
                // Values written to ref or out parameters stay in args and are never pushed back
                // to Lua, unlike xLua, which returns them as extra results after the return value.
                if (m is MethodInfo mi && mi.ReturnType == typeof(void)) return 0;
                Push(L, result);
                return 1;
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + name);
        }

        // Pushes the class table of t (CS.Namespace.Type): static members by reflection, the call makes an instance.
        internal void PushClass(KLua L, Type t)
        {
            int reference;
            if (!ClassTables.TryGetValue(t, out reference))
            {
                L.NewTable();
                Push(L.Handle, t);  // as the wraps register it, for typeof(CS.X)
                L.SetField(-2, "UnderlyingSystemType");
                L.NewTable();
                PushFunction(L, l => Invoke(l, t.GetConstructors(), 2, false, t + " constructor"));
                L.SetField(-2, "__call");
                L.NewTable();
                L.NewTable();
                FinishClass(L, t);
                reference = ClassTables[t];
            }
            L.RawGetInteger(LuaRegistry.Index, reference);
        }

        // Stack: class table, its metatable, static getters, static setters. Pops them and keeps the class.
        internal void FinishClass(KLua L, Type t)
        {
            int top = L.GetTop();
            L.RawGetInteger(LuaRegistry.Index, Env.HelpersRef);
            L.GetField(-1, "clsmeta");
            for (int i = 3; i >= 0; i--) L.PushCopy(top - i);
            PushFunction(L, l => IndexMember(KLua.FromIntPtr(l), t, null, KLua.FromIntPtr(l).ToString(2, false)));
            PushFunction(L, l => SetMember(KLua.FromIntPtr(l), t, null, KLua.FromIntPtr(l).ToString(2, false)));
            L.Call(6, 0);
            L.Pop(1);
            L.PushCopy(top - 3);
            ClassTables[t] = L.Ref(LuaRegistry.Index);
            L.SetTop(top - 4);
        }

        // Lua's CS.<full name>: the class table of a loaded type, or nil (the prelude then makes a namespace table).
        internal int FindClass(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            string name = lua.ToString(1, false);
            // The game's assembly, the core library, then the assemblies the game references.
            Type t = typeof(ObjectTranslator).Assembly.GetType(name) ?? Type.GetType(name) ?? typeof(ObjectTranslator).Assembly
                .GetReferencedAssemblies().Select(a => Assembly.Load(a).GetType(name)).FirstOrDefault(x => x != null);
            if (t == null) lua.PushNil();
            else PushClass(lua, t);
            return 1;
        }
    }
}
