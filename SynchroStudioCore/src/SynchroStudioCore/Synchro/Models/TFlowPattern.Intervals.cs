using System;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro.Models
{
    // The intervals of a flow pattern (used by TPathList, which draws the time-space diagram's vehicle paths from an
    // arrival and a departure pattern): over one cycle (mFlowCycle, 1/10 s) the pattern is a row of intervals, each
    // from its start time (1/10 s) to the next one's, with a constant flow rate (veh/h); the pattern repeats every
    // cycle. A "pulse" is a run of intervals with flow (a green's departures).
    public partial class TFlowPattern
    {
        public int mFlowCycle;
        public TFlowInterval[] mFlowIntervals = new TFlowInterval[64];
        public int mFlowIntervalsNumber;

        // one interval without flow over the cycle
        public void ClearFlowPattern(int cycle10)
        {
            mFlowCycle = cycle10;
            mFlowIntervals[0] = new TFlowInterval { mIntervalStartTime = 0, mIntervalVehFlowRate = 0 };
            mFlowIntervalsNumber = 1;
        }

        /// <summary>
        /// The last interval runs to the end of the cycle, so the intervals always cover the whole
        /// cycle between them.
        /// </summary>
        private int IntervalEnd(int i) => i + 1 < mFlowIntervalsNumber ? mFlowIntervals[i + 1].mIntervalStartTime : mFlowCycle;

        // the interval holding time10 (any time: the pattern repeats every cycle)
        private int IntervalAt(int time10)
        {
            // The double modulo maps negative times into the cycle as well: with a cycle of 900,
            // time -50 gives 850. With no cycle the time is used as it is.
            int t = mFlowCycle > 0 ? ((time10 % mFlowCycle) + mFlowCycle) % mFlowCycle : time10;
            int i = 0;
            // This linear scan relies on start times rising with the index. A time before the
            // second interval's start stays in interval 0.
            while (i + 1 < mFlowIntervalsNumber && mFlowIntervals[i + 1].mIntervalStartTime <= t)
                i++;
            return i;
        }

        public int GetFlowRateAtTime(int time10) => mFlowIntervalsNumber == 0 ? 0 : mFlowIntervals[IntervalAt(time10)].mIntervalVehFlowRate;

        // the (absolute) start time of the interval after the one holding time10
        public int NextIntervalHigherStartTime(int time10)
        {
            if (mFlowCycle <= 0 || mFlowIntervalsNumber == 0)
                return time10 + 1;
            // Floor rather than integer division, so a negative time gets the cycle before it:
            // time -50 with a cycle of 900 gives a cycle start of -900.
            int cycleStart = (int)Math.Floor((double)time10 / mFlowCycle) * mFlowCycle;
            return cycleStart + IntervalEnd(IntervalAt(time10));
        }

        // vehicles per cycle
        public int FindFlowPatternTotalVolume()
        {
            long total = 0;
            for (int i = 0; i < mFlowIntervalsNumber; i++)
                total += (long)mFlowIntervals[i].mIntervalVehFlowRate * (IntervalEnd(i) - mFlowIntervals[i].mIntervalStartTime);
            // The rate is in veh/h and the length in tenths of a second, and an hour holds 36000
            // tenths. For example, 1800 veh/h over 300 tenths gives 540000 / 36000 = 15 vehicles.
            // The division truncates.
            return (int)(total / 36000);
        }

        // veh/h over the cycle
        public int FindAverageFlowRate()
        {
            if (mFlowCycle <= 0)
                return 0;
            long total = 0;
            for (int i = 0; i < mFlowIntervalsNumber; i++)
                total += (long)mFlowIntervals[i].mIntervalVehFlowRate * (IntervalEnd(i) - mFlowIntervals[i].mIntervalStartTime);
            // This is the time-weighted mean rate. For example, 1800 veh/h over half the cycle and
            // 0 over the rest gives 900.
            return (int)(total / mFlowCycle);
        }

        // the pattern over two cycles, for a neighbour that runs a double cycle
        public void DoubleCyc()
        {
            int n = mFlowIntervalsNumber;
            // The array grows only when the copies don't fit in the 64 slots it starts with.
            if (2 * n > mFlowIntervals.Length)
                Array.Resize(ref mFlowIntervals, 2 * n);
            // Each copy starts one old cycle later, so this must run before mFlowCycle is doubled.
            for (int i = 0; i < n; i++)
                mFlowIntervals[n + i] = new TFlowInterval
                {
                    mIntervalStartTime = mFlowIntervals[i].mIntervalStartTime + mFlowCycle,
                    mIntervalVehFlowRate = mFlowIntervals[i].mIntervalVehFlowRate
                };
            mFlowIntervalsNumber = 2 * n;
            mFlowCycle *= 2;
        }

        // the start times of the intervals where a pulse begins (flow after none) or ends (none after flow), in order
        private int FindPulseEdge(bool begin, int which)
        {
            int found = 0;
            for (int i = 0; i < mFlowIntervalsNumber; i++)
            {
                // Interval 0 is compared with the last interval, so a pulse that runs across the
                // cycle end has no begin edge at time 0.
                int prev = mFlowIntervals[(i + mFlowIntervalsNumber - 1) % mFlowIntervalsNumber].mIntervalVehFlowRate;
                int cur = mFlowIntervals[i].mIntervalVehFlowRate;
                if (begin ? prev == 0 && cur != 0 : prev != 0 && cur == 0)
                {
                    if (++found == which)
                        return mFlowIntervals[i].mIntervalStartTime;
                }
            }
            // -1 means the pattern has fewer than "which" edges of that kind.
            return -1;
        }

        /// <summary>
        /// With no pulse at all, this gives 0 rather than -1.
        /// </summary>
        public int FindBeginPulse() => Math.Max(FindPulseEdge(true, 1), 0);

        public int FindEndPulse() => Math.Max(FindPulseEdge(false, 1), 0);

        // the end of a second pulse in the cycle (two greens), -1 when there is none
        public int Find2ndEndPulse() => FindPulseEdge(false, 2);
    }
}
