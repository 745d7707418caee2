/*
 * Shows a modal confirmation window with a caller-supplied message and owner, and reports whether
 * the user accepted it.
 */
using MainViewInterface;
using System.Windows;

namespace CommonConfirmation
{
    public class CommonConfirmationUnit
    {
        public static TfrmSynchroConfirmation frmSynchroConfirmation { get; set; } = new TfrmSynchroConfirmation();
        public static bool ShowConfirmation(Window aOwner, string aMessage)
        {
            bool result = false;
            // A new window is built on every call because a closed WPF window cannot be shown
            // again; the finally block clears the shared reference afterwards.
            frmSynchroConfirmation = new TfrmSynchroConfirmation();
            try
            {
                frmSynchroConfirmation.lblMessage.Text = aMessage;
                frmSynchroConfirmation.Owner = aOwner;
                frmSynchroConfirmation.ShowDialog();
                result = (bool)frmSynchroConfirmation.DialogResult;
            }
            finally
            {
                frmSynchroConfirmation = null;
            }
            return result;
        }
    }
}
