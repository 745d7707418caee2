/*
 * Shows the subscribed exchange folders (buckets) and their files in a grouped grid, and passes
 * subscribe, unsubscribe, import, export, notification and full-name actions to the
 * TviewModelATMSManage held in vm. Clicks in the grid re-run SetImportButton and SetExportButton
 * to decide which of the two buttons are enabled. A settings panel slides open and shut through a
 * DispatcherTimer that grows or shrinks its height on each tick. While the panel is open the grid
 * and entry controls are disabled, and closing it saves the full name. vm is null until
 * SetViewModel runs, so every handler that uses it depends on that call coming first.
 */
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using viewBase;
using viewModelATMSManage;
using viewModelBase;
using MVVMControllerUnit;
using AdditionalClasses;

namespace viewATMSManage
{
    /// <summary>
    /// Interaction logic for viewATMSManage.xaml
    /// </summary>
    public partial class TviewATMSManageForm : TViewFormBase
    {
        /// <summary>
        /// Returns the view model's own list reference, so callers read and change the same list
        /// the view model holds.
        /// </summary>
        public List<string> BucketsThatContainNewFiles
        {
            get
            {
                return vm.fBucketsThatContainNewFiles;
            }
        }

        /// <summary>
        /// Assigned with an as-cast in SetViewModel, so it stays null if the view model is of any
        /// other type.
        /// </summary>
        internal TviewModelATMSManage vm;

        /// <summary>
        /// Cleared in the constructor and set to true by the first IsControllingWidth call.
        /// </summary>
        internal bool fWidthInitialized = false;

        /// <summary>
        /// Direction read by every timer tick and by Grid_SizeChanged: true grows the settings
        /// panel, false shrinks it.
        /// </summary>
        internal bool fExpandingSettingsPanel;

        internal string aLastGroup = String.Empty;
        internal Rect fTrashcanRect;
        /// <summary>
        /// Created disabled in the constructor; each handler that needs the animation enables it,
        /// and the tick handler disables it once the panel reaches its target height.
        /// </summary>
        public DispatcherTimer SettingsAnimationTimer;
        
        /// <summary>
        /// While the settings panel is visible, the click only starts collapsing it; the form is
        /// closed only by a click made once the panel is hidden.
        /// </summary>
        public void cxImage2Click(object Sender, RoutedEventArgs e)
        {
            if (SettingsPanel.IsVisible)
            {
                this.fExpandingSettingsPanel = false;
                SettingsAnimationTimer.IsEnabled = true;
                return;
            }
            Close();
        }

        public void ButtonSubscribeToBucketClick(object Sender, RoutedEventArgs e)
        {
            vm.SubscribeToBucket(ExchangeFolderGuidEdit.Text);
        }

        public void ButtonExportToFolderClick(object Sender, RoutedEventArgs e)
        {
            var aRows = vm.dsBucketsAndFiles.Table.Rows;
            // A focused group row passes its group value as the default bucket; otherwise the
            // selected file row's BucketGUID is used.
            if (cxgManageFolders.IsGroupRowHandle(cxgManageFolders.View.FocusedRowHandle))
            {
                vm.SetDefaultBucket(cxgManageFolders.GetGroupRowValue(cxgManageFolders.View.FocusedRowHandle).ToString());
            }
            else
            {
                vm.SetDefaultBucket(((DataRowView)cxgManageFolders.SelectedItem).Row["BucketGUID"].ValueOrDefault<string>());
            }
            // The default bucket is set before the export view is created.
            TMVVMController.GetInstance().CreateFormView(MVVMDefinitions.eViewId.vATMSExport, this.ViewModel.ViewParent, "Manage Exchange Folders", null);
            StatusLabel.Content = String.Empty;
        }

        public void ButtonImportFileClick(object Sender, RoutedEventArgs e)
        {
            var aRows = vm.dsBucketsAndFiles.Table.Rows;
            vm.SetDefaultBucket(((DataRowView)cxgManageFolders.SelectedItem).Row["BucketGUID"].ValueOrDefault<string>());
            // The selected row's FileGUID is passed as the last argument when the import view is
            // created.
            TMVVMController.GetInstance().CreateFormView(MVVMDefinitions.eViewId.vATMSImport, this.ViewModel.ViewParent, "Manage Exchange Folders", ((DataRowView)cxgManageFolders.SelectedItem).Row["FileGUID"].ValueOrDefault<string>());
            StatusLabel.Content = String.Empty;
        }

