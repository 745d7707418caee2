/*
 * Collects cycle-length optimization settings in a modal WPF dialog, saves them under a
 * current-user registry key, and runs the optimization on the network passed to Show. The settings
 * cover the cycle range and step, how far to allow uncoordination, offset detail, sequence, half
 * cycles, phase weighting, zone scope and an optional timing file. Show loads the saved settings
 * and blocks in ShowDialog. The click handler checks the timing-file inputs, then SaveCtls copies
 * the controls into the fields and the registry, and OptimizeCycles reads those fields.
 * OptimizeCycles runs the network optimizer in a progress window and then restores the network's
 * original timing plans. The per-cycle results go either to a results dialog for manual choice or
 * to findCycle, which applies a cycle and runs a phase-order improvement pass.
 */
using Microsoft.Win32;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models.Optimization;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynOptCyclesFrm.xaml
    /// </summary>
    public partial class SynOptCyclesFrm : Window
    {

        /// <summary>
        /// The fields below are filled by SaveCtls from the controls and read by ManualBtnClick and
        /// OptimizeCycles, so SaveCtls must run before either reads them.
        /// </summary>
        internal bool mOptCycleWndOptSequence;
        internal int mOptCycleWndMinCyc;
        internal int mOptCycleWndMaxCyc;
        internal int mOptCycleWndIncrCyc;
        internal int mOptCycleWndOffsetDetail;
        /// <summary>
        /// SaveCtls sets this from UnCoordBox: index 0 gives 0, 1 gives 30, 2 gives 50 and any
        /// other index gives 70; 0 triggers the minimum-cycle warning in ManualBtnClick.
        /// </summary>
        internal int mAllowUnCoordFactor;
        /// <summary>
        /// Holds the selected zone name, or "%any%" when the whole network is chosen.
        /// </summary>
        internal string mOptCycleWndCurZone = string.Empty;
        /// <summary>
        /// Assigned in Show; the other handlers dereference it and assume Show has run first.
        /// </summary>
        internal SynNetwork mOptCycleWndNet;


        public SynOptCyclesFrm()
        {
            InitializeComponent();
        }
        public void ManualBtnClick(object Sender, RoutedEventArgs e)
        {
            // The timestamp is set on every click, even when a check below returns early.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetTimeStamp();
            if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming)
            {
                // The file name and plan name are only required when timing output is enabled.
                if (leTimingFile.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("Timing file name required.");
                    leTimingFile.Focus();
                    return;
                }

                if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan.Trim() == string.Empty)
                {
                    MessageBox.Show("Timing plan name required.");
                    lePlan.Focus();
                    return;
                }

                // Yes deletes the existing file and No keeps it; both continue to the
                // optimization. Cancel selects the name so it can be edited and stops.
                if (System.IO.File.Exists(leTimingFile.Text))
                {
                    var ret = MessageBox.Show("Delete existing timing file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                    if (ret == MessageBoxResult.Cancel)
                    {
                        leTimingFile.SelectAll();
                        leTimingFile.Focus();
                        return;
                    }
                    else if (ret == MessageBoxResult.Yes)
                    {
                        DelphiFunctions.DeleteFile(leTimingFile.Text);
                    }
                }
            }

            // This must run before the check below because it computes mAllowUnCoordFactor and
            // mOptCycleWndMinCyc from the controls.
            SaveCtls();
            if (mAllowUnCoordFactor == 0)
            {
                // The check only applies to the "Never" setting. When the network reports a
                // conflict for the chosen minimum cycle and zone, the user may cancel.
                if (mOptCycleWndNet.CheckMinCycleOptimizationRequirement(mOptCycleWndMinCyc, mOptCycleWndCurZone))
                {
                    var ret = MessageBox.Show("\"Never Uncoordinate\" was selected, however, one or more nodes have a minimum cycle length that exceeds the minimum optimization cycle." + Environment.NewLine + "Some nodes may be set to \"Uncoordinated\". Would you like to continue?", "Node type conversion", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (ret == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            try
            {
                // The file name is stored whether or not timing output is enabled.
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile = leTimingFile.Text;
                // The run is manual only when the click came from ManualBtn; any other sender
                // gives the automatic path.
                OptimizeCycles(Sender == ManualBtn);
            }
            catch (System.Exception exception)
            {
                // Exceptions are routed through CommonExceptions instead of escaping the event
                // handler.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynOptCyclesFrm.ManualBtnClick", TExceptionLevel.GE_3_ERROR, "Main");
            }
        }

        /// <summary>
        /// Only the reference-phase option uses the value box, so it is cleared when another option
        /// is picked.
        /// </summary>
        public void optNoWeightClick(object Sender, RoutedEventArgs e)
        {
            edtRefPhase.Text = string.Empty;
        }

        public void optPhaseWeightClick(object Sender, RoutedEventArgs e)
        {
            edtRefPhase.Text = string.Empty;
        }

        /// <summary>
        /// Clamps the reference-phase value to the range 0.1 to 5 and pads it to end with a decimal
        /// digit.
        /// </summary>
        public void edtRefPhaseExit(object Sender, RoutedEventArgs e)
        {
            var tmpRefPhase = 0.0;
            // Text that cannot be parsed yields 0, which the clamp below turns into "0.1".
            tmpRefPhase = DelphiFunctions.StrToFloatDef(edtRefPhase.Text, 0);
            if (tmpRefPhase < 0.1)
            {
                edtRefPhase.Text = "0.1";
            }
            else if (tmpRefPhase > 5)
            {
                edtRefPhase.Text = "5.0";
            }

            // Padding turns a single digit such as "2" into "2.0" and a trailing point such as
            // "3." into "3.0". In-range text with another shape is left as typed.
            if (edtRefPhase.Text.Length == 1)
            {
                edtRefPhase.Text = edtRefPhase.Text + ".0";
            }
            else if (edtRefPhase.Text.Substring(edtRefPhase.Text.Length - 1) == ".")
            {
                edtRefPhase.Text = edtRefPhase.Text + "0";
            }
        }

        /// <summary>
        /// Clicking the value box selects its radio option.
        /// </summary>
        public void edtRefPhaseClick(object Sender, RoutedEventArgs e)
        {
            optRefPhase.IsChecked = true;
        }
        /// <summary>
        /// Picking the reference-phase option always resets the value to 1.0.
        /// </summary>
        public void optRefPhaseClick(object Sender, RoutedEventArgs e)
        {
            edtRefPhase.Text = "1.0";
        }

        public void btnBrowseClick(object Sender, RoutedEventArgs e)
        {
            leTimingFile.Text = SynOptDialogs.GetTimingFile(leTimingFile.Text);
        }

        public void cbWriteTimingClick(object Sender, RoutedEventArgs e)
        {
            UpdateWriteTiming();
        }

        /// <summary>
        /// Syncs the timing controls and the DatabaseSynOpt WriteTiming and Plan settings with the
        /// checkbox.
        /// </summary>
        private void UpdateWriteTiming()
        {

            var lsChoice = string.Empty;
            var lsPath = string.Empty;



            leTimingFile.IsEnabled = cbWriteTiming.IsChecked.Value;
            lePlan.IsEnabled = cbWriteTiming.IsChecked.Value;
            btnBrowse.IsEnabled = cbWriteTiming.IsChecked.Value;

            // GetFilename splits the current name into a path and a name, and the two are joined
            // back into the text box.
            SynOptDialogs.GetFilename(leTimingFile.Text, "Timing", ref lsPath, ref lsChoice);
            leTimingFile.Text = lsPath + lsChoice;
            // The plan box first shows the existing plan. When unchecked it keeps that text, even
            // though Plan is then cleared below.
            lePlan.Text = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan;

            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming = cbWriteTiming.IsChecked.Value;
            if (cbWriteTiming.IsChecked == false)
            {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = string.Empty;
            }
            else
            {
                // Enabling timing output always replaces the plan name with "OptCycle".
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = "OptCycle";
                lePlan.Text = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan;
            }
        }

        /// <summary>
        /// The plan name typed by the user is copied to DatabaseSynOpt when the box loses focus.
        /// </summary>
        public void lePlanExit(object Sender, RoutedEventArgs e)
        {
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = lePlan.Text;
        }

        /// <summary>
        /// Copies the dialog controls into the fields, sets the network's current zone and writes
        /// the settings to the registry for the next Show.
        /// </summary>
        private void SaveCtls()
        {
            mOptCycleWndMaxCyc = MaxCycle.OutputValue;
            mOptCycleWndMinCyc = MinCycle.OutputValue;
            mOptCycleWndIncrCyc = IncrCycle.OutputValue;
            mOptCycleWndOffsetDetail = OffsetOpts.SelectedIndex;
            mOptCycleWndOptSequence = Sequence.IsChecked.Value;

            int i = UnCoordBox.SelectedIndex;

            switch (i)
            {
                case 0:// Never 
                    mAllowUnCoordFactor = 0;
                    break;
                case 1:
                    mAllowUnCoordFactor = 30;
                    break;
                case 2:
                    mAllowUnCoordFactor = 50;
                    break;
                default: // always
                    mAllowUnCoordFactor = 70;
                    break;
            }

            // Two conventions for the whole network are used: the field gets "%any%", while the
            // network's own zone becomes an empty string.
            if (ZoneRad.IsChecked == true)
            {
                mOptCycleWndCurZone = ZoneList.Text;
            }
            else
            {
                mOptCycleWndCurZone = "%any%";
            }

            if (ZoneRad.IsChecked == true)
            {
                mOptCycleWndNet.mNetworkCurZone = ZoneList.Text;
            }
            else
            {
                mOptCycleWndNet.mNetworkCurZone = string.Empty;
            }

            // CreateSubKey opens the key or creates it. The null-conditional calls skip every
            // write if either key is null.
            using (RegistryKey iniKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)
                                            ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60))
            {
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MAXCYCLES, mOptCycleWndMaxCyc);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MINCYCLES, mOptCycleWndMinCyc);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_INCREMENT, mOptCycleWndIncrCyc);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_UNCOORD, UnCoordBox.SelectedIndex);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_HALF, HalfChk.IsChecked == true);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_PRESERVE, PreserveChk.IsChecked == true);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OFFSETS, OffsetOpts.SelectedIndex);
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_SEQ, Sequence.IsChecked == true);

                // Each weighting option stores its Tag when checked and 0 otherwise. Show looks
                // for 1, 2 and 3 under the three values.
                if (optNoWeight.IsChecked == true)
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTNOWEIGHT, System.Convert.ToInt32(optNoWeight.Tag));
                }
                else
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTNOWEIGHT, 0);
                }

                if (optRefPhase.IsChecked == true)
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTREFPHASE, System.Convert.ToInt32(optRefPhase.Tag));
                }
                else
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTREFPHASE, 0);
                }

                if (optPhaseWeight.IsChecked == true)
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT, System.Convert.ToInt32(optPhaseWeight.Tag));
                }
                else
                {
                    iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT, 0);
                }

                // The reference-phase text is stored as typed, not parsed.
                iniKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_EDREFPHASE, edtRefPhase.Text);
            }
        }
        /// <summary>
        /// Builds the optimizer input from the fields, runs the network optimization in a progress
        /// window, restores the network, then applies or offers the results.
        /// </summary>
        private void OptimizeCycles(bool bManual)
        {
            // The backup object goes to the worker through data, and the finally block restores
            // the network from it.
            var timePlansBackup = new TNetNodesTimePlans();
            SynNetwork currentNetwork = mOptCycleWndNet;

            // The result arrays start empty and are read back after the run. NodesMoeType has
            // MAX_NODE_ID + 1 slots so a node id can index it directly.
            var data = new OptimizeCyclesData()
            {
                IsHalfChk = HalfChk.IsChecked == true,
                IsPreserveChk = PreserveChk.IsChecked == true,
                IsManual = bManual,
                CyclesOptInfos = Array.Empty<TCicleOptimizationMOEInfo>(),
                OptimizedNetTimePlans = Array.Empty<TNetNodesTimePlans>(),
                NodesMoeType = new SIM_NodeMOEType[GrapHelpUnitUnit.MAX_NODE_ID + 1],
                TimePlansBackup = timePlansBackup,
                Iteration = 0,
                MaxIterations = 0
            };

            data.OptCycleWndMinCyc = mOptCycleWndMinCyc;
            data.OptCycleWndMaxCyc = mOptCycleWndMaxCyc;
            data.OptCycleWndIncrCyc = mOptCycleWndIncrCyc;
            data.AllowUnCoordFactor = mAllowUnCoordFactor;
            data.OptCycleWndOffsetDetail = mOptCycleWndOffsetDetail;
            data.OptCycleWndCurZone = mOptCycleWndCurZone;
            data.OptCycleWndOptSequence = mOptCycleWndOptSequence;

            // The licence check returns before the try block, so none of the cleanup in finally
            // runs and the status line is not cleared.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            try
            {
                // An odd increment with half cycles allowed only produces an information message;
                // the run still goes ahead.
                if ((mOptCycleWndIncrCyc & 1) == 1)
                {
                    if (HalfChk.IsChecked.Value)
                    {
                        var buttons = new SetOf<TMsgDlgBtn>();
                        buttons.Add(TMsgDlgBtn.mbOK);
                        SynCustMessage.MessageDlgAsk("Cycle Length Optimizer will not evaluate odd numbered cycle lengths\nwhen half cycles are allowed.", TMsgDlgType.mtInformation, buttons, 0, "OddHalf");
                    }
                }

                // This local function runs as the progress window's background work and captures
                // currentNetwork and data.
                void action(object sender, System.ComponentModel.DoWorkEventArgs e) => currentNetwork.OptimizeCycles(sender as System.ComponentModel.BackgroundWorker, data);
                var progressWnd = new SynProgressWindow(action) { Owner = Application.Current.MainWindow };

                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("OptCycles", "Optimizing Cycle Length.");
                // InOpt stays true until the finally block clears it.
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.InOpt = true;
                if (optNoWeight.IsChecked == true)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = System.Convert.ToInt32(optNoWeight.Tag);
                }
                else if (optRefPhase.IsChecked == true)
                {
                    // The weight is the StrToIntDef value of the text, defaulting to 1, multiplied
                    // by RefPhase10 of the same text.
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Weight = DelphiFunctions.StrToIntDef(edtRefPhase.Text, 1) * GrapHelpUnitUnit.RefPhase10(edtRefPhase.Text);
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = System.Convert.ToInt32(optRefPhase.Tag);
                }
                else if (optPhaseWeight.IsChecked == true)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = System.Convert.ToInt32(optPhaseWeight.Tag);
                }

                // The output store is connected and cleared before any timing file is created.
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Connect();
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Clear();
                if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.CreateTimingFile(currentNetwork, mOptCycleWndCurZone, SynDataListFrmUnit.DataAcc);
                }

                // RunInDialog blocks until the background work ends, and only then does finally
                // run.
                progressWnd.RunInDialog();
            }
            finally
            {
                // Iteration, read after the run, is the number of result entries to use. The
                // finally block also runs when setup or the run throws.
                var actualIteration = data.Iteration;

                // Restoring inside a transaction puts back the plans saved in the backup. The
                // results dialog or findCycle then applies any plan the user or findCycle chooses.
                currentNetwork.BeginTrans(false);
                currentNetwork.RestoreNetNodesTimePlans(timePlansBackup);
                currentNetwork.EndTrans();
                if (actualIteration > 0)
                {
                    // Only the first actualIteration entries are copied. With Iteration 3,
                    // elements 0 to 2 go into arrays of length 3.
                    var cicleOptimizationMOEInfos = new TCicleOptimizationMOEInfo[actualIteration];
                    var netNodesTimePlans = new TNetNodesTimePlans[actualIteration];

                    System.Array.Copy(data.CyclesOptInfos, 0, cicleOptimizationMOEInfos, 0, actualIteration);
                    System.Array.Copy(data.OptimizedNetTimePlans, 0, netNodesTimePlans, 0, actualIteration);

                    // The manual path lets the user choose in SynCyclesFrm; the automatic path
                    // lets findCycle choose. Either one returning true sets DialogResult to true,
                    // which closes this dialog.
                    if (bManual)
                    {
                        var dlg = new SynCyclesFrm() { Owner = Application.Current.MainWindow };
                        if (dlg.Show(currentNetwork, cicleOptimizationMOEInfos, netNodesTimePlans, timePlansBackup, mOptCycleWndCurZone))
                        {
                            DialogResult = true;
                        }
                    }
                    else
                    {
                        if (findCycle(currentNetwork, cicleOptimizationMOEInfos, netNodesTimePlans, timePlansBackup, mOptCycleWndCurZone))
                        {
                            DialogResult = true;
                        }
                    }
                }

                // Frees result entries up to MaxIterations inclusive. The loop is bounded by both
                // array lengths so it cannot index past either one.
                for (var i = 0; i <= data.MaxIterations && i < data.CyclesOptInfos.Length && i < data.OptimizedNetTimePlans.Length; i++)
                {
                    DelphiFunctions.FreeAndNil(ref data.CyclesOptInfos[i]);
                    DelphiFunctions.FreeAndNil(ref data.OptimizedNetTimePlans[i]);
                }

                if (timePlansBackup != null)
                {
                    DelphiFunctions.FreeAndNil(ref timePlansBackup);
                }

                (ErrorWindowReference.ErrorActivityLogWindow as ErrorActivityLogWindow)?.Activate();

                // The timing file is released only when timing output was on, matching the
                // condition under which it was created.
                if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FreeTimingFile();
                }
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.InOpt = false;
            }

            // The status line is cleared only when no exception escapes the try/finally.
            SynMainFrmModel.frmSynchroMain.SetStatus(string.Empty, 0);
        }
        /// <summary>
        /// Picks a cycle from the results, applies its plans through UpdatePlans, and then runs a
        /// phase-order improvement pass. The method returns UpdatePlans' result, whatever the
        /// improvement pass does.
        /// </summary>
        private bool findCycle(SynNetwork net, TCicleOptimizationMOEInfo[] cycles_opt_infos,
             TNetNodesTimePlans[] a_plans, TNetNodesTimePlans a_orig, string zones_scope)
        {
            var bMemo = false;

            // Sized MAX_NODE_ID + 1; findCycle2 fills it, and only its leading entries are used.
            var opt_data = new int[GrapHelpUnitUnit.MAX_NODE_ID + 1];

            net.findCycle2(cycles_opt_infos, opt_data, zones_scope);
            // Reads mCicleOptimizeZonesNumber from element 0, so cycles_opt_infos must be
            // non-empty. The caller guarantees this by calling only when actualIteration > 0.
            var result = net.UpdatePlans(opt_data.Take(cycles_opt_infos[0].mCicleOptimizeZonesNumber).ToArray(), cycles_opt_infos, a_plans, zones_scope);
            // The error window is created before the worker starts so ImprovementOpt can write to
            // its ErrorCheck.
            var errorWindow = SynErrorMemoFrm.InitErrorCheckWindow(this, "Synchro Optimization: Errors and Warnings", "", true);

            // The improvement pass runs in its own blocking progress window, and bMemo records its
            // boolean result.
            void action(object sender, System.ComponentModel.DoWorkEventArgs e) => bMemo = net.ImprovementOpt(sender as System.ComponentModel.BackgroundWorker, errorWindow.ErrorCheck, zones_scope, true);
            new SynProgressWindow(action) { Owner = Application.Current.MainWindow, Title = "Checking Phase Order Improvements" }
                    .RunInDialog();

            // When the pass returns true, the error memo window gets focus.
            if (bMemo)
            {
                SynErrorMemoFrm.ErrorMemoWnd.Focus();
            }

            return result;
        }

        /// <summary>
        /// Binds the dialog to a network, loads the saved settings and shows the dialog modally.
        /// All later handlers depend on this having set mOptCycleWndNet.
        /// </summary>
        public void Show(SynNetwork a_net)
        {
            mOptCycleWndNet = a_net;

            // The zone list is refilled from the network and sorted ascending. The network's
            // current zone is preselected, choosing the zone radio when it is non-empty and the
            // network radio otherwise.
            ZoneList.Items.SortDescriptions.Clear();
            NetworkUIExtensions.ListZones(mOptCycleWndNet, ZoneList);
            ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
            ZoneList.Text = mOptCycleWndNet.mNetworkCurZone;

            if (mOptCycleWndNet.mNetworkCurZone != string.Empty)
            {
                ZoneRad.IsChecked = true;
            }
            else
            {
                NetRad.IsChecked = true;
            }

            using (RegistryKey iniKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)
                                             ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60))
            {
                // Missing values fall back to these defaults: max 150, min 50, increment 10,
                // uncoordination index 2 (factor 50), half cycles on, preserve off, offset index
                // 1, sequence on.
                MaxCycle.Value = (int)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MAXCYCLES, 150);
                MinCycle.Value = (int)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MINCYCLES, 50);
                IncrCycle.Value = (int)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_INCREMENT, 10);
                UnCoordBox.SelectedIndex = (int)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_UNCOORD, 2);
                HalfChk.IsChecked = DelphiFunctions.checkIfBool(iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_HALF, true).ToString());
                PreserveChk.IsChecked = DelphiFunctions.checkIfBool(iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_PRESERVE, false).ToString());
                OffsetOpts.SelectedIndex = (int)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OFFSETS, 1);
                Sequence.IsChecked = DelphiFunctions.checkIfBool(iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_SEQ, true).ToString());

                // The weighting options are tested in order and the first match is checked. If
                // none of the values matches, no weighting radio is set.
                if (1 == (int?)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTNOWEIGHT, 0))
                {
                    optNoWeight.IsChecked = true;
                }
                else if (2 == (int?)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTREFPHASE, 0))
                {
                    optRefPhase.IsChecked = true;
                }
                else if (3 == (int?)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT, 0))
                {
                    optPhaseWeight.IsChecked = true;
                }
                edtRefPhase.Text = (string)iniKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_EDREFPHASE, string.Empty);
            }
            // Timing output is always switched on when the dialog opens. Through UpdateWriteTiming
            // this also resets the plan name to "OptCycle".
            cbWriteTiming.IsChecked = true;
            UpdateWriteTiming();

            // ShowDialog blocks until the dialog closes, which happens when the user closes it or
            // a successful optimization sets DialogResult.
            ShowDialog();
            Close();
        }

    }
}
