/*
 * A WPF dialog where the user picks a template file and ticks any of three check boxes (lanes,
 * volumes, timings). OK is enabled only when at least one box is ticked and the typed path names
 * an existing file; the edit, browse and check-box handlers each re-run that test. When FormCreate
 * runs, the path is loaded from the current user's registry value "Template" under the key named
 * by SIM_SYNCHRO_INI_FOLDER plus "Merge60". FormClose writes it back. The caller reads FileName
 * and the Is* properties after the dialog returns true.
 */
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SynTemplateOptFrm
{
    public partial class TTemplateOptions : Window
    {
        /// <summary>
        /// Starts in the Template folder under the working directory as it was when this window was
        /// built, and CheckFileExists means only existing files can be returned.
        /// </summary>
        public OpenFileDialog odTemplate = new OpenFileDialog
        {
            DefaultExt = "tf",
            Filter = "Synchro Template File|*.tf|Synchro File|*.syn|All Files|*.*",
            InitialDirectory = Directory.GetCurrentDirectory() + "\\" + "Template\\",
            CheckPathExists = true,
            CheckFileExists = true,
            Title = "Select template file"
        };

        public TTemplateOptions()
        {
            InitializeComponent();
        }

        public void sbBrowseClick(object Sender, RoutedEventArgs e)
        {
            // Seeds the dialog with the current text so it opens on the path already entered.
            odTemplate.FileName = edtFile.Text;
            bool? result1 = odTemplate.ShowDialog(this);
            // Only an explicit true (the user pressed Open) updates the box; a cancel gives false
            // and leaves the text as it was.
            if (result1.GetValueOrDefault() == true && result1.HasValue)
            {
                edtFile.Text = odTemplate.FileName;
                btnOk.IsEnabled = _ValidateForm();
            }
        }

        public void edtFileExit(object Sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = _ValidateForm();
        }

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            RegistryKey Read = null;
            // CreateSubKey opens the key or creates it, so a first run reads the default empty
            // string instead of failing.
            Read = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GrapHelpUnit.GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60");
            try
            {
                edtFile.Text = System.Convert.ToString(Read.GetValue("Template", string.Empty));
            }
            finally
            {
                Read = null;
            }
        }

        public void FormClose(object Sender, System.EventArgs e)
        {
            RegistryKey Write = null;
            Write = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GrapHelpUnit.GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60", true);
            try
            {
                if (Write == null)
                    Write = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GrapHelpUnit.GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60", true);
                // Saves whatever the box holds, even a path that fails validation, so it reappears
                // next time.
                Write.SetValue("Template", edtFile.Text);
            }
            finally
            {
                Write = null;
            }
        }

        public void edtFileEnter(object Sender, RoutedEventArgs e)
        {
            // Selecting everything lets typing replace the whole path.
            edtFile.SelectAll();
            btnOk.IsEnabled = _ValidateForm();
        }

        public void CheckBoxClick(object Sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = _ValidateForm();
        }

        public string FileName
        {
            get
            {
                return _getFile();
            }
        }

        public bool IsLanes
        {
            get
            {
                return _getLanesCheck();
            }
        }

        public bool IsVolumes
        {
            get
            {
                return _getVolumesCheck();
            }
        }

        public bool IsTimings
        {
            get
            {
                return _getTimingsCheck();
            }
        }

        private string _getFile()
        {
            string result = string.Empty;
            result = edtFile.Text;
            return result;
        }

        private bool _getLanesCheck()
        {
            // IsChecked.Value requires a two-state box, because a null IsChecked throws here.
            return ckLanes.IsChecked.Value;
        }

        private bool _getVolumesCheck()
        {
            return ckVolumes.IsChecked.Value;
        }

        private bool _getTimingsCheck()
        {
            return ckTimings.IsChecked.Value;
        }

        /// <summary>
        /// For example, lanes ticked with the text "  " gives false because the trimmed text is
        /// empty. With no box ticked, the result is false even when the file exists.
        /// </summary>
        private bool _ValidateForm()
        {
            bool result = false;
            result = false;
            if (ckLanes.IsChecked.Value || ckVolumes.IsChecked.Value || ckTimings.IsChecked.Value)
            {
                if (edtFile.Text.Trim() != string.Empty && File.Exists(edtFile.Text))
                {
                    result = true;
                }
            }
            return result;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what lets the caller read the chosen file and
            // options.
            this.DialogResult = true;
            this.Close();
        }
    }
}
