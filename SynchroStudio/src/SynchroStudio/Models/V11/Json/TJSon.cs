/*
 * Serializes an approach as JSON. The header step is overridden empty, so no ObjType field is
 * written. The children step writes the lane groups as nested objects, each built by its own
 * converter's ToJSON, followed by several arrays. Each array copies either plain values or each
 * element's mDataAndFlag, walking index ranges with enum-typed loop variables.
 */
using System.Windows.Ink;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GrapHelpUnit;
using SignGlobalUnit;
using SynchroStudio.Models.V11;
using SynchroStudio.Models.V11.Core;

namespace SynchroStudio.Models.V11.Json
{
    public class TJSONApproachConverter : TJSONBaseClass
    {
        public TJSONApproachConverter()
        {
        }

        protected override void ExportHeaderData(TBaseClass aObject, ref JObject aJSONObject)
        {
        }
        protected override void ExportChildren(TBaseClass aObject, ref JObject aJSONObject)
        {
            TCApproach lApproach = (TCApproach)aObject;
            JArray lArray = new JArray();
            // The direction enum drives the loop, with a cast to byte for the bound check and to
            // int for indexing. Null slots are skipped, so the output is compacted and positions
            // no longer match directions. For example, if only slots 0 and 2 hold groups, the
            // array gets two entries, at positions 0 and 1.
            for (DirectionEnum lDirection = (DirectionEnum)lApproach.lngrps.GetLowerBound(0); (byte)lDirection <= lApproach.lngrps.GetUpperBound(0); lDirection++)
            {
                if (lApproach.lngrps[(int)lDirection] != null)
                {
                    lArray.Add(new TJSONLaneGroupConverter().ToJSON(lApproach.lngrps[(int)lDirection]));
                }
            }
            aJSONObject.Add("lngrps", lArray);

            lArray = new JArray();
            // Selected() is called again for the bound check and for every element, and values go
            // out in index order. The key is a literal string containing dots, not a nested path.
            for (int i = 0; i <= (lApproach.scenarios.Selected()).sinkWtFact.Length - 1; i++)
            {
                lArray.Add((lApproach.scenarios.Selected()).sinkWtFact[i]);
            }
            aJSONObject.Add("scenarios.Selected.sinkWtFact", lArray);

            lArray = new JArray();
            for (int i = 0; i <= (lApproach.scenarios.Selected()).SinkFromVol.Length - 1; i++)
            {
                lArray.Add((lApproach.scenarios.Selected()).SinkFromVol[i]);
            }
            aJSONObject.Add("scenarios.Selected.SinkFromVol", lArray);

            lArray = new JArray();
            // This loop starts at SIM_LEFT instead of the array's lower bound and runs while its
            // integer value is at most Length - 1. It writes the entries from SIM_LEFT's index to
            // the end.
            for (SIM_LeftRightTypeEnum lLeftRight = SIM_LeftRightTypeEnum.SIM_LEFT; (int)lLeftRight <= lApproach.mStorageLength.Length - 1; lLeftRight++)
            {
                lArray.Add(lApproach.mStorageLength[(int)lLeftRight]);
            }
            aJSONObject.Add("mStorageLength", lArray);

            lArray = new JArray();
            for (SIM_LeftRightTypeEnum lLeftRight = (SIM_LeftRightTypeEnum)lApproach.mFStorageLanes.GetLowerBound(0); (int)lLeftRight <= lApproach.mFStorageLanes.GetUpperBound(0); lLeftRight++)
            {
                // Only each element's mDataAndFlag is written, not the element itself.
                lArray.Add(lApproach.mFStorageLanes[(int)lLeftRight].mDataAndFlag);
            }
            aJSONObject.Add("mFStorageLanes", lArray);

            lArray = new JArray();
            for (SIM_ChangeLaneDistanceType lLaneChange = (SIM_ChangeLaneDistanceType)lApproach.mLaneChangeDists.GetLowerBound(0); (int)lLaneChange <= lApproach.mLaneChangeDists.GetUpperBound(0); lLaneChange++)
            {
                lArray.Add(lApproach.mLaneChangeDists[(int)lLaneChange].mDataAndFlag);
            }
            aJSONObject.Add("mLaneChangeDists", lArray);

            lArray = new JArray();
            for (SIM_LeftRightTypeEnum lLeftRight = SIM_LeftRightTypeEnum.SIM_LEFT; (int)lLeftRight <= lApproach.mTaper.Length - 1; lLeftRight++)
            {
                lArray.Add(lApproach.mTaper[(int)lLeftRight]);
            }
            aJSONObject.Add("mTaper", lArray);

            lArray = new JArray();
            // The HCM2010 and HCM6th bay segment arrays are walked the same way over their own
            // bounds. They produce two separate arrays, each indexed by SIM_StorageType.
            for (SIM_StorageType lType = (SIM_StorageType)lApproach.mHCM2010BaySegmentLength.GetLowerBound(0); (int)lType <= lApproach.mHCM2010BaySegmentLength.GetUpperBound(0); lType++)
            {
                lArray.Add(lApproach.mHCM2010BaySegmentLength[(int)lType].mDataAndFlag);
            }
            aJSONObject.Add("mHCM2010BaySegmentLength", lArray);

            lArray = new JArray();
            for (SIM_StorageType lType = (SIM_StorageType)lApproach.mHCM6thBaySegmentLength.GetLowerBound(0); (int)lType <= lApproach.mHCM6thBaySegmentLength.GetUpperBound(0); lType++)
            {
                lArray.Add(lApproach.mHCM6thBaySegmentLength[(int)lType].mDataAndFlag);
            }
            aJSONObject.Add("mHCM6thBaySegmentLength", lArray);
        }
    }
}
