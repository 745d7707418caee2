/*
 * Computes delays, stored vehicle lengths, headways, saturation-flow factors, green and service
 * times and segment running times for signalized intersections and their segments. It works from
 * arrays shared across the class, indexed by intersection, timer, phase, movement or segment
 * number, plus scalar settings such as AnalysisTime, CycleLength and StartUpReactionTime. Some
 * methods feed others: getEffStoredVehLength and getMaxAllowHdwy build on getStoredVehLength, and
 * getPermissiveLeftServeTime picks its movement slot through getLongerLTTHRT. Arguments arrive as
 * objects by reference and are converted with the Visual Basic runtime's Operators and Conversions
 * helpers. getPhaseTimes returns its results by writing back through two of those references.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {

        // '========================================== INTERCHANGE COMPONENTS =============================================
        public float getAcPtDelay(ref object Volume, ref object Capacity)
        {
            // Returns zero when Capacity is zero or negative. Otherwise the result adds a term in
            // the shape of the usual incremental-delay formula to a capacity-dependent term.
            // Example with Volume 900, Capacity 1000 and AnalysisTime 0.25: v/c = 0.9, LambadaM =
            // 8*0.9/0.25/1000 = 0.0288, J = sqrt(0.01+0.0288) ≈ 0.197, so the first term is
            // 225*(0.9-1+0.197) ≈ 21.8. UniformDelayFactor is 3600*(0.001 - constant) ≈ 1.6,
            // giving a total of about 23.4.
            float arggetAcPtDelay = 0f;
            float IndividualDelay, LambadaM, UniformDelayFactor;
            if (Operators.ConditionalCompareObjectGreater(Capacity, (object)0, false))
            {
                var VToCRatio = (float)Conversions.ToSingle(Operators.DivideObject(Volume, Capacity));
                LambadaM = (float)Conversions.ToSingle(Operators.DivideObject(8d * VToCRatio / AnalysisTime, Capacity));
                var J = (float)Math.Sqrt(Math.Pow(VToCRatio - 1d, 2d) + LambadaM);
                UniformDelayFactor = (float)Conversions.ToSingle(Operators.MultiplyObject(3600, Operators.SubtractObject(Operators.DivideObject(1, Capacity), 0.0005555555246913597d)));
                // As Capacity grows, 1/Capacity drops below the subtracted constant and the factor
                // would turn negative. Clamping it keeps the added term from lowering the delay.
                if (UniformDelayFactor < 0f)
                {
                    UniformDelayFactor = 0f;
                }
                // HCM2010 - Exhibit 21-8;  Original HCM2010 equation has factor of 0.25 as opposed to 900
                IndividualDelay = (float)(900f * AnalysisTime * (VToCRatio - 1d + J) + UniformDelayFactor);
            }
            else
            {
                IndividualDelay = 0f;
            }

            arggetAcPtDelay = IndividualDelay;
            return arggetAcPtDelay;
        }

        /// <summary>
        /// Maps movement 1↔6, 2↔5, 3↔8 and 4↔7. Movements above 8 come back as Mvmt - 10, so 12
        /// gives 2. Zero, negative and other unmatched values give 0.
        /// </summary>
        public int getAdjacentMvmt(ref object Mvmt)
        {
            int argMvmt = 0;
            int opposingLeft;
            if (Operators.ConditionalCompareObjectEqual(Mvmt, 1, false))
            {
                opposingLeft = 6;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 2, false))
            {
                opposingLeft = 5;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 3, false))
            {
                opposingLeft = 8;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 4, false))
            {
                opposingLeft = 7;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 5, false))
            {
                opposingLeft = 2;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 6, false))
            {
                opposingLeft = 1;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 7, false))
            {
                opposingLeft = 4;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 8, false))
            {
                opposingLeft = 3;
            }
            else
            {
                opposingLeft = 0;
            }

            // This test runs after the lookup table and overrides its result, so 9 yields -1
            // rather than 0.
            if (Operators.ConditionalCompareObjectGreater(Mvmt, 8, false))
            {
                opposingLeft = Conversions.ToInteger(Operators.SubtractObject(Mvmt, 10));
            }

            argMvmt = opposingLeft;
            return argMvmt;
        }

        /// <summary>
        /// Only movements 12, 14, 16 and 18 have a partner here; every other value gives 0. The
        /// pairing depends on the orientation flag: 14 gives 5 when the flag is 0 and gives 1 for
        /// any other flag value.
        /// </summary>
        public int getComplementaryLeft(ref object Mvmt)
        {
            int argMvmt = 0;
            int opposingLeft;
            if (IsIntersectionGeometryInClockwiseOrientation == 0)
            {
                if (Operators.ConditionalCompareObjectEqual(Mvmt, 18, false))
                {
                    opposingLeft = 1;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 12, false))
                {
                    opposingLeft = 3;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 14, false))
                {
                    opposingLeft = 5;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 16, false))
                {
                    opposingLeft = 7;
                }
                else
                {
                    opposingLeft = 0;
                }
            }
            else
            {
                if (Operators.ConditionalCompareObjectEqual(Mvmt, 18, false))
                {
                    opposingLeft = 5;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 12, false))
                {
                    opposingLeft = 7;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 14, false))
                {
                    opposingLeft = 1;
                }
                else if (Operators.ConditionalCompareObjectEqual(Mvmt, 16, false))
                {
                    opposingLeft = 3;
                }
                else
                {
                    opposingLeft = 0;
                }
            }

            argMvmt = opposingLeft;
            return argMvmt;
        }

        /// <summary>
        /// Returns the stored length per vehicle, adjusted according to how LambadaM compares with
        /// the red time Tq and the cycle. LambadaM is SegAdjustedLength times StartUpReactionTime
        /// divided by the vehicle length from getStoredVehLength. The green-like time Tr is the
        /// split minus the intergreen, with mThru used as the phase index.
        /// </summary>
        public float getEffStoredVehLength(ref object segNo, ref object segDir, ref object I, ref object mThru)
        {
            float arggetEffStoredVehLength = 0f;
            float startupLostTime, unimpededTime, Tq, IndividualDelay, LambadaM;
            var actualVehLength = getStoredVehLength(ref I, ref mThru);
            LambadaM = (float)(SegAdjustedLength[Conversions.ToInteger(segNo), Conversions.ToInteger(segDir)] * StartUpReactionTime / actualVehLength);
            var Tr = PhaseSplitsN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] - PhaseIntergreenN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
            Tq = CycleLength[Conversions.ToInteger(I)] - Tr;
            // When LambadaM is below Tq, the plain vehicle length is returned unchanged.
            if (LambadaM < Tq)
            {
                IndividualDelay = actualVehLength;
            }
            else if (Tq <= LambadaM & LambadaM < CycleLength[Conversions.ToInteger(I)])
            {
                startupLostTime = StartUpReactionTime;
                unimpededTime = (float)(actualVehLength / (2d - startupLostTime));
                // Combines the reciprocal of unimpededTime with Tq per unit of adjusted length.
                // The result is then floored at the plain vehicle length, so this branch never
                // returns less than the first branch would.
                startupLostTime = (float)(2d / (1d / unimpededTime + Tq / SegAdjustedLength[Conversions.ToInteger(segNo), Conversions.ToInteger(segDir)]));
                if (startupLostTime < actualVehLength)
                {
                    startupLostTime = actualVehLength;
                } // limits effective spacing to 22 ft (minimum spacing of 2s at 15mph)

                IndividualDelay = startupLostTime;
            }
            else
            {
                // Example: Tr 30, cycle 90, StartUpReactionTime 2 and ThruSatFlowRate 1800 give 1
                // - (30/90)*2*1800/3600 ≈ 0.667. A 25 ft vehicle then becomes 25/0.667 = 37.5.
                startupLostTime = (float)(1d - Tr / CycleLength[Conversions.ToInteger(I)] * StartUpReactionTime * ThruSatFlowRate / 3600d);
                if (startupLostTime < 0.3d)
                {
                    // The 0.3 floor caps the resulting length at about 3.3 times the plain vehicle
                    // length.
                    startupLostTime = 0.3f;
                }
                // minimum combined capacity to red is approx 24%
                IndividualDelay = (float)(actualVehLength / startupLostTime);
            }

            arggetEffStoredVehLength = IndividualDelay;
            return arggetEffStoredVehLength;
        }

        /// <summary>
        /// Uses the same overflow form as getAcPtDelay, but v/c is supplied directly and scaled by
        /// K_Factor and I_Factor. It returns 0 when Capacity is zero or negative. Example: Capacity
        /// 1000, v/c 0.9, K 0.5, I 1 and AnalysisTime 0.25 give LambadaM 0.0144, J ≈ 0.156 and a
        /// delay of 225*(0.9-1+0.156) ≈ 12.6.
        /// </summary>
        public float getIncrementalDelay(ref object Capacity, ref object VolToCapRatio, ref object K_Factor, ref object I_Factor)
        {
            float argC = 0f;
            float LambadaM, UniformDelayFactor;
            if (Operators.ConditionalCompareObjectGreater(Capacity, (object)0, false))
            {
                LambadaM = (float)Conversions.ToSingle(Operators.DivideObject(Operators.DivideObject(Operators.MultiplyObject(Operators.MultiplyObject(Operators.MultiplyObject(8d, K_Factor), I_Factor), VolToCapRatio), AnalysisTime), Capacity));
                var J = (float)Math.Sqrt(Conversions.ToDouble(Operators.AddObject(Operators.MultiplyObject(Operators.SubtractObject(VolToCapRatio, (object)1d), Operators.SubtractObject(VolToCapRatio, (object)1d)), LambadaM)));
                UniformDelayFactor = (float)Conversions.ToSingle(Operators.MultiplyObject(900d * AnalysisTime, Operators.AddObject(Operators.SubtractObject(VolToCapRatio, (object)1d), J)));
            }
            else
            {
                UniformDelayFactor = 0f;
            }

            argC = UniformDelayFactor;
            return argC;
        }

        public float getK_Factor(ref object I, ref object J, ref object VolToCapRatio)
        {
            float argK_Factor = 0f;
            float Kraw, PedTime, K_zero;
            // The phase is taken from slot 0 of the timer's assignment. That phase also indexes
            // PhasePassTimeN and PhaseRecall2MaxN below.
            var phase = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(J), 0];
            // Uses non-short-circuit operators, so all three comparisons are evaluated. Phases 2
            // and 6 get the fixed 0.5 only when iChapt is 17.
            if ((phase == 2 | phase == 6) & iChapt == 17)
            {
                K_zero = 0.5f;
            } // no K-factor adjustment for queuing for RTOR protection
            else
            {
                // =======updated equations for HCM7
                PedTime = PhasePassTimeN[Conversions.ToInteger(I), phase];
                // Cubic in the passage time. For PedTime 2 it evaluates to
                // -0.375+0.708-0.364+0.0711 ≈ 0.040.
                Kraw = (float)(-0.375d + 0.354d * PedTime - 0.091d * Math.Pow(PedTime, 2d) + 0.00889d * Math.Pow(PedTime, 3d));
                if (Kraw < 0.04d)
                {
                    Kraw = 0.04f;
                } // kmin raw may be negative; constrained to reasonable min

                // Equals Kraw at v/c 0.5 and exactly 0.5 at v/c 1.0, because (1-2k)*0.5 + k = 0.5.
                // Example: Kraw 0.040 and v/c 0.9 give 0.920*0.4 + 0.040 ≈ 0.408.
                K_zero = (float)Conversions.ToSingle(Operators.AddObject(Operators.MultiplyObject(1f - 2f * Kraw, Operators.SubtractObject(VolToCapRatio, (object)0.5d)), Kraw)); // linearly adjusted to select factor based on the v/c
                // Together with the 0.5 cap below, this keeps K within [Kraw, 0.5], so any v/c of
                // 0.5 or less yields Kraw.
                if (K_zero < Kraw)
                {
                    K_zero = Kraw;
                } // limit calculated min K to calibrated kmin

                if (K_zero > 0.5d)
                {
                    K_zero = 0.5f;
                } // HCM2000 sets an initial cap to avoid weird numbers
                // Recall-to-max overrides the v/c-based value whatever it was.
                if (PhaseRecall2MaxN[Conversions.ToInteger(I), phase] == 1)
                {
                    K_zero = 0.5f;
                } // AIMSUN assumes min recall; 0.5 is appropriate

            }

            argK_Factor = K_zero;
            return argK_Factor;
        } // getK_Factor

        /// <summary>
        /// Returns the slot index (1, 2 or 3) in TimerPhaseAssign whose queue clearance plus
        /// start-up lost time is largest among the eligible slots. getPermissiveLeftServeTime uses
        /// it as a third index. Slot 2 is the default and is never screened.
        /// </summary>
        public int getLongerLTTHRT(ref object I, ref object J)
        {
            int argK = 0;
            int lt1, lt2, Th;
            int DLT;
            lt1 = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(J), 1];
            lt2 = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(J), 2];
            Th = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(J), 3];
            DLT = 2;
            float maxServTm = TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] + IntStartUpLostTimeN[Conversions.ToInteger(I), lt2]; // base case is to consider LT2 as having the longer service time.
            // The through slot replaces slot 2 only if it is strictly longer, has zero IntLanesN
            // and has a phase number above 0. On a tie, slot 2 is kept.
            if ((TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] + IntStartUpLostTimeN[Conversions.ToInteger(I), Th]) > maxServTm & IntLanesN[Conversions.ToInteger(I), Th] == 0 & Th > 0)
            {
                // if the through service time is lower
                DLT = 3;
                maxServTm = TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] + IntStartUpLostTimeN[Conversions.ToInteger(I), Th];
            }

            // Slot 1 is compared against whichever slot won so far. It also requires slot 2's
            // movement to have exactly one lane in IntLanesN.
            if ((TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] + IntStartUpLostTimeN[Conversions.ToInteger(I), lt1]) > maxServTm & IntLanesN[Conversions.ToInteger(I), lt1] == 0 & lt1 > 0 & IntLanesN[Conversions.ToInteger(I), lt2] == 1)
            {
                DLT = 1;
                maxServTm = TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] + IntStartUpLostTimeN[Conversions.ToInteger(I), lt1];
            } // if 1) lt1 service time is greater, 2)  through is a shared lane and 3) opposing lane is also a shared lane and 4) lt1 permitted phase exists

            argK = DLT;
            return argK;
        }

        /// <summary>
        /// The speed is (25.6 + 0.47*speed limit)*0.9 and is converted with 5280/3600. Example:
        /// limit 40 gives 39.96, then about 58.6. With a 17 ft vehicle, a 40 ft detector and a pass
        /// time of 2, the result is 2 + 57/58.6 ≈ 2.97.
        /// </summary>
        public float getMaxAllowHdwy(ref object I, ref object N, ref object mMvmt)
        {
            float argmaxAllowHdwy = 0f;
            float tmaxallowhdwy;
            float actualVehLength, speedInMiles;
            speedInMiles = (float)((25.6d + 0.47d * IntSpeedLimitN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)]) * 0.9f);
            // Subtracts the gap between stored vehicles, so only the vehicle body plus the
            // detector length count toward the clearance time.
            actualVehLength = getStoredVehLength(ref I, ref mMvmt) - DistBetweenStoredVeh;
            // Uses three cases. A detector longer than 1 adds travel time over it. A detector
            // length of exactly 1 returns the pass time alone. Any other detector length, or a
            // speed limit of 0 or less, returns 0. The pass time is indexed by N, while the other
            // arrays use mMvmt.
            if (IntDetectorLengthN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] > 1f & IntSpeedLimitN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] > 0f)
            {
                tmaxallowhdwy = PhasePassTimeN[Conversions.ToInteger(I), Conversions.ToInteger(N)] + (actualVehLength + IntDetectorLengthN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)]) / (speedInMiles * 5280f / 3600f);
            }
            else if (IntDetectorLengthN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] == 1f & IntSpeedLimitN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] > 0f)
            {
                tmaxallowhdwy = PhasePassTimeN[Conversions.ToInteger(I), Conversions.ToInteger(N)];
            }
            else
            {
                tmaxallowhdwy = 0f;
            }

            argmaxAllowHdwy = tmaxallowhdwy;
            return argmaxAllowHdwy;
        }

        public float getStoredVehLength(ref object I, ref object mMvmt)
        {
            float argC = 0f;
            float pctHvyVeh, actualVehLength;
            pctHvyVeh = (float)(IntPctHeavyVehN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] / 100d);
            // Weighted mean of car and truck lengths by heavy-vehicle share. Example: 10% heavy
            // vehicles with StoredCarLength 25 and StoredTruckLength 45 give 0.9*25 + 0.1*45 = 27.
            actualVehLength = (float)((1d - pctHvyVeh) * StoredCarLength + pctHvyVeh * StoredTruckLength);
            argC = actualVehLength;
            return argC;
        }

        /// <summary>
        /// Pairs movements 1↔2, 3↔4, 5↔6 and 7↔8. Unlike getAdjacentMvmt, values above 8 and all
        /// other unmatched values give 0.
        /// </summary>
        public int getOpposingMvmt(ref object Mvmt)
        {
            int argMvmt = 0;
            int neighborLeft;
            if (Operators.ConditionalCompareObjectEqual(Mvmt, 1, false))
            {
                neighborLeft = 2;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 2, false))
            {
                neighborLeft = 1;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 3, false))
            {
                neighborLeft = 4;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 4, false))
            {
                neighborLeft = 3;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 5, false))
            {
                neighborLeft = 6;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 6, false))
            {
                neighborLeft = 5;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 7, false))
            {
                neighborLeft = 8;
            }
            else if (Operators.ConditionalCompareObjectEqual(Mvmt, 8, false))
            {
                neighborLeft = 7;
            }
            else
            {
                neighborLeft = 0;
            }

            argMvmt = neighborLeft;
            return argMvmt;
        }

        /// <summary>
        /// Returns the product of the bus-blockage and parking factors. When Lanes is zero or
        /// negative both factors stay at 1, so the result is 1. mMvmt2 adds a second movement's
        /// rates only when it is greater than 0.
        /// </summary>
        public float getParkBusSatFlowAdj(ref object I, ref object Lanes, ref object mMvmt1, ref object mMvmt2)
        {
            float argC = 0f;
            float fp, fb;
            fp = 1f;
            fb = 1f;
            if (Operators.ConditionalCompareObjectGreater(Lanes, (object)0d, false))
            {

                // Bus blockage.  Use minutes x 60 sec per minute to become hourly rate
                float busrate;
                busrate = IntBusStopRateN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt1)];
                if (Operators.ConditionalCompareObjectGreater(mMvmt2, (object)0, false))
                {
                    busrate = busrate + IntBusStopRateN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt2)];
                }

                // The bus factor is (N - 14.4*B/3600)/N. Example: 2 lanes and 100 buses give (2 -
                // 0.4)/2 = 0.8.
                fb = (float)Conversions.ToSingle(Operators.DivideObject(Operators.SubtractObject(Lanes, (object)(14.4d * busrate / 3600d)), Lanes));
                if (fb < 0.05d)
                {
                    fb = 0.05f;
                } // min of 5% blocked capacity

                // Parking adjustment.  Use 18 sec delay per event 1/p.  p is in minutes, so use 3600 sec per 60 min/hr 
                float parkrate;
                parkrate = IntParkingManeuversN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt1)];
                if (Operators.ConditionalCompareObjectGreater(mMvmt2, (object)0, false))
                {
                    parkrate = parkrate + IntParkingManeuversN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt2)];
                }

                // Parking presence is checked only for mMvmt1 and must match the exact,
                // case-sensitive string "Yes". Otherwise fp stays 1, even though parkrate was
                // already summed.
                if (IntParkingPresenceN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt1)] == "Yes")
                {
                    // Example: 2 lanes and 20 manoeuvres give (2 - 0.1 - 0.1)/2 = 0.9. Combined
                    // with the bus example above, the result is 0.72.
                    fp = (float)Conversions.ToSingle(Operators.DivideObject(Operators.SubtractObject(Operators.SubtractObject(Lanes, (object)0.1d), (object)(18d * parkrate / 3600d)), Lanes));
                    if (fp < 0.05d)
                    {
                        fp = 0.05f;
                    } // same in 2010
                }
            }

            argC = fp * fb;
            return argC;
        }

        /// <summary>
        /// The green comes from PermTimer when DallasPhasing is 1 and from ConcurThruTimer
        /// otherwise. That timer's duration, minus its intergreen and the start-up loss, plus the
        /// end use, is floored at 0.1. Example: 30 - 5 - 2 + 2 = 25.
        /// </summary>
        public float getPermissiveLeftEffGreen(ref object I, ref object ConcurThruTimer, ref object PermTimer, ref object DallasPhasing, ref object PermLeftStrtUpLoss, ref object PermLeftEndUse)
        {
            float argK = 0f;
            float Ptl;
            if (Operators.ConditionalCompareObjectEqual(DallasPhasing, 1, false))
            {
                Ptl = (float)Conversions.ToSingle(Operators.AddObject(Operators.SubtractObject(TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer)], PermLeftStrtUpLoss), PermLeftEndUse)); // 2010 uses a constant value of 5 all the time
                if (Ptl < 0.1d)
                {
                    Ptl = 0.1f;
                }
            }
            else
            {
                Ptl = (float)Conversions.ToSingle(Operators.AddObject(Operators.SubtractObject(TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(ConcurThruTimer)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(ConcurThruTimer)], PermLeftStrtUpLoss), PermLeftEndUse)); // 2010 uses a constant value of 5 all the time
                if (Ptl < 0.1d)
                {
                    Ptl = 0.1f;
                }
            }

            argK = Ptl;
            return argK;
        }

        public float getPermissiveLeftServeTime(ref object I, ref object J, ref object ConcurThruTimer, ref object PermTimer, ref object DallasPhasing, ref object PermLeftStrtUpLoss, ref object PermLeftEndUse)
        {
            float argMvmt = 0f;
            // The longest-serving slot of the permissive timer decides which phase's start-up lost
            // time and which queue clearance are deducted.
            var longltthrt = getLongerLTTHRT(ref I, ref PermTimer);
            var permphser = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer), longltthrt];
            float PSv;
            if (Operators.ConditionalCompareObjectEqual(DallasPhasing, 1, false))
            {
                PSv = (float)Conversions.ToSingle(Operators.AddObject(Operators.SubtractObject(TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer)] - IntStartUpLostTimeN[Conversions.ToInteger(I), permphser] - TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer), longltthrt] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer)], PermLeftStrtUpLoss), PermLeftEndUse)); // 2010 uses a constant value of 5 all the time
            }
            else
            {
                // Even when the duration and intergreen come from ConcurThruTimer, the queue
                // clearance is still read from PermTimer. Example: 40 - 2 - 15 - 5 - 2 + 2 = 18.
                PSv = (float)Conversions.ToSingle(Operators.AddObject(Operators.SubtractObject(TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(ConcurThruTimer)] - IntStartUpLostTimeN[Conversions.ToInteger(I), permphser] - TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(PermTimer), longltthrt] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(ConcurThruTimer)], PermLeftStrtUpLoss), PermLeftEndUse)); // 2010 uses a constant value of 5 all the time
            }
            // The floor at 0 is applied before the cap, so the cap at TimerPermEffGreen[I,J] has
            // the final say.
            if (PSv < 0d)
            {
                PSv = 0f;
            }
            if (PSv > TimerPermEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)])
            {
                PSv = TimerPermEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            } // added 04-06-09 per February conference call with FHWA

            argMvmt = PSv;
            return argMvmt;
        }

        public void getPhaseTimes(ref object I, ref object K, ref object GreenTime, ref object SplitTime)
        {
            int phase; // Variables object converted to double in VB.NET.  Their code looks like this:  https://docs.microsoft.com/en-us/dotnet/api/microsoft.visualbasic.compilerservices.conversions.todouble?view=netframework-4.8

            // Splits can have an offset.  Queue clear times can not
            phase = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(K), 0];
            // SplitTime is the split of the phase in slot 0 of timer K, raised to at least the
            // timer's intergreen.
            SplitTime = PhaseSplitsN[Conversions.ToInteger(I), phase];
            if (Operators.ConditionalCompareObjectLess(SplitTime, TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(K)], false))
            {
                SplitTime = TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(K)];
            }

            // GreenTime uses the raw split rather than the raised SplitTime. Example: split 4 with
            // intergreen 5 gives SplitTime 5 and GreenTime 0 after the floor.
            GreenTime = PhaseSplitsN[Conversions.ToInteger(I), phase] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(K)];
            if (Operators.ConditionalCompareObjectLess(GreenTime, 0d, false))
            {
                GreenTime = 0d;
            }
        } // getPhaseTimes

        public float getRunningTime(ref object segNo, ref object upInt, ref object junctionNo)
        {
            float argT_Q = 0f;
            // set analysis variables
            float L, unimpededTime, v_r, n, S2, D_b, D_p, T_r;
            int bikePhase, pedPhase;
            int dir;

            // Direction 1 applies when the segment number equals upInt, with delay index 2 and
            // start-up index 2. Otherwise direction 2 uses indices 5 and 6.
            if (Operators.ConditionalCompareObjectEqual(segNo, upInt, false)) // t_q downstream
            {
                dir = 1;
                bikePhase = 2;
                pedPhase = 2;
            }
            else // t_q upstream
            {
                dir = 2;
                bikePhase = 5;
                pedPhase = 6;
            }

            // calculate L and D_p
            float D_p_total = 0f;
            int i;
            // junctionNo 0 covers the whole segment and all access-point delays. The loop
            // direction does not change the sum.
            if (Operators.ConditionalCompareObjectEqual(junctionNo, 0, false)) // one way and link travel time
            {
                L = SegLength[Conversions.ToInteger(segNo)] / 5280f;
                D_p = SegOtherDelay[Conversions.ToInteger(segNo), dir];

                if (dir == 1)
                {
                    // downstream starts on the far left
                    var loopTo = NbrAccessPoints[Conversions.ToInteger(segNo)];
                    for (i = 1; i <= loopTo; i++)
                    {
                        D_p_total = D_p_total + AcPtThruDelayH[Conversions.ToInteger(segNo), i, bikePhase];
                    } // for
                }
                else
                {
                    // upstream starts on far right
                    for (i = NbrAccessPoints[Conversions.ToInteger(segNo)]; i >= 1; i -= 1)
                    {
                        D_p_total = D_p_total + AcPtThruDelayH[Conversions.ToInteger(segNo), i, bikePhase];
                    } // for
                }
            }
            else // arterial
            {
                if (dir == 1) // downstream
                {
                    L = AcPtLocation[Conversions.ToInteger(segNo), Conversions.ToInteger(junctionNo)] / 5280f;
                    var loopTo1 = Conversions.ToInteger(junctionNo);
                    for (i = 1; i <= loopTo1; i++)
                    {
                        D_p_total = D_p_total + AcPtThruDelayH[Conversions.ToInteger(segNo), i, bikePhase];
                    } // for
                      // this is the nth junction, n intersections * delay per block.
                      // Similar to 2010 HCM, but not the same because phasing isn't fully considered.
                    i = Conversions.ToInteger(junctionNo);
                    // Scales the segment's other delay by the share of junctions passed, i/(N+1).
                    // Example: 3 access points, junction 2 and a delay of 8 give 8*2/4 = 4.
                    D_p = SegOtherDelay[Conversions.ToInteger(segNo), dir] * i / checked(NbrAccessPoints[Conversions.ToInteger(segNo)] + 1);
                }
                else // upstream
                {
                    L = (SegLength[Conversions.ToInteger(segNo)] - AcPtLocation[Conversions.ToInteger(segNo), Conversions.ToInteger(junctionNo)]) / 5280f;
                    var loopTo2 = Conversions.ToInteger(junctionNo);
                    for (i = NbrAccessPoints[Conversions.ToInteger(segNo)]; i >= loopTo2; i -= 1)
                    {
                        D_p_total = D_p_total + AcPtThruDelayH[Conversions.ToInteger(segNo), i, bikePhase];
                    } // for

                    // count nodes: total - n + 1
                    i = Conversions.ToInteger(Operators.AddObject(Operators.SubtractObject(NbrAccessPoints[Conversions.ToInteger(segNo)], junctionNo), 1));
                    D_p = SegOtherDelay[Conversions.ToInteger(segNo), dir] * i / checked(NbrAccessPoints[Conversions.ToInteger(segNo)] + 1);
                }
            }
            // account for total opposing volume on alternate approaches.
            n = 0f;
            i = 1;
            // Adds SegOriginVol slots 1 to 3 for this direction; slot 0 of the third index is
            // fixed.
            do
            {
                n = n + SegOriginVol[Conversions.ToInteger(segNo), dir, 0, i];
                i = checked(i + 1);
            }
            while (i <= 3);
            // remaining calcs
            S2 = SegFreeFlowSpeed[Conversions.ToInteger(segNo), dir];
            v_r = SegThruLanes[Conversions.ToInteger(segNo), dir];
            // With zero lanes the tiny offset yields a very large Q_sec, which sends D_b to its
            // cap of 2.
            var Q_sec = (float)(n / (v_r + 0.00001d)); // Adding 0.00001 to v_r to avoid a divide by zero error
            if (S2 > 0f & L > 0f)
            {
                if (Q_sec < 52.8d * S2)
                {
                    // D_b is 1 when Q_sec is 0 and rises toward 2 as Q_sec nears 52.8*S2. Example:
                    // Q_sec 600 with S2 30 gives a ratio of 0.379, (0.621)^0.21 ≈ 0.905 and D_b ≈
                    // 1.05.
                    D_b = (float)(2d / (1d + Math.Pow(1d - Q_sec / (52.8d * S2), 0.21f)));
                }
                else
                {
                    D_b = 2f;
                }

                // Example: L 0.5 and S2 30 give T_r = 60, so T_r*D_b ≈ 63.
                T_r = 3600f * L / S2;
                // Example: a start-up lost time of 2 and L 0.5 give (6 - 2)/6.6 ≈ 0.61. The floor
                // at 0 handles start-up times above 6.
                unimpededTime = (float)((6d - IntStartUpLostTimeN[Conversions.ToInteger(upInt), pedPhase]) / (13.2f * L)); // start up lost time
                if (unimpededTime < 0d)
                {
                    unimpededTime = 0f;
                }
            }
            else
            {
                // When the speed or length is not positive, every term, including the summed
                // access-point delays, is zeroed, so the running time is 0.
                T_r = 0f;
                D_b = 0f;
                D_p_total = 0f;
                D_p = 0f;
                unimpededTime = 0f;
            } // if S2 greater than 0 criteria

            argT_Q = unimpededTime + T_r * D_b + D_p_total + D_p;
            return argT_Q;
        }

        /// <summary>
        /// Scans timers 1 to 8 and slots 1 to 3, skipping slot 0. A later match overwrites an
        /// earlier one, so the highest-numbered matching timer wins; with no match the result is 0.
        /// </summary>
        public int getTimerNo(ref object I, ref object Mvmt)
        {
            int argK = 0;
            int retTimer = 0;
            for (int j = 1; j <= 8; j++)
            {
                for (int k = 1; k <= 3; k++)
                {
                    if (Operators.ConditionalCompareObjectEqual(TimerPhaseAssign[Conversions.ToInteger(I), j, k], Mvmt, false))
                    {
                        retTimer = j;
                    }
                }
            }

            argK = retTimer;
            return argK;
        }
    }
}
