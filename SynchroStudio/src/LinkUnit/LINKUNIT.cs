/*
 * Draws stop and yield signs and two-way left-turn-lane markings into a scene, places detectors
 * along a lane or along a right-turn island curve, converts lane stations to points, and derives
 * lane counts, storage widths, merge counts and pedestrian crossing times for a link. Most methods
 * read the link's shared state (mLanes, mLinkApproach, the lane-count fields and the owning TNode)
 * and write results into fields or ref arguments. CalcNumlanes sets mLinkMainLanesNumber and the
 * storage and exit lane counts that calcNumMerge, GetLinkStoreWidth, MedianLine and
 * CalculatePedTimes read, so it has to run before them. DetectorLocation hands lanes on an
 * outgoing right-turn island to RTDetectorLocation, which measures along the node path curve
 * instead of along the link.
 */
using AdditionalClasses;
using CommonConstants;
using CommuterLinkUnit;
using DXFUnit;
using GrapHelpUnit;
using linecalc6;
using LineCalcFloatUnit;
using LinkSaFUnit;
using Microsoft.Win32;
using NodeSTUnit;
using PhasingSystemUnit;
using SimVehLinkedListUnit;
using SimVehUnit;
using StaticConstants;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Properties;
using System;
using System.Linq;
using System.Windows.Media;
using TimingUtl;
using TransferBeyondSystemUnit;
using static AdditionalClasses.DelphiFunctions;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;

