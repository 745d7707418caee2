/*
 * Declares the HCM 2010 data structs, some exchanged with native code and some used only as
 * managed records. None declares StructLayout, so each uses the C# default sequential layout. For
 * HCM2010_SIGNAL_IN and HCM2010_TWSC_IN, the field order and every SizeConst therefore form the
 * contract with the native side: reordering, inserting or resizing a field shifts every later
 * offset. The roundabout, crosswalk, corner and bicycle-lane structs carry no marshaling
 * attributes and hold managed arrays, strings and Overridable values, so they behave as ordinary
 * managed records.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs
{
    /// <summary>
    /// Flat signalized-intersection block laid out for marshaling. Its arrays fall into recurring
    /// sizes (18, 38 and 72 entries) plus byte buffers that are a hundredfold of these. Each
    /// managed array must be allocated with at least its SizeConst elements before marshaling,
    /// because a shorter embedded array makes the marshaler throw.
    /// </summary>
    public struct HCM2010_SIGNAL_IN
    {
        /// <summary>
        /// 200 = 2 × 100 signed bytes. The sbyte element gives the one-byte width of a C char, and
        /// the two fields together take 400 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public sbyte[] AreaType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
        public sbyte[] Phase2Direction;

        /// <summary>
        /// Scalar ints sit inline between the arrays, so adding or removing one here moves the
        /// offset of every array after it.
        /// </summary>
        public int MultiPeriod;
        public int PrintOutput;

        /// <summary>
        /// 1800 = 18 × 100 bytes, a hundredfold of the 18-entry arrays that follow. The three sbyte
        /// blocks are laid out back to back, 5400 bytes in total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1800)]
        public sbyte[] PhaseMovementN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1800)]
        public sbyte[] PhaseSequenceN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1800)]
        public sbyte[] PhaseLeftModeN;

        /// <summary>
        /// From here each 18-entry array holds one 4-byte int or float per slot, so each takes 72
        /// bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseProtRightN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhasePassTimeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhaseMaxGreenN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhaseMinGreenN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhaseYellowN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhaseRedClearN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] PhasePedGreenN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseRecall2MaxN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseRecall2PedN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseRecallOnN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseDualEntryN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseGapOutN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] PhaseDallasN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] TimerProtPermWithShared;

        /// <summary>
        /// 72 entries, four times the 18-entry arrays around it, giving 72 × 4 = 288 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public int[] TimerPhaseAssign;

        /// <summary>
        /// The 38-entry arrays form a second indexing family; each float array takes 38 × 4 = 152
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntVolumeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntRTORVolumeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPctHeavyVehN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntLaneUseFactorN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPeakHourFactorN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntStartUpLostTimeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntEndUseN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPlatoonRatioN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntFilterFactorN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPedVolumeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntBikeVolumeN;

        /// <summary>
        /// 3800 = 38 × 100 sbytes. This buffer sits among the 38-entry float arrays instead of
        /// being grouped with the other byte blocks, so its position matters for the offsets after
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3800)]
        public sbyte[] IntRightLaneInfluenceN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntInitialQueN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntSpeedLimitN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntSatFlowN;

        /// <summary>
        /// 190 = 38 × 5 floats, a multiple of the 38-entry family rather than a size of its own.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 190)]
        public float[] IntMultiPeriodCountN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3800)]
        public sbyte[] IntLaneGroupVolumeUseN;

        /// <summary>
        /// 152 = 38 × 4 floats.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 152)]
        public float[] IntLaneGroupVolumeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public int[] IntLanesN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3800)]
        public sbyte[] IntLaneAssignN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntReceivedLanesN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntBayLengthN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3800)]
        public sbyte[] IntParkingPresenceN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntParkingManeuversN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntBusStopRateN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntDetectorLengthN;

        /// <summary>
        /// Block of 20 scalar 4-byte fields, from AnalysisTime to IterationNbr, taking 80 bytes
        /// between the 38-entry arrays and H2N.
        /// </summary>
        public float AnalysisTime;
        public float SatFlowRate;
        public float Sneakers;
        public int maxIterations;
        public float DistBetweenStoredVeh;
        public int QueLengthPercent;
        public float LeftTurnEquivalency;
        public float RightTurnEquivalency;
        public float HeavyVehEquivalency;
        public float CriticalLeftTurnGap;
        public float FollowUpLeftTurnGap_excl;
        public float FollowUpLeftTurnGap_shrd;
        public float StoredCarLength;
        public float StoredTruckLength;
        public float PortionPushingButton;
        public float DecelRate;
        public float AccelRate;
        public float StopSpeed;
        public float CriticalMergeGap;
        public int IterationNbr;

        /// <summary>
        /// Sizes 13 and 9 stand outside the 18/38/72 families, so they cannot be derived from
        /// neighbouring arrays when resizing.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public int[] H2N;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public int[] C2N;

        /// <summary>
        /// From here to IntSaturatedCapacityN the arrays mix 38- and 18-entry sizes. Each length
        /// comes from its own SizeConst, not from the name prefix, so check the attribute before
        /// indexing.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] PhaseIntergreenN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntCapacityN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPortionOnGreenN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] IntApproachDelay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] IntApproachVolume;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntPedBikeSatFlowAdjN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntParkBusSatFlowAdjN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntLaneGradeHVAreaFactorsN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntOriginalVolumeN;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
        public float[] IntSaturatedCapacityN;

        /// <summary>
        /// Timer block: the 18-entry float arrays run through TimerProtRTEffGreen, then 72-entry
        /// arrays run from TimerMvmtSatFlow onward.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerDuration;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerIntergreen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerMaxGreen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerGreenExtension;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerProbOfPhaseCall;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerProbMaxOut;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermSatFlow;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerGdiffSatFlow;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerSharedSatFlowS_in;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerSharedSatFlowS_out;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerSharedSatFlowS_in_prot;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermEffGreen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermServeTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermL1_LT;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermEU_LT;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPermQueServeTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerTimeToFirstBlk;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerQueServeTimeBeforeBlk;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPortionLeftsInsideLane;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerPortionRightsOutsideLane;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerMaxAllowHdwy;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerProtRTSatFlow;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] TimerProtRTEffGreen;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerMvmtSatFlow;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerQueServeTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerQueClearTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupInitialQue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupFilterFactor;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupCapacity;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupAvailCapacity;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupUniformDelay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupIncDelay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupD3Delay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupSatFlow;

        /// <summary>
        /// Only int array in the 72-entry group. It is still 4 bytes per slot, so the offsets of
        /// the neighbouring float arrays do not change.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public int[] TimerGroupLanes;

        /// <summary>
        /// 7200 = 72 × 100 sbytes, the largest buffer in the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7200)]
        public sbyte[] TimerGroupAssignedLanes;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupVolume;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupUniformQueue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupIncQueue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupQ3Queue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupSaturatedDelay;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupSaturatedQueue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupSaturatedCapacity;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupFinalQue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupQueClearTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupStorageRatio;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        public float[] TimerGroupQueFactor;

        /// <summary>
        /// Float array of 18, the same size as the per-timer arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public float[] caseNo;

        /// <summary>
        /// The two-entry arrays CycleLength and RefPhase share the 2 that also divides AreaType and
        /// Phase2Direction (200 = 2 × 100).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] CycleLength;

        public int IsActCoord;             // Set to 1 to use ActCoordCycleLength
        /// <summary>
        /// int, unlike the float entries of CycleLength.
        /// </summary>
        public int ActCoordCycleLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] RefPhase;

        /// <summary>
        /// Last field, so it ends the native layout. Int32 is the same type as int, so this field
        /// is a plain 4-byte integer and does not depend on bool marshaling rules.
        /// </summary>
        public Int32 IsIntersectionGeometryInClockwiseOrientation;
    }

    /// <summary>
    /// Per-lane roundabout result record. Its string field is a managed reference and no MarshalAs
    /// attribute fixes its layout.
    /// </summary>
    public struct HCM2010_RoundaboutLane

    {
        /// <summary>
        /// Two byte fields, each one byte wide, ahead of the 4-byte floats and ints.
        /// </summary>
        public byte mDesignatedMoves;
        public byte mAssumedMoves;
        public float mLaneUtilization;
        public float mLaneFlowRate;
        public int mPasCarFlowRate;
        public float mVehFlowRate;
        public float mPasCarCapacity;
        public float mVehCapacity;
        public float mVolumeToCapacity;
        public float mControlDelay;
        public string mLegLaneLOS;
        public float mLane95PercentileQueue;
        public float mLaneHeavyVehAdjustFactor;
    }
    /// <summary>
    /// Roundabout leg record that holds its lanes as a managed array of HCM2010_RoundaboutLane. In
    /// a default struct that array field is null until assigned. Nothing here ties
    /// mRoundaboutEntryLanes to mRoundaboutLanes.Length, so code that sets one must keep the other
    /// consistent.
    /// </summary>
    public struct HCM2010_RoundaboutLeg
    {
        public HCM2010_RoundaboutLane[] mRoundaboutLanes;
        public int mRoundaboutEntryLanes;
        /// <summary>
        /// Embeds an HCM2010_RoundaboutApproachCase value directly in the leg.
        /// </summary>
        public HCM2010_RoundaboutApproachCase mRoundaboutApproachCase;
        public int mLegAdjVehFlowRate;
        public int mLegPassCarFlowRate;
        public float mApproachVehFlowRate;
        public int mCirculatingFlowRate;
        public int mExitingFlowRate;
        public int mPedFlowRate;
        public float mPedCapacityAdjustment;
        public float mApproachDelay;
        public string mApproachLOS;
        public float mLegHeavyVehAdjustFactor;
        public float mMaxVolumeToCapacity;
    }
    /// <summary>
    /// Crosswalk record that refers to its two corners through HCM2010_Signal_Corner_Ptr fields
    /// instead of embedding HCM2010_Signal_Corner values. Its waiting areas are a managed array,
    /// which is null until assigned.
    /// </summary>
    public struct HCM2010_Signal_Crosswalk

    {
        public HCM2010_Signal_CrosswalkWaitingArea[] mWaitingAreas;
        public HCM2010_Signal_Corner_Ptr mLeftCorner;
        public HCM2010_Signal_Corner_Ptr mRightCorner;
        public bool mCrosswalkIsClosed;
        /// <summary>
        /// Overridable wraps values such as the length and lane count, while mCrosswalkWidth and
        /// the flows stay plain ints.
        /// </summary>
        public Overridable mCrosswalkLength;
        public int mCrosswalkWidth;
        public Overridable mCrossVehLanesNumber;
        public int mRTIslandsNumber;
        public int mCrosswalkControlType;
        public int mCrosswalkPhase;
        public int mEffectiveWalkTime;
        public int mWalkExitPermLTurnVehFlow;
        public int mWalkExitPermRTurnVehFlow;
        public int mWalkEnterRTORVehFlow;
        public Overridable mVeh85thPercentileSpeed;
        public float mPedCirculationArea;
        /// <summary>
        /// The one-character codes are char fields, while mPedestrianComplianceCode is a full
        /// string.
        /// </summary>
        public char mPedCirculationAreaCode;
        public float mPedestrianDelay;
        public string mPedestrianComplianceCode;
        public float mPedestrianCrosswalkScore;
        public char mPedestrianCrosswalkLOS;

    }
    /// <summary>
    /// Single-field struct, so each waiting-area entry in mWaitingAreas carries only its leaving
    /// pedestrian flow.
    /// </summary>
    public struct HCM2010_Signal_CrosswalkWaitingArea
    {
        public int mLeavingPedFlow;
    }
    /// <summary>
    /// Corner record referenced by the crosswalk's corner pointer fields. The approach is
    /// identified by the int mRightApproachId, not by an embedded approach struct.
    /// </summary>
    public struct HCM2010_Signal_Corner

    {
        public int mCornerSizeA;
        public int mCornerSizeB;
        public int mCornerRadius;
        /// <summary>
        /// Only the area is Overridable; the sizes and radius are plain ints.
        /// </summary>
        public Overridable mCornerArea;
        public int mRightApproachId;
        public float mCornerCirculationAreaPerPed;
        public char mCornerQualityOfService;
        public int mSidewalkPedFlow;
    }
    /// <summary>
    /// Bicycle-lane record mixing string results, float scores and int geometry. Only
    /// mCrossStreetWidth is Overridable.
    /// </summary>
    public struct HCM2010_Signal_BicycleLane

    {
        public string mBicycleCompliance;
        public float mBicycleDelay;
        public int mBicycleEffGreenTime;
        public int mBicycleFlowRate;
        public int mBicycleLaneCapacity;
        public int mBicycleLaneWidth;
        public string mBicycleLOS;
        public float mBicycleLOSScore;
        public Overridable mCrossStreetWidth;
        public bool mCurbIsPresent;
        public bool mOnStreetParking;
        public int mPavedShoulderWidth;
        public int mThroughLanesNumber;
        public int mThroughLaneWidth;
        public int mVehTotalFlowRate;
    }

    // Input structure for TWSC
    public struct HCM2010_TWSC_IN
    {
        /// <summary>
        /// int and Int32 are the same 4-byte type, so these two fields take 8 bytes before
        /// errorMessage.
        /// </summary>
        public int concernedIntersectionID;
        public Int32 isIntersectionCompliant;

        /// <summary>
        /// Fixed 100-byte signed-char buffer; the managed array needs at least 100 elements when
        /// marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;
        /// <summary>
        /// Embedded by value, so the layout of HCM2010_IntersectionInformationT becomes part of
        /// this struct's layout.
        /// </summary>
        public HCM2010_IntersectionInformationT IntersectionInformation;
    }
}
