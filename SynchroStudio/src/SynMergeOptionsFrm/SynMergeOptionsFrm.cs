/*
 * A dialog that merges another network file into the current one. Show first asks for a file. A
 * CSV file, once the user confirms, goes straight to the combined-file reader and the window
 * closes. For other files, Show restores the saved merge flags from the current user's registry
 * into the radio group and check boxes, fills the scenario combo from the chosen file, and shows
 * itself modally. On OK it rebuilds the flags from the controls, saves them, turns the selected
 * scenario into a GUID and asks the current network to merge. The scenario combo and scenariosKV
 * must keep the same order, because an item's index is used to find its GUID.
 */
using Ispirer.SynchroPAS.Kernel;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
namespace SynMergeOptionsFrm
{
    using AdditionalClasses;
    using GrapHelpUnit;
    using System.Windows.Controls.Primitives;
    using Synchro.Properties;
    using SynCustMessageUnit;
    using SynCombinedFileUnit;
    using SynchroStudio.Models.V12.Core;
    using SynNetworkSUnit;
    using CommonConstants;
    using System.Windows.Markup;

    public partial class TMergeWnd : Window
    {
        /// <summary>
        /// Set of merge flags stored as one byte. Show fills it from the registry and rebuilds it
        /// from the controls after OK.
        /// </summary>
        internal SetOf<sMergeOptionsEnum> opts;

        /// <summary>
        /// Shared by the browse button and Show. The filter accepts .syn, .sy7 and .csv files.
        /// </summary>
        public OpenFileDialog OpenDialog1 = new OpenFileDialog()
        {
            DefaultExt = "syn",
            Filter = "Synchro 6, 7, 8, 9 or CSV|*.syn;*.sy7;*.csv",
            ShowReadOnly = false,
            CheckPathExists = true,
            CheckFileExists = true,
            Title = "Open File",
        };
        /// <summary>
        /// Scenario list of the file being merged. Names hold GUID strings and Objects[i].Value
        /// holds the text shown, so entry i matches combo item i.
        /// </summary>
        internal TStringList scenariosKV = new TStringList();

        public TMergeWnd()
        {
            InitializeComponent();
        }

        public void FormDestroy(Object Sender, RoutedEventArgs e)
        {
            scenariosKV = null;
        }
        public void FormCreate(Object Sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the picker at the path already typed. On accept it replaces the path and reloads
        /// scenarios, so the combo always belongs to the file shown.
        /// </summary>
        public void SpeedButton1Click(Object Sender, RoutedEventArgs e)
        {
            
            OpenDialog1.FileName = FileEdit.Text;
            if (OpenDialog1.ShowDialog(this) == true)
            {
                this.FileEdit.Text = OpenDialog1.FileName;
                this.LoadScenariosFromFile(OpenDialog1.FileName);
            }
        }

        /// <summary>
        /// False greys the label and combo and disables the combo, so no scenario can be picked.
        /// </summary>
        private void EnableScenarioCombo(bool aEnable)
        {
            if (aEnable)
            {
                
                lblScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                cbScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                cbScenario.IsEnabled = true;
            }
            else
            { 
              lblScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            cbScenario.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            cbScenario.IsEnabled = false;
            }

        }

        private void LoadScenariosFromFile(String aFileName)
        {
            Int32 i = 0;
            
                // The list is passed by ref, so the call may put a new instance into scenariosKV.
                CommonConstantsUnit.gCurrentNet.GetScenarioListFromNetworkFile(aFileName, ref scenariosKV);
                cbScenario.Items.Clear();
                for (i=0;i<=scenariosKV.Count-1;i++) {
                    cbScenario.Items.Add(scenariosKV.Objects[i].Value);
                }
                // Selecting the first entry means a non-empty list always has a selection.
                // Example: 3 scenarios give items 0 to 2, index 0 selected and the combo enabled;
                // 0 scenarios leave it disabled with no selection.
                if (cbScenario.Items.Count > 0) {
                    cbScenario.SelectedIndex = 0;
                }
                EnableScenarioCombo(cbScenario.Items.Count > 0);
                        
        }
        public void Show(bool bData)
        {
            RegistryKey skey = null;
            OpenDialog1.Title = "Select file to merge";
            OpenDialog1.FileName = CommonConstantsUnit.gCurrentProject.FileName;
            // Cancelling the picker closes the window without merging.
            if (OpenDialog1.ShowDialog(SynMainFrm.SynMainFrmUnit.frmSynchroMain) != true)
            {
                Close();
                return;
            }

            // ToLower makes the check ignore case, so ".CSV" takes this path too.
            if (System.IO.Path.GetExtension(OpenDialog1.FileName).ToLower() == ".csv")
            {
                String Msg = "File Merge with CSV file will read data in Combined, Lanes, and Phashing formats.\n" + "No nodes or links will be created, moved, or renumbered.\n" + "Remove any data from the CSV file that you dont want merged.";
                SetOf < TMsgDlgBtn> aButtons = new SetOf<TMsgDlgBtn>();
                aButtons.Add((TMsgDlgBtn)TMsgDlgBtn.mbOK);
                aButtons.Add((TMsgDlgBtn)TMsgDlgBtn.mbCancel);
                // Only OK reads the file. The file goes into recent files only when ReadFile
                // returns true, and the reader is disposed either way.
                if (SynCustMessageUnitUnit.MessageDlgAsk(Msg, TMsgDlgType.mtInformation, aButtons, 0,"Merge7") == MessageBoxResult.OK)
                {
                    TCombinedFile vCombinedFr = new TCombinedFile(CommonConstantsUnit.gCurrentNet);
                    if (vCombinedFr.ReadFile(OpenDialog1.FileName, true))
                    {
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoWriteRecentFiles(OpenDialog1.FileName);
                    }
                    vCombinedFr.Dispose();
                }
                Close();
                return;
            }
            FileEdit.Text = OpenDialog1.FileName;
            // All five flags are on by default. This set is also the fallback when the registry
            // has no "Options" value.
            this.opts = new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moLane, sMergeOptionsEnum.moVolume, sMergeOptionsEnum.moTiming, sMergeOptionsEnum.moScenario, sMergeOptionsEnum.moByID };
            skey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect);
            if (skey != null)
            {
                skey = skey.CreateSubKey("Merge60", true);
            }
            
