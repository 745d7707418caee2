/*
 * Provides two helpers for lane and volume handling. One appends a block of original left, thru
 * and right volumes and lane counts to a log string. The other deep-copies one lane group into
 * another, creating the target if needed and clearing its volume.
 */
using System;


using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Factories;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Common.MappedFields;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    public class HCM_SignalSupport_ReadLanesAndVolumesUnitBase
    {
        public static readonly int HCM_DUMMY_LANE = 1; // When subbing in a thru lane, we need one lane for the veh to enter.

        /* (LEFT, THRU, RIGHT) */
        public static void WriteOriginalVolumesAndLanesToTextFile(ref string currentMessage, double _volLeft, double _volThru, double _volRight, double _lanesLeft, double _lanesThru, double _lanesRight, double caseNumber)
        {
            currentMessage += Environment.NewLine + "Original Volumes and Lanes: For type " + Convert.ToString(caseNumber) + System.Environment.NewLine;
            currentMessage += "Left: " + Convert.ToString(_volLeft) + " in " + Convert.ToString(_lanesLeft) + " lanes." + System.Environment.NewLine;
            currentMessage += "Thru: " + Convert.ToString(_volThru) + " in " + Convert.ToString(_lanesThru) + " lanes." + System.Environment.NewLine;
            currentMessage += "Right: " + Convert.ToString(_volRight) + " in " + Convert.ToString(_lanesRight) + " lanes." + System.Environment.NewLine + System.Environment.NewLine;
        }

        /// <summary>
        /// Copies beingCopiedFrom into toBeCopiedInto, creating the target through the source's
        /// network factory when it is null. Because the target is passed by ref, a newly created
        /// group lands in the caller's variable or array slot. The source must be non-null, and
        /// both groups must be TSLaneGroup for the final casts.
        /// </summary>
        public static void DeepCopyLaneGroup(ref TCLaneGroup toBeCopiedInto, ref TCLaneGroup beingCopiedFrom)
        {
            JObject jo = null; 

            if (toBeCopiedInto == null)
            {
                toBeCopiedInto = NetworkObjectFactory.Of(beingCopiedFrom.LaneGroupNetwork()).CreateLaneGroup(beingCopiedFrom.LaneGroupApproach(), beingCopiedFrom.LaneGroupNetwork());
            }

            // The field map is copied by a JSON round trip, and both maps are released afterwards.
            jo = MapPersist.MapToJSON(beingCopiedFrom.FieldMap);

            MapPersist.JSONToMap(toBeCopiedInto.FieldMap, jo);

            beingCopiedFrom.ReleaseFieldMap();
            toBeCopiedInto.ReleaseFieldMap();

            // The scenario is assigned first, then volume and initial queue are reset to 0 and the
            // shared flag cleared, so the copy keeps the source's settings but none of its volume.
            toBeCopiedInto.laneGroupScenario.Assign(beingCopiedFrom.laneGroupScenario);
            toBeCopiedInto.laneGroupScenario.mLaneGroupVolume = 0;
            toBeCopiedInto.laneGroupScenario.mInitialQueue = 0;
            toBeCopiedInto.mIsSharedBySettings = false;

            // These four fields are copied directly after the field-map transfer.
            toBeCopiedInto.mReceivingLanes = beingCopiedFrom.mReceivingLanes;
            ((TSLaneGroup)toBeCopiedInto).mHeavyVehFactor = ((TSLaneGroup)beingCopiedFrom).mHeavyVehFactor;
            ((TSLaneGroup)toBeCopiedInto).mApproachGradeFactor = ((TSLaneGroup)beingCopiedFrom).mApproachGradeFactor;
            ((TSLaneGroup)toBeCopiedInto).mAreaTypeFactor = ((TSLaneGroup)beingCopiedFrom).mAreaTypeFactor;
        }
    }// End of class HCM_SignalSupport_ReadLanesAndVolumes_UnitBase.

}// End of namespace.
