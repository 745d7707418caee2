namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// The movement slots of one approach in the TWSC engine's per-lane arrays (doesMovementExist, the lane results;
    /// HCM2010TWSCLanePresenter uses it): U-turn, left, through, right, as the built HCM6thTWSCLanePresenter counts
    /// them (0..3); the second major approach's slots start after the first one's four.
    /// </summary>
    public enum LaneGroupLaneID
    {
        LaneGroupLaneID_LT = 0,
        LaneGroupLaneID_Left = 1,
        LaneGroupLaneID_Thru = 2,
        LaneGroupLaneID_Right = 3,
        /// <summary>
        /// This is a count, not a slot: with four slots per approach, the second approach's left
        /// slot is 4 + 1 = 5.
        /// </summary>
        LaneGroupLaneID_MaxLaneGroupLanes = 4
    }
}
