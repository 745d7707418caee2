using GrapHelpUnit;
using Syrolio.Synchro;
using SynVirtualControllerUnit;
using SynSignalsBoxUnit;

namespace SynVirtualControllerDataUnit
{
  public struct SIM_VirtualControllerChannelRecord
  {
    public int mChannelType;
    public int mChannelSource;
  };

  public struct SIM_VirtualControllerOverlapRecord // relates to overlaps
  {
    public int[] mOverlapIncludedPhases;
    public int[] mOverlapModifierPhases;
    public int mOverlapType;	// relates to controller overlaps
  };

  /// <summary>
  /// Both array fields are null in a default instance. Copies of this struct share the same arrays.
  /// </summary>
  public struct SIM_VirtualControllerSignalHead
  {
    public int mNodeId;	// same nodeid for all heads
    public SIM_SignalsBoxType mSignalsBoxType;
    public int mSignalHeadApproachId;	// to take SignalHead channel
    public DirectionEnum[] mSignalHeadDirections;
    public int[] mSignalHeadChannels;
    public bool mToDraw;
  };
}
