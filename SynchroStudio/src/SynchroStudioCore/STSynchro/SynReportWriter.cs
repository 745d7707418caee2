/*
 * Builds the signalized intersection capacity analysis report for one signal node into the shared
 * FReportImage and then renders it through FPrintContext. The work is done in two passes over the
 * same row list. The first pass writes the label column, and each optional row is added only when
 * the HCM2010 sub-report settings in FReportInfo include it, plus, for some rows, when
 * DoFindRelevantRows marked it relevant. The second pass writes one column per lane group chosen
 * by DoReportSetupColumns. Each column must fill exactly the same rows, by value, empty string or
 * SkipRows(1). After the columns come the intersection summary rows, footnotes collected in
 * FFootNotes, the node picture settings and the final Render call.
 */
using System;
using System.Linq;
using SynchroStudio.Attributes;
using SynchroStudio.Common.ExtensionMethods;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses.Event;
using SynchroStudio.DataObjects.Reports;
using SynchroStudio.DataObjects.Reports.ChartModels;
using SynchroStudio.DataObjects.Reports.Images;
using SynchroStudio.DataObjects.Reports.ReportRowModels;
using SynchroStudio.Factories.ReportHelper;
using SynchroStudio.Interfaces;
using SynchroStudio.Models.CopySummary;
using SynchroStudio.Models.Output;
using SynchroStudio.Models.Reports;
using SynchroStudio.Models.Reports.NotesRows;
using SynchroStudio.Models.Rings;
using SynchroStudio.Synchro.DataModels;
using SynchroStudio.Synchro.DataModels.Common;
using SynchroStudio.Synchro.DataModels.PedPro;
using SynchroStudio.Synchro.DataModels.Queue;
using SynchroStudio.Synchro.DataModels.TIA;
using SynchroStudio.Synchro.DbModels;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.SynchroExtensions;
using SynchroStudio.Synchro.Utils;
using SynchroStudio.SynchroExtensions.DataModels;
using SynchroStudioCore.Analysis;
using SynchroStudioCore.Analysis.Rings;
using SynchroStudioCore.Analysis.Dorlero500.ExceptionManagement;
using SynchroStudioCore.Analysis.TIA;
using SynchroStudioCore.CalculationModels.Network;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.CoordinateTransform;
using SynchroStudioCore.Common.Geo;
using SynchroStudioCore.Common.ReportModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.AcmModel.Analysis;
using SynchroStudioCore.Models.CopySummary;
using SynchroStudioCore.Models.Enums;
using SynchroStudioCore.Models.EquiVissim.Analysis;
using SynchroStudioCore.Models.Ids.Enums;
using SynchroStudioCore.Models.ImportFromTwoDataBases.Enum;
using SynchroStudioCore.Models.Output.Traffic;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.DayGapSizeString;
using SynchroStudioCore.Models.Reports.DbModels;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Formatting;
using SynchroStudioCore.Models.Reports.ReportRowModels;
using SynchroStudioCore.Models.Reports.ReportRowSolver.Interface;
using SynchroStudioCore.Models.RunCoordinator;
using SynchroStudioCore.Models.V12.ConcurrentTaskManager;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.DBModel;
using SynchroStudioCore.Models.V12.Reports;
using SynchroStudioCore.Models.V12.Reports.Common;
using SynchroStudioCore.Models.V7_to_10.Core;
using SynchroStudioCore.Modes;
using SynchroStudioCore.Modes.Subscribe;
using SynchroStudioCore.Modes.Subscribe.Interfaces;
using SynchroStudioCore.OutputMultiMaker.File_Data_Handlers;
using SynchroStudioCore.OutputMultiMaker.Writers;
using SynchroStudioCore.Properties;
using SynchroStudioCore.Readers.Enums;
using SynchroStudioCore.ReportWriterNET.Base;
using SynchroStudioCore.ReportWriterNET.Base.Assets;
using SynchroStudioCore.ReportWriterNET.Base.Formatters;
using SynchroStudioCore.ReportWriterNET.Base.Notes;
using SynchroStudioCore.ReportWriterNET.Base.Reports;
using SynchroStudioCore.ReportWriterNET.Base.RowDataReader;
using SynchroStudioCore.ReportWriterNET.Base.RowModels;
using SynchroStudioCore.ReportWriterNET.Base.RowModels.Chart;
using SynchroStudioCore.ReportWriterNET.Base.RowModels.ExtChart;
using SynchroStudioCore.ReportWriterNET.Base.RowModels.Factories;
using SynchroStudioCore.ReportWriterNET.Common.DataTypes.MovementCaptureTypes;
using SynchroStudioCore.ReportWriterNET.Common.Enum;
using SynchroStudioCore.ReportWriterNET.Common.ExtensionMethods;
using SynchroStudioCore.ReportWriterNET.Common.SupportClasses;
using SynchroStudioCore.ReportWriterNET.Reports.Network.ReportRows;
using SynchroStudioCore.ReportWriterNET.Reports.Network.ReportRows.Output;
using SynchroStudioCore.ReportWriterNET.Reports.Network.ReportRows.Output.VE;
using SynchroStudioCore.ReportWriterNET.Reports.Network.ReportRows.VE;
using SynchroStudioCore.ReportWriterNET.Reports.Network.ReportRows.VeInLanesRows;
using SynchroStudioCore.ReportWriterNET.Reports.Network.SerializationRows;
using SynchroStudioCore.ReportWriterNET.Reports.Network.TrafficRows;
using SynchroStudioCore.ReportWriterNET.Reports.Network.TrafficRows.VE;
using SynchroStudioCore.ReportWriterNET.Synchro.Utils;
using SynchroStudioCore.STSynchro;
using SynchroStudioCore.STSynchro.Utils;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.SynchroExtensions.DataModels.Report.Options;
using SynchroStudioCore.Transition;
using SynchroStudioCore.Translations;
using Synchro.TripGenerationData;

