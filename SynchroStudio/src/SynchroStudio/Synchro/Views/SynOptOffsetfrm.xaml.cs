/*
 * Dialog that sets up and runs offset optimization for a network. Show loads saved choices from
 * the current user's registry "Optimize50" key, fills the zone list and opens the window modally.
 * StartBtnClick saves the controls, checks the license, and runs the network's OptimizeOffsets in
 * a progress window. Every pass setting is picked from the CommonConstants offset tables, using
 * the trackbar level optSpd as the index, and TrackBar1Change reads the same tables to label the
 * passes. SaveCtls writes the choices back both before a run and after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Enumerations;

using Microsoft.Win32;
using SynchroStudioCore.Synchro.Models.Optimization;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynOptOffsetfrm.xaml
    /// </summary>
    public partial class TOptOffsetWnd : Window
    {
        #region Data Members
        /// <summary>
        /// Network to optimize and read zones from; Show assigns it, and StartBtnClick and SaveCtls
        /// both dereference it.
        /// </summary>
        internal TSNetwork net;
        /// <summary>
        /// Bit flags built by SaveCtls: 1 means SplitOpt has a nonzero selection, 4 means LdLgChk
        /// is checked.
        /// </summary>
        internal int optOptions;
        /// <summary>
        /// Trackbar level used as an index into every CommonConstants offset table, so it must stay
        /// within their bounds.
        /// </summary>
        internal int optSpd;
        /// <summary>
        /// Zone handed to the optimizer: the zone list text, or "%any%" when the whole network is
        /// chosen.
        /// </summary>
        internal string curZone = string.Empty;
        #endregion Data Members

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public TOptOffsetWnd()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region public Method

        /// <summary>
        /// User clicked start button
        /// </summary>
        public void StartBtnClick(object Sender, RoutedEventArgs e)
        {
            SynErrorMemoWnd errorWindow;
            bool isLdLg;
            bool bMemo = false;

            // Saving first refreshes optOptions, optSpd and curZone for the settings below, and
            // stores them even if the license check then stops the run.
            this.SaveCtls();

            // License Check
            //--------------
            bool bNotAllowed = SynchroStudio.Common.SupportClasses.CommonLicensingUnit.NotAllowedForVersionMessage(true);
            // A refused license returns here, leaving the dialog open.
            if (bNotAllowed)
            {
                return;
            }

            try
            {
                // Read on the UI thread before the worker starts, because the lambda below runs on
                // a BackgroundWorker and must not touch WPF controls.
                isLdLg = LdLgChk.IsChecked.GetValueOrDefault();
                errorWindow = SynErrorMemoWnd.InitErrorCheckWindow(this, "Synchro Optimization: Errors and Warnings", "",
                    true);

                SynProgressWindow progress = new SynProgressWindow((sender, args) =>
                {
                    BackgroundWorker worker = sender as BackgroundWorker;
                    TSProject proj = net.project as TSProject;
                    // The result is captured into bMemo for the UI thread. For example, optSpd 2
                    // takes element 2 of each table, and optOptions 5 sets OptimizeSplits because
                    // 5 & 1 == 1.
                    bMemo = net.OptimizeOffsets(worker, errorWindow.ErrorCheck, new OptimizeOffsetsSettings
                    {
                        IsLdLg = isLdLg,
                        OptimizeSplits = (optOptions & 1) == 1,
                        Pass1LdLg = CommonConstants.OffsetsPass1LdLg[optSpd],
                        Pass1Step = CommonConstants.OffsetsPass1step[optSpd],
                        Pass2CF = CommonConstants.OffsetsPass2CF[optSpd],
                        Pass3LdLg = CommonConstants.OffsetsPass3LdLg[optSpd],
                        Pass3Step = CommonConstants.OffsetsPass3step[optSpd],
                        Pass4CF = CommonConstants.OffsetsPass4CF[optSpd],
                        Pass5LdLg = CommonConstants.OffsetsPass5LdLg[optSpd],
                        Pass5Step = CommonConstants.OffsetsPass5step[optSpd],
                        Zone = curZone
                    });

                    // On cancel, the latest undoable action on the project is undone, if there is
                    // one.
                    if (worker.CancellationPending)
                    {
                        if (proj.UndoManager.CanUndo())
                        {
                            proj.UndoManager.PerformUndo();
                        }
                    }
                });

                progress.Owner = Application.Current.MainWindow;
                // The wait cursor is reset in the finally block, even if the run throws.
                Mouse.OverrideCursor = Cursors.Wait;
                progress.RunInDialog();
                // When OptimizeOffsets returns true, the error memo window is brought forward.
                if (bMemo)
                {
                    SynErrorMemoWnd.ErrorMemoWnd.Focus();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Closing with DialogResult true returns control to ShowDialog in Show, which then
            // calls SaveCtls again.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Called when the track bar changes the value, update the UI
        /// </summary>
        public void TrackBar1Change(Object Sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the slider value, so the index is the whole-number level.
            this.optSpd = (int)TrackBar1.Value;
            // A pass with a step of 0 is hidden; Hidden, unlike Collapsed, keeps its layout space.
            this.pass1.Visibility = CommonConstants.OffsetsPass1step[this.optSpd] > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            this.pass1.Content = "Pass 1, offset";
            if (CommonConstants.OffsetsPass1LdLg[this.optSpd])
            {
                this.pass1.Content = pass1.Content + " and l/l optimization";
            }

            // The table step is shown divided by ten.
            this.pass1.Content = pass1.Content + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass1step[this.optSpd]/10);

            this.pass2.Visibility = CommonConstants.OffsetsPass2CF[this.optSpd] > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            // This label uses the Pass 1 step and the fixed text "CF 90"; OffsetsPass2CF only
            // decides whether the label is visible.
            this.pass2.Content = "Pass 2, clustering offset optimization, step " +
                                 GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass1step[this.optSpd]/10) +
                                 ", CF 90";

            this.pass3.Visibility = CommonConstants.OffsetsPass3step[this.optSpd] > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            this.pass3.Content = "Pass 3, offset";
            if (CommonConstants.OffsetsPass3LdLg[this.optSpd])
            {
                this.pass3.Content = this.pass3.Content + " and l/l optimization";
            }

            this.pass3.Content = pass3.Content + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass3step[this.optSpd]/10);

            this.pass4.Visibility = CommonConstants.OffsetsPass4CF[this.optSpd] > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            // As with pass 2, this label uses the Pass 3 step and fixed "CF 70" text, while
            // OffsetsPass4CF only decides visibility.
            this.pass4.Content = "Pass 4, clustering offset optimization, step " +
                                 GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass3step[this.optSpd]/10) +
                                 ", CF 70";

            this.pass5.Visibility = CommonConstants.OffsetsPass5step[this.optSpd] > 0
                ? Visibility.Visible
                : Visibility.Hidden;
            this.pass5.Content = "Pass 5, offset";
            if (CommonConstants.OffsetsPass5LdLg[this.optSpd])
            {
                this.pass5.Content = this.pass5.Content + " and l/l optimization";
            }

            this.pass5.Content = this.pass5.Content + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass5step[this.optSpd]/10);
        }

        #endregion public Method

        #region Private Methods
        private void SaveCtls()
        {
            int i = 0;
            RegistryKey INIF = null;

            i = 0;

            // Any selection index above 0 counts as split optimization.
            if (this.SplitOpt.GetRadioSelectedIndex() > 0)
            {
                i |= 1;
            }

            if (LdLgChk.IsChecked.GetValueOrDefault())
            {
                i |= 4;
            }

            optOptions = i;
            optSpd = (int)TrackBar1.Value;
            // CreateSubKey opens the key if it exists and creates it otherwise, writable; a null
            // result is tried once more.
            INIF = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("Optimize50", true);
            if (INIF == null)
            {
                INIF = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("Optimize50", true);
            }
            INIF.SetValue("OptLevel", optSpd);
            INIF.SetValue("OPTIONS", i);
            INIF.SetValue("UseWeight", this.rbWeight.IsChecked.Value);
            INIF = null;

            if (this.ZoneRad.IsChecked.GetValueOrDefault() == true)
            {
                curZone = this.ZoneList.Text;
            }
            else
            {
                // The network choice gives the optimizer "%any%", but stores an empty
                // mNetworkCurZone, which Show reads to check NetRad next time.
                curZone = "%any%";
            }

            this.net.mNetworkCurZone = (this.ZoneRad.IsChecked.GetValueOrDefault() == true)
                ? this.ZoneList.Text
                : string.Empty;

            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = this.rbWeight.IsChecked.Value;
        }

        /// <summary>
        /// Show the optimize offset dialog window
        /// </summary>
        /// <param name="a_net">the network</param>
        public void Show(TSNetwork a_net)
        {
            RegistryKey INIF = null;

            this.net = a_net;

            INIF = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("Optimize50");
            // Weighting starts off and is then replaced by the stored "UseWeight" value further
            // down.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = false;
            this.rbNoWeight.IsChecked = true;

            // Sorting is cleared while ListZones fills the box, then restored ascending on the
            // items themselves (empty property name).
            this.ZoneList.Items.SortDescriptions.Clear();
            this.net.ListZones(this.ZoneList);
            this.ZoneList.Items.SortDescriptions.Add(new SortDescription("",ListSortDirection.Ascending));
            this.ZoneList.Text = this.net.mNetworkCurZone;

            if (this.net.mNetworkCurZone != string.Empty)
            {
                this.ZoneRad.IsChecked = true;
            }
            else
            {
                this.NetRad.IsChecked = true;
            }

            // The default 12 has bits 4 and 8 set; 12 & 1 is 0, so SplitOpt keeps its default, and
            // 12 & 4 is 4, so LdLgChk is checked. Bit 8 is not read here.
            int tempOptions = (int)INIF.GetValue("OPTIONS", 12);
            if ((tempOptions & 1) == 1)
            {
                this.SplitOpt.SetRadioSelectedIndex(1);
            }

            if ((tempOptions & 4) == 4)
            {
                this.LdLgChk.IsChecked = true;
            }

            // Default level is 2; the handler is then called directly, with null args it never
            // uses, so the pass labels match the loaded level.
            this.TrackBar1.Value = Convert.ToDouble(INIF.GetValue("OptLevel", 2));
            TrackBar1Change(this, null);
            // The registry value comes back as text and is converted to a bool by checkIfBool.
            this.rbWeight.IsChecked = DelphiFunctions.checkIfBool(INIF.GetValue("UseWeight", false).ToString());
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = this.rbWeight.IsChecked.Value;
            INIF = null;

            // Blocks until the window closes; afterwards the controls are saved again, whether the
            // user ran the optimization or not.
            this.ShowDialog();
            SaveCtls();
            this.Close();
        }
        #endregion Private Methods
    }
}
