/*
 * Static shortcuts to the running application's main window and to today's local date as an
 * eight-digit yyyyMMdd string.
 */
using System;
using System.Windows;

namespace Prironor.Common.Public
{
    public static class PBoxContext
    {
        public static Window MainWindow
        {
            get { return Application.Current.MainWindow; }
        }

        /// <summary>Today as yyyyMMdd.</summary>
        public static string TradeDate
        {
            get { return DateTime.Today.ToString("yyyyMMdd"); }
        }
    }
}