namespace SynchroStudio.Synchro
{
	public partial class SynReportWriter : ISynReportWriter
	{
		/// <summary>
		/// Writes the capacity analysis report for snode. It returns with an empty image unless the
		/// node is a SynSignal. The layout rule that keeps the report readable is row alignment:
		/// every condition that adds a label row in the first pass is repeated, in the same order,
		/// in the column pass. A row added or moved in one pass without the other shifts every
		/// later value under the wrong label.
		/// </summary>
		private void InsertNodeReport9(CoreIntersection snode)
		{
			// blane and dright are filled through ref by CheckForDefactoLane. They choose the "dl"
			// or "dr" v/c text and footnotes. Because they are declared once here, the same two
			// variables serve every column iteration rather than being fresh per lane group.
			bool blane = false;
			bool dright = false;
			// te and d1e receive the two neighbouring share directions from GetShareDirections
			// through ref for each column. The code treats e_IndirNull as no neighbour, and then
			// skips the shared-lane marker lookup for that side.
			DirectionEnum te = DirectionEnum.e_IndirNull;
			DirectionEnum d1e = DirectionEnum.e_IndirNull;
			// dStr is a scratch string reused for lane configuration, turn type, phase lists, v/s
			// and v/c text, and at the end the intersection delay. Each use assigns it before it
			// is read, so a stale value does not leak into a later row.
			string dStr = string.Empty;
			// ds1 collects one summary row that can hold two label and value pairs. It is reset to
			// empty before each pair so that an excluded pair leaves no text behind.
			string ds1;
			// The image is cleared before the type test, so a non-signal node leaves an empty
			// image instead of the rows of a previous report.
			this.FReportImage.clear();
			// Only SynSignal nodes carry the HCM lane group values read below; any other node type
			// produces no report.
			if (!(snode is SynSignal))
			{
				return;
			}
			// The secondary title is taken from oCNode's extended intersection name, not from
			// snode.
			this.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			SynSignal synSignal = (SynSignal)snode;
			// Both HCM calculations run before anything reads the signal's delays, critical flags
			// or ratios, so the values printed below belong to this signal in its current state.
			synSignal.CalcHCMDelay();
			synSignal.HCMfindCritVCs();
			// relevantRows lists the optional rows worth showing for this signal: width, grade,
			// ped and bike conflicts, growth factor, heavy vehicles, buses, parking and vehicle
			// extension. Each of those rows needs both this set and the report settings to include
			// it.
			SetOf<TRowSkipOptionsEnum> relevantRows = this.DoFindRelevantRows(synSignal);
			// The image title is set to a single space while the print context carries the real
			// title and subtitle.
			this.FReportImage.title = " ";
			this.FPrintContext.SetTitle("HCM Signalized Intersection Capacity Analysis");
			this.FReportImage.AddRowString("Movement");
			// Turns on the column picture for this report; the flag is set again just before
			// SetReportImageNode at the end.
			this.FReportImage.bDoColumnPic = true;
			// The row index is captured before the Lane Configurations label is added, so it
			// points at that row when the row is included. It is recorded even when the settings
			// leave that row out.
			this.FReportImage.laneConfigRow = this.FReportImage.UsedRows();
			// Each label from here to SetSectionBottom is added only when the HCM2010 intersection
			// sub-report lists its row type. The column loop tests the same row types in the same
			// order, which is what keeps values under their labels.
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneConfigurations))
			{
				this.FReportImage.AddRowString("Lane Configurations");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.TrafVolumeVph))
			{
				this.FReportImage.AddRowString("Traffic Volume (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FutureVolVph))
			{
				this.FReportImage.AddRowString("Future Volume (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.IdealFlow))
			{
				this.FReportImage.AddRowString("Ideal Flow (vphpl)");
			}
			// Optional rows use two tests: relevantRows must contain the matching skip option and
			// the report settings must include the row. The column loop repeats both tests word
			// for word.
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Width) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneWidth))
			{
				this.FReportImage.AddRowString("Lane Width ");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Grade) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Grade))
			{
				this.FReportImage.AddRowString("Grade (%)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM2010_TotalLostTime))
			{
				this.FReportImage.AddRowString("Total Lost time (s)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneUtilFactor))
			{
				this.FReportImage.AddRowString("Lane Util. Factor");
			}
			// The * operator intersects the bike and ped flags with relevantRows. The result is
			// non-empty when either one is relevant, so both the Frpb and Flpb rows appear if only
			// peds or only bikes are relevant.
			if (new SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.e_irm_ConflBikes, TRowSkipOptionsEnum.e_irm_ConflPeds } * relevantRows != new SetOf<TRowSkipOptionsEnum>())
			{
				if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FrpbPedBikes))
				{
					this.FReportImage.AddRowString("Frpb, ped/bikes");
				}
				if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FlpbPedBikes))
				{
					this.FReportImage.AddRowString("Flpb, ped/bikes");
				}
			}
			// Frt, Flt Protected, Satd. Flow (prot), Flt Permitted and Satd. Flow (perm) form a
			// group that the column pass blanks as a whole for zero-volume lane groups.
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Frt))
			{
				this.FReportImage.AddRowString("Frt");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltProtected))
			{
				this.FReportImage.AddRowString("Flt Protected");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowProt))
			{
				this.FReportImage.AddRowString("Satd. Flow (prot)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltPermitted))
			{
				this.FReportImage.AddRowString("Flt Permitted");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowPerm))
			{
				this.FReportImage.AddRowString("Satd. Flow (perm)");
			}
			// A bold-with-space format is attached at the current row, between the saturation flow
			// group and the PHF group. The data columns do not repeat format calls, only values.
			this.FReportImage.AddCurRowFormat(TLineFormat.e_ilf_BoldWithSpace);
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.PeakHourFactor))
			{
				this.FReportImage.AddRowString("Peak-hour factor, PHF");
			}
			// Growth factor is an optional row and depends on the relevant-row flag as well as the
			// settings.
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_GrowthFac) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.GrowthFactor))
			{
				this.FReportImage.AddRowString("Growth Factor (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.AdjFlow))
			{
				this.FReportImage.AddRowString("Adj. Flow (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.RTORReduction))
			{
				this.FReportImage.AddRowString("RTOR Reduction (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGroupFlow))
			{
				this.FReportImage.AddRowString("Lane Group Flow (vph)");
			}
			// Conflicting peds and bikes have their own relevance flags here, separate from the
			// combined ped/bike test used for the Frpb and Flpb rows.
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_ConflPeds) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ConflPeds))
			{
				this.FReportImage.AddRowString("Confl. Peds. (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_ConflBikes) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ConflBikes))
			{
				this.FReportImage.AddRowString("Confl. Bikes (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_PctHeavy) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HeavyVehicles))
			{
				this.FReportImage.AddRowString("Heavy Vehicles (%)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Buses) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.BusBlockages))
			{
				this.FReportImage.AddRowString("Bus Blockages (#/hr)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Parking) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Parking))
			{
				this.FReportImage.AddRowString("Parking  (#/hr)");
			}
			// The second section break, before the turn type and phasing group.
			this.FReportImage.AddCurRowFormat(TLineFormat.e_ilf_BoldWithSpace);
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.TurnType))
			{
				this.FReportImage.AddRowString("Turn Type");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProtectedPhases))
			{
				this.FReportImage.AddRowString("Protected Phases");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.PermPhases))
			{
				this.FReportImage.AddRowString("Permitted Phases");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_ActuatedGreen))
			{
				this.FReportImage.AddRowString("Actuated Green, G (s)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_EffectiveGreen))
			{
				this.FReportImage.AddRowString("Effective Green, g (s)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ActuatedGCRatio))
			{
				this.FReportImage.AddRowString("Actuated g/C Ratio");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCClearance))
			{
				this.FReportImage.AddRowString("Clearance Time (s)");
			}
			if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_VehExt) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCExtension))
			{
				this.FReportImage.AddRowString("Vehicle Extension (s)");
			}
			// The third section break, before the capacity, ratio and delay group.
			this.FReportImage.AddCurRowFormat(TLineFormat.e_ilf_BoldWithSpace);
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGroupCapacity))
			{
				this.FReportImage.AddRowString("Lane Grp Cap (vph)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioProt))
			{
				this.FReportImage.AddRowString("v/s Ratio Prot");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioPerm))
			{
				this.FReportImage.AddRowString("v/s Ratio Perm");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_C_Ratio))
			{
				this.FReportImage.AddRowString("v/c Ratio");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_UniformDelay))
			{
				this.FReportImage.AddRowString("Uniform Delay, d1");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProgFactor))
			{
				this.FReportImage.AddRowString("Progression Factor");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_IncrementalDelay))
			{
				this.FReportImage.AddRowString("Incremental Delay, d2");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Delay))
			{
				this.FReportImage.AddRowString("Delay (s)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LevelOfService))
			{
				this.FReportImage.AddRowString("Level of Service");
			}
			// Approach delay and approach LOS are labelled once here, but only the prime-direction
			// column of each approach writes values into them.
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachDelay))
			{
				this.FReportImage.AddRowString("Approach Delay (s/veh)");
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachLos))
			{
				this.FReportImage.AddRowString("Approach LOS");
			}
			// Marks the end of the row section and closes the label column. ToSectionBottomRow
			// later returns to this point for the summary block.
			this.FReportImage.SetSectionBottom();
			this.FReportImage.FinishFirstColumn();
			// After this call the loop takes the column count and each column's approach id,
			// direction and phase number from FReportImage's column arrays. The column layout
			// therefore has to be set up before any value is written.
			this.DoReportSetupColumns(SubReportType.IntersectionCapacityAnalysisHCM2010, new SetOf<TReportOptionsEnum> { TReportOptionsEnum.e_ro_HCM_Options }, synSignal);
			// Footnotes start empty for each report. Columns add to the set while writing, and the
			// footnote lines after the summary print only what was collected.
			this.FFootNotes = new SetOf<TFootNotesEnum>();
			// The project flag is cleared before any column value is formatted.
			SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
			// One iteration per lane-group column, with i running from 0 through
			// mReportImageColNum - 1.
			for (int i = 0; i <= this.FReportImage.mReportImageColNum - 1; i++)
			{
				// Each new column is started and rewound to the first row, so its movement header
				// lands beside the "Movement" label.
				this.FReportImage.StartColumn();
				this.FReportImage.SetCurFirstRow();
				int laneGroupAppId = this.FReportImage.mReportColumnAppId[i];
				DirectionEnum direction = this.FReportImage.mReportColumnDir[i];
				// The lane group is looked up by the column's approach id and direction. If it is
				// null, the column gets only its movement header and no other row is written for
				// it.
				SynLaneGroup synLaneGroup = (SynLaneGroup)synSignal.GetLG(laneGroupAppId, direction);
				// num is the phase number stored for this column. When it is zero or less,
				// synPhase stays null, and the clearance and extension rows skip instead of
				// reading it.
				int num = this.FReportImage.mReportColumnParam[i];
				// The signal's time plan is fetched on every iteration and is only used here to
				// resolve the column's phase object.
				SynTimePlan synTimePlan = (SynTimePlan)((CoreNode)synSignal).GetTimePlan();
				SynPhase synPhase = null;
				if (num > 0)
				{
					synPhase = (SynPhase)synTimePlan.GetCPhaseObject(num);
				}
				// The movement header is written for every column, including columns whose lane
				// group is missing.
				this.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(laneGroupAppId, direction));
				if (synLaneGroup != null)
				{
					SynApproach synApproach = synLaneGroup.SLaneGroupSApproach();
					// The lane count text is decorated with share markers. For example, 2 lanes
					// with shared groups on both neighbouring sides give "<2>", and only the d1e
					// side gives "<2".
					dStr = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
					synApproach.GetShareDirections(direction, ref te, ref d1e);
					// "<" is prefixed when the d1e group exists and its mIsSharedBySettings flag
					// is set; ">" is appended under the same test for te. e_IndirNull on either
					// side skips that lookup entirely.
					if (d1e != DirectionEnum.e_IndirNull && synApproach.lngrps[(int)d1e].mIsSharedBySettings)
					{
						dStr = "<" + dStr;
					}
					if (te != DirectionEnum.e_IndirNull && synApproach.lngrps[(int)te].mIsSharedBySettings)
					{
						dStr += ">";
					}
					// From here on, every row test mirrors the label pass. Each included row must
					// output a value, an empty string or SkipRows(1), never nothing.
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneConfigurations))
					{
						this.FReportImage.AddRowString(dStr);
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.TrafVolumeVph))
					{
						// Volumes and ideal flow are whole numbers, so they are passed with zero
						// decimal places.
						this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FutureVolVph))
					{
						this.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup), 0);
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.IdealFlow))
					{
						this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mIdealSatFlow, 0);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Width) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneWidth))
					{
						// Lane width goes through the report writer's distance formatter rather
						// than a fixed number format.
						this.FReportImage.AddRowString(this.FReportWriterNet.FormatDist(synLaneGroup.mLaneWidth));
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Grade) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Grade))
					{
						// Grade is an approach property, so only the column whose direction is the
						// approach's prime direction shows it. Other columns of the same approach
						// skip the row to stay aligned.
						if (synApproach.FindPrimeDirection() == direction)
						{
							this.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(synApproach.mGrade) + "%");
						}
						else
						{
							this.FReportImage.SkipRows(1);
						}
					}
					// A lane group with zero total volume leaves the rows from lost time through
					// permitted saturation flow blank. This branch repeats the label-pass
					// structure exactly, including the nested ped/bike intersection test, so the
					// skip count matches the rows that were labelled.
					if (synLaneGroup.laneGroupScenario.mLGTotalVolume == 0)
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM2010_TotalLostTime))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneUtilFactor))
						{
							this.FReportImage.SkipRows(1);
						}
						if (new SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.e_irm_ConflBikes, TRowSkipOptionsEnum.e_irm_ConflPeds } * relevantRows != new SetOf<TRowSkipOptionsEnum>())
						{
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FrpbPedBikes))
							{
								this.FReportImage.SkipRows(1);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FlpbPedBikes))
							{
								this.FReportImage.SkipRows(1);
							}
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Frt))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltProtected))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowProt))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltPermitted))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowPerm))
						{
							this.FReportImage.SkipRows(1);
						}
					}
					else
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM2010_TotalLostTime))
						{
							// Lost time is passed with one decimal place, the same scale as the
							// other tenth-second values in this report.
							this.FReportImage.AddRowInteger(synLaneGroup.GetLostTime10(), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneUtilFactor))
						{
							// Lane utilization is formatted by OverridableToString with two
							// decimals, using the project model; how an overridden value is shown
							// is left to that helper.
							this.FReportImage.AddRowString(GrapHelpUnitUnit.OverridableToString(SynchroDesktopSession.ProjectModel, synLaneGroup.mLaneUtilFactorOv, 2));
						}
						if (new SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.e_irm_ConflBikes, TRowSkipOptionsEnum.e_irm_ConflPeds } * relevantRows != new SetOf<TRowSkipOptionsEnum>())
						{
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FrpbPedBikes))
							{
								// Factors are shown as scaled integers: multiplied by 100, rounded
								// half away from zero, and passed with two decimals. For example,
								// 0.876 becomes 87.6, then 88, and is shown as 0.88.
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_FRPB * 100.0), MidpointRounding.AwayFromZero), 2);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FlpbPedBikes))
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_FLPB * 100.0), MidpointRounding.AwayFromZero), 2);
							}
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Frt))
						{
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_fRT * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltProtected))
						{
							// Index 0 of HCM_fLT and HCM_SatFlow feeds the protected rows and
							// index 1 feeds the permitted rows. This matches the label order Flt
							// Protected, Satd. Flow (prot), Flt Permitted, Satd. Flow (perm).
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_fLT[0] * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowProt))
						{
							// Saturation flow is rounded to a whole number and passed with zero
							// decimals.
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_SatFlow[0]), MidpointRounding.AwayFromZero), 0);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.FltPermitted))
						{
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_fLT[1] * 100.0), MidpointRounding.AwayFromZero), 2);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.SatFlowPerm))
						{
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_SatFlow[1]), MidpointRounding.AwayFromZero), 0);
						}
					}
					// PHF and the rows after it are written regardless of volume, unlike the
					// factor group above.
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.PeakHourFactor))
					{
						this.FReportImage.AddRowInteger(synLaneGroup.GetPeakHourFactor(), 2);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_GrowthFac) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.GrowthFactor))
					{
						// The growth factor is printed through dStr with a "%" suffix, as heavy
						// vehicles are below.
						this.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(synLaneGroup.laneGroupScenario.growthFactor) + "%");
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.AdjFlow))
					{
						this.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(synLaneGroup.laneGroupScenario.mPHFAdjustedVol));
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.RTORReduction))
					{
						// RTOR reduction and lane group flow are floats passed with zero decimals.
						this.FReportImage.AddRowFloat(synLaneGroup.mHCM_RTORReduct, 0);
					}
					if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGroupFlow))
					{
						this.FReportImage.AddRowFloat(synLaneGroup.HCM_Volume, 0);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_ConflPeds) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ConflPeds))
					{
						// Conflicting peds are left blank when the count is zero or the column
						// direction is e_i_SE. The empty string still occupies the row.
						if (direction != DirectionEnum.e_i_SE && synLaneGroup.laneGroupScenario.mLaneGroupConflictPeds > 0)
						{
							this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
						}
						else
						{
							this.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_ConflBikes) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ConflBikes))
					{
						// Conflicting bikes show blank for a zero count, again writing an empty
						// string so later rows stay aligned.
						if (synLaneGroup.laneGroupScenario.mLGConflictingBicycles > 0)
						{
							this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLGConflictingBicycles, 0);
						}
						else
						{
							this.FReportImage.AddRowString(string.Empty);
						}
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_PctHeavy) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HeavyVehicles))
					{
						this.FReportImage.AddRowString(GrapHelpUnitUnit.dStr(synLaneGroup.laneGroupScenario.mHeavyVehicles) + "%");
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Buses) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.BusBlockages))
					{
						this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mBusStops, 0);
					}
					if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_Parking) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Parking))
					{
						// The parking manoeuvre count is shown only when mIsParking is set;
						// otherwise an empty string fills the row.
						if (synLaneGroup.laneGroupScenario.mIsParking)
						{
							this.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mParkingNumber, 0);
						}
						else
						{
							this.FReportImage.AddRowString(string.Empty);
						}
					}
					// Turn type and both phase rows are written only for directions the approach
					// reports as phaseable; otherwise all three included rows are skipped.
					if (((CoreNode)synSignal).mApproachs[laneGroupAppId].IsPhaseable(direction))
					{
						// The turn type text is picked from TURN_TYPE_STRINGS by the enum value.
						// "NA" is blanked for a lane group that carries no volume, so empty
						// movements stay quiet.
						dStr = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)synSignal.GetLaneGroupTurnType(laneGroupAppId, direction)];
						if (synLaneGroup.laneGroupScenario.mLGTotalVolume == 0 && dStr == "NA")
						{
							dStr = string.Empty;
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.TurnType))
						{
							this.FReportImage.AddRowString(dStr);
						}
						// Row 0 of mControlPhaseIds holds the protected phases and row 1 the
						// permitted ones, each encoded with spaces between phases. A block
						// conflict appends "!" to the text.
						dStr = GrapHelpUnitUnit.EncodePhaseStr(synLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), " ");
						if (synSignal.PhaseBlockConflicts(synLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), SIM_ProtPermPhaseType.e_pro, laneGroupAppId, direction))
						{
							// The phase-conflict footnote is added before the row test, so it is
							// collected even if the Protected Phases row is excluded from the
							// report.
							this.FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.e_fni_PhaseConflict };
							dStr += "!";
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProtectedPhases))
						{
							this.FReportImage.AddRowString(dStr);
						}
						dStr = GrapHelpUnitUnit.EncodePhaseStr(synLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), " ");
						if (synSignal.PhaseBlockConflicts(synLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), SIM_ProtPermPhaseType.e_per, laneGroupAppId, direction))
						{
							this.FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.e_fni_PhaseConflict };
							dStr += "!";
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.PermPhases))
						{
							this.FReportImage.AddRowString(dStr);
						}
					}
					else
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.TurnType))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProtectedPhases))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.PermPhases))
						{
							this.FReportImage.SkipRows(1);
						}
					}
					// The timing and capacity rows need volume. A zero-volume group skips all six
					// included rows in the else branch, which mirrors these tests.
					if (synLaneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_ActuatedGreen))
						{
							// Green times are multiplied by 10, rounded half away from zero and
							// passed with one decimal. For example, 23.46 s becomes 234.6, then
							// 235, and is shown as 23.5.
							this.FReportImage.AddRowInteger((int)Math.Round((double)synLaneGroup.HCM_AGreen * 10.0, MidpointRounding.AwayFromZero), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_EffectiveGreen))
						{
							this.FReportImage.AddRowInteger((int)Math.Round((double)synLaneGroup.mHCM_Green * 10.0, MidpointRounding.AwayFromZero), 1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ActuatedGCRatio))
						{
							// g/C is the effective green over the signal's HCM cycle, times 100,
							// shown with two decimals. For example, 30 s of a 90 s cycle gives
							// 33.33, then 33, shown as 0.33.
							this.FReportImage.AddRowInteger((int)Math.Round(synLaneGroup.mHCM_Green / (double)synSignal.mSignal_HCM_Cycle * 100.0, MidpointRounding.AwayFromZero), 2);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCClearance))
						{
							// Clearance is the column phase's yellow plus all-red, passed with one
							// decimal. A column without a phase number skips the row instead of
							// touching the null synPhase.
							if (num > 0)
							{
								this.FReportImage.AddRowInteger(synPhase.mPhaseYellowTime + synPhase.mPhaseAllRedtime, 1);
							}
							else
							{
								this.FReportImage.SkipRows(1);
							}
						}
						if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_VehExt) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCExtension))
						{
							// Vehicle extension follows the same phase guard as clearance, and is
							// also gated by the e_irm_VehExt relevance flag.
							if (num > 0)
							{
								this.FReportImage.AddRowInteger(synPhase.mVehicleExtension10, 1);
							}
							else
							{
								this.FReportImage.SkipRows(1);
							}
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGroupCapacity))
						{
							// Lane group capacity is rounded to a whole number of vehicles per
							// hour.
							this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_Cap), MidpointRounding.AwayFromZero), 0);
						}
					}
					else
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_ActuatedGreen))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM_EffectiveGreen))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ActuatedGCRatio))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCClearance))
						{
							this.FReportImage.SkipRows(1);
						}
						if (relevantRows.Contains(TRowSkipOptionsEnum.e_irm_VehExt) && FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGCExtension))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LaneGroupCapacity))
						{
							this.FReportImage.SkipRows(1);
						}
					}
					// The ratio, delay and LOS group also needs volume; the else branch skips the
					// same eight rows.
					if (synLaneGroup.laneGroupScenario.mLGTotalVolume > 0)
					{
						dStr = string.Empty;
						// critLG[0] marks the group as critical for the protected v/s ratio and
						// critLG[1] for the permitted one. A "c" prefix appears only when the
						// ratio itself is printed, and the fixed "c" footnote explains it.
						if (synLaneGroup.critLG[0])
						{
							dStr = "c";
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioProt))
						{
							// A ratio of zero or less is shown as an empty string rather than
							// 0.00.
							if (synLaneGroup.vsRatios[0] > 0.0)
							{
								this.FReportImage.AddRowString(dStr + GrapHelpUnitUnit.FormatFloatE(synLaneGroup.vsRatios[0], 2));
							}
							else
							{
								this.FReportImage.AddRowString(string.Empty);
							}
						}
						dStr = string.Empty;
						if (synLaneGroup.critLG[1])
						{
							dStr = "c";
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioPerm))
						{
							if (synLaneGroup.vsRatios[1] > 0.0)
							{
								this.FReportImage.AddRowString(dStr + GrapHelpUnitUnit.FormatFloatE(synLaneGroup.vsRatios[1], 2));
							}
							else
							{
								this.FReportImage.AddRowString(string.Empty);
							}
						}
						// CheckForDefactoLane runs before the row test, so blane and dright are
						// refreshed for this column even when the v/c row is excluded. It also
						// returns the lane number shown in the de facto text.
						int laneNum = synLaneGroup.CheckForDefactoLane(ref blane, ref dright);
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_C_Ratio))
						{
							// A de facto lane replaces the v/c value with laneNum formatted to two
							// decimals plus "dl" or "dr". If both flags are set, both footnotes
							// are added but the suffix is "dl".
							if (blane || dright)
							{
								if (blane)
								{
									this.FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.e_fni_Defacto_Left };
								}
								if (dright)
								{
									this.FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.e_fni_Defacto_Right };
								}
								dStr = GrapHelpUnitUnit.formatDecL(laneNum, 2);
								if (blane)
								{
									dStr += "dl";
								}
								else
								{
									dStr += "dr";
								}
								this.FReportImage.AddRowString(dStr);
							}
							else if (synLaneGroup.HCM_X >= 0.0)
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_X * 100.0), MidpointRounding.AwayFromZero), 2);
							}
							else
							{
								this.FReportImage.AddRowString("no cap");
							}
						}
						// The delay rows test HCM_X again, independently of the de facto text, so
						// a de facto group with a non-negative ratio still gets its delays.
						if (synLaneGroup.HCM_X >= 0.0)
						{
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_UniformDelay))
							{
								// Delays are multiplied by 10, rounded and shown with one decimal.
								// For example, 12.36 s becomes 123.6, then 124, shown as 12.4.
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_Delay1 * 10.0), MidpointRounding.AwayFromZero), 1);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProgFactor))
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_PF * 100.0), MidpointRounding.AwayFromZero), 2);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_IncrementalDelay))
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_Delay2 * 10.0), MidpointRounding.AwayFromZero), 1);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Delay))
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synLaneGroup.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LevelOfService))
							{
								// The lane group LOS letter is derived by losStr from the same
								// HCM_Delay shown in the Delay row.
								this.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(synLaneGroup.HCM_Delay));
							}
						}
						else
						{
							// With a negative HCM_X the delay rows print "Error", the progression
							// factor is left blank and LOS is forced to "F", so the five rows are
							// still filled.
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_UniformDelay))
							{
								this.FReportImage.AddRowString("Error");
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProgFactor))
							{
								this.FReportImage.AddRowString(string.Empty);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_IncrementalDelay))
							{
								this.FReportImage.AddRowString("Error");
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Delay))
							{
								this.FReportImage.AddRowString("Error");
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LevelOfService))
							{
								this.FReportImage.AddRowString("F");
							}
						}
					}
					else
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioProt))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_S_RatioPerm))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.V_C_Ratio))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_UniformDelay))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ProgFactor))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2010_IncrementalDelay))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Delay))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.LevelOfService))
						{
							this.FReportImage.SkipRows(1);
						}
					}
					// Approach delay and LOS are written only in the prime-direction column of
					// each approach. A negative approach delay prints "Error" and "F", and other
					// columns skip both rows.
					if (((CoreApproach)synApproach).FindPrimeDirection() == direction)
					{
						if (synApproach.HCM_Delay >= 0.0)
						{
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachDelay))
							{
								this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synApproach.HCM_Delay * 10.0), MidpointRounding.AwayFromZero), 1);
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachLos))
							{
								this.FReportImage.AddRowString(GrapHelpUnitUnit.losStr(synApproach.HCM_Delay));
							}
						}
						else
						{
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachDelay))
							{
								this.FReportImage.AddRowString("Error");
							}
							if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachLos))
							{
								this.FReportImage.AddRowString("F");
							}
						}
					}
					else
					{
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachDelay))
						{
							this.FReportImage.SkipRows(1);
						}
						if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.ApproachLos))
						{
							this.FReportImage.SkipRows(1);
						}
					}
				}
			}
			// Moves to the row after the section bottom, where the summary block starts below all
			// columns.
			this.FReportImage.ToSectionBottomRow();
			// dStr takes the intersection HCM delay with one decimal, or "Error" when it is
			// negative. Only the control delay pair reads it.
			if (synSignal.mSignal_HCM_Delay >= 0.0)
			{
				dStr = GrapHelpUnitUnit.FormatFloatE(synSignal.mSignal_HCM_Delay, 1);
			}
			else
			{
				dStr = "Error";
			}
			this.FReportImage.AddCurRowFormat(TLineFormat.e_ilf_Bold);
			this.FReportImage.AddRowString("Intersection Summary");
			ds1 = string.Empty;
			// Control delay and its LOS share one row. If only the LOS is included, ds1 begins
			// with that pair's leading tab.
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2000ControlDelay))
			{
				ds1 = "HCM 2000 Control Delay (s/veh)\t\t\t\u0006" + dStr;
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2000ControlLevelOfService))
			{
				ds1 = ds1 + "\tHCM 2000 Level of Service\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.losStr(synSignal.mSignal_HCM_Delay);
			}
			// A summary row is added only when at least one of its two pairs was included.
			if (ds1 != string.Empty)
			{
				this.FReportImage.AddRowString(ds1);
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2000VolumeToCapacity))
			{
				// V/C = SumVS × C / (C − L), times 100, shown with two decimals. For example,
				// SumVS 0.6, a cycle of 100 s and lost time of 12 s give 6000 / 88 = 68.18, then
				// 68, shown as 0.68.
				this.FReportImage.AddRowString("HCM 2000 Volume to Capacity ratio\t\t\t\u0006" + GrapHelpUnitUnit.formatDecL((int)Math.Round(synSignal.mSignal_HCM_SumVS * synSignal.mSignal_HCM_Cycle * 100.0 / (synSignal.mSignal_HCM_Cycle - synSignal.mSignal_HCM_Lost), MidpointRounding.AwayFromZero), 2));
			}
			ds1 = string.Empty;
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM2010_ActuatedCycleLength))
			{
				// Cycle length and lost time form the second paired row, built in ds1 the same way
				// as the delay pair.
				ds1 = "Actuated Cycle Length (s) \t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(synSignal.mSignal_HCM_Cycle, 1);
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.HCM2010_SumOfLostTime))
			{
				ds1 = ds1 + "\tSum of lost time (s)\u0006\u0006\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(synSignal.mSignal_HCM_Lost, 1);
			}
			if (ds1 != string.Empty)
			{
				this.FReportImage.AddRowString(ds1);
			}
			// ICU is computed here, before ICUTotal is read, and the calculation runs even when
			// neither ICU row is included.
			SynNodeSModel.PerformICUCalc(synSignal);
			ds1 = string.Empty;
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.IcuValue))
			{
				// ICUTotal is shown as a percentage with one decimal; for example, 0.723 is shown
				// as 72.3%.
				ds1 = "Intersection Capacity Utilization\t\t\t\u0006" + GrapHelpUnitUnit.FormatFloatE(synSignal.ICUTotal * 100.0, 1) + "%";
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.IcuLevelOfService))
			{
				ds1 = ds1 + "\tICU Level of Service\u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(synSignal.ICUTotal);
			}
			if (ds1 != string.Empty)
			{
				this.FReportImage.AddRowString(ds1);
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.AnalysisPeriod))
			{
				// The analysis period comes from the report writer's network scenario, not from
				// the signal.
				this.FReportImage.AddRowString("Analysis Period (min)\t\t\t\u0006" + GrapHelpUnitUnit.dStr(this.FReportWriterNet.networkScenario.mAnalysisPeriodMins));
			}
			if (FReportInfo.IncludedReports[ReportType.IntersectionReports][SubReportType.IntersectionCapacityAnalysisHCM2010].ReportRows.Contains(ReportRowType.Hcm2000Notes))
			{
				// DoAddNotes runs only when the notes row is included in the settings.
				this.DoAddNotes(synSignal);
			}
			// Footnotes start after the last used row, below the summary and any notes.
			this.FReportImage.SetCurAfterLastRow();
			// This method never adds e_fni_UsrEntered itself. The line appears only if a call made
			// after FFootNotes was reset put the flag there.
			if (this.FFootNotes.Contains(TFootNotesEnum.e_fni_UsrEntered))
			{
				this.FReportImage.AddRowString("*    User Entered Value");
			}
			if (this.FFootNotes.Contains(TFootNotesEnum.e_fni_Defacto_Left))
			{
				this.FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
			}
			if (this.FFootNotes.Contains(TFootNotesEnum.e_fni_Defacto_Right))
			{
				this.FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
			}
			if (this.FFootNotes.Contains(TFootNotesEnum.e_fni_PhaseConflict))
			{
				this.FReportImage.AddRowString("!    Phase conflict between lane groups.");
			}
			// The critical lane group footnote is printed unconditionally, whether or not any "c"
			// marker was written.
			this.FReportImage.AddRowString("c    Critical Lane Group");
			this.FPrintContext.StdTabs(false);
			this.FReportImage.bDoColumnPic = true;
			// The node picture receives the signal, its time plan and whether FReportInfo asks for
			// the expanded display. Render then writes the finished image through FPrintContext.
			this.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)((CoreNode)synSignal).GetTimePlan(), FReportInfo.Display == eReportDisplay.EXPANDED);
			this.FReportImage.Render(this.FPrintContext, FReportInfo);
		}
	}
}
