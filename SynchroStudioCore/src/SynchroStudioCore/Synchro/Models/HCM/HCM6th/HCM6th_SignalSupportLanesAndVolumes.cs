using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

// The first reader of SignalHCM6thSupportParseData. ReadSynchroInput, as its 7th-edition sibling: the lanes and volumes
// of the twelve HCM movements (NEMA numbers 1..8, 12, 14, 16, 18).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalSupportLanesAndVolumes
    {
        // Lanes, lane utilization factors and demand volumes of each movement of the local approaches found by the node compliance check. A movement
        // carried in a neighbour's lanes (shared lane) gets its volume and no lanes of its own, as the engine takes it.
        public static string GetLanesAndVolumes(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {
            if (currentNode == null)
                return "ERROR in reading HCM 6th Edition lanes and volumes.";

            // Every slot 1..18 is reset first, so an index with no local approach or no lane group
            // reads zero volume and zero lanes, with a utilization factor of 1.
            for (int localIndex = 1; localIndex <= 18; localIndex++)
            {
                parameters.IntVolumeN[1, localIndex] = 0;
                parameters.IntOriginalVolumeN[1, localIndex] = 0;
                parameters.IntLanesN[1, localIndex] = 0;
                parameters.IntLaneUseFactorN[1, localIndex] = 1;

                if (SignalHCM6thSupportParseData.LookupLocalApproachIndex(localIndex) == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                    continue;

                TCLaneGroup currentLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, localIndex, false);
                if (currentLaneGroup == null)
                    continue;

                parameters.IntVolumeN[1, localIndex] = GetCurrentVolume(currentLaneGroup);
                // IntOriginalVolumeN keeps this starting demand even if IntVolumeN is changed
                // afterwards.
                parameters.IntOriginalVolumeN[1, localIndex] = parameters.IntVolumeN[1, localIndex];
                parameters.IntLanesN[1, localIndex] = currentLaneGroup.mLaneGroupLanesNumber;
                parameters.IntLaneUseFactorN[1, localIndex] = (float)currentLaneGroup.GetLaneUtilFactor();
            }

            return string.Empty;
        }

        // Demand flow rate of the lane group's own movement (veh/h): its volume grown and divided by the peak hour factor.
        public static int GetCurrentVolume(TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
                return 0;
            return currentLaneGroup.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF });
        }

        // True when a turning movement of the local approach (1..4) has exclusive lanes and also shares the through lanes
        // (HCMSignalizedComputation asks it before the shared-lane volume redistribution).
        public static bool DoesCurrentApproachHaveTurningMovementsSharedPlusExclusive(HCM6th_SignalNodeData nodeData, int currentApproachIndex)
            => HCM_SharedPlusExclusiveLanes.HasTurnSharedPlusExclusive(nodeData.HCM6th_localApproaches[currentApproachIndex]);
    }
}
