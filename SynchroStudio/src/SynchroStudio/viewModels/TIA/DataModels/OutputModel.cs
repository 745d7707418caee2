using SynchroStudio.Helpers;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace SynchroStudio.viewModels.TIA.DataModels
{
    /// <summary>
    /// OutPut model is one of the  main model object, which has all values generated based on user input, computed in tripgui
    /// </summary>
    [DataContract(Namespace = "")]
    public class OutputModel : ViewModelBase
    {
        private int _adjustIn;
        private int _adjustOut;
        private int _adjustTot;
        private int _passByIn;
        private int _passByOut;
        private int _passByTot;
        /// <summary>
        /// _tripsIn, _tripsOut and _passByIn each back both a calculated and a Manual property, so
        /// the two always read the same value.
        /// </summary>
        private int _tripsIn;
        private int _tripsOut;
        private int _tripsTot;

        /// <summary>
        /// integer representing manual entry trip in, used for various purposes like trip generation report
        /// </summary>
        [DataMember]
        public int TripsInManual
        {
            get { return _tripsIn; }
            set
            {
                _tripsIn = value;
                // Only the Manual setters recompute totals. Assigning TripsIn, TripsOut or
                // PassByIn directly leaves totals and adjustments as they were.
                RecalculateManual();
                OnPropertyChanged(nameof(TripsIn));
                OnPropertyChanged(nameof(TripsInManual));
            }
        }

        /// <summary>
        /// integer representing manual entry trip out, used for various purposes like trip generation report
        /// </summary>
        [DataMember]
        public int TripsOutManual
        {
            get { return _tripsOut; }
            set
            {
                _tripsOut = value;
                RecalculateManual();
                OnPropertyChanged(nameof(TripsOut));
                OnPropertyChanged(nameof(TripsOutManual));
            }
        }

        /// <summary>
        /// integer representing manual entry passby in, used for various purposes like trip generation report
        /// </summary>
        [DataMember]
        public int PassByInManual
        {
            get { return _passByIn; }
            set
            {
                _passByIn = value;
                RecalculateManual();
                OnPropertyChanged(nameof(PassByIn));
                OnPropertyChanged(nameof(PassByInManual));
            }
        }

        /// <summary>
        /// calculated trip in, this will be in the tripwindow ui
        /// </summary>
        [DataMember]
        public int TripsIn
        {
            get { return _tripsIn; }
            set
            {
                _tripsIn = value;
                OnPropertyChanged(nameof(TripsIn));
                OnPropertyChanged(nameof(TripsInManual));
            }
        }
        /// <summary>
        /// calculated trip out, this will be in the tripwindow ui
        /// </summary>
        [DataMember] public int TripsOut
        {
            get { return _tripsOut; }
            set
            {
                _tripsOut = value;
                OnPropertyChanged(nameof(TripsOut));
                OnPropertyChanged(nameof(TripsOutManual));
            }
        }
        /// <summary>
        /// total trip's, this will be in the tripwindow ui
        /// </summary>
        [DataMember]
        public int TripsTotal
        {
            get { return _tripsTot; }
            set
            {
                _tripsTot = value;
                OnPropertyChanged(nameof(TripsTotal));
            }
        }

        /// <summary>
        /// Passby In trip's, this will be in the tripwindow ui
        /// </summary>
        [DataMember]
        public int PassByIn
        {
            get { return _passByIn; }
            set
            {
                _passByIn = value;
                OnPropertyChanged(nameof(PassByIn));
                OnPropertyChanged(nameof(PassByInManual));
            }
        }
        /// <summary>
        /// Passby out trip's, this will be in the tripwindow ui
        /// </summary>
        [DataMember]
        public int PassByOut
        {
            get { return _passByOut; }
            set
            {
                _passByOut = value;
                OnPropertyChanged(nameof(PassByOut));
            }
        }

        [DataMember]
        public int PassByTotal
        {
            get { return _passByTot; }
            set
            {
                _passByTot = value;
                OnPropertyChanged(nameof(PassByTotal));
            }
        }

        [DataMember]
        public int AdjustIn
        {
            get { return _adjustIn; }
            set
            {
                _adjustIn = value;
                OnPropertyChanged(nameof(AdjustIn));
            }
        }

        [DataMember]
        public int AdjustOut
        {
            get { return _adjustOut; }
            set
            {
                _adjustOut = value;
                OnPropertyChanged(nameof(AdjustOut));
            }
        }

        [DataMember]
        public int AdjustTotal
        {
            get { return _adjustTot; }
            set
            {
                _adjustTot = value;

                OnPropertyChanged(nameof(AdjustTotal));
            }
        }

        /// <summary>
        /// Pass-by out always mirrors pass-by in, and adjusted trips are trips minus pass-by. E.g.
        /// in 100, out 80 and pass-by in 10 give total 180, pass-by total 20, adjust in 90, adjust
        /// out 70 and adjust total 160.
        /// </summary>
        public void RecalculateManual()
        {
            TripsTotal = TripsIn + TripsOut;
            PassByOut = PassByIn;
            PassByTotal = PassByIn + PassByOut;

            AdjustIn = TripsIn - PassByIn;
            AdjustOut = TripsOut - PassByOut;
            AdjustTotal = AdjustIn + AdjustOut;
        }

        /// <summary>
        /// Recalculating trip and passby related information based on landuses list, 
        /// passby -> Passby rates are dependent on timeperiod and which itself depend on landuse
        /// </summary>
        /// <param name="landUsesList"></param>
        public void ReCalculateForIteData(ObservableItemCollection<DevelopmentModel> landUsesList)
        {
            // A null list gives zero. Every development needs a non-null Trip. Each average is
            // converted to int before summing, so rounding happens per development.
            TripsIn = landUsesList?.Sum(d => Convert.ToInt32(d.Trip.AverageEntryTrips)) ?? 0;
            TripsOut = landUsesList?.Sum(d => Convert.ToInt32(d.Trip.AverageExitTrips)) ?? 0;
            TripsTotal = TripsIn + TripsOut;

            // A development with no selected rate adds nothing, since Sum skips null terms. Any
            // fractional part of the sum is dropped by the int cast.
            PassByIn = (int) (landUsesList?.Sum(p =>
                                   p.SelectedPassByRate?.PassBy * Convert.ToInt32(p.Trip.AverageEntryTrips)) ?? 0);
            // Pass-by out is copied from pass-by in, not derived from exit trips.
            PassByOut = PassByIn;
            PassByTotal = PassByIn + PassByOut;

            // No lower bound: if pass-by exceeds trips, the adjusted values go negative.
            AdjustIn = TripsIn - PassByIn;
            AdjustOut = TripsOut - PassByOut;
            AdjustTotal = AdjustIn + AdjustOut;
        }

        /// <summary>
        /// copying current record model to another, used for to do undo, redo actions
        /// </summary>
        /// <param name="model"></param>
        public void CopyTo(OutputModel model)
        {
            // Uses the calculated setters, not the Manual ones, so stored totals are copied as
            // they are instead of being recomputed.
            model.AdjustIn = AdjustIn;
            model.AdjustOut = AdjustOut;
            model.AdjustTotal = AdjustTotal;

            model.TripsIn = TripsIn;
            model.TripsOut = TripsOut;
            model.TripsTotal = TripsTotal;

            model.PassByIn = PassByIn;
            model.PassByOut = PassByOut;
            model.PassByTotal = PassByTotal;
        }
    }
}
