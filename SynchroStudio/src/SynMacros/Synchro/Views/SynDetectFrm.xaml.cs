/*
 * Shows the detector settings of one intersection as a property grid whose columns are
 * DetectorViewModel items and whose rows are partly declared in markup and partly built in code.
 * FormCreate hands DataChanged to the grid view model, picks the current project and builds the
 * starting rows. UpdateData later loads the node given by PropFormNodeId and finds the largest
 * detector count over the shown lane groups. It rebuilds the per-detector rows only when that
 * count or the network's metric setting has changed. Rows built in code are tracked, so each
 * rebuild first unhooks and removes the previous ones.
 */
using SynchroStudioCore.Models.V12.Core;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using System;
using SynchroStudio;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Common.UI.Controls;
using System.Windows;
using System.ComponentModel;
using System.Collections;

namespace SynchroStudio.Synchro.Views
{
	public partial class TDetectorWnd : PropertyForm
	{
		/// <summary>
		/// Unit system the code-built rows were last made for. SetLaneRows sets it, and UpdateData
		/// compares it with the network to decide whether to rebuild.
		/// </summary>
		private bool _bMetric;
		/// <summary>
		/// Number of per-detector row blocks currently built. It starts at 0, so a fresh form shows
		/// only the Leading and Trailing rows until UpdateData finds lane groups with detectors.
		/// </summary>
		private int _maxDetect;
		/// <summary>
		/// Every row SetLaneRows adds, kept so the next rebuild can detach their events and remove
		/// them without touching the rows declared in markup.
		/// </summary>
		private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		public TDetectorWnd()
		{
			this.InitializeComponent();
		}

		public void CloseBoxClick(object Sender, System.Windows.RoutedEventArgs e)
		{
			// Closing the detector form switches the property panel to the map view through the
			// main window.
			SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwMap, -1, 0, true, SynchroStudioCore.Common.SupportClasses.TFormView.fvUseCurrent);
		}

