/*
 * Checks that settings saved through one config manager are read back by a new FreshConfigManager,
 * which loads what the files in the temporary working directory hold. It also checks that
 * resetting a section restores its defaults. The last test signs in, waits for market data and
 * checks that each exchange type converts to a name and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prironor.Business.Core.Services;
using Prironor.Common.Config;
using Prironor.Common.Extend;
using Prironor.DataModel.Common;
using Xunit;

namespace Prironor.Main.Tests
{
    [Collection("WorkingDirectory")]
    public class SettingsTests
    {
        [Fact]
        public void OrderWarningRulesSavedAreLoadedAndResetGivesTheDefaults()
        {
            using (new TempWorkingDirectory())
            {
                var config = new FreshConfigManager();
                // The directory starts empty, so with no saved file the rules loaded are the
                // defaults, compared by instrument.
                Assert.Equal(config.ActionOrderWarningConfig.GetDefaultActionOrderWarningConfig().Select(x => x.InstrumentID),
                    config.ActionOrderWarningConfig.ActionOrderWarningConfigInfos.Select(x => x.InstrumentID));

                config.ActionOrderWarningConfig.ActionOrderWarningConfigInfos = new List<ActionOrderWarningInfo>
                {
                    new ActionOrderWarningInfo { ExchangeID = "F3", ExchangeName = "上期所", ProductID = "cu", InstrumentID = "cu2702" }
                };
                config.Save<ActionOrderWarningConfig>();
                // Reading through a new manager shows the rule reached the file and did not only
                // stay in the first manager's memory.
                ActionOrderWarningInfo loaded = new FreshConfigManager().ActionOrderWarningConfig.ActionOrderWarningConfigInfos.Single();
                Assert.Equal(new[] { "F3", "上期所", "cu", "cu2702" }, new[] { loaded.ExchangeID, loaded.ExchangeName, loaded.ProductID, loaded.InstrumentID });

                config.ResetDefault<ActionOrderWarningConfig>();
                ActionOrderWarningInfo reset = new FreshConfigManager().ActionOrderWarningConfig.ActionOrderWarningConfigInfos.Single();
                // After a reset, the single saved rule's instrument is the all value.
                Assert.Equal(config.GetCurrentAllField(), reset.InstrumentID);
            }
        }

        [Fact]
        public void HoldShortcutsSavedAreLoadedAndResetGivesTheDefaults()
        {
            using (new TempWorkingDirectory())
            {
                var config = new FreshConfigManager();
                config.HoldShortcutsConfig.HoldOperations = new List<HoldOperation>
                {
                    new HoldOperation { Key = "F9", Offset = 0, Mode = HoldOperationMode.Volume, Value = 3, IsChecked = true }
                };
                config.Save<HoldShortcutsConfig>();
                HoldOperation loaded = new FreshConfigManager().HoldShortcutsConfig.HoldOperations.Single();
                Assert.Equal("F9", loaded.Key);
                Assert.Equal(HoldOperationMode.Volume, loaded.Mode);
                Assert.Equal(3, loaded.Value);
                Assert.True(loaded.IsChecked);

                config.ResetDefault<HoldShortcutsConfig>();
                // Defaults are compared by key and value joined together; for example, key F9 with
                // value 3 gives "F93".
                Assert.Equal(config.HoldShortcutsConfig.GetDefault().Select(x => x.Key + x.Value),
                    new FreshConfigManager().HoldShortcutsConfig.HoldOperations.Select(x => x.Key + x.Value));
            }
        }

        [Fact]
        public void SignInFillsTheMarketUnderExchangeTypesThatConvertToNamesAndBack()
        {
            SignInTests.SignIn("80001001", "123456", "trade1");
            var market = PublicDataService.GetInstance().Market;
            // The market fills after sign-in, so this polls for up to 100 × 50 ms = 5 seconds
            // until exchange type 1 appears.
            for (int i = 0; i < 100 && !market.ContainsKey("1"); i++)
            {
                Thread.Sleep(50);
            }

            Assert.Equal(new[] { "SR701", "SR705" }, market["F1"].Where(x => x.HqTypeCode == "SR").Select(x => x.Code));
            Assert.Equal("600000", market["1"].Single().Code);
            // Every exchange type present must map to a different name that converts back to the
            // same type.
            foreach (string exchangeType in market.Keys)
            {
                string name = ExchangeConvert.GetExchangeTypeAbbrName(exchangeType);
                Assert.NotEqual(exchangeType, name);
                Assert.Equal(exchangeType, ExchangeConvert.GetExchangeTypeByExchangeName(name));
            }
            string all = ConfigManager.GetInstance().GetCurrentAllField();
            // The all value converts back to itself.
            Assert.Equal(all, ExchangeConvert.GetExchangeTypeByExchangeName(all));
        }
    }
}
