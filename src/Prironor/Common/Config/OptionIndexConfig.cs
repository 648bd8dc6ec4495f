namespace Prironor.Common.Config
{
    /// <summary>How the days left to an option's expiry are counted.</summary>
    public enum RemainDayModel
    {
        NaturalDay,
        TradingDay
    }

    /// <summary>The values the option risk figures are computed with.</summary>
    public class OptionIndexConfig
    {
        public double RiskFreeRate { get; set; } = 0.03;

        public double Dividend { get; set; }

        public double FloatTop { get; set; } = 2;

        public double FloatFloor { get; set; } = 0.01;

        public RemainDayModel RemainDayModel { get; set; }
    }

    /// <summary>The column settings of the data grids; switching programs can reset them.</summary>
    public class SettingDataGridConfig
    {
    }
}
