/*
 * Runs a two-step export panel driven by the view model's Step: bucket selection, then the export
 * result page. Click handlers move between steps through vm.StepTo, while NotifyEvent reads the
 * current step, sets which labels and images are visible, picks the page and shows the form. Edits
 * to the notes and timing plan boxes are copied straight into the view model. SetViewModel has to
 * run before any handler or NotifyEvent, since they all use vm without checking it.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.ATMS
{
    /// <summary>
    /// Interaction logic for SynATMSExportForm.xaml
    /// </summary>
    public partial class SynATMSExportFrm : SynParentViewFormBase
    {
        /// <summary>
        /// Assigned only in SetViewModel; it stays null if the model given there is not a
        /// TviewModelATMSExport.
        /// </summary>
        internal TviewModelATMSExport vm;
        /// <summary>
        /// Reset to false in FormCreate so that the next IsControllingWidth call starts over.
        /// </summary>
        internal bool fWidthInitialized;

        public SynATMSExportFrm()
        {
            InitializeComponent();
            SetPosition(eViewPosition.vpRight);
        }

        public void cxImage2Click(object Sender, MouseButtonEventArgs e)
        {
            UpdateUICallback();
            Close();
        }

        public void lblExportClick(object Sender, MouseButtonEventArgs e)
        {
            if (lblExport.IsEnabled == true)
            {
                // The same label works both ways: on the selection step it goes on to export, and
                // on the export step it refreshes the UI and goes back.
                if (vm.Step == eStep.stepSelectBucket)
                {
                    vm.StepTo(eStep.stepExport);
                }
                else if(vm.Step == eStep.stepExport)
                {
                    UpdateUICallback();
                    vm.StepTo(eStep.stepSelectBucket);
                }
            }
        }

        public void Button1Click(object Sender)
        {
            MessageBox.Show(vm.Notes);
        }

        public void memNotesPropertiesChange(object Sender, TextChangedEventArgs e)
        {
            vm.Notes = (Sender as TextBox).Text;
        }

        public void FormCreate(object Sender, EventArgs e)
        {
            FormCreate(Sender);
            SetPosition(eViewPosition.vpRight);
            frameDrawerPanel.AnimateFromLeft = false;
            fWidthInitialized = false;
        }

        public void lblBackClick(object Sender, MouseButtonEventArgs e)
        {
            vm.StepTo(eStep.stepSelectBucket);
        }

        public void edTimingPlanIDPropertiesChange(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            vm.PatternLabel = (Sender as DevExpress.Xpf.Editors.TextEdit).Text;
        }

        public override void NotifyEvent()
        {
            // Counts rows whose "Type" value, read through ValueOrDefault, equals 0. For example,
            // rows with types 0, 1 and 0 give 2.
            int GetErrorCount(DataView aDataSet)
            {
                var cnt = 0;
                cnt = 0;
                foreach (var item in aDataSet)
                {
                    if (SqlDbTypeHelper.ValueOrDefault<int>(((DataRowView)item)["Type"]) == 0)
                    {
                        cnt += 1;
                    }
                }
                return cnt;
            }

            if (vm.Step == eStep.stepSelectBucket)
            {
                var numBuckets = vm.dsBuckets.Count;
                edTimingPlanID.Text = vm.PatternLabel;
                memNotes.Text = vm.Notes;
                lblExport.Visibility = Visibility.Visible;
                imgNext.Visibility = Visibility.Visible;

                // Read from the main frame on each notification; a value of 0 means no
                // intersection is chosen, so export stays disabled and the prompt is shown.
                vm.NodeID = SynMainFrmModel.frmSynchroMain.FFrameNodeId;
                if (vm.NodeID == 0)
                {
                    lblExport.IsEnabled = false;
                    lblSelectIntersection.Visibility = Visibility.Visible;
                    lblNode.Content = string.Empty;
                }
                else
                {
                    // Export and the next arrow are enabled only when at least one bucket is
                    // listed.
                    lblExport.IsEnabled = (vm.dsBuckets.Count > 0);
                    this.imgNext.IsEnabled = this.lblExport.IsEnabled;
                    lblSelectIntersection.Visibility = Visibility.Hidden;
                    lblNode.Content = vm.GetNodeIntersectionLabel();
                }
                lblBack.Visibility = Visibility.Hidden;
                imgBack.Visibility = Visibility.Hidden;
                pc.SelectedItem = tsSelectBucket;
            }
            else
            {
                // Takes whatever the node label held from the most recent selection-step pass.
                lblNodeIntersection.Content = lblNode.Content;
                var cnt = GetErrorCount(vm.dsValidate);
                // Any row of type 0 in the validation data turns the result into a failure
                // message.
                if (cnt == 0)
                {
                    lblStatus.Content = "Signal Timings Exported Successfully.";
                }
                else
                {
                    lblStatus.Content = "Validation failed.";
                }
                lblExport.Visibility = Visibility.Hidden;
                imgNext.Visibility = Visibility.Hidden;
                lblSelectIntersection.Visibility = Visibility.Hidden;
                lblBack.Visibility = Visibility.Visible;
                imgBack.Visibility = Visibility.Visible;
                pc.SelectedItem = tsComplete;
            }
            UpdateUICallback();
            Show();
        }
                
        public override void SetViewModel(IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            vm = aViewModel as TviewModelATMSExport;
        }

        /// <summary>
        /// Returns false on the first call after FormCreate, then true on every later call until
        /// FormCreate runs again.
        /// </summary>
        public override bool IsControllingWidth()
        {
            var result = false;
            if (fWidthInitialized)
            {
                result = true;
            }
            else {
                result = false;
                fWidthInitialized = true;
            }
            return result;

        }

        private void cxgBucketsDBTableView1_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Marking the event handled stops the grid from showing its context menu.
            e.Handled = true;
        }
    }
}
