/*
 * Measures how quickly the configured trade and quote servers answer. The constructor builds one
 * display row per configured server. The commands then start background threads that parse each
 * row's address text into a host and port once, cache the results in lstHq or lstTrade, and pass
 * that list to TelNet.doSocket. Each entry's connection flag and speed are then copied back to the
 * rows that have the same key. The server key is the only link between a row and its parsed entry.
 */
using HSUCF.WPF.Core;
using Lwolf;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using Prironor.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;

namespace Prironor.Main.ViewModel
{
    internal class SpeedVM : ViewModelBase
    {
        /// <summary>
        /// One row per quote server, filled by the constructor and updated in place by TestHQSpeed
        /// on a worker thread.
        /// </summary>
        public ObservableCollection<SpeedInfo> HQspeedColl { get; set; }
        public ObservableCollection<SpeedInfo> TradespeedColl { get; set; }
        public List<SpeedAdress> lstHq;
        /// <summary>
        /// Parsed trade addresses. The list is built on the first TestTradeSpeed call and reused on
        /// every later call.
        /// </summary>
        public List<SpeedAdress> lstTrade;
        /// <summary>
        /// A single instance shared by both test kinds; with code '3' the trade and quote threads
        /// call doSocket on it at the same time.
        /// </summary>
        public TelNet tel;

        /// <summary>
        /// Holds the thread most recently started for each kind; starting a new test replaces the
        /// reference without waiting for the earlier thread.
        /// </summary>
        private Thread TradeTestThread;
        private Thread HqTestThread;
        public SpeedVM()
        {
            // The collections must exist before InitSpeedInfo fills them. The address lists start
            // empty, which makes the first test parse them.
            HQspeedColl = new ObservableCollection<SpeedInfo>();
            TradespeedColl = new ObservableCollection<SpeedInfo>();
            InitSpeedInfo();
            tel = new TelNet();
            lstHq = new List<SpeedAdress>();
            lstTrade = new List<SpeedAdress>();
        }
        ~SpeedVM()
        {
            if(TradeTestThread != null)
                TradeTestThread.Abort();
            if(HqTestThread != null)
                HqTestThread.Abort();
        }
        /// <summary>
        /// Every row starts with the connecting status, Color 1 and speed "-". Its key holds the
        /// ServerKey that later matches test results to the row.
        /// </summary>
        private void InitSpeedInfo()
        {
            ObservableCollection<ServerConfig> tradeServers = ConfigManager.GetInstance().ServerXmlConfig.TradeServer;
            ObservableCollection<ServerConfig> hqServers = ConfigManager.GetInstance().ServerXmlConfig.QuoteServer;
            foreach(var item in tradeServers)
            {
                SpeedInfo speedInfo = new SpeedInfo();
                speedInfo.IP = item.IP;
                speedInfo.Name = item.Name;
                speedInfo.Statue = ResourceUtility.LoadString("strStartConnect");
                speedInfo.Color = 1;
                speedInfo.Speed = "-";
                speedInfo.key = item.ServerKey;
                TradespeedColl.Add(speedInfo);
            }
            foreach(var item in hqServers)
            {
                SpeedInfo speedInfo = new SpeedInfo();
                speedInfo.IP = item.IP;
                speedInfo.Name = item.Name;
                speedInfo.Statue = ResourceUtility.LoadString("strStartConnect");
                speedInfo.Color = 1;
                speedInfo.Speed = "-";
                speedInfo.key = item.ServerKey;
                HQspeedColl.Add(speedInfo);
            }
        }
        /// <summary>
        /// Code '1' tests trade servers, '2' tests quote servers, '3' tests both on two separate
        /// threads, and any other code starts nothing. Background threads do not keep the process
        /// alive.
        /// </summary>
        public void TestThread(char testType)
        {
            if(testType == '1' || testType == '3')
            {
                TradeTestThread = new Thread(() =>
                {
                    TestTradeSpeed();
                });
                TradeTestThread.IsBackground = true;
                TradeTestThread.Start();
            }

            if(testType == '2' || testType == '3')
            {
                HqTestThread = new Thread(() =>
                {
                    TestHQSpeed();
                });
                HqTestThread.IsBackground = true;
                HqTestThread.Start();
            }
        }
        /// <summary>
        /// Each read of this property builds a new RelayCommand; all three commands go through
        /// TestThread.
        /// </summary>
        public ICommand TestHqSpeedCommand
        {
            get { return new RelayCommand(() => { TestThread('2'); }); }
        }

