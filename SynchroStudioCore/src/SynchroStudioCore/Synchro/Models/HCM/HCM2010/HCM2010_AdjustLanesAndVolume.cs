/*
 * Supplies the factors and lookups that the case classes below use to recast one approach's left,
 * thru and right lane groups into adjusted volumes and lane counts. The constructor sets every
 * factor once, and subclasses only read them. InitializeVolumesAndLanes pulls volumes and lane
 * counts for one approach index from the node data's three parallel lane-group arrays. The two
 * neighbor tests report whether a lane group shares its movement with the adjacent group on one
 * side.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_AdjustLanesAndVolume : HCM2010_AdjustLanesAndVolumeBase
    {
        /// <summary>
        /// Multiplied with preferenceFactor, giving 0.9 * 0.67 = 0.603, to scale a shared-lane
        /// volume before the case classes compare it with a competing volume.
        /// </summary>
        public Double adjustmentFactor { get; private set; }
        public Double preferenceFactor { get; private set; }
        /// <summary>
        /// Each equivalent factor scales one movement's volume as the case classes add it to
        /// another group's volume.
        /// </summary>
        public Double equivalentThruInLeftLane { get; private set; }
        public Double equivalentRightInLeftLane { get; private set; }
        public Double equivalentLeftInThruLane { get; private set; }
        public Double equivalentRightInThruLane { get; private set; }
        public Double equivalentLeftInRightLane { get; private set; }
        public Double equivalentThruInRightLane { get; private set; }

        public HCM2010_AdjustLanesAndVolume()
        {
            adjustmentFactor = 0.9;
            preferenceFactor = 0.67;
            // The factors come in reciprocal pairs: 0.714... = 1 / 1.4, 0.933... = 1.4 / 1.5,
            // 1.071... = 1.5 / 1.4, and 1.0 / 1.5 inverts 1.5 / 1.0.
            equivalentThruInLeftLane = 0.7142857142857143;
            equivalentRightInLeftLane = 0.9333333333333332;
            equivalentLeftInThruLane = 1.4;
            equivalentRightInThruLane = 1.5 / 1.0;
            equivalentLeftInRightLane = 1.0714285714285714;
            equivalentThruInRightLane = 1.0 / 1.5;
        }

        /// <summary>
        /// Resets all six outputs to zero before each lookup, so a null lane group for this
        /// approach yields volume 0 and 0 lanes instead of keeping the caller's earlier value; the
        /// index must be valid for all three arrays.
        /// </summary>
        public void InitializeVolumesAndLanes(HCM2010_SignalNodeData nodeData, ref Double volLeft, ref Double volThru, ref Double volRight,ref Double lanesLeft, ref Double lanesThru, ref Double lanesRight, int currentApproachIndex)
        {
            volLeft = 0;
            lanesLeft = 0;
            if (nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex] != null)
            {
                volLeft = HCM2010_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex]);
                lanesLeft = nodeData.HCM2010_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            volThru = 0;
            lanesThru = 0;
            if (nodeData.HCM2010_localThruLaneGroup[currentApproachIndex] != null)
            {
                volThru = HCM2010_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM2010_localThruLaneGroup[currentApproachIndex]);
                lanesThru = nodeData.HCM2010_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            volRight = 0;
            lanesRight = 0;
            if (nodeData.HCM2010_localRightLaneGroup[currentApproachIndex] != null)
            {
                volRight = HCM2010_SignalSupportLanesAndVolumes.GetCurrentVolume(nodeData.HCM2010_localRightLaneGroup[currentApproachIndex]);
                lanesRight = nodeData.HCM2010_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }
        }


        /// <summary>
        /// Returns true only when the approach, the lane group and a right neighbor found by the
        /// group's direction all exist and the support helper reports the movement shared with that
        /// neighbor; any null yields false.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach,TCLaneGroup currentLaneGroup)
        {
            Boolean retValue = false;
            retValue = false;
            if (currentApproach == null)
            {
                return retValue;
            }

            if (currentLaneGroup == null)
            {
                return retValue;
            }

            TCLaneGroup neighborLaneGroup = HCM2010_SignalSupportNodeCompliance.GetRightNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (neighborLaneGroup == null)
            {
                return retValue;
            }

            if (HCM2010_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup,neighborLaneGroup))
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Mirror of the right-neighbor test using GetLeftNeighbor, with the same null cases
        /// returning false.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            Boolean retValue = false;
            retValue = false;
            if (currentApproach == null)
            {
                return retValue;
            }

            if (currentLaneGroup == null)
            {
                return retValue;
            }

            TCLaneGroup neighborLaneGroup = HCM2010_SignalSupportNodeCompliance.GetLeftNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (neighborLaneGroup == null)
            {
                return retValue;
            }

            if (HCM2010_SignalSupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, neighborLaneGroup))
            {
                retValue = true;
            }

            return retValue;
        }
    }
}
