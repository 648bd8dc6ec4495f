using System.Threading;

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

        /// <summary>The counter found the password weak at sign-in.</summary>
        public bool IsWeakPassword { get; set; }

        /// <summary>The session the account was signed in with.</summary>
        public int SessionID { get; set; }

        private readonly ManualResetEvent connected = new ManualResetEvent(false);

        /// <summary>Waits until the connection to the counter is up; false when it is not in time.</summary>
        public bool WaitEvent(int milliseconds)
        {
            return connected.WaitOne(milliseconds);
        }

        public void SetEvent()
        {
            connected.Set();
        }
    }

    public class UserMgrBase
    {
        /// <summary>The fund account of the first signed-in user.</summary>
        public string MainAccountID { get; set; }
    }
}
