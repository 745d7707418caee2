/*
 * Converts a phase layout in both directions between a 4×4×4 grid of barrier, ring and position
 * slots and per-ring sequence records plus per-phase concurrency options. Both constructors fill
 * one shared list of placed phases. The public getters then read that list to produce ring
 * sequences, a phase-to-ring table, a concurrency table or the grid again. The grid constructor
 * stores zero-based indices, which GetRingSequence, GetPhase_Times_and_Options_Ring and
 * GetPhase_Times_and_Options_Concur read as such. The sequence constructor stores one-based
 * indices, which GetSynchroRingAndBarrier reads as such.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synchro.ATMS.ControllerModel.SynchroIntegration;

namespace Synchro.ATMS.COMWrapper.Class
{
    public class RingAndBarrierConversion
    {
        
        /// <summary>
        /// Each entry is one placed phase, in the order a constructor added it; every getter and
        /// lookup below scans the whole list linearly.
        /// </summary>
        public List<RingAndBarrierPhase> ringAndBarrierPhases;

        /// <summary>
        /// Reads the grid as [barrier, ring, position], with zero meaning an empty slot. Phases 1
        /// to 8 are always kept. Phase numbers above 8 are kept only when their enable entry,
        /// indexed by phase number minus one, is non-null and non-zero. For example, grid[1,0,2] =
        /// 10 with enable[9] = 0 is dropped.
        /// </summary>
        public RingAndBarrierConversion(int[,,] garsatoRingAndBarrier, int?[] phase_Times_And_Options_Enable_P)
        {
            ringAndBarrierPhases = new List<RingAndBarrierPhase>();
            for (int barrierIndex = 0; barrierIndex < 4; barrierIndex++)
            {
                for (int ringIndex = 0; ringIndex < 4; ringIndex++)
                {
                    for (int phaseIndex = 0; phaseIndex < 4; phaseIndex++)
                    {
                        var phaseValue = garsatoRingAndBarrier[barrierIndex, ringIndex, phaseIndex];                        
                        // Computed before the zero check, so it is -1 for an empty slot, but it is
                        // only used inside the check.
                        var phaseIndexP_Index = phaseValue - 1;
                        if (phaseValue != 0)
                        {
                            // Because && short-circuits, the enable array is only indexed for
                            // phases above 8.
                            if(phaseValue > 8 && (phase_Times_And_Options_Enable_P[phaseIndexP_Index] == null || phase_Times_And_Options_Enable_P[phaseIndexP_Index] == 0))
                            {
                                continue;
                            }
                            var item = new RingAndBarrierPhase()
                            {
                                barrierIndex = barrierIndex,
                                ringIndex = ringIndex,
                                phaseIndex = phaseIndex,
                                phaseValue = garsatoRingAndBarrier[barrierIndex, ringIndex, phaseIndex]
                            };
                            ringAndBarrierPhases.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks barriers, then positions, for each ring. Where this ring has no phase but some
        /// ring does at the same barrier and position, it writes 0 so positions line up across
        /// rings. Example: ring 0 holds [1,2] in barrier 0 and [3,4] in barrier 1, and ring 1 holds
        /// [5,6,7] and [8]. Ring 0 becomes [1,2,0,3,4]. Ring 1 becomes [5,6,7,8,0], then [5,6,7,8]
        /// once trailing zeros are removed. A position that is empty in every ring adds nothing.
        /// </summary>
        public Ring_Sequences[] GetRingSequence()
        {
            var ringSeq = new Dictionary<int, List<int>>();
            for (int i = 0; i < 4; i++)
            {
                var currentRing = new List<int>(); 
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        // Arguments are ring, barrier, position, compared against the zero-based
                        // indices the grid constructor stores.
                        int? phaseValue = GetPhaseValue(i, j, k);
                        if (phaseValue.HasValue)
                        {
                            currentRing.Add(phaseValue.Value);
                        }
                        //else if placeholder for phase did exist in other rings
                        //we should insert a dummy phase to capture to fill the gap
                        else
                        {
                            // All four rings are checked, including the current one, which is
                            // already known to be empty here.
                            int? otherPhase_0 = GetPhaseValue(0, j, k);
                            int? otherPhase_1 = GetPhaseValue(1, j, k);
                            int? otherPhase_2 = GetPhaseValue(2, j, k);
                            int? otherPhase_3 = GetPhaseValue(3, j, k);
                            if (otherPhase_0.HasValue || otherPhase_1.HasValue || otherPhase_2.HasValue || otherPhase_3.HasValue)
                            {
                                currentRing.Add(0); //Dummy phase to fill gap;
                            }
                        }
                    }
                }

                //Add current Ring to dictionary
                if (currentRing.Count > 0)
                {
                    // A ring made only of gap zeros gets no dictionary entry and so no output
                    // record; this scan also guarantees that RemoveTrailingZeros sees at least one
                    // non-zero value.
                    var isBlankRing = true;
                    foreach (var phase in currentRing)
                    {
                        if (phase != 0)
                        {
                            //we have at lest one non zero phase
                            isBlankRing = false;
                            break;
                        }
                    }
                    if (!isBlankRing)
                    {
                        currentRing = RemoveTrailingZeros(currentRing);
                        ringSeq.Add(i, currentRing);
                    }
                }

            }

            return GenerateRingSequenceFromData(ringSeq);
        }
        /// <summary>
        /// Trims the list in place and returns the same list. With the last non-zero value at index
        /// k, it removes Count-1-k items starting at k+1. For [5,6,7,8,0], k is 3 and one item is
        /// removed. An all-zero list gives k = -1 and is emptied, though GetRingSequence never
        /// passes one.
        /// </summary>
        private List<int> RemoveTrailingZeros(List<int> currentRing)
        {
            int lastNonZero = -1;
            for (int i = 0; i < currentRing.Count; i++)
            {
                if (currentRing[i] != 0)
                {
                    lastNonZero = i;
                }
            }

            currentRing.RemoveRange(lastNonZero + 1, currentRing.Count - 1 - lastNonZero);

            return currentRing;
            
        }
        /// <summary>
        /// Returns the value of the first entry matching all three indices, or null when there is
        /// none.
        /// </summary>
        private int? GetPhaseValue(int ringIndex, int barrierIndex, int phaseIndex)
        {
            foreach (var item in ringAndBarrierPhases)
            {
                if (item.ringIndex == ringIndex && item.barrierIndex == barrierIndex && item.phaseIndex == phaseIndex)
                {
                    return item.phaseValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Produces one record per dictionary entry, setting RING to the zero-based ring key plus
        /// one. A skipped blank ring therefore leaves a gap in the RING numbers but not in the
        /// array. Entries past the 32nd are ignored, and unset Ring_P properties keep their
        /// defaults.
        /// </summary>
        private Ring_Sequences[] GenerateRingSequenceFromData(Dictionary<int, List<int>> ringSeq)
        {
            Ring_Sequences[] rings = new Ring_Sequences[ringSeq.Count];
            var i = 0;
            foreach (var ringKey in ringSeq.Keys)
            {
                List<int> rings_P = ringSeq[ringKey];
                // Every list reaching here has a non-zero value, so each array slot is filled and
                // i ends equal to rings.Length.
                if(rings_P.Count > 0)
                {
                    rings[i] = new Ring_Sequences();
                    rings[i].RING = ringKey + 1;
                    for (int j = 0; j < 32; j++)
                    {
                        if (rings_P.Count > j)
                        {
                            // The property name is built from j+1, so list element 0 goes to
                            // Ring_P1 and element 31 to Ring_P32.
                            rings[i].GetType().GetProperty("Ring_P" + (j + 1).ToString()).SetValue(rings[i], rings_P[j]);
                        }
                    }
                    i++;
                }
            }

            return rings;
        }

        /// <summary>
        /// Maps phase number minus one to its one-based ring number. Unplaced phases stay null. If
        /// a phase number appears more than once, the last entry in the list wins.
        /// </summary>
        public int?[] GetPhase_Times_and_Options_Ring()
        {
            int?[] phase_Ring = new int?[32];
            foreach (var item in ringAndBarrierPhases)
            {
                phase_Ring[item.phaseValue - 1] = item.ringIndex + 1;
            }

            return phase_Ring;
        }

        /// <summary>
        /// Row phaseValue-1 lists, from column 0, every phase in the same barrier in the other
        /// three rings, in ring order. Phases in the same ring are never listed as concurrent.
        /// Example: barrier 0 with ring 0 [1,2] and ring 1 [5,6] gives row 0 = 5,6 and row 4 = 1,2;
        /// the remaining columns stay null.
        /// </summary>
        public int?[,] GetPhase_Times_and_Options_Concur()
        {
            int?[,] phase_Times_and_Options_Concur = new int?[32,32];
            foreach (var item in ringAndBarrierPhases)
            {
                List<int> concurrentPhases = new List<int>();
                for (int i = 0; i < 4;i++)
                {
                    if(i != item.ringIndex)
                    {
                        concurrentPhases.AddRange(GetPhasesInRingAndBarrier(i, item.barrierIndex));
                    }
                }
                // Remove drops only the first occurrence, so this strips the phase's own number if
                // the same number sits in another ring of the barrier.
                if (concurrentPhases.Contains(item.phaseValue))
                {
                    concurrentPhases.Remove(item.phaseValue);
                }
                for(int i = 0;i < concurrentPhases.Count;i++)
                {
                    phase_Times_and_Options_Concur[item.phaseValue - 1,i] = concurrentPhases[i];
                }
            }
            return phase_Times_and_Options_Concur;
        }
        private List<int> GetPhasesInRingAndBarrier(int ringIndex, int barrierIndex)
        {
            var result = new List<int>();
            foreach(var item in ringAndBarrierPhases)
            {
                if(item.ringIndex == ringIndex && item.barrierIndex == barrierIndex)
                {
                    result.Add(item.phaseValue);
                }
            }
            return result;
        }
        /// <summary>
        /// Rebuilds grid placement from sequences. The ring comes from the record's position in the
        /// array. The barrier comes from grouping phases linked through their Concur_ options. The
        /// position is the order within the ring among phases of the same barrier. All stored
        /// indices are one-based. phaseTimesAndOptions needs an entry at index p-1 for every active
        /// phase p.
        /// </summary>
        public RingAndBarrierConversion(Ring_Sequences[] ringSequence, Phase_Times_and_Options[] phaseTimesAndOptions)
        {
            
            List<int> activePhases = GetActivePhases(ringSequence);
            List<List<int>> phasesInRings = GetPhasesInRings(ringSequence);
            List<List<int>> concurrentPhases = GetConcurrentPhases(phaseTimesAndOptions, activePhases);
            HashSet<HashSet<int>> phasesInBarriers = GetPhasesInBarriers(phaseTimesAndOptions, concurrentPhases, activePhases);

            this.ringAndBarrierPhases = new List<RingAndBarrierPhase>();
            // Walks phase numbers 1 to 32 in ascending order, so entries are added in phase-number
            // order rather than sequence order.
            for (int i = 0; i < 32; i++)
            {
                if (activePhases.Contains(i + 1))
                {
                    RingAndBarrierPhase ringAndBarrierPhase = new RingAndBarrierPhase();
                    ringAndBarrierPhase.barrierIndex = GetBarrierIndex(phasesInBarriers, i + 1);
                    ringAndBarrierPhase.ringIndex = GetRingIndex(phasesInRings, i + 1);
                    // ElementAt enumerates the same unchanged set that GetBarrierIndex just
                    // walked, so it yields the barrier whose index was computed above.
                    ringAndBarrierPhase.phaseIndex = GetPhaseIndex(i+1, phasesInRings[ringAndBarrierPhase.ringIndex-1],
                                                                  phasesInBarriers.ElementAt(ringAndBarrierPhase.barrierIndex-1), 
                                                                  ringSequence );
                    ringAndBarrierPhase.phaseValue = i + 1;
                    this.ringAndBarrierPhases.Add(ringAndBarrierPhase);
                }
            }

            // The limits are checked on the finished list, so a layout with a ring or barrier
            // above 4 throws before GetSynchroRingAndBarrier can index the 4×4×4 grid with it.
            var tooManyBarriers = false;
            var tooManyRings = false;
            foreach (var item in ringAndBarrierPhases)
            {
                if (item.barrierIndex > 4)
                {
                    tooManyBarriers = true;
                }
                if (item.ringIndex > 4)
                {
                    tooManyRings = true;
                }
            }
            // The non-short-circuit & on two bools gives the same result as &&; the combined
            // message takes precedence.
            if (tooManyBarriers & tooManyRings)
            {
                throw new Exception("The number of rings and the number of barriers exceed the max number of rings and barriers supported by Garsato.");
            }
            else if (tooManyBarriers)
            {
                throw new Exception("The number of barriers exceeds the max number of barriers supported by Garsato.");
            }
            else if (tooManyRings)
            {
                throw new Exception("The number of rings exceeds the max number of rings supported by Garsato.");
            }
        }
        
        /// <summary>
        /// Subtracts one from each stored index to place each phase at [barrier, ring, position],
        /// the layout the grid constructor reads. Empty slots stay 0.
        /// </summary>
        public int[,,] GetSynchroRingAndBarrier()
        {
            int[,,] result = new int[4, 4, 4];

            foreach (var item in ringAndBarrierPhases)
            {
                result[item.barrierIndex-1, item.ringIndex-1, item.phaseIndex-1] = item.phaseValue;
            }

            return result;
        }

        /// <summary>
        /// Filters the ring's phases down to those in the barrier, keeping ring order, and returns
        /// the phase's one-based position there. Example: ring [1,2,3,4] and barrier {3,4,7,8} give
        /// [3,4], so phase 4 gets position 2. A phase not in the filtered list gets 0, because
        /// IndexOf returns -1.
        /// </summary>
        private int GetPhaseIndex(int phase, List<int> phasesInRings, HashSet<int> phasesInBarriers, Ring_Sequences[] ringSequences)
        {
            
            List<int> phasesInRingBarrier = new List<int>();
            foreach(var ringPhase in  phasesInRings)
            {
                if (phasesInBarriers.Contains(ringPhase))
                {
                    phasesInRingBarrier.Add(ringPhase);
                }
                
            }

            return phasesInRingBarrier.IndexOf(phase) + 1;
        }

        /// <summary>
        /// Returns the one-based position of the first ring list holding the phase; empty rings
        /// still count, because GetPhasesInRings keeps them. Every active phase was taken from
        /// these same lists, so the constructor never reaches the throw.
        /// </summary>
        private int GetRingIndex(List<List<int>> phasesInRings, int v)
        {
            var ringIndex = 1;
            foreach (var phasesInRing in phasesInRings)
            {
                if (phasesInRing.Contains(v))
                {
                    return ringIndex;
                }
                ringIndex++;
            }
            throw new Exception("Ring index could not be determined. Phase not found in Rings.");
        }

        /// <summary>
        /// Returns the one-based position, in set enumeration order, of the first barrier holding
        /// the phase. GetPhasesInBarriers places every active phase in some barrier, so the
        /// constructor never reaches the throw.
        /// </summary>
        private int GetBarrierIndex(HashSet<HashSet<int>> phasesInBarriers, int v)
        {
            var barrierIndex = 1;
            foreach (var phasesInBarrier in phasesInBarriers)
            {
                if (phasesInBarrier.Contains(v))
                {
                    return barrierIndex;
                }
                barrierIndex++;
            }
            throw new Exception("Barrier Index could not be determined. Phase not found in Barriers.");
        }

        /// <summary>
        /// Handles active phases in ascending number order. Inner sets compare by reference, so
        /// Contains skips the set only when GetBarrierForPhase returned one already stored,
        /// possibly after growing it. Example: 1 and 2 in one ring, 5 and 6 in another, each
        /// concurrent with the other ring's pair. Phase 1 creates {1,5,6}. Phase 2 finds 5 there
        /// and grows it to {1,2,5,6}. Phases 5 and 6 are already contained, so one barrier results.
        /// </summary>
        private HashSet<HashSet<int>> GetPhasesInBarriers(Phase_Times_and_Options[] phaseTimesAndOptions, List<List<int>> concurrentPhases, 
                                                          List<int> activePhases)
        {
            HashSet<HashSet<int>> uniqueBarriers = new HashSet<HashSet<int>>();
            for (int i = 1; i <= 32; i++)
            {
                if (activePhases.Contains(i))
                {
                    var barrier = GetBarrierForPhase(i, uniqueBarriers, concurrentPhases[i - 1]);

                    if (!uniqueBarriers.Contains(barrier))
                    {
                        uniqueBarriers.Add(barrier);
                    }
                }
            }

            return uniqueBarriers;
        }

        /// <summary>
        /// Returns 32 lists, where list i starts with phase i+1 itself. For active phases, the
        /// non-zero Concur_1 to Concur_32 values that are also active follow in property order;
        /// inactive phases keep only their own number. Putting the phase first lets
        /// GetBarrierForPhase add it when joining an existing barrier.
        /// </summary>
        private List<List<int>> GetConcurrentPhases(Phase_Times_and_Options[] phaseTimesAndOptions, List<int> activePhases)
        {
            List<List<int>> concurrentPhases = new List<List<int>>();
            for (int i = 0; i < 32; i++)
            {
                List<int> currentPhase = new List<int>();
                currentPhase.Add(i + 1);
                if (activePhases.Contains(i + 1))
                {
                    for (int j = 1; j <= 32; j++)
                    {
                        // Reading a nullable int property by reflection gives null when it has no
                        // value, otherwise a boxed int that the casts below unbox.
                        var value = phaseTimesAndOptions[i].GetType().GetProperty("Concur_" + j.ToString()).GetValue(phaseTimesAndOptions[i]);
                        if (value != null && (int)value != 0 && activePhases.Contains((int)value))
                        {

                            currentPhase.Add((int)value);

                        }
                    }
                }
                concurrentPhases.Add(currentPhase);
            }

            return concurrentPhases;
        }

        /// <summary>
        /// Builds one list per record in array order, keeping empty rings, so list positions match
        /// the array positions used as ring numbers.
        /// </summary>
        private List<List<int>> GetPhasesInRings(Ring_Sequences[] ringSequence)
        {
            List<List<int>> phasesInRing = new List<List<int>>(8);
            foreach (Ring_Sequences ring in ringSequence)
            {
                var currentRing = GetPhasesInCurrentRing(ring);

                phasesInRing.Add(currentRing);


            }
            return phasesInRing;
        }

        /// <summary>
        /// Reads Ring_P1 to Ring_P32 in order and drops null and 0 entries, so the gap zeros
        /// written by GetRingSequence vanish and the later phases close up.
        /// </summary>
        private List<int> GetPhasesInCurrentRing(Ring_Sequences ring)
        {
            List<int> currentRing = new List<int>();
            if (ring.Ring_P1 != null && ring.Ring_P1 != 0)
            {
                currentRing.Add((int)ring.Ring_P1);
            }
            if (ring.Ring_P2 != null && ring.Ring_P2 != 0)
            {
                currentRing.Add((int)ring.Ring_P2);
            }
            if (ring.Ring_P3 != null && ring.Ring_P3 != 0)
            {
                currentRing.Add((int)ring.Ring_P3);
            }
            if (ring.Ring_P4 != null && ring.Ring_P4 != 0)
            {
                currentRing.Add((int)ring.Ring_P4);
            }
            if (ring.Ring_P5 != null && ring.Ring_P5 != 0)
            {
                currentRing.Add((int)ring.Ring_P5);
            }
            if (ring.Ring_P6 != null && ring.Ring_P6 != 0)
            {
                currentRing.Add((int)ring.Ring_P6);
            }
            if (ring.Ring_P7 != null && ring.Ring_P7 != 0)
            {
                currentRing.Add((int)ring.Ring_P7);
            }
            if (ring.Ring_P8 != null && ring.Ring_P8 != 0)
            {
                currentRing.Add((int)ring.Ring_P8);
            }
            if (ring.Ring_P9 != null && ring.Ring_P9 != 0)
            {
                currentRing.Add((int)ring.Ring_P9);
            }
            if (ring.Ring_P10 != null && ring.Ring_P10 != 0)
            {
                currentRing.Add((int)ring.Ring_P10);
            }
            if (ring.Ring_P11 != null && ring.Ring_P11 != 0)
            {
                currentRing.Add((int)ring.Ring_P11);
            }
            if (ring.Ring_P12 != null && ring.Ring_P12 != 0)
            {
                currentRing.Add((int)ring.Ring_P12);
            }
            if (ring.Ring_P13 != null && ring.Ring_P13 != 0)
            {
                currentRing.Add((int)ring.Ring_P13);
            }
            if (ring.Ring_P14 != null && ring.Ring_P14 != 0)
            {
                currentRing.Add((int)ring.Ring_P14);
            }
            if (ring.Ring_P15 != null && ring.Ring_P15 != 0)
            {
                currentRing.Add((int)ring.Ring_P15);
            }
            if (ring.Ring_P16 != null && ring.Ring_P16 != 0)
            {
                currentRing.Add((int)ring.Ring_P16);
            }
            if (ring.Ring_P17 != null && ring.Ring_P17 != 0)
            {
                currentRing.Add((int)ring.Ring_P17);
            }
            if (ring.Ring_P18 != null && ring.Ring_P18 != 0)
            {
                currentRing.Add((int)ring.Ring_P18);
            }
            if (ring.Ring_P19 != null && ring.Ring_P19 != 0)
            {
                currentRing.Add((int)ring.Ring_P19);
            }
            if (ring.Ring_P20 != null && ring.Ring_P20 != 0)
            {
                currentRing.Add((int)ring.Ring_P20);
            }
            if (ring.Ring_P21 != null && ring.Ring_P21 != 0)
            {
                currentRing.Add((int)ring.Ring_P21);
            }
            if (ring.Ring_P22 != null && ring.Ring_P22 != 0)
            {
                currentRing.Add((int)ring.Ring_P22);
            }
            if (ring.Ring_P23 != null && ring.Ring_P23 != 0)
            {
                currentRing.Add((int)ring.Ring_P23);
            }
            if (ring.Ring_P24 != null && ring.Ring_P24 != 0)
            {
                currentRing.Add((int)ring.Ring_P24);
            }
            if (ring.Ring_P25 != null && ring.Ring_P25 != 0)
            {
                currentRing.Add((int)ring.Ring_P25);
            }
            if (ring.Ring_P26 != null && ring.Ring_P26 != 0)
            {
                currentRing.Add((int)ring.Ring_P26);
            }
            if (ring.Ring_P27 != null && ring.Ring_P27 != 0)
            {
                currentRing.Add((int)ring.Ring_P27);
            }
            if (ring.Ring_P28 != null && ring.Ring_P28 != 0)
            {
                currentRing.Add((int)ring.Ring_P28);
            }
            if (ring.Ring_P29 != null && ring.Ring_P29 != 0)
            {
                currentRing.Add((int)ring.Ring_P29);
            }
            if (ring.Ring_P30 != null && ring.Ring_P30 != 0)
            {
                currentRing.Add((int)ring.Ring_P30);
            }
            if (ring.Ring_P31 != null && ring.Ring_P31 != 0)
            {
                currentRing.Add((int)ring.Ring_P31);
            }
            if (ring.Ring_P32 != null && ring.Ring_P32 != 0)
            {
                currentRing.Add((int)ring.Ring_P32);
            }

            return currentRing;
        }

        /// <summary>
        /// Concatenates every ring's non-zero phases in ring order, then slot order. A phase number
        /// present in two rings appears twice, which the Contains checks tolerate.
        /// </summary>
        private List<int> GetActivePhases(Ring_Sequences[] ringSequences)
        {
            List<int> result = new List<int>();

            foreach (Ring_Sequences ring in ringSequences)
            {
                if (ring.Ring_P1 != null && ring.Ring_P1 != 0)
                {
                    result.Add((int)ring.Ring_P1);
                }
                if (ring.Ring_P2 != null && ring.Ring_P2 != 0)
                {
                    result.Add((int)ring.Ring_P2);
                }
                if (ring.Ring_P3 != null && ring.Ring_P3 != 0)
                {
                    result.Add((int)ring.Ring_P3);
                }
                if (ring.Ring_P4 != null && ring.Ring_P4 != 0)
                {
                    result.Add((int)ring.Ring_P4);
                }
                if (ring.Ring_P5 != null && ring.Ring_P5 != 0)
                {
                    result.Add((int)ring.Ring_P5);
                }
                if (ring.Ring_P6 != null && ring.Ring_P6 != 0)
                {
                    result.Add((int)ring.Ring_P6);
                }
                if (ring.Ring_P7 != null && ring.Ring_P7 != 0)
                {
                    result.Add((int)ring.Ring_P7);
                }
                if (ring.Ring_P8 != null && ring.Ring_P8 != 0)
                {
                    result.Add((int)ring.Ring_P8);
                }
                if (ring.Ring_P9 != null && ring.Ring_P9 != 0)
                {
                    result.Add((int)ring.Ring_P9);
                }
                if (ring.Ring_P10 != null && ring.Ring_P10 != 0)
                {
                    result.Add((int)ring.Ring_P10);
                }
                if (ring.Ring_P11 != null && ring.Ring_P11 != 0)
                {
                    result.Add((int)ring.Ring_P11);
                }
                if (ring.Ring_P12 != null && ring.Ring_P12 != 0)
                {
                    result.Add((int)ring.Ring_P12);
                }
                if (ring.Ring_P13 != null && ring.Ring_P13 != 0)
                {
                    result.Add((int)ring.Ring_P13);
                }
                if (ring.Ring_P14 != null && ring.Ring_P14 != 0)
                {
                    result.Add((int)ring.Ring_P14);
                }
                if (ring.Ring_P15 != null && ring.Ring_P15 != 0)
                {
                    result.Add((int)ring.Ring_P15);
                }
                if (ring.Ring_P16 != null && ring.Ring_P16 != 0)
                {
                    result.Add((int)ring.Ring_P16);
                }
                if (ring.Ring_P17 != null && ring.Ring_P17 != 0)
                {
                    result.Add((int)ring.Ring_P17);
                }
                if (ring.Ring_P18 != null && ring.Ring_P18 != 0)
                {
                    result.Add((int)ring.Ring_P18);
                }
                if (ring.Ring_P19 != null && ring.Ring_P19 != 0)
                {
                    result.Add((int)ring.Ring_P19);
                }
                if (ring.Ring_P20 != null && ring.Ring_P20 != 0)
                {
                    result.Add((int)ring.Ring_P20);
                }
                if (ring.Ring_P21 != null && ring.Ring_P21 != 0)
                {
                    result.Add((int)ring.Ring_P21);
                }
                if (ring.Ring_P22 != null && ring.Ring_P22 != 0)
                {
                    result.Add((int)ring.Ring_P22);
                }
                if (ring.Ring_P23 != null && ring.Ring_P23 != 0)
                {
                    result.Add((int)ring.Ring_P23);
                }
                if (ring.Ring_P24 != null && ring.Ring_P24 != 0)
                {
                    result.Add((int)ring.Ring_P24);
                }
                if (ring.Ring_P25 != null && ring.Ring_P25 != 0)
                {
                    result.Add((int)ring.Ring_P25);
                }
                if (ring.Ring_P26 != null && ring.Ring_P26 != 0)
                {
                    result.Add((int)ring.Ring_P26);
                }
                if (ring.Ring_P27 != null && ring.Ring_P27 != 0)
                {
                    result.Add((int)ring.Ring_P27);
                }
                if (ring.Ring_P28 != null && ring.Ring_P28 != 0)
                {
                    result.Add((int)ring.Ring_P28);
                }
                if (ring.Ring_P29 != null && ring.Ring_P29 != 0)
                {
                    result.Add((int)ring.Ring_P29);
                }
                if (ring.Ring_P30 != null && ring.Ring_P30 != 0)
                {
                    result.Add((int)ring.Ring_P30);
                }
                if (ring.Ring_P31 != null && ring.Ring_P31 != 0)
                {
                    result.Add((int)ring.Ring_P31);
                }
                if (ring.Ring_P32 != null && ring.Ring_P32 != 0)
                {
                    result.Add((int)ring.Ring_P32);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first barrier that already holds the phase, unchanged. Otherwise it returns
        /// the first barrier holding any concurrent phase, after adding all concurrent phases to it
        /// in place. Otherwise it returns a new, not yet stored set of the phase and its
        /// concurrents. The list begins with the phase itself, so the phase is always in the
        /// returned set.
        /// </summary>
        private HashSet<int> GetBarrierForPhase(int phaseIndex, HashSet<HashSet<int>> barriers, List<int> concurrentPhases)
        {
            foreach (var barrier in barriers)
            {
                if (barrier.Contains(phaseIndex))
                {
                    return barrier;
                }
                foreach(var concurrentPhase in concurrentPhases)
                {
                    if (barrier.Contains(concurrentPhase))
                    {
                        //Need to add other concurrent phases to this barrier as well
                        foreach(var concurrentPhase2 in concurrentPhases)
                        {
                            barrier.Add(concurrentPhase2);
                        }
                        return barrier;
                    }
                }
            }
            var newBarrier = new HashSet<int>();
            newBarrier.Add(phaseIndex);
            foreach (var index in concurrentPhases)
            {
                newBarrier.Add(index);
            }
            return newBarrier;

        }
    }
    
}
