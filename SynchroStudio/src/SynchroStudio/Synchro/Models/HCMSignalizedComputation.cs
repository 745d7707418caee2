using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System.Windows;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Models
{
    /// <summary>
    /// Static entry points that run each engine on one signal node. The optional pre-checks may
    /// show dialogs, and they store the user's answers as per-edition flags on the node's scenario.
    /// </summary>
    public class HCMSignalizedComputation
    {
        /// <summary>
        /// This function performs the HCM 2010 computation of LOS for the node passed by the reference of the method. 
        /// It also sets the result properties of the node provided and node's lane groups. The result properties are 
        /// not displayed in the UI unless the user selects to view output report. The following changes are made to 
        /// HCM 2010, 6th ed, and 7th ed computational engine.
        /// 1. Does not allow displaying special reports
        /// 2. Does not allow AVI/MVI computation.
        /// 3. Does not display color for the LOS output
        /// 4. Does not allow AHEAD messaging for input and result messages.
        /// 5. Does not allow spillback and mobility tags.
        /// 6. Does not allow database reporting
        /// </summary>
        /// <param name="currentNode"></param>
        public static string PerformHCM2010Computation(ref SynSignal currentNode, bool verifyInputFlags)
        {
            SignalHCM2010Support hcm2010Support = new SignalHCM2010Support();
            // Identification runs first. A non-empty message is returned as the result and no
            // computation happens; an empty string means identification passed.
            if (verifyInputFlags) //Perform verifications if true
            {
                string strHcmIdentificationMessage = 
                    HCM2010_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, currentNode);
                if (strHcmIdentificationMessage != string.Empty)
                {
                    return strHcmIdentificationMessage;
                }
                // The dialog answers are kept only as scenario flags; this method computes
                // whichever way the user answered. The edition text must match the switch labels
                // in the helpers exactly, or no flag is read or written.
                VerifyUserInputFlags("HCM 2010", currentNode);
            }
            return hcm2010Support.PerformComputation( SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, ref currentNode);
        }

        /// <summary>
        /// This function performs the HCM 6th ed computation of LOS for the node passed by the reference of the method. 
        /// It also sets the result properties of the node provided and node's lane groups. The result properties are 
        /// not displayed in the UI unless the user selects to view output report. The following changes are made to 
        /// 6th ed computational engine.
        /// 1. Does not allow displaying special reports
        /// 2. Does not allow AVI/MVI computation.
        /// 3. Does not display color for the LOS output
        /// 4. Does not allow AHEAD messaging for input and result messages.
        /// 5. Does not allow spillback and mobility tags.
        /// 6. Does not allow database reporting
        /// </summary>
        /// <param name="currentNode"></param>
        public static string PerformHCM6thComputation(ref SynSignal currentNode, bool verifyInputFlags)
        {
            // Same sequence as the 2010 path, but using the 6th edition node data and parser.
            if (verifyInputFlags) //Perform verifications if true
            {
                string strHcmIdentificationMessage =
                    SignalHCM6thSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, currentNode);
                if (strHcmIdentificationMessage != string.Empty)
                {
                    return strHcmIdentificationMessage;
                }
                VerifyUserInputFlags("HCM 6th Edition", currentNode);
            }
            return new SignalHCM6thSupport(SynchroDesktopSession.ProjectModel).PerformComputation(ref currentNode);
        }

        /// <summary>
        /// This function performs the HCM 7th ed computation of LOS for the node passed by the reference of the method. 
        /// It also sets the result properties of the node provided and node's lane groups. The result properties are 
        /// not displayed in the UI unless the user selects to view output report. The following changes are made to 
        /// 7th ed computational engine.
        /// 1. Does not allow displaying special reports
        /// 2. Does not allow AVI/MVI computation.
        /// 3. Does not display color for the LOS output
        /// 4. Does not allow AHEAD messaging for input and result messages.
        /// 5. Does not allow spillback and mobility tags.
        /// 6. Does not allow database reporting
        /// </summary>
        /// <param name="currentNode"></param>
        public static string PerformHCM7thComputation(ref SynSignal currentNode, bool verifyInputFlags)
        {
            // Same sequence as the 2010 path, but using the 7th edition node data and parser.
            if (verifyInputFlags) //Perform verifications if true
            {
                string strHcmIdentificationMessage =
                    HCM7th_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, currentNode);
                if (strHcmIdentificationMessage != string.Empty)
                {
                    return strHcmIdentificationMessage;
                }
                VerifyUserInputFlags("HCM 7th Edition", currentNode);
            }
            return new SignalHCM7thSupport(SynchroDesktopSession.ProjectModel).PerformComputation(ref currentNode);
        }

        /// <summary>
        /// This function verifies various inputs in the HCM computation only to fully support the self-contained engines.
        /// </summary>
        /// <param name="hcmType"></param>
        /// <param name="currentNode"></param>
        private static void VerifyUserInputFlags(string hcmType, SynSignal currentNode)
        {
            //Step 1 Verify if right turn geometry is supported by HCM2010, HCM6th, HCM7th engines.
            if (!ShowRightTurnTypesCompliantMessage(hcmType, currentNode))
            {
                // Each step that returns false ends the chain, so a later dialog appears only when
                // every earlier check passed or was accepted.
                return;
            }

            //Step 2 Verify if any U-turn movements are present in the in the intersection. 
            if(!ShowUTurnsMessage(hcmType, currentNode))
            {
                return;
            }

            //Step 3 Certain lane approaches support re-distribution of volumes on thru movements lanes. 
            if(!ShowTurningVolumeAdjustmentMessage(hcmType, currentNode))
            {
                return;
            }

            //Step 4 Ped movements have to be less than the max greens
            ShowPhaseMessage(hcmType, currentNode);
        }

        /// <summary>
        /// Verify if UTURN exists in the node/char/corr node.
        /// </summary>
        /// <param name="hcmType"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static bool ShowUTurnsMessage(string hcmType, SynSignal currentNode)
        {
            //Step 1 Check if the user approved ignoring the U-turns in the node.  
            bool userApproval = false;
            // Approvals are kept per edition, so accepting for one edition does not carry over to
            // another. An unmatched edition text leaves the approval false.
            switch (hcmType)
            {
                case "HCM 2010":
                    userApproval = (currentNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns);
                    break;
                case "HCM 6th Edition":
                    userApproval = (currentNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns);
                    break;
                case "HCM 7th Edition":
                    userApproval = (currentNode.nodeScenario.mHCM7thUserApprovedIgnoreUTurns);
                    break;
            }

            //Step 2 Identify if U turns exist in the node or not and set up various flags accordingly
            if (!SynchroStudioCore.Common.HCM.HCMSignalizedCommon.VerifyIfUTurnExists(currentNode))
            {
                // With no U-turns left, a stored approval is cleared, so the prompt appears again
                // if U-turns are added later.
                if (userApproval)
                {
                    switch (hcmType)
                    {
                        case "HCM 2010":
                            currentNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns = false;
                            break;
                        case "HCM 6th Edition":
                            currentNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns = false;
                            break;
                        case "HCM 7th Edition":
                            currentNode.nodeScenario.mHCM7thUserApprovedIgnoreUTurns = false;
                            break;
                    }
                }
                return true;
            }

            //Step 3 Since U-turns exist and user has approved removing them, the computation should happen normally.
            if (userApproval)
            {
                return true;
            }

            //Step 4 If U-turns exist and user has not approved, ask the  user for confirmation. 
            //Return false if UI closes this dialog.
            //Save user input and return
            userApproval = MessageBox.Show(hcmType + " cannot analyze U-Turning movements. Press OK to ignore them in the analysis.",
            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
            // Cancel is stored as false, so the next run asks again.
            switch (hcmType)
            {
                case "HCM 2010":
                    currentNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns = userApproval;
                    break;
                case "HCM 6th Edition":
                    currentNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns = userApproval;
                    break;
                case "HCM 7th Edition":
                    currentNode.nodeScenario.mHCM7thUserApprovedIgnoreUTurns = userApproval;
                    break;
            }
            return userApproval;
        }

        /// <summary>
        /// This method prompts the user with a warning as to provide RT geometry compliant with HCM in terms of the overlap mode. 
        /// The presence of pedestrian movements will force certain right turns to transition from protected to permissive 
        /// or from protected-overlap to permitted-overlap as specified in HCM2000, HCM2010, HCM6th, and HCM7th respectively.
        /// On accepting this warning message, Synchro will take care of the required changes in the overlap mode for the right turn geometrics.
        /// </summary>
        /// <param name="hcmType"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static bool ShowRightTurnTypesCompliantMessage(string hcmType, SynSignal currentNode)
        {
            // Messages for every conflict found are joined, so one dialog covers all three cases.
            string mMessage = string.Empty;
            HCMRightTurnComplianceFlags tempFlags = new HCMRightTurnComplianceFlags();
            switch (hcmType)
            {
                case "HCM 2010":
                    tempFlags = HCM2010_SignalSupportNodeCompliance.GetRightTurnComplianceFlags((CoreNode)currentNode);
                    break;
                case "HCM 6th Edition":
                    tempFlags = HCM2010_SignalSupportNodeCompliance.GetRightTurnComplianceFlags((CoreNode)currentNode);
                    break;
                case "HCM 7th Edition":
                    tempFlags = HCM2010_SignalSupportNodeCompliance.GetRightTurnComplianceFlags((CoreNode)currentNode);
                    break;
            }
            if (tempFlags.isCompliant != null)
            {
                return true;
            }
            // No conflict flagged means no prompt and no flag change.
            if (!tempFlags.protFlag && !tempFlags.overlapFlag && !tempFlags.protOverlapFlag)
            {
                return true;
            }
            if (tempFlags.protFlag)
            {
                mMessage = "Right turn type \"Prot\" conflicts with pedestrian volume." + Environment.NewLine +
                    "Press OK to change to \"Perm\"." + Environment.NewLine + Environment.NewLine;
            }
            if (tempFlags.overlapFlag)
            {
                mMessage = mMessage + "Right turn type \"Over\" not supported by " + hcmType +
                    " computational engine." + Environment.NewLine + "Press OK to change to \"pm+ov\"." +
                    Environment.NewLine + Environment.NewLine;
            }
            if (tempFlags.protOverlapFlag)
            {
                mMessage = mMessage + "Right turn type \"pt+ov\" conflicts with pedestrian volume." +
                    Environment.NewLine + "Press OK to change to \"pm+ov\"." + Environment.NewLine + Environment.NewLine;
            }
            bool userApproval = false;
            switch (hcmType)
            {
                case "HCM 2010":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM2010UserApprovedOverlapModification;
                    break;
                case "HCM 6th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM6thUserApprovedOverlapModification;

                    break;
                case "HCM 7th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM7thUserApprovedOverlapModification;
                    break;
            }

            // Once approved for this edition, no dialog is shown again, even if the set of
            // conflicts changes. Cancel stores false and returns false, which stops the remaining
            // checks.
            if (!userApproval)
            {
                userApproval = MessageBox.Show(mMessage, "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
                switch (hcmType)
                {
                    case "HCM 2010":
                        currentNode.nodeScenario.mHCM2010UserApprovedOverlapModification = userApproval;
                        break;
                    case "HCM 6th Edition":
                        currentNode.nodeScenario.mHCM6thUserApprovedOverlapModification = userApproval;
                        break;
                    case "HCM 7th Edition":
                        currentNode.nodeScenario.mHCM7thUserApprovedOverlapModification = userApproval;
                        break;
                }
                return userApproval;
            }
            return true;
        }

        /// <summary>
        /// This methods presents a dialog to confirm from the user about whether to redistribute through movement volumes or not.
        /// </summary>
        /// <param name="hcmType"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static bool ShowTurningVolumeAdjustmentMessage(string hcmType, SynSignal currentNode)
        {
            // A stored approval skips the approach scan entirely.
            bool userApproval = false;
            switch (hcmType)
            {
                case "HCM 2010":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser;
                    break;
                case "HCM 6th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
                    break;
                case "HCM 7th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser;
                    break;
            }
            if(userApproval)
            {
                return true;
            }
            // Approaches are indexed 1 to 4. The data comes from the session's project-level node
            // data, not from currentNode; in the Perform methods this runs only after
            // identification succeeded for this node.
            for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
            {
                bool hasSplitMovements = false;
                switch (hcmType)
                {
                    case "HCM 2010":
                        if (SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData.HCM2010_localApproaches[currentApproachIndex] == null)
                        {
                            // This break leaves only the switch. hasSplitMovements stays false and
                            // the loop moves on to the next approach.
                            break;
                        }
                        hasSplitMovements = HCM2010_SignalSupportLanesAndVolumes.DoesCurrentApproachHaveTurningMovementsSharedPlusExclusive(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, currentApproachIndex);
                        break;
                    case "HCM 6th Edition":
                        if (SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData.HCM6th_localApproaches[currentApproachIndex] == null)
                        {
                            break;
                        }
                        hasSplitMovements = HCM6th_SignalSupportLanesAndVolumes.DoesCurrentApproachHaveTurningMovementsSharedPlusExclusive(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, currentApproachIndex);
                        break;
                    case "HCM 7th Edition":
                        if (SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData.HCM7th_localApproaches[currentApproachIndex] == null)
                        {
                            break;
                        }
                        hasSplitMovements = HCM7th_SignalSupportLanesAndVolumes.DoesCurrentApproachHaveTurningMovementsSharedPlusExclusive(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, currentApproachIndex);
                        break;
                }

                // The first approach with shared plus exclusive turning lanes triggers one dialog,
                // and its answer is returned. Later approaches are not checked in that call.
                if (hasSplitMovements)
                {
                    //Display the warning and save approval flag   
                    userApproval = MessageBox.Show("Syrolio has developed an algorithm to support this shared lane approach geometry." +
                        Environment.NewLine + "Press OK to re-distribute volumes based on Syrolio's volume distribution algorithm.",
                        "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
                    switch (hcmType)
                    {
                        case "HCM 2010":
                            currentNode.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = userApproval;
                            break;
                        case "HCM 6th Edition":
                            currentNode.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = userApproval;
                            break;
                        case "HCM 7th Edition":
                            currentNode.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = userApproval;
                            break;
                    }
                    return userApproval;
                }
            }
            return true;
        }

        /// <summary>
        /// This method verifies if any of the through phase max greens are lesser than the pedestrian intervals. 
        /// If yes, then it displays a message box with two choices Cancel and OK. 
        /// If OK is clicked, Synchro computation re-assigns the max greens and continues the computation. 
        /// Here the max greens assigned is the max green minus pedestrian interval. 
        /// If Cancel is clicked, Synchro computation does not re-assign the max greens and returns as such.
        /// If the max green lesser than pedestrian interval message has occurred in the past during or previous computation, 
        /// the message will not be displayed again at beginning of computation. 
        /// They can change back the maximum green and run HCM computation again.
        /// </summary>
        /// <param name="hcmType"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static bool ShowPhaseMessage(string hcmType, SynSignal currentNode)
        {
            // The time plan is fetched before the approval check. It is used only when phases have
            // to be compared.
            SynTimePlan mTimePlan = (SynTimePlan)currentNode.GetTimePlan();
            bool userApproval = false;
            switch (hcmType)
            {
                case "HCM 2010":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    break;
                case "HCM 6th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    break;
                case "HCM 7th Edition":
                    userApproval = ((CoreNode)currentNode).nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
                    break;
            }
            // A stored approval means the pedestrian interval check is skipped on every later run
            // for this edition.
            if (userApproval)
            {
                return true;
            }

            //Check the thru phases (2,4,6,8)
            for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
            {
                if (IsThruMovement(currentPhaseIndex))
                {
                    SynPhase currentPhase = null;
                    CoreLaneGroup currentLaneGroup = null;
                    switch (hcmType)
                    {
                        case "HCM 2010":
                            if (!HCM2010_SignalSupportParseData.DoesCurrentLaneGroupExist(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, currentPhaseIndex, true))
                            {
                                // Inside the switch, continue moves on to the next phase index of
                                // the for loop. It skips phases whose lane group is absent.
                                continue;
                            }
                            currentLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, currentPhaseIndex, true);
                            if (currentLaneGroup == null)
                            {
                                continue;
                            }
                            // The parser's local approach index selects the approach, and its
                            // mApproachId is what GetCurrentPhase looks up in currentNode.
                            currentPhase = GetCurrentPhase(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData.HCM2010_localApproaches[HCM2010_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId,
                                    currentLaneGroup.mLaneGroupDirection, mTimePlan, currentNode);
                            break;
                        case "HCM 6th Edition":
                            if (!SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, currentPhaseIndex, true))
                            {
                                continue;
                            }
                            currentLaneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, currentPhaseIndex, true);
                            if (currentLaneGroup == null)
                            {
                                continue;
                            }
                            currentPhase = GetCurrentPhase(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData.HCM6th_localApproaches[SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId,
                                currentLaneGroup.mLaneGroupDirection, mTimePlan, currentNode);
                            break;
                        case "HCM 7th Edition":
                            if (!HCM7th_SignalSupportParseData.DoesCurrentLaneGroupExist(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, currentPhaseIndex, true))
                            {
                                continue;
                            }
                            currentLaneGroup = HCM7th_SignalSupportParseData.GetCurrentLaneGroup(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, currentPhaseIndex, true);
                            if (currentLaneGroup == null)
                            {
                                continue;
                            }
                            currentPhase = GetCurrentPhase(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData.HCM7th_localApproaches[HCM7th_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)].mApproachId,
                                currentLaneGroup.mLaneGroupDirection, mTimePlan, currentNode);
                            break;
                    }

                    //Compare the max green for through checks
                    if (currentPhase != null)
                    {
                        // A non-pedestrian phase keeps an interval of 0. Max green is never below
                        // 0 and the test below is strict, so such a phase never prompts.
                        float phaseWalkPlusFlashTime = 0;
                        if (currentPhase.mIsPedestrianPhase)
                        {
                            // Walk plus flashing don't walk, in steps, scaled by SIM_TIME_STEP.
                            // For example, walk 70 and flash 120 give 190 × SIM_TIME_STEP.
                            phaseWalkPlusFlashTime = (float)((currentPhase.mWalkTime + currentPhase.mFlashDontWalkTime) * GrapHelpUnitUnit.SIM_TIME_STEP);
                        }
                        // The first through phase whose pedestrian interval exceeds its max green
                        // prompts once, and that answer is returned. Remaining phases go unchecked
                        // in that call.
                        if (phaseWalkPlusFlashTime > GetCurrentPhaseMaxGreen(currentPhase))
                        {
                            //Displaying message and setting up flags associated with approvals
                            bool isApprovedByUser = MessageBox.Show("Pedestrian interval has to be less than phase max green. Press OK to reduce pedestrian interval to phase max green, Cancel to review.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
                            switch (hcmType)
                            {
                                case "HCM 2010":
                                    currentNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = isApprovedByUser;
                                    break;
                                case "HCM 6th Edition":
                                    currentNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = isApprovedByUser;
                                    break;
                                case "HCM 7th Edition":
                                    currentNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = isApprovedByUser;
                                    break;
                            }
                            return isApprovedByUser;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method identifies if currentPhaseIndex corresponds to a thru movements.
        /// </summary>
        /// <param name="currentPhaseIndex"></param>
        /// <returns></returns>
        private static bool IsThruMovement(int currentPhaseIndex)
        {
            // Even phase indices count as through movements. Zero and negative even values would
            // also pass, but callers only pass 1 to 8.
            if (currentPhaseIndex % 2 == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method returns the max green of the current phase passed to this method. 
        /// This takes into account yellow times and all red times.
        /// </summary>
        /// <param name="currentPhase"></param>
        /// <returns></returns>
        private static float GetCurrentPhaseMaxGreen(SynPhase currentPhase)
        {
            // A null phase yields 0.
            float maxGreen = 0;
            if (currentPhase == null)
            {
                return maxGreen;
            }
            // Max split less yellow and all-red, in steps, then scaled. For example, a split of
            // 300 with yellow 40 and all-red 20 gives 240 × SIM_TIME_STEP. A negative result is
            // clamped to 0.
            maxGreen = (float)((currentPhase.fmaxSplit - currentPhase.mPhaseYellowTime - currentPhase.mPhaseAllRedtime) * GrapHelpUnitUnit.SIM_TIME_STEP);
            if (maxGreen < 0)
            {
                maxGreen = 0;
            }
            return maxGreen;
        }

        /// <summary>
        /// This methods return the current phase as per the parameters passed to this method.
        /// </summary>
        /// <param name="currentApproachIndex"></param>
        /// <param name="currentPhaseDirection"></param>
        /// <param name="currentTimePlan"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static SynPhase GetCurrentPhase(int currentApproachIndex, DirectionEnum currentPhaseDirection, SynTimePlan currentTimePlan, SynSignal currentNode)
        {
            // Returns null when the approach is absent, when it has no lane group in that
            // direction, or when no prime phase with an existing lane group is found.
            SynPhase currentPhase = null;
            bool bLaneGroupExists = false;
            int currentPhaseIndex = 0;
            SynLaneGroup primeLaneGroup = null;
            // These locals exist only so GetPrimePhaseId has buffers to fill. Nothing it writes
            // besides bLaneGroupExists is used afterwards.
            int[,] overlapArray = new int[2, ArrayIndexEnum.MaxMvmts.Get()];
            SIM_ProtPermPhaseType phaseType = (SIM_ProtPermPhaseType)0;

            if (currentNode.mApproachs[currentApproachIndex] == null)
            {
                return currentPhase;
            }
            // The (byte) cast keeps the low 8 bits of the direction value before it is used as the
            // lngrps index.
            if (currentNode.mApproachs[currentApproachIndex].lngrps[(int)(byte)currentPhaseDirection] == null)
            {
                return currentPhase;
            }
            currentPhaseIndex = currentNode.GetPrimePhaseId(currentApproachIndex, currentPhaseDirection, ref primeLaneGroup, ref overlapArray, ref phaseType, ref bLaneGroupExists);
            // A phase index of zero or less means there is no prime phase, so null is returned.
            if (bLaneGroupExists && currentPhaseIndex > 0)
            {
                currentPhase = (SynPhase)currentTimePlan.GetCPhaseObject(currentPhaseIndex);
            }
            return currentPhase;
        }
    }
}
