// Stand-in of UnityEngine assets (Resources, AssetBundle, TextAsset, placeholders) and the prefab/scene description loader, for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();
    }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored, and this stub's Texture2D keeps no pixels, unlike
        /// Unity, which allocates a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
        internal Texture2D() { }
        /// <summary>
        /// SetPixel and Apply do nothing in this stub, whereas Unity writes the pixel and then
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }
    public class AudioClip : Object { }
    /// <summary>
    /// This stub always returns a new Shader with the asked name, while Unity's Shader.Find returns
    /// null when no shader of that name exists.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        /// <summary>
        /// This does nothing in this stub, whereas Unity recomputes the mesh's bounding box from
        /// its vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// This is always true in this stub, so a yield or a poll never waits, unlike Unity, where
        /// it stays false until the operation finishes.
        /// </summary>
        public bool isDone => true;
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> Loading = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Reads <Host.ResourcesPath>/<path>.<any extension>; a .prefab description becomes a template GameObject.
        public static Object Load(string path)
        {
            if (Cache.TryGetValue(path, out var o) && o != null) return o;
            var root = Host.ResourcesPath;
            if (root == null || Loading.Contains(path)) return null;
            var full = Path.Combine(root, path);
            var dir = Path.GetDirectoryName(full);
            var nm = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == nm || Path.GetFileName(f) == nm);
            if (file == null) return null;
            Loading.Add(path);
            try { o = Prefabs.Make(nm, Path.GetExtension(file), File.ReadAllBytes(file), Load); }
            finally { Loading.Remove(path); }
            return Cache[path] = o;
        }

        /// <summary>
        /// Nothing is freed in this stub, whereas Unity unloads assets that nothing references any
        /// more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // Stand-in format: a zip of the same kind of files as under Resources; mainAsset is the first entry.
    public class AssetBundle : Object
    {
        readonly List<(string path, string ext, byte[] data)> _entries = new List<(string, string, byte[])>();
        readonly Dictionary<int, Object> _loaded = new Dictionary<int, Object>();
        bool _unloaded;

        internal static AssetBundle FromBytes(byte[] data)
        {
            try
            {
                var b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        var ms = new MemoryStream();
                        using (var s = e.Open()) s.CopyTo(ms);
                        var ext = Path.GetExtension(e.FullName);
                        b._entries.Add((e.FullName.Substring(0, e.FullName.Length - ext.Length), ext, ms.ToArray()));
                    }
                return b;
            }
            catch (InvalidDataException) { Debug.LogError("AssetBundle: data is not a bundle"); return null; }
        }

        int Index(string name)
        {
            int i = _entries.FindIndex(e => string.Equals(e.path, name, StringComparison.OrdinalIgnoreCase));
            return i >= 0 ? i : _entries.FindIndex(e => string.Equals(Path.GetFileName(e.path), name, StringComparison.OrdinalIgnoreCase));
        }

        Object Get(int i)
        {
            if (i < 0 || _unloaded) return null;
            if (_loaded.TryGetValue(i, out var o)) return o;
            var e = _entries[i];
            return _loaded[i] = Prefabs.Make(Path.GetFileName(e.path), e.ext, e.data, p => { int j = Index(p); return j >= 0 ? Get(j) : Resources.Load(p); });
        }

        static Object As(Object o, Type type) =>
            o == null || type.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetExisting(type) : null;

        public Object mainAsset => Get(_entries.Count > 0 ? 0 : -1);
        public bool Contains(string name) => Index(name) >= 0;
        public Object Load(string name) => Get(Index(name));
        public Object Load(string name, Type type) => As(Load(name), type);
        public Object[] LoadAll() => Enumerable.Range(0, _entries.Count).Select(Get).Where(o => o != null).ToArray();
        public Object[] LoadAll(Type type) => LoadAll().Select(o => As(o, type)).Where(o => o != null).ToArray();
        /// <summary>
        /// The name and type are ignored and nothing is loaded in this stub, whereas Unity loads
        /// the named asset in the background and exposes it on the request.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest();
        public static AssetBundleCreateRequest CreateFromMemory(byte[] data) => new AssetBundleCreateRequest { assetBundle = FromBytes(data) };

        public void Unload(bool all)
        {
            _unloaded = true;
            if (all)
                foreach (var o in _loaded.Values) Engine.DestroyNow(o);
            _loaded.Clear();
        }
    }

    // Prefab/scene description, one item a line ('#' starts a comment):
    //   <Type>  |  inactive [<Child/Path>]  |  [<Child/Path>:]<Type>.<field> = Prefab/Path (asset ref) or "literal"  |  child <Path/Name>: <Type>, <Type>
    //   (an inspector field takes the child named after it, if the description makes one; a value may name a child path, e.g. for arrays, or "." the root;
    //   a Vector3 is "x,y,z", e.g. Transform.localPosition = "180,0,0")
    internal static class Prefabs
    {
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        internal static Object Make(string name, string ext, byte[] data, Func<string, Object> resolve)
        {
            switch (ext.ToLowerInvariant())
            {
                case ".prefab": return Build(Encoding.UTF8.GetString(data), name, resolve);
                case ".png": case ".jpg": case ".jpeg": case ".tga": return new Texture2D { name = name };
                case ".wav": case ".mp3": case ".ogg": return new AudioClip { name = name };
                default: return new TextAsset(name, data);
            }
        }

        // Builds a template (asset) GameObject: not in the scene, no messages until instantiated or placed.
        internal static GameObject Build(string text, string name, Func<string, Object> resolve)
        {
            var root = new GameObject(name, true);
            var sets = new List<(string type, string field, string value)>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line[0] == '#') continue;
                if (line.StartsWith("child "))
                {
                    var rest = line.Substring(6);
                    int colon = rest.IndexOf(':');
                    var go = root;
                    foreach (var seg in (colon < 0 ? rest : rest.Substring(0, colon)).Trim().Split('/'))
                    {
                        var t = go.transform.Find(seg);
                        if (t == null) { var n = new GameObject(seg, false); go.transform.Adopt(n.transform); t = n.transform; }
                        go = t.gameObject;
                    }
                    if (colon >= 0)
                        foreach (var tn in rest.Substring(colon + 1).Split(','))
                            if (tn.Trim().Length > 0) Add(go, tn.Trim());
                }
                else if (eq > 0)
                {
                    var lhs = line.Substring(0, eq).Trim(); // [Child/Path:]Type.field
                    int dot = lhs.LastIndexOf('.');
                    if (dot > 0) sets.Add((lhs.Substring(0, dot), lhs.Substring(dot + 1), line.Substring(eq + 1).Trim()));
                }
                else if (line == "inactive" || line.StartsWith("inactive ")) // saved inactive (activated by its user)
                    (line.Length > 9 ? root.transform.Find(line.Substring(9).Trim()).gameObject : root)._activeSelf = false;
                else Add(root, line);
            }
            foreach (var (path, field, value) in sets)
            {
                int colon = path.IndexOf(':');
                var tn = path.Substring(colon + 1);
                var owner = colon < 0 ? root : root.transform.Find(path.Substring(0, colon))?.gameObject;
                var t = FindType(tn);
                var c = t == null || owner == null ? null : owner.GetExisting(t) ?? Add(owner, tn);
                if (c != null) Assign(c, field, value, p => p == "." ? root : (Object)root.transform.Find(p)?.gameObject ?? resolve(p)); // "." the root, a child path of this prefab, else an asset
            }
            foreach (var g in root.Walk(false).ToList())
                foreach (var c in g._components.ToArray()) Fill(c);
            return root;
        }

        static Component Add(GameObject go, string typeName)
        {
            var t = FindType(typeName);
            if (t == null) { Debug.LogError("Prefab: unknown type " + typeName); return null; }
            return go.GetExisting(t) ?? go.AddComponent(t);
        }

        internal static Type FindType(string name)
        {
            if (Types.TryGetValue(name, out var t) && t != null) return t;
            foreach (var a in Engine.Assemblies())
                if ((t = a.GetType(name) ?? a.GetType("UnityEngine." + name)) != null) break;
            return Types[name] = t;
        }

        static void Assign(Component c, string field, string value, Func<string, Object> resolve)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = null;
            PropertyInfo p = null;
            for (var t = c.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(field, all | BindingFlags.DeclaredOnly);
                p = f == null ? t.GetProperty(field, all | BindingFlags.DeclaredOnly) : null;
            }
            var ft = f?.FieldType ?? (p?.CanWrite == true ? p.PropertyType : null);
            if (ft == null) { Debug.LogError("Prefab: no field " + c.GetType() + "." + field); return; }
            try
            {
                var v = Parse(value, ft, resolve);
                if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
            }
            catch (Exception e) { Debug.LogError("Prefab: " + c.GetType() + "." + field + ": " + e.Message); }
        }

        static object Parse(string value, Type ft, Func<string, Object> resolve)
        {
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                var s = value.Substring(1, value.Length - 2);
                if (ft == typeof(Vector3)) { var n = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(n[0], n[1], n[2]); }
                return ft == typeof(string) ? s : ft.IsEnum ? Enum.Parse(ft, s, true) : Convert.ChangeType(s, ft, CultureInfo.InvariantCulture);
            }
            var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (et != null)
            {
                var items = value.Split(',').Select(x => Parse(x.Trim(), et, resolve)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                Array.Copy(items, arr, items.Length);
                return ft.IsArray ? arr : Activator.CreateInstance(ft, arr);
            }
            if (!typeof(Object).IsAssignableFrom(ft)) return Parse("\"" + value + "\"", ft, resolve);
            var o = resolve(value);
            var r = o is GameObject g && typeof(Component).IsAssignableFrom(ft) ? g.GetExisting(ft) : ft.IsInstanceOfType(o) ? o : null;
            if (r == null) Debug.LogError("Prefab: cannot find " + ft.Name + " at " + value);
            return r;
        }

        // Fields declared by the game's own classes (not the stand-ins'), that Unity would serialize.
        static IEnumerable<FieldInfo> GameFields(Component c)
        {
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Cloner.IsSerialized(f)) yield return f;
        }

        // As Unity's serializer leaves them: null strings, arrays and lists become empty.
        internal static void Defaults(Component c)
        {
            foreach (var f in GameFields(c))
            {
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        // Inspector fields left unset get a blank child object named after the field.
        internal static void Fill(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            var go = c.gameObject;
            int depth = 0;
            for (var t = go.transform; t != null && t.gameObject._blank; t = t._parent) depth++;
            foreach (var f in GameFields(c))
            {
                var ft = f.FieldType;
                bool isGo = ft == typeof(GameObject), isComp = typeof(Component).IsAssignableFrom(ft) && (ft == typeof(Transform) || GameObject.CanAdd(ft));
                if (!(isGo || isComp) || f.IsDefined(typeof(HideInInspector)) || f.Name.EndsWith("k__BackingField") || (Object)f.GetValue(c) != null) continue;
                if (isComp && go._blank)
                {
                    var up = go.transform._parent;
                    while (up != null && up.gameObject.GetExisting(ft) == null) up = up._parent;
                    if (up != null) { f.SetValue(c, up.gameObject.GetExisting(ft)); continue; }
                }
                var named = go.transform.Find(f.Name)?.gameObject; // a child the description names after the field
                if (depth >= 4 && named == null) continue;
                var child = named ?? new GameObject(f.Name, false) { _blank = true };
                if (named == null) go.transform.Adopt(child.transform);
                f.SetValue(c, isGo ? child : ft == typeof(Transform) ? child.transform : (object)(child.GetExisting(ft) ?? child.AddComponent(ft)));
            }
        }
    }
}
