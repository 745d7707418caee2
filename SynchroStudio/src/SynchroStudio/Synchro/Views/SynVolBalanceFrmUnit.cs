/*
 * Holds shared constants for the volume balance form: icon block start indices, fixed grid row
 * positions and the first lane-group slot in its column direction table.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public class SynVolBalanceFrmUnit
    {
        public static TVolumeBalance VolumeBalance { get; set; }
        public static readonly int CircleIconsOffset = 16;
        /// <summary>
        /// Icon blocks are eight apart; the form adds the approach id to a start index, one less
        /// for ids above 5.
        /// </summary>
        public static readonly int ApproachTotalIconsStartIndex = 89;
        public static readonly int UpstreamIconsStartIndex = 97;
        public static readonly int MidblockIconsStartIndex = 105;
        public static readonly int SinkIconsStartIndex = 113;
        public static readonly int rowTotal = 0;
        public static readonly int rowMidblock = 1;
        public static readonly int rowMidblockWt = 2;
        public static readonly int rowFromUp = 3; //Upstream
        /// <summary>
        /// From row 5 on, volume and weight rows alternate, one pair per upstream movement.
        /// </summary>
        public static readonly int rowFromVol1 = 5;
        public static readonly int rowFromUpWt = 4;
        public static readonly int ColToVol1 = 4;
    }
}
