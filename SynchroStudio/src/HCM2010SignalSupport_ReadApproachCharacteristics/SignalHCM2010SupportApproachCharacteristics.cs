/*
 * Copies per-lane-group approach data for one signal into the HCM input structure, which is
 * changed in place. GetApproachCharacteristics walks lane-group slots 1 to 18. For each group it
 * finds, it fills received lanes, bay length, parking text, parking maneuvers, bus stops and
 * detector length at positions derived from the slot number. Bay length reads the shared
 * HCM2010_localApproaches table after asking that approach to update its bay length. Detector
 * length may borrow a neighbouring lane group when the current one has no lanes. The returned
 * string is always empty.
 */
using SynchroStudio.Models.V12.Core;
using HCM2010;
using System;
using System.Linq;
using HCM2010SignalSupport_ParseData;
using HCM2010SignalSupport_ReadApproachCharacteristics;
using HCM2010SignalSupport;

namespace HCM2010SignalSupport_ReadApproachCharacteristics
{
    public class SignalHCM2010SupportApproachCharacteristics
    {
        public SignalHCM2010SupportApproachCharacteristics()
        {

        }

        /// <summary>
        /// Numeric fields use index 19 + x, so slot 1 writes element 20 and slot 18 writes element
        /// 37. Parking text for slot x starts at 1900 + x * 100, so slot 1 starts at 2000 and each
        /// later slot starts 100 further on. A slot whose lookup returns null leaves all of its
        /// entries untouched.
        /// </summary>
        public static string GetApproachCharacteristics(SynNodeSUnit.TSSignal currentNode, ref T_HCM_SIGNAL_IN parameters)
        {
            string intParking = string.Empty;
            TCLaneGroup currentLaneGroup;

            for (int x = 1; x <= 18; ++x)
            {
                currentLaneGroup = HCM2010SignalSupport_ReadApproachCharacteristicsUnit.GetApproachCharacteristicsCurrentLaneGroup(x, false);
                if (currentLaneGroup != null)
                {
                    parameters.IntReceivedLanesN[19 + x] = GetReceivedLanes(currentLaneGroup, x);
                    parameters.IntBayLengthN[19 + x] = GetBayLength(currentLaneGroup, x, SignalHCM2010SupportParseData.IsMetric(currentNode));
                    intParking = GetCurrentLaneGroupParkingPresence(currentLaneGroup);
                    // Null and through lane groups yield an empty string, so nothing is copied for
                    // them. Otherwise the characters of "Yes" or "No" are cast to sbyte and copied
                    // without a terminator.
                    if (intParking.Length > 0)
                        Array.Copy(intParking.ToCharArray().Select(c => (sbyte)c).ToArray(), 0, parameters.IntParkingPresenceN, 1900 + (x * 100), intParking.Length);
                    parameters.IntParkingManeuversN[19 + x] = currentLaneGroup.laneGroupScenario.mParkingNumber;
                    parameters.IntBusStopRateN[19 + x] = currentLaneGroup.laneGroupScenario.mBusStops;
                    parameters.IntDetectorLengthN[19 + x] = GetDetectorLength(currentLaneGroup, x);
                }
            }
            return string.Empty;
        }

        private static string GetCurrentLaneGroupParkingPresence(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            string parkingPresence = string.Empty;
            if (currentLaneGroup == null)
                return parkingPresence;

            if (currentLaneGroup.mLaneGroupDirection == GrapHelpUnit.DirectionEnum.LN_THRU)
                return parkingPresence;

            if (currentLaneGroup.laneGroupScenario.mIsParking)
                parkingPresence = "Yes";
            else
                parkingPresence = "No";
            return parkingPresence;
        }

        /// <summary>
        /// Only slots 2, 4, 6 and 8 report the receiving lane count. Odd slots and slots above 8
        /// return 0, so slot 12 gives 0 even when its group has receiving lanes.
        /// </summary>
        private static int GetReceivedLanes(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
                return 0;

            if(currentIndex % 2 != 0)
                return 0;

            if (currentIndex > 8 || currentIndex < 1)
                return 0;

            return currentLaneGroup.mReceivingLanes;
        }