        public void imgShowSettingsClick(object Sender, RoutedEventArgs e)
        {
            if (SettingsPanel.IsVisible)
            {
                this.fExpandingSettingsPanel = false;
                SettingsAnimationTimer.IsEnabled = true;
                return;
            }
            ShowSettings();
        }

        /// <summary>
        /// Only starts the collapse; HideSettings runs from the timer once the panel has shrunk
        /// below 3.
        /// </summary>
        public void Button2Click(object Sender, RoutedEventArgs e)
        {
            this.fExpandingSettingsPanel = false;
            SettingsAnimationTimer.IsEnabled = true;
        }

        /// <summary>
        /// Cell clicks and mouse downs both re-evaluate the import and export buttons from the
        /// current selection.
        /// </summary>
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
        /// Each tick scales the height by 1.5 and truncates. Growing from 2 gives 3, 4, 6, 9, 13,
        /// 19, 28 and so on until it passes ActualHeight - 70. Shrinking from 300 gives 200, 133,
        /// 88, 58 and so on until it drops below 3.
        /// </summary>
        public void SettingsAnimationTimerTimer(object Sender, EventArgs e)
        {
            if (fExpandingSettingsPanel)
            {
                // Clamps the last growth step, which can overshoot, to the form height minus 70,
                // then stops the timer.
                if (SettingsPanel.Height > this.ActualHeight - 70)
                {
                    SettingsPanel.Height = this.ActualHeight - 70;
                    SettingsAnimationTimer.IsEnabled = false;
                    return;
                }
                SettingsPanel.Height = Math.Truncate(SettingsPanel.ActualHeight * 1.5);
                return;
            }
            // At the end of a collapse the panel is pinned at 2, the timer is stopped, and
            // HideSettings restores the other controls.
            if (SettingsPanel.ActualHeight < 3)
            {
                SettingsPanel.Height = 2;
                SettingsAnimationTimer.IsEnabled = false;
                HideSettings();
                return;
            }
            SettingsPanel.Height = Math.Truncate(SettingsPanel.ActualHeight / 1.5);
        }

        public void cxgManageFoldersDBTableViewGroupRowExpanded(object Sender, RowEventArgs e)
        {
            // Expanding a bucket's group marks its files as viewed, then queues the integration
            // model for a UI update.
            vm.SetBucketFilesAsViewed(((DataRowView)e.Row)["BucketGUID"].ToString());
            TMVVMController.GetInstance().AddToUpdateUIChanges(MVVMDefinitions.eModelID.mdlATMSIntegration);
        }

        public void ButtonUnsubscribeFromFolderClick(object Sender, RoutedEventArgs e)
        {
            // Only collapses all groups; the per-row unsubscribe runs in Unsubscribe_MouseDown.
            cxgManageFolders.CollapseAllGroups();
        }

        /// <summary>
        /// The buttons are recomputed before the selection is cleared and the groups are collapsed;
        /// the status label takes the view model's Status.
        /// </summary>
        private void SetupView()
        {
            SetImportButton();
            SetExportButton();
            StatusLabel.Content = vm.Status;
            cxgManageFolders.UnselectAll();
            cxgManageFolders.CollapseAllGroups();
        }

        /// <summary>
        /// Refreshes the view, runs the UI update callback, and shows the form if it is hidden.
        /// </summary>
        public override void NotifyEvent()
        {
            SetupView();
            UpdateUICallback.Invoke();
            if (!IsVisible)
            {
                Show();
            }
        }

