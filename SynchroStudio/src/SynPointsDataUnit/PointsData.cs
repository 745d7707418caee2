/*
 * Lists ten section kinds numbered 0 to 9, from csNode first to csPaths last.
 */
namespace SynPointsDataUnit
{
    public enum eCombSection
    {
        csNode,
        csLane,
        csLinks,
        csSignals,
        csSAP,
        csSAP3D,
        csArrows,
        csBulbs,
        csDetects,
        csPaths
    }
}
