/*
 * Holds an OutputModel of trip results. It is filled from a list of developments when one is
 * given, or by a manual recalculation otherwise. Clone returns a shallow copy.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.DataModels.TIA.ITEModels;
using System;
using System.Linq;

namespace SynchroStudio.viewModels.TIA
{
    public class TripGenerationOutputViewModel : ICloneable
    {
        public OutputModel OutputModel = new OutputModel();

        public TripGenerationOutputViewModel(ObservableItemCollection<DevelopmentModel> developmentsList)
        {
            var temp = developmentsList;
            // With an empty list no recalculation runs, and OutputModel stays as newly
            // constructed.
            if (temp.Any())
            {
                OutputModel.ReCalculateForIteData(temp);
            }
        }

        public TripGenerationOutputViewModel()
        {
            OutputModel.RecalculateManual();
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone's OutputModel field holds the
            // same value as the original's.
            return MemberwiseClone();
        }
    }
}
