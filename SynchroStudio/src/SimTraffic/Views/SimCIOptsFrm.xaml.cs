/*
 * Shows a modal dialog for editing the scheduler's controller-interface configuration for a
 * network through ControllerInterfaceViewModel. Show builds the view model from the network and
 * SimSchedulerModel.gScheduler.mSchedulerCIConfig, binds it as DataContext, and listens for its
 * property changes only while the dialog is open. On confirmation, the edited data is written back
 * to the scheduler, saved through SimCIActuateConfigHelper and applied with UpdateNetwork. The
 * port grid's selection is made to follow the view model's SelectedPortToMap.
 */
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using DevExpress.Data;
using DevExpress.Xpf.Grid;

namespace SynchroStudio.SimTraffic.Views
{
	public partial class TCIOptions
	{
		#region Fields

		internal int mCurCIRecordId;

		internal bool mCIOptIsBusy;

		internal CoreNetwork net;// pointer to network model.
		private ControllerInterfaceViewModel _viewModel;

		#endregion Fields

		#region Constructors

		public TCIOptions()
		{
			this.InitializeComponent();
		}

		#endregion Constructors

		#region Public Methods

		public bool Show(CoreNetwork a_net)
		{
			bool retVal = false;

			// set the pointers and populate the content
			this.net = a_net;

			// initiate the viewModel
			this._viewModel = new ControllerInterfaceViewModel(this.net, SimSchedulerModel.gScheduler.mSchedulerCIConfig);
			this._viewModel.PropertyChanged += this.ViewModelPropertyChanged;

			// datacontext must be set before populating combobox in UpdateIntersectionCB, otherwise the databinding wont work
			this.DataContext = this._viewModel;

			this.columnPort.SortOrder = ColumnSortOrder.Ascending;
			this.gridPorts.SelectedItems.Clear();

               // The config is saved only when the dialog returns true and
               // NoRecordingForDemoMessage returns false.
               if (this.ShowDialog() == true && !CommonLicensingUnit.NoRecordingForDemoMessage())
			{
				// save & write data
				SimSchedulerModel.gScheduler.mSchedulerCIConfig = this._viewModel.GetCIData();

				SimCIActuateConfigHelper.SaveCIConfig(this.net, SimSchedulerModel.gScheduler.mSchedulerCIConfig);

				SimSchedulerModel.gScheduler.UpdateNetwork();
			}


			// Unsubscribing here stops the view model from calling back into this window after
			// Show returns.
			this._viewModel.PropertyChanged -= this.ViewModelPropertyChanged;
			return retVal;
		}

		private void ViewModelPropertyChanged(object sender , System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedPortToMap")
			{
				if (this._viewModel.SelectedPortToMap != null)
				{
					this.gridPorts.UnselectAll();
					// The grid is sorted by port, so the list index in IntersectionPortMapping is
					// converted to a row handle before the row is selected.
					this.gridPorts.SelectItem(this.gridPorts.GetRowHandleByListIndex( this._viewModel.IntersectionPortMapping.IndexOf(this._viewModel.SelectedPortToMap)));
				}
                else
                {
                    this.gridPorts.UnselectAll();
                }
			}
		}

        private void OK_Click(object sender , RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

		private void StartMappingClick(object sender , RoutedEventArgs e)
		{
			// The clicked control's Tag carries the row item; a sender that is not a Control
			// yields null.
			this.gridPorts.SelectedItem = (sender as Control)?.Tag;
		}

		#endregion Public Methods

		private void gridPortsSelectedItemChanged(object sender , SelectedItemChangedEventArgs e)
		{
			var grid = sender as GridControl;
			var vm = grid?.DataContext as ControllerInterfaceViewModel;
			if(vm != null)
			{
				// Any selection other than the view model's SelectedPortToMap is undone by
				// reselecting that port, which holds the grid selection to the view model's
				// choice.
				if (e.NewItem != (object)vm.SelectedPortToMap)
				{
					gridPorts.UnselectAll();
					this.gridPorts.SelectItem(this.gridPorts.GetRowHandleByListIndex(_viewModel.IntersectionPortMapping.IndexOf(_viewModel.SelectedPortToMap)));
				}
			}
		}
	}
}
