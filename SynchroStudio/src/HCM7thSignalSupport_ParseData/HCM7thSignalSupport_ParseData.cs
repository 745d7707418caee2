/*
 * Writes the input parameters for one signal analysis to a fixed text file, and answers which lane
 * groups exist on the approaches tied to given phase indexes. WriteToTextFile turns a
 * T_HCM7th_SIGNAL_IN into alternating lines: a quoted heading, then that field's value lines. Only
 * row 1 of each two-dimensional array is written. The two bool methods take no lane data as
 * arguments. They read the static lane-group arrays and approach-index fields of
 * HCM7thSignalSupportUnit, so those must be filled before either is called. A null entry in those
 * arrays counts as "no lane group", and any index a method does not handle yields false.
 */
#pragma warning disable 1591, 1573, 219, 105, 162
using System;
using System.Text;
using System.Data;
using System.IO;
using HCM7th;
using HCM7thSignalSupport;
using AdditionalClasses;
using static System.Net.Mime.MediaTypeNames;

namespace HCM7thSignalSupport_ParseData
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; the lane-group checks share state
    /// only through HCM7thSignalSupportUnit's static members.
    /// </summary>
    public class HCM7thSignalSupport_ParseDataUnit
    {
        /// <summary>
        /// Each section is a quoted heading line followed by its values, one per line, each ending
        /// in a bare "\n" and encoded as UTF-8. Only intersection row 1 of every two-dimensional
        /// array is dumped, whatever NbrIntersections holds.
        /// </summary>
        public static void WriteToTextFile(HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            // Fixed absolute path at the drive root, so every call replaces the output of the
            // previous call.
            string fileName = "C:/SynchroOutput.txt";
            FileStream fs = null;
            // FileMode.Create below also truncates an existing file, so the output starts empty
            // whether or not this delete runs.
            if(System.IO.File.Exists(fileName))
            {
                DelphiFunctions.DeleteFile(fileName);
            }
            System.IO.FileInfo stream = new System.IO.FileInfo(fileName);
            fs = System.IO.File.Open(fileName, System.IO.FileMode.Create);
            // Each write encodes its string twice, once for the bytes and once for the count
            // argument; both give the same byte count, so the whole line is written.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n").Length);
            // The value is wrapped in double quotes; if AreaType is null, C# string concatenation
            // yields an empty string and the line is just two quote characters.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n").Length);
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n").Length);
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n").Length);
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n").Length);
            // Values passed through Convert.ToString are written bare, without quotes. Values
            // concatenated straight into quotes stay quoted: AreaType, Phase2Direction and the
            // four phase arrays up to PhaseLeftModeN.
            fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"NbrIntersections\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"NbrIntersections\"\n").Length);
            // NbrIntersections is recorded here, yet every loop below still reads only row 1.
            fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n").Length);
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n").Length);
            // j runs from 0 to 8 inclusive, so each phase array contributes nine value lines, slot
            // 0 included. Each such array therefore needs a first dimension of at least 2 and a
            // second of at least 9, or the indexer throws IndexOutOfRangeException and the dump
            // stops there.
            for (int j = 0; j <= 8; j++)
            {
                // Phase movement entries are quoted like AreaType, so a null entry becomes an
                // empty quoted line.
                fs.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, j] + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, j] + "\"\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, j] + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, j] + "\"\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, j] + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, j] + "\"\n").Length);
            }
            // From this section on, every value is written bare through Convert.ToString rather
            // than quoted.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, j]) + "\n").Length);
            }
            // The heading text is "PhasePassTime", without the trailing N of the field
            // PhasePassTimeN; anything reading this file back must match headings by this exact
            // spelling.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, j]) + "\n").Length);
            }
            // The heading spells "InterGreen" with a capital G while the field is
            // PhaseIntergreenN; the heading text, not the field name, is what lands in the file.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, j]) + "\n").Length);
            }
            // Same nine-entry pattern as the other phase arrays, with row 1 fixed.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, j]) + "\n").Length);
            }
            // TimerProtPermWithShared is written with the same nine slots (0 to 8) as the phase
            // arrays.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n").Length);
            for (int j = 0; j <= 8; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, j]) + "\n").Length);
            }
            // The intersection-level arrays switch to j from 0 to 18, nineteen value lines each.
            // Their second dimension must hold at least 19 entries, or the dump throws partway
            // through.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, j]) + "\n").Length);
            }
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, j]) + "\n").Length);
            }
            // Last section written; nothing follows the final value line of IntLaneUseFactorN.
            fs.Write(System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n").Length);
            for (int j = 0; j <= 18; j++)
            {
                fs.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, j]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, j]) + "\n").Length);
            }
            // Closing flushes the buffered bytes and releases the handle, so the file on disk is
            // complete only after this call returns.
            fs.Close();
        }
        /// <summary>
        /// Accepts only 12, 14, 16 and 18, each ten more than the phase whose approach it inspects.
        /// It returns true when that approach's slot in HCM7th_localRightLaneGroup is non-null. For
        /// example, 16 looks up the slot at HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6. Any other index
        /// returns false without reading the array. The approach-index field used must be a valid
        /// index into the array, or the lookup throws.
        /// </summary>
        public static bool CheckIfRightLaneGroupExist(int currentPhaseIndex)
        {
            // Starts false and is set true only inside a matched branch, so unhandled indexes such
            // as 2 or 13 fall through to false.
            bool result = false;
            if (currentPhaseIndex == 12)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 14)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 16)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 18)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Sorts the index into one of four triples, each tied to one approach: (1, 6, 16) to the
        /// phase 6 approach, (3, 8, 18) to phase 8, (5, 2, 12) to phase 2 and (7, 4, 14) to phase
        /// 4. Within a triple, the first index checks the left array, the second the thru array and
        /// the third the right array. The outer condition already requires all three groups on that
        /// approach to be non-null. So the result is true exactly when the index belongs to a
        /// triple and its approach has left, thru and right groups. For example, index 8 with a
        /// null right group on the phase 8 approach returns false.
        /// </summary>
        public static bool CurrentApproachIsTerminatingWithThru(int currentPhaseIndex)
        {
            bool result = false;
            // The && operators short-circuit: when the index is not 1, 6 or 16, none of the phase
            // 6 approach slots are read, and the lane arrays are checked left, thru, right until
            // one is null.
            if ((currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16) && (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null && HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null && HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
            {
                if (currentPhaseIndex == 1)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        result = true;
                    }
                } else if (currentPhaseIndex == 6)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        result = true;
                    }
                } else if (currentPhaseIndex == 16)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        result = true;
                    }
                }
            }
            else if ((currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18) && (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null && HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null && HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
            {
                // Index 3 is the left-turn member of the phase 8 triple; its inner null check
                // repeats one the outer condition has already passed.
                if (currentPhaseIndex == 3)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 8)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 18)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        result = true;
                    }
                }
            }
            else if ((currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12) && (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null && HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null && HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
            {
                if (currentPhaseIndex == 5)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 2)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 12)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        result = true;
                    }
                }
            }
            else if ((currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14) && (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null && HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null && HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
            {
                if (currentPhaseIndex == 7)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 4)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        result = true;
                    }
                }
                else if (currentPhaseIndex == 14)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        result = true;
                    }
                }
            }
            // Any index outside the twelve listed values, such as 0, 9 or 10, returns false.
            return result;
        }
    }
}
