namespace Prironor.DataModel.Combine
{
    /// <summary>An account as the user signs in with it.</summary>
    public class CAccount
    {
        public bool IsCheck { get; set; }

        /// <summary>The fund account.</summary>
        public string Account { get; set; }

        public string AccountName { get; set; }

        /// <summary>The key of the trade server the account signs in to.</summary>
        public string ServerKey { get; set; }

        public int SessionID { get; set; }

        public string PassWord { get; set; }
    }

    public enum StartUpStatus
    {
        None,
        ParamInitialized
    }
}
