// Stand-in of LuaInterface (LuaState, LuaFunction, LuaTable, ObjectTranslator, CodeGeneration) for running the game's scripts outside Unity (not LuaInterface's code); hands on to NLua.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        internal readonly NLua.Lua Lua = new NLua.Lua();

        public LuaState() { Lua.LoadCLRPackage(); }
        public object[] DoString(string chunk) { return Wrap(Lua.DoString(chunk), Lua); }
        public object this[string path] { get { return Wrap(Lua[path], Lua); } set { Lua[path] = value; } }
        public void Dispose() { Lua.Dispose(); }

        // NLua values → this namespace's types (a new registry reference to the same Lua value)
        internal static object Wrap(object o, NLua.Lua lua)
        {
            if (o is LuaTable || o is LuaFunction) return o;
            if (o is NLua.LuaTable t) { var r = Ref(t, lua); t.Dispose(); return new LuaTable(r, lua); }
            if (o is NLua.LuaFunction f) { var r = Ref(f, lua); f.Dispose(); return new LuaFunction(r, lua); }
            return o;
        }
        internal static object[] Wrap(object[] a, NLua.Lua lua) { if (a != null) for (int i = 0; i < a.Length; i++) a[i] = Wrap(a[i], lua); return a; }
        static int Ref(object o, NLua.Lua lua) { lua.Push(o); return lua.State.Ref(LuaRegistry.Index); }
    }

    public class LuaFunction : NLua.LuaFunction
    {
        readonly NLua.Lua _lua;
        public LuaFunction(int reference, NLua.Lua lua) : base(reference, lua) { _lua = lua; }
        public new object[] Call(params object[] args) { return LuaState.Wrap(base.Call(args ?? new object[0]), _lua); }
    }

    public class LuaTable : NLua.LuaTable
    {
        readonly NLua.Lua _lua;
        public LuaTable(int reference, NLua.Lua lua) : base(reference, lua) { _lua = lua; }
        public new object this[string field] { get { return LuaState.Wrap(base[field], _lua); } set { base[field] = value; } }
        public new IDictionaryEnumerator GetEnumerator()
        {
            var d = new Dictionary<object, object>();
            var e = base.GetEnumerator();
            while (e.MoveNext()) d[e.Key] = LuaState.Wrap(e.Value, _lua);
            return d.GetEnumerator();
        }
    }

    public class ObjectTranslator
    {
        readonly NLua.Lua _lua;
        internal ObjectTranslator(NLua.Lua lua) { _lua = lua; }
        public LuaFunction getFunction(IntPtr luaState, int stackPos) { return new LuaFunction(Ref(luaState, stackPos), _lua); }
        public LuaTable getTable(IntPtr luaState, int stackPos) { return new LuaTable(Ref(luaState, stackPos), _lua); }
        static int Ref(IntPtr l, int i) { var s = KeraLua.Lua.FromIntPtr(l); s.PushCopy(i); return s.Ref(LuaRegistry.Index); }
    }

    public class CodeGeneration
    {
        public static readonly CodeGeneration Instance = new CodeGeneration();

        // a delegate of the given type calling the Lua function, its first result converted to the return type
        public Delegate GetDelegate(Type delegateType, LuaFunction fn)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(Expression.Constant(fn), typeof(LuaFunction).GetMethod("Call"),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
                call = Expression.Call(typeof(CodeGeneration).GetMethod(nameof(First), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(invoke.ReturnType), call);
            return Expression.Lambda(delegateType, call, ps).Compile();
        }

        // an instance of the interface whose methods call the table's functions of the same name (table as self)
        public object GetClassInstance(Type klass, LuaTable table)
        {
            var proxy = DispatchProxy.Create(klass, typeof(TableProxy));
            ((TableProxy)proxy).Table = table;
            return proxy;
        }

        static T First<T>(object[] r)
        {
            var v = r != null && r.Length > 0 ? r[0] : null;
            return v == null ? default(T) : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
        }

        public class TableProxy : DispatchProxy
        {
            public LuaTable Table;
            protected override object Invoke(MethodInfo m, object[] args)
            {
                var fn = Table[m.Name] as LuaFunction;
                var r = fn == null ? null : fn.Call(new object[] { Table }.Concat(args ?? new object[0]).ToArray());
                var v = r != null && r.Length > 0 ? r[0] : null;
                if (m.ReturnType == typeof(void)) return null;
                if (v == null) return m.ReturnType.IsValueType ? Activator.CreateInstance(m.ReturnType) : null;
                return m.ReturnType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, m.ReturnType);
            }
        }
    }
}
