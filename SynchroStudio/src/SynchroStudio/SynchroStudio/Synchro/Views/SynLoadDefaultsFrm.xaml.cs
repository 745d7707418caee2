/*
 * Collects choices for loading defaults: two checkboxes, both checked at start, and a choice
 * between the default file and a .syn file picked by browsing. Browsing starts disabled and is
 * enabled only by the file option. A successful browse fills the name and switches to that option.
 */
namespace SynchroStudio.Synchro.Views
{
	using Microsoft.Win32;
	using System;
	using System.Windows;
	using System.Windows.Controls;
	public partial class TLoadDefaultsDlg : Window, System.Windows.Markup.IComponentConnector
	{
		public OpenFileDialog OpenDefaultsFileDialog = new OpenFileDialog();

		public TLoadDefaultsDlg()
		{
			InitializeComponent();
			this.OpenDefaultsFileDialog.Filter = "Synchro files | *.syn";
			this.NetworkDefaultsCheckBox.IsChecked = true;
			this.DetectorsTemplatesCheckBox.IsChecked = true;

			this.LoadDefaultsFileRadio.IsChecked = true;
			this.LoadFromFileRadio.IsChecked = false;

			this.BrowseDefaultsFileButton.IsEnabled = false;
			this.DefaultsFileNameEdit.Text = String.Empty;

		}

		public void BrowseDefaultsFileButtonClick(System.Object Sender, RoutedEventArgs e)
		{
			if (this.OpenDefaultsFileDialog.ShowDialog(this) == true)
			{
				DefaultsFileNameEdit.Text = OpenDefaultsFileDialog.FileName;
				this.LoadDefaultsFileRadio.IsChecked = false;
				this.LoadFromFileRadio.IsChecked = true;
			}
		}

		public void LoadDefaultsFileRadioClick(System.Object Sender, RoutedEventArgs e)
		{
			// Choosing the default file also clears the file name, so a name picked earlier is
			// lost.
			this.BrowseDefaultsFileButton.IsEnabled = false;
			this.DefaultsFileNameEdit.Text = String.Empty;
		}

		public void LoadFromFileRadioClick(System.Object Sender, RoutedEventArgs e)
		{
			this.BrowseDefaultsFileButton.IsEnabled = true;
		}

		private void OKBtn_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			Close();
		}
	}
}
