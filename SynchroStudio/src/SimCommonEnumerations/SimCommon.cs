using System;

namespace SimCommonEnumerations
{
    // Enums
    [Flags]
    public enum sPedWaitsEnum
    {
        /// <summary>
        /// callWith is 0, so a bit test for it always succeeds; test that callAgainst is clear
        /// instead.
        /// </summary>
        callWith = 0x00,
        callAgainst = 0x01
    }

	public enum SIM_StorageType
	{
		STORAGE_NONE=0, 
		STORAGE_LEFT=1, 
		STORAGE_THRU=2, 
		STORAGE_RIGHT=3
	}

	/// <summary>
	/// Ordered from self through hard left and thru (4) to hard right; any comparison by value
	/// depends on this order.
	/// </summary>
	public enum SIM_CourseTypeEnum
	{
		SELF_COURSE = 0,
		HARD_LEFT_COURSE,
		LEFT_COURSE,
		SOFT_LEFT_COURSE,
		THRU_COURSE,
		SOFT_RIGHT_COURSE,
		RIGHT_COURSE,
		HARD_RIGHT_COURSE
	}  
    
    public enum SIM_ReferenceSign
    {
        SIM_NO_REF_SIGN = 0,
        SIM_PLUS_REF_SIGN = 1,
        SIM_MINUS_REF_SIGN = 2
    }

    public enum SIM_PhaseBlocksCompareEnum
    {
        EXACT_PHASE_VALUES=0,            // all phases are equal
        EQUAL_PHASE_VALUES=1,            // phase values are equal for each non-missed phase
        NO_INTERSECTION_PHASE=2,         // no intersected phases
        PHASE_1_EXTRA_VALUE=3,           // first collection has extra values, i.e. no duplicates at second collection  
        PHASE_2_EXTRA_VALUE=4,           // second collection has extra values, i.e. no duplicates at first collection
        PHASES_1_2_EXTRA_VALUE=5,        // both collections have extra values, i.e. there are no duplicates
    }

    /// <summary>
    /// Each state is a distinct bit, so states can be combined; 0x040 and 0x080 are just 0x40 and
    /// 0x80.
    /// </summary>
    [Flags]
    public enum SIM_DynamicPhaseStateEnum
    {
        dpPedCall = 0x01,
        dpVehCall = 0x02,
        dpSkipLag = 0x04,
        dpDone = 0x08,
        dpDoingPed = 0x10,
        dpGapOut = 0x20,
        dpYield = 0x040,
        dpDelayCall = 0x080
    }

    [Flags]//Because these event types can be combined, this needs to be a Flags enum type. Crash if not a flags type.
    public enum sActTermCodeEnum
    {
        tcMax=0x01,
        tcMin=0x02,
        tcPed=0x04,
        tcCoord=0x08,
    }

    public enum SIM_FeetMetric { SIM_FEET, SIM_METRIC }

    public enum TVolumeStyle {vsCSV, vsByDateCSV, vsTMC}

	public enum eChkType {chSynchro, chNetsim, chTransyt, chPasser, chHCS, chSimTraffic}

    public enum SIM_FileMode{SIM_WRITE_FILE, SIM_READ_FILE}

	public enum eFleet {FL_CAR, FL_HV}

	public enum eAppVersion {vrDemo, vrRegular, vrLight, vrEducation, vrMakeSample, vrStudent}

	public enum eBackType {btDXF, btSHP, btJPEG}

	public enum eMapScale {msFixed, msFitHorz, msFitVert}

	public enum eReportDisplay {rptColor, rptBW, rptNoPic}

	public enum eScanStat
    {scTimeReady, scTiming, scVolReady, scVolScan, scVolMulti, scDone}

	public enum eCIMode {ciOff, ciCI, ciVirtual, ciVirtualRT}

    public enum eTransState { TS_NONE, TS_TIME_PLAN_CHANGED, TS_ON_SYNCHRO_POINT }

	public enum eType {VarString, VarInt, VarFloat}

	public enum eCntStat {csValid, csQuestion, csBad}

	public enum eRptAlign {left, right, center, tabbed, bottom}

	/// <summary>
	/// Positions are implicit from 0, so inserting an item renumbers every later one and changes
	/// any stored value.
	/// </summary>
	public enum eAprItem 
    { 
        itSpeed, itMidBlock, itGrade, itUnsig, IT_TRAVEL_LANES, itDropSide, 
        itAppHeadway, itStorageLength, itStorageLengthRt, itStorageLanes,
        itStorageLanesRt, itTaper, itTaperRt, itForceDir, itTravelTime,
        itDistance, itExitlanes, itChannel, itCurbRadius, itAddLane,
        itLaneChange0, itLaneChange1, itLaneChange2, itLaneChange3, 
        itMedian, itCLOffset, itCWWidth, itTWLTL, itNumberVehiclesInMedianStorage, 
        itLinkIsHidden, itHideNameInTitle, itConflictingCircleLanes,
        itRoundaboutCriticalHeadwayLeft, itRoundaboutCriticalHeadwayRight,
        itRoundaboutFollowUpHeadway, itLeftBayLength, itThruBayLength, itRightBayLength
    }

    [Flags]
    public enum sHistStateEnum
    {
        /// <summary>
        /// These are not independent bits: ivReportReady (0x03) equals ivSeedDirtyData |
        /// HIST_STATE_SEEDED. Because ivSeedDirty is 0, HasFlag(ivSeedDirty) is true for every
        /// value.
        /// </summary>
        ivSeedDirty = 0x00,
        ivSeedDirtyData = 0x01,
        HIST_STATE_SEEDED = 0x02,
        ivReportReady = 0x03
    }
}
