namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        // The HCM level of service of an unsignalized intersection from its control delay in seconds (the map's node
        // information): A up to 10 s, B up to 15, C up to 25, D up to 35, E up to 50, F beyond.
        public static string DoHCMUnsLos(double delay)
        {
            if (delay <= 10) return "A";
            if (delay <= 15) return "B";
            if (delay <= 25) return "C";
            if (delay <= 35) return "D";
            if (delay <= 50) return "E";
            return "F";
        }
    }
}
