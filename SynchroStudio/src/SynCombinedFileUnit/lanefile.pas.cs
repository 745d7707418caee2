/*
 * Reads and writes the lane-group section of a combined text file: one row per intersection and
 * record, where the record name (such as "Volume" or "DetectPos3") picks the property and each
 * column is one approach-and-direction lane group. SetRecordNames fixes the 1-based order of
 * record names, and the case numbers in VAddRecord (export) and VProcessReadRecord (import) depend
 * on that order. On import, most values go straight into lane groups or approaches through
 * SetData. Phase, extend, switch, pedestrian and hold phases are first collected in the shared
 * gTempDat table, one record at a time. DoTempDat then applies them per node once the section has
 * been read.
 */
namespace SynCombinedFileUnit {
  using System;
  using AdditionalClasses;
  using GrapHelpUnit;
  using SynApproachsUnit;
  using SynNodeSUnit;
  using SynTimePlansUnit;
  using TextDataUnit;
  using SynchroStudio.Models.V12.Core;
  using static SynCombinedFileUnit.SynCombinedFileUnitUnit;
  using TCNetwork = SynchroStudio.Models.V12.Core.TCNetwork;
  
  
  /// <summary>
  /// Lane-group table built on the shared smart text file base. The base class provides net, the
  /// field getters and setters, recNames, groupBy, mFieldUseLevel and the record counters used
  /// below.
  /// </summary>
  public class TLaneFile : TSmartTextFile, IDisposable {

    /// <summary>
    /// Parameterless form leaves tableType and the network untouched, so only the network
    /// constructor sets up a usable lane table.
    /// </summary>
    public TLaneFile() {
    }

    /// <summary>
    /// Marks the table as the lane type after the base class has bound it to the network.
    /// </summary>
    public TLaneFile(TCNetwork a_net):
            base(a_net) {
      tableType = TTableType.ttLane;
    }

    /// <summary>
    /// Section header that this table writes and looks for, returned as a fixed string.
    /// </summary>
    public override string sectionName() {
      string result = default;
      string tmpStr;
      tmpStr = String.Empty;
      result = "[Lanes]";
      return result;
    }

    /// <summary>
    /// Human-readable label for the table, returned as a fixed string.
    /// </summary>
    public override string vGetDescription() {
      string result = default;
      string tmpStr;
      tmpStr = String.Empty;
      result = "Lane Group Data";
      return result;
    }

