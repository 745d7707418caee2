using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    // A legacy (V10) phase record of a timing plan. The file packs the record on 2 bytes (TBaseClass writes it);
    // in memory its fields keep their natural alignment: with no reference fields the class's own layout is
    // sequential, and its ints packed on 2 bytes cannot be read on every processor.
    [StructLayout(LayoutKind.Sequential)]
    public class TCPhase : TBaseClass
    {
        /// <summary>
        /// The record's fields start here. The ones read from the file are copied in by
        /// CreateFromFileInherited in the second constructor.
        /// </summary>
        public int mPhaseId;
        public short mPhaseMinGreen;
        public short minSplit;
        public short maxSplit;
        public short mPhaseOffset;
        public short mPhaseYellowTime;
        public short mPhaseAllRedtime;
        [MarshalAs(UnmanagedType.I1)] public bool bSwappable;
        public short mVehicleExtension10;
        public short mMinimumGap10;
        public short mTimeBeforeReduce;
        public short mTimeToReduce;
        public SIM_RecallTypeEnum mPhaseRecall;
        public short mWalkTime;
        public short mFlashDontWalkTime;
        public short nNumPeds;
        [MarshalAs(UnmanagedType.I1)] public bool mIsPedestrianPhase;
        public int mExtendedSplit;
        [MarshalAs(UnmanagedType.I1)] public bool mPhaseInhibitMax;
        [MarshalAs(UnmanagedType.I1)] public bool mPhaseDualEntry;
        public int maxReduceTr;
        public int maxExtendTr;
        public int mPhaseWeightDelay;
        public int endMark;

        public TCPhase(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // A new phase takes the object id as its phase id.
            mPhaseId = idNum;
        }

        public TCPhase(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            // mPhaseId is known only after the record is read, so the phase can be registered only
            // after this call.
            CreateFromFileInherited(a_net, bf, size);
            TCTimePlan plan = ((TCNetwork)a_net).lastTimePlan;
            if (plan != null)
            {
                // The phase goes to the slot of its id in the plan read just before it. An id
                // outside 0..32 throws here. With no plan read yet, the phase is attached to
                // nothing.
                plan.mTimePlanPhases[mPhaseId] = this;
            }
        }

        public override eObjType objectType()
        {
            return eObjType.OT_PHASE;
        }

        public override string EndMarker()
        {
            // Names endMark, the last field declared in the record.
            return nameof(endMark);
        }
    }
}
