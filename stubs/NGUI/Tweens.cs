// Stand-in of NGUI's tweens (UITweener, TweenPosition/Scale/Rotation/Alpha/Color, AnimationOrTween) for running the game's scripts outside Unity (not NGUI's code).
using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Only OnClick here, while NGUI's Trigger also has hover, press and other triggers.
    /// </summary>
    public enum Trigger { OnClick }
    /// <summary>
    /// NGUI numbers these Reverse -1, Toggle 0 and Forward 1; here they count from 0, so any cast
    /// to or from int gives other values.
    /// </summary>
    public enum Direction { Reverse, Toggle, Forward }
    /// <summary>
    /// NGUI's EnableCondition also has IgnoreDisabledState, which is absent here.
    /// </summary>
    public enum EnableCondition { DoNothing, EnableThenPlay }
    /// <summary>
    /// NGUI numbers these -1, 0 and 1 as well; here they count from 0.
    /// </summary>
    public enum DisableCondition { DisableAfterReverse, DoNotDisable, DisableAfterForward }
}

// Runs its factor from 0 to 1 (or back) over duration seconds of game time, after delay, while enabled.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    /// <summary>
    /// There is no Loop style, unlike NGUI's UITweener.Style, which has Once, Loop and PingPong.
    /// </summary>
    public enum Style { Once, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public int tweenGroup;
    public OnFinished onFinished;

    bool _started;
    float _wait, _factor, _dir = 1f, _last = -1f;

    internal AnimationOrTween.Direction direction
    {
        get { return _dir < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = NGUITools.Get<T>(go);
        if (tw == null) tw = go.AddComponent<T>();
        tw._started = false;
        tw._factor = 0f;
        tw._dir = 1f;
        tw.duration = duration;
        tw.style = Style.Once;
        tw.onFinished = null;
        tw.enabled = true;
        return tw;
    }

    public void Reset()
    {
        _started = false;
        _factor = _dir < 0f ? 1f : 0f;
        Sample(_factor, false);
    }

    internal void Play(bool forward)
    {
        _dir = forward ? 1f : -1f;
        enabled = true;
    }

    // Plays back from wherever it is, or forward when at the start.
    internal void Toggle()
    {
        Play(_factor <= 0f);
    }

    protected virtual void OnEnable()
    {
        _last = -1f;
    }

    protected void Update()
    {
        float dt = ignoreTimeScale ? NGUITools.RealDelta(ref _last) : Time.deltaTime;
        if (!_started)
        {
            _started = true;
            _wait = delay;
        }
        if (_wait > 0f)
        {
            _wait -= dt;
            if (_wait > 0f) return;
            dt = -_wait;
            _wait = 0f;
        }
        _factor += (duration > 0f ? dt / duration : 1f) * _dir;
        bool done = false;
        if (style == Style.PingPong)
        {
            if (_factor > 1f) { _factor = Mathf.Max(0f, 2f - _factor); _dir = -_dir; }
            else if (_factor < 0f) { _factor = Mathf.Min(1f, -_factor); _dir = -_dir; }
        }
        else if (_dir > 0f ? _factor >= 1f : _factor <= 0f)
        {
            _factor = Mathf.Clamp01(_factor);
            done = true;
        }
        Sample(_factor, done);
        if (!done) return;
        // Disabled before the callback, so the callback may restart it.
        enabled = false;
        if (onFinished != null) onFinished(this);
    }

    void Sample(float factor, bool isFinished)
    {
        OnUpdate(Ease(method, factor), isFinished);
    }

    /// <summary>
    /// NGUI's EaseIn, EaseOut and EaseInOut follow sine curves, not these polynomials, so the
    /// in-between values differ from NGUI's.
    /// </summary>
    static float Ease(Method m, float f)
    {
        switch (m)
        {
            case Method.EaseIn: return f * f;
            case Method.EaseOut: return 1f - (1f - f) * (1f - f);
            case Method.EaseInOut: return f * f * (3f - 2f * f);
            case Method.BounceIn: return 1f - Bounce(1f - f);
            case Method.BounceOut: return Bounce(f);
            default: return f;
        }
    }

    // Reaches the end at three quarters of the time, falls back a little and lands again.
    static float Bounce(float f)
    {
        return f < 0.75f ? f * f / 0.5625f : 1f - 4f * (f - 0.75f) * (1f - f);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from + (to - from) * factor;
    }
}

// The game only switches it on and off; there is no turn to show.
public class TweenRotation : UITweener
{
    protected override void OnUpdate(float factor, bool isFinished) { }
}

// Fades the widget on its object, or else the panel.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = NGUITools.Get<UIWidget>(gameObject);
            if (w != null) return w.alpha;
            UIPanel p = NGUITools.Get<UIPanel>(gameObject);
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = NGUITools.Get<UIWidget>(gameObject);
            if (w != null) { w.alpha = value; return; }
            UIPanel p = NGUITools.Get<UIPanel>(gameObject);
            if (p != null) p.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    Color _color = Color.white;

    public Color color
    {
        get
        {
            UIWidget w = NGUITools.Get<UIWidget>(gameObject);
            return w != null ? w.color : _color;
        }
        set
        {
            _color = value;
            UIWidget w = NGUITools.Get<UIWidget>(gameObject);
            if (w != null) w.color = value;
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tc = Begin<TweenColor>(go, duration);
        tc.from = tc.color;
        tc.to = color;
        if (duration <= 0f)
        {
            tc.color = color;
            tc.enabled = false;
        }
        return tc;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        color = Color.Lerp(from, to, factor);
    }
}
