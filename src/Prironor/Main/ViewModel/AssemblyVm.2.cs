using HSUCF.WPF.Core;


namespace Prironor.Main.ViewModel
{
    /// <summary>
    /// Has no members of its own and only exposes the base view model.
    /// </summary>
    public class AssemblyVm : ViewModelBase
    {
    }
}
