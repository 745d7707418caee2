/*
 * Partial main window that routes user actions to property forms and keeps the window chrome in
 * step with the loaded project. Most methods share the framed node and approach ids, the
 * multi-selection list FSelectedNodeIdList and the FChildForms array, which is indexed by
 * eChildWindow. The HCM legacy handlers classify the framed node and then open a form through
 * DoShowPropForm, which forwards to DoOpenPropertyForm. UpdateUI works in a fixed order: it first
 * drops stale selections according to the active network's change flags, then refreshes the map
 * window, then the current form, and finally the drawers, name panel, toolbar, quick-access form
 * and scenario dropdown.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AdditionalClasses;
using BingGeolocation;
using BingInteractionFrm;
using BingInteractionInterface;
using CommonConfirmation;
using CommonConstants;
using CommonLicensing;
using CommonPDFExport;
using CommonPublished;
using CommonRecords;
using CommonScenarioDropdown;
using DevExpress.Xpf.Core;
using ErrorLogFrm;
using GrapHelpUnit;
using HCM6thRoundabout;
using HCM7thRoundabout;
using Microsoft.Win32;
using NetManagerInterface;
using OnlineORDatabaseBuilder;
using ODT_Shared;
using OvertimeUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynChildFormUnit;
using SynInterGreenInitFrm;
using SynIntersectionNameRecord;
using SynIntersectInfoFrm;
using SynMainViewInterface;
using SynNodeSUnit;
using SynTimingAnalysisFrm;
using SynTimingReportFrm;
using SynTimeTrackerFrm;
using SynTrafficFileFrm;
using SynUnsignalCalcUnit;
using SynUnsigWizardFrm;
using SysUpdateFrm;
using Synchro.TripGenerationData;
using Microsoft.Win32.SafeHandles;
using System.Runtime.Versioning;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using MainViewInterface;
using System.Windows.Controls;
using System.Windows;
using static CommonConstants.CommonConstantsUnit;
using static CommonScenarioDropdown.CommonScenarioDropdownUnit;
using static SynTimeTrackerFrm.SynTimeTrackerFrmUnit;
using static BingInteractionFrm.BingInteractionFrmUnit;

namespace SynMainFrm
{
    public partial class TfrmSynchroMain : ThemedWindow, ISynMainView
    {
        #region public methods

        public void DoShowPropForm(eChildWindow cw)
        {
            // Asking again for the form that is already current toggles its layout: a full-screen
            // form goes to the side panel and any other layout goes to full screen.
            if (FCurrentFormType == cw)
            {
                if (FChildFormIsFullScreen)
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvSidePanel);
                else
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvFullScreen);
            }
            else
            {
                // For a different form, the current layout is kept only while an approach is
                // framed; otherwise the form opens full screen.
                if (SynMainFrmUnit.frmSynchroMain.FFrameApproachId > 0)
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvUseCurrent);
                else
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvFullScreen);
            }
        }
        public void DoToggleInt(int i)
        {
            // If one node is framed with no approach and it is not yet in the list, it is added
            // first so that it stays selected. For example, with node 5 framed and an empty list,
            // toggling 7 gives {5, 7}, and toggling 5 afterwards leaves {7}.
            if ((FFrameNodeId > 0) && (FFrameApproachId == 0) && (FSelectedNodeIdList.IntegerValueListIndex(FFrameNodeId) < 0))
                FSelectedNodeIdList.AddIntegerValueToList(FFrameNodeId);

            // An id that is already in the list is removed and any other id is added, so calling
            // twice with the same id restores the list.
            int j = FSelectedNodeIdList.IntegerValueListIndex(i);
            if (j >= 0)
                FSelectedNodeIdList.RemoveAt(j);
            else
                FSelectedNodeIdList.AddIntegerValueToList(i);
            // DoMultiDo is called after every toggle, including one that leaves the list empty.
            DoMultiDo();
        }

        public void WriteRecentFiles(String OpenFileName)
        {
        }

        /// <summary>
        /// Returns true only when the framed node exists, has the given approach and that approach
        /// has lane group 1, and the open forms ask for U-turns; otherwise it returns false.
        /// </summary>
        public bool DoDisplayUTurn(int aApproachID)
        {
            bool result = false;
            TCNode lNode;

            // Asks open Volume, Lane, Simulate or Timing forms of type NewPropForm whether U-turns
            // should be added for the approach.
            bool DoGetValueAddUTurns(int aGivenApproachID)
            {
                bool lAddUTurns = false;

                // The loop runs from cwMap to one past cwAMSView, but only the four listed window
                // types are queried. Each match overwrites lAddUTurns, so the answer comes from
                // the last matching open form in enum order.
                for (eChildWindow ChildWindow = eChildWindow.cwMap; ChildWindow <= eChildWindow.cwAMSView + 1; ChildWindow++)
                {
                    if ((SynMainFrmUnit.frmSynchroMain.FChildForms[(int)ChildWindow] != null) && (new eChildWindow[] { eChildWindow.cwVolume, eChildWindow.cwLane, eChildWindow.cwSimulate, eChildWindow.cwTiming }).Contains(ChildWindow))
                    {
                        if (SynMainFrmUnit.frmSynchroMain.FChildForms[(int)ChildWindow] is NewPropForm)
                        {
                            lAddUTurns = ((NewPropForm)SynMainFrmUnit.frmSynchroMain.FChildForms[(int)ChildWindow]).GetToAddUTurnsForGivenApproachID(aGivenApproachID);
                        }
                    }
                }
                return lAddUTurns;
            }

            result = false;
            // The node is read from gCurrentNet using FFrameNodeId, so the result depends on which
            // node is framed, not on aApproachID alone.
            lNode = ((TCNetwork)gCurrentNet).nodes[FFrameNodeId];
            if (lNode != null)
            {
                if (lNode.mApproachs[aApproachID] != null)
                {
                    // Lane group 1 must exist before any form is queried.
                    if (lNode.mApproachs[aApproachID].lngrps[1] != null)
                    {
                        result = DoGetValueAddUTurns(aApproachID);
                    }
                }
            }
            return result;
        }

        public void DoHideChildWindows()
        {
            IntPtr nullHandle = (IntPtr)0;
            // Screen redraw for this window is suspended while forms are hidden, so the user does
            // not see the panels disappear one at a time.
            External.LockWindowUpdate(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            try
            {
                // Every child form from cwLane to cwAMSView is hidden, but the map form is not;
                // the map is then prepared to be the visible child.
                for (eChildWindow I = eChildWindow.cwLane; I <= eChildWindow.cwAMSView; I++)
                {
                    if (FChildForms[(int)I] != null)
                        FChildForms[(int)I].Hide();
                }
                FChildForms[(int)eChildWindow.cwMap].ChildFormPrepare();
            }
            finally
            {
                // Unlocking in finally turns redraw back on even if a Hide or ChildFormPrepare
                // call throws.
                External.LockWindowUpdate(nullHandle);
            }
        }

        /// <summary>
        /// Menu handler that checks the framed node against HCM 6th Edition limits and opens the
        /// matching 6th Edition form or logs an error. Nodes that are neither signals nor the two
        /// unsignalized controller types get no response.
        /// </summary>
        public void DoHandleRequestToShowHCM6thLegacyPropForm(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            TCNode lCurrentNode;
            string lMessage = string.Empty;
            HCM6thSignalSupport.SignalHCM6thSupport lSignalSupport = new HCM6thSignalSupport.SignalHCM6thSupport();
            SynUnsignalCalcUnit.THCMUnsigAnalysis lHCM6thUnsignSupport = new SynUnsignalCalcUnit.THCMUnsigAnalysis();
            HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout lCurrentHCM6thRoundabout = new HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout();

            // Perform some validity
            lCurrentNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            // Returns without any message when no node is framed or the id is not in the active
            // network.
            if (lCurrentNode == null)
                return;

            // handle singal intersections
            if (lCurrentNode is TSSignal)
            {
                TSSignal ReferenceSignal = (TSSignal)lCurrentNode;
                // The signal is passed by ref to PerformComputation; any non-empty returned text
                // is logged as the error, and the auto form opens only when the text is empty.
                lMessage = lSignalSupport.PerformComputation(ref ReferenceSignal, true);
                if (lMessage != string.Empty)
                    ErrorLogFrmUnit.AddError(HCM6TH_TYP, lMessage);
                else
                    DoShowPropForm(eChildWindow.cwHCM6thAutoForm);
            }
            // handle roundabouts
            else if ((lCurrentNode is TCUnsig) && (lCurrentNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE))
            {
                lCurrentHCM6thRoundabout = new HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout();
                // If SetRoundaboutNode fails, no form opens and no error is logged.
                if (lCurrentHCM6thRoundabout.SetRoundaboutNode(lCurrentNode.mNodeId))
                {
                    // A non-empty string from the validity check is not shown; the fixed
                    // two-lanes-per-approach message is logged in its place.
                    string too_many = lCurrentHCM6thRoundabout.IsValidHCM6thRoundabout((TCUnsig)lCurrentNode);
                    if (too_many != string.Empty)
                    {
                        ErrorLogFrmUnit.AddError(HCM6TH_TYP, "HCM 6th Edition Roundabout analysis is limited to a maximum of 2 lanes per approach.");
                        lCurrentHCM6thRoundabout = null;
                    }
                    else
                    {
                        DoShowPropForm(eChildWindow.cwHCM6thRoundaboutPropertyForm);
                    }
                }
            }
            // Handle Unsignalized Intersections
            else if ((lCurrentNode is TCUnsig) && (lCurrentNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE))
            {
                // IsAllWayCheck runs before UNS_IntType is read below, so the classification it
                // sets is the one the branches test.
                lHCM6thUnsignSupport.IsAllWayCheck((TCUnsig)lCurrentNode);
                if (((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uTooMany || ((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uInvalidSign)
                {
                    ErrorLogFrmUnit.AddError(HCM6TH_TYP, "Not compliant with HCM 6th Edition AWSC/TWSC: " + lMessage);
                }
                else
                {
                    // Control type alone is not enough: a failed lane-count check blocks both AWSC
                    // and TWSC forms.
                    if (!(lHCM6thUnsignSupport.CheckLaneCount((TCUnsig)lCurrentNode)))
                    {
                        ErrorLogFrmUnit.AddError(HCM6TH_TYP, "HCM 6th Edition AWSC requires movement information to run analysis.");
                    }
                    else
                    {
                        // Only uAllWay opens the AWSC form; every other valid type falls through
                        // to TWSC.
                        if (((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uAllWay)
                        {
                            DoShowPropForm(eChildWindow.cwHCM6thAWSCForm);
                        }
                        else
                        {
                            DoShowPropForm(eChildWindow.cwHCM6thTWSCForm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same dispatch as the 6th Edition handler, using the HCM 7th Edition support classes,
        /// forms and error type.
        /// </summary>
        public void DoHandleRequestToShowHCM7thLegacyPropForm(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            TCNode lCurrentNode;
            string lMessage = string.Empty;
            HCM7thSignalSupport.SignalHCM7thSupport lSignalSupport = new HCM7thSignalSupport.SignalHCM7thSupport();
            SynUnsignalCalcUnit.THCMUnsigAnalysis lHCM7thUnsignSupport = new SynUnsignalCalcUnit.THCMUnsigAnalysis();
            HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout lCurrentHCM7thRoundabout = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();

            // Perform some validity
            lCurrentNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            if (lCurrentNode == null)
                return;

            // handle singal intersections
            if (lCurrentNode is TSSignal)
            {
                TSSignal ReferenceSignal = (TSSignal)lCurrentNode;
                lMessage = lSignalSupport.PerformComputation(ref ReferenceSignal, true);
                if (lMessage != string.Empty)
                    ErrorLogFrmUnit.AddError(HCM7TH_TYP, lMessage);
                else
                    DoShowPropForm(eChildWindow.cwHCM7thAutoForm);
            }
            // handle roundabouts
            else if ((lCurrentNode is TCUnsig) && (lCurrentNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE))
            {
                lCurrentHCM7thRoundabout = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();
                if (lCurrentHCM7thRoundabout.SetRoundaboutNode(lCurrentNode.mNodeId))
                {
                    string too_many = lCurrentHCM7thRoundabout.IsValidHCM7thRoundabout((TCUnsig)lCurrentNode);
                    if (too_many != string.Empty)
                    {
                        ErrorLogFrmUnit.AddError(HCM7TH_TYP, "HCM 7th Edition Roundabout analysis is limited to a maximum of 2 lanes per approach.");
                        lCurrentHCM7thRoundabout = null;
                    }
                    else
                    {
                        DoShowPropForm(eChildWindow.cwHCM7thRoundaboutPropertyForm);
                    }
                }
            }
            // Handle Unsignalized Intersections
            else if ((lCurrentNode is TCUnsig) && (lCurrentNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE))
            {
                lHCM7thUnsignSupport.IsAllWayCheck((TCUnsig)lCurrentNode);
                if (((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uTooMany || ((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uInvalidSign)
                {
                    ErrorLogFrmUnit.AddError(HCM7TH_TYP, "Not compliant with HCM 7th Edition AWSC/TWSC: " + lMessage);
                }
                else
                {
                    // The early return here gives the same outcome as the nested else in the 6th
                    // Edition handler.
                    if (!lHCM7thUnsignSupport.CheckLaneCount((TCUnsig)lCurrentNode))
                    {
                        ErrorLogFrmUnit.AddError(HCM7TH_TYP, "HCM 7th Edition AWSC requires movement information to run analysis.");
                        return;
                    }

                    if (((TCUnsig)lCurrentNode).UNS_IntType == eUnsigType.uAllWay)
                        DoShowPropForm(eChildWindow.cwHCM7thAWSCForm);
                    else
                        DoShowPropForm(eChildWindow.cwHCM7thTWSCForm);
                }
            }
        }

        /// <summary>
        /// Passes 1 to the update check for a request made by the user and 0 for any other request.
        /// </summary>
        public void CheckForUpdates(bool aUserRequested)
        {
            if (aUserRequested)
                AppRegAPI.AppRegAPI.CheckForUpdates(1);
            else
                AppRegAPI.AppRegAPI.CheckForUpdates(0);

            // Adjust the support services
            FIsSupportValid = CommonLicensingUnit.GetIsSupportValid();
            miSupport.IsEnabled = IsSupportValid;
            miCheckUpdates.IsEnabled = IsSupportValid;
            dxBarButton2.IsEnabled = IsSupportValid;
            dxBarButton3.IsEnabled = IsSupportValid;
            dxBarButton4.IsEnabled = IsSupportValid;

            // The scenario manager is refreshed only if it has been created, so it can pick up the
            // new support state.
            if (FChildForms[(int)eChildWindow.cwScenarioManager] != null)
            {
                FChildForms[(int)eChildWindow.cwScenarioManager].UpdateUI();
            }
        }
        #endregion

        #region ISynMainView Properties

        public int FrameNodeId { get => FFrameNodeId; set => FFrameNodeId = value; }

        public int FrameApproachId { get => FFrameApproachId; set => FFrameApproachId = value; }

        public TSProject LoadedProject { get => FLoadedProject; set => FLoadedProject = value; }

        public bool IsSupportValid { get => FIsSupportValid; }

        public TChildForm CurrentChildForm { get => GetCurrentForm(); }

        /// <summary>
        /// The normal and notification ATMS icons are items 117 and 118 of the imgToolbarLarge
        /// resource list; that list must keep this order.
        /// </summary>
        public void SetATMSIconNormal()
        {
            dxbATMSDropDown.LargeGlyph = (ImageSource)((BitmapImage)((ItemsControl)Resources["imgToolbarLarge"]).Items[117]);
        }

        public void SetATMSIconNotification()
        {
            dxbATMSDropDown.LargeGlyph = (ImageSource)((BitmapImage)((ItemsControl)Resources["imgToolbarLarge"]).Items[118]);
        }

        public TChildForm[] ChildForms
        {
            get => FChildForms;
        }

        public TAnchorPoint TmpBingAnchorPoint { get => FTmpBingAnchorPoint; set => FTmpBingAnchorPoint = value; }

        public void SetLastFolder(string aLastFolder)
        {
            FLastFolder = aLastFolder;
        }

        public void SetTIAEnabled(bool aEnabled)
        {
            dxbTIA.IsEnabled = aEnabled;
        }

        public bool ShowConfirmationDialog(string aMessage)
        {
            return CommonConfirmationUnit.ShowConfirmation(this, aMessage);
        }

        public TBaseClass GetNetwork()
        {
            return FLoadedProject.ActiveNetwork;
        }

        public Window GetForm()
        {
            return (Window)this;
        }

        /// <summary>
        /// Scans every child form and returns the manager of the last map window that has one, or
        /// null when there is none.
        /// </summary>
        public INetManager NetManager()
        {
            INetManager result = null;
            foreach (TChildForm lForm in ChildForms)
            {
                if ((lForm is SynMapFrm.TMapWnd) && ((lForm as SynMapFrm.TMapWnd).NetManager() != null))
                    result = ((SynMapFrm.TMapWnd)lForm).NetManager();
            }
            return result;
        }

        public IBingInteraction BingInteraction()
        {
            return (IBingInteraction)frmBing;
        }

        #endregion

        #region ISynMainView Methods

        public void ClearStatus()
        {
            // If the window is still present, the status text is cleared to an empty string.
            if (this == null)
                return;

            StatusLabel.Content = string.Empty;
        }

        #endregion

        #region time tracked related methods
        /// <summary>
        /// aFileOnOff enables pause, resume and the label and marks resume as checked, while record
        /// gets the opposite state. When tracking is turned off globally, all four buttons are
        /// hidden whatever the file state.
        /// </summary>
        public void DoDisableTimeTrackerButtons(bool aFileOnOff, bool aGlobalOnOff)
        {
            IntPtr nullHandle = (IntPtr)1;

            // Redraw is locked around the changes and released in finally with a zero handle, so
            // it is turned back on even after an exception.
            External.LockWindowUpdate(nullHandle);
            try
            {
                dxbPauseTimeTracker.IsEnabled = aFileOnOff;
                dxbResumeTimeTracker.IsEnabled = aFileOnOff;
                dxbTimeTrackerLabel.IsEnabled = aFileOnOff;
                dxbRecordTimeTracker.IsEnabled = !aFileOnOff;
                dxbResumeTimeTracker.IsChecked = aFileOnOff;

                if (frmTimeTracker.IsGlobalDisabled == true)
                {
                    dxbResumeTimeTracker.IsVisible = false;
                    dxbPauseTimeTracker.IsVisible = false;
                    dxbTimeTrackerLabel.IsVisible = false;
                    dxbRecordTimeTracker.IsVisible = false;
                }
                else 
                {
                    // With tracking on for the file, pause, resume and the label are shown and
                    // record is hidden; with it off, only record is shown.
                    if (aFileOnOff == true) 
                    { 
                        dxbResumeTimeTracker.IsVisible = true;
                        dxbPauseTimeTracker.IsVisible = true;
                        dxbTimeTrackerLabel.IsVisible = true;
                        dxbRecordTimeTracker.IsVisible = false;
                    }
                    else 
                    {
                        dxbResumeTimeTracker.IsVisible = false;
                        dxbPauseTimeTracker.IsVisible = false;
                        dxbTimeTrackerLabel.IsVisible = false;
                        dxbRecordTimeTracker.IsVisible = true;
                    }
                }
            }
            finally
            {
                External.LockWindowUpdate((IntPtr)0);
            }
        }
        #endregion

        #region other UI related stuff
        public short GetFileType()
        {
            return FFileType;
        }

        /// <summary>
        /// Always clears the framed node, the framed approach and the multi-selection list; the
        /// current arterial and zone are cleared only when ArtsAndZones is true.
        /// </summary>
        private void ClearLocalNodeApproachSelection(bool ArtsAndZones)
        {
            FFrameNodeId = 0;
            FFrameApproachId = 0;
            if (ArtsAndZones)
            {
                FCurrentArt = string.Empty;
                FCurrentZne = string.Empty;
            }
            FSelectedNodeIdList.Clear();
        }

        public void UpdateUI()
        {
            // The form type is read before the guard below, so a blocked update does nothing more
            // than that read.
            eChildWindow CF = DoGetCurFormType();

            if (this == null || PreventUIUpdate)
                return;

            // The selection is reset only when the framed node is gone and the active scenario
            // changed; the other cases are left to the checks further down.
            if (LoadedProject != null)
                if (LoadedProject.ActiveNetwork.NetNode(FrameNodeId) == null)
                    if (LoadedProject.ActiveNetwork.networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO } != new SetOf<NetworkChangeEnumsSetEnum>())
                    {
                        eChildWindow tempCF = CF;
                        ClearLocalNodeApproachSelection(true);

                        // The map is reopened first. The scenario manager or map-access form is
                        // then reopened on top of it; any other form is replaced by the map.
                        DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false, TFormView.fvUseCurrent);
                        if (CF == eChildWindow.cwScenarioManager || CF == eChildWindow.cwMapAccess)
                            DoOpenPropertyForm(tempCF, 0, 0, false, TFormView.fvUseCurrent);
                        else
                        {
                            DoSetCurFormType(eChildWindow.cwMap);
                            CF = eChildWindow.cwMap;
                        }
                    }
            // When the network is not new or reloaded, a deleted node clears everything. A framed
            // approach with no adjacent node (id 0) clears only the node and approach and keeps
            // the arterial and zone.
            if ((LoadedProject != null)
                && (LoadedProject.ActiveNetwork.networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD } == new SetOf<NetworkChangeEnumsSetEnum>()))
            {
                if (LoadedProject.ActiveNetwork.networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE } != new SetOf<NetworkChangeEnumsSetEnum>())
                    ClearLocalNodeApproachSelection(true);
                else if ((FFrameNodeId > 0) && ((FFrameApproachId > 0)
                                             && (LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).GetAdjacentNodeId(FFrameApproachId) == 0)))
                    ClearLocalNodeApproachSelection(false);
            }
            else // Since "new or old" check first does't set _Selected Int or App to 0,
                ClearLocalNodeApproachSelection(true);   // but goes straight to "Art and Zones", which you don't want to do

            // This branch refreshes the map when a node was deleted, the network is new or
            // reloaded, or the scenario changed. The check just below refreshes the map again
            // whenever it is not the current form.
            if ((CF != eChildWindow.cwMap) && (FChildForms[(int)eChildWindow.cwMap] != null) && (LoadedProject != null))    // ANYTIME new or old, must update this
            {
                if (LoadedProject.ActiveNetwork.networkScenario.mNetworkChangedFlags *
                        new SetOf<NetworkChangeEnumsSetEnum>
                        {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO
                        } != new SetOf<NetworkChangeEnumsSetEnum>())
                {
                    FChildForms[(int)eChildWindow.cwMap].UpdateUI();
                }
            }

            if ((CF != eChildWindow.cwMap) && (FChildForms[(int)eChildWindow.cwMap] != null))
                FChildForms[(int)eChildWindow.cwMap].UpdateUI();

            // The map-access form and the cwNone slot are skipped, since there is no separate
            // child form to refresh for them; any other current form is refreshed if it has been
            // created.
            switch (CF)
            {
                case eChildWindow.cwNone:
                case eChildWindow.cwMapAccess:
                    break;
                default:
                    if (FChildForms[(int)CF] != null)
                        FChildForms[(int)CF].UpdateUI();
                    break;
            }

            // The surrounding UI is refreshed last, after the selection and forms are already up
            // to date.
            RefreshMapWnd();

            UpdateDrawerViews();
            UpdateNodeIntersectionNamePanel();
            UpdateToolbar();           
            UpdateMapQuickAccessFrm();
            UpdateScenarioDropdown();
        }

        public void SetActiveNetwork(Guid aScenarioID)
        {
            LoadedProject.SetActiveNetwork(aScenarioID);
        }
        #endregion

        #region event handler

        private void TfrmSynchroMain_LocationChanged(object sender, EventArgs e)
        {
            // The window position is stored on each move, and the scenario dropdown, which is a
            // separate window, is moved to follow the main window once it has loaded.
            _windowTop = Top;
            _windowLeft = Left;

            if (IsLoaded)
                UpdateScenarioDropdown();
        }

        private void dxRibbonMain_BackstageOpened(object sender, EventArgs e)
        {
            // The scenario dropdown is hidden while the ribbon backstage is open and shown again
            // when it closes, so it does not float over the backstage.
            frmScenarioDropdown.Hide();
        }

        private void dxRibbonMain_BackstageClosed(object sender, EventArgs e)
        {
            frmScenarioDropdown.Show();
        }

        private void ChildFormPanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Size changes that arrive before the window has loaded are ignored, since the panels
            // that would be laid out may not exist yet.
            if (IsLoaded)
            {
                UpdateNodeIntersectionNamePanel();
                UpdateDrawerViews();
            }
        }

        private void dxRibbonMain_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The ribbon items are aligned to the new ribbon width on every resize.
            AlignRibbonItems(e.NewSize.Width);
        }

        #endregion

        #region misc methods
        private void MeterRadioInitialized(object sender, EventArgs e)
        {
            // The unit radio buttons are stored when each one is initialized, so other code can
            // reach them later; if the sender is not a RadioButton, the field is set to null.
            _meterRadioButton = sender as RadioButton;
        }

        private void FeetRadioInitialized(object sender, EventArgs e)
        {
            _feetRadioButton = sender as RadioButton;
        }
        #endregion
    }
}
