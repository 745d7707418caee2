/*
 * Writes a signal input record to a text file as label and value lines, and answers two yes/no
 * questions about which lane groups exist on the approaches tied to given phase indices.
 * WriteToTextFile reads only the record passed to it. The two query methods read static lane-group
 * arrays and approach-index constants held by HCM2010SignalSupport.HCM2010SignalSupportUnit, so
 * their results reflect whatever those arrays hold at the time of the call. None of the methods
 * here calls another or changes that shared state, so they can be called in any order.
 */
using System;
using System.Text;
using AdditionalClasses;
using Ispirer.AdditionalClasses;
using System.Dynamic;
using Synchro;

namespace HCM2010SignalSupport_ParseData
{
    /// <summary>
    /// Holds only static methods and no fields, so every result comes from the arguments or from
    /// the external static arrays.
    /// </summary>
    public class HCM2010SignalSupport_ParseDataUnit
    {
        /// <summary>
        /// Writes a fixed sequence of sections, each a quoted label line followed by one line per
        /// value, in the order listed below. The Phase and Timer sections write nine values from
        /// array slots 9 to 17, and the Int sections write nineteen values from slots 9 to 27. The
        /// layout is purely positional, so a reader of the file depends on this exact order and
        /// count. Adding, removing or reordering a section shifts the meaning of every later line.
        /// </summary>
        public static void WriteToTextFile(ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            // The output path is hard-coded, and the same literal is repeated in the File.Open
            // call below, so both must change together.
            String strFileName_Local = @"C:/SynchroOutput.txt";
            System.IO.FileStream SynchroOutput = null;
            // Any existing file is removed first and FileMode.Create then makes a new one, so each
            // call replaces the previous output rather than appending to it.
            if (System.IO.File.Exists(strFileName_Local))
            {
                global::AdditionalClasses.DelphiFunctions.DeleteFile(strFileName_Local);
            }
            System.IO.FileInfo SynchroOutput_fileInfo = new System.IO.FileInfo(strFileName_Local);
            // File.Open throws if the location is not writable or the file is locked, and nothing
            // here catches it, so such failures reach the caller.
            SynchroOutput = System.IO.File.Open(@"C:/SynchroOutput.txt", System.IO.FileMode.Create);

            // Each write encodes its text with UTF8.GetBytes, which adds no byte-order mark, and
            // passes the byte length of that same string so the whole string is written. Lines end
            // in a bare \n rather than \r\n.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"AreaType\"\n").Length);
            // Only element 1 of AreaType is written, and it is wrapped in double quotes, so a
            // value that prints as U appears in the file as "U" with the quote marks.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType[1].ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.AreaType[1].ToString() + "\"\n").Length);

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"Phase2Direction\"\n").Length);
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction[1].ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + parameters.Phase2Direction[1].ToString() + "\"\n").Length);

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"MultiPeriod\"\n").Length);
            // MultiPeriod is written without quotes. Convert.ToString formats numbers with the
            // current culture, so decimal separators can differ between machines with different
            // regional settings.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.MultiPeriod) + "\n").Length);

            // Label lines keep their quote marks. This line is written as "PhaseMovementN" with
            // the quotes, followed by nine value lines.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMovementN\"\n").Length);
            // The loop runs i from 0 to 8 inclusive, which is nine iterations, and reads slot 9 +
            // i. With i = 0 it reads slot 9 and with i = 8 it reads slot 17. Slots below 9 are
            // never written.
            for (int i = 0; i <= 8; i++)
            {
                // Each slot is cast to char before printing, so a stored code of 76 is written as
                // "L" in quotes. The PhaseSequenceN and PhaseLeftModeN sections below follow the
                // same char-and-quote pattern.
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseMovementN[9 + i]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseMovementN[9 + i]).ToString() + "\"\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseSequenceN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseSequenceN[9 + i]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseSequenceN[9 + i]).ToString() + "\"\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseLeftModeN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseLeftModeN[9 + i]).ToString() + "\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"" + ((char)parameters.PhaseLeftModeN[9 + i]).ToString() + "\"\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseProtRightN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                // From this section to the end, values are written unquoted through
                // Convert.ToString, one per line, instead of being cast to char.
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseProtRightN[9 + i]) + "\n").Length);
            }

            // The label written here is "PhasePassTime", without the trailing N that the field
            // name carries, and a reader of the file must match that exact text.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePassTime\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePassTimeN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMaxGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMaxGreenN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseMinGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseMinGreenN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseYellowN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseYellowN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRedClearN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRedClearN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhasePedGreenN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhasePedGreenN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2MaxN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2MaxN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecall2PedN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecall2PedN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseRecallOnN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseRecallOnN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDualEntryN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDualEntryN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseGapOutN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseGapOutN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"PhaseDallasN\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.PhaseDallasN[9 + i]) + "\n").Length);
            }

            // TimerProtPermWithShared uses the same nine slots, 9 to 17, as the Phase sections
            // before it.
            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"TimerProtPermWithShared\"\n").Length);
            for (int i = 0; i <= 8; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.TimerProtPermWithShared[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntVolumeN\"\n").Length);
            // The four Int sections loop i from 0 to 18, which is nineteen iterations, reading
            // slots 9 through 27. Each of these arrays must therefore reach at least slot 27.
            for (int i = 0; i <= 18; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntVolumeN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntRTORVolumeN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntRTORVolumeN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntPctHeavyVehN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntPctHeavyVehN[9 + i]) + "\n").Length);
            }

            SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n"), 0, System.Text.Encoding.UTF8.GetBytes("\"IntLaneUseFactorN\"\n").Length);
            for (int i = 0; i <= 18; i++)
            {
                SynchroOutput.Write(System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[9 + i]) + "\n"), 0, System.Text.Encoding.UTF8.GetBytes(Convert.ToString(parameters.IntLaneUseFactorN[9 + i]) + "\n").Length);
            }

            // Closing flushes the buffered bytes and releases the file, so until this line the
            // output on disk may be incomplete.
            SynchroOutput.Close();
        }

        /// <summary>
        /// Maps 12 to the approach at INDEX_OF_APPROACH_WITH_PHASE_2, 14 to PHASE_4, 16 to PHASE_6
        /// and 18 to PHASE_8. It returns true only if that approach's entry in
        /// HCM2010_localRightLaneGroup is non-null. For example, an argument of 14 looks up
        /// HCM2010_localRightLaneGroup at INDEX_OF_APPROACH_WITH_PHASE_4. Any other value,
        /// including odd numbers and 0, returns false without reading the array.
        /// </summary>
        public static bool CheckIfRightLaneGroupExist(int currentPhaseIndex)
        {
            bool result = false;
            // The four tests form an exclusive chain, so at most one array lookup happens per
            // call.
            if (currentPhaseIndex == 12)
            {
                if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 14)
            {
                if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 16)
            {
                if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    result = true;
                }
            }
            else if (currentPhaseIndex == 18)
            {
                if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    result = true;
                }
            }

            return result;

        }

        /// <summary>
        /// Groups phase indices by approach: 1, 6 and 16 go with the approach of phase 6; 3, 8 and
        /// 18 with phase 8; 5, 2 and 12 with phase 2; and 7, 4 and 14 with phase 4. For a grouped
        /// index the result is true only when that approach has non-null entries in all three of
        /// HCM2010_localLeftLaneGroup, HCM2010_localThruLaneGroup and HCM2010_localRightLaneGroup.
        /// For example, an index of 8 where the phase-8 approach lacks only its right lane group
        /// gives false. An index in no group also gives false.
        /// </summary>
        public static bool CurrentApproachIsTerminatingWithThru(int currentPhaseIndex)
        {
            bool result = false;

            // The combined three-way null test on the phase-6 approach decides the outcome. Once
            // it passes, the matching inner branch tests one of those same three entries again and
            // sets result to true.
            if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
            {
                if ((HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6]) != null &&
                    (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null) && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null))
                {

                    if (currentPhaseIndex == 1)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 16)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            result = true;
                        }
                    }
                    // Returning here ends the call once the phase-6 approach has passed. If that
                    // test fails, control falls through to the later groups. Their index sets do
                    // not overlap this one, so result stays false until the final return.
                    return result;



                }
            }
            // Applies the same pattern to the approach of phase 8, using its left index 3, through
            // index 8 and right index 18.
            if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
            {
                if ((HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8]) != null && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null) && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null))
                {

                    if (currentPhaseIndex == 3)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 18)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            result = true;
                        }
                    }

                    return result;
                }
            }

            // Applies the same pattern to the approach of phase 2 with indices 5, 2 and 12. The
            // right-side indices 12, 14, 16 and 18 used across these groups are the same ones
            // CheckIfRightLaneGroupExist maps to these approaches.
            if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
            {
                if ((HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2]) != null && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null) && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null))
                {

                    if (currentPhaseIndex == 5)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 2)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 12)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }
            // Applies the same pattern to the approach of phase 4 with indices 7, 4 and 14.
            if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
            {
                if ((HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4]) != null && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null) && (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null))
                {

                    if (currentPhaseIndex == 7)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    else if (currentPhaseIndex == 14)
                    {
                        if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupport.HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            result = true;
                        }
                    }
                    return result;
                }
            }
            // Reached when the index belongs to no group or when its approach lacks any of the
            // three lane groups; in both cases result is still false here.
            return result;
        }
    }
}
