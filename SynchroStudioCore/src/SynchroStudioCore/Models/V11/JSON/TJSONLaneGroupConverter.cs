/*
 * Turns one lane-group object into JSON properties: a header step writes scalar settings and
 * results one key at a time, and a children step writes arrays, a phase-id table and five detector
 * records. Every value reached through scenarios is read from scenarios.Selected(), so only the
 * currently selected scenario ends up in the output. Keys are either a member name taken with
 * nameof or a literal string, and many literal keys spell an access path such as
 * "scenarios.Selected().mBusStops" as plain text. Both overrides cast their argument to
 * TCLaneGroup, so any other object throws InvalidCastException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;

namespace SynchroStudioCore.Models.V11.JSON {
    /// <summary>
    /// Overrides two export hooks of TJSONBaseClass for TCLaneGroup; the key strings it writes are
    /// the JSON format, so renaming a field changes every key built with nameof from that field.
    /// </summary>
    public class TJSONLaneGroupConverter : TJSONBaseClass {
        public TJSONLaneGroupConverter() : base() { }

        /// <summary>
        /// Writes one JSON property per scalar value, and the order of the Add calls is the order
        /// of keys in the output object.
        /// </summary>
        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject) {
            // The base header export runs first, so its keys come before these. JObject.Add throws
            // ArgumentException when the key already exists, so no key here may repeat one written
            // by the base or earlier in this method.
            base.ExportHeaderData(aObject, ref aJSONObject);
            var lLaneGroup = (TCLaneGroup)aObject;

            // nameof yields only the member name, so this key is "mLaneGroupNodeId" without the
            // lLaneGroup prefix.
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupNodeId),new JValue(lLaneGroup.mLaneGroupNodeId));
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupApproachId),new JValue(lLaneGroup.mLaneGroupApproachId));
            // Direction is written as text: its numeric value minus one indexes
            // SIM_DIRECTION_STRINGS, so value 1 maps to the first string, and the value must be at
            // least 1 and within the table.
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupDirection),new JValue(GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)lLaneGroup.mLaneGroupDirection-1]));
            aJSONObject.Add(nameof(lLaneGroup.mDestinationNodeId),new JValue(lLaneGroup.mDestinationNodeId));
            aJSONObject.Add(nameof(lLaneGroup.mDestinationApproachId),new JValue(lLaneGroup.mDestinationApproachId));
            // Literal key: the text "scenarios.Selected().mLaneGroupVolume" is the property name
            // itself, nothing is evaluated from it, and the value comes from the selected
            // scenario.
            aJSONObject.Add("scenarios.Selected().mLaneGroupVolume",new JValue(lLaneGroup.scenarios.Selected().mLaneGroupVolume));
            aJSONObject.Add("scenarios.Selected().mBusStops",new JValue(lLaneGroup.scenarios.Selected().mBusStops));
            aJSONObject.Add("scenarios.Selected().mLaneGroupConflictPeds",new JValue(lLaneGroup.scenarios.Selected().mLaneGroupConflictPeds));
            aJSONObject.Add("scenarios.Selected().mIsParking",new JValue(lLaneGroup.scenarios.Selected().mIsParking));
            aJSONObject.Add("scenarios.Selected().mParkingNumber",new JValue(lLaneGroup.scenarios.Selected().mParkingNumber));
            aJSONObject.Add("scenarios.Selected().mHeavyVehicles",new JValue(lLaneGroup.scenarios.Selected().mHeavyVehicles));
            aJSONObject.Add("scenarios.Selected().mPHFAdjustedVol",new JValue(lLaneGroup.scenarios.Selected().mPHFAdjustedVol));
            aJSONObject.Add("scenarios.Selected().mLGConflictingBicycles",new JValue(lLaneGroup.scenarios.Selected().mLGConflictingBicycles));
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupLanesNumber),new JValue(lLaneGroup.mLaneGroupLanesNumber));
            aJSONObject.Add(nameof(lLaneGroup.mLaneWidth),new JValue(lLaneGroup.mLaneWidth));
            aJSONObject.Add(nameof(lLaneGroup.mIsSharedBySettings),new JValue(lLaneGroup.mIsSharedBySettings));
            // Key and source differ here: the selected scenario's mIdealSatFlow is stored under
            // "mIdealFlow", and a reader must use that name.
            aJSONObject.Add("mIdealFlow",new JValue(lLaneGroup.scenarios.Selected().mIdealSatFlow));
            aJSONObject.Add(nameof(lLaneGroup.mLeadingDetectorPositionPlusSize),new JValue(lLaneGroup.mLeadingDetectorPositionPlusSize));
            aJSONObject.Add(nameof(lLaneGroup.mTrailingDetectorPosition),new JValue(lLaneGroup.mTrailingDetectorPosition));
            aJSONObject.Add("scenarios.Selected().mTurnSpeed",new JValue(lLaneGroup.scenarios.Selected().mTurnSpeed));
            aJSONObject.Add("scenarios.Selected().mPeakHourFactor",new JValue(lLaneGroup.scenarios.Selected().mPeakHourFactor));
            aJSONObject.Add("scenarios.Selected().growthFactor",new JValue(lLaneGroup.scenarios.Selected().growthFactor));
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupDelay),new JValue(lLaneGroup.mLaneGroupDelay));
            aJSONObject.Add(nameof(lLaneGroup.stops),new JValue(lLaneGroup.stops));
            aJSONObject.Add(nameof(lLaneGroup.vehsCutoff),new JValue(lLaneGroup.vehsCutoff));
            aJSONObject.Add("scenarios.Selected().lostTime10",new JValue(lLaneGroup.scenarios.Selected().lostTime10));
            // Cast to long so JValue receives an integer; the other (long) casts below work the
            // same way.
            aJSONObject.Add("scenarios.Selected().mLGSwitchPhase",new JValue((long)lLaneGroup.scenarios.Selected().mLGSwitchPhase));
            // Only the mDataAndFlag member of this value is written, not the containing object;
            // every key below that reads .mDataAndFlag follows the same rule.
            aJSONObject.Add(nameof(lLaneGroup.mLaneUtilFactorOv),new JValue(lLaneGroup.mLaneUtilFactorOv.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.mFfRT1000),new JValue(lLaneGroup.mFfRT1000.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.FFRT1000Perm),new JValue(lLaneGroup.FFRT1000Perm));
            // No scenarios prefix, and the leading F is replaced: FSatFlowRateProt is stored as
            // "mSatFlowRateProt", and FSatFlowRatePerm as "mSatFlowRatePerm" on the next line.
            aJSONObject.Add("mSatFlowRateProt",new JValue(lLaneGroup.scenarios.Selected().FSatFlowRateProt.mDataAndFlag));
            aJSONObject.Add("mSatFlowRatePerm",new JValue(lLaneGroup.scenarios.Selected().FSatFlowRatePerm.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.mSatFlowRateRTOR),new JValue(lLaneGroup.mSatFlowRateRTOR.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.mFheadwayFact),new JValue(lLaneGroup.mFheadwayFact.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mLGTotalVolume",new JValue(lLaneGroup.scenarios.Selected().mLGTotalVolume));
            aJSONObject.Add(nameof(lLaneGroup.mNoRTOR),new JValue(lLaneGroup.mNoRTOR));
            aJSONObject.Add(nameof(lLaneGroup.cOldRightChannel),new JValue((long)lLaneGroup.cOldRightChannel));
            aJSONObject.Add(nameof(lLaneGroup.FRPB),new JValue(lLaneGroup.FRPB));
            aJSONObject.Add(nameof(lLaneGroup.FLPB),new JValue(lLaneGroup.FLPB));
            aJSONObject.Add("scenarios.Selected().FTC",new JValue(lLaneGroup.scenarios.Selected().FTC.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().FTF",new JValue(lLaneGroup.scenarios.Selected().FTF.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.blockDelay),new JValue(lLaneGroup.blockDelay));
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupAlignment),new JValue((long)lLaneGroup.mLaneGroupAlignment));
            aJSONObject.Add(nameof(lLaneGroup.mEnterBlockedIntersection),new JValue((long)lLaneGroup.mEnterBlockedIntersection));
            // A selected-scenario value stored under a bare key with no scenarios prefix.
            aJSONObject.Add("FPercShared",new JValue(lLaneGroup.scenarios.Selected().FPercShared.mDataAndFlag));
            aJSONObject.Add(nameof(lLaneGroup.mDetectsNumber),new JValue(lLaneGroup.mDetectsNumber));
            aJSONObject.Add(nameof(lLaneGroup.DetectTemplate),new JValue(lLaneGroup.DetectTemplate));
            aJSONObject.Add("scenarios.Selected().mLostTimeAdjust",new JValue(lLaneGroup.scenarios.Selected().mLostTimeAdjust));
            aJSONObject.Add(nameof(lLaneGroup.mIsFlashingYellowArrow),new JValue((long)lLaneGroup.mIsFlashingYellowArrow));
            aJSONObject.Add("scenarios.Selected().mInitialQueue",new JValue(lLaneGroup.scenarios.Selected().mInitialQueue));
            aJSONObject.Add("scenarios.Selected().mHCMPlatoonRatioDiff",new JValue(lLaneGroup.scenarios.Selected().mHCMPlatoonRatioDiff));
            aJSONObject.Add("scenarios.Selected().mHCM2010RTORVolume",new JValue(lLaneGroup.scenarios.Selected().mHCM2010RTORVolume.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM2010BlockageTimeOrPlatoonRatio",new JValue(lLaneGroup.scenarios.Selected().mHCM2010BlockageTimeOrPlatoonRatio.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM2010FlagDidUserChangeValue",new JValue(lLaneGroup.scenarios.Selected().mHCM2010FlagDidUserChangeValue));
            aJSONObject.Add("scenarios.Selected().mUpstreamFilteringFactor",new JValue(lLaneGroup.scenarios.Selected().mUpstreamFilteringFactor));
            aJSONObject.Add("scenarios.Selected().mStartUpLostTimeDiff",new JValue(lLaneGroup.scenarios.Selected().mStartUpLostTimeDiff));
            aJSONObject.Add("scenarios.Selected().mHCM2010RightTurnLaneInfluence",new JValue(lLaneGroup.scenarios.Selected().mHCM2010RightTurnLaneInfluence));
            aJSONObject.Add("scenarios.Selected().mHCM2010RightTurnLaneInfluence_DidUserChange",new JValue(lLaneGroup.scenarios.Selected().mHCM2010RightTurnLaneInfluence_DidUserChange));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_CriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage1",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage1",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage2",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_CriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage2",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_UserChangedCriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_FollowUpHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_FollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM2010TWSC_UserChangedFollowUpHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM2010TWSC_UserChangedFollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thInitialQueue",new JValue(lLaneGroup.scenarios.Selected().mHCM6thInitialQueue));
            aJSONObject.Add("scenarios.Selected().mHCM6thPlatoonRatioDiff",new JValue(lLaneGroup.scenarios.Selected().mHCM6thPlatoonRatioDiff));
            aJSONObject.Add("scenarios.Selected().mHCM6thRTORVolume",new JValue(lLaneGroup.scenarios.Selected().mHCM6thRTORVolume.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM6thBlockageTimeOrPlatoonRatio",new JValue(lLaneGroup.scenarios.Selected().mHCM6thBlockageTimeOrPlatoonRatio.mDataAndFlag));
            aJSONObject.Add("scenarios.Selected().mHCM6thFlagDidUserChangeValue",new JValue(lLaneGroup.scenarios.Selected().mHCM6thFlagDidUserChangeValue));
            aJSONObject.Add("scenarios.Selected().mHCM6thUpstreamFilteringFactor",new JValue(lLaneGroup.scenarios.Selected().mHCM6thUpstreamFilteringFactor));
            aJSONObject.Add("scenarios.Selected().mHCM6thStartUpLostTimeDiff",new JValue(lLaneGroup.scenarios.Selected().mHCM6thStartUpLostTimeDiff));
            aJSONObject.Add("scenarios.Selected().mHCM6thRightTurnLaneInfluence",new JValue(lLaneGroup.scenarios.Selected().mHCM6thRightTurnLaneInfluence));
            aJSONObject.Add("scenarios.Selected().mHCM6thRightTurnLaneInfluence_DidUserChange",new JValue(lLaneGroup.scenarios.Selected().mHCM6thRightTurnLaneInfluence_DidUserChange));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_CriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage1",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage1",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage1));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage2",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_CriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage2",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_UserChangedCriticalHeadwayStage2));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_FollowUpHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_FollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thTWSC_UserChangedFollowUpHeadway",new JValue(lLaneGroup.scenarios.Selected().mHCM6thTWSC_UserChangedFollowUpHeadway));
            aJSONObject.Add("scenarios.Selected().mHCM6thUnsigDelayChooseToInclude",new JValue(lLaneGroup.scenarios.Selected().mHCM6thUnsigDelayChooseToInclude));
            aJSONObject.Add("scenarios.Selected().mHCM6thIntUnsigDelayN",new JValue(lLaneGroup.scenarios.Selected().mHCM6thIntUnsigDelayN));
            aJSONObject.Add("scenarios.Selected().mHCM6thNumberOfLanesOpenDuringWorkZone",new JValue(lLaneGroup.scenarios.Selected().mHCM6thNumberOfLanesOpenDuringWorkZone.mDataAndFlag));
            // Like "FPercShared", this key has no scenarios prefix although the value comes from
            // the selected scenario.
            aJSONObject.Add("iTIADevelopmentVolume",new JValue(lLaneGroup.scenarios.Selected().iTIADevelopmentVolume));
        }

        /// <summary>
        /// Writes the collections in a fixed order: shared volumes, mFfLT1000, the control phase
        /// table, wtFact, fromVol, the extend-phase block, then the detectors.
        /// </summary>
        protected override void ExportChildren(TBaseClass aObject,ref JObject aJSONObject) {
            var lLaneGroup = (TCLaneGroup)aObject;
            JArray lWtFJSONArray = new JArray();
            JArray lArray = new JArray();
            DirectionEnum i = DirectionEnum.LN_NONE;
            // The index starts at LN_NONE's byte value and rises through byte casts to Length-1,
            // writing each element of the selected scenario's mAssignedSharedVolumes in index
            // order.
            for(i = DirectionEnum.LN_NONE;(byte)i <= (byte)(lLaneGroup.scenarios.Selected().mAssignedSharedVolumes.Length-1);i=(DirectionEnum)((byte)i+1)) {
                lWtFJSONArray.Add(new JValue(lLaneGroup.scenarios.Selected().mAssignedSharedVolumes[(byte)i]));
            }
            aJSONObject.Add("scenarios.Selected().mAssignedSharedVolumes",lWtFJSONArray);
            // A new JArray is needed after each Add, because the array just added became that
            // property's value, and further Adds into the same instance would change the property
            // already written.
            lWtFJSONArray = new JArray();
            // Walks mFfLT1000 from its declared lower to its upper bound, so a non-zero-based
            // array is still covered fully; each entry contributes only its mDataAndFlag.
            for(SIM_ProtPermPhaseType j = (SIM_ProtPermPhaseType)lLaneGroup.mFfLT1000.GetLowerBound(0);j <= (SIM_ProtPermPhaseType)lLaneGroup.mFfLT1000.GetUpperBound(0);j=(SIM_ProtPermPhaseType)((int)(j+1))) {
                lWtFJSONArray.Add(new JValue(lLaneGroup.mFfLT1000[(int)j].mDataAndFlag));
            }
            aJSONObject.Add(nameof(lLaneGroup.mFfLT1000),lWtFJSONArray);
            lWtFJSONArray = new JArray();
            // Each row of the two-dimensional mControlPhaseIds, from SIM_PROTECTED's value to the
            // last row, becomes an inner array of columns 0 to 3, giving an array of arrays; the
            // table needs at least four columns and any beyond the fourth are not written.
            for(SIM_ProtPermPhaseType j = SIM_ProtPermPhaseType.SIM_PROTECTED;j <= (SIM_ProtPermPhaseType)(lLaneGroup.scenarios.Selected().mControlPhaseIds.GetLength(0)-1);j=(SIM_ProtPermPhaseType)((int)(j+1))) {
                // A fresh inner array per row keeps the rows separate.
                lArray = new JArray();
                lArray.Add(new JValue(lLaneGroup.scenarios.Selected().mControlPhaseIds[(int)(byte)(j),0]));
                lArray.Add(new JValue(lLaneGroup.scenarios.Selected().mControlPhaseIds[(int)(byte)(j),1]));
                lArray.Add(new JValue(lLaneGroup.scenarios.Selected().mControlPhaseIds[(int)(byte)(j),2]));
                lArray.Add(new JValue(lLaneGroup.scenarios.Selected().mControlPhaseIds[(int)(byte)(j),3]));
                lWtFJSONArray.Add(lArray);
            }
            aJSONObject.Add("scenarios.Selected().mControlPhaseIds",lWtFJSONArray);
            lWtFJSONArray = new JArray();
            // Plain one-dimensional copies of wtFact, fromVol and mExtendPhaseIdsBlock follow,
            // every element in index order; an empty array gives an empty JSON array because j <=
            // -1 fails at once.
            for(int j = 0;j <= lLaneGroup.scenarios.Selected().wtFact.Length-1;j++) {
                lWtFJSONArray.Add(new JValue(lLaneGroup.scenarios.Selected().wtFact[j]));
            }
            // Bare keys "wtFact" and "fromVol" hold selected-scenario arrays, while the next array
            // keeps the "scenarios.Selected()." prefix.
            aJSONObject.Add("wtFact",lWtFJSONArray);
            lWtFJSONArray = new JArray();
            for(int j = 0;j <= lLaneGroup.scenarios.Selected().fromVol.Length-1;j++) {
                lWtFJSONArray.Add(new JValue(lLaneGroup.scenarios.Selected().fromVol[j]));
            }
            aJSONObject.Add("fromVol",lWtFJSONArray);
            lWtFJSONArray = new JArray();
            for(int j = 0;j <= lLaneGroup.scenarios.Selected().mExtendPhaseIdsBlock.Length-1;j++) {
                lWtFJSONArray.Add(new JValue(lLaneGroup.scenarios.Selected().mExtendPhaseIdsBlock[j]));
            }
            aJSONObject.Add("scenarios.Selected().mExtendPhaseIdsBlock",lWtFJSONArray);
            lWtFJSONArray = new JArray();
            JObject lPropObject = new JObject();
            // Exactly five detectors, indexes 0 to 4, are written regardless of mDetectsNumber, so
            // mLaneGroupDetects must hold at least five entries; each becomes an object with
            // position, size, a channels array, type, extend ticks, Delay and queue.
            for(int j = 0;j <= 4;j++) {
                lPropObject = new JObject();
                lPropObject.Add("mDetectorPosition",new JValue(lLaneGroup.mLaneGroupDetects[j].mDetectorPosition));
                lPropObject.Add("mDetectorSize",new JValue(lLaneGroup.mLaneGroupDetects[j].mDetectorSize));
                lArray = new JArray();
                // Only channels 0 to 3 are copied, so each detector's channels array needs at
                // least four entries.
                lArray.Add(new JValue(lLaneGroup.mLaneGroupDetects[j].channels[0]));
                lArray.Add(new JValue(lLaneGroup.mLaneGroupDetects[j].channels[1]));
                lArray.Add(new JValue(lLaneGroup.mLaneGroupDetects[j].channels[2]));
                lArray.Add(new JValue(lLaneGroup.mLaneGroupDetects[j].channels[3]));
                lPropObject.Add("channels",lArray);
                // The (object) cast selects JValue's object constructor for the detector type,
                // unlike the (long) casts used for other fields in the header step.
                lPropObject.Add("mDetectorType",new JValue((object)lLaneGroup.mLaneGroupDetects[j].mDetectorType));
                lPropObject.Add("mDetectorExtendTicks",new JValue(lLaneGroup.mLaneGroupDetects[j].mDetectorExtendTicks));
                lPropObject.Add("Delay",new JValue(lLaneGroup.mLaneGroupDetects[j].Delay));
                lPropObject.Add("queue",new JValue(lLaneGroup.mLaneGroupDetects[j].queue));
                lWtFJSONArray.Add(lPropObject);
            }
            aJSONObject.Add(nameof(lLaneGroup.mLaneGroupDetects),lWtFJSONArray);
        }
    }
}
