/*
 * Shows and edits node-level HCM 6th data for one intersection in a property grid, in all-way-stop
 * (AWSC), two-way-stop (TWSC) or TWSC pedestrian mode. FormCreate builds a single view model,
 * wraps it in a one-item collection that becomes the grid's items source, and subscribes
 * DataChanged to its PropertyChanged event. Some grid rows are inserted in code according to the
 * network's units and the owner form, and are tracked so UpdateData can tear them down and rebuild
 * them when units or form type change. DataChanged reruns the HCM calculation for the current mode
 * through support routines that fill the view model's input structures by reference, then
 * recalculates network results. The UpdateDataAWSC/TWSC/TWSCPed entry points set the mode before
 * refreshing, and the TWSC ones report the result flag held in _computeResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Common;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    /// <summary>
    /// Interaction logic for HCM6thAWSCTWSCNodeForm.xaml
    /// </summary>
    public partial class HCM6thAWSCTWSCNodeForm : PropertyForm
    {
        /// <summary>
        /// Grid positions where the coordinate rows are inserted; they are inserted in ascending
        /// order, so each row lands in its slot after the rows before it are already in place.
        /// </summary>
        public const int RowXCoordinateIndex = 2;
        public const int RowYCoordinateIndex = 3;
        public const int RowZCoordinateIndex = 4;

        /// <summary>
        /// Grid positions for the control type row and for the rows added when the owner is not the
        /// pedestrian form.
        /// </summary>
        public const int RowHCMNodeCtrlTypeIndex = 8;
        public const int RowHCMNodeDelayIndex = 9;
        public const int RowHCMNodeLOSIndex = 10;
        public const int RowAnalysisPeriodIndex = 11;
        public const int RowPedWalkingSpdIndex = 12;
        public const int RowIncludeUpstreamSignalInAnalysisIndex = 13;

        /// <summary>
        /// Pedestrian-mode positions; they reuse slots 9 and 10, which the delay and LOS rows take
        /// in the other modes, because the two sets of rows are built in exclusive branches.
        /// </summary>
        public const int RowPedWalkingSpdIndexPed = 9;
        public const int RowPedClearanceTimeIndexPed = 10;

        public override TSProject PropFormProject
        {
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }

        /// <summary>
        /// The setter looks the id up in the active network and stores the node, so NodeId
        /// afterwards comes from that node.
        /// </summary>
        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            set { viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(value); }
        }

        /// <summary>
        /// This form is node-level: the approach id always reads as 0 and assigned values are
        /// ignored.
        /// </summary>
        public override int PropFormApproachId
        {
            get { return 0;}
            set {}
        }

        /// <summary>
        /// Returns a reference to the view model's AWSC input field, so writes through this
        /// property change the view model's own field rather than a copy.
        /// </summary>
        public ref HCM6th_InStructPtrAWSC HCMInPtr
        {
            get { return ref viewModel.HCMInPtr; }
        }

        /// <summary>
        /// Same by-reference access for the TWSC input field, shared by the TWSC and pedestrian
        /// modes.
        /// </summary>
        public ref HCM6th_InStructPtrTWSC HCMInPtrTWSC
        {
            get { return ref viewModel.HCMInPtrTWSC; }
        }

        /// <summary>
        /// Units and form type that the current code-created rows were built for; UpdateData
        /// compares them with the live values to decide whether to rebuild.
        /// </summary>
        private bool _bMetric;
        /// <summary>
        /// Starts at 1; DataChanged sets it to 0 on every run and back to 1 only when the TWSC
        /// computation returns 1. UpdateDataTWSC and UpdateDataTWSCPed return it.
        /// </summary>
        private int _computeResult = 1;
        /// <summary>
        /// Only the rows inserted in code, so RemoveHCM6thRows can take them out while leaving the
        /// rows defined in XAML.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
        private FormType _currentFormType;

        protected System.Collections.ObjectModel.ObservableCollection<HCM6thAWSCTWSCNodeViewModel> viewModelItems;
        protected HCM6thAWSCTWSCNodeViewModel viewModel;

        public HCM6thAWSCTWSCNodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Switches the main window to the map child window with node -1; also called when a
        /// computation reports an error.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
        }

        /// <summary>
        /// Picks up the main window's current node and multi-selection; a non-empty selection goes
        /// through SetIMulti, otherwise the single node and current approach go through
        /// SetNodeApproachProject.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            if (viewModel.MultipleNodes.Count > 0)
            {
                this.SetIMulti((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                this.SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }

            // When hosted inside the AWSC form, the current form type registered with the main
            // window is left unchanged.
            if (!(OwnerForm is HCM6thAWSCForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
            }
        }

        protected override void OnOwnerChanged()
        {
            // The title depends only on the owner form: the pedestrian owner gets the pedestrians
            // title, any other owner the intersection title.
            if (OwnerForm is HCM6thTWSCPedForm)
            {
                PropertyGrid.Title = "HCM 6th Pedestrians";
            }
            else
            {
                PropertyGrid.Title = "HCM 6th Intersection";
            }
        }

        /// <summary>
        /// Order matters here: the view model and its project must exist before
        /// SetHCM6thAWSCTWSCNodeRows, which reads the network's unit setting and the view model's
        /// form type.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new System.Collections.ObjectModel.ObservableCollection<HCM6thAWSCTWSCNodeViewModel>();
            viewModel = new HCM6thAWSCTWSCNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();

            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            this.SetupGrid(PropertyGrid, false);
            this.SetHCM6thAWSCTWSCNodeRows();
            Panel1.Visibility = System.Windows.Visibility.Hidden;

            // The node is cleared at the end; FormPrepare or SetNodeApproachProject loads the real
            // one later.
            viewModel.Node = null;
        }

        /// <summary>
        /// Navigation handler shared by several buttons; it does nothing unless a node is loaded.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            TCNode loc_Node;
            int loc_ExtraInfo;

            if (viewModel.NodeId == 0)
            {
                return;
            }

            // The third character of the sender's name selects the target: a button named "SB4"
            // gives 4, while 0 means the node itself.
            loc_ExtraInfo = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            loc_Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);

            // A nonzero direction with no adjacent node there is ignored.
            if ((loc_ExtraInfo > 0) && loc_Node.GetAdjacentNodeId(loc_ExtraInfo) == 0)
            {
                return;
            }

            if (loc_ExtraInfo == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, loc_ExtraInfo, true, TFormView.fvUseCurrent);
            }
            else
            {
                // Value 5 returns without opening anything.
                if (loc_ExtraInfo == 5)
                {
                    return;
                }

                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, loc_ExtraInfo, true, TFormView.fvUseCurrent);
            }
        }

        /// <summary>
        /// Runs the two-way-stop calculation for the current node using the input structure already
        /// filled by InitializeDataHCM6thTWSC, and returns the calculation's result code.
        /// </summary>
        private int ComputationHCM6thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int computationHCM6thTWSCRet = 0;
            string errorMessage;

            // With zero lanes and error reporting on, the calculation is skipped and 0 is returned
            // after logging the no-movement message; with reporting off the call still goes ahead.
            if ((totalLaneCount == 0) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
                return computationHCM6thTWSCRet;
            }

            TCNode localNode = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);

            try
            {
                // If this call throws, the assignment never happens and the result stays 0 after
                // the exception is reported.
                computationHCM6thTWSCRet = HCM6th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)localNode, ref viewModel.HCMInPtrTWSC, totalLaneCount);

            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thAWSCTWSCNodeForm.ComputationHCM6thTWSC",
                                             TExceptionLevel.elError, "Main");
            }

            // A result of 1 is treated as a failed computation: the message the calculation wrote
            // into the structure is logged and the view returns to the map, all only when error
            // reporting is on.
            if ((computationHCM6thTWSCRet == 1) & bShowError)
            {
                // PROBLEM IN COMPUTATION
                errorMessage = DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage);
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, errorMessage);
                CloseBoxClick(this, null);
                return computationHCM6thTWSCRet;
            }

            return computationHCM6thTWSCRet;
        }

        /// <summary>
        /// AWSC
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int computeAWSCHCMDataRet = 0;
            string errorMessage = string.Empty;

            TCNode localNode = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(viewModel.NodeId);

            if (localNode == null)
            {
                return computeAWSCHCMDataRet;
            }

            // The returned count is used as the lane count for the no-movement check below.
            int nLanes = InitHCMDataAWSC(localNode);

            // The analysis period in minutes comes from the network scenario and is written after
            // initialization, so it replaces whatever initialization left there.
            viewModel.HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((TCNetwork)viewModel.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins;

            // The calculation runs even when no lanes were found; the zero-lane case is handled
            // afterwards.
            computeAWSCHCMDataRet = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref viewModel.HCMInPtr.Value);

            // There may be a problem with the calculation
            if (nLanes == 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_AWSC_NO_MOVEMENT_INFO);

                // Zero lanes logs the no-movement message and forces the compliance code to 4,
                // overriding whatever the calculation set.
                viewModel.HCMInPtr.Value.isIntersectionCompliant = 4;
            }
            else if (viewModel.HCMInPtr.Value.isIntersectionCompliant > 0)
            {
                errorMessage = DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtr.Value.errorMessage);

                // Among positive compliance codes, only 2 logs the calculation's message and
                // returns the view to the map.
                if (viewModel.HCMInPtr.Value.isIntersectionCompliant == 2)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, errorMessage);
                    this.CloseBoxClick(this, null);
                }
            }

            return computeAWSCHCMDataRet;
        }

        /// <summary>
        /// Init Data HCM
        /// </summary>
        private int InitHCMDataAWSC(TCNode node)
        {
            int initHCMDataAWSCRet = 0;
            HCM6th_AWSCSupport HCM6th_AWSCSupport1 = new HCM6th_AWSCSupport();

            try
            {
                initHCMDataAWSCRet = HCM6th_AWSCSupport1.InitializeIntersectionData((TCIntersection)node, ref viewModel.HCMInPtr);
            }
            finally
            {
                HCM6th_AWSCSupport1 = null;
            }

            return initHCMDataAWSCRet;
        }

        /// <summary>
        /// Figure
        /// </summary>
        /// <param name="currentNode"></param>
        private int InitializeDataHCM6thTWSC(TCNode currentNode)
        {
            int initializeDataHCM6thTWSCRet = 0;

            try
            {
                initializeDataHCM6thTWSCRet = HCM6th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thAWSCTWSCNodeForm.InitializeDataHCM6thTWSC",
                                             TExceptionLevel.elError, "Main");
            }

            return initializeDataHCM6thTWSCRet;
        }

        /// <summary>
        /// Sets up the form for a multi-node selection: no single node is loaded, the selection
        /// list is recopied, the project is taken from the network, and the form is refreshed.
        /// </summary>
        private void SetIMulti(TSNetwork a_net)
        {
            int localAi = 0;
            int localDi = 0;
            int localCi = 0;

            viewModel.Node = null;
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            
            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            this.viewModel.Project = (TSProject)((TCNetwork)a_net).project;

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref localCi, ref localAi, ref localDi);

            this.UpdateData();

            this.UpdateToolBar();
        }

        /// <summary>
        /// Set Grid Row
        /// </summary>
        private void SetHCM6thAWSCTWSCNodeRows()
        {
            // Recorded first so UpdateData can later tell whether units or form type have changed
            // since these rows were built.
            _currentFormType = viewModel.FormType;
            _bMetric = ((TCNetwork)viewModel.Project.ActiveNetwork).mIsMetric;

            SynchroGridRow synRow;

            // Metric coordinates show one decimal place and feet show none; the same pattern
            // repeats for Y and Z.
            if (_bMetric)
            {
                synRow = new DecimalSynchroGridRow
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
                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet",
                };
            }
            PropertyGrid.Rows.Insert(RowXCoordinateIndex, synRow);
            _codeCreatedRows.Add(synRow);

            if (_bMetric)
            {
                synRow = new DecimalSynchroGridRow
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
                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet",
                };
            }
            PropertyGrid.Rows.Insert(RowYCoordinateIndex, synRow);
            _codeCreatedRows.Add(synRow);

            if (_bMetric)
            {
                synRow = new DecimalSynchroGridRow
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
                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet",
                };
            }
            PropertyGrid.Rows.Insert(RowZCoordinateIndex, synRow);
            _codeCreatedRows.Add(synRow);

            // The control type row is added in every mode.
            synRow = new TextSynchroGridRow
            {
                FieldName = "HCMNodeCtrlType",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
            };
            PropertyGrid.Rows.Insert(RowHCMNodeCtrlTypeIndex, synRow);
            _codeCreatedRows.Add(synRow);

            // The row set depends on the owner form: the pedestrian owner gets editable walking
            // speed and clearance time, both limited to 1 through 100.
            if (OwnerForm is HCM6thTWSCPedForm)
            {
                if (_bMetric)
                {
                    synRow = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (m/s)",
                        RowTooltip = "Editable: Ped Walking Speed (m/s)",
                    };
                }
                else
                {
                    synRow = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded,
                        RowLabel = "Ped Walking Speed (ft/s)",
                        RowTooltip = "Editable: Ped Walking Speed (ft/s)",
                    };
                }
                PropertyGrid.Rows.Insert(RowPedWalkingSpdIndexPed, synRow);
                _codeCreatedRows.Add(synRow);

                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedClearanceTime",
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Ped Clearance Time (s)",
                    RowTooltip = "Editable: Ped Clearance Time (s)",
                };
                PropertyGrid.Rows.Insert(RowPedClearanceTimeIndexPed, synRow);
                _codeCreatedRows.Add(synRow);
            }
            else
            {
                // Other owners get read-only delay, LOS and analysis period rows.
                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "HCMNodeDelay",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded,
                    RowLabel = "HCM Intersection Delay (s/veh)",
                    RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
                PropertyGrid.Rows.Insert(RowHCMNodeDelayIndex, synRow);
                _codeCreatedRows.Add(synRow);

                synRow = new TextSynchroGridRow
                {
                    FieldName = "HCMNodeLOS",
                    IsReadOnly = true,
                    MaxLength = 4095,
                    RowLabel = "HCM Intersection LOS",
                    RowTooltip = "Read-only: HCM Intersection LOS",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
                // The LOS row's enabled state is decided per refresh by DisableIfNoControlDelay.
                synRow.CellUpdateStyle += DisableIfNoControlDelay;
                PropertyGrid.Rows.Insert(RowHCMNodeLOSIndex, synRow);
                _codeCreatedRows.Add(synRow);

                synRow = new DecimalSynchroGridRow
                {
                    FieldName = "AnalysisPeriod",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 100,
                    DecimalPlaces = 2,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Analysis Period (Hr)",
                    RowTooltip = "Read-only: Analysis Period (Hr)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                };
                PropertyGrid.Rows.Insert(RowAnalysisPeriodIndex, synRow);
                _codeCreatedRows.Add(synRow);

                // Only the TWSC owner also gets a read-only walking speed and the editable
                // upstream signal choice, whose items come from the form's resources.
                if (OwnerForm is HCM6thTWSCForm)
                {
                    if (_bMetric)
                    {
                        synRow = new DecimalSynchroGridRow
                        {
                            FieldName = "PedWalkingSpd",
                            IsReadOnly = true,
                            MinValue = 1,
                            MaxValue = 100,
                            DecimalPlaces = 1,
                            RoundType = RoundType.Rounded,
                            RowLabel = "Ped Walking Speed (m/s)",
                            RowTooltip = "Read-only: Ped Walking Speed (m/s)",
                            Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                        };
                    }
                    else
                    {
                        synRow = new DecimalSynchroGridRow
                        {
                            FieldName = "PedWalkingSpd",
                            IsReadOnly = true,
                            MinValue = 1,
                            MaxValue = 100,
                            DecimalPlaces = 1,
                            RoundType = RoundType.Rounded,
                            RowLabel = "Ped Walking Speed (ft/s)",
                            RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
                            Foreground = this.Resources["SynchroDataBlueColor"] as Brush,
                        };
                    }
                    PropertyGrid.Rows.Insert(RowPedWalkingSpdIndex, synRow);
                    _codeCreatedRows.Add(synRow);

                    synRow = new ComboSynchroGridRow
                    {
                        FieldName = "IncludeUpstreamSignalInAnalysis",
                        ItemsSource = this.Resources["YesNoComboValues"] as System.Collections.ArrayList,
                        DisplayMember = "Name",
                        ValueMember = "Value",
                        RowLabel = "Include Upstream Signal?",
                        RowTooltip = "Editable: Is upstream signal to be included in analysis",
                    };
                    PropertyGrid.Rows.Insert(RowIncludeUpstreamSignalInAnalysisIndex, synRow);
                    _codeCreatedRows.Add(synRow);
                }
            }
        }

        /// <summary>
        /// Remove Row
        /// </summary>
        private void RemoveHCM6thRows()
        {
            // Removes every row recorded in _codeCreatedRows and empties the list, so the next
            // build starts from the XAML rows alone.
            SynchroGridRow synRow;

            foreach (SynchroGridRow synRow_loopVariable in _codeCreatedRows)
            {
                synRow = synRow_loopVariable;
                // Events are cleared before removal so handlers attached during the build, such as
                // the LOS style handler, stay off the discarded rows.
                synRow.ClearEvents();
                PropertyGrid.Rows.Remove(synRow);
            }

            _codeCreatedRows.Clear();
        }

        /// <summary>
        /// Style handler for the LOS row: the cell starts disabled and is enabled only in AWSC mode
        /// when the intersection control delay is not -1. A delay of -1, or any TWSC or pedestrian
        /// mode, leaves it disabled.
        /// </summary>
        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            HCM6thAWSCTWSCNodeViewModel localHCM = e.ColumnData as HCM6thAWSCTWSCNodeViewModel;

            e.IsEnabled = false;

            if ((localHCM != null) && ((localHCM.FormType == FormType.AWSC) && (this.HCMInPtr != null) && (this.HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1)))
            {
                e.IsEnabled = true;
            }
        }

        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM6thAWSCTWSCNodeForm;
        }

        /// <summary>
        /// Sets AWSC mode and refreshes; always returns 1 whatever the calculation produced.
        /// </summary>
        public int UpdateDataAWSC()
        {
            viewModel.FormType = FormType.AWSC;

            UpdateData();

            return 1;
        }

        /// <summary>
        /// Sets TWSC mode, refreshes and returns the flag most recently stored by DataChanged.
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
        /// Refreshes the grid for the current project: code-created rows are rebuilt if units or
        /// form type changed, then the view model announces a change and the grid is rebound.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = this.PropFormProject;

                if ((_bMetric != ((TCNetwork)viewModel.Project.ActiveNetwork).mIsMetric) || (_currentFormType != viewModel.FormType))
                {
                    this.RemoveHCM6thRows();
                    this.SetHCM6thAWSCTWSCNodeRows();
                }

                // An empty property name follows the INotifyPropertyChanged convention for "all
                // properties changed", so every bound cell rereads its value.
                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                // RefreshCellStyles runs after the rebind so the rows' styling matches the fresh
                // data.
                PropertyGrid.RefreshCellStyles();

                // The active cell is moved back to the current field only while the grid has
                // focus.
                if (PropertyGrid.IsFocused)
                {
                    this.SetActiveCellToCurrent();
                }
            }
            catch (Exception e)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM6thAWSCTWSCNodeForm.UpdateData", TExceptionLevel.elError, "Main");
            }
        }

        /// <summary>
        /// Recomputes HCM results after a view model change; the branch follows the view model's
        /// form type.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            TCNode localNode = null;
            int localLaneCount = 0;

            // HCM6TH
            _computeResult = 0;

            // The TWSC and pedestrian branches behave the same: a loaded node is required, zero
            // lanes skip the computation, and a result of 1 stores the flag and returns before the
            // network recalculation below.
            if (viewModel.FormType == FormType.TWSC)
            {
                if (viewModel.NodeId > 0)
                {
                    localNode = viewModel.Node;

                    if (localNode != null)
                    {
                        localLaneCount = this.InitializeDataHCM6thTWSC(localNode);

                        if ((localLaneCount != 0) && (1 == this.ComputationHCM6thTWSC(localLaneCount)))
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
                    localNode = viewModel.Node;

                    if (localNode != null)
                    {
                        localLaneCount = this.InitializeDataHCM6thTWSC(localNode);

                        if ((localLaneCount != 0) && (1 == this.ComputationHCM6thTWSC(localLaneCount)))
                        {
                            _computeResult = 1;
                            return;
                        }
                    }
                }
            }
            else // AWSC
            {
                // The AWSC computation runs without checking the node id, since ComputeAWSCHCMData
                // returns early when no node is found.
                this.ComputeAWSCHCMData();
                if (viewModel.NodeId > 0)
                {
                    localNode = viewModel.Node;
                }
            }

            // Natural cycles, network measures and the ICU calculation are rerun only when the
            // node is an intersection; in TWSC modes this point is reached only when the
            // computation did not return 1.
            if (localNode is TCIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs(viewModel.NodeId);
                ((TCNetwork)viewModel.Project.ActiveNetwork).CalcNetMOEs(viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((TCIntersection)localNode);
            }

            // Controller values and the integrity check are updated on every run that gets this
            // far, whatever the node type.
            viewModel.UpdateControllerValues();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        /// <summary>
        /// Loads a node by id into the view model without refreshing the grid.
        /// </summary>
        public void SetLocalI(int i)
        {
            viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(i);
        }

        /// <summary>
        /// Always returns an empty string. When hosted inside the AWSC form it does nothing at all.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
        {
            string setNodeApproachProjectRet = string.Empty;

            int localAi = 0;
            int localDi = 0;
            int localCi = 0;

            if (OwnerForm is HCM6thAWSCForm)
            {
                return setNodeApproachProjectRet;
            }

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            // A positive approach id does not change the node: it refreshes the selected cell's
            // value and hides this form.
            if (approach_id > 0)
            {
                this.PropertyGrid.SelectedCell.RefreshValue();
                Hide();

                return setNodeApproachProjectRet;
            }

            // Otherwise the project and node are loaded before UpdateData, which reads both.
            viewModel.Project = project;
            viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(node_id);

            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref localCi, ref localAi, ref localDi);

            UpdateData();

            UpdateToolBar();

            return setNodeApproachProjectRet;
        }

        /// <summary>
        /// Left empty on purpose so nothing runs when the form is loaded.
        /// </summary>
        protected override void Loaded() {}
    }
}
