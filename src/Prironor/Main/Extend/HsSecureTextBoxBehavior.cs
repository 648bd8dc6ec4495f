/*
 * Mirrors the text of an HsSecureTextBox into the Password attached property. Each TextChanged
 * event writes the box's current Value there, so the property follows what the user types.
 */
using HSUCF.WPF.Controls;
using System;
using System.Windows.Interactivity;

namespace Prironor.Main.Extend
{
    /// <summary>
    /// 密码口令框自定义绑定行为
    /// </summary>
    public class HsSecureTextBoxBehavior: Behavior<HsSecureTextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
        }

        private void AssociatedObject_TextChanged(object sender, EventArgs e)
        {
            var s = sender as HsSecureTextBox;
            if (s != null)
            {
                // Only a sender of type HsSecureTextBox is written, and its Value is stored on
                // that same box.
                HsSecureTextBoxHelper.SetPassword(s, s.Value);
            }
        }
    }
}
