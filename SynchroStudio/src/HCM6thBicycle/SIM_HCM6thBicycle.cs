/*
 * Computes bicycle lane capacity, delay, compliance and a level-of-service score for each approach
 * of a signalized node, using a table of per-approach lane records indexed by approach id 1 to 9.
 * ReadBikeParameters must run first: it sets the saturation flow rate and fills each record's
 * inputs from the scenario, converting widths on metric networks. CalculateHCM6thBicycle then
 * clears the output fields and derives results from those inputs plus lane group timing and
 * volumes. WriteBikeLaneParameters copies the record's inputs back to the approach, reversing the
 * metric conversion.
 */
using System;
using GrapHelpUnit;
using Math = Ispirer.AdditionalClasses.Mathematics;
using LinkUnit;
using NetManagerUnit;
using SignalUnit;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;

namespace HCM6thBicycle
{ 
public class SIM_HCM6thBicycle
{
    /// <summary>
    /// Set by ReadBikeParameters, either from the node's value or from the default when that value
    /// is 0, and read by CalculateHCM6thBicycle, so the read must come first.
    /// </summary>
    public SIM_Overridable mBicyclesSaturationFlowRate;
    /// <summary>
    /// Indexed directly by approach id, and the loops only visit slots 1 to 9. Writes through ref
    /// locals go straight into these slots, so values carry over between the read, calculate and
    /// write steps.
    /// </summary>
    public HCM6th_SIM_BicycleLane[] mBicycleLanes = new HCM6th_SIM_BicycleLane[10];

    /*----------------------------------------------------------------------------------------------
    '
    ' Function - Returns the bike compliance based on bike delay
    '
    ' \param bike_delay - the delay of the bike, float
    ' 
    ' \returns string
    '
    '----------------------------------------------------------------------------------------------*/
    private string BikeComplianceByDelay(float bike_delay)
    {
        // Bands use strict greater-than: exactly 30 s is Fair, exactly 10 s is Good, and a delay
        // of 0 or less keeps the dash.
        String compliance = "-";

        if (bike_delay > 30.0)
        {
            compliance = "Poor";
        }
        else if (bike_delay > 10.0)
        {
            compliance = "Fair";
        }
        else if (bike_delay > 0.0)
        {
            compliance = "Good";
        }
        return compliance;
    }

