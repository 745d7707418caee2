/*
 * Serializes a TCLaneGroup into a Newtonsoft JObject as one of the TJSONBaseClass converters.
 * ExportHeaderData writes flat scalar properties, taking some from the lane group itself and many
 * from its laneGroupScenario. ExportChildren writes the array-shaped data and five detector
 * records. Both overrides cast the incoming TBaseClass to TCLaneGroup and add to the same JObject,
 * so no key may be written twice across them, because JObject.Add throws when a property of that
 * name already exists. Property order in the output follows the order of the Add calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.JSON
{
	/// <summary>
	/// Keeps no fields; all behavior lives in the two overrides, and each call works only on the
	/// object and JObject it is handed.
	/// </summary>
	public class TJSONLaneGroupConverter: TJSONBaseClass
    {
		public TJSONLaneGroupConverter() : base()
		{
		}

        /// <summary>
        /// Writes the flat properties. The cast below throws InvalidCastException for any other
        /// TBaseClass subtype, and a null laneGroupScenario throws on the first scenario read,
        /// which leaves the JObject partly filled.
        /// </summary>
        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            // The base header goes in first, so its keys come earlier in the output; if the base
            // writes one of the names below, the later Add throws.
            base.ExportHeaderData(aObject, ref aJSONObject);

            TCLaneGroup vLaneGroup = (TCLaneGroup)aObject;
            aJSONObject.Add("mLaneGroupNodeId", new JValue(vLaneGroup.mLaneGroupNodeId));
            aJSONObject.Add("mLaneGroupApproachId", new JValue(vLaneGroup.mLaneGroupApproachId));
            // Direction is written as text, not as its number. The enum value is shifted down by
            // one to index SIM_DIRECTION_STRINGS, so value 1 reads element 0 and value 3 reads
            // element 2. A direction of 0 or below, or one past the array length, throws
            // IndexOutOfRangeException.
            aJSONObject.Add("mLaneGroupDirection", new JValue(GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)vLaneGroup.mLaneGroupDirection - 1]));
            aJSONObject.Add("mDestinationNodeId", new JValue(vLaneGroup.mDestinationNodeId));
            aJSONObject.Add("mDestinationApproachId", new JValue(vLaneGroup.mDestinationApproachId));
            // Keys starting with "scenarios.Selected()." are plain property names that happen to
            // contain dots and parentheses, not paths. A JSON reader must look them up by the
            // exact literal string. Their values come from laneGroupScenario, not from the lane
            // group itself.
            aJSONObject.Add("scenarios.Selected().mLaneGroupVolume", new JValue(vLaneGroup.laneGroupScenario.mLaneGroupVolume));
            aJSONObject.Add("scenarios.Selected().mBusStops", new JValue(vLaneGroup.laneGroupScenario.mBusStops));
            aJSONObject.Add("scenarios.Selected().mLaneGroupConflictPeds", new JValue(vLaneGroup.laneGroupScenario.mLaneGroupConflictPeds));
            aJSONObject.Add("scenarios.Selected().mIsParking", new JValue(vLaneGroup.laneGroupScenario.mIsParking));
            aJSONObject.Add("scenarios.Selected().mParkingNumber", new JValue(vLaneGroup.laneGroupScenario.mParkingNumber));
            aJSONObject.Add("scenarios.Selected().mHeavyVehicles", new JValue(vLaneGroup.laneGroupScenario.mHeavyVehicles));
            aJSONObject.Add("scenarios.Selected().mPHFAdjustedVol", new JValue(vLaneGroup.laneGroupScenario.mPHFAdjustedVol));
            aJSONObject.Add("scenarios.Selected().mLGConflictingBicycles", new JValue(vLaneGroup.laneGroupScenario.mLGConflictingBicycles));
            aJSONObject.Add("mLaneGroupLanesNumber", new JValue(vLaneGroup.mLaneGroupLanesNumber));
            aJSONObject.Add("mLaneWidth", new JValue(vLaneGroup.mLaneWidth));
            aJSONObject.Add("mIsSharedBySettings", new JValue(vLaneGroup.mIsSharedBySettings));
            // The key does not match the field: the scenario's mIdealSatFlow is stored as
            // "mIdealFlow". Unlike the neighbouring scenario values, it has no
            // "scenarios.Selected()." prefix, so any reader must use the key exactly as written
            // here.
            aJSONObject.Add("mIdealFlow", new JValue(vLaneGroup.laneGroupScenario.mIdealSatFlow));
            aJSONObject.Add("mLeadingDetectorPositionPlusSize", new JValue(vLaneGroup.mLeadingDetectorPositionPlusSize));
            aJSONObject.Add("mTrailingDetectorPosition", new JValue(vLaneGroup.mTrailingDetectorPosition));
            aJSONObject.Add("scenarios.Selected().mTurnSpeed", new JValue(vLaneGroup.laneGroupScenario.mTurnSpeed));
            aJSONObject.Add("scenarios.Selected().mPeakHourFactor", new JValue(vLaneGroup.laneGroupScenario.mPeakHourFactor));
            aJSONObject.Add("scenarios.Selected().growthFactor", new JValue(vLaneGroup.laneGroupScenario.growthFactor));
            aJSONObject.Add("mLaneGroupDelay", new JValue(vLaneGroup.mLaneGroupDelay));
            aJSONObject.Add("stops", new JValue(vLaneGroup.stops));
            aJSONObject.Add("vehsCutoff", new JValue(vLaneGroup.vehsCutoff));
            aJSONObject.Add("scenarios.Selected().lostTime10", new JValue(vLaneGroup.laneGroupScenario.lostTime10));
            aJSONObject.Add("scenarios.Selected().mLGSwitchPhase", new JValue(vLaneGroup.laneGroupScenario.mLGSwitchPhase));
            aJSONObject.Add("mLaneUtilFactorOv", new JValue(vLaneGroup.mLaneUtilFactorOv));
            aJSONObject.Add("mFfRT1000", new JValue(vLaneGroup.mFfRT1000));
            aJSONObject.Add("FFRT1000Perm", new JValue(vLaneGroup.FFRT1000Perm));
            // For these wrapped values only the mDataAndFlag member is written, not the wrapper
            // object. The same holds for FTC, FTF, FPercShared and the RTOR, blockage and
            // work-zone values further down.
            aJSONObject.Add("mSatFlowRateProt", new JValue(vLaneGroup.laneGroupScenario.FSatFlowRateProt.mDataAndFlag));
            aJSONObject.Add("mSatFlowRatePerm", new JValue(vLaneGroup.laneGroupScenario.FSatFlowRatePerm.mDataAndFlag));
            aJSONObject.Add("mSatFlowRateRTOR", new JValue(vLaneGroup.mSatFlowRateRTOR));
            aJSONObject.Add("mFheadwayFact", new JValue(vLaneGroup.mFheadwayFact));
            aJSONObject.Add("scenarios.Selected().mLGTotalVolume", new JValue(vLaneGroup.laneGroupScenario.mLGTotalVolume));
            aJSONObject.Add("mNoRTOR", new JValue(vLaneGroup.mNoRTOR));
            aJSONObject.Add("cOldRightChannel", new JValue(vLaneGroup.cOldRightChannel));
            aJSONObject.Add("FRPB", new JValue(vLaneGroup.FRPB));
            aJSONObject.Add("FLPB", new JValue(vLaneGroup.FLPB));
            aJSONObject.Add("scenarios.Selected().FTC", new JValue(vLaneGroup.laneGroupScenario.FTC.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().FTF", new JValue(vLaneGroup.laneGroupScenario.FTF.mDataAndFlag));
            aJSONObject.Add("blockDelay", new JValue(vLaneGroup.blockDelay));
            aJSONObject.Add("mLaneGroupAlignment", new JValue(vLaneGroup.mLaneGroupAlignment));
            aJSONObject.Add("mEnterBlockedIntersection", new JValue(vLaneGroup.mEnterBlockedIntersection));
            // FPercShared is read from the scenario but keyed without the prefix, like mIdealFlow
            // above and iTIADevelopmentVolume below.
            aJSONObject.Add("FPercShared", new JValue(vLaneGroup.laneGroupScenario.FPercShared.mDataAndFlag));
            aJSONObject.Add("mDetectsNumber", new JValue(vLaneGroup.mDetectsNumber));
            aJSONObject.Add("DetectTemplate", new JValue(vLaneGroup.DetectTemplate));
            aJSONObject.Add("scenarios.Selected().mLostTimeAdjust", new JValue(vLaneGroup.laneGroupScenario.mLostTimeAdjust));
            aJSONObject.Add("mIsFlashingYellowArrow", new JValue(vLaneGroup.mIsFlashingYellowArrow));
            aJSONObject.Add("scenarios.Selected().mInitialQueue", new JValue(vLaneGroup.laneGroupScenario.mInitialQueue));
            aJSONObject.Add("scenarios.Selected().mHCMPlatoonRatioDiff", new JValue(vLaneGroup.laneGroupScenario.mHCMPlatoonRatioDiff));
            // The HCM2010 entries here, and the mHCM6th and mHCM7th blocks that follow, write
            // parallel sets of scenario fields under matching key names. Several values are
            // followed by a matching user-changed flag. Adding a field to one block and not the
            // others leaves the three sets out of step.
            aJSONObject.Add("scenarios.Selected().mHCM2010RTORVolume", new JValue(vLaneGroup.laneGroupScenario.mHCM2010RTORVolume.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM2010BlockageTimeOrPlatoonRatio", new JValue(vLaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM2010FlagDidUserChangeValue", new JValue(vLaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue));
            aJSONObject.Add("scenarios.Selected().mUpstreamFilteringFactor", new JValue(vLaneGroup.laneGroupScenario.mUpstreamFilteringFactor));
            aJSONObject.Add("scenarios.Selected().mStartUpLostTimeDiff", new JValue(vLaneGroup.laneGroupScenario.mStartUpLostTimeDiff));
            aJSONObject.Add("scenarios.Selected().mHCM2010RightTurnLaneInfluence", new JValue(vLaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence));
            aJSONObject.Add("scenarios.Selected().mHCM2010RightTurnLaneInfluence_DidUserChange", new JValue(vLaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence_DidUserChange));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_FollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedFollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway));
            // The mHCM6th block mirrors the HCM2010 one field for field and then appends
            // unsignalized-delay and work-zone entries at its end.
            aJSONObject.Add("scenarios.Selected().mHCM6thInitialQueue", new JValue(vLaneGroup.laneGroupScenario.mHCM6thInitialQueue));
            aJSONObject.Add("scenarios.Selected().mHCM6thPlatoonRatioDiff", new JValue(vLaneGroup.laneGroupScenario.mHCM6thPlatoonRatioDiff));
            aJSONObject.Add("scenarios.Selected().mHCM6thRTORVolume", new JValue(vLaneGroup.laneGroupScenario.mHCM6thRTORVolume.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM6thBlockageTimeOrPlatoonRatio", new JValue(vLaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM6thFlagDidUserChangeValue", new JValue(vLaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue));
            aJSONObject.Add("scenarios.Selected().mHCM6thUpstreamFilteringFactor", new JValue(vLaneGroup.laneGroupScenario.mHCM6thUpstreamFilteringFactor));
            aJSONObject.Add("scenarios.Selected().mHCM6thStartUpLostTimeDiff", new JValue(vLaneGroup.laneGroupScenario.mHCM6thStartUpLostTimeDiff));
            aJSONObject.Add("scenarios.Selected().mHCM6thRightTurnLaneInfluence", new JValue(vLaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence));
            aJSONObject.Add("scenarios.Selected().mHCM6thRightTurnLaneInfluence_DidUserChange", new JValue(vLaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence_DidUserChange));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_FollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedFollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thUnsigDelayChooseToInclude", new JValue(vLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude));
            aJSONObject.Add("scenarios.Selected().mHCM6thIntUnsigDelayN", new JValue(vLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN));
            aJSONObject.Add("scenarios.Selected().mHCM6thNumberOfLanesOpenDuringWorkZone", new JValue(vLaneGroup.laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone.mDataAndFlag));
            // Like mIdealFlow, this scenario value goes under an unprefixed key. It sits between
            // the 6th and 7th blocks, which only affects property order in the output.
            aJSONObject.Add("iTIADevelopmentVolume", new JValue(vLaneGroup.laneGroupScenario.iTIADevelopmentVolume));
            // The mHCM7th block repeats the mHCM6th list in the same order, including the
            // unsignalized-delay and work-zone entries.
            aJSONObject.Add("scenarios.Selected().mHCM7thInitialQueue", new JValue(vLaneGroup.laneGroupScenario.mHCM7thInitialQueue));
            aJSONObject.Add("scenarios.Selected().mHCM7thPlatoonRatioDiff", new JValue(vLaneGroup.laneGroupScenario.mHCM7thPlatoonRatioDiff));
            aJSONObject.Add("scenarios.Selected().mHCM7thRTORVolume", new JValue(vLaneGroup.laneGroupScenario.mHCM7thRTORVolume.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM7thBlockageTimeOrPlatoonRatio", new JValue(vLaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM7thFlagDidUserChangeValue", new JValue(vLaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue));
            aJSONObject.Add("scenarios.Selected().mHCM7thUpstreamFilteringFactor", new JValue(vLaneGroup.laneGroupScenario.mHCM7thUpstreamFilteringFactor));
            aJSONObject.Add("scenarios.Selected().mHCM7thStartUpLostTimeDiff", new JValue(vLaneGroup.laneGroupScenario.mHCM7thStartUpLostTimeDiff));
            aJSONObject.Add("scenarios.Selected().mHCM7thRightTurnLaneInfluence", new JValue(vLaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence));
            aJSONObject.Add("scenarios.Selected().mHCM7thRightTurnLaneInfluence_DidUserChange", new JValue(vLaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence_DidUserChange));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_CriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_UserChangedCriticalHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_CriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_UserChangedCriticalHeadwayStage1", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_CriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_UserChangedCriticalHeadwayStage2", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_FollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM7thTWSC_UserChangedFollowUpHeadway", new JValue(vLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM7thUnsigDelayChooseToInclude", new JValue(vLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude));
            aJSONObject.Add("scenarios.Selected().mHCM7thIntUnsigDelayN", new JValue(vLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN));
            // The work-zone lane count closes the header, again written as its mDataAndFlag member
            // only.
            aJSONObject.Add("scenarios.Selected().mHCM7thNumberOfLanesOpenDuringWorkZone", new JValue(vLaneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone.mDataAndFlag));
        }

        /// <summary>
        /// Writes the collection-valued fields. Each array is built into a fresh JArray and
        /// attached under its key only after its loop finishes. A throw part way through therefore
        /// leaves the earlier keys in place, but never a half-filled array under a key.
        /// </summary>
        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
            TCLaneGroup vLaneGroup;
	        int vCount = 0;

            JArray vArray = new JArray();
            JArray vSubArray = new JArray();
            DirectionEnum vDirectionEnum = DirectionEnum.LN_NONE;
            SIM_ProtPermPhaseType vPhaseTypeEnum = SIM_ProtPermPhaseType.SIM_PROTECTED;
            JObject vChildJObject = new JObject();

            // This is the same cast as in the header, so an object that is not a lane group throws
            // before anything is added.
            vLaneGroup = (TCLaneGroup)aObject;

            vArray = new JArray();
            // Walks the shared-volume array using the direction enum as the counter, from index
            // (int)LN_NONE up to the last element. With LN_NONE at 0 and a length of 4, elements
            // 0, 1, 2 and 3 are written in that order, and an empty array gives [].
            for (vDirectionEnum = DirectionEnum.LN_NONE; vDirectionEnum <= (DirectionEnum)(vLaneGroup.laneGroupScenario.mAssignedSharedVolumes.Length - 1); vDirectionEnum++)
            {
                vArray.Add(vLaneGroup.laneGroupScenario.mAssignedSharedVolumes[(int)vDirectionEnum]);
            }
            aJSONObject.Add("scenarios.Selected().mAssignedSharedVolumes", vArray);

            vArray = new JArray();
            // The bounds come from the array itself rather than from the enum, so the whole first
            // dimension is written whatever its lower bound; the enum only serves as the counter.
            for (vPhaseTypeEnum = (SIM_ProtPermPhaseType)vLaneGroup.mFfLT1000.GetLowerBound(0); vPhaseTypeEnum <= (SIM_ProtPermPhaseType)vLaneGroup.mFfLT1000.GetUpperBound(0); vPhaseTypeEnum++)
            {
                vArray.Add(vLaneGroup.mFfLT1000[(int)vPhaseTypeEnum]);
            }
            aJSONObject.Add("mFfLT1000", vArray);

            vArray = new JArray();
            // Rows start at SIM_PROTECTED and run to the first dimension's upper bound, and each
            // row becomes a nested four-element array. With SIM_PROTECTED at 0 and an upper bound
            // of 1, the output is two inner arrays, one for row 0 and one for row 1, each holding
            // columns 0 to 3.
            for (vPhaseTypeEnum = SIM_ProtPermPhaseType.SIM_PROTECTED; vPhaseTypeEnum <= (SIM_ProtPermPhaseType)vLaneGroup.laneGroupScenario.mControlPhaseIds.GetUpperBound(0); vPhaseTypeEnum++)
            {
                // A new sub-array is created for each row; reusing one would append every row's
                // ids into a single growing array.
                vSubArray = new JArray();
                // Only columns 0 to 3 are read. The second dimension must have at least four
                // columns or this throws, and any column past 3 is not written.
                vSubArray.Add(vLaneGroup.laneGroupScenario.mControlPhaseIds[(int)vPhaseTypeEnum, 0]);
                vSubArray.Add(vLaneGroup.laneGroupScenario.mControlPhaseIds[(int)vPhaseTypeEnum, 1]);
                vSubArray.Add(vLaneGroup.laneGroupScenario.mControlPhaseIds[(int)vPhaseTypeEnum, 2]);
                vSubArray.Add(vLaneGroup.laneGroupScenario.mControlPhaseIds[(int)vPhaseTypeEnum, 3]);
                vArray.Add(vSubArray);
            }
            aJSONObject.Add("scenarios.Selected().mControlPhaseIds", vArray);

            vArray = new JArray();
            // wtFact, fromVol and mExtendPhaseIdsBlock are copied whole, element by element from
            // index 0, and an empty array becomes []. A null array throws on its Length.
            for (vCount = 0; vCount <= vLaneGroup.laneGroupScenario.wtFact.Length - 1; vCount++)
            {
                vArray.Add(vLaneGroup.laneGroupScenario.wtFact[vCount]);
            }
            // wtFact and fromVol come from the scenario but use unprefixed keys, while
            // mExtendPhaseIdsBlock below keeps the "scenarios.Selected()." prefix.
            aJSONObject.Add("wtFact", vArray);

            vArray = new JArray();
            for (vCount = 0; vCount <= vLaneGroup.laneGroupScenario.fromVol.Length - 1; vCount++)
            {
                vArray.Add(vLaneGroup.laneGroupScenario.fromVol[vCount]);
            }
            aJSONObject.Add("fromVol", vArray);

            vArray = new JArray();
            for (vCount = 0; vCount <= vLaneGroup.laneGroupScenario.mExtendPhaseIdsBlock.Length - 1; vCount++)
            {
                vArray.Add(vLaneGroup.laneGroupScenario.mExtendPhaseIdsBlock[vCount]);
            }
            aJSONObject.Add("scenarios.Selected().mExtendPhaseIdsBlock", vArray);

            vArray = new JArray();
            // Exactly five detectors are written, whatever mDetectsNumber holds, so
            // mLaneGroupDetects needs at least five entries and any later ones are left out. A
            // reader has mDetectsNumber from the header if it needs the count in use.
            for (vCount = 0; vCount <= 5 - 1; vCount++)
            {
                // do the detectors
                vChildJObject = new JObject();
                // A new JObject is made on each pass because adding "mDetectorPosition" to the
                // previous detector's object would throw on the duplicate key.
                vChildJObject.Add("mDetectorPosition", new JValue(vLaneGroup.mLaneGroupDetects[vCount].mDetectorPosition));
                vChildJObject.Add("mDetectorSize", new JValue(vLaneGroup.mLaneGroupDetects[vCount].mDetectorSize));
                vSubArray = new JArray();
                // Channel entries 0 to 3 go into a fresh nested array. A channels array shorter
                // than four throws, and entries past index 3 are not written.
                vSubArray.Add(vLaneGroup.mLaneGroupDetects[vCount].channels[0]);
                vSubArray.Add(vLaneGroup.mLaneGroupDetects[vCount].channels[1]);
                vSubArray.Add(vLaneGroup.mLaneGroupDetects[vCount].channels[2]);
                vSubArray.Add(vLaneGroup.mLaneGroupDetects[vCount].channels[3]);
                vChildJObject.Add("channels", vSubArray);
                // The detector type is stored as its ToInt32() number rather than as text, unlike
                // the header's direction.
                vChildJObject.Add("mDetectorType", new JValue(vLaneGroup.mLaneGroupDetects[vCount].mDetectorType.ToInt32()));
                vChildJObject.Add("mDetectorExtendTicks", new JValue(vLaneGroup.mLaneGroupDetects[vCount].mDetectorExtendTicks));
                vChildJObject.Add("Delay", new JValue(vLaneGroup.mLaneGroupDetects[vCount].Delay));
                vChildJObject.Add("queue", new JValue(vLaneGroup.mLaneGroupDetects[vCount].queue));
                // Detector objects keep index order, so element i of the JSON array corresponds to
                // mLaneGroupDetects[i] for i from 0 to 4.
                vArray.Add(vChildJObject);
            }
            // This key has no "scenarios.Selected()." prefix, since the detectors are read from
            // the lane group itself rather than from its scenario.
            aJSONObject.Add("mLaneGroupDetects", vArray);

        }

    }
}
