/*
 * Copies a traffic network between the V12 object model held by a project and the V10 legacy
 * model, in either direction. ExportToLegacy fills legacyNetwork from net, and ImportFromLegacy
 * refills net from legacyNetwork. Each clears its target, copies network-wide settings, walks
 * nodes down to approaches and lane groups, then signal nodes to time plans and phases, then
 * detector templates. Nodes, approaches, lane groups, plans and phases are built by reflection
 * from class tables, then filled field by field, with array indexes shifted wherever one model
 * counts from 1 and the other from 0. Import also seeds HCM7th fields from HCM6th values, and
 * Dispose frees legacyNetwork.
 */
using System;
using V10 = SynchroStudioCore.Models.V10;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;
using System.Linq;

namespace SynchroStudioCore.Models.V12.Converters
{
    /// <summary>
    /// Holds one V12 network and one V10 network side by side. The two public methods copy in
    /// opposite directions over that same pair. Each starts by clearing its target, so calling
    /// either again overwrites the previous result instead of merging with it.
    /// </summary>
    public class V10Converter: IDisposable
    {
        /// <summary>
        /// The V12 network, taken from the project's ActiveNetwork at construction. Both directions
        /// cast it to TCNetwork, so it must be that type or derived from it. ImportFromLegacy
        /// clears and refills this same object rather than replacing it.
        /// </summary>
        internal TBaseClass net;
        /// <summary>
        /// The V10 network created in the constructor and owned by this converter. ExportToLegacy
        /// rebuilds its contents, ImportFromLegacy reads whatever it holds at call time, and
        /// Dispose frees it. Because it is public, a caller can reach it between those calls.
        /// </summary>
        public V10.TCNetwork legacyNetwork;

        /// <summary>
        /// Maps a V12 object type to a V10 one. The switch has only a default branch, so every
        /// value comes back unchanged.
        /// </summary>
        eObjType GetLegacyObjectType(eObjType objType)
        {
            switch (objType)
            {
                default:
                    return objType;
            }
        }
        /// <summary>
        /// Maps a legacy object type to the V12 class-table slot used by every Import method. It
        /// returns each input unchanged, so both models index their class tables by the same type
        /// value minus 2.
        /// </summary>
        eObjType GetObjectType(eObjType objType)
        {
            switch (objType)
            {
                default:
                    return objType;
            }
        }

        /// <summary>
        /// Seeds the V12 network's HCM7th settings with the legacy network's HCM6th values, each
        /// field to its counterpart. Only ImportFromLegacy calls it. ExportToLegacy writes no
        /// HCM7th value, so changes made to these fields stay on the V12 side.
        /// </summary>
        void InitHCM7thNetwork(TNetworkScenario to, V10.TCNetwork from)
        {
            to.mHCM7thIterationNumberDiff = from.mHCM6thIterationNumberDiff;
            to.mHCM7thDecelerationRateDiff = from.mHCM6thDecelerationRateDiff;
            to.mHCM7thAccelerationRateDiff = from.mHCM6thAccelerationRateDiff;
            to.mHCM7thDistBetweenStoredVehDiff = from.mHCM6thDistBetweenStoredVehDiff;
            to.mHCM7thLeftTurnEquivalencyFactorDiff = from.mHCM6thLeftTurnEquivalencyFactorDiff;
            to.mHCM7thRightTurnEquivalencyFactorDiff = from.mHCM6thRightTurnEquivalencyFactorDiff;
            to.mHCM7thHeavyVehEquivalencyFactorDiff = from.mHCM6thHeavyVehEquivalencyFactorDiff;
            to.mHCM7thQueueLengthPercentileDiff = from.mHCM6thQueueLengthPercentileDiff;
        }

        /// <summary>
        /// Copies the legacy node's HCM6th approval flags and TWSC pedestrian walk speed and
        /// clearance values into the matching HCM7th fields of the node scenario. It reads only the
        /// legacy node, so where ImportFromLegacyNode calls it among the other copies does not
        /// change the result.
        /// </summary>
        void InitHCM7thNode(TNodeScenario to, V10.TCNode from)
        {
            to.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = from.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            to.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = from.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
            to.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected = from.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
            to.mHCM7thUserApprovedIgnoreUTurns = from.mHCM6thUserApprovedIgnoreUTurns;
            to.mHCM7thUserApprovedOverlapModification = from.mHCM6thUserApprovedOverlapModification;
            to.dHCM7thTWSCPedWalkSpeed = from.dHCM6thTWSCPedWalkSpeed;
            to.dHCM7thTWSCPedClearanceTime = from.dHCM6thTWSCPedClearanceTime;
            to.bHCM7thTWSCPedWalkSpeedUserChanged = from.bHCM6thTWSCPedWalkSpeedUserChanged;
            to.bHCM7thTWSCPedClearanceTimeUserChanged = from.bHCM6thTWSCPedClearanceTimeUserChanged;
        }

        /// <summary>
        /// Seeds every HCM7th approach field from its HCM6th legacy counterpart: work zone,
        /// roundabout headways, crosswalk width, and the Main and Additional TWSC crosswalk inputs
        /// and results, each with its UserChanged flag. A new HCM7th field that is not listed here
        /// keeps whatever value the approach scenario constructor gave it.
        /// </summary>
        void InitHCM7thApproach(TApproachScenario to, V10.TCApproach from)
        {
            to.mHCM7thFlagUserApprovedThruOnSharedLR = from.mHCM6thFlagUserApprovedThruOnSharedLR;
            to.mHCM7thNumberOfVehiclesInMedianStorage = from.mHCM6thNumberOfVehiclesInMedianStorage;
            to.mHCM7thWorkZonePresentOnIntersectionApproach = from.mHCM6thWorkZonePresentOnIntersectionApproach;
            to.mHCM7thWorkZoneTotalApproachWidthInFeet = from.mHCM6thWorkZoneTotalApproachWidthInFeet;
            to.mHCM7thRoundaboutCriticalHeadwayLeft = from.mHCM6thRoundaboutCriticalHeadwayLeft;
            to.mHCM7thRoundaboutCriticalHeadwayRight = from.mHCM6thRoundaboutCriticalHeadwayRight;
            to.mHCM7thROundaboutCriticalHeadwayByPass = from.mHCM6thROundaboutCriticalHeadwayByPass;
            to.mHCM7thRoundaboutFollowUpHeadwayLeft = from.mHCM6thRoundaboutFollowUpHeadwayLeft;
            to.mHCM7thRoundaboutFollowUpHeadwayRight = from.mHCM6thRoundaboutFollowUpHeadwayRight;
            to.mHCM7thRoundaboutFollowUpHeadwayByPass = from.mHCM6thRoundaboutFollowUpHeadwayByPass;
            to.mHCM7thCrosswalkWidthInFeet = from.mHCM6thCrosswalkWidthInFeet;
            to.mHCM7thCrosswalkWidthChangedByUser = from.mHCM6thCrosswalkWidthChangedByUser;
            to.mHCM7thWorkZoneTotalApproachWidthChangedByUser = from.mHCM6thWorkZoneTotalApproachWidthChangedByUser;
            to.bHCM7thTWSCMedianPresent = from.bHCM6thTWSCMedianPresent;
            to.iHCM7thTWSCMainCrossWalkLength = from.iHCM6thTWSCMainCrossWalkLength;
            to.iHCM7thTWSCAdditionalCrossWalkLength = from.iHCM6thTWSCAdditionalCrossWalkLength;
            to.bHCM7thTWSCMainCrossWalkLengthUserChanged = from.bHCM6thTWSCMainCrossWalkLengthUserChanged;
            to.bHCM7thTWSCAdditionalCrossWalkLengthUserChanged = from.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;
            to.iHCM7thTWSCMainCrosswalkThroughLanesCrossed = from.iHCM6thTWSCMainCrosswalkThroughLanesCrossed;
            to.iHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed = from.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed;
            to.iHCM7thTWSCMainCrosswalkVehicularVolumeCrossed = from.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed;
            to.iHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed = from.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed;
            to.iHCM7thTWSCMainPedestrianVolume = from.iHCM6thTWSCMainPedestrianVolume;
            to.iHCM7thTWSCAdditionalPedestrianVolume = from.iHCM6thTWSCAdditionalPedestrianVolume;
            to.bHCM7thTWSCMainPedestrianVolumeUserChanged = from.bHCM6thTWSCMainPedestrianVolumeUserChanged;
            to.bHCM7thTWSCAdditionalPedestrianVolumeUserChanged = from.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged;
            to.iHCM7thTWSCMainYieldRate = from.iHCM6thTWSCMainYieldRate;
            to.iHCM7thTWSCAdditionalYieldRate = from.iHCM6thTWSCAdditionalYieldRate;
            to.bHCM7thTWSCMainYieldRateUserChanged = from.bHCM6thTWSCMainYieldRateUserChanged;
            to.bHCM7thTWSCAdditionalYieldRateUserChanged = from.bHCM6thTWSCAdditionalYieldRateUserChanged;
            to.bHCM7thTWSCMainPedestrianPlatooning = from.bHCM6thTWSCMainPedestrianPlatooning;
            to.bHCM7thTWSCAdditionalPedestrianPlatooning = from.bHCM6thTWSCAdditionalPedestrianPlatooning;
            to.bHCM7thTWSCMainPedestrianPlatooningUserChanged = from.bHCM6thTWSCMainPedestrianPlatooningUserChanged;
            to.bHCM7thTWSCAdditionalPedestrianPlatooningUserChanged = from.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged;
            to.iHCM7thTWSCMainCriticalHeadway = from.iHCM6thTWSCMainCriticalHeadway;
            to.iHCM7thTWSCMainProbBlockedLane = from.iHCM6thTWSCMainProbBlockedLane;
            to.iHCM7thTWSCMainDelayForAdqGap = from.iHCM6thTWSCMainDelayForAdqGap;
            to.iHCM7thTWSCMainProbDelayedCrossing = from.iHCM6thTWSCMainProbDelayedCrossing;
            to.iHCM7thTWSCMainAvgPedDelay = from.iHCM6thTWSCMainAvgPedDelay;
            to.iHCM7thTWSCAdditionalCriticalHeadway = from.iHCM6thTWSCAdditionalCriticalHeadway;
            to.iHCM7thTWSCAdditionalProbBlockedLane = from.iHCM6thTWSCAdditionalProbBlockedLane;
            to.iHCM7thTWSCAdditionalDelayForAdqGap = from.iHCM6thTWSCAdditionalDelayForAdqGap;
            to.iHCM7thTWSCAdditionalProbDelayedCrossing = from.iHCM6thTWSCAdditionalProbDelayedCrossing;
            to.iHCM7thTWSCAdditionalAvgPedDelay = from.iHCM6thTWSCAdditionalAvgPedDelay;
            to.dHCM7thTWSCPedApproachDelay = from.dHCM6thTWSCPedApproachDelay;
        }

        /// <summary>
        /// Seeds the HCM7th lane group fields from the legacy HCM6th ones, and is called last in
        /// ImportFromLegacyLaneGroup. Critical and follow-up headways travel together with their
        /// UserChanged flags, so a value the user overrode in the legacy data is still flagged as
        /// overridden in the seeded HCM7th copy.
        /// </summary>
        void InitHCM7thLaneGroup(TLaneGroupScenario to, V10.TCLaneGroup from)
        {
            to.mHCM7thInitialQueue = from.mHCM6thInitialQueue;
            to.mHCM7thPlatoonRatioDiff = from.mHCM6thPlatoonRatioDiff;
            to.mHCM7thRTORVolume = from.mHCM6thRTORVolume;
            to.mHCM7thBlockageTimeOrPlatoonRatio = from.mHCM6thBlockageTimeOrPlatoonRatio;
            to.mHCM7thFlagDidUserChangeValue = from.mHCM6thFlagDidUserChangeValue;
            to.mHCM7thUpstreamFilteringFactor = from.mHCM6thUpstreamFilteringFactor;
            to.mHCM7thStartUpLostTimeDiff = from.mHCM6thStartUpLostTimeDiff;
            to.mHCM7thRightTurnLaneInfluence = from.mHCM6thRightTurnLaneInfluence;
            to.mHCM7thRightTurnLaneInfluence_DidUserChange = from.mHCM6thRightTurnLaneInfluence_DidUserChange;
            to.mHCM7thTWSC_CriticalHeadway = from.mHCM6thTWSC_CriticalHeadway;
            to.mHCM7thTWSC_UserChangedCriticalHeadway = from.mHCM6thTWSC_UserChangedCriticalHeadway;
            to.mHCM7thTWSC_CriticalHeadwayStage1 = from.mHCM6thTWSC_CriticalHeadwayStage1;
            to.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 = from.mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
            to.mHCM7thTWSC_CriticalHeadwayStage2 = from.mHCM6thTWSC_CriticalHeadwayStage2;
            to.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 = from.mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
            to.mHCM7thTWSC_FollowUpHeadway = from.mHCM6thTWSC_FollowUpHeadway;
            to.mHCM7thTWSC_UserChangedFollowUpHeadway = from.mHCM6thTWSC_UserChangedFollowUpHeadway;
            to.mHCM7thUnsigDelayChooseToInclude = from.mHCM6thUnsigDelayChooseToInclude;
            to.mHCM7thIntUnsigDelayN = from.mHCM6thIntUnsigDelayN;
            to.mHCM7thNumberOfLanesOpenDuringWorkZone = from.mHCM6thNumberOfLanesOpenDuringWorkZone;
        }

        /// <summary>
        /// Builds a V10 node from a V12 node, copies its fields, then recurses into approach slots
        /// 1 to 9 through ExportToLegacyApproach. Values that V12 keeps per scenario in
        /// nodeScenario end up in flat fields on the legacy node. The time plan is not handled
        /// here; ExportToLegacy attaches it in a second pass once every node exists.
        /// </summary>
        V10.TBaseClass ExportToLegacyNode(TBaseClass newNode)
        {
            var to = (TCNode)newNode;
            eObjType legacyNewObjType = eObjType.OT_BASE;
            // The OT_BASE start value is replaced at once; the V12 node's own object type picks
            // the legacy class.
            legacyNewObjType = to.objectType();

            // Builds the legacy node from the class in slot "type value minus 2", so a node whose
            // type value is 7 is built from slot 5. The constructor takes the network twice and
            // the node id. A type value below 2 gives a negative index and an
            // IndexOutOfRangeException. If no constructor fits those runtime types, GetConstructor
            // returns null and Invoke throws NullReferenceException.
            var legacyNode = (V10.TCNode)(V10.TBaseClass)V10.TCNetwork.classrefs[(byte)legacyNewObjType - 2].GetConstructor(
                new Type[] { legacyNetwork.GetType(), legacyNetwork.GetType(), to.mNodeId.GetType() })
                .Invoke(new object[] { legacyNetwork, legacyNetwork, to.mNodeId });

            legacyNode.OldPnt = to.OldPnt;
            legacyNode.bCBD = to.bCBD;
            legacyNode.mNodeId = to.mNodeId;
            legacyNode.mNodeZone = to.mNodeZone;
            // Colors are flattened to integers with ToInt. ImportFromLegacyNode rebuilds them with
            // SynchroColor.FromIntBGR, so the two must agree on channel order for a color to
            // survive a round trip.
            legacyNode.reprColor = to.reprColor.ToInt();
            // From here on, per-scenario values are read through to.nodeScenario, while geometry
            // such as the circle radii and node point comes from the node itself. Both kinds land
            // in flat fields on the legacy node.
            legacyNode.mUnsigNodeType = to.nodeScenario.mUnsigNodeType;
            legacyNode.mCircleInsideRadius = to.mCircleInsideRadius;
            legacyNode.mCircleOutsideRadius = to.mCircleOutsideRadius;
            legacyNode.mCircleLanesNumber = to.mCircleLanesNumber;
            legacyNode.circspeed = to.nodeScenario.circspeed;
            legacyNode.inColor = to.inColor.ToInt();
            legacyNode.mCNodePoint = to.mCNodePoint;
            legacyNode.mSneakersPerCycleDiff = to.nodeScenario.mSneakersPerCycleDiff;
            legacyNode.mPortionPedsPushingButtonDiff = to.nodeScenario.mPortionPedsPushingButtonDiff;
            legacyNode.mCrosswalkElderlyPedPercent = to.nodeScenario.mCrosswalkElderlyPedPercent;
            legacyNode.mCrosswalkUpgradeSlopePercent = to.nodeScenario.mCrosswalkUpgradeSlopePercent;
            legacyNode.mNodePedCrosswalkSpeed = to.nodeScenario.mNodePedCrosswalkSpeed;
            legacyNode.mNodeBicyclesSaturationFlowRate = to.nodeScenario.mNodeBicyclesSaturationFlowRate;
            legacyNode.mHCMUseUpstreamSignal = to.nodeScenario.mHCMUseUpstreamSignal;
            legacyNode.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = to.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            legacyNode.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = to.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser;
            legacyNode.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected = to.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected;
            legacyNode.mHCM2010UserApprovedIgnoreUTurns = to.nodeScenario.mHCM2010UserApprovedIgnoreUTurns;
            legacyNode.mHCM2010UserApprovedOverlapModification = to.nodeScenario.mHCM2010UserApprovedOverlapModification;
            legacyNode.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = to.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            legacyNode.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = to.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
            legacyNode.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = to.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
            legacyNode.mHCM6thUserApprovedIgnoreUTurns = to.nodeScenario.mHCM6thUserApprovedIgnoreUTurns;
            legacyNode.mHCM6thUserApprovedOverlapModification = to.nodeScenario.mHCM6thUserApprovedOverlapModification;
            legacyNode.bHCM2010TWSCPedWalkSpeedUserChanged = to.nodeScenario.bHCM2010TWSCPedWalkSpeedUserChanged;
            legacyNode.bHCM2010TWSCPedClearanceTimeUserChanged = to.nodeScenario.bHCM2010TWSCPedClearanceTimeUserChanged;
            legacyNode.dHCM2010TWSCPedWalkSpeed = to.nodeScenario.dHCM2010TWSCPedWalkSpeed;
            legacyNode.dHCM2010TWSCPedClearanceTime = to.nodeScenario.dHCM2010TWSCPedClearanceTime;
            legacyNode.dHCM6thTWSCPedWalkSpeed = to.nodeScenario.dHCM6thTWSCPedWalkSpeed;
            legacyNode.dHCM6thTWSCPedClearanceTime = to.nodeScenario.dHCM6thTWSCPedClearanceTime;
            legacyNode.bHCM6thTWSCPedWalkSpeedUserChanged = to.nodeScenario.bHCM6thTWSCPedWalkSpeedUserChanged;
            legacyNode.bHCM6thTWSCPedClearanceTimeUserChanged = to.nodeScenario.bHCM6thTWSCPedClearanceTimeUserChanged;
            legacyNode.mControllerPatternNumber = to.nodeScenario.mControllerPatternNumber;
            legacyNode.mControllerSplitNumber = to.nodeScenario.mControllerSplitNumber;
            legacyNode.mATMSControllerID = to.mATMSControllerID;
            legacyNode.description = to.description;
            // The change counters and flags are copied verbatim from the node scenario rather than
            // recomputed for the legacy node.
            legacyNode.mNodeCurChanges = to.nodeScenario.mNodeCurChanges;
            legacyNode.mNodeChangedFlags = to.nodeScenario.mNodeChangedFlags;
            // Approach slots 1 through 9 are walked; slot 0 of either array is never read or
            // written.
            for (int lNodeApproachesIndex = 1; lNodeApproachesIndex <= 9; lNodeApproachesIndex++)
            {
                // Each legacy slot first goes through FreeAndNil, whether or not the V12 node has
                // an approach there. It receives a new object only when the V12 slot is non-null,
                // so approaches keep the same slot index in both models.
                DelphiFunctions.FreeAndNil(ref legacyNode.mApproachs[lNodeApproachesIndex]);
                if (to.mApproachs[lNodeApproachesIndex] != null)
                {
                    // The new legacy node is passed in as the owner, so the approach constructor
                    // receives the node it belongs to.
                    legacyNode.mApproachs[lNodeApproachesIndex] = (V10.TCApproach)ExportToLegacyApproach(legacyNode, to.mApproachs[lNodeApproachesIndex]);
                }
            }
            return legacyNode;
        }

