/*
 * Exercises the GM certificate requests and the weak-password change against the trade2 server.
 * Request opens a separate GM connection and sends one request through it. It then collects each
 * notification that the test's handler pushes onto the answers queue, up to the packet flagged as
 * last, and releases the connection. The handler is attached before the first request and removed
 * in finally, so nothing further reaches this queue after the test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prironor.Business.Core.Services;
using Prironor.DataModel.Common;
using Prironor.DataModel.Request;
using Prironor.DataModel.Rsponse;
using Prironor.Main.Model;
using Prironor.Main.ViewModel;
using Xunit;

namespace Prironor.Main.Tests
{
    public class PasswordTests
    {
        private static readonly ServerConfig Server = new ServerConfig { ServerKey = "trade2", BrokerID = "6000" };

        /// <summary>
        /// Each entry holds the response, a type number and whether it is the last packet of its
        /// answer. Enrolments come back as type 1 and queries as type 2.
        /// </summary>
        private readonly BlockingCollection<Tuple<RspGmCertQry, int, bool>> answers = new BlockingCollection<Tuple<RspGmCertQry, int, bool>>();

        /// <summary>
        /// Makes a request as PinCodeChangeVM.GmReqCommand does (its task also names the message
        /// box, which Mono can't load) and returns the packets answered.
        /// </summary>
        private Tuple<RspGmCertQry, int, bool>[] Request(string password, Action<UserBase> send, string pin = "8888")
        {
            var request = new ReqGmCertQry { FundAccount = "70003001", Password = password, PinCode = pin, PasswordType = '2', BrokerID = "6000" };
            UserBase user = ClientService.GetInstance().InitGm(request, Server);
            Assert.True(user.WaitEvent(5000));
            Assert.Equal(ApiStatus.Connected, ClientService.GetInstance().GetApiConnectStatus(user));
            send(user);
            var packets = new List<Tuple<RspGmCertQry, int, bool>>();
            do
            {
                // Each Take waits at most 10 seconds. If no packet arrives, it throws
                // OperationCanceledException and the test fails.
                packets.Add(answers.Take(new CancellationTokenSource(10000).Token));
            }
            while (!packets.Last().Item3);
            ClientService.GetInstance().ReleaseApi(user);
            return packets.ToArray();
        }

        [Fact]
        public void CertificatesAreAppliedForQueriedAndDestroyed()
        {
            Action<RspGmCertQry, int, bool> handler = (value, type, last) => answers.Add(Tuple.Create(value, type, last));
            ClientService.GetInstance().RspGmCertQryNotify += handler;
            try
            {
                var applied = Request("654321", ClientService.GetInstance().ReqGmCertEnroll).Single();
                Assert.Equal(1, applied.Item2);
                Assert.Equal(0, applied.Item1.ErrorNo);
                // A second enrolment makes the query below find two certificates; its own result
                // is not checked.
                Request("654321", ClientService.GetInstance().ReqGmCertEnroll);

                var queried = Request("654321", user => ClientService.GetInstance().ReqGmCertQuery(new List<RspGmCertQry>(), user));
                Assert.Equal(2, queried.Length);
                Assert.All(queried, x => Assert.Equal(2, x.Item2));
                Assert.Equal(new[] { false, true }, queried.Select(x => x.Item3));
                Assert.Contains(queried, x => x.Item1.CertID == applied.Item1.CertID && x.Item1.OperatorID == "3001");

                // A revoke with the wrong PIN is refused with the PIN error text, and both
                // certificates stay in place, as the query after it shows.
                RspGmCertQry wrongPin = Request("654321", user => ClientService.GetInstance().ReqGmCertRevoke(applied.Item1.CertID, user), "1111").Single().Item1;
                Assert.Equal("PIN码错误", wrongPin.ErrorInfo);
                Assert.Equal(2, Request("654321", user => ClientService.GetInstance().ReqGmCertQuery(new List<RspGmCertQry>(), user)).Length);

                foreach (var cert in queried)
                {
                    Assert.Equal(0, Request("654321", user => ClientService.GetInstance().ReqGmCertRevoke(cert.Item1.CertID, user)).Single().Item1.ErrorNo);
                }
                // Once every certificate is revoked, a query answers with a single last packet
                // that carries no response.
                Assert.Null(Request("654321", user => ClientService.GetInstance().ReqGmCertQuery(new List<RspGmCertQry>(), user)).Single().Item1);

                RspGmCertQry refused = Request("000000", ClientService.GetInstance().ReqGmCertEnroll).Single().Item1;
                Assert.NotEqual(0, refused.ErrorNo);
                Assert.False(string.IsNullOrEmpty(refused.ErrorInfo));
            }
            finally
            {
                ClientService.GetInstance().RspGmCertQryNotify -= handler;
            }
        }

        [Fact]
        public void WeakPasswordIsChangedWithTheRightOldPasswordOnly()
        {
            UserBase user = SignInTests.SignIn("60002001", "111111", "trade2");
            Assert.True(user.IsWeakPassword);
            bool closed = false;
            var vm = new WeakPassWordChange(() => closed = true);
            vm.SetAccountInfo(new ObservableCollection<AccountInfo>(), null, Server, "60002001", user.SessionID);
            try
            {
                // The wrong old password keeps the dialog open and shows the password error text.
                vm.ModPwdCommand.Execute(new[] { "999999", "222222" });
                Assert.False(closed);
                Assert.Equal("密码错误", vm.MsgContent);

                vm.ModPwdCommand.Execute(new[] { "111111", "222222" });
                Assert.True(closed);
                // After the change, the old password no longer signs in and the new one is no
                // longer flagged as weak.
                Assert.Null(SignInTests.SignIn("60002001", "111111", "trade2"));
                Assert.False(SignInTests.SignIn("60002001", "222222", "trade2").IsWeakPassword);
            }
            finally
            {
                string errorInfo;
                // Puts 111111 back so the account starts weak on later runs; the returned error
                // text is not checked.
                ClientService.GetInstance().ReqUserPasswordUpdate("60002001", user.SessionID, "222222", "111111", out errorInfo);
            }
        }
    }
}
