/*
 * Runs the main window's ribbon and menu commands, plus its start-up and shutdown. Most command
 * handlers first call DoFrameSaveData to store pending edits from the open property frame. They
 * then open a dialog or pass the call to the shared map window gMapWnd, and several stop early
 * when a NetworkUnitUnit check refuses the action. Start-up runs on a BackgroundWorker that hands
 * each stage back to the UI thread with Dispatcher.Invoke and reports progress 1 to 10 to the
 * splash screen, whose bar maximum is 10. Closing saves the project and writes the ribbon layout
 * to the same SynchroRibbon.xml that start-up restores. The handlers share LoadedProject with its
 * ActiveNetwork and the selection held in FFrameNodeId and FFrameApproachId.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using AdditionalClasses;
using CommonConstants;
using MVVMControllerUnit;
using MVVMDefinitions;
using CommonScenarioDropdown;
using SynchroStudio.Models.V12.Core;
using SynTIAIntegrityThreadUnit;
using DevExpress.Xpf.Core;
using MetricLogging;

namespace SynMainFrm
{
    public partial class TfrmSynchroMain : ThemedWindow, SynMainViewInterface.ISynMainView, MainViewInterface.IMainView
    {
        /// <summary>
        /// Shared handler for the meter and feet radio buttons. It converts the whole active
        /// network and the anchor point to the other unit system, but only after the permission
        /// check and a Yes answer. Every refusal path calls SetFeetMetricRadio, so the buttons
        /// always end up showing the units the network really has.
        /// </summary>
        public void MetricFeetChanged(object sender, RoutedEventArgs e)
        {
            // Clicking the button that already matches the network's units does nothing, so no
            // prompt appears.
            if (sender == (object)_meterRadioButton && LoadedProject.ActiveNetwork.mIsMetric)
            {
                return;
            }

            if (sender == (object)_feetRadioButton && !LoadedProject.ActiveNetwork.mIsMetric)
            {
                return;
            }

            // If the permission check refuses, the buttons are reset so they don't show a unit
            // system that was never applied.
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
            {
                SetFeetMetricRadio();
                return;
            }

            // Pending frame edits are stored first so they are part of the data being converted.
            DoFrameSaveData();
            int AnswerVal;
            // The prompt names the target units: a metric network becomes feet and mph, otherwise
            // meters and kph.
            if (LoadedProject.ActiveNetwork.mIsMetric)
            {
                AnswerVal = MessageBox.Show("Convert units of existing file to feet and mph, are you sure?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk).GetHashCode();
            }
            else
            {
                AnswerVal = MessageBox.Show("Convert units of existing file to meters and kph, are you sure?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk).GetHashCode();
            }

            // Both sides are enum hash codes, which equal the enum values, so this tests for Yes.
            // No, or closing the box, restores the buttons and converts nothing.
            if (AnswerVal != MessageBoxResult.Yes.GetHashCode())
            {
                SetFeetMetricRadio();
                return;
            }

            // Both calls get the target system computed from mIsMetric before any conversion runs.
            // The anchor point goes first, while the network's flag still holds the old value.
            FTmpBingAnchorPoint.ConvertUnits(!LoadedProject.ActiveNetwork.mIsMetric);
            LoadedProject.ActiveNetwork.convertUnits(!LoadedProject.ActiveNetwork.mIsMetric);
        }

        /// <summary>
        /// Sets the two radio buttons from ActiveNetwork.mIsMetric. It does nothing while either
        /// button reference is still null.
        /// </summary>
        private void SetFeetMetricRadio()
        {
            if (_meterRadioButton != null && _feetRadioButton != null)
            {
                _meterRadioButton.IsChecked = LoadedProject.ActiveNetwork.mIsMetric;
                _feetRadioButton.IsChecked = !LoadedProject.ActiveNetwork.mIsMetric;
            }
        }

        /// <summary>
        /// Passes null event args, which CreateReport1Click never reads.
        /// </summary>
        private void BackstageCreateReport1Click(object Sender, EventArgs e)
        {
            CreateReport1Click(Sender, null);
        }

        /// <summary>
        /// Opens the report setup window with a report type chosen from the clicked ribbon button's
        /// name. A sender that is not a BarButtonItem, such as the backstage item, or an unlisted
        /// name leaves vReportType empty.
        /// </summary>
        public void CreateReport1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            int NodeID;
            string vReportType = string.Empty;
            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            DoFrameSaveData();
            SynReportSetupFrm.TfrmReportSetup frmReportSetup = new SynReportSetupFrm.TfrmReportSetup();
            {
                if (Sender is DevExpress.Xpf.Bars.BarButtonItem)
                {
                    if ((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbIntersection")
                    {
                        vReportType = "Intersection";
                    }
                    else
                    { 
                        if ((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbReportHCM2000")
                        {
                            vReportType = "HCM 2000";
                        }
                        else
                        {
                            if ((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbReportHCM2010")
                            {
                                vReportType = "HCM 2010 Signalized";
                            }
                            else
                            {
                                if ((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbReportHCM6th")
                                {
                                    vReportType = "HCM 6th Signalized";
                                }
                                else
                                {
                                    if ((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbReportHCM7th")
                                    {
                                        vReportType = "HCM 7th Signalized";
                                    }
                                    else
                                    {
                                        if (((Sender as DevExpress.Xpf.Bars.BarButtonItem).Name == "dxbReportTIA"))
                                        {
                                            vReportType = "Traffic Impact Analysis";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                frmReportSetup.ReportSelectionParameters = vReportType;
                // Only a node selected without an approach is passed on. For example, node 5 with
                // approach 0 gives NodeID 5, but node 5 with approach 2, or no selection, gives 0.
                if (FFrameNodeId != 0 && FFrameApproachId == 0)
                {
                    NodeID = FFrameNodeId;
                }
                else
                {
                    NodeID = 0;
                }

                // Close runs as soon as Show returns.
                frmReportSetup.Owner = this;
                frmReportSetup.Show(NodeID, LoadedProject.ActiveNetwork);
                frmReportSetup.Close();
            }
        }

        /// <summary>
        /// Optimizes the splits of the selected signal at its natural cycle length. It acts only
        /// when a node, not an approach, is selected and that node is a TCSignal.
        /// </summary>
        public void cycleOptClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            DoFrameSaveData();
            if (FFrameNodeId > 0 && FFrameApproachId == 0)
            {
                TCNode cNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
                if (!(cNode is TCSignal))
                {
                    return;
                }

                // A locked timing plan stops the optimization and puts a red message in the status
                // bar.
                if (cNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                {
                    SetStatus("Timings locked, value can't be changed", DelphiFunctions.ColorToInt(Colors.Red));
                    return;
                }

                (cNode.GetTimePlan() as SynTimePlansUnit.TSTimePlan).OptimizeSplits(cNode.GetTimePlan().timePlanScenario.mNaturalCycle);
            }
        }

        /// <summary>
        /// Data button clicks go through UTDFItemClickHelper with the same sender.
        /// </summary>
        public void DataBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
            return;
        }

        public void DetectorBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoShowPropForm(SynChildFormUnit.eChildWindow.cwDetector);
        }

        /// <summary>
        /// Stores frame edits, then opens the detector templates window modelessly, owned by the
        /// main window.
        /// </summary>
        public void DetectorTemplates1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            SynDetectTempFrm.TDetectTempWnd detectemp = new SynDetectTempFrm.TDetectTempWnd() { Owner = this };
            detectemp.Show();
        }

        public void dxbAddLinkcClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.AddLinkClick(Sender, e);
        }

        /// <summary>
        /// Opens the append dialog modally with the active network, GetCurrentI() and the current
        /// zone FCurrentZne.
        /// </summary>
        public void dxbAppendFilescClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            new SynAppendFrm.TfrmAppend() { Net = LoadedProject.ActiveNetwork, Int = GetCurrentI(), Zone = FCurrentZne, Owner = this }.ShowDialog();
        }

        public void dxbHandcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.HandToolClick(Sender);
        }

        /// <summary>
        /// Picks the HCM 2010 property form for the node at FFrameNodeId: a TSSignal, a roundabout
        /// TCUnsig or a stop-controlled TCUnsig. Each branch validates first, and on failure it
        /// logs under HCM2010_TYP and opens no form. A missing node or any other node type does
        /// nothing.
        /// </summary>
        public void actionLoadHCM2010Execute()
        {
            string Msg = string.Empty;
            SynUnsignalCalcUnit.THCMUnsigAnalysis UnalyzeStopInt = new SynUnsignalCalcUnit.THCMUnsigAnalysis();
            HCM2010SignalSupport.SignalHCM2010Support SignalSupport = new HCM2010SignalSupport.SignalHCM2010Support();
            var cNode = LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
            if (cNode == null)
            {
                return;
            }

            if (cNode is SynNodeSUnit.TSSignal)
            {
                SynNodeSUnit.TSSignal sig = (SynNodeSUnit.TSSignal)cNode;
                // The signal is passed by ref, and the returned message is empty on success. Any
                // text is logged and the form stays closed.
                Msg = SignalSupport.PerformComputation(ref sig, true);
                if (Msg != string.Empty)
                {
                    ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM2010_TYP, Msg);
                    return;
                }

                DoShowPropForm(SynChildFormUnit.eChildWindow.cwHCM2010AutoForm);
            }
            else if ((cNode is TCUnsig) && (cNode.nodeScenario.mUnsigNodeType == GrapHelpUnit.ControlTypeEnum.CIRCLE_CONTROLLER_TYPE))
            {
                HCM2010Roundabout.HCM2010_SIM_HCM2010Roundabout Roundabout = new HCM2010Roundabout.HCM2010_SIM_HCM2010Roundabout();
                // If SetRoundaboutNode rejects the node id, nothing opens and nothing is logged.
                if (Roundabout.SetRoundaboutNode(cNode.mNodeId))
                {
                    // Any non-empty result from the validity check is logged with this fixed
                    // two-lane message, not with the returned text.
                    if (Roundabout.IsValidHCM2010Roundabout((TCUnsig)cNode) != string.Empty)
                    {
                        ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM2010_TYP, "HCM 2010 Roundabout analysis is limited to a maximum of 2 lanes per approach.");
                        return;
                    }

                    DoShowPropForm(SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutPropertyForm);
                }
            }
            else if ((cNode is TCUnsig) && (cNode.nodeScenario.mUnsigNodeType == GrapHelpUnit.ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE))
            {
                // UNS_IntType, which is read right after, is set by this call, so it must come
                // first.
                UnalyzeStopInt.IsAllWayCheck((TCUnsig)cNode); // rechange Unsignal.IntType
                if (((TCUnsig)cNode).UNS_IntType == eUnsigType.uTooMany || ((TCUnsig)cNode).UNS_IntType == eUnsigType.uInvalidSign)
                {
                    ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM2010_TYP, "Not compliant with HCM 2010 AWSC/TWSC: " + Msg);
                    return;
                }

                // Lane counts are checked only after the control type has been accepted.
                if (!(UnalyzeStopInt.CheckLaneCount((TCUnsig)cNode)))
                {
                    ErrorLogFrm.ErrorLogFrmUnit.AddError(CommonConstants.CommonConstantsUnit.HCM2010_TYP, "No movement information to compute AWSC HCM 2010");
                    return;
                }

                // An all-way type opens the AWSC form; any other accepted type opens the TWSC
                // form.
                if (((TCUnsig)cNode).UNS_IntType == eUnsigType.uAllWay)
                {
                    DoShowPropForm(SynChildFormUnit.eChildWindow.cwHCM2010AWSCForm);
                }
                else
                {
                    DoShowPropForm(SynChildFormUnit.eChildWindow.cwHCM2010TWSCForm);
                }
            }
        }

        public void dxbLinkNamecClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.LinkNameClick(Sender, e);
        }

        /// <summary>
        /// Every move-node click is followed by a TIA integrity check.
        /// </summary>
        public void dxbMoveNodecClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.MoveNodeClick(Sender, e);
            SynTIAIntegrityThreadUnit.SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();
        }

        /// <summary>
        /// Both toggle states are set explicitly, so exactly one of pause and resume shows as
        /// checked.
        /// </summary>
        public void dxbPauseTimeTrackercClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            dxbResumeTimeTracker.IsChecked = false;
            dxbPauseTimeTracker.IsChecked = true;

            SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.DoPauseTimeTracker();
        }

        /// <summary>
        /// Only if the tracker opens for the project file is the network's disabled flag cleared to
        /// 0, the buttons enabled and tracking resumed.
        /// </summary>
        public void dxbRecordTimeTrackercClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.DoOpenTimeTracker(LoadedProject.FileName))
            {
                LoadedProject.ActiveNetwork.FTimeTrackerDisabled = 0;
                DoDisableTimeTrackerButtons(true, true);

                SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.DoResumeTimeTracker();
            }
        }

        public void dxbResumeTimeTrackervClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            dxbResumeTimeTracker.IsChecked = true;
            dxbPauseTimeTracker.IsChecked = false;

            SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.DoResumeTimeTracker();
        }

        /// <summary>
        /// Hides the main window and the scenario dropdown while the modal TIA window is open and
        /// shows a wait cursor during that time. The finally block restores the visibility, cursor
        /// and focus even if the TIA window throws.
        /// </summary>
        public void dxbTIAcClick(object Sender, RoutedEventArgs e)
        {
            SynTIAFrm.TfrmTIA TIAfrm = null;
            MetricLoggingUnit.DoLogMetric(TMetricType.mtAccess, "OpenTIA", "TIA Opened", "None");
            var oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The TIA data module is bound to the active network's ID, formatted with "B",
                // before the window is created.
                SynTIADM.SynTIADMUnit.dmTIA.ScenarioID = LoadedProject.ActiveNetwork.NetworkID.ToString("B");
                TIAfrm = new SynTIAFrm.TfrmTIA();
                TIAfrm.Owner = this;
                TIAfrm.Network = LoadedProject.ActiveNetwork;
                Visibility = Visibility.Hidden;
                CommonScenarioDropdownUnit.frmScenarioDropdown.Visibility = Visibility.Hidden;
                TIAfrm.ShowDialog();
            }
            finally
            {
                if (TIAfrm != null)
                {
                    TIAfrm.Close();
                }

                // These restore steps run on success and on failure, so the main window never
                // stays hidden.
                Visibility = Visibility.Visible;
                CommonScenarioDropdownUnit.frmScenarioDropdown.Visibility = Visibility.Visible;
                Mouse.OverrideCursor = oldCursor;
                Application.Current.DoEvents();
                Focus();
            }
        }

        /// <summary>
        /// Flips IsMapAnchored and tells the map window about the new mode. Slot 1 of FChildForms
        /// is cast with as, so if it holds no TMapWnd, only the flag changes.
        /// </summary>
        public void dxbAnchorMapClick(object Sender, RoutedEventArgs e)
        {
            IsMapAnchored = !IsMapAnchored;
            SynMapFrm.TMapWnd MapForm = (FChildForms[1] as SynMapFrm.TMapWnd);
            if (MapForm != null)
            {
                MapForm.MapQuickAccessFrmModeChange(IsMapAnchored);
            }
        }

        public void dxbTransformMapvClick(object Sender, RoutedEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.TranslateClick(Sender, e);
        }

        /// <summary>
        /// Builds a bounding box over every non-null node in slots 1 to mMaxNodeId. It pads the box
        /// by 200 on each side and runs CalcLineInfo on it before the map's zoom-all.
        /// </summary>
        public void dxbZoomAllcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            linecalc6.LineInfo lineInfo = new linecalc6.LineInfo();

            lineInfo.p1.x = 0;
            lineInfo.p1.y = 0;
            lineInfo.p1.z = 0;
            lineInfo.p2.x = 0;
            lineInfo.p2.y = 0;
            lineInfo.p2.z = 0;
            for (int i = 1; i <= LoadedProject.ActiveNetwork.mMaxNodeId; i++)
            {
                TCNode c_node = LoadedProject.ActiveNetwork.nodes[i];
                if (c_node != null)
                {
                    // A bound still equal to 0 counts as unset and takes the node's coordinate.
                    // For example, nodes at (100,300) and (500,50) give p1=(100,50) and
                    // p2=(500,300).
                    if ((c_node.mCNodePoint.x < lineInfo.p1.x) || (lineInfo.p1.x == 0))
                    {
                        lineInfo.p1.x = c_node.mCNodePoint.x;
                    }

                    if ((c_node.mCNodePoint.y < lineInfo.p1.y) || (lineInfo.p1.y == 0))
                    {
                        lineInfo.p1.y = c_node.mCNodePoint.y;
                    }

                    if ((c_node.mCNodePoint.x > lineInfo.p2.x) || (lineInfo.p2.x == 0))
                    {
                        lineInfo.p2.x = c_node.mCNodePoint.x;
                    }

                    if ((c_node.mCNodePoint.y > lineInfo.p2.y) || (lineInfo.p2.y == 0))
                    {
                        lineInfo.p2.y = c_node.mCNodePoint.y;
                    }
                }
            }

            // With padding, the example box becomes p1=(-100,-150) and p2=(700,500). The z values
            // stay 0.
            lineInfo.p1.x -= 200;
            lineInfo.p1.y -= 200;
            lineInfo.p2.x += 200;
            lineInfo.p2.y += 200;

            linecalc6.linecalc6Unit.CalcLineInfo(ref lineInfo);

            SynMapFrm.SynMapFrmUnit.gMapWnd.ZoomAllClick(Sender);
        }

        public void dxbZoomInvClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.ZoomInBtnClick(Sender);
        }

        public void dxbZoomOutcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.ZoomOutBtnClick(Sender);
        }

        public void dxbZoomScalecClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.ZoomScaleClick(Sender);
        }

        public void dxbZoomWincClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynMapFrm.SynMapFrmUnit.gMapWnd.ZoomWinClick(Sender);
        }

        /// <summary>
        /// Stores frame edits, then opens the phase templates window modelessly.
        /// </summary>
        public void EditEastWest1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            SynPhaseTempFrm.TPhaseTempWnd phaseTemp = new SynPhaseTempFrm.TPhaseTempWnd() { Owner = this };
            phaseTemp.Show();
        }

        /// <summary>
        /// The checker is built before the frame data is saved, but the check itself runs
        /// afterwards, on the whole active network.
        /// </summary>
        public void ErrorCheckClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynErrorCheckUnit.TSynchroErrorCheck errorCheck = new SynErrorCheckUnit.TSynchroErrorCheck("Synchro Check: Errors and Warnings", "", true);
            DoFrameSaveData();
            errorCheck.CheckSynchroForErrors(LoadedProject.ActiveNetwork, 0, "%any%");
        }

        private void BackstageExit1Click(object Sender, EventArgs e)
        {
            Exit1Click(Sender, null);
        }

        /// <summary>
        /// Stores frame edits before closing the window.
        /// </summary>
        public void Exit1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            Close();
        }

        /// <summary>
        /// Skipped entirely when IsSimTrafficLaunch is set. Otherwise a failed or refused file save
        /// cancels the close, and a successful one clears the autosave.
        /// </summary>
        public void FormCloseQuery(object Sender, CancelEventArgs e)
        {
            bool Cancel = e.Cancel;
            if (!IsSimTrafficLaunch)
            {
                DoFrameSaveData();
                if (!DoSynchroFileSave(false, null))
                {
                    e.Cancel = true;
                }
                else
                {
                    LoadedProject.ClearAutoSave();
                }

                // The local Cancel copies the save result and is passed by ref to the directory
                // cleanup. That local, not e.Cancel, decides whether the ribbon layout is written.
                Cancel = e.Cancel;

                DoDeleteAppDataDirectoryWithProcessID(Sender, ref Cancel);
                if (SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker != null)
                {
                    SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.DoCloseTimeTracker();
                }

                DoHideChildWindows();
                if (!Cancel)
                {
                    // The same path that FormCreateBackground restores the layout from at
                    // start-up.
                    string layoutFilePath = CommonConstantsUnit.SynchroCommonAppDataFolder() + "SynchroRibbon.xml";
                    dxRibbonMain.SaveLayout(layoutFilePath);
                }
            }
        }

        /// <summary>
        /// Shows the splash, owned by this window, with a progress maximum of 10, then starts
        /// FormCreateBackground on a BackgroundWorker. Each ReportProgress value updates the splash
        /// bar. The completion handler deals only with errors; on success the background routine
        /// hides the splash itself.
        /// </summary>
        public void FormCreate(object sender, RoutedEventArgs e)
        {
            SynSplashFrm.SynSplashFrmUnit.frmSplash.Owner = this;
            SynSplashFrm.SynSplashFrmUnit.frmSplash.Topmost = false;
            SynSplashFrm.SynSplashFrmUnit.frmSplash.Visibility = Visibility.Visible;
            SynSplashFrm.SynSplashFrmUnit.frmSplash.pb.Maximum = 10;

            var bw = new System.ComponentModel.BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.DoWork += new DoWorkEventHandler(FormCreateBackground);
            bw.ProgressChanged += new ProgressChangedEventHandler(SynSplashFrm.SynSplashFrmUnit.frmSplash.UpdateProgressBar);
            bw.RunWorkerCompleted += (s, args) =>
            {
                // If start-up throws, the splash is hidden and the exception message is shown.
                if (args.Error != null)
                {
                    SynSplashFrm.SynSplashFrmUnit.frmSplash.Hide();
                    MessageBox.Show(args.Error.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. Every UI access goes through Dispatcher.Invoke at Background
        /// priority, which blocks until the delegate has run, so the stages happen strictly in
        /// order. Progress is reported between stages.
        /// </summary>
        public void FormCreateBackground(object sender, DoWorkEventArgs e)
        {
            var worker = sender as System.ComponentModel.BackgroundWorker;
            Cursor oldCursor = Cursors.Arrow;

            string commd = string.Empty;
            string inistring = string.Empty;
            RegistryKey iniFile = null;

            string filePathAsInput = string.Empty;

            Dispatcher.Invoke(() =>
            {
                CheckForUpdates(false);

                dxRibbonMain.SelectedPage = dxRibbonMainHome;

                fInATMSNotificationThread = false;
                dtDateTimeOpened = DateTime.Now;

                // Already on the UI thread and at the default priority, this inner Invoke runs at
                // once, so dmMain is set before the steps that follow.
                Dispatcher.Invoke(() =>
                {
                    SynMainDM.TdmMain dm = new SynMainDM.TdmMain();
                    SynMainDM.SynMainDMUnit.dmMain = dm;
                    return dm;
                });

                DoToolbarFixRegistry();

                if (SynMainFrmUnit.sFileFromParameters != string.Empty)
                {
                    filePathAsInput = SynMainFrmUnit.sFileFromParameters;
                }

                // The controller calls UpdateUI back for ATMS integration model changes.
                MVVMOverlayController = TMVVMController.GetInstance();

                CommonConstantsUnit.MainView = this;
                MVVMOverlayController.SetUpdateUICallback(UpdateUI);
                MVVMOverlayController.AddToUpdateUIChanges(eModelID.mdlATMSIntegration);

                // The scenario dropdown is reused if it already exists. It is owned by this window
                // and stays hidden until the last stage.
                if (CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown == null)
                {
                    CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown = new CommonScenarioDropdown.TfrmScenarioDropdown();
                }

                CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown.Owner = this;
                CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown.ShowInTaskbar = false;
                CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown.ScenarioLabelUpdated += ScenarioLabelUpdated;
                CommonScenarioDropdown.CommonScenarioDropdownUnit.frmScenarioDropdown.Visibility = Visibility.Hidden;
            }, DispatcherPriority.Background);

            worker.ReportProgress(1);

            Dispatcher.Invoke(() =>
            {
                // These shared singletons are created before the project is built.
                SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker = new SynTimeTrackerFrm.TfrmTimeTracker();
                SynOptDM.SynOptDMUnit.dmSynOpt = new SynOptDM.TdmSynOpt();
                SynLoadDefaultsFrm.SynLoadDefaultsFrmUnit.gLoadDefaultsDlg = new SynLoadDefaultsFrm.TLoadDefaultsDlg();
                SynTIADM.SynTIADMUnit.dmTIA = new SynTIADM.TdmTIA();

                var layoutFilePath = CommonConstantsUnit.SynchroCommonAppDataFolder() + "SynchroRibbon.xml";
                // Restores the ribbon layout that FormCloseQuery saved at the last close.
                dxRibbonMain.RestoreLayout(layoutFilePath);
            }, DispatcherPriority.Background);

            worker.ReportProgress(2);

            // Initialize local variables
            FCurrentFormType = SynChildFormUnit.eChildWindow.cwNone;
            FUserFormType = SynChildFormUnit.eChildWindow.cwLane;

            worker.ReportProgress(3);

            // These field assignments run directly on the worker thread, not through the
            // dispatcher.
            FSelectedNodeIdList = new GrapHelpUnit.TIntegerValuesList();

            worker.ReportProgress(4);

            Dispatcher.Invoke(() =>
            {
                // The project is created first because the map interaction form and
                // gCurrentProject both need it and its ActiveNetwork.
                LoadedProject = new SynchroStudio.Synchro.TSProject(true);
                BingInteractionFrm.BingInteractionFrmUnit.frmBing = new BingInteractionFrm.TfrmBing(LoadedProject.ActiveNetwork, this);
                CommonConstants.CommonConstantsUnit.gCurrentProject = LoadedProject;
                FTmpBingAnchorPoint.Clear();
                FBackgroundLiveMapOffType = GrapHelpUnit.eBackgroundMapType.bmtNone;
            }, DispatcherPriority.Background);

            worker.ReportProgress(5);

            Dispatcher.Invoke(() =>
            {
                FCurrentRow = 1;
                FCurColApproachId = 1;
                FCurrentColLG = 4; //#define COL_LABEL 4
                // AppIdle runs every time the dispatcher queue becomes empty.
                Dispatcher.Hooks.DispatcherInactive += AppIdle;

                // Turns Help.File into a full path by prefixing the current directory.
                Help.File = Environment.CurrentDirectory + "\\" + Help.File;
                DoUpdateCaption();
                dxbVirtualController.IsEnabled = false;

                // A sorted, case-insensitive list that ignores duplicates, so adding the same bar
                // name twice keeps one entry.
                FBarVisibleList = new AdditionalClasses.TStringList();
                FBarVisibleList.Sorted = true;
                FBarVisibleList.Duplicates = AdditionalClasses.TStrings.Duplicate.IgnoreDup;
                FBarVisibleList.CaseSensitive = false;
                FFileType = 1;
            }, DispatcherPriority.Background);

            worker.ReportProgress(6);

            Dispatcher.Invoke(() =>
            {
                FLastFolder = CommonConstants.CommonConstantsUnit.DefaultFilePath();
            }, DispatcherPriority.Background);

            worker.ReportProgress(7);

            Dispatcher.Invoke(() =>
            {
                // Fixed size, centered on the splash. For example, a splash at Left 400 and Width
                // 600 gives Left = 400 + 300 - 701.5 = -1.5.
                Height = 779;
                Width = 1403;
                Left = SynSplashFrm.SynSplashFrmUnit.frmSplash.Left + (SynSplashFrm.SynSplashFrmUnit.frmSplash.Width / 2) - (Width / 2);
                Top = SynSplashFrm.SynSplashFrmUnit.frmSplash.Top + (SynSplashFrm.SynSplashFrmUnit.frmSplash.Height / 2) - (Height / 2);
            }, DispatcherPriority.Background);

            worker.ReportProgress(8);

            // Set inside the next Invoke and read after it returns, which works because Invoke
            // blocks.
            bool recovery = false;

            Dispatcher.Invoke(() =>
            {
                FRecentDocumentsController = DoCreateRecentDocumentsController();
                FSampleFilesController = DoCreateSampleFilesController();
                DoUpdateRecentFileList(FRecentDocumentsController);
                DoUpdateUserOptions();
                DoUpdateSampleFilesList(FSampleFilesController);

                ChildFormPanel.Visibility = Visibility.Visible;

                // The map opens as the side panel. InitTimeTracker starts false, so the tracker
                // starts only if a file loads below.
                DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwMap, 0, 0, false, CommonConstants.TFormView.fvSidePanel);
                LoadedProject.ActiveNetwork.InitTimeTracker = false;
                recovery = LoadedProject.CheckRecovery();
            }, priority: DispatcherPriority.Background);

            // There are three load paths. A recovered project only refreshes the toolbar. A file
            // given as a parameter is loaded, with a scenario chosen by GUID if one is given.
            // Otherwise the last file recorded in the registry is loaded.
            if (recovery)
            {
                Dispatcher.Invoke(() =>
                {
                    DoUpdateNetworkToolbar();
                }, priority: DispatcherPriority.Background);
            }
            else if (SynMainFrmUnit.sFileFromParameters != string.Empty)
            {
                worker.ReportProgress(9);

                Dispatcher.Invoke(() =>
                {
                    commd = SynMainFrmUnit.sFileFromParameters;
                    // A relative parameter path is resolved against the current directory.
                    commd = Path.GetFullPath(commd);

                    LoadedProject.LoadFile(commd, false, true);

                    if (SynMainFrmUnit.sScenarioFromParameters != string.Empty)
                    {
                        LoadedProject.SetActiveNetwork(DelphiFunctions.StringToGUID(SynMainFrmUnit.sScenarioFromParameters));
                    }

                    LoadedProject.ActiveNetwork.InitTimeTracker = true;

                    DoUpdateCaption();
                    DoUpdateNetworkToolbar();
                }, priority: DispatcherPriority.Background);
            }
            else
            {
                worker.ReportProgress(9);

                Dispatcher.Invoke(() =>
                {
                    // CreateSubKey opens the key or creates it. A missing "Current" value becomes
                    // an empty string through Convert.ToString, which leads to the defaults
                    // branch.
                    iniFile = Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect);
                    inistring = Convert.ToString(((RegistryKey)iniFile.CreateSubKey("Files60")).GetValue("Current"));
                    if (inistring != string.Empty)
                    {
                        LoadedProject.LoadFile(inistring, false, true);
                        LoadedProject.ActiveNetwork.InitTimeTracker = true;
                        DoUpdateCaption();
                        DoUpdateNetworkToolbar();
                    }
                    else
                    {
                        LoadedProject.ActiveNetwork.ClearAndSetDefaults();
                        DoUpdateNetworkToolbar();
                    }
                    iniFile = null;
                }, priority: DispatcherPriority.Background);
            }

            // Only the branches that load a file set InitTimeTracker, so the time tracker starts
            // only for a loaded file.
            Dispatcher.Invoke(() =>
            {
                if (SynMainFrmUnit.frmSynchroMain.LoadedProject.ActiveNetwork.InitTimeTracker)
                {
                    SynMainFrmUnit.frmSynchroMain.LoadedProject.ActiveNetwork.doInitTimeTracker(SynMainFrmUnit.frmSynchroMain.LoadedProject.FileName, false);
                }
            }, priority: DispatcherPriority.Background);

            worker.ReportProgress(10);

            // Final stage: show the dropdown, sync the tracker toggle, hide the splash and mark
            // the form as initialized.
            Dispatcher.Invoke(() =>
            {
                CommonScenarioDropdownUnit.frmScenarioDropdown.Visibility = Visibility.Visible;
                // The handler is detached while EditValue is set, so this sync doesn't fire it.
                // The value is the inverse of IsGlobalDisabled.
                miDisableTimeTracker.EditValueChanged -= miDisableTimeTrackerPropertiesEditValueChanged;
                miDisableTimeTracker.EditValue = !SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.IsGlobalDisabled;
                miDisableTimeTracker.EditValueChanged += miDisableTimeTrackerPropertiesEditValueChanged;
                pnlWarning.Visibility = Visibility.Visible;
                SynSplashFrm.SynSplashFrmUnit.frmSplash.Hide();
                _isFormInitialized = true;
                Application.Current.DoEvents();
                Focus();
            }, priority: DispatcherPriority.Background);
        }
    }
}
