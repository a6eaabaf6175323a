// Stand-in of NGUI's input and buttons (UICamera, UIButtonColor, UIButtonMessage, UIButtonTween, UIButtonOffset) for running the game's scripts outside Unity (not NGUI's code).
using UnityEngine;
using AnimationOrTween;

// Input comes from the host: Click(go) touches go as a finger would.
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
    static UICamera _first;

    void Awake()
    {
        if (_first == null) _first = this;
    }

    // Press, release, click, each sent to every component of go (inactive objects, and those whose collider is off, cannot be touched).
    public static void Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || go.GetExisting(typeof(Collider)) is Collider c && !c.enabled) return;
        currentCamera = _first != null ? _first.GetComponent<Camera>() : null;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (go != null && go.activeInHierarchy) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (go != null && go.activeInHierarchy) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }
}

// Keeps the colour of tweenTarget's widget, which UIButton tints back to; a press or hover shows no tint.
public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    protected bool mStarted;
    Color _color = Color.white;

    public Color defaultColor
    {
        get { if (!mStarted) Init(); return _color; }
        set { _color = value; }
    }

    protected void Start()
    {
        if (!mStarted) Init();
    }

    protected virtual void OnEnable() { }

    protected void Init()
    {
        mStarted = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = NGUITools.Get<UIWidget>(tweenTarget);
        if (w != null) _color = w.color;
    }

    public virtual void OnHover(bool isOver) { }

    public virtual void OnPress(bool isPressed) { }
}

// On a click, calls functionName (with this button's object as argument) on target, or, with no
// target, on this object and up its parents (SendMessageUpwards).
public class UIButtonMessage : MonoBehaviour
{
    public string functionName;
    public GameObject target;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        if (target != null) target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        else gameObject.SendMessageUpwards(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// Plays the tweens of tweenGroup on tweenTarget (or this object) when clicked.
public class UIButtonTween : MonoBehaviour
{
    public int tweenGroup;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public UITweener.OnFinished onFinished;
    public GameObject tweenTarget;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            NGUITools.SetActive(go, true);
        }
        Direction dir = playDirection;
        if (!forward && dir != Direction.Toggle) dir = dir == Direction.Forward ? Direction.Reverse : Direction.Forward;
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            if (tw.gameObject != go || tw.tweenGroup != tweenGroup) continue;
            if (dir == Direction.Toggle) tw.Toggle();
            else tw.Play(dir == Direction.Forward);
            tw.onFinished = OnTweenFinished;
        }
    }

    void OnTweenFinished(UITweener tw)
    {
        if (onFinished != null) onFinished(tw);
        if (disableWhenFinished == (tw.direction == Direction.Forward ? DisableCondition.DisableAfterForward : DisableCondition.DisableAfterReverse))
            NGUITools.SetActive(tw.gameObject, false);
    }
}

public class UIButtonOffset : MonoBehaviour
{
}
