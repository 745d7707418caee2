/*
 * Builds the JSON form of an approach as a flat set of named arrays, one per stored array on the
 * approach. Each lane group is nested as a full object by handing it to a fresh lane-group
 * converter. The header step is overridden to write nothing, so an approach object carries no
 * ObjType property even though nested objects may. Sink arrays are read from whichever scenario is
 * selected when the export runs, so the result depends on that selection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V11.Core;
using System.Runtime.CompilerServices;

namespace SynchroStudioCore.Models.V11.JSON
{
    public class TJSONApproachConverter : TJSONBaseClass
    {
        public TJSONApproachConverter() : base()
        {
        }
		/// <summary>
		/// Empty on purpose in effect: it replaces the base header, so no ObjType field is added
		/// for approaches.
		/// </summary>
		protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
		}
		protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
			int indx;
            DirectionEnum laneGroupDir;
            SIM_LeftRightTypeEnum storageAssignment;
            SIM_ChangeLaneDistanceType areaType;
            SIM_StorageType turnType;
			// The cast throws an InvalidCastException if the object passed in is not an approach.
			var thethis=(TCApproach)aObject;
            JArray laneGroupsArray = new JArray();
            // Walks every direction slot from the array's lower to upper bound, casting through
            // byte for both the comparison and the indexing.
            for (laneGroupDir=(DirectionEnum)thethis.lngrps.GetLowerBound(0); (byte)laneGroupDir<=(byte)thethis.lngrps.GetUpperBound(0); laneGroupDir++)
            {
                // Empty direction slots are skipped, so the output array is compact and an entry's
                // position need not match its direction index.
                if (thethis.lngrps[(byte)laneGroupDir]!=null)
                {
                    laneGroupsArray.Add(new TJSONLaneGroupConverter().ToJSON(thethis.lngrps[(byte)laneGroupDir]));
                }
            }
            aJSONObject.Add("lngrps",laneGroupsArray);
            
            JArray SinkWtFactArray = new JArray();
            // Selected() is called again on each pass, so the copied values come from the
            // selection current at export time.
            for (indx=0; indx<=thethis.scenarios.Selected().sinkWtFact.Length-1; indx++)
            {
                SinkWtFactArray.Add(thethis.scenarios.Selected().sinkWtFact[indx]);
            }
            // The dotted key is a single literal property name, not a nested path; a reader must
            // look up the whole string.
            aJSONObject.Add("scenarios.Selected.sinkWtFact",SinkWtFactArray);
            
            JArray SinkFromVolArray = new JArray();
            for (indx=0; indx<=thethis.scenarios.Selected().SinkFromVol.Length-1; indx++)
            {
                SinkFromVolArray.Add(thethis.scenarios.Selected().SinkFromVol[indx]);
            }
            aJSONObject.Add("scenarios.Selected.SinkFromVol",SinkFromVolArray);

            JArray mStorageLengthArray = new JArray();
            // This loop starts at the index of SIM_LEFT rather than the array's lower bound and
            // runs to the last element.
            for (storageAssignment=SIM_LeftRightTypeEnum.SIM_LEFT; (int)storageAssignment<=thethis.mStorageLength.Length-1; storageAssignment++)
            {
                mStorageLengthArray.Add(thethis.mStorageLength[(int)storageAssignment]);
            }
            aJSONObject.Add("mStorageLength",mStorageLengthArray);
            
            JArray mFStorageLanesArray = new JArray();
            for (storageAssignment=(SIM_LeftRightTypeEnum)thethis.mFStorageLanes.GetLowerBound(0); (int)storageAssignment<=thethis.mFStorageLanes.GetUpperBound(0); storageAssignment++)
            {
                // Only the combined mDataAndFlag value of each element is written, not the element
                // object itself.
                mFStorageLanesArray.Add(thethis.mFStorageLanes[(int)storageAssignment].mDataAndFlag);
            }
            aJSONObject.Add("mFStorageLanes",mFStorageLanesArray);
              
            JArray mLaneChangeDistsArray = new JArray();
            for (areaType=(SIM_ChangeLaneDistanceType)thethis.mLaneChangeDists.GetLowerBound(0); (int)areaType<=thethis.mLaneChangeDists.GetUpperBound(0); areaType++)
            {
                mLaneChangeDistsArray.Add(thethis.mLaneChangeDists[(int)areaType].mDataAndFlag);
            }
            aJSONObject.Add("mLaneChangeDists",mLaneChangeDistsArray);
            
            JArray mTaperArray = new JArray();
            // Same start-at-SIM_LEFT pattern as the storage lengths, running to the end of mTaper.
            for (storageAssignment=SIM_LeftRightTypeEnum.SIM_LEFT; (int)storageAssignment<=thethis.mTaper.Length-1; storageAssignment++)
            {
                mTaperArray.Add(thethis.mTaper[(int)storageAssignment]);
            }
            aJSONObject.Add("mTaper",mTaperArray);

            JArray mHCM2010BaySegmentLengthArray = new JArray();
            // Indexes by storage type from lower to upper bound and keeps only each element's
            // mDataAndFlag.
            for (turnType=(SIM_StorageType)thethis.mHCM2010BaySegmentLength.GetLowerBound(0); (int)turnType<=thethis.mHCM2010BaySegmentLength.GetUpperBound(0); turnType++)
            {
                mHCM2010BaySegmentLengthArray.Add(thethis.mHCM2010BaySegmentLength[(int)turnType].mDataAndFlag);
            }
            aJSONObject.Add("mHCM2010BaySegmentLength",mHCM2010BaySegmentLengthArray);
            
            // Mirrors the previous loop for the second bay segment length table.
            JArray mHCM6thBaySegmentLengthArray = new JArray();
            for (turnType=(SIM_StorageType)thethis.mHCM6thBaySegmentLength.GetLowerBound(0); (int)turnType<=thethis.mHCM6thBaySegmentLength.GetUpperBound(0); turnType++)
            {
                mHCM6thBaySegmentLengthArray.Add(thethis.mHCM6thBaySegmentLength[(int)turnType].mDataAndFlag);
            }
            aJSONObject.Add("mHCM6thBaySegmentLength",mHCM6thBaySegmentLengthArray);
            
        }
    }
}
