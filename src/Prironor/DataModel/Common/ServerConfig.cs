/*
 * A server entry read from XML attributes: its key, display name, host:port address and broker ID.
 */
using System.Xml.Serialization;

namespace Prironor.DataModel.Common
{
    /// <summary>A trade or quote server.</summary>
    public class ServerConfig
    {
        [XmlAttribute]
        public string ServerKey { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>host:port</summary>
        [XmlAttribute]
        public string IP { get; set; }

        [XmlAttribute]
        public string BrokerID { get; set; }
    }
}