    /// <summary>
    /// An intersection node is in scope for this section. Any other node type returns false and
    /// gets no lane rows.
    /// </summary>
    public override bool VInScope(int i) {
      bool result = default;
      result = false;
      if (net.nodes[i].IsIntersection()) {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Second stage of an import. It pushes the phase data buffered in gTempDat by
    /// VProcessReadRecord into each node's lane groups and time plan. Call it after every record of
    /// the section has been read, because one row of phases is built from up to four records
    /// (Phase1..Phase4 or PermPhase1..PermPhase4), each filling one column.
    /// </summary>
    public void DoTempDat() {
      TSLaneGroup lg;
      DirectionEnum n = default;
      int idx1 = 0;
      TSTimePlan tp;
      TCNode node;
      int nodeID = 0;
      SetOf<ChangeEnumsSetEnum> changes;
      // Walks node ids from 1 up to and including the network's highest id, so gTempDat must be
      // sized for that range.
      nodeID = 1;
      while (nodeID <= net.mMaxNodeId) {
        // Nodes with no buffer entry, or whose buffer holds no phase data, are skipped. bDoPhases
        // is set only by the phase and ped/hold records on import.
        if (((gTempDat[nodeID] != null)) && gTempDat[nodeID].bDoPhases) {
          node = net.NetNode(nodeID);
          if (node != null) {
            tp = ((TSTimePlan)node.GetTimePlan());
            // A missing or locked time plan leaves the buffered data unapplied for that node.
            if ((tp != null) && !tp.timePlanScenario.mTimePlanIsLocked) {
              // The undo snapshot is taken once per node, before any lane group or time plan is
              // changed, so one undo restores the whole import for that node.
              node.SaveForUndo();
              idx1 = 1;
              // Approach slots 1 to 9. Only slots connected to an adjacent node are visited, and
              // each is scanned from the U-turn direction through the V_OVL direction.
              while (idx1 <= 9) {
                if (node.GetAdjacentNodeId(idx1) != 0) {
                  
                  for (n = DirectionEnum.LN_U_TURN; n <= DirectionEnum.LN_V_OVL; ++n) {
                    lg = ((TSLaneGroup)node.GetLG(idx1, n));
                    if (lg != null) {
                      // GetRow pulls the phase entries for this approach and direction out of the
                      // 3-D buffers. Protected phases come from phases and permissive phases from
                      // permphases.
                      lg.SetPhases(gTempDat[nodeID].phases.GetRow<int>(idx1, (int)n), gTempDat[nodeID].permphases.GetRow<int>(idx1, (int)n), false);
                      // A non-negative first extend entry means the file supplied extend phases.
                      // In that case the whole buffered row and the switch phase replace the
                      // scenario values directly.
                      if (gTempDat[nodeID].extendPhases[idx1, (int)n, 0] >= 0) {
                        lg.laneGroupScenario.mExtendPhaseIdsBlock = gTempDat[nodeID].extendPhases.GetRow<int>(idx1, (int)n);
                        lg.laneGroupScenario.mLGSwitchPhase = gTempDat[nodeID].switchPhase[idx1, (int)n];
                      }
                      else {
                        // When the file gave no extend phase, the lane group fills its extend
                        // phases through its own SetExtendPhases instead.
                        lg.SetExtendPhases();
                      }
                    }
                  }
                }
                ++idx1;
              }
              // Pedestrian and hold phases belong to the time plan as a whole, so they are set
              // once per node after all lane groups.
              tp.SetPedHoldPhases(SIM_PedHoldEnum.PED_PHASE, gTempDat[nodeID].mPedPhases);
              tp.SetPedHoldPhases(SIM_PedHoldEnum.HOLD_PHASE, gTempDat[nodeID].mHoldPhases);
              // Starts from an empty change set and flags only dirTiming, so the node reports a
              // timing change after the import.
              changes = default;
              changes.Add(ChangeEnumsSetEnum.dirTiming);
              node.AddToNodeCurrentChanges(changes);
            }
          }
        }
        ++nodeID;
      }
    }
    
    /// <summary>
    /// Registers the ordered record names for this section and hands them to the base class through
    /// the filter. Position in recNames is the record number: entry n here must match case n in
    /// both VAddRecord and VProcessReadRecord, so inserting or reordering a name shifts every later
    /// case.
    /// </summary>
    public void SetRecordNames(int curI, string curZone) {
      TTextFilter filter = default;
      TextDataUnitUnit.clearFilter(ref filter);
      filter.curI = curI;
      filter.curZone = curZone;
      // 87 names are used. The array has 100 slots, and slot 0 stays unset because numbering
      // starts at 1.
      filter.numRecNames =  87;
      filter.recNames = new string[100];
      filter.recNames[1]= "Up Node";
      filter.recNames[2]= "Dest Node";
      filter.recNames[3]= "Lanes";
      filter.recNames[4]= "Shared";
      filter.recNames[5]= "Width";
      filter.recNames[6]= "Storage";
      filter.recNames[7]= "Taper";
      filter.recNames[8]= "StLanes";
      filter.recNames[9]= "Grade";
      filter.recNames[10]= "Speed";
      filter.recNames[11]= "Phase1";
      filter.recNames[12]= "Phase2";
      filter.recNames[13]= "Phase3";
      filter.recNames[14]= "Phase4";
      filter.recNames[15]= "PermPhase1";
      filter.recNames[16]= "PermPhase2";
      filter.recNames[17]= "PermPhase3";
      filter.recNames[18]= "PermPhase4";
      filter.recNames[19]= "LostTime";
      filter.recNames[20]= "Lost Time Adjust";
      filter.recNames[21]= "SignControl";
      filter.recNames[22]= "IdealFlow";
      filter.recNames[23]= "SatFlow";
      filter.recNames[24]= "SatFlowPerm";
      filter.recNames[25]= "Allow RTOR";
      filter.recNames[26]= "SatFlowRTOR";
      filter.recNames[27]= "Volume";
      filter.recNames[28]= "Peds";
      filter.recNames[29]= "Bicycles";
      filter.recNames[30]= "PHF";
      filter.recNames[31]= "Growth";
      filter.recNames[32]= "HeavyVehicles";
      filter.recNames[33]= "BusStops";
      filter.recNames[34]= "Parking";
      filter.recNames[35]= "Midblock";
      filter.recNames[36]= "Distance";
      filter.recNames[37]= "TravelTime";
      filter.recNames[38]= "Right Channeled";
      filter.recNames[39]= "Right Radius";
      filter.recNames[40]= "Add Lanes";
      filter.recNames[41]= "Alignment";
      filter.recNames[42]= "Enter Blocked";
      filter.recNames[43]= "HeadwayFact";
      filter.recNames[44]= "Turning Speed";
      filter.recNames[45]= "FirstDetect";
      filter.recNames[46]= "LastDetect";
      filter.recNames[47]= "DetectPhase1";
      filter.recNames[48]= "DetectPhase2";
      filter.recNames[49]= "DetectPhase3";
      filter.recNames[50]= "DetectPhase4";
      filter.recNames[51]= "ExtendPhase";
      filter.recNames[52]= "SwitchPhase";
      filter.recNames[53]= "numDetects";
      // Detector records run from 54 to 83 as five blocks of six (Pos, Size, Type, Extend, Queue,
      // Delay), so detector k's field f has number 54 + 6*(k-1) + f. For example, DetectSize3 is
      // 54 + 12 + 1 = 67.
      filter.recNames[54]= "DetectPos1";
      filter.recNames[55]= "DetectSize1";
      filter.recNames[56]= "DetectType1";
      filter.recNames[57]= "DetectExtend1";
      filter.recNames[58]= "DetectQueue1";
      filter.recNames[59]= "DetectDelay1";
      filter.recNames[60]= "DetectPos2";
      filter.recNames[61]= "DetectSize2";
      filter.recNames[62]= "DetectType2";
      filter.recNames[63]= "DetectExtend2";
      filter.recNames[64]= "DetectQueue2";
      filter.recNames[65]= "DetectDelay2";
      filter.recNames[66]= "DetectPos3";
      filter.recNames[67]= "DetectSize3";
      filter.recNames[68]= "DetectType3";
      filter.recNames[69]= "DetectExtend3";
      filter.recNames[70]= "DetectQueue3";
      filter.recNames[71]= "DetectDelay3";
      filter.recNames[72]= "DetectPos4";
      filter.recNames[73]= "DetectSize4";
      filter.recNames[74]= "DetectType4";
      filter.recNames[75]= "DetectExtend4";
      filter.recNames[76]= "DetectQueue4";
      filter.recNames[77]= "DetectDelay4";
      filter.recNames[78]= "DetectPos5";
      filter.recNames[79]= "DetectSize5";
      filter.recNames[80]= "DetectType5";
      filter.recNames[81]= "DetectExtend5";
      filter.recNames[82]= "DetectQueue5";
      filter.recNames[83]= "DetectDelay5";
      filter.recNames[84]= "Exit Lanes";
      filter.recNames[85]= "CBD";
      filter.recNames[86]= "Traffic in shared lane";
      filter.recNames[87]= "Lane Group Flow";
      // The filter carries the current intersection, zone and name list into the base class in one
      // call.
      SetFilter(filter);
    }
    
    /// <summary>
    /// Marks which columns (field slots) the section needs for intersection i before rows are
    /// written. Passing i = 0 means every selected node: the method recurses over node ids
    /// 1..MAX_NODE_ID, calling itself once for each id whose mNodeIsSelected flag is set.
    /// </summary>
    public override void VAddFields(int i) {
      int tmpInt = 0;
      TCLaneGroup lg;
      TCNode node;
      DirectionEnum dir = DirectionEnum.LN_NONE;
      // The i == 0 path reuses i as its loop counter and returns after the recursion, so the
      // per-node code below never runs with id 0.
      if (i == 0) {
        i = 1;
        while (i <= GrapHelpUnitUnit.MAX_NODE_ID) {
          if (mNodeIsSelected[i]) {
            VAddFields(i);
          }
          ++i;
        }
        return;
      }
      // Slot 5 is required unless rows are grouped by intersection, and slot 4 unless they are
      // grouped by record. Because VGetSectionStyle clears groupBy, both are required for this
      // table's own style.
      if (!groupBy.Contains(eGroupBy.grpByInt)) {
        mFieldUseLevel[5] = SIM_FieldUseLevelEnum.faFieldUseRequired;
      }
      if (!groupBy.Contains(eGroupBy.grpByRec)) {
        mFieldUseLevel[4] = SIM_FieldUseLevelEnum.faFieldUseRequired;
      }
      node = net.nodes[i];
      if (node.IsIntersection()) {
        tmpInt = 1;
        while (tmpInt <= 9) {
          // Even approach slots (2, 4, 6, 8) always get their left-turn through right-overlap
          // columns, whether or not the approach exists. This keeps a fixed column block for them.
          if ((tmpInt & 1) == 0) {
            
            for (dir = DirectionEnum.LN_LEFT_TURN; dir <= DirectionEnum.LN_RIGHT_OVL; ++dir) {
              mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(tmpInt, dir)] = SIM_FieldUseLevelEnum.faFieldUseRequired;
            }
          }
          if (node.GetAdjacentNodeId(tmpInt) != 0) {
            
            for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_V_OVL; ++dir) {
              lg = node.GetLG(tmpInt, dir);
              if (lg != null) {
                // Lane groups that exist for a connected approach get their column. The U-turn
                // column is added only when that group has lanes or volume, so unused U-turns do
                // not widen the table.
                if (((dir != DirectionEnum.LN_U_TURN)) || (lg.mLaneGroupLanesNumber != 0) || (lg.laneGroupScenario.mLaneGroupVolume != 0)) {
                  mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(tmpInt, dir)] = SIM_FieldUseLevelEnum.faFieldUseRequired;
                }
              }
            }
          }
          ++tmpInt;
        }
      }
      // Two further fixed slots are required for every intersection processed here.
      mFieldUseLevel[178] = SIM_FieldUseLevelEnum.faFieldUseRequired;
      mFieldUseLevel[179] = SIM_FieldUseLevelEnum.faFieldUseRequired;
    }

