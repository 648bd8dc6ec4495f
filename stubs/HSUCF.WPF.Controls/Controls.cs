// Stand-in for the HSUCF control library (HSUCF.WPF.Controls): each control is the plain WPF control
// beneath it, with the few members the program calls.
using System;
using System.Windows;
using System.Windows.Controls;

namespace HSUCF.WPF.Controls
{
    public class HsWindow : Window
    {
    }

    public class HsButton : Button
    {
    }

    public class HsCheckBox : CheckBox
    {
    }

    public class HsComboBox : ComboBox
    {
        /// <summary>The text shown in the box.</summary>
        public string InnerText
        {
            get { return Text; }
        }
    }

    public class HsDataGrid : DataGrid
    {
        /// <summary>The scroll viewer of the grid's template.</summary>
        public ScrollViewer GetScrollViewer()
        {
            return Template?.FindName("DG_ScrollViewer", this) as ScrollViewer;
        }
    }

    /// <summary>A text box holding a decimal.</summary>
    public class HsNumericUpDown : TextBox
    {
        public decimal Value
        {
            get
            {
                decimal value;
                decimal.TryParse(Text, out value);
                return value;
            }
            set { Text = value.ToString(); }
        }
    }

    /// <summary>
    /// A password box. This stand-in keeps the entered text as it is in Value, so Decode has
    /// nothing to undo.
    /// </summary>
    public class HsSecureTextBox : ContentControl
    {
        private readonly PasswordBox box = new PasswordBox();

        public event EventHandler TextChanged;

        public HsSecureTextBox()
        {
            Content = box;
            box.PasswordChanged += (s, e) => TextChanged?.Invoke(this, EventArgs.Empty);
        }

        public string Value
        {
            get { return box.Password; }
        }

        public void Clear()
        {
            box.Clear();
        }

        public new bool Focus()
        {
            return box.Focus();
        }

        public static string Decode(string value)
        {
            return value;
        }
    }

    public static class HsMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(text, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button)
        {
            return owner == null ? MessageBox.Show(text, caption, button) : MessageBox.Show(owner, text, caption, button);
        }
    }
}
