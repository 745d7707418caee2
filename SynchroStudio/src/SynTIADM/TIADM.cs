using System.Linq;

using Syrolio.Synchro;
using GrapHelpUnit;

namespace SynTIADM
{
  /// <summary>
  /// Dist and Time count from SourceNodeID, not NodeID. Time is in tenths, so 125 means 12.5.
  /// </summary>
  public struct ApproachData
  {
    public bool HasLanes;
    public long NodeID;
    public long SourceNodeID;
    public long ApprID;
    public int  Dist;	// this is  from SOURCE node NOT this node
    public int  Time;	//tenths   time from source
    public int  TotVol;
    public bool UTurn;
    public bool Left;
    public bool Left2;
    public bool Thru;
    public bool Right2;
    public bool Right;
  }
  /// <summary>
  /// Same rule as ApproachData: Dist and Time start at the source node.
  /// </summary>
  public struct ExternalNodeData
  {
    public long NodeID;
    public bool HasLanes;
    public int  Dist;	// this is  from SOURCE node NOT this node
    public int Time;	//tenths   time from source
    public long SourceNodeID;
  }

  public struct InternalNodeData
  {
    public long NodeID;
    public ApproachData[] Approachs;
  }
  /// <summary>
  /// One movement from FromNode through ThruNode to ToNode.
  /// </summary>
  public struct PossibleMovements
  {
    public long FromNode;
    public long ThruNode;
    public long ToNode;
    public long Appr;
    public DirectionEnum Move;
    public double delay;
    public double Time;
    public double Dist;
    public int PHFVol;
    public bool IsBend;
  }
  public struct RouteType
  {
    public int[] Rt;
    public double[] Wt;
  }
}
