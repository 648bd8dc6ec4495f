/*
 * Lists the trade and quote servers. Login picks a trade server by its ServerKey.
 */
using System.Collections.ObjectModel;
using Prironor.DataModel.Common;

namespace Prironor.Common.Config
{
    /// <summary>The trade and quote servers.</summary>
    public class ServerXmlConfig
    {
        public ObservableCollection<ServerConfig> TradeServer { get; set; } = new ObservableCollection<ServerConfig>();

        public ObservableCollection<ServerConfig> QuoteServer { get; set; } = new ObservableCollection<ServerConfig>();
    }
}
