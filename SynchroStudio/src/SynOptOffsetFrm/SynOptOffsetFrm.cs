/*
 * Runs a multi-pass offset optimization over a network from a modal dialog. Show restores the
 * saved settings from the current user's registry, fills the zone list and blocks in ShowDialog;
 * it then saves the controls again, whether or not a run took place. StartBtnClick saves the
 * controls and may first set cycle data to zero on signals. It then runs up to five passes, chosen
 * by the trackbar level as an index into the tables in SynOptOffsetFrmUnit, and checks for
 * cancellation between passes. The fields net, optOptions, optSpd and curZone carry state from
 * SaveCtls into the run, so Show must set net before any button is used.
 */
namespace SynOptOffsetFrm
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AdditionalClasses;
    using ATCLib;
    using CommonConstants;
    using CommonExceptionsUnit;
    using Microsoft.Win32;
    using OptimizationBaseClass;
    using SynErrorMemoFrm;
    using SynMainViewInterface;
    using SynNetworkSUnit;
    using SynProgressWindow;
    using SynchroStudio.Models.V12.Core;
    using static AdditionalClasses.DelphiFunctions;
    using static CommonConstants.CommonConstantsUnit;
    using static CommonExceptionsUnit.CommonExceptionsUnitUnit;
    using static GrapHelpUnit.GrapHelpUnitUnit;
    using static OptimizationBaseClass.OptimizationBaseClassUnit;
    using static SynErrorMemoFrm.SynErrorMemoFrmUnit;
    using static SynNetworkSUnit.SynNetworkSUnitUnit;
    using static SynOptOffsetFrm.SynOptOffsetFrmUnit;
    using static SynchroStudio.Models.V12.Core.EFlagsEnum;
    using static SynchroStudio.Models.V12.Core.FLSG_TimePlanType;
    using static SynchroStudio.Models.V12.Core.SIM_DataTypeEnum;

    public partial class TOptOffsetWnd : Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Network set by Show; every optimization and zone call goes through it.
        /// </summary>
        internal TSNetwork net;
        /// <summary>
        /// Bit flags built by SaveCtls: 1 when the split option radio index is above 0, 4 when the
        /// l/l checkbox is checked.
        /// </summary>
        internal int optOptions;
        /// <summary>
        /// Trackbar level, used as the index into the six-entry pass tables, so it has to stay
        /// within 0 to 5.
        /// </summary>
        internal int optSpd;
        /// <summary>
        /// Zone name, or "%any%" when the whole network is chosen; it is passed to every
        /// optimization call and to NodeInZone.
        /// </summary>
        internal string curZone = string.Empty;

        public TOptOffsetWnd()
        {
            this.InitializeComponent();
        }

        public void StartBtnClick(object Sender, RoutedEventArgs e)
        {
            var Abort = default(TProgressWindow);
            bool OptOff = false;
            // Saving first makes optOptions, optSpd and curZone match the controls before the
            // passes read them.
            SaveCtls();

            // This flag, like PreventUIUpdate below, is cleared in the finally block even if an
            // exception escapes.
            OptBase.InOffsetOpt = true;
            try {
                if (MainView != null) {
                    ((ISynMainView)MainView).PreventUIUpdate = true;
                }
                // The progress window lives on another thread, so every access to it goes through
                // its Dispatcher.
                Abort = (this).RunWindowInDifferentThread<TProgressWindow>();
                OptOff = false;
                try
                {
                    if ((optOptions & 1) == 1)
                    {
                        OptSpiltsClick();
                    }
                    Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                    // A pass whose table entry is 0 is skipped. At level 1 only pass 1 runs, with
                    // step 10, before ImprovementOpt. At level 4 the run is step 40, CF 90, step
                    // 20, CF 70, step 10.
                    if (pass1step[optSpd] > 0)
                    {
                        // l/l optimization runs only when both the table entry for this level and
                        // the checkbox are true.
                        net.OptAllOffsets(Abort, pass1LdLg[optSpd] && LdLgChk.IsChecked.Value, curZone, pass1step[optSpd]);
                    }
                    // The passes are nested, so a cancel skips every later pass and ImprovementOpt
                    // as well.
                    if (!Abort.Dispatcher.Invoke(Abort.CheckForCancel))
                    {
                        Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                        if (pass2CF[optSpd] > 0)
                        {
                            // Coordination factors are refreshed once, before the first clustering
                            // pass only.
                            net.UpdateNodeApproachesCoordFactors(string.Empty);
                            // Clustering reuses pass 1's step, since no step table exists for the
                            // clustering passes; pass 4 likewise uses pass3step.
                            net.ClusterOptimize(Abort, pass2CF[optSpd], curZone, pass1step[optSpd]);
                        }
                        if (!Abort.Dispatcher.Invoke(Abort.CheckForCancel))
                        {
                            Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                            if (pass3step[optSpd] > 0)
                            {
                                net.OptAllOffsets(Abort, pass3LdLg[optSpd] && LdLgChk.IsChecked.Value, curZone, pass3step[optSpd]);
                            }
                            if (!Abort.Dispatcher.Invoke(Abort.CheckForCancel))
                            {
                                Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                                if (pass4CF[optSpd] > 0)
                                {
                                    net.ClusterOptimize(Abort, pass4CF[optSpd], curZone, pass3step[optSpd]);
                                }
                                if (!Abort.Dispatcher.Invoke(Abort.CheckForCancel))
                                {
                                    Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                                    if (pass5step[optSpd] > 0)
                                    {
                                        net.OptAllOffsets(Abort, pass5LdLg[optSpd] && LdLgChk.IsChecked.Value, curZone, pass5step[optSpd]);
                                    }
                                    if (!Abort.Dispatcher.Invoke(Abort.CheckForCancel))
                                    {
                                        Abort.Dispatcher.Invoke(() => Abort.Title = string.Empty);
                                        // A true result later moves focus to the error memo
                                        // window.
                                        OptOff = net.ImprovementOpt(Abort, curZone, LdLgChk.IsChecked.Value);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception E)
                {
                    // The message goes to PrepareAndRaiseException at critical level. The lines
                    // after it force the transaction closed with efForceOut and clear any wait
                    // cursor left by OptSpiltsClick.
                    PrepareAndRaiseException(E.Message, "TOptOffsetWnd.StartBtnClick", CommonExceptionsUnit.TExceptionLevel.elCritical);
                    var flags = default(SetOf<EFlagsEnum>);
                    flags.Add(EFlagsEnum.efForceOut);
                    net.EndTrans(flags);
                    Mouse.OverrideCursor = null;
                }
                // The progress window is closed on its own thread, whether the run finished, was
                // cancelled or failed.
                Abort.Dispatcher.Invoke(() =>
                {
                    Abort.Close();
                });
                if (OptOff)
                {
                    ErrorMemoWnd.Focus();
                }
            } finally {
                if (MainView != null) {
                    ((ISynMainView)MainView).PreventUIUpdate = false;
                }
                OptBase.InOffsetOpt = false;
            }
            // Ends the modal loop, so Show resumes and runs SaveCtls.
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Rebuilds the five pass labels for the selected level and hides any pass whose step or CF
        /// entry is 0. Show also calls it directly, with a null argument, which it does not read.
        /// </summary>
        public void TrackBar1Change(object Sender, RoutedPropertyChangedEventArgs<double> e)
        {
            optSpd = (int)TrackBar1.Value;
            pass1.Visibility = pass1step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
            pass1.Content = "Pass 1, offset";
            if (pass1LdLg[optSpd])
            {
                pass1.Content = pass1.Content + " and l/l optimization";
            }
            // Integer division: a table step of 40 is shown as 4. Every table value is a multiple
            // of 10, so nothing is lost.
            pass1.Content = pass1.Content + ", step " + dStr((pass1step[optSpd] / 10));
            pass2.Visibility = pass2CF[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
            // The label shows pass 1's step, as the run does, and a fixed CF text that matches
            // pass2CF.
            pass2.Content = "Pass 2, clustering offset optimization, step " + dStr(pass1step[optSpd] / 10) + ", CF 90";
            pass3.Visibility = pass3step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
            pass3.Content = "Pass 3, offset";
            if (pass3LdLg[optSpd])
            {
                pass3.Content = pass3.Content + " and l/l optimization";
            }
            pass3.Content = pass3.Content + ", step " + dStr((pass3step[optSpd] / 10));
            pass4.Visibility = pass4CF[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
            pass4.Content = "Pass 4, clustering offset optimization, step " + dStr(pass3step[optSpd] / 10) + ", CF 70";
            pass5.Visibility = pass5step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
            pass5.Content = "Pass 5, offset";
            if (pass5LdLg[optSpd])
            {
                pass5.Content = pass5.Content + " and l/l optimization";
            }
            pass5.Content = pass5.Content + ", step " + dStr(pass5step[optSpd] / 10);
        }

        /// <summary>
        /// Copies the controls into the fields, the registry, the network's current zone and
        /// OptBase.UseOffsetWeight. Both StartBtnClick and Show call it.
        /// </summary>
        private void SaveCtls()
        {
            int optval = 0;
            RegistryKey RegKey = null;
            optval = 0;
            if (SplitOpt.GetRadioSelectedIndex() > 0)
            {
                optval |= 1;
            }
            if (LdLgChk.IsChecked == true)
            {
                optval |= 4;
            }
            optOptions = optval;
            optSpd = (int)TrackBar1.Value;
            // CreateSubKey opens the key if it exists and creates it otherwise, with write access.
            RegKey = Registry.CurrentUser.CreateSubKey(INISect).CreateSubKey("Optimize50", true);
            if (RegKey == null)
            {
                RegKey = Registry.CurrentUser.CreateSubKey(INISect).CreateSubKey("Optimize50", true);
            }

            RegKey.SetValue("OptLevel", optSpd);
            RegKey.SetValue("OPTIONS", optOptions);
            RegKey.SetValue("UseWeight", (bool)rbWeight.IsChecked);
            // The whole network is "%any%" in curZone but an empty string in net.mNetworkCurZone,
            // and Show tests the latter to pick the radio button.
            if (ZoneRad.IsChecked == true)
            {
                curZone = ZoneList.Text;
            }
            else
            {
                curZone = "%any%";
            }
            RegKey = null;
            if (ZoneRad.IsChecked == true)
            {
                net.mNetworkCurZone = ZoneList.Text;
            }
            else
            {
                net.mNetworkCurZone = string.Empty;
            }
            OptBase.UseOffsetWeight = (bool)rbWeight.IsChecked;
        }

        /// <summary>
        /// Inside one network transaction, sets value 0 for itCycle on each signal node in curZone
        /// whose time plan is not locked. The wait cursor is cleared in finally.
        /// </summary>
        private void OptSpiltsClick()
        {
            TCNode aCNode;
            int k;

            Mouse.OverrideCursor = Cursors.Wait;
            try {
                net.BeginTrans(true);
                // Node ids run from 1 to mMaxNodeId inclusive. Gaps return null and are skipped.
                for (k = 1; k <= net.mMaxNodeId; k++) {
                    try {
                        aCNode = net.NetNode(k);
                        if (aCNode == null) {
                            continue;
                        }
                        if (aCNode is TCSignal && net.NodeInZone(k, curZone) && !aCNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked) {
                            aCNode.SetNodeData((double)0, itCycle);
                        }
                    } catch (Exception E) {
                        PrepareAndRaiseException(E.Message, "TOptOffsetWnd.OptSpiltsClick");
                    }
                }
                net.EndTrans();
            } finally {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Entry point that binds the network, restores the settings and shows the dialog modally.
        /// The defaults are OPTIONS 12, OptLevel 2 and UseWeight false. 12 sets bits 4 and 8, and
        /// only bits 1 and 4 are tested here, so by default the l/l box is checked and the split
        /// radio is left unchanged.
        /// </summary>
        public void Show(TSNetwork a_net)
        {
            RegistryKey RegKey = null;
            net = a_net;
            RegKey = Registry.CurrentUser.CreateSubKey(INISect).CreateSubKey("Optimize50");
            OptBase.UseOffsetWeight = false;
            rbNoWeight.IsChecked = true;
            ZoneList.Items.SortDescriptions.Clear();
            net.ListZones(ZoneList);
            // An empty property name sorts the items by their own value, ascending.
            ZoneList.Items.SortDescriptions.Add(new SortDescription("",ListSortDirection.Ascending));
            // A non-empty current zone on the network selects the zone radio; otherwise the whole
            // network is selected.
            ZoneList.Text = net.mNetworkCurZone;
            if (net.mNetworkCurZone != string.Empty)
            {
                ZoneRad.IsChecked = true;
            }
            else
            {
                NetRad.IsChecked = true;
            }
            var options = (int)RegKey.GetValue("OPTIONS", 12);
            if ((options & 1) == 1)
            {
                SplitOpt.SetRadioSelectedIndex(1);
            }
            if ((options & 4) == 4)
            {
                LdLgChk.IsChecked = true;
            }
            TrackBar1.Value = Convert.ToDouble(RegKey.GetValue("OptLevel", 2));
            // Called directly so the labels match the restored level.
            TrackBar1Change(this, null);
            // The stored value is read back as a string and parsed by checkIfBool.
            rbWeight.IsChecked = checkIfBool(RegKey.GetValue("UseWeight", false).ToString());
            OptBase.UseOffsetWeight = rbWeight.IsChecked.Value;
            RegKey = null;
            ShowDialog();
            // Runs after the dialog closes, so the settings are saved even without a run.
            SaveCtls();
            this.Close();
        }
    }

    /// <summary>
    /// Parameter tables for levels 0 to 5, one entry per level. Step entries feed the offset
    /// passes, CF entries feed the clustering passes, and 0 skips a pass. Level 0 runs only pass 1
    /// with step 40; level 5 runs step 10, CF 90, step 10, CF 70, step 10.
    /// </summary>
    public class SynOptOffsetFrmUnit
    {
        public static readonly int[] pass1step = new int[] { 40, 10, 40, 20, 40, 10 };
        public static readonly bool[] pass1LdLg = new bool[] { true, true, true, true, true, true };
        public static readonly int[] pass2CF = new int[] { 0, 0, 90, 90, 90, 90 };
        public static readonly int[] pass3step = new int[] { 0, 0, 10, 10, 20, 10 };
        public static readonly bool[] pass3LdLg = new bool[] { true, true, false, true, false, true };
        public static readonly int[] pass4CF = new int[] { 0, 0, 0, 0, 70, 70 };
        public static readonly int[] pass5step = new int[] { 0, 0, 0, 0, 10, 10 };
        public static readonly bool[] pass5LdLg = new bool[] { true, true, true, true, true, true };
    }
}
