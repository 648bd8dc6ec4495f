/*
 * A page bound to the shared ConfigWndVm that shows the strTraceTip1 warning, as both text and
 * tooltip, while neither timeTick nor stopLossTick is checked.
 */
using System.Windows;
using System.Windows.Controls;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View.Config
{
    /// <summary>
    /// TrackConfigPage.xaml 的交互逻辑
    /// </summary>
    public partial class TrackConfigPage : Page
    {
        public ConfigWndVm Configvm;
        public TrackConfigPage(ConfigWndVm vm)
        {
            InitializeComponent();
            Configvm = vm;
            DataContext = vm;
        }

        /// <summary>
        /// IsChecked is nullable, so a null state counts as unchecked here; the tip appears only
        /// when both boxes are off.
        /// </summary>
        private void Trace_Unchecked(object sender, RoutedEventArgs e)
        {
            if (timeTick.IsChecked != true && stopLossTick.IsChecked != true)
            {
                tipMsg.Text = ResourceUtility.LoadString("strTraceTip1");
                tipMsg.ToolTip = ResourceUtility.LoadString("strTraceTip1");
            }
        }

        /// <summary>
        /// Checking either box clears both the tip text and its tooltip.
        /// </summary>
        private void Trace_Checked(object sender, RoutedEventArgs e)
        {
            if (timeTick.IsChecked == true || stopLossTick.IsChecked == true)
            {
                tipMsg.Text = "";
                tipMsg.ToolTip = "";
            }
        }


    }
}
