/*
 * Drives a detector property grid for one node, where each grid column is a DetectorViewModel and
 * some rows are already in the grid while others are built in code. FormCreate creates the view
 * model, sets up the grid and builds the code-made rows. The detector count is still zero at that
 * point, so only the Leading and Trailing rows are made. UpdateData then loads the node's columns
 * and finds the largest detector count among their lane groups. It rebuilds the code-made rows
 * through SetLaneRows when that count or the metric setting has changed. Grid edits are handled by
 * DataChanged, which refreshes every column's collections and reruns the network integrity check.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynDetectFrm.xaml
    /// </summary>
    public partial class SynDetectFrm : PropertyForm
    {
        /// <summary>
        /// Rows added by SetLaneRows are kept here so the next rebuild can detach and remove
        /// exactly these rows. The grid's other rows stay in place.
        /// </summary>
        List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        /// <summary>
        /// Unit setting the current code-made rows were built for. UpdateData compares it with the
        /// network's mIsMetric to decide whether to rebuild.
        /// </summary>
        private bool _bMetric = false;
        /// <summary>
        /// Detector count the code-made rows were built for. Because it starts at zero, the first
        /// SetLaneRows call from FormCreate adds no per-detector rows.
        /// </summary>
        private int _maxDetect = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynDetectFrm"/> class.
        /// </summary>
        public SynDetectFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the CloseBoxClick event of the SB control.
        /// </summary>
        /// <param name="Sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            // Closing the form switches the main window back to the map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Handles the FormCreate event of the SynDetectFrm control.
        /// </summary>
        /// <param name="Sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            // The view model is given this form and DataChanged as its callback.
            PropertyFormViewModel = new SynchroGridPropViewModel<DetectorViewModel, PropFormGroupViewModel>(this, DataChanged);
            PropFormProject = SynchroDesktopSession.ProjectModel.CurrentProject;
            PropertyFormViewModel.SetupColumnsFormType = eChildWindow.DetectorForm;

            // A failure while building the grid goes to the shared exception reporting instead of
            // leaving the creation handler.
            try
            {
                SetupGrid(PropertyGrid, true);
                SetLaneRows();
            }
            catch (Exception ex)
            {
               CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynDetectFrm.FormCreate", TExceptionLevel.Exception);
            }

            // UpdateData looks up its node by this id.
            PropFormNodeId = 0;
        }

        /// <summary>
        /// Handles the SB4Click event of the Control control.
        /// </summary>
        /// <param name="Sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int i = 0;
            string temp = (Sender as Control).Name;
            // The detector number comes from the third character of the clicked control's name.
            // For a name beginning SB4, the character '4' is converted by dVal and passed to
            // GotoD. Only one character is read, so the number must sit at index 2 of the name.
            i = GrapHelpUnitUnit.dVal(temp[2].ToString());
            GotoD(i);
        }

        /// <summary>
        /// The arguments are not read, and UpdateData calls this with null event args. Each
        /// column's UpdateCollections runs first, then the integrity check for the active network.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (DetectorViewModel item in PropertyFormViewModel.ItemsSource)
            {
                item.UpdateCollections();
            }

            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        protected void DisableIfNoDetectorInLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // The row Tag holds the 1-based detector number set in SetLaneRows. Every row wired to
            // this handler there is tagged, so the int cast has a value to unbox.
            DetectorViewModel vm = e.ColumnData as DetectorViewModel;
            e.IsEnabled = vm.EventHandler.DisableIfNoDetectorInLane((int)e.RowData.Tag);
        }

        protected void DisableIfNotFirstDetector(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            // Only the queue and delay rows use this handler, and both are tagged 1 in
            // SetLaneRows.
            DetectorViewModel vm = e.ColumnData as DetectorViewModel;
            e.IsEnabled = vm.EventHandler.DisableIfNotFirstDetector((int)e.RowData.Tag);
        }

        protected void GetDefaultSwitchPhase(object sender, SynchroGridGetDefaultEventArgs e)
        {
            // Supplies the CommonConstants switch phase id whenever the grid asks for a default.
            e.DefaultValue = CommonConstants.DEFAULT_SWITCH_PHASE_ID;
        }

        private void ExtendSwitchPhaseValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            DetectorViewModel vm = e.ColumnData as DetectorViewModel;
            // Validity is decided only by the column's event handler; the event args' value is not
            // inspected here.
            e.IsValueValid = vm.EventHandler.ExtendSwitchPhaseValueValid();
        }

        /// <summary>
        /// Sets the lane rows.
        /// </summary>
        protected void SetLaneRows()
        {
            int i = 0;

            // Records the unit setting these rows are built for, so UpdateData can detect a unit
            // change that needs a rebuild.
            _bMetric = PropFormProject.ActiveNetwork.mIsMetric;

            SynchroGridRow newRow;

            // Handlers are detached before each old row leaves the grid, so removed rows stop
            // answering style events. The list is then cleared so it holds only the rows built
            // below.
            foreach (SynchroGridRow row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }

            _codeCreatedRows.Clear();

            // Metric networks get decimal rows with one decimal place and the _DM limits; other
            // networks get number rows with the _FT limits. Lower bounds also differ by unit:
            // Trailing allows -2 in metric and -10 otherwise.
            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                newRow = new DecimalSynchroGridRow()
                {
                    FieldName = "Leading",
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Leading Detector (m)",
                    RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in meters"
                };
            }
            else
            {
                newRow = new NumberSynchroGridRow()
                {
                    FieldName = "Leading",
                    MinValue = 0,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Leading Detector (ft)",
                    RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in feet"
                };
            }

            _codeCreatedRows.Add(newRow);
            // Leading goes in at index 6 and Trailing at index 7 just after it, among the grid's
            // existing rows. The per-detector rows below are appended at the end instead.
            PropertyGrid.Rows.Insert(6, newRow);

            if (PropFormProject.ActiveNetwork.mIsMetric)
            {
                newRow = new DecimalSynchroGridRow()
                {
                    FieldName = "Trailing",
                    MinValue = -2,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                    DecimalPlaces = 1,
                    RowLabel = "Trailing Detector (m)",
                    RowTooltip = "Editable: Distance of final detector to stop bar (m)"
                };
            }
            else
            {
                newRow = new NumberSynchroGridRow()
                {
                    FieldName = "Trailing",
                    MinValue = -10,
                    MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                    RowLabel = "Trailing Detector (ft)",
                    RowTooltip = "Editable: Distance of final detector to stop bar (ft)"
                };
            }

            _codeCreatedRows.Add(newRow);
            PropertyGrid.Rows.Insert(7, newRow);

            // Builds one block per detector number from 1 to _maxDetect. Each block has Position,
            // Size, Type, Channels and Extend rows, bound through index i - 1 into the column's
            // arrays and tagged with i. With _maxDetect 3, this adds 15 block rows plus the two
            // first-detector rows, 17 in all.
            for (i = 1; i <= _maxDetect; i++)
            {
                if (PropFormProject.ActiveNetwork.mIsMetric)
                {
                    newRow = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", i - 1),
                        Tag = i,
                        MinValue = -30,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Position (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar.",
                    };
                }
                else
                {
                    newRow = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", i - 1),
                        Tag = i,
                        MinValue = -10,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Position (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar.",
                    };
                }

                // The position, size, type, channels and extend rows are all enabled or disabled
                // cell by cell through DisableIfNoDetectorInLane, using their Tag.
                newRow.CellUpdateStyle += DisableIfNoDetectorInLane;
                _codeCreatedRows.Add(newRow);
                PropertyGrid.Rows.Add(newRow);

                if (PropFormProject.ActiveNetwork.mIsMetric)
                {
                    newRow = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", i - 1),
                        Tag = i,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Size (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " size longitudinally.",
                    };
                }
                else
                {
                    newRow = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", i - 1),
                        Tag = i,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Size (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " size longitudinally.",
                    };
                }

                newRow.CellUpdateStyle += DisableIfNoDetectorInLane;
                _codeCreatedRows.Add(newRow);
                PropertyGrid.Rows.Add(newRow);

                // Type choices come from the DetectorTypeComboValues resource, storing Value and
                // showing Name.
                newRow = new ComboSynchroGridRow()
                {
                    FieldName = string.Format("DetectorTypes[{0}]", i - 1),
                    Tag = i,
                    ValueMember = "Value",
                    DisplayMember = "Name",
                    ItemsSource = this.Resources["DetectorTypeComboValues"] as ArrayList,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Type",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " type.  Call, extend, or both.",
                };
                newRow.CellUpdateStyle += DisableIfNoDetectorInLane;
                _codeCreatedRows.Add(newRow);
                PropertyGrid.Rows.Add(newRow);

                // Channels are free text of up to 13 characters, such as a comma list with one
                // channel per lane.
                newRow = new TextSynchroGridRow()
                {
                    FieldName = string.Format("DetectorChannels[{0}]", i - 1),
                    Tag = i,
                    MaxLength = 13,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Channels",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " input channel.  For channels by lane, enter left to right like \"12,13,14\".",
                };
                newRow.CellUpdateStyle += DisableIfNoDetectorInLane;
                _codeCreatedRows.Add(newRow);
                PropertyGrid.Rows.Add(newRow);

                // Extend is always a decimal row with one place and a range of 0 to 255, whatever
                // the unit setting.
                newRow = new DecimalSynchroGridRow()
                {
                    FieldName = string.Format("DetectorExtend[{0}]", i - 1),
                    Tag = i,
                    MinValue = 0,
                    MaxValue = 255,
                    DecimalPlaces = 1,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Extend",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " Extend Time, call for this detector extended by this time."
                };
                newRow.CellUpdateStyle += DisableIfNoDetectorInLane;
                _codeCreatedRows.Add(newRow);
                PropertyGrid.Rows.Add(newRow);

                // Queue and delay bind to single properties rather than arrays, so they are added
                // only in the first block and use DisableIfNotFirstDetector.
                if (i == 1) // Only display once
                {
                    newRow = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorQueue",
                        Tag = i,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Queue",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " Queue Time, detector inactive after Q seconds of green.",
                    };
                    newRow.CellUpdateStyle += DisableIfNotFirstDetector;
                    _codeCreatedRows.Add(newRow);
                    PropertyGrid.Rows.Add(newRow);

                    newRow = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorDelay",
                        Tag = i,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(i) + " Delay",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(i) + " Delay Time, calls are delayed D seconds for RTOR."
                    };
                    newRow.CellUpdateStyle += DisableIfNotFirstDetector;
                    _codeCreatedRows.Add(newRow);
                    PropertyGrid.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Forms the type of the prop.
        /// </summary>
        /// <returns>eChildWindow.</returns>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.DetectorForm;
        }

        public override void UpdateData()
        {
            int i = 0;
            int maxDetect = 0;
            DirectionEnum dir = 0;

            try
            {
                // Looks up the node by PropFormNodeId and lets the view model build its columns
                // from it before they are scanned.
                CoreNode n = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
                PropertyFormViewModel.SetupColumns(n);

                foreach (DetectorViewModel item in PropertyFormViewModel.ItemsSource)
                {
                    i = item.ApproachId;
                    dir = item.Direction;

                    // The lane group is indexed by the column's approach id and direction, and
                    // null lane groups add nothing. For example, lane groups with 2 and 3
                    // detectors give maxDetect 3.
                    CoreLaneGroup LaneGroup = n.mApproachs[i].lngrps[(byte)dir];

                    if (LaneGroup != null)
                    {
                        maxDetect = Math.Max(maxDetect, LaneGroup.mDetectsNumber);
                    }
                }

                // Rows are rebuilt only when the detector count or unit setting has changed since
                // the last build; otherwise the existing rows stay. _maxDetect must be updated
                // first because SetLaneRows reads it.
                if (_maxDetect != maxDetect || _bMetric != PropFormProject.ActiveNetwork.mIsMetric)
                {
                    _maxDetect = maxDetect;
                    SetLaneRows();
                }

                // Refreshes each column's collections and reruns the integrity check before the
                // grid is rebound.
                DataChanged(this, null);

                // Binding comes after any rebuild, followed by Refresh and RefreshCellStyles, so
                // cell enabled states are worked out again for the current rows and data.
                PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
                PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
                
                PropertyFormViewModel.Refresh();
                PropertyGrid.RefreshCellStyles();

                // The active cell is reset only while the grid has focus.
                if (PropertyGrid.IsFocused)
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch(Exception e)
            {
                // Any error during the update is reported through the shared exception path, with
                // this method named as the source.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "SynDetectFrm.UpdateData", TExceptionLevel.Exception);
            }
        }
    }

    /// <summary>
    /// Class SynDetectFrmUnit.
    /// </summary>
    public class SynDetectFrmUnit
    {

    }
}
