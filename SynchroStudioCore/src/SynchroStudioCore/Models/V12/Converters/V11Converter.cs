/*
 * Converts a traffic network between the V12 project model and a V11 network held in v11Net, in
 * both directions. ExportToV11 copies one V12 network into v11Net as a single scenario. It copies
 * nodes, approaches, lane groups and signal time plans level by level, building each V11 object by
 * reflection from a class table. ImportFromV11 clears the project and rebuilds one V12 network per
 * V11 scenario ID, then moves HCM 6th-edition fields onto their HCM 7th-edition counterparts.
 * Plain fields move between the two models through JSON snapshots of each object's FieldMap, while
 * scenarios, child arrays and time plan reports are copied explicitly. v11Net is owned by this
 * converter and freed in Dispose, so both directions must run before disposal.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Newtonsoft.Json.Linq;

namespace SynchroStudioCore.Models.V12.Converters
{
    /// <summary>
    /// Holds one V11 network for the life of the converter: ExportToV11 fills it from the project,
    /// and ImportFromV11 reads it as it stands and rebuilds the project from it.
    /// </summary>
    public class V11Converter : IDisposable
    {
        /// <summary>
        /// Project that both directions read and write; ImportFromV11 clears it before rebuilding.
        /// </summary>
        internal TCProject project;
        /// <summary>
        /// V11 network built on the project's model; both conversions work on this single instance,
        /// and Dispose frees it.
        /// </summary>
        public V11.Core.TCNetwork v11Net;
        /// <summary>
        /// Set once disposal has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Maps a type tag to the one used for V11 class lookup by matching the enum member's name,
        /// so the two sides line up by name rather than by numeric value.
        /// </summary>
        private eObjType Getv11ObjectType(eObjType objType)
        {
            return TConversions.StringToEnumeration<eObjType>(objType.ToString());
        }

        /// <summary>
        /// Same name-based mapping as Getv11ObjectType, used when choosing V12 classes from the
        /// network factory during import.
        /// </summary>
        private eObjType Getv12ObjectType(eObjType objType)
        {
            return TConversions.StringToEnumeration<eObjType>(objType.ToString());
        }

        /// <summary>
        /// Copies every field exposed by the V11 object's FieldMap onto the V12 object by writing
        /// the source map to a JSON object and loading that into the target map. Types need not
        /// match, only the map contents. Children and scenarios are not part of this call; the
        /// import code copies them separately.
        /// </summary>
        private void ImportCopy(V11.Core.TBaseClass from, TBaseClass to)
        {
            // Snapshot of the source fields; the target is filled from this snapshot rather than
            // from the live source map.
            JObject bCopy = MapPersist.MapToJSON(from.FieldMap);
            MapPersist.JSONToMap(to.FieldMap, bCopy);
            // Both objects release their field maps once the copy is done, so neither map is kept
            // past this call.
            from.ReleaseFieldMap();
            to.ReleaseFieldMap();
        }

        /// <summary>
        /// Mirror of ImportCopy for export, copying a V12 object's FieldMap through JSON onto a V11
        /// object.
        /// </summary>
        private void ExportCopy(TBaseClass from, V11.Core.TBaseClass to)
        {
            JObject bCopy = MapPersist.MapToJSON(from.FieldMap);
            MapPersist.JSONToMap(to.FieldMap, bCopy);
            from.ReleaseFieldMap();
            to.ReleaseFieldMap();
        }

        /// <summary>
        /// Creates the V11 network against the project's model so that objects built in v11Net
        /// during export match the project they came from.
        /// </summary>
        public V11Converter(TCProject aProject)
        {
            this.project = aProject;
            v11Net = new V11.Core.TCNetwork(aProject.ProjectModel);
        }

        /// <summary>
        /// Standard dispose pattern; only the managed path, with disposing true, frees the V11
        /// network.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Frees v11Net and sets the field to null, so later use of the converter finds
                    // no network.
                    DelphiFunctions.FreeAndNil(ref v11Net);
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the managed cleanup and removes this object from the finalizer queue because the
        /// work is already done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Carries the network-level HCM 6th-edition settings over to the matching 7th-edition
        /// fields. It runs after the JSON copy, so these values replace whatever the copy left in
        /// the 7th-edition fields.
        /// </summary>
        private void InitHCM7thNetwork(V12.Core.TNetworkScenario to, V11.Scenario.TNetworkScenario from)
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
        /// Node-level counterpart of InitHCM7thNetwork: user approval flags and the TWSC pedestrian
        /// walk speed and clearance time, with their user-changed flags, go from the 6th-edition
        /// fields to the 7th-edition fields.
        /// </summary>
        private void InitHCM7thNode(V12.Core.TNodeScenario to, V11.Scenario.TNodeScenario from)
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
        /// Approach-level counterpart: median storage, work zone, roundabout headways, crosswalk
        /// data and the TWSC pedestrian inputs and results for the main and additional crosswalks
        /// all move from 6th-edition to 7th-edition fields. Each value and its user-changed flag
        /// move together, so a user override stays marked as one.
        /// </summary>
        private void InitHCM7thApproach(V12.Core.TApproachScenario to, V11.Scenario.TApproachScenario from)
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
        /// Lane-group counterpart: initial queue, platoon and blockage values, TWSC headways with
        /// their user-changed flags, unsignalized delay options and work zone lane count move from
        /// 6th-edition to 7th-edition fields.
        /// </summary>
        private void InitHCM7thLaneGroup(V12.Core.TLaneGroupScenario to, V11.Scenario.TLaneGroupScenario from)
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
        /// Writes the V12 network with the given ID into v11Net as one scenario keyed by that
        /// network's ID. Existing V11 nodes, approaches and lane groups at each index are freed
        /// first, so slots that are empty in V12 end up empty in V11. Signal time plans are
        /// exported in a second pass once every node exists.
        /// </summary>
        public void ExportToV11(Guid aNetworkID)
        {
            TCProject aProj = this.project;
            // Clears v11Net's scenarios so this export starts from none; the single network
            // scenario is added below.
            this.v11Net.scenarios.empty();
            // The network found by this ID supplies every object copied from here on.
            TCNetwork aNet = aProj.GetNetworkById(aNetworkID);
            ExportCopy(aNet, this.v11Net);
            this.v11Net.BackgroundMapType = aProj.BackgroundMapType;
            this.v11Net.LiveBingLabelInvisible = aProj.LiveBingLabelInvisible;
            // Ten Bing region entries, indices 0 to 9, are copied from the project onto the V11
            // network.
            for (int i = 0; i <= 9; ++i)
                this.v11Net.BingRegions[i] = aProj.BingRegions[i];

            this.v11Net.saveBingAnchorLatLon = aProj.saveBingAnchorLatLon;
            this.v11Net.saveBingAnchorPoint = aProj.saveBingAnchorPoint;
            this.v11Net.LiveBingAnchorLatLon = aProj.LiveBingAnchorLatLon;
            this.v11Net.LiveBingAnchorPoint = aProj.LiveBingAnchorPoint;

            // The network's own ID doubles as the scenario ID for every scenario created in this
            // export, so all levels point at the same scenario.
            Guid m_ID11 = aNet.NetworkID;
            V11.Scenario.TNetworkScenario tnScenario = new V11.Scenario.TNetworkScenario(this.v11Net, this.v11Net);
            ExportCopy(aNet.networkScenario, tnScenario);
            tnScenario.scenarioID = m_ID11;
            tnScenario.TIAXML = aNet.networkScenario.TIAXML;
            // The network scenario is added under the ID; the nodes, approaches, lane groups and
            // time plans below instead Assign into an entry that already exists under the same ID.
            this.v11Net.scenarios.dict.Add(m_ID11, tnScenario);
            // Node slots run from 1 to MAX_NODE_ID, so index 0 is never touched.
            for (int i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
            {
                // The old V11 node is freed whether or not V12 has a node here, so a slot empty in
                // V12 ends empty in V11.
                DelphiFunctions.FreeAndNil<V11.Core.TCNode>(ref this.v11Net.nodes[i]);
                if (aNet.nodes[i] != null)
                {
                    eObjType objType11 = Getv11ObjectType(aNet.nodes[i].objectType());
                    // The V11 class is picked by the type tag minus 2, since the class table
                    // starts at the tag with ordinal 2; a tag of ordinal 5, for example, selects
                    // classrefs[3]. The chosen class must have a constructor taking two arguments
                    // of the network's type, here both v11Net.
                    this.v11Net.nodes[i] = (V11.Core.TCNode)V11.Core.TCNetwork.classrefs[(byte)objType11 - 2].GetConstructor(new Type[]
                    {
                        this.v11Net.GetType(),
                        this.v11Net.GetType()
                    }).Invoke(new object[]
                    {
                        this.v11Net,
                        this.v11Net
                    });
                    ExportCopy(aNet.nodes[i], this.v11Net.nodes[i]);
                    V11.Scenario.TNodeScenario nodeScenario = new V11.Scenario.TNodeScenario(this.v11Net, this.v11Net);
                    // The node's scenario is first filled as a separate object and then copied in
                    // with Assign, instead of replacing the node's scenario instance.
                    ExportCopy(aNet.nodes[i].nodeScenario, nodeScenario);
                    nodeScenario.scenarioID = m_ID11;
                    this.v11Net.nodes[i].scenarios.dict[m_ID11].Assign(nodeScenario);
                    // Approach slots 1 to 9 are scanned; each new V11 approach is built with its
                    // node as owner and the network as second argument.
                    for (int ap = 1; ap <= 9; ++ap)
                    {
                        DelphiFunctions.FreeAndNil<V11.Core.TCApproach>(ref this.v11Net.nodes[i].mApproachs[ap]);
                        if (aNet.nodes[i].mApproachs[ap] != null)
                        {
                            eObjType objType = Getv11ObjectType(aNet.nodes[i].mApproachs[ap].objectType());
                            this.v11Net.nodes[i].mApproachs[ap] = (V11.Core.TCApproach)V11.Core.TCNetwork.classrefs[(byte)objType - 2]
                                .GetConstructor(new Type[]
                                {
                                    this.v11Net.nodes[i].GetType(),
                                    this.v11Net.GetType()
                                }).Invoke(new object[]
                                {
                                    this.v11Net.nodes[i],
                                    this.v11Net
                                });
                            ExportCopy(aNet.nodes[i].mApproachs[ap], this.v11Net.nodes[i].mApproachs[ap]);
                            V11.Scenario.TApproachScenario approachScenario = new V11.Scenario.TApproachScenario(this.v11Net.nodes[i].mApproachs[ap], this.v11Net);
                            ExportCopy(aNet.nodes[i].mApproachs[ap].approachScenario, approachScenario);
                            approachScenario.scenarioID = m_ID11;
                            this.v11Net.nodes[i].mApproachs[ap].scenarios.dict[m_ID11].Assign(approachScenario);
                            // Lane groups are scanned from LN_U_TURN up to the direction whose
                            // integer value is 6, with the same free-then-rebuild order as nodes
                            // and approaches.
                            for (DirectionEnum de = DirectionEnum.LN_U_TURN; (int)de <= 6; de++)
                            {
                                DelphiFunctions.FreeAndNil<V11.Core.TCLaneGroup>(ref this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de]);
                                if (aNet.nodes[i].mApproachs[ap].lngrps[(int)de] != null)
                                {
                                    eObjType objType2 = Getv11ObjectType(aNet.nodes[i].mApproachs[ap].lngrps[(int)de].objectType());
                                    this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de] = (V11.Core.TCLaneGroup)V11.Core
                                        .TCNetwork.classrefs[(byte)objType2 - 2].GetConstructor(new Type[]
                                        {
                                            this.v11Net.nodes[i].mApproachs[ap].GetType(),
                                            this.v11Net.GetType()
                                        }).Invoke(new object[]
                                        {
                                            this.v11Net.nodes[i].mApproachs[ap],
                                            this.v11Net
                                        });
                                    ExportCopy(aNet.nodes[i].mApproachs[ap].lngrps[(int)de], this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de]);
                                    V11.Scenario.TLaneGroupScenario laneGroupScenario
                                        = new V11.Scenario.TLaneGroupScenario(this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de],
                                            this.v11Net);
                                    ExportCopy(aNet.nodes[i].mApproachs[ap].lngrps[(int)de].laneGroupScenario,
                                        laneGroupScenario);

                                    laneGroupScenario.scenarioID = m_ID11;
                                    this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de].scenarios.dict[m_ID11]
                                        .Assign(laneGroupScenario);
                                }
                            }
                        }
                    }
                }
            }

            // Second pass: time plans can be shared between signals and refer to other nodes by
            // ID, so they are wired only after every V11 node exists.
            for (int i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
            {
                // Only signal nodes carry a time plan.
                if (aNet.nodes[i] != null && aNet.nodes[i] is TCSignal)
                {
                    TCTimePlan tp10 = aNet.nodes[i].GetTimePlan();
                    V11.Core.TCTimePlan tpCurr;
                    // The plan is built only by the signal listed first in its FNodeIDs. Every
                    // other signal in the list reuses the plan from that node's V11 counterpart,
                    // so a plan shared by nodes 3 and 7, with FNodeIDs[0] equal to 3, is created
                    // once at i = 3 and looked up at i = 7.
                    if (tp10.FNodeIDs[0] == i)
                    {
                        eObjType objType = Getv11ObjectType(tp10.objectType());
                        tpCurr = (V11.Core.TCTimePlan)V11.Core.TCNetwork.classrefs[(byte)objType - 2]
                            .GetConstructor(new Type[]
                            {
                                this.v11Net.GetType(),
                                this.v11Net.GetType()
                            })
                            .Invoke(new object[]
                            {
                                this.v11Net,
                                this.v11Net
                            });
                        ExportCopy(tp10, tpCurr);
                        V11.Scenario.TTimePlanScenario tpScenario = new V11.Scenario.TTimePlanScenario(this.v11Net, this.v11Net);
                        ExportCopy(tp10.timePlanScenario, tpScenario);
                        tpScenario.scenarioID = m_ID11;
                        // Phase slots 1 to 32 are rebuilt on the V11 scenario, each with the
                        // scenario as owner; empty V12 slots are skipped.
                        for (int j = 1; j <= 32; j++)
                        {
                            if (tp10.timePlanScenario.mTimePlanPhases[j] != null)
                            {
                                eObjType objType2 = Getv11ObjectType(tp10.timePlanScenario.mTimePlanPhases[j].objectType());
                                tpScenario.mTimePlanPhases[j] = (V11.Core.TCPhase)V11.Core.TCNetwork.classrefs[(byte)objType2 - 2].GetConstructor(new Type[]
                                {
                                    tpScenario.GetType(),
                                    this.v11Net.GetType()
                                }).Invoke(new object[]
                                {
                                    tpScenario,
                                    this.v11Net
                                });
                                ExportCopy(tp10.timePlanScenario.mTimePlanPhases[j], tpScenario.mTimePlanPhases[j]);
                            }
                        }

                        // The four time plan report entries are copied field by field, not through
                        // ImportCopy or ExportCopy; the loop counter indexes reports, not
                        // approaches.
                        for (int ap = 1; ap <= 4; ap++)
                        {
                            tpScenario.tpsReport[ap].stategyNumber = tp10.timePlanScenario.tpsReport[ap].stategyNumber;
                            tpScenario.tpsReport[ap].TimeServiceDesired =
                                tp10.timePlanScenario.tpsReport[ap].TimeServiceDesired;
                            tpScenario.tpsReport[ap].TimeEstDepart = tp10.timePlanScenario.tpsReport[ap].TimeEstDepart;
                            tpScenario.tpsReport[ap].servicePhase = tp10.timePlanScenario.tpsReport[ap].servicePhase;
                            tpScenario.tpsReport[ap].PhaseOmits = tp10.timePlanScenario.tpsReport[ap].PhaseOmits;
                            tpScenario.tpsReport[ap].PedOmits = tp10.timePlanScenario.tpsReport[ap].PedOmits;
                            tpScenario.tpsReport[ap].DetectionRange = tp10.timePlanScenario.tpsReport[ap].DetectionRange;
                            tpScenario.tpsReport[ap].LinkAssignment = tp10.timePlanScenario.tpsReport[ap].LinkAssignment;
                            tpScenario.tpsReport[ap].inUse = tp10.timePlanScenario.tpsReport[ap].inUse;
                        }
                        // The finished scenario is copied into the plan's existing entry for this
                        // scenario ID.
                        tpCurr.scenarios.dict[m_ID11].Assign(tpScenario);
                    }
                    else
                        tpCurr = this.v11Net.nodes[tp10.FNodeIDs[0]].GetTimePlan();
                    ((V11.Core.TCSignal)this.v11Net.nodes[i]).mSignalTimePlan = tpCurr;
                }
            }
        }

        /// <summary>
        /// Clears the project and rebuilds it from v11Net, creating one V12 network for each
        /// scenario ID in v11Net. Each pass selects that scenario on v11Net first, so every
        /// Selected() call below returns data for the same scenario at every level. Returns the
        /// fixed value 110 whatever number of networks was imported.
        /// </summary>
        public int ImportFromV11()
        {
            TCProject aProj = this.project;
            // Clearing first means the project ends up holding only what this import builds, apart
            // from the active network reused below.
            aProj.clear();
            aProj.BackgroundMapType = this.v11Net.BackgroundMapType;
            aProj.LiveBingLabelInvisible = this.v11Net.LiveBingLabelInvisible;
            for (int i = 0; i <= 9; ++i)
                this.project.BingRegions[i] = this.v11Net.BingRegions[i];
            this.project.saveBingAnchorLatLon = this.v11Net.saveBingAnchorLatLon;
            this.project.saveBingAnchorPoint = this.v11Net.saveBingAnchorPoint;
            this.project.LiveBingAnchorLatLon = this.v11Net.LiveBingAnchorLatLon;
            this.project.LiveBingAnchorPoint = this.v11Net.LiveBingAnchorPoint;
            // The first scenario is written into the project's active network; each later scenario
            // gets a new network from AddNewNetwork.
            bool needToCreateNetwork = true;
            foreach (Guid tcNetworkId in (IEnumerable<Guid>)this.v11Net.scenarios.DictKeys)
            {
                TCNetwork aNet;
                if (!needToCreateNetwork)
                    aNet = aProj.AddNewNetwork();
                else
                {
                    aNet = aProj.ActiveNetwork;
                    needToCreateNetwork = false;
                }

                // Selecting the scenario here decides which data all Selected() calls return
                // during this pass.
                this.v11Net.SetCurrentScenarioID(tcNetworkId);
                ImportCopy(this.v11Net, aNet);
                // The V12 network takes the V11 scenario ID as its own network ID, the reverse of
                // the export, where the network ID became the scenario ID.
                aNet.NetworkID = tcNetworkId;
                // The TIAXML text is turned into Base64 of its UTF-8 bytes; for example "AB"
                // becomes "QUI=".
                if (!string.IsNullOrEmpty(aNet.networkScenario.TIAXML))
                {
                    byte[] encodedURL = System.Text.Encoding.UTF8.GetBytes(aNet.networkScenario.TIAXML);
                    aNet.networkScenario.TIAXML = Convert.ToBase64String(encodedURL);
                }
                // The selected V11 scenario fills the network scenario; the explicit dataTime and
                // TIAXML assignments that follow take precedence over what the map copy wrote.
                ImportCopy(this.v11Net.scenarios.Selected(), aNet.networkScenario);
                aNet.networkScenario.dataTime = this.v11Net.scenarios.Selected().dataTime;
                aNet.networkScenario.TIAXML = this.v11Net.scenarios.Selected().TIAXML;
                // Runs after the map copy so the 6th-edition values end up in the 7th-edition
                // fields.
                this.InitHCM7thNetwork(aNet.networkScenario, this.v11Net.scenarios.Selected());
                for (int i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    // Any node already at this index is freed first, so slots empty in V11 end up
                    // empty in the new network.
                    DelphiFunctions.FreeAndNil<TCNode>(ref aNet.nodes[i]);
                    if (this.v11Net.nodes[i] != null)
                    {
                        // The V12 class comes from the network factory's class table, again at the
                        // type tag minus 2, and is built with the new network as both constructor
                        // arguments.
                        aNet.nodes[i] = (TCNode)aNet.Factory.ClassRefs[(byte)this.Getv12ObjectType(this.v11Net.nodes[i].objectType()) - 2]
                            .GetConstructor(new Type[]
                            {
                                aNet.GetType(),
                                aNet.GetType()
                            }).Invoke(new object[]
                            {
                                aNet,
                                aNet
                            });
                        ImportCopy(this.v11Net.nodes[i], aNet.nodes[i]);
                        ImportCopy(this.v11Net.nodes[i].scenarios.Selected(), aNet.nodes[i].nodeScenario);
                        // Runs after the node scenario copy so the 6th-edition node settings fill
                        // the 7th-edition fields.
                        this.InitHCM7thNode(aNet.nodes[i].nodeScenario, this.v11Net.nodes[i].scenarios.Selected());
                        // Approaches 1 to 9 are built with the new node as owner, copied, then
                        // given their scenario data and HCM 7th-edition values in that order.
                        for (int ap = 1; ap <= 9; ap++)
                        {
                            if (this.v11Net.nodes[i].mApproachs[ap] != null)
                            {
                                aNet.nodes[i].mApproachs[ap] = (TCApproach)aNet.Factory.ClassRefs[(byte)this.Getv12ObjectType(this.v11Net.nodes[i].mApproachs[ap].objectType()) - 2].GetConstructor(new Type[]
                                {
                                    aNet.nodes[i].GetType(),
                                    aNet.GetType()
                                }).Invoke(new object[]
                                {
                                    aNet.nodes[i],
                                    aNet
                                });
                                ImportCopy(this.v11Net.nodes[i].mApproachs[ap], aNet.nodes[i].mApproachs[ap]);
                                ImportCopy(this.v11Net.nodes[i].mApproachs[ap].scenarios.Selected(), aNet.nodes[i].mApproachs[ap].approachScenario);
                                this.InitHCM7thApproach(aNet.nodes[i].mApproachs[ap].approachScenario, this.v11Net.nodes[i].mApproachs[ap].scenarios.Selected());
                                // Lane groups follow the same direction range as export, from
                                // LN_U_TURN up to the value 6, each owned by its new approach.
                                for (DirectionEnum de = DirectionEnum.LN_U_TURN; (int)de <= 6; de++)
                                {
                                    if (this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de] != null)
                                    {
                                        aNet.nodes[i].mApproachs[ap].lngrps[(int)de] = (TCLaneGroup)aNet.Factory.ClassRefs[(byte)this.Getv12ObjectType(this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de].objectType()) - 2]
                                            .GetConstructor(new Type[]
                                            {
                                                aNet.nodes[i].mApproachs[ap].GetType(),
                                                aNet.GetType()
                                            }).Invoke(new object[]
                                            {
                                                aNet.nodes[i].mApproachs[ap],
                                                aNet
                                            });
                                        ImportCopy(this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de],
                                            aNet.nodes[i].mApproachs[ap].lngrps[(int)de]);
                                        ImportCopy(this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de].scenarios.Selected(),
                                            aNet.nodes[i].mApproachs[ap].lngrps[(int)de].laneGroupScenario);
                                        this.InitHCM7thLaneGroup(aNet.nodes[i].mApproachs[ap].lngrps[(int)de].laneGroupScenario,
                                            this.v11Net.nodes[i].mApproachs[ap].lngrps[(int)de].scenarios.Selected());
                                    }
                                }
                            }
                        }
                    }
                }

                // Time plans are wired after all nodes of this network exist, since non-owning
                // signals look up the plan through the V12 node at FNodeIDs[0].
                for (int i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (this.v11Net.nodes[i] != null && this.v11Net.nodes[i] is V11.Core.TCSignal)
                    {

                        V11.Core.TCTimePlan tp10 = this.v11Net.nodes[i].GetTimePlan();
                        TCTimePlan tpCurr;
                        // Only the signal listed first in the plan's FNodeIDs creates the V12
                        // plan; other signals take that node's plan, so one plan object is shared.
                        if (tp10.FNodeIDs[0] == i)
                        {
                            tpCurr = (TCTimePlan)aNet.Factory.ClassRefs[(byte)Getv12ObjectType(tp10.objectType()) - 2].GetConstructor(new Type[]
                            {
                                    aNet.GetType(),
                                    aNet.GetType()
                            }).Invoke(new object[]
                            {
                                    aNet,
                                    aNet
                            });
                            ImportCopy(tp10, tpCurr);
                            ImportCopy(tp10.scenarios.Selected(), tpCurr.timePlanScenario);
                            // Each of the 32 phase slots on the new plan's scenario is freed
                            // first; a new phase is stored only after its fields are copied, so
                            // the slot never holds a half-filled phase.
                            for (int j = 1; j <= 32; j++)
                            {
                                DelphiFunctions.FreeAndNil<TCPhase>(ref tpCurr.timePlanScenario.mTimePlanPhases[j]);
                                if (tp10.scenarios.Selected().mTimePlanPhases[j] != null)
                                {
                                    TCPhase aPhase = (TCPhase)aNet.Factory.ClassRefs[(byte)Getv12ObjectType(tp10.scenarios.Selected().mTimePlanPhases[j].objectType()) - 2]
                                        .GetConstructor(new Type[]
                                        {
                                            tpCurr.timePlanScenario.GetType(),
                                            aNet.GetType()
                                        }).Invoke(new object[]
                                        {
                                            tpCurr.timePlanScenario,
                                            aNet
                                        });
                                    ImportCopy(tp10.scenarios.Selected().mTimePlanPhases[j], aPhase);
                                    tpCurr.timePlanScenario.mTimePlanPhases[j] = aPhase;
                                }
                            }

                            // The four report entries are copied field by field from the selected
                            // V11 scenario; the counter indexes reports, not approaches.
                            for (int ap = 1; ap <= 4; ap++)
                            {
                                tpCurr.timePlanScenario.tpsReport[ap].stategyNumber =
                                    tp10.scenarios.Selected().tpsReport[ap].stategyNumber;
                                tpCurr.timePlanScenario.tpsReport[ap].TimeServiceDesired =
                                    tp10.scenarios.Selected().tpsReport[ap].TimeServiceDesired;
                                tpCurr.timePlanScenario.tpsReport[ap].TimeEstDepart =
                                    tp10.scenarios.Selected().tpsReport[ap].TimeEstDepart;
                                tpCurr.timePlanScenario.tpsReport[ap].servicePhase =
                                    tp10.scenarios.Selected().tpsReport[ap].servicePhase;
                                tpCurr.timePlanScenario.tpsReport[ap].PhaseOmits =
                                    tp10.scenarios.Selected().tpsReport[ap].PhaseOmits;
                                tpCurr.timePlanScenario.tpsReport[ap].PedOmits =
                                    tp10.scenarios.Selected().tpsReport[ap].PedOmits;
                                tpCurr.timePlanScenario.tpsReport[ap].DetectionRange =
                                    tp10.scenarios.Selected().tpsReport[ap].DetectionRange;
                                tpCurr.timePlanScenario.tpsReport[ap].LinkAssignment =
                                    tp10.scenarios.Selected().tpsReport[ap].LinkAssignment;
                                tpCurr.timePlanScenario.tpsReport[ap].inUse = tp10.scenarios.Selected().tpsReport[ap].inUse;
                            }
                        }
                        else
                        {
                            tpCurr = aNet.nodes[tp10.FNodeIDs[0]].GetTimePlan();
                        }

                        ((TCSignal)aNet.nodes[i]).mSignalTimePlan = tpCurr;
                    }
                }

                // Detector templates run over every index of the new network's array, from 0 to
                // its upper bound, reading v11Net's array at the same index.
                for (int i = 0; i <= aNet.detectTemplates.GetUpperBound(0); i++)
                {
                    // The existing template is freed first, so an empty V11 slot leaves the V12
                    // slot empty.
                    DelphiFunctions.FreeAndNil<TCDetectTemplate>(ref aNet.detectTemplates[i]);
                    if (this.v11Net.detectTemplates[i] != null)
                    {
                        // A fresh template is created with the network as both owner arguments and
                        // 0 as the third argument, then given the V11 detector count and name.
                        aNet.detectTemplates[i] = TCDetectTemplate.CreateB(aNet, aNet, 0);
                        aNet.detectTemplates[i].mDetectsNumber =
                            this.v11Net.detectTemplates[i].mDetectsNumber;
                        aNet.detectTemplates[i].name =
                            this.v11Net.detectTemplates[i].name;

                        // The map copy runs five times with the same arguments after the explicit
                        // assignments, so any field the map shares with them ends with the copied
                        // value.
                        for (int j = 0; j <= 4; j++)
                        {
                            ImportCopy(this.v11Net.detectTemplates[i], aNet.detectTemplates[i]);
                        }
                    }
                }
            }
            // The result is a fixed constant and does not reflect how many networks or objects
            // were imported.
            return 110;
        }
    }
}
