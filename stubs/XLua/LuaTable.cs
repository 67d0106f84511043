// Stand-ins for xLua's LuaBase, LuaTable and LuaFunction: C# handles of Lua values (a reference in
// the Lua registry). A Lua function asked for as a delegate type (Action, Func<...>, the game's
// [CSharpCallLua] delegates) becomes a delegate built with System.Linq.Expressions over one
// "call with object[] arguments" method.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public abstract class LuaBase
    {
        protected readonly LuaEnv env;
        protected readonly int reference;

        protected LuaBase(LuaEnv env, int reference)
        {
            this.env = env;
            this.reference = reference;
        }

        ~LuaBase()
        {
            // Finalizers run on another thread: the reference is released by the next Tick.
            if (!env.Disposed) env.RefsToRelease.Enqueue(reference);
        }

        internal void Push(KLua L) { L.RawGetInteger(LuaRegistry.Index, reference); }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(LuaEnv env, int reference) : base(env, reference) { }

        public T Get<T>(string key) { return Lookup<T>(key, false); }

        // "a.b.c": null (default) when any step is missing or not a table.
        public T GetInPath<T>(string path) { return Lookup<T>(path, true); }

        // After Dispose (a save at shutdown may still ask) every lookup finds nothing.
        private T Lookup<T>(string key, bool path)
        {
            if (env.Disposed) return default(T);
            KLua L = env.L;
            int top = env.BeginCall();
            L.RawGetInteger(LuaRegistry.Index, env.HelpersRef);
            L.GetField(-1, "get");
            L.Remove(-2);
            Push(L);
            L.PushString(key);
            L.PushBoolean(path);
            env.EndCall(top, 3, 1);
            try
            {
                return (T)env.Translator.GetObject(L.Handle, -1, typeof(T));
            }
            finally
            {
                L.SetTop(top);
            }
        }
    }

    public class LuaFunction : LuaBase
    {
        private static readonly ConcurrentDictionary<Type, Func<LuaFunction, Delegate>> factories = new ConcurrentDictionary<Type, Func<LuaFunction, Delegate>>();

        public LuaFunction(LuaEnv env, int reference) : base(env, reference) { }

        public object[] Call(params object[] args)
        {
            if (env.Disposed) return new object[0];
            int top = PushCall(args);
            env.EndCall(top, args.Length, -1);
            return env.Results(top);
        }

        // The body of every delegate made from this function: the first result converted to ret.
        // After the environment is disposed a call does nothing (objects may still hold delegates).
        internal object CallAs(object[] args, Type ret)
        {
            bool none = ret == typeof(void);
            if (env.Disposed) return none || !ret.IsValueType ? null : Activator.CreateInstance(ret);
            int top = PushCall(args);
            env.EndCall(top, args.Length, none ? 0 : 1);
            try
            {
                return none ? null : env.Translator.GetObject(env.L.Handle, -1, ret);
            }
            finally
            {
                env.L.SetTop(top);
            }
        }

        private int PushCall(object[] args)
        {
            int top = env.BeginCall();
            Push(env.L);
            foreach (object arg in args) env.Translator.Push(env.L.Handle, arg);
            return top;
        }

        internal Delegate ToDelegate(Type delegateType)
        {
            Delegate d = factories.GetOrAdd(delegateType, MakeFactory)(this);
            env.Delegates.Add(new WeakReference(d));
            return d;
        }

        // fn => (p0, p1, ...) => (R)fn.CallAs(new object[] { p0, p1, ... }, typeof(R))
        private static Func<LuaFunction, Delegate> MakeFactory(Type delegateType)
        {
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            ParameterExpression fn = Expression.Parameter(typeof(LuaFunction), "fn");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Call(fn, typeof(LuaFunction).GetMethod(nameof(CallAs), BindingFlags.NonPublic | BindingFlags.Instance),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))),
                Expression.Constant(invoke.ReturnType, typeof(Type)));
            if (invoke.ReturnType != typeof(void)) body = Expression.Convert(body, invoke.ReturnType);
            return Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(delegateType, body, ps), fn).Compile();
        }
    }
}
