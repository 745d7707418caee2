/*
 * Draws one link's outline and lane markings into a Scene, generates vehicles and pedestrians on
 * the link for each call of AddLinkTraffic, and keeps the link's statistics per direction, per
 * origin-to-direction change and per lane. The statistics live in mDirectionsStatInfo, the
 * mChangeDirectionsStatInfo matrix and mLanesStatInfo, each holding records indexed by the
 * interval number passed in. BeginLinkSimulationInterval can clear these records, then opens an
 * interval and fills in input, upstream and storage volumes and distances. BeginLinkTick opens a
 * tick, AddLinkVehicleStat adds one vehicle's figures, and AverageRuns divides the totals over
 * runs. New vehicles and queued vehicles are held in the base sorted list and in two waiting
 * lists, which ClearLinkVehLists empties together.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using StatsUnit;

namespace SynchroStudio.Graphics
{
	public partial class TLink : TVehSortedList, IDisposable
	{
		/// <summary>
		/// Does nothing unless z equals Geometry.LinkElevation. A link with exit lanes draws either
		/// its filled outline (back pass) or its edge, storage and lane lines. A link with no exit
		/// lanes draws one line along its draft exit line, and only when its reverse link also has
		/// no exit lanes and has the larger mLinkNodeId. For a pair with node ids 1 and 2, only the
		/// link with id 1 passes that test, so the shared line is drawn once.
		/// </summary>
		public virtual void AddLinkToScene(Scene scene, bool bBack, int z)
		{
            // Filled by GetLaneLineStation for each lane and then used as the lowest station a
            // marking may reach.
            int WidthInCm = 0;
            CoreNode coreNode;
            LineInfo line;
            StationInfo line2;
            PointInfo point2 = default(PointInfo);
            PointInfo point3 = default(PointInfo);

            line = default(LineInfo);
            line2 = default(StationInfo);
            point2 = default(PointInfo);
            point3 = default(PointInfo);

            if (z == Geometry.LinkElevation)
            {
                coreNode = mOwnerTObject.mCoreNode;

                int num = coreNode.mNodeId;
                int intType = coreNode.GetIntType(coreNode);
                int objectId = mLinkApproachId;

                // Fills line with the link's draft exit line. The lane loops below offset it by
                // each lane's width in turn and read its length, and the zero-lane branch draws it
                // as is.
                Geometry.GetLinkDraftExitLine(ref line);
                if (Geometry.LinkLanesNumberAtExit > 0)
                {
                    if (bBack)
                    {
                        // The back pass draws only the filled outline polygon and returns, so no
                        // markings go into the back layer.
                        TrianglesHelper.SlicePolygon(Geometry.OutlinePnts, 12, scene, NetManagerHelper.gNetManager.mLayers[1], num, objectId, intType, "Outline Points", -2);
                        return;
                    }
                    
                    // With right storage lanes the right edge is drawn as three segments through
                    // outline points 2, 3, 4 and 5. Without them it is one segment from point 2 to
                    // point 5.
                    if (Geometry.RightStorageLanesNum > 0)
                    {

                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], Geometry.OutlinePnts[2 ], Geometry.OutlinePnts[3]);
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], Geometry.OutlinePnts[3 ], Geometry.OutlinePnts[4]);
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], Geometry.OutlinePnts[4], Geometry.OutlinePnts[5 ]);
                    }
                    else
                    {
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], Geometry.OutlinePnts[ 2 ], Geometry.OutlinePnts[5 ]);
                    }
                    
                    // When the approach has a two-way left-turn lane, the left edge is drawn with
                    // addTWLTL. With left storage it is drawn as two pieces, 9 to 8 and 11 to 10,
                    // leaving out the stretch from 9 to 10.
                    if (mLinkApproach.TWLTL > 0)
                    {
                        if (Geometry.LeftStorageLanesNum > 0)
                        {
                            addTWLTL(scene, Geometry.LeftSidePnts[ 9 ], Geometry.LeftSidePnts[ 8 ]);
                            addTWLTL(scene, Geometry.LeftSidePnts[ 11 ], Geometry.LeftSidePnts[ 10 ]);
                        }
                        else
                        {
                            addTWLTL(scene, Geometry.LeftSidePnts[11 ], Geometry.LeftSidePnts[8 ]);
                        }
                    }
                    else if (Geometry.LeftStorageLanesNum > 0)
                    {
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[4], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], Geometry.LeftSidePnts[8], Geometry.LeftSidePnts[9]);
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[4], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], Geometry.LeftSidePnts[9], Geometry.LeftSidePnts[10]);
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[4], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], Geometry.LeftSidePnts[10], Geometry.LeftSidePnts[11]);
                    }
                    else
                    {
                        scene.AddLine(NetManagerHelper.gNetManager.mLayers[4], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], Geometry.LeftSidePnts[8], Geometry.LeftSidePnts[11]);
                    }

                    int widthSum = 0;
                    linecalc6Unit.OffsetLine(ref line, widthSum);

                    line2.offset = 0;
                    // Left storage lanes get one solid line, from the lane-line station back to
                    // where storage begins. Stations are measured with NodeToLinkEntry included,
                    // so it is subtracted before each GetLinkLanePoint call.
                    for (int i = 0; i <= Geometry.LeftStorageLanesNum - 1; i++)
                    {
                        linecalc6Unit.OffsetLine(ref line, mLanes[i].Geometry.Width);

                        line2.station = GetLaneLineStation(i, ref WidthInCm );
                        			                    
                        GetLinkLanePoint(i, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point2 );


                        // The storage start is chosen by link length. Example: LinkLength 3000,
                        // storage 1500 and mTaper[0] 60 give 1500 + 600 = 2100 < 3000, so the
                        // station is line.length - LinkExitToNode - 1500. A shorter link falls
                        // back to the taper length past the entry, and one no longer than the
                        // taper falls back to half the link.
                        if( Geometry.LinkLength > ( mLanes[i].Geometry.LaneStorageLength + mLinkApproach.mTaper[0 ] * 10 ) )
                        {
                            line2.station = line.length - Geometry.LinkExitToNode - mLanes[i].Geometry.LaneStorageLength;
                        }
                        else if (Geometry.LinkLength > (mLinkApproach.mTaper[0 ] * 10))
                        {
                            line2.station = Geometry.NodeToLinkEntry + (mLinkApproach.mTaper[0 ] * 10);
                        }
                        else
                        {
                            line2.station = Geometry.NodeToLinkEntry + (Geometry.LinkLength / 2);
                        }

                        GetLinkLanePoint( i, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point3 );

                        scene.AddLine( NetManagerHelper.gNetManager.mLayers[2 ], -2, 0, point3, point2 );
                    }
                    // Walks the boundaries between main lanes, one fewer than LinkMainLanesNumber.
                    // With one left storage lane and three main lanes, j runs 1 and 2. With a
                    // single main lane the loop does not run.
                    for (int j = Geometry.LeftStorageLanesNum; j <= ((Geometry.LeftStorageLanesNum + Geometry.LinkMainLanesNumber) - 2); j++)
                    {
                        linecalc6Unit.OffsetLine(ref line, mLanes[j].Geometry.Width);

                        line2.station = GetLaneLineStation(j, ref WidthInCm );

                        GetLinkLanePoint(j, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point2 );

                        // Only at an intersection node is a solid line drawn near the stop. If the
                        // lane-line station is more than endDist above WidthInCm, the line reaches
                        // back to line.length - LinkExitToNode - endDist. Otherwise it runs all
                        // the way down to WidthInCm, which leaves the dashed loop below with
                        // nothing to draw.
                        if (coreNode is CoreIntersection )
                        {
                            if ((line2.station - WidthInCm ) > SynchroDesktopSession.ProjectModel.ProjectParameters.endDist )
                            {
                                line2.station = line.length - Geometry.LinkExitToNode - SynchroDesktopSession.ProjectModel.ProjectParameters.endDist;
                            }
                            else
                            {
                                line2.station = WidthInCm;
                            }

                            GetLinkLanePoint( j, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point3 );

                            scene.AddLine( NetManagerHelper.gNetManager.mLayers[2 ], -2, 0, point3, point2 );
                        }

                        // The first dash starts one dash interval below the current station, which
                        // is the solid line's far end at intersections.
                        line2.station -= SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv;

                        // Each pass draws a dash from station to station + mDashLength, then moves
                        // down by mDashIntv + mDashLength, so dash starts step down by mDashIntv.
                        // Example: start 1700, length 100, interval 300 give dashes 1700–1800,
                        // 1400–1500 and so on until the station falls below WidthInCm. The loop
                        // ends only because mDashIntv is positive.
                        while (line2.station >= WidthInCm )
                        {
                            GetLinkLanePoint(j, (line2.station - Geometry.NodeToLinkEntry), 1, ref point2 );

                            line2.station += SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength;

                            GetLinkLanePoint( j, (line2.station - Geometry.NodeToLinkEntry ), 1, ref point3 );

                            scene.AddLine( NetManagerHelper.gNetManager.mLayers[2 ], -2, 0, point2, point3 );

                            line2.station -= (SynchroDesktopSession.ProjectModel.ProjectParameters.mDashIntv + SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength );
                        }
                    }
                    // Right storage boundaries run from the last main lane up to the
                    // second-to-last exit lane. The storage length comes from lane k + 1, the
                    // storage lane on the right side of the boundary, and the taper from
                    // mTaper[1].
                    for (int k =Geometry.LeftStorageLanesNum + Geometry.LinkMainLanesNumber - 1; k <=Geometry.LinkLanesNumberAtExit - 2; k++)
                    {
                        linecalc6Unit.OffsetLine(ref line, mLanes[k].Geometry.Width);

                        line2.station = GetLaneLineStation(k, ref WidthInCm );

                        GetLinkLanePoint(k, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point2 );

                        if (Geometry.LinkLength > (mLanes[k + 1 ].Geometry.LaneStorageLength + mLinkApproach.mTaper[1 ] * 10 ))
                        {
                            line2.station = line.length - Geometry.LinkExitToNode - mLanes[k + 1 ].Geometry.LaneStorageLength;
                        }
                        else if (Geometry.LinkLength > (mLinkApproach.mTaper[1 ] * 10 ))
                        {
                            // Unlike the left storage case, the two fallbacks here measure from
                            // WidthInCm rather than from NodeToLinkEntry.
                            line2.station = WidthInCm + (mLinkApproach.mTaper[1 ] * 10 );
                        }
                        else
                        {
                            line2.station = WidthInCm + (Geometry.LinkLength / 2 );
                        }

                        GetLinkLanePoint(k, (line2.station - Geometry.NodeToLinkEntry ), 1.0, ref point3 );

                        scene.AddLine( NetManagerHelper.gNetManager.mLayers[2 ], -2, 0, point3, point2 );
                    }
                    return;
                }
                // Reached only for a link with no exit lanes. Here line still holds the unoffset
                // draft exit line.
                TLink reverseLink = GetReverseLink();

                if ( ( reverseLink != null ) 
                    && ( reverseLink.Geometry.LinkLanesNumberAtExit == 0 ) 
                    && ( reverseLink.mLinkNodeId > this.mLinkNodeId ) )
                {
                    if ( bBack )
                    {
                        // In the back pass the line is drawn in layer 1 with width DefWidth * 15
                        // instead of the terrain item size used for the front line.
                        scene.AddLine( NetManagerHelper.gNetManager.mLayers[ 1 ], -2, NetManagerHelper.gNetManager.GetNet().DefWidth * 15, line.p1, line.p2 );
                        return;
                    }

                    scene.AddLine( NetManagerHelper.gNetManager.mLayers[ 4 ], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[ 4 ], line.p1, line.p2 );
                }
            }
        }

        /// <summary>
        /// For each fleet from FL_CAR to FL_HV, may create one vehicle at the top of the link and
        /// one at its middle. Each is created when the fleet's volume beats random36000(), so a
        /// larger volume gives a higher chance per call. The method then updates pedestrian
        /// counters for both crossing directions, may start a new pedestrian, and calls
        /// EnterTraffic.
        /// </summary>
        public void AddLinkTraffic(int interval)
        {
            SIM_PedestrianType laneId;
            TVehicle vehicle;
            SIM_PedestrianDirection directionId;
            
            for( eFleet index = eFleet.FL_CAR; index <= eFleet.FL_HV; index++ )
            {
                if( this.mVolAddTop[ (int)index ] > 0
                    && NetManagerHelper.gNetManager.random36000( ) < this.mVolAddTop[ (int)index ] )
                {
                    // Lane -1 and position 0 correspond to the value AddVehicleToLInk routes to
                    // mWaitingTopVehicles. The speed is GetAdjSpeed() scaled by 10.
                    vehicle = new TVehicle( this.mLinkNodeId, this.mLinkApproachId, -1, (double)( mLinkApproach.GetAdjSpeed( ) * 10 ), 0.0, DirectionEnum.LN_NONE, index );

                    if( vehicle == null )
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError( "memory", "Failure to create vehicle" );
                        return;
                    }

                    // While recording, the vehicle is counted under its second route direction, or
                    // under LN_THRU when that direction is beyond LN_RIGHT_TURN_2. In the change
                    // matrix it is counted with LN_THRU as the origin.
                    if( NetManagerHelper.gNetManager.bRecording )
                    {
                        DirectionEnum directionID;
                        if( vehicle.mVehRouteDirections[ 1 ] <= DirectionEnum.LN_RIGHT_TURN_2)
                        {
                            directionID = vehicle.mVehRouteDirections[ 1 ];
                        }
                        else
                        {
                            directionID = DirectionEnum.LN_THRU;
                        }

                        this.mDirectionsStatInfo[ (int)directionID ].IncrementVehicleNumber( interval, true );
                        this.mChangeDirectionsStatInfo[ (int)DirectionEnum.LN_THRU, (int)directionID ].IncrementVehicleNumber( interval, true );

                        vehicle.mStopped = true;
                    }

                    vehicle.AddToLink( );
                }

                if(this.mVolAdd[ (int)index ] > 0 
                    && NetManagerHelper.gNetManager.random36000( ) < this.mVolAdd[ (int)index ] )
                {
                    // Lane -2 places the vehicle in mWaitingMidVehicles, at half of
                    // InputLinkLength. Apart from that it follows the same steps as the top
                    // source.
                    vehicle = new TVehicle( this.mLinkNodeId, this.mLinkApproachId, -2, (double)( mLinkApproach.GetAdjSpeed( ) * 10 ), Geometry.InputLinkLength / 2.0, DirectionEnum.LN_NONE, index );

                    if( vehicle == null )
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError( "memory", "Failure to create vehicle" );
                        return;
                    }

                    if( NetManagerHelper.gNetManager.bRecording )
                    {
                        DirectionEnum directionID;
                        if( vehicle.mVehRouteDirections[ 1 ] <= DirectionEnum.LN_RIGHT_TURN_2)
                        {
                            directionID = vehicle.mVehRouteDirections[ 1 ];
                        }
                        else
                        {
                            directionID = DirectionEnum.LN_THRU;
                        }

                        this.mDirectionsStatInfo[ (int)directionID].IncrementVehicleNumber( interval, true );
                        this.mChangeDirectionsStatInfo[ (int)DirectionEnum.LN_THRU, (int)directionID ].IncrementVehicleNumber( interval, true );

                        vehicle.mStopped = true;
                    }

                    vehicle.AddToLink( );
                }
            }
            
            // For each direction, the waiting flag is recomputed from scratch. A ready pedestrian
            // with time left is handled only while the approach shows a walk signal.
            for( directionId = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; directionId <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; directionId++ )
            {
                this.mPedestrianIsWaiting[ (int)directionId ] = false;

                if( this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ] > 0
                    && this.mOwnerTObject.LinkPedestrianWalkSignal( this.mLinkApproachId ) )
                {
                    // A ready pedestrian's remaining life moves into the first slot if it is
                    // empty, otherwise into the last slot. If both are taken it is dropped. The
                    // ready slot is cleared in every case.
                    if( this.mPedestrianIsReady[ (int)directionId ] )
                    {
                        if( this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_FIRST_PED, (int)directionId ] == 0 )
                        {
                            this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_FIRST_PED, (int)directionId ] = this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ];
                        }
                        else if( this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_LAST_PED, (int)directionId ] == 0 )
                        {
                            this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_LAST_PED, (int)directionId ] = this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ];
                        }

                        this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ] = 0;
                    }
                    else
                    {
                        this.mPedestrianIsWaiting[ (int)directionId ] = true;
                    }
                }
                
                // Counts down only the slots from SIM_FIRST_PED to SIM_LAST_PED, stopping at zero.
                // The ready slot keeps its value until the walk signal lets it move.
                for( laneId = SIM_PedestrianType.SIM_FIRST_PED; laneId <= SIM_PedestrianType.SIM_LAST_PED; laneId++ )
                {
                    if( this.mPedestrianRemainLife[ (int)laneId, (int)directionId ] > 0 )
                    {
                        --this.mPedestrianRemainLife[ (int)laneId, (int)directionId ];
                    }
                }
            }

            // The parity of the network time picks the single direction that may get a new
            // pedestrian on this call. Even times choose left-to-right and odd times choose
            // right-to-left.
            if( ( NetManagerHelper.gNetManager.NetworkTime() & 1 ) == 0 )
            {
                directionId = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
            }
            else
            {
                directionId = SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT;
            }
            
            // A new ready pedestrian is created only when that direction's ready slot is empty. It
            // gets PedestrianWalkDuration as its remaining life.
            if( this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ] == 0
                && this.mLinkPedestrianNumber > 0
                && NetManagerHelper.gNetManager.random36000() < this.mLinkPedestrianNumber )
            {
                this.mPedestrianRemainLife[ (int)SIM_PedestrianType.SIM_READY_PED, (int)directionId ] = Geometry.PedestrianWalkDuration;
            }
            
            EnterTraffic();
        }
        
        /// <summary>
        /// AddFuelEmm runs first on sti, which is passed by ref, so anything it sets is included in
        /// every following add. The origin used for the change matrix is looked up from
        /// last_link_id through mOrigDirections.
        /// </summary>
        public void AddLinkVehicleStat(int interval, ref TVehStatInfo sti, DirectionEnum direction, int last_link_id, int lane_id)
		{
			StatsInterval.gFuelInfoManager.AddFuelEmm(ref sti, NetManagerHelper.gNetManager.GetNet().mIsMetric);
			mDirectionsStatInfo[ (int)direction].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);

			DirectionEnum other_direction = mOrigDirections[last_link_id];

			mChangeDirectionsStatInfo[(int)other_direction, (int)direction ].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);

			// A negative lane_id, as used for the waiting lists, adds nothing to per-lane
			// statistics.
			if (lane_id >= 0)
			{
				mLanesStatInfo[lane_id].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);
			}
		}
		
		/// <summary>
		/// Vehicles with a lane of zero or more go into the link's own sorted list. Lane -1 goes to
		/// the top waiting list, and any other negative value goes to the mid waiting list.
		/// </summary>
		public void AddVehicleToLInk(int lane, TVehicle veh)
		{
			if (lane >= 0)
			{
				this.Add(veh);
			}
			else if (lane == -1 )
			{
				mWaitingTopVehicles.AddCreateTime(veh);
			}
			else
			{
				mWaitingMidVehicles.AddCreateTime(veh);
			}
		}
		
		
		/// <summary>
		/// Each direction record and each change-matrix entry is averaged only when present. The
		/// change entries are checked on their own, not through their direction record. Lane
		/// records cover only the exit lanes.
		/// </summary>
		public void AverageRuns(int run)
		{
			for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
			{
				if (mDirectionsStatInfo[(int)direction] != null)
				{
					mDirectionsStatInfo[(int)direction ].AverageRuns(run);
				}
				for (DirectionEnum orig_direction = DirectionEnum.LN_LEFT_TURN; orig_direction <= DirectionEnum.LN_RIGHT_TURN; orig_direction++)
				{
					if (mChangeDirectionsStatInfo[ (int)orig_direction, (int)direction ] != null)
					{
						mChangeDirectionsStatInfo[(int)orig_direction, (int)direction ].AverageRuns(run);
					}
				}
			}
			for (int id = 0; id <= Geometry.LinkLanesNumberAtExit - 1; id++)
			{
				if (mLanesStatInfo[ id] != null)
				{
					mLanesStatInfo[ id].AverageRuns(run);
				}
			}
		}

		/// <summary>
		/// With bClear set, records are cleared first, passing interval == 0 to Clear.
		/// Change-matrix entries and lane records are used without null checks here, so every
		/// present direction record needs its LN_LEFT_TURN to LN_RIGHT_TURN change entries, and
		/// every exit lane needs a record.
		/// </summary>
		public void BeginLinkSimulationInterval(int interval, bool bClear)
		{
			double num3;
			int num4 = 0;
			int num = 0;
			int[] numArray = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
			
			if (bClear)
			{
				for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
				{
					if (mDirectionsStatInfo[(int)direction] != null)
					{
						mDirectionsStatInfo[(int)direction ].Clear(interval == 0);
						for (DirectionEnum orig_direction = DirectionEnum.LN_LEFT_TURN; orig_direction <= DirectionEnum.LN_RIGHT_TURN; orig_direction++)
						{
							mChangeDirectionsStatInfo[(int)orig_direction, (int)direction ].Clear(interval == 0);
						}
					}
				}
				for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
				{
					mLanesStatInfo[i].Clear(interval == 0);
				}
			}
			CoreNode oldTNode = mOwnerTObject.mCoreNode;
		
			for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
			{
				if (mDirectionsStatInfo [(int)direction] != null)
				{
					mDirectionsStatInfo[(int)direction ].BeginStatInfoInterval(interval);
					// The input volume sums both mVolDest rows for the direction. For LN_THRU,
					// columns 8 and 9 of both rows are added as well.
					num3 = (mVolDest[0, (int)direction ] + mVolDest[1, (int)direction ]);
					
					if (direction == DirectionEnum.LN_THRU)
					{
						num3 += mVolDest[0, 9] + mVolDest[0, 8] + mVolDest[1, 9] + mVolDest[1, 8];
					}
					
					mDirectionsStatInfo[(int)direction ].mIntvlStatInfoArray[interval].inputVol = num3;
					
					for (DirectionEnum orig_direction = DirectionEnum.LN_LEFT_TURN; orig_direction <= DirectionEnum.LN_RIGHT_TURN; orig_direction++)
					{
						mChangeDirectionsStatInfo[ (int)orig_direction, (int)direction ].BeginStatInfoInterval(interval);
					}
				}
			}
			
			for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
			{
				mLanesStatInfo[ i ].BeginStatInfoInterval(interval);
			}
		
			// The lane volume, distance and storage figures below are filled in only at
			// intersection or bend nodes.
			if (oldTNode.IsIntersectionOrBend() )
			{
				for (int ki = 0; ki <= Geometry.LinkLanesNumberAtExit - 1; ki++)
				{
					numArray[ki] = 0;
		
					for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
					{
						if (mLanes[ki].Geometry.LaneDirectionsSet.Contains(direction) )
						{
							// Each lane takes an equal share of every direction it serves.
							// Example: through 600 split over 2 lanes plus right 100 on 1 lane
							// gives 300 + 100 = 400.
							numArray[ki] += (mVolDest[0, (int)direction ] + mVolDest[1, (int)direction ]) / Geometry.DirectionsLanesNumber[ (int)direction ];
						}
					}
				}
				for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
				{
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].upExternal = false;
					// The lane is marked upstream-external when FindNextIntersection returns 0.
					// The call does not depend on the lane.
					if (oldTNode.FindNextIntersection(mLinkApproachId, ref num4, true) == 0)
					{
						mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].upExternal = true;
					}
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].linkDist = (int)Math.Round(Geometry.InputLinkLength, MidpointRounding.ToEven);

					num = 0;
					
					for (int kk = 0; kk <= mLanes[i].Geometry.LaneEntryCurvesNumber - 1; kk++)
					{
						num += mLanes[ i ].mLaneEntryNodePaths[(kk)].Geometry.SourceLaneExitToDestLaneEntry;
					}
		
					// linkDistPlus adds the average entry-curve length to linkDist. Example: 3000
					// with curves of 400 and 600 gives 3000 + 500 = 3500. With no entry curves it
					// equals linkDist.
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].linkDistPlus = mLanesStatInfo[i].mIntvlStatInfoArray[interval].linkDist;
					if (mLanes[ i ].Geometry.LaneEntryCurvesNumber > 0)
					{
						mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].linkDistPlus = mLanesStatInfo[i].mIntvlStatInfoArray[interval].linkDistPlus + (num / mLanes[i].Geometry.LaneEntryCurvesNumber);
					}
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].upstreamVol = 0.0;
					// Only lanes without storage get an upstream volume: the summed mVolUp and
					// mVolAddTop of both entries, divided by LinkMainLanesNumber with MulDiv when
					// there is more than one main lane.
					if (mLanes[ i ].Geometry.LaneStorageLength == 0)
					{
						if (Geometry.LinkMainLanesNumber > 1)
						{
							mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].upstreamVol = DelphiFunctions.MulDiv(((mVolUp[0 ] + mVolAddTop[0 ]) + mVolUp[1 ]) + mVolAddTop[1 ], 1, Geometry.LinkMainLanesNumber);
						}
						else
						{
							mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].upstreamVol = ((mVolUp[0 ] + mVolAddTop[0 ]) + mVolUp[1 ]) + mVolAddTop[1 ];
						}
					}
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist = 0;
					mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = 0.0;
					if (mLanes[ i ].Geometry.LaneStorageLength > 0)
					{
						mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist = mLanes[i].Geometry.LaneStorageLength;
						
						// A left storage lane takes the volume of the first main lane, or with a
						// single main lane the sum of every lane from there to the right edge.
						// Other storage lanes take the volume of the last main lane, or the sum
						// from lane 0 to it.
						if (i < Geometry.LeftStorageLanesNum)
						{
							if (Geometry.LinkMainLanesNumber > 1)
							{
								mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = numArray[Geometry.LeftStorageLanesNum];
							}
							else
							{
								for (int kk = Geometry.LeftStorageLanesNum; kk <= Geometry.LinkLanesNumberAtExit - 1; kk++)
								{
									mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeVol + numArray[kk];
								}
							}
						}
						else if (Geometry.LinkMainLanesNumber > 1)
						{
							mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = numArray[(Geometry.LinkLanesNumberAtExit - Geometry.RightStorageLanesNum) - 1];
						}
						else
						{
							for (int kk = 0; kk <= (Geometry.LinkLanesNumberAtExit - Geometry.RightStorageLanesNum) - 1; kk++)
							{
								mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeVol + numArray[kk];
							}
						}
					}
					else
					{
						// A lane without storage borrows the storage length and storage lane
						// volumes of a neighbouring storage lane. When storage lies on both sides,
						// it keeps the shorter length and adds both sides' volumes.
						if ((i > 0) && (mLanes[(i - 1)].Geometry.LaneStorageLength > 0))
						{
							mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist = mLanes[i - 1].Geometry.LaneStorageLength;
							for (int kk = 0; kk <= Geometry.LeftStorageLanesNum - 1; kk++)
							{
								mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeVol + numArray[kk];
							}
						}
						if ((i < (Geometry.LinkLanesNumberAtExit - 1)) && (mLanes[i + 1].Geometry.LaneStorageLength > 0))
						{
							if ((mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist == 0) || (mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeDist > mLanes[i + 1].Geometry.LaneStorageLength))
							{
								mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist = mLanes[i + 1].Geometry.LaneStorageLength;
							}
							for (int kk = (Geometry.LinkLanesNumberAtExit - Geometry.RightStorageLanesNum); kk <= Geometry.LinkLanesNumberAtExit - 1; kk++)
							{
								mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeVol = mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeVol + numArray[kk];
							}
						}
					}

					// The storage distance is capped at the rounded link length.
					if (mLanesStatInfo[i].mIntvlStatInfoArray[interval].linkDist < mLanesStatInfo[i].mIntvlStatInfoArray[interval].storeDist)
					{
						mLanesStatInfo[ i ].mIntvlStatInfoArray[interval].storeDist = mLanesStatInfo[i].mIntvlStatInfoArray[interval].linkDist;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Opens a tick on the same records that BeginLinkSimulationInterval opens for the
		/// interval. Change-matrix entries are touched only under a present direction record.
		/// </summary>
		public void BeginLinkTick(int interval)
		{
			for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
			{
				if (mDirectionsStatInfo[ (int)direction] != null)
				{
					mDirectionsStatInfo[(int)direction].BeginStatInfoTick(interval);
					for (DirectionEnum orig_direction = DirectionEnum.LN_LEFT_TURN; orig_direction <= DirectionEnum.LN_RIGHT_TURN; orig_direction++)
					{
						mChangeDirectionsStatInfo[(int)orig_direction, (int)direction ].BeginStatInfoTick(interval);
					}
				}
			}
			for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
			{
				mLanesStatInfo[i].BeginStatInfoTick(interval);
			}
		}

        /// <summary>
        /// Resets every exit lane's detector info to five empty slots, a zero count and switch
        /// phase 0. BLANK_PHASE_IDS_BLOCK is cloned so that no lane shares the array with it.
        /// </summary>
        public void clearDetectorInfo()
        {
            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                mLanes[i].mLDI.mDetectors = new DetectInfo[5];
                mLanes[i].mLDI.mDetectorsNumber = 0;
                mLanes[i].mLDI.mDetectorExtendPhases = (int[])ApproachUnitUnit.BLANK_PHASE_IDS_BLOCK.Clone();
                mLanes[i].mLDI.mDetectorSwitchPhase = 0;
            }
        }
		
		public void ClearDownLaneList()
		{
			for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
			{
				mLanes[ i ].mDownLaneVehNumber = 0;
			}
		}
		
		/// <summary>
		/// Empties the same three lists that AddVehicleToLInk fills.
		/// </summary>
		public void ClearLinkVehLists()
		{
			base.ClearVehList();
			mWaitingTopVehicles.ClearVehList();
			mWaitingMidVehicles.ClearVehList();
			return;
		}

		/// <summary>
		/// Zeroes every pedestrian slot, ready slot included, for both directions. The waiting and
		/// ready flags are left as they are.
		/// </summary>
		public void ClearPeds()
		{
			for (SIM_PedestrianType lane = SIM_PedestrianType.SIM_FIRST_PED; lane <= SIM_PedestrianType.SIM_READY_PED; lane++)
			{
				for (SIM_PedestrianDirection direction = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; direction <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; direction++)
				{
					mPedestrianRemainLife[ (int)lane, (int)direction ] = 0;
				}
			}
		}
	}
}
