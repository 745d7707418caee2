/*
 * Runs a two-step export form: the user picks a bucket for a node, then sees the export result.
 * The export and back labels move the shared view model between stepSelectBucket and stepExport,
 * and NotifyEvent reads the model's Step, NodeID, bucket list and validation rows to fill fields,
 * toggle the navigation controls and switch the page control. Edits to the notes and timing plan
 * ID go straight into the view model. SetViewModel replaces the model created with the form by the
 * one the caller supplies.
 */
namespace viewATMSExport
{
    using System;
    using System.Data;
    using System.Security.Cryptography;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Dialogs;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using viewBase;

    public partial class TviewATMSExportForm : TViewFormBase
    {
        /// <summary>
        /// Created with the form so that handlers have a model before SetViewModel runs;
        /// SetViewModel overwrites it.
        /// </summary>
        internal viewModelATMSExport.TviewModelATMSExport vm = new viewModelATMSExport.TviewModelATMSExport();

        // Constructor
        public TviewATMSExportForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs the UI callback before closing, so the host refreshes first.
        /// </summary>
        public void cxImage2Click(Object Sender, MouseButtonEventArgs e)
        {
            this.UpdateUICallback();
            this.Close();
        }

        public void lblExportClick(Object Sender, MouseButtonEventArgs e)
        {
            // A disabled label does nothing. NotifyEvent disables it when no node is chosen or the
            // node has no buckets.
            if(this.lblExport.IsEnabled) {
                switch(this.vm.Step) {
                    case viewModelATMSExport.eStep.stepSelectBucket:
                        this.vm.StepTo(viewModelATMSExport.eStep.stepExport);
                        break;
                    // From the complete page, the callback runs first and then the model returns
                    // to bucket selection.
                    case viewModelATMSExport.eStep.stepExport:
                        this.UpdateUICallback();
                        this.vm.StepTo(viewModelATMSExport.eStep.stepSelectBucket);
                        break;
                }
            }
        }

        public void Button1Click(Object Sender)
        {
            System.Windows.MessageBox.Show(this.vm.Notes);
        }

        public void memNotesPropertiesChange(Object Sender, TextChangedEventArgs e)
        {
            // Each edit copies the whole text, so Notes mirrors the memo after every change.
            this.vm.Notes = (Sender as TextBox).Text;
        }

        public void FormCreate(Object Sender, EventArgs e)
        {
            // The base one-argument overload runs first, then the form docks right. Clearing
            // fWidthInitialized makes the next IsControllingWidth call return false once.
            this.FormCreate(Sender);
            this.SetPosition(viewBase.eViewPosition.vpRight);
            this.frameDrawerPanel.AnimateFromLeft = false;
            this.fWidthInitialized = false;
        }

        public void lblBackClick(Object Sender, MouseButtonEventArgs e)
        {
            // Goes back to bucket selection whatever the current step is.
            this.vm.StepTo(viewModelATMSExport.eStep.stepSelectBucket);
        }

        public void edTimingPlanIDPropertiesChange(Object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            this.vm.PatternLabel = (Sender as DevExpress.Xpf.Editors.TextEdit).Text;
        }

        public override void NotifyEvent()
        {
            NotifyEvent_GetErrorCount dataSetCountErrors = null;

            // Counts validation rows whose Type reads as 0. For example, Type values 0, 1 and 0
            // give 2, so the status becomes "Validation failed".
            dataSetCountErrors = (DataView aDataSet) => {
                int ErrorCount = 0;

                ErrorCount = 0;
                foreach(DataRowView row in aDataSet) {
                    if(AdditionalClasses.SqlDbTypeHelper.ValueOrDefault<Int32>(row["Type"]) == 0)
                        ErrorCount++;
                }
                return ErrorCount;
            };

            switch(this.vm.Step) {
                case viewModelATMSExport.eStep.stepSelectBucket:
                    _ = this.vm.dsBuckets.Count;
                    this.edTimingPlanID.Text = this.vm.PatternLabel;
                    this.memNotes.Text = this.vm.Notes;
                    this.lblExport.Visibility = Visibility.Visible;
                    this.imgNext.Visibility = Visibility.Visible;
                    // With NodeID 0, export is disabled and the prompt is shown. imgNext.IsEnabled
                    // is not touched in this branch, so it keeps its previous value.
                    if(this.vm.NodeID == 0) {
                        this.lblExport.IsEnabled = false;
                        this.lblSelectIntersection.Visibility = Visibility.Visible;
                        this.lblNode.Content = string.Empty;
                    } else {
                        // A node with 3 buckets enables both the export label and the arrow. A
                        // node with none disables both.
                        this.lblExport.IsEnabled = this.vm.dsBuckets.Count > 0;
                        this.imgNext.IsEnabled = this.lblExport.IsEnabled;
                        this.lblSelectIntersection.Visibility = Visibility.Hidden;
                        this.lblNode.Content = this.vm.GetNodeIntersectionLabel();
                    }
                    this.lblBack.Visibility = Visibility.Hidden;
                    this.imgBack.Visibility = Visibility.Hidden;
                    this.pc.SelectedItem = this.tsSelectBucket;
                    break;
                default:
                    // Reuses the label last set on the bucket page, so it shows the node chosen
                    // there.
                    this.lblNodeIntersection.Content = this.lblNode.Content;
                    if(dataSetCountErrors(this.vm.dsValidate) == 0) {
                        this.lblStatus.Content = "Signal Timings Exported Successfully.";
                    } else {
                        this.lblStatus.Content = "Validation failed.";
                    }
                    this.lblExport.Visibility = Visibility.Hidden;
                    this.imgNext.Visibility = Visibility.Hidden;
                    this.lblSelectIntersection.Visibility = Visibility.Hidden;
                    this.lblBack.Visibility = Visibility.Visible;
                    this.imgBack.Visibility = Visibility.Visible;
                    this.pc.SelectedItem = this.tsComplete;
                    break;
            }
            // Both pages end here: the host callback runs, then the form is shown.
            this.UpdateUICallback();
            this.Show();
        }

        override public void SetViewModel(viewModelBase.IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            // The as cast stores null if the model is of another type.
            this.vm = aViewModel as viewModelATMSExport.TviewModelATMSExport;
        }

        override public bool IsControllingWidth()
        {
            Boolean lIsControlling = false;

            // The first call after FormCreate returns false and sets the flag. Every later call
            // returns true.
            if(this.fWidthInitialized) {
                lIsControlling = true;
            } else {
                lIsControlling = false;
                this.fWidthInitialized = true;
            }
            return lIsControlling;
        }

        private void cxgBucketsDBTableView1_ShowGridMenu(object sender, DevExpress.Xpf.Grid.GridMenuEventArgs e)
        {
            // Marking the event handled keeps the grid from showing its context menu.
            e.Handled = true;
        }

        private delegate int NotifyEvent_GetErrorCount(DataView aDataSet);

        internal bool fWidthInitialized;
    }
}
