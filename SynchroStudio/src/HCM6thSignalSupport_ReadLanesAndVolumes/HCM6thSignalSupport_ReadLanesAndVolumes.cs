/*
 * Provides two helpers for the per-case lane and volume adjusters. The first appends a readable
 * block of the unadjusted left, through and right volumes and lane counts to a running message.
 * The second copies one lane group's settings into another, creating the target when it is null.
 * The copy moves the field map through a JSON object, then copies the scenario and a few factor
 * fields explicitly, and zeroes volume and initial queue. The case classes log first and copy only
 * when they need a synthesized lane group.
 */
using System;

using static DirectoryUnit.DirectoryUnitUnit;
using static ExceptionTracking.ExceptionTrackingUnit;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using SynchroStudio.Models.V12.Core;
using MappedFields;
using GrapHelpUnit;

namespace HCM6thSignalSupport_ReadLanesAndVolumes
{
    public class HCM6thSignalSupport_ReadLanesAndVolumesUnit
    {
        #region Attributes
        /// <summary>
        /// Lane count placed in a movement slot that would otherwise be empty. For example, the
        /// adjusters use it for the through slot when only right lanes remain.
        /// </summary>
        public static readonly int HCM6th_DUMMY_LANE = 1; //This is a fake lane.
        #endregion

        #region Methods

        /// <summary>
        /// Appends to currentMessage and performs no file I/O. A header line carries caseNumber,
        /// then there is one line per movement and a blank line at the end. Values go through
        /// Convert.ToString, so fractional volumes or lane counts print with their decimals.
        /// </summary>
        public static void WriteOriginalVolumesAndLanesToTextFile(ref string currentMessage,
                                                                  double _volLeft,
                                                                  double _volThru,
                                                                  double _volRight,
                                                                  double _lanesLeft,
                                                                  double _lanesThru,
                                                                  double _lanesRight,
                                                                  double caseNumber)
        {
            currentMessage += Environment.NewLine + "Original Volumes and Lanes: For type " + Convert.ToString(caseNumber) + Environment.NewLine;
            currentMessage += "Left: " + Convert.ToString(_volLeft) + " in " + Convert.ToString(_lanesLeft) + " lanes." + Environment.NewLine;
            currentMessage += "Thur: " + Convert.ToString(_volThru) + " in " + Convert.ToString(_lanesThru) + " lanes." + Environment.NewLine;
            currentMessage += "Right: " + Convert.ToString(_volRight) + " in " + Convert.ToString(_lanesRight) + " lanes." + Environment.NewLine + Environment.NewLine;
        }


        /// <summary>
        /// Only toBeCopiedInto can be replaced, and only when it is null, so a caller can pass an
        /// array slot and have the new group stored there. beingCopiedFrom must be non-null,
        /// because its approach, network and field map are read.
        /// </summary>
        public static void DeepCopyLaneGroup(ref TCLaneGroup toBeCopiedInto,
                                             ref TCLaneGroup beingCopiedFrom)
        {
            if (toBeCopiedInto == null)
            {
                toBeCopiedInto = TCLaneGroup.CreateSimple(beingCopiedFrom.LaneGroupApproach(), beingCopiedFrom.LaneGroupNetwork());
            }
            // Mapped fields are transferred through a JSON object rather than by assigning the
            // source map reference to the target.
            Newtonsoft.Json.Linq.JObject tempMap = MapPersist.MapToJSON(beingCopiedFrom.FieldMap);
            MapPersist.JSONToMap(toBeCopiedInto.FieldMap, tempMap);

            // Both maps are released only after the JSON transfer has read the source and written
            // the target.
            beingCopiedFrom.ReleaseFieldMap();
            toBeCopiedInto.ReleaseFieldMap();

            // Scenario values are copied after the map. Volume and initial queue are then zeroed,
            // so the copy starts with no demand of its own; Case10 sets its adjusted volume to 1
            // afterwards.
            toBeCopiedInto.laneGroupScenario.Assign(beingCopiedFrom.laneGroupScenario);
            toBeCopiedInto.laneGroupScenario.mLaneGroupVolume = 0;
            toBeCopiedInto.laneGroupScenario.mInitialQueue = 0;

            //I copy the important fields, everything else may be trash.
            toBeCopiedInto.mIsSharedBySettings = false; // too important to be reset.
            // Receiving lanes and the heavy-vehicle, grade and area-type factors are carried over
            // explicitly, alongside the map copy.
            toBeCopiedInto.mReceivingLanes = beingCopiedFrom.mReceivingLanes;
            toBeCopiedInto.mHeavyVehFactor = beingCopiedFrom.mHeavyVehFactor;
            toBeCopiedInto.mApproachGradeFactor = beingCopiedFrom.mApproachGradeFactor;
            toBeCopiedInto.mAreaTypeFactor = beingCopiedFrom.mAreaTypeFactor;
        }
        #endregion
    }
}
