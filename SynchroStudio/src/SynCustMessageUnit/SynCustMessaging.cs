/*
 * A WPF window serving as a custom message dialog. Buttons wired to DialogButtonClick record their
 * Tag as a MessageBoxResult in DialogResult and close the window. The help button opens the
 * configured help file through ShellExecute, parented to this window's handle. Passing an owner
 * control attaches the dialog to that control's enclosing window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace SynCustMessageUnit
{
    public class TMessageForm : Window
    {
        public Panel MainPanel { get; set; }
        public MessageBoxResult DialogResult { get; set; }

        public TMessageForm()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void DialogButtonClick(object sender, RoutedEventArgs e)
        {
            // Every button using this handler must carry a MessageBoxResult in Tag, or the
            // unboxing cast throws.
            DialogResult = (MessageBoxResult)((System.Windows.Controls.Control)sender).Tag;
            Close();
        }

        public void HelpButtonClick(object Sender, RoutedEventArgs e)
        {
            AdditionalClasses.External.ShellExecute(new WindowInteropHelper(this).Handle, "open", AdditionalClasses.Help.File, string.Empty, string.Empty, AdditionalClasses.External.ShowCommands.SW_SHOW);
        }

        public static TMessageForm CreateNew(System.Windows.Controls.Control AOwner)
        {
            return new TMessageForm(AOwner);
        }

        public TMessageForm(System.Windows.Controls.Control AOwner) : this()
        {
            // A null owner leaves the dialog unowned rather than failing.
            if (AOwner != null)
                Owner = Window.GetWindow(AOwner);
        }
    }
}
