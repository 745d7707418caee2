/*
 * Describes one land use entry: its period, pass-by rates, trip data, rate figures and the output
 * grid totals derived from them. ReCalculateForIteData is the central step: it picks the pass-by
 * rate matching the current Period, then hands this model alone to its OutputModel so the totals
 * are rebuilt from Trip and that rate. That step runs after deserialization, once restored rates
 * have their parent reattached, and after CopyPassBy fills another model. Properties with backing
 * fields report changes through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using Synchro.TripGenerationData.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    [DataContract(Namespace = "")]
    public class DevelopmentModel : ObservableModel
    {
        /// <summary>
        /// Serialized through the field because PassByRates has only a getter, so callers can
        /// change the items but not swap the collection.
        /// </summary>
        [DataMember(Name = "PassByRates")]
        private ObservableCollection<LandUsePassBy> _passByRates =
            new ObservableCollection<LandUsePassBy>();

        private bool _isCustom;

        private LandUsePassBy _selectedPassByRate;
        private List<TimePeriod> _timePeriods;
        private TimePeriod _period;


        private OutputModel _volumeGridList;

        public DevelopmentModel()
        {
        }

        [DataMember]
        public bool IsCustom
        {
            get { return _isCustom; }
            set
            {
                _isCustom = value;
                OnPropertyChanged(nameof(IsCustom));
            }
        }

        /// <summary>
        /// Reassigned by ReCalculateForIteData whenever PassByRates is non-empty, replacing any
        /// value set directly.
        /// </summary>
        [DataMember]
        public LandUsePassBy SelectedPassByRate
        {
            get { return _selectedPassByRate; }
            set
            {
                _selectedPassByRate = value;
                OnPropertyChanged(nameof(SelectedPassByRate));
            }
        }

        [DataMember]
        public Edition Edition { get; set; }

        /// <summary>
        /// Alternative to which this LandUse belongs.
        /// </summary>
        public Alternative Alternative { get; set; }

        /// <summary>
        /// Phase or Section to which this LandUse belongs.
        /// </summary>
        public Phase Phase { get; set; }

        public ObservableCollection<LandUsePassBy> PassByRates
        {
            get { return _passByRates; }
        }

        [DataMember]
        public LandUse LandUse { get; set; }

        [DataMember]
        public TimePeriod Period
        {
            get { return _period; }
            set
            {
                _period = value;
                OnPropertyChanged(nameof(Period));
            }
        }

        [DataMember]
        public Study SubCategory { get; set; }

        [DataMember]
        public IndependentVariable IndependentVariable { get; set; }

        [DataMember]
        public TripType TripType { get; set; }

        [DataMember]
        public LocationSettings Location { get; set; }

        [DataMember]
        public string Size { get; set; }

        [DataMember]
        public int StudiesCount { get; set; }

        [DataMember]
        public List<TimePeriod> TimePeriods
        {
            get { return _timePeriods; }
            set
            {
                _timePeriods = value;
                OnPropertyChanged(nameof(TimePeriods));
            }
        }

        /// <summary>
        /// Formats the land use as its name followed by its id in parentheses, e.g. name Office and
        /// id 710 give "Office (710)"; LandUse must be set.
        /// </summary>
        public string NameWithId
        {
            get { return LandUse.LandUseName + " (" + LandUse.LandUseId + ")"; }
        }

        /// <summary>
        /// Splits the period name at each comma, so "AM,PM" yields two entries and a name without
        /// commas yields one; Period must be set.
        /// </summary>
        public string[] PeriodSeparated
        {
            get { return Period.PeriodName.Split(','); }
        }

        private Method _method;

        [DataMember]
        public Method Method
        {
            get { return _method; }
            set
            {
                _method = value;
                OnPropertyChanged(nameof(Method));
            }
        }

        [DataMember]
        public Trip Trip { get; set; }

        [DataMember]
        public OutputModel VolumeGridList
        {
            get { return _volumeGridList; }
            set
            {
                _volumeGridList = value;
                OnPropertyChanged(nameof(VolumeGridList));
            }
        }

        /// <summary>
        /// Not a data member, unlike CustomRateModel, so it is not part of the serialized data.
        /// </summary>
        private RateModel _rateModel;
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

        private RateModel _customRateModel;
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
        /// The rate must be chosen before the totals are rebuilt, because they multiply entry trips
        /// by SelectedPassByRate.PassBy; if no included rate has a TimePeriod equal to Period, the
        /// selection becomes null.
        /// </summary>
        public void ReCalculateForIteData()
        {
            if (PassByRates != null && (PassByRates.Any()))
            {
                SelectedPassByRate =
                    PassByRates.FirstOrDefault(x => x.TimePeriod.Equals(Period) && x.IsIncluded);
            }

            if (VolumeGridList != null)
            {
                // Wraps this model in a one-item collection, so the totals reflect only this land
                // use's trips and pass-by rate.
                VolumeGridList.ReCalculateForIteData(new ObservableItemCollection<DevelopmentModel>(){this});
            }

            // Trip has no notifying setter, so its change is announced here explicitly.
            OnPropertyChanged(nameof(Trip));
        }

        /// <summary>
        /// Appends a copy of each pass-by rate to the target without clearing its existing ones;
        /// each copy gets a new PassById and the target as parent, then the target recomputes its
        /// selected rate and totals.
        /// </summary>
        public void CopyPassBy(DevelopmentModel targetModel)
        {
            foreach (LandUsePassBy s in PassByRates)
            {
                targetModel.PassByRates.Add(s.Clone(targetModel));
            }
            targetModel.ReCalculateForIteData();
        }

        /// <summary>
        /// Parent is not a data member, so restored rates are reattached to this model here; then
        /// the selected rate and totals are recomputed from the restored data.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            foreach (LandUsePassBy model in PassByRates)
            {
                model.SetParentIfNull(this);
            }

            ReCalculateForIteData();
        }
    }
}
