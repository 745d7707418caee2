/*
 * Provides a WPF window that sizes itself to its content and reports which button closed it: each
 * dialog button carries a MessageBoxResult in its Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using AdditionalClasses;

namespace SimCustMessageUnit
{
    public class TMessageForm : Window
    {
        public Panel MainPanel { get; set; } = null;
        /// <summary>
        /// This hides Window.DialogResult, so the chosen button is read through a TMessageForm
        /// reference.
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        public void DialogButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a MessageBoxResult for this cast to succeed.
            DialogResult = (MessageBoxResult)(((Control)sender).Tag);
            Close();
        }

        public void HelpButtonClick(object Sender, RoutedEventArgs e)
        {
            External.ShellExecute(new WindowInteropHelper(this).Handle, "open", Help.File, string.Empty, string.Empty, External.ShowCommands.SW_SHOW);
        }

        public static TMessageForm CreateNew(Control AOwner)
        {
            return new TMessageForm(AOwner);
        }

        public TMessageForm() 
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }
        public TMessageForm(Control AOwner) : this()
        {
            if (AOwner != null)
                Owner = Window.GetWindow(AOwner);
        }
    }
}
