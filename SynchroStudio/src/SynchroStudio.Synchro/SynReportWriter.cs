/*
 * Builds the HCM report text for one intersection in a TSReportImage, a grid of label and value
 * columns that is later rendered through the print context. Each label row is added only when its
 * ReportRowType is among the included rows of the matching sub-report, so label columns and value
 * columns must use the same checks or the rows drift apart. aan drives the TWSC pedestrian report:
 * it runs the pedestrian analysis, clears the shared image, passes each priority approach through
 * cached delegates (aao and aap), and renders only if something was written. aal writes the label
 * column of the signalized summary and then hands column setup to DoReportSetupColumns. aam
 * formats the storage length of one movement as text.
 */
using Microsoft.Office.Interop.Excel;
using NSMUtilty;
using Synchro.ATMS.Notifications;
using Synchro.CRC;
using Synchro.Data.LibStorage;
using Synchro.Interfaces;
using SynchroStudio.Helper;
using SynchroStudio.Services;
using SynchroStudio.ViewModel.SynchroSetups;
using SynchroStudioCore;
using SynchroStudioCore.Base.Interfaces;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Classes;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Base;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Database;
using SynchroStudioCore.Models.V12.Reports.V9;
using SynchroStudioCore.Models.V12.Reports.V9.Database;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Interfaces;
using System;
using Synchro.ATMS.ComWrapper;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter
    {
		private sealed partial class ak
		{
			/// <summary>
			/// Writes only the first (label) column, then calls DoReportSetupColumns for the value
			/// columns and returns the image's column number read after that setup. The label
			/// column is closed before setup, so value columns start beside complete labels.
			/// </summary>
			internal int aal(ref TSReportImage mReportImage, CoreIntersection DoPrintColumnTitles_node)
		    {
		        // The report opens with the intersection rows; later groups follow the same
		        // pattern: a blank spacer row, a header-format marker, a group title, then the
		        // gated label rows.
		        mReportImage.AddRowString("Intersection");
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.IntDelay))
		        {
		            mReportImage.AddRowString("Int Delay, s/veh");
		        }
		        mReportImage.AddCurRowFormat(TLineFormat.lfHeader);
		        mReportImage.AddRowString("Movement");
		        // Records the used row count on ya.FReportImage just after the Movement title is
		        // added, so later code can find the row where the lane configuration labels begin.
		        // This uses ya.FReportImage, while the rest of the method writes to mReportImage.
		        this.ya.FReportImage.laneConfigRow = this.ya.FReportImage.UsedRows();
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.Rep_CfgLeftOfEast))
		        {
		            this.ya.FReportImage.AddRowString("Lane Configurations");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.InputVol))
		        {
		            mReportImage.AddRowString("Traffic Vol, veh/h");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.FlowRate))
		        {
		            mReportImage.AddRowString("Future Vol, veh/h");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCM_ConflictingPeds))
		        {
		            mReportImage.AddRowString("Conflicting Peds, #/hr");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.SignControl))
		        {
		            mReportImage.AddRowString("Sign Control ");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.TurnChannelized))
		        {
		            mReportImage.AddRowString("RT Channelized");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.SimStorage))
		        {
		            mReportImage.AddRowString("Storage Length");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.FStorageLanes))
		        {
		            mReportImage.AddRowString("Veh in Median Storage, #");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.GradePerc))
		        {
		            mReportImage.AddRowString("Grade, %");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.PeakHourFactor))
		        {
		            mReportImage.AddRowString("Peak Hour Factor");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.InputHeavyVeh))
		        {
		            mReportImage.AddRowString("Heavy Vehicles, %");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.MvmtFlow))
		        {
		            mReportImage.AddRowString("Mvmt Flow");
		        }
		        // A blank spacer row ends the Movement group before the Major/Minor group starts.
		        mReportImage.AddRowString(" ");
		        mReportImage.AddCurRowFormat(TLineFormat.lfHeader);
		        mReportImage.AddRowString("Major/Minor");
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.ConflFlowsAll))
		        {
		            mReportImage.AddRowString("Conflicting Flow All");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.ConflFlowsStage1))
		        {
		            // The indented Stage 1 and Stage 2 labels are sub-rows of the item above them.
		            // Each is gated on its own row type, so a stage row can appear even when its
		            // parent row is not included.
		            mReportImage.AddRowString("          Stage 1");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.ConflFlowsStage2))
		        {
		            mReportImage.AddRowString("          Stage 2");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCM_Crit_Hdwy))
		        {
		            mReportImage.AddRowString("Critical Hdwy");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCMCritHdwyStage1))
		        {
		            mReportImage.AddRowString("Critical Hdwy Stg 1");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCMCritHdwyStage2))
		        {
		            mReportImage.AddRowString("Critical Hdwy Stg 2");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCM_Follow_up_Hdwy))
		        {
		            mReportImage.AddRowString("Follow-up Hdwy");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.PotentialCapConflict))
		        {
		            mReportImage.AddRowString("Pot Cap-1 Maneuver");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.PotentialCapacityStage1))
		        {
		            mReportImage.AddRowString("          Stage 1");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.PotentialCapacityStage2))
		        {
		            mReportImage.AddRowString("          Stage 2");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.PotentialCapBlockage))
		        {
		            mReportImage.AddRowString("Platoon blocked, %");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.MovementCapacityConflict))
		        {
		            mReportImage.AddRowString("Mov Cap-1 Maneuver");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.MovementCapacityConflict2))
		        {
		            mReportImage.AddRowString("Mov Cap-2 Maneuver");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.MovementCapacityStage1))
		        {
		            mReportImage.AddRowString("          Stage 1");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.MovementCapacityStage2))
		        {
		            mReportImage.AddRowString("          Stage 2");
		        }
		        // Spacer row before the Approach group, which carries the delay and LOS rows.
		        mReportImage.AddRowString(" ");
		        mReportImage.AddCurRowFormat(TLineFormat.lfHeader);
		        mReportImage.AddRowString("Approach");
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCM_TotalDelay))
		        {
		            mReportImage.AddRowString("HCM Ctrl Dly, s/v");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMSignalizedIntersectionSummary].ReportRows.Contains(ReportRowType.HCM_LOS))
		        {
		            mReportImage.AddRowString("HCM LOS");
		        }
		        mReportImage.AddRowString(" ");
		        // The section bottom is fixed before the first column is finished, so value
		        // columns written next can return to the top of this section.
		        mReportImage.SetSectionBottom();
		        mReportImage.FinishFirstColumn();
		        // The options argument is an empty set, so column setup runs with no extra report
		        // options.
		        this.ya.DoReportSetupColumns(SubReportType.RTHCMSignalizedIntersectionSummary, default(SetOf<TReportOptionsEnum>), DoPrintColumnTitles_node);

		        int mReportImageColNum = mReportImage.mReportImageColNum;
		        return mReportImageColNum;
		    }

			/// <summary>
			/// Returns "-" unless the direction's storage type is exclusive left or exclusive right
			/// and that side has at least one storage lane. Otherwise it returns the stored length,
			/// divided by 10.0 when the network is metric. For example, a stored 305 gives "30.5"
			/// in metric and "305" otherwise.
			/// </summary>
			internal string aam(DirectionEnum dir, SynApproach currentApproach, SynNetwork currentNetwork)
		    {
		        string result = string.Empty;
		        SynchroStudioCore.Common.SupportClasses.SIM_StorageType SType = SynchroStudioCore.Common.SupportClasses.SIM_StorageType.NoStorage;
		        // Stays at LeftLane unless the exclusive branch below changes it. Cast to int, it
		        // selects the left or right slot of both the lane-count array and the length
		        // array.
		        SIM_LeftRightTypeEnum sIM_LeftRightTypeEnum = SIM_LeftRightTypeEnum.LeftLane;
		        result = "-";
		        SType = currentApproach.StorageType(dir);
		        if (SType == SIM_StorageType.ExclLeft || SType == SIM_StorageType.ExclRight)
		        {
		            if (SType == SIM_StorageType.ExclLeft)
		            {
		                sIM_LeftRightTypeEnum = SIM_LeftRightTypeEnum.LeftLane;
		            }
		            else
		            {
		                sIM_LeftRightTypeEnum = SIM_LeftRightTypeEnum.RightLane;
		            }
		            // The lane count can be overridden, so it is converted to an int first. Zero
		            // or negative storage lanes leave the "-" placeholder.
		            if (GrapHelpUnitUnit.OverridableToInt(currentApproach.mFStorageLanes[(int)sIM_LeftRightTypeEnum]) < 1)
		            {
		                return result;
		            }
		            if (this.ya.FReportWriterNet.mIsMetric)
		            {
		                // Convert.ToString uses the current culture, so the decimal separator
		                // follows the machine settings.
		                result = Convert.ToString(currentApproach.mStorageLength[(int)sIM_LeftRightTypeEnum] / 10.0);
		            }
		            else
		            {
		                result = Convert.ToString(currentApproach.mStorageLength[(int)sIM_LeftRightTypeEnum]);
		            }
		        }
		        return result;
		    }

			/// <summary>
			/// Produces the HCM 6th TWSC pedestrian report for a node. It renders nothing when no
			/// approach is priority-controlled.
			/// </summary>
			internal void aan(CoreIntersection node)
		    {
		        int approachIndex = 0;
		        bool flag = false;
				DoRunReport_WriteApproachData doRunReport_WriteApproachData = null;
		        // The delegates are created on first use and stored back on the instance with
		        // ??=-style assignment, so repeated calls reuse the same delegate objects.
		        doRunReport_WriteApproachData = this.yq ?? (this.yq = new DoRunReport_WriteApproachData(this.aao));
				DoRunReport_WriteCrosswalkData doRunReport_WriteCrosswalkData = null;
		        doRunReport_WriteCrosswalkData = this.yr ?? (this.yr = new DoRunReport_WriteCrosswalkData(this.aap));
		        // The pedestrian analysis runs before any approach is written, so the approach
		        // delay and LOS read by aao reflect this node.
		        node.PerformHCM6th_TWSC_PedestrianAnalysis();
		        // The report image is shared across reports, so clearing it keeps earlier output
		        // from being rendered with this one.
		        this.ya.FReportImage.clear();
		        flag = false;
		        approachIndex = 1;
		        // Visits approach slots 1 through 9 inclusive, so slot 0 is never used. Empty
		        // slots and approaches that are not Priority are skipped.
		        while (approachIndex <= 9)
		        {
		            if (node.mApproachs[approachIndex] != null && node.mApproachs[approachIndex].approachScenario.mApproachUnsigType == ApproachUnsigType.Priority)
		            {
		                // Titles are set inside the loop, so they are only set when at least one
		                // approach qualifies. Repeated approaches set the same values again.
		                this.ya.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
		                this.ya.FPrintContext.SetTitle("HCM 6th Edition TWSC-Pedestrians");
		                flag = true;
		                // Approach data is written before crosswalk data for each approach. Both
		                // write into the same shared image by reference.
		                doRunReport_WriteApproachData(node.mApproachs[approachIndex], ref this.ya.FReportImage);
		                doRunReport_WriteCrosswalkData(node.mApproachs[approachIndex], ref this.ya.FReportImage);
		            }
		            approachIndex++;
		        }
		        // flag stays false when no approach qualified. In that case nothing is rendered
		        // and the image is left empty.
		        if (flag)
		        {
		            this.ya.FReportImage.Render(this.ya.FPrintContext, this.ya.FReportInfo);
		        }
		    }

			/// <summary>
			/// Writes one approach's pedestrian section: a label column, a blank spacer column, and
			/// a value column. It then opens a new section for whatever follows.
			/// </summary>
			internal void aao(CoreApproach aAppr, ref TSReportImage mReportImage)
		    {
				DoRunReport_GetApproachTitle doRunReport_GetApproachTitle = null;
		        // Maps an approach index to a compass abbreviation. For example, 4 gives "EB".
		        // Index 5 and any value outside 1–9 give an empty string.
		        doRunReport_GetApproachTitle = new DoRunReport_GetApproachTitle(delegate(int aApprIndex)
		        {
		            string result;
		            switch (aApprIndex)
		            {
		            case 1:
		                result = "NE";
		                break;
		            case 2:
		                result = "NB";
		                break;
		            case 3:
		                result = "NW";
		                break;
		            case 4:
		                result = "EB";
		                break;
		            case 6:
		                result = "WB";
		                break;
		            case 7:
		                result = "SE";
		                break;
		            case 8:
		                result = "SB";
		                break;
		            case 9:
		                result = "SW";
		                break;
		            default:
		                result = string.Empty;
		                break;
		            }
		            return result;
		        });
		        // The labels here are gated on the same RTHCMTWSCSummary rows as the values below.
		        // This keeps each value on its label's row.
		        mReportImage.AddRowString("Approach");
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachDir))
		        {
		            mReportImage.AddRowString("Approach Direction ");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_MedianPresent))
		        {
		            mReportImage.AddRowString("Median Refuge? ");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachDelay))
		        {
		            mReportImage.AddRowString("Approach Delay(s)");
		        }
		        if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachLOS))
		        {
		            mReportImage.AddRowString("Level of Service");
		        }
		        mReportImage.SetSectionBottom();
		        mReportImage.FinishFirstColumn();
		        try
		        {
		            // The first extra column always holds four empty rows below the title row,
		            // whatever the number of labels.
		            mReportImage.StartColumn();
		            mReportImage.ToSectionTopRow();
		            mReportImage.SkipRows(1);
		            mReportImage.AddRowString(string.Empty);
		            mReportImage.AddRowString(string.Empty);
		            mReportImage.AddRowString(string.Empty);
		            mReportImage.AddRowString(string.Empty);
		            // The value column starts from the section top and skips one row. This skip
		            // passes the "Approach" title row so that values line up with the labels after
		            // it.
		            mReportImage.StartColumn();
		            mReportImage.ToSectionTopRow();
		            mReportImage.SkipRows(1);
		            if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachDir))
		            {
		                mReportImage.AddRowString(doRunReport_GetApproachTitle(aAppr.mApproachId));
		            }
		            if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_MedianPresent))
		            {
		                // Only the Yes/No presence of a median refuge is printed.
		                if (aAppr.GetHCM6thTWSCMedianPresent())
		                {
		                    mReportImage.AddRowString("Yes");
		                }
		                else
		                {
		                    mReportImage.AddRowString("No");
		                }
		            }
		            if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachDelay))
		            {
		                // Delay is printed with one decimal place. For example, 12.345 prints as
		                // "12.3".
		                mReportImage.AddRowString(string.Format("{0:0.0}", aAppr.approachScenario.dHCM6thTWSCPedApproachDelay));
		            }
		            if (this.ya.FReportInfo.IncludedReports[ReportType.RTIntersection][SubReportType.RTHCMTWSCSummary].ReportRows.Contains(ReportRowType.HCM_ApproachLOS))
		            {
		                mReportImage.AddRowString(aAppr.approachScenario.strHCM6thTWSCPedApproachLOS);
		            }
		        }
		        catch (Exception ex)
		        {
		            // A failure while writing values is logged at LogAndContinue level. The method
		            // then still closes the section below, so later output keeps its layout.
		            CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM6thTWSC_WriteApproach", TExceptionLevel.LogAndContinue, "Main");
		        }
		        // Moving to the section bottom before starting a new section places the next
		        // block, such as crosswalk data, under the longest column. The header-format
		        // marker then applies to the new section's first row.
		        mReportImage.ToSectionBottomRow();
		        mReportImage.StartNewSection();
		        mReportImage.AddCurRowFormat(TLineFormat.lfHeader);
		    }
		}
	}
}
