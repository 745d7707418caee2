/*
 * Translates one signalized node into the general-input fields of an HCM6th_SIGNAL_IN record: area
 * type, the compass direction of phase 2, a Lead/Lag/-- sequence per phase, left-turn mode strings
 * per phase, and protected right-overlap flags. The four local approach slots (1 to 4) in
 * HCM6th_SignalNodeData drive the per-approach loops. TSSignal supplies the time plan, the turn
 * types and its own approach slots 1 to 9. GetGeneralInputs and modelDoGetGeneralInputs run the
 * same steps in the same order, but only GetGeneralInputs checks geometric orientation before
 * choosing a right-overlap phase. It does this through local lambdas that walk the node's slots
 * around a fixed ring. Every array write targets row 1, with phase numbers as columns.
 */
using SynchroStudioCore;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;


namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
  /// <summary>
  /// Every method except the constructor is static and works only on its arguments, so callers
  /// never need an instance.
  /// </summary>
  public class HCM6th_SignalSupportGeneralInputs
  {
    public HCM6th_SignalSupportGeneralInputs()
    {

    }

    /// <summary>
    /// Fills parameters in place and returns string.Empty on every path. Area type and phase 2
    /// direction are set first, then sequences, left modes and right overlaps. PhaseSequenceN and
    /// PhaseLeftModeN entries for which nothing is computed keep whatever the caller put there,
    /// while PhaseProtRightN row 1 is fully reset.
    /// </summary>
    public static string GetGeneralInputs(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
    {
      string currentLeftMovementLeftMode = string.Empty;
      string currentThruMovementLeftMode = string.Empty;
      string currentPhaseSequence = string.Empty;
      SIM_TurnTypeEnum turnTypeN16 = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
      int phaseIndex = 0;

      // Approaches match by source node id, destination node id and approach id, not by reference,
      // so a node approach and a local one describing the same leg compare equal.
      GetGeneralInputs_DoGetParseData_AreApproachesEqual DoGetParseData_AreApproachesEqual = null;
      DoGetParseData_AreApproachesEqual = (TCApproach currentNodeApproach, TCApproach localApproach) =>
      {
        // Two nulls count as equal and exactly one null never matches, which also keeps the field
        // reads on the next line away from null.
        if (currentNodeApproach == null && localApproach == null) return true;
        if (currentNodeApproach == null && localApproach != null || currentNodeApproach != null && localApproach == null) return false;
        if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId && currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId && currentNodeApproach.mApproachId == localApproach.mApproachId) return true;

        return false;
      };

      GetGeneralInputs_GetApproachIndex GetApproachIndex = null;
      // Maps a local slot to the mApproachId of the node approach that equals it, or to
      // HCM_NOT_DEFINED when the local slot is empty or no node slot matches.
      GetApproachIndex = (int localIndex, TSSignal GetApproachIndex_currentNode)
        =>
      {
        int approachidx = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

        // Wraps the index into 1..4 so callers can pass runIndex plus up to 3: 5 becomes 1, 6
        // becomes 2, 7 becomes 3, and 4 stays 4 because a remainder of 0 is turned back into 4.
        localIndex = localIndex % 4;
        if (localIndex == 0) localIndex = 4;
        if (nodeData.HCM6th_localApproaches[localIndex] == null) return approachidx;

        // Node slots 1 to 9 are scanned in order and the first equal approach wins; its
        // mApproachId is returned, not the slot number i.
        for (int i = 1; i <= 9; i++)
        {
          if (!(GetApproachIndex_currentNode.mApproachs[i] != null
              && DoGetParseData_AreApproachesEqual(GetApproachIndex_currentNode.mApproachs[i], nodeData.HCM6th_localApproaches[localIndex]))
            ) continue;
          approachidx = GetApproachIndex_currentNode.mApproachs[i].mApproachId;
          return approachidx;
        }

        return approachidx;
      };


      GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex LookUpNextAntiClockwiseApproachIndex = null;
      // Fixed ring over the node slots with the centre 5 left out: 1→2→3→6→9→8→7→4→1. Slot 5 or
      // any value outside 1..9 has no successor and yields HCM_NOT_DEFINED.
      LookUpNextAntiClockwiseApproachIndex = (int currentApproachIndex)
        =>
      {
        int nextAntiClockwiseApproachIndex;
        if (currentApproachIndex == 1) nextAntiClockwiseApproachIndex = 2;
        else if (currentApproachIndex == 2) nextAntiClockwiseApproachIndex = 3;
        else if (currentApproachIndex == 3) nextAntiClockwiseApproachIndex = 6;
        else if (currentApproachIndex == 4) nextAntiClockwiseApproachIndex = 1;
        else if (currentApproachIndex == 6) nextAntiClockwiseApproachIndex = 9;
        else if (currentApproachIndex == 7) nextAntiClockwiseApproachIndex = 4;
        else if (currentApproachIndex == 8) nextAntiClockwiseApproachIndex = 7;
        else if (currentApproachIndex == 9) nextAntiClockwiseApproachIndex = 8;
        else nextAntiClockwiseApproachIndex = HCM_CommonConstantsBase.HCM_NOT_DEFINED;

        return nextAntiClockwiseApproachIndex;
      };



      GetGeneralInputs_GetNumberOfLanesOnCurrentApproach GetNumberOfLanesOnCurrentApproach = null;
      // Adds mLaneGroupLanesNumber over the lane groups indexed from LN_LEFT_TURN_2 up to index 6.
      // A null approach or one with no groups gives 0, and the neighbour search then treats that
      // slot as absent.
      GetNumberOfLanesOnCurrentApproach = (TCApproach currentApproach) =>
      {
        int numberOfCurrentApproachLanes = 0;
        if (currentApproach == null) return numberOfCurrentApproachLanes;
        for (DirectionEnum direction = DirectionEnum.LN_LEFT_TURN_2; (int)direction <= 6; direction++) if (currentApproach.lngrps[(int)direction] != null) numberOfCurrentApproachLanes += currentApproach.lngrps[(int)direction].mLaneGroupLanesNumber;

        return numberOfCurrentApproachLanes;
      };


      GetGeneralInputs_GetAntiClockWiseNeighbor GetAntiClockWiseNeighbor = null;
      // Treats the given approach id as a node slot and returns 0 if it is 0 or that slot is
      // empty. Otherwise it steps around the ring and returns the first slot whose approach has at
      // least one lane. Example: starting at 2 with slot 3 empty and slot 6 holding two lanes, it
      // returns 6.
      GetAntiClockWiseNeighbor = (int currentApproachIndex, TSSignal GetAntiClockWiseNeighbor_currentNode) =>
      {
        int nextAntiClockwiseApproachIndex = 0;

        if (currentApproachIndex == 0) return nextAntiClockwiseApproachIndex;
        if (GetAntiClockWiseNeighbor_currentNode.mApproachs[currentApproachIndex] == null) return nextAntiClockwiseApproachIndex;
        while (true)
        {
          nextAntiClockwiseApproachIndex = LookUpNextAntiClockwiseApproachIndex(currentApproachIndex);
          if (nextAntiClockwiseApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED) 
            continue;
          if (GetAntiClockWiseNeighbor_currentNode.mApproachs[nextAntiClockwiseApproachIndex] != null && 
              GetNumberOfLanesOnCurrentApproach(GetAntiClockWiseNeighbor_currentNode.mApproachs[nextAntiClockwiseApproachIndex]) > 0)
            return nextAntiClockwiseApproachIndex;

          currentApproachIndex = nextAntiClockwiseApproachIndex;
        }
      };


      GetGeneralInputs_AreApproachesAntiClockwise AreApproachesAntiClockwise = null;
      // Checks whether the local order starting at runIndex follows the ring. It looks up the node
      // approach ids of the local approach at runIndex and of the next three local slots, which
      // wrap. The first of those successors that is defined must equal the anti-clockwise
      // neighbour of the start, and the check passes if none is defined. Example: local 1 maps to
      // approach 2 and local 2 maps to 3, where slot 3 has lanes, so the neighbour of 2 is 3 and
      // the result is true. If local 2 mapped to 4 instead, the result would be false.
      AreApproachesAntiClockwise = (int runIndex, TSSignal AreApproachesAntiClockwise_currentNode) =>
      {
        int currentApproachIndex = GetApproachIndex(runIndex, AreApproachesAntiClockwise_currentNode);
        int nextApproachIndex = GetApproachIndex(runIndex + 1, AreApproachesAntiClockwise_currentNode);
        int nnextApproachIndex = GetApproachIndex(runIndex + 2, AreApproachesAntiClockwise_currentNode);
        int nnnextApproachIndex = GetApproachIndex(runIndex + 3, AreApproachesAntiClockwise_currentNode);

        // A start whose local approach has no node counterpart fails at once, and the neighbour
        // search is skipped.
        if (currentApproachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED) return false;
        int firstNeighborIndex = GetAntiClockWiseNeighbor(currentApproachIndex, AreApproachesAntiClockwise_currentNode);
        if (nextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
        {
          if (nextApproachIndex != firstNeighborIndex) return false;
        }
        else if (nnextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED)
        {
          if (nnextApproachIndex != firstNeighborIndex) return false;
        }
        else
        {
          if (nnnextApproachIndex != HCM_CommonConstantsBase.HCM_NOT_DEFINED && nnnextApproachIndex != firstNeighborIndex) return false;
        }


        return true;
      };

      GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise AreCurrentNodeApproachesCounterClockwise = null;
      // Returns true as soon as any of the four starting local indices passes, and false only when
      // all four fail.
      AreCurrentNodeApproachesCounterClockwise = (TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode) =>
      {
        for (int runIndex = 1; runIndex <= 4; runIndex++)
        {
          if (AreApproachesAntiClockwise(runIndex, AreCurrentNodeApproachesCounterClockwise_currentNode)) 
            return true;
        }
        return false;
      };



      // These two fields do not depend on the later steps and are written before them.
      GetAreaType(currentNode, ref parameters);
      GetPhase2Direction(nodeData, currentNode, ref parameters);

      //phase sequence

      for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
      {
        // Only non-empty sequences are stored, so phases missing from the time plan keep their
        // previous value.
        currentPhaseSequence = GetCurrentPhaseSequence(nodeData, currentPhaseIndex, currentNode);
        if (currentPhaseSequence != string.Empty)
        {
          parameters.PhaseSequenceN[1, currentPhaseIndex] = currentPhaseSequence;
        }
      }


      // Each local approach gives its left mode to its left phase (1→5, 2→7, 3→1, 4→3) and its
      // through mode to its through phase (1→2, 2→4, 3→6, 4→8). Empty strings are not written.
      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
      {
        GetCurrentMovementLeftMode(nodeData, currentApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
        if (currentLeftMovementLeftMode.Length > 0)
        {
          parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentApproachIndex)] = currentLeftMovementLeftMode;
        }

        if (currentThruMovementLeftMode.Length > 0)
        {
          parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentApproachIndex)] = currentThruMovementLeftMode;
        }


      }




      // Clears the flags for phases 1..8 first, so only the approaches found below end up marked
      // with 1.
      for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++) parameters.PhaseProtRightN[1, currentPhaseIndex] = 0;
      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
      {
        // Approaches without a right lane group cannot carry an overlap and are skipped.
        if (!(nodeData.HCM6th_localRightLaneGroup[currentApproachIndex] != null)) continue;
        turnTypeN16 = currentNode.GetLaneGroupTurnType(nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupApproachId, nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupDirection);
        // Only the three R_*_OVER turn types mark a phase; any other turn type leaves the flag at
        // 0.
        if (!(turnTypeN16 == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || turnTypeN16 == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE
            || turnTypeN16 == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)) continue;
        // The orientation is re-evaluated for each qualifying approach against the same node. The
        // orientation field is written only when at least one approach has an overlap right turn.
        if (AreCurrentNodeApproachesCounterClockwise(currentNode))
        {
          parameters.IsIntersectionGeometryInClockwiseOrientation = 1;
          // Worked values: approach 1 → 7, 2 → 11%8 = 3? No: 2 → 9%8 = 1, 3 → 11%8 = 3, 4 → 13%8 =
          // 5.
          phaseIndex = (currentApproachIndex * 2 + 5) % 8;
        }
        else
        {
          parameters.IsIntersectionGeometryInClockwiseOrientation = 0;
          // Worked values: approach 1 → 3, 2 → 5, 3 → 7, 4 → 9%8 = 1.
          phaseIndex = (currentApproachIndex * 2 + 1) % 8;
        }

        // A remainder of 0 is turned into phase 8, keeping the column inside 1..8.
        if(phaseIndex == 0)
        {
          phaseIndex = 8;
        }
          parameters.PhaseProtRightN[1, phaseIndex] = 1;
      }

      return string.Empty;
    }

    /// <summary>
    /// Runs only the left-mode step of GetGeneralInputs against a caller-supplied array, with the
    /// same phase mapping, empty modes skipped and row 1 as the target. It returns string.Empty.
    /// </summary>
    public static string GetPhaseLeftModeN(HCM6th_SignalNodeData nodeData, ref string[,] aPhaseLeftModeN)
    {
      string currentLeftMovementLeftMode = string.Empty;
      string currentThruMovementLeftMode = string.Empty;

      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
      {
        GetCurrentMovementLeftMode(nodeData, currentApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
        if (currentLeftMovementLeftMode.Length > 0)
        {
          aPhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentApproachIndex)] = currentLeftMovementLeftMode;
        }

        if (currentThruMovementLeftMode.Length > 0)
        {
          aPhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentApproachIndex)] = currentThruMovementLeftMode;
        }


      }

      return string.Empty;
    }

    /// <summary>
    /// Follows the same steps as GetGeneralInputs, except that the right-overlap phase always comes
    /// from (approach*2+1)%8 and IsIntersectionGeometryInClockwiseOrientation is never written.
    /// </summary>
    public static string modelDoGetGeneralInputs(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
    {
      string currentLeftMovementLeftMode = string.Empty;
      string currentThruMovementLeftMode = string.Empty;
      string currentPhaseSequence = string.Empty;
      SIM_TurnTypeEnum turnTypeN16 = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
      int phaseIndex = 0;



      GetAreaType(currentNode, ref parameters);
      GetPhase2Direction(nodeData, currentNode, ref parameters);

      //phase sequence

      for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++)
      {
        currentPhaseSequence = GetCurrentPhaseSequence(nodeData, currentPhaseIndex, currentNode);
        if (currentPhaseSequence != string.Empty)
        {
          parameters.PhaseSequenceN[1, currentPhaseIndex] = currentPhaseSequence;
        }
      }


      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
      {
        GetCurrentMovementLeftMode(nodeData, currentApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);
        if (currentLeftMovementLeftMode.Length > 0)
        {
          parameters.PhaseLeftModeN[1, GetCurrentLeftPhaseIndex(currentApproachIndex)] = currentLeftMovementLeftMode;
        }

        if (currentThruMovementLeftMode.Length > 0)
        {
          parameters.PhaseLeftModeN[1, GetCurrentThruPhaseIndex(currentApproachIndex)] = currentThruMovementLeftMode;
        }


      }




      for (int currentPhaseIndex = 1; currentPhaseIndex <= 8; currentPhaseIndex++) parameters.PhaseProtRightN[1, currentPhaseIndex] = 0;
      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++)
      {
        if (!(nodeData.HCM6th_localRightLaneGroup[currentApproachIndex] != null)) continue;
        turnTypeN16 = currentNode.GetLaneGroupTurnType(nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupApproachId, nodeData.HCM6th_localRightLaneGroup[currentApproachIndex].mLaneGroupDirection);
        if (!(turnTypeN16 == SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE || turnTypeN16 == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE
            || turnTypeN16 == SIM_TurnTypeEnum.R_OVER_TURN_TYPE)) continue;

        // Worked values: approach 1 → 3, 2 → 5, 3 → 7, 4 → 9%8 = 1.
        phaseIndex = (currentApproachIndex * 2 + 1) % 8;

        if (phaseIndex == 0)
        {
          phaseIndex = 8;
        }
        parameters.PhaseProtRightN[1, phaseIndex] = 1;
      }

      return string.Empty;
    }

    #region  local class methods

    /// <summary>
    /// Both outputs are reset first, so an empty local slot yields two empty strings and leaves the
    /// caller's array untouched.
    /// </summary>
    public static void GetCurrentMovementLeftMode(HCM6th_SignalNodeData nodeData, int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
    { 
      currentLeftMovementLeftMode = string.Empty;
      currentThruMovementLeftMode = string.Empty;

      if (nodeData.HCM6th_localApproaches[localApproachIndex] == null) return;

      // On a node with exactly three legs, an approach whose opposite slot (1↔3, 2↔4) is empty
      // gets a through mode of "Split" and no left mode.
      if (IsCurrentNodeThreeLegged(nodeData))
      {
        if (nodeData.HCM6th_localApproaches[GetComplementaryLocalApproachIndex(localApproachIndex)] == null)
        {
          currentThruMovementLeftMode = "Split";
          return;
        }

        // When the opposite approach exists, the modes are computed here. The left mode is cleared
        // if the approach has no left lane group; otherwise control continues to the general call
        // below, which computes both strings again.
        SetCurrentApproachLeftMode(nodeData, localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

        //if no lane group then no phases to assign!
        if (nodeData.HCM6th_localLeftLaneGroup[localApproachIndex] == null)
        {
          currentLeftMovementLeftMode = string.Empty;
          return;
        }
      }
      // This call is reached on nodes that are not three-legged, and on three-legged approaches
      // that have both an opposite approach and a left lane group.
      SetCurrentApproachLeftMode(nodeData, localApproachIndex, ref currentLeftMovementLeftMode, ref currentThruMovementLeftMode);

    }

    /// <summary>
    /// Counts the occupied local slots 1..4; only a count of exactly three returns true, so two or
    /// four legs give false.
    /// </summary>
    public static bool IsCurrentNodeThreeLegged(HCM6th_SignalNodeData nodeData)
    {
      bool isCurrentNodeThreeLegged = false;
      int numberOfCurrentApproaches = 0;

      for (int currentApproachIndex = 1; currentApproachIndex <= 4; currentApproachIndex++) if (nodeData.HCM6th_localApproaches[currentApproachIndex] != null) numberOfCurrentApproaches++;

      if (numberOfCurrentApproaches == 3) isCurrentNodeThreeLegged = true;

      return isCurrentNodeThreeLegged;
    }

    /// <summary>
    /// The argument is used as a local approach index through GetComplementaryLocalApproachIndex.
    /// The result is true when the opposite local slot is empty, for example 2 with slot 4 null.
    /// </summary>
    public static bool IsCurrentApproachTerminating(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
    {

      bool isCurrentApproachTerminating = false;
      if (GetComplementaryLocalApproachIndex(currentPhaseIndex) == HCM_CommonConstantsBase.HCM_NOT_DEFINED) return false;

      if (nodeData.HCM6th_localApproaches[GetComplementaryLocalApproachIndex(currentPhaseIndex)] == null) isCurrentApproachTerminating = true;

      return isCurrentApproachTerminating;
    }

    private static void GetAreaType(TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
    {
      // bCBD true yields "CBD", and every other node yields "Other".
      if (currentNode.bCBD) { parameters.AreaType = "CBD"; return; }

      parameters.AreaType = "Other";
    }

    /// <summary>
    /// Reads the local approach that owns phase 2 and maps its mApproachId, a node slot around the
    /// centre, to a compass string such as 2 → "NB" or 8 → "SB". A null approach, id 5 or any other
    /// id leaves the empty string set first.
    /// </summary>
    private static void GetPhase2Direction(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
    {
      TCApproach currentCommodity = nodeData.HCM6th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];

      parameters.Phase2Direction = string.Empty;
      if (currentCommodity != null)
      {
        if (currentCommodity.mApproachId == 1) { parameters.Phase2Direction = "NE"; return; }
        if (currentCommodity.mApproachId == 2) { parameters.Phase2Direction = "NB"; return; }
        if (currentCommodity.mApproachId == 3) { parameters.Phase2Direction = "NW"; return; }
        if (currentCommodity.mApproachId == 4) { parameters.Phase2Direction = "EB"; return; }
        if (currentCommodity.mApproachId == 6) { parameters.Phase2Direction = "WB"; return; }
        if (currentCommodity.mApproachId == 7) { parameters.Phase2Direction = "SE"; return; }
        if (currentCommodity.mApproachId == 8) { parameters.Phase2Direction = "SB"; return; }
        if (currentCommodity.mApproachId == 9) { parameters.Phase2Direction = "SW"; return; }
      }
    }

    /// <summary>
    /// Even phases return "--". Odd phases read mTimePlanPhasePosn, where 1 gives "Lead", 2 gives
    /// "Lag" and anything else gives empty. currentTimePlan must be non-null.
    /// </summary>
    private static string GetPhaseSequence(int currentPhaseIndex, TCTimePlan currentTimePlan)
    {
      string phaseSequence = string.Empty;
      switch (currentPhaseIndex)
      {
        case 2:
        case 4:
        case 6:
        case 8:
          phaseSequence = "--";
          break;
        default:
          if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 1)
          {
            phaseSequence = "Lead";
          }
          else if (currentTimePlan.timePlanScenario.mTimePlanPhasePosn[currentPhaseIndex] == 2)
          {
            phaseSequence = "Lag";
          }
          else
          {
            phaseSequence = string.Empty;
          }
          break;
      }

      return phaseSequence;
    }

    private static string GetCurrentPhaseSequence(HCM6th_SignalNodeData nodeData, int currentPhaseIndex, TSSignal currentNode)
    {
      string phaseSequence = string.Empty;

      // A phase missing from the time plan returns empty, which the caller skips.
      if (!DoesCurrentPhaseExist(currentPhaseIndex, currentNode)) return phaseSequence;
      // Even phases return "--" before any approach check or time plan lookup.
      if (currentPhaseIndex % 2 == 0)
      {
        phaseSequence = "--";
        return phaseSequence;
      }

      TCTimePlan currentTimePlan = currentNode.GetTimePlan();
      if (currentTimePlan == null) return phaseSequence;

      // Each odd phase is gated on the local approach that owns its paired through phase: 5 with
      // 2, 7 with 4, 1 with 6 and 3 with 8. When that approach is missing, the result stays empty.
      if (currentPhaseIndex == 2 || currentPhaseIndex == 5)
      {
        if (nodeData.HCM6th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
          phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
      }
      else if (currentPhaseIndex == 4 || currentPhaseIndex == 7)
      {
        if (nodeData.HCM6th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
          phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
      }
      else if (currentPhaseIndex == 6 || currentPhaseIndex == 1)
      {
        if (nodeData.HCM6th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
          phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
      }
      else if (currentPhaseIndex == 8 || currentPhaseIndex == 3)
      {
        if (nodeData.HCM6th_localApproaches[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
          phaseSequence = GetPhaseSequence(currentPhaseIndex, currentTimePlan);
      }

      return phaseSequence;
    }

    /// <summary>
    /// AssignPhases fills three phase numbers for the approach, and the rules below are tested in
    /// order with the first match winning. When none matches, as in (5,2,2), both outputs keep
    /// their incoming values.
    /// </summary>
    private static void SetCurrentApproachLeftMode(HCM6th_SignalNodeData nodeData, int localApproachIndex, ref string currentLeftMovementLeftMode, ref string currentThruMovementLeftMode)
    {
      int assignPhase_currentPhase1Index = 0;
      int assignPhase_currentPhase2Index = 0;
      int assignPhase_currentPhase3Index = 0;

      SignalHCM6thSupportParseData.AssignPhases(nodeData, ref assignPhase_currentPhase1Index, ref assignPhase_currentPhase2Index, ref assignPhase_currentPhase3Index, localApproachIndex);

      // Example: (0,0,4) gives a through mode of "Perm.".
      if (assignPhase_currentPhase1Index == 0 && assignPhase_currentPhase2Index == 0 && assignPhase_currentPhase3Index != 0)
      { currentThruMovementLeftMode = "Perm."; return; }

      // Example: (0,6,6) gives a through mode of "Split".
      if (assignPhase_currentPhase2Index == assignPhase_currentPhase3Index && assignPhase_currentPhase1Index == 0 && assignPhase_currentPhase2Index != 0
        && assignPhase_currentPhase3Index != 0) { currentThruMovementLeftMode = "Split"; return; }

      // This rule also catches (0,0,0), because the first and third values are then equal.
      // Example: (3,0,3) becomes "Split" if the opposite approach is split, otherwise "Perm." with
      // the left mode cleared.
      if (assignPhase_currentPhase2Index == 0 && assignPhase_currentPhase1Index == assignPhase_currentPhase3Index)
      {
        if (IsComplimentaryApproachSplit(nodeData, localApproachIndex))
        {
          currentThruMovementLeftMode = "Split"; return;
        }
        else
        {
          currentLeftMovementLeftMode = string.Empty;
          currentThruMovementLeftMode = "Perm."; return;
        }
      }

      // Example: (0,1,6) gives left "Prot." and through "--".
      if (assignPhase_currentPhase1Index == 0 && assignPhase_currentPhase2Index != assignPhase_currentPhase3Index)
      { currentLeftMovementLeftMode = "Prot."; currentThruMovementLeftMode = "--"; return; }

      // Example: (5,2,6), or (5,0,3) after it slips past the earlier rules, gives left "Pr/Pm" and
      // through "--".
      if (assignPhase_currentPhase1Index != 0 && assignPhase_currentPhase2Index != assignPhase_currentPhase3Index)
      { currentLeftMovementLeftMode = "Pr/Pm"; currentThruMovementLeftMode = "--"; return; }
    }

    /// <summary>
    /// Phase numbers outside 1..32, a null node or a node without a time plan all give false;
    /// otherwise the result depends on whether the plan has a phase object in that slot.
    /// </summary>
    private static bool DoesCurrentPhaseExist(int currentPhaseIndex, TSSignal currentNode)
    {
      bool doesCurrentPhaseExist = false;
      if (currentPhaseIndex < 1 || currentPhaseIndex > 32) return doesCurrentPhaseExist;
      if (currentNode == null) return doesCurrentPhaseExist;

      TCTimePlan currentTimePlan = currentNode.GetTimePlan();
      if (currentTimePlan == null) return doesCurrentPhaseExist;

      if (currentTimePlan.timePlanScenario.mTimePlanPhases[currentPhaseIndex] != null) doesCurrentPhaseExist = true;

      return doesCurrentPhaseExist;
    }

    /// <summary>
    /// Maps approach 1→5, 2→7, 3→1, 4→3, and any other value to 0.
    /// </summary>
    private static int GetCurrentLeftPhaseIndex(int currentApproachIndex)
    {
      int currentLeftPhaseIndex;
      if (currentApproachIndex == 1) currentLeftPhaseIndex = 5;
      else if (currentApproachIndex == 2) currentLeftPhaseIndex = 7;
      else if (currentApproachIndex == 3) currentLeftPhaseIndex = 1;
      else if (currentApproachIndex == 4) currentLeftPhaseIndex = 3;
      else currentLeftPhaseIndex = 0;

      return currentLeftPhaseIndex;
    }

    /// <summary>
    /// Maps approach 1→2, 2→4, 3→6, 4→8, and any other value to 0.
    /// </summary>
    private static int GetCurrentThruPhaseIndex(int currentApproachIndex)
    {
      int currentThruPhaseIndex;
      if (currentApproachIndex == 1) currentThruPhaseIndex = 2;
      else if (currentApproachIndex == 2) currentThruPhaseIndex = 4;
      else if (currentApproachIndex == 3) currentThruPhaseIndex = 6;
      else if (currentApproachIndex == 4) currentThruPhaseIndex = 8;
      else currentThruPhaseIndex = 0;

      return currentThruPhaseIndex;
    }

    /// <summary>
    /// Gives the opposite slot: 1→3, 2→4, 3→1, 4→2, where a remainder of 0 becomes 4.
    /// </summary>
    private static int GetComplementaryLocalApproachIndex(int currentPhaseIndex)
    {
      int complementaryLocalApproachIndex = (currentPhaseIndex + 2) % 4;
      if (complementaryLocalApproachIndex == 0) complementaryLocalApproachIndex = 4;

      return complementaryLocalApproachIndex;
    }

    /// <summary>
    /// Runs AssignPhases on the opposite approach and reports split when its second and third
    /// values are equal and its first is 0, which includes (0,0,0).
    /// </summary>
    private static bool IsComplimentaryApproachSplit(HCM6th_SignalNodeData nodeData, int currentApproachIndex)
    {
      bool isComplimentaryApproachSplit = false;

      int complementaryLocalApproachIndex = GetComplementaryLocalApproachIndex(currentApproachIndex);

      int assignPhase_currentPhase1Index = 0;
      int assignPhase_currentPhase2Index = 0;
      int assignPhase_currentPhase3Index = 0;

      if (complementaryLocalApproachIndex == 0) return false;
      SignalHCM6thSupportParseData.AssignPhases(nodeData, ref assignPhase_currentPhase1Index, ref assignPhase_currentPhase2Index, ref assignPhase_currentPhase3Index, complementaryLocalApproachIndex);

      if (assignPhase_currentPhase2Index == assignPhase_currentPhase3Index && assignPhase_currentPhase1Index == 0) isComplimentaryApproachSplit = true;

      return isComplimentaryApproachSplit;
    }
    #endregion

    /// <summary>
    /// These delegate types give the local lambdas inside GetGeneralInputs their signatures; they
    /// are private to this class.
    /// </summary>
    private delegate bool GetGeneralInputs_AreApproachesAntiClockwise(int runIndex, TSSignal AreApproachesAntiClockwise_currentNode);
    private delegate bool GetGeneralInputs_AreCurrentNodeApproachesCounterClockwise(TSSignal AreCurrentNodeApproachesCounterClockwise_currentNode);
    private delegate bool GetGeneralInputs_DoGetParseData_AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach);
    private delegate int GetGeneralInputs_GetAntiClockWiseNeighbor(int currentApproachIndex, TSSignal GetAntiClockWiseNeighbor_currentNode);
    private delegate int GetGeneralInputs_GetApproachIndex(int localIndex, TSSignal GetApproachIndex_currentNode);
    private delegate int GetGeneralInputs_GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach);
    private delegate int GetGeneralInputs_LookUpNextAntiClockwiseApproachIndex(int currentApproachIndex);
  }
}
