/*
 * Holds in, out and total counts for trips, pass-by trips and adjusted trips in one output row.
 * Totals come from two paths: ReCalculateForIteData sums trip data across development models,
 * while the Manual setters take in, out and pass-by-in values from callers and run
 * RecalculateManual. Both paths set pass-by out equal to pass-by in and each adjusted figure to
 * trips minus pass-by. Each Manual property and its plain counterpart share one backing field, so
 * the pair always reads the same value.
 */
using System;
using System.Runtime.Serialization;
using System.Linq;
using System.Security;
using SynchroStudioCore.Common.SupportClasses;
using Synchro.TripGenerationData.Models;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudioCore.Synchro.DataModels.TIA.ITEModels
{
    /// <summary>
    /// This class maintains the trip count output shown in the Grid.
    /// </summary>
    [DataContract(Namespace = "")]
    public class OutputModel : ObservableModel
    {
        /// <summary>
        /// Shared by TripsInManual and TripsIn, as _tripsOut and _passByIn are by their pairs;
        /// setting either member of a pair notifies both names.
        /// </summary>
        private int _tripsIn;
        /// <summary>
        /// Manual Trips In - recalculates the totals when set.
        /// </summary>
        [DataMember]
        public int TripsInManual
        {
            get { return _tripsIn; }
            // Unlike TripsIn, assigning here recomputes every total before notifying.
            set
            {
                _tripsIn = value;
                RecalculateManual();
                OnPropertyChanged(nameof(TripsIn));
                OnPropertyChanged(nameof(TripsInManual));
            }
        }
        private int _tripsOut;
        /// <summary>
        /// Manual Trips Out - recalculates the totals when set.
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
        /// There is no manual pass-by out, because RecalculateManual sets it equal to pass-by in.
        /// </summary>
        private int _passByIn;

        /// <summary>
        /// Manual PassBy In - recalculates the totals when set.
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
        /// In Trips.
        /// </summary>
        [DataMember]
        public int TripsIn
        {
            get { return _tripsIn; }
            // Stores the value without recomputing; ReCalculateForIteData and CopyTo use the plain
            // setters and assign every figure themselves.
            set
            {
                _tripsIn = value;
                OnPropertyChanged(nameof(TripsIn));
                OnPropertyChanged(nameof(TripsInManual));
            }
        }

        /// <summary>
        /// Out Trips.
        /// </summary>
        [DataMember]
        public int TripsOut
        {
            get { return _tripsOut; }
            set
            {
                _tripsOut = value;
                OnPropertyChanged(nameof(TripsOut));
                OnPropertyChanged(nameof(TripsOutManual));
            }
        }

        private int _tripsTot;

        /// <summary>
        /// Sum of In and Out Trips.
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

        private int _passByOut;

        private int _passByTot;

        /// <summary>
        /// PassBy In Trips.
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

        private int _adjustIn;

        private int _adjustOut;

        private int _adjustTot;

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
        /// ReCalculated for Manual Mode every time In / Out/ PassBy is changed.
        /// </summary>
        public void RecalculateManual()
        {
            // Example: in 100, out 80 and pass-by in 20 give total 180, pass-by out 20, pass-by
            // total 40, adjusted in 80, adjusted out 60 and adjusted total 140.
            TripsTotal = TripsIn + TripsOut;
            // Must come before the lines below, which read PassByOut.
            PassByOut = PassByIn;
            PassByTotal = PassByIn + PassByOut;

            AdjustIn = TripsIn - PassByIn;
            AdjustOut = TripsOut - PassByOut;
            AdjustTotal = AdjustIn + AdjustOut;
        }

        /// <summary>
        /// Sums the Average Entry Trips / Exit trips / PassByOut / PassByIn from various ITE Models.
        /// </summary>
        /// <param name="landUsesList"></param>
        public void ReCalculateForIteData(ObservableItemCollection<DevelopmentModel> landUsesList)
        {
            // A null list yields zero for every figure. A model whose entry trips are NotAvailable
            // is left out of trips in and pass-by in, and exit trips are filtered the same way for
            // trips out, so one model can count on one side only. Each model's Trip must be
            // non-null. Example: models with entry 100, exit 90 and entry 50, exit 40 give trips
            // in 150, out 130 and total 280.
            var entryModels = landUsesList != null ? landUsesList.Where(x => x.Trip.AverageEntryTrips != CommonConstants.NotAvailable).ToList() : null;
            var exitModels = landUsesList != null ? landUsesList.Where(x => x.Trip.AverageExitTrips != CommonConstants.NotAvailable).ToList() : null;

            TripsIn = entryModels?.Sum(d => Convert.ToInt32(d.Trip.AverageEntryTrips)) ?? 0;
            TripsOut = exitModels?.Sum(d => Convert.ToInt32(d.Trip.AverageExitTrips)) ?? 0;
            TripsTotal = TripsIn + TripsOut;

            // Multiplies each entry model's pass-by rate by its entry trips, skips models with no
            // selected rate, then truncates the sum toward zero. Continuing the example: rate 0.25
            // on the first model and none on the second give 25, so adjusted in is 125, out 105
            // and total 230; a single entry of 50 at rate 0.33 gives 16.5, stored as 16.
            PassByIn = (int)(entryModels?.Sum(p =>
             p.SelectedPassByRate?.PassBy * Convert.ToInt32(p.Trip.AverageEntryTrips)) ?? 0);
            // Pass-by out is not computed from exit trips; it mirrors pass-by in.
            PassByOut = PassByIn;
            PassByTotal = PassByIn + PassByOut;

            AdjustIn = TripsIn - PassByIn;
            AdjustOut = TripsOut - PassByOut;
            AdjustTotal = AdjustIn + AdjustOut;
        }

        /// <summary>
        /// Copies all nine figures through the plain setters, so the target's RecalculateManual
        /// does not run and its values match this model exactly.
        /// </summary>
        public void CopyTo(OutputModel model)
        {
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
