/*
 * Plays the opening story before role creation. Awake loads the per-episode texts from the
 * "main/prologue" config. Start shows episode 0 and then gives the battle loader a result parsed
 * from the "BattleLogAnim" text resource. Each episode runs as a coroutine: the panel fades in,
 * the text is typed one character at a time, the label fades out and the panel hides, and the
 * coroutine then restarts itself for the next index. The chain stops before the last episode,
 * which runs only when the battle switches back without a skip. Skipping, or running past the last
 * episode, ends in EndEpisode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;
using DataObj;
using fastJSON;
using UnityEngine;

public class PreCreateRole : MonoBehaviour
{
    public delegate void OnEpisodeComplete();

    public static bool IsEpisodeFinished { get; private set; }

    /// <summary>
    /// Seconds an episode panel takes to fade in, and also the wait after a brush reveal on the
    /// last episode.
    /// </summary>
    public const float FadeInDuration = 3;

    /// <summary>
    /// Seconds to fade a fully opaque panel out on skip; the actual duration is scaled by the
    /// panel's current alpha.
    /// </summary>
    public const float FadeOutDuration = 2;
    public UITexture BackLayer;
    public List<GameObject> Episodes;

    public GameObject Skip;

    /// <summary>
    /// Seconds between typed characters, so a 20-character text takes about 2 seconds to appear.
    /// </summary>
    private const float CharInterval = 0.1f;
    private List<string> _episodeTexts;
    /// <summary>
    /// Index of the episode now playing; the coroutine reads it and advances it, and the skip
    /// handler reads it to fade the right panel.
    /// </summary>
    private int _idx;

    public OnEpisodeComplete Callback { get; set; }

    private void Awake()
    {
        // The flag is static, so it is cleared here each time a new prologue object wakes.
        IsEpisodeFinished = false;
        BackLayer.mainTexture = GlobalUtils.BlackImage;
        var list = ConfigUtil.GetConfig<List<object>>("main/prologue");
        // Each config entry is converted to a string; entry i is the text for Episodes[i], so the
        // list needs at least as many entries as Episodes.
        _episodeTexts = (from p in list select Convert.ToString(p)).ToList();
    }

    private void Start()
    {
        ShowEpisode(0);
        var text = (Resources.Load("BattleLogAnim") as TextAsset);
        var data = JSON.Instance.Parse(text.text) as IDictionary;
        var result = BattleResultObj.NewResultWithoutLog(data);
        var settings = new Battle.BattleSettsings(Battle.PlayType.Episode)
                               {
                                   OnFinishSwitchBack = isSkipped =>
                                                            {
                                                                if (isSkipped)
                                                                {
                                                                    EndEpisode();
                                                                }
                                                                else
                                                                {
                                                                    ShowEpisode(Episodes.Count - 1);
                                                                }
                                                            },
                                   PrevScene = gameObject
                               };
        Battle.BattleLoader.Instance.StartBattle(result, settings);
    }

    private void OnSkipClicked()
    {
        // Pausing the time scale also stops WaitForSeconds in the episode coroutine while the
        // confirm box is open; any button restores it.
        Time.timeScale = 0;
        MessageBox.PopupConfirmableMessage(
            "是否跳过剧情动画?",
            button =>
                {
                    Time.timeScale = 1;
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        Skip.SetActive(false);
                        // The string overload stops every coroutine started by name, including
                        // ones chained through ShowEpisode.
                        StopCoroutine("EnumShowEpisode");

                        var ep = Episodes[_idx].GetComponent<UIPanel>();
                        var ta = ep.gameObject.AddComponent<TweenAlpha>();
                        ta.from = ep.alpha;
                        ta.to = 0;
                        // Scaling by the current alpha keeps the fade rate constant: a panel at
                        // alpha 0.5 takes 1 second to reach 0.
                        ta.duration = FadeOutDuration * ep.alpha;
                        ta.method = UITweener.Method.EaseIn;
                        ta.onFinished = tween =>
                                            {
                                                Destroy(ta);
                                                EndEpisode();
                                            };
                        DataTracking.SendBtnClickEvent("跳过剧情动画1");
                    }
                });
    }

    private void EndEpisode()
    {
        GameLog.Log("End Episode");
        // Unity runs Destroy at the end of the frame, so Callback below still runs on a live
        // object.
        Destroy(gameObject);
        if (Callback != null)
        {
            Callback();
        }
    }

    private void ShowEpisode(int idx)
    {
        _idx = idx;
        // Started by name so that StopCoroutine("EnumShowEpisode") in the skip handler can stop
        // it.
        StartCoroutine("EnumShowEpisode");
    }

    private IEnumerator EnumShowEpisode()
    {
        // An index past the last episode means every panel is done; the 2-second pause lets the
        // final fade-out play before the object is destroyed.
        if (_idx >= Episodes.Count)
        {
            yield return new WaitForSeconds(2);
            EndEpisode();
            yield break;
        }
        var currEpisode = Episodes[_idx];
        currEpisode.SetActive(true);
        var currLabel = currEpisode.GetComponentInChildren<UILabel>();
        var currText = _episodeTexts[_idx];

        // The last episode is revealed by a brush-out effect, not an alpha tween, and waits the
        // full fade-in time before typing.
        if (_idx == Episodes.Count - 1)
        {
            var bc = currEpisode.GetComponentInChildren<BrushController>();
            bc.Type = BrushController.BrushType.BrushOut;
            bc.enabled = true;
            bc.Duration = 0.75f;
            yield return new WaitForSeconds(FadeInDuration);
        }
        else
        {
            var ta = currEpisode.AddComponent<TweenAlpha>();
            ta.from = 0;
            ta.to = 1;
            ta.duration = FadeInDuration;
            ta.method = UITweener.Method.EaseOut;
            ta.onFinished = tween =>
                                {
                                    Destroy(ta);
                                };
            // Typing starts 0.5 seconds before the 3-second fade finishes, so the text begins
            // while the panel is still fading in.
            yield return new WaitForSeconds(FadeInDuration - 0.5f);
        }

        currLabel.text = string.Empty;
        // Appends one character per step. For a 10-character text this adds about 1 second of
        // typing, then 2 seconds of reading time.
        for (var i = 0; i < currText.Length; i++)
        {
            currLabel.text += currText[i];
            yield return new WaitForSeconds(CharInterval);
        }
        yield return new WaitForSeconds(2);

        var ta1 = currLabel.gameObject.AddComponent<TweenAlpha>();
        ta1.from = 1;
        ta1.to = 0;
        ta1.duration = 0.5f;
        ta1.method = UITweener.Method.EaseIn;
        ta1.onFinished = tween =>
                            {
                                Destroy(ta1);
                            };
        yield return new WaitForSeconds(0.5f);



        // Episode 1 is hidden by a brush-in whose callback deactivates it; every other episode
        // fades out over 2 seconds. The coroutine does not wait for either, so the next episode
        // starts while this one is still fading.
        if (_idx == 1)
        {
            var bc = currEpisode.GetComponentInChildren<BrushController>();
            bc.Type = BrushController.BrushType.BrushIn;
            bc.enabled = true;
            bc.Duration = 2;
            bc.Callback = () =>
            {
                currEpisode.SetActive(false);
            };          
        }
        else
        {
            var ta2 = currEpisode.AddComponent<TweenAlpha>();
            ta2.from = 1;
            ta2.to = 0;
            ta2.duration = 2;
            ta2.method = UITweener.Method.EaseIn;
            ta2.onFinished = tween =>
                {
                    Destroy(ta2);
                    currEpisode.SetActive(false);
                };
        }
        currLabel.text = string.Empty;
        // Advance the shared index before starting the next run, which reads _idx.
        var next = ++_idx;
        // Chaining stops when the next index is the last episode; that one starts from the
        // battle's switch-back callback instead. When the last episode itself finishes, next
        // equals Episodes.Count, so the chain goes to the end branch at the top.
        if (next != Episodes.Count - 1)
        {
            ShowEpisode(next);
        }
        else
        {
            yield return new WaitForSeconds(2);
            // Set 2 seconds after the second-to-last episode's text clears, so it becomes true
            // before the last episode plays.
            IsEpisodeFinished = true;
        }
    }
}
