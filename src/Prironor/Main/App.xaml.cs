/*
 * Starts the program in a fixed order. First it sets up the startup arguments, the log files and
 * the version information. Then it copies every language text into the application resources under
 * its key, and finally it creates and shows the main window.
 */
using System.Windows;
using Prironor.Common.Utilities;
using Prironor.Main.StartUp;
using Prironor.Main.View;

namespace Prironor.Main
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            StartUpHelper.Instance.InitStartUp(e.Args);
            LogFileMng.GetInstance().Init();
            var versionMng = new ProgramVersionMng();
            versionMng.Init();
            foreach (var text in ResourceUtility.Texts)
            {
                Resources[text.Key] = text.Value;
            }
            MainWindow = new MainWnd(versionMng);
            MainWindow.Show();
        }
    }
}
