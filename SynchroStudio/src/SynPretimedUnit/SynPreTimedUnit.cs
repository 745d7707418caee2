/*
 * Models a pretimed signal controller. At construction it takes its node list and time plan from
 * the given node, then runs one cycle clock that wraps at the controller cycle length. Each
 * phase's indication comes only from where that clock sits relative to the phase's offset, split,
 * yellow and all-red times. Pedestrian walk is always granted, and the interval, status and
 * history hooks do nothing.
 */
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
      
      mControllerTimePlan = @int.GetTimePlan();
      
      // Fills every slot of the inherited node-ID array from the time plan, so FNodeIDs must have
      // at least as many entries as that array's upper bound.
      nde = mSignalControllerNodeIds.GetLowerBound(0);
      while (nde <= mSignalControllerNodeIds.GetUpperBound(0))
      {
        mSignalControllerNodeIds[nde] = mControllerTimePlan.FNodeIDs[nde];
        nde = nde + 1;
      }
      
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
      // The phase's place in the time plan's cycle gives green, yellow, all red, then blank red.
      var ph = mControllerTimePlan.timePlanScenario.mTimePlanPhases[p];
      tDur = 0;
      if (ph == null)
        return SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
      
      // Position within this phase's own cycle, counted from its offset: with cycle 100, offset 20
      // and clock 35, a is 15.
      int a = GrapHelpUnitUnit.ModulateToBottom(mControllerCycleTime - ph.mPhaseOffset, mSignalControllerCycle);
      // With split 30, all-red 2 and yellow-plus-red 5, a of 0–24 is green, 25–27 yellow, 28–29
      // red and 30 onward blank red.
      if (a >= ph.mExtendedSplit)
      {
        // Next up while the ring's phase ending at this phase's start is in its clearance.
        for (int q = 1; q <= 32; q++)
        {
          // bNextUp is only ever set true here and never cleared, so the caller's initial value
          // stands otherwise.
          var ph2 = mControllerTimePlan.timePlanScenario.mTimePlanPhases[q];
          if (ph2 != null && mControllerTimePlan.timePlanScenario.mTimePlanRings[q] == mControllerTimePlan.timePlanScenario.mTimePlanRings[p]
            && GrapHelpUnitUnit.ModulateToBottom(ph2.mPhaseOffset + ph2.mExtendedSplit, mSignalControllerCycle) == ph.mPhaseOffset
            && mSignalControllerCycle - a <= ph2.PhaseYelPlusRedTime())
            bNextUp = true;
        }
        return SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
      }
      if (a >= ph.mExtendedSplit - ph.mPhaseAllRedtime)
      {
        // tDur is how long the current indication has already been shown.
        tDur = a - (ph.mExtendedSplit - ph.mPhaseAllRedtime);
        return SIM_SignalIndicationEnum.INDICATION_RED;
      }
      if (a >= ph.mExtendedSplit - ph.PhaseYelPlusRedTime())
      {
        tDur = a - (ph.mExtendedSplit - ph.PhaseYelPlusRedTime());
        return SIM_SignalIndicationEnum.INDICATION_YELLOW;
      }
      tDur = a;
      return SIM_SignalIndicationEnum.INDICATION_GREEN;
    }

    public override void GetSigStat(ref TActStat ss, int nde)
    {
    }
    
    public override void IncrementControllerTime()
    {
      // Advances one step and wraps within the cycle length, keeping the clock in step with
      // GetIndicationForLights.
      mControllerCycleTime = GrapHelpUnitUnit.ModulateToBottom(mControllerCycleTime + 1, mSignalControllerCycle);
    }
    
    public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
    {
    }
    
    public override void SetControllerTime(int t)
    {
      mControllerCycleTime = GrapHelpUnitUnit.ModulateToBottom(t, mSignalControllerCycle);
    }
    
    public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
    {
    }
    #endregion
  }
}