namespace LinkUnit
{
    public partial class TLink : SimVehLinkedListUnit.TVehSortedList, IDisposable
    {
        /// <summary>
        /// Draws a stop sign when bStop is set, otherwise a yield sign, centred on pt and turned to
        /// the direction of li. A SIM_SceneFile gets an upright sign on a pole sized from
        /// mNetTerrainItemsSizes; any other scene gets a flat sign whose size is gMinCurveRad
        /// scaled by adj.
        /// </summary>
        protected void MakeSign(PointInfo pt, double adj, LineInfo li, bool bStop, SIM_Scene img)
        {
            int i;
            LineInfo tempLine;
            tempLine = default(LineInfo);

            bool tempBool;
            int tempInt;
            double tempDouble;
            PointInfo[] tempPoly = new PointInfo[8], tempPoly2 = new PointInfo[8];

            // Every vertex offset below is divided by li.length, so a zero-length line draws
            // nothing.
            if (li.length == 0)
            {
                return;
            }

            // All sign faces go to layer item 0; only the pole uses layer 12.
            SIM_ListItem tempSIM_ListItem = gNetManager.mLayers[0];

            tempBool = img is SimImageFileUnit.SIM_SceneFile;

            if (tempBool)
            {
                // The pole rises from pt by half of gSignHeight * adjust, and its top,
                // tempLine.p2, becomes the centre of the upright sign face.
                tempLine.p1 = pt;
                tempLine.p2 = tempLine.p1;
                tempLine.p2.z += (int)((gSignHeight * gNetManager.adjust) / 2.0);
                img.AddLine(gNetManager.mLayers[12], -2, (int)(gNetManager.mNetTerrainItemsSizes[12] / 2.0), ref tempLine.p1, ref tempLine.p2);
            }

            if (bStop)
            {
                if (tempBool)
                {
                    // tempInt is the face radius (size entry 13) and i is half the pole width
                    // (size entry 12); the -i*delX and i*delY terms move the face i units against
                    // li's direction, away from the pole centre.
                    tempInt = (int)gNetManager.mNetTerrainItemsSizes[13];
                    i = (int)(gNetManager.mNetTerrainItemsSizes[12] / 2.0);
                    for (int i2 = 0; i2 <= 7; i2++)
                    {
                        // Vertices sit at 22, 67, 112, ... 337 degrees. The sine part offsets
                        // along (delY, -delX), which is horizontal and perpendicular to li, and
                        // the cosine part lowers z, so the octagon stands in a vertical plane
                        // facing along the link.
                        tempDouble = (45.0 * i2 + 22.0) * Math.PI / 180;
                        tempPoly[i2].x = (int)(tempLine.p2.x + Math.Round((-i * li.delX + Math.Sin(tempDouble) * li.delY * tempInt) / li.length, MidpointRounding.ToEven));
                        tempPoly[i2].y = (int)(tempLine.p2.y + Math.Round((i * li.delY - Math.Sin(tempDouble) * li.delX * tempInt) / li.length, MidpointRounding.ToEven));
                        tempPoly[i2].z = (int)(tempLine.p2.z - (int)Math.Round(Math.Cos(tempDouble) * tempInt, MidpointRounding.ToEven));
                    }
                    // The same octagon with its vertex order reversed (0,7,6,...,1) gets the sign
                    // colour, and the original order gets white, so the two faces have opposite
                    // winding.
                    tempPoly2[0] = tempPoly[0];
                    tempPoly2[1] = tempPoly[7];
                    tempPoly2[2] = tempPoly[6];
                    tempPoly2[3] = tempPoly[5];
                    tempPoly2[4] = tempPoly[4];
                    tempPoly2[5] = tempPoly[3];
                    tempPoly2[6] = tempPoly[2];
                    tempPoly2[7] = tempPoly[1];
                    img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 8);
                    img.AddPolygon(tempSIM_ListItem, ColorToInt(Colors.White), tempPoly, 8);
                    return;
                }
                // Flat octagon radius: with gMinCurveRad * adj = 100, tempInt = 70.
                tempInt = (int)Math.Round(Convert.ToDouble(gMinCurveRad * 0.7 * adj), MidpointRounding.ToEven);
                for (int i2 = 0; i2 <= 7; i2++)
                {
                    // (cos·dx + sin·dy, −sin·dx + cos·dy) is li's unit vector turned by minus the
                    // vertex angle, so the octagon keeps the same orientation relative to the link
                    // whatever its heading.
                    tempDouble = (45.0 * i2 + 22.0) * Math.PI / 180;
                    tempPoly[i2].x = (int)(pt.x + Math.Round((Math.Cos(tempDouble) * li.delX + Math.Sin(tempDouble) * li.delY) / li.length * tempInt, MidpointRounding.ToEven));
                    tempPoly[i2].y = (int)(pt.y + Math.Round((-Math.Sin(tempDouble) * li.delX + Math.Cos(tempDouble) * li.delY) / li.length * tempInt, MidpointRounding.ToEven));
                    tempPoly[i2].z = pt.z;
                }
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly, 8);
                return;
            }
            if (tempBool)
            {
                // Upright yield sign: pass 0 fills vertices 0–2 with the full radius and pass 1
                // fills 3–5 with three quarters of it.
                tempInt = (int)gNetManager.mNetTerrainItemsSizes[13];
                i = (int)(gNetManager.mNetTerrainItemsSizes[12] / 2.0);
                for (int jForLoop = 0; jForLoop <= 1; jForLoop++)
                {
                    if (jForLoop == 1)
                    {
                        // Round-half-even on 0.75 × radius: 20 gives 15, 10 gives 8 (7.5 rounds to
                        // the even 8).
                        tempInt = (int)Math.Round(Convert.ToDouble(tempInt * 0.75), MidpointRounding.ToEven);
                    }
                    for (int i2 = 0; i2 <= 2; i2++)
                    {
                        // Angles 60, 180 and 300 degrees. At 180 the cosine is −1, so vertex 1
                        // (and 4) lies a full radius below the centre and the triangle points
                        // down.
                        tempDouble = (60 + 120 * i2) * Math.PI / 180;
                        tempPoly[i2 + 3 * jForLoop].x = (int)(tempLine.p2.x + Math.Round((Math.Sin(tempDouble) * li.delY * tempInt - i * li.delX) / li.length, MidpointRounding.ToEven));
                        tempPoly[i2 + 3 * jForLoop].y = (int)(tempLine.p2.y - Math.Round((Math.Sin(tempDouble) * li.delX * tempInt + i * li.delY) / li.length, MidpointRounding.ToEven));
                        tempPoly[i2 + 3 * jForLoop].z = (int)(tempLine.p2.z + (int)Math.Round(Math.Cos(tempDouble) * tempInt, MidpointRounding.ToEven));
                    }
                }
                // The inner triangle (3,4,5) is filled white.
                tempPoly2[0] = tempPoly[3];
                tempPoly2[1] = tempPoly[4];
                tempPoly2[2] = tempPoly[5];
                img.AddPolygon(tempSIM_ListItem, ColorToInt(Colors.White), tempPoly2, 3);
                // These six coloured triangles each join two vertices of one triangle to one
                // vertex of the other: (0,1,3), (3,1,4), (1,2,4), (4,2,5), (2,0,5), (5,0,3).
                // Together they tile the band between the outer and inner triangles.
                tempPoly2[0] = tempPoly[0];
                tempPoly2[1] = tempPoly[1];
                tempPoly2[2] = tempPoly[3];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                tempPoly2[0] = tempPoly[3];
                tempPoly2[1] = tempPoly[1];
                tempPoly2[2] = tempPoly[4];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                tempPoly2[0] = tempPoly[1];
                tempPoly2[1] = tempPoly[2];
                tempPoly2[2] = tempPoly[4];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                tempPoly2[0] = tempPoly[4];
                tempPoly2[1] = tempPoly[2];
                tempPoly2[2] = tempPoly[5];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                tempPoly2[0] = tempPoly[2];
                tempPoly2[1] = tempPoly[0];
                tempPoly2[2] = tempPoly[5];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                tempPoly2[0] = tempPoly[5];
                tempPoly2[1] = tempPoly[0];
                tempPoly2[2] = tempPoly[3];
                img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly2, 3);
                // The outer triangle is added in white with order 0,2,1, the reverse of its vertex
                // order, giving the opposite face.
                tempPoly2[0] = tempPoly[0];
                tempPoly2[1] = tempPoly[2];
                tempPoly2[2] = tempPoly[1];
                img.AddPolygon(tempSIM_ListItem, ColorToInt(Colors.White), tempPoly2, 3);
                return;
            }
            // Flat yield sign: an outer coloured triangle, then an inner white one, both at the
            // same angles.
            for (int jForLoop = 0; jForLoop <= 1; jForLoop++)
            {
                // With gMinCurveRad * adj = 100 the radii are 80 and then 60.
                tempInt = (int)Math.Round(gMinCurveRad * 0.8 * adj, MidpointRounding.ToEven);
                if (jForLoop == 1)
                {
                    tempInt = (int)Math.Round(gMinCurveRad * 0.6 * adj, MidpointRounding.ToEven);
                }
                for (int i2 = 0; i2 <= 2; i2++)
                {
                    tempDouble = (60 + 120 * i2) * Math.PI / 180;
                    tempPoly[i2].x = (int)(pt.x + Math.Round((Math.Cos(tempDouble) * li.delX + Math.Sin(tempDouble) * li.delY) / li.length * tempInt, MidpointRounding.ToEven));
                    tempPoly[i2].y = (int)(pt.y + Math.Round((-Math.Sin(tempDouble) * li.delX + Math.Cos(tempDouble) * li.delY) / li.length * tempInt, MidpointRounding.ToEven));
                    // The flat yield sign takes its height from li.z1, not from pt.z as the flat
                    // stop sign does.
                    tempPoly[i2].z = li.z1;
                }
                // tempPoly is overwritten on the second pass, so each pass adds its polygon before
                // the next pass rebuilds the array.
                if (jForLoop == 0)
                {
                    img.AddPolygon(tempSIM_ListItem, STOP_YIELD_SIGN_COLOR, tempPoly, 3);
                }
                else
                {
                    img.AddPolygon(tempSIM_ListItem, ColorToInt(Colors.White), tempPoly, 3);
                }
            }
        }
        /// <summary>
        /// Fills li with a detector segment on lane ln from station st to st + size and returns
        /// true, or returns false when no detector can be placed. Both stations are converted to
        /// along-link positions, c and ss, and clamped to the start of a storage lane.
        /// </summary>
        private bool DetectorLocation(int ln, int st, int size, ref LineInfo li)
        {
            bool result = false;
            double c, ss;
            // The negated lane value is added below, which is the same as subtracting
            // mLaneExitToCurveEntryNegativeDist, as GetLanePoint does.
            int LaneExitToCurveEntryNegativeDist = -mLanes[ln].mLaneExitToCurveEntryNegativeDist;

            // result marks a lane that belongs to an outgoing right-turn island.
            if (mBuiltOutgoingRTIsland)
            {
                // The highest mRTIslandLanesNumber lane indices are the island lanes.
                if (ln >= mLinkLanesNumberAtExit - mRTIslandLanesNumber)
                {
                    result = true;
                }

                // Lanes at or above mNotRTOnlyLanesNumber get a detector only when the right
                // channel is user free-flow; any other channel type returns false here.
                if (ln >= mNotRTOnlyLanesNumber)
                {
                    if (mLinkApproach.mRightChannelType != Convert.ToByte(TChannelType.ctUserFreeFlow))
                    {
                        return false;
                    }

                    result = true;
                }
            }

            // An island lane whose station falls before the island curve entry is measured on the
            // curve instead. This check comes before the size == 0 test, so that branch never sees
            // it.
            if (result && (st < -mLanes[ln].mLaneExitToCurveEntryNegativeDist + mLanes[ln].mLaneExitToRTICurveEntryDist) && (mLinkApproach.mRightChannelType == Convert.ToByte(TChannelType.ctUserFreeFlow)))
            {
                return RTDetectorLocation(ln, st, size, ref li);
            }

            if (size == 0)
            {
                return false;
            }

            // c is the detector's downstream end. For a storage lane it may not come before the
            // storage start (mNodeToLinkEntry + mLinkLength − storage length).
            c = mInputLinkLength + LaneExitToCurveEntryNegativeDist - st;
            if ((mLanes[ln].mLaneStorageLength > 0) && (c < mNodeToLinkEntry + mLinkLength - mLanes[ln].mLaneStorageLength))
            {
                c = mNodeToLinkEntry + mLinkLength - mLanes[ln].mLaneStorageLength;
            }

            GetLinkLanePoint(ln, c, 0.5, ref li.p1);

            // ss is the upstream end, size further back, clamped to the same storage start.
            // Example: c = 500, size = 60 gives ss = 440; a storage start of 470 lifts ss to 470,
            // leaving 30.
            ss = mInputLinkLength + LaneExitToCurveEntryNegativeDist - (st + size);
            if (mLanes[ln].mLaneStorageLength > 0)
            {
                ss = Math.Max(ss, mNodeToLinkEntry + mLinkLength - mLanes[ln].mLaneStorageLength);
            }

            // Segments shorter than 10 after clamping are rejected. With c = 500 and a storage
            // start of 495, ss = 495 and the difference of 5 returns false.
            if (c - ss < 10.0)
            {
                return false;
            }

            GetLinkLanePoint(ln, ss, 0.5, ref li.p2);
            // Fills li's derived fields (such as delX, delY and length) from p1 and p2.
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);
            return true;
        }
        /// <summary>
        /// Converts lane station `station` to an along-link distance using the same formula and
        /// storage clamp as DetectorLocation, then writes the lane point at `offset` into pnt.
        /// </summary>
        private bool GetLanePoint(int ln, int station, double offset, ref PointInfo pnt)
        {
            double it = 0.0;
            try
            {
                it = mInputLinkLength - mLanes[ln].mLaneExitToCurveEntryNegativeDist - station;
                if ((mLanes[ln].mLaneStorageLength > 0) && (it < mNodeToLinkEntry + mLinkLength - mLanes[ln].mLaneStorageLength))
                {
                    it = mNodeToLinkEntry + mLinkLength - mLanes[ln].mLaneStorageLength;
                }
                GetLinkLanePoint(ln, it, offset, ref pnt);
            }
            catch (Exception)
            {
            }

            return false;
        }
        /// <summary>
        /// Returns the summed width of the lanes used for left or right storage, or 0 when that
        /// side has no storage length. Each lane group contributes mLaneWidth * 10 for each lane it
        /// gives, until mLeftStorageLanesNum or mRightStorageLanesNum lanes are counted.
        /// </summary>
        private int GetLinkStoreWidth(SIM_LeftRightTypeEnum left_right)
        {
            int result = 0;

            if (mLinkApproach.mStorageLength[(int)left_right] > 0)
            {
                int newsn;
                if (left_right == SIM_LeftRightTypeEnum.LEFT_TURN)
                {
                    newsn = mLeftStorageLanesNum;
                }
                else
                {
                    newsn = mRightStorageLanesNum;
                }

                if (left_right == SIM_LeftRightTypeEnum.LEFT_TURN)
                {
                    // Left storage takes lanes from the U-turn end of the lane groups and right
                    // storage from the RIGHT_TURN_2 end; empty or null groups are skipped.
                    for (DirectionEnum n = DirectionEnum.LN_U_TURN; n <= DirectionEnum.LN_RIGHT_TURN_2; n++)
                    {
                        if ((mLinkApproach.lngrps[(int)n] != null) && (mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber != 0))
                        {
                            // Example with 2 left storage lanes: a 1-lane group of width 12 adds
                            // 120 (1 remaining), then a 3-lane group of width 11 adds 110 ×
                            // min(3,1) = 110. The count drops below zero and the loop stops at
                            // 230.
                            result += mLinkApproach.lngrps[(int)n].mLaneWidth * 10 * Math.Min((int)mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber, newsn);
                            newsn = newsn - mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber;
                            if (newsn <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (DirectionEnum n = DirectionEnum.LN_RIGHT_TURN_2; n >= DirectionEnum.LN_U_TURN; n--)
                    {
                        if ((mLinkApproach.lngrps[(int)n] != null) && (mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber != 0))
                        {
                            result += mLinkApproach.lngrps[(int)n].mLaneWidth * 10 * Math.Min((int)mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber, newsn);
                            newsn = newsn - mLinkApproach.lngrps[(int)n].mLaneGroupLanesNumber;
                            if (newsn <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the lane's movement, preferring LN_THRU, then the directions below it down to
        /// LN_U_TURN, then LN_RIGHT_TURN up to LN_RIGHT_TURN_2. It returns LN_NONE when the lane
        /// has no direction in these ranges.
        /// </summary>
        private DirectionEnum LGForLane(int ln)
        {
            DirectionEnum result = DirectionEnum.LN_NONE;
            result = DirectionEnum.LN_NONE;

            for (DirectionEnum n = DirectionEnum.LN_THRU; n >= DirectionEnum.LN_U_TURN; n--)
            {
                if (mLanes[ln].mLaneDirectionsSet.Contains(n))
                {
                    result = n;
                    return result;
                }
            }

            for (DirectionEnum n = DirectionEnum.LN_RIGHT_TURN; n <= DirectionEnum.LN_RIGHT_TURN_2; n++)
            {
                if (mLanes[ln].mLaneDirectionsSet.Contains(n))
                {
                    result = n;
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// Compares only the left curb heights at the two nodes, and only for exact equality.
        /// </summary>
        private bool LinkIsHorizontal()
        {
            bool result = false;
            if (mLeftCurbAtUpNode.z == mLeftCurbAtDownNode.z)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns the destination approach id of the first movement (in U-turn to RIGHT_TURN_2
        /// order) that has lanes on this link. It returns 0 when there is none, when that movement
        /// is a U-turn, or when another approach's movement crosses it.
        /// </summary>
        private int MedianLine()
        {
            int result = 0;
            if (mLinkLanesNumberAtExit > 0)
            {
                result = 0;
                int i, j, k;
                TNode nn = (TNode)mOwnerTObject;
                TLink tl;

                for (DirectionEnum n = DirectionEnum.LN_U_TURN; n <= DirectionEnum.LN_RIGHT_TURN_2; n++)
                {
                    if (DirectionLanesExist(n))
                    {
                        // At an intersection the destination comes from the lane group; at other
                        // node types it is the node's classic through approach.
                        if (nn.mTCNode is TCIntersection)
                        {
                            result = mLinkApproach.lngrps[(int)n].mDestinationApproachId;
                        }
                        else
                        {
                            result = nn.mTCNode.FindClassicThruApproachId(mLinkApproachId);
                        }
                        // Only the first direction with lanes is examined; if it is the U-turn the
                        // result is 0.
                        if (n != DirectionEnum.LN_U_TURN)
                        {
                            break;
                        }
                        result = 0;
                        break;
                    }
                }

                if (result == 0)
                {
                    return result;
                }

                // i is how many eighths to the left the destination lies from this approach; each
                // other approach k2 and each of its destinations j are measured the same way.
                i = LeftEightsBetweenApproaches(mLinkApproachId, result);
                for (int k2 = 1; k2 <= 7; k2++)
                {
                    k = LeftApproachByEights(mLinkApproachId, k2);
                    tl = nn.mNodeLinks[k];
                    if (tl != null)
                    {
                        for (DirectionEnum n = DirectionEnum.LN_U_TURN; n <= DirectionEnum.LN_RIGHT_TURN_2; n++)
                        {
                            if ((tl.DirectionLanesExist(n)) && (tl.mLinkApproach.lngrps[(int)n] != null))
                            {
                                j = LeftEightsBetweenApproaches(mLinkApproachId, tl.mLinkApproach.lngrps[(int)n].mDestinationApproachId);
                                // A movement from an approach at or before position i that ends at
                                // or after i, or one from beyond i that ends before i, has its
                                // source and destination on opposite sides, and either case clears
                                // the result.
                                if ((k2 <= i) && (j >= i))
                                {
                                    result = 0;
                                }
                                if ((k2 > i) && (j < i))
                                {
                                    result = 0;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// True only when lane_id and path_id index an existing entry path, that path is a
        /// right-turn path curve, and distance is before its right-turn stop. The &amp;&amp; order
        /// keeps each array index in range before it is used.
        /// </summary>
        private bool OnRTI(int lane_id, int path_id, double distance)
        {
            if ((lane_id >= 0) && (lane_id < this.mLinkLanesNumberAtExit) && (path_id >= 0) && (path_id < this.mLanes[lane_id].mLaneEntryCurvesNumber) && (this.mLanes[lane_id].mLaneEntryNodePaths[path_id] is LaneCurveUnit.TNodeRTPathCurve) && (distance < this.mLanes[lane_id].mLaneEntryNodePaths[path_id].mRTLaneStopFromLaneEntry))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the detector segment on the right-turn path curve that leads from lane ln to its
        /// lowest destination lane on the link of the rightmost direction. It returns false when no
        /// destination lane or curve is recorded.
        /// </summary>
        private bool RTDetectorLocation(int ln, int st, int size, ref LineInfo li)
        {
            PointInfoF tempPointInfoF = default(PointInfoF), tempPointInfoF2 = default(PointInfoF);
            double c;
            TLink tl;
            DirectionEnum h = DirectionEnum.LN_NONE;

            h = this.mLinkApproach.FindRightestDirection();
            tl = NextLinkByDirection(h);
            int n = this.mLanes[ln].mMinDestLaneId[(int)h];

            if (n == NO_DESTINATION_LANE_ID)
            {
                return false;
            }

            int n2 = this.mLanes[ln].mDestCurveIds[(int)h, n];

            if (n2 == NO_DESTINATION_CURVE_ID)
            {
                return false;
            }

            LaneCurveUnit.TNodePathCurve tNodePathCurve = tl.mLanes[n].mLaneEntryNodePaths[n2];
            // c is measured back from the curve's right-turn stop: p1 lies st before the stop and
            // p2 lies size further back.
            c = tNodePathCurve.mRTLaneStopFromLaneEntry - st;
            tNodePathCurve.GetCurveUpPoint(c, ref tempPointInfoF, ref tempPointInfoF2);
            LineCalcFloatUnit.LineCalcFloatUnitUnit.IntPoint(tempPointInfoF, ref li.p1);
            c -= size;
            tNodePathCurve.GetCurveUpPoint(c, ref tempPointInfoF, ref tempPointInfoF2);
            LineCalcFloatUnit.LineCalcFloatUnitUnit.IntPoint(tempPointInfoF, ref li.p2);

            // Both ends are lifted one z unit above the curve points.
            li.p1.z++;
            li.p2.z++;
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);
            return true;
        }
        /// <summary>
        /// Draws two-way left-turn-lane markings along pt1–pt2: a solid line offset to one side and
        /// a dashed line offset to the other.
        /// </summary>
        private void addTWLTL(SIM_Scene img, PointInfo pt1, PointInfo pt2)
        {
            int s, i;
            LineInfo cl;
            cl = default(LineInfo);
            StationInfo ss;
            ss = default(StationInfo);
            PointInfo pt, ptt;
            pt = default(PointInfo);
            ptt = default(PointInfo);
            cl.p1 = pt1;
            cl.p2 = pt2;
            linecalc6.linecalc6Unit.CalcLineInfo(ref cl);
            // The offset distance is 15 in a metric network and 5 otherwise.
            if (((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                i = 15;
            }
            else
            {
                i = 5;
            }
            linecalc6.linecalc6Unit.OffsetLine(ref cl, i);
            img.AddLine(gNetManager.mLayers[4], -2, gNetManager.mNetTerrainItemsSizes[4], ref cl.p1, ref cl.p2);
            // Shifting the solid line's position by −2*i puts the dashed line i on the opposite
            // side of the pt1–pt2 segment.
            linecalc6.linecalc6Unit.OffsetLine(ref cl, -i * 2);
            s = 0;
            ss.offset = 0;
            // A dash starts only before length − mDashLength/2 and is cut at the line end, so no
            // dash is shorter than half a dash. Example with dash 20, interval 40: length 100
            // gives dashes 0–20, 40–60 and 80–100, while length 90 stops after 40–60 because 80 is
            // not below 80.
            for (; s < cl.length - mDashLength / 2; s += mDashIntv)
            {
                ss.station = s;
                linecalc6.linecalc6Unit.StationOffsetToPoint(cl, ss, ref pt);
                ss.station = s + mDashLength;
                if (ss.station > cl.length)
                {
                    ss.station = cl.length;
                }
                linecalc6.linecalc6Unit.StationOffsetToPoint(cl, ss, ref ptt);
                img.AddLine(gNetManager.mLayers[4], -2, gNetManager.mNetTerrainItemsSizes[4], ref pt, ref ptt);
            }
        }
        /// <summary>
        /// Sets the main, left storage, right storage and exit lane counts for this link from its
        /// node and approach. Storage counts apply only when that side has a storage length.
        /// </summary>
        private void CalcNumlanes()
        {
            TCNode tcNode = ((TNode)mOwnerTObject).mTCNode;
            mLinkMainLanesNumber = tcNode.GetLinkMainLanesNumber(mLinkApproachId, false);
            if (mLinkApproach.mStorageLength[(int)SIM_LeftRightTypeEnum.LEFT_TURN] > 0)
            {
                mLeftStorageLanesNum = OverridableToInt(mLinkApproach.mFStorageLanes[(int)SIM_LeftRightTypeEnum.LEFT_TURN]);
            }
            else
            {
                mLeftStorageLanesNum = 0;
            }
            if (mLinkApproach.mStorageLength[(int)SIM_LeftRightTypeEnum.RIGHT_TURN] > 0)
            {
                mRightStorageLanesNum = OverridableToInt(mLinkApproach.mFStorageLanes[(int)SIM_LeftRightTypeEnum.RIGHT_TURN]);
            }
            else
            {
                mRightStorageLanesNum = 0;
            }
            mLinkLanesNumberAtExit = mLinkMainLanesNumber + mLeftStorageLanesNum + mRightStorageLanesNum;
            // At an intersection the exit count comes from the approach, and the main lanes are
            // whatever remains after the storage lanes.
            if (tcNode is TCIntersection)
            {
                mLinkLanesNumberAtExit = mLinkApproach.ApproachLanesNumber();
                mLinkMainLanesNumber = mLinkLanesNumberAtExit - mLeftStorageLanesNum - mRightStorageLanesNum;
                // When storage leaves no main lane, right storage shrinks first and then left,
                // each to at most exit − other − 1, and the new values are written back to the
                // approach. Example: exit 3, left 2, right 2 gives right = 0, left = 2, main = 1.
                if (mLinkMainLanesNumber <= 0)
                {
                    if (mRightStorageLanesNum > 0)
                    {
                        mRightStorageLanesNum = Math.Max(0, mLinkLanesNumberAtExit - mLeftStorageLanesNum - 1);
                        OverrideIfChanged(ref mLinkApproach.mFStorageLanes[(int)SIM_LeftRightTypeEnum.RIGHT_TURN], mRightStorageLanesNum);
                    }
                    if (mLeftStorageLanesNum > 0)
                    {
                        mLeftStorageLanesNum = Math.Max(0, mLinkLanesNumberAtExit - mRightStorageLanesNum - 1);
                        OverrideIfChanged(ref mLinkApproach.mFStorageLanes[(int)SIM_LeftRightTypeEnum.LEFT_TURN], mLeftStorageLanesNum);
                    }
                    mLinkMainLanesNumber = mLinkLanesNumberAtExit - mLeftStorageLanesNum - mRightStorageLanesNum;
                }
            }
        }
        /// <summary>
        /// Finds which approach of the far node feeds this link through a right turn, and how many
        /// lanes it adds by merging.
        /// </summary>
        private void calcNumMerge()
        {
            int id, nums;
            DirectionEnum j = DirectionEnum.LN_NONE;
            // Defaults stand when the link has at most one main lane or no reverse approach id.
            mMergeRightAddedLanesNumber = 0;
            mRightestSourceApproachId = 0;
            mRightestSourceLanesNumber = 1;
            if (mLinkMainLanesNumber <= 1)
            {
                return;
            }
            int rln;
            int naid = 0;
            rln = 0;
            TNode na = (TNode)(mOwnerTObject);
            int id2;
            // n2 is the node at the other end of this link and id2 is this link's approach id at
            // n2.
            int nid = na.mTCNode.GetAdjacentNodeId(mLinkApproachId);
            TNode n2 = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[nid];
            id2 = na.mTCNode.GetReverseApproachId(mLinkApproachId);
            if (id2 == 0)
            {
                return;
            }
            // Scans the seven other approaches of n2 for movements that end on id2 and have lanes.
            for (int i = 1; i <= 7; i++)
            {
                id = LeftApproachByEights(id2, i);
                if (n2.mNodeLinks[id] != null)
                {
                    j = n2.mTCNode.GetApproach(id).FindDirectionToApproach(id2);
                    if (j != DirectionEnum.LN_NONE)
                    {
                        nums = n2.mNodeLinks[id].mDirectionsLanesNumber[(int)j];
                        if (nums != 0)
                        {
                            // The first right-turn source found becomes naid; any later right-turn
                            // source and every other movement only raises rln, the largest
                            // competing lane count.
                            if ((j >= DirectionEnum.LN_RIGHT_TURN) && (j <= DirectionEnum.LN_RIGHT_TURN_2))
                            {
                                if (naid == 0)
                                {
                                    naid = id;
                                    mRightestSourceLanesNumber = nums;
                                }
                                else
                                {
                                    rln = Math.Max(rln, nums);
                                }
                            }
                            else
                            {
                                rln = Math.Max(rln, nums);
                            }
                        }
                    }
                }
            }
            // A right-turn source with no other movement feeding the link is not kept.
            if (rln == 0)
            {
                naid = 0;
            }
            mRightestSourceApproachId = naid;
            if (naid > 0)
            {
                j = n2.mTCNode.GetApproach(naid).FindDirectionToApproach(id2);
                // Only a right channel lane group adds lanes. The count is clamped to
                // 0…mRightestSourceLanesNumber; for example, 3 added lanes from a 2-lane source
                // give 2.
                if (n2.mTCNode.mApproachs[naid].LaneGroupIsRightChannel(j))
                {
                    mMergeRightAddedLanesNumber = n2.mTCNode.mApproachs[naid].mRightTurnAddedLanesNumber;
                    if (mMergeRightAddedLanesNumber < 0)
                    {
                        mMergeRightAddedLanesNumber = 0;
                    }
                    if (mMergeRightAddedLanesNumber > mRightestSourceLanesNumber)
                    {
                        mMergeRightAddedLanesNumber = mRightestSourceLanesNumber;
                        return;
                    }
                }
                else
                {
                    mMergeRightAddedLanesNumber = 0;
                }
            }
        }
        /// <summary>
        /// Computes the pedestrian walk duration and, for each lane crossed, the times when a
        /// pedestrian enters and leaves it. Lane widths are mapped in proportion onto
        /// mPedestrianPathLength and divided by gPedSpeed, scaled by 10.
        /// </summary>
        private void CalculatePedTimes()
        {
            TCNode n;
            TNode nn;
            LineInfo oo;
            oo = default(LineInfo);
            TNode nd = (TNode)(mOwnerTObject);
            n = nd.mTCNode;
            nn = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[n.GetAdjacentNodeId(mLinkApproachId)];
            n = nd.mTCNode;
            int id;
            int id2 = n.GetReverseApproachId(mLinkApproachId);
            // on is the link of the far node at the reverse approach, whose up lanes are timed as
            // the reverse direction.
            TLink on = nn.GetLink(id2);
            // The walk duration is at least 1.
            mPedestrianWalkDuration = (int)Math.Round(mPedestrianPathLength / gPedSpeed * 10d, MidpointRounding.ToEven);
            if (mPedestrianWalkDuration <= 0)
            {
                mPedestrianWalkDuration = 1;
            }
            oo.p1 = mRightJuncturePoint;
            oo.p2 = mLeftJuncturePoint;
            linecalc6.linecalc6Unit.CalcLineInfo(ref oo);
            // ll, the juncture-point distance plus half a standard crosswalk, is the divisor of
            // every MulDiv below; 100 replaces a zero.
            int ll = oo.length;
            ll += gCrosswalkStandardWidth / 2;
            if (ll == 0)
            {
                ll = 100;
            }
            // Positions start a quarter crosswalk width in and advance only over the lanes timed.
            id = gCrosswalkStandardWidth / 4;
            for (int lm = mLinkLanesNumberAtExit - 1; lm >= 0; lm--)
            {
                if (mLanes[lm].mLaneIsDown)
                {
                    // The last lane index is entered at time 0.
                    if (lm == mLinkLanesNumberAtExit - 1)
                    {
                        mPedEnterLaneTime[lm] = 0;
                    }
                    else
                    {
                        // Entry and exit times are widened by 10 each way, so consecutive lanes
                        // overlap. Example: ll = 200, path 100, gPedSpeed 5, position 40 before
                        // and 70 after a lane gives entry 40 − 10 = 30 and exit 70 + 10 = 80.
                        mPedEnterLaneTime[lm] = (int)Math.Round(MulDiv(id, mPedestrianPathLength, ll) * 10 / gPedSpeed, MidpointRounding.ToEven) - 10;
                    }
                    id += mLanes[lm].mWidth;
                    mPedExitLaneTime[lm] = (int)Math.Round(MulDiv(id, mPedestrianPathLength, ll) * 10 / gPedSpeed, MidpointRounding.ToEven) + 10;
                }
            }
            // The reverse lanes restart from a quarter width, are indexed by on's lane numbers,
            // and use the same ll and path length.
            id = gCrosswalkStandardWidth / 4;
            if (on != null)
            {
                for (int lm = on.mLinkLanesNumberAtExit - 1; lm >= 0; lm--)
                {
                    if (on.mLanes[lm].mLaneIsUp)
                    {
                        // For the reverse link, time 0 goes to the last lane below the right
                        // storage lanes rather than to the last lane index.
                        if (lm == on.mLinkLanesNumberAtExit - on.mRightStorageLanesNum - 1)
                        {
                            mPedEnterReverceLaneTime[lm] = 0;
                        }
                        else
                        {
                            mPedEnterReverceLaneTime[lm] = (int)Math.Round(MulDiv(id, mPedestrianPathLength, ll) * 10 / gPedSpeed, MidpointRounding.ToEven) - 10;
                        }
                        id += on.mLanes[lm].mWidth;
                        mPedExitReverceLaneTime[lm] = (int)Math.Round(MulDiv(id, mPedestrianPathLength, ll) * 10 / gPedSpeed, MidpointRounding.ToEven) + 10;
                    }
                }
            }
        }
    }
}
