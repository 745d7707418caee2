/*
 * Builds the HCM 6th roundabout table for one unsignalized roundabout node and renders it through
 * the report writer's shared FReportImage, FPrintContext and FReportInfo state. The method checks
 * the node and binds an HCM6th_Roundabout calculator to it, then writes a label column holding
 * only the rows enabled for the HCM_6th_Roundabout sub-report. DoReportSetupColumns then supplies
 * the column count, approach ids and directions, and the method writes one value column for each.
 * Each value column repeats the label column's row checks in the same order, writing an empty
 * string where a value does not apply, so values stay beside their labels. The finished image is
 * rendered at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.XtraReports.UI;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.Enums;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Database.Dal.Models;
using SynchroStudio.Report;
using SynchroStudio.Service.Interfaces;
using SynchroStudio.Synchro;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Database;
using SynchroStudioCore.Database.Model;
using SynchroStudioCore.Database.V12.Model;
using SynchroStudioCore.Database.V12.Utilities;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.OBJECT;
using SynchroStudioCore.Synchro.Intersection;
using SynchroStudioCore.Synchro.Models.ATMS.Structs;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Reports;
using SynchroStudioCore.Synchro.Reports.Analyse.V12;
using SynchroStudioCore.Synchro.Reports.SynchroReports;
using SynchroStudioCore.Timing;

namespace SynchroStudio.Synchro;

public partial class SynReportWriter : ISynReportWriter
{
	/// <summary>
	/// Writes the report only when node is a CoreUnsig whose scenario control type is Roundabout,
	/// SetRoundaboutNode accepts it and the validity check passes; every earlier exit returns
	/// without rendering. In the Lane section each column direction maps to a fixed lane slot of
	/// its leg: Exit to slot 0 (LEFT), Entry to slot 1 (RIGHT) and Entry2 to slot 2 (BYPASS).
	/// Adding a row means adding its label, its value and its blank in every branch, at the same
	/// position.
	/// </summary>
	private void DoCreateReportHCM6thRoundabout(CoreIntersection node)
	{
		// Working values shared by all column iterations; each one is reassigned inside the loop
		// before it is read, so these initial values only satisfy definite assignment.
		HCM6th_RoundaboutLane lane = default(HCM6th_RoundaboutLane);
		DirectionEnum direction = DirectionEnum.Any;
		int approachId = 0;
		int i = 0;
		// Holds the L/T/R text decoded from a lane's move flags; it is reset to empty before each
		// decoding.
		string movesText = string.Empty;
		// Bit flags taken first from the lane's designated moves and then from its assumed moves.
		int moveFlags = 0;
		HCM6th_RoundaboutLaneType laneType = HCM6th_RoundaboutLaneType.LEFT;
		int columnCount = 0;
		// The image is cleared before any guard, so every early return below leaves it cleared
		// rather than holding rows from an earlier report.
		FReportImage.clear();
		// The type test must come before the explicit cast in the next check, which would throw
		// InvalidCastException for any node that is not a CoreUnsig.
		if (!(node is CoreUnsig))
		{
			return;
		}
		if (((CoreUnsig)node).nodeScenario.mUnsigNodeType != ControlTypeEnum.Roundabout)
		{
			return;
		}
		// The calculator is built from FReportWriterNet and bound to the node by its id; a false
		// result from SetRoundaboutNode ends the method with nothing rendered.
		HCM6th_Roundabout roundabout = new HCM6th_Roundabout(FReportWriterNet);
		if (!roundabout.SetRoundaboutNode(FReportWriterNet, node.mNodeId))
		{
			return;
		}
		// Title and tab setup run before the validity check, so an invalid roundabout still leaves
		// these print-context settings changed.
		FReportImage.title = string.Empty;
		// Standard tab stops with the ATIS option turned off.
		FPrintContext.StdTabs(ATIS: false);
		FPrintContext.SetTitle("HCM 6th Roundabout");
		// IsValidHCMRoundabout returns a string, and IsRoundaboutInvalid decides from that string
		// whether to stop; stopping here skips the second title line, the leg calculation and
		// rendering.
		string isRoundaboutInvalid = roundabout.IsValidHCMRoundabout((CoreUnsig)node);
		if (IsRoundaboutInvalid(isRoundaboutInvalid))
		{
			return;
		}
		// The second title line is taken from the oCNode field, not from the node parameter.
		FPrintContext.SetTitle2(oCNode.GetIntNameEx(is_ReportSetupGroup: true));
		// CalculateLegs must run before the column loop, because the loop reads the leg and lane
		// fields of mRoundaboutLegs for every Entry, Exit and Entry2 column.
		roundabout.CalculateLegs();
		// Label column. Each section heading is written unconditionally, and each label after it
		// only if its row type is in the enabled set; the value loop repeats these exact checks in
		// the same order.
		FReportImage.AddRowString("Intersection");
		// Intersection delay and LOS describe the whole intersection, so the value loop fills them
		// only in column 0 and writes blanks in the others.
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntDelay))
		{
			FReportImage.AddRowString("Intersection Delay, s/veh");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntLOS))
		{
			FReportImage.AddRowString("Intersection LOS");
		}
		// Marks the boundary between the Intersection and Approach sections with a double top
		// line.
		FReportImage.AddCurRowFormat(TLineFormat.DOUBLE_TOP_LINE);
		// Approach section labels; their values are filled only in columns whose direction is
		// Entry.
		FReportImage.AddRowString("Approach");
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_EntryLanes))
		{
			FReportImage.AddRowString("Entry Lanes");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ConflictingCircle))
		{
			FReportImage.AddRowString("Conflicting Circle Lanes");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_AdjVehFlowRate))
		{
			FReportImage.AddRowString("Adj Approach Flow, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_StdVehFlowRate))
		{
			FReportImage.AddRowString("Demand Flow Rate, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_CircFlowRate))
		{
			FReportImage.AddRowString("Vehicles Circulating, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ExitFlowRate))
		{
			FReportImage.AddRowString("Vehicles Exiting, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedFlowRate))
		{
			FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedCapAdj))
		{
			FReportImage.AddRowString("Ped Cap Adj");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachDelay))
		{
			FReportImage.AddRowString("Approach Delay, s/veh");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachLOS))
		{
			FReportImage.AddRowString("Approach LOS");
		}
		// The same double top line separates the Approach and Lane sections.
		FReportImage.AddCurRowFormat(TLineFormat.DOUBLE_TOP_LINE);
		// Lane section labels; each value column fills them from the one lane slot selected by its
		// direction.
		FReportImage.AddRowString("Lane");
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
		{
			FReportImage.AddRowString("Designated Moves");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
		{
			FReportImage.AddRowString("Assumed Moves");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
		{
			FReportImage.AddRowString("RT Channelized");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
		{
			FReportImage.AddRowString("Lane Util");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
		{
			FReportImage.AddRowString("Follow-Up Headway, s");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
		{
			FReportImage.AddRowString("Critical Headway, s");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
		{
			FReportImage.AddRowString("Entry Flow, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
		{
			FReportImage.AddRowString("Cap Entry Lane, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
		{
			FReportImage.AddRowString("Entry HV Adj Factor");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
		{
			FReportImage.AddRowString("Flow Entry, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
		{
			FReportImage.AddRowString("Cap Entry, veh/h");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
		{
			FReportImage.AddRowString("V/C Ratio");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
		{
			FReportImage.AddRowString("Control Delay, s/veh");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
		{
			FReportImage.AddRowString("LOS");
		}
		if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
		{
			FReportImage.AddRowString("95th %tile Queue, veh");
		}
		// Closes the section and the label column before any value column is started.
		FReportImage.SetSectionBottom();
		FReportImage.FinishFirstColumn();
		// Column setup is called for this sub-report with an empty option set; the loop then reads
		// the column count, approach ids and directions back from FReportImage.
		DoReportSetupColumns(SubReportType.HCM_6th_Roundabout, default(SetOf<TReportOptionsEnum>), node);
		// With a column count of zero the loop body never runs, and only the label column is
		// rendered.
		columnCount = FReportImage.mReportImageColNum;
		try
		{
			// Each pass writes one value column from top to bottom. Every enabled row must get
			// exactly one entry, a value or an empty string, in label order, or the later values
			// would sit beside the wrong labels.
			for (i = 0; i <= columnCount - 1; i++)
			{
				FReportImage.StartColumn();
				FReportImage.SetCurFirstRow();
				// approachId is 1-based for the label table below (approach 1 reads index 0), but
				// it indexes mRoundaboutLegs and mApproachs directly.
				approachId = FReportImage.mReportColumnAppId[i];
				direction = FReportImage.mReportColumnDir[i];
				// Empty cell beside the Intersection heading row.
				FReportImage.AddRowString(string.Empty);
				// Only the first column carries the intersection results; all other columns write
				// blanks in the same enabled rows.
				if (i == 0)
				{
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntDelay))
					{
						// Delay is scaled by 10 and rounded away from zero, and the second
						// argument matches that power of ten, as in every numeric row here (×10 →
						// 1, ×1000 → 3, unscaled → 0). For example, 12.25 s becomes 122.5, which
						// rounds to 123 with digit count 1; banker's rounding would give 122.
						FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutDelay * 10f), MidpointRounding.AwayFromZero), 1);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntLOS))
					{
						FReportImage.AddRowString(roundabout.mRoundaboutLOS);
					}
				}
				else
				{
					// Blank cells for the intersection rows in columns after the first, one per
					// enabled row.
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntDelay))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_IntLOS))
					{
						FReportImage.AddRowString(string.Empty);
					}
				}
				// Approach rows carry data only in Entry columns; every other direction gets a
				// blank heading and one blank per enabled Approach row.
				if (direction == DirectionEnum.Entry)
				{
					// approachId must be at least 1 here, because the approach name is read from
					// APPROACH_WORLD_POINT_LABELS at approachId - 1.
					FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_EntryLanes))
					{
						// The entry lane count is read from the calculator's leg data and written
						// as a whole number with digit count 0.
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mRoundaboutEntryLanes, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ConflictingCircle))
					{
						// The conflicting circle lane count is read from the node's approach
						// through CirculatingLanesNumber, not from the calculator's leg data.
						FReportImage.AddRowInteger(node.mApproachs[approachId].CirculatingLanesNumber(), 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_AdjVehFlowRate))
					{
						// The flow rows pass the leg's values to AddRowInteger with digit count 0,
						// without scaling or rounding here.
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mLegAdjVehFlowRate, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_StdVehFlowRate))
					{
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mLegPassCarFlowRate, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_CircFlowRate))
					{
						// Circulating flow is read per leg from the calculator, after
						// CalculateLegs has run.
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mCirculatingFlowRate, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ExitFlowRate))
					{
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mExitingFlowRate, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedFlowRate))
					{
						// Pedestrian flow is written as a whole count per hour with digit count 0.
						FReportImage.AddRowInteger(roundabout.mRoundaboutLegs[approachId].mPedFlowRate, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedCapAdj))
					{
						// The pedestrian capacity adjustment is scaled by 1000 and shown with 3
						// digits; for example, 0.8125 becomes 812.5 and rounds away from zero to
						// 813.
						FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutLegs[approachId].mPedCapacityAdjustment * 1000f), MidpointRounding.AwayFromZero), 3);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachDelay))
					{
						// Approach delay uses the same tenths scaling as intersection delay, for
						// example 8.35 s becomes 84 with digit count 1.
						FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(roundabout.mRoundaboutLegs[approachId].mApproachDelay * 10f), MidpointRounding.AwayFromZero), 1);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachLOS))
					{
						// The approach LOS is written as the leg's stored string.
						FReportImage.AddRowString(roundabout.mRoundaboutLegs[approachId].mApproachLOS);
					}
				}
				else
				{
					// A blank approach heading plus one blank per enabled Approach row keeps
					// non-Entry columns aligned with the labels.
					FReportImage.AddRowString(string.Empty);
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_EntryLanes))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ConflictingCircle))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_AdjVehFlowRate))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_StdVehFlowRate))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_CircFlowRate))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ExitFlowRate))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedFlowRate))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_PedCapAdj))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachDelay))
					{
						FReportImage.AddRowString(string.Empty);
					}
					if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Intersection_ApproachLOS))
					{
						FReportImage.AddRowString(string.Empty);
					}
				}
				// Lane section: Exit columns report the leg's lane slot 0 under the LEFT lane
				// type.
				if (direction == DirectionEnum.Exit)
				{
					lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[0];
					movesText = string.Empty;
					moveFlags = lane.mDesignatedMoves;
					// A lane whose designated moves equal HCM_RB_NONE_MOVE gets only blanks;
					// otherwise the lane type name heads its lane rows.
					if (moveFlags != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
					{
						laneType = HCM6th_RoundaboutLaneType.LEFT;
						// The integer value of the lane type enum indexes the lane type name
						// table.
						FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);
						// Moves text is built from bit flags in fixed L, T, R order; a lane
						// flagged for left and through prints "LT", and one with all three flags
						// prints "LTR".
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
						{
							movesText += "L";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
						{
							movesText += "T";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
						{
							movesText += "R";
						}
						// The moves string is built even when this row is disabled, but it is
						// written only when the row is enabled.
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							FReportImage.AddRowString(movesText);
						}
						movesText = string.Empty;
						// Assumed moves use the same flag decoding. This row is written even when
						// none of the three flags is set, as an empty string.
						moveFlags = lane.mAssumedMoves;
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
						{
							movesText += "L";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
						{
							movesText += "T";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
						{
							movesText += "R";
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(movesText);
						}
						// Right-turn channelization is filled only in the bypass branch; this lane
						// writes a blank to keep the row.
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							// Lane utilization uses thousandths, for example 0.5 becomes 500 shown
							// with 3 digits.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneUtilization * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							// Headways are looked up from the calculator by approach and lane type
							// instead of being read from the lane. They are converted with
							// OverridableToInt and written with digit count 3; LEFT here pairs
							// with slot 0.
							FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(roundabout.GetRoundaboutFollowUpHeadway(approachId, HCM6th_RoundaboutLaneType.LEFT)), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(roundabout.GetRoundaboutCriticalHeadway(approachId, HCM6th_RoundaboutLaneType.LEFT)), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							// Entry flow is the lane's passenger-car flow rate, passed as is; the
							// passenger-car capacity after it is rounded to a whole number away
							// from zero.
							FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							// The heavy-vehicle factor uses thousandths, for example 0.9525
							// becomes 952.5, which rounds to 953 with 3 digits.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							// Vehicle flow and capacity are rounded to whole vehicles per hour,
							// for example 412.5 becomes 413.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							// The V/C ratio uses thousandths, for example 0.875 becomes 875 with
							// digit count 3.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							// Lane control delay uses tenths, the same scaling as the approach and
							// intersection delays.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							// The lane LOS is written as the lane's stored string.
							FReportImage.AddRowString(lane.mLegLaneLOS);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							// The 95th percentile queue is rounded to whole vehicles away from
							// zero, for example 2.5 becomes 3.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
						}
					}
					else
					{
						// Blank lane heading plus one blank per enabled Lane row, matching the
						// filled branch row for row.
						FReportImage.AddRowString(string.Empty);
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							FReportImage.AddRowString(string.Empty);
						}
					}
				}
				else if (direction == DirectionEnum.Entry)
				{
					// Entry columns report slot 1 as the RIGHT lane. The row sequence is the same
					// as in the Exit branch; only the slot, the lane type name and the type passed
					// to the headway lookups differ.
					lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[1];
					movesText = string.Empty;
					moveFlags = lane.mDesignatedMoves;
					// The same NONE test as for the LEFT lane decides whether slot 1 is reported
					// or blanked.
					if (moveFlags != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
					{
						laneType = HCM6th_RoundaboutLaneType.RIGHT;
						// RIGHT indexes the lane type name table for the heading cell of this
						// lane.
						FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
						{
							movesText += "L";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
						{
							movesText += "T";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
						{
							movesText += "R";
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							FReportImage.AddRowString(movesText);
						}
						// Assumed moves are decoded in L, T, R order again and written even when
						// the result is empty.
						movesText = string.Empty;
						moveFlags = lane.mAssumedMoves;
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_L_MOVE) != 0)
						{
							movesText += "L";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_T_MOVE) != 0)
						{
							movesText += "T";
						}
						if ((moveFlags & HCM_CommonConstantsBase.HCM_RB_R_MOVE) != 0)
						{
							movesText += "R";
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(movesText);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							// Utilization, the heavy-vehicle factor and V/C below use thousandths
							// with 3 digits, as for the LEFT lane.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneUtilization * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							// RIGHT here pairs with slot 1, as LEFT paired with slot 0 in the Exit
							// branch.
							FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(roundabout.GetRoundaboutFollowUpHeadway(approachId, HCM6th_RoundaboutLaneType.RIGHT)), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(roundabout.GetRoundaboutCriticalHeadway(approachId, HCM6th_RoundaboutLaneType.RIGHT)), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							// Entry flow is passed as is; the capacities and vehicle flow below
							// are rounded to whole numbers away from zero.
							FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							// Control delay in tenths, for example 22.25 s becomes 223 with digit
							// count 1.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							FReportImage.AddRowString(lane.mLegLaneLOS);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
						}
					}
					else
					{
						// When the RIGHT slot has no designated moves, it is treated as absent and
						// blanked row for row.
						FReportImage.AddRowString(string.Empty);
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							FReportImage.AddRowString(string.Empty);
						}
					}
				}
				else
				{
					// Columns with a direction other than Exit, Entry or Entry2 end here, after
					// the Approach rows, and get no Lane rows, so they hold fewer rows than the
					// label column.
					if (direction != DirectionEnum.Entry2)
					{
						continue;
					}
					// Entry2 columns read slot 2, which is reported only when its designated moves
					// equal HCM_RB_BYPASS_MOVE exactly; any other value blanks the lane.
					lane = roundabout.mRoundaboutLegs[approachId].mRoundaboutLanes[2];
					moveFlags = lane.mDesignatedMoves;
					if (moveFlags == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
					{
						laneType = HCM6th_RoundaboutLaneType.BYPASS;
						// BYPASS indexes the lane type name table for this lane's heading cell.
						FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_RB_LANE_TYPE_NAME[(int)laneType]);
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							// The bypass lane's designated moves print as a fixed "R" instead of
							// decoded flags, and its assumed moves row is left blank.
							FReportImage.AddRowString("R");
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							// Channel types above RT_CHANNELIZED_FREE are shown with the FREE
							// name, and lower values index the name table directly, so the table
							// is never read past the FREE entry.
							if (node.mApproachs[approachId].mRightChannelType > GrapHelpUnitUnit.RT_CHANNELIZED_FREE)
							{
								FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);
							}
							else
							{
								FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[(int)node.mApproachs[approachId].mRightChannelType]);
							}
						}
						// Lane utilization and both headway rows do not apply to the bypass lane
						// here and are written as blanks.
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							// From entry flow down, the bypass lane fills the same rows with the
							// same scaling as the LEFT and RIGHT lanes.
							FReportImage.AddRowInteger(lane.mPasCarFlowRate, 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mPasCarCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLaneHeavyVehAdjustFactor * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehFlowRate), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVehCapacity), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							// V/C in thousandths, for example 0.875 becomes 875 with 3 digits.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mVolumeToCapacity * 1000f), MidpointRounding.AwayFromZero), 3);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							// Control delay in tenths with digit count 1, as for the other lanes.
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mControlDelay * 10f), MidpointRounding.AwayFromZero), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							FReportImage.AddRowString(lane.mLegLaneLOS);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lane.mLane95PercentileQueue), MidpointRounding.AwayFromZero), 0);
						}
					}
					else
					{
						// When slot 2 is not a bypass, the column gets a blank heading and one
						// blank for every enabled Lane row.
						FReportImage.AddRowString(string.Empty);
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_DesignMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_AssumedMoves))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_RtChannelized))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LaneUtil))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FollowUpHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CritHeadway))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryFlow))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntryLane))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_EntryHVAdjFator))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_FlowEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_CapEntry))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_VCRatio))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_ControlDelay))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_LOS))
						{
							FReportImage.AddRowString(string.Empty);
						}
						if (FReportInfo.IncludedReports[ReportType.HCM6th_Approach_Intersection][SubReportType.HCM_6th_Roundabout].ReportRows.Contains(ReportRowType.HCM_6th_Approach_Lane_95ThQueue))
						{
							FReportImage.AddRowString(string.Empty);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Any exception while the columns are filled is passed to
			// CommonExceptions.PrepareAndRaiseException with this method's name and Error level.
			// Columns written before the failure stay in the image.
			CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM6thRoundabout", TExceptionLevel.Error, "Main");
		}
		// Rendering sits outside the try block, so it runs after a successful loop and also after
		// the catch whenever PrepareAndRaiseException returns without throwing.
		FReportImage.Render(FPrintContext, FReportInfo);
		roundabout = null;
	}
}
