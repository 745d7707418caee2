using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;

namespace SynchroStudioPresentation
{
    /// <summary>
    /// One column of the volume window (TVolumeWnd): a movement's volume and the factors that turn it into the lane
    /// group's flow (the model's lane group items). PHF, growth and heavy vehicles are in percent, as the lane group
    /// keeps them.
    /// </summary>
    public class VolumePresenter : PropFormPresenter
    {
        public VolumePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// With no lane group every cell of the column reads 0 (false for parking), and every
        /// setter does nothing.
        /// </summary>
        public int FutureVolume => LaneGroup != null ? SynTIAIntegrationDMUnit.GetFutureVolume(LaneGroup) : 0;

        public int ConflictingPeds
        {
            get => LaneGroup?.laneGroupScenario.mLaneGroupConflictPeds ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itPeds);
        }

        public int ConflictingBicycles
        {
            get => LaneGroup?.laneGroupScenario.mLGConflictingBicycles ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itBikes);
        }

        public int PeakHourFactor
        {
            get => LaneGroup?.GetPeakHourFactor() ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itPhf);
        }

        public int GrowthFactor
        {
            get => LaneGroup?.laneGroupScenario.growthFactor ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itGrowth);
        }

        public int HeavyVehicles
        {
            get => LaneGroup?.laneGroupScenario.mHeavyVehicles ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itHeavyVehicles);
        }

        public int BusBlockages
        {
            get => LaneGroup?.laneGroupScenario.mBusStops ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itBusStops);
        }

        public bool AdjParking
        {
            get => LaneGroup?.laneGroupScenario.mIsParking ?? false;
            // Lane group items are ints, so true is stored as 1 and false as 0.
            set => SetLaneGroupItem(Convert.ToInt32(value), eLGItem.itIsParking);
        }

        public int ParkingManeuvers
        {
            get => LaneGroup?.laneGroupScenario.mParkingNumber ?? 0;
            set => SetLaneGroupItem(value, eLGItem.itNumParking);
        }

        /// <summary>The approach's share of traffic entering mid-block (percent); on the approach's prime direction.</summary>
        public int MidBlock
        {
            // Mid-block belongs to the approach, not the movement, so only the prime direction's
            // column shows it. The other columns read 0.
            get => Approach != null && Direction == Approach.FindPrimeDirection() ? Approach.approachScenario.PercMidBlock : 0;
            set
            {
                if (Approach != null)
                {
                    // Clamped to a percentage: 150 is stored as 100, and -5 as 0.
                    Approach.approachScenario.PercMidBlock = Math.Max(0, Math.Min(100, value));
                    NotifyPropertyChanged("");
                }
            }
        }

        /// <summary>The volume with growth and peak hour factor applied (PHF only up to a 30 minute analysis period).</summary>
        public int AdjustedFlow => LaneGroup?.GetVolSpec(FlowAdjustments()) ?? 0;

        /// <summary>The adjusted flow of the lane group with the shared movements it carries.</summary>
        public int LaneGroupFlow => LaneGroup != null && LaneGroup.mLaneGroupLanesNumber > 0 ? LaneGroup.GetLGVolSpec(FlowAdjustments()) : 0;

        /// <summary>
        /// No network reads as a 0 minute period, so PHF stays applied and editable.
        /// </summary>
        public bool AnalysisPeriodMoreThan30 => (Network?.networkScenario?.mAnalysisPeriodMins ?? 0) > 30;

        /// <summary>The link's volume balance is overridden when a lane group or the sink weighs an upstream approach other
        /// than the default (100, or unset).</summary>
        public bool IsBalanceOverriden()
        {
            if (Approach == null)
            {
                return false;
            }
            // Weights are read at indices 1 to 9, and index 0 is never checked. Any one
            // non-default weight ends the search.
            for (int i = 1; i <= 9; i++)
            {
                if (!IsDefaultWeight(Approach.approachScenario.sinkWtFact[i]))
                {
                    return true;
                }
                foreach (CoreLaneGroup lg in Approach.lngrps)
                {
                    // Null slots in the lane group list are skipped.
                    if (lg != null && !IsDefaultWeight(lg.laneGroupScenario.wtFact[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The link OD volumes row's button: whether the link's balance is the default or overridden by weights.</summary>
        public string LinkODVolumes => IsBalanceOverriden() ? "Overridden" : "Balanced";

        /// <summary>The approach's link leads from another intersection (the volume balance has an upstream side).</summary>
        public bool HasNextIntersection()
        {
            int reverse = 0;
            // The ref result is not read. Only a non-zero id from FindNextIntersection counts.
            return Node != null && Approach != null && Node.FindNextIntersection(ApproachId, ref reverse, true) != 0;
        }

        private static bool IsDefaultWeight(int weight)
        {
            // 0 counts as unset, so it is as much a default as 100.
            return weight == 0 || weight == 100;
        }

        private SetOf<sVolAdjustsEnum> FlowAdjustments()
        {
            // Above 30 minutes PHF is left out of the flow, matching the read-only PHF cell in
            // VolumeEventHandler.
            return AnalysisPeriodMoreThan30
                ? new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH }
                : new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF };
        }

        private void SetLaneGroupItem(int value, eLGItem item)
        {
            if (LaneGroup != null)
            {
                LaneGroup.SetData(value, item);
                NotifyPropertyChanged("");
            }
        }
    }
}
