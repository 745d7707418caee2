namespace SynchroStudioCore.Synchro.Structs
{
    //-----------------------------------------------------------------------------
    //	TQueue
    //-----------------------------------------------------------------------------
    public struct TQueue
    {
        /// <summary>
        /// The five arrays start null, and copying the struct shares them, so edits through one
        /// copy show in the other.
        /// </summary>
        public int FrontQueue;
        public int BackQueue;
        public int nPtsBack;
        public int nPtsFront;
        public int frontRate;
        public int backRate;
        //Dynamically allocated array
        public int[] FrontTimes;
        //Dynamically allocated array
        public int[] FrontDists;
        //Dynamically allocated array
        public int[] BackTimes;
        //Dynamically allocated array
        public int[] BackDists;
        //Dynamically allocated array
        public int[] FlowRates;
    };
}
