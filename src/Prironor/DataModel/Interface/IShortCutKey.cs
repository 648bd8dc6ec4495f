using System;
using System.Windows.Input;

namespace Prironor.DataModel.Interface
{
    /// <summary>Where shortcut keys are registered.</summary>
    public interface IShortCutKeyApi
    {
        int RegistHotKey(IShortCutKeySpi register, ModifierKeys modifier, Key key, Object param);

        int UnRegistHotKey(IShortCutKeySpi register, ModifierKeys modifier, Key key);
    }

    /// <summary>Who handles a registered shortcut key.</summary>
    public interface IShortCutKeySpi
    {
        /// <summary>Returns true when the key was handled.</summary>
        bool OnShortCutKey(ModifierKeys modifier, Key key, Object param);
    }
}
