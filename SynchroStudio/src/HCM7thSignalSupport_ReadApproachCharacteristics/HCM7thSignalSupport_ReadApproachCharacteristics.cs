using Synchro;
using SynchroStudio.Models.V12.Core;
using System.Linq;
using HCM7thSignalSupport_ParseData;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static HCM7thSignalSupport.HCM7thSignalSupportUnit;
using static HCM7thSignalSupport_ReadGeneralInputs.SignalHCM7thSupportGeneralInputs;
using static HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData;


namespace HCM7thSignalSupport_ReadApproachCharacteristics
{
    /// <summary>
    /// This class handles all the data input seen in the  'Approach Characteristics' Dialog. 
    /// It fills the HCM 7th approach parameters from the lane groups of the current signal.
    /// </summary>
    public class SignalHCM7thSupportApproachCharacteristics
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SignalHCM7thSupportApproachCharacteristics()
        {
           
        }

        /// <summary>
        /// Gets the approach characteristics.
        /// </summary>
        /// <param name="currentNode">The current node.</param>
        /// <param name="parameters">The HCM 7th signal input parameters to fill.</param>
        /// <returns></returns>
        public static string GetApproachCharacteristics(SynNodeSUnit.TSSignal currentNode,ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            // Fills the approach arrays for each phase index the loop visits. Indices with no lane
            // group leave their entries untouched. The return value is always an empty string.
            string currentParkingValue = string.Empty;
            // This covers left and thru indices 1 to 8 and right indices 12, 14, 16 and 18. The
            // lane group lookup gives null for 9 to 11, 13, 15 and 17, so the null check skips
            // those.
            int totalApproaches = 18;

            for (int currentPhaseIndex = SIM_Unit_snapshot.I_ONE; currentPhaseIndex <= totalApproaches; currentPhaseIndex++)
            {
                /*INDEX 0 is NOT USED. SO DO NOT CHECK THE SPECIFIC INDEX */
                TCLaneGroup currentLaneGroup = HCM7thSignalSupport_ReadApproachCharacteristicsUnit.GetApproachCharacteristicsCurrentLaneGroup(currentPhaseIndex, false);
                if (currentLaneGroup != null)
                {

                    /* Menu Input Dialog: "Approach Characteristics - Received Lanes" */
                    parameters.IntReceivedLanesN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = SignalHCM7thSupportApproachCharacteristics.GetReceivedLanes(currentLaneGroup, currentPhaseIndex);

                    /* Menu Input Dialog: "Approach Characteristics - BAY LENGTH" */
                    parameters.IntBayLengthN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = SignalHCM7thSupportApproachCharacteristics.GetBayLength(currentLaneGroup, currentPhaseIndex, SignalHCM7thSupportParseData.IsMetric(currentNode));

                    /* Menu Input Dialog: "Approach Characteristics - PARKING PRESENCE" */
                    currentParkingValue = SignalHCM7thSupportApproachCharacteristics.GetCurrentLaneGroupParkingPresence(currentLaneGroup);
                    // Thru lane groups give an empty string, so their parking presence entry keeps
                    // its previous value. Parking maneuvers below are still written for them.
                    if (currentParkingValue.Length > SIM_Unit_snapshot.I_ZERO)
                    {
                        parameters.IntParkingPresenceN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = currentParkingValue;
                    }

                    /* Menu Input Dialog: "Approach Characteristics - PARKING MANEUVERS" */
                    parameters.IntParkingManeuversN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = currentLaneGroup.laneGroupScenario.mParkingNumber;

                    /* Menu Input Dialog: "Approach Characteristics - BUS-STOP Rate N4" */
                    parameters.IntBusStopRateN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = currentLaneGroup.laneGroupScenario.mBusStops;

                    /* Menu Input Dialog: 'Detector Characteristics - DETECTOR LENGTH' */
                    parameters.IntDetectorLengthN[SIM_Unit_snapshot.I_YES, currentPhaseIndex] = SignalHCM7thSupportApproachCharacteristics.GetDetectorLength(currentLaneGroup, currentPhaseIndex);
                                      
                }
            }
            return string.Empty;
        }

        #region GetApproachCharacteristics_LaneGroupSpecific
        /// <summary>
        /// Gets the current lane group parking presence.
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group.</param>
        /// <returns>a string yes or no</returns>
        private static string GetCurrentLaneGroupParkingPresence(TCLaneGroup currentLaneGroup)
        {
            string valueString = string.Empty;
            if (currentLaneGroup == null)
            {
                return valueString;
            }
            // Thru lane groups carry no parking presence value, and the caller treats an empty
            // string as nothing to write.
            if (currentLaneGroup.mLaneGroupDirection == GrapHelpUnit.DirectionEnum.LN_THRU)
            {
                return valueString;
            }                   
            if(currentLaneGroup.laneGroupScenario.mIsParking)
            {
                valueString = "Yes";
            }
            else
            {
                valueString = "No";
            }
            return valueString;
        }

        /// <summary>
        /// Gets the received lanes.
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group.</param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        private static int GetReceivedLanes(TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
            {
                return HCM7th_ZERO;
            }
            /* only shared left turn lane group have receiving fields */
            if (currentIndex % SIM_Unit_snapshot.I_TWO != SIM_Unit_snapshot.I_ZERO)
            {
                return HCM7th_ZERO;
            }
            // Even right-turn indices such as 12 are rejected here, so they also get zero.
            if ((currentIndex > 8) || (currentIndex < HCM7th_ONE))
            {
                return HCM7th_ZERO;
            }

            return currentLaneGroup.mReceivingLanes;
        }


