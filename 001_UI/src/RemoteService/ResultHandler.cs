namespace RemoteService
{
    /// <summary>
    /// 远程调用结果回调
    /// </summary>
    public delegate void ResultHandler(RemoteServiceResponseResult result);
}
