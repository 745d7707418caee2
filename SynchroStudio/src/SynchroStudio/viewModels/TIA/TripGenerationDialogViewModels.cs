using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SynchroStudio.Commands;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;

namespace SynchroStudio.viewModels.TIA
{
    /// <summary>
    /// The customize-rate dialog (SynTIACustomizeRate) of a land use, opened by the overlay. It shows the ITE rate
    /// (RateModel) beside the land use's own rate (CustomRateModel, a copy of the ITE rate the first time); Save
    /// keeps the own rate, marks the land use custom and recalculates its trips.
    /// </summary>
    public class CustomizedRateViewModel : ViewModelBase
    {
        private readonly DevelopmentModel _development;

        public CustomizedRateViewModel(DevelopmentModel development)
        {
            _development = development;
            // The first time, this copies the ITE rate; after that, it copies the saved custom
            // rate. Edits go to the copy, so Cancel leaves the land use unchanged.
            CustomRate = CopyRate(development.CustomRateModel ?? development.RateModel);
            SaveCommand = new RelayCommand(Save);
            CancelCommand = new RelayCommand(CloseDialog);
        }

        public event EventHandler CloseDialogEvent;

        public RateModel IteRate => _development.RateModel;

        public RateModel CustomRate { get; }

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// A field-by-field copy, so the edited rate never shares an instance with its source; a
        /// null source yields an empty RateModel.
        /// </summary>
        private static RateModel CopyRate(RateModel source)
        {
            var copy = new RateModel();
            if (source != null)
            {
                copy.RangeOfRates = source.RangeOfRates;
                copy.AverageNumberLabel = source.AverageNumberLabel;
                copy.AverageNumber = source.AverageNumber;
                copy.Equation = source.Equation;
                copy.AverageRate = source.AverageRate;
                copy.MinimumRate = source.MinimumRate;
                copy.MaximumRate = source.MaximumRate;
                copy.NumberOfStudies = source.NumberOfStudies;
                copy.StandardDeviation = source.StandardDeviation;
                copy.Coefficient = source.Coefficient;
                copy.YIntercept = source.YIntercept;
                copy.R2 = source.R2;
            }
            return copy;
        }

        private void Save()
        {
            // The custom rate and the flag are set before ReCalculateForIteData, so the
            // recalculation runs on the saved rate.
            _development.CustomRateModel = CustomRate;
            _development.IsCustom = true;
            _development.ReCalculateForIteData();
            CloseDialog();
        }

        private void CloseDialog()
        {
            CloseDialogEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The pass-by trips dialog (SynTIAPassByTripsDialog) of a land use, opened by the overlay. It lists the land
    /// use's pass-by rates per time period; the one included for the land use's period is the rate its trips use (the
    /// overlay recalculates the land use when the dialog closes).
    /// </summary>
    public class PassByDialogViewModel : ViewModelBase
    {
        public PassByDialogViewModel(DevelopmentModel development)
        {
            Development = development;
        }

        public DevelopmentModel Development { get; }

        /// <summary>
        /// This is the land use's own collection, not a copy, so changes made in the dialog apply
        /// to the land use directly.
        /// </summary>
        public ObservableCollection<LandUsePassBy> PassByRates => Development.PassByRates;
    }
}
