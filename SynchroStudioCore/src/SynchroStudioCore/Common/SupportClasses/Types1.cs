/*
 * Declares the shared enumerations and field-only structs that the rest of the program uses for
 * report kinds, window identities, map and grid state, lane and row indexes, text and file modes,
 * and application modes. Most enums number their members consecutively from zero, so a member's
 * value is its position in the declaration. Some start at 1, some jump to explicit values partway
 * through, and several carry [Flags] while still counting 0, 1, 2, 3. TRect uses explicit field
 * offsets to lay corner points over its four coordinates. The structs have no constructors, so
 * their strings and arrays are null until a caller fills them.
 */
using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Members are plain ordinals from 0 to 12 rather than bits, so each value names one state.
    /// OR-ing two states gives a third: odGrayed | odDisabled is 1 | 2 = 3, which is odChecked.
    /// </summary>
    public enum TOwnerDrawState : int
    {
        odSelected = 0,
        odGrayed = 1,
        odDisabled = 2,
        odChecked = 3,
        odFocused = 4,
        odDefault = 5,
        odHotLight = 6,
        odInactive = 7,
        odNoAccel = 8,
        odNoFocusRect = 9,
        odReserved1 = 10,
        odReserved2 = 11,
        odComboBoxEdit = 12
    }

    /// <summary>
    /// Sixteen ordinals from 0 to 15. pmBlack is 0, so an unassigned field or default(TPenMode)
    /// reads as pmBlack.
    /// </summary>
    public enum TPenMode : int
    {
        pmBlack = 0,
        pmWhite = 1,
        pmNop = 2,
        pmNot = 3,
        pmCopy = 4,
        pmNotCopy = 5,
        pmMergePenNot = 6,
        pmMaskPenNot = 7,
        pmMergeNotPen = 8,
        pmMaskNotPen = 9,
        pmMerge = 10,
        pmNotMerge = 11,
        pmMask = 12,
        pmNotMask = 13,
        pmXor = 14,
        pmNotXor = 15
    }

    /// <summary>
    /// rlBlank is the zero value, so a result that was never assigned reads as blank rather than as
    /// data.
    /// </summary>
    public enum TReadResult : int
    {
        rlBlank = 0,
        rlFieldDefs = 1,
        rlData = 2,
        rlIgnore = 3,
        rlHeader = 4
    }
    
    /// <summary>
    /// Explicit layout fixes every field's byte offset: Left at 0, Top at 4, Right at 8 and Bottom
    /// at 12. TopLeft begins at the same byte as Left and BottomRight at the same byte as Right.
    /// They overlap the fields after them for as many bytes as TPoint occupies, so writing Left
    /// changes what TopLeft reads, and the reverse.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TRect
    {
        [FieldOffset(0)]
        public Int32 Left;
        [FieldOffset(4)]
        public Int32 Top;
        [FieldOffset(8)]
        public Int32 Right;
        [FieldOffset(12)]
        public Int32 Bottom;
        [FieldOffset(0)]
        public TPoint TopLeft;
        [FieldOffset(8)]
        public TPoint BottomRight;
    }

    /// <summary>
    /// Marked [Flags] but numbered as consecutive ordinals from 0 to 24, not as distinct bits.
    /// Combining members with | can produce another member: irLaneOutputs | irVolumeInputs is 1 | 2
    /// = 3, which is irVolumeOutputs. irLaneInputs is 0, so Enum.HasFlag(irLaneInputs) returns true
    /// for every value.
    /// </summary>
    [Flags]
    public enum TReportOptionsEnum
    {
        irLaneInputs = 0,
        irLaneOutputs = 1,
        irVolumeInputs = 2,
        irVolumeOutputs = 3,
        irSimulation = 4,
        irDetectors = 5,
        irLOS = 6,
        irTimingInputs = 7,
        irVCDelay = 8,
        irActuatedInputs = 9,
        irActuatedGreens = 10,
        irStops = 11,
        irQueues = 12,
        irSkipUnused = 13,
        irICUD = 14,
        /// <summary>
        /// From here each name carries a number one higher than its value. ir16 is 15 and irpt17 is
        /// 16, up to irpt25 at 24, the largest value in the enum.
        /// </summary>
        ir16 = 15,
        irpt17 = 16,
        irpt18 = 17,
        irpt19 = 18,
        irpt20 = 19,
        irpt21 = 20,
        irpt22 = 21,
        irpt23 = 22,
        irpt24 = 23,
        irpt25 = 24
    }

    /// <summary>
    /// rpNone is 0, so an unassigned panel reads as none.
    /// </summary>
    public enum TReportPanel : int
    {
        rpNone = 0,
        rpInt = 1,
        rpHeader = 2,
        rpMOE = 3,
        rpMOEFile = 4,
        rpArt = 5,
        rpGraphics = 6
    }

    /// <summary>
    /// Members run densely from 0 to 47. After that the enum switches to explicit values, so
    /// declaration order no longer matches numeric order: 90 and 91 are declared before 48, 49 and
    /// 50. Code that treats the values as a dense index has to allow for the unused numbers 51 to
    /// 68 and 87 to 89.
    /// </summary>
    public enum TReportType : int
    {
        rptInt1 = 0,
        rptInt2 = 1,
        rptInt3 = 2,
        rptInt4 = 3,
        rptInt5 = 4,
        rptInt6 = 5,
        rptInt7 = 6,
        rptICU = 7,
        rptHCMSig = 8,
        rptHCMUnsig = 9,
        rptHCM2010SignalizedDetail = 10,
        rptHCM2010RoundaboutDetail = 11,
        rptHCM2010SignalizedPedestrians = 12,
        rptHCM2010SignalizedBicycles = 13,
        rptHCM2010AWSCDetail = 14,
        rptHCM2010TWSCDetail = 15,
        rptHCM6thSignalizedSummary = 16,
        rptHCM6thSignalizedDetail = 17,
        rptHCM6thSignalizedPedestrians = 18,
        rptHCM6thSignalizedBicycles = 19,
        rptHCM6thRoundaboutDetail = 20,
        rptHCM6thAWSCDetail = 21,
        rptHCM6thTWSCDetail = 22,
        rptHCM6thTWSCPedestrians = 23,
        rptArt = 24,
        rptNet1 = 25,
        rptNet2 = 26,
        rptFile1 = 27,
        rptFile2 = 28,
        rptPhase = 29,
        rptACSplit = 30,
        rptACStart = 31,
        rptACDetail = 32,
        rptLeft = 33,
        rptCoordinatability = 34,
        rptTimeTracker = 35,
        rptHCM2010SignalizedSummary = 36,
        rptNat = 37,
        /// <summary>
        /// The name's number is not its value: rpt25 is 38, between rptNat at 37 and
        /// rptHCM2010TWSCPedestrians at 39.
        /// </summary>
        rpt25 = 38,
        rptHCM2010TWSCPedestrians = 39,
        rptHCM7thSignalizedSummary = 40,
        rptHCM7thSignalizedDetail = 41,
        rptHCM7thSignalizedPedestrians = 42,
        rptHCM7thSignalizedBicycles = 43,
        rptHCM7thRoundaboutDetail = 44,
        rptHCM7thAWSCDetail = 45,
        rptHCM7thTWSCDetail = 46,
        rptHCM7thTWSCPedestrians = 47,
        // The map window's link report (trip information, with travel times): values of their own
        RT_IntersectionTripInformationRounded = 90, RT_TravelTimeTrip = 91,
        // Report types of the report writer's column setup (DoReportSetupColumns)
        LeftTurnTreatment = 48,
        /// <summary>
        /// PhaseCapAdj and PhaseSequence get 49 and 50 by counting on from LeftTurnTreatment = 48.
        /// That value directly follows rptHCM7thTWSCPedestrians at 47, so these three extend the
        /// dense range to 50.
        /// </summary>
        PhaseCapAdj = 49,
        PhaseSequence = 50,
        // The main window's names (FrmMain's report of the current window, for windows of the Synchro 12 list that this
        // program does not have): values of their own, so that the report loops over the types see each report once.
        TYPE__TIMING = 69, TYPE__PHASING, TYPE__HCM__LANE_GROUP, TYPE__HCM__SUMMARY, TYPE__LANE_SCREEN__MEA,
        /// <summary>
        /// These names count on implicitly from TYPE__TIMING = 69: TYPE__PHASING is 70,
        /// TYPE__LANE_SCREEN__LANE_DESIGN is 74, and TYPE__OUTPUT_LANES ends the run at 86. That
        /// keeps the run below RT_IntersectionTripInformationRounded at 90. Inserting four or more
        /// names before TYPE__OUTPUT_LANES would push the last one to 90, and two members would
        /// share a value.
        /// </summary>
        TYPE__LANE_SCREEN__LANE_DESIGN, TYPE__PROTECTED_ROUTE, TYPE__HCM2010_URBAN_STREETS,
        TYPE__HCM2010_FWY_SEGMENTS, TYPE__HCM2010_RAMP__MERGE, TYPE__HCM2010_MULTI_EXP, TYPE__HCM2010_RAMP__DIVERGE,
        TYPE__HCM2010_RAMPS_INTERCHANGE, TYPE__HCM2010_QUICK, TYPE__HCM6_CMP, TYPE__HCM6_QUICK, TYPE__HCM2010_CMP,
        TYPE__OUTPUT_LANES
    }

    /// <summary>
    /// [Flags] with consecutive ordinals from 0 to 18 rather than bits. roParking | roTruck is 1 |
    /// 2 = 3, which is roBus. roActuated is 0, so Enum.HasFlag(roActuated) is true for every value.
    /// roDetect1 to roDetect5 hold 14 to 18 in order, so detector n is 13 + n.
    /// </summary>
    [Flags]
    public enum TRowSkipOptionsEnum
    {
        roActuated = 0,
        roParking = 1,
        roTruck = 2,
        roBus = 3,
        roPed = 4,
        roPedPhase = 5,
        roBicycle = 6,
        roTurnSpeed = 7,
        roGrowth = 8,
        roGrade = 9,
        roWidth = 10,
        roStorage = 11,
        roVolDensity = 12,
        roMidBlock = 13,
        roDetect1 = 14,
        roDetect2 = 15,
        roDetect3 = 16,
        roDetect4 = 17,
        roDetect5 = 18
    }


    /// <summary>
    /// SPASmall is 0 and is therefore the default.
    /// </summary>
    public enum TSPAQuantum : int
    {
        SPASmall = 0,
        SPALarge = 1
    }

    /// <summary>
    /// sdAllowCreate to sdPrompt are 0 to 2. ForWrite and ForRead continue the count explicitly at
    /// 3 and 4, so all five values are distinct.
    /// </summary>
    public enum TSelectDirOpt : int
    {
        sdAllowCreate = 0,
        sdPerformCreate = 1,
        sdPrompt = 2,
        // The data access window's choice of whether the folder is written or read
        ForWrite = 3, ForRead = 4
    }
    /// <summary>
    /// exExcel97 at 2 and exExcel at 3 are separate members. exHTML is 0 and is therefore the
    /// default for an unset field.
    /// </summary>
    public enum TSupportedExportType : int
    {
        exHTML = 0,
        exXML = 1,
        exExcel97 = 2,
        exExcel = 3,
        exPDF = 4,
        exText = 5
    }

    /// <summary>
    /// Eighteen ordinals from 0 to 17; TTagDef.tUsed is typed over this enum.
    /// </summary>
    public enum TTableType : int
    {
        ttVolume = 0,
        ttLane = 1,
        ttTiming = 2,
        ttPhasing = 3,
        ttLayout = 4,
        ttTimofday = 5,
        ttNode = 6,
        ttLink = 7,
        ttTimingPlan = 8,
        ttNetwork = 9,
        ttPoints = 10,
        ttSignals = 11,
        ttSAP = 12,
        ttSAP3D = 13,
        ttArrows = 14, 
        ttBulbs = 15,
        ttDetect = 16,
        ttPaths = 17
    }
    /// <summary>
    /// Holds fields only and has no constructor. default(TTagDef) has a null mTagDefTagStr, bAfter
    /// false and length 0. Whether tUsed's contents are shared after the struct is copied depends
    /// on whether SetOf is a class or a struct.
    /// </summary>
    public struct TTagDef
    {
        public string mTagDefTagStr;
        public eTagType ttype;
        public SetOf<TTableType> tUsed;
        public bool bAfter;
        public int length;
    }

    /// <summary>
    /// Describes one named field by a start and a length, with a right-alignment flag and the
    /// field's current text in curData. Nothing here checks that start and length are non-negative
    /// or that curData fits within length.
    /// </summary>
    public struct TTextField
    {
        public string name;
        public int start;
        public int length;
        public bool bRightAlign;
        public string curData;
    }

    /// <summary>
    /// Groups the filter values in one struct. A copy of the struct shares the same recNames array,
    /// so changing an element through one copy shows through the other, while assigning a new array
    /// to one copy does not. numRecNames is a separate count, and nothing here keeps it equal to
    /// recNames.Length. recNames stays null until it is assigned.
    /// </summary>
    public struct TTextFilter
    {
        public int curI;
        public string curZone;
        public string planID;
        public bool bAddInts;
        public int numRecNames;
        public SetOf<DayOfWeek> dow;
        public string[] recNames;
        public long date1;
        public long date2;
        public int time1;
        public int time2;
        public int duration;
        public string comment;
    }

    /// <summary>
    /// tmClosed is 0, so a field that was never assigned reads as closed. Reading is 1 and writing
    /// is 2.
    /// </summary>
    public enum TTextMode : int
    {
        tmClosed = 0,
        tmOpenRead = 1,
        tmOpenWrite = 2
    }
    /// <summary>
    /// Unlike the other [Flags] enums in this file, every member is a distinct power of two from 1
    /// to 256, so members combine without overlap. TA_TOP | TA_LEFT is 4 | 16 = 20, and (value
    /// &amp; TA_LEFT) != 0 tests for one member. No member is 0, so the empty combination has no
    /// name.
    /// </summary>
    [Flags]
    public enum TextAlign : int
    {
        TA_BASELINE = 1,
        TA_BOTTOM = 2,
        TA_TOP = 4,
        TA_CENTER = 8,
        TA_LEFT = 16,
        TA_RIGHT = 32,
        TA_NOUPDATECP = 64,
        TA_RTLREADING = 128,
        TA_UPDATECP = 256
    }
    /// <summary>
    /// Twenty-two ordinals from 0 to 21, with tkUnknown as the zero default.
    /// </summary>
    public enum TTypeKind : int
    {
        tkUnknown = 0,
        tkInteger = 1,
        tkChar = 2,
        tkEnumeration = 3,
        tkFloat = 4,
        tkString = 5,
        tkSet = 6,
        tkClass = 7,
        tkMethod = 8,
        tkWChar = 9,
        tkLString = 10,
        tkWString = 11,
        tkVariant = 12,
        tkArray = 13,
        tkRecord = 14,
        tkInterface = 15,
        tkInt64 = 16,
        tkDynArray = 17,
        tkUString = 18,
        tkClassRef = 19,
        tkPointer = 20,
        tkProcedure = 21
    }
    /// <summary>
    /// Numbering starts at 1. The zero that default(TToolbarEnum) or an unassigned field produces
    /// is not a named member, so Enum.IsDefined returns false for it.
    /// </summary>
    public enum TToolbarEnum : int
    {
        etbZoom = 1,
        etbMapping = 2,
        etbTemplate = 3,
        etbNode = 4,
        etbLink = 5,
        etbApproach = 6,
        etbHCM = 7
    }

    /// <summary>
    /// vsCSV is 0, so it is the style an unassigned field reads as.
    /// </summary>
    public enum TVolumeStyle : int
    {
        vsCSV = 0, // "Volume (CSV)" Original Synchro CSV file
        vsByDateCSV = 1, // "Volume (ByDate)".csv file
        vsTMC = 2 // "Volume (TMS)" Traffic Monitoring System .CSV file
    }
    /// <summary>
    /// The three scales are 1 to 3. The zero value of an unassigned field names no scale.
    /// </summary>
    public enum TempScale : int
    {
        tuCelsius = 1,
        tuKelvin = 2,
        tuFahrenheit = 3
    }
    /// <summary>
    /// Holds fields only. leads, splits and refPhases are null until set, and nothing here ties
    /// their lengths to each other or to a phase count. A copy of the struct shares these arrays
    /// with the original, so writing splits[i] through one copy changes the other.
    /// </summary>
    public struct TimePlanInput
    {
        public int cycle;
        public bool[] leads;
        public int[] splits;
        public int offset;
        public int[] refPhases;
        public eRefPos refTo;
        public int clearance;
    } // TimePlanInput
    /// <summary>
    /// MainView is 0 and ITEView takes 1 implicitly.
    /// </summary>
    public enum TripGenerationViewState : int
    {
        MainView = 0,
        ITEView
    }

    /// <summary>
    /// Nine names from 0 to 8. pnLatitude and pnLongitude are the last two, at 7 and 8.
    /// </summary>
    public enum TryParseGeoLocationJSON_TPairNameEnum
    {
        pnIP = 0,
        pnCity = 1,
        pnRegion = 2,
        pnRegionCode = 3,
        pnCountry = 4,
        pnContinentCode = 5,
        pnPostal = 6,
        pnLatitude = 7,
        pnLongitude = 8
    }
    /// <summary>
    /// Error is 0, so an unassigned or default value reads as Error rather than as Warning (1) or
    /// Info (2).
    /// </summary>
    public enum ValidationMessageType : int
    {
        Error = 0,
        Warning,
        Info
    }
    /// <summary>
    /// spFeatures is 0, and the rest count up to spMyDX at 5.
    /// </summary>
    public enum dxSitePage : int
    {
        spFeatures = 0,
        spDownloads,
        spSupport,
        spStart,
        spProducts,
        spMyDX
    }
    /// <summary>
    /// amDemo to amStudent are 0 to 5, the same order and values as eAppVersion's vrDemo to
    /// vrStudent, so casting by number between the two enums pairs them in that range. Sample is
    /// set explicitly to 6, the value it would have taken anyway. The two licence modes follow at 7
    /// and 8.
    /// </summary>
    public enum eAppMode : int
    {
        amDemo = 0,
        amRegular,
        amLight,
        amEducation,
        amMakeSample,
        amStudent,
        // The developer panel's sample-file mode.
        Sample = 6,
        // The TIA window's licence modes: the trip-generation-and-assignment-only licence (the routing method is
        // kept) and the unit-tester's (pass-by kept as the development has it). Modes of their own, which nothing
        // sets.
        TIATripGenAssignOnly = 7,
        gamUnitTester = 8
    }

    /// <summary>
    /// Ends at vrStudent (5). Casting eAppMode.Sample, TIATripGenAssignOnly or gamUnitTester to
    /// this type gives 6, 7 or 8, and none of those names a member here.
    /// </summary>
    public enum eAppVersion : int
    {
        vrDemo = 0,
        vrRegular,
        vrLight,
        vrEducation,
        vrMakeSample,
        vrStudent
    }
    /// <summary>
    /// Consecutive from itSpeed at 0, with IT_TRAVEL_LANES at 4. The HCM2010, HCM6th and HCM7th
    /// items each take their own values, ending with itHCM7thNumberVehiclesInMedianStorage at 57.
    /// </summary>
    public enum eAprItem : int
    {
        itSpeed = 0,
        itMidBlock,
        itGrade,
        itUnsig,
        IT_TRAVEL_LANES,
        itDropSide,
        itappHeadway,
        itStorageLength,
        itStorageLengthRt,
        itStorageLanes,
        itStorageLanesRt,
        itTaper,
        itTaperRt,
        itForceDir,
        itTravelTime,
        itDistance,
        itExitlanes,
        itChannel,
        itCurbRadius,
        itAddLane,
        /// <summary>
        /// itLaneChange0 to itLaneChange3 are 20 to 23 in order, so as an integer lane-change item
        /// n is (int)itLaneChange0 + n.
        /// </summary>
        itLaneChange0,
        itLaneChange1,
        itLaneChange2,
        itLaneChange3,
        itMedian,
        itCLOffset,
        itCWWidth,
        itTWLTL,
        itHCM2010NumberVehiclesInMedianStorage,
        itLinkIsHidden,
        itHideNameInTitle,
        itConflictingCircleLanes,
        itHCM2010RoundaboutCriticalHeadwayLeft,
        itHCM2010RoundaboutCriticalHeadwayRight,
        itHCM2010RoundaboutFollowUpHeadway,
        itHCM6thRoundaboutCriticalHeadwayLeft,
        itHCM6thRoundaboutCriticalHeadwayRight,
        itHCM6thRoundaboutCriticalHeadwayByPass,
        itHCM6thRoundaboutFollowUpHeadwayLeft,
        itHCM6thRoundaboutFollowUpHeadwayRight,
        itHCM6thRoundaboutFollowUpHeadwayByPass,
        itHCM2010LeftBayLength,
        itHCM2010ThruBayLength,
        itHCM2010RightBayLength,
        itHCM6thLeftBayLength,
        itHCM6thThruBayLength,
        itHCM6thRightBayLength,
        itHCM6thNumberVehiclesInMedianStorage,
        itHCM7thRoundaboutCriticalHeadwayLeft,
        itHCM7thRoundaboutCriticalHeadwayRight,
        itHCM7thRoundaboutCriticalHeadwayByPass,
        itHCM7thRoundaboutFollowUpHeadwayLeft,
        itHCM7thRoundaboutFollowUpHeadwayRight,
        itHCM7thRoundaboutFollowUpHeadwayByPass,
        itHCM7thLeftBayLength,
        itHCM7thThruBayLength,
        itHCM7thRightBayLength,
        itHCM7thNumberVehiclesInMedianStorage
    }

    /// <summary>
    /// btDXF is 0, followed by btSHP at 1 and btJPEG at 2.
    /// </summary>
    public enum eBackType : int
    {
        btDXF = 0,
        btSHP,
        btJPEG
    }
    public enum eBackgroundMapType : int
    {
        bmtLive = 0,
        bmtOffline,
        bmtNone
    }
    /// <summary>
    /// Backed by a byte, so a value converts to a single byte. btUnicodeString is 0 and btBytes is
    /// 1.
    /// </summary>
    public enum eBlockType : byte
    {
        btUnicodeString = 0,
        btBytes
    }
    /// <summary>
    /// ciOff is 0, so an unassigned value means off. ciCI, ciVirtual and ciVirtualRT are 1 to 3.
    /// </summary>
    public enum eCIMode : int
    {
        ciOff = 0,
        ciCI,
        ciVirtual,
        ciVirtualRT
    }
    /// <summary>
    /// csDisabled is 0 and is therefore the default cell state.
    /// </summary>
    public enum eCellStat : int
    {
        csDisabled = 0,
        csNormal,
        csOutput,
        csOverride
    }

    /// <summary>
    /// Child windows run consecutively from cwNone at 0. cwHCM2010VehicleForm is 9,
    /// cwHCM6thVehicleForm is 23 and cwHCM7thVehicleForm is 37, with fourteen forms in each HCM
    /// block, and cwVolBalance ends them at 57. ProjectForm is defined as cwVolBalance + 1, so it
    /// is 58, and the later names count on from it with NodeForm at 59. Adding a member anywhere
    /// before cwVolBalance shifts every value after it, ProjectForm included.
    /// </summary>
    public enum eChildWindow : int
    {
        cwNone = 0,
        cwMap,
        cwMapAccess,
        cwScenarioManager,
        cwLane,
        cwVolume,
        cwTiming,
        cwSigning,
        cwPhase,
        cwHCM2010VehicleForm,
        cwHCM2010VehicleNodeForm,
        cwHCM2010PedForm,
        cwHCM2010PedNodeForm,
        cwHCM2010BicycleForm,
        cwHCM2010BicycleNodeForm,
        cwHCM2010RoundaboutForm,
        cwHCM2010RoundaboutNodeForm,
        cwHCM2010AWSCForm,
        cwHCM2010AWSCTWSCNodeForm,
        cwHCM2010AWSCLaneForm,
        cwHCM2010TWSCForm,
        cwHCM2010TWSCLaneForm,
        cwHCM2010TWSCPedForm,
        cwHCM6thVehicleForm,
        cwHCM6thVehicleNodeForm,
        cwHCM6thPedForm,
        cwHCM6thPedNodeForm,
        cwHCM6thBicycleForm,
        cwHCM6thBicycleNodeForm,
        cwHCM6thRoundaboutForm,
        cwHCM6thRoundaboutNodeForm,
        cwHCM6thAWSCForm,
        cwHCM6thAWSCTWSCNodeForm,
        cwHCM6thAWSCLaneForm,
        cwHCM6thTWSCForm,
        cwHCM6thTWSCLaneForm,
        cwHCM6thTWSCPedForm,
        cwHCM7thVehicleForm,
        cwHCM7thVehicleNodeForm,
        cwHCM7thPedForm,
        cwHCM7thPedNodeForm,
        cwHCM7thBicycleForm,
        cwHCM7thBicycleNodeForm,
        cwHCM7thRoundaboutForm,
        cwHCM7thRoundaboutNodeForm,
        cwHCM7thAWSCForm,
        cwHCM7thAWSCTWSCNodeForm,
        cwHCM7thAWSCLaneForm,
        cwHCM7thTWSCForm,
        cwHCM7thTWSCLaneForm,
        cwHCM7thTWSCPedForm,
        cwVirtualController,
        cwOverlaps,
        cwSimulate,
        cwDetector,
        cwTimeSpace,
        cwNodeEdit,
        cwVolBalance,
        // Windows this program does not have (the Synchro 12 property forms, HCM chapters, reports, ATMS, ...):
        // values of their own after the last child window, so that DoOpenPropertyForm's checks tell them apart.
        // ProjectForm closes the range of child windows that DoOpenPropertyForm hides; NodeForm..Axis3dForm are its "user" forms.
        ProjectForm = cwVolBalance + 1,
        /// <summary>
        /// These names carry no explicit values; each one is one more than the name before it,
        /// continuing from ProjectForm.
        /// </summary>
        NodeForm, ApproachForm, SignalForm, UnsigForm, TimPlanForm, PhaseForm, OptionForm, ChannelForm, TimingForm,
        VolumeForm, LaneForm, PhasingForm, ITSForm, RailForm, PedTimingForm, VarSchForm, PermLockForm, ATCForm,
        StageTransitionForm, OverlapForm, DetectorForm, SimulationForm, BikeForm, ControllerForm, NotesForm,
        Axis3dForm, SystemForm, CoordForm, PlanningForm, TripGenForm, SynBuildModeForm, CorridorForm, ScenarioForm,
        MarkupForm, FrameForm, MultiForm, awHCMBicycleNodePropertySheet, AWSC_Analysis, AWSC_Capacity, AWSC_HCM2000,
        AWSC_HCM2010, AWSC_IntersectionData, AWSC_Parking, AWSC_Phasing, AWSC_Timings1, AWSC_Timings2, BIKE_FORM,
        ChartsForm, childNEMATimingDataForm, childSignalForm, childSignalTimingDataForm,
        ChildWindowHCM7thUnsignalized, ChildWindowVolumeMini, CONTROLLER_2070_TIMING, ctLTPhaseW, ctLTTimeW,
        cwAMSView, cwCorridorEditor, cwHCM7thSignalResultsForm, cwHCMSignalResultsForm, cwKeyboardControls,
        cwScreenDetail, cwVolGraph, cwVolumeDiagram, DataWindow, Design, eChildNetDataForm, EChildProjNet_,
        EChildPropnode_, eChldPropCrossWalk, eIntersectionForm, eLaneGroupForm, eNCFOrm, eNodeForm, EPT_CLASSIC_LANE,
        eSignalForm, eUncontrolTwoLaneTWSC587Form, eUncontrolTwoLaneTWSCForm, eUnsigForm, eUnsigSignalForm,
        fChildDisplay, fChildFrames, fChildIntSummary, fChildLinksIntInfo, fChildMultiSel, fChildNodeInfo,
        fChildVIEWER, flowProperties, FRM_MAP_SATELLITE, frmHCM6thSignalCapacityBicycle,
        frmHCM6thSignalCapacityPedestrian, frmHCM6thSignalCapacityVehicle, frmHCM7thTWSCNode, frmNetEdit,
        frmNetworkSettings, frmNodeData_NodeData, frmPropLaneHCM, frmPropLaneLinkHCM, frmPropPedLinkHCM,
        frmViewPortEdit, HCM2010, HCM2010LaneForm, HCM6thSignalForm, HCM6thTwoWaySTOPType, HCM7TH_TWSC_Link_Lanes,
        HCM7thForm, HCM7thOutLanes, HCM_FORM, HCM_TWSC, HCM_TWSC_INTERSECTION_FORM, HCM_VEHICLE_FORM, HCMBICE,
        HCMDiverge, HCMFreewaySegments, HCMInterchange, HCMIntersectionSummary, HCMLanes, HCMMerge, HCMMEXP,
        HCMOutLanes, HCMQuickReport, HCMSITSPEED, HCMSummaryPopReport, HCMSummaryPopReport2, HCMTwoWayPedestrian,
        HCMTwoWayStopVeh, HCMTwoWayStopVehOpen, intersectionDiagram, LaneDes, MapSettings, MEA, MPS, Node,
        NODE_SHIFT_INT_DELAY_SETTINGS, NodeAWSCForm, NodeSettings, NodeWindow, PED_FORM, Ped_Loc, PHF2DMAN,
        PHF2DSTREETS, PropertyForm, ProtRoute, QEM_AtmsIP, Roundabout_Analysis, Roundabout_Capacity,
        Roundabout_HCM2000, Roundabout_IntersectionData, Roundabout_Movements, Roundabout_Parking, SIG_Analysis,
        SIG_Capacity, SIG_Checks, SIG_DetectQ, SIG_HCM2000, SIG_HCM2010, SIG_HCM2016, SIG_HCM6, SIG_HCM7, SIG_IntData,
        SIG_IntGeom, SIG_Ped, SIG_Phasing, SIG_Sequence, SIG_SignalData, SIG_Spreadsheet, SIG_Timings, SIG_TransOver,
        SIG_VehActs, STSC, synCommunitySettings, synfmRepConflict, synfmRepIntGeo, synfmRepLOS, synfmRepSignalNetwork,
        synfmRepVal, synfmRepVol, TimePlan, TimePlanPlot, TSL, TSP, TSV, twPropForm, TWSC_Analysis, TWSC_Capacity,
        TWSC_Eastbound, TWSC_HCM2000, TWSC_HCM2010, TWSC_IntersectionData, TWSC_LANE_FORM, TWSC_Northbound,
        TWSC_Parking, tWSC_PED, TWSC_Southbound, TWSC_Spreadsheet, TWSC_Timings, TWSC_Westbound, Unsig_Main,
        VIEW_HCM6THTWSCPEDNODE, wATMSSetups, wEditUserForm, wFPicMap, wHCM2010AWSCFourWayPropForm,
        wHCM2010AWSCThreeWayPropForm, wHCM2010RABPropForm, wHCM2010TSPropForm, wIntersection,
        /// <summary>
        /// wReportCopy is the last and highest value. No trailing member holds the count.
        /// </summary>
        wReportCopy
    }

    /// <summary>
    /// Six ordinals: chSynchro at 0 through chSimTraffic at 5.
    /// </summary>
    public enum eChkType : int
    {
        chSynchro = 0,
        chNetsim,
        chTransyt,
        chPasser,
        chHCS,
        chSimTraffic
    }
    /// <summary>
    /// csValid is 0, so an unassigned status reads as valid. eCellStat and eCombSection also use
    /// the cs prefix, but C# keeps member names inside their own enum, so names such as csNet and
    /// csNormal never clash.
    /// </summary>
    public enum eCntStat : int
    {
        csValid = 0,
        csQuestion,
        csBad
    }

    /// <summary>
    /// Fourteen ordinals from 0 to 13. The order does not match TTableType (csLink is 2 while
    /// ttLink is 7), so the two enums do not line up by number.
    /// </summary>
    public enum eCombSection : int
    {
        csNet = 0,
        csNode,
        csLink,
        csLane,
        csLinks,
        csSignals,
        csSAP,
        csSAP3D,
        csArrows,
        csBulbs,
        csDetects,
        csPaths,
        csTimePLan,
        csPhase
    }
    /// <summary>
    /// Backed by a byte. ctNone is 0, so an unassigned value means no compression.
    /// </summary>
    public enum eCompressionType : byte
    {
        ctNone = 0,
        ctZlib
    }
    /// <summary>
    /// cmFixed to cmNone are 0 to 3. CycleRelative, TimeOfDay and SETC continue implicitly at 4, 5
    /// and 6.
    /// </summary>
    public enum eCoordinationMode : int
    {
        cmFixed = 0,
        cmFloat,
        cmCustom,
        cmNone,
        CycleRelative,
        TimeOfDay,
        SETC
    }

    /// <summary>
    /// [Flags] with NoMove at 0 and LeaveInPlace at 1. NoMove is the empty combination, so
    /// HasFlag(NoMove) is always true, and only a test against LeaveInPlace tells the two apart.
    /// </summary>
    [Flags]
    public enum eDatOptsEnum
    {
        NoMove = 0,
        LeaveInPlace
    }

    /// <summary>
    /// The four compass directions take 0 to 3, and dD1 and dD2 follow at 4 and 5.
    /// </summary>
    public enum eDataDir : int
    {
        dNB = 0,
        dSB,
        dEB,
        dWB,
        dD1,
        dD2
    }
    /// <summary>
    /// Consecutive from drLaneGroup at 0. sdStorage, despite its different prefix, still takes the
    /// next number, 7, between drGrade and drStorageLanes.
    /// </summary>
    public enum eDataRows : int
    {
        drLaneGroup = 0,
        drLaneConf,
        drVolume,
        drFutureVolume,
        drIdeal,
        drWidth,
        drGrade,
        sdStorage,
        drStorageLanes,
        drTaper,
        drLaneUtil,
        drFPB,
        drFRT,
        drFLT,
        drSat,
        drFLTPerm,
        drSatPerm,
        drRTOR,
        drSatRTOR,
        drSpeed,
        drLinkDist,
        drTravelTime,
        drConfPed,
        drBikes,
        drPHF,
        drGrowth,
        drHV,
        drBus,
        drParking,
        drMidBlock,
        drAdjFlow,
        drPercShared,
        drLaneFlow,
        drGridlock,
        drAlignment,
        drMedian,
        drLinkOffset,
        drCrosswalk,
        drTWLTL,
        drHeadway,
        drTurningSpeed,
        drNumDetects,
        drDetectTemplate,
        drLeading,
        drTrailing,
        /// <summary>
        /// The detector blocks differ in size. D1 has seven rows (Posn to Delay), while D2 to D5
        /// have five each, so drD2Posn is drD1Posn + 7 and drD3Posn is drD2Posn + 5.
        /// </summary>
        drD1Posn,
        drD1Size,
        drD1Type,
        drD1Channel,
        drD1Extend,
        drD1Queue,
        drD1Delay,
        drD2Posn,
        drD2Size,
        drD2Type,
        drD2Channel,
        drD2Extend,
        drD3Posn,
        drD3Size,
        drD3Type,
        drD3Channel,
        drD3Extend,
        drD4Posn,
        drD4Size,
        drD4Type,
        drD4Channel,
        drD4Extend,
        drD5Posn,
        drD5Size,
        drD5Type,
        drD5Channel,
        drD5Extend,
        drTurnType,
        drProtectedPhases,
        drPermittedPhases,
        drDetectorPhases,
        drSwitchPhase,
        drMinimumInitial,
        drMinimumSplit,
        drTotalSplit,
        drTotalSplitPerc,
        drMaximumGreen,
        drYellowTime,
        drAllRed,
        drLostAdjust,
        drLost,
        drLeadLag,
        drLeadLagOptimize,
        drVehicleExtension,
        drMinimumGap,
        drTimeBeforeReduce,
        drTimeToReduce,
        drRecallMode,
        drWalkTime,
        drFlashDontWalk,
        drPedestrianCalls,
        drActEffctGreen,
        drActuatedgC,
        drvc,
        drControlDelay,
        drBlockingDelay,
        drTotalDelay,
        drLOS,
        drAppDelay,
        drAppLOS,
        dr90thGreen,
        dr90thTermCode,
        dr70thGreen,
        dr70thTermCode,
        dr50thGreen,
        dr50thTermCode,
        dr30thGreen,
        dr30thTermCode,
        dr10thGreen,
        dr10thTermCode,
        drStops,
        drFuel,
        drCO,
        drNOx,
        drVOC,
        drDilemma,
        drQueue50th,
        drQueue95th,
        drLinkLength,
        drTurnBay,
        drBaseCap,
        drCapReducSuck,
        drCapReducBlock,
        drCapReducStore,
        drReducedVc,
        drSignControl
    }
    
    /// <summary>
    /// Backed by a byte. etNone is 0, so an unassigned value means no encryption.
    /// </summary>
    public enum eEncryptionType : byte
    {
        etNone = 0,
        etAES256
    }
    /// <summary>
    /// Both values are explicit: FL_CAR is 0 and FL_HV is 1.
    /// </summary>
    public enum eFleet : int
    {
        FL_CAR = 0,
        FL_HV = 1
    }
    /// <summary>
    /// Explicit values from 0 to 3, with LEFT_MAIN_GAP_TYPE first.
    /// </summary>
    public enum eGapType : int
    {
        LEFT_MAIN_GAP_TYPE = 0,
        LEFT_GAP_TYPE = 1,
        THRU_GAP_TYPE = 2,
        RIGHT_GAP_TYPE = 3
    }
    /// <summary>
    /// Values follow declaration order, not the letters: fnA is 1, fnC is 2, fnLane is 3, fnB is 4,
    /// fnEF is 5 and fnD is 6. Sorting by value therefore does not sort the footnote letters.
    /// </summary>
    public enum eGetVolFootNote : int
    {
        fnNormal = 0,
        fnA,
        fnC,
        fnLane,
        fnB,
        fnEF,
        fnD
    }
    /// <summary>
    /// Backed by a byte, so every value must lie between 0 and 255; the largest here is niScreen at
    /// 53. giLinkSpeed, not giNone, is the zero value: giNone is 16, so an unassigned field reads
    /// as giLinkSpeed. The implicit run ends at 23, gi_overlp_phases is set to 24, and the
    /// map-window names take 40 to 53, which leaves 25 to 39 unused.
    /// </summary>
    public enum eGridInfo : byte
    {
        giLinkSpeed = 0,
        giCFCurrent = 1,
        giCFNatural = 2,
        giLinkLength = 3,
        giVolBal = 4,
        giVolBalByType = 5,
        giDST = 6,
        giLinkNone = 7,
        giLocks = 8,
        giNodeNumber = 9,
        giZones = 10,
        giCycles = 11,
        giNatCycles = 12,
        giIntDelay = 13,
        giLOS = 14,
        giICU = 15,
        giNone = 16,
        giHCM6thLOSNode = 17,
        giHCM6thIntDelay = 18,
        giHCM2010IntDelay = 19,
        giHCM2010LOSNode = 20,
        giScore = 21,
        giHCM7thLOSNode = 22,
        giHCM7thIntDelay = 23,
        // The map window pieces' names: link info shown as a trip report (CDR, with travel times CDRRT), the
        // diagram items of a hit test, the node info screens; values of their own
        CDR = 40, CDRRT = 41, DGR_Volume = 42, DGR_GRating = 43, DGR_LtOvly = 44, niveh = 45, nipedbike = 46, nitiming = 47,
        /// <summary>
        /// ninogeom to niScreen continue the explicit numbering from 48 to 53 without gaps.
        /// </summary>
        ninogeom = 48, nigeom = 49, nilaneapp = 50, nilaneleft = 51, nilaneother = 52, niScreen = 53,
        // The partition dialog's name.
        gi_overlp_phases = 24,
    }

    /// <summary>
    /// Explicit values from 0 to 6. grpByComment is the default.
    /// </summary>
    public enum eGroupBy : int
    {
        grpByComment = 0,
        grpByDate = 1,
        grpByTime = 2, // hhmm format
        grpByInt = 3,
        grpByRec = 4,
        grpByPlan = 5,
        grpByDuration = 6 // hhmm format
    }
    /// <summary>
    /// Consecutive from rowLabel at 0 through rowNone. RowIndexer, declared last, is one more than
    /// rowNone, so it equals the number of members before it. A loop from 0 up to (int)RowIndexer
    /// visits every row, rowNone included. Adding a row before RowIndexer raises its value
    /// automatically; adding one after it does not.
    /// </summary>
    public enum eHCM6thRow : int
    {
        rowLabel = 0,
        rowLane,
        rowVolume,
        rowFutureVol,
        rowTurnType,
        rowPhase,
        rowPermPhase,
        rowExtendPhase,
        rowSwitchPhase,
        rowLeadLag,
        rowLeadingDetectorSize,
        rowLeadingDetectorType,
        rowMaxExt,
        rowAdjFlowRate,
        rowAdjLanes,
        rowRTORVolume,
        rowIdeal,
        rowReceivingLanes,
        rowMinGreen,
        rowMinSplit,
        rowMaxSplit,
        rowYellow,
        rowAllRed,
        rowMaxGreen,
        rowWalk,
        rowDontWalk,
        rowWalkPedClear,
        rowRecall,
        rowDualEntry,
        rowHV,
        rowLaneUtil,
        rowPHF,
        rowGrowthRate,
        rowLostAdjust,
        rowStartUpLostTime,
        rowExtensionEffectiveGreenTime,
        rowHCMPlatoonRatio,
        rowUpstreamFilteringFactor,
        rowPed,
        rowBicycle,
        rowRightTurnLaneInfluence,
        rowInitialQueue,
        rowSpeed,
        rowWidth,
        rowBay,
        rowPark,
        rowNumPark,
        rowBus,
        rowWorkZone,
        rowTotalApproachLaneWidthWorkZone,
        rowWorkZoneLanesOpen,
        rowQueue,
        rowHCMCapacity,
        rowVolumeToCapacity,
        rowHCMUnsigMovementDelay,
        rowHCM6thUnsigDelayChooseToInclude,
        rowHCMDelay,
        rowHCMLOS,
        rowHCMAppDelay,
        rowHCMAppLOS,
        rowQueueLength50,
        rowQueueLength95,
        rowChannelized,
        rowIncUnsigDelay,
        rowNone,
        RowIndexer  // Used for enumerating
    }
    /// <summary>
    /// imNone is 0, so a cell with no input mode set reads as none.
    /// </summary>
    public enum eInputMode : int
    {
        imNone = 0,
        imCombo,
        imEdit,
        imMulti,
        imComboEx,
        imComboDyn
    }
    /// <summary>
    /// Consecutive from itVolume at 0 up to itNoThru. The HCM6th and HCM7th groups each have eight
    /// items in the same order, so each itHCM7th item is the matching itHCM6th item + 8, for
    /// example itHCM7thFollowUpHeadway = itHCM6thFollowUpHeadway + 8.
    /// </summary>
    public enum eLGItem : int
    {
        itVolume = 0,
        itPhf,
        itGrowth,
        itBusStops,
        itPeds,
        itBikes,
        itHCM2010RightTurnInfluence,
        itIsParking,
        itNumParking,
        itHeavyVehicles,
        IT_LANE_GROUP_LANES,
        itLaneWidth,
        IT_SHARED,
        itIdealFlow,
        itDetectMax,
        itDetectLast,
        itAdjVol,
        itRTOR,
        itLaneUtil,
        itPercShared,
        itProtRT,
        itProtLT,
        itPermLT,
        itPermSat,
        itProtSat,
        itRTORSat,
        itTurnSpeed,
        itHeadwayFact,
        itLostAdjust,
        itTC,
        itTF,
        itAlignment,
        itGridlock,
        itNumDetects,
        itExtendPhase,
        itSwitchPhase,
        itDetectTemplate,
        itDetectPosition,
        itDetectSize,
        itDetectFlags,
        itExtend,
        itDelay,
        itQueue,
        itInitialQueue,
        itHCM2010PlatoonRatio,
        itUpstreamFilteringFactor,
        itHCM2010RTORVolume,
        itStartUpLostTime,
        itIdeal,
        itHCM2010CriticalHeadway,
        itHCM2010CriticalHeadwayStage1,
        itHCM2010CriticalHeadwayStage2,
        itHCM2010FollowUpHeadway,
        itHCM6thUnSigDelay,
        itHCM6thRightTurnInfluence,
        itHCM6thRTORVolume,
        itHCM6thPlatoonRatio,
        itHCM6thCriticalHeadway,
        itHCM6thCriticalHeadwayStage1,
        itHCM6thCriticalHeadwayStage2,
        itHCM6thFollowUpHeadway,
        itHCM7thUnSigDelay,
        itHCM7thRightTurnInfluence,
        itHCM7thRTORVolume,
        itHCM7thPlatoonRatio,
        itHCM7thCriticalHeadway,
        itHCM7thCriticalHeadwayStage1,
        itHCM7thCriticalHeadwayStage2,
        itHCM7thFollowUpHeadway,
        itNoThru
    }
    /// <summary>
    /// ldL to ldRU are 0 to 15, matching eLaneDirsSVG name for name. After that, ld6, ld7 and ld8
    /// are 16, 17 and 18.
    /// </summary>
    public enum eLaneDirs : int
    {
        ldL = 0,
        ldT,
        ldR,
        ldLT,
        ldTR,
        ldLTR,
        ldLS,
        ldTS,
        ldRS,
        ldLR,
        ldLL,
        ldRR,
        ldU,
        ldLLR,
        ldRRU,
        ldRU,
        ld6,
        ld7,
        ld8
    }
    /// <summary>
    /// The first sixteen names match eLaneDirs, but ld3, ld4 and ld5 come next, so ld6 here is 19
    /// while eLaneDirs.ld6 is 16. Casting by number between the two enums maps eLaneDirs.ld6 to
    /// ld3. ldL2 and ldR2 end the enum at 22 and 23.
    /// </summary>
    public enum eLaneDirsSVG : int
    {
        ldL = 0,
        ldT,
        ldR,
        ldLT,
        ldTR,
        ldLTR,
        ldLS,
        ldTS,
        ldRS,
        ldLR,
        ldLL,
        ldRR,
        ldU,
        ldLLR,
        ldRRU,
        ldRU,
        ld3,
        ld4,
        ld5,
        ld6,
        ld7,
        ld8,
        ldL2,
        ldR2
    }
    /// <summary>
    /// lsFill is 0. eLineStat also uses the ls prefix, and the names stay separate because each
    /// enum scopes its own members.
    /// </summary>
    public enum eLegendStyle : int
    {
        lsFill = 0,
        lsNB,
        lsSB,
        lsThrus,
        lsNBBand,
        lsSBBand,
        lsLeftQueue,
        lsNBGreen,
        lsSBGreen,
        lsLefts
    }
    /// <summary>
    /// lfNone is 0, so an unassigned line reads as having no special format.
    /// </summary>
    public enum eLineFormat : int
    {
        lfNone = 0,
        lfSpace,
        lfLine,
        lfLineBold,
        lf10Space,
        lf50Space,
        lfNewSection,
        lfNewSection1,
        lfNewSection2,
        lfNoShade
    }

    /// <summary>
    /// lsReady is 0, so an unassigned state reads as ready. lsCopyMode, declared last with no
    /// explicit value, is 26.
    /// </summary>
    public enum eLineStat : int
    {
        lsReady = 0,
        lsMove1,
        lsMove2,
        lsAddInt,
        lsAddLink,
        lsAddLink2,
        lsTrans1,
        lsAddLinkb,
        lsMove1b,
        lsZoomBox1,
        lsZoomBox2,
        lsRubberBand,
        lsRubberBand2,
        lsHotSpot,
        lsMoveDiagram,
        lsMovingDiagram,
        lsGunshot,
        lsSetCurve1,
        lsSetCurve2,
        lsCurvePoint,
        lsPan,
        lsPanDrag,
        lsMoveStreetName,
        lsMoveVolDiagram,
        lsDevBox1,
        lsDevBox2,
        // The map window's copy mode (Ctrl+C on the map).
        lsCopyMode,
    }

    /// <summary>
    /// Fifteen ordinals from 0 to 14, starting with clBack.
    /// </summary>
    public enum eMapColors : int
    {
        clBack = 0,
        clTraveled,
        clLaneDelim,
        clCurb,
        clCenter,
        clStopBar,
        clNames,
        clNumber,
        clLaneMark,
        clIntPath,
        clDetector,
        clRTIsland,
        clSignal,
        clSignalHd,
        clDiagram
    }
    /// <summary>
    /// mdNormal is 0, and the other display measures count up to mdQueueLength at 8.
    /// </summary>
    public enum eMapDisplay : int
    {
        mdNormal = 0,
        mdDelay,
        mdStopDelay,
        mdStops,
        mdSpeed,
        mdFuel,
        mdQueue,
        mdBackLog,
        mdQueueLength
    }
    /// <summary>
    /// mmDrag is 0 and is therefore the default map mode.
    /// </summary>
    public enum eMapMode : int
    {
        mmDrag = 0,
        mmDrawBox,
        mmDropPin
    }
    /// <summary>
    /// msFixed is 0. eMapSel also uses the ms prefix without clashing, since names are scoped to
    /// their enum.
    /// </summary>
    public enum eMapScale : int
    {
        msFixed = 0,
        msFitHorz,
        msFitVert
    }

    /// <summary>
    /// msNone is 0, so an unassigned selection reads as nothing selected.
    /// </summary>
    public enum eMapSel : int
    {
        msNone = 0,
        msNode,
        msMulti,
        msLink,
        msDiagram,
        msSignal,
        msDetector
    }
    /// <summary>
    /// Explicit values from 0 to 6: mtNone, then one base value and two length values each for W
    /// and for B.
    /// </summary>
    public enum eMode : int
    {
        mtNone = 0,
        mtWBase = 1,
        mtBBase = 2,
        mtWLength1 = 3,
        mtWLength2 = 4,
        mtBLength1 = 5,
        mtBLength2 = 6
    }


    /// <summary>
    /// mdlATMSIntegration is 0, followed by mdlNetwork at 1 and mdlScenarioManager at 2.
    /// </summary>
    public enum eModelID : int
    {
        mdlATMSIntegration = 0,
        mdlNetwork,
        mdlScenarioManager
    }

}
