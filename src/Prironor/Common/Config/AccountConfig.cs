using System.Collections.Generic;
using Prironor.DataModel.Combine;

namespace Prironor.Common.Config
{
    /// <summary>The remarks users gave their accounts.</summary>
    public class AccountConfig
    {
        public List<AccountRemarkInfo> AccountRemarkInfos { get; set; } = new List<AccountRemarkInfo>();

        /// <summary>Replaces every remark with the ones given and writes them.</summary>
        public void SaveAccountRemarkInfo(List<AccountRemarkInfo> infos)
        {
            AccountRemarkInfos = infos;
            ConfigManager.GetInstance().Save<AccountConfig>();
        }
    }
}
