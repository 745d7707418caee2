/*
 * Holds a node id with its approach array, and a from, node and to triple with its turn direction.
 */
using GrapHelpUnit;
using Syrolio.Synchro;
using linecalc6;
using SynTIADM;

namespace SynTIAIntegrityThreadUnit
{
  struct InternalNodeData
  {
    public long NodeID;
    public ApproachData[] Approachs;
  }
  public struct PossMoves 
  {
    public long FromNode;
    public long NodeID;
    public long ToNode;
    public DirectionEnum Move;
  }
}
