using IntegrationAPI.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using tw.DataContract.SynchroIntegration;

namespace SynchroCOMWrapper.Class
{
    /// <summary>
    /// This holds one pattern's timing plan, flattened into one array per column. ImportATMSJSON
    /// fills it, and ConvertRingAndBarrier followed by ToDataContract writes it back. Per-phase
    /// arrays are zero-based, with phase 1 at index 0.
    /// </summary>
    public class SynchroIntermediate
    {
        // Serializer settings
        private JsonSerializerSettings oSettings;


        // ****************************
        // ** Modes_Coordination_Plus **
        // ****************************
        public Int32? Coordination_Modes_Plus_ForceOffMode;

        // *********************************
        // ** Pattern_Transition_Cord_Phs **
        // *********************************
        public Int32? Pattern_Tran_CoorPhs_Off_Ref;

        // **************************
        // ** Phase_Times_and_Options **
        // **************************
        public Int32?[] Phase_Times_And_Options_Enable_P;
        public Int32?[] Phase_Times_And_Options_Min_Recall;
        public Int32?[] Phase_Times_And_Options_Max_Recall;
        public Int32?[] Phase_Times_And_Options_Ped_Recall;
        public Int32?[] Phase_Times_And_Options_Dual_Entry;
        public Int32?[] Phase_Times_And_Options_Min_Grn;
        public Int32?[] Phase_Times_And_Options_Max_Split;
        public Single?[] Phase_Times_And_Options_Yel_Clr;
        public Single?[] Phase_Times_And_Options_Red_Clr;
        public Single?[] Phase_Times_And_Options_Gap_Ext;
        public Single?[] Phase_Times_And_Options_Gap_Reduce_Min_Gap;
        public Int32?[] Phase_Times_And_Options_Gap_Reduce_Time_B4;
        public Int32?[] Phase_Times_And_Options_Gap_Reduce_Time_To;
        public Int32?[] Phase_Times_And_Options_Walk;
        public Int32?[] Phase_Times_And_Options_Ped_Clr;
        /// <summary>
        /// Overlap_Programming_Inc is indexed as [overlap row, included slot], with 32 slots per
        /// row.
        /// </summary>
        public Int32?[,] Overlap_Programming_Inc;

        // ************
        // ** Patern **
        // ************
        public Int32 Patterns_Number;
        public Int32? Patterns_Cycle;
        public Int32? Patterns_Offset;
        public Int32? Patterns_Split;
        public Int32? Patterns_Seqnc;

        // *******************
        // ** Splits_Expanded **
        // *******************
        public Int32?[,] Splits_Expanded_Coord_Phase;
        /// <summary>
        /// After an import these arrays have a single row at index 0 and 32 columns, one per phase.
        /// </summary>
        public Int32?[,] Splits_Expanded_Mode;
        public Int32?[,] Splits_Expanded_Time;

        // *******************
        // ** TimingPlan.Phase_Times_and_Options.Concur_1 **
        // *******************
        public Int32?[,] Phase_Times_and_Options_Concur;

        // *******************
        // ** TimingPlan.Phase_Times_and_Options.Ring **
        // *******************
        public Int32?[] Phase_Times_and_Options_Ring;

        // *******************
        // ** Ring_Sequences **
        // *******************
        public Ring_Sequences[] RingSequences;

        // *******************
        // ** Synchro Ring and Barrier **
        // *******************
        public Int32[,,] SynchroRingAndBarrier;

        public SynchroIntermediate()
        {
            oSettings = new JsonSerializerSettings();
            oSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
        }

        // check to see if there is a valid pattern number
        private bool HasPattern()
        {
            // ReadPattern has already mapped pattern 254 to 0, so both count as no pattern.
            return Patterns_Number != 0;
        }

        // check to see if the 'Cycle' value if the pattern is set to a non-zero value
        private bool HasCycle()
        {
            // Null and 0 both count as no cycle.
            return Patterns_Cycle is { } cycle && !(cycle == default);
        }

        // check to see if the 'Spit' value if the pattern is set to a non-zero value
        private bool HasSplit()
        {
            // Null and 0 both count as no split.
            return Patterns_Split is { } split && !(split == default);
        }


        // look to see that there is a valid split and cycle length so you can validate certain things
        private bool IsCoordinated()
        {
            // A plan counts as coordinated only when both cycle and split are non-zero.
            return HasCycle() && HasSplit();
        }

        // setup the initial Phase_Times_And_Options arrays
        // the propeties in this class all contain a property named the same as what is
        // listed in the JSON structure
        private Phase_Times_and_Options[] InitializePhaseTimesAndOptions(TimingPlan timingPlan)
        {
            var phaseTimes = timingPlan.Phase_Times_and_Options.First().Value;

            // Every array is sized to the number of rows in the first Phase_Times_and_Options
            // table, and row i is taken as phase i + 1. Enable_P is only allocated here and is
            // filled later by ReadEnableP.
            this.Phase_Times_And_Options_Enable_P = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Min_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Max_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Ped_Recall = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Dual_Entry = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Min_Grn = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Max_Split = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Yel_Clr = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Red_Clr = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Ext = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Min_Gap = new float?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Time_B4 = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Gap_Reduce_Time_To = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Walk = new int?[phaseTimes.Length];
            this.Phase_Times_And_Options_Ped_Clr = new int?[phaseTimes.Length];

            return phaseTimes;
        }

