// Stand-in of iTween for running the game's scripts outside Unity (not iTween's code).
// Each call adds an iTween component to the target; it runs over game time in Update, then sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget" or the target, and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween is kept in one static list that Count prunes and Stop walks. Each component waits out
/// its delay and fixes its start and end in Begin. Every frame after that, it turns elapsed over
/// time into progress from 0 to 1 and writes the eased value back to the transform.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these ease and loop types exist here, while iTween has many more, pingPong looping
    /// among them.
    /// </summary>
    public enum EaseType { linear, easeInCubic, easeOutCubic, easeInExpo, easeOutExpo, easeInBack, easeInOutCirc, easeInOutElastic, spring }
    public enum LoopType { none, loop }

    enum Kind { Move, Rotate, Scale, Shake, Punch }

    static readonly List<iTween> Running = new List<iTween>();

    Kind _kind;
    bool _add, _local, _started, _dead;
    Vector3 _value, _from, _to;
    float _time = 1f, _delay, _speed, _elapsed;
    EaseType _ease = EaseType.linear;
    LoopType _loop = LoopType.none;
    string _onComplete;
    GameObject _onCompleteTarget;
    object _onCompleteParams;

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false, "position"); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true, "amount"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false, "rotation"); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true, "amount"); }
    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true, "amount"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, true, "amount"); }

    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, new Hashtable { { "amount", amount }, { "time", time } }, Kind.Punch, true, "amount");
    }

    public static int Count()
    {
        Running.RemoveAll(t => t == null || t._dead);
        return Running.Count;
    }

    public static void Stop()
    {
        foreach (iTween t in Running.ToArray()) t.Kill();
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in Running.ToArray())
            if (t != null && t.gameObject == target) t.Kill();
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, bool add, string key)
    {
        if (target == null) return;
        iTween t = target.AddComponent<iTween>();
        t._kind = kind;
        t._add = add;
        t._value = args[key] is Vector3 v ? v : Vector3.zero;
        t._local = args["islocal"] != null && Convert.ToBoolean(args["islocal"]);
        if (args["time"] != null) t._time = Convert.ToSingle(args["time"]);
        if (args["speed"] != null) t._speed = Convert.ToSingle(args["speed"]);
        if (args["delay"] != null) t._delay = Convert.ToSingle(args["delay"]);
        if (args["easetype"] != null) t._ease = args["easetype"] is EaseType e ? e : Enum.TryParse(args["easetype"].ToString(), out EaseType pe) ? pe : EaseType.linear;
        if (args["looptype"] != null) t._loop = args["looptype"] is LoopType l ? l : Enum.TryParse(args["looptype"].ToString(), out LoopType pl) ? pl : LoopType.none;
        t._onComplete = args["oncomplete"] as string;
        t._onCompleteTarget = args["oncompletetarget"] as GameObject;
        t._onCompleteParams = args["oncompleteparams"];
        Running.Add(t);
    }

    void Kill()
    {
        _dead = true;
        Running.Remove(this);
        if (this != null) Destroy(this);
    }

    void Update()
    {
        if (_dead) return;
        float dt = Time.deltaTime;
        if (!_started)
        {
            _delay -= dt;
            if (_delay > 0f) return;
            _started = true;
            Begin();
        }
        _elapsed += dt;
        float p = _time > 0f ? Mathf.Min(_elapsed / _time, 1f) : 1f;
        Apply(p);
        if (p < 1f) return;
        if (_loop == LoopType.loop) { _elapsed = 0f; return; }
        Kill();
        if (!string.IsNullOrEmpty(_onComplete))
            (_onCompleteTarget != null ? _onCompleteTarget : gameObject).SendMessage(_onComplete, _onCompleteParams, SendMessageOptions.DontRequireReceiver);
    }

    // From and to are taken when the delay is over; speed (units or degrees per second) overrides time.
    void Begin()
    {
        _from = Get();
        _to = _kind == Kind.Shake || _kind == Kind.Punch ? _from : _add ? _from + _value : _value;
        if (_kind == Kind.Rotate && !_add)
            _to = new Vector3(_from.x + Turn(_to.x - _from.x), _from.y + Turn(_to.y - _from.y), _from.z + Turn(_to.z - _from.z));
        if (_speed > 0f)
        {
            Vector3 d = _add ? _value : _to - _from;
            _time = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z) / _speed;
        }
    }

    void Apply(float p)
    {
        if (_kind == Kind.Shake)
        {
            float k = p >= 1f ? 0f : 1f - p;
            Set(_from + new Vector3(_value.x * Rnd() * k, _value.y * Rnd() * k, _value.z * Rnd() * k));
        }
        else if (_kind == Kind.Punch)
            Set(_from + _value * (float)(Math.Sin(p * Math.PI * 6) * (1 - p)));
        else
            Set(_from + (_to - _from) * Ease(_ease, p));
    }

    Vector3 Get()
    {
        Transform t = transform;
        switch (_kind)
        {
            case Kind.Move: return _local ? t.localPosition : t.position;
            case Kind.Rotate: return _local ? t.localEulerAngles : t.eulerAngles;
            case Kind.Scale: return t.localScale;
            default: return t.localPosition;
        }
    }

    void Set(Vector3 v)
    {
        Transform t = transform;
        switch (_kind)
        {
            case Kind.Move: if (_local) t.localPosition = v; else t.position = v; break;
            case Kind.Rotate: if (_local) t.localEulerAngles = v; else t.eulerAngles = v; break;
            case Kind.Scale: t.localScale = v; break;
            default: t.localPosition = v; break;
        }
    }

    static float Turn(float a)
    {
        a %= 360f;
        return a > 180f ? a - 360f : (a < -180f ? a + 360f : a);
    }

    static float Rnd() { return UnityEngine.Random.Range(-1f, 1f); }

    // Each move ends where it is sent; the ease only shapes the way: an "in" starts slow, an "out" ends slow, the others both.
    static float Ease(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.linear: return t;
            case EaseType.easeInCubic: case EaseType.easeInExpo: case EaseType.easeInBack: return t * t;
            case EaseType.easeOutCubic: case EaseType.easeOutExpo: return 1f - (1f - t) * (1f - t);
            default: return t * t * (3f - 2f * t);
        }
    }
}
