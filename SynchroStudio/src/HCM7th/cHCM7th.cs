/*
 * Holds fixed constants and lookup tables for the HCM 7th edition analysis, plus two static
 * helpers: a reference-phase check and a piecewise interpolation over CAV proportion. HCM7thH2N is
 * read by SIM_HCM7th.ApproachMovementToNema to turn an approach column and a movement into a NEMA
 * number. All members are static and read-only or stateless.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonExceptionsUnit;
using HCM6thSignalSupport;
using GrapHelpUnit;
using HCM6thSignalSupport_ReadLanesAndVolumes;
using HCM6thSignalSupport_FoundationalProcedures;
using HCM6thSignalSupport_ImportSignalParameters;
using HCM6thSignalSupport_NodeCompliance;
using DesignProject;
using HCM6thNEMADataUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynApproachsUnit;
using SynCoordinationUnit;

namespace HCM7th
{
    // Class definition with constant fields
    public class HCM7thUnit
    {
        public static readonly double iBuild = 8.28;
        public static readonly int maxSeg = 1;
        public static readonly int MaxNumberOfIntersections = 1;
        public static readonly int maxAP = 1;
        public static readonly int maxSteps = 1;
        public static readonly double AverageSpeedtoFFSRatio = 0.9;
        public static readonly double smallNbr = 1e-20;
        public static readonly int ThruSatFlowRate = 1800;
        public static readonly int TimeStep = 1;
        public static readonly double RightTurnClearanceTime = 0.6;
        public static readonly double CalibDelayDueToRights = 0.67;
        public static readonly double CalibSpeedVolume = 0.21;
        public static readonly double CalibTravelTime = 0.25;
        public static readonly double CalibStartUpTime = 0.0025;
        public static readonly double StartUpReactionTime = 1.3;

        /// <summary>
        /// The twelve entries form groups of three per approach column (left, through, right) and
        /// are indexed by (column - 1) * 3 + movement - 1.
        /// </summary>
        public static readonly int[] HCM7thH2N = { 5, 2, 12, 7, 4, 14, 1, 6, 16, 3, 8, 18 };
        public static readonly int[] HCM7thC2N = { 5, 2, 7, 4, 1, 6, 3, 8 };

        #region *******************  HCM7thHelpFunctions  ******************

        // Collection of helper methods for HCM 7th calculations.

        // Method to check if the current phase is a reference phase
        public static bool IsCurrentPhaseReferencePhase(int inputPhaseNumber, short[] currentTimePlanRefPhaseIds)
        {
            // Chosen simple and direct implementation as it is more efficient in critical parts of the code
            // instead of LINQ which has a generalized and not optimized method IEnumerable.Contains<T>
            for (int i = 0; i <= 1; ++i)
            {
                // Only indices 0 and 1 are checked, so the array needs at least two entries, and a
                // match in any later entry is ignored.
                if (currentTimePlanRefPhaseIds[i] == inputPhaseNumber)
                {
                    return true;
                }
            }
            return false;
        }

        // Method for Connected and Autonomous Vehicle (CAV) Interpolation
        public static double CAVInterpolation(double CAVProportion, double[] colValues)
        {
            double interpolatedValue;
            // Breakpoints fall every 20 from 0 to 100, so colValues needs at least six entries,
            // one per breakpoint.
            double[] CAVProportionLBL = { 0, 20, 40, 60, 80, 100 };

            // At or below 0, and at or above 100, the end values are returned with no
            // extrapolation. In between, the two breakpoints around the input are passed to
            // GetInterpolatedValue; for example, 30 uses 20 and 40 with colValues[1] and
            // colValues[2].
            if (CAVProportion <= CAVProportionLBL[0])
            {
                interpolatedValue = colValues[0];
            }
            else if (CAVProportion < CAVProportionLBL[1])
            {
                interpolatedValue = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue
                    (CAVProportion, CAVProportionLBL[0], colValues[0], CAVProportionLBL[1], colValues[1]);
            }
            else if (CAVProportion < CAVProportionLBL[2])
            {
                // Because each test is strict, an input exactly on a breakpoint such as 20 falls
                // into the next interval and sits at that interval's left end.
                interpolatedValue = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue
                    (CAVProportion, CAVProportionLBL[1], colValues[1], CAVProportionLBL[2], colValues[2]);
            }
            else if (CAVProportion < CAVProportionLBL[3])
            {
                interpolatedValue = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue
                    (CAVProportion, CAVProportionLBL[2], colValues[2], CAVProportionLBL[3], colValues[3]);
            }
            else if (CAVProportion < CAVProportionLBL[4])
            {
                interpolatedValue = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue
                    (CAVProportion, CAVProportionLBL[3], colValues[3], CAVProportionLBL[4], colValues[4]);
            }
            else if (CAVProportion < CAVProportionLBL[5])
            {
                interpolatedValue = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue
                    (CAVProportion, CAVProportionLBL[4], colValues[4], CAVProportionLBL[5], colValues[5]);
            }
            else
            {
                interpolatedValue = colValues[5];
            }
            return interpolatedValue;
        }
        #endregion
    }
}
