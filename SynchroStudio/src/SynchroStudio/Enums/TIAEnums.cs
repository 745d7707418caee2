/*
 * Static holder for the trip-generation view state: main view or ITE view.
 */
namespace SynchroStudio.Enums
{
    public static class TIAEnums
    {
        public enum TripGenerationViewState
        {
            MainView,
            ITEView
        }
    }
}
