/*
 * Cleans up files and folders on disk for the application and flags when a further cleanup is due.
 * A single shared instance is built on first use and takes its paths from the current directory,
 * the user's application-data folder and string-table entries. StartBackgroundCleanup runs
 * ClearOldLogs on a background thread. ClearOldLogs deletes files and matching subfolders, then
 * reads the date that PurgeOldFiles stored in an INI file. If that date is missing or stale and a
 * measured folder is large, it sets the flag that IsCleanupNeeded returns.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using Prironor.Common.Utilities;
using Prironor.Log;
using Prironor.Common.Extend;

namespace CacheMaintenance
{
    class CacheCleaner
    {
        /// <summary>
        /// Created lazily by GetInstance and shared for the life of the process.
        /// </summary>
        static CacheCleaner instance;

        static object locker = new object();

        private string configIniFile;

        private string tmpdir;

        private string filepath;

        /// <summary>
        /// Starts false and is set to true only by ClearOldLogs on the background thread, so
        /// callers see false until that thread has reached its final check.
        /// </summary>
        private bool cleanupNeeded;

        public bool IsCleanupNeeded()
        {
            return cleanupNeeded;
        }
        /// <summary>
        /// The null check and the creation happen under the lock, so concurrent first calls build
        /// only one instance.
        /// </summary>
        public static CacheCleaner GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new CacheCleaner();
                }
            }
            return instance;
        }
        protected CacheCleaner()
        {
            tmpdir = Localizer.StringTable.GetString(772);

            string appPath = System.Environment.CurrentDirectory;
            // Takes the text after the last backslash as the folder name: "C:\apps\Tool" gives
            // "Tool", and a path with no backslash gives -1 and so the whole string.
            int index = appPath.LastIndexOf('\\');
            string currentdir = appPath.Substring(index + 1);
            filepath = string.Format(Localizer.StringTable.GetString(782), System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), currentdir);
            configIniFile = appPath + Localizer.StringTable.GetString(814);
            cleanupNeeded = false;
        }
        public void StartBackgroundCleanup()
        {
            Thread cleanupThread = new Thread(new ThreadStart(ClearOldLogs));
            cleanupThread.IsBackground = true;
            cleanupThread.Start();
        }
        public void PurgeOldFiles()
        {
            // The cutoff is seven days before today, so a run on the 10th passes the 3rd.
            DateTime now = DateTime.Today.Date;
            DateTime dayofTime = now.AddDays(-7);
            FileUtility.DeleteFiles(tmpdir, dayofTime);
            // The date is stored in the short date format of the current culture, and
            // ClearOldLogs parses it back with the same culture rules.
            Util.WriteIniData(Localizer.StringTable.GetString(850), Localizer.StringTable.GetString(860), now.ToShortDateString(), configIniFile);
        }
        /// <summary>
        /// Returns the total from GetDirSizeByPath divided by 1024 with integer division, or 0 when
        /// the folder does not exist.
        /// </summary>
        private long getSizeForDiskUsage(string path)
        {
            if (Directory.Exists(path))
            {
                long size = 0;
                Prironor.Common.Utilities.FileUtility.GetDirSizeByPath(path, ref size);
                return size / 1024;
            }
            return 0;
        }
        /// <summary>
        /// Works depth first, processing each subfolder recursively before considering it. Only
        /// subfolders whose names contain one of two string-table values are deleted, with all
        /// their contents, and the folder passed in is never deleted. Errors are written to the
        /// console and skip only the failing folder or deletion.
        /// </summary>
        private void DeleteFolder(string sPath)
        {
             try
            {
                DirectoryInfo di = new DirectoryInfo(sPath);
                DirectoryInfo[] diA = di.GetDirectories();
                
                foreach(DirectoryInfo item in diA)
                {
                   
                    DeleteFolder(sPath + Localizer.StringTable.GetString(890) + item.Name);
                    if (item.Name.Contains(Localizer.StringTable.GetString(896)) || item.Name.Contains(Localizer.StringTable.GetString(906)))
                    {
                        try
                        {
                           
                            item.Delete(true);
                        }
                        catch(Exception ex)
                        {
                              System.Console.WriteLine(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 删除文件夹里的文件
        /// </summary>
        /// <param name="sPath">文件夹路径</param>
        /// <param name="driPath">文件类型</param>
        private void DelFilesForDiskUsage(string sPath, string driPath = "")
        {
            DirectoryInfo dir = new DirectoryInfo(sPath);
            if (!dir.Exists)
                return;

            // 获取文件名
            try
            {
                FileInfo[] files;
                
                // A null, empty or whitespace pattern falls back to listing all files. Only the
                // top level is searched, and one failed delete is logged without stopping the
                // rest.
                if (!string.IsNullOrWhiteSpace(driPath))
                {
                    files = dir.GetFiles(driPath);
                }
                else
                {
                    files = dir.GetFiles();
                }

                foreach (FileInfo file in files)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        NLogger.LogSysInfo(ex.Message, "");
                    }
                }
            }
            catch (Exception ex)
            {
                NLogger.LogSysInfo(ex.Message, "");
            }
        }
        private void ClearOldLogs()
        {
            DateTime now = DateTime.Now.Date;
            // Unlike PurgeOldFiles, this passes today itself as the cutoff rather than a date
            // seven days back.
            Prironor.Common.Utilities.FileUtility.DeleteFiles(Environment.CurrentDirectory + Localizer.StringTable.GetString(924),now);

            DelFilesForDiskUsage(Environment.CurrentDirectory +Localizer.StringTable.GetString(948));

            DeleteFolder(Localizer.StringTable.GetString(850));
            string AppCachesDir = filepath;
            DeleteFolder(AppCachesDir);
            DelFilesForDiskUsage(Environment.CurrentDirectory, Localizer.StringTable.GetString(988));
            DelFilesForDiskUsage(Environment.CurrentDirectory + Localizer.StringTable.GetString(1002), Localizer.StringTable.GetString(988));

            bool flag = true;
            string date = "";
            // Stays MinValue when reading or parsing fails; flag is then false, which
            // short-circuits the date test below.
            DateTime dt = DateTime.MinValue;
            try
            {
                date = Util.ReadIniData(Localizer.StringTable.GetString(850), Localizer.StringTable.GetString(860), Localizer.StringTable.GetString(1014), configIniFile);
                dt = DateTime.Parse(date);
            }
            catch
            {
                flag = false;
            }

            // A stored date more than 14 days old counts as stale: stored on the 1st and checked
            // on the 16th, 16 > 15, so the folder size is checked.
            if (!flag || DateTime.Today.Date > dt.AddDays(14))
            {
                // The size is divided by 1024 twice in all: a raw total of 600 × 1024 × 1024 gives
                // 614400, then 600.0, which exceeds 500 and sets the flag.
                if (getSizeForDiskUsage(Localizer.StringTable.GetString(850)) / 1024.0 > 500)
                {
                    cleanupNeeded = true;
                }
            }
        }
    }
}
