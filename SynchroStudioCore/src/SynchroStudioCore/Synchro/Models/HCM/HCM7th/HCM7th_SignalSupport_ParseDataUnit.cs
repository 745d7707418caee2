/*
 * Dumps a signalized-intersection input record to a plain text file, and answers two questions
 * about which lane groups a node has. WriteToTextFile recreates one fixed file and writes each
 * field as a quoted header line followed by its values, one per line. For every two-dimensional
 * array it reads only row 1: nine entries for the phase arrays and nineteen for the Int arrays.
 * The two boolean helpers map a phase index onto one of four approach slots through the
 * HCM_INDEX_OF_APPROACH_WITH_PHASE constants and test the node's left, thru and right lane-group
 * arrays for null entries. The three methods share no state and can be called in any order.
 */
using System;
using System.Text;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Holds only static methods and no fields, so callers use the members directly on the class
    /// and an instance would carry nothing.
    /// </summary>
    public class HCM7th_SignalSupport_ParseDataUnit
    {
        /// <summary>
        /// Writes the whole record in one sequential pass with no length markers, so a reader must
        /// take the sections in this exact order and rely on the fixed value counts. Every array is
        /// indexed as [1, i]. Each must therefore have a first dimension of at least two and a
        /// second of at least nine or nineteen; otherwise an IndexOutOfRangeException stops the
        /// write partway through.
        /// </summary>
        public static void WriteToTextFile(HCM7th_SIGNAL_IN parameters)
        {
            // The output location is fixed, so every call replaces the previous dump rather than
            // adding a new file.
            string FilePath = "C:/SynchroOutput.txt";
            System.IO.FileStream FileStream = null;

            // An existing file is first handed to DelphiFunctions.DeleteFile. FileMode.Create
            // below truncates an existing file in any case, so no bytes from a longer earlier dump
            // can remain.
            if (System.IO.File.Exists(FilePath))
            {
                DelphiFunctions.DeleteFile(FilePath);
            }

            System.IO.FileInfo FileInfo = new System.IO.FileInfo(FilePath);

            // File.Open with only a mode opens for read and write with no sharing, so other
            // openers are refused until Close at the end of the method.
            FileStream = System.IO.File.Open(FilePath, System.IO.FileMode.Create);

            // Put the AreaType to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"AreaType\"\n"), 0, Encoding.UTF8.GetBytes("\"AreaType\"\n").Length);
            // Text-like fields are wrapped in double quotes to match the header style. A null
            // value concatenates as an empty string and is written as an empty pair of quotes.
            FileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.AreaType + "\"\n").Length);

            // Put the Phase2Direction to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"Phase2Direction\"\n"), 0, Encoding.UTF8.GetBytes("\"Phase2Direction\"\n").Length);
            // The byte count passed to Write comes from a second UTF-8 encoding of the same text,
            // which has the same length, so each call writes the complete line including its
            // trailing newline.
            FileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction + "\"\n").Length);

            // Put the MultiPeriod to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"MultiPeriod\"\n"), 0, Encoding.UTF8.GetBytes("\"MultiPeriod\"\n").Length);
            // Numeric fields go through Convert.ToString and are written without surrounding
            // quotes, unlike the text fields above. MultiPeriod is a single scalar value.
            FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);

            // Put the NbrIntersections to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"NbrIntersections\"\n"), 0, Encoding.UTF8.GetBytes("\"NbrIntersections\"\n").Length);
            // NbrIntersections is written as one value, yet every array below is still read only
            // at row 1, whatever this count is.
            FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.NbrIntersections) + "\n").Length);

            // Put the PhaseMovementN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n").Length);
            // The inclusive bound i <= 8 writes nine values, indices 0 through 8, so this section
            // is always nine lines after its header.
            for (int i = 0; i <= 8; i++)
            {
                // PhaseMovementN, PhaseSequenceN and PhaseLeftModeN are the only arrays written
                // inside quotes, the same way as AreaType and Phase2Direction.
                FileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseMovementN[1, i] + "\"\n").Length);
            }

            // Put the PhaseSequenceN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseSequenceN[1, i] + "\"\n").Length);
            }

            // Put the PhaseLeftModeN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, i] + "\"\n"), 0, Encoding.UTF8.GetBytes("\"" + parameters.PhaseLeftModeN[1, i] + "\"\n").Length);
            }

            // Put the PhaseProtRightN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // From PhaseProtRightN onward, the phase arrays are numeric and unquoted but keep
                // the same nine-entry row 1 layout.
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[1, i]) + "\n").Length);
            }

            // Put the PhasePassTime to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhasePassTime\"\n"), 0, Encoding.UTF8.GetBytes("\"PhasePassTime\"\n").Length);
            // The header written here is PhasePassTime without the trailing N, while the values
            // come from PhasePassTimeN. Anything that matches sections by name must use the header
            // as written.
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[1, i]) + "\n").Length);
            }

            // Put the PhaseMaxGreenN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[1, i]) + "\n").Length);
            }

            // Put the PhaseMinGreenN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[1, i]) + "\n").Length);
            }

            // Put the PhaseYellowN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[1, i]) + "\n").Length);
            }

            // Put the PhaseInterGreenN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseInterGreenN\"\n").Length);
            // The header spells PhaseInterGreenN with a capital G, while the field read is
            // PhaseIntergreenN. Only the header string appears in the file.
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseIntergreenN[1, i]) + "\n").Length);
            }

            // Put the PhaseRedClearN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[1, i]) + "\n").Length);
            }

            // Put the PhasePedGreenN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[1, i]) + "\n").Length);
            }

            // Put the PhaseRecall2MaxN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n").Length);
            // The recall, dual-entry, gap-out and Dallas sections that follow repeat this
            // nine-line numeric layout unchanged.
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[1, i]) + "\n").Length);
            }

            // Put the PhaseRecall2PedN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, i]) + "\n"), 0   , Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[1, i]) + "\n").Length);
            }

            // Put the PhaseRecallOnN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[1, i]) + "\n").Length);
            }

            // Put the PhaseDualEntryN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[1, i]) + "\n").Length);
            }

            // Put the PhaseGapOutN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[1, i]) + "\n").Length);
            }

            // Put the PhaseDallasN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n"), 0, Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[1, i]) + "\n").Length);
            }

            // Put the TimerProtPermWithShared to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n"), 0, Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n").Length);
            // TimerProtPermWithShared follows the same nine-value row 1 pattern as the phase
            // arrays, though its name has no trailing N.
            for (int i = 0; i <= 8; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[1, i]) + "\n").Length);
            }

            // Put the IntVolumeN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntVolumeN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntVolumeN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[1, i]) + "\n").Length);
            }

            // Put the IntRTORVolumeN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[1, i]) + "\n").Length);
            }

            // Put the IntUnsigVolumeN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigVolumeN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigVolumeN[1, i]) + "\n").Length);
            }

            // Put the IntUnsigDelayN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigDelayN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigDelayN[1, i]) + "\n").Length);
            }

            // Put the IntUnsigStopsN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntUnsigStopsN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntUnsigStopsN[1, i]) + "\n").Length);
            }

            // Put the IntPctHeavyVehN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[1, i]) + "\n").Length);
            }

            // Put the IntLaneUseFactorN to text file
            FileStream.Write(Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n"), 0, Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                // IntLaneUseFactorN is the last section, and nothing follows its nineteenth value
                // except the newline written with it.
                FileStream.Write(Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, i]) + "\n"), 0, Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[1, i]) + "\n").Length);
            }

            // Close flushes and releases the file. Counting headers, the finished file is 328
            // lines: 8 scalar lines, 180 lines for the nine-value sections and 140 for the seven
            // nineteen-value sections.
            FileStream.Close();
        }

        /// <summary>
        /// Tells whether the approach served by a given thru phase has a right-turn lane group.
        /// Right-turn indices are ten above the thru phase they pair with: 12 checks the approach
        /// with phase 2, 14 the approach with phase 4, 16 phase 6 and 18 phase 8. Any other index,
        /// including the thru phase numbers themselves, returns false without touching the node
        /// data.
        /// </summary>
        public static bool CheckIfRightLaneGroupExist(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            // Starts false so that any index other than 12, 14, 16 or 18 falls straight through to
            // the return.
            bool result = false;
            if (currentPhaseIndex == 12)
            {
                // Only a non-null entry in HCM7th_localRightLaneGroup at the approach slot counts;
                // the contents of the lane group are not inspected.
                if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 14)
            {
                if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 16)
            {
                if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)                
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 18)
            {
                if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the approach tied to the given movement index has its left, thru
        /// and right lane groups all present. Indices come in fixed triples of a left-turn index, a
        /// thru index and a right index ten above the thru. The triples (1, 6, 16) map to the
        /// approach with phase 6, (3, 8, 18) to phase 8, (5, 2, 12) to phase 2 and (7, 4, 14) to
        /// phase 4. Any other index returns false.
        /// </summary>
        public static bool CurrentApproachIsTerminatingWithThru(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            // Only the inner branch of the one matching block can set this to true.
            bool result = false;

            // Example: index 1 selects the approach with phase 6. If that slot has left and thru
            // groups but a null right group, the combined test fails. Control then falls through
            // the remaining blocks, none of which match 1, and the method returns false.
            if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null &&
                    nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null &&
                    nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    // The enclosing condition already requires all three groups, so whichever of
                    // the three indices reaches this point sets result to true. The per-index
                    // check only confirms the group for that movement.
                    if (currentPhaseIndex == 1)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 16)
                    {
                        if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    // Returning here ends the search once the triple has matched. The triples
                    // share no index, so the later blocks could not match anyway.
                    return result;
                }
            }

            // Same pattern for the approach with phase 8: left index 3, thru 8, right 18.
            if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null &&
                    nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null &&
                    nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    if (currentPhaseIndex == 3)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 18)
                    {
                        if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }

            // Same pattern for the approach with phase 2: left index 5, thru 2, right 12.
            if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null &&
                    nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null &&
                    nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    if (currentPhaseIndex == 5)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 2)
                    {
                        if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 12)
                    {
                        if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }

            // Same pattern for the approach with phase 4: left index 7, thru 4, right 14.
            if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
            {
                if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null &&
                    nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null &&
                    nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    if (currentPhaseIndex == 7)
                    {
                        if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 14)
                    {
                        if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }
            // Reached when the index belongs to no triple, or when its approach lacks at least one
            // of the three lane groups. In both cases result is still false.
            return result;
        }

    }
}