        /// <summary>
        /// Builds a V12 node from a V10 node, the mirror of ExportToLegacyNode. It constructs the
        /// node from the V12 factory's class table, then copies flat legacy fields into the node or
        /// its nodeScenario. Next it seeds the HCM7th fields, and finally imports approach slots 1
        /// to 9. The field pairing is the same as on export, so a field added to one method needs
        /// its counterpart in the other.
        /// </summary>
        TBaseClass ImportFromLegacyNode(V10.TBaseClass legacyNode)
        {
            var from = (V10.TCNode)legacyNode;
            TCNode newNode;
            // NetworkObjectFactory.Of(net) supplies the class table for this network. The slot is
            // the legacy type, passed through GetObjectType, minus 2, and the constructor takes
            // the network twice. Unlike the export side, no id is passed in, so mNodeId is
            // assigned a few steps later.
            newNode = (TCNode)NetworkObjectFactory.Of(net).ClassRefs[(byte)GetObjectType(from.objectType()) - 2]
                .GetConstructor(new Type[] { net.GetType(), net.GetType() }).Invoke(new object[] { net, net });

            newNode.OldPnt = from.OldPnt;
            newNode.bCBD = from.bCBD;
            newNode.mNodeId = from.mNodeId;
            newNode.mNodeZone = from.mNodeZone;
            // FromIntBGR decodes the integer that ExportToLegacyNode produced with ToInt; the
            // second color below is decoded the same way.
            newNode.reprColor = SynchroColor.FromIntBGR(from.reprColor);
            newNode.nodeScenario.mUnsigNodeType = from.mUnsigNodeType;
            newNode.mCircleInsideRadius = from.mCircleInsideRadius;
            newNode.mCircleOutsideRadius = from.mCircleOutsideRadius;
            newNode.mCircleLanesNumber = from.mCircleLanesNumber;
            newNode.nodeScenario.circspeed = from.circspeed;
            newNode.inColor = SynchroColor.FromIntBGR(from.inColor);
            newNode.mCNodePoint = from.mCNodePoint;
            newNode.nodeScenario.mSneakersPerCycleDiff = from.mSneakersPerCycleDiff;
            newNode.nodeScenario.mPortionPedsPushingButtonDiff = from.mPortionPedsPushingButtonDiff;
            newNode.nodeScenario.mCrosswalkElderlyPedPercent = from.mCrosswalkElderlyPedPercent;
            newNode.nodeScenario.mCrosswalkUpgradeSlopePercent = from.mCrosswalkUpgradeSlopePercent;
            newNode.nodeScenario.mNodePedCrosswalkSpeed = from.mNodePedCrosswalkSpeed;
            newNode.nodeScenario.mNodeBicyclesSaturationFlowRate = from.mNodeBicyclesSaturationFlowRate;
            newNode.nodeScenario.mHCMUseUpstreamSignal = from.mHCMUseUpstreamSignal;
            newNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = from.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            newNode.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = from.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser;
            newNode.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected = from.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected;
            newNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns = from.mHCM2010UserApprovedIgnoreUTurns;
            newNode.nodeScenario.mHCM2010UserApprovedOverlapModification = from.mHCM2010UserApprovedOverlapModification;
            newNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = from.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
            newNode.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = from.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
            newNode.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = from.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
            newNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns = from.mHCM6thUserApprovedIgnoreUTurns;
            newNode.nodeScenario.mHCM6thUserApprovedOverlapModification = from.mHCM6thUserApprovedOverlapModification;
            newNode.nodeScenario.bHCM2010TWSCPedWalkSpeedUserChanged = from.bHCM2010TWSCPedWalkSpeedUserChanged;
            newNode.nodeScenario.bHCM2010TWSCPedClearanceTimeUserChanged = from.bHCM2010TWSCPedClearanceTimeUserChanged;
            newNode.nodeScenario.dHCM2010TWSCPedWalkSpeed = from.dHCM2010TWSCPedWalkSpeed;
            newNode.nodeScenario.dHCM2010TWSCPedClearanceTime = from.dHCM2010TWSCPedClearanceTime;
            newNode.nodeScenario.dHCM6thTWSCPedWalkSpeed = from.dHCM6thTWSCPedWalkSpeed;
            newNode.nodeScenario.dHCM6thTWSCPedClearanceTime = from.dHCM6thTWSCPedClearanceTime;
            newNode.nodeScenario.bHCM6thTWSCPedWalkSpeedUserChanged = from.bHCM6thTWSCPedWalkSpeedUserChanged;
            newNode.nodeScenario.bHCM6thTWSCPedClearanceTimeUserChanged = from.bHCM6thTWSCPedClearanceTimeUserChanged;
            newNode.nodeScenario.mControllerPatternNumber = from.mControllerPatternNumber;
            newNode.nodeScenario.mControllerSplitNumber = from.mControllerSplitNumber;
            newNode.mATMSControllerID = from.mATMSControllerID;
            newNode.description = from.description;
            newNode.nodeScenario.mNodeCurChanges = from.mNodeCurChanges;
            newNode.nodeScenario.mNodeChangedFlags = from.mNodeChangedFlags;

            // HCM7th node values start equal to the legacy HCM6th ones just copied. No later step
            // in this method writes them again.
            InitHCM7thNode(newNode.nodeScenario, from);

            // Mirrors the export loop over slots 1 to 9. Each V12 slot goes through FreeAndNil and
            // is filled by ImportFromLegacyApproach only when the legacy slot holds an approach;
            // the new node is the owner handed to the approach constructor.
            for (int lNodeApproachesIndex = 1; lNodeApproachesIndex <= 9; lNodeApproachesIndex++)
            {
                DelphiFunctions.FreeAndNil(ref newNode.mApproachs[lNodeApproachesIndex]);
                if (from.mApproachs[lNodeApproachesIndex] != null)
                {
                    newNode.mApproachs[lNodeApproachesIndex] = (TCApproach)ImportFromLegacyApproach(newNode, from.mApproachs[lNodeApproachesIndex]);
                }
            }
            return newNode;
        }

        /// <summary>
        /// Builds a V10 approach under the given legacy node and copies the V12 approach into it,
        /// including per-scenario values from approachScenario. It then exports each lane group
        /// slot from LN_U_TURN to LN_RIGHT_TURN_2. Several arrays change base on the way, from
        /// 1-based V12 arrays to 0-based legacy arrays, and some numbers are narrowed to byte,
        /// short or ushort.
        /// </summary>
        V10.TBaseClass ExportToLegacyApproach(V10.TBaseClass legacyApproachNode, TBaseClass newApproach)
        {
            // These loop variables carry placeholder start values; each loop below resets its own
            // variable before using it.
            DirectionEnum lNodeGroupIndex = DirectionEnum.LN_NONE;
            SIM_LeftRightTypeEnum lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT;
            SIM_ChangeLaneDistanceType lDistType = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST;
            SIM_StorageType lLGType = SIM_StorageType.STORAGE_NONE;
            var to = (TCApproach)newApproach;
            // The legacy approach class comes from fixed slot 3 of the V10 table, not from the
            // approach's object type. The cast that follows throws InvalidCastException if that
            // slot does not build a V10.TCApproach. The constructor takes the owning legacy node,
            // the legacy network and the approach id, matched by their runtime types.
            var legacyApproach = (V10.TCApproach)(V10.TBaseClass)V10.TCNetwork.classrefs[3].GetConstructor(new Type[] { legacyApproachNode.GetType(), legacyNetwork.GetType(), to.mApproachId.GetType() }).Invoke(new object[] { legacyApproachNode, legacyNetwork, to.mApproachId });

            legacyApproach.mAppDestinNodeId = to.mAppDestinNodeId;
            legacyApproach.mApproachId = to.mApproachId;
            legacyApproach.mAppSourceNodeId = to.mAppSourceNodeId;
            legacyApproach.mReverseApproachId = to.mReverseApproachId;
            legacyApproach.mInputApproachLinkDistance = to.mInputApproachLinkDistance;
            legacyApproach.mApproachSpeed = to.approachScenario.mApproachSpeed;
            legacyApproach.PercMidBlock = to.approachScenario.PercMidBlock;
            legacyApproach.mGrade = to.mGrade;
            legacyApproach.mApproachUnsigType = to.approachScenario.mApproachUnsigType;
            legacyApproach.mInputApproachLanesNumberPlus1 = to.mInputApproachLanesNumberPlus1;
            legacyApproach.bDropLeft = to.approachScenario.bDropLeft;
            legacyApproach.bOldNoRTOR = to.bOldNoRTOR;
            legacyApproach.pntVolDiag = to.pntVolDiag;
            legacyApproach.bvolDiagMoved = to.bvolDiagMoved;
            // The legacy field is a byte, so the int is narrowed; under C#'s default unchecked
            // arithmetic a value of 300 would become 44.
            legacyApproach.mForcedApproachId = (byte)to.mForcedApproachId;
            legacyApproach.appHeadway = to.approachScenario.appHeadway;
            // V12 keeps the sink weight factors at indexes 1 to 9 and the legacy array at 0 to 8.
            // V12 slot 1 therefore lands in legacy slot 0 and slot 9 in slot 8, V12 slot 0 is not
            // exported, and each value is narrowed to short.
            for (int index = 1; index <= 9; index++)
                legacyApproach.sinkWtFact[index - 1] = (short)to.approachScenario.sinkWtFact[index];
            // The sink volumes get the same 1-to-0 shift and short narrowing. Under unchecked
            // arithmetic a volume of 32768 would become -32768.
            for (int index = 1; index <= 9; index++)
                legacyApproach.SinkFromVol[index - 1] = (short)to.approachScenario.SinkFromVol[index];
            legacyApproach.bLinkWeights = to.bLinkWeights;
            legacyApproach.cMedianType = to.cMedianType;
            legacyApproach.nMedianStorage = to.nMedianStorage;
            // Storage lengths use the same side index on both models, for every side value from
            // SIM_LEFT through SIM_RIGHT, with no shift.
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                legacyApproach.mStorageLength[(int)lRSideType] = to.mStorageLength[(int)lRSideType];
            // V12 keeps the storage lane count as the raw mDataAndFlag value, while the legacy
            // side holds an Overridable. A fresh Overridable is therefore created around each
            // value, and ImportFromLegacyApproach unwraps it again by reading mDataAndFlag.
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                legacyApproach.mFStorageLanes[(int)lRSideType] = new Overridable { mDataAndFlag = to.mFStorageLanes[(int)lRSideType] };
            legacyApproach.FTravelTime = to.approachScenario.FTravelTime;
            legacyApproach.mRoundaboutMaxExitLaneId = to.mRoundaboutMaxExitLaneId;
            legacyApproach.mRightChannelType = to.mRightChannelType;
            legacyApproach.RightRadius = to.RightRadius;
            legacyApproach.mApproachIsCurved = to.mApproachIsCurved;
            legacyApproach.mBezierPoint1 = to.mBezierPoint1;
            legacyApproach.mBezierPoint2 = to.mBezierPoint2;
            legacyApproach.mRightTurnAddedLanesNumber = to.mRightTurnAddedLanesNumber;
            // Lane change distances are copied by the distance type's own value, from
            // CHANGE_LANE_MAND_DIST through CHANGE_LANE_TRY_DIST_2, with no index shift.
            for (lDistType = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST; lDistType <= SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST_2; lDistType++)
                legacyApproach.mLaneChangeDists[(int)lDistType] = to.mLaneChangeDists[(int)lDistType];
            legacyApproach.FMedianWidth = to.FMedianWidth;
            legacyApproach.mInputLinkOffset = to.mInputLinkOffset;
            legacyApproach.CWWidth = to.CWWidth;
            legacyApproach.TWLTL = to.TWLTL;
            // Taper values use the same unshifted left/right indexing as the storage lengths.
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                legacyApproach.mTaper[(int)lRSideType] = to.mTaper[(int)lRSideType];
            legacyApproach.mStreetNameOverLink = to.mStreetNameOverLink;
            legacyApproach.mStreetNameRelStation = to.mStreetNameRelStation;
            legacyApproach.mVolDiagramSwitchPosition = to.mVolDiagramSwitchPosition;
            legacyApproach.mVolDiagramRelStation = to.mVolDiagramRelStation;
            legacyApproach.mApproachFlags = to.mApproachFlags;
            legacyApproach.mConflictingCircleLanesDiff = to.mConflictingCircleLanesDiff;
            // The crosswalk, bicycle and HCM2010 roundabout values mostly come from
            // approachScenario. A few stay on the approach itself, such as
            // mCrosswalkVehLanesNumber and mBicycleCrossStreetWidth, and are read from there
            // directly.
            legacyApproach.mPedVolumeCrossingLeg = to.approachScenario.mPedVolumeCrossingLeg;
            legacyApproach.mHCM2010RoundaboutCriticalHeadwayLeft = to.approachScenario.mHCM2010RoundaboutCriticalHeadwayLeft;
            legacyApproach.mHCM2010RoundaboutCriticalHeadwayRight = to.approachScenario.mHCM2010RoundaboutCriticalHeadwayRight;
            legacyApproach.mHCM2010RoundaboutFollowUpHeadway = to.approachScenario.mHCM2010RoundaboutFollowUpHeadway;
            // The legacy crosswalk width is a ushort, so the value is narrowed; under unchecked
            // arithmetic -1 would become 65535.
            legacyApproach.mCrosswalkWidth = (ushort)to.approachScenario.mCrosswalkWidth;
            legacyApproach.mCrosswalkVehLanesNumber = to.mCrosswalkVehLanesNumber;
            legacyApproach.mCrosswalkRTIslandsNumber = to.approachScenario.mCrosswalkRTIslandsNumber;
            // The control type is narrowed to byte and the crosswalk phase to ushort.
            // ImportFromLegacyApproach widens both back to int.
            legacyApproach.mCrosswalkControlType = (byte)to.approachScenario.mCrosswalkControlType;
            legacyApproach.mCrosswalkPhase = (ushort)to.approachScenario.mCrosswalkPhase;
            legacyApproach.mCrosswalkExitPermLTurnVehFlow = to.approachScenario.mCrosswalkExitPermLTurnVehFlow;
            legacyApproach.mCrosswalkExitPermRTurnVehFlow = to.approachScenario.mCrosswalkExitPermRTurnVehFlow;
            legacyApproach.mCrosswalkEnterRTORVehFlow = to.approachScenario.mCrosswalkEnterRTORVehFlow;
            legacyApproach.mCrosswalkLeftCornerLeavingPedFlow = to.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;
            legacyApproach.mCrosswalkRightCornerSizeA = to.approachScenario.mCrosswalkRightCornerSizeA;
            legacyApproach.mCrosswalkRightCornerSizeB = to.approachScenario.mCrosswalkRightCornerSizeB;
            legacyApproach.mCrosswalkRightCornerRadius = to.approachScenario.mCrosswalkRightCornerRadius;
            legacyApproach.mCrosswalkRightCornerArea = to.approachScenario.mCrosswalkRightCornerArea;
            legacyApproach.mCrosswalkRightCornerLeavingPedFlow = to.approachScenario.mCrosswalkRightCornerLeavingPedFlow;
            legacyApproach.mCrosswalkRightCornerSidewalkPedFlow = to.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;
            legacyApproach.m85thPercentileSpeed = to.approachScenario.m85thPercentileSpeed;
            // Bicycle flow rate and bicycle lane width are likewise narrowed to ushort for the
            // legacy fields.
            legacyApproach.mBicycleFlowRate = (ushort)to.approachScenario.mBicycleFlowRate;
            legacyApproach.mBicycleCrossStreetWidth = to.mBicycleCrossStreetWidth;
            legacyApproach.mBicycleLaneWidth = (ushort)to.approachScenario.mBicycleLaneWidth;
            legacyApproach.mBicyclePavedShoulderWidth = to.approachScenario.mBicyclePavedShoulderWidth;
            // Bay segment lengths are indexed by storage type in V12 and by storage type minus one
            // in the legacy array. Only types from STORAGE_LEFT to STORAGE_RIGHT are copied, each
            // to the legacy slot one lower.
            for (lLGType = SIM_StorageType.STORAGE_LEFT; lLGType <= SIM_StorageType.STORAGE_RIGHT; lLGType++)
                legacyApproach.mHCM2010BaySegmentLength[(int)lLGType - 1] = to.mHCM2010BaySegmentLength[(int)lLGType];
            legacyApproach.mHCM2010FlagUserApprovedThruOnSharedLR = to.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR;
            legacyApproach.mHCM2010NumberOfVehiclesInMedianStorage = to.approachScenario.mHCM2010NumberOfVehiclesInMedianStorage;
            // The HCM6th bay lengths use the same one-lower legacy index.
            for (lLGType = SIM_StorageType.STORAGE_LEFT; lLGType <= SIM_StorageType.STORAGE_RIGHT; lLGType++)
                legacyApproach.mHCM6thBaySegmentLength[(int)lLGType - 1] = to.mHCM6thBaySegmentLength[(int)lLGType];
            legacyApproach.mHCM6thFlagUserApprovedThruOnSharedLR = to.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR;
            legacyApproach.mHCM6thNumberOfVehiclesInMedianStorage = to.approachScenario.mHCM6thNumberOfVehiclesInMedianStorage;
            // Striped parking width is narrowed to ushort like the other legacy width fields.
            legacyApproach.mStripedParkingWidth = (ushort)to.approachScenario.mStripedParkingWidth;
            legacyApproach.mHCM6thWorkZonePresentOnIntersectionApproach = to.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach;
            legacyApproach.mHCM6thWorkZoneTotalApproachWidthInFeet = to.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet;
            legacyApproach.mHCM6thRoundaboutCriticalHeadwayLeft = to.approachScenario.mHCM6thRoundaboutCriticalHeadwayLeft;
            legacyApproach.mHCM6thRoundaboutCriticalHeadwayRight = to.approachScenario.mHCM6thRoundaboutCriticalHeadwayRight;
            legacyApproach.mHCM6thROundaboutCriticalHeadwayByPass = to.approachScenario.mHCM6thROundaboutCriticalHeadwayByPass;
            legacyApproach.mHCM6thRoundaboutFollowUpHeadwayLeft = to.approachScenario.mHCM6thRoundaboutFollowUpHeadwayLeft;
            legacyApproach.mHCM6thRoundaboutFollowUpHeadwayRight = to.approachScenario.mHCM6thRoundaboutFollowUpHeadwayRight;
            legacyApproach.mHCM6thRoundaboutFollowUpHeadwayByPass = to.approachScenario.mHCM6thRoundaboutFollowUpHeadwayByPass;
            legacyApproach.mHCM2010CrosswalkWidthInFeet = to.approachScenario.mHCM2010CrosswalkWidthInFeet;
            legacyApproach.mHCM6thCrosswalkWidthInFeet = to.approachScenario.mHCM6thCrosswalkWidthInFeet;
            legacyApproach.mHCM2010CrosswalkWidthChangedByUser = to.approachScenario.mHCM2010CrosswalkWidthChangedByUser;
            legacyApproach.mHCM6thCrosswalkWidthChangedByUser = to.approachScenario.mHCM6thCrosswalkWidthChangedByUser;
            legacyApproach.mHCM6thWorkZoneTotalApproachWidthChangedByUser = to.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser;
            legacyApproach.bHCM2010TWSCMedianPresent = to.approachScenario.bHCM2010TWSCMedianPresent;
            legacyApproach.bHCM6thTWSCMedianPresent = to.approachScenario.bHCM6thTWSCMedianPresent;
            legacyApproach.iHCM2010TWSCMainCrossWalkLength = to.approachScenario.iHCM2010TWSCMainCrossWalkLength;
            legacyApproach.iHCM2010TWSCAdditionalCrossWalkLength = to.approachScenario.iHCM2010TWSCAdditionalCrossWalkLength;
            legacyApproach.iHCM6thTWSCMainCrossWalkLength = to.approachScenario.iHCM6thTWSCMainCrossWalkLength;
            legacyApproach.iHCM6thTWSCAdditionalCrossWalkLength = to.approachScenario.iHCM6thTWSCAdditionalCrossWalkLength;
            legacyApproach.bHCM2010TWSCMainCrossWalkLengthUserChanged = to.approachScenario.bHCM2010TWSCMainCrossWalkLengthUserChanged;
            legacyApproach.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged = to.approachScenario.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged;
            legacyApproach.bHCM6thTWSCMainCrossWalkLengthUserChanged = to.approachScenario.bHCM6thTWSCMainCrossWalkLengthUserChanged;
            legacyApproach.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged = to.approachScenario.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;
            legacyApproach.iHCM2010TWSCMainCrosswalkThroughLanesCrossed = to.approachScenario.iHCM2010TWSCMainCrosswalkThroughLanesCrossed;
            legacyApproach.iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed = to.approachScenario.iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed;
            legacyApproach.iHCM6thTWSCMainCrosswalkThroughLanesCrossed = to.approachScenario.iHCM6thTWSCMainCrosswalkThroughLanesCrossed;
            legacyApproach.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed = to.approachScenario.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed;
            legacyApproach.iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed = to.approachScenario.iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed;
            legacyApproach.iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed = to.approachScenario.iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed;
            legacyApproach.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed = to.approachScenario.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed;
            legacyApproach.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed = to.approachScenario.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed;
            legacyApproach.iHCM2010TWSCMainPedestrianVolume = to.approachScenario.iHCM2010TWSCMainPedestrianVolume;
            legacyApproach.iHCM2010TWSCAdditionalPedestrianVolume = to.approachScenario.iHCM2010TWSCAdditionalPedestrianVolume;
            legacyApproach.iHCM6thTWSCMainPedestrianVolume = to.approachScenario.iHCM6thTWSCMainPedestrianVolume;
            legacyApproach.iHCM6thTWSCAdditionalPedestrianVolume = to.approachScenario.iHCM6thTWSCAdditionalPedestrianVolume;
            legacyApproach.bHCM2010TWSCMainPedestrianVolumeUserChanged = to.approachScenario.bHCM2010TWSCMainPedestrianVolumeUserChanged;
            legacyApproach.bHCM2010TWSCAdditionalPedestrianVolumeUserChanged = to.approachScenario.bHCM2010TWSCAdditionalPedestrianVolumeUserChanged;
            legacyApproach.bHCM6thTWSCMainPedestrianVolumeUserChanged = to.approachScenario.bHCM6thTWSCMainPedestrianVolumeUserChanged;
            legacyApproach.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged = to.approachScenario.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged;
            legacyApproach.iHCM2010TWSCMainYieldRate = to.approachScenario.iHCM2010TWSCMainYieldRate;
            legacyApproach.iHCM2010TWSCAdditionalYieldRate = to.approachScenario.iHCM2010TWSCAdditionalYieldRate;
            legacyApproach.iHCM6thTWSCMainYieldRate = to.approachScenario.iHCM6thTWSCMainYieldRate;
            legacyApproach.iHCM6thTWSCAdditionalYieldRate = to.approachScenario.iHCM6thTWSCAdditionalYieldRate;
            legacyApproach.bHCM2010TWSCMainYieldRateUserChanged = to.approachScenario.bHCM2010TWSCMainYieldRateUserChanged;
            legacyApproach.bHCM2010TWSCAdditionalYieldRateUserChanged = to.approachScenario.bHCM2010TWSCAdditionalYieldRateUserChanged;
            legacyApproach.bHCM6thTWSCMainYieldRateUserChanged = to.approachScenario.bHCM6thTWSCMainYieldRateUserChanged;
            legacyApproach.bHCM6thTWSCAdditionalYieldRateUserChanged = to.approachScenario.bHCM6thTWSCAdditionalYieldRateUserChanged;
            legacyApproach.bHCM2010TWSCMainPedestrianPlatooning = to.approachScenario.bHCM2010TWSCMainPedestrianPlatooning;
            legacyApproach.bHCM2010TWSCAdditionalPedestrianPlatooning = to.approachScenario.bHCM2010TWSCAdditionalPedestrianPlatooning;
            legacyApproach.bHCM6thTWSCMainPedestrianPlatooning = to.approachScenario.bHCM6thTWSCMainPedestrianPlatooning;
            legacyApproach.bHCM6thTWSCAdditionalPedestrianPlatooning = to.approachScenario.bHCM6thTWSCAdditionalPedestrianPlatooning;
            legacyApproach.bHCM2010TWSCMainPedestrianPlatooningUserChanged = to.approachScenario.bHCM2010TWSCMainPedestrianPlatooningUserChanged;
            legacyApproach.bHCM2010TWSCAdditionalPedestrianPlatooningUserChanged = to.approachScenario.bHCM2010TWSCAdditionalPedestrianPlatooningUserChanged;
            legacyApproach.bHCM6thTWSCMainPedestrianPlatooningUserChanged = to.approachScenario.bHCM6thTWSCMainPedestrianPlatooningUserChanged;
            legacyApproach.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged = to.approachScenario.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged;
            legacyApproach.mApproachName = to.mApproachName;
            // This overwrites the destination id copied near the top: the legacy approach ends up
            // recording the id of the V12 node held in mApproachNode. That node must be a TCNode,
            // or the cast throws.
            legacyApproach.mAppDestinNodeId = ((TCNode)to.mApproachNode).mNodeId;
            // Lane group slots run from LN_U_TURN through LN_RIGHT_TURN_2, using the direction's
            // numeric value as the index in both arrays; LN_NONE and values outside that range are
            // not copied.
            for (lNodeGroupIndex = DirectionEnum.LN_U_TURN; lNodeGroupIndex <= DirectionEnum.LN_RIGHT_TURN_2; lNodeGroupIndex++)
            {
                // Each legacy slot goes through FreeAndNil first and is refilled only when the V12
                // approach has a lane group for that direction. The new legacy approach becomes
                // the owner of the exported group.
                DelphiFunctions.FreeAndNil(ref legacyApproach.lngrps[(int)lNodeGroupIndex]);
                if (to.lngrps[(int)lNodeGroupIndex] != null)
                {
                    legacyApproach.lngrps[(int)lNodeGroupIndex] = (V10.TCLaneGroup)ExportToLegacyLaneGroup(legacyApproach, to.lngrps[(int)lNodeGroupIndex]);
                }
            }
            return legacyApproach;
        }

