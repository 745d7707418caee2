/*
 * Static helpers shared by the lane-and-volume adjustment cases. One appends the original
 * per-movement volumes and lane counts to the running message. The other copies one lane group's
 * settings into another before a case reshapes it.
 */
using System;
using log4net;
using DevExpress.Data;
using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport;
using MappedFields;
using Newtonsoft.Json.Linq;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
	public class HCM7thSignalSupport_ReadLanesAndVolumesUnit
	{
		/// <summary>
		/// Placeholder lane count that cases assign to a movement so it keeps one lane when its
		/// real lanes or volume have been moved elsewhere.
		/// </summary>
		public static readonly int HCM7th_DUMMY_LANE = 1;
        /// <summary>
        /// Appends a header with the case number, then one line each for left, thru and right,
        /// ending with a blank line; the caller's string is extended, never reset.
        /// </summary>
        public static void WriteOriginalVolumesAndLanesToTextFile(ref string currentMessage, double _volLeft, double _volThru, double _volRight, double _lanesLeft, double _lanesThru, double _lanesRight, double caseNumber)
		{
			currentMessage+=System.Environment.NewLine+"Original Volumes and Lanes: For type "+Convert.ToString(caseNumber)+System.Environment.NewLine;
			currentMessage+="Left: "+Convert.ToString(_volLeft)+" in "+Convert.ToString(_lanesLeft)+" lanes."+System.Environment.NewLine;
			currentMessage+="Thur: "+Convert.ToString(_volThru)+" in "+Convert.ToString(_lanesThru)+" lanes."+System.Environment.NewLine;
			currentMessage+="Right: "+Convert.ToString(_volRight)+" in "+Convert.ToString(_lanesRight)+" lanes."+System.Environment.NewLine+System.Environment.NewLine;
		}
        public static void DeepCopyLaneGroup(ref TCLaneGroup toBeCopiedInto, ref TCLaneGroup beingCopiedFrom)
        {
            // Because the target is passed by ref, a group created here is written back into the
            // caller's variable or array slot.
            if (toBeCopiedInto == null)
            {
                toBeCopiedInto = TCLaneGroup.CreateSimple(beingCopiedFrom.LaneGroupApproach(), beingCopiedFrom.LaneGroupNetwork());
            }
            // Field-map values are copied by serializing the source map to JSON and loading that
            // JSON into the target's map.
            JObject _tempToken = MapPersist.MapToJSON(beingCopiedFrom.FieldMap);
            MapPersist.JSONToMap(toBeCopiedInto.FieldMap, _tempToken);
            beingCopiedFrom.ReleaseFieldMap();
            toBeCopiedInto.ReleaseFieldMap();
            // The target takes the source's scenario, then has its volume and initial queue
            // zeroed, so the copy starts with no demand of its own.
            toBeCopiedInto.laneGroupScenario.Assign(beingCopiedFrom.laneGroupScenario);
            toBeCopiedInto.laneGroupScenario.mLaneGroupVolume = 0;
            toBeCopiedInto.laneGroupScenario.mInitialQueue = 0;
            // The copy is not marked as shared, whatever the source's setting.
            toBeCopiedInto.mIsSharedBySettings = false;
            toBeCopiedInto.mReceivingLanes = beingCopiedFrom.mReceivingLanes;
            toBeCopiedInto.mHeavyVehFactor = beingCopiedFrom.mHeavyVehFactor;
            toBeCopiedInto.mApproachGradeFactor = beingCopiedFrom.mApproachGradeFactor;
            toBeCopiedInto.mAreaTypeFactor = beingCopiedFrom.mAreaTypeFactor;
        }
    }
}
