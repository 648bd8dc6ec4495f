/*
 * Builds the data behind a monitoring screen. It loads monitor samples from a queued database
 * query. When the external LogAnalyze.exe reports success, it adds response-time rows from a CSV.
 * It then computes summary text and downsampled line-chart series for CPU, memory, trade response
 * time and ping. MonitorList is filled once in ProcessDataDisplay and read by every Show method.
 * Each Show method clears and refills its own ChartValues and label list, then wraps them in a new
 * SeriesCollection. The selected exchange filters only the trade-speed chart, which
 * SwitchExchangeCommand redraws on its own.
 */
using HSUCF.Comm.Excel;
using HSUCF.WPF.Charts;
using HSUCF.WPF.Core;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Public;
using Prironor.Common.Utilities;
using Prironor.DataModel.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using System.Windows.Threading;

namespace Prironor.Main.View
{
    public class MonitorStatusViewModel : ViewModelBase
    {
        public List<MonitorInfo> MonitorList;

        /// <summary>
        /// Each summary text holds one line per figure (maximum, minimum, average, over-threshold
        /// count), built from resource format strings. It is set to an empty string when no sample
        /// passes the method's filter.
        /// </summary>
        public string TextInfoCpu { get { return GetValue(() => TextInfoCpu); } set { SetValue(() => TextInfoCpu, value); } }

        public string TextInfoMem { get { return GetValue(() => TextInfoMem); } set { SetValue(() => TextInfoMem, value); } }

        public string TextInfoPing { get { return GetValue(() => TextInfoPing); } set { SetValue(() => TextInfoPing, value); } }

        public string TextInfoSpeed { get { return GetValue(() => TextInfoSpeed); } set { SetValue(() => TextInfoSpeed, value); } }

        /// <summary>
        /// Each Show method assigns a new SeriesCollection here that wraps the matching Values
        /// field. The point labels sit at the same indices in the Label list.
        /// </summary>
        public SeriesCollection SeriesCollectionCpu { get; set; }

        public List<string> LabelCpu { get; set; }

        public SeriesCollection SeriesCollectionMem { get; set; }

        public List<string> LabelMem { get; set; }

        public SeriesCollection SeriesCollectionPing { get; set; }

        public List<string> LabelPing { get; set; }

        public SeriesCollection SeriesCollectionTradeSpeed { get; set; }

        public List<string> LabelTradeSpeed { get; set; }

        public Func<double, string> YFormatterCpu { get; set; }

        /// <summary>
        /// Unlike the other formatters, this one is stored through GetValue/SetValue. ShowMemInfo
        /// gives it a percent suffix and ShowMyMemInfo gives it a megabyte suffix.
        /// </summary>
        public Func<double, string> YFormatterMem { get { return GetValue(() => YFormatterMem); } set { SetValue(() => YFormatterMem, value); } }

        public Func<double, string> YFormatterPing { get; set; }

        public Func<double, string> YFormatterTradeSpeed { get; set; }

        /// <summary>
        /// Exch.ExchangeID is compared directly with MonitorInfo.Exch in ShowTradeSpeedInfo. The
        /// IDs set in SetExchangeList must therefore match the exchange column values of the
        /// samples.
        /// </summary>
        public ObservableCollection<Exchange> ExchangeList { get { return GetValue(() => ExchangeList); } set { SetValue(() => ExchangeList, value); } }
        public Exchange Exch { get { return GetValue(() => Exch); } set { SetValue(() => Exch, value); } }


        /// <summary>
        /// These ChartValues instances are created once and reused. The Show methods clear and
        /// refill them rather than replacing them, so the same object backs each chart across
        /// refreshes.
        /// </summary>
        public ChartValues<double> ValuesCpu = new ChartValues<double>();
        public ChartValues<double> ValuesMem = new ChartValues<double>();
        public ChartValues<double> ValuesPing = new ChartValues<double>();
        public ChartValues<double> ValuesTradeSpeed = new ChartValues<double>();

