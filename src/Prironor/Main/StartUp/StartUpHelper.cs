/*
 * Turns command-line arguments into quick-start state. All arguments are joined into one string.
 * Any occurrence of IsRunByStartApp only sets that flag; otherwise the string is parsed as XML
 * into a CAccount and Psd, StartUpStatus becomes ParamInitialized, and IsStartUpModeInvokered
 * becomes true. Parse failures are logged, not thrown.
 */
using Prironor.DataModel.Combine;
using Prironor.Log;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Prironor.Main.StartUp
{
    class StartUpHelper
    {
        public static StartUpHelper Instance = new StartUpHelper();
        public StartUpHelper() {
        }

        public StartUpStatus StartUpStatus { get; internal set; }
        public CAccount cAccount
        {
            get;
            private set;
        }

        private XElement xElement { get; set; }

        public string Psd
        {
            get;
            private set;
        }

        public bool IsStartUpModeInvokered { get; private set; }

        /// <summary>
        /// 是否是从外部启动程序启动的
        /// </summary>
        public bool IsRunByStartApp { get; private set; }

        public void InitStartUp(string[] args)
        {
            try
            {
                IsStartUpModeInvokered = false;
                if (args.Length >= 1)
                {
                    // The arguments are joined with no separator, so whitespace that split the XML
                    // into several arguments is not restored.
                    string solidData = string.Join("", args);
                    if (solidData.Contains("IsRunByStartApp"))  //从外部启动程序启动
                    {
                        IsRunByStartApp = true;
                    }
                    else  //携带账号参数快速启动
                    {
                        xElement = XElement.Parse(solidData);

                        cAccount = new CAccount();
                        // A missing element makes Element return null and .Value throw. The catch
                        // below then leaves cAccount partly filled, with IsStartUpModeInvokered
                        // still false.
                        cAccount.IsCheck = Boolean.Parse(xElement.Element("IsCheck").Value);
                        cAccount.Account = xElement.Element("Account").Value;
                        cAccount.AccountName = xElement.Element("AccountName").Value;
                        cAccount.ServerKey = xElement.Element("ServerKey").Value;
                        cAccount.SessionID = Int32.Parse(xElement.Element("SessionID").Value);
                        Psd = xElement.Element("Psd").Value;
                        StartUpStatus = StartUpStatus.ParamInitialized;
                        IsStartUpModeInvokered = true;
                    }
                }
            }
            catch(Exception e)
            {
                NLogger.LogSysError("初始化快速启动参数报错" + e.Message,"");
            }
        }

    }
}
