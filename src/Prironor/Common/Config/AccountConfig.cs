using System.Collections.Generic;
using System.Linq;
using Prironor.DataModel.Combine;

namespace Prironor.Common.Config
{
    /// <summary>The remarks users gave their accounts.</summary>
    public class AccountConfig
    {
        public List<AccountRemarkInfo> AccountRemarkInfos { get; set; } = new List<AccountRemarkInfo>();

        /// <summary>Replaces the saved remark of each account given, adds the new ones and writes them all.</summary>
        public void SaveAccountRemarkInfo(List<AccountRemarkInfo> infos)
        {
            AccountRemarkInfos.RemoveAll(x => infos.Any(y => y.Account == x.Account && y.FundAccount == x.FundAccount));
            AccountRemarkInfos.AddRange(infos);
            ConfigManager.GetInstance().Save<AccountConfig>();
        }
    }
}
