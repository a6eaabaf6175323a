/*
 * Drives the lineup-edit page. On enable it loads the saved battle list into the array panel and
 * the effect component and disables the Save button. OnArrayChanged passes the panel's current
 * keys to the effect component, enables Save and starts a pulsing alpha tween on it as a reminder.
 * OnSaveArray rejects an empty lineup and shows a waiting overlay, then sends the keys and the
 * selected effect id to the server. On success it confirms, stops the pulse and makes the first
 * key the current hero. The tracking events and the save event fire as soon as the request is
 * sent, before any reply arrives.
 */
using System;
using System.Collections;
using Common;
using Common.Linq;
using DataObj;
using UnityEngine;

public class ArrayHeroListPage : MonoBehaviour
{
    public CurrentArrayPanelForAlter ArrayPanel;
    public SFX SFXComp;
    public UIButton BtnSave;

    private static ArrayHeroListPage _instance;
    public static ArrayHeroListPage Instance
    {
        get { return _instance; }
    }

    void Start()
    {
        // Instance is assigned in Start, so it is null until this component's first frame.
        _instance = this;
    }

    void Update()
    {

    }

    void OnEnable()
    {
        BtnSave.isEnabled = false;
        ArrayPanel.HeroKeys = GlobalData.Player.HeroInfo.BattleHeroList;
        SFXComp.ArrayList = GlobalData.Player.HeroInfo.BattleHeroList;
    }

    void OnDisable()
    {
        RemoveSaveBtnReminderAnimation();
    }

    void OnArrayChanged()
    {
        // 阵型改变，特效也改变则需重新注入specialEffect
        SFXComp.ArrayList = ArrayPanel.CurrHeroKeys;
        BtnSave.isEnabled = true;
        ShowSaveBtnReminderAnimation();
    }

    void ShowSaveBtnReminderAnimation()
    {
        // The reminder only makes sense while there is something unsaved to save.
        if (!BtnSave.isEnabled) return;
        TweenAlpha tweener = BtnSave.GetComponent<TweenAlpha>();
        // The tween is created only once; if a TweenAlpha already exists it is left running as it
        // is.
        if (tweener == null)
        {
            tweener = BtnSave.gameObject.AddComponent<TweenAlpha>();
            tweener.from = 1f;
            tweener.to = 0.5f;
            tweener.duration = 0.5f;
            tweener.method = UITweener.Method.EaseInOut;
            // PingPong keeps alpha swinging between 1 and 0.5, 0.5 s per sweep, until the
            // component is removed.
            tweener.style = UITweener.Style.PingPong;
        }
    }

    void RemoveSaveBtnReminderAnimation()
    {
        TweenAlpha tweener = BtnSave.GetComponent<TweenAlpha>();
        if (tweener != null)
        {
            // Removing the tween component stops the pulse; it is called on disable and after a
            // successful save.
            DestroyObject(tweener);
        }
    }

    void OnSaveArray()
    {
        GameLog.Log("save the array");

        var currKeys = ArrayPanel.CurrHeroKeys;
        // At least one hero must be in the lineup; otherwise a message is shown and nothing is
        // sent.
        if (currKeys.Count < 1)
        {
            MessageBox.PopupMessage("需要至少一个英雄上阵");
            return;
        }

        Waiting.Display(-1f);
        RemoteClient.Instance.SetBattleHeros(currKeys.ToArray(), SFXComp.SelectedSfxId, (result) =>
        {
            // The overlay is removed whatever the result; only success shows a message here.
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                MessageBox.PopupMessage("保存成功");
                RemoveSaveBtnReminderAnimation();

                // 当前主角：
                MyArrayPage.Instance.CurrHeroKey = currKeys[0];
            }
        });

        DataTracking.SendBtnClickEvent("保存阵容", TrackingModule.英雄);
        DataTracking.SendTrackingEvent("保存阵容", TrackingParam.跟踪3级, TrackingModule.跟踪);

        EventDespatcher.Instance.despatch("gui_hero_updown_list_save", gameObject);
    }
}
