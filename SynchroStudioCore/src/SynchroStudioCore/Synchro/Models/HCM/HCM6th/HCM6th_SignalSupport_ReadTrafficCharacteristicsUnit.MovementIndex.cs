using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;

// The HCM movement number of a lane group of the analysed signal, which the 6th-edition vehicle window's handler
// asks for, as the 7th edition's HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit computes it (on the 6th
// edition's local approaches).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public partial class HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit
    {
        // Left: the left phase of the approach's through phase (on a three-legged node without the opposite leg, the
        // phase of the missing approach); through: 2, 4, 6, 8; right: 12, 14, 16, 18. NOT_DEFINED when not analysed.
        public static int GetMovementIndex(HCM6th_SignalNodeData nodeData, TCLaneGroup aLaneGroup)
        {
            // The number of approaches present tells whether the node is three-legged.
            int filledApproaches = 0;
            for (int i = 1; i <= 4; i++)
                if (nodeData.HCM6th_localApproaches[i] != null)
                    filledApproaches++;

            // Later matches in the loop overwrite earlier ones. A lane group that matches none
            // stays NOT_DEFINED.
            int currentIndex = CommonConstants.NOT_DEFINED;
            for (int i = 1; i <= 4; i++)
            {
                if (AreLaneGroupsEqual(nodeData.HCM6th_localLeftLaneGroup[i], aLaneGroup))
                {
                    if (filledApproaches == 3 &&
                        nodeData.HCM6th_localApproaches[SignalHCM6thSupportParseData.GetCorrespondingOppositeLocalApproachIndex(i)] == null)
                    {
                        // If the opposite leg is missing, the left takes that leg's phase: i = 1
                        // gives 5, 2 gives 7, 3 gives 1 and 4 gives 3.
                        currentIndex = (i * 2 + 3) % 8;
                        if (currentIndex == 0)
                            currentIndex = 8;
                    }
                    else
                    {
                        currentIndex = SignalHCM6thSupportParseData.GetCorrespondingLeft(i * 2);
                    }
                }

                if (AreLaneGroupsEqual(nodeData.HCM6th_localThruLaneGroup[i], aLaneGroup))
                    currentIndex = i * 2;

                if (AreLaneGroupsEqual(nodeData.HCM6th_localRightLaneGroup[i], aLaneGroup))
                    currentIndex = i * 2 + 10;
            }

            return currentIndex;
        }

        // Same node, approach and direction.
        public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            return SignalHCM6thSupportParseData.AreLaneGroupsEqual(firstLaneGroup, secondLaneGroup);
        }
    }
}
