/*
 * Drives a multi-step ATMS import wizard that sits on the right of the main window. User actions
 * on the Next and Back labels, buttons and images only ask the view model to move a step. The view
 * model then calls NotifyEvent, which reads its step, its captions and its data sets, and shows
 * the matching page of the page control. Date and time editors push their values into the view
 * model as they change. The view model must be attached through SetViewModel before any step
 * request is made.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using viewModelATMSImport;
using viewModelBaseGrid;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using AdditionalClasses;
using System.Data;
using viewModelBase;
using VGrid;
using MVVMDefinitions;
using MVVMControllerUnit;

namespace viewATMSImport
{
    /// <summary>
    /// Interaction logic for viewATMSImport.xaml
    /// </summary>
    public partial class TviewATMSImportForm : viewBase.TViewFormBase, System.Windows.Markup.IComponentConnector
    {
        internal TviewModelATMSImport vm;

        internal bool fWidthInitialized;

        internal string aCurrentBucketGuid = string.Empty;

        public TviewATMSImportForm()
        {
            // The defaults below assign editor values before a view model exists, so their change
            // handlers must tolerate a null vm.
            InitializeComponent();
            fWidthInitialized = false;
            SetPosition(viewBase.eViewPosition.vpRight);
            frameDrawerPanel.AnimateFromLeft = false;
            DatePicker.SelectedDate = DateTime.Now;
            // The scroll editor holds the picker's date as a short date string, for example "d"
            // formatting of today, and is kept in step with the picker by the two date handlers.
            DatePickerScroll.EditValue = DatePicker.SelectedDate.Value.ToString("d");
            // Formats, as a long time string, the local time of the moment one file-time tick
            // after the file-time epoch.
            TimePicker.EditValue = DateTime.FromFileTime(1L).ToString("T");
        }

        public override void SetViewModel(viewModelBase.IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            // The as cast leaves vm null when a different view model type is passed, and the
            // guarded handlers then skip their updates.
            vm = (aViewModel as TviewModelATMSImport);
        }     
        #region Events

        public void ExpandFormBy(int aWidth)
        {
        }
        #endregion
        #region Form Sizing stuff
        /// <summary>
        /// Reports false on the first call and true on every later call, so the width is left alone
        /// only once, for example false, then true, true.
        /// </summary>
        public override bool IsControllingWidth()
        {
            bool retVal = false;
            if (fWidthInitialized)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
                fWidthInitialized = true;
            }
            return retVal;
        }
        #endregion

        public void cxImage1Click(object Sender, MouseButtonEventArgs e)
        {            
            Close();
        }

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

        public void TimePickerChange(object Sender, EditValueChangedEventArgs e)
        {
            // The constructor sets TimePicker.EditValue before SetViewModel runs, so this guard is
            // what keeps that first change from failing.
            if (vm != null)
                vm.Time = Convert.ToDateTime(TimePicker.EditValue);
        }           

        public void lblNextClick(object Sender, MouseButtonEventArgs e)
        {
            // Clicks are ignored while disabled, which is how an empty bucket list blocks
            // advancing from the first step.
            if (lblNext.IsEnabled)
            {
                // On the date page the picker's current selection is copied into the scroll editor
                // and the view model first, so the request for the next step sees the shown date.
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
            // Unlike the other close image, this one runs the UI update callback before closing.
            UpdateUICallback();
            Close();
        }

        public void DatePickerScrollChange(object Sender, EditValueChangedEventArgs e)
        {
            DateTime tValue = Convert.ToDateTime(DatePickerScroll.EditValue);
            // The comparison leaves the picker untouched when it already holds the parsed date, so
            // a scroll value that was itself copied from the picker is not written back again.
            if (DatePicker.SelectedDate != tValue)
            {
                DatePicker.SelectedDate = tValue;
                DatePicker.DisplayDate = DatePicker.SelectedDate.Value;
                if (vm != null)
                    vm.Date = DatePicker.SelectedDate.Value;
            }            
        }

        public void DatePickerClick(object Sender, SelectionChangedEventArgs e)
        {            
            // With no selected date there is nothing to copy, and both the scroll editor and the
            // view model keep their previous values.
            if (!DatePicker.SelectedDate.HasValue)
                return;
            DatePickerScroll.EditValue = DatePicker.SelectedDate.Value.ToString("d");
            if (vm != null)
                vm.Date = DatePicker.SelectedDate.Value;
        }

        public void FormKeyPress(object Sender, ref char Key)
        {
        }

        public void FormResize(object Sender, SizeChangedEventArgs e)
        {
            SetTimingGridSize();
        }
       
        /// <summary>
        /// Only requests the step change; the page switch happens later, when the view model calls
        /// NotifyEvent.
        /// </summary>
        private void ToNext()
        {
            vm.RequestNextStep();
        }

        private void ToBack()
        {
            vm.RequestPriorStep();
        }

        private void SetupFileGrid()
        {
            // An empty default GUID leaves the file selection unchanged; otherwise the first row
            // whose FileGUID text equals the default is selected.
            if (vm.fDefaultFileGuid != string.Empty)
            {
                cxgFiles.SelectedItem = vm.dsFiles.Cast<DataRowView>().First(x => x["FileGUID"].ToString() == vm.fDefaultFileGuid);
            }
        }

        private void SetupTimingDataGrid()
        {
            // Styles, header width and cell templates from the container resources are applied
            // only while the grid is still empty.
            if (cxvTiming.Rows.Count == 0)
            {
                var tableView = (TableView)cxvTiming.View;
                tableView.ShowHorizontalLines = false;
                tableView.CellStyle = (Style)cxvTimingGridContainer.Resources["CellStyle"];
                tableView.ColumnHeaderStyle = (Style)cxvTimingGridContainer.Resources["HeaderColumnStyle"];   
                tableView.IndicatorWidth = 120;
            }
            // Rows are then labelled by position, so the bound phase data must yield at least
            // fourteen rows, indexes 0 to 13.
            cxvTiming.ItemsSource = vm.dsPhase;
            DataTemplate editTemplate = (DataTemplate)cxvTimingGridContainer.Resources["EditCellTemplate"];
            DataTemplate checkTemplate = (DataTemplate)cxvTimingGridContainer.Resources["CheckCellTemplate"];
            cxvTiming.Rows[0].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Phase number" };
            cxvTiming.Rows[0].CellTemplate = editTemplate;            
            cxvTiming.Rows[1].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Minimum Initial" };            
            cxvTiming.Rows[1].CellTemplate = editTemplate;            
            cxvTiming.Rows[2].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Max Split" };            
            cxvTiming.Rows[2].CellTemplate = editTemplate;            
            cxvTiming.Rows[3].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Yellow Time" };            
            cxvTiming.Rows[3].CellTemplate = editTemplate;            
            cxvTiming.Rows[4].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "All-Red Time" };            
            cxvTiming.Rows[4].CellTemplate = editTemplate;            
            cxvTiming.Rows[5].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Vehicle Extension" };            
            cxvTiming.Rows[5].CellTemplate = editTemplate;            
            cxvTiming.Rows[6].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Minimum Gap" };            
            cxvTiming.Rows[6].CellTemplate = editTemplate;            
            cxvTiming.Rows[7].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Time Before Reduce" };
            cxvTiming.Rows[7].CellTemplate = editTemplate;            
            cxvTiming.Rows[8].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Time To Reduce" };            
            cxvTiming.Rows[8].CellTemplate = editTemplate;
            cxvTiming.Rows[9].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Recall Mode" };            
            cxvTiming.Rows[9].CellTemplate = editTemplate;            
            cxvTiming.Rows[10].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Walk Time" };            
            cxvTiming.Rows[10].CellTemplate = editTemplate;            
            cxvTiming.Rows[11].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Flash Don't Walk" };            
            cxvTiming.Rows[11].CellTemplate = editTemplate;            
            cxvTiming.Rows[12].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Dual entry" };            
            // The last two rows use the check box template instead of the edit template; row 13 is
            // also shown or collapsed in the preview step.
            cxvTiming.Rows[12].CellTemplate = checkTemplate;            
            cxvTiming.Rows[13].RowSettings = new TGridColumn() { fIsReadOnly = true, fLabel = "Reference Phase" };
            cxvTiming.Rows[13].CellTemplate = checkTemplate;   
        }

        private void SetTimingGridSize()
        {
        }
        #region viewModelBase
        public override void NotifyEvent()
        {
            bool hasReferencePhase = false;
            // The generic captions are applied first, and single steps may overwrite them below,
            // as the import step does.
            lblStep.Content = vm.StepLabel;
            // An empty caption hides both the label and its arrow image, for example an empty
            // PreviousLabel on the first step hides Back.
            lblNext.Visibility = vm.NextLabel != string.Empty ? Visibility.Visible : Visibility.Hidden;
            imgNext.Visibility = vm.NextLabel != string.Empty ? Visibility.Visible : Visibility.Hidden;
            lblNext.Content = vm.NextLabel;
            lblBack.Visibility = vm.PreviousLabel != string.Empty ? Visibility.Visible : Visibility.Hidden;
            imgBack.Visibility = vm.PreviousLabel != string.Empty ? Visibility.Visible : Visibility.Hidden;
            lblBack.Content = vm.PreviousLabel;
            switch (vm.Step)
            {
                case eStep.stepSelectBucket:
                    #region Select Bucket
                    // With zero buckets both the Next label and its arrow are disabled.
                    lblNext.IsEnabled = vm.dsBuckets.Count > 0;
                    imgNext.IsEnabled = lblNext.IsEnabled;
                    pc.SelectedItem = tsSelectBucket;
                    break;
                #endregion
                case eStep.stepSelectFile:
                    #region Select File
                    // Registers the ATMS integration model with the controller's UI update list
                    // each time this step is shown.
                    TMVVMController.GetInstance().AddToUpdateUIChanges(eModelID.mdlATMSIntegration);
                    if (cxgBuckets.VisibleRowCount == 0)
                    {
                        SetupFileGrid();
                    }                    
                    pc.SelectedItem = tsSelectFile;
                    break;
                #endregion
                case eStep.stepSelectIntersection:
                    #region Select Intersection
                    pc.SelectedItem = tsSelectIntersection;
                    break;
                #endregion
                case eStep.stepSelectDate:
                    #region Select Date
                    pc.SelectedItem = tsSelectDate;
                    break;
                #endregion
                case eStep.stepValidate:
                    #region Validate
                    lblPreviewNodeLabel.Content = "Importing data for node " + vm.GetNodeLabelCaption();
                    lblValidateNodeLabel.Content = lblPreviewNodeLabel.Content; 
                    // The main message appears only when the validation grid shows no rows.
                    lblMainMessage.Visibility = cxgValidate.VisibleRowCount == 0 ? Visibility.Visible : Visibility.Hidden;
                    pc.SelectedItem = tsValidate;
                    break;
                #endregion
                case eStep.stepPreview:
                    #region Preview
                    // Clearing first means the block holds only the current node info lines, one
                    // per line.
                    memNodeBlock.Text = "";
                    memNodeBlock.Text += string.Join(Environment.NewLine, vm.NodeInfoBlock);
                    if(cxvTiming.VisibleRowCount == 0)
                    {
                        SetupTimingDataGrid();
                    }
                    // Row 13 stays visible if any phase row has ReferencePhase set; for example
                    // three phases with one flagged keep it shown, and none flagged collapse it.
                    hasReferencePhase = false;
                    foreach(var x in vm.dsPhase)
                    {
                        if(SqlDbTypeHelper.ValueOrDefault<bool>(((DataRowView)x)["ReferencePhase"]))
                        {
                            hasReferencePhase = true;
                        }
                    }
                    cxvTiming.Rows[13].IsCollapsed = !hasReferencePhase;
                    SetTimingGridSize();
                    pc.SelectedItem = tsPreview;
                    break;
                #endregion
                case eStep.stepImport:
                    #region Import
                    memFinal.Text = vm.ImportResult;
                    pc.SelectedItem = tsImport;
                    // Overrides the generic captions set above, turning Next into Close with no
                    // arrow and Back into Import Another.
                    lblNext.Visibility = Visibility.Visible;
                    imgNext.Visibility = Visibility.Hidden;
                    lblNext.Content = "Close";
                    lblBack.Visibility = Visibility.Visible;
                    imgBack.Visibility = Visibility.Visible;
                    lblBack.Content = "Import Another";
                    break;
                #endregion
                case eStep.stepClose:
                    // Closing here is why Show is skipped below for this step.
                    Close();
                    break;
            }
            // The UI update callback runs after every step, including the close step.
            UpdateUICallback();
            if (vm.Step != eStep.stepClose)
            {
                this.Show();
            }            
        }

       

        private void cxgBucketsDBTableView1_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Marking the event handled keeps the bucket grid's own menu from opening.
            e.Handled = true;
        }
        #endregion
    }
}
