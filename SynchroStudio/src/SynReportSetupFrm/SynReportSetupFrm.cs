/*
 * Lets the user pick which reports to produce for a network, set per-report options, headers,
 * fonts and graphics, and then print, preview or save the reports to a text file. Show is the
 * entry point: it loads saved settings into a TReportInfo, fills the controls through
 * DoSetupControls, and loops on ShowDialog, where each button sets ModalResult and hides or closes
 * the window so Show can copy the controls back, write the ini store and produce the output.
 * Checked tree leaves are marked by StateIndex 1, and each leaf's SelectedIndex is a bit position
 * in a 64-bit report mask, except the two TIA leaves, whose choice is kept as flags on the
 * network. Option panels are swapped by DoLoadPanel, which saves the outgoing panel through
 * DoSavePanel first, so FCurPanelReportType must always name the panel actually on screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using System.ComponentModel;

using SynchroStudio.Models.V12.Core;
using AdditionalClasses;

using CommonConstants;
using CommonEnumerations;

namespace SynReportSetupFrm
{
    /// <summary>
    /// Interaction logic for SynReportSetupFrm.xaml
    /// </summary>
  
    public partial class TfrmReportSetup : Window
    {
        /// <summary>
        /// SelectedIndex values of the two TIA leaves; these never enter the report bitmask and are
        /// carried by FReportWnNetwork.bDistReport and bImpacted instead.
        /// </summary>
        private const int TIADistReportIndex = 48;
        private const int TIAImpactedReportIndex = 49;
        /// <summary>
        /// Report types 0 through this value inclusive, seven in all, share the intersection
        /// options panel in DoShowPanel, DoLoadPanel and DoSavePanel.
        /// </summary>
        private const int LastIntReportIndex = 6;

        /// <summary>
        /// Set by the buttons before the window is hidden or closed; Show reads it after ShowDialog
        /// returns to decide whether to print, preview, save or stop. Window_Closing turns None
        /// into Cancel.
        /// </summary>
        public AdditionalClasses.TModalResult ModalResult { get; protected set; } = AdditionalClasses.TModalResult.Cancel;


        /// <summary>
        /// Used only by the save-to-file branch of Show, which sets a default file name before each
        /// showing.
        /// </summary>
        public Microsoft.Win32.SaveFileDialog SaveDialog1 = new Microsoft.Win32.SaveFileDialog { DefaultExt = "txt", Filter = "Text File|*.txt", OverwritePrompt = true, CheckPathExists = true, Title = "Save Report As" };
        internal SynColorSelFrm.TColorSel FColorSelect = new SynColorSelFrm.TColorSel();

        /// <summary>
        /// Report type whose options panel is on screen; DoSavePanel writes the controls back under
        /// this type, and the value rpt25 means there is nothing to save.
        /// </summary>
        internal SynReportUnit.TReportType FCurPanelReportType;
        internal bool FInExpand = false;
        /// <summary>
        /// Node value passed to Show; it is handed to FillNodeNamesList and, when nonzero, makes
        /// the intersection radio button the initial scope.
        /// </summary>
        internal int FLocalI;
        /// <summary>
        /// Network the reports are built for; set by Show and PrintHCMPedestrianReports before any
        /// control is filled, and its bDistReport and bImpacted flags carry the TIA choice.
        /// </summary>
        internal SynNetworkSUnit.TSNetwork FReportWnNetwork = null;
        /// <summary>
        /// Replaced in Show and PrintHCMPedestrianReports by one bound to the network and the
        /// "report70" settings section, and set to null when Show finishes.
        /// </summary>
        internal SynReportUnit.TReportInfo FReportInfo = new SynReportUnit.TReportInfo();

        /// <summary>
        /// Set once the header or graphics panel has been opened, so ApplyClick only copies those
        /// controls after the user could have seen them.
        /// </summary>
        internal bool FSaveHeader;
        internal bool FSaveGraphics;
        /// <summary>
        /// True when a TIA leaf is checked; PreviewClick uses it to skip the empty-selection
        /// message, since those leaves add nothing to the bitmask.
        /// </summary>
        internal bool FTIASelected = false;
        /// <summary>
        /// Text of a top-level tree node that Show preselects before the first showing; an empty
        /// string means no preselection.
        /// </summary>
        internal string FReportSelectionParameters = string.Empty;

        /// <summary>
        /// Two-entry working copies of the report fonts, index 0 for Button3 and Panel1 and index 1
        /// for the other font; DoSetFontName refreshes them and ApplyClick copies them back into
        /// FReportInfo.
        /// </summary>
        internal String[] FontNames = new String[2];
        internal int[] FontSizes = new int[2];
        internal System.Windows.FontStyle[] FontStyle = new System.Windows.FontStyle[2];
        internal System.Windows.FontWeight[] FontWeight = new System.Windows.FontWeight[2];

        /// <summary>
        /// Parallel arrays filled in the network's scenario order, so Show can map an entry of the
        /// sorted scenario list box back to its ID by name.
        /// </summary>
        internal System.Guid[] FScenarioIDs;
        internal string[] FScenarioNames;

        public TfrmReportSetup()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Runs the print setup dialog against the main window and prints straight away only when
        /// it returns true; any exception is handed to the common handler at critical level with
        /// its message.
        /// </summary>
        public void PrintSetup1_Click(object Sender, RoutedEventArgs e)
        {
            try
            {
                if(GrapHelpUnit.GrapHelpUnitUnit.PrintSetup(SynMainFrm.SynMainFrmUnit.frmSynchroMain))
                {
                    PrintReportClick(Sender, e);
                }
            }
            catch(Exception Exp)
            {
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(Exp.Message, "TfrmReportSetup.PrintSetup1_Click", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }


        }
        /// <summary>
        /// Requests a print preview. DoGetTreeSelected rebuilds the TIA flags from the tree, so the
        /// checks below see the current selection rather than an earlier one.
        /// </summary>
        public void PreviewClick(object Sender, RoutedEventArgs e)
        {
            string[] tmpheader = new string[0];

            ModalResult = AdditionalClasses.TModalResult.PrintPreview;
            // A zero mask means no ordinary report is checked. When only a TIA leaf is checked the
            // message is skipped and ModalResult falls back to None, so the window stays open
            // while the TIA reports still run below.
            if (DoGetTreeSelected() == 0) /** If there's no selection **/
            {
                if (!FTIASelected)
                {
                    System.Windows.MessageBox.Show("Please select a report to preview.");
                }
                ModalResult = AdditionalClasses.TModalResult.None;
            }
            if (FTIASelected == true)
            {
                if (FReportWnNetwork.bDistReport)
                {
                    // Nine header slots are allocated, but only indices 0 through 6 are filled
                    // from FReportInfo.header after macro expansion, so slots 7 and 8 stay null.
                    Array.Resize<string>(ref tmpheader, 9);
                    const string tmpString = "TIA Driveway Distribution Report";
                    for (int i = 0; i <= 6; i++) /** Check for #d3, #r3 and #h in header strings */
                    {
                        tmpheader[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(
                            FReportInfo.header[i],
                            tmpString);
                    } /** #d3, #r3 and #h are macros that are thought of as short names for Header Information */
                    // Passes false here, where PrintReportClick passes true for the same call.
                    SynReportSetupFrmUnit.frmTIAReports.DoDrivewayReport(false, tmpheader);
                }
                if (FReportWnNetwork.bImpacted)
                {
                    Array.Resize<string>(ref tmpheader, 9);
                    const string tmpString = "TIA Impacted Intersection Report";
                    for (int i = 0; i <= 6; i++) /** Check for #d3, #r3 and #h in header strings */
                    {
                        tmpheader[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(
                            FReportInfo.header[i],
                            tmpString);
                    } /** #d3, #r3 and #h are macros that are thought of as short names for Header Information */
                    // Both TIA reports can run in one click when both network flags are set.
                    SynReportSetupFrmUnit.frmTIAReports.DoImpactedReport(false, tmpheader);
                }
            }

            // Hiding ends the ShowDialog call in Show without closing the window, so the loop
            // there can show the same window again after the preview.
            if (ModalResult != AdditionalClasses.TModalResult.None)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Requests printing. Unlike PreviewClick, the TIA reports below are not gated on
        /// FTIASelected; they follow the network flags that DoGetTreeSelected has just rebuilt.
        /// </summary>
        public void PrintReportClick(object Sender, RoutedEventArgs e)
        {
            string[] tmpheader = new string[0];

            ModalResult = AdditionalClasses.TModalResult.Print;
            // Same empty-selection handling as in PreviewClick: a TIA-only choice leaves
            // ModalResult at None and the window open.
            if (DoGetTreeSelected() == 0) /** If there's no selection **/
            {
                if (!FTIASelected)
                {
                    System.Windows.MessageBox.Show("Please select a report to print.");
                }
                ModalResult = AdditionalClasses.TModalResult.None;
            }
            if (FReportWnNetwork.bDistReport)
            {
                Array.Resize(ref tmpheader, 9);
                const string tmpString = "TIA Driveway Distribution Report";
                for (int i = 0; i <= 6; i++) /** Check for #d3, #r3 and #h in header strings */
                {
                    tmpheader[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(
                        FReportInfo.header[i],
                        tmpString);
                } /** #d3, #r3 and #h are macros that are thought of as short names for Header Information */
                // true here, false in PreviewClick.
                SynReportSetupFrmUnit.frmTIAReports.DoDrivewayReport(true, tmpheader);
            }
            if (FReportWnNetwork.bImpacted)
            {
                Array.Resize(ref tmpheader, 9);
                const string tmpString = "TIA Impacted Intersection Report";
                for (int i = 0; i <= 6; i++) /** Check for #d3, #r3 and #h in header strings */
                {
                    tmpheader[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(
                        FReportInfo.header[i],
                        tmpString);
                } /** #d3, #r3 and #h are macros that are thought of as short names for Header Information */
                SynReportSetupFrmUnit.frmTIAReports.DoImpactedReport(true, tmpheader);
            }

            // Close rather than Hide: the Print branch in Show breaks out of its loop
            // unconditionally, so this window is not shown again, and Window_Closing keeps Print
            // because it only replaces None.
            if (ModalResult != AdditionalClasses.TModalResult.None)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Creates the colour picker and a maximised TIA report window kept in the shared
        /// frmTIAReports field, which PreviewClick, PrintReportClick and FormDestroy use, and
        /// clears any preselection text.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            FColorSelect = new SynColorSelFrm.TColorSel();
            SynReportSetupFrmUnit.frmTIAReports = new SynTIAReportFrm.TfrmTIAReport { WindowState = WindowState.Maximized };
            FReportSelectionParameters = string.Empty;
        }

        /// <summary>
        /// Rereads the settings passing true (Show passes false) and then refreshes every control
        /// from them, so unsaved edits in the controls are replaced.
        /// </summary>
        public void DefaultsClick(object Sender, RoutedEventArgs e)
        {
            FReportInfo.ReadFromIni(true);
            DoSetupControls();
        }

        /// <summary>
        /// Opens the colour picker on the first shading swatch; ApplyClick and Show later read the
        /// swatch fill back as a SolidColorBrush colour.
        /// </summary>
        public void Button5Click(object Sender, RoutedEventArgs e)
        {
            FColorSelect.Show(Shape1, SynColorSelFrm.TGridOrdering.go13x24);
        }

        public void Command4Click(object Sender, RoutedEventArgs e)
        {
            // Same as Button5Click for the second shading swatch.
            FColorSelect.Show(Shape2, SynColorSelFrm.TGridOrdering.go13x24);
        }

        /// <summary>
        /// Drops the colour picker and closes the shared TIA report window when one was created.
        /// </summary>
        public void FormDestroy(object Sender, RoutedEventArgs e)
        {
            FColorSelect = null;
            if (SynReportSetupFrmUnit.frmTIAReports != null)
            {
                SynReportSetupFrmUnit.frmTIAReports.Close();
            }
        }

        /// <summary>
        /// Saves settings without leaving the dialog: ModalResult ends at None, so hiding is not
        /// triggered and Show's loop does not act on it.
        /// </summary>
        public void ApplyClick(object sender, RoutedEventArgs e)
        {
            if (FSaveHeader == true)
            {
                FReportInfo.header[0] = Header0.Text;
                FReportInfo.header[1] = Header1.Text;
                FReportInfo.header[2] = Header2.Text;
                FReportInfo.header[3] = Header3.Text;
                FReportInfo.header[4] = Header4.Text;

                FReportInfo.header[5] = Header5.Text;
                FReportInfo.header[6] = Header6.Text;
                FReportInfo.header[7] = Header7.Text;
                // The page field text is parsed with dVal before it is stored.
                FReportInfo.page1 = GrapHelpUnit.GrapHelpUnitUnit.dVal(Page1.Text);
            }
            if (FSaveGraphics)
            {
                // The option set is rebuilt from an empty set so an unchecked box removes the
                // option rather than leaving an old one.
                FReportInfo.graphOptions = new AdditionalClasses.SetOf<SynReportImgUnit.TGraphOptionsEnum>();

                if (ShadeChk.IsChecked == true)
                {
                    FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goShading);
                }
                if (HCheck.IsChecked == true)
                {
                    FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goHLines);
                    /** Horizontal Lines is checked **/
                }

              
                FReportInfo.shadeColors[0] = ((System.Windows.Media.SolidColorBrush)(Shape1.Fill)).Color;
                FReportInfo.shadeColors[1] = ((System.Windows.Media.SolidColorBrush)(Shape2.Fill)).Color;

                // Copies both font entries, index 0 and 1, from the working arrays kept by
                // DoSetFontName and FontButton.
                for (int i = this.FontNames.GetLowerBound(0); i <= this.FontNames.GetUpperBound(0); i++)
                {
                    FReportInfo.FontNames[i] = this.FontNames[i];
                    FReportInfo.FontSizes[i] = this.FontSizes[i];
                    FReportInfo.FontStyles[i] = this.FontStyle[i];
                    FReportInfo.FontWeights[i] = this.FontWeight[i];
                }
                // Combo positions map 1 to black and white and 2 to no picture; anything else,
                // including -1 for no selection, means colour. DoSetupControls applies the inverse
                // mapping.
                switch (piccmb.SelectedIndex)
                {
                    case 1:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptBW;
                        break;
                    case 2:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptNoPic;
                        break;
                    default:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptColor;
                        break;
                }
            }
            FReportInfo.WriteToIni();
            const AdditionalClasses.TModalResult tmpModalResult = AdditionalClasses.TModalResult.None;
            ModalResult = tmpModalResult;
        }

        /// <summary>
        /// Checks the tree leaves whose bits are set in nSelected, the inverse of
        /// DoGetTreeSelected. The first match goes through DoTreeClick, which clears every state
        /// and makes it the only checked leaf; later matches go through DoTreeCtrlClick, which adds
        /// to that selection. For example nSelected = 33554436 (bits 2 and 25) checks leaf 2 alone
        /// and then adds leaf 25, in tree order.
        /// </summary>
        private void DoSetTreeSelected(long nSelected)
        {
            int nLength = 0;
            int tmpCnt = 0;
            for (int j = 0; j <= tvReport.Items.Count - 1; j++)/**  Check Syn Reports **/
            {
                if (((AdditionalClasses.DelphiTreeViewItem)tvReport.Items[j]).HasItems == true)
                {
                    foreach(AdditionalClasses.DelphiTreeViewItem tmpDelphiTreeViewItem in ((AdditionalClasses.DelphiTreeViewItem)tvReport.Items[j]).Items)
                    {
                        bool tmpSelect;
                        // TIA leaves are chosen from the network flags instead of the mask.
                        if (new int[] { TIADistReportIndex, TIAImpactedReportIndex }.Contains(tmpDelphiTreeViewItem.SelectedIndex))
                        {
                            tmpSelect = (tmpDelphiTreeViewItem.SelectedIndex == TIADistReportIndex && FReportWnNetwork.bDistReport)
                                || (tmpDelphiTreeViewItem.SelectedIndex == TIAImpactedReportIndex && FReportWnNetwork.bImpacted);
                        }
                        else
                        {
                            nLength++;
                            // Bits of a long run from 0 to 63; once more than 63 ordinary leaves
                            // have been counted, the rest of the current group is skipped. The
                            // count carries over between groups.
                            if (nLength > 63) /** quit looking if over 64 reports */
                            {
                                break;
                            }
                            int nIndex = (int)tmpDelphiTreeViewItem.SelectedIndex;
                            // Cleared before the bit test so an ordinary leaf whose bit is not set
                            // ends unchecked.
                            tmpDelphiTreeViewItem.StateIndex = 0;
                            // Example: nIndex 5 tests the bit 1L << 5 = 32.
                            tmpSelect = (nSelected & (Convert.ToInt64(1)) << nIndex) != 0;
                        }
                        if (tmpSelect)
                        {
                            tmpCnt++;
                            ((System.Windows.Controls.TreeViewItem)tmpDelphiTreeViewItem.Parent).IsExpanded = true;
                            FInExpand = false;
                            if (tmpCnt == 1)
                            {
                                DoTreeClick(tmpDelphiTreeViewItem);
                            }
                            else
                            {
                                DoTreeCtrlClick(tmpDelphiTreeViewItem);
                            }
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Fills every control from FReportWnNetwork and FReportInfo: scenarios, zones,
        /// intersections, arterials, checked reports, headers, display and graph options, and
        /// fonts. Show, PrintHCMPedestrianReports and DefaultsClick call it straight after
        /// ReadFromIni, so the controls show the settings just read.
        /// </summary>
        private void DoSetupControls()
        {
            lbScenarios.Items.Clear();
            lbScenarios.Items.SortDescriptions.Clear();
            // The arrays are sized to the scenario count and filled in network order; the list box
            // sort is added only afterwards, so the displayed order can differ from the array
            // order.
            Array.Resize<System.Guid>(ref this.FScenarioIDs, FReportWnNetwork.project.NetworkScenarios.Count);
            Array.Resize<string>(ref this.FScenarioNames, FReportWnNetwork.project.NetworkScenarios.Count);

            int tmpCounter = 0;
            foreach(var item in FReportWnNetwork.project.NetworkScenarios)
            {
                this.FScenarioIDs[tmpCounter] = item.NetworkID;
                this.FScenarioNames[tmpCounter] = item.networkScenario.ScenarioName;
                lbScenarios.Items.Add(item.networkScenario.ScenarioName);
                // Reference comparison: the scenario entry that is the network being reported on
                // is preselected.
                if(FReportWnNetwork == item)
                {
                    lbScenarios.SelectedIndex = tmpCounter;
                }
                tmpCounter++;
            }
            lbScenarios.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));

            // Setting rpt25 first makes the DoSavePanel call inside DoLoadPanel do nothing, so
            // stale panel controls are not written over the settings just read.
            FCurPanelReportType = SynReportUnit.TReportType.rpt25;

            // Starts with no options panel visible; a panel appears once the tree selection below
            // is applied.
            DoLoadPanel(SynReportUnit.TReportPanel.rpNone, SynReportUnit.TReportType.rpt25);

            ZoneList.Items.SortDescriptions.Clear();
            FReportWnNetwork.ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
            ZoneList.Text = FReportWnNetwork.mNetworkCurZone;

            FReportWnNetwork.FillNodeNamesList(this.IntList, this.FLocalI, "%any%",
                new AdditionalClasses.SetOf<SynchroStudio.Models.V12.Core.SIM_StatTypeEnumSetEnum>
                {
                    SynchroStudio.Models.V12.Core.SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE,
                    SynchroStudio.Models.V12.Core.SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE,
                    SynchroStudio.Models.V12.Core.SIM_StatTypeEnumSetEnum.NODE_NUM_STAT_TYPE
                },
                false);

            // Initial scope: intersection when a node value was passed, otherwise zone when the
            // network has a current zone, otherwise the whole network.
            if (this.FLocalI != 0)
            {
                IntRad.IsChecked = true;
            }
            else if (FReportWnNetwork.mNetworkCurZone != string.Empty)
            {
                ZoneRad.IsChecked = true;
            }
            else
            {
                NetRad.IsChecked = true;
            }

            AdditionalClasses.TStrings tmpTStrings = new AdditionalClasses.TStrings();
            FReportWnNetwork.ListArterials(tmpTStrings);

            ArtList.Items.Clear();
            ArtList.Items.SortDescriptions.Clear();
            artartList.Items.Clear();
            artartList.Items.SortDescriptions.Clear();

            // Each arterial name goes into both ArtList, used by the MOE panel, and artartList,
            // used by the arterial panel, as separate ListBoxItems, and both lists sort on
            // Content.
            foreach(Note tmpStr in tmpTStrings)
            {
                ArtList.Items.Add(new ListBoxItem() { Content = tmpStr.str});
                artartList.Items.Add(new ListBoxItem() { Content = tmpStr.str });
            }

            ArtList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));
            artartList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));

            // The saved report type set is converted to the 64-bit mask and applied to the tree;
            // the TIA leaves are checked from the network flags instead.
            DoSetTreeSelected(FReportInfo.SetReportTypeSetAsInt64(FReportInfo.FReportTypeSet));

            FInExpand = false;
            Header0.Text = FReportInfo.header[0];
            Header1.Text = FReportInfo.header[1];
            Header2.Text = FReportInfo.header[2];
            Header3.Text = FReportInfo.header[3];
            Header4.Text = FReportInfo.header[4];

            Header5.Text = FReportInfo.header[5];
            Header6.Text = FReportInfo.header[6];
            Header7.Text = FReportInfo.header[7];
            Page1.Text = GrapHelpUnit.GrapHelpUnitUnit.dStr(FReportInfo.page1);

            // Inverse of the combo mapping in ApplyClick and Show: black and white is position 1,
            // no picture 2, anything else 0.
            switch (FReportInfo.Display)
            {
                case CommonEnumerations.eReportDisplay.rptBW:
                    piccmb.SelectedIndex = 1;
                    break;
                case CommonEnumerations.eReportDisplay.rptNoPic:
                    piccmb.SelectedIndex = 2;
                    break;
                default:
                    piccmb.SelectedIndex = 0;
                    break;
            }

            ShadeChk.IsChecked =
                FReportInfo.graphOptions.Contains(SynReportImgUnit.TGraphOptionsEnum.goShading);
            HCheck.IsChecked = FReportInfo.graphOptions.Contains(SynReportImgUnit.TGraphOptionsEnum.goHLines);
            this.Shape1.Fill = new System.Windows.Media.SolidColorBrush(FReportInfo.shadeColors[0]);
            this.Shape2.Fill = new System.Windows.Media.SolidColorBrush(FReportInfo.shadeColors[1]);

            // Refreshes both font labels and, through DoSetFontName, the working font arrays.
            DoSetFontName(0);
            DoSetFontName(1);
        }

        /// <summary>
        /// Edits one of the two report fonts: index 0 when Button3 raised the event, 1 for any
        /// other sender. The dialog is seeded from FReportInfo; on OK the result is stored in
        /// FReportInfo, shown on the matching label and mirrored into the working arrays.
        /// </summary>
        public void FontButton(object Sender, RoutedEventArgs e)
        {
            int t;

            t = Sender == Button3 ? 0 : 1;

            AdditionalClasses.FontDialog dlg = new AdditionalClasses.FontDialog();

            dlg.Owner = this;
            dlg.FontInfo = new AdditionalClasses.FontInfo()
            {
                Font = new System.Windows.Media.Typeface(
                                    new System.Windows.Media.FontFamily(FReportInfo.FontNames[t]),
                                      FReportInfo.FontStyles[t],
                                      FReportInfo.FontWeights[t],
                                      System.Windows.FontStretches.Normal),
                FontSize = FReportInfo.FontSizes[t],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };

            if (dlg.ShowDialog() == true)
            {

                // The cast to int truncates the size, so a chosen 10.5 is stored as 10.
                FReportInfo.FontSizes[t] = (int)dlg.FontInfo.FontSize;
                FReportInfo.FontStyles[t] = dlg.FontInfo.Font.Style;
                FReportInfo.FontNames[t] = dlg.FontInfo.Font.FontFamily.ToString();
                FReportInfo.FontWeights[t] = dlg.FontInfo.Font.Weight;

                DoSetFontName(t);

                FontNames[t] = FReportInfo.FontNames[t];
                FontSizes[t] = FReportInfo.FontSizes[t];
                FontStyle[t] = FReportInfo.FontStyles[t];
                FontWeight[t] = FReportInfo.FontWeights[t];
            }
        }

        public void HeaderBtnClick(object Sender, RoutedEventArgs e)
        {
            // Showing the header panel also marks the headers for saving by ApplyClick.
            DoLoadPanel(SynReportUnit.TReportPanel.rpHeader, SynReportUnit.TReportType.rpt25);
            FSaveHeader = true;
        }

        public void GraphButtonClick(object Sender, RoutedEventArgs e)
        {
            // Showing the graphics panel also marks the graph options, colours and fonts for
            // saving by ApplyClick.
            DoLoadPanel(SynReportUnit.TReportPanel.rpGraphics, SynReportUnit.TReportType.rpt25);
            FSaveGraphics = true;
        }
        public void tvReportExpanding(object Sender, RoutedEventArgs e)
        {
            // Raised while a tree node expands; DoSetTreeSelected and DoSetupControls set the flag
            // back to false.
            FInExpand = true;
        }
        /// <summary>
        /// Space on a leaf makes it the only selection and Ctrl+Space adds or removes it; the key
        /// is ignored with no selected item or on a group node.
        /// </summary>
        public void tvReportKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (tvReport.SelectedItem is null)
            {
                return;
            }
            if (((DelphiTreeViewItem)tvReport.SelectedItem).HasItems == true)
            {
                return;
            }

            if (e.Key == Key.Space && System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control))
            {
                DoTreeCtrlClick((DelphiTreeViewItem)tvReport.SelectedItem);
                return;
            }
            else if (e.Key == Key.Space)
            {
                DoTreeClick((DelphiTreeViewItem)tvReport.SelectedItem);
            }
        }

        /// <summary>
        /// Resolves the clicked leaf by hit-testing the mouse position and walking up to the
        /// enclosing DelphiTreeViewItem; clicks on group nodes or on empty space do nothing.
        /// </summary>
        public void tvReportMouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e) {
            DelphiTreeViewItem nSelected = null;
            System.Windows.Media.Visual tmpVisual = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.HitTest(this.tvReport, e.GetPosition(this.tvReport))?.VisualHit;
            if (tmpVisual != null)
            {
                nSelected = tmpVisual.FindParent<DelphiTreeViewItem>();
            }
            if(nSelected != null)
            {
                if (((DelphiTreeViewItem)(nSelected)).HasItems == true)
                {
                    return;
                }

                if(((DelphiTreeViewItem)(nSelected)).SelectedIndex == TIADistReportIndex)
                {
                    FTIASelected = true;
                }
                if(((DelphiTreeViewItem)(nSelected)).SelectedIndex == TIAImpactedReportIndex)
                {
                    FTIASelected = true;
                }

                // Ctrl+click toggles the leaf within the current selection; a plain click makes it
                // the only selection.
                if (((System.Windows.Input.ModifierKeys)System.Windows.Input.Keyboard.Modifiers).HasFlag(System.Windows.Input.ModifierKeys.Control))
                {
                    DoTreeCtrlClick(nSelected);
                }
                else
                {
                    DoTreeClick(nSelected);

                    if (((DelphiTreeViewItem)(nSelected)).SelectedIndex == TIADistReportIndex)
                    {
                        FReportWnNetwork.bDistReport = true;
                    }
                    if (((DelphiTreeViewItem)(nSelected)).SelectedIndex == TIAImpactedReportIndex)
                    {
                        FReportWnNetwork.bImpacted = true;
                    }

                    // Recomputed from the network flags, which DoTreeClick changes only for a TIA
                    // leaf, so after an ordinary leaf the result depends on the flags left by
                    // earlier picks.
                    FTIASelected = FReportWnNetwork.bDistReport || FReportWnNetwork.bImpacted;
                }
            }
        }

        /// <summary>
        /// Scans the top-level tree items that have no children and returns true as soon as a
        /// second one with StateIndex 1 is found; DoTreeCtrlClick uses it to fall back to no
        /// options panel.
        /// </summary>
        private bool DoMultiTreeSelection()
        {
            bool result = false;
            DelphiTreeViewItem tmpPtr;
            int tmpCount = 0;
            for(int i = 0; i<= (tvReport.Items.Count - 1); i++)
            {
                tmpPtr = ((DelphiTreeViewItem)tvReport.Items[i]);
                if(tmpPtr.HasItems == false)
                {
                    if(tmpPtr.StateIndex == 1)
                    {
                        if(tmpCount > 0)
                        {
                            result = true;
                            break;
                        }

                        tmpCount = tmpCount + 1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reports whether another childless top-level item with the same parent as Node has
        /// StateIndex 1, and returns false at once when that parent is null. DoTreeCtrlClick uses
        /// it to decide whether unchecking Node also unchecks the parent.
        /// </summary>
        private bool DoIsSiblingSelected(DelphiTreeViewItem Node)
        {
            bool result = false;
            DelphiTreeViewItem tmpDelphiTreeViewItem = ((DelphiTreeViewItem)(object)Node.Parent);
            if (tmpDelphiTreeViewItem == null)
            {
                return result;
            }
            for (int i = 0; i <= (tvReport.Items.Count - 1); i++)
            {
                if (((DelphiTreeViewItem)((DelphiTreeViewItem)tvReport.Items[i])).HasItems == false)
                {
                    if (tvReport.Items[i] != Node)
                    {
                        var fmw = (DelphiTreeViewItem)(object)((DelphiTreeViewItem)((DelphiTreeViewItem)tvReport.Items[i])).Parent;
                        if (fmw == tmpDelphiTreeViewItem)
                        {
                            if (((DelphiTreeViewItem)tvReport.Items[i]).StateIndex == 1)
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get all selected, (** DOES NOT ** include Traffic Impact Analysis Reports
        /// Due to their Boolean Nature!).... 
        /// FReportWnNetwork.bDistReport and FReportWnNetwork.bImpacted
        /// get the TIA Selection
        /// </summary>
        /// <returns></returns>
        private long DoGetTreeSelected()
        {
            // Builds the mask of checked ordinary leaves, bit n standing for SelectedIndex n, and
            // along the way resets and rebuilds FTIASelected and the two network flags from the
            // checked TIA leaves. Example: checked leaves 2 and 25 give 4 + 33554432 = 33554436.
            // Callers depend on these side effects as well as on the result.
            long result = 0;
            FTIASelected = false;
            FReportWnNetwork.bDistReport = false;
            FReportWnNetwork.bImpacted = false;
            for (int i = 0; i <= (tvReport.Items.Count - 1); i++)    /**  Check Syn Reports **/
            {
                if (((DelphiTreeViewItem)tvReport.Items[i]).HasItems == true)
                {
                    foreach (DelphiTreeViewItem tmpDelphiTreeViewItem in ((DelphiTreeViewItem)tvReport.Items[i]).Items)
                    {
                        if (tmpDelphiTreeViewItem.StateIndex == 1)
                        {
                            if (new int[] { TIADistReportIndex, TIAImpactedReportIndex }.Contains(tmpDelphiTreeViewItem.SelectedIndex))
                            {
                                if (tmpDelphiTreeViewItem.SelectedIndex == TIADistReportIndex)
                                {
                                    FReportWnNetwork.bDistReport = true;
                                }
                                if (tmpDelphiTreeViewItem.SelectedIndex == TIAImpactedReportIndex)
                                {
                                    FReportWnNetwork.bImpacted = true;
                                }
                                FTIASelected = true;
                            }
                            else
                            {
                                // A SelectedIndex of 64 or more would wrap, since shifts on a long
                                // use only the low six bits of the count.
                                result |= Convert.ToInt64(1) << tmpDelphiTreeViewItem.SelectedIndex;
                            }
                        }
                    }
                }
            }

            long DoGetTreeSelected_ = result;
            return DoGetTreeSelected_;
        }

        /// <summary>
        /// Picks the options panel for a report index: 0 to LastIntReportIndex get the intersection
        /// panel, rptArt the arterial panel, rptNet1 and rptNet2 the MOE panel, rptFile1 and
        /// rptFile2 the MOE panel with scenarios, and any other value, including -1, no panel with
        /// rpt25.
        /// </summary>
        private void DoShowPanel(int nIndex)
        {
            SynReportUnit.TReportType tmpReportType = SynReportUnit.TReportType.rptInt1;

            tmpReportType = (SynReportUnit.TReportType)nIndex;
            // See if it's any of the Intersection or Arterial Report options.. otherwise go to MOE...
            if ((int)tmpReportType >= 0 && (int)tmpReportType <= LastIntReportIndex)
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpInt, tmpReportType);
                return;
            }
            else if (tmpReportType == SynReportUnit.TReportType.rptArt)
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpArt, tmpReportType);
                return;
            }
            else if (new int[] { (int)SynReportUnit.TReportType.rptNet1, (int)SynReportUnit.TReportType.rptNet2 }.Contains((int)tmpReportType))
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpMOE, tmpReportType);
                return;
            }
            else if (new int[] { (int)SynReportUnit.TReportType.rptFile1, (int)SynReportUnit.TReportType.rptFile2 }.Contains((int)tmpReportType))
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpMOEFile, tmpReportType);
                return;
            }
            else
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpNone, SynReportUnit.TReportType.rpt25);
            }
        }

        /// <summary>
        /// Makes Node the only checked leaf. Every top-level item and its direct children are set
        /// to StateIndex 0 first, so for a leaf directly under a top-level item the toggle test
        /// sees 0 and the leaf and its parent end at 1. A TIA leaf sets exactly one of the two
        /// network flags; for other leaves only FTIASelected is cleared. The matching options panel
        /// is then shown.
        /// </summary>
        private void DoTreeClick(DelphiTreeViewItem Node)
        {
            if (Node == null)
            {
                return;
            }
            if (((DelphiTreeViewItem)((DelphiTreeViewItem)Node)).HasItems == true)
            {
                return;
            }
            foreach (var tmpItem in tvReport.Items)    /** Mutually Exclusive, Unselect All First **/
            {
                ((DelphiTreeViewItem)tmpItem).StateIndex = 0;
                if (((DelphiTreeViewItem)((DelphiTreeViewItem)tmpItem)).HasItems == true)
                {
                    foreach (var tmpInnerItem in ((DelphiTreeViewItem)tmpItem).Items)
                    {
                        ((DelphiTreeViewItem)tmpInnerItem).StateIndex = 0;
                    }
                }
            }
            switch ((int)Node.SelectedIndex)
            {
                case TIADistReportIndex:
                case TIAImpactedReportIndex:
                    FTIASelected = true;
                    FReportWnNetwork.bDistReport = Node.SelectedIndex == TIADistReportIndex;
                    FReportWnNetwork.bImpacted = Node.SelectedIndex == TIAImpactedReportIndex;
                    break;
                default:
                    FTIASelected = false;
                    break;
            }
            if (Node.StateIndex != 1)
            {
                Node.StateIndex = 1;
                ((DelphiTreeViewItem)((DelphiTreeViewItem)Node).Parent).StateIndex = 1;
            }
            else
            {
                Node.StateIndex = 0;
                ((DelphiTreeViewItem)((DelphiTreeViewItem)Node).Parent).StateIndex = 0;
            }
            DoShowPanel(Node.SelectedIndex);
        }

        /// <summary>
        /// Adds Node to or removes it from the existing selection. Nothing happens when no leaf is
        /// checked yet, so the first pick has to come through DoTreeClick.
        /// </summary>
        protected void DoTreeCtrlClick(DelphiTreeViewItem Node)
        {
            int nSelectedIndex = 0;
            DelphiTreeViewItem nSelected = null;
            if (Node == null)
            {
                return;
            }
            if (Node.HasItems == true)
            {
                return;
            }
            DoGetFirstTreeSelection(ref nSelectedIndex, ref nSelected);
            if (nSelected == null)
            {
                return;
            }
            if (Node.StateIndex != 1)
            {
                Node.StateIndex = 1;
                ((DelphiTreeViewItem)((DelphiTreeViewItem)Node).Parent).StateIndex = 1;
            }
            else
            {
                Node.StateIndex = 0;
                // The parent stays checked while any sibling is still checked.
                if (DoIsSiblingSelected(Node) == false)
                {
                    ((DelphiTreeViewItem)((DelphiTreeViewItem)Node).Parent).StateIndex = 0;
                }
            }
            // When DoMultiTreeSelection reports more than one checked item, no options panel is
            // shown, since one panel cannot hold several reports' options.
            if (DoMultiTreeSelection())
            {
                DoLoadPanel(SynReportUnit.TReportPanel.rpNone, SynReportUnit.TReportType.rpt25);
                return;
            }
            // Reached only when DoMultiTreeSelection found at most one checked item.
            if (new int[] { TIADistReportIndex, TIAImpactedReportIndex }.Contains(Node.SelectedIndex))
            {
                FTIASelected = true;
                if (Node.SelectedIndex == TIADistReportIndex)
                {
                    FReportWnNetwork.bDistReport = true;
                }
                if (Node.SelectedIndex == TIAImpactedReportIndex)
                {
                    FReportWnNetwork.bImpacted = true;
                }
            }
            // The panel follows the first checked leaf; when none remains the index is -1 and
            // DoShowPanel falls back to no panel.
            DoGetFirstTreeSelection(ref nSelectedIndex, ref nSelected);
            DoShowPanel(nSelectedIndex);
        }

        /// <summary>
        /// Finds the first checked leaf in tree order, scanning only direct children of top-level
        /// items, and leaves nSelected null and nSelectedIndex -1 when none is checked.
        /// </summary>
        private void DoGetFirstTreeSelection(ref int nSelectedIndex, ref DelphiTreeViewItem nSelected)
        {
            nSelected = null;
            nSelectedIndex = -1;
            DelphiTreeViewItem tmpTreeViewItemParentPtr = null;
            for (int i = 0; i <= (tvReport.Items.Count - 1); i++)
            {
                tmpTreeViewItemParentPtr = ((DelphiTreeViewItem)tvReport.Items[i]);
                if (tmpTreeViewItemParentPtr.HasItems == true)
                {
                    foreach (DelphiTreeViewItem tmpDelphiTreeViewItem in tmpTreeViewItemParentPtr.Items)
                    {
                        if (tmpDelphiTreeViewItem.StateIndex == 1)
                        {
                            nSelected = tmpDelphiTreeViewItem;
                            nSelectedIndex = (int)tmpDelphiTreeViewItem.SelectedIndex;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps in options panel rp for report type rpt. DoSavePanel runs first, while
        /// FCurPanelReportType still names the outgoing type; setting FCurPanelReportType before
        /// that call would file the old controls under the new type.
        /// </summary>
        private void DoLoadPanel(SynReportUnit.TReportPanel rp, SynReportUnit.TReportType rpt)
        {
            int i = 0;
            int tmpCnt;
            DoSavePanel();
            // The scenario label and list show only for the two file report types, and only while
            // the MOE panel is visible.
            MOEPanel.Visibility = (rp == SynReportUnit.TReportPanel.rpMOE || rp == SynReportUnit.TReportPanel.rpMOEFile) ? Visibility.Visible : Visibility.Hidden;
            if(MOEPanel.Visibility == Visibility.Visible)
            {
                LabelScenario.Visibility = (rpt == SynReportUnit.TReportType.rptFile1 ||
                    rpt == SynReportUnit.TReportType.rptFile2) ? Visibility.Visible : Visibility.Hidden;
                lbScenarios.Visibility = LabelScenario.Visibility; /** Visibility is the same for both **/

            }
            IntPanel.Visibility = rp == SynReportUnit.TReportPanel.rpInt ? Visibility.Visible : Visibility.Hidden;
            ArtPanel.Visibility = rp == SynReportUnit.TReportPanel.rpArt ? Visibility.Visible : Visibility.Hidden;
            GraphicsPanel.Visibility = rp == SynReportUnit.TReportPanel.rpGraphics ? Visibility.Visible : Visibility.Hidden;
            HeaderPanel.Visibility = rp == SynReportUnit.TReportPanel.rpHeader ? Visibility.Visible : Visibility.Hidden;
            FCurPanelReportType = rpt;
            if ((int)rpt >= 0 && (int)rpt <= LastIntReportIndex)
            {
                // Intersection types: the stored option set for this type is passed as an integer
                // to FillMSList, which sets the list selection.
                GrapHelpUnit.GrapHelpUnitUnit.FillMSList(this.IntRptLst, FReportInfo.FIntReportOptions[(int)rpt].ToInt32());
                return;
            }
            else if (rpt == SynReportUnit.TReportType.rptArt)
            {
                artartList.SelectedItems.Clear();
                // Arterial names are kept in one row per report type; reading stops at the first
                // empty entry, which DoSavePanel keeps as an end marker.
                for (i = 0; i <= (CommonConstantsUnit.MAX_ARTERIAL); i++)
                {
                    if (FReportInfo.FArterials[(int)rpt, i] == string.Empty)
                    {
                        break;
                    }
                    // Matched by displayed text, since the list is sorted; a stored name no longer
                    // on the network is skipped.
                    tmpCnt = artartList.Items.Cast<object>().ToList().FindIndex(x => (x as ListBoxItem)?.Content?.ToString() == FReportInfo.FArterials[(int)rpt, i]);
                    if (tmpCnt >= 0)
                    {
                        artartList.SelectedItems.Add(artartList.Items[tmpCnt]);
                    }
                }
                return;
            }
            // Types 25 to 28 use the MOE panel, and its detail list is rebuilt for each type.
            if ((int)rpt >= 25 && (int)rpt <= 28)
            {
                GrapHelpUnit.GrapHelpUnitUnit.FillMSList(this.MOERptLst, FReportInfo.FMOEReportOptions[(int)rpt].ToInt32());
                DetailLst.Items.Clear();
                DetailLst.Items.Add(new ListBoxItem() { Content = "By Arterial" } );
                DetailLst.Items.Add("Network/Zone Total");
                // Types 25 and 26 insert three entries at the front, giving five in the order Lane
                // Group, Approach, Intersection, Arterial, Network/Zone Total, and use the stored
                // detail value as it is.
                if ((int)rpt < 27)
                {
                    DetailLst.Items.Insert(0, new ListBoxItem() { Content = "By Lane Group" });
                    DetailLst.Items.Insert(1, new ListBoxItem() { Content = "By Approach" });
                    DetailLst.Items.Insert(2, new ListBoxItem() { Content = "By Intersection" });
                    GrapHelpUnit.GrapHelpUnitUnit.FillMSList(DetailLst, FReportInfo.FMOEReportDetail[(int)rpt].ToInt32());
                }
                else
                {
                    // Types 27 and 28 list only the last two entries; integer division by 8 drops
                    // the lowest three positions of the stored value, so 24 becomes 3, and
                    // DoSavePanel multiplies by 8 to store 24 again.
                    GrapHelpUnit.GrapHelpUnitUnit.FillMSList(DetailLst, FReportInfo.FMOEReportDetail[(int)rpt].ToInt32() / 8);
                }
                ArtList.SelectedItems.Clear();
                for (i = 0; i <= (CommonConstantsUnit.MAX_ARTERIAL); i++)
                {
                    if (FReportInfo.FArterials[(int)rpt, i] == string.Empty)
                    {
                        break;
                    }
                    tmpCnt = ArtList.Items.Cast<object>().ToList().FindIndex(x => (x as ListBoxItem)?.Content?.ToString() == FReportInfo.FArterials[(int)rpt, i]);
                    if (tmpCnt >= 0)
                    {
                         ArtList.SelectedItems.Add(ArtList.Items[tmpCnt]);
                    }
                }
                return;
            }
            else
            {
                // Any other type has no options to load or save, so FCurPanelReportType goes back
                // to rpt25.
                FCurPanelReportType = SynReportUnit.TReportType.rpt25;
                return;
            }
        }
        
        /// <summary>
        /// Writes a description of font t to its label, index 0 to Panel1 and any other index to
        /// Panel2. For "Arial", bold and not italic, the text is "Arial Bold " followed by dStr of
        /// the size. It also refreshes the working font arrays from FReportInfo.
        /// </summary>
        private void DoSetFontName(int t)
        {
            string tmpString =
                FReportInfo.FontNames[t] +
                (FReportInfo.FontWeights[t] == System.Windows.FontWeights.Bold ? " Bold" : "") +
                (FReportInfo.FontStyles[t] == System.Windows.FontStyles.Italic ? " Italic" : "") +
                " " + GrapHelpUnit.GrapHelpUnitUnit.dStr(FReportInfo.FontSizes[t]);

            switch (t)
            {
                case 0:
                    Panel1.Text = tmpString;
                    break;
                default:
                    Panel2.Text = tmpString;
                    break;
            }

            FontNames[t] = FReportInfo.FontNames[t];
            FontSizes[t] = FReportInfo.FontSizes[t];
            FontStyle[t] = FReportInfo.FontStyles[t];
            FontWeight[t] = FReportInfo.FontWeights[t];
        }

        /// <summary>
        /// Copies the visible option controls back into FReportInfo under FCurPanelReportType, the
        /// counterpart of DoLoadPanel; rpt25 means no panel and nothing is saved.
        /// </summary>
        private void DoSavePanel()
        {
            int i;
            int j;
            if (FCurPanelReportType == SynReportUnit.TReportType.rpt25)
            {
                return;
            }
            SynReportUnit.TReportType tmpType = FCurPanelReportType;
            if ((int)tmpType >= 0 && (int)tmpType <= LastIntReportIndex)
            {
                // The selection is read back as an integer by RetrieveMSList and turned into the
                // option set for this type.
                FReportInfo.FIntReportOptions[(int)FCurPanelReportType] =
                    AdditionalClasses.SetOf<SynReportUnit.TReportOptionsEnum>.FromInt32(GrapHelpUnit.GrapHelpUnitUnit.RetrieveMSList(IntRptLst));
                return;
            }
            if (tmpType == SynReportUnit.TReportType.rptArt)
            {
                // The whole row is cleared, including its last slot, so names from a longer
                // earlier selection cannot survive a shorter one.
                for (i = 0; i <= CommonConstantsUnit.MAX_ARTERIAL; i++)
                {
                    FReportInfo.FArterials[(int)FCurPanelReportType, i] = string.Empty;
                }
                i = 0;
                // Items are visited in their displayed, sorted order, so names are stored
                // alphabetically.
                for (j = 0; j <= (artartList.Items.Count - 1); j++)
                {
                    if (artartList.SelectedItems.Contains(artartList.Items[j]))
                    {
                        FReportInfo.FArterials[(int)FCurPanelReportType, i] = ((System.Windows.Controls.ListBoxItem)artartList.Items[j]).Content.ToString();
                        i++;
                        // At most MAX_ARTERIAL names are stored, so the slot at index MAX_ARTERIAL
                        // stays empty as the end marker DoLoadPanel reads up to.
                        if (i == CommonConstantsUnit.MAX_ARTERIAL)
                        {
                            break;
                        }
                    }
                }
                return;
            }
            if ((int)tmpType >= 25 && (int)tmpType <= 28)
            {
                FReportInfo.FMOEReportOptions[(int)FCurPanelReportType] =
                    AdditionalClasses.SetOf<SynReportUnit.TMOEReportOptionsEnum>.FromInt32(GrapHelpUnit.GrapHelpUnitUnit.RetrieveMSList(MOERptLst));
                if ((int)FCurPanelReportType < 27)
                {
                    FReportInfo.FMOEReportDetail[(int)FCurPanelReportType] =
                        AdditionalClasses.SetOf<SynReportUnit.TMOEReportDetailEnum>.FromInt32(GrapHelpUnit.GrapHelpUnitUnit.RetrieveMSList(DetailLst));
                }
                else
                {
                    // Multiplied by 8, the inverse of the division in DoLoadPanel: a selection
                    // worth 3 is stored as 24.
                    i = 8 * GrapHelpUnit.GrapHelpUnitUnit.RetrieveMSList(DetailLst);
                    FReportInfo.FMOEReportDetail[(int)FCurPanelReportType] = 
                        AdditionalClasses.SetOf<SynReportUnit.TMOEReportDetailEnum>.FromInt32(i);
                }
                // Same clearing and capped filling as the arterial panel, here from ArtList.
                for (i = 0; i <= CommonConstantsUnit.MAX_ARTERIAL; i++)
                {
                    FReportInfo.FArterials[(int)FCurPanelReportType, i] = string.Empty;
                }
                i = 0;
                for (j = 0; j <= (ArtList.Items.Count - 1); j++)
                {
                    if (ArtList.SelectedItems.Contains(ArtList.Items[j]))
                    {
                        FReportInfo.FArterials[(int)FCurPanelReportType, i] = ((System.Windows.Controls.ListBoxItem)ArtList.Items[j]).Content.ToString();
                        i++;
                        if (i == CommonConstantsUnit.MAX_ARTERIAL)
                        {
                            break;
                        }
                    }
                }
            }
        }


        public void ZoneListChange(object Sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Choosing a zone switches the scope to zone.
            ZoneRad.IsChecked = true;
        }

        public void IntListChange(object Sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Choosing an intersection switches the scope to intersection.
            IntRad.IsChecked = true;
        }

        /// <summary>
        /// Preselects the top-level node whose header text equals aNodeText without regard to case;
        /// nothing happens when none matches. A group node is expanded and its first child is
        /// checked through DoTreeClick, which clears other states and leaves that child and the
        /// group checked.
        /// </summary>
        private void DoPositionTreeViewItem(string aNodeText)
        {
            int iCounter;

            aNodeText = aNodeText.ToUpper();
            int iFound = -1;
            for (iCounter = 0; iCounter <= (tvReport.Items.Count - 1); iCounter++)
            {
                if (((DelphiTreeViewItem)tvReport.Items[iCounter]).HeaderText.ToUpper() == aNodeText)
                {
                    iFound = iCounter;
                    break;
                }
            }
            if (iFound != -1)
            {
                ((DelphiTreeViewItem)tvReport.Items[iFound]).IsSelected = true;
                ((DelphiTreeViewItem)tvReport.SelectedItem).StateIndex = 1;

                ((UIElement)((DelphiTreeViewItem)tvReport.Items[iFound])).Visibility = Visibility.Visible;

                if (((DelphiTreeViewItem)tvReport.Items[iFound]).HasItems == true)
                {
                    ((DelphiTreeViewItem)tvReport.Items[iFound]).ExpandSubtree();
                    ((DelphiTreeViewItem)((DelphiTreeViewItem)tvReport.Items[iFound]).Items[0]).IsSelected = true;
                    ((DelphiTreeViewItem)tvReport.SelectedItem).IsSelected = true;
                    ((DelphiTreeViewItem)tvReport.SelectedItem).StateIndex = 1;
                    DoTreeClick((DelphiTreeViewItem)tvReport.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Runs the report dialog for aNetwork and node value i until the user cancels or an output
        /// finishes. Each pass resets ModalResult to None, shows the window modally and, for Print,
        /// PrintPreview or Preview, copies the controls into FReportInfo, writes them to the ini
        /// store and produces the output. Print ends the loop; a preview ends it when
        /// ShowReportPreview returns false; saving ends it once a file is chosen, and a cancelled
        /// save dialog shows the report dialog again.
        /// </summary>
        public void Show(int i, SynNetworkSUnit.TSNetwork aNetwork)
        {
            int iCnt = 0;
            int jCnt = 0;
            int kCnt = 0;
            bool lg = false;

            // Local predicate: true when any childless top-level item with StateIndex 1 has
            // SelectedIndex equal to aTreeIndex; it is used only for metric logging below.
            IsSelected iDoPositionTreeViewItem_IsSelected = new IsSelected((aTreeIndex, atvReport) => {
                bool result = false;
                for (int iItem = 0; iItem <= (atvReport.Items.Count - 1); iItem++)
                {
                    if (((DelphiTreeViewItem)atvReport.Items[iItem]).HasItems == false)
                    {
                        if (((DelphiTreeViewItem)atvReport.Items[iItem]).StateIndex == 1)
                        {
                            if (new int[] { aTreeIndex }.Contains(((DelphiTreeViewItem)atvReport.Items[iItem]).SelectedIndex))
                            {
                                result = true;
                            }
                        }
                    }
                }

                return result;
            });

            FReportWnNetwork = aNetwork;
            FLocalI = i;
            FReportInfo = new SynReportUnit.TReportInfo(FReportWnNetwork, "report70");
            FReportInfo.ReadFromIni(false);
            DoSetupControls();
            if (FReportSelectionParameters != string.Empty)
            {
                DoPositionTreeViewItem(FReportSelectionParameters);
            }

            for (; ; )
            {
                // Reset before each showing so that closing the window without a button leaves
                // None, which Window_Closing turns into Cancel and which ends the loop.
                ModalResult = AdditionalClasses.TModalResult.None;
                this.ShowDialog();

                if (ModalResult != AdditionalClasses.TModalResult.Print && ModalResult != AdditionalClasses.TModalResult.PrintPreview
                    && ModalResult != AdditionalClasses.TModalResult.Preview)
                {
                    break;
                }

                // Logs one metric per listed index whose item is checked; the indices and labels
                // are passed as they are.
                if (iDoPositionTreeViewItem_IsSelected(8, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM2000Sig", "Printed Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(9, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM2000UnSig", "Printed Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(36, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM2010Sig", "Summary Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(10, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM2010Sig", "Detail Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(16, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM6thSig", "Summary Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(17, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM6thSig", "Detail Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(40, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM7thSig", "Summary Report", "None");
                }
                if (iDoPositionTreeViewItem_IsSelected(41, tvReport))
                {
                    MetricLogging.MetricLoggingUnit.DoLogMetric(MetricLogging.TMetricType.SpecifiedTransaction, "HCM7thSig", "Detail Report", "None");
                }

                // Runs before anything is read back so the latest edits on the visible panel reach
                // FReportInfo.
                DoSavePanel(); //Panel 'remembers' it's settings
                // The mask leaves out the TIA leaves; the call also rebuilds the network's TIA
                // flags from the tree.
                FReportInfo.FReportTypeSet = FReportInfo.GetReportTypeSetAsInt64(DoGetTreeSelected());
                FReportInfo.header[0] = Header0.Text;
                FReportInfo.header[1] = Header1.Text;
                FReportInfo.header[2] = Header2.Text;
                FReportInfo.header[3] = Header3.Text;
                FReportInfo.header[4] = Header4.Text;
                FReportInfo.header[5] = Header5.Text;
                FReportInfo.header[6] = Header6.Text;
                FReportInfo.header[7] = Header7.Text;
                FReportInfo.page1 = GrapHelpUnit.GrapHelpUnitUnit.dVal(Page1.Text);
                switch (piccmb.SelectedIndex)
                {
                    case 1:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptBW;
                        break;
                    case 2:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptNoPic;
                        break;
                    default:
                        FReportInfo.Display = CommonEnumerations.eReportDisplay.rptColor;
                        break;
                }
                FReportInfo.graphOptions = new AdditionalClasses.SetOf<SynReportImgUnit.TGraphOptionsEnum>();

                if ((bool)ShadeChk.IsChecked)
                {
                    FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goShading);
                }
                if ((bool)HCheck.IsChecked)
                {
                    FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goHLines);
                }
                FReportInfo.shadeColors[0] = ((System.Windows.Media.SolidColorBrush)(Shape1.Fill)).Color;
                FReportInfo.shadeColors[1] = ((System.Windows.Media.SolidColorBrush)(Shape2.Fill)).Color;

                // Settings are written before the output runs, so they persist even when the user
                // later cancels a save.
                FReportInfo.WriteToIni();
                // Intersection scope stores the node found by FindIntSel; every other scope uses
                // 0.
                if ((bool)IntRad.IsChecked)
                {
                    FReportInfo.FReportNodeId = FReportWnNetwork.FindIntSel(IntList);
                }
                else
                {
                    FReportInfo.FReportNodeId = 0;
                }
                // Zone scope stores the typed zone text; other scopes use "%any%", the same token
                // passed to FillNodeNamesList.
                if ((bool)ZoneRad.IsChecked)
                {
                    FReportInfo.FCurZone = ZoneList.Text;
                }
                else
                {
                    FReportInfo.FCurZone = "%any%";
                }

                // The network's current zone keeps the zone text for intersection scope too, and
                // is cleared only for whole-network scope.
                if (ZoneRad.IsChecked == true || IntRad.IsChecked == true)
                {
                    FReportWnNetwork.mNetworkCurZone = ZoneList.Text;
                }
                else
                {
                    FReportWnNetwork.mNetworkCurZone = string.Empty;
                }

                FReportInfo.FReportApproachId = 0;
                // Scenario IDs are gathered only when the chosen report set shares a member with
                // the two file report types.
                if ((new AdditionalClasses.SetOf<SynReportUnit.TReportType>
                {
                    SynReportUnit.TReportType.rptFile1,
                    SynReportUnit.TReportType.rptFile2
                } * FReportInfo.FReportTypeSet) != new AdditionalClasses.SetOf<SynReportUnit.TReportType> { })
                {
                    // Slots 0 through MAX_FILES inclusive are cleared, so Guid.Empty marks a free
                    // slot.
                    for (iCnt = 0; iCnt <= (CommonConstantsUnit.MAX_FILES); iCnt++)
                    {
                        FReportInfo.FReportScenarios[iCnt] = System.Guid.Empty;
                    }
                    // The list box is sorted, so each selected name is mapped back to its ID
                    // through FScenarioNames; the first matching name wins, its ID goes into the
                    // first free slot, and lg stops the name search once it is placed. With every
                    // slot taken the selection is dropped.
                    for (iCnt = 0; iCnt <= (FScenarioIDs.Length - 1) && iCnt < lbScenarios.Items.Count; iCnt++)
                    {
                        if (lbScenarios.SelectedItems.Contains(lbScenarios.Items[iCnt]))
                        {
                            lg = false;
                            for (jCnt = 0; jCnt <= (FScenarioNames.Length - 1) && !lg; jCnt++)
                            {
                                if (lbScenarios.Items[iCnt].ToString() == FScenarioNames[jCnt])
                                {
                                    for (kCnt = 0; kCnt <= (CommonConstantsUnit.MAX_FILES); kCnt++)
                                    {
                                        if (FReportInfo.FReportScenarios[kCnt] == System.Guid.Empty)
                                        {
                                            FReportInfo.FReportScenarios[kCnt] = FScenarioIDs[jCnt];
                                            lg = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (ModalResult == AdditionalClasses.TModalResult.Print)
                {
                    // The writer receives FReportInfo by ref and an empty file name for printing;
                    // it is disposed and the loop ends.
                    SynReportUnit.TReportWriter tmpReportWriter = new SynReportUnit.TReportWriter(ref FReportInfo, FReportWnNetwork);
                    tmpReportWriter.DoRunReport(string.Empty, null);
                    tmpReportWriter.Dispose();
                    break;
                }
                else if (ModalResult == AdditionalClasses.TModalResult.PrintPreview)
                {
                    // The preview window is owned by this one; a false result ends the loop, any
                    // other result shows the report dialog again.
                    SynPreviewFrm.SIM_ReportPreview tmpCommandClass = new SynPreviewFrm.SIM_ReportPreview {Owner = this};
                    if (tmpCommandClass.ShowReportPreview(FReportInfo, FReportWnNetwork) == false)
                    {
                        break;
                    }
                }
                else
                {
                    // Path.ChangeExtension adds the dot itself, so a project file "net.syn" gives
                    // the default "net._report.txt".
                    SaveDialog1.FileName = System.IO.Path.ChangeExtension(FReportWnNetwork.project.FileName, "_report.txt");
                    // When the save dialog is cancelled the loop repeats and the report dialog is
                    // shown again.
                    if (SaveDialog1.ShowDialog(SynMainFrm.SynMainFrmUnit.frmSynchroMain)==true)
                    {
                        SynReportUnit.TReportWriter tmpReportWriter = new SynReportUnit.TReportWriter(ref FReportInfo, FReportWnNetwork);
                        tmpReportWriter.DoRunReport(SaveDialog1.FileName, null);
                        tmpReportWriter.Dispose();
                        break;
                    }
                }
            }

            // Clears the settings object, closes the window and returns focus to the main window.
            FReportInfo = null;

            this.Close();
            SynMainFrm.SynMainFrmUnit.frmSynchroMain.Focus();
        }

        /// <summary>
        /// Previews the three pedestrian report types for the whole network without showing this
        /// dialog. DoSetupControls still runs so the header, display and graphics controls hold the
        /// saved settings, which are then copied into FReportInfo the same way Show does.
        /// </summary>
        public void PrintHCMPedestrianReports(SynNetworkSUnit.TSNetwork aNetwork)
        {
            FReportWnNetwork = aNetwork;
            FLocalI = 0;
            FReportInfo = new SynReportUnit.TReportInfo(FReportWnNetwork, "report70");
            FReportInfo.ReadFromIni(false);
            DoSetupControls();
            // This fixed set replaces the set read from the ini store, whatever the tree shows.
            FReportInfo.FReportTypeSet =
                new AdditionalClasses.SetOf<SynReportUnit.TReportType>
                { SynReportUnit.TReportType.rptHCM2010TWSCPedestrians,
                SynReportUnit.TReportType.rptHCM6thTWSCPedestrians,
                SynReportUnit.TReportType.rptHCM7thTWSCPedestrians };

            FReportInfo.header[0] = Header0.Text;
            FReportInfo.header[1] = Header1.Text;
            FReportInfo.header[2] = Header2.Text;
            FReportInfo.header[3] = Header3.Text;
            FReportInfo.header[4] = Header4.Text;
            FReportInfo.header[5] = Header5.Text;
            FReportInfo.header[6] = Header6.Text;
            FReportInfo.header[7] = Header7.Text;
            FReportInfo.page1 = GrapHelpUnit.GrapHelpUnitUnit.dVal(Page1.Text);
            switch (piccmb.SelectedIndex)
            {
                case 1:
                    FReportInfo.Display = CommonEnumerations.eReportDisplay.rptBW;
                    break;
                case 2:
                    FReportInfo.Display = CommonEnumerations.eReportDisplay.rptNoPic;
                    break;
                default:
                    FReportInfo.Display = CommonEnumerations.eReportDisplay.rptColor;
                    break;
            }
            FReportInfo.graphOptions = new AdditionalClasses.SetOf<SynReportImgUnit.TGraphOptionsEnum>();

            if ((bool)ShadeChk.IsChecked)
            {
                FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goShading);
            }
            if ((bool)HCheck.IsChecked)
            {
                FReportInfo.graphOptions.Include(SynReportImgUnit.TGraphOptionsEnum.goHLines);
            }
            FReportInfo.shadeColors[0] = ((System.Windows.Media.SolidColorBrush)(Shape1.Fill)).Color;
            FReportInfo.shadeColors[1] = ((System.Windows.Media.SolidColorBrush)(Shape2.Fill)).Color;
            // Whole-network scope: no node, any zone, the network's current zone cleared and no
            // approach.
            FReportInfo.FReportNodeId = 0;
            FReportInfo.FCurZone = "%any%";
            FReportWnNetwork.mNetworkCurZone = string.Empty;
            FReportInfo.FReportApproachId = 0;

            // The preview gets no owner, and its result is ignored because there is no loop to
            // end.
            SynPreviewFrm.SIM_ReportPreview tmpReportPreview = new SynPreviewFrm.SIM_ReportPreview();
            tmpReportPreview.ShowReportPreview(FReportInfo, FReportWnNetwork);
        }

        /// <summary>
        /// Exposes the preselection text that Show passes to DoPositionTreeViewItem.
        /// </summary>
        public string ReportSelectionParameters
        {
            get { return FReportSelectionParameters; }
            set { FReportSelectionParameters = value; }
        }

        /// <summary>
        /// Signature of the local predicate Show uses for metric logging.
        /// </summary>
        private delegate bool IsSelected(int aTreeIndex, System.Windows.Controls.TreeView atvReport);

        /// <summary>
        /// A close that leaves None, such as from the title bar, becomes Cancel and ends Show's
        /// loop; any other result passes through.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(ModalResult == TModalResult.None )
            {
                ModalResult = TModalResult.Cancel;
            }

        }

        private void Button1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Preview result sends Show to its save-to-file branch.
            ModalResult = TModalResult.Preview;
            this.Hide();
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cancel ends Show's loop after the dialog returns.
            ModalResult = TModalResult.Cancel;
            this.Hide();
        }
    }
}
