namespace Prironor.DataModel.Rsponse
{
    /// <summary>One packet of the counter's answer to a certificate request.</summary>
    public class RspGmCertQry
    {
        public string CertID { get; set; }

        public string OperatorID { get; set; }

        public string DeviceID { get; set; }

        public string CertInfo { get; set; }

        /// <summary>0 when the request succeeded.</summary>
        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }
    }
}
