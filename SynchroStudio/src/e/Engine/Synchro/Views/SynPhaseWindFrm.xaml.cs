/*
 * Shows and edits the phasing of the current signalised node's timing plan as a property grid with
 * one column per phase, plus a node edit subform and an interactive split picture. FormCreate must
 * run first, because it builds the grid view model, the subform and the split picture that every
 * later handler uses. UpdateData and UpdateUI load the signal and its time plan into mSSignal and
 * mPhaseWndTimePlan; SetupColumns, DataChanged and UpdateShowCaptions then read those fields. Each
 * grid edit calls DataChanged, which recalculates the node's results, refreshes the subform,
 * repaints the split picture, updates the warning captions and runs an integrity check on the
 * network.
 */
using System;
using System.Collections.Generic;
using Synchro.Main;
using SynchroStudio;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics.Common;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Messgs.Enums;
using SynchroStudio.Main;
using LaneTypeEnum = SynchroStudioCore.Graphics.Common.LaneTypeEnum;

namespace SynchroStudio.Synchro.Views;

/// <summary>
/// Class SynPhaseWindFrm.
/// Implements the <see cref="SynchroStudio.Synchro.Views.PropertyForm" />
/// </summary>
/// <seealso cref="SynchroStudio.Synchro.Views.PropertyForm" />
public partial class SynPhaseWindFrm : PropertyForm
{
    #region Fields

    /// <summary>
    /// The _splitpic
    /// </summary>
    private TSplitPic _splitpic;
    /// <summary>
    /// Timing plan of the current signal, set by UpdateData and UpdateUI. When it is null,
    /// UpdateData opens the timing form instead of building columns.
    /// </summary>
    internal SynTimePlan mPhaseWndTimePlan;
    /// <summary>
    /// Current node as a SynSignal; the as-cast leaves it null when the node is not a SynSignal.
    /// </summary>
    internal SynSignal mSSignal;
    /// <summary>
    /// The nodewnd
    /// </summary>
    public SynNodeEditFrm nodewnd;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SynPhaseWindFrm" /> class.
    /// </summary>
    public SynPhaseWindFrm()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Forms the create.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The e.</param>
    public void FormCreate(object Sender, EventArgs e)
    {
        var mainPropertyGrid = PropertyGrid;

        // DataChanged is passed as the change callback, so every edit in the grid triggers the
        // recalculation and repaint chain.
        PropertyFormViewModel = new SynchroGridPropViewModel<PhasingViewModel, PropFormGroupViewModel>(this, DataChanged);

        PropFormProject = (SynchroDesktopSession.ProjectModel).CurrentProject as SynProject;

        base.FormCreate(Sender, e);
        // The subform is created here and nowhere else, so DataChanged, SaveData,
        // SetNodeApproachProject and FormKeyDown depend on FormCreate having run.
        nodewnd = new SynNodeEditFrm();
        nodewnd.SetOwnerForm(this, ChildFormContainer);
        nodewnd.HorizontalAlignment = HorizontalAlignment.Left;

        // A failure in grid setup is reported and does not stop creation; the node id reset and
        // the split picture setup below still run.
        try
        {
            SetupGrid(mainPropertyGrid, false);
        }
        catch (Exception exception)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynPhaseWindFrm.FormCreate");
        }

        // Node id 0 means no node is loaded, and DataChanged and SaveData return at once while it
        // stays 0.
        PropFormNodeId = 0;

