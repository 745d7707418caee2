/*
 * Declares the enumerations the program shares: node, signing and timing row ids, serialized
 * object types, report, graph and time-space options, scheduler, history and seeding states,
 * signal timing items and per-vehicle state bits. It holds no code or state. Most enums take
 * implicit values from 0 in declaration order, so inserting a member anywhere but the end
 * renumbers every later one. Several enums add explicit values past their implicit run. Most
 * [Flags] types named s...Enum number their members 0, 1, 2 and so on as positions, not single
 * bits, and ModelTypes holds two of them in SetOf fields.
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses {
    #region eNodeRow enum
    /// <summary>
    /// The implicit members run from rowLabel = 0 to rowTransparent = 42. A member appended after
    /// rowTransparent takes 43, and 57 can be added before the next one would be 100. That value
    /// would be shared with HighVolumeVeh, and C# allows two names with one value without reporting
    /// an error.
    /// </summary>
    public enum eNodeRow {
        rowLabel,
        rowNode,
        rowATMSControllerID,
        rowATMSImport,
        rowATMSExport,
        rowZone,
        rowX,
        rowY,
        rowZ,
        rowController,
        rowMemo,
        /// <summary>
        /// rowNone is 11, between rowMemo = 10 and rowCycle = 12 rather than at the end, so it does
        /// not count the rows around it.
        /// </summary>
        rowNone,
        rowCycle,
        rowLock,
        rowOptCycle,
        rowOptSplits,
        rowActCycle,
        rowNatCycle,
        rowMaxVC,
        RowIntDelay,
        rowIntLOS,
        RowICU,
        RowICULOS,
        rowOffset,
        rowRefTo,
        rowRefPhase,
        rowCoordinationmode,
        rowMaster,
        rowYield,
        rowFlashDontWalk,
        rowStopInWalk,
        rowNoReactionDelayOnYellow,
        rowActCycle90,
        rowActCycle70,
        rowActCycle50,
        rowActCycle30,
        rowActCycle10,
        rowInRadius,
        rowOutRadius,
        rowCircLanes,
        rowSpeed,
        rowColor,
        rowTransparent,
        // Rows the map window's node info button looks up (not in these row sets: values of their own)
        HighVolumeVeh = 100, PedBikeVol = 101, Splits = 102, VolBal = 103, ReferenceLines = 104, MinimumGreen = 105,
        /// <summary>
        /// The explicit values 100 to 107 keep these eight ids apart from the implicit 0 to 42 run,
        /// so appending to that run does not move them.
        /// </summary>
        LeftPermission = 106, OtherPermission = 107,
    };
    #endregion

    public enum eObType {
        otNone,
        otVeh,
        otSig,
        otAct,
        otToll
    }

    #region eObjType : byte common enum
    /// <summary>
    /// With a byte base each value takes one byte in a laid-out struct, as in
    /// TSerializeInfo.mObjectType. Members run from OT_BASE = 0 to OT_SCENARIO_PHASE = 21.
    /// Appending keeps those numbers, while inserting renumbers every later member.
    /// </summary>
    public enum eObjType : byte {
        OT_BASE,
        OT_END_FILE,
        OT_NET,
        OT_NODE,
        OT_INT,
        OT_APP,
        OT_LG,
        OT_BEND,
        OT_SIGNAL,
        OT_UNSIG,
        OT_PHASE,
        OT_TIME_PLAN,
        OT_DETECT_TEMPLATE,
        OT_SCENARIO_NET,
        OT_SCENARIO_NODE,
        OT_SCENARIO_APPROACH,
        OT_SCENARIO_LANEGROUP,
        OT_SCENARIO_TIME_PLAN,
        OT_PROJECT,
        OT_BLOCK_INFO,
        OT_ROUTE,
        OT_SCENARIO_PHASE
    };
    #endregion

    public enum eOptOption {
        ooCycle,
        ooAll,
        ooSome,
        ooSimulate
    }
    
    #region ePhItem enum
    public enum ePhItem {
        itMinGreen,
        itmaxGreen,
        itMinSplit,
        itmaxSplit,
        ityellowTime,
        itAllRedTime,
        itLagging,
        itSwappable,
        itPhaseWeightDelay,
        itMaxExt10,
        itMinExt10,
        itTimeBeforeReduce,
        itTimeToReduce,
        itRecall,
        itPedPhase,
        itWalkTime,
        itDontWalkTime,
        itNumPeds,
        itDualEntry,
        itInhibitMax
    };
    #endregion

    public enum ePosStat {
        psHeader,
        psData
    }

    #region eProduct enum
    public enum eProduct {
        ptSimTrafficCI,
        ptSimTraffic, 
        ptSynchro,
        ptSimTrafficToll
    }
    #endregion

    /// <summary>
    /// Byte-based, with refGreen = 0 through ref170 = 4.
    /// </summary>
    public enum eRefPos : byte {
        refGreen,
        refYellow,
        refRed,
        refFirstGreen,
        ref170
    }
    public enum eReportDisplay {
        rptColor,
        rptBW,
        rptNoPic
    }
    public enum eReportSection {
        sctApp,
        sctMove,
        sctLane,
        sctRun,
        sctAppRun,
        sctTotal
    }

    /// <summary>
    /// rdsNone through rdsMixedControlType take 0 to 3, and rdsCUSTOM takes 4.
    /// </summary>
    public enum eRowDataSource
    {
        rdsNone,
        rdsNetwork,
        rdsScenario,
        rdsMixedControlType,
        // Rows whose data the window reads and writes itself (the virtual controller windows)
        rdsCUSTOM,
    }

    #region eRowType enum
    public enum eRowType {
        riString,
        riNumber,
        riDecimal,
        riCombo,
        riOutput,
        riDisabled,
        riOverride,
        riOverDec,
        riComboEx,
        riPercentOK,
        riComboEdit,
        riComboDyn, // combo that can have dynamic content.
        riStringErr,
        riButton,
        riCheck,
        riLongString,
        riMemo, // has button to open a memo dialog
        riColor
    }
    #endregion
    #region eRptAlign enum
    /// <summary>
    /// left = 0 to bottom = 4 come first, so raNone is 5 and RPT_NOWRAP is 6.
    /// </summary>
    public enum eRptAlign {
        left,
        right,
        center,
        tabbed,
        bottom,
        // Names the report images and writers use: no alignment (a line without shading), no wrap
        raNone,
        RPT_NOWRAP
    }
    #endregion
    #region eScanStat enum
    public enum eScanStat {
        scTimeReady,
        scTiming,
        scVolReady,
        scVolScan,
        scVolMulti,
        scDone
    }
    #endregion

    /// <summary>
    /// SynchroStudioCore.Models.V11.Scenario declares its own eScenarioAssignType with the same
    /// three members, and TScenarioAssignInfo there uses that type, not this one.
    /// </summary>
    public enum eScenarioAssignType {
        satSingleScenario,
        satAllScenarios,
        satOneToMany,
    }

    public enum eScenarioMarkerType {
        smtNone,
        smtShared,
        smtScenario,
        smtMixedControlType
    }

    #region eSchedMode enum
    /// <summary>
    /// The SCHEDULER_ modes take 0 to 4, and seed, declared last, is 5.
    /// </summary>
    public enum eSchedMode {

        SCHEDULER_IDLE,
        SCHEDULER_PLAY_REC,
        SCHEDULER_PLAY,
        SCHEDULER_REV_PLAY,
        SCHEDULER_RECORD,
        seed
    };
    #endregion
    #region eSigningRow enum
    /// <summary>
    /// Shares names such as rowQueue95 and rowNone with eNodeRow and eTimingRow but numbers them in
    /// its own order. Here rowQueue95 = 9 and rowNone = 18, while eNodeRow.rowNone = 11 and
    /// eTimingRow.rowQueue95 = 32. A row value therefore has meaning only against the enum it came
    /// from.
    /// </summary>
    public enum eSigningRow {
        rowLabel,
        rowLane,
        rowVolume,
        rowFutureVol,
        rowSignControl,
        rowVolCap,
        rowControlDelay,
        rowLOS,
        rowAppDelay,
        rowQueue95,
        rowStop,
        rowMedianWidth,
        rowTWLTL,
        rowChannel,
        rowQueue,
        rowExitLanes,
        rowCritGap,
        rowFollowUp,
        rowNone
    };
    #endregion
    public enum eSplitMode {
        spNone,
        spDragPhase
    }
    #region eStartCond enum
    /// <summary>
    /// stContinue, stQuick and stClear take 0 to 2, and NO_INIT_QUEUE is 3.
    /// </summary>
    public enum eStartCond {
        stContinue,
        stQuick,
        stClear,
        NO_INIT_QUEUE
    }
    #endregion
    public enum eStep {
        stepSelectBucket,
        stepSelectFile,
        stepSelectDate,
        stepSelectIntersection,
        stepValidate,
        stepPreview,
        stepImport,
        stepClose,
        stepExport
    };

    #region eSupportedFileVersions enum
    /// <summary>
    /// Values equal the version numbers, so (int)V110 is 110 and casting 104 gives V104. A cast of
    /// any other int, such as 105, still compiles but names no member, and Enum.IsDefined returns
    /// false for it.
    /// </summary>
    public enum eSupportedFileVersions {
        V104 = 104,
        V110 = 110
    };
    #endregion

    #region eTSMove enum
    public enum eTSMouse {
        tsNone,
        tsSplitAdjust,
        tsMoveOffset, // mouse is down and it is in controller bar.
        tsDragVert // dragging the vertical scroll bar
    };

    public enum eTSMove {
        mvRed,
        mvGreen,
        mvDown,
        mvUp,
        mvLeft,
        mvYellow,
        mvYDown,
        mvYUp,
        mvYLeft
    }
    #endregion
    /// <summary>
    /// Byte-based: ts10 = 0 through ts90 = 4, with tsMax = 5 after them.
    /// </summary>
    public enum eTSPercent : byte {
        ts10,
        ts30,
        ts50,
        ts70,
        ts90,
        tsMax
    }

    #region eTagType enum
    public enum eTagType {
        ttInt, ttTime, ttDate, ttComment, ttPlanID, ttRecName, ttDuration
    };
    #endregion

    #region eTermCode enum
    /// <summary>
    /// Shares the names tcMax, tcMin and tcPed with sActTermCodeEnum but uses other numbers: here
    /// 5, 1 and 6, there 1, 2 and 4. A cast by number therefore picks different members; for
    /// example, eTermCode.tcMax (5) read as sActTermCodeEnum is tcMax | tcPed.
    /// </summary>
    public enum eTermCode {
        tcSkip,
        tcMin,
        tcGap,
        tcSimGap,
        tcHold,
        tcMax,
        tcPed,
        tcMaxRecall,
        tcDwell,
        tcCoordinated
    }
    #endregion


    /// <summary>
    /// Byte-based, so every value, the explicit ones included, must lie in 0 to 255; the highest
    /// here is eLinkMove = 216.
    /// </summary>
    public enum eTextType : byte {
        ttNone,
        ttVolumes,
        ttSplit,
        ttGreen,
        ttYellow,
        ttVC,
        ttDelay,
        ttPhase,
        ttSpeed,
        ttLanes,
        ttLOS,
        ttFlow,
        ttHCM2010Delay,
        ttHCM2010LOS,
        ttHCM2010VC,
        ttHCM6thDelay,
        ttHCM6thLOS,
        ttHCM6thVC,
        ttDST,
        ttHCM7thDelay,
        ttHCM7thLOS,
        ttHCM7thVC,
        /// <summary>
        /// ttDevVolumes is 22, the last implicit value, and the TIA members below are computed from
        /// it as 23 to 32. A new member placed right after it would also be 23 and share that value
        /// with TIACapacity without a compiler error. A member inserted earlier moves ttDevVolumes
        /// and every TIA value up by one.
        /// </summary>
        ttDevVolumes,
        // The V12 map piece's names of the diagrams that have none above (which property row a click opens):
        // values of their own
        ALPHA_INT_MAINDIR_SIG = 200, eSignalTitle = 201, eIntPropsTitle = 202, eMainMvmtTitle = 203, eIntLaneTitle2 = 204,
        eIntLaneTitleME = 205, eIntTitle = 206, eIntVol = 207, eDcgTitle = 208, e7thDirTitle = 209,
        TWO_LAN_TWSC_INT_TITLE = 210, eIntTitle2 = 211, eIntTitle3 = 212, eSignalIndex = 213, eSignalCycle = 214,
        eSignalOffset = 215, eLinkMove = 216,
        // The traffic impact (TIA) diagrams of the volume diagram have values of their own after ttDevVolumes
        TIACapacity = ttDevVolumes + 1, TIACapacityLOS = ttDevVolumes + 2, TIACapacityPhasingNo = ttDevVolumes + 3,
        TIACapacityStateFlow = ttDevVolumes + 4, TIACapacityIconFlow = ttDevVolumes + 5,
        TIADevClassification = ttDevVolumes + 6, TIAAdjBarrGroupDevVolNo = ttDevVolumes + 7,
        TIAAdjBarrGroupFutVolNo = ttDevVolumes + 8, TIAAdjBarrGroupDevLOS = ttDevVolumes + 9,
        TIAAdjBarrGroupAdjFutLOS = ttDevVolumes + 10
    }

    #region eTimingRow enum
    /// <summary>
    /// The first four members match eSigningRow in name and value (rowLabel = 0 to rowFutureVol =
    /// 3). Later shared names diverge; for example, rowAppDelay is 29 here and 8 in eSigningRow.
    /// </summary>
    public enum eTimingRow {
        rowLabel,
        rowLane,
        rowVolume,
        rowFutureVol,
        rowTurnType,
        rowPhase,
        rowPermPhase,
        rowAllowFlashYel,
        rowExtendPhase,
        rowSwitchPhase,
        rowLeading,
        rowTrailing,
        rowTotSplit,
        rowMinGreen,
        rowMinSplit,
        rowYellow,
        rowAllRed,
        rowLostAdjust,
        rowLeadLag,
        rowAllowLeadLag,
        rowRecall,
        rowSpeed,
        rowActGr,
        rowActGrCyc,
        rowActVolCap,
        rowPDelay,
        rowBlockDelay,
        rowTotalDelay,
        rowPLOS,
        rowAppDelay,
        rowAppLOS,
        rowQueue50,
        rowQueue95,
        rowStop,
        rowFuel,
        rowDilemma
    };
    #endregion


    public enum eTransState {
        TS_NONE,
        TS_TIME_PLAN_CHANGED,
        TS_ON_SYNCHRO_POINT
    };

    #region eType enum
    public enum eType {
        VarString,
        VarInt,
        VarFloat
    }
    #endregion
    #region eUnsigType enum
    /// <summary>
    /// The implicit members take 0 to 6 (u2WayNS to uCircle), and R587_2LN_TWSC jumps to 20,
    /// leaving 7 to 19 free for appended members.
    /// </summary>
    public enum eUnsigType {
        u2WayNS,
        u2WayEW,
        uAllWay,
        uTooMany,
        uInvalidSign,
        uTooManyLanes,
        uCircle,
        // The V12 map piece's name of the R587 two-lane two-way stop (a value of its own)
        R587_2LN_TWSC = 20,
    }
    #endregion

    #region eValidate enum
    public enum eValidate {
        valValid,
        valInvalidKey,
        valExpired,
        valVersion,
        valProduct,
        valSeats,
        valDateChange,
        valExpireSoon,
        valDemo
    };
    #endregion

    #region eVehFlags enum
    /// <summary>
    /// Each member is one bit of a long, so states can be combined with | and tested with &amp;;
    /// for example, VF_LEFT_SIG | VF_WAIT_SNEAK is 1 + 4 = 5. Bits 0 to 62 are used, one member
    /// each, and bit 63 is not used.
    /// </summary>
    [Flags]
    public enum eVehFlags : long {
        VF_LEFT_SIG = (1 << 0),
        VF_RIGHT_SIG = (1 << 1),
        VF_WAIT_SNEAK = (1 << 2),
        VF_APPROVED_0 = (1 << 3),
        VF_APPROVED_1 = (1 << 4),
        VF_APPROVED_2 = (1 << 5),
        VF_APPROVED_3 = (1 << 6),
        VF_COND_APPROVED_0 = (1 << 7),
        VF_COND_APPROVED_1 = (1 << 8),
        VF_COND_APPROVED_2 = (1 << 9),
        VF_COND_APPROVED_3 = (1 << 10),
        VF_LN_QUEUE = (1 << 11),
        VF_MERGE_LEFT = (1 << 12),
        VF_MERGE_RIGHT = (1 << 13),
        VF_LC_MAND = (1 << 14),
        VF_LC_ANTIC = (1 << 15),
        VF_LANE_CALCED = (1 << 16),
        VF_BREAK = (1 << 17),
        VF_19 = (1 << 18),
        VF_20 = (1 << 19),
        VF_21 = (1 << 20),
        VF_22 = (1 << 21),
        VF_23 = (1 << 22),
        VF_24 = (1 << 23),
        /// <summary>
        /// Up to bit 24 the shift is done in int, which holds these values exactly: VF_25 is 1
        /// &lt;&lt; 24 = 16777216.
        /// </summary>
        VF_25 = (1 << 24),
        // The states the program's TVehicle (SynchroStudio.Graphics set) and TSignalized set and test; one bit each
        // after VF_25 (hence the long base type).
        VEHFLAG_ATTEMPT_LEFT_CHANGE = (1L << 25),
        VEHFLAG_ATTEMPT_RIGHT_CHANGE = (1L << 26),
        VEHFLAG_NOT_ENOUGH_SPACE = (1L << 27),
        VEHFLAG_PLAN_TO_CHANGE_LANES = (1L << 28),
        VEHFLAG_POS_CHANGE = (1L << 29),
        VEHFLAG_RESUMING_LANE_CHANGE = (1L << 30),
        /// <summary>
        /// From bit 31 on, the long literal 1L is required. In int, 1 &lt;&lt; 31 is int.MinValue,
        /// which widens to a long with bits 31 to 63 all set. An int 1 &lt;&lt; 32 masks the shift
        /// count to 0 and gives 1.
        /// </summary>
        VEHFLAG_YIELD_POS_CHECK = (1L << 31),
        VEHFLAG_YIELD_VALID_CHECK = (1L << 32),
        VEH_APPROVED = (1L << 33),
        VEH_APPROVED_CAV = (1L << 34),
        VEH_LEFT_WAIT = (1L << 35),
        VEH_RIGHT_WAIT = (1L << 36),
        VF_ABORT_CHANGE_LEFT = (1L << 37),
        VF_ABORT_CHANGE_RIGHT = (1L << 38),
        VF_ANTIC_LEFT_LC = (1L << 39),
        VF_ANTIC_RIGHT_LC = (1L << 40),
        VF_BEING_CHANNELIZED = (1L << 41),
        VF_CHANGE_LEFT = (1L << 42),
        VF_CHANGE_RIGHT = (1L << 43),
        VF_CHANNELIZED_LC = (1L << 44),
        VF_CHANNELIZED_TO_LANES = (1L << 45),
        VF_CYCLE_LN_GEOMETRY = (1L << 46),
        VF_DESIRED_LEFT_LC = (1L << 47),
        VF_DESIRED_RIGHT_LC = (1L << 48),
        VF_OLC_LEFT_IS_ALLOWED = (1L << 49),
        VF_OLC_RIGHT_IS_ALLOWED = (1L << 50),
        VF_PATH_CHG_PLANNING_COMPLETED = (1L << 51),
        VF_POSITION = (1L << 52),
        VF_POSITION_IN_CENTER_LANE = (1L << 53),
        VF_POSITION_IN_ROUNDABOUT = (1L << 54),
        VF_TRAFFIC_LIGHT_GREEN = (1L << 55),
        VF_VEHICLE_ALONGSIDE = (1L << 56),
        VF_VEHICLE_ALONGSIDE_N3 = (1L << 57),
        VF_WAITING_ROUND_ABOUT = (1L << 58),
        VehFlag_WasDelayedAtYellowOrRed = (1L << 59),
        cLaneChangeLockLeft = (1L << 60),
        ignores_queue = (1L << 61),
        /// <summary>
        /// 1L &lt;&lt; 62 = 4611686018427387904 is the highest bit in use; bit 63 is the sign bit
        /// of long, so a member there would be negative.
        /// </summary>
        vfStopped = (1L << 62)
    }
    #endregion

    /// <summary>
    /// vATMSImport to vScenarioManager take 0 to 3, in the same order as the members of
    /// eViewModelID.
    /// </summary>
    public enum eViewId
    {
        vATMSImport,
        vATMSExport,
        vATMSManage,
        vScenarioManager,
    }

    public enum eViewModelID
    {
        vmATMSImport,
        vmATMSExport,
        vmATMSManage,
        vmScenarioManager,
    }

    /// <summary>
    /// vpLeft is 0 and vpRight is 1, so Center is -1, below both.
    /// </summary>
    public enum eViewPosition
    {
        vpLeft,
        vpRight,
        // The main window's name of the place before the drawers (vpLeft, vpRight), where no drawer is.
        Center = vpLeft - 1
    }

    /// <summary>
    /// Byte-based, from ypSingle = 0 to ypLate = 2. SynchroStudioCore.Models.V11.Scenario declares
    /// a separate eYieldPoint with the same members, which needs an explicit cast to convert.
    /// </summary>
    public enum eYieldPoint : byte {
        ypSingle,
        ypFlexible,
        ypLate
    }

    #region sActTermCodeEnum enum
    /// <summary>
    /// Unlike most s...Enum types here, these members are single bits (1, 2, 4, 8), so a combined
    /// code is their sum: tcMin | tcCoord = 10.
    /// </summary>
    [Flags]
    public enum sActTermCodeEnum {
        tcMax = ( 1 << 0),
        tcMin = (1 << 1),
        tcPed = (1 << 2),
        tcCoord = (1 << 3)
    }
    #endregion

    #region sCheckCongEnum enum
    /// <summary>
    /// Members are the positions 0 to 5, not single bits.
    /// </summary>
    [Flags]
    public enum sCheckCongEnum {
        CongSuck = 0,
        CongBlock = 1,
        CongStoreLeft = 2,
        CongStoreRight = 3,
        CongStoreByLeft = 4,
        CongStoreByRight = 5
    }
    #endregion

    #region eChkOptionsEnum enum
    [Flags]
    public enum sChkOptionsEnum {
        chErrors = 0,
        chVolumes = 1,
        chCaps = 2,
        chBlocking = 3
    }
    #endregion

    #region sDetcTypeEnum enum
    /// <summary>
    /// Positions run from 0 (dtCall) to 8 (dtAddedInitial), not single bits.
    /// </summary>
    [Flags]
    public enum sDetcTypeEnum {
            dtCall = 0,
            dtExtend = 1,
            dtQueue = 2,
            dtVolume = 3,
            dtOccupancy = 4,
            dtYellowLock = 5,
            dtRedLock = 6,
            dtPassage = 7,
            dtAddedInitial = 8
    }
    #endregion

    #region sFlowRecalcsEnum enum
    /// <summary>
    /// frActInfoInternals = 0, frIncOpt = 1 &lt;&lt; 0 = 1 and fr35Only = 1 &lt;&lt; 1 = 2, the
    /// same numbers that positions 0 to 2 would give.
    /// </summary>
    [Flags]
    public enum sFlowRecalcsEnum {
        frActInfoInternals = 0,
        frIncOpt = (1 << 0),
        fr35Only = (1 << 1)
    }
    #endregion

    #region sGetDelayoptsEnum enum
    [Flags]
    public enum sGetDelayoptsEnum {
        gdDoStops = 0,
        gdUseMax = 1,
        gdDisconnect = 2,
        gdNotCalced = 3,
        gdUseAvgGreen = 4,
        gdAddOver = 5
    }
    #endregion

    #region sGraphOptionsEnum enum
    /// <summary>
    /// Each goN member holds N - 1, following goShading = 0, goHLines = 1 and goVLines = 2; for
    /// example, go10 = 9 and go25 = 24.
    /// </summary>
    [Flags]
    public enum sGraphOptionsEnum {
        goShading = 0,
        goHLines = 1,
        goVLines = 2,
        go4 = 3,
        go5 = 4,
        go6 = 5,
        go7 = 6,
        go8 = 7,
        go9 = 8,
        go10 = 9,
        go11 = 10,
        go12 = 11,
        go13 = 12,
        go14 = 13,
        go15 = 14,
        go16 = 15,
        go17 = 16,
        go18 = 17,
        go19 = 18,
        go20 = 19,
        go21 = 20,
        go22 = 21,
        go23 = 22,
        go24 = 23,
        go25 = 24
    }
    #endregion

    #region sHereOrThereEnum enum
    [Flags]
    public enum sHereOrThereEnum {
        SIM_USE_THIS_NODE = 0,
        SIM_USE_NEXT_NODE = ( 1 << 0)
    }
    #endregion

    #region sHistStateEnum enum
    /// <summary>
    /// Positions run from 0 (ivSeedDirty) to 7 (sPlayingHistory).
    /// </summary>
    [Flags]
    public enum sHistStateEnum {
        ivSeedDirty = 0,
        ivSeedDirtyData = 1,
        HIST_STATE_SEEDED = 2,
        ivReportReady = 3,
        // the history file holds the link information / the statistics (THistoryManager.FlushFile keeps both)
        HIST_LINKINF = 4,
        HIST_STATS = 5,
        // SimTraffic's window's states of the play loop: repeating and playing
        sRepeatHistory = 6, sPlayingHistory = 7
    }
    #endregion

    #region sMergeOptionsEnum enum
    [Flags]
    public enum sMergeOptionsEnum {
        moByID = 0,
        moLane = 1,
        moVolume = 2,
        moTiming = 3,
        moScenario = 4,
        moTemplate = 5,
        moScenarioManager = 6
    }
    #endregion

    #region sPedWaitsEnum enum
    [Flags]
    public enum sPedWaitsEnum {
        callWith = 0,
        callAgainst = 1
    }
    #endregion

    #region sPhaseChecksEnum enum
    [Flags]
    public enum sPhaseChecksEnum {
        pcMaxSplit = 0,
        pcMinSplit = 1,
        pcMinSplitPed = 2,
        pcMinGreen = 3
    }
    #endregion

    #region sPhaseTypeEnum enum
    [Flags]
    public enum sPhaseTypeEnum {
        lglPerm = 0,
        lglProt = 1,
        lglByVol = 2,
        lglByLane = 3,
        lglByMove = 4,
        lglExtend = 5,
        lglCall = 6
    }
    #endregion

    #region sReportOptionsEnum enum
    /// <summary>
    /// Positions run from 0 (rptOverall) to 27 (rptOccupancy); SimReportSettings.options in
    /// ModelTypes is a SetOf of this enum.
    /// </summary>
    [Flags]
    public enum sReportOptionsEnum {
        rptOverall = 0,
        rptMOE = 1,
        rptQueue = 2,
        rptActuated = 3,
        rptByInterval = 4,
        rptShowBend = 5,
        rptArterial = 6,
        rptTotDelay = 7,
        rptDelayVeh = 8,
        rptStopDelay = 9,
        rptStopDelayVeh = 10,
        rptStops = 11,
        rptStopsVeh = 12,
        rptDist = 13,
        rptTime = 14,
        rptSpeed = 15,
        rptFuel = 16,
        rptFuelEcon = 17,
        rptEmm = 18,
        rptVehEntered = 19,
        rptVehsExited = 20,
        rptWaitingBefore = 21,
        rptWaitingAfter = 22,
        rptToll = 23,
        rptMultiple = 24,
        rptArterialRuns = 25,
        rptDensity = 26,
        rptOccupancy = 27
    }
    #endregion

    #region sRowOptsEnum enum
    [Flags]
    public enum sRowOptsEnum {
        roUnsig = 0,
        roSignal = 1,
        roVolume = 2,
        roPhaseable = 3,
        roPhase = 4,
        roPrime = 5,
        roLaneConfig = 6,
        roLength = 7,
        roGallon = 8,
        roSpd = 9,
        roNoLGOK = 10
    }
    #endregion

    #region sSchedStateEnum enum
    [Flags]
    public enum sSchedStateEnum {
        SHED_STATE_SEEDING = 0,
        SHED_STATE_REPORT_WHEN_DONE = 1,
        SHED_STATE_STATICS_WHEN_DONE = 2,
        ssRecordEOS = 3
    }
    #endregion

    #region sSeedReasonsEnum enum
    [Flags]
    public enum sSeedReasonsEnum {
        srNoFile = 0,
        srFileCheckSum = 1,
        srVersion = 2,
        srNoStats = 3,
        srSeedDirty = 4,
        sr3dSeedDirty = 5,
        srTimeData = 6,
        srFileChanged = 7
    }
    #endregion

    #region sSequencePlanEnum enum
    /// <summary>
    /// Positions run from 0 to 3. SynchroStudioCore.Models.V11.Scenario declares a separate
    /// sSequencePlanEnum with the same names and values.
    /// </summary>
    [Flags]
    public enum sSequencePlanEnum {
        spAuto = 0,
        spNonStandard = 1,
        sp1256 = 2,
        sp3478 = 3
    }
    #endregion

    #region sSetAllOptsEnum enum
    [Flags]
    public enum sSetAllOptsEnum {
        soEven = 0,
        soOdd = 1,
        soLeft = 2,
        soRight = 3
    }
    #endregion

    #region sTSSetOptsEnum enum
    /// <summary>
    /// Positions run from 0 (ShowUp) to 20 (pdCutLabelsOnFixedLines); TimeSpaceSettings.options in
    /// ModelTypes is a SetOf of this enum.
    /// </summary>
    [Flags]
    public enum sTSSetOptsEnum {
        ShowUp = 0,
        ShowDown = 1,
        ShowLeftsUp = 2,
        ShowLeftsDown = 3,
        ShowSuper = 4,
        ShowDelays = 5,
        ShowBand = 6,
        showLinksUp = 7,
        showLinksDown = 8,
        newFormat = 9,
        tsPrintColor = 10,
        tsSquashShort = 11,
        ShowBlock = 12, // was showDil
        legendOff = 13,
        // The scale window's transit options (departures, walk, transfer, berth, aboard, extended wait) and
        // its cut labels on fixed lines
        tsDep = 14, tsWalk = 15, tsTransfer = 16, tsBerth = 17, tsAboard = 18, tsWaitExtended = 19, pdCutLabelsOnFixedLines = 20
    }
    #endregion

    #region sVolAdjustsEnum enum
    /// <summary>
    /// Positions run from 0 to 13. VOL_ADJ_GROWTH = 0 and vaGrowth = 3 are different members, as
    /// are VOL_ADJ_PHF = 1 and vaPHF = 2. Each vaN after vaPercentile holds N + 1; for example, va9
    /// = 10.
    /// </summary>
    [Flags]
    public enum sVolAdjustsEnum {
        VOL_ADJ_GROWTH = 0,
        VOL_ADJ_PHF = 1,
        vaPHF = 2,
        vaGrowth = 3,
        vaAntiPHF = 4,
        vaPercentile = 5,
        va5 = 6,
        va6 = 7,
        va7 = 8,
        va8 = 9,
        va9 = 10,
        pcapLimit = 11,
        // The volume balance window asks for the volume as entered (GetVolSpec applies no adjustment for these),
        // without growth or weights
        adjVolume = 12,
        noWtFact = 13
    }
    #endregion
}