        /// <summary>
        /// The field initializer runs at construction, so it captures PBoxContext.TradeDate and the
        /// current directory at that moment. The log folder path is wrapped in quotes so a
        /// directory containing spaces stays a single argument.
        /// </summary>
        public string strcmd = "4 " + PBoxContext.TradeDate + " \"" + Directory.GetCurrentDirectory() + "\\Log\\Cmd\"";

        /// <summary>
        /// Assigned in both constructor branches, with a different resource string depending on
        /// whether the account is "all".
        /// </summary>
        public string PromptInfo { get { return GetValue(() => PromptInfo); } set { SetValue(() => PromptInfo, value); } }

        //切换Ping点
        public ICommand SwitchExchangeCommand
        {
            get
            {
                // A new RelayCommand is built on every read of the property. The handler does
                // nothing while Exch is null, which is also the state after the constructor
                // returns early. Otherwise it redraws only the trade-speed chart and its summary.
                return new RelayCommand(() =>
                {
                    if (Exch == null) return;

                    ShowTradeSpeedInfo();
                });
            }
        }

        public MonitorStatusViewModel()
        {
            // For the "all" account the prompt is set and the constructor returns before
            // ProcessDataDisplay. In that case the label lists, MonitorList, Exch and the series
            // stay unset.
            if (ClientService.GetInstance().CurUserBase.AccountID == "all")
            {
                this.PromptInfo = ResourceUtility.LoadString("strNotSupportMulAcc");
                return;
            }
            else
            {
                this.PromptInfo = ResourceUtility.LoadString("strNotSupportRealtime");
            }

            // Reached only for a single account, after the prompt has been set.
            ProcessDataDisplay();
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void ProcessDataDisplay()
        {
            // Must exist before SetExchangeList, which clears this collection and fills it.
            ExchangeList = new ObservableCollection<Exchange>();

            //柜台所支持的交易所
            SetExchangeList();
            this.YFormatterPing = value => value + "ms";
            this.YFormatterTradeSpeed = value => value + "ms";

            // The label lists are created here because every Show method calls Clear on its list
            // before refilling it.
            LabelCpu = new List<string>();
            LabelMem = new List<string>();
            LabelPing = new List<string>();
            LabelTradeSpeed = new List<string>();
            MonitorList = new List<MonitorInfo>();

            MonitorList.Clear();
            // The as cast yields null when the query result is not a List<MonitorInfo>. The
            // returned rows can carry every monitor type, and the Show methods separate them by
            // type.
            MonitorList = SqlQueueService.GetInstance().Select(ClientService.GetInstance().CurOperatorNo, (int)CoreTaskEntry.MonitorSelect, null) as List<MonitorInfo>;

            // The CSV is read only when the analyzer reports completion. ReadOrderCsv appends to
            // MonitorList, so it has to run after the query assignment above and before
            // ShowTradeSpeedInfo.
            if (RunCommand(strcmd))
            {
                ReadOrderCsv();
            }

            // All four calls read the same MonitorList. ShowTradeSpeedInfo also depends on Exch,
            // which SetExchangeList has already set to the first entry.
            ShowCpuInfo();
            ShowMemInfo();
            ShowTradeSpeedInfo();
            ShowPingInfo();

        }

        /// <summary>
        /// CPU信息显示
        /// </summary>
        public void ShowCpuInfo()
        {
            this.YFormatterCpu = value => value + "  %";
            LabelCpu.Clear();
            ValuesCpu.Clear();

            var list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.cpu && Convert.ToDouble(p.Values) != 0).ToList();
            double max;
            double min;
            double av;
            int overCnt;

            if (list.Count > 0)
            {
                // With samples 20, 40 and 60, the text shows max 60, min 20, average 40 and an
                // over-50 count of 1.
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                min = list.Min(x => Convert.ToDouble(x.Values));

                av = Math.Round(list.Average(x => Convert.ToDouble(x.Values)), 2);

                // The threshold is inclusive: a reading of exactly 50 is counted.
                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 50).ToList().Count;

                TextInfoCpu = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                            string.Format(ResourceUtility.LoadString("strMontiOverTime"), "50%", overCnt);
            }
            else
            {
                this.TextInfoCpu = "";
            }


