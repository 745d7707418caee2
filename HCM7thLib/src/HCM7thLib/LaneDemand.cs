/*
 * Computes three results from lane, volume, capacity and signal-timer arrays shared across the
 * partial class: queue spillback times for the movements entering a downstream intersection, extra
 * delay for through traffic at an access point, and a per-timer time to first blockage. Each
 * method takes ref object arguments, converts them to integers and reads arrays that must already
 * be filled for the same segment or intersection. Results go into class arrays (SegSpillbackTimeN,
 * SegSpillbackTimeSharedN, AcPtProbInsideLaneBlocked, AcPtThruDelayH, TimerTimeToFirstBlk);
 * ComputeSpillbackTime also returns its minimum through SpillbackTime. The value 999 marks a time
 * that cannot be computed, and the three methods do not call one another.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib {
    public partial class HCM : GlobalConstants {

        /// <summary>
        /// Finds how long until the queues of the thru, left and right movements at the downstream
        /// intersection fill their storage. It keeps the smallest thru or shared-lane time in
        /// SpillbackTime. Per-movement times go to SegSpillbackTimeN and shared-lane times go to
        /// SegSpillbackTimeSharedN.
        /// </summary>
        public void ComputeSpillbackTime(ref object segNo, ref object upInt, ref object dwnInt, ref object mLeft, ref object mThru, ref object mRight, ref object SpillbackTime) {
            // compute spillback time from one movement
            int k;
            // Direction index k is 1 when the segment number equals upInt and 2 otherwise. It
            // selects the column of SegThruLanes and SegAdjustedLength.
            if (Operators.ConditionalCompareObjectEqual(segNo, upInt, false)) {
                k = 1;
            }
            else {
                k = 2;
            }
            int seg = Conversions.ToInteger(segNo);
            var numberOfThruLanes = this.SegThruLanes[seg, k];
            // k is boxed because getEffStoredVehLength takes ref object. It is read back
            // afterwards, so any change made by that call also steers the SegAdjustedLength lookup
            // below.
            object dirObj = k;
            var storedVehLength = this.getEffStoredVehLength(ref segNo, ref dirObj, ref dwnInt, ref mThru);
            k = Conversions.ToInteger(dirObj);
            int dwn = Conversions.ToInteger(dwnInt);
            int left = Conversions.ToInteger(mLeft);
            int thru = Conversions.ToInteger(mThru);
            int right = Conversions.ToInteger(mRight);

            float portionLeftsInsideLane;
            // Left turns are counted as taking part of the thru lanes only when the left movement
            // has no lanes of its own. Their share then comes from the timer that serves the left
            // movement; otherwise it is 0. Right turns are handled the same way below.
            if (this.IntLanesN[dwn, left] == 0) {
                portionLeftsInsideLane = this.TimerPortionLeftsInsideLane[dwn, this.getTimerNo(ref dwnInt, ref mLeft)];
            }
            else {
                portionLeftsInsideLane = 0f;
            }

            float portionRightsOutsideLane;
            if (this.IntLanesN[dwn, right] == 0) {
                portionRightsOutsideLane = this.TimerPortionRightsOutsideLane[dwn, this.getTimerNo(ref dwnInt, ref mRight)];
            }
            else {
                portionRightsOutsideLane = 0f;
            }


            // SpillbackTime starts at 999 and only ever decreases. A result of 999 therefore means
            // no movement had demand exceeding capacity by more than 1.
            SpillbackTime = 999; // large value used for undefined situation
            // The arrays are sized seg+1 by 19 so they can be indexed directly by segment and
            // movement number up to 18. Only row seg is filled.
            float[,] tmpQueue = new float[seg + 1, 19];
            float[,] basicBayLength = new float[seg + 1, 19];
            float equivalentStoredVehToComputeTime;
            float tmpSegQueToOverflow;
            float tmpSegInboundVolOverCap;

            // The thru movement must be handled first. The left and right branches read
            // basicBayLength[seg, thru], which is set only in that first pass.
            for (int i = 1; i <= 3; i++) {
                int j;
                if (i == 1) { // thrus
                    j = thru;
                }
                else if (i == 2) { // left turns
                    j = left;
                }
                else { // (i==3) right turns
                    j = right;
                }

                // compute initial queue
                tmpQueue[seg, j] = this.IntInitialQueN[dwn, j];

                // compute basic bay length
                if (j == thru) {
                    basicBayLength[seg, j] = this.SegAdjustedLength[seg, k];
                }
                else {
                    basicBayLength[seg, j] = this.IntBayLengthN[dwn, j];
                }

                // compute equivalent stored vehicles
                object mvmObj = j;
                // For the two turn movements this per-movement stored length is the divisor. The
                // thru storage uses the effective length fetched for the segment direction
                // instead.
                equivalentStoredVehToComputeTime = this.getStoredVehLength(ref dwnInt, ref mvmObj);
                j = Conversions.ToInteger(mvmObj);

                // compute queue spill time
                if (j == thru) {
                    // Thru storage is the adjusted segment length times the thru lanes not taken
                    // by shared turns, divided by vehicle length. Example: 800 × (2 − 0.3 − 0) /
                    // 25 = 54.4 vehicles.
                    tmpSegQueToOverflow = basicBayLength[seg, j] * (numberOfThruLanes - portionLeftsInsideLane - portionRightsOutsideLane) / storedVehLength;
                }
                else if (j == left) {
                    // Left storage is the bay length times the bay lanes plus the part of the thru
                    // length used by lefts in the inside lane. Example: (200 × 1 + 800 × 0) / 25 =
                    // 8 vehicles.
                    tmpSegQueToOverflow = (basicBayLength[seg, j] * this.IntLanesN[dwn, j] + basicBayLength[seg, thru] * portionLeftsInsideLane) / equivalentStoredVehToComputeTime;
                }
                else { // (j==right)
                    tmpSegQueToOverflow = (basicBayLength[seg, j] * this.IntLanesN[dwn, j] + basicBayLength[seg, thru] * portionRightsOutsideLane) / equivalentStoredVehToComputeTime;
                }
                // The initial queue already uses part of the storage. A negative remainder is
                // clamped to 0, which makes the spillback time 0.
                tmpSegQueToOverflow = tmpSegQueToOverflow - tmpQueue[seg, j];

                if (tmpSegQueToOverflow < 0) {
                    tmpSegQueToOverflow = 0;
                }

                // compute inbound volume in excess of capacity
                tmpSegInboundVolOverCap = this.IntVolumeN[dwn, j] - this.IntCapacityN[dwn, j];
                // Time is remaining storage divided by the excess of volume over capacity.
                // Example: storage left 50, volume 1100, capacity 1000 gives 50 / 100 = 0.5. An
                // excess of 1 or less counts as never spilling back.
                if (tmpSegInboundVolOverCap > 1) {
                    this.SegSpillbackTimeN[seg, j] = tmpSegQueToOverflow / tmpSegInboundVolOverCap;
                }
                else {
                    this.SegSpillbackTimeN[seg, j] = 999; // undefined
                }

                // keep the shortest spillback time of the thru movement
                if (j == thru) {
                    // Only the thru time is compared here. Turn movements reach SpillbackTime only
                    // through the shared-lane step below.
                    if (this.SegSpillbackTimeN[seg, j] < Conversions.ToSingle(SpillbackTime)) {
                        SpillbackTime = this.SegSpillbackTimeN[seg, j];
                    }
                }

            }

            // compute equivalent spilback time for shared turn lanes
            for (int i = 1; i <= 2; i++) { // i=1 left turn, i=2 right turn
                int j;
                if (i == 1) {
                    j = left;
                }
                else { // (i==2)
                    j = right;
                }
                // A turn movement with no positive bay length has no shared-lane stage and is
                // skipped, leaving its SegSpillbackTimeSharedN entry unchanged.
                if (this.IntBayLengthN[dwn, j] > 0) { // compute spillback time for the shared turning movement
                    float numTester;
                    // Both terms are initial queues minus what the bay length stores across the
                    // turn lanes or across the thru lanes. minus_Numer becomes the larger of these
                    // and 0.
                    numTester = tmpQueue[seg, j] - basicBayLength[seg, j] / storedVehLength * this.IntLanesN[dwn, j];
                    float denominator;
                    denominator = tmpQueue[seg, thru] - basicBayLength[seg, j] / storedVehLength * this.IntLanesN[dwn, thru];
                    float minus_Numer;
                    minus_Numer = 0;
                    if (numTester > minus_Numer) {
                        minus_Numer = numTester;
                    }
                    if (denominator > minus_Numer) {
                        minus_Numer = denominator;
                    }
                    // Storage is the thru length beyond the bay, across all thru lanes, less the
                    // overflow already present. Example: (800 − 200) / 25 × 2 − 0 = 48 vehicles,
                    // clamped at 0.
                    float numerator = (basicBayLength[seg, thru] - basicBayLength[seg, j]) / storedVehLength * numberOfThruLanes - minus_Numer;
                    if (numerator < 0) {
                        numerator = 0;
                    }

                    tmpSegInboundVolOverCap = this.IntVolumeN[dwn, j] + this.IntVolumeN[dwn, thru];
                    // This is the combined turn and thru volume per thru lane, raised to the turn
                    // volume when that is larger. Adding 0.001 keeps the division finite when
                    // there are no thru lanes.
                    float thruVolOverCap = (float)(tmpSegInboundVolOverCap / (numberOfThruLanes + 0.001));
                    if (this.IntVolumeN[dwn, j] > thruVolOverCap) {
                        thruVolOverCap = this.IntVolumeN[dwn, j];
                    }
                    // This sums the turn volume's v/c and the remaining per-lane volume's v/c,
                    // weighted by the lane count. The 0.001 guards zero capacities.
                    float vOverCSum = (float)(this.IntVolumeN[dwn, j] / (this.IntCapacityN[dwn, j] + 0.001) + (thruVolOverCap - this.IntVolumeN[dwn, j]) * numberOfThruLanes / (this.IntCapacityN[dwn, thru] + 0.001));
                    float c_Star;
                    if (vOverCSum > 0 & numberOfThruLanes > 0) {
                        // c_Star is the capacity of the lane shared with the turn plus the full
                        // thru capacity share of the other n−1 lanes. With one thru lane the
                        // second term is 0. It stays 0 when the sum or the lane count is not
                        // positive.
                        c_Star = thruVolOverCap / vOverCSum + this.IntCapacityN[dwn, thru] * (numberOfThruLanes - 1) / numberOfThruLanes;
                    }
                    else {
                        c_Star = 0f;
                    }


                    // The shared time adds the turn bay's own time from the first loop. When that
                    // time is 999, the result is at least 999 and cannot lower SpillbackTime.
                    tmpSegInboundVolOverCap = this.IntVolumeN[dwn, j] + this.IntVolumeN[dwn, thru] - c_Star;
                    if (tmpSegInboundVolOverCap > 1) {
                        this.SegSpillbackTimeSharedN[seg, j] = numerator / tmpSegInboundVolOverCap + this.SegSpillbackTimeN[seg, j];
                    }
                    else {
                        this.SegSpillbackTimeSharedN[seg, j] = 999;
                    }


                    // Shared-lane times compete with the thru time for the single returned
                    // minimum.
                    if (this.SegSpillbackTimeSharedN[seg, j] < Conversions.ToSingle(SpillbackTime)) {
                        SpillbackTime = this.SegSpillbackTimeSharedN[seg, j];
                    }
                }
            }
        }



        /// <summary>
        /// Estimates the average added delay per through vehicle at access point acPt. Left turners
        /// waiting in a shared or overflowing lane add delay, and right turners slowing in a shared
        /// lane add more. The method writes AcPtProbInsideLaneBlocked and AcPtThruDelayH only when
        /// there are thru lanes and nonzero approach volume; otherwise earlier values stay.
        /// </summary>
        public void ComputeThruDelayAtAcPT(ref object segNo, ref object AcPtNo, ref object segDir, ref object OppThru, ref object oppRight, ref object mLeft, ref object mThru, ref object mRight) {
            /*
            OppThru and oppRight are not the movement number, but represent the sequence number. If segDir = 1, OppThru=4 and Opprigth=3,which equals to the receiving movements if segDir = 2.
            */
            int seg = Conversions.ToInteger(segNo);
            int acPt = Conversions.ToInteger(AcPtNo);
            int left = Conversions.ToInteger(mLeft);
            int thru = Conversions.ToInteger(mThru);
            int right = Conversions.ToInteger(mRight);
            // 5280/3600 converts miles per hour to feet per second; for example, 45 becomes 66.
            // The result is floored at 30.
            var freeFlowSpeed = this.SegFreeFlowSpeed[seg, Conversions.ToInteger(segDir)] * 5280 / 3600;
            if (freeFlowSpeed < 30) {
                freeFlowSpeed = 30;
            }

            // protSpeed is RightTurnSpeed capped at the free-flow speed and floored at 5. The
            // right-turn deceleration terms below therefore never use a negative or zero speed gap
            // base.
            float protSpeed = this.RightTurnSpeed;
            if (protSpeed > freeFlowSpeed) {
                protSpeed = freeFlowSpeed;  // protected turn to minor street at TWSC and AWSC
            }

            if (protSpeed < 5) {
                protSpeed = 5;
            }
            float ApproachVol1 = 0, ApproachVol2 = 0, ApproachVol3 = 0;
            float leftVol;
            float rightVol;
            float thruVol;

            leftVol = this.AcPtVolumeH[seg, acPt, left];

            rightVol = this.AcPtVolumeH[seg, acPt, right];
            thruVol = this.AcPtVolumeH[seg, acPt, thru];

            // Turn volumes without their own lane are added to thruVol. thruVol only serves the
            // guard below that skips all work when there is no through demand.
            if (this.AcPtLanesH[seg, acPt, right] == 0) { // shared thru and right lane
                thruVol = thruVol + this.AcPtVolumeH[seg, acPt, right];
            }

            if (this.AcPtLanesH[seg, acPt, left] == 0) { // shared thru and left lane
                thruVol = thruVol + this.AcPtVolumeH[seg, acPt, left];
            }

            int numThrus = (int)Math.Round(this.AcPtLanesH[seg, acPt, thru]);
            if (numThrus != 0 && (thruVol != 0)) {
                float oppThruVol;
                oppThruVol = this.AcPtVolumeH[seg, acPt, Conversions.ToInteger(OppThru)];
                float crOppThru;
                crOppThru = this.AcPtVolumeH[seg, acPt, Conversions.ToInteger(oppRight)];



                float effVolToLeft;
                // The opposing flow is floored at 1. This keeps 1 − EHexp away from zero in the
                // capacity formula below.
                effVolToLeft = oppThruVol + crOppThru;

                if (effVolToLeft < 1) {
                    effVolToLeft = 1;
                }
                float TheExp;
                TheExp = (float)Math.Exp(-1 * effVolToLeft / 3600 * this.CriticalGapMajorLeft);


                float EHexp;
                EHexp = (float)Math.Exp(-1 * effVolToLeft / 3600 * this.FollowUpTimeMajorLeft);


                float Effcrit;
                // This is the exponential gap-acceptance capacity form. Example: flow 600, gap
                // 4.1, follow-up 2.2 gives 600 × 0.505 / 0.307 ≈ 987. It is floored at 1 so it can
                // serve as a divisor.
                Effcrit = effVolToLeft * TheExp / (1 - EHexp);


                if (Effcrit < 1) {
                    Effcrit = 1;
                }

                float SharedSatFlow;
                // SharedSatFlow is the ratio of thru saturation flow to the left-turn capacity. It
                // feeds the shared headway and both calls to ComputeAcPtApproachVolumeDist.
                SharedSatFlow = ThruSatFlowRate / Effcrit;

                float StoreBay;
                // Storage exists only when the left movement has its own lanes. Vehicle spacing is
                // at least 15, so 200 of bay with spacing 25 stores 8 vehicles.
                if (this.AcPtLanesH[seg, acPt, left] > 0) {
                    StoreBay = this.MaxBayLength;
                }
                else {
                    StoreBay = 0;
                }

                float NumVehStore;
                if (this.StoredVehLength > 15) {
                    NumVehStore = StoreBay / this.StoredVehLength;
                }
                else {
                    NumVehStore = StoreBay / 15;
                }

                float EffVolLeft;
                if (this.AcPtLanesH[seg, acPt, left] > 0) {
                    // EffVolLeft is the left volume per lane over the left-turn capacity, a degree
                    // of saturation.
                    EffVolLeft = leftVol / this.AcPtLanesH[seg, acPt, left] / Effcrit;
                }
                else {
                    EffVolLeft = leftVol / Effcrit;
                }
                float ProbArriveAt;
                if (EffVolLeft <= 1) {
                    // x to the power (storage + 1) is the chance the left queue overflows its
                    // storage. Example: x = 0.5 with 7 stored gives 0.5^8 ≈ 0.0039. With no bay
                    // the chance is simply x, and above saturation it is 1.
                    ProbArriveAt = (float)Math.Pow(EffVolLeft, NumVehStore + 1);
                }
                else {
                    ProbArriveAt = 1;
                }
                this.AcPtProbInsideLaneBlocked[seg, acPt, thru] = ProbArriveAt;


                object segObj, acPtObj, leftObj, thruObj, rightObj, satFlowObj, isLeftTurnObj, vol1Obj, vol2Obj, vol3Obj;
                object volObj, hdwObj;
                float blockedLeftVol;
                float AddMinor;
                float AcConflictDelay;
                float AcConflictDelay1;
                float UnSignDelay;
                // Blocking chances of 0.005 or less add no left-turn delay, so the example value
                // 0.0039 would be skipped.
                if (ProbArriveAt > 0.005d) {

                    segObj = segNo;
                    acPtObj = AcPtNo;
                    leftObj = mLeft;
                    thruObj = mThru;
                    rightObj = mRight;
                    satFlowObj = SharedSatFlow;
                    isLeftTurnObj = true;
                    vol1Obj = ApproachVol1;
                    vol2Obj = ApproachVol2;
                    vol3Obj = ApproachVol3;
                    // ApproachVol1 to ApproachVol3 enter as 0 and come back through the boxed
                    // objects. They must be unboxed after the call, because only the boxes are
                    // updated.
                    this.ComputeAcPtApproachVolumeDist(ref segObj, ref acPtObj, ref leftObj, ref thruObj, ref rightObj, ref satFlowObj, ref isLeftTurnObj, ref vol1Obj, ref vol2Obj, ref vol3Obj);
                    ApproachVol3 = Conversions.ToSingle(vol3Obj);
                    ApproachVol2 = Conversions.ToSingle(vol2Obj);
                    ApproachVol1 = Conversions.ToSingle(vol1Obj);


                    // The blocked volume is lane 1's flow, minus the shared left turners
                    // themselves. It also excludes shared right turners when there is only one
                    // thru lane. It is clamped at 0.
                    blockedLeftVol = ApproachVol1;

                    if (this.AcPtLanesH[seg, acPt, left] == 0) {
                        blockedLeftVol = ApproachVol1 - leftVol;
                    }

                    if (this.AcPtLanesH[seg, acPt, right] == 0 && numThrus == 1) {
                        blockedLeftVol = blockedLeftVol - rightVol;
                    }

                    if (blockedLeftVol < 0) {
                        blockedLeftVol = 0;
                    }

                    // With two or more thru lanes, blocked vehicles can merge into another lane,
                    // and that delay uses the merge gap on lane 3 flow. With three or more lanes
                    // it uses lane 2 flow per extra lane. With one lane, 99999 makes the other
                    // delay win the minimum.
                    if (numThrus > 1) { // if more than 1 through lane, call uncontrolled eq
                        float delayApproachVol;
                        delayApproachVol = ApproachVol3;

                        if (numThrus > 2) {
                            delayApproachVol = ApproachVol2 / (numThrus - 2);
                        }

                        if (delayApproachVol < 1) {
                            delayApproachVol = 1;
                        }

                        TheExp = (float)Math.Exp(-1d * delayApproachVol / 3600d * this.CriticalMergeGap);
                        float hdw;
                        hdw = (float)(delayApproachVol * TheExp / (1d - TheExp));


                        volObj = blockedLeftVol;
                        hdwObj = hdw;
                        AddMinor = this.getAcPtDelay(ref volObj, ref hdwObj);
                        blockedLeftVol = Conversions.ToSingle(volObj);
                    }
                    else {
                        AddMinor = 99999;
                    }

                    if (leftVol > 0 && (ApproachVol1 > 0)) {
                        float vlrat;
                        vlrat = leftVol / ApproachVol1;
                        // Example: left share 0.2 and SharedSatFlow 2 give 1800 × 1.2 / (1 + 0.2 +
                        // 0.4) = 1350.
                        float sharedHdw = (float)(1800d * (1d + vlrat) / (1d + vlrat * (SharedSatFlow - 1d) + vlrat * SharedSatFlow));

                        volObj = blockedLeftVol;
                        hdwObj = sharedHdw;
                        AcConflictDelay = this.getAcPtDelay(ref volObj, ref hdwObj);
                        blockedLeftVol = Conversions.ToSingle(volObj);
                    }
                    else {
                        AcConflictDelay = 0;
                    }

                    // The smaller of the merge delay and the shared-lane delay is used. When there
                    // is no left volume the shared delay is 0, so the left part adds nothing.
                    if (AddMinor > AcConflictDelay) {
                        AcConflictDelay1 = AcConflictDelay;
                    }
                    else {
                        AcConflictDelay1 = AddMinor;
                    }

                    // Delay per blocked vehicle × blocking chance × blocked volume is spread over
                    // the thru volume. The 0.0001 avoids division by zero.
                    UnSignDelay = (float)(AcConflictDelay1 * ProbArriveAt * blockedLeftVol / (this.AcPtVolumeH[seg, acPt, thru] + 0.0001d));
                }
                else {
                    UnSignDelay = 0;
                }

                // The right-turn part reuses SharedSatFlow, with the turn flag false.
                if (this.AcPtLanesH[seg, acPt, right] == 0 && rightVol > 0) {
                    // if an exclusive right turn lane does not exist, and right turn volume is positive
                    // then impact of right-turn movement shall be included into the delay of thru movements
                    segObj = segNo;
                    acPtObj = AcPtNo;
                    leftObj = mLeft;
                    thruObj = mThru;
                    rightObj = mRight;
                    satFlowObj = SharedSatFlow;
                    isLeftTurnObj = false;
                    vol1Obj = ApproachVol1;
                    vol2Obj = ApproachVol2;
                    vol3Obj = ApproachVol3;
                    this.ComputeAcPtApproachVolumeDist(ref segObj, ref acPtObj, ref leftObj, ref thruObj, ref rightObj, ref satFlowObj, ref isLeftTurnObj, ref vol1Obj, ref vol2Obj, ref vol3Obj);
                    ApproachVol3 = Conversions.ToSingle(vol3Obj);
                    ApproachVol2 = Conversions.ToSingle(vol2Obj);
                    ApproachVol1 = Conversions.ToSingle(vol1Obj);

                    // With one thru lane, lane 1 is also the rightmost lane, so its flow replaces
                    // ApproachVol3.
                    if (numThrus == 1) {
                        ApproachVol3 = ApproachVol1;
                    }

                    float blockedRightVol;
                    blockedRightVol = ApproachVol3;

                    if (this.AcPtLanesH[seg, acPt, right] == 0) {
                        blockedRightVol = ApproachVol3 - rightVol;  // portion of right turns is blocked
                    }

                    if (this.AcPtLanesH[seg, acPt, left] == 0 && numThrus == 1) {
                        blockedRightVol = blockedRightVol - leftVol; // this right will not affect to left turns.
                    }

                    if (blockedRightVol < 0) {
                        blockedRightVol = 0;
                    }


                    // computing gap times at conventional intersection
                    float ProbBlkHdw;
                    // ProbBlkHdw is the rate of a shifted exponential headway with shift
                    // MinPlatoonHdwy. Example: lane flow 600 and shift 1 give 1 / (6 − 1) = 0.2.
                    // It is floored at 0.001.
                    ProbBlkHdw = 1 / (3600 / ApproachVol3 - this.MinPlatoonHdwy);


                    if (ProbBlkHdw < 0.001) {
                        ProbBlkHdw = 0.001f;
                    }


                    float pArrivalQGreen;
                    // The right-turn share of the lane flow is clamped through its complement to
                    // [0.0001, 0.9999]. This keeps the ratio (1 − p) / p below finite.
                    pArrivalQGreen = rightVol / ApproachVol3;


                    float pArriveOnGreen;
                    pArriveOnGreen = 1 - pArrivalQGreen;

                    if (pArriveOnGreen < 0.0001d) {
                        pArriveOnGreen = 0.0001f;
                    }

                    if (pArriveOnGreen > 0.9999d) {
                        pArriveOnGreen = 0.9999f;
                    }

                    float avgDecel;
                    if (this.AcPtDecelRate > 0) {
                        // This is the time to slow from free-flow to turning speed, with 3 as the
                        // rate when AcPtDecelRate is not positive. It is clamped at 0.
                        avgDecel = (freeFlowSpeed - protSpeed) / this.AcPtDecelRate;
                    }
                    else {
                        avgDecel = (freeFlowSpeed - protSpeed) / 3;
                    }

                    if (avgDecel < 0) {
                        avgDecel = 0;
                    }

                    float followupHdw;
                    // The follow-up threshold is kept just above MinPlatoonHdwy. This keeps the
                    // exponent positive and 1 − TheExp nonzero.
                    followupHdw = avgDecel + RightTurnClearanceTime + this.StoredVehLength / freeFlowSpeed;

                    if (followupHdw < this.MinPlatoonHdwy + 0.001d) {
                        followupHdw = (float)(this.MinPlatoonHdwy + 0.001d);
                    }

                    TheExp = (float)Math.Exp(-1 * ProbBlkHdw * (followupHdw - this.MinPlatoonHdwy));
                    float stdHdw;
                    // stdHdw equals the mean of a shifted exponential headway given it is below
                    // followupHdw: shift + 1/rate − (followupHdw − shift) × e / (1 − e).
                    stdHdw = 1 / ProbBlkHdw + (this.MinPlatoonHdwy - followupHdw * TheExp) / (1 - TheExp);


                    float avgHdwOnGreen;
                    // Despite its name, this value is a speed: the speed a following vehicle is
                    // down to when it reaches the turner. It is floored at protSpeed.
                    avgHdwOnGreen = freeFlowSpeed - this.AcPtDecelRate * (followupHdw - stdHdw);

                    if (avgHdwOnGreen < protSpeed) {
                        avgHdwOnGreen = protSpeed;
                    }


                    float deceRate;
                    if (this.AcPtDecelRate > 0 && this.AccelRate > 0) {
                        deceRate = (float)(1d / this.AcPtDecelRate + 1d / this.AccelRate);
                    }
                    else {
                        deceRate = 2f / 3f;
                    }


                    float queueEffGrn;
                    // The lost time for a speed drop Δv from free-flow speed v is Δv² / (2v) ×
                    // (1/decel + 1/accel). The fallback 2/3 equals both rates being 3.
                    queueEffGrn = (float)(Math.Pow(freeFlowSpeed - avgHdwOnGreen, 2) / (2 * freeFlowSpeed) * deceRate);


                    float followupProb;
                    // followupProb is the chance the next headway is shorter than followupHdw, so
                    // that the following vehicle must slow.
                    followupProb = (float)(1 - Math.Exp(-1d * ProbBlkHdw * (followupHdw - this.MinPlatoonHdwy)));

                    float VehDelay;
                    VehDelay = queueEffGrn * followupProb;


                    float stpRatio;
                    stpRatio = 1 - pArrivalQGreen;

                    float SumVehDelay;
                    SumVehDelay = VehDelay * stpRatio;

                    if (pArrivalQGreen < 0.999) {
                        int i;
                        float tmpEffQ;
                        float tmpFollowupHdw;
                        i = 1;
                        tmpEffQ = queueEffGrn;
                        // Each pass models the next vehicle in the chain. That vehicle is affected
                        // only if its headway falls within the previous delay plus MinPlatoonHdwy,
                        // and its term is weighted by (1 − right share)^i. The loop ends when
                        // probability or delay is small or after 100 terms.
                        while (!(followupProb < 0.001d || VehDelay < 0.005d || i > 99)) {
                            i = i + 1;
                            tmpFollowupHdw = tmpEffQ + this.MinPlatoonHdwy;
                            if (tmpFollowupHdw < this.MinPlatoonHdwy + 0.001d) {
                                tmpFollowupHdw = (float)(this.MinPlatoonHdwy + 0.001d);
                            }

                            TheExp = (float)Math.Exp(-1 * ProbBlkHdw * (tmpFollowupHdw - this.MinPlatoonHdwy));
                            stdHdw = 1 / ProbBlkHdw + (this.MinPlatoonHdwy - tmpFollowupHdw * TheExp) / (1 - TheExp);
                            // The delay passed down shrinks by the mean headway excess. Clamping
                            // at 0 makes VehDelay 0, which ends the loop.
                            queueEffGrn = tmpEffQ - (stdHdw - this.MinPlatoonHdwy);
                            if (queueEffGrn < 0) {
                                queueEffGrn = 0;
                            }

                            followupProb = (1 - TheExp) * followupProb;
                            VehDelay = queueEffGrn * followupProb;
                            stpRatio = (float)Math.Pow(1 - pArrivalQGreen, i);
                            SumVehDelay = SumVehDelay + VehDelay * stpRatio;
                            tmpEffQ = queueEffGrn;
                        }
                    }
                    else {
                        // When nearly every vehicle in the lane turns right, no through follower
                        // is counted.
                        SumVehDelay = 0;
                    }

                    // The right-turn delay is scaled by the calibration factor, the odds ratio and
                    // the blocked share of thru volume, then added to the left-turn part.
                    UnSignDelay = UnSignDelay + (float)(CalibDelayDueToRights * SumVehDelay * (1 - pArriveOnGreen) / pArriveOnGreen * blockedRightVol / (this.AcPtVolumeH[seg, acPt, thru] + 0.0001d));
                }

                // Both the left and right parts are stored together as the through delay for this
                // access point.
                this.AcPtThruDelayH[seg, acPt, thru] = UnSignDelay;
            }
        }



        /// <summary>
        /// For each of timers 1 to 8, TimerPhaseAssign gives phase k and movements l, m and n.
        /// TimerTimeToFirstBlk is set from the left-turn mode text of phase k. Timers whose
        /// movements have no lanes, and mode and lane combinations not listed below, keep their
        /// earlier value.
        /// </summary>
        public void ComputeTimeToFirstBlk(ref object intNo) {
            int i;
            int j;
            int k;
            int l;
            int m;
            int numBlkLanes;
            object intObj, timerObj, lObj, mObj, lanesObj;
            i = Conversions.ToInteger(intNo);
            for (j = 1; j <= 8; j++) {
                k = this.TimerPhaseAssign[i, j, 0];
                l = this.TimerPhaseAssign[i, j, 1];
                m = this.TimerPhaseAssign[i, j, 2];
                int n = this.TimerPhaseAssign[i, j, 3];

                // numBlkLanes is the total lane count of the three movements. It is both the guard
                // and the lanes argument passed to getTimeToFirstBlk.
                numBlkLanes = this.IntLanesN[i, l] + this.IntLanesN[i, m] + this.IntLanesN[i, n];

                if (numBlkLanes > 0) {
                    // The modes are matched as exact, case-sensitive strings. A mode text not
                    // listed leaves the timer unchanged.
                    if (this.PhaseLeftModeN[i, k] == "Pr/Pm") {
                        this.TimerTimeToFirstBlk[i, j] = 0;
                    }
                    else if (this.PhaseLeftModeN[i, k] == "Prot.") {
                        this.TimerTimeToFirstBlk[i, j] = 0;
                    }
                    else if (this.PhaseLeftModeN[i, k] == "--" && this.TimerProtPermWithShared[i, j] == 0) {
                        this.TimerTimeToFirstBlk[i, j] = 0;
                    }
                    else if (this.PhaseLeftModeN[i, k] == "Perm.") {
                        // When movement l has lanes and n or m also has lanes, the time is 0. When
                        // l has none and m has lanes, getTimeToFirstBlk computes it whatever n
                        // holds. When only l has lanes, nothing is written.
                        if (this.IntLanesN[i, l] > 0 && this.IntLanesN[i, n] > 0) {
                            this.TimerTimeToFirstBlk[i, j] = 0;
                        }
                        else if (this.IntLanesN[i, l] > 0 && this.IntLanesN[i, n] == 0 && this.IntLanesN[i, m] > 0) {
                            this.TimerTimeToFirstBlk[i, j] = 0;
                        }
                        else if (this.IntLanesN[i, l] == 0 && this.IntLanesN[i, n] > 0 && this.IntLanesN[i, m] > 0) {
                            // The values are boxed because getTimeToFirstBlk takes ref object. Any
                            // change it makes to the boxes is not read back.
                            intObj = i;
                            timerObj = j;
                            lObj = l;
                            mObj = m;
                            lanesObj = numBlkLanes;
                            this.TimerTimeToFirstBlk[i, j] = this.getTimeToFirstBlk(ref intObj, ref timerObj, ref lObj, ref mObj, ref lanesObj);
                        }
                        else if (this.IntLanesN[i, l] == 0 && this.IntLanesN[i, n] == 0 && this.IntLanesN[i, m] > 0) {
                            intObj = i;
                            timerObj = j;
                            lObj = l;
                            mObj = m;
                            lanesObj = numBlkLanes;
                            this.TimerTimeToFirstBlk[i, j] = this.getTimeToFirstBlk(ref intObj, ref timerObj, ref lObj, ref mObj, ref lanesObj);
                        }
                    }
                    else if (this.PhaseLeftModeN[i, k] == "Split") {
                        this.TimerTimeToFirstBlk[i, j] = 0;
                    }
                    else if (this.PhaseLeftModeN[i, k] == "--" && this.TimerProtPermWithShared[i, j] > 0) {
                        // With a shared protected-permitted timer, only the two l-has-no-lanes
                        // cases are computed. Any case where l has lanes leaves the timer
                        // unchanged.
                        if (this.IntLanesN[i, l] == 0 && this.IntLanesN[i, n] > 0 && this.IntLanesN[i, m] > 0) {
                            intObj = i;
                            timerObj = j;
                            lObj = l;
                            mObj = m;
                            lanesObj = numBlkLanes;
                            this.TimerTimeToFirstBlk[i, j] = this.getTimeToFirstBlk(ref intObj, ref timerObj, ref lObj, ref mObj, ref lanesObj);
                        }
                        else if (this.IntLanesN[i, l] == 0 && this.IntLanesN[i, n] == 0 && this.IntLanesN[i, m] > 0) {
                            intObj = i;
                            timerObj = j;
                            lObj = l;
                            mObj = m;
                            lanesObj = numBlkLanes;
                            this.TimerTimeToFirstBlk[i, j] = this.getTimeToFirstBlk(ref intObj, ref timerObj, ref lObj, ref mObj, ref lanesObj);
                        }
                    }
                }
            }
        }
    }
}
