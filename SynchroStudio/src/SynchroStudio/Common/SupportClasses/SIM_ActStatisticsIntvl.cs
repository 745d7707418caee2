using System;
using System.IO;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Observed actuated-signal statistics of one interval (or of the whole run): cycles, all-red dwell and, per phase,
    /// greens, skips and how the greens ended. Kept by TActStatistics, printed by the "Actuated Signals, Observed
    /// Splits" report. Used by TActStatistics, TActuatedController, PrintCollectReport. Phases are indexed 0..31 (phase
    /// number - 1).
    /// </summary>
    public class SIM_ActStatisticsIntvl
    {
        public const int MAX_PHASES = 32;

        /// <summary>
        /// Index p holds phase number p+1. The controller's mActPhases is indexed by phase number,
        /// hence p + 1 below.
        /// </summary>
        public tPhaseStatistics[] phaseStats = new tPhaseStatistics[MAX_PHASES];
        public int numCycles;       // complete cycles
        public int totCycles;       // sum of the cycle lengths (tenths of a second)
        public int avgCycles;       // average cycle length
        public int numRedDwell;     // cycles that dwelt in all red
        public int totRedDwell;
        public int avgRedDwell;

        public SIM_ActStatisticsIntvl()
        {
            // The constructor fills every slot, so phaseStats never holds a null entry.
            Clear();
        }

        public void Clear()
        {
            for (int p = 0; p < MAX_PHASES; p++)
            {
                phaseStats[p] = new tPhaseStatistics();
            }
            numCycles = 0;
            totCycles = 0;
            avgCycles = 0;
            numRedDwell = 0;
            totRedDwell = 0;
            avgRedDwell = 0;
        }

        /// <summary>
        /// A cycle ended after t (negative: the first, partial cycle, not counted). The active phases of the controller
        /// that got no green in it are counted as skipped.
        /// </summary>
        public void AddCycle(TActuatedController act, int t, int redDwell)
        {
            // A negative t only clears the hit marks so the next cycle starts clean. It does not
            // count a cycle, cycle time, red dwell or skips.
            if (t < 0)
            {
                for (int p = 0; p < MAX_PHASES; p++)
                {
                    phaseStats[p].bHit = false;
                }
                return;
            }

            numCycles++;
            totCycles += t;
            if (redDwell > 0)
            {
                numRedDwell++;
                totRedDwell += redDwell;
            }

            for (int p = 0; p < MAX_PHASES; p++)
            {
                // A phase counts as skipped if it is present and active on the controller and had
                // no HitPhase since the last AddCycle. Then bHit is cleared for all 32 phases.
                if (act.mActPhases[p + 1] != null && act.mActPhases[p + 1].mActPhaseIsActive && !phaseStats[p].bHit)
                {
                    phaseStats[p].numSkipped++;
                }
                phaseStats[p].bHit = false;
            }
        }

        /// <summary>A green of phase p (0-based) of length grn ended for the reasons in tc.</summary>
        public void AddPhase(int p, int grn, sActTermCodeEnum tc)
        {
            phaseStats[p].numGreens++;
            phaseStats[p].totGreen += grn;
            // tc is a flag set, so one green can count as maxed, min-ended and ped-ended at once.
            if ((tc & sActTermCodeEnum.tcMax) != 0)
            {
                phaseStats[p].numMaxed++;
            }
            if ((tc & sActTermCodeEnum.tcMin) != 0)
            {
                phaseStats[p].numMined++;
            }
            if ((tc & sActTermCodeEnum.tcPed) != 0)
            {
                phaseStats[p].numPeded++;
            }
        }

        /// <summary>The settings of phase p (0-based) in this interval; settings that change are shown as varying (-1).</summary>
        public void AddPhaseInfo(int p, int max, int min, SIM_RecallTypeEnum rec)
        {
            // The first report fixes the settings. A later value that differs marks the setting as
            // varying (-1 or VERIED_RECALL), and further reports that differ keep that mark.
            if (!phaseStats[p].bActive)
            {
                phaseStats[p].bActive = true;
                phaseStats[p].maxGreen = max;
                phaseStats[p].minGreen = min;
                phaseStats[p].recall = rec;
                return;
            }
            if (phaseStats[p].maxGreen != max)
            {
                phaseStats[p].maxGreen = -1;
            }
            if (phaseStats[p].minGreen != min)
            {
                phaseStats[p].minGreen = -1;
            }
            if (phaseStats[p].recall != rec)
            {
                phaseStats[p].recall = SIM_RecallTypeEnum.VERIED_RECALL;
            }
        }

        /// <summary>Phase p (0-based) got a green in the current cycle.</summary>
        public void HitPhase(int p)
        {
            phaseStats[p].bHit = true;
        }

        /// <summary>End of the interval: the averages.</summary>
        public void EndInterval()
        {
            // Integer division truncates. For example, 3 cycles totalling 2000 tenths give
            // avgCycles 666. A zero count gives 0 and never divides by zero.
            avgCycles = numCycles > 0 ? totCycles / numCycles : 0;
            avgRedDwell = numRedDwell > 0 ? totRedDwell / numRedDwell : 0;
            for (int p = 0; p < MAX_PHASES; p++)
            {
                phaseStats[p].avgGreen = phaseStats[p].numGreens > 0 ? phaseStats[p].totGreen / phaseStats[p].numGreens : 0;
            }
        }

        /// <summary>Adds another interval's counts (first: this one is empty, the phase settings are taken as they are).</summary>
        public void AddIntvl(SIM_ActStatisticsIntvl other, bool first)
        {
            if (other == null)
            {
                return;
            }
            numCycles += other.numCycles;
            totCycles += other.totCycles;
            numRedDwell += other.numRedDwell;
            totRedDwell += other.totRedDwell;
            for (int p = 0; p < MAX_PHASES; p++)
            {
                tPhaseStatistics o = other.phaseStats[p];
                if (o.bActive)
                {
                    // With first set, other's settings replace these even when this phase is
                    // already active.
                    if (first || !phaseStats[p].bActive)
                    {
                        phaseStats[p].bActive = true;
                        phaseStats[p].maxGreen = o.maxGreen;
                        phaseStats[p].minGreen = o.minGreen;
                        phaseStats[p].recall = o.recall;
                    }
                    else
                    {
                        AddPhaseInfo(p, o.maxGreen, o.minGreen, o.recall);
                    }
                }
                phaseStats[p].numGreens += o.numGreens;
                phaseStats[p].totGreen += o.totGreen;
                phaseStats[p].numMaxed += o.numMaxed;
                phaseStats[p].numMined += o.numMined;
                phaseStats[p].numPeded += o.numPeded;
                phaseStats[p].numSkipped += o.numSkipped;
            }
            // The averages come from the summed totals, not from averaging the two intervals'
            // averages.
            EndInterval();
        }

        /// <summary>Divides the counts summed over n runs (average of the runs).</summary>
        public void divide(int n)
        {
            // An n of 0 or 1 leaves the counts unchanged. Each division truncates, so 5 skips over
            // 2 runs become 2.
            if (n <= 1)
            {
                return;
            }
            numCycles /= n;
            totCycles /= n;
            numRedDwell /= n;
            totRedDwell /= n;
            for (int p = 0; p < MAX_PHASES; p++)
            {
                phaseStats[p].numGreens /= n;
                phaseStats[p].totGreen /= n;
                phaseStats[p].numMaxed /= n;
                phaseStats[p].numMined /= n;
                phaseStats[p].numPeded /= n;
                phaseStats[p].numSkipped /= n;
            }
            EndInterval();
        }

        public void Write(Stream bf)
        {
            // leaveOpen is true, so the caller's stream stays open; Flush pushes the bytes out
            // without closing it. The field order and sizes must match Read. That is 6 ints (24
            // bytes), then per phase 2 bools, 1 byte and 9 ints (39 bytes): 24 + 32 * 39 = 1272
            // bytes.
            var w = new BinaryWriter(bf, System.Text.Encoding.UTF8, true);
            w.Write(numCycles);
            w.Write(totCycles);
            w.Write(avgCycles);
            w.Write(numRedDwell);
            w.Write(totRedDwell);
            w.Write(avgRedDwell);
            for (int p = 0; p < MAX_PHASES; p++)
            {
                tPhaseStatistics s = phaseStats[p];
                w.Write(s.bActive);
                w.Write(s.maxGreen);
                w.Write(s.minGreen);
                // recall is kept in one byte, so only enum values 0..255 survive the round trip.
                w.Write((byte)s.recall);
                w.Write(s.avgGreen);
                w.Write(s.bHit);
                w.Write(s.numGreens);
                w.Write(s.numMaxed);
                w.Write(s.numMined);
                w.Write(s.numPeded);
                w.Write(s.numSkipped);
                w.Write(s.totGreen);
            }
            w.Flush();
        }

        public void Read(Stream bf)
        {
            // Reads back exactly what Write stores, in the same order. A stream that ends early
            // makes BinaryReader throw EndOfStreamException.
            var r = new BinaryReader(bf, System.Text.Encoding.UTF8, true);
            numCycles = r.ReadInt32();
            totCycles = r.ReadInt32();
            avgCycles = r.ReadInt32();
            numRedDwell = r.ReadInt32();
            totRedDwell = r.ReadInt32();
            avgRedDwell = r.ReadInt32();
            for (int p = 0; p < MAX_PHASES; p++)
            {
                tPhaseStatistics s = new tPhaseStatistics();
                s.bActive = r.ReadBoolean();
                s.maxGreen = r.ReadInt32();
                s.minGreen = r.ReadInt32();
                s.recall = (SIM_RecallTypeEnum)r.ReadByte();
                s.avgGreen = r.ReadInt32();
                s.bHit = r.ReadBoolean();
                s.numGreens = r.ReadInt32();
                s.numMaxed = r.ReadInt32();
                s.numMined = r.ReadInt32();
                s.numPeded = r.ReadInt32();
                s.numSkipped = r.ReadInt32();
                s.totGreen = r.ReadInt32();
                phaseStats[p] = s;
            }
        }
    }
}
