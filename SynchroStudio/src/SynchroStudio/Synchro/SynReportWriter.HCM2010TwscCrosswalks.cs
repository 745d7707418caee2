/*
 * Writes the crosswalk section of the HCM 2010 two-way stop report for one approach into a
 * TSReportImage, laid out as a label column followed by one value column per crosswalk. Each
 * optional row appears only when the LinkDetail Sim report's ReportRows contains its row type.
 * Each value column tests the same flags in the same order as the labels, so the values line up
 * beside them. The main crosswalk column is always written; a column for the additional crosswalk
 * follows only when a median is present. Each value column catches its own exceptions, and the
 * section is closed below the tallest column.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using SynchroStudio.Commands;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Delegates;
using SynchroStudio.Graphics;
using SynchroStudio.GUI.EditControls.Dialog;
using SynchroStudio.GUI.MasterWindow;
using SynchroStudio.Final.GUI.Windows.SynchroStudio.GUI.Reporting;
using SynchroStudio.GUI.Reporting.Interactions;
using SynchroStudio.GUI.Reporting.Objects;
using SynchroStudio.GUI.Reporting.ReportViewer;
using SynchroStudio.GUI.Reporting.SimResults;
using SynchroStudio.GUI.Reporting.TripGeneration;
using SynchroStudio.GUI.Reporting.TrafficReview;
using SynchroStudio.GUI.Reporting.ViewTraff;
using SynchroStudio.GUI.UserControls.Mouse;
using SynchroStudio.GUI.UserControls.ReportViewer;
using SynchroStudio.GUI.Windows;
using SynchroStudio.Optimize;
using SynchroStudio.Reports;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.MeasurePerform;
using SynchroStudio.TrafficReview;
using SynchroStudioPresentation.Annotations;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses.Drawing;
using SynchroStudioCore.Implementations.Project;
using SynchroStudioCore.Interfaces.Synchro;
using SynchroStudioCore.IO.Master.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Enums;
using SynchroStudioCore.Models.V12.Scenario;
using SynchroStudioCore.Models.V18.Core;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Base;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Help;
using SynchroStudioCore.Support;
using SynchroStudioCore.Support.Busses;
using SynchroStudioCore.Support.Cameras;
using SynchroStudioCore.Support.ConflictResolution;
using SynchroStudioCore.Support.Data;
using SynchroStudioCore.Support.Delegates;
using SynchroStudioCore.Support.Emissions;
using SynchroStudioCore.Support.Libraries;
using SynchroStudioCore.Support.Scenarios;
using SynchroStudioCore.Support.SignalHeads;
using SynchroStudioCore.Support.Synchro.Enums;
using SynchroStudioCore.Support.Synchro.Interfaces;
using SynchroStudioCore.Support.Timing;
using SynchroStudioCore.Support.Traffic;
using SynchroStudioCore.Support.Traffic.Enums;
using SynchroStudioCore.Support.Traffic.Interfaces;
using SynchroStudioCore.Support.TransitXChange;
using SynchroStudioCore.Support.XXM;
using Synchro.ATMS.ComWrapper;
using Synchro.ATMS.Notifications;
using System;
using System.Windows;

namespace SynchroStudio.Synchro
{
	public partial class SynReportWriter : ISynReportWriter
	{
		#region HCM 2010 Unsignalized

		/// <summary>
		/// Appends rows to mReportImage, passed by ref; the label column is written and finished
		/// before any value column starts.
		/// </summary>
		private void HCM2010TWSC_WriteCrosswalks(CoreApproach aAppr, ref TSReportImage mReportImage)
		{
			// Decides whether the platooning sub-rows exist: true when the main crosswalk
			// platoons, or when a median exists and the additional crosswalk platoons. Example:
			// main no, median yes, additional yes gives true, so the main column has to emit blank
			// sub-rows to stay aligned.
			var hasAdditionalRow = aAppr.GetHCM2010TWSCMainPedestrianPlatooning() || (aAppr.GetHCM2010TWSCMedianPresent() && aAppr.GetHCM2010TWSCAdditionalPedestrianPlatooning());
			// Heading row; each value column answers it with a blank row.
			mReportImage.AddRowString("Crosswalk");

			// The length label carries the network's unit; the value columns apply the matching
			// conversion to the stored length.
			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLength))
			{
				if(NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString("Length (m)");
				else mReportImage.AddRowString("Length (ft)");
			}

			// Every label below uses the same Contains test, so adding or removing a row type
			// means changing the label column and both value columns together.
			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLanesCrossed))
				mReportImage.AddRowString("Lanes Crossed");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkVehVolCrossed))
				mReportImage.AddRowString("Veh Vol Crossed");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkYieldRate))
				mReportImage.AddRowString("Yield Rate(%)");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedPlatooning))
				mReportImage.AddRowString("Ped Platooning");

			// When neither crosswalk has platooning sub-rows, a single blank row stands in for
			// both; the value columns emit the same single blank in that case.
			if (hasAdditionalRow)
			{
				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedVolCrossed))
					mReportImage.AddRowString("    Ped Vol Crossed (p/h)");

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkGroupCriticalHeadway))
					mReportImage.AddRowString("    Group Critical Headway (s)");
			}
			else
				mReportImage.AddRowString(string.Empty);

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkCriticalHeadway))
				mReportImage.AddRowString("Critical Headway (s)");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbDelCross))
				mReportImage.AddRowString("Prob of Delayed Crossing");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbBlocked))
				mReportImage.AddRowString("Prob of Blocked Lane");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkDelayForAdqGap))
				mReportImage.AddRowString("Delay for adq Gap");

			if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkAvgPedDelay))
				mReportImage.AddRowString("Avg Ped Delay (s)");

			// Trailing blank row, then the section bottom is marked and the label column closed.
			mReportImage.AddRowString(string.Empty);
			mReportImage.SetSectionBottom();
			mReportImage.FinishFirstColumn();

			//main column
			try
			{
				// Starts a column, writes 13 blank rows from the section top, returns to the top
				// and starts the column that then receives the main crosswalk values.
				mReportImage.StartColumn();
				mReportImage.ToSectionTopRow();
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.AddRowString(string.Empty);
				mReportImage.ToSectionTopRow();
				mReportImage.StartColumn();
				// Blank answer to the Crosswalk heading row.
				mReportImage.AddRowString(string.Empty);


				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLength))
				{
					// Metric output divides the stored length by 10, so 125 prints as 12.5; the
					// other branch prints the stored value unchanged.
					if(NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString((aAppr.GetHCM2010TWSCMainCrossWalkLength(false)/10.0d).ToString());
					else mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrossWalkLength(false).ToString());
				}

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLanesCrossed))
					mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkThroughLanesCrossed().ToString());

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkVehVolCrossed))
					mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainCrosswalkVehicularVolumeCrossed().ToString());

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkYieldRate))
					mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainYieldRate().ToString());

				// With main platooning, Yes is followed by the pedestrian volume and the group
				// critical headway; hasAdditionalRow is then always true, so the label column made
				// both sub-rows.
				if (aAppr.GetHCM2010TWSCMainPedestrianPlatooning()) //then we did not include the rows.....add if things are 'yes'
				{
					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedPlatooning))
						mReportImage.AddRowString("Yes");

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedVolCrossed))
						mReportImage.AddRowString(aAppr.GetHCM2010TWSCMainPedestrianVolume().ToString());

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkGroupCriticalHeadway))
						mReportImage.AddRowString($"{aAppr.approachScenario.fHCM2010TWSCMainGroupCriticalHeadway:0.00}");
				}
				else
				{
					// Without main platooning the labels still have the sub-rows if the additional
					// crosswalk platoons across a median, so they are filled with blanks;
					// otherwise one blank matches the label column's single placeholder.
					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedPlatooning))
						mReportImage.AddRowString("No");
					if (hasAdditionalRow)
					{
						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedVolCrossed))
							mReportImage.AddRowString(string.Empty);
						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkGroupCriticalHeadway))
							mReportImage.AddRowString(string.Empty);
					}
					else
						mReportImage.AddRowString(string.Empty);
				}

				// Remaining values print with two decimals, so 3.5 prints as 3.50 and 4 as 4.00.
				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkCriticalHeadway))
					mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCMainCriticalHeadway:0.00}");

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbDelCross))
					mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCMainProbDelayedCrossing:0.00}");

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbBlocked))
					mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCMainProbBlockedLane:0.00}");

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkDelayForAdqGap))
					mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCMainDelayForAdqGap:0.00}");

				if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkAvgPedDelay))
					mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCMainAvgPedDelay:0.00}");

				// Trailing blank matching the label column's final row.
				mReportImage.AddRowString(string.Empty);
			}
			catch (Exception e)
			{
				// A failure while writing this column goes to PrepareAndRaiseException with the
				// message, this method's name, the Error level and Main; what follows depends on
				// whether that call returns.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM2010TWSC_WriteCrosswalks", TExceptionLevel.Error, "Main");
			}

			//continue with additional column if needing to be displayed
			if (aAppr.GetHCM2010TWSCMedianPresent() == true)
			{
				// Only with a median is there an additional crosswalk; this column repeats the
				// main column's row sequence with the Additional getters and fields so it lines up
				// with the same labels.
				try
				{
					// Writes 12 blank rows, one fewer than the main column's padding, then returns
					// to the top and starts the column for the additional values.
					mReportImage.StartColumn();
					mReportImage.ToSectionTopRow();
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.AddRowString(string.Empty);
					mReportImage.ToSectionTopRow();
					mReportImage.StartColumn();
					mReportImage.AddRowString(string.Empty);

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLength))
					{
						// Same conversion as the main column: the metric branch divides by 10, so
						// 125 shows as 12.5.
						if(NetManagerHelper.gNetManager.NetIsMetric()) mReportImage.AddRowString((aAppr.GetHCM2010TWSCAdditionalCrossWalkLength(false)/10.0d).ToString());
						else mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrossWalkLength(false).ToString());
					}

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkLanesCrossed))
						mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed().ToString());

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkVehVolCrossed))
						mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkYieldRate))
						mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalYieldRate().ToString());

					// Yes here implies hasAdditionalRow is true, because this block only runs when
					// a median is present, so the sub-rows it fills exist in the labels.
					if (aAppr.GetHCM2010TWSCAdditionalPedestrianPlatooning()) //then we did not include the rows.....add if things are 'yes'
					{
						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedPlatooning))
							mReportImage.AddRowString("Yes");

						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedVolCrossed))
							mReportImage.AddRowString(aAppr.GetHCM2010TWSCAdditionalPedestrianVolume().ToString());

						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkGroupCriticalHeadway))
							mReportImage.AddRowString($"{aAppr.approachScenario.fHCM2010TWSCAdditionalGroupCriticalHeadway:0.00}");
					}
					else
					{
						// The No branch follows the same blank-row rules as the main column,
						// keeping both value columns the same height.
						if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedPlatooning))
							mReportImage.AddRowString("No");
						if (hasAdditionalRow)
						{
							if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkPedVolCrossed))
								mReportImage.AddRowString(string.Empty);
							if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkGroupCriticalHeadway))
								mReportImage.AddRowString(string.Empty);
						}
						else
							mReportImage.AddRowString(string.Empty);
					}

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkCriticalHeadway))
						mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCAdditionalCriticalHeadway:0.00}");

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbDelCross))
						mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCAdditionalProbDelayedCrossing:0.00}");

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkProbBlocked))
						mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCAdditionalProbBlockedLane:0.00}");

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkDelayForAdqGap))
						mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCAdditionalDelayForAdqGap:0.00}");

					if (FReportInfo.IncludedReports[ReportType.LinkDetail][SubReportType.Sim].ReportRows.Contains(ReportRowType.SERTTPathCrosswalkAvgPedDelay))
						mReportImage.AddRowString($"{aAppr.approachScenario.iHCM2010TWSCAdditionalAvgPedDelay:0.00}");

					mReportImage.AddRowString(string.Empty);

				}
				catch (Exception e)
				{
					// Same handling as the main column, so a failure here is reported under the
					// same method name and Main.
					CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM2010TWSC_WriteCrosswalks", TExceptionLevel.Error, "Main");
				}
			}

			// Moves to the section's bottom row, below the tallest column, then starts a new
			// section and gives its first row the Blank format.
			mReportImage.ToSectionBottomRow();
			mReportImage.StartNewSection();
			mReportImage.AddCurRowFormat(TLineFormat.Blank);
		}

		#endregion
	}
}
