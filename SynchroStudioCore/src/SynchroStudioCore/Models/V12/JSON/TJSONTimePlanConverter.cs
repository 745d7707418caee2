/*
 * Writes a signal time plan to JSON. ExportHeaderData adds the plan's node count, its scenario
 * settings, and the fixed-size ring, barrier and phase-position tables. ExportChildren adds each
 * defined phase through TJSONPhaseConverter, the node id list, and the two multi-dimensional
 * tables as nested arrays. Enumerations are written by name through TConversions. Arrays are
 * written entry by entry in index order, so a reader recovers each index from the array position.
 */
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using static SynchroStudioCore.Models.V12.Core.TimePlanUnit;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class TJSONTimePlanConverter : TJSONBaseClass
    {
        public TJSONTimePlanConverter() : base()
        {

        }

        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
            int i = 0;
            base.ExportHeaderData(aObject, ref aJSONObject);
            TCTimePlan lTimePlan = (TCTimePlan)aObject;

            aJSONObject.Add("FNodeCount", new JValue(lTimePlan.FNodeCount));
            aJSONObject.Add("mTimePlanControlType", new JValue(TConversions.EnumerationToString(lTimePlan.timePlanScenario.mTimePlanControlType)));

            JArray lTimePlanRingsArray = new JArray();
            // Indexes 1 to 32 are written and slot 0 is not, so array position p holds index p +
            // 1. The same holds for the barrier and phase-position tables.
            for (i = 1; i <= 32; i++)
                lTimePlanRingsArray.Add(lTimePlan.timePlanScenario.mTimePlanRings[i]);
            aJSONObject.Add("mTimePlanRings", lTimePlanRingsArray);

            JArray lTimePlanBarriersArray = new JArray();
            for (i = 1; i <= 32; i++)
                lTimePlanBarriersArray.Add(lTimePlan.timePlanScenario.mTimePlanBarriers[i]);
            aJSONObject.Add("mTimePlanBarriers", lTimePlanBarriersArray);

            JArray lTimePlanPhasePosnArray = new JArray();
            for (i = 1; i <= 32; i++)
                lTimePlanPhasePosnArray.Add(lTimePlan.timePlanScenario.mTimePlanPhasePosn[i]);
            aJSONObject.Add("mTimePlanPhasePosn", lTimePlanPhasePosnArray);

            JArray mRingsRefPhaseIdsArray = new JArray();
            // This table runs from RING_1 to BARRIER_2 in that order.
            for (i = TimePlanUnit.RING_1; i <= TimePlanUnit.BARRIER_2; i++)
                mRingsRefPhaseIdsArray.Add(lTimePlan.timePlanScenario.mRingsRefPhaseIds[i]);
            aJSONObject.Add("mRingsRefPhaseIds", mRingsRefPhaseIdsArray);

            aJSONObject.Add("mTimePlanCycle", new JValue(lTimePlan.timePlanScenario.mTimePlanCycle));
            aJSONObject.Add("RefPos", new JValue(TConversions.EnumerationToString(lTimePlan.timePlanScenario.RefPos)));
            aJSONObject.Add("mTimePlanIsLocked", new JValue(lTimePlan.timePlanScenario.mTimePlanIsLocked));
            aJSONObject.Add("mFirstNodeIsMaster", new JValue(lTimePlan.mFirstNodeIsMaster));
            aJSONObject.Add("mTimePlanMainStreetOrientation", new JValue(lTimePlan.timePlanScenario.mTimePlanMainStreetOrientation));
            // Convert.ToByte throws an OverflowException if the sequence plan value falls outside
            // 0–255.
            aJSONObject.Add("SequencePlan", new JValue(Convert.ToByte(lTimePlan.timePlanScenario.SequencePlan.ToInt32())));
            aJSONObject.Add("mNaturalCycle", new JValue(lTimePlan.timePlanScenario.mNaturalCycle));
            aJSONObject.Add("YieldPoint", new JValue(TConversions.EnumerationToString(lTimePlan.timePlanScenario.YieldPoint)));
            aJSONObject.Add("mFlashingYellowArrowBits", new JValue(lTimePlan.timePlanScenario.mFlashingYellowArrowBits));
            aJSONObject.Add("mFlashDontWalk", new JValue(lTimePlan.timePlanScenario.mFlashDontWalk));
            aJSONObject.Add("mStopInWalk", new JValue(lTimePlan.timePlanScenario.mStopInWalk));
            aJSONObject.Add("mNoReactionDelayOnYellow", new JValue(lTimePlan.timePlanScenario.mNoReactionDelayOnYellow));
        }

        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
            int i, j, k;
            JArray lhPhaseArray, lhArray;
            SIM_PedHoldEnum lPedHoldType;
            TCTimePlan lTimePlan = (TCTimePlan)aObject;

            JArray lPhaseArray = new JArray();
            // Only non-null phases are written, so array position does not give the phase index.
            // Each phase carries its own mPhaseId instead.
            for (i = gMinPhase; i <= gMaxPhase; i++)
            {
                if (lTimePlan.timePlanScenario.mTimePlanPhases[i] is not null)
                    lPhaseArray.Add(new TJSONPhaseConverter().ToJSON(lTimePlan.timePlanScenario.mTimePlanPhases[i]));
            }
            aJSONObject.Add("mTimePlanPhases", lPhaseArray);

            lPhaseArray = new JArray();
            // The whole FNodeIDs array is written, whatever the value of FNodeCount.
            for (i = 0; i <= lTimePlan.FNodeIDs.Length - 1; i++)
            {
                lPhaseArray.Add(lTimePlan.FNodeIDs[i]);
            }
            aJSONObject.Add("FNodeIDs", lPhaseArray);

            lPhaseArray = new JArray();
            // The output nests as [i][j][k], each index rebased to start at 0; e.g. json[0][1][2]
            // is element [RING_1_POS, RING_1_POS + 1, MIN_CONTINUOUS_PHASE + 2].
            for (i = TimePlanUnit.RING_1_POS; i <= TimePlanUnit.BARRIER_2_POS; i++)
            {
                lhPhaseArray = new JArray();
                for (j = TimePlanUnit.RING_1_POS; j <= TimePlanUnit.BARRIER_2_POS; j++)
                {
                    lhArray = new JArray();
                    for (k = MIN_CONTINUOUS_PHASE; k <= MAX_CONTINUOUS_PHASE; k++)
                    {
                        lhArray.Add(lTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[i, j, k]);
                    }
                    lhPhaseArray.Add(lhArray);
                }
                lPhaseArray.Add(lhPhaseArray);
            }
            aJSONObject.Add("mTimePlaneBarRingPosPhases", lPhaseArray);

            lPhaseArray = new JArray();
            // The outer array runs over hold types from PED_PHASE to HOLD_PHASE, and each inner
            // array over ring ids from gMinRingId to gMaxRingId.
            for (lPedHoldType = SIM_PedHoldEnum.PED_PHASE; lPedHoldType <= SIM_PedHoldEnum.HOLD_PHASE; lPedHoldType++)
            {
                lhArray = new JArray();
                for (i = ConstantsUnit.gMinRingId; i <= ConstantsUnit.gMaxRingId; i++)
                {
                    lhArray.Add(lTimePlan.timePlanScenario.mTimePlanPedHoldPhases[(int)lPedHoldType, i]);
                }
                lPhaseArray.Add(lhArray);
            }
            aJSONObject.Add("mTimePlanPedHoldPhases", lPhaseArray);
        }
    }
}
