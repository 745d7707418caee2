/*
 * Computes a link's per-fleet traffic volumes from its lane groups and neighbouring nodes, places
 * actuated detector calls from the vehicles on its lanes, and writes pedestrian history, link and
 * lane data and statistics to binary output. It also builds geometry for lane shapes, right-turn
 * island outlines and detector highlights. Most methods index mLanes from 0 to
 * mLinkLanesNumberAtExit - 1, so CreateLanes must have filled those slots first. SetVol and the
 * island and upstream lookups read network state through the global gNetManager; SetVol uses its
 * current interval and does nothing when its errorCheck flag is off.
 */
using AdditionalClasses;
using CommonConstants;
using CommonEnumerations;
using DXFUnit;
using ErrorLogFrm;
using GrapHelpUnit;
using LaneCurveUnit;
using LineCalcFloatUnit;
using linecalc6;
using LinkLaneUnit;
using NetManagerUnit;
using NodeSTUnit;
using SignalUnit;
using SimActuateUnit;
using SimCommonRecords;
using SimHistoryUnit;
using SimVehLinkedListUnit;
using SimVehShapesUnit;
using StatsUnit;
using SynchroStudio.Models.V12.Core;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using VehicleUnit;
using static ErrorLogFrm.ErrorLogFrmUnit;
using static AdditionalClasses.DelphiFunctions;
using static SynchroStudio.Models.V12.Core.ApproachUnitUnit;


namespace LinkUnit
{
	public partial class TLink : TVehSortedList, IDisposable
	{
        #region PublicMethods

