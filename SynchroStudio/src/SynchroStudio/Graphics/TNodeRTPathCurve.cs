/*
 * Computes positions and headings along a circular-arc lane curve and draws that arc, and keeps
 * traffic statistics per time interval with a running total and per-run sub-totals. For the arc,
 * GetCurveUpPoint maps a signed distance to an x/y point and tangent on the circle. A distance
 * that falls before the curve is extended along a straight lead-in line, and z follows up to three
 * linear stretches. For statistics, BeginStatInfoInterval must create an interval entry before the
 * tick, queue and vehicle-count methods touch it. AddStatInfo and AverageRuns merge or average
 * other TStatInfo objects, and ReadStatInfo and WriteStatInfo use the same binary layout.
 */
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.Structs;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Geometry;
using System;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// A path curve laid on a circular arc, with a center, radius, start angle and a three-part
    /// vertical profile.
    /// </summary>
    public class TNodeRTPathCurve : TNodePathCurve
    {
        /// <summary>
        /// Re-types the base geometry, so the base object must hold an RTPathCurveGeometry or every
        /// access throws InvalidCastException.
        /// </summary>
        public new RTPathCurveGeometry Geometry => (RTPathCurveGeometry)base.Geometry;

        public TNodeRTPathCurve(TLane lane, int curveId) : base(lane, curveId)
        {
        }

        /// <summary>
        /// Fills pi with the point at distance dst along the curve and vec with the direction of
        /// travel there. Negative stations fall on the straight line through the first two
        /// lane-curve Bezier points, and the rest fall on the arc.
        /// </summary>
        public override void GetCurveUpPoint(double dst, ref PointInfoF pi, ref PointInfoF vec)
        {
            LineInfo L = default(LineInfo);

            StationInfoF S = default(StationInfoF);

            double theta = 0d;
            double arcStation = 0d;
            double station = 0d;
            // Shifts dst by the node-path-exit-to-lane-entry length plus the curve length, so
            // station 0 is where the arc starts.
            station = dst + base.Geometry.NodePathExitToLaneEntry + base.Geometry.CurveLength;
            // Before the arc starts, the point is extended backwards along the straight segment
            // from LaneCurveBezPts[0] toward LaneCurveBezPts[1], with zero lateral offset.
            if (station < 0d)
            {
                L.p1 = base.Geometry.LaneCurveBezPts[0];
                L.p2 = base.Geometry.LaneCurveBezPts[1];
                SynchroStudioCore.Common.SupportClasses.linecalc6Unit.CalcLineInfo(ref L);
                S.station = station;
                S.offset = 0d;
                // Station is negative here, so the point lies behind p1 on the p1-to-p2 line.
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointIF(L, S, ref pi);
                // The heading is the raw p1-to-p2 difference and is not scaled to unit length,
                // unlike the arc branch.
                vec.x = L.p2.x - L.p1.x;
                vec.y = L.p2.y - L.p1.y;
                vec.z = L.p2.z - L.p1.z;
                return;
            }
            // Arc length divided by radius gives the swept angle in radians. For example, a
            // station of 50 on a radius of 100 gives 0.5 rad.
            arcStation = (dst + (base.Geometry.NodePathExitToLaneEntry + base.Geometry.CurveLength)) / Geometry.Radius;
            theta = Geometry.StartAngle + arcStation;
            // The angle is measured from the +y axis toward +x. At theta = 0 the point is (cx, cy
            // + R), and it moves toward +x as theta grows.
            pi.x = Geometry.RadiusCenter.x + Math.Sin(theta) * Geometry.Radius;
            pi.y = Geometry.RadiusCenter.y + Math.Cos(theta) * Geometry.Radius;
            // Derivative of (sin, cos) with respect to theta, so the x/y heading has unit length.
            // At theta = 0 it is (1, 0).
            vec.x = Math.Cos(theta);
            vec.y = 0d - Math.Sin(theta);
            // A level curve, or one at its very start, keeps the start elevation and has a flat
            // heading.
            if (Geometry.StartPoint.z == Geometry.EndPoint.z || arcStation <= 0d)
            {
                pi.z = Geometry.StartPoint.z;
                vec.z = 0d;
            }
            else if (arcStation < Geometry.StartStretchAngle)
            {
                // The z rise is the start coefficient times the swept angle. It is computed in
                // float and rounded half-to-even to a whole number, so z advances in whole steps.
                pi.z = Geometry.StartPoint.z + Math.Round(Convert.ToDouble((float)Geometry.ZStartCoef * (float)arcStation), MidpointRounding.ToEven);
                // dz per radian divided by radius gives dz per unit arc length, which is the
                // vertical slope of the heading.
                vec.z = Geometry.ZStartCoef / Geometry.Radius;
            }
            else
            {
                // Makes arcStation local to the middle stretch. For example, StartStretchAngle 0.5
                // and arcStation 0.8 give 0.3 into the middle stretch.
                arcStation -= Geometry.StartStretchAngle;
                if (arcStation < Geometry.MiddleStretchAngle)
                {
                    pi.z = Geometry.MiddleStartZ + Math.Round(Convert.ToDouble((float)Geometry.ZMiddleCoef * (float)arcStation), MidpointRounding.ToEven);
                    vec.z = Geometry.ZMiddleCoef / Geometry.Radius;
                }
                else
                {
                    arcStation -= Geometry.MiddleStretchAngle;
                    if (arcStation < Geometry.EndStretchAngle)
                    {
                        pi.z = Geometry.MiddleEndZ + Math.Round(Convert.ToDouble((float)Geometry.ZEndCoef * (float)arcStation), MidpointRounding.ToEven);
                        vec.z = Geometry.ZEndCoef / Geometry.Radius;
                    }
                    else
                    {
                        // Past all three stretches the curve holds the end elevation.
                        pi.z = Geometry.EndPoint.z;
                        vec.z = 0d;
                    }
                }
            }
            if (arcStation < 0d)
            {
                vec.x = 0d - vec.x;
                vec.y = 0d - vec.y;
                vec.z = 0d - vec.z;
            }
        }

        public override void AddLaneCurveToScene(Scene scene, int z)
        {
            // Draws only when asked for this curve's own elevation level, so callers that iterate
            // levels draw it once.
            if (z != base.Geometry.Elevation)
            {
                return;
            }
            // Draws the arc between EndPoint and StartPoint around RadiusCenter on layer 9 of the
            // network manager's layers.
            scene.AddArc(NetManagerHelper.gNetManager.mLayers[9], -2, 0, Geometry.Radius, Geometry.RadiusCenter, Geometry.EndPoint, Geometry.StartPoint);
        }
    }

    /// <summary>
    /// Statistics for one item, split into time intervals, plus a running total and optional
    /// per-run copies used to average multiple simulation runs.
    /// </summary>
    public class TStatInfo : IDisposable
    {
        /// <summary>
        /// Highest interval index in use. Loops that merge, average, read or write stop here rather
        /// than at MAX_INTERVAL_ID.
        /// </summary>
        internal int mStatInfoMaxIntvl;
        private bool disposedValue;
        /// <summary>
        /// Entries are created lazily, so any slot can be null until it is begun, read or merged
        /// into.
        /// </summary>
        public TIntvlStatInfo[] mIntvlStatInfoArray = new TIntvlStatInfo[StatsInterval.MAX_INTERVAL_ID + 1];

        public TIntvlStatInfo mStatInfoSum = new TIntvlStatInfo();

        /// <summary>
        /// Per-run statistics indexed from 1 to MAX_MULTI_RUN_INDEX. Slot 0 is never used by the
        /// loops here.
        /// </summary>
        public TStatInfo[] runStats = new TStatInfo[StatsInterval.MAX_MULTI_RUN_INDEX + 1];

        public TStatInfo()
        {
            int a = 0;
            mStatInfoMaxIntvl = 0;
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                mIntvlStatInfoArray[a] = null;
            }
            for (a = 1; a <= StatsInterval.MAX_MULTI_RUN_INDEX; a++)
            {
                runStats[a] = null;
            }
            mStatInfoSum = new TIntvlStatInfo();
        }

        /// <summary>
        /// When disposing, interval entries are dropped, nested run objects go through FreeAndNil,
        /// and the sum is set to null. Any later call that touches mStatInfoSum throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    int a = 0;
                    mStatInfoMaxIntvl = 0;
                    for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
                    {
                        mIntvlStatInfoArray[a] = null;
                    }
                    for (a = 1; a <= StatsInterval.MAX_MULTI_RUN_INDEX; a++)
                    {
                        DelphiFunctions.FreeAndNil(ref runStats[a]);
                    }
                    mStatInfoSum = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the interval entry for 0..mStatInfoMaxIntvl, which may be null if that slot was
        /// never filled. Any other index, such as -1 or 5 when the maximum is 3, returns the total.
        /// </summary>
        public TIntvlStatInfo GetInterval(int iv)
        {
            TIntvlStatInfo b = new TIntvlStatInfo();
            if (iv <= mStatInfoMaxIntvl && iv >= 0)
            {
                b = mIntvlStatInfoArray[iv];
            }
            else
            {
                b = mStatInfoSum;
            }
            return b;
        }

        /// <summary>
        /// Adds volume and wait to one interval, creating it if needed, then folds that interval's
        /// entry into the running total.
        /// </summary>
        public void AddCurIntervalStatInfo(int interval, bool bFirst, int vol, int wait)
        {
            if (mIntvlStatInfoArray[interval] == null)
            {
                mIntvlStatInfoArray[interval] = new TIntvlStatInfo();
            }
            mIntvlStatInfoArray[interval].AddIntvlStatInfoVolWait(vol, wait);
            if (bFirst)
            {
                // On the first call of a sequence the total is reset before the fold, so it does
                // not carry values from an earlier sequence.
                mStatInfoSum.Clear(clearInitialStats: true);
            }
            mStatInfoSum.AddIntvlStatInfo(mIntvlStatInfoArray[interval], bFirst);
        }

        /// <summary>
        /// Merges another statistics object into this one, interval by interval and total into
        /// total. It then merges the first runs per-run objects.
        /// </summary>
        public void AddStatInfo(TStatInfo si, bool bAddExit, int runs)
        {
            int a = 0;
            int b = 0;
            // Takes the other object's interval maximum only while this one has none. A larger
            // maximum on a later merge is not adopted.
            if (mStatInfoMaxIntvl == 0)
            {
                mStatInfoMaxIntvl = si.mStatInfoMaxIntvl;
            }
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                if (si.mIntvlStatInfoArray[a] != null)
                {
                    if (mIntvlStatInfoArray[a] == null)
                    {
                        mIntvlStatInfoArray[a] = new TIntvlStatInfo();
                    }
                    mIntvlStatInfoArray[a].AddIntvlStatInfoVal(si.mIntvlStatInfoArray[a], bAddExit);
                }
            }
            mStatInfoSum.AddIntvlStatInfoVal(si.mStatInfoSum, bAddExit);
            if (runs <= 0)
            {
                return;
            }
            // runs must not exceed MAX_MULTI_RUN_INDEX, and si.runStats must be non-null for
            // 1..runs, or the nested call throws.
            for (b = 1; b <= runs; b++)
            {
                if (runStats[b] == null)
                {
                    runStats[b] = new TStatInfo();
                    runStats[b].mStatInfoMaxIntvl = mStatInfoMaxIntvl;
                }
                // Passing 0 for runs keeps the recursion one level deep, so a per-run object never
                // merges its own runs.
                runStats[b].AddStatInfo(si.runStats[b], bAddExit, 0);
            }
        }

        /// <summary>
        /// The interval entry must already exist, for example through BeginStatInfoInterval, or
        /// this throws NullReferenceException.
        /// </summary>
        public void AddStatInfoQueue(int interval, double dist, double leng)
        {
            mIntvlStatInfoArray[interval].AddQueue(dist, leng);
        }

        /// <summary>
        /// Rebuilds every interval and the total from the per-run objects. All of them are first
        /// created or cleared, then each run is added, then each is divided by nRuns.
        /// </summary>
        public void AverageRuns(int nRuns)
        {
            int a = 0;
            int b = 0;
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                if (mIntvlStatInfoArray[a] == null)
                {
                    mIntvlStatInfoArray[a] = new TIntvlStatInfo();
                }
                mIntvlStatInfoArray[a].Clear(clearInitialStats: true);
            }
            mStatInfoSum.Clear(clearInitialStats: true);
            for (b = 1; b <= nRuns; b++)
            {
                // Uses this object's interval maximum for every run, and runStats must be non-null
                // for 1..nRuns.
                for (a = 0; a <= mStatInfoMaxIntvl; a++)
                {
                    if (runStats[b].mIntvlStatInfoArray[a] != null)
                    {
                        mIntvlStatInfoArray[a].AddRun(runStats[b].mIntvlStatInfoArray[a]);
                    }
                }
                mStatInfoSum.AddRun(runStats[b].mStatInfoSum);
            }
            // With no runs everything stays cleared and nothing is divided by zero.
            if (nRuns == 0)
            {
                return;
            }
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                mIntvlStatInfoArray[a].divide(nRuns);
            }
            mStatInfoSum.divide(nRuns);
        }

        /// <summary>
        /// Starts an interval by raising the maximum to include it and giving it a fresh or cleared
        /// entry. It is then linked to the previous interval.
        /// </summary>
        public void BeginStatInfoInterval(int interval)
        {
            mStatInfoMaxIntvl = Math.Max(mStatInfoMaxIntvl, interval);
            if (mIntvlStatInfoArray[interval] == null)
            {
                mIntvlStatInfoArray[interval] = new TIntvlStatInfo();
            }
            else
            {
                mIntvlStatInfoArray[interval].Clear(clearInitialStats: true);
            }
            if (interval > 0)
            {
                // Hands over the previous interval's entry, which is null if that interval was
                // never begun. Interval 0 always gets null.
                mIntvlStatInfoArray[interval].BeginIntvl(mIntvlStatInfoArray[interval - 1]);
            }
            else
            {
                mIntvlStatInfoArray[interval].BeginIntvl(null);
            }
        }

        /// <summary>
        /// BeginStatInfoInterval must have created this interval's entry first.
        /// </summary>
        public void BeginStatInfoTick(int interval)
        {
            mIntvlStatInfoArray[interval].BeginTick();
        }

        /// <summary>
        /// Resets the maximum to 0 but keeps the allocated entries and per-run objects, clearing
        /// each in place, including nested runs.
        /// </summary>
        public void Clear(bool clearInitialStats = true)
        {
            int a = 0;
            mStatInfoMaxIntvl = 0;
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                if (mIntvlStatInfoArray[a] != null)
                {
                    mIntvlStatInfoArray[a].Clear(clearInitialStats);
                }
            }
            for (a = 1; a <= StatsInterval.MAX_MULTI_RUN_INDEX; a++)
            {
                if (runStats[a] != null)
                {
                    runStats[a].Clear(clearInitialStats);
                }
            }
            mStatInfoSum.Clear(clearInitialStats);
        }

        public void EndStatInfoTick(int interval)
        {
            mIntvlStatInfoArray[interval].EndTick();
        }

        public void IncrementVehicleNumber(int interval, bool bEnterWaiting)
        {
            mIntvlStatInfoArray[interval].IncrementIntvlVehicleNumber(bEnterWaiting);
        }

        /// <summary>
        /// Applies the net conversion to every existing interval, every nested run and the total.
        /// </summary>
        public void MakeNet()
        {
            int a = 0;
            for (a = 0; a <= StatsInterval.MAX_INTERVAL_ID; a++)
            {
                if (mIntvlStatInfoArray[a] != null)
                {
                    mIntvlStatInfoArray[a].IntvlStatInfoMakeNet();
                }
            }
            for (a = 1; a <= StatsInterval.MAX_MULTI_RUN_INDEX; a++)
            {
                if (runStats[a] != null)
                {
                    runStats[a].MakeNet();
                }
            }
            mStatInfoSum.IntvlStatInfoMakeNet();
        }

        /// <summary>
        /// Reads one object: a 4-byte interval maximum, then maximum + 1 interval records, then the
        /// total. For example, a maximum of 2 reads three interval records and the total.
        /// </summary>
        public void ReadStatInfo(System.IO.FileStream bf, int run)
        {
            int a = 0;
            // A positive run number reads the same layout into that per-run object, which is
            // created on demand.
            if (run > 0)
            {
                if (runStats[run] == null)
                {
                    runStats[run] = new TStatInfo();
                }
                runStats[run].ReadStatInfo(bf, 0);
                return;
            }
            byte[] buffer = new byte[4];
            bf.Read(buffer, 0, buffer.Length);
            // BitConverter uses the machine's byte order, matching WriteStatInfo on the same
            // platform.
            int maxIntvl = BitConverter.ToInt32(buffer, 0);
            if (maxIntvl < 0 || maxIntvl > StatsInterval.MAX_INTERVAL_ID)
            {
                // Rejects counts that would index past mIntvlStatInfoArray before any entry is
                // touched.
                throw new System.IO.InvalidDataException("Interval count in statistics data is out of range.");
            }
            mStatInfoMaxIntvl = maxIntvl;
            for (a = 0; a <= mStatInfoMaxIntvl; a++)
            {
                if (mIntvlStatInfoArray[a] == null)
                {
                    mIntvlStatInfoArray[a] = new TIntvlStatInfo();
                }
                else
                {
                    mIntvlStatInfoArray[a].Clear(clearInitialStats: true);
                }
                mIntvlStatInfoArray[a].ReadIntvlStatInfo(bf);
            }
            mStatInfoSum.ReadIntvlStatInfo(bf);
        }

        /// <summary>
        /// The value is rounded half-to-even to a whole number, so 2.5 becomes 2 and 3.5 becomes 4.
        /// It is stored on the total and on existing intervals up to the maximum.
        /// </summary>
        public void SetLinkDistPlus(double ldp)
        {
            int a = 0;
            mStatInfoSum.linkDistPlus = (int)Math.Round(ldp, MidpointRounding.ToEven);
            for (a = 0; a <= mStatInfoMaxIntvl; a++)
            {
                if (mIntvlStatInfoArray[a] != null)
                {
                    mIntvlStatInfoArray[a].linkDistPlus = (int)Math.Round(ldp, MidpointRounding.ToEven);
                }
            }
        }

        /// <summary>
        /// Writes the layout ReadStatInfo expects. Per-run objects are not written by this method.
        /// </summary>
        public void WriteStatInfo(System.IO.FileStream bf)
        {
            int a = 0;
            bf.Write(BitConverter.GetBytes(mStatInfoMaxIntvl), 0, 4);
            for (a = 0; a <= mStatInfoMaxIntvl; a++)
            {
                // Missing intervals are written as fresh entries, so exactly maximum + 1 records
                // always follow the count.
                if (mIntvlStatInfoArray[a] == null)
                {
                    mIntvlStatInfoArray[a] = new TIntvlStatInfo();
                }
                mIntvlStatInfoArray[a].Write(bf);
            }
            mStatInfoSum.Write(bf);
        }
    }
}
