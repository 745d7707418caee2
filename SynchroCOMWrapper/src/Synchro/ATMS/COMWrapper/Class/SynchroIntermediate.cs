/*
 * Converts a timing plan between ATMS JSON and a flat set of per-phase and per-pattern fields,
 * then rebuilds a SynchroIntegration timing plan inside a DataContractAccess. ImportATMSJSON
 * deserializes the plan and picks the active pattern from the advanced schedule or the first
 * pattern record. It then fills the public fields in a fixed order, because later readers depend
 * on arrays filled earlier. ValidateATMSJSON repeats the pattern and ring-sequence lookups without
 * touching any field. For export, ConvertRingAndBarrier must run before ToDataContract. Most table
 * lookups are positional: a 1-based number from the plan selects the dictionary entry at that
 * position minus one.
 */
using Newtonsoft.Json;
using Synchro.ATMS.Integration.Model;
using SynchroEnum = Synchro.ATMS.ControllerModel.Enum;
using SynchroIntegration = Synchro.ATMS.ControllerModel.SynchroIntegration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Synchro.ATMS.COMWrapper.Class
{
    /// <summary>
    /// SynchroIntermediate object for communicating between ATMS Timing Plan Management and Synchro via the Synchro Integration Controller's interface class.
    /// </summary>
    public class SynchroIntermediate
    {

        /// <summary>
        /// Serializer settings with indented output, prepared by the constructor.
        /// </summary>
        private Newtonsoft.Json.JsonSerializerSettings oSettings;


        #region Synchro Intermediate Mapped Variables

        

        #region Coord and Preempt

        /// <summary>
        /// Force-off mode as an int, taken from the first record of the first
        /// Coordination_Modes_Plus table. It is null when absent, and ToDataContract only writes it
        /// back when it is non-null and nonzero.
        /// </summary>
        public int? Coordination_Modes_Plus_ForceOffMode;

        /// <summary>
        /// Offset reference from the first Pattern_Tran_CoorPhs record. ReadOffRef assigns it only
        /// when the value is present, so an earlier value survives an import that lacks one.
        /// </summary>
        public int? Pattern_Tran_CoorPhs_Off_Ref;

        #endregion Coord and Preempt

        #region Phase Times and Options

        /// <summary>
        /// InitializePhaseTimesAndOptions sizes every per-phase array to the row count of the first
        /// Phase_Times_and_Options table, and index i stands for phase i + 1. Enable_P holds 1 for
        /// on and 0 for off, and GetOverlapPhases and GetPhaseTimesAndOptionsForPhase both test it.
        /// Export walks 32 phases, so these arrays need at least 32 entries by then.
        /// </summary>
        public int?[] Phase_Times_And_Options_Enable_P;

        /// <summary>
        /// The recall flags start as the base table values and may be raised to 1 by ReadRecallMode
        /// from the split mode of the phase.
        /// </summary>
        public int?[] Phase_Times_And_Options_Min_Recall;

        public int?[] Phase_Times_And_Options_Max_Recall;

        public int?[] Phase_Times_And_Options_Ped_Recall;

        public int?[] Phase_Times_And_Options_Dual_Entry;

        /// <summary>
        /// Min green, both clearances, gap extension, walk and ped clear are each resolved through
        /// GetValueForPhase, so an alternate phase times table chosen by the pattern can override
        /// them.
        /// </summary>
        public int?[] Phase_Times_And_Options_Min_Grn;

        /// <summary>
        /// Holds either Max_1 or Max_2, as chosen by GetMaxGreen. On export it is written to Max_1,
        /// and only when the plan has no cycle.
        /// </summary>
        public int?[] Phase_Times_And_Options_Max_Split;

        public float?[] Phase_Times_And_Options_Yel_Clr;

        public float?[] Phase_Times_And_Options_Red_Clr;

        public float?[] Phase_Times_And_Options_Gap_Ext;

        /// <summary>
        /// The three gap-reduce arrays are copied straight from the base phase rows; no alternate
        /// table applies to them.
        /// </summary>
        public float?[] Phase_Times_And_Options_Gap_Reduce_Min_Gap;

        public int?[] Phase_Times_And_Options_Gap_Reduce_Time_B4;

        public int?[] Phase_Times_And_Options_Gap_Reduce_Time_To;

        public int?[] Phase_Times_And_Options_Walk;

        public int?[] Phase_Times_And_Options_Ped_Clr;
        #endregion Phase Times and Options

        #region Overlap

        /// <summary>
        /// Rows follow the overlap records of the first Overlap_Programming table in order. Each
        /// row has 32 columns holding included phase numbers, packed from column 0. A row stays all
        /// null when the pattern turns the overlap off or when fewer than two of its included
        /// phases are enabled.
        /// </summary>
        public int?[,] Overlap_Programming_Inc;

        #endregion Overlap

        #region Patterns

        /// <summary>
        /// Active pattern number, or 0 when no pattern applies. This includes 254, which
        /// ReadPattern maps to 0; HasPattern tests this field.
        /// </summary>
        public int Patterns_Number;

        /// <summary>
        /// Cycle, offset, split and sequence of the active pattern, all null when Patterns_Number
        /// is 0. Split is a 1-based position into the Splits_Expanded tables, and Seqnc is a
        /// 1-based position into the Ring_Sequences tables.
        /// </summary>
        public int? Patterns_Cycle;

        public int? Patterns_Offset;

        public int? Patterns_Split;

        public int? Patterns_Seqnc;

        #endregion Patterns

        #region Splits Expanded

        /// <summary>
        /// Split data kept as a single row, indexed [0, phase - 1], with 32 columns. The arrays are
        /// only allocated when the pattern has a split; otherwise they keep their earlier contents.
        /// </summary>
        public int?[,] Splits_Expanded_Coord_Phase;

        public int?[,] Splits_Expanded_Mode;

        public int?[,] Splits_Expanded_Time;

        #endregion Splits Expanded

        #region Phase data

        /// <summary>
        /// Filled by ConvertRingAndBarrier: for each phase index, up to 32 concurrent phase
        /// numbers, where 0 means no entry.
        /// </summary>
        public int?[,] Phase_Times_and_Options_Concur;

        /// <summary>
        /// Ring number per phase index, also filled by ConvertRingAndBarrier. A value above 0 makes
        /// export write the ring and concurrency columns for that phase.
        /// </summary>
        public int?[] Phase_Times_and_Options_Ring;

        /// <summary>
        /// Ring sequence records built by ConvertRingAndBarrier and written unchanged into the
        /// exported Ring_Sequences table.
        /// </summary>
        public SynchroIntegration.Ring_Sequences[] RingSequences;
        /// <summary>
        /// Ring-and-barrier layout produced on import by RingAndBarrierConversion from the chosen
        /// ring sequence table, and read back by ConvertRingAndBarrier for export.
        /// </summary>
        public int[,,] SynchroRingAndBarrier;

        #endregion Phase Data

        #endregion Synchro Intermediate Mapped Variables


        /// <summary>
        /// Constructor for SynchroIntermediate object.
        /// </summary>
        public SynchroIntermediate()
        {
            // Only the serializer settings are prepared here. Every data field keeps its default
            // until ImportATMSJSON or a caller sets it.
            oSettings = new Newtonsoft.Json.JsonSerializerSettings();
            oSettings.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// ReadPattern has already turned 254 into 0, so both 0 and 254 count as no pattern here.
        /// </summary>
        private bool HasPattern()
        {
            return Patterns_Number != 0;
        }

        /// <summary>
        /// A null or zero cycle counts as no cycle; HasSplit applies the same rule to the split.
        /// </summary>
        private bool HasCycle()
        {
            return Patterns_Cycle.HasValue && Patterns_Cycle != 0;
        }

        private bool HasSplit()
        {
            return Patterns_Split.HasValue && Patterns_Split != 0;
        }

        /// <summary>
        /// Coordinated means both a nonzero cycle and a nonzero split are set.
        /// </summary>
        private bool IsCoordinated()
        {
            return HasCycle() && HasSplit();
        }

        /// <summary>
        /// Allocates every per-phase array to the length of the first Phase_Times_and_Options table
        /// and returns that table, which the later readers walk by position. It must run before
        /// ReadPhaseTimesAndOptions and ReadEnableP, because they write into these arrays by index.
        /// Calling it again discards earlier values, and an empty dictionary makes First throw.
        /// </summary>
        private SynchroIntegration.Phase_Times_and_Options[] InitializePhaseTimesAndOptions(SynchroIntegration.TimingPlan timingPlan)
        {
            var pto = timingPlan.Phase_Times_and_Options.First().Value;
            Phase_Times_And_Options_Enable_P = new int?[pto.Length];
            Phase_Times_And_Options_Min_Recall = new int?[pto.Length];
            Phase_Times_And_Options_Max_Recall = new int?[pto.Length];
            Phase_Times_And_Options_Ped_Recall = new int?[pto.Length];
            Phase_Times_And_Options_Dual_Entry = new int?[pto.Length];
            Phase_Times_And_Options_Min_Grn = new int?[pto.Length];
            Phase_Times_And_Options_Max_Split = new int?[pto.Length];
            Phase_Times_And_Options_Yel_Clr = new float?[pto.Length];
            Phase_Times_And_Options_Red_Clr = new float?[pto.Length];
            Phase_Times_And_Options_Gap_Ext = new float?[pto.Length];
            Phase_Times_And_Options_Gap_Reduce_Min_Gap = new float?[pto.Length];
            Phase_Times_And_Options_Gap_Reduce_Time_B4 = new int?[pto.Length];
            Phase_Times_And_Options_Gap_Reduce_Time_To = new int?[pto.Length];
            Phase_Times_And_Options_Walk = new int?[pto.Length];
            Phase_Times_And_Options_Ped_Clr = new int?[pto.Length];

            return pto;
        }

        /// <summary>
        /// Fills the per-phase arrays for one pattern. Both alternate table indexes are looked up
        /// once from Pattern_Tran_CoorPhs and reused for every phase. Recall flags and gap-reduce
        /// values come only from the base row at position i. Timing values go through
        /// GetValueForPhase with phase number i + 1, so the alternate phase times table can
        /// override them. The alternate phase options table can override dual entry and the max
        /// green choice.
        /// </summary>
        private void ReadPhaseTimesAndOptions(SynchroIntegration.Phase_Times_and_Options[] phaseTimes, 
            SynchroIntegration.TimingPlan timingPlan, int patternNumber)
        {
            int? phaseOptionsAltIndex = GetPhaseOptionsAltIndex(patternNumber, timingPlan);
            int? phaseTimesAltIndex = GetPhaseTimesAltIndex(patternNumber, timingPlan);

            for (int i = 0; i < phaseTimes.Length; i++)
            {

                // Casting the nullable Toggle to int? keeps null as null, so an unset recall stays
                // unset unless ReadRecallMode raises it.
                Phase_Times_And_Options_Min_Recall[i] = (int?)phaseTimes[i].Min_Recall;
                Phase_Times_And_Options_Max_Recall[i] = (int?)phaseTimes[i].Max_Recall;
                Phase_Times_And_Options_Ped_Recall[i] = (int?)phaseTimes[i].Ped_Recall;

                // Unlike the other helpers here, GetDualEntryForPhase takes the zero-based index
                // and adds 1 itself when it matches alternate records.
                Phase_Times_And_Options_Dual_Entry[i] = GetDualEntryForPhase(i,
                    phaseOptionsAltIndex, timingPlan);

                // GetValueForPhase returns object, so these casts unbox the stored value. The
                // named property has to hold an int for the int? casts and a float for the float?
                // casts, or the unboxing throws.
                Phase_Times_And_Options_Min_Grn[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Min_Grn", "Min_Grn");
                Phase_Times_And_Options_Max_Split[i] = GetMaxGreen(i + 1, phaseTimesAltIndex, phaseOptionsAltIndex, timingPlan, patternNumber);
                
                Phase_Times_And_Options_Yel_Clr[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Yel_Clr", "Yel_Clr");
                Phase_Times_And_Options_Red_Clr[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Red_Clr", "Red_Clr");

                Phase_Times_And_Options_Gap_Ext[i] = (float?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Gap_Ext", "Gap_Ext");
                // Gap-reduce settings come from the base row only.
                Phase_Times_And_Options_Gap_Reduce_Min_Gap[i] = phaseTimes[i].Gap_Reduce_Min_Gap;
                Phase_Times_And_Options_Gap_Reduce_Time_B4[i] = phaseTimes[i].Gap_Reduce_Time_B4;
                Phase_Times_And_Options_Gap_Reduce_Time_To[i] = phaseTimes[i].Gap_Reduce_Time_To;
                Phase_Times_And_Options_Walk[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Walk", "Walk");
                Phase_Times_And_Options_Ped_Clr[i] = (int?)GetValueForPhase(i + 1, phaseTimesAltIndex, timingPlan,
                    "Ped_Clr", "Ped_Clr");
                
            }
        }

        /// <summary>
        /// Resolves both max values through GetValueForPhase, then picks one. When the pattern
        /// names an alternate phase options table, that table decides first: the first record whose
        /// Assigned_P equals the phase returns Max_2 if its Max_2 toggle is On, and Max_1
        /// otherwise. Without such a record, any Pattern_Tran_CoorPhs record for a nonzero pattern
        /// with Max_2 On selects Max_2. Every other case gives Max_1. Example: pattern 3, no
        /// alternate table, a PATTERN 3 record with Max_2 On, Max_1 40 and Max_2 55 gives 55.
        /// </summary>
        private int? GetMaxGreen(int phaseNumber, int? phaseTimesAltIndex, int? phaseOptionsAltIndex, SynchroIntegration.TimingPlan timingPlan, int patternNumber)
        {
            int? Max1 = (int?)GetValueForPhase(phaseNumber, phaseTimesAltIndex, 
                    timingPlan,"Max_1", "Max_1");
            int? Max2 = (int?)GetValueForPhase(phaseNumber, phaseTimesAltIndex,
                    timingPlan, "Max_2", "Max_2");

            if (phaseOptionsAltIndex.HasValue)
            {
                var altPO = timingPlan.Phase_Options_Alt.ElementAt(phaseOptionsAltIndex.Value);
                foreach (var phaseRecord in altPO.Value)
                {
                    if (phaseRecord.Assigned_P == phaseNumber)
                    {
                        // A matching alternate record ends the search even when its toggle is off,
                        // so the pattern table below is not consulted for this phase.
                        if (phaseRecord.Max_2 == SynchroEnum.Toggle.On) return Max2;
                        else return Max1;
                    }
                }
            }

            // The first Pattern_Tran_CoorPhs table must exist even when patternNumber is 0,
            // because First is called before that check.
            var patOptions = timingPlan.Pattern_Tran_CoorPhs.First().Value;
            if (patternNumber != 0)
            {
                foreach (var record in patOptions)
                {
                    if (record.PATTERN == patternNumber)
                    {
                        if (record.Max_2 != null)
                        {
                            if (record.Max_2 == SynchroEnum.Toggle.On) return Max2;
                        }
                    }
                }
            }

            return Max1;
        }

        /// <summary>
        /// Builds Overlap_Programming_Inc from the first Overlap_Programming table. When a pattern
        /// is active, matching Patternplus records can turn overlaps off: OlpOff_n set to Yes marks
        /// row n - 1 as disabled. Disabled rows, and overlaps with fewer than two enabled phases,
        /// stay all null. Nothing is assigned when the plan has no Overlap_Programming, so the
        /// field keeps its earlier value. It reads the enable flags, so ReadEnableP must run first.
        /// </summary>
        private void ReadOverlaps(SynchroIntegration.TimingPlan timingPlan, int patternNumber)
        {
            if (timingPlan.Overlap_Programming != null)
            {
                // Holds zero-based row indexes of the overlaps the pattern turns off. Several
                // matching records can add the same index twice, which Contains tolerates.
                List<int> disabledOverlaps = new List<int>();
                if (HasPattern() && timingPlan.Patternplus != null)
                {
                    var patOptions = timingPlan.Patternplus.First();
                    foreach (var record in patOptions.Value)
                    {
                        // Null records are skipped, and every record with the active pattern
                        // number contributes, not only the first one.
                        if (record != null && record.PATTERN == patternNumber)
                        {
                            if (record.OlpOff_1 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(0);
                            if (record.OlpOff_2 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(1);
                            if (record.OlpOff_3 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(2);
                            if (record.OlpOff_4 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(3);
                            if (record.OlpOff_5 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(4);
                            if (record.OlpOff_6 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(5);
                            if (record.OlpOff_7 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(6);
                            if (record.OlpOff_8 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(7);
                            if (record.OlpOff_9 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(8);
                            if (record.OlpOff_10 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(9);
                            if (record.OlpOff_11 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(10);
                            if (record.OlpOff_12 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(11);
                            if (record.OlpOff_13 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(12);
                            if (record.OlpOff_14 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(13);
                            if (record.OlpOff_15 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(14);
                            if (record.OlpOff_16 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(15);
                            if (record.OlpOff_17 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(16);
                            if (record.OlpOff_18 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(17);
                            if (record.OlpOff_19 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(18);
                            if (record.OlpOff_20 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(19);
                            if (record.OlpOff_21 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(20);
                            if (record.OlpOff_22 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(21);
                            if (record.OlpOff_23 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(22);
                            if (record.OlpOff_24 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(23);
                            if (record.OlpOff_25 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(24);
                            if (record.OlpOff_26 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(25);
                            if (record.OlpOff_27 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(26);
                            if (record.OlpOff_28 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(27);
                            if (record.OlpOff_29 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(28);
                            if (record.OlpOff_30 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(29);
                            if (record.OlpOff_31 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(30);
                            if (record.OlpOff_32 == SynchroEnum.LOOKUP_16.Yes) disabledOverlaps.Add(31);
                        }
                    }
                }


                // Each inner list is either empty or holds at least two enabled phase numbers, as
                // built by GetOverlapPhases.
                var overlaps = timingPlan.Overlap_Programming.First().Value;
                var overlapPhases = GetOverlapPhases(overlaps);

                // One row per overlap record, with 32 columns. Nulls remain in unused columns, and
                // GetOverlapProgramming treats them like zero.
                Overlap_Programming_Inc = new int?[overlapPhases.Count, 32];

                for (int i=0; i<overlapPhases.Count; i++)
                {
                    // Example: OlpOff_2 set to Yes puts 1 in disabledOverlaps, so row 1, the
                    // second overlap, stays empty.
                    if (!disabledOverlaps.Contains(i))
                    {
                        for (int j = 0; j < overlapPhases[i].Count; j++)
                        {
                            Overlap_Programming_Inc[i, j] = overlapPhases[i][j];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the pattern fields for the chosen pattern number. 254 is stored as 0, and 0 clears
        /// cycle, offset, split and sequence to null. Otherwise the method copies the first record
        /// in the first Patterns table whose PATTERN matches. If no record matches, the four fields
        /// keep whatever they held before.
        /// </summary>
        private void ReadPattern(int patternNumber, SynchroIntegration.TimingPlan timingPlan)
        {
            if (patternNumber == 254)
                Patterns_Number = 0;
            else
                Patterns_Number = patternNumber;

            if (Patterns_Number == 0)
            {
                Patterns_Cycle = null;
                Patterns_Offset = null;
                Patterns_Split = null;
                Patterns_Seqnc = null;
            }
            else
            {
                var patterns = timingPlan.Patterns.First().Value;
                foreach (var record in patterns)
                {
                    if (record.PATTERN == patternNumber)
                    {
                        Patterns_Cycle = record.Cycle;
                        Patterns_Offset = record.Offset;
                        Patterns_Split = record.Split;
                        Patterns_Seqnc = record.Seqnc;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the split table selected by Patterns_Split into the one-row split arrays. The
        /// 1-based split number picks the dictionary entry at that position, so Split 2 reads the
        /// second Splits_Expanded table. Each record's SPLIT_EXPANDED number, 1 to 32, gives its
        /// column, and columns with no record stay null. Without a split nothing is allocated, so
        /// readers check HasSplit before indexing these arrays.
        /// </summary>
        private void ReadSplitsExpanded(SynchroIntegration.TimingPlan timingPlan)
        {
            if (HasSplit())
            {
               int si = Patterns_Split.Value - 1;
                var sEx = timingPlan.Splits_Expanded.ElementAt(si);
                var sEx2 = sEx.Value;
                Splits_Expanded_Coord_Phase = new int?[1, 32];
                Splits_Expanded_Mode = new int?[1, 32];
                Splits_Expanded_Time = new int?[1, 32];
                foreach (var record in sEx2) 
                {
                    // A SPLIT_EXPANDED value outside 1 to 32 falls outside the 32 columns and
                    // throws IndexOutOfRangeException.
                    int ri = record.SPLIT_EXPANDED - 1;
                    Splits_Expanded_Coord_Phase[0, ri] = (int?)record.Coord_Phase;
                    Splits_Expanded_Mode[0, ri] = (int?)record.Mode;
                    Splits_Expanded_Time[0, ri] = record.Time;
                }
            }
        }

        /// <summary>
        /// Sets each phase's enable flag from the base table, then lets the split mode override it.
        /// Mode code 7 turns the phase off, mode code 10 turns it on, and any other mode keeps the
        /// table value. It must run after InitializePhaseTimesAndOptions and after
        /// ReadSplitsExpanded, whose Splits_Expanded_Mode it reads. With a split present, more than
        /// 32 phase rows would run past the 32 split columns.
        /// </summary>
        private void ReadEnableP(int patternNumber, SynchroIntegration.Phase_Times_and_Options[] phaseTimes)
        {
            for (int i = 0; i < phaseTimes.Length; i++)
            {
                {


                    // A missing Enable_P stays null after the cast, which later counts as neither
                    // 1 nor 0.
                    Phase_Times_And_Options_Enable_P[i] = (int?)phaseTimes[i].Enable_P;

                    if (HasSplit())
                    {
                        if (Splits_Expanded_Mode[0, i] == 7) Phase_Times_And_Options_Enable_P[i] = 0;
                        else if (Splits_Expanded_Mode[0, i] == 10) Phase_Times_And_Options_Enable_P[i] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Raises recall flags from the split mode, but only when a pattern, a cycle and a split
        /// are all present. Mode code 3 sets Min_Recall, 4 sets Max_Recall and 5 sets Ped_Recall to
        /// 1. Code 2 and every other value keep what ReadPhaseTimesAndOptions read. Flags are only
        /// ever raised here, never cleared.
        /// </summary>
        private void ReadRecallMode(int patternNumber, SynchroIntegration.Phase_Times_and_Options[] phaseTimes)
        {
            if (HasPattern() && HasCycle() && HasSplit())
            {
                for (int i = 0; i < phaseTimes.Length; i++)
                {
                    // Code 2 changes no flag, the same result as a mode that matches none of the
                    // branches.
                    if (Splits_Expanded_Mode[0, i] == 2)
                    {
                        continue;
                    }
                    else if (Splits_Expanded_Mode[0, i] == 3)
                        Phase_Times_And_Options_Min_Recall[i] = 1;
                    else if (Splits_Expanded_Mode[0, i] == 4)
                        Phase_Times_And_Options_Max_Recall[i] = 1;
                    else if (Splits_Expanded_Mode[0, i] == 5)
                        Phase_Times_And_Options_Ped_Recall[i] = 1;
                }
            }
        }

        /// <summary>
        /// Chooses the ring sequence number and converts that ring table into
        /// SynchroRingAndBarrier. The pattern's Seqnc wins; without it, Free_Ring_Sequence from the
        /// first Unit_Parms record is used, and with neither an exception is thrown. Patterns_Seqnc
        /// is null whenever no pattern is active, so that case relies on the unit parameters. A
        /// number of 0 or less also throws. Otherwise number n selects the n-th Ring_Sequences
        /// table, for example 2 selects the second.
        /// </summary>
        private void ReadRingAndBarrier(SynchroIntegration.TimingPlan timingPlan)
        {
            // This initial 1 is always replaced or the method throws before using it.
            int ringSeqNum = 1;
            if (Patterns_Seqnc.HasValue)
            {
                ringSeqNum = Patterns_Seqnc.Value;
            }
            else if (
                timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence.HasValue)
            {
                ringSeqNum = timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence.Value;
            }
            else
            {
                throw new Exception("Ring sequence could not be determined.");
            }

            if (ringSeqNum > 0)
            {
                // ElementAt throws when the number is larger than the count of Ring_Sequences
                // tables.
                var ringData = timingPlan.Ring_Sequences.ElementAt(ringSeqNum - 1).Value;
                // The conversion receives the chosen ring table together with the first
                // Phase_Times_and_Options table.
                RingAndBarrierConversion ringConv = new RingAndBarrierConversion(ringData,
                    timingPlan.Phase_Times_and_Options.First().Value);
                SynchroRingAndBarrier = ringConv.GetSynchroRingAndBarrier();
            }
            else
            {
                throw new Exception("Ring sequence could not be determined from the JSON input.");
            }
        }

        /// <summary>
        /// Reads the force-off mode from the first record of the first Coordination_Modes_Plus
        /// table. It resets the field to null first, so a missing value does not carry over from an
        /// earlier import. Both First calls throw when the table or its records are absent.
        /// </summary>
        private void ReadForceOffMode(SynchroIntegration.TimingPlan timingPlan)
        {
            Coordination_Modes_Plus_ForceOffMode = null;
            if (timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode.HasValue)
            {
                Coordination_Modes_Plus_ForceOffMode = (int)timingPlan.Coordination_Modes_Plus.First().Value.First().ForceOffMode.Value;
            }
        }

        /// <summary>
        /// Reads the offset reference from the first record of the first Pattern_Tran_CoorPhs
        /// table, whatever its pattern number. Unlike ReadForceOffMode, it does not reset the field
        /// when the value is missing.
        /// </summary>
        private void ReadOffRef(SynchroIntegration.TimingPlan timingPlan)
        {
            if (timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref.HasValue)
            {
                Pattern_Tran_CoorPhs_Off_Ref = (int)timingPlan.Pattern_Tran_CoorPhs.First().Value.First().Off_Ref;
            }
        }


        #region create Synchro Intermediate object from JSON



        /// <summary>
        /// Import ATMS JSON timing plan into the SynchroIntermediate class.
        /// </summary>
        /// <param name="timingData">The JSON string with the Synchro source data.</param>
        /// <param name="inputDateTime">The date and time as input by the user.</param>
        /// <returns>A message indicating any error encountered.</returns>
        public string ImportATMSJSON(string timingData, DateTime inputDateTime)
        {
            // Json.NET returns null for input such as the literal null, which is reported as
            // invalid below; malformed JSON throws from DeserializeObject instead.
            var timingPlan 
                = JsonConvert.DeserializeObject<SynchroIntegration.TimingPlan>(timingData);
            
            if (timingPlan != null)
            {
                // A result of 0 means no pattern was found or the schedule gave none, and
                // ReadPattern then clears the pattern fields.
                int patternNumber = GetPatternNumber(timingPlan, inputDateTime);
                ReadPattern(patternNumber, timingPlan);
                ReadForceOffMode(timingPlan);
                ReadOffRef(timingPlan);
                SynchroIntegration.Phase_Times_and_Options[] phaseTimes = InitializePhaseTimesAndOptions(timingPlan);
                ReadPhaseTimesAndOptions(phaseTimes, timingPlan, patternNumber);
                ReadSplitsExpanded(timingPlan);
                ReadEnableP(patternNumber, phaseTimes);
                ReadOverlaps(timingPlan, patternNumber);
                ReadRecallMode(patternNumber, phaseTimes);    //Careful, this reads dependent on Splits read.
                ReadRingAndBarrier(timingPlan);
            }
            else
                return "Timing plan input is not valid";
            return "";
        }

        /// <summary>
        /// Checks a timing plan without changing this object and returns the problems joined with
        /// commas, or an empty string when none are found. Pattern 255 is rejected outright.
        /// Otherwise it follows the same ring sequence choice as ReadRingAndBarrier, pattern Seqnc
        /// first and then Free_Ring_Sequence. It then tries the ring-and-barrier conversion and
        /// turns that exception into a message. Exceptions from the lookups themselves, such as a
        /// missing table, are not caught and reach the caller.
        /// </summary>
        public string ValidateATMSJSON(string timingData, DateTime inputDateTime)
        {
            List<string> validationMessages = new List<string>();

            var timingPlan
                = JsonConvert.DeserializeObject<SynchroIntegration.TimingPlan>(timingData);

            if (timingPlan != null)
            {
                // GetPatternNumber is evaluated again below with the same plan and time, so both
                // calls agree.
                if (GetPatternNumber(timingPlan, inputDateTime) == 255)
                    validationMessages.Add("Selected pattern can not be 255 (Flash)");
                else
                {
                    // When no sequence can be found, a message is added but ringSeqNum keeps its
                    // default of 1. The conversion check below therefore still runs against the
                    // first ring sequence table.
                    int ringSeqNum = 1;
                    int? seqnc = null;
                    int validatePattern = GetPatternNumber(timingPlan, inputDateTime);
                    // Patterns 0 and 254 skip the lookup, matching ReadPattern, where both end
                    // with a null Seqnc.
                    if (validatePattern != 0 && validatePattern != 254)
                    {
                        foreach (var record in timingPlan.Patterns.First().Value)
                        {
                            if (record.PATTERN == validatePattern)
                            {
                                seqnc = record.Seqnc;
                                break;
                            }
                        }
                    }
                    if (seqnc.HasValue)
                    {
                        ringSeqNum = seqnc.Value;
                    }
                    else if (
                        timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence.HasValue)
                    {
                        ringSeqNum = timingPlan.Unit_Parms.First().Value.First().Free_Ring_Sequence.Value;
                    }
                    else
                    {
                        validationMessages.Add("Ring sequence could not be determined.");
                    }

                    if (ringSeqNum > 0)
                    {
                        var ringData = timingPlan.Ring_Sequences.ElementAt(ringSeqNum - 1).Value;
                        // Only the constructor is run and the object is then discarded; the check
                        // depends only on whether the conversion throws.
                        try
                        {
                            RingAndBarrierConversion ringConv = new RingAndBarrierConversion(ringData,
                                timingPlan.Phase_Times_and_Options.First().Value);
                        }
                        catch (Exception ex)
                        {
                            validationMessages.Add("Ring and barrier conversion failed. " + ex.Message);
                        }
                    }
                    else
                    {
                        validationMessages.Add("Ring sequence could not be determined.");
                    }
                }
            }
            else
            {
                validationMessages.Add("Timing plan input is not valid");
            }

            // Example: pattern 255 yields exactly the Flash message. Two failures appear in order,
            // separated by a comma with no space.
            return string.Join(",", validationMessages);
        }

        /// <summary>
        /// Lists the phase numbers whose Enable_P is On in the first phase table. When the given
        /// pattern has a split, it then adjusts the list from the split table's Omit and
        /// Clusivemode records. Patterns 0 and 254 skip the split step.
        /// </summary>
        private List<int> GetEnabledPhases(SynchroIntegration.TimingPlan timingPlan, int patternNumber)
        {
            var phaseTimes = timingPlan.Phase_Times_and_Options.First();
            var phaseTimesData = phaseTimes.Value;

            List<int> enabledPhases = new List<int>();
            foreach (var phase in phaseTimesData)
            {
                if (phase.Enable_P == SynchroEnum.Toggle.On) enabledPhases.Add(phase.PHASE);
            }

            int? patternSplitNumber = null;
            if (patternNumber != 0 && patternNumber != 254)
            {
                var patterns = timingPlan.Patterns.First().Value;
                foreach (var record in patterns)
                {
                    if (record.PATTERN == patternNumber)
                    {
                        patternSplitNumber = record.Split;
                        break;
                    }
                }
            }

            if (patternSplitNumber.HasValue)
            {
                int si = Patterns_Split.Value - 1;
                var sEx = timingPlan.Splits_Expanded.ElementAt(si);
                var sEx2 = sEx.Value;
                foreach (var record in sEx2)
                {
                    int recordI = record.SPLIT_EXPANDED - 1;
                    if (record.Mode.HasValue)
                    {
                        if (record.Mode == SynchroEnum.LOOKUP_136.Omit)
                        {
                            if (enabledPhases.Contains(recordI)) enabledPhases.Remove(recordI);
                        }
                        else if (record.Mode == SynchroEnum.LOOKUP_136.Clusivemode)
                        {
                            if (!enabledPhases.Contains(recordI)) enabledPhases.Add(recordI);
                        }
                    }
                }
            }

            return enabledPhases;
        }

        /// <summary>
        /// Finds the active pattern number. Without an advanced schedule, it is the PATTERN of the
        /// first record in the first Patterns table. With one, AdvancedSchedule maps the date and
        /// time to a day plan number n, the n-th Day_Plan table gives an action for the time of
        /// day, and the first Actions table maps that action to a pattern. Any step that gives 0
        /// ends the chain with 0. Example: schedule 2, second day plan gives action 5, action 5 has
        /// Pattern 7, so the result is 7.
        /// </summary>
        private int GetPatternNumber(SynchroIntegration.TimingPlan timingPlan, DateTime inputDateTime)
        {
            if (timingPlan.Adv_Schedule == null)
            {
                // Only the first record is considered; a 0 there falls through to the final return
                // of 0.
                int patternNumber = timingPlan.Patterns.First().Value.First().PATTERN;
                if (patternNumber != 0) return patternNumber;
            }
            else
            {
                var schedule = timingPlan.Adv_Schedule.First().Value;
                AdvancedSchedule advancedSchedule = new AdvancedSchedule();
                int actionFromSchedule = advancedSchedule.GetActionFromSchedule(inputDateTime, schedule);
                if (actionFromSchedule != 0)
                {
                    // The day plan number is 1-based and picks the table at that position, so a
                    // number past the count makes ElementAt throw.
                    var dayPlans = timingPlan.Day_Plan.ElementAt(actionFromSchedule - 1).Value;
                    int actionFromDayPlans = GetActionFromDayPlans(inputDateTime, dayPlans);
                    if (actionFromDayPlans != 0)
                    {
                        var actions = timingPlan.Actions.First().Value;
                        int patternFromAction = GetPatternFromAction(actionFromDayPlans, actions);
                        if (patternFromAction != 0) return patternFromAction;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the action number for the input date and time from a day plan type.
        /// </summary>
        /// <param name="inputDateTime">The date and time to determine the action.</param>
        /// <param name="dayPlans">The day plans to use to determine the action index.</param>
        /// <returns>The action for the input date and time.</returns>
        private int GetActionFromDayPlans(DateTime inputDateTime, SynchroIntegration.Day_Plan[] dayPlans)
        {
            int retAction;
            int action = 0;
            int oldAction = 0;
            retAction = 0;

            List<SortedDayPlan> planList = new List<SortedDayPlan>();
            foreach (var plan in dayPlans)
            {
                planList.Add(new SortedDayPlan(plan));
            }
            // Sorting uses SortedDayPlan's comparison, so rows are walked in that order rather
            // than in their JSON order.
            planList.Sort();

            List<SynchroIntegration.Day_Plan> newPlans = new List<SynchroIntegration.Day_Plan>();
            foreach (var plan in planList)
            {
                newPlans.Add(plan.dayplan);
            }
            dayPlans = newPlans.ToArray();


            foreach (SynchroIntegration.Day_Plan dayPlan in dayPlans)
            {
                action = dayPlan.Action.HasValue ? dayPlan.Action.Value : 0;
                oldAction = action;
                int hour = dayPlan.Hour.HasValue ? dayPlan.Hour.Value : 0;
                int minute = dayPlan.Minute.HasValue ? dayPlan.Minute.Value : 0;
                if (action != 0)
                {
                    // Times compare as HHMM integers, so 12:30 becomes 1230 and seconds are
                    // ignored. The test is strict less-than, so a row at exactly the input minute
                    // counts as already started.
                    int checkTime = inputDateTime.Hour * 100 + inputDateTime.Minute;
                    int lazyTime = hour * 100 + minute;                    if (checkTime < lazyTime)
                    {
                        oldAction = retAction;
                        break;
                    }
                    retAction = action;
                }
            }

            return oldAction;
        }

        /// <summary>
        /// Returns the Pattern of the first action whose ACTION matches, or 0 when that action has
        /// no pattern or no action matches.
        /// </summary>
        private int GetPatternFromAction(int actionNumber, SynchroIntegration.Actions[] actions)
        {
            foreach (var action in actions)
            {
                if (action.ACTION == actionNumber)
                {
                    if (action.Pattern.HasValue) return action.Pattern.Value;
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the value for the specified phase.
        /// </summary>
        /// <param name="phaseNumber">The phase number to get the value for.</param>
        /// <param name="phaseTimesAltIndex">The alternate index to use to get the value.</param>
        /// <param name="timingPlan">The timing plan object to get the value from.</param>
        /// <param name="variableNameMainTale">The variable name to use in the main table.</param>
        /// <param name="variableNameAltTable">The variable name to use in the alternate table.</param>
        /// <returns>The value for the specified phase.</returns>
        private object GetValueForPhase(int phaseNumber, int? phaseTimesAltIndex, SynchroIntegration.TimingPlan timingPlan,
            string variableNameMainTale, string variableNameAltTable)
        {
            var phaseTimes = timingPlan.Phase_Times_and_Options.First();
            PropertyInfo propertyInfo = phaseTimes.Value.ElementAt(phaseNumber - 1).GetType()
                .GetProperty(variableNameMainTale);

            phaseTimes = timingPlan.Phase_Times_and_Options.First();
            object retVal = propertyInfo.GetValue(phaseTimes.Value
                .ElementAt(phaseNumber - 1));


            // With no alternate table for this pattern, the base value is final.
            if (!phaseTimesAltIndex.HasValue) return retVal;

            var pta = timingPlan.Phase_Times_Alt
                .ElementAt(phaseTimesAltIndex.Value);

            object testVal = null;

            foreach (var phaseRecord in pta.Value)
            {
                if (phaseRecord.Assign_Ph == phaseNumber)
                    testVal
                        = phaseRecord.GetType().GetProperty(variableNameAltTable).GetValue(phaseRecord);
            }

            // A null from the alternate table means the alternate does not set this value, so the
            // base value stands.
            if (testVal == null) return retVal;

            return testVal;
        }


        /// <summary>
        /// Gets the Dual Entry value for the specified Phase.
        /// </summary>
        /// <param name="phaseIndex">The phase number to get the value for.</param>
        /// <param name="phaseOptionsAltIndex">The alternate index to use to get the value.</param>
        /// <param name="timingPlan">The timing plan object to get the value from.</param>
        /// <returns>The Dual Entry value for the specified Phase.</returns>
        private int? GetDualEntryForPhase(int phaseIndex, int? phaseOptionsAltIndex, SynchroIntegration.TimingPlan timingPlan)
        {
            var phaseTimes = timingPlan.Phase_Times_and_Options.First();

            var phaseOpt = phaseTimes.Value.ElementAt(phaseIndex);
            SynchroEnum.Toggle? retVal = phaseOpt.Dual_Entry;

            if (!phaseOptionsAltIndex.HasValue)
            {
                if (!retVal.HasValue) return null;
                return (int)retVal;
            }

            var pta = timingPlan.Phase_Options_Alt
                .ElementAt(phaseOptionsAltIndex.Value);

            foreach (var phaseRecord in pta.Value)
            {
                if (phaseRecord.Assigned_P == phaseIndex + 1)
                    retVal
                        = phaseRecord.Dual_Entry;
            }
            
            if (!retVal.HasValue) return null;
            return (int)retVal;
        }

        /// <summary>
        /// Gets the phase times alt index for the specified pattern number.
        /// </summary>
        /// <param name="patternNumber">The pattern number to find the index for.</param>
        /// <param name="timingPlan">The timing plan object to get the data from.</param>
        /// <returns>The phase times alt index. Returns null if the value should be ignored.</returns>
        private int? GetPhaseTimesAltIndex(int patternNumber, SynchroIntegration.TimingPlan timingPlan)
        {
            var patOptions = timingPlan.Pattern_Tran_CoorPhs.First().Value;
            foreach (var record in patOptions)
            {
                if (record != null && record.PATTERN == patternNumber)
                {
                    if (record.PTime.HasValue)
                    {
                        if (record.PTime > 0) return record.PTime.Value - 1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the phase options alt index for the specified pattern number.
        /// </summary>
        /// <param name="patternNumber">The pattern number to find the index for.</param>
        /// <param name="timingPlan">The timing plan object to get the data from.</param>
        /// <returns>The phase options alt index. Returns null if the value should be ignored.</returns>
        private int? GetPhaseOptionsAltIndex(int patternNumber, SynchroIntegration.TimingPlan timingPlan)
        {
            var patOptions = timingPlan.Pattern_Tran_CoorPhs.First().Value;
            foreach (var record in patOptions)
            {
                if (record != null && record.PATTERN == patternNumber)
                {
                    if (record.POpt.HasValue)
                    {
                        if (record.POpt > 0) return record.POpt.Value - 1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns each overlap record into a list of its included phases, in Inc_1 to Inc_32 order.
        /// An Inc value counts only when it is nonzero and that phase's Enable_P entry is 1, and a
        /// list with fewer than two phases becomes an empty list. Example: Inc_1 2 and Inc_2 5 with
        /// phase 5 disabled leave [2], which becomes empty. The enable flags must be final before
        /// this runs, and a phase number past the array length throws.
        /// </summary>
        private List<List<int>> GetOverlapPhases(SynchroIntegration.Overlap_Programming[] overlaps)
        {
            List<List<int>> allOverlaps = new List<List<int>>();
            foreach (var overlap in overlaps)
            {
                var overlapPhases = new List<int>();
                // The outer condition already guarantees HasValue, so each index is the Inc value
                // minus 1.
                if (overlap.Inc_1.HasValue && overlap.Inc_1 != 0)
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_1.HasValue ? overlap.Inc_1.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_1.Value);
                if (overlap.Inc_2.HasValue && overlap.Inc_2 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_2.HasValue ? overlap.Inc_2.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_2.Value);
                if (overlap.Inc_3.HasValue && overlap.Inc_3 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_3.HasValue ? overlap.Inc_3.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_3.Value);
                if (overlap.Inc_4.HasValue && overlap.Inc_4 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_4.HasValue ? overlap.Inc_4.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_4.Value);
                if (overlap.Inc_5.HasValue && overlap.Inc_5 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_5.HasValue ? overlap.Inc_5.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_5.Value);
                if (overlap.Inc_6.HasValue && overlap.Inc_6 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_6.HasValue ? overlap.Inc_6.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_6.Value);
                if (overlap.Inc_7.HasValue && overlap.Inc_7 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_7.HasValue ? overlap.Inc_7.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_7.Value);
                if (overlap.Inc_8.HasValue && overlap.Inc_8 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_8.HasValue ? overlap.Inc_8.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_8.Value);
                if (overlap.Inc_9.HasValue && overlap.Inc_9 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_9.HasValue ? overlap.Inc_9.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_9.Value);
                if (overlap.Inc_10.HasValue && overlap.Inc_10 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_10.HasValue ? overlap.Inc_10.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_10.Value);
                if (overlap.Inc_11.HasValue && overlap.Inc_11 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_11.HasValue ? overlap.Inc_11.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_11.Value);
                if (overlap.Inc_12.HasValue && overlap.Inc_12 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_12.HasValue ? overlap.Inc_12.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_12.Value);
                if (overlap.Inc_13.HasValue && overlap.Inc_13 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_13.HasValue ? overlap.Inc_13.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_13.Value);
                if (overlap.Inc_14.HasValue && overlap.Inc_14 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_14.HasValue ? overlap.Inc_14.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_14.Value);
                if (overlap.Inc_15.HasValue && overlap.Inc_15 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_15.HasValue ? overlap.Inc_15.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_15.Value);
                if (overlap.Inc_16.HasValue && overlap.Inc_16 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_16.HasValue ? overlap.Inc_16.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_16.Value);
                if (overlap.Inc_17.HasValue && overlap.Inc_17 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_17.HasValue ? overlap.Inc_17.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_17.Value);
                if (overlap.Inc_18.HasValue && overlap.Inc_18 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_18.HasValue ? overlap.Inc_18.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_18.Value);
                if (overlap.Inc_19.HasValue && overlap.Inc_19 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_19.HasValue ? overlap.Inc_19.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_19.Value);
                if (overlap.Inc_20.HasValue && overlap.Inc_20 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_20.HasValue ? overlap.Inc_20.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_20.Value);
                if (overlap.Inc_21.HasValue && overlap.Inc_21 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_21.HasValue ? overlap.Inc_21.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_21.Value);
                if (overlap.Inc_22.HasValue && overlap.Inc_22 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_22.HasValue ? overlap.Inc_22.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_22.Value);
                if (overlap.Inc_23.HasValue && overlap.Inc_23 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_23.HasValue ? overlap.Inc_23.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_23.Value);
                if (overlap.Inc_24.HasValue && overlap.Inc_24 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_24.HasValue ? overlap.Inc_24.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_24.Value);
                if (overlap.Inc_25.HasValue && overlap.Inc_25 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_25.HasValue ? overlap.Inc_25.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_25.Value);
                if (overlap.Inc_26.HasValue && overlap.Inc_26 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_26.HasValue ? overlap.Inc_26.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_26.Value);
                if (overlap.Inc_27.HasValue && overlap.Inc_27 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_27.HasValue ? overlap.Inc_27.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_27.Value);
                if (overlap.Inc_28.HasValue && overlap.Inc_28 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_28.HasValue ? overlap.Inc_28.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_28.Value);
                if (overlap.Inc_29.HasValue && overlap.Inc_29 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_29.HasValue ? overlap.Inc_29.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_29.Value);
                if (overlap.Inc_30.HasValue && overlap.Inc_30 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_30.HasValue ? overlap.Inc_30.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_30.Value);
                if (overlap.Inc_31.HasValue && overlap.Inc_31 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_31.HasValue ? overlap.Inc_31.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_31.Value);
                if (overlap.Inc_32.HasValue && overlap.Inc_32 != 0) 
                    if (Phase_Times_And_Options_Enable_P[overlap.Inc_32.HasValue ? overlap.Inc_32.Value - 1 : 0] == 1) overlapPhases.Add(overlap.Inc_32.Value);
                // Every overlap record yields one list, empty or not, so list positions line up
                // with the overlap records and with the rows of Overlap_Programming_Inc.
                allOverlaps.Add(overlapPhases.Count > 1 ? overlapPhases : new List<int>());
            }

            return allOverlaps;
        }

        #endregion create Synchro Intermediate object from JSON


        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public string ExportValidate()
        {
            return "";
        }


        /// <summary>
        /// Runs the reverse conversion for export. From SynchroRingAndBarrier and the enable flags,
        /// it fills RingSequences, the per-phase ring numbers and the concurrency table.
        /// ToDataContract reads all three, so this has to be called first; it returns an empty
        /// string.
        /// </summary>
        internal string ConvertRingAndBarrier()
        {
            var ringCls = new RingAndBarrierConversion(SynchroRingAndBarrier, 
                this.Phase_Times_And_Options_Enable_P);
            RingSequences = ringCls.GetRingSequence();
            Phase_Times_and_Options_Ring = ringCls.GetPhase_Times_and_Options_Ring();
            Phase_Times_and_Options_Concur = ringCls.GetPhase_Times_and_Options_Concur();
            return "";
        }

        /// <summary>
        /// Serializes this object's public state with Json.NET's default settings.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Builds a timing plan from the fields. When a cycle is present, it writes the
        /// coordination mode (only a nonzero force-off mode), the pattern's offset reference and
        /// the split table. Patterns, phase rows, ring sequences and any non-empty overlaps are
        /// always written. Every table goes under the key TABLE1 except the split table, which is
        /// keyed by the split number. It reads the ring and concurrency arrays, so
        /// ConvertRingAndBarrier must have run first.
        /// </summary>
        public DataContractAccess ToDataContract()
        {
            DataContractAccess retVal = new DataContractAccess("");
            if (HasCycle())
            {
                if (Coordination_Modes_Plus_ForceOffMode.HasValue && Coordination_Modes_Plus_ForceOffMode.Value != 0)
                {
                    SynchroIntegration.Coordination_Modes_Plus[] mp
                        = new SynchroIntegration.Coordination_Modes_Plus[1];
                    var mp1 = new SynchroIntegration.Coordination_Modes_Plus
                    {
                        PARM = 1,
                        ForceOffMode = (SynchroEnum.LOOKUP_135)Coordination_Modes_Plus_ForceOffMode.Value
                    };
                    mp[0] = mp1;
                    retVal.FTimingPlan.Coordination_Modes_Plus = new Dictionary<string, SynchroIntegration.Coordination_Modes_Plus[]>();
                    // The array was just created with one element, so this check always passes.
                    if (mp.Length != 0)
                    {
                        retVal.FTimingPlan.Coordination_Modes_Plus.Add("TABLE1", mp);
                    }
                }

                var pt = new SynchroIntegration.Pattern_Tran_CoorPhs[1];
                var pt1 = new SynchroIntegration.Pattern_Tran_CoorPhs
                {
                    PATTERN = Patterns_Number,
                    Off_Ref = (SynchroEnum.LOOKUP_140?)Pattern_Tran_CoorPhs_Off_Ref
                };
                pt[0] = pt1;
                retVal.FTimingPlan.Pattern_Tran_CoorPhs = new Dictionary<string, SynchroIntegration.Pattern_Tran_CoorPhs[]>();
                if (pt.Length != 0)
                {
                    retVal.FTimingPlan.Pattern_Tran_CoorPhs.Add("TABLE1", pt);
                }

                // Collects split records for phases 1 to 32 and keeps only those with a positive
                // time; a null time fails the test and is dropped. Example: times set only on
                // phases 2, 4, 6 and 8 give four records.
                SynchroIntegration.Splits_Expanded[] iSplit = new SynchroIntegration.Splits_Expanded[32];
                for (int i = 1; i <= 32; i++)
                {
                    SynchroIntegration.Splits_Expanded expSplit2 = GetSplitExpandedForPhase(i);
                    if (expSplit2.Time > 0)
                    {
                        iSplit[i - 1] = expSplit2;
                    }
                }
                // Removes the empty slots, so the written table holds only the kept phases, in
                // phase order.
                iSplit = iSplit.Where(s => s != null).ToArray();
                if (iSplit.Length != 0)
                {
                    retVal.FTimingPlan.Splits_Expanded = new Dictionary<string, SynchroIntegration.Splits_Expanded[]>();
                    // The key uses the split number, so split 3 is written as TABLE3.
                    retVal.FTimingPlan.Splits_Expanded.Add("TABLE" + Patterns_Split.ToString(), iSplit);
                }
            }
            SynchroIntegration.Patterns[] patterns = new SynchroIntegration.Patterns[1];
            SynchroIntegration.Patterns patterns2 = new SynchroIntegration.Patterns();
            // A null cycle is not equal to 0 in C#, so only an explicit 0 takes the else branch,
            // which leaves Split and Seqnc unset.
            if (Patterns_Cycle != 0)
            {
                patterns2.PATTERN = Patterns_Number;
                patterns2.Cycle = Patterns_Cycle;
                patterns2.Offset = Patterns_Offset;
                patterns2.Split = Patterns_Split;
                patterns2.Seqnc = Patterns_Seqnc;
            }
            else
            {
                patterns2.PATTERN = Patterns_Number;
                patterns2.Cycle = Patterns_Cycle;
                patterns2.Offset = Patterns_Offset;
            }
            patterns[0] = patterns2;
            retVal.FTimingPlan.Patterns = new Dictionary<string, SynchroIntegration.Patterns[]>();
            retVal.FTimingPlan.Patterns.Add("TABLE1", patterns);

            List<SynchroIntegration.Phase_Times_and_Options> phaseTimes = new List<SynchroIntegration.Phase_Times_and_Options>();
            // Builds phases 1 to 32 and passes the cycle test as the coordinated flag.
            // GetPhaseTimesAndOptionsForPhase returns null for disabled phases above 8, which are
            // left out, so phases 1 to 8 always appear.
            for (int i=0; i<32; i++)
            {
                var pto = GetPhaseTimesAndOptionsForPhase(i, HasCycle());
                if (pto != null)
                    phaseTimes.Add(pto);
            }
            retVal.FTimingPlan.Phase_Times_and_Options = new Dictionary<string, SynchroIntegration.Phase_Times_and_Options[]>();
            retVal.FTimingPlan.Phase_Times_and_Options.Add("TABLE1", phaseTimes.ToArray());

            retVal.FTimingPlan.Ring_Sequences = new Dictionary<string, SynchroIntegration.Ring_Sequences[]>();
            retVal.FTimingPlan.Ring_Sequences.Add("TABLE1", RingSequences);

            // GetOverlapProgramming is evaluated twice here, and each call rebuilds the same array
            // from Overlap_Programming_Inc.
            if (GetOverlapProgramming().Length != 0)
            {
                retVal.FTimingPlan.Overlap_Programming = new Dictionary<string, SynchroIntegration.Overlap_Programming[]>();
                retVal.FTimingPlan.Overlap_Programming.Add("TABLE1", GetOverlapProgramming());
            }

            return retVal;

        }

        /// <summary>
        /// Builds one split record for a 1-based phase number from the split arrays. The row index
        /// is 0 when Patterns_Split is null or not below the row count. With the one-row arrays
        /// from ReadSplitsExpanded, any split number from 1 upward therefore reads row 0. Mode is
        /// set only when the mode array exists, and the split arrays must already be allocated.
        /// </summary>
        private SynchroIntegration.Splits_Expanded GetSplitExpandedForPhase(int phaseIndex)
        {
            SynchroIntegration.Splits_Expanded retVal = new SynchroIntegration.Splits_Expanded();
            int splitProgIndex
                = (Patterns_Split == null || Patterns_Split.Value >= Splits_Expanded_Coord_Phase.GetLength(0) ? 0 : Patterns_Split.Value);

            retVal.Coord_Phase = (SynchroEnum.LOOKUP_16)Splits_Expanded_Coord_Phase[splitProgIndex, phaseIndex - 1];

            if (Splits_Expanded_Mode != null)
            {
                retVal.Mode = (SynchroEnum.LOOKUP_136?)Splits_Expanded_Mode[splitProgIndex, phaseIndex - 1];
            }

            retVal.Time = Splits_Expanded_Time[splitProgIndex, phaseIndex - 1];
            retVal.SPLIT_EXPANDED = phaseIndex;
            return retVal;
        }

        /// <summary>
        /// Builds the phase row for a zero-based phase index. Timing and recall values are copied
        /// only for enabled phases. Max_1 is copied only when the plan is not coordinated, from the
        /// value GetMaxGreen chose. Ring and concurrency columns are added whenever the phase has a
        /// ring above 0. The Toggle casts throw on null, so Enable_P needs a value for every phase,
        /// and the recall and dual entry arrays need values for enabled phases.
        /// </summary>
        private SynchroIntegration.Phase_Times_and_Options GetPhaseTimesAndOptionsForPhase(int phaseIndex, bool Coordinated)
        {
            SynchroIntegration.Phase_Times_and_Options retVal
                = new SynchroIntegration.Phase_Times_and_Options();
            retVal.Enable_P = (SynchroEnum.Toggle)Phase_Times_And_Options_Enable_P[phaseIndex];
            retVal.PHASE = phaseIndex + 1;
            if (retVal.Enable_P == SynchroEnum.Toggle.On)
            {
                if (!Coordinated)
                {
                    retVal.Max_1 = Phase_Times_And_Options_Max_Split[phaseIndex];
                }
                retVal.Min_Recall = (SynchroEnum.Toggle)Phase_Times_And_Options_Min_Recall[phaseIndex];
                retVal.Max_Recall = (SynchroEnum.Toggle)Phase_Times_And_Options_Max_Recall[phaseIndex];
                retVal.Ped_Recall = (SynchroEnum.Toggle)Phase_Times_And_Options_Ped_Recall[phaseIndex];
                retVal.Dual_Entry = (SynchroEnum.Toggle)Phase_Times_And_Options_Dual_Entry[phaseIndex];
                retVal.Min_Grn = Phase_Times_And_Options_Min_Grn[phaseIndex];
                retVal.Yel_Clr = Phase_Times_And_Options_Yel_Clr[phaseIndex];
                retVal.Red_Clr = Phase_Times_And_Options_Red_Clr[phaseIndex];
                retVal.Gap_Ext = Phase_Times_And_Options_Gap_Ext[phaseIndex];
                retVal.Gap_Reduce_Min_Gap = Phase_Times_And_Options_Gap_Reduce_Min_Gap[phaseIndex];
                retVal.Gap_Reduce_Time_B4 = Phase_Times_And_Options_Gap_Reduce_Time_B4[phaseIndex];
                retVal.Gap_Reduce_Time_To = Phase_Times_And_Options_Gap_Reduce_Time_To[phaseIndex];
                retVal.Walk = Phase_Times_And_Options_Walk[phaseIndex];
                retVal.Ped_Clr = Phase_Times_And_Options_Ped_Clr[phaseIndex];
            }
            // Concurrency columns holding 0 are skipped, which leaves the matching Concur_n
            // property unset.
            if (Phase_Times_and_Options_Ring[phaseIndex] > 0)
            {
                retVal.Ring = Phase_Times_and_Options_Ring[phaseIndex];
                if (Phase_Times_and_Options_Concur[phaseIndex, 0] != 0) retVal.Concur_1 = Phase_Times_and_Options_Concur[phaseIndex, 0];
                if (Phase_Times_and_Options_Concur[phaseIndex, 1] != 0) retVal.Concur_2 = Phase_Times_and_Options_Concur[phaseIndex, 1];
                if (Phase_Times_and_Options_Concur[phaseIndex, 2] != 0) retVal.Concur_3 = Phase_Times_and_Options_Concur[phaseIndex, 2];
                if (Phase_Times_and_Options_Concur[phaseIndex, 3] != 0) retVal.Concur_4 = Phase_Times_and_Options_Concur[phaseIndex, 3];
                if (Phase_Times_and_Options_Concur[phaseIndex, 4] != 0) retVal.Concur_5 = Phase_Times_and_Options_Concur[phaseIndex, 4];
                if (Phase_Times_and_Options_Concur[phaseIndex, 5] != 0) retVal.Concur_6 = Phase_Times_and_Options_Concur[phaseIndex, 5];
                if (Phase_Times_and_Options_Concur[phaseIndex, 6] != 0) retVal.Concur_7 = Phase_Times_and_Options_Concur[phaseIndex, 6];
                if (Phase_Times_and_Options_Concur[phaseIndex, 7] != 0) retVal.Concur_8 = Phase_Times_and_Options_Concur[phaseIndex, 7];
                if (Phase_Times_and_Options_Concur[phaseIndex, 8] != 0) retVal.Concur_9 = Phase_Times_and_Options_Concur[phaseIndex, 8];
                if (Phase_Times_and_Options_Concur[phaseIndex, 9] != 0) retVal.Concur_10 = Phase_Times_and_Options_Concur[phaseIndex, 9];
                if (Phase_Times_and_Options_Concur[phaseIndex, 10] != 0) retVal.Concur_11 = Phase_Times_and_Options_Concur[phaseIndex, 10];
                if (Phase_Times_and_Options_Concur[phaseIndex, 11] != 0) retVal.Concur_12 = Phase_Times_and_Options_Concur[phaseIndex, 11];
                if (Phase_Times_and_Options_Concur[phaseIndex, 12] != 0) retVal.Concur_13 = Phase_Times_and_Options_Concur[phaseIndex, 12];
                if (Phase_Times_and_Options_Concur[phaseIndex, 13] != 0) retVal.Concur_14 = Phase_Times_and_Options_Concur[phaseIndex, 13];
                if (Phase_Times_and_Options_Concur[phaseIndex, 14] != 0) retVal.Concur_15 = Phase_Times_and_Options_Concur[phaseIndex, 14];
                if (Phase_Times_and_Options_Concur[phaseIndex, 15] != 0) retVal.Concur_16 = Phase_Times_and_Options_Concur[phaseIndex, 15];
                if (Phase_Times_and_Options_Concur[phaseIndex, 16] != 0) retVal.Concur_17 = Phase_Times_and_Options_Concur[phaseIndex, 16];
                if (Phase_Times_and_Options_Concur[phaseIndex, 17] != 0) retVal.Concur_18 = Phase_Times_and_Options_Concur[phaseIndex, 17];
                if (Phase_Times_and_Options_Concur[phaseIndex, 18] != 0) retVal.Concur_19 = Phase_Times_and_Options_Concur[phaseIndex, 18];
                if (Phase_Times_and_Options_Concur[phaseIndex, 19] != 0) retVal.Concur_20 = Phase_Times_and_Options_Concur[phaseIndex, 19];
                if (Phase_Times_and_Options_Concur[phaseIndex, 20] != 0) retVal.Concur_21 = Phase_Times_and_Options_Concur[phaseIndex, 20];
                if (Phase_Times_and_Options_Concur[phaseIndex, 21] != 0) retVal.Concur_22 = Phase_Times_and_Options_Concur[phaseIndex, 21];
                if (Phase_Times_and_Options_Concur[phaseIndex, 22] != 0) retVal.Concur_23 = Phase_Times_and_Options_Concur[phaseIndex, 22];
                if (Phase_Times_and_Options_Concur[phaseIndex, 23] != 0) retVal.Concur_24 = Phase_Times_and_Options_Concur[phaseIndex, 23];
                if (Phase_Times_and_Options_Concur[phaseIndex, 24] != 0) retVal.Concur_25 = Phase_Times_and_Options_Concur[phaseIndex, 24];
                if (Phase_Times_and_Options_Concur[phaseIndex, 25] != 0) retVal.Concur_26 = Phase_Times_and_Options_Concur[phaseIndex, 25];
                if (Phase_Times_and_Options_Concur[phaseIndex, 26] != 0) retVal.Concur_27 = Phase_Times_and_Options_Concur[phaseIndex, 26];
                if (Phase_Times_and_Options_Concur[phaseIndex, 27] != 0) retVal.Concur_28 = Phase_Times_and_Options_Concur[phaseIndex, 27];
                if (Phase_Times_and_Options_Concur[phaseIndex, 28] != 0) retVal.Concur_29 = Phase_Times_and_Options_Concur[phaseIndex, 28];
                if (Phase_Times_and_Options_Concur[phaseIndex, 29] != 0) retVal.Concur_30 = Phase_Times_and_Options_Concur[phaseIndex, 29];
                if (Phase_Times_and_Options_Concur[phaseIndex, 30] != 0) retVal.Concur_31 = Phase_Times_and_Options_Concur[phaseIndex, 30];
                if (Phase_Times_and_Options_Concur[phaseIndex, 31] != 0) retVal.Concur_32 = Phase_Times_and_Options_Concur[phaseIndex, 31];
            }
            // Example: a disabled phase at index 5 is still returned, while a disabled phase at
            // index 10 gives null and is left out of the table.
            if (retVal.Enable_P == SynchroEnum.Toggle.On) return retVal;
            else if (phaseIndex < 8) return retVal;
            return null;
        }

        /// <summary>
        /// Turns each row of Overlap_Programming_Inc into an overlap record, copying nonzero
        /// columns to Inc_1 to Inc_32. A row is emitted only when at least one column is nonzero,
        /// with OVERLAP set to row index + 1 and the standard type. Numbering therefore follows row
        /// position even when earlier rows are skipped. Example: rows 0 and 2 filled and row 1
        /// empty give overlaps 1 and 3. A null Overlap_Programming_Inc gives an empty array.
        /// </summary>
        private SynchroIntegration.Overlap_Programming[] GetOverlapProgramming()
        {
            List<SynchroIntegration.Overlap_Programming> retList
                = new List<SynchroIntegration.Overlap_Programming>();
            for (int i = 0; Overlap_Programming_Inc != null && i < Overlap_Programming_Inc.GetLength(0); i++)
            {
                SynchroIntegration.Overlap_Programming ovr
                    = new SynchroIntegration.Overlap_Programming();
                if (Overlap_Programming_Inc[i, 0] != 0) ovr.Inc_1 = Overlap_Programming_Inc[i, 0];
                if (Overlap_Programming_Inc[i, 1] != 0) ovr.Inc_2 = Overlap_Programming_Inc[i, 1];
                if (Overlap_Programming_Inc[i, 2] != 0) ovr.Inc_3 = Overlap_Programming_Inc[i, 2];
                if (Overlap_Programming_Inc[i, 3] != 0) ovr.Inc_4 = Overlap_Programming_Inc[i, 3];
                if (Overlap_Programming_Inc[i, 4] != 0) ovr.Inc_5 = Overlap_Programming_Inc[i, 4];
                if (Overlap_Programming_Inc[i, 5] != 0) ovr.Inc_6 = Overlap_Programming_Inc[i, 5];
                if (Overlap_Programming_Inc[i, 6] != 0) ovr.Inc_7 = Overlap_Programming_Inc[i, 6];
                if (Overlap_Programming_Inc[i, 7] != 0) ovr.Inc_8 = Overlap_Programming_Inc[i, 7];
                if (Overlap_Programming_Inc[i, 8] != 0) ovr.Inc_9 = Overlap_Programming_Inc[i, 8];
                if (Overlap_Programming_Inc[i, 9] != 0) ovr.Inc_10 = Overlap_Programming_Inc[i, 9];
                if (Overlap_Programming_Inc[i, 10] != 0) ovr.Inc_11 = Overlap_Programming_Inc[i, 10];
                if (Overlap_Programming_Inc[i, 11] != 0) ovr.Inc_12 = Overlap_Programming_Inc[i, 11];
                if (Overlap_Programming_Inc[i, 12] != 0) ovr.Inc_13 = Overlap_Programming_Inc[i, 12];
                if (Overlap_Programming_Inc[i, 13] != 0) ovr.Inc_14 = Overlap_Programming_Inc[i, 13];
                if (Overlap_Programming_Inc[i, 14] != 0) ovr.Inc_15 = Overlap_Programming_Inc[i, 14];
                if (Overlap_Programming_Inc[i, 15] != 0) ovr.Inc_16 = Overlap_Programming_Inc[i, 15];
                if (Overlap_Programming_Inc[i, 16] != 0) ovr.Inc_17 = Overlap_Programming_Inc[i, 16];
                if (Overlap_Programming_Inc[i, 17] != 0) ovr.Inc_18 = Overlap_Programming_Inc[i, 17];
                if (Overlap_Programming_Inc[i, 18] != 0) ovr.Inc_19 = Overlap_Programming_Inc[i, 18];
                if (Overlap_Programming_Inc[i, 19] != 0) ovr.Inc_20 = Overlap_Programming_Inc[i, 19];
                if (Overlap_Programming_Inc[i, 20] != 0) ovr.Inc_21 = Overlap_Programming_Inc[i, 20];
                if (Overlap_Programming_Inc[i, 21] != 0) ovr.Inc_22 = Overlap_Programming_Inc[i, 21];
                if (Overlap_Programming_Inc[i, 22] != 0) ovr.Inc_23 = Overlap_Programming_Inc[i, 22];
                if (Overlap_Programming_Inc[i, 23] != 0) ovr.Inc_24 = Overlap_Programming_Inc[i, 23];
                if (Overlap_Programming_Inc[i, 24] != 0) ovr.Inc_25 = Overlap_Programming_Inc[i, 24];
                if (Overlap_Programming_Inc[i, 25] != 0) ovr.Inc_26 = Overlap_Programming_Inc[i, 25];
                if (Overlap_Programming_Inc[i, 26] != 0) ovr.Inc_27 = Overlap_Programming_Inc[i, 26];
                if (Overlap_Programming_Inc[i, 27] != 0) ovr.Inc_28 = Overlap_Programming_Inc[i, 27];
                if (Overlap_Programming_Inc[i, 28] != 0) ovr.Inc_29 = Overlap_Programming_Inc[i, 28];
                if (Overlap_Programming_Inc[i, 29] != 0) ovr.Inc_30 = Overlap_Programming_Inc[i, 29];
                if (Overlap_Programming_Inc[i, 30] != 0) ovr.Inc_31 = Overlap_Programming_Inc[i, 30];
                if (Overlap_Programming_Inc[i, 31] != 0) ovr.Inc_32 = Overlap_Programming_Inc[i, 31];
                // GetValueOrDefault makes null and 0 both count as empty here, and the break adds
                // the record only once.
                for (int j = 0; j < 32; j++)
                {
                    if (Overlap_Programming_Inc[i, j].GetValueOrDefault() != 0)
                    {
                        ovr.Type = SynchroEnum.LOOKUP_219.StandardType;
                        ovr.OVERLAP = i+1;
                        retList.Add(ovr);
                        break;
                    }
                }
            }
            return retList.ToArray();
        }
    }
}