        /// <summary>
        /// For each fleet from car to truck, rebuilds mVolUp, mVolDown, mVolAdd, mVolAddTop,
        /// mVolDest and mVolTot. Slots 0..6 of mVolDest hold movement volumes, slot 4 carries a
        /// bend's through volume, slot 8 the upstream volume of a non-bend, non-intersection node
        /// and slot 9 the mid-block surplus; mVolTot is always mVolDown plus slots 8 and 9.
        /// </summary>
        public void SetVol()
        {
            eFleet ind;
            StatsUnit.TInterval curIntvl;
            int j = 0, nextIsId, tmp;
            TCNode CurNode, NextNode;

            // Returning here leaves every volume field holding its previous values.
            if (!NetManagerUnit.NetManagerUnitUnit.gNetManager.errorCheck)
            {
                return;
            }

            CurNode = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(mLinkNodeId);
            curIntvl = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetCurIntvl();
            mUseOD = false;

            for (ind = eFleet.FL_CAR; ind <= eFleet.FL_TRUCK; ind++)
            {
                mVolAdd[(int)ind] = 0;
                mVolAddTop[(int)ind] = 0;
                mVolTot[(int)ind] = 0;

                // Clears every destination slot up to 9 so values from an earlier call cannot leak
                // into the totals.
                for (tmp = (int)DirectionEnum.LN_U_TURN; tmp <= 9; tmp++)
                {
                    mVolDest[(int)ind, tmp] = 0;
                }

                mUseOD = false;
                mVolUp[(int)ind] = 0;
                mVolDown[(int)ind] = 0;

                // Intersection case: mVolDown becomes the sum of the lane-group volumes for
                // movements up to slot 6 of this approach.
                if (CurNode is TCIntersection)
                {
                    int nextId = CurNode.GetAdjacentNodeId(mLinkApproachId);
                    NextNode = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(nextId);
                    mVolDown[(int)ind] = 0;

                    for (tmp = (int)DirectionEnum.LN_U_TURN; tmp <= 6; tmp++)
                    {
                        mVolDest[(int)ind, tmp] = 0;
                        if (mLinkApproach.lngrps[tmp] != null)
                        {
                            mVolDest[(int)ind, tmp] = LinkUnitUnit.GetDoctoredVol(mLinkApproach.lngrps[tmp], ind, ref curIntvl);
                            // A movement with volume but no lanes logs the error and marks the
                            // network invalid, yet its volume is still added to mVolDown below.
                            if ((mVolDest[(int)ind, tmp] > 0) && (!DirectionLanesExist((DirectionEnum)tmp)))
                            {
                                ErrorLogFrmUnit.AddErrorLG("Error 500"
                                                 , "Volume for movement but no lanes.", mLinkNodeId, mLinkApproachId, (DirectionEnum)tmp);
                                NetManagerUnit.NetManagerUnitUnit.gNetManager.SetInvalid();
                            }
                            mVolDown[(int)ind] = mVolDown[(int)ind] + mVolDest[(int)ind, tmp];
                        }
                    }

                    // set 7,8,9 to zeros
                    for (tmp = (int)DirectionEnum.LN_MID; tmp <= 9; tmp++)
                    {
                        mVolDest[(int)ind, tmp] = 0;
                    }

                    // mVolAdd starts as PercMidBlock percent of the downstream volume; for
                    // example, down 400 at 10 percent gives 40.
                    if (NextNode.IsIntersectionOrBend())
                    {   // next node is an intersection or a bend
                        mVolUp[(int)ind] = LinkUnitUnit.UpDoctoredVol(CurNode, mLinkApproachId, ind, ref curIntvl);
                        mVolAdd[(int)ind] = MulDiv(mVolDown[(int)ind], mLinkApproach.approachScenario.PercMidBlock, 100);
                        // When the bend chain ahead reaches no intersection, the upstream volume
                        // is forced to down minus add, which makes slot 9 zero below.
                        if (NextNode.IsBend())
                        {
                            nextIsId = CurNode.FindNextIntersection(mLinkApproachId, ref j, true);
                            if ((nextIsId == 0) || !(NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(nextIsId) is TCIntersection))
                            {
                                mVolUp[(int)ind] = mVolDown[(int)ind] - mVolAdd[(int)ind];
                            }
                        }
                        // If upstream cannot supply what leaves after mid-block additions, mVolAdd
                        // grows to cover the gap: up 300, down 400, add 40 gives 300 < 360, so add
                        // becomes 100.
                        if (mVolUp[(int)ind] < (mVolDown[(int)ind] - mVolAdd[(int)ind]))
                        {
                            mVolAdd[(int)ind] = mVolDown[(int)ind] - mVolUp[(int)ind];
                        }
                        // Slot 9 is the upstream surplus: up 300, down 400, add 100 gives 0; up
                        // 500, down 400, add 40 gives 140.
                        mVolDest[(int)ind, 9] = mVolUp[(int)ind] - mVolDown[(int)ind] + mVolAdd[(int)ind];
                    }
                    else
                    {
                        // With no intersection or bend ahead, all downstream volume is treated as
                        // entering at the top of the link.
                        mVolAddTop[(int)ind] = mVolDown[(int)ind];
                    }
                    mVolTot[(int)ind] = mVolDown[(int)ind] + mVolDest[(int)ind, 8]
                        + mVolDest[(int)ind, 9];

                    // Flow splitting by link weights runs only when the approach asks for it,
                    // after the totals for this fleet are set.
                    if (mLinkApproach.bLinkWeights)
                    {
                        CalcVolFlows(ind, curIntvl);
                    }
                }
                else
                {
                    // Non-intersection case: the link carries what arrives from the upstream side.
                    mVolUp[(int)ind] = LinkUnitUnit.UpDoctoredVol(CurNode, mLinkApproachId, ind, ref curIntvl);

                    // For a bend with no intersection ahead, the volume is taken from the
                    // intersection reached along the classic through approach;
                    // FindNextIntersection sets j to that intersection's approach.
                    if (CurNode.IsBend())
                    {
                        // whether the next node is an intersection
                        nextIsId = CurNode.FindNextIntersection(mLinkApproachId, ref j, true);
                        if ((nextIsId == 0) || !(NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(nextIsId) is TCIntersection))
                        {
                            // whether the reverse approach link is the recepter of RT vol
                            int revApprId = CurNode.FindClassicThruApproachId(mLinkApproachId);
                            nextIsId = CurNode.FindNextIntersection(revApprId, ref j, true);
                            if (nextIsId > 0)
                            {
                                NextNode = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(nextIsId);
                                if (NextNode is TCIntersection)
                                {
                                    mVolDown[(int)ind] = 0;
                                    for (tmp = (int)DirectionEnum.LN_U_TURN; tmp <= 6; tmp++)
                                    {
                                        if (NextNode.GetLG(j, (DirectionEnum)tmp) != null)
                                        {
                                            mVolDown[(int)ind] = mVolDown[(int)ind]
                                                                    + LinkUnitUnit.GetDoctoredVol(NextNode.GetLG(j, (DirectionEnum)tmp), ind, ref curIntvl);
                                        }
                                    }
                                    // The summed lane-group volume there is reduced by that
                                    // approach's mid-block share; for example, 500 at 20 percent
                                    // gives 400.
                                    mVolDown[(int)ind] = MulDiv(mVolDown[(int)ind], 100 - NextNode.GetApproach(j).approachScenario.PercMidBlock, 100);

                                    int nextId = CurNode.GetAdjacentNodeId(mLinkApproachId);
                                    NextNode = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(nextId);
                                    // A bend next in line passes the volume on as upstream flow;
                                    // otherwise it becomes top-of-link volume.
                                    if (NextNode.IsBend())
                                    {
                                        mVolUp[(int)ind] = mVolDown[(int)ind];
                                    }
                                    else
                                    {
                                        mVolAddTop[(int)ind] = mVolDown[(int)ind];
                                    }
                                }
                            }
                        }
                    }

                    // For a bend, downstream volume is upstream plus top volume, mirrored in slot
                    // 4; for other nodes mVolDown stays 0 from the reset and only slot 8 is set,
                    // so the total equals the upstream volume.
                    if (CurNode.IsBend()) // down stream has been set.
                    {
                        mVolDown[(int)ind] = mVolUp[(int)ind] + mVolAddTop[(int)ind];
                        mVolDest[(int)ind, 4] = mVolUp[(int)ind] + mVolAddTop[(int)ind];
                    }
                    else
                    {
                        mVolDest[(int)ind, 8] = mVolUp[(int)ind];
                    }
                }
                mVolTot[(int)ind] = mVolDown[(int)ind] + mVolDest[(int)ind, 8]
                            + mVolDest[(int)ind, 9];
            }
        }

