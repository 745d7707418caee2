/*
 * Builds two HCM 2010 tabular reports for one intersection: signalized pedestrian crosswalks and
 * roundabout. Both fill the shared bhn.FReportImage and render it to bhn.FPrintContext. Each
 * method first clears the image, then checks the node kind and runs its calculation object, and
 * returns without rendering if either step fails. It then sets the titles and writes the row
 * labels as the first column. DoReportSetupColumns chooses the data columns, and the method fills
 * them one at a time from the calculation results before calling Render. A row's meaning depends
 * only on the order of the Add calls, so values line up with labels purely by position. Exceptions
 * in the fill loop are passed to PrepareAndRaiseException at critical level.
 */
using System;
using AdditionalClasses;
using SynSimulation;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using MapInfoUnit;
using CommonExceptionsUnit;
using GrapHelpUnit;
using NetManagerUnit;
using SynMapClasses;
using SynDataUnit;
using SynReport.Synchro;
using SynOptionsUnit;
using HCM2000UnsigUnit;
using Ts_CenterLib;
using Synchro.Report;
using SynchroTypesUnit;
using HCM2010Unsig;
using HCM2000Signals;
using HCM2000Roundabout;
using SignalUnit;
using HCM2000Ped;
using HCM2010Ped;
using SynchroATMSInt;
using GWPollutantClass;
using UnsignalUnit;
using SynReport.Synchro_io;
using SynchroStudio.ViewModels;
using Syn = Synchro;
using log4net;
using System.Windows;
using HCM2010Roundabout;
using TrafficObjUnit;
using SynSimObjUnit;
using ViewModelUnit;
using static AdditionalClasses.AdditionalClassesUnit;
using static CommonExceptionsUnit.CommonExceptionsUnitUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static HCM2000UnsigUnit.HCM2000UnsigUnitUnit;
using static HCM2010Unsig.HCM2010UnsigUnit;
using static HCM2000Signals.HCM2000SignalsUnit;
using static HCM2000Roundabout.HCM2000RoundaboutUnit;
using static HCM2000Ped.HCM2000PedUnit;
using static HCM2010Ped.HCM2010PedUnit;
using static HCM2010Roundabout.HCM2010RoundaboutUnit;
using static MapInfoUnit.MapInfoUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static SignalUnit.SignalUnitUnit;
using static SynDataUnit.SynDataUnitUnit;
using static SynMapClasses.SynMapClassesUnit;
using static SynOptionsUnit.SynOptionsUnitUnit;
using static SynSimulation.SynSimulationUnit;
using static UnsignalUnit.UnsignalUnitUnit;
using static SynReport.Synchro_io.SynReporting_ioUnit;
using SynchroStudio.Models;
using SynchroStudio.Models.V12.Core;
using EngineNodeModel;
using DevExpress.Xpf.Core;
using SynReportImgUnit;
using static SynReportImgUnit.SynReportImgUnit;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {

        private sealed partial class lt
        {

            /// <summary>
            /// Fills the report image with one column per crosswalk of a signalized node and
            /// renders it. Nothing is rendered when the node is not TSignalized or when
            /// CalculateHCM2010Ped returns false; in both cases the image has already been cleared.
            /// The label column writes 27 rows, and each data column writes 27 values in the same
            /// order.
            /// </summary>
            internal void DoCreateReportHCM2010Ped(TCIntersection node)
            {
                TSignalized oSIGNode;
                int nCrosswalkId;
                int iCol;
                string strUnits;
                string strUnitsTwo;
                string strUnitsThree;
                int nDigits;
                SIM_HCM2010Ped cNodeCrosswalk = new SIM_HCM2010Ped();
                HCM2010_SIM_Crosswalk cCrosswalk;
                cCrosswalk = default(HCM2010_SIM_Crosswalk);
                HCM2010_SIM_CrosswalkWaitingArea cWaitingArea;
                cWaitingArea = default(HCM2010_SIM_CrosswalkWaitingArea);
                HCM2010_SIM_Corner cCorner;
                cCorner = default(HCM2010_SIM_Corner);
                // Clearing first keeps a previous report's rows from mixing into this one,
                // including when the checks below return early.
                bhn.FReportImage.clear();
                // The pedestrian calculation takes a TSignalized, so the node is looked up by id
                // in gNetManager.mNodes and the report is abandoned for any other node class.
                if (!(gNetManager.mNodes[(int)node.mNodeId] is TSignalized)) {
                    return;
                }
                oSIGNode = (TSignalized)gNetManager.mNodes[(int)node.mNodeId];
                cNodeCrosswalk = new SIM_HCM2010Ped();
                // CalculateHCM2010Ped fills mCrosswalks with the per-crosswalk results read in the
                // loop below. A false result ends the report before any title or row is written.
                if (!cNodeCrosswalk.CalculateHCM2010Ped(oSIGNode)) {
                    return;
                }
                // The second title carries the intersection name from oCNode; the main title is
                // set a few steps later.
                bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // Unit suffixes for the labels, and the digit count for length, width and corner
                // size rows, follow the network's unit system: metric shows two decimals, imperial
                // one. Area and speed labels change units, but their rows keep fixed digit counts.
                if (gNetManager.NetIsMetric()) {
                    strUnits = "(m)";
                    strUnitsTwo = "(sq.m)";
                    strUnitsThree = "(km/h)";
                    nDigits = 2;
                }
                else {
                    strUnits = "(ft)";
                    strUnitsTwo = "(sq.ft)";
                    strUnitsThree = "(mph)";
                    nDigits = 1;
                }
                // The image title stays empty; the heading is carried by FPrintContext instead.
                bhn.FReportImage.title = string.Empty;
                bhn.FPrintContext.SetTitle("HCM 2010 Signals-Pedestrians");
                // Row labels form the first column. Their order is the contract for the data loop:
                // adding, removing or moving a label here needs the same change in the loop, or
                // every later value shifts under the wrong label.
                bhn.FReportImage.AddRowString("Approach");
                bhn.FReportImage.AddRowString("Crosswalk Length " + strUnits);
                bhn.FReportImage.AddRowString("Crosswalk Width " + strUnits);
                bhn.FReportImage.AddRowString("Total Number of Lanes Crossed");
                bhn.FReportImage.AddRowString("Number of Right-Turn Islands");
                bhn.FReportImage.AddRowString("Type of Control");
                bhn.FReportImage.AddRowString("Corresponding Signal Phase");
                bhn.FReportImage.AddRowString("Effective Walk Time (s)");
                bhn.FReportImage.AddRowString("Right Corner Size A " + strUnits);
                bhn.FReportImage.AddRowString("Right Corner Size B " + strUnits);
                bhn.FReportImage.AddRowString("Right Corner Curb Radius " + strUnits);
                bhn.FReportImage.AddRowString("Right Corner Total Area " + strUnitsTwo);
                bhn.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
                bhn.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
                bhn.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
                bhn.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
                bhn.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
                bhn.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
                bhn.FReportImage.AddRowString("85th percentile speed " + strUnitsThree);
                bhn.FReportImage.AddRowString("Right Corner Area per Ped " + strUnitsTwo);
                bhn.FReportImage.AddRowString("Right Corner Quality of Service");
                bhn.FReportImage.AddRowString("Ped. Circulation Area " + strUnitsTwo);
                bhn.FReportImage.AddRowString("Crosswalk Circulation Code");
                bhn.FReportImage.AddRowString("Pedestrian Delay (s/p)");
                bhn.FReportImage.AddRowString("Pedestrian Compliance Code");
                bhn.FReportImage.AddRowString("Pedestrian Crosswalk Score");
                bhn.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                bhn.FReportImage.AddTabs6();
                // Setup runs with no report options. The loop afterwards reads mReportImageColNum
                // and mReportColumnAppId, so the column count and the crosswalk id of each column
                // come from this call.
                bhn.DoReportSetupColumns(TReportType.rptHCM2010SignalizedPedestrians, default(SetOf<TReportOptionsEnum>), node);
                try {
                    iCol = 0;
                    // iCol runs from 0 to mReportImageColNum minus one. StartColumn and
                    // SetCurFirstRow begin each column at the top row, so its first value sits
                    // beside the Approach label. With zero columns nothing is written beside the
                    // labels, but Render still runs.
                    while (iCol <= bhn.FReportImage.mReportImageColNum - 1) {
                        bhn.FReportImage.StartColumn();
                        bhn.FReportImage.SetCurFirstRow();
                        // The column's app id serves as the crosswalk id. It indexes mCrosswalks
                        // directly, while APPROACH_WORLD_POINT_LABELS is indexed with id minus
                        // one, so ids start at 1 and id 1 maps to the first label.
                        nCrosswalkId = bhn.FReportImage.mReportColumnAppId[iCol];
                        cCrosswalk = cNodeCrosswalk.mCrosswalks[nCrosswalkId];
                        bhn.FReportImage.AddRowString(APPROACH_WORLD_POINT_LABELS[nCrosswalkId - 1]);
                        // Length and lane count pass through OverridableToInt to give the int
                        // AddRowInteger takes; width is passed as is. Length and width use the
                        // unit-dependent digit count.
                        bhn.FReportImage.AddRowInteger(OverridableToInt(cCrosswalk.mCrosswalkLength), nDigits);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mCrosswalkWidth, nDigits);
                        bhn.FReportImage.AddRowInteger(OverridableToInt(cCrosswalk.mCrossVehLanesNumber), 0);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mRTIslandsNumber, 0);
                        // The control type value is used as an index into
                        // HCM2010_PED_CONTROL_STRINGS, so it must fall within that table.
                        bhn.FReportImage.AddRowString(HCM2010_PED_CONTROL_STRINGS[cCrosswalk.mCrosswalkControlType]);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mCrosswalkPhase, 0);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mEffectiveWalkTime, 1);
                        // The right corner supplies the four corner geometry rows. Area always
                        // uses two digits, whatever the unit system.
                        cCorner = (HCM2010_SIM_Corner)cCrosswalk.mRightCorner;
                        bhn.FReportImage.AddRowInteger( cCorner.mCornerSizeA, nDigits);
                        bhn.FReportImage.AddRowInteger( cCorner.mCornerSizeB, nDigits);
                        bhn.FReportImage.AddRowInteger( cCorner.mCornerRadius, nDigits);
                        bhn.FReportImage.AddRowInteger(OverridableToInt(cCorner.mCornerArea), 2);
                        // Waiting area 0 feeds the left-to-right flow row and waiting area 1 the
                        // right-to-left row; swapping these indices swaps the values under the two
                        // labels.
                        cWaitingArea = cCrosswalk.mWaitingAreas[0];
                        bhn.FReportImage.AddRowInteger(cWaitingArea.mLeavingPedFlow, 0);
                        cWaitingArea = cCrosswalk.mWaitingAreas[1];
                        cCorner = (HCM2010_SIM_Corner)cCrosswalk.mRightCorner;
                        bhn.FReportImage.AddRowInteger(cWaitingArea.mLeavingPedFlow, 0);
                        // Sidewalk flow and the three vehicle flows during walk are written with
                        // zero digits.
                        bhn.FReportImage.AddRowInteger(cCorner.mSidewalkPedFlow, 0);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mWalkExitPermLTurnVehFlow, 0);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mWalkExitPermRTurnVehFlow, 0);
                        bhn.FReportImage.AddRowInteger(cCrosswalk.mWalkEnterRTORVehFlow, 0);
                        bhn.FReportImage.AddRowInteger(OverridableToInt(cCrosswalk.mVeh85thPercentileSpeed), 0);
                        // Per-pedestrian corner area is multiplied by 10, rounded half away from
                        // zero to an int, and passed with digit count 1, the same scaling used by
                        // the other decimal rows. For example, 15.26 becomes 152.6 and is stored
                        // as 153; an exact midpoint such as 152.5 becomes 153, not 152.
                        bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cCorner.mCornerCirculationAreaPerPed * 10f))), MidpointRounding.AwayFromZero), 1);
                        // Quality of service, circulation code, compliance code and LOS are
                        // written with ToString on whatever value the calculation holds.
                        bhn.FReportImage.AddRowString(cCorner.mCornerQualityOfService.ToString());
                        // Circulation area and pedestrian delay use the same scale of 10 with one
                        // digit as the corner area above.
                        bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cCrosswalk.mPedCirculationArea * 10f))), MidpointRounding.AwayFromZero), 1);
                        bhn.FReportImage.AddRowString(cCrosswalk.mPedCirculationAreaCode.ToString());
                        bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cCrosswalk.mPedestrianDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                        bhn.FReportImage.AddRowString(cCrosswalk.mPedestrianComplianceCode.ToString());
                        // The crosswalk score uses a scale of 100 with two digits: 2.456 gives
                        // 245.6, stored as 246.
                        bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cCrosswalk.mPedestrianCrosswalkScore * 100f))), MidpointRounding.AwayFromZero), 2);
                        bhn.FReportImage.AddRowString(cCrosswalk.mPedestrianCrosswalkLOS.ToString());
                        iCol++;
                    }
                }
                catch (Exception e) {
                    // Any exception from the column loop goes to PrepareAndRaiseException with the
                    // method name and critical level. Render sits after the try block, so columns
                    // written before the failure stay in the image if control returns here.
                    PrepareAndRaiseException(e.Message, "TReportWriter.DoCreateReportHCM2010Ped",
                         CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
                }
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                cNodeCrosswalk = null;
            }

            /// <summary>
            /// Builds the HCM 2010 roundabout report in three sections: intersection, per approach
            /// and per lane, with one data column per entry set up by DoReportSetupColumns. Each
            /// column has an approach id and a lane direction. The direction decides which cells
            /// the column fills, and the other cells are written as empty strings.
            /// </summary>
            internal void DoCreateReportHCM2010Roundabout(TCIntersection node)
            {
                HCM2010_SIM_HCM2010Roundabout cRoundabout = new HCM2010_SIM_HCM2010Roundabout();
                HCM2010_SIM_RoundaboutLane cLane;
                cLane = default(HCM2010_SIM_RoundaboutLane);
                DirectionEnum nDir = DirectionEnum.LN_NONE;
                int nApp = 0;
                int iCol;
                string sMoves = string.Empty;
                int nMoves = 0;
                HCM2010_SIM_RoundaboutLaneType nLaneType = HCM2010_SIM_RoundaboutLaneType.RB_LEFT_LANE;
                int numCols;
                bhn.FReportImage.clear();
                // The report is only for TCUnsig nodes whose scenario control type is
                // CIRCLE_CONTROLLER_TYPE; other nodes return after the clear, with nothing
                // rendered.
                if (!(node is TCUnsig)) {
                    return;
                }
                if (node.nodeScenario.mUnsigNodeType !=
                        ControlTypeEnum.CIRCLE_CONTROLLER_TYPE) {
                    return;
                }
                cRoundabout = new HCM2010_SIM_HCM2010Roundabout();
                // SetRoundaboutNode binds the calculation to this node id; false ends the report
                // before titles are set.
                if (!cRoundabout.SetRoundaboutNode(node.mNodeId)) {
                    return;
                }
                bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // CalculateLegs runs before the loop, so the leg, lane and circle values read
                // there are taken after this call.
                cRoundabout.CalculateLegs();
                bhn.FReportImage.title = string.Empty;
                bhn.FPrintContext.SetTitle("HCM 2010 Roundabout");
                // The label column holds three intersection rows, twelve approach rows and fifteen
                // lane rows, separated by lfNewSection formats. The loop writes values in the same
                // order, so any label edit needs a matching loop edit.
                bhn.FReportImage.AddRowString("Intersection");
                bhn.FReportImage.AddRowString("Intersection Delay, s/veh");
                bhn.FReportImage.AddRowString("Intersection LOS");
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Approach");
                bhn.FReportImage.AddRowString("Entry Lanes");
                bhn.FReportImage.AddRowString("Conflicting Circle Lanes");
                bhn.FReportImage.AddRowString("Adj Approach Flow, veh/h");
                bhn.FReportImage.AddRowString("Demand Flow Rate, veh/h");
                bhn.FReportImage.AddRowString("Vehicles Circulating, veh/h");
                bhn.FReportImage.AddRowString("Vehicles Exiting, veh/h");
                bhn.FReportImage.AddRowString("Follow-Up Headway, s");
                bhn.FReportImage.AddRowString("Ped Vol Crossing Leg, #/h");
                bhn.FReportImage.AddRowString("Ped Cap Adj");
                bhn.FReportImage.AddRowString("Approach Delay, s/veh");
                bhn.FReportImage.AddRowString("Approach LOS");
                bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Lane");
                bhn.FReportImage.AddRowString("Designated Moves");
                bhn.FReportImage.AddRowString("Assumed Moves");
                bhn.FReportImage.AddRowString("RT Channelized");
                bhn.FReportImage.AddRowString("Lane Util");
                bhn.FReportImage.AddRowString("Critical Headway, s");
                bhn.FReportImage.AddRowString("Entry Flow, veh/h");
                bhn.FReportImage.AddRowString("Cap Entry Lane, veh/h");
                bhn.FReportImage.AddRowString("Entry HV Adj Factor");
                bhn.FReportImage.AddRowString("Flow Entry, veh/h");
                bhn.FReportImage.AddRowString("Cap Entry, veh/h");
                bhn.FReportImage.AddRowString("V/C Ratio");
                bhn.FReportImage.AddRowString("Control Delay, s/veh");
                bhn.FReportImage.AddRowString("LOS");
                bhn.FReportImage.AddRowString("95th %tile Queue, veh");
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                bhn.DoReportSetupColumns(TReportType.rptHCM2010RoundaboutDetail, default(SetOf<TReportOptionsEnum>), node);
                // The column count is read once after setup and used as the loop bound.
                numCols = bhn.FReportImage.mReportImageColNum;
                try {
                    iCol = 0;
                    while (iCol <= numCols - 1) {
                        bhn.FReportImage.StartColumn();
                        bhn.FReportImage.SetCurFirstRow();
                        // nApp indexes mRoundaboutLegs and node.mApproachs directly, and
                        // APPROACH_WORLD_POINT_LABELS with minus one. nDir is the lane direction
                        // this column stands for.
                        nApp = bhn.FReportImage.mReportColumnAppId[iCol];
                        nDir = bhn.FReportImage.mReportColumnDir[iCol];
                        // This empty cell sits beside the Intersection label, so the next two
                        // values line up with the delay and LOS rows.
                        bhn.FReportImage.AddRowString(string.Empty);
                        // Intersection delay and LOS appear once, in the first column only; the
                        // other columns fill those two rows with blanks. Delay uses a scale of 10
                        // with one digit: 18.47 s/veh gives 184.7, stored as 185.
                        if (iCol == 0) {
                            bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cRoundabout.mRoundaboutDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                            bhn.FReportImage.AddRowString(cRoundabout.mRoundaboutLOS);
                        }
                        else {
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                        // Only the column whose direction is LN_THRU writes approach rows, so each
                        // approach's values appear once; left and right columns get twelve blanks
                        // instead.
                        if (nDir == DirectionEnum.LN_THRU) {
                            bhn.FReportImage.AddRowString(APPROACH_WORLD_POINT_LABELS[nApp - 1]);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mRoundaboutEntryLanes, 0);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutCircle.CirculatingLanesNumber(nApp), 0);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mLegAdjVehFlowRate, 0);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mLegPassCarFlowRate, 0);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mCirculatingFlowRate, 0);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mExitingFlowRate, 0);
                            // Follow-up headway is looked up from the node's approach object and
                            // shown with three digits through OverridableToInt.
                            bhn.FReportImage.AddRowInteger(OverridableToInt(cRoundabout.GetRoundaboutFollowUpHeadway(node.mApproachs[nApp])), 3);
                            bhn.FReportImage.AddRowInteger(cRoundabout.mRoundaboutLegs[nApp].mPedFlowRate, 0);
                            // Pedestrian capacity adjustment uses a scale of 1000 with three
                            // digits: 0.9876 gives 987.6, stored as 988.
                            bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cRoundabout.mRoundaboutLegs[nApp].mPedCapacityAdjustment * 1000f))), MidpointRounding.AwayFromZero), 3);
                            bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cRoundabout.mRoundaboutLegs[nApp].mApproachDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                            bhn.FReportImage.AddRowString(cRoundabout.mRoundaboutLegs[nApp].mApproachLOS);
                        }
                        else {
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                        // For lane rows, the left-turn column reads slot 0, the through column
                        // slot 1 and the right-turn column slot 2 of the leg's mRoundaboutLanes.
                        if (nDir == DirectionEnum.LN_LEFT_TURN) {
                            cLane = cRoundabout.mRoundaboutLegs[nApp].mRoundaboutLanes[0];
                            sMoves = string.Empty;
                            nMoves = cLane.mDesignatedMoves;
                            // A lane whose designated moves equal HCM2010_RB_NONE_MOVE gets empty
                            // cells instead of values.
                            if (nMoves != HCM2010_RB_NONE_MOVE) {
                                nLaneType = HCM2010_SIM_RoundaboutLaneType.RB_LEFT_LANE;
                                bhn.FReportImage.AddRowString(HCM2010_RB_LANE_TYPE_NAME[(int)nLaneType]);
                                // Move flags are tested bit by bit and appended in the fixed order
                                // L, T, R. Designated flags with the L and T bits set give "LT",
                                // and all three bits give "LTR".
                                if ((nMoves & HCM2010_RB_L_MOVE) != 0) {
                                    sMoves = sMoves + "L";
                                }
                                if ((nMoves & HCM2010_RB_T_MOVE) != 0) {
                                    sMoves = sMoves + "T";
                                }
                                if ((nMoves & HCM2010_RB_R_MOVE) != 0) {
                                    sMoves = sMoves + "R";
                                }
                                bhn.FReportImage.AddRowString(sMoves);
                                sMoves = string.Empty;
                                // Assumed moves are built the same way but without the none check,
                                // so a lane whose assumed flags have none of the three bits shows
                                // an empty cell.
                                nMoves = cLane.mAssumedMoves;
                                if ((nMoves & HCM2010_RB_L_MOVE) != 0) {
                                    sMoves = sMoves + "L";
                                }
                                if ((nMoves & HCM2010_RB_T_MOVE) != 0) {
                                    sMoves = sMoves + "T";
                                }
                                if ((nMoves & HCM2010_RB_R_MOVE) != 0) {
                                    sMoves = sMoves + "R";
                                }
                                bhn.FReportImage.AddRowString(sMoves);
                                // Left lanes leave the RT Channelized cell empty.
                                bhn.FReportImage.AddRowString(string.Empty);
                                // Lane utilization, HV factor and V/C use a scale of 1000 with
                                // three digits, and control delay a scale of 10 with one digit.
                                // Capacities, flows and the 95th percentile queue are rounded half
                                // away from zero to whole numbers: a queue of 2.5 shows 3.
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mLaneUtilization * 1000f))), MidpointRounding.AwayFromZero), 3);
                                // The critical headway is requested with the left lane type,
                                // matching the lane type name written above.
                                bhn.FReportImage.AddRowInteger(OverridableToInt(cRoundabout.GetRoundaboutCriticalHeadway(nApp, HCM2010_SIM_RoundaboutLaneType.RB_LEFT_LANE)), 3);
                                bhn.FReportImage.AddRowInteger(cLane.mPasCarFlowRate, 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mPasCarCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mLaneHeavyVehAdjustFactor * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehFlowRate)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mVolumeToCapacity * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mControlDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                                bhn.FReportImage.AddRowString(cLane.mLegLaneLOS);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero), 0);
                            }
                            else {
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (nDir == DirectionEnum.LN_THRU) {
                            // The through column reads slot 1, labels it with the right lane type
                            // name and requests the right-lane critical headway.
                            cLane = cRoundabout.mRoundaboutLegs[nApp].mRoundaboutLanes[1];
                            sMoves = string.Empty;
                            nMoves = cLane.mDesignatedMoves;
                            if (nMoves != HCM2010_RB_NONE_MOVE) {
                                nLaneType = HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE;
                                bhn.FReportImage.AddRowString(HCM2010_RB_LANE_TYPE_NAME[(int)nLaneType]);
                                if ((nMoves & HCM2010_RB_L_MOVE) != 0) {
                                    sMoves = sMoves + "L";
                                }
                                if ((nMoves & HCM2010_RB_T_MOVE) != 0) {
                                    sMoves = sMoves + "T";
                                }
                                if ((nMoves & HCM2010_RB_R_MOVE) != 0) {
                                    sMoves = sMoves + "R";
                                }
                                bhn.FReportImage.AddRowString(sMoves);
                                sMoves = string.Empty;
                                nMoves = cLane.mAssumedMoves;
                                if ((nMoves & HCM2010_RB_L_MOVE) != 0) {
                                    sMoves = sMoves + "L";
                                }
                                if ((nMoves & HCM2010_RB_T_MOVE) != 0) {
                                    sMoves = sMoves + "T";
                                }
                                if ((nMoves & HCM2010_RB_R_MOVE) != 0) {
                                    sMoves = sMoves + "R";
                                }
                                bhn.FReportImage.AddRowString(sMoves);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mLaneUtilization * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger(OverridableToInt(cRoundabout.GetRoundaboutCriticalHeadway(nApp, HCM2010_SIM_RoundaboutLaneType.RB_RIGHT_LANE)), 3);
                                bhn.FReportImage.AddRowInteger(cLane.mPasCarFlowRate, 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mPasCarCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mLaneHeavyVehAdjustFactor * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehFlowRate)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mVolumeToCapacity * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mControlDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                                bhn.FReportImage.AddRowString(cLane.mLegLaneLOS);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero), 0);
                            }
                            else {
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else if (nDir == DirectionEnum.LN_RIGHT_TURN) {
                            cLane = cRoundabout.mRoundaboutLegs[nApp].mRoundaboutLanes[2];
                            nMoves = cLane.mDesignatedMoves;
                            // Only a designated value exactly equal to HCM2010_RB_BYPASS_MOVE
                            // counts as a bypass lane. This is an equality test, not a bit test,
                            // so any other flag combination in slot 2 gives blanks. A bypass lane
                            // always shows R for both designated and assumed moves.
                            if (nMoves == HCM2010_RB_BYPASS_MOVE) {
                                nLaneType = HCM2010_SIM_RoundaboutLaneType.RB_BYPASS_LANE;
                                bhn.FReportImage.AddRowString(HCM2010_RB_LANE_TYPE_NAME[(int)nLaneType]);
                                bhn.FReportImage.AddRowString("R");
                                bhn.FReportImage.AddRowString("R");
                                // Channel type values above RT_CHANNELIZED_FREE are shown with the
                                // FREE name; values up to FREE index RT_CHANNELIZED_NAMES
                                // directly.
                                if (node.mApproachs[nApp].mRightChannelType > RT_CHANNELIZED_FREE) {
                                    bhn.FReportImage.AddRowString(RT_CHANNELIZED_NAMES[RT_CHANNELIZED_FREE]);
                                }
                                else {
                                    bhn.FReportImage.AddRowString(RT_CHANNELIZED_NAMES[(int)node.mApproachs[nApp].mRightChannelType]);
                                }
                                // A bypass lane leaves the Lane Util and Critical Headway cells
                                // empty.
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowInteger(cLane.mPasCarFlowRate, 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mPasCarCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mLaneHeavyVehAdjustFactor * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehFlowRate)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mVehCapacity)), MidpointRounding.AwayFromZero), 0);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mVolumeToCapacity * 1000f))), MidpointRounding.AwayFromZero), 3);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble((cLane.mControlDelay * 10f))), MidpointRounding.AwayFromZero), 1);
                                bhn.FReportImage.AddRowString(cLane.mLegLaneLOS);
                                bhn.FReportImage.AddRowInteger((int)Math.Round((Convert.ToDouble(cLane.mLane95PercentileQueue)), MidpointRounding.AwayFromZero), 0);
                            }
                            else {
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                            // One more empty cell follows the right-turn lane rows, whichever
                            // branch ran.
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                        iCol++;
                    }
                }
                catch (Exception e) {
                    // Exceptions from the column loop go to PrepareAndRaiseException with this
                    // method's name at critical level.
                    PrepareAndRaiseException(e.Message, 
                        "TReportWriter.DoCreateReportHCM2010Roundabout",
                        CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
                }
                // Render comes after the try block and draws whatever the image holds at that
                // point.
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                cRoundabout = null;
            }
        }

    }
}
