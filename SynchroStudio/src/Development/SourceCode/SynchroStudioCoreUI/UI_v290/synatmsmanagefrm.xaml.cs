/*
 * Drives a right-docked WPF panel that lists subscribed Exchange Folders (buckets) and their files
 * in a grouped grid. Subscribe, unsubscribe, import, export and settings actions are passed to a
 * view model set through SetViewModel. The import and export buttons are recalculated from the
 * grid selection after cell clicks, mouse downs, closing settings and NotifyEvent refreshes. A
 * settings panel is animated by a DispatcherTimer, and fExpandingSettingsPanel picks the
 * direction. Collapsing ends in HideSettings, which saves the name and re-enables the controls.
 * Also declared here: a static holder for one form instance, and two resource dictionaries, one of
 * which toggles vertical rows.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using DataGrid = DevExpress.Xpf.Grid.GridControl;
using Label = System.Windows.Controls.Label;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using RichTextBox = System.Windows.Controls.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;

namespace SynchroStudio.Synchro.Views.ATMS
{
    /// <summary>
    /// Interaction logic for SynATMSManageFrm.xaml
    /// </summary>
    public partial class SynATMSManageFrm : SynParentViewFormBase
    {
        /// <summary>
        /// Reads straight through to the view model, so it throws until SetViewModel has assigned
        /// vm.
        /// </summary>
        public List<string> BucketsThatContainNewFiles
        {
            get
            {
                return vm.fBucketsThatContainNewFiles;
            }
        }

        /// <summary>
        /// Assigned only in SetViewModel with an as-cast, so it is null if a view model of another
        /// type is passed.
        /// </summary>
        internal SynchroStudio.Synchro.ViewModels.TviewModelATMSManage vm;

        /// <summary>
        /// Stays false until the first IsControllingWidth call.
        /// </summary>
        internal bool fWidthInitialized;

        /// <summary>
        /// Tells the animation timer and Grid_SizeChanged whether the settings panel is growing
        /// (true) or shrinking (false).
        /// </summary>
        internal bool fExpandingSettingsPanel;

        internal Rect fTrashcanRect;

        public System.Windows.Threading.DispatcherTimer SettingsAnimationTimer;

        public SynATMSManageFrm()
        {
            InitializeComponent();
            // Docks the view on the right, and the drawer slides in from the right because
            // AnimateFromLeft is false.
            SetPosition(eViewPosition.vpRight);
            frameDrawerPanel.AnimateFromLeft = false;
            fWidthInitialized = false;
            cxLabel1.Text = "You are subscribed to the following Exchange Folders. Select an Exchange Folder to view contents or upload an intersection.\r\n\r\nItems in gray were uploaded by Synchro and cannot be imported. Items in bold have not yet been imported.";
            // This DispatcherTimer constructor starts the timer immediately, so the next line
            // stops it until a settings open or close needs it; each tick is 11 ms.
            this.SettingsAnimationTimer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 0, 11), System.Windows.Threading.DispatcherPriority.Normal, new EventHandler(this.SettingsAnimationTimerTimer), System.Windows.Threading.Dispatcher.CurrentDispatcher);
            this.SettingsAnimationTimer.IsEnabled = false;
        }

        public override void SetViewModel(Synchro.Interfaces.IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            vm = aViewModel as SynchroStudio.Synchro.ViewModels.TviewModelATMSManage;
        }

        /// <summary>
        /// Returns false on the first call and true on every later call, so the caller sizes the
        /// view once and then leaves the width to it.
        /// </summary>
        public override bool IsControllingWidth()
        {
            bool fReturn = false;
            if (fWidthInitialized)
            {
                fReturn = true;
            }
            else
            {
                fReturn = false;
                fWidthInitialized = true;
            }

            return fReturn;
        }

        /// <summary>
        /// Starts disabled and is enabled only when the first selected row is a real file, neither
        /// the "No files in bucket." placeholder nor an upload by Synchro. These are the gray rows
        /// the label says cannot be imported.
        /// </summary>
        public void SetImportButton()
        {
            ButtonImportFile.IsEnabled = false;
            if (cxgManageFolders.SelectedItems.Count > 0)
            {
                DataRow dr = ((DataRowView)cxgManageFolders.SelectedItems[0]).Row;
                if (dr != null)
                {
                    if (dr["ATMSControllerIDDisplay"].ValueOrDefault<string>() != "No files in bucket." && dr["UploadedBy"].ValueOrDefault<string>() != "Synchro")
                    {
                        ButtonImportFile.IsEnabled = true;

                    }
                }
            }
        }

        public void SetExportButton()
        {
            bool isValid = false;
            // Export needs either a selected file row or a focused group row, so a whole folder
            // can be the export target without picking a file.
            if (cxgManageFolders.SelectedItems.Count > 0 || cxgManageFolders.IsGroupRowHandle(cxgManageFoldersDBTableView.FocusedRowHandle))
            {
                ButtonExportToFolder.IsEnabled = true;
                isValid = true;
            }
            if (!isValid) { ButtonExportToFolder.IsEnabled = false; }
        }

        /// <summary>
        /// Loads the notification toggle and default name from the view model, then disables the
        /// grid and all action buttons while the panel is open.
        /// </summary>
        public void ShowSettings()
        {
            if(vm.GetNotificationToggle())
            {
                NotificationToggleSwitch.IsChecked = true;
            }
            else
            {
                NotificationToggleSwitch.IsChecked = false;
            }
            
            FullNameEdit.Text = vm.GetDefaultFullName();
            SettingsPanel.Visibility = Visibility.Visible;
            // The panel starts at 2 because growth multiplies by 1.5 and truncates. From 2 it goes
            // 3, 4, 6, 9, 13; a start of 1 would stay at 1.
            SettingsPanel.Height = 2;
            dxBevel5.Visibility = Visibility.Collapsed;

            cxgManageFolders.IsEnabled = false;
            ExchangeFolderGuidEdit.IsEnabled = false;
            ButtonSubscribeToBucket.IsEnabled = false;
            ButtonImportFile.IsEnabled = false;
            ButtonExportToFolder.IsEnabled = false;

            fExpandingSettingsPanel = true;
            SettingsAnimationTimer.IsEnabled = true;
        }

        /// <summary>
        /// Called by the timer once the collapse finishes, not by the close buttons directly. It
        /// writes the name back only when it differs from the stored default.
        /// </summary>
        public void HideSettings()
        {
            if (FullNameEdit.Text != vm.GetDefaultFullName())
            {
                vm.SetDefaultFullName(FullNameEdit.Text);
            }
            
            SettingsPanel.Visibility = Visibility.Hidden;
            cxgManageFolders.IsEnabled = true;
            ExchangeFolderGuidEdit.IsEnabled = true;
            ButtonSubscribeToBucket.IsEnabled = true;
            // Enables import and export from the current selection instead of switching them all
            // on.
            SetImportButton();
            SetExportButton();
            dxBevel5.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// While settings are shown, the close image collapses the panel; it closes the form only
        /// when settings are hidden.
        /// </summary>
        public void cxImage2Click(object Sender, RoutedEventArgs e)
        {
            if (SettingsPanel.IsVisible)
            {
                fExpandingSettingsPanel = false;                
                SettingsAnimationTimer.IsEnabled = true;
            }
            else
            {
                this.Close();
            }
        }

        public void ButtonSubscribeToBucketClick(object Sender, RoutedEventArgs e)
        {
            // An empty folder GUID is ignored; any other text goes to the view model unchecked
            // here.
            if (!string.IsNullOrEmpty(ExchangeFolderGuidEdit.Text))
            {                
                vm.SubscribeToBucket(ExchangeFolderGuidEdit.Text);
            }
        }

        public void ButtonExportToFolderClick(object Sender, RoutedEventArgs e)
        {
            // Export needs a node loaded in the frame (id not 0) that is an intersection;
            // otherwise the user only gets a message.
            if (SynMainFrmModel.frmSynchroMain.FFrameNodeId != 0 && ((CoreNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.FFrameNodeId).IsIntersection())
            {
                DataRowCollection bucketCollection = vm.dsBucketsAndFiles.Table.Rows;
                // A focused group row gives the bucket from its group value; otherwise the
                // BucketGUID of the selected file row is used.
                if(cxgManageFolders.IsGroupRowHandle(cxgManageFolders.View.FocusedRowHandle))
                {
                    vm.SetDefaultBucket(cxgManageFolders.GetGroupRowValue(cxgManageFolders.View.FocusedRowHandle).ToString());
                }
                else
                {
                    vm.SetDefaultBucket(((System.Data.DataRowView)cxgManageFolders.SelectedItem).Row["BucketGUID"].ValueOrDefault<string>());
                }
                // Opens the export view for the bucket stored as default just above.
                SynMainFrmModel.frmSynchroMain.SetupATMSForms("Manage Exchange Folders", eViewId.vATMSExport, null);
                this.StatusLabel.Content = String.Empty;
            }
            else
            {
                System.Windows.MessageBox.Show("Please select an intersection");
            }
        }

        public void ButtonImportFileClick(object Sender, RoutedEventArgs e)
        {
            if (SynMainFrmModel.frmSynchroMain.FFrameNodeId != 0 && ((CoreNetwork)SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.FFrameNodeId).IsIntersection())
            {
                DataRowCollection bucketCollection = vm.dsBucketsAndFiles.Table.Rows;                
                // Import takes the bucket and the FileGUID from the selected row, and the FileGUID
                // is passed on to the import view.
                vm.SetDefaultBucket(((System.Data.DataRowView)cxgManageFolders.SelectedItem).Row["BucketGUID"].ValueOrDefault<string>());

                SynMainFrmModel.frmSynchroMain.SetupATMSForms("Manage Exchange Folders", eViewId.vATMSImport, ((System.Data.DataRowView)cxgManageFolders.SelectedItem).Row["FileGUID"].ValueOrDefault<string>());                
                this.StatusLabel.Content = String.Empty;
            }
            else
            {
                System.Windows.MessageBox.Show("Please select an intersection");
            }
        }

        /// <summary>
        /// Toggles settings: a visible panel starts collapsing, a hidden one is opened through
        /// ShowSettings.
        /// </summary>
        public void imgShowSettingsClick(object Sender, RoutedEventArgs e)
        {
            if (SettingsPanel.IsVisible)
            {
                fExpandingSettingsPanel = false;
                SettingsAnimationTimer.IsEnabled = true;
            }
            else
            {
                ShowSettings();
            }
        }

        /// <summary>
        /// Always starts the collapse; HideSettings runs when the timer finishes.
        /// </summary>
        public void Button2Click(object Sender, RoutedEventArgs e)
        {
            fExpandingSettingsPanel = false;
            SettingsAnimationTimer.IsEnabled = true;
        }

        public void cxgManageFoldersDBTableViewCellClick(object Sender, RoutedEventArgs e)
        {
            SetImportButton();
            SetExportButton();
        }

        public void cxgManageFoldersDBTableViewMouseDown(object Sender, MouseButtonEventArgs e)
        {
            SetImportButton();
            SetExportButton();
        }

        public void NotificationToggleSwitchClick(object Sender, RoutedEventArgs e)
        {
            vm.SetNotificationToggle(NotificationToggleSwitch.IsChecked.Value);
        }

        /// <summary>
        /// While the panel is open or opening, a resize keeps it filling the window height minus
        /// 70.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(fExpandingSettingsPanel)
            {
                SettingsPanel.Height = this.ActualHeight - 70;
            }
        }

        /// <summary>
        /// Opening multiplies the height by 1.5 each tick. With a limit of 500, a height of 456
        /// becomes 684, and the next tick clamps it to 500 and stops. Closing divides by 1.5, for
        /// example 300, 200, 133, 88, until the height is under 3. Then it snaps to 2, stops and
        /// calls HideSettings.
        /// </summary>
        public void SettingsAnimationTimerTimer(object Sender, EventArgs e)
        {
            if (fExpandingSettingsPanel)
            {                
                if (SettingsPanel.Height > this.ActualHeight - 70)
                {
                    SettingsPanel.Height = this.ActualHeight - 70;
                    this.SettingsAnimationTimer.IsEnabled = false;
                }
                else
                {
                    // Scales ActualHeight, the height after layout, instead of the requested
                    // Height.
                    SettingsPanel.Height = (int)Math.Truncate(SettingsPanel.ActualHeight * 1.5);
                }
            }
            else
            {
                if (SettingsPanel.ActualHeight < 3)
                {
                    SettingsPanel.Height = 2;
                    this.SettingsAnimationTimer.IsEnabled = false;
                    this.HideSettings();
                }
                else
                {
                    SettingsPanel.Height = (int)Math.Truncate(SettingsPanel.ActualHeight / 1.5);                    
                }
            }
        }

        internal string aLastGroup = String.Empty;
        /// <summary>
        /// Expanding a folder group marks that bucket's files as viewed and queues a UI update for
        /// the ATMS integration model, which clears the bold "not imported" styling.
        /// </summary>
        public void cxgManageFoldersDBTableViewGroupRowExpanded(object Sender, RowEventArgs e)
        {
            vm.SetBucketFilesAsViewed(((System.Data.DataRowView)e.Row)["BucketGUID"].ToString());
            TMVVMController.GetInstance().AddToUpdateUIChanges(eModelID.mdlATMSIntegration);
        }

        /// <summary>
        /// Only collapses every group; unsubscribing is handled by Unsubscribe_MouseDown.
        /// </summary>
        public void ButtonUnsubscribeFromFolderClick(object Sender, RoutedEventArgs e)
        {
            cxgManageFolders.CollapseAllGroups();
        }

        /// <summary>
        /// Marks the event handled so the grid's built-in context menu is not shown.
        /// </summary>
        private void cxgManageFoldersDBTableView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            e.Handled = true;
        }

        private void Unsubscribe_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked image carries its grid row in Tag, and the confirmation shows that row's
            // AgencyName.
            DataRowView r = (DataRowView)(((Image)sender).Tag);
            if (System.Windows.MessageBox.Show("Unsubscribe from folder \"" + r["AgencyName"].ToString() + "\"?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                vm.UnsubscribeFromBucket(r["BucketGUID"].ValueOrDefault<string>());
            }
        }

        /// <summary>
        /// Refreshes the button states and the status text, then clears the selection and collapses
        /// all groups.
        /// </summary>
        private void SetupView()
        {
            SetImportButton();
            SetExportButton();

            StatusLabel.Content = vm.Status;
            this.cxgManageFolders.UnselectAll();
            this.cxgManageFolders.CollapseAllGroups();
        }

        /// <summary>
        /// Called when the view model reports a change: it rebuilds the view, runs the base UI
        /// update and shows the form if it is hidden.
        /// </summary>
        public override void NotifyEvent()
        {
            SetupView();
            UpdateUICallback();
            if (!IsVisible)
            {
                Show();
            }
        }
    }
    public class viewATMSManageUnit
    {
        public viewATMSManageUnit()
        {
        }

        /// <summary>
        /// One shared form instance, created when the class is first used.
        /// </summary>
        public static SynATMSManageFrm viewATMSManageForm { get; set; } = new SynATMSManageFrm();

    }

    public class SynATMSResourcesFrm : System.Windows.ResourceDictionary
    {
        public SynATMSResourcesFrm()
        {
        }
    }

    /// <summary>
    /// Interaction logic for SynVerticalGridControlResourcesFrm.xaml
    /// </summary>
    public partial class VerticalGridControlResources : System.Windows.ResourceDictionary
    {
        public VerticalGridControlResources()
        {
        }

        public void ExpandButtonMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the left button toggles. The clicked Label's Tag holds the VerticalRow, whose
            // IsCollapsed value is flipped.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                VerticalRow bindingObj = (VerticalRow)((Label)sender).Tag;
                bindingObj.IsCollapsed = !bindingObj.IsCollapsed;
            }
        }
    }
}
