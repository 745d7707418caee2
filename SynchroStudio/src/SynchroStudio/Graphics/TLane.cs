/*
 * Represents one lane of a link. It takes its geometry from the link and builds one path-curve
 * object for each curve id that has path geometry, choosing the subclass by geometry type. It also
 * keeps a short list of at most five downstream vehicles in parallel arrays: AddDownLaneList
 * records a vehicle and replaces the farthest one when the list is full, and GetDownLaneList
 * returns the nearest recorded vehicle ahead of a position.
 */
using System;
using System.Text;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudio.Graphics
{
    public class TLane : IDisposable
    {
        #region Public Variables
        //Repures code starting line: lanes: TLane;****************************
        public TLink mLink;
        public int mLaneId;
        public LaneDetectInfo mLDI;        
        public int mEndMark;    
    
        /// <summary>
        /// Number of valid entries in posDown, spdDown, statDown and DLvehId, from 0 to 5.
        /// </summary>
        public int mDownLaneVehNumber;
        #endregion
        #region Protected Variables
        //**************** Repures code starting line: lanes: TLane;****************************
        public SynchroStudioCore.Models.V12.Geometry.LaneGeometry Geometry { get; set; }
        /// <summary>
        /// Indexed by curve id from 0 to gMaxLaneCurveId; a slot is null when the lane geometry has
        /// no path for that id.
        /// </summary>
        public TNodePathCurve[] mLaneEntryNodePaths = new TNodePathCurve[CommonConstants.gMaxLaneCurveId + 1];
        //Repures code end line: lanes: TLane;****************************
      
        public Double[] posDown = new double[5];
        public Double[] spdDown = new double[5];
        public Int32[] statDown = new int[5];
        public Int32[] DLvehId = new int[5];
        #endregion
        #region Public Constructor
        //======================================================
        public TLane(TNode node, TLink link, int lane_id)
        //==constructor
        {
            mLink = link;
            mLaneId = lane_id;

            // The lane's geometry comes from the link, so mLink must be set first.
            Geometry = mLink.Geometry.GetLane(lane_id);
            for (int icurve = 0; icurve <= CommonConstants.gMaxLaneCurveId; icurve++)
            {
                mLaneEntryNodePaths[icurve] = null;

                var geometry = Geometry.GetNodePath(icurve);
                if (geometry != null)
                {
                    // Roundabout and other path geometry types get their own curve subclasses; any
                    // other geometry gets the base TNodePathCurve.
                    if (geometry is SynchroStudioCore.Models.V12.Geometry.RTPathCurveGeometry)
                    {
                        mLaneEntryNodePaths[icurve] = new TNodeRTPathCurve(this, icurve);
                    }
                    else if (geometry is SynchroStudioCore.Models.V12.Geometry.RoundaboutPathCurveGeometry)
                    {
                        mLaneEntryNodePaths[icurve] = new TCircleNodePathCurve(this, icurve);
                    }
                    else
                    {
                        mLaneEntryNodePaths[icurve] = new TNodePathCurve(this, icurve);
                    }
                }
            }
            // The lane starts with no detectors.
            mLDI.mDetectorsNumber = 0;
        }
        #endregion
        #region Private Dispose


        private bool disposedValue; // To detect redundant calls
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing after the first one.
            if (!disposedValue)
            {
                if (disposing)
                {
                    for (Int32 icurve = 1; icurve <= 9; icurve++)
                    {
                        if (disposing)
                        {
                            for (int curveIndex = 0; curveIndex <= CommonConstants.gMaxLaneCurveId; curveIndex++)
                            {
                                // Dropping the curve references leaves every slot null, so
                                // GetExtendedCurveLength cannot be used afterwards.
                                mLaneEntryNodePaths[curveIndex] = null;
                            }
                        }
                    }// End For
                }// End OF IF
            }
            this.disposedValue = true;
        }
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Public Methods
        //******************Functions******************************
        public int GetExtendedCurveLength(int curve_id)
        {
            // Reads the curve's distance from source lane exit to destination lane entry. The slot
            // for curve_id must hold a curve, because empty slots are null.
            return this.mLaneEntryNodePaths[curve_id].Geometry.SourceLaneExitToDestLaneEntry;
        }
        //======================================================
        public void GetDownLaneList(double pos, ref Double posOut, ref Double spdOut, ref Int32 stat, ref Int32 vehId)
        //==build 26Jan00
        {
            Int32 i, idw;
            Double dw;
            //=========
            if (this.mDownLaneVehNumber == 0)
            {
                // With an empty list, positions and speed are 0 and vehId is -1, which means no
                // vehicle.
                posOut = 0;
                spdOut = 0;
                stat = 0;
                vehId = -1;
                return;
            }  //if!!!
               //======
               //* search=======
            idw = -1;
            // Searches for the smallest recorded position strictly ahead of pos. For example,
            // positions {120, 80, 200} with pos 90 give 120.
            dw = Int32.MaxValue;
            for (i = 0; i <= (this.mDownLaneVehNumber - 1); i++)
            {
                if ((this.posDown[i] > pos) && (this.posDown[i] < dw))
                {
                    idw = i;
                    dw = this.posDown[i];
                }
            }
            if (idw >= 0)
            {
                posOut = this.posDown[idw];
                spdOut = this.spdDown[idw];
                stat = this.statDown[idw];
                vehId = DLvehId[idw];

                return;
            } //if!!!
              //==default: error==========
            posOut = 0;
            spdOut = 0;
            stat = 0;
            vehId = -1;
        }
        //======================================================
        public void AddDownLaneList(Double posOut, Double spdOut, Int32 stat, Int32 vehId)
        //==build 26Jan00
        {
            Int32 i, idx;
            Double dw;
            //=========
            idx = this.mDownLaneVehNumber;
            // When all five slots are used, the entry with the largest position is overwritten.
            // For example, positions {50, 300, 120, 80, 90} replace index 1.
            if (this.mDownLaneVehNumber == 5)
            {
                idx = 0;
                dw = this.posDown[0];
                //*search last position
                for (i = 1; i <= 4; i++)
                {
                    if (this.posDown[i] > dw)
                    {
                        idx = i;
                        dw = this.posDown[i];
                    }
                }
            } //if!!!
            else
            {
                // Otherwise the new entry goes in the next free slot and the count grows.
                this.mDownLaneVehNumber++;
            }
            this.posDown[idx] = posOut;
            this.spdDown[idx] = spdOut;
            this.statDown[idx] = stat;
            this.DLvehId[idx] = vehId;
        }

        //======================================================
        public void WriteLinkInfos(System.IO.FileStream bf)
        //==build 28Aug99
        {
            Int32 n;
            //=========================
            n = 2;// write freeTick information
            // Writes three 4-byte integers in machine byte order: 2, then -1, then the link's node
            // id.
            bf.Write(System.BitConverter.GetBytes(n), 0, 4);

            n = -1; //write free speed in ticks;;; this is negative for the last end link of the network 
            bf.Write(System.BitConverter.GetBytes(n), 0, 4);
            // The last value is the node id of the lane's link.
            n = this.mLink.mLinkNodeId;            //write link id
            bf.Write(System.BitConverter.GetBytes(n), 0, 4);
        }
    }
    #endregion
}
