/*
 * Shows HCM 7th all-way-stop, two-way-stop and two-way-stop pedestrian results for one node in a
 * SynchroGrid bound to a single view model. FormCreate must run first, because it creates the view
 * model that every other member reads. Grid rows are built in code from the unit system and the
 * owner form type. They are tracked so that UpdateData can tear them down and rebuild them when
 * either changes. UpdateDataAWSC, UpdateDataTWSC and UpdateDataTWSCPed set the form type and
 * refresh the grid. Each PropertyChanged on the view model runs DataChanged, which initializes and
 * runs the matching HCM computation, then recalculates network measures and controller values.
 */
using SynchroStudio.Common.SupportClasses;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Common.Constants;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using System.Collections.Generic;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using System.ComponentModel;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using System.Windows.Media;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
    /// <summary>
    /// Interaction logic for HCM7thAWSCTWSCNodeForm.xaml
    /// </summary>
    public partial class HCM7thAWSCTWSCNodeForm : PropertyForm
    {
        #region Row indexes
        /// <summary>
        /// Positions in PropertyGrid.Rows where code-built rows are inserted. The inserts run in
        /// ascending index order, so each index counts the rows already inserted before it;
        /// reordering the inserts would shift the rows.
        /// </summary>
        public const Int32 RowXCoordinateIndex = 2;
        public const Int32 RowYCoordinateIndex = 3;
        public const Int32 RowZCoordinateIndex = 4;
        public const Int32 RowHCMNodeCtrlTypeIndex = 8;
        public const Int32 RowHCMNodeDelayIndex = 9;
        public const Int32 RowHCMNodeLOSIndex = 10;
        public const Int32 RowAnalysisPeriodIndex = 11;
        public const Int32 RowPedWalkingSpdIndex = 12;
        public const Int32 RowIncludeUpstreamSignalInAnalysisIndex = 13;

        /// <summary>
        /// Pedestrian owners reuse slots 9 and 10, because the delay and LOS rows are not inserted
        /// for them.
        /// </summary>
        public const Int32 RowPedWalkingSpdIndexPed = 9;
        public const Int32 RowPedClearanceTimeIndexPed = 10;
        #endregion

        /// <summary>
        /// Unit system and form type that the current code-built rows were made for. UpdateData
        /// compares them with the live values to decide whether to rebuild.
        /// </summary>
        private bool _bMetric;
        private FormType _currentFormType;

        /// <summary>
        /// Holds only viewModel, so the grid, which takes a collection as ItemsSource, shows a
        /// single node.
        /// </summary>
        protected ObservableCollection<HCM7thAWSCTWSCNodeViewModel> viewModelItems;
        protected HCM7thAWSCTWSCNodeViewModel viewModel;

        #region Class Property
        public override TSProject PropFormProject
        {
            get { return viewModel.Project; }
            set { viewModel.Project = value; }
        }
        public override int PropFormNodeId
        {
            get { return viewModel.NodeId; }
            // Resolves the id to a node on the active network; the getter reads the id back from
            // that node through the view model.
            set { viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(value); }
        }
        public override int PropFormApproachId
        {
            // This form has no approach context, so it always reports 0 and ignores assignments.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Both properties return references into the view model's fields. Writes such as the
        /// analysis-period assignment in ComputeAWSCHCMData therefore land in the view model's
        /// struct, not in a copy.
        /// </summary>
        public ref HCM7th_InStructPtrAWSC HCMInPtr { get { return ref viewModel.HCMInPtr; } }
        public ref HCM7th_InStructPtrTWSC HCMInPtrTWSC { get { return ref viewModel.HCMInPtrTWSC; } }
        #endregion


        /// <summary>
        /// Starts at 1. DataChanged resets it to 0 and sets it back to 1 only when a TWSC
        /// computation returns 1. The TWSC update methods return it.
        /// </summary>
        private int _computeResult = 1;
        /// <summary>
        /// Only the rows inserted by SetHCM7thAWSCTWSCNodeRows, so RemoveHCM7thRows can remove
        /// exactly those rows and leave the rows declared elsewhere.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        #region Constructor
        public HCM7thAWSCTWSCNodeForm()
        {
            InitializeComponent();
        }
        #endregion

        #region FrameWork Form Events
        /// <summary>
        /// Closing opens the map window with node -1 in place of this form. The compliance checks
        /// also call this with a null event argument to close the form.
        /// </summary>
        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
        }

        /// <summary>
        /// Takes the main form's current node and copies its multi-selection list. A non-empty
        /// selection goes through SetIMulti, which clears the single node. Otherwise the current D
        /// value is passed as the approach id, so a positive value hides the form. The form type is
        /// registered with the main form only when it is not owned by an HCM7thAWSCForm.
        /// </summary>
        protected override void FormPrepare()
        {
            viewModel.Node = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);
            SynMainFrmModel.frmSynchroMain.DoClearCoords();

            if (viewModel.MultipleNodes.Count > 0)
            {
                SetIMulti((TSNetwork)SynchroDesktopSession.ProjectModel.CurrentNet);
            }
            else
            {
                SetNodeApproachProject(viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject);
            }
            if (!(OwnerForm is HCM7thAWSCForm))
            {
                SynMainFrmModel.frmSynchroMain.DoSetCurFormType(PropFormType());
            }
        }

        /// <summary>
        /// Titles the grid from the owner: pedestrian owners get the pedestrian caption, and every
        /// other owner gets the intersection caption.
        /// </summary>
        protected override void OnOwnerChanged()
        {
            //Update form caption accordingly
            if (OwnerForm is HCM7thTWSCPedForm)
            {
                PropertyGrid.Title = "HCM 7th Pedestrians";
            }
            else
            {
                PropertyGrid.Title = "HCM 7th Intersection";
            }
        }
        /// <summary>
        /// Order matters here. The view model is created and subscribed, and Project is set before
        /// the rows are built, because SetHCM7thAWSCTWSCNodeRows reads
        /// Project.ActiveNetwork.mIsMetric. Node is cleared last, so the form starts with no node
        /// until FormPrepare or SetNodeApproachProject picks one.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            base.FormCreate(Sender, e);

            viewModelItems = new ObservableCollection<HCM7thAWSCTWSCNodeViewModel>();
            viewModel = new HCM7thAWSCTWSCNodeViewModel();
            viewModelItems.Add(viewModel);

            viewModel.MultipleNodes.Clear();
            // From here on, every view model property change triggers a full HCM recomputation in
            // DataChanged.
            viewModel.PropertyChanged += DataChanged;
            viewModel.Project = (TSProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            SetupGrid(PropertyGrid, false);

            SetHCM7thAWSCTWSCNodeRows();

            Panel1.Visibility = Visibility.Collapsed;
            viewModel.Node = null;
        }

        /// <summary>
        /// Navigates from this form to the node or an approach form. It does nothing without a
        /// node.
        /// </summary>
        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            if (viewModel.NodeId == 0)
            {
                return;
            }

            int ApId;
            TCNode pnt;

            // The approach id is taken from the third character of the button's name; for example,
            // a button named "SB3" yields approach 3.
            ApId = GrapHelpUnitUnit.dVal((((Control)Sender).Name)[2].ToString());

            pnt = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            // Approaches with no adjacent node are ignored, so no form opens for a missing leg.
            if (ApId > 0)
            {
                if (pnt.GetAdjacentNodeId(ApId) == 0)
                {
                    return;
                }
            }

            // Id 0 opens the node-level form and id 5 opens nothing. Any other id opens the
            // approach form with the same call, differing only in the approach passed.
            if (ApId == 0)
            {
                //open movement/node form
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ApId, true, TFormView.fvUseCurrent);
            }
            else if (ApId != 5)
            {
                //open approach form
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), viewModel.NodeId, ApId, true, TFormView.fvUseCurrent);
            }
        }

        #endregion

        #region AWSC DLL + Update functions
        /// <summary>
        /// Runs the two-way-stop computation for the current node. Zero lanes with bShowError set
        /// logs a missing-movement error and returns 0 without calling the library. With bShowError
        /// cleared, the call proceeds even for zero lanes. An exception is logged only and leaves
        /// the result at 0.
        /// </summary>
        private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
        {
            int result = 0;

            if ((totalLaneCount == 0) & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
                return result;
            }

            TCNode currentNode = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            try
            {
                result = HCM7th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)currentNode, ref viewModel.HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception exp)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(
                                        SynchroDesktopSession.ProjectModel, exp.Message,
                                        "HCM7thAWSCTWSCNodeForm.ComputationHCM7thTWSC",
                                        TExceptionLevel.elLogOnly,
                                        "Main");
            }

            // A positive result with bShowError set logs the library's error text, which is read
            // from the TWSC input struct, and closes the form. DataChanged then treats a result of
            // exactly 1 as its early-exit case.
            if (result > 0 & bShowError)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP,
                   DelphiFunctions.SbyteArrayToString(viewModel.HCMInPtrTWSC.Value.errorMessage));
                //In case of compliance changed, show error and close the form
                this.CloseBoxClick(this, null);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Initializes the all-way-stop input from the node, sets the analysis period, and calls
        /// the library. It returns 0 without computing when the node id resolves to no node.
        /// DataChanged ignores the returned value.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int result = 0;
            String msg = String.Empty;
            TCNode currentNode = ((TCNetwork)viewModel.Project.ActiveNetwork).NetNode((int)viewModel.NodeId);
            if (currentNode == null)
            {
                return result;
            }
            int movementCount = InitHCMDataAWSC(currentNode);

            // The scenario's analysis period in minutes is written into the input struct before
            // the call, so the library computes with the current scenario length.
            HCMInPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((TCNetwork)viewModel.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins;

            // The library is called even when no movements were initialized; the zero-movement
            // case is handled only afterwards.
            result = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtr.Value);

            // With no movements, the error is logged and the compliance flag is forced to 4,
            // overriding whatever the library set. Only flag value 2 logs the library message and
            // closes the form; other positive values are not logged.
            if (movementCount == 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(SynchroStudioCore.Common.Constants.CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_AWSC_NO_MOVEMENT_INFO);
                HCMInPtr.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtr.Value.isIntersectionCompliant > 0)
            {
                msg = DelphiFunctions.SbyteArrayToString(HCMInPtr.Value.errorMessage);
                if (HCMInPtr.Value.isIntersectionCompliant == 2)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, msg);
                    //In case of compliance changed, show error and close the form
                    this.CloseBoxClick(this, null);
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the count that ComputeAWSCHCMData treats as the movement count. Unlike the TWSC
        /// initializer, exceptions are not caught here; the finally block only drops the helper
        /// reference and lets them propagate.
        /// </summary>
        private int InitHCMDataAWSC(TCNode @int)
        {
            var result = 0;
            HCM7th_AWSCSupport objHCM = new HCM7th_AWSCSupport();
            try
            {
                result = objHCM.InitializeIntersectionData((TCIntersection)@int, ref viewModel.HCMInPtr);
            }
            finally
            {
                objHCM = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the lane total for the TWSC input. On an exception it logs and returns 0, which
        /// DataChanged treats as nothing to compute.
        /// </summary>
        private int InitializeDataHCM7thTWSC(TCNode currentNode)
        {
            int result = 0;
            try
            {
                result = HCM7th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref viewModel.HCMInPtrTWSC);
            }
            catch (Exception exp)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(
                                        SynchroDesktopSession.ProjectModel, exp.Message,
                                        "HCM7thAWSCTWSCNodeForm.InitializeDataHCM7thTWSC",
                                        TExceptionLevel.elLogOnly,
                                        "Main");
            }
            return result;
        }
        #endregion


        #region update from MainPage
        /// <summary>
        /// Switches the form to multi-node mode: no single node, the main form's selection list
        /// copied into the view model, and the project taken from the given network before
        /// refreshing.
        /// </summary>
        private void SetIMulti(TSNetwork a_net)
        {
            int Ap = 0;
            int lan = 0;
            int cell = 0;

            viewModel.Node = null;

            viewModel.MultipleNodes.Clear();
            SynMainFrmModel.frmSynchroMain.DoCopyIntList(viewModel.MultipleNodes);

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;

            viewModel.Project = (TSProject)a_net.project;
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref cell, ref Ap, ref lan);

            UpdateData();
            this.UpdateToolBar();
        }
        #endregion

        #region Grid rows
        /// <summary>
        /// Records the form type and units first, so UpdateData can detect a later change. Metric
        /// coordinates show one decimal and feet show none. A pedestrian owner gets editable walk
        /// speed and clearance rows. Every other owner gets delay, LOS and analysis period, and a
        /// TWSC owner also gets a read-only walk speed row and an upstream-signal choice. For
        /// example, a TWSC owner ends with rows inserted at 2, 3, 4, 8, 9, 10, 11, 12 and 13.
        /// </summary>
        private void SetHCM7thAWSCTWSCNodeRows()
        {
            _currentFormType = viewModel.FormType;
            _bMetric = viewModel.Project.ActiveNetwork.mIsMetric;

            SynchroGridRow aRow = null;

            if (_bMetric)
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "X East (m):",
                    RowTooltip = "Editable: X Coordinate or East, meters"
                };
            else
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "XCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "X East (ft):",
                    RowTooltip = "Editable: X Coordinate or East, feet"
                };
            PropertyGrid.Rows.Insert(RowXCoordinateIndex, aRow);
            _codeCreatedRows.Add(aRow);

            if (_bMetric)
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Y North (m):",
                    RowTooltip = "Editable: Y Coordinate or North, meters"
                };
            else
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "YCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Y North (ft):",
                    RowTooltip = "Editable: Y Coordinate or North, feet"
                };
            PropertyGrid.Rows.Insert(RowYCoordinateIndex, aRow);
            _codeCreatedRows.Add(aRow);

            if (_bMetric)
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 1,
                    RowLabel = "Z Elevation (m):",
                    RowTooltip = "Editable: Z Coordinate or elevation, meters"
                };
            else
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "ZCoordinate",
                    MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
                    MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
                    DecimalPlaces = 0,
                    RowLabel = "Z Elevation (ft):",
                    RowTooltip = "Editable: Z Coordinate or elevation, feet"
                };
            PropertyGrid.Rows.Insert(RowZCoordinateIndex, aRow);
            _codeCreatedRows.Add(aRow);

            //HCM Node Control Type
            aRow = new TextSynchroGridRow
            {
                FieldName = "HCMNodeCtrlType",
                IsReadOnly = true,
                MaxLength = 4095,
                RowLabel = "HCM Control Type",
                RowTooltip = "Read-only: HCM Control Type",
                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
            };
            PropertyGrid.Rows.Insert(RowHCMNodeCtrlTypeIndex, aRow);
            _codeCreatedRows.Add(aRow);

            // The owner form decides which rows exist, so changing the owner without rebuilding
            // the rows leaves a stale layout.
            if (OwnerForm is HCM7thTWSCPedForm)
            {
                //Ped Walking Speed
                if (_bMetric)
                    aRow = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL,
                        RowLabel = "Ped Walking Speed (m/s)",
                        RowTooltip = "Editable: Ped Walking Speed (m/s)"
                    };
                else
                    aRow = new DecimalSynchroGridRow
                    {
                        FieldName = "PedWalkingSpd",
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL,
                        RowLabel = "Ped Walking Speed (ft/s)",
                        RowTooltip = "Editable: Ped Walking Speed (ft/s)"
                    };
                PropertyGrid.Rows.Insert(RowPedWalkingSpdIndexPed, aRow);
                _codeCreatedRows.Add(aRow);

                //Ped Clearance Time
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "PedClearanceTime",
                    MinValue = 1,
                    MaxValue = 100,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL
                    RowLabel = "Ped Clearance Time (s)",
                    RowTooltip = "Editable: Ped Clearance Time (s)"
                };
                PropertyGrid.Rows.Insert(RowPedClearanceTimeIndexPed, aRow);
                _codeCreatedRows.Add(aRow);
            }
            else
            {
                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "HCMNodeDelay",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 1000,
                    DecimalPlaces = 1,
                    RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL, EVEN FOR MOES
                    RowLabel = "HCM Intersection Delay (s/veh)",
                    RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
                PropertyGrid.Rows.Insert(RowHCMNodeDelayIndex, aRow);
                _codeCreatedRows.Add(aRow);

                //HCM Node LOS
                aRow = new TextSynchroGridRow
                {
                    FieldName = "HCMNodeLOS",
                    IsReadOnly = true,
                    MaxLength = 4095,
                    RowLabel = "HCM Intersection LOS",
                    RowTooltip = "Read-only: HCM Intersection LOS",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
                // The LOS cell is enabled or disabled on each style refresh by
                // DisableIfNoControlDelay.
                aRow.CellUpdateStyle += DisableIfNoControlDelay;
                PropertyGrid.Rows.Insert(RowHCMNodeLOSIndex, aRow);
                _codeCreatedRows.Add(aRow);

                aRow = new DecimalSynchroGridRow
                {
                    FieldName = "AnalysisPeriod",
                    IsReadOnly = true,
                    MinValue = 0,
                    MaxValue = 100,
                    DecimalPlaces = 2,
                    RoundType = RoundType.Rounded,
                    RowLabel = "Analysis Period (Hr)",
                    RowTooltip = "Read-only: Analysis Period (Hr)",
                    Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                };
                PropertyGrid.Rows.Insert(RowAnalysisPeriodIndex, aRow);
                _codeCreatedRows.Add(aRow);


                // Only TWSC owners get these two rows; an AWSC owner stops after the
                // analysis-period row.
                if (OwnerForm is HCM7thTWSCForm)
                {
                    //Pedestrian Walking Speed
                    if (_bMetric)
                        aRow = new DecimalSynchroGridRow
                        {
                            FieldName = "PedWalkingSpd",
                            IsReadOnly = true,
                            MinValue = 1,
                            MaxValue = 100,
                            DecimalPlaces = 1,
                            RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL,
                            RowLabel = "Ped Walking Speed (m/s)",
                            RowTooltip = "Read-only: Ped Walking Speed (m/s)",
                            Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                        };
                    else
                        aRow = new DecimalSynchroGridRow
                        {
                            FieldName = "PedWalkingSpd",
                            IsReadOnly = true,
                            MinValue = 1,
                            MaxValue = 100,
                            DecimalPlaces = 1,
                            RoundType = RoundType.Rounded, //ALWAYS ONE DECIMAL,
                            RowLabel = "Ped Walking Speed (ft/s)",
                            RowTooltip = "Read-only: Ped Walking Speed (ft/s)",
                            Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                        };
                    PropertyGrid.Rows.Insert(RowPedWalkingSpdIndex, aRow);
                    _codeCreatedRows.Add(aRow);


                    aRow = new ComboSynchroGridRow
                    {
                        FieldName = "IncludeUpstreamSignalInAnalysis",
                        ItemsSource = this.Resources["YesNoComboValues"] as ArrayList,
                        DisplayMember = "Name",
                        ValueMember = "Value",
                        RowLabel = "Include Upstream Signal?",
                        RowTooltip = "Editable: Is upstream signal to be included in analysis"
                    };
                    PropertyGrid.Rows.Insert(RowIncludeUpstreamSignalInAnalysisIndex, aRow);
                    _codeCreatedRows.Add(aRow);
                }
            }
        }

        /// <summary>
        /// Detaches each row's events, such as the LOS style handler, before removing the row by
        /// reference. It then empties the list so the next build starts fresh.
        /// </summary>
        private void RemoveHCM7thRows()
        {
            foreach (var row in _codeCreatedRows)
            {
                row.ClearEvents();
                PropertyGrid.Rows.Remove(row);
            }
            _codeCreatedRows.Clear();
        }
        #endregion

        #region DELEGATE FUNCTIONS
        /// <summary>
        /// Disables the cell by default. It enables the cell only for an AWSC view model whose
        /// intersection control delay is not -1, so TWSC and pedestrian forms always show the LOS
        /// cell disabled.
        /// </summary>
        protected void DisableIfNoControlDelay(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            var data = e.ColumnData as HCM7thAWSCTWSCNodeViewModel;
            e.IsEnabled = false;
            if (data != null &&
                data.FormType == FormType.AWSC &&
                HCMInPtr != null &&
                HCMInPtr.Value.IntersectionInformation.controlDelay_intersection != -1d)
            {
                e.IsEnabled = true;
            }
        }
        #endregion

        //Public functions
        public SynchroGrid GetPropSheet()
        {
            return PropertyGrid;
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwHCM7thAWSCTWSCNodeForm;
        }

        /// <summary>
        /// Always returns 1, regardless of the outcome of the AWSC computation.
        /// </summary>
        public int UpdateDataAWSC()
        {
            viewModel.FormType = FormType.AWSC;
            UpdateData();
            return 1;
        }
        /// <summary>
        /// Returns _computeResult as last set by DataChanged, so 1 means the most recent
        /// two-way-stop computation returned 1.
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
        /// Rebuilds the code-built rows only when the unit system or form type differs from the one
        /// they were made for. It then signals an empty property name, which under
        /// INotifyPropertyChanged means every property changed, rebinds the grid and restyles the
        /// cells. Any exception is logged only.
        /// </summary>
        public override void UpdateData()
        {
            try
            {
                viewModel.Project = PropFormProject;

                //Form Type
                if (_bMetric != viewModel.Project.ActiveNetwork.mIsMetric ||
                    _currentFormType != viewModel.FormType)
                {
                    RemoveHCM7thRows();
                    SetHCM7thAWSCTWSCNodeRows();
                }

                viewModel.NotifyPropertyChanged("");
                PropertyGrid.ItemsSource = viewModelItems;
                PropertyGrid.RefreshCellStyles();
                if (PropertyGrid.IsFocused)
                    this.SetActiveCellToCurrent(false);
            }
            catch (Exception exp)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(
                                        SynchroDesktopSession.ProjectModel, exp.Message,
                                        "HCM7thAWSCTWSCNodeForm.UpdateData",
                                        TExceptionLevel.elLogOnly,
                                        "Main");
            }
        }
        /// <summary>
        /// Recomputes HCM results after an edit. TWSC and pedestrian forms need a node id, a node
        /// and a non-zero lane total. When the computation returns 1, the method sets
        /// _computeResult and returns at once, skipping the network recalculation, the controller
        /// update and the integrity check. Otherwise control falls through with currentNode set.
        /// For an intersection, this recalculates natural cycles, network measures and ICU, then
        /// refreshes controller values.
        /// </summary>
        public override void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            TCNode currentNode = null;
            int totalLaneCount;

            _computeResult = 0;

            if (viewModel.FormType == FormType.TWSC)
            {

                if (viewModel.NodeId > 0)
                {
                    currentNode = viewModel.Node;
                    if (currentNode != null)
                    {
                        totalLaneCount = InitializeDataHCM7thTWSC(currentNode);

                        if (totalLaneCount != 0)
                        {
                            int result = ComputationHCM7thTWSC(totalLaneCount);

                            if (result == 1)
                            {
                                _computeResult = 1;
                                return;
                            }
                        }
                    }
                }
            }
            else if (viewModel.FormType == FormType.TWSCPed)
            {
                if (viewModel.NodeId > 0)
                {
                    currentNode = viewModel.Node;
                    if (currentNode != null)
                    {
                        totalLaneCount = InitializeDataHCM7thTWSC(currentNode);

                        if (totalLaneCount != 0)
                        {
                            int result = ComputationHCM7thTWSC(totalLaneCount);

                            if (result == 1)
                            {
                                _computeResult = 1;
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // The AWSC computation runs before the node check, since ComputeAWSCHCMData
                // handles a node id that resolves to no node itself.
                ComputeAWSCHCMData();
                if (viewModel.NodeId > 0)
                {
                    currentNode = viewModel.Node;
                }
            }

            // Only intersections get cycle, measure and ICU recalculation; other node kinds, or no
            // node, skip straight to the controller update.
            if (currentNode is TCIntersection)
            {
                viewModel.Project.ActiveNetwork.CalcNatCycs((int)viewModel.NodeId);
                viewModel.Project.ActiveNetwork.CalcNetMOEs((int)viewModel.NodeId);
                SynNodeSModel.PerformICUCalc((TCIntersection)currentNode);
            }

            viewModel.UpdateControllerValues();

            //TIA integrity checks
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

        public void SetLocalI(int i)
        {
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(i);
        }

        /// <summary>
        /// Always returns an empty string. Under an HCM7thAWSCForm owner it changes nothing. A
        /// positive approach id refreshes the selected cell and hides the form, because this form
        /// shows no approach data. Otherwise it loads the node from the given project and refreshes
        /// the grid and toolbar.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
        {
            string result = String.Empty;

            int Ap = 0;
            int lan = 0;
            int cell = 0;

            if (OwnerForm is HCM7thAWSCForm) return result;

            SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
            if (approach_id > 0)
            {
                PropertyGrid.SelectedCell.RefreshValue();
                this.Hide();
                return result;
            }

            viewModel.Project = project;
            viewModel.Node = viewModel.Project.ActiveNetwork.NetNode(node_id);
            SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref cell, ref Ap, ref lan);

            UpdateData();
            this.UpdateToolBar();

            return result;
        }

        protected override void Loaded()
        {

        }
    }
}
