/*
 * A WPF dialog for choosing a template file and which of lanes, volumes and timings to take from
 * it. The OK button is enabled only when at least one box is ticked and the path names an existing
 * file; browsing, entering or leaving the path field, and clicking a box all re-run that check.
 * The last path is loaded from a current-user registry key when the form is created and saved back
 * when it closes. The public properties expose the path and the three flags.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public partial class TTemplateOptions : Window
    {
        /// <summary>
        /// The initial directory is fixed when the window is constructed. CheckFileExists stops the
        /// dialog from returning a file that does not exist.
        /// </summary>
        public OpenFileDialog odTemplate = new OpenFileDialog
        {
            DefaultExt = "tf",
            Filter = "Synchro Template File|*.tf|Synchro File|*.syn|All Files|*.*",
            InitialDirectory = Directory.GetCurrentDirectory() + "\\Template\\",
            CheckPathExists = true,
            CheckFileExists = true,
            Title = "Select template file"
        };

        public TTemplateOptions()
        {
            InitializeComponent();
        }

        public string FileName
        {
            get { return _getFile(); }
        }

        public bool IsLanes
        {
            get { return _getLanesCheck(); }
        }

        public bool IsVolumes
        {
            get { return _getVolumesCheck(); }
        }

        public bool IsTimings
        {
            get { return _getTimingsCheck(); }
        }

        public void sbBrowseClick(object Sender, RoutedEventArgs e)
        {
            // Seeding the dialog with the typed path opens it at that file.
            odTemplate.FileName = edtFile.Text;
            // If the user cancels, the path and the OK state stay as they were.
            if (odTemplate.ShowDialog(this) != true) return;
            edtFile.Text = odTemplate.FileName;
            btnOk.IsEnabled = _ValidateForm();
        }

        public void edtFileExit(object Sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = _ValidateForm();
        }

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            // CreateSubKey opens or creates the key, so a first run gets an empty path rather than
            // an error.
            RegistryKey iniFile = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60");
            try
            {
                edtFile.Text = Convert.ToString(iniFile.GetValue("Template", string.Empty));
            }
            finally
            {
                iniFile = null;
            }
        }

        public void FormClose(object Sender, EventArgs e)
        {
            RegistryKey iniFile = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60", true);
            try
            {
                if (iniFile == null)
                    iniFile = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER).CreateSubKey("Merge60", true);
                // The text is saved even when it fails validation or is empty.
                iniFile.SetValue("Template", edtFile.Text);
            }
            finally
            {
                iniFile = null;
            }
        }

        public void edtFileEnter(object Sender, RoutedEventArgs e)
        {
            edtFile.SelectAll();
            btnOk.IsEnabled = _ValidateForm();
        }

        public void CheckBoxClick(object Sender, RoutedEventArgs e)
        {
            btnOk.IsEnabled = _ValidateForm();
        }

        private string _getFile()
        {
            return edtFile.Text;
        }

        private bool _getLanesCheck()
        {
            // Reading .Value assumes the box has a definite state, since a null IsChecked throws.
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

        private bool _ValidateForm()
        {
            bool validateFormRet = false;

            validateFormRet = false;
            // With only Lanes ticked, a path of spaces fails, and an existing path passes; a
            // relative path is checked against the current directory.
            if (ckLanes.IsChecked.Value || ckVolumes.IsChecked.Value || ckTimings.IsChecked.Value)
                if (edtFile.Text.Trim() != string.Empty)
                    if (File.Exists(edtFile.Text))
                        validateFormRet = true;
            return validateFormRet;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
