/*
 * Holds two-line column header text for a cycle results table, with one imperial and one metric
 * set. Each has twelve columns of header text.
 */
using System;

namespace SynCyclesFrm
{
    public class SynCyclesFrmUnit
    {
        /// <summary>
        /// Indexed [column, line]: [c,0] is the top header line and [c,1] the bottom, so [3,0] is
        /// "Total" and [3,1] is "Delay (hr)".
        /// </summary>
        public static readonly string[,] colLabels = new string[12, 2] { { "Cycle", "Length" }, { "Perform", "Index" }, { "Queue", "Delay (hr)" }, { "Total", "Delay (hr)" },
                                                                    { "Delay / ", "Veh (s)" }, { "Total", "Stops" }, { "Stops /", "Veh" }, { "", "Fuel (gal)" },
                                                                    { "Unserved", "Vehicles" }, { "Dilemma", "Vehicles" }, { "% Dilemma", "Vehicles" }, { "Average", "Spd (mph)" } };
        /// <summary>
        /// Metric set in the same column order; column 2 reads "Block" instead of "Queue", and fuel
        /// and speed use litres and km/hr.
        /// </summary>
        public static readonly string[,] colLabelsM = new string[12, 2] { { "Cycle", "Length" }, { "Perform", "Index" }, { "Block", "Delay (hr)" }, { "Total", "Delay (hr)" },
                                                                    { "Delay / ", "Veh (s)" }, { "Total", "Stops" }, { "Stops /", "Veh" }, { "", "Fuel (l)" },
                                                                    { "Unserved", "Vehicles" }, { "Dilemma", "Vehicles" }, { "% Dilemma", "Vehicles" }, { "Average", "Spd (km/hr)" } };
    }
}
