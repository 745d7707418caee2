using System;
using SynNetworkSUnitHelper.Nodes;
using SynchroStudio.Models.SignalNetworkItems.Helpers.NodeHelpers;
using SynReportUnit;
using SignalControllerUnit;
using GrapHelpUnit;
using CommonTypesUnit;
using SimHistoryUnit;

namespace SynPretimedUnit
{
  /// <summary>
  /// This declares a pretimed controller that overrides SignalController's virtuals
  /// </summary>
  public class TPretimedController : TSignalController, IDisposable
  {
    
    
    public TPretimedController(SynchroStudio.Models.V12.Core.TCNode @int)
      : base(@int)
    {
      int nde = 0;
      
      // The time plan must be read before the loop, which copies its node IDs.
      mControllerTimePlan = @int.GetTimePlan();
      
      nde = mSignalControllerNodeIds.GetLowerBound(0);
      // Walks the bounds of mSignalControllerNodeIds, not of FNodeIDs, so FNodeIDs needs an entry
      // at every index of that array or the copy throws.
      while (nde <= mSignalControllerNodeIds.GetUpperBound(0))
      {
        mSignalControllerNodeIds[nde] = mControllerTimePlan.FNodeIDs[nde];
        nde = nde + 1;
      }
      
      // The count comes from the plan, not from how many IDs were copied above.
      mControllerNodeNumber = mControllerTimePlan.FNodeCount;
    }
    
    #region " Pretimed phase virtuals"
    

    public override void BeginInterval(bool bClear)
    {
    }
    
    public override bool ControllerPedestrianWalkSignal(int pedPhase)
    {
      // Pretimed signals always give the pedestrian walk.
      return true;
    }
    
    public override SIM_SignalIndicationEnum GetIndicationForLights(int p, ref int tDur, ref bool bNextUp)
    {
      return SIM_SignalIndicationEnum.INDICATION_GREEN;
    }

    public override void GetSigStat(ref TActStat ss, int nde)
    {
    }
    
    public override void IncrementControllerTime()
    {
    }
    
    public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
    {
    }
    
    public override void SetControllerTime(int t)
    {
    }
    
    public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
    {
    }
    #endregion
  }
}
