using System.Xml.Serialization;

namespace Prironor.DataModel.Combine
{
    /// <summary>The remark a user gave an account.</summary>
    public class AccountRemarkInfo
    {
        /// <summary>The operator number.</summary>
        [XmlAttribute]
        public string Account { get; set; }

        [XmlAttribute]
        public string FundAccount { get; set; }

        [XmlAttribute]
        public string Remark { get; set; }
    }
}