            if (skey != null)
            {
                // Convert.ToByte throws OverflowException if the stored number is above 255.
                opts = SetOf<sMergeOptionsEnum>.FromInt32(Convert.ToByte(skey.GetValue("Options", opts.ToByte())));
            }
            
            // moByID selects radio index 1; otherwise index 0 is used.
            if (opts.Contains(sMergeOptionsEnum.moByID))
            {
                
                GroupBoxExtensions.SetRadioSelectedIndex(RadioGroup1,1);
            }
            else
            {
                GroupBoxExtensions.SetRadioSelectedIndex(RadioGroup1, 0);
                
            }
            // Boxes are only ever set to checked here; a missing flag leaves the box in whatever
            // state it already had.
            if (opts.Contains(sMergeOptionsEnum.moLane))
                LaneChk.IsChecked = true;
            if (opts.Contains(sMergeOptionsEnum.moVolume))
                VolChk.IsChecked = true;
            if (opts.Contains(sMergeOptionsEnum.moTiming))
                TimeChk.IsChecked = true;
            if (opts.Contains(sMergeOptionsEnum.moScenario))
                scenChk.IsChecked = true;

            LoadScenariosFromFile(OpenDialog1.FileName);
            if (this.ShowDialog() == true)
            {
                // Starts from an empty set and adds one flag per control. Example: radio index 1
                // with Lane and Timing checked gives {moByID, moLane, moTiming}.
                this.opts = default(SetOf<sMergeOptionsEnum>);
                if (GroupBoxExtensions.GetRadioSelectedIndex(RadioGroup1) == 1)
                    this.opts = this.opts + new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moByID };

                if (LaneChk.IsChecked == true)
                    this.opts = this.opts + new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moLane };
                if (VolChk.IsChecked == true)
                    this.opts = this.opts + new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moVolume };
                if (TimeChk.IsChecked == true)
                    this.opts = this.opts + new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moTiming };
                if (scenChk.IsChecked == true)
                    this.opts = this.opts + new SetOf<sMergeOptionsEnum>() { sMergeOptionsEnum.moScenario };
                // skey is still null if the earlier key creation failed. The ?. operators then
                // skip saving without throwing.
                if (skey == null)
                {
                    skey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect)?.CreateSubKey("Merge60", true);
                }
                
                skey?.SetValue("Options", opts.ToByte(), RegistryValueKind.DWord);
                // Guid.Empty is passed when nothing is selected, which happens when the file had
                // no scenarios.
                Guid aScenarioID = Guid.Empty;
                if (cbScenario.SelectedItem != null) {
                    // SelectedIndex indexes Names directly, which relies on the combo items having
                    // been added in list order.
                    aScenarioID = DelphiFunctions.StringToGUID(scenariosKV.Names[cbScenario.SelectedIndex]);
                }
                CommonConstantsUnit.gCurrentNet.MergeFile(this.FileEdit.Text, opts, aScenarioID);
            }
            skey = null;
            
            this.Close();
        }
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog in Show return
            // true.
            this.DialogResult = true;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Each radio button's GroupName holds its index as a number string; Convert.ToInt32
            // throws if it is not numeric.
            GroupBoxExtensions.SetRadioSelectedIndex(RadioGroup1, Convert.ToInt32(((System.Windows.Controls.RadioButton)sender).GroupName));
        }
    }
    /// <summary>
    /// Holds a static window reference that other code can reach through MergeWnd.
    /// </summary>
    public class SynMergeOptionsFrmUnit
    {
        public static TMergeWnd MergeWnd { get; set; }
    }
}
