using System;

namespace SynchroStudioCore.Synchro
{
    // The path of one vehicle over a link in the time-space diagram (used by TPathList,
    // SynchroStudio/Synchro/TPathList.cs): its points, each a time in 1/100 s and a position on the link (0 at the stop
    // bar, the link distance at the upstream end). A vehicle enters at the upstream end, may stop in the queue (two
    // points at one position: the stop and the start) and leaves at the stop bar. Times are first kept as the vehicle's
    // time at the stop bar; AdjustTimes turns them into the times at each position.
    public class TVehPath
    {
        // TPathList.SynVehPathsUnitUnit.MaxPoint: the last index of a path's points
        public const int MaxPoint = 9;

        private readonly int[] _time100 = new int[MaxPoint + 1];
        private readonly int[] _posit = new int[MaxPoint + 1];
        private int _numPts;

        // horizontal shift (pixels) of the drawn path: bandwidth edges are drawn one pixel inside the band
        public int xadj;

        public int NumPts() => _numPts;

        /// <summary>
        /// Held between 0 and MaxPoint + 1, the size of the point arrays.
        /// </summary>
        public void SetNumPts(int numPts) => _numPts = Math.Max(0, Math.Min(numPts, MaxPoint + 1));

        /// <summary>
        /// Only points below NumPts() hold data from this path. The arrays are not cleared by
        /// Clear().
        /// </summary>
        public int GetTime100(int pt) => _time100[pt];

        // the time in seconds
        public int GetTime(int pt) => _time100[pt] / 100;

        public int GetPosit(int pt) => _posit[pt];

        public void Clear()
        {
            _numPts = 0;
            xadj = 0;
        }

        public void AddPoint(int time100, int posit)
        {
            // Points beyond the array are dropped without notice.
            if (_numPts > MaxPoint)
                return;
            _time100[_numPts] = time100;
            _posit[_numPts] = posit;
            _numPts++;
        }

        public void SetPoint(int pt, int time100, int posit)
        {
            _time100[pt] = time100;
            _posit[pt] = posit;
        }

        // a stop in the queue at posit from time100 to endTime100; the last point (the stop bar) must stay free
        public void AddStop(int time100, int endTime100, int posit)
        {
            // Both stop points must fit with one slot still free for the stop bar. For example,
            // with 7 points the stop is added (9), and with 8 it is not.
            if (_numPts + 2 > MaxPoint)
                return;
            AddPoint(time100, posit);
            AddPoint(endTime100, posit);
        }

        // from times at the stop bar to times at each position: a point at posit is reached earlier by the part
        // posit/dist of the link's travel time (travelTime10 in 1/10 s)
        public void AdjustTimes(int travelTime10, int dist)
        {
            // A zero or negative distance leaves the times as stop bar times.
            if (dist <= 0)
                return;
            for (int pt = 0; pt < _numPts; pt++)
                _time100[pt] -= (int)((long)travelTime10 * 10 * _posit[pt] / dist);
        }
    }
}
