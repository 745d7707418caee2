/*
 * Reads the left, through and right lane-group volumes and lane counts for one approach from
 * static per-approach arrays in HCM2010SignalSupportUnit, and tests whether a lane group shares
 * lanes with its left or right neighbour. A base class declares execute and GetVolumeDistribution
 * as virtual hooks with empty bodies. The derived class does not override those hooks, so calling
 * them through it leaves every ref argument as passed. What it adds is a set of adjustment,
 * preference and equivalence factors fixed at construction, plus the read and neighbour-test
 * helpers, which keep no state between calls.
 */
using HCM2010SignalSupport;
using HCM2010SignalSupport_NodeCompliance;
using SynapseModuleMVVM.SynapseModuleViews.SummaryReport.HCM6th;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Other.Declarations.V12;
using SynNodeSUnit;


namespace HCM2010SignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Both virtual methods here have empty bodies, so a call through this type returns every ref
    /// argument unchanged unless a subclass overrides it.
    /// </summary>
    public class THCM2010_AdjustLanesAndVolumeBase
    {
        public THCM2010_AdjustLanesAndVolumeBase()
        {
        }
        /// <summary>
        /// Volumes, lane counts and currentMessage are passed by ref so an override can adjust them
        /// in place for the approach at currentApproachIndex; this body leaves them untouched.
        /// </summary>
        public virtual void execute(int currentApproachIndex, ref int volLeft, ref int lanesLeft, ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
        }


        /// <summary>
        /// The shared and exclusive left and right counts are passed by ref so an override can
        /// split volumes between them for index i; this body assigns nothing.
        /// </summary>
        public virtual void GetVolumeDistribution(ref int leftsInSharedLane, ref int leftsInExclusiveLanes, ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            // to be redefined in child classes
        }



    }


    /// <summary>
    /// Adds read-only factors and lookup helpers to the base type but inherits execute and
    /// GetVolumeDistribution unchanged, so those still do nothing on this class.
    /// </summary>
    public class THCM2010_AdjustLanesAndVolume : THCM2010_AdjustLanesAndVolumeBase
    {


        /// <summary>
        /// Private setters mean each factor is assigned only by the constructor and can be read but
        /// not changed by other code.
        /// </summary>
        public double adjustmentFactor { get; private set; }
        public double preferenceFactor { get; private set; }
        public double equivalentThruInLeftLane { get; private set; }
        public double equivalentRightInLeftLane { get; private set; }
        public double equivalentLeftInThruLane { get; private set; }
        public double equivalentRightInThruLane { get; private set; }
        public double equivalentLeftInRightLane { get; private set; }
        public double equivalentThruInRightLane { get; private set; }

        public THCM2010_AdjustLanesAndVolume()
        {

            // All eight factors are set here once. Two are written as exact fractions (5/7 and
            // 2/3) and the rest as literals; nothing in this class recomputes them.
            adjustmentFactor = 0.90;
            preferenceFactor = 0.67;
            equivalentThruInLeftLane = 5.0 / 7.0;
            equivalentRightInLeftLane = 0.9333333333333332;
            equivalentLeftInThruLane = 1.4;
            equivalentRightInThruLane = 1.5;
            equivalentLeftInRightLane = 1.0714285714285714;
            equivalentThruInRightLane = 2.0 / 3.0;
        }

        /// <summary>
        /// Fills all six outputs for the approach at currentApproachIndex from the static left,
        /// through and right lane-group arrays. A lane group missing from its array yields 0 volume
        /// and 0 lanes, so the caller always gets defined values.
        /// </summary>
        public void InitializeVolumesAndLanes(ref double volLeft, ref double volThru, ref double volRight,
            ref double lanesLeft, ref double lanesThru, ref double lanesRight, int currentApproachIndex)
        {
            // initialize the output variables
            volLeft = 0.0; lanesLeft = 0.0;
            // get the left lane group volume and number of lanes
            if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentApproachIndex] != null)
            {
                // The volume comes from GetCurrentVolume on the lane group, while the lane count
                // is read straight from its mLaneGroupLanesNumber field.
                volLeft = SignalHCM2010SupportLanesAndVolumes.GetCurrentVolume(HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentApproachIndex]);
                lanesLeft = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            // initialize the output variables
            volThru = 0.0; lanesThru = 0.0;
            // get the thru lane group volume and number of lanes
            if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex] != null)
            {
                volThru = SignalHCM2010SupportLanesAndVolumes.GetCurrentVolume(HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex]);
                lanesThru = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

            // initialize the output variables
            volRight = 0.0; lanesRight = 0.0;
            // get the right lane group volume and number of lanes
            if (HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[currentApproachIndex] != null)
            {
                volRight = SignalHCM2010SupportLanesAndVolumes.GetCurrentVolume(HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[currentApproachIndex]);
                lanesRight = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[currentApproachIndex].mLaneGroupLanesNumber;
            }

        }

        /// <summary>
        /// Returns true only when the approach, the lane group and its right neighbour all exist
        /// and IsCurrentMovementSharedWithNeighbor reports sharing. Any null along the way yields
        /// false rather than an exception.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithRightNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool result = false;
            TCLaneGroup rightLaneGroup = null;
            result = false;
            if (currentApproach == null) { return result; }
            if (currentLaneGroup == null) { return result; }
            // The neighbour is looked up on the approach by the current group's
            // mLaneGroupDirection, so the result depends on that direction being set.
            rightLaneGroup = SignalHCM2010SupportNodeCompliance.GetRightNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (rightLaneGroup == null) { return result; }
            if (SignalHCM2010SupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, rightLaneGroup))
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Mirror of the right-neighbour test that uses GetLeftNeighbor instead. It returns false
        /// for a null approach, a null lane group or a missing left neighbour.
        /// </summary>
        public bool IsCurrentLaneGroupSharedWithLeftNeighbor(TCApproach currentApproach, TCLaneGroup currentLaneGroup)
        {
            bool result = false;
            TCLaneGroup leftLaneGroup = null;
            result = false;
            if (currentApproach == null) { return result; }
            if (currentLaneGroup == null) { return result; }
            leftLaneGroup = SignalHCM2010SupportNodeCompliance.GetLeftNeighbor(currentApproach, currentLaneGroup.mLaneGroupDirection);
            if (leftLaneGroup == null) { return result; }
            if (SignalHCM2010SupportNodeCompliance.IsCurrentMovementSharedWithNeighbor(currentLaneGroup, leftLaneGroup))
            {
                result = true;
            }
            return result;
        }




    }



}
