// Stand-in of UnityEngine.MonoBehaviour, coroutines and by-name messages for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            Msg.Send(this, methodName, value, value != null, out var r);
            // A name with no such method gives null here with no message, whereas Unity logs an
            // error that the coroutine couldn't be started.
            return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float rate) =>
            Engine.Invokes.Add(new Engine.Invocation { Owner = this, Name = methodName, Time = Engine.GameTime + time, Rate = rate });
        public void CancelInvoke(string methodName)
        {
            foreach (var i in Engine.Invokes)
                if (i.Owner == this && i.Name == methodName) i.Cancelled = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal bool Done;
        internal object Wait;
        internal int YieldFrame;
        internal float WakeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    // Unity messages are found by name on the script's class and its bases, any access level.
    internal static class Msg
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> Cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            var arities = new HashSet<int>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && !m.IsGenericMethodDefinition && arities.Add(n)) list.Add(m);
                }
            return Cache[(type, name)] = list.ToArray();
        }

        internal static object Call(MonoBehaviour mb, string name) { Send(mb, name, null, false, out var r); return r; }

        // Calls the method if the script has it; false if it has none.
        internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg, out object result)
        {
            result = null;
            var ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            var zero = Array.Find(ms, m => m.GetParameters().Length == 0);
            var one = Array.Find(ms, m => m.GetParameters().Length == 1);
            var pt = one?.GetParameters()[0].ParameterType;
            var pick = one != null && (hasArg ? Accepts(pt, arg) : zero == null) ? one : zero ?? one;
            object[] args = null;
            if (pick == one)
                args = new[] { hasArg && Accepts(pt, arg) ? Convert(pt, arg) : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            try { result = pick.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static bool Accepts(Type p, object arg) =>
            arg == null ? !p.IsValueType : p.IsInstanceOfType(arg) || (p.IsPrimitive && arg is IConvertible && arg.GetType().IsPrimitive);
        static object Convert(Type p, object arg) => arg == null || p.IsInstanceOfType(arg) ? arg : System.Convert.ChangeType(arg, p);
    }
}
