// Stand-in for the trading counter, which can't be had: an in-process counter that signs accounts
// in, changes passwords, keeps dynamic passcode certificates and sends market snapshots. Its
// accounts and instruments come from Counter.xml beside the program. Like a real client API it
// answers every request later, on another thread, through the ICounterSpi it was given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace TradeCounter
{
    public class CounterAccount
    {
        public string FundAccount { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string OperatorNo { get; set; }
        public string BusiType { get; set; }
        public string BrokerID { get; set; }
        public bool WeakPassword { get; set; }
        public string Pin { get; set; }
    }

    public class CounterCert
    {
        public string CertID { get; set; }
        public string OperatorID { get; set; }
        public string DeviceID { get; set; }
        public DateTime Expiry { get; set; }
        public string CertInfo { get { return "有效期至" + Expiry.ToString("yyyyMMdd"); } }
    }

    public class CounterInstrument
    {
        public string Exchange { get; set; }
        public string Product { get; set; }
        public string Code { get; set; }
    }

    /// <summary>Certificate operations, numbered as the client numbers them.</summary>
    public enum GmCertOperation
    {
        Enroll = 1,
        Query = 2,
        Reset = 3,
        Revoke = 4,
        Delay = 5
    }

    public interface ICounterSpi
    {
        void OnFrontConnected();
        void OnRspUserLogin(CounterAccount account, int errorNo, string errorInfo);
        void OnRspUserPasswordUpdate(int errorNo, string errorInfo);
        void OnRspGmCert(GmCertOperation operation, CounterCert cert, int errorNo, string errorInfo, bool isLast);
        void OnRspQrySnapshot(CounterInstrument instrument, bool isLast);
    }

    public class CounterApi
    {
        private static readonly object locker = new object();
        private static List<CounterAccount> accounts;
        private static List<CounterInstrument> instruments;
        private static readonly Dictionary<string, List<CounterCert>> certs = new Dictionary<string, List<CounterCert>>();
        private static int lastCertNo;

        private ICounterSpi spi;

        public CounterApi(ICounterSpi spi)
        {
            this.spi = spi;
            lock (locker)
            {
                if (accounts == null)
                {
                    XElement root = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Counter.xml"));
                    accounts = root.Elements("Account").Select(x => new CounterAccount
                    {
                        FundAccount = (string)x.Attribute("FundAccount"),
                        Password = (string)x.Attribute("Password"),
                        Name = (string)x.Attribute("Name"),
                        OperatorNo = (string)x.Attribute("OperatorNo"),
                        BusiType = (string)x.Attribute("BusiType"),
                        BrokerID = (string)x.Attribute("BrokerID"),
                        WeakPassword = (bool)x.Attribute("WeakPassword")
                    }).ToList();
                    instruments = root.Elements("Instrument").Select(x => new CounterInstrument
                    {
                        Exchange = (string)x.Attribute("Exchange"),
                        Product = (string)x.Attribute("Product"),
                        Code = (string)x.Attribute("Code")
                    }).ToList();
                }
            }
        }

        public void Connect()
        {
            Answer(s => s.OnFrontConnected());
        }

        /// <summary>After this the counter answers nothing more to this client.</summary>
        public void Release()
        {
            spi = null;
        }

        public void ReqUserLogin(string fundAccount, string password, string brokerId)
        {
            CounterAccount account;
            string error = Check(fundAccount, password, out account);
            if (error == null && account.BrokerID != brokerId)
            {
                error = "经纪公司代码不符";
            }
            Answer(s => s.OnRspUserLogin(error == null ? account : null, error == null ? 0 : -1, error ?? ""));
        }

        public void ReqUserPasswordUpdate(string fundAccount, string oldPassword, string newPassword)
        {
            CounterAccount account;
            string error = Check(fundAccount, oldPassword, out account);
            if (error == null)
            {
                lock (locker)
                {
                    account.Password = newPassword;
                    account.WeakPassword = false;
                }
            }
            Answer(s => s.OnRspUserPasswordUpdate(error == null ? 0 : -1, error ?? ""));
        }

        /// <summary>
        /// Enroll needs a PIN and adds a certificate; Query answers one packet per certificate, or
        /// one empty packet; Reset sets the PIN of an account with a certificate; with the current
        /// PIN, Revoke removes the certificate named and Delay extends every certificate by a year.
        /// </summary>
        public void ReqGmCert(GmCertOperation operation, string fundAccount, string password, string pin, string certId)
        {
            CounterAccount account;
            string error = Check(fundAccount, password, out account);
            var answers = new List<CounterCert>();
            if (error == null)
            {
                lock (locker)
                {
                    error = Apply(operation, account, pin, certId, answers);
                }
            }
            if (error != null || answers.Count == 0)
            {
                Answer(s => s.OnRspGmCert(operation, null, error == null ? 0 : -1, error ?? "", true));
                return;
            }
            Answer(s =>
            {
                for (int i = 0; i < answers.Count; i++)
                {
                    s.OnRspGmCert(operation, answers[i], 0, "", i == answers.Count - 1);
                }
            });
        }

        private static string Apply(GmCertOperation operation, CounterAccount account, string pin, string certId, List<CounterCert> answers)
        {
            List<CounterCert> list;
            if (!certs.TryGetValue(account.FundAccount, out list))
            {
                certs[account.FundAccount] = list = new List<CounterCert>();
            }
            switch (operation)
            {
                case GmCertOperation.Enroll:
                    if (string.IsNullOrEmpty(pin))
                    {
                        return "PIN码不能为空";
                    }
                    account.Pin = pin;
                    var cert = new CounterCert { CertID = "GM" + (++lastCertNo).ToString("D6"), OperatorID = account.OperatorNo, DeviceID = Environment.MachineName, Expiry = DateTime.Today.AddYears(1) };
                    list.Add(cert);
                    answers.Add(cert);
                    return null;
                case GmCertOperation.Query:
                    answers.AddRange(list);
                    return null;
                case GmCertOperation.Reset:
                    if (list.Count == 0)
                    {
                        return "证书不存在";
                    }
                    account.Pin = pin;
                    answers.Add(list[0]);
                    return null;
                case GmCertOperation.Revoke:
                    CounterCert revoked = list.FirstOrDefault(c => c.CertID == certId);
                    if (revoked == null)
                    {
                        return "证书不存在";
                    }
                    if (pin != account.Pin)
                    {
                        return "PIN码错误";
                    }
                    list.Remove(revoked);
                    answers.Add(revoked);
                    return null;
                default:
                    if (list.Count == 0)
                    {
                        return "证书不存在";
                    }
                    if (pin != account.Pin)
                    {
                        return "PIN码错误";
                    }
                    list.ForEach(c => c.Expiry = c.Expiry.AddYears(1));
                    answers.AddRange(list);
                    return null;
            }
        }

        public void ReqQrySnapshot()
        {
            Answer(s =>
            {
                for (int i = 0; i < instruments.Count; i++)
                {
                    s.OnRspQrySnapshot(instruments[i], i == instruments.Count - 1);
                }
            });
        }

        private static string Check(string fundAccount, string password, out CounterAccount account)
        {
            lock (locker)
            {
                account = accounts.FirstOrDefault(a => a.FundAccount == fundAccount);
                if (account == null)
                {
                    return "资金账号不存在";
                }
                return account.Password == password ? null : "密码错误";
            }
        }

        private void Answer(Action<ICounterSpi> answer)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                ICounterSpi target = spi;
                if (target != null)
                {
                    answer(target);
                }
            });
        }
    }
}
