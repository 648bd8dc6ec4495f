/*
 * Checks that configuration written through one config manager is what a newly created manager
 * reads. It covers the program list, including its reset to defaults, and the option risk
 * settings. Each test runs inside a TempWorkingDirectory. Classes in the WorkingDirectory xUnit
 * collection run one at a time rather than in parallel.
 */
using System;
using System.IO;
using Prironor.Common.Config;
using Xunit;

namespace Prironor.Main.Tests
{
    [Collection("WorkingDirectory")]
    public class ConfigTests
    {
        [Fact]
        public void ChosenProgramIsSavedAndReadBackAndResetBringsBackTheDefaults()
        {
            using (new TempWorkingDirectory())
            {
                Directory.CreateDirectory("Config");
                // The program list is copied from the Config folder beside the test binaries into
                // a Config folder under the current directory before the manager is built; the
                // next assertion expects its option trade layout.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "ProgramConfig.xml"), Path.Combine("Config", "ProgramConfig.xml"));
                var config = new FreshConfigManager();
                Assert.Equal("DefaultOptionTrade", config.ProgramConfig.GetProgram("交易").GetLayout("期权交易").FilePath);

                config.ProgramConfig.SetCurrentUseProgram("监控", "默认监控");
                config.Save<ProgramConfig>();
                // Read back through a new manager, so the check does not rely on the instance that
                // did the saving.
                ProgramInfo current = new FreshConfigManager().ProgramConfig.GetCurrProgram();
                Assert.Equal("监控", current.Name);
                Assert.Equal("默认监控", current.GetLayout().Name);

                // After the reset a new manager sees 交易 with 标准交易 as current again, not the 监控
                // choice saved above.
                config.ResetDefault<ProgramConfig>();
                current = new FreshConfigManager().ProgramConfig.GetCurrProgram();
                Assert.Equal("交易", current.Name);
                Assert.Equal("标准交易", current.GetLayout().Name);
            }
        }

        [Fact]
        public void OptionRiskSettingsSavedAreTheSettingsLoaded()
        {
            using (new TempWorkingDirectory())
            {
                var config = new FreshConfigManager();
                config.OptionIndexConfig.RiskFreeRate = 0.025;
                config.OptionIndexConfig.Dividend = 0.01;
                config.OptionIndexConfig.FloatTop = 1.5;
                config.OptionIndexConfig.FloatFloor = 0.05;
                config.OptionIndexConfig.RemainDayModel = RemainDayModel.TradingDay;
                config.Save<OptionIndexConfig>();

                // No ProgramConfig.xml is copied for this test. Assert.Equal on doubles compares
                // exactly, so each saved value must parse back to the very same number, e.g. 0.025
                // must come back as 0.025.
                OptionIndexConfig loaded = new FreshConfigManager().OptionIndexConfig;
                Assert.Equal(0.025, loaded.RiskFreeRate);
                Assert.Equal(0.01, loaded.Dividend);
                Assert.Equal(1.5, loaded.FloatTop);
                Assert.Equal(0.05, loaded.FloatFloor);
                Assert.Equal(RemainDayModel.TradingDay, loaded.RemainDayModel);
            }
        }
    }
}
