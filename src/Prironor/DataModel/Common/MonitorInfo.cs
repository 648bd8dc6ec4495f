using System;

namespace Prironor.DataModel.Common
{
    public enum MonitorType
    {
        cpu,
        mem,
        modulesCpu,
        modulesMem,
        pingTime,
        returnTime
    }

    /// <summary>One monitor reading.</summary>
    public class MonitorInfo
    {
        /// <summary>The operator number the reading belongs to.</summary>
        public string FundAccount { get; set; }

        public MonitorType type { get; set; }

        public string Values { get; set; }

        public DateTime UpdateTime { get; set; }

        /// <summary>The exchange type of an order response time.</summary>
        public string Exch { get; set; }
    }

    /// <summary>The tasks the SQL service runs.</summary>
    public enum CoreTaskEntry
    {
        MonitorSelect
    }

    public class Exchange
    {
        public string ExchangeID { get; set; }

        public string ExchangeName { get; set; }
    }
}
