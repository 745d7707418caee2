/*
 * Fills the per-movement approach inputs of an HCM 6th signal input record from lane-group data.
 * GetApproachCharacteristics walks indices 1 to 18 and resolves each through
 * GetApproachCharacteristicsCurrentLaneGroup with the flag off. For each non-null group it writes
 * received lanes, bay length, parking presence, parking maneuvers, bus-stop rate and detector
 * length into row 1 of the parameters arrays. The private helpers each turn a lane group and an
 * index into one value, returning 0 or an empty string when data is missing. The detector helper
 * may borrow a neighbouring lane group found by the last helper.
 */
using System;

namespace HCM6thSignalSupport_ReadApproachCharacteristics
{
    public class SignalHCM6thSupportApproachCharacteristics
    {
        /// <summary>
        /// Results go out only through the ref parameter, and the returned string is always empty.
        /// Indices whose lane group is null leave their array cells untouched.
        /// </summary>
        public static string GetApproachCharacteristics(SynNodeSUnit.TSSignal currentNode, ref HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            string mess = string.Empty;
            for (int localIndex = 1; localIndex <= 18; localIndex++)
            {
                SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = HCM6thSignalSupport_ReadApproachCharacteristics.HCM6thSignalSupport_ReadApproachCharacteristicsUnit
                    .GetApproachCharacteristicsCurrentLaneGroup(localIndex, false);

                if (null != currentLaneGroup)
                {
                    parameters.IntReceivedLanesN[1, localIndex] = GetReceivedLanes(currentLaneGroup, localIndex);
                    parameters.IntBayLengthN[1, localIndex] = GetBayLength(currentLaneGroup, localIndex, HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.IsMetric(currentNode));
                    // Parking presence is stored only when the helper returns text, so for a
                    // through group the cell keeps whatever value it already held.
                    mess = GetCurrentLaneGroupParkingPresence(currentLaneGroup);
                    if (mess.Length > 0)
                    {
                        parameters.IntParkingPresenceN[1, localIndex] = mess;
                    }
                    parameters.IntParkingManeuversN[1, localIndex] = currentLaneGroup.laneGroupScenario.mParkingNumber;
                    parameters.IntBusStopRateN[1, localIndex] = currentLaneGroup.laneGroupScenario.mBusStops;
                    parameters.IntDetectorLengthN[1, localIndex] = GetDetectorLength(currentLaneGroup, localIndex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives "Yes" or "No" from mIsParking for groups that are not LN_THRU. A null group or a
        /// through group gives an empty string, which the caller treats as "leave unchanged".
        /// </summary>
        private static string GetCurrentLaneGroupParkingPresence(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            string returnValue = string.Empty;

            if (null == currentLaneGroup)
            {
                return returnValue;
            }
            if (currentLaneGroup.mLaneGroupDirection == GrapHelpUnit.DirectionEnum.LN_THRU)
            {
                return returnValue;
            }
            if (currentLaneGroup.laneGroupScenario.mIsParking)
            {
                returnValue = "Yes";
            }
            else
            {
                returnValue = "No";
            }

            return returnValue;
        }

        private static int GetReceivedLanes(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (null == currentLaneGroup)
            {
                return 0;
            }
            // Only even indices from 2 to 8 return mReceivingLanes. Odd indices and anything above
            // 8, such as 12, give 0.
            if (currentIndex % 2 != 0)
            {
                return 0;
            }
            if (currentIndex > 8
                ||
                    currentIndex < 1)
            {
                return 0;
            }

            return currentLaneGroup.mReceivingLanes;
        }

        /// <summary>
        /// Reads the bay segment length of the approach that owns currentIndex. Indices 1 to 8 use
        /// left storage when odd and through storage when even, and every other index uses right
        /// storage.
        /// </summary>
        private static float GetBayLength(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
        {
            float returnValue = 0.0f;

            if (null == currentLaneGroup)
            {
                return 0.0f;
            }
            // A group with no lanes gets bay length 0 without touching its approach.
            if (currentLaneGroup.mLaneGroupLanesNumber < 1)
            {
                return 0.0f;
            }

            Int32 localIndex = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentIndex);

            // An index with no local approach returns 0 here, so the approaches array is never
            // indexed with NOT_DEFINED.
            if (localIndex == HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED)
            {
                return 0.0f;
            }

            if (currentIndex <= 8 && currentIndex > 0)
            {
                if (currentIndex % 2 != 0)
                {
                    // Each storage type is updated just before its slot is read, and the slot
                    // matches the type: left reads element 1, through element 2 and right element
                    // 3.
                    HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].DoHCM6thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_LEFT);
                    returnValue = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].mHCM6thBaySegmentLength[1]);
                }
                else
                {
                    HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].DoHCM6thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_THRU);
                    returnValue = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].mHCM6thBaySegmentLength[2]);
                }
            }
            else
            {
                HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].DoHCM6thUpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_RIGHT);
                returnValue = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[localIndex].mHCM6thBaySegmentLength[3]);
            }

            return returnValue;
        }

        /// <summary>
        /// When the group has no lanes, its detector data is taken from the neighbouring group it
        /// shares lanes with. The result is 0 if neither group exists or the chosen group reports
        /// no detectors.
        /// </summary>
        private static float GetDetectorLength(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroupToChange = currentLaneGroup;

            if (null == currentLaneGroupToChange)
            {
                return 0.0f;
            }
            if (currentLaneGroupToChange.mLaneGroupLanesNumber < 1)
            {
                currentLaneGroupToChange = GetNeightborCurrentLaneGroupIsSharedWith(currentIndex);
            }

            if (null == currentLaneGroupToChange)
            {
                return 0.0f;
            }
            if (currentLaneGroupToChange.mDetectsNumber <= 0)
            {
                return 0.0f;
            }

            return (float)currentLaneGroupToChange.mLeadingDetectorPositionPlusSize;
        }

        private static SynchroStudio.Models.V12.Core.TCLaneGroup GetNeightborCurrentLaneGroupIsSharedWith(int currentIndex)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup returnValue = null;
            int dualIndex = 0;

            // Through indices, meaning even values up to 8, have no neighbour, so null is returned
            // at once.
            if (currentIndex <= 8
                &&
                currentIndex % 2 == 0)
            {
                return returnValue;
            }

            switch (currentIndex)
            {
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT:
                    {
                        // For example, index 1 gives (1+5)%8 = 6, and index 3 gives 8%8 = 0, which
                        // is turned into 8. If that index has no lane group, the same index plus
                        // 10 is tried, so 6 becomes 16.
                        dualIndex = (currentIndex + 5) % 8;
                        if (dualIndex == 0)
                        {
                            dualIndex = 8;
                        }
                        returnValue = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(dualIndex, false);
                        if (null == returnValue)
                        {
                            dualIndex += 10;
                            returnValue = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(dualIndex, false);
                        }
                        break;
                    }
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT:
                case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT:
                    {
                        // Subtracting 10 maps a right index to a base index, for example 12 to 2.
                        // If that group is missing or has no lanes, (2+3)%8 = 5 is tried instead.
                        // Index 15 gives 5 and then (5+3)%8 = 0, which becomes 8.
                        dualIndex = currentIndex - 10;
                        returnValue = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(dualIndex, false);
                        if (null == returnValue
                            ||
                            returnValue.mLaneGroupLanesNumber <= 0) //Let us recompute
                        {
                            dualIndex = (dualIndex + 3) % 8;
                            if (dualIndex == 0)
                            {
                                dualIndex = 8;
                            }
                            returnValue = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(dualIndex, false);
                        }
                        break;
                    }
            }

            return returnValue;
        }

    }
}
