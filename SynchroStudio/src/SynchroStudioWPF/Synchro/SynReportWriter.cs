/*
 * Builds the HCM 6th edition pedestrian evaluation report for one signalized intersection. It
 * computes pedestrian results for the node, then fills the shared report image in two passes. The
 * first pass writes a column of row labels, one for each row type enabled in the report settings.
 * The second pass writes one value column per approach, testing the same enabled row types in the
 * same order so each value lines up with its label. The finished image is rendered through the
 * shared print context and report info, so the clear, label, setup, fill and render steps must run
 * in that order.
 */
using DevExpress.XtraReports.UI;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudio.Common.Messaging;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Graphics.Synchro;
using SynchroStudio.Graphics.Types;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Reports;
using SynchroStudio.Synchro.Reports.Base;
using SynchroStudio.Synchro.Reports.Printing;
using SynchroStudio.Synchro.Reports.Printing.MesoscopicPrintReportAdmin;
using SynchroStudio.Util.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Extensions;
using SynchroStudioCore.Models.Application.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.SupportClasses;
using SynchroStudioCore.Models.ResultsV12;
using SynchroStudioCore.Models.V12.AtmsProjection;
using SynchroStudioCore.Models.V12.Atms;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Intersection;
using SynchroStudioCore.Models.V12.Mesoscopic;
using SynchroStudioCore.Models.V12.OpticomEquipment;
using SynchroStudioCore.Synchro.Models.Application;
using SynchroStudioCore.Synchro.Models.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Methods;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.IntersectionMaps;
using SynchroStudioCore.Synchro.Models.IntersectionMaps.Classes;
using SynchroStudioCore.Synchro.Models.SynchroProject;
using SynchroStudioCore.Synchro.Types;
using SynchroStudioWpf.Synchro.Atms;
using System;
using System.Linq;
using System.Windows;