        /// <summary>
        /// Mirror of ExportToLegacyApproach. It builds a V12 approach under the given V12 node and
        /// copies legacy fields into the approach or its approachScenario. Along the way it widens
        /// narrowed fields and shifts 0-based legacy arrays to 1-based ones. It then seeds the
        /// HCM7th values and imports each lane group.
        /// </summary>
        TBaseClass ImportFromLegacyApproach(TBaseClass newApproachNode, V10.TBaseClass legacyApproach)
        {
            DirectionEnum lNodeGroupIndex = DirectionEnum.LN_NONE;
            SIM_LeftRightTypeEnum lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT;
            SIM_ChangeLaneDistanceType lDistType = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST;
            SIM_StorageType lLGType = SIM_StorageType.STORAGE_NONE;
            var from = (V10.TCApproach)legacyApproach;
            // Unlike the export side, the class slot comes from the legacy approach's own object
            // type, passed through GetObjectType, minus 2. The constructor takes only the owning
            // node and the network, so the approach id is assigned afterwards.
            var newApproach = (TCApproach)NetworkObjectFactory.Of(net).ClassRefs[(byte)GetObjectType(from.objectType()) - 2]
                .GetConstructor(new Type[] { newApproachNode.GetType(), net.GetType() }).Invoke(new object[] { newApproachNode, net });
            newApproach.mAppDestinNodeId = from.mAppDestinNodeId;
            newApproach.mApproachId = from.mApproachId;
            newApproach.mAppSourceNodeId = from.mAppSourceNodeId;
            newApproach.mReverseApproachId = from.mReverseApproachId;
            newApproach.mInputApproachLinkDistance = from.mInputApproachLinkDistance;
            newApproach.approachScenario.mApproachSpeed = from.mApproachSpeed;
            newApproach.approachScenario.PercMidBlock = from.PercMidBlock;
            newApproach.mGrade = from.mGrade;
            newApproach.approachScenario.mApproachUnsigType = from.mApproachUnsigType;
            newApproach.mInputApproachLanesNumberPlus1 = from.mInputApproachLanesNumberPlus1;
            newApproach.approachScenario.bDropLeft = from.bDropLeft;
            newApproach.bOldNoRTOR = from.bOldNoRTOR;
            newApproach.pntVolDiag = from.pntVolDiag;
            newApproach.bvolDiagMoved = from.bvolDiagMoved;
            // The legacy byte widens to int without loss, giving a value from 0 to 255.
            newApproach.mForcedApproachId = (int)from.mForcedApproachId;
            newApproach.approachScenario.appHeadway = from.appHeadway;
            // Legacy index 0 goes to V12 index 1, up to legacy 8 going to V12 9; V12 slot 0 keeps
            // whatever the constructor set.
            for (int index = 1; index <= 9; index++)
                newApproach.approachScenario.sinkWtFact[index] = from.sinkWtFact[index - 1];
            for (int index = 1; index <= 9; index++)
                newApproach.approachScenario.SinkFromVol[index] = from.SinkFromVol[index - 1];
            newApproach.bLinkWeights = from.bLinkWeights;
            newApproach.cMedianType = from.cMedianType;
            newApproach.nMedianStorage = from.nMedianStorage;
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                newApproach.mStorageLength[(int)lRSideType] = from.mStorageLength[(int)lRSideType];
            // Only the raw mDataAndFlag value is taken from each legacy Overridable.
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                newApproach.mFStorageLanes[(int)lRSideType] = from.mFStorageLanes[(int)lRSideType].mDataAndFlag;
            newApproach.approachScenario.FTravelTime = from.FTravelTime;
            newApproach.mRoundaboutMaxExitLaneId = from.mRoundaboutMaxExitLaneId;
            newApproach.mRightChannelType = from.mRightChannelType;
            newApproach.RightRadius = from.RightRadius;
            newApproach.mApproachIsCurved = from.mApproachIsCurved;
            newApproach.mBezierPoint1 = from.mBezierPoint1;
            newApproach.mBezierPoint2 = from.mBezierPoint2;
            newApproach.mRightTurnAddedLanesNumber = from.mRightTurnAddedLanesNumber;
            for (lDistType = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST; lDistType <= SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST_2; lDistType++)
                newApproach.mLaneChangeDists[(int)lDistType] = from.mLaneChangeDists[(int)lDistType];
            newApproach.FMedianWidth = from.FMedianWidth;
            newApproach.mInputLinkOffset = from.mInputLinkOffset;
            newApproach.CWWidth = from.CWWidth;
            newApproach.TWLTL = from.TWLTL;
            for (lRSideType = SIM_LeftRightTypeEnum.SIM_LEFT; lRSideType <= SIM_LeftRightTypeEnum.SIM_RIGHT; lRSideType++)
                newApproach.mTaper[(int)lRSideType] = from.mTaper[(int)lRSideType];
            newApproach.mStreetNameOverLink = from.mStreetNameOverLink;
            newApproach.mStreetNameRelStation = from.mStreetNameRelStation;
            newApproach.mVolDiagramSwitchPosition = from.mVolDiagramSwitchPosition;
            newApproach.mVolDiagramRelStation = from.mVolDiagramRelStation;
            newApproach.mApproachFlags = from.mApproachFlags;
            newApproach.mConflictingCircleLanesDiff = from.mConflictingCircleLanesDiff;
            newApproach.approachScenario.mPedVolumeCrossingLeg = from.mPedVolumeCrossingLeg;
            newApproach.approachScenario.mHCM2010RoundaboutCriticalHeadwayLeft = from.mHCM2010RoundaboutCriticalHeadwayLeft;
            newApproach.approachScenario.mHCM2010RoundaboutCriticalHeadwayRight = from.mHCM2010RoundaboutCriticalHeadwayRight;
            newApproach.approachScenario.mHCM2010RoundaboutFollowUpHeadway = from.mHCM2010RoundaboutFollowUpHeadway;
            newApproach.approachScenario.mCrosswalkWidth = from.mCrosswalkWidth;
            newApproach.mCrosswalkVehLanesNumber = from.mCrosswalkVehLanesNumber;
            newApproach.approachScenario.mCrosswalkRTIslandsNumber = from.mCrosswalkRTIslandsNumber;
            // The legacy byte control type widens to int, reversing the export narrowing.
            newApproach.approachScenario.mCrosswalkControlType = (int)from.mCrosswalkControlType;
            newApproach.approachScenario.mCrosswalkPhase = from.mCrosswalkPhase;
            newApproach.approachScenario.mCrosswalkExitPermLTurnVehFlow = from.mCrosswalkExitPermLTurnVehFlow;
            newApproach.approachScenario.mCrosswalkExitPermRTurnVehFlow = from.mCrosswalkExitPermRTurnVehFlow;
            newApproach.approachScenario.mCrosswalkEnterRTORVehFlow = from.mCrosswalkEnterRTORVehFlow;
            newApproach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = from.mCrosswalkLeftCornerLeavingPedFlow;
            newApproach.approachScenario.mCrosswalkRightCornerSizeA = from.mCrosswalkRightCornerSizeA;
            newApproach.approachScenario.mCrosswalkRightCornerSizeB = from.mCrosswalkRightCornerSizeB;
            newApproach.approachScenario.mCrosswalkRightCornerRadius = from.mCrosswalkRightCornerRadius;
            newApproach.approachScenario.mCrosswalkRightCornerArea = from.mCrosswalkRightCornerArea;
            newApproach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = from.mCrosswalkRightCornerLeavingPedFlow;
            newApproach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = from.mCrosswalkRightCornerSidewalkPedFlow;
            newApproach.approachScenario.m85thPercentileSpeed = from.m85thPercentileSpeed;
            newApproach.approachScenario.mBicycleFlowRate = from.mBicycleFlowRate;
            newApproach.mBicycleCrossStreetWidth = from.mBicycleCrossStreetWidth;
            newApproach.approachScenario.mBicycleLaneWidth = from.mBicycleLaneWidth;
            newApproach.approachScenario.mBicyclePavedShoulderWidth = from.mBicyclePavedShoulderWidth;
            // Legacy slot "type minus one" fills V12 slot "type" for each storage type from
            // STORAGE_LEFT to STORAGE_RIGHT, reversing the export shift.
            for (lLGType = SIM_StorageType.STORAGE_LEFT; lLGType <= SIM_StorageType.STORAGE_RIGHT; lLGType++)
                newApproach.mHCM2010BaySegmentLength[(int)lLGType] = from.mHCM2010BaySegmentLength[(int)lLGType - 1];
            newApproach.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR = from.mHCM2010FlagUserApprovedThruOnSharedLR;
            newApproach.approachScenario.mHCM2010NumberOfVehiclesInMedianStorage = from.mHCM2010NumberOfVehiclesInMedianStorage;
            for (lLGType = SIM_StorageType.STORAGE_LEFT; lLGType <= SIM_StorageType.STORAGE_RIGHT; lLGType++)
                newApproach.mHCM6thBaySegmentLength[(int)lLGType] = from.mHCM6thBaySegmentLength[(int)lLGType - 1];
            newApproach.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR = from.mHCM6thFlagUserApprovedThruOnSharedLR;
            newApproach.approachScenario.mHCM6thNumberOfVehiclesInMedianStorage = from.mHCM6thNumberOfVehiclesInMedianStorage;
            newApproach.approachScenario.mStripedParkingWidth = from.mStripedParkingWidth;
            newApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach = from.mHCM6thWorkZonePresentOnIntersectionApproach;
            newApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet = from.mHCM6thWorkZoneTotalApproachWidthInFeet;
            newApproach.approachScenario.mHCM6thRoundaboutCriticalHeadwayLeft = from.mHCM6thRoundaboutCriticalHeadwayLeft;
            newApproach.approachScenario.mHCM6thRoundaboutCriticalHeadwayRight = from.mHCM6thRoundaboutCriticalHeadwayRight;
            newApproach.approachScenario.mHCM6thROundaboutCriticalHeadwayByPass = from.mHCM6thROundaboutCriticalHeadwayByPass;
            newApproach.approachScenario.mHCM6thRoundaboutFollowUpHeadwayLeft = from.mHCM6thRoundaboutFollowUpHeadwayLeft;
            newApproach.approachScenario.mHCM6thRoundaboutFollowUpHeadwayRight = from.mHCM6thRoundaboutFollowUpHeadwayRight;
            newApproach.approachScenario.mHCM6thRoundaboutFollowUpHeadwayByPass = from.mHCM6thRoundaboutFollowUpHeadwayByPass;
            newApproach.approachScenario.mHCM2010CrosswalkWidthInFeet = from.mHCM2010CrosswalkWidthInFeet;
            newApproach.approachScenario.mHCM6thCrosswalkWidthInFeet = from.mHCM6thCrosswalkWidthInFeet;
            newApproach.approachScenario.mHCM2010CrosswalkWidthChangedByUser = from.mHCM2010CrosswalkWidthChangedByUser;
            newApproach.approachScenario.mHCM6thCrosswalkWidthChangedByUser = from.mHCM6thCrosswalkWidthChangedByUser;
            newApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthChangedByUser = from.mHCM6thWorkZoneTotalApproachWidthChangedByUser;
            newApproach.approachScenario.bHCM2010TWSCMedianPresent = from.bHCM2010TWSCMedianPresent;
            newApproach.approachScenario.bHCM6thTWSCMedianPresent = from.bHCM6thTWSCMedianPresent;
            newApproach.approachScenario.iHCM2010TWSCMainCrossWalkLength = from.iHCM2010TWSCMainCrossWalkLength;
            newApproach.approachScenario.iHCM2010TWSCAdditionalCrossWalkLength = from.iHCM2010TWSCAdditionalCrossWalkLength;
            newApproach.approachScenario.iHCM6thTWSCMainCrossWalkLength = from.iHCM6thTWSCMainCrossWalkLength;
            newApproach.approachScenario.iHCM6thTWSCAdditionalCrossWalkLength = from.iHCM6thTWSCAdditionalCrossWalkLength;
            newApproach.approachScenario.bHCM2010TWSCMainCrossWalkLengthUserChanged = from.bHCM2010TWSCMainCrossWalkLengthUserChanged;
            newApproach.approachScenario.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged = from.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged;
            newApproach.approachScenario.bHCM6thTWSCMainCrossWalkLengthUserChanged = from.bHCM6thTWSCMainCrossWalkLengthUserChanged;
            newApproach.approachScenario.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged = from.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;
            newApproach.approachScenario.iHCM2010TWSCMainCrosswalkThroughLanesCrossed = from.iHCM2010TWSCMainCrosswalkThroughLanesCrossed;
            newApproach.approachScenario.iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed = from.iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed;
            newApproach.approachScenario.iHCM6thTWSCMainCrosswalkThroughLanesCrossed = from.iHCM6thTWSCMainCrosswalkThroughLanesCrossed;
            newApproach.approachScenario.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed = from.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed;
            newApproach.approachScenario.iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed = from.iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed;
            newApproach.approachScenario.iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed = from.iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed;
            newApproach.approachScenario.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed = from.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed;
            newApproach.approachScenario.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed = from.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed;
            newApproach.approachScenario.iHCM2010TWSCMainPedestrianVolume = from.iHCM2010TWSCMainPedestrianVolume;
            newApproach.approachScenario.iHCM2010TWSCAdditionalPedestrianVolume = from.iHCM2010TWSCAdditionalPedestrianVolume;
            newApproach.approachScenario.iHCM6thTWSCMainPedestrianVolume = from.iHCM6thTWSCMainPedestrianVolume;
            newApproach.approachScenario.iHCM6thTWSCAdditionalPedestrianVolume = from.iHCM6thTWSCAdditionalPedestrianVolume;
            newApproach.approachScenario.bHCM2010TWSCMainPedestrianVolumeUserChanged = from.bHCM2010TWSCMainPedestrianVolumeUserChanged;
            newApproach.approachScenario.bHCM2010TWSCAdditionalPedestrianVolumeUserChanged = from.bHCM2010TWSCAdditionalPedestrianVolumeUserChanged;
            newApproach.approachScenario.bHCM6thTWSCMainPedestrianVolumeUserChanged = from.bHCM6thTWSCMainPedestrianVolumeUserChanged;
            newApproach.approachScenario.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged = from.bHCM6thTWSCAdditionalPedestrianVolumeUserChanged;
            newApproach.approachScenario.iHCM2010TWSCMainYieldRate = from.iHCM2010TWSCMainYieldRate;
            newApproach.approachScenario.iHCM2010TWSCAdditionalYieldRate = from.iHCM2010TWSCAdditionalYieldRate;
            newApproach.approachScenario.iHCM6thTWSCMainYieldRate = from.iHCM6thTWSCMainYieldRate;
            newApproach.approachScenario.iHCM6thTWSCAdditionalYieldRate = from.iHCM6thTWSCAdditionalYieldRate;
            newApproach.approachScenario.bHCM2010TWSCMainYieldRateUserChanged = from.bHCM2010TWSCMainYieldRateUserChanged;
            newApproach.approachScenario.bHCM2010TWSCAdditionalYieldRateUserChanged = from.bHCM2010TWSCAdditionalYieldRateUserChanged;
            newApproach.approachScenario.bHCM6thTWSCMainYieldRateUserChanged = from.bHCM6thTWSCMainYieldRateUserChanged;
            newApproach.approachScenario.bHCM6thTWSCAdditionalYieldRateUserChanged = from.bHCM6thTWSCAdditionalYieldRateUserChanged;
            newApproach.approachScenario.bHCM2010TWSCMainPedestrianPlatooning = from.bHCM2010TWSCMainPedestrianPlatooning;
            newApproach.approachScenario.bHCM2010TWSCAdditionalPedestrianPlatooning = from.bHCM2010TWSCAdditionalPedestrianPlatooning;
            newApproach.approachScenario.bHCM6thTWSCMainPedestrianPlatooning = from.bHCM6thTWSCMainPedestrianPlatooning;
            newApproach.approachScenario.bHCM6thTWSCAdditionalPedestrianPlatooning = from.bHCM6thTWSCAdditionalPedestrianPlatooning;
            newApproach.approachScenario.bHCM2010TWSCMainPedestrianPlatooningUserChanged = from.bHCM2010TWSCMainPedestrianPlatooningUserChanged;
            newApproach.approachScenario.bHCM2010TWSCAdditionalPedestrianPlatooningUserChanged = from.bHCM2010TWSCAdditionalPedestrianPlatooningUserChanged;
            newApproach.approachScenario.bHCM6thTWSCMainPedestrianPlatooningUserChanged = from.bHCM6thTWSCMainPedestrianPlatooningUserChanged;
            newApproach.approachScenario.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged = from.bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged;
            newApproach.mApproachName = from.mApproachName;
            
            // HCM7th approach values are seeded from the legacy HCM6th fields. InitHCM7thApproach
            // reads only the legacy approach, so it sees the same values whether it runs before or
            // after the copies above.
            InitHCM7thApproach(newApproach.approachScenario, from);
            // As on export, the destination id copied at the top is replaced by the id of the
            // legacy approach's owning node, which must be a V10.TCNode.
            newApproach.mAppDestinNodeId = ((V10.TCNode)from.mApproachNode).mNodeId;

            // Lane groups are imported for directions LN_U_TURN through LN_RIGHT_TURN_2, with the
            // new approach as owner. Each V12 slot goes through FreeAndNil and is refilled only
            // when the legacy slot is non-null.
            for (lNodeGroupIndex = DirectionEnum.LN_U_TURN; lNodeGroupIndex <= DirectionEnum.LN_RIGHT_TURN_2; lNodeGroupIndex++)
            {
                DelphiFunctions.FreeAndNil(ref newApproach.lngrps[(int)lNodeGroupIndex]);
                if (from.lngrps[(int)lNodeGroupIndex] != null)
                {
                    newApproach.lngrps[(int)lNodeGroupIndex] = (TCLaneGroup)ImportFromLegacyLaneGroup(newApproach, from.lngrps[(int)lNodeGroupIndex]);
                }
            }
            return newApproach;
        }

