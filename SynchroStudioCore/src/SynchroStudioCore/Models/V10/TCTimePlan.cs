/*
 * Holds a legacy timing plan record and the phases that belong to it, kept in mTimePlanPhases by
 * phase id. The file constructor fills the record's fields through CreateFromFileInherited and
 * only then passes the plan to the network's SetTimePlan. Each TCPhase read after it attaches
 * itself to the network's lastTimePlan. writeChildren writes the phases right after the plan,
 * matching that read order. RemoveRef edits the node list, AllowQuick compares two plans, and
 * SwappedPositionPhaseId searches the barrier, ring and position table.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    // A legacy (V10) timing plan record; its phases follow it in the file.
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCTimePlan : TBaseClass
    {
        /// <summary>
        /// Count of the leading FNodeIDs entries in use. RemoveRef keeps those entries packed at
        /// the front and zeroes the rest of the 8 slots.
        /// </summary>
        public int FNodeCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public int[] FNodeIDs = new int[8];
        public SIM_PlanControlTypeEnum mTimePlanControlType;
        /// <summary>
        /// Indexed [barrier, ring, position], 4 × 4 × 4 = 64 one-byte entries. A value of 0 marks
        /// an empty position, and SwappedPositionPhaseId skips it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.U1)] public DirectionEnum[,,] mTimePlaneBarRingPosPhases = new DirectionEnum[4, 4, 4];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] mTimePlanRings = new int[32];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] mTimePlanBarriers = new int[32];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] mTimePlanPhasePosn = new int[32];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)] public DirectionEnum[] mRingsRefPhaseIds = new DirectionEnum[4];
        public short mTimePlanCycle;
        public eRefPos RefPos;
        [MarshalAs(UnmanagedType.I1)] public bool mTimePlanIsLocked;
        [MarshalAs(UnmanagedType.I1)] public bool mFirstNodeIsMaster;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] public int[,] mTimePlanPedHoldPhases = new int[2, 5];
        public SIM_MainStreetOrientationEnum mTimePlanMainStreetOrientation;
        public byte SequencePlan;
        public short mNaturalCycle;
        public eYieldPoint YieldPoint;
        public int mFlashingYellowArrowBits;
        [MarshalAs(UnmanagedType.I1)] public bool mFlashDontWalk;
        [MarshalAs(UnmanagedType.I1)] public bool mStopInWalk;
        public int endMark;

        /// <summary>
        /// Indexed by phase id. Slot 0 stays unused: AllowQuick and writeChildren only look at
        /// slots 1 to 32.
        /// </summary>
        public TCPhase[] mTimePlanPhases = new TCPhase[33];
        /// <summary>
        /// Each plan gets its own five strategy objects, created here.
        /// </summary>
        public TTransitPriorityStrategy[] tpsReport = NewTransitPriorityStrategies();
        public TBaseClass mTimePlanNet;

        public TCTimePlan(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mTimePlanNet = a_net;
        }

        public TCTimePlan(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            mTimePlanNet = a_net;
            // The fields are read before the plan is handed to the network, so the network gets it
            // already filled in.
            CreateFromFileInherited(a_net, bf, size);
            ((TCNetwork)a_net).SetTimePlan(this);
        }

        private static TTransitPriorityStrategy[] NewTransitPriorityStrategies()
        {
            var strategies = new TTransitPriorityStrategy[5];
            for (int i = 0; i < strategies.Length; i++)
            {
                strategies[i] = new TTransitPriorityStrategy();
            }
            return strategies;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_TIME_PLAN;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        // Takes the node off the plan's node list.
        public void RemoveRef(int node)
        {
            // Two-index compaction: i scans the used entries, and j marks where the next kept id
            // goes. Every entry equal to node is dropped. Example: [3,5,3,7] with count 4,
            // removing 3, gives [5,7,0,0,…] and count 2.
            int j = 0;
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] != node)
                {
                    FNodeIDs[j++] = FNodeIDs[i];
                }
            }
            for (int i = j; i < FNodeIDs.Length; i++)
            {
                FNodeIDs[i] = 0;
            }
            FNodeCount = (short)j;
        }

        /// <summary>
        /// True only when tp2 lists the same node ids in the same order, has phases in exactly the
        /// same slots 1 to 32, and has the same control type. Node lists [1,2] and [2,1] give
        /// false, and so does a null tp2.
        /// </summary>
        public bool AllowQuick(TCTimePlan tp2)
        {
            if (tp2 == null || FNodeCount != tp2.FNodeCount)
            {
                return false;
            }
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] != tp2.FNodeIDs[i])
                {
                    return false;
                }
            }
            for (int p = 1; p < mTimePlanPhases.Length; p++)
            {
                if ((mTimePlanPhases[p] == null) != (tp2.mTimePlanPhases[p] == null))
                {
                    return false;
                }
            }
            return mTimePlanControlType == tp2.mTimePlanControlType;
        }

        // The phase that shares the barrier and ring of phase_id when the two of them are its only phases.
        public int SwappedPositionPhaseId(int phase_id)
        {
            // A non-positive id returns 0 before the scan, so the 0 that marks an empty position
            // can never count as a match.
            if (phase_id <= 0)
            {
                return 0;
            }
            // Barriers are scanned in order, then rings. The first barrier and ring that holds
            // phase_id decides the result. Example: positions [4,3,0,0] with phase_id 4 give 3,
            // while [4,3,8,0] give 0.
            for (int bar = 0; bar < 4; bar++)
            {
                for (int ring = 0; ring < 4; ring++)
                {
                    int partner = 0;
                    int count = 0;
                    bool found = false;
                    for (int pos = 0; pos < 4; pos++)
                    {
                        int q = (int)mTimePlaneBarRingPosPhases[bar, ring, pos];
                        if (q != 0)
                        {
                            count++;
                            if (q == phase_id)
                            {
                                found = true;
                            }
                            else
                            {
                                partner = q;
                            }
                        }
                    }
                    if (found)
                    {
                        return count == 2 ? partner : 0;
                    }
                }
            }
            return 0;
        }

        public override void writeChildren(DBufferedFile bf)
        {
            // Phases are written in id order and empty slots are skipped.
            for (int i = 1; i <= 32; i++)
            {
                mTimePlanPhases[i]?.WriteToFile(bf);
            }
        }
    }
}
