/*
 * Computes HCM 2010 pedestrian results for a signalized node. For each of approaches 1 to 9 it
 * derives crosswalk circulation area, pedestrian delay and compliance, crosswalk score and LOS,
 * and corner circulation area and quality. ReadPedParameters and ReadCrosswalkParameters copy
 * inputs from the node and approach scenarios into the mCrosswalks slots. WritePedParameters and
 * WriteCrosswalkParameters copy edited values back, saving undo and recording a pedestrian change
 * for each altered field. CalculateHCMPed clears results, then rereads inputs, then computes,
 * because clearing replaces each right corner and reading links the corners again. The formulas
 * run in feet: metric values are converted on the way in and converted back when stored.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;


namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Keeps crosswalk inputs and results indexed by approach id; slots 1 to 9 are the ones read,
    /// cleared and calculated, while slot 0 is allocated but not touched by these loops.
    /// </summary>
    public class HCM2010_SignalPed : HCM_Signal_PedBase
    {
        /// <summary>
        /// Share of elderly pedestrians in percent, read from the node scenario; above 20 it lowers
        /// the default walking speed built in SetDefaultAdjustedPedSpeed.
        /// </summary>
        public int mElderlyPedPercent;

        /// <summary>
        /// Upgrade slope in percent; 10 or more takes 3 off the default walking speed value.
        /// </summary>
        public int mUpgradeSlopePercent;

        /// <summary>
        /// Walking speed stored times 10 and divided by 10 before use; it is overridden when the
        /// node scenario holds a nonzero speed, otherwise it is a default from
        /// SetDefaultAdjustedPedSpeed.
        /// </summary>
        public Overridable mHCM2010PedSpeed;

        /// <summary>
        /// Ten slots indexed directly by approach id.
        /// </summary>
        public HCM2010_Signal_Crosswalk[] mCrosswalks = new HCM2010_Signal_Crosswalk[10];

        /// <summary>
        /// Gives every crosswalk slot two waiting areas: index 0 receives the left-corner leaving
        /// flow and index 1 the right-corner leaving flow when ReadCrosswalkParameters fills them.
        /// </summary>
        public HCM2010_SignalPed()
        {
            for (int i = 0; i < mCrosswalks.Length; i++)
                mCrosswalks[i].mWaitingAreas = new HCM2010_Signal_CrosswalkWaitingArea[2];
        }

        /// <summary>
        /// Takes the protected phase of the main-direction lane group on the next approach
        /// clockwise from app_id. Returns 0 when there is no such approach, the approach is null,
        /// or it has no main direction. ReadCrosswalkParameters uses this when the scenario stores
        /// phase 0.
        /// </summary>
        public override int CalculateCrosswalkPhase(TCSignal node, int app_id)
        {
            int num = 0;
            num = node.NextCwApproachId(app_id);
            if (num == 0)
                return 0;
            TCApproach tCApproach = node.mApproachs[num];
            if (tCApproach == null)
                return 0;

            DirectionEnum main_dir = tCApproach.FindMainDirection();
            if (main_dir == DirectionEnum.LN_NONE)
                return 0;
            return tCApproach.lngrps[(int)main_dir].PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
        }

        /// <summary>
        /// Estimates corner area as SizeA × SizeB minus 0.215 × Radius², rounded half away from
        /// zero. For example A = 10, B = 10, R = 10 gives 100 − 21.5 = 78.5, which rounds to 79. On
        /// metric networks that integer is divided by 100 and rounded again, so 79 becomes 1. The
        /// sizes and radius come from this slot's right corner, so they must already be read.
        /// </summary>
        public override int CalculateCrosswalkRightCornerArea(TCNode node, int approach_id)
        {
            int result = 0;
            int num = (int)Math.Round(this.mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA * this.mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB - 0.215 * this.mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius * this.mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius, MidpointRounding.AwayFromZero);
            if (node.mNodeNet.mIsMetric)
                result = (int)Math.Round((double)num / 100.0, MidpointRounding.AwayFromZero);
            else
                result = (int)Math.Round((double)num, MidpointRounding.AwayFromZero);

            return result;
        }

        /// <summary>
        /// Counts the vehicle lanes the crosswalk spans: lanes on this approach's link that are not
        /// right-turn-only, plus the reverse link's main lanes, less lanes added on it by a right
        /// merge. For example 3 + 2 − 1 gives 4. A null approach gives 0.
        /// </summary>
        public override int CalculateCrosswalkVehLanesNumber(TCApproach approach)
        {
            if (approach == null)
                return 0;

            LinkGeometry linkGeometry = approach.mApproachNode.geometry.GetLink(approach.mApproachId);
            LinkGeometry reverseLink = approach.mApproachNode.geometry.GetReverseLink(approach.mApproachId);

            return linkGeometry.NotRTOnlyLanesNumber + reverseLink.LinkMainLanesNumber - reverseLink.MergeRightAddedLanesNumber;
        }

        /// <summary>
        /// Runs the whole pedestrian calculation for the node and writes results into mCrosswalks.
        /// Returns false for a null node, a zero cycle value, or the first closed crosswalk
        /// reached; in that last case, approaches not yet visited keep their cleared results.
        /// </summary>
        public override bool CalculateHCMPed(TCSignal node)
        {
            float num2 = 0f;
            float hCM_AVARAGE_PED_DELAY = 0f;
            float num3 = 0f;
            float num4 = 0f;
            float num5 = 0f;
            float num6 = 0f;
            float num7 = 0f;
            float num8 = 0f;
            float num9 = 0f;
            bool flag = false;
            float num10 = 0f;
            TCApproach arrow_App = null;
            double num11 = 0.0;
            float num12 = 0f;
            float num13 = 0f;
            float num14 = 0f;
            float num15 = 0f;
            float num16 = 0f;
            float num17 = 0f;
            float num18 = 0f;
            double num20 = 0.0;
            float num21 = 0f;
            float num22 = 0f;
            float num23 = 0f;
            float num24 = 0f;
            TCApproach tCApproach = null;
            double num26 = 0.0;
            float num28 = 0f;
            TCTimePlan aTimePlan = null;
            double num29 = 0.0;
            float num30 = 0f;
            float num31 = 0f;
            float num33 = 0f;
            int leavingPedFlow = 0;
            int leavingPedFlow2 = 0;
            int rightCornerSidewalkPedFlow = 0;
            int leavingPedFlow3 = 0;
            int crossingVehFlow = 0;
            float rtorVehFlow = 0f;
            float num34 = 0f;
            float num35 = 0f;
            float num36 = 0f;
            int num37 = 0;
            float num38 = 0f;
            if (node == null)
                return false;
            flag = node.mNodeNet.mIsMetric;
            // The clear must come before the read: it replaces each right corner, and
            // ReadPedParameters then refills the corners and assigns each one as the left corner
            // of the next counterclockwise crosswalk.
            ClearHCM2010PedResults(node);
            ReadPedParameters(node);
            aTimePlan = node.GetTimePlan();
            // This value acts as the cycle length C in every formula below; for example a stored
            // cycle of 900 gives C = 90.
            hCM_AVARAGE_PED_DELAY = (int)Math.Round((double)aTimePlan.timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);
            // A zero C would divide by zero in the per-cycle terms, so the calculation stops here.
            if (hCM_AVARAGE_PED_DELAY == 0f)
                return false;
            for (int i = 1; i <= 9; i++)
            {
                if (node.mApproachs[i] == null)
                    continue;

                tCApproach = node.mApproachs[i];
                // Reverse approach whose entry volume is added to this approach's exit volume to
                // form the crossing vehicle flow.
                arrow_App = tCApproach.ReverseApp();

                ref HCM2010_Signal_Crosswalk mCrosswalk = ref this.mCrosswalks[i];
                
                // The effective walk time is recomputed from the current time plan rather than
                // reused from the read, then divided by 10 to give g.
                mCrosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(aTimePlan, i);
                
                num21 = (float)mCrosswalk.mEffectiveWalkTime / 10f;
                // This check comes after the effective walk time is stored, so that slot is still
                // updated before false is returned.
                if (mCrosswalk.mCrosswalkIsClosed)
                    return false;

                ref HCM2010_Signal_Corner mRightCorner = ref mCrosswalk.mRightCorner.Value;
                // Right-corner waiting area: its hourly leaving flow times C / 3600 is pedestrians
                // per cycle, and num7 is their waiting term per cycle, multiplied by (C − g)² /
                // (2C). For example 360 ped/h with C = 90 and g = 20 gives 9 × 4900 / 180 = 245.
                leavingPedFlow3 = mCrosswalk.mWaitingAreas[1].mLeavingPedFlow;
                num36 = ((float)leavingPedFlow3 * hCM_AVARAGE_PED_DELAY / 3600f);
                num7 = num36 * (hCM_AVARAGE_PED_DELAY - num21) * (hCM_AVARAGE_PED_DELAY - num21) / (2f * hCM_AVARAGE_PED_DELAY);
                
                num37 = mCrosswalk.mWaitingAreas[0].mLeavingPedFlow;
                // Without a right neighbour, the corner carries only this crosswalk's flows. With
                // one, the neighbour's left waiting area adds its own waiting term num8, and its
                // right waiting area adds to the total corner flow.
                if (mRightCorner.mRightApproachId <= 0)
                {
                    leavingPedFlow = 0;
                    num8 = 0f;
                    leavingPedFlow2 = 0;
                }
                else
                {
                    ref HCM2010_Signal_Crosswalk mCrosswalk2 = ref this.mCrosswalks[mRightCorner.mRightApproachId];
                    // This also refreshes the neighbour slot's stored effective walk time as a
                    // side effect.
                    mCrosswalk2.mEffectiveWalkTime = CalculateEffectiveWalkTime(aTimePlan, mRightCorner.mRightApproachId);
                    num24 = (float)mCrosswalk2.mEffectiveWalkTime / 10f;
                    leavingPedFlow = mCrosswalk2.mWaitingAreas[0].mLeavingPedFlow;
                    num8 = (float)leavingPedFlow * hCM_AVARAGE_PED_DELAY / 3600f * (hCM_AVARAGE_PED_DELAY - num24) * (hCM_AVARAGE_PED_DELAY - num24) / (2f * hCM_AVARAGE_PED_DELAY);
                    leavingPedFlow2 = mCrosswalk2.mWaitingAreas[1].mLeavingPedFlow;
                }

                // A zero corner area means the area is computed from the corner sizes. Either way
                // the integer is divided by 100, and on metric networks the squared meter-to-feet
                // factor puts it in square feet.
                if (GrapHelpUnitUnit.OverridableToInt(mRightCorner.mCornerArea) == 0)
                    num11 = CalculateCrosswalkRightCornerArea(node, i) / 100.0;
                else
                    num11 = GrapHelpUnitUnit.OverridableToInt(mRightCorner.mCornerArea) / 100.0;
                if (flag)
                    num11 = num11 * GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET;
                // Corner time-space per cycle: C × area, less the space held by waiting
                // pedestrians, which is HCM_WAITING_PED_AREA times both waiting terms.
                num29 = (double)hCM_AVARAGE_PED_DELAY * num11 - HCM_CommonConstantsBase.HCM_WAITING_PED_AREA * (num7 + num8);
                rightCornerSidewalkPedFlow = mRightCorner.mSidewalkPedFlow;
                // Total pedestrians per cycle using the corner: both waiting areas of this
                // crosswalk, both of the right neighbour, and the sidewalk flow.
                num26 = ((float)(leavingPedFlow2 + leavingPedFlow + num37 + leavingPedFlow3 + rightCornerSidewalkPedFlow) * hCM_AVARAGE_PED_DELAY / 3600f);
                // With no corner flow there is nothing to divide by, so space per pedestrian is 0
                // and quality shows '-'.
                if (num26 == 0.0)
                {
                    num20 = 0.0;
                    mRightCorner.mCornerQualityOfService = '-';
                }
                else
                {
                    num20 = num29 / (HCM_CommonConstantsBase.HCM_AVARAGE_CIRCULATION_TIME * num26);
                    // Quality is graded from the feet value before any metric conversion.
                    mRightCorner.mCornerQualityOfService = this.PedSpaceToCornerQuality(Convert.ToSingle(num20));
                }

                // Only the stored figure is converted back to square meters.
                if (flag)
                    mRightCorner.mCornerCirculationAreaPerPed = Convert.ToSingle(num20 / (GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET));
                else
                    mRightCorner.mCornerCirculationAreaPerPed = Convert.ToSingle(num20);

                // Speed, length and width are divided by 10 and, on metric networks, multiplied by
                // DECIMETER_TO_FEET, so the formulas below always run in feet.
                num15 = (float)GrapHelpUnitUnit.OverridableToInt(this.mHCM2010PedSpeed) / 10f;
                if (flag)
                    num15 = Convert.ToSingle(num15 * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                num9 = (float)GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mCrosswalkLength) / 10f;
                num38 = (float)mCrosswalk.mCrosswalkWidth / 10f;
                if (flag)
                {
                    num9 = Convert.ToSingle(num9 * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    num38 = Convert.ToSingle(num38 * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                // Available crosswalk time-space per cycle: length × width × g.
                float num39 = num9 * num38 * num21;
                num35 = mCrosswalk.mWalkExitPermLTurnVehFlow;
                num34 = mCrosswalk.mWalkExitPermRTurnVehFlow;
                rtorVehFlow = mCrosswalk.mWalkEnterRTORVehFlow;
                // Permitted left- and right-turning vehicles leaving across the walk, counted per
                // cycle. Each takes HCM_VEH_OCCUPIED_PED_SPACE times the width out of the
                // time-space, and num31 is what remains.
                num22 = ((num35 + num34) * hCM_AVARAGE_PED_DELAY / 3600f);
                num30 = HCM_CommonConstantsBase.HCM_VEH_OCCUPIED_PED_SPACE * num22 * num38;
                num31 = num39 - num30;
                // Pedestrians per cycle who arrive during the share (C − g)/C of the cycle and so
                // wait at each end: num2 for the right waiting area and num33 for the left.
                num2 = num36 * (hCM_AVARAGE_PED_DELAY - num21) / hCM_AVARAGE_PED_DELAY;
                num37 = mCrosswalk.mWaitingAreas[0].mLeavingPedFlow;
                num6 = (float)num37 * hCM_AVARAGE_PED_DELAY / 3600f;
                num33 = num6 * (hCM_AVARAGE_PED_DELAY - num21) / hCM_AVARAGE_PED_DELAY;
                // A zero or negative speed skips the crossing-time model and gives a circulation
                // area of 0.
                if (num15 > 0f)
                {
                    float num40;
                    float num41;
                    // Crossing time is 3.2 + L/S plus a platoon term: 2.7 × N / W when the width
                    // exceeds 10 feet, else 0.27 × N. For example L = 48, S = 4, W = 12 and N = 5
                    // give 3.2 + 12 + 1.125 = 16.325 seconds.
                    if (num38 > 10f)
                    {
                        num40 = Convert.ToSingle(3.2 + num9 / num15 + 2.7 * (double)num2 / (double)num38);
                        num41 = Convert.ToSingle(3.2 + num9 / num15 + 2.7 * (double)num33 / (double)num38);
                    }
                    else
                    {
                        num40 = Convert.ToSingle(3.2 + num9 / num15 + 0.27 * (double)num2);
                        num41 = Convert.ToSingle(3.2 + num9 / num15 + 0.27 * (double)num33);
                    }
                    // Total crossing occupancy weights each end's crossing time by its pedestrians
                    // per cycle.
                    num28 = num40 * num36 + num41 * num6;
                    // Remaining time-space that is not positive is replaced by HCM_MINUTE_PED_AREA
                    // before the division.
                    if (num31 <= 0f)
                        num31 = Convert.ToSingle(HCM_CommonConstantsBase.HCM_MINUTE_PED_AREA);

                    // With no crossing occupancy the area is 0, which PedCirculationAreaCode shows
                    // as '-'.
                    if (num28 > 0f)
                        num3 = num31 / num28;
                    else
                        num3 = 0f;
                }
                else
                {
                    num3 = 0f;
                }

                if (flag)
                    mCrosswalk.mPedCirculationArea = Convert.ToSingle(num3 / (GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET));
                else
                    mCrosswalk.mPedCirculationArea = num3;

                // The code is graded on the feet value num3, not on the stored metric figure.
                mCrosswalk.mPedCirculationAreaCode = this.PedCirculationAreaCode(num3);
                // Pedestrian delay is (C − g)² / (2C); for example C = 90 and g = 20 give 4900 /
                // 180 ≈ 27.2 seconds, which PedComplianceByDelayCode rates Fair.
                num10 = (hCM_AVARAGE_PED_DELAY - num21) * (hCM_AVARAGE_PED_DELAY - num21) / (2f * hCM_AVARAGE_PED_DELAY);
                mCrosswalk.mPedestrianDelay = num10;
                mCrosswalk.mPedestrianComplianceCode = this.PedComplianceByDelayCode(num10);
                num4 = (float)GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mCrossVehLanesNumber);
                num17 = (float)mCrosswalk.mRTIslandsNumber;
                // On metric networks the 85th-percentile speed is multiplied by KILOMETER_TO_MILE
                // and rounded.
                if (flag)
                    num14 = Convert.ToSingle(Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mVeh85thPercentileSpeed) * GrapHelpUnitUnit.KILOMETER_TO_MILE), MidpointRounding.AwayFromZero));
                else
                    num14 = (float)GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mVeh85thPercentileSpeed);

                // Crossing vehicle flow: vehicles leaving through this approach plus vehicles
                // entering on the reverse approach.
                crossingVehFlow = tCApproach.ApproachExitVolume(true) + arrow_App.ApproachEntryVolume(true);
                // The score needs at least one crossed lane; otherwise it is 0, which
                // ScoreToPedBykeLOS maps to '-'.
                if (num4 > 0f)
                {
                    // num23 is a quarter of the hourly flow per lane; for example 1200 veh/h over
                    // 4 lanes gives 75.
                    num23 = Convert.ToSingle(0.25 * crossingVehFlow / num4);
                    // Lane term 0.681 × lanes^0.514; 4 lanes give about 1.39.
                    num5 = Convert.ToSingle(0.681 * Math.Pow(num4, 0.514));
                    // The turning term uses RTOR plus permitted left-turn flow divided by 4, and
                    // each right-turn island subtracts 0.0027 × num23 − 0.1946.
                    num18 = Convert.ToSingle(0.00569 * (rtorVehFlow + num35) / 4.0 - num17 * (0.0027 * num23 - 0.1946));
                    num16 = Convert.ToSingle(0.00013 * num23 * num14);
                    // Delay term 0.0401 × ln(delay). A zero delay, reached when g equals C, makes
                    // this negative infinity, so the score is negative infinity and the LOS
                    // becomes '-'.
                    num12 = Convert.ToSingle(0.0401 * Math.Log(num10));
                    // The score is 0.5997 plus the lane, turning, speed and delay terms.
                    num13 = Convert.ToSingle(0.5997 + num5 + num18 + num16 + num12);
                }
                else
                {
                    num13 = 0f;
                }
                
                mCrosswalk.mPedestrianCrosswalkScore = num13;
                mCrosswalk.mPedestrianCrosswalkLOS = ScoreToPedBykeLOS(num13);
            }
            return true;
        }

        /// <summary>
        /// Grades crosswalk circulation area per pedestrian: above 60 is A, above 40 B, above 24 C,
        /// above 15 D, above 8 E, and any positive value up to 8 is F. Zero or negative gives '-'.
        /// </summary>
        public override char PedCirculationAreaCode(float ped_area)
        {
            char result = '-';
            if ((double)ped_area > 60.0)
                result = 'A';
            else if ((double)ped_area > 40.0)
                result = 'B';
            else if ((double)ped_area > 24.0)
                result = 'C';
            else if ((double)ped_area > 15.0)
                result = 'D';
            else if ((double)ped_area > 8.0)
                result = 'E';
            else if ((double)ped_area > 0.0)
                result = 'F';

            return result;
        }

        /// <summary>
        /// Loads the node-level walking inputs, then the crosswalk for each id 1 to 9, and links
        /// neighbouring corners. Returns false only for a null node.
        /// </summary>
        public override bool ReadPedParameters(TCSignal node)
        {
            if (node == null)
                return false;

            int approachId = 0;
            bool flag = node.mNodeNet.mIsMetric;

            // Elderly share and slope are read before the speed because SetDefaultAdjustedPedSpeed
            // depends on them.
            this.mElderlyPedPercent = node.nodeScenario.mCrosswalkElderlyPedPercent;
            this.mUpgradeSlopePercent = node.nodeScenario.mCrosswalkUpgradeSlopePercent;

            // A zero stored speed means no override, so a default is built. A nonzero speed is
            // converted on metric networks and marked overridden.
            if (node.nodeScenario.mNodePedCrosswalkSpeed == 0)
                this.SetDefaultAdjustedPedSpeed(node);
            else if (flag)
                this.mHCM2010PedSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(node.nodeScenario.mNodePedCrosswalkSpeed / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero));
            else
                this.mHCM2010PedSpeed = GrapHelpUnitUnit.OverrideData(node.nodeScenario.mNodePedCrosswalkSpeed);

            approachId = 1;
            while (approachId <= 9)
            {
                // The crosswalk is read first, so the corner about to be shared already holds this
                // approach's values.
                this.ReadCrosswalkParameters(node, approachId);
                int id = node.NextCcwApproachId(approachId);
                if (id > 0)
                {
                    // The next counterclockwise crosswalk's left corner is assigned this
                    // crosswalk's right corner. This right corner then records that neighbour's
                    // id, which CalculateHCMPed uses as its right approach.
                    this.mCrosswalks[id].mLeftCorner = this.mCrosswalks[approachId].mRightCorner;
                    this.mCrosswalks[approachId].mRightCorner.Value.mRightApproachId = id;
                }
                approachId++;
            }

            return true;
        }

        /// <summary>
        /// Writes one crosswalk's edited values back to its approach scenario. Each field is
        /// compared first; only when it differs is undo saved, the field set and NODE_CHANGE_PED
        /// recorded. Returns false for a null node or a missing approach.
        /// </summary>
        public override bool WriteCrosswalkParameters(TCSignal node, int approach_id)
        {
            if (node == null)
                return false;

            TCApproach aAppr = node.GetApproach(approach_id);
            if (aAppr == null)
                return false;

            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            bool isMetric = node.mNodeNet.mIsMetric;
            // The approach's own id is used for indexing from here on.
            approach_id = aAppr.mApproachId;

            ref HCM2010_Signal_Crosswalk mCrosswalk = ref this.mCrosswalks[approach_id];

            aAppr.SetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED, mCrosswalk.mCrosswalkIsClosed);
            // On metric networks the width is multiplied by DECIMETER_TO_FEET and rounded before
            // comparing, the inverse of the read.
            if (isMetric)
                num4 = (int)Math.Round(Convert.ToDouble(mCrosswalk.mCrosswalkWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
            else
                num4 = mCrosswalk.mCrosswalkWidth;

            if (aAppr.approachScenario.mCrosswalkWidth != num4)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkWidth = (ushort)num4;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            // A lane count equal to the computed one is stored as 0, which ReadCrosswalkParameters
            // reads back as "compute". For example, with 4 computed, entering 4 stores 0 and
            // entering 5 stores 5.
            if (GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mCrossVehLanesNumber) == CalculateCrosswalkVehLanesNumber(aAppr))
                num3 = 0;
            else
                num3 = GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mCrossVehLanesNumber);

            if (aAppr.mCrosswalkVehLanesNumber != Convert.ToByte(num3))
            {
                node.SaveForUndo();
                aAppr.mCrosswalkVehLanesNumber = Convert.ToByte(num3);
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkRTIslandsNumber != mCrosswalk.mRTIslandsNumber)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkRTIslandsNumber = Convert.ToByte(mCrosswalk.mRTIslandsNumber);
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkControlType != mCrosswalk.mCrosswalkControlType)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkControlType = Convert.ToByte(mCrosswalk.mCrosswalkControlType);
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkPhase != mCrosswalk.mCrosswalkPhase)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkPhase = (ushort)mCrosswalk.mCrosswalkPhase;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref HCM2010_Signal_CrosswalkWaitingArea mWaitingArea = ref mCrosswalk.mWaitingAreas[0];
            if (aAppr.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != mWaitingArea.mLeavingPedFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)mWaitingArea.mLeavingPedFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref HCM2010_Signal_CrosswalkWaitingArea mWaitingArea2 = ref mCrosswalk.mWaitingAreas[1];
            if (aAppr.approachScenario.mCrosswalkRightCornerLeavingPedFlow != mWaitingArea2.mLeavingPedFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)mWaitingArea2.mLeavingPedFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref HCM2010_Signal_Corner mRightCorner = ref mCrosswalk.mRightCorner.Value;

            if (aAppr.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != mRightCorner.mSidewalkPedFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)mRightCorner.mSidewalkPedFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            // On metric networks, corner sizes and radius are compared against the converted and
            // rounded value; otherwise they are compared directly.
            if (isMetric)
            {
                if ((double)aAppr.approachScenario.mCrosswalkRightCornerSizeA != Math.Round(Convert.ToDouble(mRightCorner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerSizeA = (ushort)Math.Round(Convert.ToDouble(mRightCorner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if ((double)aAppr.approachScenario.mCrosswalkRightCornerSizeB != Math.Round(Convert.ToDouble(mRightCorner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerSizeB = (ushort)Math.Round(Convert.ToDouble(mRightCorner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if ((double)aAppr.approachScenario.mCrosswalkRightCornerRadius != Math.Round(Convert.ToDouble(mRightCorner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerRadius = (ushort)Math.Round(Convert.ToDouble(mRightCorner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }
            }
            else
            {
                if (aAppr.approachScenario.mCrosswalkRightCornerSizeA != mRightCorner.mCornerSizeA)
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerSizeA = (ushort)mRightCorner.mCornerSizeA;
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (aAppr.approachScenario.mCrosswalkRightCornerSizeB != mRightCorner.mCornerSizeB)
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerSizeB = (ushort)mRightCorner.mCornerSizeB;
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (aAppr.approachScenario.mCrosswalkRightCornerRadius != mRightCorner.mCornerRadius)
                {
                    node.SaveForUndo();
                    aAppr.approachScenario.mCrosswalkRightCornerRadius = (ushort)mRightCorner.mCornerRadius;
                    node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }
            }

            // Corner area follows the same rule as the lane count: a value equal to the computed
            // area stores 0. Metric values are scaled by DECIMETER_TO_FEET squared and by 100, the
            // inverse of the read conversion.
            if (GrapHelpUnitUnit.OverridableToInt(mRightCorner.mCornerArea) == CalculateCrosswalkRightCornerArea(node, approach_id))
                num2 = 0;
            else if (isMetric)
                num2 = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mRightCorner.mCornerArea) * GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnitUnit.DECIMETER_TO_FEET * 100.0), MidpointRounding.AwayFromZero);
            else
                num2 = GrapHelpUnitUnit.OverridableToInt(mRightCorner.mCornerArea);

            if (aAppr.approachScenario.mCrosswalkRightCornerArea != num2)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkRightCornerArea = Convert.ToUInt32(num2);
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkExitPermLTurnVehFlow != mCrosswalk.mWalkExitPermLTurnVehFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)mCrosswalk.mWalkExitPermLTurnVehFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkExitPermRTurnVehFlow != mCrosswalk.mWalkExitPermRTurnVehFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)mCrosswalk.mWalkExitPermRTurnVehFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (aAppr.approachScenario.mCrosswalkEnterRTORVehFlow != mCrosswalk.mWalkEnterRTORVehFlow)
            {
                node.SaveForUndo();
                aAppr.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)mCrosswalk.mWalkEnterRTORVehFlow;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            // A speed equal to the approach speed stores 0, so the next read falls back to the
            // approach speed.
            if (GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mVeh85thPercentileSpeed) == aAppr.approachScenario.mApproachSpeed)
                num = 0;
            else if (isMetric)
                num = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mVeh85thPercentileSpeed) * GrapHelpUnitUnit.KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
            else
                num = GrapHelpUnitUnit.OverridableToInt(mCrosswalk.mVeh85thPercentileSpeed);

            if (aAppr.approachScenario.m85thPercentileSpeed != num)
            {
                node.SaveForUndo();
                aAppr.approachScenario.m85thPercentileSpeed = (ushort)num;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            return true;
        }

        /// <summary>
        /// Builds the default walking speed value: 40, or 33 when more than 20 percent are elderly,
        /// less 3 when the slope is 10 percent or more. For example 25 percent elderly on a 12
        /// percent slope gives 30, used as 3.0 after division by 10. On metric networks the value
        /// is converted, and the result is stored as not overridden.
        /// </summary>
        public override void SetDefaultAdjustedPedSpeed(TCNode node)
        {
            int num = 0;

            if (mElderlyPedPercent > 20)
                num = 33;
            else
                num = 40;

            if (mUpgradeSlopePercent >= 10)
                num -= 3;

            if (node.mNodeNet.mIsMetric)
                num = (int)Math.Round(num / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);

            mHCM2010PedSpeed = GrapHelpUnitUnit.IntToOverridable(num);
        }

        /// <summary>
        /// Writes node-level walking inputs back. A speed that is not overridden is stored as 0, so
        /// ReadPedParameters rebuilds the default next time.
        /// </summary>
        public override void WritePedParameters(TCNode node)
        {
            if (node == null)
                return;

            bool flag = node.mNodeNet.mIsMetric;

            int num;
            if (GrapHelpUnitUnit.DataIsOverridden(mHCM2010PedSpeed))
            {
                if (flag)
                    num = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mHCM2010PedSpeed) * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                else
                    num = GrapHelpUnitUnit.OverridableToInt(mHCM2010PedSpeed);
            }
            else
            {
                num = 0;
            }

            if (node.nodeScenario.mNodePedCrosswalkSpeed != num)
            {
                node.SaveForUndo();
                node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)num;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)mElderlyPedPercent;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)mUpgradeSlopePercent;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }
        }
        
        /// <summary>
        /// Returns the effective walk time for one crosswalk in the time plan's units. It is 0 when
        /// the phase lies outside 1 to 32, the phase is missing, or the control type matches none
        /// of the cases.
        /// </summary>
        private int CalculateEffectiveWalkTime(TCTimePlan tp, int approach_id)
        {
            int result = 0;
            result = 0;

            ref HCM2010_Signal_Crosswalk tHCM2010_Signal_Crosswalk = ref this.mCrosswalks[approach_id];

            if (tHCM2010_Signal_Crosswalk.mCrosswalkPhase <= 0 || tHCM2010_Signal_Crosswalk.mCrosswalkPhase > 32)
                return result;

            TCPhase phase = tp.timePlanScenario.mTimePlanPhases[tHCM2010_Signal_Crosswalk.mCrosswalkPhase];

            if (phase == null)
                return result;

            // Actuated and pretimed heads use the walk time plus HCM_WALK_ON_DONT_WALK_TIME.
            // Rest-in-walk uses the max split less yellow, all-red and flashing don't walk, plus
            // that same addition. No signal head uses the max split less yellow and all-red.
            if (tHCM2010_Signal_Crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED || tHCM2010_Signal_Crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_PRETIMED)
                result = phase.mWalkTime + HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
            else if (tHCM2010_Signal_Crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK)
                result = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime - phase.mFlashDontWalkTime + HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
            else if (tHCM2010_Signal_Crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD)
                result = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;

            return result;
        }

        /// <summary>
        /// Rates pedestrian delay: above 30 is Poor, above 10 Fair, any positive value Good, and
        /// zero or less '-'.
        /// </summary>
        public override string PedComplianceByDelayCode(float ped_delay)
        {
            string result = "-";
            if (ped_delay > 30.0)
                result = "Poor";
            else if (ped_delay > 10.0)
                result = "Fair";
            else if (ped_delay > 0.0)
                result = "Good";

            return result;
        }

        /// <summary>
        /// Uses the same thresholds as PedCirculationAreaCode, except that any space of 8 or less,
        /// including zero and negative values, is graded F rather than '-'.
        /// </summary>
        public override char PedSpaceToCornerQuality(float ped_space)
        {
            char result = 'F';
            if ((double)ped_space > 60.0)
                result = 'A';
            else if ((double)ped_space > 40.0)
                result = 'B';
            else if ((double)ped_space > 24.0)
                result = 'C';
            else if ((double)ped_space > 15.0)
                result = 'D';
            else if ((double)ped_space > 8.0)
                result = 'E';

            return result;
        }
        
        /// <summary>
        /// Copies one approach's crosswalk inputs into its slot, converting values on metric
        /// networks and turning stored zeros into computed defaults. Returns false when the
        /// approach is missing.
        /// </summary>
        private bool ReadCrosswalkParameters(TCSignal node, int app_id)
        {
            // Crosswalk length comes from mHCM2010CrosswalkWidthInFeet. When that is not positive,
            // the link's stop bar length is used and written back into the scenario, so later
            // reads reuse it. The result is marked overridden only when the user-changed flag is
            // set.
            ReadCrosswalkParameters_GetCrosswalkLength GetCrosswalkLength = delegate(TCSignal aNode, TCApproach aApproach)
            {
                float num = 0f;
                int num8;
                if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet <= 0f)
                {
                    num8 = aNode.geometry.GetLink(aApproach.mApproachId).GetStopBarLength();

                    aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet = num8;
                    num = (float)num8;
                    if (node.mNodeNet.mIsMetric)
                        num = Convert.ToSingle(num / GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                else
                {
                    num = aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet;
                    if (node.mNodeNet.mIsMetric)
                        num = Convert.ToSingle(num / GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthChangedByUser)
                    return GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(num), MidpointRounding.AwayFromZero));

                return GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(num), MidpointRounding.AwayFromZero));
            };

            TCApproach aAppr = node.GetApproach(app_id);
            if (aAppr == null)
                return false;

            int approachId = 0;
            bool isMetric = node.mNodeNet.mIsMetric;
            TCTimePlan aTimePlan = null;

            approachId = aAppr.mApproachId;

            // Fields are filled in order: phase and control type come before the effective walk
            // time, and corner sizes and radius before the corner area, because those calls read
            // them from this slot.
            ref HCM2010_Signal_Crosswalk crosswalk = ref this.mCrosswalks[approachId];

            crosswalk.mCrosswalkIsClosed = aAppr.GetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);
            crosswalk.mCrosswalkLength = GetCrosswalkLength(node, aAppr);

            // A zero width selects HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F, which is converted on metric
            // networks.
            if (aAppr.approachScenario.mCrosswalkWidth == 0)
                crosswalk.mCrosswalkWidth = isMetric ? (int)Math.Round(HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero) : HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F;
            else if (isMetric)
                crosswalk.mCrosswalkWidth = (int)Math.Round((float)aAppr.approachScenario.mCrosswalkWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            else
                crosswalk.mCrosswalkWidth = aAppr.approachScenario.mCrosswalkWidth;

            // A zero stored lane count means not overridden, so the computed count is used; a
            // nonzero count is marked overridden.
            if (aAppr.mCrosswalkVehLanesNumber == 0)
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.IntToOverridable(this.CalculateCrosswalkVehLanesNumber(aAppr));
            else
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(aAppr.mCrosswalkVehLanesNumber);

            crosswalk.mRTIslandsNumber = aAppr.approachScenario.mCrosswalkRTIslandsNumber;
            crosswalk.mCrosswalkControlType = aAppr.approachScenario.mCrosswalkControlType;

            // A zero stored phase means the phase is derived with CalculateCrosswalkPhase.
            if (aAppr.approachScenario.mCrosswalkPhase == 0)
                crosswalk.mCrosswalkPhase = this.CalculateCrosswalkPhase(node, app_id);
            else
                crosswalk.mCrosswalkPhase = aAppr.approachScenario.mCrosswalkPhase;

            aTimePlan = node.GetTimePlan();
            crosswalk.mEffectiveWalkTime = this.CalculateEffectiveWalkTime(aTimePlan, app_id);

            crosswalk.mWaitingAreas[0].mLeavingPedFlow = aAppr.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;
            crosswalk.mWaitingAreas[1].mLeavingPedFlow = aAppr.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

            ref HCM2010_Signal_Corner mRightCorner = ref crosswalk.mRightCorner.Value;

            mRightCorner.mSidewalkPedFlow = aAppr.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;
            // Zero sizes fall back to HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F, and both stored and
            // default sizes are converted on metric networks.
            if (aAppr.approachScenario.mCrosswalkRightCornerSizeA == 0)
                mRightCorner.mCornerSizeA = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                mRightCorner.mCornerSizeA = aAppr.approachScenario.mCrosswalkRightCornerSizeA;

            if (isMetric)
                mRightCorner.mCornerSizeA = (int)Math.Round(mRightCorner.mCornerSizeA / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);

            if (aAppr.approachScenario.mCrosswalkRightCornerSizeB == 0)
                mRightCorner.mCornerSizeB = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                mRightCorner.mCornerSizeB = aAppr.approachScenario.mCrosswalkRightCornerSizeB;

            if (isMetric)
                mRightCorner.mCornerSizeB = (int)Math.Round(mRightCorner.mCornerSizeB / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);

            if (isMetric)
                mRightCorner.mCornerRadius = (int)Math.Round(aAppr.approachScenario.mCrosswalkRightCornerRadius / GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            else
                mRightCorner.mCornerRadius = aAppr.approachScenario.mCrosswalkRightCornerRadius;

            // A zero stored area uses the area computed from the sizes just read and stays not
            // overridden; a nonzero area is converted and marked overridden.
            if (aAppr.approachScenario.mCrosswalkRightCornerArea == 0)
                mRightCorner.mCornerArea = GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkRightCornerArea(node, approachId));
            else if (isMetric)
                mRightCorner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)Math.Round(aAppr.approachScenario.mCrosswalkRightCornerArea / (100.0 * GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
            else
                mRightCorner.mCornerArea = GrapHelpUnitUnit.OverrideData(Convert.ToInt32(aAppr.approachScenario.mCrosswalkRightCornerArea));

            crosswalk.mWalkExitPermLTurnVehFlow = aAppr.approachScenario.mCrosswalkExitPermLTurnVehFlow;
            crosswalk.mWalkExitPermRTurnVehFlow = aAppr.approachScenario.mCrosswalkExitPermRTurnVehFlow;
            crosswalk.mWalkEnterRTORVehFlow = aAppr.approachScenario.mCrosswalkEnterRTORVehFlow;

            // A zero 85th-percentile speed falls back to the approach speed and is not overridden.
            if (aAppr.approachScenario.m85thPercentileSpeed == 0)
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(aAppr.approachScenario.mApproachSpeed);
            else if (isMetric)
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(aAppr.approachScenario.m85thPercentileSpeed / GrapHelpUnitUnit.KILOMETER_TO_MILE, MidpointRounding.AwayFromZero));
            else
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(aAppr.approachScenario.m85thPercentileSpeed);

            return true;
        }

        /// <summary>
        /// Maps a crosswalk score to LOS: above 5 is F, above 4.25 E, above 3.5 D, above 2.75 C,
        /// above 2 B, and any positive value A. Zero, negative or NaN scores fall through to '-'.
        /// </summary>
        public override char ScoreToPedBykeLOS(float score)
        {
            char result = '-';
            if ((double)score > 5.0)
                result = 'F';
            else if ((double)score > 4.25)
                result = 'E';
            else if ((double)score > 3.5)
                result = 'D';
            else if ((double)score > 2.75)
                result = 'C';
            else if ((double)score > 2.0)
                result = 'B';
            else if ((double)score > 0.0)
                result = 'A';

            return result;
        }
        
        /// <summary>
        /// Resets the result fields of slots 1 to 9 and gives each a new HCM2010_Signal_Corner_Ptr
        /// for its right corner. Left corners keep their previous value until ReadPedParameters
        /// assigns them again.
        /// </summary>
        private void ClearHCM2010PedResults(TCSignal node)
        {
            if (node == null)
                return;

            for (int approach_id = 1; approach_id <= 9; approach_id++)
            {
                ref HCM2010_Signal_Crosswalk tHCM2010_Signal_Crosswalk = ref this.mCrosswalks[approach_id];
                tHCM2010_Signal_Crosswalk.mPedCirculationArea = 0f;
                tHCM2010_Signal_Crosswalk.mPedCirculationAreaCode = '-';
                tHCM2010_Signal_Crosswalk.mPedestrianDelay = 0f;
                tHCM2010_Signal_Crosswalk.mPedestrianComplianceCode = "-";
                tHCM2010_Signal_Crosswalk.mPedestrianCrosswalkScore = 0f;
                tHCM2010_Signal_Crosswalk.mPedestrianCrosswalkLOS = '-';
                tHCM2010_Signal_Crosswalk.mRightCorner = new HCM2010_Signal_Corner_Ptr();
                ref HCM2010_Signal_Corner tHCM2010_Signal_Corner = ref tHCM2010_Signal_Crosswalk.mRightCorner.Value;
                tHCM2010_Signal_Corner.mCornerCirculationAreaPerPed = 0f;
                tHCM2010_Signal_Corner.mCornerQualityOfService = '-';
            }
        }

        /// <summary>
        /// Signature of the local length reader used in ReadCrosswalkParameters.
        /// </summary>
        private delegate Overridable ReadCrosswalkParameters_GetCrosswalkLength(TCSignal aNode, TCApproach aApproach);
    }
}
