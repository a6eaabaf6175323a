/*
 * Init stores the chosen payment channel in a static field and logs it; a later Init replaces it.
 */
namespace Payment
{
    /// <summary>
    /// 支付网关：启动时选定支付渠道
    /// </summary>
    public static class PaymentGateway
    {
        private static PaymentType _type;

        public static void Init(PaymentType type)
        {
            _type = type;
            GameLog.Log("PaymentGateway init: " + _type);
        }
    }
}
