/*
 * Keeps the signed-in users and one counter session for each, behind a single shared instance.
 * Login opens a new Session, waits for the connection, sends the login, waits for its answer, then
 * records the user and session under the users list's lock and asks for the instrument snapshot.
 * Session receives the counter's callbacks. Login and password answers wake the waiting caller
 * through an AutoResetEvent, snapshot answers go to PublicDataService, and certificate answers
 * return to ClientService, which raises RspGmCertQryNotify. Certificate sessions made by InitGm
 * are kept only in the session map, not in the users list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prironor.Common.Config;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.DataModel.Hq.Rsponse;
using Prironor.DataModel.Request;
using Prironor.DataModel.Rsponse;
using Prironor.Log;
using TradeCounter;

namespace Prironor.Business.Core.Services
{
    /// <summary>The signed-in users and their connections to the trading counter.</summary>
    public class ClientService
    {
        /// <summary>
        /// Bounds the wait for a connection in Connect and the wait for each answer in
        /// Session.Wait.
        /// </summary>
        private const int AnswerTimeoutMs = 5000;
        private static readonly object locker = new object();
        private static ClientService instance;

        /// <summary>
        /// The lock on this list also guards the sessions map, so a user and its session are
        /// recorded and removed together.
        /// </summary>
        private readonly List<UserBase> users = new List<UserBase>();
        private readonly Dictionary<UserBase, Session> sessions = new Dictionary<UserBase, Session>();

        /// <summary>
        /// Takes the lock on every call, so only one instance is created even when threads race on
        /// the first call.
        /// </summary>
        public static ClientService GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new ClientService();
                }
            }
            return instance;
        }

        /// <summary>
        /// Raised for every packet of an answer to a certificate request, with the operation
        /// (1 apply, 2 query, 3 change, 4 destroy, 5 postpone) and whether it is the last packet.
        /// A query that finds no certificate answers a null value.
        /// </summary>
        public event Action<RspGmCertQry, int, bool> RspGmCertQryNotify;

        public UserMgrBase CurUserMgrBase { get; } = new UserMgrBase();

        /// <summary>The first signed-in user.</summary>
        public UserBase CurUserBase
        {
            get { return GetAllUsers().FirstOrDefault(); }
        }

        public string CurOperatorNo
        {
            get { return CurUserBase?.OperatorNo; }
        }

        public List<UserBase> GetAllUsers()
        {
            lock (users)
            {
                // Returns a copy, so callers can enumerate it without holding the lock while other
                // threads sign in.
                return users.ToList();
            }
        }

        /// <summary>The first user of the business type; a non-empty account ID must match too.</summary>
        public UserBase GetUserBaseByBusiType(BusiType busiType, string accountId)
        {
            // A null or empty accountId matches any account, so (type, "") gives the first user of
            // that type.
            return GetAllUsers().FirstOrDefault(x => x.BusiType == busiType && (string.IsNullOrEmpty(accountId) || x.AccountID == accountId));
        }

        /// <summary>
        /// Signs the account in on the trade server its ServerKey names. The user signed in, with
        /// the remark saved for it, joins the signed-in users; on a refusal nobody does and null
        /// is returned.
        /// </summary>
        public UserBase Login(CAccount account, string password)
        {
            // With no trade server of this key, null is returned before anything connects.
            ServerConfig server = ConfigManager.GetInstance().ServerXmlConfig.TradeServer.FirstOrDefault(x => x.ServerKey == account.ServerKey);
            if (server == null)
            {
                NLogger.LogSysError("登录失败：没有交易站点" + account.ServerKey, "Login");
                return null;
            }
            var user = new UserBase { AccountID = account.Account, ServerKey = account.ServerKey, SessionID = account.SessionID };
            var session = Connect(user);
            // These defaults send a failed connection (a null session) into the failure branch
            // below with errorNo -1.
            int errorNo = -1;
            string errorInfo = "连接失败";
            if (session != null)
            {
                // The answer arrives in Session.OnRspUserLogin, which stores Account and then
                // wakes this Wait.
                session.Api.ReqUserLogin(account.Account, password, server.BrokerID);
                session.Wait(out errorNo, out errorInfo);
            }
            // A refusal and a timeout both end here, because Wait gives -1 when no answer comes in
            // time; the connection is then released.
            if (errorNo != 0)
            {
                NLogger.LogSysError("登录失败：" + account.Account + " " + errorInfo, "Login");
                session?.Api.Release();
                return null;
            }
            CounterAccount answer = session.Account;
            user.AccountName = answer.Name;
            user.OperatorNo = answer.OperatorNo;
            // Enum.Parse throws ArgumentException if the counter's text names no BusiType member,
            // and the user is then not recorded.
            user.BusiType = (BusiType)Enum.Parse(typeof(BusiType), answer.BusiType);
            user.IsWeakPassword = answer.WeakPassword;
            // Looks the remark up by the pair of operator number and fund account, the same pair
            // SaveAccountRemarkInfo replaces by.
            user.Remark = ConfigManager.GetInstance().AccountConfig.AccountRemarkInfos
                .FirstOrDefault(x => x.Account == user.OperatorNo && x.FundAccount == user.AccountID)?.Remark;
            lock (users)
            {
                // A second sign-in of the same AccountID takes the old user's place in the list
                // and releases its session. ReleaseApi takes the users lock again, which is
                // allowed because Monitor locks are reentrant.
                UserBase old = users.FirstOrDefault(x => x.AccountID == user.AccountID);
                if (old != null)
                {
                    users[users.IndexOf(old)] = user;
                    ReleaseApi(old);
                }
                else
                {
                    users.Add(user);
                }
                // The new session is stored only after the old one has been released and removed.
                sessions[user] = session;
                // Say A and then B sign in, so A is the main account. If A signs in again, the new
                // A replaces index 0 and stays main. If B signs in again, the main account does
                // not change.
                if (users[0] == user)
                {
                    CurUserMgrBase.MainAccountID = user.AccountID;
                    NLogger.AccountID = user.AccountID;
                }
            }
            NLogger.LogSysInfo("登录成功：" + user.AccountID, "Login");
            // This is sent after the user is recorded; the counter answers one instrument per
            // callback in OnRspQrySnapshot.
            session.Api.ReqQrySnapshot();
            return user;
        }

        /// <summary>
        /// Changes the password of the signed-in session of the account; false, with the
        /// counter's text, when the counter refuses.
        /// </summary>
        public bool ReqUserPasswordUpdate(string fundAccount, int sessionId, string oldPassword, string newPassword, out string errorInfo)
        {
            // Both the account and the session ID must match. After a re-login with a different
            // SessionID, the old ID finds no user.
            UserBase user = GetAllUsers().FirstOrDefault(x => x.AccountID == fundAccount && x.SessionID == sessionId);
            Session session = user == null ? null : SessionOf(user);
            if (session == null)
            {
                errorInfo = "账户未登录";
                return false;
            }
            int errorNo;
            session.Api.ReqUserPasswordUpdate(fundAccount, oldPassword, newPassword);
            // Session.OnRspUserPasswordUpdate wakes this Wait; with no answer within 5000 ms,
            // errorNo is -1.
            session.Wait(out errorNo, out errorInfo);
            if (errorNo == 0)
            {
                user.IsWeakPassword = false;
            }
            return errorNo == 0;
        }

        /// <summary>
        /// Opens a connection of its own to the counter for the request's fund account, which
        /// the certificate requests then use; null without a fund account.
        /// </summary>
        public UserBase InitGm(ReqGmCertQry request, ServerConfig server)
        {
            if (string.IsNullOrEmpty(request.FundAccount))
            {
                return null;
            }
            var user = new UserBase { AccountID = request.FundAccount, ServerKey = server?.ServerKey };
            // The method does not wait for the connection; GetApiConnectStatus reports it once the
            // counter calls OnFrontConnected. The user is not added to the users list, so
            // GetAllUsers and CurUserBase never return it, but ReleaseApi can still end it.
            var session = new Session(user, this) { GmRequest = request };
            lock (users)
            {
                sessions[user] = session;
            }
            session.Api.Connect();
            return user;
        }

        public ApiStatus GetApiConnectStatus(UserBase user)
        {
            Session session = SessionOf(user);
            // IsConnected becomes true only in OnFrontConnected, so a session whose connection has
            // not come up reports DisConnected.
            return session != null && session.IsConnected ? ApiStatus.Connected : ApiStatus.DisConnected;
        }

        public void ReqGmCertEnroll(UserBase user)
        {
            ReqGmCert(user, GmCertOperation.Enroll, null, null);
        }

        /// <summary>The certificates answered are also added to the list.</summary>
        public void ReqGmCertQuery(List<RspGmCertQry> answers, UserBase user)
        {
            ReqGmCert(user, GmCertOperation.Query, null, answers);
        }

        public void ReqGmCertReset(string pinCode, UserBase user)
        {
            ReqGmCert(user, GmCertOperation.Reset, null, null, pinCode);
        }

        public void ReqGmCertRevoke(string certId, UserBase user)
        {
            ReqGmCert(user, GmCertOperation.Revoke, certId, null);
        }

        public void ReqGmCertDelay(UserBase user)
        {
            ReqGmCert(user, GmCertOperation.Delay, null, null);
        }

        private void ReqGmCert(UserBase user, GmCertOperation operation, string certId, List<RspGmCertQry> answers, string pinCode = null)
        {
            Session session = SessionOf(user);
            // Unknown users and sessions opened by Login, which have no GmRequest, are skipped
            // with no request and no event.
            if (session?.GmRequest == null)
            {
                return;
            }
            // Every certificate request replaces the target list, and only a query passes one in.
            // The list therefore collects only until the next certificate request on this session.
            session.QueryAnswers = answers;
            ReqGmCertQry request = session.GmRequest;
            // A PIN given to the call, as for a reset, is used instead of the one saved with the
            // request.
            session.Api.ReqGmCert(operation, request.FundAccount, request.Password, pinCode ?? request.PinCode, certId);
        }

        private void OnRspGmCert(Session session, GmCertOperation operation, CounterCert cert, int errorNo, string errorInfo, bool isLast)
        {
            RspGmCertQry value = null;
            // For a query with no certificate and errorNo 0, value stays null, which marks "none
            // found". Any error, or any other operation, yields a value even when cert is null,
            // and its certificate fields are then null.
            if (cert != null || errorNo != 0 || operation != GmCertOperation.Query)
            {
                value = new RspGmCertQry { CertID = cert?.CertID, OperatorID = cert?.OperatorID, DeviceID = cert?.DeviceID, CertInfo = cert?.CertInfo, ErrorNo = errorNo, ErrorInfo = errorInfo };
            }
            if (value != null && errorNo == 0 && operation == GmCertOperation.Query)
            {
                // Only successful query packets are collected. The null check covers a query sent
                // without a list.
                session.QueryAnswers?.Add(value);
            }
            // Raised for every packet, including one whose value is null.
            RspGmCertQryNotify?.Invoke(value, (int)operation, isLast);
        }

        /// <summary>Ends the user's connection to the counter.</summary>
        public void ReleaseApi(UserBase user)
        {
            // The session is looked up before its entry is removed, and it is released outside the
            // lock. An unknown user changes nothing.
            Session session = SessionOf(user);
            lock (users)
            {
                sessions.Remove(user);
            }
            session?.Api.Release();
        }

        private Session SessionOf(UserBase user)
        {
            Session session;
            lock (users)
            {
                // TryGetValue leaves session null when the user has none.
                sessions.TryGetValue(user, out session);
            }
            return session;
        }

        /// <summary>Opens a connection of the user's own; null when it is not up in time.</summary>
        private Session Connect(UserBase user)
        {
            // Session.OnFrontConnected signals the user through SetEvent, and WaitEvent waits for
            // that signal for up to 5000 ms.
            var session = new Session(user, this);
            session.Api.Connect();
            if (!user.WaitEvent(AnswerTimeoutMs))
            {
                session.Api.Release();
                return null;
            }
            return session;
        }

        /// <summary>One connection to the counter; it takes the counter's answers.</summary>
        private class Session : ICounterSpi
        {
            /// <summary>
            /// An AutoResetEvent lets one Set release one Wait and then resets, so each answer
            /// completes one waiting request.
            /// </summary>
            private readonly AutoResetEvent answered = new AutoResetEvent(false);
            private readonly ClientService owner;
            private int errorNo;
            private string errorInfo;

            public Session(UserBase user, ClientService owner)
            {
                User = user;
                this.owner = owner;
                // The API is created with this session as its callback target, so the counter's
                // answers arrive in the methods below.
                Api = new CounterApi(this);
            }

            public bool IsConnected { get; private set; }

            /// <summary>The request a certificate connection was opened with.</summary>
            public ReqGmCertQry GmRequest { get; set; }

            public List<RspGmCertQry> QueryAnswers { get; set; }

            public UserBase User { get; }

            public CounterApi Api { get; }

            public CounterAccount Account { get; private set; }

            /// <summary>Waits for the answer to the request just sent.</summary>
            public void Wait(out int errorNo, out string errorInfo)
            {
                if (answered.WaitOne(AnswerTimeoutMs))
                {
                    errorNo = this.errorNo;
                    errorInfo = this.errorInfo;
                }
                else
                {
                    errorNo = -1;
                    errorInfo = "柜台应答超时";
                }
            }

            public void OnFrontConnected()
            {
                IsConnected = true;
                User.SetEvent();
            }

            public void OnRspUserLogin(CounterAccount account, int errorNo, string errorInfo)
            {
                // Account is set before Answer wakes the waiting thread, so Login can read it as
                // soon as Wait returns.
                Account = account;
                Answer(errorNo, errorInfo);
            }

            public void OnRspUserPasswordUpdate(int errorNo, string errorInfo)
            {
                Answer(errorNo, errorInfo);
            }

            public void OnRspGmCert(GmCertOperation operation, CounterCert cert, int errorNo, string errorInfo, bool isLast)
            {
                owner.OnRspGmCert(this, operation, cert, errorNo, errorInfo, isLast);
            }

            public void OnRspQrySnapshot(CounterInstrument instrument, bool isLast)
            {
                // Keyed by the instrument's exchange. Only the product, as HqTypeCode, and the
                // code are filled in.
                PublicDataService.GetInstance().AddSnapshot(instrument.Exchange, new RspQryHQSnapshot { HqTypeCode = instrument.Product, Code = instrument.Code });
            }

            private void Answer(int errorNo, string errorInfo)
            {
                // The results are written before Set, so the thread woken in Wait reads this
                // answer's values.
                this.errorNo = errorNo;
                this.errorInfo = errorInfo;
                answered.Set();
            }
        }
    }
}
