/*
 * Lets the user merge another network file into the current network. Show picks the file and then
 * branches: after a confirmation, a CSV file is read straight into the current network as combined
 * data, while any other file opens this modal window with lane, volume, timing, scenario and by-ID
 * choices preloaded from the registry. The scenario combo is filled from the chosen file and kept
 * index-aligned with scenariosKV, whose names give the scenario GUID. On OK the choices are
 * written back to the registry and passed, with that scenario, to MergeFile.
 */
using log4net;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynCombinedFileUnit;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views {
    /// <summary>
    /// Interaction logic for SynMergeOptionsFrm.xaml
    /// </summary>
    public partial class SynMergeOptionsFrm : Window {
        #region Fields
        /// <summary>
        /// Merge choices as a set, loaded from the registry before the dialog and rebuilt from the
        /// controls after OK; it is stored as a single byte.
        /// </summary>
        internal SetOf<sMergeOptionsEnum> opts;
        /// <summary>
        /// Shared by Show and the browse button, so a second browse starts from the file already in
        /// FileEdit.
        /// </summary>
        public OpenFileDialog OpenDialog1 = new() {
            DefaultExt = "syn",
            Filter = "Synchro 6, 7, 8, 9 or CSV|*.syn;*.sy7;*.csv",
            ShowReadOnly = false,
            CheckPathExists = true,
            CheckFileExists = true,
            Title = "Open File"
        };
        /// <summary>
        /// Scenario list of the selected file: Names hold GUID strings and each Objects entry's
        /// Value holds the text shown in cbScenario, in the same order.
        /// </summary>
        internal TStringList scenariosKV = new();
        #endregion

        #region Constructor
        public SynMergeOptionsFrm() {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        public void SpeedButton1Click(object Sender, RoutedEventArgs e) {
            OpenDialog1.FileName = FileEdit.Text;
            if (OpenDialog1.ShowDialog(this) == true) {
                FileEdit.Text = OpenDialog1.FileName;
                // Picking a different file reloads the scenario list, since the scenarios are read
                // from the file being merged.
                LoadScenariosFromFile(OpenDialog1.FileName);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Greys the label and the combo, and disables the combo, when false is passed.
        /// </summary>
        private void EnableScenarioCombo(bool aEnable) {
            if (aEnable) {
                lblScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                cbScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                cbScenario.IsEnabled = true;
            }
            else {
                lblScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                cbScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                cbScenario.IsEnabled = false;
            }
        }

        private void LoadScenariosFromFile(string aFileName) {
            int i = 0;
            ((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet).GetScenarioListFromNetworkFile(aFileName, ref scenariosKV);
            cbScenario.Items.Clear();
            // Adds the entries in scenariosKV order, so a combo index is also an index into
            // scenariosKV.Names; with an empty list the loop does not run.
            for(i = 0; i <= scenariosKV.Count - 1; i++) {
                cbScenario.Items.Add(scenariosKV.Objects[i].Value);
            }
            if (cbScenario.Items.Count > 0) {
                cbScenario.SelectedIndex = 0;
            }

            // The combo stays usable only when the file yielded at least one scenario.
            EnableScenarioCombo(cbScenario.Items.Count > 0);

        }
        #endregion

        #region Public Methods
        public void Show(bool bData) {
            Guid vScenarioID = Guid.Empty;
            OpenDialog1.Title = "Select file to merge";
            OpenDialog1.FileName = SynchroDesktopSession.ProjectModel.CurrentProject.FileName;
            // Returns before any file dialog opens when the licensing check refuses the merge.
            if (CommonLicensingUnit.NotAllowedForLightMessage(true)) {
                return;
            }
            // Cancelling the file dialog closes this window without merging.
            if (OpenDialog1.ShowDialog(SynMainFrmModel.frmSynchroMain) != true) {
                Close();
                return;
            }
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType).Info("Merge File: " + OpenDialog1.FileName);
            string fileExtension = Path.GetExtension(OpenDialog1.FileName).ToLower();
            // Example: Net.CSV is lowered to .csv and takes this branch, because ToLower makes the
            // test case-insensitive.
            if (fileExtension == ".csv") {
                string vText = "File Merge with CSV file will read data in Combined, Lanes, and Phasing formats.\n" +
                    "No nodes or links will be created, moved, or renumbered.\n" +
                    "Remove any data from the CSV file that you dont want merged.";
                if (SynCustMessage.MessageDlgAsk(vText, TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "Merge7") == MessageBoxResult.OK) {
                    TCombinedFile vCombinedFile = new TCombinedFile(SynchroDesktopSession.ProjectModel.CurrentNet);
                    // Only a true result from ReadFile adds the file to the recent-files list, and
                    // the reader is disposed whether the result is true or false.
                    if (vCombinedFile.ReadFile(OpenDialog1.FileName, true)) {
                        SynMainFrmModel.frmSynchroMain.DoWriteRecentFiles(OpenDialog1.FileName);
                    }
                    vCombinedFile.Dispose();
                }
                Close();
                return;
            }
            else {
                FileEdit.Text = OpenDialog1.FileName;
                // Default set used when the registry holds no saved value; its byte form is the
                // fallback passed to GetValue.
                opts = new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moLane, sMergeOptionsEnum.moVolume, sMergeOptionsEnum.moTiming, sMergeOptionsEnum.moScenario, sMergeOptionsEnum.moByID };
                using (RegistryKey ReegKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_MERGE60)) {
                    // The stored DWord is narrowed with Convert.ToByte, so a stored value above
                    // 255 throws OverflowException.
                    opts = SetOf<sMergeOptionsEnum>.FromInt32(Convert.ToByte(ReegKey?.GetValue(GrapHelpUnitUnit.REGKEY_MERGE60_OPTIONS, opts.ToByte())));
                }
                if (opts.Contains(sMergeOptionsEnum.moByID)) {
                    RadioGroup1.SetRadioSelectedIndex(1);
                }
                else {
                    RadioGroup1.SetRadioSelectedIndex(0);
                }
                // These checks only set boxes to checked; the boxes for absent options keep their
                // current state.
                if (opts.Contains(sMergeOptionsEnum.moLane)) {
                    LaneChk.IsChecked = true;
                }
                if (opts.Contains(sMergeOptionsEnum.moVolume)) {
                    VolChk.IsChecked = true;
                }
                if (opts.Contains(sMergeOptionsEnum.moTiming)) {
                    TimeChk.IsChecked = true;
                }
                if (opts.Contains(sMergeOptionsEnum.moScenario)) {
                    scenChk.IsChecked = true;
                }

                LoadScenariosFromFile(OpenDialog1.FileName);

                // Modal; the merge below runs only when Button1_Click has set DialogResult to
                // true.
                if (ShowDialog() == true) {
                    // Starts empty, so only what the controls now show is saved and merged.
                    opts = new SetOf<sMergeOptionsEnum>();
                    if (RadioGroup1.GetRadioSelectedIndex() == 1) {
                        opts = opts + new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moByID };
                    }
                    if (LaneChk.IsChecked == true) {
                        opts = opts + new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moLane };
                    }
                    if (VolChk.IsChecked == true) {
                        opts = opts + new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moVolume };
                    }
                    if (TimeChk.IsChecked == true) {
                        opts = opts + new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moTiming };
                    }
                    if (scenChk.IsChecked == true) {
                        opts = opts + new SetOf<sMergeOptionsEnum> { sMergeOptionsEnum.moScenario };
                    }
                    using (RegistryKey ReegKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_MERGE60)) {
                        ReegKey?.SetValue(GrapHelpUnitUnit.REGKEY_MERGE60_OPTIONS, opts.ToByte(), RegistryValueKind.DWord);
                    }
                    // The selected index maps into scenariosKV.Names because the combo was filled
                    // in that order; when nothing is selected, vScenarioID stays Guid.Empty.
                    if (cbScenario.SelectedItem != null) {
                        vScenarioID = DelphiFunctions.StringToGUID(scenariosKV.Names[cbScenario.SelectedIndex]);
                    }
                    ((SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet).MergeFile(FileEdit.Text, opts, vScenarioID, 0, 0);
                }
            }
            Close();
        }
        private void Button1_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the modal window and makes ShowDialog in Show return
            // true.
            DialogResult = true;
        }
        private void RadioButton_Click(object sender, RoutedEventArgs e) {
            // Each radio button's GroupName holds its index as text, so "1" selects index 1, the
            // by-ID choice; text that is not a number makes Convert.ToInt32 throw.
            RadioGroup1.SetRadioSelectedIndex(Convert.ToInt32(((RadioButton)sender).GroupName));
        }
        #endregion
    }
}
