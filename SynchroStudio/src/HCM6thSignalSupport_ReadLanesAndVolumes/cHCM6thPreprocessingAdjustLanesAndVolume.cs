/*
 * Reads the left, through and right volumes and lane counts of one approach from the shared
 * lane-group arrays in HCM6thSignalSupportUnit, and tests whether a lane group shares its lanes
 * with its right or left neighbor. THCM6th_AdjustLanesAndVolumeBase only declares execute and
 * GetVolumeDistribution as virtual methods with empty bodies. THCM6th_AdjustLanesAndVolume adds
 * fixed factors, the volume and lane reader, and the two neighbor tests. The reader needs those
 * static arrays to already hold the approach's lane groups. The neighbor tests leave both the
 * neighbor lookup and the sharing decision to SignalHCM6thSupportNodeCompliance.
 */
using System;
using System.Linq;
using HCM6thSignalSupport;
using HCM6thSignalSupport_NodeCompliance;
using GrapHelpUnit;
using CommonExceptionsUnit;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynApproachsUnit;
using DesignProject;
using SynchroStudio.Models.V12.Core;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Both virtual methods here have empty bodies, so calling them on a base instance leaves every
    /// ref argument as it was passed.
    /// </summary>
    public class THCM6th_AdjustLanesAndVolumeBase
    {
        // THCM6th_AdjustLanesAndVolumeBase Constructor
        public THCM6th_AdjustLanesAndVolumeBase()
        {

        }

        public virtual void execute
            (int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref String currentMessage)
        {

        }

        public virtual void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {

        }
    }

    // THCM6th_AdjustLanesAndVolume Derived Class from THCM6th_AdjustLanesAndVolumeBase
    public class THCM6th_AdjustLanesAndVolume : THCM6th_AdjustLanesAndVolumeBase
    {
        public double adjustmentFactor;
        public double preferenceFactor;
        public double equivalentThruInLeftLane;
        public double equivalentRightInLeftLane;
        public double equivalentLeftInThruLane;
        public double equivalentRightInThruLane;
        public double equivalentLeftInRightLane;
        public double equivalentThruInRightLane;

        // Constructor method to initialize the object
        public THCM6th_AdjustLanesAndVolume()
        {
            // Initialize fields with predefined values
            this.adjustmentFactor = 0.9;
            // These values are set once per instance and kept in public fields. Three are stored
            // as exact fractions: 5.0 / 7.0 is about 0.714, 15.0 / 14.0 is about 1.071 and 2.0 /
            // 3.0 is about 0.667.
            this.preferenceFactor = 0.67;
            this.equivalentThruInLeftLane = 5.0 / 7.0;
            this.equivalentRightInLeftLane = 0.9333333333333332;
            this.equivalentLeftInThruLane = 1.4;
            this.equivalentRightInThruLane = 3.0 / 2.0;
            this.equivalentLeftInRightLane = 15.0 / 14.0;
            this.equivalentThruInRightLane = 2.0 / 3.0;
        }

        // Method to initialize volume and lane numbers
        public void InitializeVolumesAndLanes(ref double volLeft, ref double volThru, ref double volRight, ref double lanesLeft, ref double lanesThru, ref double lanesRight, int currentApproachIndex)
        {
            // Initialize volume and lane numbers for left turns
            volLeft = 0;
            // Each pair of outputs is zeroed first, so a movement with no lane group reads as
            // volume 0 on 0 lanes. The integer lane count is widened to double.
            lanesLeft = 0;
            // The lane groups come from static arrays indexed by approach, so they must already be
            // filled for currentApproachIndex. An index outside those arrays throws.
            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[currentApproachIndex] != null)
            {
                volLeft = SignalHCM6thSupportLanesAndVolumes.GetCurrentVolume(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[currentApproachIndex]);
                lanesLeft = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            // Initialize volume and lane numbers for through movements
            volThru = 0;
            lanesThru = 0;
            if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[currentApproachIndex] != null)
            {
                volThru = SignalHCM6thSupportLanesAndVolumes.GetCurrentVolume(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[currentApproachIndex]);
                lanesThru = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            // Initialize volume and lane numbers for right turns
            volRight = 0;
            lanesRight = 0;
            if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[currentApproachIndex] != null)
            {
                volRight = SignalHCM6thSupportLanesAndVolumes.GetCurrentVolume(HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[currentApproachIndex]);
                lanesRight = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
        }

        // Retrieve whether the current lane group volume and number of lanes are shared withe the right neighbor 
        public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool isCurrentLaneGroupSharedWithRightNeighbor;
            isCurrentLaneGroupSharedWithRightNeighbor = false;

            // A null approach, a null lane group or a missing neighbor each return false instead
            // of throwing.
            if (!(currentApproach != null))
            {
                return isCurrentLaneGroupSharedWithRightNeighbor;
            }

            if (!(currentLaneGroup != null))
            {
                return isCurrentLaneGroupSharedWithRightNeighbor;
            }

            // The neighbor is looked up on the approach by this lane group's own direction.
            TCLaneGroup rightNeighbor = SignalHCM6thSupportNodeCompliance.GetRightNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);

            if (!(rightNeighbor != null))
            {
                return isCurrentLaneGroupSharedWithRightNeighbor;
            }

            // The sharing decision is made only when a neighbor exists, and the result of
            // IsCurrentMovementSharedWithNeighbor is returned unchanged.
            if (SignalHCM6thSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, rightNeighbor))
            {
                isCurrentLaneGroupSharedWithRightNeighbor = true;
            }

            return isCurrentLaneGroupSharedWithRightNeighbor;
        }

        // Retrieve whether the current lane group volume and number of lanes are shared withe the left neighbor 
        public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool isCurrentLaneGroupSharedWithLeftNeighbor;
            isCurrentLaneGroupSharedWithLeftNeighbor = false;

            if (!(currentApproach != null))
            {
                return isCurrentLaneGroupSharedWithLeftNeighbor;
            }

            if (!(currentLaneGroup != null))
            {
                return isCurrentLaneGroupSharedWithLeftNeighbor;
            }

            // This mirrors the right-neighbor test, with GetLeftNeighbor in place of
            // GetRightNeighbor.
            TCLaneGroup leftNeighbor = SignalHCM6thSupportNodeCompliance.GetLeftNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);

            if (!(leftNeighbor != null))
            {
                return isCurrentLaneGroupSharedWithLeftNeighbor;
            }

            if (SignalHCM6thSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, leftNeighbor))
            {
                isCurrentLaneGroupSharedWithLeftNeighbor = true;
            }

            return isCurrentLaneGroupSharedWithLeftNeighbor;
        }
    }
}
