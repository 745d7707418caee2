/*
 * Enumerations shared by the simulator and its tools. They cover phase block comparison results,
 * units, file direction, unsignalized approach control, volume file styles, editions, controller
 * interface modes, check kinds, count status, fleet, map scaling, object kinds, report layout,
 * scan state and termination codes. None of them carries behaviour. Every enum numbers its members
 * as consecutive ordinals from zero, and two are marked as flags.
 */
namespace CommonEnumerations
{
    public enum SIM_PhaseBlocksCompareEnum
    {
        EXACT_PHASE_VALUES = 0,
        EQUAL_PHASE_VALUES = 1,
        NO_INTERSECTION_PHASE = 2,
        PHASE_1_EXTRA_VALUE = 3,
        PHASE_2_EXTRA_VALUE = 4,
        PHASES_1_2_EXTRA_VALUE = 5,
    }

    public enum SIM_FeetMetric
    {
        SIM_FEET = 0,
        SIM_METRIC = 1,
    }

    public enum SIM_ReferenceSign
    {
        SIM_NO_REF_SIGN = 0,
        SIM_PLUS_REF_SIGN = 1,
        SIM_MINUS_REF_SIGN = 2,
    }

    public enum SIM_FileMode
    {
        SIM_WRITE_FILE = 0,
        SIM_READ_FILE = 1,
    }

    /// <summary>
    /// Because callWith is 0, under [Flags] HasFlag(callWith) returns true for every value, and a
    /// zero value formats as callWith.
    /// </summary>
    [System.Flags]
    public enum sPedWaitsEnum
    {
        callWith = 0,
        callAgainst = 1,
    }

    /// <summary>
    /// This enum is backed by byte, so it takes one byte wherever it is stored. An unchecked cast
    /// from an int above 255 wraps around.
    /// </summary>
    public enum SIM_UnsigAproachType : byte
    {
        UNSIGNAL_FREE = 0,
        UNSIGNAL_STOP = 1,
        UNSIGNAL_YIELD = 2,
    }

    public enum TVolumeStyle
    {

        vsCSV = 0,

        vsByDateCSV = 1,

        vsTMC = 2,
    }

    public enum eAppVersion
    {
        vrDemo = 0,

        vrRegular = 1,

        vrLight = 2,

        vrEducation = 3,


        vrMakeSample = 4,

        vrStudent = 5,
    }

    public enum eCIMode
    {
        ciOff = 0,
        ciCI = 1,
        ciVirtual = 2,
        ciVirtualRT = 3,
    }

    public enum eChkType
    {
        chSynchro = 0,
        chNetsim = 1,
        chTransyt = 2,
        chPasser = 3,
        chHCS = 4,
        chSimTraffic = 5,
    }

    public enum eCntStat
    {
        csValid = 0,
        csQuestion = 1,
        csBad = 2,
    }

    /// <summary>
    /// DXFUnit.eType declares the same member names and values again. The two are distinct types,
    /// so moving a value between them needs an explicit cast.
    /// </summary>
    public enum eType
    {
        VarString = 0,
        VarInt = 1,
        VarFloat = 2,
    }

    public enum eFleet
    {
        FL_CAR = 0,
        FL_HV = 1,
    }

    public enum eMapScale
    {
        msFixed = 0,
        msFitHorz = 1,
        msFitVert = 2,
    }

    public enum eObType
    {

        otNone = 0,


        otVeh = 1,


        otSig = 2,


        otAct = 3,


        otToll = 4,

    }

    public enum eReportDisplay
    {
        rptColor = 0,

        rptBW = 1,

        rptNoPic = 2,
    }

    public enum eRptAlign
    {
        left = 0,

        right = 1,

        center = 2,

        tabbed = 3,

        bottom = 4,
    }

    public enum eScanStat
    {
        scTimeReady = 0,

        scTiming = 1,

        scVolReady = 2,

        scVolScan = 3,

        scVolMulti = 4,

        scDone = 5,
    }

    public enum eTermCode
    {
        tcSkip = 0,

        tcMin = 1,

        tcGap = 2,

        tcSimGap = 3,

        tcHold = 4,

        tcMax = 5,

        tcPed = 6,

        tcMaxRecall = 7,

        tcDwell = 8,

        tcCoordinated = 9,
    }

    public enum eTransState
    {
        TS_NONE = 0,
        TS_TIME_PLAN_CHANGED = 1,
        TS_ON_SYNCHRO_POINT = 2,
    }

    /// <summary>
    /// ivSeedDirty is 0, so HasFlag(ivSeedDirty) is true for any value, and a zero value formats as
    /// ivSeedDirty.
    /// </summary>
    [System.Flags]
    public enum sHistStateEnum
    {
        ivSeedDirty = 0,
        ivSeedDirtyData = 1,
        HIST_STATE_SEEDED = 2,
        ivReportReady = 3,
    }
}
