// The base of HCM2010_AdjustLanesAndVolume, whose Case1..Case10 classes override these two steps (see the comment on
// HCM2010_AdjustLanesAndVolume).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// The defaults a case falls back to for any step it does not override.
    /// </summary>
    public class HCM2010_AdjustLanesAndVolumeBase : HCM_SignalSupport_ReadLanesAndVolumesUnitBase
    {
        // Rewrites the lanes and volumes of one local approach into a lane scheme the HCM engine accepts.
        // The base scheme keeps the lanes and volumes as they are and only notes them.
        public virtual void execute(HCM2010_SignalNodeData nodeData, int currentApproachIndex, ref int volLeft, ref int lanesLeft,
                                    ref int volThru, ref int lanesThru, ref int volRight, ref int lanesRight, ref string currentMessage)
        {
            HCM_SignalSupport_ReadLanesAndVolumesUnitBase.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage, volLeft, volThru, volRight,
                lanesLeft, lanesThru, lanesRight, 0);
        }

        // Splits the turning volumes of an approach between its shared and its exclusive lanes.
        public virtual void GetVolumeDistribution(HCM2010_SignalNodeData nodeData, ref int leftsInSharedLane, ref int leftsInExclusiveLanes,
                                                  ref int rightsInSharedLane, ref int rightsInExclusiveLanes, int i)
        {
            // Only the shared counts are set; the exclusive counts keep whatever the caller passed
            // in.
            leftsInSharedLane = 0;
            rightsInSharedLane = 0;
        }
    }
}
