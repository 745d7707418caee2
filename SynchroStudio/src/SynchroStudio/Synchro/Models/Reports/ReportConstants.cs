/*
 * Holds the fixed values that report settings draw on: default header and footer texts built from
 * macro strings in MessageConstants, the allowed font names and sizes, zoom, page and
 * preview-image numbers, and the names of stored-setting keys. It also holds lookup tables between
 * row identifiers of two report models. One table maps eDataRows to ReportRowType, and another
 * maps ReportRowGroupType back to TReportOptionsEnum. Further sets, named for separator and scope
 * handling, tag row groups and sub-report types, and a table gives preview image URIs. Every
 * member is static and built once, on first access to the class, except the top-right footer text,
 * which is a property recomputed on each read.
 */
using System.Collections.Generic;

using SynchroStudio.Common.Constants;
using SynchroStudio.Synchro.Models.Reports.Enums;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudio.Synchro.Models.Reports {
    /// <summary>
    /// A static class, so it is never instantiated. Its static field initializers run in the order
    /// they appear the first time any member is touched.
    /// </summary>
    public static class ReportConstants {
        /// <summary>
        /// These defaults are read from MessageConstants while this class initializes. Any
        /// exception thrown by one of these lookups is therefore raised during type initialization
        /// and surfaces as a TypeInitializationException on first use of any ReportConstants
        /// member, not just this field.
        /// </summary>
        public static readonly string DefaultHeaderTopLeftString = MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.Title];
        public static readonly string DefaultHeaderBottomLeftString = MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.Title2];
        /// <summary>
        /// The top-right header slot is empty by default: it holds string.Empty, not a macro.
        /// </summary>
        public static readonly string DefaultHeaderTopRightString = string.Empty;
        /// <summary>
        /// The date macro sits in the bottom-right header slot, under the empty top-right one.
        /// </summary>
        public static readonly string DefaultHeaderBottomRightString = MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.Date];

        /// <summary>
        /// Five macro strings joined by single spaces into one footer text. If one macro string is
        /// empty, its neighbours end up two spaces apart rather than one.
        /// </summary>
        public static readonly string DefaultFooterTopLeftString = $"{MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioName]} {MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioDescription]} {MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioDate]} {MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioTime]} {MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioAlternative]}";
        /// <summary>
        /// This is a property, not a readonly field, so the text is rebuilt on every read from
        /// ResolveBuildMajorNumber. With the current return value, each read gives "Synchro 12
        /// Report".
        /// </summary>
        public static string DefaultFooterTopRightString => $"Synchro {ResolveBuildMajorNumber()} Report";

        public static readonly string DefaultFooterBottomLeftString = MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.ScenarioAnalyst];
        /// <summary>
        /// The word Page and a single space come before the page macro, so the slot reads as that
        /// prefix followed by whatever the macro string is.
        /// </summary>
        public static readonly string DefaultFooterBottomRightString = $"Page {MessageConstants.ReportMacrosTypeStrings[ReportMacrosType.Page]}";

        /// <summary>
        /// A HashSet&lt;string&gt; with the default comparer does an ordinal, case-sensitive
        /// Contains. So "Arial" matches but "arial" or "ARIAL" does not. The readonly modifier
        /// fixes only the reference, so the set's contents can still be changed at runtime.
        /// </summary>
        public static readonly HashSet<string> ReportFontNames = new HashSet<string> { "Arial", "Trebuchet MS", "Times New Roman" };
        /// <summary>
        /// A membership set, not a range: Contains(10) and Contains(12) are true, but Contains(11)
        /// is false even though 11 lies between them.
        /// </summary>
        public static readonly HashSet<int> ReportFontSizes = new HashSet<int> { 7, 8, 9, 10, 12 };

        /// <summary>
        /// A single space, the same separator the default footer text places between its macros.
        /// </summary>
        public static readonly string TitleSeparator = " ";
        /// <summary>
        /// These keys are matched by their exact text. If the text is renamed, a value saved under
        /// the old name is no longer found by a lookup that uses the new one.
        /// </summary>
        public static readonly string ReportSettingsRegistryKey = "Reports";
        public static readonly string PreviewZoomRegistryKey = "PreviewZoom";

        /// <summary>
        /// The plain zoom default, a positive percentage, unlike the two negative values below.
        /// </summary>
        public static readonly int DefaultZoomPercent = 100;
        /// <summary>
        /// The two fit modes use negative numbers, so they can never collide with a real percentage
        /// such as DefaultZoomPercent (100). A zoom value must therefore be checked against -1 and
        /// -2 before it is treated as a percent.
        /// </summary>
        public static readonly int ZoomToHeightValue = -1;
        public static readonly int ZoomToWidthValue = -2;

        public static readonly int DefaultPageNumber = 1;

        /// <summary>
        /// Width and height are a pair: 98 by 126 is a ratio of about 0.78. Changing one without
        /// the other alters the preview's proportions.
        /// </summary>
        public static readonly int PreviewImageWidth = 98;
        public static readonly int PreviewImageHeight = 126;

        /// <summary>
        /// The largest page count the constants allow, paired with DefaultPageNumber of 1 as the
        /// starting value.
        /// </summary>
        public static readonly int MaxPages = 9999;

        public static readonly bool DefaultSkipUnrelatedRows = true;

        /// <summary>
        /// Returns the fixed number 12. DefaultFooterTopRightString calls this on each read, so a
        /// changed return value appears in every later read of that property without any cached
        /// copy to refresh.
        /// </summary>
        private static int ResolveBuildMajorNumber() {
            return 12;
        }

        /// <summary>
        /// Translates each listed eDataRows value to its ReportRowType. Most names match, but some
        /// do not. For example, RTOR maps to RightTurnOnRed, Lane1b to LaneGroup1b, Lanesb to
        /// LaneNumbers and Segment_SPATvT to SegmentSpatVehicleTime, so entries must not be assumed
        /// to match by name. The initializer calls Dictionary.Add, so a repeated key throws
        /// ArgumentException during type initialization. An unlisted key makes the indexer throw
        /// KeyNotFoundException, so TryGetValue is the lookup to use for values that may be absent.
        /// Exposing it as IReadOnlyDictionary keeps Add and Remove off the declared type.
        /// </summary>
        public static readonly IReadOnlyDictionary<eDataRows, ReportRowType> OldToNewSynchroReportRowsMapping = new Dictionary<eDataRows, ReportRowType>
        {
            { eDataRows.Title, ReportRowType.Title },
            { eDataRows.Title2, ReportRowType.Title2 },
            { eDataRows.DateAndTime, ReportRowType.DateTime },
            { eDataRows.Intersection, ReportRowType.Intersection },
            { eDataRows.Lane1, ReportRowType.Lane1 },
            { eDataRows.Lane2, ReportRowType.Lane2 },
            { eDataRows.Lane3, ReportRowType.Lane3 },
            { eDataRows.Lane4, ReportRowType.Lane4 },
            { eDataRows.Lane5, ReportRowType.Lane5 },
            { eDataRows.Lane6, ReportRowType.Lane6 },
            { eDataRows.AdvancedLane1, ReportRowType.AdvancedLane1 },
            { eDataRows.AdvancedLane2, ReportRowType.AdvancedLane2 },
            { eDataRows.AdvancedLane3, ReportRowType.AdvancedLane3 },
            { eDataRows.AdvancedLane4, ReportRowType.AdvancedLane4 },
            { eDataRows.AdvancedLane5, ReportRowType.AdvancedLane5 },
            { eDataRows.AdvancedLane6, ReportRowType.AdvancedLane6 },
            { eDataRows.Volume, ReportRowType.Volume },
            { eDataRows.RTOR, ReportRowType.RightTurnOnRed },
            { eDataRows.Lanes, ReportRowType.Lanes },
            { eDataRows.StartupLostTime, ReportRowType.StartupLostTime },
            { eDataRows.ExtensionEffectiveGreenTime, ReportRowType.ExtensionEffectiveGreenTime },
            { eDataRows.ArrivalType, ReportRowType.ArrivalType },
            { eDataRows.UnitExtensions, ReportRowType.UnitExtension },
            { eDataRows.DetectorPhases, ReportRowType.DetectorPhases },
            { eDataRows.ApproachSpeed, ReportRowType.ApproachSpeed },
            { eDataRows.Sidewalks, ReportRowType.Sidewalks },
            { eDataRows.TextBox1, ReportRowType.TextBox1 },
            { eDataRows.TextBox2, ReportRowType.TextBox2 },
            { eDataRows.GapsAndDeductions, ReportRowType.GapsAndDeductions },
            { eDataRows.Delay, ReportRowType.Delay },
            { eDataRows.Detector, ReportRowType.Detector },
            { eDataRows.UserDefinedCapacity, ReportRowType.UserDefinedCapacity },
            { eDataRows.UserDefinedSaturationFlowRate, ReportRowType.UserDefinedSaturationFlowRate },
            { eDataRows.GraphCriteria, ReportRowType.GraphCriteria },
            { eDataRows.CreationDate, ReportRowType.CreationDate },
            { eDataRows.Criticalv_cRatio, ReportRowType.CriticalvcRatio },
            { eDataRows.Stops, ReportRowType.Stops },
            { eDataRows.Link_EndIntersection, ReportRowType.LinkEndIntersection },
            { eDataRows.Link_Direction, ReportRowType.LinkDirection },
            { eDataRows.Link_Label, ReportRowType.LinkLabel },
            { eDataRows.Link_Grade, ReportRowType.LinkGrade },
            { eDataRows.Link_Distance, ReportRowType.LinkDistance },
            { eDataRows.Link_StopBarSetback, ReportRowType.StopBarSetback },
            { eDataRows.Link_TravelTime, ReportRowType.LinkTravelTime },
            { eDataRows.Link_MinimumTime, ReportRowType.LinkMinimumTime },
            { eDataRows.Link_Speed, ReportRowType.LinkSpeed },
            { eDataRows.Link_TurningSpeedPrevLink, ReportRowType.TurningSpeedPrevLink },
            { eDataRows.Lane1b, ReportRowType.LaneGroup1b },
            { eDataRows.Lane2b, ReportRowType.LaneGroup2b },
            { eDataRows.Lane3b, ReportRowType.LaneGroup3b },
            { eDataRows.Lane4b, ReportRowType.LaneGroup4b },
            { eDataRows.Lane5b, ReportRowType.LaneGroup5b },
            { eDataRows.Lane6b, ReportRowType.LaneGroup6b },
            { eDataRows.Lane7b, ReportRowType.LaneGroup7b },
            { eDataRows.Lane8b, ReportRowType.LaneGroup8b },
            { eDataRows.Lane9b, ReportRowType.LaneGroup9b },
            { eDataRows.Lane10b, ReportRowType.LaneGroup10b },
            { eDataRows.Lane11b, ReportRowType.LaneGroup11b },
            { eDataRows.Lane12b, ReportRowType.LaneGroup12b },
            { eDataRows.Lanesb, ReportRowType.LaneNumbers },
            { eDataRows.SharedLaneUsage, ReportRowType.SharedLaneUsage },
            { eDataRows.Resource_ResourceNumber, ReportRowType.ResourceNumber },
            { eDataRows.Resource_AssignedLinks, ReportRowType.ResourceAssignedLinks },
            { eDataRows.Resource_Filter1, ReportRowType.ResourceFilter1 },
            { eDataRows.Resource_Filter2, ReportRowType.ResourceFilter2 },
            { eDataRows.Resource_Filter3, ReportRowType.ResourceFilter3 },
            { eDataRows.Resource_Filter4, ReportRowType.ResourceFilter4 },
            { eDataRows.Resource_Filter5, ReportRowType.ResourceFilter5 },
            { eDataRows.Resource_Filter6, ReportRowType.ResourceFilter6 },
            { eDataRows.ResourceAssignments, ReportRowType.ResourceAssignments },
            { eDataRows.SummaryControlType, ReportRowType.SummaryControlType },
            { eDataRows.YellowAndRedClearanceTime, ReportRowType.YellowAndRedClearanceTime },
            { eDataRows.WalkTimeAndClearanceTime, ReportRowType.WalkTimeAndClearanceTime },
            { eDataRows.SegmentText, ReportRowType.SegmentText },
            { eDataRows.SegmentTextBox1, ReportRowType.SegmentTextBox1 },
            { eDataRows.SegmentTextBox2, ReportRowType.SegmentTextBox2 },
            { eDataRows.SegmentTextBox3, ReportRowType.SegmentTextBox3 },
            { eDataRows.SegmentTextBox4, ReportRowType.SegmentTextBox4 },
            { eDataRows.Segment_EndNode, ReportRowType.SegmentEndNode },
            { eDataRows.Segment_Length, ReportRowType.SegmentLength },
            { eDataRows.Segment_Type, ReportRowType.SegmentType },
            { eDataRows.Segment_Grade, ReportRowType.SegmentGrade },
            { eDataRows.Segment_Speed, ReportRowType.SegmentSpeed },
            { eDataRows.Segment_YellowClearance, ReportRowType.SegmentYellowClearance },
            { eDataRows.Segment_RedClearance, ReportRowType.SegmentRedClearance },
            { eDataRows.Segment_FFST, ReportRowType.SegmentFFST },
            { eDataRows.Segment_SpatvAhead, ReportRowType.SegmentSpatAhead },
            { eDataRows.Segment_SpatvSpeed, ReportRowType.SegmentSpatSpeed },
            { eDataRows.Segment_FFTT, ReportRowType.SegmentFFTT },
            { eDataRows.Segment_SPATvT, ReportRowType.SegmentSpatVehicleTime },
            { eDataRows.Segment_StopLineDetectorRepetition, ReportRowType.SegmentStopLineDetectorRepetition },
            { eDataRows.Segment_StopLineDetectorLead, ReportRowType.SegmentStopLineDetectorLead },
            { eDataRows.Segment_StopLineDetectorLag, ReportRowType.SegmentStopLineDetectorLag },
            { eDataRows.Segment_AheadDetector, ReportRowType.SegmentAheadDetector },
            { eDataRows.Segment_PresenceDetectors, ReportRowType.SegmentPresenceDetectors },
            { eDataRows.Segment_CycleDetectors, ReportRowType.SegmentCycleDetector },
            { eDataRows.Segment_DelayDetectors, ReportRowType.SegmentDelayDetectors },
            { eDataRows.Segment_PriorityActuatedPhases, ReportRowType.SegmentPriorityActuatedPhases },
            { eDataRows.Segment_PriorityFixedPhases, ReportRowType.SegmentPriorityFixedPhases },
            { eDataRows.Segment_LeftPriorityPhases, ReportRowType.SegmentLeftPriorityPhases },
            { eDataRows.Segment_PhaseGroups, ReportRowType.SegmentPhaseGroups },
            { eDataRows.Segment_PhasePlan, ReportRowType.SegmentPhasePlan },
            { eDataRows.Segment_PhaseSequence, ReportRowType.SegmentPhaseSequence },
            { eDataRows.Segment_PhaseOrder, ReportRowType.SegmentPhaseOrder },
            { eDataRows.Segment_MinimumGreen, ReportRowType.SegmentMinimumGreen },
            { eDataRows.Segment_MaximumGreen, ReportRowType.SegmentMaximumGreen },
            { eDataRows.Segment_Walk, ReportRowType.SegmentWalk },
            { eDataRows.Segment_ClearanceTime, ReportRowType.SegmentClearanceTime },
            { eDataRows.Segment_LateStart, ReportRowType.SegmentLateStart },
            { eDataRows.Segment_EarlyCutoff, ReportRowType.SegmentEarlyCutoff },
            { eDataRows.Segment_Recall, ReportRowType.SegmentRecall },
            { eDataRows.Segment_Offset, ReportRowType.SegmentOffset },
            { eDataRows.Segment_CycleLength, ReportRowType.SegmentCycleLength },
            { eDataRows.Segment_Split, ReportRowType.SegmentSplit },
            { eDataRows.Segment_Volume, ReportRowType.SegmentVolume },
            { eDataRows.Segment_Flow, ReportRowType.SegmentFlow },
            { eDataRows.Segment_Capacity, ReportRowType.SegmentCapacity },
            { eDataRows.Segment_Delay, ReportRowType.SegmentDelay },
            { eDataRows.Segment_Queue, ReportRowType.SegmentQueue },
            { eDataRows.Segment_Stops, ReportRowType.SegmentStops },
            { eDataRows.Segment_DegreeOfSaturation, ReportRowType.SegmentDegreeOfSaturation },
            { eDataRows.Segment_LOS, ReportRowType.SegmentLOS },
            { eDataRows.Segment_TravelTime, ReportRowType.SegmentTravelTime },
            { eDataRows.Segment_AverageSpeed, ReportRowType.SegmentAverageSpeed },
            { eDataRows.Segment_FuelConsumption, ReportRowType.SegmentFuelConsumption },
            { eDataRows.Segment_Emissions, ReportRowType.SegmentEmissions },
            { eDataRows.Segment_Notes, ReportRowType.SegmentNotes },
            { eDataRows.Segment_Storage, ReportRowType.SegmentStorage },
            { eDataRows.Segment_Spillback, ReportRowType.SegmentSpillback },
            { eDataRows.Segment_Label, ReportRowType.SegmentLabel }
        };

        /// <summary>
        /// Goes the other way, from ReportRowGroupType to TReportOptionsEnum, and covers only
        /// thirteen groups. Groups such as Sign, Segment or PhaseSettings have no entry, so
        /// indexing with them throws KeyNotFoundException. Names differ here as well: Title maps to
        /// roptTopLevel and LaneGroupFooter maps to roptLowerMiscInfo. As with the table above, a
        /// duplicate key in the initializer would throw during type initialization.
        /// </summary>
        public static readonly IReadOnlyDictionary<ReportRowGroupType, TReportOptionsEnum> NewToOldSynchroReportRowGroupsMapping = new Dictionary<ReportRowGroupType, TReportOptionsEnum>
        {
            { ReportRowGroupType.Title, TReportOptionsEnum.roptTopLevel },
            { ReportRowGroupType.Intersection, TReportOptionsEnum.roptIntersection },
            { ReportRowGroupType.Link, TReportOptionsEnum.roptLink },
            { ReportRowGroupType.LanePerformance, TReportOptionsEnum.roptLane },
            { ReportRowGroupType.Queue, TReportOptionsEnum.roptQueue },
            { ReportRowGroupType.ApproachMovement, TReportOptionsEnum.roptApproachMovement },
            { ReportRowGroupType.AdvancedApproachMovement, TReportOptionsEnum.roptAdvancedApproachMovement },
            { ReportRowGroupType.LaneGroupTurning, TReportOptionsEnum.roptLaneGroupAndTurnPhase },
            { ReportRowGroupType.LaneNumber, TReportOptionsEnum.roptLaneNumber },
            { ReportRowGroupType.LaneGroupFooter, TReportOptionsEnum.roptLowerMiscInfo },
            { ReportRowGroupType.ResourceAssignment, TReportOptionsEnum.roptResourceAssignment },
            { ReportRowGroupType.Resource, TReportOptionsEnum.roptResource },
            { ReportRowGroupType.LaneNumberFooter, TReportOptionsEnum.roptLaneNumberFooter }
        };

        /// <summary>
        /// Contains on this set is the test for a row group. Close names can fall on different
        /// sides. For example, LaneGroupTurningFooter is listed but LaneGroupTurning and
        /// LaneGroupFooter are not, and ApproachMovement is listed but AdvancedApproachMovement is
        /// not, so each group has to be checked by its exact name. Unlike a Dictionary initializer,
        /// a HashSet initializer ignores a repeated entry instead of throwing. ApproachMovement,
        /// Resource and LaneNumberFooter appear both here and in
        /// NewToOldSynchroReportRowGroupsMapping.
        /// </summary>
        public static readonly HashSet<ReportRowGroupType> RowGroupsWithoutSeparator = new HashSet<ReportRowGroupType>
        {
            ReportRowGroupType.Sign,
            ReportRowGroupType.DetectionAndSettings,
            ReportRowGroupType.DetectionAndSettings2,
            ReportRowGroupType.DetectionAndSettings3,
            ReportRowGroupType.ApproachMovement,
            ReportRowGroupType.LaneNumberFooter,
            ReportRowGroupType.Resource,
            ReportRowGroupType.LaneGroupTurningFooter,
            ReportRowGroupType.PhaseSettings,
            ReportRowGroupType.PhaseSettings2,
            ReportRowGroupType.PhaseSettings3,
            ReportRowGroupType.TimingPlan,
            ReportRowGroupType.TimingPlan2,
            ReportRowGroupType.SegmentText,
            ReportRowGroupType.Segment,
            ReportRowGroupType.LastSegmentTextBox,
            ReportRowGroupType.FirstSegmentApproachMovement,
            ReportRowGroupType.FirstSegmentAdvancedApproachMovement,
            ReportRowGroupType.FirstSegmentLaneGroupTurning,
            ReportRowGroupType.LastSegmentLaneGroupTurningFooter,
            ReportRowGroupType.SegmentApproachMovement,
            ReportRowGroupType.SegmentAdvancedApproachMovement,
            ReportRowGroupType.SegmentLaneGroupTurning,
            ReportRowGroupType.SegmentLaneGroupTurningFooter,
            ReportRowGroupType.SegmentTextBox,
            ReportRowGroupType.SegmentDetectionAndSettings,
            ReportRowGroupType.SegmentDetectionAndSettings2,
            ReportRowGroupType.SegmentDetectionAndSettings3,
            ReportRowGroupType.SegmentPhaseSettings,
            ReportRowGroupType.SegmentPhaseSettings2,
            ReportRowGroupType.SegmentPhaseSettings3,
            ReportRowGroupType.SegmentTimingPlan,
            ReportRowGroupType.SegmentTimingPlan2,
            ReportRowGroupType.LastSegment,
            ReportRowGroupType.LastSegmentApproachMovement,
            ReportRowGroupType.LastSegmentAdvancedApproachMovement,
            ReportRowGroupType.LastSegmentLaneGroupTurning,
            ReportRowGroupType.LastSegmentDetectionAndSettings,
            ReportRowGroupType.LastSegmentDetectionAndSettings2,
            ReportRowGroupType.LastSegmentDetectionAndSettings3,
            ReportRowGroupType.LastSegmentPhaseSettings,
            ReportRowGroupType.LastSegmentPhaseSettings2,
            ReportRowGroupType.LastSegmentPhaseSettings3,
            ReportRowGroupType.LastSegmentTimingPlan,
            ReportRowGroupType.LastSegmentTimingPlan2
        };

        /// <summary>
        /// Lists sub-report types, not row groups, and only two of them. Its name says "With" where
        /// the row-group set says "Without", so membership here and membership there are tested the
        /// opposite way round.
        /// </summary>
        public static readonly HashSet<SubReportType> SubReportWithSeparator = new HashSet<SubReportType>
        {
            SubReportType.TopLevel,
            SubReportType.LaneGroupsStartLossGapAndEndTimeExtensionOnly
        };

        /// <summary>
        /// Four sub-report types. Any other SubReportType is simply absent, so Contains returns
        /// false for it.
        /// </summary>
        public static readonly HashSet<SubReportType> SubReportScopeVisible = new HashSet<SubReportType>
        {
            SubReportType.ObstructionUTCStatus,
            SubReportType.ConnectedLaneGroups,
            SubReportType.SummaryStartLossGapAndEndTimeExtension,
            SubReportType.SummaryClearanceTimeAndPedPhase
        };

        public static readonly Dictionary<SubReportType, string> SubReportPreviewImageResourceStrings = new Dictionary<SubReportType, string>
        {
            { SubReportType.Bars, "pack://application:,,,/Synchro/Images/Report/GreenBarsSample.png" },
            { SubReportType.BarsAndStarts, "pack://application:,,,/Synchro/Images/Report/GreenBarsAndStartsSample.png" },
            { SubReportType.BarsDetail, "pack://application:,,,/Synchro/Images/Report/GreenBarsDetailSample.png" },
        };
    }
}
