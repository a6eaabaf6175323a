/*
 * Slides two black bars from above and below the screen to cover it (BrushIn), or back off screen
 * (BrushOut), over Duration seconds, then calls Callback. Type, Duration and Callback must be set
 * before Start runs.
 */
using System.Collections;
using Common;
using UnityEngine;

public class BrushController : MonoBehaviour {
    public enum BrushType {
        BrushIn,
        BrushOut
    }

    public delegate void OnComplete();

    public UITexture Up;
    public UITexture Down;

    public BrushType Type { private get; set; }
    public float Duration { private get; set; }
    public OnComplete Callback { private get; set; }

    private Vector3 _upInPos; //动画开始时贴图在屏幕之外的位置
    private Vector3 _downInPos;

    private Vector3 _upOutPos; //动画结束后贴图在开始时相应的位置
    private Vector3 _downOutPos;

    void Awake() {
        Up.mainTexture = Down.mainTexture = GlobalUtils.BlackImage;
        // Out positions put each bar just past the screen edge. Example: a UI height of 640 and a
        // bar height of 200 give an upper out y of 420, whose lower edge sits at 320, the top of
        // the screen. The in y is 220, one bar height further in.
        _upOutPos = new Vector3(0f, (Constants.UiSize.y + Up.transform.localScale.y) / 2, 0f);
        _downOutPos = new Vector3(0f, -(Constants.UiSize.y + Down.transform.localScale.y) / 2, 0f);
        _upInPos = new Vector3(0f, _upOutPos.y - Up.transform.localScale.y, 0f);
        _downInPos = new Vector3(0f, _downOutPos.y + Down.transform.localScale.y, 0f);
    }

    IEnumerator Start() {
        var tpUp = Up.gameObject.AddComponent<TweenPosition>();
        var tpDown = Down.gameObject.AddComponent<TweenPosition>();
        if (Type == BrushType.BrushIn) {
            tpUp.from = _upOutPos;
            tpDown.from = _downOutPos;
            tpUp.to = _upInPos;
            tpDown.to = _downInPos;
            tpUp.method = tpDown.method = UITweener.Method.EaseIn;
            tpUp.duration = tpDown.duration = Duration;
        } else {
            tpUp.from = _upInPos;
            tpDown.from = _downInPos;
            tpUp.to = _upOutPos;
            tpDown.to = _downOutPos;
            tpUp.method = tpDown.method = UITweener.Method.EaseOut;
            tpUp.duration = tpDown.duration = Duration;
        }
        // Each tween removes its own component when finished.
        tpUp.onFinished = tween => Destroy(tpUp);
        tpDown.onFinished = tween => Destroy(tpDown);


        // The callback is timed by this wait, not by the tweens ending.
        yield return new WaitForSeconds(Duration);
        if (Callback != null) {
            Callback();
        }
    }

}
