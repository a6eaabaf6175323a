/*
 * System confirm dialog that exists outside the popup queue. Creating one disposes any earlier one
 * and attaches the new one at the system-window position. Its buttons only report Confirm or
 * Cancel to Callback; the window stays until Dispose.
 */
using Common;
using UnityEngine;

/// <summary>
/// 系统确认框 (MessageBox 初始化前也能用, 由 GLUtils.PopupWindowSystemConfirm 创建): 不进队列, 同一时间只有一个.
/// 按钮只把 Confirm / Cancel 回调给 Callback, 窗口由调用方 Dispose 关闭.
/// </summary>
public class PopupSystemConfirm : MonoBehaviour
{
    public static PopupSystemConfirm Instance { get; private set; }

    public UILabel MsgLabel;
    public UILabel ConfirmBtnLabel;
    public UILabel CancelBtnLabel;
    public MessageBox.PopupClosed Callback;

    /// <summary>
    /// Destroy is deferred, so the old window's OnDestroy runs later than this call.
    /// </summary>
    public static void Dispose()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = null;
    }

    private void Awake()
    {
        // 新的顶替旧的
        Dispose();
        // Set after Dispose, so Instance always points to the newest window.
        Instance = this;
        // 盖在所有弹窗之上
        GlobalUtils.AddGameObjectChild(gameObject, GlobalUtils.GetStretchGameObject(), Constants.SYSTEM_CONFIRM_WINDOW_CENTER);
    }

    private void OnDestroy()
    {
        // When an older window's deferred OnDestroy runs after a newer one has replaced it,
        // Instance is the newer window and is left alone.
        if (Instance == this)
            Instance = null;
    }

    private void ConfirmButtonClicked()
    {
        // With no Callback the button does nothing and the window stays open.
        if (Callback != null)
            Callback(MessageBox.ButtonType.Confirm);
    }

    private void CancelButtonClicked()
    {
        if (Callback != null)
            Callback(MessageBox.ButtonType.Cancel);
    }
}
