namespace SynchroStudioCore.Synchro.Models.HCM
{
    // The HCM movement number the 6th vehicle window's GetLocalPrimeMovementIndex falls back to for a left lane
    // group, the left turn of the approach whose through movement is NEMA phase 8 (the readers' movement
    // numbering: lefts 1, 3, 5, 7 beside throughs 6, 8, 2, 4).
    public enum SIM_MoveIndex
    {
        /// <summary>
        /// Equals the left-turn movement number 3 in the numbering above, so the two must change
        /// together.
        /// </summary>
        eEx_Left8P = 3
    }
}
