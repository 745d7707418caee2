/*
 * Writes two parts of Synchro text reports into a TSReportImage grid. HCM7thTWSC_WriteCrosswalks
 * lays out the pedestrian crosswalk block for one approach in several columns. First comes a label
 * column whose rows depend on which ReportRowType entries the SignalDelayReport includes. Then
 * come a blank spacer column and a values column for the main crosswalk, plus a second spacer and
 * values column for the additional crosswalk when a median is present. Every values column must
 * emit the same rows as the label column so cells line up. DoOutputRows finishes a report page: it
 * appends legend lines for the collected footnotes, may mark a split row for the column picture,
 * picks the title and renders the image through FPrintContext.
 */
extern alias SynchroDTGenDataProcessor;
using Newtonsoft.Json;
using Synchro.ATMS.Core.Control;
using Synchro.TripGenerationData;
using SynchroDTGenDataProcessor::Synchro.V12.TripGenerationData.Persistence;
using SynchroServices.Procedures.Styles;
using SynchroStudio;
using SynchroStudio.Common.Command;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.JsonConvert;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.Utilities;
using SynchroStudio.Common.V12.Synchro.Converter;
using SynchroStudio.Converter.Synchro;
using SynchroStudio.Converter.Synchro.V12.Printing;
using SynchroStudio.Graphics;
using SynchroStudio.ProjectSettings;
using SynchroStudio.Synchro.Common;
using SynchroStudio.Synchro.Printing;
using SynchroStudio.Utilities;
using SynchroStudio.Views;
using SynchroStudioCore.Common.ModelConverter.Synchro;
using SynchroStudioCore.Common.ModelConverter.Synchro.Models;
using SynchroStudioCore.Common.ModelConverter.Synchro.Models.v12;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Controllers;
using SynchroStudioCore.Converter.Synchro.V12.Printing;
using SynchroStudioCore.Litebands;
using SynchroStudioCore.Litebands.Common;
using SynchroStudioCore.Litebands.Drawing;
using SynchroStudioCore.Litebands.Extension;
using SynchroStudioCore.Litebands.Printing;
using SynchroStudioCore.Models.Generated;
using SynchroStudioCore.Models.PTV;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interface;
using SynchroStudioCore.Models.Synchro;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Literal;
using SynchroStudioCore.Models.V12.TimeSpace;
using SynchroStudioCore.Models.V12.TimeSpace.Interface.Common;
using SynchroStudioCore.Models.V2;
using SynchroStudioCore.Output.DataBaseManagers;
using SynchroStudioCore.Printing.Common;
using SynchroStudioCore.SynchroPedSimExport;
using SynchroStudioCore.SynchroPedSimExport.Common;
using SynchroStudioCore.SynchroPedSimExport.Common.Enum;
using SynchroStudioCore.Synchro.V12.TripGenerationData;
using SynchroStudioCore.TWSCDwellServices;
using SynchroStudioCore.Utilities;
using SynchroStudioCore.Utilities.Enums;
using SynchroStudioCore.Utilities.v12;
using SynchroStudioPresentation.Domains.ISTPanels.Plot.Models;
using SynchroStudioPresentation.SynchroEditor.Tools.NetEditor;
using SynchroStudioPresentation.SynchroEditor.Tools.NetEditor.Records;
using SynchroStudioPresentation.SynchroEditor.Types;
using Synchro.ATMS.ComWrapper.IAtmsCore;
using Synchro.ATMS.COM;


using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UI.Translation;
using log4net;
using CefSharp.DevTools.Debugger;
using SynchroStudio.Common.PanelContainer;
using SynchroStudio.Graphics.Layers;
using SynchroStudio.Presentation.SynchroEditor.Records;
using SynchroStudio.Editor.ViewModel;
using SynchroStudioCore.Models.Charts;
using SynchroStudio.Services.Mapbox;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using SynchroStudioCore.TripGeneration;
using SynchroStudioCore.Printing;
using System.Xml.Serialization;
using SynchroStudioCore.Common.SupportClasses.Editor.CommandManager;
using Window = System.Windows.Window;
using Application = System.Windows.Application;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using static SynchroStudio.Views.DetectorWindow;



namespace SynchroStudio.Synchro
{
    using Interfaces;

