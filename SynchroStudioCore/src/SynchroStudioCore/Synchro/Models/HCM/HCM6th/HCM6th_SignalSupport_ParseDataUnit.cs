/*
 * Writes selected fields of one HCM6th_SIGNAL_IN to a fixed text file as label and value lines,
 * and answers lane-group presence questions for a signal node by phase index. WriteToTextFile
 * emits a quoted label and then the values, one per line, reading only row 1 of each
 * two-dimensional array. The two predicates share one indexing scheme over nodeData's left, thru
 * and right lane-group arrays. In that scheme, 12, 14, 16 and 18 pick right-turn groups, and each
 * index is tied to the approach carrying phase 2, 4, 6 or 8. Neither predicate changes nodeData.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

using System.IO;
using System.Text;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    /// <summary>
    /// Holder of static helpers only; no instance state is kept or shared between calls.
    /// </summary>
    public class HCM6th_SignalSupport_ParseDataUnit
    {
        public static void WriteToTextFile(HCM6th_SIGNAL_IN parameters)
        {
            // The output location is fixed, so every call replaces the same file, and the process
            // must be able to write there.
            string AdjustedDirectoryPath = "C:/SynchroOutput.txt";

            FileStream OutputFileStream = null;
            // Any existing file is removed first through the shared helper, so the file holds only
            // this run's output.
            if (File.Exists(AdjustedDirectoryPath))
            {
                DelphiFunctions.DeleteFile(AdjustedDirectoryPath);
            }
            FileInfo fileInfo = new FileInfo(AdjustedDirectoryPath);
            // FileMode.Create creates the file, or truncates it if one exists. The stream stays
            // open until Close at the end, so all writes below go through one handle in the order
            // shown.
            OutputFileStream = File.Open(AdjustedDirectoryPath, FileMode.Create);

            // Each Write encodes its text twice, once for the buffer and once for the count, and
            // both must use the same string so the length matches. The order of these calls is the
            // order of lines in the file, and any reader of the file depends on that order.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "AreaType" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "AreaType" + "\"\n").Length);
            // String values are wrapped in quotes. A null value concatenates as empty text, which
            // gives a line holding just two quote marks.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n").Length);

            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "Phase2Direction" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "Phase2Direction" + "\"\n").Length);
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n").Length);

            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "MultiPeriod" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "MultiPeriod" + "\"\n").Length);
            // Numeric fields pass through Convert.ToString and are written without quotes, so a
            // reader can tell the two kinds apart by the leading quote.
            OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);

            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "NbrIntersections" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "NbrIntersections" + "\"\n").Length);
            // NbrIntersections is only written here; it does not bound the loops below, which
            // always cover fixed column ranges.
            OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n").Length);

            #region PhaseMovementN            
            // Each per-phase block writes its label and then exactly 9 lines, for columns 0 to 8
            // of row 1. Row 0 and any later rows are never written, so each block takes 10 lines.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseMovementN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseMovementN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // These entries are written inside quotes, like the scalar strings above, one
                // quoted line per column.
                OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, i] + "\"\n").Length);
            }
            #endregion

            #region PhaseSequenceN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseSequenceN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseSequenceN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // This block uses the same quoted form and the same 0 to 8 range as
                // PhaseMovementN, which keeps the two blocks the same length.
                OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, i] + "\"\n").Length);
            }
            #endregion

            #region PhaseLeftModeN
            // This is the last quoted per-phase block; from PhaseProtRightN onward, values are
            // written bare.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseLeftModeN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseLeftModeN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, i] + "\"\n").Length);
            }
            #endregion

            #region PhaseProtRightN
            // From here on, per-phase values are converted with Convert.ToString and written
            // unquoted, one line per column from 0 to 8.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseProtRightN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseProtRightN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhasePassTime 
            // The label written is PhasePassTime, without the trailing N, while the values come
            // from PhasePassTimeN. Anything matching labels in the file must use the written text.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhasePassTime" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhasePassTime" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseMaxGreenN
            // The max green block comes before the min green block, and both use the 9-line
            // unquoted layout.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseMaxGreenN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseMaxGreenN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseMinGreenN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseMinGreenN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseMinGreenN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseYellowN
            // The yellow, intergreen and red-clear blocks follow in that order.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseYellowN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseYellowN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseInterGreenN
            // The label spells InterGreen with a capital G, while the field read is
            // PhaseIntergreenN.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseInterGreenN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseInterGreenN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseRedClearN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseRedClearN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseRedClearN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhasePedGreenN
            // Pedestrian green, the three recall blocks, dual entry, gap-out and PhaseDallasN each
            // follow as separate 9-value blocks in that order.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhasePedGreenN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhasePedGreenN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseRecall2MaxN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseRecall2MaxN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseRecall2MaxN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseRecall2PedN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseRecall2PedN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseRecall2PedN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseRecallOnN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseRecallOnN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseRecallOnN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseDualEntryN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseDualEntryN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseDualEntryN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseGapOutN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseGapOutN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseGapOutN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, i]) + "\n").Length);
            }
            #endregion

            #region PhaseDallasN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "PhaseDallasN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "PhaseDallasN" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, i]) + "\n").Length);
            }
            #endregion

            #region PermWithShared
            // The label written is TimerProtPermWithShared, matching the field read rather than
            // the region name.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "TimerProtPermWithShared" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "TimerProtPermWithShared" + "\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, i]) + "\n").Length);
            }
            #endregion


            #region IntVolumeN
            // The Int-prefixed blocks switch to 19 values per label, columns 0 to 18 of row 1, so
            // each takes 20 lines and the arrays need at least 19 columns in that row.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntVolumeN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntVolumeN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntRTORVolumeN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntRTORVolumeN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntRTORVolumeN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntUnsigVolumeN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntUnsigVolumeN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntUnsigVolumeN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntUnsigDelayN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntUnsigDelayN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntUnsigDelayN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntUnsigStopsN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntUnsigStopsN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntUnsigStopsN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntPctHeavyVehN
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntPctHeavyVehN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntPctHeavyVehN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, i]) + "\n").Length);
            }
            #endregion

            #region IntLaneUseFactorN
            // IntLaneUseFactorN is the last block; the only step after it is closing the stream.
            OutputFileStream.Write(Encoding.UTF8.GetBytes("\"" + "IntLaneUseFactorN" + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + "IntLaneUseFactorN" + "\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                OutputFileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, i]) + "\n").Length);
            }
            #endregion

            // Close flushes the buffered bytes and releases the file, so the complete output is on
            // disk only after this call.
            OutputFileStream.Close();
        }

        /// <summary>
        /// Returns true only for index 12, 14, 16 or 18, and only when the right lane-group array
        /// has a non-null entry at the approach carrying phase 2, 4, 6 or 8 respectively; for
        /// example, 16 checks the phase 6 approach. Any other index, such as 2 or 6, returns false
        /// without reading the array. For the four handled indices, nodeData and its right
        /// lane-group array must be non-null.
        /// </summary>
        public static bool CheckIfRightLaneGroupExist(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            bool rightLaneGroupExist = false;

            // Each right-turn index is its through phase plus 10, so 12 pairs with the phase 2
            // approach and 18 with the phase 8 approach.
            if (currentPhaseIndex == 12)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    rightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 14)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    rightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 16)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    rightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 18)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    rightLaneGroupExist = true;
                }
            }

            // Presence is a null test only; no other property of the lane group is examined.
            return rightLaneGroupExist;
        }

        /// <summary>
        /// Ties each index to one approach: 1, 6 and 16 to the phase 6 approach; 3, 8 and 18 to
        /// phase 8; 5, 2 and 12 to phase 2; and 7, 4 and 14 to phase 4. It returns true when that
        /// approach has left, thru and right lane groups all non-null. For example, index 14 with a
        /// phase 4 approach that lacks a left group gives false. Indices outside these twelve
        /// return false.
        /// </summary>
        public static bool CurrentApproachIsTerminatingWithThru(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            bool terminatingWithThru = false;

            // Left index 1 and through index 6 share the phase 6 approach, and 16 is 6 plus 10 for
            // its right turn.
            if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null
                    && nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null
                    && nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    if (currentPhaseIndex == 1)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 16)
                    {
                        if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    // Returns as soon as the matching approach has all three groups. Each index
                    // appears in only one block, so the later blocks would not apply anyway.
                    return terminatingWithThru;
                }
            }

            // The same test for the phase 8 approach: 3 is its left index, 8 its through index and
            // 18 its right index.
            if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null
                    && nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null
                    && nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    if (currentPhaseIndex == 3)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 18)
                    {
                        if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    return terminatingWithThru;
                }
            }

            // For the phase 2 approach the left index is 5, not 1, so left indices are not paired
            // with through phases by number.
            if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null
                    && nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null
                    && nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    if (currentPhaseIndex == 5)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 2)
                    {
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 12)
                    {
                        if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    return terminatingWithThru;
                }
            }

            // The phase 4 approach is reached from left index 7, through index 4 or right index
            // 14.
            if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null
                    && nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null
                    && nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    if (currentPhaseIndex == 7)
                    {
                        if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    else if (currentPhaseIndex == 14)
                    {
                        if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            terminatingWithThru = true;
                        }
                    }
                    return terminatingWithThru;
                }
            }

            // Reached when the index is not listed or its approach lacks any of the three groups;
            // both cases give false.
            return terminatingWithThru;
        }
    }
}
