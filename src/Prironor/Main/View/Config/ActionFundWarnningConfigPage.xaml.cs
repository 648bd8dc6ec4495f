/*
 * Code-behind for a user control that shows the shared ConfigWndVm and labels the cbEnableBalance
 * checkbox by joining two resource strings, the balance text followed by the less-than text.
 */
using Prironor.Common.Utilities;
using Prironor.Main.ViewModel;
using System.Windows.Controls;

namespace Prironor.Main.View.Config
{
    /// <summary>
    /// ActionFundWarnningConfigPage.xaml 的交互逻辑
    /// </summary>
    public partial class ActionFundWarnningConfigPage : UserControl
    {
        public ActionFundWarnningConfigPage(ConfigWndVm vm)
        {
            InitializeComponent();
            cbEnableBalance.Content = ResourceUtility.LoadString("strEnableBalance") + ResourceUtility.LoadString("strLessThan");
            DataContext = vm;
        }
    }
}
