/*
 * Turns the child data of a TCApproach into JSON arrays on an object supplied by the
 * TJSONBaseClass export. ExportHeaderData adds nothing. ExportChildren writes the approach's lane
 * groups, each serialized by a new TJSONLaneGroupConverter, followed by one array per indexed
 * field: sink weights, sink-from-volume values, storage lengths, storage lanes, lane-change
 * distances, tapers, and the HCM 2010 and 6th bay segment lengths. Each loop walks its array by
 * index, using the enum type that indexes it as the counter, so every JSON array keeps the source
 * array's order.
 */
using System;
using Newtonsoft.Json.Linq;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudioCore.Models.V12.JSON
{
    public class TJSONApproachConverter : TJSONBaseClass
    {      
        public TJSONApproachConverter()
        {
            
        }

        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
                        //Nothing special to export
        }

        /// <summary>
        /// aObject must be a TCApproach, otherwise the cast throws InvalidCastException.
        /// aJSONObject must not already contain any of these keys, because JObject.Add throws on a
        /// duplicate property name.
        /// </summary>
        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
            Int32 i = 0;
            DirectionEnum d;
            TCApproach vApproach = (TCApproach) aObject;

            //Lane Groups
            JArray children = new JArray();
            // Walks lngrps from its lower bound to its upper bound, using DirectionEnum as the
            // counter. Empty slots are skipped, so the array is compact and a lane group's
            // position in it does not reveal its direction.
            for (d=(DirectionEnum) (Byte)vApproach.lngrps.GetLowerBound(0); (Byte)d <= (Byte)vApproach.lngrps.GetUpperBound(0); d++)
            {
                if (vApproach.lngrps[(Byte) d] != null)
                {
                    children.Add(new TJSONLaneGroupConverter().ToJSON(vApproach.lngrps[(Byte) d]));
                }
            }

            aJSONObject.Add("lngrps",children);

            //Scenario Sink weights  21
            children = new JArray();
            for (i = 0; i <= vApproach.approachScenario.sinkWtFact.Length - 1; i++)
            {
                children.Add(vApproach.approachScenario.sinkWtFact[i]);
            }
            // The dotted key is a single flat property name. JObject.Add does not create nested
            // objects from it.
            aJSONObject.Add("scenarios.Selected.sinkWtFact",children);

            //9.2 Sink from volumes
            children = new JArray();
            for (i = 0; i <= vApproach.approachScenario.SinkFromVol.Length - 1; i++)
            {
                children.Add(vApproach.approachScenario.SinkFromVol[i]);
            }
            aJSONObject.Add("scenarios.Selected.SinkFromVol",children);

            //10.23 Storage length
            children = new JArray();
            
            // Starts at SIM_LEFT and stops at Length - 1, the last index of a zero-based array.
            // Every element in that range is written, including unset ones.
            for (SIM_LeftRightTypeEnum l = SIM_LeftRightTypeEnum.SIM_LEFT; (Int32) l <= vApproach.mStorageLength.Length -1; l++)  
            {
                    children.Add(vApproach.mStorageLength[(Int32)l]);
            }
            
            aJSONObject.Add("mStorageLength",children);


            //10.30  TmfsNumeric -System.Single
            children = new JArray();
            // The bounds come from the array itself, so the loop follows any change in the array's
            // size.
            for (SIM_LeftRightTypeEnum l =(SIM_LeftRightTypeEnum) vApproach.mFStorageLanes.GetLowerBound(0); (Int32)l <= vApproach.mFStorageLanes.GetUpperBound(0); l++) 
            {
                children.Add(vApproach.mFStorageLanes[(Int32)l]);
            }

            aJSONObject.Add("mFStorageLanes",children);

            //10.31 FLaneChangeDists - TmfsNumeric -System.Single
            children = new JArray();
            for (SIM_ChangeLaneDistanceType c = (SIM_ChangeLaneDistanceType)vApproach.mLaneChangeDists.GetLowerBound(0); (Int32)c <= vApproach.mLaneChangeDists.GetUpperBound(0); c++)
            {
                // Only the mDataAndFlag member of each entry is written, not the whole entry. The
                // two bay-segment-length arrays below are written the same way.
                children.Add(vApproach.mLaneChangeDists[(Int32)c].mDataAndFlag);
            }

            aJSONObject.Add("mLaneChangeDists",children);

            //10.40 Taper 
            children = new JArray();
            
            for (SIM_LeftRightTypeEnum l = SIM_LeftRightTypeEnum.SIM_LEFT; (Int32)l <= vApproach.mTaper.Length - 1; l++)
            {
                    children.Add(vApproach.mTaper[(Int32)l]);
            }
            
            aJSONObject.Add("mTaper",children);

            //10.41 HCM2010BaySegmentLength System.Single
            children = new JArray();
            for (SIM_StorageType s = (SIM_StorageType) vApproach.mHCM2010BaySegmentLength.GetLowerBound(0); (Int32) s <= vApproach.mHCM2010BaySegmentLength.GetUpperBound(0); s++)
            {
                children.Add(vApproach.mHCM2010BaySegmentLength[(Int32)s].mDataAndFlag);
            }

            aJSONObject.Add("mHCM2010BaySegmentLength",children);

            //10.42 HCM6thBaySegmentLength TmfsNumeric =System.Single
            children = new JArray();
            for (SIM_StorageType s = (SIM_StorageType) vApproach.mHCM6thBaySegmentLength.GetLowerBound(0); (Int32) s <= vApproach.mHCM6thBaySegmentLength.GetUpperBound(0); s++)
            {
                children.Add(vApproach.mHCM6thBaySegmentLength[(Int32)s].mDataAndFlag);
            }

            aJSONObject.Add("mHCM6thBaySegmentLength",children);
        }
        
    }
}