namespace SynchroStudio.Synchro
{
	public partial class SynReportWriter : ISynReportWriter
	{
		private sealed partial class ak
		{
			/// <summary>
			/// Writes the pedestrian crosswalk report for the given node into the shared report
			/// image and renders it. The image is cleared first for any node. Only a CoreSignal
			/// gets a report; for any other node, or when the HCM pedestrian calculation fails, the
			/// method returns with the image empty and nothing rendered.
			/// </summary>
			internal void aaf(CoreIntersection node)
			{
				// Clearing comes before the type check and the calculation, so output from an
				// earlier report never survives, even when this call returns early.
				ya.FReportImage.clear();
				if (node is CoreSignal ynSignal)
				{
					// The three unit suffixes and the decimal count start empty and zero. The
					// metric or imperial branch below always overwrites them, so these starting
					// values never reach the report.
					string csUnitCorner = string.Empty;
					string csAreaUnits = string.Empty;
					string ccSpeedUnits = string.Empty;
					int lengthDecimals = 0;
					// Holds the computed results for every crosswalk of the signal. The value loop
					// later indexes its mCrosswalks by approach id.
					HCM6th_SignalPed cMetricSignalResult = new HCM6th_SignalPed();
					// The calculation fills cMetricSignalResult from the signal. A false result
					// ends the method before any title or rows are written, so the report has no
					// partial output.
					if (!((HCM_Signal_PedBase)cMetricSignalResult).CalculateHCMPed(ynSignal))
					{
						return;
					}
					// The second title line comes from oCNode, not from the node parameter, so it
					// shows whichever intersection that field holds when the report is built.
					ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
					// The project's unit system picks the unit text used in the label column and
					// the decimal places used for lengths and widths. Metric lengths get 2
					// decimals and imperial lengths get 1. Areas and speeds take only the suffix
					// text.
					if (NetManagerHelper.gNetManager.NetIsMetric())
					{
						csUnitCorner = "(m)";
						csAreaUnits = "(sq.m)";
						ccSpeedUnits = "(km/h)";
						lengthDecimals = 2;
					}
					else
					{
						csUnitCorner = "(ft)";
						csAreaUnits = "(sq.ft)";
						ccSpeedUnits = "(mph)";
						lengthDecimals = 1;
					}
					// The image title is cleared so that only the print context titles set here
					// label the page.
					ya.FReportImage.title = string.Empty;
					ya.FPrintContext.SetTitle("HCM 6th Signals-Pedestrians");
					// The first label is always "Approach". It matches the approach name that
					// every value column writes first, ahead of the conditional rows.
					ya.FReportImage.AddRowString("Approach");
					// Each label row is added only when its row type is in the enabled rows for
					// the pedestrian evaluation sub-report. The value loop repeats these same
					// checks in the same order. A row added, removed or reordered here must be
					// changed the same way there, or every value below it will sit beside the
					// wrong label.
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Length))
					{
						ya.FReportImage.AddRowString("Crosswalk Length " + csUnitCorner);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Width))
					{
						ya.FReportImage.AddRowString("Crosswalk Width " + csUnitCorner);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crossed_Lanes_Number))
					{
						ya.FReportImage.AddRowString("Total Number of Lanes Crossed");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crossed_RTIslands_Number))
					{
						ya.FReportImage.AddRowString("Number of Right-Turn Islands");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Control_Type))
					{
						ya.FReportImage.AddRowString("Type of Control");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Phase))
					{
						ya.FReportImage.AddRowString("Corresponding Signal Phase");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Effective_Walk_Time))
					{
						ya.FReportImage.AddRowString("Effective Walk Time (s)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_A_Size))
					{
						ya.FReportImage.AddRowString("Right Corner Size A " + csUnitCorner);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_B_Size))
					{
						ya.FReportImage.AddRowString("Right Corner Size B " + csUnitCorner);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Curb_Radius))
					{
						ya.FReportImage.AddRowString("Right Corner Curb Radius " + csUnitCorner);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Total_Area))
					{
						// Area labels use the squared unit suffix, while the corner and crosswalk
						// lengths above use the plain length suffix.
						ya.FReportImage.AddRowString("Right Corner Total Area " + csAreaUnits);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Left_Right_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Left_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Sidewalk_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Left_Perm_Turn_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Perm_Turn_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_RTOR_Flow_Rate))
					{
						ya.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Veh_85th_Percentile_Speed))
					{
						ya.FReportImage.AddRowString("85th percentile speed " + ccSpeedUnits);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Area_per_Ped))
					{
						ya.FReportImage.AddRowString("Right Corner Area per Ped " + csAreaUnits);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Quality_of_Service))
					{
						ya.FReportImage.AddRowString("Right Corner Quality of Service");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Circulation_Area))
					{
						ya.FReportImage.AddRowString("Ped. Circulation Area " + csAreaUnits);
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Circulation_Area_Code))
					{
						ya.FReportImage.AddRowString("Crosswalk Circulation Code");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Delay))
					{
						ya.FReportImage.AddRowString("Pedestrian Delay (s/p)");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Compliance_Code))
					{
						ya.FReportImage.AddRowString("Pedestrian Compliance Code");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Score))
					{
						ya.FReportImage.AddRowString("Pedestrian Crosswalk Score");
					}
					if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_LOS))
					{
						ya.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
					}
					// These calls close the label column and prepare the image before the approach
					// columns are set up. Columns must be set up before the loop that reads the
					// column count and approach ids.
					ya.FReportImage.SetSectionBottom();
					ya.FReportImage.FinishFirstColumn();
					ya.FReportImage.AddTabs6();
					// Column setup for this sub-report and node runs with an empty option set. The
					// loop below then reads the image's column count and the approach id recorded
					// for each column.
					ya.DoReportSetupColumns(SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation, default(SetOf<TReportOptionsEnum>), node);
					try
					{
						// There is one pass per report column. Each pass starts a new column at
						// the first row, so its values line up with the label column written
						// above.
						for (int k = 0; k <= ya.FReportImage.mReportImageColNum - 1; k++)
						{
							ya.FReportImage.StartColumn();
							ya.FReportImage.SetCurFirstRow();
							// The approach id picks both the crosswalk result and the label.
							// Labels are indexed at approachId - 1, so ids are 1-based: approach
							// id 1 reads label index 0.
							int approachId = ya.FReportImage.mReportColumnAppId[k];
							HCM6th_Signal_Crosswalk m_uCrosswalk = cMetricSignalResult.mCrosswalks[approachId];
							// The approach name fills the first value row, opposite the fixed
							// "Approach" label.
							ya.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Length))
							{
								// Crosswalk length goes through OverridableToInt before being
								// written with the unit-dependent decimal count. Width, in the
								// next row, is passed straight through with the same decimal
								// count.
								ya.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(m_uCrosswalk.mCrosswalkLength), lengthDecimals);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Width))
							{
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mCrosswalkWidth, lengthDecimals);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crossed_Lanes_Number))
							{
								// Lane and island counts are written with 0 decimals, because they
								// are whole numbers.
								ya.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(m_uCrosswalk.mCrossVehLanesNumber), 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crossed_RTIslands_Number))
							{
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mRTIslandsNumber, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Control_Type))
							{
								// The control type is used directly as an index into the control
								// name table. It therefore has to be a valid position in that
								// table.
								ya.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[m_uCrosswalk.mCrosswalkControlType]);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Phase))
							{
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mCrosswalkPhase, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Crosswalk_Effective_Walk_Time))
							{
								// Effective walk time is written with 1 decimal in both unit
								// systems, because it is measured in seconds, not length.
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mEffectiveWalkTime, 1);
							}
							// The crosswalk's right corner is cast to the HCM 6th corner type to
							// reach its size, radius and area fields.
							HCM6th_Signal_Corner rightCorner = (HCM6th_Signal_Corner)m_uCrosswalk.mRightCorner;
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_A_Size))
							{
								ya.FReportImage.AddRowInteger(rightCorner.mCornerSizeA, lengthDecimals);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_B_Size))
							{
								ya.FReportImage.AddRowInteger(rightCorner.mCornerSizeB, lengthDecimals);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Curb_Radius))
							{
								ya.FReportImage.AddRowInteger(rightCorner.mCornerRadius, lengthDecimals);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Total_Area))
							{
								// Corner area is written with a fixed 2 decimals, not the
								// unit-dependent length decimals.
								ya.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea), 2);
							}
							// Waiting area 0 supplies the left-to-right pedestrian flow. The
							// variable is then pointed at waiting area 1 for the right-to-left
							// flow, so the flow rows depend on that index order.
							HCM6th_Signal_CrosswalkWaitingArea dignal6thCrosswalkWaitingArea = m_uCrosswalk.mWaitingAreas[0];
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Left_Right_Flow_Rate))
							{
								ya.FReportImage.AddRowInteger(dignal6thCrosswalkWaitingArea.mLeavingPedFlow, 0);
							}
							dignal6thCrosswalkWaitingArea = m_uCrosswalk.mWaitingAreas[1];
							// This reads the same right corner again. It supplies the sidewalk
							// flow and the corner circulation rows below.
							HCM6th_Signal_Corner sidewalkCorner = (HCM6th_Signal_Corner)m_uCrosswalk.mRightCorner;
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Left_Flow_Rate))
							{
								ya.FReportImage.AddRowInteger(dignal6thCrosswalkWaitingArea.mLeavingPedFlow, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Sidewalk_Flow_Rate))
							{
								ya.FReportImage.AddRowInteger(sidewalkCorner.mSidewalkPedFlow, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Left_Perm_Turn_Flow_Rate))
							{
								// The three vehicle flows are the permitted left, permitted right
								// and right-on-red flows recorded for the walk interval. Each is
								// written with 0 decimals.
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mWalkExitPermLTurnVehFlow, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Perm_Turn_Flow_Rate))
							{
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mWalkExitPermRTurnVehFlow, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_RTOR_Flow_Rate))
							{
								ya.FReportImage.AddRowInteger(m_uCrosswalk.mWalkEnterRTORVehFlow, 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Veh_85th_Percentile_Speed))
							{
								// The 85th percentile speed goes through OverridableToInt and is
								// written with 0 decimals in either unit system.
								ya.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(m_uCrosswalk.mVeh85thPercentileSpeed), 0);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Area_per_Ped))
							{
								// The area is multiplied by 10 and rounded away from zero so one
								// tenth survives the integer conversion, then written with 1
								// decimal. For example, 12.34 becomes 123.4 and rounds to 123. A
								// midpoint such as 2.25 becomes 22.5 and rounds to 23, where
								// default banker's rounding would give 22.
								ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(sidewalkCorner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero), 1);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Right_Corner_Quality_of_Service))
							{
								// The quality of service, circulation code, compliance code and
								// LOS rows are written as the ToString text of their fields, not
								// as numbers.
								ya.FReportImage.AddRowString(sidewalkCorner.mCornerQualityOfService.ToString());
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Circulation_Area))
							{
								// Crosswalk circulation area uses the same times-10,
								// away-from-zero rounding and 1 decimal as the corner area per
								// pedestrian.
								ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(m_uCrosswalk.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero), 1);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Circulation_Area_Code))
							{
								ya.FReportImage.AddRowString(m_uCrosswalk.mPedCirculationAreaCode.ToString());
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Delay))
							{
								// Pedestrian delay is kept to one tenth of a second the same way.
								// For example, 25.06 s becomes 250.6, which is written as 251 with
								// 1 decimal.
								ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(m_uCrosswalk.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero), 1);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Compliance_Code))
							{
								ya.FReportImage.AddRowString(m_uCrosswalk.mPedestrianComplianceCode.ToString());
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_Score))
							{
								// The crosswalk score is multiplied by 100 and written with 2
								// decimals, so two decimal places survive. For example, 2.345
								// becomes 234.5 and rounds away from zero to 235.
								ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(m_uCrosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
							}
							if (ya.FReportInfo.IncludedReports[ReportType.RT_Results][SubReportType.SRT_Results_SUBRT_Signals_PedEvaluation].ReportRows.Contains<ReportRowType>(ReportRowType.HCM6th_Signal_Ped_LOS))
							{
								ya.FReportImage.AddRowString(m_uCrosswalk.mPedestrianCrosswalkLOS.ToString());
							}
						}
					}
					catch (Exception ex)
					{
						// A failure while filling any column is passed to the common exception
						// handler at global level. The failure is tagged with the report routine's
						// name, and the caught message is passed on.
						CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM6thPed", TExceptionLevel.Global, "Main");
					}
					// Render sits after the try/catch, not inside it. It is reached both after a
					// full fill and after a caught failure, provided the exception handler
					// returns.
					ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
					// Dropping the reference to the calculation result ends this method's use of
					// the per-crosswalk data once the image has been rendered.
					cMetricSignalResult = null;
				}
			}
		}
	}
}
