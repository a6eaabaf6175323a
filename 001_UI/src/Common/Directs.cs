namespace Common
{
    /// <summary>
    /// 引导箭头方向
    /// </summary>
    public enum Directs
    {
        TOP,
        DOWN,
        LEFT,
        RIGHT
    }
}
