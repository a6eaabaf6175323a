// Stand-in of UnityEngine.AndroidJavaClass/AndroidJavaObject for running the game's scripts outside Unity (not Unity's code).
// A C# class marked [JavaClass("java.class.Name")] stands in for that Java class; its public static members are called by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> _classes;
        readonly Type _type;
        readonly string _className;

        internal AndroidJavaObject(string className)
        {
            _className = className;
            if (_classes == null || !_classes.ContainsKey(className))
                _classes = Engine.Assemblies().SelectMany(Types)
                    .Select(t => (t, a: t.GetCustomAttribute<JavaClassAttribute>())).Where(x => x.a != null)
                    .GroupBy(x => x.a.Name).ToDictionary(g => g.Key, g => g.First().t);
            // An unknown class only logs an error and leaves every later call giving null or
            // default, where Unity throws an AndroidJavaException.
            if (!_classes.TryGetValue(className, out _type)) Debug.LogError("AndroidJavaClass: no stand-in for " + className);
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => As<ReturnType>(Call(methodName, args));

        static T As<T>(object v) => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));

        object Call(string methodName, object[] args)
        {
            if (_type == null) return null;
            args ??= new object[] { null };
            var m = _type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.Name == methodName && Fits(x.GetParameters(), args))
                ?? (args.Length == 1 && args[0] == null ? _type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes) : null);
            // A missing method, or an exception thrown inside one, is logged and gives null, where
            // Unity throws an AndroidJavaException in both cases.
            if (m == null) { Debug.LogError("AndroidJavaClass: " + _className + " has no method " + methodName + "/" + args.Length); return null; }
            try { return m.Invoke(null, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static bool Fits(ParameterInfo[] ps, object[] args) =>
            ps.Length == args.Length && ps.Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(x => x);

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Java's way back to C#: the message reaches the named GameObject on the next frame.
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string gameObjectName, string methodName, string message) =>
            Engine.Sends.Add((gameObjectName, methodName, message));
    }
}