        // The split picture draws into SplitPicImg for the active network; the mouse, resize, key
        // and DataChanged handlers all use it.
        _splitpic = new TSplitPic(PropFormProject.ActiveNetwork, SplitPicImg);

    }

    /// <summary>
    /// Closes the box click.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The e.</param>
    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
        SynMainFrmModel.frmSynchroMain.OpenMapView();
    }

    /// <summary>
    /// Handles the Click event of the SB4 control.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    public void SB4Click(object Sender, RoutedEventArgs e)
    {
        var IPhase = 0;

        // The phase number comes from the third character of the sender's name: for a control
        // named "SB4", index 2 is '4', and dVal of "4" is passed to GotoD. Only that one character
        // is read.
        IPhase = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
        GotoD(IPhase);
    }

    private void SplitValueValid(object sender, SynchroGridValueValidEventArgs e)
    {
        PhasingViewModel phasingViewModel = e.ColumnData as PhasingViewModel;

        // Any row other than "MinSplit" is validated as a maximum split.
        if (e.RowData.FieldName == "MinSplit")
        {
            e.IsValueValid = phasingViewModel.EventHandler.MinSplitValueValid(e.Value);
            return;
        }

        e.IsValueValid = phasingViewModel.EventHandler.MaxSplitValueValid(e.Value); 
    }

    private void GetDefaultSplit(object sender, SynchroGridGetDefaultEventArgs e)
    {
        PhasingViewModel phasingViewModel = e.ColumnData as PhasingViewModel;
        if (phasingViewModel is not null)
        {
            // The default comes from GetMin, with true for the MinSplit row and false for every
            // other row.
            e.DefaultValue = phasingViewModel.GetMin(e.RowData.FieldName == "MinSplit");
        }
    }

    /// <summary>
    /// This handler and the two after it only forward the enabled decision to the column's phasing
    /// event handler.
    /// </summary>
    protected void DisableIfNoPhase(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        PhasingViewModel phasingViewModel = e.ColumnData as PhasingViewModel;
        e.IsEnabled = phasingViewModel.EventHandler.DisableIfNoPhase();
    }

    protected void DisableIfNoPhaseOrSwap(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        PhasingViewModel phasingViewModel = e.ColumnData as PhasingViewModel;
        e.IsEnabled = phasingViewModel.EventHandler.DisableIfNoPhaseOrSwap();
    }

    protected void DisableIfNotPedPhase(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        PhasingViewModel phasingViewModel = e.ColumnData as PhasingViewModel;
        e.IsEnabled = phasingViewModel.EventHandler.DisableIfNotPedPhase();
    }

    private void PropEnterGrid(object Sender)
    {
        // Entering the grid saves pending values from the form and subform first.
        SaveData();
    }

    /// <summary>
    /// Updates the form data.
    /// </summary>
    public override void UpdateData()
    {
        // Two separate try blocks: if loading the signal or building the columns fails, it is
        // reported and the grid is still rebound and refreshed below.
        try
        {
            mSSignal = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) as SynSignal;

            mPhaseWndTimePlan = mSSignal.GetTimePlan();

            // Check that current node has the current timing plan
            if (mPhaseWndTimePlan == null)
            {
                // With no timing plan, the timing plan form opens with node id -1, and the method
                // returns before the columns and the grid are refreshed.
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.ctLTTimeW, -1, 0, false, SynchroStudioCore.Common.SupportClasses.TFormView.fvNormal);
                return;
            }

            SetupColumns();
        }
        catch (Exception exception)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynPhaseWindFrm.UpdateData");
        }

        try
        {
            // Calling DataChanged directly recalculates and repaints before the grid is rebound.
            DataChanged(this, null);
            PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
            PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
            PropertyFormViewModel.Refresh();
            PropertyGrid.RefreshCellStyles();
            // The active cell is moved to the current position only when the grid already has
            // focus.
            if (PropertyGrid.IsFocused)
            {
                SetActiveCellToCurrent(false);
            }
        }
        catch (Exception exception)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynPhaseWindFrm.UpdateData");
        }
    }

    /// <summary>
    /// Updates the show captions.
    /// </summary>
    /// <param name="aNode">a node.</param>
    public void UpdateShowCaptions(SynSignal aNode)
    {
        // True if any phase in slots 1 to 32 of the node's plan has a min split above its max
        // split, or a min split shorter than min green plus yellow plus all-red. For a pedestrian
        // phase, it is also true when walk plus flashing don't-walk plus yellow plus all-red
        // exceeds the min split. Example: 5 + 3.5 + 1 = 9.5 against a min split of 8 gives true.
        // The loop does not stop early and only sets the flag.
        bool GetTooShort(SynSignal GetTooShort_aNode)
        {
            var GetTooShort1 = false;
            var GetTooShort_ip = 0;
            GetTooShort1 = false;
            for (GetTooShort_ip = 1; GetTooShort_ip <= 32; GetTooShort_ip++)
            {
                var temp0 = GetTooShort_aNode.GetTimePlan().GetCPhaseObject(GetTooShort_ip);
                if (temp0 != null)
                {
                    if (temp0.fminSplit > temp0.fmaxSplit)
                    {
                        GetTooShort1 = true;
                    }
                    if (temp0.mPhaseMinGreen + temp0.mPhaseYellowTime + temp0.mPhaseAllRedtime > temp0.fminSplit)
                    {
                        GetTooShort1 = true;
                    }
                    if (temp0.mIsPedestrianPhase && temp0.mWalkTime + temp0.mFlashDontWalkTime + temp0.mPhaseYellowTime + temp0.mPhaseAllRedtime > temp0.fminSplit)
                    {
                        GetTooShort1 = true;
                    }
                }
            }
            return GetTooShort1;
        }

        // The remaining flags are gathered over every node listed in the timing plan, approaches 1
        // to 9 and directions dMThru through dMUTurn.
        var ShowDfclane = false;
        var ShowPhbarLarge = false;
        var ShowPhConf = false;
        var ShowLGVProp = false;
        for (var inode = 0; inode <= mPhaseWndTimePlan.FNodeCount - 1; inode++)
        {
            var node = PropFormProject.ActiveNetwork.NetNode(mPhaseWndTimePlan.FNodeIDs[inode]);
            for (var iapp = 1; iapp <= 9; iapp++)
            {
                if (node.mApproachs[iapp] != null)
                {
                    for (DirectionEnum idir = DirectionEnum.dMThru; idir <= DirectionEnum.dMUTurn; idir++)
                    {
                        SynLaneGroup lg = node.GetLG(iapp, idir) as SynLaneGroup;
                        if (lg != null)
                        {
                            // Conflict checks stop once a conflict has been found, since the flag
                            // can only become true. Protected and permitted phases are each
                            // checked in slots 0 to 3, and ids of 0 or less are skipped.
                            if (!ShowPhConf && node.mApproachs[iapp].IsPhaseable(idir))
                            {
                                for (var iPhase = SIM_ProtPermPhaseType.Protected; iPhase <= SIM_ProtPermPhaseType.Permitted; iPhase++)
                                {
                                    for (var ii = 0; ii <= 3; ii++)
                                    {
                                        if (lg.laneGroupScenario.mControlPhaseIds[(int)iPhase, ii] > 0)
                                        {
                                            ShowPhConf = ShowPhConf || ((SynSignal)node).PhaseConflicts(lg.laneGroupScenario.mControlPhaseIds[(int)iPhase, ii], iPhase, iapp, idir);
                                        }
                                    }
                                }
                            }

                            // Only lane groups with volume are checked. CheckForDefactoLane can
                            // set the two flags passed by ref, and a returned index outside 0 to
                            // 99 (for example -1 or 100) turns on the de facto lane caption.
                            if (lg.laneGroupScenario.mLGTotalVolume > 0)
                            {
                                int index = lg.CheckForDefactoLane(ref ShowPhbarLarge, ref ShowLGVProp);
                                if (index < 0 || index >= 100)
                                {
                                    ShowDfclane = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        // The too-short check uses aNode's own plan, while the other two flags come from all nodes
        // of mPhaseWndTimePlan.
        SynMainFrmModel.frmSynchroMain.DoShowcapMin(ShowDfclane, GetTooShort(aNode), ShowPhConf);
    }

    /// <summary>
    /// Props the type of the form.
    /// </summary>
    /// <returns>eChildWindow.</returns>
    protected override eChildWindow PropFormType()
    {
        return eChildWindow.ctLTPhaseW;
    }

    /// <summary>
    /// Sets the node approach project.
    /// </summary>
    /// <param name="node_id">The node_id.</param>
    /// <param name="approach_id">The approach_id.</param>
    /// <param name="project">The project.</param>
    /// <returns>string.</returns>
    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
        // The return value is always empty. The subform and the split picture are shown only when
        // no approach is selected (approach_id 0 or less).
        string value = string.Empty;

        if (approach_id > 0)
        {
            nodewnd.Visibility = Visibility.Collapsed;
            SplitPicBox.Visibility = Visibility.Collapsed;
        }
        else
        {
            nodewnd.Visibility = Visibility.Visible;
            SplitPicBox.Visibility = Visibility.Visible;
        }
        base.SetNodeApproachProject(node_id, approach_id, project);
        return value;
    }

    /// <summary>
    /// Forms the prepare.
    /// </summary>
    protected override void FormPrepare()
    {
        base.FormPrepare();
    }

    /// <summary>
    /// Datas the changed.
    /// </summary>
    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
        // With no node loaded, nothing is recalculated or repainted.
        if (PropFormNodeId == 0) return;

        // The node's results are recalculated before the subform update and the repaint that
        // follow.
        PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);

        // The subform is refreshed only while it is visible, which means no approach filter is
        // set.
        if (nodewnd.Visibility == Visibility.Visible)
        {
            nodewnd.SetLocalI(PropFormNodeId);
            nodewnd.UpdateData();
        }
        
        try
        {
            // The plan is handed to the picture before painting. A paint failure is reported, and
            // the captions and integrity check still run.
            _splitpic.SetTimePlan(mPhaseWndTimePlan);
            _splitpic.PaintSplitPic(mPhaseWndTimePlan, true,false,false)  ;
        }
        catch (Exception exception)
        {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynPhaseWindFrm.DataChanged");
        }         

        // This uses the signal loaded by the last UpdateData or UpdateUI.
        UpdateShowCaptions(mSSignal);

        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
    }

    /// <summary>
    /// Saves the form data.
    /// </summary>
    public override void SaveData()
    {
        // The subform is saved only while visible, after the base form's data.
        if (PropFormNodeId == 0)
            return;

        base.SaveData();
        if (nodewnd.Visibility == Visibility.Visible)
        {
            nodewnd.SaveData();
        }
    }

    /// <summary>
    /// Setups the columns.
    /// </summary>
    protected  void SetupColumns()
    {
        // One column is added for each filled phase slot from 1 to 32, and c counts the columns
        // written. RemoveUnusedColumns(c, 0) then drops columns left from an earlier, larger
        // setup. Example: with phases 2, 4 and 6 and no approach filter, columns 0 to 2 are used
        // and c ends at 3.
        int j = 0;
        CoreLaneGroup lg;
        bool check = false;
        string str = string.Empty;
        int i = 0;
        int c = 0;
        int count = 0;
        c = 0;

        if (mPhaseWndTimePlan == null)
        {
            return;
        }

        for (i = 1; i <= 32; i++)
        {
            if (mPhaseWndTimePlan.timePlanScenario.mTimePlanPhases[i] != null)
            {
                count = 0;
                // With an approach selected, a phase is kept only if one of its protected, leading
                // or lagging lane groups belongs to this node and approach.
                if (PropFormApproachId > 0)
                {
                    check = false;
                    List<CoreLaneGroup> LGs = new List<CoreLaneGroup>();
                    mPhaseWndTimePlan.GetLGList(i, LGs, new SetOf<sPhaseTypeEnum>() { sPhaseTypeEnum.Protected, sPhaseTypeEnum.Leading, sPhaseTypeEnum.Lagging });
                    for (j = 0; j <= LGs.Count - 1; j++)
                    {
                        lg = LGs[j];
                        if (lg.mLaneGroupNodeId == PropFormNodeId & lg.mLaneGroupApproachId == PropFormApproachId)
                        {
                            check = true;
                        }
                    }
                    if (!check) continue;
                }
            
                // The header is the phase number, a dash and PhaseStr. count is reset to 0 for
                // each phase and passed by reference.
                str = GrapHelpUnitUnit.dStr(i) +  "-" + mPhaseWndTimePlan.PhaseStr(i, ref count);
                PropertyFormViewModel.SetupColumn(c, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), i, DirectionEnum.dNoApproach, str, i);
                c++;
            }
        }

        PropertyFormViewModel.RemoveUnusedColumns(c, 0);
    }

    /// <summary>
    /// Updates the u i.
    /// </summary>
    public override void UpdateUI()
    {
        // The network change flags are intersected with NetworkStructureChanged and NOchanged.
        // When the result differs from default, the map view opens with node id 0 instead of
        // refreshing this form.
        if ((PropFormProject.ActiveNetwork.networkScenario.mNetworkChangedFlags
                * new SetOf<NetworkChangeEnumsSetEnum>() { NetworkChangeEnumsSetEnum.NetworkStructureChanged, NetworkChangeEnumsSetEnum.NOchanged }) != default)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.ctMap, 0, 0, false, SynchroStudioCore.Common.SupportClasses.TFormView.fvNormal);
        }
        else
        {
            // A node that is not a CoreSignal sends the user to the map with node id -1.
            if (!(PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) is CoreSignal))
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.ctMap, -1, 0, false, SynchroStudioCore.Common.SupportClasses.TFormView.fvNormal);
            }
            else
            {
                // The signal and plan are reloaded only for ids at or above MIN_NODE_ID; below
                // that, the previous values are kept.
                if (PropFormNodeId >= SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MIN_NODE_ID)
                {
                    mSSignal = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) as SynSignal;
                    mPhaseWndTimePlan = mSSignal.GetTimePlan();
                }
                base.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Handles the SizeChanged event of the SplitPicBox control.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="SizeChangedEventArgs" /> instance containing the event data.</param>
    public void SplitPicBoxResize(object Sender, SizeChangedEventArgs e)
    {
        // Size changes are forwarded so the split picture can redraw itself at the new size.
        _splitpic.resize();
    }

    /// <summary>
    /// Handles the MouseDown event of the SplitPicImg control.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
    public void SplitPicImgMouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
        {
            // Capturing the mouse keeps move and up events coming to the image while dragging
            // outside it. Positions are taken relative to the sender and truncated to whole
            // pixels.
            SplitPicImg.CaptureMouse();
            _splitpic.MouseDown(e.ChangedButton, (int)(e.GetPosition((IInputElement)Sender)).X, (int)(e.GetPosition((IInputElement)Sender)).Y);
        }
    }

    /// <summary>
    /// Handles the MouseMove event of the SplitPicImg control.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs" /> instance containing the event data.</param>
    public void SplitPicImgMouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
    {
        if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
        {
            // Moves are forwarded only when the node has a timing plan, like the down and up
            // events.
            _splitpic.MouseMove((int)(e.GetPosition((IInputElement)Sender)).X, (int)(e.GetPosition((IInputElement)Sender)).Y);
        }
    }

    private void SplitPicImgMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // Leaving the image is forwarded with no timing plan check.
        _splitpic.MouseLeave();
    }

    /// <summary>
    /// Handles the MouseUp event of the SplitPicImg control.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
    public void SplitPicImgMouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
        {
            _splitpic.MouseUp(e.ChangedButton, (int)(e.GetPosition((IInputElement)Sender)).X, (int)(e.GetPosition((IInputElement)Sender)).Y);
        }

        // Capture is released in every case, even when no timing plan exists.
        SplitPicImg.ReleaseMouseCapture();
    }

    /// <summary>
    /// Handles the <see cref="E:KeyUp" /> event.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
    public override void FormKeyUp(object Sender, System.Windows.Input.KeyEventArgs e)
    {
        var KeyCode = e.Key;
        // Releasing either Ctrl key turns off the swap mode that FormKeyDown turns on.
        if (KeyCode == System.Windows.Input.Key.LeftCtrl || KeyCode == System.Windows.Input.Key.RightCtrl)
        {
            _splitpic.SwapDown(false);
        }
    }

    /// <summary>
    /// Handles the <see cref="E:KeyDown" /> event.
    /// </summary>
    /// <param name="Sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
    public override void FormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
    {
        var KeyCode = e.Key;
        switch (KeyCode)
        {
            case System.Windows.Input.Key.F9:
                // F9 moves focus from the grid to the subform's property sheet when the subform is
                // visible, and otherwise back to the grid.
                if (PropertyGrid.IsFocused)
                {
                    if (nodewnd.Visibility == Visibility.Visible)
                    {
                        nodewnd.GetPropSheet().Focus();
                    }
                }
                else
                {
                    PropertyGrid.Focus();
                }
                break;
            case System.Windows.Input.Key.Return:
                // Ctrl+Enter saves, marks the key handled and returns before the base handler
                // runs; a plain Enter goes on to the base handler.
                if (System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control))
                {
                    SaveData();
                    e.Handled = true;
                    return;
                }
                break;
            case System.Windows.Input.Key.LeftCtrl:
            case System.Windows.Input.Key.RightCtrl:
                // Holding either Ctrl key puts the split picture into swap mode until the key is
                // released.
                _splitpic.SwapDown(true);
            break;
        }
        // Keys other than Ctrl+Enter, including F9 and Ctrl, also reach the base handler.
        base.FormKeyDown(Sender, e);
    }
    #endregion
}
