using System;
using System.Collections.Generic;

namespace SynchroStudioCore.Synchro
{
    // One signal interval: from a phase change to the next, the phases that show green and the clearance
    // (yellow plus all red) of the phases that end with it. Times in tenths of a second.
    public class TSigInterval
    {
        public int mStart10;
        public int mGreen10;
        public int mClearance10;
        public List<int> mGreenPhases = new List<int>();
    }

    // A timing plan as the single-ring sequence of intervals that the NETSIM and HCS exports take.
    public class TSigIntervals
    {
        public const int MIN_INTERVAL_GREEN10 = 10;

        public List<TSigInterval> mSigIntervals = new List<TSigInterval>();

        public int mSigIntervalsNumber => mSigIntervals.Count;

        public void AddSigInterval(int start10, int green10, int clearance10, IEnumerable<int> phases)
        {
            var interval = new TSigInterval { mStart10 = start10, mGreen10 = green10, mClearance10 = clearance10 };
            interval.mGreenPhases.AddRange(phases);
            mSigIntervals.Add(interval);
        }

        public int GetNextSigIntervalGreenSeconds(int i)
        {
            // Out-of-range indexes give 0. Tenths are truncated, so 45 gives 4 seconds.
            return i >= 0 && i < mSigIntervals.Count ? mSigIntervals[i].mGreen10 / 10 : 0;
        }

        // A single ring cannot show an interval with less than a second of green (two rings changing phases
        // within one clearance): such an interval is joined to the one before it, whose phases then run
        // longer. Returns whether any interval had to be joined (the phases must be changed).
        public bool SquashSigIntervals()
        {
            bool squashed = false;
            // Walk backwards so that RemoveAt(i) shifts only intervals already visited. Stop once
            // one interval is left, so the whole cycle is never folded into nothing.
            for (int i = mSigIntervals.Count - 1; i >= 0 && mSigIntervals.Count > 1; i--)
            {
                TSigInterval cur = mSigIntervals[i];
                if (cur.mGreen10 >= MIN_INTERVAL_GREEN10)
                {
                    continue;
                }
                // The plan is a cycle: for the first interval, the one before it is the last.
                TSigInterval prev = mSigIntervals[(i - 1 + mSigIntervals.Count) % mSigIntervals.Count];
                // The earlier interval keeps green through its own clearance and the short green.
                // For example, green 200 + clearance 40 + short green 5 gives 245, and it then
                // ends with the short interval's clearance.
                prev.mGreen10 += prev.mClearance10 + cur.mGreen10;
                prev.mClearance10 = cur.mClearance10;
                // Phases are merged without duplicates.
                foreach (int p in cur.mGreenPhases)
                {
                    if (!prev.mGreenPhases.Contains(p))
                    {
                        prev.mGreenPhases.Add(p);
                    }
                }
                mSigIntervals.RemoveAt(i);
                squashed = true;
            }
            return squashed;
        }
    }
}
