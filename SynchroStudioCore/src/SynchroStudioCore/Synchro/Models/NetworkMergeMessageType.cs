/*
 * Enumerates the messages a network merge can report: missing intersections, control-type changes,
 * geometry, distance, crossed-link, unit, license and selection problems, and a data-merged
 * notice.
 */
namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// Values are implicit and count from zero in declaration order, so inserting a member
    /// renumbers every later one.
    /// </summary>
    public enum NetworkMergeMessageType
    {
        IntersectionNotPresentInTargetScenario,
        ControlTypeChnage_UnsignalizedToSignalized,
        ControlTypeChnage_SignalizedToUnsignalized,
        GeometriesDiffer,
        NetworksDistanceExceedsLimit,
        CrossedLinksDetected,
        DataMerged,
        NotAllowedForLightLicense,
        UnitsDiffer,
        NoNodeSelected,
        MultipleNodesInTemplate,
    }
}
