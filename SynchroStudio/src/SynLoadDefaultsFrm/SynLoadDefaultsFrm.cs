/*
 * A modal dialog that collects load-defaults choices: two check boxes and a pair of radio buttons
 * that pick between the built-in defaults and a user-chosen .syn file. The radio handlers keep the
 * Browse button and the file-name box consistent with the selected source. A successful browse
 * fills in the path and switches the selection to the file source. The OK button reports
 * acceptance through DialogResult. A single shared instance is exposed through a static property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace SynLoadDefaultsFrm
{
    public partial class TLoadDefaultsDlg : Window
    {
        public OpenFileDialog OpenDefaultsFileDialog = new OpenFileDialog();

        /// <summary>
        /// Starts with both check boxes ticked and the built-in defaults selected, so Browse is
        /// disabled and no file name is set.
        /// </summary>
        public TLoadDefaultsDlg()
        {
            InitializeComponent();
            OpenDefaultsFileDialog.Filter = "Synchro files | *.syn";
            NetworkDefaultsCheckBox.IsChecked = true;
            DetectorsTemplatesCheckBox.IsChecked = true;
            LoadDefaultsFileRadio.IsChecked = true;
            LoadFromFileRadio.IsChecked = false;
            BrowseDefaultsFileButton.IsEnabled = false;
            DefaultsFileNameEdit.Text = String.Empty;
        }

        public void BrowseDefaultsFileButtonClick(object Sender, RoutedEventArgs e)
        {
            // ShowDialog returns bool?, so a cancelled or dismissed dialog (false or null) leaves
            // the current path and radio selection unchanged.
            if (OpenDefaultsFileDialog.ShowDialog(this) == true)
            {
                DefaultsFileNameEdit.Text = OpenDefaultsFileDialog.FileName;
                LoadDefaultsFileRadio.IsChecked = false;
                LoadFromFileRadio.IsChecked = true;
            }
        }

        public void LoadDefaultsFileRadioClick(object Sender, RoutedEventArgs e)
        {
            // Clearing the name as well as disabling Browse means a path picked earlier is not
            // left behind when the user goes back to the built-in defaults.
            BrowseDefaultsFileButton.IsEnabled = false;
            DefaultsFileNameEdit.Text = String.Empty;
        }

        public void LoadFromFileRadioClick(object Sender, RoutedEventArgs e)
        {
            BrowseDefaultsFileButton.IsEnabled = true;
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true makes ShowDialog return true to whoever opened this
            // dialog.
            DialogResult = true;
            Close();
        }
    }

    public class SynLoadDefaultsFrmUnit
    {
        /// <summary>
        /// Created eagerly when the class is first used, so the first access must be on a WPF (STA)
        /// thread.
        /// </summary>
        public static TLoadDefaultsDlg gLoadDefaultsDlg { get;set;  } = new TLoadDefaultsDlg();
    }
} // unit SynLoadDefaultsFrm;