    /*----------------------------------------------------------------------------------------------
    '
    ' Function - READS BIKE LANE PARAMETERS FROM THE SYNCHRO SCENARIO AND STORES THEM IN MBICYCLELANES ARRAY
    '
    ' \param TLink - link   the TLink pointer for the link we are analyzing
    ' \return void
    '----------------------------------------------------------------------------------------------*/
    private void ReadBikeLaneParameters(TLink link)
    {
        int approach_id;
        TCApproach approach;
        DelayInfo delays = new DelayInfo();
        DirectionEnum direction = DirectionEnum.LN_NONE;
        Boolean metric = NetManagerUnitUnit.gNetManager.NetIsMetric();

        if (link == null)
        {
            return;
        }
        approach_id = link.mLinkApproachId;
        approach = link.mLinkApproach;

        // Only the lane group of the approach's main direction is used; with no main direction or
        // no lane group, the slot is left as it was.
        direction = link.mLinkApproach.FindMainDirection();

        if ((direction == DirectionEnum.LN_NONE))
        {
            return;
        }

        TSLaneGroup lanegroup = (TSLaneGroup)link.mLinkApproach.lngrps[(int)direction];
        if (lanegroup == null)
        {
            return;
        }
        // The link's approach id indexes the slot directly, so it must fall within the table's 10
        // slots.
        ref HCM6th_SIM_BicycleLane apLane = ref mBicycleLanes[approach_id];

        // CalcVCRatioAct fills delays, and gr10 is stored rounded in its own tenths; the
        // calculation divides it by 10 to get seconds.
        lanegroup.CalcVCRatioAct(ref delays);
        apLane.mBicycleEffGreenTime = (int)Math.RoundPascal(delays.gr10, 0);
        apLane.mBicycleFlowRate = (int)approach.approachScenario.mBicycleFlowRate;
        // Exit volume and lane count are read here, but CalculateHCM6thBicycle reads them again
        // and overwrites them.
        apLane.mVehTotalFlowRate = approach.ApproachExitVolume(true);
        apLane.mThroughLanesNumber = lanegroup.mLaneGroupLanesNumber;


        if (metric)
        {
            // Lane width is kept in tenths: it is scaled by 10 here and divided by 10 in the
            // calculation.
            apLane.mThroughLaneWidth = lanegroup.mLaneWidth * 10;
        }
        else
        {
            apLane.mThroughLaneWidth = lanegroup.mLaneWidth * 10;
        }

        if (metric)
        {
            // On metric networks each stored width is divided by DECIMETER_TO_FEET and rounded;
            // WriteBikeLaneParameters multiplies by the same constant to store it back, and the
            // calculation multiplies again before scoring.
            apLane.mBicycleLaneWidth = (int)Math.RoundPascal(approach.approachScenario.mBicycleLaneWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET);
            apLane.mStripedParkingWidth = (int)Math.RoundPascal(approach.approachScenario.mStripedParkingWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET);
            apLane.mPavedShoulderWidth = (int)Math.RoundPascal(approach.approachScenario.mBicyclePavedShoulderWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET);
        }
        else
        {
            apLane.mBicycleLaneWidth = (int)approach.approachScenario.mBicycleLaneWidth;
            apLane.mStripedParkingWidth = (int)approach.approachScenario.mStripedParkingWidth;
            apLane.mPavedShoulderWidth = (int)approach.approachScenario.mBicyclePavedShoulderWidth;
        }

        // Curb presence later takes 1.5 off the paved shoulder width, and the parking flag keeps
        // the striped parking width out of the outside width sum.
        apLane.mCurbIsPresent = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
        apLane.mOnStreetParking = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
    }

    /*-------------------------------------------------------------------------------------------
    '
    '  Function - Converts float score to a bicycle LOS letter
    '
    '  \param float   the score - calculated bicycle score
    '  \return char
    '-------------------------------------------------------------------------------------------*/
    private char ScoreToBicycleLOS(float score)
    {
        // Letters run from A to F in one-point bands: exactly 5.5 gives E, exactly 1.5 gives A,
        // and a score of 0 or below returns the dash.
        char LOS = '-';

        if (score > 5.5)
        {
            LOS = 'F';
        }
        else if (score > 4.5)
        {
            LOS = 'E';
        }
        else if (score > 3.5)
        {
            LOS = 'D';
        }
        else if (score > 2.5)
        {
            LOS = 'C';
        }
        else if (score > 1.5)
        {
            LOS = 'B';
        }
        else if (score > 0)
        {
            LOS = 'A';
        }

        return LOS;
    }

    /*-------------------------------------------------------------------------------------------
    ''
    ' sub - Clears all the calculated HCM6th results - before each  calculation
    '-------------------------------------------------------------------------------------------*/
    private void ClearHCM6thBicycleResults(TSignalized node)
    {

        if (node == null)
        {
            return;
        }
        // Only output fields are reset; the inputs read by ReadBikeParameters stay, so the
        // calculation can reuse them.
        for (int approach_id = 1; approach_id <= 9; approach_id++)
        {
            ref HCM6th_SIM_BicycleLane apLane = ref mBicycleLanes[approach_id];
            apLane.mBicycleLaneCapacity = 0;
            apLane.mBicycleDelay = 0f;
            apLane.mBicycleCompliance = String.Empty;
            apLane.mBicycleLOSScore = 0f;
            apLane.mBicycleLOS = String.Empty;
        }
    }

