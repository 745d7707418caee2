namespace SynchroStudioCore.Synchro
{
    // The map's link information (NetworkVolDiagram): the approach's network, and the coordinatability factor of its
    // link that the last SynNetwork.UpdateApproachCoordFactor for it found (0 where the link has no coordination).
    public partial class SynApproach
    {
        public int mApproachCoordFactor;

        public SynNetwork GetNetA()
        {
            // This is null when the approach's network is not a SynNetwork.
            return mApproachNet as SynNetwork;
        }
    }
}
