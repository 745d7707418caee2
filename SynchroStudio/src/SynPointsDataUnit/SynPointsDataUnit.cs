/*
 * Static helpers for point data: classify a node into a numeric type code, and step a field enum
 * forward by a fixed number of positions, plus two shared counters.
 */
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using TextDataUnit;

namespace SynPointsDataUnit
{
    public class SynPointsDataUnitUnit
    {
        public static int RecCount { get; set; }

        public static int PrevNode { get; set; }

        /// <summary>
        /// Signal 0, circle-controlled intersection 4, other intersections 3, bends 2, anything
        /// else 1; the signal test comes first, so a signal is never classed as an intersection.
        /// </summary>
        public static int GetNodeType(TCNode Int)
        {
            int nodeType;
            if (Int is TCSignal)
                nodeType = 0;
            else if (Int.IsIntersection())
            {
                if (Int.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    nodeType = 4;
                else
                    nodeType = 3;
            }
            else if (Int.IsBend())
                nodeType = 2;
            else
                nodeType = 1;

            return nodeType;
        }

        public static SIM_FieldEnumPD PD_Pos(SIM_FieldEnumPD curPD)
        {
            // Steps three positions forward in FAPos order, and PD_PosBy2 steps two, mapping back
            // through FAID.
            return TextDataUnitUnit.FAID(TextDataUnitUnit.FAPos(curPD) + 3);
        }

        public static SIM_FieldEnumPD PD_PosBy2(SIM_FieldEnumPD curPD)
        {
            return TextDataUnitUnit.FAID(TextDataUnitUnit.FAPos(curPD) + 2);
        }
    }
}
