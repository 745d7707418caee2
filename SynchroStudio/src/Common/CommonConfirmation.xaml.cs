/*
 * A modal confirmation dialog with one OK handler. ShowConfirmation builds a new
 * TfrmSynchroConfirmation, puts aMessage in lblMessage, sets aOwner as its owner, shows it and
 * returns its DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SynchroStudioCore.Common;
using DevExpress.Xpf.Dialogs;


namespace SynchroStudio.Common
{
    public partial class TfrmSynchroConfirmation : Window
    {
        public TfrmSynchroConfirmation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the only handler here that sets DialogResult, and it always sets it to true.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }


    public class CommonConfirmationUnit
    {
        public CommonConfirmationUnit()
        {
        }

        public static TfrmSynchroConfirmation frmSynchroConfirmation
        {
            get;
            set;
        } = new TfrmSynchroConfirmation();

        public static System.Boolean ShowConfirmation(System.Windows.Window aOwner, System.String aMessage)
        {
            System.Boolean result = false;
            frmSynchroConfirmation = new TfrmSynchroConfirmation();
            try
            {
                frmSynchroConfirmation.lblMessage.Text = aMessage;
                frmSynchroConfirmation.Owner = aOwner;
                frmSynchroConfirmation.ShowDialog();
                result = frmSynchroConfirmation.DialogResult.Value;
            }
            finally
            {
                // Runs even when setting up or showing the window throws, so the static
                // frmSynchroConfirmation is null again after every call.
                frmSynchroConfirmation = null;
            }
            return result;
        }
    }
}
