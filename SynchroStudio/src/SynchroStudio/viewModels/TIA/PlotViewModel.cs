/*
 * Dialog view model that lets its owner close the dialog by subscribing to CloseDialogEvent, which
 * the private CloseDialog helper raises; the constructor does no setup.
 */
using SynchroStudio.Commands;
using System;
using System.Windows;

namespace SynchroStudio.viewModels.TIA
{
    public class PlotViewModel : ViewModelBase
    {
        #region Events

        public event EventHandler CloseDialogEvent;

        #endregion Events

        #region Private Methods

        /// <summary>
        /// Raises CloseDialogEvent with empty arguments; without subscribers the null-conditional
        /// call does nothing.
        /// </summary>
        private void CloseDialog()
        {
            CloseDialogEvent?.Invoke(this, EventArgs.Empty);
        }

        public PlotViewModel()
        {

        }
        #endregion Private Methods
    }
}
