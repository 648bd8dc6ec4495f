using System.ComponentModel;
using HSUCF.WPF.Controls;
using Prironor.Main.ViewModel;

namespace Prironor.Main.View
{
    /// <summary>
    /// The log window: the recent log lines, and commands to clean and to submit the logs. It
    /// hides rather than closes, so the main window shows the same one again.
    /// </summary>
    public partial class LogDetailWnd : HsWindow
    {
        public LogDetailWnd()
        {
            InitializeComponent();
            DataContext = new LogDetailVm(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            ((LogDetailVm)DataContext).ViewClose.Execute(null);
        }
    }
}
