/*
 * Click handlers for the main window's menus and ribbon, all working against the loaded project's
 * active network. One handler resets every stored user approval and user-changed flag for the
 * 2010, 6th and 7th HCM editions across all nodes, approaches and lane groups. Other handlers open
 * the optimisation, settings, partition and ring-and-barrier dialogs, print the current child
 * window, redo an edit, and route save requests. Where a handler calls DoFrameSaveData, it calls
 * it before it reads the network or opens a dialog. FFrameNodeId, FFrameApproachId,
 * FCurrentFormType and FChildFormIsFullScreen pick the node, approach, window and report that a
 * handler works on.
 */
#region Using

using SynReportUnit;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Interfaces;

#endregion

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMainFrm : SynchroStudioCore.Synchro.Interfaces.ISynMainView
    {
        /// <summary>
        /// Sets each user-approval flag for all three HCM editions back to false, on every node in
        /// the active network. Node, signal and approach flags are tested first and cleared only
        /// when true, so mNetworkIsChanged is raised only when at least one of them really changed.
        /// The lane-group headway flags further down are cleared without a test and never raise
        /// mNetworkIsChanged, so a network whose only set flags are headway flags is not marked as
        /// changed.
        /// </summary>
        public void mnuResetHCMWarningsClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            #region Project reset
            // Node ids are visited from 1 through mMaxNodeId inclusive. Id 0 is never visited, and
            // ids with no node are skipped by the null check below.
            for (var nodeId = 1; 
                nodeId <= this.LoadedProject.ActiveNetwork.mMaxNodeId; nodeId++)
            {
                // NetNode can return null for an id inside the range, so every step below is
                // guarded by the check on the next line.
                CoreNode node = this.LoadedProject.ActiveNetwork.NetNode(nodeId);
                if (node != null)
                {
                    // Each flag follows the same test-then-clear pattern. For example, if only
                    // mHCM6thUserApprovedIgnoreUTurns is true on node 5, that one block runs, the
                    // flag becomes false and the network is marked as changed once.
                    if (node.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        node.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }
                    if (node.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        node.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }
                    // HCM7th
                    if (node.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        node.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    if (node.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
                    {
                        node.nodeScenario.mHCM2010UserApprovedIgnoreUTurns = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    if (node.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                    {
                        node.nodeScenario.mHCM6thUserApprovedIgnoreUTurns = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    // HCM7th
                    if (node.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                    {
                        node.nodeScenario.mHCM7thUserApprovedIgnoreUTurns = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    // The explicit "== true" comparison gives the same result as the plain boolean
                    // tests used above it.
                    if (node.nodeScenario.mHCM2010UserApprovedOverlapModification == true)
                    {
                        node.nodeScenario.mHCM2010UserApprovedOverlapModification = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    if (node.nodeScenario.mHCM6thUserApprovedOverlapModification == true)
                    {
                        node.nodeScenario.mHCM6thUserApprovedOverlapModification = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    // HCM7th
                    if (node.nodeScenario.mHCM7thUserApprovedOverlapModification == true)
                    {
                        node.nodeScenario.mHCM7thUserApprovedOverlapModification = false;
                        this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                    }

                    // Turning-movement adjustment flags and permitted-protected conversion flags
                    // are read through SynSignal's nodeScenario, so only signal nodes have them
                    // reset. Other node types go straight on to the lane-group loop.
                    if (node is SynSignal)
                    {
                        if (((SynSignal)node).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                        {
                            ((SynSignal)node).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (((SynSignal)node).nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                        {
                            ((SynSignal)node).nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        // HCM7th
                        if (((SynSignal)node).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                        {
                            ((SynSignal)node).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (((SynSignal)node).nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                        {
                            ((SynSignal)node).nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected =
                                false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (((SynSignal)node).nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                        {
                            ((SynSignal)node).nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected =
                                false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        // HCM7th
                        if (((SynSignal) node).nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                        {
                            ((SynSignal) node).nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected =
                                false;
                            this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        // Approach slots 1 through 9 are scanned. Slot 0 of mApproachs is never
                        // read, and empty slots are skipped by the null check.
                        for (int appIndex = 1;
                            appIndex <= 9; appIndex++)
                        {
                            CoreApproach app = ((SynSignal) node).mApproachs[appIndex];
                            if (app != null)
                            {
                                // The shared left-right "thru" approval is kept per approach, so
                                // it is cleared approach by approach, for each of the three
                                // editions.
                                if (app.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                                {
                                    app.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR = false;
                                    this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                }

                                if (app.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                                {
                                    app.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR = false;
                                    this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                }

                                // HCM7th
                                if (app.approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                                {
                                    app.approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR = false;
                                    this.LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                }
                            }
                        }
                    }

                    // This loop runs for every node, signal or not, over the same approach slots 1
                    // to 9, and skips empty slots with continue.
                    for (var appIndex = 1;
                        appIndex <= 9; appIndex++)
                    {
                        if (node.mApproachs[appIndex] == null)
                        {
                            continue;
                        }

                        // The enum cannot be incremented directly, so it is cast to byte,
                        // increased by one and cast back. The loop covers every lane-group index
                        // from LN_U_TURN's byte value through 6 inclusive.
                        for (var lngrp = DirectionEnum.LN_U_TURN;
                            (byte) lngrp <= 6; lngrp = (DirectionEnum) ((byte) lngrp + 1))
                        {
                            // Lane-group slots can be empty. Only groups that exist have their
                            // twelve TWSC headway flags cleared, four for each edition.
                            if (node.mApproachs[appIndex].lngrps[(byte) lngrp] != null)
                            {
                                // These headway flags are assigned without reading them first and
                                // do not touch mNetworkIsChanged.
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM2010TWSC_UserChangedCriticalHeadway =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM2010TWSC_UserChangedCriticalHeadwayStage1 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM2010TWSC_UserChangedCriticalHeadwayStage2 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM2010TWSC_UserChangedFollowUpHeadway =
                                    false;

                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM6thTWSC_UserChangedCriticalHeadway =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM6thTWSC_UserChangedCriticalHeadwayStage1 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM6thTWSC_UserChangedCriticalHeadwayStage2 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM6thTWSC_UserChangedFollowUpHeadway =
                                    false;

                                // HCM7th
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM7thTWSC_UserChangedCriticalHeadway =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM7thTWSC_UserChangedCriticalHeadwayStage1 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM7thTWSC_UserChangedCriticalHeadwayStage2 =
                                    false;
                                node.mApproachs[appIndex].lngrps[(byte) lngrp].laneGroupScenario
                                        .mHCM7thTWSC_UserChangedFollowUpHeadway =
                                    false;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Opens the cycle-length optimiser for the active network. The handler stops at the
        /// licensing check, and again if the file save fails, so the optimiser only opens after the
        /// frame data and the project file have both been saved.
        /// </summary>
        public void NetOpt1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // The licensing helper is passed true and returns true when the action is not allowed.
            // In that case the handler exits before logging or saving anything.
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }
            this._log.Info((object)("Optimize Network Cycle Length - scenario: " + this.LoadedProject.ActiveNetwork.networkScenario.ScenarioName));
            // Frame data is pushed into the network before the file save, so the saved file
            // includes the edits from the current frame.
            this.DoFrameSaveData();
            // A false result from the save ends the handler, and SynOptCyclesFrm is then never
            // created.
            if (!this.DoSynchroFileSave(false, (string) null))
            {
                return;
            }
            // The dialog is owned by the main window and receives the active network through Show.
            new SynOptCyclesFrm()
            {
                Owner = (Window) this
            }.Show(this.LoadedProject.ActiveNetwork);
        }
        /// <summary>
        /// Follows the same gate, log, save, file-save and open sequence as NetOpt1Click, but opens
        /// the offset optimiser.
        /// </summary>
        public void NetworkOffsets1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }
            this._log.Info((object)("Optimize Network Offsets - scenario: " + this.LoadedProject.ActiveNetwork.networkScenario.ScenarioName));
            this.DoFrameSaveData();
            // As with the cycle optimiser, the offsets dialog opens only after the file save
            // reports success.
            if (!this.DoSynchroFileSave(false, (string) null))
            {
                return;
            }
            new SynOptOffsetFrm()
            {
                Owner = (Window)this
            }.Show(this.LoadedProject.ActiveNetwork);
        }

        /// <summary>
        /// Opens network settings with no licensing check and no file save. Only DoFrameSaveData
        /// runs first.
        /// </summary>
        public void NetworkSettings1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this._log.Info((object)"Network Settings");
            this.DoFrameSaveData();
            new SynNetSettingsFrm()
            {
                // The window passed to Show is the single application window with IsActive set.
                // SingleOrDefault returns null when no window is active and throws when more than
                // one reports IsActive.
                Owner = (Window)this
            }.Show(System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(y => y.IsActive), this.LoadedProject.ActiveNetwork);
        }

        /// <summary>
        /// Opens the partition dialog after the licensing check and DoFrameSaveData. Unlike the two
        /// optimiser handlers, it does not save the file first.
        /// </summary>
        public void PartitionNetwork1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }
            this._log.Info((object)("Optimize Partition Network - scenario: " + this.LoadedProject.ActiveNetwork.networkScenario.ScenarioName));
            this.DoFrameSaveData();
            new SynPartitionFrm()
            {
                Owner = (Window)this
            }.Show(this.LoadedProject.ActiveNetwork);
            // The status bar is cleared once Show has returned, with an empty text and 0 as the
            // second argument.
            this.SetStatus(string.Empty, 0);
        }
        /// <summary>
        /// Logs the current frame node id and scenario name, then asks DoShowPropForm to show the
        /// phase child window.
        /// </summary>
        public void PhaseBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this._log.Info((object)string.Format("Phase Settings - node: {0} scenario: {1}", (object)this.FFrameNodeId, (object)this.LoadedProject.ActiveNetwork.networkScenario.ScenarioName));
            this.DoShowPropForm(eChildWindow.cwPhase);
        }

        public void pnlWarningDblClick(object Sender, MouseButtonEventArgs e)
        {
            // Double-clicking the warning panel reruns the integrity check on the active network.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.LoadedProject.ActiveNetwork);
        }

        /// <summary>
        /// Opens the printer setup dialog for the main form after saving frame data.
        /// </summary>
        public void PrinterSetup1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this.DoFrameSaveData();
            try
            {
                PrintHelper.PrintSetup(SynMainFrmModel.frmSynchroMain);
            }
            catch (System.Exception e2)
            {
                // A failure is not shown directly. Its message goes to PrepareAndRaiseException
                // with the terminate level, tagged with this method's name and "Main".
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e2.Message, 
                    "SynMainFrm.PrinterSetup1Click", 
                    TExceptionLevel.elTerminate, 
                    "Main");
            }
        }
        /// <summary>
        /// Prints whatever child window is current. Map-style windows, and any report-capable
        /// window that is not full screen, print the map. Time-space windows print themselves. A
        /// full-screen report-capable window is sent through the report writer with a report type
        /// that matches the window. Window types not listed in the outer switch print nothing.
        /// </summary>
        public void PrintWindow1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // This handler is gated by the version-licensing check rather than the light-licensing
            // check used by the save and optimiser handlers.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }
            try
            {
                this._log.Info((object) "Print Window");
                this.DoFrameSaveData();
                switch (this.FCurrentFormType)
                {
                    // The map view and the three windows grouped with it all print through the
                    // shared map window.
                    case eChildWindow.cwMap:
                    case eChildWindow.MPS:
                    case eChildWindow.PHF2DMAN:
                    case eChildWindow.PHF2DSTREETS:
                        SynMapFrmModel.gMapWnd.PrintMapWindow(null, null);
                        break;
                    // The time-space and time-plan-plot windows are found in FChildForms by the
                    // current form type's integer value and cast to SynTimeSpaceFrm.
                    case eChildWindow.cwTimeSpace:
                    case eChildWindow.TimePlanPlot:
                        ((SynTimeSpaceFrm)this.FChildForms[(int) FCurrentFormType]).PrintTimeSpaceWindow(null, null);
                        break;
                    case eChildWindow.HCMLanes:
                    case eChildWindow.cwTiming:
                    case eChildWindow.TimePlan:
                    case eChildWindow.MEA:
                    case eChildWindow.cwLane:
                    case eChildWindow.LaneDes:
                    case eChildWindow.cwPhase:
                    case eChildWindow.ProtRoute:
                    case eChildWindow.HCMBICE:
                    case eChildWindow.HCMIntersectionSummary:
                    case eChildWindow.HCMMerge:
                    case eChildWindow.HCMDiverge:
                    case eChildWindow.HCMMEXP:
                    case eChildWindow.HCMQuickReport:
                    case eChildWindow.HCMSITSPEED:
                    case eChildWindow.HCMSummaryPopReport2:
                    case eChildWindow.Design:
                    case eChildWindow.HCMOutLanes:
                    case eChildWindow.HCM7thOutLanes:
                        // When the child window is not full screen, the map is printed instead of
                        // a report, and the break skips report building.
                        if (!this.FChildFormIsFullScreen)
                        {
                            SynMapFrmModel.gMapWnd.PrintMapWindow(null, null);
                            break;
                        }
                        // The report settings start from the values stored under the report
                        // registry key, are loaded by ReadFromIni, and are then narrowed to the
                        // current frame node and approach.
                        TReportInfo report = new TReportInfo((BaseClass) this.LoadedProject.ActiveNetwork,
                            GrapHelpUnitUnit.REGKEY_REPORT70);
                        report.ReadFromIni(false);
                        report.FReportNodeId = this.FFrameNodeId;
                        report.FReportApproachId = this.FFrameApproachId;
                        // Each window type replaces the stored report-type set with a set holding
                        // exactly one type. For example, cwTiming and TimePlan both become
                        // {TYPE__TIMING}. Design has no matching case here, so it keeps the set
                        // that ReadFromIni loaded.
                        switch (this.FCurrentFormType)
                        {
                            case eChildWindow.cwTiming:
                            case eChildWindow.TimePlan:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__TIMING
                                    };
                                break;
                            case eChildWindow.HCMLanes:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM__LANE_GROUP
                                    };
                                break;
                            case eChildWindow.MEA:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__LANE_SCREEN__MEA
                                    };
                                break;
                            case eChildWindow.cwLane:
                            case eChildWindow.LaneDes:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__LANE_SCREEN__LANE_DESIGN
                                    };
                                break;
                            case eChildWindow.cwPhase:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__PHASING
                                    };
                                break;
                            case eChildWindow.ProtRoute:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__PROTECTED_ROUTE
                                    };
                                break;
                            case eChildWindow.HCMIntersectionSummary:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM__SUMMARY
                                    };
                                break;
                            case eChildWindow.HCMBICE:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_URBAN_STREETS
                                    };
                                break;
                            case eChildWindow.HCMFreewaySegments:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_FWY_SEGMENTS
                                    };
                                break;
                            case eChildWindow.HCMMerge:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_RAMP__MERGE
                                    };
                                break;
                            case eChildWindow.HCMMEXP:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_MULTI_EXP
                                    };
                                break;
                            case eChildWindow.HCMDiverge:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_RAMP__DIVERGE
                                    };
                                break;
                            case eChildWindow.HCMInterchange:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_RAMPS_INTERCHANGE
                                    };
                                break;
                            case eChildWindow.HCMQuickReport:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_QUICK
                                    };
                                break;
                            case eChildWindow.HCMSummaryPopReport2:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM6_CMP
                                    };
                                break;
                            case eChildWindow.HCMSITSPEED:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM6_QUICK
                                    };
                                break;
                            case eChildWindow.HCMSummaryPopReport:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__HCM2010_CMP
                                    };
                                break;
                            // The HCM output-lanes window and its 7th-edition counterpart share
                            // one output-lanes report type.
                            case eChildWindow.HCMOutLanes:
                            case eChildWindow.HCM7thOutLanes:
                                report.FReportTypeSet =
                                    new SetOf<SynchroStudioCore.Common.SupportClasses.TReportType>
                                    {
                                        SynchroStudioCore.Common.SupportClasses.TReportType.TYPE__OUTPUT_LANES
                                    };
                                break;
                        }
                        // The report is passed by ref along with the active network. The using
                        // block disposes the writer once DoRunReport returns or throws.
                        using (SynTReportWriter writer = new SynTReportWriter(ref report, this.LoadedProject.ActiveNetwork))
                        {
                            // The report runs with an empty string and null as its arguments.
                            writer.DoRunReport(string.Empty, null);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from printing or from building the report is logged in full and
                // shown to the user as its message only. It is not rethrown, so the handler always
                // returns normally.
                this._log.Error((object)string.Format("Print Window error: {0}", (object) ex));
                System.Windows.MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// The metric flag is read before the redo runs, so UpdateAnchorAndUnitsRadios receives the
        /// value from before the redo. The integrity check then reruns on the network after the
        /// redo.
        /// </summary>
        public void Redo1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            bool IsMetric = this.LoadedProject.ActiveNetwork.mIsMetric;
            _log.Info("Redo");
            this.LoadedProject.UndoManager.PerformRedo();
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.LoadedProject.ActiveNetwork);
            UpdateAnchorAndUnitsRadios(IsMetric);
        }

        /// <summary>
        /// Opens the ring-and-barrier designer only when three conditions hold. A node must be in
        /// the frame with no approach selected, that node must be a signal, and its time plan must
        /// not be locked.
        /// </summary>
        public void RingandBarrierDesigner1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            // A node id of 0 means no node is selected, and a nonzero approach id means the frame
            // shows an approach instead of a node. The handler returns silently in both cases.
            if (FFrameNodeId == 0 || FFrameApproachId != 0)
            {
                return;
            }
            _log.Info("Ring and Barrier Designer - node: " + (object)FFrameNodeId + " scenario: " +
                      LoadedProject.ActiveNetwork.networkScenario.ScenarioName);
            // This cast throws if the node exists but is not a CoreIntersection. A null node
            // passes the cast and then fails the signal test on the next line.
            CoreIntersection coreIntersection = (CoreIntersection) LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            if (!(coreIntersection is CoreSignal))
            {
                return;
            }
            // When the time plan is locked, the designer is not opened. A timings-type entry is
            // added to the project error log instead.
            if (((CoreNode)coreIntersection).GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog
                    .AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_RING_BARRIER_MESSAGE);
                return;
            }
            new SynRingBarrFrm()
            {
                // The designer receives the node's own mNodeId, not the frame id variable, though
                // both refer to the same node here.
                Owner = (Window)this
            }.Show(((CoreNode)coreIntersection).mNodeId);
        }
        /// <summary>
        /// The backstage Save entry calls the ribbon Save handler with null event arguments.
        /// Save1Click does not read its arguments.
        /// </summary>
        public void BackstageSave1Click(object Sender, System.EventArgs e)
        {
            Save1Click(Sender, null);
        }
        /// <summary>
        /// Runs a plain save, but switches to Save As in two cases. The first is a project file
        /// that sits in the sample-files folder. The second is when
        /// CommonExceptions.ExceptionThrown is set. Neither case runs when the licensing check
        /// blocks the action.
        /// </summary>
        public void Save1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // The project's folder is lower-cased for a case-insensitive match. A project with no
            // file name gives an empty string here.
            string directoryName = string.IsNullOrEmpty(((CoreProject) this.LoadedProject).FileName) ? "" : Path.GetDirectoryName(((CoreProject) this.LoadedProject).FileName).ToLower();

            // A trailing backslash is added so the text matches the folder form used for the
            // sample-files comparison. For example, a file "C:\Data\Net.syn" gives "c:\data\", and
            // an empty name gives "\".
            if (!directoryName.EndsWith("\\"))
                directoryName += "\\";

            // The sample-files folder is lower-cased too. When the project lives there, the user
            // is sent to Save As, so the sample file itself is not saved over by a plain save.
            if (directoryName == CommonFolders.SampleFilesFolder().ToLower())
            {
                this.SaveAs1Click(Sender, (DevExpress.Xpf.Bars.ItemClickEventArgs) null);
            }
            else
            {
                // After an earlier exception has been recorded, the user sees the save message and
                // then Save As, instead of a plain save to the current file.
                if (CommonExceptions.ExceptionThrown)
                {
                    this._log.Error((object) ("Save Click exception: " + CommonConstants.ExceptionSaveMessage));
                    System.Windows.MessageBox.Show(CommonConstants.ExceptionSaveMessage, "Information",
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.SaveAs1Click(Sender, (DevExpress.Xpf.Bars.ItemClickEventArgs) null);
                }
                else
                {
                    // Plain save, with true as the first argument. bToBackup is set to true
                    // whatever DoSynchroFileSave returns.
                    this.DoSynchroFileSave(true, (string) null);
                    ((CoreProject) this.LoadedProject).bToBackup = true;
                }
            }
        }

        /// <summary>
        /// The backstage Save As entry calls the ribbon Save As handler with null event arguments.
        /// </summary>
        public void BackstageSaveAs1Click(object Sender, System.EventArgs e)
        {
            SaveAs1Click(Sender, null);
        }
        /// <summary>
        /// Calls the shared SaveAs with an empty Guid, false and an empty string, keeping the
        /// sender.
        /// </summary>
        public void SaveAs1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this.SaveAs(Sender, System.Guid.Empty, false, string.Empty);
        }
    }
}
