/*
 * Builds the per-approach pedestrian report for a signalized intersection under the HCM 7th
 * method, laid out as a grid: one label column, then one value column per approach. It first makes
 * sure the node is a signal and that HCM7th_SignalPed.CalculateHCMPed succeeds; if either fails,
 * it returns without rendering. Each optional row is gated by the same IncludedReports lookup,
 * once when writing the label column and again inside the per-column loop. The label pass and the
 * value pass must therefore list rows in the same order under the same conditions, or values will
 * land beside the wrong labels. Unit suffixes and the distance precision argument depend on
 * whether the network is metric, and the finished image is handed to FPrintContext for rendering.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows; 
using Synchro.Reports;
using SynchroStudioCore.Common.SupportClasses;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.PreviewControl;
using DevExpress.Xpf.DocumentViewer;
using SynchroStudioCore;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Synchro.Interfaces;
using Synchro.RecordsetProcessor;
using SynchroStudio.Synchro.Data;
using Synchro.BasePath;
using Synchro.WorldPoints;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        public void DoCreateReportHCM7thPed(GUIRequester requester, CoreNode oCNode)
        {
            SynchroStudioCore.Models.V12.Core.CoreSignal oSignal;
            int iApproach;
            int i;
            // Unit suffixes for the label column, filled once from the network's metric setting
            // and reused by every distance, area and speed row label.
            String units_distance = string.Empty;
            String units_area = string.Empty;
            String units_speed = string.Empty;
            // Second argument passed to AddRowInteger for distance rows (crosswalk length, width
            // and corner dimensions): 2 for metric networks, 1 otherwise.
            int distnum = 0;
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_SignalPed ptr = new SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_SignalPed();
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Crosswalk cross =
        new SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Crosswalk();
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_CrosswalkWaitingArea walk;
            SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Corner corner =
        new SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Corner();

            bool bSignal;  

            // Clearing happens before the signal check, so an early return leaves an empty image
            // rather than one left over from a previous node.
            FReportImage.clear();

            // Only signal nodes are reported here; any other CoreNode subtype ends the method with
            // nothing added to the image and no render call.
            bSignal = oCNode as SynchroStudioCore.Models.V12.Core.CoreSignal != null;
            if(!bSignal)
            {
                return;
            }

            oSignal = oCNode as SynchroStudioCore.Models.V12.Core.CoreSignal;
            // Creates the calculator that replaces the instance built at declaration; its
            // mCrosswalks array is the only data source the value loop reads from.
            ptr = new SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_SignalPed();
            // CalculateHCMPed must run before the loop because it fills the crosswalk, corner and
            // waiting-area results. A false result ends the method before the title or any rows
            // are written, so the image stays empty.
            if(!ptr.CalculateHCMPed(oSignal))
            {
                return;
            }


            // The secondary title carries the intersection name, so each rendered page shows which
            // node it describes.
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // The unit choice comes from the global network manager and applies to the whole
            // report; every approach column uses the same units.
            if(SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetIsMetric())
            {
                // Metric labels pair with a distance precision argument of 2.
                units_distance = "(m)";
                units_area = "(sq.m)";
                units_speed = "(km/h)";
                distnum = 2;
            }
            else
            {
                // Imperial labels pair with a distance precision argument of 1.
                units_distance = "(ft)";
                units_area = "(sq.ft)";
                units_speed = "(mph)";
                distnum = 1;
            }


            // The image title is blanked, and the report title is set on the print context
            // instead.
            FReportImage.title = String.Empty;
            FPrintContext.SetTitle("HCM 7th Signals-Pedestrians");

            // Header row for the label column; each value column writes its approach label in the
            // same first row.
            FReportImage.AddRowString("Approach");


            // Each optional row is shown only if its ReportRowType is in the row set for this
            // report and subreport. The value loop repeats this exact check, so a row can be added
            // or removed only by editing both places in the same position.
            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrosswalkLength))
            {
                // The distance suffix follows the metric setting, matching the distnum argument
                // used for the length value.
                FReportImage.AddRowString("Crosswalk Length " + units_distance);
            }


            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrosswalkWidth))
            {
                // Paired with the width value, which also uses the distance precision argument.
                FReportImage.AddRowString("Crosswalk Width " + units_distance);
            }


            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_TotalLanesToCross))
            {
                // A plain count; its value is written with a precision argument of 0.
                FReportImage.AddRowString("Total Number of Lanes Crossed");
            }


            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_NumberOfRTIslands))
            {
                // Also a count, written with a precision argument of 0.
                FReportImage.AddRowString("Number of Right-Turn Islands");
            }


            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_TypeOfControl))
            {
                // Its value cell is text looked up from the control-type string table, not a
                // number.
                FReportImage.AddRowString("Type of Control");
            }
                

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrossSignalPhase))
            {
                // The value is the crosswalk's signal phase number, written with a precision
                // argument of 0.
                FReportImage.AddRowString("Corresponding Signal Phase");
            }


            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_EffectiveWalkTime))
            {
                // Labelled in seconds whatever the unit system, because time does not change
                // between metric and imperial.
                FReportImage.AddRowString("Effective Walk Time (s)");
            }
      

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerSizeA))
            {
                // Corner rows all describe the right corner of each crosswalk; sizes A and B use
                // the distance suffix and distance precision.
                FReportImage.AddRowString("Right Corner Size A " + units_distance);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerSizeB))
            {
                FReportImage.AddRowString("Right Corner Size B " + units_distance);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerRadius))
            {
                // Curb radius also follows the distance suffix and distnum.
                FReportImage.AddRowString("Right Corner Curb Radius " + units_distance);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerArea))
            {
                // The area label switches between square metres and square feet, but its value is
                // always written with a precision argument of 2, not distnum.
                FReportImage.AddRowString("Right Corner Total Area " + units_area);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_LeftRightFlowRate))
            {
                // Left-right and right-left rows come from the two waiting areas of the crosswalk,
                // indexes 0 and 1, in that order.
                FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RightLeftFlowRate))
            {
                FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_SidewalkFlowRate))
            {
                // The sidewalk flow value is read from the right corner, not from a waiting area.
                FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PermLeftFlowInWalk))
            {
                // These three vehicle-flow rows give the permitted left, permitted right and
                // right-turn-on-red flows, in that order, in vehicles per hour.
                FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PermRightFlowInWalk))
            {
                FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTORFlowInWalk))
            {
                FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_85thPercentileSpeed))
            {
                // The speed suffix follows the metric setting; the value is converted to an
                // integer and written with a precision argument of 0.
                FReportImage.AddRowString("85th percentile speed " + units_speed);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTAreaPerPed))
            {
                // The value is scaled by 10 and written with a precision argument of 1; it uses
                // the area suffix.
                FReportImage.AddRowString("Right Corner Area per Ped " + units_area);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTQoS))
            {
                // The value cell is the ToString of the corner's quality-of-service field.
                FReportImage.AddRowString("Right Corner Quality of Service");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CirculationArea))
            {
                // The circulation area is scaled by 10 and paired with a precision argument of 1,
                // like the corner area per pedestrian.
                FReportImage.AddRowString("Ped. Circulation Area " + units_area);
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CirculationAreaCode))
            {
                // The value cell is the ToString of the crosswalk's circulation area code.
                FReportImage.AddRowString("Crosswalk Circulation Code");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_Delay))
            {
                // The delay, in seconds per pedestrian, is scaled by 10 with a precision argument
                // of 1.
                FReportImage.AddRowString("Pedestrian Delay (s/p)");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_ComplianceCode))
            {
                // The value is written as text from the compliance code's ToString.
                FReportImage.AddRowString("Pedestrian Compliance Code");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PedScore))
            {
                // The score is the one row scaled by 100 and paired with a precision argument of
                // 2.
                FReportImage.AddRowString("Pedestrian Crosswalk Score");
            }
        

            if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_LevelOfService))
            {
                // Last row; the LOS value is written as text.
                FReportImage.AddRowString("Pedestrian Crosswalk LOS");
            }
        

            // Closes the label section, finishes the first column and sets tab stops before any
            // value column starts. Column setup below must follow this step.
            FReportImage.SetSectionBottom();

            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();

            // Sets up the approach columns for this subreport with an empty option set. The loop
            // depends on FReportImage.mReportImageColNum and mReportColumnAppId being ready, so
            // this call must run before the try block.
            DoReportSetupColumns(SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped, default(SetOf<TReportOptionsEnum>), oCNode);

            // The try covers only the value columns. An exception in the label pass above is not
            // caught here.
            try
            {
                // Each iteration fills one approach column from top to bottom; with zero columns,
                // only the label column is rendered.
                for(i = 0; i < FReportImage.mReportImageColNum; i++)
                {
                    // StartColumn then SetCurFirstRow put writing back at the top row, so the
                    // value rows line up with the label rows written earlier.
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();

                    // The approach id indexes mCrosswalks directly but the label table with one
                    // subtracted. For example, id 1 reads mCrosswalks[1] and
                    // APPROACH_WORLD_POINT_LABELS[0].
                    iApproach = FReportImage.mReportColumnAppId[i];
                    cross = ptr.mCrosswalks[iApproach];
        
                    // This label fills the "Approach" header row of the label column.
                    FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[iApproach - 1]);

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrosswalkLength))
                    {
                        // The length goes through OverridableToInt before being written with the
                        // unit-dependent distnum precision.
                        FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(cross.mCrosswalkLength), distnum);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrosswalkWidth))
                    {
                        // Unlike the length, the width is passed straight to AddRowInteger with
                        // distnum.
                        FReportImage.AddRowInteger(cross.mCrosswalkWidth, distnum);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_TotalLanesToCross))
                    {
                        // The lane count is converted with OverridableToInt and written with a
                        // precision argument of 0.
                        FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(cross.mCrossVehLanesNumber), 0);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_NumberOfRTIslands))
                    {
                        FReportImage.AddRowInteger(cross.mRTIslandsNumber, 0);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_TypeOfControl))
                    {
                        // The control type is used as an index into HCM_PED_CONTROL_STRINGS, so
                        // its value must fall within that table's bounds.
                        FReportImage.AddRowString(SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[cross.mCrosswalkControlType]);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CrossSignalPhase))
                    {
                        // The phase number is written as an integer with a precision argument of
                        // 0.
                        FReportImage.AddRowInteger(cross.mCrosswalkPhase, 0);
                    }

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_EffectiveWalkTime))
                    {
                        // The effective walk time is passed unscaled with a precision argument of
                        // 1, which differs from the rows further down that multiply by 10 before
                        // using 1.
                        FReportImage.AddRowInteger(cross.mEffectiveWalkTime, 1);
                    }
      
                    // Casts the crosswalk's right corner to the HCM 7th corner struct. The corner
                    // size, radius, area, sidewalk flow, area-per-pedestrian and
                    // quality-of-service rows all read from it.
                    corner = (SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Corner)cross.mRightCorner;

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerSizeA))
                    {
                        // Both corner sizes and the radius use the unit-dependent distnum
                        // precision, like the crosswalk distances.
                        FReportImage.AddRowInteger(corner.mCornerSizeA, distnum);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerSizeB))
                    {
                        FReportImage.AddRowInteger(corner.mCornerSizeB, distnum);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerRadius))
                    {
                        FReportImage.AddRowInteger(corner.mCornerRadius, distnum);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTCornerArea))
                    {
                        // The corner area goes through OverridableToInt and always uses a
                        // precision argument of 2, whatever the unit system.
                        FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea), 2);
                    }
        
                    walk = cross.mWaitingAreas[0]; // Left-Right
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_LeftRightFlowRate))
                    {
                        // The flow leaving the first waiting area fills the left-right row.
                        FReportImage.AddRowInteger(walk.mLeavingPedFlow, 0);
                    }
        
                    // Right-Left
                    walk = cross.mWaitingAreas[1]; 
                    // Reads the same right corner as before; the sidewalk flow and per-pedestrian
                    // area rows below use this value.
                    corner = (SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs.HCM7th_Signal_Corner)cross.mRightCorner;

                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RightLeftFlowRate))
                    {
                        // The flow leaving the second waiting area fills the right-left row.
                        FReportImage.AddRowInteger(walk.mLeavingPedFlow, 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_SidewalkFlowRate))
                    {
                        // The sidewalk flow comes from the right corner and is written with a
                        // precision argument of 0.
                        FReportImage.AddRowInteger(corner.mSidewalkPedFlow, 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PermLeftFlowInWalk))
                    {
                        // Permitted left-turn flow during the walk, taken from the crosswalk
                        // result as is.
                        FReportImage.AddRowInteger(cross.mWalkExitPermLTurnVehFlow, 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PermRightFlowInWalk))
                    {
                        // Permitted right-turn flow during the walk.
                        FReportImage.AddRowInteger(cross.mWalkExitPermRTurnVehFlow, 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTORFlowInWalk))
                    {
                        // Right-turn-on-red vehicle flow during the walk.
                        FReportImage.AddRowInteger(cross.mWalkEnterRTORVehFlow, 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_85thPercentileSpeed))
                    {
                        // The 85th-percentile speed is converted with OverridableToInt and written
                        // with a precision argument of 0.
                        FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(cross.mVeh85thPercentileSpeed), 0);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTAreaPerPed))
                    {
                        // The area per pedestrian is multiplied by 10 and rounded away from zero
                        // before the integer cast. For example, 25.36 becomes 253.6, then 254,
                        // written with a precision argument of 1.
                        FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(corner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero)), 1);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_RTQoS))
                    {
                        // The quality-of-service value is written as its ToString text.
                        FReportImage.AddRowString(corner.mCornerQualityOfService.ToString());
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CirculationArea))
                    {
                        // The same ×10 rounding as the corner area per pedestrian. For example,
                        // 40.12 becomes 401.2, then 401, written with a precision argument of 1.
                        FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(cross.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero)), 1);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_CirculationAreaCode))
                    {
                        // The circulation area code is written as text.
                        FReportImage.AddRowString(cross.mPedCirculationAreaCode.ToString());
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_Delay))
                    {
                        // The delay is ×10 and rounded away from zero. For example, 12.36 s
                        // becomes 123.6, then 124, written with a precision argument of 1.
                        FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(cross.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero)), 1);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_ComplianceCode))
                    {
                        // The compliance code is written as text.
                        FReportImage.AddRowString(cross.mPedestrianComplianceCode.ToString());
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_PedScore))
                    {
                        // The score is ×100 rather than ×10, matching a precision argument of 2.
                        // For example, 2.347 becomes 234.7, then 235.
                        FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(cross.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero)), 2);
                    }
        
                    if(FReportInfo.IncludedReports[SynchroStudioCore.Models.Reports.Enums.ReportType.erHCM_7th_Ped_Analysis][SynchroStudioCore.Models.Reports.Enums.SubReportType.esrtHCM_7th_Ped].ReportRows.Contains(SynchroStudioCore.Models.Reports.Enums.ReportRowType.ertHCM_7th_Ped_LevelOfService))
                    {
                        // The LOS is written as the ToString of the crosswalk's LOS field; this is
                        // the last value row, matching the last label row.
                        FReportImage.AddRowString(cross.mPedestrianCrosswalkLOS.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes to the shared exception handler with this method's
                // identifier, an access-violation level and the "Main" tag. Any columns finished
                // before the failure stay in the image.
                CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM7thPed", TExceptionLevel.eleAccessViolation, "Main");
            }

            // Render comes after the try block, so it runs whenever the exception handler returns
            // instead of throwing, and it can draw a partly filled grid.
            FReportImage.Render(FPrintContext, FReportInfo);

            ptr = null;
        }
        
    }
}
