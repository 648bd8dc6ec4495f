using System;
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;
using AccountRemarkEditing;
using Mt.Business.Core;
using Mt.DataModel;
using Mt.Log;

namespace Prironor.Main.View
{
    public partial class AccountRemarkWnd : HsWindow
    {
        #region 构造

        public AccountRemarkWnd()
        {
            InitializeComponent();
            this.DataContext = new RemarkEditorViewModel(new Action<bool>(close));
        }

        private void close(bool dialogRet)
        { 
            // Setting DialogResult throws InvalidOperationException unless the window was opened
            // with ShowDialog, so the result is only assigned while the thread is modal.
            if(System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                this.DialogResult = dialogRet;
            }

            this.Close();
        }

        #endregion
    }
}
