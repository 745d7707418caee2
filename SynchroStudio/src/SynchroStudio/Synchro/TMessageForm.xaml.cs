/*
 * A dialog window that sizes itself to its content, closes from any button wired to
 * DialogButtonClick while recording that button's result, and opens the user guide from a help
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Synchro
{
    public class TMessageForm : Window
    {
        private Panel m_MainPanel;

        public Panel MainPanel
        {
            get => m_MainPanel;
            set => m_MainPanel = value;
        }

        private MessageBoxResult m_DialogResult;

        /// <summary>
        /// Hides Window.DialogResult; callers read this MessageBoxResult after the window closes,
        /// and it stays at its default until a dialog button sets it.
        /// </summary>
        public MessageBoxResult DialogResult
        {
            get => m_DialogResult;
            set => m_DialogResult = value;
        }

        public TMessageForm()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void DialogButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a boxed MessageBoxResult, or this cast throws.
            DialogResult = (MessageBoxResult)((Control)sender).Tag;
            Close();
        }

        public void HelpButtonClick(object Sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(CommonConstants.USER_GUIDE_URL);
        }

        public static TMessageForm CreateNew(Control AOwner)
        {
            return new TMessageForm(AOwner);
        }

        #region "SUPPORT"
        public TMessageForm(Control AOwner) : this()
        {
            if (AOwner != null)
                Owner = Window.GetWindow(AOwner);
        }
        #endregion
    }
}
