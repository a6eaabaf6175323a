/*
 * Three tracking-event parameter names, valued 0, 1 and 2.
 */
namespace Common
{
    /// <summary>
    /// 统计事件的参数名(名称即上报的key)
    /// </summary>
    public enum TrackingParam
    {
        button = 0,
        加载 = 1,
        跟踪3级 = 2
    }
}
