/*
 * Shows a short toast message that closes itself. Display puts it under the stretch object,
 * bounces it from MessageBox.InitialScale up to full size, and schedules Close after two seconds.
 * A click closes it at once. Closing fades alpha to zero, then destroys the object and passes the
 * button type to Callback. The static Instances list holds every enabled popup so RemoveAll can
 * close them together.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class PopupInfo : AutoClosable
{
    public static List<PopupInfo> Instances = new List<PopupInfo>();
    public string Message;
    public UILabel MsgLabel;

    /// <summary>
    /// Because OnEnable registers the popup, it is in Instances only while it is shown.
    /// </summary>
    private void Awake()
    {
        // Inactive until specified
        gameObject.SetActive(false);
    }

    private void OnClick()
    {
        // Cancels the pending timed Close so it cannot run a second time and add another fade
        // tween.
        CancelInvoke("Close");
        Close();
    }

    public override void Display()
    {
        GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);
        gameObject.transform.localPosition = Constants.MESSAGE_BOX_VECTOR3;
        gameObject.transform.localScale = MessageBox.InitialScale;
        gameObject.SetActive(true);
        var ts = gameObject.AddComponent<TweenScale>();
        ts.from = transform.localScale;
        ts.to = Vector3.one;
        ts.duration = 0.3f;
        ts.method = UITweener.Method.BounceIn;
        ts.onFinished = (tw) => { Destroy(ts); };
        Invoke("Close", 2f);
    }

    public void Close()
    {
        Close(MessageBox.ButtonType.Cancel);
    }

    public override void Close(MessageBox.ButtonType type)
    {
        var ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0f;
        ta.duration = 0.2f;
        ta.onFinished = (tw) =>
        {
            Destroy(gameObject);
            if (Callback != null)
                Callback(type);
        };
    }

    public static void RemoveAll()
    {
        // Walks backwards so that an instance leaving Instances through OnDisable during the loop
        // does not shift entries not yet visited.
        for (var i = Instances.Count - 1; i > -1; i--)
        {
            Instances[i].CloseImmediate();
        }
    }

    private void OnEnable()
    {
        Instances.Add(this);
    }

    private void OnDisable()
    {
        Instances.Remove(this);
    }
}
