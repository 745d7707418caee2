/*
 * Computes headways, capacities, delays, a service-level code and queue lengths for traffic
 * movements that must find gaps in conflicting flows. Lookup methods map approach, movement and
 * stage codes plus near and far lane counts to base critical and follow-up headways and their
 * heavy-vehicle factors. Closed-form methods then turn conflicting flow and those headways into
 * potential capacity, two-stage capacity, control delay, a service code and a queue. Results of
 * -1.0 mean the value could not be formed, and -2.0 is passed through from capacity inputs, so
 * callers must test both sentinels before using a result as a real quantity.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Runs the conflicting-flow setters in one sequence over the same HCM_TWSC_IN record, which
    /// each setter receives by pointer and can change in place.
    /// </summary>
    internal static unsafe void TwoWayStopMethodology_Step3(HCM_TWSC_IN* twsc)
    {
        // The sequence is thru, right and left of the major street, minor right, major U-turn,
        // then minor thru and minor left; keep this order unless the setters are known not to read
        // one another's results.
        SetConflictingMajorThru(twsc);
        SetConflictingMajorRight(twsc);
        SetConflictingMajorLeft(twsc);
        SetConflictingMinorRight(twsc);
        SetConflictingMajorU(twsc);
        SetConflictingMinorThru(twsc);
        SetConflictingMinorLeft(twsc);
    }

    /// <summary>
    /// Looks up a base critical headway from nested codes. Approach 0 uses stage 0 only, and
    /// approach 1 uses stages 0 to 2 for movements 1 and 2 but stage 0 only for movement 3. Any
    /// combination that matches no branch returns -1.0, while some two-sided branches return 0.0
    /// when neither lane count is in range.
    /// </summary>
    internal static double GetBaseCriticalHeadway(int approachType, int movementType, int stageType, bool isCurrentMajorWide, int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
        // Approach 0 picks one side: the near lane count when it is non-zero, otherwise the far
        // count.
        if (approachType == 0)
        {
            if (stageType == 0)
            {
                if (movementType == 0)
                {
                    // Lane count 2 depends on the wide flag (6.4 wide, 6.9 not) and 3 gives 5.6. A
                    // count of 1 or above 3 matches nothing and reaches the final -1.0.
                    if (numberOfLanesOnNearMajor != 0)
                    {
                        if (numberOfLanesOnNearMajor != 2)
                        {
                            if (numberOfLanesOnNearMajor == 3)
                            {
                                return 5.6;
                            }
                        }
                        else if (isCurrentMajorWide)
                        {
                            return 6.4;
                        }
                        else
                        {
                            return 6.9;
                        }
                    }
                    else if (numberOfLanesOnFarMajor != 0)
                    {
                        if (numberOfLanesOnFarMajor != 2)
                        {
                            if (numberOfLanesOnFarMajor == 3)
                            {
                                return 5.6;
                            }
                        }
                        else if (isCurrentMajorWide)
                        {
                            return 6.4;
                        }
                        else
                        {
                            return 6.9;
                        }
                    }
                }
                else if (movementType == 1)
                {
                    // A near count of 1 or 2 gives 4.1 and 3 gives 5.3. With no near lanes the far
                    // count is used the same way. Any other count breaks out to -1.0.
                    switch (numberOfLanesOnNearMajor)
                    {
                        case 0:
                            {
                                // The unsigned cast makes the test true only for far counts 1 and
                                // 2. Zero or a negative count wraps to a large value and fails.
                                uint num = (uint)(numberOfLanesOnFarMajor - 1);
                                if (num <= 1u)
                                {
                                    return 4.1;
                                }
                                if (numberOfLanesOnFarMajor == 3)
                                {
                                    return 5.3;
                                }
                                break;
                            }
                        case 1:
                        case 2:
                            return 4.1;
                        case 3:
                            return 5.3;
                    }
                }
            }
        }
        else if (approachType == 1)
        {
            if (movementType == 1)
            {
                if (stageType == 0)
                {
                    // Each side gets its own value (1 lane 7.1, 2 lanes 7.5, 3 lanes 6.4). 0.0
                    // marks a side outside that range.
                    double num2 = 0.0;
                    if (numberOfLanesOnFarMajor == 1)
                    {
                        num2 = 7.1;
                    }
                    else if (numberOfLanesOnFarMajor == 2)
                    {
                        num2 = 7.5;
                    }
                    else if (numberOfLanesOnFarMajor == 3)
                    {
                        num2 = 6.4;
                    }
                    double num3 = 0.0;
                    if (numberOfLanesOnNearMajor == 1)
                    {
                        num3 = 7.1;
                    }
                    else if (numberOfLanesOnNearMajor == 2)
                    {
                        num3 = 7.5;
                    }
                    else if (numberOfLanesOnNearMajor == 3)
                    {
                        num3 = 6.4;
                    }
                    // One valid side returns its value alone, and two are averaged; near 2 and far
                    // 1 give (7.5 + 7.1) / 2 = 7.3. Neither side valid returns 0.0, not -1.0.
                    if (num2 == 0.0)
                    {
                        if (num3 == 0.0)
                        {
                            return 0.0;
                        }
                        return num3;
                    }
                    else
                    {
                        if (num3 == 0.0)
                        {
                            return num2;
                        }
                        return (num3 + num2) * 0.5;
                    }
                }
                else if (stageType == 1)
                {
                    // Stage 1 reads only the near count and stage 2 only the far count, and their
                    // 3-lane values differ (7.3 against 6.7).
                    if (numberOfLanesOnNearMajor == 1)
                    {
                        return 6.1;
                    }
                    if (numberOfLanesOnNearMajor == 2)
                    {
                        return 6.5;
                    }
                    if (numberOfLanesOnNearMajor == 3)
                    {
                        return 7.3;
                    }
                }
                else if (stageType == 2)
                {
                    if (numberOfLanesOnFarMajor == 1)
                    {
                        return 6.1;
                    }
                    if (numberOfLanesOnFarMajor == 2)
                    {
                        return 6.5;
                    }
                    if (numberOfLanesOnFarMajor == 3)
                    {
                        return 6.7;
                    }
                }
            }
            else if (movementType == 2)
            {
                if (stageType == 0)
                {
                    double num4 = 0.0;
                    double num5 = 0.0;
                    // (uint)(n - 1) <= 2 is true exactly for n from 1 to 3. Both sides share 6.5,
                    // so the average is also 6.5, and it is 0.0 only when neither side has 1 to 3
                    // lanes.
                    if ((uint)(numberOfLanesOnFarMajor - 1) <= 2u)
                    {
                        num4 = 6.5;
                    }
                    if ((uint)(numberOfLanesOnNearMajor - 1) <= 2u)
                    {
                        num5 = 6.5;
                    }
                    if (num4 == 0.0)
                    {
                        if (num5 == 0.0)
                        {
                            return 0.0;
                        }
                        return num5;
                    }
                    else
                    {
                        if (num5 == 0.0)
                        {
                            return num4;
                        }
                        return (num5 + num4) * 0.5;
                    }
                }
                else if (stageType == 1)
                {
                    if ((uint)(numberOfLanesOnNearMajor - 1) <= 2u)
                    {
                        return 5.5;
                    }
                }
                else if (stageType == 2 && (uint)(numberOfLanesOnFarMajor - 1) <= 2u)
                {
                    return 5.5;
                }
            }
            else if (movementType == 3 && stageType == 0)
            {
                // Unlike the averaging branches, movement 3 uses the near value when there is one,
                // otherwise the far value, and returns -1.0 when neither count is 1 to 3.
                double num6 = 0.0;
                if (numberOfLanesOnNearMajor == 1)
                {
                    num6 = 6.2;
                }
                else if (numberOfLanesOnNearMajor == 2)
                {
                    num6 = 6.9;
                }
                else if (numberOfLanesOnNearMajor == 3)
                {
                    num6 = 7.1;
                }
                double num7 = 0.0;
                if (numberOfLanesOnFarMajor == 1)
                {
                    num7 = 6.2;
                }
                else if (numberOfLanesOnFarMajor == 2)
                {
                    num7 = 6.9;
                }
                else if (numberOfLanesOnFarMajor == 3)
                {
                    num7 = 7.1;
                }
                if (num6 != 0.0)
                {
                    return num6;
                }
                if (num7 != 0.0)
                {
                    return num7;
                }
                return -1.0;
            }
        }
        return -1.0;
    }

    /// <summary>
    /// Returns the heavy-vehicle factor for critical headway: 1.0 for a side with 1 lane and 2.0
    /// for 2 or 3 lanes. When only one side has lanes, that side decides, and a count outside 1 to
    /// 3 falls to -1.0.
    /// </summary>
    internal static double GetAdjFactorHeavyVehiclesCriticalHeadway(int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
        if (numberOfLanesOnNearMajor == 0)
        {
            if (numberOfLanesOnFarMajor == 0)
            {
                return -1.0;
            }
            if (numberOfLanesOnFarMajor == 1)
            {
                return 1.0;
            }
            if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
            {
                return 2.0;
            }
        }
        else if (numberOfLanesOnFarMajor == 0)
        {
            if (numberOfLanesOnNearMajor == 1)
            {
                return 1.0;
            }
            if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
            {
                return 2.0;
            }
        }
        else
        {
            // With lanes on both sides the factors are averaged, so near 1 and far 2 give (1.0 +
            // 2.0) / 2 = 1.5. If both counts are above 3 the result is 0.0, not -1.0.
            double num = 0.0;
            double num2 = 0.0;
            if (numberOfLanesOnNearMajor == 1)
            {
                num = 1.0;
            }
            else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
            {
                num = 2.0;
            }
            if (numberOfLanesOnFarMajor == 1)
            {
                num2 = 1.0;
            }
            else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
            {
                num2 = 2.0;
            }
            if (num == 0.0)
            {
                if (num2 == 0.0)
                {
                    return 0.0;
                }
                return num2;
            }
            else
            {
                if (num2 == 0.0)
                {
                    return num;
                }
                return (num2 + num) * 0.5;
            }
        }
        return -1.0;
    }

    /// <summary>
    /// Looks up a base follow-up headway with the same codes as GetBaseCriticalHeadway but without
    /// a stage, so one value serves every stage. Unmatched combinations return -1.0.
    /// </summary>
    internal static double GetBaseFollowUpHeadway(int approachType, int movementType, bool isCurrentMajorWide, int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
        if (approachType == 0)
        {
            if (movementType == 0)
            {
                // Near or, when it is zero, far lane count 2 gives 2.5 if wide and 3.1 otherwise,
                // and 3 gives 2.3. A single lane falls through to -1.0.
                if (numberOfLanesOnNearMajor != 0)
                {
                    if (numberOfLanesOnNearMajor != 2)
                    {
                        if (numberOfLanesOnNearMajor == 3)
                        {
                            return 2.3;
                        }
                    }
                    else if (isCurrentMajorWide)
                    {
                        return 2.5;
                    }
                    else
                    {
                        return 3.1;
                    }
                }
                else if (numberOfLanesOnFarMajor != 0)
                {
                    if (numberOfLanesOnFarMajor != 2)
                    {
                        if (numberOfLanesOnFarMajor == 3)
                        {
                            return 2.3;
                        }
                    }
                    else if (isCurrentMajorWide)
                    {
                        return 2.5;
                    }
                    else
                    {
                        return 3.1;
                    }
                }
            }
            else if (movementType == 1)
            {
                // 1 or 2 lanes give 2.2 and 3 give 3.1. The near count decides unless it is zero,
                // in which case the far count is used through the same unsigned range test.
                switch (numberOfLanesOnNearMajor)
                {
                    case 0:
                        {
                            uint num = (uint)(numberOfLanesOnFarMajor - 1);
                            if (num <= 1u)
                            {
                                return 2.2;
                            }
                            if (numberOfLanesOnFarMajor == 3)
                            {
                                return 3.1;
                            }
                            break;
                        }
                    case 1:
                    case 2:
                        return 2.2;
                    case 3:
                        return 3.1;
                }
            }
        }
        else if (approachType == 1)
        {
            if (movementType == 1)
            {
                // Per-side values are 3.5 for 1 or 2 lanes and 3.8 for 3. They are combined like
                // the critical headway: near 3 and far 1 give (3.8 + 3.5) / 2 = 3.65, and 0.0 when
                // neither side is valid.
                double num2 = 0.0;
                double num3 = 0.0;
                switch (numberOfLanesOnFarMajor)
                {
                    case 1:
                    case 2:
                        num2 = 3.5;
                        break;
                    case 3:
                        num2 = 3.8;
                        break;
                }
                switch (numberOfLanesOnNearMajor)
                {
                    case 1:
                    case 2:
                        num3 = 3.5;
                        break;
                    case 3:
                        num3 = 3.8;
                        break;
                }
                if (num2 == 0.0)
                {
                    if (num3 == 0.0)
                    {
                        return 0.0;
                    }
                    return num3;
                }
                else
                {
                    if (num3 == 0.0)
                    {
                        return num2;
                    }
                    return (num3 + num2) * 0.5;
                }
            }
            else
            {
                // Movement 2 returns 4.0 whatever the lane counts, even zero.
                if (movementType == 2)
                {
                    return 4.0;
                }
                if (movementType == 3)
                {
                    // The 3-lane checks run after the 1-or-2 checks and overwrite them. The near
                    // value takes priority over the far one, and no valid side falls through to
                    // -1.0.
                    double num4 = 0.0;
                    double num5 = 0.0;
                    if (numberOfLanesOnNearMajor == 1 || numberOfLanesOnNearMajor == 2)
                    {
                        num4 = 3.3;
                    }
                    if (numberOfLanesOnFarMajor == 1 || numberOfLanesOnFarMajor == 2)
                    {
                        num5 = 3.3;
                    }
                    if (numberOfLanesOnNearMajor == 3)
                    {
                        num4 = 3.9;
                    }
                    if (numberOfLanesOnFarMajor == 3)
                    {
                        num5 = 3.9;
                    }
                    if (num4 != 0.0)
                    {
                        return num4;
                    }
                    if (num5 != 0.0)
                    {
                        return num5;
                    }
                }
            }
        }
        return -1.0;
    }

    /// <summary>
    /// Same structure as the critical-headway factor, with 0.9 for one lane and 1.0 for 2 or 3.
    /// Both sides valid gives their mean, so near 1 and far 3 give 0.95. Both sides zero gives
    /// -1.0, and both above 3 gives 0.0.
    /// </summary>
    internal static double GetAdjFactorHeavyVehiclesFollowUpHeadway(int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
        if (numberOfLanesOnNearMajor == 0)
        {
            if (numberOfLanesOnFarMajor == 0)
            {
                return -1.0;
            }
            if (numberOfLanesOnFarMajor == 1)
            {
                return 0.9;
            }
            if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
            {
                return 1.0;
            }
        }
        else if (numberOfLanesOnFarMajor == 0)
        {
            if (numberOfLanesOnNearMajor == 1)
            {
                return 0.9;
            }
            if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
            {
                return 1.0;
            }
        }
        else
        {
            double num = 0.0;
            double num2 = 0.0;
            if (numberOfLanesOnNearMajor == 1)
            {
                num = 0.9;
            }
            else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
            {
                num = 1.0;
            }
            if (numberOfLanesOnFarMajor == 1)
            {
                num2 = 0.9;
            }
            else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
            {
                num2 = 1.0;
            }
            if (num == 0.0)
            {
                if (num2 == 0.0)
                {
                    return 0.0;
                }
                return num2;
            }
            else
            {
                if (num2 == 0.0)
                {
                    return num;
                }
                return (num2 + num) * 0.5;
            }
        }
        return -1.0;
    }

    /// <summary>
    /// Computes potential capacity as v·e^(−v·tc/3600) / (1 − e^(−v·tf/3600)), with v the
    /// conflicting flow and tc and tf the critical and follow-up headways. The 3600 converts
    /// between per-hour flow and headways in seconds.
    /// </summary>
    internal static double GetPotentialCapacityValue(double conflictingFlowRate, double criticalHeadway, double followUpHeadway)
    {
        // A -1.0 from any lookup or flow input makes the capacity -1.0 as well. A 0.0 headway from
        // the averaging lookups passes this test.
        if (conflictingFlowRate == -1.0 || criticalHeadway == -1.0 || followUpHeadway == -1.0)
        {
            return -1.0;
        }
        if (followUpHeadway == 0.0)
        {
            return -1.0;
        }
        // With no conflicting flow the formula would divide zero by zero, so the limit 3600 / tf
        // is returned; tf = 3.5 gives about 1028.6.
        if (conflictingFlowRate == 0.0)
        {
            return 3600.0 / followUpHeadway;
        }
        double num = conflictingFlowRate * -1.0;
        // With v = 600, tf = 3.5 and tc = 6.4, this denominator is 1 − e^(−0.583) ≈ 0.442 and the
        // numerator factor is e^(−1.067) ≈ 0.344. The capacity is 0.344 / 0.442 × 600 ≈ 467.
        double num2 = 1.0 - Math.Exp(num * followUpHeadway / 3600.0);
        if (num2 == 0.0)
        {
            return -1.0;
        }
        return Math.Exp(num * criticalHeadway / 3600.0) / num2 * conflictingFlowRate;
    }

    /// <summary>
    /// Maps an approach code (3 to 6) and movement code (0 to 3) to a slot index from 0 to 13.
    /// Approaches 3 and 4 use movements 0 to 3 (slots 0–3 and 4–7), and approaches 5 and 6 use
    /// movements 1 to 3 only (slots 8–10 and 11–13). Every other pair gives -1.
    /// </summary>
    internal static int GetCurrentMovementIndex(int approachType, int movementType)
    {
        if (approachType != 3)
        {
            if (approachType != 4)
            {
                if (approachType != 5)
                {
                    if (approachType != 6)
                    {
                        return -1;
                    }
                    if (movementType == 1)
                    {
                        return 11;
                    }
                    if (movementType == 2)
                    {
                        return 12;
                    }
                    if (movementType == 3)
                    {
                        return 13;
                    }
                }
                else if (movementType == 1)
                {
                    return 8;
                }
                else
                {
                    if (movementType == 2)
                    {
                        return 9;
                    }
                    if (movementType == 3)
                    {
                        return 10;
                    }
                }
            }
            else
            {
                if (movementType == 0)
                {
                    return 4;
                }
                if (movementType == 1)
                {
                    return 5;
                }
                if (movementType == 2)
                {
                    return 6;
                }
                if (movementType == 3)
                {
                    return 7;
                }
            }
        }
        else
        {
            if (movementType == 0)
            {
                return 0;
            }
            if (movementType == 1)
            {
                return 1;
            }
            if (movementType == 2)
            {
                return 2;
            }
            if (movementType == 3)
            {
                return 3;
            }
        }
        return -1;
    }

    /// <summary>
    /// Interpolates a headway linearly between speed breakpoints 0, 9, 10, 15, 25, 30, 40 and 50,
    /// where it reaches 0.5, 0.86, 0.90, 1.03, 1.35, 1.40, 1.50 and 1.60. Each slope constant
    /// equals the rise to the next breakpoint, so neighbouring pieces meet without jumps.
    /// </summary>
    internal static double GetHeadwayForCurrentSpeed(double inputSpeed)
    {
        // Negative speeds return 0.0 rather than extrapolating below the 0.5 intercept.
        if (inputSpeed < 0.0)
        {
            return 0.0;
        }
        if (inputSpeed <= 9.0)
        {
            return (inputSpeed - 0.0) * 0.36 / 9.0 + 0.5;
        }
        if (inputSpeed < 10.0)
        {
            return (inputSpeed - 9.0) * 0.040000000000000036 + 0.86;
        }
        if (inputSpeed < 15.0)
        {
            return (inputSpeed - 10.0) * 0.13 / 5.0 + 0.9;
        }
        // For example, speed 20 gives (20 − 15) × 0.32 / 10 + 1.03 = 1.19.
        if (inputSpeed < 25.0)
        {
            return (inputSpeed - 15.0) * 0.32000000000000006 / 10.0 + 1.03;
        }
        if (inputSpeed < 30.0)
        {
            return (inputSpeed - 25.0) * 0.04999999999999982 / 5.0 + 1.35;
        }
        if (inputSpeed < 40.0)
        {
            return (inputSpeed - 30.0) * 0.10000000000000009 / 10.0 + 1.4;
        }
        if (inputSpeed < 50.0)
        {
            return (inputSpeed - 40.0) * 0.10000000000000009 / 10.0 + 1.5;
        }
        // From 50 upward the headway stays flat at 1.6.
        return 1.6;
    }

    /// <summary>
    /// Sums the overlap of two platoons, each an interval from its start to start plus crossing
    /// time, on a timeline that repeats every cycleLength. Four terms cover B starting inside A, A
    /// starting inside B, B shifted one cycle later starting inside A, and A shifted one cycle
    /// later starting inside B.
    /// </summary>
    internal static double GetTimePlatoonsOverlapEachOther(double startPlatoonA, double timeToCross_PlatoonA, double startPlatoonB, double timeToCross_PlatoonB, double cycleLength)
    {
        double num2 = 0.0;
        if (startPlatoonB >= startPlatoonA)
        {
            double num = startPlatoonA + timeToCross_PlatoonA;
            if (startPlatoonB <= num)
            {
                // When B starts inside A, the overlap runs to whichever interval ends first; A
                // 10–30 and B 25–35 give 30 − 25 = 5.
                num2 = Math.Min(num, startPlatoonB + timeToCross_PlatoonB) - startPlatoonB;
            }
        }
        double num3 = 0.0;
        if (startPlatoonA > startPlatoonB)
        {
            double num = startPlatoonB + timeToCross_PlatoonB;
            if (startPlatoonA <= num)
            {
                num3 = num - startPlatoonA;
            }
        }
        // This term catches overlap across the cycle boundary: A 80–100 and B 5–15 with cycle 90
        // put B at 95, giving 100 − 95 = 5.
        double num4 = startPlatoonB + cycleLength;
        double num5 = 0.0;
        if (num4 >= startPlatoonA)
        {
            double num = startPlatoonA + timeToCross_PlatoonA;
            if (num4 <= num)
            {
                num5 = num - num4;
            }
        }
        double num6 = startPlatoonA + cycleLength;
        double num7 = 0.0;
        if (num6 >= startPlatoonB)
        {
            double num = startPlatoonB + timeToCross_PlatoonB;
            if (num6 <= num)
            {
                num7 = num - num6;
            }
        }
        return num3 + num2 + num5 + num7;
    }

    /// <summary>
    /// Combines the time blocked by two platoons, where -1.0 marks a platoon with no value. If only
    /// one value is present it is returned unchanged, and if both are missing the result is -1.0.
    /// </summary>
    internal static unsafe double GetCumulativeTimeBlockedByPlatoons(double timeBlockedByPlatoon1, double timeBlockedByPlatoon2, HCM_TWSC_IN* twsc)
    {
        if (timeBlockedByPlatoon1 == -1.0)
        {
            if (timeBlockedByPlatoon2 == -1.0)
            {
                return -1.0;
            }
            return timeBlockedByPlatoon2;
        }
        else
        {
            if (timeBlockedByPlatoon2 == -1.0)
            {
                return timeBlockedByPlatoon1;
            }
            double result;
            // When AreCycleLengthsEqual reports true, the combined value comes from
            // GetValueCumulativeTimeBlockedByPlatoons using the record; otherwise the two times
            // are simply averaged.
            if (AreCycleLengthsEqual(twsc))
            {
                result = GetValueCumulativeTimeBlockedByPlatoons(twsc);
            }
            else
            {
                result = (timeBlockedByPlatoon1 + timeBlockedByPlatoon2) * 0.5;
            }
            return result;
        }
    }

    /// <summary>
    /// Computes the capacity of a movement crossing in two stages with storage for n vehicles
    /// between them, from stage capacities _c1 and _c2, _vL and the one-stage capacity _Cmx. A -2.0
    /// in either stage capacity is passed on, and a zero denominator returns -1.0.
    /// </summary>
    internal static double ComputeTwoStageMovementCapacity(int storageSpaceInMedian, double _c1, double _c2, double _vL, double _Cmx)
    {
        if (_c1 == -2.0 || _c2 == -2.0)
        {
            return -2.0;
        }
        // num first holds the storage count n and is reused for the result. Its factor num2 = 1 −
        // 0.32·e^(−1.3√n) is 0.68 at n = 0 and about 0.913 at n = 1.
        double num = storageSpaceInMedian;
        double num2 = 1.0 - Math.Exp(Math.Sqrt(num) * -1.3) * 0.32;
        double num3 = _c2 - _vL;
        double num4 = num3 - _Cmx;
        if (num4 == 0.0)
        {
            return -1.0;
        }
        // The ratio y picks the formula. At y = 1 the general expression would divide by zero, so
        // its limit α/(n+1)·(n·(c2 − vL) + Cmx) is used instead.
        double num5 = (_c1 - _Cmx) / num4;
        if (num5 == 1.0)
        {
            // For example, c1 = 500, c2 = 600, vL = 100, Cmx = 400 and n = 1 give y = 1 and 0.913
            // / 2 × (500 + 400) ≈ 411.
            num = num2 / (storageSpaceInMedian + 1) * (num3 * num + _Cmx);
        }
        else
        {
            num4 = Math.Pow(num5, (double)(storageSpaceInMedian + 1)) - 1.0;
            if (num4 == 0.0)
            {
                return -1.0;
            }
            // General case α·(y·(yⁿ − 1)·(c2 − vL) + (y − 1)·Cmx) / (y^(n+1) − 1). With n = 0 this
            // reduces to 0.68·Cmx, the same as the y = 1 branch.
            num = ((Math.Pow(num5, num) - 1.0) * num5 * num3 + (num5 - 1.0) * _Cmx) * (num2 / num4);
        }
        return num;
    }

    /// <summary>
    /// Computes control delay as 3600/c + 900T·((x − 1) + √((x − 1)² + (3600/c)·x / (450T))) + 5,
    /// with x = v/c and T the analysis period.
    /// </summary>
    internal static double GetControlDelay(double currentVolume, double currentCapacity, double lengthOfAnalysisPeriod)
    {
        // A period above 1 is divided by 60, so 15 becomes 0.25, while 0.25 is used unchanged.
        if (lengthOfAnalysisPeriod > 1.0)
        {
            lengthOfAnalysisPeriod /= 60.0;
        }
        // Zero volume gives zero delay before capacity is checked, even when the capacity is a
        // sentinel.
        if (currentVolume == 0.0)
        {
            return 0.0;
        }
        if (currentCapacity != -1.0 && currentCapacity != 0.0)
        {
            if (currentCapacity == -2.0)
            {
                return -2.0;
            }
            double num = currentVolume / currentCapacity - 1.0;
            // With v = 300, c = 500 and T = 0.25, the term under the root is 0.0384 + 0.16 =
            // 0.1984. The delay is (0.445 − 0.4) × 225 + 7.2 + 5 ≈ 22.4.
            double num2 = currentVolume * 3600.0 / (currentCapacity * currentCapacity) / (lengthOfAnalysisPeriod * 450.0) + num * num;
            if (num2 < 0.0)
            {
                return -1.0;
            }
            num2 = (Math.Sqrt(num2) + num) * (lengthOfAnalysisPeriod * 900.0) + (3600.0 / currentCapacity + 5.0);
            if (num2 < 0.0)
            {
                return -1.0;
            }
            return num2;
        }
        return -1.0;
    }

    /// <summary>
    /// Converts a delay to a service code. Delays in [0, 10) give 65, and each further band (10,
    /// 15, 25, 35, 50) raises the code by one up to 70 for 50 and above, so 22.4 gives 67.
    /// </summary>
    internal static sbyte GetLevelOfServiceVehicles(double delay)
    {
        if (delay != -1.0 && delay != -2.0)
        {
            if (delay >= 0.0 && delay < 10.0)
            {
                return 65;
            }
            if (delay >= 10.0 && delay < 15.0)
            {
                return 66;
            }
            if (delay >= 15.0 && delay < 25.0)
            {
                return 67;
            }
            if (delay >= 25.0 && delay < 35.0)
            {
                return 68;
            }
            if (delay >= 35.0 && delay < 50.0)
            {
                return 69;
            }
            if (delay >= 50.0)
            {
                return 70;
            }
            // Reached only by negative delays other than the two sentinels.
            return 78;
        }
        else
        {
            // Both sentinel delays, -1.0 and -2.0, share this code.
            return 45;
        }
    }

    /// <summary>
    /// Computes queue length as 900T·((x − 1) + √((x − 1)² + (3600/C)·x / (150T)))·C/3600, with x =
    /// Vx/Cmx. T is used as passed, with no division by 60 as GetControlDelay does.
    /// </summary>
    internal static double GetQueueLength(double Vx, double Cmx, double T)
    {
        // Zero demand returns an empty queue before capacity is checked, so a zero capacity with
        // zero demand still gives 0.0.
        if (Vx == 0.0)
        {
            return 0.0;
        }
        if (Cmx == 0.0)
        {
            return -1.0;
        }
        double num = Vx / Cmx;
        if (num < 0.0)
        {
            return -1.0;
        }
        double num2 = num - 1.0;
        double num3 = 3600.0 / Cmx * num / (T * 150.0) + num2 * num2;
        double num4;
        // A negative value under the root is clamped to zero so Math.Sqrt cannot return NaN.
        if (num3 < 0.0)
        {
            num4 = 0.0;
        }
        else
        {
            num4 = num3;
        }
        // With Vx = 300, Cmx = 500 and T = 0.25, the root is √0.2752 ≈ 0.525. The queue is (0.525
        // − 0.4) × 225 × 500 / 3600 ≈ 3.9.
        return (Math.Sqrt(num4) + num2) * (T * 900.0) * (Cmx / 3600.0);
    }
}
