using Common;
using UnityEngine;

/// <summary>
/// 提示框: 不会自动消失, 点关闭按钮才关闭, 回调 Cancel.
/// </summary>
public class PopupClosableInfo : PopupWindow
{
    public UILabel MsgLabel;
    public UILabel CloseBtnLabel;

    private void Awake()
    {
        // Inactive until specified
        gameObject.SetActive(false);
    }

    private void CloseButtonClicked()
    {
        Close(MessageBox.ButtonType.Cancel);
    }
}
