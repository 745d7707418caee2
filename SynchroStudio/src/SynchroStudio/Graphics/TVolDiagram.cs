/*
 * Lays out, draws and hit-tests the small diagram placed beside one approach of a network node.
 * Depending on net.mMapDiagramType, it shows either lane-use arrows or one text row per lane
 * group: volumes, flows, phases, delays, v/c, LOS or TIA values. FindSize measures the diagram and
 * records each direction's row top in mDirVolDiagramOffset. FindSpaceAndScale or
 * SetVolDiagramPosition then fixes the reference line, setback, offset and scale. DrawVolDiagram,
 * ShowHotSpot, GetVolDiagramPolygon and HitTest all map local coordinates (station along the line,
 * offset across it) through that line, setback and per-mille scale, so they must run after sizing
 * and placement. HCM 2010, 6th and 7th values come per movement from three parallel helpers that
 * branch on signal, two-way stop, all-way stop or roundabout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.Constants;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// Holds the diagram state for one approach. The sizes and row offsets from FindSize are shared
    /// by drawing, the hot spot and hit testing, so a change of diagram type or lane data needs
    /// FindSize to run again before those are used.
    /// </summary>
    public class TVolDiagram
    {
        /// <summary>
        /// FindSize writes this marker to every direction's row offset first. The drawing and
        /// hit-test loops test offsets with &gt;= 0, so a direction left at this value gets no row,
        /// no text and no hit.
        /// </summary>
        public const int OFFSET_NOT_DEFINED = -9999;

        /// <summary>
        /// Approach whose lane groups, scenario data and nodes supply every value and lane count
        /// the diagram shows.
        /// </summary>
        internal CoreApproach mVolDiagramApproach;
        internal CoreNetwork net;
        /// <summary>
        /// Reference line that all station/offset placements are measured along. FindSpaceAndScale
        /// builds it itself; SetVolDiagramPosition takes it from the caller.
        /// </summary>
        internal LineInfo mVolDiagramLineInfo;
        /// <summary>
        /// Offset across the reference line of the diagram's top edge. Rows are placed at this
        /// value minus their scaled row offset, so rows grow toward negative offsets.
        /// FindSpaceAndScale sets it to 0; GetVolDiagramOffsetDr gives 0 or minus the height.
        /// </summary>
        internal int mVolDiagramOffsetDr;
        /// <summary>
        /// Scale in thousandths. Each local distance d is placed as MulDiv(d, scale, 1000), so 1000
        /// draws at full size and 700 at 70%. The constructor starts it at -1000, and
        /// FindSpaceAndScale sets it between 700 and 1000.
        /// </summary>
        internal int mVolDiagramScaleDr;
        /// <summary>
        /// Distance along the reference line from its start to the diagram's near edge.
        /// FindSpaceAndScale computes it so the diagram clears the crossing road or neighbouring
        /// diagram.
        /// </summary>
        public int mVolDiagramSetBackDr;
        /// <summary>
        /// Unscaled diagram extent along the line, including the arrow column; FindSize computes
        /// it.
        /// </summary>
        public int mMapDiagramLength;
        /// <summary>
        /// Unscaled diagram extent across the line: the sum of the text rows, or of lane spans plus
        /// margins in lanes mode.
        /// </summary>
        public int mMapDiagramHeight;
        /// <summary>
        /// Row top of each lane-group direction, indexed by the direction's integer value, in
        /// unscaled units from the diagram's top edge. OFFSET_NOT_DEFINED means that direction has
        /// no row.
        /// </summary>
        internal int[] mDirVolDiagramOffset = new int[7];

        /// <summary>
        /// Binds the diagram to approach a_owner in network a_net with zero setback and offset.
        /// Nothing is measured until FindSize runs, through SetVolDiagramPosition or
        /// FindSpaceAndScale.
        /// </summary>
        public TVolDiagram(CoreApproach a_owner, CoreNetwork a_net)
        {
            net = a_net;
            mVolDiagramApproach = a_owner;
            mVolDiagramSetBackDr = 0;
            mVolDiagramOffsetDr = 0;
            mVolDiagramScaleDr = -1000;
        }

        /// <summary>
        /// Arrow length is 1.2 times the terrain item size at index 14, truncated; a size of 50
        /// gives 60. In TIA capacity mode it is 0, which drops the arrow column that FindSize adds
        /// to the width.
        /// </summary>
        private int ArrowLength()
        {
            return net.mMapDiagramType == eTextType.TIACapacity
                ? 0
                : (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[14] * 1.2);
        }

        /// <summary>
        /// Scale of the small arrow in front of each text row; an arrow length of 60 gives 60 ×
        /// 0.025 = 1.5.
        /// </summary>
        private double ArrowScale()
        {
            return ArrowLength() * 0.025;
        }

        /// <summary>
        /// Scale of lane-use icons in lanes mode; an arrow length of 60 gives 7.2. FindSize also
        /// uses it, truncated, as the top and bottom margins of the lanes diagram.
        /// </summary>
        private double MapArrowScale()
        {
            return ArrowLength() * 0.12;
        }



        /// <summary>
        /// Height of every text row. It comes from the same terrain item size as ArrowLength, so
        /// text and arrows keep their proportion.
        /// </summary>
        private int VolDiagramTextHeight()
        {
            return (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[14];
        }


        /// <summary>
        /// Returns 0, so every BorderLength term in the placement, hot-spot and hit-test arithmetic
        /// adds or removes nothing.
        /// </summary>
        private int BorderLength()
        {
            return 0;
        }

        /// <summary>
        /// Estimates text width as 0.6 row heights per character, without font measurement. With a
        /// row height of 50, "00.00" gives MulDiv(5 × 50, 6, 10), about 150.
        /// </summary>
        private int TextWidth(string txt)
        {
            return DelphiFunctions.MulDiv(txt.Length * VolDiagramTextHeight(), 6, 10);
        }

        /// <summary>
        /// Draws the small movement arrow at the start of a text row. The station lies two arrow
        /// scales in from the setback; the offset puts wid (the row middle) minus 16 scales across
        /// the line; both use the diagram scale over 1020. sz is cast to int before doubling, so a
        /// scale of 1.5 gives 2. The path is the MovementPaths entry that BmpNumbLGSVG returns for
        /// lg.
        /// </summary>
        private void DrawVolDiagramArrow(Scene img, DLayer lay, DirectionEnum lg, int angle, int wid)
        {
            StationInfo si = new StationInfo();
            double sz = ArrowScale();
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(BorderLength() + (int)sz * 2, mVolDiagramScaleDr, 1020);
            si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + wid - (int)sz * 16, mVolDiagramScaleDr, 1020);
            PointInfo p1 = new PointInfo();

            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref p1);
            var arrowView = LaneGroupDrawHelper.MovementPaths[GrapHelpUnitUnit.BmpNumbLGSVG(2, lg)];
            img.AddPath(lay, -2, arrowView, sz, angle, p1);
        }


        /// <summary>
        /// The diagram shows when the approach's destination node is an intersection, or for any
        /// destination node in lanes mode. DrawVolDiagram and HitTest both return early otherwise.
        /// </summary>
        private bool DiagramActive()
        {
            bool result = false;
            result = false;
            if (net.NetNode(mVolDiagramApproach.mAppDestinNodeId) is CoreIntersection)
            {
                result = true;
            }
            else if (net.mMapDiagramType == eTextType.ttLanes)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Measures one lane's combined icon. Each direction in the set has an X offset in
        /// MapLaneIconCombineOffsetsX (index direction minus 1), scaled by MapArrowScale. Size is
        /// the farthest icon right edge (icon width plus 1.5, scaled, plus its X offset) minus the
        /// smallest X offset. Offset is the smallest X offset measured relative to the entry at
        /// index 3.
        /// </summary>
        private (int Size, int Offset) ArrowWidthAndOffset(SetOf<DirectionEnum> arrowDirections)
        {
            int width = 0;
            int offsetX = int.MaxValue;
            int offsetY = int.MaxValue;

            // Each direction present adds its own icon, so a shared lane carrying two movements
            // widens to cover both icons.
            for (var d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                if(arrowDirections.Contains(d))
                {
                    int sx = (int)(GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[(int)d - 1] * MapArrowScale());
                    int _offsetX = (int)((GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[(int)d - 1] - GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[3]) * MapArrowScale());
                    offsetY = Math.Min(offsetY, _offsetX);
                    offsetX = Math.Min(offsetX, sx);
                    width = Math.Max(width, (int)((LaneGroupDrawHelper.MapLaneIcons[(int)d - 1].Bounds.Width + 1.5) * MapArrowScale()) + sx);
                }
            }
            // int.MaxValue means no direction matched. Resetting it to 0 keeps an empty set at (0,
            // 0); otherwise width − offsetX would be a huge negative number.
            if (offsetX == int.MaxValue)
            {
                offsetX = 0;
            }
            if (offsetY == int.MaxValue)
            {
                offsetY = 0;
            }
            return (width - offsetX, offsetY);
        }

        private delegate int DrawVolDiagramArrow_PointCalc(int coord);

        /// <summary>
        /// Measures the diagram and fills mDirVolDiagramOffset. Lanes mode stacks one icon lane per
        /// lane of each group between two margins. Other modes stack one text row per lane group
        /// that has something to show. The width ends as the widest text (or ArrowLength in lanes
        /// mode) plus one more arrow length. Type 0 returns at once and keeps the previous sizes
        /// and offsets.
        /// </summary>
        private void FindSize()
        {
            int i = 0;
            int k = 0;
            DirectionEnum dir = 0;
            if (net.mMapDiagramType == 0)
                return;
            mMapDiagramLength = 0;
            mMapDiagramHeight = 0;
            // Starting width is two digits; lanes mode and most text modes overwrite it below.
            mMapDiagramLength = TextWidth("00");
            k = 0;


            // Clearing every offset first stops a group skipped by continue from keeping a row
            // from an earlier call.
            for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
            {
                mDirVolDiagramOffset[(int)dir] = OFFSET_NOT_DEFINED;
            }

            if (net.mMapDiagramType == eTextType.ttLanes)
            {
                mMapDiagramLength = ArrowLength();
                // Intersection approach: each group's offset is the running height minus one
                // margin, so the first group gets 0. For example, with a margin of 7 and one group
                // whose lanes span 20 and 30, the offset is 0 and the height is 7 + 20 + 30 + 7 =
                // 64.
                if (mVolDiagramApproach.mApproachNode is CoreIntersection)
                {
                    mMapDiagramHeight += (int)MapArrowScale();
                    for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                    {
                        SynLaneGroup l = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)dir];
                        if (l != null && l.mLaneGroupLanesNumber != 0)
                        {
                            DirectionEnum d1 = 0;
                            DirectionEnum d2 = 0;
                            mVolDiagramApproach.GetShareDirections(l.mLaneGroupDirection, ref d1, ref d2);
                            mDirVolDiagramOffset[(int)dir] = mMapDiagramHeight - (int)MapArrowScale();
                            for (i = 0; i <= l.mLaneGroupLanesNumber - 1; i++)
                            {
                                // GetLaneUse gives the movements lane i of the group carries. The
                                // lane's height is its combined icon span, so a lane shared by
                                // more movements takes more room.
                                var directions = GraphicsConstants.GetLaneUse(mVolDiagramApproach, dir, i);
                                var size = ArrowWidthAndOffset(directions);
                                mMapDiagramHeight += size.Size;
                            }
                        }
                    }
                    mMapDiagramHeight += (int)MapArrowScale();
                }
                else
                {
                    // Non-intersection approach: each main lane counts as a single through icon,
                    // and only LN_THRU receives a row offset, 0.
                    mMapDiagramLength = ArrowLength();
                    mMapDiagramHeight += (int)MapArrowScale();

                    for (i = 0; i <= mVolDiagramApproach.mApproachNode.GetLinkMainLanesNumber(mVolDiagramApproach.mApproachId, false) - 1; i++)
                    {
                        var laneUse = new SetOf<DirectionEnum>();
                        laneUse.Add(DirectionEnum.LN_THRU);
                        var size = ArrowWidthAndOffset(laneUse);
                        mMapDiagramHeight += size.Size;
                    }
                    mMapDiagramHeight += (int)MapArrowScale();
                    mDirVolDiagramOffset[(int)DirectionEnum.LN_THRU] = 0;
                }
            }
            else
            {
                // Text modes: for each lane-group slot, the switch either leaves with continue, so
                // the group gets no row, or breaks to the row code after the switch. Along the way
                // it may set the width for the widest text that mode shows.
                for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                {
                    SynLaneGroup l = (SynLaneGroup)mVolDiagramApproach.lngrps[(byte)dir];
                    if (l != null)
                    {
                        int LaneGroupVolumeSpec = 0;
                        switch (net.mMapDiagramType)
                        {
                            // Volume modes skip a zero-valued group only when the approach has no
                            // lanes in that direction, so a laned movement with no volume still
                            // shows a row. LaneGroupVolumeSpec also feeds the width check below.
                            case eTextType.ttVolumes:
                                LaneGroupVolumeSpec = l.GetVolSpec(new SetOf<sVolAdjustsEnum>{ sVolAdjustsEnum.VOL_ADJ_GROWTH });
                                if (LaneGroupVolumeSpec == 0 && !mVolDiagramApproach.IsLaned(dir))
                                {
                                    continue;
                                }
                                break;
                            case eTextType.TIAAdjBarrGroupDevVolNo:
                                LaneGroupVolumeSpec = SynTIAIntegrationDMUnit.GetDevelopmentVolume(l);
                                if (LaneGroupVolumeSpec == 0 && !mVolDiagramApproach.IsLaned(dir))
                                {
                                    continue;
                                }
                                break;

                            case eTextType.TIAAdjBarrGroupFutVolNo:
                                LaneGroupVolumeSpec = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(l);
                                if (LaneGroupVolumeSpec == 0 && !mVolDiagramApproach.IsLaned(dir))
                                {
                                    continue;
                                }
                                break;

                            // TIA capacity sets the width once, on the first group, to the widest
                            // of travel time with "s", speed, and link distance with "m". k counts
                            // groups, so the fourth and later are skipped, giving at most three
                            // rows.
                            case eTextType.TIACapacity:
                                if (k == 0)
                                {
                                    int t1 = TextWidth(GrapHelpUnitUnit.formatDec10(GrapHelpUnitUnit.OverridableToInt(mVolDiagramApproach.approachScenario.FTravelTime)) + "s");
                                    int t2 = TextWidth(mVolDiagramApproach.approachScenario.mApproachSpeed.ToString());
                                    int t3 = TextWidth(GrapHelpUnitUnit.OverridableToInt(mVolDiagramApproach.mInputApproachLinkDistance).ToString() + "m");
                                    mMapDiagramLength = Math.Max(t1, Math.Max(t2, t3));
                                }
                                k++;
                                if (k > 3)
                                {
                                    continue;
                                }
                                break;
                            // These TIA LOS modes keep only groups at intersections. Signals need
                            // a nonzero total volume; other intersections need a nonzero lane
                            // group volume.
                            case eTextType.TIAAdjBarrGroupDevLOS:
                            case eTextType.TIAAdjBarrGroupAdjFutLOS:
                                if (!(net.NetNode(l.mLaneGroupNodeId) is CoreIntersection))
                                {
                                    continue;
                                }
                                if (net.NetNode(l.mLaneGroupNodeId) is CoreSignal)
                                {
                                    if (l.laneGroupScenario.mLGTotalVolume == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (l.laneGroupScenario.mLaneGroupVolume == 0)
                                    {
                                        continue;
                                    }
                                }
                                mMapDiagramLength = TextWidth("00.00");
                                break;
                            // HCM delay and v/c rows need an intersection node and a nonzero lane
                            // group volume; the width fits a value like "00.00".
                            case eTextType.ttHCM2010Delay:
                            case eTextType.ttHCM2010VC:
                            case eTextType.ttHCM6thDelay:
                            case eTextType.ttHCM6thVC:
                            case eTextType.ttHCM7thDelay:
                            case eTextType.ttHCM7thVC:
                                if (!(net.NetNode(l.mLaneGroupNodeId) is CoreIntersection) || l.laneGroupScenario.mLaneGroupVolume == 0)
                                {
                                    continue;
                                }

                                mMapDiagramLength = TextWidth("00.00");
                                break;
                            // Same volume filter as the TIA LOS modes, with a one-letter width.
                            case eTextType.TIADevClassification:
                                if (!(net.NetNode(l.mLaneGroupNodeId) is CoreIntersection))
                                {
                                    continue;
                                }


                                if (net.NetNode(l.mLaneGroupNodeId) is CoreSignal)
                                {
                                    if (l.laneGroupScenario.mLGTotalVolume == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (l.laneGroupScenario.mLaneGroupVolume == 0)
                                    {
                                        continue;
                                    }
                                }

                                mMapDiagramLength = TextWidth("A");// Classification;
                                break;
                            // Icon flow widens to the group's phase string; the other three modes
                            // reserve "000.0". A non-signal group gets a row unless its node is
                            // unsignalized and it is not the prime direction. A signal group gets
                            // a row only when independentPhase holds. Every other case falls
                            // through to continue.
                            case eTextType.TIACapacityLOS:
                            case eTextType.TIACapacityPhasingNo:
                            case eTextType.TIACapacityStateFlow:
                            case eTextType.TIACapacityIconFlow:
                                if (net.mMapDiagramType == eTextType.TIACapacityIconFlow)
                                {
                                    mMapDiagramLength = Math.Max(mMapDiagramLength, TextWidth(GetPhaseString(net.NetNode(l.mLaneGroupNodeId), l.mLaneGroupDirection)));
                                }
                                else
                                {
                                    mMapDiagramLength = TextWidth("000.0");
                                }
                                if (!(net.NetNode(l.mLaneGroupNodeId) is CoreSignal))
                                {
                                    if (!(net.NetNode(l.mLaneGroupNodeId) is CoreUnsig && mVolDiagramApproach.FindPrimeDirection() != dir))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    if (independentPhase(dir))
                                    {
                                        break;
                                    }
                                }

                                continue;
                            // HCM LOS rows need an intersection and volume; the width fits "N/A".
                            case eTextType.ttHCM2010LOS:
                            case eTextType.ttHCM6thLOS:
                            case eTextType.ttHCM7thLOS:
                                if (!((net.NetNode(l.mLaneGroupNodeId) is CoreIntersection)) || l.laneGroupScenario.mLaneGroupVolume == 0)
                                {
                                    continue;
                                }
                                mMapDiagramLength = TextWidth("N/A");
                                break;
                            // Any other type reserves "00.00" and keeps the group.
                            default:
                                mMapDiagramLength = TextWidth("00.00");
                                break;
                        }
                        // The row top is the height so far; three kept groups with a row height of
                        // 50 get offsets 0, 50 and 100 and a total height of 150.
                        mDirVolDiagramOffset[(int)dir] = mMapDiagramHeight;
                        mMapDiagramHeight += VolDiagramTextHeight();
                        // The width also covers the group's volume string. Modes that never set
                        // LaneGroupVolumeSpec format 0 here.
                        mMapDiagramLength = Math.Max(mMapDiagramLength, TextWidth(GrapHelpUnitUnit.dStr(LaneGroupVolumeSpec)));
                    }
                }
            }

            // Keeps the diagram at least one row tall even when no group was kept. Adds the arrow
            // column before the text, which is zero wide in TIA capacity mode.
            mMapDiagramHeight = Math.Max(mMapDiagramHeight, VolDiagramTextHeight());
            mMapDiagramLength = mMapDiagramLength + ArrowLength() + 2 * BorderLength();
            mMapDiagramHeight += 2 * BorderLength();
        }

        /// <summary>
        /// Places one lane-use icon. direction minus 1 indexes both MapLaneIcons and the X/Y
        /// combine offsets. The station moves (2 − Y offset) icon scales along the line; the offset
        /// places the lane centre wid minus the X offset across it. This lets the icons of a shared
        /// lane overlap into one combined symbol.
        /// </summary>
        private void DrawArrowPart(Scene img, DLayer lay, DirectionEnum direction, int angle, int wid)
        {
            StationInfo si = new StationInfo();
            double sz = MapArrowScale();
            int ln = (int)direction - 1;
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(BorderLength() + (int)(sz * (2 - GrapHelpUnitUnit.MapLaneIconCombineOffsetsY[ln])), mVolDiagramScaleDr, 1020);
            si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + wid - (int)(sz * GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[ln]), mVolDiagramScaleDr, 1020);
            PointInfo p1 = new PointInfo();
            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref p1);

            var arrowView = LaneGroupDrawHelper.MapLaneIcons[(int)direction - 1];
            img.AddPath(lay, -2, arrowView, sz, angle, p1);
        }


        /// <summary>
        /// Tells whether a signal group has its own phasing. It is false when the approach or group
        /// is missing, the direction cannot be phased, or slot 0 holds neither a protected nor a
        /// permitted phase. A group in its approach's prime direction that passes those checks is
        /// always independent.
        /// </summary>
        private bool independentPhase(DirectionEnum Direction)
        {
            bool result = false;
            CoreLaneGroup l = null;
            DirectionEnum d = 0;
            result = false;
            if (mVolDiagramApproach == null)
            {
                return result;
            }

            l = mVolDiagramApproach.lngrps[(int)Direction];
            if (l == null)
            {
                return result;
            }

            if (!mVolDiagramApproach.IsPhaseable(Direction))
            {
                return result;
            }

            if (l.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0 && l.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) == 0)
            {
                return result;
            }

            // For a group outside the prime direction, it is not independent when it is
            // permitted-only and its permitted phase equals the prime group's protected or
            // permitted phase. It is also not independent when both its permitted and protected
            // phases equal the prime group's.
            d = l.LaneGroupApproach().FindPrimeDirection();
            if (d != l.mLaneGroupDirection)
            {
                if (l.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0)
                {
                    if (ApproachUnitUnit.EqualPhases(l, SIM_ProtPermPhaseType.SIM_PERMITTED, l.LaneGroupApproach().lngrps[(int)d], SIM_ProtPermPhaseType.SIM_PROTECTED)
                        || ApproachUnitUnit.EqualPhases(l, SIM_ProtPermPhaseType.SIM_PERMITTED, l.LaneGroupApproach().lngrps[(int)d], SIM_ProtPermPhaseType.SIM_PERMITTED))
                    {
                        return result;
                    }
                }
                else if (ApproachUnitUnit.EqualPhases(l, SIM_ProtPermPhaseType.SIM_PERMITTED, l.LaneGroupApproach().lngrps[(int)d], SIM_ProtPermPhaseType.SIM_PERMITTED)
                        && ApproachUnitUnit.EqualPhases(l, SIM_ProtPermPhaseType.SIM_PROTECTED, l.LaneGroupApproach().lngrps[(int)d], SIM_ProtPermPhaseType.SIM_PROTECTED))
                {
                    return result;
                }
            }
            result = true;

            return result;
        }

        /// <summary>
        /// Highlights the row of direction lg with a filled quadrilateral. The row runs down to the
        /// next direction with a positive offset, or to the diagram bottom when none follows. With
        /// offsets 0, 50, 100 in a 150-high diagram, lg at 50 and the last row are both 50 high.
        /// The outline is padded by a twelfth of the row height.
        /// </summary>
        public void ShowHotSpot(DirectionEnum lg, WorldInfo wi)
        {
            WorldInfo wi1 = new WorldInfo();
            StationInfo si = new StationInfo();
            PointInfo[] pt = new PointInfo[4];
            int yst = 0;
            int yend = 0;

            for (int i = ((int)lg + 1); i < mDirVolDiagramOffset.Length; i++)
            {
                // The test is > 0, so a row starting at 0 never ends the search for the next row.
                if (mDirVolDiagramOffset[i] > 0)
                {
                    yend = mDirVolDiagramOffset[i] - mDirVolDiagramOffset[(int)lg];
                    break;
                }
            }
            // A yend of 0 means no later row was found. Max(0, …) treats an undefined offset of lg
            // as the top edge.
            if (yend == 0)
            {
                yend = mMapDiagramHeight - Math.Max(0, mDirVolDiagramOffset[(int)lg]);
            }

            // World extents and the output divisor are multiplied by the same factor of 10 before
            // drawing. The highlight uses the effect colour with pen size 0.
            wi1 = wi;
            wi1.mWorldToOutputDiv = wi1.mWorldToOutputDiv * 10;
            wi1.mWorldLeft = (int)Math.Round(Convert.ToDouble(wi.mWorldLeft * 10), MidpointRounding.ToEven);
            wi1.mWorldRight = (int)Math.Round(Convert.ToDouble(wi.mWorldRight * 10), MidpointRounding.ToEven);
            wi1.mWorldTop = (int)Math.Round(Convert.ToDouble(wi.mWorldTop * 10), MidpointRounding.ToEven);
            wi1.mWorldBottom = (int)Math.Round(Convert.ToDouble(wi.mWorldBottom * 10), MidpointRounding.ToEven);
            wi1.mWorldOutputHandle.brush = ColorConstants.EFFECT2_COLOR;
            wi1.mWorldOutputHandle.penSize = 0;
            yst = VolDiagramTextHeight() / 12;
            // Corners go near edge at the row top, near edge at the row bottom, far edge at the
            // row bottom, then far edge at the row top. Each is pushed out by yst. si keeps its
            // other coordinate between steps, so only one coordinate changes per corner.
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(BorderLength() - yst, mVolDiagramScaleDr, 1000);
            si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + Math.Max(0, mDirVolDiagramOffset[(int)lg]) - yst, mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pt[0]);
            si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + Math.Max(0, mDirVolDiagramOffset[(int)lg]) + yend + yst, mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pt[1]);
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(mMapDiagramLength - BorderLength() + yst, mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pt[2]);
            si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + Math.Max(0, mDirVolDiagramOffset[(int)lg]) - yst, mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pt[3]);
            LineCalcGraphics.DrawWorldPolygon(wi1, ref pt);
        }

        /// <summary>
        /// Fills pts, which needs four entries, with the diagram rectangle on line li. In local
        /// units the corners are (0,0), (length,0), (length,height) and (0,height). Each is scaled
        /// by mVolDiagramScaleDr/1000 and placed from the setback and the given offset. At scale
        /// 1000, a 120 × 150 diagram spans 120 along the line and 150 across it from offset.
        /// </summary>
        public void GetVolDiagramPolygon(LineInfo li, int offset, ref PointInfo[] pts)
        {
            StationInfo si = new StationInfo();

            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            si.offset = offset - DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(li, si, ref pts[0]);
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(mMapDiagramLength - BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(li, si, ref pts[1]);
            si.offset = offset - DelphiFunctions.MulDiv(mMapDiagramHeight - BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(li, si, ref pts[2]);
            si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6Unit.StationOffsetToPoint(li, si, ref pts[3]);
        }

        /// <summary>
        /// Places the diagram on a line supplied by the caller. The size must be measured before
        /// the offset, because a switched diagram is offset by its own height. The setback and
        /// scale are left as they are.
        /// </summary>
        public void SetVolDiagramPosition(LineInfo vol_diagram_li, bool is_reverse, bool is_switched)
        {
            mVolDiagramLineInfo = vol_diagram_li;
            FindSize();
            mVolDiagramOffsetDr = GetVolDiagramOffsetDr(is_reverse, is_switched);
        }

        /// <summary>
        /// A switched diagram starts one diagram height over, for example -150 for a height of 150;
        /// otherwise it starts at 0.
        /// </summary>
        public int GetVolDiagramOffsetDr(bool is_reverse, bool is_switched)
        {
            int result = 0;
            if (is_switched)
            {
                result = -mMapDiagramHeight;
            }
            else
            {
                result = 0;
            }

            return result;
        }


        public CoreApproach GetApp()
        {
            return mVolDiagramApproach;
        }

        /// <summary>
        /// Computes automatic placement. It measures the diagram, builds the reference line from
        /// outline points 5 to 2 of the destination node's link for this approach, and then chooses
        /// setback and scale. The setback is where the diagram's far edge (the line shifted by the
        /// height) crosses the second diagram vector, clamped to 0..l × 10 / 2; a line of length
        /// 200 caps it at 1000.
        /// </summary>
        public void FindSpaceAndScale()
        {
            int station_over_diagram = 0;
            int off_offs = 0;
            TLink l1;
            StationInfo si1 = new StationInfo();
            StationInfo si2 = new StationInfo();
            PointInfo pi = new PointInfo();
            LineInfo li1 = new LineInfo();
            LineInfo li2 = new LineInfo();
            int l = 0;
            int desired_length = 0;
            FindSize();
            // mVolDiagramLineInfo is filled by GetApproachNodesLine and then GetDiagramVectors,
            // which also supply li2 and off_offs. Its end points are then replaced by the outline
            // points, so CalcLineInfo must run before length is read.
            mVolDiagramApproach.GetApproachNodesLine(ref mVolDiagramLineInfo);
            station_over_diagram = 0;
            NetManagerHelper.gNetManager.mNodes[mVolDiagramApproach.mAppDestinNodeId].GetDiagramVectors(mVolDiagramApproach.mApproachId, ref mVolDiagramLineInfo, ref li2, ref off_offs);
            l1 = NetManagerHelper.gNetManager.mNodes[mVolDiagramApproach.mAppDestinNodeId].mNodeLinks[mVolDiagramApproach.mApproachId];
            mVolDiagramLineInfo.p1 = l1.Geometry.OutlinePnts[5];
            mVolDiagramLineInfo.p2 = l1.Geometry.OutlinePnts[2];
            linecalc6Unit.CalcLineInfo(ref mVolDiagramLineInfo);
            l = mVolDiagramLineInfo.length;
            li1 = mVolDiagramLineInfo;
            linecalc6Unit.OffsetLine(ref li1, -mMapDiagramHeight);
            linecalc6Unit.CalcLineInfo(ref li1);
            if (linecalc6Unit.CrossLines(li1, li2, ref pi))
            {
                linecalc6Unit.PointToStationOffset(li1, pi, ref si2);
                linecalc6Unit.PointToStationOffset(li2, pi, ref si1);
                // Only a crossing ahead on li2 (positive station) moves the diagram; otherwise the
                // setback stays 0.
                if (si1.station > 0)
                {
                    station_over_diagram = Math.Max(0, si2.station);
                    station_over_diagram = Math.Min(station_over_diagram, l * 10 / 2);
                }
            }

            // Unsignalized approaches with a nonzero control type replace the crossing result with
            // twice the project's minimum curve radius, under the same cap.
            if (mVolDiagramApproach.mApproachNode is CoreUnsig && mVolDiagramApproach.approachScenario.mApproachUnsigType != 0)
            {
                station_over_diagram = Math.Max(0, SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad * 2);
                station_over_diagram = Math.Min(station_over_diagram, l * 10 / 2);
            }

            // When the right-hand neighbour approach leads to an intersection that is not a bend,
            // and off_offs is under twice the diagram length, the setback grows by 2.5 row
            // heights; a row height of 40 adds 100. Nothing changes when FindNeighborApproachId
            // returns this approach's own id.
            int k = mVolDiagramApproach.mApproachNode.FindNeighborApproachId(mVolDiagramApproach.mApproachId, SIM_LeftRightTypeEnum.SIM_RIGHT);
            if (k != mVolDiagramApproach.mApproachId && net.NetNode(mVolDiagramApproach.mApproachNode.GetAdjacentNodeId(k)).IsIntersectionOrBend() && !net.NetNode(mVolDiagramApproach.mApproachNode.GetAdjacentNodeId(k)).IsBend())
            {
                if (off_offs < mMapDiagramLength * 2)
                {
                    station_over_diagram = (int)Math.Round(Convert.ToDouble(station_over_diagram + VolDiagramTextHeight() * 2.5), MidpointRounding.ToEven);
                }
            }

            // Placement is reset here: offset 0, full scale, and the moved flag cleared, so a
            // manual move is discarded.
            mVolDiagramOffsetDr = 0;
            mVolDiagramSetBackDr = station_over_diagram;
            mVolDiagramScaleDr = 1000;
            mVolDiagramApproach.bvolDiagMoved = false;
            // Space available: the full line length toward a bend, 80% toward an intersection, and
            // the diagram's own length when the source node is neither, which never shrinks it.
            desired_length = l;
            if (!net.NetNode(mVolDiagramApproach.mAppSourceNodeId).IsIntersectionOrBend())
            {
                desired_length = mMapDiagramLength;
            }
            else if (net.NetNode(mVolDiagramApproach.mAppSourceNodeId) is CoreIntersection)
            {
                desired_length = l * 8 / 10;
            }

            // Shrinks only when space is short. The desired length is raised to at least 50, the
            // scale becomes desired × 1000 / length, and the result is floored at 700. For a
            // length of 400, desired 300 gives 750; desired 200 gives 500, which is raised to 700.
            if (desired_length < mMapDiagramLength)
            {
                if (desired_length < 50)
                {
                    desired_length = 50;
                }

                mVolDiagramScaleDr = Math.Max(700, DelphiFunctions.MulDiv(desired_length, 1000, mMapDiagramLength));
            }
        }

        /// <summary>
        /// Signature of the local routine that writes the current strn in one direction's row.
        /// </summary>
        private delegate void DrawVolDiagram_DrawMovementData(DirectionEnum dir);
        // The same drawing as the older copy's DrawVolDiagram (Synchro2 VolDiagramUnit.cs), on the program's names.
        public void DrawVolDiagram(Scene scene, ListNode diagram_layer, ListNode diagram_text_style, ListNode background_layer, bool draw_background)
        {
            // Draws an optional background rectangle, then lane icons in lanes mode or one text
            // row per defined direction in the text modes, then a leader line if the diagram was
            // moved. Rows come from mDirVolDiagramOffset, and all positions from the setback,
            // offset and scale set by the sizing and placement methods.
            StationInfo si = new StationInfo();
            PointInfo pi = new PointInfo(), follow_out = new PointInfo();
            bool left_moved = false, right_moved = false;
            DirectionEnum primed_dir = DirectionEnum.LN_NONE;
            DirectionEnum i;
            DirectionEnum ii;
            int len;
            int lenh;
            int stepsyn;
            int angle_degree = 0;
            string strn = string.Empty;
            PointInfo[] vol_diagram_pts = new PointInfo[4];
            SIM_ProtPermPhaseType ppp;
            SynchroStudioCore.Synchro.Structs.DelayInfo di = new SynchroStudioCore.Synchro.Structs.DelayInfo();
            double dDel = 0;
            SynchroStudioCore.Synchro.Models.SynGreenFlowPattern pGreenFlowPatternForLane;
            CoreNode pNode;
            SynLaneGroup tsLaneGroup;
            HCM2010_AWSC_TWSC_DataPtrs HCM2010Node = null;
            HCM6th_AWSC_TWSC_DataPtrs HCM6thNode = null;
            HCM7th_AWSC_TWSC_DataPtrs HCM7thNode = null;
            HcmTypeCode eHcmType = HcmTypeCode.NON_COMPLIANT;
            int currentLaneCount = 0;

            // Writes strn, which it shares with the caller, at the row of dir. The text starts
            // just past the arrow column and sits at the row middle; the small arrow for dir is
            // drawn there too. Callers set strn first. The ttFlow and HCM cases call this per
            // movement with the movement's own direction; the other cases call it once per group.
            DrawVolDiagram_DrawMovementData DrawMovementData = (dir) =>
            {
                si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + mDirVolDiagramOffset[(int)primed_dir], mVolDiagramScaleDr, 1000);
                si.station = mVolDiagramSetBackDr + DelphiFunctions.MulDiv(ArrowLength() + BorderLength(), mVolDiagramScaleDr, 1000);
                // The text angle is −(line angle) + 90, wrapped by ModulateToBottom with 360.
                // Angles strictly between 90 and 270 are turned by 180 and use alignment 32; all
                // others use 34. This keeps text readable: a wrapped 150 becomes -30 with 32,
                // while 90 stays with 34. The arrow uses the raw line angle kept in angle_hcm.
                angle_degree = linecalc6Unit.LineAngle(mVolDiagramLineInfo);
                int angle_hcm = angle_degree;
                angle_degree = -angle_degree + 90;
                angle_degree = GrapHelpUnitUnit.ModulateToBottom(angle_degree, 360);
                var nAlign = 0;
                if (angle_degree > 90 && angle_degree < 270)
                {
                    nAlign = 32;
                    angle_degree = angle_degree - 180;
                }
                else
                {
                    nAlign = 34;
                }
                si.offset = mVolDiagramOffsetDr - DelphiFunctions.MulDiv(BorderLength() + mDirVolDiagramOffset[(int)dir] + VolDiagramTextHeight() / 2, mVolDiagramScaleDr, 1000);
                linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
                // Text size is 1.1 row heights times the absolute scale over 1000; a row height of
                // 50 at scale 1000 gives 55.
                scene.AddText(diagram_layer, diagram_text_style, -2, pi, angle_degree, strn, DelphiFunctions.MulDiv(VolDiagramTextHeight(), 11 * Math.Abs(mVolDiagramScaleDr), 10000), nAlign, SynchroStudioCore.Common.SynchroColor.Transparent);
                // The arrow receives the row middle as its width argument, so it sits level with
                // the text.
                DrawVolDiagramArrow(scene, (DLayer)diagram_layer, dir, angle_hcm, mDirVolDiagramOffset[(int)dir] + VolDiagramTextHeight() / 2);
                return;
            };

            if (!DiagramActive())
                return;
            // The background polygon covers the whole measured rectangle at the current offset, so
            // it must follow FindSize and placement.
            if (draw_background)
            {
                GetVolDiagramPolygon(mVolDiagramLineInfo, mVolDiagramOffsetDr, ref vol_diagram_pts);
                scene.AddBackgroundPolygon(background_layer, -2, vol_diagram_pts, 4);
            }

            // Lanes mode: len advances by half a lane's span, the lane's icons are drawn at that
            // centre, then the other half is added. Spans of 20 and 30 put the centres at 10 and
            // 35. Non-intersection approaches draw one through icon per main lane.
            if (net.mMapDiagramType == eTextType.ttLanes)
            {
                len = 0;
                stepsyn = linecalc6Unit.LineAngle(mVolDiagramLineInfo);
                if (mVolDiagramApproach.mApproachNode is CoreIntersection)
                {
                    for (i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i++)
                    {
                        tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)i];
                        if (tsLaneGroup != null && tsLaneGroup.mLaneGroupLanesNumber != 0)
                        {
                            for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                            {
                                var at = GraphicsConstants.GetLaneUse(mVolDiagramApproach, i, lenh);
                                var ee = ArrowWidthAndOffset(at).Size / 2;
                                len += ee;
                                for (ii = DirectionEnum.LN_U_TURN; ii <= DirectionEnum.LN_RIGHT_TURN_2; ii++)
                                {
                                    if (at.Contains(ii))
                                    {
                                        DrawArrowPart(scene, (DLayer)diagram_layer, ii, stepsyn, len);
                                    }
                                }
                                len += ee;
                            }
                        }
                    }
                }
                else
                {
                    for (lenh = 0; lenh <= mVolDiagramApproach.mApproachNode.GetLinkMainLanesNumber(mVolDiagramApproach.mApproachId, false) - 1; lenh++)
                    {
                        var at = new SetOf<DirectionEnum> { DirectionEnum.LN_THRU };
                        var ee = ArrowWidthAndOffset(at).Size / 2;
                        len += ee;
                        DrawArrowPart(scene, (DLayer)diagram_layer, DirectionEnum.LN_THRU, stepsyn, len);
                        len += ee;
                    }
                }
            }
            else if (net.mMapDiagramType != eTextType.ttNone)
            {
                // The HCM result data for the selected edition is filled once per draw. eHcmType
                // reports signal, two-way stop, all-way stop or roundabout; NON_COMPLIANT
                // suppresses the HCM rows below.
                pNode = (CoreNode)mVolDiagramApproach.mApproachNode;
                if (new[] { eTextType.ttHCM2010Delay, eTextType.ttHCM2010LOS, eTextType.ttHCM2010VC }.Contains(net.mMapDiagramType))
                {
                    HCM2010Node = GraphicsConstants.FillHCM2010Data(pNode, ref eHcmType);
                }
                if (new[] { eTextType.ttHCM6thDelay, eTextType.ttHCM6thLOS, eTextType.ttHCM6thVC }.Contains(net.mMapDiagramType))
                {
                    HCM6thNode = GraphicsConstants.FillHCM6thData(pNode, ref eHcmType);
                }
                if (new[] { eTextType.ttHCM7thDelay, eTextType.ttHCM7thLOS, eTextType.ttHCM7thVC }.Contains(net.mMapDiagramType))
                {
                    HCM7thNode = GraphicsConstants.FillHCM7thData(pNode, ref eHcmType);
                }
                // Only directions with a row from FindSize and an existing group are drawn. Cases
                // ending in continue draw their own rows; cases ending in break reach the shared
                // DrawMovementData at the bottom.
                for (primed_dir = DirectionEnum.LN_U_TURN; primed_dir <= DirectionEnum.LN_RIGHT_TURN_2; primed_dir++)
                {
                    if (mDirVolDiagramOffset[(int)primed_dir] >= 0 && mVolDiagramApproach.lngrps[(int)primed_dir] != null)
                    {
                        switch (net.mMapDiagramType)
                        {
                            case eTextType.ttVolumes: //VOLUMES;
                                strn = GrapHelpUnitUnit.dStr(mVolDiagramApproach.lngrps[(int)primed_dir].GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH }));
                                break;
                            // For each lane, every movement the lane carries writes the future
                            // adjusted flow of that movement's own group into that movement's row,
                            // so lanes that share a movement write its row again.
                            case eTextType.ttFlow:
                                tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                if (tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber == 0)
                                {
                                    continue;
                                }
                                for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                {
                                    var at = GraphicsConstants.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                    for (ii = DirectionEnum.LN_U_TURN; ii <= DirectionEnum.LN_RIGHT_TURN_2; ii++)
                                    {
                                        if (at.Contains(ii))
                                        {
                                            strn = Convert.ToString(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(mVolDiagramApproach.lngrps[(int)ii]));
                                            DrawMovementData(ii);
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttLanes:
                                strn = string.Empty;
                                break;
                            case eTextType.ttGreen:
                            case eTextType.ttYellow:
                            case eTextType.ttSplit:
                                if (mVolDiagramApproach.mApproachNode is CoreSignal)
                                {
                                    // A fresh green flow pattern is built for the group at
                                    // 50th-percentile actuated timing with minimum recall. Green
                                    // shows its begin pulse, yellow its end pulse and split its
                                    // total volume, each through formatDec10.
                                    pGreenFlowPatternForLane = new SynchroStudioCore.Synchro.Models.SynGreenFlowPattern(SynchroDesktopSession.ProjectModel);
                                    ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).MakeGreenArrayAct(pGreenFlowPatternForLane, SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE, SIM_RecallTypeEnum.MIN_RECALL);
                                    switch (net.mMapDiagramType)
                                    {
                                        case eTextType.ttGreen:
                                            strn = GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindBeginPulse());
                                            break;
                                        case eTextType.ttYellow:
                                            strn = GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindEndPulse());
                                            break;
                                        case eTextType.ttSplit:
                                            strn = GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindFlowPatternTotalVolume());
                                            break;
                                    }
                                    pGreenFlowPatternForLane = null;
                                }
                                break;
                            // Protected phase ids are listed as numbers and permitted ones in
                            // parentheses, joined with commas, and the first character is then
                            // removed. A negative id appends " Free". Protected 2 with permitted 6
                            // gives "2,(6)"; a lone negative id gives " Free", whose leading space
                            // is removed, leaving "Free".
                            case eTextType.ttPhase:
                                if (pNode is CoreSignal)
                                {
                                    tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    strn = string.Empty;
                                    for (ppp = SIM_ProtPermPhaseType.SIM_PROTECTED; ppp <= SIM_ProtPermPhaseType.SIM_PERMITTED; ppp++)
                                    {
                                        for (lenh = 0; lenh <= 3; lenh++)
                                        {
                                            if (tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh] > 0)
                                            {
                                                if (ppp == SIM_ProtPermPhaseType.SIM_PERMITTED)
                                                    strn = strn + ",(" + GrapHelpUnitUnit.dStr(tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh]) + ")";
                                                else
                                                    strn = strn + "," + GrapHelpUnitUnit.dStr(tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh]);
                                            }
                                            if (tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh] < 0)
                                            {
                                                strn += " Free";
                                            }
                                        }
                                    }
                                    if (strn.Length > 0)
                                    {
                                        strn = strn.Remove(0, 1);
                                    }
                                }
                                else if (pNode is CoreUnsig)
                                {
                                    // Unsignalized approaches show their control type: "Stop",
                                    // "Yield", or nothing.
                                    switch (mVolDiagramApproach.approachScenario.mApproachUnsigType)
                                    {
                                        case SIM_UnsigAproachType.UNSIGNAL_STOP:
                                            strn = "Stop";
                                            break;
                                        case SIM_UnsigAproachType.UNSIGNAL_YIELD:
                                            strn = "Yield";
                                            break;
                                        default:
                                            strn = string.Empty;
                                            break;
                                    }
                                }
                                break;
                            // Signal delay is the group's total delay rounded to a whole number;
                            // values outside 0 to below 1000 show "Err". Unsignalized nodes run
                            // the HCM calculation first and show UNS_Delay with one decimal, for
                            // two-way and all-way stop types only.
                            case eTextType.ttDelay:
                                if (pNode is CoreSignal)
                                {
                                    ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    dDel = di.mTotalDelay;
                                    if (dDel >= 0 && dDel < 1000)
                                    {
                                        strn = GrapHelpUnitUnit.dStr((int)Math.Round(dDel, MidpointRounding.ToEven));
                                    }
                                    else
                                    {
                                        strn = "Err";
                                    }
                                }
                                else if (pNode is CoreUnsig)
                                {
                                    SynchroStudioCore.Synchro.Helpers.SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)pNode);
                                    switch (((CoreUnsig)pNode).UNS_IntType)
                                    {
                                        case eUnsigType.u2WayNS:
                                        case eUnsigType.u2WayEW:
                                        case eUnsigType.uAllWay:
                                            dDel = ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).UNS_Delay;
                                            if (dDel >= 0 && dDel < 1000)
                                            {
                                                strn = GrapHelpUnitUnit.FormatFloatE(dDel, 1);
                                            }
                                            else
                                            {
                                                strn = "Err";
                                            }
                                            break;
                                    }

                                }
                                break;
                            // LOS letter from the group's total delay through losStr, with "Err"
                            // outside 0 to below 1000; signals only.
                            case eTextType.ttLOS:
                                if (pNode is CoreSignal)
                                {
                                    ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    dDel = di.mTotalDelay;
                                    if (dDel >= 0 && dDel < 1000)
                                    {
                                        strn = GrapHelpUnitUnit.losStr(dDel);
                                    }
                                    else
                                    {
                                        strn = "Err";
                                    }
                                }
                                break;
                            // For each lane and each movement in it, currentLaneCount restarts at
                            // 0 per lane and counts the movements already shown in that lane. It
                            // is passed as the index GetHCM2010Value hands to the stop-control
                            // helpers.
                            case eTextType.ttHCM2010Delay:
                            case eTextType.ttHCM2010LOS:
                            case eTextType.ttHCM2010VC:
                                tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                {
                                    continue;
                                }
                                for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                {
                                    var at = GraphicsConstants.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                    currentLaneCount = 0;
                                    for (ii = DirectionEnum.LN_U_TURN; ii <= DirectionEnum.LN_RIGHT_TURN_2; ii++)
                                    {
                                        if (at.Contains(ii))
                                        {
                                            strn = GetHCM2010Value(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM2010Node, eHcmType, currentLaneCount);
                                            currentLaneCount++;
                                            DrawMovementData(ii);
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttHCM6thDelay:
                            case eTextType.ttHCM6thLOS:
                            case eTextType.ttHCM6thVC:
                                // Rows are drawn only when eHcmType is not NON_COMPLIANT and the
                                // group has lanes. The per-lane, per-movement layout matches the
                                // 2010 case.
                                if (pNode is SynSignal || eHcmType != HcmTypeCode.NON_COMPLIANT)
                                {
                                    tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                    {
                                        continue;
                                    }
                                    for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                    {
                                        var at = GraphicsConstants.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                        currentLaneCount = 0;
                                        for (ii = DirectionEnum.LN_U_TURN; ii <= DirectionEnum.LN_RIGHT_TURN_2; ii++)
                                        {
                                            if (at.Contains(ii))
                                            {
                                                strn = GetHCM6thValue(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM6thNode, eHcmType, currentLaneCount);
                                                currentLaneCount++;
                                                DrawMovementData(ii);
                                            }
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttHCM7thDelay:
                            case eTextType.ttHCM7thLOS:
                            case eTextType.ttHCM7thVC:
                                if (pNode is SynSignal || eHcmType != HcmTypeCode.NON_COMPLIANT)
                                {
                                    tsLaneGroup = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                    {
                                        continue;
                                    }
                                    for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                    {
                                        var at = GraphicsConstants.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                        currentLaneCount = 0;
                                        for (ii = DirectionEnum.LN_U_TURN; ii <= DirectionEnum.LN_RIGHT_TURN_2; ii++)
                                        {
                                            if (at.Contains(ii))
                                            {
                                                strn = GetHCM7thValue(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM7thNode, eHcmType, currentLaneCount);
                                                currentLaneCount++;
                                                DrawMovementData(ii);
                                            }
                                        }
                                    }
                                }
                                continue;
                            // Signals compute delays, then actuated v/c into di.x; a negative x
                            // shows "Err". When CheckForDefactoLane reports a de facto left or
                            // right lane, its returned value is shown with 2 decimals plus "dl" or
                            // "dr". Otherwise 100·x is rounded, so 0.857 gives 86, and is
                            // formatted with 2 decimals.
                            case eTextType.ttVC:
                                if (mVolDiagramApproach.mApproachNode is CoreSignal)
                                {
                                    ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcVCRatioAct(ref di);
                                    if (di.x >= 0)
                                    {
                                        lenh = ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CheckForDefactoLane(ref left_moved, ref right_moved);
                                        if (left_moved | right_moved)
                                        {
                                            strn = GrapHelpUnitUnit.formatDecL(lenh, 2);
                                            if (left_moved)
                                                strn += "dl";
                                            else
                                                strn += "dr";
                                        }
                                        else
                                        {
                                            strn = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(100 * di.x), MidpointRounding.ToEven), 2);
                                        }
                                    }
                                    else
                                    {
                                        strn = "Err";
                                    }
                                }
                                else if (mVolDiagramApproach.mApproachNode is CoreUnsig)
                                {
                                    // Two-way and all-way stop types show uns_volCap with 2
                                    // decimals when it lies from 0 to below 9999, else "Err".
                                    // uCircle shows the approach's UNS_Vc on the prime direction
                                    // only, marked "*" when UNS_VolCrossing exceeds 1200.
                                    SynchroStudioCore.Synchro.Helpers.SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)pNode);
                                    switch (((CoreUnsig)pNode).UNS_IntType)
                                    {
                                        case eUnsigType.u2WayNS:
                                        case eUnsigType.u2WayEW:
                                        case eUnsigType.uAllWay:
                                            dDel = ((SynLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).uns_volCap;
                                            if (dDel >= 0 && dDel < 9999)
                                            {
                                                strn = GrapHelpUnitUnit.FormatFloatE(dDel, 2);
                                            }
                                            else
                                            {
                                                strn = "Err";
                                            }
                                            break;
                                        case eUnsigType.uCircle:
                                            if (primed_dir == mVolDiagramApproach.FindPrimeDirection())
                                            {
                                                dDel = ((SynApproach)mVolDiagramApproach).UNS_Vc;
                                                strn = GrapHelpUnitUnit.FormatFloatE(dDel, 2);
                                                if (((SynApproach)mVolDiagramApproach).UNS_VolCrossing > 1200)
                                                {
                                                    strn = strn + "*";
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                        // Shared drawing for every case that ended with break, using the strn it
                        // set.
                        DrawMovementData(primed_dir);
                    }
                }
            }

            if (HCM2010Node != null) HCM2010Node = null;
            if (HCM6thNode != null) HCM6thNode = null;
            if (HCM7thNode != null) HCM7thNode = null;

            // show vol. diag. origin for moved diag.
            if (mVolDiagramApproach.bvolDiagMoved)
            {
                si.offset = mVolDiagramOffsetDr;
                si.station = mVolDiagramSetBackDr;
                linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
                si.offset = 0;
                si.station = BorderLength();
                linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref follow_out);
                scene.AddLine(diagram_layer, -2, DelphiFunctions.MulDiv(VolDiagramTextHeight(), mVolDiagramScaleDr, 15000), pi, follow_out);
            }
        }

        /// <summary>
        /// Converts pt to station and offset on the reference line, then undoes setback, offset and
        /// scale (× 1000 / scale) to get local coordinates and checks them against the rectangle.
        /// It then scans directions from last to first for the first defined row whose top lies
        /// strictly above the point. With rows 0, 50 and 100, off = 75 selects the row at 50; off =
        /// 0 matches none and returns false with lg = 0.
        /// </summary>
        public bool HitTest(PointInfo pt, ref DirectionEnum lg)
        {
            bool result = false;
            DirectionEnum dir = 0;
            int off = 0;
            int station_over_diagram = 0;
            StationInfo si = new StationInfo();
            result = false;
            lg = 0;
            if (!DiagramActive())
            {
                return result;
            }

            linecalc6Unit.PointToStationOffset(mVolDiagramLineInfo, pt, ref si);
            station_over_diagram = DelphiFunctions.MulDiv(si.station - mVolDiagramSetBackDr, 1000, mVolDiagramScaleDr) - BorderLength();
            // The offset is negated because rows grow toward negative offsets from
            // mVolDiagramOffsetDr.
            off = DelphiFunctions.MulDiv(-si.offset + mVolDiagramOffsetDr, 1000, mVolDiagramScaleDr) - BorderLength();
            if (station_over_diagram >= 0 && station_over_diagram <= mMapDiagramLength - BorderLength() * 2 && off >= 0 && off <= mMapDiagramHeight - BorderLength() * 2)
            {
                for (dir = DirectionEnum.LN_RIGHT_TURN_2; dir >= DirectionEnum.LN_U_TURN; dir--)
                {
                    if (mDirVolDiagramOffset[(int)dir] >= 0 && off > mDirVolDiagramOffset[(int)dir])
                    {
                        result = true;
                        lg = dir;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the phase label with the same rules as the ttPhase case: protected 4 and 8 give
        /// "4,8". Unsignalized approaches give "Stop" or "Yield"; other types and nodes give an
        /// empty string. FindSize uses it to size the icon-flow width.
        /// </summary>
        private string GetPhaseString(CoreNode node, DirectionEnum direction)
        {
            string result = string.Empty;

            if (node is CoreSignal)
            {
                SynLaneGroup l = (SynLaneGroup)mVolDiagramApproach.lngrps[(int)direction];
                for (var i = SIM_ProtPermPhaseType.SIM_PROTECTED; i <= SIM_ProtPermPhaseType.SIM_PERMITTED; i++)
                {
                    for (int j = 0; j <= 3; j++)
                    {
                        if (l.laneGroupScenario.mControlPhaseIds[(int)i, j] > 0)
                        {
                            if (i == SIM_ProtPermPhaseType.SIM_PERMITTED)
                            {
                                result = result
                                    + ",(" + GrapHelpUnitUnit.dStr(l.laneGroupScenario.mControlPhaseIds[(int)i, j]) + ")";
                            }
                            else
                            {
                                result = result + "," + GrapHelpUnitUnit.dStr(l.laneGroupScenario.mControlPhaseIds[(int)i, j]);
                            }
                        }

                        if (l.laneGroupScenario.mControlPhaseIds[(int)i, j] < 0)
                        {
                            result = result + " Free";
                        }
                    }
                }

                if (result.Length > 0)
                {
                    result = result.Remove(0, 1);
                }
            }
            else if (node is CoreUnsig)
            {
                switch (mVolDiagramApproach.approachScenario.mApproachUnsigType)
                {
                    case SIM_UnsigAproachType.UNSIGNAL_STOP:
                        result = "Stop";
                        break;

                    case SIM_UnsigAproachType.UNSIGNAL_YIELD:
                        result = "Yield";
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the display text for one movement of an HCM 2010 node. It starts as "N/A", which
        /// is also the result for node types the switch does not handle. roundabout and handle
        /// built here are not read before the roundabout branch builds its own.
        /// </summary>
        private string GetHCM2010Value(CoreNode @int, int ApproachId, DirectionEnum Direction, eTextType ValueCode, HCM2010_AWSC_TWSC_DataPtrs handleHCM2010SC, HcmTypeCode eHcmType, int currentLaneCount)
        {
            string result = string.Empty;
            float ControlDelay = 0;
            int nPhase = 0;
            double dVolToCapRat = 0;
            HCM2010_ApproachInformationT tCApp = new HCM2010_ApproachInformationT();
            HCM2010_ApproachInformation currentApproach = new HCM2010_ApproachInformation();
            HCM2010_TWSCSupport handle = new HCM2010_TWSCSupport();
            HCM2010_AWSCSupport handleAWSC = new HCM2010_AWSCSupport();
            HCM2010_Roundabout roundabout = new HCM2010_Roundabout(net);
            result = "N/A";

            handle = new HCM2010_TWSCSupport();
            handleAWSC = new HCM2010_AWSCSupport();
            switch (eHcmType)
            {
                // Signal: nPhase is the NEMA phase of the approach's through movement, and
                // ControlDelay is the approach delay at [1, nPhase]. Delay is capped: when
                // ControlDelay × 10 exceeds HCM2010_MAX_APP_DELAY_TWSC, the cap / 10 is shown with
                // 2 decimals.
                case HcmTypeCode.SIGNAL:
                    nPhase = ((SynSignal)@int).mHCM2010.ApproachMovementToNema(ApproachId, DirectionEnum.LN_THRU);
                    ControlDelay = ((SynSignal)@int).mHCM2010.IntApproachDelay[1, nPhase];
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        if (ControlDelay * 10 > CommonConstants.HCM2010_MAX_APP_DELAY_TWSC)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(CommonConstants.HCM2010_MAX_APP_DELAY_TWSC / 10f, MidpointRounding.AwayFromZero), 2);
                        }
                        else
                        {
                            // The movement delay is scaled by 10 and rounded away from zero before
                            // formatting with 1 decimal; 23.45 becomes 235.
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(((SynSignal)@int).mHCM2010.MovementControlDelay(ApproachId, Direction) * 10), MidpointRounding.AwayFromZero), 1);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM2010LOS))
                    {
                        // LOS shows "F" above the approach delay cap, "N/A" when the movement
                        // delay is exactly 0, and otherwise MovementLOS.
                        if (ControlDelay * 10 > CommonConstants.HCM2010_MAX_APP_DELAY_TWSC)
                        {
                            result = "F";
                        }
                        else if (((SynSignal)@int).mHCM2010.MovementControlDelay(ApproachId, Direction) == 0)
                        {
                            result = "N/A";
                        }
                        else
                        {
                            result = ((SynSignal)@int).mHCM2010.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM2010VC))
                    {
                        // v/c is scaled by 100 and rounded away from zero, so 0.915 gives 92; a
                        // negative ratio leaves "N/A".
                        dVolToCapRat = ((SynSignal)@int).mHCM2010.MovementVolumeToCapacity(ApproachId, Direction);
                        if (dVolToCapRat >= 0)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(dVolToCapRat * 100), MidpointRounding.AwayFromZero), 2);
                        }
                    }

                    break;

                // Two-way stop: the matching approach is found in the TWSC results, and code 0, 1
                // or 2 selects delay, LOS or v/c for the movement at index currentLaneCount.
                case HcmTypeCode.TWSC:
                    tCApp = HCM2010_TWSCSupport.GetCorrespondingApproach(ApproachId, handleHCM2010SC.PointerTWSC);
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        result = HCM2010_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 0, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM2010LOS)
                    {
                        result = HCM2010_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 1, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM2010VC)
                    {
                        result = HCM2010_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 2, @int, ApproachId);
                    }

                    break;

                // All-way stop: the same 0/1/2 codes, looked up by lane index only; Direction is
                // not passed.
                case HcmTypeCode.AWSC:
                    currentApproach = handleAWSC.GetCurrentApproach(@int, ApproachId, handleHCM2010SC.PointerAWSC);
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM2010LOS)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM2010VC)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 2);
                    }

                    break;

                // Roundabout: only the through row gets text; other directions return empty. Legs
                // are recalculated on each call, and a node the roundabout rejects gives an empty
                // string. Values come from the leg at ApproachId, and v/c from that leg's first
                // lane with 3 decimals.
                case HcmTypeCode.ROUND_ABOUT:
                    result = string.Empty;
                    if (Direction == DirectionEnum.LN_THRU)
                    {
                        try
                        {
                            roundabout = new HCM2010_Roundabout(net);
                            if (!roundabout.SetRoundaboutNode(net, @int.mNodeId))
                            {
                                return result;
                            }

                            roundabout.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM2010Delay)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM2010LOS)
                            {
                                result = roundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM2010VC)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        finally
                        {
                            roundabout = null;
                        }
                    }

                    break;
            }


            handleAWSC = null;
            return result;
        }

        /// <summary>
        /// HCM 6th version of GetHCM2010Value. It differs only in LOS for signals and in using the
        /// 6th-edition constants and helpers.
        /// </summary>
        private string GetHCM6thValue(CoreNode @int, int ApproachId, DirectionEnum Direction, eTextType ValueCode, HCM6th_AWSC_TWSC_DataPtrs handleHCM6thSC, HcmTypeCode eHcmType, int currentLaneCount)
        {
            string result = string.Empty;
            float ControlDelay = 0;
            int nPhase = 0;
            int nEffectiveGreen = 0;
            double dVolToCapRat = 0;
            HCM6thApproachInformationT tCApp = new HCM6thApproachInformationT();
            HCM6th_ApproachInformation currentApproach = new HCM6th_ApproachInformation();
            HCM6th_TWSCSupport handle = new HCM6th_TWSCSupport();
            HCM6th_AWSCSupport handleAWSC = new HCM6th_AWSCSupport();
            HCM6th_Roundabout roundabout = new HCM6th_Roundabout(net);
            result = "N/A";

            handle = new HCM6th_TWSCSupport();
            handleAWSC = new HCM6th_AWSCSupport();
            switch (eHcmType)
            {
                case HcmTypeCode.SIGNAL:
                    nPhase = ((SynSignal)@int).mHCM6th.ApproachMovementToNema(ApproachId, DirectionEnum.LN_THRU);
                    // nEffectiveGreen holds the NEMA phase of the displayed movement, not of the
                    // through movement. LOS reads IntCapacityN at it.
                    nEffectiveGreen = ((SynSignal)@int).mHCM6th.ApproachMovementToNema(ApproachId, Direction);
                    ControlDelay = ((SynSignal)@int).mHCM6th.IntApproachDelay[1, nPhase];
                    if (ValueCode == eTextType.ttHCM6thDelay)
                    {
                        if (ControlDelay * 10 > CommonConstants.HCM6th_MAX_APP_DELAY_TWSC)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(CommonConstants.HCM6th_MAX_APP_DELAY_TWSC / 10f, MidpointRounding.AwayFromZero), 2);
                        }
                        else
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(((SynSignal)@int).mHCM6th.MovementControlDelay(ApproachId, Direction) * 10), MidpointRounding.AwayFromZero), 1);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM6thLOS))
                    {
                        // LOS checks zero capacity first, giving "N/A", before applying the
                        // approach delay cap, which gives "F".
                        if (((SynSignal)@int).mHCM6th.IntCapacityN[1, nEffectiveGreen] == 0)
                        {
                            result = "N/A";
                        }
                        else if (ControlDelay * 10 > CommonConstants.HCM6th_MAX_APP_DELAY_TWSC)
                        {
                            result = "F";
                        }
                        else
                        {
                            result = ((SynSignal)@int).mHCM6th.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM6thVC))
                    {
                        dVolToCapRat = ((SynSignal)@int).mHCM6th.MovementVolumeToCapacity(ApproachId, Direction);
                        if (dVolToCapRat >= 0)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(dVolToCapRat * 100), MidpointRounding.AwayFromZero), 2);
                        }
                    }

                    break;

                case HcmTypeCode.TWSC:
                    tCApp = HCM6th_TWSCSupport.GetCorrespondingApproach(ApproachId, handleHCM6thSC.PointerTWSC);
                    if ((ValueCode == eTextType.ttHCM6thDelay))
                    {
                        result = HCM6th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 0, @int, ApproachId);
                    }
                    else if ((ValueCode == eTextType.ttHCM6thLOS))
                    {
                        result = HCM6th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 1, @int, ApproachId);
                    }
                    else if ((ValueCode == eTextType.ttHCM6thVC))
                    {
                        result = HCM6th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 2, @int, ApproachId);
                    }

                    break;

                case HcmTypeCode.AWSC:
                    currentApproach = handleAWSC.GetCurrentApproach(@int, ApproachId, handleHCM6thSC.PointerAWSC);
                    if (ValueCode == eTextType.ttHCM6thDelay)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM6thLOS)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM6thVC)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 2);
                    }

                    break;

                case HcmTypeCode.ROUND_ABOUT:
                    result = string.Empty;
                    if (Direction == DirectionEnum.LN_THRU)
                    {
                        try
                        {
                            roundabout = new HCM6th_Roundabout(net);
                            if (!roundabout.SetRoundaboutNode(net, @int.mNodeId))
                                return result;
                            roundabout.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM6thDelay)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM6thLOS)
                            {
                                result = roundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM6thVC)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        finally
                        {
                            roundabout = null;
                        }
                    }
                    break;
            }

            handleAWSC = null;
            return result;
        }

        /// <summary>
        /// HCM 7th version with the same structure as GetHCM6thValue. The stop-control and
        /// roundabout helpers are created only inside the branches that use them.
        /// </summary>
        private string GetHCM7thValue(CoreNode @int, int ApproachId, DirectionEnum Direction, eTextType ValueCode, HCM7th_AWSC_TWSC_DataPtrs handleHCM7thSC, HcmTypeCode eHcmType, int currentLaneCount)
        {
            string result = string.Empty;
            float ControlDelay = 0;
            int nPhase = 0;
            int nEffectiveGreen = 0;
            double dVolToCapRat = 0;

            result = "N/A";

            switch (eHcmType)
            {
                case HcmTypeCode.SIGNAL:
                    nPhase = ((SynSignal)@int).mHCM7th.ApproachMovementToNema(ApproachId, DirectionEnum.LN_THRU);
                    nEffectiveGreen = ((SynSignal)@int).mHCM7th.ApproachMovementToNema(ApproachId, Direction);
                    ControlDelay = ((SynSignal)@int).mHCM7th.IntApproachDelay[1, nPhase];
                    if (ValueCode == eTextType.ttHCM7thDelay)
                    {
                        if (ControlDelay * 10 > CommonConstants.HCM7th_MAX_APP_DELAY_TWSC)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(CommonConstants.HCM7th_MAX_APP_DELAY_TWSC / 10f, MidpointRounding.AwayFromZero), 2);
                        }
                        else
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(((SynSignal)@int).mHCM7th.MovementControlDelay(ApproachId, Direction) * 10), MidpointRounding.AwayFromZero), 1);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM7thLOS))
                    {
                        // Zero capacity for the movement's phase gives "N/A" before the delay cap
                        // is applied.
                        if (((SynSignal)@int).mHCM7th.IntCapacityN[1, nEffectiveGreen] == 0)
                        {
                            result = "N/A";
                        }
                        else if (ControlDelay * 10 > CommonConstants.HCM7th_MAX_APP_DELAY_TWSC)
                        {
                            result = "F";
                        }
                        else
                        {
                            result = ((SynSignal)@int).mHCM7th.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if ((ValueCode == eTextType.ttHCM7thVC))
                    {
                        dVolToCapRat = ((SynSignal)@int).mHCM7th.MovementVolumeToCapacity(ApproachId, Direction);
                        if (dVolToCapRat >= 0)
                        {
                            result = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(dVolToCapRat * 100), MidpointRounding.AwayFromZero), 2);
                        }
                    }

                    break;

                case HcmTypeCode.TWSC:
                    var tCApp = HCM7th_TWSCSupport.GetCorrespondingApproach(ApproachId, handleHCM7thSC.PointerTWSC);
                    if ((ValueCode == eTextType.ttHCM7thDelay))
                    {
                        result = HCM7th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 0, @int, ApproachId);
                    }
                    else if ((ValueCode == eTextType.ttHCM7thLOS))
                    {
                        result = HCM7th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 1, @int, ApproachId);
                    }
                    else if ((ValueCode == eTextType.ttHCM7thVC))
                    {
                        result = HCM7th_TWSCSupport.GetDataToBeDisplayedForCurrentLaneGroup(tCApp, currentLaneCount, Direction, 2, @int, ApproachId);
                    }

                    break;

                case HcmTypeCode.AWSC:
                    HCM7th_AWSCSupport handleAWSC = new HCM7th_AWSCSupport();
                    var currentApproach = handleAWSC.GetCurrentApproach(@int, ApproachId, handleHCM7thSC.PointerAWSC);
                    if (ValueCode == eTextType.ttHCM7thDelay)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM7thLOS)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM7thVC)
                    {
                        result = handleAWSC.GetDataToBeDisplayedForCurrentLane(currentApproach, currentLaneCount, 2);
                    }

                    break;

                case HcmTypeCode.ROUND_ABOUT:
                    result = string.Empty;
                    if (Direction == DirectionEnum.LN_THRU)
                    {
                        try
                        {
                            // A new roundabout is built and its legs recalculated for each
                            // through-row lookup; a node it rejects returns an empty string.
                            HCM7th_Roundabout roundabout = new HCM7th_Roundabout(net);
                            if (!roundabout.SetRoundaboutNode(net, @int.mNodeId))
                            {
                                return result;
                            }

                            roundabout.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM7thDelay)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM7thLOS)
                            {
                                result = roundabout.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM7thVC)
                            {
                                result = GrapHelpUnitUnit.FormatFloatE((double)roundabout.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception during the roundabout lookup is passed to
                            // PrepareAndRaiseException with this method's name at error level. Any
                            // text already set stays in result.
                            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, $"{nameof(TVolDiagram)}.{nameof(GetHCM7thValue)}", TExceptionLevel.elError, "Main");
                        }
                    }
                    break;
            }

            return result;
        }
    }
}
