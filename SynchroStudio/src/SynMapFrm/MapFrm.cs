/*
 * Declares two enums. TToolbarEnum starts at 1, so its default value 0 matches no member.
 */
namespace SynMapFrm
{
    public enum TToolbarEnum
    {
        etbZoom = 1,
        etbMapping = 2,
        etbTemplate = 3,
        etbNode = 4,
        etbLink = 5,
        etbApproach = 6,
        etbHCM = 7
    }

    public enum eMapSel
    {
        msNone,
        msNode,
        msMulti,
        msLink,
        msDiagram,
        msSignal,
        msDetector
    };
}
