using System.Collections.Generic;
using System.Linq;
using Prironor.Common.Utilities;

namespace Prironor.Common.Extend
{
    /// <summary>Exchange types and their short names, both ways.</summary>
    public static class ExchangeConvert
    {
        private static readonly Dictionary<string, string> nameKeys = new Dictionary<string, string>
        {
            { "1", "strSH" }, { "2", "strSZ" }, { "F1", "strCZCE" }, { "F2", "strDCE" },
            { "F3", "strSHFE" }, { "F4", "strCFFEX" }, { "F5", "strXINE" }, { "F6", "strGFEX" }
        };

        /// <summary>The short name of the exchange type; an unknown type gives itself.</summary>
        public static string GetExchangeTypeAbbrName(string exchangeType)
        {
            string key;
            return exchangeType != null && nameKeys.TryGetValue(exchangeType, out key) ? ResourceUtility.LoadString(key) : exchangeType;
        }

        /// <summary>The exchange type of the short name; an unknown name gives itself.</summary>
        public static string GetExchangeTypeByExchangeName(string exchangeName)
        {
            return nameKeys.Where(x => ResourceUtility.LoadString(x.Value) == exchangeName).Select(x => x.Key).FirstOrDefault() ?? exchangeName;
        }
    }
}
