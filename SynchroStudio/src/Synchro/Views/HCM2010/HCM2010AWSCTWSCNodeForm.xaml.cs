/*
 * Shows and edits one HCM 2010 stop-controlled intersection node in a property grid, serving the
 * all-way stop, two-way stop and two-way stop pedestrian owner forms through a single view model.
 * FormCreate builds the view model and the grid rows that depend on units and owner form.
 * FormPrepare or SetNodeApproachProject then selects a node and calls UpdateData, which rebuilds
 * those rows if the units or form type changed and rebinds the grid. Each PropertyChanged event
 * from the view model runs DataChanged. DataChanged fills the HCM input structure and runs the
 * two-way or all-way computation, then for an intersection recalculates cycles, MOEs, ICU and
 * controller values. Owner forms choose the mode by calling UpdateDataAWSC, UpdateDataTWSC or
 * UpdateDataTWSCPed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM2010
{
	public partial class HCM2010AWSCTWSCNodeForm : PropertyForm, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// The form keeps no project of its own; reads and writes go straight to the view model.
		/// </summary>
		public override TSProject PropFormProject
		{
			get => viewModel.Project;
			set => viewModel.Project = value;
		}
		public override int PropFormNodeId
		{
			get => viewModel.NodeId;
			// Resolves the id through the view model's active network, so Project must already be
			// set or this throws on the cast or a null network.
			set => viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(value);
		}
		public override int PropFormApproachId {
			// Always reports 0, and the setter ignores any incoming approach id.
			get => 0;
			set
			{
				//Do nothing, HCM2010 does not use Approach ID
			}
		}
		/// <summary>
		/// Returned by reference, so callers and the support routines change the view model's own
		/// input structure rather than a copy.
		/// </summary>
		public ref HCM2010_InStructPtrAWSC HCMInPtr => ref viewModel.HCMInPtr;

        public ref HCM2010_InStructPtrTWSC HCMInPtrTWSC => ref viewModel.HCMInPtrTWSC;
		
		/// <summary>
		/// Grid positions for the rows built in code. They are inserted in ascending order, so each
		/// index is the row's final position among the rows defined in markup; inserting out of
		/// order would shift the earlier rows.
		/// </summary>
		public const int RowXCoordinateIndex = 2;
		public const int RowYCoordinateIndex = 3;
		public const int RowZCoordinateIndex = 4;
		public const int RowHCMNodeCtrlTypeIndex = 8;
		public const int RowHCMNodeDelayIndex = 9;
		public const int RowHCMNodeLOSIndex = 10;
		public const int RowAnalysisPeriodIndex = 11;
		public const int RowPedWalkingSpdIndex = 12;
		public const int RowIncludeUpstreamSignalInAnalysisIndex = 13;

        /// <summary>
        /// Pedestrian layout positions; 9 and 10 are the same slots that delay and LOS use in the
        /// vehicle layout, since only one layout is built at a time.
        /// </summary>
        public const int RowPedWalkingSpdIndexPed = 9;
        public const int RowPedClearanceTimeIndexPed = 10;

        /// <summary>
        /// Set to 0 at the start of every DataChanged and to 1 only when the two-way computation
        /// returns 1; UpdateDataTWSC and UpdateDataTWSCPed hand this value back to their callers.
        /// </summary>
        private int _computeResult = 1;
        
		/// <summary>
		/// Units and form type in effect when the rows were last built; UpdateData compares them
		/// with current values to decide whether to rebuild.
		/// </summary>
		private bool _bMetric = false;
		private FormType _currentFormType;

		/// <summary>
		/// Holds only the single view model, because the grid binds to a collection and shows each
		/// item as a column.
		/// </summary>
		protected ObservableCollection<HCM2010AWSCTWSCNodeViewModel> viewModelItems;
		protected HCM2010AWSCTWSCNodeViewModel viewModel;

		public HCM2010AWSCTWSCNodeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only rows created in code are listed here, so RemoveHCM2010Rows can drop exactly these
		/// and leave the markup rows in place.
		/// </summary>
		private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			// Switches the property pane back to the map with node -1. The compute methods also
			// call this after logging an error, which closes this form.
			SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
		}

		protected override void FormPrepare()
		{
			// Takes the node currently selected in the main frame; if several nodes are selected,
			// the multi-node path below clears this again.
			viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());

			viewModel.MultipleNodes.Clear();
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			
			SynMainFrmModel.frmSynchroMain.DoClearCoords();
			if (viewModel.MultipleNodes.Count > 0)
			{
				// A non-empty multi-selection list takes the multi-node path; otherwise the single
				// node and the current approach go through SetNodeApproachProject.
				SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
			}
			else
			{
				SetNodeApproachProject((int)viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
			}
			
			// When an all-way stop form owns this form, that owner keeps the current form type,
			// and SetNodeApproachProject also returns early for it.
			if (!(OwnerForm is HCM2010AWSCForm))
			{
				SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
			}
		}

		protected override void OnOwnerChanged()
		{
			// A pedestrian owner gets the pedestrian title; any other owner, including none, gets
			// the intersection title.
			if (OwnerForm is HCM2010TWSCPedForm)
				PropertyGrid.Title = "HCM 2010 Pedestrians";
			
			else
				PropertyGrid.Title = "HCM 2010 Intersection";
		}
		public new void FormCreate(object Sender, EventArgs e)
		{
			// The view model must exist and have its project before the rows are built, because
			// SetHCM2010AWSCTWSCNodeRows reads the project's network units and the view model's
			// form type.
			base.FormCreate(Sender, e);
			viewModelItems = new ObservableCollection<HCM2010AWSCTWSCNodeViewModel>();
			viewModel = new HCM2010AWSCTWSCNodeViewModel();
			viewModelItems.Add(viewModel);

			viewModel.MultipleNodes.Clear();
			
			// Subscribed before Project is assigned, so any change notification from that
			// assignment already reaches DataChanged.
			viewModel.PropertyChanged += DataChanged;
			viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

			SetupGrid(PropertyGrid);
			SetHCM2010AWSCTWSCNodeRows();
			//Don't show the move lane button by default on HCM form
            Panel1.Visibility = Visibility.Collapsed;

            // Starts without a node; FormPrepare or SetNodeApproachProject chooses one later.
            viewModel.Node = null;
		}
		
		/// <summary>
		/// Navigation buttons carry their target in the third character of their name; for example
		/// a button named "SB3" gives index 3. Index 0 reopens the user form on the node itself,
		/// indexes other than 5 need an adjacent node in that direction, and index 5 does nothing.
		/// </summary>
		public void SB4Click(object Sender, RoutedEventArgs e)
		{
			if (viewModel.NodeId == 0)
			{
				return;
			}
			int index = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			var node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);

			//Param
			if (index > 0 && node.GetAdjacentNodeId(index) == 0)
			{
				return;
			}

			if (index == 0)
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), (int)viewModel.NodeId, index, true, TFormView.fvUseCurrent);
			}
			else if (index != 5)
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), (int)viewModel.NodeId, index, true, TFormView.fvUseCurrent);
			}
		}

		private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
		{
			var result = 0;
			// With no lanes and errors shown, it logs the missing-movement message and returns 0
			// without calling the DLL. With errors suppressed, the DLL is called even for zero
			// lanes.
			if (totalLaneCount == 0 & bShowError)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
				return result;
			}

			var node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
			try
			{
				// Any exception is reported through the project's exception handling, and result
				// stays 0.
				result = HCM2010_TWSCSupport.CallTwoWayStopDLL((TCIntersection)node, ref viewModel.HCMInPtrTWSC, totalLaneCount);
			}
			catch (Exception E)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "HCM2010AWSCTWSCNodeForm.ComputationHCM2010TWSC", TExceptionLevel.elError, "Main");
			}

			// A DLL result of 1 with errors shown logs the DLL's own message and closes the form;
			// the 1 is still returned and DataChanged stores it.
			if (result == 1 & bShowError)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
				CloseBoxClick(this, null);
				return result;
			}
			return result;
		}
		/// <summary>
		/// Returns 0 when the node is missing; otherwise it returns the all-way stop routine's
		/// result, which DataChanged does not use.
		/// </summary>
		private int ComputeAWSCHCMData()
		{

			int result = 0;
			string message = string.Empty;

			var Int = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
			if (Int == null)
			{
				return result;
			}

			//Error Checking
			int lanecount = InitHCMDataAWSC(Int);
			// The analysis period comes from the network scenario in minutes and must be set after
			// initialization, which fills the structure first.
			viewModel.HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((TCNetwork)viewModel.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins;

			result = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref viewModel.HCMInPtr.Value);
			if (lanecount == 0)
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_AWSC_NO_MOVEMENT_INFO);
				// Zero lanes forces the compliance flag to 4 after the computation, replacing
				// whatever the routine stored.
				viewModel.HCMInPtr.Value.isIntersectionCompliant = 4;
			}
			else if (viewModel.HCMInPtr.Value.isIntersectionCompliant > 0)
			{
				message = DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtr.Value.errorMessage);
				// Of the positive compliance values, only 2 logs the routine's message and closes
				// the form.
				if (viewModel.HCMInPtr.Value.isIntersectionCompliant == 2)
				{
					SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, message);
					CloseBoxClick(this, null);
				}
			}
			return result;
		}
		/// <summary>
		/// Uses a new support object for each call and returns its lane count. Exceptions are not
		/// caught here and reach DataChanged.
		/// </summary>
		private int InitHCMDataAWSC(TCNode @int)
		{
			int result = 0;
			var HCM2010AWSC = new HCM2010_AWSCSupport();
			try
			{
				result = HCM2010AWSC.InitializeIntersectionData((TCIntersection)@int, ref viewModel.HCMInPtr);
			}
			finally
			{
				HCM2010AWSC = null;
			}
			return result;
		}
		private int InitializeDataHCM2010TWSC(TCNode currentNode)
		{
			int result = 0;
			try
			{
				// On an exception the error is reported and 0 is returned, which DataChanged
				// treats like a node with no lanes.
				result = HCM2010_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
			catch (Exception E)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "HCM2010AWSCTWSCNodeForm.InitializeDataHCM2010TWSC", TExceptionLevel.elError, "Main");
			}
			return result;
		}
	
		/// <summary>
		/// Multi-selection path: clears the single node, reloads the selected-node list, takes the
		/// project from the given network, then refreshes the grid and toolbar.
		/// </summary>
		private void SetIMulti(TSNetwork a_net)
		{
			int S = 0, col = 0, row = 0;
			viewModel.Node = null;
			viewModel.MultipleNodes.Clear();
			SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
			
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			viewModel.Project = (TSProject)((TCNetwork)a_net).project;
			SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref col, ref S, ref row);

			UpdateData();
			UpdateToolBar();
		}

		private void SetHCM2010AWSCTWSCNodeRows()
		{
			// Records the form type and units first, so the next UpdateData comparison matches the
			// rows built here.
			_currentFormType = viewModel.FormType;
			_bMetric = ((TCNetwork)viewModel.Project.ActiveNetwork).mIsMetric;
			SynchroGridRow row;
            // Metric coordinates show one decimal place and feet show none; X, Y and Z share the
            // same coordinate range.
            if (_bMetric)
			{
                row = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters",
                };
			}
			else
			{
                row = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet",
                };
			}
			PropertyGrid.Rows.Insert(RowXCoordinateIndex, row);
			_codeCreatedRows.Add(row);

			if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters",
                };
			}
			else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet",
                };
			}
            PropertyGrid.Rows.Insert(RowYCoordinateIndex, row);
			_codeCreatedRows.Add(row);

			if (_bMetric)
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters",
                };
			}
			else
            {
                row = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet",
                };
			}
            PropertyGrid.Rows.Insert(RowZCoordinateIndex, row);
			_codeCreatedRows.Add(row);

	
			
            row = new TextSynchroGridRow()
			{
				FieldName = "HCMNodeCtrlType",
				IsReadOnly = true,
				MaxLength = 4095,
				RowLabel = "HCM Control Type",
				RowTooltip = "Read-only: HCM Control Type",
				Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
			};
			// Control type is read-only and is added for every owner, before the layouts split.
			PropertyGrid.Rows.Insert(RowHCMNodeCtrlTypeIndex, row);
			_codeCreatedRows.Add(row);

			if (OwnerForm is HCM2010TWSCPedForm) //The pedestrian grid uses this as its common parent form.
            {
				
                if (_bMetric)
                {
                    row = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (m/s)",
                        RowTooltip = "Editable: Ped Walking Speed (m/s)"
                    };
                }
                else
                {
                    row = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (ft/s)",
                        RowTooltip = "Editable: Ped Walking Speed (ft/s)"
                    };
                }
                PropertyGrid.Rows.Insert(RowPedWalkingSpdIndexPed, row);
                _codeCreatedRows.Add(row);

                row = new DecimalSynchroGridRow
                {
                    FieldName = "PedClearanceTime",
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Clearance Time (s)",
                    RowTooltip = "Editable: Ped Clearance Time (s)"
                };
                PropertyGrid.Rows.Insert(RowPedClearanceTimeIndexPed, row);
                _codeCreatedRows.Add(row);
				
            }
			else
			{	
            // Vehicle layout: read-only delay, LOS and analysis period at 9, 10 and 11. The choice
            // of layout follows OwnerForm, not viewModel.FormType.
            row = new DecimalSynchroGridRow
            {
                FieldName = "HCMNodeDelay",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 1000,
                DecimalPlaces = 1,
                RoundType = RoundType.Rounded,
                RowLabel = "HCM Intersection Delay (s/veh)",
                RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
			PropertyGrid.Rows.Insert(RowHCMNodeDelayIndex, row);
			_codeCreatedRows.Add(row);

			row = new TextSynchroGridRow()
			{
				FieldName = "HCMNodeLOS",
				IsReadOnly = true,
				MaxLength = 4095,
				RowLabel = "HCM Intersection LOS",
				RowTooltip = "Read-only: HCM Intersection LOS",
				Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
			};
			// The LOS cell asks DisableIfNoControlDelay on each style refresh whether to be
			// enabled.
			row.CellUpdateStyle += DisableIfNoControlDelay;
			PropertyGrid.Rows.Insert(RowHCMNodeLOSIndex, row);
			_codeCreatedRows.Add(row);
            
			row = new DecimalSynchroGridRow
            {
                FieldName = "AnalysisPeriod",
                IsReadOnly = true,
                MinValue = 0,
                MaxValue = 100,
                DecimalPlaces = 2,
                RoundType = RoundType.Rounded,
                RowLabel = "Analysis Period (Hr)",
                RowTooltip = "Read-only: Analysis Period (Hr)",
                Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
            };
			PropertyGrid.Rows.Insert(RowAnalysisPeriodIndex, row);
			_codeCreatedRows.Add(row);

			// Only a two-way stop owner gets the read-only walking speed and the editable
			// upstream-signal choice, at 12 and 13.
			if (OwnerForm is HCM2010TWSCForm)
            {
                if (_bMetric)
                {
                    row = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        IsReadOnly = true,
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (m/s)",
                        RowTooltip = "Read-only: Ped Walking Speed (m/s)",
                        Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                    };
                }
                else
                {
                    row = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        IsReadOnly = true,
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (ft/s)",
                        RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
                        Foreground = Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush
                    };
                }
                PropertyGrid.Rows.Insert(RowPedWalkingSpdIndex, row);
                _codeCreatedRows.Add(row);

                row = new ComboSynchroGridRow
                {
                    FieldName = "IncludeUpstreamSignalInAnalysis",
                    ItemsSource = Resources["YesNoComboValues"] as ArrayList,
                    DisplayMember = "Name",
                    ValueMember = "Value",
                    RowLabel = "Include Upstream Signal?",
                    RowTooltip = "Editable: Is upstream signal to be included in analysis"
                };
                PropertyGrid.Rows.Insert(RowIncludeUpstreamSignalInAnalysisIndex, row);
                _codeCreatedRows.Add(row);
			}
            }
        }
		
		/// <summary>
		/// Detaches each row's event handlers, such as the LOS style hook, before removing it, then
		/// empties the list so the next build starts fresh.
		/// </summary>
		private void RemoveHCM2010Rows()
		{
			foreach (var row in _codeCreatedRows)
			{
				row.ClearEvents();
				PropertyGrid.Rows.Remove(row);
			}
			_codeCreatedRows.Clear();
		}
		
		/// <summary>
		/// Starts disabled and enables the cell only for an all-way stop whose intersection control
		/// delay is not -1. Two-way stop forms and a missing input structure leave it disabled.
		/// </summary>
		protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var colData = e.ColumnData as HCM2010AWSCTWSCNodeViewModel;
			e.IsEnabled = false;
			if (colData?.FormType == FormType.AWSC && HCMInPtr != null && HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1)
				e.IsEnabled = true;
		}
		public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM2010AWSCTWSCNodeForm;
        }

        /// <summary>
        /// Always returns 1, whatever the computation produced.
        /// </summary>
        public int UpdateDataAWSC()
        {
            viewModel.FormType = FormType.AWSC;
            UpdateData();
            return 1;
        }

        /// <summary>
        /// Returns _computeResult as it stands after the refresh, so a caller sees the last two-way
        /// computation result.
        /// </summary>
        public int UpdateDataTWSC()
        {
            viewModel.FormType = FormType.TWSC;
            UpdateData();
            return _computeResult;
        }
        public int UpdateDataTWSCPed()
        {
            viewModel.FormType = FormType.TWSCPed;
            UpdateData();
            return _computeResult;
        }
        /// <summary>
        /// Reassigns the project, rebuilds the rows if units or form type changed, then signals a
        /// change for every property with an empty name and rebinds the grid. Any failure is
        /// reported rather than thrown.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;
                //Added below code as below property is dependent on viewMode formtype too.
				if (_bMetric != ((TCNetwork)viewModel.Project.ActiveNetwork).mIsMetric
					|| _currentFormType != viewModel.FormType)
				{
					RemoveHCM2010Rows();
                    SetHCM2010AWSCTWSCNodeRows();
                }
				//The above code has been added for PM requirement request to display 
				//distances in both Meters and Feet for Cordinates. 11/2/2015
				viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                // Refreshes cell styles so the LOS enable check runs again against the new
                // results.
                PropertyGrid.RefreshCellStyles();

                if (PropertyGrid.IsFocused) 
                {
                    SetActiveCellToCurrent(false);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010AWSCTWSCNodeForm.UpdateData", TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// Two-way and pedestrian modes are handled the same way: initialize, then compute only
        /// when the lane count is non-zero. A result of 1 returns early, skipping the
        /// recalculations and integrity check below. All-way stop always runs its computation,
        /// which handles a missing node itself.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			TCNode Int = null;
			int lanecount = 0;

			_computeResult = 0;
			if (viewModel.FormType == FormType.TWSC)
			{
				if (viewModel.NodeId > 0)
				{
					Int = viewModel.Node;
					if (Int != null)
					{
						lanecount = InitializeDataHCM2010TWSC(Int);
						if (lanecount != 0 && 1 == ComputationHCM2010TWSC(lanecount))
						{
							_computeResult = 1;
							return;
						}
					}
				}
			}
			else if (viewModel.FormType == FormType.TWSCPed)
			{
				if (viewModel.NodeId > 0)
				{
					Int = viewModel.Node;
					if (Int != null)
					{
						lanecount = InitializeDataHCM2010TWSC(Int);
						if (lanecount != 0 && 1 == ComputationHCM2010TWSC(lanecount))
						{
							_computeResult = 1;
							return;
						}
					}
				}
			}
			else //AWSC
			{
				ComputeAWSCHCMData();
				// For the all-way stop, the node is picked only after the computation, and only so
				// the recalculations below can use it.
				if (viewModel.NodeId > 0)
				{
					Int = viewModel.Node;
				}
			}

			// Natural cycles, network MOEs and ICU are recalculated only for an intersection node;
			// a missing node or a node id of 0 skips them.
			if (Int is TCIntersection)
			{
				viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
				((TCNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs((int)viewModel.NodeId);
				SynNodeSModel.PerformICUCalc((TCIntersection)Int);
			}

			// Runs on every path that did not return early, including when no node is selected.
			viewModel.UpdateControllerValues();
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
		{
			// Changes the node without refreshing the grid or toolbar; callers must call
			// UpdateData themselves.
			viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }

        /// <summary>
        /// Always returns an empty string. An all-way stop owner makes this a no-op. A positive
        /// approach id refreshes the selected cell and hides the form instead of loading the node.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
        {
            string result = string.Empty;
            int row = 0, col = 0, S = 0;

            if (OwnerForm is HCM2010AWSCForm)
            {
                return result;
            }
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            if (approach_id > 0)
            {
                //Param form needs more work for max space used up.
                PropertyGrid.SelectedCell.RefreshValue();

                Hide();
                return result;
            }
            viewModel.Project = project;
            viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);
            // Project and node are set before UpdateData, which reads the network units and
            // rebinds the grid.
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref S, ref col, ref row);
            UpdateData();
            UpdateToolBar();

            return result;
        }

        /// <summary>
        /// Nothing runs on load; setup happens in FormCreate and FormPrepare.
        /// </summary>
        protected override void Loaded()
        {
            
        }
    }



}
