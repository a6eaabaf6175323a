/*
 * Shows the selected hero's name and short description. Setting HeroId to a new positive id fades
 * the text panel out over 0.2 seconds. When that fade finishes, the labels are cleared, the
 * opacity is restored, and the name and abbrDesc from the hero config are typed into the labels.
 * At the same time the panel scales down from 6x and slides into place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class RoleDescController : MonoBehaviour
{
    public UILabel RoleName;
    public UILabel RoleDesc;
    public Transform TextPanel;

    private int _heroId;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public int HeroId
    {
        get
        {
            return _heroId;
        }
        set
        {
            // Selecting the same hero again does nothing, so the panel does not replay its
            // animation.
            if (_heroId == value)
            {
                return;
            }
            _heroId = value;
            // A zero or negative id is stored but leaves the current text on screen.
            if (_heroId > 0)
            {
                Disapear();
            }
        }
    }

    private void UpdateUi()
    {
        var config = ConfigUtil.GetConfig<IDictionary>("hero/" + _heroId);
        if (config == null)
        {
            return;
        }
        string name = config.GetValue<string>("name");
        string desc = config.GetValue<string>("abbrDesc");
        // Stops the typing from an earlier selection so that two texts never write into the same
        // label.
        StopAllCoroutines();
        StartCoroutine(DoLabelEffect(RoleName, name, 0.03f));
        StartCoroutine(DoLabelEffect(RoleDesc, desc, 0.03f));
    }

    /// <summary>
    /// 更换时消失
    /// </summary>
    private void Disapear()
    {
        var ta = TextPanel.GetComponent<TweenAlpha>();
        ta.Reset();
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.2f;
        ta.enabled = true;
        ta.onFinished = (tween) =>
        {
            RoleName.text = string.Empty;
            RoleDesc.text = string.Empty;
            // Opacity is reset to 1 and the tween disabled so the new text is visible and the
            // tween no longer drives alpha.
            ta.enabled = true;
            ta.alpha = 1;
            ta.enabled = false;
            UpdateUi();
            Appear();
        };
    }

    /// <summary>
    /// 更换后出现
    /// </summary>
    private void Appear()
    {
        var ts = TextPanel.GetComponent<TweenScale>();
        ts.Reset();
        // The panel shrinks from six times its size and drops from 80 units above its resting
        // position, both in 0.2 seconds.
        ts.from = 6 * Vector3.one;
        ts.to = Vector3.one;
        ts.method = UITweener.Method.EaseInOut;
        ts.duration = 0.2f;
        ts.enabled = true;

        var tp = TextPanel.GetComponent<TweenPosition>();
        tp.Reset();
        tp.from = new Vector3(0, 80, 0);
        tp.to = Vector3.zero;
        tp.method = UITweener.Method.EaseIn;
        tp.duration = 0.2f;
        tp.enabled = true;
    }

    /// <summary>
    /// 标签逐个显示数据的效果
    /// </summary>
    private IEnumerator DoLabelEffect(UILabel label, string txt, float timeSpace)
    {
        // Each character waits until at least timeSpace seconds of frame time have built up, then
        // takes one more frame. At 60 fps and 0.03 seconds that is about 3 frames per character.
        float tmpTime = 0;
        for (int txtIdx = 0; txtIdx < txt.Length; txtIdx++)
        {
            while (tmpTime < timeSpace)
            {
                tmpTime += Time.deltaTime;
                yield return null;
            }
            tmpTime = 0;
            // The whole prefix is written each time, so the label always holds exactly the first
            // txtIdx + 1 characters.
            label.text = txt.Substring(0, txtIdx + 1);
            yield return null;
        }
    }
}