        /// <summary>
        /// This fills every per-phase array except Enable_P. Alternate tables are chosen through
        /// the pattern's Pattern_Tran_CoorPhs row.
        /// </summary>
        private void ReadPhaseTimesAndOptions(Phase_Times_and_Options[] phaseTimes, TimingPlan timingPlan, int patternNumber)
        {
            var phaseOptionsAltIndex = this.GetPhaseOptionsAltIndex(patternNumber, timingPlan);
            var phaseTimesAltIndex = this.GetPhaseTimesAltIndex(patternNumber, timingPlan);

            // loop through all possible phases and set the values accordingly
            for (int i = 0; i < phaseTimes.Length; i++)
            {
                // The recall flags, and the Gap_Reduce values further down, always come from the
                // main table. Alternate tables only supply the values read through
                // GetValueForPhase and GetDualEntryForPhase.
                this.Phase_Times_And_Options_Min_Recall[i] = phaseTimes[i].Min_Recall.HasValue ? (int)phaseTimes[i].Min_Recall : null;
                this.Phase_Times_And_Options_Max_Recall[i] = phaseTimes[i].Max_Recall.HasValue ? (int)phaseTimes[i].Max_Recall : null;
                this.Phase_Times_And_Options_Ped_Recall[i] = phaseTimes[i].Ped_Recall.HasValue ? (int)phaseTimes[i].Ped_Recall : null;

                // check for any additional settings if there are alternate tables
                this.Phase_Times_And_Options_Dual_Entry[i] = this.GetDualEntryForPhase(i, phaseOptionsAltIndex, timingPlan);
                // GetValueForPhase takes a 1-based phase number, while the arrays here are
                // zero-based.
                this.Phase_Times_And_Options_Min_Grn[i] = (int?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Min_Grn", "Min_Grn");
                this.Phase_Times_And_Options_Max_Split[i] = this.GetMaxGreen(i + 1, phaseTimesAltIndex, phaseOptionsAltIndex, timingPlan, patternNumber);
                this.Phase_Times_And_Options_Yel_Clr[i] = (float?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Yel_Clr", "Yel_Clr");
                this.Phase_Times_And_Options_Red_Clr[i] = (float?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Red_Clr", "Red_Clr");
                this.Phase_Times_And_Options_Gap_Ext[i] = (float?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Gap_Ext", "Gap_Ext");
                this.Phase_Times_And_Options_Gap_Reduce_Min_Gap[i] = phaseTimes[i].Gap_Reduce_Min_Gap;
                this.Phase_Times_And_Options_Gap_Reduce_Time_B4[i] = phaseTimes[i].Gap_Reduce_Time_B4;
                this.Phase_Times_And_Options_Gap_Reduce_Time_To[i] = phaseTimes[i].Gap_Reduce_Time_To;
                this.Phase_Times_And_Options_Walk[i] = (int?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Walk", "Walk");
                this.Phase_Times_And_Options_Ped_Clr[i] = (int?)this.GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan, "Ped_Clr", "Ped_Clr");
            }
        }

        // MaxGreen of zero, null or none are the same for Synchro, so the only difference we really care about here is
        // max_2 or max_1
        private int? GetMaxGreen(int phaseNumber, int? phaseTimesAltIndex, int? phaseOptionsAltIndex, TimingPlan timingPlan, int patternNumber)
        {
            //steps:
            // 1 - get max_1 and max_2 from the Phase_Times_and_Options
            // 2 - check if the alt tables has an Max_2 settings, if so then return that
            // 3 - check if the pattern tran has any max 2 settings for that phase, if so then return that
            // 4 - return max_1
            var maxGreenMax1 = (int?)this.GetValueForPhase(phaseNumber, phaseTimesAltIndex, timingPlan, "Max_1", "Max_1");
            var maxGreenMax2 = (int?)this.GetValueForPhase(phaseNumber, phaseTimesAltIndex, timingPlan, "Max_2", "Max_2");

            // check the Phase Options Alt Table
            if (phaseOptionsAltIndex != null)
            {
                // If the phase options alternate table has a row for this phase, that row alone
                // decides. The pattern-level Max_2 below is then not consulted, even when the
                // row's Max_2 is Off.
                var phaseOptionsAlt = timingPlan.Phase_Options_Alt.ElementAt((int)phaseOptionsAltIndex);

                foreach (var phaseOption in phaseOptionsAlt.Value)
                {
                    if (phaseOption.Assigned_P == phaseNumber)
                    {
                        return phaseOption.Max_2 == Toggle.On ? maxGreenMax2 : maxGreenMax1;
                    }
                }
            }

            // check the Patterns
            // See if we have a set Pattern Transition CoorPhs that will force Max_2 to be valid in this
            // pattern for this phase
            // get the settings based on the patternNumber
            var patternCoordinates = timingPlan.Pattern_Tran_CoorPhs.First().Value;

            // there is no pattern so we probably are not using patterns, so we bail out by just returning maxGreenMax1
            if (patternNumber != 0)
            {
                foreach (var pattern in patternCoordinates)
                {
                    if (pattern.PATTERN == patternNumber)
                    {
                        // Max_2 On here only picks Max_2 for phases that have no row in the phase
                        // options alternate table.
                        if (pattern.Max_2 != null && pattern.Max_2 == Toggle.On)
                        {
                            return maxGreenMax2;
                        }
                    }
                }
            }

            return maxGreenMax1;
        }

        private void ReadOverlaps(TimingPlan timingPlan, int patternNumber)
        {
            if (timingPlan.Overlap_Programming != null)
            {
                // this is a list of phases that are to be removed from the Overlap_Programming_Inc array
                List<int> removedIncludedPhases = new List<int>();

                Overlap_Programming[] overlapProgramming;
                List<List<int>> overlapsList;

                // HasPattern reads Patterns_Number, which ReadPattern has already mapped from 254
                // to 0. Pattern 254 therefore never removes overlaps.
                if (this.HasPattern() && timingPlan.Patternplus != null)
                {
                    var patternPlus = timingPlan.Patternplus.First();

                    foreach (var item in patternPlus.Value)
                    {
                        // Use the Patternplus.OlpOff_1-32 so see if we should not use this Overlap
                        if (item != null)
                        {
                            if (item.PATTERN == patternNumber)
                            {
                                if (item.OlpOff_1 == LOOKUP_16.On)
                                {
                                    // OlpOff_n switches off overlap row n - 1, counted by position
                                    // in the first Overlap_Programming table. For example,
                                    // OlpOff_3 On drops the third overlap row.
                                    removedIncludedPhases.Add(0);
                                }

                                if (item.OlpOff_2 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(1);
                                }

                                if (item.OlpOff_3 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(2);
                                }

                                if (item.OlpOff_4 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(3);
                                }

                                if (item.OlpOff_5 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(4);
                                }

                                if (item.OlpOff_6 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(5);
                                }

                                if (item.OlpOff_7 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(6);
                                }

                                if (item.OlpOff_8 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(7);
                                }

                                if (item.OlpOff_9 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(8);
                                }

                                if (item.OlpOff_10 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(9);
                                }

                                if (item.OlpOff_11 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(10);
                                }

                                if (item.OlpOff_12 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(11);
                                }

                                if (item.OlpOff_13 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(12);
                                }

                                if (item.OlpOff_14 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(13);
                                }

                                if (item.OlpOff_15 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(14);
                                }

                                if (item.OlpOff_16 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(15);
                                }

                                if (item.OlpOff_17 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(16);
                                }

                                if (item.OlpOff_18 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(17);
                                }

                                if (item.OlpOff_19 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(18);
                                }

                                if (item.OlpOff_20 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(19);
                                }

                                if (item.OlpOff_21 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(20);
                                }

                                if (item.OlpOff_22 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(21);
                                }

                                if (item.OlpOff_23 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(22);
                                }

                                if (item.OlpOff_24 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(23);
                                }

                                if (item.OlpOff_25 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(24);
                                }

                                if (item.OlpOff_26 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(25);
                                }

                                if (item.OlpOff_27 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(26);
                                }

                                if (item.OlpOff_28 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(27);
                                }

                                if (item.OlpOff_29 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(28);
                                }

                                if (item.OlpOff_30 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(29);
                                }

                                if (item.OlpOff_31 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(30);
                                }

                                if (item.OlpOff_32 == LOOKUP_16.On)
                                {
                                    removedIncludedPhases.Add(31);
                                }
                            }
                        }
                    }
                }

                var overlaps = timingPlan.Overlap_Programming.First();
                overlapProgramming = overlaps.Value;

                overlapsList = this.GetOverlapPhases(overlapProgramming);

                // Rows are kept per overlap position so row i still matches overlap i + 1 on
                // export. Removed overlaps and unused columns stay null, and GetOverlapProgramming
                // later drops rows with no non-zero entries.
                this.Overlap_Programming_Inc = new int?[overlapsList.Count, 32];

                for (int i = 0; i < overlapsList.Count; i++)
                {
                    // check here to see if the i is found i the removedIncludedPhases List, and if so, skip
                    // since Synchro does not support that type of thing
                    if (!removedIncludedPhases.Contains(i))
                    {
                        // GetOverlapPhases collects at most one entry per Inc column, so a row
                        // never exceeds the 32 columns allocated here.
                        for (int j = 0; j < overlapsList[i].Count; j++)
                        {
                            this.Overlap_Programming_Inc[i, j] = overlapsList[i][j];
                        }
                    }
                }
            }
        }

        // read in the pattern information to create the SynchroIntermediate object
        private void ReadPattern(int patternNumber, TimingPlan timingPlan)
        {
            // pattern 254 is treated the same as no pattern
            if (patternNumber == 254)
            {
                // Patterns_Number is mapped, but later steps still receive the unmapped
                // patternNumber and look it up as 254.
                this.Patterns_Number = 0;
            }
            else
            {
                this.Patterns_Number = patternNumber;
            }

            // If we don't have a pattern number then set everything to null and get out
            if (this.Patterns_Number == 0)
            {
                this.Patterns_Cycle = null;
                this.Patterns_Split = null;
                this.Patterns_Offset = null;
                this.Patterns_Seqnc = null;

                return;
            }

            var patterns = timingPlan.Patterns.First().Value;

            // look through the Patterns Table for the pattern from the scheduler
            // and all the pattern's values for those found in that pattern
            foreach(var pattern in patterns)
            {
                if (pattern.PATTERN == patternNumber)
                {
                    // If no Patterns row matches, Cycle, Offset, Split and Seqnc are not touched.
                    // On a fresh instance they stay null, and on a reused one they keep the
                    // earlier import's values.
                    this.Patterns_Cycle = pattern.Cycle;
                    this.Patterns_Offset = pattern.Offset;
                    this.Patterns_Split = pattern.Split;
                    this.Patterns_Seqnc = pattern.Seqnc;

                    break;
                }
            }

        }

        /// <summary>
        /// Without a split, the Splits_Expanded arrays stay unallocated, or keep any earlier
        /// import's values, and the later steps guard with HasSplit.
        /// </summary>
        private void ReadSplitsExpanded(TimingPlan timingPlan)
        {
            if (this.HasSplit())
            {
                // the Splits_Expanded table used is the one selected by the pattern's Split value.
                // Since we know we have a column for all possible phases, we can use those phase
                // numbers to map into the columns of the splits_expanded_coord_phase 2 dimensional
                // array, for the splits_expand_mode and splits_expanded_time, we can assume the
                // first dimension to be zero, so both of those objects are 2 dimensional simply because
                // Synchro expects them to be.
                var splitIndex = (int)this.Patterns_Split - 1;

                // The pattern's Split value is a 1-based position among the Splits_Expanded
                // tables, so Split 3 reads ElementAt(2).
                var split = timingPlan.Splits_Expanded.ElementAt(splitIndex);
                var splitsExpanded = split.Value;

                // this will always be at 1 for the 1st dimensional index to match NL Synchro
                this.Splits_Expanded_Coord_Phase = new int?[1, 32];
                this.Splits_Expanded_Mode = new int?[1, 32];
                this.Splits_Expanded_Time = new int?[1, 32];

                // read in the splits_expanded
                foreach (var splitExpanded in splitsExpanded)
                {
                    // we know we will always have a phase, mode, and time for each index
                    // so save those off here
                    // The Splits_Expanded tab has an index, which we will use after subtracting 1
                    var index = (int)splitExpanded.SPLIT_EXPANDED - 1;
                    this.Splits_Expanded_Coord_Phase[0, index] = splitExpanded.Coord_Phase != null ? (int)splitExpanded.Coord_Phase : null;
                    this.Splits_Expanded_Mode[0, index] = splitExpanded.Mode != null ? (int)splitExpanded.Mode : null;
                    this.Splits_Expanded_Time[0, index] = splitExpanded.Time;
                }
            }
        }

        /// <summary>
        /// The patternNumber parameter is not read here. The overrides depend only on HasSplit and
        /// the split modes.
        /// </summary>
        private void ReadEnableP(int patternNumber, Phase_Times_and_Options[] phaseTimes)
        {
            for (int i = 0; i < phaseTimes.Length; i++)
            {
                // get the initial Enable P
                this.Phase_Times_And_Options_Enable_P[i] = phaseTimes[i].Enable_P != null ? (int)phaseTimes[i].Enable_P : null;

                // the Mode of 7 (Max Recall and Inhibit Max) means we should set Enable_P to 0 (Off)
                // the Mode or 10 (No Skip) means we should set Enable_P to 1 (On)
                if (this.HasSplit())
                {
                    // Splits_Expanded_Mode column i is taken as phase i + 1. A mode override
                    // replaces whatever Enable_P the phase table had.
                    if (this.Splits_Expanded_Mode[0, i] == 7)
                    {
                        this.Phase_Times_And_Options_Enable_P[i] = 0;
                    }
                    else if (this.Splits_Expanded_Mode[0, i] == 10)
                    {
                        this.Phase_Times_And_Options_Enable_P[i] = 1;
                    }
                }
            }

        }

        private void ReadRecallMode(int patternNumber, Phase_Times_and_Options[] phaseTimes)
        {
            // All three checks are needed here, because the Splits_Expanded arrays only exist when
            // a split is set.
            if (this.HasPattern() && this.HasCycle() && this.HasSplit())
            {

                for (int i = 0; i < phaseTimes.Length; i++)
                {
                    // a mode of 2 leaves the recalls as they are,
                    // a mode of 3 turns on the Min Recall,
                    // a mode of 4 turns on the Max Recall,
                    // a mode of 5 turns on the Ped Recall
                    if (this.Splits_Expanded_Mode[0, i] != 2)
                    {
                        if (this.Splits_Expanded_Mode[0, i] == 3)
                        {
                            // Modes only ever switch a recall on. A recall already on in the phase
                            // table is never cleared here.
                            this.Phase_Times_And_Options_Min_Recall[i] = 1;
                        }

                        if (this.Splits_Expanded_Mode[0, i] == 4)
                        {
                            this.Phase_Times_And_Options_Max_Recall[i] = 1;
                        }

                        if (this.Splits_Expanded_Mode[0, i] == 5)
                        {
                            this.Phase_Times_And_Options_Ped_Recall[i] = 1;
                        }
                    }
                }

            }

        }


        /// <summary>
        /// The ring sequence comes from the pattern's Seqnc first, then from the first Unit_Parms
        /// row. If neither gives a usable value, the method throws.
        /// </summary>
        private void ReadRingAndBarrier(TimingPlan timingPlan)
        {
            int ringAndBarrier = 1;

            // first check the Patterns.Seqcn value, then the Unit_Parms.Free_Ring_Sequence if that
            // pattern index is not there
            if (Patterns_Seqnc != null)
            {
                // A Seqnc of 0 is non-null and is taken as is, so it skips the Unit_Parms fallback
                // and ends at the "could not be determined" exception below.
                ringAndBarrier = (int)Patterns_Seqnc;
            }
            else
            {
                // we have a value here, so use it, but we always only want the first Unit_Parms
                // so call First() on the list
                if (timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence != null)
                {
                    ringAndBarrier = (int)timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence;
                }
                else
                {
                    // we can't really go forward if we can't determine the ring sequence, and there
                    // is no Unit_Parms.Free_Ring_Sequence or Patterns.Seqcn without that we don't
                    // know what ring sequence to use, so throw an error here
                    throw new Exception("Ring sequence could not be determined.");
                }
            }

            // if we can't find the ring sequence based on the passed in Patterns.Seqcn or the Unit_Parms.Free_Ring_Sequence
            // then we should not try importing or validating, these should not run in that scenario
            if (ringAndBarrier > 0)
            {
                // Ring_Sequences is picked by position: sequence 2 reads the second table. The
                // conversion is built from the JSON's first Phase_Times_and_Options table, not
                // from this object's arrays.
                RingAndBarrierConversion ringAndBarrierConversion = new(timingPlan.Ring_Sequences.ElementAt(ringAndBarrier - 1).Value, timingPlan.Phase_Times_and_Options.First().Value);

                // now that we have populated the Phase_Times_and_Options and set their Enable Phase values,
                // we can really call the ring and barrier conversion
                this.SynchroRingAndBarrier = ringAndBarrierConversion.GetSynchroRingAndBarrier();
            }
            else
            {
                throw new Exception("Ring sequence could not be determined from the JSON input.");
            }

        }

        private void ReadForceOffMode(TimingPlan timingPlan)
        {
            // The field is reset first so a value from an earlier import on this instance cannot
            // survive a missing ForceOffMode.
            this.Coordination_Modes_Plus_ForceOffMode = null;

            if (timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode != null)
            {
                this.Coordination_Modes_Plus_ForceOffMode = (Int32)timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode;
            }
        }

        /// <summary>
        /// Only the first row of the first Pattern_Tran_CoorPhs table is read, whatever the active
        /// pattern.
        /// </summary>
        private void ReadOffRef(TimingPlan timingPlan)
        {
            //NOTE: this only needs to come from the first row in Pattern_Tran_CoordPhs (table1), Synchro does not appear to use
            //      other values from the different options
            if (timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref != null)
            {
                // The field is not reset when Off_Ref is null, so a value from an earlier import
                // on the same instance remains.
                this.Pattern_Tran_CoorPhs_Off_Ref = (Int32)timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref;
            }
        }

        // read in the ATMS formatted timing plan JSON and fill in this object
        // with the values of the pattern that is active at inputDateTime
        public string ImportATMSJSON(string timingData, DateTime inputDateTime)
        {
            // DeserializeObject returns null for a JSON "null" and throws on malformed text, so
            // only the first case reaches the message below.
            var timingPlan = JsonConvert.DeserializeObject<TimingPlan>(timingData);

            if (timingPlan != null)
            {

                // build up the class with the format to be used for the database
                int patternNumber = GetPatternNumber(timingPlan, inputDateTime);
                this.ReadPattern(patternNumber, timingPlan);
                this.ReadForceOffMode(timingPlan);
                this.ReadOffRef(timingPlan);

                // Phase_Times_and_Options have to be done first, since they are used later to fill in
                // tables for enable etc.
                var phaseTimes = this.InitializePhaseTimesAndOptions(timingPlan);
                // Each step below reads fields that earlier steps set. ReadSplitsExpanded must run
                // before ReadEnableP and ReadRecallMode, which read Splits_Expanded_Mode.
                // ReadEnableP must run before ReadOverlaps, because GetOverlapPhases keeps only
                // phases whose Enable_P is 1. ReadPattern must run before all of them, since
                // HasSplit and HasCycle read the Patterns fields it sets.
                this.ReadPhaseTimesAndOptions(phaseTimes, timingPlan, patternNumber);

                this.ReadSplitsExpanded(timingPlan);

                this.ReadEnableP(patternNumber, phaseTimes);

                this.ReadOverlaps(timingPlan, patternNumber);

                this.ReadRecallMode(patternNumber, phaseTimes);

                // ring and barrier can be done here, and depends on other setting so they need to be done last
                this.ReadRingAndBarrier(timingPlan);
            }
            else
            {
                return "Timing plan input is not valid";
            }

            // An empty string signals success. Exceptions from the read steps, such as an
            // undetermined ring sequence, propagate to the caller.
            return "";
        }

        // validate the ATMS formatted timing plan JSON for the pattern that is active at inputDateTime
        //
        // this will return a string of validation items that did not work, if the string is empty after
        // this call then there were no validation errors and the validation was a success
        public string ValidateATMSJSON(string timingData, DateTime inputDateTime)
        {
            // Validation collects messages instead of throwing for the cases checked here.
            // Exceptions from other lookups, such as a missing table, still propagate to the
            // caller.
            List<string> errorList = new ();

            var timingPlan = JsonConvert.DeserializeObject<TimingPlan>(timingData);

            if (timingPlan != null)
            {
                // get the pattern number from the DayPlan, Actions, and pass that into
                // ReadPattern and the other methods to read everything in
                int patternNumber = GetPatternNumber(timingPlan, inputDateTime);

                // see if we have a flash in the extracted pattern
                if (patternNumber == 255)
                {
                    errorList.Add("Selected pattern can not be 255 (Flash)");
                }
                else
                {
                    int ringAndBarrier = 1;
                    // Patterns 0 and 254 have no Patterns row to read, so they go straight to the
                    // Unit_Parms fallback. FirstOrDefault skips null rows, and a pattern missing
                    // from the table also falls back.
                    int? patternSeqnc = (patternNumber == 0 || patternNumber == 254) ? null : timingPlan.Patterns.First().Value.FirstOrDefault(p => p != null && p.PATTERN == patternNumber)?.Seqnc;

                    // first check the Patterns.Seqcn value, then the Unit_Parms.Free_Ring_Sequence if that
                    // pattern index is not there
                    if (patternSeqnc != null)
                    {
                        ringAndBarrier = (int)patternSeqnc;
                    }
                    else
                    {
                        // we have a value here, so use it, but we always only want the first Unit_Parms
                        // so call First() on the list
                        if (timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence != null)
                        {
                            ringAndBarrier = (int)timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence;
                        }
                        else
                        {
                            // we can't really go forward if we can't determine the ring sequence, and there
                            // is no Unit_Parms.Free_Ring_Sequence or Patterns.Seqcn without that we don't
                            // know what ring sequence to use, so add an error here
                            errorList.Add("Ring sequence could not be determined.");
                        }
                    }

                    // if we can't find the ring sequence based on the passed in Patterns.Seqcn or the Unit_Parms.Free_Ring_Sequence
                    // then we should not try importing or validating, these should not run in that scenario
                    if (ringAndBarrier > 0)
                    {
                        // NOTE: we should not have to worry if the input value for Patterns.Seqcn is outside the boundaries of 1-129
                        // since that is validated in the API
                        var ringSequences = timingPlan.Ring_Sequences.ElementAt(ringAndBarrier - 1).Value;

                        // check to see if we are able to convert the Ring and Barrier into a
                        // valid SynchroRingAndBarrier object, if we get something then we are fine
                        // if we throw an exception here, then we had a validation error
                        try
                        {
                            // The conversion is built only for the exceptions its constructor
                            // raises. The result is discarded, and ImportATMSJSON builds it again.
                            RingAndBarrierConversion ringAndBarrierConversion = new (ringSequences, timingPlan.Phase_Times_and_Options.First().Value);
                        }
                        catch(Exception e)
                        {
                            errorList.Add("Ring and barrier conversion failed. " + e.Message);
                        }
                    }
                    else
                    {
                        errorList.Add("Ring sequence could not be determined.");
                    }

                }

            }
            else
            {
                errorList.Add("Timing plan input is not valid");
            }

            // Messages are joined with a bare comma. An empty string means no validation errors
            // were found.
            return string.Join(",", errorList);
        }

        private List<int> GetEnabledPhases(TimingPlan timingPlan, int patternNumber)
        {
            var phaseTimes = timingPlan.Phase_Times_and_Options.First().Value;

            var enabledPhase = new List<int>();

            // gather a list up of all the phases that are turned on
            foreach (var phase in phaseTimes)
            {
                if (phase.Enable_P == Toggle.On)
                {
                    enabledPhase.Add(phase.PHASE);
                }
            }

            // Get the pattern information for the phases we are using and remove phases as determined by synchro
            // to make sure we have the right phases that are being used, so the Splits_Expanded will preserve the correct
            // phases that should turn on and off
            int? splitIndex = null;

            switch (patternNumber)
            {
                case 0: // plan 0 has a special meaning
                case 254: // for UTCS, this means "default to ring and barrier"
                    break;
                default:
                    var patterns = timingPlan.Patterns.First().Value;

                    foreach (var pattern in patterns)
                    {
                        if (pattern.PATTERN == patternNumber)
                        {
                            splitIndex = pattern.Split;
                            break;
                        }
                    }

                    break;
            }

            if (splitIndex != null)
            {
                var splitsExpanded = timingPlan.Splits_Expanded.ElementAt((int)this.Patterns_Split - 1);

                foreach (var splitExpanded in splitsExpanded.Value)
                {
                    var splitExpandedIndex = (int)splitExpanded.SPLIT_EXPANDED - 1;

                    // see if we should remove the phase based on the Splits_Expanded Mode, which
                    // look at both a mode of 7 and 10, 7 should remove, 10 should add
                    if (splitExpanded.Mode != null)
                    {
                        if (splitExpanded.Mode == (LOOKUP_136)7)
                        {
                            if (enabledPhase.Contains(splitExpandedIndex))
                            {
                                enabledPhase.Remove(splitExpandedIndex);
                            }
                        }
                        else if (splitExpanded.Mode == (LOOKUP_136)10)
                        {
                            if (!enabledPhase.Contains(splitExpandedIndex))
                            {
                                enabledPhase.Add(splitExpandedIndex);
                            }
                        }
                    }
                }
            }

            return enabledPhase;
        }

        private int GetPatternNumber(TimingPlan timingPlan, DateTime inputDateTime)
        {
            // without an advanced schedule use the first pattern in the Patterns table,
            // otherwise find the pattern through the Adv_Schedule, the Day_Plan and the Actions
            if (timingPlan.Adv_Schedule == null)
            {
                // Without an advanced schedule, the first row of the first Patterns table is used
                // regardless of inputDateTime. A PATTERN of 0 there falls through to return 0.
                var pattern = timingPlan.Patterns.First().Value.First().PATTERN;

                if (pattern != 0)
                {
                    return timingPlan.Patterns.First().Value.First().PATTERN;
                }
            }
            else
            {
                var advanceSchedules = timingPlan.Adv_Schedule.First().Value;

                // see if we have a day
                int advanceSchedule = new AdvancedSchedule().GetActionFromSchedule(inputDateTime, advanceSchedules);

                // A result of 0 is treated as no matching schedule, and the method then returns
                // pattern 0.
                if (advanceSchedule != 0)
                {
                    // The schedule result is a 1-based position among the Day_Plan tables, so 2
                    // reads the second table.
                    var standardSchedules = timingPlan.Day_Plan.ElementAt(advanceSchedule - 1).Value;

                    int action = GetActionFromDayPlans(inputDateTime, standardSchedules);

                    if (action != 0)
                    {
                        var actionsList = timingPlan.Actions.First().Value;

                        // The first Actions row whose ACTION matches decides the pattern.
                        int pattern = GetPatternFromAction(action, timingPlan.Actions.First().Value);

                        if (pattern != 0)
                        {
                            return pattern;
                        }
                    }
                }
            }

            // Returning 0 means no pattern, which ReadPattern handles by clearing the pattern
            // fields.
            return 0;
        }

        // From the DayPlan find out what action we should use
        // the Day_Plans are sorted first so they can be walked in increasing time order
        private int GetActionFromDayPlans(DateTime inputDateTime, Day_Plan[] dayPlans)
        {
            int actionNumber = 0;
            int hour;
            int minute;
            int actionNumberResult = 0;
            int nextActionNumberResult = 0;

            List<SortedDayPlan> sortedDayPlanList = new();

            // clone the TimingPlan and sort that for Day_Plans
            foreach (var item in dayPlans)
            {
                // Only the wrappers are sorted, so the caller's array keeps its order. The
                // reassignment below changes only the local parameter.
                sortedDayPlanList.Add(new SortedDayPlan(item));
            }

            sortedDayPlanList.Sort();

            List<Day_Plan> sortedDayPlan = new();

            foreach (var item in sortedDayPlanList)
            {
                sortedDayPlan.Add(item.dayplan);
            }

            dayPlans = sortedDayPlan.ToArray();

            // now go through the sorted Day_Plans and find the DayPlanNumber to use
            foreach (var dayPlan in dayPlans)
            {
                // A null Action is read as 0, and such an entry is skipped by the time check
                // below.
                actionNumber = (dayPlan.Action != null) ? (Int32)dayPlan.Action : 0;
                nextActionNumberResult = actionNumber;

                hour = (dayPlan.Hour != null) ? (Int32)dayPlan.Hour : 0;
                minute = (dayPlan.Minute != null) ? (Int32)dayPlan.Minute : 0;

                if (actionNumber != 0)
                {
                    // See if the input hour and minute are less than what is in this action
                    // this means that the hour/minute is between the previous action and the current
                    // hour and minute in the list, so use the Action to the Previous DayPlan / Action
                    //
                    // This needs to match how NL Synchro would search for an ActionNumber, which it uses
                    // a binary search, which will find exactly the time, or if it does not find a match
                    // it will give the next greatest index, which per the ATMS JSON spec should be the Hour and Minute.
                    // Since we are using a SortedDayPlan list above we don't need to search for where in the JSON
                    // that Day_Action is, but rather we go over it in increasing time order.
                    if ((inputDateTime.Hour * 100 + inputDateTime.Minute) < (hour * 100 + minute))
                    {
                        // Times are compared as hour * 100 + minute, so 07:30 becomes 730. With
                        // entries at 06:00 (action 1) and 09:00 (action 2), an input of 07:30
                        // stops at 900 and returns action 1. An input of 05:00 stops at the first
                        // entry and returns 0. An input of 10:00 runs past every entry and returns
                        // 2.
                        nextActionNumberResult = actionNumberResult;
                        break;
                    }

                    // Only entries with a non-zero action move the remembered previous action
                    // forward.
                    actionNumberResult = actionNumber;
                }
            }

            return nextActionNumberResult;
        }


        private int GetPatternFromAction(int actionNumber, Actions[] actions)
        {
            foreach (var action in actions)
            {
                if (action.ACTION == actionNumber)
                {
                    // A matching action with no Pattern returns 0 at once, without looking at
                    // later rows.
                    if (action.Pattern != null)
                    {
                        return (int)action.Pattern;
                    }

                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Phase rows are found by position, so phaseNumber 3 reads the third row of the first
        /// Phase_Times_and_Options table. Rows must be in phase order with no gaps. Property names
        /// are resolved by reflection: a misspelled name makes GetProperty return null and the
        /// GetValue call throw.
        /// </summary>
        private object? GetValueForPhase(int phaseNumber, Int32? phaseTimesAltIndex, TimingPlan timingPlan, string variableNameMainTale, string variableNameAltTable)
        {
            // we need to see if there is an alternate record for this phase
            var phaseTimeList = timingPlan.Phase_Times_and_Options.First();

            // index into the variable then pull out the value as an object
            var phaseTimeObject = phaseTimeList.Value.ElementAt(phaseNumber - 1);
            var indexedPhase = phaseTimeObject.GetType().GetProperty(variableNameMainTale);
            // Callers unbox the result with (int?) or (float?), and unboxing to a different type
            // throws InvalidCastException. Min_Grn, Walk, Ped_Clr, Max_1 and Max_2 must therefore
            // be Int32 properties, and Yel_Clr, Red_Clr and Gap_Ext Single properties, in both the
            // main and the alternate table.
            var returnedValue = indexedPhase.GetValue(phaseTimeList.Value.ElementAt(phaseNumber - 1));

            // look to see if the alternate table has a value for this phase,
            // if so use that value instead of the one from the main table
            if (phaseTimesAltIndex != null)
            {
                // ElementAt picks a table by its position among the dictionary entries, not by its
                // key name.
                var alternateTimes = timingPlan.Phase_Times_Alt.ElementAt((int)phaseTimesAltIndex);
                object? alternateValue = null;

                foreach (var pt in alternateTimes.Value)
                {
                    // When several alternate rows name the same phase, the last one wins.
                    if (pt.Assign_Ph == phaseNumber)
                    {
                        alternateValue = pt.GetType().GetProperty(variableNameAltTable).GetValue(pt);
                    }
                }

                // if there are an alternate value add it here
                if (alternateValue != null)
                {
                    // A null alternate value never overrides, so a phase with an alternate row but
                    // no value in that column keeps the main table value.
                    returnedValue = alternateValue;
                }
            }

            return returnedValue;
        }

        private int? GetDualEntryForPhase(int phaseIndex, int? phaseOptionsAltIndex, TimingPlan timingPlan)
        {
            Toggle? dualEntry;

            var enables = timingPlan.Phase_Times_and_Options.First();
            dualEntry = enables.Value.ElementAt(phaseIndex).Dual_Entry;

            if (phaseOptionsAltIndex == null)
            {
                return dualEntry != null ? (int)dualEntry : null;
            }
            else
            {
                var alternate = timingPlan.Phase_Options_Alt.ElementAt((int)phaseOptionsAltIndex);

                foreach (var pt in alternate.Value)
                {
                    // phaseIndex is zero-based while Assigned_P is 1-based, hence the +1.
                    if (pt.Assigned_P == phaseIndex + 1)
                    {
                        // Unlike GetValueForPhase, a null Dual_Entry in a matching alternate row
                        // does replace the main value. The last matching row wins.
                        dualEntry = pt.Dual_Entry;
                    }
                }

                return dualEntry != null ? (int)dualEntry : null;
            }
        }

        /// <summary>
        /// The first non-null Pattern_Tran_CoorPhs row whose PATTERN matches decides, and null rows
        /// are skipped.
        /// </summary>
        private Int32? GetPhaseTimesAltIndex(int patternNumber, TimingPlan timingPlan)
        {
            var patternsTably = timingPlan.Pattern_Tran_CoorPhs.First();

            foreach (Pattern_Tran_CoorPhs pattern in patternsTably.Value)
            {
                if (pattern != null)
                {
                    if (pattern.PATTERN == patternNumber)
                    {
                        if (pattern.PTime != null && pattern.PTime > 0)
                        {
                            // PTime is a 1-based table number and is turned into a zero-based
                            // position among the Phase_Times_Alt tables, so PTime 2 selects the
                            // second table. PTime null or 0 means no alternate table. The first
                            // row matching the pattern decides.
                            return pattern.PTime - 1;
                        }
                    }
                }
            }

            return null;
        }

        private Int32? GetPhaseOptionsAltIndex(int patternNumber, TimingPlan timingPlan)
        {
            var patternsTably = timingPlan.Pattern_Tran_CoorPhs.First();

            foreach (Pattern_Tran_CoorPhs pattern in patternsTably.Value)
            {
                if (pattern != null)
                {
                    if (pattern.PATTERN == patternNumber)
                    {
                        if (pattern.POpt != null && pattern.POpt > 0)
                        {
                            // POpt follows the same rule as PTime, but for the Phase_Options_Alt
                            // tables. POpt 1 gives index 0.
                            return pattern.POpt - 1;
                        }
                    }
                }
            }

            return null;
        }

        // gather the enabled included phases of every overlap, overlaps that
        // include at most one enabled phase are kept with an empty list
        private List<List<int>> GetOverlapPhases(Overlap_Programming[] overlaps)
        {
            // Enable_P must already be filled for the current pattern, since phases that are
            // disabled or switched off by a split mode are dropped here. For example, Inc_1 = 2
            // and Inc_2 = 6 with phase 6 disabled leaves only [2], which is then stored as an
            // empty list.
            var overlapSynchroList = new List<List<int>>();

            foreach (var overlap in overlaps)
            {
                List<int> phases = new ();

                if (overlap.Inc_1 != null && overlap.Inc_1 != 0)
                {
                    // Inc_n is a 1-based phase number looked up in the zero-based Enable_P array,
                    // so Inc 6 reads Enable_P[5]. Every non-zero Inc must lie within the number of
                    // phase rows read, or the lookup throws IndexOutOfRangeException.
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_1 != null ? (int)overlap.Inc_1 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_1);
                    }
                }
                if (overlap.Inc_2 != null && overlap.Inc_2 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_2 != null ? (int)overlap.Inc_2 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_2);
                    }
                }
                if (overlap.Inc_3 != null && overlap.Inc_3 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_3 != null ? (int)overlap.Inc_3 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_3);
                    }
                }
                if (overlap.Inc_4 != null && overlap.Inc_4 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_4 != null ? (int)overlap.Inc_4 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_4);
                    }
                }
                if (overlap.Inc_5 != null && overlap.Inc_5 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_5 != null ? (int)overlap.Inc_5 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_5);
                    }
                }
                if (overlap.Inc_6 != null && overlap.Inc_6 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_6 != null ? (int)overlap.Inc_6 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_6);
                    }
                }
                if (overlap.Inc_7 != null && overlap.Inc_7 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_7 != null ? (int)overlap.Inc_7 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_7);
                    }
                }
                if (overlap.Inc_8 != null && overlap.Inc_8 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_8 != null ? (int)overlap.Inc_8 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_8);
                    }
                }
                if (overlap.Inc_9 != null && overlap.Inc_9 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_9 != null ? (int)overlap.Inc_9 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_9);
                    }
                }
                if (overlap.Inc_10 != null && overlap.Inc_10 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_10 != null ? (int)overlap.Inc_10 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_10);
                    }
                }
                if (overlap.Inc_11 != null && overlap.Inc_11 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_11 != null ? (int)overlap.Inc_11 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_11);
                    }
                }
                if (overlap.Inc_12 != null && overlap.Inc_12 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_12 != null ? (int)overlap.Inc_12 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_12);
                    }
                }
                if (overlap.Inc_13 != null && overlap.Inc_13 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_13 != null ? (int)overlap.Inc_13 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_13);
                    }
                }
                if (overlap.Inc_14 != null && overlap.Inc_14 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_14 != null ? (int)overlap.Inc_14 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_14);
                    }
                }
                if (overlap.Inc_15 != null && overlap.Inc_15 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_15 != null ? (int)overlap.Inc_15 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_15);
                    }
                }
                if (overlap.Inc_16 != null && overlap.Inc_16 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_16 != null ? (int)overlap.Inc_16 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_16);
                    }
                }
                if (overlap.Inc_17 != null && overlap.Inc_17 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_17 != null ? (int)overlap.Inc_17 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_17);
                    }
                }
                if (overlap.Inc_18 != null && overlap.Inc_18 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_18 != null ? (int)overlap.Inc_18 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_18);
                    }
                }
                if (overlap.Inc_19 != null && overlap.Inc_19 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_19 != null ? (int)overlap.Inc_19 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_19);
                    }
                }
                if (overlap.Inc_20 != null && overlap.Inc_20 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_20 != null ? (int)overlap.Inc_20 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_20);
                    }
                }
                if (overlap.Inc_21 != null && overlap.Inc_21 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_21 != null ? (int)overlap.Inc_21 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_21);
                    }
                }
                if (overlap.Inc_22 != null && overlap.Inc_22 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_22 != null ? (int)overlap.Inc_22 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_22);
                    }
                }
                if (overlap.Inc_23 != null && overlap.Inc_23 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_23 != null ? (int)overlap.Inc_23 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_23);
                    }
                }
                if (overlap.Inc_24 != null && overlap.Inc_24 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_24 != null ? (int)overlap.Inc_24 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_24);
                    }
                }
                if (overlap.Inc_25 != null && overlap.Inc_25 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_25 != null ? (int)overlap.Inc_25 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_25);
                    }
                }
                if (overlap.Inc_26 != null && overlap.Inc_26 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_26 != null ? (int)overlap.Inc_26 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_26);
                    }
                }
                if (overlap.Inc_27 != null && overlap.Inc_27 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_27 != null ? (int)overlap.Inc_27 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_27);
                    }
                }
                if (overlap.Inc_28 != null && overlap.Inc_28 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_28 != null ? (int)overlap.Inc_28 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_28);
                    }
                }
                if (overlap.Inc_29 != null && overlap.Inc_29 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_29 != null ? (int)overlap.Inc_29 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_29);
                    }
                }
                if (overlap.Inc_30 != null && overlap.Inc_30 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_30 != null ? (int)overlap.Inc_30 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_30);
                    }
                }
                if (overlap.Inc_31 != null && overlap.Inc_31 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_31 != null ? (int)overlap.Inc_31 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_31);
                    }
                }
                if (overlap.Inc_32 != null && overlap.Inc_32 != 0)
                {
                    if (Phase_Times_And_Options_Enable_P[(overlap.Inc_32 != null ? (int)overlap.Inc_32 : 0) - 1] == 1)
                    {
                        phases.Add((int)overlap.Inc_32);
                    }
                }

                // an overlap with only one included phase is a normal non-inclusive overlap, so keep no phases for it
                overlapSynchroList.Add(phases.Count > 1 ? phases : new List<int>());
            }

            return overlapSynchroList;
        }

        public string ExportValidate()
        {
            return "";
        }

        /// <summary>
        /// This splits SynchroRingAndBarrier into the ring, concurrency and ring sequence fields
        /// read by ToDataContract. It uses the Enable_P values already in this object.
        /// </summary>
        internal string ConvertRingAndBarrier()
        {
            // take the synchro ring and barrier, split it up into
            // the split components Phase_Times_and_Options_Ring, Phase_Times_and_Options_Concur
            // and the Ring_Sequences
            RingAndBarrierConversion ringAndBarrierConversion = new (this.SynchroRingAndBarrier, this.Phase_Times_And_Options_Enable_P);

            this.RingSequences = ringAndBarrierConversion.GetRingSequence();

            this.Phase_Times_and_Options_Ring = ringAndBarrierConversion.GetPhase_Times_and_Options_Ring();

            this.Phase_Times_and_Options_Concur = ringAndBarrierConversion.GetPhase_Times_and_Options_Concur();

            return "";
        }

        public string ToJson()
        {
            // Only the public fields are serialized. Newtonsoft writes the multi-dimensional
            // arrays as nested arrays.
            return JsonConvert.SerializeObject(this);
        }

        // build the timing plan data contract from the values of this object
        // every table is added with the key "TABLE1", except the Splits_Expanded
        // which uses the pattern's Split value
        public DataContractAccess ToDataContract()
        {
            // The coordination tables are written only when the pattern has a non-zero cycle. The
            // Patterns, Phase_Times_and_Options and Ring_Sequences tables are always written.
            var dc = new IntegrationAPI.Model.DataContractAccess("");

            // the coordination settings are only added when the pattern has a cycle
            if (this.HasCycle())
            {
                //******************************************
                //** Pattern_Transition_Cord_Phs **
                //******************************************
                // this will always have one instance inside a list for a TimingPlan
                Pattern_Tran_CoorPhs[] patternTransitionCordPhs = new Pattern_Tran_CoorPhs[1];

                // only add the Coordination_Modes_Plus when the ForceOffMode is not zero
                if (this.Coordination_Modes_Plus_ForceOffMode.GetValueOrDefault() != 0)
                {
                    // GetValueOrDefault turns a null ForceOffMode into 0, so this block only runs
                    // for an explicit non-zero mode.
                    Coordination_Modes_Plus[] coordination_Modes_Plus = new Coordination_Modes_Plus[1];

                    Coordination_Modes_Plus coodModesPlus = new ()
                    {
                        PARM = 1,
                        ForceOffMode = (LOOKUP_135)this.Coordination_Modes_Plus_ForceOffMode,
                    };

                    coordination_Modes_Plus[0] = coodModesPlus;

                    // we have to assume that just because there is data there, it should be pushed forward
                    // the validation for not putting anything in the list should be done in the API validation
                    dc.FTimingPlan.Coordination_Modes_Plus = new Dictionary<string, Coordination_Modes_Plus[]>();
                    if (coordination_Modes_Plus.Length > 0)
                    {
                        dc.FTimingPlan.Coordination_Modes_Plus.Add("TABLE1", coordination_Modes_Plus);
                    }
                }

                // Only PATTERN and Off_Ref are filled. The other columns stay null on export.
                Pattern_Tran_CoorPhs patternTransitionCordPh = new ()
                {
                    PATTERN = Patterns_Number,
                    Off_Ref = (LOOKUP_140)Pattern_Tran_CoorPhs_Off_Ref,
                };

                // save off the 'Pattern_Transition_Cord_Phs' value with key "TABLE1" and an array of values
                // the CoorPhs are a little different than the others, since we are using all the other columns
                // that aren't populated here by default since it does not matter if they are null
                patternTransitionCordPh.PATTERN = Patterns_Number;
                // The array always holds exactly this one row, so the length check below always
                // passes.
                patternTransitionCordPhs[0] = patternTransitionCordPh;

                // we have to assume that just because there is data there, it should be pushed forward
                // the validation for not putting anything in the list should be done in the API validation
                dc.FTimingPlan.Pattern_Tran_CoorPhs = new Dictionary<string, Pattern_Tran_CoorPhs[]>();
                if (patternTransitionCordPhs.Length > 0)
                {
                    dc.FTimingPlan.Pattern_Tran_CoorPhs.Add("TABLE1", patternTransitionCordPhs);
                }

                // NL Synchro always has 32 phases, so check the split of each of them
                Splits_Expanded[] splitsExpanded = new Splits_Expanded[32];

                for (int index = 1; index <= 32; index++)
                {
                    Splits_Expanded? split = this.GetSplitExpandedForPhase(index);

                    // Phases with a null or zero time are not exported.
                    if (split != null && split.Time > 0)
                    {
                        splitsExpanded[index - 1] = split;
                    }
                }

                // The array is compacted so only phases with a split remain, in phase order.
                splitsExpanded = splitsExpanded.Where(s => s != null).ToArray();

                // fill in the Splits_Expanded if we have at least one, since it is not required
                if (splitsExpanded.Length > 0)
                {
                    dc.FTimingPlan.Splits_Expanded = new Dictionary<string, Splits_Expanded[]>();
                    // The key follows the split number, so Split 3 gives "TABLE3". Every other
                    // table uses "TABLE1".
                    dc.FTimingPlan.Splits_Expanded.Add("TABLE" + this.Patterns_Split, splitsExpanded);
                }
            }

            Patterns[] patternsTable = new Patterns[1];

            // Patterns_Cycle is nullable, so a null cycle compares as not equal to 0 below. That
            // case takes the first branch and also copies Split and Seqnc. Only an explicit 0
            // leaves them out.
            Patterns pattern = new();

            // without a cycle the Split and Seqnc of the pattern are left out
            if (Patterns_Cycle != 0)
            {
                pattern.PATTERN = Patterns_Number;
                pattern.Cycle = Patterns_Cycle;
                pattern.Offset = Patterns_Offset;
                pattern.Split = Patterns_Split;
                pattern.Seqnc = Patterns_Seqnc;
            }
            else
            {
                pattern.PATTERN = Patterns_Number;
                pattern.Cycle = Patterns_Cycle;
                pattern.Offset = Patterns_Offset;
            }

            patternsTable[0] = pattern;

            dc.FTimingPlan.Patterns = new Dictionary<string, Patterns[]>();
            dc.FTimingPlan.Patterns.Add("TABLE1", patternsTable);

            //********************************************
            //** Phase_Times_and_Options **
            //********************************************
            List<Phase_Times_and_Options> phaseTimes = new();

            // This walks 32 phase indexes, so every per-phase array, including
            // Phase_Times_and_Options_Ring and Concur, must have at least 32 entries. The import
            // sizes them from the JSON's phase rows, so a plan with fewer rows throws here.
            for (int phaseIndex = 0; phaseIndex < 32; phaseIndex++)
            {
                // The same lifted comparison applies here: a null cycle counts as coordinated, so
                // Max_1 is not written for that plan.
                var phase = this.GetPhaseTimesAndOptionsForPhase(phaseIndex, this.Patterns_Cycle != 0);

                if (phase != null)
                {
                    phaseTimes.Add(phase);
                }
            }

            // fill in the Phase_Times_and_Options
            // we know we will always have at least the first 8 phases here
            dc.FTimingPlan.Phase_Times_and_Options = new Dictionary<string, Phase_Times_and_Options[]>();
            dc.FTimingPlan.Phase_Times_and_Options.Add("TABLE1", phaseTimes.ToArray());

            // we are not bringing over any of the advanced scheduler settings, so we can leave these null

            //***********************
            //** Ring_Sequences **
            //***********************
            dc.FTimingPlan.Ring_Sequences = new Dictionary<string, Ring_Sequences[]>();
            // RingSequences is only set by ConvertRingAndBarrier. Without that call the table is
            // added with a null value.
            dc.FTimingPlan.Ring_Sequences.Add("TABLE1", this.RingSequences);

            //*********************
            //** Overlap_Programming**
            //*********************
            if (this.GetOverlapProgramming().Length > 0)
            {
                dc.FTimingPlan.Overlap_Programming = new Dictionary<string, Overlap_Programming[]>();
                // GetOverlapProgramming rebuilds the array on each call, so the instance stored
                // here comes from a second call.
                dc.FTimingPlan.Overlap_Programming.Add("TABLE1", this.GetOverlapProgramming());
            }

            return dc;
        }

        /// <summary>
        /// This needs the Splits_Expanded arrays, which ReadSplitsExpanded only allocates when the
        /// pattern has a split. A plan with a cycle but no split throws NullReferenceException
        /// here.
        /// </summary>
        private Splits_Expanded GetSplitExpandedForPhase(int phaseIndex)
        {
            Splits_Expanded splitExpanded = new ();

            // the row of the split program, or the single row of an imported plan
            int? splits = this.Patterns_Split != null && this.Patterns_Split < this.Splits_Expanded_Coord_Phase.GetLength(0) ? this.Patterns_Split : 0;

            // The row is Patterns_Split only when it is below the row count, otherwise row 0. An
            // imported plan has a single row, so Split 3 gives 3 < 1 false and row 0 is read.
            // Coord_Phase is cast to a non-nullable enum, so a null entry throws.
            splitExpanded.Coord_Phase = (LOOKUP_16)this.Splits_Expanded_Coord_Phase[(int)splits, phaseIndex - 1];

            if (this.Splits_Expanded_Mode != null)
            {
                splitExpanded.Mode = (LOOKUP_136?)this.Splits_Expanded_Mode[(int)splits, phaseIndex - 1];
            }

            splitExpanded.Time = this.Splits_Expanded_Time[(int)splits, phaseIndex - 1];

            splitExpanded.SPLIT_EXPANDED = phaseIndex;

            return splitExpanded;
        }

        /// <summary>
        /// Disabled phases carry only PHASE, Enable_P and any ring and concurrency data. Their
        /// timing values are left unset.
        /// </summary>
        private Phase_Times_and_Options GetPhaseTimesAndOptionsForPhase(int phaseIndex, bool Coordinated)
        {
            Phase_Times_and_Options phaseTime = new ();

            // Casting an int? to a non-nullable enum throws InvalidOperationException on null.
            // Enable_P needs a value for every phase index, and the recall and dual entry casts
            // below need a value for every enabled phase.
            phaseTime.Enable_P = (Toggle)this.Phase_Times_And_Options_Enable_P[phaseIndex];
            phaseTime.PHASE = phaseIndex + 1;

            if (phaseTime.Enable_P == Toggle.On)
            {
                if (!Coordinated)
                {
                    phaseTime.Max_1 = this.Phase_Times_And_Options_Max_Split[phaseIndex];
                }

                phaseTime.Min_Recall = (Toggle)this.Phase_Times_And_Options_Min_Recall[phaseIndex];
                phaseTime.Max_Recall = (Toggle)this.Phase_Times_And_Options_Max_Recall[phaseIndex];
                phaseTime.Ped_Recall = (Toggle)this.Phase_Times_And_Options_Ped_Recall[phaseIndex];
                phaseTime.Dual_Entry = (Toggle)this.Phase_Times_And_Options_Dual_Entry[phaseIndex];

                phaseTime.Min_Grn = this.Phase_Times_And_Options_Min_Grn[phaseIndex];

                phaseTime.Yel_Clr = this.Phase_Times_And_Options_Yel_Clr[phaseIndex];
                phaseTime.Red_Clr = this.Phase_Times_And_Options_Red_Clr[phaseIndex];

                phaseTime.Gap_Ext = this.Phase_Times_And_Options_Gap_Ext[phaseIndex];
                phaseTime.Gap_Reduce_Min_Gap = this.Phase_Times_And_Options_Gap_Reduce_Min_Gap[phaseIndex];
                phaseTime.Gap_Reduce_Time_B4 = this.Phase_Times_And_Options_Gap_Reduce_Time_B4[phaseIndex];
                phaseTime.Gap_Reduce_Time_To = this.Phase_Times_And_Options_Gap_Reduce_Time_To[phaseIndex];

                phaseTime.Walk = this.Phase_Times_And_Options_Walk[phaseIndex];
                phaseTime.Ped_Clr = this.Phase_Times_And_Options_Ped_Clr[phaseIndex];
            }

            // fill in ring if we have one
            if (this.Phase_Times_and_Options_Ring[phaseIndex] > 0)
            {
                // Phase_Times_and_Options_Ring and Phase_Times_and_Options_Concur are only set by
                // ConvertRingAndBarrier. That method must run before ToDataContract, or these
                // reads throw NullReferenceException. A null ring entry fails the "> 0" test and
                // leaves Ring unset.
                phaseTime.Ring = this.Phase_Times_and_Options_Ring[phaseIndex];

                // Concurrency slots holding 0 are left unset. A null slot also passes "!= 0" and
                // writes null.
                if (this.Phase_Times_and_Options_Concur[phaseIndex, 0] != 0)
                {
                    phaseTime.Concur_1 = this.Phase_Times_and_Options_Concur[phaseIndex, 0];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 1] != 0)
                {
                    phaseTime.Concur_2 = this.Phase_Times_and_Options_Concur[phaseIndex, 1];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 2] != 0)
                {
                    phaseTime.Concur_3 = this.Phase_Times_and_Options_Concur[phaseIndex, 2];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 3] != 0)
                {
                    phaseTime.Concur_4 = this.Phase_Times_and_Options_Concur[phaseIndex, 3];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 4] != 0)
                {
                    phaseTime.Concur_5 = this.Phase_Times_and_Options_Concur[phaseIndex, 4];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 5] != 0)
                {
                    phaseTime.Concur_6 = this.Phase_Times_and_Options_Concur[phaseIndex, 5];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 6] != 0)
                {
                    phaseTime.Concur_7 = this.Phase_Times_and_Options_Concur[phaseIndex, 6];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 7] != 0)
                {
                    phaseTime.Concur_8 = this.Phase_Times_and_Options_Concur[phaseIndex, 7];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 8] != 0)
                {
                    phaseTime.Concur_9 = this.Phase_Times_and_Options_Concur[phaseIndex, 8];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 9] != 0)
                {
                    phaseTime.Concur_10 = this.Phase_Times_and_Options_Concur[phaseIndex, 9];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 10] != 0)
                {
                    phaseTime.Concur_11 = this.Phase_Times_and_Options_Concur[phaseIndex, 10];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 11] != 0)
                {
                    phaseTime.Concur_12 = this.Phase_Times_and_Options_Concur[phaseIndex, 11];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 12] != 0)
                {
                    phaseTime.Concur_13 = this.Phase_Times_and_Options_Concur[phaseIndex, 12];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 13] != 0)
                {
                    phaseTime.Concur_14 = this.Phase_Times_and_Options_Concur[phaseIndex, 13];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 14] != 0)
                {
                    phaseTime.Concur_15 = this.Phase_Times_and_Options_Concur[phaseIndex, 14];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 15] != 0)
                {
                    phaseTime.Concur_16 = this.Phase_Times_and_Options_Concur[phaseIndex, 15];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 16] != 0)
                {
                    phaseTime.Concur_17 = this.Phase_Times_and_Options_Concur[phaseIndex, 16];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 17] != 0)
                {
                    phaseTime.Concur_18 = this.Phase_Times_and_Options_Concur[phaseIndex, 17];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 18] != 0)
                {
                    phaseTime.Concur_19 = this.Phase_Times_and_Options_Concur[phaseIndex, 18];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 19] != 0)
                {
                    phaseTime.Concur_20 = this.Phase_Times_and_Options_Concur[phaseIndex, 19];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 20] != 0)
                {
                    phaseTime.Concur_21 = this.Phase_Times_and_Options_Concur[phaseIndex, 20];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 21] != 0)
                {
                    phaseTime.Concur_22 = this.Phase_Times_and_Options_Concur[phaseIndex, 21];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 22] != 0)
                {
                    phaseTime.Concur_23 = this.Phase_Times_and_Options_Concur[phaseIndex, 22];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 23] != 0)
                {
                    phaseTime.Concur_24 = this.Phase_Times_and_Options_Concur[phaseIndex, 23];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 24] != 0)
                {
                    phaseTime.Concur_25 = this.Phase_Times_and_Options_Concur[phaseIndex, 24];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 25] != 0)
                {
                    phaseTime.Concur_26 = this.Phase_Times_and_Options_Concur[phaseIndex, 25];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 26] != 0)
                {
                    phaseTime.Concur_27 = this.Phase_Times_and_Options_Concur[phaseIndex, 26];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 27] != 0)
                {
                    phaseTime.Concur_28 = this.Phase_Times_and_Options_Concur[phaseIndex, 27];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 28] != 0)
                {
                    phaseTime.Concur_29 = this.Phase_Times_and_Options_Concur[phaseIndex, 28];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 29] != 0)
                {
                    phaseTime.Concur_30 = this.Phase_Times_and_Options_Concur[phaseIndex, 29];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 30] != 0)
                {
                    phaseTime.Concur_31 = this.Phase_Times_and_Options_Concur[phaseIndex, 30];
                }

                if (this.Phase_Times_and_Options_Concur[phaseIndex, 31] != 0)
                {
                    phaseTime.Concur_32 = this.Phase_Times_and_Options_Concur[phaseIndex, 31];
                }
            }

            // enabled phases are always returned
            if (phaseTime.Enable_P == Toggle.On)
            {
                return phaseTime;
            }

            // the first 8 phases are always returned, even when they are not enabled
            else
            {
                // after 8 all the non-enabled phases are left out
                if (phaseIndex >= 8)
                {
                    // Phases 1 to 8 are always returned, even when disabled. Disabled phases above
                    // 8 give null, which ToDataContract skips.
                    return null;
                }
            }

            return phaseTime;
        }

        /// <summary>
        /// Overlaps are exported with their position-based number, and empty rows are skipped.
        /// </summary>
        private Overlap_Programming[] GetOverlapProgramming()
        {
            List<Overlap_Programming> overlaps = new ();

            // A null Overlap_Programming_Inc, for example from a plan without overlaps, gives zero
            // iterations and an empty array.
            for (int overlapIndex = 0; overlapIndex < (this.Overlap_Programming_Inc?.GetLength(0) ?? 0); overlapIndex++)
            {
                Overlap_Programming overlap = new();

                // A null cell also passes "!= 0", which writes null and leaves the property at its
                // default.
                if (this.Overlap_Programming_Inc[overlapIndex, 0] != 0)
                {
                    overlap.Inc_1 = this.Overlap_Programming_Inc[overlapIndex, 0];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 1] != 0)
                {
                    overlap.Inc_2 = this.Overlap_Programming_Inc[overlapIndex, 1];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 2] != 0)
                {
                    overlap.Inc_3 = this.Overlap_Programming_Inc[overlapIndex, 2];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 3] != 0)
                {
                    overlap.Inc_4 = this.Overlap_Programming_Inc[overlapIndex, 3];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 4] != 0)
                {
                    overlap.Inc_5 = this.Overlap_Programming_Inc[overlapIndex, 4];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 5] != 0)
                {
                    overlap.Inc_6 = this.Overlap_Programming_Inc[overlapIndex, 5];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 6] != 0)
                {
                    overlap.Inc_7 = this.Overlap_Programming_Inc[overlapIndex, 6];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 7] != 0)
                {
                    overlap.Inc_8 = this.Overlap_Programming_Inc[overlapIndex, 7];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 8] != 0)
                {
                    overlap.Inc_9 = this.Overlap_Programming_Inc[overlapIndex, 8];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 9] != 0)
                {
                    overlap.Inc_10 = this.Overlap_Programming_Inc[overlapIndex, 9];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 10] != 0)
                {
                    overlap.Inc_11 = this.Overlap_Programming_Inc[overlapIndex, 10];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 11] != 0)
                {
                    overlap.Inc_12 = this.Overlap_Programming_Inc[overlapIndex, 11];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 12] != 0)
                {
                    overlap.Inc_13 = this.Overlap_Programming_Inc[overlapIndex, 12];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 13] != 0)
                {
                    overlap.Inc_14 = this.Overlap_Programming_Inc[overlapIndex, 13];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 14] != 0)
                {
                    overlap.Inc_15 = this.Overlap_Programming_Inc[overlapIndex, 14];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 15] != 0)
                {
                    overlap.Inc_16 = this.Overlap_Programming_Inc[overlapIndex, 15];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 16] != 0)
                {
                    overlap.Inc_17 = this.Overlap_Programming_Inc[overlapIndex, 16];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 17] != 0)
                {
                    overlap.Inc_18 = this.Overlap_Programming_Inc[overlapIndex, 17];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 18] != 0)
                {
                    overlap.Inc_19 = this.Overlap_Programming_Inc[overlapIndex, 18];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 19] != 0)
                {
                    overlap.Inc_20 = this.Overlap_Programming_Inc[overlapIndex, 19];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 20] != 0)
                {
                    overlap.Inc_21 = this.Overlap_Programming_Inc[overlapIndex, 20];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 21] != 0)
                {
                    overlap.Inc_22 = this.Overlap_Programming_Inc[overlapIndex, 21];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 22] != 0)
                {
                    overlap.Inc_23 = this.Overlap_Programming_Inc[overlapIndex, 22];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 23] != 0)
                {
                    overlap.Inc_24 = this.Overlap_Programming_Inc[overlapIndex, 23];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 24] != 0)
                {
                    overlap.Inc_25 = this.Overlap_Programming_Inc[overlapIndex, 24];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 25] != 0)
                {
                    overlap.Inc_26 = this.Overlap_Programming_Inc[overlapIndex, 25];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 26] != 0)
                {
                    overlap.Inc_27 = this.Overlap_Programming_Inc[overlapIndex, 26];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 27] != 0)
                {
                    overlap.Inc_28 = this.Overlap_Programming_Inc[overlapIndex, 27];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 28] != 0)
                {
                    overlap.Inc_29 = this.Overlap_Programming_Inc[overlapIndex, 28];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 29] != 0)
                {
                    overlap.Inc_30 = this.Overlap_Programming_Inc[overlapIndex, 29];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 30] != 0)
                {
                    overlap.Inc_31 = this.Overlap_Programming_Inc[overlapIndex, 30];
                }

                if (this.Overlap_Programming_Inc[overlapIndex, 31] != 0)
                {
                    overlap.Inc_32 = this.Overlap_Programming_Inc[overlapIndex, 31];
                }

                // Only overlaps with at least one non-zero included phase are exported.
                for (int i = 0; i < 32; i++)
                {
                    if (this.Overlap_Programming_Inc[overlapIndex, i].GetValueOrDefault() != 0)
                    {
                        overlap.Type = (LOOKUP_219?)2;
                        // OVERLAP is the row position + 1, so numbering gaps survive. Rows 0 and 2
                        // with phases become overlaps 1 and 3, and row 1 is left out.
                        overlap.OVERLAP = overlapIndex + 1;

                        overlaps.Add(overlap);
                        break;
                    }
                }
            }

            return overlaps.ToArray();
        }
    }
}