        /// <summary>
        /// Builds a V10 lane group under the given legacy approach and copies the V12 group's
        /// fields and laneGroupScenario values into it. Arrays keyed by direction or by 1 to 9
        /// shift down by one, while protected/permitted arrays keep their index. The five detectors
        /// are cloned and converted. No child objects are created, so the recursion ends here.
        /// </summary>
        V10.TBaseClass ExportToLegacyLaneGroup(V10.TBaseClass legacyLGApproach, TBaseClass newLG)
        {
            var to = (TCLaneGroup)newLG;
            // firstUsedDirection serves only as the loop variable for the shared volume copy.
            DirectionEnum firstUsedDirection = DirectionEnum.LN_NONE;
            int tarvInd = 0;
            SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
            // The legacy lane group class comes from fixed slot 4 of the V10 table.
            // Convert.ToInt32(...).GetType() is simply typeof(int), so the lookup wants a
            // constructor taking the owning approach, the network and an int, and the direction is
            // passed as that int.
            var legacyLG = (V10.TCLaneGroup)(V10.TBaseClass)V10.TCNetwork.classrefs[4].GetConstructor(new Type[] { legacyLGApproach.GetType(), legacyNetwork.GetType(), Convert.ToInt32(to.mLaneGroupDirection).GetType() }).Invoke(new object[] { legacyLGApproach, legacyNetwork, (int)to.mLaneGroupDirection });

            legacyLG.mLaneGroupNodeId = to.mLaneGroupNodeId;
            legacyLG.mLaneGroupApproachId = to.mLaneGroupApproachId;
            legacyLG.mLaneGroupDirection = to.mLaneGroupDirection;
            legacyLG.mDestinationNodeId = to.mDestinationNodeId;
            legacyLG.mDestinationApproachId = to.mDestinationApproachId;
            // Volumes, parking, bus stops and other per-scenario values come from
            // laneGroupScenario. Lane count, width and detector positions come from the lane group
            // itself.
            legacyLG.mLaneGroupVolume = to.laneGroupScenario.mLaneGroupVolume;
            legacyLG.mBusStops = to.laneGroupScenario.mBusStops;
            legacyLG.mLaneGroupConflictPeds = to.laneGroupScenario.mLaneGroupConflictPeds;
            legacyLG.mIsParking = to.laneGroupScenario.mIsParking;
            legacyLG.mParkingNumber = to.laneGroupScenario.mParkingNumber;
            legacyLG.mHeavyVehicles = to.laneGroupScenario.mHeavyVehicles;
            legacyLG.mPHFAdjustedVol = to.laneGroupScenario.mPHFAdjustedVol;
            legacyLG.mLGConflictingBicycles = to.laneGroupScenario.mLGConflictingBicycles;
            // Shared volumes are keyed by direction in V12 and by direction minus one in the
            // legacy array. For each direction from LN_U_TURN through LN_RIGHT_TURN_2, the value
            // lands one slot lower.
            for (firstUsedDirection = DirectionEnum.LN_U_TURN; firstUsedDirection <= DirectionEnum.LN_RIGHT_TURN_2; firstUsedDirection++)
                legacyLG.mAssignedSharedVolumes[(byte)firstUsedDirection - 1] = to.laneGroupScenario.mAssignedSharedVolumes[(int)firstUsedDirection];
            legacyLG.mLaneGroupLanesNumber = to.mLaneGroupLanesNumber;
            legacyLG.mLaneWidth = to.mLaneWidth;
            legacyLG.mIsSharedBySettings = to.mIsSharedBySettings;
            // Field names differ here: V12 mIdealSatFlow pairs with legacy mIdealFlow. Further
            // down, FSatFlowRateProt pairs with mSatFlowRateProt and FSatFlowRatePerm with
            // mSatFlowRatePerm. ImportFromLegacyLaneGroup uses the same pairs in reverse.
            legacyLG.mIdealFlow = to.laneGroupScenario.mIdealSatFlow;
            legacyLG.mLeadingDetectorPositionPlusSize = to.mLeadingDetectorPositionPlusSize;
            legacyLG.mTrailingDetectorPosition = to.mTrailingDetectorPosition;
            // Left-turn factors are indexed by protected/permitted type on both sides with no
            // shift, from SIM_PROTECTED through SIM_PERMITTED.
            for (protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED; protPerm <= SIM_ProtPermPhaseType.SIM_PERMITTED; protPerm++)
                legacyLG.mFfLT1000[(int)protPerm] = to.mFfLT1000[(int)protPerm];
            legacyLG.mTurnSpeed = to.laneGroupScenario.mTurnSpeed;
            legacyLG.mPeakHourFactor = to.laneGroupScenario.mPeakHourFactor;
            legacyLG.growthFactor = to.laneGroupScenario.growthFactor;
            legacyLG.mLaneGroupDelay = to.mLaneGroupDelay;
            legacyLG.stops = to.stops;
            legacyLG.vehsCutoff = to.vehsCutoff;
            legacyLG.lostTime10 = to.laneGroupScenario.lostTime10;
            // Control phase ids are two-dimensional. Each protected/permitted row is read with
            // GetRow and written with SetRow, so a whole row moves in one step.
            for (protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED; protPerm <= SIM_ProtPermPhaseType.SIM_PERMITTED; protPerm++)
                legacyLG.mControlPhaseIds.SetRow((int)protPerm, to.laneGroupScenario.mControlPhaseIds.GetRow((int)protPerm));
            // Weight factors and source volumes shift from V12 indexes 1 to 9 down to legacy 0 to
            // 8, with no cast applied.
            for (tarvInd = 1; tarvInd <= 9; tarvInd++)
                legacyLG.wtFact[tarvInd - 1] = to.laneGroupScenario.wtFact[tarvInd];
            for (tarvInd = 1; tarvInd <= 9; tarvInd++)
                legacyLG.fromVol[tarvInd - 1] = to.laneGroupScenario.fromVol[tarvInd];
            // Clone gives the legacy group its own int array, so later edits to either model's
            // extend-phase block do not appear in the other.
            legacyLG.mExtendPhaseIdsBlock = (int[])to.laneGroupScenario.mExtendPhaseIdsBlock.Clone();
            // The V12 switch phase is numeric and is cast to DirectionEnum for the legacy field;
            // ImportFromLegacyLaneGroup casts it back to int.
            legacyLG.mLGSwitchPhase = (DirectionEnum)to.laneGroupScenario.mLGSwitchPhase;
            legacyLG.mLaneUtilFactorOv = to.mLaneUtilFactorOv;
            legacyLG.mFfRT1000 = to.mFfRT1000;
            legacyLG.FFRT1000Perm = to.FFRT1000Perm;
            legacyLG.mSatFlowRateProt = to.laneGroupScenario.FSatFlowRateProt;
            legacyLG.mSatFlowRatePerm = to.laneGroupScenario.FSatFlowRatePerm;
            legacyLG.mSatFlowRateRTOR = to.mSatFlowRateRTOR;
            legacyLG.mFheadwayFact = to.mFheadwayFact;
            legacyLG.mLGTotalVolume = to.laneGroupScenario.mLGTotalVolume;
            legacyLG.mNoRTOR = to.mNoRTOR;
            legacyLG.cOldRightChannel = to.cOldRightChannel;
            legacyLG.FRPB = to.FRPB;
            legacyLG.FLPB = to.FLPB;
            legacyLG.FTC = to.laneGroupScenario.FTC;
            legacyLG.FTF = to.laneGroupScenario.FTF;
            legacyLG.blockDelay = to.blockDelay;
            legacyLG.mLaneGroupAlignment = to.mLaneGroupAlignment;
            legacyLG.mEnterBlockedIntersection = to.mEnterBlockedIntersection;
            legacyLG.FPercShared = to.laneGroupScenario.FPercShared;
            legacyLG.mDetectsNumber = to.mDetectsNumber;
            legacyLG.DetectTemplate = to.DetectTemplate;

            // All five detector slots, 0 to 4, are copied whatever mDetectsNumber says, and each
            // must be non-null because Clone is called on it. The clone is cast to DetectInfo and
            // then converted to LegacyDetectInfo.
            for (var i = 0; i <= 4; i++)
                legacyLG.mLaneGroupDetects[i] = (LegacyDetectInfo)(DetectInfo)to.mLaneGroupDetects[i].Clone();

            legacyLG.mLostTimeAdjust = to.laneGroupScenario.mLostTimeAdjust;
            legacyLG.mIsFlashingYellowArrow = to.mIsFlashingYellowArrow;
            legacyLG.mInitialQueue = to.laneGroupScenario.mInitialQueue;
            // HCM platoon, RTOR, right-turn influence and TWSC headway values are copied for both
            // the HCM2010 and HCM6th sets; no HCM7th value is written to the legacy group.
            legacyLG.mHCMPlatoonRatioDiff = to.laneGroupScenario.mHCMPlatoonRatioDiff;
            legacyLG.mHCM2010RTORVolume = to.laneGroupScenario.mHCM2010RTORVolume;
            legacyLG.mHCM2010BlockageTimeOrPlatoonRatio = to.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio;
            legacyLG.mHCM2010FlagDidUserChangeValue = to.laneGroupScenario.mHCM2010FlagDidUserChangeValue;
            legacyLG.mUpstreamFilteringFactor = to.laneGroupScenario.mUpstreamFilteringFactor;
            legacyLG.mStartUpLostTimeDiff = to.laneGroupScenario.mStartUpLostTimeDiff;
            legacyLG.mHCM2010RightTurnLaneInfluence = to.laneGroupScenario.mHCM2010RightTurnLaneInfluence;
            legacyLG.mHCM2010RightTurnLaneInfluence_DidUserChange = to.laneGroupScenario.mHCM2010RightTurnLaneInfluence_DidUserChange;
            legacyLG.mHCM2010TWSC_CriticalHeadway = to.laneGroupScenario.mHCM2010TWSC_CriticalHeadway;
            legacyLG.mHCM2010TWSC_UserChangedCriticalHeadway = to.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway;
            legacyLG.mHCM2010TWSC_CriticalHeadwayStage1 = to.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1;
            legacyLG.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 = to.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1;
            legacyLG.mHCM2010TWSC_CriticalHeadwayStage2 = to.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2;
            legacyLG.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 = to.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2;
            legacyLG.mHCM2010TWSC_FollowUpHeadway = to.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway;
            legacyLG.mHCM2010TWSC_UserChangedFollowUpHeadway = to.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway;
            legacyLG.mHCM6thInitialQueue = to.laneGroupScenario.mHCM6thInitialQueue;
            legacyLG.mHCM6thPlatoonRatioDiff = to.laneGroupScenario.mHCM6thPlatoonRatioDiff;
            legacyLG.mHCM6thRTORVolume = to.laneGroupScenario.mHCM6thRTORVolume;
            legacyLG.mHCM6thBlockageTimeOrPlatoonRatio = to.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio;
            legacyLG.mHCM6thFlagDidUserChangeValue = to.laneGroupScenario.mHCM6thFlagDidUserChangeValue;
            legacyLG.mHCM6thUpstreamFilteringFactor = to.laneGroupScenario.mHCM6thUpstreamFilteringFactor;
            legacyLG.mHCM6thStartUpLostTimeDiff = to.laneGroupScenario.mHCM6thStartUpLostTimeDiff;
            legacyLG.mHCM6thRightTurnLaneInfluence = to.laneGroupScenario.mHCM6thRightTurnLaneInfluence;
            legacyLG.mHCM6thRightTurnLaneInfluence_DidUserChange = to.laneGroupScenario.mHCM6thRightTurnLaneInfluence_DidUserChange;
            legacyLG.mHCM6thTWSC_CriticalHeadway = to.laneGroupScenario.mHCM6thTWSC_CriticalHeadway;
            legacyLG.mHCM6thTWSC_UserChangedCriticalHeadway = to.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway;
            legacyLG.mHCM6thTWSC_CriticalHeadwayStage1 = to.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1;
            legacyLG.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = to.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
            legacyLG.mHCM6thTWSC_CriticalHeadwayStage2 = to.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2;
            legacyLG.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = to.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
            legacyLG.mHCM6thTWSC_FollowUpHeadway = to.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway;
            legacyLG.mHCM6thTWSC_UserChangedFollowUpHeadway = to.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway;
            legacyLG.mHCM6thUnsigDelayChooseToInclude = to.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude;
            legacyLG.mHCM6thIntUnsigDelayN = to.laneGroupScenario.mHCM6thIntUnsigDelayN;
            legacyLG.mHCM6thNumberOfLanesOpenDuringWorkZone = to.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone;
            // The development volume is the last field copied before the group is handed back to
            // ExportToLegacyApproach for its direction slot.
            legacyLG.iTIADevelopmentVolume = to.laneGroupScenario.iTIADevelopmentVolume;

            return legacyLG;
        }

