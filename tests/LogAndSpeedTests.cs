/*
 * Holds two end-to-end tests. The first signs in, writes a unique line to the system log and finds
 * it in today's files under Log/<main account>/LogSys; it then checks that FileUtility.ZipFiles
 * stores those files under LogSys/ in the same order and that NLogger.LogBuffer holds the line.
 * The second points the trade or quote server list at loopback ports, runs SpeedVM's speed test
 * and checks each row's result. It restores the list afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using Prironor.Log;
using Prironor.Main.ViewModel;
using Xunit;

namespace Prironor.Main.Tests
{
    public class LogAndSpeedTests
    {
        [Fact]
        public void LogsOfTheMainAccountAreWrittenWhereTheSubmissionTakesThemAndZipped()
        {
            SignInTests.SignIn("80001001", "123456", "trade1");
            // Format N gives 32 hex digits with no hyphens; since the marker is new on each run,
            // it can only be found if this run's message was written.
            string marker = Guid.NewGuid().ToString("N");
            NLogger.LogSysInfo(marker, "test");

            var folder = new DirectoryInfo(Path.Combine("Log", ClientService.GetInstance().CurUserMgrBase.MainAccountID, "LogSys"));
            // DateTime.Today is midnight, so only files created today are kept and older files in
            // the folder are ignored.
            var files = folder.GetFiles().Where(x => x.CreationTime >= DateTime.Today).ToList();
            Assert.Contains(files, x => File.ReadAllText(x.FullName).Contains(marker));

            string zip = Path.Combine("Log", "test.zip");
            FileUtility.ZipFiles(files, zip);
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                // Assert.Equal on two sequences compares element by element in order, so the entry
                // names must follow the order of files and each must sit under LogSys/.
                Assert.Equal(files.Select(x => "LogSys/" + x.Name), archive.Entries.Select(x => x.FullName));
            }
            Assert.Contains(NLogger.LogBuffer, x => x.Contains(marker));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SpeedTestMarksTheListeningServerConnectedAndTheOtherFailed(bool trade)
        {
            // Port 0 lets the system pick a free port. The second listener is stopped at once, so
            // nothing in this test listens on its port and connecting to it is expected to fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int open = ((IPEndPoint)listener.LocalEndpoint).Port;
            int closed = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ServerXmlConfig config = ConfigManager.GetInstance().ServerXmlConfig;
            // The list is swapped in place on the config returned by ConfigManager.GetInstance().
            // The original is kept so that the finally block can put it back even when an
            // assertion fails.
            var shipped = trade ? config.TradeServer : config.QuoteServer;
            var servers = new ObservableCollection<ServerConfig>
            {
                new ServerConfig { ServerKey = "open", IP = "tcp://127.0.0.1:" + open },
                new ServerConfig { ServerKey = "closed", IP = "127.0.0.1:" + closed },
                new ServerConfig { ServerKey = "suffix", IP = "127.0.0.1@tcp:" + open },
                new ServerConfig { ServerKey = "bare", IP = "localhost" }
            };
            if (trade) config.TradeServer = servers; else config.QuoteServer = servers;
            try
            {
                var vm = new SpeedVM();
                if (trade) vm.TestTradeSpeed(); else vm.TestHQSpeed();

                var rows = (trade ? vm.TradespeedColl : vm.HQspeedColl).ToDictionary(x => x.key);
                // The test pairs Color 2 with the strConnectSuccess1 text and Color 1 with the
                // strConnectFailed text.
                Assert.Equal(2, rows["open"].Color);
                Assert.Equal(ResourceUtility.LoadString("strConnectSuccess1"), rows["open"].Statue);
                Assert.Equal(1, rows["closed"].Color);
                Assert.Equal(ResourceUtility.LoadString("strConnectFailed"), rows["closed"].Statue);
                Assert.Equal(2, rows["suffix"].Color);
                var bare = (trade ? vm.lstTrade : vm.lstHq).Single(x => x.Key == "bare");
                Assert.Equal("localhost", bare.IP);
                Assert.Equal(80, bare.port);
            }
            finally
            {
                if (trade) config.TradeServer = shipped; else config.QuoteServer = shipped;
                listener.Stop();
            }
        }
    }
}
