/*
 * Keeps one lane group as a packed sequential record and links it into the legacy network; the
 * field order and MarshalAs sizes set its byte layout. The file constructor fills the fields
 * through CreateFromFileInherited. It then finds its node and approach by the stored ids and puts
 * itself in that approach's lngrps slot for its direction; if either is not found, the lane group
 * stays unattached. Duplicate makes a copy of the same class through the network's type table and
 * Assign. The other methods work on the stored integers: adjusted volume, a checksum, unit
 * conversion, the pre-version-7 detector upgrade and dropping phases a timing plan lacks.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    // A legacy (V10) lane group record.
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCLaneGroup : TBaseClass
    {
        /// <summary>
        /// Node id and approach id that the file constructor uses to find the approach this lane
        /// group belongs to; GetApproach accepts approach ids 1..9 only.
        /// </summary>
        public int mLaneGroupNodeId;
        public int mLaneGroupApproachId;
        /// <summary>
        /// Direction slot of the lane group: the constructors set it from idNum, it indexes the
        /// approach's lngrps array, and Duplicate passes it on again.
        /// </summary>
        public DirectionEnum mLaneGroupDirection;
        public int mDestinationNodeId;
        public int mDestinationApproachId;
        /// <summary>
        /// Raw volume that GetVolSpec scales and CheckSum adds in.
        /// </summary>
        public int mLaneGroupVolume;
        public int mBusStops;
        public int mLaneGroupConflictPeds;
        [MarshalAs(UnmanagedType.I1)] public bool mIsParking;
        public int mParkingNumber;
        public int mHeavyVehicles;
        public int mPHFAdjustedVol;
        public int mLGConflictingBicycles;
        /// <summary>
        /// The SizeConst of each by-value array has to equal the length created here, or the record
        /// layout and the array disagree.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] public int[] mAssignedSharedVolumes = new int[10];
        public int mLaneGroupLanesNumber;
        public int mLaneWidth;
        [MarshalAs(UnmanagedType.I1)] public bool mIsSharedBySettings;
        public int mIdealFlow;
        /// <summary>
        /// Together with mTrailingDetectorPosition, this is the single-detector form that
        /// UpdateToVer7 turns into the first entry of mLaneGroupDetects.
        /// </summary>
        public int mLeadingDetectorPositionPlusSize;
        public int mTrailingDetectorPosition;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public int[] mFfLT1000 = new int[2];
        /// <summary>
        /// ConvertUnits scales this by speedFact, unlike the lengths, which use fact.
        /// </summary>
        public int mTurnSpeed;
        /// <summary>
        /// A percentage: GetVolSpec divides the volume by it over 100, so 90 stands for 0.90; zero
        /// or less skips that adjustment.
        /// </summary>
        public int mPeakHourFactor;
        /// <summary>
        /// A percentage: GetVolSpec multiplies the volume by it over 100, so 100 leaves the volume
        /// as it is.
        /// </summary>
        public int growthFactor;
        public int mLaneGroupDelay;
        public int stops;
        public int vehsCutoff;
        public int lostTime10;
        /// <summary>
        /// Two rows by four positions, marshalled as 8 ints; the row is a SIM_ProtPermPhaseType
        /// value, and an entry of 0 means no phase, which is also what RemoveInactivePhases writes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public int[,] mControlPhaseIds = new int[2, 4];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)] public int[] wtFact = new int[9];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)] public int[] fromVol = new int[9];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] public int[] mExtendPhaseIdsBlock = new int[10];
        public DirectionEnum mLGSwitchPhase;
        public int mLaneUtilFactorOv;
        public int mFfRT1000;
        public int FFRT1000Perm;
        public Overridable mSatFlowRateProt;
        public Overridable mSatFlowRatePerm;
        public int mSatFlowRateRTOR;
        public int mFheadwayFact;
        public int mLGTotalVolume;
        [MarshalAs(UnmanagedType.I1)] public bool mNoRTOR;
        public byte cOldRightChannel;
        public int FRPB;
        public int FLPB;
        public Overridable FTC;
        public Overridable FTF;
        public int blockDelay;
        public int mLaneGroupAlignment;
        [MarshalAs(UnmanagedType.I1)] public bool mEnterBlockedIntersection;
        public Overridable FPercShared;
        /// <summary>
        /// How many entries of mLaneGroupDetects are in use; the loops stop at this count or at 5,
        /// whichever is lower.
        /// </summary>
        public int mDetectsNumber;
        /// <summary>
        /// Kept as a fixed 64-character field in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string DetectTemplate = string.Empty;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public LegacyDetectInfo[] mLaneGroupDetects = new LegacyDetectInfo[5];
        public int mLostTimeAdjust;
        [MarshalAs(UnmanagedType.I1)] public bool mIsFlashingYellowArrow;
        public int mInitialQueue;
        public int mHCMPlatoonRatioDiff;
        public Overridable mHCM2010RTORVolume;
        public Overridable mHCM2010BlockageTimeOrPlatoonRatio;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010FlagDidUserChangeValue;
        public int mUpstreamFilteringFactor;
        public int mStartUpLostTimeDiff;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010RightTurnLaneInfluence;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010RightTurnLaneInfluence_DidUserChange;
        public double mHCM2010TWSC_CriticalHeadway;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010TWSC_UserChangedCriticalHeadway;
        public double mHCM2010TWSC_CriticalHeadwayStage1;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010TWSC_UserChangedCriticalHeadwayStage1;
        public double mHCM2010TWSC_CriticalHeadwayStage2;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010TWSC_UserChangedCriticalHeadwayStage2;
        public double mHCM2010TWSC_FollowUpHeadway;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010TWSC_UserChangedFollowUpHeadway;
        public int mHCM6thInitialQueue;
        public int mHCM6thPlatoonRatioDiff;
        public Overridable mHCM6thRTORVolume;
        public Overridable mHCM6thBlockageTimeOrPlatoonRatio;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thFlagDidUserChangeValue;
        public int mHCM6thUpstreamFilteringFactor;
        public int mHCM6thStartUpLostTimeDiff;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thRightTurnLaneInfluence;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thRightTurnLaneInfluence_DidUserChange;
        public double mHCM6thTWSC_CriticalHeadway;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thTWSC_UserChangedCriticalHeadway;
        public double mHCM6thTWSC_CriticalHeadwayStage1;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
        public double mHCM6thTWSC_CriticalHeadwayStage2;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
        public double mHCM6thTWSC_FollowUpHeadway;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thTWSC_UserChangedFollowUpHeadway;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thUnsigDelayChooseToInclude;
        public int mHCM6thIntUnsigDelayN;
        public Overridable mHCM6thNumberOfLanesOpenDuringWorkZone;
        public int iTIADevelopmentVolume;
        /// <summary>
        /// EndMarker returns this field's name.
        /// </summary>
        public int endMark;
        public int mReceivingLanes;
        /// <summary>
        /// Owner set by the constructors: either the approach passed as own, or the one found when
        /// reading the file.
        /// </summary>
        public TBaseClass mLaneGroupApproach;
        public TBaseClass mLaneGroupNet;

        /// <summary>
        /// Builds an empty lane group for an approach, taking idNum as its direction.
        /// </summary>
        public TCLaneGroup(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mLaneGroupApproach = own;
            mLaneGroupNet = a_net;
            mLaneGroupDirection = (DirectionEnum)idNum;
        }

        /// <summary>
        /// Reads a lane group from the file; a_net has to be a TCNetwork, since the cast below is
        /// not checked.
        /// </summary>
        public TCLaneGroup(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            mLaneGroupNet = a_net;
            CreateFromFileInherited(a_net, bf, size);
            // NetNode gives null for an id outside the nodes array and GetApproach gives null for
            // an id outside 1..9, so a bad id leaves the lane group unlinked instead of throwing.
            TCApproach approach = ((TCNetwork)a_net).NetNode(mLaneGroupNodeId)?.GetApproach(mLaneGroupApproachId);
            if (approach != null)
            {
                // Replaces any lane group already held for this direction.
                approach.lngrps[(int)mLaneGroupDirection] = this;
                mLaneGroupApproach = approach;
            }
        }

        /// <summary>
        /// Copy of this lane group owned by own; the class comes from classrefs at (object type -
        /// 2), so a subclass copies as itself.
        /// </summary>
        public TCLaneGroup Duplicate(TBaseClass own)
        {
            var result = (TCLaneGroup)TCNetwork.classrefs[(int)objectType() - 2]
                .GetConstructor(new Type[] { own.GetType(), mLaneGroupNet?.GetType() ?? own.GetType(), typeof(int) })
                .Invoke(new object[] { own, mLaneGroupNet ?? own, (int)mLaneGroupDirection });
            // Assign copies the data from this lane group; the approach is set after it so the
            // copy points at own.
            result.Assign(own, this);
            result.mLaneGroupApproach = own;
            return result;
        }

        /// <summary>
        /// True only when lg2 exists and has the same lane count, destination node, destination
        /// approach and shared setting; no other fields are compared.
        /// </summary>
        public bool AllowQuick(TCLaneGroup lg2)
        {
            return lg2 != null
                && mLaneGroupLanesNumber == lg2.mLaneGroupLanesNumber
                && mDestinationNodeId == lg2.mDestinationNodeId
                && mDestinationApproachId == lg2.mDestinationApproachId
                && mIsSharedBySettings == lg2.mIsSharedBySettings;
        }

        /// <summary>
        /// prot_perm must be 0 or 1 and pos must be 0..3, otherwise the array access throws.
        /// </summary>
        public int PhaseId(SIM_ProtPermPhaseType prot_perm, int pos)
        {
            return mControlPhaseIds[(int)prot_perm, pos];
        }

        // The volume with the adjustments asked for (growth, peak hour factor).
        public int GetVolSpec(sVolAdjustsEnum adj)
        {
            // Works in double and rounds once at the end. With 500 vehicles, growth 110 gives 550;
            // with PHF 90 it gives 500*100/90 = 555.6, returned as 556. An adj value that neither
            // branch tests returns the raw volume.
            double v = mLaneGroupVolume;
            if (adj == sVolAdjustsEnum.VOL_ADJ_GROWTH || adj == sVolAdjustsEnum.vaGrowth)
            {
                // There is no zero check here, so a growthFactor of 0 gives 0.
                v = v * growthFactor / 100.0;
            }
            if ((adj == sVolAdjustsEnum.VOL_ADJ_PHF || adj == sVolAdjustsEnum.vaPHF) && mPeakHourFactor > 0)
            {
                v = v * 100.0 / mPeakHourFactor;
            }
            // Math.Round sends a .5 to the even neighbour by default, so 552.5 becomes 552.
            return (int)Math.Round(v);
        }

        public int CheckSum()
        {
            // A weighted sum, not a hash: direction 2, 1 lane, width 12, destination approach 3
            // and node 5 give 62 + 7 + 12 + 3 + 5 = 89, and different data can give the same sum.
            // Int arithmetic wraps on overflow in an unchecked context.
            int a = (int)mLaneGroupDirection * 31 + mLaneGroupLanesNumber * 7 + mLaneWidth + mDestinationApproachId + mDestinationNodeId;
            a += mLaneGroupVolume + mPeakHourFactor;
            // Only the detectors in use count, capped at the array length.
            for (int i = 0; i < mDetectsNumber && i < mLaneGroupDetects.Length; i++)
            {
                a += mLaneGroupDetects[i].mDetectorPosition + mLaneGroupDetects[i].mDetectorSize;
            }
            return a;
        }

        /// <summary>
        /// Multiplies the lengths by fact and the turn speed by speedFact, rounding each to an
        /// integer. With fact 0.3048 a width of 12 becomes 3.66, stored as 4, so converting back
        /// does not always restore the old value.
        /// </summary>
        public void ConvertUnits(double fact, double speedFact)
        {
            mLaneWidth = (int)Math.Round(mLaneWidth * fact);
            mLeadingDetectorPositionPlusSize = (int)Math.Round(mLeadingDetectorPositionPlusSize * fact);
            mTrailingDetectorPosition = (int)Math.Round(mTrailingDetectorPosition * fact);
            mTurnSpeed = (int)Math.Round(mTurnSpeed * speedFact);
            for (int i = 0; i < mDetectsNumber && i < mLaneGroupDetects.Length; i++)
            {
                // Detector position and size are shorts, so the results are cast back to short.
                mLaneGroupDetects[i].mDetectorPosition = (short)Math.Round(mLaneGroupDetects[i].mDetectorPosition * fact);
                mLaneGroupDetects[i].mDetectorSize = (short)Math.Round(mLaneGroupDetects[i].mDetectorSize * fact);
            }
        }

        // Files before version 7 kept one detector as leading and trailing positions: make it the first detector.
        public void UpdateToVer7()
        {
            // Nothing to do when detectors already exist or no leading position was stored.
            if (mDetectsNumber > 0 || mLeadingDetectorPositionPlusSize <= 0)
            {
                return;
            }
            // Trailing 10 and leading 50 give a detector at 10 of size 40; a leading value at or
            // below the trailing one still gives size 1. The type is the set of call and extend,
            // packed into a short.
            mLaneGroupDetects[0] = new LegacyDetectInfo
            {
                channels = new byte[4],
                mDetectorPosition = (short)mTrailingDetectorPosition,
                mDetectorSize = (short)Math.Max(1, mLeadingDetectorPositionPlusSize - mTrailingDetectorPosition),
                mDetectorType = (new SetOf<sDetcTypeEnum>() { sDetcTypeEnum.dtCall, sDetcTypeEnum.dtExtend }).ToShort(),
            };
            mDetectsNumber = 1;
        }

        // Drops the phases that the timing plan does not have.
        public void RemoveInactivePhases(TCTimePlan plan)
        {
            // Without a plan, the phases are left alone.
            if (plan == null)
            {
                return;
            }
            for (int pp = 0; pp < mControlPhaseIds.GetLength(0); pp++)
            {
                for (int pos = 0; pos < mControlPhaseIds.GetLength(1); pos++)
                {
                    // Ids of 0 or less, or beyond the plan's phase array, are kept. An id whose
                    // slot in the plan is empty is cleared: id 6 with plan.mTimePlanPhases[6] null
                    // becomes 0.
                    int id = mControlPhaseIds[pp, pos];
                    if (id > 0 && id < plan.mTimePlanPhases.Length && plan.mTimePlanPhases[id] == null)
                    {
                        mControlPhaseIds[pp, pos] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// This value minus 2 indexes TCNetwork.classrefs, which both Duplicate and the file loader
        /// rely on.
        /// </summary>
        public override eObjType objectType()
        {
            return eObjType.OT_LG;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }
    }
}
