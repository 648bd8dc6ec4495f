namespace Prironor.DataModel.Hq.Rsponse
{
    /// <summary>The market snapshot of one instrument.</summary>
    public class RspQryHQSnapshot
    {
        /// <summary>The product the instrument belongs to.</summary>
        public string HqTypeCode { get; set; }

        /// <summary>The instrument.</summary>
        public string Code { get; set; }
    }
}