        /// <summary>
        /// Mirror of ExportToLegacyLaneGroup. It builds the V12 group under the given V12 approach
        /// and copies legacy fields back with the index shifts reversed. It clones the extend-phase
        /// block and the detectors, then finishes by seeding the HCM7th values.
        /// </summary>
        TBaseClass ImportFromLegacyLaneGroup(TBaseClass newLGApproach, V10.TBaseClass legacyLG)
        {
            DirectionEnum firstUsedDirection = DirectionEnum.LN_NONE;
            int tarvInd = 0;
            SIM_ProtPermPhaseType protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
            var from = (V10.TCLaneGroup)legacyLG;
            // The class slot comes from the legacy group's object type, passed through
            // GetObjectType, minus 2. The constructor takes the owning approach and the network,
            // and the direction is assigned below instead of passed in.
            var newLG = (TCLaneGroup)NetworkObjectFactory.Of(net).ClassRefs[(byte)GetObjectType(from.objectType()) - 2]
                .GetConstructor(new Type[] { newLGApproach.GetType(), net.GetType() }).Invoke(new object[] { newLGApproach, net });

            newLG.mLaneGroupNodeId = from.mLaneGroupNodeId;
            newLG.mLaneGroupApproachId = from.mLaneGroupApproachId;
            // Convert.ToInt32 turns the legacy direction into an int, which is then cast to
            // DirectionEnum. A number with no DirectionEnum member is kept as an unnamed enum
            // value rather than rejected.
            newLG.mLaneGroupDirection = (DirectionEnum)Convert.ToInt32(from.mLaneGroupDirection);
            newLG.mDestinationNodeId = from.mDestinationNodeId;
            newLG.mDestinationApproachId = from.mDestinationApproachId;
            newLG.laneGroupScenario.mLaneGroupVolume = from.mLaneGroupVolume;
            newLG.laneGroupScenario.mBusStops = from.mBusStops;
            newLG.laneGroupScenario.mLaneGroupConflictPeds = from.mLaneGroupConflictPeds;
            newLG.laneGroupScenario.mIsParking = from.mIsParking;
            newLG.laneGroupScenario.mParkingNumber = from.mParkingNumber;
            newLG.laneGroupScenario.mHeavyVehicles = from.mHeavyVehicles;
            newLG.laneGroupScenario.mPHFAdjustedVol = from.mPHFAdjustedVol;
            newLG.laneGroupScenario.mLGConflictingBicycles = from.mLGConflictingBicycles;
            // The legacy shared volume at "direction minus one" fills the V12 slot at the
            // direction itself, for LN_U_TURN through LN_RIGHT_TURN_2.
            for (firstUsedDirection = DirectionEnum.LN_U_TURN; firstUsedDirection <= DirectionEnum.LN_RIGHT_TURN_2; firstUsedDirection++)
                newLG.laneGroupScenario.mAssignedSharedVolumes[(int)firstUsedDirection] = from.mAssignedSharedVolumes[(byte)firstUsedDirection - 1];
            newLG.mLaneGroupLanesNumber = from.mLaneGroupLanesNumber;
            newLG.mLaneWidth = from.mLaneWidth;
            newLG.mIsSharedBySettings = from.mIsSharedBySettings;
            // The renamed pair reversed: legacy mIdealFlow feeds V12 mIdealSatFlow.
            newLG.laneGroupScenario.mIdealSatFlow = from.mIdealFlow;
            newLG.mLeadingDetectorPositionPlusSize = from.mLeadingDetectorPositionPlusSize;
            newLG.mTrailingDetectorPosition = from.mTrailingDetectorPosition;
            for (protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED; protPerm <= SIM_ProtPermPhaseType.SIM_PERMITTED; protPerm++)
                newLG.mFfLT1000[(int)protPerm] = from.mFfLT1000[(int)protPerm];
            newLG.laneGroupScenario.mTurnSpeed = from.mTurnSpeed;
            newLG.laneGroupScenario.mPeakHourFactor = from.mPeakHourFactor;
            newLG.laneGroupScenario.growthFactor = from.growthFactor;
            newLG.mLaneGroupDelay = from.mLaneGroupDelay;
            newLG.stops = from.stops;
            newLG.vehsCutoff = from.vehsCutoff;
            newLG.laneGroupScenario.lostTime10 = from.lostTime10;
            for (protPerm = SIM_ProtPermPhaseType.SIM_PROTECTED; protPerm <= SIM_ProtPermPhaseType.SIM_PERMITTED; protPerm++)
                newLG.laneGroupScenario.mControlPhaseIds.SetRow((int)protPerm, from.mControlPhaseIds.GetRow((int)protPerm));
            // Legacy 0 to 8 fill V12 1 to 9 for both weight factors and source volumes; V12 slot 0
            // is not written.
            for (tarvInd = 1; tarvInd <= 9; tarvInd++)
                newLG.laneGroupScenario.wtFact[tarvInd] = from.wtFact[tarvInd - 1];
            for (tarvInd = 1; tarvInd <= 9; tarvInd++)
                newLG.laneGroupScenario.fromVol[tarvInd] = from.fromVol[tarvInd - 1];
            // The V12 scenario gets a fresh copy of the legacy array, so it shares nothing with
            // legacyNetwork, which Dispose later frees.
            newLG.laneGroupScenario.mExtendPhaseIdsBlock = (int[])from.mExtendPhaseIdsBlock.Clone();
            // The legacy DirectionEnum switch phase is stored as its int value.
            newLG.laneGroupScenario.mLGSwitchPhase = (int)from.mLGSwitchPhase;
            newLG.mLaneUtilFactorOv = from.mLaneUtilFactorOv;
            newLG.mFfRT1000 = from.mFfRT1000;
            newLG.FFRT1000Perm = from.FFRT1000Perm;
            newLG.laneGroupScenario.FSatFlowRateProt = from.mSatFlowRateProt;
            newLG.laneGroupScenario.FSatFlowRatePerm = from.mSatFlowRatePerm;
            newLG.mSatFlowRateRTOR = from.mSatFlowRateRTOR;
            newLG.mFheadwayFact = from.mFheadwayFact;
            newLG.laneGroupScenario.mLGTotalVolume = from.mLGTotalVolume;
            newLG.mNoRTOR = from.mNoRTOR;
            newLG.cOldRightChannel = from.cOldRightChannel;
            newLG.FRPB = from.FRPB;
            newLG.FLPB = from.FLPB;
            newLG.laneGroupScenario.FTC = from.FTC;
            newLG.laneGroupScenario.FTF = from.FTF;
            newLG.blockDelay = from.blockDelay;
            newLG.mLaneGroupAlignment = from.mLaneGroupAlignment;
            newLG.mEnterBlockedIntersection = from.mEnterBlockedIntersection;
            newLG.laneGroupScenario.FPercShared = from.FPercShared;
            newLG.mDetectsNumber = from.mDetectsNumber;
            newLG.DetectTemplate = from.DetectTemplate;

            // The five legacy detectors, 0 to 4, are cloned into the V12 group regardless of
            // mDetectsNumber. Each legacy slot must be non-null, and its clone must be a
            // DetectInfo for the cast to succeed.
            for (var i = 0; i <= 4; i++)
                newLG.mLaneGroupDetects[i] = (DetectInfo)from.mLaneGroupDetects[i].Clone();

            newLG.laneGroupScenario.mLostTimeAdjust = from.mLostTimeAdjust;
            newLG.mIsFlashingYellowArrow = from.mIsFlashingYellowArrow;
            newLG.laneGroupScenario.mInitialQueue = from.mInitialQueue;
            newLG.laneGroupScenario.mHCMPlatoonRatioDiff = from.mHCMPlatoonRatioDiff;
            newLG.laneGroupScenario.mHCM2010RTORVolume = from.mHCM2010RTORVolume;
            newLG.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = from.mHCM2010BlockageTimeOrPlatoonRatio;
            newLG.laneGroupScenario.mHCM2010FlagDidUserChangeValue = from.mHCM2010FlagDidUserChangeValue;
            newLG.laneGroupScenario.mUpstreamFilteringFactor = from.mUpstreamFilteringFactor;
            newLG.laneGroupScenario.mStartUpLostTimeDiff = from.mStartUpLostTimeDiff;
            newLG.laneGroupScenario.mHCM2010RightTurnLaneInfluence = from.mHCM2010RightTurnLaneInfluence;
            newLG.laneGroupScenario.mHCM2010RightTurnLaneInfluence_DidUserChange = from.mHCM2010RightTurnLaneInfluence_DidUserChange;
            newLG.laneGroupScenario.mHCM2010TWSC_CriticalHeadway = from.mHCM2010TWSC_CriticalHeadway;
            newLG.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway = from.mHCM2010TWSC_UserChangedCriticalHeadway;
            newLG.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 = from.mHCM2010TWSC_CriticalHeadwayStage1;
            newLG.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 = from.mHCM2010TWSC_UserChangedCriticalHeadwayStage1;
            newLG.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 = from.mHCM2010TWSC_CriticalHeadwayStage2;
            newLG.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 = from.mHCM2010TWSC_UserChangedCriticalHeadwayStage2;
            newLG.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway = from.mHCM2010TWSC_FollowUpHeadway;
            newLG.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway = from.mHCM2010TWSC_UserChangedFollowUpHeadway;
            newLG.laneGroupScenario.mHCM6thInitialQueue = from.mHCM6thInitialQueue;
            newLG.laneGroupScenario.mHCM6thPlatoonRatioDiff = from.mHCM6thPlatoonRatioDiff;
            newLG.laneGroupScenario.mHCM6thRTORVolume = from.mHCM6thRTORVolume;
            newLG.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio = from.mHCM6thBlockageTimeOrPlatoonRatio;
            newLG.laneGroupScenario.mHCM6thFlagDidUserChangeValue = from.mHCM6thFlagDidUserChangeValue;
            newLG.laneGroupScenario.mHCM6thUpstreamFilteringFactor = from.mHCM6thUpstreamFilteringFactor;
            newLG.laneGroupScenario.mHCM6thStartUpLostTimeDiff = from.mHCM6thStartUpLostTimeDiff;
            newLG.laneGroupScenario.mHCM6thRightTurnLaneInfluence = from.mHCM6thRightTurnLaneInfluence;
            newLG.laneGroupScenario.mHCM6thRightTurnLaneInfluence_DidUserChange = from.mHCM6thRightTurnLaneInfluence_DidUserChange;
            newLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadway = from.mHCM6thTWSC_CriticalHeadway;
            newLG.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway = from.mHCM6thTWSC_UserChangedCriticalHeadway;
            newLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 = from.mHCM6thTWSC_CriticalHeadwayStage1;
            newLG.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = from.mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
            newLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 = from.mHCM6thTWSC_CriticalHeadwayStage2;
            newLG.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = from.mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
            newLG.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway = from.mHCM6thTWSC_FollowUpHeadway;
            newLG.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway = from.mHCM6thTWSC_UserChangedFollowUpHeadway;
            newLG.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude = from.mHCM6thUnsigDelayChooseToInclude;
            newLG.laneGroupScenario.mHCM6thIntUnsigDelayN = from.mHCM6thIntUnsigDelayN;
            newLG.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone = from.mHCM6thNumberOfLanesOpenDuringWorkZone;
            newLG.laneGroupScenario.iTIADevelopmentVolume = from.iTIADevelopmentVolume;

            // HCM7th values are seeded last, after every HCM2010 and HCM6th copy, and the new
            // group goes back to ImportFromLegacyApproach for its direction slot.
            InitHCM7thLaneGroup(newLG.laneGroupScenario, from);
            return newLG;
        }

        /// <summary>
        /// Builds a V10 time plan from a V12 one. It copies scalar settings and the node id list,
        /// shifts ring and barrier layout arrays from 1-based to 0-based, and converts enum and set
        /// values through text. It then exports phases 1 to 32 through ExportToLegacyPhase.
        /// ExportToLegacy calls it once per plan, for the node listed first in FNodeIDs.
        /// </summary>
        V10.TBaseClass ExportToLegacyTimePlan(TBaseClass newTimePlan)
        {
            int tarvInd = 0;
            int phaseNumber = 0;
            SIM_PedHoldEnum phaseIndex = SIM_PedHoldEnum.PED_PHASE;
            var plan = (TCTimePlan)newTimePlan;
            // The legacy plan class is fixed slot 9 of the V10 table. Its constructor takes the
            // network twice and an int, here 0, and the plan's own values are filled in
            // afterwards.
            var legacyPlan = (V10.TCTimePlan)(V10.TBaseClass)V10.TCNetwork.classrefs[9].GetConstructor(
                new Type[] { legacyNetwork.GetType(), legacyNetwork.GetType(), ((int)0).GetType() })
                .Invoke(new object[] { legacyNetwork, legacyNetwork, 0 });
            // The plan's network reference is set to legacyNetwork explicitly, whatever the
            // constructor stored.
            legacyPlan.mTimePlanNet = legacyNetwork;
            legacyPlan.FNodeCount = plan.FNodeCount;
            // FNodeIDs has eight entries, 0 to 7, copied with the same index on both sides. Entry
            // 0 decides which node exports the plan in ExportToLegacy.
            for (tarvInd = 0; tarvInd <= 7; tarvInd++)
                legacyPlan.FNodeIDs[tarvInd] = plan.FNodeIDs[tarvInd];
            legacyPlan.mTimePlanControlType = (SIM_PlanControlTypeEnum)plan.timePlanScenario.mTimePlanControlType;
            // The bar/ring/position table is 4×4×4. V12 uses indexes 1 to 4 in every dimension and
            // the legacy array 0 to 3, so V12 [1,1,1] goes to legacy [0,0,0] and [4,4,4] to
            // [3,3,3]. Values are cast to DirectionEnum.
            for (var indexWWW = 1; indexWWW < 5; indexWWW++)
                for (var indexXXX = 1; indexXXX < 5; indexXXX++)
                    for (var indexYYY = 1; indexYYY < 5; indexYYY++)
                        legacyPlan.mTimePlaneBarRingPosPhases[indexWWW - 1, indexXXX - 1, indexYYY - 1] = (DirectionEnum)plan.timePlanScenario.mTimePlaneBarRingPosPhases[indexWWW, indexXXX, indexYYY];
            // The ring, barrier and position arrays each hold 32 phase entries, V12 1 to 32 going
            // to legacy 0 to 31.
            for (tarvInd = 1; tarvInd <= 32; tarvInd++)
                legacyPlan.mTimePlanRings[tarvInd - 1] = plan.timePlanScenario.mTimePlanRings[tarvInd];
            for (tarvInd = 1; tarvInd <= 32; tarvInd++)
                legacyPlan.mTimePlanBarriers[tarvInd - 1] = plan.timePlanScenario.mTimePlanBarriers[tarvInd];
            for (tarvInd = 1; tarvInd <= 32; tarvInd++)
                legacyPlan.mTimePlanPhasePosn[tarvInd - 1] = plan.timePlanScenario.mTimePlanPhasePosn[tarvInd];
            // Four ring reference phases go from V12 1 to 4 to legacy 0 to 3 and are cast to
            // DirectionEnum.
            for (tarvInd = 1; tarvInd <= 4; tarvInd++)
                legacyPlan.mRingsRefPhaseIds[tarvInd - 1] = (DirectionEnum)plan.timePlanScenario.mRingsRefPhaseIds[tarvInd];
            legacyPlan.mTimePlanCycle = plan.timePlanScenario.mTimePlanCycle;
            legacyPlan.RefPos = plan.timePlanScenario.RefPos;
            legacyPlan.mTimePlanIsLocked = plan.timePlanScenario.mTimePlanIsLocked;
            legacyPlan.mFirstNodeIsMaster = plan.mFirstNodeIsMaster;
            // The pedestrian and hold phase tables move a row at a time, one row per
            // SIM_PedHoldEnum value from PED_PHASE through HOLD_PHASE.
            for (phaseIndex = SIM_PedHoldEnum.PED_PHASE; phaseIndex <= SIM_PedHoldEnum.HOLD_PHASE; phaseIndex++)
                legacyPlan.mTimePlanPedHoldPhases.SetRow((int)phaseIndex, plan.timePlanScenario.mTimePlanPedHoldPhases.GetRow((int)phaseIndex));
            legacyPlan.mTimePlanMainStreetOrientation = plan.timePlanScenario.mTimePlanMainStreetOrientation;
            // The sequence plan set is written to text with SetToString, parsed back with
            // StringToSet, and packed into the legacy byte with ToByte. ImportFromLegacyTimePlan
            // reverses this, starting from SetOf.FromInt32.
            legacyPlan.SequencePlan = TConversions.StringToSet<sSequencePlanEnum>(TConversions.SetToString<sSequencePlanEnum>(plan.timePlanScenario.SequencePlan)).ToByte();
            legacyPlan.mNaturalCycle = plan.timePlanScenario.mNaturalCycle;
            // The yield point is passed through its text form with EnumerationToString and
            // StringToEnumeration rather than cast.
            legacyPlan.YieldPoint = TConversions.StringToEnumeration<eYieldPoint>(TConversions.EnumerationToString<eYieldPoint>(plan.timePlanScenario.YieldPoint));
            legacyPlan.mFlashingYellowArrowBits = plan.timePlanScenario.mFlashingYellowArrowBits;
            legacyPlan.mFlashDontWalk = plan.timePlanScenario.mFlashDontWalk;
            legacyPlan.mStopInWalk = plan.timePlanScenario.mStopInWalk;
            // Phases sit at indexes 1 to 32 in both models, with no shift, and the new legacy plan
            // is their owner. A legacy slot is refilled only when the V12 scenario has a phase
            // there.
            for (phaseNumber = 1; phaseNumber <= 32; phaseNumber++)
            {
                DelphiFunctions.FreeAndNil(ref legacyPlan.mTimePlanPhases[phaseNumber]);
                if (plan.timePlanScenario.mTimePlanPhases[phaseNumber] != null)
                {
                    legacyPlan.mTimePlanPhases[phaseNumber] = (V10.TCPhase)ExportToLegacyPhase(legacyPlan, plan.timePlanScenario.mTimePlanPhases[phaseNumber]);
                }
            }
            // The four tpsReport entries keep indexes 1 to 4 on both sides, unlike the shifted
            // ring arrays.
            for (tarvInd = 1; tarvInd <= 4; tarvInd++)
                legacyPlan.tpsReport[tarvInd] = plan.timePlanScenario.tpsReport[tarvInd];
            return legacyPlan;
        }

