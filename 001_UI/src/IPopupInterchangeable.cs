/// <summary>
/// 关卡弹窗 (普通关卡 / 首领关卡) 的共同接口, MessageBox 以同样方式设置关卡和带参数的回调.
/// </summary>
public interface IPopupInterchangeable
{
    DataObj.Stage CorrStage { get; set; }

    MessageBox.PopupClosedWithArgs CallbackWithArgs { get; set; }
}
