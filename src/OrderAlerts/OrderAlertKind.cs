
namespace OrderAlerts
{
    /// <summary>
    /// Members have explicit values starting at 2, so a raw 0 or 1 matches no named kind; keep the
    /// numbers fixed if they are compared or stored as integers.
    /// </summary>
    internal enum OrderAlertKind
    {
        /// <summary>
        /// 业务 
        /// </summary>
        Business = 2,
        /// <summary>
        /// 出金成功
        /// </summary>
        WithdrawSucc = 3,
        /// <summary>
        /// 出金失败
        /// </summary>
        WithdrawFailed = 4,
        /// <summary>
        /// 改密成功
        /// </summary>
        ChangeSucc = 5,
        /// <summary>
        /// 改密失败
        /// </summary>
        ChangeFailed = 6,
        /// <summary>
        /// 废单
        /// </summary>
        WasteOrder = 7,
        /// <summary>
        /// 触发止盈止损单
        /// </summary>
        MonitorTriggered = 8
    }
}
