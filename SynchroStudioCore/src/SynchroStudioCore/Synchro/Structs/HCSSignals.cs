/*
 * Describes one fixed-size block of signal analysis data so that the interop marshaler can copy it
 * between managed code and unmanaged memory. Each array field has a ByValArray attribute, so its
 * elements are laid out inline with exactly SizeConst slots rather than as a pointer. A C# struct
 * without a StructLayout attribute is sequential, so the fields are marshaled in declaration
 * order. Many numeric values come as a value array followed by a same-length int array, so index i
 * of one lines up with index i of the other. Text is held in fixed-length char arrays rather than
 * strings, and the type has no methods, so any conversion to and from string happens in code that
 * uses it.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Synchro.Structs
{
    /// <summary>
    /// Holds only public mutable fields. Because it is a value type, assigning or passing it copies
    /// the fields, but arrays are references, so both copies share and mutate the same array
    /// contents. A default instance has every array field null until something assigns it.
    /// </summary>
    internal struct HCSSignals {
        // HCS+ Signal Parameters and Data
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ProgramName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASAgency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASAddress;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASAddress2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASCityState;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
        public char[] ASPhone;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
        public char[] ASFax;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
        public char[] ASEMail;
        /// <summary>
        /// Worked layout with one-byte chars: six 51-char fields take 306 bytes, the two 23-char
        /// fields bring the total to 352, and ASEMail ends at 403. An int needs 4-byte alignment,
        /// so one padding byte is inserted and ASData occupies bytes 404 to 408.
        /// </summary>
        public int ASData;

        /// <summary>
        /// Follows ASData directly at 408, because both are 4-byte ints and no padding is needed
        /// between them.
        /// </summary>
        public int AnalysisType;
        /// <summary>
        /// Its 32 one-byte chars run from 412 to 444. That keeps the next int array aligned without
        /// padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] UnitFile;
        /// <summary>
        /// First of the twelve-element arrays: 12 ints take 48 bytes, so NumLanes runs from 444 to
        /// 492. The arrays from here through ParkExist have no flag arrays after them.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] NumLanes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] SharedLanes;
        /// <summary>
        /// Float arrays marshal at 4 bytes per element, the same as int arrays, so each
        /// twelve-element array of either type adds 48 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LaneWidth;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PerGrade;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ParkExist;
        /// <summary>
        /// Five 31-char fields start at 684, after ParkExist ends, and together they end at 839.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] EWStreet;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] NSStreet;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] Analyst;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] Date;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public char[] TimePeriod;
        /// <summary>
        /// The char block above ends on an odd offset, so one padding byte comes first and this
        /// array starts at 840.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] IncDelayAdj;
        /// <summary>
        /// A single int, not one per index. It still takes 4 bytes in sequence between the arrays.
        /// </summary>
        public int mAreaType;

        /// <summary>
        /// Begins a run of twelve-element inputs. Only PHF has a flag array after it; PerHV,
        /// NumPeds, NumBus, NumPark and ArrivalType have none.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] Volume;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] HighVolOneLane;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PHF;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PHFFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PerHV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] NumPeds;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] NumBus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] NumPark;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ArrivalType;

        /// <summary>
        /// Each float array from here through PedGreenLO is followed by an int array of equal
        /// length. Code that reads a value together with its flag must use the same index in both.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] P;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] GPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] GPriFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] Y;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] YFlg;
        /// <summary>
        /// Eight elements rather than twelve. An index that is valid for the surrounding arrays
        /// throws IndexOutOfRangeException here for 8 to 11.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] SignalType;
        /// <summary>
        /// Its companion is named gPriFlg0 rather than following the Flg-suffix pattern. It still
        /// has twelve elements and is declared right after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gPri0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] gPriFlg0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PedGreenLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PedGreenLOFlg;

        /// <summary>
        /// Another eight-element array, matching SignalType rather than the twelve-element arrays
        /// around it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] phase;
        /// <summary>
        /// RTOR goes back to twelve elements right after the eight-element phase array. A loop
        /// should be bounded by each array's own length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] RTOR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LostTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LostTimeFlg;
        /// <summary>
        /// Stored as int, so these rates carry no fractional part, unlike the float adjustment
        /// arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjustedFlowRate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjustedFlowRateFlg;

        /// <summary>
        /// One flat block of 360 chars, not twelve. The type does not split it, so any per-index
        /// slicing is done by the code that reads it, while its flag array below has twelve
        /// entries. At one byte per char its 360 bytes keep the next int array 4-byte aligned.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 360)]
        public char[] LGConfigLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGConfigLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGVolLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGVolLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGAdjFlowPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGAdjFlowPriFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PropLTurnsLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PropLTurnsLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PropRTurnsLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PropRTurnsLOFlg;
        /// <summary>
        /// Has no flag array after it; the next declaration begins the adjustment arrays.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ISatFlow;

        /// <summary>
        /// Each adjustment array from here through LTAdjPri is a float array followed by an int
        /// flag array of the same length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LWAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LWAdjFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] HVAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] HVAdjFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] GradeAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] GradeAdjFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] ParkAdjQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ParkAdjQFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] BusAdjQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] BusAdjQFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] AreaTypeAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AreaTypeAdjFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LUAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LUAdjFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] RTAdjQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] RTAdjQFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LTAdjPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LTAdjPriFlg;
        /// <summary>
        /// Held as int values, while the LGv2sPri and g2CPri arrays that follow are float.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjSatFlowPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjSatFlowPriFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LGv2sPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGv2sPriFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] g2CPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] g2CPriFlg;
        /// <summary>
        /// A single float and its single int flag sit inline between arrays, 4 bytes each. The
        /// offsets of all later arrays depend on these two staying scalars.
        /// </summary>
        public float CycleLengthLO;
        public int CycleLengthLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCapPri;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCapPriFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] ParkAdj;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ParkAdjFlg;
        /// <summary>
        /// Another scalar pair: one value for the whole block, not one per index.
        /// </summary>
        public float Critv2c;
        public int Critv2cFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] DelayA;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] DelayAFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PF;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PFFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] QAdjDelayA;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] QAdjDelayAFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] QDelayA;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] QDelayAFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] k;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] kFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] DelayB;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] DelayBFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] DelayC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] DelayCFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] FinalQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] FinalQFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppVol;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppVolFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] AppDelayLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppDelayLOFlg;
        /// <summary>
        /// Twelve single chars, one per index, rather than text. At one byte each the array takes
        /// 12 bytes and ends on a 4-byte boundary, so the following int array needs no padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] AppLOSLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppLOSLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LGDelayLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGDelayLOFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] LGLOSLO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGLOSLOFlg;
        /// <summary>
        /// Whole-block results held as scalars: a float, its flag, a single char and its flag.
        /// </summary>
        public float IntDelayLO;
        public int IntDelayLOFlg;
        /// <summary>
        /// A lone char marshals as one byte, so three padding bytes follow it to align IntLOSLOFlg
        /// to a 4-byte boundary.
        /// </summary>
        public char IntLOSLO;
        public int IntLOSLOFlg;

        // HCS+ Five Lane Worksheet Only
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gdiff;
        /// <summary>
        /// Pairs with the gdiff array just above. Like the rest of this section, it uses twelve
        /// elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] gdiffFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PLTo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PLToFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] GPerm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] GPermFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gPerm0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] gPermFlg0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] fm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] fmFlg;
        /// <summary>
        /// Held as int like the other volume arrays, with its flag array right after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] VolAfterRTOR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] VolAfterRTORFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] go;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] goFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LTC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LTCFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] volc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] volcFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] Rpo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] RpoFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gf;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] gfFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] qro;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] qroFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gq;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] gqFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] gu;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] guFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] EL1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] EL1Flg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PL;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PLFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] fmin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] fminFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] fmQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] fmQFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] n;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] nFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] EL2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] EL2Flg;
        /// <summary>
        /// Unlike most arrays in this section, PropRightPerm has no flag array; fP follows it
        /// directly and has its own fPFlg.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PropRightPerm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] fP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] fPFlg;
        /// <summary>
        /// UnitExt has no flag array, so the scalar Duration sits right after its 48 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] UnitExt;
        public float Duration;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] t;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] tFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] u;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] uFlg;
        /// <summary>
        /// GreenExt has no flag array, and neither do PedSpeed, WalkDist, InitialQ and l1 further
        /// down. The value-then-flag alternation does not hold through this stretch.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] GreenExt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] Rp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] RpFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] PedSpeed;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] WalkDist;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] P15Vol;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] P15VolFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGAdjFlowSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGAdjFlowSecFlg;
        /// <summary>
        /// InitialQ and l1 are unpaired float arrays; ClearanceLostTime then resumes the
        /// value-and-flag pattern.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] InitialQ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] l1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] ClearanceLostTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ClearanceLostTimeFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LTAdjSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LTAdjSecFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGLanes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGLanesFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] Vo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] VoFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] FLUo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] FLUoFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppLanes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AppLanesFlg;
        /// <summary>
        /// PermLTPhases and ProtLTPhases have twelve elements, not eight like phase, and each has
        /// its own flag array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PermLTPhases;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] PermLTPhasesFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ProtLTPhases;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] ProtLTPhasesFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjSatFlowSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] AdjSatFlowSecFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LGv2sSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGv2sSecFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] g2CSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] g2CSecFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCapSec;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCapSecFlg;
        /// <summary>
        /// LGCapPri, LGCapSec and LGCap are separate int arrays, each with its own flag array.
        /// Nothing in this type keeps them consistent with each other.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCap;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGCapFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] LGv2c;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] LGv2cFlg;
        /// <summary>
        /// A scalar pair like Critv2c earlier. The layout fixes the float-then-int order, so
        /// swapping them changes the marshaled bytes.
        /// </summary>
        public float Critv2s;
        public int Critv2sFlg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] No;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] NoFlg;
        /// <summary>
        /// GreenP, YellowP and AllRedP have eight elements, matching phase and SignalType rather
        /// than the twelve-element arrays, and none has a flag array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public float[] GreenP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public float[] YellowP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public float[] AllRedP;
        /// <summary>
        /// Last field: five ints, or 20 bytes. It starts aligned and is a multiple of 4 long, so
        /// the block ends on a 4-byte boundary without trailing padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public int[] FRTCaseL;
    }
}
