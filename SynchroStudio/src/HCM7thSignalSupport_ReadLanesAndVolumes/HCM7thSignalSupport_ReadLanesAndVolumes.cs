/*
 * Reads the left, through and right volumes and lane counts for one approach from shared,
 * approach-indexed lane-group arrays. It also answers whether a lane group shares lanes with the
 * neighbouring group on its right or its left. The base class declares two virtual hooks with
 * empty bodies, so calling them on a base instance leaves every ref argument as it was passed. The
 * derived class sets fixed tuning factors in its constructor and adds the read and neighbour-check
 * helpers. InitializeVolumesAndLanes reads static state in HCM7thSignalSupportUnit, so those
 * arrays must already be filled for the approach index before it is called.
 */
using System.Linq;
using HCM7thSignalSupport;

using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport_ReadLanesAndVolumes;
using HCM7thSignalSupport_NodeCompliance;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Neither virtual member does anything here, so any lane or volume adjustment must come from
    /// an override.
    /// </summary>
    public class THCM7th_AdjustLanesAndVolumeBase
    {

        public THCM7th_AdjustLanesAndVolumeBase()
        {
        }
        //End constructor

        ////
        //// Lane adjustment method
        ////
        public virtual void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
        }

        /// <summary>
        /// The four counts stay exactly as the caller passed them, and the trailing index i is not
        /// read in this body.
        /// </summary>
        public virtual void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes,
                                                    ref int rightsInSharedLane, ref	int rightsInExclusiveLanes, int i)
        {
        }

        //End GetVolumeDistribution    
    }

    /// <summary>
    /// Holds numeric factors that are public and writable; callers can change them after
    /// construction.
    /// </summary>
    public class THCM7th_AdjustLanesAndVolume : THCM7th_AdjustLanesAndVolumeBase
    {
        public double adjustmentFactor;
        public double preferenceFactor;
        public double equivalentThruInLeftLane;
        public double equivalentRightInLeftLane;
        public double equivalentLeftInThruLane;
        public double equivalentRightInThruLane;
        public double equivalentLeftInRightLane;
        public double equivalentThruInRightLane;

        public THCM7th_AdjustLanesAndVolume()
        {
            adjustmentFactor = 0.9d;
            preferenceFactor = 0.67d;
            // The d suffix forces floating-point division, so this is about 0.714; written as 5 /
            // 7 it would be integer division and store 0.
            equivalentThruInLeftLane = 5 / 7d;
            equivalentRightInLeftLane = 0.9333333333333332d;
            equivalentLeftInThruLane = 1.4d;
            equivalentRightInThruLane = 1.5d;
            equivalentLeftInRightLane = 1.0714285714285714d;
            // As above, 2 / 3d gives about 0.667 rather than the integer result 0.
            equivalentThruInRightLane = 2 / 3d;
        }

        //End Constructor

        ///''' <summary>
        ///''' Initialize lanes and volumes from Synchro
        ///''' </summary>
        ///''' <remarks></remarks>
        public void InitializeVolumesAndLanes(ref double volLeft, ref double volThru, ref double volRight, ref double lanesLeft, ref double lanesThru, ref double lanesRight, int currentApproachIndex)
        {
            // Each movement is zeroed before its null check, so a missing lane group reports 0
            // volume and 0 lanes instead of whatever the caller's variables held.
            volLeft = 0;
            lanesLeft = 0;
            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex] != null)
            {
                // Volume goes through GetCurrentVolume, while the lane count is read directly from
                // mLaneGroupLanesNumber; both are stored into double outputs.
                volLeft = SignalHCM7thSupportLanesAndVolumes.GetCurrentVolume((HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex]));
                lanesLeft = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
            volThru = 0;
            lanesThru = 0;
            if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex] != null)
            {
                volThru = (SignalHCM7thSupportLanesAndVolumes.GetCurrentVolume((HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex])));
                lanesThru = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
            volRight = 0;
            lanesRight = 0;
            if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[currentApproachIndex] != null)
            {
                volRight = (SignalHCM7thSupportLanesAndVolumes.GetCurrentVolume((HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[currentApproachIndex])));
                lanesRight = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
        }
        ///''' <summary>
        ///''' Check if the current lane group is sharing lanes with its right neighbor
        ///''' </summary>
        ///''' <remarks></remarks>

        public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            var tmpIsShared = default(bool);
            TCLaneGroup currentNeighborLaneGroup = null;

            // The result starts as false, and each guard below returns it unchanged, so a null
            // approach, a null lane group or a missing neighbour all count as not shared.
            tmpIsShared = false;
            if (currentApproach == null)
            {
                return tmpIsShared;
            }

            if (currentLaneGroup == null)
            {
                return tmpIsShared;
            }

            // The neighbour is looked up from the current group's direction within the same
            // approach; a null result means there is no group on that side.
            currentNeighborLaneGroup = SignalHCM7thSupportNodeCompliance.GetRightNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (currentNeighborLaneGroup == null)
            {
                return tmpIsShared;
            }

            // Only this check can turn the result to true.
            if (SignalHCM7thSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, currentNeighborLaneGroup))
            {
                tmpIsShared = true;
            }

            return tmpIsShared;
        }
        //End RightShared


        ///''' <summary>
        ///''' Check if the current lane group is sharing lanes with its left neighbor
        ///''' </summary>
        ///''' <remarks></remarks>
        public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            var tmpIsShared = default(bool);
            TCLaneGroup currentNeighborLaneGroup = null;

            tmpIsShared = false;
            if (currentApproach == null)
            {
                return tmpIsShared;
            }

            if (currentLaneGroup == null)
            {
                return tmpIsShared;
            }

            // This mirrors the right-side check, using GetLeftNeighbor for the lookup instead.
            currentNeighborLaneGroup = SignalHCM7thSupportNodeCompliance.GetLeftNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (currentNeighborLaneGroup == null)
            {
                return tmpIsShared;
            }
            if (SignalHCM7thSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, currentNeighborLaneGroup))
            {
                tmpIsShared = true;
            }

            return tmpIsShared;
        }
        //End LeftShared

    }//End AdjustLanesAndVolume
}
