using System.Windows;
using System.Windows.Controls;
using Mt.DataModel.Login;
using Mt.Common;
using Mt.Business.Core;
using Mt.Log;
using Mt.Business.ClientUpdate;
using Prironor.Main.ViewModel;
using System.Windows.Threading;
using HSUCF.Tools;
using Mt.Common.FileEncoding;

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