        /// <summary>
        /// Returns 0 for a missing or lane-less group, or when LookupLocalApproachIndex yields
        /// NOT_DEFINED. Otherwise the slot chooses the storage type and the element of
        /// mHCM2010BaySegmentLength. Odd slots 1 to 7 use left storage and element 1, even slots 2
        /// to 8 use through storage and element 2, and every slot outside 1 to 8 uses right storage
        /// and element 3. DoHCM2010UpdateBayLength is called with that storage type before the
        /// element is read through OverridableToInt.
        /// </summary>
        private static float GetBayLength(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
        {
            float retVal = 0;

            if (currentLaneGroup == null)
                return 0;

            if(currentLaneGroup.mLaneGroupLanesNumber < 1)
                return 0;

            int processedIndex = SignalHCM2010SupportParseData.LookupLocalApproachIndex(currentIndex);
            if (processedIndex == HCM2010SignalSupportUnit.NOT_DEFINED)
                return 0;

            if (currentIndex <= 8 && currentIndex > 0)
            {
                if (currentIndex % 2 != 0)
                {
                    HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].DoHCM2010UpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_LEFT);
                    retVal = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].mHCM2010BaySegmentLength[1]);
                }
                else
                {
                    HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].DoHCM2010UpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_THRU);
                    retVal = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].mHCM2010BaySegmentLength[2]);
                }
            }
            else
            {
                HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].DoHCM2010UpdateBayLength(GrapHelpUnit.SIM_StorageType.STORAGE_RIGHT);
                retVal = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM2010SignalSupportUnit.HCM2010_localApproaches[processedIndex].mHCM2010BaySegmentLength[3]);
            }

            return retVal;
        }

        /// <summary>
        /// A group with no lanes is replaced by the one GetNeightborCurrentLaneGroupIsSharedWith
        /// returns. The result is 0 when no group is found or the chosen group has no detectors;
        /// otherwise it is mLeadingDetectorPositionPlusSize.
        /// </summary>
        private static float GetDetectorLength(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, int currentIndex)
        {
            if (currentLaneGroup == null)
                return 0;

            if(currentLaneGroup.mLaneGroupLanesNumber < 1)
                currentLaneGroup = GetNeightborCurrentLaneGroupIsSharedWith(currentIndex);

            if (currentLaneGroup == null)
                return 0;

            if (currentLaneGroup.mDetectsNumber <= 0)
                return 0;
            return currentLaneGroup.mLeadingDetectorPositionPlusSize;
        }

        private static SynchroStudio.Models.V12.Core.TCLaneGroup GetNeightborCurrentLaneGroupIsSharedWith(int currentIndex)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = null;
            int sharedLaneGroupIndex = 0;

            if (currentIndex <= 8 && currentIndex % 2 == 0)
                return currentLaneGroup;
            // These lookups use SignalHCM2010SupportParseData.GetCurrentLaneGroup rather than the
            // main loop's lookup. Odd slots map to (slot + 5) % 8, with 0 read as 8: 1 gives 6, 3
            // gives 8, 5 gives 2 and 7 gives 4. If that lookup is null, the slot 10 higher (16,
            // 18, 12 or 14) is tried. Even slots up to 8 and unlisted slots return null.
            if (currentIndex == 1 || currentIndex == 3 || currentIndex == 5 || currentIndex == 7)
            {
                sharedLaneGroupIndex = (currentIndex + 5) % 8;
                if (sharedLaneGroupIndex == 0)
                    sharedLaneGroupIndex = 8;
                currentLaneGroup = SignalHCM2010SupportParseData.GetCurrentLaneGroup(sharedLaneGroupIndex, false);
                if (currentLaneGroup == null)
                {
                    sharedLaneGroupIndex = sharedLaneGroupIndex + 10;
                    currentLaneGroup = SignalHCM2010SupportParseData.GetCurrentLaneGroup(sharedLaneGroupIndex, false);
                }
            }
            else if (currentIndex == 12 || currentIndex == 14 || currentIndex == 16 || currentIndex == 18)
            {
                // Slots 12 to 18 first try the slot 10 lower and keep it only when it has lanes.
                // Otherwise they fall back to (that slot + 3) % 8, so 2 gives 5, 4 gives 7, 6
                // gives 1 and 8 gives 3. That group is returned even if it is null or lane-less.
                sharedLaneGroupIndex = currentIndex - 10;
                currentLaneGroup = SignalHCM2010SupportParseData.GetCurrentLaneGroup(sharedLaneGroupIndex, false);
                if (currentLaneGroup != null && currentLaneGroup.mLaneGroupLanesNumber > 0)
                    return currentLaneGroup;
                sharedLaneGroupIndex = (sharedLaneGroupIndex + 3) % 8;
                if (sharedLaneGroupIndex == 0)
                    sharedLaneGroupIndex = 8;
                currentLaneGroup = SignalHCM2010SupportParseData.GetCurrentLaneGroup(sharedLaneGroupIndex, false);
            }

            return currentLaneGroup;
        }
    }
}