    public partial class SynReportWriter : ISynReportWriter
    {
        #region Private Methods
        private void HCM7thTWSC_WriteCrosswalks(SynchroStudioCore.Models.V12.Core.CoreApproach aAppr, ref TSReportImage mReportImage)
        {
            // Operator precedence makes this main || (median && additional). The Ped Vol Crossed
            // and Group Critical Headway rows therefore appear if the main crosswalk is platooned,
            // or if a median exists and the additional crosswalk is platooned. For example, main
            // false, median true, additional true gives true; main false, median false, additional
            // true gives false.
            bool bShowAdditionalCrosswalk = aAppr.GetHCM7thTWSCMainPedestrianPlatooning() || aAppr.GetHCM7thTWSCMedianPresent() && aAppr.GetHCM7thTWSCAdditionalPedestrianPlatooning();
            // Label column: each row written from here on is a row that both values columns must
            // fill in the same order and under the same inclusion tests.
            mReportImage.AddRowString("Crosswalk");
            // Each optional row is written only if the SignalDelayReport's ReportRows list
            // contains its ReportRowType; the same test guards the matching cell in each values
            // column.
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CrossWalkLength))
            {
                // The unit label follows the network's metric setting; the values columns apply
                // the same test when deciding whether to divide the stored length.
                if (NetManagerHelper.gNetManager.NetIsMetric())
                    mReportImage.AddRowString("Length (m)");
                else
                    mReportImage.AddRowString("Length (ft)");
            }
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.LanesCrossed))
                mReportImage.AddRowString("Lanes Crossed");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.VehVolCrossed))
                mReportImage.AddRowString("Veh Vol Crossed (veh/h)");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.YieldRate))
                mReportImage.AddRowString("Yield Rate(%)");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedPlatooning))
                mReportImage.AddRowString("Ped Platooning");
            // The two platoon-only rows are indented under Ped Platooning. Without them a single
            // blank row takes their place, and the values columns emit one blank there too so
            // later rows keep their alignment.
            if (bShowAdditionalCrosswalk)
            {
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedVolCrossed))
                    mReportImage.AddRowString("    Ped Vol Crossed (p/h)");
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.GroupCriticalHeadway))
                    mReportImage.AddRowString("    Group Critical Headway (s)");
            }
            else
            {
                mReportImage.AddRowString(string.Empty);
            }
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CriticalHeadway))
                mReportImage.AddRowString("Critical Headway (s)");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbBlockedLane))
                mReportImage.AddRowString("Prob of Blocked Lane");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbDelayedCrossing))
                mReportImage.AddRowString("Prob of Delayed Crossing");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.DelayForAdqGap))
                mReportImage.AddRowString("Delay for adq Gap (s)");
            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.AvgPedDelay))
                mReportImage.AddRowString("Avg Ped Delay (s)");
            // After a trailing blank row the label column is closed; SetSectionBottom records
            // where this section ends before the value columns are started.
            mReportImage.AddRowString(string.Empty);
            mReportImage.SetSectionBottom();
            mReportImage.FinishFirstColumn();
            // Errors while writing the main crosswalk values are reported through CommonExceptions
            // rather than left to escape, so the median column and the section closing below still
            // run.
            try
            {
                // A spacer column of thirteen blank cells is written first, then the cursor
                // returns to the section's top row and the main crosswalk's values column is
                // started.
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
                // Blank cell beside the Crosswalk heading row.
                mReportImage.AddRowString(string.Empty);
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CrossWalkLength))
                {
                    // In metric mode the stored length is divided by 10.0 before printing, so a
                    // stored 125 prints as 12.5; otherwise the stored value prints unchanged.
                    if (NetManagerHelper.gNetManager.NetIsMetric())
                        mReportImage.AddRowString((aAppr.GetHCM7thTWSCMainCrossWalkLength(false) / 10.0).ToString());
                    else
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrossWalkLength(false).ToString());
                }
                // Lane count, vehicle volume and yield rate come from the approach's getters and
                // print through ToString with no rounding or fixed format.
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.LanesCrossed))
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrosswalkThroughLanesCrossed().ToString());
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.VehVolCrossed))
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrosswalkVehicularVolumeCrossed().ToString());
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.YieldRate))
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainYieldRate().ToString());
                // Main platooning true forces bShowAdditionalCrosswalk true, so the label column
                // has the Ped Vol Crossed and Group Critical Headway rows for these cells.
                if (aAppr.GetHCM7thTWSCMainPedestrianPlatooning())
                {
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedPlatooning))
                        mReportImage.AddRowString("Yes");
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedVolCrossed))
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainPedestrianVolume().ToString());
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.GroupCriticalHeadway))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM7thTWSCMainGroupCriticalHeadway));
                }
                else
                {
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedPlatooning))
                        mReportImage.AddRowString("No");
                    // Blanks fill whichever platoon-only rows the label column wrote; when
                    // bShowAdditionalCrosswalk is false the label column wrote one blank row,
                    // matched here by one blank cell.
                    if (bShowAdditionalCrosswalk)
                    {
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedVolCrossed))
                            mReportImage.AddRowString(string.Empty);
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.GroupCriticalHeadway))
                            mReportImage.AddRowString(string.Empty);
                    }
                    else
                        mReportImage.AddRowString(string.Empty);
                }
                // The remaining results use the "{0:0.00}" format, so a value of 4 prints as 4.00.
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CriticalHeadway))
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainCriticalHeadway));
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbBlockedLane))
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainProbBlockedLane));
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbDelayedCrossing))
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainProbDelayedCrossing));
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.DelayForAdqGap))
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainDelayForAdqGap));
                if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.AvgPedDelay))
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainAvgPedDelay));
                // Trailing blank cell beside the label column's final blank row.
                mReportImage.AddRowString(string.Empty);
            }
            catch (Exception ex)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteCrosswalks", TExceptionLevel.Error, "Main");
            }
            // The additional crosswalk column is written only when a median is present; it repeats
            // the main column's row logic using the Additional getters and approachScenario
            // fields.
            if (aAppr.GetHCM7thTWSCMedianPresent())
            {
                try
                {
                    // Same spacer-then-values pattern as the main column, here with twelve blank
                    // spacer cells.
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
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CrossWalkLength))
                    {
                        if (NetManagerHelper.gNetManager.NetIsMetric())
                            mReportImage.AddRowString((aAppr.GetHCM7thTWSCAdditionalCrossWalkLength(false) / 10.0).ToString());
                        else
                            mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrossWalkLength(false).ToString());
                    }
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.LanesCrossed))
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed().ToString());
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.VehVolCrossed))
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.YieldRate))
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalYieldRate().ToString());
                    // If the additional crosswalk is platooned, the median check above makes
                    // bShowAdditionalCrosswalk true, so the platoon-only label rows exist for
                    // these cells.
                    if (aAppr.GetHCM7thTWSCAdditionalPedestrianPlatooning())
                    {
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedPlatooning))
                            mReportImage.AddRowString("Yes");
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedVolCrossed))
                            mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalPedestrianVolume().ToString());
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.GroupCriticalHeadway))
                            mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM7thTWSCAdditionalGroupCriticalHeadway));
                    }
                    else
                    {
                        if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedPlatooning))
                            mReportImage.AddRowString("No");
                        if (bShowAdditionalCrosswalk)
                        {
                            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.PedVolCrossed))
                                mReportImage.AddRowString(string.Empty);
                            if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.GroupCriticalHeadway))
                                mReportImage.AddRowString(string.Empty);
                        }
                        else
                            mReportImage.AddRowString(string.Empty);
                    }
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.CriticalHeadway))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalCriticalHeadway));
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbBlockedLane))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalProbBlockedLane));
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.ProbDelayedCrossing))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalProbDelayedCrossing));
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.DelayForAdqGap))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalDelayForAdqGap));
                    if (this.FReportInfo.IncludedReports[ReportType.Reports][SubReportType.SignalDelayReport].ReportRows.Contains(ReportRowType.AvgPedDelay))
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalAvgPedDelay));
                }
                catch (Exception ex)
                {
                    // Failures in the median column are reported the same way, after which the
                    // section is still closed below.
                    SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteCrosswalks", TExceptionLevel.Error, "Main");
                }
            }
            // Moves to the bottom row of the crosswalk section, opens a new section and applies
            // the thick-box line format to its current row.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            mReportImage.AddCurRowFormat(TLineFormat.ThickBox);
        }

        /// <summary>
        /// Appends footnote legend lines after the last row, may record a split row for the column
        /// picture, sets the page title and renders FReportImage for the given node. rpt chooses
        /// the title when combined Synchro reports are not shown and takes part in the
        /// summary-parameter test.
        /// </summary>
        private void DoOutputRows(SynchroStudioCore.Models.Reports.Enums.SubReportType rpt, CoreNode @int)
        {
            // Footnotes go after every row written so far, whatever row the cursor was on.
            FReportImage.SetCurAfterLastRow();
            // Each flag in FFootNotes adds its legend line or lines. The two exceed flags each add
            // a second line about the two-cycle queue, so an image with fnEXCEED and fnM set gets
            // three footnote lines.
            if (FFootNotes.Contains(TFootNotesEnum.fnEXCEED))
                FReportImage.AddRowString("~    Volume exceeds capacity, queue is theoretically infinite.");
            if (FFootNotes.Contains(TFootNotesEnum.fnEXCEED))
                FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
            if (FFootNotes.Contains(TFootNotesEnum.fnEXCEED95))
                FReportImage.AddRowString("#    95th percentile volume exceeds capacity, queue may be longer.");
            if (FFootNotes.Contains(TFootNotesEnum.fnEXCEED95))
                FReportImage.AddRowString("     Queue shown is maximum after two cycles.");
            if (FFootNotes.Contains(TFootNotesEnum.fnM))
                FReportImage.AddRowString("m    Volume for 95th percentile queue is metered by upstream signal.");
            if (FFootNotes.Contains(TFootNotesEnum.fnDEFACTOLEFT))
                FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
            if (FFootNotes.Contains(TFootNotesEnum.fnDEFACTORIGHT))
                FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
            if (FFootNotes.Contains(TFootNotesEnum.fnOWN))
                FReportImage.AddRowString("*    User Entered Value");
            if (FFootNotes.Contains(TFootNotesEnum.fnCONTROLLER))
                FReportImage.AddRowString("@    Some critical lane groups may be at other intersections sharing controller.");
            if (FFootNotes.Contains(TFootNotesEnum.fnPHASECONFLICT))
                FReportImage.AddRowString("!    Phase conflict between lane groups.");
            // nSplitPicRow is set to the current row count only when four tests all pass. The
            // Synchro signal report and its intersection summary row must be included,
            // summary-applicable parameters must be included for the delay or signal report, and
            // the node must be a CoreSignal; otherwise nSplitPicRow keeps its previous value.
            if (this.FReportInfo.IncludedReports[ReportType.Synchro].ContainsKey(SubReportType.SignalReport) && this.IsSynchroReportsIntersectionSummaryRowIncluded(ReportRowType.Synchro_IntersectionSummary))
            {
                if (IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalDelayReport) || IsSummaryApplicableParametersIncluded(rpt, SubReportType.SignalReport))
                {
                    if (@int is CoreSignal)
                    {
                        FReportImage.nSplitPicRow = FReportImage.UsedRows();
                    }
                }
            }
            // Before rendering, standard tabs are switched off, the column picture is turned on
            // and the image title is set to a single space.
            FPrintContext.StdTabs(false);
            FReportImage.bDoColumnPic = true;
            FReportImage.title = " ";
            // With combined Synchro reports, two or more included reports share the combined title
            // and exactly one uses its own title; otherwise the title comes from rpt. The Count >
            // 0 test keeps FirstOrDefault from returning an empty entry. For example, with
            // combining on and only SignalReport included, the title is
            // ReportTitles[SignalReport].
            if (this.FReportInfo.ShowCombinedSynchroReports && this.FReportInfo.IncludedReports[ReportType.Synchro].Count > 0)
            {
                if (this.FReportInfo.IncludedReports[ReportType.Synchro].Count > 1)
                    this.FPrintContext.SetTitle(MessageConstants.SynchroCombinedReportTitle);
                else
                    this.FPrintContext.SetTitle(MessageConstants.ReportTitles[this.FReportInfo.IncludedReports[ReportType.Synchro].FirstOrDefault().Key]);
            }
            else
                this.FPrintContext.SetTitle(MessageConstants.ReportTitles[rpt]);
            // The node and its time plan are bound to the image, with the single-display flag
            // taken from FReportInfo.Display, before Render draws it into FPrintContext.
            FReportImage.SetReportImageNode(@int, @int.GetTimePlan(), this.FReportInfo.Display == eReportDisplay.Single);
            FReportImage.Render(FPrintContext, this.FReportInfo);
        }
        #endregion Private Methods
    }
}
