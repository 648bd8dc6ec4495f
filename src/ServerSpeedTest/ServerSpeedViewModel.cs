/*
 * Measures connection times to the trade and quote servers listed in configuration and shows the
 * results as two observable collections of SpeedInfo rows. The constructor fills the rows from
 * configuration with placeholder values. The commands all go through StartSpeedTests, which runs
 * UpdateTradeSpeeds or UpdateQuoteSpeeds on background threads. Each of those builds a cached list
 * of Sydalio.SpeedAdress from the rows' IP text on its first run, hands the list to the shared
 * TelnetClient.doSocket, and then copies speed and connection state back onto the rows whose key
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HSUCF.WPF.Core;
using System.Windows.Input;
using System.Windows;
using Prironor.Common.Config;
using System.Windows.Threading;

using Prironor.Main.View;
using System.Collections.ObjectModel;

namespace ServerSpeedTest
{
    /// <summary>
    /// View model behind the server speed view; its commands are the only entry points that start
    /// measurements.
    /// </summary>
    class ServerSpeedViewModel : ViewModelBase
    {

        /// <summary>
        /// Backing field of HQspeedColl, which holds the quote server rows.
        /// </summary>
        private ObservableCollection<SpeedInfo> speedColl;
        private ObservableCollection<SpeedInfo> tradespeedColl;
        /// <summary>
        /// Probe targets parsed from HQspeedColl. The list is filled only while empty, so later
        /// runs reuse the addresses from the first run.
        /// </summary>
        public List<Sydalio.SpeedAdress> QuoteAddresses = new List<Sydalio.SpeedAdress>();
        public List<Sydalio.SpeedAdress> TradeAddresses = new List<Sydalio.SpeedAdress>();
        /// <summary>
        /// A single instance is shared by the quote and trade threads, which can call doSocket at
        /// the same time when both tests run.
        /// </summary>
        public Sydalio.TelNet TelnetClient=new Sydalio.TelNet();
        /// <summary>
        /// Kept so StartSpeedTests can skip a test whose thread is still alive, and so the
        /// finalizer can abort it.
        /// </summary>
        Thread tradeThread = null;
        Thread quoteThread = null;
        /// <summary>
        /// Creates both collections before reading configuration. Each configured server becomes
        /// one row showing the same placeholder text in Statue and Speed, with Color 1.
        /// </summary>
        public ServerSpeedViewModel()
        {
            HQspeedColl = new ObservableCollection<SpeedInfo>();
           TradespeedColl=new ObservableCollection<SpeedInfo>();
           var tradeArr = ConfigManager.GetInstance().ServerXmlConfig.TradeServer;
           var quoteArr = ConfigManager.GetInstance().ServerXmlConfig.QuoteServer;
           foreach (var Item in tradeArr)
           {
               SpeedInfo spd = new SpeedInfo();
               spd.IP = Item.IP;
               spd.Name = Item.Name;
               spd.Statue = "未知";
               spd.Color = 1;
               spd.Speed = "未知";
               // The key is what later joins a measured address back to this row.
               spd.key = Item.ServerKey;
               TradespeedColl.Add(spd);
           }
           foreach (var Item in quoteArr)
           {
               SpeedInfo spd = new SpeedInfo();
               spd.IP = Item.IP;
               spd.Name = Item.Name;
               spd.Statue = "未知";
               spd.Color = 1;
               spd.Speed = "未知";
               spd.key = Item.ServerKey;
               HQspeedColl.Add(spd);
           }
        }
        /// <summary>
        /// Aborts any test thread still referenced when the view model is finalized.
        /// </summary>
        ~ServerSpeedViewModel()
        {
            if (tradeThread != null)
            {
                tradeThread.Abort();
            }
            if (quoteThread != null)
            {
                quoteThread.Abort();
            }
        }

        /// <summary>
        /// Both collection properties are plain get and set; replacing a collection does not raise
        /// a change notification.
        /// </summary>
        public ObservableCollection<SpeedInfo> HQspeedColl
        {
            get
            {
                return speedColl;
            }
            set
            {
                speedColl = value;
            }
        }
        public ObservableCollection<SpeedInfo> TradespeedColl
        {
            get
            {
                return tradespeedColl;
            }
            set
            {
                tradespeedColl = value;
            }
        }

        /// <summary>
        /// '1' runs the trade test on tradeThread, '2' the quote test on quoteThread, '3' both;
        /// any other char starts nothing. A test whose thread is still running is not started again.
        /// </summary>
        public void StartSpeedTests(char testType)
        {
            // The IsAlive check stops a second click from starting a parallel run that would
            // append to the same address list and rewrite the same rows.
            if ((testType == '1' || testType == '3') && (tradeThread == null || !tradeThread.IsAlive))
            {
                tradeThread = new Thread(new ThreadStart(UpdateTradeSpeeds));
                // As a background thread, a running probe does not keep the process alive on exit.
                tradeThread.IsBackground = true;
                tradeThread.Start();
            }
            if ((testType == '2'||testType=='3') && (quoteThread == null || !quoteThread.IsAlive))
            {
                quoteThread = new Thread(new ThreadStart(UpdateQuoteSpeeds));
                quoteThread.IsBackground = true;
                quoteThread.Start();
            }

        }
       
        /// <summary>
        /// Each read of the property builds a new RelayCommand, which starts only the quote test.
        /// </summary>
        public ICommand TestHqSpeedCommand
        {
            get { return new RelayCommand(() => UpdateHQServerState()); }
        }

        public  ICommand TestTradeSpeedCommand
        {
            get
            {
                return new RelayCommand(() => UpdateTradeServerState());
            }
        }

      
        /// <summary>
        /// The command parameter is passed to Test and ignored there; loading starts both tests.
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                return new RelayCommand<object>(p => Test(p));
            }
        }

        /// <summary>
        /// Runs on quoteThread. It parses the quote rows into addresses, probes them, and writes
        /// the results back onto HQspeedColl rows.
        /// </summary>
        public void UpdateQuoteSpeeds()
        {
            if (QuoteAddresses.Count == 0)
            {
                // Rows with a null or empty IP get no address, so their placeholder values stay.
                foreach (var item in HQspeedColl)
                {
                    Sydalio.SpeedAdress tt = new Sydalio.SpeedAdress();
                    tt.Name = item.Name;
                    string tip = "";
                    string tport = "";
                    if (!string.IsNullOrEmpty(item.IP))
                    {
                        // The result must be greater than 0, so a marker at position 0 falls
                        // through to the colon parsing. The host and port are then read from the
                        // text between the first and second marker.
                        if (item.IP.IndexOf(GlobalString.Instance.ReferenceExtendHQ) > 0)
                        {
                            string[] tips = item.IP.Split(new string[] { GlobalString.Instance.ReferenceExtendHQ }, StringSplitOptions.None);
                            if (tips.Length > 0)
                            {
                                string[] ttipss = tips[1].ToString().Split(':');
                                tip = ttipss[0].ToString();
                                // Without a port part, the port defaults to "80".
                                tport = ttipss.Length > 1 ? ttipss[1].ToString() : "80";
                            }
                        }
                        else
                        {
                            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(GlobalString.Instance.StrColon);
                            // The regex built from StrColon is used only to count matches. The
                            // count picks the branch and also the index of the port segment.
                            int tlength = reg.Matches(item.IP).Count;
                            if (tlength > 1)
                            {
                                string[] t = item.IP.Split(':');

                                // Rejoins every segment except the last with ':'. For example,
                                // "a:b:c:d" gives "a:b:c:" before trimming, so a host that itself
                                // contains colons stays whole.
                                for (int i = 0; i < t.Count() - 1; i++)
                                {

                                    tip = tip + t[i] + ":";
                                }
                                tip = tip.Substring(0, tip.Length - 1);
                                tport = t[tlength].ToString();

                            }
                            else
                            {
                                string[] ttipss = item.IP.Split(':');
                                tip = ttipss[0].ToString();
                                tport = ttipss.Length > 1 ? ttipss[1].ToString() : "80";
                            }
                        }
                        // Only the text before the first '@' is kept as the host, so "host@x"
                        // probes "host".
                        if (tip.IndexOf('@') >= 0)
                        {
                            string[] ip = tip.Split('@');
                            tt.IP = ip[0].ToString();
                        }
                        else
                        {
                            tt.IP = tip;
                        }

                        tt.Key = item.key;
                        try
                        {
                            // If the port text is not a number, the error is logged and the
                            // address is still added with its port left unset.
                            tt.port = (Convert.ToInt32(tport));
                        }
                        catch (Exception ex)
                        {
                            Prironor.Log.NLogger.LogSysError(ex, "");
                        }
                        QuoteAddresses.Add(tt);
                    }


                }
            }
            // doSocket is expected to fill speed and isconn on each address, because the loop
            // below reads only those fields.
            TelnetClient.doSocket(QuoteAddresses);
            // This join costs the number of addresses times the number of rows. Every row with an
            // equal key receives the result.
            foreach (var item in QuoteAddresses)
            {
                foreach (var Item in HQspeedColl)
                {
                    if (item.Key == Item.key)
                    {
                        // A connection with speed 0 shows StrUnknown instead of "0 ms". Any other
                        // case, including a failed connection, shows the number followed by " ms".
                        if (item.isconn == true && item.speed == 0)
                        {
                            Item.Speed = GlobalString.Instance.StrUnknown;
                        }
                        else
                        {
                            Item.Speed = item.speed.ToString() + " ms";
                        }
                        // Color 2 marks a connected server and Color 1 a dropped one, the same
                        // value the constructor gives before any test.
                        if (item.isconn == true)
                        {
                            Item.Statue = GlobalString.Instance.StrUnknown;
                            Item.Color = 2;
                        }
                        else
                        {
                            Item.Statue = GlobalString.Instance.StrDrop;
                            Item.Color = 1;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Runs on tradeThread. The steps match UpdateQuoteSpeeds but use TradespeedColl and
        /// TradeAddresses, so both methods need the same change when the parsing rules change.
        /// </summary>
        public void UpdateTradeSpeeds()
        {
                    // TradeAddresses is built once, like QuoteAddresses, so rows edited after the
                    // first run are not probed again.
                    if (TradeAddresses.Count == 0)
                    {
                        foreach (var item in TradespeedColl)
                        {
                            Sydalio.SpeedAdress tt = new Sydalio.SpeedAdress();
                            tt.Name = item.Name;
                            string tip = "";
                            string tport = "";
                            if (!string.IsNullOrEmpty(item.IP))
                            {
                                // Trade rows are checked against the same ReferenceExtendHQ marker
                                // that the quote rows use.
                                if(item.IP.IndexOf(GlobalString.Instance.ReferenceExtendHQ)>0)
                                {
                                    string[] tips = item.IP.Split(new string[] { GlobalString.Instance.ReferenceExtendHQ }, StringSplitOptions.None);
                                    if (tips.Length > 0)
                                    {
                                        string[] ttipss = tips[1].ToString().Split(':');
                                        tip = ttipss[0].ToString();
                                        tport = ttipss.Length > 1 ? ttipss[1].ToString() : "80";
                                    }
                                }
                                else
                                {
                                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(GlobalString.Instance.StrColon);
                                    int tlength = reg.Matches(item.IP).Count;
                                    if (tlength > 1)
                                    {
                                        string[] t = item.IP.Split(':');

                                        for (int i = 0; i < t.Count() - 1; i++)
                                        {

                                            tip = tip + t[i] + ":";
                                        }
                                        tip = tip.Substring(0, tip.Length - 1);
                                        tport = t[tlength].ToString();

                                    }
                                    else
                                    {
                                        string[] ttipss = item.IP.Split(':');
                                        tip = ttipss[0].ToString();
                                        tport = ttipss.Length > 1 ? ttipss[1].ToString() : "80";
                                    }
                                }
                                
                                if (tip.IndexOf('@') >= 0)
                                {
                                    string[] ip = tip.Split('@');
                                    tt.IP = ip[0].ToString();
                                }
                                else
                                {
                                    tt.IP = tip;
                                }

                                tt.Key = item.key;
                                try
                                {
                                    // If the conversion fails, the address keeps its default port
                                    // but is still added and probed.
                                    tt.port = (Convert.ToInt32(tport));
                                }
                                catch (Exception ex)
                                {
                                    Prironor.Log.NLogger.LogSysError(ex, "");
                                }
                                TradeAddresses.Add(tt);
                            }
                        }
                    }
                    // This call shares TelnetClient with the quote thread when both tests are
                    // running.
                    TelnetClient.doSocket(TradeAddresses);
                    foreach (var item in TradeAddresses)
                    {
                        foreach (var Item in TradespeedColl)
                        {
                            if (item.Key == Item.key)
                            {
                                // The same display rule applies as for quotes: connected with
                                // speed 0 shows StrUnknown, and everything else shows the number
                                // in ms.
                                if (item.isconn == true && item.speed == 0)
                                {
                                    Item.Speed = GlobalString.Instance.StrUnknown;
                                }
                                else
                                {
                                    Item.Speed = item.speed.ToString() + " ms";
                                }
                                if (item.isconn == true)
                                {
                                    Item.Statue = GlobalString.Instance.StrUnknown;
                                    Item.Color = 2;
                                }
                                else
                                {
                                    Item.Statue = GlobalString.Instance.StrDrop;
                                    Item.Color = 1;
                                }
                            }

                        }
                    }
        }


        /// <summary>
        /// Handler for TestHqSpeedCommand; '2' selects the quote test only.
        /// </summary>
        private void UpdateHQServerState()
        {
            StartSpeedTests('2');
        }

        /// <summary>
        /// Handler for TestTradeSpeedCommand; '1' selects the trade test only.
        /// </summary>
        private void UpdateTradeServerState()
        {
            StartSpeedTests('1');
        }

        /// <summary>
        /// 预测速度
        /// </summary>
        /// <param name="p"></param>
        private void Test(object p)
        {
            // '3' starts both tests, each skipped if its thread is still running.
            StartSpeedTests('3');

        }
    }
}
