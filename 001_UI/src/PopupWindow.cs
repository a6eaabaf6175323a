using Common;
using UnityEngine;

/// <summary>
/// 弹出窗口基类. MessageBox 的队列一次只显示队首窗口 (Display), 窗口被销毁时把自己移出队列,
/// 下一个窗口随即显示; 按钮通过 Close(按钮类型) 关闭窗口, 关闭后把按钮类型回调给 Callback.
/// </summary>
public abstract class PopupWindow : MonoBehaviour
{
    public MessageBox.PopupClosed Callback;

    private bool _closing;

    /// <summary>
    /// 默认: 在确认框的位置弹出.
    /// </summary>
    public virtual void Display()
    {
        PopOut(Constants.CONFIRM_WINDOW_CENTER);
    }

    protected virtual void OnDestroy()
    {
        // PopupInfo 不经队列直接显示, 它的销毁不能让队首窗口重新显示
        if (!(this is PopupInfo))
        {
            MessageBox.RemovePopupWindowFromQueue(this);
        }
    }

    /// <summary>
    /// 挂到全屏根节点的 position 处, 从 MessageBox.InitialScale 弹大到原尺寸 (0.3 秒), 动画结束后移除 TweenScale.
    /// </summary>
    protected void PopOut(Vector3 position)
    {
        GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), false);
        transform.localPosition = position;
        transform.localScale = MessageBox.InitialScale;
        gameObject.DisplayGameObject();
    }

    /// <summary>
    /// 默认: 0.1 秒缩小到 0 后销毁窗口, 再把按钮类型回调给 Callback; 关闭中再次点击不起作用.
    /// </summary>
    public virtual void Close(MessageBox.ButtonType type)
    {
        if (_closing)
            return;
        _closing = true;
        TweenScale ts = gameObject.AddComponent<TweenScale>();
        ts.from = Vector3.one;
        ts.to = new Vector3(0f, 0f, 1f);
        ts.duration = 0.1f;
        ts.method = UITweener.Method.EaseIn;
        ts.onFinished = tw =>
        {
            Destroy(gameObject);
            if (Callback != null)
                Callback(type);
        };
    }
}
