/*
 * A signalized intersection node that holds a time plan, which several nodes may share through the
 * plan's node id list, and classifies the turn type of each lane group from its phase assignments.
 * Building in memory creates a new plan, while building from a file leaves the plan null, so one
 * must be attached (for example through Convert) before calling methods that read it. Disposal,
 * Convert and Duplicate each release this node's hold on a plan through RemoveRef(mNodeId).
 * GetLaneGroupTurnType is the main entry point: it uses the private helpers below to compare phase
 * ids across approaches, rings and barriers.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    public class TCLegacySignal : TCLegacyIntersection, IDisposable
    {

        /// <summary>
        /// The plan may be shared with other nodes. This node's reference is released by RemoveRef
        /// with its own node id. It is null after file construction and after Duplicate, and on a
        /// Convert source after the transfer.
        /// </summary>
        public TCTimePlan mSignalTimePlan;

        public static TCLegacySignal CreateB(TBaseClass own, TBaseClass a_net, int idNum) { return new TCLegacySignal(own, a_net, idNum); }
        public TCLegacySignal(TBaseClass own, TBaseClass a_net, int idNum)
            : base(own, a_net, idNum)
        {
            // The plan's constructor is looked up by the runtime types of own, a_net and idNum,
            // and receives the same arguments as this node.
            mSignalTimePlan = (TCTimePlan)TCNetwork.classrefs[9].
                    GetConstructor(new Type[] { own.GetType(), a_net.GetType(), idNum.GetType() }).
                    Invoke(new Object[] { own, a_net, idNum });
        }

        public static TCLegacySignal CreateFromFile(TBaseClass a_net, DBufferedFile bf, int size) { return new TCLegacySignal(a_net, bf, size); }
        public TCLegacySignal(TBaseClass a_net, DBufferedFile bf, int size)
            : base(a_net, bf, size)
        {
            mSignalTimePlan = null;
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing. The plan reference is released only on
        /// the managed path (disposing true), before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    //Managed
                    if (mSignalTimePlan != null)
                    {
                        mSignalTimePlan.RemoveRef(mNodeId);
                    }
                    mSignalTimePlan = null;
                }
                base.Dispose(disposing);
                this.disposedValue = true;
            }
        }


        public override void writeChildren(DBufferedFile bf)
        {
            base.writeChildren(bf);
            // A shared plan is written once, by the node whose id is last in FNodeIDs. For
            // example, with FNodeIDs {4, 9} and FNodeCount 2, only node 9 writes it. This needs a
            // non-null plan with at least one node id.
            if (mSignalTimePlan.FNodeIDs[mSignalTimePlan.FNodeCount - 1] == mNodeId) {
                mSignalTimePlan.WriteToFile( bf);
            }
        }

        public override eObjType objectType()
        {
            return eObjType.OT_SIGNAL;
        }

        /// <summary>
        /// For every existing approach 1..9 and every direction from U-turn to second right turn,
        /// each lane group that exists drops its inactive phases against this node's plan.
        /// </summary>
        public void RemoveInactivePhases() {
            DirectionEnum direction=DirectionEnum.LN_NONE;
            int approach_id=0;
            TCTimePlan time_plan =mSignalTimePlan;
            for (approach_id = 1; approach_id <= 9; approach_id++) {
                if (mApproachs[approach_id]!=null) {
                    for (direction=DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction += 1) {
                        if (mApproachs[approach_id].lngrps[(int)direction] != null) {
                            mApproachs[approach_id].lngrps[(int)direction].RemoveInactivePhases( time_plan);
                        }
                    }
                }
            }
        }

        public override void Assign(TBaseClass own, TBaseClass src)
        {
            base.Assign(own, src);
        }

        public override void Convert(TBaseClass own, TBaseClass src)
        {
            // Moves the plan from a signal source to this node. This node's old reference is
            // released first, and the source's field is nulled so that disposing the source cannot
            // release the plan a second time. A source that is not a signal is ignored.
            if( src is TCLegacySignal) {
                if (mSignalTimePlan != null) {
                    mSignalTimePlan.RemoveRef( mNodeId);
                }
                TCLegacySignal signal = (TCLegacySignal)src;
                mSignalTimePlan =signal.mSignalTimePlan;
                signal.mSignalTimePlan = null;
            }
        }

        public override TCNode Duplicate(TBaseClass own)
        {
            // Assign copies the node. The plan that the constructor made is then released and
            // cleared, so the copy has no plan until one is attached.
            TCLegacySignal result = (TCLegacySignal)TCNetwork.classrefs[6].
                                            GetConstructor(new Type[] { own.GetType(), own.GetType(), mNodeId.GetType() }).
                                            Invoke(new Object[] { own, own, mNodeId });
            result.Assign(own, this);
            if (result.mSignalTimePlan != null) {
                result.mSignalTimePlan.RemoveRef( result.mNodeId);
            }
            result.mSignalTimePlan = null;
            return result;
        }

        public override void clear() {
            base.clear();
        }

        public override TCTimePlan GetTimePlan() {
            return mSignalTimePlan;
        }

        /// <summary>
        /// True only when the base check passes, the other node is also a signal, and this node's
        /// plan accepts the other node's plan.
        /// </summary>
        public override bool AllowQuick(TCNode @int) {
            bool result=false;
            result = false;
            if (! base.AllowQuick( @int)) {
                return result;
            }
            if (!(@int is TCLegacySignal)) {
                return result;
            }
            if (! mSignalTimePlan.AllowQuick( @int.GetTimePlan())) {
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Classifies the turn type of the lane group at (approach_id, direction). It returns
        /// PROHIB_TURN_TYPE when the group is missing or has neither lanes nor volume. When the
        /// approach has no through group, the type comes from the group's own phase slots.
        /// Otherwise it is found by comparing the group with the approach's main-direction group
        /// and with the group on the opposing approach that heads back here. The approach at
        /// approach_id must exist.
        /// </summary>
        public SIM_TurnTypeEnum GetLaneGroupTurnType(int approach_id, DirectionEnum direction) {
            SIM_TurnTypeEnum result = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
            TCApproach currentApproach;
            TCLaneGroup currentLaneGroup;
            TCLaneGroup main_opposingLaneGroup;
            TCLaneGroup holdLaneGroup;
            DirectionEnum mainDirection=DirectionEnum.LN_NONE;
            TCLaneGroup mainLaneGroup=null;
            // Holds the row-0 phase slots used to test a right turn for overlap with the opposing
            // left.
            int[] holdThruIds= new int[4] { 0, 0, 0, 0};
            bool currentPermitOrProtected=false;
            bool currentProtected=false;
            bool opposingPermitOrProtected=false;
            bool main_opposingPermitOrProtected=false;
            DirectionEnum opposing_direction=DirectionEnum.LN_NONE;
            int opposing_approach_id=0;
            int currentThruPhaseB=0;
            int currentThruPhaseA=0;
            int currentPermittedPhase=0;
            int currentPossibleOverlapPhase=0;
            int currentRightThruOfPerms=0; // count protected or permitted lefts in right turn group
            int holdInt=0;

            result = SIM_TurnTypeEnum.PROHIB_TURN_TYPE;

            //check for null approach or lane group
            currentApproach = mApproachs[approach_id];
            currentLaneGroup = currentApproach.lngrps[(int)direction];
            if (currentLaneGroup == null) {
                return result;
            }

            // The group is rejected only when both the lane count and the volume are zero or
            // below.
            if (currentLaneGroup.mLaneGroupLanesNumber <= 0 && currentLaneGroup.mLaneGroupVolume <= 0) {
                return result;
            }

            //find if current approach has a thru movement or not
            if (!DoesCurrentApproachHaveThruMovement( currentApproach))	// no through movement is specified
            {
                // use lane/geometrics to figure out turn type
                if (direction <= DirectionEnum.LN_THRU) {
                    // Row 0 of mControlPhaseIds is the slot set treated elsewhere as protected
                    // phases, and row 1 holds the permitted ones. If permitted slot 0 repeats
                    // protected slot 0, permitted slot 1 is used instead. For example, row 0 {2,…}
                    // and row 1 {2,6} give A = 2, B = 6.
                    currentThruPhaseA  = currentApproach.lngrps[(int)direction].mControlPhaseIds[0 ,0];
                    currentThruPhaseB = currentApproach.lngrps[(int)direction].mControlPhaseIds[1, 0];
                    if (currentThruPhaseA == currentThruPhaseB) {
                        currentThruPhaseB = currentApproach.lngrps[(int)direction].mControlPhaseIds[1, 1];
                    }
                    // Decision table: A = 0 with B ≠ 0 gives PERM, or D_PERM when B is protected
                    // on another approach. A ≠ 0 with B = 0 gives PROT. Both set but in different
                    // ring/barrier rows gives PERM_PROT. Same row with B protected elsewhere gives
                    // D_PERM_PROT. Every other case, including A = B = 0, falls through to CUSTOM.
                    if (currentThruPhaseA == 0) {
                        if (currentThruPhaseB != 0) {
                            if (IsCurrentPermittedPhaseProtectedOnAnyOtherApproach( currentThruPhaseB, approach_id)) {
                                result = SIM_TurnTypeEnum.D_PERM_TURN_TYPE;
                                return result;
                            } 
                            result = SIM_TurnTypeEnum.PERM_TURN_TYPE;
                            return result;
                        }
                    } else {
                        if (currentThruPhaseB == 0) {
                            result = SIM_TurnTypeEnum.PROT_TURN_TYPE;
                            return result;
                        }
                        if (AreCurrentPhasesInTheSameRingAndSameBarrier( currentThruPhaseB, currentThruPhaseA)) {
                            if (IsCurrentPermittedPhaseProtectedOnAnyOtherApproach( currentThruPhaseB, approach_id)) {
                                result = SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE;
                                return result;
                            }
                        } else {
                            result = SIM_TurnTypeEnum.PERM_PROT_TURN_TYPE;
                            return result;
                        }
                    }

                    result = SIM_TurnTypeEnum.CUSTOM_TURN_TYPE;
                    return result;
                }
	            // Right-turn groups with no lanes stay prohibited. Otherwise the number of
	            // positive protected slots (0 to 4) selects the case below.
	            if (direction >= DirectionEnum.LN_RIGHT_TURN) {
                    if (currentApproach.lngrps[(int)direction].mLaneGroupLanesNumber <= 0) {
                        return result;
                    }
                    currentRightThruOfPerms = 0;
                    for (holdInt = 0; holdInt <=3; holdInt++) {
                        if (currentApproach.lngrps[(int)direction].mControlPhaseIds[0, holdInt] > 0) {
                            currentRightThruOfPerms = 1 + currentRightThruOfPerms;
                        }
                    }

                    // The opposing group that heads back to this approach supplies the phase that
                    // marks an overlap.
                    currentPossibleOverlapPhase = GetCurrentPossibleOverlapPhase( currentApproach.lngrps[(int)direction]);
                    currentThruPhaseA = currentApproach.lngrps[(int)direction].mControlPhaseIds[0, 0];
                    currentThruPhaseB = currentApproach.lngrps[(int)direction].mControlPhaseIds[0, 1];
                    currentPermittedPhase = currentApproach.lngrps[(int)direction].mControlPhaseIds[1, 0];
                    // The permitted phase is permitted slot 0, unless it repeats protected slot 0
                    // or 1, in which case permitted slot 1 is used.
                    if (currentThruPhaseA == currentPermittedPhase) {
                        currentPermittedPhase = currentApproach.lngrps[(int)direction].mControlPhaseIds[1, 1];
                    }
                    if (currentThruPhaseB == currentPermittedPhase) {
                        currentPermittedPhase = currentApproach.lngrps[(int)direction].mControlPhaseIds[1, 1];
                    }
                    // With no protected phase, permitted -1 gives a free right and a positive
                    // permitted phase gives PERM. With one protected phase, a protected phase A
                    // equal to the overlap phase gives R_OVER if there is no permitted phase, else
                    // R_PERM_OVER; with no permitted phase and no match it gives R_PROT. With two,
                    // either protected phase matching the overlap phase gives R_PROT_OVER. Every
                    // other combination becomes CUSTOM.
                    if (currentRightThruOfPerms == 0) {
                        if (currentPermittedPhase == -1) {
                            result = SIM_TurnTypeEnum.R_FREE_TURN_TYPE;
				            return result;
			            }
			            if (currentPermittedPhase > 0) {
                            result = SIM_TurnTypeEnum.PERM_TURN_TYPE;
                            return result;
                        }
                    } else if (currentRightThruOfPerms == 1) {
			            if (currentPermittedPhase == 0) {
				            if (currentThruPhaseA == currentPossibleOverlapPhase) {
                                result = SIM_TurnTypeEnum.R_OVER_TURN_TYPE;
                                return result;
                            } 
                                result = SIM_TurnTypeEnum.R_PROT_TURN_TYPE;


                            return result;
			            }
			            if  (currentThruPhaseA == currentPossibleOverlapPhase) {
                            result = SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE;
				            return result;
			            }
		            } else if (currentRightThruOfPerms == 2) {
			            if ((currentThruPhaseA == currentPossibleOverlapPhase) || (currentThruPhaseB == currentPossibleOverlapPhase)) {
                            result = SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE;
                            return result;
                        }
                    }
                }
	            result = SIM_TurnTypeEnum.CUSTOM_TURN_TYPE;
	            return result;
            }
            // we have a thru in the groups from current approach
            // figure out opposite thru movement
            mainDirection = currentApproach.FindMainDirection();
            mainLaneGroup = currentApproach.lngrps[(int)mainDirection];

            if (mainLaneGroup == null) {
                return result;
            }

    	    // The main group itself, or a direction the approach cannot phase, stays prohibited.
    	    if (direction == mainDirection || !currentApproach.IsPhaseable( direction)) {
                return result;
            }

            // A group at or left of the main direction starts as CUSTOM. With no permitted phase:
            // no protected phase gives PROHIB, protected equal to the main's protected gives
            // SPLIT, anything else gives PROT. With permitted equal to the main's protected: no
            // protected phase gives PERM, protected equal to the main's stays CUSTOM, a
            // flashing-yellow flag gives the flashing arrow type, and anything else gives
            // PERM_PROT.
            if (direction <= mainDirection) {
                // current is left of the main left!
                result = SIM_TurnTypeEnum.CUSTOM_TURN_TYPE;

	            if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0)==0) {
		            if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0)==0) {
                        result = SIM_TurnTypeEnum.PROHIB_TURN_TYPE;
                    } else if( LegacySynApproachUnitUnit.EqualPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED, 
                                                                        mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                        result = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
                    }
                    else {
                        result = SIM_TurnTypeEnum.PROT_TURN_TYPE;
                    }
                } else if( LegacySynApproachUnitUnit.EqualPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PERMITTED, 
                                                                    mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                    // real condition is   pPhases[Current,BlockA,ptPermitted] - pPhases[Main,BlockA,ptProtected] = 0
                    if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0)== 0) {
                        result = SIM_TurnTypeEnum.PERM_TURN_TYPE;
                    }
                    else if( LegacySynApproachUnitUnit.EqualPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED, 
                                                                        mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                        // treated as a custom
                    }
                    else if (System.Convert.ToBoolean(currentLaneGroup.mIsFlashingYellowArrow)) {
                        result = SIM_TurnTypeEnum.L_FLASH_YELLOW_ARROW_TURN_TYPE;
                    }
                    else {
                        result = SIM_TurnTypeEnum.PERM_PROT_TURN_TYPE;
                    }
                }
                else // Current permit phases not equal main protected phases
		        {
                    // Otherwise the approach the main group leads to is checked for a group
                    // heading back here. If that group has a protected phase that equals this
                    // group's permitted phases, the type is D_PERM, stays CUSTOM, or is
                    // D_PERM_PROT, using the same tests on the protected phase. The approach at
                    // mainLaneGroup.mDestinationApproachId must exist.
                    opposing_approach_id =mainLaneGroup.mDestinationApproachId;
                    opposing_direction = mApproachs[opposing_approach_id].FindDirectionToApproach(currentLaneGroup.mLaneGroupApproachId);
                    if (opposing_direction != DirectionEnum.LN_NONE) {
                        main_opposingLaneGroup = mApproachs[opposing_approach_id].lngrps[(int)opposing_direction];
                        if ((main_opposingLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0) &&
                                (LegacySynApproachUnitUnit.EqualPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PERMITTED, 
                                                                        main_opposingLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED))) {
                            if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0) {
                                result = SIM_TurnTypeEnum.D_PERM_TURN_TYPE;
                            } else if( LegacySynApproachUnitUnit.EqualPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED,
                                                                                main_opposingLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                                // treated as a custom
                            } else {
                                result = SIM_TurnTypeEnum.D_PERM_PROT_TURN_TYPE;
                            }
                        }
                    }
                }
            } else { // current is right of the main left!
		        // check for right turn permitted over opposing left
		        // hold turn type until we find out if the current approach has a permitted right over another approach with a left turn


		        // setup opposing data
                opposingPermitOrProtected = false;
                // Right of the main direction, three flags decide the type: permitted alongside
                // the main protected phases, protected alongside the main protected phases, and
                // running with the opposing group. currentProtected forces R_CUSTOM at the end.
                currentPermitOrProtected = false;
                currentProtected = false;


		        //current isn't blank and is equal to opposing permit
                if( !LegacySynApproachUnitUnit.BlankPhases( mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED) &&
                    LegacySynApproachUnitUnit.EqualPhases( mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED, 
                                                            currentLaneGroup, SIM_ProtPermPhaseType.SIM_PERMITTED)) {
                    currentPermitOrProtected = true;
                } else if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) > 0) {
                    currentProtected = true;
                }

                if (!LegacySynApproachUnitUnit.BlankPhases( mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                    // The protected sets count as shared when ComparePhases reports them equal or
                    // reports an extra value in either set.
                    SIM_PhaseBlocksCompareEnum phaseCompareValue = LegacySynApproachUnitUnit.ComparePhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED,
                                                                                        mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED );
                    if ((phaseCompareValue == SIM_PhaseBlocksCompareEnum.EQUAL_PHASE_VALUES) ||
                        (phaseCompareValue == SIM_PhaseBlocksCompareEnum.PHASE_2_EXTRA_VALUE) ||
                        (phaseCompareValue == SIM_PhaseBlocksCompareEnum.PHASE_1_EXTRA_VALUE)) {
                            opposingPermitOrProtected = true;
                    }
                }

                //setup thru hold data
                holdThruIds= currentLaneGroup.mControlPhaseIds.GetRow(0);


		        //if we are protected, subtract out phases that share a thru phase from the main opposing phases...
                if (opposingPermitOrProtected) {
                    holdThruIds = LegacySynApproachUnitUnit.SubtractPhases( currentLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED, 
                                                                            mainLaneGroup, SIM_ProtPermPhaseType.SIM_PROTECTED);
                }


		        //figure out opposing turn type
                main_opposingPermitOrProtected = false;

                // The opposing group is the one on the destination approach that heads back to
                // this approach. If it has a protected phase and the remaining ids compare at or
                // below EQUAL_PHASE_VALUES in the enum's order against its protected row, the turn
                // overlaps the opposing movement. Otherwise any remaining first id marks the turn
                // as carrying a protected phase of its own.
                opposing_approach_id=currentLaneGroup.mDestinationApproachId;
                opposing_direction = mApproachs[opposing_approach_id].FindDirectionToApproach(currentLaneGroup.mLaneGroupApproachId);
		        if (opposing_direction  != DirectionEnum.LN_NONE) {
			        holdLaneGroup = GetLG( opposing_approach_id, opposing_direction);
                } else {holdLaneGroup=null;}
                if ((holdLaneGroup != null) && (holdLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0)) {
                    if (LegacySynApproachUnitUnit.ComparePhaseIdsBlocks( holdThruIds, holdLaneGroup.mControlPhaseIds.GetRow(0)) <= SIM_PhaseBlocksCompareEnum.EQUAL_PHASE_VALUES) {
				        main_opposingPermitOrProtected = true;
                    } else {
                        if (holdThruIds[0] > 0) {
                            currentProtected = true;
                        }
                    }
                } else {
                    if (holdThruIds[0] > 0) {
                        currentProtected = true;
                    }
                }
                //figure out turn type
                if (currentPermitOrProtected) {
                    if (opposingPermitOrProtected) {
                        result = SIM_TurnTypeEnum.R_CUSTOM_TURN_TYPE;
                    } else if (main_opposingPermitOrProtected) {
                        result = SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE;
                    } else if (System.Convert.ToBoolean(currentLaneGroup.mIsFlashingYellowArrow)) {
                        result = SIM_TurnTypeEnum.R_FLASH_YELLOW_ARROW_TURN_TYPE;
                    } else {
                        result = SIM_TurnTypeEnum.PERM_TURN_TYPE;
                    }
                } else if (opposingPermitOrProtected) {
                    if (main_opposingPermitOrProtected) {
                        result = SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE;
                    } else {
                        result = SIM_TurnTypeEnum.R_PROT_TURN_TYPE;
                    }
                } else if (main_opposingPermitOrProtected) {
                    result = SIM_TurnTypeEnum.R_OVER_TURN_TYPE;
                } else if( (currentLaneGroup.PhaseId( SIM_ProtPermPhaseType.SIM_PERMITTED, 0) == 0) && 
                            (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0)) {
                    result = SIM_TurnTypeEnum.R_PROHIB_TURN_TYPE;
                } else if( (currentLaneGroup.PhaseId( SIM_ProtPermPhaseType.SIM_PERMITTED, 0) ==  GrapHelpUnitUnit.FREE_PHASE_ID) && 
                            (currentLaneGroup.PhaseId( SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0)) {
                    result = SIM_TurnTypeEnum.R_FREE_TURN_TYPE;
                } else {
                    result = SIM_TurnTypeEnum.R_CUSTOM_TURN_TYPE;
                }

                // CustomCase and OpposingCustom

                if (currentProtected) {
                    result = SIM_TurnTypeEnum.R_CUSTOM_TURN_TYPE;
                }
            }

            return result;
        }

        /// <summary>
        /// First tries the phase that the plan pairs with the opposing through's protected phase by
        /// swapped position. Failing that, it takes this approach's main protected phase and moves
        /// to the other ring (3 − ring, so ring 1 → 2 and ring 2 → 1, with anything that gives
        /// below 1 set to 1). It returns the first positive phase in positions 0 or 1 of that ring
        /// in the same barrier that is not the opposing through. Otherwise it uses the movement
        /// lookup for a left turn under the plan's main-street orientation. Ring and barrier values
        /// are 1-based.
        /// </summary>
        private int FindLeftPhase(int approach_id, DirectionEnum direction) {
            int result=0;
            int currentThruPhase=0;
            DirectionEnum mainDirection=DirectionEnum.LN_NONE;
            int mainApproachId=0;
            DirectionEnum oppDirection=DirectionEnum.LN_NONE;
            int oppThruPhase=0;
            int approachPhaseA=0;
            int barrierPhasePosA=0;
            int holdInt=0;

            mainDirection = mApproachs[approach_id].FindMainDirection();
            currentThruPhase=0;
            if (mainDirection != DirectionEnum.LN_NONE) {
                mainApproachId = GetLG( approach_id, mainDirection).mDestinationApproachId;
                oppDirection = mApproachs[mainApproachId].FindDirectionToApproach( approach_id);
                if (oppDirection != DirectionEnum.LN_NONE) {
                    oppThruPhase = GetLG( mainApproachId, oppDirection).PhaseId( SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
                    if (oppThruPhase > 0) {
                        currentThruPhase=oppThruPhase;
                        result = mSignalTimePlan.SwappedPositionPhaseId( oppThruPhase);
                        if (result > 0) {
                            return result;
                        }
                    }
                }
            }
            approachPhaseA = GetLG( approach_id, mainDirection).PhaseId( SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
            if (approachPhaseA > 0) {
                holdInt = 3 - mSignalTimePlan.mTimePlanRings[approachPhaseA - 1];
                if (holdInt < 1) {
                    holdInt = 1;
                }
                barrierPhasePosA = (int)mSignalTimePlan.mTimePlaneBarRingPosPhases[
                                                    mSignalTimePlan.mTimePlanBarriers[approachPhaseA - 1] - 1, holdInt - 1, 0];
                if ((barrierPhasePosA > 0) && (barrierPhasePosA != currentThruPhase)) {
                    return barrierPhasePosA;
                }
                barrierPhasePosA = (int)mSignalTimePlan.mTimePlaneBarRingPosPhases[
                                                    mSignalTimePlan.mTimePlanBarriers[approachPhaseA - 1] - 1, holdInt - 1, 1];
                if ((barrierPhasePosA > 0) && (barrierPhasePosA != currentThruPhase)) {
                    return barrierPhasePosA;
                }
            }
            result = GetMovementPhaseId( mSignalTimePlan.mTimePlanMainStreetOrientation,  approach_id, SIM_MovementEnum.SIM_LEFT_MOVEMENT);
            return result;
        }

        /// <summary>
        /// True when the approach exists and its through group exists with nonzero volume or
        /// nonzero lanes.
        /// </summary>
        private bool DoesCurrentApproachHaveThruMovement(TCApproach currentApproach) {
            bool result=false;
            result = false;
            if (currentApproach == null) {
                return result;
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_THRU] == null) {
                return result;
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupVolume == 0 && 
                    currentApproach.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber == 0) {
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Scans every barrier and ring row of the plan, four positions each. It is true only when
        /// A and B both appear in the same row, because the flags are reset after each ring. For
        /// example, barrier 1 ring 1 holding {1,2,0,0} with A = 2 and B = 1 gives true. A or B at 0
        /// or below gives false.
        /// </summary>
        private bool AreCurrentPhasesInTheSameRingAndSameBarrier(int A, int B) {
            bool result=false;
            int barrierIndex=0;
            int ringIndex=0;
            int posIndex=0;
            bool aIsInBarrier=false;
            bool bIsInBarrier=false;
            result = false;
            if ((A > 0) && (B > 0)) {
                aIsInBarrier = false;
                bIsInBarrier = false;
                for (barrierIndex = 1; barrierIndex <= 4; barrierIndex++) {
                    for (ringIndex = 1; ringIndex <= 4; ringIndex++) {
                        for (posIndex = 1; posIndex <= 4; posIndex++) {
                            if ((int)mSignalTimePlan.mTimePlaneBarRingPosPhases[barrierIndex - 1, ringIndex - 1, posIndex - 1] == A) {
                                aIsInBarrier = true;
                            }
                            if ((int)mSignalTimePlan.mTimePlaneBarRingPosPhases[barrierIndex - 1, ringIndex - 1, posIndex - 1] == B) {
                                bIsInBarrier = true;
                            }
                        }
                        if (aIsInBarrier) {
                            if (bIsInBarrier) {
                                result = true;
                                return result;
                            }
                        }
                        aIsInBarrier = false;
                        bIsInBarrier = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Looks on this group's destination approach, from the second left turn through the second
        /// right turn, for the first group that heads back to this group's approach and has a
        /// positive first protected phase. It returns that phase, or 0 when the group, the approach
        /// or a match is missing.
        /// </summary>
        private int GetCurrentPossibleOverlapPhase(TCLaneGroup currentLaneGroup) {
            int result=0;
            DirectionEnum directionIndex=DirectionEnum.LN_NONE;
            result = 0;
            if (currentLaneGroup == null) {
                return result;
            }
            if (mApproachs[currentLaneGroup.mDestinationApproachId] == null) {
                return result;
            }
            TCApproach destinationApproach= mApproachs[currentLaneGroup.mDestinationApproachId];
            for (directionIndex=DirectionEnum.LN_LEFT_TURN_2; directionIndex <= DirectionEnum.LN_RIGHT_TURN_2; directionIndex += 1) {
                if (destinationApproach.lngrps[(int)directionIndex] != null && 
                    destinationApproach.lngrps[(int)directionIndex].mDestinationApproachId == currentLaneGroup.mLaneGroupApproachId && 
                    destinationApproach.lngrps[(int)directionIndex].mControlPhaseIds[0, 0] > 0) {
                    result = destinationApproach.lngrps[(int)directionIndex].mControlPhaseIds[0, 0];
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// True when any group on any other existing approach lists the phase in one of its four
        /// protected slots. The approach given as approach_id is skipped.
        /// </summary>
        private bool IsCurrentPermittedPhaseProtectedOnAnyOtherApproach(int currentPermittedPhase, int approach_id) {
            bool result=false;
            int approachIndex=0;
            DirectionEnum directionIndex=DirectionEnum.LN_NONE;
            int phaseIndex=0;
            result = false;
            for (approachIndex = 1; approachIndex <= 9; approachIndex++) {
                //if approach not checked
                if (approachIndex != approach_id && mApproachs[approachIndex] != null) {
                    //go through all directions
                    for (directionIndex=DirectionEnum.LN_U_TURN; directionIndex <= DirectionEnum.LN_RIGHT_TURN_2; directionIndex += 1) {
                        if (mApproachs[approachIndex].lngrps[(int)directionIndex] != null) {
                            //look at all four proteced phases of that luang group
                            for (phaseIndex = 0; phaseIndex <= 3; phaseIndex++) {
                                if (mApproachs[approachIndex].lngrps[(int)directionIndex].mControlPhaseIds[0, phaseIndex] == currentPermittedPhase) {
                                    result = true;
                                    return result;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first direction, in the order thru, left, second left, right, second right,
        /// U-turn, whose group exists with positive lanes or volume. Returns LN_NONE when there is
        /// none.
        /// </summary>
        private DirectionEnum GetMainDirection(TCApproach currentApproach) {
            DirectionEnum result= DirectionEnum.LN_NONE;
            if (currentApproach.lngrps[(int)DirectionEnum.LN_THRU] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_THRU].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_THRU;
                    return result;
                }
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_LEFT_TURN;
                    return result;
                }
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_LEFT_TURN_2;
                    return result;
                }
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_RIGHT_TURN;
                    return result;
                }
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_RIGHT_TURN_2;
                    return result;
                }
            }
            if (currentApproach.lngrps[(int)DirectionEnum.LN_U_TURN] != null) {
                if (currentApproach.lngrps[(int)DirectionEnum.LN_U_TURN].mLaneGroupLanesNumber > 0 || 
                    currentApproach.lngrps[(int)DirectionEnum.LN_U_TURN].mLaneGroupVolume > 0) { 
                    result= DirectionEnum.LN_U_TURN;
                    return result;
                }
            }
            return result;
        }
    }
}
