/*
 * Builds the HCM 6th signalized-intersection reports: a per-approach bicycle table and a
 * per-approach pedestrian crosswalk table. Each method clears the shared FReportImage and stops,
 * leaving it empty, unless the node is a CoreSignal and the HCM model computes successfully. It
 * then writes the row labels as the first column, with unit suffixes and a precision value chosen
 * by whether the network is metric. DoReportSetupColumns decides which approach columns exist, and
 * the loop fills each column with one value per label, in the same order. The result is rendered
 * through FPrintContext and FReportInfo.
 */
using  System;
using  System.Windows;
using  SynchroStudio.Synchro.Interfaces;
using  SynchroStudio.Graphics;
using  SynchroStudioCore.Common.Constants;
using  SynchroStudioCore.Common.SupportClasses;
using  SynchroStudio.Common.SupportClasses;
using  SynchroStudioCore.Models;
using  SynchroStudioCore.Models.Interfaces;
using  SynchroStudioCore.Models.V12.Core;
using  SynchroStudioCore.Synchro;
using  SynchroStudioCore.Synchro.Models.HCM;
using  SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using  SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using  SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using  SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using  SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using  SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace  SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        /// <summary>
        /// Fills and renders the bicycle report for one intersection, taking every value from an
        /// HCM6th_Signal_Bicycle that reads its inputs from the signal and then calculates.
        /// </summary>
        private void  DoCreateReportHCM6thBicycle (CoreNode  oCNode, CoreIntersection  node )
        {
            CoreSignal  oRefSignal;
            Int32  nAppLeg, nCol, nLeg ;
            String  sUnit ;
            HCM6th_Signal_BicycleLane  oBicycleLane ;

            FReportImage.clear();

            // Only signals have bicycle results. Any other intersection type returns here with the
            // image already cleared, so nothing stale is left to render.
            if (node is not CoreSignal  oSignalLocal)
            {
                return;
            }
            oRefSignal = oSignalLocal;

            // Get HCM 6th Signals-Bicycles parameters
            var  oBicycle = new HCM6th_Signal_Bicycle ();
            // Reading must succeed before calculating, because CalculateHCMBicycle works on the
            // same object that ReadBikeParameters fills. A failure at either step ends the report
            // with no output.
            if (!oBicycle.ReadBikeParameters(oRefSignal))
            {
                return;
            }

            if (!oBicycle.CalculateHCMBicycle(oRefSignal))
            {
                return;
            }

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // nLeg is passed as the second AddRowInteger argument for every length row, so metric
            // lengths use 2 and imperial lengths use 1. The same test picks the unit suffix
            // appended to the labels.
            if (NetManagerHelper.gNetManager.NetIsMetric())
            {
                sUnit = " (m)";
                nLeg = 2;
            }
            else
            {
                sUnit = " (ft)";
                nLeg = 1;
            }

            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 6th Signals-Bicycles");
            // The order of these labels must match the order of the AddRowInteger and AddRowString
            // calls in the column loop. Adding or removing a row in one place without the other
            // shifts every value below it.
            FReportImage.AddRowString("Approach");
            FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
            FReportImage.AddRowString("Total Flow Rate (veh/h)");
            FReportImage.AddRowString("Effct. Green for Bike (s)");
            FReportImage.AddRowString("Cross Street Width" + sUnit);
            FReportImage.AddRowString("Through Lanes Number");
            FReportImage.AddRowString("Through Lane Width" + sUnit);
            FReportImage.AddRowString("Bicycle Lane Width" + sUnit);
            FReportImage.AddRowString("Striped Parking Lane Width" + sUnit);
            FReportImage.AddRowString("Paved Shoulder Width" + sUnit);
            FReportImage.AddRowString("Curb Is Present?");
            FReportImage.AddRowString("On Street Parking?");
            FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
            FReportImage.AddRowString("Bicycle Delay (s/bike)");
            FReportImage.AddRowString("Bicycle Compliance");
            FReportImage.AddRowString("Bicycle LOS Score");
            FReportImage.AddRowString("Bicycle LOS");
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();

            // The loop below reads FReportImage.mReportImageColNum and mReportColumnAppId, which
            // must reflect this intersection once this call has set up the columns.
            DoReportSetupColumns(TReportType.rptHCM6thSignalizedBicycles, default, node);

            // set report content
            try
            {
                for (nCol = 0; nCol < FReportImage.mReportImageColNum; nCol++)
                {
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();
                    // The approach id indexes mBicycleLanes directly, but the label table with id
                    // minus one. For example, id 1 reads mBicycleLanes[1] and
                    // APPROACH_WORLD_POINT_LABELS[0].
                    nAppLeg = FReportImage.mReportColumnAppId[nCol];
                    oBicycleLane = oBicycle.mBicycleLanes[nAppLeg];
                    FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[nAppLeg - 1]);
                    FReportImage.AddRowInteger(oBicycleLane.mBicycleFlowRate, 0);
                    FReportImage.AddRowInteger(oBicycleLane.mVehTotalFlowRate, 0);
                    FReportImage.AddRowInteger(oBicycleLane.mBicycleEffGreenTime, 1);

                    // Cross street width is an overridable value, so it is converted with
                    // OverridableToInt. The other widths are passed as they are.
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oBicycleLane.mCrossStreetWidth), nLeg);
                    FReportImage.AddRowInteger(oBicycleLane.mThroughLanesNumber, 0);
                    FReportImage.AddRowInteger(oBicycleLane.mThroughLaneWidth, nLeg);

                    FReportImage.AddRowInteger(oBicycleLane.mBicycleLaneWidth, nLeg);
                    FReportImage.AddRowInteger(oBicycleLane.mStripedParkingWidth, nLeg);
                    FReportImage.AddRowInteger(oBicycleLane.mPavedShoulderWidth, nLeg);

                    // Both yes/no rows always add exactly one string, which keeps the later rows
                    // aligned with their labels.
                    if (oBicycleLane.mCurbIsPresent)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }

                    if (oBicycleLane.mOnStreetParking)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }
                    FReportImage.AddRowInteger(oBicycleLane.mBicycleLaneCapacity, 0);

                    // Delay is scaled by 10 and rounded half away from zero, then passed with 1.
                    // For example, 7.25 becomes 72.5 and then 73, where default banker's rounding
                    // would give 72.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oBicycleLane.mBicycleDelay * 10f), MidpointRounding.AwayFromZero), 1);
                    FReportImage.AddRowString(oBicycleLane.mBicycleCompliance);
                    // The LOS score uses the same pattern at a scale of 100 with 2. For example,
                    // 3.125 becomes 312.5 and then 313.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oBicycleLane.mBicycleLOSScore * 100f), MidpointRounding.AwayFromZero), 2);
                    FReportImage.AddRowString(oBicycleLane.mBicycleLOS);
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling columns is passed on with the elLogOnly level. If that
                // call returns, Render still runs on whatever rows were added before the failure.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM6thBicycle", TExceptionLevel.elLogOnly, "Main");
            }

            FReportImage.Render(FPrintContext, FReportInfo);

            oBicycle = null;
        }

        /// <summary>
        /// Fills and renders the pedestrian report, one column per approach crosswalk, from an
        /// HCM6th_SignalPed computed in a single CalculateHCMPed call.
        /// </summary>
        private void  DoCreateReportHCM6thPed (CoreNode  oCNode, CoreIntersection  node )
        {
            CoreSignal  oRefSignal;
            Int32  nAppLeg, nCol, nLeg ;
            String  sUnit, sUnit2, sUnit3 ;
            HCM6th_Signal_Crosswalk  oCrosswalk ;
            HCM6th_Signal_CrosswalkWaitingArea  oWaitingArea ;
            HCM6th_Signal_Corner  oCorner ;

            FReportImage.clear();
            // As with bicycles, a node that is not a signal leaves the cleared image unrendered.
            if (!(node is CoreSignal  oSignalLocal))
            {
                return;
            }
            oRefSignal = oSignalLocal;

            // Get HCM 6th Signals-Pedestrians parameters
            var  oPed = new HCM6th_SignalPed ();
            // Unlike the bicycle report, there is no separate read step here, so a false result
            // from CalculateHCMPed is the only early exit after the type check.
            if (!oPed.CalculateHCMPed(oRefSignal))
            {
                return;
            }
            
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // Three suffixes are needed because the rows mix lengths, areas and speeds. nLeg again
            // sets the precision of the length rows only.
            if (NetManagerHelper.gNetManager.NetIsMetric())
            {
                sUnit = "(m)";
                sUnit2 = "(sq.m)";
                sUnit3 = "(km/h)";
                nLeg = 2;
            }
            else
            {
                sUnit = "(ft)";
                sUnit2 = "(sq.ft)";
                sUnit3 = "(mph)";
                nLeg = 1;
            }

            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 6th Signals-Pedestrians");
            // The 27 labels here pair one-to-one, in order, with the values added per column in
            // the loop.
            FReportImage.AddRowString("Approach");
            FReportImage.AddRowString("Crosswalk Length " + sUnit);
            FReportImage.AddRowString("Crosswalk Width " + sUnit);
            FReportImage.AddRowString("Total Number of Lanes Crossed");
            FReportImage.AddRowString("Number of Right-Turn Islands");
            FReportImage.AddRowString("Type of Control");
            FReportImage.AddRowString("Corresponding Signal Phase");
            FReportImage.AddRowString("Effective Walk Time (s)");
            FReportImage.AddRowString("Right Corner Size A " + sUnit);
            FReportImage.AddRowString("Right Corner Size B " + sUnit);
            FReportImage.AddRowString("Right Corner Curb Radius " + sUnit);
            FReportImage.AddRowString("Right Corner Total Area " + sUnit2);
            FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
            FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
            FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
            FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
            FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
            FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
            FReportImage.AddRowString("85th percentile speed " + sUnit3);
            FReportImage.AddRowString("Right Corner Area per Ped " + sUnit2);
            FReportImage.AddRowString("Right Corner Quality of Service");
            FReportImage.AddRowString("Ped. Circulation Area " + sUnit2);
            FReportImage.AddRowString("Crosswalk Circulation Code");
            FReportImage.AddRowString("Pedestrian Delay (s/p)");
            FReportImage.AddRowString("Pedestrian Compliance Code");
            FReportImage.AddRowString("Pedestrian Crosswalk Score");
            FReportImage.AddRowString("Pedestrian Crosswalk LOS");
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();

            // This sets up the column count and approach ids for the pedestrian report type, which
            // the loop then walks.
            DoReportSetupColumns(TReportType.rptHCM6thSignalizedPedestrians, default, node);

            // set report content
            try
            {
                for (nCol = 0; nCol < FReportImage.mReportImageColNum; nCol++)
                {
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();
                    nAppLeg = FReportImage.mReportColumnAppId[nCol];
                    // mCrosswalks is indexed by the approach id itself, while the label table
                    // below uses the id minus one.
                    oCrosswalk = oPed.mCrosswalks[nAppLeg];
                    FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[nAppLeg - 1]);
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mCrosswalkLength), nLeg);
                    FReportImage.AddRowInteger(oCrosswalk.mCrosswalkWidth, nLeg);
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mCrossVehLanesNumber), 0);
                    FReportImage.AddRowInteger(oCrosswalk.mRTIslandsNumber, 0);
                    // The control type is used as an index into HCM_PED_CONTROL_STRINGS, so it
                    // must lie within that table's bounds.
                    FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[oCrosswalk.mCrosswalkControlType]);
                    FReportImage.AddRowInteger(oCrosswalk.mCrosswalkPhase, 0);
                    FReportImage.AddRowInteger(oCrosswalk.mEffectiveWalkTime, 1);

                    // The right corner is cast to the HCM 6th corner type to reach its size,
                    // radius, area and flow fields.
                    oCorner = (HCM6th_Signal_Corner)oCrosswalk.mRightCorner;
                    FReportImage.AddRowInteger(oCorner.mCornerSizeA, nLeg);
                    FReportImage.AddRowInteger(oCorner.mCornerSizeB, nLeg);
                    FReportImage.AddRowInteger(oCorner.mCornerRadius, nLeg);
                    // Corner area is overridable and is shown with 2, not nLeg, unlike the corner
                    // lengths above it.
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCorner.mCornerArea), 2);
                    // Waiting area 0 supplies the left-to-right pedestrian flow row and waiting
                    // area 1 the right-to-left row, matching the label order.
                    oWaitingArea = oCrosswalk.mWaitingAreas[0];
                    FReportImage.AddRowInteger(oWaitingArea.mLeavingPedFlow, 0);
                    oWaitingArea = oCrosswalk.mWaitingAreas[1];
                    oCorner = (HCM6th_Signal_Corner)oCrosswalk.mRightCorner;
                    FReportImage.AddRowInteger(oWaitingArea.mLeavingPedFlow, 0);
                    // The sidewalk flow comes from the corner rather than from either waiting
                    // area.
                    FReportImage.AddRowInteger(oCorner.mSidewalkPedFlow, 0);
                    FReportImage.AddRowInteger(oCrosswalk.mWalkExitPermLTurnVehFlow, 0);
                    FReportImage.AddRowInteger(oCrosswalk.mWalkExitPermRTurnVehFlow, 0);
                    FReportImage.AddRowInteger(oCrosswalk.mWalkEnterRTORVehFlow, 0);
                    // The 85th percentile speed is overridable, so it goes through
                    // OverridableToInt and is shown with 0.
                    FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mVeh85thPercentileSpeed), 0);
                    // Area values use the tenfold scaling with 1. For example, 12.5 becomes 125.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCorner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero), 1);
                    // Quality of service, circulation code, compliance code and LOS are written as
                    // text through ToString rather than as numbers.
                    FReportImage.AddRowString(oCorner.mCornerQualityOfService.ToString());
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero), 1);
                    FReportImage.AddRowString(oCrosswalk.mPedCirculationAreaCode.ToString());
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero), 1);
                    FReportImage.AddRowString(oCrosswalk.mPedestrianComplianceCode.ToString());
                    // The crosswalk score is scaled by 100, rounded half away from zero, and
                    // passed with 2, the same as the bicycle LOS score.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
                    FReportImage.AddRowString(oCrosswalk.mPedestrianCrosswalkLOS.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors are passed on with the elLogOnly level and the method name. If that call
                // returns, rendering proceeds with any partly filled columns.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM6thPed", TExceptionLevel.elLogOnly, "Main");
            }
      
            // Rendering happens only after every column has been attempted, so a partial report
            // can still be drawn.
            FReportImage.Render(FPrintContext, FReportInfo);

            oPed = null;
        }
    }
}
