// Stand-in of NGUI's input and buttons (UICamera, UIButtonColor, UIButtonMessage, UIButtonTween, UIButtonOffset) for running the game's scripts outside Unity (not NGUI's code).
using UnityEngine;
using AnimationOrTween;

// Input comes from the host: Click(go) touches go as a finger would, Drag(go, delta) drags it.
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

    // A finger put on go (from the screen's middle), moved by delta in even steps, one a frame, and lifted: go gets
    // OnPress(true), OnDrag(step) each move and OnPress(false), no click; Input sees mouse button 0 go down, move and up.
    public static void Drag(GameObject go, Vector2 delta, int moves = 8)
    {
        if (go == null || !go.activeInHierarchy || go.GetExisting(typeof(Collider)) is Collider c && !c.enabled) return;
        currentCamera = _first != null ? _first.GetComponent<Camera>() : null;
        Vector2 step = new Vector2(delta.x / moves, delta.y / moves);
        Host.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Host.MouseDown.Add(0);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Host.Frame();
        for (int i = 0; i < moves && go != null && go.activeInHierarchy; i++)
        {
            Host.MousePosition += (Vector3)step;
            go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
            Host.Frame();
        }
        Host.MouseUp.Add(0);
        if (go != null && go.activeInHierarchy) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Host.Frame();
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
