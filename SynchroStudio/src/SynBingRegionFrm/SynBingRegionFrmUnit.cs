/*
 * Holds static state shared by all callers: a form reference, a network object and a fixed height
 * value.
 */
using SynchroStudio.Models.V12.Core;

namespace SynBingRegionFrm
{
    public class SynBingRegionFrmUnit
    {
        public static TBingRegionForm frmBingRegion { get; set; }
        public static TCNetwork Net { get; set; }

        public static readonly int gHeightAddition = 52;
    }

}