        /// <summary>
        /// The exit-side right curb offset is this link's total lane width; when that is 0 it falls
        /// back to the negative of the reverse link's left pocket width. The entry side uses the
        /// reverse link's total width minus its right pocket width, for example 36 - 12 = 24, or 0
        /// when there is no reverse link.
        /// </summary>
        public virtual void SetWidth()
        {
            TLink Link = GetReverseLink();
            mLinkExitRightCurbeOffset = mTotalLanesWidth;

            if ((mTotalLanesWidth == 0) && Link != null)
            {
                mLinkExitRightCurbeOffset = -Link.mLeftPocketWidth;
            }

            if (Link != null)
            {
                mLinkEntryRightCurbeOffset = Link.mTotalLanesWidth - Link.mRightPocketWidth;
            }
            else
            {
                mLinkEntryRightCurbeOffset = 0;
            }
        }

        /// <summary>
        /// Runs only when the owning node is signalized with an actuated controller. Each exit lane
        /// that has detectors and no call yet gets a call for each detector a vehicle covers,
        /// checked in three passes: the lane's downstream remainder, vehicles on the right-turn
        /// island link, and vehicles on this link.
        /// </summary>
        public void UpdateLinkDetectors()
        {
            double tmp_offset;
            TNodePathCurve NodePath;
            TLink TmpLink;
            DirectionEnum LNDi;
            double remain1, remain2, distInLane;
            int extend;
            TVehicle veh;
            int det_ind;
            TActuatedController ActCtrl;
            LaneDetectInfo LDI;
            int FoundRT = 0;

            remain1 = 0;
            remain2 = 0;
            extend = 0;

            if (!(mOwnerTObject is TSignalized))
            {
                return;
            }

            if (!(((TSignalized)(mOwnerTObject)).mSignalController is TActuatedController))
            {
                return;
            }

            ActCtrl = (TActuatedController)((TSignalized)(mOwnerTObject)).mSignalController;
            for (int ind = 0; ind <= mLinkLanesNumberAtExit - 1; ind++)
            {
                LDI = mLanes[ind].mLDI;
                if (LDI.mDetectorsNumber == 0)
                {
                    continue;
                }
                if (ActCtrl.CallsPlaced(LDI))
                {
                    continue;
                }

                // GetDownLaneList fills remain1 and extend; the quick check runs only with a
                // positive remainder and no extension.
                mLanes[ind].GetDownLaneList(0, ref remain1, ref remain2, ref extend, ref FoundRT);
                if (remain1 > 0 && extend == 0)
                {
                    // quick check against first detector
                    tmp_offset = mInputLinkLength - mLanes[ind].mLaneExitToCurveEntryNegativeDist - remain1;
                    if (tmp_offset >= LDI.mDetectors[0].mDetectorPosition)
                    {
                        ActCtrl.PlaceDetectorCall(LDI, 0);
                    }
                }
                // Only the last mRTIslandLanesNumber lane indices feed the island; with 4 exit
                // lanes and 1 island lane, only index 3 qualifies.
                if (mBuiltOutgoingRTIsland && mLinkApproach.mRightChannelType == EIslandSignalType.RightIsland
                                                && ((mLinkLanesNumberAtExit - 1 - ind) < mRTIslandLanesNumber))
                {
                    LNDi = mLinkApproach.FindRightestDirection();
                    TmpLink = NextLinkByDirection(LNDi);
                    for (veh = TmpLink.mFirstVeh; veh != null; veh = veh.mNextVeh)
                    {
                        // update this veh's placed detector calls
                        if (veh.mVehNodePathId >= 0)
                        {
                            NodePath = TmpLink.mLanes[veh.mCurLaneId].mLaneEntryNodePaths[veh.mVehNodePathId];
                            if (NodePath is TNodeRTPathCurve)
                            {
                                // Position of the vehicle's rear measured back from the right-turn
                                // lane stop; it must be positive and reach the first detector to
                                // place a call.
                                tmp_offset = NodePath.mRTLaneStopFromLaneEntry - (veh.mVehLinkDistance - veh.mVehLength);
                                if (tmp_offset > 0 && tmp_offset >= LDI.mDetectors[0].mDetectorPosition)
                                {
                                    ActCtrl.PlaceDetectorCall(LDI, 0);
                                }
                            }
                        }
                        // The break comes after the vehicle is checked, so the first vehicle
                        // beyond mUpNodeToRTIDist is still tested.
                        if (veh.mVehLinkDistance > TmpLink.mUpNodeToRTIDist)
                        {
                            break;
                        }
                    }
                }

                // detector
                veh = mLastVeh;
                while (veh != null)
                {
                    // Distance from the vehicle's front to the lane's exit end, after removing the
                    // part of the input length that lies past the lane's exit.
                    distInLane = mInputLinkLength - mLanes[ind].mLaneExitToCurveEntryNegativeDist
                        - veh.mVehLinkDistance;

                    // Stops once a vehicle lies beyond the far edge of the last detector; this
                    // relies on vehicles reached through mPrevVeh being ever farther from the lane
                    // end.
                    if (distInLane > LDI.mDetectors[LDI.mDetectorsNumber - 1].mDetectorPosition +
                        LDI.mDetectors[LDI.mDetectorsNumber - 1].mDetectorSize)
                    {
                        break;
                    }

                    // A vehicle in the lane to the left with a positive lateral offset is counted
                    // too, since it overlaps this lane.
                    if (veh.mCurLaneId == ind || (veh.mCurLaneId == ind - 1 && veh.mVehLaneOffset > 0))
                    {
                        // where does it need to start at to check a detector
                        tmp_offset = distInLane + veh.mVehLength
                                            + Math.Round(veh.mVehSpeed / 10, MidpointRounding.ToEven);
                        for (det_ind = 0; det_ind <= LDI.mDetectorsNumber - 1; det_ind++)
                        {
                            if ((distInLane <= LDI.mDetectors[det_ind].mDetectorPosition + LDI.mDetectors[det_ind].mDetectorSize)
                                && (tmp_offset >= LDI.mDetectors[det_ind].mDetectorPosition)
                                )
                            {
                                // Once a call is placed for this vehicle, its remaining detectors
                                // are skipped.
                                if (ActCtrl.PlaceDetectorCall(LDI, det_ind))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    veh = veh.mPrevVeh;
                }
            }
        }

        /// <summary>
        /// In 3D mode, writes one record per live pedestrian type and direction, giving each a
        /// persistent id from hist.mCurrentPedId. Otherwise it writes a single aggregated link
        /// record holding the remaining lives, or nothing when all six are zero.
        /// </summary>
        public void WriteLinkHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            TPedInfo pedInfo = new TPedInfo()
            {
                pts = new PointInfoF[2]
            };
            Byte[] b;
            if (b3d)
            {
                for (SIM_PedestrianType ind1 = SIM_PedestrianType.SIM_FIRST_PED; ind1 <= SIM_PedestrianType.SIM_LAST_PED; ind1++)
                {
                    for (SIM_PedestrianDirection ind2 = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; ind2 <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ind2++)
                    {
                        if (mPedestrianRemainLife[(int)ind1, (int)ind2] > 0)
                        {
                            GetPedSlicePosnSpeed(ind1, ind2, ref pedInfo);
                            char fl = 'D';
                            pedInfo.mPedInfoTag = (byte)fl;
                            // Marshal.SizeOf of a double is 8, so the stored size is 4.
                            pedInfo.size = (short)(Marshal.SizeOf(Math.PI) - 4);
                            if (ind1 == SIM_PedestrianType.SIM_LAST_PED)
                            {
                                // The last pedestrian type keeps its own id in row 1; the other
                                // types share row 0 and take a new id only when both rows are
                                // unassigned.
                                if (mLinkPedestrianIndex[1, (int)ind2] == -1)
                                {
                                    ++hist.mCurrentPedId;
                                    mLinkPedestrianIndex[1, (int)ind2] = hist.mCurrentPedId;
                                }
                                pedInfo.id = mLinkPedestrianIndex[1, (int)ind2];
                            }
                            else
                            {
                                if (mLinkPedestrianIndex[0, (int)ind2] == -1
                                    && mLinkPedestrianIndex[1, (int)ind2] == -1)
                                {
                                    ++hist.mCurrentPedId;
                                    mLinkPedestrianIndex[0, (int)ind2] = hist.mCurrentPedId;
                                }
                                pedInfo.id = mLinkPedestrianIndex[0, (int)ind2];
                            }
                            pedInfo.node = (short)mLinkNodeId;
                            b = pedInfo.StructToBytes<TPedInfo>();
                            hist.AddRecord0(b, Marshal.SizeOf(pedInfo));
                        }
                        else
                        {
                            if (ind1 == SIM_PedestrianType.SIM_LAST_PED)
                            {
                                mLinkPedestrianIndex[1, (int)ind2] = -1;
                            }
                            else
                            {
                                // The shared row-0 id is released only when pedestrian types 0 and
                                // 2 have both run out of life in this direction.
                                if (mPedestrianRemainLife[0, (int)ind2] <= 0 && mPedestrianRemainLife[2, (int)ind2] <= 0)
                                {
                                    mLinkPedestrianIndex[0, (int)ind2] = -1;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (mPedestrianRemainLife[0, 0] + mPedestrianRemainLife[1, 0] + mPedestrianRemainLife[2, 0]
                    + mPedestrianRemainLife[0, 1] + mPedestrianRemainLife[1, 1] + mPedestrianRemainLife[2, 1] == 0)
                {
                    return;
                }

                LinkUnitUnit.gPedestrianRecord.node = (short)mLinkNodeId;
                // Convert.ToByte throws OverflowException for approach ids outside 0..255.
                LinkUnitUnit.gPedestrianRecord.link = Convert.ToByte(mLinkApproachId);
                for (SIM_PedestrianType ind1 = SIM_PedestrianType.SIM_FIRST_PED; ind1 <= SIM_PedestrianType.SIM_LAST_PED; ind1++)
                {
                    for (SIM_PedestrianDirection ind2 = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; ind2 <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ind2++)
                    {
                        // Flattens type and direction into one slot; with directions 0 and 1, type
                        // 1 in direction 1 lands in slot 3.
                        LinkUnitUnit.gPedestrianRecord.pedPosns[(int)ind1 * 2 + (int)ind2] = (ushort)mPedestrianRemainLife[(int)ind1, (int)ind2];
                    }
                }
                b = LinkUnitUnit.gPedestrianRecord.StructToBytes<SIM_PedestrianRecord>();
                hist.AddRecord(b, SIM_HistoryRecordType.SIM_PED_LINK_RECORD);
            }
        }

        /// <summary>
        /// Writes a count of 1, the byte length of the field block from mLinkNodeId to endMark,
        /// then that block, then each exit lane's own records. The byte length is computed over the
        /// same field range and arguments as the bytes written after it. When the length is 0, only
        /// the two integers precede the lane records.
        /// </summary>
        public void WriteLinkInfos(FileStream bf)
        {
            int dataLen = 1, i;
            byte[] BArray;

            // Write out general Link records
            // ...1 general data structure with a null pointer
            bf.Write(BitConverter.GetBytes(dataLen), 0, 4);
            // ... number and byte len (data struct follows)
            dataLen = GetByteSize(this.GetType(), 2, "mLinkNodeId", "endMark", 0);
            bf.Write(BitConverter.GetBytes(dataLen), 0, 4);

            if (dataLen > 0)
            {
                BArray = new byte[dataLen];
                WriteByteData(this, BArray, 2, "mLinkNodeId", "endMark");
                // write the data structure
                bf.Write(BArray, 0, dataLen);
            }
            // write out the lane records
            for (i = 0; i <= mLinkLanesNumberAtExit - 1; i++)
            {
                mLanes[i].WriteLinkInfos(bf);
            }
        }

        /// <summary>
        /// Writes statistics in a fixed order: for each direction up to 6, its own stats and then
        /// the stats for changes into it from directions up to 5, followed by per-lane stats. Null
        /// entries are skipped, so the file layout depends on which stats exist.
        /// </summary>
        public void WriteStats(FileStream bf)
        {
            // we write the stat info here
            for (DirectionEnum i = DirectionEnum.LN_U_TURN; (int)i <= 6; i++)
            {
                if (mDirectionsStatInfo[(int)i] != null)
                {
                    mDirectionsStatInfo[(int)i].WriteStatInfo(bf);
                }
                for (DirectionEnum j = DirectionEnum.LN_LEFT_TURN; (int)j <= 5; j++)
                {
                    if (mChangeDirectionsStatInfo[(int)j, (int)i] != null)
                    {
                        mChangeDirectionsStatInfo[(int)j, (int)i].WriteStatInfo(bf);
                    }
                }
            }

            for (int i = 0; i <= mLinkLanesNumberAtExit - 1; i++)
            {
                if (mLanesStatInfo[i] != null)
                {
                    mLanesStatInfo[i].WriteStatInfo(bf);
                }
            }
        }

        public void HighlightDetector(int lnSel, int rowSel, WorldInfo wi)
        {
            LineInfo line;
            int border;
            line = default;

            // The pen is one twentieth of the lane width in output units; a width of 120 with mul
            // and div both 1 gives 6.
            border = Convert.ToInt32(Math.Round((double)mLanes[lnSel].mWidth * wi.mWorldToOutputMul / (wi.mWorldToOutputDiv * 20), MidpointRounding.ToEven));
            wi.mWorldOutputHandle.pen = new Pen(Brushes.Blue, border);
            wi.mWorldOutputHandle.brush = Brushes.Blue;

            if (DetectorLocation(lnSel, mLanes[lnSel].mLDI.mDetectors[rowSel].mDetectorPosition,
                                mLanes[lnSel].mLDI.mDetectors[rowSel].mDetectorSize, ref line))
            {
                // The detector line's coordinates are divided by 10 before drawing.
                line.x1 = line.x1 / 10;
                line.x2 = line.x2 / 10;
                line.y1 = line.y1 / 10;
                line.y2 = line.y2 / 10;
                linecalc6Unit.CalcLineInfo(ref line);
                linecalc6Unit.DrawWorldLine(wi, line);
            }
        }

        #endregion

        #region DelphiProps
        /// <summary>
        /// These properties hand out the arrays themselves, so element changes made by callers
        /// alter the link's data.
        /// </summary>
        public int[] DestApprID
        {
            get => mDestinationApproachIds;
            set => mDestinationApproachIds = value;
        }

        public int[] DestNodeID
        {
            get => mDestinationNodeIds;
            set => mDestinationNodeIds = value;
        }

        public int[] PedEntLnTm
        {
            get => mPedEnterLaneTime;
            set => mPedEnterLaneTime = value;
        }

        public int PedPathLen
        {
            get => mPedestrianPathLength;
            set => mPedestrianPathLength = value;
        }

        public PointInfo[] PedPoints
        {
            get => mPedestrianPnts;
            set => mPedestrianPnts = value;
        }
        #endregion Delphi

        #region ProtectedMethods

        /// <summary>
        /// Returns the station, along the link's draft exit line, where the lane's centre line
        /// crosses this link's stop line; island lanes use the island's start point instead.
        /// Through distUp it gives the matching station on the draft entry line at the upstream
        /// link's stop line, or the downstream station when there is no upstream link.
        /// </summary>
        protected int GetLaneLineStation(int ln, ref int distUp)
        {

            TLink UpLink;
            int upNodeid;
            TLink upLink;
            PointInfo P;
            P = default;
            LineInfo ExitLine, StopLine;
            StationInfo SI0, SI1;ExitLine = default;StopLine = default;SI0 = default;SI1 = default;

            StopLine.p1 = mStopL;
            StopLine.p2 = mStopR;
            linecalc6Unit.CalcLineInfo(ref StopLine);

            GetLaneExitLine(ln, ref ExitLine);
            // Shifting by half the lane width moves the lane's edge line to its centre before
            // intersecting the stop line.
            linecalc6Unit.OffsetLine(ref ExitLine, mLanes[ln].mWidth / 2);

            linecalc6Unit.CrossLines(ExitLine, StopLine, ref P);

            if (mBuiltOutgoingRTIsland && ln >= mLinkLanesNumberAtExit - mRTIslandLanesNumber)
            {
                P = mRTOutStartRightPoint;
            }

            GetLinkDraftExitLine(ref ExitLine);
            linecalc6Unit.PointToStationOffset(ExitLine, P, ref SI0);

            int dist0 = SI0.station;

            TCNode Node = ((TNode)mOwnerTObject).mTCNode;
            upNodeid = Node.GetAdjacentNodeId(mLinkApproachId);
            int upApprid = Node.GetReverseApproachId(mLinkApproachId);
            UpLink = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[upNodeid].GetLink(upApprid);
            if (UpLink != null)
            {
                StopLine.p1 = UpLink.mStopL;
                StopLine.p2 = UpLink.mStopR;
                linecalc6Unit.CalcLineInfo(ref StopLine);

                GetLaneEntryLine(ln, ref ExitLine);
                linecalc6Unit.OffsetLine(ref ExitLine, mLanes[ln].mWidth / 2);
                linecalc6Unit.CrossLines(ExitLine, StopLine, ref P);

                // When the upstream side has an incoming right-turn island, the lanes it covers
                // end at the finish point of the left-neighbour link's island. The lane count
                // comes from this link and the island size from that neighbour.
                if (UpLink.mReverseLinkHasIncomingRTI)
                {
                    int tmpUpApprid
                                = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[upNodeid].mTCNode.FindNeighborApproachId(upApprid,
                                    GrapHelpUnit.SIM_LeftRightTypeEnum.SIM_LEFT);
                    upLink = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[upNodeid].GetLink(tmpUpApprid);
                    if (ln >= (mLinkLanesNumberAtExit - upLink.mRTIslandLanesNumber))
                    {
                        P = upLink.mRTOutFinishRightPoint;
                    }
                }
                GetLinkDraftEntryLine(ref ExitLine);
                linecalc6Unit.PointToStationOffset(ExitLine, P, ref SI1);
                distUp = SI1.station;
                return dist0;
            }
            distUp = SI0.station;
            return dist0;
        }

        /// <summary>
        /// Downstream: median 20, offset 5 and left lanes 12 give 10 + 5 - 12 = 3. Upstream, the +1
        /// rounds odd medians up, so 21 gives 11, before subtracting the upstream offset and the
        /// left pocket.
        /// </summary>
        protected virtual int LeftCurbOffset(int down_or_up)
        {
            int result;
            if (down_or_up == SIM_DOWN_STREAM)
            {
                result = mMedianWidth / 2 + mLinkOffset - mLeftLanesWidth;
            }
            else
            {
                result = (mMedianWidthUp + 1) / 2 - mLinkOffsetUp - mLeftPocketWidth;
            }
            return result;
        }

        protected void AddRTIslandToScene(SIM_Scene img, bool bBack)
        {
            LineInfo ExitLine;
            PointInfo P1, P2;ExitLine = default;P1 = default;P2 = default;

            ExitLine.p1 = mRTRadiusCenterPoint;
            ExitLine.p2 = mRTOutRoadJuncturePoint;
            linecalc6Unit.CalcLineInfo(ref ExitLine);
            // Without a built island nothing is added; a back pass adds only the filled surface,
            // and a front pass draws the curbs.
            if (!mBuiltOutgoingRTIsland)
            {
                return;
            }
            if (bBack)
            {   // make the fill on the back
                MakeRTIslandSurface(img);
                return;
            }
            // The outer curb arc, the two lines meeting at the road juncture point and the inner
            // curb arc go on layer 3, forming the island outline.
            img.AddArc(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3],
                        mRTOutRightCurbRadius, ref mRTRadiusCenterPoint,
                        ref mRTOutFinishRightPoint, ref mRTOutStartRightPoint);

            img.AddLine(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3],
                        ref mRTOutStartLeftPoint, ref mRTOutRoadJuncturePoint);

            img.AddLine(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3],
                        ref mRTOutRoadJuncturePoint, ref mRTOutFinishLeftPoint);

            img.AddArc(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3],
                        mRTOutLeftCurbRadius, ref mRTRadiusCenterPoint,
                        ref mRTOutFinishLeftPoint, ref mRTOutStartLeftPoint);

            if (mRTIslandLanesNumber > 1)
            {
                int iTmp;
                for (int i = 1; i <= mRTIslandLanesNumber - 1; i++)
                {
                    // Each extra island lane gets a divider arc whose radius grows by one lane
                    // width times 10 per lane; radius 300 with width 12 gives 420 for i = 1.
                    iTmp = mRTOutRightCurbRadius
                                + mLinkApproach.lngrps[(int)mLinkApproach.FindRightestDirection()].mLaneWidth * 10 * i;
                    P2 = mRTRadiusCenterPoint;
                    // The arc end points are scaled along the rays from the centre, so a point 300
                    // from the centre moves to 420.
                    P2.x += MulDiv(mRTOutStartRightPoint.x - mRTRadiusCenterPoint.x, iTmp, mRTOutRightCurbRadius);
                    P2.y += MulDiv(mRTOutStartRightPoint.y - mRTRadiusCenterPoint.y, iTmp, mRTOutRightCurbRadius);

                    P1 = mRTRadiusCenterPoint;
                    P1.x += MulDiv(mRTOutFinishRightPoint.x - mRTRadiusCenterPoint.x, iTmp, mRTOutRightCurbRadius);
                    P1.y += MulDiv(mRTOutFinishRightPoint.y - mRTRadiusCenterPoint.y, iTmp, mRTOutRightCurbRadius);

                    img.AddArc(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[2], -2, NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[2],
                                iTmp, ref mRTRadiusCenterPoint,
                                ref P1, ref P2);
                }
            }
        }

        /// <summary>
        /// Frees and rebuilds a lane and a fresh stats object for each exit lane, then frees every
        /// slot above the exit count up to SIM_MAX_LANE_ID. Stale lanes are removed when the lane
        /// count shrinks.
        /// </summary>
        protected void CreateLanes()
        {
            int i;
            for (i = 0; i <= mLinkLanesNumberAtExit - 1; i++)
            {
                FreeAndNil(ref mLanes[i]);

                mLanes[i] = new TLane(((TNode)mOwnerTObject).mTCNode, this, i);
                mLanesStatInfo[i] = new TStatInfo();
            }

            for (i = mLinkLanesNumberAtExit; i <= CommonConstantsUnit.SIM_MAX_LANE_ID; i++)
            {
                FreeAndNil(ref mLanes[i]);
                FreeAndNil(ref mLanesStatInfo[i]);
            }

        }

        /// <summary>
        /// Maps a distance along a lane and a lateral fraction to a point; an out-of-range lane
        /// leaves pnt unchanged.
        /// </summary>
        protected virtual void GetLinkLanePoint(int lane_id, double dist, double posn, ref PointInfo pnt)
        {
            StationInfo SI;SI = default;
            LineInfo LI;
            LI = default;
            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }
            LI.p1 = mLanes[lane_id].mLaneEntryPoint;
            LI.p2 = mLanes[lane_id].mLaneExitPoint;
            linecalc6Unit.CalcLineInfo(ref LI);
            // posn 0 gives minus half the width, 0.5 the centre line and 1 plus half the width;
            // rounding is to even, so 2.5 becomes 2.
            SI
                                .offset
                                    = Convert.ToInt32(Math.Round(Convert.ToDouble(mLanes[lane_id].mWidth
                                                    * (posn - 0.5)), MidpointRounding.ToEven));
            SI.station = Convert.ToInt32(Math.Round(dist, MidpointRounding.ToEven));
            // Distances are given in input length and scaled to drawn length; dist 100 with link
            // length 1200 and input length 1000 gives station 120.
            if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
            {
                SI
                                .station
                                    = Convert.ToInt32(Math.Round(dist * mLinkLength
                                                    / mInputLinkLength, MidpointRounding.ToEven));
            }
            linecalc6Unit.StationOffsetToPoint(LI, SI, ref pnt);
        }

        /// <summary>
        /// Builds a four-point polygon for the lane. The left side runs from the left outline edge
        /// to either the storage start or the right outline edge, and the right side does the same
        /// one lane width over.
        /// </summary>
        protected virtual void MakeLaneShape(SIM_Scene img, int ln, Color clr)
        {
            PointInfo[] Pnt = new PointInfo[4];
            StationInfo SI;SI = default;
            LineInfo LEdge, REdge, Lane;REdge = default;LEdge = default;Lane = default;

            Lane.p1 = mLanes[ln].mLaneEntryPoint;
            Lane.p2 = mLanes[ln].mLaneExitPoint;
            linecalc6Unit.CalcLineInfo(ref Lane);
            LEdge.p1 = mOutlinePnts[8];
            LEdge.p2 = mOutlinePnts[7];
            linecalc6Unit.CalcLineInfo(ref LEdge);
            REdge.p1 = mOutlinePnts[11];
            REdge.p2 = mOutlinePnts[0];
            linecalc6Unit.CalcLineInfo(ref REdge);
            // A zero-length left edge is replaced by a diagonal one lane width long, so the
            // crossing below still has a line to meet.
            if (LEdge.length == 0)
            {
                Lane.p1 = mLanes[ln].mLaneEntryPoint;
                Lane.p2 = mLanes[ln].mLaneExitPoint;
                LEdge.x2 = LEdge.x1 + mLanes[ln].mWidth;
                LEdge.y2 = LEdge.y1 + mLanes[ln].mWidth;
                linecalc6Unit.CalcLineInfo(ref LEdge);
            }
            // The lane's centre line is moved to its left boundary before the first two corners
            // are found.
            linecalc6Unit.OffsetLine(ref Lane, -mLanes[ln].mWidth / 2);
            linecalc6Unit.CrossLines(Lane, LEdge, ref Pnt[0]);
            if (mLanes[ln].mLaneStorageLength > 0)
            {
                // For a pocket lane the far corners sit at the storage start; link length 1000 and
                // storage 300 give station 700.
                SI.station = mLinkLength - mLanes[ln].mLaneStorageLength;
                SI.offset = 0;
                linecalc6Unit.StationOffsetToPoint(Lane, SI, ref Pnt[1]);
            }
            else
            {
                linecalc6Unit.CrossLines(Lane, REdge, ref Pnt[1]);
            }
            // The same line shifted one full width becomes the right boundary for the last two
            // corners.
            linecalc6Unit.OffsetLine(ref Lane, mLanes[ln].mWidth);
            if (mLanes[ln].mLaneStorageLength > 0)
            {
                linecalc6Unit.StationOffsetToPoint(Lane, SI, ref Pnt[2]);
            }
            else
            {
                linecalc6Unit.CrossLines(Lane, REdge, ref Pnt[2]);
            }
            linecalc6Unit.CrossLines(Lane, LEdge, ref Pnt[3]);
            img.AddPolygon(null, ColorToInt(clr), Pnt, 4);
        }

        #endregion Protected

    }
}