            // Downsampling: below 60 samples every sample becomes a point. At 60 or more, samples
            // are grouped in buckets of Count/60 (integer division). For example, 150 samples give
            // interval 2 and 75 points, and 119 samples still give interval 1 and 119 points.
            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                // Each point is the rounded average of its bucket. The last bucket can be shorter:
                // 121 samples with interval 2 leave one sample at index 120.
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                ValuesCpu.Add(Math.Round(temp.Average(x => Convert.ToDouble(x.Values)), 2));

                // A point is labelled with the time of the first sample in its bucket.
                LabelCpu.Add(list[i].UpdateTime.ToString("HH:mm:ss"));
            }

            // The new collection wraps the same ValuesCpu instance that was just refilled.
            SeriesCollectionCpu = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesCpu,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 只显示自己客户号的CPU信息
        /// </summary>
        public void ShowMyCpuInfo()
        {
            // Same procedure as ShowCpuInfo but for modulesCpu rows. It writes into the same
            // ValuesCpu, LabelCpu and TextInfoCpu, so whichever of the two runs last decides what
            // the CPU chart shows.
            this.YFormatterCpu = value => value + "  %";
            LabelCpu.Clear();
            ValuesCpu.Clear();

            var list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.modulesCpu && Convert.ToDouble(p.Values) != 0).ToList();
            double max;
            double min;
            double av;
            int overCnt;



            if (list.Count > 0)
            {
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                min = list.Min(x => Convert.ToDouble(x.Values));

                av = Math.Round(list.Average(x => Convert.ToDouble(x.Values)), 2);

                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 50).ToList().Count;

