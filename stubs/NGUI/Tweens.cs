// Stand-in of NGUI's tweens (UITweener, TweenPosition/Scale/Rotation/Alpha/Color, AnimationOrTween) for running the game's scripts outside Unity (not NGUI's code).
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger { OnClick }
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum EnableCondition { DoNothing, EnableThenPlay }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

// Runs its factor from 0 to 1 (or back) over duration seconds of game time, after delay, while enabled.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public int tweenGroup;
    public string callWhenFinished;
    public OnFinished onFinished;
    public GameObject eventReceiver;

    bool mStarted;
    float mWait, mFactor, mDir = 1f, mLast = -1f;

    public AnimationOrTween.Direction direction
    {
        get { return mDir < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = NGUITools.Get<T>(go);
        if (tw == null) tw = go.AddComponent<T>();
        tw.mStarted = false;
        tw.mFactor = 0f;
        tw.mDir = 1f;
        tw.duration = duration;
        tw.style = Style.Once;
        tw.eventReceiver = null;
        tw.callWhenFinished = null;
        tw.onFinished = null;
        tw.enabled = true;
        return tw;
    }

    public void Reset()
    {
        mStarted = false;
        mFactor = mDir < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Play(bool forward)
    {
        mDir = forward ? 1f : -1f;
        enabled = true;
    }

    // Plays back from wherever it is, or forward when at the start.
    public void Toggle()
    {
        Play(mFactor <= 0f);
    }

    protected virtual void OnEnable()
    {
        mLast = -1f;
    }

    protected void Update()
    {
        float dt = ignoreTimeScale ? NGUITools.RealDelta(ref mLast) : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
            mWait = 0f;
        }
        mFactor += (duration > 0f ? dt / duration : 1f) * mDir;
        bool done = false;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
            else if (mFactor < 0f) mFactor += (float)System.Math.Ceiling(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = Mathf.Max(0f, 2f - mFactor); mDir = -mDir; }
            else if (mFactor < 0f) { mFactor = Mathf.Min(1f, -mFactor); mDir = -mDir; }
        }
        else if (mDir > 0f ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            done = true;
        }
        Sample(mFactor, done);
        if (!done) return;
        // Disabled before the callbacks, so a callback may restart it.
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    void Sample(float factor, bool isFinished)
    {
        OnUpdate(Ease(method, factor), isFinished);
    }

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

    static float Bounce(float f)
    {
        if (f < 1f / 2.75f) return 7.5625f * f * f;
        if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
        if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
        f -= 2.625f / 2.75f;
        return 7.5625f * f * f + 0.984375f;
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

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
    }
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
    Color mColor = Color.white;

    public Color color
    {
        get
        {
            UIWidget w = NGUITools.Get<UIWidget>(gameObject);
            return w != null ? w.color : mColor;
        }
        set
        {
            mColor = value;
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