        /// <summary>
        /// Gets the length of the bay.
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group.</param>
        /// <param name="currentIndex"></param>
        /// <param name="isMetric"></param>
        /// <returns></returns>
        private static float GetBayLength(TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
        {
            float storageBayLength = HCM7th_ZERO;
            if (currentLaneGroup == null)
            {
                return HCM7th_ZERO;
            }

            // A lane group with no lanes gets zero bay length. Unlike the detector length, no
            // neighbor lane group is borrowed.
            if (currentLaneGroup.mLaneGroupLanesNumber < SIM_Unit_snapshot.I_ONE)
            {
                return HCM7th_ZERO;
            }
            int index = SignalHCM7thSupportParseData.LookupLocalApproachIndex(currentIndex);
            // Only an index mapped to a local approach can select an entry in
            // HCM7th_localApproaches.
            if (index == HCM7th_NOT_DEFINED)
            {
                return HCM7th_ZERO;
            }

            //bay length (N1 = 1, N2 = 2, N4 = 4)
            if ((currentIndex <= 8) && (currentIndex > HCM7th_ZERO))
            {
                //left turn
                if (currentIndex % SIM_Unit_snapshot.I_TWO != SIM_Unit_snapshot.I_ZERO)
                {
                    // Odd indices 1 to 7 use left storage and slot 1. Each branch runs the update
                    // for one storage type before reading that type's slot, so change the type and
                    // the slot together.
                    HCM7th_localApproaches[index].DoHCM7thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_LEFT);
                    storageBayLength = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM7th_localApproaches[index].mHCM7thBaySegmentLength[1]);                    
                }
                else
                {
                    HCM7th_localApproaches[index].DoHCM7thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_THRU);
                    storageBayLength = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM7th_localApproaches[index].mHCM7thBaySegmentLength[2]);
                }
            }
            else
            {
                // Indices above 8, which from the caller means only 12 to 18, use right storage
                // and slot 3.
                HCM7th_localApproaches[index].DoHCM7thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_RIGHT);
                storageBayLength = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM7th_localApproaches[index].mHCM7thBaySegmentLength[3]);
            }  

            return storageBayLength;
        }
        
        /// <summary>
        /// Gets the length of the detector.
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group.</param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        private static float GetDetectorLength(TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
            {
                return HCM7th_ZERO;
            }
            // A lane group with no lanes takes the detector length of the lane group it shares
            // with. That lookup can return null.
            if (currentLaneGroup.mLaneGroupLanesNumber < SIM_Unit_snapshot.I_ONE)
            {
                currentLaneGroup = GetNeightborCurrentLaneGroupIsSharedWith(currentIndex);
            }
            if (currentLaneGroup == null)
            {
                return HCM7th_ZERO;
            }
            // Zero detectors means zero detector length, even when a neighbor lane group was
            // substituted.
            if (currentLaneGroup.mDetectsNumber <= SIM_Unit_snapshot.I_ZERO)
            {
                return HCM7th_ZERO;
            }
            return currentLaneGroup.mLeadingDetectorPositionPlusSize;
        }        
        
        /// <summary>
        /// Gets the neightbor current lane group is shared with.
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        private static TCLaneGroup GetNeightborCurrentLaneGroupIsSharedWith(int currentIndex)
        {
            TCLaneGroup currentLaneGroup = null;
            int index = 0;
            // Even indices 2 to 8 have no neighbor to share with.
            if (currentIndex <= 8 && currentIndex % 2 == 0)
            {
                return currentLaneGroup;
            }
            switch(currentIndex)
            {
                case 1: 
                case 3:
                case 5:
                case 7:
                    // Worked mapping: 1 to 6, 3 to 8 (8 % 8 is 0, which is replaced by 8), 5 to 2,
                    // and 7 to 4.
                    index = (currentIndex + 5) % 8;
                    if (index == 0)
                    {
                        index = 8;
                    }
                    currentLaneGroup = HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.GetCurrentLaneGroup(index, false);
                    if (currentLaneGroup == null)
                    {
                        // When that thru group is missing, its right index is tried instead: 16,
                        // 18, 12 or 14. This result is returned without a lane count check.
                        index = index + 10;
                        currentLaneGroup = HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.GetCurrentLaneGroup(index, false);
                    }
                    break;
                default:
                    switch(currentIndex)
                    {
                        case 12:
                        case 14:
                        case 16:
                        case 18:
                            // Maps 12 to 2, 14 to 4, 16 to 6 and 18 to 8. That group is used only
                            // if it has at least one lane.
                            index = currentIndex - 10;
                            currentLaneGroup = HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.GetCurrentLaneGroup(index, false);
                            if(currentLaneGroup != null && currentLaneGroup.mLaneGroupLanesNumber > 0)
                            {
                                return currentLaneGroup;
                            }
                            // Otherwise a left index is used: 2 to 5, 4 to 7, 6 to 1, and 8 to 3.
                            // It is returned even if it is null or has no lanes.
                            index = (index + 3) % 8;/* MAX_NUM_LOCAL_APPROACHES*/
                            if (index == 0)
                            {
                                index = 8;
                            }
                            currentLaneGroup = HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.GetCurrentLaneGroup(index, false);
                            break;
                        // Indices not listed, such as 9 or 11, have no neighbor and give null.
                        default:
                            break;
                    }
                    break;
            }
            return currentLaneGroup;
        }



        #endregion
    }
}