        /// <summary>
        /// Mirror of ExportToLegacyTimePlan. It builds the V12 plan from the factory table and
        /// points it at net. It shifts the legacy 0-based layout arrays back to 1-based ones, then
        /// imports phases 1 to 32 into the plan's timePlanScenario.
        /// </summary>
        TBaseClass ImportFromLegacyTimePlan(V10.TBaseClass legacyTimePlan)
        {
            // circleSourceLaneIndex is only the loop index for the plan's arrays.
            int circleSourceLaneIndex = 0;
            int index = 0;
            int phaseNumber = 0;
            SIM_PedHoldEnum phaseIndex = SIM_PedHoldEnum.PED_PHASE;
            var from = (V10.TCTimePlan)legacyTimePlan;
            // The class slot comes from the legacy plan's object type, passed through
            // GetObjectType, minus 2; the constructor takes the network twice and no id.
            var plan = (TCTimePlan)NetworkObjectFactory.Of(net).ClassRefs[(byte)GetObjectType(from.objectType()) - 2]
                .GetConstructor(new Type[] { net.GetType(), net.GetType() }).Invoke(new object[] { net, net });

            // The new plan is pointed at the V12 network being rebuilt.
            plan.mTimePlanNet = net;
            plan.FNodeCount = from.FNodeCount;
            for (circleSourceLaneIndex = 0; circleSourceLaneIndex <= 7; circleSourceLaneIndex++)
                plan.FNodeIDs[circleSourceLaneIndex] = from.FNodeIDs[circleSourceLaneIndex];
            plan.timePlanScenario.mTimePlanControlType = (SIM_PlanControlTypeEnum)from.mTimePlanControlType;
            // Legacy [0..3, 0..3, 0..3] fills V12 [1..4, 1..4, 1..4], and each DirectionEnum
            // becomes its int value.
            for (var indexZZZ = 1; indexZZZ < 5; indexZZZ++)
                for (var indexXXX = 1; indexXXX < 5; indexXXX++)
                    for (var indexYYY = 1; indexYYY < 5; indexYYY++)
                        plan.timePlanScenario.mTimePlaneBarRingPosPhases[indexZZZ, indexXXX, indexYYY] = (int)from.mTimePlaneBarRingPosPhases[indexZZZ - 1, indexXXX - 1, indexYYY - 1];
            for (circleSourceLaneIndex = 1; circleSourceLaneIndex <= 32; circleSourceLaneIndex++)
                plan.timePlanScenario.mTimePlanRings[circleSourceLaneIndex] = from.mTimePlanRings[circleSourceLaneIndex - 1];
            for (circleSourceLaneIndex = 1; circleSourceLaneIndex <= 32; circleSourceLaneIndex++)
                plan.timePlanScenario.mTimePlanBarriers[circleSourceLaneIndex] = from.mTimePlanBarriers[circleSourceLaneIndex - 1];
            for (circleSourceLaneIndex = 1; circleSourceLaneIndex <= 32; circleSourceLaneIndex++)
                plan.timePlanScenario.mTimePlanPhasePosn[circleSourceLaneIndex] = from.mTimePlanPhasePosn[circleSourceLaneIndex - 1];
            for (circleSourceLaneIndex = 1; circleSourceLaneIndex <= 4; circleSourceLaneIndex++)
                plan.timePlanScenario.mRingsRefPhaseIds[circleSourceLaneIndex] = (int)from.mRingsRefPhaseIds[circleSourceLaneIndex - 1];
            plan.timePlanScenario.mTimePlanCycle = from.mTimePlanCycle;
            plan.timePlanScenario.RefPos = from.RefPos;
            plan.timePlanScenario.mTimePlanIsLocked = from.mTimePlanIsLocked;
            plan.mFirstNodeIsMaster = from.mFirstNodeIsMaster;
            for (phaseIndex = SIM_PedHoldEnum.PED_PHASE; phaseIndex <= SIM_PedHoldEnum.HOLD_PHASE; phaseIndex++)
                plan.timePlanScenario.mTimePlanPedHoldPhases.SetRow((int)phaseIndex, from.mTimePlanPedHoldPhases.GetRow((int)phaseIndex));
            plan.timePlanScenario.mTimePlanMainStreetOrientation = from.mTimePlanMainStreetOrientation;
            // The legacy byte is unpacked with SetOf.FromInt32, then passed through SetToString
            // and StringToSet to produce the V12 set.
            plan.timePlanScenario.SequencePlan = TConversions.StringToSet<sSequencePlanEnum>(TConversions.SetToString<sSequencePlanEnum>(SetOf<sSequencePlanEnum>.FromInt32(from.SequencePlan)));
            // The yield point crosses through text, as on export.
            plan.timePlanScenario.YieldPoint = TConversions.StringToEnumeration<eYieldPoint>(TConversions.EnumerationToString<eYieldPoint>(from.YieldPoint));
            plan.timePlanScenario.mFlashingYellowArrowBits = from.mFlashingYellowArrowBits;
            plan.timePlanScenario.mNaturalCycle = from.mNaturalCycle;
            plan.timePlanScenario.mFlashDontWalk = from.mFlashDontWalk;
            plan.timePlanScenario.mStopInWalk = from.mStopInWalk;
            // Phases are imported into plan.timePlanScenario. ImportFromLegacyPhase receives the
            // plan and builds each phase under its scenario.
            for (phaseNumber = 1; phaseNumber <= 32; phaseNumber++)
            {
                DelphiFunctions.FreeAndNil(ref plan.timePlanScenario.mTimePlanPhases[phaseNumber]);
                if (from.mTimePlanPhases[phaseNumber] != null)
                {
                    plan.timePlanScenario.mTimePlanPhases[phaseNumber] = (TCPhase)ImportFromLegacyPhase(plan, from.mTimePlanPhases[phaseNumber]);
                }
            }
            // The tpsReport entries 1 to 4 are copied at the same index, as on export.
            for (index = 1; index <= 4; index++)
                plan.timePlanScenario.tpsReport[index] = from.tpsReport[index];
            return plan;
        }

        /// <summary>
        /// Builds a V10 phase under the given legacy plan and copies its timing, pedestrian and
        /// actuation values one to one. Min/max split and swappable have different names in the two
        /// models, and the recall mode is mapped by name.
        /// </summary>
        V10.TBaseClass ExportToLegacyPhase(V10.TBaseClass legacyPhaseTimePlan, TBaseClass newPhase)
        {
            var phase = (TCPhase)newPhase;
            // The legacy phase class is fixed slot 8 of the V10 table. The constructor takes the
            // owning legacy plan, the network and the phase id, and the id is also assigned again
            // just below.
            var legacyPhase = (V10.TCPhase)(V10.TBaseClass)V10.TCNetwork.classrefs[8].GetConstructor(
                new Type[] { legacyPhaseTimePlan.GetType(), legacyNetwork.GetType(), phase.mPhaseId.GetType() })
                .Invoke(new object[] { legacyPhaseTimePlan, legacyNetwork, phase.mPhaseId });

            legacyPhase.mPhaseId = phase.mPhaseId;
            legacyPhase.mPhaseMinGreen = phase.mPhaseMinGreen;
            // V12 fminSplit, fmaxSplit and fSwappable pair with legacy minSplit, maxSplit and
            // bSwappable.
            legacyPhase.minSplit = phase.fminSplit;
            legacyPhase.maxSplit = phase.fmaxSplit;
            legacyPhase.mPhaseOffset = phase.mPhaseOffset;
            legacyPhase.mPhaseYellowTime = phase.mPhaseYellowTime;
            legacyPhase.mPhaseAllRedtime = phase.mPhaseAllRedtime;
            legacyPhase.bSwappable = phase.fSwappable;
            legacyPhase.mVehicleExtension10 = phase.mVehicleExtension10;
            legacyPhase.mMinimumGap10 = phase.mMinimumGap10;
            legacyPhase.mTimeBeforeReduce = phase.mTimeBeforeReduce;
            legacyPhase.mTimeToReduce = phase.mTimeToReduce;
            // Recall is converted by name: the V12 value's ToString is parsed into the legacy
            // enum. For a name the legacy enum lacks, TryParse returns false and leaves the
            // default value, zero; the result is not checked. A value with no name prints as a
            // number, and TryParse accepts numeric strings, so it carries over as that number.
            Enum.TryParse(phase.mPhaseRecall.ToString(), out legacyPhase.mPhaseRecall);
            legacyPhase.mWalkTime = phase.mWalkTime;
            legacyPhase.mFlashDontWalkTime = phase.mFlashDontWalkTime;
            legacyPhase.nNumPeds = phase.nNumPeds;
            legacyPhase.mIsPedestrianPhase = phase.mIsPedestrianPhase;
            legacyPhase.mExtendedSplit = phase.mExtendedSplit;
            legacyPhase.mPhaseInhibitMax = phase.mPhaseInhibitMax;
            legacyPhase.mPhaseDualEntry = phase.mPhaseDualEntry;
            legacyPhase.maxReduceTr = phase.maxReduceTr;
            legacyPhase.maxExtendTr = phase.maxExtendTr;
            legacyPhase.mPhaseWeightDelay = phase.mPhaseWeightDelay;
            return legacyPhase;
        }

        /// <summary>
        /// Mirror of ExportToLegacyPhase, building the V12 phase from the factory table and copying
        /// the same fields back.
        /// </summary>
        TBaseClass ImportFromLegacyPhase(TBaseClass newPhaseTimePlan, V10.TBaseClass legacyPhase)
        {
            var from = (V10.TCPhase)legacyPhase;
            // The V12 phase constructor takes the plan's timePlanScenario and the network, so the
            // owner passed in must be a TCTimePlan or the cast throws. The class slot is the
            // legacy phase type, passed through GetObjectType, minus 2.
            var newPhase = (TCPhase)NetworkObjectFactory.Of(net).ClassRefs[(byte)GetObjectType(from.objectType()) - 2]
                .GetConstructor(new Type[] { ((TCTimePlan)newPhaseTimePlan).timePlanScenario.GetType(), net.GetType() }).Invoke(new object[] { ((TCTimePlan)newPhaseTimePlan).timePlanScenario, net });
            newPhase.mPhaseId = from.mPhaseId;
            newPhase.mPhaseMinGreen = from.mPhaseMinGreen;
            newPhase.fminSplit = from.minSplit;
            newPhase.fmaxSplit = from.maxSplit;
            newPhase.mPhaseOffset = from.mPhaseOffset;
            newPhase.mPhaseYellowTime = from.mPhaseYellowTime;
            newPhase.mPhaseAllRedtime = from.mPhaseAllRedtime;
            newPhase.fSwappable = from.bSwappable;
            newPhase.mVehicleExtension10 = from.mVehicleExtension10;
            newPhase.mMinimumGap10 = from.mMinimumGap10;
            newPhase.mTimeBeforeReduce = from.mTimeBeforeReduce;
            newPhase.mTimeToReduce = from.mTimeToReduce;
            // Recall is mapped back by name under the same TryParse rules: an unknown name leaves
            // the default zero value, and a numeric string parses to that number.
            Enum.TryParse(from.mPhaseRecall.ToString(), out newPhase.mPhaseRecall);
            newPhase.mWalkTime = from.mWalkTime;
            newPhase.mFlashDontWalkTime = from.mFlashDontWalkTime;
            newPhase.nNumPeds = from.nNumPeds;
            newPhase.mIsPedestrianPhase = from.mIsPedestrianPhase;
            newPhase.mExtendedSplit = from.mExtendedSplit;
            newPhase.mPhaseInhibitMax = from.mPhaseInhibitMax;
            newPhase.mPhaseDualEntry = from.mPhaseDualEntry;
            newPhase.maxReduceTr = from.maxReduceTr;
            newPhase.maxExtendTr = from.maxExtendTr;
            newPhase.mPhaseWeightDelay = from.mPhaseWeightDelay;
            return newPhase;
        }

        /// <summary>
        /// Takes the project's active network as the V12 side and creates a fresh legacy network
        /// from the project's model. Nothing is copied until ExportToLegacy or ImportFromLegacy is
        /// called.
        /// </summary>
        public V10Converter(TCProject aProject)
        {
            this.net = aProject.ActiveNetwork;
            legacyNetwork = new V10.TCNetwork(aProject.ProjectModel);
        }

        #region IDisposable Support
        private bool disposedValue = false; // Ловится избыточные вызовы