    /*-------------------------------------------------------------------------------------------
    '
    '   Function - Calculate bike lane parameters for a bike lanegroup, use HCM6th analytical methodology
    '
    '   \param TSignalized   node
    '   \return Boolean
    '------------------------------------------------------------------------------------------*/
    public Boolean CalculateHCM6thBicycle(TSignalized node)
    {
        DirectionEnum direction = DirectionEnum.LN_NONE;
        TSLaneGroup lanegroup;
        TLink link;

        float BkDelay;
        float CycleLength;
        float Gs;
        float EffBkGT;
        int approach_id;
        DelayInfo delays = new DelayInfo();
        float LSkew;
        float LVol;
        float BLOSscore;
        int iBV;
        int iNt;
        float BWsv;
        float BWct;
        float BWlb;
        float BWopb;
        float BWpshb;
        float BWsho;
        float BWsob;
        float SaturationFlowRate;

        if (node == null)
        {
            return false;
        }

        // Results are cleared before the cycle check, so a false return for a zero cycle still
        // leaves cleared outputs.
        ClearHCM6thBicycleResults(node);
        // The cycle is stored in tenths of seconds; a stored 5 gives 0.5 s, which truncates to 0
        // and makes the method return false.
        CycleLength = node.mTCNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10f;

        if ((int)CycleLength == 0)
        {
            return false;
        }

        // Unwraps the rate stored by ReadBikeParameters, which must therefore have run on this
        // node first.
        SaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(mBicyclesSaturationFlowRate);

        for (approach_id = 1; approach_id <= 9; approach_id++)
        {
            if (node.mNodeLinks[approach_id] != null)
            {
                link = node.mNodeLinks[approach_id];
                ref HCM6th_SIM_BicycleLane apLane = ref mBicycleLanes[approach_id];

                // This is the same main-direction lane group that ReadBikeLaneParameters used, so
                // inputs and results refer to one lane group.
                direction = link.mLinkApproach.FindMainDirection();

                if (direction != DirectionEnum.LN_NONE)
                {
                    lanegroup = (TSLaneGroup)link.mLinkApproach.lngrps[(int)direction];
                    if (lanegroup != null)
                    {
                        lanegroup.CalcVCRatioAct(ref delays);
                        // Gs is the effective green in seconds.
                        Gs = (float)(delays.gr10 / 10.0);

                        // Stored in tenths of seconds, unlike Gs.
                        apLane.mBicycleEffGreenTime = (int)Math.RoundPascal(delays.gr10);

                        // EffBkGT holds the lane capacity, which is saturation flow times g/C.
                        // Example: 2000 × 40 / 100 = 800.
                        EffBkGT = SaturationFlowRate * Gs / CycleLength;

                        apLane.mBicycleLaneCapacity = (int)Math.RoundPascal(Convert.ToDouble(EffBkGT));

                        // With zero capacity the delay and score steps are skipped, and the
                        // cleared values remain.
                        if (EffBkGT != 0f)
                        {
                            // The bicycle flow rate comes from the slot that ReadBikeParameters
                            // filled.
                            iBV = mBicycleLanes[approach_id].mBicycleFlowRate;
                            // Uniform delay is 0.5 C (1 − g/C)² / (1 − min(v/c, 1) g/C). Example
                            // with C = 100, g = 40, capacity 800 and 200 bicycles: 0.5 × 100 ×
                            // 0.36 / (1 − 0.25 × 0.4) = 18 / 0.9 = 20 s, which rates Fair. Capping
                            // v/c at 1 keeps the denominator at or above 1 − g/C.
                            BkDelay = 0.5f * CycleLength * (1 - Gs / CycleLength) * (1 - Gs / CycleLength) / (1 - Math.PMinFloat(iBV / EffBkGT, 1f) * Gs / CycleLength);
                            apLane.mBicycleDelay = BkDelay;
                            apLane.mBicycleCompliance = BikeComplianceByDelay(BkDelay);

                            // Widths are held in tenths, so each one is divided by 10.
                            BWsv = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(apLane.mCrossStreetWidth) / 10.0f;
                            BWct = apLane.mThroughLaneWidth / 10.0f;
                            BWlb = apLane.mBicycleLaneWidth / 10.0f;
                            BWopb = apLane.mStripedParkingWidth / 10.0f;
                            BWpshb = apLane.mPavedShoulderWidth / 10.0f;

                            // On metric networks each width is multiplied by DECIMETER_TO_FEET,
                            // which undoes the division made when the values were read.
                            if (((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
                            {
                                BWsv = (float)(BWsv * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                BWct = (float)(BWct * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                BWlb = (float)(BWlb * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                BWopb = (float)(BWopb * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                BWpshb = (float)(BWpshb * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                            }

                            // With a curb, 1.5 is taken off the shoulder width and the result is
                            // floored at 0; for example, 4.0 becomes 2.5 and 1.0 becomes 0.
                            if (apLane.mCurbIsPresent)
                                BWsho = (float)(Math.PMaxDouble(BWpshb - 1.5, 0.0));
                            else
                                BWsho = BWpshb;

                            // The outside width adds the through lane, bike lane and shoulder
                            // widths; striped parking width counts only when on-street parking is
                            // not flagged.
                            if (apLane.mOnStreetParking)
                                BWsob = BWct + BWlb + BWsho;
                            else
                                BWsob = BWct + BWlb + BWsho + BWopb;

                            // A wider cross street raises the score, and a wider outside width
                            // lowers it.
                            LSkew = 0.0153f * BWsv - 0.2144f * BWsob;

                            //Lets consider all throgh vehicles(including LT and RT. for accurate bicycle score; we take total exit volume for the approach
                            int throughvolume = link.mLinkApproach.ApproachExitVolume(true);
                            apLane.mVehTotalFlowRate = throughvolume;

                            // The lane count divides the volume term and comes from the same lane
                            // group.
                            iNt = lanegroup.mLaneGroupLanesNumber;
                            apLane.mThroughLanesNumber = iNt;

                            // This is volume per lane with 4 × lanes as the divisor. Example: 800
                            // vehicles on 2 lanes gives 0.0066 × 800 / 8 = 0.66.
                            LVol = 0.0066f * throughvolume / (4 * iNt);

                            // Example: cross street 60, through lane 12, bike lane 5, no shoulder
                            // and parking flagged give BWsob 17 and LSkew 0.918 − 3.645 = −2.727;
                            // with LVol 0.66 the score is 2.066, which is LOS B.
                            BLOSscore = 4.1324f + LSkew + LVol;
                            apLane.mBicycleLOSScore = BLOSscore;

                            apLane.mBicycleLOS = ScoreToBicycleLOS(BLOSscore).ToString();
                        }
                    }
                }
            }
        }
        // Returns true whenever the cycle is usable, even if no approach produced results.
        return true;
    }

    /*----------------------------------------------------------------------------------------------
    '
    ' Function - READ BIKE PARAMETERS FROM THE SYNCHRO SCENARIO AND STORES THEM INTO MBYCLELANES ARRAY
    '
    ' Returns - if true the reading succeeded
    '
    '----------------------------------------------------------------------------------------------*/
    public Boolean ReadBikeParameters(TSignalized node)
    {
        if (node == null)
        {
            return false;
        }
        TLink link;

        Boolean metric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
        // A node value of 0 means none is set, so the default is wrapped as non-overridden data;
        // any other value is wrapped as overridden data.
        if (node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
        {
            mBicyclesSaturationFlowRate = GrapHelpUnitUnit.IntToOverridable(HCM6thBicycleUnit.HCM6th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
        }
        else
        {
            mBicyclesSaturationFlowRate = GrapHelpUnitUnit.OverrideData(node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate);
        }

        for (int approach_id = 1; approach_id <= 9; approach_id++)
        {
            link = node.GetLink(approach_id);

            if (link != null)
            {
                ReadBikeLaneParameters(link);

                // A nonzero stored width is user data and is kept as overridden; 0 falls back to
                // the computed default. WriteBikeLaneParameters stores 0 for a non-overridden
                // width, so the round trip keeps the default computed.
                if (link.mLinkApproach.mBicycleCrossStreetWidth != 0)
                {
                    if (metric)
                    {
                        // Metric values are divided by DECIMETER_TO_FEET and rounded, as for the
                        // other widths.
                        mBicycleLanes[approach_id].mCrossStreetWidth = GrapHelpUnitUnit.OverrideData((int)Math.RoundPascal((link.mLinkApproach.mBicycleCrossStreetWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET)));
                    }
                    else
                    {
                        mBicycleLanes[approach_id].mCrossStreetWidth = GrapHelpUnitUnit.OverrideData(link.mLinkApproach.mBicycleCrossStreetWidth);
                    }
                }
                else
                {
                    mBicycleLanes[approach_id].mCrossStreetWidth = GrapHelpUnitUnit.IntToOverridable(GetCrossStreetWidth(node, approach_id));
                }
            }
        }
        // Returns true for any non-null node, whether or not any links were found.
        return true;
    }

    /*----------------------------------------------------------------------------------------------
   '
   ' Function - Gets the bike lane cross street width for the given link
   '
   ' \param node TSignalized node
   ' \param approach_id approach id of the bike lanegroup
   '
   '----------------------------------------------------------------------------------------------*/
    public int GetCrossStreetWidth(TSignalized node, int approach_id)
    {
        // The default width is the stop bar length of the next approach counter-clockwise; a
        // missing link or a neighbour id of 0 yields 0.
        if ((node.GetLink((int)approach_id) == null))
            return 0;

        int next_ccw_id = node.NextCcwApproachId(approach_id);

        if (next_ccw_id == 0)
        {
            return 0; // there is no next link to the ccw
        }

        TLink next_ccw_link = node.GetLink(next_ccw_id);

        if (next_ccw_link == null)
        {
            return 0; // there is no next link to the ccw
        }

        // The length is cast to int with no metric conversion.
        return (int)next_ccw_link.GetStopBarLength();
    }

    /*----------------------------------------------------------------------------------------------
    '
    ' Function - WRITE BIKE LANE PARAMETERS
    '
    '----------------------------------------------------------------------------------------------*/
    public void WriteBikeLaneParameters(TLink link)
    {
        if (link == null)
        {
            return;
        }
        int approach_id;
        TCApproach approach;
        Boolean metric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();

        approach_id = link.mLinkApproachId;
        approach = link.mLinkApproach;

        // Copies the slot back to the approach, casting each value to ushort.
        ref HCM6th_SIM_BicycleLane apLane = ref mBicycleLanes[approach_id];
        approach.approachScenario.mBicycleFlowRate = (ushort)apLane.mBicycleFlowRate;

        if (metric)
        {
            // On metric networks each width is multiplied by DECIMETER_TO_FEET and rounded,
            // reversing the division in ReadBikeLaneParameters.
            approach.approachScenario.mBicycleLaneWidth = (ushort)Math.RoundPascal(Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * apLane.mBicycleLaneWidth));
            approach.approachScenario.mStripedParkingWidth = (ushort)Math.RoundPascal(Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * apLane.mStripedParkingWidth));
            approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)Math.RoundPascal(Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * apLane.mPavedShoulderWidth));
        }
        else
        {
            approach.approachScenario.mBicycleLaneWidth = (ushort)apLane.mBicycleLaneWidth;
            approach.approachScenario.mStripedParkingWidth = (ushort)apLane.mStripedParkingWidth;
            approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)apLane.mPavedShoulderWidth;
        }

        approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT, apLane.mCurbIsPresent);
        approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED, apLane.mOnStreetParking);

        // Only an overridden cross street width is stored; otherwise 0 is written, so the next
        // read recomputes it from the neighbouring stop bar.
        if (GrapHelpUnitUnit.DataIsOverridden(apLane.mCrossStreetWidth))
        {
            if (metric)
            {
                approach.mBicycleCrossStreetWidth = (ushort)Math.RoundPascal(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(apLane.mCrossStreetWidth) * GrapHelpUnitUnit.DECIMETER_TO_FEET));
            }
            else
            {
                approach.mBicycleCrossStreetWidth = (ushort)GrapHelpUnitUnit.OverridableToInt(apLane.mCrossStreetWidth);
            }
        }
        else
        {
            approach.mBicycleCrossStreetWidth = 0;
        }
    }
}
}
