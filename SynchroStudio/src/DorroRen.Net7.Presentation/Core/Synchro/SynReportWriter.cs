/*
 * Builds the HCM 7th roundabout report for one intersection as a grid, with a first column of row
 * labels and then one data column per report column that the writer sets up. The method accepts
 * only an unsignalized node with roundabout control. It loads that node into an HCM7th_Roundabout
 * model, checks the model's validity result and calculates its legs before reading any value from
 * it. Which rows appear is decided by the row set of the Hcm7thRnd entry in the microsim report's
 * included reports, and each label and each cell is written under that same check. Each data
 * column then fills the intersection rows, the approach rows and one lane block chosen by the
 * column's direction. The finished image is rendered through the writer's print context.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net.Http;
using System.Drawing.Imaging;
using System.Linq;

using Synchro.TripGenerationData;

using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Core.WindowService;
using SynchroStudio.Dialogs;
using SynchroStudio.Synchro.Interfaces;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Interfaces;
using SynchroStudioCore.Localization;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Simulation;
using SynchroStudioCore.Net.Api;
using SynchroStudioCore.Printing;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM2000;
using SynchroStudioCore.Utilities;

using static SynchroStudioCore.Synchro.Models.HCM.HCM_CommonConstantsBase;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// A class for generating reports for all SubReportTypes.
    /// </summary>
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Writes the roundabout report into Writer.FReportImage and then renders it. The node
            /// must be a CoreUnsig whose scenario control type is roundabout; otherwise the method
            /// returns right after clearing the image and renders nothing. Cells are appended
            /// strictly in row order, with no row keys. The label column and every data column must
            /// therefore add the same rows in the same sequence, under the same conditions.
            /// </summary>
            internal void DoCreateReportHCM7thRoundabout(CoreIntersection node)
            {
                // Holds the lane currently being printed. It is reassigned from lane slot 0, 1 or
                // 2 of the current leg, depending on whether the column direction is Ln, Ln2 or
                // Ln3.
                HCM7th_RoundaboutLane RoundaboutLane=default(HCM7th_RoundaboutLane);
                // Direction of the current column, read from mReportColumnDir. Ln2 enables the
                // approach values and the slot 1 lane, Ln enables the slot 0 lane, and Ln3 enables
                // the slot 2 bypass lane.
                DirectionEnum Direction=0;
                // nAppCount is the number of data columns and nCurrentApp is the zero-based index
                // of the column being filled. i is that column's approach id, used directly as an
                // index into the legs and the node's approaches, and minus one as an index into
                // the approach labels.
                int nCurrentApp =0,nAppCount =0,i = 0;
                // Bit set of lane moves, tested against the HCM_RB_L_MOVE, HCM_RB_T_MOVE and
                // HCM_RB_R_MOVE masks and compared with HCM_RB_NONE_MOVE or HCM_RB_BYPASS_MOVE.
                int LaneMovements=0;
                // Letter string decoded from LaneMovements and reset before each decode. For
                // example, it holds "LT" when only the left and through bits are set.
                string sStr=string.Empty ;
                // Lane kind whose entry in HCM_RB_LANE_TYPE_NAME becomes the lane heading cell of
                // a column.
                HCM7th_RoundaboutLaneType LaneType=0;

                // Clearing comes first so that each early return below leaves an empty image.
                // Render is called only at the end of the method, so those paths render nothing.
                Writer.FReportImage.clear();

                // Only unsignalized intersections are handled; any other intersection type leaves
                // the report empty.
                if (!(node is CoreUnsig))
                {
                    return;
                }


                // The unsignalized node must also have roundabout as its control type. Every other
                // unsignalized control type returns here.
                if (((CoreNode)node).nodeScenario.mUnsigNodeType != (ControlTypeEnum)ControlType.Rbout)
                {
                    return;
                }


                // The model is constructed over the report network and is bound to this particular
                // node by its id on the next line.
                var MyRowndabout = new HCM7th_Roundabout((CoreNetwork)Writer.FReportWriterNet);
                
                // If binding the node to the model fails, the method stops here, before any title
                // is set or any row is added.
                if (MyRowndabout.SetRoundaboutNode((CoreNetwork)Writer.FReportWriterNet,((CoreNode)node).mNodeId) == false)
                {
                    return;
                }

                // The image title is blanked; the headings that are shown come from the print
                // context titles set next.
                Writer.FReportImage.title = string.Empty;

                 
                Writer.FPrintContext.StdTabs(false);
                // The first title line is fixed text. It is set before the validity check, so it
                // is already in place when an invalid roundabout makes the method return.
                Writer.FPrintContext.SetTitle("HCM 7th Roundabout"); 

                // IsValidHCMRoundabout returns a check result as a string, and the writer's
                // IsRoundaboutInvalid decides from it whether to go on. When it reports an invalid
                // roundabout, the method returns with titles set but no rows and no render.
                var CheckString = MyRowndabout.IsValidHCMRoundabout((CoreUnsig)node);
                
                if (Writer.IsRoundaboutInvalid(CheckString))
                    return;


                // The second title line is the intersection name produced by
                // oCNode.GetIntNameEx(true).
                Writer.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

                // Leg calculation is called before the label column is written and before the
                // column loop reads any leg, lane or intersection value from the model. Any value
                // the loop reads is taken after this call.
                MyRowndabout.CalculateLegs();

                
                #region Headers for first column
                // Label column: each of the three sections (Intersection, Approach, Lane) opens
                // with a heading row that is added unconditionally, followed by one label per
                // included row type. The column loop adds one matching cell for each heading and
                // for each included row.
                Writer.FReportImage.AddRowString("Intersection");

                // ReportRows is the row set chosen for the Hcm7thRnd sub-report. When a row type
                // is missing from it, its label here and its cell in every column are both
                // dropped, because both sides test the same membership.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntDelay))
                    Writer.FReportImage.AddRowString("Intersection Delay, s/veh");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntLOS))
                    Writer.FReportImage.AddRowString("Intersection LOS");
                

                // The section-top format is added just before the Approach heading is written, so
                // the approach group opens a new section below the intersection rows.
                Writer.FReportImage.AddCurRowFormat(TLineFormat.lfSectionTop); 
                Writer.FReportImage.AddRowString("Approach");

                
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppEntryLanes))
                    Writer.FReportImage.AddRowString("Entry Lanes");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppConflictLanes))
                    Writer.FReportImage.AddRowString("Conflicting Circle Lanes");

                // The DemandFlowRateUnadj row carries the adjusted approach flow label and is
                // filled from mLegAdjVehFlowRate. The DemandFlow row on the next check is filled
                // from mLegPassCarFlowRate.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlowRateUnadj))
                    Writer.FReportImage.AddRowString("Adj Approach Flow, veh/h");
                
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlow))
                    Writer.FReportImage.AddRowString("Demand Flow Rate, veh/h");

                // The CriticalFlow row is labelled as circulating vehicles and is filled from the
                // leg's mCirculatingFlowRate. The ExitingFlow row is filled from mExitingFlowRate.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppCriticalFlow))
                    Writer.FReportImage.AddRowString("Vehicles Circulating, veh/h"); 
                
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppExitingFlow))
                    Writer.FReportImage.AddRowString("Vehicles Exiting, veh/h");

                // The two pedestrian rows come from the leg's mPedFlowRate and
                // mPedCapacityAdjustment. The adjustment is shown with three decimals.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedFlowRateLeg))
                    Writer.FReportImage.AddRowString("Ped Vol Crossing Leg, #/h"); 
                
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedCapAdj))
                    Writer.FReportImage.AddRowString("Ped Cap Adj");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDelay))
                    Writer.FReportImage.AddRowString("Approach Delay, s/veh"); 
                
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppLOS))
                    Writer.FReportImage.AddRowString("Approach LOS");


                // The Lane section starts with its own section-top row. Every data column later
                // places exactly one lane block under this heading, taken from the block that
                // matches its direction.
                Writer.FReportImage.AddCurRowFormat(TLineFormat.lfSectionTop);
                Writer.FReportImage.AddRowString("Lane");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                    Writer.FReportImage.AddRowString("Designated Moves");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                    Writer.FReportImage.AddRowString("Assumed Moves");

                // The RT Channelized row gets a value only in the Ln3 bypass block. The inside and
                // free right lane blocks always leave it blank.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                    Writer.FReportImage.AddRowString("RT Channelized");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                    Writer.FReportImage.AddRowString("Lane Util");


                // A nonzero CAV proportion on the network replaces the four headway, intercept and
                // slope rows with four CAV rows whose labels carry the proportion, so 25 gives
                // "CAV(25%) A (Intercept)". Every lane block repeats this exact test, so the rows
                // a lane writes follow the same branch as the labels.
                if ((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion > 0))
                {
                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                        Writer.FReportImage.AddRowString(string.Format("CAV({0}%) A (Intercept)", ((CoreNetwork)Writer.FReportWriterNet).mCAVProportion));

                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                        Writer.FReportImage.AddRowString(string.Format("CAV({0}%) B (Slope)", ((CoreNetwork)Writer.FReportWriterNet).mCAVProportion));
                    
                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                        Writer.FReportImage.AddRowString(string.Format("CAV({0}%) A Adj. Factor", ((CoreNetwork)Writer.FReportWriterNet).mCAVProportion));

                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                        Writer.FReportImage.AddRowString(string.Format("CAV({0}%) B Adj. Factor", ((CoreNetwork)Writer.FReportWriterNet).mCAVProportion));
                }
                else
                {
                    // Without CAVs, the follow-up and critical headways are listed along with the
                    // plain intercept and slope.
                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                        Writer.FReportImage.AddRowString("Follow-Up Headway, s");

                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                        Writer.FReportImage.AddRowString("Critical Headway, s");

                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                        Writer.FReportImage.AddRowString("A (Intercept)");
                    
                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                        Writer.FReportImage.AddRowString("B (Slope)");
                }

                // Rows from here on are shared by both branches and follow whichever four-row
                // group was chosen above.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                    Writer.FReportImage.AddRowString("Entry Flow, veh/h");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                    Writer.FReportImage.AddRowString("Cap Entry Lane, veh/h");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                    Writer.FReportImage.AddRowString("Entry HV Adj Factor");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                    Writer.FReportImage.AddRowString("Flow Entry, veh/h");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                    Writer.FReportImage.AddRowString("Cap Entry, veh/h");

                // The V/C row is filled from mVolumeToCapacity, and Control Delay is filled from
                // the lane's mControlDelay.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                    Writer.FReportImage.AddRowString("V/C Ratio");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                    Writer.FReportImage.AddRowString("Control Delay, s/veh");

                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                    Writer.FReportImage.AddRowString("LOS"); 
                
                // The queue row is the last label. Every lane block in the loop ends with the
                // matching queue check.
                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                    Writer.FReportImage.AddRowString("95th %tile Queue, veh");


                #endregion

                // The current section and the label column are closed before the data columns are
                // set up, so the column count and ids below are read only after the labels are
                // complete.
                Writer.FReportImage.SetSectionBottom();
                Writer.FReportImage.FinishFirstColumn();

                // Column setup for this node uses an empty option set. The loop reads the column
                // count from mReportImageColNum, and each column's approach id and direction from
                // mReportColumnAppId and mReportColumnDir, as they stand after this call.
                Writer.DoReportSetupColumns(SubReportType.Hcm7thRnd, new SetOf<TReportOptionsEnum>(), node);  
          

                // All model reads and cell writes sit inside the try block. An exception is passed
                // to CommonExceptions, and Render below is reached afterwards only if that handler
                // returns.
                try
                {
                    // With zero columns the loop body never runs, and only the label column is
                    // rendered.
                    nAppCount =Writer.FReportImage.mReportImageColNum ;
                    
                    for (nCurrentApp =0; nCurrentApp <= nAppCount -1; nCurrentApp++)
                    {
                        // StartColumn followed by SetCurFirstRow moves writing to the top of a new
                        // column, so the first cell lands beside the Intersection label.
                        Writer.FReportImage.StartColumn();
                        Writer.FReportImage.SetCurFirstRow();

                        // The approach id indexes mRoundaboutLegs and the node's mApproachs
                        // directly, without any offset.
                        i = Writer.FReportImage.mReportColumnAppId[nCurrentApp];
                        Direction = Writer.FReportImage.mReportColumnDir[nCurrentApp];
                      
                        
                        // Every cell written in a column pairs with the next label in order.
                        // Omitting or adding a single cell shifts every later value of that column
                        // under the wrong label.
                        Writer.FReportImage.AddRowString(string.Empty); 
                         // for Intersection field

                        if(nCurrentApp==0)
                        {
                            // Intersection-wide values appear only in the first column (index 0).
                            // The delay is multiplied by 10 and rounded half away from zero, then
                            // passed with 1: 18.46 s/veh gives 184.6, which rounds to 185.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntDelay))
                                Writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((float)MyRowndabout.mRoundaboutDelay *10)), MidpointRounding.AwayFromZero), 1);
     
                            // The intersection LOS string from the model is written as is.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntLOS))
                                Writer.FReportImage.AddRowString(((string)(MyRowndabout.mRoundaboutLOS)));
                        }
                        else
                        {
                            
                            // Every later column writes blanks under the same two checks, so the
                            // intersection rows get exactly one cell each.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntDelay))
                                Writer.FReportImage.AddRowString(string.Empty); // for other fields

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndIntLOS))
                                Writer.FReportImage.AddRowString(string.Empty);
                        }

                        #region Leg Based Data: Entry leg on Leg
                        // Approach values go only into the Ln2 column of an approach. Ln and Ln3
                        // columns fill the approach section with blanks.
                        if (Direction == DirectionEnum.Ln2)
                        {
                            
                            // The approach label table starts at index zero, while the approach id
                            // is used unchanged for legs. Approach id 1 therefore takes the first
                            // label, and legs are read at index 1.
                            Writer.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1]);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppEntryLanes))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mRoundaboutEntryLanes)),0);

                            // The conflicting lane count comes from the node's own approach
                            // record, not from the roundabout model.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppConflictLanes))
                                Writer.FReportImage.AddRowInteger(((int)(((CoreNode)node).mApproachs[i].CirculatingLanesNumber())),0);

                            
                            // Approach flows are truncated by the int cast instead of rounded, so
                            // 455.9 veh/h is shown as 455.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlowRateUnadj))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mLegAdjVehFlowRate)),0);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlow))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mLegPassCarFlowRate)),0);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppCriticalFlow))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mCirculatingFlowRate)),0);
                            
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppExitingFlow))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mExitingFlowRate)),0);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedFlowRateLeg))
                                Writer.FReportImage.AddRowInteger(((int)(MyRowndabout.mRoundaboutLegs[i].mPedFlowRate)),0);
     
                            // The pedestrian capacity adjustment is scaled by 1000 and passed with
                            // 3. For example, 0.9876 becomes 987.6, which rounds to 988.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedCapAdj))
                                Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)MyRowndabout.mRoundaboutLegs[i].mPedCapacityAdjustment *1000)), MidpointRounding.AwayFromZero)),3);

                            // Approach delay uses the same tenths scaling as the intersection
                            // delay: 9.04 gives 90.4, which rounds to 90.
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDelay))
                                Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)MyRowndabout.mRoundaboutLegs[i].mApproachDelay *10)), MidpointRounding.AwayFromZero)),1);
                            
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppLOS))
                                Writer.FReportImage.AddRowString(((string)(MyRowndabout.mRoundaboutLegs[i].mApproachLOS)));
                            

                        }
                        else
                        {
                           
                            // A blank Approach heading cell, then one blank per included approach
                            // row. These keep Ln and Ln3 columns aligned with the label column.
                            Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppEntryLanes))
                                Writer.FReportImage.AddRowString(string.Empty); // for other fields
                            
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppConflictLanes))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlowRateUnadj))
                                Writer.FReportImage.AddRowString(string.Empty);
                            
                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDemandFlow))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppCriticalFlow))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppExitingFlow))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedFlowRateLeg))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppPedCapAdj))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppDelay))
                                Writer.FReportImage.AddRowString(string.Empty);

                            if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndAppLOS))
                                Writer.FReportImage.AddRowString(string.Empty);
     

                        }
                        #endregion

                        #region Lane Based Data
                        // An Ln column prints lane slot 0 of its leg and labels it as the inside
                        // lane.
                        if (Direction == DirectionEnum.Ln)
                        {
                            // The three lane blocks read slots 0, 1 and 2 of mRoundaboutLanes, for
                            // directions Ln, Ln2 and Ln3 respectively.
                            RoundaboutLane =MyRowndabout .mRoundaboutLegs[i].mRoundaboutLanes[0];

                            sStr=string.Empty;
                            LaneMovements = RoundaboutLane.mDesignatedMoves;

                            // A lane whose designated moves equal HCM_RB_NONE_MOVE is treated as
                            // absent. It gets an all-blank block with the same number of cells.
                            if (LaneMovements != HCM_RB_NONE_MOVE)
                            {
                                LaneType = HCM7th_RoundaboutLaneType.InsideLane;
                                // The lane heading cell shows the lane type name on the row where
                                // the label column shows "Lane".
                                Writer.FReportImage.AddRowString(HCM_RB_LANE_TYPE_NAME[(int)LaneType]);

                                // Letters are appended in L, T, R order for each bit that is set.
                                // A lane with the through and right bits reads "TR"; a lane with
                                // all three reads "LTR".
                                if ((LaneMovements & HCM_RB_L_MOVE) != 0) sStr =sStr+ "L";
                                if ((LaneMovements & HCM_RB_T_MOVE) != 0) sStr =sStr+"T";
                                if ((LaneMovements & HCM_RB_R_MOVE) != 0) sStr =sStr+"R";

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString(sStr);

                                sStr=string.Empty;  
                                // Assumed moves are decoded into the same string after it is
                                // reset, using the same three masks.
                                LaneMovements=RoundaboutLane.mAssumedMoves;
                                if ((LaneMovements & HCM_RB_L_MOVE) != 0) sStr =sStr+"L";
                                if ((LaneMovements & HCM_RB_T_MOVE) != 0) sStr =sStr+"T";
                                if ((LaneMovements & HCM_RB_R_MOVE) != 0) sStr =sStr+"R";

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                    Writer.FReportImage.AddRowString(sStr);


                                // The inside lane leaves the channelization row blank; only the
                                // bypass block fills it.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                // Lane utilization is scaled by 1000 and passed with 3, so 0.47
                                // becomes 470.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLaneUtilization *1000)), MidpointRounding.AwayFromZero)),3);
     
                                                           
                                // This test must match the one used for the labels, or the four
                                // gap-acceptance cells would fall under the other group's labels.
                                if ((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0))
                                {
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                        Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)), 0);

                                    // The slope uses the custom format "0.00#e0", which gives a
                                    // mantissa with two or three decimals and an unpadded
                                    // exponent. For example, 0.00102 prints as 1.02e-3.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                        Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));

                                    // The CAV adjustment factors are passed as floats with 3 as
                                    // the second argument, with no scaling.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.AInterceptFac),3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.BSlopeFac),3);
                                }
                                else
                                {
                                    // Without CAVs, both headways are passed as floats with 3; the
                                    // intercept and slope use the same formatting as in the CAV
                                    // branch.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mFollowUpHeadway), 3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mCriticalHeadway), 3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                        Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)), 0);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                        Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                // Lane entry flow in passenger cars is truncated by the int cast,
                                // like the approach flows.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)(RoundaboutLane.mPasCarFlowRate)),0);
                                
                                // Capacities, total flow and queue go through float and double
                                // before Math.Round half away from zero, so 612.5 becomes 613
                                // instead of being truncated.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mPasCarCapacity)), MidpointRounding.AwayFromZero)),0);
                                
                                // The heavy vehicle factor is scaled by 1000 and passed with 3, so
                                // 0.952 becomes 952.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLaneHeavyVehAdjustFactor *1000)), MidpointRounding.AwayFromZero)),3);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehFlowRate)), MidpointRounding.AwayFromZero)),0);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehCapacity)), MidpointRounding.AwayFromZero)),0);
                                
                                // The volume-to-capacity ratio is scaled by 1000 and rounded:
                                // 0.8125 gives 812.5, which rounds to 813 and is passed with 3.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVolumeToCapacity*1000)), MidpointRounding.AwayFromZero)),3);
                                
                                // Lane control delay is scaled by 10 and passed with 1: 21.37
                                // gives 213.7, which rounds to 214.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mControlDelay*10)), MidpointRounding.AwayFromZero)),1);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(((string)RoundaboutLane.mLegLaneLOS));
                                
                                // The 95th percentile queue is rounded to whole vehicles, so 3.5
                                // becomes 4.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero)),0);
                            }
                            else
                            {
                                // The absent-lane block writes a blank heading cell, then one
                                // blank for every included lane row, in label order.
                                Writer.FReportImage.AddRowString(string.Empty);
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                     Writer.FReportImage.AddRowString(string.Empty);

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                     Writer.FReportImage.AddRowString(string.Empty);

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                     Writer.FReportImage.AddRowString(string.Empty);

                                // The blank block uses the same CAV test as the label column, so
                                // its length matches whichever four rows are shown.
                                if((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0))
                                {
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                        Writer.FReportImage.AddRowString(string.Empty);
                                }
                                else
                                {
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                        Writer.FReportImage.AddRowString(string.Empty);
                                }

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                 
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                 
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                 
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                 
                            }


                        }
                        #endregion

                        #region Free Right turn lane
                        // The Ln2 column also carries the approach values above. Its lane block
                        // prints slot 1 as the free right lane.
                        if (Direction == DirectionEnum.Ln2)
                        {
                            RoundaboutLane =MyRowndabout .mRoundaboutLegs[i].mRoundaboutLanes[1];

                            sStr=string.Empty;
                            LaneMovements = RoundaboutLane.mDesignatedMoves;

                            // As with the inside lane, a slot with no designated moves produces a
                            // blank block.
                            if (LaneMovements != HCM_RB_NONE_MOVE)
                            {
                                LaneType = HCM7th_RoundaboutLaneType.FreeRightLane;
                                Writer.FReportImage.AddRowString(HCM_RB_LANE_TYPE_NAME[(int)LaneType]);

                                if ((LaneMovements & HCM_RB_L_MOVE) != 0) sStr =sStr+ "L";
                                if ((LaneMovements & HCM_RB_T_MOVE) != 0) sStr =sStr+"T";
                                if ((LaneMovements & HCM_RB_R_MOVE) != 0) sStr =sStr+"R";
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString(sStr);


                                sStr=string.Empty; 
                                LaneMovements=RoundaboutLane.mAssumedMoves;
                               if ((LaneMovements & HCM_RB_L_MOVE) != 0) sStr =sStr+ "L";
                                if ((LaneMovements & HCM_RB_T_MOVE) != 0) sStr =sStr+"T";
                                if ((LaneMovements & HCM_RB_R_MOVE) != 0) sStr =sStr+"R";

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                     Writer.FReportImage.AddRowString(sStr); 
                                
                                // The free right lane leaves the channelization row blank.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLaneUtilization *1000)), MidpointRounding.AwayFromZero)),3);


                                // The CAV test is repeated here so that this lane's four
                                // gap-acceptance cells follow the label column's choice.
                                if ((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0))
                                {
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                        Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)),0);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                        Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.AInterceptFac),3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.BSlopeFac),3);
                                }
                                else
                                {
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mFollowUpHeadway), 3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                        Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mCriticalHeadway), 3);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                        Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)), 0);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                        Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));
                                }

                                // The numeric formatting from here to the queue is the same as for
                                // the inside lane: truncated entry flow, rounded capacities, and
                                // scaled ratios and delay.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)(RoundaboutLane.mPasCarFlowRate)),0);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mPasCarCapacity)), MidpointRounding.AwayFromZero)),0);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLaneHeavyVehAdjustFactor *1000)), MidpointRounding.AwayFromZero)),3);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehFlowRate)), MidpointRounding.AwayFromZero)),0);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehCapacity)), MidpointRounding.AwayFromZero)),0);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVolumeToCapacity*1000)), MidpointRounding.AwayFromZero)),3);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mControlDelay*10)), MidpointRounding.AwayFromZero)),1);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(((string)(RoundaboutLane.mLegLaneLOS)));
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero)),0);
                            }
                            else
                            {
                                // Blank block for an absent free right lane, with the same cell
                                // count as a filled one.
                                Writer.FReportImage.AddRowString(string.Empty);
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                     Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                    Writer.FReportImage.AddRowString(string.Empty); 
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                {
                                    // The braces around this CAV test only group statements; the
                                    // LaneUtil check above governs just its single statement. The
                                    // test therefore runs for every absent free right lane.
                                    if(((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0)
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);                        
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                            Writer.FReportImage.AddRowString(string.Empty);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);                        
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowString(string.Empty);
                            }


                        }

                        #endregion

                        #region Roundabout bypass lane
                        // An Ln3 column prints slot 2 of its leg as the right bypass lane.
                        if (Direction == DirectionEnum.Ln3)
                        {
                            RoundaboutLane =MyRowndabout .mRoundaboutLegs[i].mRoundaboutLanes[2];
                           
                            // Moves are not decoded into letters here, so sStr is left as it was.
                            LaneMovements = RoundaboutLane.mDesignatedMoves;

                            // The bypass lane is printed only when its designated moves equal
                            // exactly HCM_RB_BYPASS_MOVE. Any other value, including
                            // HCM_RB_NONE_MOVE, gives the blank block.
                            if (LaneMovements == HCM_RB_BYPASS_MOVE)
                            {
                                LaneType = HCM7th_RoundaboutLaneType.RightBypassLane;
                                Writer.FReportImage.AddRowString(HCM_RB_LANE_TYPE_NAME[(int)LaneType]);

                                 
                                // The bypass lane always shows "R" as its designated move and a
                                // blank assumed move.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString("R");

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                // The approach's right channel type decides the layout. A yield
                                // channel shows its name and the gap-acceptance values, from the
                                // CAV or headway branch. Any other type shows the free channel
                                // name and leaves those four rows blank.
                                if(((CoreNode)node).mApproachs[i].mRightChannelType==Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                                { 
                                    // The channel name is looked up by the approach's channel type
                                    // byte, which on this path equals RT_CHANNELIZED_YIELD.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                        Writer.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[((CoreNode)node).mApproachs[i].mRightChannelType]);  
                                
                                    // Lane utilization is left blank for the bypass lane in both
                                    // channel cases.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    // Same CAV branch as the other lanes, read from slot 2.
                                    if ((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0))
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                            Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)),0);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                            Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                            Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.AInterceptFac),3);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                            Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.BSlopeFac),3);
                                    }
                                    else
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                            Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mFollowUpHeadway), 3);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                            Writer.FReportImage.AddRowFloat(((float)RoundaboutLane.mCriticalHeadway), 3);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                            Writer.FReportImage.AddRowInteger(((int)Math.Round((RoundaboutLane.AIntercept), MidpointRounding.AwayFromZero)), 0);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                            Writer.FReportImage.AddRowString(RoundaboutLane.BSlope.ToString("0.00#e0"));
                                    }
                                }
                                else
                                {
                                    // Every channel type other than yield is reported under the
                                    // free name, whatever its value.
                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                        Writer.FReportImage.AddRowString(GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE]);

                                    if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                        Writer.FReportImage.AddRowString(string.Empty);

                                    // For a channel that is not yield, the four gap-acceptance
                                    // rows are blanks in whichever group the labels use.
                                    if ((((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0))
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                            Writer.FReportImage.AddRowString(string.Empty);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                
                                // Flow, capacity, heavy vehicle factor, v/c, delay, LOS and queue
                                // are printed for the bypass lane in both channel cases, with the
                                // same formatting as the other lanes.
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)(RoundaboutLane.mPasCarFlowRate)),0);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mPasCarCapacity)), MidpointRounding.AwayFromZero)),0);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLaneHeavyVehAdjustFactor *1000)), MidpointRounding.AwayFromZero)),3);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehFlowRate)), MidpointRounding.AwayFromZero)),0);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVehCapacity)), MidpointRounding.AwayFromZero)),0);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mVolumeToCapacity*1000)), MidpointRounding.AwayFromZero)),3);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mControlDelay*10)), MidpointRounding.AwayFromZero)),1);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(((string)(RoundaboutLane.mLegLaneLOS)));
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowInteger(((int)Math.Round(Convert.ToDouble(((float)RoundaboutLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero)),0);
                            }
                            else
                            {
                                // Blank block for a bypass slot that does not carry the bypass
                                // move.
                                Writer.FReportImage.AddRowString(string.Empty);
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDesignatedMoves))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                 if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnAssumedMoves))
                                     Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnRtChannelized))
                                    Writer.FReportImage.AddRowString(string.Empty); 
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLaneUtil))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                {
                                    // As in the free right block, these braces are not tied to the
                                    // LaneUtil check, so this CAV test runs for every blank bypass
                                    // block.
                                    if(((CoreNetwork)Writer.FReportWriterNet).mCAVProportion >0)
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjA))
                                            Writer.FReportImage.AddRowString(string.Empty);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCavAdjB))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnFollowUpHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalHeadway))
                                            Writer.FReportImage.AddRowString(string.Empty);                        
                                        
                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnIntercept))
                                            Writer.FReportImage.AddRowString(string.Empty);

                                        if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnSlope))
                                            Writer.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCapacityPassCar))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnEntryHvAdj))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalEntryFlow))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnTotalCapacity))
                                    Writer.FReportImage.AddRowString(string.Empty);

                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnCriticalVLRatio))
                                    Writer.FReportImage.AddRowString(string.Empty); 
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnDelay))
                                    Writer.FReportImage.AddRowString(string.Empty);
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLnLOS))
                                    Writer.FReportImage.AddRowString(string.Empty); 
                                
                                if (Writer.FReportInfo.IncludedReports[ReportType.RtMicrosim][SubReportType.Hcm7thRnd].ReportRows.Contains(ReportRowType.HcmRndLn95PercentileQueue))
                                    Writer.FReportImage.AddRowString(string.Empty);
                            }


                        }

                        
                        #endregion
                    }
                    
                }
                catch (Exception e)
                {
                    // The exception message and a location string are passed at Normal level.
                    // Whether this call returns decides if the partly filled image reaches Render
                    // below.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "SynTReportWriter.DoCreateReportHCM7thRoundabout", TExceptionLevel.Normal, "Main");
                }
               

                // Render runs after the try/catch and draws the image with the print context and
                // the report info. It is reached only by the paths that passed the node, binding
                // and validity checks.
                Writer.FReportImage.Render(Writer.FPrintContext,Writer.FReportInfo); 
               
                MyRowndabout = null;
            }
        }
    }
}
