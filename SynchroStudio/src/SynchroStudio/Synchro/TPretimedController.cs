using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro;

/// <summary>
/// TPretimedController is the signal controller of a NODE that is operating
/// a pretimed controller. It takes the time plan and the node identifiers
/// from the controller's NODE.</summary>
/// <seealso cref="TSignalController">for additional methods available to
/// control signal indications</seealso>
public class TPretimedController : TSignalController, IDisposable
{
    #region Constructors and Initialization
    /// <summary>
    /// Initializes the controller from the time plan of the given node and
    /// transfers the node identifiers.
    /// </summary>
    /// <param name="@int"></param>
    public TPretimedController(CoreNode @int) : base(@int)
    {
        int i = 0;

        mControllerTimePlan = @int.GetTimePlan();

        // transfer the NODE identifiers
        for (i = mSignalControllerNodeIds.GetLowerBound(0); i <= mSignalControllerNodeIds.GetUpperBound(0); i++)
            mSignalControllerNodeIds[i] = mControllerTimePlan.FNodeIDs[i];
        mControllerNodeNumber = mControllerTimePlan.FNodeCount;
    }
    #endregion

    #region Queries
    /// <summary>
    /// not implemented
    /// </summary>
    /// <param name="bClear"></param>
    public override void BeginInterval(bool bClear)
    {
    }

    /// <summary>
    /// The pretimed controller always reports a walk signal, regardless of
    /// the phase passed as a parameter.
    /// </summary>
    /// <param name="pedPhase"></param>
    public override bool ControllerPedestrianWalkSignal(int pedPhase)
    {
            return true;
    }

    /// <summary>
    /// The pretimed controller reports the indication of the phase from its
    /// place in the time plan's cycle: green, yellow, all red, then blank red
    /// until it times again.
    /// </summary>
    /// <param name="p"></param>
    /// <param name="tDur"></param>
    /// <param name="bNextUp"></param>
    /// <returns></returns>
    public override SIM_SignalIndicationEnum GetIndicationForLights(int p, ref int tDur, ref bool bNextUp)
    {
        CorePhase ph = mControllerTimePlan.timePlanScenario.mTimePlanPhases[p];
        tDur = 0;
        if (ph == null)
            return SIM_SignalIndicationEnum.INDICATION_BLANK_RED;

        int a = GrapHelpUnitUnit.ModulateToBottom(mControllerCycleTime - ph.mPhaseOffset, mSignalControllerCycle);
        if (a >= ph.mExtendedSplit)
        {
            // next up while the ring's phase ending at this phase's start is in its clearance
            for (int q = 1; q <= 32; q++)
            {
                CorePhase ph2 = mControllerTimePlan.timePlanScenario.mTimePlanPhases[q];
                if (ph2 != null && mControllerTimePlan.timePlanScenario.mTimePlanRings[q] == mControllerTimePlan.timePlanScenario.mTimePlanRings[p]
                    && GrapHelpUnitUnit.ModulateToBottom(ph2.mPhaseOffset + ph2.mExtendedSplit, mSignalControllerCycle) == ph.mPhaseOffset
                    && mSignalControllerCycle - a <= ph2.PhaseYelPlusRedTime())
                    bNextUp = true;
            }
            return SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
        }
        if (a >= ph.mExtendedSplit - ph.mPhaseAllRedtime)
        {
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

    /// <summary>
    /// not implemented
    /// </summary>
    /// <param name="ss"></param>
    /// <param name="nde"></param>
    public override void GetSigStat(ref TActStat ss, int nde)
    {
    }
    #endregion Queries

    #region Commands
    /// <summary>
    /// Advances the time in cycle one step.
    /// </summary>
    public override void IncrementControllerTime()
    {
        mControllerCycleTime = GrapHelpUnitUnit.ModulateToBottom(mControllerCycleTime + 1, mSignalControllerCycle);
    }
        #endregion Commands

    #region History
        public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            // no-op for Pretimed Controllers
        }
        public override void SetControllerTime(int t)
        {
            mControllerCycleTime = GrapHelpUnitUnit.ModulateToBottom(t, mSignalControllerCycle);
        }


        public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
           
        }
        #endregion History
}
