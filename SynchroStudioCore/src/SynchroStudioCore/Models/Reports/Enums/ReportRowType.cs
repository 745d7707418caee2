/*
 * Names each kind of row a report table can show, one member per quantity. The members run from
 * lane geometry, volumes, phasing and timing through detectors, queues, emissions and the
 * HCM-prefixed figures to intersection-wide values. ILaneReportRowsProvider keys its
 * LaneTableRowsMap by these members, so each member picks out at most one LaneReportRow in that
 * map. No member sets an explicit value, so the 609 members take the integers 0 to 608 in
 * declaration order.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    /// <summary>
    /// Values follow declaration order with no gaps. Adding a member anywhere but the end renumbers
    /// every member after it. That matters wherever a ReportRowType is cast to int, stored as a
    /// number or used as an index. Name-based handling such as ToString or Enum.Parse is
    /// unaffected.
    /// </summary>
    public enum ReportRowType
    {
        /// <summary>
        /// As the zero member, LaneConfiguration is also default(ReportRowType). An unassigned
        /// field, a fresh array slot or a default struct member of this type therefore reads as
        /// LaneConfiguration, not as an absent row.
        /// </summary>
        LaneConfiguration,

        /// <summary>
        /// IdealFlow is 1 and LaneWidth is 2, counting on from LaneConfiguration at 0; each
        /// following member adds one.
        /// </summary>
        IdealFlow,

        LaneWidth,

        Grade,

        StorageLength,

        StorageLanes,

        TaperLength,

        RightTurnOnRed,

        LinkSpeed,

        LinkDistance,

        TravelTime,

        LaneUtilFactor,

        PedBikeFactor,

        RightTurnFactor,

        /// <summary>
        /// The turn factor and saturated-flow members come in separate protected and permitted
        /// members, so showing both sides of a movement needs two rows, each looked up by its own
        /// key.
        /// </summary>
        LeftTurnFactorProtected,

        SaturatedFlowProtected,

        LeftTurnFactorPermitted,

        SaturatedFlowPermitted,

        SaturatedFlowRTOR,

        RightTurnChannelized,

        /// <summary>
        /// TrafficVolume and FutureVolume are distinct from the later Volume, HCMTrafficVolume and
        /// HCMFutureVolume members, so each of these names selects its own row even where the
        /// labels look alike.
        /// </summary>
        TrafficVolume,

        FutureVolume,

        ConflictingPeds,

        ConflictingBikes,

        PeakHourFactor,

        GrowthFactor,

        HeavyVehicles,

        BusBlockages,

        Parking,

        MidBlockTraffic,

        AdjFlow,

        SharedLaneTraffic,

        LaneGroupFlow,

        /// <summary>
        /// TurnType is 33 and RecallMode is 48, with the phase, split and clearance settings
        /// between them in that order.
        /// </summary>
        TurnType,

        ProtectedPhases,

        PermittedPhases,

        DetectorPhase,

        SwitchPhase,

        MinimumInitial,

        MinimumSplit,

        TotalSplit,

        TotalSplitPercent,

        YellowTime,

        AllRedTime,

        LostTimeAdjust,

        TotalLostTime,

        LeadLag,

        LeadLagOptimize,

        RecallMode,

        ActEffectGreen,

        ActuatedGCRatio,

        VCRatioActuated,

        VCRatio,

        /// <summary>
        /// LOS and ApproachLOS are separate from the HCM2000, HCM and edition-numbered
        /// level-of-service members further down. Picking one of those instead selects a different
        /// row, not a relabelled copy.
        /// </summary>
        ControlDelay,

        QueueDelay,

        TotalDelay,

        LOS,

        ApproachDelay,

        ApproachLOS,

        SignControl,

        MaximumGreen,

        VehicleExtension,

        MinimumGap,

        TimeBeforeReduce,

        TimeToReduce,

        WalkTime,

        FlashDontWalk,

        PedestrianCalls,

        /// <summary>
        /// Each percentile from 90th down to 10th has a green row followed at once by its term-code
        /// row. Green90thPercentile is 68 and Green90thTermCode is 69, and the pair repeats for the
        /// 70th, 50th, 30th and 10th, ending with Green10thTermCode at 77.
        /// </summary>
        Green90thPercentile,

        Green90thTermCode,

        Green70thPercentile,

        Green70thTermCode,

        Green50thPercentile,

        Green50thTermCode,

        Green30thPercentile,

        Green30thTermCode,

        Green10thPercentile,

        Green10thTermCode,

        ClearanceTime,

        PhasesMovement,

        PhasesLeadLagOptimize,

        MaximumSplit,

        MaximumSplitPercent,

        DualEntry,

        InhibitMax,

        StartTime,

        EndTime,

        YieldForceOff,

        /// <summary>
        /// The members ending in 170 are their own members, apart from YieldForceOff and
        /// LocalYield, so each variant has its own key and row.
        /// </summary>
        YieldForceOff170,

        LocalStartTime,

        LocalYield,

        LocalYield170,

        EnterBlockedIntersection,

        LaneAlignment,

        MedianWidth,

        LinkOffset,

        CrosswalkWidth,

        TwoWayLeftTurnLane,

        HeadwayFactor,

        TurningSpeed,

        /// <summary>
        /// NumberOfDetectors, DetectorTemplate and the leading and trailing members sit just before
        /// the per-detector block, at 100 to 103.
        /// </summary>
        NumberOfDetectors,

        DetectorTemplate,

        LeadingDetector,

        TrailingDetector,

        /// <summary>
        /// Detectors 1 to 5 each have Position, Size, Type, Channel and Extend members in that
        /// order, but only detector 1 also has Queue and Delay. Code that indexes detectors cannot
        /// assume a fixed stride. Detector1Position is 104 and Detector2Position is 111 because of
        /// the two extra rows. After that the stride is five: 116, 121 and 126.
        /// </summary>
        Detector1Position,

        Detector1Size,

        Detector1Type,

        Detector1Channel,

        Detector1Extend,

        Detector1Queue,

        Detector1Delay,

        Detector2Position,

        Detector2Size,

        Detector2Type,

        Detector2Channel,

        Detector2Extend,

        Detector3Position,

        Detector3Size,

        Detector3Type,

        Detector3Channel,

        Detector3Extend,

        Detector4Position,

        Detector4Size,

        Detector4Type,

        Detector4Channel,

        Detector4Extend,

        Detector5Position,

        Detector5Size,

        Detector5Type,

        Detector5Channel,

        Detector5Extend,

        /// <summary>
        /// Queue lengths, capacity reductions and ReducedVCRatio follow the detector block,
        /// starting at 131 for QueueLength50th.
        /// </summary>
        QueueLength50th,

        QueueLength95th,

        InternalLinkDistance,

        TurnBayLength,

        BaseCapacity,

        StarvationCapReduction,

        SpillbackCapReduction,

        StorageCapReduction,

        ReducedVCRatio,

        /// <summary>
        /// Stops through DilemmaVehicles are single members each, with no protected or permitted
        /// split.
        /// </summary>
        Stops,

        FuelUsed,

        COEmissions,

        NOxEmissions,

        VOCEmissions,

        DilemmaVehicles,

        Node,

        StorageSpace,

        ReferenceTime,

        AdjustedReferenceTime,

        VolumePerCycle90th,

        VolumeToStorage,

        IsolatedTimings,

        LeadingOption,

        LaggingOption,

        LeadLagOption,

        /// <summary>
        /// Short names here, such as Volume, LostTime, MinimumGreen and SaturatedFlow, are separate
        /// members from TrafficVolume, TotalLostTime, MinimumInitial and SaturatedFlowProtected
        /// earlier. Names that read alike never share a value or a map entry.
        /// </summary>
        Volume,

        Pedestrians,

        PedButton,

        PedestrianTiming,

        FreeRight,

        LostTime,

        MinimumGreen,

        ReferenceCycleLength,

        CombinedVolume,

        TurningFactor,

        SaturatedFlow,

        PedestrianIntfTime,

        PedestrianFrequency,

        ProtectedOptionAllowed,

        ProtectedReferenceTime,

        ProtectedAdjustedReferenceTime,

        PermittedOption,

        /// <summary>
        /// The A and B variants of permitted saturation and reference time are adjacent pairs.
        /// PermittedReferenceTime and PermittedAdjustedReferenceTime follow them as separate
        /// members.
        /// </summary>
        PermittedAdjustedSaturationA,

        PermittedReferenceTimeA,

        PermittedAdjustedSaturationB,

        PermittedReferenceTimeB,

        PermittedReferenceTime,

        PermittedAdjustedReferenceTime,

        SplitOption,

        SplitReferenceTimeCombined,

        SplitReferenceTimeSeparate,

        SplitReferenceTime,

        SplitAdjustedReferenceTime,

        SummaryProtectedOptions,

        SummaryPermittedOptions,

        SummarySplitOption,

        SummaryMinimum,

        RightAdjustedReferenceTime,

        RightCrossThruReferenceTime,

        RightOncomingLeftReferenceTime,

        RightCombinedReferenceTime,

        /// <summary>
        /// The PermittedLeft members form one unbroken run from PermittedLeftCycleLength at 192 to
        /// PermittedLeftfLT at 218. A range check on that prefix stays valid only while no other
        /// member is inserted inside the run.
        /// </summary>
        PermittedLeftCycleLength,

        PermittedLeftActualGreen,

        PermittedLeftEffectiveGreen,

        PermittedLeftOpposingEffectiveGreen,

        PermittedLeftLanesNumber,

        PermittedLeftOpposingLanes,

        PermittedLeftAdjustedLeftFlow,

        PermittedLeftPropLeftTurns,

        PermittedLeftPropLeftOpposing,

        PermittedLeftAdjustedOpposingFlow,

        PermittedLeftTotalLostTime,

        PermittedLeftLTC,

        PermittedLeftVolc,

        PermittedLeftRpo,

        PermittedLeftGf,

        PermittedLeftQro,

        PermittedLeftGq,

        PermittedLeftGu,

        PermittedLeftN,

        PermittedLeftPTho,

        PermittedLeftEL1,

        PermittedLeftPL,

        PermittedLeftFmin,

        PermittedLeftFm,

        PermittedLeftEL2,

        PermittedLeftGdiff,

        PermittedLeftfLT,

        /// <summary>
        /// The Coordinatability members are likewise contiguous, from CoordinatabilityFactor1 at
        /// 219 to CoordinatabilityFactor at 231.
        /// </summary>
        CoordinatabilityFactor1,

        CoordinatabilityTrafficStorageSpace,

        CoordinatabilityFactor2,

        CoordinatabilityProportionTrafficInPlatoon,

        CoordinatabilityPlatoonAdjustment,

        CoordinatabilityMainStreetVolume,

        CoordinatabilityVolumeAdjustment,

        CoordinatabilityCycleLengthFirstStreet,

        CoordinatabilityCycleLengthSecondStreet,

        CoordinatabilityCombinedCycleLength,

        CoordinatabilityCycleLengthIncrease,

        CoordinatabilityCycleAdjustment,

        CoordinatabilityFactor,

        /// <summary>
        /// DetailsByLaneGroup, DetailsByApproach and DetailsByIntersection are 232 to 234, between
        /// the coordinatability block and the measures-of-effectiveness block.
        /// </summary>
        DetailsByLaneGroup,

        DetailsByApproach,

        DetailsByIntersection,

        /// <summary>
        /// The MeasuresOfEffect members run from 235 to 256. The Scenario members follow them from
        /// 257 for ScenarioDescription to 263 for ScenarioIntersectionsNumber.
        /// </summary>
        MeasuresOfEffectFutureVolume,

        MeasuresOfEffectControlDelay,

        MeasuresOfEffectQueueDelay,

        MeasuresOfEffectTotalDelayPerVehicle,

        MeasuresOfEffectTotalDelayHour,

        MeasuresOfEffectStopsPerVehicle,

        MeasuresOfEffectStops,

        MeasuresOfEffectAverageSpeed,

        MeasuresOfEffectTotalTravelTime,

        MeasuresOfEffectTravelDistance,

        MeasuresOfEffectFuelConsumed,

        MeasuresOfEffectFuelEconomy,

        MeasuresOfEffectCOEmissions,

        MeasuresOfEffectNOxEmissions,

        MeasuresOfEffectVOCEmissions,

        MeasuresOfEffectUnservedVehicles,

        MeasuresOfEffectDilemmaVehicles,

        MeasuresOfEffectPerformanceIndex,

        MeasuresOfEffectMostPopularCycle,

        MeasuresOfEffectAlternative,

        MeasuresOfEffectTimingPlanId,

        MeasuresOfEffectDataDate,

        ScenarioDescription,

        ScenarioDataDate,

        ScenarioTimingPlanId,

        ScenarioAlternative,

        ScenarioNumberOfSignalizedNodes,

        ScenarioMostPopularCycle,

        ScenarioIntersectionsNumber,

        /// <summary>
        /// HCM2000 members fill 264 to 330 here, but the intersection-level HCM2000 members come
        /// much later, at 590 to 599. A numeric range check on this block alone would miss those
        /// later members.
        /// </summary>
        HCM2000SignalizedPeakHourFactor,

        HCM2000RightPedBikeFactor,

        HCM2000LeftPedBikeFactor,

        HCM2000RightTurnFactor,

        HCM2000LeftTurnFactorProtected,

        HCM2000SaturatedFlowProtected,

        HCM2000LeftTurnFactorPermitted,

        HCM2000SaturatedFlowPermitted,

        HCM2000RTORReduction,

        HCM2000LaneGroupFlow,

        HCM2000ActuatedGreen,

        HCM2000ActuatedEffectGreen,

        HCM2000ActuatedGCRatio,

        HCM2000LaneGroupCapacity,

        HCM2000VSRatioProtected,

        HCM2000VSRatioPermitted,

        HCM2000VCRatio,

        HCM2000UniformDelay,

        HCM2000ProgressionFactor,

        HCM2000IncrementalDelay,

        HCM2000LaneGroupDelay,

        HCM2000LaneGroupLevelOfService,

        HCM2000SignalizedApproachDelay,

        HCM2000SignalizedApproachLevelOfService,

        HCM2000TWSCGrade,

        HCM2000HourlyFlowRate,

        HCM2000PedestrianRate,

        HCM2000PedestrianLaneWidth,

        HCM2000PedestrianWalkSpeed,

        HCM2000PedestrianBlockage,

        HCM2000RightTurnFlare,

        HCM2000MedianType,

        HCM2000MedianStorage,

        HCM2000UpstreamSignal,

        HCM2000PlatoonUnblocked,

        HCM2000ConflictingVolume,

        HCM2000ConflictingVolumeStage1,

        HCM2000ConflictingVolumeStage2,

        HCM2000UnblockedVolume,

        HCM2000CriticalGapSingle,

        HCM2000CriticalGapTwoStage,

        HCM2000FollowUpTime,

        HCM2000QueueFree,

        HCM2000Capacity,

        HCM2000LaneTWSCVolumeTotal,

        HCM2000LaneTWSCVolumeLeft,

        HCM2000LaneTWSCVolumeRight,

        HCM2000LaneTWSCCapacity,

        HCM2000LaneVolumeToCapacity,

        HCM2000LaneQueueLength95th,

        HCM2000LaneControlDelay,

        HCM2000LaneLevelOfService,

        HCM2000UnsignalizedApproachDelay,

        HCM2000UnsignalizedApproachLevelOfService,

        HCM2000LaneAdjustedHeadway,

        HCM2000LaneDepartureHeadway,

        HCM2000LaneDegreeUtilization,

        HCM2000LaneAWSCCapacity,

        HCM2000LaneAWSCVolumeTotal,

        HCM2000LaneAWSCVolumeLeft,

        HCM2000LaneAWSCVolumeRight,

        HCM2000ApproachVolume,

        HCM2000CrossingVolume,

        HCM2000HighCapacity,

        HCM2000HighVCRatio,

        HCM2000LowCapacity,

        HCM2000LowVCRatio,

        /// <summary>
        /// Members prefixed HCM with no edition number start here at 331 with HCMTrafficVolume. The
        /// few edition-numbered members appear only at the very end.
        /// </summary>
        HCMTrafficVolume,

        HCMFutureVolume,

        HCMHeavyVehicles,

        HCMPercentHeavyVehicles,

        HCMOpposingRightTurnInfluence,

        HCMMovementFlow,

        HCMNumberOfLanes,

        HCMConflictingPeds,

        HCMRightTurnChannelized,

        HCMVehiclesInMedianStorage,

        HCMGrade,

        /// <summary>
        /// The HCMApproach members cover approach-level vehicle, roundabout, pedestrian and bicycle
        /// quantities as one run. Their order inside the run fixes their values, so insertions here
        /// shift every later HCM member.
        /// </summary>
        HCMApproachOpposingApproach,

        HCMApproachOpposingLanes,

        HCMApproachConflictiongApproachLeft,

        HCMApproachConflictingLanesLeft,

        HCMApproachConflictingApproachRight,

        HCMApproachConflictiongLanesRight,

        HCMApproachControlDelay,

        HCMApproachLevelOfService,

        HCMApproachTWSCPedLevelOfService,

        HCMApproachDelay,

        HCMApproachMarkedCrosswalk,

        HCMApproachRRFB,

        HCMApproachKFactor,

        HCMApproachAverageDissatisfactionProb,

        HCMApproachPedCrossingLevelOfService,

        HCMApproachDirection,

        HCMApproachMedianPresent,

        HCMApproachEntryLanes,

        HCMApproachConflictingCircleLanes,

        HCMApproachAdjustedApproachFlow,

        HCMApproachDemandFlowRate,

        HCMApproachVehiclesCirculating,

        HCMApproachVehiclesExiting,

        HCMApproachRoundaboutFollowUpHeadway,

        HCMApproachPedVolumeCrossingLeg,

        HCMApproachPedCapacityAdjust,

        HCMApproachRoundaboutApproachDelay,

        HCMApproachRoundaboutApproachLevelOfService,

        HCMApproachCrosswalkLength,

        HCMApproachCrosswalkWidth,

        HCMApproachTotalNumberOfLanesCrossed,

        HCMApproachNumberOfRightTurnIslands,

        HCMApproachTypeOfControl,

        HCMApproachCorrespondingSignalPhase,

        HCMApproachEffectiveWalkTime,

        HCMApproachRightCornerSizeA,

        HCMApproachRightCornerSizeB,

        HCMApproachRightCornerCurbRadius,

        HCMApproachRightCornerTotalArea,

        HCMApproachPedLeftRightFlowRate,

        HCMApproachPedRightLeftFlowRate,

        HCMApproachPedRightSidewalkFlowRate,

        HCMApproachVehPermittedLeftFlowInWalk,

        HCMApproachVehPermittedRightFlowInWalk,

        HCMApproachVehRTORFlowInWalk,

        HCMApproachVeh85thPercentileSpeed,

        HCMApproachRightCornerAreaPerPed,

        HCMApproachRightCornerQualityOfService,

        HCMApproachPedCirculationArea,

        HCMApproachCrosswalkCirculationCode,

        HCMApproachPedestrianDelay,

        HCMApproachPedestrianComplianceCode,

        HCMApproachPedestrianCrosswalkScore,

        HCMApproachPedestrianCrosswalkLevelOfService,

        HCMApproachBicycleFlowRate,

        HCMApproachTotalFlowRate,

        HCMApproachEffectiveGreenForBike,

        HCMApproachCrossStreetWidth,

        HCMApproachThroughLanesNumber,

        HCMApproachThroughLaneWidth,

        HCMApproachBicycleLaneWidth,

        HCMApproachBicycleStripedParkingLaneWidth,

        HCMApproachPavedShoulderWidth,

        HCMApproachCurbIsPresent,

        HCMApproachOnStreetParking,

        HCMApproachBicycleLaneCapacity,

        HCMApproachBicycleDelay,

        HCMApproachBicycleCompliance,

        HCMApproachBicycleLevelOfServiceScore,

        HCMApproachBicycleLevelOfService,

        /// <summary>
        /// Conflicting flow, critical headway and potential and movement capacity come in
        /// all-stage, stage-1 and stage-2 variants as separate adjacent members.
        /// </summary>
        HCMConflictingFlowAll,

        HCMConflictingFlowStage1,

        HCMConflictingFlowStage2,

        HCMCriticalHeadway,

        HCMCriticalHeadwayStage1,

        HCMCriticalHeadwayStage2,

        HCMFollowUpHeadway,

        HCMPotCap1Maneuver,

        HCMPotCap1ManeuverStage1,

        HCMPotCap1ManeuverStage2,

        HCMPlatoonBlockedPercent,

        HCMMovCap1Maneuver,

        HCMMovCap2Maneuver,

        HCMMovCap2ManeuverStage1,

        HCMMovCap2ManeuverStage2,

        HCMMovementNumber,

        HCMInitialQueue,

        HCMLaneWidthAdjust,

        HCMCAVBaseSaturatedFlow,

        HCMCAVProtectedLeftLaneAdjust,

        HCMCAVPermittedLeftLaneAdjust,

        HCMPedBikeAdjust,

        HCMParkingBus,

        HCMWorkZone,

        HCMWorkZoneLanesOpen,

        HCMAdjustedSaturatedFlow,

        HCMAdjustedFlowRate,

        HCMAdjustedNumberOfLanes,

        HCMCapacity,

        HCMArriveOnGreen,

        HCMSaturatedFlow,

        HCMGroupVolume,

        HCMGroupSaturatedFlow,

        HCMQueueServe,

        HCMCycleQueueClear,

        HCMPropInLane,

        HCMLaneGroupCapacity,

        HCMVCRatio,

        HCMAvailableCapacity,

        HCMPlatoonRatio,

        HCMPropArriveOnGreen,

        HCMUpstreamFilter,

        HCMUniformDelay,

        HCMIncrementalDelay,

        HCMInitialQueueDelay,

        HCMPercentileBackOfQueue,

        HCMUnsigMovementDelay,

        HCMLaneGroupDelay,

        HCMLaneGroupLevelOfService,

        HCMApproachVolume,

        HCMApproachLOS,

        /// <summary>
        /// The HCMLane members carry both TWSC and AWSC variants of capacity, control delay and
        /// 95th percentile as distinct members. A lane row must use the variant matching its
        /// control type to get the right row.
        /// </summary>
        HCMLaneVolumeLeftPercent,

        HCMLaneVolumeThruPercent,

        HCMLaneVolumeRightPercent,

        HCMLaneSignControl,

        HCMLaneTrafficVolumeByLane,

        HCMLaneVolumeLeft,

        HCMLaneVolumeThru,

        HCMLaneVolumeRight,

        HCMLaneFlowRate,

        HCMLaneGeometryGroup,

        HCMLaneUtilizationDegree,

        HCMLaneDepartureHeadway,

        HCMLaneConvergence,

        HCMLaneTWSCCapacity,

        HCMLaneAWSCCapacity,

        HCMLaneServiceTime,

        HCMLaneVCRatio,

        HCMLaneAWSCControlDelay,

        HCMLaneTWSCControlDelay,

        HCMLaneLevelOfService,

        HCMLaneAWSC95thPercentile,

        HCMLaneTWSC95thPercentile,

        HCMLaneDesignatedMoves,

        HCMLaneAssumedMoves,

        HCMLaneRightTurnChannelized,

        HCMLaneUtilFactor,

        HCMLaneFollowUpHeadway,

        HCMLaneCriticalHeadway,

        HCMLaneAIntercept,

        HCMLaneBSlope,

        HCMLaneCAVAIntercept,

        HCMLaneCAVBSlope,

        HCMLaneCAVAFactor,

        HCMLaneCAVBFactor,

        HCMLaneEntryFlow,

        HCMLaneCapacityEntryLane,

        HCMLaneEntryHeadwayAdjustFactor,

        HCMLaneFlowEntry,

        HCMLaneCapacityEntry,

        HCMLaneRoundaboutVCRatio,

        HCMLaneControlDelay,

        HCMLaneRoundaboutLevelOfService,

        HCMLaneRoundabout95thPercentile,

        /// <summary>
        /// The HCMCrosswalk, HCMTimer, HCMDetailMovement and HCMDetailProtectedRight members follow
        /// in that order and close the HCM-prefixed block at 566.
        /// </summary>
        HCMCrosswalkLength,

        HCMCrosswalkLanesCrossed,

        HCMCrosswalkCriticalHeadway,

        HCMCrosswalkProbOfDelayedCrossing,

        HCMCrosswalkVehVolumeCrossed,

        HCMCrosswalkYieldRate,

        HCMCrosswalkProbOfBlockedLane,

        HCMCrosswalkDelayForAdqGap,

        HCMCrosswalkPedPlatooning,

        HCMCrosswalkPedVolCrossed,

        HCMCrosswalkGroupCriticalHeadway,

        HCMCrosswalkAveragePedDelay,

        HCMTimerAssignedPhases,

        HCMTimerPhaseDuration,

        HCMTimerChangePeriod,

        HCMTimerMaxGreenSetting,

        HCMTimerMaxQueueClearTime,

        HCMTimerGreenExtensionTime,

        HCMTimerCaseNo,

        HCMTimerMaxAllowedHeadway,

        HCMTimerProbOfPhaseCall,

        HCMTimerProbOfMaxOut,

        HCMDetailMovementAssigned,

        HCMDetailMovementSaturatedFlow,

        HCMDetailMovementLaneAssignment,

        HCMDetailMovementLanesInGroup,

        HCMDetailMovementGroupVolume,

        HCMDetailMovementGroupSaturatedFlow,

        HCMDetailMovementQueueServeTime,

        HCMDetailMovementCycleQueueClearTime,

        HCMDetailMovementPermittedLeftSaturatedFlow,

        HCMDetailMovementSharedLeftSaturatedFlow,

        HCMDetailMovementPermittedLeftEffectiveGreen,

        HCMDetailMovementPermittedLeftServeTime,

        HCMDetailMovementSharedLeftQueueServeTime,

        HCMDetailMovementTimeToFirstBlockage,

        HCMDetailMovementServeTimePreBlockage,

        HCMDetailMovementPropLeftInsideLane,

        HCMDetailMovementLaneGroupCapacity,

        HCMDetailMovementVCRatio,

        HCMDetailMovementAvailableCapacity,

        HCMDetailMovementUpstreamFilter,

        HCMDetailMovementUniformDelay,

        HCMDetailMovementIncrementalDelay,

        HCMDetailMovementInitialQueueDelay,

        HCMDetailMovementControlDelay,

        HCMDetailMovement1TermQueue,

        HCMDetailMovement2TermQueue,

        HCMDetailMovement3TermQueue,

        HCMDetailMovementBackOfQueueFactor,

        HCMDetailMovementBackOfQueuePercentile,

        HCMDetailMovementStorageRatioPercentile,

        HCMDetailMovementInitialQueue,

        HCMDetailMovementFinalQueue,

        HCMDetailMovementSaturatedDelay,

        HCMDetailMovementSaturatedQueue,

        HCMDetailMovementSaturatedCapacity,

        HCMDetailMovementInitialQueueClearTime,

        HCMDetailProtectedRightSaturatedFlow,

        HCMDetailProtectedRightEffectiveGreen,

        HCMDetailProtectedRightOutsideLane,

        /// <summary>
        /// IncludeApplicableSummary is 567. From here to the end the members carry intersection-,
        /// cycle- and offset-level names rather than per-movement ones.
        /// </summary>
        IncludeApplicableSummary,

        AreaType,

        CycleLength,

        Offset,

        OffsetReferencePhase,

        OffsetReferencedTo,

        PhasesOffset,

        ControlType,

        ActuatedCycleLength,

        SplitsDiagram,

        MaxVCRatio,

        IntersectionSignalDelay,

        IntersectionCapacityUtilization,

        ICULOS,

        AnalysisPeriod,

        Description,

        NaturalCycle,

        IntersectionLOS,

        /// <summary>
        /// The actuated cycle members run from 90th down to 10th percentile in the same order as
        /// the green percentile members earlier.
        /// </summary>
        ActuatedCycle90th,

        ActuatedCycle70th,

        ActuatedCycle50th,

        ActuatedCycle30th,

        ActuatedCycle10th,

        HCM2000IntersectionDelay,

        HCM2000IntersectionLevelOfService,

        HCM2000IntersectionVCRatio,

        HCM2000ActuatedCycle,

        HCM2000SumOfLostTime,

        HCM2000UnsignalizedLevelOfService,

        HCM2000AWSCAverageDelay,

        HCM2000TWSCAverageDelay,

        HCM2000MaxVCRatioHigh,

        HCM2000MaxVCRatioLow,

        /// <summary>
        /// HCMIntersectionDelay, HCMIntersectionLevelOfService and HCMTWSCIntersectionDelay are 600
        /// to 602 and carry no edition number, unlike the pairs that follow.
        /// </summary>
        HCMIntersectionDelay,

        HCMIntersectionLevelOfService,

        HCMTWSCIntersectionDelay,

        /// <summary>
        /// Each edition's intersection control delay and level of service form an adjacent pair:
        /// HCM7th at 603 and 604, HCM6th at 605 and 606, HCM2010 at 607 and 608. These are in the
        /// same order as ReportType lists HCM7th, HCM6th and HCM2010.
        /// </summary>
        HCM7thControlDelay,

        HCM7thLevelOfService,

        HCM6thControlDelay,

        HCM6thLevelOfService,

        HCM2010ControlDelay,

        /// <summary>
        /// HCM2010LevelOfService is the last member at 608. Appending new members after it leaves
        /// every existing value unchanged.
        /// </summary>
        HCM2010LevelOfService
    }

}
