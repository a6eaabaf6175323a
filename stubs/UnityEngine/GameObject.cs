// Stand-in of UnityEngine.GameObject, Component and Behaviour for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _asset, _blank, _keep; // _blank: made by the prefab loader's auto-fill
        readonly Transform _transform;

        public GameObject() : this("GameObject") { }
        public GameObject(string name) : this(name, false) => Engine.Roots.Add(this);
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        // Not placed in the scene: used for asset templates (asset = true) and for parts of trees being built.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _asset = asset;
            _transform = new Transform();
            Attach(_transform);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
        internal bool IsAsset => _transform.root.gameObject._asset;
        internal bool Live => !_destroyed && activeInHierarchy && !IsAsset;
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c) { c._gameObject = this; _components.Add(c); }

        public T AddComponent<T>() => (T)(object)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            if (!CanAdd(t)) { Debug.LogError("AddComponent: cannot add " + t); return null; }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetExisting(r.Required) == null) AddComponent(r.Required);
            var c = Engine.Create(t);
            Attach(c);
            Prefabs.Defaults(c);
            if (_blank) Prefabs.Fill(c);
            if (c is MonoBehaviour mb) Engine.RefreshOne(mb);
            return c;
        }

        internal static bool CanAdd(Type t) => t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform) && !t.ContainsGenericParameters;

        // For stand-ins: finds a component without the blank-object auto-add.
        internal Component GetExisting(Type t) => _components.FirstOrDefault(c => t.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            var c = GetExisting(type);
            // On an object made by the prefab loader's auto-fill, a missing component is added and
            // returned here, while Unity's GetComponent returns null when the component is absent.
            if (c == null && _blank && CanAdd(type)) c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type) => _components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        internal Component GetComponentInChildren(Type t)
        {
            var c = Walk(true).Select(g => g.GetExisting(t)).FirstOrDefault(x => x != null);
            // As with GetComponent, a blank auto-filled object gets the component added when none
            // is found, where Unity would return null.
            if (c == null && _blank && CanAdd(t)) c = AddComponent(t);
            return c;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Walk(!includeInactive).SelectMany(g => g._components).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent)
                if (t.gameObject.GetExisting(typeof(T)) is Component c) return (T)(object)c;
            return default;
        }

        // Depth-first over this object and its descendants; activeOnly skips inactive objects (as Unity's *InChildren do).
        internal IEnumerable<GameObject> Walk(bool activeOnly)
        {
            if (activeOnly && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in _transform._children.ToArray())
                foreach (var g in ch.gameObject.Walk(activeOnly)) yield return g;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage: nothing on " + name + " answers " + methodName);
        }

        internal void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = _transform; t != null; t = t._parent)
                any |= t.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards: nothing on " + name + " or above answers " + methodName);
        }

        internal bool Deliver(string methodName, object value)
        {
            if (!Live) return false;
            bool any = false;
            foreach (var mb in _components.OfType<MonoBehaviour>().ToArray())
                if (!mb._destroyed && Msg.Send(mb, methodName, value, value != null, out _)) any = true;
            return any;
        }

        public static GameObject Find(string name)
        {
            // Here a leading '/' is dropped and the first segment may match an active object at
            // any depth, while Unity's Find with a leading '/' searches only among root objects.
            var segs = name.Trim('/').Split('/');
            var rest = string.Join("/", segs.Skip(1));
            foreach (var r in Engine.Roots.ToArray())
                foreach (var g in r.Walk(true))
                    if (g.name == segs[0] && !g.IsAsset)
                    {
                        var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        internal override string GetName() => _gameObject?.name;
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public Component GetComponentInChildren(Type t) => _gameObject.GetComponentInChildren(t);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();

        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.RefreshOne(mb);
            }
        }
    }
}