                TextInfoCpu = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                            string.Format(ResourceUtility.LoadString("strMontiOverTime"), "50%", overCnt);
            }
            else
            {
                this.TextInfoCpu = "";
            }


            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                ValuesCpu.Add(Math.Round(temp.Average(x => Convert.ToDouble(x.Values)), 2));

                LabelCpu.Add(list[i].UpdateTime.ToString("HH:mm:ss"));
            }

            SeriesCollectionCpu = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesCpu,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 内存
        /// </summary>
        public void ShowMemInfo()
        {

            // System memory is shown as a percentage and counted against an inclusive 80
            // threshold.
            this.YFormatterMem = value => value + "  %";
            LabelMem.Clear();
            ValuesMem.Clear();

            var list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.mem && Convert.ToDouble(p.Values) != 0).ToList();
            double max;
            double min;
            double av;
            int overCnt;

            if (list.Count > 0)
            {
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                min = list.Min(x => Convert.ToDouble(x.Values));

                av = Math.Round(list.Average(x => Convert.ToDouble(x.Values)), 2);

                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 80).ToList().Count;

                TextInfoMem = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiOverTime"), "80%", overCnt);
            }
            else
            {
                this.TextInfoMem = "";
            }

            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                ValuesMem.Add(Math.Round(temp.Average(x => Convert.ToDouble(x.Values)), 2));

                LabelMem.Add(list[i].UpdateTime.ToString("HH:mm:ss"));
            }


            SeriesCollectionMem = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesMem,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 只显示自己客户的内存使用信息
        /// </summary>
        public void ShowMyMemInfo()
        {

            // Switches the shared memory formatter to megabytes. The chart, labels and TextInfoMem
            // are the same ones ShowMemInfo fills, so the last call wins.
            this.YFormatterMem = value => value + " mb";
            LabelMem.Clear();
            ValuesMem.Clear();

            var list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.modulesMem && Convert.ToDouble(p.Values) != 0).ToList();
            double max;
            double min;
            double av;
            int overCnt;

            if (list.Count > 0)
            {
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                min = list.Min(x => Convert.ToDouble(x.Values));

                av = Math.Round(list.Average(x => Convert.ToDouble(x.Values)), 2);

                // For example, samples of 900, 1000 and 1200 give an over-1000mb count of 2.
                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 1000).ToList().Count;

                TextInfoMem = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiOverTime"), "1000mb", overCnt);
            }
            else
            {
                this.TextInfoMem = "";
            }

            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                ValuesMem.Add(Math.Round(temp.Average(x => Convert.ToDouble(x.Values)), 2));

                LabelMem.Add(list[i].UpdateTime.ToString("HH:mm:ss"));
            }


            SeriesCollectionMem = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesMem,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 成交速度
        /// </summary>
        public void ShowTradeSpeedInfo()
        {
            // Runs both at startup and on every exchange switch, so the old points are removed
            // before the new filter applies.
            ValuesTradeSpeed.Clear();
            LabelTradeSpeed.Clear();

            List<MonitorInfo> list;
            // The "all" entry is recognised by comparing with the localized resource string. Its
            // ExchangeID in SetExchangeList must therefore come from the same resource key.
            if (Exch == null || Exch.ExchangeID == ResourceUtility.LoadString("strAll"))
            {
                //查询全部交易所
                list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.returnTime && Convert.ToDouble(p.Values) > 0).ToList();
            }
            else
            {
                // A strict greater-than test drops both zero and negative response times. Only
                // samples whose Exch equals the selected ExchangeID are kept.
                list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.returnTime && p.Exch == Exch.ExchangeID && Convert.ToDouble(p.Values) > 0).ToList();
            }
            double max;
            double min;
            double av;
            int overCnt;

            if (list.Count > 0)
            {
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                min = list.Min(x => Convert.ToDouble(x.Values));

                av = Math.Round(list.Average(x => Convert.ToDouble(x.Values)), 2);

                // Database rows and CSV rows with the returnTime type are mixed here and measured
                // against the same inclusive 400 threshold.
                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 400).ToList().Count;

                TextInfoSpeed = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiOverTime"), "400ms", overCnt);
            }
            else
            {
                this.TextInfoSpeed = "";
            }


            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                // Unlike the other charts, each point is the single sample at the start of its
                // bucket, not the bucket average. With interval 3, samples 0, 3, 6 and so on are
                // plotted.
                ValuesTradeSpeed.Add(Convert.ToDouble(list[i].Values));

                // Labels keep milliseconds because response-time samples can be closer together
                // than one second.
                LabelTradeSpeed.Add(list[i].UpdateTime.ToString("HH:mm:ss.fff"));
            }

            SeriesCollectionTradeSpeed = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesTradeSpeed,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 响应时间
        /// </summary>
        public void ShowPingInfo()
        {
            ValuesPing.Clear();

            List<MonitorInfo> list;
            // No value filter is applied here, because zero readings are kept and counted as
            // disconnections below.
            list = MonitorList.Where(p => p.FundAccount == ClientService.GetInstance().CurOperatorNo && p.type == MonitorType.pingTime).ToList();//数据库读取
            double max;
            double min;
            double av;
            int overCnt;

            if (list.Count > 0)
            {
                // Only the exact text "0" counts as a disconnection. A string such as "0.0" would
                // land in connected with value 0.
                var disconnects = list.Where(p => p.Values == "0").ToList();
                var connected = list.Where(p => p.Values != "0").ToList();
                // The maximum is taken over all samples; the minimum and average use connected
                // samples only, with 0 when none exist. For example, "0", "20" and "40" give max
                // 40, min 20, average 30 and one disconnection.
                max = list.Max(x => Convert.ToDouble(x.Values));
                //筛选值里面最小的 ToDouble
                av = connected.Count > 0 ? Math.Round(connected.Average(x => Convert.ToDouble(x.Values)), 2) : 0;
                min = connected.Count > 0 ? connected.Min(x => Convert.ToDouble(x.Values)) : 0;
                // The over-100ms count is taken over all samples, including the disconnected
                // zeros, which never reach the threshold.
                overCnt = list.Where(p => Convert.ToDouble(p.Values) >= 100).ToList().Count;

                TextInfoPing = string.Format(ResourceUtility.LoadString("strMontiMax"), max) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiMin"), min) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiAve"), av) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiDisTime"), disconnects.Count()) + "\n" +
                                           string.Format(ResourceUtility.LoadString("strMontiOverTime"), "100ms", overCnt);
            }
            else
            {
                this.TextInfoPing = "";
            }


            int interval = 0;
            if (list.Count >= 60)
            {
                interval = list.Count / 60;
            }
            else
            {
                interval = 1;
            }
            for (int i = 0; i <= list.Count - 1; i = i + interval)
            {
                var temp = list.Skip(i).Take(interval);
                if (temp == null) continue;

                // Chart averages include zero readings, so a bucket that holds a disconnection is
                // pulled down. For example, a bucket of 0 and 40 plots 20.
                ValuesPing.Add(Math.Round(temp.Average(x => Convert.ToDouble(x.Values)), 2));

                LabelPing.Add(list[i].UpdateTime.ToString("HH:mm:ss"));
            }

            SeriesCollectionPing = new SeriesCollection
            {
              new LineSeries
              {
                  Values = ValuesPing,
                  PointGeometrySize=7
              }
            };
        }

        /// <summary>
        /// 读取Odrder文件  回报耗时
        /// </summary>
        private void ReadOrderCsv()
        {
            // Any exception ends the reading silently, such as a missing file, a missing column or
            // a parse failure. Rows already added to MonitorList stay there.
            try
            {
                // This is the same Tools folder that RunCommand sets as the analyzer's working
                // directory.
                var filepath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\Order.csv");
                // The file is opened with FileShare.ReadWrite. If it does not exist, the
                // constructor throws here and control goes to the catch.
                using (var sr = new StreamReader(new FileStream(filepath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), Encoding.Default))
                {
                    // The DataTable is loaded by path, and columns are looked up below by their
                    // exact header text.
                    var dataTable = CSVFileHelper.OpenCSV(filepath);
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        MonitorInfo info = new MonitorInfo();
                        DateTime dt;
                        // Keeps the text after the first '/'. For example, "x/10:15:30.123"
                        // becomes "10:15:30.123". With no '/', IndexOf gives -1, the start index
                        // becomes 0 and the whole cell is kept.
                        string t = dr["时间"].ToString().Substring(dr["时间"].ToString().IndexOf('/') + 1).Trim();
                        // A time-only string parses to the current date at that time.
                        if (DateTime.TryParse(t, out dt))
                        {
                            info.UpdateTime = dt;
                        }
                        else
                        {
                            // An unparsable time falls back to the moment of reading, so the row
                            // still shows up in the chart.
                            info.UpdateTime = DateTime.Now;
                        }
                        // The column keys include a leading space and must match the CSV header
                        // exactly; otherwise the lookup throws and reading stops in the catch.
                        info.Values = dr[" 回报耗时（ms）"].ToString().Trim();
                        // A row without a response time holds no reading.
                        if (info.Values == "")
                        {
                            continue;
                        }
                        info.FundAccount = dr[" 账号"].ToString().Trim();
                        // CSV rows are typed as response times, so they are shown only by
                        // ShowTradeSpeedInfo and still pass its operator filter through the account column.
                        info.type = MonitorType.returnTime;
                        // Compared later with Exchange.ExchangeID, so only values such as "1" or
                        // "F1" appear under a specific exchange. Every row still appears under the
                        // "all" entry.
                        info.Exch = dr[" 交易所"].ToString().Trim();

                        MonitorList.Add(info);
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 设置交易所的选择
        /// </summary>
        private void SetExchangeList()
        {
           
            // The list is cleared first so that repeated calls do not duplicate entries.
            ExchangeList.Clear();
            // Stock accounts get the "all" entry plus IDs "1" and "2".
            if (ClientService.GetInstance().CurUserBase.BusiType == BusiType.Stock)
            {
                ExchangeList.Add(new Exchange { ExchangeID = ResourceUtility.LoadString("strAll"), ExchangeName = ResourceUtility.LoadString("strAll") });
                ExchangeList.Add(new Exchange { ExchangeID = "1", ExchangeName = ResourceUtility.LoadString("strSH") });
                ExchangeList.Add(new Exchange { ExchangeID = "2", ExchangeName = ResourceUtility.LoadString("strSZ") });
            }

            // Futures accounts get the "all" entry plus IDs F1, F2, F3, F5 and F6. These must
            // match the Exch values found in the samples.
            if (ClientService.GetInstance().CurUserBase.BusiType == BusiType.Future)
            {
                ExchangeList.Add(new Exchange { ExchangeID = ResourceUtility.LoadString("strAll"), ExchangeName = ResourceUtility.LoadString("strAll") });
                ExchangeList.Add(new Exchange { ExchangeID = "F1", ExchangeName = ResourceUtility.LoadString("strCZCE") });
                ExchangeList.Add(new Exchange { ExchangeID = "F2", ExchangeName = ResourceUtility.LoadString("strDCE") });
                ExchangeList.Add(new Exchange { ExchangeID = "F3", ExchangeName = ResourceUtility.LoadString("strSHFE") });
                ExchangeList.Add(new Exchange { ExchangeID = "F5", ExchangeName = ResourceUtility.LoadString("strXINE") });
                ExchangeList.Add(new Exchange { ExchangeID = "F6", ExchangeName = ResourceUtility.LoadString("strGFEX") });
            }
            // Defaults the selection to the first entry, the "all" entry, so ShowTradeSpeedInfo
            // starts with every exchange. Exch is null when neither business type matches.
            this.Exch = ExchangeList.FirstOrDefault();
        }

        /// <summary>
        /// 触发外部应用程序函数:LogAnalyze.exe
        /// </summary>
        /// <param name="strcmd">命令行</param>
        public static bool RunCommand(string strcmd)
        {
            // Runs synchronously and blocks the caller (here the constructor path) until the
            // analyzer exits. Any exception, such as a missing executable, returns false.
            try
            {
                //1.创建进程

                Process p = new Process();

                //定义具体打开什么程序打开的文件
                string filename = string.Format("{0}{1}", Directory.GetCurrentDirectory(), @"\Tools\LogAnalyze.exe");
                // The path is built from the current directory, so the analyzer and the CSV that
                // ReadOrderCsv reads both depend on where the process was started.
                p.StartInfo.FileName = filename;
                p.StartInfo.UseShellExecute = false; //不使用操作系统外壳
                p.StartInfo.RedirectStandardInput = true; //接受来自调用程序的重定向输入（输入流）
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息（输出流）
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;//不显示界面窗体框
                p.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory() + @"\Tools";//定义打开程序的工作目录
                // Receives strcmd: the leading 4, the trade date and the quoted log folder.
                p.StartInfo.Arguments = strcmd;
                //3.启动进程
                p.Start();
                //4.输入指令
                p.StandardInput.AutoFlush = true;
                // The "exit" line is written immediately after start, and AutoFlush sends it
                // without an explicit Flush.
                p.StandardInput.WriteLine("exit");//输入命令

                // Both outputs are read before the wait, so a full pipe never stops the analyser.
                p.BeginErrorReadLine();
                // ReadToEnd blocks until the analyzer closes its output stream, which normally
                // happens when it exits.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
                // Success depends only on the output containing the marker text, not on the exit
                // code.
                return output.IndexOf("统计完成") != -1;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
