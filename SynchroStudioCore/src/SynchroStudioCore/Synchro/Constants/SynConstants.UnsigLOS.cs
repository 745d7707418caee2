namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        // The HCM level of service of an unsignalized intersection from its control delay (the map's node information
        // and the report writers spell it here): the report unit's bands.
        public static string DoHCMUnsLos(double delay) => SynReportUnit.SynReportUnitUnit.DoHCMUnsLos(delay);
    }
}
