/*
 * Registers the Password attached string property, which defaults to null, and a setter that
 * stores it on an HsSecureTextBox; the behavior calls that setter on every text change.
 */
using HSUCF.WPF.Controls;
using System.Windows;

namespace Prironor.Main.Extend
{
    /// <summary>
    /// 密码递写口令框的辅助类
    /// </summary>
   public static class HsSecureTextBoxHelper
    {
        public static readonly DependencyProperty PasswordProperty =
           DependencyProperty.RegisterAttached("Password",
           typeof(string),
           typeof(HsSecureTextBoxHelper), new PropertyMetadata(null));

        public static void SetPassword(HsSecureTextBox obj, string value)
        {

            obj.SetValue(PasswordProperty, value);
        }
    }
}
