/*
 * Declares two event signatures: a mode switch that passes the anchored state, and a search that
 * passes text.
 */
namespace SynMapQuickAccessFrm
{
    public delegate void TModeChangeEvent(bool aIsMapAnchored);
    public delegate void TSearchEvent(string aSearchStr);
}