		public void FormCreate(object Sender, System.EventArgs e)
		{
			base.FormCreate(Sender, e);
			// The grid view model is given DataChanged as its change handler, so edits lead to the
			// per-column collection update and the integrity check.
			ob = new SynchroGridPropViewModel<DetectorViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(DataChanged));
			PropFormProject = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			ob.SetupColumnsFormType = eChildWindow.DetectorForm;
			// Grid setup and the first row build share one handler, so a failure in either is
			// reported under the FormCreate label instead of propagating to the caller.
			try
			{
				this.SetupGrid(this.PropertyGrid, true);
				// Built here with _maxDetect still 0, this yields only the Leading and Trailing
				// rows and records the current unit system in _bMetric.
				this.SetLaneRows();
			}
			catch (System.Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TDetectorWnd.FormCreate", TExceptionLevel.elError, "Main");
			}
			// Node 0 is the starting selection; UpdateData reads this id to choose the
			// intersection.
			this.PropFormNodeId = 0;
			return;
		}

		public void SB4Click(object Sender, System.Windows.RoutedEventArgs e)
		{
			int num = 0;
			// The detector number comes from the third character of the clicked control's name, so
			// the control needs a name at least three characters long.
			num = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
			this.GotoD(num);
		}

		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			// The arguments are never read, and e may be null because UpdateData calls this
			// directly; every column is updated whatever changed.
			foreach (DetectorViewModel item in ob.ItemsSource) {
				item.UpdateCollections();
			}
            // Runs after all columns are updated, so the check sees the refreshed data of the
            // whole active network.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}

        protected void DisableIfNoDetectorInLane(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var col = e.ColumnData as DetectorViewModel;
            // Row Tag holds the 1-based detector number set in SetLaneRows, and the column's
            // handler decides from it whether the row is enabled. Any row using this handler needs
            // an int Tag and a DetectorViewModel column.
            e.IsEnabled = col.EventHandler.DisableIfNoDetectorInLane((int)e.RowData.Tag);
        }

        protected void DisableIfNotFirstDetector(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var col = e.ColumnData as DetectorViewModel;
            // Attached only to the detector 1 Queue and Delay rows, so the Tag passed on here is
            // always 1.
            e.IsEnabled = col.EventHandler.DisableIfNotFirstDetector((int)e.RowData.Tag);
        }

        protected void GetDefaultSwitchPhase(object sender, SynchroGridGetDefaultEventArgs e)
        {
            e.DefaultValue = 32;
        }

        private void ExtendSwitchPhaseValueValid(object sender, SynchroGridValueValidEventArgs e)
        {
            DetectorViewModel col = e.ColumnData as DetectorViewModel;
            // Validity is decided entirely by the column's handler; no value from e is passed to
            // it.
            e.IsValueValid = col.EventHandler.ExtendSwitchPhaseValueValid();
        }

        protected void SetLaneRows()
        {
            int detIndex;
            // Recorded first so UpdateData can later tell whether the unit system has changed
            // since this build.
            _bMetric = ((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric;
            SynchroGridRow row;

            // Events are cleared before removal so discarded rows no longer call back into this
            // form.
            foreach (SynchroGridRow r in _codeCreatedRows)
            {
                r.ClearEvents();
                this.PropertyGrid.Rows.Remove(r);
            }
            _codeCreatedRows.Clear();

            // Metric networks get decimal rows with one decimal place and metre limits, and other
            // networks get number rows with foot limits. The same choice is made for every
            // distance and size row below.
            if (((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric)
                row = new DecimalSynchroGridRow()
                    {
                        FieldName = "Leading",
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Leading Detector (m)",
                        RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in meters"
                    };
            else
                row = new NumberSynchroGridRow()
                    {
                        FieldName = "Leading",
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Leading Detector (ft)",
                        RowTooltip = "Editable: Leading Advanced Extension Detector to stop bar, in feet"
                    };
            _codeCreatedRows.Add(row);
            // Leading and Trailing go at fixed positions among the markup rows, so at least six
            // rows must precede them. Inserting Trailing at 7 right after Leading at 6 places it
            // directly below Leading.
            this.PropertyGrid.Rows.Insert(6, row);

            // Trailing accepts a distance below zero: down to -2 in metric rows or -10 in foot
            // rows.
            if (((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric)
                row = new DecimalSynchroGridRow()
                    {
                        FieldName = "Trailing",
                        MinValue = -2,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Trailing Detector (m)",
                        RowTooltip = "Editable: Distance of final detector to stop bar (m)"
                    };
            else
                row = new NumberSynchroGridRow()
                    {
                        FieldName = "Trailing",
                        MinValue = -10,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Trailing Detector (ft)",
                        RowTooltip = "Editable: Distance of final detector to stop bar (ft)"
                    };
            _codeCreatedRows.Add(row);
            this.PropertyGrid.Rows.Insert(7, row);

            // Detector numbers run from 1 to _maxDetect, while bound field indexes are zero-based,
            // so detector 2 binds to DetectorPositions[1]. Each detector adds five rows and
            // detector 1 adds two more. For example, _maxDetect = 3 appends 3 × 5 + 2 = 17 rows
            // after Leading and Trailing, 19 code-built rows in all.
            for (detIndex = 1; detIndex <= this._maxDetect; detIndex++)
            {
                if (((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric)
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", detIndex - 1),
                        Tag = detIndex,
                        MinValue = -30,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Position (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                else
                    row = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorPositions[{0}]", (detIndex - 1)),
                        Tag = detIndex,
                        MinValue = -10,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_DIST_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Position (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + ", distance, trailing edge to stop bar.  Detector 1 is closest to stop bar."
                    };
                // Every per-detector row uses the same Tag-keyed check, so each column's handler
                // can enable or disable that detector's row for its own lane group.
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoDetectorInLane);
                _codeCreatedRows.Add(row);
                this.PropertyGrid.Rows.Add(row);

                if (((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric)
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", (detIndex - 1)),
                        Tag = detIndex,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_DM,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Size (m)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " size longitudinally."
                    };
                else
                    row = new NumberSynchroGridRow()
                    {
                        FieldName = string.Format("DetectorSizes[{0}]", (detIndex - 1)),
                        Tag = detIndex,
                        MinValue = 0,
                        MaxValue = NetworkUnitUnit.SIM_MAX_DETECTOR_SIZE_FT,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Size (ft)",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " size longitudinally."
                    };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoDetectorInLane);
                _codeCreatedRows.Add(row);
                this.PropertyGrid.Rows.Add(row);

                row = new ComboSynchroGridRow()
                {
                    FieldName = string.Format("DetectorTypes[{0}]", (detIndex - 1)),
                    Tag = detIndex,
                    ValueMember = "Value",
                    DisplayMember = "Name",
                    ItemsSource = this.Resources["DetectorTypeComboValues"] as ArrayList,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Type",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " type.  Call, extend, or both."
                };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoDetectorInLane);
                _codeCreatedRows.Add(row);
                this.PropertyGrid.Rows.Add(row);

                row = new TextSynchroGridRow()
                {
                    FieldName = string.Format("DetectorChannels[{0}]", detIndex - 1),
                    Tag = detIndex,
                    MaxLength = 13,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Channels",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " input channel.  For channels by lane, enter left to right like \"12,13,14\"."
                };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoDetectorInLane);
                _codeCreatedRows.Add(row);
                this.PropertyGrid.Rows.Add(row);

                row = new DecimalSynchroGridRow()
                {
                    FieldName = string.Format("DetectorExtend[{0}]", detIndex - 1),
                    Tag = detIndex,
                    MinValue = 0,
                    MaxValue = 255,
                    DecimalPlaces = 1,
                    RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Extend",
                    RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Extend Time, call for this detector extended by this time."
                };
                row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoDetectorInLane);
                _codeCreatedRows.Add(row);
                this.PropertyGrid.Rows.Add(row);

                // Queue and delay bind to single FirstDetector fields rather than per-detector
                // arrays, so their rows are added only within detector 1's block.
                if (detIndex == 1)
                {
                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorQueue",
                        Tag = detIndex,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Queue",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Queue Time, detector inactive after Q seconds of green."
                    };
                    row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNotFirstDetector);
                    _codeCreatedRows.Add(row);
                    this.PropertyGrid.Rows.Add(row);

                    row = new DecimalSynchroGridRow()
                    {
                        FieldName = "FirstDetectorDelay",
                        Tag = detIndex,
                        MinValue = 0,
                        MaxValue = 255,
                        DecimalPlaces = 1,
                        RowLabel = "Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Delay",
                        RowTooltip = "Editable: Detector " + GrapHelpUnitUnit.dStr(detIndex) + " Delay Time, calls are delayed D seconds for RTOR."
                    };
                    row.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNotFirstDetector);
                    _codeCreatedRows.Add(row);
                    this.PropertyGrid.Rows.Add(row);
                }
            }
        }

        protected override eChildWindow PropFormType()
        {
            // Identifies this form to the PropertyForm base as the detector child window.
            return eChildWindow.cwDetector;
        }

        public override void UpdateData()
        {
            int inApp = 0;
            int MaxDet = 0;
            DirectionEnum dir = DirectionEnum.LN_THRU;

            try
            {
                // Columns are rebuilt for the node chosen by PropFormNodeId before the detector
                // count is measured from them.
                var inIntersection = ((TCNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
                ob.SetupColumns(inIntersection);
                foreach(var viewModel in ob.ItemsSource)
                {
                    inApp = viewModel.ApproachId;
                    dir = viewModel.Direction;
                    // The direction enum's integer value indexes the approach's lane groups, and
                    // columns with no lane group there are skipped. For example, columns with 2, 4
                    // and 1 detectors give MaxDet 4; if no column has a lane group, MaxDet stays
                    // 0.
                    TCLaneGroup loLaneGrp = inIntersection.mApproachs[inApp].lngrps[(int)dir];
                    if (loLaneGrp != null)
                        MaxDet = Math.Max(MaxDet, loLaneGrp.mDetectsNumber);
                }

                // Rows are rebuilt only when the detector count or unit system differs from the
                // last build, so ordinary refreshes keep the existing rows.
                if (!_maxDetect.Equals(MaxDet) || !_bMetric.Equals(((TCNetwork)PropFormProject.ActiveNetwork).mIsMetric))
                {
                    _maxDetect = MaxDet;
                    SetLaneRows();
                }

                // Collections are brought up to date and the integrity check run before the grid
                // is rebound to the items.
                this.DataChanged(this, null);
                this.PropertyGrid.ItemsSource = ob.ItemsSource;
                this.PropertyGrid.GroupItemsSource = ob.GroupItemsSource;
                ob.Refresh();
                this.PropertyGrid.RefreshCellStyles();

                // The active cell is restored only when the grid itself has focus.
                if (this.PropertyGrid.IsFocused)
                    this.SetActiveCellToCurrent(false);
            }
            catch (System.Exception ex)
            {
                // Errors are reported under the UpdateData label instead of propagating, so the
                // form stays open after a failed refresh.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TDetectorWnd.UpdateData", TExceptionLevel.elError, "Main");
            }
        }
	}
}
