namespace Payment
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    public enum PaymentType
    {
        IAppPay,
        Uc
    }
}
