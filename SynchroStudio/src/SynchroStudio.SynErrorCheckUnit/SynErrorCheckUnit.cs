/*
 * Checks a traffic network model for data errors and warnings and writes each finding to a log
 * with a numeric code and a message. CheckSynchroForErrors loads the set of enabled check groups
 * from the current user's registry. It then visits every node id in scope and hands each node to
 * CheckSynchroNodeForErrors with the chSynchro check type. The node method runs its checks in a
 * fixed order: link distances, volume balance, storage and detectors, per-lane-group capacity and
 * phasing, per-phase timing, stop-sign consistency, and blocking. Which checks run depends on the
 * check type (chSynchro, chNetsim, chHCS) and on the option set passed in.
 */
using AdditionalClasses;
using GrapHelpUnit;
using Microsoft.Win32;
using StatsUnit;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;
using SynErrorMemoFrm;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynSigIntervalsUnit;
using SynTimePlansUnit;
using System;
using static SynchroStudio.Models.V12.Core.ApproachUnitUnit;
using static AdditionalClasses.DelphiFunctions;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static SynErrorMemoFrm.SynErrorMemoFrmUnit;

namespace SynErrorCheckUnit {
    // @class TSynchroErrorCheck
    public class TSynchroErrorCheck : TErrorCheckBase {
        // @constructor Create
        public TSynchroErrorCheck() { }

        // @constructor Create
        // @param sorting_enabled	Boolean	
        // @param title			String	
        // @param top_label		String		=	''
        public TSynchroErrorCheck(string title, string top_label = "", bool sorting_enabled = true) : base(title, top_label, sorting_enabled) { }

        // @procedure CheckSynchroForErrors
        // @param net		TCNetwork	
        // @param curI	Integer	
        // @param curZone	String	
        public void CheckSynchroForErrors(TCNetwork net, int curI, string curZone) {
            // Holds the enabled check groups; this empty set is filled with the four defaults
            // below before the registry is read.
            SetOf<sChkOptionsEnum> caChkOpts = new SetOf<sChkOptionsEnum>();
            int caI = 0;
            RegistryKey caKey = null;
            try {
                // CreateSubKey opens the key and creates it if it is missing, so a first run with
                // no settings still gets a usable key.
                caKey = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("Error60");

                // These four options become the default only through the registry read below,
                // which falls back to this set's byte value when ErrorOpts is absent.
                caChkOpts.Include(sChkOptionsEnum.chErrors,
                                  sChkOptionsEnum.chVolumes,
                                  sChkOptionsEnum.chCaps,
                                  sChkOptionsEnum.chBlocking);
                // The stored ErrorOpts byte replaces the whole option set, not just adds to it. A
                // stored zero therefore turns every check group off.
                caChkOpts = SetOf<sChkOptionsEnum>.FromInt32(Convert.ToByte(caKey.GetValue("ErrorOpts", caChkOpts.ToByte())));

                caKey = null;

                // Node ids run from 1 to mMaxNodeId inclusive and may have gaps, so NetNode can
                // return null. Such ids, and nodes outside the current zone or intersection scope,
                // are skipped.
                for (caI = 1; caI <= net.mMaxNodeId; ++caI) {
                    if (net.NetNode(caI) != null && net.IsIntInScope(caI, curZone, curI))
                        CheckSynchroNodeForErrors(eChkType.chSynchro, caChkOpts, net, caI, curI, curZone, new SetOf<sVolAdjustsEnum>());
                }

                // The "No errors" line is added only when the memo still holds no text after every
                // node has been checked.
                if (ErrorMemoWnd.Memo1.Text == string.Empty) AddLog(SIM_INFO_LOG, 0, "No errors");
            } catch (Exception caE) {
                // Any exception stops the walk over the remaining nodes; the message is reported
                // once under the "ErrChk" tag instead of being rethrown.
                ErrorLogFrm.ErrorLogFrmUnit.AddError("ErrChk", caE.Message);
            }
        }