        public ICommand TestTradeSpeedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    TestThread('1');
                });
            }
        }
        /// <summary>
        /// Tests both kinds; the command parameter is ignored.
        /// </summary>
        public ICommand LoadCommand
        {
            get { return new RelayCommand<object>((obj) => { TestThread('3'); }); }
        }


        /// <summary>
        /// Runs on a worker thread. Addresses are parsed only while lstHq is empty, so later runs
        /// reuse the cached entries.
        /// </summary>
        public void TestHQSpeed()
        {
            if(lstHq.Count == 0)
            {
                foreach(var item in HQspeedColl)
                {
                    SpeedAdress hostAddress = new SpeedAdress();
                    hostAddress.Name = item.Name;

                    string strIP = "";
                    string strPort = "";
                    // Rows with an empty IP get no entry, so their status never changes from the
                    // initial value.
                    if(!string.IsNullOrEmpty(item.IP))
                    {
                        if(item.IP.IndexOf("//") > 0)
                        {
                            string[] parts = item.IP.Split(new string[] { "//" }, StringSplitOptions.None);
                            if(parts.Length != 0)
                            {
                                string[] hostPort = parts[1].Split(':');
                                if(hostPort.Count() > 1)
                                {
                                    strIP = hostPort[0];
                                    strPort = hostPort[1];
                                }
                                else
                                {
                                    strIP = hostPort[0];
                                    strPort = "80";
                                }
                            }
                        }
                        else
                        {
                            // The last colon separates the port, so hosts that contain colons
                            // survive. "fe80::1:9001" has 3 colons and splits into 4 parts, giving
                            // host "fe80::1" and port "9001" (parts[count] is the last part). With
                            // no colon the port defaults to 80.
                            Regex regex = new Regex(":");
                            int count = regex.Matches(item.IP).Count;
                            if(count >= 1)
                            {
                                string[] parts = item.IP.Split(':');
                                for(int i = 0; i < parts.Count() - 1; i++)
                                {
                                    strIP = strIP + parts[i] + ":";
                                }
                                strIP = strIP.Substring(0, strIP.Length - 1);
                                strPort = parts[count];
                            }
                            else
                            {
                                strIP = item.IP;
                                strPort = "80";
                            }
                        }
                        // Only the text before the first '@' is kept as the host, so "h@x" gives
                        // "h".
                        if(strIP.IndexOf('@') >= 0)
                        {
                            string[] hostParts = strIP.Split('@');
                            hostAddress.IP = hostParts[0];
                        }
                        else
                        {
                            hostAddress.IP = strIP;
                        }
                        hostAddress.Key = item.key;
                        // A port that is not numeric is logged, and the entry is still added with
                        // its port left unset.
                        try { hostAddress.port = Convert.ToInt32(strPort); }
                        catch(Exception ex)
                        {
                            NLogger.LogSysError(ex, "TestHqSpeedCommand");
                        }
                        lstHq.Add(hostAddress);
                    }
                }
            }
            // After this call, each entry's isconn and speed are read back as the test result.
            tel.doSocket(lstHq);
            foreach(SpeedAdress speedAddress in lstHq)
            {
                foreach(var row in HQspeedColl)
                {
                    // Rows are matched by key, so rows that share a key all receive the same
                    // result.
                    if(speedAddress.Key == row.key)
                    {
                        // A successful connection with speed 0 shows as "<1(ms)". Any other speed,
                        // failures included, shows as the number, so 12 becomes "12(ms)".
                        if(speedAddress.isconn == true && speedAddress.speed == 0)
                        {
                            row.Speed = "<1(ms)";
                        }
                        else
                        {
                            row.Speed = speedAddress.speed + "(ms)";
                        }
                        if(speedAddress.isconn)
                        {
                            row.Statue = ResourceUtility.LoadString("strConnectSuccess1");
                            // Color 2 marks success; failure keeps Color 1, the same value the row
                            // started with.
                            row.Color = 2;
                        }
                        else
                        {
                            row.Statue = ResourceUtility.LoadString("strConnectFailed");
                            row.Color = 1;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same parsing and result mapping as TestHQSpeed, applied to TradespeedColl and
        /// lstTrade.
        /// </summary>
        public void TestTradeSpeed()
        {
            // Parsing runs only on the first call; after that the cached lstTrade is tested again
            // as it is.
            if(lstTrade.Count == 0)
            {
                foreach(var item in TradespeedColl)
                {
                    SpeedAdress hostAddress = new SpeedAdress();
                    hostAddress.Name = item.Name;
                    string strIP = "";
                    string strPort = "";
                    if(!string.IsNullOrEmpty(item.IP))
                    {
                        // IndexOf must be greater than 0, so an address that begins with "//"
                        // skips this branch and goes to the colon split.
                        if(item.IP.IndexOf("//") > 0)
                        {
                            string[] parts = item.IP.Split(new string[] { "//" }, StringSplitOptions.None);
                            if(parts.Length != 0)
                            {
                                string[] hostPort = parts[1].Split(':');
                                if(hostPort.Count() > 1)
                                {
                                    strIP = hostPort[0];//ip
                                    strPort = hostPort[1];//port
                                }
                                else
                                {
                                    strIP = hostPort[0];
                                    strPort = "80";
                                }
                            }
                        }
                        else
                        {
                            Regex regex = new Regex(":");
                            int count = regex.Matches(item.IP).Count;
                            if(count >= 1)
                            {
                                string[] parts = item.IP.Split(':');
                                for(int i = 0; i < parts.Count() - 1; i++)
                                {
                                    strIP = strIP + parts[i] + ":";
                                }
                                strIP = strIP.Substring(0, strIP.Length - 1);
                                // parts[count] is the last element, because splitting on count
                                // colons yields count + 1 parts.
                                strPort = parts[count];
                            }
                            else
                            {
                                strIP = item.IP;
                                strPort = "80";
                            }
                        }
                        // Text after an '@' is discarded; only hostParts[0] becomes the host.
                        if(strIP.IndexOf('@') >= 0)
                        {
                            string[] hostParts = strIP.Split('@');
                            hostAddress.IP = hostParts[0];
                        }
                        else
                        {
                            hostAddress.IP = strIP;
                        }
                        hostAddress.Key = item.key;
                        // If conversion fails, the entry is still added to lstTrade with its port
                        // unset.
                        try { hostAddress.port = Convert.ToInt32(strPort); }
                        catch(Exception ex)
                        {
                            NLogger.LogSysError(ex, "TestHqSpeedCommand");
                        }
                        lstTrade.Add(hostAddress);
                    }
                }
            }
            // doSocket receives the whole cached list; isconn and speed on each entry are read
            // afterwards.
            tel.doSocket(lstTrade);
            foreach(SpeedAdress speedAddress in lstTrade)
            {
                foreach(var row in TradespeedColl)
                {
                    if(speedAddress.Key == row.key)
                    {
                        // As for quotes, a success with speed 0 shows "<1(ms)", and every other
                        // case shows the number followed by "(ms)".
                        if(speedAddress.isconn == true && speedAddress.speed == 0)
                        {
                            row.Speed = "<1(ms)";
                        }
                        else
                        {
                            row.Speed = speedAddress.speed + "(ms)";
                        }
                        if(speedAddress.isconn)
                        {
                            // Color 2 marks a reachable server, and Color 1 an unreachable one.
                            row.Statue = ResourceUtility.LoadString("strConnectSuccess1");
                            row.Color = 2;
                        }
                        else
                        {
                            row.Statue = ResourceUtility.LoadString("strConnectFailed");
                            row.Color = 1;
                        }
                    }
                }
            }
        }
    }
}
