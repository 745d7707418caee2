using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using SynchroStudio.viewModels.TIA.Content;
using Synchro.TripGenerationData.Models;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// Development model is one of the main model object in the applicaton which has 
    /// many properties which defines Single Land use type.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DevelopmentModel : ViewModelBase
    {
        private bool _isCustom;
        private Method _method;
        private TimePeriod _period;
        private LandUsePassBy _selectedPassByRate;
        private List<TimePeriod> _timePeriods;
        private OutputModel _volumeGridList;
        /// <summary>
        /// Backs RateModel, which has no DataMember, so it is not saved and is null after loading;
        /// only CustomRateModel is persisted.
        /// </summary>
        private RateModel _rateModel;
        private RateModel _customRateModel;

        /// <summary>
        /// RateModel object will be used to store 'ia' and 'Average', 'Eq.Variance' value
        /// </summary>
        public RateModel RateModel
        {
            get
            {
                return _rateModel;
            }

            set
            {
                _rateModel = value;

                OnPropertyChanged(nameof(RateModel));
            }
        }

        /// <summary>
        /// Custom Rate Model will be used only for Custom AIA rate
        /// </summary>
        [DataMember]
        public RateModel CustomRateModel
        {
            get
            {
                return _customRateModel;
            }
            set
            {
                _customRateModel = value;
                OnPropertyChanged(nameof(CustomRateModel));
            }
        }

        /// <summary>
        /// Observable collection of all passby rates
        /// </summary>
        [DataMember(Name = "PassByRates")]
        private readonly ObservableCollection<LandUsePassBy> _passByRates = new ObservableCollection<LandUsePassBy>();

        /// <summary>
        /// Deserialization does not run this constructor or field initializers; the pass-by
        /// collection is filled from its PassByRates data member instead.
        /// </summary>
        public DevelopmentModel()
        {
        }

        /// <summary>
        /// If true means trip generation rates are custom
        /// </summary>
        [DataMember]
        public bool IsCustom
        {
            get
            {
                return _isCustom;
            }
            set
            {
                _isCustom = value;

                OnPropertyChanged(nameof(IsCustom));
            }
        }

        /// <summary>
        /// Current selected passby rates which is modified by user in palybyGui (May be AIA, AIIA, or Custom)
        /// </summary>
        [DataMember]
        public LandUsePassBy SelectedPassByRate
        {
            get
            {
                return _selectedPassByRate;
            }
            set
            {
                _selectedPassByRate = value;

                OnPropertyChanged(nameof(SelectedPassByRate));
            }
        }

        /// <summary>
        /// Indicates ITE manual edition
        /// </summary>
        [DataMember]
        public Edition Edition { get; set; }

        /// <summary>
        /// Alternative and Phase are not data members, so after loading they are null until the
        /// owning objects assign them.
        /// </summary>
        public Alternative Alternative { get; set; }

        /// <summary>
        /// Particular reference to Phase object
        /// </summary>
        public Phase Phase { get; set; }

        /// <summary>
        /// Collection of passby rates, this will be one per timeperiod
        /// </summary>
        public ObservableCollection<LandUsePassBy> PassByRates
        {
            get
            {
                return _passByRates;
            }
        }

        /// <summary>
        /// LandUse Object of single land use type
        /// </summary>
        [DataMember]
        public LandUse LandUse { get; set; }

        /// <summary>
        /// Current selected time period which is changed in tripwindow, never will be null
        /// </summary>
        [DataMember]
        public TimePeriod Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;

                OnPropertyChanged(nameof(Period));
            }
        }

        /// <summary>
        /// Particular subcategory currently selected in tripwindow , never will null
        /// </summary>
        [DataMember]
        public Study SubCategory { get; set; }

        /// <summary>
        /// Independent variable object, this will never be null
        /// </summary>
        [DataMember]
        public IndependentVariable IndependentVariable { get; set; }

        /// <summary>
        /// Trip type object currently selected in tripwindow, always not null
        /// </summary>
        [DataMember]
        public TripType TripType { get; set; }

        /// <summary>
        /// Location object, including the all state of locationwindow based on Landuse type, never will be null
        /// </summary>
        [DataMember]
        public LocationSettings Location { get; set; }

        /// <summary>
        /// string value representig  size of land use 
        /// </summary>
        [DataMember]
        public string Size { get; set; }

        /// <summary>
        /// integer representing number of selected studies in StudyGui
        /// </summary>
        [DataMember]
        public int StudiesCount { get; set; }

        /// <summary>
        /// List of time periods
        /// </summary>
        [DataMember]
        public List<TimePeriod> TimePeriods
        {
            get
            {
                return _timePeriods;
            }
            set
            {
                _timePeriods = value;
                OnPropertyChanged(nameof(TimePeriods));
            }
        }

        /// <summary>
        /// Readonly string value , which will be (name+id) of land use, helpul to display in modifylanduse (landusewindow) and delete landuse window select items
        /// </summary>
        public string NameWithId
        {
            // Requires LandUse to be set. E.g. name "Office" with id "710" gives "Office (710)".
            get { return LandUse.LandUseName + " (" + LandUse.LandUseId + ")"; }
        }

        /// <summary>
        /// Readonly string[] type value ,splitting the single time period in to am+pm or none for various display purposes
        /// </summary>
        public string[] PeriodSeparated
        {
            // Requires Period to be set. A period name "AM,PM" splits into two entries; a name
            // without a comma gives one.
            get { return Period.PeriodName.Split(','); }
        }

        /// <summary>
        /// Method object used in various displaying purpose
        /// </summary>
        [DataMember]
        public Method Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;

                OnPropertyChanged(nameof(Method));
            }
        }

        /// <summary>
        /// Trip object again in for display purposes, it actually is dynamic and reveals values based on updated rate model, independent variable .....
        /// </summary>
        [DataMember]
        public Trip Trip { get; set; }

        [DataMember]
        public OutputModel VolumeGridList
        {
            get
            {
                return _volumeGridList;
            }
            set
            {
                _volumeGridList = value;
                OnPropertyChanged(nameof(VolumeGridList));
            }
        }

        /// <summary>
        /// When ite data is given via excel, recalculation of various properties depnding upon various models
        /// like time period selected initially, independent variable m, x...
        /// </summary>
        public void ReCalculateForIteData()
        {
            // With no pass-by rates the current selection is kept. Otherwise the first included
            // rate for the current Period is chosen. If none matches, the selection becomes null,
            // and the output then counts no pass-by for this development.
            if (PassByRates != null && PassByRates.Any())
            {
                SelectedPassByRate = PassByRates.FirstOrDefault(x => x.TimePeriod.Equals(Period) && x.IsIncluded);
            }

            if (VolumeGridList != null)
            {
                // Runs after the rate is selected because the pass-by totals read
                // SelectedPassByRate. The output is built from this one development only.
                VolumeGridList.ReCalculateForIteData(new Helpers.ObservableItemCollection<DevelopmentModel> { this });
            }

            // Trip is a plain property, so bindings are told here that its values may have
            // changed.
            OnPropertyChanged(nameof(Trip));
        }

        /// <summary>
        /// used to copy passby modified in passbygui manually to new land use generated by copying action
        /// </summary>
        /// <param name="targetModel"></param>
        public void CopyPassBy(DevelopmentModel targetModel)
        {
            // Rates are appended, not merged: existing target rates stay, so copying twice adds
            // each rate twice. Each copy is made by Clone with the target as argument.
            foreach (LandUsePassBy passBy in this.PassByRates)
            {
                targetModel.PassByRates.Add(passBy.Clone(targetModel));
            }

            // Recalculate so the target picks a rate for its own Period and refreshes its output.
            targetModel.ReCalculateForIteData();
        }

        /// <summary>
        /// executes side-by after the object desearilization is completed. this is done becausee serialization doesn't work with properties
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            // Parent links are restored first because the recalculation below reads these rates.
            foreach (LandUsePassBy passBy in PassByRates)
            {
                passBy.SetParentIfNull(this);
            }

            // Time periods are registered before the recalculation that matches rates by Period.
            Database.AddTimePeriod(TimePeriods);

            // Must run last, once parents and time periods are in place.
            ReCalculateForIteData();
        }
    }
}
