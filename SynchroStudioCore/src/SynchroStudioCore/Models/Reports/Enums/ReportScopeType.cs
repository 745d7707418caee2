/*
 * Chooses which part of the network a report covers: all of it, zones, or a manual selection.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportScopeType
    {
        EntireNetwork,

        Zones,

        ManualSelection
    }

}
