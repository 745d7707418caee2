/*
 * Classifies a time plan's phase sequence array into a set of sequence plan flags, and holds
 * static state shared by every caller. GetSequence walks four groups of four rings, compares each
 * ring's two phase pairs with the exclusive assignment table and, when that fails, with the
 * default one. It then adds a flag for each group that matches exclusively and a final auto or
 * non-standard flag. GetNetX only casts a time plan's network field, and the finalizer clears the
 * shared TempList.
 */
using SynchroStudio.Models.V11.Scenario;
using SynchroStudio.Models.V11.Sync;
using SynchroStudio.Models.V11.Word;
using Synchro.Utilities;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.OleDb;
using Syrolio.Common.Menus;
using Syrolio.Common.Model;
using Syrolio.Controls.ControlHost.Core;
using Syrolio.Utilities.MVVM;
using Syrolio.Utilities.WpfApplicationFramework;
using static SynchroStudio.Models.V11.Core.Synchro12UnitUnit;
using static SynchroStudio.Models.V11.Core.TimePlanUnitUnit;

namespace SynchroStudio.Models.V11.Core
{
  public class TimePlanUnitUnit
  {

    /// <summary>
    /// The explicit cast throws InvalidCastException if mTimePlanNet holds an object that is not a
    /// TCNetwork.
    /// </summary>
    public static TCNetwork GetNetX(TCTimePlan time_plan)
    {
      return (TCNetwork)time_plan.mTimePlanNet;
    }

    /// <summary>
    /// Static, so one value is shared by all code that reads or writes it; it starts at 0.
    /// </summary>
    public static int recentTP
    { get; set; } = 0;


    /// <summary>
    /// Static and shared; once any instance's finalizer runs this becomes null until something
    /// assigns a new list.
    /// </summary>
    public static List<object> TempList
    { get; set; } = new List<object>();


    /// <summary>
    /// phaseSeq is read with 1-based indices [group 1..4, ring 1..4, position 1..4], so each
    /// dimension must be at least 5 long; the assignment tables are read 0-based through gp - 1 and
    /// rp - 1.
    /// </summary>
    public static AdditionalClasses.SetOf<sSequencePlanEnum> GetSequence(short[,,] phaseSeq)
    {
      AdditionalClasses.SetOf<sSequencePlanEnum> result;
      AdditionalClasses.SetOf<sSequencePlanEnum> item;
      int gp;                                 // G - roup
      int rp;                                 // R - Ring
      bool match;                       // a match exists b/t phaseseq and exclvits
      bool nonstand;

      result = default(AdditionalClasses.SetOf<sSequencePlanEnum>);
      // Starts true and is only ever cleared, so one failing group is enough to end with
      // spNonStandard.
      nonstand = true;
      for (gp = 1; gp <= 4; gp++)                  // group by group
      {
        match = true;                    // default all to true
        for (rp = 1; rp <= 4; rp++)                 // check all rings
        {
          // phase A
          if (phaseSeq[gp, rp, 1] < phaseSeq[gp, rp, 2])                    // not swapped
          {
            if (phaseSeq[gp, rp, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 0] ||
                                phaseSeq[gp, rp, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 1])
            {
              match = false;
            }
          }
          // phase B
          else
          {
            if (phaseSeq[gp, rp, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 1] ||
                                phaseSeq[gp, rp, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 0])
            {
              match = false;
            }
          }
          // phase C
          if (phaseSeq[gp, rp, 3] < phaseSeq[gp, rp, 4])                    // not swapped
          {
            if (phaseSeq[gp, rp, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 2] ||
                                phaseSeq[gp, rp, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 3])
            {
              match = false;
            }
          }
          // phase D
          else
          {
            if (phaseSeq[gp, rp, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 3] ||
                                phaseSeq[gp, rp, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[gp - 1, rp - 1, 2])
            {
              match = false;
            }
          }
        }
        // A group matches only if every one of its four rings matched; a single mismatch in any
        // ring sends it to the default check instead.
        if (match)
        {
          switch (gp)
          {
            case 1:
              item = default(AdditionalClasses.SetOf<sSequencePlanEnum>);
              item.Add(sSequencePlanEnum.sp1256);
              result = result + item;
              break;
            case 2:
              item = default(AdditionalClasses.SetOf<sSequencePlanEnum>);
              item.Add(sSequencePlanEnum.sp3478);
              result = result + item;
              break;
            // An exclusive match for group 3 or 4 has no flag of its own and clears nonstand,
            // forcing spNonStandard.
            default:
              nonstand = false;
              break;
          }
        }
        else
        {
          //' default check fails, try the general approach for all others
          for (rp = 1; rp <= 4; rp++)
          {
            // phase A
            if (phaseSeq[gp, rp, 1] < phaseSeq[gp, rp, 2])
            {
              // Same pair rule as above, but against the default table; any ring that differs
              // clears nonstand rather than rejecting only this group.
              if (phaseSeq[gp, rp, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 0] ||
                                phaseSeq[gp, rp, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 1])
              {
                nonstand = false;
              }
            }
            else
            {
              if (phaseSeq[gp, rp, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 1] ||
                                phaseSeq[gp, rp, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 0])
              {
                nonstand = false;
              }
            }
            //' phase C
            if (phaseSeq[gp, rp, 3] < phaseSeq[gp, rp, 4])
            {
              if (phaseSeq[gp, rp, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 2] ||
                                phaseSeq[gp, rp, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 3])
              {
                nonstand = false;       //' noncompliant seq
              }
            }
            else
            {
              if (phaseSeq[gp, rp, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 3] ||
                                phaseSeq[gp, rp, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[gp - 1, rp - 1, 2])
              {
                nonstand = false;       //' noncompliant seq
              }
            }

          }
        }
      }
      // Exactly one of spAuto or spNonStandard is always added, besides any of sp1256 and sp3478
      // found above.
      if (nonstand)
      {
        item = default(AdditionalClasses.SetOf<sSequencePlanEnum>);
        item.Add(sSequencePlanEnum.spAuto);
        result = result + item;
      }
      else
      {
        item = default(AdditionalClasses.SetOf<sSequencePlanEnum>);
        item.Add(sSequencePlanEnum.spNonStandard);
        result = result + item;
      }
      return result;
    }

    /// <summary>
    /// Runs whenever any instance is collected and clears the list shared by all callers, not
    /// per-instance data.
    /// </summary>
    ~TimePlanUnitUnit()
    {
      TempList = null;
    }

  }
}
