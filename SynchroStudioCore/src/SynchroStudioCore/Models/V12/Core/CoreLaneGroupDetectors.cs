using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The detectors of a lane group and the timings that follow from them.
    public partial class CoreLaneGroup
    {
        public DetectInfo[] mLaneGroupDetects = CoreDetectTemplate.NewDetects();

        // The leading detector edge (farthest end) and the trailing one (nearest start) of the extending detectors.
        public void AdjustLeadTrailDetectPositions()
        {
            // Lead starts at 0 and trail at int.MaxValue, so the first counted detector sets both
            // edges.
            int lead = 0;
            int trail = int.MaxValue;
            for (int i = 0; i < mDetectsNumber; i++)
            {
                DetectInfo d = mLaneGroupDetects[i];
                // Queue detectors (queue > 0) and detectors without the extend type never move the
                // edges.
                if (d.queue > 0 || !d.mDetectorType.Contains(sDetcTypeEnum.dtExtend))
                {
                    continue;
                }
                lead = Math.Max(lead, d.mDetectorPosition + d.mDetectorSize);
                trail = Math.Min(trail, d.mDetectorPosition);
            }
            mLeadingDetectorPositionPlusSize = lead;
            // With no counted detector, trail would stay at int.MaxValue; it is stored as 0, so
            // both edges become 0.
            mTrailingDetectorPosition = trail == int.MaxValue ? 0 : trail;
        }

        // Keeps the first @new detectors; the others are reset.
        public void clearDetectors(int @new)
        {
            // Clamped to 0..MAX_DETECTS, so a negative count clears every slot and an oversized
            // one keeps them all.
            @new = Math.Max(0, Math.Min(CoreDetectTemplate.MAX_DETECTS, @new));
            for (int i = @new; i < CoreDetectTemplate.MAX_DETECTS; i++)
            {
                // Reset slots get a fresh 4-byte channel array, never null.
                mLaneGroupDetects[i] = new DetectInfo { channels = new byte[4] };
            }
            mDetectsNumber = @new;
            // The counted detectors changed, so the edges are recomputed.
            AdjustLeadTrailDetectPositions();
        }

        public void SetDataDetectType(int n, int ldata)
        {
            if (n < 0 || n >= CoreDetectTemplate.MAX_DETECTS)
            {
                return;
            }
            // ldata is the detector window's type as DetectorPresenter reads it back: 0 extend, 1 call, 2 call and extend
            var t = new SetOf<sDetcTypeEnum>();
            // Values outside 0..2 still map: negative gives extend only, and 3 or more gives call
            // and extend.
            if (ldata >= 1)
            {
                t.Include(sDetcTypeEnum.dtCall);
            }
            if (ldata != 1)
            {
                t.Include(sDetcTypeEnum.dtExtend);
            }
            mLaneGroupDetects[n].mDetectorType = t;
            AdjustLeadTrailDetectPositions();
        }

        // Files that kept only the leading and trailing detector edges get one detector spanning them.
        public void setDetectFromOld()
        {
            // This runs only with no detectors and a positive leading edge, so a second call adds
            // nothing.
            if (mDetectsNumber > 0 || mLeadingDetectorPositionPlusSize <= 0)
            {
                return;
            }
            var t = new SetOf<sDetcTypeEnum>();
            t.Include(sDetcTypeEnum.dtCall);
            t.Include(sDetcTypeEnum.dtExtend);
            mLaneGroupDetects[0] = new DetectInfo
            {
                channels = new byte[4],
                mDetectorPosition = (short)mTrailingDetectorPosition,
                mDetectorSize = (short)Math.Max(1, mLeadingDetectorPositionPlusSize - mTrailingDetectorPosition),
                mDetectorType = t,
            };
            mDetectsNumber = 1;
        }

        public void SetDetectsFromTemplate(CoreDetectTemplate tmp)
        {
            if (tmp == null)
            {
                return;
            }
            // Every slot is copied, including those past the template's count.
            for (int i = 0; i < CoreDetectTemplate.MAX_DETECTS; i++)
            {
                mLaneGroupDetects[i] = (DetectInfo)tmp.Detects[i].Clone();
            }
            mDetectsNumber = tmp.mDetectsNumber;
            DetectTemplate = tmp.name;
            AdjustLeadTrailDetectPositions();
        }

        /// <summary>
        /// Copies all slots and the count into the template; the template's name is left as it is.
        /// </summary>
        public void SetTemplateDetects(ref CoreDetectTemplate tmp)
        {
            for (int i = 0; i < CoreDetectTemplate.MAX_DETECTS; i++)
            {
                tmp.Detects[i] = (DetectInfo)mLaneGroupDetects[i].Clone();
            }
            tmp.mDetectsNumber = mDetectsNumber;
        }

        // False only when all the volume of the lane group is right-turn volume.
        public bool IsExtendDefault()
        {
            var growth = new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH };
            int total = GetLGVolSpec(growth);
            // A lane group with no volume defaults to extend.
            if (total <= 0)
            {
                return true;
            }
            // A lane group whose direction is at or past LN_RIGHT_TURN counts all its own volume
            // as right-turn volume.
            int right = mLaneGroupDirection >= DirectionEnum.LN_RIGHT_TURN ? GetVolSpec(growth) : 0;
            CoreApproach app = LaneGroupApproach();
            // Right-turn groups with no lanes that share into this group add their volume.
            // Example: total 500 with 500 shared right gives false; with 120 it gives true.
            if (app != null && mLaneGroupDirection < DirectionEnum.LN_RIGHT_TURN)
            {
                for (DirectionEnum d = DirectionEnum.LN_RIGHT_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                {
                    CoreLaneGroup r = app.lngrps[(int)d];
                    if (r != null && r.mLaneGroupLanesNumber == 0 && app.SharedInto(d) == mLaneGroupDirection)
                    {
                        right += r.GetVolSpec(growth);
                    }
                }
            }
            return right < total;
        }

        // The extension of effective green into the yellow: yellow plus all red less the clearance lost time
        // (the total lost time less 2 s start-up), in tenths.
        public int GetExtEffGreenTimes()
        {
            // Example: yellow plus all red 50, lost time 40: clearance loss 20, result 30. Lost
            // time under 20 counts as no loss, and the result is never negative.
            return Math.Max(0, GetYelRed() - Math.Max(0, GetLostTime10() - 20));
        }

        private int SpeedFtPerS(int speed)
        {
            bool metric = (mLaneGroupNet as CoreNetwork)?.mIsMetric == true;
            // km/h ÷ 3.6 gives m/s; mph × feet per mile ÷ 3600 gives ft/s (30 mph → 44). The floor
            // of 1 keeps later divisions from hitting zero.
            return Math.Max(1, (int)Math.Round(metric ? speed / 3.6 : speed * GrapHelpUnitUnit.FEET_IN_MILE / 3600.0));
        }

        // Time (tenths) to cross the intersection: the width of the crossed legs at the turning speed.
        public int CrossTravelTIme()
        {
            CoreNode node = GetNode() as CoreNode;
            CoreApproach app = LaneGroupApproach();
            if (node == null || app == null)
            {
                return 0;
            }
            int left = node.NextCwApproachId(app.mApproachId);
            int right = node.NextCcwApproachId(app.mApproachId);
            // Lanes of the next legs clockwise and counterclockwise times the lane width; a
            // missing leg adds 0 lanes.
            int width = ((node.GetApproach(left)?.ApproachLanesNumber() ?? 0) + (node.GetApproach(right)?.ApproachLanesNumber() ?? 0)) * Math.Max(1, mLaneWidth);
            // Turning groups use the turn speed when it is set; through groups, or an unset turn
            // speed, use the approach speed.
            int speed = laneGroupScenario.mTurnSpeed > 0 && mLaneGroupDirection != DirectionEnum.LN_THRU ? laneGroupScenario.mTurnSpeed : app.approachScenario.mApproachSpeed;
            // Example: 4 lanes × 12 = 48 at 44 ft/s gives 480 / 44 = 10 tenths.
            return width * 10 / SpeedFtPerS(Math.Max(1, speed));
        }

        // Time (tenths) from the leading detector edge to the stop bar at the approach speed.
        public int MaxTravelTIme()
        {
            CoreApproach app = LaneGroupApproach();
            int speed = app?.approachScenario.mApproachSpeed ?? 0;
            // Example: leading edge 400 ft at 30 mph gives 4000 / 44 = 90 tenths. A missing
            // approach or zero speed gives 0.
            return speed > 0 ? mLeadingDetectorPositionPlusSize * 10 / SpeedFtPerS(speed) : 0;
        }

        public int CheckSum()
        {
            // A plain weighted sum. Only direction and lane count carry weights, and only counted
            // detectors enter it.
            int a = (int)mLaneGroupDirection * 31 + mLaneGroupLanesNumber * 7 + mLaneWidth + mDestinationApproachId + mDestinationNodeId;
            a += laneGroupScenario.mLaneGroupVolume + laneGroupScenario.mPeakHourFactor;
            for (int i = 0; i < mDetectsNumber; i++)
            {
                a += mLaneGroupDetects[i].mDetectorPosition + mLaneGroupDetects[i].mDetectorSize;
            }
            return a;
        }

        public void UpdateToVer7()
        {
            // The detector has to be built from the stored edges before the utilization factor is
            // updated.
            setDetectFromOld();
            UpdateLaneUtilFactor();
        }
    }
}
