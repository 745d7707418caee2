/*
 * Provides a window that sizes itself to its content, closes with the result of the button clicked
 * and can open the help file; owned instances are created through CreateNew or the Control
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;


namespace SynchroStudioCore.SimTraffic
{
    public class TMessageForm : Window
    {
        public Panel MainPanel{ get; set; }
        /// <summary>
        /// Each dialog button must carry its MessageBoxResult in Tag; DialogButtonClick stores it
        /// here, in a property that hides Window.DialogResult, and closes the form.
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        public TMessageForm()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void DialogButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = (MessageBoxResult)(((Control)sender).Tag);
            Close();
        }

        public void HelpButtonClick(object Sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Help.File);
        }

        public static TMessageForm CreateNew(Control AOwner)
        {
            return new TMessageForm((Control)AOwner);
        }

        public TMessageForm(Control AOwner) : this()
        {
            // The owner is the window that contains AOwner; a null AOwner leaves the form without
            // an owner.
            if (AOwner != null)
                Owner = Window.GetWindow(AOwner);
        }
    }
}
