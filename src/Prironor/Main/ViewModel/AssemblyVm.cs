/*
 * Declares an empty view model that adds nothing to ViewModelBase.
 */
using HSUCF.WPF.Core;


namespace Prironor.Main.ViewModel
{
    public class AssemblyVm : ViewModelBase
    {

    }
}
