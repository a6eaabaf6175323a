// Stand-in of NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIInput, UISlider, UICheckbox, UIPopupList, UISpriteAnimation, Localization) for running the game's scripts outside Unity (not NGUI's code).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    public float alpha { get { return color.a; } set { color.a = value; } }

    // A blank atlas has no pixel sizes, so there is nothing to snap.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int maxLineCount;
    public int lineWidth;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Shader shader;
}

public class UIDrawCall
{
    public enum Clipping { None, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
    public Vector2 clipSoftness;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public float alpha = 1f;

    public void Refresh() { }

    bool HasClip { get { return clipRange.z > 0f && clipRange.w > 0f; } }

    // Moves the panel and shifts its clip area back, so the view scrolls and the content stays put.
    internal void MoveBy(Vector3 delta)
    {
        transform.localPosition = transform.localPosition + delta;
        clipRange.x -= delta.x;
        clipRange.y -= delta.y;
    }

    // Scrolls so the content's top-left corner sits at the clip area's top-left corner.
    internal void ScrollToTopLeft()
    {
        Vector3 min, max;
        if (!HasClip || !NGUIMath.Relative(transform, transform, out min, out max)) return;
        MoveBy(new Vector3(clipRange.x - clipRange.z * 0.5f - min.x, clipRange.y + clipRange.w * 0.5f - max.y, 0f));
    }

    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Vector3 min, max;
        if (target == null || !HasClip || !NGUIMath.Relative(transform, target, out min, out max)) return false;
        float dx = Fit(min.x, max.x, clipRange.x - clipRange.z * 0.5f, clipRange.x + clipRange.z * 0.5f);
        float dy = Fit(min.y, max.y, clipRange.y - clipRange.w * 0.5f, clipRange.y + clipRange.w * 0.5f);
        if (dx == 0f && dy == 0f) return false;
        target.localPosition = target.localPosition + new Vector3(dx, dy, 0f);
        return true;
    }

    // Content larger than the area leaves no gap at either edge; smaller content stays inside.
    static float Fit(float min, float max, float lo, float hi)
    {
        if (max - min > hi - lo) return min > lo ? lo - min : (max < hi ? hi - max : 0f);
        return min < lo ? lo - min : (max > hi ? hi - max : 0f);
    }
}

public class UIInput : MonoBehaviour
{
    public delegate char Validator(string currentText, char nextChar);

    // the label that shows what is typed (the welfare page's CD-key reads its label)
    public UILabel label;
    [SerializeField] string _text = "";
    public string text { get { return _text; } set { _text = value; if (label != null) label.text = value; } }
    public string defaultText = "";
    public Validator validator;
}

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;
    [SerializeField] float _value;

    public float sliderValue
    {
        get { return _value; }
        set
        {
            float v = value < 0f ? 0f : (value > 1f ? 1f : value);
            if (v == _value) return;
            _value = v;
            if (onValueChange != null) onValueChange(v);
        }
    }
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;
    public string functionName = "OnActivate";
    public GameObject eventReceiver;
    [SerializeField] bool _checked;

    public bool isChecked
    {
        get { return _checked; }
        set
        {
            if (value == _checked) return;
            _checked = value;
            if (onStateChange != null) onStateChange(value);
            if (string.IsNullOrEmpty(functionName)) return;
            // Without a receiver the row that owns the checkbox (on it or above it) hears the change.
            if (eventReceiver != null) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
            else gameObject.SendMessageUpwards(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}

public class UIPopupList : MonoBehaviour
{
    public delegate void OnSelectionChange(string item);

    public List<string> items = new List<string>();
    public OnSelectionChange onSelectionChange;
    public string functionName;
    public GameObject eventReceiver;
    [SerializeField] string _selection;

    public string selection
    {
        get { return _selection; }
        set
        {
            if (value == _selection) return;
            _selection = value;
            if (onSelectionChange != null) onSelectionChange(value);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Sprites come from a blank atlas, so an animation plays for Seconds of game time, once (the game only
// asks one-shot effects whether they still play).
public class UISpriteAnimation : MonoBehaviour
{
    const float Seconds = 0.25f;
    [SerializeField] string _prefix = "";
    float _time;
    bool _playing = true;

    public bool isPlaying { get { return _playing; } }

    public string namePrefix
    {
        get { return _prefix; }
        set { if (_prefix != value) { _prefix = value; Reset(); } }
    }

    public void Reset()
    {
        _playing = true;
        _time = 0f;
    }

    void Update()
    {
        if (!_playing) return;
        _time += Time.deltaTime;
        if (_time >= Seconds) _playing = false;
    }
}

public class Localization : MonoBehaviour
{
    static Localization _instance;
    public TextAsset[] languages;
    string _language;

    public static Localization instance { get { return _instance; } }

    public string currentLanguage
    {
        get { return _language == null && languages != null && languages.Length > 0 ? languages[0].name : _language; }
        set { _language = value; }
    }

    void Awake()
    {
        if (_instance == null) _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
