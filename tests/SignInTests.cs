/*
 * Signs accounts in through ClientService and checks the details the counter returns. It also
 * checks that a wrong password adds no user and is logged, that the remark dialog saves on confirm
 * and saves nothing on cancel, and how AccountInfo picks its display name. SignIn is shared with
 * the other test classes; the account name passed in is replaced by the one the counter holds.
 */
using System;
using System.Linq;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.DataModel.Combine;
using Prironor.DataModel.Common;
using Prironor.Log;
using Prironor.Main.Model;
using Prironor.Main.ViewModel;
using Xunit;

namespace Prironor.Main.Tests
{
    public class SignInTests
    {
        internal static UserBase SignIn(string account, string password, string serverKey)
        {
            return ClientService.GetInstance().Login(new CAccount { Account = account, AccountName = "name", ServerKey = serverKey, SessionID = 1 }, password);
        }

        [Fact]
        public void RightPasswordSignsTheAccountInWithItsCounterDetails()
        {
            UserBase user = SignIn("80001001", "123456", "trade1");

            Assert.Contains(user, ClientService.GetInstance().GetAllUsers());
            Assert.Equal("期货一号", user.AccountName);
            Assert.Equal("1001", user.OperatorNo);
            Assert.Equal(BusiType.Future, user.BusiType);
            Assert.Equal("trade1", user.ServerKey);
            // The signed-in account becomes the user manager's main account.
            Assert.Equal(ClientService.GetInstance().CurUserBase.AccountID, ClientService.GetInstance().CurUserMgrBase.MainAccountID);
        }

        [Fact]
        public void WrongPasswordSignsNobodyInAndIsLogged()
        {
            int before = ClientService.GetInstance().GetAllUsers().Count;

            Assert.Null(SignIn("60002001", "000000", "trade2"));

            // A failed sign-in leaves the user count unchanged and writes a log line with the
            // failure text and the account.
            Assert.Equal(before, ClientService.GetInstance().GetAllUsers().Count);
            Assert.Contains(NLogger.LogBuffer, line => line.Contains("登录失败") && line.Contains("60002001"));
        }

        [Fact]
        public void ConfirmSavesEveryRemarkKeepsOthersAndTheNextSignInGetsIt()
        {
            SignIn("80001001", "123456", "trade1");
            // A remark for an account that is not signed in is saved first, so confirming must
            // keep entries the dialog does not list.
            var other = new AccountRemarkInfo { Account = "9009", FundAccount = "90090001", Remark = "not signed in" };
            ConfigManager.GetInstance().AccountConfig.AccountRemarkInfos.Add(other);
            ConfigManager.GetInstance().Save<AccountConfig>();
            bool? closed = null;
            var vm = new AccountRemarkVM(result => closed = result);
            vm.LoadedCommand.Execute(null);
            // The dialog lists one row per signed-in user and does not list the extra saved
            // remark.
            Assert.Equal(ClientService.GetInstance().GetAllUsers().Count, vm.RemarkInfos.Count);

            // A random suffix keeps the remark different from any saved by an earlier run, so the
            // checks below can pass only through this save.
            string remark = "套保" + Guid.NewGuid().ToString("N").Substring(0, 6);
            vm.RemarkInfos.Single(x => x.FundAccount == "80001001").Remark = remark;
            vm.ConfirmCommand.Execute(null);

            Assert.True(closed);
            Assert.Equal(remark, ClientService.GetInstance().GetAllUsers().Single(x => x.AccountID == "80001001").Remark);
            var saved = new FreshConfigManager().AccountConfig.AccountRemarkInfos;
            Assert.Contains(saved, x => x.FundAccount == "80001001" && x.Remark == remark);
            // Confirming replaces the account's entry rather than adding a second one.
            Assert.Single(saved, x => x.FundAccount == "80001001");
            Assert.Contains(saved, x => x.FundAccount == other.FundAccount && x.Remark == other.Remark);
            Assert.Equal(remark, SignIn("80001001", "123456", "trade1").Remark);
        }

        [Fact]
        public void CancelSavesNothing()
        {
            UserBase user = SignIn("80001001", "123456", "trade1");
            bool? closed = null;
            var vm = new AccountRemarkVM(result => closed = result);
            vm.LoadedCommand.Execute(null);

            vm.RemarkInfos.Single(x => x.FundAccount == "80001001").Remark = "not saved";
            vm.CancelCommand.Execute(null);

            Assert.False(closed);
            // Cancel closes with false, and neither the user nor the saved config holds the edited
            // remark.
            Assert.NotEqual("not saved", user.Remark);
            Assert.DoesNotContain(ConfigManager.GetInstance().AccountConfig.AccountRemarkInfos, x => x.Remark == "not saved");
        }

        [Fact]
        public void DisplayNameIsTheRemarkOrTheAccountNameWhenTheRemarkIsBlank()
        {
            var info = new AccountInfo(new CAccount { AccountName = "期货一号" });
            Assert.Equal("期货一号", info.DisplayName);

            info.Remark = "套保户";
            Assert.Equal("套保户", info.DisplayName);

            // A remark made only of spaces counts as blank.
            info.Remark = "  ";
            Assert.Equal("期货一号", info.DisplayName);
        }
    }
}
