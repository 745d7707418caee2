namespace SynchroStudio.Synchro.Views
{
    // The map quick-access bar's search: the text to find, handed to the map window
    // (SynMapFrm.MapQuickAccessFrmSeach).
    public delegate void TSearchEvent(string aSearchStr);
}
