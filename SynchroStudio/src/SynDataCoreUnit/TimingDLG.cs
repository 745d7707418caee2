/*
 * Reads and writes the signal timing-plan table, one row per timing plan, keyed by intersection
 * ID. VAddFields turns on the columns that selected signals need. VAddRecord turns a plan's cycle,
 * offset, reference phases, splits and lead phases into text fields. VProcessReadRecord parses
 * those same fields back into a TimePlanInput and applies it with SetTimePlan. Phase IDs 1-9 are
 * written as digits and IDs 10 and up as letters starting at 'A', and reading decodes them the
 * same way. The scan methods pass plan IDs to the shared DataAcc as comments.
 */
using System;
using linecalc6;
using AdditionalClasses;
using GrapHelpUnit;
using TextDataUnit;
using SynchroStudio.Models.V12.Core;
using SynDataListFrmUnit = SynDataListFrm.SynDataListFrmUnit;
using OptimizationBaseClassUnit = OptimizationBaseClass.OptimizationBaseClassUnit;
using SynOptDMUnit = SynOptDM.SynOptDMUnit;

namespace SynDataCoreUnit
{
  public class EDataError : Exception
  {
    public EDataError()
    {
    }
  }

  public class TTimingFile : TSmartTextFile, IDisposable
  {
    public TTimingFile()
    {
    }

    /// <summary>
    /// The network is kept in `net` for node lookups, and the table type marks this file as timing
    /// data.
    /// </summary>
    public TTimingFile(TCNetwork a_net)
      : base(a_net)
    {
      this.net = a_net;
      this.tableType = TTableType.ttTiming;
    }

    public override string vGetDescription()
    {
      return "Timing Plans";
    }

    /// <summary>
    /// Only signal nodes take part; empty slots and unsignalled nodes are out of scope.
    /// </summary>
    public override bool VInScope(int i)
    {
      bool flag = false;
      if (this.net.nodes[i] == null)
        return false;
      if (this.net.nodes[i] is TCSignal)
        flag = true;
      return flag;
    }

    public override void VAddFields(int i)
    {
      // A zero ID means the call covers the whole selection, so it recurses once for each selected
      // node ID; `i` is reused as the loop variable, and every recursive call passes a nonzero ID,
      // so the recursion stops there.
      if (i == 0)
      {
        for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
        {
          if (this.mNodeIsSelected[i])
            this.VAddFields(i);
        }
      }
      else
      {
        // With the empty groupBy set from VGetSectionStyle, neither grouping is present, so
        // columns 5 and 3 are always enabled.
        if (!this.groupBy.Contains(eGroupBy.grpByInt))
          this.mFieldUseLevel[5] = 1;
        if (!this.groupBy.Contains(eGroupBy.grpByPlan))
          this.mFieldUseLevel[3] = 1;
        TCNode node = this.net.nodes[i];
        if (node == null || !(node is TCSignal))
          return;
        TCTimePlan timePlan = node.GetTimePlan();
        // Several node IDs can share one plan, and only the node listed first emits or reads it,
        // so each shared plan gives exactly one row.
        if (timePlan.FNodeIDs[0] != i)
          return;
        // Only phases that exist in the plan get a split column, so unused phase columns stay off.
        for (int index = 1; index <= 32; ++index)
        {
          if (timePlan.timePlanScenario.mTimePlanPhases[index] != null)
            this.mFieldUseLevel[(int) TextDataUnitUnit.FAPhase(index)] = 1;
        }
      }
    }

