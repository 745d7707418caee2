/*
 * Maps a node to an integer type code and moves a field enum a fixed number of positions forward,
 * keeping a record count and a previous node in static state.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Models
{
    public class SynPointsDataModel
    {
        public static int RecCount { get; set; }
        public static int PrevNode { get; set; }
        /// <summary>
        /// Codes: 0 signal, 4 merge intersection, 3 other intersection, 2 bend, 1 anything else.
        /// </summary>
        public static int GetNodeType(CoreNode Int)
        {
            int iResult = 0;
            // Signals are tested first, so they never reach the intersection branch.
            if (Int is CoreSignal)
            {
                iResult = 0;
            }
            else if (Int.IsIntersection())
            {
                if (Int.nodeScenario.mUnsigNodeType == ControlTypeEnum.NODE_TYPE_MERGE)
                {
                    iResult = 4;
                }
                else
                {
                    iResult = 3;
                }
            }
            else if (Int.IsBend())
            {
                iResult = 2;
            }
            else
            {
                iResult = 1;
            }
            return iResult;
        }

        /// <summary>
        /// Converts curPD to its position with FAPos, adds 3, and maps back with FAID.
        /// </summary>
        public static SIM_FieldEnumPD PD_Pos(SIM_FieldEnumPD curPD)
        {
            return TextDataUnitUnit.FAID(TextDataUnitUnit.FAPos(curPD) + 3);
        }

        /// <summary>
        /// Same as PD_Pos, but steps two positions.
        /// </summary>
        public static SIM_FieldEnumPD PD_PosBy2(SIM_FieldEnumPD curPD)
        {
            return TextDataUnitUnit.FAID(TextDataUnitUnit.FAPos(curPD) + 2);
        }
    }
}
