using System.Windows;
using System.Windows.Controls;
using Prironor.Log;
using Prironor.Main.ViewModel;
using System.Windows.Threading;

namespace Prironor.Main.View
{
    /// <summary>
    /// 客户端升级提示框状态
    /// </summary>
    public enum UpdateNoticeState
    {
        /// <summary>
        /// 取消升级
        /// </summary>
        Cancel,
        /// <summary>
        /// 确定升级
        /// </summary>
        Ok
    }
}
