namespace Prironor.Main.ViewModel
{
    /// <summary>
    /// 条件单条件触发方式
    /// </summary>
    public enum ConditonCFType
    {
        /// <summary>
        /// 最新价
        /// </summary>
        [System.ComponentModel.Description("最新价")]
        LastPx=0,
        /// <summary>
        /// 买卖价
        /// </summary>
        [System.ComponentModel.Description("买卖价")]
        BcPx=1,
    }

    /// <summary>
    /// 条件单交易方式
    /// </summary>
    public enum ConditonPCType
    {
        /// <summary>
        /// 市价
        /// </summary>
        [System.ComponentModel.Description("市价")]
        MarketPx = 0,

        /// <summary>
        /// 最新价
        /// </summary>
        [System.ComponentModel.Description("最新价")]
        LastPx = 1,
        /// <summary>
        /// 买卖价
        /// </summary>
        [System.ComponentModel.Description("买卖价")]
        BcPx = 2,
    }
}
