/*
 * Static helpers for time plans: GetNetX hands back a plan's network object, and GetSequence turns
 * a 4×4 grid of phase-number pairs into a set of sequence-plan flags by matching each row against
 * the exclusive and default assignment tables in TimePlanScenarioUnit. All state is static and
 * shared by every caller, and finalizing any instance clears TempList for everyone.
 */
using System.Collections.Generic;
using AdditionalClasses;

namespace SynchroStudio.Models.V12.Core
{
    public class TimePlanUnitUnit
    {
        /// <summary>
        /// Shared by all instances and starts at 0.
        /// </summary>
        public static int recentTP { get; set; } = 0;
        public static List<object> TempList { get; set; } = new List<object>();

        /// <summary>
        /// Runs on the finalizer thread whenever any instance is collected, so code that reads
        /// TempList afterwards gets null rather than an empty list.
        /// </summary>
        ~TimePlanUnitUnit()
        {
            TempList = null;
        }

        /// <summary>
        /// The cast goes through object, so it fails with InvalidCastException if mTimePlanNet
        /// holds a different type, while null passes through.
        /// </summary>
        public static TCNetwork GetNetX(TCTimePlan time_plan)
        {
            return (TCNetwork)(object)time_plan.mTimePlanNet;
        }

        /// <summary>
        /// phaseSeq is read 1-based, with indices 1 to 4 in every dimension, so each dimension
        /// needs length 5 or more and slot 0 is ignored; the reference tables are 0-based, hence I
        /// - 1, J - 1 and slots 0 to 3.
        /// </summary>
        public static SetOf<sSequencePlanEnum> GetSequence(short[,,] phaseSeq)
        {
            SetOf<sSequencePlanEnum> Result;
            SetOf<sSequencePlanEnum> Item;
            var I = 0;
            var J = 0;
            bool is_SPAUTO;
            bool is_NONSTANDARD;
            Result = default;
            // Starts true; any row that matches neither reference table, or a row 3 or 4 that
            // matches the exclusive table, clears it.
            is_NONSTANDARD = true;
            for (I = 1; I <= 4; I++)
            {
                is_SPAUTO = true;
                for (J = 1; J <= 4; J++)
                {
                    // A pair is checked against the table in whichever order puts its smaller
                    // number against the table's first slot; equal values take the else branch and
                    // are checked in swapped order.
                    if (phaseSeq[I, J, 1] < phaseSeq[I, J, 2])
                    {
                        if (phaseSeq[I, J, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 0] || phaseSeq[I, J, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 1]) is_SPAUTO = false;
                    }
                    else
                    {
                        if (phaseSeq[I, J, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 1] || phaseSeq[I, J, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 0]) is_SPAUTO = false;
                    }

                    if (phaseSeq[I, J, 3] < phaseSeq[I, J, 4])
                    {
                        if (phaseSeq[I, J, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 2] || phaseSeq[I, J, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 3]) is_SPAUTO = false;
                    }
                    else if (phaseSeq[I, J, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 3] || phaseSeq[I, J, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[I - 1, J - 1, 2])
                    {
                        is_SPAUTO = false;
                    }
                }

                if (is_SPAUTO == true)
                {
                    // Only rows 1 and 2 contribute a flag when they match the exclusive table; a
                    // match in row 3 or 4 clears the flag instead.
                    switch (I)
                    {
                        case 1:
                            {
                                Item = default;
                                Item.Add(sSequencePlanEnum.sp1256);
                                Result = Result + Item;
                                break;
                            }

                        case 2:
                            {
                                Item = default;
                                Item.Add(sSequencePlanEnum.sp3478);
                                Result = Result + Item;
                                break;
                            }

                        default:
                            {
                                is_NONSTANDARD = false;
                                break;
                            }
                    }
                }
                else
                {
                    // A row that fails the exclusive check must match the default table in every
                    // pair, or the flag is cleared.
                    for (J = 1; J <= 4; J++)
                    {
                        if (phaseSeq[I, J, 1] < phaseSeq[I, J, 2])
                        {
                            if (phaseSeq[I, J, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 0] || phaseSeq[I, J, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 1]) is_NONSTANDARD = false;
                        }
                        else
                        {
                            if (phaseSeq[I, J, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 1] || phaseSeq[I, J, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 0]) is_NONSTANDARD = false;
                        }

                        if (phaseSeq[I, J, 3] < phaseSeq[I, J, 4])
                        {
                            if (phaseSeq[I, J, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 2] || phaseSeq[I, J, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 3]) is_NONSTANDARD = false;
                        }
                        else if (phaseSeq[I, J, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 3] || phaseSeq[I, J, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[I - 1, J - 1, 2])
                        {
                            is_NONSTANDARD = false;
                        }
                    }
                }
            }

            // For example, row 1 matching the exclusive table and rows 2 to 4 matching the default
            // table gives {sp1256, spAuto}, while any other mismatch adds spNonStandard.
            if (is_NONSTANDARD == true)
            {
                Item = default;
                Item.Add(sSequencePlanEnum.spAuto);
                Result = Result + Item;
            }
            else
            {
                Item = default;
                Item.Add(sSequencePlanEnum.spNonStandard);
                Result = Result + Item;
            }

            return Result;
        }
    }
}
