/*
 * Runs a right-docked, multi-page import wizard whose visible page follows the view model's Step.
 * Navigation clicks only ask the view model to move forward or back. NotifyEvent then reads Step,
 * captions and datasets back from it, selects the matching page in pc, and decides which arrows
 * show and are enabled. The date and time editors push values into the model only after
 * SetViewModel has stored it in vm. The timing grid's fourteen rows are addressed by fixed index,
 * and row 13 is shown only when some phase is a reference phase.
 */
using System;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Utils;
using SynchroStudio.Presentation;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SynchroStudio.Synchro.Views.ATMS
{
    public partial class SynATMSImportFrm : SynParentViewFormBase
    {
        /// <summary>
        /// Null until SetViewModel runs, or if the supplied model is not a TviewModelATMSImport;
        /// handlers that can fire before then check it first.
        /// </summary>
        internal TviewModelATMSImport vm;
        /// <summary>
        /// False until the first IsControllingWidth call, which sets it.
        /// </summary>
        internal bool fWidthInitialized;
        internal string aCurrentBucketGuid = string.Empty;

        public SynATMSImportFrm() : base()
        {
            InitializeComponent();
            fWidthInitialized = false;
            // Docks the form on the right, so the drawer slides in from the right rather than the
            // left.
            SetPosition(eViewPosition.vpRight);
            frameDrawerPanel.AnimateFromLeft = false;
            // Both date editors start on today; the scroll editor holds only the short date text
            // ("d"), so the time of day is dropped there.
            DatePicker.SelectedDate = DateTime.Now;
            // If this assignment raises the scroll change event, the text parses to midnight
            // today, which differs from DateTime.Now, so DatePicker is reset to midnight; vm is
            // still null, so the model is not touched.
            DatePickerScroll.EditValue = DatePicker.SelectedDate.Value.ToString("d");
            // FromFileTime(1) is one tick after the file-time origin, converted to local time, so
            // the starting time text depends on the machine's UTC offset.
            TimePicker.EditValue = DateTime.FromFileTime(1).ToString("T");
        }

        /// <summary>
        /// Closes without invoking UpdateUICallback, unlike cxImage2Click.
        /// </summary>
        public void cxImage1Click(object Sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The bucket, file and cxButton1 buttons share one path: the view model decides which step
        /// comes next.
        /// </summary>
        public void cxbSelectBucketNextClick(object Sender, RoutedEventArgs e)
        {
            ToNext();
        }

        public void cxbFileNextClick(object Sender, RoutedEventArgs e)
        {
            ToNext();
        }

        public void cxButton1Click(object Sender, RoutedEventArgs e)
        {
            ToNext();
        }

        /// <summary>
        /// Parses the editor text with Convert.ToDateTime and sets only the model's Time; the date
        /// editors are left as they are.
        /// </summary>
        public void TimePickerChange(object Sender, EditValueChangedEventArgs e)
        {
            if (vm != null)
            {
                vm.Time = Convert.ToDateTime(TimePicker.EditValue);
            }
        }

        /// <summary>
        /// The enabled check is needed because NotifyEvent disables the label rather than detaching
        /// this handler.
        /// </summary>
        public void lblNextClick(object Sender, MouseButtonEventArgs e)
        {
            if (lblNext.IsEnabled)
            {
                // On the date page, the calendar selection is pushed into the scroll text and
                // vm.Date before advancing, so the model gets the date even if no selection event
                // fired.
                if (pc.SelectedItem == tsSelectDate)
                {
                    DatePicker.Focus();
                    DatePickerClick(Sender, null);
                }

                ToNext();
            }
        }

        public void lblBackClick(object Sender, MouseButtonEventArgs e)
        {
            if (lblBack.IsEnabled)
            {
                ToBack();
            }
        }

        public void cxImage2Click(object Sender, MouseButtonEventArgs e)
        {
            UpdateUICallback.Invoke();
            Close();
        }

        public void DatePickerScrollChange(object Sender, EditValueChangedEventArgs e)
        {
            DateTime myScrollDate = Convert.ToDateTime(DatePickerScroll.EditValue);
            // The inequality check ends the round trip when the two pickers update each other:
            // DatePickerClick rewrites this text, and that text now parses to the same date.
            if (DatePicker.SelectedDate != myScrollDate)
            {
                DatePicker.SelectedDate = myScrollDate;
                // DisplayDate moves the visible month to the chosen date.
                DatePicker.DisplayDate = DatePicker.SelectedDate.Value;
                if (vm != null)
                {
                    vm.Date = DatePicker.SelectedDate.Value;
                }
            }
        }

        /// <summary>
        /// Mirrors the calendar choice into the scroll text and the model; lblNextClick calls it
        /// with null args, which are never read.
        /// </summary>
        public void DatePickerClick(object Sender, SelectionChangedEventArgs e)
        {
            DatePickerScroll.EditValue = DatePicker.SelectedDate.Value.ToString("d");
            if (vm != null)
            {
                vm.Date = DatePicker.SelectedDate.Value;
            }
        }

        public void FormKeyPress(object Sender, ref char Key)
        {
        }

        public void FormResize(object Sender, SizeChangedEventArgs e)
        {
            SetTimingGridSize();
        }

        /// <summary>
        /// Both navigation paths go through the view model; the page itself changes only when
        /// NotifyEvent runs.
        /// </summary>
        private void ToNext()
        {
            vm.RequestNextStep();
        }

        private void ToBack()
        {
            vm.RequestPriorStep();
        }

        /// <summary>
        /// Preselects the row whose FileGUID text equals fDefaultFileGuid; an empty guid leaves the
        /// selection alone, and First throws InvalidOperationException if no row matches.
        /// </summary>
        private void SetupFileGrid()
        {
            if (vm.fDefaultFileGuid != string.Empty)
            {
                cxgFiles.SelectedItem = vm.dsFiles.Cast<System.Data.DataRowView>().First(x => x["FileGUID"].ToString() == vm.fDefaultFileGuid);
            }
        }

        private void SetupTimingDataGrid()
        {
            // Styles are applied only while the grid has no rows, which is before the first
            // binding.
            if (cxvTiming.Rows.Count == 0)
            {
                TableView myView = (TableView)cxvTiming.View;
                myView.ShowHorizontalLines = false;
                myView.CellStyle = (Style)cxvTimingGridContainer.Resources["CellStyle"];
                myView.ColumnHeaderStyle = (Style)cxvTimingGridContainer.Resources["HeaderColumnStyle"];
                myView.IndicatorWidth = 120;
            }

            cxvTiming.ItemsSource = vm.dsPhase;

            var editCellTemplate = (DataTemplate)cxvTimingGridContainer.Resources["EditCellTemplate"];
            var checkCellTemplate = (DataTemplate)cxvTimingGridContainer.Resources["CheckCellTemplate"];

            // Define rows of timing data and properties
            cxvTiming.Rows[0].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Phase number" };
            cxvTiming.Rows[0].CellTemplate = editCellTemplate;
            cxvTiming.Rows[1].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Minimum Initial" };
            cxvTiming.Rows[1].CellTemplate = editCellTemplate;
            cxvTiming.Rows[2].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Max Split" };
            cxvTiming.Rows[2].CellTemplate = editCellTemplate;
            cxvTiming.Rows[3].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Yellow Time" };
            cxvTiming.Rows[3].CellTemplate = editCellTemplate;
            cxvTiming.Rows[4].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "All-Red Time" };
            cxvTiming.Rows[4].CellTemplate = editCellTemplate;
            cxvTiming.Rows[5].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Vehicle Extension" };
            cxvTiming.Rows[5].CellTemplate = editCellTemplate;
            cxvTiming.Rows[6].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Minimum Gap" };
            cxvTiming.Rows[6].CellTemplate = editCellTemplate;
            cxvTiming.Rows[7].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Time Before Reduce" };
            cxvTiming.Rows[7].CellTemplate = editCellTemplate;
            cxvTiming.Rows[8].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Time To Reduce" };
            cxvTiming.Rows[8].CellTemplate = editCellTemplate;
            cxvTiming.Rows[9].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Recall Mode" };
            cxvTiming.Rows[9].CellTemplate = editCellTemplate;
            cxvTiming.Rows[10].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Walk Time" };
            cxvTiming.Rows[10].CellTemplate = editCellTemplate;
            cxvTiming.Rows[11].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Flash Don't Walk" };
            cxvTiming.Rows[11].CellTemplate = editCellTemplate;
            // Dual entry and Reference Phase hold flags (ReferencePhase is read as bool in
            // NotifyEvent), so these two rows use the check template instead of the edit template.
            cxvTiming.Rows[12].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Dual entry" };
            cxvTiming.Rows[12].CellTemplate = checkCellTemplate;
            // NotifyEvent relies on index 13 being Reference Phase when it collapses the row.
            cxvTiming.Rows[13].RowSettings = new TGridColumn { fIsReadOnly = true, fLabel = "Reference Phase" };
            cxvTiming.Rows[13].CellTemplate = checkCellTemplate;
        }

        private void SetTimingGridSize()
        {
        }

        /// <summary>
        /// Arrow labels and icons show only when their caption is non-empty; Hidden keeps their
        /// layout space. Step then picks the page.
        /// </summary>
        public override void NotifyEvent()
        {
            bool myRefPhaseCheck = false;
            lblStep.Content = vm.StepLabel;
            lblNext.Visibility = (vm.NextLabel != string.Empty) ? Visibility.Visible : Visibility.Hidden;
            imgNext.Visibility = (vm.NextLabel != string.Empty) ? Visibility.Visible : Visibility.Hidden;
            lblNext.Content = vm.NextLabel;
            lblBack.Visibility = (vm.PreviousLabel != string.Empty) ? Visibility.Visible : Visibility.Hidden;
            imgBack.Visibility = (vm.PreviousLabel != string.Empty) ? Visibility.Visible : Visibility.Hidden;
            lblBack.Content = vm.PreviousLabel;

            switch (vm.Step)
            {
                case eStep.stepSelectBucket:
                    // Next is enabled only when at least one bucket exists, but the node check
                    // after the switch overrides this.
                    lblNext.IsEnabled = vm.dsBuckets.Count > 0;
                    imgNext.IsEnabled = lblNext.IsEnabled; 
                    pc.SelectedItem = tsSelectBucket;
                    break;
                case eStep.stepSelectFile:
                    // Adds the ATMS integration model to the controller's pending UI updates.
                    TMVVMController.GetInstance().AddToUpdateUIChanges(eModelID.mdlATMSIntegration);
                    // The default file row is selected only when the bucket grid shows no rows.
                    if (cxgBuckets.VisibleRowCount == 0)
                    {
                        SetupFileGrid();
                    }

                    pc.SelectedItem = tsSelectFile;
                    break;
                case eStep.stepSelectIntersection:
                    pc.SelectedItem = tsSelectIntersection;
                    break;
                case eStep.stepSelectDate:
                    pc.SelectedItem = tsSelectDate;
                    break;
                case eStep.stepValidate:
                    lblPreviewNodeLabel.Content = "Importing data for node " + vm.GetNodeLabelCaption();
                    lblValidateNodeLabel.Content = lblPreviewNodeLabel.Content;
                    // The main message shows only while the validation grid is empty.
                    lblMainMessage.Visibility = (cxgValidate.VisibleRowCount == 0 ? Visibility.Visible : Visibility.Hidden);
                    pc.SelectedItem = tsValidate;
                    break;
                case eStep.stepPreview:
                    // Cleared, then refilled with one NodeInfoBlock entry per line, joined by the
                    // platform newline.
                    memNodeBlock.Text = "";
                    memNodeBlock.Text += string.Join(System.Environment.NewLine, vm.NodeInfoBlock);
                    // Set up only while the grid has no visible rows, so later visits keep its
                    // templates.
                    if (cxvTiming.VisibleRowCount == 0)
                    {
                        SetupTimingDataGrid();
                    }
                    myRefPhaseCheck = false;
                    // Stops at the first phase flagged ReferencePhase. For example, flags false,
                    // true, false stop at the second and leave row 13 expanded; all false collapse
                    // it.
                    foreach (System.Data.DataRowView r in vm.dsPhase)
                    {

                        if (SqlDbTypeHelper.ValueOrDefault<bool>(r["ReferencePhase"]))
                        {
                            myRefPhaseCheck = true;
                            break;
                        }
                    }
                    cxvTiming.Rows[13].IsCollapsed = !myRefPhaseCheck;

                    SetTimingGridSize();
                    pc.SelectedItem = tsPreview;
                    break;
                case eStep.stepImport:
                    memFinal.Text = vm.ImportResult;
                    pc.SelectedItem = tsImport;
                    // The final page reuses the arrow labels: Next becomes Close with no arrow
                    // icon, and Back becomes Import Another.
                    lblNext.Visibility = Visibility.Visible;
                    imgNext.Visibility = Visibility.Hidden;
                    lblNext.Content = "Close";
                    lblBack.Visibility = Visibility.Visible;
                    imgBack.Visibility = Visibility.Visible;
                    lblBack.Content = "Import Another";
                    break;
                // Closes, but the code below still runs; only the final Show is skipped for this
                // step.
                case eStep.stepClose:
                    Close();
                    break;
            }
            // Copies the node currently selected in the main frame into the model on every
            // notification.
            vm.NodeID = SynMainFrmModel.frmSynchroMain.FFrameNodeId;

            // Overrides the enabling done inside the switch. The import step keeps Next on. Node 0
            // disables it and shows the select-intersection prompt. Any other node enables it only
            // when buckets exist, so node 0 on the date step disables Next even with buckets
            // loaded.
            if(vm.Step == eStep.stepImport)
            {
                lblNext.IsEnabled = true;
                imgNext.IsEnabled = true;
                lblSelectIntersection.Visibility = Visibility.Hidden;
            }
            else if (vm.NodeID == 0)
            {
                lblNext.IsEnabled = false;
                imgNext.IsEnabled = false;
                lblSelectIntersection.Visibility = Visibility.Visible;
            }
            else
            {
                lblNext.IsEnabled = vm.dsBuckets.Count > 0;
                imgNext.IsEnabled = lblNext.IsEnabled;
                lblSelectIntersection.Visibility = Visibility.Hidden;
            }
            UpdateUICallback.Invoke();
            if (vm.Step != eStep.stepClose) this.Show();
        }

        public override void SetViewModel(IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            vm = aViewModel as TviewModelATMSImport;
        }

        public void ExpandFormBy(int aWidth)
        {
        }

        /// <summary>
        /// Returns false on the first call and true on every later call, because the first call
        /// sets fWidthInitialized.
        /// </summary>
        public override bool IsControllingWidth()
        {
            bool returnIsControlling = false;
            if (fWidthInitialized )
            {
                returnIsControlling = true;
            }
            else
            {
                returnIsControlling = false;
                fWidthInitialized = true;
            }
            return returnIsControlling;
        }

        #region Private

        private void cxgBucketsDBTableView1_ShowGridMenu(object sender, GridMenuEventArgs e)
{
    // Marking the event handled suppresses the grid's context menu on the bucket view.
    e.Handled = true;
}

#endregion

    }
}
