/*
 * Classifies a timing plan's phase sequence by comparing it, ring by ring and barrier by barrier,
 * with two reference tables: an exclusive assignment and a default assignment. GetSequence returns
 * a set with a flag for ring 1 or ring 2 when that ring matches the exclusive table. The set also
 * holds either spAuto or spNonStandard, depending on whether every ring matched a table in an
 * accepted way. GetNetX only casts a plan's mTimePlanNet field to TCNetwork.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Db;
using SynchroStudioCore.Da;
using SynchroStudioCore.Exceptions;
using SynchroStudioCore.ScenarioUnit;
namespace SynchroStudioCore.Models.V12.Core
{
    public class TimePlanUnitUnit
    {
        /// <summary>
        /// The explicit cast throws InvalidCastException if mTimePlanNet holds a value of another
        /// type, and a null time_plan throws NullReferenceException.
        /// </summary>
        public static TCNetwork GetNetX(TCTimePlan time_plan)
        {
            return (TCNetwork)time_plan.mTimePlanNet;
        }

        /// <summary>
        /// phaseSeq is read from index 1 in all three dimensions (rings 1–4, barriers 1–4, slots
        /// 1–4), so each dimension needs at least 5 entries. The reference tables are 0-based,
        /// which is why ring - 1 and barrier - 1 are used.
        /// </summary>
        public static SetOf<sSequencePlanEnum> GetSequence(short[,,] phaseSeq)
        {
            SetOf<sSequencePlanEnum> results = default(SetOf<sSequencePlanEnum>);
            bool seqOk;
            // isStd starts true and is only ever cleared, so a single failing ring makes the whole
            // result spNonStandard.
            bool isStd = true;

            for (int ring = 1; ring <= 4; ring++)
            {
                seqOk = true;
                for (int barrier = 1; barrier <= 4; barrier++)
                {
                    // Slots 1 and 2 form one phase pair and slots 3 and 4 another, and a pair may
                    // be stored in either order. When the first value is smaller it is compared
                    // straight with table columns 0 and 1, otherwise crosswise, so a stored (6,5)
                    // matches a table entry of (5,6). Equal values take the crosswise branch.
                    if (phaseSeq[ring, barrier, 1] < phaseSeq[ring, barrier, 2])
                    {
                        if (phaseSeq[ring, barrier, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 0] ||
                            phaseSeq[ring, barrier, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 1])
                            seqOk = false;
                    }
                    else
                    {
                        if (phaseSeq[ring, barrier, 1] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 1] ||
                            phaseSeq[ring, barrier, 2] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 0])
                            seqOk = false;
                    }

                    if (phaseSeq[ring, barrier, 3] < phaseSeq[ring, barrier, 4])
                    {
                        if (phaseSeq[ring, barrier, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 2] ||
                            phaseSeq[ring, barrier, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 3])
                            seqOk = false;
                    }
                    else
                    {
                        if (phaseSeq[ring, barrier, 3] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 3] ||
                            phaseSeq[ring, barrier, 4] != TimePlanScenarioUnit.EXCLUSIVE_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 2])
                            seqOk = false;
                    }
                }
                // A ring matches the exclusive table only if all four barriers pass. Ring 1 then
                // adds sp1256 and ring 2 adds sp3478, but an exclusive match on ring 3 or 4 marks
                // the plan non-standard.
                if (seqOk)
                {
                    switch (ring)
                    {
                        case 1:
                            results = results + new SetOf<sSequencePlanEnum> { sSequencePlanEnum.sp1256 };
                            break;
                        case 2:
                            results = results + new SetOf<sSequencePlanEnum> { sSequencePlanEnum.sp3478 };
                            break;
                        default:
                            isStd = false;
                            break;
                    }
                }
                else
                {
                    // A ring that fails the exclusive check is retested against the default table
                    // with the same either-order rule, and any mismatch here marks the plan
                    // non-standard.
                    for (int barrier = 1; barrier <= 4; barrier++)
                    {
                        if (phaseSeq[ring, barrier, 1] < phaseSeq[ring, barrier, 2])
                        {
                            if (phaseSeq[ring, barrier, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 0] ||
                                phaseSeq[ring, barrier, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 1])
                                isStd = false;
                        }
                        else
                        {
                            if (phaseSeq[ring, barrier, 1] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 1] ||
                                phaseSeq[ring, barrier, 2] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 0])
                                isStd = false;
                        }

                        if (phaseSeq[ring, barrier, 3] < phaseSeq[ring, barrier, 4])
                        {
                            if (phaseSeq[ring, barrier, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 2] ||
                                phaseSeq[ring, barrier, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 3])
                                isStd = false;
                        }
                        else
                        {
                            if (phaseSeq[ring, barrier, 3] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 3] ||
                                phaseSeq[ring, barrier, 4] != TimePlanScenarioUnit.DEFAULT_PHASE_ASSIGNMENT[ring - 1, barrier - 1, 2])
                                isStd = false;
                        }
                    }
                }
            }

            // Exactly one of spAuto or spNonStandard is added, beside any ring flags already
            // collected. For example, ring 1 matching exclusive and rings 2–4 matching default
            // gives sp1256 and spAuto.
            if (isStd)
            {
                results = results + new SetOf<sSequencePlanEnum> { sSequencePlanEnum.spAuto };
            }
            else
            {
                results = results + new SetOf<sSequencePlanEnum> { sSequencePlanEnum.spNonStandard };
            }
            return results;
        }
    }
}
