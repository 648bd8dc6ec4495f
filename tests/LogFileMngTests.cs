/*
 * Exercises LogFileMng in a temporary working directory. Init must delete start-up leftovers (an
 * old h5sdk_log file, run.log and a Trader- folder under Log) and raise NeedClear when Log is
 * large. Clear must delete log files older than seven days and keep a following Init from raising
 * NeedClear. Init's results are polled for with WaitFor rather than read at once.
 */
using System;
using System.IO;
using System.Threading;
using Prironor.Common.Utilities;
using Xunit;

namespace Prironor.Main.Tests
{
    [Collection("WorkingDirectory")]
    public class LogFileMngTests
    {
        /// <summary>
        /// Empty subclass, so that each test builds its own manager with new.
        /// </summary>
        private class FreshLogFileMng : LogFileMng
        {
        }

        private static void MakeBigLogFolder()
        {
            Directory.CreateDirectory("Log");
            using (var stream = new FileStream(Path.Combine("Log", "big.dat"), FileMode.Create))
            {
                // SetLength sizes the file to 600 × 1024 × 1024 = 629,145,600 bytes without
                // writing any data, which makes the Log folder large without a real log.
                stream.SetLength(600L * 1024 * 1024);
            }
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart (about 10 seconds), and returns the condition's last
        /// value. A condition that never holds therefore fails the assertion instead of hanging the
        /// test.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InitRemovesStartUpLogsAndFlagsABigLogWhenTheLastClearIsOldOrUnreadable(bool oldClearDate)
        {
            using (var dir = new TempWorkingDirectory())
            {
                string h5Log = Environment.CurrentDirectory + "\\" + "h5sdk_log";
                Directory.CreateDirectory(h5Log);
                File.WriteAllText(Path.Combine(h5Log, "old.txt"), "");
                // Dated yesterday so that the file is older than today's run.
                File.SetLastWriteTime(Path.Combine(h5Log, "old.txt"), DateTime.Today.AddDays(-1));
                File.WriteAllText("run.log", "");
                Directory.CreateDirectory(Path.Combine("Log", "Trader-20261201"));
                MakeBigLogFolder();
                // With true, LastClearDate in ClientParam.ini is set 15 days back; with false no
                // date is written. NeedClear is expected in both cases.
                if (oldClearDate)
                {
                    Util.WriteIniData("Log", "LastClearDate", DateTime.Today.AddDays(-15).ToShortDateString(), Path.Combine(dir.Path, "ClientParam.ini"));
                }
                var mng = new FreshLogFileMng();

                mng.Init();

                Assert.True(WaitFor(() => mng.NeedClear));
                Assert.False(File.Exists(Path.Combine(h5Log, "old.txt")));
                Assert.False(File.Exists("run.log"));
                Assert.False(Directory.Exists(Path.Combine("Log", "Trader-20261201")));
            }
        }

        [Fact]
        public void ClearRemovesFilesOlderThanSevenDaysAndDefersTheNextCheck()
        {
            using (new TempWorkingDirectory())
            {
                Directory.CreateDirectory(Path.Combine("log", "acct"));
                string old = Path.Combine("log", "acct", "old.log");
                string recent = Path.Combine("log", "recent.log");
                File.WriteAllText(old, "");
                File.WriteAllText(recent, "");
                // The eight-day-old file must be removed and the six-day-old one kept, which
                // places the seven-day cut between them. The old file sits in a subfolder, so
                // Clear must also look below the top of log.
                File.SetLastWriteTime(old, DateTime.Today.AddDays(-8));
                File.SetLastWriteTime(recent, DateTime.Today.AddDays(-6));

                new FreshLogFileMng().Clear();

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));

                MakeBigLogFolder();
                File.WriteAllText("run.log", "");
                var mng = new FreshLogFileMng();
                mng.Init();
                // The removal of run.log shows that Init has run. The extra 500 ms gives NeedClear
                // time to be set, and it must stay false because Clear ran moments before.
                Assert.True(WaitFor(() => !File.Exists("run.log")));
                Thread.Sleep(500);
                Assert.False(mng.NeedClear);
            }
        }
    }
}
