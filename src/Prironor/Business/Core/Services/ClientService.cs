using System.Collections.Generic;
using System.Linq;
using Prironor.DataModel.Common;

namespace Prironor.Business.Core.Services
{
    /// <summary>The signed-in users and their connections to the trading counter.</summary>
    public class ClientService
    {
        private static readonly object locker = new object();
        private static ClientService instance;

        private readonly List<UserBase> users = new List<UserBase>();

        public static ClientService GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new ClientService();
                }
            }
            return instance;
        }

        public UserMgrBase CurUserMgrBase { get; } = new UserMgrBase();

        /// <summary>The first signed-in user.</summary>
        public UserBase CurUserBase
        {
            get { return GetAllUsers().FirstOrDefault(); }
        }

        public string CurOperatorNo
        {
            get { return CurUserBase?.OperatorNo; }
        }

        public List<UserBase> GetAllUsers()
        {
            lock (users)
            {
                return users.ToList();
            }
        }

        /// <summary>The first user of the business type; a non-empty account ID must match too.</summary>
        public UserBase GetUserBaseByBusiType(BusiType busiType, string accountId)
        {
            return GetAllUsers().FirstOrDefault(x => x.BusiType == busiType && (string.IsNullOrEmpty(accountId) || x.AccountID == accountId));
        }
    }
}
