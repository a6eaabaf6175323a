using Common;
using UnityEngine;

/// <summary>
/// 玩家升级提示: 显示新等级, 点击任意处关闭.
/// </summary>
public class PopupLevelUp : PopupWindow
{
    public UILabel LevelLabel;

    private void Awake()
    {
        // Inactive until specified
        gameObject.SetActive(false);
    }

    public override void Display()
    {
        LevelLabel.text = string.Format("Lv{0}", GlobalData.Player.Level);
        // 位置由 MessageBox.PopupLevelUp 事先设好
        PopOut(transform.localPosition);
    }

    private void OnClick()
    {
        Close(MessageBox.ButtonType.Cancel);
    }
}