    /// <summary>
    /// Writes record r (a 1-based index into recNames) for intersection i as one line. Each
    /// approach and direction that has a lane group gets its value in its own column, chosen by
    /// LaneGroupFieldEnum. A line is emitted only if at least one case marked the record as having
    /// content.
    /// </summary>
    public override void VAddRecord(int i, int r) {
      int tmpInt = 0;
      TCApproach tmpApr;
      SIM_StorageType tmpStorage = SIM_StorageType.STORAGE_NONE;
      DirectionEnum shareDir1 = DirectionEnum.LN_NONE;
      DirectionEnum shareDir2 = DirectionEnum.LN_NONE;
      TSLaneGroup lane = default;
      TCNode node;
      int tmpInt2 = 0;
      DirectionEnum dir = DirectionEnum.LN_NONE;
      // bNoData starts false and is set to true by any case that treats the record as carrying
      // content. Only a true value lets the line be written at the end.
      bool bNoData = default;
      int idx = 0;
      // Lets the CBD value, which belongs to the whole node, be written at most once per line,
      // into the first prime-direction column reached.
      bool bAddToSection = default;
      int tmpShared = 0;
      int[,] tmpPhases = new int[2, 4];
      SIM_ProtPermPhaseType tmpPhaseType = SIM_ProtPermPhaseType.SIM_PROTECTED;
      bool bOverlapManaging = false;
      node = net.nodes[i];
      // Nodes that are null or are not TCIntersection produce no line and are not counted.
      if (node == null) {
        return;
      }
      if (!(node is TCIntersection)) {
        return;
      }
      bAddToSection = true;

      SetFieldIntFA(SIM_FieldEnum.faIntID, i);
      SetFieldFA(SIM_FieldEnum.faRecordName, recNames[r]);
      bNoData = false;
      // Detector number for records 54..83, counting from 0. For example, r = 66 gives 12 / 6 = 2,
      // the third detector. For r below 54 the value is zero or negative, but only the detector
      // cases read it.
      tmpInt = (r - 54) / 6;
      tmpInt2 = 1;
      while (tmpInt2 <= 9) {
        if (node.GetAdjacentNodeId(tmpInt2) != 0) {
          tmpApr = node.GetApproach(tmpInt2);
          
          for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_V_OVL; ++dir) {
            lane = ((TSLaneGroup)node.GetLG(tmpInt2, dir));
            if (lane != null) {

              // Whether this direction of the approach takes phases. Phase, extend, switch and
              // detector values are written only when it is true.
              bOverlapManaging = tmpApr.IsPhaseable(dir);
              switch (r) {
                case 1: {
                  // Up Node
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.SLaneGroupSApproach().mAppSourceNodeId);
                  break;
                }
                case 2: {
                  // Dest Node
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mDestinationNodeId);
                  break;
                }
                case 3: {
                  // Lanes
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupLanesNumber);
                  break;
                }
                case 4: {
                  // Shared
                  bNoData = true;
                  // Shared is a bit mask. Bit 2 is set when the lane group for shareDir1 is shared
                  // by settings, and bit 1 when the one for shareDir2 is. For example, both shared
                  // gives 3. When neither share direction exists, the line is still marked as
                  // having data but this column stays empty.
                  lane.SLaneGroupSApproach().GetShareDirections(dir, ref shareDir1, ref shareDir2);
                  tmpShared = 0;
                  if ((shareDir1 == 0) && (shareDir2 == 0)) {
                    break;
                  }
                  if (shareDir1 != 0) {
                    if (node.GetLG(tmpInt2, shareDir1).mIsSharedBySettings) {
                      tmpShared = tmpShared | 2;
                    }
                  }
                  if (shareDir2 != 0) {
                    if (node.GetLG(tmpInt2, shareDir2).mIsSharedBySettings) {
                      tmpShared = tmpShared | 1;
                    }
                  }
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), tmpShared);
                  break;
                }
                case 5: {
                  // Width
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.mLaneWidth));
                  break;
                }
                case 6: {
                  // Storage
                  bNoData = true;
                  // The approach holds one left storage and one right storage (index 0 and 1), and
                  // the lane group's direction picks which applies. A length of zero or less
                  // leaves the column empty.
                  tmpStorage = lane.SLaneGroupSApproach().StorageType(dir);
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[0] > 0) {
                      SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.SLaneGroupSApproach().mStorageLength[0]));
                    }
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[1] > 0) {
                      SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.SLaneGroupSApproach().mStorageLength[1]));
                    }
                  }
                  break;
                }
                case 7: {
                  // Taper
                  bNoData = true;
                  tmpStorage = lane.SLaneGroupSApproach().StorageType(dir);
                  // Taper, like storage lanes below, is written only when the matching storage
                  // length is positive, so it never appears without storage.
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[0] > 0) {
                      SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.SLaneGroupSApproach().mTaper[0]));
                    }
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[1] > 0) {
                      SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.SLaneGroupSApproach().mTaper[1]));
                    }
                  }
                  break;
                }
                case 8: {
                  // StLanes
                  bNoData = true;
                  tmpStorage = lane.SLaneGroupSApproach().StorageType(dir);
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[0] > 0) {
                      SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToInt(lane.SLaneGroupSApproach().mFStorageLanes[0]));
                    }
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    if (lane.SLaneGroupSApproach().mStorageLength[1] > 0) {
                      SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToInt(lane.SLaneGroupSApproach().mFStorageLanes[1]));
                    }
                  }
                  break;
                }
                case 9: {
                  // Grade
                  bNoData = true;
                  // Grade belongs to the approach, so only the prime direction's lane group writes
                  // it, once per approach, into the column given by FADir for that approach.
                  if (dir == lane.SLaneGroupSApproach().FindPrimeDirection()) {
                    SetFieldIntFA(TextDataUnitUnit.FADir(tmpInt2), lane.SLaneGroupSApproach().mGrade);
                  }
                  break;
                }
                case 10: {
                  // Speed
                  bNoData = true;
                  if (dir == lane.SLaneGroupSApproach().FindPrimeDirection()) {
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), node.mApproachs[tmpInt2].approachScenario.mApproachSpeed);
                  }
                  break;
                }
                case 11:
                case 12:
                case 13:
                case 14: {
                  // Phases One - Four
                  if ((node is TCSignal) && bOverlapManaging) {
                    // Row 0 of mControlPhaseIds holds protected phases, and r - 11 picks the slot:
                    // Phase3 (r = 13) reads slot 2. Zero means no phase and leaves the column
                    // empty. The values are written only for signals.
                    if (lane.laneGroupScenario.mControlPhaseIds[0, r - 11] != 0) {
                      bNoData = true;
                      SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mControlPhaseIds[0, r - 11]);
                    }
                  }
                  break;
                }
                case 15:
                case 16:
                case 17:
                case 18: {
                  // Permissive, Phases One - Four
                  if ((node is TCSignal) && bOverlapManaging) {
                    // Row 1 holds permissive phases. r - 15 maps PermPhase1..PermPhase4 onto slots
                    // 0..3.
                    if (lane.laneGroupScenario.mControlPhaseIds[1, r - 15] != 0) {
                      bNoData = true;
                      SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mControlPhaseIds[1, r - 15]);
                    }
                  }
                  break;
                }
                case 19: {
                  // LostTime
                  if (node is TCSignal) {
                    bNoData = true;
                    SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.GetLostTime10());
                  }
                  break;
                }
                case 20: {
                  // Lost Time Adjust
                  if (node is TCSignal) {
                    bNoData = true;
                    SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLostTimeAdjust);
                  }
                  break;
                }
                case 21: {
                  // SignControl
                  if (!(node is TCSignal)) {
                    if (dir == lane.SLaneGroupSApproach().FindPrimeDirection()) {
                      bNoData = true;
                      SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), (int)node.mApproachs[tmpInt2].approachScenario.mApproachUnsigType);
                    }
                  }
                  break;
                }
                case 22: {
                  // IdealFlow
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mIdealSatFlow);
                  break;
                }
                case 23: {
                  // SatFlow
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(lane.laneGroupScenario.FSatFlowRateProt, 0));
                  break;
                }
                case 24: {
                  // SatFlowPerm
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(lane.laneGroupScenario.FSatFlowRatePerm, 0));
                  break;
                }
                case 25: {
                  // Allow RTOR
                  bNoData = true;
                  // The file stores permission, the inverse of mNoRTOR: 1 when right turn on red
                  // is allowed, 0 when it is not.
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), Convert.ToInt32(!lane.mNoRTOR));
                  break;
                }
                case 26: {
                  // SatFlowRTOR
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(lane.mSatFlowRateRTOR, 0));
                  break;
                }
                case 27: {
                  // Volume
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLaneGroupVolume);
                  break;
                }
                case 28: {
                  // Peds
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLaneGroupConflictPeds);
                  break;
                }
                case 29: {
                  // Bicycles
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLGConflictingBicycles);
                  break;
                }
                case 30: {
                  // PHF
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(lane.laneGroupScenario.mPeakHourFactor, 2));
                  break;
                }
                case 31: {
                  // Growth
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(lane.laneGroupScenario.growthFactor, 0));
                  break;
                }
                case 32: {
                  // HeavyVehicles
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(lane.laneGroupScenario.mHeavyVehicles, 0));
                  break;
                }
                case 33: {
                  // BusStops
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(lane.laneGroupScenario.mBusStops, 0));
                  break;
                }
                case 34: {
                  // Parking
                  if (lane.laneGroupScenario.mIsParking) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(lane.laneGroupScenario.mParkingNumber, 0));
                  }
                  break;
                }
                case 35: {
                  // Midblock
                  if (dir == tmpApr.FindPrimeDirection()) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.formatDecL(tmpApr.approachScenario.PercMidBlock, 0));
                  }
                  break;
                }
                case 36: {
                  // Distance
                  if (dir == tmpApr.FindPrimeDirection()) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(tmpApr.mInputApproachLinkDistance, net.MetDec()));
                  }
                  break;
                }
                case 37: {
                  // TravelTime
                  if (dir == tmpApr.FindPrimeDirection()) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(tmpApr.approachScenario.FTravelTime, 1));
                  }
                  break;
                }
                case 38: {
                  // Right Channeled
                  if (dir == tmpApr.FindRightestDirection()) {
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), tmpApr.mRightChannelType);
                  }
                  break;
                }
                case 39: {
                  // Right Radius
                  if (tmpApr.LaneGroupIsRightChannel(dir)) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(tmpApr.RightRadius));
                  }
                  break;
                }
                case 40: {
                  // Add Lanes
                  if (tmpApr.LaneGroupIsRightChannel(dir)) {
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), tmpApr.mRightTurnAddedLanesNumber);
                  }
                  break;
                }
                case 41: {
                  // Alignment
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupAlignment);
                  break;
                }
                case 42: {
                  // Enter Blocked
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mEnterBlockedIntersection);
                  break;
                }
                case 43: {
                  // HeadwayFact
                  bNoData = true;
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(lane.mFheadwayFact, 2));
                  break;
                }
                case 44: {
                  // Turning Speed
                  if (dir != DirectionEnum.LN_THRU) {
                    bNoData = true;
                  }
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mTurnSpeed);
                  break;
                }
                case 45: {
                  // FirstDetect
                  bNoData = true;
                  // Leading and trailing detector positions mark the line as having data even when
                  // the direction takes no phases; in that case the column stays blank.
                  if (!bOverlapManaging) {
                    break;
                  }
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.mLeadingDetectorPositionPlusSize));
                  break;
                }
                case 46: {
                  // LastDetect
                  bNoData = true;
                  if (!bOverlapManaging) {
                    break;
                  }
                  SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.mTrailingDetectorPosition));
                  break;
                }
                case 47:
                case 48:
                case 49:
                case 50: {
                  // Extend Phases One - Four
                  if ((node is TCSignal) && bOverlapManaging) {
                    bNoData = true;
                    // Extend Phases One to Four read mExtendPhaseIdsBlock at r - 47, giving slots
                    // 0..3.
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mExtendPhaseIdsBlock[r - 47]);
                  }
                  break;
                }
                case 52: {
                  // SwitchPhase
                  if ((node is TCSignal) && bOverlapManaging) {
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLGSwitchPhase);
                  }
                  break;
                }
                case 53: {
                  // numDetects
                  if ((node is TCSignal) && bOverlapManaging) {
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mDetectsNumber);
                  }
                  break;
                }
                case 54:
                case 60:
                case 66:
                case 72:
                case 78: {
                  // DetectPos
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.mLaneGroupDetects[tmpInt].mDetectorPosition));
                  }
                  break;
                }
                case 55:
                case 61:
                case 67:
                case 73:
                case 79: {
                  // DetectSize
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), net.FormatDist(lane.mLaneGroupDetects[tmpInt].mDetectorSize));
                  }
                  break;
                }
                case 56:
                case 62:
                case 68:
                case 74:
                case 80: {
                  // DetectType
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupDetects[tmpInt].mDetectorType.ToInt32());
                  }
                  break;
                }
                case 57:
                case 63:
                case 69:
                case 75:
                case 81: {
                  // DetectExtend
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupDetects[tmpInt].mDetectorExtendTicks);
                  }
                  break;
                }
                case 58:
                case 64:
                case 70:
                case 76:
                case 82: {
                  // DetectQueue
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupDetects[tmpInt].queue);
                  }
                  break;
                }
                case 59:
                case 65:
                case 71:
                case 77:
                case 83: {
                  // DetectDelay
                  if ((node is TCSignal) && bOverlapManaging && ((tmpInt < lane.mDetectsNumber))) {
                    bNoData = true;
                    SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.mLaneGroupDetects[tmpInt].Delay);
                  }
                  break;
                }
                case 84: {
                  // Exit Lanes
                  if (dir != lane.SLaneGroupSApproach().FindPrimeDirection()) {
                    break;
                  }
                  bNoData = true;
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), node.mApproachs[tmpInt2].mRoundaboutMaxExitLaneId);
                  break;
                }
                case 85: {
                  // CBD
                  if (dir != lane.SLaneGroupSApproach().FindPrimeDirection()) {
                    break;
                  }
                  // The first prime direction reached takes the node's CBD flag as 1 or 0. After
                  // that, bAddToSection is false for the rest of the line.
                  if (bAddToSection) {
                    bAddToSection = false;
                    bNoData = true;
                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), Convert.ToInt32(node.bCBD));
                  }
                  break;
                }
                case 86: {
                  // Traffic in shared lane
                  if ((lane.mLaneGroupLanesNumber > 0) && tmpApr.LaneGroupIsSharedWithMain(dir)) {
                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), GrapHelpUnitUnit.OverridableToString(lane.laneGroupScenario.FPercShared, 0));
                    bNoData = true;
                  }
                  break;
                }
                case 87: {
                  // Lane Group Flow
                  SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(tmpInt2, dir), lane.laneGroupScenario.mLGTotalVolume);
                  bNoData = true;
                  break;
                }
              }
            }
          }
        }
        ++tmpInt2;
      }
      // For the four protected phase records of a signal, the pedestrian and hold phases go into
      // their own node-level fields on the same line.
      if ((r >= 11) & (r <= 14) & (node is TCSignal)) {
        // Ped Movements
        idx = GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.PED_PHASE);
        ((TSSignal)node).GetPrimePhaseId(idx, DirectionEnum.LN_NONE, ref lane, ref tmpPhases, ref tmpPhaseType, ref bOverlapManaging);
        if (tmpPhases[0, r - 11] != 0) {
          bNoData = true;
          SetFieldIntFA(SIM_FieldEnum.faPedMovement, tmpPhases[0, r - 11]);
        }

        // Hold Movements
        idx = GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.HOLD_PHASE);
        ((TSSignal)node).GetPrimePhaseId(idx, DirectionEnum.LN_NONE, ref lane, ref tmpPhases, ref tmpPhaseType, ref bOverlapManaging);
        // As for lane groups, a zero hold phase in slot r - 11 leaves the field empty.
        if (tmpPhases[0, r - 11] != 0) {
          bNoData = true;
          SetFieldIntFA(SIM_FieldEnum.faHoldMovement, tmpPhases[0, r - 11]);
        }
      }
      // A line with no content is dropped and not counted in recsDone.
      if (!bNoData) {
        return;
      }
      WriteLine();
      ++recsDone;
    }

    /// <summary>
    /// Clears all grouping, so VAddFields requires slots 4 and 5 for this table.
    /// </summary>
    public override void VGetSectionStyle() {
      groupBy = new SetOf<eGroupBy>();
    }

    /// <summary>
    /// Applies one read line to intersection id. The record number tells which property the line
    /// holds, and each lane-group column is read back into its lane group or approach.
    /// Phase-related records only fill the gTempDat buffer, and DoTempDat must run afterwards to
    /// apply them.
    /// </summary>
    public override void VProcessReadRecord(int id, string pln) {
      DirectionEnum dir = DirectionEnum.LN_NONE;
      TSLaneGroup curLG;
      TSLaneGroup otherLG;
      TCNode node;
      int idx = 0;
      int tStrIdx = 0;
      DirectionEnum ltDir = default;
      DirectionEnum rtDir = default;
      SIM_StorageType tmpStorage = SIM_StorageType.STORAGE_NONE;
      int tmpRecIdx = 0;
      string tmpStr = String.Empty;
      int shared = 0;
      int noShare = default;
      int tmpDmndFactor = default;
      int tmpInt2 = default;
      int tmpAligment = 0;
      tStrIdx = 0;
      // The base class may already know the record number. When it reports 0, the record name
      // field is looked up in recNames instead.
      tmpRecIdx = mSmartTextFileCurRecord;
      if (tmpRecIdx == 0) {
        tmpStr = GetFieldFA(SIM_FieldEnum.faRecordName);
        idx = 1;
        // The scan goes through every name without stopping, so with duplicate names the last
        // match wins. An unknown name returns without reading anything.
        while (idx <= mRecordNamesNumber) {
          if (recNames[idx] == tmpStr) {
            tmpRecIdx = idx;
          }
          tStrIdx = idx;
          ++idx;
        }
        if (tmpRecIdx == 0) {
          return;
        }
      }
      // Non-intersection nodes are skipped, mirroring VInScope.
      node = net.nodes[id];
      if (!node.IsIntersection()) {
        return;
      }
      idx = 1;
      while (idx <= 9) {
        if (node.GetAdjacentNodeId(idx) != 0) {
          // The Dest Node record (number 2) clears the shared flag on every lane group of each
          // connected approach. A Shared record read after it then sets only the groups it lists;
          // one read before it would be cleared here.
          if (tmpRecIdx == 2) {
            for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_V_OVL; ++dir) {
              curLG = ((TSLaneGroup)node.GetLG(idx, dir));
              if (curLG != null) {
                curLG.SetData(0, eLGItem.IT_SHARED);
              }
            }
          }
          for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_V_OVL; ++dir) {
            curLG = ((TSLaneGroup)node.GetLG(idx, dir));
            if (curLG != null) {
              switch (tmpRecIdx) {
                case 3: {
                  // Lanes
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.IT_LANE_GROUP_LANES);
                  break;
                }
                case 4: {
                  // Shared
                  shared = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // Bit 2 searches upward from the current direction to V_OVL and marks the first
                  // other existing lane group as shared. For example, a value of 3 on a through
                  // group marks its nearest existing neighbours on both sides.
                  if ((shared & 2) != 0) {
                    for (ltDir = dir; ltDir <= DirectionEnum.LN_V_OVL; ++ltDir) {
                      if (ltDir != dir) {
                        otherLG = ((TSLaneGroup)node.GetLG(idx, ltDir));
                        if (otherLG != null) {
                          otherLG.SetData(1, eLGItem.IT_SHARED);
                          break;
                        }
                      }
                    }
                  }
                  // Bit 1 searches downward to LN_LEFT_TURN and marks the first existing lane
                  // group found below the current one.
                  if ((shared & 1) != 0) {
                    for (rtDir = dir; rtDir >= DirectionEnum.LN_LEFT_TURN; --rtDir) {
                      if (rtDir != dir) {
                        otherLG = ((TSLaneGroup)node.GetLG(idx, rtDir));
                        if (otherLG != null) {
                          otherLG.SetData(1, eLGItem.IT_SHARED);
                          break;
                        }
                      }
                    }
                  }
                  break;
                }
                case 5: {
                  // Width
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // An empty cell leaves the current width unchanged. Most cases below follow this
                  // rule of only setting a value when the cell has text.
                  if (tmpStr != String.Empty) {
                    curLG.SetData(net.GetDist(tmpStr), eLGItem.itLaneWidth);
                  }
                  break;
                }
                case 6: {
                  // Storage Lengths
                  tmpStorage = curLG.SLaneGroupSApproach().StorageType(dir);
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir))), eAprItem.itStorageLength);
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir))), eAprItem.itStorageLengthRt);
                  }
                  break;
                }
                case 7: {
                  // Taper
                  tmpStorage = curLG.SLaneGroupSApproach().StorageType(dir);
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir))), eAprItem.itTaper);
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir))), eAprItem.itTaperRt);
                  }
                  break;
                }
                case 8: {
                  // StLanes
                  tmpStorage = curLG.SLaneGroupSApproach().StorageType(dir);
                  curLG.SLaneGroupSApproach().UpdateAppMembers();
                  if (tmpStorage == SIM_StorageType.STORAGE_LEFT) {
                    curLG.SLaneGroupSApproach().SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eAprItem.itStorageLanes);
                  }
                  else if (tmpStorage == SIM_StorageType.STORAGE_RIGHT) {
                    curLG.SLaneGroupSApproach().SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eAprItem.itStorageLanesRt);
                  }
                  break;
                }
                case 9: {
                  // Grade
                  tmpInt2 = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(tmpInt2, eAprItem.itGrade);
                  }
                  break;
                }
                case 10: {
                  // Speed
                  tmpInt2 = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(tmpInt2, eAprItem.itSpeed);
                  }
                  break;
                }
                case 11:
                case 12:
                case 13:
                case 14: {
                  // Phases One - Four
                  if (gTempDat[id] == null) {
                    gTempDat[id] = new TTempDat();
                  }
                  gTempDat[id].phases[idx, (int)dir, (tmpRecIdx - 11)] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  gTempDat[id].bDoPhases = true;
                  break;
                }
                case 15:
                case 16:
                case 17:
                case 18: {
                  // Permissive, Phases One - Four
                  if (gTempDat[id] == null) {
                    gTempDat[id] = new TTempDat();
                  }
                  gTempDat[id].permphases[idx, (int)dir, (tmpRecIdx - 15)] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  gTempDat[id].bDoPhases = true;
                  break;
                }
                // The text is parsed with GetLong using one decimal and bounds of -40 and 40.
                case 20: {
                  // Lost Time Adjust
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.GetLong(tmpStr, 1, -40, 40, false), eLGItem.itLostAdjust);
                  }
                  break;
                }
                case 21: {
                  // For signals this returns from the whole method at the first lane group, so
                  // nothing from a SignControl line is applied to them.
                  if (node is TCSignal) {
                    return;
                  }
                  // Uncon
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(tmpStr), eAprItem.itUnsig);
                  }
                  break;
                }
                case 22: {
                  // IdealFlow
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itIdealFlow);
                  }
                  break;
                }
                case 23: {
                  // SatFlow
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // When the text parses as an overridable value, the lane group receives value +
                  // 1 and then the value, so the value is what it finally holds. Text that does
                  // not parse stores -9999.
                  if (GrapHelpUnitUnit.StringToOverridable(tmpStr, 0, ref tmpDmndFactor)) {
                    curLG.SetData(tmpDmndFactor + 1, eLGItem.itProtSat);
                    curLG.SetData(tmpDmndFactor, eLGItem.itProtSat);
                  }
                  else {
                    curLG.SetData(-9999, eLGItem.itProtSat);
                  }
                  break;
                }
                case 24: {
                  // Satflow, Permissive
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (GrapHelpUnitUnit.StringToOverridable(tmpStr, 0, ref tmpDmndFactor)) {
                    curLG.SetData(tmpDmndFactor + 1, eLGItem.itPermSat);
                    curLG.SetData(tmpDmndFactor, eLGItem.itPermSat);
                  }
                  else {
                    curLG.SetData(-9999, eLGItem.itPermSat);
                  }
                  break;
                }
                case 25: {
                  // Allow RTOR
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itRTOR);
                  }
                  break;
                }
                case 26: {
                  // SatFlowRtOv
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (GrapHelpUnitUnit.StringToOverridable(tmpStr, 0, ref tmpDmndFactor)) {
                    curLG.SetData(tmpDmndFactor + 1, eLGItem.itRTORSat);
                    curLG.SetData(tmpDmndFactor, eLGItem.itRTORSat);
                  }
                  else {
                    curLG.SetData(-9999, eLGItem.itRTORSat);
                  }
                  break;
                }
                case 27: {
                  // Volume
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itVolume);
                  break;
                }
                case 28: {
                  // Peds
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itPeds);
                  break;
                }
                case 29: {
                  // Bicycles
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itBikes);
                  break;
                }
                case 30: {
                  // PHF
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir), 2), eLGItem.itPhf);
                  }
                  break;
                }
                case 31: {
                  // Growth
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itGrowth);
                  }
                  break;
                }
                case 32: {
                  // HeavyVeh
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itHeavyVehicles);
                  }
                  break;
                }
                case 33: {
                  // BusStops
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itBusStops);
                  break;
                }
                case 34: {
                  // Parking
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // An empty cell switches parking off. Any text switches it on and sets the
                  // number of parking manoeuvres from the parsed value.
                  if (tmpStr == String.Empty) {
                    curLG.SetData(0, eLGItem.itIsParking);
                  }
                  else {
                    curLG.SetData(Convert.ToInt32(true), eLGItem.itIsParking);
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itNumParking);
                  }
                  break;
                }
                case 35: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(tmpStr), eAprItem.itMidBlock);
                  }
                  break;
                }
                case 38: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(tmpStr), eAprItem.itChannel);
                  }
                  break;
                }
                case 39: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(net.GetDist(tmpStr), eAprItem.itCurbRadius);
                  }
                  break;
                }
                case 40: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(tmpStr), eAprItem.itAddLane);
                  }
                  break;
                }
                case 41: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itAlignment);
                  }
                  break;
                }
                case 42: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itGridlock);
                  }
                  break;
                }
                case 43: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (GrapHelpUnitUnit.StringToOverridable(tmpStr, 2, ref tmpAligment)) {
                    curLG.SetData(tmpAligment + 1, eLGItem.itHeadwayFact);
                    curLG.SetData(tmpAligment, eLGItem.itHeadwayFact);
                  }
                  else {
                    curLG.SetData(-9999, eLGItem.itHeadwayFact);
                  }
                  break;
                }
                case 44: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr), eLGItem.itTurnSpeed);
                  }
                  break;
                }
                case 45: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(net.GetDist(tmpStr), eLGItem.itDetectMax);
                  }
                  break;
                }
                case 46: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    curLG.SetData(net.GetDist(tmpStr), eLGItem.itDetectLast);
                  }
                  break;
                }
                case 47:
                case 48:
                case 49:
                case 50: {
                  // Extend Phases One - Four
                  if (gTempDat[id] == null) {
                    gTempDat[id] = new TTempDat();
                  }
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    gTempDat[id].extendPhases[idx, (int)dir, (tmpRecIdx - 47)] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  }
                  break;
                }
                // The single ExtendPhase record fills only the first extend slot of the buffer.
                case 51: {
                  if (gTempDat[id] == null) {
                    gTempDat[id] = new TTempDat();
                  }
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    gTempDat[id].extendPhases[idx, (int)dir, 0] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  }
                  break;
                }
                case 52: {
                  if (gTempDat[id] == null) {
                    gTempDat[id] = new TTempDat();
                  }
                  if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)) != String.Empty) {
                    gTempDat[id].switchPhase[idx, (int)dir] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  }
                  break;
                }
                case 53: {
                  curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir)), eLGItem.itNumDetects);
                  break;
                }
                case 54:
                case 60:
                case 66:
                case 72:
                case 78: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // The detector number (0..4) is added to the value as a multiple of 10000. For
                  // example, DetectPos3 (66) gives (66 - 54) / 6 = 2 and sends distance + 20000,
                  // so one SetData call carries both the detector and the value.
                  curLG.SetData(net.GetDist(tmpStr) + (((tmpRecIdx - 54) / 6)) * 10000, eLGItem.itDetectPosition);
                  break;
                }
                case 55:
                case 61:
                case 67:
                case 73:
                case 79: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  curLG.SetData(net.GetDist(tmpStr) + (((tmpRecIdx - 55) / 6)) * 10000, eLGItem.itDetectSize);
                  break;
                }
                case 56:
                case 62:
                case 68:
                case 74:
                case 80: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  curLG.SetData(GrapHelpUnitUnit.dVal(tmpStr) + (((tmpRecIdx - 56) / 6)) * 10000, eLGItem.itDetectFlags);
                  break;
                }
                case 57:
                case 63:
                case 69:
                case 75:
                case 81: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir), 1) + (((tmpRecIdx - 57) / 6)) * 10000, eLGItem.itExtend);
                  break;
                }
                case 58:
                case 64:
                case 70:
                case 76:
                case 82: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  // Queue and delay use 57 as the base. Integer division still gives the right
                  // detector: Queue2 (64) gives 7 / 6 = 1, and Delay5 (83) gives 26 / 6 = 4.
                  curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir), 1) + (((tmpRecIdx - 57) / 6)) * 10000, eLGItem.itQueue);
                  break;
                }
                case 59:
                case 65:
                case 71:
                case 77:
                case 83: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir), 1) + (((tmpRecIdx - 57) / 6)) * 10000, eLGItem.itDelay);
                  break;
                }
                case 84: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    node.mApproachs[idx].SetData(GrapHelpUnitUnit.dVal(tmpStr), eAprItem.itExitlanes);
                  }
                  break;
                }
                case 85: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (tmpStr != String.Empty) {
                    node.bCBD = Convert.ToBoolean(GrapHelpUnitUnit.dVal(tmpStr));
                  }
                  break;
                }
                case 86: {
                  tmpStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(idx, dir));
                  if (GrapHelpUnitUnit.StringToOverridable(tmpStr, 0, ref noShare)) {
                    curLG.SetData(noShare, eLGItem.itPercShared);
                  }
                  else {
                    curLG.SetData(-9999, eLGItem.itPercShared);
                  }
                  break;
                }
              }
            }
          }
        }
        ++idx;
      }

      // For the protected phase records, the node-level pedestrian and hold fields are buffered at
      // index tmpRecIdx - 11 and flagged for DoTempDat.
      if ((tmpRecIdx >= 11) & (tmpRecIdx <= 14)) {
        if (gTempDat[id] == null) {
          gTempDat[id] = new TTempDat();
        }

        // Ped movements
        gTempDat[id].mPedPhases[tmpRecIdx - 11] = GetFieldIntFA(SIM_FieldEnum.faPedMovement);
        // Hold movements
        gTempDat[id].mHoldPhases[tmpRecIdx - 11] = GetFieldIntFA(SIM_FieldEnum.faHoldMovement);

        gTempDat[id].bDoPhases = true;
      }
      // Counts every line that got this far, whether or not any cell changed data.
      ++recsDone;
    }
  }
}