        // @procedure CheckSynchroNodeForErrors
        // @param chkType		eChkType		
        // @param chkOpts		TChkOptions	
        // @param net		TCNetwork			
        // @param adjs		TVolAdjusts		
        // @param i				Integer
        // @param curI		Integer	
        // @param curZone	String	
        public void CheckSynchroNodeForErrors(eChkType chkType, SetOf<sChkOptionsEnum> chkOpts, TCNetwork net, int i, int curI, string curZone, SetOf<sVolAdjustsEnum> adjs) {
            // Runs every check for node i and logs findings under node i. Check groups are gated
            // by chkType and chkOpts, and findings are added through AddLogI, AddLogD, AddLogLG
            // and AddLogPh, which key the entry by node, approach, lane group or phase. The method
            // can return early when a node is expected to be a TSSignal but is not.
            SIM_ProtPermPhaseType caT = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool caPH = false;
            TCPhase caTPh;
            int caC, caI, caP;
            TCLaneGroup caLG;
            string caStr = string.Empty;
            TSTimePlan caTP;
            TCLaneGroup caL;
            TCNode caN, caN2;
            DirectionEnum caD = DirectionEnum.LN_NONE;
            int caApp = 0, caA2Id, caA2, caVol2, caVol;
            DelayInfo caDelayInfo;
            // A single DelayInfo is reused for every lane group. Each CalcVCRatioAct call below
            // refills it before its x and gr10 values are read.
            caDelayInfo = new DelayInfo();
            int caIP = 0;
            eDataDir caDD = eDataDir.dNB;
            // Filled by MapDataDirs and indexed by the eDataDir value, so it maps each compass
            // data direction to an approach id.
            int[] caMDD = new int[6];
            TSigIntervals caSig = new TSigIntervals();
            bool caChk, caNorm, caChanged, caDefFlag = false, caDefLstFlg = false;
            // Sized 33 so phase numbers 1 to 32 can be used directly as indexes; index 0 is not
            // used.
            bool[] caPhs = new bool[33];
            SIM_StorageType caStorageType = SIM_StorageType.STORAGE_NONE;
            SIM_LeftRightTypeEnum caLeftRight = SIM_LeftRightTypeEnum.SIM_LEFT;
            DirectionEnum caDir = DirectionEnum.LN_NONE;
            int caI2, caI3;
            string caStr2 = string.Empty;

            caN = net.NetNode(i);
            if (chkType == eChkType.chNetsim) {
                // Applies only to the CORSIM-oriented chNetsim check; ids above 1000 raise error
                // 201.
                if (caN.mNodeId > 1000) AddLogI(SIM_ERROR_LOG, 201, "Node number for CORSIM exceeds 1000.", i);
            }

            if (chkType == eChkType.chNetsim) {
                // Approach slots run 1 to 9, and a slot counts as present only when its adjacent
                // node id is positive. The same pattern is repeated in the loops below.
                for (caP = 1; caP <= 9; ++caP) {
                    if (caN.GetAdjacentNodeId(caP) > 0) {
                        caI2 = caN.mApproachs[caP].InputApproachLinkDistance();
                        // The messages pair 150 with 15 m and 12000 with 1200 m, so metric link
                        // distances are compared at ten times the unit shown. The foot limits 50
                        // and 4000 match their messages directly.
                        if (net.mIsMetric) {
                            if (caI2 < 150) AddLogD(SIM_ERROR_LOG, 202, "Link Distance is less than 15 m.", i, caP);
                            if (caI2 > 12000) AddLogD(SIM_ERROR_LOG, 203, "Link Distance exceeds 1200 m.", i, caP);
                        } else {
                            if (caI2 < 50) AddLogD(SIM_ERROR_LOG, 202, "Link Distance is less than 50 feet.", i, caP);
                            if (caI2 > 4000) AddLogD(SIM_ERROR_LOG, 203, "Link Distance exceeds 4000 feet.", i, caP);
                        }
                    }
                }
            }

            // Taken once here; the signal sections below fetch the time plan again before they use
            // it.
            caTP = (TSTimePlan)caN.GetTimePlan();

            if (caN.IsIntersection()) {
                for (caP = 1; caP <= 9; ++caP) {
                    if (caN.GetAdjacentNodeId(caP) > 0) {
                        if (chkType == eChkType.chSynchro || chkType == eChkType.chNetsim) {
                            // The exit volume is reduced by the mid-block percentage. For example,
                            // an exit volume of 500 with PercMidBlock 20 gives MulDiv(500, 80,
                            // 100) = 400.
                            caVol = MulDiv(caN.mApproachs[caP].ApproachExitVolume(true), 100 - caN.mApproachs[caP].approachScenario.PercMidBlock, 100);
                            caVol2 = caN.mApproachs[caP].ApproachEntryVolume(true);
                            // Follows the approach to the next intersection and returns its node
                            // id; caApp is passed by ref and may be changed by the call.
                            caA2Id = caN.FindNextIntersection(caP, ref caApp, true);
                            caN2 = net.NetNode(caA2Id);
                            // The null-conditional check turns a missing downstream node into
                            // false. The balance checks then run only when volumes are enabled and
                            // the downstream node is an intersection in scope.
                            if (chkOpts.Contains(sChkOptionsEnum.chVolumes) && caN2?.IsIntersection() == true && net.IsIntInScope(caA2Id, curZone, curI)) {
                                if (caVol2 > 0 && caVol == 0) AddLogD(SIM_ERROR_LOG, 205, "Volume sent to intersection, not received.", i, caP);
                                if (caVol2 == 0 && caVol > 0 && caA2Id > 0) AddLogD(SIM_ERROR_LOG, 206, "Volume received at intersection, not sent.", i, caP);
                                if (caVol > 0 && caVol2 > 0 && caA2Id > 0) {
                                    // With 400 sent, a receipt of 270 is below 280 (70%) and gives
                                    // warning 100. A receipt of 850 is above 800 (200%) and gives
                                    // warning 101.
                                    if (caVol2 < caVol * 0.70) AddLogD(SIM_WARNING_LOG, 100, "Volume received at intersection, less than 70% sent.", i, caP);
                                    if (caVol2 > caVol * 2) AddLogD(SIM_WARNING_LOG, 101, "Volume received at intersection, more than 200% sent.", i, caP);
                                }
                            }
                        }

                        // Check for zero Turn Vols when shared lanes exist
                        for (caD = DirectionEnum.LN_U_TURN; caD <= DirectionEnum.LN_RIGHT; ++caD) {
                            caL = caN.GetLG(caP, caD);
                            if (caL != null) {
                                if (chkOpts.Contains(sChkOptionsEnum.chVolumes)) {
                                    // Volume on a lane group with zero lanes is accepted only when
                                    // that movement shares the main lane group.
                                    if (caL.laneGroupScenario.mLaneGroupVolume > 0 && caL.mLaneGroupLanesNumber == 0 && !caN.mApproachs[caP].LaneGroupIsSharedWithMain(caD))
                                        AddLogLG(SIM_WARNING_LOG, 102, "Turning Volume entered with no turning or shared lane.", i, caP, caD);
                                }
                            }
                        }

                        // Check for at least one lane without storage since the lanes are dependent
                        if (caN.mApproachs[caP].ApproachLanesNumber() > 0 && caN.mApproachs[caP].ApproachLanesNumberWithoutStorage() == 0)
                            AddLogD(SIM_ERROR_LOG, 212, "No lanes WITHOUT storage are specified.", i, caP);

                        // Check each lane group for storage violations
                        for (caD = DirectionEnum.LN_U_TURN; caD <= DirectionEnum.LN_RIGHT; ++caD) {
                            caL = caN.GetLG(caP, caD);
                            if (caL != null && caL.mLaneGroupLanesNumber > 0) {
                                // Only left or right storage is checked. The left/right enum value
                                // indexes the approach's per-side storage arrays.
                                caStorageType = caL.LaneGroupApproach().StorageType(caD);
                                if (caStorageType == SIM_StorageType.STORAGE_LEFT || caStorageType == SIM_StorageType.STORAGE_RIGHT) {
                                    if (caStorageType == SIM_StorageType.STORAGE_LEFT) caLeftRight = SIM_LeftRightTypeEnum.SIM_LEFT;
                                    else caLeftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;

                                    if (chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                        // A storage length of zero means no storage bay is
                                        // entered, and all storage checks are skipped.
                                        if (caL.LaneGroupApproach().mStorageLength[(int)caLeftRight] > 0) {
                                            if (caL.LaneGroupApproach().mStorageLength[(int)caLeftRight] > caN.mApproachs[caP].InputApproachLinkDistance())
                                                AddLogLG(SIM_ERROR_LOG, 207, "Storage length exceeds link length.", i, caP, caD);

                                            if (caN is TCSignal) {
                                                // Detector reach is compared against the bay length
                                                // only for signals, since only TCSignal nodes carry
                                                // detector settings that matter here.
                                                if (caL.mLeadingDetectorPositionPlusSize > caL.LaneGroupApproach().mStorageLength[(int)caLeftRight])
                                                    AddLogLG(SIM_ERROR_LOG, 208, "Leading Detector setting exceeds storage.", i, caP, caD);
                                            }

                                            if (chkType == eChkType.chNetsim) {
                                                // The storage lane count may be an overridden value,
                                                // so it is resolved with OverridableToInt before the
                                                // CORSIM limit of 2 is tested.
                                                if (OverridableToInt(caL.LaneGroupApproach().mFStorageLanes[(int)caLeftRight]) > 2)
                                                    AddLogLG(SIM_ERROR_LOG, 209, "CORSIM is limited to 2 lanes in storage bay.", i, caP, caD);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Do loads of checks on each lanegroup
            if (caN.IsIntersection()) {
                for (caP = 1; caP <= 9; ++caP) {
                    if (caN.GetAdjacentNodeId(caP) > 0) {
                        for (caD = DirectionEnum.LN_U_TURN; caD <= DirectionEnum.LN_RIGHT; ++caD) {
                            caL = caN.GetLG(caP, caD);
                            if (caL != null) {
                                // The detector checks need a signal, at least one lane and the
                                // chErrors option.
                                if (caN is TCSignal && caL.mLaneGroupLanesNumber > 0 && chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                    if (caL.mLeadingDetectorPositionPlusSize < caL.mTrailingDetectorPosition)
                                        AddLogLG(SIM_ERROR_LOG, 220, "Leading Detector setting is less than Trailing Detector setting.", i, caP, caD);

                                    if (caL.mLeadingDetectorPositionPlusSize > caN.mApproachs[caP].InputApproachLinkDistance())
                                        AddLogLG(SIM_ERROR_LOG, 221, "Leading Detector exceeds link distance.", i, caP, caD);

                                    // A zone longer than two vehicle lengths triggers the
                                    // volume-density check. With vehLength 25, a trailing position
                                    // of 0 and a leading reach of 60, 0 + 50 < 60, so the check
                                    // runs. It also needs a detector extend phase to be set.
                                    if (caL.mTrailingDetectorPosition + net.mVehLength * 2 < caL.mLeadingDetectorPositionPlusSize && caL.laneGroupScenario.mExtendPhaseIdsBlock[0] > 0) {
                                        caTPh = caN.GetTimePlan().timePlanScenario.mTimePlanPhases[caL.laneGroupScenario.mExtendPhaseIdsBlock[0]];
                                        if (caTPh != null) {
                                            // Any nonzero time-before-reduce or time-to-reduce
                                            // marks the phase as using volume-density operation.
                                            if (caTPh.mTimeBeforeReduce > 0 || caTPh.mTimeToReduce > 0) {
                                                if (caTPh.mMinimumGap10 < caTPh.mVehicleExtension10) {
                                                    AddLogLG(SIM_WARNING_LOG, 129, "Volume Density operation not recommended with long detection zone.", i, caP, caD);
                                                    // The break leaves the direction loop, so the
                                                    // remaining lane groups of this approach are not
                                                    // checked in this section.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // A lane group with volume but zero protected saturation flow is
                                // reported as having no capacity.
                                if (chkOpts.Contains(sChkOptionsEnum.chVolumes) && caL.laneGroupScenario.mLGTotalVolume > 0 && caL.GetSatFlowRateProt() == 0)
                                    AddLogLG(SIM_ERROR_LOG, 231, "Volume with no capacity.", i, caP, caD);

                                if (caN is TCSignal) {
                                    ((TSLaneGroup)caL).CalcVCRatioAct(ref caDelayInfo);

                                    if (caL.laneGroupScenario.mLGTotalVolume > 0) {
                                        // The over-capacity warning is limited to the chSynchro
                                        // check type and needs the chCaps option.
                                        if (caDelayInfo.x >= 1 && chkOpts.Contains(sChkOptionsEnum.chCaps) && chkType == eChkType.chSynchro)
                                            AddLogLG(SIM_WARNING_LOG, 108, "Volume exceeds capacity.", i, caP, caD);

                                        if (chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                            if (caDelayInfo.gr10 == 0) AddLogLG(SIM_ERROR_LOG, 230, "Volume with no green time.", i, caP, caD);
                                            ((TSLaneGroup)caL).CheckForDefactoLane(ref caDefFlag, ref caDefLstFlg);
                                            if (caDefFlag) AddLogLG(SIM_WARNING_LOG, 109, "Defacto Left Turn Lane, delays and v/c values not correct.", i, caP, caD);
                                            if (caDefLstFlg) AddLogLG(SIM_WARNING_LOG, 110, "Defacto Right Turn Lane, delays and v/c values not correct.", i, caP, caD);
                                        }
                                    } else if (caL.mLaneGroupLanesNumber >0 && chkOpts.Contains(sChkOptionsEnum.chErrors) && caDelayInfo.gr10 == 0) {
                                        AddLogLG(SIM_ERROR_LOG, 232, "Lanes with no green time.", i, caP, caD);
                                    }

                                    if (chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                        if (caL.laneGroupScenario.mLaneGroupVolume > 0 || caL.laneGroupScenario.mLGTotalVolume > 0) {
                                            // The message pairs 30 with 3, so lost time is
                                            // compared at ten times the value shown. The check
                                            // applies when either volume field is positive.
                                            if (caL.GetLostTime10() < 30) AddLogLG(SIM_ERROR_LOG, 245, "Total Lost time less than 3.", i, caP, caD);
                                        }
                                    }

                                    if (caN.mApproachs[caP].IsPhaseable(caD)) {
                                        caTP = (TSTimePlan)caN.GetTimePlan();
                                        // When no detector phase is set, the movement must be
                                        // covered some other way. The code scans the four
                                        // protected and four permitted control phase slots. A
                                        // negative id, or a phase on MAX_RECALL, counts as
                                        // covered; otherwise warning 112 is logged.
                                        if (caL.laneGroupScenario.mExtendPhaseIdsBlock[0] == 0) {
                                            caPH = false;
                                            for (caT = SIM_ProtPermPhaseType.SIM_PROTECTED; caT <= SIM_ProtPermPhaseType.SIM_PERMITTED; ++caT) {
                                                for (caC = 0; caC <= 3; ++caC) {
                                                    caIP = caL.laneGroupScenario.mControlPhaseIds[(int)caT, caC];
                                                    if (caIP < 0)
                                                        caPH = true;
                                                    else if (caIP > 0) {
                                                        if (caTP.timePlanScenario.mTimePlanPhases[caIP] != null && caTP.timePlanScenario.mTimePlanPhases[caIP].mPhaseRecall == SIM_RecallTypeEnum.MAX_RECALL)
                                                            caPH = true;
                                                    }
                                                }
                                            }
                                            if (chkOpts.Contains(sChkOptionsEnum.chErrors) && !caPH)
                                                AddLogLG(SIM_WARNING_LOG, 112, "Detector Phase is blank, but movement does not have max recall.", i, caP, caD);
                                        }
                                        // Reads the detector phase again, because the branch above
                                        // handles only the blank case.
                                        caIP = caL.laneGroupScenario.mExtendPhaseIdsBlock[0];
                                        if (caIP > 0 && chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                            // A detector phase with no timing record gives error
                                            // 253. Otherwise it must appear among the lane group's
                                            // protected or permitted phases, unless either row
                                            // holds FREE_PHASE_ID.
                                            if (caTP.timePlanScenario.mTimePlanPhases[caIP] == null)
                                                AddLogLG(SIM_ERROR_LOG, 253, "Detector Phase is not in use.", i, caP, caD);
                                            else if (!BlockHasPhase(caIP, caL.laneGroupScenario.mControlPhaseIds.GetRow(0)) &&
                                                     !BlockHasPhase(caIP, caL.laneGroupScenario.mControlPhaseIds.GetRow(1)) &&
                                                     !BlockHasPhase(FREE_PHASE_ID, caL.laneGroupScenario.mControlPhaseIds.GetRow(0)) &&
                                                     !BlockHasPhase(FREE_PHASE_ID, caL.laneGroupScenario.mControlPhaseIds.GetRow(1))) {
                                                AddLogLG(SIM_WARNING_LOG, 111, "Detector phase is not a phase for lane group.", i, caP, caD);
                                                // As at the earlier break, this ends the direction
                                                // loop for the current approach.
                                                break;
                                            }
                                        }
                                    }

                                    // Only directions ordered before the approach's conjugate
                                    // movement are checked here.
                                    if (caD < ((TSApproach)caN.mApproachs[caP]).GetConjMovement()) {
                                        if (caL.mLaneGroupLanesNumber == 0) {
                                            // The lane group turn type is read through the signal,
                                            // so a node that is not a TSSignal is reported and the
                                            // method returns. This skips every later check for the
                                            // node, including blocking.
                                            if (!(caN is TSSignal)) {
                                                ErrorLogFrm.ErrorLogFrmUnit.AddError("TSynchroErrorCheck.CheckForErrorsInt", "Node is not TSSignal");
                                                return;
                                            }
                                            caStr = TURN_TYPE_STRINGS[(int)((TCSignal)caN).GetLaneGroupTurnType(caP, caD)];
                                            // For a protected turn with no lanes of its own, the
                                            // scan looks at the directions from caD up to LN_LEFT,
                                            // stopping at the conjugate movement. It looks for a
                                            // lane group that has lanes and the same protected and
                                            // permitted phases. Finding one clears caChk, so no
                                            // inefficiency warning is logged.
                                            if (caStr == "Prot") {
                                                caChk = true;
                                                for (caDir = caD; caDir <= DirectionEnum.LN_LEFT; ++caDir) {
                                                    if (caDir != caD) {
                                                        if (caDir == ((TSApproach)caN.mApproachs[caP]).GetConjMovement())
                                                            break;

                                                        caLG = caN.GetLG(caP, caDir);
                                                        if (caLG != null && caLG.mLaneGroupLanesNumber != 0) {
                                                            if (EqualPhases(caLG, SIM_ProtPermPhaseType.SIM_PROTECTED, caL, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                                                                if (EqualPhases(caLG, SIM_ProtPermPhaseType.SIM_PERMITTED, caL, SIM_ProtPermPhaseType.SIM_PERMITTED))
                                                                    caChk = false;
                                                            }
                                                        }
                                                    }
                                                }

                                                if (caChk && chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                                                    // Warning 122 is limited to the chSynchro and chHCS
                                                    // check types.
                                                    if (chkType == eChkType.chSynchro || chkType == eChkType.chHCS) {
                                                        AddLogLG(SIM_WARNING_LOG, 122, "Protected left without left lane is inefficient.", i, caP, caD);
                                                    }
                                                }
                                            }
                                        }

                                        // Looks up the oncoming approach and this lane group's
                                        // first protected phase; the trap check needs both to be
                                        // positive.
                                        caA2 = ((TSApproach)caN.mApproachs[caP]).OncomingFlowAppId();
                                        caIP = caL.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0);

                                        if (caA2 > 0 && caIP > 0) {
                                            // The direction on the oncoming approach that points
                                            // back to this approach is stepped down one enum
                                            // value. If that lane group is missing and the result
                                            // is LN_THRU, it is stepped down once more.
                                            caDir = caN.mApproachs[caA2].FindDirectionToApproach(caP);
                                            --caDir;
                                            caLG = caN.GetLG(caA2, caDir);

                                            if (caLG == null && caDir == DirectionEnum.LN_THRU) {
                                                --caDir;
                                                caLG = caN.GetLG(caA2, caDir);
                                            }

                                            // The trap warning applies only when this movement's
                                            // protected phase lags and the oncoming lane group
                                            // exists.
                                            if (chkOpts.Contains(sChkOptionsEnum.chErrors) && caTP.GetLagging(caIP) && caLG != null) {
                                                if (caLG.laneGroupScenario.mLaneGroupVolume > 0) {
                                                    if (!(caN is TSSignal)) {
                                                        ErrorLogFrm.ErrorLogFrmUnit.AddError("TSynchroErrorCheck.CheckForErrorsInt", "Node is not TSSignal");
                                                        return;
                                                    }
                                                    caStr = TURN_TYPE_STRINGS[(int)((TCSignal)caN).GetLaneGroupTurnType(caA2, caDir)];
                                                }
                                                // Warning 123 is logged when the turn type held in
                                                // caStr is permitted or protected-plus-permitted.
                                                if (caStr == "Perm" || caStr == "pm+pt")
                                                    AddLogLG(SIM_WARNING_LOG, 123, "Possible trapping, lagging left turn with oncoming permitted lefts.", i, caP, caD);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Check for a number of things on each signal
                if (caN is TSSignal) {
                    // Per-phase checks cover phase numbers 1 to 32 and skip any phase without a
                    // timing record.
                    caTP = (TSTimePlan)caN.GetTimePlan();
                    if (chkOpts.Contains(sChkOptionsEnum.chErrors)) {
                        for (caI = 1; caI <= 32; ++caI) {
                            if (caTP.timePlanScenario.mTimePlanPhases[caI] != null) {
                                // The node id i is passed by reference, so the log calls that
                                // follow use whatever value PhaseStr leaves in it.
                                caStr2 = caTP.PhaseStr(caI, ref i);
                                if (caTP.timePlanScenario.mTimePlanPhases[caI].fmaxSplit < caTP.timePlanScenario.mTimePlanPhases[caI].fminSplit)
                                    AddLogPh(SIM_ERROR_LOG, 240, "Split less than Minimum Split.", i, caI, caStr2);

                                if (caTP.timePlanScenario.mTimePlanPhases[caI].fmaxSplit < caTP.timePlanScenario.mTimePlanPhases[caI].mPhaseMinGreen + caTP.timePlanScenario.mTimePlanPhases[caI].PhaseYelPlusRedTime())
                                    AddLogPh(SIM_ERROR_LOG, 241, "Split less than Minimum Initial + Yellow + All Red.", i, caI, caStr2);

                                // The message pairs 30 with 3, so the same factor of ten applies
                                // to timing values. With yellow plus all red at 45, any maximum
                                // split under 75 gives error 243.
                                if (caTP.timePlanScenario.mTimePlanPhases[caI].fmaxSplit < 30 + caTP.timePlanScenario.mTimePlanPhases[caI].PhaseYelPlusRedTime())
                                    AddLogPh(SIM_ERROR_LOG, 243, "Split less than Yellow + All Red + 3.", i, caI, caStr2);

                                if (caTP.timePlanScenario.mTimePlanPhases[caI].PhaseYelPlusRedTime() < 30)
                                    AddLogPh(SIM_ERROR_LOG, 244, "Yellow + All Red time less than 3.", i, caI, caStr2);

                                // Going by the message, 5 pairs with 0.5 at the same factor of
                                // ten, and this finding is only a warning.
                                if (caTP.timePlanScenario.mTimePlanPhases[caI].mPhaseAllRedtime < 5)
                                    AddLogPh(SIM_WARNING_LOG, 128, "All Red time less than 0.5.", i, caI, caStr2);

                                // The pedestrian total against the maximum split includes yellow
                                // plus all red. The next check, against the minimum split, adds
                                // only yellow.
                                if (caTP.timePlanScenario.mTimePlanPhases[caI].mIsPedestrianPhase &&
                                    caTP.timePlanScenario.mTimePlanPhases[caI].mFlashDontWalkTime + caTP.timePlanScenario.mTimePlanPhases[caI].mWalkTime + caTP.timePlanScenario.mTimePlanPhases[caI].PhaseYelPlusRedTime() > caTP.timePlanScenario.mTimePlanPhases[caI].fmaxSplit)
                                    AddLogPh(SIM_ERROR_LOG, 246, "Pedestrian timing + Yellow + All Red exceeds max split.", i, caI, caStr2);

                                if (caTP.timePlanScenario.mTimePlanPhases[caI].mIsPedestrianPhase &&
                                    caTP.timePlanScenario.mTimePlanPhases[caI].mFlashDontWalkTime + caTP.timePlanScenario.mTimePlanPhases[caI].mWalkTime + caTP.timePlanScenario.mTimePlanPhases[caI].mPhaseYellowTime > caTP.timePlanScenario.mTimePlanPhases[caI].fminSplit)
                                    AddLogPh(SIM_ERROR_LOG, 248, "Pedestrian timing exceeds Min Split.", i, caI, caStr2);

                                // Warning 126 is logged when the vehicle extension is below the
                                // minimum gap.
                                if (caTP.timePlanScenario.mTimePlanPhases[caI].mVehicleExtension10 < caTP.timePlanScenario.mTimePlanPhases[caI].mMinimumGap10)
                                    AddLogPh(SIM_WARNING_LOG, 126, "Minimum Gap is greater than Vehicle Extension.", i, caI, caStr2);
                            }
                        }
                    }

                    if (chkType == eChkType.chHCS || chkType == eChkType.chNetsim) {
                        // The interval checks always run for chHCS. For chNetsim they run only
                        // when the control type is UNDEFINED.
                        if (chkType != eChkType.chNetsim || caTP.timePlanScenario.mTimePlanControlType == ControlTypeEnum.UNDEFINED) {
                            caSig = new TSigIntervals();
                            ((TSSignal)caN).CalcSigIntervals(ref caSig, chkType == eChkType.chHCS);

                            // A true result from squashing the intervals is reported as needing
                            // phase changes for single-ring timing.
                            if (caSig.SquashSigIntervals())
                                AddLogI(SIM_WARNING_LOG, 124, "Phases must be changed for conversion to single ring timing.", i);

                            if (chkType == eChkType.chNetsim) {
                                // Check interval totals for > 120 seconds
                                for (caI2 = 0; caI2 <= caSig.mSigIntervalsNumber - 1; ++caI2) {
                                    // Each interval of 120 green seconds or more logs its own
                                    // error 285, so one node can repeat this entry.
                                    if (caSig.GetNextSigIntervalGreenSeconds(caI2) >= 120)
                                        AddLogI(SIM_ERROR_LOG, 285, "Phase intervals must be less than 120 seconds.", i);
                                }
                            }
                            caSig = null;
                        }
                    }

                    // The reference phase checks apply only to non-actuated plans.
                    if (chkOpts.Contains(sChkOptionsEnum.chErrors) && !caTP.TimePlanControlTypeIsActuated()) {
                        if (caTP.GetRefPhaseOld() == 0) {
                            AddLogI(SIM_ERROR_LOG, 250, "Reference phase not assigned.", i);
                        } else {
                            // caI3 holds the barrier of the first valid ring reference phase. Each
                            // later reference phase must share it. For example, ring 1 phase 2 on
                            // barrier 1 and ring 2 phase 6 on barrier 1 pass, but phase 8 on
                            // barrier 2 gives error 252.
                            caI3 = 0;
                            for (caI2 = 1; caI2 <= 4; ++caI2) {
                                caI = caTP.timePlanScenario.mRingsRefPhaseIds[caI2 - 1];
                                if (caI != 0) {
                                    caStr2 = caTP.PhaseStr(caI, ref i);
                                    if (caTP.timePlanScenario.mTimePlanPhases[caI] == null) {
                                        AddLogPh(SIM_ERROR_LOG, 251, "Reference phase not in use.", i, caI, caStr2);
                                    } else if (caI3 == 0) {
                                        // The barrier table is indexed from zero by phase number,
                                        // hence caI - 1.
                                        caI3 = caTP.timePlanScenario.mTimePlanBarriers[caI - 1];
                                    } else if (caI3 != caTP.timePlanScenario.mTimePlanBarriers[caI - 1]) {
                                        AddLogPh(SIM_ERROR_LOG, 252, "Reference phases assigned to conflicting phases.", i, caI, caStr2);
                                    }
                                }
                            }
                        }
                    }

                    if (chkType == eChkType.chNetsim && caTP.timePlanScenario.mTimePlanControlType != ControlTypeEnum.UNDEFINED) {
                        // The flags are rebuilt for each node, so only the phases with timing
                        // records in this plan are marked as in use.
                        for (caI = 1; caI <= 32; ++caI)
                            caPhs[caI] = false;
                        for (caI = 1; caI <= 32; ++caI) {
                            if (caTP.timePlanScenario.mTimePlanPhases[caI] != null) caPhs[caI] = true;
                        }
                        if (caTP.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE) {
                            // For actuated coordinated plans, phase 2 used without both 6 and 1
                            // (or 6 without 2 and 5) is flagged as single-ring coordination.
                            if (caPhs[2] & !caPhs[6] & !caPhs[1]) AddLogI(SIM_WARNING_LOG, 127, "Actuated coordinated single ring, CORSIM may trouble when phase 6 not used.", i);
                            if (caPhs[6] & !caPhs[2] & !caPhs[5]) AddLogI(SIM_WARNING_LOG, 127, "Actuated coordinated single ring, CORSIM may trouble when phase 2 not used.", i);
                        }
                    }
                }
            }

            // Check for necessary options at unsignalized intersections
            if (chkType == eChkType.chHCS || chkType == eChkType.chNetsim) {
                // The stop-sign checks apply to intersections that are not signals, and only for
                // chHCS and chNetsim.
                if (caN.IsIntersection() && !(caN is TCSignal)) {
                    caChanged = false;
                    caChk = false;
                    caN.MapDataDirs(ref caMDD);

                    for (caDD = eDataDir.dNB; caDD <= eDataDir.dWB; ++caDD) {
                        caApp = caMDD[(int)caDD];
                        // An approach left at the default unsignalized type counts as having no
                        // sign control. Directions up to dSB mark the north-south pair in
                        // caChanged, and the rest mark the east-west pair in caChk.
                        if (caApp > 0 && caN.mApproachs[caApp].approachScenario.mApproachUnsigType == default(ApproachShareTypeEnum)) {
                            if (caDD <= eDataDir.dSB) caChanged = true;
                            else caChk = true;
                        }
                    }

                    // Check errors
                    if (caChanged & caChk)
                        AddLogI(SIM_ERROR_LOG, 301, "Conflicting approaches have no sign control.", i);

                    // When part of the north-south pair lacks sign control, any partner that does
                    // have it is reported as the mismatched side.
                    if (caChanged) {
                        caApp = caMDD[(int)eDataDir.dNB];
                        if (caApp > 0 && caN.mApproachs[caApp].approachScenario.mApproachUnsigType != default(ApproachShareTypeEnum))
                            AddLogI(SIM_ERROR_LOG, 302, "NB has sign control but SB does not.", i);

                        caApp = caMDD[(int)eDataDir.dSB];
                        if (caApp > 0 && caN.mApproachs[caApp].approachScenario.mApproachUnsigType != default(ApproachShareTypeEnum))
                            AddLogI(SIM_ERROR_LOG, 302, "SB has sign control but NB does not.", i);
                    }

                    if (caChk) {
                        caApp = caMDD[(int)eDataDir.dEB];
                        if (caApp > 0 && caN.mApproachs[caApp].approachScenario.mApproachUnsigType != default(ApproachShareTypeEnum))
                            AddLogI(SIM_ERROR_LOG, 302, "EB has sign control but WB does not.", i);

                        caApp = caMDD[(int)eDataDir.dWB];
                        if (caApp > 0 && caN.mApproachs[caApp].approachScenario.mApproachUnsigType != default(ApproachShareTypeEnum))
                            AddLogI(SIM_ERROR_LOG, 302, "WB has sign control but EB does not.", i);
                    }

                    // Check for allworlflag
                    caNorm = !(caChanged | caChk);
                    if (chkType == eChkType.chHCS) {
                        for (caDD = eDataDir.dNB; caDD <= eDataDir.dWB; ++caDD) {
                            caApp = caMDD[(int)caDD];
                            if (caApp > 0) {
                                if (caNorm) {
                                    // Under chHCS, all-way stops allow at most 2 lanes per
                                    // approach and two-way stops at most 3.
                                    if (caN.GetApproach(caApp).ApproachLanesNumber() > 2)
                                        AddLogD(SIM_ERROR_LOG, 304, "All way stops can not have more than 2 lanes per leg in HCS.", i, caApp);
                                } else if (caN.GetApproach(caApp).ApproachLanesNumber() > 3) {
                                    AddLogD(SIM_ERROR_LOG, 305, "Two way stops can not have more than 3 lanes per leg in HCS.", i, caApp);
                                }
                            }
                        }
                    }
                }
            }

            // The blocking checks are delegated to each signal lane group, which is passed this
            // checker so it can add its own log entries.
            if (chkOpts.Contains(sChkOptionsEnum.chBlocking)) {
                if (caN is TCSignal) {
                    for (caP = 1; caP <= 9; ++caP) {
                        if (caN.GetAdjacentNodeId(caP) != 0) {
                            for (caD = DirectionEnum.LN_U_TURN; caD <= DirectionEnum.LN_RIGHT; ++caD) {
                                caLG = caN.GetLG(caP, caD);
                                if (caLG != null) {
                                    ((TSLaneGroup)caLG).blockingErrors(this);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
