// SimTraffic's report setup (TfrmSimReportSetup, opened by the window's Create Report and Report Header commands as
// `Show(i, FrameSNet)`, `Show(i, FrameSNet, true)` for the header only). It shows the scenario's report settings
// (SimTReportInfo, section ReportST50): the reports, the performance measures, the detail, intervals, multiple
// runs, zone and the header lines; the report writer (SimTReportWriter) previews, prints or saves the reports as
// text.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TfrmSimReportSetup : Window
    {
        // the performance measures of the performance report, in the order the report prints them
        private static readonly KeyValuePair<sReportOptionsEnum, string>[] MOEOptions =
        {
            new(sReportOptionsEnum.rptTotDelay, "Total Delay"),
            new(sReportOptionsEnum.rptDelayVeh, "Delay / Vehicle"),
            new(sReportOptionsEnum.rptStopDelay, "Stop Delay"),
            new(sReportOptionsEnum.rptStopDelayVeh, "Stop Delay / Vehicle"),
            new(sReportOptionsEnum.rptStops, "Total Stops"),
            new(sReportOptionsEnum.rptStopsVeh, "Stops / Vehicle"),
            new(sReportOptionsEnum.rptDist, "Travel Distance"),
            new(sReportOptionsEnum.rptTime, "Travel Time"),
            new(sReportOptionsEnum.rptSpeed, "Average Speed"),
            new(sReportOptionsEnum.rptFuel, "Fuel Used"),
            new(sReportOptionsEnum.rptFuelEcon, "Fuel Efficiency"),
            new(sReportOptionsEnum.rptEmm, "Emissions"),
            new(sReportOptionsEnum.rptVehEntered, "Vehicles Entered"),
            new(sReportOptionsEnum.rptVehsExited, "Vehicles Exited"),
            new(sReportOptionsEnum.rptWaitingBefore, "Denied Entry Before"),
            new(sReportOptionsEnum.rptWaitingAfter, "Denied Entry After"),
            new(sReportOptionsEnum.rptDensity, "Density"),
            new(sReportOptionsEnum.rptOccupancy, "Occupancy")
        };

        /// <summary>
        /// Maps each report option to its check box. Both DoSetupControls and DoSaveControls walk
        /// this map, and saving builds the option set only from checked boxes, so an option with no
        /// entry here is dropped from the settings on every save.
        /// </summary>
        private readonly Dictionary<sReportOptionsEnum, CheckBox> mOptionChecks = new Dictionary<sReportOptionsEnum, CheckBox>();
        /// <summary>
        /// Read anew on each Show. Edits reach it only through DoSaveControls.
        /// </summary>
        private SimTReportInfo mReportInfo;
        private SimNetwork mNet;

        public TfrmSimReportSetup()
        {
            InitializeComponent();
            mOptionChecks[sReportOptionsEnum.rptOverall] = OverallChk;
            mOptionChecks[sReportOptionsEnum.rptMOE] = MOEChk;
            mOptionChecks[sReportOptionsEnum.rptArterial] = ArterialChk;
            mOptionChecks[sReportOptionsEnum.rptQueue] = QueueChk;
            mOptionChecks[sReportOptionsEnum.rptActuated] = ActuatedChk;
            mOptionChecks[sReportOptionsEnum.rptByInterval] = ByIntervalChk;
            mOptionChecks[sReportOptionsEnum.rptShowBend] = ShowBendChk;
            mOptionChecks[sReportOptionsEnum.rptMultiple] = MultipleChk;
            // The performance measure boxes are built in code, so their order in MOEPanel follows
            // the MOEOptions array.
            foreach (var moe in MOEOptions)
            {
                var check = new CheckBox { Content = moe.Value, Margin = new Thickness(2) };
                MOEPanel.Children.Add(check);
                mOptionChecks[moe.Key] = check;
            }
        }

        // i: the intersection selected in the window (0: none), then the one reported
        public void Show(int i, SimNetwork aNetwork, bool aHeaderOnly = false)
        {
            mNet = aNetwork;
            // A fresh report info is loaded on each showing, so any unsaved edits from an earlier
            // showing are lost.
            mReportInfo = new SimTReportInfo(aNetwork, GrapHelpUnitUnit.REGKEY_REPORT_ST50);
            mReportInfo.ReadFromIni(false);
            // Only a positive intersection replaces the stored selection; 0 keeps the one read
            // from the settings.
            if (i > 0)
            {
                mReportInfo.IntSel = i;
            }

            // Null names become empty strings, because ShowRuns and SelectRunsBtnClick treat an
            // empty name as the end of the run list.
            for (int n = 0; n <= mReportInfo.fileNames.Length - 1; n++)
            {
                mReportInfo.fileNames[n] ??= string.Empty;
            }

            DoSetupControls();
            // Header-only mode hides the report choices and the output buttons. OK still saves
            // every box, and the hidden boxes keep the values they were loaded with.
            ReportsGroup.Visibility = aHeaderOnly ? Visibility.Collapsed : Visibility.Visible;
            PreviewBtn.Visibility = PrintBtn.Visibility = SaveTextBtn.Visibility =
                aHeaderOnly ? Visibility.Collapsed : Visibility.Visible;
            Title = aHeaderOnly ? "Report Header and Footer" : "Select Reports";
            // This is modal. It returns once OKBtnClick sets DialogResult or the window is closed.
            ShowDialog();
        }

        private void DoSetupControls()
        {
            foreach (var option in mOptionChecks)
            {
                option.Value.IsChecked = mReportInfo.Options.Contains(option.Key);
            }

            // The combo's item index must equal the integer value of eReportSection.
            SectionCombo.SelectedIndex = (int)mReportInfo.section;
            ZoneEdit.Text = mReportInfo.curZone;
            // The eight boxes map to header[0] through header[7], so the header array needs at
            // least eight entries.
            TextBox[] headers = { Header0, Header1, Header2, Header3, Header4, Header5, Header6, Header7 };
            for (int h = 0; h < headers.Length; h++)
            {
                headers[h].Text = mReportInfo.header[h];
            }

            Page1.Text = GrapHelpUnitUnit.dStr(mReportInfo.page1);
            ShowRuns();
        }

        private void DoSaveControls()
        {
            var options = new SetOf<sReportOptionsEnum>();
            foreach (var option in mOptionChecks)
            {
                if (option.Value.IsChecked == true)
                {
                    options.Add(option.Key);
                }
            }

            mReportInfo.Options = options;
            // With no selection, SelectedIndex is -1; Math.Max clamps it to section 0.
            mReportInfo.section = (eReportSection)Math.Max(0, SectionCombo.SelectedIndex);
            // An empty zone is stored as "%any%". The next showing displays that text as is.
            mReportInfo.curZone = ZoneEdit.Text == string.Empty ? "%any%" : ZoneEdit.Text;
            TextBox[] headers = { Header0, Header1, Header2, Header3, Header4, Header5, Header6, Header7 };
            for (int h = 0; h < headers.Length; h++)
            {
                mReportInfo.header[h] = headers[h].Text;
            }

            mReportInfo.page1 = GrapHelpUnitUnit.dVal(Page1.Text);
        }

        private void ShowRuns()
        {
            // Counts only the leading non-empty names. For example, "a", "b", "", "c" gives n = 2
            // ("Runs: 2 history files"), and "c" is not counted.
            int n = 0;
            while (n <= mReportInfo.fileNames.Length - 1 && !string.IsNullOrEmpty(mReportInfo.fileNames[n]))
            {
                n++;
            }

            RunsLabel.Text = n == 0 ? "Runs: the current run" : "Runs: " + GrapHelpUnitUnit.dStr(n) + " history files";
        }

        // The runs to average: the scenario's run history files that the user picks.
        public void SelectRunsBtnClick(object Sender, RoutedEventArgs e)
        {
            TStrings runFiles = new TStringList();
            SimMainFrmUnit.ST7FrameWnd.GetAvailableRunFiles(ref runFiles);
            // If the user cancels the selection form, the run list and the Multiple box stay as
            // they were.
            if (!SimMainHelper.ShowSelectRunForm(ref runFiles))
            {
                return;
            }

            // The picked files fill the slots from the start, and every later slot is cleared. For
            // example, 3 picks with 10 slots sets slots 0–2 and empties slots 3–9. Picks beyond
            // the slot count are dropped.
            for (int n = 0; n <= mReportInfo.fileNames.Length - 1; n++)
            {
                mReportInfo.fileNames[n] = n < runFiles.Count ? runFiles.ValueFromIndex[n] : string.Empty;
            }

            // Multiple is checked only when at least one run was picked, so picking none unchecks
            // it.
            MultipleChk.IsChecked = runFiles.Count > 0;
            ShowRuns();
        }

        public void PreviewBtnClick(object Sender, RoutedEventArgs e)
        {
            // The preview uses the values on screen. They are not written to the settings; only OK
            // does that.
            DoSaveControls();
            new SimReportPreview { Owner = this }.ShowReportPreview(mReportInfo, mNet);
        }

        public void PrintBtnClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            // Nothing is written unless the printer check passes. An empty file name sends the
            // reports to the printer.
            if (PrintHelper.Printer.ValidatePrinter())
            {
                DoWriteReport(string.Empty);
            }
        }

        public void SaveTextBtnClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            var dialog = new SaveFileDialog
            {
                Title = "Save Report as Text",
                DefaultExt = "txt",
                Filter = "Text Files (*.txt)|*.txt",
                FileName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(mNet.project.FileName), ".txt")
            };
            if (dialog.ShowDialog(this) == true)
            {
                DoWriteReport(dialog.FileName);
            }
        }

        public void OKBtnClick(object Sender, RoutedEventArgs e)
        {
            DoSaveControls();
            // OK is the only button that persists the settings. Preview, Print and Save change
            // only the in-memory report info.
            mReportInfo.WriteToIni();
            DialogResult = true;
        }

        // The reports to the printer (txtFile empty) or to the text file.
        private void DoWriteReport(string txtFile)
        {
            // The writer takes the info by ref. Passing a local means a reassignment inside the
            // writer does not replace mReportInfo.
            SimTReportInfo info = mReportInfo;
            using (var writer = new SimTReportWriter(ref info, mNet))
            {
                try
                {
                    // Preview is turned off because this path only prints or saves text.
                    writer.DoSetPreview(false);
                    // Multi-run statistics are loaded before DoReport writes anything.
                    writer.DoLoadMultiRunStats();
                    writer.DoReport(txtFile, null);
                }
                catch (SimHistoryLoadException exc)
                {
                    // Only a history load failure is handled here. Any other exception propagates
                    // after the finally block and the writer's disposal.
                    SimMainHelper.ProcessHistoryException(exc);
                }
                finally
                {
                    // Runs even when loading or writing fails, so the multi-run statistics are
                    // always released before the writer is disposed.
                    writer.DoDoneMultiRunStats();
                }
            }
        }
    }
}
