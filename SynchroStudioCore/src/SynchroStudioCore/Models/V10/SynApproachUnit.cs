/*
 * Models one approach of a network node: the leg whose traffic arrives at that node from an
 * upstream source node. It holds a packed block of geometry, storage, crosswalk and HCM fields,
 * plus up to six lane groups indexed by turning direction. An instance is built either fresh,
 * where clear() pulls defaults from the network, or from a file, where the inherited block is read
 * before the name and before the instance registers with its node. Volume, lane and width queries
 * sum over the lane groups, and some follow through-links across bend nodes to a neighbouring
 * intersection. Curve and renumbering edits save the affected nodes for undo, and curve edits also
 * run inside network transactions.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V10
{
    /// <summary>
    /// Sequential layout with Pack = 2 ties field offsets to declaration order, and the AlignByte,
    /// align and future fields fill the block explicitly. Inserting, removing or resizing a field
    /// before endMark shifts every later offset, and it also moves the named field ranges that
    /// CheckSum and EndMarker use.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCApproach : TBaseClass, IDisposable
    {
        /// <summary>
        /// Id of the node this approach belongs to and delivers traffic into. The fresh constructor
        /// and Assign take it from mApproachNode, while the file constructor uses the loaded value
        /// to look that node up.
        /// </summary>
        public int mAppDestinNodeId;
        /// <summary>
        /// Slot of this approach at its node. The code treats valid slots as 1 to 9, and
        /// CalcMedianWidth pairs it with slot 10 minus this value.
        /// </summary>
        public int mApproachId;
        /// <summary>
        /// Id of the upstream node at the far end of the link. A value of 0 or less means there is
        /// no link, which ReverseApp, GetApproachNodesLine, CalcMedianWidthPass1 and updateAdjs all
        /// test for.
        /// </summary>
        public int mAppSourceNodeId;
        /// <summary>
        /// Slot, at the source node, of the approach running back toward this node. ReverseApp only
        /// accepts values from 1 to 9, and ApproachEntryVolume returns 0 outside that range.
        /// </summary>
        public int mReverseApproachId;
        /// <summary>
        /// Link length kept as an Overridable and read through InputApproachLinkDistance. In
        /// ConvertUnits a non-overridden value is recomputed from node geometry instead of being
        /// scaled.
        /// </summary>
        public Overridable mInputApproachLinkDistance;
        public int unused70;
        /// <summary>
        /// Speed used by CalcTravelTime and GetSpeed10. clear() seeds it from the network's
        /// mTravelSpeed, and CopyApproachInfo copies it between approaches.
        /// </summary>
        public int mApproachSpeed;
        public int PercMidBlock;
        public int mGrade;

        [MarshalAs(UnmanagedType.I1)] public SIM_UnsigAproachType mApproachUnsigType;
        /// <summary>
        /// Copied by CopyApproachInfo and zeroed by clear().
        /// </summary>
        public short mInputApproachLanesNumberPlus1;

        [MarshalAs(UnmanagedType.I1)] public bool bDropLeft;
        [MarshalAs(UnmanagedType.I1)] public bool bOldNoRTOR;
        /// <summary>
        /// Explicit filler bytes that belong to the packed layout. Like the other AlignByte fields,
        /// they hold nothing this class reads, but their size counts toward every later offset.
        /// </summary>
        public byte AlignByte1;
        public byte AlignByte2;
        /// <summary>
        /// Volume-diagram position, scaled with the other lengths in ConvertUnits. It is also the
        /// upper bound of the first field range summed by CheckSum.
        /// </summary>
        public PointInfo2D pntVolDiag;

        [MarshalAs(UnmanagedType.I1)] public bool bvolDiagMoved;
        public byte mForcedApproachId;
        public byte AlignByte3;
        public byte AlignByte4;
        /// <summary>
        /// Lower bound of the second CheckSum range; clear() sets it to 100.
        /// </summary>
        public int appHeadway;
        /// <summary>
        /// Nine weights indexed by approach slot minus one. Both clear() and the file load reset
        /// them to 100, the load doing so only when bLinkWeights is false, so stored weights
        /// survive loading only when that flag is set.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9, ArraySubType = UnmanagedType.I2)] public short[] sinkWtFact = new short[9];
        /// <summary>
        /// Nine per-slot values indexed like sinkWtFact; clear() zeroes them.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9, ArraySubType = UnmanagedType.I2)] public short[] SinkFromVol = new short[9];

        [MarshalAs(UnmanagedType.I1)] public bool bLinkWeights;
        /// <summary>
        /// Median kind code. UpdateToVer7 reacts to 1, which yields a median length from
        /// nMedianStorage, and to 2, which sets itTWLTL.
        /// </summary>
        public byte cMedianType;
        public short nMedianStorage;
        /// <summary>
        /// Storage lengths for the two sides, indexed by SIM_LeftRightTypeEnum in GetStoreWidth. A
        /// side's storage lanes count only while its length is above 0 (see
        /// ApproachLanesNumberWithoutStorage and GetStoreWidth).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.I2)] public short[] mStorageLength = new short[2];
        /// <summary>
        /// Storage lane counts per side, paired with mStorageLength. UpdateToVer7 marks an entry
        /// overridden when it disagrees with the counted turn lanes of old files.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public Overridable[] mFStorageLanes = new Overridable[2];
        public Overridable FTravelTime;
        /// <summary>
        /// WriteToFile caps this at 1 when writing files older than version 70, then restores it.
        /// </summary>
        public byte mRoundaboutMaxExitLaneId;
        /// <summary>
        /// Right channel kind, compared against RT_CHANNEL_NONE. WriteToFile writes codes above
        /// RT_CHANNEL_MERGE as RT_CHANNEL_YIELD for files older than version 60.
        /// </summary>
        public byte mRightChannelType;
        public byte AlignByte5;
        public byte AlignByte6;
        /// <summary>
        /// Scaled in ConvertUnits. clear() sets 150 in metric networks and 50 otherwise.
        /// </summary>
        public int RightRadius;

        /// <summary>
        /// When false, the Bezier points stay stored but FindLinkDistanceBetweenNodes and LineAngle
        /// ignore them.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)] public bool mApproachIsCurved;
        public byte AlignByte7;
        public byte AlignByte8;
        public byte AlignByte9;
        /// <summary>
        /// Cubic Bezier control points between this node and the source node, with mBezierPoint1 on
        /// this node's side. The reverse approach stores the same two points swapped.
        /// </summary>
        public PointInfo mBezierPoint1;
        public PointInfo mBezierPoint2;
        public int mRightTurnAddedLanesNumber;
        /// <summary>
        /// Four distances indexed by SIM_ChangeLaneDistanceType. clear() zeroes them, and
        /// ConvertUnits scales only the entries marked overridden.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Overridable[] mLaneChangeDists = new Overridable[4];
        
        public Overridable FMedianWidth;
        public int mInputLinkOffset;
        /// <summary>
        /// Scaled in ConvertUnits. clear() and UpdateToVer7 for old files reset it to the network's
        /// defCross.
        /// </summary>
        public int CWWidth;
        public int TWLTL;
        /// <summary>
        /// Taper lengths for the two sides. Both are reset to the network's defTaper by clear()
        /// and, for old files, by UpdateToVer7.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.I4)] public int[] mTaper = new int[2];

        [MarshalAs(UnmanagedType.I1)] public bool mStreetNameOverLink;
        public byte AlignByte10;
        public byte AlignByte11;
        public byte AlignByte12;
        /// <summary>
        /// Both constructors zero this, and StreetNameRelStation returns it unchanged.
        /// </summary>
        public double mStreetNameRelStation;


        [MarshalAs(UnmanagedType.I1)] public bool mVolDiagramSwitchPosition;
        public byte AlignByte13;
        public byte AlignByte14;
        public byte AlignByte15;
        public byte AlignByte16;
        public byte AlignByte17;
        public byte AlignByte18;
        public byte AlignByte19;
        public double mVolDiagramRelStation;
                
        /// <summary>
        /// Bit set addressed through GetApproachFlag and SetApproachFlag. Flag value n maps to bit
        /// 1 &lt;&lt; n.
        /// </summary>
        public int mApproachFlags;
        public short mConflictingCircleLanesDiff;
        public short mPedVolumeCrossingLeg;
        public short mHCM2010RoundaboutCriticalHeadwayLeft;
        public short mHCM2010RoundaboutCriticalHeadwayRight;
        public int mHCM2010RoundaboutFollowUpHeadway;

        public short alignByteCrosswalkLengthDiff;
        public ushort mCrosswalkWidth;
        public byte mCrosswalkVehLanesNumber;
        public byte mCrosswalkRTIslandsNumber;
        public byte mCrosswalkControlType;
        public byte mUnusedByte3;
        public ushort mCrosswalkPhase;
        public ushort mCrosswalkExitPermLTurnVehFlow;
        public ushort mCrosswalkExitPermRTurnVehFlow;
        public ushort mCrosswalkEnterRTORVehFlow;
        public ushort mCrosswalkLeftCornerLeavingPedFlow;
        public ushort mCrosswalkRightCornerSizeA;
        public ushort mCrosswalkRightCornerSizeB;
        public ushort mCrosswalkRightCornerRadius;
        public uint mCrosswalkRightCornerArea;
        public ushort mCrosswalkRightCornerLeavingPedFlow;
        public ushort mCrosswalkRightCornerSidewalkPedFlow;
        public ushort m85thPercentileSpeed;

        public ushort mBicycleFlowRate;
        public ushort mBicycleCrossStreetWidth;
        public ushort mBicycleLaneWidth;
        public ushort mBicyclePavedShoulderWidth;

        public byte AlignByte20;
        public byte AlignByte21;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Overridable[] mHCM2010BaySegmentLength = new Overridable[3];
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010FlagUserApprovedThruOnSharedLR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)] public byte[] AlignFuture = new byte[3];
        public Overridable mHCM2010NumberOfVehiclesInMedianStorage;

        //HCM 6
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Overridable[] mHCM6thBaySegmentLength = new Overridable[3];
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thFlagUserApprovedThruOnSharedLR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)] public byte[] AlignFuture6th = new byte[3];
        public Overridable mHCM6thNumberOfVehiclesInMedianStorage;
        public ushort mStripedParkingWidth;
        public byte AlignByte22;

        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thWorkZonePresentOnIntersectionApproach;
        /// <summary>
        /// Both constructors set this to NOT_DEFINED unless
        /// mHCM6thWorkZoneTotalApproachWidthChangedByUser is already true.
        /// </summary>
        public double mHCM6thWorkZoneTotalApproachWidthInFeet;
        public short mHCM6thRoundaboutCriticalHeadwayLeft;
        public short mHCM6thRoundaboutCriticalHeadwayRight;
        public short mHCM6thROundaboutCriticalHeadwayByPass;
        public short mHCM6thRoundaboutFollowUpHeadwayLeft;
        public short mHCM6thRoundaboutFollowUpHeadwayRight;
        public short mHCM6thRoundaboutFollowUpHeadwayByPass;

        /// <summary>
        /// The fresh constructor sets both crosswalk widths to -1; the file constructor keeps the
        /// loaded values.
        /// </summary>
        public float mHCM2010CrosswalkWidthInFeet;
        public float mHCM6thCrosswalkWidthInFeet;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010CrosswalkWidthChangedByUser;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thCrosswalkWidthChangedByUser;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thWorkZoneTotalApproachWidthChangedByUser;
        public byte alignBytesHCM6thCrosswalkWidthChangedByUser;

        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMedianPresent;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMedianPresent;

        public short iHCM2010TWSCMainCrossWalkLength;
        public short iHCM2010TWSCAdditionalCrossWalkLength;
        public short iHCM6thTWSCMainCrossWalkLength;
        public short iHCM6thTWSCAdditionalCrossWalkLength;

        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMainCrossWalkLengthUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCAdditionalCrossWalkLengthUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMainCrossWalkLengthUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;

        public short iHCM2010TWSCMainCrosswalkThroughLanesCrossed;
        public short iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed;
        public short iHCM6thTWSCMainCrosswalkThroughLanesCrossed;
        public short iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed;

        public short iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed;
        public short iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed;
        public short iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed;
        public short iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed;

        public short iHCM2010TWSCMainPedestrianVolume;
        public short iHCM2010TWSCAdditionalPedestrianVolume;
        public short iHCM6thTWSCMainPedestrianVolume;
        public short iHCM6thTWSCAdditionalPedestrianVolume;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMainPedestrianVolumeUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCAdditionalPedestrianVolumeUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMainPedestrianVolumeUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCAdditionalPedestrianVolumeUserChanged;

        public short iHCM2010TWSCMainYieldRate;
        public short iHCM2010TWSCAdditionalYieldRate;
        public short iHCM6thTWSCMainYieldRate;
        public short iHCM6thTWSCAdditionalYieldRate;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMainYieldRateUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCAdditionalYieldRateUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMainYieldRateUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCAdditionalYieldRateUserChanged;

        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMainPedestrianPlatooning;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCAdditionalPedestrianPlatooning;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMainPedestrianPlatooning;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCAdditionalPedestrianPlatooning;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCMainPedestrianPlatooningUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCAdditionalPedestrianPlatooningUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCMainPedestrianPlatooningUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCAdditionalPedestrianPlatooningUserChanged;

        public byte alignBytesHCMTWSCPed1;
        public byte alignBytesHCMTWSCPed2;


        /// <summary>
        /// Reserved ints that keep room in the packed block ahead of endMark.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.I4)] public int[] futureUse = new int[24];
        /// <summary>
        /// EndMarker returns this name, and it closes the second CheckSum range. Fields declared
        /// after it fall outside both CheckSum ranges.
        /// </summary>
        public short endMark;

        public bool bLinkUsed;

        /// <summary>
        /// Seven slots indexed by the byte value of DirectionEnum. Every loop here starts at
        /// LN_U_TURN, so slot 0 (LN_NONE) is never read. clear, Assign and AssignLaneGroup release
        /// groups here through FreeAndNil.
        /// </summary>
        public TCLaneGroup[] lngrps = new TCLaneGroup[7];
        /// <summary>
        /// writeChildren writes this name first among the children, and the file constructor reads
        /// it right after the inherited block.
        /// </summary>
        public string mApproachName = string.Empty;
        /// <summary>
        /// Owning network and node, both typed as TBaseClass and cast to TCNetwork or TCNode at
        /// each use.
        /// </summary>
        public TBaseClass mApproachNet;
        public TBaseClass mApproachNode;
        /// <summary>
        /// Both constructors and clear() reset this to NEW_APPROACH_LANES_NOT_SET.
        /// </summary>
        public int mNewApproachLanesNumber;

        public float iHCM2010TWSCMainCriticalHeadway;
        public float iHCM2010TWSCMainProbBlockedLane;
        public float iHCM2010TWSCMainDelayForAdqGap;
        public float iHCM2010TWSCMainProbDelayedCrossing;
        public float iHCM2010TWSCMainAvgPedDelay;
        public float iHCM2010TWSCAdditionalCriticalHeadway;
        public float iHCM2010TWSCAdditionalProbBlockedLane;
        public float iHCM2010TWSCAdditionalDelayForAdqGap;
        public float iHCM2010TWSCAdditionalProbDelayedCrossing;
        public float iHCM2010TWSCAdditionalAvgPedDelay;
        public float dHCM2010TWSCPedApproachDelay;
        public string strHCM2010TWSCPedApproachLOS = string.Empty;

        public float iHCM6thTWSCMainCriticalHeadway;
        public float iHCM6thTWSCMainProbBlockedLane;
        public float iHCM6thTWSCMainDelayForAdqGap;
        public float iHCM6thTWSCMainProbDelayedCrossing;
        public float iHCM6thTWSCMainAvgPedDelay;
        public float iHCM6thTWSCAdditionalCriticalHeadway;
        public float iHCM6thTWSCAdditionalProbBlockedLane;
        public float iHCM6thTWSCAdditionalDelayForAdqGap;
        public float iHCM6thTWSCAdditionalProbDelayedCrossing;
        public float iHCM6thTWSCAdditionalAvgPedDelay;
        public float dHCM6thTWSCPedApproachDelay;
        public string strHCM6thTWSCPedApproachLOS = string.Empty;


        public static TCApproach CreateB(TBaseClass own, TBaseClass a_net, int idNum)
        {
            // Factory that forwards to the fresh-instance constructor.
            return new TCApproach(own, a_net, idNum);
        }

        // Procedure TCApproach.Create(own,a_net:TBaseClass; idNum:Integer);
        public TCApproach(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // Street-name and volume-diagram placement is zeroed, then the node and network links
            // are set. This happens before clear(), which reads network defaults through
            // GetNetA(this).
            mStreetNameOverLink = false;
            mStreetNameRelStation = 0;
            mVolDiagramSwitchPosition = false;
            mVolDiagramRelStation = 0;
            // own must be a TCNode, because its mNodeId becomes mAppDestinNodeId below.
            mApproachNode = own;
            mApproachNet = a_net;
            TBaseClass.CreateB(own, a_net, idNum);
            // clear() drops lane groups and restores defaults. The slot id and destination node id
            // are assigned after it, so its resets cannot overwrite them.
            clear();
            mApproachId = idNum;
            mAppDestinNodeId = ((TCNode)mApproachNode).mNodeId;
            mNewApproachLanesNumber = LegacySynApproachUnitUnit.NEW_APPROACH_LANES_NOT_SET;

            if (!mHCM6thWorkZoneTotalApproachWidthChangedByUser)
            {
                mHCM6thWorkZoneTotalApproachWidthInFeet = CommonConstants.NOT_DEFINED;
            }


            // -1 marks both crosswalk widths as not yet given for a new approach.
            mHCM2010CrosswalkWidthInFeet = -1;
            mHCM6thCrosswalkWidthInFeet = -1;

        }

        public static TCApproach CreateFromFile(TBaseClass a_net, DBufferedFile bf, int size)
        {
            // Factory that forwards to the file-reading constructor.
            return new TCApproach(a_net, bf, size);
        }


        // Procedure TCApproach.CreateFromFile(a_net:TBaseClass; bf:TBuffFile; size:Integer);
        public TCApproach(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            //Integer
            int a = 0;
            mStreetNameOverLink = false;
            mStreetNameRelStation = 0;
            mVolDiagramSwitchPosition = false;
            mVolDiagramRelStation = 0;
            mApproachNet = a_net;
            // Reads the packed block from bf. Every step below depends on fields it fills, such as
            // mAppDestinNodeId, mApproachId and bLinkWeights.
            CreateFromFileInherited(a_net, bf, size);
            // This lookup must come after the read, since it uses the loaded mAppDestinNodeId to
            // find the node.
            mApproachNode = ((TCNetwork)mApproachNet).NetNode(mAppDestinNodeId);
            // The name follows the packed block in the stream, matching the order writeChildren
            // uses.
            bf.ReadString(ref mApproachName);
            ((TCNode)mApproachNode).SetApprch(mApproachId, this);
            // Without link weights, the nine stored factors are thrown away and reset to 100, the
            // same value clear() uses.
            if (!bLinkWeights)
            {
                for (a = 1; a <= 9; a++)
                {
                    sinkWtFact[a - 1] = 100;
                } //a


            }

            // These values are reset rather than taken from the file, in the same way as the fresh
            // constructor.
            mNewApproachLanesNumber = LegacySynApproachUnitUnit.NEW_APPROACH_LANES_NOT_SET;
            if (!mHCM6thWorkZoneTotalApproachWidthChangedByUser)
            {
                mHCM6thWorkZoneTotalApproachWidthInFeet = CommonConstants.NOT_DEFINED;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern. clear() releases the lane groups only when disposing, the
            // base cleanup runs once, and disposedValue makes repeat calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    clear();
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }


        public bool AllowQuick(TCApproach app2)
        {
            //Boolean
            bool a = false;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            // Returns true only when both RangeChanged checks report no change and each of the six
            // direction slots is filled in both approaches or in neither, with every filled pair
            // passing its own AllowQuick. The first failing test returns false.
            a = false;
            if (GrapHelpUnitUnit.RangeChanged(mAppDestinNodeId, pntVolDiag, app2.mAppDestinNodeId))
            {
                return a;
            }

            //mStorageLength
            if (GrapHelpUnitUnit.RangeChanged(mStorageLength, futureUse, app2.mStorageLength))
            {
                return a;
            }

            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                // A slot filled on only one side fails here. This also guarantees that app2's
                // group is non-null in the AllowQuick call below.
                if ((lngrps[(byte)b] != null) != (app2.lngrps[(byte)b] != null))
                {
                    return a;
                }

                if (lngrps[(byte)b] != null)
                {
                    if (!lngrps[(byte)b].AllowQuick(app2.lngrps[(byte)b]))
                    {
                        return a;
                    }
                }
            } //b
            a = true;
            return a;
        }

        // Function TCApproach.ApproachEntryVolume(bAdj:Boolean):Integer;
        public int ApproachEntryVolume(bool bAdj)
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            //TLaneGroup
            TCLaneGroup b;
            //Integer
            int c = 0;
            //Integer
            int d = 0;
            //Integer
            int e = 0;
            TCNode f;
            //TCNode
            TCNode g;
            int i = 0;
            int j = 0;
            j = 0;
            c = 0;
            // Starts at the upstream node and at the slot there, mReverseApproachId, that points
            // back toward this approach. The result is 0 unless that slot is 1 to 9.
            f = LegacySynApproachUnitUnit.GetNetA(this).nodes[mAppSourceNodeId];
            e = mReverseApproachId;
            if (e >= 1 && e <= 9)
            {
                // Passes straight through bend nodes. Each step takes the bend's through leg for
                // e, moves to the node at its far end, and takes that leg's reverse slot as the
                // new e. A reverse slot of 0 stops the walk with f still on the bend, so the total
                // stays 0. The counter ends the walk after at most 11 moves.
                while (f is TCLegacyBend)
                {
                    g = LegacySynApproachUnitUnit.GetNetA(this).nodes[f.GetAdjacentNodeId(f.FindClassicThruApproachId(e))];
                    i = f.GetReverseApproachId(f.FindClassicThruApproachId(e));
                    if (i == 0)
                    {
                        break;
                    }
                    else
                    {
                        e = i;
                        f = g;
                    }

                    c++;
                    if (c > 10)
                    {
                        break;
                    }
                }

                // At the intersection reached, it sums every lane group, on any connected leg,
                // whose movement exits into slot e, which is the leg heading toward this approach.
                // bAdj picks the PHF-adjusted volume; otherwise it uses the growth-adjusted volume
                // from GetVolSpec.
                if (f is TCLegacyIntersection)
                {
                    for (d = 1; d <= 9; d++)
                    {
                        if (f.GetAdjacentNodeId(d) != 0)
                        {
                            for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
                            {
                                b = f.GetLG(d, a);
                                if (b != null && b.mDestinationApproachId == e)
                                {
                                    if (bAdj)
                                    {
                                        j = j + b.mPHFAdjustedVol;
                                    }
                                    else
                                    {
                                        j = j + b.GetVolSpec(sVolAdjustsEnum.VOL_ADJ_GROWTH);
                                    }
                                }
                            }
                        }
                    } //d
                }
            }

            return j;
        }

        // Function TCApproach.ApproachExitVolume(bAdj:Boolean):Integer;
        public int ApproachExitVolume(bool bAdj)
        {
            //Integer
            int a = 0;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            // Sums this approach's own lane groups, PHF-adjusted when bAdj is set and
            // growth-adjusted otherwise. With no group present the result is 0.
            a = 0;
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    if (bAdj)
                    {
                        a = a + lngrps[(byte)b].mPHFAdjustedVol;
                    }
                    else
                    {
                        a = a + lngrps[(byte)b].GetVolSpec(sVolAdjustsEnum.VOL_ADJ_GROWTH);
                    }
                }
            } //b
            return a;
        }

        // Function TCApproach.ApproachLanesNumber:Integer;
        public int ApproachLanesNumber()
        {
            //Integer
            int a = 0;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            // Total lanes over all present lane groups. GetNumberOfLanes computes the same sum.
            a = 0;
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    a = a + lngrps[(byte)b].mLaneGroupLanesNumber;
                }
            } //b
            return a;
        }

        // Function TCApproach.ApproachLanesNumberWithoutStorage:Integer;
        public int ApproachLanesNumberWithoutStorage()
        {
            //Integer
            int a = 0;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            a = 0;
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    a = a + lngrps[(byte)b].mLaneGroupLanesNumber;
                }
            } //b
            // Storage lanes on a side are removed only if that side has a positive storage length.
            // Example: 4 group lanes, a left length of 150 with 1 storage lane, and a right length
            // of 0 with 2 storage lanes give 4 - 1 = 3.
            if (mStorageLength[0] > 0)
            {
                a = a - GrapHelpUnitUnit.OverridableToInt(mFStorageLanes[0]);
            }

            if (mStorageLength[1] > 0)
            {
                a = a - GrapHelpUnitUnit.OverridableToInt(mFStorageLanes[1]);
            }

            // Clamped, so storage counts larger than the lane total give 0 rather than a negative
            // count.
            a = Math.Max(0, a);
            return a;
        }

        // Function TCApproach.ApproachLengthAdj80:Integer;
        public int ApproachLengthAdj80()
        {
            //Integer
            int a = 0;
            // Shortens the link distance by 240 in metric networks and by 80 otherwise, with a
            // floor of 1. In a non-metric network a distance of 300 gives 220, and a distance of
            // 60 gives 1. DistanceAdjusted80 applies the same rule to a distance passed in.
            if (LegacySynApproachUnitUnit.GetNetA(this).mIsMetric)
            {
                a = InputApproachLinkDistance() - 240;
            }
            else
            {
                a = InputApproachLinkDistance() - 80;
            }

            if (a <= 0)
            {
                a = 1;
            }
            return a;
        }

        // Function TCApproach.CalcMedianWidth:Integer;
        public int CalcMedianWidth()
        {
            //Integer
            int a = 0;
            a = CalcMedianWidthPass1();
            //TCApproach
            TCApproach b = ((TCNode)mApproachNode).GetApproach(10 - mApproachId);
            if (b != null)
            {
                a = Math.Max(a, b.CalcMedianWidthPass1());
            }
            return a;
        }

        // Function TCApproach.CalcMedianWidthPass1:Integer;
        public int CalcMedianWidthPass1()
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            //Integer
            int b = 0;
            //Integer
            int c = 0;
            //Integer
            int d = 0;
            TCNode g;
            //TCNode
            g = (TCNode)mApproachNode;
            // d is the total width, lane width times lanes, of the U-turn, second-left and left
            // groups. It is counted only when the node is a TCLegacyIntersection and stays 0 at
            // other node kinds.
            d = 0;
            if (g is TCLegacyIntersection)
            {
                for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_LEFT_TURN; a++)
                {
                    if (lngrps[(byte)a] != null)
                    {
                        d = d + lngrps[(byte)a].mLaneWidth * lngrps[(byte)a].mLaneGroupLanesNumber;
                    }
                } //b
            }

            // c is this approach's own left storage width. b becomes the reverse approach's left
            // storage width when the upstream node and that approach both exist, and stays 0
            // otherwise.
            c = GetStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT);
            b = 0;
            if (mAppSourceNodeId > 0)
            {
                TCApproach e;
                TCNode f = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId);
                if (f != null)
                {
                    e = f.GetApproach(mReverseApproachId);
                    if (e != null)
                    {
                        b = e.GetStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT);
                    }
                }
            }

            // Only the part of the reverse storage width beyond this side's own storage is added,
            // never a negative amount. Example: left groups 12 wide, own storage 12 and reverse
            // storage 24 give 12 + (24 - 12) = 24. With a reverse storage of 10 the result is 12 +
            // 0.
            b = b - Math.Min(b, c);
            return d + b;
        }

        // Function TCApproach.CalcTravelTime:Integer;
        public int CalcTravelTime()
        {
            //Integer
            int a = 0;
            //Integer
            int b = 0;
            // Computes distance times 36000, divided by speed times 10000 in metric networks or by
            // speed times FEET_IN_MILE otherwise, through MulDiv. Metric example: distance 500 at
            // speed 50 gives 500 * 36000 / 500000 = 36.
            b = GrapHelpUnitUnit.OverridableToInt(mInputApproachLinkDistance);
            if (LegacySynApproachUnitUnit.GetNetA(this).mIsMetric)
            {
                a = DelphiFunctions.MulDiv(b, 36000, mApproachSpeed * 10000);
            }
            else
            {
                a = DelphiFunctions.MulDiv(b, 36000, mApproachSpeed * GrapHelpUnitUnit.FEET_IN_MILE);
            }
            return a;
        }

        // Function TCApproach.CheckSum:Integer;
        public int CheckSum()
        {
            //Integer
            int a = 0;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            // Sums CheckSumEx over two named field ranges, mAppDestinNodeId to pntVolDiag and
            // appHeadway to endMark, then adds each present lane group's CheckSum. bVolDiagMoved,
            // mForcedApproachId and the two padding bytes between the ranges, as well as
            // everything after endMark, don't affect the result.
            a = GrapHelpUnitUnit.CheckSumEx(this, nameof(mAppDestinNodeId), nameof(pntVolDiag), 2);
            a = a + GrapHelpUnitUnit.CheckSumEx(this, nameof(appHeadway), nameof(endMark), 2);
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    a = a + lngrps[(byte)b].CheckSum();
                }
            } //b
            return a;
        }

        // Function TCApproach.CrossLink:Integer;
        public int CrossLink()
        {
            //Integer
            int a = 0;
            //Integer
            int b = 0;
            //TDirection
            DirectionEnum c = DirectionEnum.LN_NONE;
            // b is the slot that continues straight through from this approach at this node.
            b = ((TCNode)mApproachNode).FindClassicThruApproachId(mApproachId);
            a = 0;
            // Scans from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2, skipping U-turns, and keeps
            // overwriting a. The result is the destination of the right-most present group that
            // doesn't lead to the through slot, or 0 if every group goes through or none exists.
            for (c = DirectionEnum.LN_LEFT_TURN_2; c <= DirectionEnum.LN_RIGHT_TURN_2; c++)
            {
                if (lngrps[(byte)c] != null && lngrps[(byte)c].mDestinationApproachId != b)
                {
                    a = lngrps[(byte)c].mDestinationApproachId;
                }
            } //b
            return a;
        }

        // Function TCApproach.DistanceAdjusted80(Integer dist ):Integer;
        public int DistanceAdjusted80(int dist)
        {
            //Integer
            int a = 0;
            // Same rule as ApproachLengthAdj80, applied to dist: 240 less in metric networks, 80
            // less otherwise, and never below 1.
            if (LegacySynApproachUnitUnit.GetNetA(this).mIsMetric)
            {
                a = dist - 240;
            }
            else
            {
                a = dist - 80;
            }

            if (a <= 0)
            {
                a = 1;
            }
            return a;
        }

        // Function TCApproach.Duplicate(own:TBaseClass):TCApproach;
        public TCApproach Duplicate(TBaseClass own)
        {
            // Instantiates whatever class is registered in TCNetwork.classrefs[3], passing own,
            // own's network and the same slot id, so a subclass registered there is produced.
            // Assign then copies the data. own must be a TCNode.
            TCApproach a = Activator.CreateInstance(TCNetwork.classrefs[3], own, ((TCNode)own).GetNodeNet(), mApproachId) as TCApproach;
            a.Assign(own, this);
            return a;
        }

        // Event TCApproach.EndMarker:string;
        public override string EndMarker()
        {
            return nameof(endMark);
        }

        // Function TCApproach.FindDirectionToApproach(approach_id:Integer):TDirection;
        public DirectionEnum FindDirectionToApproach(int approach_id)
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            a = DirectionEnum.LN_NONE;
            // Ids outside 1 to 9 return LN_NONE without scanning.
            if (approach_id < 1 || approach_id > 9)
            {
                return a;
            }

            // Scans from U-turn to second right and returns the first direction whose group leads
            // to the requested slot. When two groups head there, the one further left wins.
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null && lngrps[(byte)b].mDestinationApproachId == approach_id)
                {
                    a = b;
                    return a;
                }
            } //b
            return a;
        }

        // Function TCApproach.FindLinkDistanceBetweenNodes:Integer;
        public int FindLinkDistanceBetweenNodes()
        {
            //Integer
            int a = 0;
            //PointType
            PointInfo[] b = new PointInfo[4];
            //Line_Type
            LineInfo c;
            // Straight approaches use the node-to-node length. Curved ones measure the cubic
            // Bezier from this node through both control points to the source node, which must
            // then exist.
            c = new LineInfo();
            GetApproachNodesLine(ref c);
            a = c.length;
            if (mApproachIsCurved)
            {
                b[0] = ((TCNode)mApproachNode).mCNodePoint;
                b[1] = mBezierPoint1;
                b[2] = mBezierPoint2;
                b[3] = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId).mCNodePoint;
                a = linecalc6Unit.BezierLength(b);
            }
            return a;
        }

        // Function TCApproach.FindMainDirection:TDirection;
        public DirectionEnum FindMainDirection()
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            //Integer
            int b = 0;
            // Only left, through and right are checked for a group that ends at the node's through
            // slot. If none does, the prime direction is returned instead.
            b = ((TCNode)mApproachNode).FindClassicThruApproachId(mApproachId);
            for (a = DirectionEnum.LN_LEFT_TURN; a <= DirectionEnum.LN_RIGHT_TURN; a++)
            {
                if (lngrps[(byte)a] != null && lngrps[(byte)a].mDestinationApproachId == b)
                {
                    return a;
                }
            } //b
            return FindPrimeDirection();
        }

        // Function TCApproach.FindPrimeDirection:TDirection;
        public DirectionEnum FindPrimeDirection()
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            // The order of preference is through, then left, then right. With none present it
            // still returns LN_THRU, so callers can receive a direction whose slot is empty.
            if (lngrps[(byte)DirectionEnum.LN_THRU] != null)
            {
                a = DirectionEnum.LN_THRU;
            }
            else if (lngrps[(byte)DirectionEnum.LN_LEFT_TURN] != null)
            {
                a = DirectionEnum.LN_LEFT_TURN;
            }
            else if (lngrps[(byte)DirectionEnum.LN_RIGHT_TURN] != null)
            {
                a = DirectionEnum.LN_RIGHT_TURN;
            }
            else
            {
                a = DirectionEnum.LN_THRU;
            }

            return a;
        }

        // Function TCApproach.FindRightestDirection:TDirection;
        public DirectionEnum FindRightestDirection()
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            // Walks from second right back to left, so U-turn groups are never returned. LN_NONE
            // means no group from left to second right exists.
            for (a = DirectionEnum.LN_RIGHT_TURN_2; a >= DirectionEnum.LN_LEFT_TURN; a--)
            {
                if (lngrps[(byte)a] != null)
                {
                    return a;
                }
            } //b
            return DirectionEnum.LN_NONE;
        }

        // Function TCApproach.GetApproachFlag(flag:TSIM_ApproachFlag):Boolean;
        public bool GetApproachFlag(SIM_ApproachFlagEnum flag)
        {
            //Boolean
            bool a = false;
            //Integer
            int b = 0;
            a = false;
            b = (int)flag;
            if (b >= 0 || b < 32)
            {
                // Flag n tests bit 1 << n of mApproachFlags; for example, flag value 3 checks mask
                // 8.
                if ((mApproachFlags & (1 << b)) != 0)
                {
                    a = true;
                }
            }
            return a;
        }

        // Function TCApproach.HasRightChannel:Boolean;
        public bool HasRightChannel()
        {
            // Any channel code above RT_CHANNEL_NONE counts as a right channel.
            return mRightChannelType > Convert.ToByte(LegacySynApproachUnitUnit.RT_CHANNEL_NONE);
        }

        // Function TCApproach.InputApproachLinkDistance:Integer;
        public int InputApproachLinkDistance()
        {
            // Integer form of the link distance, used by ApproachLengthAdj80 and scaled through in
            // ConvertUnits.
            return GrapHelpUnitUnit.OverridableToInt(mInputApproachLinkDistance);
        }

        // Function TCApproach.IsLaned(lg_dir:TDirection):Boolean;
        public bool IsLaned(DirectionEnum lg_dir)
        {
            //Boolean
            bool a = false;
            //TCLaneGroup
            var lngrp = lngrps[(byte)lg_dir];
            // A missing group is never laned. A present group is laned if it has lanes of its own,
            // or, with zero lanes, if LaneGroupIsSharedWithMain holds.
            if (lngrp == null)
            {
                a = false;
                return a;
            }

            a = true;
            if (lngrp.mLaneGroupLanesNumber > 0)
            {
                return a;
            }

            if (LaneGroupIsSharedWithMain(lg_dir))
            {
                return a;
            }

            a = false;
            return a;
        }

        // Function TCApproach.IsPhaseable(lg_dir:TDirection):Boolean;
        public bool IsPhaseable(DirectionEnum lg_dir)
        {
            //Boolean
            bool a = false;
            //TCLaneGroup
            TCLaneGroup b = lngrps[(byte)lg_dir];
            if (b == null)
            {
                a = false;
                return a;
            }

            a = true;
            if (b.mLaneGroupLanesNumber > 0)
            {
                return a;
            }

            // Groups with zero lanes count only for directions up to LN_THRU (U-turn, second left,
            // left, through), and only with volume above 0 or when shared with the main group.
            // Zero-lane right turns are never phaseable.
            if (lg_dir <= DirectionEnum.LN_THRU)
            {
                if (b.mLaneGroupVolume > 0)
                {
                    return a;
                }

                if (LaneGroupIsSharedWithMain(lg_dir))
                {
                    return a;
                }
            }

            a = false;
            return a;
        }

        // Function TCApproach.LaneGroupIsRightChannel(direction:TDirection):Boolean;
        public bool LaneGroupIsRightChannel(DirectionEnum direction)
        {
            // True only for the right-most present direction, and only while a right channel type
            // is set.
            return direction == FindRightestDirection() && mRightChannelType > Convert.ToByte(LegacySynApproachUnitUnit.RT_CHANNEL_NONE);
        }

        // Function TCApproach.LaneGroupIsSharedWithMain(lg_dir:TDirection):Boolean;
        public bool LaneGroupIsSharedWithMain(DirectionEnum lg_dir)
        {
            //Boolean
            bool a = false;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            //TCLaneGroup
            TCLaneGroup c;
            //TDirection
            DirectionEnum d = DirectionEnum.LN_NONE;
            //TDirection
            DirectionEnum e = DirectionEnum.LN_NONE;
            //Boolean
            bool f = false;
            c = lngrps[(byte)lg_dir];
            if (c == null)
            {
                a = false;
                return a;
            }

            a = true;
            // A group with no lanes but positive volume is treated as shared at once.
            if (c.mLaneGroupLanesNumber == 0 && c.mLaneGroupVolume > 0)
            {
                return a;
            }

            d = FindPrimeDirection();
            e = DirectionEnum.LN_NONE;
            // The prime direction is never reported as sharing with itself.
            if (lg_dir == d)
            {
                a = false;
                return a;
            }

            // Walks from the prime direction toward lg_dir and stops before reaching it. f ends
            // true when the last present group passed has lanes or is the prime group; otherwise e
            // keeps that last zero-lane group. A missing prime group, possible when
            // FindPrimeDirection falls back to LN_THRU, is simply skipped.
            f = false;
            if (lg_dir < d)
            {
                for (b = d; b >= lg_dir; b--)
                {
                    if (b == lg_dir)
                    {
                        break;
                    }

                    if (lngrps[(byte)b] != null)
                    {
                        if (lngrps[(byte)b].mLaneGroupLanesNumber > 0 || b == d)
                        {
                            f = true;
                        }
                        else
                        {
                            f = false;
                            e = b;
                        }
                    }
                } //b

            }
            else
            {
                for (b = d; b <= lg_dir; b++)
                {
                    if (b == lg_dir)
                    {
                        break;
                    }

                    if (lngrps[(byte)b] != null)
                    {
                        if (lngrps[(byte)b].mLaneGroupLanesNumber > 0 || b == d)
                        {
                            f = true;
                        }
                        else
                        {
                            f = false;
                            e = b;
                        }
                    }
                } //b
            }

            // With f set, the group's own mIsSharedBySettings decides. Otherwise, with positive
            // volume and a zero-lane group e in between, that group's setting decides; failing
            // both, the result is whether volume is positive. Example: prime THRU present and
            // LN_LEFT_TURN queried; the walk sees THRU, sets f, and the left group's own setting
            // decides.
            if (f)
            {
                a = c.mIsSharedBySettings;
            }
            else if (c.mLaneGroupVolume > 0 && e != 0)
            {
                a = lngrps[(byte)e].mIsSharedBySettings;
            }
            else
            {
                a = c.mLaneGroupVolume > 0;
            }

            return a;
        }

        // Function TCApproach.LineAngle:Integer;
        public int LineAngle()
        {
            //Line_Type
            LineInfo a;
            // Angle of the segment from this node toward the source node. On a curved approach the
            // far point becomes mBezierPoint1, giving the direction in which the curve leaves this
            // node.
            a = new LineInfo();
            GetApproachNodesLine(ref a);
            if (mApproachIsCurved)
            {
                a.p2 = mBezierPoint1;
                linecalc6Unit.CalcLineInfo(ref a);
            }

            return linecalc6Unit.LineAngle(a);
        }

        // Function TCApproach.LinkVol:Integer;
        public int LinkVol()
        {
            //Integer
            int a = 0;
            //Integer
            int b = 0;
            //Integer
            int c = 0;
            // At an intersection, the link volume is simply this approach's own PHF-adjusted exit
            // volume.
            if (((TCNode)mApproachNode) is TCLegacyIntersection)
            {
                return ApproachExitVolume(true);
            }

            TCNode d = (TCNode)mApproachNode;
            int e = 0;
            // Otherwise it follows traffic through bend nodes. At each bend it takes the through
            // slot for a, the node beyond that leg, and the leg's reverse slot, which is the
            // approach at the next node that receives this traffic. A reverse slot of 0 stops with
            // d still a bend; at most 11 moves are made.
            a = mApproachId;
            while (d is TCLegacyBend)
            {
                b = d.FindClassicThruApproachId(a);
                c = d.GetAdjacentNodeId(b);
                a = d.mApproachs[b].mReverseApproachId;
                if (a == 0)
                {
                    break;
                }
                else
                {
                    d = LegacySynApproachUnitUnit.GetNetA(this).NetNode(c);
                }

                e++;
                if (e > 10)
                {
                    break;
                }
            } //DO UNTIL Stop;

            // If an intersection approach was reached, its exit volume is used. Otherwise the
            // method falls back to the volume entering from upstream through ApproachEntryVolume.
            if (d is TCLegacyIntersection && a != 0)
            {
                return d.mApproachs[a].ApproachExitVolume(true);
            }
            else
            {
                return ApproachEntryVolume(true);
            }
        }

        // Function TCApproach.objectType:TObjType;
        public override eObjType objectType()
        {
            return eObjType.OT_APP;
        }

        // Function TCApproach.ReverseApp:TCApproach;
        public TCApproach ReverseApp()
        {
            TCApproach a = null;
            // Returns null when there is no source node, when that node isn't found, or when the
            // reverse slot is outside 1 to 9.
            if (mAppSourceNodeId > 0)
            {

                TCNode b = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId);
                if (b != null)
                {
                    if (mReverseApproachId >= 1 && mReverseApproachId <= 9)
                    {
                        a = b.mApproachs[mReverseApproachId];
                    }
                }
            }
            return a;
        }

        // Function TCApproach.StorageType(f: TDirection): TSIM_StorageType;
        public SIM_StorageType StorageType(DirectionEnum f)
        {
            //TSIM_StorageType
            SIM_StorageType a = SIM_StorageType.STORAGE_NONE;
            a = SIM_StorageType.STORAGE_NONE;
            // Left and right turns map to their storage sides, and through maps to through
            // storage. A U-turn uses left storage only when no left-turn group exists. Second
            // left, second right and LN_NONE give STORAGE_NONE.
            switch (f)
            {
                case DirectionEnum.LN_LEFT_TURN:
                    a = SIM_StorageType.STORAGE_LEFT;
                    break;
                //LN_LEFT_TURN
                case DirectionEnum.LN_RIGHT_TURN:
                    a = SIM_StorageType.STORAGE_RIGHT;
                    break;
                //LN_RIGHT_TURN
                case DirectionEnum.LN_U_TURN:
                    if (lngrps[(byte)DirectionEnum.LN_LEFT_TURN] == null)
                    {
                        a = SIM_StorageType.STORAGE_LEFT;
                    }

                    break;

                case DirectionEnum.LN_THRU:
                    a = SIM_StorageType.STORAGE_THRU;
                    break;

                    //LN_THRU
            }
            return a;
        }

        // Function TCApproach.StreetNameRelStation:Double;
        public double StreetNameRelStation()
        {
            return mStreetNameRelStation;
        }

        // Function TCApproach.stringSizeOf:Integer;
        public override int StringSizeOf()
        {
            // Two more than the name's character count, for example 9 for a seven-character name.
            return 2 + mApproachName.Length;
        }

        // Procedure TCApproach.AddRemoveCurve;
        public void AddRemoveCurve()
        {
            TCNode a;
            TCApproach b;
            TCNode c = (TCNode)mApproachNode;
            // Looks up the source node and the reverse approach first. The source node must exist,
            // while a missing reverse approach is allowed.
            a = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId);
            b = a.GetApproach(mReverseApproachId);
            // Toggles curvature inside one network transaction. Both end nodes are saved for undo
            // before any change, and both get dirLane and dirSetLGs added to their current
            // changes.
            if (mApproachIsCurved)
            {
                LegacySynApproachUnitUnit.GetNetA(this).BeginTrans(true);
                c.SaveForUndo();
                a.SaveForUndo();
                // Straightening keeps the stored Bezier points; with the flag off, geometry code
                // no longer reads them.
                mApproachIsCurved = false;
                if (b != null)
                {
                    b.mApproachIsCurved = false;
                }

                c.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
                {
                    ChangeEnumsSetEnum.dirLane,
                    ChangeEnumsSetEnum.dirSetLGs
                });
                a.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
                {
                    ChangeEnumsSetEnum.dirLane,
                    ChangeEnumsSetEnum.dirSetLGs
                });
                LegacySynApproachUnitUnit.GetNetA(this).EndTrans(new SetOf<EFlagsEnum>());
            }
            else
            {
                LegacySynApproachUnitUnit.GetNetA(this).BeginTrans(true);
                c.SaveForUndo();
                a.SaveForUndo();
                mApproachIsCurved = true;
                c.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
                {
                    ChangeEnumsSetEnum.dirLane,
                    ChangeEnumsSetEnum.dirSetLGs
                });
                a.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
                {
                    ChangeEnumsSetEnum.dirLane,
                    ChangeEnumsSetEnum.dirSetLGs
                });
                // New control points sit at the thirds of the straight segment, point 1 near this
                // node. With this node at (0,0,0) and the source at (300,600,30), point 1 is
                // (100,200,10) and point 2 is (200,400,20). Integer division truncates any
                // remainder.
                mBezierPoint1.x = (2 * c.mCNodePoint.x + a.mCNodePoint.x) / 3;
                mBezierPoint1.y = (2 * c.mCNodePoint.y + a.mCNodePoint.y) / 3;
                mBezierPoint1.z = (2 * c.mCNodePoint.z + a.mCNodePoint.z) / 3;
                mBezierPoint2.x = (c.mCNodePoint.x + 2 * a.mCNodePoint.x) / 3;
                mBezierPoint2.y = (c.mCNodePoint.y + 2 * a.mCNodePoint.y) / 3;
                mBezierPoint2.z = (c.mCNodePoint.z + 2 * a.mCNodePoint.z) / 3;
                // The reverse approach shares the same curve, so it gets the points swapped: its
                // own node is the source node here, and its point 1 must lie near it.
                if (b != null)
                {
                    b.mApproachIsCurved = true;
                    b.mBezierPoint2 = mBezierPoint1;
                    b.mBezierPoint1 = mBezierPoint2;
                }

                LegacySynApproachUnitUnit.GetNetA(this).EndTrans(new SetOf<EFlagsEnum>());
            }
        }

        // Procedure TCApproach.Assign(own:TBaseClass; src:TCApproach);
        public virtual void Assign(TBaseClass own, TCApproach src)
        {
            DirectionEnum a = DirectionEnum.LN_NONE;
            // Copies the base data first, then the name. The destination node id is recomputed
            // from this instance's own node rather than copied, so a duplicate placed on another
            // node points at that node.
            assign(src);
            mApproachName = src.mApproachName;
            mAppDestinNodeId = ((TCNode)mApproachNode).mNodeId;
            for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
            {
                // Each existing group is released, then replaced by src's group duplicated with
                // this approach as owner. Slots that are empty in src end up empty here.
                DelphiFunctions.FreeAndNil(ref lngrps[(byte)a]);
                if (src.lngrps[(byte)a] != null)
                {
                    lngrps[(byte)a] = src.lngrps[(byte)a].Duplicate(this);
                }
            } //2b
        }

        // Procedure TCApproach.ChangeLaneGroupsAppId( change_approach_ids:arDirection);
        public void ChangeLaneGroupsAppId(int[] change_approach_ids)
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
            {
                if (lngrps[(byte)a] != null)
                {
                    // Remaps both slot ids of each group by table lookup indexed by the old id.
                    // For example, with change_approach_ids[2] = 6, a group heading to slot 2 now
                    // heads to slot 6. The table needs an entry for every id in use.
                    lngrps[(byte)a].mDestinationApproachId = change_approach_ids[lngrps[(byte)a].mDestinationApproachId];
                    lngrps[(byte)a].mLaneGroupApproachId = change_approach_ids[lngrps[(byte)a].mLaneGroupApproachId];
                }
            } //b
        }

        // Procedure TCApproach.clear;
        public override void clear()
        {
            //Integer
            int a = 0;
            //TDirection
            DirectionEnum b = DirectionEnum.LN_NONE;
            // Resets base data first, then drops every lane group and restores the link, speed,
            // storage and geometry defaults.
            base.clear();
            mApproachName = string.Empty;
            for (b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                DelphiFunctions.FreeAndNil(ref lngrps[(byte)b]);
            } //b

            mAppSourceNodeId = 0;
            mReverseApproachId = 0;
            mInputApproachLinkDistance = GrapHelpUnitUnit.IntToOverridable(0);
            FTravelTime = GrapHelpUnitUnit.IntToOverridable(0);
            mRoundaboutMaxExitLaneId = 0;
            // Speed, crosswalk width and tapers come from network defaults, so the network must be
            // reachable through GetNetA when clear runs; the constructors set mApproachNet before
            // calling it.
            mApproachSpeed = LegacySynApproachUnitUnit.GetNetA(this).mTravelSpeed;
            PercMidBlock = 0;
            mGrade = 0;
            mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            mInputApproachLanesNumberPlus1 = 0;
            bDropLeft = false;
            appHeadway = 100;
            bvolDiagMoved = false;
            // All nine sink weights restart at 100 and their SinkFromVol entries at 0.
            for (a = 1; a <= 9; a++)
            {
                sinkWtFact[a - 1] = 100;
                SinkFromVol[a - 1] = 0;
            } //a

            bLinkWeights = false;
            cMedianType = 0;
            nMedianStorage = 0;
            mRightChannelType = Convert.ToByte(LegacySynApproachUnitUnit.RT_CHANNEL_NONE);
            if (LegacySynApproachUnitUnit.GetNetA(this).mIsMetric)
            {
                RightRadius = 150;
            }
            else
            {
                RightRadius = 50;
            }

            CWWidth = LegacySynApproachUnitUnit.GetNetA(this).defCross;
            mTaper[0] = LegacySynApproachUnitUnit.GetNetA(this).defTaper;
            mTaper[1] = LegacySynApproachUnitUnit.GetNetA(this).defTaper;

            mLaneChangeDists[0] = GrapHelpUnitUnit.IntToOverridable(0);
            mLaneChangeDists[1] = GrapHelpUnitUnit.IntToOverridable(0);
            mLaneChangeDists[2] = GrapHelpUnitUnit.IntToOverridable(0);
            mLaneChangeDists[3] = GrapHelpUnitUnit.IntToOverridable(0);

            FMedianWidth = GrapHelpUnitUnit.IntToOverridable(0);
            mInputLinkOffset = 0;
            TWLTL = 0;
            mNewApproachLanesNumber = LegacySynApproachUnitUnit.NEW_APPROACH_LANES_NOT_SET;
        }

        // Procedure TCApproach.ConvertUnits(fact, speedFact:Double);
        public void ConvertUnits(double fact, double speedFact)
        {
            //TChangeLaneDistance
            SIM_ChangeLaneDistanceType a = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST;
            //TCLaneGroup
            TCLaneGroup b;

            //TDirection
            DirectionEnum c = DirectionEnum.LN_NONE;
            // Scales every length by fact and the speed by speedFact, lane groups first. Rounding
            // goes to even at .5, so 2.5 becomes 2 and 3.5 becomes 4.
            for (c = DirectionEnum.LN_U_TURN; c <= DirectionEnum.LN_RIGHT_TURN_2; c++)
            {
                b = lngrps[(byte)c];
                if (b != null)
                {
                    b.ConvertUnits(fact, speedFact);
                }
            }//c

            // Storage lengths are stored back into shorts. A scaled value outside the short range
            // makes Convert.ToInt16 throw OverflowException.
            mStorageLength[0] = Convert.ToInt16(Math.Round(Convert.ToDouble(mStorageLength[0] * fact), MidpointRounding.ToEven));
            mStorageLength[1] = Convert.ToInt16(Math.Round(Convert.ToDouble(mStorageLength[1] * fact), MidpointRounding.ToEven));
            pntVolDiag.x = (int)Math.Round(Convert.ToDouble(pntVolDiag.x * fact), MidpointRounding.ToEven); //round
            pntVolDiag.y = (int)Math.Round(Convert.ToDouble(pntVolDiag.y * fact), MidpointRounding.ToEven); //round

            RightRadius = (int)Math.Round(Convert.ToDouble(RightRadius * fact), MidpointRounding.ToEven); //round

            mBezierPoint1.x = (int)Math.Round(Convert.ToDouble(mBezierPoint1.x * fact), MidpointRounding.ToEven); //round
            mBezierPoint1.y = (int)Math.Round(Convert.ToDouble(mBezierPoint1.y * fact), MidpointRounding.ToEven); //round
            mBezierPoint1.z = (int)Math.Round(Convert.ToDouble(mBezierPoint1.z * fact), MidpointRounding.ToEven); //round
            mBezierPoint2.x = (int)Math.Round(Convert.ToDouble(mBezierPoint2.x * fact), MidpointRounding.ToEven); //round
            mBezierPoint2.y = (int)Math.Round(Convert.ToDouble(mBezierPoint2.y * fact), MidpointRounding.ToEven); //round
            mBezierPoint2.z = (int)Math.Round(Convert.ToDouble(mBezierPoint2.z * fact), MidpointRounding.ToEven); //round
            // The Bezier points are scaled before this, so a non-overridden distance recomputed
            // from geometry uses the converted control points. An overridden distance is scaled
            // and stays overridden.
            if (!GrapHelpUnitUnit.DataIsOverridden(mInputApproachLinkDistance))
            {
                mInputApproachLinkDistance = GrapHelpUnitUnit.IntToOverridable(FindLinkDistanceBetweenNodes());
            }
            else
            {
                mInputApproachLinkDistance = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mInputApproachLinkDistance) * fact), MidpointRounding.ToEven));
            }

            //round
            SetData((int)Math.Round(Convert.ToDouble(mApproachSpeed * speedFact), MidpointRounding.ToEven), eAprItem.itSpeed);
            // The speed goes through SetData with itSpeed, which has no body in this class, so
            // only an override changes mApproachSpeed. The loop runs over enum values from
            // CHANGE_LANE_MAND_DIST while their integer value is below 4. Only overridden
            // distances are scaled.
            for (a = SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST; (int)a < mLaneChangeDists.Length; a++)
            {
                if (GrapHelpUnitUnit.DataIsOverridden(mLaneChangeDists[(int)a]))
                {
                    mLaneChangeDists[(int)a] = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mLaneChangeDists[(int)a]) * fact), MidpointRounding.ToEven));
                }
            }

            // The median width is likewise scaled only when overridden; a non-overridden width is
            // left as it is.
            if (GrapHelpUnitUnit.DataIsOverridden(FMedianWidth))
            {
                FMedianWidth = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(FMedianWidth) * fact), MidpointRounding.ToEven));
            }

            mInputLinkOffset = (int)Math.Round(Convert.ToDouble(mInputLinkOffset * fact), MidpointRounding.ToEven); //round
            CWWidth = (int)Math.Round(Convert.ToDouble(CWWidth * fact), MidpointRounding.ToEven); //round

            mTaper[0] = (int)Math.Round(Convert.ToDouble(mTaper[0] * fact), MidpointRounding.ToEven); //round
            mTaper[1] = (int)Math.Round(Convert.ToDouble(mTaper[1] * fact), MidpointRounding.ToEven); //round
        }

        // Procedure TCApproach.CopyApproachInfo(app:TCApproach);
        public void CopyApproachInfo(TCApproach app)
        {
            // Copies only speed, grade, the lane-count input and the name. Geometry, lane groups
            // and ids stay as they are.
            mApproachSpeed = app.mApproachSpeed;
            mGrade = app.mGrade;
            mInputApproachLanesNumberPlus1 = app.mInputApproachLanesNumberPlus1;
            mApproachName = app.mApproachName;
        }

        // Procedure TCApproach.GetApproachNodesLine(var li:Line_Type);
        public void GetApproachNodesLine(ref LineInfo li)
        {
            // p1 is this node. p2 is the source node when one exists and is found; otherwise it
            // equals p1, giving a zero-length line.
            li.p1 = ((TCNode)mApproachNode).mCNodePoint;
            li.p2 = li.p1;

            if (mAppSourceNodeId > 0 &&
                LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId) != null)
            {
                li.p2 = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId).mCNodePoint;
            }

            // Fills derived line data such as length, which FindLinkDistanceBetweenNodes returns
            // for straight approaches.
            linecalc6Unit.CalcLineInfo(ref li);
        }

        // Procedure TCApproach.GetShareDirections(direction:TDirection; var right_share_dir, left_share_dir:TDirection);
        public void GetShareDirections(DirectionEnum direction, ref DirectionEnum right_share_dir, ref DirectionEnum left_share_dir)
        {
            //Integer
            int a = 0;
            //TApShareDirMatrix
            DirectionEnum[,] leftShare = new DirectionEnum[,] {
                {DirectionEnum.LN_NONE, DirectionEnum.LN_NONE}, //LN_NONE
                {DirectionEnum.LN_NONE, DirectionEnum.LN_NONE}, //LN_U_TURN
                {DirectionEnum.LN_U_TURN, DirectionEnum.LN_NONE}, //LN_LEFT_TURN_2
                {DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_U_TURN}, //LN_LEFT_TURN
                {DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN}, //LN_THRU
                {DirectionEnum.LN_U_TURN, DirectionEnum.LN_NONE}, //LN_RIGHT_TURN
                {DirectionEnum.LN_NONE, DirectionEnum.LN_NONE} //LN_RIGHT_TURN_2
            };

            //TApShareDirMatrix
            DirectionEnum[,] b = new DirectionEnum[7, 2];
            // rightShare is all LN_NONE except the LN_RIGHT_TURN row, which lists through and then
            // left as the groups that block a left share for a right turn.
            b[(byte)DirectionEnum.LN_RIGHT_TURN, 0] = DirectionEnum.LN_THRU;
            b[(byte)DirectionEnum.LN_RIGHT_TURN, 1] = DirectionEnum.LN_LEFT_TURN;
            DirectionEnum[,] rightShare = b;

            //TrightShareDirArray
            DirectionEnum[] c = new DirectionEnum[] {
                DirectionEnum.LN_NONE, //LN_NONE
                DirectionEnum.LN_NONE, //LN_U_TURN
                DirectionEnum.LN_NONE, //LN_LEFT_TURN_2
                DirectionEnum.LN_RIGHT_TURN, //LN_LEFT_TURN
                DirectionEnum.LN_RIGHT_TURN, //LN_THRU
                DirectionEnum.LN_RIGHT_TURN_2, //LN_RIGHT_TURN
                DirectionEnum.LN_NONE //LN_RIGHT_TURN_2
            };

            //TrightShareDirArray
            DirectionEnum[] d = new DirectionEnum[] {
                DirectionEnum.LN_NONE, //LN_NONE
                DirectionEnum.LN_NONE, //LN_U_TURN
                DirectionEnum.LN_NONE, //LN_LEFT_TURN_2
                DirectionEnum.LN_THRU, //LN_LEFT_TURN
                DirectionEnum.LN_NONE, //LN_THRU
                DirectionEnum.LN_NONE, //LN_RIGHT_TURN
                DirectionEnum.LN_NONE //LN_RIGHT_TURN_2
            };
            // All tables are indexed by the byte value of direction, in the order listed in their
            // comments, and LN_NONE (0) marks an empty entry. Example: with left, through and
            // right groups present, asking for through yields right share LN_RIGHT_TURN and left
            // share LN_LEFT_TURN.
            left_share_dir = DirectionEnum.LN_NONE;
            right_share_dir = DirectionEnum.LN_NONE;
            // Right neighbour: left and through may share with the right-turn group, and right
            // with the second right group, if that group is present. A left turn loses this right
            // share whenever a through group exists.
            if (c[(byte)direction] != 0 && lngrps[(byte)c[(byte)direction]] != null)
            {
                right_share_dir = c[(byte)direction];
            }

            if (d[(byte)direction] != 0 && lngrps[(byte)d[(byte)direction]] != null)
            {
                right_share_dir = DirectionEnum.LN_NONE;
            }

            // Left neighbour: the first present candidate in the row wins. For example, through
            // takes left if present, otherwise U-turn; an empty entry ends the row.
            for (a = 0; a <= 1; a++)
            {
                if (leftShare[(byte)direction, a] == 0)
                {
                    break;
                }

                if (lngrps[(byte)leftShare[(byte)direction, a]] != null)
                {
                    left_share_dir = leftShare[(byte)direction, a];
                    break;
                }
            } //a

            // A right turn keeps its U-turn left share only when neither a through group nor a
            // left group exists.
            for (a = 0; a <= 1; a++)
            {
                if (rightShare[(byte)direction, a] == 0)
                {
                    break;
                }

                if (lngrps[(byte)rightShare[(byte)direction, a]] != null)
                {
                    left_share_dir = DirectionEnum.LN_NONE;
                    break;
                }
            } //a
        }

        // Procedure TCApproach.SetApproachFlag(flag:TSIM_ApproachFlag; value:Boolean);
        public void SetApproachFlag(SIM_ApproachFlagEnum flag, bool value)
        {
            //Integer
            int a = 0;
            a = (int)flag;
            if (a >= 0 || a < 32)
            {
                // A true value sets bit 1 << n and a false value clears it; all other bits keep
                // their state.
                if (value)
                {
                    mApproachFlags = mApproachFlags | (1 << a);
                }
                else
                {
                    mApproachFlags = mApproachFlags & ~(1 << a);
                }
            }
        }

        // Procedure TCApproach.SetApproachNodeId(new:Integer);
        public void SetApproachNodeId(int @new)
        {
            //TDirection
            DirectionEnum a = DirectionEnum.LN_NONE;
            // Updates the destination id here and each lane group's node id. mApproachNode itself
            // is not reassigned.
            mAppDestinNodeId = @new;
            for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
            {
                if (lngrps[(byte)a] != null)
                {
                    lngrps[(byte)a].mLaneGroupNodeId = @new;
                }
            } //b
        }

        // Procedure TCApproach.SetCurvePoint(pt:PointType; bPt2:Boolean);
        public void SetCurvePoint(PointInfo pt, bool bPt2)
        {
            // The source node must exist; a missing reverse approach is allowed.
            TCNode a = LegacySynApproachUnitUnit.GetNetA(this).NetNode(mAppSourceNodeId);
            TCApproach b = a.GetApproach(mReverseApproachId);
            TCNode c = (TCNode)mApproachNode;
            // Runs as one transaction, with both end nodes saved for undo before any edit.
            LegacySynApproachUnitUnit.GetNetA(this).BeginTrans(true);
            c.SaveForUndo();
            a.SaveForUndo();
            // A straight approach first gets default control points at the thirds of the segment,
            // so the point not being moved starts on the straight line.
            if (!mApproachIsCurved)
            {
                mApproachIsCurved = true;
                mBezierPoint1.x = (2 * c.mCNodePoint.x + a.mCNodePoint.x) / 3;
                mBezierPoint1.y = (2 * c.mCNodePoint.y + a.mCNodePoint.y) / 3;
                mBezierPoint1.z = (2 * c.mCNodePoint.z + a.mCNodePoint.z) / 3;
                mBezierPoint2.x = (c.mCNodePoint.x + 2 * a.mCNodePoint.x) / 3;
                mBezierPoint2.y = (c.mCNodePoint.y + 2 * a.mCNodePoint.y) / 3;
                mBezierPoint2.z = (c.mCNodePoint.z + 2 * a.mCNodePoint.z) / 3;
            }

            // The chosen point takes pt's x and y, but its z is always reset to the height
            // interpolated at its third of the segment, so pt.z has no effect.
            if (bPt2)
            {
                mBezierPoint2 = pt;
                mBezierPoint2.z = (c.mCNodePoint.z + 2 * a.mCNodePoint.z) / 3;
            }
            else
            {
                mBezierPoint1 = pt;
                mBezierPoint1.z = (2 * c.mCNodePoint.z + a.mCNodePoint.z) / 3;
            }

            // Mirrors the edited curve into the reverse approach with the points swapped, then
            // both end nodes get dirLane and dirSetLGs added to their current changes.
            if (b != null)
            {
                b.mApproachIsCurved = true;
                b.mBezierPoint1 = mBezierPoint2;
                b.mBezierPoint2 = mBezierPoint1;
            } //mCurved

            c.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
            {
                ChangeEnumsSetEnum.dirLane,
                ChangeEnumsSetEnum.dirSetLGs
            });
            a.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>()
            {
                ChangeEnumsSetEnum.dirLane,
                ChangeEnumsSetEnum.dirSetLGs
            });
            LegacySynApproachUnitUnit.GetNetA(this).EndTrans(new SetOf<EFlagsEnum>());
        }

        // Procedure TCApproach.SetData(dat:Integer; itm:TAprItem);
        public virtual void SetData(int dat, eAprItem itm)
        {
        }

        // Procedure TCApproach.updateAdjs( mri:TMergeRenumInfo );
        public void updateAdjs(TMergeRenumInfo mri)
        {
            DirectionEnum direction;
            // An approach without a source node returns before anything is remapped, including its
            // lane groups.
            if (mAppSourceNodeId < 1)
            {
                return;
            }

            // newNde maps old node ids to new ones by index and needs an entry for every id in
            // use.
            mAppSourceNodeId = mri.newNde[mAppSourceNodeId];
            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
            {
                if (lngrps[(byte)direction] != null)
                {
                    lngrps[(byte)direction].mDestinationNodeId = mri.newNde[lngrps[(byte)direction].mDestinationNodeId];
                }
            } //2b
        }

        // Procedure TCApproach.UpdateApproachNodes(node1_id, node2_id, node3_id:Integer);
        public void UpdateApproachNodes(int node1_id, int node2_id, int node3_id)
        {
            // Shifts node ids down one step: node2 becomes node1, and node3 becomes node2. The
            // else keeps an id from moving twice. Example with 5, 7, 9: destination 7 becomes 5,
            // destination 9 becomes 7, and any other id stays.
            if (mAppDestinNodeId == node2_id)
            {
                mAppDestinNodeId = node1_id;
            }
            else
            {
                if (mAppDestinNodeId == node3_id)
                {
                    mAppDestinNodeId = node2_id;
                }
            }

            // Only the source-id change saves the node for undo first; the destination change
            // above does not.
            if (mAppSourceNodeId == node2_id)
            {
                ((TCNode)mApproachNode).SaveForUndo();
                mAppSourceNodeId = node1_id;
            }
            else
            {
                if (mAppSourceNodeId == node3_id)
                {
                    ((TCNode)mApproachNode).SaveForUndo();
                    mAppSourceNodeId = node2_id;
                }
            }

            // The lane groups get the same one-step shift.
            UpdateLGsNodes(node1_id, node2_id, node3_id);
        }

        // Procedure TCApproach.UpdateLGsNodes(node1_id, node2_id, node3_id:Integer);
        public void UpdateLGsNodes(int node1_id, int node2_id, int node3_id)
        {
            //TDirection
            DirectionEnum direction = DirectionEnum.LN_NONE;
            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
            {
                if (lngrps[(byte)direction] != null)
                {
                    // Applies the same one-step shift to each group's own node id and to its
                    // destination node id. Only destination changes save the node for undo.
                    if (lngrps[(byte)direction].mLaneGroupNodeId == node2_id)
                    {
                        lngrps[(byte)direction].mLaneGroupNodeId = node1_id;
                    }
                    else if (lngrps[(byte)direction].mLaneGroupNodeId == node3_id)
                    {
                        lngrps[(byte)direction].mLaneGroupNodeId = node2_id;
                    }

                    if (lngrps[(byte)direction].mDestinationNodeId == node2_id)
                    {
                        ((TCNode)mApproachNode).SaveForUndo();
                        lngrps[(byte)direction].mDestinationNodeId = node1_id;
                    }
                    else if (lngrps[(byte)direction].mDestinationNodeId == node3_id)
                    {
                        ((TCNode)mApproachNode).SaveForUndo();
                        lngrps[(byte)direction].mDestinationNodeId = node2_id;
                    }
                }
            } //b
        }

        // Procedure TCApproach.UpdateSourceNodeAppReceivingLanes;
        public void UpdateSourceNodeAppReceivingLanes()
        {
            TCNode a;
            TCApproach b;
            DirectionEnum direction = DirectionEnum.LN_NONE;
            int c = 0;
            int d = 0;
            // Returns silently when the upstream node is missing.
            a = ((TCNetwork)mApproachNet).NetNode(mAppSourceNodeId);
            if (a == null)
            {
                return;
            }

            // c is the main-lane count of this link as reported by this approach's node.
            c = ((TCNode)mApproachNode).GetLinkMainLanesNumber(mApproachId, false);
            // Every group at any upstream approach that heads to this node gets c as its receiving
            // lanes, whichever upstream approach it starts from.
            for (d = 1; d <= 9; d++)
            {
                b = a.GetApproach(d);
                if (b != null)
                {
                    for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                    {
                        if (b.lngrps[(byte)direction] != null && b.lngrps[(byte)direction].mDestinationNodeId == mAppDestinNodeId)
                        {
                            b.lngrps[(byte)direction].mReceivingLanes = c;
                        }
                    } //dir
                }
            } //a
        }

        // Procedure TCApproach.UpdateToVer7;
        public void UpdateToVer7()
        {
            SIM_LeftRightTypeEnum a = SIM_LeftRightTypeEnum.SIM_LEFT;
            //Integer
            int b = 0;
            //TCApproach
            TCApproach c;
            int d = 0;
            //TDirection
            DirectionEnum direction = DirectionEnum.LN_NONE;
            TCLegacyUnsig e;
            // Upgrades data from files older than version 70. The crosswalk width and both tapers
            // are reset to network defaults.
            if (LegacySynApproachUnitUnit.GetNetA(this).mNetworkFileVersion < 70)
            {
                CWWidth = LegacySynApproachUnitUnit.GetNetA(this).defCross;
                for (a = SIM_LeftRightTypeEnum.SIM_LEFT; a <= SIM_LeftRightTypeEnum.SIM_RIGHT; a++)
                {
                    mTaper[(int)a] = LegacySynApproachUnitUnit.GetNetA(this).defTaper;
                    // For a storage count not already overridden, it counts the lanes of that
                    // side's turn groups (U-turn to left, or right to second right) that don't
                    // lead to the through slot. If the stored count differs, it is marked
                    // overridden instead of being replaced. Example: a 1-lane left group against a
                    // stored 2 gets marked.
                    if (!GrapHelpUnitUnit.DataIsOverridden(mFStorageLanes[(int)a]))
                    {
                        b = 0;
                        if (a == SIM_LeftRightTypeEnum.SIM_LEFT)
                        {
                            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_LEFT_TURN; direction++)
                            {
                                if (lngrps[(byte)direction] != null && ((TCNode)mApproachNode).FindClassicThruApproachId(mApproachId) != lngrps[(byte)direction].mDestinationApproachId)
                                {
                                    b = b + lngrps[(byte)direction].mLaneGroupLanesNumber;
                                }
                            } //b
                        }
                        else
                        {
                            for (direction = DirectionEnum.LN_RIGHT_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                            {
                                if (lngrps[(byte)direction] != null && ((TCNode)mApproachNode).FindClassicThruApproachId(mApproachId) != lngrps[(byte)direction].mDestinationApproachId)
                                {
                                    b = b + lngrps[(byte)direction].mLaneGroupLanesNumber;
                                }
                            } //b
                        }

                        if (b != GrapHelpUnitUnit.OverridableToInt(mFStorageLanes[(int)a]))
                        {
                            GrapHelpUnitUnit.SetDataAsOverridden(ref mFStorageLanes[(int)a]);
                        }
                    }
                }

                //a
            }

            // Every lane group is upgraded as well, whatever the file version.
            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
            {
                if (lngrps[(byte)direction] != null)
                {
                    lngrps[(byte)direction].UpdateToVer7();
                }
            } //b

            // At an unsignalized node, a stop-controlled approach takes median settings from each
            // non-stop approach there. Median type 1 sends vehicle length times median storage as
            // itMedian, and type 2 sends 1 as itTWLTL. Both go through SetData, which has an
            // effect only where a subclass overrides it.
            if (LegacySynApproachUnitUnit.GetNetA(this).mNetworkFileVersion < 70)
            {
                if (((TCNode)mApproachNode) is TCLegacyUnsig && mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP)
                {
                    e = (TCLegacyUnsig)mApproachNode;
                    for (d = 1; d <= 9; d++)
                    {
                        c = e.GetApproach(d);

                        if (c != null)
                        {
                            if (c.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_STOP)
                            {
                                if (c.cMedianType == 1)
                                {
                                    SetData(((TCNetwork)mApproachNet).mVehLength * c.nMedianStorage, eAprItem.itMedian);
                                }
                                else if (c.cMedianType == 2)
                                {
                                    SetData(1, eAprItem.itTWLTL);
                                }
                            }
                        }
                    } //d
                }
            }
        }

        // Procedure TCApproach.writeChildren(bf:TBuffFile);
        public override void writeChildren(DBufferedFile bf)
        {
            DirectionEnum a = DirectionEnum.LN_NONE;
            // Writes the name, then each present lane group in direction order from U-turn to
            // second right. The file constructor reads the name at this point, right after the
            // packed block.
            bf.WriteStr(mApproachName);
            for (a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
            {
                if (lngrps[(byte)a] != null)
                {
                    lngrps[(byte)a].WriteToFile(bf);
                }
            }
        }

        // Procedure TCApproach.WriteToFile(bf:TBuffFile);
        public override void WriteToFile(DBufferedFile bf)
        {
            //Integer
            int a = 0;
            //Char
            byte b = 0;
            // Keeps the current channel type and max exit lane so they can be restored after the
            // write.
            b = mRightChannelType;
            a = mRoundaboutMaxExitLaneId;
            // For files older than version 60, channel codes above RT_CHANNEL_MERGE are written as
            // RT_CHANNEL_YIELD.
            if (LegacySynApproachUnitUnit.GetNetA(this).mNetworkFileVersion < 60 && mRightChannelType > Convert.ToByte(LegacySynApproachUnitUnit.RT_CHANNEL_MERGE))
            {
                mRightChannelType = Convert.ToByte(LegacySynApproachUnitUnit.RT_CHANNEL_YIELD);
            }

            // For files older than version 70, the roundabout max exit lane is written as at most
            // 1.
            if (LegacySynApproachUnitUnit.GetNetA(this).mNetworkFileVersion < 70 && mRoundaboutMaxExitLaneId > 1)
            {
                mRoundaboutMaxExitLaneId = 1;
            }

            // The base class writes the block with the downgraded values, and the in-memory values
            // are then put back, so saving leaves the model itself unchanged.
            base.WriteToFile(bf);
            mRightChannelType = b;
            mRoundaboutMaxExitLaneId = Convert.ToByte(a);
        }

        // Function TCApproach.GetNumberOfLanes: integer;
        public int GetNumberOfLanes()
        {
            //integer
            int a = 0;
            //TDirection
            DirectionEnum direction = DirectionEnum.LN_NONE;
            a = 0;
            if (this == null)
            {
                return a;
            }

            // Computes the same sum as ApproachLanesNumber: lanes over every present lane group.
            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
            {
                if (lngrps[(byte)direction] != null)
                {
                    a = a + lngrps[(byte)direction].mLaneGroupLanesNumber;
                }
            } //direction
            return a;
        }

        // Function TCApproach.StreetNameOverLink: Boolean;
        public bool StreetNameOverLink()
        {
            return mStreetNameOverLink;
        }

        // Function TCApproach.GetSpeed10: Integer;
        private int GetSpeed10()
        {
            //Integer
            int a = 0;
            // Scales the speed with MulDiv, by 100000/3600 in metric networks and by 52800/3600
            // otherwise. A speed of 36 gives 1000 in metric, and 30 gives 440 otherwise.
            if (LegacySynApproachUnitUnit.GetNetA(this).mIsMetric)
            {
                a = DelphiFunctions.MulDiv(mApproachSpeed, 100000, 3600);
            } //speed in kph
            else
            {
                a = DelphiFunctions.MulDiv(mApproachSpeed, 52800, 3600);
            } //speed  in mph
            return a;
        }

        // Function TCApproach.GetStoreWidth(t: TSIM_LeftRightType): Integer;
        public int GetStoreWidth(SIM_LeftRightTypeEnum t)
        {
            //Integer
            int a = 0;
            //Integer
            int b = 0;
            //TDirection
            DirectionEnum direction = DirectionEnum.LN_NONE;
            a = 0;
            // Nothing is counted while that side's storage length is 0 or less.
            if (mStorageLength[(int)t] > 0)
            {
                b = GrapHelpUnitUnit.OverridableToInt(mFStorageLanes[(int)t]);
                // Left storage is filled from the U-turn side rightward, and right storage from
                // the second-right side leftward. Each group with lanes adds its lane width times
                // the storage lanes it still covers, until the storage count is used up.
                if (t == SIM_LeftRightTypeEnum.SIM_LEFT)
                {
                    for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                    {
                        if (lngrps[(byte)direction] != null && lngrps[(byte)direction].mLaneGroupLanesNumber != 0)
                        {
                            // Example: 2 left storage lanes, a 1-lane left group 12 wide and a
                            // 3-lane through group 11 wide give 12 + 11 = 23. A storage count of 0
                            // adds nothing, since Math.Min gives 0 and the loop then breaks.
                            a = a + lngrps[(byte)direction].mLaneWidth * Math.Min(lngrps[(byte)direction].mLaneGroupLanesNumber, b);
                            b = b - lngrps[(byte)direction].mLaneGroupLanesNumber;
                            if (b <= 0)
                            {
                                break;
                            }
                        }
                    } //direction
                }
                else
                {
                    for (direction = DirectionEnum.LN_RIGHT_TURN_2; direction >= DirectionEnum.LN_U_TURN; direction--)
                    {
                        if (lngrps[(byte)direction] != null && lngrps[(byte)direction].mLaneGroupLanesNumber != 0)
                        {
                            a = a + lngrps[(byte)direction].mLaneWidth * Math.Min(lngrps[(byte)direction].mLaneGroupLanesNumber, b);
                            b = b - lngrps[(byte)direction].mLaneGroupLanesNumber;
                            if (b <= 0)
                            {
                                break;
                            }
                        }
                    } //direction
                }
            }
            return a;
        }

        // Procedure TCApproach.AssignLaneGroup(lg:TDirection; lngrp:TLaneGroup);
        public void AssignLaneGroup(DirectionEnum lg, TCLaneGroup lngrp)
        {
            // Releases the group currently in the slot before installing lngrp, which this
            // approach then owns. clear and Assign release it in turn.
            DelphiFunctions.FreeAndNil(ref lngrps[(byte)lg]);
            lngrps[(byte)lg] = lngrp;
        }

    }

}
