/*
 * StartUpHelper.InitStartUp turns command-line arguments into start-up state. Quick-start XML sets
 * the account, server key, session and password and turns on IsStartUpModeInvokered. The
 * IsRunByStartApp marker sets only its own flag, and XML without a SessionID element leaves quick
 * start off.
 */
using Prironor.Main.StartUp;
using Xunit;

namespace Prironor.Main.Tests
{
    public class StartUpTests
    {
        private const string QuickStart = "<Start><IsCheck>true</IsCheck><Account>80001001</Account><AccountName>期货一号</AccountName>" +
            "<ServerKey>trade1</ServerKey><SessionID>7</SessionID><Psd>123456</Psd></Start>";

        [Fact]
        public void QuickStartXmlBecomesTheAccountAndPassword()
        {
            var helper = new StartUpHelper();
            // A payload split across arguments is joined again.
            helper.InitStartUp(new[] { QuickStart.Substring(0, 40), QuickStart.Substring(40) });

            Assert.True(helper.IsStartUpModeInvokered);
            Assert.Equal("80001001", helper.cAccount.Account);
            Assert.Equal("trade1", helper.cAccount.ServerKey);
            Assert.Equal(7, helper.cAccount.SessionID);
            Assert.Equal("123456", helper.Psd);
        }

        [Fact]
        public void StartAppMarkerSetsItsFlagAndParsesNoLogin()
        {
            var helper = new StartUpHelper();
            helper.InitStartUp(new[] { "IsRunByStartApp" });

            Assert.True(helper.IsRunByStartApp);
            Assert.False(helper.IsStartUpModeInvokered);
        }

        [Fact]
        public void MissingElementLeavesQuickStartOff()
        {
            var helper = new StartUpHelper();
            helper.InitStartUp(new[] { QuickStart.Replace("<SessionID>7</SessionID>", "") });

            Assert.False(helper.IsStartUpModeInvokered);
        }
    }
}
