/*
 * Shared report builder for HCM 2000 unsignalized intersections; subclasses choose how many lanes
 * to show and which rows the lane table has. GenerateReport works only on a CoreIntersection node.
 * It copies and filters the requested rows, then adds the lane-group table, the per-lane table,
 * the intersection summary and the footnotes, in that order. One footnote set passes through every
 * step, so value getters can flag notes while the tables fill, and the footnotes added last
 * receive every flag.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using SynchroStudioCore.Models.Reports.ReportDOMComponents.VerticalTable;
using SynchroStudioCore.Models.Reports.ReportRows;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioCore.Models.Reports.ReportModels.HCM2000
{
    public abstract class HCM2000UnsignalizedReportBase : SynchroTableReportBase
    {
        private readonly ILaneReportRowsProvider _laneRowsProvider;

        public override ReportDocument GenerateReport(ReportConfiguration reportConfiguration)
        {
            if (Node == null || !(Node is CoreIntersection))
            {
                return null;
            }

            ReportNodeInfo nodeInfo = CalculateNodeInfo();

            HashSet<ReportFootNoteType> footnoteFlags = new HashSet<ReportFootNoteType>();

            ReportDocument report = new ReportDocument();
            // Copies the rows so the skip filter can remove some without changing the
            // configuration.
            HashSet<ReportRowType> rows = new HashSet<ReportRowType>(reportConfiguration.IncludedRows);
            FilterRowsBySkipOptions(rows, reportConfiguration.SkipUnrelatedRows);

            AddLaneGroupTable(reportConfiguration, report, rows, nodeInfo, footnoteFlags);
            AddLaneTable(report, rows, footnoteFlags);
            AddIntersectionSummaryTable(report, rows, nodeInfo, footnoteFlags);
            AddFootNotes(report, footnoteFlags);
            return report;
        }

        protected abstract int GetLanesNumber(SynApproach approach);

        private void AddLaneTable(ReportDocument report, HashSet<ReportRowType> rows,
            HashSet<ReportFootNoteType> footnoteFlags)
        {
            ReportVerticalTableComponent table = new ReportVerticalTableComponent();
            table.ReportTableType = ReportTableType.Lane;
            report.ReportComponents.Add(table);

            int sectionIndex = 0;
            // A section is added even when none of its rows were requested, so section indexes
            // stay aligned with LaneTableRowsList.
            foreach (IReadOnlyList<ReportRowType> reportRowList in LaneTableRowsList)
            {
                table.Sections.Add(new ReportTableSection());
                foreach (ReportRowType rowType in reportRowList)
                {
                    if (rows.Contains(rowType))
                    {
                        table.Sections[sectionIndex].Rows.Add(rowType);
                        table.Sections[sectionIndex].Values.Add(new List<string>());
                    }
                }

                sectionIndex++;
            }

            int columnIndex = 0;
            // Approach ids are mapped into report order first. An approach that is missing or has
            // no lanes adds no columns.
            for (int approachId = 1; approachId <= GrapHelpUnitUnit.MAX_APPROACH_ID; approachId++)
            {
                int reportApproachId = GrapHelpUnitUnit.ReportColumnApproachId(approachId);

                SynApproach approach = (SynApproach)Node.GetApproach(reportApproachId);
                if (approach == null || approach.ApproachLanesNumber() == 0)
                {
                    continue;
                }

                int nDisplayLanes = GetLanesNumber(approach);
                // Shows the smaller of GetLanesNumber and the real lane count. For example, with 3
                // lanes and GetLanesNumber returning 5, the break stops after lanes 0, 1 and 2.
                for (int lane = 0; lane <= nDisplayLanes - 1; lane++)
                {
                    if (lane >= approach.ApproachLanesNumber())
                    {
                        break;
                    }

                    string displayLaneName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[reportApproachId - 1] + " " +
                                             GrapHelpUnitUnit.dStr(lane + 1);
                    table.Columns.Add(new ReportTableColumn()
                    {
                        ColumnGroup = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[reportApproachId - 1],
                        ColumnHeader = displayLaneName
                    });

                    // Each included row gets exactly one value per column, so columnIndex points
                    // at the cell just appended and its length can update ValueMaxLength.
                    for (int i = 0; i < table.Sections.Count; i++)
                    {
                        for (int j = 0; j < table.Sections[i].Rows.Count; j++)
                        {
                            LaneReportRow rowMap = _laneRowsProvider.LaneTableRowsMap[table.Sections[i].Rows[j]];
                            table.Sections[i].Values[j]
                                .Add(rowMap.ValueGetter.Invoke(footnoteFlags, approach, lane));

                            table.ValueMaxLength = Math.Max(table.ValueMaxLength,
                                table.Sections[i].Values[j][columnIndex].Length);
                        }
                    }

                    columnIndex++;
                }
            }
        }

        /// <summary>
        /// Empty by default, which gives a lane table with columns but no sections; subclasses
        /// override it to supply rows.
        /// </summary>
        public virtual IReadOnlyList<IReadOnlyList<ReportRowType>> LaneTableRowsList { get; } =
            new List<IReadOnlyList<ReportRowType>>();

        /// <summary>
        /// The same provider goes to the base and is also kept here as ILaneReportRowsProvider for
        /// the lane table's row map.
        /// </summary>
        public HCM2000UnsignalizedReportBase(ILaneReportRowsProvider rowsProvider) : base(rowsProvider)
        {
            _laneRowsProvider = rowsProvider;
        }
    }
}
