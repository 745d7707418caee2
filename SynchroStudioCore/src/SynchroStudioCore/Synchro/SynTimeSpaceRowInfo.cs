namespace SynchroStudioCore.Synchro
{
    // One row (intersection) of the time-space diagram: the program's name for TSRowInfo (SynchroStudio
    // src/BASE/synchro/21.0/Universal/TimeSpaceDiagramFrm.cs), same fields.
    public struct SynTimeSpaceRowInfo
    {
        public int DUp;             // the master initialized progression up and down
        public int DDn;
        public int I;
        public int Y;               // y from bottom of axis
        public int distUp;
        public int distDn;
        /// <summary>
        /// In a new or default struct both delay arrays are null, so they must be allocated before
        /// any element is read or written.
        /// </summary>
        public int[] delaysUp;
        public int[] delaysDn;

        public double intDelay;     // current passer int delay
    }
}