    public override void VAddRecord(int i, int r)
    {
      string str1 = string.Empty;
      // The array is sized 33 so that phase IDs 1-32 can be used as indices directly; slot 0 is
      // unused.
      bool[] bTempBool = new bool[33];
      TCNode node = this.net.nodes[i];
      if (node == null || !(node is TCSignal))
        return;
      TCTimePlan timePlan = node.GetTimePlan();
      if (timePlan.FNodeIDs[0] != i)
        return;
      SetFieldFA(SIM_FieldEnum.faPlanID, this.filter.planID);
      SetFieldIntFA(SIM_FieldEnum.faIntID, i);
      // Actuated plans write a cycle of 0 and leave offset, reference and clearance empty.
      if (timePlan.TimePlanControlTypeIsActuated())
        SetFieldIntFA(SIM_FieldEnum.faCL, 0);
      else
      {
        SetFieldFA(SIM_FieldEnum.faCL, GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanCycle));
        SetFieldFA(SIM_FieldEnum.faOff, GrapHelpUnitUnit.formatDec10(timePlan.GetTimePlanOffset()));
        // Up to four ring reference phases are joined into one string, e.g. phases 2 and 12 give
        // "2C". The ID is used only if that phase exists in the plan.
        for (int index = 1; index <= 4; ++index)
        {
          int mRingsRefPhaseId = timePlan.timePlanScenario.mRingsRefPhaseIds[index];
          if (mRingsRefPhaseId != 0 && timePlan.timePlanScenario.mTimePlanPhases[mRingsRefPhaseId] != null)
          {
            // Convert.ToInt32("0") is 0, so this appends the decimal ID itself.
            if (mRingsRefPhaseId <= 9)
              str1 += Convert.ToString(Convert.ToInt32("0") + mRingsRefPhaseId);
            else
              str1 += Convert.ToString((char) ('A' + mRingsRefPhaseId - 10));
          }
        }
        // With no reference phase the field becomes "0", which reads back as a reference phase of
        // 0.
        if (str1 == string.Empty)
          str1 = "0";
        else
        {
          int offsetRefPhase;
          // The sign after the phases tells the reader the reference point: '+' for first green,
          // '-' for yellow/170/red, and nothing for the remaining cases.
          switch (timePlan.timePlanScenario.RefPos)
          {
            case eRefPos.refYellow:
            case eRefPos.ref170:
              str1 += "-";
              offsetRefPhase = timePlan.GetOffsetRefPhase();
              if (offsetRefPhase <= 0)
                break;
              // The clearance is yellow plus all-red of the offset reference phase. For ref170 on
              // a pedestrian phase whose recall is not minimum, flash-don't-walk time is added,
              // e.g. 4+1 plus 10 gives 15.
              int a_sec = timePlan.timePlanScenario.mTimePlanPhases[offsetRefPhase].PhaseYelPlusRedTime();
              if (timePlan.timePlanScenario.RefPos == eRefPos.ref170 && timePlan.timePlanScenario.mTimePlanPhases[offsetRefPhase].mPhaseRecall != SIM_RecallTypeEnum.MIN_RECALL && timePlan.timePlanScenario.mTimePlanPhases[offsetRefPhase].mIsPedestrianPhase)
                a_sec += timePlan.timePlanScenario.mTimePlanPhases[offsetRefPhase].mFlashDontWalkTime;
              SetFieldFA(SIM_FieldEnum.faClr, GrapHelpUnitUnit.formatDec10(a_sec));
              break;
            case eRefPos.refRed:
              str1 += "-";
              break;
            case eRefPos.refFirstGreen:
              str1 += "+";
              break;
          }
        }
        SetFieldFA(SIM_FieldEnum.faREF, str1);
      }
      int index1 = 1;
      for (; index1 <= 32; ++index1)
        bTempBool[index1] = false;
      int index2 = 1;
      for (; index2 <= 32; ++index2)
      {
        if (timePlan.timePlanScenario.mTimePlanPhases[index2] != null)
        {
          SetFieldFA(TextDataUnitUnit.FAPhase(index2), GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanPhases[index2].fmaxSplit));
          // A phase is listed as leading when it has a swapped-position partner and is not lagging
          // itself.
          if (timePlan.SwappedPositionPhaseId(index2) > 0 && !timePlan.GetLagging(index2))
            bTempBool[index2] = true;
        }
      }
      // Lead phases are joined digits first and then letters, matching the decoding in
      // VProcessReadRecord.
      string str2 = string.Empty;
      int index3 = 1;
      for (; index3 <= 9; ++index3)
      {
        if (bTempBool[index3])
          str2 += GrapHelpUnitUnit.dStr(index3);
      }
      int index4 = 10;
      for (; index4 <= 32; ++index4)
      {
        if (bTempBool[index4])
          str2 += Convert.ToString((char) ('A' + (index4 - 10)));
      }
      SetFieldFA(SIM_FieldEnum.faLd, str2);
      // Run date, run time, note and weight are written only when their columns were enabled
      // beforehand.
      if (this.mFieldUseLevel[181] > 0)
        SetFieldFA(SIM_FieldEnum.faRunDate, OptimizationBaseClassUnit.OptBase.RunDate);
      if (this.mFieldUseLevel[182] > 0)
        SetFieldFA(SIM_FieldEnum.faRunTime, OptimizationBaseClassUnit.OptBase.RunTime);
      if (this.mFieldUseLevel[180] > 0)
      {
        if (OptimizationBaseClassUnit.OptBase.InOpt)
          SetFieldFA(SIM_FieldEnum.faNote, "From Opt");
        else
          SetFieldFA(SIM_FieldEnum.faNote, "From Synchro");
      }
      if (this.mFieldUseLevel[183] > 0)
      {
        str1 = string.Empty;
        // Choice 2 writes the single global weight and choice 3 writes each existing phase's
        // weight joined by "; ". Both are stored in tenths, so 15 prints as "1.5". Any other
        // choice leaves the field empty.
        switch (OptimizationBaseClassUnit.OptBase.PhaseChoice)
        {
          case 2:
            str1 = Convert.ToString((double) SynOptDMUnit.dmSynOpt.Weight / 10.0);
            break;
          case 3:
            int index5 = 1;
            for (; index5 <= 32; ++index5)
            {
              TCPhase phase = timePlan.timePlanScenario.mTimePlanPhases[index5];
              if (phase != null)
              {
                if (str1 != string.Empty)
                  str1 += "; ";
                str1 += Convert.ToString((double) phase.mPhaseWeightDelay / 10.0);
              }
            }
            break;
        }
        SetFieldFA(SIM_FieldEnum.faWeight, str1);
      }
      // WriteLine emits the fields set above as one row, and recsDone counts rows written.
      WriteLine();
      ++recsDone;
    }

    public override void VGetSectionStyle()
    {
      TTimingFile TimingFile = this;
      // An empty grouping set means rows are neither grouped by intersection nor by plan.
      SetOf<eGroupBy> setOf = new SetOf<eGroupBy>();
      TimingFile.groupBy = setOf;
    }

    public override void VProcessReadRecord(int i, string pln)
    {
      TCNode tcNode = this.net.nodes[i];
      if (tcNode == null || !(tcNode is TCSignal))
        return;
      TCTimePlan timePlan = tcNode.GetTimePlan();
      // Locked plans are left unchanged by imported data.
      if (timePlan.timePlanScenario.mTimePlanIsLocked || timePlan.FNodeIDs[0] != i)
        return;
      TimePlanInput tpInput = new TimePlanInput();
      tpInput.cycle = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faCL), 1, 0, 3600, false);
      // The arrays use 1-based indices: splits and leads for phases 1-32, and reference phases for
      // rings 1-4.
      tpInput.splits = new int[33];
      tpInput.leads = new bool[33];
      tpInput.refPhases = new int[5];
      int index1 = 1;
      for (; index1 <= 32; ++index1)
      {
        tpInput.splits[index1] = GrapHelpUnitUnit.GetLong(GetFieldFA(TextDataUnitUnit.FAPhase(index1)), 1, 0, 3600, false);
        tpInput.leads[index1] = false;
      }
      string fieldFa = GetFieldFA(SIM_FieldEnum.faLd);
      int index2 = 1;
      // A phase leads when its digit or letter appears anywhere in the lead field. All others stay
      // false because of the reset above.
      for (; index2 <= 9; ++index2)
        tpInput.leads[index2] = fieldFa.IndexOf(GrapHelpUnitUnit.dStr(index2)) + 1 > 0;
      int index3 = 10;
      for (; index3 <= 32; ++index3)
        tpInput.leads[index3] = fieldFa.IndexOf(Convert.ToChar(65 + index3 - 10)) + 1 > 0;
      tpInput.offset = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faOff), 1, 0, 3600, false);
      string str = GetFieldFA(SIM_FieldEnum.faREF);
      int index4;
      for (index4 = 1; index4 <= 4; ++index4)
        tpInput.refPhases[index4] = 0;
      int index5 = 1;
      int index6 = 1;
      // Scans the reference field for at most four phase characters. '0'-'9' map to 0-9 and
      // 'A'-'W' to 10-32, so "2C-" gives phases 2 and 12. Signs and other characters are skipped.
      for (; index6 <= str.Length && index5 <= 4; ++index6)
      {
        if (index6 <= str.Length)
        {
          if (str[index6 - 1].CompareTo('0') >= 0)
          {
            if (str[index6 - 1].CompareTo('9') <= 0)
            {
              tpInput.refPhases[index5] = Convert.ToInt32(str[index6 - 1]) - 48;
              ++index5;
              continue;
            }
          }
          if (str[index6 - 1].CompareTo('A') >= 0 && str[index6 - 1].CompareTo('W') <= 0)
          {
            tpInput.refPhases[index5] = Convert.ToInt32(str[index6 - 1]) - 65 + 10;
            ++index5;
          }
        }
        else
          break;
      }
      SIM_ReferenceSign simReferenceSign;
      // If both signs appear, '+' wins.
      if (str.IndexOf('+') + 1 > 0)
        simReferenceSign = SIM_ReferenceSign.SIM_PLUS_REF_SIGN;
      else if (str.IndexOf('-') + 1 > 0)
        simReferenceSign = SIM_ReferenceSign.SIM_MINUS_REF_SIGN;
      else
        simReferenceSign = SIM_ReferenceSign.SIM_NO_REF_SIGN;
      tpInput.clearance = GrapHelpUnitUnit.GetLong(GetFieldFA(SIM_FieldEnum.faClr), 1, 0, 3600, false);
      if (simReferenceSign == SIM_ReferenceSign.SIM_PLUS_REF_SIGN)
        tpInput.refTo = eRefPos.refFirstGreen;
      else if (simReferenceSign == SIM_ReferenceSign.SIM_MINUS_REF_SIGN)
      {
        if (tpInput.clearance == 0)
        {
          tpInput.refTo = eRefPos.refRed;
        }
        else
        {
          // num2 keeps the largest yellow+all-red among the reference phases. num3 becomes
          // yellow+all-red+flash-don't-walk of a phase whose yellow+all-red exceeds the current
          // num3. Example: yellow 4, all-red 1, flash 10 gives num2=5 and num3=15. A clearance of
          // 5 then means refYellow, 15 means ref170, and any other value such as 7 means refGreen.
          short num2 = 0;
          short num3 = 0;
          int index7 = 1;
          for (; index7 <= 4; ++index7)
          {
            if (tpInput.refPhases[index7] != 0)
            {
              TCPhase phase = timePlan.GetCPhaseObject(tpInput.refPhases[index7]);
              if (phase != null)
              {
                if ((int) num2 < phase.mPhaseYellowTime + phase.mPhaseAllRedtime)
                  num2 = (short) (phase.mPhaseYellowTime + phase.mPhaseAllRedtime);
                if ((int) num3 < phase.mPhaseYellowTime + phase.mPhaseAllRedtime)
                  num3 = (short) (phase.mPhaseYellowTime + phase.mPhaseAllRedtime + phase.mFlashDontWalkTime);
              }
            }
          }
          if (tpInput.clearance == (int) num2)
            tpInput.refTo = eRefPos.refYellow;
          else if (tpInput.clearance == (int) num3)
            tpInput.refTo = eRefPos.ref170;
          else
            tpInput.refTo = eRefPos.refGreen;
        }
      }
      else
        tpInput.refTo = eRefPos.refGreen;
      // The parsed input replaces the plan's timing in one call, and recsDone counts applied rows.
      timePlan.SetTimePlan(tpInput);
      ++recsDone;
    }

    public override void VScanAddHeaders()
    {
      // The current plan ID is recorded only when it is non-empty.
      if (!(this.planIDCur != string.Empty))
        return;
      SynDataListFrmUnit.DataAcc.AddComment(this.planIDCur);
    }

    public override void VScanAddRecord()
    {
      // Each record's plan ID, if present, is passed to DataAcc as a comment.
      string fieldFa = GetFieldFA(SIM_FieldEnum.faPlanID);
      if (!(fieldFa != string.Empty))
        return;
      SynDataListFrmUnit.DataAcc.AddComment(fieldFa);
    }
  }
}
