/*
 * A WPF dialog where the user picks a template file and chooses which data to take from it: lanes,
 * volumes or timings. The OK button is enabled only when at least one box is checked and the typed
 * path names an existing file. This check is rerun on browse, on focus, on leaving the box and on
 * checkbox clicks. The path is read from a per-user registry key when the form is created and
 * written back when it closes. After the dialog returns true, the caller reads FileName and the
 * Is* properties.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views;

public partial class SynTemplateOptFrm : Window
{
    /// <summary>
    /// CheckFileExists makes the picker accept only existing files; the start folder is Template
    /// under the process's current directory.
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

    public SynTemplateOptFrm()
    {
        InitializeComponent();
    }

    public string FileName => _getFile();

    public bool IsLanes => _getLanesCheck();

    public bool IsVolumes => _getVolumesCheck();

    public bool IsTimings => _getTimingsCheck();

    public void sbBrowseClick(object Sender, RoutedEventArgs e)
    {
        // Seeding with the typed path lets the picker open at it; the OK state is recomputed only
        // when the user confirms a choice.
        odTemplate.FileName = edtFile.Text;
        if (odTemplate.ShowDialog(this).GetValueOrDefault())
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
        // CreateSubKey opens or creates the key, so on first run the read yields an empty box
        // instead of failing.
        using var registryKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)
            ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_MERGE60);
        edtFile.Text = Convert.ToString(registryKey?.GetValue(GrapHelpUnitUnit.REGKEY_MERGE60_TEMPLATE,
            string.Empty));
    }

    public void FormClose(object Sender, EventArgs e)
    {
        using var registryKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)
            ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_MERGE60);
        // Runs on every close, including cancel, so the next opening shows the last typed path.
        registryKey?.SetValue("Template", edtFile.Text);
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
        var empty = string.Empty;
        return edtFile.Text;
    }

    private bool _getLanesCheck()
    {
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
         var isValid = false;
         isValid = false;
         // Example: Volumes checked and an existing file gives true; a valid file with no box
         // checked stays false.
         if (ckLanes.IsChecked.Value || ckVolumes.IsChecked.Value || ckTimings.IsChecked.Value)
         {
             // Trim rejects whitespace-only text before the disk lookup.
             if (edtFile.Text.Trim() != string.Empty && File.Exists(edtFile.Text))
                 isValid = true;
         }

         return isValid;
     }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }
}
