using UnityEngine;

/// <summary>
/// 离开当前页面时由 MessageBox.RemoveAutoClosable 自动关闭的弹窗.
/// </summary>
public abstract class AutoClosable : PopupWindow
{
    /// <summary>
    /// 不播动画, 立即销毁 (OnDisable/OnDestroy 当场执行, 窗口当场移出队列), 不回调.
    /// </summary>
    public void CloseImmediate()
    {
        DestroyImmediate(gameObject);
    }
}
