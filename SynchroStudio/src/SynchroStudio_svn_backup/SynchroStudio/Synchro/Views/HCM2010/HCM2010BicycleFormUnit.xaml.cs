/*
 * Holds fixed row positions for the bicycle form's cross street, through lane, bicycle lane and
 * paved shoulder width rows.
 */
namespace SynchroStudio.Synchro.Views.HCM2010
{
    public class HCM2010BicycleFormUnit
    {
        public const int RowCrossStreetWidthIndex = 3;
        public const int RowThroughLaneWidthIndex = 5;
        public const int RowBicycleLaneWidthIndex = 6;
        public const int RowPavedShoulderWidthIndex = 7;
    }
}
