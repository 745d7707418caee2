/*
 * Shows the MOE summary of the current project's SynOpt database in a pivot grid and writes one of
 * four summary reports to a file. On load the form connects, rebuilds the MOE data, binds the grid
 * and labels the fuel, speed and emission columns in metric or US units. The option combo's
 * selected index is shared state: it sets the file prefix through FilePrefixID and chooses the
 * writer on save, so its item order must match both. Changing the option swaps the prefix on the
 * current file name, and Save asks before going on when the target file exists.
 */
using DevExpress.Data;
using DevExpress.Xpf.PivotGrid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;
using System.Windows.Input;

namespace SynchroStudio.Synchro.Views {
    /// <summary>
    /// Interaction logic for SynMOESummaryFrm.xaml
    /// </summary>
    public partial class SynMOESummaryFrm : Window {
        #region Constructor
        public SynMOESummaryFrm() {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        public void FormCreate(object Sender, RoutedEventArgs e) {
            string vPath = string.Empty, vFile = string.Empty;
            // Connect and RebuildMOE run before DsMOE is bound to the grid a few steps later, so
            // the grid is bound only after the rebuild.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Connect();
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.RebuildMOE();
            // Resets the prefix to index 0, the same index that selects WriteSummaryDetail on
            // save.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FilePrefixID = 0;
            // GetFilename takes the edit's text and the current prefix and returns a path and a
            // file name through the ref arguments, which are joined back into the edit below.
            SynOptDialogs.GetFilename(leMOEFile.Text, SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix(), ref vPath, ref vFile);
            cxDBPivotGrid1.DataSource = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.DsMOE;
            leMOEFile.Text = vPath + vFile;

            cxDBPivotGrid1.CollapseAll();

            if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseMetric) {
                cxDBPivotGrid1Fuel.Caption = "Fuel (l)";
                cxDBPivotGrid1AverageSpd.Caption = "Avg Spd (kph)";
                cxDBPivotGrid1CO.Caption = "CO (g/l)";
                cxDBPivotGrid1NOX.Caption = "NOX (g/l)";
                cxDBPivotGrid1VOC.Caption = "VOC (g/l)";
            }
            else {
                cxDBPivotGrid1Fuel.Caption = "Fuel (gal)";
                cxDBPivotGrid1AverageSpd.Caption = "Avg Spd (mph)";
                cxDBPivotGrid1CO.Caption = "CO (g/gal)";
                cxDBPivotGrid1NOX.Caption = "NOX (g/gal)";
                cxDBPivotGrid1VOC.Caption = "VOC (g/gal)";
            }
        }
        public void btnSaveClick(object Sender, RoutedEventArgs e) {
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetTimeStamp();
            // Yes deletes the file before writing, No keeps it and still goes on to write, and
            // Cancel returns to the edit with its text selected so a new name can be typed.
            if (System.IO.File.Exists(leMOEFile.Text)) {
                MessageBoxResult Ans = MessageBox.Show("Delete existing " + SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix() + " file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                if (Ans == MessageBoxResult.Cancel) {
                    leMOEFile.SelectAll();
                    leMOEFile.Focus();
                    return;
                }
                else if (Ans == MessageBoxResult.Yes) {
                    DelphiFunctions.DeleteFile(leMOEFile.Text);
                }
            }
            Cursor OldCursor = Mouse.OverrideCursor;
            try {
                // Indices 0 to 3 choose the detail, by-cycle, by-cycle-node and delay writers; any
                // other index writes nothing but still reaches the completion message.
                switch (cbxOption.SelectedIndex) {
                    case 0:
                        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteSummaryDetail(leMOEFile.Text);
                        break;
                    case 1:
                        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteSummaryByCycle(leMOEFile.Text);
                        break;
                    case 2:
                        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteSummaryByCycleNode(leMOEFile.Text);
                        break;
                    case 3:
                        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteSummaryDelay(leMOEFile.Text);
                        break;
                }
            }
            finally {
                Mouse.OverrideCursor = OldCursor;
                MessageBox.Show("Write Complete");
            }
        }
        public void btnBrowseClick(object Sender, RoutedEventArgs e) {
            leMOEFile.Text = SynOptDialogs.GetMOEFile(leMOEFile.Text);
        }

        public void cbxOptionChange(object Sender) {
            string vPath = string.Empty, vFile = string.Empty;
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FilePrefixID = cbxOption.SelectedIndex;
            string vFilePath = leMOEFile.Text;
            // Example: for C:\Data\ABCDnet.txt the path becomes C:\Data\ and the name ABCDnet.txt;
            // the next call drops the first four characters, leaving net.txt, and a name of four
            // characters or fewer becomes empty before the new prefix is applied.
            vPath = System.IO.Path.GetDirectoryName(vFilePath) + @"\";
            vFile = System.IO.Path.GetFileName(vFilePath);
            SynOptDialogs.GetFilename(vPath + (vFile.Length > 4 ? vFile.Substring(4) : string.Empty), SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix(), ref vPath, ref vFile);
            leMOEFile.Text = vPath + vFile;
        }
        #endregion
    }

    /// <summary>
    /// Static holder for one SynMOESummaryFrm instance.
    /// </summary>
    public class SynMOESummaryFrmUnit {
        #region Properties
        public static SynMOESummaryFrm frmMOESummary { get; set; }
        #endregion
    }
}
