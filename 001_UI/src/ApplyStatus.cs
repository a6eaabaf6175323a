/// <summary>
/// 公会申请面板(PanelUnionApply.Status)的显示状态
/// </summary>
public static class ApplyStatus
{
    public const int List = 0;      // 公会列表
    public const int Search = 1;    // 搜索结果
}
