/*
 * Drives the report setup dialog. Report choices are checked leaf items in a two-level tree
 * (tvReport); side panels edit the options for the first checked report type, and the header and
 * graphics panels edit page settings. Show loads the settings into FReportInfo, fills the
 * controls, then shows the window modally in a loop. Buttons set ModalResult and hide or close the
 * window. Each pass copies the controls back into FReportInfo and writes them out with WriteToIni,
 * then prints, previews or saves a text file. The two TIA reports are kept out of the report
 * bitmask; the bDistReport and bImpacted flags on the network track them instead.
 */
using SynReportUnit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using Microsoft.Win32;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views.TIA;
using SynchroStudio.Presentation.PresentationUtilities;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;


namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynReportSetupFrm.xaml
    /// </summary>
    public partial class SynReportSetupFrm
    
    {
        /// <summary>
        /// SelectedIndex values of the two TIA tree items. They get no bit in the report bitmask;
        /// the flags on FReportWnNetwork track them, and the TIA report window prints them.
        /// </summary>
        private const int TIADistReportIndex = 48;
        private const int TIAImpactedReportIndex = 49;
        #region Public Properties

        /// <summary>
        /// Set by the buttons before the window hides, and read by the loop in Show. mrOk prints,
        /// mrHelp previews, mrAbort saves a text file, and any other value ends the dialog.
        /// </summary>
        public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;
        /// <summary>
        /// Used only by the save-text path in Show, which fills in a default file name before each
        /// use.
        /// </summary>
        public SaveFileDialog SaveDialog1 = new SaveFileDialog
        {
            DefaultExt = "txt",
            Filter = "Text File|*.txt",
            OverwritePrompt = true,
            CheckPathExists = true,
            Title = "Save Report As"
            
        };
        internal SynColorSelFrm FColorSelect = new SynColorSelFrm();
        internal TReportInfo FReportInfo = new TReportInfo();
        /// <summary>
        /// Report type whose options the visible panel is editing. rpt25 means no report-specific
        /// panel is open, so DoSavePanel has nothing to store.
        /// </summary>
        internal TReportType FCurPanelReportType;
        /// <summary>
        /// Tree header text that Show uses to pre-select a node when it is not empty; set through
        /// ReportSelectionParameters.
        /// </summary>
        internal string FReportSelectionParameters = string.Empty;
        internal bool FInExpand;
        internal int FLocalI;
        /// <summary>
        /// Network the reports run against. It also holds the bDistReport and bImpacted flags that
        /// stand for the TIA selections.
        /// </summary>
        internal SynNetwork FReportWnNetwork;
        /// <summary>
        /// Set once the header panel has been opened, so ApplyClick copies the header fields only
        /// after the user could have edited them.
        /// </summary>
        internal bool FSaveHeader;
        internal bool FSaveGraphics;
        /// <summary>
        /// True while either TIA report is checked. It lets the print and preview handlers accept a
        /// selection that has no regular report bits.
        /// </summary>
        internal bool FTIASelected;
        /// <summary>
        /// Parallel arrays in project scenario order. Because lbScenarios is displayed sorted, Show
        /// matches selected list entries to these arrays by name, not by position.
        /// </summary>
        internal Guid[] FScenarioIDs;
        internal string[] FScenarioNames;
        /// <summary>
        /// Staging copies of the two report fonts (index 0 for Button3, index 1 for the other font
        /// button). ApplyClick copies them into FReportInfo when the graphics panel has been used.
        /// </summary>
        internal string[] FontNames = new string[2];
        internal int[] FontSizes = new int[2];
        internal FontStyle [] FontStyle = new FontStyle[2];
        internal FontWeight[] FontWeight = new FontWeight[2];
        #endregion Public Properties
        #region Public Methods


        public SynReportSetupFrm() 
        {
            InitializeComponent();
        }


        #endregion Public Methods
        #region All Events
        /// <summary>
        /// Opens the color grid for the first shade swatch; Shape1's fill is later read back as
        /// shadeColors[0].
        /// </summary>
        public void Button5Click(object Sender, RoutedEventArgs e)
        {
            FColorSelect.Show(Shape1, TGridOrdering.go13x24);
        }

        /// <summary>
        /// Reloads FReportInfo with ReadFromIni(true), where Show passes false, then redraws every
        /// control from the reloaded values.
        /// </summary>
        public void DefaultsClick(object Sender, RoutedEventArgs e)
        {
            FReportInfo.ReadFromIni(true);
            DoSetupControls();
        }

        public void Command4Click(object Sender, RoutedEventArgs e)
        {
            FColorSelect.Show(Shape2, TGridOrdering.go13x24);
        }

        /// <summary>
        /// Edits one of the two report fonts through a font dialog that opens on the current
        /// values.
        /// </summary>
        public void FontButton(object Sender, RoutedEventArgs e)
        {
            // Button3 selects font slot 0; any other sender selects slot 1.
            int t;
            if (Sender == Button3)
                t = 0;
            else
                t = 1;
            var frmFontDialog = new FontDialog() { Owner = this };
            frmFontDialog.FontInfo = new FontInfo()
            {
                Font = new Typeface(new FontFamily(FReportInfo.FontNames[t]), FReportInfo.FontStyle[t],
                    FReportInfo.FontWeights[t], FontStretches.Normal),
                FontSize = FReportInfo.FontSizes[t],
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false

            };
            // Only a confirmed dialog changes anything; the size is truncated to a whole number
            // (10.5 becomes 10).
            if (frmFontDialog.ShowDialog() == true)
            {
                FReportInfo.FontSizes[t] = (int)frmFontDialog.FontInfo.FontSize;
                FReportInfo.FontStyle[t] = frmFontDialog.FontInfo.Font.Style;
                FReportInfo.FontNames[t] = frmFontDialog.FontInfo.Font.FontFamily.ToString();
                FReportInfo.FontWeights[t] = frmFontDialog.FontInfo.Font.Weight;

                // Refreshes the caption for this slot and also copies the new values into the
                // staging arrays.
                DoSetFontName(t);

                FontNames[t] = frmFontDialog.FontInfo.Font.FontFamily.ToString();
                FontSizes[t] = (int)frmFontDialog.FontInfo.FontSize;
                FontStyle[t] = frmFontDialog.FontInfo.Font.Style;
                FontWeight[t] = frmFontDialog.FontInfo.Font.Weight;
            }
        }


        /// <summary>
        /// Creates the shared TIA report window, maximized, ahead of any print or preview, and
        /// clears the preselection text.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
	        FColorSelect = new SynColorSelFrm();
	        // Stored in the shared SynReportSetupFrmUnit field, which the TIA branches of the
	        // print and preview handlers use.
	        SynReportSetupFrmUnit.frmTIAReports = new TfrmTIAReport();
            SynReportSetupFrmUnit.frmTIAReports.WindowState = WindowState.Maximized;
            FReportSelectionParameters = string.Empty;
        }


        /// <summary>
        /// Closes the shared TIA report window together with this dialog, if one was created.
        /// </summary>
        public void FormDestroy(object Sender, EventArgs e)
        {
	        if (SynReportSetupFrmUnit.frmTIAReports != null)
            {
                SynReportSetupFrmUnit.frmTIAReports.Close();
            }

        }


        /// <summary>
        /// Shows the graphics panel. It passes rpt25 so the panel switch saves the old report
        /// options but loads none, and it marks graphics settings for ApplyClick.
        /// </summary>
        public void GraphButtonClick(object Sender, RoutedEventArgs e)
        {
            DoLoadPanel(TReportPanel.rpGraphics, TReportType.rpt25);
            FSaveGraphics = true;
        }


        /// <summary>
        /// Shows the header panel the same way and marks the header fields for ApplyClick.
        /// </summary>
        public void HeaderBtnClick(object Sender, RoutedEventArgs e)
        {
            DoLoadPanel(TReportPanel.rpHeader, TReportType.rpt25);
            FSaveHeader = true;
        }

        /// <summary>
        /// Choosing from the intersection list switches the scope radio to a single intersection.
        /// </summary>
        public void IntListChange(object Sender, SelectionChangedEventArgs e)
        {
            IntRad.IsChecked = true;
        }

        /// <summary>
        /// Print button. It accepts the dialog with mrOk unless the selection is empty or the
        /// single-intersection scope has no intersection chosen. It also prints any checked TIA
        /// reports directly.
        /// </summary>
        public void PrintReportClick(object Sender, RoutedEventArgs e)
        {
            string[] headerMacros = new string[] { };
            // Optimistically accepted; each failed check below downgrades the result to mrNone so
            // the window stays open.
            ModalResult = TModalResult.mrOk;
            // Also recomputes FTIASelected and the network TIA flags from the tree, so the checks
            // below see the current check marks.
            long nSelected = DoGetTreeSelected();
            if (nSelected == 0)
            {
                // With only TIA reports checked, the bitmask is 0. In that case there is no
                // message, and the window stays open while the TIA reports print below.
                if (FTIASelected == false)
                    MessageBox.Show("Please select a report to print.");
                ModalResult = TModalResult.mrNone;
            }

            // FindIntSel returning 0 is treated as no intersection picked.
            if (IntRad.IsChecked.Value && FReportWnNetwork.FindIntSel(IntList) == 0)
            {
                MessageBox.Show("Please select a Single Intersection from the list.");
                ModalResult = TModalResult.mrNone;
            }

            if (FReportWnNetwork.bDistReport)
            {
                Array.Resize(ref headerMacros, 9);
                string reportTitle = "TIA Driveway Distribution Report";
                for (int i = 0; i <= 6; i++)
                {
                    headerMacros[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(FReportInfo.header[i], reportTitle);
                }
                SynReportSetupFrmUnit.frmTIAReports.DoDrivewayReport(true, headerMacros);
            }

            if (FReportWnNetwork.bImpacted)
            {
                Array.Resize(ref headerMacros, 9);
                string reportTitle = "TIA Impacted Intersection Report";
                for (int i = 0; i <= 6; i++)
                {
                    headerMacros[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(FReportInfo.header[i], reportTitle);
                }
                SynReportSetupFrmUnit.frmTIAReports.DoImpactedReport(true, headerMacros);
            }

            // Close ends the modal loop while keeping mrOk, because Window_Closing only replaces
            // mrNone.
            if (ModalResult != TModalResult.mrNone)
            {
                Close();
            }

            // Logs after the decision, whether or not the dialog closed.
            LogReports("Print", nSelected);
        }

        /// <summary>
        /// Preview button. It mirrors PrintReportClick with mrHelp and passes false to the TIA
        /// report calls. It hides the window instead of closing it, so Show can open it again after
        /// the preview.
        /// </summary>
        public void PreviewClick(object Sender, RoutedEventArgs e)
        {
            string[] headerMacros = new string[] { };
            ModalResult = TModalResult.mrHelp;
            long nSelected = DoGetTreeSelected();
            if (nSelected == 0)
            {
                if (FTIASelected == false)
                    MessageBox.Show("Please select a report to preview.");
                ModalResult = TModalResult.mrNone;
            }

            if (IntRad.IsChecked.Value && FReportWnNetwork.FindIntSel(IntList) == 0)
            {
                MessageBox.Show("Please select a Single Intersection from the list.");
                ModalResult = TModalResult.mrNone;
            }

            // DoGetTreeSelected has just set FTIASelected from the tree, so this test matches
            // checking the two flags.
            if (FTIASelected == true)
            {
                if (FReportWnNetwork.bDistReport)
                {
                    Array.Resize(ref headerMacros, 9);
                    string reportTitle = "TIA Driveway Distribution Report";
                    for (int i = 0; i <= 6; i++)
                    {
                        headerMacros[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(FReportInfo.header[i], reportTitle);
                    }
                    SynReportSetupFrmUnit.frmTIAReports.DoDrivewayReport(false, headerMacros);
                }

                if (FReportWnNetwork.bImpacted)
                {
                    Array.Resize(ref headerMacros, 9);
                    string reportTitle = "TIA Impacted Intersection Report";
                    for (int i = 0; i <= 6; i++)
                    {
                        headerMacros[i] = SynReportSetupFrmUnit.frmTIAReports.CheckForHeaderMacros(FReportInfo.header[i], reportTitle);
                    }
                    SynReportSetupFrmUnit.frmTIAReports.DoImpactedReport(false, headerMacros);
                }

            }

            if (ModalResult != TModalResult.mrNone)
            {
                Hide();
            }
            LogReports("Preview", nSelected);
        }

        /// <summary>
        /// Runs the shared printer setup and, if it reports success, continues exactly as if Print
        /// had been pressed.
        /// </summary>
        public void PrintSetup1_Click(object Sender, RoutedEventArgs e)
        {
            try
            {
                if (PrintHelper.PrintSetup(SynMainFrmModel.frmSynchroMain))
                    PrintReportClick(Sender, e);
            }
            catch (Exception ex)
            {
                // Failures are reported through the common exception path at critical level, not
                // shown here.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "SynReportSetupFrm.PrintSetup1_Click", TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Choosing a zone switches the scope radio to zone.
        /// </summary>
        public void ZoneListChange(object Sender, SelectionChangedEventArgs e)
        {
            ZoneRad.IsChecked = true;
        }
        #region Tree Events
        public void tvReportExpanding(object Sender, RoutedEventArgs e)
        {
            FInExpand = true;
        }

        /// <summary>
        /// Keyboard equivalent of clicking a report leaf. Space toggles it into a multi-selection
        /// when Ctrl is held, and otherwise makes it the only selection. Group items and an empty
        /// selection are ignored.
        /// </summary>
        public void tvReportKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            DelphiTreeViewItem Item = null;
            Item = (DelphiTreeViewItem)tvReport.SelectedItem;
            if (Item == null || Item.HasItems)
            {
                return;
            }
            //Check for Click of SPACE
            if (e.Key == Key.Space)
            {
                //Check if the Ctrl modifier is held
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    // Returns so the plain Space handling below does not undo the Ctrl toggle with
                    // a single selection.
                    DoTreeCtrlClick(Item);
                    return;
                }
            }

            //Check for Click of SPACE
            if (e.Key == Key.Space)
            {
                DoTreeClick(Item);
            }
        }

        /// <summary>
        /// Mouse selection on the report tree. The clicked leaf is found by hit-testing the mouse
        /// position and walking up to the enclosing DelphiTreeViewItem, so clicks on text or icons
        /// inside an item still count.
        /// </summary>
        public void tvReportMouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
	        Point pt = e.GetPosition(tvReport);
	        Visual hitTestResult = tvReport.InputHitTest(pt) as Visual;
	        var Item = hitTestResult?.FindParent<DelphiTreeViewItem>();
	        if(Item == null)
                return;
	        // Group items only expand or collapse; they never become report selections.
	        if (Item.HasItems)
                return;

	        if (Item.SelectedIndex == TIADistReportIndex)
                FTIASelected = true;
	        if (Item.SelectedIndex == TIAImpactedReportIndex)
                FTIASelected = true;

	        // Ctrl+click adds the leaf to, or removes it from, the multi-selection and skips the
	        // single-select logic below.
	        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
	        {
		        DoTreeCtrlClick(Item);
		        return;
	        }
	        // DoTreeClick clears all check marks and sets the TIA flags for this node. The lines
	        // below re-assert the flag for a TIA leaf, and FTIASelected is then derived from the
	        // two flags.
	        DoTreeClick(Item);

	        if (Item.SelectedIndex == TIADistReportIndex)
		        FReportWnNetwork.bDistReport = true;
	        if (Item.SelectedIndex == TIAImpactedReportIndex)
		        FReportWnNetwork.bImpacted = true;

	        FTIASelected = FReportWnNetwork.bDistReport || FReportWnNetwork.bImpacted;
        }

        #endregion

        #endregion All Events

        #region Private Functions

        /// <summary>
        /// Reports whether two or more report leaves are checked, counting only the children of
        /// top-level group items.
        /// </summary>
        private bool DoMultiTreeSelection()
        {
            bool result = false;
            DelphiTreeViewItem Item;
            int nCount = 0;
            foreach (DelphiTreeViewItem parentItem in tvReport.Items)
            foreach (DelphiTreeViewItem childItem in parentItem.Items)
            {
                Item = childItem;
                if (!Item.HasItems)
                {
                    if (Item.StateIndex == 1)
                    {
                        nCount++;
                        if (nCount > 1)
                        {
                            result = true;
                            // Leaves the inner loop once a second checked leaf is seen; result
                            // stays true for the rest of the scan.
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reports whether some other checked leaf shares Node's parent. DoTreeCtrlClick uses it to
        /// decide whether unchecking Node should also clear the parent's mark.
        /// </summary>
        private bool DoIsSiblingSelected(DelphiTreeViewItem Node)
        {
            bool result = false;
            DelphiTreeViewItem prantItem = (DelphiTreeViewItem)Node.Parent;
            if (prantItem == null)
            {
                return result;
            }
            // Only top-level tvReport items are examined, each checked for being a leaf, not being
            // Node, having the same parent and being checked.
            for (int i = 0; i <= tvReport.Items.Count - 1; i++)
            {
                if ((!((DelphiTreeViewItem)tvReport.Items[i]).HasItems) && (tvReport.Items[i] != Node) &&
                    (((DelphiTreeViewItem)tvReport.Items[i]).Parent == prantItem) &&
                    (((DelphiTreeViewItem)tvReport.Items[i]).StateIndex == 1))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the regular report selection as a bitmask with bit n set for each checked leaf
        /// whose SelectedIndex is n. Checked TIA leaves set the TIA flags instead of a bit.
        /// </summary>
        private long DoGetTreeSelected()
        {
            long result = 0;
            DelphiTreeViewItem parentChild;
            // All three TIA flags are reset first, so they reflect only the current check marks
            // after the scan.
            FTIASelected = false;
            FReportWnNetwork.bDistReport = false;
            FReportWnNetwork.bImpacted = false;

            for (int i = 0; i <= tvReport.Items.Count - 1; i++)
            {
                if (((DelphiTreeViewItem)tvReport.Items[i]).HasItems)
                {
                    foreach (DelphiTreeViewItem child in ((DelphiTreeViewItem)tvReport.Items[i]).Items)
                    {
                        parentChild = child;
                        if (parentChild.StateIndex == 1)
                        {
                            if (new[]{TIADistReportIndex,TIAImpactedReportIndex}.Contains(parentChild.SelectedIndex))
                            {
                                if (parentChild.SelectedIndex == TIADistReportIndex)
                                    FReportWnNetwork.bDistReport = true;
                                if (parentChild.SelectedIndex == TIAImpactedReportIndex)
                                    FReportWnNetwork.bImpacted = true;
                                FTIASelected = true;
                            }
                            else
                            {
                                // Example: checked leaves with SelectedIndex 0 and 3 give 1 | 8 =
                                // 9. Indices must stay below 64, because C# takes a long's shift
                                // count modulo 64, so index 64 would land on bit 0.
                                result |= Convert.ToInt64(1) << parentChild.SelectedIndex;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the options panel for a tree index, treating the index as a TReportType value.
        /// </summary>
        private void DoShowPanel(int nIndex)
        {
            TReportType nRepType = TReportType.rptInt1;
            nRepType = (TReportType)nIndex;

            switch (nRepType)
            {
                case TReportType.rptArt:
                    DoLoadPanel(TReportPanel.rpArt, nRepType);
                    break;
                case TReportType.rptNet1:
                case TReportType.rptNet2:
                    DoLoadPanel(TReportPanel.rpMOE, nRepType);
                    break;
                case TReportType.rptFile1:
                case TReportType.rptFile2:
                    DoLoadPanel(TReportPanel.rpMOEFile, nRepType);
                    break;
                // Intersection types rptInt1 to rptInt7 share one panel. Any other type gets no
                // options panel and is recorded as rpt25.
                default:
                    if (nRepType >= TReportType.rptInt1 && nRepType <= TReportType.rptInt7)
                        DoLoadPanel(TReportPanel.rpInt, nRepType);
                    else
                        DoLoadPanel(TReportPanel.rpNone, TReportType.rpt25);
                    break;
            }
        }

        /// <summary>
        /// Makes Node the single selection. It clears every check mark at both tree levels, sets
        /// the TIA flags for Node, marks Node and its parent group, and shows Node's options panel.
        /// </summary>
        private void DoTreeClick(DelphiTreeViewItem Node)
        {
            if (Node == null)
            {
                return;
            }

            if (Node.HasItems)
            {
                return;
            }

            // Clears every top-level item and its direct children, which removes any
            // multi-selection made with Ctrl.
            foreach (DelphiTreeViewItem item in tvReport.Items)
            {
                item.StateIndex = 0;
                if (item.HasItems)
                {
                    foreach (var child in item.Items)
                    {
                        ((DelphiTreeViewItem)child).StateIndex = 0;
                    }
                }
            }

            // A TIA leaf sets exactly one of the two network flags. Any other leaf clears
            // FTIASelected but leaves the network flags as they were.
            switch (Node.SelectedIndex)
            {
                case TIADistReportIndex:
                    FTIASelected = true;
                    FReportWnNetwork.bDistReport = true;
                    FReportWnNetwork.bImpacted = false;
                    break;
                case TIAImpactedReportIndex:
                    FTIASelected = true;
                    FReportWnNetwork.bDistReport = false;
                    FReportWnNetwork.bImpacted = true;
                    break;
                default:
                    FTIASelected = false;
                    break;
            }

            // The parent group always receives the same mark as Node.
            if(Node.StateIndex != 1)
            {
                Node.StateIndex = 1;
                ((DelphiTreeViewItem)Node.Parent).StateIndex = 1;
            }
            else
            {
                Node.StateIndex = 0;
                ((DelphiTreeViewItem)Node.Parent).StateIndex = 0;
            }

            DoShowPanel(Node.SelectedIndex);
        }

        /// <summary>
        /// Toggles Node within a multi-selection. When nothing is checked yet, this behaves like a
        /// plain click.
        /// </summary>
        protected void DoTreeCtrlClick(DelphiTreeViewItem Node)
        {
            int nSelectedIndex = 0;
            DelphiTreeViewItem nSelected = null;

            if (Node == null)
            {
                return;
            }
            
            if (Node.HasItems)
            {
                return;
            }
            // Checks whether any leaf is already checked before toggling.
            DoGetFirstTreeSelection(ref nSelectedIndex, ref nSelected);

            // No existing selection, so a single click gives the same result and also loads the
            // panel.
            if (nSelected == null)
            {
                DoTreeClick(Node);
                return;
            }
            
            if (Node.StateIndex != 1)
            {
                Node.StateIndex = 1;
                ((DelphiTreeViewItem)Node.Parent).StateIndex = 1;
            }
            else
            {
                Node.StateIndex = 0;
                // The parent keeps its mark while any sibling is still checked.
                if (!DoIsSiblingSelected(Node))
                {
                    ((DelphiTreeViewItem)Node.Parent).StateIndex = 0;
                }
            }
            
            // With several reports checked, no single report's options can be edited, so the panel
            // is hidden and the current one is saved by DoLoadPanel.
            if (DoMultiTreeSelection())
            {
                DoLoadPanel(TReportPanel.rpNone, TReportType.rpt25);
                return;
            }

            // Adding a TIA leaf sets only its own flag, leaving the other TIA flag alone so both
            // can be selected together.
            if(new[] {TIADistReportIndex,TIAImpactedReportIndex}.Contains(Node.SelectedIndex))
            {
                FTIASelected = true;
                if (Node.SelectedIndex == TIADistReportIndex)
                    FReportWnNetwork.bDistReport=true;
                if (Node.SelectedIndex == TIAImpactedReportIndex)
                    FReportWnNetwork.bImpacted = true;
            }

            // The panel follows the first checked leaf in tree order, which may not be the node
            // just toggled. With nothing left checked, the index passed is -1.
            DoGetFirstTreeSelection(ref nSelectedIndex, ref nSelected);
            DoShowPanel(nSelectedIndex);
        }

        /// <summary>
        /// Returns the first checked child of any top-level group in tree order. When none is
        /// checked, it returns null and -1.
        /// </summary>
        private void DoGetFirstTreeSelection(ref int nSelectedIndex, ref DelphiTreeViewItem nSelected)
        {
	        nSelected = null;
	        nSelectedIndex = -1;

	        for (int i = 0; i <= tvReport.Items.Count - 1; i++)
	        {
		        var parent = (DelphiTreeViewItem)tvReport.Items[i];
		        if (!parent.HasItems)
			        continue;

		        foreach (DelphiTreeViewItem child in parent.Items)
		        {
			        if (child.StateIndex != 1)
				        continue;

			        nSelected = child;
			        nSelectedIndex = child.SelectedIndex;
			        return;
		        }
	        }
        }


        /// <summary>
        /// Switches the visible options panel and loads the stored options for report type rpt into
        /// it.
        /// </summary>
        private void DoLoadPanel(TReportPanel rp, TReportType rpt)
        {
            // The outgoing panel's control values are saved under the previous FCurPanelReportType
            // before it is overwritten. Without this, switching reports would lose edits.
            DoSavePanel();
            MOEPanel.Visibility = (rp == TReportPanel.rpMOE || rp == TReportPanel.rpMOEFile) ? Visibility.Visible : Visibility.Hidden;
            if (MOEPanel.Visibility == Visibility.Visible)
            {
                    // The scenario list is shown only for the two file comparison types. It keeps
                    // its previous visibility whenever the MOE panel is hidden.
                    LabelScenario.Visibility = (rpt == TReportType.rptFile2 || rpt == TReportType.rptFile1) ? Visibility.Visible : Visibility.Hidden;
                    lbScenarios.Visibility = LabelScenario.Visibility;
            }
            IntPanel.Visibility = (rp == TReportPanel.rpInt) ? Visibility.Visible : Visibility.Hidden;
            ArtPanel.Visibility = (rp == TReportPanel.rpArt) ? Visibility.Visible : Visibility.Hidden;
            GraphicsPanel.Visibility = (rp == TReportPanel.rpGraphics) ? Visibility.Visible : Visibility.Hidden;
            HeaderPanel.Visibility = (rp == TReportPanel.rpHeader) ? Visibility.Visible : Visibility.Hidden;
            FCurPanelReportType = rpt;
            // Intersection report options are stored as a bit set per report type and shown as a
            // multi-select list.
            if (rpt >= TReportType.rptInt1 && rpt <= TReportType.rptInt7)
            {
                IntRptLst.FillMSList(FReportInfo.FIntReportOptions[(int)rpt].ToInt32());
                return;
            }

            if (rpt == TReportType.rptArt)
            {
                artartList.SelectedItems.Clear();
                // FArterials holds up to MAX_ARTERIAL + 1 names per report type, ended by the
                // first empty string. Names missing from the list are skipped.
                for (int i = 0; i <= CommonConstants.MAX_ARTERIAL; i++)
                {
                    if (FReportInfo.FArterials[(int)rpt, i] == string.Empty)
                        break;
                    int nIndex = artartList.Items.Cast<ListBoxItem>().ToList().FindIndex(item => item.Content.ToString() == FReportInfo.FArterials[(int)rpt, i]);
                    if (nIndex >= 0)
                    {
                        artartList.SelectedItems.Add(artartList.Items[nIndex]);
                    }
                }
                return;
            }

            // Relies on the enum order rptNet1, rptNet2, rptFile1, rptFile2; types before rptFile1
            // are network reports.
            if (rpt >= TReportType.rptNet1 && rpt <= TReportType.rptFile2)
            {
                MOERptLst.FillMSList(FReportInfo.FMOEReportOptions[(int)rpt].ToInt32());
                DetailLst.Items.Clear();
                DetailLst.Items.Add(new ListBoxItem
                {
                    Content = "By Arterial"
                });
                DetailLst.Items.Add("Network/Zone Total");
                // Network reports get five detail rows whose positions match the stored detail
                // bits directly: lane group, approach, intersection, arterial and network/zone
                // total.
                if (rpt < TReportType.rptFile1)
                {
                    DetailLst.Items.Insert(0, new ListBoxItem
                    {
                        Content = "By Lane Group"
                    });
                    DetailLst.Items.Insert(1, new ListBoxItem
                    {
                        Content = "By Approach"
                    });
                    DetailLst.Items.Insert(2, new ListBoxItem
                    {
                        Content = "By Intersection"
                    });
                    DetailLst.FillMSList(FReportInfo.FMOEReportDetail[(int)rpt].ToInt32());
                }
                else
                {
                    // File reports lack the first three rows, so dividing by 8 drops those bits.
                    // Example: stored 24 (bits 3 and 4) becomes 3, which selects both remaining
                    // rows. DoSavePanel multiplies by 8 to match.
                    DetailLst.FillMSList(FReportInfo.FMOEReportDetail[(int)rpt].ToInt32()/8);
                }
                ArtList.SelectedItems.Clear();
                for (int i = 0; i <= CommonConstants.MAX_ARTERIAL; i++)
                {
                    if (FReportInfo.FArterials[(int)rpt, i] == string.Empty)
                        break;
                    int nIndex = ArtList.Items.Cast<ListBoxItem>().ToList().FindIndex(item => item.Content.ToString() == FReportInfo.FArterials[(int)rpt, i]);
                    if (nIndex >= 0)
                    {
                        ArtList.SelectedItems.Add(ArtList.Items[nIndex]);
                    }
                }
                return;
            }

            // Any other type has no stored options, so it is recorded as rpt25 to make the next
            // DoSavePanel a no-op.
            FCurPanelReportType = TReportType.rpt25;
        }

        /// <summary>
        /// Writes the visible panel's control state back into FReportInfo under
        /// FCurPanelReportType. It is the inverse of the loads in DoLoadPanel.
        /// </summary>
        private void DoSavePanel()
        {
            if (FCurPanelReportType == TReportType.rpt25)
                return;
            if (FCurPanelReportType >= TReportType.rptInt1 && FCurPanelReportType <= TReportType.rptInt7)
            {
                FReportInfo.FIntReportOptions[(int)FCurPanelReportType] = SetOf<TReportOptionsEnum>.FromInt32(IntRptLst.RetrieveMSList());
                return;
            }
            
            if (FCurPanelReportType == TReportType.rptArt)
            {
                // Clears all MAX_ARTERIAL + 1 slots, then stores at most MAX_ARTERIAL names. The
                // last slot therefore always stays empty and ends the read loop in DoLoadPanel.
                for (int i = 0; i <= CommonConstants.MAX_ARTERIAL; i++)
                {
                    FReportInfo.FArterials[(int)FCurPanelReportType, i] = string.Empty;
                }
                {
                    int nCount = 0;
                    int nListCount = artartList.Items.Count;
                    int i = 0;
                    int loopTo = nListCount - 1;
                    for (i = 0; i <= loopTo; i++)
                    {
                        if (artartList.SelectedItems.Contains(artartList.Items[i]))
                        {
                            FReportInfo.FArterials[(int)FCurPanelReportType, nCount] = ((ListBoxItem)artartList.Items[i]).Content.ToString();
                            nCount++;
                            if (nCount == CommonConstants.MAX_ARTERIAL)
                                break;
                        }
                    }
                }
                return;
            }

            if (FCurPanelReportType >= TReportType.rptNet1 && FCurPanelReportType <= TReportType.rptFile2)
            {
                FReportInfo.FMOEReportOptions[(int)FCurPanelReportType] = SetOf<TMOEReportOptionsEnum>.FromInt32(MOERptLst.RetrieveMSList());
                if (FCurPanelReportType < TReportType.rptFile1)
                {
                    FReportInfo.FMOEReportDetail[(int)FCurPanelReportType] = SetOf<TMOEReportDetailEnum>.FromInt32(DetailLst.RetrieveMSList());
                }
                else
                {
                    // Example: both rows of the two-row file list selected gives 3, stored as 24
                    // so the bits line up with the five-row layout.
                    int nBitSet = 8 * DetailLst.RetrieveMSList();
                    FReportInfo.FMOEReportDetail[(int)FCurPanelReportType] = SetOf<TMOEReportDetailEnum>.FromInt32(nBitSet);
                }
                for (int i = 0; i <= CommonConstants.MAX_ARTERIAL; i++)
                {
                    FReportInfo.FArterials[(int)FCurPanelReportType, i] = string.Empty;
                }
                int nListCount = ArtList.Items.Count;
                int nCount = 0;
                for (int i = 0; i <= nListCount - 1; i++)
                {
                    if (ArtList.SelectedItems.Contains(ArtList.Items[i]))
                    {
                        FReportInfo.FArterials[(int)FCurPanelReportType, nCount] = ((ListBoxItem)ArtList.Items[i]).Content.ToString();
                        nCount++;
                        if (nCount == CommonConstants.MAX_ARTERIAL)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows a font's caption, made of the family name, then " Bold" or " Italic" if set, then
        /// the size text from dStr. It also resets that slot's staging copy from FReportInfo.
        /// </summary>
        private void DoSetFontName(int t)
        {
            string fontNamestr = FReportInfo.FontNames[t];
            if (FReportInfo.FontWeights[t] == FontWeights.Bold)
                fontNamestr += " Bold";
            if (FReportInfo.FontStyle[t] == FontStyles.Italic)
                fontNamestr += " Italic";
            fontNamestr = fontNamestr + " " + FReportInfo.FontSizes[t].dStr();
            if (t == 0)
                Panel1.Text = fontNamestr;
            else
                Panel2.Text = fontNamestr;
            // Keeping the staging arrays equal to FReportInfo means ApplyClick writes back the
            // shown fonts even if the dialog was never used.
            FontNames[t] = FReportInfo.FontNames[t];
            FontSizes[t] = FReportInfo.FontSizes[t];
            FontStyle[t] = FReportInfo.FontStyle[t];
            FontWeight[t] = FReportInfo.FontWeights[t];
        }
        /// <summary>
        /// Saves the header and graphics settings now, without closing the dialog; the mrNone
        /// result keeps the Show loop from acting.
        /// </summary>
        public void ApplyClick(object sender, RoutedEventArgs e)
        {
            // Header and graphics fields are copied only after their panels have been opened in
            // this session. Fields never visited keep the values read at start.
            if (FSaveHeader)
            {
                FReportInfo.header[0] = Header0.Text;
                FReportInfo.header[1] = Header1.Text;
                FReportInfo.header[2] = Header2.Text;
                FReportInfo.header[3] = Header3.Text;
                FReportInfo.header[4] = Header4.Text;
                FReportInfo.header[5] = Header5.Text;
                FReportInfo.header[6] = Header6.Text;
                FReportInfo.header[7] = Header7.Text;
                FReportInfo.page1 = GrapHelpUnitUnit.dVal(Page1.Text);
            }

            if (FSaveGraphics)
            {
                FReportInfo.graphOptions = new SetOf<sGraphOptionsEnum>();
                if (ShadeChk.IsChecked.GetValueOrDefault()) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goShading);
                if (HCheck.IsChecked.GetValueOrDefault()) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goHLines);
                FReportInfo.shadeColors[0] = ((SolidColorBrush)Shape1.Fill).Color;
                FReportInfo.shadeColors[1] = ((SolidColorBrush)Shape2.Fill).Color;
                // Copies both staged fonts back into FReportInfo.
                for (int t=FontNames.GetLowerBound(0); t <= FontNames.GetUpperBound(0); t++)
                {
                    FReportInfo.FontNames[t] = FontNames[t];
                    FReportInfo.FontSizes[t] = FontSizes[t];
                    FReportInfo.FontStyle[t] = FontStyle[t];
                    FReportInfo.FontWeights[t] = FontWeight[t];
                }

                switch (piccmb.SelectedIndex)
                {
                    case 1:
                        FReportInfo.Display = eReportDisplay.rptBW;
                        break;
                    case 2:
                        FReportInfo.Display = eReportDisplay.rptNoPic;
                        break;
                    default:
                        FReportInfo.Display = eReportDisplay.rptColor;
                        break;
                }
            }
            FReportInfo.WriteToIni();
            // mrNone keeps the dialog open.
            ModalResult = TModalResult.mrNone;
        }

        /// <summary>
        /// Restores the tree check marks from a bitmask built like DoGetTreeSelected's, plus the
        /// TIA flags already on the network. The first restored leaf is applied with DoTreeClick
        /// and each later one with DoTreeCtrlClick, so the result is a multi-selection.
        /// </summary>
        private void DoSetTreeSelected(long nSelected)
        {
            int nIndex=0;
            int treeIndex;
            int nCount = 0;

            for (int i = 0; i <= tvReport.Items.Count - 1; i++)
            {
                if (((DelphiTreeViewItem)tvReport.Items[i]).HasItems)
                {
                    foreach (var child in ((DelphiTreeViewItem)tvReport.Items[i]).Items)
                    {
                        DelphiTreeViewItem parentChild = (DelphiTreeViewItem)child;
                        // TIA leaves are restored from the network flags and use no bit or counter
                        // slot.
                        if (new[]{TIADistReportIndex,TIAImpactedReportIndex}.Contains(parentChild.SelectedIndex))
                        {
                            if ((parentChild.SelectedIndex == TIADistReportIndex && FReportWnNetwork.bDistReport) ||
                                (parentChild.SelectedIndex == TIAImpactedReportIndex && FReportWnNetwork.bImpacted))
                            {
                                nCount++;
                                ((DelphiTreeViewItem) parentChild.Parent).IsExpanded = true;
                                FInExpand = false;
                                // The first restored item uses a single click, which clears any
                                // earlier marks; later items are added with Ctrl-style toggles.
                                if(nCount == 1)
                                    DoTreeClick(parentChild);
                                else
                                    DoTreeCtrlClick(parentChild);
                            }
                            continue;
                        }

                        nIndex++;
                        // Only the first 64 non-TIA leaves of each group are examined, matching
                        // the 64 bits of the mask.
                        if (nIndex > 63)
                        {
                            break;
                        }

                        treeIndex = parentChild.SelectedIndex;
                        parentChild.StateIndex = 0;
                        // Example: nSelected = 9 restores the leaves with SelectedIndex 0 and 3,
                        // expanding their groups.
                        if ((nSelected & (Convert.ToInt64(1) << treeIndex)) != 0)
                        {
                            nCount++;
                            ((DelphiTreeViewItem) parentChild.Parent).IsExpanded = true;
                            FInExpand = false;
                            if (nCount == 1)
                            {
                                DoTreeClick(parentChild);
                            }
                            else
                            {
                                DoTreeCtrlClick(parentChild);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every control from FReportInfo and the network: scenarios, zones, intersections,
        /// arterials, tree selection, headers, display mode, shading and fonts.
        /// </summary>
        private void DoSetupControls()
        {
            lbScenarios.Items.Clear();
            lbScenarios.Items.SortDescriptions.Clear();
            int j = 0;
            // The arrays are resized to the scenario count and filled in the same order that the
            // names are added to the list.
            Array.Resize(ref FScenarioIDs, ((CoreProject)FReportWnNetwork.project).NetworkScenarios.Count);
            Array.Resize(ref FScenarioNames, ((CoreProject)FReportWnNetwork.project).NetworkScenarios.Count);
            foreach (var scenario in ((CoreProject)FReportWnNetwork.project).NetworkScenarios)
            {
                FScenarioIDs[j] = scenario.NetworkID;
                FScenarioNames[j] = scenario.networkScenario.ScenarioName;
                lbScenarios.Items.Add(scenario.networkScenario.ScenarioName);
                // Pre-selects the scenario that is the network being reported on.
                if (FReportWnNetwork == scenario)
                    lbScenarios.SelectedIndex = j;
                j++;
            }
            // An empty property name sorts the entries by their own string value.
            lbScenarios.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            FCurPanelReportType = TReportType.rpt25;
            // FCurPanelReportType is set to rpt25 first, so this panel reset saves nothing and the
            // freshly filled lists are not written over FReportInfo.
            DoLoadPanel(TReportPanel.rpNone, TReportType.rpt25);
            ZoneList.Items.SortDescriptions.Clear();
            FReportWnNetwork.ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            ZoneList.Text = FReportWnNetwork.mNetworkCurZone;
            FReportWnNetwork.FillNodeNamesList(IntList, FLocalI, "%any%",
                new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE, SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE,
                    SIM_StatTypeEnumSetEnum.NODE_NUM_STAT_TYPE), false);

            // Scope priority: a given intersection first, then a current zone, then the whole
            // network.
            if (FLocalI != 0)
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
            TStrings Arts = new TStrings();
            FReportWnNetwork.ListArterials(Arts);
            ArtList.Items.Clear();
            ArtList.Items.SortDescriptions.Clear();
            artartList.Items.Clear();
            artartList.Items.SortDescriptions.Clear();
            // Both arterial lists get the same names, one for arterial reports and one for MOE
            // reports.
            foreach (Note anArt in Arts)
            {
                ArtList.Items.Add(new ListBoxItem
                {
                    Content = anArt.str
                });
                artartList.Items.Add(new ListBoxItem
                {
                    Content = anArt.str
                });
            }

            ArtList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
            artartList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
            // Restores the saved report choices; this also loads the options panel of the first
            // restored report.
            DoSetTreeSelected(FReportInfo.SetReportTypeSetAsInt64(FReportInfo.FReportTypeSet));

            FInExpand = false;

            // Eight header lines plus the starting page number.
            Header0.Text = FReportInfo.header[0];
            Header1.Text = FReportInfo.header[1];
            Header2.Text = FReportInfo.header[2];
            Header3.Text = FReportInfo.header[3];
            Header4.Text = FReportInfo.header[4];
            Header5.Text = FReportInfo.header[5];
            Header6.Text = FReportInfo.header[6];
            Header7.Text = FReportInfo.header[7];
            Page1.Text = FReportInfo.page1.dStr();

            // Combo positions map as 0 to color, 1 to black and white and 2 to no pictures; the
            // same mapping is used when reading it back.
            switch (FReportInfo.Display)
            {
                case eReportDisplay.rptBW:
                    piccmb.SelectedIndex = 1;
                    break;
                case eReportDisplay.rptNoPic:
                    piccmb.SelectedIndex = 2;
                    break;
                default: //eReportDisplay.rptColor
                    piccmb.SelectedIndex = 0;
                    break;
            }

            // Shade colors are kept in the swatch fills; ApplyClick and Show read them back from
            // there.
            ShadeChk.IsChecked = FReportInfo.graphOptions.Contains(sGraphOptionsEnum.goShading);
            HCheck.IsChecked = FReportInfo.graphOptions.Contains(sGraphOptionsEnum.goHLines);
            Shape1.Fill = new SolidColorBrush(FReportInfo.shadeColors[0]);
            Shape2.Fill = new SolidColorBrush(FReportInfo.shadeColors[1]);
            DoSetFontName(0);
            DoSetFontName(1);
        }

        /// <summary>
        /// Delegate types for the local lambdas declared in DoPositionTreeViewItem,
        /// PrintHCMPedestrianReports and Show.
        /// </summary>
        private delegate void DoPositionTreeViewItem_ClearAllNodes(TreeView aTreeview);
        private delegate bool PrintHCMPedestrianReports_IsSelected(int aTreeIndex, TreeView atvReport);
        private delegate bool Show_IsSelected(int aTreeIndex, TreeView atvReport);

        /// <summary>
        /// Selects the top-level tree item whose header matches aNodeText, ignoring case, and marks
        /// it. For a group item, it expands the group and selects its first child with DoTreeClick.
        /// </summary>
        private void DoPositionTreeViewItem(string aNodeText)
        {
            DoPositionTreeViewItem_ClearAllNodes ClearAllNodes = (aTreeview) =>
            {
                for (int i = 0; i <= aTreeview.Items.Count - 1; i++)
                {
                    ((DelphiTreeViewItem)aTreeview.Items[i]).IsSelected = false;
                    ((DelphiTreeViewItem)aTreeview.Items[i]).StateIndex = -1;
                    ((DelphiTreeViewItem)aTreeview.Items[i]).IsExpanded = false;
                }
            };
            // Both sides are upper-cased, so a match ignores case; with no match nothing changes.
            aNodeText = aNodeText.ToUpper();
            int treeIndex = -1;
            for (int i = 0; i <= tvReport.Items.Count - 1; i++)
            {
                if (((DelphiTreeViewItem)tvReport.Items[i]).HeaderText.ToUpper() == aNodeText)
                {
                    treeIndex = i;
                    break;
                }
            }

            if (treeIndex != -1)
            {
                ((DelphiTreeViewItem)tvReport.Items[treeIndex]).IsSelected = true;
                ((DelphiTreeViewItem)tvReport.SelectedItem).StateIndex = 1;
                ((DelphiTreeViewItem)tvReport.Items[treeIndex]).Visibility = Visibility.Visible;
                if (((DelphiTreeViewItem)tvReport.Items[treeIndex]).HasItems)
                {
                    ((DelphiTreeViewItem)tvReport.Items[treeIndex]).ExpandSubtree();
                    ((DelphiTreeViewItem)((DelphiTreeViewItem)tvReport.Items[treeIndex]).Items[0]).IsSelected = true;
                    ((DelphiTreeViewItem)tvReport.SelectedItem).IsSelected = true;
                    ((DelphiTreeViewItem)tvReport.SelectedItem).StateIndex = 1;
                    // DoTreeClick makes the first child the only checked report and shows its
                    // options panel.
                    DoTreeClick((DelphiTreeViewItem)tvReport.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Runs the whole dialog for network aNetwork, with i as the intersection to pre-select (0
        /// for none). It loops until a report is printed or saved, a preview declines to reopen, or
        /// the user cancels.
        /// </summary>
        public void Show(int i, SynNetwork aNetwork)
        {
	        int nCount;
	        int nIndex;
	        bool found = false;

	        Show_IsSelected IsSelected = (aTreeIndex, atvReport) =>
	        {
		        bool result = false;
		        result = false;
		        for (int k = 0; k <= atvReport.Items.Count - 1; k++)
		        {
			        if(((DelphiTreeViewItem)atvReport.Items[k]).HasItems)
				        continue;
			        if(((DelphiTreeViewItem) atvReport.Items[k]).StateIndex != 1)
				        continue;
			        if(new[]{aTreeIndex}.Contains(((DelphiTreeViewItem)atvReport.Items[k]).SelectedIndex))
			        {
				        result = true;
			        }
		        }
		        return result;
	        };

            FReportWnNetwork = aNetwork;
            FLocalI = i;
            // A fresh settings object is read each time the dialog is opened.
            FReportInfo = new TReportInfo(FReportWnNetwork, GrapHelpUnitUnit.REGKEY_REPORT70);
            FReportInfo.ReadFromIni(false);
            DoSetupControls();

            // Must come after DoSetupControls, which has already restored the saved tree selection
            // that this may override.
            if (FReportSelectionParameters != string.Empty)
                DoPositionTreeViewItem(FReportSelectionParameters);

            while(true)
            {
                // Reset before each showing so that closing the window without a button turns into
                // mrCancel in Window_Closing.
                ModalResult = TModalResult.mrNone;
                ShowDialog();
                nCount = 0;
                found = false;
                // Print, preview and save-text all copy the whole dialog into FReportInfo and
                // persist it before producing output.
                if (ModalResult == TModalResult.mrOk || ModalResult == TModalResult.mrHelp || ModalResult == TModalResult.mrAbort)
                {
                    // Saves the visible panel's options, which are otherwise stored only when the
                    // panel changes.
                    DoSavePanel();
                    long nSelected = DoGetTreeSelected();
                    // Converts the tree bitmask into the report type set used by the report
                    // writer.
                    FReportInfo.FReportTypeSet = FReportInfo.GetReportTypeSetAsInt64(nSelected);
                    FReportInfo.header[0] = Header0.Text;
                    FReportInfo.header[1] = Header1.Text;
                    FReportInfo.header[2] = Header2.Text;
                    FReportInfo.header[3] = Header3.Text;
                    FReportInfo.header[4] = Header4.Text;
                    FReportInfo.header[5] = Header5.Text;
                    FReportInfo.header[6] = Header6.Text;
                    FReportInfo.header[7] = Header7.Text;
                    FReportInfo.page1 = GrapHelpUnitUnit.dVal(Page1.Text);
                    switch (piccmb.SelectedIndex)
                    {
                        case 1:
                            FReportInfo.Display = eReportDisplay.rptBW;
                            break;
                        case 2:
                            FReportInfo.Display = eReportDisplay.rptNoPic;
                            break;
                        default: //eReportDisplay.rptColor
                            FReportInfo.Display = eReportDisplay.rptColor;
                            break;
                    }
                    FReportInfo.graphOptions = new SetOf<sGraphOptionsEnum>();
                    if (ShadeChk.IsChecked.Value) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goShading);
                    if (HCheck.IsChecked.Value) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goHLines);
                    FReportInfo.shadeColors[0] = ((SolidColorBrush)Shape1.Fill).Color;
                    FReportInfo.shadeColors[1] = ((SolidColorBrush)Shape2.Fill).Color;
                    FReportInfo.WriteToIni();
                    // FindIntSel's result becomes the report node; 0 means no single intersection.
                    if (IntRad.IsChecked.Value)
                        FReportInfo.FReportNodeId = FReportWnNetwork.FindIntSel(IntList);
                    else
                        FReportInfo.FReportNodeId = 0;
                    if (ZoneRad.IsChecked.Value)
                        FReportInfo.FCurZone = ZoneList.Text;
                    else
                        FReportInfo.FCurZone = "%any%";
                    // The intersection scope also keeps the typed zone as the network's current
                    // zone.
                    if (ZoneRad.IsChecked == true || IntRad.IsChecked == true)
                    {
                        FReportWnNetwork.mNetworkCurZone = ZoneList.Text;
                    }
                    else
                    {
                        FReportWnNetwork.mNetworkCurZone = String.Empty;
                    }
                    FReportInfo.FReportApproachId = 0;

                    // Scenarios are collected only when a file comparison report is among the
                    // selected types.
                    if ((new SetOf<TReportType>(TReportType.rptFile1, TReportType.rptFile2) * FReportInfo.FReportTypeSet) != new SetOf<TReportType>())
                    {
                        nCount = 0;
                        found = false;
                        nIndex = 0;
                        // Clears all MAX_FILES + 1 scenario slots before refilling them.
                        for (nIndex = 0; nIndex <= CommonConstants.MAX_FILES; nIndex++)
                        {
                            FReportInfo.FReportScenarios[nIndex] = Guid.Empty;
                        }
                        nCount = 0;
                        found = false;
                        nIndex = 0;
                        // Example: arrays A, B with the sorted list showing A and B, and both
                        // selected. A matches FScenarioNames[0] and fills slot 0; B matches index
                        // 1 and fills slot 1.
                        for (int n = 0; n <= FScenarioIDs.Length - 1 && n<lbScenarios.Items.Count; n++)
                        {
                            if (lbScenarios.SelectedItems.Contains(lbScenarios.Items[n]))
                            {
                                nIndex = 0;
                                found = false;
                                // found ends the name search after the first slot is filled, so a
                                // duplicated name adds only the first matching scenario ID.
                                while (nIndex <= FScenarioNames.Length - 1 && !found)
                                {
                                    if (lbScenarios.Items[n].ToString() == FScenarioNames[nIndex])
                                    {
                                        nCount = 0;
                                        // Each ID goes into the first empty slot. Once all slots
                                        // are full, further selections are left out.
                                        while (nCount <= CommonConstants.MAX_FILES)
                                        {
                                            if (FReportInfo.FReportScenarios[nCount] == Guid.Empty)
                                            {
                                                FReportInfo.FReportScenarios[nCount] = FScenarioIDs[nIndex];
                                                found = true;
                                                break;
                                            }
                                            nCount++;
                                        }
                                    }
                                    nIndex++;
                                }
                            }
                        }

                    }

                    if (ModalResult == TModalResult.mrOk)
                    {
                        // If the printer does not validate, nothing is printed but the loop still
                        // ends.
                        if (PrintHelper.Printer.ValidatePrinter())
                        {
                            SynTReportWriter repWriter = new SynTReportWriter(ref FReportInfo, FReportWnNetwork);
                            repWriter.DoRunReport(string.Empty, null);
                            repWriter.Dispose();
                        }
                        break;
                    }
                    else
                    {
                        // Preview: after the preview returns true, the loop shows the setup dialog
                        // again; false ends the dialog.
                        if (ModalResult == TModalResult.mrHelp)
                        {
                            if (!PrintHelper.Printer.ValidatePrinter())
                                break;
                            SynReportPreview previewForm = new SynReportPreview();
                            previewForm.Owner = this;
                            if (!previewForm.ShowReportPreview(FReportInfo, FReportWnNetwork))
                                break;
                        }
                        else
                        {
                            // Save text (mrAbort) offers a default name built from the project
                            // file name plus "_report.txt". Cancelling the file dialog reopens the
                            // setup dialog.
                            LogReports("Save Text", nSelected);
                            SaveDialog1.FileName = System.IO.Path.GetFileNameWithoutExtension(FReportWnNetwork.project.FileName)+"_report.txt";
                            if (SaveDialog1.ShowDialog(SynMainFrmModel.frmSynchroMain) == true)
                            {
                                SynTReportWriter repWriter = new SynTReportWriter(ref FReportInfo, FReportWnNetwork);
                                repWriter.DoRunReport(SaveDialog1.FileName, null);
                                repWriter.Dispose();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            // The settings object is released, and the dialog closed, however the loop ended.
            FReportInfo = null;
            Close();
            SynMainFrmModel.frmSynchroMain.Focus();
        }

        /// <summary>
        /// Writes the chosen reports to the log: a description of the TIA choice when any is
        /// checked, and the regular report bitmask as a decimal number when non-zero (9 for indices
        /// 0 and 3).
        /// </summary>
        private void LogReports(string rptMethod, long reportSelections )
        {
            if (FTIASelected)
            {
                string sTIASelection = string.Empty;
                if (FReportWnNetwork.bDistReport && FReportWnNetwork.bImpacted)
                {
                    sTIASelection = "Distributed and Impacted";
                }
                else if (FReportWnNetwork.bDistReport)
                {
                    sTIASelection = "Distributed";
                }
                else if (FReportWnNetwork.bImpacted)
                {
                    sTIASelection = "Impacted";
                }



                // The logger is named after this method's declaring type.
                LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType).Info("Selected TIA Reports for " + rptMethod + ": " + sTIASelection);
            }
            if (reportSelections != 0)
            {
                LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType).Info($"Selected Reports for {rptMethod}: {reportSelections}");
            }
        }

        /// <summary>
        /// Previews the three TWSC pedestrian reports without showing the setup dialog. It uses the
        /// stored header, display and graphics settings that DoSetupControls loads into the
        /// controls, and runs network-wide.
        /// </summary>
        public void PrintHCMPedestrianReports(SynNetwork aNetwork)
        {
	        PrintHCMPedestrianReports_IsSelected IsSelected = (aTreeIndex, atvReport) =>
	        {
		        bool result = false;
		        result = false;
		        for (int i = 0; i <= atvReport.Items.Count - 1; i++)
		        {
			        if (((DelphiTreeViewItem)atvReport.Items[i]).HasItems)
				        continue;
			        if (((DelphiTreeViewItem)atvReport.Items[i]).StateIndex != 1)
				        continue;
			        if (new[] {aTreeIndex}.Contains(((DelphiTreeViewItem)atvReport.Items[i]).SelectedIndex))
			        {
				        result = true;
			        }
		        }
		        return result;
	        };

            FReportWnNetwork = aNetwork;
            FLocalI = 0;
            FReportInfo = new TReportInfo(FReportWnNetwork, GrapHelpUnitUnit.REGKEY_REPORT70);
            FReportInfo.ReadFromIni(false);
            DoSetupControls();
            // Replaces the stored report choice for this run only; unlike Show, nothing here calls
            // WriteToIni.
            FReportInfo.FReportTypeSet =
                new SetOf<TReportType>(TReportType.rptHCM2010TWSCPedestrians, TReportType.rptHCM6thTWSCPedestrians, TReportType.rptHCM7thTWSCPedestrians);
            FReportInfo.header[0] = Header0.Text;
            FReportInfo.header[1] = Header1.Text;
            FReportInfo.header[2] = Header2.Text;
            FReportInfo.header[3] = Header3.Text;
            FReportInfo.header[4] = Header4.Text;
            FReportInfo.header[5] = Header5.Text;
            FReportInfo.header[6] = Header6.Text;
            FReportInfo.header[7] = Header7.Text;
            FReportInfo.page1 = GrapHelpUnitUnit.dVal(Page1.Text);
            switch (piccmb.SelectedIndex)
            {
                case 1:
                    FReportInfo.Display = eReportDisplay.rptBW;
                    break;
                case 2:
                    FReportInfo.Display = eReportDisplay.rptNoPic;
                    break;
                default: //eReportDisplay.rptColor
                    FReportInfo.Display = eReportDisplay.rptColor;
                    break;
            }

            FReportInfo.graphOptions = new SetOf<sGraphOptionsEnum>();
            if (ShadeChk.IsChecked.Value) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goShading);
            if (HCheck.IsChecked.Value) FReportInfo.graphOptions.Include(sGraphOptionsEnum.goHLines);
            FReportInfo.shadeColors[0] = ((SolidColorBrush)Shape1.Fill).Color;
            FReportInfo.shadeColors[1] = ((SolidColorBrush)Shape2.Fill).Color;
            // Forces whole-network scope: no node, any zone, no current zone on the network.
            FReportInfo.FReportNodeId = 0;
            FReportInfo.FCurZone = "%any%";
            FReportWnNetwork.mNetworkCurZone = String.Empty;
            FReportInfo.FReportApproachId = 0;

            // Opened without an owner, and its return value is not used.
            SynReportPreview PedReportPreviewForm = new SynReportPreview();
            PedReportPreviewForm.ShowReportPreview(FReportInfo, FReportWnNetwork);
        }
        #endregion Private Functions

        /// <summary>
        /// Header text of the tree node to pre-select when Show next runs.
        /// </summary>
        public string ReportSelectionParameters
        {
            get
            {
                return FReportSelectionParameters;
            }

            set
            {
                FReportSelectionParameters = value;
            }
        }

        /// <summary>
        /// A window closed without a button, such as through the title bar, becomes a cancel so the
        /// Show loop ends. A result already set, such as mrOk from Print, is kept.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ModalResult == TModalResult.mrNone)
                ModalResult = TModalResult.mrCancel;
        }

        /// <summary>
        /// Save-text button: mrAbort makes the Show loop ask for a file name and write the report.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = TModalResult.mrAbort;
            Hide();
        }

        /// <summary>
        /// Hides the window with mrCancel so the Show loop ends without output.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = TModalResult.mrCancel;
            Hide();
        }
    }
}