        public TviewATMSManageForm()
        {
            InitializeComponent();
            SetPosition(eViewPosition.vpRight);
            frameDrawerPanel.AnimateFromLeft = false;
            fWidthInitialized = false;
            cxLabel1.Text = "You are subscribed to the following Exchange Folders. Select an Exchange Folder to view contents or upload an intersection.\r\n\r\nItems in gray were uploaded by Synchro and cannot be imported. Items in bold have not yet been imported.";
            // Ticks every 11 ms on the current dispatcher once enabled.
            SettingsAnimationTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 11), DispatcherPriority.Normal, SettingsAnimationTimerTimer, Dispatcher.CurrentDispatcher);
            SettingsAnimationTimer.IsEnabled = false;
        }

        public override void SetViewModel(IViewModelBase aViewModel)
        {
            base.SetViewModel(aViewModel);
            vm = aViewModel as TviewModelATMSManage;
        }

        /// <summary>
        /// Returns false on the first call after construction and true on every later call.
        /// </summary>
        public override bool IsControllingWidth()
        {
            bool result = false;
            if (fWidthInitialized)
            {
                result = true;
            }
            else
            {
                result = false;
                fWidthInitialized = true;
            }
            return result;
        }

        /// <summary>
        /// Starts disabled. It is enabled only when the first selected row has a controller display
        /// other than the "No files in bucket." placeholder and was not uploaded by Synchro.
        /// </summary>
        public void SetImportButton()
        {
            ButtonImportFile.IsEnabled = false;
            if (this.cxgManageFolders.SelectedItems.Count > 0)
            {
                DataRow currentRow = ((DataRowView)this.cxgManageFolders.SelectedItems[0]).Row;
                if (currentRow != null && currentRow["ATMSControllerIDDisplay"].ValueOrDefault<string>() != "No files in bucket." &&
                    currentRow["UploadedBy"].ValueOrDefault<string>() != "Synchro")
                {
                    ButtonImportFile.IsEnabled = true;
                }
            }
        }

        public void SetExportButton()
        {
            // Any selection, or a focused group row standing for a whole bucket, is enough to
            // allow export.
            if (this.cxgManageFolders.SelectedItems.Count > 0 || cxgManageFolders.IsGroupRowHandle(cxgManageFolders.View.FocusedRowHandle))
            {
                ButtonExportToFolder.IsEnabled = true;
                return;
            }
            ButtonExportToFolder.IsEnabled = false;
        }
    
        /// <summary>
        /// The panel starts at height 2 so the growth animation begins near zero. The grid and
        /// entry controls are disabled so the selection cannot change while settings are open.
        /// </summary>
        public void ShowSettings()
        {
            if (vm.GetNotificationToggle())
            {
                NotificationToggleSwitch.IsChecked = true;
            }
            else
            {
                NotificationToggleSwitch.IsChecked = false;
            }
            FullNameEdit.Text = vm.GetDefaultFullName();
            SettingsPanel.Visibility = Visibility.Visible;
            SettingsPanel.Height = 2;
            this.dxBevel5.Visibility = Visibility.Hidden;
            cxgManageFolders.IsEnabled = false;
            // Data entry fields
            ExchangeFolderGuidEdit.IsEnabled = false;
            // Data entry buttons
            ButtonSubscribeToBucket.IsEnabled = false;
            ButtonImportFile.IsEnabled = false;
            ButtonExportToFolder.IsEnabled = false;
            this.fExpandingSettingsPanel = true;
            this.SettingsAnimationTimer.IsEnabled = true;
        }

        /// <summary>
        /// The full name is saved only if it differs from the stored default. Import and export are
        /// recomputed rather than simply re-enabled, so they again follow the selection.
        /// </summary>
        public void HideSettings()
        {
            if (FullNameEdit.Text != vm.GetDefaultFullName())
            {
                vm.SetDefaultFullName(FullNameEdit.Text);
            }
            SettingsPanel.Visibility = Visibility.Collapsed;
            cxgManageFolders.IsEnabled = true;
            // Data entry fields
            ExchangeFolderGuidEdit.IsEnabled = true;
            // Data entry buttons
            ButtonSubscribeToBucket.IsEnabled = true;
            SetImportButton();
            SetExportButton();
            this.dxBevel5.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// While the panel is opening or open, its height follows the form's height minus 70.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.fExpandingSettingsPanel)
            {
                SettingsPanel.Height = this.ActualHeight - 70;
            }
        }

        private void cxgManageFoldersDBTableView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Marking the event handled stops the grid's own context menu from appearing.
            e.Handled = true;
        }

        private void Unsubscribe_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The row comes from the clicked image's Tag. The prompt names the AgencyName, and
            // only a Yes answer unsubscribes that row's BucketGUID.
            DataRowView aCurrentRecord = (DataRowView)((Image)sender).Tag;
            if (MessageBox.Show("Unsubscribe from folder \"" + aCurrentRecord["AgencyName"].ToString() + "\"?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                vm.UnsubscribeFromBucket(aCurrentRecord["BucketGUID"].ValueOrDefault<string>());
            }
        }        
    }

    public class viewATMSManageUnit
    {
        /// <summary>
        /// One shared form instance, created when the class is first accessed.
        /// </summary>
        public static TviewATMSManageForm viewATMSManageForm { get; set; } = new TviewATMSManageForm();
    }
}
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
