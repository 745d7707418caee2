/*
 * Holds fixed lookup tables for lane-group reports, a mapping from a delay value to a letter
 * grade, and checks of signal clearance timing for three signal model types. The static
 * constructor fills every readonly field once and in a fixed order: first the skip set and the
 * all-reports set, then the title and reference lists, then the 131-row descriptor table, whose
 * first row reuses the all-reports set. The clearance checks come in three identical pairs. In
 * each pair the outer method walks phases 1 to 8 and asks the inner method whether that phase's
 * intergreen equals its red clearance plus yellow. The methods share no mutable state.
 */
using System;

using AdditionalClasses;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynReportUnit
{
    /// <summary>
    /// Every member is static and the class holds no instance state, so callers use it as a module
    /// of constants and helper functions rather than creating it.
    /// </summary>
    public class SynReportUnitUnit
    {
        /// <summary>
        /// Set to 4000 by the static constructor; as a static readonly field it can be assigned
        /// only there.
        /// </summary>
        public static readonly Int32 nFuncs;

        /// <summary>
        /// Set to 199 by the static constructor, the only place a static readonly field may be
        /// assigned.
        /// </summary>
        public static readonly Int32 maxArt;

        /// <summary>
        /// Union of 14 row-skip options, built in the static constructor. The roDetect1 to
        /// roDetect5 options that rows 45 to 71 carry are not among them, so a row's rSkipOpts is
        /// not always a subset of this set.
        /// </summary>
        public static readonly SetOf<TRowSkipOptionsEnum> TSkips;

        /// <summary>
        /// All 13 report options. Row 0 of SIM_REPORT_ROW_INFO takes this whole set as its opts, so
        /// the constructor must build it before the row table.
        /// </summary>
        public static readonly SetOf<TReportOptionsEnum> TirAll;

        /// <summary>
        /// Report titles by position, 29 entries at indices 0 to 28. Entry 24 is String.Empty, so
        /// "Measures of Effectiveness" is at 25. readonly fixes only the array reference, and any
        /// caller can still reassign an element.
        /// </summary>
        public static readonly String[] TReportTitles;

        /// <summary>
        /// Five reference-point labels at indices 0 to 4, from "Start of Green" to "Start of FDW or
        /// yellow". An index outside 0..4 throws IndexOutOfRangeException.
        /// </summary>
        public static readonly String[] refPosType;

        /// <summary>
        /// Index of the last row in SIM_REPORT_ROW_INFO, set to 130. The table is allocated with
        /// 131 slots, which equals drLast + 1, so a loop from 0 to drLast inclusive visits every
        /// row. The allocation uses a literal, so changing one value without the other breaks this
        /// match.
        /// </summary>
        public static readonly Int32 drLast;

        /// <summary>
        /// Row descriptors, one per index from 0 to 130. Each entry holds a label (lbl), the report
        /// options it is tagged with (opts), row option flags (rOpts) and row-skip options
        /// (rSkipOpts).
        /// </summary>
        public static readonly TDataRowInfo[] SIM_REPORT_ROW_INFO;

        /// <summary>
        /// Maps a delay value to a letter from A to F. The upper bounds are 10, 15, 25, 35 and 50,
        /// and each bound belongs to the lower grade. For example, 12.5 fails delay &lt;= 10.0 and
        /// passes delay &lt;= 15.0, giving "B". Exactly 50.0 gives "E", and 50.1 gives "F".
        /// </summary>
        public static String DoHCMUnsLos(Double delay)
        {
            // The empty start value never reaches the caller, because every branch of the chain
            // below assigns a letter.
            String returnValue = String.Empty;

            // There is no lower bound, so zero and negative delays also take this branch and
            // return "A".
            if (delay <= 10.0)
            {
                returnValue = "A";
            }
            else if (delay <= 15.0)
            {
                // Reaching this branch already means delay > 10.0, because the bounds are tested
                // in rising order. Each test therefore needs only an upper limit.
                returnValue = "B";
            }
            else if (delay <= 25.0)
            {
                // Covers the range above 15.0 up to 25.0. For example, 20 gives "C".
                returnValue = "C";
            }
            else if (delay <= 35.0)
            {
                // Covers the range above 25.0 up to 35.0. For example, 35.0 itself gives "D".
                returnValue = "D";
            }
            else if (delay <= 50.0)
            {
                // Covers the range above 35.0 up to 50.0.
                returnValue = "E";
            }
            else
            {
                // Catch-all branch. It takes any delay above 50.0, and also NaN, since every
                // comparison with NaN is false.
                returnValue = "F";
            }

            // A single exit point returns whichever letter the chain assigned.
            return returnValue;
        }

        /// <summary>
        /// Reports whether one phase's intergreen timer value equals that phase's red clearance
        /// plus yellow. It also returns true when no signal is given or no timer index is stored
        /// for the phase, so true means "no difference found" rather than "verified equal".
        /// </summary>
        public static Boolean DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(Int32 currentPhaseIndex, HCM2010_Signal mHCM2010)
        {
            // The false set here is replaced by true two lines below, before any test runs.
            Boolean returnValue = false;
            // Holds the timer slot read from TimerPhaseAssign. A value of 0 skips the comparison.
            Int32 intergreenTimerIndex = 0;

            // Start from "matches". Only a difference found below can turn the result false.
            returnValue = true;

            // A null signal counts as matching, so DoHCM2010IsClearanceTimesChanged reports no
            // change for it.
            if(mHCM2010 == null) 
            {
                return returnValue;
            }

            // Calculate Intergreen
            intergreenTimerIndex = mHCM2010.TimerPhaseAssign[1, currentPhaseIndex, 0];

            // The && short-circuits, so TimerIntergreen is never read when the stored index is 0.
            // Otherwise the value must equal PhaseRedClearN plus PhaseYellowN exactly. For
            // example, yellow 3.5 plus red 1.5 matches an intergreen of 5 but not 5.1. The first
            // index is fixed at 1 in all four lookups.
            if(intergreenTimerIndex != 0 &&
                (mHCM2010.TimerIntergreen[1, intergreenTimerIndex] != (
                mHCM2010.PhaseRedClearN[1, currentPhaseIndex] + 
                mHCM2010.PhaseYellowN[1, currentPhaseIndex])
                ))
            {
                // Any difference leads here, however small, because the test uses != with no
                // tolerance.
                returnValue = false;
            }

            // Callers get true on a match, when no timer index is stored, or for a null signal.
            // They get false only on a real difference.
            return returnValue;
        }

        /// <summary>
        /// Returns true if at least one of phases 1 to 8 has an intergreen that differs from its
        /// red clearance plus yellow. It returns false for a null signal or when every phase
        /// matches.
        /// </summary>
        public static Boolean DoHCM2010IsClearanceTimesChanged(HCM2010_Signal mHCM2010)
        {
            // The false set here stays in place until the loop finds a mismatch.
            Boolean returnValue = false;
            // Phase counter for the loop below. It runs from 1 to 8, not from 0.
            Int32 currentPhaseIndex = 0;

            // Start from "nothing changed". The loop can switch this to true but never back to
            // false.
            returnValue = false;

            // A null signal returns false before any array is touched. The inner check would also
            // have treated null as matching.
            if(mHCM2010 == null) 
            {
                return returnValue;
            }

            // Phases are numbered 1 to 8, so index 0 of the phase dimension is never examined. The
            // loop does not stop at the first mismatch. All eight phases are checked, but the
            // result is the same as it would be with an early exit.
            for(currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                // The inner call returns true for phases without a stored timer index, so those
                // phases never mark the signal as changed.
                if(!DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM2010))
                {
                    // One mismatching phase is enough. Later matching phases do not reset this
                    // flag.
                    returnValue = true;
                }
            }

            // For example, if only phase 4's intergreen is 6 while its yellow and red add up to 5,
            // the result is true.
            return returnValue;
        }

        /// <summary>
        /// Same test as the HCM2010 version, but it reads an HCM6th_Signal. It compares the
        /// intergreen of the timer assigned to this phase with PhaseRedClearN plus PhaseYellowN for
        /// the same phase. The copies are separate code, so a change to one does not reach the
        /// others.
        /// </summary>
        public static Boolean DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(Int32 currentPhaseIndex, HCM6th_Signal mHCM6th)
        {
            // The false set here is overwritten with true before any check.
            Boolean returnValue = false;
            // Timer slot for this phase. 0 means the intergreen is not compared.
            Int32 intergreenTimerIndex = 0;

            // Default answer is "matches". It changes only on a found difference.
            returnValue = true;

            // A null HCM 6th signal is treated as matching, which keeps the outer check at false.
            if(mHCM6th == null) 
            {
                return returnValue;
            }

            // Calculate Intergreen
            intergreenTimerIndex = mHCM6th.TimerPhaseAssign[1, currentPhaseIndex, 0];

            // The timer index is read from TimerPhaseAssign[1, phase, 0]. When it is non-zero, the
            // intergreen at [1, index] is compared with yellow plus red clearance for the phase,
            // and they must be exactly equal. For example, with yellow 4 and red 2, an intergreen
            // of 6 passes and 7 fails.
            if(intergreenTimerIndex != 0 &&
                (mHCM6th.TimerIntergreen[1, intergreenTimerIndex] != (
                mHCM6th.PhaseRedClearN[1, currentPhaseIndex] + 
                mHCM6th.PhaseYellowN[1, currentPhaseIndex])
                ))
            {
                // Reached only when a timer index is stored and its intergreen differs from the
                // sum.
                returnValue = false;
            }

            // True also covers the null-signal and no-timer cases, not only a confirmed match.
            return returnValue;
        }

        /// <summary>
        /// HCM 6th counterpart of the clearance-change check. It is true as soon as any phase from
        /// 1 to 8 fails the per-phase equality test, and false for a null signal.
        /// </summary>
        public static Boolean DoHCM6thIsClearanceTimesChanged(HCM6th_Signal mHCM6th)
        {
            // This false stays in place unless a phase mismatches.
            Boolean returnValue = false;
            // Loop counter over phase numbers 1 to 8.
            Int32 currentPhaseIndex = 0;

            // Nothing has changed until a phase proves otherwise.
            returnValue = false;

            // Early exit for a missing signal, with the answer false.
            if(mHCM6th == null) 
            {
                return returnValue;
            }

            // Visits all eight phases even after a mismatch. The outcome is the same as stopping
            // early, because the flag only ever goes from false to true.
            for(currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                // Negating the per-phase result turns "matches" into "changed".
                if(!DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM6th))
                {
                    // Set once and kept. For example, phases 2 and 7 both differing still give a
                    // single true.
                    returnValue = true;
                }
            }

            // False here means every phase from 1 to 8 either matched or had no stored timer
            // index.
            return returnValue;
        }

        /// <summary>
        /// HCM 7th copy of the per-phase intergreen test, with identical indexing. It uses the
        /// timer from TimerPhaseAssign[1, phase, 0], and TimerIntergreen must equal PhaseRedClearN
        /// plus PhaseYellowN for the phase.
        /// </summary>
        public static Boolean DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(Int32 currentPhaseIndex, HCM7th_Signal mHCM7th)
        {
            // The false set here is replaced by true below.
            Boolean returnValue = false;
            // Timer slot looked up for this phase. 0 skips the comparison.
            Int32 intergreenTimerIndex = 0;

            // Begin by assuming the values agree.
            returnValue = true;

            // A missing HCM 7th signal counts as agreeing.
            if(mHCM7th == null) 
            {
                return returnValue;
            }

            // Calculate Intergreen
            intergreenTimerIndex = mHCM7th.TimerPhaseAssign[1, currentPhaseIndex, 0];

            // Index 0 short-circuits the && and leaves the result true. Any other index requires
            // an exact match of intergreen with red clearance plus yellow. For example, 3 + 1
            // against an intergreen of 4 gives true.
            if(intergreenTimerIndex != 0 &&
                (mHCM7th.TimerIntergreen[1, intergreenTimerIndex] != (
                mHCM7th.PhaseRedClearN[1, currentPhaseIndex] + 
                mHCM7th.PhaseYellowN[1, currentPhaseIndex])
                ))
            {
                // A stored timer whose intergreen is not exactly equal to the sum leads here.
                returnValue = false;
            }

            // Returns the agreement flag for this single phase.
            return returnValue;
        }

        /// <summary>
        /// HCM 7th version of the aggregate check. It returns true if any of phases 1 to 8 fails
        /// the intergreen equality, and false for a null signal or when all phases agree.
        /// </summary>
        public static Boolean DoHCM7thIsClearanceTimesChanged(HCM7th_Signal mHCM7th)
        {
            // This false is kept unless a mismatch is found.
            Boolean returnValue = false;
            // Phase number for the loop. It starts at 1 inside the loop header.
            Int32 currentPhaseIndex = 0;

            // The aggregate starts as "unchanged".
            returnValue = false;

            // A null signal returns false without calling the per-phase method.
            if(mHCM7th == null) 
            {
                return returnValue;
            }

            // Loops over the same fixed range of 1 to 8 as the 2010 and 6th versions. A phase
            // numbered above 8 is never checked.
            for(currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                // Each call repeats the null test on the signal. It is never null here, because of
                // the check above.
                if(!DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM7th))
                {
                    // Once true, later phases cannot reset this flag.
                    returnValue = true;
                }
            }

            // True means at least one phase's intergreen differs from its red clearance plus
            // yellow.
            return returnValue;
        }

        /// <summary>
        /// Runs once, before the class is first used, and assigns every readonly field. Order
        /// matters here. TirAll must be assigned before row 0 reads it, and SIM_REPORT_ROW_INFO
        /// receives the table only at the end, after all 131 rows are filled.
        /// </summary>
        static SynReportUnitUnit()
        {
            // Assigned first. Nothing later in the constructor reads it.
            nFuncs = 4000;
            // Assigned here as the only allowed place for a static readonly field.
            maxArt = 199;
            // The skip set is built in a local and assigned to TSkips once all 14 options are
            // added.
            SetOf<TRowSkipOptionsEnum> tempSet = default(SetOf<TRowSkipOptionsEnum>);

            // The insertion order of the 14 options carries no meaning for a set. Only membership
            // matters.
            tempSet.Add(TRowSkipOptionsEnum.roActuated);
            tempSet.Add(TRowSkipOptionsEnum.roParking);
            tempSet.Add(TRowSkipOptionsEnum.roTruck);
            tempSet.Add(TRowSkipOptionsEnum.roBus);
            tempSet.Add(TRowSkipOptionsEnum.roPed);
            tempSet.Add(TRowSkipOptionsEnum.roPedPhase);
            tempSet.Add(TRowSkipOptionsEnum.roBicycle);
            tempSet.Add(TRowSkipOptionsEnum.roTurnSpeed);
            tempSet.Add(TRowSkipOptionsEnum.roGrowth);
            tempSet.Add(TRowSkipOptionsEnum.roGrade);
            tempSet.Add(TRowSkipOptionsEnum.roWidth);
            tempSet.Add(TRowSkipOptionsEnum.roStorage);
            tempSet.Add(TRowSkipOptionsEnum.roVolDensity);
            tempSet.Add(TRowSkipOptionsEnum.roMidBlock);
            // TSkips now holds all 14 skip options. Rows below build their own rSkipOpts
            // separately and do not read TSkips.
            TSkips = tempSet;
            // The all-reports set is also built locally, then published as TirAll.
            SetOf<TReportOptionsEnum> tirAllTempSet = default(SetOf<TReportOptionsEnum>);

            // 13 report options follow. Row 0 will carry every one of them.
            tirAllTempSet.Add(TReportOptionsEnum.irLaneInputs);
            tirAllTempSet.Add(TReportOptionsEnum.irLaneOutputs);
            tirAllTempSet.Add(TReportOptionsEnum.irVolumeInputs);
            tirAllTempSet.Add(TReportOptionsEnum.irVolumeOutputs);
            tirAllTempSet.Add(TReportOptionsEnum.irSimulation);
            tirAllTempSet.Add(TReportOptionsEnum.irDetectors);
            tirAllTempSet.Add(TReportOptionsEnum.irLOS);
            tirAllTempSet.Add(TReportOptionsEnum.irTimingInputs);
            tirAllTempSet.Add(TReportOptionsEnum.irVCDelay);
            tirAllTempSet.Add(TReportOptionsEnum.irActuatedInputs);
            tirAllTempSet.Add(TReportOptionsEnum.irActuatedGreens);
            tirAllTempSet.Add(TReportOptionsEnum.irStops);
            tirAllTempSet.Add(TReportOptionsEnum.irQueues);
            // Must come before the row table, because row 0 copies TirAll as its opts.
            TirAll = tirAllTempSet;
            // 29 titles. Entry 24 is String.Empty, which places the last four titles at indices 25
            // to 28.
            TReportTitles = new String[] { "Lanes, Volumes, Timings", "Lanes and Geometrics", "Volume", "Timings", "Phasings", "Queues", "Simulation Settings", "Intersection Capacity Utilization", "HCM Signalized Analysis", "HCM Unsignalized Analysis", "HCM 2010 Signalized", "HCM 2010 Roundabout", "HCM 2010 Signals-Pedestrians", "HCM 2010 Signals-Bicycles", "HCM 2010 AWSC", "HCM 2010 TWSC", "HCM 6th Signalized", "HCM 6th Detail", "HCM 6th Signals-Pedestrians", "HCM 6th Signals-Bicycles", "HCM 6th Roundabout", "HCM 6th AWSC", "HCM 6th TWSC", "HCM 6th Pedestrians", String.Empty, "Measures of Effectiveness", "Detailed Measures of Effectiveness", "Alternative Comparisons", "Detailed Alternative Comparisons" };
            // Five labels at indices 0 to 4.
            refPosType = new String[] { "Start of Green", "Start of Yellow", "Start of Red", "Start of 1st Green", "Start of FDW or yellow" };
            // Last valid row index. It must stay equal to the array length below minus one.
            drLast = 130;
            // Allocated with 131 slots, so indices 0 through drLast (130) are all valid. A write
            // at index 131 would throw IndexOutOfRangeException.
            TDataRowInfo[] tempSIM_REPORT_ROW_INFO = new TDataRowInfo[131];

            // Every tempAC array local below refers to this same array object, so each row lands
            // in the one table assigned to SIM_REPORT_ROW_INFO at the end.
            TDataRowInfo[] tempAC500 = tempSIM_REPORT_ROW_INFO;

            // Row 0, "Lane Group". Its opts is the whole TirAll set, rOpts holds only roNoLGOK,
            // and rSkipOpts is left empty.
            Int32 tempAC501 = 0;
            // One temporary is reused for all 131 rows. Each row starts again from
            // default(TDataRowInfo) and sets all four fields, including empty sets, before it is
            // stored.
            TDataRowInfo TempRecordFor547Var;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Group";
            // This read relies on TirAll having been assigned earlier in the constructor.
            TempRecordFor547Var.opts = TirAll;
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            // Stored only after all four fields are set. The same pattern repeats for every row
            // below.
            tempAC500[tempAC501] = TempRecordFor547Var;

            TDataRowInfo[] tempAC502 = tempSIM_REPORT_ROW_INFO;

            // Row 1, "Lane Configurations". It is tagged irLaneInputs, irTimingInputs and irLOS.
            // It is the only row whose rOpts carries roLaneConfig.
            Int32 tempAC503 = 1;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Configurations";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLaneConfig);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC502[tempAC503] = TempRecordFor547Var;

            TDataRowInfo[] tempAC504 = tempSIM_REPORT_ROW_INFO;

            // Row 2, "Traffic Volume (vph)". It is tagged irTimingInputs, irVolumeInputs and
            // irLOS, with no row flags and no skip options.
            Int32 tempAC505 = 2;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Traffic Volume (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC504[tempAC505] = TempRecordFor547Var;

            TDataRowInfo[] tempAC506 = tempSIM_REPORT_ROW_INFO;

            // Row 3, "Future Volume (vph)". Its tags match row 2 exactly, so the two rows differ
            // only in label.
            Int32 tempAC507 = 3;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Future Volume (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC506[tempAC507] = TempRecordFor547Var;

            TDataRowInfo[] tempAC508 = tempSIM_REPORT_ROW_INFO;

            // Row 4, "Ideal Flow (vphpl)". It is tagged irLaneInputs only, with empty rOpts and
            // rSkipOpts.
            Int32 tempAC509 = 4;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Ideal Flow (vphpl)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC508[tempAC509] = TempRecordFor547Var;

            TDataRowInfo[] tempAC510 = tempSIM_REPORT_ROW_INFO;

            // Row 5, "Lane Width ". The label keeps its trailing space. It is tagged irLaneInputs
            // with roLength, and it is the only row whose rSkipOpts holds roWidth.
            Int32 tempAC511 = 5;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Width ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roWidth);
            tempAC510[tempAC511] = TempRecordFor547Var;

            TDataRowInfo[] tempAC512 = tempSIM_REPORT_ROW_INFO;

            // Row 6, "Grade (%)". It is tagged irLaneInputs with roPrime, and it is the only row
            // skipped under roGrade.
            Int32 tempAC513 = 6;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Grade (%)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roGrade);
            tempAC512[tempAC513] = TempRecordFor547Var;

            TDataRowInfo[] tempAC514 = tempSIM_REPORT_ROW_INFO;

            // Row 7, "Storage Length ", with a trailing space. It has roLength, and roStorage in
            // its skip set. Rows 7, 8 and 9 all carry roStorage.
            Int32 tempAC515 = 7;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Storage Length ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roStorage);
            tempAC514[tempAC515] = TempRecordFor547Var;

            TDataRowInfo[] tempAC516 = tempSIM_REPORT_ROW_INFO;

            // Row 8, "Storage Lanes". It shares roStorage with rows 7 and 9 but, unlike them, has
            // no roLength flag.
            Int32 tempAC517 = 8;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Storage Lanes";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roStorage);
            tempAC516[tempAC517] = TempRecordFor547Var;

            TDataRowInfo[] tempAC518 = tempSIM_REPORT_ROW_INFO;

            // Row 9, "Taper Length ". Its flags match row 7: irLaneInputs, roLength and skip
            // roStorage.
            Int32 tempAC519 = 9;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Taper Length ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roStorage);
            tempAC518[tempAC519] = TempRecordFor547Var;

            TDataRowInfo[] tempAC520 = tempSIM_REPORT_ROW_INFO;

            // Row 10, "Lane Util. Factor". It is the first of four rows (10 to 13) tagged with
            // irLaneOutputs alone.
            Int32 tempAC521 = 10;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Util. Factor";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC520[tempAC521] = TempRecordFor547Var;

            TDataRowInfo[] tempAC522 = tempSIM_REPORT_ROW_INFO;

            // Row 11, "Ped Bike Factor". It has two skip options, roBicycle and roPed.
            Int32 tempAC523 = 11;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Ped Bike Factor";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roBicycle);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roPed);
            tempAC522[tempAC523] = TempRecordFor547Var;

            TDataRowInfo[] tempAC524 = tempSIM_REPORT_ROW_INFO;

            // Row 12, "Frt". It is tagged irLaneOutputs, with no flags and no skip options.
            Int32 tempAC525 = 12;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Frt";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC524[tempAC525] = TempRecordFor547Var;

            TDataRowInfo[] tempAC526 = tempSIM_REPORT_ROW_INFO;

            // Row 13, "Flt Protected". Same empty flags as row 12.
            Int32 tempAC527 = 13;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Flt Protected";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC526[tempAC527] = TempRecordFor547Var;

            TDataRowInfo[] tempAC528 = tempSIM_REPORT_ROW_INFO;

            // Row 14, "Satd. Flow (prot)". It adds irLOS to irLaneOutputs, the same tagging as
            // rows 15 and 16.
            Int32 tempAC529 = 14;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Satd. Flow (prot)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC528[tempAC529] = TempRecordFor547Var;

            TDataRowInfo[] tempAC530 = tempSIM_REPORT_ROW_INFO;

            // Row 15, "Flt Permitted". It is tagged irLaneOutputs and irLOS, unlike row 13, which
            // has only irLaneOutputs.
            Int32 tempAC531 = 15;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Flt Permitted";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC530[tempAC531] = TempRecordFor547Var;

            TDataRowInfo[] tempAC532 = tempSIM_REPORT_ROW_INFO;

            // Row 16, "Satd. Flow (perm)". It has the same tags as row 14 and no row flags.
            Int32 tempAC533 = 16;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Satd. Flow (perm)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC532[tempAC533] = TempRecordFor547Var;

            TDataRowInfo[] tempAC534 = tempSIM_REPORT_ROW_INFO;

            // Row 17, "Right Turn on Red". It is tagged irLaneInputs and flagged roSignal.
            Int32 tempAC535 = 17;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Right Turn on Red";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC534[tempAC535] = TempRecordFor547Var;

            TDataRowInfo[] tempAC536 = tempSIM_REPORT_ROW_INFO;

            // Row 18, "Satd. Flow (RTOR)". It is tagged irLaneOutputs and irLOS like rows 14 and
            // 16, but it also carries roSignal.
            Int32 tempAC537 = 18;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Satd. Flow (RTOR)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneOutputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC536[tempAC537] = TempRecordFor547Var;

            TDataRowInfo[] tempAC538 = tempSIM_REPORT_ROW_INFO;

            // Row 19, "Link Speed ", with a trailing space. It is flagged roSpd and roPrime.
            Int32 tempAC539 = 19;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Link Speed ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSpd);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC538[tempAC539] = TempRecordFor547Var;

            TDataRowInfo[] tempAC540 = tempSIM_REPORT_ROW_INFO;

            // Row 20, "Link Distance ". It is flagged roLength and roPrime under irLaneInputs.
            Int32 tempAC541 = 20;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Link Distance ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC540[tempAC541] = TempRecordFor547Var;

            TDataRowInfo[] tempAC542 = tempSIM_REPORT_ROW_INFO;

            // Row 21, "Travel Time (s)". It has roPrime as its only row flag.
            Int32 tempAC543 = 21;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Travel Time (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLaneInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC542[tempAC543] = TempRecordFor547Var;

            TDataRowInfo[] tempAC544 = tempSIM_REPORT_ROW_INFO;

            // Row 22, "Confl. Peds. (#/hr)". It is tagged irVolumeInputs and skipped under roPed.
            Int32 tempAC545 = 22;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Confl. Peds. (#/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roPed);
            tempAC544[tempAC545] = TempRecordFor547Var;

            TDataRowInfo[] tempAC546 = tempSIM_REPORT_ROW_INFO;

            // Row 23, "Confl. Bikes (#/hr)". It is tagged irVolumeInputs and skipped under
            // roBicycle.
            Int32 tempAC547 = 23;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Confl. Bikes (#/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roBicycle);
            tempAC546[tempAC547] = TempRecordFor547Var;

            TDataRowInfo[] tempAC548 = tempSIM_REPORT_ROW_INFO;

            // Row 24, "Peak Hour Factor". It is tagged irVolumeInputs, with no flags or skip
            // options.
            Int32 tempAC549 = 24;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Peak Hour Factor";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC548[tempAC549] = TempRecordFor547Var;

            TDataRowInfo[] tempAC550 = tempSIM_REPORT_ROW_INFO;

            // Row 25, "Growth Factor". It is the only row with roGrowth in its skip set.
            Int32 tempAC551 = 25;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Growth Factor";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roGrowth);
            tempAC550[tempAC551] = TempRecordFor547Var;

            TDataRowInfo[] tempAC552 = tempSIM_REPORT_ROW_INFO;

            // Row 26, "Heavy Vehicles (%)". It is the only row skipped under roTruck.
            Int32 tempAC553 = 26;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Heavy Vehicles (%)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roTruck);
            tempAC552[tempAC553] = TempRecordFor547Var;

            TDataRowInfo[] tempAC554 = tempSIM_REPORT_ROW_INFO;

            // Row 27, "Bus Blockages (#/hr)". It is the only row skipped under roBus.
            Int32 tempAC555 = 27;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Bus Blockages (#/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roBus);
            tempAC554[tempAC555] = TempRecordFor547Var;

            TDataRowInfo[] tempAC556 = tempSIM_REPORT_ROW_INFO;

            // Row 28, "Parking  (#/hr)". The label holds two spaces. It is the only row skipped
            // under roParking.
            Int32 tempAC557 = 28;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Parking  (#/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roParking);
            tempAC556[tempAC557] = TempRecordFor547Var;

            TDataRowInfo[] tempAC558 = tempSIM_REPORT_ROW_INFO;

            // Row 29, "Mid-Block Traffic (%)". It is flagged roPrime and is the only row with
            // roMidBlock in its skip set.
            Int32 tempAC559 = 29;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Mid-Block Traffic (%)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roMidBlock);
            tempAC558[tempAC559] = TempRecordFor547Var;

            TDataRowInfo[] tempAC560 = tempSIM_REPORT_ROW_INFO;

            // Row 30, "Adj. Flow (vph)". It is tagged irVolumeOutputs alone.
            Int32 tempAC561 = 30;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Adj. Flow (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeOutputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC560[tempAC561] = TempRecordFor547Var;

            TDataRowInfo[] tempAC562 = tempSIM_REPORT_ROW_INFO;

            // Row 31, "Shared Lane Traffic (%)". It is tagged irVolumeInputs even though it sits
            // between two irVolumeOutputs rows.
            Int32 tempAC563 = 31;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Shared Lane Traffic (%)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC562[tempAC563] = TempRecordFor547Var;

            TDataRowInfo[] tempAC564 = tempSIM_REPORT_ROW_INFO;

            // Row 32, "Lane Group Flow (vph)". It has four tags: irVolumeOutputs, irLOS, irQueues
            // and irStops.
            Int32 tempAC565 = 32;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Group Flow (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVolumeOutputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC564[tempAC565] = TempRecordFor547Var;

            TDataRowInfo[] tempAC566 = tempSIM_REPORT_ROW_INFO;

            // Row 33, "Enter Blocked Intersection". It starts the irSimulation block, rows 33 to
            // 40.
            Int32 tempAC567 = 33;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Enter Blocked Intersection";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC566[tempAC567] = TempRecordFor547Var;

            TDataRowInfo[] tempAC568 = tempSIM_REPORT_ROW_INFO;

            // Row 34, "Lane Alignment". It is tagged irSimulation only.
            Int32 tempAC569 = 34;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lane Alignment";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC568[tempAC569] = TempRecordFor547Var;

            TDataRowInfo[] tempAC570 = tempSIM_REPORT_ROW_INFO;

            // Row 35, "Median Width". It is flagged roLength and roPrime, the same as rows 36 and
            // 37.
            Int32 tempAC571 = 35;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Median Width";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC570[tempAC571] = TempRecordFor547Var;

            TDataRowInfo[] tempAC572 = tempSIM_REPORT_ROW_INFO;

            // Row 36, "Link Offset". It is tagged irSimulation with roLength and roPrime.
            Int32 tempAC573 = 36;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Link Offset";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC572[tempAC573] = TempRecordFor547Var;

            TDataRowInfo[] tempAC574 = tempSIM_REPORT_ROW_INFO;

            // Row 37, "Crosswalk Width". Its flags are the same as rows 35 and 36.
            Int32 tempAC575 = 37;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Crosswalk Width";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC574[tempAC575] = TempRecordFor547Var;

            TDataRowInfo[] tempAC576 = tempSIM_REPORT_ROW_INFO;

            // Row 38, "Two way Left Turn Lane". It is flagged roPrime only.
            Int32 tempAC577 = 38;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Two way Left Turn Lane";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC576[tempAC577] = TempRecordFor547Var;

            TDataRowInfo[] tempAC578 = tempSIM_REPORT_ROW_INFO;

            // Row 39, "Headway Factor". It is tagged irSimulation, with no flags.
            Int32 tempAC579 = 39;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Headway Factor";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC578[tempAC579] = TempRecordFor547Var;

            TDataRowInfo[] tempAC580 = tempSIM_REPORT_ROW_INFO;

            // Row 40, "Turning Speed ". It is flagged roSpd and is the only row skipped under
            // roTurnSpeed.
            Int32 tempAC581 = 40;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Turning Speed ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irSimulation);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSpd);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roTurnSpeed);
            tempAC580[tempAC581] = TempRecordFor547Var;

            TDataRowInfo[] tempAC582 = tempSIM_REPORT_ROW_INFO;

            // Row 41, "Number of Detectors ". It starts the irDetectors block, rows 41 to 71. Rows
            // 41 to 44 carry roPhaseable and roSignal and are skipped under roActuated.
            Int32 tempAC583 = 41;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Number of Detectors ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC582[tempAC583] = TempRecordFor547Var;

            TDataRowInfo[] tempAC584 = tempSIM_REPORT_ROW_INFO;

            // Row 42, "Detector Template ". It has the same flags as row 41.
            Int32 tempAC585 = 42;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector Template ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC584[tempAC585] = TempRecordFor547Var;

            TDataRowInfo[] tempAC586 = tempSIM_REPORT_ROW_INFO;

            // Row 43, "Leading Detector ". It adds roLength to the flags of rows 41 and 42.
            Int32 tempAC587 = 43;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Leading Detector ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC586[tempAC587] = TempRecordFor547Var;

            TDataRowInfo[] tempAC588 = tempSIM_REPORT_ROW_INFO;

            // Row 44, "Trailing Detector ". It has the same flags as row 43.
            Int32 tempAC589 = 44;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Trailing Detector ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC588[tempAC589] = TempRecordFor547Var;

            TDataRowInfo[] tempAC590 = tempSIM_REPORT_ROW_INFO;

            // Row 45, "Detector 1 Position". It opens the detector 1 group, rows 45 to 51, which
            // is seven rows. Each row in the group is skipped under roDetect1 instead of
            // roActuated.
            Int32 tempAC591 = 45;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Position";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            // roDetect1 appears here but not in TSkips, so a check against TSkips alone would not
            // match this row.
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC590[tempAC591] = TempRecordFor547Var;

            TDataRowInfo[] tempAC592 = tempSIM_REPORT_ROW_INFO;

            // Row 46, "Detector 1 Size". Like the position row, it carries roLength.
            Int32 tempAC593 = 46;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Size";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC592[tempAC593] = TempRecordFor547Var;

            TDataRowInfo[] tempAC594 = tempSIM_REPORT_ROW_INFO;

            // Row 47, "Detector 1 Type". It has roPhaseable and roSignal but no roLength.
            Int32 tempAC595 = 47;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC594[tempAC595] = TempRecordFor547Var;

            TDataRowInfo[] tempAC596 = tempSIM_REPORT_ROW_INFO;

            // Row 48, "Detector 1 Channel". Same flags as row 47.
            Int32 tempAC597 = 48;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Channel";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC596[tempAC597] = TempRecordFor547Var;

            TDataRowInfo[] tempAC598 = tempSIM_REPORT_ROW_INFO;

            // Row 49, "Detector 1 Extend (s)". Same flags as row 47.
            Int32 tempAC599 = 49;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Extend (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC598[tempAC599] = TempRecordFor547Var;

            TDataRowInfo[] tempAC600 = tempSIM_REPORT_ROW_INFO;

            // Row 50, "Detector 1 Queue (s)". Detectors 2 to 5 have no queue row.
            Int32 tempAC601 = 50;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Queue (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC600[tempAC601] = TempRecordFor547Var;

            TDataRowInfo[] tempAC602 = tempSIM_REPORT_ROW_INFO;

            // Row 51, "Detector 1 Delay (s)". Detectors 2 to 5 have no delay row either, which is
            // why their groups have five rows instead of seven.
            Int32 tempAC603 = 51;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 1 Delay (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect1);
            tempAC602[tempAC603] = TempRecordFor547Var;

            TDataRowInfo[] tempAC604 = tempSIM_REPORT_ROW_INFO;

            // Row 52, "Detector 2 Position". It opens the detector 2 group, rows 52 to 56, which
            // are skipped under roDetect2.
            Int32 tempAC605 = 52;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 2 Position";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect2);
            tempAC604[tempAC605] = TempRecordFor547Var;

            TDataRowInfo[] tempAC606 = tempSIM_REPORT_ROW_INFO;

            // Row 53, "Detector 2 Size". It is flagged roLength like row 52.
            Int32 tempAC607 = 53;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 2 Size";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect2);
            tempAC606[tempAC607] = TempRecordFor547Var;

            TDataRowInfo[] tempAC608 = tempSIM_REPORT_ROW_INFO;

            // Row 54, "Detector 2 Type". It has no roLength flag.
            Int32 tempAC609 = 54;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 2 Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect2);
            tempAC608[tempAC609] = TempRecordFor547Var;

            TDataRowInfo[] tempAC610 = tempSIM_REPORT_ROW_INFO;

            // Row 55, "Detector 2 Channel".
            Int32 tempAC611 = 55;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 2 Channel";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect2);
            tempAC610[tempAC611] = TempRecordFor547Var;

            TDataRowInfo[] tempAC612 = tempSIM_REPORT_ROW_INFO;

            // Row 56, "Detector 2 Extend (s)". It is the last row of the detector 2 group.
            Int32 tempAC613 = 56;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 2 Extend (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect2);
            tempAC612[tempAC613] = TempRecordFor547Var;

            TDataRowInfo[] tempAC614 = tempSIM_REPORT_ROW_INFO;

            // Row 57, "Detector 3 Position". It opens rows 57 to 61, which are skipped under
            // roDetect3 and follow the same five-row pattern as detector 2.
            Int32 tempAC615 = 57;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 3 Position";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect3);
            tempAC614[tempAC615] = TempRecordFor547Var;

            TDataRowInfo[] tempAC616 = tempSIM_REPORT_ROW_INFO;

            // Row 58, "Detector 3 Size". It is flagged roLength.
            Int32 tempAC617 = 58;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 3 Size";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect3);
            tempAC616[tempAC617] = TempRecordFor547Var;

            TDataRowInfo[] tempAC618 = tempSIM_REPORT_ROW_INFO;

            // Row 59, "Detector 3 Type".
            Int32 tempAC619 = 59;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 3 Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect3);
            tempAC618[tempAC619] = TempRecordFor547Var;

            TDataRowInfo[] tempAC620 = tempSIM_REPORT_ROW_INFO;

            // Row 60, "Detector 3 Channel".
            Int32 tempAC621 = 60;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 3 Channel";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect3);
            tempAC620[tempAC621] = TempRecordFor547Var;

            TDataRowInfo[] tempAC622 = tempSIM_REPORT_ROW_INFO;

            // Row 61, "Detector 3 Extend (s)". It closes the detector 3 group.
            Int32 tempAC623 = 61;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 3 Extend (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect3);
            tempAC622[tempAC623] = TempRecordFor547Var;

            TDataRowInfo[] tempAC624 = tempSIM_REPORT_ROW_INFO;

            // Row 62, "Detector 4 Position". It opens rows 62 to 66, which are skipped under
            // roDetect4.
            Int32 tempAC625 = 62;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 4 Position";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect4);
            tempAC624[tempAC625] = TempRecordFor547Var;

            TDataRowInfo[] tempAC626 = tempSIM_REPORT_ROW_INFO;

            // Row 63, "Detector 4 Size". It is flagged roLength.
            Int32 tempAC627 = 63;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 4 Size";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect4);
            tempAC626[tempAC627] = TempRecordFor547Var;

            TDataRowInfo[] tempAC628 = tempSIM_REPORT_ROW_INFO;

            // Row 64, "Detector 4 Type".
            Int32 tempAC629 = 64;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 4 Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect4);
            tempAC628[tempAC629] = TempRecordFor547Var;

            TDataRowInfo[] tempAC630 = tempSIM_REPORT_ROW_INFO;

            // Row 65, "Detector 4 Channel".
            Int32 tempAC631 = 65;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 4 Channel";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect4);
            tempAC630[tempAC631] = TempRecordFor547Var;

            TDataRowInfo[] tempAC632 = tempSIM_REPORT_ROW_INFO;

            // Row 66, "Detector 4 Extend (s)". It closes the detector 4 group.
            Int32 tempAC633 = 66;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 4 Extend (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect4);
            tempAC632[tempAC633] = TempRecordFor547Var;

            TDataRowInfo[] tempAC634 = tempSIM_REPORT_ROW_INFO;

            // Row 67, "Detector 5 Position". It opens the last detector group, rows 67 to 71,
            // which are skipped under roDetect5.
            Int32 tempAC635 = 67;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 5 Position";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect5);
            tempAC634[tempAC635] = TempRecordFor547Var;

            TDataRowInfo[] tempAC636 = tempSIM_REPORT_ROW_INFO;

            // Row 68, "Detector 5 Size". It is flagged roLength.
            Int32 tempAC637 = 68;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 5 Size";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect5);
            tempAC636[tempAC637] = TempRecordFor547Var;

            TDataRowInfo[] tempAC638 = tempSIM_REPORT_ROW_INFO;

            // Row 69, "Detector 5 Type".
            Int32 tempAC639 = 69;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 5 Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect5);
            tempAC638[tempAC639] = TempRecordFor547Var;

            TDataRowInfo[] tempAC640 = tempSIM_REPORT_ROW_INFO;

            // Row 70, "Detector 5 Channel".
            Int32 tempAC641 = 70;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 5 Channel";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect5);
            tempAC640[tempAC641] = TempRecordFor547Var;

            TDataRowInfo[] tempAC642 = tempSIM_REPORT_ROW_INFO;

            // Row 71, "Detector 5 Extend (s)". It is the last irDetectors row.
            Int32 tempAC643 = 71;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector 5 Extend (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irDetectors);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roDetect5);
            tempAC642[tempAC643] = TempRecordFor547Var;

            TDataRowInfo[] tempAC644 = tempSIM_REPORT_ROW_INFO;

            // Row 72, "Turn Type". It is tagged irTimingInputs and irLOS, with roPhaseable and
            // roSignal and no skip options.
            Int32 tempAC645 = 72;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Turn Type";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC644[tempAC645] = TempRecordFor547Var;

            TDataRowInfo[] tempAC646 = tempSIM_REPORT_ROW_INFO;

            // Row 73, "Protected Phases". It has four tags. Its rOpts holds roSignal and roNoLGOK
            // but not roPhaseable, unlike row 74.
            Int32 tempAC647 = 73;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Protected Phases";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC646[tempAC647] = TempRecordFor547Var;

            TDataRowInfo[] tempAC648 = tempSIM_REPORT_ROW_INFO;

            // Row 74, "Permitted Phases". It has the same four tags as row 73, but its flags are
            // roPhaseable and roSignal, with no roNoLGOK.
            Int32 tempAC649 = 74;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Permitted Phases";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC648[tempAC649] = TempRecordFor547Var;

            TDataRowInfo[] tempAC650 = tempSIM_REPORT_ROW_INFO;

            // Row 75, "Detector Phase". It is tagged irTimingInputs, has roPhaseable and roSignal,
            // and is skipped under roActuated.
            Int32 tempAC651 = 75;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Detector Phase";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC650[tempAC651] = TempRecordFor547Var;

            TDataRowInfo[] tempAC652 = tempSIM_REPORT_ROW_INFO;

            // Row 76, "Switch Phase". Its flags and skip set are the same as row 75.
            Int32 tempAC653 = 76;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Switch Phase";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhaseable);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC652[tempAC653] = TempRecordFor547Var;

            TDataRowInfo[] tempAC654 = tempSIM_REPORT_ROW_INFO;

            // Row 77, "Minimum Initial (s)". It starts a long run of rows flagged roSignal,
            // roPhase and roNoLGOK, and this row is skipped under roActuated.
            Int32 tempAC655 = 77;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Minimum Initial (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC654[tempAC655] = TempRecordFor547Var;

            TDataRowInfo[] tempAC656 = tempSIM_REPORT_ROW_INFO;

            // Row 78, "Minimum Split (s)". It has the same tags and flags as row 77 but no skip
            // option.
            Int32 tempAC657 = 78;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Minimum Split (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC656[tempAC657] = TempRecordFor547Var;

            TDataRowInfo[] tempAC658 = tempSIM_REPORT_ROW_INFO;

            // Row 79, "Total Split (s)". It adds irLOS to irTimingInputs and irActuatedInputs.
            Int32 tempAC659 = 79;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Total Split (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC658[tempAC659] = TempRecordFor547Var;

            TDataRowInfo[] tempAC660 = tempSIM_REPORT_ROW_INFO;

            // Row 80, "Total Split (%)". It lacks the irLOS tag that row 79 has.
            Int32 tempAC661 = 80;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Total Split (%)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC660[tempAC661] = TempRecordFor547Var;

            TDataRowInfo[] tempAC662 = tempSIM_REPORT_ROW_INFO;

            // Row 81, "Maximum Green (s)". It is tagged irActuatedInputs only.
            Int32 tempAC663 = 81;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Maximum Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC662[tempAC663] = TempRecordFor547Var;

            TDataRowInfo[] tempAC664 = tempSIM_REPORT_ROW_INFO;

            // Row 82, "Yellow Time (s)". It is tagged irTimingInputs and irActuatedInputs, with
            // the roSignal, roPhase and roNoLGOK trio.
            Int32 tempAC665 = 82;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Yellow Time (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC664[tempAC665] = TempRecordFor547Var;

            TDataRowInfo[] tempAC666 = tempSIM_REPORT_ROW_INFO;

            // Row 83, "All-Red Time (s)". It has the same tags and flags as row 82.
            Int32 tempAC667 = 83;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "All-Red Time (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC666[tempAC667] = TempRecordFor547Var;

            TDataRowInfo[] tempAC668 = tempSIM_REPORT_ROW_INFO;

            // Row 84, "Lost Time Adjust (s)". It is tagged irTimingInputs only.
            Int32 tempAC669 = 84;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lost Time Adjust (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC668[tempAC669] = TempRecordFor547Var;

            TDataRowInfo[] tempAC670 = tempSIM_REPORT_ROW_INFO;

            // Row 85, "Total Lost Time (s)". It is tagged irTimingInputs and irLOS.
            Int32 tempAC671 = 85;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Total Lost Time (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC670[tempAC671] = TempRecordFor547Var;

            TDataRowInfo[] tempAC672 = tempSIM_REPORT_ROW_INFO;

            // Row 86, "Lead/Lag". It is tagged irTimingInputs and irActuatedInputs.
            Int32 tempAC673 = 86;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lead/Lag";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC672[tempAC673] = TempRecordFor547Var;

            TDataRowInfo[] tempAC674 = tempSIM_REPORT_ROW_INFO;

            // Row 87, "Lead-Lag Optimize?". It has the same tags and flags as row 86.
            Int32 tempAC675 = 87;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Lead-Lag Optimize?";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC674[tempAC675] = TempRecordFor547Var;

            TDataRowInfo[] tempAC676 = tempSIM_REPORT_ROW_INFO;

            // Row 88, "Vehicle Extension (s)". It is tagged irActuatedInputs and skipped under
            // roActuated.
            Int32 tempAC677 = 88;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Vehicle Extension (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC676[tempAC677] = TempRecordFor547Var;

            TDataRowInfo[] tempAC678 = tempSIM_REPORT_ROW_INFO;

            // Row 89, "Minimum Gap (s)". It is the first of three rows (89 to 91) skipped under
            // roVolDensity.
            Int32 tempAC679 = 89;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Minimum Gap (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roVolDensity);
            tempAC678[tempAC679] = TempRecordFor547Var;

            TDataRowInfo[] tempAC680 = tempSIM_REPORT_ROW_INFO;

            // Row 90, "Time Before Reduce (s)". It is skipped under roVolDensity.
            Int32 tempAC681 = 90;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Time Before Reduce (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roVolDensity);
            tempAC680[tempAC681] = TempRecordFor547Var;

            TDataRowInfo[] tempAC682 = tempSIM_REPORT_ROW_INFO;

            // Row 91, "Time To Reduce (s)". It is the last roVolDensity row.
            Int32 tempAC683 = 91;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Time To Reduce (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roVolDensity);
            tempAC682[tempAC683] = TempRecordFor547Var;

            TDataRowInfo[] tempAC684 = tempSIM_REPORT_ROW_INFO;

            // Row 92, "Recall Mode". It is tagged irTimingInputs and irActuatedInputs and skipped
            // under roActuated.
            Int32 tempAC685 = 92;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Recall Mode";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC684[tempAC685] = TempRecordFor547Var;

            TDataRowInfo[] tempAC686 = tempSIM_REPORT_ROW_INFO;

            // Row 93, "Walk Time (s)". It begins rows 93 to 95, which are skipped under
            // roPedPhase.
            Int32 tempAC687 = 93;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Walk Time (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roPedPhase);
            tempAC686[tempAC687] = TempRecordFor547Var;

            TDataRowInfo[] tempAC688 = tempSIM_REPORT_ROW_INFO;

            // Row 94, "Flash Dont Walk (s)". It is skipped under roPedPhase.
            Int32 tempAC689 = 94;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Flash Dont Walk (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roPedPhase);
            tempAC688[tempAC689] = TempRecordFor547Var;

            TDataRowInfo[] tempAC690 = tempSIM_REPORT_ROW_INFO;

            // Row 95, "Pedestrian Calls (#/hr)". It is the last roPedPhase row and the last
            // irActuatedInputs row.
            Int32 tempAC691 = 95;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Pedestrian Calls (#/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedInputs);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roPedPhase);
            tempAC690[tempAC691] = TempRecordFor547Var;

            TDataRowInfo[] tempAC692 = tempSIM_REPORT_ROW_INFO;

            // Row 96, "Act Effct Green (s)". It is tagged irVCDelay and irLOS and flagged roSignal
            // and roVolume, and rows 97 to 102 share these flags.
            Int32 tempAC693 = 96;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Act Effct Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC692[tempAC693] = TempRecordFor547Var;

            TDataRowInfo[] tempAC694 = tempSIM_REPORT_ROW_INFO;

            // Row 97, "Actuated g/C Ratio". It has the same tags as row 96.
            Int32 tempAC695 = 97;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Actuated g/C Ratio";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC694[tempAC695] = TempRecordFor547Var;

            TDataRowInfo[] tempAC696 = tempSIM_REPORT_ROW_INFO;

            // Row 98, "v/c Ratio". It adds irQueues, as do rows 99 to 101.
            Int32 tempAC697 = 98;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "v/c Ratio";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC696[tempAC697] = TempRecordFor547Var;

            TDataRowInfo[] tempAC698 = tempSIM_REPORT_ROW_INFO;

            // Row 99, "Control Delay (s/veh)". It is tagged irVCDelay, irLOS and irQueues.
            Int32 tempAC699 = 99;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Control Delay (s/veh)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC698[tempAC699] = TempRecordFor547Var;

            TDataRowInfo[] tempAC700 = tempSIM_REPORT_ROW_INFO;

            // Row 100, "Queue Delay". It has the same tags as row 99.
            Int32 tempAC701 = 100;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Queue Delay";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC700[tempAC701] = TempRecordFor547Var;

            TDataRowInfo[] tempAC702 = tempSIM_REPORT_ROW_INFO;

            // Row 101, "Total Delay (s/veh)". It is the last row of the irQueues-tagged delay
            // group.
            Int32 tempAC703 = 101;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Total Delay (s/veh)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC702[tempAC703] = TempRecordFor547Var;

            TDataRowInfo[] tempAC704 = tempSIM_REPORT_ROW_INFO;

            // Row 102, "LOS". It is tagged irVCDelay and irLOS only.
            Int32 tempAC705 = 102;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "LOS";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC704[tempAC705] = TempRecordFor547Var;

            TDataRowInfo[] tempAC706 = tempSIM_REPORT_ROW_INFO;

            // Row 103, "Approach Delay (s/veh)". It adds roPrime to roSignal and roVolume.
            Int32 tempAC707 = 103;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Approach Delay (s/veh)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC706[tempAC707] = TempRecordFor547Var;

            TDataRowInfo[] tempAC708 = tempSIM_REPORT_ROW_INFO;

            // Row 104, "Approach LOS". It has the same flags as row 103.
            Int32 tempAC709 = 104;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Approach LOS";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC708[tempAC709] = TempRecordFor547Var;

            TDataRowInfo[] tempAC710 = tempSIM_REPORT_ROW_INFO;

            // Row 105, "90th %ile Green (s)". Rows 105 to 114 form five Green and Term Code pairs
            // for the 90th, 70th, 50th, 30th and 10th percentiles, all tagged irActuatedGreens and
            // skipped under roActuated.
            Int32 tempAC711 = 105;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "90th %ile Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC710[tempAC711] = TempRecordFor547Var;

            TDataRowInfo[] tempAC712 = tempSIM_REPORT_ROW_INFO;

            // Row 106, "90th %ile Term Code". It pairs with row 105.
            Int32 tempAC713 = 106;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "90th %ile Term Code";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC712[tempAC713] = TempRecordFor547Var;

            TDataRowInfo[] tempAC714 = tempSIM_REPORT_ROW_INFO;

            // Row 107, "70th %ile Green (s)".
            Int32 tempAC715 = 107;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "70th %ile Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC714[tempAC715] = TempRecordFor547Var;

            TDataRowInfo[] tempAC716 = tempSIM_REPORT_ROW_INFO;

            // Row 108, "70th %ile Term Code".
            Int32 tempAC717 = 108;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "70th %ile Term Code";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC716[tempAC717] = TempRecordFor547Var;

            TDataRowInfo[] tempAC718 = tempSIM_REPORT_ROW_INFO;

            // Row 109, "50th %ile Green (s)".
            Int32 tempAC719 = 109;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "50th %ile Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC718[tempAC719] = TempRecordFor547Var;

            TDataRowInfo[] tempAC720 = tempSIM_REPORT_ROW_INFO;

            // Row 110, "50th %ile Term Code".
            Int32 tempAC721 = 110;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "50th %ile Term Code";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC720[tempAC721] = TempRecordFor547Var;

            TDataRowInfo[] tempAC722 = tempSIM_REPORT_ROW_INFO;

            // Row 111, "30th %ile Green (s)".
            Int32 tempAC723 = 111;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "30th %ile Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC722[tempAC723] = TempRecordFor547Var;

            TDataRowInfo[] tempAC724 = tempSIM_REPORT_ROW_INFO;

            // Row 112, "30th %ile Term Code".
            Int32 tempAC725 = 112;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "30th %ile Term Code";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC724[tempAC725] = TempRecordFor547Var;

            TDataRowInfo[] tempAC726 = tempSIM_REPORT_ROW_INFO;

            // Row 113, "10th %ile Green (s)".
            Int32 tempAC727 = 113;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "10th %ile Green (s)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC726[tempAC727] = TempRecordFor547Var;

            TDataRowInfo[] tempAC728 = tempSIM_REPORT_ROW_INFO;

            // Row 114, "10th %ile Term Code". It closes the percentile pairs.
            Int32 tempAC729 = 114;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "10th %ile Term Code";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irActuatedGreens);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPhase);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roNoLGOK);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            TempRecordFor547Var.rSkipOpts.Add(TRowSkipOptionsEnum.roActuated);
            tempAC728[tempAC729] = TempRecordFor547Var;

            TDataRowInfo[] tempAC730 = tempSIM_REPORT_ROW_INFO;

            // Row 115, "Stops (vph)". It begins rows 115 to 120, which are tagged irStops and
            // flagged roSignal and roVolume.
            Int32 tempAC731 = 115;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Stops (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC730[tempAC731] = TempRecordFor547Var;

            TDataRowInfo[] tempAC732 = tempSIM_REPORT_ROW_INFO;

            // Row 116, "Fuel Used". It is the only row carrying roGallon.
            Int32 tempAC733 = 116;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Fuel Used";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roGallon);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC732[tempAC733] = TempRecordFor547Var;

            TDataRowInfo[] tempAC734 = tempSIM_REPORT_ROW_INFO;

            // Row 117, "CO Emissions (g/hr)".
            Int32 tempAC735 = 117;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "CO Emissions (g/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC734[tempAC735] = TempRecordFor547Var;

            TDataRowInfo[] tempAC736 = tempSIM_REPORT_ROW_INFO;

            // Row 118, "NOx Emissions (g/hr)".
            Int32 tempAC737 = 118;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "NOx Emissions (g/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC736[tempAC737] = TempRecordFor547Var;

            TDataRowInfo[] tempAC738 = tempSIM_REPORT_ROW_INFO;

            // Row 119, "VOC Emissions (g/hr)".
            Int32 tempAC739 = 119;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "VOC Emissions (g/hr)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC738[tempAC739] = TempRecordFor547Var;

            TDataRowInfo[] tempAC740 = tempSIM_REPORT_ROW_INFO;

            // Row 120, "Dilemma Vehicles (#)". It is the last irStops row.
            Int32 tempAC741 = 120;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Dilemma Vehicles (#)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irStops);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC740[tempAC741] = TempRecordFor547Var;

            TDataRowInfo[] tempAC742 = tempSIM_REPORT_ROW_INFO;

            // Row 121, "Queue Length 50th ". It begins the irQueues block, rows 121 to 129, and is
            // flagged roSignal, roLength and roVolume.
            Int32 tempAC743 = 121;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Queue Length 50th ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC742[tempAC743] = TempRecordFor547Var;

            TDataRowInfo[] tempAC744 = tempSIM_REPORT_ROW_INFO;

            // Row 122, "Queue Length 95th ". It has the same flags as row 121.
            Int32 tempAC745 = 122;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Queue Length 95th ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC744[tempAC745] = TempRecordFor547Var;

            TDataRowInfo[] tempAC746 = tempSIM_REPORT_ROW_INFO;

            // Row 123, "Internal Link Dist ". It has roPrime in place of the roVolume that its
            // neighbours carry.
            Int32 tempAC747 = 123;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Internal Link Dist ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC746[tempAC747] = TempRecordFor547Var;

            TDataRowInfo[] tempAC748 = tempSIM_REPORT_ROW_INFO;

            // Row 124, "Turn Bay Length ". It is flagged roSignal, roLength and roVolume.
            Int32 tempAC749 = 124;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Turn Bay Length ";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roLength);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC748[tempAC749] = TempRecordFor547Var;

            TDataRowInfo[] tempAC750 = tempSIM_REPORT_ROW_INFO;

            // Row 125, "Base Capacity (vph)". Rows 125 to 129 are flagged roSignal and roVolume
            // without roLength.
            Int32 tempAC751 = 125;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Base Capacity (vph)";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC750[tempAC751] = TempRecordFor547Var;

            TDataRowInfo[] tempAC752 = tempSIM_REPORT_ROW_INFO;

            // Row 126, "Starvation Cap Reductn".
            Int32 tempAC753 = 126;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Starvation Cap Reductn";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC752[tempAC753] = TempRecordFor547Var;

            TDataRowInfo[] tempAC754 = tempSIM_REPORT_ROW_INFO;

            // Row 127, "Spillback Cap Reductn".
            Int32 tempAC755 = 127;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Spillback Cap Reductn";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC754[tempAC755] = TempRecordFor547Var;

            TDataRowInfo[] tempAC756 = tempSIM_REPORT_ROW_INFO;

            // Row 128, "Storage Cap Reductn".
            Int32 tempAC757 = 128;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Storage Cap Reductn";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC756[tempAC757] = TempRecordFor547Var;

            TDataRowInfo[] tempAC758 = tempSIM_REPORT_ROW_INFO;

            // Row 129, "Reduced v/c Ratio". It is the last irQueues row.
            Int32 tempAC759 = 129;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Reduced v/c Ratio";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irQueues);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roSignal);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roVolume);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC758[tempAC759] = TempRecordFor547Var;

            TDataRowInfo[] tempAC760 = tempSIM_REPORT_ROW_INFO;

            // Row 130, "Sign Control". It is the last row, at the index equal to drLast, and is
            // tagged irLOS, irTimingInputs and irVCDelay.
            Int32 tempAC761 = 130;
            TempRecordFor547Var = default(TDataRowInfo);
            TempRecordFor547Var.lbl = "Sign Control";
            TempRecordFor547Var.opts = default(SetOf<TReportOptionsEnum>);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irLOS);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irTimingInputs);
            TempRecordFor547Var.opts.Add(TReportOptionsEnum.irVCDelay);
            TempRecordFor547Var.rOpts = default(SetOf<sRowOptsEnum>);
            // This is the only row flagged roUnsig.
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roUnsig);
            TempRecordFor547Var.rOpts.Add(sRowOptsEnum.roPrime);
            TempRecordFor547Var.rSkipOpts = default(SetOf<TRowSkipOptionsEnum>);
            tempAC760[tempAC761] = TempRecordFor547Var;
            // Only here does the public field receive the filled table. Earlier in the constructor
            // it still holds null.
            SIM_REPORT_ROW_INFO = tempSIM_REPORT_ROW_INFO;
        }
    }
}
