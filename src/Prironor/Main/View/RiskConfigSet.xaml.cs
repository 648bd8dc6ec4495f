/*
 * Edits the option index settings in OptionIndexConfig: risk-free rate, dividend, float floor and
 * top, and the remaining-day model. Values are read into the controls when the window loads.
 * Clicking save writes them back, saves the config and closes the window.
 */
using System;
using HSUCF.WPF.Controls;
using Prironor.Common.Config;
using Prironor.Common.Utilities;
using System.Windows;

namespace Prironor.Main.View
{
    /// <summary>
    /// RiskConfigSet.xaml 的交互逻辑
    /// </summary>
    public partial class RiskConfigSet : HsWindow
    {
        public RiskConfigSet()
        {
            InitializeComponent();
            // The item order matters: the combo index is cast to and from RemainDayModel, so enum
            // value 0 is shown with the natural-day label and 1 with the trading-day label.
            tradeDaymodel.Items.Add(ResourceUtility.LoadString("strNaturalDay"));
            tradeDaymodel.Items.Add(ResourceUtility.LoadString("strTradingDay"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            riskFreeRate.Value = Convert.ToDecimal(ConfigManager.GetInstance().OptionIndexConfig.RiskFreeRate);
            dividend.Value = Convert.ToDecimal(ConfigManager.GetInstance().OptionIndexConfig.Dividend);
            floatFloor.Value = Convert.ToDecimal(ConfigManager.GetInstance().OptionIndexConfig.FloatFloor);
            floatTop.Value = Convert.ToDecimal(ConfigManager.GetInstance().OptionIndexConfig.FloatTop);
            tradeDaymodel.SelectedIndex = (int)ConfigManager.GetInstance().OptionIndexConfig.RemainDayModel;
        }

        private void saveConfig_Click(object sender, RoutedEventArgs e)
        {
            // Controls hold decimal values, which are converted back to double for the config;
            // Save then persists OptionIndexConfig.
            ConfigManager.GetInstance().OptionIndexConfig.RiskFreeRate = Convert.ToDouble(riskFreeRate.Value);
            ConfigManager.GetInstance().OptionIndexConfig.Dividend = Convert.ToDouble(dividend.Value);
            ConfigManager.GetInstance().OptionIndexConfig.FloatFloor = Convert.ToDouble(floatFloor.Value);
            ConfigManager.GetInstance().OptionIndexConfig.FloatTop = Convert.ToDouble(floatTop.Value);
            ConfigManager.GetInstance().OptionIndexConfig.RemainDayModel = (RemainDayModel)tradeDaymodel.SelectedIndex;
            ConfigManager.GetInstance().Save<OptionIndexConfig>();
            this.Close();
        }
    }
}
