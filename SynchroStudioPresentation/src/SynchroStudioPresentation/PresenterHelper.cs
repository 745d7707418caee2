/*
 * Holds static conversions for presenters. Two of them move a value between a stored integer scale
 * and a double with a given number of decimal places. LanesAndSharingToIconIndices turns a lane
 * count, sharing flags and a direction into the list of eLaneDirsSVG icon indices to draw. Each
 * direction group has its own icon set. When there are many lanes, the inner lanes collapse into
 * one icon chosen by offsetting from a base enum member by the lane count.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;
using System;
using System.Collections.Generic;

namespace SynchroStudioPresentation
{
    public static class PresenterHelper
    {
        /// <summary>
        /// Returns a double number rounded to the specified decimal places.
        /// </summary>
        /// <param name="value">A double number to be rounded to the specified decimal places.</param>
        /// <param name="decimalPlaces">A number of decimal places to round a value.</param>
        /// <param name="roundType">A rounding method. None is default (inaccurate floating point numbers precision).</param>
        public static double ApplyDecimalPlacesAndRounding(double value, int decimalPlaces, RoundType roundType = RoundType.None)
        {
            switch (roundType)
            {
                case RoundType.Away:
                    return Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
                case RoundType.Even:
                    return Math.Round(value, decimalPlaces, MidpointRounding.ToEven);
                // Without a rounding mode, the value is not rounded but divided by 10 per decimal
                // place, so 1234 with 2 places gives 12.34. Math.Round in the other branches
                // throws ArgumentOutOfRangeException for more than 15 places.
                default:
                    if (decimalPlaces <= 0)
                        return value;
                    double divisor = 1;
                    for (int i = 0; i < decimalPlaces; i++)
                    {
                        divisor *= 10;
                    }
                    return value / divisor;
            }
        }

        /// <summary>
        /// Converts a double to the int and shifts a decimal point to the right.
        /// </summary>
        /// <param name="value">A double number to be converted.</param>
        /// <param name="decimalPlaces">A number of decimal places to round a value.</param>
        /// <returns>An integer number</returns>
        public static int DoubleToIntDecimal(double value, int decimalPlaces)
        {
            // With zero or negative places the value is truncated toward zero, so 2.7 gives 2 and
            // is not rounded.
            if (decimalPlaces <= 0)
                return (int)value;

            for(int i=0; i < decimalPlaces; i++)
            {
                value *= 10;
            }
            // Multiplies by 10 per place and then rounds halves away from zero, so 1.25 with 1
            // place becomes 12.5 and then 13.
            return (int)Math.Round(value, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns one entry per drawn icon, in lane order from index 0. A lane count of 0, or a
        /// direction not listed below, yields an empty array.
        /// </summary>
        public static int[] LanesAndSharingToIconIndices(LanesAndShareComboValue value)
        {
            var result = new List<int>();
            bool isMore4Icon = false;
            eLaneDirsSVG icon;

            switch (value.Direction)
            {
                case DirectionEnum.EB:
                    {
                        // Up to three lanes get one RightHalfBar each. Four or more lanes get a
                        // single icon offset from TRible, so 4 gives TRible and 5 gives TRible +
                        // 1. This relies on those enum members counting up by lane number.
                        if (value.LanesNumber < 4)
                        {
                            for (int i = 0; i < value.LanesNumber; i++)
                            {
                                result.Add((int)eLaneDirsSVG.RightHalfBar);
                            }
                        }
                        else
                        {
                            result.Add((int)eLaneDirsSVG.TRible + value.LanesNumber - 4);
                        }
                        break;
                    }
                case DirectionEnum.NB:
                case DirectionEnum.NW:
                    {
                        for (int i = 0; i < value.LanesNumber; i++)
                        {
                            // The first lane takes a left-shared icon when LeftShared is set. A
                            // single lane shared on both sides gets LRTee.
                            if (i == 0 && value.LeftShared)
                            {
                                if (i == value.LanesNumber - 1 && value.RightShared)
                                {
                                    result.Add((int)eLaneDirsSVG.LRTee);
                                }
                                else
                                {
                                    result.Add((int)eLaneDirsSVG.LaneLTee);
                                }
                            }
                            else if (i == value.LanesNumber - 1 && value.RightShared)
                            {
                                result.Add((int)eLaneDirsSVG.BarRTee);
                            }
                            else if (value.LanesNumber <= 3)
                            {
                                // Plain inner lanes of a one- to three-lane approach use raw index
                                // 0 rather than a named member.
                                result.Add(0);
                            }
                            else if (value.LanesNumber <= 4 && !isMore4Icon)
                            {
                                // With exactly four lanes shared on both sides, the two inner
                                // lanes collapse into one LL - 1 icon, giving LaneLTee, LL - 1,
                                // BarRTee. Otherwise each inner lane gets LaneR.
                                if (value.LeftShared && value.RightShared)
                                {
                                    result.Add((int)eLaneDirsSVG.LL + value.LanesNumber - 5);
                                    isMore4Icon = true;
                                }
                                else
                                {
                                    result.Add((int)eLaneDirsSVG.LaneR);
                                }
                            }
                            else if (!isMore4Icon)
                            {
                                // Five or more lanes: the first unshared inner lane adds LL +
                                // lanes - 5, for example LL + 1 for six lanes. The isMore4Icon
                                // flag then drops every later inner lane.
                                result.Add((int)eLaneDirsSVG.LL + value.LanesNumber - 5);
                                isMore4Icon = true;
                            }
                        }
                        break;
                    }
                case DirectionEnum.SB:
                    {
                        // The defaults are RightLine for up to three lanes and AVLane above that.
                        // Edge lanes are then overridden by the shared icons.
                        for (int i = 0; i < value.LanesNumber; i++)
                        {
                            icon = eLaneDirsSVG.RightLine;
                            if (value.LanesNumber > 3)
                            {
                                icon = eLaneDirsSVG.AVLane;
                            }
                            if (i == 0 && value.LeftShared)
                            {
                                icon = eLaneDirsSVG.BarLTee;
                                if (i == value.LanesNumber - 1 && value.RightShared)
                                {
                                    icon = eLaneDirsSVG.BarLRTee;
                                }
                            }
                            else if (i == value.LanesNumber - 1 && value.RightShared)
                            {
                                icon = eLaneDirsSVG.LaneRTee;
                            }
                            // Collapse happens for AVLane lanes on approaches of more than four
                            // lanes, or for inner lanes of a four-lane approach shared on both
                            // sides. Only the first such lane adds LL + lanes - 5 and the rest are
                            // skipped. Five unshared lanes therefore yield a single LL icon.
                            if ((icon == eLaneDirsSVG.AVLane && value.LanesNumber > 4) ||
                                ((i > 0 && i < value.LanesNumber - 1) && value.LanesNumber == 4 && value.LeftShared && value.RightShared))
                            {
                                if (isMore4Icon)
                                    continue;
                                icon = eLaneDirsSVG.LL + value.LanesNumber - 5;
                                isMore4Icon = true;
                            }
                            result.Add((int)icon);
                        }
                        break;
                    }
                case DirectionEnum.WB:
                case DirectionEnum.ST:
                    {
                        // Same scheme as southbound, with TurnL, LeftSplit and LanesR at the
                        // edges, RR above three lanes and LLine otherwise.
                        for (int i = 0; i < value.LanesNumber; i++)
                        {
                            if (i == 0 && value.LeftShared)
                            {
                                if (i == value.LanesNumber - 1 && value.RightShared)
                                {
                                    icon = eLaneDirsSVG.LeftSplit;
                                }
                                else
                                {
                                    icon = eLaneDirsSVG.TurnL;
                                }
                            }
                            else if (i == value.LanesNumber - 1 && value.RightShared)
                            {
                                icon = eLaneDirsSVG.LanesR;
                            }
                            else if (value.LanesNumber > 3)
                            {
                                icon = eLaneDirsSVG.RR;
                            }
                            else
                            {
                                icon = eLaneDirsSVG.LLine;
                            }

                            // Collapses exactly as in the southbound case, keying on RR instead of
                            // AVLane.
                            if ((icon == eLaneDirsSVG.RR && value.LanesNumber > 4) ||
                                ((i > 0 && i < value.LanesNumber - 1) && value.LanesNumber == 4 && value.LeftShared && value.RightShared))
                            {
                                if (isMore4Icon)
                                    continue;
                                icon = eLaneDirsSVG.LL + value.LanesNumber - 5;
                                isMore4Icon = true;
                            }
                            result.Add((int)icon);
                        }
                        break;
                    }
            }
            return result.ToArray();
        }
    }
}
