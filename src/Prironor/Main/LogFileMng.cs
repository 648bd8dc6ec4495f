/*
 * Cleans up log files at startup and tracks whether the Log folder has grown large enough to need
 * a user-triggered clear. GetInstance creates one shared object under a lock. The constructor
 * derives a roaming log path under ApplicationData from the last segment of the current directory,
 * and also builds the path of ClientParam.ini. Init runs the deletions and the size check on a
 * background thread, so NeedClear can still read false right after Init returns. Clear removes
 * files from the log folder using a cut-off seven days back, then records today as LastClearDate
 * in the ini.
 */
using Prironor.Common.Extend;
using Prironor.Common.Utilities;
using Prironor.Log;
using System;
using System.IO;
using System.Linq;

namespace Prironor.Main
{
    class LogFileMng
    {
        static object locker = new object();
        /// <summary>
        /// Created on first use; because the null check runs inside the lock, concurrent first
        /// calls get the same instance.
        /// </summary>
        static LogFileMng instance = null;
        public static LogFileMng GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new LogFileMng();
                }
            }
            return instance;
        }

        //运行过程的日志
        private string logPath= "log";
        private string clientParamPath;//系统配置参数路径

        private string appRoamingPath; //漫游目录下的路径
        private const string h5LogFolder = "h5sdk_log";

        private bool needClear=false;
        public bool NeedClear
        { get { return needClear; } }

        protected LogFileMng()
        {
            string curPath = Environment.CurrentDirectory;
            // The text after the last backslash is used as the application name: C:\Apps\Foo gives
            // "Foo". With no backslash, pos is -1 and the whole path is used.
            int pos = curPath.LastIndexOf('\\');
            string appName = curPath.Substring(pos + 1);

            // For a current directory ending in Foo, logs are looked for in
            // ApplicationData\MT\Foo\Log.
            appRoamingPath = string.Format("{0}/MT/{1}/Log", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appName);
            clientParamPath = curPath + "/ClientParam.ini";
            needClear = false;
        }

        public void Init()
        {
            var thread = new System.Threading.Thread(()=>{
                DateTime dt = DateTime.Now.Date;
                // Today's date is passed as the cut-off, and FileUtility.DeleteFiles decides which
                // files fall on the deleted side of it.
                FileUtility.DeleteFiles(Environment.CurrentDirectory + "\\" + h5LogFolder, dt);
                //清理环球通历史日志文件
                ClearLog(Environment.CurrentDirectory + "\\" + "HsT2sdkSubFileDir");
                //清理HsTraderApi件生成的日志文件
                ClearHSApiLog("Log");
                //清理HsTraderApi件生成的日志文件
                string dataPath = appRoamingPath;
                // The roaming folder is scanned the same way as the relative "Log" folder,
                // removing matching subfolders at any depth.
                ClearHSApiLog(dataPath);

                //清理其他日志文件
                ClearLog(Environment.CurrentDirectory, "*.log");
                // Only top-level *.log files are deleted here; files in subfolders are left alone.
                ClearLog(Environment.CurrentDirectory + "\\" + "Log", "*.log");


                // If LastClearDate is missing or unreadable, DateTime.Parse throws on the default
                // "0", isOK becomes false, and the clear is treated as overdue.
                bool isOK = true;
                DateTime lastClearTime = DateTime.MinValue;
                try {
                    lastClearTime = DateTime.Parse(Util.ReadIniData("Log", "LastClearDate", "0", clientParamPath)); }
                catch (Exception) { isOK = false;}
                // The size check runs only once more than 14 days have passed: a clear on day 1
                // makes the check start from day 15's successor, day 16.
                if (!isOK ||DateTime.Today.Date > lastClearTime.AddDays(14))
                {
                    long logSize = CheckLogSpace("Log");
                    // CheckLogSpace returns KB, so dividing by 1024 gives MB. 600000 KB is about
                    // 586 MB, which is over 500 and sets the flag.
                    if (logSize / 1024d > 500d)
                    {
                        needClear = true;
                    }
                }
            });
            // As a background thread it does not keep the process alive if the application exits
            // during cleanup.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 清理过期日志文件
        /// </summary>
        public void Clear()
        {
            //清理过期日志文件（Log目录下保存7天）
            DateTime dt = DateTime.Today.Date;
            DateTime dateBasic = dt.AddDays(-7);
            FileUtility.DeleteFiles(logPath, dateBasic);
            // ToShortDateString uses the current culture, matching the culture-dependent
            // DateTime.Parse that Init later uses to read this value back.
            Util.WriteIniData("Log", "LastClearDate", dt.ToShortDateString(), clientParamPath);
        }

        /// <summary>
        /// 计算日志文件占用的磁盘空间, 单位KB
        /// </summary>
        private long CheckLogSpace(string logPath)
        {
            if (Directory.Exists(logPath))
            {
                //计算流水文件的大小
                long dir_size = 0;
                // GetDirSizeByPath adds the byte total into dir_size through the ref argument,
                // which is why it starts at 0.
                FileUtility.GetDirSizeByPath(logPath, ref dir_size);
                // Integer division truncates: 1500 bytes counts as 1 KB.
                return dir_size / (1024);
            }
            // A missing folder counts as zero, so it never sets NeedClear.
            return 0;
        }

        /// <summary>
        /// 由于HSapi会生产前一天的日志，不会被自动清理掉，所以这里启动时清理掉
        /// </summary>
        private void ClearHSApiLog(string logPath)
        {
            try
            {
                System.IO.DirectoryInfo di = new DirectoryInfo(logPath);
                foreach (System.IO.DirectoryInfo subDir in di.GetDirectories())
                {
                    // Recursing before the name test removes matching folders nested under
                    // non-matching ones. A matching folder is then deleted whole.
                    ClearHSApiLog(logPath + "\\" + subDir.Name);
                    // A plain case-sensitive substring test, so a name such as "OldMd-1" also
                    // matches.
                    if(subDir.Name.Contains("Md-") || subDir.Name.Contains("Trader-"))
                    {
                        try
                        {
                            subDir.Delete(true);
                        }
                        catch(Exception inEx)
                        {
                            // A locked or in-use folder is only reported, and the loop moves on to
                            // its siblings.
                            Console.WriteLine(inEx.Message);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // A missing root folder makes GetDirectories throw; that is caught here and
                // written to the console.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// An empty or whitespace pattern means every top-level file in the folder is deleted.
        /// </summary>
        private void ClearLog(string folder, string pattern="")
        {
            System.IO.DirectoryInfo root = new DirectoryInfo(folder);
            if (!root.Exists)
            {
                return;
            }
            try
            {
                var fileInfos = string.IsNullOrWhiteSpace(pattern) ?root.GetFiles() : root.GetFiles(pattern);
                foreach (System.IO.FileInfo file in fileInfos)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex2)
                    {
                        // A file that cannot be deleted is logged and skipped, so one locked file
                        // does not stop the rest.
                        NLogger.LogSysInfo(ex2.Message, "");
                    }
                }
            }
            catch (Exception ex)
            {
                NLogger.LogSysInfo(ex.Message, "");
            }
        }
    }
}
