// Stand-in of NGUI's layout and helpers (UIGrid, UITable, UIDraggablePanel, SpringPanel, UIDragObject, NGUIMath, NGUITools) for running the game's scripts outside Unity (not NGUI's code).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 100f;
    public float cellHeight = 100f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // The active children go one cell each along a row.
    public void Reposition()
    {
        int x = 0;
        foreach (Transform t in NGUITools.Children(transform))
            t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
    }
}

public class UITable : MonoBehaviour
{
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    public List<Transform> children { get { return NGUITools.Children(transform); } }

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Each child takes the size of its widgets plus padding, one after another along a row.
    public void Reposition()
    {
        float x = 0f;
        foreach (Transform t in children)
        {
            Vector3 min, max, s = t.localScale;
            NGUIMath.Relative(t, t, out min, out max);
            min = new Vector3(min.x * s.x, min.y * s.y, 0f);
            max = new Vector3(max.x * s.x, max.y * s.y, 0f);
            t.localPosition = new Vector3(x + padding.x - min.x, -padding.y - max.y, t.localPosition.z);
            x += max.x - min.x + padding.x * 2f;
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
    // Not in stock NGUI: the game's copy kept the farthest the panel may scroll on each axis.
    public Vector2 maxClippingOffset;

    public void ResetPosition()
    {
        UIPanel panel = NGUITools.Get<UIPanel>(gameObject);
        if (panel != null) panel.ScrollToTopLeft();
    }
}

// Eases a panel to a target position over game time, scrolling its clip area along.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;
    Vector3 _target;
    float _strength;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = NGUITools.Get<SpringPanel>(go);
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp._target = pos;
        sp._strength = strength;
        sp.onFinished = null;
        sp._last = -1f;
        sp.enabled = true;
        return sp;
    }

    float _last = -1f;

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = before + (_target - before) * (1f - (float)System.Math.Exp(-_strength * NGUITools.RealDelta(ref _last)));
        Vector3 left = _target - after;
        bool done = left.x * left.x + left.y * left.y + left.z * left.z < 0.0001f;
        if (done) after = _target;
        UIPanel panel = NGUITools.Get<UIPanel>(gameObject);
        if (panel != null) panel.MoveBy(after - before);
        else transform.localPosition = after;
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

// Moves target along a drag, times scale per axis; one screen pixel is one unit (the stand-in has no UIRoot scaling).
public class UIDragObject : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;

    void OnDrag(Vector2 delta)
    {
        if (enabled && target != null) target.localPosition += Vector3.Scale(delta, scale);
    }
}

public static class NGUIMath
{
    // Bounds, in root's space, of the widgets under child. A widget's size is its scale (pivot in the middle).
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        Vector3 min, max;
        Relative(root, child, out min, out max);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    internal static bool Relative(Transform root, Transform child, out Vector3 min, out Vector3 max)
    {
        min = max = Vector3.zero;
        bool any = false;
        foreach (UIWidget w in child.gameObject.GetComponentsInChildren<UIWidget>())
        {
            for (int i = 0; i < 2; i++)
            {
                Vector3 p = i == 0 ? new Vector3(-0.5f, -0.5f, 0f) : new Vector3(0.5f, 0.5f, 0f);
                for (Transform t = w.transform; t != null && t != root; t = t.parent)
                {
                    Vector3 s = t.localScale;
                    p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
                }
                if (!any) { min = max = p; any = true; continue; }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        return any;
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    // Both ends included.
    public static int RandomRange(int min, int max)
    {
        return min == max ? min : UnityEngine.Random.Range(min, max + 1);
    }

    // Removes colour codes: [RRGGBB] and [-].
    public static string StripSymbols(string text)
    {
        return text == null ? null : Regex.Replace(text, @"\[(?:[0-9A-Fa-f]{6}|-)\]", "");
    }

    // Detached at once, so a grid or table repositioned this frame no longer counts it.
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null) UnityEngine.Object.DestroyImmediate(obj);
    }

    public static T[] FindActive<T>() where T : Component
    {
        var list = new List<T>();
        foreach (GameObject root in Engine.Roots.ToArray()) list.AddRange(root.GetComponentsInChildren<T>());
        return list.ToArray();
    }

    public static void MakePixelPerfect(Transform t)
    {
        foreach (UIWidget w in t.gameObject.GetComponentsInChildren<UIWidget>()) w.MakePixelPerfect();
    }

    // Unscaled time since the caller's last frame (NGUI's animations ignore Time.timeScale).
    internal static float RealDelta(ref float last)
    {
        float now = Time.realtimeSinceStartup;
        float d = last < 0f ? 0f : Mathf.Min(now - last, 0.25f);
        last = now;
        return d;
    }

    // The component on go itself, or null (never adds one).
    internal static T Get<T>(GameObject go) where T : Component
    {
        return go.GetExisting(typeof(T)) as T;
    }

    // The active children, in order.
    internal static List<Transform> Children(Transform t)
    {
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf) list.Add(c);
        }
        return list;
    }
}
