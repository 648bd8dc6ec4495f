namespace Prironor.DataModel.Common
{
    public enum BusiType
    {
        Stock,
        Future,
        Option
    }

    /// <summary>A signed-in account.</summary>
    public class UserBase
    {
        /// <summary>The fund account.</summary>
        public string AccountID { get; set; }

        public string AccountName { get; set; }

        public string OperatorNo { get; set; }

        public string ServerKey { get; set; }

        public BusiType BusiType { get; set; }

        public string Remark { get; set; }
    }

    public class UserMgrBase
    {
        /// <summary>The fund account of the first signed-in user.</summary>
        public string MainAccountID { get; set; }
    }
}