        /// <summary>
        /// Follows the standard dispose pattern. Only a call with disposing true frees the legacy
        /// network, and once disposedValue is set every later call does nothing. net came from the
        /// project and is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the converter's own legacy network is released, through FreeAndNil by
                    // reference.
                    DelphiFunctions.FreeAndNil(ref legacyNetwork);
                }
                disposedValue = true;
            }
        }

        // Этот код добавлен для правильной реализации шаблона высвобождаемого класса.
        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки выше, в методе Dispose(bool disposing).
            Dispose(true);
            // Tells the runtime not to finalize this object. The class declares no finalizer, so
            // this matters only for a derived class that adds one.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Rebuilds legacyNetwork from net. It clears it and copies network-wide values, many from
        /// networkScenario and some from the network or its project. It then exports every node
        /// with its approaches and lane groups, gives each legacy signal its time plan, and finally
        /// copies the detector templates.
        /// </summary>
        public void ExportToLegacy()
        {
            int tarvInd = 0;
            int nnn = 0;
            TCTimePlan ccPlan;
            V10.TCTimePlan oldPlan;
            SIM_MainStreetOrientationEnum mainStreetIndex = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH;
            SIM_MovementEnum moveType = SIM_MovementEnum.SIM_LEFT_MOVEMENT;
            var from = (TCNetwork)net;

            // The target is cleared before any value is copied; ImportFromLegacy does the same on
            // net.
            legacyNetwork.clear();
            legacyNetwork.mMaxNodeId = from.mMaxNodeId;
            // Values that V12 keeps per scenario are read through networkScenario, while values
            // such as vehicle length and the metric flag stay on the network itself. The legacy
            // network keeps all of them as flat fields.
            legacyNetwork.netCycle = from.networkScenario.netCycle;
            legacyNetwork.minCycle = from.networkScenario.minCycle;
            legacyNetwork.maxCycle = from.networkScenario.maxCycle;
            legacyNetwork.incrCycle = from.networkScenario.incrCycle;
            legacyNetwork.yellowTime = from.networkScenario.yellowTime;
            legacyNetwork.allRedTime = from.networkScenario.allRedTime;
            legacyNetwork.mingreen = from.networkScenario.mingreen;
            legacyNetwork.mTravelSpeed = from.networkScenario.mTravelSpeed;
            legacyNetwork.DefRefTo = from.networkScenario.DefRefTo;
            legacyNetwork.mVehLength = from.mVehLength;
            legacyNetwork.mIsMetric = from.mIsMetric;
            legacyNetwork.DefLostTime10 = from.networkScenario.DefLostTime10;
            // The default control value is cast to SIM_PlanControlTypeEnum by its numeric value.
            legacyNetwork.mDefaultControl = (SIM_PlanControlTypeEnum)from.networkScenario.mDefaultControl;
            legacyNetwork.DefaultDetectMax = from.networkScenario.DefaultDetectMax;
            legacyNetwork.DefaultDetectLast = from.networkScenario.DefaultDetectLast;
            legacyNetwork.DefaultMaxExt10 = from.networkScenario.DefaultMaxExt10;
            legacyNetwork.DefaultMinExt10 = from.networkScenario.DefaultMinExt10;
            legacyNetwork.DefaultTimeBefore = from.networkScenario.DefaultTimeBefore;
            legacyNetwork.DefaultTimeToReduce = from.networkScenario.DefaultTimeToReduce;
            legacyNetwork.DefaultWalk = from.networkScenario.DefaultWalk;
            legacyNetwork.DefaultDontWalk = from.networkScenario.DefaultDontWalk;
            legacyNetwork.OldUsePercentile = from.networkScenario.OldUsePercentile;
            legacyNetwork.DefHV = from.networkScenario.DefHV;
            legacyNetwork.mDefaultPeakHourFactor = from.networkScenario.mDefaultPeakHourFactor;
            legacyNetwork.DefPeds = from.networkScenario.DefPeds;
            legacyNetwork.DefWidth = from.DefWidth;
            legacyNetwork.mBaseSaturationFlowRate = from.networkScenario.mBaseSaturationFlowRate;
            legacyNetwork.mAttachedDXFOld = from.mAttachedDXFOld;
            legacyNetwork.mAttachedDXF = from.mAttachedDXF;
            legacyNetwork.aclLinkOld = from.aclLinkOld;
            legacyNetwork.crNode = from.crNode;
            legacyNetwork.crNodeU = from.crNodeU;
            legacyNetwork.crMapBackOld = from.crMapBackOld;
            legacyNetwork.htNames = from.htNames;
            legacyNetwork.aclNamesOld = from.aclNamesOld;
            legacyNetwork.bShowNames = from.bShowNames;
            legacyNetwork.widLink = from.widLink;
            legacyNetwork.mInrtersectionRadius = from.mInrtersectionRadius;
            legacyNetwork.radIntU = from.radIntU;
            legacyNetwork.mTimeSpaceHorzScale = from.mTimeSpaceHorzScale;
            legacyNetwork.mTimeSpaceVertScale = from.mTimeSpaceVertScale;
            // TSPercent is converted through its text form, as are the map and yield enums further
            // down. None of these export conversions is wrapped in a try, so one that throws ends
            // ExportToLegacy.
            legacyNetwork.TSPercent = TConversions.StringToEnumeration<eTSPercent>(TConversions.EnumerationToString<eTSPercent>(from.TSPercent));
            // The loop runs over the legacy array's length, so the V12 crTSFlow array must be at
            // least as long. ImportFromLegacy bounds the same copy by the V12 length instead.
            for (var index = 0; index < legacyNetwork.crTSFlow.Length; index++)
                legacyNetwork.crTSFlow[index] = from.crTSFlow[index];
            legacyNetwork.mFeetPer4Points = from.mFeetPer4Points;
            legacyNetwork.mNetMinX = from.mNetMinX;
            legacyNetwork.mNetMaxX = from.mNetMaxX;
            legacyNetwork.mNetMinY = from.mNetMinY;
            legacyNetwork.mNetMaxY = from.mNetMaxY;
            legacyNetwork.mNetworkScreenPoint = from.mNetworkScreenPoint;
            // The sample-file flag lives on the V12 project, so the network's project is cast to
            // TCProject to read it.
            legacyNetwork.mSampleFileFlag = ((TCProject)from.project).mSampleFileFlag;
            legacyNetwork.dataCurPage = from.dataCurPage;
            // dataTime is narrowed to short for the legacy field; ImportFromLegacy assigns it back
            // without a cast.
            legacyNetwork.dataTime = (short)from.networkScenario.dataTime;
            legacyNetwork.dataTimeFrom = from.networkScenario.dataTimeFrom;
            legacyNetwork.dataTimeTo = from.networkScenario.dataTimeTo;
            legacyNetwork.dataDOW = from.networkScenario.dataDOW;
            legacyNetwork.dataListBy = (sListByEnum)from.networkScenario.dataListBy;
            legacyNetwork.dataPercentile = from.networkScenario.dataPercentile;
            legacyNetwork.dataTiming = (SIM_ReportType_FixedActuated)from.networkScenario.dataTiming;
            legacyNetwork.minSplitThru = from.networkScenario.minSplitThru;
            legacyNetwork.minSplit = from.networkScenario.minSplit;
            legacyNetwork.mNetworkCurZone = from.mNetworkCurZone;
            legacyNetwork.defgrowth = from.networkScenario.Defgrowth;
            // The time-space show options set is packed into a short with ToShort; import unpacks
            // it with SetOf.FromInt32.
            legacyNetwork.TSShowOptions = from.TSShowOptions.ToShort();
            legacyNetwork.mNetworkFileVersion = from.mNetworkFileVersion;
            legacyNetwork.DefNumPeds = from.networkScenario.DefNumPeds;
            legacyNetwork.ver32 = from.ver32;
            legacyNetwork.bMOEsCalced40 = from.bMOEsCalced40;
            legacyNetwork.coBefore10 = from.coBefore10;
            legacyNetwork.coDuration10 = from.coDuration10;
            legacyNetwork.dataDateDisp = from.networkScenario.dataDateDisp;
            legacyNetwork.dataTimeDisp = from.networkScenario.dataTimeDisp;
            // V12 defSpeed has three leading slots with no legacy counterpart, so V12 index n goes
            // to legacy n − 3, starting at 3. With a V12 array of length 12, indexes 3 to 11 fill
            // legacy 0 to 8, and V12 slots 0 to 2 are not exported.
            for (nnn = 3; nnn <= from.networkScenario.defSpeed.Length - 1; nnn++)
                legacyNetwork.defSpeed[nnn - 3] = from.networkScenario.defSpeed[nnn];
            legacyNetwork.defNoRTOR = from.defNoRTOR;
            legacyNetwork.defPedPhases = from.networkScenario.defPedPhases;
            legacyNetwork.defRefPhase = from.networkScenario.defRefPhase;
            legacyNetwork.defSwappable = from.networkScenario.defSwappable;
            legacyNetwork.bLoadRecalcNeeded40 = from.bLoadRecalcNeeded40;
            legacyNetwork.mDefaultMainStreetOrientation = from.mDefaultMainStreetOrientation;
            // The movement phase template is indexed by main-street orientation, a position from 1
            // to 9, and movement type. Only the middle index shifts, to 0 to 8 in the legacy
            // array, and values are cast to DirectionEnum.
            for (mainStreetIndex = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH; mainStreetIndex <= SIM_MainStreetOrientationEnum.MAIN_EAST_WEST; mainStreetIndex++)
                for (nnn = 1; nnn <= 9; nnn++)
                    for (moveType = SIM_MovementEnum.SIM_LEFT_MOVEMENT; moveType <= SIM_MovementEnum.SIM_RIGHT_MOVEMENT; moveType++)
                        legacyNetwork.mTemplateMovementPhaseIds[(int)mainStreetIndex, nnn - 1, (int)moveType] = (DirectionEnum)from.mTemplateMovementPhaseIds[(int)mainStreetIndex, nnn, (int)moveType];
            // The diagram color becomes a legacy integer with ToInt; ImportFromLegacy reads it
            // back with FromIntBGR.
            legacyNetwork.aclDiagOld = from.aclDiagOld.ToInt();
            legacyNetwork.htDiagNames = from.htDiagNames;
            legacyNetwork.lenArrows = from.lenArrows;
            legacyNetwork.mMapNodeInfoType = TConversions.StringToEnumeration<eGridInfo>(TConversions.EnumerationToString<eGridInfo>(from.mMapNodeInfoType));
            legacyNetwork.mMapDiagramType = TConversions.StringToEnumeration<eTextType>(TConversions.EnumerationToString<eTextType>(from.mMapDiagramType));
            legacyNetwork.mPedSpeed = from.networkScenario.mPedSpeed;
            legacyNetwork.bLoadRecalcNeededUnused = from.bLoadRecalcNeededUnused;
            // DateTime values are stored on the legacy network as OLE Automation dates, the
            // doubles produced by ToOADate; import converts them back with FromOADate.
            legacyNetwork.dataDate = from.networkScenario.DataDate.ToOADate();
            legacyNetwork.dataDateFrom = from.networkScenario.dataDateFrom.ToOADate();
            legacyNetwork.dataDateTo = from.networkScenario.dataDateTo.ToOADate();
            legacyNetwork.bmpPixelScale = from.bmpPixelScale;
            legacyNetwork.bmpWorldScale = from.bmpWorldScale;
            // The bitmap anchor points are converted by explicit casts to the legacy TPoint type,
            // and back to SynchroPoint on import.
            legacyNetwork.bmpPtPixels = (TPoint)from.bmpPtPixels;
            legacyNetwork.bmpPtWorld = (TPoint)from.bmpPtWorld;
            legacyNetwork.printerMem = from.printerMem;
            legacyNetwork.mAttachedBitmapOld = from.mAttachedBitmapOld;
            legacyNetwork.mNetBmpFilename = from.mNetBmpFilename;
            legacyNetwork.crNames = from.crNames;
            legacyNetwork.crLink = from.crLink;
            legacyNetwork.crDiag = from.crDiag;
            legacyNetwork.mAnalysisPeriodMins = from.networkScenario.mAnalysisPeriodMins;
            legacyNetwork.refCycle = from.refCycle;
            legacyNetwork.defInhibit = from.defInhibit;
            legacyNetwork.defYield = TConversions.StringToEnumeration<eYieldPoint>(TConversions.EnumerationToString<eYieldPoint>(from.defYield));
            legacyNetwork.defLostTimeAdjust = from.defLostTimeAdjust;
            legacyNetwork.defCross = from.defCross;
            legacyNetwork.defTaper = from.defTaper;
            legacyNetwork.mDefEnterBlockedIntersection = from.mDefEnterBlockedIntersection;
            legacyNetwork.mHeavyVehLenCoeffAdd = from.mHeavyVehLenCoeffAdd;
            legacyNetwork.mCriticalGapDiff = from.mCriticalGapDiff;
            legacyNetwork.mFollowUpTimeDiff = from.mFollowUpTimeDiff;
            legacyNetwork.mFollowUpTimeDiff_shared = from.mFollowUpTimeDiff_shared;
            legacyNetwork.mStopThresholdSpeedDiff = from.mStopThresholdSpeedDiff;
            legacyNetwork.mCriticalMergeGapDiff = from.mCriticalMergeGapDiff;
            legacyNetwork.FTimeTrackerDisabled = from.FTimeTrackerDisabled;
            legacyNetwork.mHCM2010IterationNumberDiff = from.networkScenario.mHCM2010IterationNumberDiff;
            legacyNetwork.mHCM2010DecelerationRateDiff = from.networkScenario.mHCM2010DecelerationRateDiff;
            legacyNetwork.mHCM2010AccelerationRateDiff = from.networkScenario.mHCM2010AccelerationRateDiff;
            legacyNetwork.mHCM2010DistBetweenStoredVehDiff = from.networkScenario.mHCM2010DistBetweenStoredVehDiff;
            legacyNetwork.mLeftTurnEquivalencyFactorDiff = from.networkScenario.mLeftTurnEquivalencyFactorDiff;
            legacyNetwork.mRightTurnEquivalencyFactorDiff = from.networkScenario.mRightTurnEquivalencyFactorDiff;
            legacyNetwork.mHeavyVehEquivalencyFactorDiff = from.mHeavyVehEquivalencyFactorDiff;
            legacyNetwork.mQueueLengthPercentileDiff = from.networkScenario.mQueueLengthPercentileDiff;
            legacyNetwork.mEmissionsImperialCO = from.mEmissionsImperialCO;
            legacyNetwork.mEmissionsImperialNOX = from.mEmissionsImperialNOX;
            legacyNetwork.mEmissionsImperialVOC = from.mEmissionsImperialVOC;
            legacyNetwork.mEmissionsMetricCO = from.mEmissionsMetricCO;
            legacyNetwork.mEmissionsMetricNOX = from.mEmissionsMetricNOX;
            legacyNetwork.mEmissionsMetricVOC = from.mEmissionsMetricVOC;
            legacyNetwork.DefaultPhaseWeightDelay = from.DefaultPhaseWeightDelay;
            legacyNetwork.mUseBaseSatFlowRate = from.networkScenario.mUseBaseSatFlowRate;
            legacyNetwork.bDefaultCBD = from.bDefaultCBD;
            legacyNetwork.bDefaultAdjParking = from.bDefaultAdjParking;
            // The Bing map regions and saved anchor are read from the V12 project, not the
            // network, and stored on the legacy network.
            legacyNetwork.BingRegions = ((TCProject)from.project).BingRegions;
            legacyNetwork.saveBingAnchorLatLon = ((TCProject)from.project).saveBingAnchorLatLon;
            legacyNetwork.saveBingAnchorPoint = (TPoint)((TCProject)from.project).saveBingAnchorPoint;
            legacyNetwork.bDistReport = from.bDistReport;
            legacyNetwork.bImpacted = from.bImpacted;
            legacyNetwork.bScenarioInclude = from.bScenarioInclude;
            legacyNetwork.mHCM6thIterationNumberDiff = from.networkScenario.mHCM6thIterationNumberDiff;
            legacyNetwork.mHCM6thDecelerationRateDiff = from.networkScenario.mHCM6thDecelerationRateDiff;
            legacyNetwork.mHCM6thAccelerationRateDiff = from.networkScenario.mHCM6thAccelerationRateDiff;
            legacyNetwork.mHCM6thDistBetweenStoredVehDiff = from.networkScenario.mHCM6thDistBetweenStoredVehDiff;
            legacyNetwork.mHCM6thLeftTurnEquivalencyFactorDiff = from.networkScenario.mHCM6thLeftTurnEquivalencyFactorDiff;
            legacyNetwork.mHCM6thRightTurnEquivalencyFactorDiff = from.networkScenario.mHCM6thRightTurnEquivalencyFactorDiff;
            legacyNetwork.mHCM6thHeavyVehEquivalencyFactorDiff = from.networkScenario.mHCM6thHeavyVehEquivalencyFactorDiff;
            legacyNetwork.mHCM6thQueueLengthPercentileDiff = from.networkScenario.mHCM6thQueueLengthPercentileDiff;
            legacyNetwork.FTIAFutureYears = from.networkScenario.FTIAFutureYears;
            legacyNetwork.FTIAGrowthRate = from.networkScenario.FTIAGrowthRate;
            legacyNetwork.FileDesc = from.networkScenario.FileDesc;
            legacyNetwork.analyst = from.networkScenario.analyst;
            legacyNetwork.altern = from.networkScenario.altern;
            legacyNetwork.TIAXML = from.networkScenario.TIAXML;
            // node should be first, because of node in timeplan
            for (tarvInd = 1; tarvInd <= GrapHelpUnitUnit.MAX_NODE_ID; tarvInd++)
            {
                // Node slots 1 to MAX_NODE_ID are walked, but not slot 0. Each legacy slot goes
                // through FreeAndNil and gets a new node only when the V12 slot holds one, so
                // every node keeps its array index.
                DelphiFunctions.FreeAndNil(ref legacyNetwork.nodes[tarvInd]);
                if (from.nodes[tarvInd] != null)
                {
                    legacyNetwork.nodes[tarvInd] = (V10.TCNode)ExportToLegacyNode(from.nodes[tarvInd]);
                }
            }
            // Second pass over the nodes, run only after every legacy node exists. A signal listed
            // first in its plan's FNodeIDs exports the plan. Any other signal reuses the legacy
            // plan already attached to that first node, so a plan shared by several nodes is
            // exported once and its nodes share one legacy object.
            for (tarvInd = 1; tarvInd <= GrapHelpUnitUnit.MAX_NODE_ID; tarvInd++)
            {
                // Only nodes that became V10.TCLegacySignal take a plan, and the V12 node at the
                // same index supplies it through GetTimePlan.
                if (legacyNetwork.nodes[tarvInd] != null && legacyNetwork.nodes[tarvInd] is V10.TCLegacySignal)
                {
                    ccPlan = from.nodes[tarvInd].GetTimePlan();
                    // Example: nodes 4 and 7 share a plan with FNodeIDs[0] = 4. At index 4 the ids
                    // match, so the plan is exported. At index 7 they differ, so node 7 takes node
                    // 4's legacy plan. Because the loop ascends, the first node already has its
                    // plan only when its index is lower than the follower's.
                    if (ccPlan.FNodeIDs[0] == tarvInd)
                    {
                        oldPlan = (V10.TCTimePlan)ExportToLegacyTimePlan(ccPlan);
                    }
                    else
                    {
                        // Reads the plan from the legacy node at FNodeIDs[0]; that slot must hold
                        // a node, or this throws NullReferenceException.
                        oldPlan = legacyNetwork.nodes[ccPlan.FNodeIDs[0]].GetTimePlan();
                    }
                    ((V10.TCLegacySignal)legacyNetwork.nodes[tarvInd]).mSignalTimePlan = oldPlan;
                }
            }
            // Detector templates are walked over the legacy array's bounds, starting at index 0.
            // The V12 array is read at the same index, so it must be at least as long.
            for (tarvInd = 0; tarvInd <= legacyNetwork.detectTemplates.GetUpperBound(0); tarvInd++)
            {
                DelphiFunctions.FreeAndNil(ref legacyNetwork.detectTemplates[tarvInd]);
                if (from.detectTemplates[tarvInd] != null)
                {
                    // Each template is created with CreateB on the legacy network with id 0, then
                    // filled field by field rather than cloned. Five detectors, 0 to 4, are copied
                    // regardless of mDetectsNumber.
                    legacyNetwork.detectTemplates[tarvInd] = V10.TCDetectTemplate.CreateB(legacyNetwork, legacyNetwork, 0);
                    legacyNetwork.detectTemplates[tarvInd].mDetectsNumber = from.detectTemplates[tarvInd].mDetectsNumber;
                    legacyNetwork.detectTemplates[tarvInd].name = from.detectTemplates[tarvInd].name;
                    for (nnn = 0; nnn <= 4; nnn++)
                    {
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorPosition = from.detectTemplates[tarvInd].Detects[nnn].mDetectorPosition;
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorSize = from.detectTemplates[tarvInd].Detects[nnn].mDetectorSize;
                        // Four channel slots, 0 to 3, are copied for each detector.
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[0] = from.detectTemplates[tarvInd].Detects[nnn].channels[0];
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[1] = from.detectTemplates[tarvInd].Detects[nnn].channels[1];
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[2] = from.detectTemplates[tarvInd].Detects[nnn].channels[2];
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[3] = from.detectTemplates[tarvInd].Detects[nnn].channels[3];
                        // The detector type set is packed into a short with ToShort; import
                        // unpacks it with SetOf<sDetcTypeEnum>.FromInt32.
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorType = from.detectTemplates[tarvInd].Detects[nnn].mDetectorType.ToShort();
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorExtendTicks = from.detectTemplates[tarvInd].Detects[nnn].mDetectorExtendTicks;
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].Delay = from.detectTemplates[tarvInd].Detects[nnn].Delay;
                        legacyNetwork.detectTemplates[tarvInd].Detects[nnn].queue = from.detectTemplates[tarvInd].Detects[nnn].queue;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds net from legacyNetwork, the reverse of ExportToLegacy. It clears net and copies
        /// network-wide values into the network, its networkScenario or its project, then seeds the
        /// HCM7th settings. Next it imports nodes, then time plans, and finally detector templates.
        /// It also switches the project to a live background map and copies the background object
        /// list, neither of which ExportToLegacy writes back.
        /// </summary>
        public void ImportFromLegacy()
        {
            int tarvInd = 0;
            var nnn = 0;
            V10.TCTimePlan ccPlan;
            TCTimePlan oldPlan;
            SIM_MainStreetOrientationEnum mainStreetIndex = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH;
            SIM_MovementEnum moveType = SIM_MovementEnum.SIM_LEFT_MOVEMENT;
            var to = (TCNetwork)net;
            // The V12 network is cleared before anything is copied into it.
            to.clear();
            to.mMaxNodeId = legacyNetwork.mMaxNodeId;
            to.networkScenario.netCycle = legacyNetwork.netCycle;
            to.networkScenario.minCycle = legacyNetwork.minCycle;
            to.networkScenario.maxCycle = legacyNetwork.maxCycle;
            to.networkScenario.incrCycle = legacyNetwork.incrCycle;
            to.networkScenario.yellowTime = legacyNetwork.yellowTime;
            to.networkScenario.allRedTime = legacyNetwork.allRedTime;
            to.networkScenario.mingreen = legacyNetwork.mingreen;
            to.networkScenario.mTravelSpeed = legacyNetwork.mTravelSpeed;
            to.networkScenario.DefRefTo = legacyNetwork.DefRefTo;
            to.mVehLength = legacyNetwork.mVehLength;
            to.mIsMetric = legacyNetwork.mIsMetric;
            to.networkScenario.DefLostTime10 = legacyNetwork.DefLostTime10;
            to.networkScenario.mDefaultControl = (SIM_PlanControlTypeEnum)legacyNetwork.mDefaultControl;
            to.networkScenario.DefaultDetectMax = legacyNetwork.DefaultDetectMax;
            to.networkScenario.DefaultDetectLast = legacyNetwork.DefaultDetectLast;
            to.networkScenario.DefaultMaxExt10 = legacyNetwork.DefaultMaxExt10;
            to.networkScenario.DefaultMinExt10 = legacyNetwork.DefaultMinExt10;
            to.networkScenario.DefaultTimeBefore = legacyNetwork.DefaultTimeBefore;
            to.networkScenario.DefaultTimeToReduce = legacyNetwork.DefaultTimeToReduce;
            to.networkScenario.DefaultWalk = legacyNetwork.DefaultWalk;
            to.networkScenario.DefaultDontWalk = legacyNetwork.DefaultDontWalk;
            to.networkScenario.OldUsePercentile = legacyNetwork.OldUsePercentile;
            to.networkScenario.DefHV = legacyNetwork.DefHV;
            to.networkScenario.mDefaultPeakHourFactor = legacyNetwork.mDefaultPeakHourFactor;
            to.networkScenario.DefPeds = legacyNetwork.DefPeds;
            to.DefWidth = legacyNetwork.DefWidth;
            to.networkScenario.mBaseSaturationFlowRate = legacyNetwork.mBaseSaturationFlowRate;
            to.mAttachedDXFOld = legacyNetwork.mAttachedDXFOld;
            to.mAttachedDXF = legacyNetwork.mAttachedDXF;
            to.aclLinkOld = legacyNetwork.aclLinkOld;
            to.crNode = legacyNetwork.crNode;
            to.crNodeU = legacyNetwork.crNodeU;
            to.crMapBackOld = legacyNetwork.crMapBackOld;
            to.htNames = legacyNetwork.htNames;
            to.aclNamesOld = legacyNetwork.aclNamesOld;
            to.bShowNames = legacyNetwork.bShowNames;
            to.widLink = legacyNetwork.widLink;
            to.mInrtersectionRadius = legacyNetwork.mInrtersectionRadius;
            to.radIntU = legacyNetwork.radIntU;
            to.mTimeSpaceHorzScale = legacyNetwork.mTimeSpaceHorzScale;
            to.mTimeSpaceVertScale = legacyNetwork.mTimeSpaceVertScale;
            to.TSPercent = TConversions.StringToEnumeration<eTSPercent>(TConversions.EnumerationToString<eTSPercent>(legacyNetwork.TSPercent));
            for (var index = 0; index < to.crTSFlow.Length; index++)
                to.crTSFlow[index] = legacyNetwork.crTSFlow[index];
            to.mFeetPer4Points = legacyNetwork.mFeetPer4Points;
            to.mNetMinX = legacyNetwork.mNetMinX;
            to.mNetMaxX = legacyNetwork.mNetMaxX;
            to.mNetMinY = legacyNetwork.mNetMinY;
            to.mNetMaxY = legacyNetwork.mNetMaxY;
            to.mNetworkScreenPoint = legacyNetwork.mNetworkScreenPoint;
            ((TCProject)to.project).mSampleFileFlag = legacyNetwork.mSampleFileFlag;
            to.dataCurPage = legacyNetwork.dataCurPage;
            to.networkScenario.dataTime = legacyNetwork.dataTime;
            to.networkScenario.dataTimeFrom = legacyNetwork.dataTimeFrom;
            to.networkScenario.dataTimeTo = legacyNetwork.dataTimeTo;
            to.networkScenario.dataDOW = legacyNetwork.dataDOW;
            to.networkScenario.dataListBy = legacyNetwork.dataListBy;
            to.networkScenario.dataPercentile = legacyNetwork.dataPercentile;
            to.networkScenario.dataTiming = legacyNetwork.dataTiming;
            to.networkScenario.minSplitThru = legacyNetwork.minSplitThru;
            to.networkScenario.minSplit = legacyNetwork.minSplit;
            to.mNetworkCurZone = legacyNetwork.mNetworkCurZone;
            to.networkScenario.Defgrowth = legacyNetwork.defgrowth;
            // The legacy short is unpacked into the V12 options set with SetOf.FromInt32.
            to.TSShowOptions = SetOf<sTSSetOptsEnum>.FromInt32(legacyNetwork.TSShowOptions);
            to.mNetworkFileVersion = legacyNetwork.mNetworkFileVersion;
            to.networkScenario.DefNumPeds = legacyNetwork.DefNumPeds;
            to.ver32 = legacyNetwork.ver32;
            to.bMOEsCalced40 = legacyNetwork.bMOEsCalced40;
            to.coBefore10 = legacyNetwork.coBefore10;
            to.coDuration10 = legacyNetwork.coDuration10;
            to.networkScenario.dataDateDisp = legacyNetwork.dataDateDisp;
            to.networkScenario.dataTimeDisp = legacyNetwork.dataTimeDisp;
            // Legacy defSpeed slot n fills V12 slot n + 3. With a legacy array of length 9, V12
            // slots 3 to 11 are filled and slots 0 to 2 keep their values. The V12 array must
            // therefore be at least three entries longer than the legacy one.
            for (nnn = 0; nnn <= legacyNetwork.defSpeed.Length - 1; nnn++)
                to.networkScenario.defSpeed[nnn + 3] = legacyNetwork.defSpeed[nnn];
            to.defNoRTOR = legacyNetwork.defNoRTOR;
            to.networkScenario.defPedPhases = legacyNetwork.defPedPhases;
            to.networkScenario.defRefPhase = legacyNetwork.defRefPhase;
            to.networkScenario.defSwappable = legacyNetwork.defSwappable;
            to.bLoadRecalcNeeded40 = legacyNetwork.bLoadRecalcNeeded40;
            to.mDefaultMainStreetOrientation = legacyNetwork.mDefaultMainStreetOrientation;
            // Reverses the export mapping: legacy middle index 0 to 8 fills V12 1 to 9, and each
            // DirectionEnum becomes its int value.
            for (mainStreetIndex = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH; mainStreetIndex <= SIM_MainStreetOrientationEnum.MAIN_EAST_WEST; mainStreetIndex++)
                for (nnn = 1; nnn <= 9; nnn++)
                    for (moveType = SIM_MovementEnum.SIM_LEFT_MOVEMENT; moveType <= SIM_MovementEnum.SIM_RIGHT_MOVEMENT; moveType++)
                        to.mTemplateMovementPhaseIds[(int)mainStreetIndex, nnn, (int)moveType] = (int)legacyNetwork.mTemplateMovementPhaseIds[(int)mainStreetIndex, nnn - 1, (int)moveType];
            // The legacy integer diagram color is decoded with FromIntBGR.
            to.aclDiagOld = SynchroColor.FromIntBGR(legacyNetwork.aclDiagOld);
            to.htDiagNames = legacyNetwork.htDiagNames;
            to.lenArrows = legacyNetwork.lenArrows;
            // The map node info and diagram types are converted through text inside try blocks. If
            // either conversion throws, the network falls back to giNone or ttNone rather than the
            // import failing.
            try
            {
                to.mMapNodeInfoType = TConversions.StringToEnumeration<eGridInfo>(TConversions.EnumerationToString<eGridInfo>(legacyNetwork.mMapNodeInfoType));
            }
            catch
            {
                to.mMapNodeInfoType = eGridInfo.giNone;
            }
            try
            {
                to.mMapDiagramType = TConversions.StringToEnumeration<eTextType>(TConversions.EnumerationToString<eTextType>(legacyNetwork.mMapDiagramType));
            }
            catch
            {
                to.mMapDiagramType = eTextType.ttNone;
            }

            to.networkScenario.mPedSpeed = legacyNetwork.mPedSpeed;
            to.bLoadRecalcNeededUnused = legacyNetwork.bLoadRecalcNeededUnused;
            // The legacy doubles are OLE Automation dates. FromOADate throws ArgumentException for
            // a value outside the range it accepts, which would end the import here.
            to.networkScenario.DataDate = DateTime.FromOADate(legacyNetwork.dataDate);
            to.networkScenario.dataDateFrom = DateTime.FromOADate(legacyNetwork.dataDateFrom);
            to.networkScenario.dataDateTo = DateTime.FromOADate(legacyNetwork.dataDateTo);
            to.bmpPixelScale = legacyNetwork.bmpPixelScale;
            to.bmpWorldScale = legacyNetwork.bmpWorldScale;
            // The bitmap points convert to SynchroPoint by explicit cast.
            to.bmpPtPixels = (SynchroPoint)legacyNetwork.bmpPtPixels;
            to.bmpPtWorld = (SynchroPoint)legacyNetwork.bmpPtWorld;
            to.printerMem = legacyNetwork.printerMem;
            to.mAttachedBitmapOld = legacyNetwork.mAttachedBitmapOld;
            to.mNetBmpFilename = legacyNetwork.mNetBmpFilename;
            to.crNames = legacyNetwork.crNames;
            to.crLink = legacyNetwork.crLink;
            to.crDiag = legacyNetwork.crDiag;
            to.networkScenario.mAnalysisPeriodMins = legacyNetwork.mAnalysisPeriodMins;
            to.refCycle = legacyNetwork.refCycle;
            to.defInhibit = legacyNetwork.defInhibit;
            to.defYield = TConversions.StringToEnumeration<eYieldPoint>(TConversions.EnumerationToString<eYieldPoint>(legacyNetwork.defYield));
            to.defLostTimeAdjust = legacyNetwork.defLostTimeAdjust;
            to.defCross = legacyNetwork.defCross;
            to.defTaper = legacyNetwork.defTaper;
            to.mDefEnterBlockedIntersection = legacyNetwork.mDefEnterBlockedIntersection;
            to.mHeavyVehLenCoeffAdd = legacyNetwork.mHeavyVehLenCoeffAdd;
            to.mCriticalGapDiff = legacyNetwork.mCriticalGapDiff;
            to.mFollowUpTimeDiff = legacyNetwork.mFollowUpTimeDiff;
            to.mFollowUpTimeDiff_shared = legacyNetwork.mFollowUpTimeDiff_shared;
            to.mStopThresholdSpeedDiff = legacyNetwork.mStopThresholdSpeedDiff;
            to.mCriticalMergeGapDiff = legacyNetwork.mCriticalMergeGapDiff;
            to.FTimeTrackerDisabled = legacyNetwork.FTimeTrackerDisabled;
            to.networkScenario.mHCM2010IterationNumberDiff = legacyNetwork.mHCM2010IterationNumberDiff;
            to.networkScenario.mHCM2010DecelerationRateDiff = legacyNetwork.mHCM2010DecelerationRateDiff;
            to.networkScenario.mHCM2010AccelerationRateDiff = legacyNetwork.mHCM2010AccelerationRateDiff;
            to.networkScenario.mHCM2010DistBetweenStoredVehDiff = legacyNetwork.mHCM2010DistBetweenStoredVehDiff;
            to.networkScenario.mLeftTurnEquivalencyFactorDiff = legacyNetwork.mLeftTurnEquivalencyFactorDiff;
            to.networkScenario.mRightTurnEquivalencyFactorDiff = legacyNetwork.mRightTurnEquivalencyFactorDiff;
            to.mHeavyVehEquivalencyFactorDiff = legacyNetwork.mHeavyVehEquivalencyFactorDiff;
            to.networkScenario.mQueueLengthPercentileDiff = legacyNetwork.mQueueLengthPercentileDiff;
            to.mEmissionsImperialCO = legacyNetwork.mEmissionsImperialCO;
            to.mEmissionsImperialNOX = legacyNetwork.mEmissionsImperialNOX;
            to.mEmissionsImperialVOC = legacyNetwork.mEmissionsImperialVOC;
            to.mEmissionsMetricCO = legacyNetwork.mEmissionsMetricCO;
            to.mEmissionsMetricNOX = legacyNetwork.mEmissionsMetricNOX;
            to.mEmissionsMetricVOC = legacyNetwork.mEmissionsMetricVOC;
            to.DefaultPhaseWeightDelay = legacyNetwork.DefaultPhaseWeightDelay;
            to.networkScenario.mUseBaseSatFlowRate = legacyNetwork.mUseBaseSatFlowRate;
            to.bDefaultCBD = legacyNetwork.bDefaultCBD;
            to.bDefaultAdjParking = legacyNetwork.bDefaultAdjParking;
            ((TCProject)to.project).BackgroundMapType = eBackgroundMapType.bmtLive;
            ((TCProject)to.project).LiveBingLabelInvisible = false;
            ((TCProject)to.project).BingRegions = legacyNetwork.BingRegions;
            ((TCProject)to.project).saveBingAnchorLatLon = legacyNetwork.saveBingAnchorLatLon;
            ((TCProject)to.project).saveBingAnchorPoint = (SynchroPoint)legacyNetwork.saveBingAnchorPoint;
            // The project is always switched to a live background map with labels shown, and the
            // saved Bing anchor is copied as it is. The live anchor is also set from it, but only
            // when the legacy network reports the anchor valid; otherwise the live anchor keeps
            // its current value. The background object list is then taken from the legacy network
            // through Assign.
            if (legacyNetwork.IsBingAnchorValid())
            {
                ((TCProject)to.project).LiveBingAnchorLatLon = legacyNetwork.saveBingAnchorLatLon;
                ((TCProject)to.project).LiveBingAnchorPoint = (SynchroPoint)legacyNetwork.saveBingAnchorPoint;
            }
            ((TCProject)to.project).mNetBackObjList.Assign(legacyNetwork.mNetBackObjList);
            to.bDistReport = legacyNetwork.bDistReport;
            to.bImpacted = legacyNetwork.bImpacted;
            to.bScenarioInclude = legacyNetwork.bScenarioInclude;
            to.networkScenario.mHCM6thIterationNumberDiff = legacyNetwork.mHCM6thIterationNumberDiff;
            to.networkScenario.mHCM6thDecelerationRateDiff = legacyNetwork.mHCM6thDecelerationRateDiff;
            to.networkScenario.mHCM6thAccelerationRateDiff = legacyNetwork.mHCM6thAccelerationRateDiff;
            to.networkScenario.mHCM6thDistBetweenStoredVehDiff = legacyNetwork.mHCM6thDistBetweenStoredVehDiff;
            to.networkScenario.mHCM6thLeftTurnEquivalencyFactorDiff = legacyNetwork.mHCM6thLeftTurnEquivalencyFactorDiff;
            to.networkScenario.mHCM6thRightTurnEquivalencyFactorDiff = legacyNetwork.mHCM6thRightTurnEquivalencyFactorDiff;
            to.networkScenario.mHCM6thHeavyVehEquivalencyFactorDiff = legacyNetwork.mHCM6thHeavyVehEquivalencyFactorDiff;
            to.networkScenario.mHCM6thQueueLengthPercentileDiff = legacyNetwork.mHCM6thQueueLengthPercentileDiff;
            to.networkScenario.FTIAFutureYears = legacyNetwork.FTIAFutureYears;
            to.networkScenario.FTIAGrowthRate = legacyNetwork.FTIAGrowthRate;
            to.networkScenario.FileDesc = legacyNetwork.FileDesc;
            to.networkScenario.analyst = legacyNetwork.analyst;
            to.networkScenario.altern = legacyNetwork.altern;
            to.networkScenario.TIAXML = legacyNetwork.TIAXML;

            // The HCM7th network settings start equal to the HCM6th ones just copied;
            // InitHCM7thNetwork reads the legacy network, not the V12 scenario.
            InitHCM7thNetwork(to.networkScenario, legacyNetwork);

            // node should be first, because of node in timeplan
            for (tarvInd = 1; tarvInd <= GrapHelpUnitUnit.MAX_NODE_ID; tarvInd++)
            {
                // Covers node slots 1 to MAX_NODE_ID. Each V12 slot goes through FreeAndNil and is
                // filled from the legacy node at the same index only when one exists. This pass
                // must finish before plans are attached.
                DelphiFunctions.FreeAndNil(ref to.nodes[tarvInd]);
                if (legacyNetwork.nodes[tarvInd] != null)
                {
                    to.nodes[tarvInd] = (TCNode)ImportFromLegacyNode(legacyNetwork.nodes[tarvInd]);
                }
            }
            // Plans are attached once all V12 nodes exist, using the same first-node rule as
            // export. A plan is imported once, at the node named by FNodeIDs[0], and the other
            // signals listed in it share that V12 plan object.
            for (tarvInd = 1; tarvInd <= GrapHelpUnitUnit.MAX_NODE_ID; tarvInd++)
            {
                if (to.nodes[tarvInd] != null && to.nodes[tarvInd] is TCSignal)
                {
                    // The plan comes from the legacy node at the same index, which exists because
                    // the first pass built this V12 node from it.
                    ccPlan = legacyNetwork.nodes[tarvInd].GetTimePlan();
                    if (ccPlan.FNodeIDs[0] == tarvInd)
                    {
                        oldPlan = (TCTimePlan)ImportFromLegacyTimePlan(ccPlan);
                    }
                    else
                    {
                        // Reuses the plan of the V12 node at FNodeIDs[0]. As on export, the
                        // ascending loop has attached that plan only if its index is below the
                        // current one. A null slot at FNodeIDs[0] makes this throw
                        // NullReferenceException.
                        oldPlan = to.nodes[ccPlan.FNodeIDs[0]].GetTimePlan();
                    }
                    (to.nodes[tarvInd] as TCSignal).mSignalTimePlan = oldPlan;
                }
            }
            // Detector templates are walked over the V12 array's bounds, the reverse of export, so
            // the legacy array must be at least as long.
            for (tarvInd = 0; tarvInd <= to.detectTemplates.GetUpperBound(0); tarvInd++)
            {
                DelphiFunctions.FreeAndNil(ref to.detectTemplates[tarvInd]);
                if (legacyNetwork.detectTemplates[tarvInd] != null)
                {
                    // Each template is rebuilt with CreateB on net with id 0. Its five detectors,
                    // 0 to 4, are then filled from the legacy template.
                    to.detectTemplates[tarvInd] = TCDetectTemplate.CreateB(to, to, 0);
                    to.detectTemplates[tarvInd].mDetectsNumber = legacyNetwork.detectTemplates[tarvInd].mDetectsNumber;
                    to.detectTemplates[tarvInd].name = legacyNetwork.detectTemplates[tarvInd].name;
                    for (nnn = 0; nnn <= 4; nnn++)
                    {
                        to.detectTemplates[tarvInd].Detects[nnn].mDetectorPosition = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorPosition;
                        to.detectTemplates[tarvInd].Detects[nnn].mDetectorSize = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorSize;
                        to.detectTemplates[tarvInd].Detects[nnn].channels[0] = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[0];
                        to.detectTemplates[tarvInd].Detects[nnn].channels[1] = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[1];
                        to.detectTemplates[tarvInd].Detects[nnn].channels[2] = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[2];
                        to.detectTemplates[tarvInd].Detects[nnn].channels[3] = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].channels[3];
                        // The legacy short detector type becomes a set through
                        // SetOf<sDetcTypeEnum>.FromInt32, the inverse of ToShort on export.
                        to.detectTemplates[tarvInd].Detects[nnn].mDetectorType = SetOf<sDetcTypeEnum>.FromInt32(legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorType);
                        to.detectTemplates[tarvInd].Detects[nnn].mDetectorExtendTicks = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].mDetectorExtendTicks;
                        to.detectTemplates[tarvInd].Detects[nnn].Delay = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].Delay;
                        to.detectTemplates[tarvInd].Detects[nnn].queue = legacyNetwork.detectTemplates[tarvInd].Detects[nnn].queue;
                    }
                }
            }
        }
    }
}
