/*
 * Writes monitor readings straight into a SQLite table in a fresh working directory. It then
 * checks what MonitorStatusViewModel works out from them when it is built: maximum, minimum,
 * average and threshold counts for CPU, memory and ping, and trade-speed points per exchange. Rows
 * stored under "other" are included so the expected figures show that another operator's readings
 * are left out. The second test replaces the analyser with a shell script and checks that its
 * large output is read and that only orders with a response time are charted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Prironor.Business.Core.Services;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using Prironor.Main.View;
using Xunit;

namespace Prironor.Main.Tests
{
    [Collection("WorkingDirectory")]
    public class MonitorTests
    {
        private static string Summary(params object[] lines)
        {
            return string.Join("\n", lines);
        }

        private static string Text(string key, params object[] args)
        {
            return string.Format(ResourceUtility.LoadString(key), args);
        }

        private static void Store(IEnumerable<Tuple<string, MonitorType, string, string>> readings)
        {
            SqlQueueService.GetInstance().Select("", (int)CoreTaskEntry.MonitorSelect, null);
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Environment.CurrentDirectory, "Monitor.db")))
            {
                connection.Open();
                // Each row's timestamp is one second after the previous one, starting from
                // midnight today, so the rows keep the order they are given in; the first row is
                // at 00:00:01.
                DateTime time = DateTime.Today;
                foreach (var reading in readings)
                {
                    SqliteCommand command = connection.CreateCommand();
                    command.CommandText = "INSERT INTO MonitorInfo VALUES ($operator, $type, $value, $time, $exch)";
                    command.Parameters.AddWithValue("$operator", reading.Item1);
                    command.Parameters.AddWithValue("$type", (int)reading.Item2);
                    command.Parameters.AddWithValue("$value", reading.Item3);
                    command.Parameters.AddWithValue("$time", (time = time.AddSeconds(1)).ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    // A reading without an exchange is stored as NULL rather than as an empty
                    // string.
                    command.Parameters.AddWithValue("$exch", (object)reading.Item4 ?? DBNull.Value);
                    command.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void ShowsTheSignedInOperatorsReadingsAndSwitchesTheTradeSpeedExchange()
        {
            SignInTests.SignIn("80001001", "123456", "trade1");
            string me = ClientService.GetInstance().CurOperatorNo;
            using (new TempWorkingDirectory())
            {
                var readings = new List<Tuple<string, MonitorType, string, string>>();
                // 120 CPU readings are averaged in blocks of two: 60 points of 20.
                for (int i = 0; i < 120; i++)
                {
                    readings.Add(Tuple.Create(me, MonitorType.cpu, i % 2 == 0 ? "10" : "30", (string)null));
                }
                readings.Add(Tuple.Create("other", MonitorType.cpu, "99", (string)null));
                readings.Add(Tuple.Create(me, MonitorType.mem, "50", (string)null));
                readings.Add(Tuple.Create(me, MonitorType.mem, "90", (string)null));
                // A zero ping counts as a disconnection. With 0, 20 and 150 the expected minimum
                // is 20, the average is (20 + 150) / 2 = 85 and the disconnect count is 1.
                readings.Add(Tuple.Create(me, MonitorType.pingTime, "0", (string)null));
                readings.Add(Tuple.Create(me, MonitorType.pingTime, "20", (string)null));
                readings.Add(Tuple.Create(me, MonitorType.pingTime, "150", (string)null));
                string[] exchanges = { "1", "2", "F1", "F2" };
                for (int i = 0; i < exchanges.Length; i++)
                {
                    readings.Add(Tuple.Create(me, MonitorType.returnTime, (100 * (i + 1)).ToString(), exchanges[i]));
                }
                readings.Add(Tuple.Create("other", MonitorType.returnTime, "9999", "F1"));
                Store(readings);

                var vm = new MonitorStatusViewModel();

                // CPU readings alternate between 10 and 30, which gives a maximum of 30, a minimum
                // of 10, an average of 20 and no reading over 50%. The other operator's 99 would
                // have raised the maximum.
                Assert.Equal(Summary(Text("strMontiMax", 30), Text("strMontiMin", 10), Text("strMontiAve", 20), Text("strMontiOverTime", "50%", 0)), vm.TextInfoCpu);
                Assert.Equal(Enumerable.Repeat(20d, 60), vm.ValuesCpu);
                Assert.Equal(Summary(Text("strMontiMax", 90), Text("strMontiMin", 50), Text("strMontiAve", 70), Text("strMontiOverTime", "80%", 1)), vm.TextInfoMem);
                Assert.Equal(Summary(Text("strMontiMax", 150), Text("strMontiMin", 20), Text("strMontiAve", 85), Text("strMontiDisTime", 1),
                    Text("strMontiOverTime", "100ms", 1)), vm.TextInfoPing);
                // With no exchange chosen, each exchange's one return time becomes a point. The
                // other operator's 9999 on F1 does not appear.
                Assert.Equal(new[] { 100d, 200, 300, 400 }, vm.ValuesTradeSpeed);

                // The test does not fix the list order, so the expected value is looked up from
                // the chosen exchange's ID; for F1 it would be 3 × 100 = 300.
                Exchange exchange = vm.ExchangeList[1];
                vm.Exch = exchange;
                vm.SwitchExchangeCommand.Execute(null);
                Assert.Equal(new[] { 100d * (Array.IndexOf(exchanges, exchange.ExchangeID) + 1) }, vm.ValuesTradeSpeed);
            }
        }

        [Fact]
        public void AnalyserOutputOfAnySizeIsReadAndItsOrdersWithAResponseTimeAreCharted()
        {
            SignInTests.SignIn("80001001", "123456", "trade1");
            string me = ClientService.GetInstance().CurOperatorNo;
            using (new TempWorkingDirectory())
            {
                // Mono starts a process with the backslashes of its path turned into separators.
                // The analyser reads its "exit", then writes more than a pipe holds to both of its
                // outputs.
                string current = Directory.GetCurrentDirectory();
                string analyser = Path.Combine(current, "Tools", "LogAnalyze.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(analyser));
                // The script waits for one line on standard input, then writes 200,000 bytes to
                // standard output and 200,000 to standard error before its last line. A reader
                // that drained only one stream would stall once the other pipe filled.
                File.WriteAllText(analyser, "#!/bin/sh\nread line\nyes | head -c 200000\nyes | head -c 200000 >&2\necho 统计完成\n");
                Process.Start("chmod", "+x \"" + analyser + "\"").WaitForExit();
                // On Linux the backslash stays part of the file name, so this is one file in the
                // working directory. Of the two orders, only the first has a response time, 120
                // ms.
                File.WriteAllText(Path.Combine(current, "Tools\\Order.csv"),
                    "时间, 回报耗时（ms）, 账号, 交易所\n2026/09:30:00.100, 120, " + me + ", F1\n2026/09:30:01.100, , " + me + ", F1\n", Encoding.Default);

                // Building the view model on a worker turns a stalled read into a failed 30-second
                // wait instead of a hung run.
                var load = Task.Run(() => new MonitorStatusViewModel());

                Assert.True(load.Wait(30000));
                Assert.Equal(new[] { 120d }, load.Result.ValuesTradeSpeed);
            }
        }
    }
}
