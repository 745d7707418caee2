/*
 * Writes the scalar settings of a signal phase as JSON header fields, after the base header, with
 * no child objects. The recall setting is written as its enumeration name through TConversions,
 * and every other value is written as it stands. The keys mostly match the field names, so a
 * reader must watch the few that differ.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class TJSONPhaseConverter : TJSONBaseClass
    {
        public TJSONPhaseConverter() : base()
        {

        }

        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            base.ExportHeaderData(aObject, ref aJSONObject);
            TCPhase lPhase = (TCPhase)aObject;

            aJSONObject.Add("mPhaseId", new JValue(lPhase.mPhaseId));
            aJSONObject.Add("mPhaseMinGreen", new JValue(lPhase.mPhaseMinGreen));
            aJSONObject.Add("fminSplit", new JValue(lPhase.fminSplit));
            // The key for fmaxSplit is maxSplit, without the f prefix, so a reader must look for
            // this exact key.
            aJSONObject.Add("maxSplit", new JValue(lPhase.fmaxSplit));
            aJSONObject.Add("mPhaseOffset", new JValue(lPhase.mPhaseOffset));
            aJSONObject.Add("mPhaseYellowTime", new JValue(lPhase.mPhaseYellowTime));
            aJSONObject.Add("mPhaseAllRedtime", new JValue(lPhase.mPhaseAllRedtime));
            // fSwappable is written under bSwappable.
            aJSONObject.Add("bSwappable", new JValue(lPhase.fSwappable));
            aJSONObject.Add("mVehicleExtension10", new JValue(lPhase.mVehicleExtension10));
            aJSONObject.Add("mMinimumGap10", new JValue(lPhase.mMinimumGap10));
            aJSONObject.Add("mTimeBeforeReduce", new JValue(lPhase.mTimeBeforeReduce));
            aJSONObject.Add("mTimeToReduce", new JValue(lPhase.mTimeToReduce));
            // The recall is written as its enumeration name rather than its number.
            aJSONObject.Add("mPhaseRecall", new JValue(TConversions.EnumerationToString(lPhase.mPhaseRecall)));
            aJSONObject.Add("mWalkTime", new JValue(lPhase.mWalkTime));
            aJSONObject.Add("mFlashDontWalkTime", new JValue(lPhase.mFlashDontWalkTime));
            aJSONObject.Add("nNumPeds", new JValue(lPhase.nNumPeds));
            aJSONObject.Add("mIsPedestrianPhase", new JValue(lPhase.mIsPedestrianPhase));
            aJSONObject.Add("mExtendedSplit", new JValue(lPhase.mExtendedSplit));
            aJSONObject.Add("mPhaseInhibitMax", new JValue(lPhase.mPhaseInhibitMax));
            aJSONObject.Add("mPhaseDualEntry", new JValue(lPhase.mPhaseDualEntry));
            aJSONObject.Add("maxReduceTr", new JValue(lPhase.maxReduceTr));
            aJSONObject.Add("maxExtendTr", new JValue(lPhase.maxExtendTr));
            aJSONObject.Add("mPhaseWeightDelay", new JValue(lPhase.mPhaseWeightDelay));
        }

        /// <summary>
        /// A phase has no nested objects to write.
        /// </summary>
        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {

        }
    }

}
