/*
 * Confirm dialog whose buttons close it and also dispatch a global confirm or cancel event.
 */
using Common;
using UnityEngine;

/// <summary>
/// 确认框: 确定回调 Confirm, 取消回调 Cancel.
/// </summary>
public class PopupConfirm : PopupWindow
{
    public UILabel MsgLabel;
    public UILabel ConfirmBtnLabel;
    public UILabel CancelBtnLabel;

    /// <summary>
    /// Starts hidden so it appears only when its Display is called.
    /// </summary>
    private void Awake()
    {
        // Inactive until specified
        gameObject.SetActive(false);
    }

    private void ConfirmButtonClicked()
    {
        // Close only starts the 0.1-second shrink, so this event is dispatched before Callback
        // runs, which happens when the tween finishes.
        Close(MessageBox.ButtonType.Confirm);
        EventDespatcher.Instance.despatch(Constants.GUI_MESSAGEBOX_CONFIRM, new object());
    }

    private void CancelButtonClicked()
    {
        Close(MessageBox.ButtonType.Cancel);
        EventDespatcher.Instance.despatch(Constants.GUI_MESSAGEBOX_CANCEL, new object());
    }
}
