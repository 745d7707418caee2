/*
 * Builds the HCM 7th edition signalized-intersection reports for bicycles and for pedestrians.
 * Each method clears the shared report image, accepts only signal nodes and runs the core
 * calculation. It then writes a fixed label column and fills one data column per approach in that
 * same row order. The title and unit suffixes follow the network's metric or imperial setting. An
 * exception thrown while filling columns goes to the project exception handler, and the image is
 * then rendered through the print context.
 */
using System;

using System.Drawing.Printing;
using System.Drawing;



using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Models.V12.Core;
using System.Reflection.Emit;
using System.Security.Policy;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Graphics;




namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        /// <summary>
        /// Writes the bicycle report for one intersection. It leaves the cleared image unrendered
        /// when the node is not a CoreSignal or when reading parameters or the calculation fails.
        /// </summary>
        private void DoCreateReportHCM7thBicycle(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
        {
            CoreSignal ApprS;
            int appId = 0;
            int Idx = 0;
            string caption = string.Empty;
            string cUnit = string.Empty;
            int Prec = 0;

            HCM7th_Signal_Bicycle BikeData = new HCM7th_Signal_Bicycle();
            HCM7th_Signal_BicycleLane bicycleLane;

            // Clearing comes before every early return, so a rejected node leaves an empty image
            // rather than the previous report.
            this.FReportImage.clear();

            ApprS = node as CoreSignal;
            if (ApprS == null)
                return;

            // Parameters must be read successfully before the calculation runs; a false result
            // from either step ends the report with nothing rendered.
            BikeData = new HCM7th_Signal_Bicycle();
            // check before calcs
            if (!BikeData.ReadBikeParameters(ApprS))
                return;
            // make calcs
            if (!BikeData.CalculateHCMBicycle(ApprS))
                return;

            // The second title line comes from the writer's current node (oCNode), not from the
            // node parameter.
            this.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
            // Metric networks show lengths with 2 decimals and a "(m)" suffix, imperial with 1
            // decimal and "(ft)". Prec is reused for every length row below.
            if (NetManagerHelper.gNetManager.NetIsMetric())
            {
                cUnit = " (m)";
                Prec = 2;
            }
            else
            {
                cUnit = " (ft)";
                Prec = 1;
            }
            this.FReportImage.title = string.Empty;
            this.FPrintContext.SetTitle("HCM 7th Signals-Bicycles");

            // The 17 labels here must stay in step with the 17 AddRow calls in the loop. Adding,
            // removing or reordering a row on only one side shifts every value below it onto the
            // wrong label.
            this.FReportImage.AddRowString("Approach");
            this.FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
            this.FReportImage.AddRowString("Total Flow Rate (veh/h)");
            this.FReportImage.AddRowString("Effct. Green for Bike (s)");
            this.FReportImage.AddRowString("Cross Street Width" + cUnit);
            this.FReportImage.AddRowString("Through Lanes Number");
            this.FReportImage.AddRowString("Through Lane Width" + cUnit);
            this.FReportImage.AddRowString("Bicycle Lane Width" + cUnit);
            this.FReportImage.AddRowString("Striped Parking Lane Width" + cUnit);
            this.FReportImage.AddRowString("Paved Shoulder Width" + cUnit);
            this.FReportImage.AddRowString("Curb Is Present?");
            this.FReportImage.AddRowString("On Street Parking?");
            this.FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
            this.FReportImage.AddRowString("Bicycle Delay (s/bike)");
            this.FReportImage.AddRowString("Bicycle Compliance");
            this.FReportImage.AddRowString("Bicycle LOS Score");
            this.FReportImage.AddRowString("Bicycle LOS");

            // The label column is closed before the approach columns are laid out, so the data
            // columns start beside it.
            this.FReportImage.SetSectionBottom();
            this.FReportImage.FinishFirstColumn();

            this.FReportImage.AddTabs6();
            // Setup with an empty option set decides how many columns the image has and which
            // approach each one shows, through mReportColumnAppId.
            this.DoReportSetupColumns(TReportType.rptHCM7thSignalizedBicycles, new SetOf<TReportOptionsEnum>(), node);

            try
            {
                // Each pass fills one approach column from its first row, independent of the other
                // columns.
                for (Idx = 0; Idx <= this.FReportImage.mReportImageColNum - 1; Idx++)
                {
                    this.FReportImage.StartColumn();
                    this.FReportImage.SetCurFirstRow();

                    // appId indexes mBicycleLanes directly, but the label array with appId - 1.
                    // For appId 1 that means mBicycleLanes[1] and APPROACH_WORLD_POINT_LABELS[0].
                    appId = this.FReportImage.mReportColumnAppId[Idx];

                    bicycleLane = BikeData.mBicycleLanes[appId];
                    this.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId-1]);
                    this.FReportImage.AddRowInteger(bicycleLane.mBicycleFlowRate, 0);
                    this.FReportImage.AddRowInteger(bicycleLane.mVehTotalFlowRate, 0);
                    this.FReportImage.AddRowInteger(bicycleLane.mBicycleEffGreenTime, 1);
                    // The cross street width is overridable, so it is converted to an int with
                    // OverridableToInt before being written with the length precision.
                    this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(bicycleLane.mCrossStreetWidth), Prec);
                    this.FReportImage.AddRowInteger(bicycleLane.mThroughLanesNumber, 0);
                    this.FReportImage.AddRowInteger(bicycleLane.mThroughLaneWidth, Prec);
                    this.FReportImage.AddRowInteger(bicycleLane.mBicycleLaneWidth, Prec);

                    this.FReportImage.AddRowInteger(bicycleLane.mStripedParkingWidth, Prec);
                    this.FReportImage.AddRowInteger(bicycleLane.mPavedShoulderWidth, Prec);
                    // Both flags are shown as "Yes" or "No" text rows, keeping the row count equal
                    // to the labels.
                    if (bicycleLane.mCurbIsPresent)
                        this.FReportImage.AddRowString("Yes");
                    else
                        this.FReportImage.AddRowString("No");
                    if (bicycleLane.mOnStreetParking)
                        this.FReportImage.AddRowString("Yes");
                    else
                        this.FReportImage.AddRowString("No");

                    this.FReportImage.AddRowInteger(bicycleLane.mBicycleLaneCapacity, 0);
                    // Delay is scaled by 10, rounded away from zero and passed with precision 1. A
                    // delay of 12.25 becomes 122.5, then 123.
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bicycleLane.mBicycleDelay * 10), MidpointRounding.AwayFromZero), 1);

                    this.FReportImage.AddRowString(bicycleLane.mBicycleCompliance);
                    // The LOS score is scaled by 100 and rounded away from zero for two decimals.
                    // For example, 3.456 becomes 345.6, then 346.
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bicycleLane.mBicycleLOSScore * 100), MidpointRounding.AwayFromZero), 2);
                    this.FReportImage.AddRowString(bicycleLane.mBicycleLOS);
                }
            }
            catch (Exception E)
            {
                // Any failure in a column, such as an out-of-range appId, stops the loop. The
                // message, the method name and the error level are handed to the project's
                // exception handler.
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynTReportWriter.DoCreateReportHCM7thBicycle", TExceptionLevel.elError, "Main");
            }

            // Rendering runs after the try block, so columns written before a caught failure are
            // still drawn.
            this.FReportImage.Render(this.FPrintContext, this.FReportInfo);

            BikeData = null;

        }//DoCreateReportHCM7thBicycle

        /// <summary>
        /// Writes the pedestrian report for one intersection. Unlike the bicycle report it has no
        /// separate parameter-reading step, and a failed CalculateHCMPed leaves the cleared image
        /// unrendered.
        /// </summary>
        private void DoCreateReportHCM7thPed(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
        {
            CoreSignal ApprS;
            int appId = 0;
            int Idx = 0;
            string caption = string.Empty;
            string cUnit = string.Empty;
            string Areaunit = string.Empty;
            string ScalarUnit = string.Empty;
            int Prec = 0;

            HCM7th_SignalPed PedData = new HCM7th_SignalPed();
            HCM7th_Signal_Crosswalk crossWalk;
            HCM7th_Signal_CrosswalkWaitingArea WaitingArea;
            HCM7th_Signal_Corner PedCorner;

            this.FReportImage.clear();

            ApprS = node as CoreSignal;
            if (ApprS == null)
                return;

            PedData = new HCM7th_SignalPed();
            // make calcs
            if (!PedData.CalculateHCMPed(ApprS))
                return;

            this.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
            // Besides the length suffix and precision, metric mode also switches the area unit to
            // square metres and the speed unit to km/h. These suffixes only change the labels, not
            // the values written.
            if (NetManagerHelper.gNetManager.NetIsMetric())
            {
                cUnit = "(m)";
                Areaunit = "(sq.m)";
                ScalarUnit = "(km/h)";
                Prec = 2;
            }
            else
            {
                cUnit = "(ft)";
                Areaunit = "(sq.ft)";
                ScalarUnit = "(mph)";
                Prec = 1;
            }
            this.FReportImage.title = string.Empty;
            this.FPrintContext.SetTitle("HCM 7th Signals-Pedestrians");

            // The 27 labels here line up one-to-one with the 27 AddRow calls in the loop. Both
            // sides must change together.
            this.FReportImage.AddRowString("Approach");
            this.FReportImage.AddRowString("Crosswalk Length " + cUnit);
            this.FReportImage.AddRowString("Crosswalk Width " + cUnit);
            this.FReportImage.AddRowString("Total Number of Lanes Crossed");
            this.FReportImage.AddRowString("Number of Right-Turn Islands");
            this.FReportImage.AddRowString("Type of Control");
            this.FReportImage.AddRowString("Corresponding Signal Phase");
            this.FReportImage.AddRowString("Effective Walk Time (s)");
            this.FReportImage.AddRowString("Right Corner Size A " + cUnit);
            this.FReportImage.AddRowString("Right Corner Size B " + cUnit);
            this.FReportImage.AddRowString("Right Corner Curb Radius " + cUnit);
            this.FReportImage.AddRowString("Right Corner Total Area " + Areaunit);
            this.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
            this.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
            this.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
            this.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
            this.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
            this.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
            this.FReportImage.AddRowString("85th percentile speed " + ScalarUnit);
            this.FReportImage.AddRowString("Right Corner Area per Ped " + Areaunit);
            this.FReportImage.AddRowString("Right Corner Quality of Service");
            this.FReportImage.AddRowString("Ped. Circulation Area " + Areaunit);
            this.FReportImage.AddRowString("Crosswalk Circulation Code");
            this.FReportImage.AddRowString("Pedestrian Delay (s/p)");
            this.FReportImage.AddRowString("Pedestrian Compliance Code");
            this.FReportImage.AddRowString("Pedestrian Crosswalk Score");
            this.FReportImage.AddRowString("Pedestrian Crosswalk LOS");

            this.FReportImage.SetSectionBottom();
            this.FReportImage.FinishFirstColumn();

            this.FReportImage.AddTabs6();
            // Setup for the pedestrian report type decides the approach columns and their ids in
            // mReportColumnAppId.
            this.DoReportSetupColumns(TReportType.rptHCM7thSignalizedPedestrians, new SetOf<TReportOptionsEnum>(), node);

            try
            {
                for (Idx = 0; Idx <= this.FReportImage.mReportImageColNum - 1; Idx++)
                {
                    this.FReportImage.StartColumn();
                    this.FReportImage.SetCurFirstRow();

                    appId = this.FReportImage.mReportColumnAppId[Idx];

                    // As in the bicycle report, appId indexes mCrosswalks directly and the
                    // approach label array with appId - 1.
                    crossWalk = PedData.mCrosswalks[appId];
                    this.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1]);
                    this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crossWalk.mCrosswalkLength), Prec);
                    this.FReportImage.AddRowInteger(crossWalk.mCrosswalkWidth, Prec);
                    this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crossWalk.mCrossVehLanesNumber), 0);
                    this.FReportImage.AddRowInteger(crossWalk.mRTIslandsNumber, 0);
                    // The control type is used as an index into HCM_PED_CONTROL_STRINGS. A value
                    // outside that array throws and is handled by the catch below.
                    this.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[crossWalk.mCrosswalkControlType]);
                    this.FReportImage.AddRowInteger(crossWalk.mCrosswalkPhase, 0);
                    this.FReportImage.AddRowInteger(crossWalk.mEffectiveWalkTime, 1);
                    // The right corner is cast to the HCM 7th corner type to reach its size,
                    // radius and area fields. A failed cast is also caught below.
                    PedCorner = (HCM7th_Signal_Corner)crossWalk.mRightCorner;
                    this.FReportImage.AddRowInteger(PedCorner.mCornerSizeA, Prec);
                    this.FReportImage.AddRowInteger(PedCorner.mCornerSizeB, Prec);
                    this.FReportImage.AddRowInteger(PedCorner.mCornerRadius, Prec);
                    // Corner area is always written with 2 decimals, whatever the unit system.
                    this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(PedCorner.mCornerArea), 2);
                    // The first waiting area supplies the left-to-right flow row and the second
                    // the right-to-left row, matching the label order.
                    WaitingArea = crossWalk.mWaitingAreas[0];
                    this.FReportImage.AddRowInteger(WaitingArea.mLeavingPedFlow, 0);
                    WaitingArea = crossWalk.mWaitingAreas[1];
                    PedCorner = (HCM7th_Signal_Corner)crossWalk.mRightCorner;
                    this.FReportImage.AddRowInteger(WaitingArea.mLeavingPedFlow, 0);
                    // The sidewalk flow comes from the right corner, not from a waiting area.
                    this.FReportImage.AddRowInteger(PedCorner.mSidewalkPedFlow, 0);
                    this.FReportImage.AddRowInteger(crossWalk.mWalkExitPermLTurnVehFlow, 0);
                    this.FReportImage.AddRowInteger(crossWalk.mWalkExitPermRTurnVehFlow, 0);
                    this.FReportImage.AddRowInteger(crossWalk.mWalkEnterRTORVehFlow, 0);
                    // The 85th percentile speed is overridable and is shown as a whole number.
                    this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crossWalk.mVeh85thPercentileSpeed), 0);
                    // Area per pedestrian is scaled by 10 and rounded away from zero for one
                    // decimal. For example, 15.25 becomes 152.5, then 153.
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(PedCorner.mCornerCirculationAreaPerPed * 10), MidpointRounding.AwayFromZero), 1);
                    // Quality of service and the codes below are written with ToString, so they
                    // appear as their own text.
                    this.FReportImage.AddRowString(PedCorner.mCornerQualityOfService.ToString());
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crossWalk.mPedCirculationArea * 10), MidpointRounding.AwayFromZero), 1);
                    this.FReportImage.AddRowString(crossWalk.mPedCirculationAreaCode.ToString());
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crossWalk.mPedestrianDelay * 10), MidpointRounding.AwayFromZero), 1);
                    this.FReportImage.AddRowString(crossWalk.mPedestrianComplianceCode.ToString());
                    // The crosswalk score is scaled by 100 for two decimals. For example, 2.125
                    // becomes 212.5, then 213.
                    this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crossWalk.mPedestrianCrosswalkScore * 100), MidpointRounding.AwayFromZero), 2);
                    this.FReportImage.AddRowString(crossWalk.mPedestrianCrosswalkLOS.ToString());
                }
            }
            catch (Exception E)
            {
                // A failure in any crosswalk column ends the loop and is handed to the exception
                // handler under this method's name.
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynTReportWriter.DoCreateReportHCM7thPed", TExceptionLevel.elError, "Main");
            }

            // The pedestrian report renders whatever columns were filled before any caught
            // failure.
            this.FReportImage.Render(this.FPrintContext, this.FReportInfo);

            // Drops the local reference to the calculation results once rendering is done.
            PedData = null;

        }//DoCreateReportHCM7thPed
    }
}
