using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using System;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// Per-approach scratch buffers for flow calculations. Several arrays are reused for different
    /// purposes, as described on tempDepart.
    /// </summary>
    public class SynApproachsModel: IDisposable
    {
        #region fields

        private bool _disposedValue;

        #endregion fields

        #region properties
        public SynGreenFlowPattern gTempGreenFlowPattern { get; set; }

        public SynGreenFlowPattern gTotGreenFlowPattern { get; set; }

        public TFlowPattern gTempArriveFlowPattern { get; set; }


        /// <summary> 
        /// tempDepart is too big to do di := everything to tempDepart.mv[], so only parts are called out 
        /// and some of the flow arrays are being reused for other purposes for computational purposes, 
        /// either in sim, capacity, or perm phasing.  This is done to save about 40kb (480*3 per direction) 
        /// per approach.  since gTempArriveFlowPattern is used as an intermediate calc'n storage 
        /// pass1 of Capacity record where intermediate data is stored 
        /// 0 result (becomes maxorder), 
        /// 1 pprec, 
        /// 2 str, 
        /// 3 lvRatio 
        /// 4 startTime, 
        /// 5 endtime, 
        /// 6 frac of cycle 
        /// 7 TE state. 
        /// sim's 0 & 1 are now a Boolean for changed and # of changes 
        /// gTotGreenFlowPattern is the phase level.  used at save time to write phase effective greens and phase. 
        /// gTempArriveFlowPattern is used as an intermediate calc'n storage pass1/2 for max green. 
        /// </summary> 
        /// tempTempArrive is also overloaded into ETACalc and used to store effective 
        /// green and effective cycle 
        /// ADore->bigGreenFlow, ADore->things used for max/ped recall... ped pass is called from HCS, but HCS does an actuated sim to decide max/ped recall 
        /// conveniently, ped pass cares about placement, not intensity 
        public TFlowPattern tempDepart { get; set; }

        public TFlowPattern tempDepartSD { get; set; }

        public TFlowPattern ArrSats { get; set; }

        public TFlowPattern blockTime { get; set; }

        /// <summary>
        /// It may be a pointer now :-( newly created Jan 27 06. Paramics Modeler Wants
        /// a vector of detected vehicles and these may change after volume change so I
        /// store them here too. This avoids bad pointers when exit is clicked.
        /// If project or undo is being done use this instead of node's copy
        /// </summary>
        public TInpFlow inpFlowLoc { get; set; }

        #region some things are being used for two directions
        public TFlowPattern arrFlowTemp { get; set; }

        public SynGreenFlowPattern tempGreen0 { get; set; }

        public SynGreenFlowPattern DepArray0 { get; set; }

        #endregion some things are being used for two directions
        #region one direction only

        public SynGreenFlowPattern TempGreen1 { get; set; }

        public TFlowPattern TempDepart1 { get; set; }

        public TFlowPattern arrFlowTemp2 { get; set; }

        #endregion one direction only
        #region perm things

        public SynGreenFlowPattern permGreen { get; set; }

        public SynGreenFlowPattern oppGreen { get; set; }

        public SynGreenFlowPattern protGreen { get; set; }

        public TFlowPattern gArrivalArray { get; set; }

        public SynGreenFlowPattern DepArray1 { get; set; }

        #endregion perm things

        public TQueueCounter gQueueCounter { get; set; }

         #endregion properties

        #region static methods
        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the network is not a TSNetwork.
        /// </summary>
        public static TSNetwork LaneGroupSNet(TSLaneGroup lane_group)
        {
            return (TSNetwork)lane_group.mLaneGroupNet;
        }

        public static TSNetwork GetNetA(TSApproach approach)
        {
            return (TSNetwork)approach.mApproachNet;
        }

        /// <summary>
        /// Worked example: volOpp 400 with LaneUtOp 100 gives vo 400. Non-exclusive: EL1 is about
        /// 616.6 and the result is about 2.08. Exclusive: EL1 is about 1000.3 and the result is
        /// about 1.90.
        /// </summary>
        public static double GetEL1(int volOpp, int LaneUtOp, bool bExclusive)
        {
            double aResult = 0;
            double hs = 0;
            double EL1 = 0;
            double vo = 0;

            vo = volOpp;
            // vo = volOpp * 100 / LaneUtOp, so 400 at 50 gives 800. Zero or negative LaneUtOp
            // leaves the raw volume.
            if (LaneUtOp > 0)
            {
                vo = volOpp / (double)LaneUtOp * 100;
            }

            hs = 4.5;
            if (bExclusive)
            {
                hs = 2.5;
            }

            // Zero volume would make EL1 equal 0/0 (NaN). Forcing 1 keeps it finite.
            if (vo == 0)
            {
                vo = 1;
            }

            // The numerator always uses 4.5. Only the denominator headway drops to 2.5 for
            // exclusive.
            EL1 = vo * Math.Exp(-vo * 4.5 / 3600) / (1 - Math.Exp(-vo * hs / 3600));
            if (bExclusive)
            {
                aResult = 1900 / EL1;
            }
            else
            {
                // The non-exclusive case subtracts 1 from the ratio. The exclusive case does not.
                aResult = 1900 / EL1 - 1;
            }

            return aResult;
        }
        #endregion static methods

        /// <summary>
        /// Only some buffers are allocated here. inpFlowLoc, arrFlowTemp, arrFlowTemp2, tempGreen0,
        /// TempGreen1, TempDepart1, DepArray0, DepArray1 and gArrivalArray stay null until
        /// assigned.
        /// </summary>
        public SynApproachsModel(SynchroProjectModel synchroProjectModel)
        {
            gQueueCounter = new TQueueCounter(synchroProjectModel);
            permGreen = new SynGreenFlowPattern(synchroProjectModel);
            protGreen = new SynGreenFlowPattern(synchroProjectModel);
            oppGreen = new SynGreenFlowPattern(synchroProjectModel);
            tempDepart = new TFlowPattern(synchroProjectModel);
            tempDepartSD = new TFlowPattern(synchroProjectModel);
            ArrSats = new TFlowPattern(synchroProjectModel);
            blockTime = new TFlowPattern(synchroProjectModel);
            gTempGreenFlowPattern = new SynGreenFlowPattern(synchroProjectModel);
            gTotGreenFlowPattern = new SynGreenFlowPattern(synchroProjectModel);
            gTempArriveFlowPattern = new TFlowPattern(synchroProjectModel);
        }

        #region IDisposable Support

        /// <summary>
        /// Only inpFlowLoc is disposed. The other buffers are just released by nulling. The flag
        /// makes repeat calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    gQueueCounter = null;
                    gTempGreenFlowPattern = null;
                    gTotGreenFlowPattern = null;
                    permGreen = null;
                    protGreen = null;
                    oppGreen = null;
                    tempDepart = null;
                    tempDepartSD = null;
                    gTempArriveFlowPattern = null;
                    blockTime = null;
                    ArrSats = null;
                    inpFlowLoc?.Dispose();
                    arrFlowTemp = null;
                    tempGreen0 = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }
}
