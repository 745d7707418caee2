/*
 * Data record holding two arrays of phase numbers and an integer overlap type.
 */
namespace SimVirtualControllerDataUnit
{
    public struct SIM_VirtualControllerOverlapRecord
    {
        public int[] mOverlapIncludedPhases;
        public int[] mOverlapModifierPhases;
        public int mOverlapType;
    }
}
