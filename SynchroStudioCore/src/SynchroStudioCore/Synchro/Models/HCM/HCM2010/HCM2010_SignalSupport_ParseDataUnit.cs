/*
 * Produces a diagnostic dump of an HCM2010_SIGNAL_IN parameter block and answers two questions
 * about which lane groups a signal node has for a phase or movement index. WriteToTextFile
 * replaces a fixed output file with a label-then-values listing of selected scalar, phase and
 * intersection arrays in a fixed order. CheckIfRightLaneGroupExist and
 * CurrentApproachIsTerminatingWithThru change nothing. They only read the local left, through and
 * right lane group arrays of HCM2010_SignalNodeData at the indices given by the constants for the
 * approaches carrying phases 2, 4, 6 and 8.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Common.SupportClasses;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Holds only static methods; none of them keeps state between calls.
    /// </summary>
    public class HCM2010_SignalSupport_ParseDataUnit
    {
        /// <summary>
        /// Writes each field as a quoted label line followed by its values, one per line. Character
        /// values are quoted and numeric values are not. The structure is passed by reference but
        /// is only read.
        /// </summary>
        public static void WriteToTextFile(ref HCM2010_SIGNAL_IN parameters)
        {
            String currentFilename = "C:/SynchroOutput.txt";
            System.IO.FileStream currentFileStream = null;

            // Any existing file is removed first; FileMode.Create below would also truncate it.
            if (System.IO.File.Exists(currentFilename))
            {
                DelphiFunctions.DeleteFile(currentFilename);
            }

            new System.IO.FileInfo(currentFilename);

            // The stream stays open for every write below and is closed only at the end of the
            // method.
            currentFileStream = System.IO.File.Open(currentFilename, System.IO.FileMode.Create);

            // Each write encodes its text twice, once for the bytes and once for the count, so
            // both GetBytes arguments must stay identical when a line is edited. The count is in
            // UTF-8 bytes, not characters.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n").Length);
            // Only element 1 of AreaType is written, quoted and converted with ToString.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType[1].ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType[1].ToString() + "\"\n").Length);

            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n").Length);
            // Likewise, only element 1 of Phase2Direction is written.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction[1].ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction[1].ToString() + "\"\n").Length);

            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n").Length);
            // MultiPeriod is a single value written with Convert.ToString and without quotes.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n").Length);
            // Each phase array is dumped over indices 9 to 17, nine entries, as 9 + i for i from 0
            // to 8.
            for (int i = 0; i <= 8; i++)
            {
                // PhaseMovementN elements are cast to char, so each line holds one quoted
                // character rather than its numeric code.
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseMovementN[(9 + i)]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseMovementN[(9 + i)]).ToString() + "\"\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // PhaseSequenceN is written as quoted single characters, the same way as
                // PhaseMovementN.
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseSequenceN[(9 + i)]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseSequenceN[(9 + i)]).ToString() + "\"\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // PhaseLeftModeN is the last phase array written as characters.
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseLeftModeN[(9 + i)]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseLeftModeN[(9 + i)]).ToString() + "\"\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // From PhaseProtRightN on, phase values are written as plain numbers.
                // Convert.ToString formats them with the current culture, so decimal separators
                // can differ between machines.
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[(9 + i)]) + "\n").Length);
            }


            // The label written here is PhasePassTime while the values come from PhasePassTimeN,
            // so anything reading the file by label sees the shorter name.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[(9 + i)]) + "\n").Length);
            }


            // Max green is written before min green; a reader that depends on position must keep
            // this order.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[(9 + i)]) + "\n").Length);
            }


            // Yellow, red clearance and pedestrian green follow, each with the same nine-entry
            // layout.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[(9 + i)]) + "\n").Length);
            }


            // The three recall arrays are written in the order max, pedestrian, on.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[(9 + i)]) + "\n").Length);
            }


            // Dual entry, gap out and PhaseDallasN follow, still over indices 9 to 17.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[(9 + i)]) + "\n").Length);
            }


            // TimerProtPermWithShared uses the same nine-entry range as the phase arrays, even
            // though its name has no trailing N.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[(9 + i)]) + "\n").Length);
            }

            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n").Length);
            // Intersection arrays are dumped over indices 9 to 27, nineteen entries, a wider range
            // than the phase arrays.
            for (int i = 0; i <= 18; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[(9 + i)]) + "\n").Length);
            }


            // The RTOR, heavy vehicle and lane use factor arrays follow with the same
            // nineteen-entry range.
            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[(9 + i)]) + "\n").Length);
            }


            currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                currentFileStream.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[(9 + i)]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[(9 + i)]) + "\n").Length);
            }

            // Closing releases the handle, so the next call can delete and recreate the file.
            currentFileStream.Close();
        }

        /// <summary>
        /// Recognizes only right-turn movement indices 12, 14, 16 and 18, which map to the
        /// approaches of phases 2, 4, 6 and 8; for example, 16 checks the phase-6 approach. Any
        /// other index returns false without touching the arrays.
        /// </summary>
        public static Boolean CheckIfRightLaneGroupExist(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            Boolean currentRightLaneGroupExist = false;

            if (currentPhaseIndex == 12)
            {
                if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    currentRightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 14)
            {
                if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    currentRightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 16)
            {
                if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    currentRightLaneGroupExist = true;
                }
            }
            else if (currentPhaseIndex == 18)
            {
                if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    currentRightLaneGroupExist = true;
                }
            }
            return currentRightLaneGroupExist;
        }

        /// <summary>
        /// Returns true only when the index belongs to one of four left, through and right triples
        /// and that triple's approach has all three lane groups. For example, index 6 needs left,
        /// through and right lane groups on the phase-6 approach.
        /// </summary>
        public static Boolean CurrentApproachIsTerminatingWithThru(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            Boolean currentApproachIsTerminatingWithThru = false;

            // Triple 1, 6 and 16 uses the phase-6 approach. The outer test already requires all
            // three lane groups, so entering this branch is what decides the result.
            if ((currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16) && (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
            {
                if (currentPhaseIndex == 1)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 6)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 16)
                {
                    if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }

                // Returning here keeps the later branches from being tested once this triple has
                // matched.
                return currentApproachIsTerminatingWithThru;
            }
            else if ((currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18) && (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
            {
                // Triple 3, 8 and 18 uses the phase-8 approach.
                if (currentPhaseIndex == 3)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 8)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 18)
                {
                    if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }

                return currentApproachIsTerminatingWithThru;
            }
            else if ((currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12) && (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
            {
                // Triple 5, 2 and 12 uses the phase-2 approach.
                if (currentPhaseIndex == 5)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 2)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 12)
                {
                    if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }

                return currentApproachIsTerminatingWithThru;
            }
            else if ((currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14) && (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
            {
                // Triple 7, 4 and 14 uses the phase-4 approach.
                if (currentPhaseIndex == 7)
                {
                    if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 4)
                {
                    if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }
                else if (currentPhaseIndex == 14)
                {
                    if (nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        currentApproachIsTerminatingWithThru = true;
                    }
                }

                return currentApproachIsTerminatingWithThru;
            }

            // Reached for indices outside the four triples, or when the matching approach lacks
            // any one of its three lane groups, because the index then fails every later branch.
            // For example, index 1 with no right lane group on the phase-6 approach returns false.
            return currentApproachIsTerminatingWithThru;
        }
    }
}
