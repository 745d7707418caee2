/*
 * Plain data structs with no behaviour, for simulation records, actuated controller data, phase
 * state and background drawing objects. The structs marked Sequential with Pack = 1 are laid out
 * field by field with no padding. Their MarshalAs attributes fix the widths of enums and Booleans
 * and the lengths of inline arrays, so their marshalled sizes are fixed. The other structs hold
 * ordinary managed arrays, which are null in a default instance and shared when the struct is
 * copied.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using System.Runtime.InteropServices;
namespace SynchroStudioCore.Common.Structs
{
    /// <summary>
    /// Keeps current and previous detector-call states side by side with three Int16 timers. It has
    /// no StructLayout attribute, so the default sequential layout and padding apply.
    /// </summary>
    public struct DetectData
    {
        public  SIM_DynamicPhaseStateEnum  mDetectorCalls;
        public  SIM_DynamicPhaseStateEnum mPrevDetectorCalls;
        public  Int16 GapTimer10;
        public  Int16 ExtendTimer10;
        public  Int16 DelayTimer10;


    };

    //***************************************************************
    //    struct SignalInitalStateRecord
    //***************************************************************
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SignalInitialStateRecord
    {
        /// <summary>
        /// U1 marshals the tag as one byte, so the record marshals to 1 + 4 + 70 × 4 = 285 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
       public SIM_HistoryRecordType nodeInitialStateRecordTag;
       public   Int32 nodeId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 70)]
        public int[] nodeSignalsDuration;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SimPedestrianRecord
    {
        /// <summary>
        /// A one-byte tag, an Int16, a Byte and six inline two-byte values give 1 + 2 + 1 + 12 = 16
        /// bytes when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
       public SIM_HistoryRecordType mLinkPedNodeTag;
       public  Int16 node;
       public  Byte link;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I2)]
        public ushort[] pedPosns;
    };
    public struct SimVideoResolution
    {
       public int mVideoWidth;
       public int mVideoHeight;

    };
    /// <summary>
    /// Six Int32 fields followed by three inline 64-byte arrays marshal to 24 + 192 = 216 bytes.
    /// </summary>
    public struct TActuatedCIData
    {
        public Int32 port;
        public Int32 id;
        public Int32 typ;
        public Int32 map;
        public Int32 active;
        public Int32 thread_Active;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] mChannelsState;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] phaseCall;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] pedCall;
    };

    //Stucture for the writing and reading of the Arcs on the Background
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TArcData
    {
        /// <summary>
        /// Four Int32 fields (16 bytes) come before three PointInfo values, and the marshalled
        /// bytes follow this field order exactly.
        /// </summary>
        public Int32 layer;
        public Int32			clr;
        public Int32			wid;
        public Int32			rad;
        public PointInfo		ptCent;
        public PointInfo		pt1;
        public PointInfo		pt2;
    };





    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TBezData
    {
        public Int32 layer;
        public Int32 clr;
        public Int32 wid;
        /// <summary>
        /// Exactly four PointInfo values are embedded inline after the 12 bytes of Int32 fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public PointInfo[] a_pts;
    };


    /// <summary>
    /// mCIConfigRecords is a managed array with no fixed size. It is null in a default instance, so
    /// check it before indexing.
    /// </summary>
    public struct TCICOnfig
    {
         public bool mIsCIActive;
         public bool mIsRealTime;
         public TCIConfigRecord[] mCIConfigRecords;
    }

    public struct TCIConfigRecord
    {
         public int mCINodeId;
         public int mCIType;
         public int mCIMap;
    }

    //Stucture for the writing and reading of the Circles on the Background
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCircleData
    {
        /// <summary>
        /// The field order differs from TArcData: the layer, then both points, then radius, width
        /// and fill. They are marshalled in this order with no padding.
        /// </summary>
        public Int32 layer;
        public PointInfo		pt;
        public PointInfo		pt2;
        public Int32 nRad;
        public Int32 nWidth;
        public Int32 crFill;
    };

    public struct TCirclePathPoint
    {
        public Int32 mCurveStation;
        public Int32 mCircleCurvePointLane;
        public Int32 radius;
        public double mArcAngle;
    }

    /// <summary>
    /// The three two-dimensional arrays are null until assigned. Copying a TCount copies only the
    /// array references, so both copies share the same counts.
    /// </summary>
    public struct TCount
    {
        public int[,] LGVols;
        public eCntStat[,] LGStats;
        public int[,]  numValid;
        public int Sum;
        public eCntStat Stat;
    };

    //*****************************************************
    //   struct TDrawInfo
    //*****************************************************
    public struct TDrawInfo
    {
        /// <summary>
        /// pts is a managed array, so copies of a TDrawInfo share it, and it is null in a default
        /// instance.
        /// </summary>
        public Boolean bVisible;
        public LineInfoF li;
        public PointInfoF[] pts;
        public Int32      frntSta;
        public Int32      bkSta;
        public Int32      color;
        public Int32      id;
        public Boolean bLeft;
        public Boolean bRight;
        public Boolean bBreak;
    }

    public struct TDynamicPhase
    {
        public SIM_DynamicPhaseStateEnum mPhaseState;
        public Int16 GapTimer10;
        public Int16 mPhaseExtendTicks;
        public Int16 mPhaseDelayTicks;
        public Int16 nGreenTime10;
        public Int16 nMaxTimer10;
        public Int16 nPedTimer10;
        public SIM_SignalIndicationEnum mSignalIndication;
    };

//Stucture for the writing and reading of the End Info on the Background
    public  struct TEndInfo
    {
        /// <summary>
        /// Two Int16 fields give 4 bytes with or without packing, since neither needs padding.
        /// </summary>
        public Int16 tag;
        public Int16 size;
    };

//Stucture for the writing and reading of the Images on the Background
[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TImageData
    {
       /// <summary>
       /// With Pack = 1 this is exactly 4 bytes: two Int16 fields.
       /// </summary>
       public Int16 objectType;
       public Int16 size;
    }

//Stucture for the writing and reading of the Layers on the Background
[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLayerData
    {
       /// <summary>
       /// With Pack = 1 the Int32 color follows the Int16 id directly, giving 6 bytes. Default
       /// packing would pad the struct to 8.
       /// </summary>
       public Int16 id;
       public Int32 color;
    }

//Stucture for the writing and reading of the Lines on the Background
[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TLineData
    {
       public Int32 layer;
       public Int32			clr;
       public Int32			wid;
      /// <summary>
      /// Two PointInfo values are embedded inline after the 12 bytes of Int32 fields.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
       public PointInfo[]        a_pts;
    }

//Stucture for the writing and reading of the Polygons on the Background
[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public  struct TPolyData
    {
       public Int32		layer;
       public Int32		clr;
       public Int32		wid;
       public Int32		numPts;
       /// <summary>
       /// By default a Boolean marshals as four bytes. U1 makes it one, so the struct is 4 × 4 + 1
       /// = 17 bytes and holds only the point count, not the points.
       /// </summary>
       [MarshalAs(UnmanagedType.U1)]
       public Boolean	bClosed;
    }
}
