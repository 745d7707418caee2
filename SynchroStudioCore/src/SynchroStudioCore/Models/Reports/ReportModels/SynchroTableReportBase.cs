/*
 * Builds a vertical-table report for one intersection node: the lane group table, the intersection
 * summary table and a footnote block, added to a ReportDocument in that order. GenerateReport
 * first prunes the requested row types against the node's signal status and, optionally, against
 * which features the network actually uses. Each lane group or leftover signal phase then becomes
 * one table column, whose cells come from the row providers' value getters. Those getters also
 * record footnote types in a shared set, which is only turned into a component after both tables
 * are filled. Derived classes choose the row layout per section and may enable phase-only columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable;
using SynchroStudioCore.Models.Reports.ReportRows;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Models.Reports.ReportModels
{
    public abstract class SynchroTableReportBase : INodeReport, IReportDOMGenerator
    {
        public CoreNode Node { get; set; }
        /// <summary>
        /// Flattened copies of the two section lists, used by FilterRowsBySkipOptions to tell which
        /// provider map holds a row type.
        /// </summary>
        private readonly ISet<ReportRowType> _laneGroupTableRowsSet;
        private readonly ISet<ReportRowType> _intersectionSummaryTableRowsSet;
        /// <summary>
        /// Holds the lane group and intersection summary row maps that supply every row's flags and
        /// value getter.
        /// </summary>
        private readonly INodeReportRowsProvider _rowsProvider;

        /// <summary>
        /// Assumes Node.mNodeNet is a SynNetwork; reading this with Node unset throws.
        /// </summary>
        public bool IsMetric => ((SynNetwork)Node.mNodeNet).mIsMetric;

        public bool IsNodeSignalized => Node is CoreSignal;
        /// <summary>
        /// Each inner list is one table section, in display order; the base returns no sections, so
        /// derived classes override these to get any rows at all.
        /// </summary>
        public virtual IReadOnlyList<IReadOnlyList<ReportRowType>> LaneGroupTableRowsList { get; } = new List<IReadOnlyList<ReportRowType>>();

        public virtual IReadOnlyList<IReadOnlyList<ReportRowType>> IntersectionSummaryTableRowsList { get; } = new List<IReadOnlyList<ReportRowType>>();

        public SynchroTableReportBase(INodeReportRowsProvider rowsProvider)
        {
            _rowsProvider = rowsProvider;
            // The sets are built from whatever the overrides return during construction, so the
            // section lists must already be complete at that point.
            _laneGroupTableRowsSet = new HashSet<ReportRowType>(LaneGroupTableRowsList.SelectMany(x => x));
            _intersectionSummaryTableRowsSet = new HashSet<ReportRowType>(IntersectionSummaryTableRowsList.SelectMany(x => x));
        }

        public virtual ReportDocument GenerateReport(ReportConfiguration reportConfiguration)
        {
            // Non-intersection nodes get no report; callers must handle a null result.
            if (Node == null || !(Node is CoreIntersection))
            {
                return null;
            }
            ReportNodeInfo nodeInfo = CalculateNodeInfo();
            HashSet<ReportFootNoteType> footnoteFlags = new HashSet<ReportFootNoteType>();
            ReportDocument report = new ReportDocument();
            // Copying IncludedRows lets the filter below remove rows without altering the
            // configuration's own collection.
            HashSet<ReportRowType> rows = new HashSet<ReportRowType>(reportConfiguration.IncludedRows);
            FilterRowsBySkipOptions(rows, reportConfiguration.SkipUnrelatedRows);
            // The lane group table is added before the summary table, and both must run before
            // AddFootNotes, because their value getters are what fill footnoteFlags.
            AddLaneGroupTable(reportConfiguration, report, rows, nodeInfo, footnoteFlags);
            AddIntersectionSummaryTable(report, rows, nodeInfo, footnoteFlags);
            AddFootNotes(report, footnoteFlags);
            return report;
        }

        /// <summary>
        /// Produces a single-column table whose values come from the intersection row getters given
        /// the node and the precomputed node info.
        /// </summary>
        protected void AddIntersectionSummaryTable(ReportDocument report, HashSet<ReportRowType> rows, ReportNodeInfo reportNodeInfo,
            HashSet<ReportFootNoteType> footnoteFlags)
        {
            ReportVerticalTableComponent reportComponent = new ReportVerticalTableComponent();
            reportComponent.ReportTableType = ReportTableType.IntersectionSummary;
            report.ReportComponents.Add(reportComponent);
            // The only column has an empty header, so each row holds exactly one value.
            reportComponent.Columns.Add(new ReportTableColumn { ColumnHeader = string.Empty});
            int sectionId = 0;
            foreach (IReadOnlyList<ReportRowType> currentSection in IntersectionSummaryTableRowsList)
            {
                // A section is added even when none of its rows survive filtering, which keeps
                // sectionId equal to the section's position in the list.
                reportComponent.Sections.Add(new ReportTableSection());
                foreach (ReportRowType row in currentSection)
                {
                    if (rows.Contains(row))
                    {
                        IntersectionReportRow currentRow = _rowsProvider.IntersectionSummaryTableRowsMap[row];
                        reportComponent.Sections[sectionId].Rows.Add(currentRow.RowType);
                        reportComponent.Sections[sectionId].Values.Add(new List<string> { currentRow.ValueGetter(footnoteFlags, Node, reportNodeInfo)});
                        // ValueMaxLength tracks the longest string in the table; here that is the
                        // single value just added to the row.
                        reportComponent.ValueMaxLength = Math.Max(reportComponent.ValueMaxLength, reportComponent.Sections[sectionId].Values.Last().Last().Length);
                    }
                }
                sectionId++;
            }
        }

        /// <summary>
        /// Builds the lane group table in two passes: first the row skeleton for every kept row,
        /// then one column at a time, each appending one value to every row.
        /// Values[row][columnIndex] therefore lines up with Columns[columnIndex].
        /// </summary>
        protected void AddLaneGroupTable(ReportConfiguration reportConfiguration, ReportDocument report, HashSet<ReportRowType> rows, ReportNodeInfo reportNodeInfo,
            HashSet<ReportFootNoteType> footnoteFlags)
        {
            // Null when the node has no SynTimePlan, in which case no column gets a phase.
            SynTimePlan timePlan = Node.GetTimePlan() as SynTimePlan;
            ReportVerticalTableComponent reportComponent = new ReportVerticalTableComponent();
            reportComponent.ReportTableType = ReportTableType.LaneGroup;
            report.ReportComponents.Add(reportComponent);
            int sectionId = 0;

            foreach (IReadOnlyList<ReportRowType> currentSection in LaneGroupTableRowsList)
            {
                reportComponent.Sections.Add(new ReportTableSection());
                foreach (ReportRowType row in currentSection)
                {
                    if (rows.Contains(row))
                    {
                        reportComponent.Sections[sectionId].Rows.Add(row);
                        reportComponent.Sections[sectionId].Values.Add(new List<string>());
                    }
                }
                sectionId++;
            }
            int columnIndex = 0;
            HashSet<int> phases = new HashSet<int>();
            // Positions 1 through 9 are report column slots mapped to approach ids; slots whose
            // approach does not exist add no columns.
            for (int i = 1; i <= 9; i++)
            {
                int approachId = GrapHelpUnitUnit.ReportColumnApproachId(i);
                SynApproach currentApproach = (SynApproach)Node.GetApproach(approachId);
                if (currentApproach == null)
                {
                    continue;
                }

                DirectionEnum currentApproachPrimeDirection = currentApproach.FindPrimeDirection();
                for (DirectionEnum direction = DirectionEnum.LN_U_TURN; (int)direction <= (int)DirectionEnum.LN_BIKE; direction++)
                {
                    SynLaneGroup laneGroup = (SynLaneGroup)currentApproach.lngrps[(int)direction];
                    // Left, through and right groups (the range LN_L_LANE..LN_R_LANE) are always
                    // shown when present; any other direction needs lanes or volume. For example,
                    // a U-turn group with 0 lanes and 0 volume is skipped.
                    if (laneGroup == null || !((int)direction >= (int)DirectionEnum.LN_L_LANE && (int)direction <= (int)DirectionEnum.LN_R_LANE || laneGroup.mLaneGroupLanesNumber != 0 || laneGroup.laneGroupScenario.mLaneGroupVolume != 0))
                    {
                        continue;
                    }
                    SynPhase phase = null;
                    if (timePlan != null)
                    {
                        // A nonzero protected phase id takes precedence: the permitted phase is
                        // then not checked, even when the protected one is not used.
                        if (laneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) != 0)
                        {
                            // The phase is attached only when the second control phase slot is
                            // empty; otherwise the column has no phase.
                            if (laneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED) > 0 && laneGroup.laneGroupScenario.mControlPhaseIds[0, 1] == 0)
                            {
                                phase = timePlan.GetPhaseObject(laneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED));
                                // Phases already tied to a movement column are remembered so the
                                // phase-only pass below does not repeat them.
                                phases.Add(phase.mPhaseId);
                            }
                        }
                        else
                        {
                            if (laneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED) > 0 && laneGroup.laneGroupScenario.mControlPhaseIds[1, 1] == 0)
                            {
                                phase = timePlan.GetPhaseObject(laneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED));
                                phases.Add(phase.mPhaseId);
                            }
                        }
                    }
                    ReportTableColumn currentColumn =
                        new ReportTableColumn
                        {
                            ColumnHeader = GrapHelpUnitUnit.MovementStr(approachId, direction),
                            ColumnGroup = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1]
                        };
                    reportComponent.Columns.Add(currentColumn);
                    // Column headers also count toward the table's width measure.
                    reportComponent.ValueMaxLength = Math.Max(reportComponent.ValueMaxLength, currentColumn.ColumnHeader.Length);
                    ReportLaneGroupInfo laneGroupInfo = CalculateLaneGroupInfo(currentApproach, laneGroup, reportConfiguration);
                    AddLaneGroupTableRowData(reportComponent, footnoteFlags, laneGroup, phase, laneGroupInfo,
                        currentApproachPrimeDirection, columnIndex);
                    columnIndex++;
                }
            }

            // Phase-only columns appear only for signals and only when a derived class enables
            // them; timePlan is used below without a null check, so this gate relies on signals
            // having a time plan.
            if (!IsNodeSignalized || !DoesPhaseColumnsIncluded(reportConfiguration))
            {
                return;
            }
            // Phase ids 1 through 32; each defined phase not already shown becomes its own column
            // with no lane group, no lane group info and direction LN_NONE.
            for (int i = 1; i <= 32; i++)
            {
                if (timePlan.timePlanScenario.mTimePlanPhases[i] == null || phases.Contains(i))
                {
                    continue;
                }
                ReportTableColumn currentColumn = new ReportTableColumn
                {
                    ColumnHeader = ReportConstants.PhaseChar + GrapHelpUnitUnit.dStr(i),
                    ColumnGroup = GrapHelpUnitUnit.dStr(i)
                };
                reportComponent.Columns.Add(currentColumn);
                AddLaneGroupTableRowData(reportComponent, footnoteFlags, null, timePlan.GetPhaseObject(i), null, DirectionEnum.LN_NONE, columnIndex);
                columnIndex++;
            }
        }

        protected void AddFootNotes(ReportDocument report, HashSet<ReportFootNoteType> footnoteFlags)
        {
            if (footnoteFlags.Count > 0)
            {
                // Footnotes carry the node description and are added only when some value getter
                // raised a flag.
                ReportFootnotesComponent footnotesComponent = new ReportFootnotesComponent(footnoteFlags.ToList(), Node.description);
                report.ReportComponents.Add(footnotesComponent);
            }
        }
        /// <summary>
        /// Removes row types that do not apply to this node. Rows marked signalized-only or
        /// unsignalized-only are always filtered; the skip-flag test only takes effect when
        /// skipUnrelatedRows is set.
        /// </summary>
        protected void FilterRowsBySkipOptions(ISet<ReportRowType> reportRows, bool skipUnrelatedRows)
        {
            ReportRowSkipFlags skipFlags = ReportRowSkipFlags.None;
            CoreNetwork currentNetwork = (CoreNetwork)Node.mNodeNet;
            // Scans the whole node and sets a flag for each feature that exists anywhere; skip
            // flags are then the complement of the found set.
            if (skipUnrelatedRows)
            {
                ReportRowSkipFlags foundFlags = ReportRowSkipFlags.None;
                if (Node is CoreSignal signalNode)
                {
                    CoreTimePlan timePlan = signalNode.GetTimePlan();
                    // Any control type other than 0 counts as found for
                    // SkipIfNonActuatedControlType.
                    if (timePlan.timePlanScenario.mTimePlanControlType != (byte)0)
                    {
                        foundFlags |= ReportRowSkipFlags.SkipIfNonActuatedControlType;
                    }
                    for (int i = 1; i <= 32; i++)
                    {
                        CorePhase phase = timePlan.GetCPhaseObject(i);
                        if (phase == null)
                        {
                            continue;
                        }

                        if (phase.mIsPedestrianPhase)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoPedPhase;
                        }
                        // A phase with a positive time-before-reduce plus time-to-reduce marks
                        // volume density as in use.
                        if (phase.mTimeBeforeReduce + phase.mTimeToReduce > 0)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoVolumeDensity;
                        }
                    }
                }

                for (int i = 1; i <= GrapHelpUnitUnit.MAX_APPROACH_ID; i++)
                {
                    CoreApproach approach = Node.GetApproach(i);
                    if (approach == null)
                    {
                        continue;
                    }
                    if (approach.mGrade != 0)
                    {
                        foundFlags |= ReportRowSkipFlags.SkipIfNoGrade;
                    }

                    // Either storage slot being positive marks storage as in use.
                    if (approach.mStorageLength[0] > 0)
                    {
                        foundFlags |= ReportRowSkipFlags.SkipIfNoStorage;
                    }

                    if (approach.mStorageLength[1] > 0)
                    {
                        foundFlags |= ReportRowSkipFlags.SkipIfNoStorage;
                    }

                    if (approach.approachScenario.PercMidBlock > 0)
                    {
                        foundFlags |= ReportRowSkipFlags.SkipIfNoMidBlockVolume;
                    }

                    for (DirectionEnum direction = DirectionEnum.LN_U_TURN; (int)direction <= (int)DirectionEnum.LN_BIKE; direction++)
                    {
                        CoreLaneGroup laneGroup = approach.lngrps[(int)direction] as CoreLaneGroup;
                        if (laneGroup == null)
                        {
                            continue;
                        }
                        if (laneGroup.laneGroupScenario.mIsParking)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoParking;
                        }

                        // Through groups are ignored when looking for conflicting pedestrians.
                        if (direction != DirectionEnum.LN_THRU &&
                            laneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoPeds;
                        }

                        // Heavy vehicles, turn speed, growth and lane width count as found when
                        // they differ from the network default or from 100 for growth.
                        if (laneGroup.laneGroupScenario.mHeavyVehicles != currentNetwork.networkScenario.DefHV)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfHeavyVehiclesDefault;
                        }

                        if (laneGroup.laneGroupScenario.mBusStops > 0)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoBuses;
                        }

                        if (laneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoBicycles;
                        }

                        // Directions ordered before LN_THRU are compared with defSpeed[3], and
                        // those after it with defSpeed[5]; the through group itself is not
                        // compared.
                        if (direction < DirectionEnum.LN_THRU &&
                            laneGroup.laneGroupScenario.mTurnSpeed !=
                            currentNetwork.networkScenario.defSpeed[3])
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfTurnSpeedDefault;
                        }

                        if (direction > DirectionEnum.LN_THRU &&
                            laneGroup.laneGroupScenario.mTurnSpeed !=
                            currentNetwork.networkScenario.defSpeed[5])
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfTurnSpeedDefault;
                        }

                        if (laneGroup.laneGroupScenario.growthFactor != 100)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfGrowthDefault;
                        }

                        if (laneGroup.mLaneWidth != currentNetwork.DefWidth)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfDefaultLaneWidth;
                        }

                        // Only the detector checks below depend on the direction being phaseable;
                        // all other checks above have already run.
                        if (!approach.IsPhaseable(direction))
                        {
                            continue;
                        }
                        // Detector flags are cumulative: a group with 3 detectors sets the flags
                        // for detectors 1, 2 and 3, so detector 4 and 5 rows stay skippable.
                        if (laneGroup.mDetectsNumber >= 1)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoDetector1;
                        }
                        if (laneGroup.mDetectsNumber >= 2)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoDetector2;
                        }
                        if (laneGroup.mDetectsNumber >= 3)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoDetector3;
                        }
                        if (laneGroup.mDetectsNumber >= 4)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoDetector4;
                        }
                        if (laneGroup.mDetectsNumber >= 5)
                        {
                            foundFlags |= ReportRowSkipFlags.SkipIfNoDetector5;
                        }
                    }
                }

                // Example: if no approach has a grade, SkipIfNoGrade is missing from foundFlags
                // and therefore set here, so any row carrying that skip flag is removed below.
                // With skipUnrelatedRows false, skipFlags stays None and no row is removed by this
                // test.
                skipFlags = ~foundFlags;
            }

            // Iterating a snapshot is required because removing from the set while enumerating it
            // directly would throw.
            foreach (ReportRowType row in reportRows.ToList())
            {
                ReportRowBase currentRow = null;
                if (_laneGroupTableRowsSet.Contains(row))
                {
                    currentRow = _rowsProvider.LaneGroupTableRowsMap[row];
                }

                // If a row type appears in both tables, the summary row's flags are the ones
                // tested.
                if (_intersectionSummaryTableRowsSet.Contains(row))
                {
                    currentRow = _rowsProvider.IntersectionSummaryTableRowsMap[row];
                }

                // Row types found in neither section list are left in the set untouched.
                if (currentRow == null)
                {
                    continue;
                }

                // The signal-status tests take precedence, so the skip-flag test runs only for
                // rows that passed them.
                if (currentRow.DisplayFlags.HasFlag(ReportRowDisplayFlags.ShowForSignalizedOnly) && !IsNodeSignalized)
                {
                    reportRows.Remove(row);
                }
                else if (currentRow.DisplayFlags.HasFlag(ReportRowDisplayFlags.ShowForUnsignalizedOnly) && IsNodeSignalized)
                {
                    reportRows.Remove(row);
                }
                else
                {
                    // One overlapping bit is enough; a row carrying several skip flags is removed
                    // if any of those features is missing.
                    if ((skipFlags & currentRow.SkipFlags) != 0)
                    {
                        reportRows.Remove(row);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one cell to every row of the lane group table for the column at columnIndex;
        /// must be called exactly once per column, in column order.
        /// </summary>
        private void AddLaneGroupTableRowData(ReportVerticalTableComponent laneGroupTable, HashSet<ReportFootNoteType> footnoteFlags,
            SynLaneGroup laneGroup, SynPhase phase, ReportLaneGroupInfo laneGroupInfo,
            DirectionEnum primeDirection, int columnIndex)
        {
            for (int i = 0; i < laneGroupTable.Sections.Count; i++)
            {
                for (int j = 0; j < laneGroupTable.Sections[i].Rows.Count; j++)
                {
                    LaneGroupReportRow currentRow =
                        _rowsProvider.LaneGroupTableRowsMap[laneGroupTable.Sections[i].Rows[j]];

                    // The three blanking rules apply only to real lane groups; phase-only columns
                    // pass a null lane group and always call the value getter.
                    if (laneGroup != null && currentRow.LaneGroupDisplayFlags.HasFlag(ReportLaneGroupDisplayFlags.ShowForPrimeDirectionOnly) && laneGroup.mLaneGroupDirection != primeDirection)
                    {
                        laneGroupTable.Sections[i].Values[j].Add(string.Empty);
                    }
                    else if (laneGroup != null && currentRow.LaneGroupDisplayFlags.HasFlag(ReportLaneGroupDisplayFlags.ShowForPhaseableDirectionOnly) && !laneGroup.LaneGroupApproach().IsPhaseable(laneGroup.mLaneGroupDirection))
                    {
                        laneGroupTable.Sections[i].Values[j].Add(string.Empty);
                    }
                    else if (laneGroup != null && currentRow.LaneGroupDisplayFlags.HasFlag(ReportLaneGroupDisplayFlags.ShowIfPositiveTotalVolume) && laneGroup.laneGroupScenario.mLGTotalVolume == 0)
                    {
                        laneGroupTable.Sections[i].Values[j].Add(string.Empty);
                    }
                    else
                    {
                        laneGroupTable.Sections[i].Values[j].
                            Add(currentRow.ValueGetter(footnoteFlags, laneGroup,
                                phase, laneGroupInfo));
                        // Values[j][columnIndex] is the cell just added, which holds only while
                        // every earlier column appended one value to this row.
                        laneGroupTable.ValueMaxLength = Math.Max(laneGroupTable.ValueMaxLength,
                            laneGroupTable.Sections[i].Values[j][columnIndex].Length);
                    }
                }
            }
        }

        /// <summary>
        /// Computes delay, v/c, blocking, stops, fuel and queue figures for one lane group; returns
        /// null for unsignalized nodes or groups without positive total volume, so value getters
        /// must accept null info.
        /// </summary>
        protected virtual ReportLaneGroupInfo CalculateLaneGroupInfo(SynApproach approach, SynLaneGroup laneGroup, ReportConfiguration reportConfiguration)
        {
            ReportLaneGroupInfo reportLaneGroupInfo = new ReportLaneGroupInfo();
            DelayInfo delayInfo = new DelayInfo();
            DelayInfo delayInfoAct = new DelayInfo();
            TBlockingInfo blockingInfo = new TBlockingInfo();
            int[] queueVol = new int[2];

            if (laneGroup != null &&
                laneGroup.laneGroupScenario.mLGTotalVolume > 0 &&
                Node is CoreSignal)
            {
                laneGroup.CalcLGDelays(ref delayInfo);
                laneGroup.CalcVCRatioAct(ref delayInfoAct);
                laneGroup.BlockingInfo(ref blockingInfo);
                reportLaneGroupInfo.DelayInfo = delayInfo;
                reportLaneGroupInfo.DelayInfoAct = delayInfoAct;
                reportLaneGroupInfo.BlockingInfo = blockingInfo;

                int distFromApproach = 0;
                // Distance and speed are taken for the approach this group belongs to and fed into
                // the fuel calculation.
                Node.GetTimeDistEx(approach.mApproachId, ref distFromApproach, true);
                int speedFromApproach = Node.GetSpeedEx(approach.mApproachId, true);

                // The group delay is divided by 3600 to give the delayHr figure passed to
                // CalcFuel.
                double delayHr = laneGroup.mLaneGroupDelay / 3600.0;
                reportLaneGroupInfo.Stops = laneGroup.stops;
                reportLaneGroupInfo.Fuel = SynMOECalcHelper.CalcFuel(delayHr, reportLaneGroupInfo.Stops,
                    laneGroup.GetLGVolSpec(new SetOf<sVolAdjustsEnum>
                    { sVolAdjustsEnum.VOL_ADJ_GROWTH }), speedFromApproach, distFromApproach, IsMetric);

                // A property cannot be passed by ref, so IsMetric is copied into a local first.
                bool isMetric = IsMetric;
                laneGroup.CalcQueueInfo(ref queueVol, false, false, ref isMetric);
                // The two-element array filled by CalcQueueInfo is stored as is.
                reportLaneGroupInfo.Queues = queueVol;
                return reportLaneGroupInfo;
            }


            return null;
        }

        /// <summary>
        /// Signals get a ReportSignalizedNodeInfo with cycle, v/c, delay, LOS, offset and actuated
        /// cycle figures; other nodes get a plain ReportNodeInfo. Both then receive control type,
        /// ICU and analysis period.
        /// </summary>
        protected virtual ReportNodeInfo CalculateNodeInfo()
        {
            ReportNodeInfo reportNodeInfo = null;

            if (Node is SynSignal node)
            {
                SynTimePlan timePlan = (SynTimePlan)node.GetTimePlan();

                short cycleLength = timePlan.timePlanScenario.mTimePlanCycle;
                int avgActuatedCycle = 0;
                // Sums the actuated cycle for every percentile value from 10th through 90th.
                for (SIM_ActuatedPercentile percentile = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE;
                    (int)percentile <= (int)SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE;
                    percentile++)
                {
                    avgActuatedCycle +=
                        timePlan.actCycles[(int)percentile];
                }

                // The divisor is the numeric value of SIM_90_TH_PERCENTILE. For instance, if that
                // value were 5 and the sum 402, 80.4 rounds to 80, while 80.5 would round away
                // from zero to 81.
                avgActuatedCycle = (int)Math.Round((double)avgActuatedCycle / ((int)SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE),MidpointRounding.AwayFromZero);
                short naturalCycle = timePlan.timePlanScenario.mNaturalCycle;
                double maxVC = timePlan.findMaxVC();
                double intDelay = 0.0;
                // GetIntLOS returns the level-of-service text and writes the intersection delay
                // through the ref argument.
                string intLOS = node.GetIntLOS(ref intDelay);
                reportNodeInfo = new ReportSignalizedNodeInfo
                {
                    CycleLength = cycleLength,
                    ActuatedCycleLength = avgActuatedCycle,
                    NaturalCycle = naturalCycle,
                    MaxVCRatio = maxVC,
                    IntersectionSignalDelay = intDelay,
                    IntersectionLOS = intLOS,
                    OffsetAndReferencePhase = GetOffsetString((SynTimePlan)node.GetTimePlan()),
                    IsTimePlanActuated = timePlan.TimePlanControlTypeIsActuated(),
                    ActuatedCycle90th = timePlan.actCycles[(int)SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE],
                    ActuatedCycle70th = timePlan.actCycles[(int)SIM_ActuatedPercentile.SIM_70_TH_PERCENTILE],
                    ActuatedCycle50th = timePlan.actCycles[(int)SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE],
                    ActuatedCycle30th = timePlan.actCycles[(int)SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE],
                    ActuatedCycle10th = timePlan.actCycles[(int)SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE]
                };
            }
            else
            {
                reportNodeInfo = new ReportNodeInfo();
            }

            if (Node is SynSignal synSignal)
            {
                // Signals index the controller type strings by the time plan control type; other
                // nodes use the node's unsignalized type.
                reportNodeInfo.ControlType = GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)synSignal.GetTimePlan().timePlanScenario.mTimePlanControlType];
            }
            else
            {
                reportNodeInfo.ControlType =
                    GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)Node.nodeScenario.mUnsigNodeType];
            }

            // The ICU calculation must run before ICUTotal is read on the next line.
            SynNodeSModel.PerformICUCalc((CoreIntersection)Node);
            reportNodeInfo.IntersectionCapacityUtilization = ((CoreIntersection)Node).ICUTotal;
            reportNodeInfo.AnalysisPeriod = ((CoreNetwork)Node.mNodeNet).networkScenario.mAnalysisPeriodMins;
            return reportNodeInfo;
        }

        /// <summary>
        /// Derived reports override this to add phase-only columns to the lane group table.
        /// </summary>
        protected virtual bool DoesPhaseColumnsIncluded(ReportConfiguration reportConfiguration)
        {
            return false;
        }

        /// <summary>
        /// Builds the offset text for pretimed plans; actuated plans get an empty string.
        /// </summary>
        private static string GetOffsetString(SynTimePlan timePlan)
        {
            if (timePlan.TimePlanControlTypeIsActuated())
            {
                return string.Empty;
            }

            int offset = 0;
            int index = 0;
            int refPhase = 0;
            string retVal = string.Empty;

            offset = timePlan.GetTimePlanOffset();
            // The offset is followed by its share of the cycle: an offset of 30 with a 120 cycle
            // gives MulDiv(30, 100, 120) = 25.
            retVal = GrapHelpUnitUnit.formatDec10(offset) + ReportConstants.OffsetCycleStartString +
                     GrapHelpUnitUnit.dStr(DelphiFunctions.MulDiv(offset, 100, timePlan.timePlanScenario.mTimePlanCycle)) + ReportConstants.OffsetCycleEndString;
            refPhase = timePlan.GetRefPhaseOld();
            index = 0;
            // Values of 32 or more pack two reference phases as hundreds and remainder, so 206 is
            // written as phase 2 and phase 6.
            if (refPhase >= 32)
            {
                // The same index variable is passed by ref to both PhaseStr calls.
                retVal = retVal + GrapHelpUnitUnit.dStr(refPhase / 100) + ReportConstants.ColonChar + timePlan.PhaseStr(refPhase / 100, ref index) + ReportConstants.OffsetReferencePhaseAndString + GrapHelpUnitUnit.dStr(refPhase % 100) + ReportConstants.ColonChar + timePlan.PhaseStr(refPhase % 100, ref index);
            }
            else
            {
                retVal = retVal + GrapHelpUnitUnit.dStr(refPhase) + ReportConstants.ColonChar + timePlan.PhaseStr(refPhase, ref index);
            }

            // The reference position text is looked up by the plan's RefPos value.
            retVal = retVal + ReportConstants.OffsetRefPositionStartString + SynConstants.refPosType[(int)timePlan.timePlanScenario.RefPos];

            // A suffix marks the intersection as master when mFirstNodeIsMaster is set.
            if (timePlan.mFirstNodeIsMaster)
            {
                retVal += ReportConstants.OffsetMasterIntersectionString;
            }
            return retVal;
        }
    }
}
