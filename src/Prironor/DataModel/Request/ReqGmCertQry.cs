namespace Prironor.DataModel.Request
{
    /// <summary>A dynamic passcode (GM certificate) request.</summary>
    public class ReqGmCertQry
    {
        public string FundAccount { get; set; }

        public string Password { get; set; }

        /// <summary>'2': the fund password.</summary>
        public char PasswordType { get; set; }

        public string PinCode { get; set; }

        public string BrokerID { get; set; }
    }
}
