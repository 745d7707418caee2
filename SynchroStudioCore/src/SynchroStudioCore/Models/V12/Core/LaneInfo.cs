using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // One lane of an approach at the stop bar: the movements it carries and, by movement, the node and the
    // leg they leave for.
    public class LaneInfo
    {
        /// <summary>
        /// DestNodeId and DestAppId have 7 slots each and share an index, so slot i of both
        /// describes the same movement.
        /// </summary>
        public SetOf<DirectionEnum> DirectionSet = new SetOf<DirectionEnum>();
        public int[] DestNodeId = new int[7];
        public int[] DestAppId = new int[7];
    }
}
