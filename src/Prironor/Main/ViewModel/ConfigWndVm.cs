using HSUCF.WPF.Core;

namespace Prironor.Main.ViewModel
{
    /// <summary>The data context of the settings window's pages.</summary>
    public class ConfigWndVm : ViewModelBase
    {
    }
}
